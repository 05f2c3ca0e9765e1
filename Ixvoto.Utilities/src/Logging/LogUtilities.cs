/*
 * Forwards every log call to one process-wide logger, created lazily as a TraceLogger and replaced
 * through SwitchLogger or ResetLogger. Most format-string overloads build the text first through
 * Format with the invariant culture and hand the logger a finished string. WriteLine(format, args)
 * leaves formatting to the logger, while WriteError<T> and WriteDebug(format, args) call
 * string.Format directly. Exception overloads pick their level by calling WriteLine(exception,
 * level) or WriteLine(exception, message, level). The nested Diag* classes only declare
 * categories; their behaviour comes from DiagFlagCategory.
 */
using System;
using System.Globalization;
using System.Text;

namespace Ixvoto.Utilities.Logging
{
    /// <summary>
    /// Static entry point to the process log. Every call goes to <see cref="CurrentLogger"/>, a
    /// <see cref="TraceLogger"/> until another logger is switched in. The nested Diag* classes are
    /// categories that write only while the diagnostics flag of the same name is on (see
    /// <see cref="IAppSettings.IsDiagnosticsFlagsOn"/>).
    /// </summary>
    public static partial class LogUtilities
    {
        /// <summary>
        /// Guards every read and swap of currentLogger, so a swap never interleaves with the lazy
        /// creation.
        /// </summary>
        private static readonly object SyncRoot = new object();
        private static ILogger currentLogger;

        public static ILogger CurrentLogger
        {
            get
            {
                lock (SyncRoot)
                {
                    // Creating the logger inside the lock means concurrent first reads share one
                    // TraceLogger; after SwitchLogger(null), the next read makes a fresh one.
                    return currentLogger ??= new TraceLogger();
                }
            }
        }

        /// <summary>
        /// Puts the given logger in place and hands back the one it replaces, which the caller owns.
        /// </summary>
        public static ILogger SwitchLogger(ILogger logger)
        {
            lock (SyncRoot)
            {
                // Read through the property, so when no logger exists yet a TraceLogger is created
                // and handed back as the old one; the lock is re-entrant, so taking it again
                // inside the property is fine.
                var old = CurrentLogger;
                currentLogger = logger;
                return old;
            }
        }

        /// <summary>
        /// Puts the given logger in place and disposes the one it replaces.
        /// </summary>
        public static void ResetLogger(ILogger logger)
        {
            var old = SwitchLogger(logger);
            // Without this check, resetting to the logger already in place would dispose the
            // logger that is now current. The old logger is never null, because the property
            // creates one.
            if (!ReferenceEquals(old, logger))
            {
                old.Dispose();
            }
        }

        public static bool IsDebugEnabled => CurrentLogger.IsDebugEnabled;

        public static bool IsWarningEnabled => CurrentLogger.IsWarningEnabled;

        /// <summary>
        /// The "ChromeTrace" application setting.
        /// </summary>
        public static bool IsChromeTraceFlagsOn => bool.TryParse(AppSettingsManager.AppSettings.GetConfigValue("ChromeTrace"), out bool on) && on;

        public static void WriteLine() => CurrentLogger.WriteLine();

        public static void WriteLine(string message) => CurrentLogger.WriteLine(message);

        public static void WriteLine(string format, params object[] args) => CurrentLogger.WriteLine(format, args);

        public static void WriteLine(StringBuilder builder) => CurrentLogger.WriteLine(builder);

        /// <summary>
        /// An exception passed without a level is written at LogLevel.Always.
        /// </summary>
        public static void WriteLine(Exception exception) => CurrentLogger.WriteLine(exception, LogLevel.Always);

        /// <summary>
        /// Written only when the logger's level reaches the given level, without the time stamp.
        /// </summary>
        public static void WriteLine(LogLevel logLevel, string message) => CurrentLogger.WriteLine(new LogMeta(logLevel), logLevel, message);

