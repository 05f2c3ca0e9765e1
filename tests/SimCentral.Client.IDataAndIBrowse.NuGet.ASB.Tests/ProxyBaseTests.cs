/*
 * Checks that ArchestrAServiceProxyBase, built over an object that implements the version 1a proxy
 * interface, forwards V3-typed Connect and AuthenticateMe calls to that channel. Proxy is a
 * subclass with no members, used only to build the base over a chosen channel. Version1Channel
 * records the connection id and the authentication data it receives, and its Connect returns fixed
 * V1a values. The test passes only if the base converts the V3 contract types into the V1a ones
 * and back.
 */
using System;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts;
using Xunit;
using V1a = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts;
using V1aWSAA = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Common;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Tests
{
    public class ProxyBaseTests
    {
        [Fact]
        public void AProxyOverAVersion1ChannelConnectsAndAuthenticatesThroughIt()
        {
            var channel = new Version1Channel();
            // The base constructor takes the channel as a plain object, so the test relies on the
            // base recognising the V1a proxy interface.
            var proxy = new Proxy(channel);

            // The V1a Connect takes only a connection id and a public key, so "S", the empty
            // string and the null argument have no counterpart in Version1Channel.Connect.
            ArchestrAResult connected = proxy.Connect(Guid.NewGuid(), "S", string.Empty, new PublicKey { Data = new byte[] { 5 } }, null, out PublicKey servicePublicKey, out AuthenticationData serviceAuthenticationData, out string lifetime);
            // AuthenticateMe comes after Connect, in the order of a real handshake; the channel
            // keeps the argument it receives.
            proxy.AuthenticateMe(new AuthenticationData { Data = new byte[] { 1, 2, 3 }, InitializationVector = new byte[16] });

            Assert.True(connected.Success);
            // Comparing Data shows the bytes 1, 2, 3 survived the conversion from V3
            // AuthenticationData to the V1a type.
            Assert.Equal(new byte[] { 1, 2, 3 }, channel.Authenticated.Data);
        }

        private class Proxy : ArchestrAServiceProxyBase
        {
            /// <summary>
            /// Passes the inner channel straight to the base constructor.
            /// </summary>
            public Proxy(object innerProxy) : base(innerProxy)
            {
            }
        }

        /// <summary>
        /// A fake V1a channel in which only the synchronous Connect, AuthenticateMe and Close have
        /// behaviour.
        /// </summary>
        private class Version1Channel : V1aWSAA.IArchestrAServiceProxy
        {
            /// <summary>
            /// Holds the data from the latest AuthenticateMe call and stays null until one arrives.
            /// </summary>
            public V1a.AuthenticationData Authenticated { get; private set; }

            /// <summary>
            /// Set from the argument of Connect.
            /// </summary>
            public Guid ConnectionId { get; private set; }

            public V1a.ArchestrAResult Connect(Guid connectionId, V1a.PublicKey consumerPublicKey, out V1a.PublicKey servicePublicKey, out V1a.AuthenticationData serviceAuthenticationData, out string connectionLifetime)
            {
                ConnectionId = connectionId;
                // The service's key is the byte 7, which the proxy base receives through its out
                // parameter.
                servicePublicKey = new V1a.PublicKey { Data = new byte[] { 7 } };
                serviceAuthenticationData = new V1a.AuthenticationData { Data = new byte[] { 8 }, InitializationVector = new byte[16] };
                // The lifetime comes in the V1a signature as a string, here ten minutes in
                // TimeSpan format.
                connectionLifetime = "00:10:00";
                // A successful result carrying one success message, which the base has to map to a
                // V3 ArchestrAResult whose Success is asserted.
                return new V1a.ArchestrAResult { Success = true, SuccessMessages = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Common.Collections.StringCollection { "connected" } };
            }

            /// <summary>
            /// Stores the V1a data so the test can compare it after the call.
            /// </summary>
            public void AuthenticateMe(V1a.AuthenticationData consumerAuthenticationData) => Authenticated = consumerAuthenticationData;

            /// <summary>
            /// Every other member throws NotSupportedException, so a call the test doesn't expect
            /// fails it.
            /// </summary>
            public IAsyncResult BeginConnect(Guid connectionId, V1a.PublicKey consumerPublicKey, AsyncCallback callback, object asyncState) => throw new NotSupportedException();
            public V1a.ArchestrAResult EndConnect(IAsyncResult result, out V1a.PublicKey servicePublicKey, out V1a.AuthenticationData serviceAuthenticationData, out string connectionLifetime) => throw new NotSupportedException();
            public IAsyncResult BeginAuthenticateMe(V1a.AuthenticationData consumerAuthenticationData, AsyncCallback callback, object asyncState) => throw new NotSupportedException();
            public void EndAuthenticateMe(IAsyncResult result) => throw new NotSupportedException();
            public V1a.ArchestrAResult Renew(V1a.AuthenticationData consumerAuthenticationData, Guid newConnectionId, V1a.PublicKey newConsumerPublicKey, out string newConnectionLifetime, out V1a.PublicKey newServicePublicKey, out V1a.AuthenticationData newServiceAuthenticationData) => throw new NotSupportedException();
            public IAsyncResult BeginRenew(V1a.AuthenticationData consumerAuthenticationData, Guid newConnectionId, V1a.PublicKey newConsumerPublicKey, AsyncCallback callback, object asyncState) => throw new NotSupportedException();
            public V1a.ArchestrAResult EndRenew(IAsyncResult result, out string newConnectionLifetime, out V1a.PublicKey newServicePublicKey, out V1a.AuthenticationData newServiceAuthenticationData) => throw new NotSupportedException();
            public void UpdateSystemAuthenticationConfiguration(byte[] encryptedConfigurationData, byte[] initializationVector) => throw new NotSupportedException();
            public IAsyncResult BeginUpdateSystemAuthenticationConfiguration(byte[] encryptedConfigurationData, byte[] initializationVector, AsyncCallback callback, object asyncState) => throw new NotSupportedException();
            public void EndUpdateSystemAuthenticationConfiguration(IAsyncResult result) => throw new NotSupportedException();
            public void Disconnect(V1a.AuthenticationData consumerAuthenticationData) => throw new NotSupportedException();
            public IAsyncResult BeginDisconnect(V1a.AuthenticationData consumerAuthenticationData, AsyncCallback callback, object asyncState) => throw new NotSupportedException();
            public void EndDisconnect(IAsyncResult result) => throw new NotSupportedException();
            public void KeepAlive(V1a.AuthenticationData consumerAuthenticationData) => throw new NotSupportedException();
            public IAsyncResult BeginKeepAlive(V1a.AuthenticationData consumerAuthenticationData, AsyncCallback callback, object asyncState) => throw new NotSupportedException();
            public void EndKeepAlive(IAsyncResult result) => throw new NotSupportedException();
            /// <summary>
            /// Close does nothing, so the proxy base can call it without an exception.
            /// </summary>
            public void Close()
            {
            }
        }
    }
}
