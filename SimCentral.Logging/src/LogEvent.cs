/*
 * Immutable record of one log entry: its time, source, level and message text.
 */
using System;

namespace SimCentral.Logging;

public record LogEvent(DateTimeOffset Timestamp, string Source, LogLevel LogLevel, string Message);
