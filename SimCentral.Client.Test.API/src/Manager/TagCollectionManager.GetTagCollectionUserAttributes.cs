/*
 * Passes the dynamic input to GetTimeSpan_DirectAccess and returns its result, either awaited
 * directly or, when the API options ask for client access to GetTimeSpan, run through
 * Waiter.ExecuteTask with the options' timeout.
 */
using System;
using Ixvoto.Utilities;
using SimCentral.Client.Utilities.Interface;
using SimCentral.Client.IDataAndIBrowse.NuGet;
using SimCentral.Scripting.Interface;
using System.Threading.Tasks;
namespace SimCentral.Client.Test.API.Manager
{
    public partial class TagCollectionManager: IHelper
    {
        public async Task<object> GetTagCollectionUserAttributes(dynamic input)
        {
            string simulationName = input.simulationName;
            string tagCollectionName = input.tagCollectionName;

            // Get APIOptions
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = apiOptions.Timeout.Value;

            // The check ignores case, so a UseClientAccess value written as "gettimespan" also
            // takes the Waiter branch.
            if (apiOptions.UseClientAccess.Contains("GetTimeSpan", StringComparison.OrdinalIgnoreCase))
            {
                // The timeout read above and a null third argument go to Waiter.ExecuteTask, which
                // gets a synchronous delegate.
                object result = await Waiter.ExecuteTask(() =>
                {
                    // Call method directly
                    return this.GetTimeSpan_DirectAccess(input).GetAwaiter().GetResult();
                }, timeout, null);
                return result;
            }
            else
            {
                // Use GetTimeSpan_DirectAccess API
                return await this.GetTimeSpan_DirectAccess(input);
            }
        }
    }
}
