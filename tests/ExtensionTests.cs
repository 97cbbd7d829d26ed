using System;
using Xunit;

namespace Voodoo.Tests
{
    public class ExtensionTests
    {
        [Fact]
        public void ByteToBooleanMatchesToSafeByte()
        {
            Assert.True(((byte)1).ToBoolean());
            Assert.False(((byte)0).ToBoolean());
        }
    }
}
