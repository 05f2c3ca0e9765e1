using System;
using System.Collections.Concurrent;
using System.Text;
using JetBrains.Annotations;

namespace Ixvoto.Utilities.Logging
{
    /// <summary>
    /// Ordered from most to least severe. A logger set to a given level is taken to emit every
    /// level above it, and Always comes first so it is always written.
    /// </summary>
    public enum LogLevel
    {
        Always,
        Error,
        Warning,
        WriteLine,
        Info,
        Debug,
        Diagnostic
    }

    /// <summary>
    /// Covers both immediate writes and the queue of ILogMeta entries. The logger is disposable, so
    /// dispose it after a final Flush.
    /// </summary>
    public interface ILogger : IDisposable
    {
        /// <summary>
        /// Gets or sets the level of the log.
        /// </summary>
        /// <value>
        /// The level of the log.
        /// </value>
        LogLevel LogLevel { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is log error enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is log error enabled; otherwise, <c>false</c>.
        /// </value>
        Boolean IsErrorEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is log warning enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is log warning enabled; otherwise, <c>false</c>.
        /// </value>
        Boolean IsWarningEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is log information enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is log information enabled; otherwise, <c>false</c>.
        /// </value>
        Boolean IsInfoEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is log debug enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is log debug enabled; otherwise, <c>false</c>.
        /// </value>
        Boolean IsDebugEnabled { get; }

        /// <summary>
        /// Writes the line.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="logLevel">The log level.</param>
        void WriteLine(String message, LogLevel logLevel);

        /// <summary>
        /// Writes the line.
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <param name="message">The message.</param>
        /// <param name="logLevel">The log level.</param>
        void WriteLine(Exception exception, String message, LogLevel logLevel);

        /// <summary>
        /// Writes the line.
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <param name="logLevel">The log level.</param>
        void WriteLine(Exception exception, LogLevel logLevel);

        /// <summary>
        /// Writes the line.
        /// </summary>
        /// <param name="meta"></param>
        /// <param name="ex"></param>
        void WriteLine(ILogMeta meta, Exception ex);

        /// <summary>
        /// Writes the line.
        /// </summary>
        /// <param name="meta"></param>
        /// <param name="message"></param>
        void WriteLine(ILogMeta meta, String message);
        
        /// <summary>
        /// Writes the line.
        /// </summary>
        /// <param name="logLevel"></param>
        /// <param name="meta"></param>
        /// <param name="message"></param>
        void WriteLine(ILogMeta meta, LogLevel logLevel, String message);

        /// <summary>
        /// Writes the line.
        /// </summary>
        /// <param name="message">The message.</param>
        void WriteLine(String message);

        /// <summary>
        /// Writes the line.
        /// </summary>
        /// <param name="logLevel"></param>
        /// <param name="meta"></param>
        /// <param name="format">The format.</param>
        /// <param name="args">The arguments.</param>
        [StringFormatMethod("format")]
        void WriteLine(ILogMeta meta, LogLevel logLevel, String format, params Object[] args);

        /// <summary>
        /// Writes the line.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="args">The arguments.</param>
        [StringFormatMethod("format")]
        void WriteLine(String format, params Object[] args);

        /// <summary>
        /// Writes the line.
        /// </summary>
        /// <param name="strbuilder">The strbuilder.</param>
        void WriteLine(StringBuilder strbuilder);

        /// <summary>
        /// Writes the line.
        /// </summary>
        void WriteLine();

        /// <summary>
        /// Writes a message with format of "Message with Code:[Id]".
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="message">The message.</param>
        void WriteLine(int id, string message);

        /// <summary>
        /// Writes the specified message and doesn't append a new line.
        /// </summary>
        /// <param name="message">The message.</param>
        void Write(string message);

        /// <summary>
        /// Gets the current time as a string.
        /// </summary>
        /// <returns></returns>
        String GetCurrentTimeString();

        /// <summary>
        /// Logs the milestone.
        /// </summary>
        /// <param name="label">The label.</param>
        void LogMilestone(String label);

        /// <summary>
        /// Logs the line.
        /// </summary>
        /// <param name="count">The count.</param>
        void LogSeparatorLines(int count);

        /// <summary>
        /// Logs the line.
        /// </summary>
        /// <param name="count">The count.</param>
        /// <param name="lineSize">Size of the line.</param>
        void LogSeparatorLines(int count, int lineSize);

        /// <summary>
        /// Logs the line.
        /// </summary>
        /// <param name="logLevel">The log level.</param>
        void LogSeparatorLine(LogLevel logLevel);

        /// <summary>
        /// Logs the line.
        /// </summary>
        void LogSeparatorLine();

        /// <summary>
        /// Logs the line.
        /// </summary>
        /// <param name="lineSize">Size of the line.</param>
        void LogSeparatorLine(int lineSize);

        /// <summary>
        /// Initializes the log level.
        /// </summary>
        void InitializeLogLevel();

        /// <summary>
        /// Flushes this instance.
        /// </summary>
        void Flush();

        /// <summary>
        /// Logs the debug message.
        /// </summary>
        /// <param name="message">The message.</param>
        void LogDebug(String message);

        /// <summary>
        /// Logs the info.
        /// </summary>
        /// <param name="message">The message.</param>
        void LogInfo(String message);

        /// <summary>
        /// Logs the warning.
        /// </summary>
        /// <param name="message">The message.</param>
        void LogWarning(String message);

        /// <summary>
        /// Logs the error.
        /// </summary>
        /// <param name="ex">The ex.</param>
        void LogError(Exception ex);

        /// <summary>
        /// Logs the error with message.
        /// </summary>
        /// <param name="message">The message.</param>
        void LogError(String message);

        /// <summary>
        /// </summary>
        /// <param name="identityName"></param>
        /// <remarks>hidden in the chrome</remarks>
        void LogSetIdentityName(String identityName);

        /// <summary>
        /// </summary>
        /// <param name="simulationName"></param>
        /// <param name="userName"></param>
        /// <param name="action"></param>
        /// <remarks>hidden in the chrome</remarks>
        void LogUserAction(String simulationName, String userName, String action);

        /// <summary>
        /// Gets or sets the event source.
        /// </summary>
        String EventSource { get; set; }

        /// <summary>
        /// Gets or sets the size of the queue.
        /// </summary>
        /// <value>
        /// The size of the queue.
        /// </value>
        Int32 QueueSize { get; set; }

        /// <summary>
        /// Gets the queue.
        /// </summary>
        /// <value>
        /// The queue.
        /// </value>
        ConcurrentQueue<ILogMeta> Queue { get; }
    }
}
