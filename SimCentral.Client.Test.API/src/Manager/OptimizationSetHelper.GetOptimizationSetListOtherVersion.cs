/*
 * Returns a simulation's optimization set list, routing each call either to a client-access path
 * run under the options' timeout or to a direct-access path.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.Utilities;
using SimCentral.Client.DataServices;
using SimCentral.Client.Utilities;
using SimCentral.Scripting.Interface;

namespace SimCentral.Client.Test.API.Manager {
    [ExportManager("OptimizationSet", "")]
    public partial class OptimizationSetHelper : IHelper {
        public async Task<object> RunHelper(dynamic input) {
            String simulationName = input.simulationName;

            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = apiOptions.Timeout.Value;

            // The client path is chosen only when UseClientAccess names this operation, matched
            // case-insensitively; otherwise the direct path runs.
            if (StringUtilities.Contains(apiOptions.UseClientAccess, "GetOptimizationSetList", StringComparison.OrdinalIgnoreCase)) {
                return await Waiter.ExecuteTask(() => {
                    return GetOptimizationSetList_ClientAccess(simulationName);
                }, timeout, null);
            }

            // Direct access gets the raw input, not the filtered options.
            return await GetOptimizationSetList_DirectAccess(input);
        }
    }
}
