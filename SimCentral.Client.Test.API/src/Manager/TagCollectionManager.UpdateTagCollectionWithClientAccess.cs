/*
 * Updates a tag collection by reading simulation, tag collection, provider and server names from a
 * dynamic input, then sending the request either through a client-access path run under a timeout
 * or through a direct-access path.
 */
using Ixvoto.Utilities;
using SimCentral.Client.DataServices;
using SimCentral.Scripting.Interface;
using SimCentral.Client.Utilities;
using System;
using System.ComponentModel.Composition;
using System.Threading.Tasks;

namespace SimCentral.Client.Test.API.Manager
{
    /// <summary>The tag collection manager.</summary>
    public partial class TagCollectionManager : IHelper
    {
        #region Public Methods and Operators

        /// <summary>
        ///     The update tag collection.
        /// </summary>
        /// <param name="input">
        ///     The input.
        /// </param>
        /// <returns>
        ///     The result.
        /// </returns>
        public async Task<object> UpdateTagCollection(dynamic input)
        {
            // The casts to string take the names from the dynamic input before either path is
            // chosen.
            var simulationName = (string)input.simulationName;
            var tagCollectionName = (string)input.tagCollectionName;
            var providerName = (string)input.providerName;
            var serverName = (string)input.serverName;

            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            var timeout = (int)apiOptions.Timeout;

            // The client-access path is used only when UseClientAccess contains
            // "UpdateTagCollection", compared without regard to case.
            if (StringUtilities.Contains(apiOptions.UseClientAccess, "UpdateTagCollection", StringComparison.OrdinalIgnoreCase))
            {
                // The call runs through Waiter.ExecuteTask with the timeout taken from the
                // filtered API options.
                return await Waiter.ExecuteTask(() => this.UpdateTagCollection_ClientAccess(simulationName, tagCollectionName, providerName, serverName), timeout, null);
            }

            // Otherwise the direct-access path receives the whole dynamic input, not the extracted
            // names.
            return await this.UpdateTagCollection_DirectAccess(input);
        }

        #endregion
    }
}
