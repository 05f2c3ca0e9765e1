/*
 * Hands out legacy user connections, building one the first time a client ID and connection ID
 * pair is asked for and caching it in a list. Each new connection gets its own
 * LegacyConnectionTokenCache and login options built from the client details. Later calls with the
 * same pair return the cached entry unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Melnovo.Connect.Sdk.Authentication;
using Melnovo.Connect.Sdk.Authentication.Legacy;
using Melnovo.Connect.Sdk.Daemon.Factories;
using Melnovo.Connect.Sdk.Winforms.Edge;

namespace Melnovo.Connect.Sdk.Daemon.Legacy
{
    public class ConnectionHandler : IConnectionHandler
    {
        private readonly IConnectionFactory _connectionFactory;

        /// <summary>
        /// Entries are only added, never removed here. Lookups match on both ClientId and
        /// ConnectionId.
        /// </summary>
        public List<ConnectionDetails> ConnectionCacheDetails { get; }

        public ConnectionHandler(IConnectionFactory connectionFactory)
        {
            _connectionFactory = connectionFactory;
            ConnectionCacheDetails = new List<ConnectionDetails>();
        }

        public async Task<ConnectionDetails> GetConnectionDetails(ApplicationUsageType applicationUsageType, ClientDetails clientDetails, string connectionId, string authority)
        {
            // A hit skips the factory entirely, even if applicationUsageType or authority differ
            // from the first call.
            var cachedDetails = ConnectionCacheDetails.SingleOrDefault(con =>
                con.ClientId == clientDetails.ClientId && con.ConnectionId == connectionId);
            if (cachedDetails != null)
            {
                return cachedDetails;
            }

            // This cache is passed to the factory and also kept in the details, so callers reach
            // the same cache the connection uses.
            var connectionTokenCache = new LegacyConnectionTokenCache();
            var connection = await _connectionFactory.CreateAsync(CreateDialogOptions(clientDetails, authority), connectionTokenCache, applicationUsageType);

            var details = new ConnectionDetails
            {
                ClientId = clientDetails.ClientId,
                ConnectionId = connectionId,
                Connection = connection,
                TokenCache = connectionTokenCache
            };

            // The entry is added only after CreateAsync finishes, so a failing factory call leaves
            // nothing cached.
            ConnectionCacheDetails.Add(details);

            return details;
        }

        /// <summary>
        /// The authority comes from the caller, not from clientDetails. AutomateFromEnvironment
        /// runs last, after every field is set.
        /// </summary>
        private static LoginDialogOptions CreateDialogOptions(ClientDetails clientDetails, string authority)
        {
            var options = new LoginDialogOptions
            {
                ClientId = clientDetails.ClientId,
                ClientSecret = clientDetails.ClientSecret,
                Scopes = clientDetails.Scopes,
                Authority = authority,
                RedirectUri = clientDetails.RedirectUri,
                AllowSingleSignOnUsingOSPrimaryAccount = clientDetails.AllowSingleSignOnUsingOSPrimaryAccount,
                UseDispatcher = true,
            };
            options.AutomateFromEnvironment();
            return options;
        }
    }
}
