using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.OptimizationSet;

namespace SimCentral.Client.ViewModel.Helpers
{
    /// <summary>
    /// A public static OptimizationSetContextHelper class that provides the optimization set editor context as a simulation extension.
    /// </summary>
    public static class OptimizationSetContextHelper
    {
        /// <summary>Gets the optimization set editor context for a current Simulation.
        /// </summary>
        /// <param name="simulation">
        /// Current simulation object
        /// </param>
        /// <returns>returns the optimization set editor context for current Simulation.</returns>
        public static IOptimizationSetEditorContext GetOptimizationSetEditorContext(this ISimulation simulation)
        {
            IOptimizationSetEditorContext optimizationSetEditorContext = simulation.GetExtension<IOptimizationSetEditorContext>();
            if (optimizationSetEditorContext == null)
            {
                optimizationSetEditorContext = new OptimizationSetEditorContext(OptimizationSetsAddInHelper.GetSimulationOptimizationSets(simulation));
                simulation.AddExtension(optimizationSetEditorContext);
            }

            return optimizationSetEditorContext;
        }
    }
}
