using System;
using System.IO;
using Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;
using Serilog.Formatting.Compact;
using Serilog.Formatting.Json;
using Serilog.Parsing;

namespace SimCentral.Rts.Shared.Logging
{
    /// <summary>
    /// Log events travel between the RTS processes as text: each event is one line of compact JSON
    /// (CLEF), which Common.DeserializeLogEvent reads back.
    /// </summary>
    public static class RtsInProcSinkExtensions
    {
        /// <summary>
        /// Hands every event, encoded, to onLogEvent.
        /// </summary>
        public static LoggerConfiguration RtsInProcQueueSink(this LoggerSinkConfiguration sinkConfiguration, Action<string> onLogEvent)
            => sinkConfiguration.Sink(new RtsInProcSink(onLogEvent));

        /// <summary>
        /// Encodes a plain message as an Information event of the current time.
        /// </summary>
        public static string MsgToSeriLogEventEncoding(this string message)
            => Encode(new LogEvent(DateTimeOffset.Now, LogEventLevel.Information, null,
                new MessageTemplate(new[] { new TextToken(message ?? string.Empty) }), Array.Empty<LogEventProperty>()));

        private static string Encode(LogEvent logEvent)
        {
            using var writer = new StringWriter();
            CompactJsonFormatter.FormatEvent(logEvent, writer, new JsonValueFormatter("$type"));
            return writer.ToString();
        }

        private sealed class RtsInProcSink : ILogEventSink
        {
            private readonly Action<string> onLogEvent;

            public RtsInProcSink(Action<string> onLogEvent) => this.onLogEvent = onLogEvent;

            public void Emit(LogEvent logEvent) => onLogEvent(Encode(logEvent));
        }
    }
}
