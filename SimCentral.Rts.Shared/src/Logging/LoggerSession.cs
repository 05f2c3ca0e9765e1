/*
 * Builds the process's Serilog configuration around a shared level switch and an in-process sink.
 * Initialize must run first: it stores the log file path in the RTS_LOGFILEPATH process
 * environment variable and creates LevelSwitch from the serilog:minimum-level app setting,
 * defaulting to Information. BuildLoggerConfiguration then combines app settings, the switch, a
 * queue sink that raises LogUpdateEvent, and a console sink filtered by level. CreateLogger turns
 * that configuration into Log.
 */
using System;
using System.Composition;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;
using System.Runtime.CompilerServices;

namespace SimCentral.Rts.Shared.Logging
{
    [Export(typeof(Interfaces.Logging.ILoggerSession))]
    public class LoggerSession : Interfaces.Logging.ILoggerSession
    {
        /// <summary>
        /// Conditional("DEBUG") removes calls to this method from builds without DEBUG defined, so
        /// the check exists only in debug builds.
        /// </summary>
        [Conditional("DEBUG")]
        internal static void ConfirmIsUninitialized(bool initialized)
        {
            if (initialized)
            {
                throw new InvalidOperationException("Already initialized");
            }
        }

        bool initialized = false;

        static LogEventLevel? maximumLevelForConsoleLog;
        private static LogEventLevel MaximumLevelForConsoleLog
        {
            get
            {
                if (!maximumLevelForConsoleLog.HasValue)
                {
                    var maxLevel = ConfigurationManager.AppSettings["serilog:maximum-level-for-console-log"];
                    // Read once and cached for the process; a missing or unparsable setting gives
                    // Error.
                    maximumLevelForConsoleLog = !string.IsNullOrEmpty(maxLevel) && Enum.TryParse(maxLevel, out LogEventLevel level)
                        ? level
                        : LogEventLevel.Error;
                }
                return maximumLevelForConsoleLog.Value;
            }
        }
        /// <summary>
        /// Levels run from Verbose to Fatal, so with the default Error every level except Fatal
        /// reaches the console.
        /// </summary>
        public static bool ShouldLogToConsole(LogEvent evt) => evt.Level <= MaximumLevelForConsoleLog;

        public ILogger Log { get; set; }

        public LoggingLevelSwitch LevelSwitch { get; set; }

        public void Initialize(string logFilePath)
        {
            // Repeated calls return early and keep the first path and switch.
            if (this.initialized) return;
            initialized = true;

            Environment.SetEnvironmentVariable("RTS_LOGFILEPATH", logFilePath, EnvironmentVariableTarget.Process);

            var minLevelAppSetting = ConfigurationManager.AppSettings["serilog:minimum-level"];

            LevelSwitch = new LoggingLevelSwitch(!string.IsNullOrEmpty(minLevelAppSetting) && Enum.TryParse(minLevelAppSetting, out LogEventLevel lvl) ? lvl : LogEventLevel.Information);
        }

        public event EventHandler LogUpdateEvent;
        public void LogUpdate(string message)
        {
            // The message is passed as the sender, and the event args are null.
            LogUpdateEvent?.Invoke(message, null);
        }

        public LoggerConfiguration BuildLoggerConfiguration()
            => new LoggerConfiguration()
                .ReadFrom.AppSettings()
                .MinimumLevel.ControlledBy(LevelSwitch)
                .WriteTo
                   .RtsInProcQueueSink(this.LogUpdate)
                .WriteTo
                   .Conditional(ShouldLogToConsole, 
                       wt => wt.Console(
                           outputTemplate: "[{Timestamp:HH:mm:ss} {Level:u3}] {Message:lj}{NewLine}{Exception}", 
                           formatProvider: CultureInfo.InvariantCulture
                           ));

        public void CreateLogger(LoggerConfiguration loggerConfiguration)
        {
            Log = loggerConfiguration.CreateLogger();
        }
    }
}
