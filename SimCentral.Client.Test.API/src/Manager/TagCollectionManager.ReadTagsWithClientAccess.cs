/*
 * Reads the tags of a named tag collection in a simulation, choosing a client-access path run
 * under a timeout or a direct-access path based on the filtered API options.
 */
using System;
using System.Threading.Tasks;
using SimCentral.Client.DataServices;
using SimCentral.Scripting.Interface;

using Ixvoto.Utilities;

namespace SimCentral.Client.Test.API.Manager
{
    [ExportManager("TagCollection", "")]
    public partial class TagCollectionManager : IHelper
    {
        public async Task<object> ReadTags(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string tagCollectionName = (string)input.tagCollectionName;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);

            int timeout = apiOptions.Timeout.Value;
            // The client path is taken only when UseClientAccess contains ReadTags, ignoring case.
            if (StringUtilities.Contains(apiOptions.UseClientAccess, "ReadTags", System.StringComparison.OrdinalIgnoreCase)) {
                Func<object> func = () => ReadTags_ClientAccess(simulationName, tagCollectionName, timeout);
                return await Waiter.ExecuteTask(func, timeout, null);
            } else {
                // Direct access is passed the raw input rather than the parsed fields.
                return await ReadTags_DirectAccess(input);
            }
        }
    }
}
