/*
 * Captures the values a user set on a model kernel's variables and parameters into a helper and
 * later writes them back to the kernel. Capture records variables and then parameters, while
 * restore applies parameters before variables.
 */
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.SimulationBuilding.Engineering.Models;

namespace NewCode
{
    public static partial class ModelKernelExtensions
    {
        public static ModelUserSpecifiedVarsParamsHelper CacheOverridesOnModel(this ModelKernel modelKernel, ISimulation simulation)
        {
            var cache = new ModelUserSpecifiedVarsParamsHelper();

            cache.RecordVariableValuesSetByUserFromModel(simulation, modelKernel);
            cache.RecordParameterValuesSetByUserFromModel(modelKernel);

            return cache;
        }
        /// <summary>
        /// Pairs with CacheOverridesOnModel and writes the captured values back through the same
        /// helper. The cache argument is used directly, so it must not be null.
        /// </summary>
        public static void RestoreFromCache(this ModelKernel modelKernel, ISimulation simulation, ModelUserSpecifiedVarsParamsHelper overridesCache)
        {
            overridesCache.UpdateParameterValuesSetByUserFromModel(simulation, modelKernel);
            overridesCache.UpdateVariableValuesSetByUserFromModel(simulation, modelKernel);
        }
    }
}
