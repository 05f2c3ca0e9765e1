/*
 * Declares the connection operations a consumer-side proxy offers: connecting under a
 * consumer-chosen id with a public key exchange, authenticating, renewing under a new id,
 * receiving an updated authentication configuration, disconnecting, keeping alive and closing.
 */
using System;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V1a.Contracts;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V1a.Common
{
    /// <summary>
    /// The consumer side of the V1 connection operations, as a proxy offers them.
    /// </summary>
    public interface IArchestrAServiceProxy
    {
        Guid ConnectionId { get; }

        /// <summary>
        /// The service's public key, authentication data and connection lifetime come back through
        /// out parameters next to the result.
        /// </summary>
        ArchestrAResult Connect(Guid connectionId, PublicKey consumerPublicKey, out PublicKey servicePublicKey, out AuthenticationData serviceAuthenticationData, out string connectionLifetime);

        void AuthenticateMe(AuthenticationData consumerAuthenticationData);

        /// <summary>
        /// Moves the connection to newConnectionId with a fresh key exchange and returns the new
        /// lifetime and service key data.
        /// </summary>
        ArchestrAResult Renew(AuthenticationData consumerAuthenticationData, Guid newConnectionId, PublicKey newConsumerPublicKey, out string newConnectionLifetime, out PublicKey newServicePublicKey, out AuthenticationData newServiceAuthenticationData);

        /// <summary>
        /// The configuration arrives encrypted, together with the initialization vector needed to
        /// decrypt it.
        /// </summary>
        void UpdateSystemAuthenticationConfiguration(byte[] encryptedConfigurationData, byte[] initializationVector);

        void Disconnect(AuthenticationData consumerAuthenticationData);

        void KeepAlive(AuthenticationData consumerAuthenticationData);

        /// <summary>
        /// Ends the proxy itself, apart from Disconnect, which takes authentication data.
        /// </summary>
        void Close();
    }
}
