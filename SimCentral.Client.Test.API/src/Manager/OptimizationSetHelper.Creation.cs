/*
 * Chains direct-access requests into composite steps: create a set and then update it, create a
 * set and then add a variable, or add a variable alone. Each composite returns true only when
 * every step reports true. Because && short-circuits, a failed creation sends no follow-up
 * request.
 */
namespace SimCentral.Client.Test.API.Manager
{
    using System.Dynamic;
    using System.Threading.Tasks;

    /// <summary>
    /// Optimization sets created with their settings or a first variable, and variables added,
    /// through the same direct-access requests as the single steps.
    /// </summary>
    public partial class OptimizationSetHelper
    {
        [ExportMethod("Create an optimization set with its description, goal and objective function")]
        public async Task<object> CreateOptimization(dynamic input)
        {
            return (bool)await CreateOptimizationSet_DirectAccess(input)
                && (bool)await UpdateOptimizationSet_DirectAccess(input);
        }

        [ExportMethod("Create an optimization set with a variable")]
        public async Task<object> CreateOptimizationSetAsVariable(dynamic input)
        {
            // The set is created from a fresh object that carries only the names and apiOptions,
            // with a null description. The variable in input therefore goes only to the variable
            // request.
            dynamic optimizationSet = new ExpandoObject();
            optimizationSet.simulationName = input.simulationName;
            optimizationSet.optimizationSetName = input.optimizationSetName;
            optimizationSet.optimizationSetDescription = null;
            optimizationSet.apiOptions = input.apiOptions;
            return (bool)await CreateOptimizationSet_DirectAccess(optimizationSet)
                && (bool)await CreateOptimizerVariables_DirectAccess(input);
        }

        [ExportMethod("Add a variable to an optimization set")]
        public Task<object> AddOptimizerVariable(dynamic input)
        {
            return CreateOptimizerVariables_DirectAccess(input);
        }
    }
}
