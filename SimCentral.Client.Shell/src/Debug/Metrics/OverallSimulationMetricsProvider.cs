using SimCentral.Client.DataServices.Interfaces;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace SimCentral.Client.Shell.Debug.Metrics;

/// <summary>
/// Metrics provider that generates metrics based on overall simulation state.
/// </summary>
[Export( typeof( IMetricsProvider ) )]
public class OverallSimulationMetricsProvider : IMetricsProvider
    {
    /// <summary>
    /// Gets the client data model.
    /// </summary>
    private readonly IClientDataModel clientDataModel;
    /// <summary>
    /// Initializes a new instance of the <see cref="OverallSimulationMetricsProvider"/> class.
    /// </summary>
    /// <param name="clientDataModel">Client data model.</param>
    [ImportingConstructor]
    public OverallSimulationMetricsProvider( IClientDataModel clientDataModel )
        {
        this.clientDataModel = clientDataModel;
        }
    /// <summary>
    /// Gets the list of metrics.
    /// </summary>
    /// <returns>List of metrics.</returns>
    public async IAsyncEnumerable<MetricDataModel> GetMetrics()
        {
        // Counts every known simulation, open or not; it is read at enumeration time, so repeated
        // calls reflect the current state.
        yield return new MetricDataModel()
            {
            Name = "Client Simulations Count",
            Value = clientDataModel.AllSims.Count
            };
        // Only open simulations; these are the ones IndividualSimulationMetricsProvider reports
        // on, one group each.
        yield return new MetricDataModel()
            {
            Name = "Client Open Simulations",
            Value = clientDataModel.OpenSims.Count
            };
        }
    }
