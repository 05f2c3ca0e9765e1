using System;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.Utilities;
using SimCentral.Scripting.Interface;
using System.Threading;

namespace SimCentral.Client.Test.API.Manager
{
    [ExportManager("TagCollection", "")]
    public partial class TagCollectionManager: IHelper
    {
        /// <summary>
        /// Applies tag mapping data to a named tag collection. Unless UseClientAccess lists
        /// "SetBadQualityOptions", the whole input goes to the direct-access path and the timeout
        /// is not applied there.
        /// </summary>
        public async Task<object> DoTagMapping(dynamic input)
        {
            /* Boilerplate for all functions. */
            string simulationName = (string)input.simulationName;
            string tagCollectionName = (string)input.tagCollectionName;
            string tagMappingData = (string)input.tagMappingData;
            // The Timeout and UseClientAccess values below come from the filtered options, not
            // from input.apiOptions itself.
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);           
            int Timeout = (int)apiOptions.Timeout;

            /* Unless "SetBadQualityOptions" is listed in UseClientAccess, the call goes
            through Node.js direct access (process.env). Because C# managed code has to run on
            a separate thread to handle asynchronous calls, System.Enivronment returns 
            empty strings. In browser mode, for other host systems, UseClientAccess is 
            always set true. */

            if (!StringUtilities.Contains(apiOptions.UseClientAccess, "SetBadQualityOptions", StringComparison.OrdinalIgnoreCase))
                return await SetBadQualityOptions_DirectAccess(input);

            // The implementation gets only the three extracted strings, and the Waiter runs it
            // under the caller's Timeout.
            return await Waiter.ExecuteTask(() => DoTagMapping_Impl(simulationName, tagCollectionName, tagMappingData), Timeout);
        }
    }
}
