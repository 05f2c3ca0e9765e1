namespace SimCentral.Logging;

/// <summary>
/// Severity of a <see cref="LogEvent"/>, from the least to the most severe.
/// </summary>
public enum LogLevel
{
    Verbose,
    Debug,
    Information,
    Warning,
    Error,
    Fatal,
}
