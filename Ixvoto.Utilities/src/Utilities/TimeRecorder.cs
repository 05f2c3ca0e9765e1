/*
 * Records a sequence of named timing intervals on one shared instance and formats them as a
 * report. Begin clears the list and restarts the stopwatch. Timestamp stores the milliseconds
 * since the previous timestamp, AddTimestamp stores a supplied duration, and End adds a
 * FinalActivities interval and fixes TotalTime. Calls made while the stopwatch is stopped record
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace Ixvoto.Utilities.Utilities
{
    public sealed class TimeRecorder
    {
        public static TimeRecorder Instance { get; } = new TimeRecorder();

        private readonly List<KeyValuePair<string, long>> timeStamps = new List<KeyValuePair<string, long>>();
        private readonly Stopwatch stopwatch = new Stopwatch();
        /// <summary>
        /// Elapsed milliseconds at the last Timestamp, so each entry holds a delta rather than a
        /// running total.
        /// </summary>
        private long lastTime = 0;

        public void BeginIfNotRunning()
        {
            if (!stopwatch.IsRunning)
                Begin();
        }

        public void Begin()
        {
            timeStamps.Clear();
            stopwatch.Restart();
            lastTime = 0;
        }

        public void Timestamp(string description)
        {
            if (!stopwatch.IsRunning)
                return;

            long millisecondsCur = stopwatch.ElapsedMilliseconds;
            // Example: stamps taken at 120 and 300 ms store 120 and 180.
            timeStamps.Add(new KeyValuePair<string, long>(description, millisecondsCur - lastTime));
            lastTime = millisecondsCur;
        }

        public void AddTimestamp(string description, long milliseconds)
        {
            if (!stopwatch.IsRunning)
                return;

            // Leaves lastTime unchanged, so the next Timestamp still measures from the previous
            // Timestamp.
            timeStamps.Add(new KeyValuePair<string, long>(description, milliseconds));
        }

        public void End()
        {
            // Recorded before stopping, because Timestamp ignores calls once the stopwatch has
            // stopped.
            Timestamp("FinalActivities");
            stopwatch.Stop();
            TotalTime = stopwatch.ElapsedMilliseconds;
        }

        public string Description(int index)
        {
            return timeStamps[index].Key;
        }

        public long Measurement(int index)
        {
            return timeStamps[index].Value;
        }

        public int MeasurementCount => timeStamps.Count;

        public long TotalTime { get; private set; }

        public string Report(string title = "", double showDetailsIfTotalTimeExceeds = 0)
        {
            // A title is joined directly to the total, so "Load: " with 120 gives "Load: 120 ms".
            string prefix = (title.Length > 0) ? StringUtilities.FormatWith("{0}{1} ms", new object[] { title, TotalTime }) : StringUtilities.FormatWith("Total time: {0} ms", new object[] { TotalTime });

            // Details are left out when nothing was recorded or the total is below the threshold;
            // with the default threshold of 0, details appear whenever entries exist.
            if (timeStamps.Count == 0 || TotalTime < showDetailsIfTotalTimeExceeds)
                return prefix;

            PooledStringBuilder pooled = PooledStringBuilder.GetInstance();
            StringBuilder sb = pooled.Builder;
            sb.AppendLine(prefix);

            // The description column is two wider than the longest description, so the times line
            // up.
            int width = 2 + (timeStamps.Max(kvp => kvp.Key.Length));
            string format = "     {0,-" + width + "} {1,4} ms  {2,3} %";
            // The floor keeps the division finite when the total is 0 ms.
            double totalTime = Math.Max(TotalTime, 0.0000000001);

            foreach (KeyValuePair<string, long> entry in timeStamps)
            {
                string description = entry.Key;
                long time = entry.Value;
                // The percentage is truncated by the int cast, e.g. 333 of 1000 ms prints 33.
                double usage = 100 * time / totalTime;
                sb.AppendLine(StringUtilities.FormatWith(format, new object[] { description, time, (int)usage }));
            }

            return pooled.ToStringAndFree();
        }
    }
}
