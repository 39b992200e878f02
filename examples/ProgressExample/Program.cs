using System;
using QTMDataFormat;

namespace ProgressExample
{
    /// <summary>
    /// Processes a few items and raises a progress event for each one, as the data-format
    /// library does while it converts a file.
    /// </summary>
    class Program
    {
        static event EventHandler<FormatProcessEventArgs> Progress;

        static void Main(string[] args)
        {
            Progress += (sender, e) =>
                Console.WriteLine("{0} of {1}: {2}% (step {3})", e.CurrentCount, e.TotalCount, e.Percentage, e.Increment);

            string[] items = { "header", "channels", "samples", "events", "footer", "index", "checksum" };
            for (int i = 0; i < items.Length; i++)
            {
                FormatProcessEventArgs progress = new FormatProcessEventArgs(1);
                progress.CurrentCount = i + 1;
                progress.TotalCount = items.Length;
                Progress(null, progress);
            }
        }
    }
}
