using ToolKit;
using Xunit;

namespace UpdateTool.Tests
{
    public class UtilsTests
    {
        // byte, char and short give CompareTo the difference of the values, not -1 or 1.
        [Fact]
        public void IsBetweenStrictlyHoldsForSmallIntegerTypes()
        {
            Assert.True(Utils.IsBetween((byte)5, (byte)1, (byte)10, true));
            Assert.False(Utils.IsBetween((byte)1, (byte)1, (byte)10, true));
        }
    }
}