        public static void Write(string message) => CurrentLogger.Write(message);

        /// <summary>
        /// Info, Debug and Error here go through the level-checked WriteLine(LogLevel, string),
        /// unlike LogInfo, LogDebug and LogError.
        /// </summary>
        public static void WriteInfo(string message) => WriteLine(LogLevel.Info, message);

        public static void WriteDebug(string message) => WriteLine(LogLevel.Debug, message);

        public static void WriteError(string message) => WriteLine(LogLevel.Error, message);

        public static void LogError(Exception exception) => CurrentLogger.LogError(exception);

        public static void LogError(string message) => CurrentLogger.LogError(message);

        /// <summary>
        /// Formats before the logger sees the text, so the logger's own LogError receives a
        /// finished string.
        /// </summary>
        public static void LogError(string format, params object[] args) => CurrentLogger.LogError(Format(format, args));

        /// <summary>
        /// A message with an exception goes through WriteLine with LogLevel.Error rather than the
        /// logger's LogError.
        /// </summary>
        public static void LogError(Exception exception, string message) => CurrentLogger.WriteLine(exception, message, LogLevel.Error);

        public static void LogError(Exception exception, string format, params object[] args) => LogError(exception, Format(format, args));

        public static void LogWarning(string message) => CurrentLogger.LogWarning(message);

        public static void LogWarning(Exception exception) => CurrentLogger.WriteLine(exception, LogLevel.Warning);

        public static void LogWarning(Exception exception, string message) => CurrentLogger.WriteLine(exception, message, LogLevel.Warning);

        public static void LogWarning(string format, params object[] args) => CurrentLogger.LogWarning(Format(format, args));

        /// <summary>
        /// Packs the arguments into an array so they pass through Format like the params overload.
        /// </summary>
        public static void LogWarning<T>(string format, T arg) => LogWarning(format, new object[] { arg });

        public static void LogWarning<T1, T2>(string format, T1 arg1, T2 arg2) => LogWarning(format, new object[] { arg1, arg2 });

        public static void LogInfo(string message) => CurrentLogger.LogInfo(message);

        public static void LogInfo(string format, params object[] args) => CurrentLogger.LogInfo(Format(format, args));

        public static void LogInfo<T>(string format, T arg) => LogInfo(format, new object[] { arg });

        public static void LogInfo<T1, T2>(string format, T1 arg1, T2 arg2) => LogInfo(format, new object[] { arg1, arg2 });

        public static void LogDebug(string message) => CurrentLogger.LogDebug(message);

        public static void LogDebug(Exception exception) => CurrentLogger.WriteLine(exception, LogLevel.Debug);

        public static void LogDebug(Exception exception, string message) => CurrentLogger.WriteLine(exception, message, LogLevel.Debug);

        public static void LogDebug(string format, params object[] args) => CurrentLogger.LogDebug(Format(format, args));

        public static void LogDebug<T>(string format, T arg) => LogDebug(format, new object[] { arg });

        public static void LogDebug<T1, T2>(string format, T1 arg1, T2 arg2) => LogDebug(format, new object[] { arg1, arg2 });

        public static void LogMilestone(string label) => CurrentLogger.LogMilestone(label);

        public static void LogMilestone(string format, params object[] args) => CurrentLogger.LogMilestone(Format(format, args));

        public static void LogSeparatorLine() => CurrentLogger.LogSeparatorLine();

        public static void LogSeparatorLine(LogLevel logLevel) => CurrentLogger.LogSeparatorLine(logLevel);

        public static void LogUserAction(string simulationName, string userName, string action) => CurrentLogger.LogUserAction(simulationName, userName, action);

        public static void Flush() => CurrentLogger.Flush();

        /// <summary>
        /// With no arguments the text passes through untouched, so braces are not parsed:
        /// Format("set {a}", an empty array) returns "set {a}". Otherwise the invariant culture
        /// fixes number formats: "{0}" with 1.5 gives "1.5" in any culture. A placeholder index at
        /// or above args.Length throws FormatException.
        /// </summary>
        internal static string Format(string format, object[] args)
        {
            return args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args);
        }

