/*
 * Checks both directions of the percentage-to-degree conversion, and that a segment list sums its
 * segments' degrees, giving 0 when empty.
 */
using Xunit;

namespace Charts
{
    public class PieSegmentTests
    {
        [Fact]
        public void PercentageAndDegreesConvertAndListTotalsDegrees()
        {
            var quarter = new PieSegment { Degrees = 90 };
            // A negative percentage still reports positive degrees: -50 becomes 180.
            var half = new PieSegment { Percentage = -50 };

            Assert.Equal(25, quarter.Percentage);
            Assert.Equal(180, half.Degrees);
            Assert.Equal(270, new PieSegmentList { quarter, half }.TotalDegrees);
            Assert.Equal(0, new PieSegmentList().TotalDegrees);
        }
    }
}
