using System;
using System.Collections.Generic;
using System.Numerics;
using System.ServiceModel;
using System.Threading.Tasks;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V2.Contracts;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V2.Common
{
    /// <summary>
    /// Defines the state between connections.
    /// </summary>
    public class Connection : IDisposable
    {
        #region Events

        /// <summary>
        /// Event raised before connecting. This is for both clients (consumers) and servers (services).
        /// </summary>
        public static event EventHandler<ConnectEventArgs> Connecting;
        /// <summary>
        /// Event raised after connecting. This is for both clients (consumers) and servers (services).
        /// </summary>
        public static event EventHandler<ConnectEventArgs> Connected;
        /// <summary>
        /// Event raised before authenticating the consumer to the service. This is for both clients (consumers) and servers (services).
        /// </summary>
        public static event EventHandler<AuthenticateMeEventArgs> AuthenticatingMe;
        /// <summary>
        /// Event raised after authenticating the consumer to the service. This is for both clients (consumers) and servers (services).
        /// </summary>
        public static event EventHandler<AuthenticateMeEventArgs> AuthenticatedMe;
        /// <summary>
        /// Event raised before a client renews a connection to the server. This is for both clients (consumers) and servers (services). In some circumstances the old connection key will also be used by the client (consumer).
        /// </summary>
        public static event EventHandler<RenewEventArgs> Renewing;
        /// <summary>
        /// Event raised after a client renews a connection to the server. This is for both clients (consumers) and servers (services). In some circumstances the old connection key will also be used by the client (consumer).
        /// </summary>
        public static event EventHandler<RenewEventArgs> Renewed;
        /// <summary>
        /// Event raised before updating the system authentication for a connection. This is primarily used by services. clients are notified via their next call to the service.
        /// </summary>
        public static event EventHandler<UpdateSystemAuthenticationEventArgs> UpdatingSystemAuthentication;
        /// <summary>
        /// Event raised after updating the system authentication for a connection. This is primarily used by services. clients are notified via their next call to the service.
        /// </summary>
        public static event EventHandler<UpdateSystemAuthenticationEventArgs> UpdatedSystemAuthentication;
        /// <summary>
        /// Event raised before disconnecting. This is for both clients (consumers) and servers (services).
        /// </summary>
        public static event EventHandler<DisconnectEventArgs> Disconnecting;
        /// <summary>
        /// Event raised after disconnecting. This is for both clients (consumers) and servers (services).
        /// </summary>
        public static event EventHandler<DisconnectEventArgs> Disconnected;

        /// <summary>
        /// Called from the services Connect operation to raise the before connect event.
        /// </summary>
        /// <param name="connectionId">The connection id.</param>
        internal static void RaiseBeforeConnect(Guid connectionId)
        {
            if (Connecting!=null)
            {
                Connecting(null, new ConnectEventArgs(connectionId));
            }
        }

        /// <summary>
        /// Called from the services Connect operation (on a new Task) to raise the after connect event.
        /// </summary>
        /// <param name="connectionId">The connection id.</param>
        internal static void RaiseAfterConnect(Guid connectionId)
        {
            EventHandler<ConnectEventArgs> handler = Connected;
            if (handler != null)
            {
                Task connectedTask = new Task(() => handler(null, new ConnectEventArgs(connectionId)));
                connectedTask.Start();
            }
        }

        /// <summary>
        /// Called from the clients (consumer) Connect operation to raise the before authenticate me event.
        /// </summary>
        /// <param name="connectionId">The connection id.</param>
        internal static void RaiseBeforeAuthenticateMe(Guid connectionId)
        {
            if (AuthenticatingMe!=null)
            {
                AuthenticatingMe(null, new AuthenticateMeEventArgs(connectionId, false));
            }
        }

        /// <summary>
        /// Called from the clients (consumer) Connect operation to raise the after authenticate me event.
        /// </summary>
        /// <param name="connectionId">The connection id.</param>
        /// <param name="consumerAuthenticated">A flag indicating the client (consumer) is authenticated.</param>
        internal static void RaiseAfterAuthenticateMe(Guid connectionId, bool consumerAuthenticated)
        {
            EventHandler<AuthenticateMeEventArgs> handler = AuthenticatedMe;
            if (handler != null)
            {
                Task authenticatedMeTask = new Task(() => handler(null, new AuthenticateMeEventArgs(connectionId, consumerAuthenticated)));
                authenticatedMeTask.Start();
            }
        }

        /// <summary>
        /// Called from the services Renew operation to raise the before renew event.
        /// </summary>
        /// <param name="oldConnectionId">The old connection id.</param>
        /// <param name="newConnectionId">The new connection id.</param>
        internal static void RaiseBeforeRenew(Guid oldConnectionId, Guid newConnectionId)
        {
            if (Renewing != null)
            {
                Renewing(null, new RenewEventArgs(oldConnectionId, newConnectionId));
            }
        }

        /// <summary>
        /// Called from the services Renew operation (on a new Task) to raise the after renew event.
        /// </summary>
        /// <param name="oldConnectionId">The old connection id.</param>
        /// <param name="newConnectionId">The new connection id.</param>
        internal static void RaiseAfterRenew(Guid oldConnectionId, Guid newConnectionId)
        {
            EventHandler<RenewEventArgs> handler = Renewed;
            if (handler != null)
            {
                Task renewedTask = new Task(() => handler(null, new RenewEventArgs(oldConnectionId, newConnectionId)));
                renewedTask.Start();
            }
        }

        /// <summary>
        /// Called from the services UpdateSystemAuthenticationConfiguration operation to raise the before update system authentication event.
        /// </summary>
        /// <param name="connectionId">The connection id.</param>
        internal static void RaiseBeforeUpdateSystemAuthentication(Guid connectionId)
        {
            if (UpdatingSystemAuthentication != null)
            {
                UpdatingSystemAuthentication(null, new UpdateSystemAuthenticationEventArgs(connectionId));
            }
        }

        /// <summary>
        /// Called from the services UpdateSystemAuthenticationConfiguration operation (on a new Task) to raise the after update sytem authentication event.
        /// </summary>
        /// <param name="connectionId">The connection id.</param>
        internal static void RaiseAfterUpdateSystemAuthentication(Guid connectionId)
        {
            EventHandler<UpdateSystemAuthenticationEventArgs> handler = UpdatedSystemAuthentication;
            if (handler != null)
            {
                Task updateSystemAuthenticationTask = new Task(() => handler(null, new UpdateSystemAuthenticationEventArgs(connectionId)));
                updateSystemAuthenticationTask.Start();
            }
        }

        /// <summary>
        /// Called from the clients (consumers) Disconnect operation, or the services Disconnect operation to raise the before disconnect event.
        /// </summary>
        /// <param name="connectionId">The connection id.</param>
        internal static void RaiseBeforeDisconnect(Guid connectionId)
        {
            if (Disconnecting != null)
            {
                Disconnecting(null, new DisconnectEventArgs(connectionId));
            }
        }

        /// <summary>
        /// Called from the clients (consumers) Disconnect operation, or the services Disconnect operation (on a new task) to raise the after disconnect event.
        /// </summary>
        /// <param name="connectionId">The connection id.</param>
        internal static void RaiseAfterDisconnect(Guid connectionId)
        {
            EventHandler<DisconnectEventArgs> handler = Disconnected;
            if (handler != null)
            {
                Task disconnectedTask = new Task(() => handler(null, new DisconnectEventArgs(connectionId)));
                disconnectedTask.Start();
            }
        }
        #endregion

        #region Fields

        private byte [] mPrivateKey;
        private byte [] mLocalPublicKey;
        private byte [] mRemotePublicKey;
        private byte [] mConnectionKey;
        private Guid mId = Guid.Empty;
        private ConnectionRole mRole = ConnectionRole.Service;
        private bool mSuccessfulConnect;
        private bool mSuccessfulAuthenticateMe;
        private DateTime mTimeCreated = DateTime.Now;
        private TimeSpan mConnectionLifeTime = Contracts.Context.ConnectionLifetime;
        private static readonly System.Security.Cryptography.RandomNumberGenerator mRANDOM = System.Security.Cryptography.RandomNumberGenerator.Create();
        private ulong mNextMessageNumber = 1;
        private ulong mHighestMessageNumberReceived = 0;
        private List<ulong> mOutOfSyncMessageNumbers = new List<ulong>();
        private Contracts.CryptographicConfiguration mCryptographicConfiguration = null;
        #endregion

        #region Properties

        /// <summary>
        /// Returns all connections.
        /// </summary>
        public static IEnumerable<Connection> All
        {
            get
            {
                return ConnectionCache.All;
            }
        }

        /// <summary>
        /// Returns the symmertic connection key to be used for the connection.
        /// </summary>
        private byte[] SymmetricConnectionKey
        {
            get
            {
                if (mConnectionKey == null)
                {
                    mConnectionKey = CalculateConnectionKey(mRemotePublicKey, mPrivateKey, CryptographicConfiguration.Prime);
                }
                return mConnectionKey;
            }
        }

        /// <summary>
        /// The role of the connection.
        /// </summary>
        public ConnectionRole Role
        {
            get
            {
                return mRole;
            }
        }

        /// <summary>
        /// The cryptographic configuration for the connection.
        /// </summary>
        public Contracts.CryptographicConfiguration CryptographicConfiguration
        {
            get
            {
                Contracts.CryptographicConfiguration retVal = mCryptographicConfiguration;
                if (mCryptographicConfiguration == null)
                {
                    retVal = new Contracts.CryptographicConfiguration();
                    retVal.Generator = Contracts.Context.Generator;
                    retVal.Hash = Contracts.Context.HashAlgorithm;
                    retVal.Prime = Contracts.Context.Prime;
                    retVal.SymmetricAlgorithm = Contracts.Context.SymmetricEncryptionAlgorithm;
                }
                return retVal;
            }
        }

        /// <summary>
        /// Flag indicating that the connect operation was successful.
        /// </summary>
        public bool SuccessfulConnect
        {
            get { return mSuccessfulConnect; }
        }

        /// <summary>
        /// Flag indicating that the authenticate me operation was successful.
        /// </summary>
        public bool SuccessfulAuthenticateMe
        {
            get { return mSuccessfulAuthenticateMe; }
        }

        /// <summary>
        /// Returns the remote public key.
        /// </summary>
        public byte[] RemotePublicKey
        {
            get { return (byte[])mRemotePublicKey.Clone(); }
        }

        /// <summary>
        /// Returns the local public key.
        /// </summary>
        public byte[] LocalPublicKey
        {
            get { return (byte[])mLocalPublicKey.Clone(); }
        }

        /// <summary>
        /// Returns the connection id for the connection.
        /// </summary>
        public Guid Id
        {
            get
            {
                return mId;
            }
        }

        /// <summary>
        /// Returns the connection authentication data for the connection.
        /// </summary>
        public Contracts.AuthenticationData ConnectionAuthenticationData
        {
            get
            {
                Contracts.AuthenticationData retVal = new Contracts.AuthenticationData();
                byte [] initializationVector = null;
                retVal.Data = CalculateAuthenticationData(mLocalPublicKey, mRemotePublicKey, out initializationVector);
                retVal.InitializationVector = initializationVector;
                return retVal;
            }
        }

        /// <summary>
        /// Returns the date and time the connection was created. In some circumstances this may be different that the connection authentication valid from time.
        /// </summary>
        public DateTime TimeCreated
        {
            get { return mTimeCreated; }
        }

        /// <summary>
        /// Gets or sets the lifetime of the connection after successfully authenticating.
        /// </summary>
        public TimeSpan ConnectionLifetime
        {
            get
            {
                return mConnectionLifeTime;
            }
            set
            {
                mConnectionLifeTime = value;
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Creates a specific implementation of a connection.
        /// </summary>
        private Connection()
        {
            mId = Guid.NewGuid();
            mRole = ConnectionRole.Service;
            mPrivateKey = GetPrivateKey(Contracts.Context.KeySize);
            mCryptographicConfiguration = Services.DefaultConfiguration;
        }

        private Connection(ConnectionRole role, Contracts.CryptographicConfiguration cryptographicConfiguration = null) // the clients can optionally specific their own cryptographic configuration (otherwise default configuration will be used)
        {
            mId = Guid.NewGuid();
            mRole = role;
            mCryptographicConfiguration = cryptographicConfiguration;
            mPrivateKey = GetPrivateKey(Contracts.Context.KeySize);
            if (mCryptographicConfiguration == null)
            {
                mCryptographicConfiguration = Services.DefaultConfiguration;
            }
            mLocalPublicKey = CalculatePublicKey(mPrivateKey, mCryptographicConfiguration.Prime, mCryptographicConfiguration.Generator);
        }
        #endregion

        #region Private Operations

        /// <summary>
        /// Returns a random, non-negative private key of the given length.
        /// </summary>
        private static byte [] GetPrivateKey(int length)
        {
            byte [] retVal = null;
            if (length>0)
            {
                retVal = new byte [length];
                mRANDOM.GetBytes(retVal);

                // Eliminate the possibility of a negative number (BigInteger is limited)
                BigInteger tempVal = new BigInteger(retVal);
                if (tempVal<0)
                {
                    tempVal = (-1)*tempVal;
                }
                retVal = tempVal.ToByteArray();
            }
            return retVal;
        }

        /// <summary>
        /// Returns the local public key.
        /// </summary>
        private static byte [] CalculatePublicKey(byte [] privateKey, byte [] prime, byte [] generator)
        {
            BigInteger bigPrime = new BigInteger(prime);
            BigInteger bigGenerator = new BigInteger(generator);
            BigInteger bigPrivateKey = new BigInteger(privateKey);
            return BigInteger.ModPow(bigGenerator, bigPrivateKey, bigPrime).ToByteArray();
        }

        /// <summary>
        /// Returns the local symmetric encryption key from the remote public key.
        /// </summary>
        private static byte [] CalculateConnectionKey(byte [] remotePublicKey, byte [] localPrivateKey, byte [] prime)
        {
            byte[] retVal = null;
            // private local key instead of private remote key (for next lines) because either pair would compute the identical symmetric key, but this scenario uses the servers public key and my private key.
            BigInteger bigPrime = new BigInteger(prime);
            BigInteger bigRemotePublicKey = new BigInteger(remotePublicKey);
            BigInteger bigLocalPrivateKey = new BigInteger(localPrivateKey);
            retVal = BigInteger.ModPow(bigRemotePublicKey, bigLocalPrivateKey, bigPrime).ToByteArray();
            return retVal;
        }

        /// <summary>
        /// Returns true if the public key lies within the range 2 to prime-2.
        /// </summary>
        private static bool IsValidPublicKey(byte [] publicKey, byte [] prime)
        {
            if (publicKey == null || prime == null)
            {
                return false;
            }
            BigInteger bigPrime = new BigInteger(prime);
            BigInteger bigPublicKey = new BigInteger(publicKey);
            return bigPublicKey > BigInteger.One && bigPublicKey < bigPrime - BigInteger.One;
        }
        #endregion

        #region Public Static Operations
        /// <summary>
        /// Returns a flag indicating that a connect (client or service) has been previously performed successfully.
        /// </summary>
        /// <param name="connectionId">The connection id.</param>
        /// <returns>True if the connect was successful, otherwise false.</returns>
        public static bool ConnectSuccessful(Guid connectionId)
        {
            bool retVal = false;

            Connection connection = ConnectionCache.GetConnection(connectionId);
            if (connection != null)
            {
                retVal = connection.mSuccessfulConnect;
            }
            return retVal;
        }

        /// <summary>
        /// Returns a flag indicating that an authenticate me (client) has been previously performed successfully.
        /// </summary>
        /// <param name="connectionId">The connection id.</param>
        /// <returns>True if the authenticate me was successful, otherwise false (either the client was not authenticated by the service or the connection didn't exist in the cache).</returns>
        public static bool AuthenticateMeSuccessful(Guid connectionId)
        {
            bool retVal = false;

            Connection connection = ConnectionCache.GetConnection(connectionId);
            if (connection!=null)
            {
                retVal = connection.mSuccessfulAuthenticateMe;
            }
            return retVal;
        }

        /// <summary>
        /// Connects a client (consumer) to the specified services WCF endpoint.
        /// </summary>
        /// <typeparam name="T">The service implementation type.</typeparam>
        /// <param name="implementation">The service implementation.</param>
        /// <param name="cryptographicConfiguration">The cryptographic configuration. If null, default configuration is used.</param>
        /// <param name="connectionId">Gets the connection id.</param>
        public static void Connect<T>(T implementation, Contracts.CryptographicConfiguration cryptographicConfiguration, out Guid connectionId) where T : class, Contracts.IArchestrAService
        {
            if (implementation == null)
            {
                throw new ArgumentNullException("implementation");
            }
            connectionId = Guid.Empty;

            Contracts.IArchestrAService service = implementation;
            try
            {
                Contracts.CryptographicConfiguration cryptoConfig = cryptographicConfiguration;
                if (cryptoConfig == null)
                {
                    cryptoConfig = Services.DefaultConfiguration;
                }
                // create the connection
                Connection connection = new Connection(ConnectionRole.Consumer, cryptoConfig);
                ConnectionCache.AddConnection(connection);

                Contracts.PublicKey localPublicKey = new Contracts.PublicKey();
                connectionId = connection.Id;
                localPublicKey.Data = connection.LocalPublicKey;
                // send connect request to the server
                Contracts.ConnectRequest request = new Contracts.ConnectRequest(connectionId, localPublicKey);

                Contracts.ConnectResponse response = null;

                // the client needs to encrypt the response (and all future communication according to the "public" assymmetric key protocol)
                RaiseBeforeConnect(connectionId);
                response = service.Connect(request);
                if (response!=null && response.Result!=null && response.Result.Success && response.ServicePublicKey!=null && IsValidPublicKey(response.ServicePublicKey.Data, connection.CryptographicConfiguration.Prime))
                {
                    connection.mRemotePublicKey = response.ServicePublicKey.Data;

                    if (connection.ValidResponse(response))
                    {
                        connection.mSuccessfulConnect = true;
                        connection.ConnectionLifetime = response.ConnectionLifetimeTimeSpan;

                        RaiseAfterConnect(connectionId);

                        // now send an authenticate me request
                        Contracts.AuthenticationData data = new Contracts.AuthenticationData();
                        byte [] initializationVector = null;
                        data.Data = connection.CalculateAuthenticationData(connection.mLocalPublicKey, connection.mRemotePublicKey, out initializationVector);
                        data.InitializationVector = initializationVector;
                        Contracts.AuthenticateMeRequest authenticateMeRequest = new Contracts.AuthenticateMeRequest(data);
                        connection.Sign(authenticateMeRequest);

                        RaiseBeforeAuthenticateMe(connectionId);
                        service.AuthenticateMe(authenticateMeRequest);
                        RaiseAfterAuthenticateMe(connectionId, connection.mSuccessfulAuthenticateMe);
                    }
                    else
                    {
                        // remove connection from client cache
                        ConnectionCache.RemoveConnection(connectionId);
                        connectionId = Guid.Empty;
                    }
                }
                else
                {
                    // remove connection from client cache
                    ConnectionCache.RemoveConnection(connectionId);
                    connectionId = Guid.Empty;
                }
            }
            catch (FaultException faultException)
            {
                // error messages from service...
                System.Diagnostics.Trace.WriteLine(faultException.Message);
                // try to dump the service exception stack trace from the fault
                System.ServiceModel.Channels.MessageFault messageFault = faultException.CreateMessageFault();
                if (messageFault.HasDetail)
                {
                    System.Xml.XmlReader detailReader = messageFault.GetReaderAtDetailContents();
                    if (detailReader.Name == "ExceptionDetail")
                    {
                        System.ServiceModel.ExceptionDetail detail = messageFault.GetDetail<System.ServiceModel.ExceptionDetail>();
                        System.Diagnostics.Trace.WriteLine(detail.StackTrace);
                    }
                }
                ConnectionCache.RemoveConnection(connectionId);
                connectionId = Guid.Empty;
            }
            catch (Exception exception)
            {
                // error messages from service...
                System.Diagnostics.Trace.WriteLine(exception.Message);
                ConnectionCache.RemoveConnection(connectionId);
                connectionId = Guid.Empty;
            }
        }

        /// <summary>
        /// Services use this operation to create a connection for a client.
        /// </summary>
        /// <param name="request">The connect request (client public key).</param>
        /// <returns>The connect response (containing the cryptographic configuration and server public key).</returns>
        public static Contracts.ConnectResponse Connect(Contracts.ConnectRequest request)
        {
            Contracts.ConnectResponse retVal = null;
            if (request!=null && request.ConsumerPublicKey!=null && IsValidPublicKey(request.ConsumerPublicKey.Data, Services.DefaultConfiguration.Prime))
            {
                // create the connection
                Connection connection = new Connection(ConnectionRole.Service);

                // reset the local public key (using the consumer cryptographic config)
                connection.mLocalPublicKey = CalculatePublicKey(connection.mPrivateKey, connection.CryptographicConfiguration.Prime, connection.CryptographicConfiguration.Generator);
                connection.mId = request.ConnectionId;
                connection.mRemotePublicKey = request.ConsumerPublicKey.Data;
                ConnectionCache.AddConnection(connection);

                RaiseBeforeConnect(connection.mId);

                // now create the connect response
                Contracts.ArchestrAResult result = Contracts.ArchestrAResult.Create(null);
                Contracts.PublicKey localPublicKey = new Contracts.PublicKey();
                Contracts.AuthenticationData connectionAuthenticationData = new Contracts.AuthenticationData();

                localPublicKey.Data = connection.LocalPublicKey;
                byte [] initializationVector = null;
                connectionAuthenticationData.Data = connection.CalculateAuthenticationData(connection.mLocalPublicKey, connection.mRemotePublicKey, out initializationVector);
                connectionAuthenticationData.InitializationVector = initializationVector;
                retVal = new Contracts.ConnectResponse(result, localPublicKey, connectionAuthenticationData, Contracts.Context.ConnectionLifetime);
                connection.Sign(retVal);

                connection.mSuccessfulConnect = true;

                RaiseAfterConnect(connection.mId);
            }
            return retVal;
        }

        /// <summary>
        /// Services use this operation to initiate the authenticate me process.
        /// </summary>
        /// <param name="request">The authenticate me request.</param>
        public static void AuthenticateMe(Contracts.AuthenticateMeRequest request)
        {
            if (IsValidRequest(request)) // it must have all of the necessary information (context)
            {
                bool result = false;
                RaiseBeforeAuthenticateMe(request.ConnectionValidator.ConnectionId);

                try
                {
                    Connection connection = ConnectionCache.GetConnection(request.ConnectionValidator.ConnectionId);
                    // first confirm the consumer authentication data...
                    byte [] localAuthenticationData = connection.CalculateAuthenticationData(connection.mRemotePublicKey, connection.mLocalPublicKey, request.ConsumerAuthenticationData.InitializationVector);
                    connection.mSuccessfulAuthenticateMe = (request.ConsumerAuthenticationData.Data.CompareTo(localAuthenticationData)==0);
                    result = connection.mSuccessfulAuthenticateMe;
                }
                catch
                {
                }

                RaiseAfterAuthenticateMe(request.ConnectionValidator.ConnectionId, result);
            }
        }

        /// <summary>
        /// Client use to initiate renewal of the connection (generally used when the connection is about to expire).
        /// </summary>
        /// <param name="implementation">The service implementation.</param>
        /// <param name="cryptographicConfiguration">The cryptographic configuration. If null, current connection configuration is used. Otherwise the desired configuration is used.</param>
        /// <param name="currentConnectionId">The current connection id.</param>
        /// <returns>The new connection id. If empty, then the operation failed.</returns>
        public static Guid Renew(Contracts.IArchestrAService implementation, Contracts.CryptographicConfiguration cryptographicConfiguration, Guid currentConnectionId)
        {
            Guid retVal = Guid.Empty;
            if (implementation!=null)
            {
                Connection connection = ConnectionCache.GetConnection(currentConnectionId);
                if (connection!=null)
                {
                    Contracts.CryptographicConfiguration cryptoConfig = cryptographicConfiguration;
                    if (cryptoConfig==null)
                    {
                        cryptoConfig = new Contracts.CryptographicConfiguration();
                        cryptoConfig.Generator = connection.CryptographicConfiguration.Generator;
                        cryptoConfig.Hash = connection.CryptographicConfiguration.Hash;
                        cryptoConfig.Prime = connection.CryptographicConfiguration.Prime;
                        cryptoConfig.SymmetricAlgorithm = connection.CryptographicConfiguration.SymmetricAlgorithm;
                    }
                    // create the connection
                    Connection newConnection = new Connection(ConnectionRole.Consumer, cryptoConfig);
                    ConnectionCache.AddConnection(newConnection);

                    // send the current connection id encrypted with the current connection secret
                    Contracts.AuthenticationData authenticationData = new Contracts.AuthenticationData();
                    byte [] initializationVector = null;
                    authenticationData.Data = connection.Encypher(connection.Id.ToByteArray(), out initializationVector);
                    authenticationData.InitializationVector = initializationVector;
                    Contracts.PublicKey newLocalPublicKey = new Contracts.PublicKey();

                    newLocalPublicKey.Data = newConnection.LocalPublicKey;
                    Contracts.RenewRequest request = new Contracts.RenewRequest(authenticationData, newConnection.Id, newLocalPublicKey);
                    connection.Sign(request);

                    RaiseBeforeRenew(currentConnectionId, newConnection.mId);

                    Contracts.RenewResponse response = implementation.Renew(request);
                    newConnection.mRemotePublicKey = (response != null && response.NewServicePublicKey != null) ? response.NewServicePublicKey.Data : null;
                    if (IsValidPublicKey(newConnection.mRemotePublicKey, newConnection.CryptographicConfiguration.Prime) && newConnection.ValidResponse(response))
                    {
                        retVal = newConnection.Id;
                        newConnection.mSuccessfulConnect = true;
                        newConnection.mSuccessfulAuthenticateMe = connection.mSuccessfulAuthenticateMe;
                        newConnection.ConnectionLifetime = response.NewConnectionLifetimeTimeSpan;
                    }
                    else
                    {
                        ConnectionCache.RemoveConnection(newConnection.Id);
                    }

                    RaiseAfterRenew(currentConnectionId, newConnection.mId);

                    // remove old connection in any case...
                    ConnectionCache.RemoveConnection(currentConnectionId);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Client use to initiate renewal of the connection (generally used when the connection is about to expire).
        /// </summary>
        /// <param name="request">The renew request.</param>
        /// <returns>The renew response.</returns>
        public static Contracts.RenewResponse Renew(Contracts.RenewRequest request)
        {
            Contracts.RenewResponse retVal = null;
            Contracts.ArchestrAResult result = Contracts.ArchestrAResult.Create(null);

            if (IsValidRequest(request)) // it must have all of the necessary information (context)
            {
                Guid currentConnectionId = request.ConnectionValidator.ConnectionId;
                Guid newConnectionId = request.NewConnectionId;

                Connection connection = ConnectionCache.GetConnection(currentConnectionId);

                // encypted connection id in the consumer authentication data should match the current connection id
                Contracts.AuthenticationData authenticationData = request.ConsumerAuthenticationData;
                if (authenticationData!=null)
                {
                    byte [] unencyptedData = connection.Decypher(authenticationData.Data, authenticationData.InitializationVector);
                    Guid test = new Guid(unencyptedData);
                    
                    if (test==currentConnectionId && request.NewConsumerPublicKey!=null && IsValidPublicKey(request.NewConsumerPublicKey.Data, Services.DefaultConfiguration.Prime)) // connection id's match (success so far)
                    {
                        // create a new connection
                        Connection newConnection = new Connection(ConnectionRole.Service);

                        // reset the local public key (using the consumer cryptographic config)
                        newConnection.mLocalPublicKey = CalculatePublicKey(newConnection.mPrivateKey, newConnection.CryptographicConfiguration.Prime, newConnection.CryptographicConfiguration.Generator);
                        newConnection.mId = newConnectionId;
                        newConnection.mRemotePublicKey = request.NewConsumerPublicKey.Data;
                        newConnection.mSuccessfulConnect = connection.mSuccessfulConnect;
                        newConnection.mSuccessfulAuthenticateMe = connection.mSuccessfulAuthenticateMe;
                        // create the renew response
                        Contracts.PublicKey newLocalPublicKey = new Contracts.PublicKey();
                        Contracts.AuthenticationData newAuthenticationData = new Contracts.AuthenticationData();
                        newLocalPublicKey.Data = newConnection.LocalPublicKey;
                        byte [] initializationVector = null;
                        newAuthenticationData.Data = newConnection.CalculateAuthenticationData(newConnection.mLocalPublicKey, newConnection.mRemotePublicKey, out initializationVector);
                        newAuthenticationData.InitializationVector = initializationVector;

                        RaiseBeforeRenew(currentConnectionId, newConnectionId);
                        RaiseBeforeConnect(newConnection.mId);

                        // finally register the new connection and remove the old connection
                        ConnectionCache.AddConnection(newConnection);

                        RaiseAfterConnect(newConnectionId);
                        RaiseBeforeDisconnect(currentConnectionId);

                        ConnectionCache.RemoveConnection(currentConnectionId);

                        RaiseAfterDisconnect(currentConnectionId);
                        RaiseAfterRenew(currentConnectionId, newConnectionId);

                        retVal = new Contracts.RenewResponse(result, newConnectionId, Contracts.Context.ConnectionLifetime, newLocalPublicKey, newAuthenticationData);
                        newConnection.Sign(retVal);
                    }
                }
            }

            if (retVal==null) // some kind of failure...
            {
                result.AddErrorMessage(Properties.Resources.ResourceManager.GetString("InvalidRequest"));
                retVal = new Contracts.RenewResponse(result, Guid.Empty, string.Empty, null, null);
            }

            return retVal;
        }

        /// <summary>
        /// Services use to make all clients aware that config files have changed (i.e. archestra.solutions, grants, revokes. If a sessiond clears its cache for any reason, it too also becomes aware of the update.
        /// </summary>
        /// <param name="request">The update system authentication configuration request.</param>
        public static void UpdateSystemAuthenticationConfiguration(Contracts.UpdateSystemAuthenticationConfigurationRequest request)
        {
            if (IsValidRequest(request))
            {
                RaiseBeforeUpdateSystemAuthentication(request.ConnectionValidator.ConnectionId);

                // currently nothing is cached that requires this operation

                RaiseAfterUpdateSystemAuthentication(request.ConnectionValidator.ConnectionId);
            }
        }

        /// <summary>
        /// Clients use to initiate the disconnect process. All connections are disconnected.
        /// </summary>
        /// <param name="implementation">The service implementation.</param>
        /// <param name="connectionId">The connection id.</param>
        public static void Disconnect(Contracts.IArchestrAService implementation, Guid connectionId)
        {
            try
            {
                RaiseBeforeDisconnect(connectionId);

                Connection connection = ConnectionCache.GetConnection(connectionId);
                ConnectionCache.RemoveConnection(connectionId); // Remove it (on the client) no matter what the server says...
                Contracts.AuthenticationData authenticationData = new Contracts.AuthenticationData();
                byte [] initializationVector = null;
                authenticationData.Data = connection.Encypher(connection.Id.ToByteArray(), out initializationVector);
                authenticationData.InitializationVector = initializationVector;

                Contracts.DisconnectRequest request = new Contracts.DisconnectRequest(authenticationData);
                connection.Sign(request);

                implementation.Disconnect(request);
                RaiseAfterDisconnect(connectionId);
            }
            catch (Exception exception)
            {
                // error messages from service...
                System.Diagnostics.Trace.WriteLine(exception.Message);
            }
        }

        /// <summary>
        /// Services use this to actually process the disconnect. All connections are disconnected.
        /// </summary>
        /// <param name="request">The disconnect request.</param>
        public static void Disconnect(Contracts.DisconnectRequest request)
        {
            if (IsValidRequest(request))
            {
                Connection connection = ConnectionCache.GetConnection(request.ConnectionValidator.ConnectionId);
                Contracts.AuthenticationData authenticationData = request.ConsumerAuthenticationData;
                if (authenticationData!=null)
                {
                    byte [] unencyptedData = connection.Decypher(authenticationData.Data, authenticationData.InitializationVector);
                    Guid test = new Guid(unencyptedData);

                    if (test==connection.Id)
                    {
                        RaiseBeforeDisconnect(test);
                        // remove the connection
                        ConnectionCache.RemoveConnection(test);
                        RaiseAfterDisconnect(test);
                    }
                }
            }
        }
        #endregion

        #region Public Static Non-Operations

        /// <summary>
        /// Signs an outgoing request using the specified connection.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="connectionId">The connection id.</param>
        public static void Sign(Contracts.ConnectedRequest request, Guid connectionId)
        {
            // sign the outgoing request
            Connection connection = ConnectionCache.GetConnection(connectionId);
            if (connection != null)
            {
                connection.Sign(request);
            }
        }

        /// <summary>
        /// Determines if an operation is being passed a valid request.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>The validity of the request.</returns>
        public static bool IsValidRequest(Contracts.ConnectedRequest request)
        {
            bool retVal = false;
            try
            {
                Connection connection = ConnectionCache.GetConnection(request.ConnectionValidator.ConnectionId);
                retVal = connection.ValidRequest(request);
            }
            catch
            {
            }
            return retVal;
        }

        /// <summary>
        /// Determines if an operation is being passed a valid response.
        /// </summary>
        /// <param name="response">The request.</param>
        /// <returns>The validity of the response.</returns>
        public static bool IsValidResponse(Contracts.ConnectedResponse response)
        {
            return IsValidRequest(response);
        }

        /// <summary>
        /// Encypherts a clear text string using the connections cryptographic configuration.
        /// </summary>
        /// <param name="clearText">The clear text string to encypher.</param>
        /// <param name="connectionId">The connection identifier.</param>
        /// <param name="initializationVector">Returns the initialization vector used encyphering the data.</param>
        /// <returns>The encyphered cypher text. May be empty if the function failed.</returns>
        public static string Encypher(string clearText, Guid connectionId, out byte [] initializationVector)
        {
            string retVal = string.Empty;
            initializationVector = null;
            try
            {
                retVal = ConnectionCache.GetConnection(connectionId).Encypher(clearText, out initializationVector);
            }
            catch
            {
            }
            return retVal;
        }

        /// <summary>
        /// Encypherts clear data using the connections cryptographic configuration.
        /// </summary>
        /// <param name="clearData">The clear data to encypher.</param>
        /// <param name="connectionId">The connection identifier.</param>
        /// <param name="initializationVector">Returns the initialization vector used encyphering the data.</param>
        /// <returns>The encyphered cypher data. May be null or contain no data if the function failed.</returns>
        public static byte [] Encypher(byte [] clearData, Guid connectionId, out byte [] initializationVector)
        {
            byte [] retVal = null;
            initializationVector = null;
            try
            {
                retVal = ConnectionCache.GetConnection(connectionId).Encypher(clearData, out initializationVector);
            }
            catch
            {
            }
            return retVal;
        }

        /// <summary>
        /// Decyphers an encyphered string using the connections cryptographic configuration.
        /// </summary>
        /// <param name="cypherText">The encyphered text to decypher.</param>
        /// <param name="connectionId">The connection identifier.</param>
        /// <param name="initializationVector">The initialization vector used encyphering the clear text data.</param>
        /// <returns>The clear text. May be empty if the function failed.</returns>
        public static string Decypher(string cypherText, Guid connectionId, byte [] initializationVector)
        {
            string retVal = string.Empty;
            try
            {
                retVal = ConnectionCache.GetConnection(connectionId).Decypher(cypherText, initializationVector);
            }
            catch
            {
            }
            return retVal;
        }

        /// <summary>
        /// Decyphers encyphered data using the connections cryptographic configuration.
        /// </summary>
        /// <param name="cypherData">The encyphered data to decypher.</param>
        /// <param name="connectionId">The connection identifier.</param>
        /// <param name="initializationVector">The initialization vector used encyphering the data.</param>
        /// <returns>The clear data. May be either null or contain no data if the function failed.</returns>
        public static byte [] Decypher(byte [] cypherData, Guid connectionId, byte [] initializationVector)
        {
            byte [] retVal = null;
            try
            {
                retVal = ConnectionCache.GetConnection(connectionId).Decypher(cypherData, initializationVector);
            }
            catch
            {
            }
            return retVal;
        }
        #endregion

        #region Public Operations

        /// <summary>
        /// Encypherts a clear text string using the connections cryptographic configuration.
        /// </summary>
        /// <param name="clearText">The clear text string to encypher.</param>
        /// <param name="initializationVector">The initialization vector used encyphering the clear text data.</param>
        /// <returns>The encyphered cypher text. May be empty if the function failed.</returns>
        public string Encypher(string clearText, byte [] initializationVector)
        {
            string retVal = string.Empty;
            try
            {
                retVal = clearText.Encypher(SymmetricConnectionKey, initializationVector, CryptographicConfiguration.SymmetricAlgorithm);
            }
            catch
            {
            }
            return retVal;
        }

        /// <summary>
        /// Encypherts a clear text string using the connections cryptographic configuration.
        /// </summary>
        /// <param name="clearText">The clear text string to encypher.</param>
        /// <param name="initializationVector">Returns the initialization vector used encyphering the clear text data.</param>
        /// <returns>The encyphered cypher text. May be empty if the function failed.</returns>
        public string Encypher(string clearText, out byte [] initializationVector)
        {
            string retVal = string.Empty;
            initializationVector = null;
            try
            {
                byte [] temp = null;
                retVal = clearText.Encypher(SymmetricConnectionKey, out temp, CryptographicConfiguration.SymmetricAlgorithm);
                initializationVector = temp;
            }
            catch
            {
            }
            return retVal;
        }

        /// <summary>
        /// Encypherts clear data using the connections cryptographic configuration.
        /// </summary>
        /// <param name="clearData">The clear data to encypher.</param>
        /// <param name="initializationVector">The initialization vector used encyphering the clear data.</param>
        /// <returns>The encyphered cypher data. May be null or contain no data if the function failed.</returns>
        public byte [] Encypher(byte [] clearData, byte [] initializationVector)
        {
            byte [] retVal = null;
            try
            {
                retVal = clearData.Encypher(SymmetricConnectionKey, initializationVector, CryptographicConfiguration.SymmetricAlgorithm);
            }
            catch
            {
            }
            return retVal;
        }

        /// <summary>
        /// Encypherts clear data using the connections cryptographic configuration.
        /// </summary>
        /// <param name="clearData">The clear data to encypher.</param>
        /// <param name="initializationVector">Returns the initialization vector used encyphering the clear data.</param>
        /// <returns>The encyphered cypher data. May be null or contain no data if the function failed.</returns>
        public byte [] Encypher(byte [] clearData, out byte [] initializationVector)
        {
            byte [] retVal = null;
            initializationVector = null;
            try
            {
                byte [] temp = null;
                retVal = clearData.Encypher(SymmetricConnectionKey, out temp, CryptographicConfiguration.SymmetricAlgorithm);
                initializationVector = temp;
            }
            catch
            {
            }
            return retVal;
        }

        /// <summary>
        /// Decyphers an encyphered string using the connections cryptographic configuration.
        /// </summary>
        /// <param name="cypherText">The encyphered text to decypher.</param>
        /// <param name="initializationVector">The initialization vector used encyphering the clear text data.</param>
        /// <returns>The clear text. May be empty if the function failed.</returns>
        public string Decypher(string cypherText, byte [] initializationVector)
        {
            string retVal = string.Empty;
            try
            {
                retVal = cypherText.Decypher(SymmetricConnectionKey, initializationVector, CryptographicConfiguration.SymmetricAlgorithm);
            }
            catch
            {
            }
            return retVal;
        }

        /// <summary>
        /// Decyphers encyphered data using the connections cryptographic configuration.
        /// </summary>
        /// <param name="cypherData">The encyphered data to decypher.</param>
        /// <param name="initializationVector">The initialization vector used encyphering the data.</param>
        /// <returns>The clear data. May be either null or contain no data if the function failed.</returns>
        public byte [] Decypher(byte [] cypherData, byte [] initializationVector)
        {
            byte [] retVal = null;
            try
            {
                retVal = cypherData.Decypher(SymmetricConnectionKey, initializationVector, CryptographicConfiguration.SymmetricAlgorithm);
            }
            catch
            {
            }
            return retVal;
        }

        /// <summary>
        /// Disposes of resources consumed by this instance.
        /// </summary>
        /// <remarks>See Dispose pattern for more details.</remarks>
        public void Dispose()
        {
            // passing true to do all managed and unmanaged resources
            Dispose(true);

            // ask the garbage collector not to call the finalizer
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes of resources consumed by this instance. Override this in derived classes. If the class is not derived and cannot be, then it is called from the Dispose() operation.
        /// </summary>
        /// <param name="disposing">True when dispose called directly (disposing both managed and unmanaged resources). False if called from destructor (will never happen) so do not refer to other managed objects.</param>
        /// <remarks>See Dispose pattern for more details.</remarks>
        protected virtual void Dispose(bool disposing)
        {
        }
        #endregion

        #region Public Non-Operations

        /// <summary>
        /// Determines if a request is valid.
        /// </summary>
        /// <param name="request">The connected request to validate.</param>
        /// <returns>The validity of the request.</returns>
        public bool ValidRequest(Contracts.ConnectedRequest request)
        {
            bool retVal = IsValid(request);
            if (retVal)
            {
                lock (this)
                {
                    // make sure the new message number is the most recently received...
                    Contracts.ConnectionValidator connectionValidator = request.ConnectionValidator;
                    if (connectionValidator.MessageNumber <= mHighestMessageNumberReceived)
                    {
                        retVal = false;
                    }
                    else if (mOutOfSyncMessageNumbers.Contains(connectionValidator.MessageNumber))
                    {
                        // new message number already found in list of left over message numbers from before
                        retVal = false;
                    }
                    else if (connectionValidator.MessageNumber == mHighestMessageNumberReceived + 1)
                    {
                        mHighestMessageNumberReceived = connectionValidator.MessageNumber;
                    }
                    else
                    {
                        // message is "jumping the gun" so just record it until there are no gaps.
                        mOutOfSyncMessageNumbers.Add(connectionValidator.MessageNumber);
                    }
                    // now, our most recently received message may have filled in some gaps left behind from before. If so, it is time to take up the slack and log these messages as received
                    mOutOfSyncMessageNumbers.Sort(); // so we can more easily run through them in incrementing value order...

                    foreach (ulong msgNum in mOutOfSyncMessageNumbers)
                    {
                        if (msgNum == mHighestMessageNumberReceived + 1)
                        {
                            mHighestMessageNumberReceived = msgNum;
                        }
                    }
                    List<ulong> toRemove = new List<ulong>();
                    foreach (ulong msgNum in mOutOfSyncMessageNumbers)
                    {
                        if (msgNum <= mHighestMessageNumberReceived)
                        {
                            toRemove.Add(msgNum);
                        }
                        else
                        {
                            // the rest are higher and will not have been added to the received mesage number list
                            break;
                        }
                    }

                    // finally remove the message numbers that are no longer out-of-sync...
                    foreach (ulong msgNum in toRemove)
                    {
                        mOutOfSyncMessageNumbers.Remove(msgNum);
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Determines if a request is valid.
        /// </summary>
        /// <param name="request">The connected response to validate.</param>
        /// <returns>The validity of the request.</returns>
        public bool ValidResponse(Contracts.ConnectedResponse response)
        {
            return response!=null && response.Result!=null && response.Result.Success && ValidRequest(response);
        }

        /// <summary>
        /// Determines the HMAC (hash of a request including some connection information).
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>The hash or null if the request is null.</returns>
        internal byte [] HashMessage(Contracts.ConnectedRequest request)
        {
            byte [] retVal = null;

            if (request!=null)
            {
                Contracts.ConnectionValidator validator = request.ConnectionValidator;
                request.ConnectionValidator = null;
                byte [] msg = System.Text.Encoding.UTF8.GetBytes(request.ToXml(true));
                using (System.Security.Cryptography.HMAC mac = CryptographicConfiguration.Hash.GetHMACAlgorithm(SymmetricConnectionKey))
                {
                    retVal = mac.ComputeHash(msg, 0, msg.Length);
                }
                request.ConnectionValidator = validator;
            }
            return retVal;
        }

        /// <summary>
        /// Determines if a request is valid.
        /// </summary>
        /// <param name="request">The connected request to validate.</param>
        /// <returns>The validity of the request.</returns>
        public bool IsValid(Contracts.ConnectedRequest request)
        {
            bool retVal = false;

            if (request!=null)
            {
                byte [] hash = HashMessage(request);

                if (request.ConnectionValidator!=null && hash.CompareTo(request.ConnectionValidator.MessageAuthenticationCode)==0)
                {
                    retVal = true;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Signs the request.
        /// </summary>
        /// <param name="request">The connected request to sign.</param>
        public void Sign(Contracts.ConnectedRequest request)
        {
            if (request!=null)
            {
                lock (this)
                {
                    request.ConnectionValidator = new Contracts.ConnectionValidator{ ConnectionId = mId, MessageAuthenticationCode=null, MessageNumber=mNextMessageNumber++ , SignatureInitializationVector=null};
                    byte [] hash = HashMessage(request);
                    request.ConnectionValidator.MessageAuthenticationCode = hash;
                }
            }
        }

        /// <summary>
        /// This is used during the authenticate me of a client and services (both sides) to verify the authentication data.
        /// </summary>
        /// <param name="leftPart">The left part of the concatenation.</param>
        /// <param name="rightPart">The right part of the concatenation.</param>
        /// <param name="initializationVector">The initialization vector encapsulated into the returned cypher datat.</param>
        /// <returns>The encrypted authentication data (HMAC + left part + right part, encypted using the connection key).</returns>
        public byte [] CalculateAuthenticationData(byte [] leftPart, byte [] rightPart, byte [] initializationVector)
        {
            if (leftPart==null)
            {
                throw new ArgumentNullException("leftPart");
            }
            if (rightPart==null)
            {
                throw new ArgumentNullException("rightPart");
            }
            if (initializationVector==null)
            {
                throw new ArgumentNullException("initializationVector");
            }
            byte [] retVal = leftPart.Concatenate(rightPart);
            using (System.Security.Cryptography.HMAC mac = CryptographicConfiguration.Hash.GetHMACAlgorithm(Contracts.Context.SolutionSecret))
            {
                byte [] hash = mac.ComputeHash(retVal);
                retVal = retVal.Concatenate(hash);
            }

            return Encypher(retVal, initializationVector);
        }

        /// <summary>
        /// This is used during the authenticate me of a client and services (both sides) to verify the authentication data.
        /// </summary>
        /// <param name="leftPart">The left part of the concatenation.</param>
        /// <param name="rightPart">The right part of the concatenation.</param>
        /// <param name="initializationVector">The initialization vector encapsulated into the returned cypher datat.</param>
        /// <returns>The encrypted authentication data (HMAC + left part + right part, encypted using the connection key).</returns>
        public byte [] CalculateAuthenticationData(byte [] leftPart, byte [] rightPart, out byte [] initializationVector)
        {
            if (leftPart==null)
            {
                throw new ArgumentNullException("leftPart");
            }
            if (rightPart==null)
            {
                throw new ArgumentNullException("rightPart");
            }
            byte [] retVal = leftPart.Concatenate(rightPart);
            using (System.Security.Cryptography.HMAC mac = CryptographicConfiguration.Hash.GetHMACAlgorithm(Contracts.Context.SolutionSecret))
            {
                byte [] hash = mac.ComputeHash(retVal);
                retVal = retVal.Concatenate(hash);
            }

            initializationVector = null;
            return Encypher(retVal, out initializationVector);
        }
        #endregion
    }
}