        /// <summary>
        /// Adding a category needs only a new sealed class like these; its flag is the new class's
        /// name.
        /// </summary>
        public sealed class DiagScripting : DiagFlagCategory<DiagScripting> { }
        public sealed class DiagCommunication : DiagFlagCategory<DiagCommunication> { }
        public sealed class DiagTimeReport : DiagFlagCategory<DiagTimeReport> { }
        public sealed class DiagClientCmdLogging : DiagFlagCategory<DiagClientCmdLogging> { }
        public sealed class DiagServerCmdLogging : DiagFlagCategory<DiagServerCmdLogging> { }
        public sealed class DiagBenchmarkReport : DiagFlagCategory<DiagBenchmarkReport> { }
        public sealed class DiagBenchmarkNoisy : DiagFlagCategory<DiagBenchmarkNoisy> { }
        public sealed class DiagParsing : DiagFlagCategory<DiagParsing> { }
        public sealed class DiagLicensing : DiagFlagCategory<DiagLicensing> { }
        public sealed class DiagMemoryUsage : DiagFlagCategory<DiagMemoryUsage> { }
        public sealed class DiagLock : DiagFlagCategory<DiagLock> { }
        public sealed class DiagWpfDispatcher : DiagFlagCategory<DiagWpfDispatcher> { }
        public sealed class DiagMsgQueueLen : DiagFlagCategory<DiagMsgQueueLen> { }
        public sealed class DiagKeyNotFound : DiagFlagCategory<DiagKeyNotFound> { }
        public sealed class DiagDumpStatistics : DiagFlagCategory<DiagDumpStatistics> { }
        public sealed class DiagCodeOptimizationOff1 : DiagFlagCategory<DiagCodeOptimizationOff1> { }
        public sealed class DiagCodeOptimizationOff2 : DiagFlagCategory<DiagCodeOptimizationOff2> { }
        public sealed class DiagCodeOptimizationOff7 : DiagFlagCategory<DiagCodeOptimizationOff7> { }

        /// <summary>
        /// Solver diagnostics; its stopwatches use the free slots of <see cref="Stopwatches.Sws"/>.
        /// </summary>
        public sealed class DiagSolver : DiagFlagCategory<DiagSolver>
        {
            /// <summary>
            /// A slot index for RunStopwatch(int), distinct from the enum's 49 and 50, so it times
            /// a separate stopwatch.
            /// </summary>
            public const int SensitivityFiniteDiff = 51;

            /// <summary>
            /// These values are used as slots of Stopwatches.Sws through RunStopwatch(Enum).
            /// </summary>
            public enum Stopwatch
            {
                TotalHomotopy = 49,
                HomotopySlope = 50
            }
        }

        /// <summary>
        /// Unlike LogInfo(string), an exception at Info level goes through WriteLine(exception,
        /// level).
        /// </summary>
        public static void LogInfo(Exception exception) => CurrentLogger.WriteLine(exception, LogLevel.Info);

        /// <summary>
        /// Formats with string.Format directly rather than Format, so the format is always parsed,
        /// then writes at Error level through the level-checked WriteLine.
        /// </summary>
        public static void WriteError<T>(string format, T argument) => WriteError(string.Format(CultureInfo.InvariantCulture, format, argument));

        /// <summary>
        /// Also bypasses Format: with an empty argument list the format is still parsed, so a "{0}"
        /// in it throws FormatException.
        /// </summary>
        public static void WriteDebug(string format, params object[] arguments) => WriteDebug(string.Format(CultureInfo.InvariantCulture, format, arguments));

        /// <summary>
        /// Wraps the argument so it reaches Format through the params overload of LogError.
        /// </summary>
        public static void LogError<T>(string format, T arg) => LogError(format, new object[] { arg });
    }
}
