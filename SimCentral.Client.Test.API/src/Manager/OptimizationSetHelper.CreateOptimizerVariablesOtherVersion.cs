/*
 * Creates optimizer variables for an optimization set by choosing one of two paths, selected by
 * the API options carried in the dynamic input. The client-access path is wrapped with a timeout.
 * The direct-access path is handed the raw input.
 */
using System;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using SimCentral.Client.DataServices;
using SimCentral.Client.Utilities;
using Ixvoto.Scripting;
using SimCentral.Client.Editors.SimulationEditor;
using NextGenServices.SimCentralAPIs;
using SimCentral.Client.APIs.ModelAnalyzationAPIs;
using Ixvoto.Models;
using Newtonsoft.Json;
using SimCentral.Client.DataConnector.Model;
using Ixvoto.Utilities;
using SimCentral.Scripting.Interface;
using SimCentral.Client.Optimization;
using RtdbDataService;
using SimCentral.Client.Test.API.Attributes;
using SimCentral.Client.Test.API.Enum;
using SimCentral.Client.Test.API.Request;

namespace SimCentral.Client.Test.API.Manager
{
    public partial class OptimizationSetHelper : IHelper
    {
        public async Task<object> CreateOptimizerVariables(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string optimizationSetName = (string)input.optimizationSetName;
            string variable = (string)input.variable;
            // The timeout below comes from these filtered options, not from the raw input.
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = (int)apiOptions.Timeout;
            // The client path is chosen only when the option value names this method, compared
            // case-insensitively. Otherwise direct access is used.
            if (apiOptions.UseClientAccess.Contains("CreateOptimizerVariables", StringComparison.OrdinalIgnoreCase))
            {
                // The client call gets only the three extracted strings and runs under Waiter with
                // the timeout taken from the options.
                var retVal = await Waiter.ExecuteTask(()=> {
                    return CreateOptimizerVariables_ClientAccess(simulationName, optimizationSetName, variable);
                }, timeout); ;
                return (retVal);
            }
            else
            {
                // The whole dynamic input is forwarded unchanged, and no timeout is applied at
                // this level.
                var retVal = await CreateOptimizerVariables_DirectAccess(input); ;
                return (retVal);
            
            }
        }
    }
}
