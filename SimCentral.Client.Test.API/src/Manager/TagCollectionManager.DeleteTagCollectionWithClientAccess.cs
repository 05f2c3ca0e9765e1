/*
 * Deletes a named tag collection from a named simulation by one of two routes chosen from the
 * filtered API options: a client-access call run through the waiter under the options' timeout, or
 * a direct-access path.
 */
using Ixvoto.Utilities;
using System;
using System.Linq;
using System.Threading.Tasks;
using SimCentral.Client.Utilities;
using SimCentral.Scripting.Interface;
using Newtonsoft.Json.Linq;
using System.ComponentModel.Composition;

namespace SimCentral.Client.Test.API.Manager
{
    [ExportManager("TagCollection", "")]
    public partial class TagCollectionManager : IHelper
    {
        /// <summary>
        /// Perform activity based on task type
        /// </summary>
        /// <param name="input">task details</param>      
        public async Task<object> Perform(dynamic input)
        {
            #region GetModelObjects

            string simulationName = input.simulationName;

            string tagCollectionName = input.tagCollectionName;

            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);

            #endregion

            int timeout = apiOptions.Timeout.Value;

            // The client-access route is taken when UseClientAccess contains "DeleteTagCollection"
            // in any letter case.
            if (StringUtilities.Contains(apiOptions.UseClientAccess, "DeleteTagCollection", StringComparison.OrdinalIgnoreCase))
            {
                // The call is wrapped in a delegate so the waiter can run it with the timeout.
                Func<object> theTaskMethod = () => DeleteTagCollection(simulationName, tagCollectionName);
                return await Waiter.ExecuteTask(theTaskMethod, timeout, null);
            }
            else
            {
                // This route receives the whole raw input and does not use the timeout read above.
                return await DeleteTagCollection_DirectAccess(input);
            }
        }
    }
}
