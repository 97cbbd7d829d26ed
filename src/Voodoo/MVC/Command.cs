/*
 * Builds an HTML anchor for a command link. Settings come from the constructors and the fluent
 * With... methods, and ToString renders the anchor. The action constructor gives a link whose href
 * is the action's URL. WithAjax adds an onclick that calls fillContainer with the URL of an
 * ajax-marked token, and WithConfirmation wraps that onclick in a confirm() prompt. The script
 * constructor gives a link whose onclick is the given script. Inherited Attributes and any onclick
 * are rendered through GetHtmlAttributes, then placed into Format.
 */
using System;
using System.Linq;
using System.Web.Mvc;

namespace Voodoo.MVC
{
    public class Command<T> : Renderable where T : class, new()
    {
        public struct Formats
        {
            /// <summary>
            /// Placeholders: {0} is the href, {1} the rendered attributes and {2} the link text. A
            /// format passed to WithFormat receives the same three arguments.
            /// </summary>
            public const string StandardFormat = "<a href='{0}' {1} >{2}</a>";
            /// <summary>
            /// {0} is the target container and {1} the URL. The trailing return false stops the
            /// browser following the href.
            /// </summary>
            public const string FillContainerFormat = "fillContainer('{0}','{1}');return false;";
        }

        public bool WantsAjaxification { get; set; }
        public bool HasAjax { get; set; }
        public string TargetContainer { get; set; }
        public ActionResultToken Action { get; set; }
        public string ActionUrl { get; set; }
        public Controller Controller { get; set; }
        public string Text { get; set; }
        public string Title { get; set; }
        public string Format { get; set; }
        public string Confirmation { get; set; }
        public bool HasConfirmation { get { return !string.IsNullOrEmpty(this.Confirmation); } }
        public bool JavascriptOnly { get; set; }
        public string Script { get; set; }
        public bool ForcesValidation { get; set; }
        protected string ValidationFormName { get; set; }

        /// <summary>
        /// Adds call=ajax to the token returned by action.Copy(). In ToString that token only feeds
        /// the onclick URL, while the href comes from Action.
        /// </summary>
        public static ActionResultToken AjaxifyCall(ActionResultToken action)
        {
            return action.Copy().WithRouteValue("call", "ajax");
        }
        public HtmlHelper HtmlHelper { get; set; }
        protected string GetFillContainer(string container, string url)
        {
            return string.Format(Formats.FillContainerFormat, container, url);
        }
        /// <summary>
        /// Example: text "Delete?" and action "x();" produce "if (confirm('Delete?')) {x();} return
        /// false;". The text is inserted unchanged inside single quotes.
        /// </summary>
        protected string GetConfirmation(string confirmationText, string action)
        {
            var confirmString = new System.Text.StringBuilder();
            confirmString.Append("if (confirm('");
            confirmString.Append(confirmationText);
            confirmString.Append("')) {");
            confirmString.Append(action);
            confirmString.Append("} return false;");
            return confirmString.ToString();
        }
        protected string GetFormat(string url, string attributes, string text)
        {
            return string.Format(this.Format, url, attributes, text);
        }

        public Command()
        {
            this.HasAjax = false;
            this.Format = Formats.StandardFormat;
            this.WantsAjaxification = false;
            this.ForcesValidation = false;
        }
        /// <summary>
        /// The view context's controller is cast to Controller, which throws InvalidCastException
        /// for any other ControllerBase type.
        /// </summary>
        public Command(HtmlHelper helper, ActionResultToken actionResult, string text) : this()
        {
            this.HtmlHelper = helper;
            this.Controller = (Controller)helper.ViewContext.Controller;
            this.Action = actionResult;
            this.Text = text;
        }
        /// <summary>
        /// Action stays null, so ToString renders an empty href and relies on the onclick script
        /// alone.
        /// </summary>
        public Command(HtmlHelper helper, string script, string text)
            : this()
        {
            this.HtmlHelper = helper;
            this.Controller = (Controller)helper.ViewContext.Controller;
            this.JavascriptOnly = true;
            this.HasAjax = false;
            this.Script = script.ToSafeString();
            this.Text = text.ToSafeString();
        }
        public Command<T> WithValidation(string formName)
        {
            this.ValidationFormName = formName;
            this.ForcesValidation = true;
            return this;
        }
        public Command<T> WithConfirmation(string confirmationText)
        {
            this.Confirmation = confirmationText;
            return this;
        }
        public Command<T> WithAjax(string targetContainer)
        {
            this.HasAjax = true;
            this.TargetContainer = targetContainer;
            return this;
        }
        public Command<T> WithAction(ActionResultToken action)
        {
            this.Action = action;
            return this;
        }
        public Command<T> WithAjaxification()
        {
            this.WantsAjaxification = true;
            return this;
        }
        public Command<T> WithText(string text)
        {
            this.Text = text;
            return this;
        }
        public Command<T> WithFormat(string format)
        {
            this.Format = format;
            return this;
        }
        /// <summary>
        /// Adds a "Title" HTML attribute and does not set the Title property.
        /// </summary>
        public Command<T> WithTitle(string text)
        {
            this.Attributes.Add(new System.NameValuePair("Title", text));
            return this;
        }
        public Command<T> WithAttributes(string key, string value)
        {
            this.Attributes.Add(new System.NameValuePair(key, value));
            return this;
        }
        public Command<T> WithCssClass(string cssClass)
        {
            this.Attributes.Add(new System.NameValuePair("class", cssClass));
            return this;
        }
        /// <summary>
        /// The inherited Attributes are copied into a local list, so an onclick added while
        /// rendering does not build up in Attributes over repeated calls.
        /// </summary>
        public override string ToString()
        {
            string fHref = string.Empty;
            string fOnClick = string.Empty;
            var fAttributes = new System.Collections.Generic.List<System.NameValuePair>();
            fAttributes.AddRange(this.Attributes);
            if (this.JavascriptOnly)
            {
                fAttributes.Add(new System.NameValuePair("onclick", this.Script));
            }
            if (this.Action != null)
            {
                fHref = this.Action.GetUrl();
                // Confirmation is only rendered on the ajax path. With HasAjax false, the
                // Confirmation text does not appear in the output.
                if (this.HasAjax)
                {
                    ActionResultToken ajaxit = AjaxifyCall(this.Action);
                    string url = ajaxit.GetUrl();
                    string onClick = this.GetFillContainer(this.TargetContainer, url);
                    if (this.HasConfirmation)
                        onClick = this.GetConfirmation(this.Confirmation, onClick);
                    fAttributes.Add(new System.NameValuePair("onclick", onClick));
                }
            }
            // Fills Format with the href (empty when there is no Action), the rendered attribute
            // string and Text.
            return this.GetFormat(fHref, this.GetHtmlAttributes(fAttributes), this.Text);
        }
    }
}
