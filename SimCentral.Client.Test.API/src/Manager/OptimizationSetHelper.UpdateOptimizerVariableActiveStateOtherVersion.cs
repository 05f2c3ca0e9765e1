/*
 * Reads the simulation, optimization set, variable name and active flag from dynamic JSON input,
 * then picks one of two routes. The direct-access variant gets the raw input, while the
 * client-access variant gets the parsed values and runs under the Waiter with the option timeout.
 */
using System;
using System.Linq;
using SimCentral.Client.IDataAndIBrowse.Wrapper;
using SimCentral.Scripting.Interface;
using Ixvoto.Utilities;
using System.Threading.Tasks;

namespace SimCentral.Client.Test.API.Manager
{
    [ExportManager("OptimizationSet", "")]
    public partial class OptimizationSetHelper : IHelper
    {
        public async Task<object> UpdateOptimizerVariableActiveState(dynamic input)
        {
            // Get the parameters from the Json input
            string simulationName = (string)input.simulationName;
            string optimizationSetName = (string)input.optimizationSetName;
            string optimizationVariableName = (string)input.optimizationVariableName;
            // These casts run before either route, so a missing or mistyped field fails here even
            // on the direct path.
            bool isActive = (bool)input.isActive;

            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = (int)apiOptions.Timeout;

            // If UseClientAccess is not specified, then make the call directly.
            if (!StringUtilities.Contains(apiOptions.UseClientAccess, "UpdateOptimizerVariableActiveState", StringComparison.OrdinalIgnoreCase))
            {
                // The whole input object is passed on, not the parsed values.
                return await UpdateOptimizerVariableActiveState_DirectAccess(input);
            }

            // The timeout taken from the filtered options is the limit handed to the Waiter.
            return await Waiter.ExecuteTask(
                () => UpdateOptimizerVariableActiveState_ClientAccess(simulationName, optimizationSetName, optimizationVariableName, isActive), timeout);
        }
    }
}
