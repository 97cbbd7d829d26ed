using Xunit;

namespace Voodoo.Tests
{
    public class PagingTests
    {
        [Fact]
        public void SortConstructorTakesTheParameterlessDefaults()
        {
            var options = new PagingOptions("Name");
            Assert.Equal(20, options.PageSize);
            Assert.Equal(0, options.StartRow);
            Assert.True(options.WithPaging);
        }
    }
}
