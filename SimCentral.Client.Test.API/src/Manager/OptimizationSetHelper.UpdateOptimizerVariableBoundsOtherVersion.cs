/*
 * Updates the lower and upper bounds of one optimization variable, taking the names and bounds
 * from a dynamic input and choosing, from its API options, between a client-access path run under
 * a timeout and a direct-access path.
 */
using System;
using System.Threading.Tasks;
using SimCentral.Client.Test.API.Utility;
using SimCentral.Scripting.Interface;
using Ixvoto.Utilities;
using SimCentral.Utilities;
using SimCentral.Client.Utilities;

namespace SimCentral.Client.Test.API.Manager
{
    [ExportManager("OptimizationSet", "")]
    public partial class OptimizationSetHelper : IHelper
    {
        public async Task<dynamic> UpdateOptimizerVariableBoundsAsync(dynamic input)
        {
            var simulationName = (string)input.simulationName;
            var optimizationSetName = (string)input.optimizationSetName;
            var optimizationVariableName = (string)input.optimizationVariableName;
            // Bounds are nullable, so a bound absent from the input stays null instead of becoming
            // zero.
            var lowerBound = (double?)input.lowerBound;
            var upperBound = (double?)input.upperBound;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            var timeout = apiOptions.Timeout.Value;
            // The name check ignores case, so the client-access path is taken when UseClientAccess
            // lists this operation in any casing.
            if (StringUtilities.Contains(apiOptions.UseClientAccess, "UpdateOptimizerVariableBounds", StringComparison.OrdinalIgnoreCase))
                return await Waiter.ExecuteTask(
                    () => UpdateOptimizerVariableBounds(simulationName, optimizationSetName, optimizationVariableName, lowerBound, upperBound),
                    timeout);
            // Otherwise the raw input is passed on whole, and the values read above go unused on
            // this path.
            return await UpdateOptimizerVariableBounds_DirectAccess(input);
        }
    }
}
