using System;

namespace QTMDataFormat
{
    /// <summary>
    /// This event argument class helps to pass the events to the caller.
    /// </summary>
    public class FormatProcessEventArgs: EventArgs
    {
        /// <summary>
        /// The step is fixed at construction and exposed read-only through Increment.
        /// </summary>
        public FormatProcessEventArgs(int step)
        {
            this.inc = step;
        }

        int inc;
        public int CurrentCount = 0;
        public int TotalCount = 0;

        public int Percentage
        {
            get
            {
                // Integer arithmetic truncates toward zero, e.g. 7 of 9 gives 700 / 9 = 77. A
                // TotalCount of zero throws DivideByZeroException.
                return (CurrentCount * 100 / TotalCount);
            }
        }

        public int Increment
        {
            get
            {
                return this.inc;
            }
        }
    }
}
