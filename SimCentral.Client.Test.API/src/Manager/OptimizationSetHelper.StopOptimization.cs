using Ixvoto.Utilities;
using SimCentral.Scripting.Interface;
using System;
using System.Threading.Tasks;

namespace SimCentral.Client.Test.API.Manager
{
    /// <summary>
    /// This is the helper for the optimization set
    /// </summary>
    public partial class OptimizationSetHelper : IHelper
    {
        /// <summary>
        /// Stop the optimization of the optimization set
        /// </summary>
        /// <param name="input">An input object describing preferences for the API</param>
        /// <returns>An object describing the result of the API</returns>
        public async Task<dynamic> StopOptimization(dynamic input)
        {
            string simulationName = input.simulationName;
            string optimizationSetName = input.optimizationSetName;
            // Filter is applied before Timeout is read, and Timeout.Value throws if the filtered
            // options carry no timeout, so the read must stay after this call.
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = apiOptions.Timeout.Value;

            // The direct path runs when StopOptimization is NOT listed in UseClientAccess; the
            // list is matched case-insensitively.
            if (!StringUtilities.Contains(apiOptions.UseClientAccess, "StopOptimization", StringComparison.OrdinalIgnoreCase))
            {
                //
                // Use the client access object
                //
                dynamic result = await StopOptimization_DirectAccess(input);

                return result;
            }
            else
            {
                //
                // Use the program role
                //
                return await Waiter.ExecuteTask(() =>
                {
                    // The waited task returns null, so this branch always yields null once it
                    // completes within the timeout.
                    return null;
                }, timeout, null);
            }

        }
    }
}
