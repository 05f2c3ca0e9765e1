/*
 * Fetches the tags of a named tag collection in a simulation by one of two paths, chosen from the
 * filtered API options. If UseClientAccess contains "GetTags" (case-insensitive), a client-access
 * delegate runs through Waiter.ExecuteTask with the options' timeout. Otherwise direct access
 * receives the whole dynamic input.
 */
using Ixvoto.Utilities;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;
using SimCentral.Client.DataConnector.Model;
using SimCentral.Client.DataServices;
using SimCentral.Scripting.Interface;
using SimCentral.Scripting.Interface.Client;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using static SimCentral.Client.Test.API.Utilities.HelperUtilities;

namespace SimCentral.Client.Test.API.Manager
{
    [ExportManager("TagCollection")]
    public partial class TagCollectionManager : IHelper
    {
        /// <summary>
        /// Executes the helper.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>Task&lt;System.Object&gt;.</returns>
        async Task<object> IHelper.ExecuteHelperAsync(dynamic input)
        {
            //Collect input
            string simulationName = input.simulationName;
            string tagCollectionName = input.tagCollectionName;
            // Raw apiOptions are filtered first, and both the timeout and the client-access switch
            // are read from the filtered result.
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            var timeout = (int)apiOptions.Timeout;

            // Both branches assign this, so it is always set before it is returned.
            object result;
            //Is client access allowed
            if (Ixvoto.Utilities.StringUtilities.Contains(apiOptions.UseClientAccess, "GetTags", StringComparison.OrdinalIgnoreCase))
            {
                //Use client access
                Func<object> action = () => GetTags_ClientAccess(simulationName, tagCollectionName);
                // The lambda defers the client-access call so Waiter.ExecuteTask can run it under
                // the timeout.
                result = await Waiter.ExecuteTask<object>(action, timeout);
            }
            else
            {
                //PM direct access
                result = await GetTags_DirectAccess(input);
            }

            return result;
        }
    }
}
