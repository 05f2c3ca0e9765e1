/*
 * Declares the consumer-side contract for a connection lifecycle: connecting with a public key
 * exchange, authenticating, renewing, keeping alive, sending encrypted configuration and
 * disconnecting. Each operation except Close comes as a blocking call plus a Begin/End pair in the
 * .NET asynchronous programming model. Begin returns an IAsyncResult, and the matching End, given
 * that object, yields the same return value and out parameters as the blocking form. Apart from
 * Connect and the configuration update, the request methods of each operation take the consumer's
 * authentication data.
 */
namespace SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V1.Contracts {
    using System;
    using System.CodeDom.Compiler;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Xml.Serialization;
    
    
    public interface IArchestrAServiceProxy {
        
        /// <summary>
        /// Sends a caller-chosen connection id and the consumer's public key. The service's public
        /// key, its authentication data and the connection lifetime (as a string) come back through
        /// out parameters alongside the result.
        /// </summary>
        ASB.Base.V1.Data.ArchestrAResult Connect(System.Guid connectionId, ASB.Base.V1.Data.PublicKey consumerPublicKey, out ASB.Base.V1.Data.PublicKey servicePublicKey, out ASB.Base.V1.Data.AuthenticationData serviceAuthenticationData, out string connectionLifetime);
        System.IAsyncResult BeginConnect(System.Guid connectionId, ASB.Base.V1.Data.PublicKey consumerPublicKey, System.AsyncCallback callback, object asyncState);
        ASB.Base.V1.Data.ArchestrAResult EndConnect(System.IAsyncResult result, out ASB.Base.V1.Data.PublicKey servicePublicKey, out ASB.Base.V1.Data.AuthenticationData serviceAuthenticationData, out string connectionLifetime);
        void AuthenticateMe(ASB.Base.V1.Data.AuthenticationData consumerAuthenticationData);
        System.IAsyncResult BeginAuthenticateMe(ASB.Base.V1.Data.AuthenticationData consumerAuthenticationData, System.AsyncCallback callback, object asyncState);

        void EndAuthenticateMe(System.IAsyncResult result);
        /// <summary>
        /// Supplies a new connection id and a new consumer public key together with the current
        /// authentication data. It receives the new lifetime, service key and service
        /// authentication data through out parameters, as Connect does.
        /// </summary>
        ASB.Base.V1.Data.ArchestrAResult Renew(ASB.Base.V1.Data.AuthenticationData consumerAuthenticationData, System.Guid newConnectionId, ASB.Base.V1.Data.PublicKey newConsumerPublicKey, out string newConnectionLifetime, out ASB.Base.V1.Data.PublicKey newServicePublicKey, out ASB.Base.V1.Data.AuthenticationData newServiceAuthenticationData);
        System.IAsyncResult BeginRenew(ASB.Base.V1.Data.AuthenticationData consumerAuthenticationData, System.Guid newConnectionId, ASB.Base.V1.Data.PublicKey newConsumerPublicKey, System.AsyncCallback callback, object asyncState);
        ASB.Base.V1.Data.ArchestrAResult EndRenew(System.IAsyncResult result, out string newConnectionLifetime, out ASB.Base.V1.Data.PublicKey newServicePublicKey, out ASB.Base.V1.Data.AuthenticationData newServiceAuthenticationData);
        /// <summary>
        /// Takes the encrypted bytes and their initialization vector as separate arrays and returns
        /// nothing.
        /// </summary>
        void UpdateSystemAuthenticationConfiguration(byte[] encryptedConfigurationData, byte[] initializationVector);
        System.IAsyncResult BeginUpdateSystemAuthenticationConfiguration(byte[] encryptedConfigurationData, byte[] initializationVector, System.AsyncCallback callback, object asyncState);
        
        void EndUpdateSystemAuthenticationConfiguration(System.IAsyncResult result);
        void Disconnect(ASB.Base.V1.Data.AuthenticationData consumerAuthenticationData);
        System.IAsyncResult BeginDisconnect(ASB.Base.V1.Data.AuthenticationData consumerAuthenticationData, System.AsyncCallback callback, object asyncState);
        
        void EndDisconnect(System.IAsyncResult result);
        void KeepAlive(ASB.Base.V1.Data.AuthenticationData consumerAuthenticationData);
        System.IAsyncResult BeginKeepAlive(ASB.Base.V1.Data.AuthenticationData consumerAuthenticationData, System.AsyncCallback callback, object asyncState);
        
        void EndKeepAlive(System.IAsyncResult result);
        void Close();
        System.Guid ConnectionId { get; }
    }
}
