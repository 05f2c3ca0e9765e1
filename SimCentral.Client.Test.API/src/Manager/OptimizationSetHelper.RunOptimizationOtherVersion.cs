/*
 * Runs an optimization set of a simulation, choosing a client-access path or a direct-access path
 * by whether the API options name RunOptimization. The client-access path runs under the timeout
 * from the options. If that run returns a string beginning with $TIMEOUT, the optimization is
 * stopped and the set is read back to log its run status.
 */
using System;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using SimCentral.Scripting.Interface;
using ExternalType = SimCentral.Scripting;

namespace SimCentral.Client.Test.API.Manager
{
    public partial class OptimizationSetHelper : IHelper
    {
        public async Task<object> RunOptimization(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string optimizationSetName = (string)input.optimizationSetName;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);

            int timeout = apiOptions.Timeout.Value;

            Func<object> executor;
            string optimizationSet = null;
            // The name check ignores case. Without a match, the call falls through to direct
            // access.
            if (apiOptions.UseClientAccess.Contains("RunOptimization", StringComparison.OrdinalIgnoreCase))
            {
                executor = () => this.RunOptimization_ClientAccess(simulationName, optimizationSetName, optimizationSet);
                var result = await Waiter.ExecuteTask(executor, timeout);
                string temp = result as string;
                if ((temp != null) && (temp.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase)))
                {
                    LogUtilities.LogInfo("Waiting for Optimization run timed out.  Sending stop");
                    // Stop is sent before the read-back, and both calls get the same timeout.
                    await StopOptimization(new { simulationName, optimizationSetName, timeout });
                    var postResult = await GetOptimizationSet(new { simulationName, optimizationSetName, timeout });
                    var optimizationSetValue = postResult as ExternalType.OptimizationSet;
                    if (optimizationSetValue != null)
                    {
                        LogUtilities.LogInfo("Optimization runStatus: {0}", optimizationSetValue.runStatus);
                        // The caller still gets the timeout string, not the set.
                        return temp;
                    }
                    else
                    {
                        // If the read-back is not an OptimizationSet, that result is returned
                        // instead of the timeout string.
                        return postResult;
                    }
                }
                return result;
            }

            return await this.RunOptimization_DirectAccess(input);
        }
    }
}
