/*
 * Runs a Diffie-Hellman key exchange and message bookkeeping for both ends of a V3 service
 * connection. The consumer drives Connect, Renew and Disconnect against an IArchestrAService, and
 * the service answers through the request-taking overloads. Both ends keep Connection objects in
 * ConnectionRepository under one shared id. Each side derives a symmetric key from the exchanged
 * public keys and proves a shared secret with an HMAC over both public keys, encrypted under that
 * key. Sign stamps each outgoing message with the id and a rising number that ValidRequest checks.
 * Static events report each step: Before events run synchronously and After events run on a Task.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using System.Security.Cryptography;
using System.Collections.Generic;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Properties;
namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Common
{
    public class Connection : IDisposable
    {
        /// <summary>
        /// These static events are shared by every Connection in the process. Handlers get a null
        /// sender and identify the connection only through the event arguments.
        /// </summary>
        public static event EventHandler<ConnectEventArgs> Connecting;
        public static event EventHandler<ConnectEventArgs> Connected;
        public static event EventHandler<AuthenticateMeEventArgs> AuthenticatingMe;
        public static event EventHandler<AuthenticateMeEventArgs> AuthenticatedMe;
        public static event EventHandler<RenewEventArgs> Renewing;
        public static event EventHandler<RenewEventArgs> Renewed;
        public static event EventHandler<UpdateSystemAuthenticationEventArgs> UpdatingSystemAuthentication;
        public static event EventHandler<UpdateSystemAuthenticationEventArgs> UpdatedSystemAuthentication;
        public static event EventHandler<DisconnectEventArgs> Disconnecting;
        public static event EventHandler<DisconnectEventArgs> Disconnected;

        /// <summary>
        /// Before-events run on the calling thread, so an exception thrown by a handler propagates
        /// into the connect, renew or disconnect path that raised it.
        /// </summary>
        internal static void RaiseBeforeConnect(Guid connectionId)
        {
            if (Connecting != null)
            {
                Connecting(null, new ConnectEventArgs(connectionId));
            }
        }
        /// <summary>
        /// After-events copy the handler first and invoke it on a new started Task. The caller does
        /// not wait for handlers, and an exception in a handler stays on that Task instead of
        /// reaching the caller.
        /// </summary>
        internal static void RaiseAfterConnect(Guid connectionId)
        {
            EventHandler<ConnectEventArgs> handler = Connected;
            if (handler != null)
            {
                System.Threading.Tasks.Task task = new System.Threading.Tasks.Task(() =>
                {
                    handler(null, new ConnectEventArgs(connectionId));
                });
                task.Start();
            }
        }
        internal static void RaiseBeforeAuthenticateMe(Guid connectionId)
        {
            if (AuthenticatingMe != null)
            {
                AuthenticatingMe(null, new AuthenticateMeEventArgs(connectionId, false));
            }
        }
        /// <summary>
        /// consumerAuthenticated passes the AuthenticateMe outcome to handlers. The Before variant
        /// always reports false.
        /// </summary>
        internal static void RaiseAfterAuthenticateMe(Guid connectionId, bool consumerAuthenticated)
        {
            EventHandler<AuthenticateMeEventArgs> handler = AuthenticatedMe;
            if (handler != null)
            {
                System.Threading.Tasks.Task task = new System.Threading.Tasks.Task(() =>
                {
                    handler(null, new AuthenticateMeEventArgs(connectionId, consumerAuthenticated));
                });
                task.Start();
            }
        }
        /// <summary>
        /// Renew events carry both the old and the new connection id.
        /// </summary>
        internal static void RaiseBeforeRenew(Guid oldConnectionId, Guid newConnectionId)
        {
            if (Renewing != null)
            {
                Renewing(null, new RenewEventArgs(oldConnectionId, newConnectionId));
            }
        }
        internal static void RaiseAfterRenew(Guid oldConnectionId, Guid newConnectionId)
        {
            EventHandler<RenewEventArgs> handler = Renewed;
            if (handler != null)
            {
                System.Threading.Tasks.Task task = new System.Threading.Tasks.Task(() =>
                {
                    handler(null, new RenewEventArgs(oldConnectionId, newConnectionId));
                });
                task.Start();
            }
        }
        internal static void RaiseBeforeUpdateSystemAuthentication(Guid connectionId)
        {
            if (UpdatingSystemAuthentication != null)
            {
                UpdatingSystemAuthentication(null, new UpdateSystemAuthenticationEventArgs(connectionId));
            }
        }
        internal static void RaiseAfterUpdateSystemAuthentication(Guid connectionId)
        {
            EventHandler<UpdateSystemAuthenticationEventArgs> handler = UpdatedSystemAuthentication;
            if (handler != null)
            {
                System.Threading.Tasks.Task task = new System.Threading.Tasks.Task(() =>
                {
                    handler(null, new UpdateSystemAuthenticationEventArgs(connectionId));
                });
                task.Start();
            }
        }
        internal static void RaiseBeforeDisconnect(Guid connectionId)
        {
            if (Disconnecting != null)
            {
                Disconnecting(null, new DisconnectEventArgs(connectionId));
            }
        }
        internal static void RaiseAfterDisconnect(Guid connectionId)
        {
            EventHandler<DisconnectEventArgs> handler = Disconnected;
            if (handler != null)
            {
                System.Threading.Tasks.Task task = new System.Threading.Tasks.Task(() =>
                {
                    handler(null, new DisconnectEventArgs(connectionId));
                });
                task.Start();
            }
        }
        public ConnectionRole Role { get { return roleField; } }
        /// <summary>
        /// Falls back to the repository Default when no configuration is stored on this instance.
        /// </summary>
        public CryptographicConfiguration CryptographicConfiguration { get { return this.cryptographicConfigurationField == null ? CryptographicConfigurationRepository.Default : this.cryptographicConfigurationField; } }
        public bool SuccessfulConnect { get { return successfulConnectField; } }
        public bool SuccessfulAuthenticateMe { get { return successfulAuthenticateMeField; } }
        /// <summary>
        /// Returns a copy of the key array, so changes to the returned bytes do not reach the
        /// stored key used for the symmetric key and the authentication data.
        /// </summary>
        public byte[] RemotePublicKey { get { return (byte[])this.remotePublicKeyField.Clone(); } }
        public byte[] LocalPublicKey { get { return (byte[])this.localPublicKeyField.Clone(); } }
        public Guid Id
        {
            get
            {
                return connectionIdField;
            }
        }
        /// <summary>
        /// Computes the local-then-remote proof on every read and pairs it with the initialization
        /// vector produced by the encryption. The peer needs that vector to reproduce the same
        /// bytes.
        /// </summary>
        public AuthenticationData ConnectionAuthenticationData
        {
            get
            {
                AuthenticationData connectionAuthenticationData = new AuthenticationData();
                byte[] initializationVector = null;
                connectionAuthenticationData.Data = this.CalculateAuthenticationData(this.localPublicKeyField, this.remotePublicKeyField, out initializationVector);
                connectionAuthenticationData.InitializationVector = initializationVector;
                return connectionAuthenticationData;
            }
        }
        public DateTime TimeCreated
        {
            get
            {
                return timeCreatedField;
            }
        }
        /// <summary>
        /// Defaults to the application setting. A consumer replaces it with the lifetime the
        /// service returned on Connect or Renew.
        /// </summary>
        public TimeSpan ConnectionLifetime
        {
            get
            {
                return connectionLifeTimeField;
            }
            set
            {
                this.connectionLifeTimeField = value;
            }
        }
        /// <summary>
        /// Every constructor replaces this with a new Guid. The service side then overwrites it
        /// with the consumer's id, so both ends store the connection under the same key.
        /// </summary>
        private Guid connectionIdField = Guid.Empty;
        private ConnectionRole roleField = ConnectionRole.Service;
        /// <summary>
        /// The private exponent, the public key and the lazily derived shared value are all held as
        /// BigInteger.ToByteArray bytes, which are little-endian two's complement.
        /// </summary>
        private byte[] privateKeyField = null;
        private byte[] localPublicKeyField = null;
        private byte[] remotePublicKeyField = null;
        private byte[] connectionKeyField = null;
        /// <summary>
        /// The consumer sets this only after the service's authentication data checks out. The
        /// service sets it as soon as it answers Connect. Renew copies both flags to the
        /// replacement connection.
        /// </summary>
        private bool successfulConnectField = false;
        private bool successfulAuthenticateMeField = false;
        /// <summary>
        /// Local time when the object was built, taken from DateTime.Now at field initialization.
        /// </summary>
        private DateTime timeCreatedField = DateTime.Now;
        private TimeSpan connectionLifeTimeField = ApplicationSettings.DefaultConnectionLifetime;
        /// <summary>
        /// Outgoing sequence: Sign hands out 1, 2, 3 and so on, incrementing under the instance
        /// lock.
        /// </summary>
        private ulong nextMessageNumberField = 1;
        /// <summary>
        /// Highest incoming number received with no gap below it. It starts at 0, so the peer's
        /// first message, number 1, is in order.
        /// </summary>
        private ulong highestMessageNumberReceivedField = 0;
        /// <summary>
        /// Numbers above a gap that arrived early. ValidRequest keeps the list sorted and drops
        /// entries once the gap closes, and it rejects a repeat of any entry.
        /// </summary>
        private List<ulong> outOfSyncMessageNumbersField = new List<ulong>();
        /// <summary>
        /// The solution name and the security token choose the HMAC secret in
        /// CalculateAuthenticationData. For either selector kind, the selector constructor sets one
        /// of them and clears the other.
        /// </summary>
        private string solutionNameField = SolutionConfigurationRepository.DefaultKey;
        private string securityTokenField = string.Empty;
        private CryptographicConfiguration cryptographicConfigurationField;
        /// <summary>
        /// Set only for token-based connections. When non-empty it overrides every other HMAC
        /// secret.
        /// </summary>
        private byte[] sessionKeyField = null;

        /// <summary>
        /// Builds a service-role connection with the repository Default configuration and a private
        /// key. Unlike the other constructor, it computes no public key.
        /// </summary>
        private Connection()
        {
            connectionIdField = Guid.NewGuid();
            roleField = ConnectionRole.Service;
            privateKeyField = GetPrivateKey(CryptographicConfigurationRepository.Default.KeySize);
            this.cryptographicConfigurationField = CryptographicConfigurationRepository.Default;
        }
        /// <summary>
        /// Chooses the HMAC secret source from keySelectorType and falls back to a per-solution or
        /// Default configuration when none is passed. It then draws a private key of KeySize random
        /// bytes and computes the public key from that configuration. Example: with a solution name
        /// and no configuration, GetSpecific(solutionName) supplies the configuration; with a
        /// token, solutionNameField is empty, so Default is used.
        /// </summary>
        private Connection(ConnectionRole role, string keySelector, SharedKeySelectorType keySelectorType, CryptographicConfiguration cryptographicConfiguration = null)
        {
            connectionIdField = Guid.NewGuid();
            roleField = role;
            this.cryptographicConfigurationField = cryptographicConfiguration;
            switch (keySelectorType)
            {
                case SharedKeySelectorType.SolutionName:
                    {
                        this.solutionNameField = keySelector;
                        this.securityTokenField = string.Empty;
                        sessionKeyField = null;
                        break;
                    }
                case SharedKeySelectorType.UserAuthenticationToken:
                    {
                        solutionNameField = string.Empty;
                        securityTokenField = keySelector;
                        // Token connections get a session key made of the UTF-8 bytes of a fixed
                        // string. CalculateAuthenticationData uses it as the HMAC secret in place
                        // of any solution secret.
                        sessionKeyField = System.Text.Encoding.UTF8.GetBytes("SESSION_KEY_PLACEHOLDER");
                        break;
                    }
            }
            // This must run before the key generation below, which reads KeySize, Prime and
            // Generator from the chosen configuration.
            if (cryptographicConfigurationField == null)
            {
                if (!String.IsNullOrEmpty(solutionNameField))
                {
                    cryptographicConfigurationField = CryptographicConfigurationRepository.GetSpecific(solutionNameField);
                }
                else
                {
                    cryptographicConfigurationField = CryptographicConfigurationRepository.Default;
                }
            }
            privateKeyField = GetPrivateKey(cryptographicConfigurationField.KeySize);
            localPublicKeyField = CalculatePublicKey(privateKeyField, cryptographicConfigurationField.Prime, cryptographicConfigurationField.Generator);
        }

        /// <summary>
        /// Returns null when length is 0 or less. The random bytes are read as a little-endian
        /// two's-complement integer and negated when negative, so the exponent is never negative.
        /// ToByteArray can then return fewer bytes when high bytes are zero, or length + 1 bytes
        /// when a zero sign byte is needed.
        /// </summary>
        internal static byte[] GetPrivateKey(int length)
        {
            byte[] data = null;
            if (length > 0)
            {
                data = new byte[length];
                mRANDOM.GetBytes(data);
                BigInteger bigInt = new BigInteger(data);
                if (bigInt < 0)
                {
                    bigInt = -1 * bigInt;
                }
                data = bigInt.ToByteArray();
            }
            return data;
        }
        /// <summary>
        /// Computes the Diffie-Hellman public key g^x mod p from arrays in ToByteArray layout.
        /// Small example: g = 5, p = 23, x = 6 gives 5^6 = 15625, and 15625 mod 23 = 8, so the
        /// returned bytes encode 8.
        /// </summary>
        internal static byte[] CalculatePublicKey(byte[] privateKey, byte[] prime, byte[] generator)
        {
            BigInteger bigPrime = new BigInteger(prime);
            BigInteger bigGenerator = new BigInteger(generator);
            BigInteger bigPrivateKey = new BigInteger(privateKey);
            BigInteger bigPublicKey;
            bigPublicKey = BigInteger.ModPow(bigGenerator, bigPrivateKey, bigPrime);
            return bigPublicKey.ToByteArray();
        }
        /// <summary>
        /// Computes the shared value: the peer's public key raised to the local private exponent,
        /// mod p. Continuing the example, a peer with y = 15 has public key 5^15 mod 23 = 19. This
        /// side computes 19^6 mod 23 = 2, and the peer computes 8^15 mod 23 = 2, so both ends get
        /// the same key bytes.
        /// </summary>
        private static byte[] CalculateConnectionKey(byte[] remotePublicKey, byte[] localPrivateKey, byte[] prime)
        {
            byte[] connectionKey = null;
            BigInteger bigPrime = new BigInteger(prime);
            BigInteger bigPublicKey = new BigInteger(remotePublicKey);
            BigInteger bigPrivateKey = new BigInteger(localPrivateKey);
            BigInteger bigResult = BigInteger.ModPow(bigPublicKey,bigPrivateKey,bigPrime);
            connectionKey = bigResult.ToByteArray();
            return connectionKey;
        }

        /// <summary>
        /// Returns false rather than throwing when the lookup returns null for the id.
        /// </summary>
        public static bool ConnectSuccessful(Guid connectionId)
        {
            bool returnValue = false;
            Connection connection = ConnectionRepository.GetSpecific(connectionId);
            if (connection != null)
            {
                returnValue = connection.successfulConnectField;
            }
            return returnValue;
        }
        public static bool AuthenticateMeSuccessful(Guid connectionId)
        {
            bool returnValue = false;
            Connection connection = ConnectionRepository.GetSpecific(connectionId);
            if (connection != null)
            {
                returnValue = connection.successfulAuthenticateMeField;
            }
            return returnValue;
        }
        /// <summary>
        /// Consumer side of the handshake. It stores a consumer Connection, sends its public key,
        /// and accepts the reply only if the response passes ValidResponse and the service's proof
        /// matches this side's recomputation. It then sends AuthenticateMe. On success connectionId
        /// holds the new id. On any rejection or exception, the stored connection is removed and
        /// connectionId is Guid.Empty. A failed AuthenticateMe still returns the id, with
        /// SuccessfulAuthenticateMe false.
        /// </summary>
        public static void Connect(IArchestrAService implementation, string solutionName, string securityToken, CryptographicConfiguration cryptographicConfiguration, out Guid connectionId)
        {
            if (implementation == null)
            {
                throw new ArgumentNullException("implementation");
            }
            connectionId = Guid.Empty;
            try
            {
                CryptographicConfiguration specifiedCryptographicConfiguration = cryptographicConfiguration;
                SharedKeySelectorType keySelectorType = SharedKeySelectorType.SolutionName;
                string keySelector = solutionName;
                // A passed configuration wins. Otherwise one is chosen by solution name, falling
                // back to Default when the name is empty.
                if (specifiedCryptographicConfiguration == null)
                {
                    if (!string.IsNullOrEmpty(solutionName))
                    {
                        specifiedCryptographicConfiguration = CryptographicConfigurationRepository.GetSpecific(solutionName);
                    }
                    else
                    {
                        specifiedCryptographicConfiguration = CryptographicConfigurationRepository.Default;
                    }
                }
                // A non-empty security token takes precedence over the solution name as key
                // selector, which switches the HMAC secret to the session key.
                if (!string.IsNullOrEmpty(securityToken))
                {
                    keySelector = securityToken;
                    keySelectorType = SharedKeySelectorType.UserAuthenticationToken;
                }
                Connection local = new Connection(ConnectionRole.Consumer, keySelector, keySelectorType, specifiedCryptographicConfiguration);
                // Stored before the call, and every failure path below removes it again by id.
                ConnectionRepository.Add(local);
                PublicKey consumerPublicKey = new PublicKey();
                connectionId = local.Id;
                consumerPublicKey.Data = local.LocalPublicKey;
                ConnectRequest request = new ConnectRequest(connectionId, solutionName, securityToken, consumerPublicKey, specifiedCryptographicConfiguration);
                ConnectResponse response = null;
                RaiseBeforeConnect(connectionId);
                response = implementation.Connect(request);
                if (response != null && response.Result != null && response.Result.Success && response.ServicePublicKey != null)
                {
                    // The remote key must be set before CalculateAuthenticationData, because the
                    // first encryption derives and caches the symmetric key from it.
                    local.remotePublicKeyField = response.ServicePublicKey.Data;
                    AuthenticationData serviceAuthenticationData = response.ServiceAuthenticationData;
                    // ValidResponse also consumes the response's message number. The expected
                    // proof puts the remote key first, matching the service's local-then-remote
                    // order, and reuses the service's IV so equal inputs give equal ciphertext.
                    if (local.ValidResponse(response) && serviceAuthenticationData != null && serviceAuthenticationData.Data != null
                        && serviceAuthenticationData.Data.CompareTo(local.CalculateAuthenticationData(local.remotePublicKeyField, local.localPublicKeyField, serviceAuthenticationData.InitializationVector)) == 0)
                    {
                        local.successfulConnectField = true;
                        local.ConnectionLifetime = response.ConnectionLifetimeTimeSpan;
                        RaiseAfterConnect(connectionId);
                        AuthenticationData authenticationData = new AuthenticationData();
                        byte[] initializationVector = null; ;
                        // The consumer's proof puts the consumer key first, the reverse of the
                        // service's proof, so the two proofs differ even under the same secret.
                        authenticationData.Data = local.CalculateAuthenticationData(local.localPublicKeyField, local.remotePublicKeyField, out initializationVector);
                        authenticationData.InitializationVector = initializationVector;
                        AuthenticateMeRequest authenticateMeRequest = new AuthenticateMeRequest(authenticationData);
                        // Signed with the next consumer message number. The service finds the
                        // connection through the id stamped here.
                        local.Sign(authenticateMeRequest);
                        RaiseBeforeAuthenticateMe(connectionId);
                        AuthenticateMeResponse authenticateMeResponse = implementation.AuthenticateMe(authenticateMeRequest);
                        if (local.ValidResponse(authenticateMeResponse))
                        {
                            // Stays false when the response fails the success or sequence checks.
                            local.successfulAuthenticateMeField = authenticateMeResponse.Result.Success;
                        }
                        RaiseAfterAuthenticateMe(connectionId, local.successfulAuthenticateMeField);
                    }
                    else
                    {
                        ConnectionRepository.Remove(connectionId);
                        connectionId = Guid.Empty;
                    }
                }
                else
                {
                    ConnectionRepository.Remove(connectionId);
                    connectionId = Guid.Empty;
                }
            }
            catch (System.ServiceModel.FaultException exception)
            {
                System.Diagnostics.Trace.WriteLine(exception.Message);
                // For a WCF fault whose detail is an ExceptionDetail, the remote stack trace is
                // also written to the trace output.
                System.ServiceModel.Channels.MessageFault faultMessage = exception.CreateMessageFault();
                if (faultMessage.HasDetail)
                {
                    System.Xml.XmlReader xmlReader = faultMessage.GetReaderAtDetailContents();
                    if (xmlReader.Name == "ExceptionDetail")
                    {
                        System.ServiceModel.ExceptionDetail faultDetail = faultMessage.GetDetail<System.ServiceModel.ExceptionDetail>();
                        System.Diagnostics.Trace.WriteLine(faultDetail.StackTrace);
                    }
                }
                // Each failure path ends the same way: the stored connection is removed and
                // Guid.Empty is reported.
                ConnectionRepository.Remove(connectionId);
                connectionId = Guid.Empty;
            }
            catch (Exception exception)
            {
                System.Diagnostics.Trace.WriteLine(exception.Message);
                ConnectionRepository.Remove(connectionId);
                connectionId = Guid.Empty;
            }
        }
        /// <summary>
        /// Service side of the handshake. It returns null when the request or its consumer key is
        /// missing. Otherwise it stores a service Connection under the consumer's id and answers
        /// with the service public key and a proof over the service key then the consumer key. The
        /// connect is marked successful right away; proving the consumer is left to AuthenticateMe.
        /// </summary>
        public static ConnectResponse Connect(ConnectRequest request)
        {
            ConnectResponse response = null;
            if (request != null && request.ConsumerPublicKey != null)
            {
                SharedKeySelectorType keySelectorType = SharedKeySelectorType.SolutionName;
                string keySelector = request.SolutionName;
                // As on the consumer side, a non-empty token selects the session-key secret, so
                // both ends pick the same HMAC secret from the same request fields.
                if (!string.IsNullOrEmpty(request.SecurityToken))
                {
                    keySelectorType = SharedKeySelectorType.UserAuthenticationToken;
                    keySelector = request.SecurityToken;
                }
                Connection localConnection = new Connection(ConnectionRole.Service, keySelector, keySelectorType, request.CryptographicConfiguration);
                localConnection.localPublicKeyField = CalculatePublicKey(localConnection.privateKeyField, localConnection.CryptographicConfiguration.Prime, localConnection.CryptographicConfiguration.Generator);
                // Adopting the consumer's id keys both ends' repositories the same way. This must
                // happen before Sign, which stamps this id.
                localConnection.connectionIdField = request.ConnectionId;
                // Set before CalculateAuthenticationData below, so the symmetric key is derived
                // from the consumer's key.
                localConnection.remotePublicKeyField = request.ConsumerPublicKey.Data;
                ConnectionRepository.Add(localConnection);
                RaiseBeforeConnect(localConnection.connectionIdField);
                ArchestrAResult result = ArchestrAResult.Create(null);
                PublicKey servicePublicKey = new PublicKey();
                AuthenticationData serviceAuthenticationData = new AuthenticationData();
                servicePublicKey.Data = localConnection.LocalPublicKey;
                byte[] initializationVector = null;
                serviceAuthenticationData.Data = localConnection.CalculateAuthenticationData(localConnection.localPublicKeyField, localConnection.remotePublicKeyField, out initializationVector);
                serviceAuthenticationData.InitializationVector = initializationVector;
                // The lifetime comes from this side's settings, not from the request.
                response = new ConnectResponse(result, servicePublicKey, serviceAuthenticationData, ApplicationSettings.DefaultConnectionLifetime);
                localConnection.Sign(response);
                localConnection.successfulConnectField = true;
                RaiseAfterConnect(localConnection.connectionIdField);
            }
            return response;
        }
        /// <summary>
        /// Recomputes the expected proof over the consumer key then the service key, using the
        /// consumer's IV, and compares it with what was sent. The outcome is stored on the
        /// connection and reported in the result. Any exception becomes an exception entry in the
        /// result instead of propagating. An invalid request gets an error result and an unsigned
        /// response.
        /// </summary>
        public static AuthenticateMeResponse AuthenticateMe(AuthenticateMeRequest request)
        {
            ArchestrAResult result = ArchestrAResult.Create(null);
            AuthenticateMeResponse response = new AuthenticateMeResponse(result);
            if (IsValidRequest(request))
            {
                bool consumerAuthenticated = false;
                RaiseBeforeAuthenticateMe(request.MessageInformation.ConnectionId);
                try
                {
                    Connection connection = ConnectionRepository.GetSpecific(request.MessageInformation.ConnectionId);
                    byte[] authenticationData = connection.CalculateAuthenticationData(connection.remotePublicKeyField, connection.localPublicKeyField, request.ConsumerAuthenticationData.InitializationVector);
                    connection.successfulAuthenticateMeField = request.ConsumerAuthenticationData.Data.CompareTo(authenticationData) == 0;
                    consumerAuthenticated = connection.successfulAuthenticateMeField;
                    if (!consumerAuthenticated)
                    {
                        result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidRequest"));
                    }
                    connection.Sign(response);
                }
                catch (Exception processException)
                {
                    result.AddException(processException);
                }
                RaiseAfterAuthenticateMe(request.MessageInformation.ConnectionId, consumerAuthenticated);
            }
            else
            {
                result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidRequest"));
            }
            return response;
        }
        /// <summary>
        /// Consumer side of key renewal. It builds a new consumer Connection with the same key
        /// selector and proves ownership of the current connection by encrypting the current id
        /// under the current symmetric key. It returns the new id when the reply's proof checks
        /// out. It returns Guid.Empty otherwise, and also when implementation is null or the lookup
        /// returns null. On success the current connection is removed; on failure the new one is.
        /// </summary>
        public static Guid Renew(IArchestrAService implementation, CryptographicConfiguration cryptographicConfiguration, Guid currentConnectionId)
        {
            Guid newConnectionId = Guid.Empty;
            if (implementation != null)
            {
                Connection currentConnection = ConnectionRepository.GetSpecific(currentConnectionId);
                if(currentConnection != null)
                { 
                    CryptographicConfiguration specifiedCryptographicConfiguration = cryptographicConfiguration;
                    // Without an explicit configuration, each field of the current connection's
                    // configuration is copied into a new object, so renewal keeps the same group,
                    // hash, cipher and key size.
                    if (specifiedCryptographicConfiguration == null)
                    {
                        specifiedCryptographicConfiguration = new CryptographicConfiguration();
                        specifiedCryptographicConfiguration.Generator = currentConnection.CryptographicConfiguration.Generator;
                        specifiedCryptographicConfiguration.Hash = currentConnection.CryptographicConfiguration.Hash;
                        specifiedCryptographicConfiguration.Prime = currentConnection.CryptographicConfiguration.Prime;
                        specifiedCryptographicConfiguration.SymmetricAlgorithm = currentConnection.CryptographicConfiguration.SymmetricAlgorithm;
                        specifiedCryptographicConfiguration.KeySize = currentConnection.CryptographicConfiguration.KeySize;
                    }
                    string keySelector = currentConnection.solutionNameField;
                    SharedKeySelectorType keySelectorType = SharedKeySelectorType.SolutionName;
                    if (!string.IsNullOrEmpty(currentConnection.securityTokenField))
                    {
                        keySelector = currentConnection.securityTokenField;
                        keySelectorType = SharedKeySelectorType.UserAuthenticationToken;
                    }
                    Connection newConnection = new Connection(ConnectionRole.Consumer, keySelector, keySelectorType, specifiedCryptographicConfiguration);
                    ConnectionRepository.Add(newConnection);
                    AuthenticationData newConnectionId8ByteArray = new AuthenticationData();
                    byte[] initializationVector = null;
                    // Guid.ToByteArray gives 16 bytes, and the service checks for exactly 16
                    // before rebuilding the Guid.
                    newConnectionId8ByteArray.Data = currentConnection.Encypher(currentConnection.Id.ToByteArray(), out initializationVector);
                    newConnectionId8ByteArray.InitializationVector = initializationVector;
                    PublicKey newConsumerPublicKey = new PublicKey();
                    newConsumerPublicKey.Data = newConnection.LocalPublicKey;
                    RenewRequest request = new RenewRequest(newConnectionId8ByteArray, newConnection.Id, newConsumerPublicKey, specifiedCryptographicConfiguration);
                    // Signed by the current connection, so the service looks it up under the old
                    // id and the number continues that connection's sequence.
                    currentConnection.Sign(request);
                    RaiseBeforeRenew(currentConnectionId, newConnection.connectionIdField);
                    RenewResponse response = implementation.Renew(request);
                    newConnection.remotePublicKeyField = (response != null && response.NewServicePublicKey != null) ? response.NewServicePublicKey.Data : null;
                    // Same check as in Connect. The service's first message on the new connection
                    // must be in sequence, and its proof over its new key then the new consumer
                    // key must match using the service's IV.
                    if (newConnection.ValidResponse(response) && response.NewServiceAuthenticationData != null && response.NewServiceAuthenticationData.Data != null
                        && response.NewServiceAuthenticationData.Data.CompareTo(newConnection.CalculateAuthenticationData(newConnection.remotePublicKeyField, newConnection.localPublicKeyField, response.NewServiceAuthenticationData.InitializationVector)) == 0)
                    {
                        newConnectionId = newConnection.Id;
                        newConnection.successfulConnectField = true;
                        // Authentication carries over from the current connection instead of being
                        // repeated.
                        newConnection.successfulAuthenticateMeField = currentConnection.successfulAuthenticateMeField;
                        newConnection.ConnectionLifetime = response.NewConnectionLifetimeTimeSpan;
                    }
                    // Raised whether or not renewal succeeded; the arguments do not carry the
                    // outcome.
                    RaiseAfterRenew(currentConnectionId, newConnection.connectionIdField);
                    if (newConnectionId == Guid.Empty)
                    {
                        ConnectionRepository.Remove(newConnection.connectionIdField);
                    }
                    else
                    {
                        ConnectionRepository.Remove(currentConnectionId);
                    }
                }
            }
            return newConnectionId;
        }
        /// <summary>
        /// Service side of renewal. The request must pass IsValidRequest, its data must decrypt
        /// under the current connection's key to exactly the current id, and a new consumer key
        /// must be present. A service Connection is then created under the consumer's new id with
        /// the current connection's flags. It is added and the current connection removed, with
        /// events raised around the swap.
        /// </summary>
        public static RenewResponse Renew(RenewRequest request)
        {
            RenewResponse response = null;
            ArchestrAResult result = ArchestrAResult.Create(null);
            if (IsValidRequest(request))
            {
                Guid currentConnectionId = request.MessageInformation.ConnectionId;
                Guid newConnectionId = request.NewConnectionId;
                Connection currentConnection = ConnectionRepository.GetSpecific(currentConnectionId);
                AuthenticationData authenticationInfo = request.ConsumerAuthenticationData;
                if (authenticationInfo != null)
                {
                    byte[] requestConnectionIdByteArray = currentConnection.Decypher(authenticationInfo.Data, authenticationInfo.InitializationVector);
                    // Anything other than exactly 16 decrypted bytes, including null from a failed
                    // decryption, is treated as Guid.Empty.
                    Guid testId = (requestConnectionIdByteArray != null && requestConnectionIdByteArray.Length == 16) ? new Guid(requestConnectionIdByteArray) : Guid.Empty;
                    if (testId == currentConnectionId)
                    {
                        if (request.NewConsumerPublicKey != null) {
                            string keySelector = currentConnection.solutionNameField;
                            SharedKeySelectorType keySelectorType = SharedKeySelectorType.SolutionName;
                            if (!string.IsNullOrEmpty(currentConnection.securityTokenField))
                            {
                                keySelector = currentConnection.securityTokenField;
                                keySelectorType = SharedKeySelectorType.UserAuthenticationToken;
                            }
                            // The selector comes from the current connection, not the request, so
                            // the new connection uses the same HMAC secret. A null request
                            // configuration falls back as in the constructor.
                            Connection localConnection = new Connection(ConnectionRole.Service, keySelector, keySelectorType, request.CryptographicConfiguration);
                            localConnection.localPublicKeyField = CalculatePublicKey(localConnection.privateKeyField, localConnection.CryptographicConfiguration.Prime, localConnection.CryptographicConfiguration.Generator);
                            localConnection.connectionIdField = newConnectionId;
                            localConnection.remotePublicKeyField = request.NewConsumerPublicKey.Data;
                            // The flags are copied, so the consumer does not run AuthenticateMe
                            // again on the new id.
                            localConnection.successfulConnectField = currentConnection.successfulConnectField;
                            localConnection.successfulAuthenticateMeField = currentConnection.successfulAuthenticateMeField;
                            PublicKey newServicePublicKey = new PublicKey();
                            AuthenticationData newServiceAuthenticationData = new AuthenticationData();
                            newServicePublicKey.Data = localConnection.LocalPublicKey;
                            byte[] initializationVector = null;
                            newServiceAuthenticationData.Data = localConnection.CalculateAuthenticationData(localConnection.localPublicKeyField, localConnection.remotePublicKeyField, out initializationVector);
                            newServiceAuthenticationData.InitializationVector = initializationVector;
                            // Events are raised in the order Renewing, Connecting, Connected,
                            // Disconnecting, Disconnected, Renewed. The After events run on Tasks,
                            // so handlers may observe them in a different order.
                            RaiseBeforeRenew(currentConnectionId, newConnectionId);                            
                            RaiseBeforeConnect(localConnection.connectionIdField);
                            ConnectionRepository.Add(localConnection);
                            RaiseAfterConnect(newConnectionId);
                            RaiseBeforeDisconnect(currentConnectionId);
                            ConnectionRepository.Remove(currentConnectionId);
                            RaiseAfterDisconnect(currentConnectionId);
                            RaiseAfterRenew(currentConnectionId, newConnectionId);
                            response = new RenewResponse(result, newConnectionId, ApplicationSettings.DefaultConnectionLifetime, newServicePublicKey, newServiceAuthenticationData);
                            // Signed by the new connection, so its first outgoing number is 1,
                            // which is the number the consumer's new connection expects.
                            localConnection.Sign(response);
                        }                    
                    }
                }
            }
            // Every rejected path, such as an invalid request, a missing key or an id mismatch,
            // reaches this point with response still null and gets an unsigned error response with
            // Guid.Empty.
            if (response == null)
            {
                result.AddErrorMessage(Resources.ResourceManager.GetString("InvalidRequest"));
                response = new RenewResponse(result, Guid.Empty, string.Empty, null, null);
            }
            return response;
        }
        /// <summary>
        /// For a valid request this only raises the before and after events; nothing on the
        /// connection changes.
        /// </summary>
        public static void UpdateSystemAuthenticationConfiguration(UpdateSystemAuthenticationConfigurationRequest request)
        {
            if (IsValidRequest(request))
            {
                RaiseBeforeUpdateSystemAuthentication(request.MessageInformation.ConnectionId);
                RaiseAfterUpdateSystemAuthentication(request.MessageInformation.ConnectionId);
            }
        }
        /// <summary>
        /// Removes the local connection before calling the service, then sends the connection id
        /// encrypted under the connection's symmetric key. The Connection fetched first stays
        /// usable after removal. Any exception, for example from a null implementation, is only
        /// written to the trace output, and Disconnected is then not raised.
        /// </summary>
        public static void Disconnect(IArchestrAService implementation, Guid connectionId)
        {
            try
            {
                RaiseBeforeDisconnect(connectionId);
                Connection connection = ConnectionRepository.GetSpecific(connectionId);
                ConnectionRepository.Remove(connectionId);
                AuthenticationData authenticationData = new AuthenticationData();
                byte[] initializationVector = null;
                authenticationData.Data = connection.Encypher(connection.Id.ToByteArray(), out initializationVector);
                authenticationData.InitializationVector = initializationVector;
                DisconnectRequest disconnectRequest = new DisconnectRequest(authenticationData);
                connection.Sign(disconnectRequest);
                implementation.Disconnect(disconnectRequest);
                RaiseAfterDisconnect(connectionId);
            }
            catch (System.Exception exception)
            {
                System.Diagnostics.Trace.WriteLine(exception.Message);
            }
        }
        /// <summary>
        /// Removes the connection only when the request is valid and its data decrypts to this
        /// connection's own 16-byte id. Otherwise it does nothing and reports no error.
        /// </summary>
        public static void Disconnect(DisconnectRequest request)
        {
            if (IsValidRequest(request))
            {
                Connection connection = ConnectionRepository.GetSpecific(request.MessageInformation.ConnectionId);
                AuthenticationData authenticationData = request.ConsumerAuthenticationData;
                if (authenticationData != null)
                {
                    byte[] consumerDisconnectRequestConnectionIdByteArray = connection.Decypher(authenticationData.Data, authenticationData.InitializationVector);
                    Guid consumerDisconnectRequestConnectionId = (consumerDisconnectRequestConnectionIdByteArray != null && consumerDisconnectRequestConnectionIdByteArray.Length == 16) ? new Guid(consumerDisconnectRequestConnectionIdByteArray) : Guid.Empty;
                    if(consumerDisconnectRequestConnectionId == connection.Id)
                    {
                        RaiseBeforeDisconnect(consumerDisconnectRequestConnectionId);
                        ConnectionRepository.Remove(consumerDisconnectRequestConnectionId);
                        RaiseAfterDisconnect(consumerDisconnectRequestConnectionId);
                    }
                }
            }
        }
        /// <summary>
        /// Skips signing when the lookup returns null, which leaves the message without
        /// MessageInformation changes.
        /// </summary>
        public static void Sign(ConnectedRequest request, Guid connectionId)
        {
            Connection connection = ConnectionRepository.GetSpecific(connectionId);
            if (connection != null)
            {
                connection.Sign(request);
            }
        }
        /// <summary>
        /// Static check used by the service operations. It finds the connection by the id stamped
        /// in the request and calls IsValid. Any exception, for instance from a null request, null
        /// MessageInformation or a null lookup result, becomes false. This path calls IsValid
        /// rather than ValidRequest, so message numbers are not tracked here.
        /// </summary>
        public static bool IsValidRequest(ConnectedRequest request)
        {
            bool returnValue = false;
            try
            {
                Connection connection = ConnectionRepository.GetSpecific(request.MessageInformation.ConnectionId);
                returnValue = connection.IsValid(request);
            }
            catch
            { 
            }
            return returnValue;
        }
        /// <summary>
        /// Applies the same lookup and IsValid check to a response; Result.Success is not examined
        /// here.
        /// </summary>
        public static bool IsValidResponse(ConnectedResponse response)
        {
            return Connection.IsValidRequest(response);
        }

        /// <summary>
        /// The static cipher wrappers look the connection up by id and delegate to it. Any failure
        /// returns an empty string or null, with a null IV, instead of throwing.
        /// </summary>
        public static string Encypher(string clearText, Guid connectionId, out byte[] initializationVector)
        {
            string encyphered = string.Empty;
            initializationVector = null;
            try
            {
                Connection connection = ConnectionRepository.GetSpecific(connectionId);
                encyphered = connection.Encypher(clearText, out initializationVector);
            }
            catch
            {
            }
            return encyphered;
        }
        public static byte[] Encypher(byte[] clearData, Guid connectionId, out byte[] initializationVector)
        {
            byte[] encyphered = null;
            initializationVector = null;
            try
            {
                Connection connection = ConnectionRepository.GetSpecific(connectionId);
                encyphered = connection.Encypher(clearData, out initializationVector);
            }
            catch
            {
            }
            return encyphered;
        }
        public static string Decypher(string cypherText, Guid connectionId, byte[] initializationVector)
        {
            string decyphered = string.Empty;
            try
            {
                Connection connection = ConnectionRepository.GetSpecific(connectionId);
                decyphered = connection.Decypher(cypherText, initializationVector);
            }
            catch
            {
            }
            return decyphered;
        }
        public static byte[] Decypher(byte[] cypherData, Guid connectionId, byte[] initializationVector)
        {
            byte[] decyphered = null;
            try
            {
                Connection connection = ConnectionRepository.GetSpecific(connectionId);
                decyphered = connection.Decypher(cypherData, initializationVector);
            }
            catch
            {
            }
            return decyphered;
        }

        /// <summary>
        /// The instance ciphers use the lazily derived SymmetricConnectionKey and the configured
        /// algorithm. Every exception is swallowed and yields an empty string or null, so callers
        /// must check the result.
        /// </summary>
        public string Encypher(string clearText, byte[] initializationVector)
        {
            string encyphered = string.Empty;             
            try
            {
                encyphered = CryptographyExtensions.Encypher(clearText, this.SymmetricConnectionKey, initializationVector, this.CryptographicConfiguration.SymmetricAlgorithm);
            }
            catch
            {
            }
            return encyphered;
        }
        /// <summary>
        /// This overload takes the IV the cipher generated and hands it back, and the caller must
        /// send it with the ciphertext. On failure the IV stays null.
        /// </summary>
        public string Encypher(string clearText, out byte[] initializationVector)
        {
            string encyphered = string.Empty;
            initializationVector = null;
            try
            {
                byte[] localInitializationVector;
                encyphered = CryptographyExtensions.Encypher(clearText, this.SymmetricConnectionKey, out localInitializationVector, this.CryptographicConfiguration.SymmetricAlgorithm);
                initializationVector = localInitializationVector;
            }
            catch
            {
            }
            return encyphered;
        }
        public byte[] Encypher(byte[] clearData, byte[] initializationVector)
        {
            byte[] encyphered = null;
            try
            {
                encyphered = CryptographyExtensions.Encypher(clearData, this.SymmetricConnectionKey, initializationVector, this.CryptographicConfiguration.SymmetricAlgorithm);
            }
            catch
            {
            }
            return encyphered;
        }
        public byte[] Encypher(byte[] clearData, out byte[] initializationVector)
        {
            byte[] encyphered = null;
            initializationVector = null;
            try
            {
                byte[] localInitializationVector;
                encyphered = CryptographyExtensions.Encypher(clearData, this.SymmetricConnectionKey, out localInitializationVector, this.CryptographicConfiguration.SymmetricAlgorithm);
                initializationVector = localInitializationVector;
            }
            catch
            {
            }
            return encyphered;
        }
        /// <summary>
        /// Decryption needs the IV used for encryption. Any failure, such as a wrong key or IV,
        /// yields an empty string rather than an exception.
        /// </summary>
        public string Decypher(string cypherText, byte[] initializationVector)
        {
            string decyphered = string.Empty;
            try
            {
                decyphered = CryptographyExtensions.Decypher(cypherText, this.SymmetricConnectionKey, initializationVector, this.CryptographicConfiguration.SymmetricAlgorithm);
            }
            catch
            {
            }
            return decyphered;
        }
        public byte[] Decypher(byte[] cypherData, byte[] initializationVector)
        {
            byte[] decyphered = null;
            try
            {
                decyphered = CryptographyExtensions.Decypher(cypherData, this.SymmetricConnectionKey, initializationVector, this.CryptographicConfiguration.SymmetricAlgorithm);
            }
            catch
            {
            }
            return decyphered;
        }
        /// <summary>
        /// Dispose(bool) releases nothing, so disposing does not remove the connection from
        /// ConnectionRepository.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Accepts each message number once. A number at or below the in-order mark, or one already
        /// parked, is rejected. The next expected number advances the mark, and a higher number is
        /// parked in the list. The sorted list is then walked to advance the mark, and parked
        /// numbers at or below it are dropped. Example: mark 3, receive 5, so [5] is parked.
        /// Receive 4: the mark becomes 4, the walk reaches 5, the mark becomes 5 and the list
        /// empties. A second 5 is rejected.
        /// </summary>
        public bool ValidRequest(ConnectedRequest request)
        {
            bool returnValue = this.IsValid(request);
            if (returnValue)
            {
                // Locks on the instance so concurrent messages on one connection update the mark
                // and the list together. Sign takes the same lock.
                lock (this)
                {
                    MessageInformation messageInformation = request.MessageInformation;
                    if (messageInformation.MessageNumber <= this.highestMessageNumberReceivedField)
                    {
                        returnValue = false;
                    }
                    else if (this.outOfSyncMessageNumbersField.Contains(messageInformation.MessageNumber))
                    {
                        returnValue = false;
                    }
                    else if (messageInformation.MessageNumber == (this.highestMessageNumberReceivedField + 1))
                    {
                        this.highestMessageNumberReceivedField = messageInformation.MessageNumber;
                    }
                    else
                    {
                        this.outOfSyncMessageNumbersField.Add(messageInformation.MessageNumber);
                    }
                    // One ascending pass is enough: each match raises the mark by one, so the next
                    // list entry can match in the same pass.
                    this.outOfSyncMessageNumbersField.Sort();
                    foreach (ulong messageNumber in this.outOfSyncMessageNumbersField)
                    {
                        if (messageNumber == (this.highestMessageNumberReceivedField + 1))
                        {
                            this.highestMessageNumberReceivedField = messageNumber;
                        }
                    }
                    List<ulong> numbersToRemove = new List<ulong>();
                    foreach (ulong messageNumber in this.outOfSyncMessageNumbersField)
                    {
                        if (messageNumber <= this.highestMessageNumberReceivedField)
                        {
                            numbersToRemove.Add(messageNumber);
                        }
                    }
                    foreach (ulong numberToRemove in numbersToRemove)
                    {
                        this.outOfSyncMessageNumbersField.Remove(numberToRemove);
                    }
                }
            }
            return returnValue;
        }
        /// <summary>
        /// Besides the sequence check, this requires a non-null response whose Result reports
        /// success. A failed response does not consume its message number.
        /// </summary>
        public bool ValidResponse(ConnectedResponse response)
        {
            return response != null && response.Result != null && response.Result.Success && this.ValidRequest(response);
        }

        /// <summary>
        /// Only checks that the request is non-null; the connection's keys and message numbers are
        /// not consulted here.
        /// </summary>
        public bool IsValid(ConnectedRequest request)
        {
            bool returnValue = false;
            if (request != null)
            {
                returnValue = true;
            }
            return returnValue;
        }
        /// <summary>
        /// Stamps the connection id and the next outgoing number, creating MessageInformation with
        /// an empty SecurityToken when it is missing. It then replaces MessageSignature with a
        /// newly constructed instance. The lock keeps numbers unique when several threads sign on
        /// one connection.
        /// </summary>
        public void Sign(ConnectedRequest request)
        {
            if (request != null)
            {
                lock (this)
                {
                    if (request.MessageInformation == null)
                    {
                        request.MessageInformation = new MessageInformation()
                        {
                            SecurityToken = string.Empty
                        };
                    }
                    request.MessageInformation.ConnectionId = this.connectionIdField;
                    // Post-increment: the first message gets 1, which matches the peer's starting
                    // mark of 0.
                    request.MessageInformation.MessageNumber = this.nextMessageNumberField++;
                    request.MessageSignature = null;
                    request.MessageSignature = new MessageSignature();
                }
            }
        }

        /// <summary>
        /// Verifier's form of the proof: an HMAC of leftPart followed by rightPart, appended to
        /// that data and then encrypted with the given IV. Passing the sender's IV makes equal
        /// keys, secret and inputs produce equal bytes for comparison. Throws ArgumentNullException
        /// for any null argument.
        /// </summary>
        public byte[] CalculateAuthenticationData(byte[] leftPart, byte[] rightPart, byte[] initializationVector)
        {
            if (leftPart == null)
            {
                throw new ArgumentNullException("leftPart");
            }
            if (rightPart == null)
            {
                throw new ArgumentNullException("rightPart");
            }
            if (initializationVector == null)
            {
                throw new ArgumentNullException("initializationVector");
            }
            byte[] authenticationData = leftPart.Concatenate(rightPart);
            byte[] firstEncyphement = null;
            byte[] secrect = null;
            // The secret is the solution's shared secret decoded from Base64 when a solution name
            // is set, the session key when a token is set, and otherwise the Default solution's
            // secret. A non-empty session key then overrides whichever was chosen.
            if (!string.IsNullOrEmpty(this.solutionNameField))
            {
                secrect = SolutionConfigurationRepository.GetSpecific(this.solutionNameField).SharedSecret.FromBase64ToByteArray();
            }
            else if (!string.IsNullOrEmpty(this.securityTokenField))
            {
                secrect = sessionKeyField;
            }
            else
            {
                secrect = SolutionConfigurationRepository.Default.SharedSecret.FromBase64ToByteArray();
            }
            if (sessionKeyField != null && sessionKeyField.Length > 0)
            {
                secrect = sessionKeyField;
            }
            // The configured hash selects the HMAC. With SHA-256, the result is the two keys
            // followed by a 32-byte MAC.
            using (HMAC signer = CryptographyExtensions.GetHMACAlgorithm(this.CryptographicConfiguration.Hash, secrect))
            {
                byte[] signature = signer.ComputeHash(authenticationData);
                firstEncyphement = authenticationData.Concatenate(signature);
            }
            // If no encryption has happened yet on this connection, this call also performs the
            // first derivation of the symmetric key.
            return this.Encypher(firstEncyphement, initializationVector);
        }
        /// <summary>
        /// Sender's form of the proof above, with the same secret choice and HMAC. The cipher
        /// chooses the IV and returns it through initializationVector for the peer to reuse.
        /// </summary>
        public byte[] CalculateAuthenticationData(byte[] leftPart, byte[] rightPart, out byte[] initializationVector)
        {
            if (leftPart == null)
            {
                throw new ArgumentNullException("leftPart");
            }
            if (rightPart == null)
            {
                throw new ArgumentNullException("rightPart");
            }
            byte[] authenticationData = leftPart.Concatenate(rightPart);
            byte[] firstEncyphement = null;
            byte[] secrect = null;
            if (!string.IsNullOrEmpty(this.solutionNameField))
            {
                secrect = SolutionConfigurationRepository.GetSpecific(this.solutionNameField).SharedSecret.FromBase64ToByteArray();
            }
            else if (!string.IsNullOrEmpty(this.securityTokenField))
            {
                secrect = sessionKeyField;
            }
            else
            {
                secrect = SolutionConfigurationRepository.Default.SharedSecret.FromBase64ToByteArray();
            }
            if (sessionKeyField != null && sessionKeyField.Length > 0)
            {
                secrect = sessionKeyField;
            }
            using (HMAC signer = CryptographyExtensions.GetHMACAlgorithm(this.CryptographicConfiguration.Hash, secrect))
            {
                byte[] signature = signer.ComputeHash(authenticationData);
                firstEncyphement = authenticationData.Concatenate(signature);
            }
            initializationVector = null;
            return this.Encypher(firstEncyphement, out initializationVector);
        }    

        /// <summary>
        /// A single settings instance that supplies the default connection lifetime for new
        /// connections and for Connect and Renew responses.
        /// </summary>
        private static readonly SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Properties.Settings ApplicationSettings = new SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Properties.Settings();
        /// <summary>
        /// Derived once from the peer's public key and the private key, then cached and never
        /// recomputed. The remote key must therefore be final before the first encryption or
        /// decryption.
        /// </summary>
        private byte[] SymmetricConnectionKey
        {
            get
            {
                if (connectionKeyField == null)
                {
                    connectionKeyField = CalculateConnectionKey(remotePublicKeyField, privateKeyField, CryptographicConfiguration.Prime);
                }
                return this.connectionKeyField;
            }
        }
        /// <summary>
        /// One shared cryptographic random generator supplies the bytes for every private key.
        /// </summary>
        private static readonly System.Security.Cryptography.RandomNumberGenerator mRANDOM = System.Security.Cryptography.RandomNumberGenerator.Create();
    }
}
