/*
 * Wraps the same operations as IArchestrAService as direct calls, with plain parameters and out
 * values in place of request and response messages; five methods return an ArchestrAResult as
 * their status. Connect and Renew both send a consumer public key and a cryptographic
 * configuration, and get back a service public key, service authentication data and a lifetime
 * string.
 */
using SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data;
using SimCentral.Server.IConfig.NuGet.ASB.Common.Collections;
using System;

namespace SimCentral.Server.IConfig.NuGet.ASB.Services.Base.V3.Contracts
{
    public interface IArchestrAServiceProxy
    {
        ArchestrAResult Connect(Guid connectionId, string solutionName, string securityToken, PublicKey consumerPublicKey, CryptographicConfiguration cryptographicConfiguration,
            out PublicKey servicePublicKey, out AuthenticationData serviceAuthenticationData, out string connectionLifetime);

        ArchestrAResult AuthenticateMe(AuthenticationData consumerAuthenticationData);

        ArchestrAResult Renew(AuthenticationData consumerAuthenticationData, Guid newConnectionId, PublicKey newConsumerPublicKey, CryptographicConfiguration cryptographicConfiguration,
            out string newConnectionLifetime, out PublicKey newServicePublicKey, out AuthenticationData newServiceAuthenticationData);

        ArchestrAResult GetStatusItems(out StringCollection items);

        ArchestrAResult GetStatus(StringCollection itemsToReturn, out NamedValueCollection items);

        /// <summary>
        /// Returns void, like the one-way service operation of the same name, so the caller gets no
        /// result back.
        /// </summary>
        void UpdateSystemAuthenticationConfiguration(byte[] encryptedConfigurationData, byte[] initializationVector);

        void Disconnect(AuthenticationData consumerAuthenticationData);

        void Close();

        Guid ConnectionId { get; }
    }
}
