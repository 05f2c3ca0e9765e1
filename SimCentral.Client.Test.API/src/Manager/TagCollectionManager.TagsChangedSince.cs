/*
 * Answers a request for tag values in a named simulation's tag collection, using the filtered API
 * options to choose between a timed GetTagValues call and the direct-access handler.
 */
using System;
using System.Linq;
using System.ComponentModel.Composition;
using System.Threading.Tasks;

using NextGenServices.Proxy.ISimSessionService;
using Newtonsoft.Json;

using Ixvoto.Utilities;
using SimCentral.Client.Test.API.ObjectModel;
using SimCentral.Client.Utilities;
using SimCentral.Scripting.Interface;
using Newtonsoft.Json.Linq;

namespace SimCentral.Client.Test.API.Manager
{
    public partial class TagCollectionManager : IHelper
    {
        /// <summary>
        /// Fields are read by name from the dynamic input, and tagNames is passed on without a
        /// cast, so GetTagValues receives whatever shape the caller sent.
        /// </summary>
        private async Task<object> handle_get_tags_changed_since( dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string tagCollectionName = (string)input.tagCollectionName;
            var tagNamesStr = input.tagNames;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);

            int timeoutMilliSec = (int)apiOptions.Timeout;
            // A case-insensitive substring test, so any UseClientAccess value containing
            // GetScreenedValue takes this branch.
            if ( apiOptions.UseClientAccess.Contains("GetScreenedValue", StringComparison.OrdinalIgnoreCase))
            {
                var completedTask = Waiter.ExecuteTask(() =>
                {
                    var newTagValuesChanged = GetTagValues(tagNamesStr, simulationName, tagCollectionName);
                    return newTagValuesChanged;
                }  , timeoutMilliSec);
                return await completedTask;
            }
            else
            { 
                // Gets the raw input, not the filtered options.
                return await GetScreenedValue_DirectAccess(input);
            }
        }       
    }
}
