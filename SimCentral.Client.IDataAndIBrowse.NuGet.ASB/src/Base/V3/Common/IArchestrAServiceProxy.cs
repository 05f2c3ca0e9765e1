/*
 * Gives callers the V3 service operations as plain parameter lists. Inputs go in as arguments and
 * replies come back as out parameters. Every operation returns an ArchestrAResult except
 * UpdateSystemAuthenticationConfiguration, Disconnect and Close, which return nothing. Each
 * operation except Close has a blocking form and a Begin/End pair. Begin takes the same inputs
 * plus a callback and state, and the matching End takes its IAsyncResult and yields the same
 * return value and out parameters as the blocking form.
 */
namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common {
    using System;
    using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts;
    using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Common.Collections;
    
    
    public interface IArchestrAServiceProxy {
        
        /// <summary>
        /// Sends a connection id, solution name, security token, consumer public key and
        /// cryptographic settings. The service's public key, its authentication data and the
        /// connection lifetime, held as a string, come back as out parameters.
        /// </summary>
        ArchestrAResult Connect(System.Guid connectionId, string solutionName, string securityToken, PublicKey consumerPublicKey, CryptographicConfiguration cryptographicConfiguration, out PublicKey servicePublicKey, out AuthenticationData serviceAuthenticationData, out string connectionLifetime);
        
        System.IAsyncResult BeginConnect(System.Guid connectionId, string solutionName, string securityToken, PublicKey consumerPublicKey, CryptographicConfiguration cryptographicConfiguration, System.AsyncCallback callback, object asyncState);
        
        ArchestrAResult EndConnect(System.IAsyncResult result, out PublicKey servicePublicKey, out AuthenticationData serviceAuthenticationData, out string connectionLifetime);
        
        ArchestrAResult AuthenticateMe(AuthenticationData consumerAuthenticationData);
        
        System.IAsyncResult BeginAuthenticateMe(AuthenticationData consumerAuthenticationData, System.AsyncCallback callback, object asyncState);
        
        ArchestrAResult EndAuthenticateMe(System.IAsyncResult result);
        
        /// <summary>
        /// Takes the consumer's authentication data with a new connection id and a new consumer
        /// key. Its out parameters run lifetime, key, authentication data, unlike Connect's order
        /// of key, authentication data, lifetime.
        /// </summary>
        ArchestrAResult Renew(AuthenticationData consumerAuthenticationData, System.Guid newConnectionId, PublicKey newConsumerPublicKey, CryptographicConfiguration cryptographicConfiguration, out string newConnectionLifetime, out PublicKey newServicePublicKey, out AuthenticationData newServiceAuthenticationData);
        
        System.IAsyncResult BeginRenew(AuthenticationData consumerAuthenticationData, System.Guid newConnectionId, PublicKey newConsumerPublicKey, CryptographicConfiguration cryptographicConfiguration, System.AsyncCallback callback, object asyncState);
        
        ArchestrAResult EndRenew(System.IAsyncResult result, out string newConnectionLifetime, out PublicKey newServicePublicKey, out AuthenticationData newServiceAuthenticationData);
        
        ArchestrAResult GetStatusItems(out StringCollection items);
        
        System.IAsyncResult BeginGetStatusItems(System.AsyncCallback callback, object asyncState);
        
        ArchestrAResult EndGetStatusItems(System.IAsyncResult result, out StringCollection items);
        
        /// <summary>
        /// itemsToReturn picks which status items to read, and their values return as a
        /// NamedValueCollection; GetStatusItems returns only names, in the same StringCollection
        /// type.
        /// </summary>
        ArchestrAResult GetStatus(StringCollection itemsToReturn, out NamedValueCollection items);
        
        System.IAsyncResult BeginGetStatus(StringCollection itemsToReturn, System.AsyncCallback callback, object asyncState);
        
        ArchestrAResult EndGetStatus(System.IAsyncResult result, out NamedValueCollection items);
        
        /// <summary>
        /// The configuration and its initialization vector are passed as separate byte arrays, and
        /// no result is returned.
        /// </summary>
        void UpdateSystemAuthenticationConfiguration(byte[] encryptedConfigurationData, byte[] initializationVector);
        
        System.IAsyncResult BeginUpdateSystemAuthenticationConfiguration(byte[] encryptedConfigurationData, byte[] initializationVector, System.AsyncCallback callback, object asyncState);
        
        void EndUpdateSystemAuthenticationConfiguration(System.IAsyncResult result);
        
        void Disconnect(AuthenticationData consumerAuthenticationData);
        
        System.IAsyncResult BeginDisconnect(AuthenticationData consumerAuthenticationData, System.AsyncCallback callback, object asyncState);
        
        void EndDisconnect(System.IAsyncResult result);
        
        void Close();
        
        /// <summary>
        /// Read-only here; the interface gives no way to set it.
        /// </summary>
        System.Guid ConnectionId {
            get;
        }
    }
}
