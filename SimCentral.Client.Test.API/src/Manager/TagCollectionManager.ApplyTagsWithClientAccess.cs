/*
 * Applies tags for a tag collection by delegating to SetTags_DirectAccess, and wraps that call in
 * Waiter.ExecuteTask with the options' timeout when the filtered API options name ApplyTags in
 * UseClientAccess.
 */
using Ixvoto.Utilities;
using NextGenServices.Proxy.ISimSessionService;
using SimCentral.Client.DataServices;
using SimCentral.Client.IDataAndIBrowse.Wrapper;
using SimCentral.Client.Utilities;
using SimCentral.Scripting.Interface;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;

namespace SimCentral.Client.Test.API.Manager
{
    /// <summary>
    /// This manager is for APIs that relate to read/write tag collections
    /// </summary>
    public partial class TagCollectionManager : IHelper
    {
        /// <summary>
        /// Awaits SetTags_DirectAccess with the same dynamic input and returns its result
        /// unchanged; both branches of ApplyTags end here.
        /// </summary>
        protected async Task<object> ApplyTags_DirectAccess(dynamic input)
        {
            object callResult = await this.SetTags_DirectAccess(input);
            return callResult;
        }

        protected async Task<object> ApplyTags(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string tagCollectionName = (string)input.tagCollectionName;
            // input.apiOptions goes through ApiOptionsSupport.Filter before any of its settings
            // are read.
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);

            int topInSeconds = (int)apiOptions.Timeout;
            // The match ignores case, so "applytags" also selects the Waiter path; otherwise the
            // call below runs with no timeout.
            if (apiOptions.UseClientAccess.Contains("ApplyTags", StringComparison.OrdinalIgnoreCase) == true)
            {
                var result = await Waiter.ExecuteTask<object>(() =>
                {
                    return this.ApplyTags_DirectAccess(input);
                }, topInSeconds);
                return result;
            }

            object callResult = await this.ApplyTags_DirectAccess(input);
            return callResult;
        }
    }
}
