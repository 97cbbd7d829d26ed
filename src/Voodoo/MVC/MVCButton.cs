/*
 * Renders a button as HTML with ui-* CSS classes. Render calls BuildTag, which picks an a or
 * button element and fills it, then calls ProcessAttributes from the base class, then returns the
 * TagBuilder markup. BuildTag adds corner and link classes to the shared Attributes list, and
 * writes href, type, id, name, disabled and the inner spans directly on the element. Modal and
 * redirect buttons become links. All other buttons become submit buttons whose id and name
 * identify the submit action.
 */
namespace Voodoo.MVC {
    using System.Collections.Generic;
    using System.Web.Mvc.Html;
    using System.Text;
    using System.Linq;
    using System.Web.Mvc;
    using System;

    public class MVCButton<T> : MVCControl<T> {
        #region Initialization

        internal MVCButton(HtmlHelper<T> htmlHelper) : base(htmlHelper) {
            helper = htmlHelper;
            Attributes = new List<INameValuePair>();
            SubmitAction = SubmitAction.Submit;
            ButtonStyle = ButtonStyle.Text;
        }

        #endregion
        #region CustomAttributes

        public string Id { get; set; }
        public string Text { get; set; }
        public string ToolTip { get; set; }
        public string Command { get; set; }
        public string TargetId { get; set; }
        public SubmitAction SubmitAction { get; set; }
        public ButtonStyle ButtonStyle { get; set; }
        public string Url { get; set; }
        public string Target { get; set; }
        public bool IsModal { get; set; }
        public bool IsRedirect { get; set; }
        public Icon? Icon { get; set; }
        public string Value { get; set; }
        #endregion
        #region Methods

        protected override string Render() {
            // BuildTag must run first, since it assigns TagBuilder and adds the classes to
            // Attributes before ProcessAttributes is called.
            BuildTag();
            ProcessAttributes();
            return TagBuilder.ToString();
        }

        private void BuildTag() {
            TagBuilder parent = null;
            TagBuilder icon = new TagBuilder("span");
            TagBuilder text = new TagBuilder("span");

            // Toolbar styles round only the outer corners of a group (left, none, right); every
            // other style rounds all corners.
            switch (ButtonStyle) {
                case ButtonStyle.ToolBarFirst:
                    Attributes.Add("class", "ui-corner-left");
                    break;
                case ButtonStyle.ToolBarMiddle:
                    Attributes.Add("class", "ui-corner-none");
                    break;
                case ButtonStyle.ToolBarLast:
                    Attributes.Add("class", "ui-corner-right");
                    break;
                default:
                    Attributes.Add("class", "ui-corner-all");
                    break;
            }

            if (IsModal) {
                // The onclick opens Url through showModal and returns false, which cancels the
                // link's own navigation to href.
                Attributes.Add(new NameValuePair("onclick", string.Format("showModal(\"{0}\");return false;", Url)));
                Attributes.Add(new NameValuePair("type", "button"));
                Attributes.Add("class", "linkButton");
            }
            if (IsRedirect || IsModal) {
                parent = new TagBuilder("a");
                parent.Attributes.Add("href", Url);
                if (!string.IsNullOrEmpty(Target))
                    parent.Attributes.Add("target", Target);
                Attributes.Add("class", "linkButton");
            } else {
                parent = new TagBuilder("button");
                // A type attribute the caller put in Attributes keeps the default submit type off
                // the element.
                if (!Attributes.ContainsKey("type"))
                    parent.Attributes.Add("type", "submit");
                StringBuilder sb = new StringBuilder();
                string sep = "_";

                // Without an Id, id and name are built from SubmitAction, then Command and
                // TargetId when present, joined by underscores; SubmitAction.Submit, Command
                // Delete and TargetId 7 give Submit_Delete_7.
                sb.Append(SubmitAction.ToString());
                if (!string.IsNullOrEmpty(Command)) {
                    sb.Append(sep);
                    sb.Append(Command);
                }
                if (!string.IsNullOrEmpty(TargetId)) {
                    sb.Append(sep);
                    sb.Append(TargetId);
                }


                if(!string.IsNullOrWhiteSpace(Id)) {
                    parent.Attributes.Add(new KeyValuePair<string, string>("id", Id));
                    parent.Attributes.Add(new KeyValuePair<string, string>("name", Id));
                } else {
                    parent.Attributes.Add(new KeyValuePair<string, string>("id", sb.ToString()));
                    parent.Attributes.Add(new KeyValuePair<string, string>("name", sb.ToString()));
                }

            }

            // At most one of iconButton, textButton and onlyIcon is true; with neither text nor
            // icon, no inner HTML is set.
            bool hasText = !string.IsNullOrEmpty(Text);
            bool hasIcon = Icon.HasValue;
            bool iconButton = hasText && hasIcon;
            bool textButton = hasText && !hasIcon;
            bool onlyIcon = hasIcon && !hasText;
            string iconClass = string.Empty;
            text.Attributes.Add("class", "ui-button-text");

            // A disabled button replaces the primary-priority class with ui-state-disabled and
            // also gets the disabled attribute.
            string extraClasses = " ui-priority-primary";
            if (IsDisabled) {
                extraClasses = "ui-state-disabled";
                parent.Attributes.Add("disabled", "disabled");
            }
            if (hasIcon) {
                // An Icon member named a_b becomes the class ui-icon-a-b; ToolTip goes only on the
                // icon span, as its title.
                iconClass = Icon.ToString().Replace("_", "-");
                icon.AddCssClass(string.Format("ui-button-icon-primary ui-icon ui-icon-{0}", iconClass));
                icon.Attributes.Add("title", ToolTip);
            } 

            if (onlyIcon) {
                extraClasses = string.Format("{0} {1}", extraClasses, " iconButton ui-button-icon-only ");
                // An icon-only button still has a text span, which holds the icon class name.
                text.SetInnerText(iconClass);
                parent.InnerHtml = string.Format("{0} {1}", icon.ToString(), text.ToString());
            }

            if(hasText) {
                text.SetInnerText(Text);
            }

            if (textButton) {
                extraClasses = string.Format("{0} {1}", extraClasses, " ui-button-text-only ");
                parent.InnerHtml = text.ToString();
            }

            if (iconButton) {
                extraClasses = string.Format("{0} {1}", extraClasses, "ui-button-text-icon");
                parent.InnerHtml = string.Format("{0} {1}", icon.ToString(), text.ToString());
            }

            
      
            // The base classes are added last, after the branches above have settled extraClasses.
            parent.AddCssClass(string.Format("ui-button ui-widget ui-state-default {0}", extraClasses));

            // The finished element becomes TagBuilder, which Render then serializes.
            TagBuilder = parent;
        }

        #endregion

    }
}
