/*
 * Gates each log call of a category on its diagnostics flag and forwards it to LogUtilities only
 * while the flag is on. The flag is read from the application settings at every call, so toggling
 * it at run time takes effect on the next call. A derived class passes itself as TCategory, so
 * every closed type gets its own FlagName and Measure. RunStopwatch hands out an Auto scope that
 * times one shared stopwatch slot.
 */
using System;
using Ixvoto.Utilities.Logging.Measure;

namespace Ixvoto.Utilities.Logging
{
    /// <summary>
    /// A diagnostics category of <see cref="LogUtilities"/>, named after the class that derives
    /// from it (LogUtilities.DiagSolver uses the flag "DiagSolver"). Its writes reach the log only
    /// while that flag is on.
    /// </summary>
    public abstract class DiagFlagCategory<TCategory> where TCategory : DiagFlagCategory<TCategory>
    {
        private static readonly string FlagName = typeof(TCategory).Name;

        protected DiagFlagCategory()
        {
        }

        /// <summary>
        /// Reads and sets the flag in <see cref="AppSettingsManager.AppSettings"/>.
        /// </summary>
        public static bool IsDiagnosticFlagsOn
        {
            get => AppSettingsManager.AppSettings.IsDiagnosticsFlagsOn(FlagName);
            set => AppSettingsManager.AppSettings.EnableDiagnosticsFlag(FlagName, value);
        }

        /// <summary>
        /// Takes a delegate, not the flag's current value, so the measurer sees the flag as it is
        /// whenever it calls it.
        /// </summary>
        public static Measurer Measure { get; } = new Measurer(() => IsDiagnosticFlagsOn, FlagName);

        public static void WriteLine(string message)
        {
            if (IsDiagnosticFlagsOn) LogUtilities.WriteLine(message);
        }

        public static void WriteLine(string format, params object[] args)
        {
            if (IsDiagnosticFlagsOn) LogUtilities.WriteLine(format, args);
        }

        public static void WriteLine(Exception exception)
        {
            if (IsDiagnosticFlagsOn) LogUtilities.WriteLine(exception);
        }

        public static void LogInfo(string message)
        {
            if (IsDiagnosticFlagsOn) LogUtilities.LogInfo(message);
        }

        public static void LogInfo(string format, params object[] args)
        {
            if (IsDiagnosticFlagsOn) LogUtilities.LogInfo(format, args);
        }

        /// <summary>
        /// Packs the argument into an array and goes through the params overload, where the flag is
        /// checked.
        /// </summary>
        public static void LogInfo<T>(string format, T arg) => LogInfo(format, new object[] { arg });

        public static void LogInfo<T1, T2>(string format, T1 arg1, T2 arg2) => LogInfo(format, new object[] { arg1, arg2 });

        public static void LogDebug(string message)
        {
            if (IsDiagnosticFlagsOn) LogUtilities.LogDebug(message);
        }

        public static void LogDebug(string format, params object[] args)
        {
            if (IsDiagnosticFlagsOn) LogUtilities.LogDebug(format, args);
        }

        public static void LogWarning(string message)
        {
            if (IsDiagnosticFlagsOn) LogUtilities.LogWarning(message);
        }

        public static void LogWarning(string format, params object[] args)
        {
            if (IsDiagnosticFlagsOn) LogUtilities.LogWarning(format, args);
        }

        /// <summary>
        /// Runs the shared stopwatch <see cref="Stopwatches.Sws"/>[index] until the result is
        /// disposed, while the flag is on.
        /// </summary>
        public static Auto RunStopwatch(int index)
        {
            // The flag is read once, here. When it is off, Auto holds null and Dispose does
            // nothing; a stopwatch already started keeps running until Dispose even if the flag
            // goes off. The stopwatch is not reset, so time adds up across runs.
            return new Auto(IsDiagnosticFlagsOn ? Stopwatches.Sws[index] : null);
        }

        public static Auto RunStopwatch(Enum index)
        {
            // Converts the enum's underlying value, so DiagSolver.Stopwatch.TotalHomotopy selects
            // slot 49.
            return RunStopwatch(Convert.ToInt32(index));
        }

        public sealed class Auto : IDisposable
        {
            private readonly System.Diagnostics.Stopwatch stopwatch;

            internal Auto(System.Diagnostics.Stopwatch stopwatch)
            {
                this.stopwatch = stopwatch;
                // Start on a running stopwatch does nothing, so with nested scopes on one slot the
                // inner Dispose already stops it.
                stopwatch?.Start();
            }

            public void Dispose()
            {
                stopwatch?.Stop();
            }
        }
    }
}
