using System.Collections.Generic;

namespace SimCentral.Client.Shell.Debug.Metrics
{
    /// <summary>
    /// A source of metrics for the debug metrics pane, which imports every export of it.
    /// </summary>
    public interface IMetricsProvider
    {
        IAsyncEnumerable<MetricDataModel> GetMetrics();
    }
}
