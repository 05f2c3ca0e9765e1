/*
 * Updates an optimizer variable either through the client-access call Update_OptimizationVariable
 * or through UpdateOptimizerVariableName_DirectAccess. The options decide which path runs, and the
 * result of the chosen path is returned.
 */
using Ixvoto.Utilities;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;
using SimCentral.Scripting.Interface;
using System;
using System.ComponentModel.Composition;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace SimCentral.Client.Test.API.Manager
{
    public partial class OptimizationSetHelper : IHelper
    {
        public async Task<object> UpdateOptimizerVariableName(dynamic input)
        {
            string simulationName = input.simulationName;
            string optimizationSetName = input.optimizationSetName;
            string optimizationVariableName = input.optimizationVariableName;
            string variable = input.variable;
            // The timeout and the client-access setting are read from the filtered options, not
            // from the raw input.
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = apiOptions.Timeout.Value;

            // The client-access path is taken only when UseClientAccess contains this method's
            // name, compared ignoring case.
            if(StringUtilities.Contains(apiOptions.UseClientAccess, "UpdateOptimizerVariableName", StringComparison.OrdinalIgnoreCase))
            {
                // The update runs through Waiter.ExecuteTask, bounded by the timeout taken from
                // the options.
                return await Waiter.ExecuteTask(
                    () =>
                    {
                        return Update_OptimizationVariable(
                            simulationName,
                            optimizationSetName,
                            optimizationVariableName,
                            variable);
                    }, timeout, null);
            }

            // The direct path gets the whole dynamic input, not the four fields extracted above.
            object result = await this.UpdateOptimizerVariableName_DirectAccess(input);

            return result;
        }
    }
}
