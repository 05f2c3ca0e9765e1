/*
 * Updates a simulation tag collection's last good values, sending the dynamic input down a
 * direct-access path or a client-access path bounded by the configured timeout.
 */
using System;
using System.ComponentModel.Composition;
using System.Runtime.ExceptionServices;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixvoto.Utilities;
using SimCentral.Scripting.Interface;

namespace SimCentral.Client.Test.API.Manager
{
    public partial class TagCollectionManager : IHelper
    {
        public async Task<object> UpdateLastGoodValuesAsync(
            dynamic input)
        {
            // Get automation interface parameters
            string simulationName = (string)input.simulationName;
            string tagCollectionName = (string)input.tagCollectionName;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);

            int timeout = apiOptions.Timeout.Value;
            // The client path runs only when UseClientAccess names this operation, ignoring case;
            // otherwise the untouched input goes to the direct path.
            if (!apiOptions.UseClientAccess.Contains("UpdateLastGoodValues", StringComparison.OrdinalIgnoreCase))
            {
                object ret = await UpdateLastGoodValues_DirectAccess(input);
                return ret;
            }

            // The timeout is read before branching but only used here.
            return await Waiter.ExecuteTask(() => UpdateLastGoodValues(simulationName, tagCollectionName), timeout);
        }
    }
}
