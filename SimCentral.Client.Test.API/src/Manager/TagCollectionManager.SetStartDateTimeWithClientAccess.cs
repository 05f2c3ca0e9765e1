/*
 * Sets a tag collection's start date-time from a dynamic input, choosing between two calls by
 * whether the API options name this operation for client access.
 */
using System;
using System.Threading.Tasks;
using Ixvoto.Utilities;
using SimCentral.Scripting.Interface;

namespace SimCentral.Client.Test.API.Manager
{
    [ExportManager("TagCollection", "")]
    public partial class TagCollectionManager : IHelper
    {

        #region Manager Interface Implementation


        #region Get Methods


        private async Task<object> SetStartDateTime(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string tagCollectionName = (string)input.tagCollectionName;
            string startDateTime = (string)input.startDateTime;

            // The options go through ApiOptionsSupport.Filter before their Timeout is read.
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            var timeout = (int)apiOptions.Timeout;

            // A case-insensitive match on "SetStartDateTime" selects the first branch.
            if (StringUtilities.Contains(apiOptions.UseClientAccess, "SetStartDateTime", StringComparison.OrdinalIgnoreCase))
            {
                // The options' timeout goes to Waiter.ExecuteTask along with the three-string
                // call.
                var result = await Waiter.ExecuteTask(() => SetStartDateTime_DirectAccess(simulationName, tagCollectionName, startDateTime), timeout);
                return result;
            }
            else
            {
                // This branch passes the whole dynamic input, and the timeout is not used.
                var result = await SetStartDateTime_DirectAccess(input);
                return result;
            }
        }
        #endregion
        #endregion
    }
}
