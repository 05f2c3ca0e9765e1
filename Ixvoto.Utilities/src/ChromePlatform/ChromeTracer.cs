using System;
using System.Diagnostics;
using System.IO;
using Newtonsoft.Json.Linq;

namespace Ixvoto.Utilities.ChromePlatform
{
    /// <summary>
    /// The process' trace in Chrome's trace event format (a JSON array of events, which chrome://tracing and the
    /// combiner read, also without its closing bracket): instant events, and with the memory counter on, the process'
    /// working set with each of them. Times are microseconds of the <see cref="Stopwatch"/> clock.
    /// </summary>
    public static class ChromeTracer
    {
        /// <summary>The names of the trace files (the combiner reads these from a folder).</summary>
        public const string FilePattern = "*.chrometrace.json";

        private static readonly object Gate = new object();

        private static readonly Process CurrentProcess = Process.GetCurrentProcess();

        private static bool started;

        public static bool IsEnabled { get; set; }

        public static bool IsMemoryCounterEnabled { get; set; }

        /// <summary>The trace file: the process' name and id in the current folder, until another is set.</summary>
        public static string FilePath { get; private set; } =
            Path.GetFullPath($"{CurrentProcess.ProcessName}.{CurrentProcess.Id}{FilePattern.TrimStart('*')}");

        /// <summary>Traces to the file from now on; an existing file is started over.</summary>
        public static void SetChromeTracerLogFile(string filePath)
        {
            lock (Gate)
            {
                FilePath = Path.GetFullPath(filePath);
                File.Delete(FilePath);
                started = false;
            }
        }

        public static long ConvertTickToTime(long stopwatchTicks) => stopwatchTicks * 1000000 / Stopwatch.Frequency;

        /// <summary>Writes an instant event at the time given (microseconds), with its context, when tracing is on.</summary>
        public static void AddInstantEvent(string name, long time, string context)
        {
            if (!IsEnabled)
            {
                return;
            }

            Write(new JObject
            {
                ["name"] = name ?? string.Empty, ["ph"] = "i", ["s"] = "p", ["ts"] = time,
                ["pid"] = CurrentProcess.Id, ["tid"] = Environment.CurrentManagedThreadId,
                ["args"] = new JObject { ["context"] = context ?? string.Empty },
            });
            if (IsMemoryCounterEnabled)
            {
                CurrentProcess.Refresh();
                Write(new JObject
                {
                    ["name"] = "Memory", ["ph"] = "C", ["ts"] = time, ["pid"] = CurrentProcess.Id,
                    ["args"] = new JObject { ["WorkingSet"] = CurrentProcess.WorkingSet64 },
                });
            }
        }

        private static void Write(JObject traceEvent)
        {
            lock (Gate)
            {
                File.AppendAllText(FilePath, (started ? ",\n" : "[\n") + traceEvent.ToString(Newtonsoft.Json.Formatting.None));
                started = true;
            }
        }
    }
}
