/*
 * Adds an optimizer variable to a named set on an open simulation, finding both by
 * case-insensitive name and creating it through the waiter while the set is monitored.
 */
namespace SimCentral.Client.Test.API.Manager
{
    using System;
    using System.Linq;
    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>
    /// Creates an optimizer variable on the client's model of the optimization set, as the
    /// variable edits of the client-side part do (HelperUsingClientAside).
    /// </summary>
    public partial class OptimizationSetHelper
    {
        public bool Create_OptimizerVariable(string simulationName, string optimizationSetName, string variable)
        {
            // The first open simulation matching ignoring case is used; no match throws
            // ArgumentException.
            var sim = clientDataModel.OpenSims.FirstOrDefault(s => string.Equals(s.Name, simulationName, StringComparison.OrdinalIgnoreCase))
                ?? throw new ArgumentException("simulation doesn't exists", nameof(simulationName));
            var optimizationSet = sim.GetSimulationOptimizationSets().OptimizationSets.FirstOrDefault(e => string.Equals(e.Name, optimizationSetName, StringComparison.OrdinalIgnoreCase))
                ?? throw new ArgumentException("No optimization set with such name exists", nameof(optimizationSetName));

            // The using block releases monitoring even if the wait or the creation throws.
            using (new ScopedOptimizationSetMonitoring(monitoringService, optimizationSet))
            {
                Waiter.WaitForResult(clientDataAccess, sim);
                // CreateOptimizerVariable's result, passed back through the waiter, becomes this
                // method's return value.
                return Waiter.WaitForExecutionThenResult(sim, () => optimizationSet.CreateOptimizerVariable(variable), clientDataAccess);
            }
        }
    }
}
