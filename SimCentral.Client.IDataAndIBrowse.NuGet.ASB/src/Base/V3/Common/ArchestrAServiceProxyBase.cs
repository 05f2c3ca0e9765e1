namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common
{
    using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts;
    using V1a = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts;
    using V1aWSAA = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Common;
    using V2 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V2.Contracts;
    using V2WSAA = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V2.Common;
    using System;
    using System.ServiceModel;
    using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Common.Collections;
    using System.ServiceModel.Channels;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public abstract class ArchestrAServiceProxyBase : IDisposable, IArchestrAServiceProxy
    {
        protected object innerProxyField;

        #region Constructors
        // this proxy just gives us a place to hang our decoration so we don't implement IArchestrAServiceProxy every time
        public V1aWSAA.IArchestrAServiceProxy V1InnerProxy
        {
            get { return this.innerProxyField as V1aWSAA.IArchestrAServiceProxy; }
        }

        public V2WSAA.IArchestrAServiceProxy V2InnerProxy
        {
            get { return this.innerProxyField as V2WSAA.IArchestrAServiceProxy; }
        }

        public IArchestrAServiceProxy V3InnerProxy
        {
            get { return this.innerProxyField as IArchestrAServiceProxy; }
        }

        private ArchestrAServiceProxyBase() { }

        public ArchestrAServiceProxyBase(Type innerProxyType, string sharedKeySelector, SharedKeySelectorType sharedKeySelectorType)
        {
            var ctorParameters = new [] { typeof(string), typeof(SharedKeySelectorType) };
            var ctor = innerProxyType.GetConstructor(ctorParameters);
            var parameters = new object[] { sharedKeySelector, sharedKeySelectorType };
            this.innerProxyField = ctor.Invoke(parameters);
        }

        public ArchestrAServiceProxyBase(object innerProxy)
        {
            this.innerProxyField = innerProxy;
        }

        public ArchestrAServiceProxyBase(System.Type innerProxyType, string sharedKeySelector, SharedKeySelectorType sharedKeySelectorType, CryptographicConfiguration cryptographicConfiguration = null)
        {
            var ctorParameters = new[] { typeof(string), typeof(SharedKeySelectorType), typeof(CryptographicConfiguration) };
            var ctor = innerProxyType.GetConstructor(ctorParameters);
            var parameters = new object[] { sharedKeySelector, sharedKeySelectorType, cryptographicConfiguration };
            this.innerProxyField = ctor.Invoke(parameters);
        }

        public ArchestrAServiceProxyBase(System.Type innerProxyType, string endpointConfigurationName, string sharedKeySelector, SharedKeySelectorType sharedKeySelectorType, CryptographicConfiguration cryptographicConfiguration = null)
        {
            var ctorParameters = new[] { typeof (string), typeof (SharedKeySelectorType), typeof (string), typeof (CryptographicConfiguration) };
            var ctor = innerProxyType.GetConstructor(ctorParameters);
            var parameters = new object[] { sharedKeySelector, sharedKeySelectorType, endpointConfigurationName, cryptographicConfiguration };
            this.innerProxyField = ctor.Invoke(parameters);
        }

        public ArchestrAServiceProxyBase(System.Type innerProxyType, string endpointConfigurationName, string remoteAddress, string sharedKeySelector, SharedKeySelectorType sharedKeySelectorType, CryptographicConfiguration cryptographicConfiguration = null)
        {
            var ctorParameters = new[] { typeof(string), typeof(SharedKeySelectorType), typeof(string), typeof(string), typeof(CryptographicConfiguration) };
            var ctor = innerProxyType.GetConstructor(ctorParameters);
            var parameters = new object[] { sharedKeySelector, sharedKeySelectorType, endpointConfigurationName, remoteAddress, cryptographicConfiguration };
            this.innerProxyField = ctor.Invoke(parameters);
        }

        public ArchestrAServiceProxyBase(System.Type innerProxyType, string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress, string sharedKeySelector, SharedKeySelectorType sharedKeySelectorType, CryptographicConfiguration cryptographicConfiguration = null)
        {
            var ctorParameters = new Type[] { typeof(string), typeof(SharedKeySelectorType), typeof(string), typeof(EndpointAddress), typeof(CryptographicConfiguration) };
            var ctor = innerProxyType.GetConstructor(ctorParameters);
            var parameters = new object[] { sharedKeySelector, sharedKeySelectorType, endpointConfigurationName, remoteAddress, cryptographicConfiguration };
            this.innerProxyField = ctor.Invoke(parameters);
        }

        public ArchestrAServiceProxyBase(Type innerProxyType, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress, string sharedKeySelector, SharedKeySelectorType sharedKeySelectorType, CryptographicConfiguration cryptographicConfiguration = null)
        {
            var ctorParameters = new [] { typeof(string), typeof(SharedKeySelectorType), typeof(System.ServiceModel.Channels.Binding), typeof(System.ServiceModel.EndpointAddress), typeof(CryptographicConfiguration) };
            var ctor = innerProxyType.GetConstructor(ctorParameters);
            var parameters = new object[] { sharedKeySelector, sharedKeySelectorType, binding, remoteAddress, cryptographicConfiguration };
            this.innerProxyField = ctor.Invoke(parameters);
        }
        #endregion

        #region operation delegates
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult Connect(System.Guid connectionId, System.String solutionName, System.String securityToken, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.PublicKey consumerPublicKey, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.CryptographicConfiguration cryptographicConfiguration, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.PublicKey servicePublicKey, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.AuthenticationData serviceAuthenticationData, out string connectionLifetime)
        {
            var result = ArchestrAResult.Create(null);

            servicePublicKey = null;
            serviceAuthenticationData = null;
            connectionLifetime = string.Empty;

            if (this.V3InnerProxy != null)
            {
                result.Concatenate(this.V3InnerProxy.Connect(connectionId, solutionName, securityToken, consumerPublicKey, cryptographicConfiguration, out servicePublicKey, out serviceAuthenticationData, out connectionLifetime));
            }
            else if (this.V2InnerProxy != null)
            {
                var consumerPublicKeyV2 = new V2.PublicKey();
                consumerPublicKeyV2.Data = consumerPublicKey.Data;
                V2.PublicKey servicePublicKeyV2;
                V2.AuthenticationData serviceAuthenticationDataV2;
                var v2Result = this.V2InnerProxy.Connect(connectionId, consumerPublicKeyV2, out servicePublicKeyV2, out serviceAuthenticationDataV2, out connectionLifetime);
                result.Concatenate(v2Result.SerializedCopy<SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult>());
                servicePublicKey = servicePublicKeyV2.SerializedCopy<SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.PublicKey>();
                serviceAuthenticationData = serviceAuthenticationDataV2.SerializedCopy<SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.AuthenticationData>();
            }
            else if (this.V1InnerProxy != null)
            {
                var consumerPublicKeyV1 = new V1a.PublicKey();
                consumerPublicKeyV1.Data = consumerPublicKey.Data;
                V1a.PublicKey servicePublicKeyV1;
                V1a.AuthenticationData serviceAuthenticationDataV1;
                var v1Result = this.V1InnerProxy.Connect(connectionId, consumerPublicKeyV1, out servicePublicKeyV1, out serviceAuthenticationDataV1, out connectionLifetime);
                result.Concatenate(v1Result.ConvertToV3());
                servicePublicKey = servicePublicKeyV1.SerializedCopy<PublicKey>();
                serviceAuthenticationData = serviceAuthenticationDataV1.SerializedCopy<AuthenticationData>();
            }

            return result;
        }

        ///<summary>
        /// Begins an asynchronous call to the <see cref="Connect"/> operation
        ///</summary>
        public System.IAsyncResult BeginConnect(System.Guid connectionId, System.String solutionName, System.String securityToken, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.PublicKey consumerPublicKey, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.CryptographicConfiguration cryptographicConfiguration, System.AsyncCallback callback, object asyncState)
        {
            System.IAsyncResult result = null;

            if (this.V3InnerProxy != null)
                result = this.V3InnerProxy.BeginConnect(connectionId,solutionName,securityToken,consumerPublicKey,cryptographicConfiguration, callback, asyncState);
            else if (this.V1InnerProxy != null)
                result = this.V1InnerProxy.BeginConnect(connectionId, consumerPublicKey.SerializedCopy<V1a.PublicKey>(), callback, asyncState);

            return result;
        }
        
        ///<summary>
        /// Ends an asynchronous call to the <see cref="Connect"/> operation
        ///</summary>
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult EndConnect(System.IAsyncResult result, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.PublicKey servicePublicKey, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.AuthenticationData serviceAuthenticationData, out string connectionLifetime)
        {
            var arachestrAResult = ArchestrAResult.Create(null);

            servicePublicKey = null;
            serviceAuthenticationData = null;
            connectionLifetime = string.Empty;

            if (this.V3InnerProxy != null)
            {
                arachestrAResult.Concatenate(this.V3InnerProxy.EndConnect(result, out servicePublicKey, out serviceAuthenticationData, out connectionLifetime));
            }
            else if (this.V1InnerProxy != null)
            {
                V1a.PublicKey servicePublicKeyV1;
                V1a.AuthenticationData serviceAuthenticationDataV1;
                arachestrAResult.Concatenate(this.V1InnerProxy.EndConnect(result, out servicePublicKeyV1, out serviceAuthenticationDataV1, out connectionLifetime).ConvertToV3());
                servicePublicKey = servicePublicKeyV1.SerializedCopy<PublicKey>();
                serviceAuthenticationData = serviceAuthenticationDataV1.SerializedCopy<AuthenticationData>();
            }
            return arachestrAResult;
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult AuthenticateMe(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.AuthenticationData consumerAuthenticationData)
        {
            if (this.V3InnerProxy != null)
                return this.V3InnerProxy.AuthenticateMe(consumerAuthenticationData);
            if (this.V1InnerProxy != null)
                this.V1InnerProxy.AuthenticateMe(consumerAuthenticationData.SerializedCopy<V1a.AuthenticationData>());
            return ArchestrAResult.Create(null);
        }
        
        ///<summary>
        /// Begins an asynchronous call to the <see cref="AuthenticateMe"/> operation
        ///</summary>
        public System.IAsyncResult BeginAuthenticateMe(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.AuthenticationData consumerAuthenticationData, System.AsyncCallback callback, object asyncState)
        {
            if (this.V3InnerProxy != null)
                return this.V3InnerProxy.BeginAuthenticateMe(consumerAuthenticationData, callback, asyncState);
            return this.V1InnerProxy?.BeginAuthenticateMe(consumerAuthenticationData.SerializedCopy<V1a.AuthenticationData>(), callback, asyncState);
        }
        
        ///<summary>
        /// Ends an asynchronous call to the <see cref="AuthenticateMe"/> operation
        ///</summary>
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult EndAuthenticateMe(System.IAsyncResult result)
        {
            if (this.V3InnerProxy != null)
                return this.V3InnerProxy.EndAuthenticateMe(result);
            this.V1InnerProxy?.EndAuthenticateMe(result);
            return ArchestrAResult.Create(null);
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult Renew(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.AuthenticationData consumerAuthenticationData, System.Guid newConnectionId, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.PublicKey newConsumerPublicKey, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.CryptographicConfiguration cryptographicConfiguration, out string newConnectionLifetime, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.PublicKey newServicePublicKey, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.AuthenticationData newServiceAuthenticationData)
        {
            var arachestrAResult = ArchestrAResult.Create(null);

            newConnectionLifetime = string.Empty;
            newServicePublicKey = null;
            newServiceAuthenticationData = null;

            if (this.V3InnerProxy != null)
            {
                arachestrAResult.Concatenate(this.V3InnerProxy.Renew(consumerAuthenticationData,newConnectionId,newConsumerPublicKey,cryptographicConfiguration, out newConnectionLifetime, out newServicePublicKey, out newServiceAuthenticationData));
            }
            else if (this.V1InnerProxy != null)
            {
                V1a.PublicKey newServicePublicKeyV1;
                V1a.AuthenticationData newServiceAuthenticationDataV1;
                arachestrAResult.Concatenate(this.V1InnerProxy.Renew(consumerAuthenticationData.SerializedCopy<V1a.AuthenticationData>(), newConnectionId, newConsumerPublicKey.SerializedCopy<V1a.PublicKey>(), out newConnectionLifetime, out newServicePublicKeyV1, out newServiceAuthenticationDataV1).ConvertToV3());
                newServicePublicKey = newServicePublicKeyV1.SerializedCopy<PublicKey>();
                newServiceAuthenticationData = newServiceAuthenticationDataV1.SerializedCopy<AuthenticationData>();
            }
            return arachestrAResult;
        }
        
        ///<summary>
        /// Begins an asynchronous call to the <see cref="Renew"/> operation
        ///</summary>
        public System.IAsyncResult BeginRenew(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.AuthenticationData consumerAuthenticationData, System.Guid newConnectionId, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.PublicKey newConsumerPublicKey, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.CryptographicConfiguration cryptographicConfiguration, System.AsyncCallback callback, object asyncState)
        {
            if (this.V3InnerProxy != null)
                return this.V3InnerProxy.BeginRenew(consumerAuthenticationData, newConnectionId, newConsumerPublicKey, cryptographicConfiguration, callback, asyncState);
            return this.V1InnerProxy?.BeginRenew(consumerAuthenticationData.SerializedCopy<V1a.AuthenticationData>(), newConnectionId, newConsumerPublicKey.SerializedCopy<V1a.PublicKey>(), callback, asyncState);
        }
        
        ///<summary>
        /// Ends an asynchronous call to the <see cref="Renew"/> operation
        ///</summary>
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult EndRenew(System.IAsyncResult result, out string newConnectionLifetime, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.PublicKey newServicePublicKey, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.AuthenticationData newServiceAuthenticationData)
        {
            var arachestrAResults = ArchestrAResult.Create(null);

            newConnectionLifetime = string.Empty;
            newServicePublicKey = null;
            newServiceAuthenticationData = null;

            if (this.V3InnerProxy != null)
            {
                arachestrAResults.Concatenate(this.V3InnerProxy.EndRenew(result, out newConnectionLifetime, out newServicePublicKey, out newServiceAuthenticationData));
            }
            else if (this.V1InnerProxy != null)
            {
                V1a.PublicKey newServicePublicKeyV1;
                V1a.AuthenticationData newServiceAuthenticationDataV1;
                arachestrAResults.Concatenate(this.V1InnerProxy.EndRenew(result, out newConnectionLifetime, out newServicePublicKeyV1, out newServiceAuthenticationDataV1).ConvertToV3());
                newServicePublicKey = newServicePublicKeyV1.SerializedCopy<PublicKey>();
                newServiceAuthenticationData = newServiceAuthenticationDataV1.SerializedCopy<AuthenticationData>();
            }
            return arachestrAResults;
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult GetStatusItems(out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Common.Collections.StringCollection items)
        {
            var result = ArchestrAResult.Create(null);

            items = null;
            if (this.V3InnerProxy != null)
                result.Concatenate(this.V3InnerProxy.GetStatusItems(out items));
            
            return result;
        }
        
        ///<summary>
        /// Begins an asynchronous call to the <see cref="GetStatusItems"/> operation
        ///</summary>
        public System.IAsyncResult BeginGetStatusItems(System.AsyncCallback callback, object asyncState)
        {
            if (this.V3InnerProxy != null)
                return this.V3InnerProxy.BeginGetStatusItems(callback, asyncState);
            return new UnsupportOperationAsyncResult(callback, asyncState);
        }
        
        ///<summary>
        /// Ends an asynchronous call to the <see cref="GetStatusItems"/> operation
        ///</summary>
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult EndGetStatusItems(System.IAsyncResult result, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Common.Collections.StringCollection items)
        {
            var possibleServerWarning = ArchestrAResult.Create(null);

            items = null;
            if (this.V3InnerProxy != null)
                possibleServerWarning.Concatenate(this.V3InnerProxy.EndGetStatusItems(result, out items));
            return possibleServerWarning;
        }
        
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult GetStatus(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Common.Collections.StringCollection itemsToReturn, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.NamedValueCollection items)
        {
            var result = ArchestrAResult.Create(null);

            items = null;
            if (this.V3InnerProxy != null)
                result.Concatenate(this.V3InnerProxy.GetStatus(itemsToReturn, out items));
            return result;
        }
        
        ///<summary>
        /// Begins an asynchronous call to the <see cref="GetStatus"/> operation
        ///</summary>
        public System.IAsyncResult BeginGetStatus(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Common.Collections.StringCollection itemsToReturn, System.AsyncCallback callback, object asyncState)
        {
            if (this.V3InnerProxy != null)
                return this.V3InnerProxy.BeginGetStatus(itemsToReturn, callback, asyncState);
            return new UnsupportOperationAsyncResult(callback, asyncState);
        }
        
        ///<summary>
        /// Ends an asynchronous call to the <see cref="GetStatus"/> operation
        ///</summary>
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult EndGetStatus(System.IAsyncResult result, out SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.NamedValueCollection items)
        {
            var archestrAResult = ArchestrAResult.Create(null);

            items = null;
            if (this.V3InnerProxy != null)
                archestrAResult.Concatenate(this.V3InnerProxy.EndGetStatus(result, out items));
            return archestrAResult;
        }
        
        public void UpdateSystemAuthenticationConfiguration(byte[] encryptedConfigurationData, byte[] initializationVector)
        {
            if (this.V3InnerProxy != null)
                this.V3InnerProxy.UpdateSystemAuthenticationConfiguration(encryptedConfigurationData,initializationVector);
            else if (this.V1InnerProxy != null)
                this.V1InnerProxy.UpdateSystemAuthenticationConfiguration(encryptedConfigurationData, initializationVector);
        }
        
        ///<summary>
        /// Begins an asynchronous call to the <see cref="UpdateSystemAuthenticationConfiguration"/> operation
        ///</summary>
        public System.IAsyncResult BeginUpdateSystemAuthenticationConfiguration(byte[] encryptedConfigurationData, byte[] initializationVector, System.AsyncCallback callback, object asyncState)
        {
            if (this.V3InnerProxy != null)
                return this.V3InnerProxy.BeginUpdateSystemAuthenticationConfiguration(encryptedConfigurationData,initializationVector, callback, asyncState);
            return this.V1InnerProxy?.BeginUpdateSystemAuthenticationConfiguration(encryptedConfigurationData, initializationVector, callback, asyncState);
        }
        
        ///<summary>
        /// Ends an asynchronous call to the <see cref="UpdateSystemAuthenticationConfiguration"/> operation
        ///</summary>
        public void EndUpdateSystemAuthenticationConfiguration(System.IAsyncResult result)
        {
            if (this.V3InnerProxy != null)
                this.V3InnerProxy.EndUpdateSystemAuthenticationConfiguration(result);
            else if (this.V1InnerProxy != null)
                this.V1InnerProxy.EndUpdateSystemAuthenticationConfiguration(result);
        }

        public void Disconnect(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.AuthenticationData consumerAuthenticationData)
        {
            if (this.V3InnerProxy != null)
                this.V3InnerProxy.Disconnect(consumerAuthenticationData);
            else if (this.V1InnerProxy != null)
                this.V1InnerProxy.Disconnect(consumerAuthenticationData.SerializedCopy<V1a.AuthenticationData>());
        }
        
        ///<summary>
        /// Begins an asynchronous call to the <see cref="Disconnect"/> operation
        ///</summary>
        public System.IAsyncResult BeginDisconnect(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.AuthenticationData consumerAuthenticationData, System.AsyncCallback callback, object asyncState)
        {
            if (this.V3InnerProxy != null)
                return this.V3InnerProxy.BeginDisconnect(consumerAuthenticationData, callback, asyncState);
            return this.V1InnerProxy?.BeginDisconnect(consumerAuthenticationData.SerializedCopy<V1a.AuthenticationData>(), callback, asyncState);
        }
        
        ///<summary>
        /// Ends an asynchronous call to the <see cref="Disconnect"/> operation
        ///</summary>
        public void EndDisconnect(System.IAsyncResult result)
        {
            if (this.V3InnerProxy != null)
                this.V3InnerProxy.EndDisconnect(result);
            else if (this.V1InnerProxy != null)
                this.V1InnerProxy.EndDisconnect(result);
        }

        #endregion

        public void Close()
        {
            if (this.V3InnerProxy != null)
                this.V3InnerProxy.Close();
            else if (this.V2InnerProxy != null)
                this.V2InnerProxy.Close();
            else if (this.V1InnerProxy != null)
                this.V1InnerProxy.Close();
        }

        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
        }
        
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.V3InnerProxy != null)
                    this.V3InnerProxy.Close();
                if (this.V2InnerProxy != null)
                    this.V2InnerProxy.Close();
                if (this.V1InnerProxy != null)
                    this.V1InnerProxy.Close();

                System.GC.SuppressFinalize(this);
            }
        }

        #endregion

        public Guid ConnectionId 
        {
            get 
            {
                var guid = new System.Guid();

                if (this.V3InnerProxy != null)
                    guid = this.V3InnerProxy.ConnectionId;
                else if (this.V2InnerProxy != null)
                    guid = this.V2InnerProxy.ConnectionId;
                else if (this.V1InnerProxy != null)
                    guid = this.V1InnerProxy.ConnectionId;

                return guid;
            }
        }
    }
}
