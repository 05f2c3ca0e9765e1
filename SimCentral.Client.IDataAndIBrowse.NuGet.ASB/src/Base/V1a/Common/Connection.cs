/*
 * Runs the consumer half of a Diffie-Hellman exchange against an IArchestrAService and keeps each
 * open connection in ConnectionCache by id. Connect and Renew build a Connection with a random
 * private key, register it in the cache, send its public key and, on a valid reply, derive the
 * shared connection key in Accept. Later calls find the connection only through the cache: Sign
 * stamps requests with the next message number, Encypher encrypts text under the shared key, and
 * IsValidResponse checks that a reply names a connection still in the cache. A connection removed
 * from the cache can no longer sign, encrypt or validate.
 */
using System;
using System.Collections.Concurrent;
using System.Numerics;
using System.Security.Cryptography;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts;
using CryptographicConfiguration = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V2.Contracts.CryptographicConfiguration;
using V2Contracts = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V2.Contracts;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Common
{
    /// <summary>
    /// The consumer side of a V1 connection: a Diffie-Hellman key pair, the key it shares with the
    /// service once the service has sent its public key, and the number of its next message.
    /// Connect opens a connection and authenticates the consumer; Sign stamps a request with the
    /// connection and message number; a response is valid when it reports success and is stamped
    /// for an open connection.
    /// </summary>
    public class Connection
    {
        /// <summary>
        /// One random generator serves the private keys of every connection.
        /// </summary>
        private static readonly RandomNumberGenerator Random = RandomNumberGenerator.Create();

        private readonly CryptographicConfiguration configuration;
        private readonly byte[] privateKey;
        /// <summary>
        /// Stays null until Accept derives it from the service's public key, so AuthenticationData
        /// and Encypher need a successful Accept first.
        /// </summary>
        private byte[] connectionKey;
        /// <summary>
        /// Starts at 1 and is only advanced under the lock in the instance Sign, so each request of
        /// a connection gets a distinct number.
        /// </summary>
        private ulong nextMessageNumber = 1;

        private Connection(CryptographicConfiguration configuration)
        {
            this.Id = Guid.NewGuid();
            this.configuration = configuration ?? V2Contracts.Services.DefaultConfiguration;
            var bytes = new byte[V2Contracts.Context.KeySize];
            Random.GetBytes(bytes);
            // BigInteger reads the random bytes as little-endian two's complement and may come out
            // negative; Abs keeps the exponent nonnegative, which ModPow requires.
            this.privateKey = BigInteger.Abs(new BigInteger(bytes)).ToByteArray();
            // The public key is Generator to the power of the private key, modulo Prime, as
            // little-endian bytes.
            this.LocalPublicKey = BigInteger.ModPow(new BigInteger(this.configuration.Generator), new BigInteger(this.privateKey), new BigInteger(this.configuration.Prime)).ToByteArray();
        }

        public Guid Id { get; private set; }

        public byte[] LocalPublicKey { get; private set; }

        public static void Connect(IArchestrAService implementation, CryptographicConfiguration cryptographicConfiguration, out Guid connectionId)
        {
            if (implementation == null)
            {
                throw new ArgumentNullException("implementation");
            }

            var connection = new Connection(cryptographicConfiguration);
            // The connection is cached before the call because Accept, through IsValidResponse,
            // looks up the id stamped in the reply; uncached, every reply would be rejected.
            ConnectionCache.AddConnection(connection);
            // The caller sees Guid.Empty unless the service accepts the key exchange.
            connectionId = Guid.Empty;
            ConnectResponse response = implementation.Connect(new ConnectRequest(connection.Id, new PublicKey { Data = connection.LocalPublicKey }));
            if (response == null || !connection.Accept(response, response.ServicePublicKey))
            {
                ConnectionCache.RemoveConnection(connection.Id);
                return;
            }

            connectionId = connection.Id;
            // The consumer proves it holds the shared key by sending its own public key encrypted
            // under it. AuthenticateMe is one-way, so no reply is checked here.
            var request = new AuthenticateMeRequest(connection.AuthenticationData(connection.LocalPublicKey));
            connection.Sign(request);
            implementation.AuthenticateMe(request);
        }

        /// <summary>
        /// Moves the connection to a new id and key pair; returns the new id, or Guid.Empty when
        /// the service refuses. The current connection is closed either way.
        /// </summary>
        public static Guid Renew(IArchestrAService implementation, CryptographicConfiguration cryptographicConfiguration, Guid currentConnectionId)
        {
            Connection current = ConnectionCache.GetConnection(currentConnectionId);
            if (implementation == null || current == null)
            {
                return Guid.Empty;
            }

            // Without a new configuration the renewed connection keeps the current one's prime,
            // generator and cipher.
            var renewed = new Connection(cryptographicConfiguration ?? current.configuration);
            ConnectionCache.AddConnection(renewed);
            // The current id is encrypted under the current key and the request is stamped with
            // the current connection's next number.
            var request = new RenewRequest(current.AuthenticationData(currentConnectionId.ToByteArray()), renewed.Id, new PublicKey { Data = renewed.LocalPublicKey });
            current.Sign(request);
            RenewResponse response = implementation.Renew(request);
            // The current connection leaves the cache before Accept runs, so the reply counts as
            // valid only when stamped with an id still cached, such as the renewed one.
            ConnectionCache.RemoveConnection(currentConnectionId);
            if (response == null || !renewed.Accept(response, response.NewServicePublicKey))
            {
                ConnectionCache.RemoveConnection(renewed.Id);
                return Guid.Empty;
            }

            return renewed.Id;
        }

        /// <summary>
        /// When the id is not in the cache the request is left unstamped and nothing is reported.
        /// </summary>
        public static void Sign(ConnectedRequest request, Guid connectionId)
        {
            Connection connection = ConnectionCache.GetConnection(connectionId);
            if (connection != null)
            {
                connection.Sign(request);
            }
        }

        public static bool IsValidResponse(ConnectedResponse response)
        {
            return response != null && response.Result != null
                && response.ConnectionValidator != null && ConnectionCache.GetConnection(response.ConnectionValidator.ConnectionId) != null;
        }

        /// <summary>
        /// The text encrypted with the key of the connection (base64), or an empty string when the
        /// connection is not open.
        /// </summary>
        public static string Encypher(string clearText, Guid connectionId, out byte[] initializationVector)
        {
            // The vector stays null whenever an empty string is returned.
            initializationVector = null;
            Connection connection = ConnectionCache.GetConnection(connectionId);
            if (connection == null || connection.connectionKey == null)
            {
                return string.Empty;
            }

            string algorithm = connection.configuration.SymmetricAlgorithm.ToString();
            // A fresh vector per call; the caller must send it with the cipher text so the other
            // side can decrypt.
            initializationVector = Cypher.NewInitializationVector(algorithm);
            return Cypher.EncryptText(algorithm, connection.connectionKey, initializationVector, clearText);
        }

        private void Sign(ConnectedRequest request)
        {
            lock (this)
            {
                // Post-increment under the lock: the first request gets 1, the next 2, even when
                // several threads sign at once.
                request.ConnectionValidator = new ConnectionValidator { ConnectionId = this.Id, MessageNumber = this.nextMessageNumber++ };
            }
        }

        private bool Accept(ConnectedResponse response, PublicKey servicePublicKey)
        {
            if (!IsValidResponse(response) || servicePublicKey == null || servicePublicKey.Data == null)
            {
                return false;
            }

            // The shared key is the service's public key to the power of this private key, modulo
            // Prime; a second Accept overwrites it.
            this.connectionKey = BigInteger.ModPow(new BigInteger(servicePublicKey.Data), new BigInteger(this.privateKey), new BigInteger(this.configuration.Prime)).ToByteArray();
            return true;
        }

        private AuthenticationData AuthenticationData(byte[] clearData)
        {
            string algorithm = this.configuration.SymmetricAlgorithm.ToString();
            byte[] initializationVector = Cypher.NewInitializationVector(algorithm);
            // Each call draws a new vector and returns it alongside the encrypted bytes.
            return new AuthenticationData { Data = Cypher.Encrypt(algorithm, this.connectionKey, initializationVector, clearData), InitializationVector = initializationVector };
        }
    }

    /// <summary>
    /// The open V1 connections of this process, by id.
    /// </summary>
    public static class ConnectionCache
    {
        /// <summary>
        /// The dictionary is concurrent, so connections may be added, found and removed from
        /// several threads.
        /// </summary>
        private static readonly ConcurrentDictionary<Guid, Connection> Connections = new ConcurrentDictionary<Guid, Connection>();

        public static Connection GetConnection(Guid connectionId)
        {
            Connection connection;
            Connections.TryGetValue(connectionId, out connection);
            return connection;
        }

        public static void AddConnection(Connection connection)
        {
            // Setting by index replaces an entry with the same id instead of throwing.
            Connections[connection.Id] = connection;
        }

        public static void RemoveConnection(Guid connectionId)
        {
            Connection connection;
            // Removing an id that is not cached does nothing.
            Connections.TryRemove(connectionId, out connection);
        }
    }
}
