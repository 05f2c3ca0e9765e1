/*
 * Deletes an optimization set from a simulation, choosing per request between a client-access path
 * run under a timeout and a direct-access path that receives the raw input, depending on the
 * filtered API options.
 */
using System;
using System.ComponentModel.Composition;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.Utilities;
using SimCentral.Client.Datasets;
using SimCentral.Client.Test.API.Manager.Optimization;
using SimCentral.Scripting.Interface;

namespace SimCentral.Client.Test.API.Manager
{
    [ExportManager("OptimizationSet", "")]
    public partial class OptimizationSetHelper : IHelper
    {
        /// <summary>
        /// Process Input and delete an optimization set from a simulation
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public async Task<object> DeleteOptimizationSet(dynamic input)
        {
            var simulationName = (string)input.simulationName;
            var optimizationSetName = (string)input.optimizationSetName;
            // The filtered options supply both the timeout and the setting that decides which
            // access path handles this request.
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            var timeout = apiOptions.Timeout.Value;
            // The operation name is matched against UseClientAccess ignoring case.
            if (apiOptions.UseClientAccess.Contains("DeleteOptimizationSet", StringComparison.OrdinalIgnoreCase))
            {
                // Only this path is wrapped in the timeout, and it receives the two extracted
                // names rather than the dynamic input.
                return await Waiter.ExecuteTask(() => DeleteOptimizationSet_ClientAccess(simulationName, optimizationSetName), timeout, null);
            }
            else
            {
                // The direct path gets the whole dynamic input and no timeout wrapper here.
                return await DeleteOptimizationSet_DirectAccess(input);
            }
        }
    }
}
