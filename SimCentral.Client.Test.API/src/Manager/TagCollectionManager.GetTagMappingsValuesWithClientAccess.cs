/*
 * Reads the values of a simulation's tag collection from a dynamic request. The caller's API
 * options choose the path: either a direct-access call that takes the whole input, or a
 * synchronous client-access lookup run under a timeout.
 */
using Ixvoto.Utilities;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SimCentral.Client.DataConnector.Client;
using SimCentral.Client.DataConnector.Model;
using SimCentral.Client.Utilities;
using SimCentral.Scripting.Interface;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.ComponentModel.Composition;

namespace SimCentral.Client.Test.API.Manager
{
    [ExportManager("TagCollection","")]
    public partial class TagCollectionManager : IHelper
    {
        public async Task<object> ReadTagCollection(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string tagCollectionName = (string) input.tagCollectionName;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);

            // The timeout is read before branching, but only the client-access branch uses it.
            int timeout = (int) apiOptions.Timeout;
            object result;
            // The client-access path is taken only when UseClientAccess contains
            // "GetTagMappingsValues", matched ignoring case.
            if (!StringUtilities.Contains(apiOptions.UseClientAccess, "GetTagMappingsValues", StringComparison.OrdinalIgnoreCase))
            {
                result = await GetTagMappingsValues_DirectAccess(input);
            }
            else
            {
                // The lambda captures the two names so that Waiter.ExecuteTask can run the lookup
                // within the timeout.
                Func<object> p = () => GetTagMappingValues(simulationName, tagCollectionName);
                result = await Waiter.ExecuteTask(p, timeout, null);            
            }
            return result;
        }
    }
}
