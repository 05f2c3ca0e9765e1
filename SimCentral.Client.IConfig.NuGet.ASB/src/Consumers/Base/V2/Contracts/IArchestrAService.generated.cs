namespace SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V2.Contracts {
    using System;
    using System.CodeDom.Compiler;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Xml.Serialization;
    
    /// <summary>
    /// Generated interface object which defines the operations and their message contracts, for a WCF Service.
    /// This interface is decorated with the System.ServiceModel ServiceContract attribute, while individual
    /// operations are decorated with the System.ServiceModel OperationContract attribute.
    /// </summary>
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContractAttribute(Namespace="http://archestra.services.common/20111111")]
    public interface IArchestrAService {
        [OperationContractAttribute(Action="http://archestra.services.common/20111111/IArchestrAService/Connect", ReplyAction="http://archestra.services.common/20111111/IArchestrAService/ConnectResponse")]
        [XmlSerializerFormat(SupportFaults=true)]
        ASB.Base.V2.Data.ConnectResponse Connect(ASB.Base.V2.Data.ConnectRequest request);
        
        [OperationContractAttribute(AsyncPattern=true, Action="http://archestra.services.common/20111111/IArchestrAService/Connect", ReplyAction="http://archestra.services.common/20111111/IArchestrAService/ConnectResponse")]
        System.IAsyncResult BeginConnect(ASB.Base.V2.Data.ConnectRequest request, System.AsyncCallback callback, object asyncState);
        
        ASB.Base.V2.Data.ConnectResponse EndConnect(System.IAsyncResult result);
        
        [OperationContractAttribute(Action="http://archestra.services.common/20111111/IArchestrAService/Renew", ReplyAction="http://archestra.services.common/20111111/IArchestrAService/RenewResponse")]
        [XmlSerializerFormat(SupportFaults=true)]
        ASB.Base.V2.Data.RenewResponse Renew(ASB.Base.V2.Data.RenewRequest request);
        
        [OperationContractAttribute(AsyncPattern=true, Action="http://archestra.services.common/20111111/IArchestrAService/Renew", ReplyAction="http://archestra.services.common/20111111/IArchestrAService/RenewResponse")]
        System.IAsyncResult BeginRenew(ASB.Base.V2.Data.RenewRequest request, System.AsyncCallback callback, object asyncState);
        
        ASB.Base.V2.Data.RenewResponse EndRenew(System.IAsyncResult result);
        
        [OperationContractAttribute(IsOneWay=true, Action="http://archestra.services.common/20111111/IArchestrAService/AuthenticateMe")]
        [XmlSerializerFormat(SupportFaults=true)]
        void AuthenticateMe(ASB.Base.V2.Data.AuthenticateMeRequest request);
        
        [OperationContractAttribute(IsOneWay=true, AsyncPattern=true, Action="http://archestra.services.common/20111111/IArchestrAService/AuthenticateMe")]
        System.IAsyncResult BeginAuthenticateMe(ASB.Base.V2.Data.AuthenticateMeRequest request, System.AsyncCallback callback, object asyncState);
        
        void EndAuthenticateMe(System.IAsyncResult result);
        
        [OperationContractAttribute(IsOneWay=true, Action="http://archestra.services.common/20111111/IArchestrAService/UpdateSystemAuthenticationConfiguration")]
        [XmlSerializerFormat(SupportFaults=true)]
        void UpdateSystemAuthenticationConfiguration(ASB.Base.V2.Data.UpdateSystemAuthenticationConfigurationRequest request);
        
        [OperationContractAttribute(IsOneWay=true, AsyncPattern=true, Action="http://archestra.services.common/20111111/IArchestrAService/UpdateSystemAuthenticationConfiguration")]
        System.IAsyncResult BeginUpdateSystemAuthenticationConfiguration(ASB.Base.V2.Data.UpdateSystemAuthenticationConfigurationRequest request, System.AsyncCallback callback, object asyncState);
        
        void EndUpdateSystemAuthenticationConfiguration(System.IAsyncResult result);
        
        [OperationContractAttribute(IsOneWay=true, Action="http://archestra.services.common/20111111/IArchestrAService/Disconnect")]
        [XmlSerializerFormat(SupportFaults=true)]
        void Disconnect(ASB.Base.V2.Data.DisconnectRequest request);
        
        [OperationContractAttribute(IsOneWay=true, AsyncPattern=true, Action="http://archestra.services.common/20111111/IArchestrAService/Disconnect")]
        System.IAsyncResult BeginDisconnect(ASB.Base.V2.Data.DisconnectRequest request, System.AsyncCallback callback, object asyncState);
        
        void EndDisconnect(System.IAsyncResult result);
    }
    
    public interface IArchestrAServiceProxy {
        
        ASB.Base.V2.Data.ArchestrAResult Connect(System.Guid connectionId, ASB.Base.V2.Data.PublicKey consumerPublicKey, out ASB.Base.V2.Data.PublicKey servicePublicKey, out ASB.Base.V2.Data.AuthenticationData serviceAuthenticationData, out string connectionLifetime);
        System.IAsyncResult BeginConnect(System.Guid connectionId, ASB.Base.V2.Data.PublicKey consumerPublicKey, System.AsyncCallback callback, object asyncState);
        ASB.Base.V2.Data.ArchestrAResult EndConnect(System.IAsyncResult result, out ASB.Base.V2.Data.PublicKey servicePublicKey, out ASB.Base.V2.Data.AuthenticationData serviceAuthenticationData, out string connectionLifetime);
        void AuthenticateMe(ASB.Base.V2.Data.AuthenticationData consumerAuthenticationData);
        System.IAsyncResult BeginAuthenticateMe(ASB.Base.V2.Data.AuthenticationData consumerAuthenticationData, System.AsyncCallback callback, object asyncState);
        
        void EndAuthenticateMe(System.IAsyncResult result);
        ASB.Base.V2.Data.ArchestrAResult Renew(ASB.Base.V2.Data.AuthenticationData consumerAuthenticationData, System.Guid newConnectionId, ASB.Base.V2.Data.PublicKey newConsumerPublicKey, out string newConnectionLifetime, out ASB.Base.V2.Data.PublicKey newServicePublicKey, out ASB.Base.V2.Data.AuthenticationData newServiceAuthenticationData);
        System.IAsyncResult BeginRenew(ASB.Base.V2.Data.AuthenticationData consumerAuthenticationData, System.Guid newConnectionId, ASB.Base.V2.Data.PublicKey newConsumerPublicKey, System.AsyncCallback callback, object asyncState);
        ASB.Base.V2.Data.ArchestrAResult EndRenew(System.IAsyncResult result, out string newConnectionLifetime, out ASB.Base.V2.Data.PublicKey newServicePublicKey, out ASB.Base.V2.Data.AuthenticationData newServiceAuthenticationData);
        void UpdateSystemAuthenticationConfiguration(byte[] encryptedConfigurationData, byte[] initializationVector);
        System.IAsyncResult BeginUpdateSystemAuthenticationConfiguration(byte[] encryptedConfigurationData, byte[] initializationVector, System.AsyncCallback callback, object asyncState);
        
        void EndUpdateSystemAuthenticationConfiguration(System.IAsyncResult result);
        void Disconnect(ASB.Base.V2.Data.AuthenticationData consumerAuthenticationData);
        System.IAsyncResult BeginDisconnect(ASB.Base.V2.Data.AuthenticationData consumerAuthenticationData, System.AsyncCallback callback, object asyncState);
        
        void EndDisconnect(System.IAsyncResult result);
        void Close();
        System.Guid ConnectionId { get; }
    }
}
