/*
 * Sends a tag-collection request down one of two paths, chosen by whether the filtered API
 * options' UseClientAccess names "ScreenTags". The client-access path runs under a Waiter timeout;
 * otherwise the direct-access path runs.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.Utilities;
using SimCentral.Scripting.Interface;

namespace SimCentral.Client.Test.API.Manager
{
    [ExportManager("TagCollection", "")]
    public partial class TagCollectionManager : IHelper
    {
        async Task<object> InvokeManager(object input)
        {
            // Input is read dynamically.
            dynamic data = input;
            var simulationName = (string)data.simulationName;
            var tagCollectionName = (string)data.tagCollectionName;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(data.apiOptions);
            // One timeout bounds both the client-access call and Waiter's wait.
            var timeout = apiOptions.Timeout.Value;

            // Matching ignores case; on no match, the whole original input goes to direct access.
            if (StringUtilities.Contains(apiOptions.UseClientAccess, "ScreenTags", StringComparison.OrdinalIgnoreCase))
                return await Waiter.ExecuteTask(() => TagCollection_ClientAccess(simulationName, tagCollectionName, timeout), timeout);
            else
                return await ScreenTags_DirectAccess(data);
        }
    }
}
