namespace Voodoo.MVC
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Web;
    using System.Web.Mvc;
    using System.ComponentModel.DataAnnotations;
    using System;

    using Vodoo.Utility;
    using Vodoo;

    /// <summary>
    /// Extension methods for controls and add toolbars, paging options to the View.  Alternatively, one could also use XML configuration or role service to do otherwise.
    /// </summary>
    public static class UIExtensions
    {
        /// <summary>
        /// Set the HTML Control Id of the dynamically generated expression
        /// </summary>
        /// <param name="htmlHelper">Helper</param>
        /// <param name="Id">Id to Set</param>
        /// <returns></returns>
        /// <remarks>This passes in a Dictionary to override an Mvc Control's generated HTML Attributes}</remarks>
        public static IDictionary<string, object> Id(this HtmlHelper htmlHelper, string Id)
        {
            return new Dictionary<string, object> { { "id", Id } };
        }

        /// <summary>
        /// Returns the controller from the ViewEngine
        /// </summary>
        /// <remarks>Can be used to intrenally render and load controls compatable with Ajax calls</remarks>
        /// <param name="htmlHelper"></param>
        /// <returns></returns>
        public static Controller Controller(this HtmlHelper htmlHelper)
        {
            // Throws if the view's controller does not derive from Controller.
            return (Controller)htmlHelper.ViewContext.Controller;
        }

        /// <summary>
        /// Set the control metadata for the default control, this is not tied to any Service, Manager, or Controller action.  If you are want
        /// to search, it must be specified as part of the Attributes Submit method or the button should be used instead of this control.
        /// </summary>
        /// <param name="htmlHelper">Entity that the view is using</param>
        /// <param name="expr">Expression</param>
        /// <remarks>This can be used to dynamically generate inputs without specifying explicit values for a form.  Typically used
        /// when a label is not explicitly defined, but desired to be displayed.</remarks>
        /// <returns>MVCControl for MVC to server and BuildHTML</returns>
        public static MVCControl<T> ControlFor<T>(this HtmlHelper<T> htmlHelper, Expression<Func<T, object>> expr) where T : class
        {
            return new MVCControl<T>(htmlHelper, expr);
        }


        /// <summary>
        /// Renders the next button for a MVC Paged List based on the next page available to view.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="helper"></param>
        /// <returns></returns>
        public static MVCButton<T> NextButton<T>(this PagingOptions data, HtmlHelper<T> helper) where T : class
        {
            MVCButton<T> button = helper.ButtonFor(Icon.seek_next, "Next Page").WithSubmitAction(SubmitAction.Page_Next).WithCssClass("pagerButton");
            // Next and Last are both disabled on the last page, so a single page disables both.
            if (data.IsLastPage)
                button = button.AsDisabled();
            return button;
        }

        /// <summary>
        /// Renders the previous button for a MVC Paged List based on the previous page available to view.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="helper"></param>
        /// <returns></returns>
        public static MVCButton<T> PrevButton<T>(this PagingOptions data, HtmlHelper<T> helper) where T : class
        {
            MVCButton<T> button = helper.ButtonFor(Icon.seek_prev, "Previous Page").WithSubmitAction(SubmitAction.Page_Prev).WithCssClass("pagerButton");
            // First and Previous are both disabled on the first page.
            if (data.IsFirstPage)
                button = button.AsDisabled();
            return button;
        }

        /// <summary>
        /// Renders the last button for a MVC Paged List based on the last page available to view.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="helper"></param>
        /// <returns></returns>
        public static MVCButton<T> LastButton<T>(this PagingOptions data, HtmlHelper<T> helper) where T : class
        {
            MVCButton<T> button = helper.ButtonFor(Icon.seek_end, "Last Page").WithSubmitAction(SubmitAction.Page_Last).WithCssClass("pagerButton");
            if (data.IsLastPage)
                button = button.AsDisabled();
            return button;
        }

        /// <summary>
        /// Renders the first button for a MVC Paged List based on the first page available to view.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="helper"></param>
        /// <returns></returns>
        public static MVCButton<T> FirstButton<T>(this PagingOptions data, HtmlHelper<T> helper) where T : class
        {
            MVCButton<T> button = helper.ButtonFor(Icon.seek_first, "First Page").WithSubmitAction(SubmitAction.Page_First).WithCssClass("pagerButton");
            if (data.IsFirstPage)
                button = button.AsDisabled();
            return button;
        }

        /// <summary>
        /// Renders the Default Search Button to trigger the search method to process the filter.
        /// </summary>
        /// <returns></returns>
        public static MVCButton<T> SearchButton<T>(this PagingOptions data, HtmlHelper<T> helper) where T : class
        {
            // The search button is never disabled, whatever the paging state.
            MVCButton<T> button = helper.ButtonFor("Search", Icon.search, "Search").WithSubmitAction(SubmitAction.DefaultSearch);
            return button;
        }
    }

    public static class ControlExtensions
    {
        public static MVCControl<T> AsReadOnly<T>(this MVCControl<T> control)
        {
            control.IsReadOnly = true;
            return control;
        }

        public static MVCControl<T> AsDisabled<T>(this MVCControl<T> control)
        {
            control.IsDisabled = true;
            return control;
        }


        public static MVCControl<T> WithCssClass<T>(this MVCControl<T> control, string value)
        {
            // Classes add up: each one is added to the tag's class attribute.
            control.Attributes.Add("class", value);
            return control;
        }

        public static MVCControl<T> WithStyle<T>(this MVCControl<T> control, string value)
        {
            // Only the first style given reaches the tag; a later one is ignored.
            control.Attributes.Add("style", value);
            return control;
        }

        /// <summary>
        /// Add an additional Attribute to the control
        /// </summary>
        /// <param name="control">Control Instance</param>
        /// <param name="key">Attribute Key</param>
        /// <param name="value">Attribute Value</param>
        /// <returns></returns>
        public static MVCControl<T> WithAttribute<T>(this MVCControl<T> control, string key, string value)
        {
            // A key the tag already has keeps its first value rather than being overwritten.
            control.Attributes.Add(key, value);
            return control;
        }
    }
}
