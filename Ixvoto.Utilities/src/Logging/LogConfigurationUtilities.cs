using System;
using System.Diagnostics;
using System.IO;

namespace Ixvoto.Utilities.Logging
{
    /// <summary>
    /// Sets up the process log: its level and the file that <see cref="LogUtilities"/> writes to.
    /// </summary>
    public static class LogConfigurationUtilities
    {
        /// <summary>
        /// Sets the level of the current logger from its name ("Debug", "info", ...).
        /// </summary>
        public static void SetLogLevel(string logLevel)
        {
            LogUtilities.CurrentLogger.LogLevel = (LogLevel)Enum.Parse(typeof(LogLevel), logLevel, true);
        }

        /// <summary>
        /// The log file for the given path: a folder gets the file "&lt;process name&gt;.log" in it.
        /// The folder is created when missing.
        /// </summary>
        public static string GetLogFilePath(string path)
        {
            if (Directory.Exists(path) || path.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
            {
                path = Path.Combine(path, Process.GetCurrentProcess().ProcessName + ".log");
            }

            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            return path;
        }

        /// <summary>
        /// Makes a file the process log: the "LogFile" application setting, else the folder "Logs"
        /// under the current directory. Returns the file's path.
        /// </summary>
        public static string AttachFileLogger(bool append)
        {
            var fileName = GetLogFilePath(AppSettingsManager.AppSettings.GetConfigValue("LogFile")
                                          ?? Path.Combine(Environment.CurrentDirectory, "Logs") + Path.DirectorySeparatorChar);
            LogUtilities.ResetLogger(new TextWriterLogger(new StreamWriter(fileName, append)));
            return fileName;
        }
    }
}
