using System;
using System.Collections.Concurrent;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V1a.Contracts;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V2.Contracts;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Properties;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V1a.Common
{
    /// <summary>
    /// The service side of the V1/V2 connections. Connect opens a connection under the id the
    /// consumer chose; a request is valid only on an open connection; Sign stamps a message with
    /// its connection and the next message number of that connection. Renew moves a connection to
    /// a new id and Disconnect closes it.
    /// </summary>
    public static class Connection
    {
        private static readonly ConcurrentDictionary<Guid, ConnectionState> Connections = new ConcurrentDictionary<Guid, ConnectionState>();

        private sealed class ConnectionState
        {
            public ulong NextMessageNumber = 1;

            public bool Authenticated;
        }

        public static ConnectResponse Connect(ConnectRequest request)
        {
            ArchestrAResult result = ArchestrAResult.Create();
            if (request == null || request.ConnectionId == Guid.Empty)
            {
                result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidRequest"));
                return new ConnectResponse(result, null, null, new Settings().DefaultConnectionLifetime);
            }

            Connections[request.ConnectionId] = new ConnectionState();
            var response = new ConnectResponse(result, new PublicKey { Data = NewPublicKey() }, null, new Settings().DefaultConnectionLifetime);
            Sign(response, request.ConnectionId);
            return response;
        }

        /// <summary>
        /// The service's half of the key exchange the consumer's connection waits for: the
        /// framework's Diffie-Hellman group raised to a new private key. The service encrypts
        /// nothing on these connections, so the shared key is not kept here.
        /// </summary>
        private static byte[] NewPublicKey()
        {
            var configuration = new V3.Common.ASBFrameworkCryptographicConfigurationRepository().Default;
            return V3.Common.Connection.CalculatePublicKey(V3.Common.Connection.GetPrivateKey(configuration.KeySize), configuration.Prime, configuration.Generator);
        }

        public static void AuthenticateMe(AuthenticateMeRequest request)
        {
            ConnectionState connection;
            if (IsValidRequest(request) && Connections.TryGetValue(request.ConnectionValidator.ConnectionId, out connection))
            {
                connection.Authenticated = true;
            }
        }

        public static RenewResponse Renew(RenewRequest request)
        {
            ArchestrAResult result = ArchestrAResult.Create();
            ConnectionState current;
            if (IsValidRequest(request) && request.NewConnectionId != Guid.Empty
                && Connections.TryRemove(request.ConnectionValidator.ConnectionId, out current))
            {
                Connections[request.NewConnectionId] = new ConnectionState { Authenticated = current.Authenticated };
                var response = new RenewResponse(result, request.NewConnectionId, new Settings().DefaultConnectionLifetime, null, null);
                Sign(response, request.NewConnectionId);
                return response;
            }

            result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidRequest"));
            return new RenewResponse(result, Guid.Empty, new Settings().DefaultConnectionLifetime, null, null);
        }

        public static void Disconnect(DisconnectRequest request)
        {
            ConnectionState removed;
            if (IsValidRequest(request))
            {
                Connections.TryRemove(request.ConnectionValidator.ConnectionId, out removed);
            }
        }

        /// <summary>
        /// A request is valid when it names an open connection.
        /// </summary>
        public static bool IsValidRequest(ConnectedRequest request)
        {
            return request != null && request.ConnectionValidator != null && Connections.ContainsKey(request.ConnectionValidator.ConnectionId);
        }

        /// <summary>
        /// Stamps the message with the connection and that connection's next message number. A
        /// message for a connection that is not open is left as it is.
        /// </summary>
        public static void Sign(ConnectedRequest message, Guid connectionId)
        {
            ConnectionState connection;
            if (message == null || !Connections.TryGetValue(connectionId, out connection))
            {
                return;
            }

            lock (connection)
            {
                message.ConnectionValidator = new ConnectionValidator { ConnectionId = connectionId, MessageNumber = connection.NextMessageNumber++ };
            }
        }
    }
}
