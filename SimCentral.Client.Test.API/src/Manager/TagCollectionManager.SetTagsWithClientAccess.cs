/*
 * Sets tag values for a tag collection by routing each request through SetTags_DirectAccess,
 * either awaited directly or wrapped for Waiter.ExecuteTask when the filtered API options name
 * "SetTags" under UseClientAccess.
 */
namespace SimCentral.Client.Test.API.Manager
{
    using Ixvoto.Utilities;
    using SimCentral.Scripting.Interface;
    using SimCentral.Sim.DataConnector.Nuget.Wrapper;
    using System;
    using System.Collections.Concurrent;
    using System.ComponentModel.Composition;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Runtime.ExceptionServices;
    using System.Runtime.Serialization.Json;
    using System.Threading.Tasks;

  /// <summary>
    /// Automation Helper for TagCollection.
    /// </summary>
    [ExportManager("TagCollection")]
    public partial class TagCollectionManager : IHelper
    {
        /// <summary>
        /// Change/Set the value for the Tags
        /// </summary>
        /// <param name="input">Object contains input values for setting the tags.</param>
        /// <returns>Object</returns>
        public async Task<object> SetTags(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string tagCollectionName = (string)input.tagCollectionName;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);

            // Read after ApiOptionsSupport.Filter, and used only on the client-access path.
            int timeOut = (int)apiOptions.Timeout;

            // The match uses OrdinalIgnoreCase, so "settags" selects this path too.
            if (StringUtilities.Contains(apiOptions.UseClientAccess, "SetTags", StringComparison.OrdinalIgnoreCase))
            {
                // Blocks on the async call so it fits a synchronous Func<object>; GetResult
                // rethrows the original exception rather than an AggregateException.
                Func<object> func = () => this.SetTags_DirectAccess(input).GetAwaiter().GetResult();

                return await Waiter.ExecuteTask(func, timeOut: timeOut);
            }

            // The default path awaits the same method without the Waiter wrapper or timeout.
            return await SetTags_DirectAccess(input);
        }
    }
}
