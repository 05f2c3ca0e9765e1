/*
 * Sets whether a simulation's named tag collection inserts the current date and time. Each call
 * picks one of two paths from its API options: a timed assignment through the client object model,
 * or the direct-access variant.
 */
using System;
using System.ComponentModel.Composition;
using System.Threading;

using Ixvoto.Utilities; using System.Threading.Tasks;

using SimCentral.Client.Test.Utility;
using SimCentral.Scripting.Interface;

namespace SimCentral.Client.Test.API.Manager {
    [ExportManager("TagCollection", "")]
    public partial class TagCollectionManager : IHelper {
        public async Task<object> SetInsertCurrentDateTime(dynamic input) {
            string simulationName = (string)input.simulationName;
            string tagCollectionName = (string)input.tagCollectionName;
            bool insertCurrentDateTime = (bool)input.insertCurrentDateTime;
    
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeOut = apiOptions.Timeout.Value;
            
            // Client access is chosen only when UseClientAccess names this method, compared
            // case-insensitively; otherwise the original input, not the filtered options, goes to
            // the direct-access path.
            if (StringUtilities.Contains(apiOptions.UseClientAccess, "SetInsertCurrentDateTime", StringComparison.OrdinalIgnoreCase)) {
                // The timeout read above applies only on this path.
                return await Waiter.ExecuteTask(() => GetSimulationElement(simulationName).TagCollections[tagCollectionName].InsertCurrentDateTime = insertCurrentDateTime, timeOut, null);
            } else {
                return await SetInsertCurrentDateTime_DirectAccess(input);
            }
        }
    }
}
