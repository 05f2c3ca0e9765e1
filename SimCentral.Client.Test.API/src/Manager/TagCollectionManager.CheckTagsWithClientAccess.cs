/*
 * Routes two tag-collection checks to one of two implementations per call. Each public method
 * reads its parameters from a dynamic input, filters the API options and takes an integer timeout
 * from them. If the UseClientAccess option names the method, the client-access variant runs
 * through Waiter.ExecuteTask with that timeout. Otherwise the unmodified input goes to the
 * direct-access variant.
 */
extern alias SimulationAPI;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.Utilities;
using Result = SimulationAPI::SimCentral.Scripting.TagCollections.Result;
using ResultExtended = SimulationAPI::SimCentral.Scripting.TagCollections.ResultExtended;
using ValueResult = SimulationAPI::SimCentral.Scripting.Tags.ValueResult;
using ValueResultExtended = SimulationAPI::SimCentral.Scripting.Tags.ValueResultExtended;
using SimCentral.Scripting.TagCollections;
using SimCentral.Scripting.Interface;
using SimCentral.Scripting.Tags;
using SimCentral.Client.DataServices;
using SimCentral.Client.DataServices.Interfaces;
using static SimCentral.Client.Test.API.Manager.HelperClass;
using System.Threading;
using SimCentral.Client.DataServices.Connection;

namespace SimCentral.Client.Test.API.Manager
{
    public partial class TagCollectionManager : IHelper
    {
        public async Task<dynamic> CheckAllTagCollections(dynamic input)
        {
            string simulationName = (string) input.simulationName;
            // Only the filtered options are used here; the direct path receives the raw input and
            // its unfiltered apiOptions.
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = (int)apiOptions.Timeout;

            // The test is case-insensitive, so "checkalltagcollections" in UseClientAccess selects
            // this branch too.
            if (StringUtilities.Contains(apiOptions.UseClientAccess, "CheckAllTagCollections", StringComparison.OrdinalIgnoreCase))
            {
                // The call is wrapped in a delegate so Waiter.ExecuteTask can bound it by the same
                // timeout that is also passed to the call itself.
                Func<Object> task = () => CheckAllTagCollections_ClientAccess(simulationName, timeout);
                return await Waiter.ExecuteTask(task, timeout);
            }
            return await CheckAllTagCollections_DirectAccess(input);
        }

        public async Task<dynamic> CheckTags(dynamic input)
        {
            string simulationName = (string) input.simulationName;
            string tagCollectionName = (string)input.tagCollectionName;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = (int)apiOptions.Timeout;

            // Same routing as CheckAllTagCollections, keyed on the "CheckTags" name.
            if (StringUtilities.Contains(apiOptions.UseClientAccess, "CheckTags", StringComparison.OrdinalIgnoreCase))
            {
                Func<Object> task = () => CheckTags_ClientAccess(simulationName, tagCollectionName, timeout);
                return await Waiter.ExecuteTask(task, timeout);
            }
            return await CheckTags_DirectAccess(input);
        }
    }
}
