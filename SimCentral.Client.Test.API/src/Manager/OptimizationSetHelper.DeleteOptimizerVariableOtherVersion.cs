/*
 * Deletes an optimizer variable named in the dynamic input by always delegating to
 * DeleteOptimizerVariable_DirectAccess. The API options only decide whether that call runs through
 * Waiter.ExecuteTask with the options' timeout or is awaited directly.
 */
using Ixvoto.Utilities;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using SimCentral.Client.Utilities;
using SimCentral.Scripting.Interface;

namespace SimCentral.Client.Test.API.Manager
{
    public partial class OptimizationSetHelper : IHelper
    {

        #region Methods
        public async Task<Object> DeleteOptimizerVariable(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string optimizationSetName = (string)input.optimizationSetName;
            string optimizationVariableName = (string)input.optimizationVariableName;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = (int)apiOptions.Timeout;
            // A case-insensitive Contains on the method name, so any UseClientAccess value that
            // includes "DeleteOptimizerVariable" selects the timed path.
            if (apiOptions.UseClientAccess.Contains("DeleteOptimizerVariable", StringComparison.OrdinalIgnoreCase))
            {
                return await Waiter.ExecuteTask(delegate { return DeleteOptimizerVariable_DirectAccess(input); }, timeout);
            }
            else
            {
                // This branch applies no timeout of its own.
                return await this.DeleteOptimizerVariable_DirectAccess(input);
            }
        }
        #endregion
    }
}
