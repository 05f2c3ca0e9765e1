using System;
using System.Diagnostics;
using System.Globalization;

namespace Ixvoto.Utilities.Logging.Measure
{
    /// <summary>
    /// Times the blocks of one diagnostics category: Block(...) starts a measurement that is
    /// written to the log when disposed, while the category's flag is on.
    /// </summary>
    public sealed class Measurer
    {
        private readonly Func<bool> isOn;
        private readonly string category;

        public Measurer(Func<bool> isOn, string category)
        {
            this.isOn = isOn;
            this.category = category;
        }

        public AutoStopwatch Block(string description)
        {
            return new AutoStopwatch(isOn() ? category : null, description);
        }

        public AutoStopwatch Block(string description, string method)
        {
            return Block(method == null ? description : description + "." + method);
        }

        /// <summary>
        /// As <see cref="Block(string, string)"/>; the shared stopwatch (one of Stopwatches.Sws) also runs
        /// for the block while the category is on.
        /// </summary>
        public AutoStopwatch Block(Stopwatch shared, string description, string method)
        {
            return new AutoStopwatch(isOn() ? category : null, method == null ? description : description + "." + method, shared);
        }
    }

    /// <summary>
    /// Measures the time until it is disposed. When it belongs to a category that is switched on,
    /// the start and the end with the seconds taken are written to the log, indented by nesting.
    /// </summary>
    public sealed class AutoStopwatch : IDisposable
    {
        [ThreadStatic]
        private static int depth;

        private readonly string category;
        private readonly string label;
        private readonly Stopwatch stopwatch = Stopwatch.StartNew();
        private readonly Stopwatch shared;
        private bool disposed;

        public AutoStopwatch(string category, string label, Stopwatch shared = null)
        {
            this.category = category;
            this.label = label;
            this.shared = category != null ? shared : null;
            this.shared?.Start();
            if (category != null)
            {
                LogUtilities.WriteLine(FormatStartMeasurement(DateTime.Now, Environment.CurrentManagedThreadId, depth, category + ": " + label));
                depth++;
            }
        }

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }

            disposed = true;
            stopwatch.Stop();
            shared?.Stop();
            if (category != null)
            {
                depth--;
                LogUtilities.WriteLine(FormatEndMeasurement(DateTime.Now, Environment.CurrentManagedThreadId, depth, 0, 0,
                    category + ": " + label, Stopwatches.GetElapsedSeconds(stopwatch), 0));
            }
        }

        public static string FormatStartMeasurement(DateTime dt, int tid, int depth, string label)
        {
            return string.Format(CultureInfo.InvariantCulture, ">>Measure({0:HH:mm:ss.ffff})(tid:{1}): {2}[Start]{3}", dt, tid, new string(' ', 2 * depth), label);
        }

        /// <summary>
        /// One line for a finished measurement. A nonzero block id is shown with its parent, and a
        /// nonzero count as the number of runs.
        /// </summary>
        public static string FormatEndMeasurement(DateTime dt, int tid, int depth, int id, int parentId, string label, double seconds, long count)
        {
            var text = string.Format(CultureInfo.InvariantCulture, ">>Measure({0:HH:mm:ss.ffff})(tid:{1}): {2}[End]{3} took {4:0.000000} s.", dt, tid, new string(' ', 2 * depth), label, seconds);
            if (id != 0)
            {
                text += string.Format(CultureInfo.InvariantCulture, " (block {0}/{1})", parentId, id);
            }

            if (count != 0)
            {
                text += string.Format(CultureInfo.InvariantCulture, " ({0} runs)", count);
            }

            return text;
        }
    }
}
