using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Numerics;
using System.Security.Cryptography;
using SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data;
using SimCentral.Server.IConfig.NuGet.ASB.SOAP.Common;
using SimCentral.Server.IConfig.NuGet.ASB.SOAP.Common.Constants;

namespace SimCentral.Server.IConfig.NuGet.ASB.Services.Base.V3.Common
{
    /// <summary>
    /// The service side of the IConfig connections. Connect opens a connection under the id the
    /// consumer chose and answers with the service's Diffie-Hellman public key; a request is valid
    /// only on an open connection; Sign stamps a message with its connection and the next message
    /// number of that connection. Renew moves a connection to a new id and Disconnect closes it.
    /// </summary>
    public static class SystemAuthentication
    {
        private sealed class ConnectionState
        {
            public ulong NextMessageNumber = 1;

            public bool Authenticated;

            public byte[] LocalPublicKey;
        }

        private static readonly ConcurrentDictionary<Guid, ConnectionState> Connections = new ConcurrentDictionary<Guid, ConnectionState>();

        private static readonly RandomNumberGenerator Random = RandomNumberGenerator.Create();

        public static ConnectResponse Connect(ConnectRequest request)
        {
            ArchestrAResult result = ArchestrAResult.Create();
            if (request == null || request.ConnectionId == Guid.Empty || request.ConsumerPublicKey == null)
            {
                result.AddErrorMessage(SOAP.Common.Properties.Resources.ResourceManager.GetString("InvalidRequest"));
                return new ConnectResponse(result, null, null, ApplicationSettings.DefaultConnectionLifetime);
            }

            var connection = new ConnectionState { LocalPublicKey = CreatePublicKey(request.CryptographicConfiguration) };
            Connections[request.ConnectionId] = connection;
            var response = new ConnectResponse(result, new PublicKey { Data = connection.LocalPublicKey }, null, ApplicationSettings.DefaultConnectionLifetime);
            Sign(response, request.ConnectionId);
            return response;
        }

        public static AuthenticateMeResponse AuthenticateMe(AuthenticateMeRequest request)
        {
            ArchestrAResult result = ArchestrAResult.Create();
            var response = new AuthenticateMeResponse(result);
            ConnectionState connection;
            if (IsValidRequest(request) && Connections.TryGetValue(request.MessageInformation.ConnectionId, out connection))
            {
                connection.Authenticated = true;
                Sign(response, request.MessageInformation.ConnectionId);
            }
            else
            {
                result.AddErrorMessage(SOAP.Common.Properties.Resources.ResourceManager.GetString("InvalidRequest"));
            }

            return response;
        }

        public static RenewResponse Renew(RenewRequest request)
        {
            ArchestrAResult result = ArchestrAResult.Create();
            ConnectionState current;
            if (IsValidRequest(request) && request.NewConnectionId != Guid.Empty
                && Connections.TryRemove(request.MessageInformation.ConnectionId, out current))
            {
                var renewed = new ConnectionState { Authenticated = current.Authenticated, LocalPublicKey = CreatePublicKey(request.CryptographicConfiguration) };
                Connections[request.NewConnectionId] = renewed;
                var response = new RenewResponse(result, request.NewConnectionId, ApplicationSettings.DefaultConnectionLifetime, new PublicKey { Data = renewed.LocalPublicKey }, null);
                Sign(response, request.NewConnectionId);
                return response;
            }

            result.AddErrorMessage(SOAP.Common.Properties.Resources.ResourceManager.GetString("InvalidRequest"));
            return new RenewResponse(result, Guid.Empty, ApplicationSettings.DefaultConnectionLifetime, null, null);
        }

        public static void Disconnect(DisconnectRequest request)
        {
            ConnectionState removed;
            if (IsValidRequest(request))
            {
                Connections.TryRemove(request.MessageInformation.ConnectionId, out removed);
            }
        }

        /// <summary>
        /// A request is valid when it names an open connection.
        /// </summary>
        public static bool IsValidRequest(ConnectedRequest request)
        {
            return request != null && request.MessageInformation != null && Connections.ContainsKey(request.MessageInformation.ConnectionId);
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
                message.MessageInformation = new MessageInformation
                {
                    ConnectionId = connectionId,
                    MessageNumber = connection.NextMessageNumber++,
                    SecurityToken = message.MessageInformation?.SecurityToken ?? string.Empty
                };
                message.MessageSignature = new MessageSignature();
            }
        }

        /// <summary>
        /// g^x mod p for a random private x, with the group of the configuration or, without one,
        /// the 2048-bit MODP group 14.
        /// </summary>
        private static byte[] CreatePublicKey(CryptographicConfiguration configuration)
        {
            BigInteger prime = configuration?.Prime != null ? new BigInteger(configuration.Prime) : BigInteger.Parse("0" + RFC5114.IKE_2048_Bit_MODP_Group_14_Prime, NumberStyles.HexNumber);
            BigInteger generator = configuration?.Generator != null ? new BigInteger(configuration.Generator) : BigInteger.Parse(RFC5114.IKE_2048_Bit_MODP_Group_14_Generator, NumberStyles.HexNumber);
            byte[] privateKey = new byte[configuration != null && configuration.KeySize > 0 ? configuration.KeySize : 32];
            Random.GetBytes(privateKey);
            return BigInteger.ModPow(generator, BigInteger.Abs(new BigInteger(privateKey)), prime).ToByteArray();
        }
    }
}
