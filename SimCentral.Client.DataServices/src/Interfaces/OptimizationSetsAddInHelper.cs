/*
 * Returns the simulation's optimization-set collection, creating it on the first call through the
 * service provider with the simulation as argument. It then attaches the collection as an
 * extension, so later calls find it through GetExtension.
 */
using Ixvoto.Utilities;
using Ixvoto.Utilities.DependencyContainer;

namespace SimCentral.Client.DataServices.Interfaces
{
    public static class OptimizationSetsAddInHelper
    {
        public static ISimulationOptimizationSets GetSimulationOptimizationSets(this ISimulation _this)
        {
            ISimulationOptimizationSets optimizationSets = _this.GetExtension<ISimulationOptimizationSets>();
            if (optimizationSets == null)
            {
                optimizationSets = ServiceProvider.Instance.GetInstance<ISimulationOptimizationSets, ISimulation>(_this);
                _this.AddExtension<ISimulationOptimizationSets>(optimizationSets);
            }
            return optimizationSets;
        }
    }
}
