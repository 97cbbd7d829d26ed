using System.Web.Mvc;
using Vodoo.MVC;
using Voodoo.MVC;
using Xunit;

namespace Voodoo.Tests
{
    public class FormHelperTests
    {
        static FormHelper Post(string defaultSort, params string[] fields)
        {
            var form = new FormCollection();
            foreach (var field in fields)
                form.Add(field.Split('=')[0], field.Split('=')[1]);
            var helper = new FormHelper(defaultSort);
            helper.SetFormData(form);
            return helper;
        }

        [Fact]
        public void NextPageWithoutTypedPageNumberFallsBackToDefaultSort()
        {
            var helper = Post("Name", "PagingOptions.StartRow=0", "PagingOptions.PageSize=20", "PagingOptions.TotalRecords=45", "Page_Next=Next", "Call=ajax");
            Assert.Equal(SubmitAction.Page_Next, helper.Action);
            Assert.True(helper.IsActionHandled);
            Assert.True(helper.IsAjax);
            Assert.Equal(20, helper.PagingOptions.StartRow);
            Assert.Equal("Name", helper.PagingOptions.Sort);
            Assert.Equal(20, helper.RouteValues["startRow"]);
            Assert.Equal("Name", helper.RouteValues["sort"]);
        }
    }
}
