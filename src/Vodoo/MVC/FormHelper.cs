/*
 * Reads a posted MVC form into paging state and one recognised submit action. SetFormData replaces
 * PagingOptions with values parsed from the form. It then scans the SubmitAction names for a form
 * field whose name starts with one of them, parses that name back to the enum, and adjusts
 * StartRow, Sort, Command or TargetId to match. RouteValues turns the resulting PagingOptions into
 * route values for building links. Callers read the properties after SetFormData has run.
 */
using System;
using System.Linq;
using System.Web.Mvc;
using System.Web.Routing;
using Vodoo.Utility;
using Voodoo;
using Voodoo.MVC;

namespace Vodoo.MVC
{
    public class FormHelper
    {
        public FormCollection FormCollection { get; set; }
        public System.Collections.Generic.IEnumerable<System.INameValuePair> Values { get; set; }
        public SubmitAction? Action { get; set; }
        public string Command { get; set; }
        public string TargetId { get; set; }
        /// <summary>
        /// Set to true by SetFormData for the four paging actions and Sort, and not set back to
        /// false there.
        /// </summary>
        public bool IsActionHandled { get; set; }
        /// <summary>
        /// Set to true by SetFormData only for the Details action.
        /// </summary>
        public bool BaseCanHandleAction { get; set; }
        public PagingOptions PagingOptions { get; set; }
        public string SearchText { get; set; }
        public string DefaultSortOrder { get; set; }
        /// <summary>
        /// True when the form's Call field equals "ajax", the same value Command.AjaxifyCall adds
        /// as the call route value.
        /// </summary>
        public bool IsAjax { get; set; }
        public FormHelper() { }
        /// <summary>
        /// SetFormData replaces PagingOptions, so the sort set here does not carry over; its final
        /// fallback reads DefaultSortOrder, which this constructor sets as well.
        /// </summary>
        public FormHelper(string defaultSortOrder)
        {
            this.PagingOptions = PagingOptions.Default;
            this.PagingOptions.Sort = defaultSortOrder;
            this.DefaultSortOrder = defaultSortOrder;
        }
        /// <summary>
        /// Reads PagingOptions directly, so it needs PagingOptions to be set first, by the string
        /// constructor or SetFormData. After only the parameterless constructor, PagingOptions is
        /// null and this throws NullReferenceException.
        /// </summary>
        public RouteValueDictionary RouteValues
        {
            get
            {
                var routeData = new RouteValueDictionary()
                {
                    { "startRow", PagingOptions.StartRow },
                    { "pageSize", PagingOptions.PageSize},
                    { "sort", PagingOptions.Sort }, 
                    { "param", PagingOptions.Filter }
                };
                return routeData;
            }
        }
        public void SetFormData(FormCollection form)
        {

            this.FormCollection = form;
            // A fresh PagingOptions discards any earlier paging values on this helper.
            this.PagingOptions = new PagingOptions();

            this.Values = this.FormCollection.AsEnumerable();
            var values = this.Values;
            this.IsAjax = values.GetValue("Call") == "ajax";

            this.PagingOptions.StartRow = values.GetValue("PagingOptions.StartRow").ToSafeInt();
            var displayValue = values.GetValue("PagingOptions.DisplayValue");
            // specificPage stays int.MinValue when DisplayValue is missing or not an integer,
            // which means no page number was typed in.
            var specificPage = int.MinValue;
            if (!Int32.TryParse(displayValue, out specificPage))
                specificPage = int.MinValue;
            this.PagingOptions.PageSize = values.GetValue("PagingOptions.PageSize").ToSafeInt();
            this.PagingOptions.Sort = values.GetValue("PagingOptions.Sort").ToSafeString();
            this.PagingOptions.Filter = values.GetValue("PagingOptions.Filter").ToSafeString();
            this.PagingOptions.TotalRecords = values.GetValue("PagingOptions.TotalRecords").ToSafeInt();

            // A typed page number overrides StartRow only when it differs from the current page.
            // Example: page 3 with PageSize 20 gives StartRow (3-1)*20 = 40.
            if (specificPage != int.MinValue && this.PagingOptions.CurrentPageNumber != specificPage)
            {
                this.PagingOptions.StartRow = (specificPage - 1) * this.PagingOptions.PageSize;
            }

            System.INameValuePair matchedAction = null;

            var key = string.Empty;
            // Walks the SubmitAction names in order and stops at the first form field whose name
            // starts with one of them. A field named exactly "Submit" does not stop the loop, so a
            // later action can still win. If the loop never breaks, key and matchedAction come
            // from the last action tried.
            foreach (var action in typeof(SubmitAction).ToINameValuePairListWithUnfriendlyNames())
            {
                key = action.Name;
                matchedAction = values.Where(e => e.Name.StartsWith(key)).FirstOrDefault();
                if (matchedAction != null && matchedAction.Name != "Submit")
                {
                    break;
                }
            }

            if (matchedAction != null)
            {
                string[] parts;

                // key is the action name the loop ended on, parsed back to the enum value.
                this.Action = (SubmitAction)Enum.Parse(typeof(SubmitAction), key);

                switch (this.Action)
                {
                    case SubmitAction.Page_First:
                        this.PagingOptions.StartRow = 0;
                        this.IsActionHandled = true;
                        break;
                    case SubmitAction.Page_Next:
                        // Next and Prev shift StartRow by one PageSize. Example: StartRow 40 with
                        // PageSize 20 becomes 60 for Next or 20 for Prev.
                        this.PagingOptions.StartRow += this.PagingOptions.PageSize;
                        this.IsActionHandled = true;
                        break;
                    case SubmitAction.Page_Prev:
                        this.PagingOptions.StartRow -= this.PagingOptions.PageSize;
                        this.IsActionHandled = true;
                        break;
                    case SubmitAction.Page_Last:
                        // The last page starts at (TotalPages - 1) * PageSize. Example: 5 pages of
                        // 20 rows gives StartRow 80.
                        this.PagingOptions.StartRow = (this.PagingOptions.TotalPages - 1) * this.PagingOptions.PageSize;
                        this.IsActionHandled = true;
                        break;
                    case SubmitAction.Sort:
                        // The field name is key, one separator character, then Base64 text of the
                        // sort expression. Only the part after that separator is decoded.
                        var data = TextEncoder.Base64Decode(matchedAction.Name.Substring(key.Length + 1));

                        // Clicking the column that is already sorted toggles the direction instead
                        // of setting the same sort again.
                        if (data == this.PagingOptions.Sort)
                        {
                            // Example: "Name, Date" becomes "Name Desc,Date" after the Replace,
                            // then "Name Desc,Date Desc" once the suffix is added.
                            if (!data.Contains("Desc"))
                                data = data.Replace(", ", " Desc,") + " Desc";
                            else
                                data = data.Replace(" Desc,", ",").TrimEnd("cseD".ToCharArray());
                        }
                        this.PagingOptions.Sort = data;
                        this.IsActionHandled = true;
                        break;
                    case SubmitAction.Submit:
                        // The name is split on underscores. Example: "Submit_Delete_42" gives
                        // Command "Delete" and TargetId "42". A bare "Submit" sets neither.
                        parts = matchedAction.Name.Split('_');
                        if (parts.Count() > 1)
                            this.Command = parts[1];
                        if (parts.Count() > 2)
                            this.TargetId = parts[2];

                        break;
                    case SubmitAction.Details:
                        // TargetId first takes the name with key removed. It is then overwritten
                        // by the second underscore-separated part when there is one, so
                        // "Details_7" gives "7".
                        this.TargetId = matchedAction.Name.Replace(key, "");
                        parts = matchedAction.Name.Split('_');

                        if (parts.Count() > 1)
                            this.TargetId = parts[1];

                        this.BaseCanHandleAction = true;
                        break;

                }
            }

            // A sort still empty after the form and action handling falls back to
            // DefaultSortOrder. That is null after the parameterless constructor.
            if (string.IsNullOrWhiteSpace(this.PagingOptions.Sort))
                this.PagingOptions.Sort = DefaultSortOrder;

        }
    }
}
