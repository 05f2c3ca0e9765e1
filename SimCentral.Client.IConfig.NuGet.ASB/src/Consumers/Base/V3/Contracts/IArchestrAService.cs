namespace SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Contracts {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="urn:asb.iom:3", ConfigurationName="IArchestrAService")]
    public interface IArchestrAService {
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:asb.iom:3/IArchestrAService/Connect", ReplyAction="urn:asb.iom:3/IArchestrAService/ConnectResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ConnectResponse Connect(SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ConnectRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:asb.iom:3/IArchestrAService/Connect", ReplyAction="urn:asb.iom:3/IArchestrAService/ConnectResponse")]
        System.IAsyncResult BeginConnect(SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ConnectRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ConnectResponse EndConnect(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:asb.iom:3/IArchestrAService/AuthenticateMe", ReplyAction="urn:asb.iom:3/IArchestrAService/AuthenticateMeResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.AuthenticateMeResponse AuthenticateMe(SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.AuthenticateMeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:asb.iom:3/IArchestrAService/AuthenticateMe", ReplyAction="urn:asb.iom:3/IArchestrAService/AuthenticateMeResponse")]
        System.IAsyncResult BeginAuthenticateMe(SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.AuthenticateMeRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.AuthenticateMeResponse EndAuthenticateMe(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:asb.iom:3/IArchestrAService/Renew", ReplyAction="urn:asb.iom:3/IArchestrAService/RenewResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.RenewResponse Renew(SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.RenewRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:asb.iom:3/IArchestrAService/Renew", ReplyAction="urn:asb.iom:3/IArchestrAService/RenewResponse")]
        System.IAsyncResult BeginRenew(SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.RenewRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.RenewResponse EndRenew(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:asb.iom:3/IArchestrAService/GetStatusItems", ReplyAction="urn:asb.iom:3/IArchestrAService/GetStatusItemsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.GetStatusItemsResponse GetStatusItems(SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.GetStatusItemsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:asb.iom:3/IArchestrAService/GetStatusItems", ReplyAction="urn:asb.iom:3/IArchestrAService/GetStatusItemsResponse")]
        System.IAsyncResult BeginGetStatusItems(SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.GetStatusItemsRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.GetStatusItemsResponse EndGetStatusItems(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:asb.iom:3/IArchestrAService/GetStatus", ReplyAction="urn:asb.iom:3/IArchestrAService/GetStatusResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.GetStatusResponse GetStatus(SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.GetStatusRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:asb.iom:3/IArchestrAService/GetStatus", ReplyAction="urn:asb.iom:3/IArchestrAService/GetStatusResponse")]
        System.IAsyncResult BeginGetStatus(SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.GetStatusRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.GetStatusResponse EndGetStatus(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="urn:asb.iom:3/IArchestrAService/UpdateSystemAuthenticationConfiguration")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        void UpdateSystemAuthenticationConfiguration(SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.UpdateSystemAuthenticationConfigurationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, AsyncPattern=true, Action="urn:asb.iom:3/IArchestrAService/UpdateSystemAuthenticationConfiguration")]
        System.IAsyncResult BeginUpdateSystemAuthenticationConfiguration(SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.UpdateSystemAuthenticationConfigurationRequest request, System.AsyncCallback callback, object asyncState);
        
        void EndUpdateSystemAuthenticationConfiguration(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="urn:asb.iom:3/IArchestrAService/Disconnect")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        void Disconnect(SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.DisconnectRequest request);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, AsyncPattern=true, Action="urn:asb.iom:3/IArchestrAService/Disconnect")]
        System.IAsyncResult BeginDisconnect(SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.DisconnectRequest request, System.AsyncCallback callback, object asyncState);
        
        void EndDisconnect(System.IAsyncResult result);
    }
    
    public interface IArchestrAServiceProxy {

        SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult Connect(System.Guid connectionId, string solutionName, string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.PublicKey consumerPublicKey, SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.CryptographicConfiguration cryptographicConfiguration, out SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.PublicKey servicePublicKey, out SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.AuthenticationData serviceAuthenticationData, out string connectionLifetime);
        
        System.IAsyncResult BeginConnect(System.Guid connectionId, string solutionName, string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.PublicKey consumerPublicKey, SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.CryptographicConfiguration cryptographicConfiguration, System.AsyncCallback callback, object asyncState);

        SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult EndConnect(System.IAsyncResult result, out SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.PublicKey servicePublicKey, out SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.AuthenticationData serviceAuthenticationData, out string connectionLifetime);

        SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult AuthenticateMe(SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.AuthenticationData consumerAuthenticationData);

        System.IAsyncResult BeginAuthenticateMe(SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.AuthenticationData consumerAuthenticationData, System.AsyncCallback callback, object asyncState);

        SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult EndAuthenticateMe(System.IAsyncResult result);

        SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult Renew(SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.AuthenticationData consumerAuthenticationData, System.Guid newConnectionId, SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.PublicKey newConsumerPublicKey, SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.CryptographicConfiguration cryptographicConfiguration, out string newConnectionLifetime, out SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.PublicKey newServicePublicKey, out SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.AuthenticationData newServiceAuthenticationData);

        System.IAsyncResult BeginRenew(SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.AuthenticationData consumerAuthenticationData, System.Guid newConnectionId, SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.PublicKey newConsumerPublicKey, SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.CryptographicConfiguration cryptographicConfiguration, System.AsyncCallback callback, object asyncState);

        SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult EndRenew(System.IAsyncResult result, out string newConnectionLifetime, out SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.PublicKey newServicePublicKey, out SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.AuthenticationData newServiceAuthenticationData);

        SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult GetStatusItems(out SimCentral.Client.IConfig.NuGet.ASB.Common.Collections.StringCollection items);

        System.IAsyncResult BeginGetStatusItems(System.AsyncCallback callback, object asyncState);

        SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult EndGetStatusItems(System.IAsyncResult result, out SimCentral.Client.IConfig.NuGet.ASB.Common.Collections.StringCollection items);

        SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult GetStatus(SimCentral.Client.IConfig.NuGet.ASB.Common.Collections.StringCollection itemsToReturn, out SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.NamedValueCollection items);

        System.IAsyncResult BeginGetStatus(SimCentral.Client.IConfig.NuGet.ASB.Common.Collections.StringCollection itemsToReturn, System.AsyncCallback callback, object asyncState);

        SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.ArchestrAResult EndGetStatus(System.IAsyncResult result, out SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.NamedValueCollection items);

        void UpdateSystemAuthenticationConfiguration(byte[] encryptedConfigurationData, byte[] initializationVector);

        System.IAsyncResult BeginUpdateSystemAuthenticationConfiguration(byte[] encryptedConfigurationData, byte[] initializationVector, System.AsyncCallback callback, object asyncState);

        void EndUpdateSystemAuthenticationConfiguration(System.IAsyncResult result);

        void Disconnect(SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.AuthenticationData consumerAuthenticationData);

        System.IAsyncResult BeginDisconnect(SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.AuthenticationData consumerAuthenticationData, System.AsyncCallback callback, object asyncState);

        void EndDisconnect(System.IAsyncResult result);

        void Close();

        System.Guid ConnectionId { get; }
    }
}
