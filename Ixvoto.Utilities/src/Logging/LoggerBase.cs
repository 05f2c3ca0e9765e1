using Ixvoto.Utilities.Env;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace Ixvoto.Utilities.Logging
{
    /// <summary>
    /// The General Purpose Logger for SimCentral.  Supports multiple output targets and configurable log levels.
    /// </summary>
    public abstract class LoggerBase : ILogger, IDisposable
    {
        private readonly ISystemEnvironment systemEnvironment;

        /// <summary>
        /// Raised when a log is generated.  If Cancel is set to true all output is cancelled.  
        /// This argument has an entry named LogMeta that can provide additional information on
        /// what logged the information.
        /// </summary>
        public event EventHandler OnLog;

        public abstract void HandleWrite(string message);

        public abstract void HandleWriteLine(string message);

        /// <summary>
        /// Gets or sets the log level.
        /// </summary>
        public LogLevel LogLevel { get; set; }

        /// <summary>
        /// Gets the size of the queue.  A value of zero indicates logging is disabled.
        /// </summary>
        public int QueueSize
        {
            get
            {
                return queueSize;
            }

            set
            {
                queueSize = value;
                // Assigning QueueSize always replaces the queue with an empty one, dropping queued
                // entries even when the size does not change.
                Queue = new ConcurrentQueue<ILogMeta>();
                // The queue-limit error is re-armed only when queuing is switched off; changing
                // from one nonzero size to another leaves it silenced.
                if (queueSize == 0)
                {
                    queueLimitReached = false;
                }
            }
        }
        private int queueSize;
        private bool queueLimitReached;

        /// <summary>
        /// Gets the queue of log entries if enabled.
        /// </summary>
        public ConcurrentQueue<ILogMeta> Queue { get;  private set; }

        protected LoggerBase(ISystemEnvironment systemEnvironment = null)
        {
            this.systemEnvironment = systemEnvironment ?? new SystemEnvironment();
            // This goes through the setter so Queue is created before any write.
            QueueSize = 0;
            InitializeLogLevel();
        }

        /// <summary>
        /// Gets a value indicating whether this instance is error enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is error enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsErrorEnabled
        { 
            get 
            { 
                // A nonzero QueueSize enables every level, so the queue receives entries
                // regardless of LogLevel.
                return QueueSize > 0 || LogLevel >= LogLevel.Error; 
            } 
        }

        /// <summary>
        /// Gets a value indicating whether this instance is warning enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is warning enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsWarningEnabled
        {
            get
            {
                return QueueSize > 0 || LogLevel >= LogLevel.Warning;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is information enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is information enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsInfoEnabled
        {
            get
            {
                return QueueSize > 0 || LogLevel >= LogLevel.Info;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is debug enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is debug enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsDebugEnabled
        {
            get
            {
                return QueueSize > 0 || LogLevel >= LogLevel.Debug;
            }
        }

        /// <summary>
        /// Writes the line. Always writes even if LogLevel is off.
        /// </summary>
        /// <param name="meta">The meta.</param>
        /// <param name="message">The message.</param>
        public void WriteLine(ILogMeta meta, string message)
        {
            // A listener can cancel this line; otherwise it is written whatever LogLevel is,
            // unless meta sets BypassTrace.
            if (RecordLog(meta, message))
            {
                return;
            }
            WriteLineInternal(meta, message);
        }

        /// <summary>
        /// Writes the line.  If QueueSize > 0 will be queued discarding the log level value.
        /// Otherwise only logs when logLevel is less than or equal to the <see cref="LogLevel"/>
        /// </summary>
        /// <param name="meta">The meta.</param>
        /// <param name="logLevel">The log level.</param>
        /// <param name="message">The message.</param>
        public void WriteLine(ILogMeta meta, LogLevel logLevel, string message)
        {
            if (RecordLog(meta, message))
            {
                return;
            }
            // Listeners and the queue have already seen the entry, so entries filtered out here
            // are still recorded.
            if (this.LogLevel >= logLevel)
            {
                WriteLineInternal(meta, message);
            }
        }

        private void WriteLineInternal(ILogMeta meta, string message)
        {
            // BypassTrace suppresses only the output target; the event and queue were fed earlier.
            if (meta != null
            &&  meta.BypassTrace)
            {
                return;
            }
            HandleWriteLine(message);
        }

        /// <summary>
        /// Publishes the log msg.  Returns true only if the output was cancelled.
        /// </summary>
        /// <param name="meta">The meta.</param>
        /// <param name="message">The message.</param>
        /// <returns></returns>
        private bool RecordLog(ILogMeta meta, string message)
        {
            // return asap if not needed.
            if (QueueSize <= 0
            && OnLog == null)
            {
                return false;
            }

            // meta must be a LogMeta; another ILogMeta implementation makes this cast throw
            // InvalidCastException.
            var logMeta = ((LogMeta)meta).With(message);

            var onLog = OnLog;
            if (onLog != null)
            {
                var genericEventArgs = new GenericEventArgs<LogMeta>()
                {
                    Entries = new Dictionary<string, LogMeta> { { nameof(LogMeta), logMeta } }
                };
                // The sender is null; listeners find the entry in Entries under the key "LogMeta".
                // Cancel stops both queuing and output.
                onLog(null, genericEventArgs);
                if (genericEventArgs.Cancel)
                {
                    return true;
                }
            }
            
            if (QueueSize > 0)
            {
                //remove from the queue once we reach the max
                if (Queue.Count >= QueueSize)
                {
                    if (queueLimitReached == false)
                    {
                        queueLimitReached = true;
                        // LogError comes back into RecordLog, so the flag is set first to keep the
                        // nested call from reporting again. The nested error entry is itself
                        // queued.
                        LogError(StringUtilities.FormatWith("Queue reached: {0}.  Set LogUtilities.CurrentLogger.QueueSize to higher value.", Queue.Count));
                    }
                    if (!Queue.TryDequeue(out ILogMeta output))
                    {
                        throw new ApplicationException();
                    }
                }

                // queue new log entry
                Queue.Enqueue(logMeta.With(message));
            }
            return false;
        }

        /// <summary>
        /// Writes the line.
        /// </summary>
        /// <param name="message">The message.</param>
        public void WriteLine(string message)
        {
            WriteLine(default(LogMeta), message);
        }

        /// <summary>
        /// Writes the text without a new line
        /// </summary>
        /// <param name="message">The message.</param>
        public void Write(string message)
        {
            // Unlike WriteLine, this skips the level check, the OnLog event and the queue.
            HandleWrite(message);
        }

        /// <summary>
        /// Writes the line with the given log level.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="logLevel">The log level.</param>
        public void WriteLine(string message, LogLevel logLevel)
        {
            // Entries that pass get the time, process, thread and level stamp.
            if (QueueSize > 0
            ||  this.LogLevel >= logLevel)
            {
                ScWriteLinePidTimeLevel(message, logLevel);
            }
        }

        /// <summary>
        /// Writes the line including an exception 
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <param name="message">The message.</param>
        public void WriteLine(Exception exception, string message, LogLevel logLevel)
        {
            // Exceptions marked IIsControlFlowException are never logged, even when queuing.
            if (!(exception is IIsControlFlowException)
            &&  (QueueSize > 0
            ||  this.LogLevel >= logLevel))
            {
                ScWriteLinePidTimeLevel(message, logLevel);
                // The exception text goes through the level-filtered WriteLine, like the stamped
                // header.
                WriteLine(new LogMeta(logLevel, exception), logLevel, GetExceptionText(exception));
            }
        }

        /// <summary>
        /// Writes the exception
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <param name="logLevel">The log level.</param>
        public void WriteLine(Exception exception, LogLevel logLevel)
        {
            if (exception is IIsControlFlowException)
            {
                return;
            }

            if (QueueSize > 0
            || LogLevel >= logLevel)
            {
                ScWriteLinePidTimeLevel("Exception", logLevel);
                WriteLine(new LogMeta(logLevel, exception), logLevel, GetExceptionText(exception));
            }
        }

        /// <summary>
        /// Gets the current time string.
        /// </summary>
        /// <returns></returns>
        public string GetCurrentTimeString()
        {
            // Invariant culture keeps the month abbreviation fixed across machines. The seconds
            // carry four fractional digits.
            return systemEnvironment.DateTimeNow().ToString("yyyy MMM dd HH:mm:ss.ffff", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Logs the milestone.
        /// </summary>
        /// <param name="label">The label.</param>
        public void LogMilestone(string label)
        {
            LogSeparatorLines(1, 75);
            WriteLine(label);
            // Each of the three values reads the clock separately.
            WriteLine("{0} {1} (UTC: {2})", systemEnvironment.DateTimeNow().ToLongDateString(), systemEnvironment.DateTimeNow().ToLongTimeString(), systemEnvironment.DateTimeUtcNow().ToString("O"));
            LogSeparatorLines(1, 75);
        }

        /// <summary>
        /// Logs a number of separator lines.
        /// </summary>
        public void LogSeparatorLines(int count)
        {
            LogSeparatorLines(count, StringUtilities.DefaultSeparatorLineSize);
        }

        /// <summary>
        /// Logs the line using lines of a given size.
        /// </summary>
        public void LogSeparatorLines(int count, int lineSize)
        {
            for (int i = 0; i < count; i++)
            {
                LogSeparatorLine(lineSize);
            }
        }

        /// <summary>
        /// Writes a separator line if the log level is enabled.
        /// </summary>
        public void LogSeparatorLine(LogLevel logLevel)
        {
            if (QueueSize > 0
            || LogLevel >= logLevel)
            {
                LogSeparatorLine(StringUtilities.DefaultSeparatorLineSize);
            }
        }

        /// <summary>
        /// Writes a separator line.
        /// </summary>
        public void LogSeparatorLine()
        {
            LogSeparatorLine(StringUtilities.DefaultSeparatorLineSize);
        }

        /// <summary>
        /// Logs the separator line.
        /// </summary>
        /// <param name="lineSize">Size of the line.</param>
        public void LogSeparatorLine(int lineSize)
        {
            WriteLine(StringUtilities.ToSeparatorLine(lineSize));
        }

        /// <summary>
        /// Writes the line.
        /// </summary>
        /// <param name="logLevel">The log level.</param>
        /// <param name="format">The format.</param>
        /// <param name="args">The arguments.</param>
        public void WriteLine(ILogMeta meta, LogLevel logLevel, string format, params object[] args)
        {
            // Formatting happens only when the entry can be used. A nonzero QueueSize forces it.
            if (QueueSize > 0
            || LogLevel >= logLevel)
            {
                WriteLine(meta, logLevel, string.Format(CultureInfo.InvariantCulture, format, args));
            }
        }

        /// <summary>
        /// Writes the line.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="args">The arguments.</param>
        public void WriteLine(string format, params object[] args)
        {
                // With no args, braces in format still make string.Format throw FormatException.
                WriteLine(string.Format(CultureInfo.InvariantCulture, format, args));
        }

        /// <summary>
        /// Writes the line.
        /// </summary>
        /// <param name="strbuilder">The strbuilder.</param>
        public void WriteLine(StringBuilder strbuilder)
        {
            WriteLine(strbuilder.ToString());
        }

        /// <summary>
        /// Writes the line.
        /// </summary>
        /// <param name="ex">The ex.</param>
        public void WriteLine(ILogMeta meta, Exception ex)
        {
            WriteLine(meta, GetExceptionText(ex));
        }

        private static string GetExceptionText(Exception ex)
        {
            PooledStringBuilder pooledStrBuilder = PooledStringBuilder.GetInstance();
            StringBuilder builder = pooledStrBuilder.Builder;

            // For AggregateException and TargetInvocationException, the inner exceptions are
            // appended as separate lines after the outer message.
            builder.AppendLine(ExceptionHelpers.GetFullExceptionMessage(ex));
            AggregateException aggregateException = ex as AggregateException;
            if (aggregateException != null)
            {
                foreach (Exception innerException in aggregateException.InnerExceptions)
                {
                    builder.AppendLine(ExceptionHelpers.GetFullExceptionMessage(innerException));
                }
            }
            TargetInvocationException targetInvocationException = ex as TargetInvocationException;
            if (targetInvocationException != null)
            {
                builder.AppendLine(ExceptionHelpers.GetFullExceptionMessage(targetInvocationException.InnerException));
            }

            // ToStringAndFree returns the builder to the pool; builder must not be touched after
            // this.
            return pooledStrBuilder.ToStringAndFree();
        }

        /// <summary>
        /// Writes the empty line.
        /// </summary>
        public void WriteLine()
        {
            WriteLine(string.Empty);
        }

        /// <summary>
        /// Writes the line.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="message">The message.</param>
        public void WriteLine(int id, string message)
        {
            // WriteLine(7, "done") writes "done (7)".
            WriteLine(message + " (" + id.ToString(CultureInfo.InvariantCulture) + ")");
        }

        /// <summary>
        /// Handles the logging level Debug.
        /// </summary>
        /// <param name="message">Message.</param>
        public void LogDebug(string message)
        {
            // Level filtering for LogDebug, LogInfo, LogWarning and LogError happens downstream in
            // WriteLine(meta, logLevel, message).
            ScWriteLinePidTimeLevel(message, LogLevel.Debug);
        }

        /// <summary>
        /// Handles the logging level Info.
        /// </summary>
        /// <param name="message">Message.</param>
        public void LogInfo(string message)
        {
            ScWriteLinePidTimeLevel(message, LogLevel.Info);
        }

        /// <summary>
        /// Handles the logging level Warning.
        /// </summary>
        /// <param name="message">Message.</param>
        public void LogWarning(string message)
        {
            ScWriteLinePidTimeLevel(message, LogLevel.Warning);
        }

        /// <summary>
        /// Handles the logging level Error.
        /// </summary>
        /// <param name="ex">Ex.</param>
        public void LogError(Exception ex)
        {
            LogError(ExceptionHelpers.GetFullExceptionMessage(ex));
        }

        /// <summary>
        /// Handles the logging level Error.
        /// </summary>
        /// <param name="message">Message.</param>
        public void LogError(string message)
        {
            ScWriteLinePidTimeLevel(message, LogLevel.Error);
        }

        /// <summary>
        /// Handles logging an user action
        /// </summary>
        /// <param name="simulationName">Name of the simulation.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="action">The action.</param>
        public void LogUserAction(string simulationName, string userName, string action)
        {
            LogInfo(string.Format(CultureInfo.InvariantCulture, "{0}: {1} : {2}", simulationName, userName, action));
        }

        /// <summary>
        /// Initializes the log level.
        /// </summary>
        public void InitializeLogLevel()
        {
            string logLevelAppSetting = ConfigurationManager.AppSettings["logLevel"];
            // A missing or unparsable "logLevel" setting falls back to Info. Enum.TryParse is
            // case-sensitive here and also accepts numeric strings, even ones matching no defined
            // level.
            this.LogLevel = Enum.TryParse(logLevelAppSetting, out LogLevel logLevelEnum) ? logLevelEnum : LogLevel.Info;
        }

        /*******************************************************************************************
         ** Extra interface definition
         ********************************************************************************************/

        ///<inheritdoc/>
        public virtual string EventSource { get; set; }

        ///<inheritdoc/>
        public virtual void Flush()
        {
        }

        ///<inheritdoc/>
        public virtual void LogSetIdentityName(string identityName)
        {
        }

        /// <summary>
        /// Writes the line pid time level.
        /// </summary>
        /// <param name="message">The message.</param>
        private void ScWriteLinePidTimeLevel(string message, LogLevel logLevel)
        {
            // The line reads "<time> (<pid>/<thread>) <Level>: <message>". The level name comes
            // from LogLevel.ToString().
            ScWriteLine(new LogMeta(logLevel), string.Format(CultureInfo.InvariantCulture, "{0} ({1}/{2}) {3}: {4}",
                                         GetCurrentTimeString(),
                                         systemEnvironment.GetCurrentProcessId(),
                                         systemEnvironment.GetCurrentManagedThreadId(),
                                         logLevel.ToString(),
                                         message), logLevel);
        }

        /// <summary>
        /// Writes a line to the SimCentral log
        /// </summary>
        /// <param name="meta">The meta.</param>
        /// <param name="message">The message.</param>
        private void ScWriteLine(ILogMeta meta, string message, LogLevel logLevel)
        {
            // The prefix is repeated after every "\n" so each line of a multi-line message is
            // marked: "a\nb" becomes "SC:a\nSC:b".
            WriteLine(meta, logLevel, "SC:" + message.Replace("\n", "\nSC:"));
        }

        internal static string ClipLogMessage(string message)
        {
            if (message == null)
            {
                return string.Empty;
            }
            const int maxMessageSize = 2048;
            // The message is returned unchanged below 2048 characters. At exactly 2048 nothing is
            // cut but the clipped notice is still appended; a 3000-character message keeps its
            // first 2048. Null becomes an empty string.
            if (message.Length < maxMessageSize)
            {
                return message;
            }

            return message.Substring(0, maxMessageSize) + "\r\n" + "*** message was clipped to " + maxMessageSize.ToString() + " characters.";
        }

        /// <summary>
        /// Dispose of the logger.
        /// </summary>
        /// <param name="disposing">Called from the dispose or from the finalizer.</param>
        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Dispose of the logger.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // This stops a finalizer declared by a derived class from running after explicit
            // disposal.
            GC.SuppressFinalize(this);
        }
    }
}
