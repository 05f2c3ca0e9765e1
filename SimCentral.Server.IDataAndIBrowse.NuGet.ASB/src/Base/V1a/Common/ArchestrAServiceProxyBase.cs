namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V1a.Common
{
    using System;
    using System.ServiceModel;
    using System.CodeDom.Compiler;
    using System.ServiceModel.Channels;
    using System.Diagnostics;
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V1a.Contracts;

    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0"), DebuggerStepThroughAttribute()]
    public abstract class ArchestrAServiceProxyBase : IDisposable, IArchestrAServiceProxy
    {
        protected object innerProxyField;

        protected int contractRevisionField;

        public IArchestrAServiceProxy V1InnerProxy
        {
            get
            {
                return (this.innerProxyField as IArchestrAServiceProxy);
            }
        }

        public Guid ConnectionId
        {
            get
            {
                Guid result = Guid.Empty;
                if (this.V1InnerProxy != null)
                {
                    result = V1InnerProxy.ConnectionId;
                }
                
                return result;
            }
        }
        
        private ArchestrAServiceProxyBase() : 
                base()
        {
        }
        
        public ArchestrAServiceProxyBase(Type innerProxyType)
        {
            System.Reflection.ConstructorInfo constructorInfo = innerProxyType.GetConstructor(Type.EmptyTypes);
            this.innerProxyField = constructorInfo.Invoke(null);
        }
        
        public ArchestrAServiceProxyBase(object innerProxy)
        {
            this.innerProxyField = innerProxy;
        }
        
        public ArchestrAServiceProxyBase(Type innerProxyType, string endpointConfigurationName)
        {
            System.Type[] constructorSignature = new Type[] { typeof(string) };
            System.Reflection.ConstructorInfo constructorInfo = innerProxyType.GetConstructor(constructorSignature);
            object[] constructorParameters = new object[] { endpointConfigurationName };
            this.innerProxyField = constructorInfo.Invoke(constructorParameters);
        }
        
        public ArchestrAServiceProxyBase(Type innerProxyType, string endpointConfigurationName, string remoteAddress)
        {
            System.Type[] constructorSignature = new Type[] { typeof(string), typeof(string) };
            System.Reflection.ConstructorInfo constructorInfo = innerProxyType.GetConstructor(constructorSignature);
            object[] constructorParameters = new object[] { endpointConfigurationName, remoteAddress };
            this.innerProxyField = constructorInfo.Invoke(constructorParameters);
        }
        
        public ArchestrAServiceProxyBase(Type innerProxyType, string endpointConfigurationName, EndpointAddress remoteAddress)
        {
            System.Type[] constructorSignature = new Type[] { typeof(string), typeof(EndpointAddress) };
            System.Reflection.ConstructorInfo constructorInfo = innerProxyType.GetConstructor(constructorSignature);
            object[] constructorParameters = new object[] { endpointConfigurationName, remoteAddress };
            this.innerProxyField = constructorInfo.Invoke(constructorParameters);
        }
        
        public ArchestrAServiceProxyBase(Type innerProxyType, Binding binding, EndpointAddress remoteAddress)
        {
            System.Type[] constructorSignature = new Type[] { typeof(System.ServiceModel.Channels.Binding), typeof(EndpointAddress) };
            System.Reflection.ConstructorInfo constructorInfo = innerProxyType.GetConstructor(constructorSignature);
            object[] constructorParameters = new object[] { binding, remoteAddress };
            this.innerProxyField = constructorInfo.Invoke(constructorParameters);
        }

        /// <summary>
        /// Connect is used to establish a connection between two services (possibly of the same type) prior to exchanging 
        /// any other information.
        /// Note that the service will use the Diffie-Hellman key exchange and other information in order to establish an 
        /// ephemeral key, and an initialization vector, that will be used in subsequent communication between the two services.
        /// Note that a Connect should not be called on a pass-through service proxy, as the service proxy will not 
        /// be able to cache and share keys with the target service among all the connections
        /// opened through it (i.e. the service proxy and all its connections will need to have the same security 
        /// context)
        /// </summary>
        /// <param name="connectionId">The unique Guid identifier associated with this connection, specifying
        ///		both the eventual caller and the eventually specified service in the Call method calling sequence.
        ///		Note that the Guid acts as a unique identifier and no relationship exist between the Guid assigned to a
        ///		service and the Name of the service within its host.
        ///		Also note that multiple clients may connect to the same service using different Guids and no calling order,
        ///		relationship or interdependency must exist among these clients.
        ///		As long as the Guid specified in the Call method matches the Guid returned by the Connect method and used
        ///		in the encrypted key exchange (from either the service or the client), the Call will succeed even if some
        ///		other party has called the same service using its own Guid (the only requirement
        ///		being that neither party calls the same service twice using the same Guid)</param>
        /// <param name="consumerPublicKey">The public Diffie-Hellman public key of the consumer.</param>
        /// <param name="servicePublicKey">The public Diffie-Hellman public key of the service (output parameter). This key
        ///		must be used, on the client side, to calculate the shared ephemeral encryption key (using Diffie-Hellman key calculation mechanism).</param>
        /// <param name="serviceAuthenticationData">In case the system is setup in Encryption mode:
        ///		The data used by the service to authenticate the consumer to the service.
        ///		The data is itself encrypted using the internally computed ephemeral encryption key (and it will
        ///		be decrypted by the service that it is in fact sent to using its own internally computed ephemeral key, 
        ///		calculated by the service during the call to the Connect method)
        ///		Note that a service can in turn authenticate using the same client provided data. A client can always
        ///		detect non-compliant services through this mechanism (regardless if the client has authenticated
        ///		using an OS type of authentication and can be therefore decrypted by the service itself)
        ///		
        ///	   In case the system is setup in non-Encryption mode (Plaintext):
        ///		The data used by the service to authenticate the consumer to the service.
        ///		The data is not encrypted and is sent as is to the remote endpoint</param>
        /// <param name="connectionLifetime">The time span used by either the service or the consumer to identify the beginning 
        ///     and the end of the cached communication key for the specified connection Guid.</param>
        /// <returns>The result of the service call, specifying the health state and the human readable explanation of the
        ///		result of calling this service operation and possibly a call stack and/or other information in case of 
        ///     errors.
        ///		Note that the error may represent on of the following error classes:
        ///			a) The connection Guid is invalid
        ///			b) The authentication data is invalid
        ///			c) The authorization data is invalid
        ///			d) The consumer is in violation of the connection authorization rules
        /// </returns>
        public ArchestrAResult Connect(Guid connectionId, PublicKey consumerPublicKey, out PublicKey servicePublicKey, out AuthenticationData serviceAuthenticationData, out string connectionLifetime)
        {
            ArchestrAResult result = Contracts.ArchestrAResult.Create(null);
            PublicKey _servicePublicKey;
            AuthenticationData _serviceAuthenticationData;
            string _connectionLifetime;
            
            result.Concatenate(V1InnerProxy.Connect(connectionId, consumerPublicKey, out _servicePublicKey, out _serviceAuthenticationData, out _connectionLifetime));
            
            servicePublicKey = _servicePublicKey;
            serviceAuthenticationData = _serviceAuthenticationData;
            connectionLifetime = _connectionLifetime;

            return result;
        }

        /// <summary>
        /// Authenticate is used to authenticate a value that was provided by the service as service authentication data.
        /// This operation is normally invoked by a consumer as part of its authentication logic in situations where 
        /// a consumer needs to mutually authenticate a service.
        /// Note that the operation requires a valid connection, as indicated by the connection Guid, to have been previously 
        /// established (with the Connect service operation preceding this operation).
        /// </summary>
        /// <param name="consumerAuthenticationData">In case the system is in Encryption mode:
        ///	    The data containing a value used to authenticate to the service.
        ///		The data is encrypted using the internally computed ephemeral encryption key and the service
        ///		will authenticate the consumer using the authentication mechanism specified on the service side.
        ///	    OR
        ///	    In case the system is setup in non-Encryption mode (Plaintext)
        ///		The data containing a value used to authenticate to the service.
        ///		The data will be sent as is (without any encryption involved) and the service
        ///		will authenticate the consumer using the authentication mechanism specified on the service side.</param>
        public void AuthenticateMe(AuthenticationData consumerAuthenticationData)
        {
            V1InnerProxy.AuthenticateMe(consumerAuthenticationData);
        }

        /// <summary>
        /// Renew is used by a consumer, normally, to periodically recalculate the communication encryption
        /// key based on the Diffie-Hellman key exchange mechanism.
        /// The reasoning for repeatedly calling the Renew operation on the service is based on the fact that a connection 
        /// may last for a significant time (e.g. hours)
        /// In the interest of countering connection hijacking and other similar attacks, a new communication encryption key
        /// may be generated by a consumer (and a new Guid) and the Renew operation may be called on the service passing the
        /// new data.
        /// Note that both the new public security key as well as the encrypted authentication data are provided as 
        /// parameters. The reason for this is that a Renew operation must re-authenticate the consumer in order to completely
        /// verify if the consumer still has valid rights to the service, before proceeding to recalculate the new common
        /// encryption key.
        /// </summary>
        /// <param name="consumerAuthenticationData">In case the system is setup in Encryption mode:
        ///	    The data used by the consumer to authenticate itself to the service.
        ///		The data is itself encrypted using the originally calculated and negotiated ephemeral encryption key (obtained on
        ///		the Connect method call) 
        ///		The service will authenticate using its own authentication mechanism and will compare/validate the obtained
        ///		results with the original ones obtained during the Connect call. A successful Renew method call means that
        ///		the authentication credentials have not changed since the establishment of the connection with the original 
        ///		Connect call.
        ///	   OR
        ///		In case the system is setup in non-Encryption mode (Plaintext):
        ///		The data used by the consumer to authenticate itself to the service.
        ///		The data is NOT encrypted and will be sent as is over the network. The service will use its own authentication 
        ///		mechanism and will compare/validate the obtained results with the original ones obtained during the Connect 
        ///		call. A successful Renew method call means that the authentication credentials have not changed since the 
        ///		establishment of the connection with the original Connect call.</param>
        /// <param name="newConnectionId">The new unique Guid identifier associated with the renewed connection (replacing
        ///		the Guid used in the original Connect call)</param>
        /// <param name="newConsumerPublicKey">The new public Diffie-Hellman public key of the consumer (replacing the key
        ///		sent in the original Connect call).</param>
        /// <param name="newServicePublicKey">The new public Diffie-Hellman public key of the service (replacing the key received
        ///		as a result of the original Connect call). This key must be used, on the client side, to calculate the 
        ///		shared ephemeral encryption key (using Diffie-Hellman key calculation mechanism).</param>
        /// <param name="newServiceAuthenticationData">In case the system is setup in Encryption mode:
        /// The renewed authentication data used by the service to authenticate the consumer to the service (and that 
        ///		replaces the ones received as a result of the original Connect call).
        ///		The data is itself encrypted using the internally computed ephemeral encryption key (and it will be decrypted by the service that it is 
        ///		in fact sent to using its own internally computed ephemeral key, calculated by the service during the call to 
        ///		the Connect method)
        ///		Note that a service can in turn authenticate using the same client provided data. A client can always
        ///		detect non-compliant services through this mechanism (regardless if the client has authenticated
        ///		using an OS type of authentication and can be therefore decrypted by the service itself)
        ///		OR
        ///		In case the system is setup in non-Encryption mode (Plaintext):
        ///		The renewed authentication data used by the service to authenticate the consumer to the service (and that
        ///		replaces the ones received as a result of the original Connect call).
        ///		The data is NOT encrypted and is sent as is over the network.</param>
        /// <param name="newConnectionLifetime">The time span used by either the service or the consumer to identify the beginning and 
        /// the end of the new cached communication key for the specified connection Guid.</param>
        /// <returns>The result of the service call, specifying the health state and the human readable explanation of the
        ///		result of calling this service operation and possibly a call stack and/or other information in case of 
        ///     an error.
        ///		Note that the error may represent on of the following error classes:
        ///			a) The connection Guid is invalid
        ///			b) The authentication data is invalid
        ///			c) The authorization data is invalid
        ///			d) The consumer is in violation of the connection authorization rules		
        /// </returns>
        public ArchestrAResult Renew(AuthenticationData consumerAuthenticationData, Guid newConnectionId
            , PublicKey newConsumerPublicKey, out string newConnectionLifetime
            , out PublicKey newServicePublicKey, out AuthenticationData newServiceAuthenticationData)
        {
            ArchestrAResult result = Contracts.ArchestrAResult.Create(null);
            string _newConnectionLifetime;
            PublicKey _newServicePublicKey;
            AuthenticationData _newServiceAuthenticationData;
            
            result.Concatenate(V1InnerProxy.Renew(consumerAuthenticationData, newConnectionId, newConsumerPublicKey, out _newConnectionLifetime, 
                out _newServicePublicKey, out _newServiceAuthenticationData));
            
            newConnectionLifetime = _newConnectionLifetime;
            newServicePublicKey = _newServicePublicKey;
            newServiceAuthenticationData = _newServiceAuthenticationData;

            return result;
        }
        
        /// <summary>
        /// <![CDATA[UpdateSystemAuthentication updates a service's configuration in real time.
        ///	  The reason for this is that multiple services in the system may use a common 
        ///	  shared secret (and possibly a domain type of authorization) and when the shared
        ///	  secret changes at runtime all the services in the system must be updated consistently.
        ///	  The operation, if under domain authentication, allows this to happen while the
        ///	  service is running.
        ///	  If the shared secret has been hacked, the service can even be programmatically updated
        ///	  without having its configuration file (causing the service to recycle).]]>
        /// </summary>
        /// <param name="encryptedConfigurationData">In case the system is in Encryption mode:
        ///	    The data containing an encrypted new service configuration (e.g. new shared secret).
        ///		The data is encrypted using the internally computed ephemeral encryption key and the service's normal
        ///		Decrypt operation will be used to decrypt it. This allows the new service configuration
        ///		information to be passed to the service in a completely secure and authenticated manner.
        ///	  OR
        ///		In case the system is setup in non-Encryption mode (Plaintext)
        ///	    The data containing an encrypted new service configuration (e.g. new shared secret).
        ///		The data is NOT encrypted and is sent as is</param>
        /// <param name="initializationVector">In case the system is in Encryption mode:
        ///	   The initialization vector used to decrypt the configuration data.
        ///		Note that the initialization vector is constructed as a concatenation of the initialization vector used by 
        ///		the service itself (passed in the configuraiton file of the service at startup) AND the
        ///		initialization vector calculated at runtime at the time when a service connection is 
        ///		opened (Connect method).
        ///		Also note that the Initialization Vector is sent as a byte array (but not encrypted because it
        ///		can be calculated on the receiving side in an equivalent manner)
        ///		OR
        ///		In case the system is in non-Encryption mode (Plaintext)
        ///		Not used and set to null.</param>
        public void UpdateSystemAuthenticationConfiguration(byte[] encryptedConfigurationData, byte[] initializationVector)
        {
            V1InnerProxy.UpdateSystemAuthenticationConfiguration(encryptedConfigurationData, initializationVector);
        }

        /// <summary>
        /// Disconnect is called by a client in order to terminate its connection to a remote service (typically prior to
        /// closing or being disposed).
        ///	  In addition to the bookkeeping, the result of this service call will also be to clear and remove all of the
        ///	  appropriate state associated with the specified connection Guid.
        ///	  This means that if the connection Guid is valid that all the state (as is in there) for the connection
        ///	  associated with the Guid, prior to calling disconnect, is valid)
        ///	  
        /// <![CDATA[Disconnect is actually the logical opposite of calling the Connect service operation.
        ///	  An exception,to the above rule, if the fact that if the connect results in an invalid connection Guid
        ///	  or if the authentication data is invalid, any invocation of the Call service is guaranteed to fail
        ///	  (hence a Disconnect on the service must be called on the service independent of the success/failure
        ///	  of the result of a Connect service operation]]>.
        /// </summary>
        /// <param name="consumerAuthenticationData">In case the system is setup in Encryption mode:
        ///	    The data used by the consumer to authenticate itself to the service.
        ///		The data is itself encrypted using the originally calculated and negotiated ephemeral encryption key (obtained on
        ///		the Connect method call) 
        ///		The service will authenticate using its own authentication mechanism and will compare/validate the obtained
        ///		results with the original ones obtained during the Connect call. A successful Disconnect method call means that
        ///		the authentication credentials have not changed since the establishment of the connection with the original 
        ///		Connect call.
        ///	   OR
        ///		In case the system is setup in non-Encryption mode (Plaintext):
        ///		The data used by the consumer to authenticate itself to the service.
        ///		The data is NOT encrypted and will be sent as is over the network. The service will use its own authentication 
        ///		mechanism and will compare/validate the obtained results with the original ones obtained during the Connect 
        ///		call. A successful Disconnect method call means that the authentication credentials have not changed since the 
        ///		establishment of the connection with the original Connect call.</param>
        public void Disconnect(AuthenticationData consumerAuthenticationData)
        {
            V1InnerProxy.Disconnect(consumerAuthenticationData);
        }
        
        /// <summary>
        /// Keep-Alive is called by a client, at an appropriate time before the encryption key lifetime expires, in order
        /// to establish a new encryption key for the communication session (note that a Renew operation can also
        /// be called to similar affect)
        ///		If the remote service determines that the encryption key has already expired, it will drop the connection
        /// and the next incoming Call request from the client will fail with an encryption key expiration error.
        /// </summary>
        /// <param name="consumerAuthenticationData">In case the system is setup in Encryption mode:
        ///	    The data used by the consumer to authenticate itself to the service.
        ///		The data is itself encrypted using the originally calculated and negotiated ephemeral encryption key (obtained on
        ///		the Connect method call) 
        ///		The service will authenticate using its own authentication mechanism and will compare/validate the obtained
        ///		results with the original ones obtained during the Connect call. A successful KeepAlive method call means that
        ///		the authentication credentials have not changed since the establishment of the connection with the original 
        ///		Connect call.
        ///	   OR
        ///		In case the system is setup in non-Encryption mode (Plaintext):
        ///		The data used by the consumer to authenticate itself to the service.
        ///		The data is NOT encrypted and will be sent as is over the network. The service will use its own authentication 
        ///		mechanism and will compare/validate the obtained results with the original ones obtained during the Connect 
        ///		call. A successful KeepAlive method call means that the authentication credentials have not changed since the 
        ///		establishment of the connection with the original Connect call.</param>
        public void KeepAlive(AuthenticationData consumerAuthenticationData)
        {
            V1InnerProxy.KeepAlive(consumerAuthenticationData);
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    V1InnerProxy.Close();
                }
                catch
                {
                }

                GC.SuppressFinalize(this);
            }
        }
        
        public void Close()
        {
            try
            {
                V1InnerProxy.Close();
            }
            catch
            {
            }
        }
    }
}
