/*
 * Routes a tag-quality request: if the filtered API options list GetTagQuality for client access,
 * a delegate returning null runs through Waiter under the request timeout; otherwise the dynamic
 * input goes to the direct-access method.
 */
using Ixvoto.Utilities;
using Newtonsoft.Json.Linq;
using SimCentral.Client.DataConnector.Model.PageTypes;
using SimCentral.DataConnector.Interface.Interfaces;
using SimCentral.Scripting.Interface;
using System;
using System.Threading.Tasks;

namespace SimCentral.Client.Test.API.Manager
{
    [ExportManager("TagCollection", "")]
    public partial class TagCollectionManager : IHelper
    {
        public async Task<object> GetTagQuality(dynamic input)
        {
            string simulationName = input.simulationName;
            string tagCollectionName = input.tagCollectionName;
            dynamic names = input.tagNames;

            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = apiOptions.Timeout.Value;
            // The match ignores case, so any casing of GetTagQuality in UseClientAccess selects
            // the client-access branch.
            if (StringUtilities.Contains(apiOptions.UseClientAccess, "GetTagQuality", StringComparison.OrdinalIgnoreCase))
            {
                var getTagQuality = new Func<object>(() => {return null;});
                var task = Waiter.ExecuteTask(getTagQuality, timeout, null);
                return await task;
            }

            // The whole dynamic input is passed on unchanged, not the fields read above.
            var result = await GetTagQuality_DirectAccess(input);
            return result;
        }
    }
}
