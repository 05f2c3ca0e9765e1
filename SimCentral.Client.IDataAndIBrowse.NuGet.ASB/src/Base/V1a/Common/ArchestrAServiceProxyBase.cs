// ReSharper disable CheckNamespace

using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;

using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts;
namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Common
{
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThrough()]
    public abstract class ArchestrAServiceProxyBase : IDisposable, IArchestrAServiceProxy
    {
        protected object innerProxyField;

        protected int contractRevisionField;

        public IArchestrAServiceProxy V1InnerProxy
        {
            get { return (innerProxyField as IArchestrAServiceProxy); }
        }

        private ArchestrAServiceProxyBase()
        {
        }

        public ArchestrAServiceProxyBase(Type innerProxyType)
        {
            var innerConstructor = innerProxyType.GetConstructor(Type.EmptyTypes);
            innerProxyField = innerConstructor.Invoke(null);
        }

        public ArchestrAServiceProxyBase(object innerProxy)
        {
            innerProxyField = innerProxy;
        }

        public ArchestrAServiceProxyBase(Type innerProxyType, string endpointConfigurationName)
        {
            var innerArgs = new Type[] { typeof(string) };
            var innerConstructor = innerProxyType.GetConstructor(innerArgs);
            var innerValues = new object[] { endpointConfigurationName };
            innerProxyField = innerConstructor.Invoke(innerValues);
        }

        public ArchestrAServiceProxyBase(Type innerProxyType, string endpointConfigurationName, string remoteAddress)
        {
            var innerArgs = new Type[] { typeof(string), typeof(string) };
            var innerConstructor = innerProxyType.GetConstructor(innerArgs);
            var innerValues = new object[] { endpointConfigurationName, remoteAddress };
            innerProxyField = innerConstructor.Invoke(innerValues);
        }

        public ArchestrAServiceProxyBase(Type innerProxyType, string endpointConfigurationName, EndpointAddress remoteAddress)
        {
            var innerArgs = new Type[] { typeof(string), typeof(EndpointAddress) };
            var innerConstructor = innerProxyType.GetConstructor(innerArgs);
            var innerValues = new object[] { endpointConfigurationName, remoteAddress };
            innerProxyField = innerConstructor.Invoke(innerValues);
        }

        public ArchestrAServiceProxyBase(Type innerProxyType, Binding binding, EndpointAddress remoteAddress)
        {
            var innerArgs = new Type[] { typeof(Binding), typeof(EndpointAddress) };
            var innerConstructor = innerProxyType.GetConstructor(innerArgs);
            var innerValues = new object[] { binding, remoteAddress };
            innerProxyField = innerConstructor.Invoke(innerValues);
        }

        public ArchestrAResult Connect(Guid connectionId, PublicKey consumerPublicKey, out PublicKey servicePublicKey, out AuthenticationData serviceAuthenticationData, out string connectionLifetime)
        {
            var retval = ArchestrAResult.Create(null);
            PublicKey servicePublicKeyCopy;
            AuthenticationData serviceAuthenticationDataCopy;
            string connectionLifetimeCopy;
            retval.Concatenate(V1InnerProxy.Connect(connectionId, consumerPublicKey, out servicePublicKeyCopy, out serviceAuthenticationDataCopy, out connectionLifetimeCopy));
            servicePublicKey = servicePublicKeyCopy;
            serviceAuthenticationData = serviceAuthenticationDataCopy;
            connectionLifetime = connectionLifetimeCopy;
            return retval;
        }

        public IAsyncResult BeginConnect(Guid connectionId, PublicKey consumerPublicKey, AsyncCallback callback, object asyncState)
        {
            return V1InnerProxy.BeginConnect(connectionId, consumerPublicKey, callback, asyncState);
        }

        public ArchestrAResult EndConnect(IAsyncResult result, out PublicKey servicePublicKey, out AuthenticationData serviceAuthenticationData, out string connectionLifetime)
        {
            var retval = ArchestrAResult.Create(null);
            PublicKey servicePublicKeyCopy;
            AuthenticationData serviceAuthenticationDataCopy;
            string connectionLifetimeCopy;
            retval.Concatenate(V1InnerProxy.EndConnect(result, out servicePublicKeyCopy, out serviceAuthenticationDataCopy, out connectionLifetimeCopy));
            servicePublicKey = servicePublicKeyCopy;
            serviceAuthenticationData = serviceAuthenticationDataCopy;
            connectionLifetime = connectionLifetimeCopy;
            return retval;
        }

        public void AuthenticateMe(AuthenticationData consumerAuthenticationData)
        {
            V1InnerProxy.AuthenticateMe(consumerAuthenticationData);
        }

        public IAsyncResult BeginAuthenticateMe(AuthenticationData consumerAuthenticationData, AsyncCallback callback, object asyncState)
        {
            return V1InnerProxy.BeginAuthenticateMe(consumerAuthenticationData, callback, asyncState);
        }

        public void EndAuthenticateMe(IAsyncResult result)
        {
            V1InnerProxy.EndAuthenticateMe(result);
        }

        public ArchestrAResult Renew(AuthenticationData consumerAuthenticationData, Guid newConnectionId, PublicKey newConsumerPublicKey, out string newConnectionLifetime, out PublicKey newServicePublicKey, out AuthenticationData newServiceAuthenticationData)
        {
            var retval = ArchestrAResult.Create(null);
            string newConnectionLifetimeCopy;
            PublicKey newServicePublicKeyCopy;
            AuthenticationData newServiceAuthenticationDataCopy;
            retval.Concatenate(V1InnerProxy.Renew(consumerAuthenticationData, newConnectionId, newConsumerPublicKey, out newConnectionLifetimeCopy, out newServicePublicKeyCopy, out newServiceAuthenticationDataCopy));
            newConnectionLifetime = newConnectionLifetimeCopy;
            newServicePublicKey = newServicePublicKeyCopy;
            newServiceAuthenticationData = newServiceAuthenticationDataCopy;
            return retval;
        }

        public IAsyncResult BeginRenew(AuthenticationData consumerAuthenticationData, Guid newConnectionId, PublicKey newConsumerPublicKey, AsyncCallback callback, object asyncState)
        {
            return V1InnerProxy.BeginRenew(consumerAuthenticationData, newConnectionId, newConsumerPublicKey, callback, asyncState);
        }

        public ArchestrAResult EndRenew(IAsyncResult result, out string newConnectionLifetime, out PublicKey newServicePublicKey, out AuthenticationData newServiceAuthenticationData)
        {
            var retval = ArchestrAResult.Create(null);
            string newConnectionLifetimeCopy;
            PublicKey newServicePublicKeyCopy;
            AuthenticationData newServiceAuthenticationDataCopy;
            retval.Concatenate(V1InnerProxy.EndRenew(result, out newConnectionLifetimeCopy, out newServicePublicKeyCopy, out newServiceAuthenticationDataCopy));
            newConnectionLifetime = newConnectionLifetimeCopy;
            newServicePublicKey = newServicePublicKeyCopy;
            newServiceAuthenticationData = newServiceAuthenticationDataCopy;
            return retval;
        }

        public void UpdateSystemAuthenticationConfiguration(byte[] encryptedConfigurationData, byte[] initializationVector)
        {
            V1InnerProxy.UpdateSystemAuthenticationConfiguration(encryptedConfigurationData, initializationVector);
        }

        public IAsyncResult BeginUpdateSystemAuthenticationConfiguration(byte[] encryptedConfigurationData, byte[] initializationVector, AsyncCallback callback, object asyncState)
        {
            return V1InnerProxy.BeginUpdateSystemAuthenticationConfiguration(encryptedConfigurationData, initializationVector, callback, asyncState);
        }

        public void EndUpdateSystemAuthenticationConfiguration(IAsyncResult result)
        {
            V1InnerProxy.EndUpdateSystemAuthenticationConfiguration(result);
        }

        public void Disconnect(AuthenticationData consumerAuthenticationData)
        {
            V1InnerProxy.Disconnect(consumerAuthenticationData);
        }

        public IAsyncResult BeginDisconnect(AuthenticationData consumerAuthenticationData, AsyncCallback callback, object asyncState)
        {
            return V1InnerProxy.BeginDisconnect(consumerAuthenticationData, callback, asyncState);
        }

        public void EndDisconnect(IAsyncResult result)
        {
            V1InnerProxy.EndDisconnect(result);
        }

        public void KeepAlive(AuthenticationData consumerAuthenticationData)
        {
            V1InnerProxy.KeepAlive(consumerAuthenticationData);
        }

        public IAsyncResult BeginKeepAlive(AuthenticationData consumerAuthenticationData, AsyncCallback callback, object asyncState)
        {
            return V1InnerProxy.BeginKeepAlive(consumerAuthenticationData, callback, asyncState);
        }

        public void EndKeepAlive(IAsyncResult result)
        {
            V1InnerProxy.EndKeepAlive(result);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Just close the connection if it's open - don't close any of the channels, etc.
                // Some of those channels, e.g. ASCU, might be shared.
                try { V1InnerProxy.Close(); } catch { }

                GC.SuppressFinalize(this);
            }
        }

        public void Close()
        {
            try { V1InnerProxy.Close(); } catch { }
        }

        public Guid ConnectionId
        {
            get
            {
                var retval = Guid.Empty;
                if (V1InnerProxy != null)
                {
                    retval = V1InnerProxy.ConnectionId;
                }
                return retval;
            }
        }
    }
}
