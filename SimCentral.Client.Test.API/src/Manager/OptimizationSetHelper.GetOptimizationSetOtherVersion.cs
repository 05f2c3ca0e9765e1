/*
 * Fetches an optimization set for a named simulation by reading both names and the API options
 * from a dynamic input, then calling either the two-name overload under a timeout or the overload
 * that takes the raw input.
 */
using Ixvoto.Utilities;
using SimCentral.Scripting.Interface;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace SimCentral.Client.Test.API.Manager
{
    /// <summary>
    /// Helper to retrieve the optimization sets of a simulation
    /// </summary>
    [ExportManager("OptimizationSet")]
    public partial class OptimizationSetHelper : IHelper
    {
        /// <summary>
        /// Execute a task.
        /// </summary>
        /// <param name="input">Input.</param>
        public async Task<object> ExecuteAsync(dynamic input)
        {
            string simulationName = (string) input.simulationName;
            string optimizationSetName = (string) input.optimizationSetName;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = apiOptions.Timeout.Value;
            // The timed branch runs only when UseClientAccess contains this method's name, matched
            // case-insensitively; otherwise the dynamic input is passed on unchanged.
            if (StringUtilities.Contains(apiOptions.UseClientAccess, "GetOptimizationSet", StringComparison.OrdinalIgnoreCase))
                return await Waiter.ExecuteTask(() => GetOptimizationSet_DirectAccess(simulationName, optimizationSetName), timeout, null);
            else
                return await GetOptimizationSet_DirectAccess(input);
        }
    }
}
