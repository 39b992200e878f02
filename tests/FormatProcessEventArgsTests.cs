/*
 * Checks the progress arguments: the percentage is truncated (7 of 9 gives 77, not 78), and
 * Increment is the step given to the constructor.
 */
using System;
using QTMDataFormat;
using Xunit;

namespace Tests
{
    public class FormatProcessEventArgsTests
    {
        [Fact]
        public void ReportsTruncatedPercentageAndTheGivenStep()
        {
            FormatProcessEventArgs progress = new FormatProcessEventArgs(3) { CurrentCount = 7, TotalCount = 9 };
            Assert.Equal(77, progress.Percentage);
            Assert.Equal(3, progress.Increment);
        }

        [Fact]
        public void ZeroTotalThrows()
        {
            FormatProcessEventArgs progress = new FormatProcessEventArgs(1) { CurrentCount = 1 };
            // DivideByZeroException shows that the percentage uses integer division, which throws
            // on a zero total instead of yielding infinity.
            Assert.Throws<DivideByZeroException>(() => progress.Percentage);
        }
    }
}
