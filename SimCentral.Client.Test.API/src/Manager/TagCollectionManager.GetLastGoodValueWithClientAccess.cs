/*
 * Routes a last-good-value request for a tag collection down one of two paths, chosen by the
 * request's API options. If the options ask for client access to GetLastGoodValue, the
 * client-access call runs through Waiter with the options' timeout. Otherwise the whole input goes
 * to the direct-access call.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SimCentral.Scripting.Interface;
using SimCentral.Scripting.Interface.DataModel;
using SimCentral.Client.DataModel;
using SimCentral.Client.DataModel.Wrapper;
using SimCentral.Client.DataConnector.Wrapper;
using SimCentral.Scripting.Interface.Utilities;
using Ixvoto.Utilities;

namespace SimCentral.Client.Test.API.Manager
{
    #region ********************* Tag Collection ********************* 
    [ExportManager("TagCollection", "")]
    public partial class TagCollectionManager : IHelper
    {
        public async Task<object> Execute(dynamic input)
        {
            // The lambda below captures these locals, while the direct path reads the input
            // itself.
            string simulationName = input.simulationName;
            string tagCollectionName = input.tagCollectionName;
            dynamic tagNamesStr = input.tagNames;

            SimCentral.Scripting.Interface.ApiOptions apiOptions = SimCentral.Scripting.Interface.ApiOptionsSupport.Filter(input.apiOptions);
            // The timeout is used only on the client-access path.
            int timeoutInMcsec = (int)apiOptions.Timeout;

            dynamic results;
            // "GetLastGoodValue" is matched against UseClientAccess ignoring case.
            if (StringUtilities.Contains(apiOptions.UseClientAccess, "GetLastGoodValue", StringComparison.OrdinalIgnoreCase))
            {
                Func<object> replacementLogic = () =>
                {
                    return GetLastGoodValue_ClientAccess(simulationName, tagCollectionName, tagNamesStr);
                };
                // The delegate and the timeout are passed to Waiter.ExecuteTask, and its awaited
                // result is what Execute returns.
                results = await Waiter.ExecuteTask(replacementLogic, timeoutInMcsec, null);
            }
            else
            {
                results = await GetLastGoodValue_DirectAccess(input);
            }
            return results;
        }
    }
    #endregion
}
