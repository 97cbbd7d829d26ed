using Xunit;
using Voodoo.MVC;

namespace Voodoo.Tests
{
    public class UITests
    {
        [Fact]
        public void NextButtonSubmitsPageNext()
        {
            var html = new PagingOptions { TotalRecords = 45 }.NextButton(MvcContext.Html(new PagingOptions())).ToHtmlString();
            Assert.StartsWith("<button", html);
            Assert.Contains("name=\"Page_Next\"", html);
            Assert.Contains("ui-icon-seek-next", html);
            Assert.Contains("title=\"Next Page\"", html);
        }
    }
}
