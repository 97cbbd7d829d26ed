/*
 * Drives FormHelper through posted forms and checks what it decides. Post turns name=value strings
 * into a FormCollection, builds a FormHelper with a default sort and hands it the form through
 * SetFormData. The tests then read back the chosen SubmitAction, paging options, route values,
 * command and target id. SortField builds a sort field whose name carries the Base64-encoded sort
 * expression.
 */
using System.Web.Mvc;
using Vodoo.MVC;
using Vodoo.Utility;
using Voodoo.MVC;
using Xunit;

namespace Voodoo.Tests
{
    public class FormHelperTests
    {
        // Each field is name=value, split at the last '=' since Sort_ names end in Base64 padding.
        static FormHelper Post(string defaultSort, params string[] fields)
        {
            var form = new FormCollection();
            foreach (var field in fields)
                form.Add(field.Substring(0, field.LastIndexOf('=')), field.Substring(field.LastIndexOf('=') + 1));
            var helper = new FormHelper(defaultSort);
            helper.SetFormData(form);
            return helper;
        }

        static string SortField(string sort)
        {
            // The sort is carried in the field name: Sort_ plus the Base64 of the expression. The
            // trailing =x gives Post a last '=' to split at after any Base64 padding.
            return "Sort_" + TextEncoder.Base64Encode(sort) + "=x";
        }

        [Fact]
        public void NextPageWithoutTypedPageNumberFallsBackToDefaultSort()
        {
            // StartRow 0 plus PageSize 20 with Page_Next gives StartRow 20. No PagingOptions.Sort
            // is posted, so the sort falls back to the constructor's Name, and both values reach
            // RouteValues.
            var helper = Post("Name", "PagingOptions.StartRow=0", "PagingOptions.PageSize=20", "PagingOptions.TotalRecords=45", "Page_Next=Next", "Call=ajax");
            Assert.Equal(SubmitAction.Page_Next, helper.Action);
            Assert.True(helper.IsActionHandled);
            Assert.True(helper.IsAjax);
            Assert.Equal(20, helper.PagingOptions.StartRow);
            Assert.Equal("Name", helper.PagingOptions.Sort);
            Assert.Equal(20, helper.RouteValues["startRow"]);
            Assert.Equal("Name", helper.RouteValues["sort"]);
        }

        [Fact]
        public void PageButtonsAndTypedPageNumberMoveStartRow()
        {
            // A typed page 3 at size 20 maps to StartRow (3 - 1) * 20 = 40.
            Assert.Equal(40, Post(null, "PagingOptions.PageSize=20", "PagingOptions.DisplayValue=3").PagingOptions.StartRow);
            // 45 records at size 20 make three pages, so Last starts the third page at row 40.
            Assert.Equal(40, Post(null, "PagingOptions.PageSize=20", "PagingOptions.TotalRecords=45", "Page_Last=Last").PagingOptions.StartRow);
            // Prev from row 40 steps back one page to 20, and First resets to 0.
            Assert.Equal(20, Post(null, "PagingOptions.StartRow=40", "PagingOptions.PageSize=20", "Page_Prev=Prev").PagingOptions.StartRow);
            Assert.Equal(0, Post(null, "PagingOptions.StartRow=40", "PagingOptions.PageSize=20", "Page_First=First").PagingOptions.StartRow);
        }

        [Fact]
        public void SortFieldSetsOrTogglesTheSort()
        {
            // Choosing a different column replaces the posted sort Name with Date.
            Assert.Equal("Date", Post("Name", "PagingOptions.Sort=Name", SortField("Date")).PagingOptions.Sort);
            // Choosing the current multi-column sort sets every part to Desc and drops the spaces
            // after commas.
            Assert.Equal("Name Desc,Date Desc", Post(null, "PagingOptions.Sort=Name, Date", SortField("Name, Date")).PagingOptions.Sort);
            // Toggling again removes each Desc, and the expected string keeps a trailing space
            // after Date.
            Assert.Equal("Name,Date ", Post(null, "PagingOptions.Sort=Name Desc,Date Desc", SortField("Name Desc,Date Desc")).PagingOptions.Sort);
            Assert.Equal(SubmitAction.Sort, Post(null, SortField("Name")).Action);
        }

        [Fact]
        public void SubmitAndDetailsFieldsNameTheirTarget()
        {
            // Submit_ names split at underscores into command Delete and target 42. A Submit is
            // not marked handled.
            var submit = Post(null, "Submit_Delete_42=Delete");
            Assert.Equal(SubmitAction.Submit, submit.Action);
            Assert.Equal(new[] { "Delete", "42" }, new[] { submit.Command, submit.TargetId });
            Assert.False(submit.IsActionHandled);
            // A bare Submit with no command still counts as Submit.
            Assert.Equal(SubmitAction.Submit, Post(null, "Submit=Save").Action);
            // Details takes its target id from whatever follows the prefix, with or without an
            // underscore.
            var details = Post(null, "Details7=Open");
            Assert.Equal(SubmitAction.Details, details.Action);
            Assert.Equal("7", details.TargetId);
            Assert.True(details.BaseCanHandleAction);
            Assert.Equal("9", Post(null, "Details_9=Open").TargetId);
            // A field matching no known prefix leaves Action null.
            Assert.Null(Post(null, "Other=1").Action);
        }
    }
}
