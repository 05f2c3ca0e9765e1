/*
 * Each public method reads names from a dynamic input, filters its apiOptions, and takes the WCF
 * path under Waiter.ExecuteTask when UseClientAccess names the method (ignoring case), or else
 * hands the input to the direct-access path.
 */
using Ixvoto.Utilities;
using SimCentral.Client.Utilities.Helper;
using SimCentral.Scripting.Interface;
using System;
using System.Dynamic;
using System.Threading;
using System.Threading.Tasks;
using ControlSolution = SimCentral.Client.Test.API.Interfaces.ControlSolutionDataService.Proxy;
using ISimDataHandler = SimCentral.Client.Test.API.Interfaces.DataService.ISimCentralDataHandler;

namespace SimCentral.Client.Test.API.Manager
{
    [ExportManager("TagCollection", "")]
    public partial class TagCollectionManager : IHelper
    {
        public async Task<object> GetTagCollection(dynamic input)
        {
            string simulationName = input.simulationName;
            string tagCollectionName = input.tagCollectionName;

            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);

            // The timeout is read before the branch but is used only on the client-access path.
            int timeout = apiOptions.Timeout.Value;

            // Because nameof supplies the match text, renaming this method changes the entry that
            // callers must put in UseClientAccess.
            if (StringUtilities.Contains(apiOptions.UseClientAccess, nameof(GetTagCollection), StringComparison.OrdinalIgnoreCase))
            {
                return await Waiter.ExecuteTask(() => GetTagCollection_WCF(simulationName, tagCollectionName), timeout);
            }

            // The raw input is passed on, so the direct-access path reads its own fields and
            // options.
            return await GetTagCollection_DirectAccess(input);
        }

        public async Task<object> GetTagCollections(dynamic input)
        {
            string simulationName = input.simulationName;

            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);

            int timeout = apiOptions.Timeout.Value;

            // The name matched here is distinct from GetTagCollection, so each method is switched
            // on its own.
            if (StringUtilities.Contains(apiOptions.UseClientAccess, nameof(GetTagCollections), StringComparison.OrdinalIgnoreCase))
            {
                return await Waiter.ExecuteTask(() => GetTagCollections_WCF(simulationName), timeout);
            }

            return await GetTagCollections_DirectAccess(input);
        }
    }
}
