/*
 * Creates a tag collection through one of two paths, chosen by whether the filtered API options
 * list this operation under UseClientAccess.
 */
using SimCentral.Client.Utility;
using SimCentral.Scripting.Interface;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace SimCentral.Client.Test.API.Manager
{
    [ExportManager("TagCollection", "")]
    public partial class TagCollectionManager : IHelper
    {
        public async Task<object> CreateTagCollection(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string tagCollectionName = (string)input.tagCollectionName;
            string tagCollectionDescription = (string)input.tagCollectionDescription;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = apiOptions.Timeout.Value;

            // The match ignores case, so any casing of the operation name selects the
            // client-access path.
            if (Ixvoto.Utilities.StringUtilities.Contains(apiOptions.UseClientAccess, "CreateTagCollection", StringComparison.OrdinalIgnoreCase))
            {
                return await Waiter.ExecuteTask(() => CreateTagCollection_ClientAccess(simulationName, tagCollectionName, tagCollectionDescription), timeout, null);
            }
            else
            {
                // The direct path gets the raw input rather than the extracted fields, and is
                // awaited without the Waiter timeout.
                return await CreateTagCollection_DirectAccess(input);
            }
        }
    }
}
