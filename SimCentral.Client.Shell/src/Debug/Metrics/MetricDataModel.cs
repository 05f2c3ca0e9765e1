namespace SimCentral.Client.Shell.Debug.Metrics;

/// <summary>
/// Represents a single metric.
/// </summary>
public record MetricDataModel
    {
    /// <summary>
    /// Gets the name of the metric.
    /// </summary>
    public string Name { get; init; }
    /// <summary>
    /// Gets the value of the metric.
    /// </summary>
    public object Value { get; init; }
    /// <summary>
    /// Gets the default instance.
    /// </summary>
    public static readonly MetricDataModel Default = new MetricDataModel();
    }
