/*
 * Presents the six V1 connection operations (Connect, AuthenticateMe, Renew,
 * UpdateSystemAuthenticationConfiguration, Disconnect and KeepAlive) as plain parameters and out
 * values, each both as a blocking call and as a Begin/End pair. A Begin method takes only the
 * inputs and returns an IAsyncResult; the matching End method takes it back and yields the
 * outputs.
 */
using System;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Common
{
    /// <summary>
    /// The V1 connection operations with plain parameters and out values in place of the request
    /// and response messages.
    /// </summary>
    public interface IArchestrAServiceProxy
    {
        /// <summary>
        /// Returns the service's result and hands back the service public key, its authentication
        /// data and the connection lifetime as text.
        /// </summary>
        ArchestrAResult Connect(Guid connectionId, PublicKey consumerPublicKey, out PublicKey servicePublicKey, out AuthenticationData serviceAuthenticationData, out string connectionLifetime);

        IAsyncResult BeginConnect(Guid connectionId, PublicKey consumerPublicKey, AsyncCallback callback, object asyncState);

        /// <summary>
        /// Must receive the IAsyncResult from BeginConnect; its out values match those of Connect.
        /// </summary>
        ArchestrAResult EndConnect(IAsyncResult result, out PublicKey servicePublicKey, out AuthenticationData serviceAuthenticationData, out string connectionLifetime);

        void AuthenticateMe(AuthenticationData consumerAuthenticationData);

        IAsyncResult BeginAuthenticateMe(AuthenticationData consumerAuthenticationData, AsyncCallback callback, object asyncState);

        void EndAuthenticateMe(IAsyncResult result);

        /// <summary>
        /// Moves to newConnectionId with a new consumer public key, proven with authentication data
        /// of the current connection; the outs describe the new connection.
        /// </summary>
        ArchestrAResult Renew(AuthenticationData consumerAuthenticationData, Guid newConnectionId, PublicKey newConsumerPublicKey, out string newConnectionLifetime, out PublicKey newServicePublicKey, out AuthenticationData newServiceAuthenticationData);

        IAsyncResult BeginRenew(AuthenticationData consumerAuthenticationData, Guid newConnectionId, PublicKey newConsumerPublicKey, AsyncCallback callback, object asyncState);

        ArchestrAResult EndRenew(IAsyncResult result, out string newConnectionLifetime, out PublicKey newServicePublicKey, out AuthenticationData newServiceAuthenticationData);

        /// <summary>
        /// Sends configuration data already encrypted, together with the vector needed to decrypt
        /// it.
        /// </summary>
        void UpdateSystemAuthenticationConfiguration(byte[] encryptedConfigurationData, byte[] initializationVector);

        IAsyncResult BeginUpdateSystemAuthenticationConfiguration(byte[] encryptedConfigurationData, byte[] initializationVector, AsyncCallback callback, object asyncState);

        void EndUpdateSystemAuthenticationConfiguration(IAsyncResult result);

        void Disconnect(AuthenticationData consumerAuthenticationData);

        IAsyncResult BeginDisconnect(AuthenticationData consumerAuthenticationData, AsyncCallback callback, object asyncState);

        void EndDisconnect(IAsyncResult result);

        void KeepAlive(AuthenticationData consumerAuthenticationData);

        IAsyncResult BeginKeepAlive(AuthenticationData consumerAuthenticationData, AsyncCallback callback, object asyncState);

        void EndKeepAlive(IAsyncResult result);

        /// <summary>
        /// Ends the proxy's use of the channel.
        /// </summary>
        void Close();

        /// <summary>
        /// The connection the proxy's calls are made on.
        /// </summary>
        Guid ConnectionId { get; }
    }
}
