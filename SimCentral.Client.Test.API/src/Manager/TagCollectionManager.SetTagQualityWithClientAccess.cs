using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixvoto.Utilities;
using NextGenServices.Proxy.ISimSessionService;
using SimCentral.Scripting.Interface;

namespace SimCentral.Client.Test.API.Manager
{
/// <summary>
/// Tag collection manager
/// </summary>
    [ExportManager("TagCollection", "")]
    public partial class TagCollectionManager : IHelper
    {
        /// <summary>
        /// Sets the tag quality
        /// </summary>
        /// <param name="input">Input object parameters</param>
        /// <returns>Task related to operation</returns>
        public async Task<dynamic> SetTagQuality(dynamic input)
        {
            // Retrieve simulation name and tag collection name if any
            string simulationName = (string)input.simulationName;
            string tagCollectionName = (string)input.tagCollectionName;

            ApiOptions options = ApiOptionsSupport.Filter(input.apiOptions);
            // The timeout is read before the branch, so it must be set even when the request runs
            // directly and never uses it.
            int timeout = options.Timeout.Value;

            // Access client with timeout if requested
            if (options.UseClientAccess.Contains("SetTagQuality", StringComparison.OrdinalIgnoreCase))
            {
                // The call is wrapped in a lambda so it runs only when Waiter executes it, letting
                // the timeout apply to the whole operation rather than to an already started call.
                Func<dynamic> operation = () => SetTagQuality_DirectAccess(input).GetAwaiter().GetResult();
                return await Waiter.ExecuteTask(operation, timeout, null);
            }

            // Access directly
            return await SetTagQuality_DirectAccess(input);
        }
    }
}
