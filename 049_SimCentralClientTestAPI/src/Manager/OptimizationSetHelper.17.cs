using Ixvoto.Utilities;
using Newtonsoft.Json;
using SimCentral.Scripting;
using SimCentral.Scripting.Interface;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace SimCentral.Client.Test.API.Manager
{
    public partial class OptimizationSetHelper : IHelper
    {

        public async Task<object> GetOptimizerVariablesWithReferenceObjectData(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string optimizationSetName = (string)input.optimizationSetName;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            // Timeout.Value throws if the filtered options carry no timeout, even when the direct
            // path never uses it.
            int timeout = apiOptions.Timeout.Value;
            // The timed path runs only when UseClientAccess contains this method's name, compared
            // without regard to case.
            if (StringUtilities.Contains(apiOptions.UseClientAccess, "GetOptimizerVariablesWithReferenceObjectData", StringComparison.OrdinalIgnoreCase))
            {
                return await Waiter.ExecuteTask(() =>
                {
                    return GetOptimizerVariablesWithReferenceObjectData_DirectAccess(input);

                }, timeout, null);

            }
            else
            {
                return await GetOptimizerVariablesWithReferenceObjectData_DirectAccess(input);
            }
        }

    }
}
