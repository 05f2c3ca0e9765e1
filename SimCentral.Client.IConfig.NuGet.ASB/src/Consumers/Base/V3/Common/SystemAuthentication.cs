/*
 * Runs the consumer half of a Diffie-Hellman exchange with a service and keeps each connection's
 * state in ConnectionDataRepository. NewConnection draws a random private exponent, derives the
 * local public key and stores the connection before any request is sent. Accept then combines the
 * service's public key with that exponent into the shared ConnectionKey, or removes the connection
 * when the answer is unusable. Later requests carry AuthenticationData, which is data encrypted
 * under that key, and Sign numbers them from a per-connection counter. As a result, Renew,
 * Disconnect, Sign and Encypher only act on connections still held in the repository.
 */
namespace SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Common
{
    using System;
    using System.Numerics;
    using System.Security.Cryptography;
    using System.Xml;
    using Contracts;
    using SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data;
    using SimCentral.Client.IConfig.NuGet.ASB.Common.Extensions;
    using SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common;
    using SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Configuration;
    using SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Extensions;

    /// <summary>
    /// The consumer side of the V3 connections. Connect sends a Diffie-Hellman public key, keeps
    /// the key it shares with the service once the service has answered with its own, and
    /// authenticates the consumer; the connection is kept in ConnectionDataRepository with the
    /// trust reached (partial after the connect, full after the authentication). Sign stamps a
    /// request with the connection and the number of the message; a response is valid when it
    /// reports success and is stamped for a kept connection.
    /// </summary>
    public static class SystemAuthentication
    {
        /// <summary>
        /// One generator is shared by all calls and used only to draw private-key bytes in
        /// NewConnection.
        /// </summary>
        private static readonly RandomNumberGenerator Random = RandomNumberGenerator.Create();

        /// <summary>
        /// Sets connectionId to the new id once the key exchange is accepted, before authentication
        /// runs, so a failed AuthenticateMe still returns that id with the connection left at
        /// partial trust.
        /// </summary>
        public static void Connect<TContract>(TContract implementation, string solutionName, string securityToken, CryptographicConfig configuration, out Guid connectionId)
            where TContract : class, IArchestrAService
        {
            if (implementation == null)
            {
                throw new ArgumentNullException("implementation");
            }

            ConnectionData connection = NewConnection(configuration);
            // The out parameter starts as Guid.Empty so that a refused or unreadable answer
            // returns Guid.Empty.
            connectionId = Guid.Empty;
            var request = new ConnectRequest(connection.Id, solutionName, securityToken, new PublicKey { Data = connection.LocalPublicKey }, new CryptographicConfiguration().FromConfig(configuration));
            ConnectResponse response = implementation.Connect(request);
            if (!Accept(connection, response, response == null ? null : response.ServicePublicKey, response == null ? null : response.ConnectionLifetime, configuration))
            {
                return;
            }

            connectionId = connection.Id;
            // The consumer proves it holds the shared key by sending its own public key encrypted
            // under it; Sign can find the connection because Accept has kept it.
            var authenticateMe = new AuthenticateMeRequest(AuthenticationData(connection, connection.LocalPublicKey, configuration));
            Sign(authenticateMe, connection.Id);
            if (IsValidResponse(implementation.AuthenticateMe(authenticateMe)))
            {
                // Full trust is set only when AuthenticateMe answers with success; otherwise the
                // trust stays Partial from Accept.
                connection.Trust = ProxyTrustLevel.Full;
                ConnectionDataRepository.Update(connection);
            }
        }

        /// <summary>
        /// Moves the connection to a new id and key pair; returns the new id, or Guid.Empty when
        /// the service refuses. The current connection is given up either way.
        /// </summary>
        public static Guid Renew<TContract>(TContract implementation, CryptographicConfig configuration, Guid currentConnectionId)
            where TContract : class, IArchestrAService
        {
            ConnectionData current = ConnectionDataRepository.GetSpecific(currentConnectionId);
            if (implementation == null || current == null)
            {
                return Guid.Empty;
            }

            ConnectionData renewed = NewConnection(configuration);
            // The current id, encrypted with the current key, shows the caller owns the old
            // connection, while the fresh pair supplies the new public key.
            var request = new RenewRequest(AuthenticationData(current, currentConnectionId.ToByteArray(), configuration), renewed.Id, new PublicKey { Data = renewed.LocalPublicKey }, new CryptographicConfiguration().FromConfig(configuration));
            // The request is numbered from the current connection's counter, not the renewed
            // one's.
            Sign(request, currentConnectionId);
            RenewResponse response = implementation.Renew(request);
            // Removal happens before the answer is checked, and Accept removes the renewed
            // connection on failure, so a refusal leaves neither connection in the repository.
            ConnectionDataRepository.Remove(currentConnectionId);
            if (!Accept(renewed, response, response == null ? null : response.NewServicePublicKey, response == null ? null : response.NewConnectionLifetime, configuration))
            {
                return Guid.Empty;
            }

            // The earned trust carries over instead of the Partial level that Accept sets.
            renewed.Trust = current.Trust;
            ConnectionDataRepository.Update(renewed);
            return renewed.Id;
        }

