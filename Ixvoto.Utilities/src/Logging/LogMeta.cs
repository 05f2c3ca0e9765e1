using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixvoto.Utilities.Logging
{
    /// <summary>
    /// What a log entry carries beside its text: level, exception, tags and creation time. A value
    /// type, so default(LogMeta) is a valid entry with no tags.
    /// </summary>
    public readonly struct LogMeta : ILogMeta
    {
        private readonly string[] tags;

        public LogMeta(LogLevel logLevel) : this(logLevel, null, null, null, default, false)
        {
        }

        public LogMeta(LogLevel logLevel, Exception exception) : this(logLevel, exception, null, null, default, false)
        {
        }

        public LogMeta(IEnumerable<string> tags) : this(LogLevel.WriteLine, null, tags?.ToArray(), null, default, false)
        {
        }

        private LogMeta(LogLevel logLevel, Exception exception, string[] tags, string message, DateTime created, bool bypassTrace)
        {
            LogLevel = logLevel;
            Exception = exception;
            this.tags = tags;
            Message = message;
            Created = created;
            BypassTrace = bypassTrace;
        }

        public LogLevel LogLevel { get; }

        public Exception Exception { get; }

        public IEnumerable<string> Tags => tags ?? Enumerable.Empty<string>();

        public DateTime Created { get; }

        public string Message { get; }

        public bool BypassTrace { get; }

        public bool HasTag(string tag)
        {
            return tags != null && tags.Contains(tag);
        }

        /// <summary>
        /// A copy holding the message; the creation time is taken now unless already set.
        /// </summary>
        public LogMeta With(string message)
        {
            return new LogMeta(LogLevel, Exception, tags, message, Created == default ? DateTime.Now : Created, BypassTrace);
        }
    }
}
