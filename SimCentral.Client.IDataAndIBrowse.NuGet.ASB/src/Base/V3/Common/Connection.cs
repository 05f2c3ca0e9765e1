/*
 * Runs a Diffie-Hellman style key agreement between a consumer and a service. Each side keeps one
 * Connection per connection id in ConnectionRepository. The consumer's static Connect sends its
 * public key through IArchestrAService, checks the service's HMAC-tagged and encrypted
 * authentication data, then proves itself through AuthenticateMe; the service-side Connect and
 * AuthenticateMe overloads answer those calls. Renew replaces a connection with a fresh key pair,
 * and Disconnect removes one, each by sending the old id encrypted under the old connection key.
 * Sign numbers every outgoing message and ValidRequest refuses replayed numbers, while the static
 * events report each step.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Numerics;
using System.Security.Cryptography;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Common.Configuration;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Properties;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common {
    /// <summary>
    /// Holds one side's key pair, derived connection key, handshake flags and message-number state
    /// for one connection id. The constructors are private, so instances are built only inside the
    /// static handshake methods of this class, and they stay in ConnectionRepository until removed.
    /// </summary>
    [Serializable]
    public class Connection : IDisposable {
        
        /// <summary>
        /// Shared by every instance; GetPrivateKey draws each private key's random bytes from it.
        /// </summary>
        private static readonly RandomNumberGenerator mRANDOM = RandomNumberGenerator.Create();

        /// <summary>
        /// Every event is raised with a null sender and event args that carry the connection id or
        /// ids involved.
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
        /// The Before raisers call handlers synchronously on the caller's thread, so an exception
        /// from a handler propagates into the handshake method that raised it.
        /// </summary>
        internal static void RaiseBeforeConnect(Guid connectionId) {
            if (Connecting != null)
                Connecting(null, new ConnectEventArgs(connectionId));
        }

        internal static void RaiseAfterConnect(Guid connectionId) {
            // The delegate is copied into a local before the task is built, so the task invokes
            // the handler list as it was at raise time. Handlers run on a newly started Task and
            // the caller does not wait for them.
            var handler = Connected;
            if (handler != null) {
                var t = new Task(() => handler(null, new ConnectEventArgs(connectionId)));
                t.Start();
            }
        }

        internal static void RaiseBeforeAuthenticateMe(Guid connectionId) {
            if (AuthenticatingMe != null)
                AuthenticatingMe(null, new AuthenticateMeEventArgs(connectionId, false));
        }

        internal static void RaiseAfterAuthenticateMe(Guid connectionId, bool consumerAuthenticated) {
            var handler = AuthenticatedMe;
            if (handler != null) {
                var t = new Task(() => handler(null, new AuthenticateMeEventArgs(connectionId, consumerAuthenticated)));
                t.Start();
            }
        }

        internal static void RaiseBeforeRenew(Guid oldConnectionId, Guid newConnectionId) {
            if (Renewing != null)
                Renewing(null, new RenewEventArgs(oldConnectionId, newConnectionId));
        }

        internal static void RaiseAfterRenew(Guid oldConnectionId, Guid newConnectionId) {
            var handler = Renewed;
            if (handler != null) {
                var t = new Task(() => handler(null, new RenewEventArgs(oldConnectionId, newConnectionId)));
                t.Start();
            }
        }

        internal static void RaiseBeforeUpdateSystemAuthentication(Guid connectionId) {
            if (UpdatingSystemAuthentication != null)
                UpdatingSystemAuthentication(null, new UpdateSystemAuthenticationEventArgs(connectionId));
        }

        internal static void RaiseAfterUpdateSystemAuthentication(Guid connectionId) {
            var handler = UpdatedSystemAuthentication;
            if (handler != null) {
                var t = new Task(() => handler(null, new UpdateSystemAuthenticationEventArgs(connectionId)));
                t.Start();
            }
        }

        internal static void RaiseBeforeDisconnect(Guid connectionId) {
            if (Disconnecting != null)
                Disconnecting(null, new DisconnectEventArgs(connectionId));
        }

        internal static void RaiseAfterDisconnect(Guid connectionId) {
            var handler = Disconnected;
            if (handler != null) {
                var t = new Task(() => handler(null, new DisconnectEventArgs(connectionId)));
                t.Start();
            }
        }

        // Shared variables
        private Guid connectionIdField = Guid.Empty;
        private byte[] privateKeyField;
        private byte[] localPublicKeyField;
        private byte[] remotePublicKeyField;
        private ConnectionRole roleField = ConnectionRole.Service;
        private byte[] connectionKeyField;
        private bool successfulConnectField;
        private bool successfulAuthenticateMeField;
        /// <summary>
        /// The highest number for which it and every lower number have been accepted. It starts at
        /// 0, so the peer's first message, numbered 1, is accepted.
        /// </summary>
        private ulong highestMessageNumberReceivedField;
        /// <summary>
        /// Accepted numbers that arrived ahead of a gap. ValidRequest keeps this list sorted and
        /// drains it as the gaps fill.
        /// </summary>
        private List<ulong> outOfSyncMessageNumbersField = new List<ulong>();
        /// <summary>
        /// Local clock time (DateTime.Now) at construction.
        /// </summary>
        private DateTime timeCreatedField = DateTime.Now;
        /// <summary>
        /// The consumer side overwrites this default with the lifetime the service returns from
        /// Connect or Renew.
        /// </summary>
        private TimeSpan connectionLifeTimeField = ApplicationSettings.DefaultConnectionLifetime;

        CryptographicConfiguration cryptographicConfigurationField;

        public ConnectionRole Role { get { return roleField; } }

        public CryptographicConfiguration CryptographicConfiguration {
            get {
                // Falls back to the repository default when no configuration was stored on this
                // instance.
                CryptographicConfiguration result = cryptographicConfigurationField;
                if (cryptographicConfigurationField == null)
                    result = CryptographicConfigurationRepository.Default;
                return result;
            }
        }

        // Client variables
        private string solutionNameField = SolutionConfigurationRepository.DefaultKey;
        private string securityTokenField = string.Empty;
        /// <summary>
        /// Sign stamps this number on an outgoing message and then increments it, so the first
        /// message carries 1.
        /// </summary>
        private ulong nextMessageNumberField = 1;
        /// <summary>
        /// Null in the solution-name path. In the token path the constructor sets a 256-byte array,
        /// and CalculateAuthenticationData uses it as the HMAC key in place of any solution secret.
        /// </summary>
        private byte[] sessionKeyField;

        public bool SuccessfulConnect { get { return successfulConnectField; } }

        public bool SuccessfulAuthenticateMe { get { return successfulAuthenticateMeField; } }

        /// <summary>
        /// Returns a copy so callers cannot change the stored key bytes; the Clone call throws if
        /// the key has not been set yet.
        /// </summary>
        public byte[] RemotePublicKey { get { return (byte[])remotePublicKeyField.Clone(); } }

        public byte[] LocalPublicKey { get { return (byte[])localPublicKeyField.Clone(); } }

        public Guid Id { get { return connectionIdField; } }

        /// <summary>
        /// Builds this side's proof: the local public key followed by the remote one, HMAC-tagged
        /// and encrypted under the connection key with a freshly generated IV.
        /// </summary>
        public AuthenticationData ConnectionAuthenticationData {
            get {
                AuthenticationData result = new AuthenticationData();
                byte[] iv;
                result.Data = CalculateAuthenticationData(localPublicKeyField, remotePublicKeyField, out iv);
                result.InitializationVector = iv;
                return result;
            }
        }

        public DateTime TimeCreated { get { return timeCreatedField; } }

        public TimeSpan ConnectionLifetime {
            get { return connectionLifeTimeField; }
            set { connectionLifeTimeField = value; }
        }

        /// <summary>
        /// Computed on first use from the remote public key and then cached. The remote public key
        /// must therefore be set before any encryption, decryption or authentication data is
        /// produced, and a later change to remotePublicKeyField does not change the cached key.
        /// </summary>
        byte[] SymmetricConnectionKey {
            get {
                if (connectionKeyField == null)
                    connectionKeyField = CalculateConnectionKey(remotePublicKeyField, privateKeyField, CryptographicConfiguration.Prime);
                return connectionKeyField;
            }
        }

        /// <summary>
        /// Builds a Service connection with a new id and a private key sized from the default
        /// configuration. Unlike the other constructor, it computes no public key.
        /// </summary>
        Connection()
        {
            // Server constructor
            connectionIdField = Guid.NewGuid();
            roleField = ConnectionRole.Service;
            privateKeyField = GetPrivateKey(CryptographicConfigurationRepository.Default.KeySize);
            cryptographicConfigurationField = CryptographicConfigurationRepository.Default;
        }

        /// <summary>
        /// The key selector decides which shared secret later keys the authentication data: a
        /// solution name, or a user token that brings a 256-byte session key. With no explicit
        /// configuration it looks one up by solution name; that name is empty in the token path, so
        /// the default configuration is used there. It then draws a private key of KeySize bytes
        /// and derives the public key from it.
        /// </summary>
        Connection(ConnectionRole role, string keySelector, SharedKeySelectorType keySelectorType, CryptographicConfiguration cryptographicConfiguration = null) {
            connectionIdField = Guid.NewGuid();
            roleField = role;
            cryptographicConfigurationField = cryptographicConfiguration;

            switch (keySelectorType) {
                case SharedKeySelectorType.SolutionName:
                    solutionNameField = keySelector;
                    securityTokenField = string.Empty;
                    sessionKeyField = null;
                    break;
                case SharedKeySelectorType.UserAuthenticationToken:
                    solutionNameField = string.Empty;
                    securityTokenField = keySelector;
                    // Placeholder for the 256-byte shared session key
                    sessionKeyField = new byte[256];
                    break;
            }

            if (cryptographicConfigurationField == null) {
                if (!string.IsNullOrEmpty(solutionNameField))
                    cryptographicConfigurationField = CryptographicConfigurationRepository.GetSpecific(solutionNameField);
                else
                    cryptographicConfigurationField = CryptographicConfigurationRepository.Default;
            }

            privateKeyField = GetPrivateKey(cryptographicConfigurationField.KeySize);

            localPublicKeyField = CalculatePublicKey(privateKeyField, cryptographicConfigurationField.Prime, cryptographicConfigurationField.Generator);
        }

        /// <summary>
        /// Fills length random bytes, reads them as a little-endian two's-complement BigInteger and
        /// takes the absolute value so the exponent is non-negative. ToByteArray may add a sign
        /// byte: a single random byte 0x80 reads as -128, becomes 128 and is returned as 0x80 0x00,
        /// while 0xFF reads as -1 and comes back as 0x01. A length of zero or less returns null.
        /// </summary>
        static byte[] GetPrivateKey(int length) {
            byte[] result = null;
            if (length > 0) {
                result = new byte[length];
                mRANDOM.GetBytes(result);
                BigInteger privateKeyInteger = new BigInteger(result);
                if (privateKeyInteger < 0)
                    privateKeyInteger = (-1) * privateKeyInteger;
                result = privateKeyInteger.ToByteArray();
            }
            return result;
        }

        /// <summary>
        /// The public key is generator^privateKey mod prime; with textbook numbers prime 23,
        /// generator 5 and private key 6, the result is 8. All arrays are read as little-endian
        /// two's-complement integers, so prime and generator must be stored in that form.
        /// </summary>
        static byte[] CalculatePublicKey(byte[] privateKey, byte[] prime, byte[] generator) {
            BigInteger primeBigInteger = new BigInteger(prime);
            BigInteger generatorBigInteger = new BigInteger(generator);
            BigInteger privateKeyBigInteger = new BigInteger(privateKey);

            byte[] result = BigInteger.ModPow(generatorBigInteger, privateKeyBigInteger, primeBigInteger).ToByteArray();
            return result;
        }

        /// <summary>
        /// The shared key is remotePublic^localPrivate mod prime, and both sides reach the same
        /// value. With prime 23 and generator 5, private keys 6 and 15 give public keys 8 and 19,
        /// and both 19^6 mod 23 and 8^15 mod 23 equal 2.
        /// </summary>
        static byte[] CalculateConnectionKey(byte[] remotePublicKey, byte[] localPrivateKey, byte[] prime) {
            byte[] result = null;

            BigInteger primeBigInteger = new BigInteger(prime);
            BigInteger remotePublicBigInteger = new BigInteger(remotePublicKey);
            BigInteger privateKeyBigInteger = new BigInteger(localPrivateKey);

            result = BigInteger.ModPow(remotePublicBigInteger, privateKeyBigInteger, primeBigInteger).ToByteArray();
            return result;
        }

        /// <summary>
        /// Returns false both when the id is unknown to ConnectionRepository and when the handshake
        /// did not set the flag.
        /// </summary>
        public static bool ConnectSuccessful(Guid connectionId) {
            bool result = false;
            Connection conn = ConnectionRepository.GetSpecific(connectionId);
            if (conn != null)
                result = conn.successfulConnectField;
            return result;
        }

        public static bool AuthenticateMeSuccessful(Guid connectionId) {
            bool result = false;
            Connection conn = ConnectionRepository.GetSpecific(connectionId);
            if (conn != null)
                result = conn.successfulAuthenticateMeField;
            return result;
        }

        /// <summary>
        /// Runs the consumer handshake. On success connectionId holds the new id and the connection
        /// stays registered. On any failure connectionId is set back to Guid.Empty and the
        /// connection is removed. Only a null implementation throws; other exceptions are traced
        /// and swallowed.
        /// </summary>
        public static void Connect(IArchestrAService implementation, string solutionName, string securityToken, CryptographicConfiguration cryptographicConfiguration, out Guid connectionId) {
            if (implementation == null)
                throw new ArgumentNullException("implementation");

            connectionId = Guid.Empty;
            try {
                CryptographicConfiguration cryptoConfiguration = cryptographicConfiguration;
                SharedKeySelectorType keySelectorType = SharedKeySelectorType.SolutionName;
                string keySelector = solutionName;

                // The configuration travels in the request, so the service builds its side with
                // the same prime, generator and key size.
                if (cryptoConfiguration == null) {
                    if (!string.IsNullOrEmpty(solutionName))
                        cryptoConfiguration = CryptographicConfigurationRepository.GetSpecific(solutionName);
                    else
                        cryptoConfiguration = CryptographicConfigurationRepository.Default;
                }

                // A non-empty security token takes precedence over the solution name as key
                // selector, but both values still go into the request.
                if (!string.IsNullOrEmpty(securityToken)) {
                    keySelector = securityToken;
                    keySelectorType = SharedKeySelectorType.UserAuthenticationToken;
                }

                // Create a connection object
                Connection conn = new Connection(ConnectionRole.Consumer, keySelector, keySelectorType, cryptoConfiguration);
                // The connection is added before the call so it can be found by id while the
                // response is checked. connectionId is filled in only after this point, so the
                // catch blocks remove nothing if construction or Add throws.
                ConnectionRepository.Add(conn);

                // Create the connection request
                PublicKey publicKey = new PublicKey();
                connectionId = conn.Id;
                publicKey.Data = conn.LocalPublicKey;
                ConnectRequest request = new ConnectRequest(connectionId, solutionName, securityToken, publicKey, cryptoConfiguration);

                // Call the connection request service method
                ConnectResponse response = null;
                RaiseBeforeConnect(connectionId);

                response = implementation.Connect(request);

                // The service's public key is stored before verification because
                // CalculateAuthenticationData and the lazily computed connection key both need it.
                if (response != null && response.Result != null && response.Result.Success && response.ServicePublicKey != null) {
                    conn.remotePublicKeyField = response.ServicePublicKey.Data;
                    // The service built its data as its own key followed by ours. Verification
                    // therefore recomputes remote-then-local with the IV the service sent, and a
                    // CompareTo result of zero counts as a match. ValidResponse also passes the
                    // response's message number through this connection's replay check.
                    AuthenticationData serviceAuthenticationData = response.ServiceAuthenticationData;
                    // Test the session and the service's authentication data
                    if (conn.ValidResponse(response) && serviceAuthenticationData != null && serviceAuthenticationData.Data != null
                        && serviceAuthenticationData.Data.CompareTo(conn.CalculateAuthenticationData(conn.remotePublicKeyField, conn.localPublicKeyField, serviceAuthenticationData.InitializationVector)) == 0) {
                        conn.successfulConnectField = true;
                        // The lifetime from the service replaces the default one.
                        conn.ConnectionLifetime = response.ConnectionLifetimeTimeSpan;
                        RaiseAfterConnect(connectionId);

                        // Set the client connection data
                        AuthenticationData ad = new AuthenticationData();
                        byte[] iv;
                        // The consumer's proof puts its own key first, the reverse order of the
                        // service's proof.
                        ad.Data = conn.CalculateAuthenticationData(conn.localPublicKeyField, conn.remotePublicKeyField, out iv);
                        ad.InitializationVector = iv;

                        AuthenticateMeRequest authenicateMeRequest = new AuthenticateMeRequest(ad);

                        // Sign new request
                        conn.Sign(authenicateMeRequest);

                        RaiseBeforeAuthenticateMe(connectionId);

                        // Call the authenticate method
                        AuthenticateMeResponse authenticateMeResponse = implementation.AuthenticateMe(authenicateMeRequest);

                        // Test the session
                        if (conn.ValidResponse(authenticateMeResponse))
                            // Set the agent authentication result
                            conn.successfulAuthenticateMeField = authenticateMeResponse.Result.Success;

                        // Raised even when AuthenticateMe failed, with the outcome in the event
                        // args. The connection stays registered and marked connected either way.
                        RaiseAfterAuthenticateMe(connectionId, conn.successfulAuthenticateMeField);
                    } else {
                        // Remove the connection from the connection list if the initial Connect was unsuccessful
                        ConnectionRepository.Remove(connectionId);
                        // Both failure branches undo the earlier Add, so a rejected handshake
                        // leaves no entry behind.
                        connectionId = Guid.Empty;
                    }
                } else {
                    // Remove the connection from the connection list if the initial Connect was unsuccessful
                    ConnectionRepository.Remove(connectionId);
                    connectionId = Guid.Empty;
                }
            } catch (FaultException fe) {
                // FaultExceptions are exceptions we can trust so log them
                Trace.WriteLine(fe.Message);

                // Log the details of the exception if possible
                MessageFault detail = fe.CreateMessageFault();

                // Test to see if we can get the details of the exception,
                // this will tell us which method made this exception.
                if (detail.HasDetail) {
                    // The detail is read as ExceptionDetail only when the element at the reader
                    // has that name; its stack trace is then traced.
                    XmlReader reader = detail.GetReaderAtDetailContents();
                    if (reader.Name == "ExceptionDetail") {
                        ExceptionDetail ed = detail.GetDetail<ExceptionDetail>();

                        // Write the stack trace in case the method failed on the server side
                        Trace.WriteLine(ed.StackTrace);
                    }
                } // if fe.HasDetail
                // The cleanup here matches the non-exception failure path.
                if (connectionId != Guid.Empty) {
                    ConnectionRepository.Remove(connectionId);
                    connectionId = Guid.Empty;
                }
            } catch (Exception ex) {
                Trace.WriteLine(ex.Message);
                if (connectionId != Guid.Empty) {
                    ConnectionRepository.Remove(connectionId);
                    connectionId = Guid.Empty;
                }
            }
        }

        /// <summary>
        /// Service side of Connect. It returns null when the request or the consumer's public key
        /// is missing. Otherwise it registers a Service connection under the id the consumer chose
        /// and answers with its own public key and proof.
        /// </summary>
        public static ConnectResponse Connect(ConnectRequest request) {
            ConnectResponse result = null;

            // Test the publicKey
            if (request != null && request.ConsumerPublicKey != null) {
                SharedKeySelectorType keySelectorType = SharedKeySelectorType.SolutionName;
                string keySelector = request.SolutionName;
                // Test the session token
                if (!string.IsNullOrEmpty(request.SecurityToken)) {
                    keySelectorType = SharedKeySelectorType.UserAuthenticationToken;
                    keySelector = request.SecurityToken;
                }

                // Create a connection object
                Connection conn = new Connection(ConnectionRole.Service, keySelector, keySelectorType, request.CryptographicConfiguration);

                // Set the local public key for the remote user
                conn.localPublicKeyField = CalculatePublicKey(conn.privateKeyField, conn.CryptographicConfiguration.Prime, conn.CryptographicConfiguration.Generator);

                // Override the connectionId with the one assigned by the remote user
                conn.connectionIdField = request.ConnectionId;

                // Store the remote user's public key candidate for later testing
                conn.remotePublicKeyField = request.ConsumerPublicKey.Data;

                // Add the connection to the repository
                ConnectionRepository.Add(conn);

                // Raised after Add, so handlers can already look the connection up by id.
                RaiseBeforeConnect(conn.connectionIdField);

                // Set ArchestrA result, we're authorized :-)
                ArchestrAResult archestrAResult = ArchestrAResult.Create();

                // Set the client connection data
                PublicKey publicKey = new PublicKey();
                AuthenticationData authenticationData = new AuthenticationData();

                // Set the client connection data
                publicKey.Data = conn.LocalPublicKey;
                byte[] iv;
                // The service's proof is its own key followed by the consumer's; the consumer
                // checks it by recomputing remote-then-local.
                authenticationData.Data = conn.CalculateAuthenticationData(conn.localPublicKeyField, conn.remotePublicKeyField, out iv);
                authenticationData.InitializationVector = iv;

                // Create the Connect response
                result = new ConnectResponse(archestrAResult, publicKey, authenticationData, ApplicationSettings.DefaultConnectionLifetime);

                // Sign new request
                conn.Sign(result);
                // The connection is marked connected before the consumer has proved itself;
                // successfulAuthenticateMeField stays false until AuthenticateMe succeeds.
                conn.successfulConnectField = true;

                RaiseAfterConnect(conn.connectionIdField);
            }
            return result;
        }

        /// <summary>
        /// Service side of AuthenticateMe. The result starts as a success and only gains error
        /// messages. A request that fails IsValidRequest, for example because its connection id is
        /// unknown, gets InvalidRequest and raises no events.
        /// </summary>
        public static AuthenticateMeResponse AuthenticateMe(AuthenticateMeRequest request) {
            // Set ArchestrA result, we're authorized (default)
            ArchestrAResult archestrAResult = ArchestrAResult.Create();
            AuthenticateMeResponse result = new AuthenticateMeResponse(archestrAResult);

            if (IsValidRequest(request)) {
                bool consumerAuthenticated = false;

                RaiseBeforeAuthenticateMe(request.MessageInformation.ConnectionId);

                try {
                    Connection conn = ConnectionRepository.GetSpecific(request.MessageInformation.ConnectionId);
                    // Recomputes the consumer's proof as remote-then-local using the consumer's
                    // IV. A match sets the connection's authenticated flag to true; a mismatch
                    // sets it to false and adds InvalidRequest.
                    byte[] authenticationDataCandidate = conn.CalculateAuthenticationData(conn.remotePublicKeyField, conn.localPublicKeyField, request.ConsumerAuthenticationData.InitializationVector);

                    conn.successfulAuthenticateMeField = request.ConsumerAuthenticationData.Data.CompareTo(authenticationDataCandidate) == 0;
                    consumerAuthenticated = conn.successfulAuthenticateMeField;
                    if (!consumerAuthenticated)
                        archestrAResult.AddErrorMessage(Resources.InvalidRequest);

                    // Sign new request
                    conn.Sign(result);
                } catch (Exception ex) {
                    // Any failure, such as missing authentication data, is reported in the result
                    // and leaves consumerAuthenticated false.
                    archestrAResult.AddException(ex);
                }

                RaiseAfterAuthenticateMe(request.MessageInformation.ConnectionId, consumerAuthenticated);
            }
            else
                archestrAResult.AddErrorMessage(Resources.InvalidRequest);

            return result;
        }

        /// <summary>
        /// Replaces a connection with a fresh key pair and returns the new id on success. It
        /// returns Guid.Empty otherwise, including when implementation is null or the current id is
        /// unknown. At the end the new connection is removed on failure and the old one on success.
        /// </summary>
        public static Guid Renew(IArchestrAService implementation, CryptographicConfiguration cryptographicConfiguration, Guid currentConnectionId) {
            Guid result = Guid.Empty;
            if (implementation != null) {
                Connection conn = ConnectionRepository.GetSpecific(currentConnectionId);
                if (conn != null) {
                    CryptographicConfiguration cryptoConfiguration = cryptographicConfiguration;
                    // Without an explicit configuration, the old connection's values are copied
                    // field by field into a new object, so the request carries the same
                    // parameters.
                    if (cryptoConfiguration == null) {
                        cryptoConfiguration = new CryptographicConfiguration();
                        cryptoConfiguration.Generator = conn.CryptographicConfiguration.Generator;
                        cryptoConfiguration.Hash = conn.CryptographicConfiguration.Hash;
                        cryptoConfiguration.Prime = conn.CryptographicConfiguration.Prime;
                        cryptoConfiguration.SymmetricAlgorithm = conn.CryptographicConfiguration.SymmetricAlgorithm;
                        cryptoConfiguration.KeySize = conn.CryptographicConfiguration.KeySize;
                    }

                    // The new connection keeps the old key selector, so the same shared-secret or
                    // session-key rule keys its authentication data.
                    string keySelector = conn.solutionNameField;
                    SharedKeySelectorType keySelectorType = SharedKeySelectorType.SolutionName;
                    if (!string.IsNullOrEmpty(conn.securityTokenField)) {
                        keySelector = conn.securityTokenField;
                        keySelectorType = SharedKeySelectorType.UserAuthenticationToken;
                    }
                    Connection newConnection = new Connection(ConnectionRole.Consumer, keySelector, keySelectorType, cryptoConfiguration);
                    ConnectionRepository.Add(newConnection);

                    // Encypher the old connection id
                    AuthenticationData ad = new AuthenticationData();
                    byte[] iv;
                    // Proof for the renewal: the old id encrypted under the old connection key.
                    // The service decrypts it with its copy of that key and compares the result
                    // with the id in the message header.
                    ad.Data = conn.Encypher(conn.Id.ToByteArray(), out iv);
                    ad.InitializationVector = iv;

                    PublicKey publicKey = new PublicKey();
                    publicKey.Data = newConnection.LocalPublicKey;

                    // The request is signed by the old connection, so its header carries the old
                    // id and the next old message number, and the service looks the old connection
                    // up from it.
                    RenewRequest request = new RenewRequest(ad, newConnection.Id, publicKey, cryptoConfiguration);

                    // Sign new request
                    conn.Sign(request);

                    RaiseBeforeRenew(currentConnectionId, newConnection.connectionIdField);
                    RenewResponse response = implementation.Renew(request);
                    if (response != null && response.NewServicePublicKey != null)
                        newConnection.remotePublicKeyField = response.NewServicePublicKey.Data;
                    // The service signs this response with its new connection, whose numbering
                    // starts at 1, so newConnection's replay state, starting at 0, accepts it.
                    if (newConnection.ValidResponse(response) && response.NewServiceAuthenticationData != null && response.NewServiceAuthenticationData.Data != null
                        && response.NewServiceAuthenticationData.Data.CompareTo(newConnection.CalculateAuthenticationData(newConnection.remotePublicKeyField, newConnection.localPublicKeyField, response.NewServiceAuthenticationData.InitializationVector)) == 0) {
                        result = newConnection.Id;
                        newConnection.successfulConnectField = true;
                        // The new connection inherits the authenticated state, so the consumer
                        // does not repeat AuthenticateMe.
                        newConnection.successfulAuthenticateMeField = conn.successfulAuthenticateMeField;
                        newConnection.ConnectionLifetime = response.NewConnectionLifetimeTimeSpan;
                    }

                    // Raised whether or not the renewal succeeded.
                    RaiseAfterRenew(currentConnectionId, newConnection.connectionIdField);

                    if (result == Guid.Empty)
                        ConnectionRepository.Remove(newConnection.connectionIdField);
                    else
                        ConnectionRepository.Remove(currentConnectionId);
                }
            }
            return result;
        }

        /// <summary>
        /// Service side of Renew. It looks up the old connection named in the header and decrypts
        /// the consumer's proof with that connection's key. It accepts only when the result is
        /// exactly 16 bytes equal to the old id and a new public key is present.
        /// </summary>
        public static RenewResponse Renew(RenewRequest request) {
            RenewResponse response = null;

            ArchestrAResult archestrAResult = ArchestrAResult.Create();

            if (IsValidRequest(request)) {
                Guid oldConnectionId = request.MessageInformation.ConnectionId;
                Guid newConnectionId = request.NewConnectionId;
                Connection conn = ConnectionRepository.GetSpecific(oldConnectionId);
                AuthenticationData encryptedData = request.ConsumerAuthenticationData;
                if (encryptedData != null) {
                    byte[] decryptedData = conn.Decypher(encryptedData.Data, encryptedData.InitializationVector);

                    // new Guid needs exactly 16 bytes, so any other decrypt result, or null on
                    // failure, becomes Guid.Empty and fails the id check.
                    Guid decryptedConnectionId = (decryptedData != null && decryptedData.Length == 16) ? new Guid(decryptedData) : Guid.Empty;
                    if (decryptedConnectionId == oldConnectionId && request.NewConsumerPublicKey != null) {
                        string keySelector = conn.solutionNameField;
                        SharedKeySelectorType keySelectorType = SharedKeySelectorType.SolutionName;
                        if (!string.IsNullOrEmpty(conn.securityTokenField)) {
                            keySelector = conn.securityTokenField;
                            keySelectorType = SharedKeySelectorType.UserAuthenticationToken;
                        }

                        // The new connection is built from the request's configuration, while the
                        // key selector is copied from the old connection.
                        Connection newConnection = new Connection(ConnectionRole.Service, keySelector, keySelectorType, request.CryptographicConfiguration);

                        // Set the local public key for the remote user
                        newConnection.localPublicKeyField = CalculatePublicKey(newConnection.privateKeyField, newConnection.CryptographicConfiguration.Prime, newConnection.CryptographicConfiguration.Generator);

                        // Override the connectionId with the one assigned by the remote user
                        newConnection.connectionIdField = newConnectionId;

                        // Store the remote user's public key for later testing
                        newConnection.remotePublicKeyField = request.NewConsumerPublicKey.Data;

                        // Both handshake flags carry over, so the renewed connection counts as
                        // connected and authenticated exactly when the old one did.
                        newConnection.successfulConnectField = conn.successfulConnectField;
                        newConnection.successfulAuthenticateMeField = conn.successfulAuthenticateMeField;

                        // Renew the connection: add an extra active connection and remove the original one
                        PublicKey publicKey = new PublicKey();
                        AuthenticationData authenticationData = new AuthenticationData();

                        publicKey.Data = newConnection.LocalPublicKey;
                        byte[] iv;
                        authenticationData.Data = newConnection.CalculateAuthenticationData(newConnection.localPublicKeyField, newConnection.remotePublicKeyField, out iv);
                        authenticationData.InitializationVector = iv;

                        // The events trace the swap in order: renew starts, the new connection
                        // connects, the old one disconnects, and renew ends. The new connection is
                        // registered before the old one is removed.
                        RaiseBeforeRenew(oldConnectionId, newConnectionId);
                        RaiseBeforeConnect(newConnection.connectionIdField);

                        ConnectionRepository.Add(newConnection);
                        RaiseAfterConnect(newConnectionId);

                        RaiseBeforeDisconnect(oldConnectionId);
                        ConnectionRepository.Remove(oldConnectionId);
                        RaiseAfterDisconnect(oldConnectionId);

                        RaiseAfterRenew(oldConnectionId, newConnectionId);

                        // Create the Renew response
                        response = new RenewResponse(archestrAResult, newConnectionId, ApplicationSettings.DefaultConnectionLifetime, publicKey, authenticationData);
                        // Signed by the new connection, so this response carries message number 1
                        // for the consumer's new connection.
                        newConnection.Sign(response);
                    }
                }
            }

            // Every failure path ends here with InvalidRequest, an empty id, an empty lifetime and
            // no key or proof.
            if (response == null) {
                archestrAResult.AddErrorMessage(Resources.InvalidRequest);
                response = new RenewResponse(archestrAResult, Guid.Empty, string.Empty, null, null);
            }

            return response;
        }

        /// <summary>
        /// For a valid request this only raises the before and after events.
        /// </summary>
        public static void UpdateSystemAuthenticationConfiguration(UpdateSystemAuthenticationConfigurationRequest request) {
            if (IsValidRequest(request)) {
                RaiseBeforeUpdateSystemAuthentication(request.MessageInformation.ConnectionId);
                RaiseAfterUpdateSystemAuthentication(request.MessageInformation.ConnectionId);
            }
        }

        /// <summary>
        /// Removes the connection locally first, then sends the id encrypted under the connection
        /// key so the service can remove its side. Any exception, including one from an unknown id,
        /// is traced and swallowed. In that case Disconnected is not raised, although Disconnecting
        /// already was.
        /// </summary>
        public static void Disconnect(IArchestrAService implementation, Guid connectionId) {
            try {
                RaiseBeforeDisconnect(connectionId);
                Connection conn = ConnectionRepository.GetSpecific(connectionId);
                // Remove the connection from the connection list
                ConnectionRepository.Remove(connectionId);
                AuthenticationData ad = new AuthenticationData();
                byte[] iv;
                // The local object stays usable after its removal from the repository, so it can
                // still encrypt the id and sign the request.
                ad.Data = conn.Encypher(conn.Id.ToByteArray(), out iv);
                ad.InitializationVector = iv;

                // Call the disconnection method
                DisconnectRequest request = new DisconnectRequest(ad);

                // Sign new request
                conn.Sign(request);

                implementation.Disconnect(request);

                RaiseAfterDisconnect(connectionId);
            } catch (Exception ex) {
                Trace.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Removes the service's connection only when the proof decrypts to that connection's own
        /// id; any other request is ignored without a reply.
        /// </summary>
        public static void Disconnect(DisconnectRequest request) {
            if (IsValidRequest(request)) {
                // Get the Connection
                Connection conn = ConnectionRepository.GetSpecific(request.MessageInformation.ConnectionId);

                // Test the authentication data
                AuthenticationData ad = request.ConsumerAuthenticationData;
                if (ad != null) {
                    // Check if encrypted message was the correct connectionId
                    byte[] decryptedData = conn.Decypher(ad.Data, ad.InitializationVector);

                    Guid decryptedConnectionId = (decryptedData != null && decryptedData.Length == 16) ? new Guid(decryptedData) : Guid.Empty;
                    if (decryptedConnectionId == conn.Id) {
                        // Remove the connection from the connection list
                        RaiseBeforeDisconnect(decryptedConnectionId);
                        ConnectionRepository.Remove(decryptedConnectionId);
                        RaiseAfterDisconnect(decryptedConnectionId);
                    }
                }
            } // if IsValidRequest
        }

        // Static methods
        public static void Sign(ConnectedRequest request, Guid connectionId) {
            // Unknown ids leave the request unsigned and unchanged.
            Connection conn = ConnectionRepository.GetSpecific(connectionId);
            if (conn != null)
                conn.Sign(request);
        }

        /// <summary>
        /// Returns true when the request is not null and its header names a registered connection.
        /// A null request, a null header or an unknown id makes a call throw, and the catch returns
        /// false. The message-number checks of ValidRequest are not applied here.
        /// </summary>
        public static bool IsValidRequest(ConnectedRequest request) {
            bool result = false;

            try {
                Connection conn = ConnectionRepository.GetSpecific(request.MessageInformation.ConnectionId);
                result = conn.IsValid(request);
            } catch // Don't raise, just return false!
            {

            }

            return result;
        }

        public static bool IsValidResponse(ConnectedResponse response) {
            // Passes the response to IsValidRequest as a ConnectedRequest.
            return IsValidRequest(response);
        }

        /// <summary>
        /// The static wrappers look the connection up by id. An unknown id or any failure yields an
        /// empty string or null instead of an exception.
        /// </summary>
        public static string Encypher(string clearText, Guid connectionId, out byte[] initializationVector) {
            string result = String.Empty;
            initializationVector = null;

            try {
                result = ConnectionRepository.GetSpecific(connectionId).Encypher(clearText, out initializationVector);
            } catch // Don't raise, just return an empty string
              {

            }

            return result;
        }

        public static byte[] Encypher(byte[] clearData, Guid connectionId, out byte[] initializationVector) {
            byte[] result = null;
            initializationVector = null;

            try {
                result = ConnectionRepository.GetSpecific(connectionId).Encypher(clearData, out initializationVector);
            } catch // Don't raise, just return null
              {

            }

            return result;
        }

        public static string Decypher(string cypherText, Guid connectionId, byte[] initializationVector) {
            string result = String.Empty;

            try {
                result = ConnectionRepository.GetSpecific(connectionId).Decypher(cypherText, initializationVector);
            } catch // Don't raise, just return an empty string
              {

            }

            return result;
        }

        public static byte[] Decypher(byte[] cypherData, Guid connectionId, byte[] initializationVector) {
            byte[] result = null;

            try {
                result = ConnectionRepository.GetSpecific(connectionId).Decypher(cypherData, initializationVector);
            } catch // Don't raise, just return null
              {

            }

            return result;
        }

        /// <summary>
        /// Uses the lazily derived connection key and the configured symmetric algorithm. This
        /// overload reuses the given IV instead of generating one, and returns an empty string on
        /// any failure.
        /// </summary>
        public string Encypher(string clearText, byte[] initializationVector) {
            string result = String.Empty;
            try {
                result = clearText.Encypher(SymmetricConnectionKey, initializationVector, CryptographicConfiguration.SymmetricAlgorithm);
            } catch // Don't raise, just return an empty string
              {

            }
            return result;
        }

        /// <summary>
        /// Returns the IV the extension generated; the receiver needs it to decrypt.
        /// </summary>
        public string Encypher(string clearText, out byte[] initializationVector) {
            string result = String.Empty;
            initializationVector = null;
            try {
                byte[] iv;
                result = clearText.Encypher(SymmetricConnectionKey, out iv, CryptographicConfiguration.SymmetricAlgorithm);
                initializationVector = iv;
            } catch // Don't raise, just return an empty string
              {

            }
            return result;
        }

        /// <summary>
        /// With the same key, IV and data, this repeats the peer's encryption, which the
        /// authentication data comparisons rely on. Returns null on failure.
        /// </summary>
        public byte[] Encypher(byte[] clearData, byte[] initializationVector) {
            byte[] result = null;
            try {
                result = clearData.Encypher(SymmetricConnectionKey, initializationVector, CryptographicConfiguration.SymmetricAlgorithm);
            } catch // Don't raise, just return a null
              {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Generates a new IV and hands it back through the out parameter; returns null on failure.
        /// </summary>
        public byte[] Encypher(byte[] clearData, out byte[] initializationVector) {
            byte[] result = null;
            initializationVector = null;
            try {
                byte[] iv;
                result = clearData.Encypher(SymmetricConnectionKey, out iv, CryptographicConfiguration.SymmetricAlgorithm);
                initializationVector = iv;
            } catch // Don't raise, just return a null
              {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Returns an empty string on any failure.
        /// </summary>
        public string Decypher(string cypherText, byte[] initializationVector) {
            string result = String.Empty;
            try {
                result = cypherText.Decypher(SymmetricConnectionKey, initializationVector, CryptographicConfiguration.SymmetricAlgorithm);
            } catch // Don't raise, just return an empty string
              {
                result = String.Empty;
            }
            return result;
        }

        /// <summary>
        /// Returns null on failure; Renew and Disconnect then treat the proof as not matching.
        /// </summary>
        public byte[] Decypher(byte[] cypherData, byte[] initializationVector) {
            byte[] result = null;
            try {
                result = cypherData.Decypher(SymmetricConnectionKey, initializationVector, CryptographicConfiguration.SymmetricAlgorithm);
            } catch // Don't raise, just return a null
              {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// No resources are released here; the pattern is in place for derived classes.
        /// </summary>
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) {

        }

        /// <summary>
        /// Refuses replayed message numbers for each connection, under the lock. A number at or
        /// below the highest contiguous accepted one, or one already parked, is refused. The next
        /// expected number advances the mark, and any number further ahead is parked. The sorted
        /// parked list is then walked to advance over numbers that became contiguous, and parked
        /// numbers now covered are dropped.
        /// </summary>
        public bool ValidRequest(ConnectedRequest request) {
            bool result = IsValid(request);
            if (result) {
                lock (this) {
                    MessageInformation messageInformation = request.MessageInformation;
                    // Example: with highest 3 and parked [5], message 4 moves highest to 4, the
                    // walk over [5] moves it to 5, and 5 is dropped. A second 4 is then refused,
                    // and 7 is parked as [7] until 6 arrives.
                    if (messageInformation.MessageNumber <= highestMessageNumberReceivedField)
                        result = false;
                    else if (outOfSyncMessageNumbersField.Contains(messageInformation.MessageNumber))
                        result = false;
                    else if (messageInformation.MessageNumber== (highestMessageNumberReceivedField + 1))
                        highestMessageNumberReceivedField = messageInformation.MessageNumber;
                    else
                        outOfSyncMessageNumbersField.Add(messageInformation.MessageNumber);

                    // Sorting keeps the walk ascending, so a parked run such as 5, 6 is absorbed
                    // in one pass after 4 arrives.
                    outOfSyncMessageNumbersField.Sort();
                    foreach (ulong item in outOfSyncMessageNumbersField) {
                        if (item == (highestMessageNumberReceivedField + 1))
                            highestMessageNumberReceivedField = item;
                    }
                    // Removals are collected first because a List cannot be modified while it is
                    // being enumerated.
                    List<ulong> itemsToRemove = new List<ulong>();
                    foreach (ulong item in outOfSyncMessageNumbersField) {
                        if (item <= highestMessageNumberReceivedField)
                            itemsToRemove.Add(item);
                    }
                    foreach (ulong item in itemsToRemove) {
                        outOfSyncMessageNumbersField.Remove(item);
                    }
                }
            }
            return result;
        }

        public bool ValidResponse(ConnectedResponse response) {
            // A response also needs a successful Result. Passing it through ValidRequest consumes
            // its message number in this connection's replay state.
            bool result = response != null && response.Result != null && response.Result.Success && this.ValidRequest(response);
            return result;
        }

        /// <summary>
        /// Computes an HMAC over the request's UTF-8 XML form, using the configured hash keyed by
        /// the connection key. The signature is cleared before serializing so it is not part of its
        /// own input, then restored.
        /// </summary>
        internal byte[] HashMessage(ConnectedRequest request) {
            byte[] result = null;
            if (request != null) {
                // serialized request - sign MessageSignature
                MessageSignature signature = request.MessageSignature;
                request.MessageSignature = null;
                var messageToSign = Encoding.UTF8.GetBytes(request.ToXml(true));
                
                using (var hmac = CryptographyExtensions.GetHMACAlgorithm(this.CryptographicConfiguration.Hash, SymmetricConnectionKey))
                {
                    result = hmac.ComputeHash(messageToSign);
                }
                request.MessageSignature = signature;
            }
            return result;
        }

        /// <summary>
        /// Checks only that the request is not null.
        /// </summary>
        public bool IsValid(ConnectedRequest request) {
            bool result = (request != null);
            return result;
        }

        /// <summary>
        /// Stamps the header under the lock, so concurrent callers get distinct, increasing
        /// numbers; a missing header is created with an empty security token. The connection id
        /// written is this side's id, which the receiver uses to find its connection.
        /// </summary>
        public void Sign(ConnectedRequest request) {
            if (request != null) {
                lock (this) {
                    if (request.MessageInformation == null)
                        request.MessageInformation = new MessageInformation() { SecurityToken = string.Empty };
                    request.MessageInformation.ConnectionId = connectionIdField;
                    request.MessageInformation.MessageNumber = nextMessageNumberField++;
                    request.MessageSignature = null;
                    request.MessageSignature = new MessageSignature();
                }
            }
        }

        /// <summary>
        /// Builds authentication data as Encypher(left || right || HMAC(left || right)) with the
        /// given IV, so a verifier holding the same keys reproduces a peer's bytes exactly. If the
        /// configured hash yields 32 bytes, two 3-byte keys give a 38-byte block before encryption.
        /// Returns null when encryption fails.
        /// </summary>
        public byte[] CalculateAuthenticationData(byte[] leftPart, byte[] rightPart, byte[] initializationVector) {
            if (leftPart == null)
                throw new ArgumentNullException("leftPart");
            if (rightPart == null)
                throw new ArgumentNullException("rightPart");
            if (initializationVector == null)
                throw new ArgumentNullException("initializationVector");

            // Create the data block
            byte[] cypherBlock = leftPart.Concatenate(rightPart);
            // Fetch the same shared secret as in connection to create the authentication signature
            byte[] sharedKey = null;
            // The HMAC key is the named solution's base64 shared secret, otherwise the session key
            // for a token, otherwise the default solution's secret. After that choice, a non-empty
            // session key replaces the chosen key in every case.
            if (!string.IsNullOrEmpty(solutionNameField))
                sharedKey = SolutionConfigurationRepository.GetSpecific(solutionNameField).SharedSecret.FromBase64ToByteArray();
            else if (!string.IsNullOrEmpty(securityTokenField))
                sharedKey = sessionKeyField;
            else
                sharedKey = SolutionConfigurationRepository.Default.SharedSecret.FromBase64ToByteArray();

            // Security, in case it's an impersonation attempt
            if (sessionKeyField != null && sessionKeyField.Length > 0)
                sharedKey = sessionKeyField;

            // The tag is appended to the block, so the encrypted result carries both the keys and
            // their HMAC.
            using (var hmac = CryptographyExtensions.GetHMACAlgorithm(CryptographicConfiguration.Hash, sharedKey)) {
                var cypherBlockHash = hmac.ComputeHash(cypherBlock);
                cypherBlock = cypherBlock.Concatenate(cypherBlockHash);
            }

            // Encypher the data block
            return this.Encypher(cypherBlock, initializationVector);
        }

        /// <summary>
        /// Same construction, but with a freshly generated IV returned through the out parameter.
        /// The side that creates a proof uses this overload, and the side that checks it uses the
        /// one above with the sender's IV.
        /// </summary>
        public byte[] CalculateAuthenticationData(byte[] leftPart, byte[] rightPart, out byte[] initializationVector) {
            if (leftPart == null)
                throw new ArgumentNullException("leftPart");
            if (rightPart == null)
                throw new ArgumentNullException("rightPart");

            // Create the data block
            byte[] cypherBlock = leftPart.Concatenate(rightPart);

            // Fetch the same shared secret as in connection to create the authentication signature
            byte[] sharedKey = null;
            if (!string.IsNullOrEmpty(solutionNameField))
                sharedKey = SolutionConfigurationRepository.GetSpecific(solutionNameField).SharedSecret.FromBase64ToByteArray();
            else if (!string.IsNullOrEmpty(securityTokenField))
                sharedKey = sessionKeyField;
            else
                sharedKey = SolutionConfigurationRepository.Default.SharedSecret.FromBase64ToByteArray();

            // Security, in case it's an impersonation attempt
            if (sessionKeyField != null && sessionKeyField.Length > 0)
                sharedKey = sessionKeyField;

            using (var hmac = CryptographyExtensions.GetHMACAlgorithm(CryptographicConfiguration.Hash, sharedKey)) {
                var cypherBlockHash = hmac.ComputeHash(cypherBlock);
                cypherBlock = cypherBlock.Concatenate(cypherBlockHash);
            }

            initializationVector = null;
            // Encypher the data block
            return this.Encypher(cypherBlock, out initializationVector);
        }
    }
}
