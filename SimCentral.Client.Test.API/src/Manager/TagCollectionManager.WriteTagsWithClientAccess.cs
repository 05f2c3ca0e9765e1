/*
 * Writes a tag collection of a named simulation by one of two routes: a client-access write run
 * under the filtered options' timeout, or a direct-access write that gets the raw input.
 */
using SimCentral.Client.Utilities;
using SimCentral.Scripting.Interface;
using SimCentral.Client.DataServices;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.Utilities;

namespace SimCentral.Client.Test.API.Manager
{
    public partial class TagCollectionManager : IHelper
    {
        public async Task<object> WriteTags(dynamic input)
        {
            var simulationName = (string)input.simulationName;
            var tagCollectionName = (string)input.tagCollectionName;
            ApiOptions options = ApiOptionsSupport.Filter(input.apiOptions);
            var timeout = options.Timeout.Value;
            object results;

            // The client-access route is taken only when UseClientAccess contains "WriteTags",
            // matched ignoring case.
            if (options.UseClientAccess.Contains("WriteTags", StringComparison.OrdinalIgnoreCase))
            {
                // Wrapped as a delegate so Waiter can run it under the timeout.
                Func<object> task = () => WriteTags_ClientAccess(simulationName, tagCollectionName);
                results = await Waiter.ExecuteTask(task, timeout, null);
            }
            else
            {
                results = await WriteTags_DirectAccess(input);
            }

            return results;
        }
    }
}
