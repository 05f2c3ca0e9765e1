/*
 * Sends a screened-value write for a simulation's tag collection down one of two paths: a
 * direct-access path, or a client-access call run under a timeout when the API options name this
 * operation.
 */
using System;
using System.Threading.Tasks;
using Ixvoto.Utilities;
using SimCentral.Client.DataServices;
using SimCentral.Client.Utilities;
using SimCentral.Scripting.Interface;

namespace SimCentral.Client.Test.API.Manager
{
    public partial class TagCollectionManager : IHelper
    {
        public async Task<object> SetScreenedValue(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string tagCollectionName = (string)input.tagCollectionName;
            string tagMappingData = (string)input.tagMappingData;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);

            var timeOut = apiOptions.Timeout.Value;

            // Case is ignored, so any casing of the operation name picks client access. Otherwise
            // the raw dynamic input is passed on unchanged.
            if (!apiOptions.UseClientAccess.Contains("SetScreenedValue",StringComparison.OrdinalIgnoreCase))
            {
                return await SetScreenedValue_DirectAccess(input);
            }
            // The delegate lets the waiter run the call against the filtered timeout.
            Func<object> func = () => SetScreenedValue_ClientAccess(simulationName, tagCollectionName, tagMappingData);
            return await Waiter.ExecuteTask(func, timeOut, null);
        }
    }
}
