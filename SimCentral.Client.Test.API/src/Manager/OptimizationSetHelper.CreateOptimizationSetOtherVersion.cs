/*
 * Reads a simulation name, optimization set name and description from a dynamic input and filters
 * its API options. It then either runs client-access creation under the options' timeout or passes
 * the whole input to the direct-access path.
 */
using System;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using Ixvoto.Utilities;
using SimCentral.Client.Test.API.Utilities;
using SimCentral.Scripting.Interface;

namespace SimCentral.Client.Test.API.Manager
{
    public partial class OptimizationSetHelper : IHelper
    {

        /// <summary>
        /// Create a optimization set. 
        /// </summary>
        /// <param name="input">Contains parameters for creating a optimization set</param>
        /// <returns>Result of the creation</returns>
        public async Task<object> CreateOptimizationSet(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string optimizationSetName = (string)input.optimizationSetName;
            string optimizationSetDescription = (string)input.optimizationSetDescription;

            //Filter the ApiOptions prameter in input parameter
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = (int)apiOptions.Timeout;
            // The client-access path is taken only when UseClientAccess names
            // "CreateOptimizationSet", compared case-insensitively.
            if (StringUtilities.Contains(apiOptions.UseClientAccess, "CreateOptimizationSet", StringComparison.OrdinalIgnoreCase))
            {
                // Waiter.ExecuteTask bounds this call by the timeout from the filtered options.
                return await Waiter.ExecuteTask(delegate { return CreateOptimizationSet_ClientAccess(simulationName, optimizationSetName, optimizationSetDescription); }, timeout);
            }
            // The direct path receives the raw input, not the extracted strings.
            return await CreateOptimizationSet_DirectAccess(input);
        }
    }
}
