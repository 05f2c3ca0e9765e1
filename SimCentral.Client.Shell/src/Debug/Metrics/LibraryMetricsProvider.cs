using SimCentral.Client.DataServices.Interfaces;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace SimCentral.Client.Shell.Debug.Metrics;

/// <summary>
/// Metrics provider that generates metrics based on current library data.
/// </summary>
[Export( typeof( IMetricsProvider ) )]
public class LibraryMetricsProvider : IMetricsProvider
    {
    /// <summary>
    /// Gets the client data model.
    /// </summary>
    private readonly IClientDataModel clientDataModel;
    /// <summary>
    /// Initializes a new instance of the <see cref="LibraryMetricsProvider"/> class.
    /// </summary>
    /// <param name="clientDataModel">Client data model.</param>
    [ImportingConstructor]
    public LibraryMetricsProvider( IClientDataModel clientDataModel )
        {
        this.clientDataModel = clientDataModel;
        }
    /// <summary>
    /// Gets the list of metrics.
    /// </summary>
    /// <returns>List of metrics.</returns>
    public async IAsyncEnumerable<MetricDataModel> GetMetrics()
        {
        // Both values are read when enumerated, not when the provider is built; nothing is
        // awaited, so the sequence completes synchronously.
        yield return new MetricDataModel()
            {
            Name = "Client Libraries Count",
            Value = clientDataModel.LibraryManager.Libraries.Count
            };
        // Sums each library's model count, e.g. libraries of 5 and 7 models give 12; with no
        // libraries this is 0.
        yield return new MetricDataModel()
            {
            Name = "Client Total Library Model Count",
            Value = clientDataModel.LibraryManager.Libraries.Sum( d => d.Models.Count )
            };
        }
    }
