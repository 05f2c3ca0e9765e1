/*
 * Holds the Serilog logger and level switch that the service logs through. A LoggerConfiguration
 * is built and then handed to CreateLogger.
 */
using System;
using Serilog;
using Serilog.Core;

namespace SimCentral.Rts.Shared.Interfaces.Logging
{
    public interface ILoggerSession
    {
        ILogger Log { get; set; }

        LoggingLevelSwitch LevelSwitch { get; set; }

        void Initialize(string logFilePath);

        event EventHandler LogUpdateEvent;

        LoggerConfiguration BuildLoggerConfiguration();

        void CreateLogger(LoggerConfiguration loggerConfiguration);
    }
}
