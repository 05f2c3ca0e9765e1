using Ixvoto.Scripting.TagCollectionInteractive;
using Ixvoto.Scripting.TagSupportInteractive;
using SimCentral.Scripting.Interactive;
using SimCentral.Scripting.Interactive.ApiControl;
using System;
using System.Dynamic;
using System.Linq.Dynamic;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SimCentral.Scripting.Interface;
using Ixvoto.Utilities;
using SimCentral.Client.DataConnector.Client.Rest.Model;
using System.Diagnostics.CodeAnalysis;
using TagsCollection = System.Collections.Generic.SortedDictionary<string, object>;

namespace SimCentral.Client.Test.API.Manager
{
    /// <summary>
    /// TagCollectionManager class handles a <c>new TagCollection</c> statement entered into the console.
    /// </summary>
    [ExportManager("TagCollection", "")]
    public partial class TagCollectionManager : IHelper
    {

        /// <summary>
        /// Previews the tags of a tag collection in a simulation.
        /// </summary>
        /// <param name="input"> The dynamic object that holds the simulation name, the tag collection name and the API options.</param>
        /// <returns>Returns the result of the preview.</returns>
        async Task<object> PreviewTags(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string tagCollectionName = (string)input.tagCollectionName;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            // The timeout is read before the branch, so it is read even when the standard call
            // below ignores it.
            int timeout = apiOptions.Timeout.Value;

            // Only when the filtered options name PreviewTags, compared without regard to case,
            // does the preview run through direct client access under a time limit.
            if (apiOptions.UseClientAccess.Contains("PreviewTags", StringComparison.OrdinalIgnoreCase))
            {
                // The lambda captures the two names as plain strings extracted above, rather than
                // the dynamic input.
                Func<object> func = () =>
                {
                    return PreviewTags_DirectAccess(simulationName, tagCollectionName);
                };
                // Waiter bounds the wait by the timeout from the filtered options.
                return await Waiter.ExecuteTask(func, timeout);
            }

            // Otherwise the standard call is awaited with the whole dynamic input and no time
            // limit.
            return await PreviewTags_DirectAccess(input);
        }
        async Task<object> ReadTags(dynamic input)
        {
            return await ReadTags_DirectAccess(input);
        }
    }
}
