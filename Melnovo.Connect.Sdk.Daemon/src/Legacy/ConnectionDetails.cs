/*
 * Pairs a client ID and a connection ID with the user connection and token cache created for them.
 */
using Melnovo.Connect.Sdk.Authentication;

namespace Melnovo.Connect.Sdk.Daemon.Legacy
{
    public class ConnectionDetails
    {
        public string ClientId { get; set; }

        public string ConnectionId { get; set; }

        public IUserConnection Connection { get; set; }

        public ILegacyConnectionTokenCache TokenCache { get; set; }
    }
}
