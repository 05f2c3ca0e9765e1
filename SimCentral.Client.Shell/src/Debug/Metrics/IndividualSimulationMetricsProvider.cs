using Newtonsoft.Json;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;

namespace SimCentral.Client.Shell.Debug.Metrics;

/// <summary>
/// Metrics provider that generates metrics based on data from a single simulation.
/// </summary>
[Export( typeof( IMetricsProvider ) )]
public class IndividualSimulationMetricsProvider : IMetricsProvider
    {
    /// <summary>
    /// Gets the client data model.
    /// </summary>
    private readonly IClientDataModel clientDataModel;
    /// <summary>
    /// Initializes a new instance of the <see cref="IndividualSimulationMetricsProvider"/> class.
    /// </summary>
    /// <param name="clientDataModel">Client data model.</param>
    [ImportingConstructor]
    public IndividualSimulationMetricsProvider( IClientDataModel clientDataModel )
        {
        this.clientDataModel = clientDataModel;
        }
    /// <summary>
    /// Gets the list of metrics.
    /// </summary>
    /// <returns>List of metrics.</returns>
    public async IAsyncEnumerable<MetricDataModel> GetMetrics()
        {
        // Stays null until the first simulation is seen, so no separator leads the list and an
        // empty OpenSims yields nothing at all.
        MetricDataModel lastModel = null;

        foreach ( ISimulation sim in clientDataModel.OpenSims )
            {
            // From the second simulation on, a separator comes before that simulation's group; the
            // first simulation gets none.
            if ( lastModel == null )
                {
                lastModel = MetricDataModel.Default;
                }
            else
                {
                yield return lastModel;
                }

            string simNamePrefix = sim.Name + " - ";
            yield return new MetricDataModel()
                {
                Name = simNamePrefix + "Client Model Count",
                Value = GetFlowsheetModelCount( sim.MainFlowsheet )
                };
            yield return new MetricDataModel()
                {
                Name = simNamePrefix + "Client Variable Count",
                Value = GetModelVariableCount( sim.MainFlowsheet )
                };
            yield return new MetricDataModel()
                {
                Name = simNamePrefix + "Client Parameters Count",
                Value = GetModelParameterCount( sim.MainFlowsheet )
                };

            // Separator between this simulation's client counts and its server metrics; lastModel
            // is already set by this point, so it is never null here.
            yield return lastModel;

            // The client counts are already handed out before the server call is awaited;
            // simulations are fetched one after another, not in parallel.
            foreach ( MetricDataModel model in await GetServerSideMetrics( sim ) )
                {
                yield return model;
                }
            }
        }
    /// <summary>
    /// Gets the list of server side metrics.
    /// </summary>
    /// <param name="simulation">Simulation.</param>
    /// <returns>List of metrics.</returns>
    public async Task<IEnumerable<MetricDataModel>> GetServerSideMetrics( ISimulation simulation )
        {
        NextGenServices.Contract.ISimSessionService.Messages.ItemMsg response = await ExtensibilityHelper.PostExtensionUoW( clientDataModel.ClientDataAccess, "Simulation.Metrics", simulation );

        // A missing response, or one lacking a "Metrics" string, yields no server metrics rather
        // than an error.
        if ( response != null && response.Strings.TryGetValue( "Metrics", out string metrics ) )
            {
            return JsonConvert.DeserializeObject<List<MetricDataModel>>( metrics );
            }
        else 
            {
            return Array.Empty<MetricDataModel>();
            }
        }
    /// <summary>
    /// Gets the number of models in the given model, including all submodels.
    /// </summary>
    /// <param name="model">Model.</param>
    /// <returns>Model count.</returns>
    internal static int GetFlowsheetModelCount( IModel model )
        {
        // 1 for the model itself, plus the submodels of the model
        // (which will include all their submodels as well...)
        return 1 + model.Submodels.Sum( GetFlowsheetModelCount );
        }
    /// <summary>
    /// Gets the number of variables in the given model, including all submodels.
    /// </summary>
    /// <param name="model">Model.</param>
    /// <returns>Variable count.</returns>
    internal static int GetModelVariableCount( IModel model )
        {
        // Each model's own variables are added over the whole submodel tree; e.g. 3 on the root
        // plus 2 and 4 on two submodels gives 9.
        return model.Variables.Count + model.Submodels.Sum( GetModelVariableCount );
        }
    /// <summary>
    /// Gets the number of parameters in the given model, including all submodels.
    /// </summary>
    /// <param name="model">Model.</param>
    /// <returns>Parameter count.</returns>
    internal static int GetModelParameterCount( IModel model )
        {
        return model.Parameters.Count + model.Submodels.Sum( GetModelParameterCount );
        }
    }
