/*
 * Adds a tag, named by its full name, to a simulation's tag collection, picking a client-access
 * path run under a timeout or a direct-access path from the caller's API options.
 */
using Ixvoto.Utilities;
using SimCentral.Client.Utilities.Common;
using SimCentral.Scripting.Interface;
using SimCentral.Client.IDataAndIBrowse.Wrapper;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace SimCentral.Client.Test.API.Manager
{
    [ExportManager("TagCollection", "")]
    public partial class TagCollectionManager : IHelper
    {
        [ExportScriptMethod("Dynamic")]
        public async Task<object> AddTagByTagFullName(dynamic input)
        {
            // The dynamic input must carry these three members, each read as a string.
            string simulationName = (string)input.simulationName;
            string tagCollectionName = (string)input.tagCollectionName;
            string tagFullName = (string)input.tagFullName;

            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = apiOptions.Timeout.Value;
            // Only the client-access branch runs through Waiter with the timeout; the direct
            // branch gets the raw input, not the parsed fields.
            return StringUtilities.Contains(apiOptions.UseClientAccess, "AddTagByTagFullName", StringComparison.OrdinalIgnoreCase)
                ? await Waiter.ExecuteTask(() => AddTagByTagFullName_ClientAccess(simulationName, tagCollectionName, tagFullName), timeout, null)
                : await AddTagByTagFullName_DirectAccess(input);
        }
    }
}