        /// <summary>
        /// Does nothing when the connection is not kept or no implementation is given.
        /// </summary>
        public static void Disconnect<TContract>(TContract implementation, Guid connectionId)
            where TContract : class, IArchestrAService
        {
            ConnectionData connection = ConnectionDataRepository.GetSpecific(connectionId);
            if (implementation == null || connection == null)
            {
                return;
            }

            // The configuration is found by the name stored when the connection was created.
            CryptographicConfig configuration = CryptographicConfigRepository.GetSpecific(connection.CryptographicConfigurationName);
            var request = new DisconnectRequest(AuthenticationData(connection, connectionId.ToByteArray(), configuration));
            Sign(request, connectionId);
            // The local state is dropped before the service is called, so it is gone even if that
            // call throws.
            ConnectionDataRepository.Remove(connectionId);
            implementation.Disconnect(request);
        }

        /// <summary>
        /// The data encrypted with the key of the connection, or null when the connection is not kept.
        /// </summary>
        public static byte[] Encypher(byte[] clearData, Guid connectionId, out byte[] initializationVector)
        {
            initializationVector = null;
            ConnectionData connection = ConnectionDataRepository.GetSpecific(connectionId);
            if (connection == null || connection.ConnectionKey == null)
            {
                return null;
            }

            CryptographicConfig configuration = CryptographicConfigRepository.GetSpecific(connection.CryptographicConfigurationName);
            return clearData.Encypher(connection.ConnectionKey, out initializationVector, configuration.SymmetricEncryptionAlgorithm);
        }

        /// <summary>
        /// Skips a null request or an unknown connection and leaves that request unstamped.
        /// </summary>
        public static void Sign(ConnectedRequest request, Guid connectionId)
        {
            ConnectionData connection = ConnectionDataRepository.GetSpecific(connectionId);
            if (request == null || connection == null)
            {
                return;
            }

            // The lock makes the increment and the read one step, so two threads signing on one
            // connection get distinct numbers, for example 5 and 6 after 4.
            lock (connection)
            {
                request.MessageInformation = new MessageInformation { ConnectionId = connectionId, MessageNumber = ++connection.MessageNumber };
            }

            // Writes the raised counter back to the repository.
            ConnectionDataRepository.Update(connection);
        }

        public static bool IsValidResponse(ConnectedResponse response)
        {
            // Checks only that the connection named in the response is still kept, not that it is
            // the one the request used.
            return response != null && response.Result != null && response.Result.Success && response.MessageInformation != null
                && ConnectionDataRepository.GetSpecific(response.MessageInformation.ConnectionId) != null;
        }

        private static ConnectionData NewConnection(CryptographicConfig configuration)
        {
            // KeySize gives the private key length in bytes; a zero or negative size falls back to
            // 32 bytes, which is 256 bits.
            var bytes = new byte[configuration.KeySize > 0 ? configuration.KeySize : 32];
            // Fills the buffer with random bytes from the shared generator.
            Random.GetBytes(bytes);
            var connection = new ConnectionData
            {
                Id = Guid.NewGuid(),
                Trust = ProxyTrustLevel.None,
                TimeCreated = DateTime.Now,
                ConnectionLifetimeTimeSpan = ApplicationSettings.DefaultConnectionLifetime,
                CryptographicConfigurationName = configuration.Name,
                PrivateKey = BigInteger.Abs(new BigInteger(bytes)).ToByteArray(),
            };
            // BigInteger reads byte arrays as signed little-endian, which is why Abs keeps the
            // exponent non-negative for ModPow; the public key is Generator^PrivateKey mod Prime.
            connection.LocalPublicKey = BigInteger.ModPow(new BigInteger(configuration.Generator), new BigInteger(connection.PrivateKey), new BigInteger(configuration.Prime)).ToByteArray();
            // Stored before the request goes out so that Accept, Sign and a failure cleanup can
            // find it.
            ConnectionDataRepository.Add(connection);
            return connection;
        }

        private static bool Accept(ConnectionData connection, ConnectedResponse response, PublicKey servicePublicKey, string lifetime, CryptographicConfig configuration)
        {
            if (!IsValidResponse(response) || servicePublicKey == null || servicePublicKey.Data == null)
            {
                ConnectionDataRepository.Remove(connection.Id);
                return false;
            }

            // ServicePublic^PrivateKey mod Prime equals the value the service derives from the
            // local public key, giving both sides the same key.
            connection.ConnectionKey = BigInteger.ModPow(new BigInteger(servicePublicKey.Data), new BigInteger(connection.PrivateKey), new BigInteger(configuration.Prime)).ToByteArray();
            connection.Trust = ProxyTrustLevel.Partial;
            if (!string.IsNullOrEmpty(lifetime))
            {
                // The lifetime is an XML duration, for example "PT30M" becomes 30 minutes; when it
                // is empty, the default from NewConnection stays.
                connection.ConnectionLifetimeTimeSpan = XmlConvert.ToTimeSpan(lifetime);
            }

            ConnectionDataRepository.Update(connection);
            return true;
        }

        /// <summary>
        /// Needs ConnectionKey set, so only works after Accept; the initialization vector from the
        /// symmetric cipher is sent along with the encrypted data.
        /// </summary>
        private static AuthenticationData AuthenticationData(ConnectionData connection, byte[] clearData, CryptographicConfig configuration)
        {
            byte[] initializationVector;
            byte[] data = clearData.Encypher(connection.ConnectionKey, out initializationVector, configuration.SymmetricEncryptionAlgorithm);
            return new AuthenticationData { Data = data, InitializationVector = initializationVector };
        }
    }
}
