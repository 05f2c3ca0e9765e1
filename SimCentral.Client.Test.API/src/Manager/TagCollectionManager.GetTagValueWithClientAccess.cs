/*
 * Reads tag values for a simulation's tag collection from dynamic input, taking the client-access
 * path under a timeout when the API options name "GetTagValue" for client access, and the
 * direct-access path otherwise.
 */
using System;
using System.Threading.Tasks;
using Ixvoto.Utilities;
using SimCentral.Client.Utilities;
using SimCentral.Client.DataServices;
using SimCentral.Scripting.Interface;

namespace SimCentral.Client.Test.API.Manager
{
    [ExportManager("TagCollection", "")]
    public partial class TagCollectionManager : IHelper
    {
        public async Task<object> GetTagValue_QueryString(dynamic input)
        {
            // Get the inputs
            var simulationName = (string)input.simulationName;
            var tagCollectionName = (string)input.tagCollectionName;
            var tagNamesStr = input.tagNames;
            ApiOptions options = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = options.Timeout.Value;

            if (StringUtilities.Contains(options.UseClientAccess, "GetTagValue", StringComparison.OrdinalIgnoreCase))
            {
                // Deferred in a delegate so the waiter can run it within the timeout; tag names
                // pass through unconverted.
                Func<object> getValue = () => GetTagValue_ClientAccess(simulationName, tagCollectionName, tagNamesStr);
                return await Waiter.ExecuteTask(getValue, timeout, null);
            }

            // Receives the whole input, not the extracted fields.
            return await GetTagValue_DirectAccess(input);
        }
    }
}
