/*
 * Appends timestamped log lines to a file whose path comes from the daemon environment settings,
 * and falls back to DefaultConnectLogger when no path is set. Each public log method adds a level
 * prefix and passes the text to Log, which stamps it with the time and process ID and writes one
 * line while holding a lock.
 */
using System;
using System.Globalization;
using System.IO;
using Melnovo.Connect.Sdk.Core;
using Environment = Melnovo.Connect.Sdk.Authentication.Daemon.Environment;

namespace Melnovo.Connect.Sdk.Daemon
{
    public class DaemonLogger : IConnectLogger
    {
        private object _lock = new object();

        /// <summary>
        /// Captured once in the constructor and written into every line.
        /// </summary>
        public int Pid { get; private set; }

        public string Path { get; private set; }

        public DaemonLogger(string path)
        {
            Pid = System.Diagnostics.Process.GetCurrentProcess().Id;
            Path = path;
        }

        /// <summary>
        /// A null, empty or whitespace-only DaemonLogPath selects DefaultConnectLogger, so file
        /// logging happens only when that setting holds a path.
        /// </summary>
        public static IConnectLogger CreateFromEnvironment()
        {
            var envPath = Environment.DaemonLogPath;

            if (!string.IsNullOrWhiteSpace(envPath))
                return new DaemonLogger(envPath);

            return new DefaultConnectLogger();
        }

        private void Log(string str)
        {
            // The stamp is seconds since UTC midnight with three decimals, formatted with the
            // invariant culture. At 01:00:00.5 UTC with process 1234 the line starts "3600.500
            // PID:1234" followed by a tab.
            str = $"{DateTime.UtcNow.TimeOfDay.TotalSeconds.ToString("F3", CultureInfo.InvariantCulture)} PID:{Pid}\t{str}";

            // The file is opened in append mode and closed again for each line. The lock keeps
            // threads of this process from writing at the same moment.
            lock (_lock)
            {
                using (StreamWriter sw = new StreamWriter(Path, true))
                    sw.WriteLine(str);
            }
        }

        public void LogDebug(string message)
        {
            Log("Debug:" + message);
        }

        public void LogError(Exception exception, string message)
        {
            // A newline and tab go in only when message is non-null. For exception "boom" and a
            // null message this writes "Error:boom". With message "m" it writes "Error:boom", a
            // line break, a tab, then "m".
            Log("Error:" + exception.Message + (message != null ? "\n\t" : "") + message);
        }

        public void LogInformation(string message)
        {
            Log("Info:" + message);
        }

        public void LogTrace(string message)
        {
            Log("Trace:" + message);
        }

        public void LogError(string errorMessage)
        {
            Log("Error:" + errorMessage);
        }
    }
}
