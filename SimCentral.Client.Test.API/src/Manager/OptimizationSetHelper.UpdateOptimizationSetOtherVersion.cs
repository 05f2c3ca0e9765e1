/*
 * Updates an optimization set for a simulation from a dynamic input object, choosing a
 * client-access route run under a timeout or a direct-access route by the filtered API options.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using Newtonsoft.Json;
using System.ServiceModel;
using SimCentral.Client.Utilities;
using SimCentral.Scripting.Interface;
using Ixvoto.Utilities;
using SimCentral.Client.DataServices;
using NextGenServices.Proxy;
using SimCentral.Client.Utilities.AppSettings;
using System.ComponentModel.Composition.Hosting;
using SimCentral.Client.Core;


namespace SimCentral.Client.Test.API.Manager
{
    [ExportManager("OptimizationSet", "")]
    public partial class OptimizationSetHelper : IHelper
    {
        public async Task<object> Execute(dynamic input)
        {
            string simulationName = (string)input.simulationName;

            string optimizationSetName = (string)input.optimizationSetName;

            string optimizationSetDescription = (string)input.optimizationSetDescription;

            string optimizationSetGoal = (string)input.optimizationSetGoal;

            string optimizationSetFunction = (string)input.optimizationSetFunction;

            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            var timeout = (int)apiOptions.Timeout;

            // Client access is used only when UseClientAccess contains UpdateOptimizationSet, in
            // any letter case; anything else goes to direct access.
            if (apiOptions.UseClientAccess.Contains("UpdateOptimizationSet", StringComparison.OrdinalIgnoreCase))
            {
                // The lambda defers the call so Waiter.ExecuteTask can run it with the timeout
                // read above.
                Func<object> function = () => UpdateOptimizationSet_ClientAccess(simulationName, optimizationSetName, optimizationSetDescription, optimizationSetGoal, optimizationSetFunction);
                return await Waiter.ExecuteTask(function, timeout, null);
            }
            else
            {
                // Direct access receives the whole input, not the extracted fields, so those
                // locals serve only the client-access route.
                return await UpdateOptimizationSet_DirectAccess(input);
            }

        }
    }
}
