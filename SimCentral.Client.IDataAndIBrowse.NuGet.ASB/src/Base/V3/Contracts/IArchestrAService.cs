namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="urn:asb.iom:3", ConfigurationName="IArchestrAService")]
    public interface IArchestrAService {
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:asb.iom:3/IArchestrAService/Connect", ReplyAction="urn:asb.iom:3/IArchestrAService/ConnectResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        ConnectResponse Connect(ConnectRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:asb.iom:3/IArchestrAService/Connect", ReplyAction="urn:asb.iom:3/IArchestrAService/ConnectResponse")]
        System.IAsyncResult BeginConnect(ConnectRequest request, System.AsyncCallback callback, object asyncState);
        
        ConnectResponse EndConnect(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:asb.iom:3/IArchestrAService/AuthenticateMe", ReplyAction="urn:asb.iom:3/IArchestrAService/AuthenticateMeResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        AuthenticateMeResponse AuthenticateMe(AuthenticateMeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:asb.iom:3/IArchestrAService/AuthenticateMe", ReplyAction="urn:asb.iom:3/IArchestrAService/AuthenticateMeResponse")]
        System.IAsyncResult BeginAuthenticateMe(AuthenticateMeRequest request, System.AsyncCallback callback, object asyncState);
        
        AuthenticateMeResponse EndAuthenticateMe(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:asb.iom:3/IArchestrAService/Renew", ReplyAction="urn:asb.iom:3/IArchestrAService/RenewResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RenewResponse Renew(RenewRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:asb.iom:3/IArchestrAService/Renew", ReplyAction="urn:asb.iom:3/IArchestrAService/RenewResponse")]
        System.IAsyncResult BeginRenew(RenewRequest request, System.AsyncCallback callback, object asyncState);
        
        RenewResponse EndRenew(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:asb.iom:3/IArchestrAService/GetStatusItems", ReplyAction="urn:asb.iom:3/IArchestrAService/GetStatusItemsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetStatusItemsResponse GetStatusItems(GetStatusItemsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:asb.iom:3/IArchestrAService/GetStatusItems", ReplyAction="urn:asb.iom:3/IArchestrAService/GetStatusItemsResponse")]
        System.IAsyncResult BeginGetStatusItems(GetStatusItemsRequest request, System.AsyncCallback callback, object asyncState);
        
        GetStatusItemsResponse EndGetStatusItems(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:asb.iom:3/IArchestrAService/GetStatus", ReplyAction="urn:asb.iom:3/IArchestrAService/GetStatusResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetStatusResponse GetStatus(GetStatusRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:asb.iom:3/IArchestrAService/GetStatus", ReplyAction="urn:asb.iom:3/IArchestrAService/GetStatusResponse")]
        System.IAsyncResult BeginGetStatus(GetStatusRequest request, System.AsyncCallback callback, object asyncState);
        
        GetStatusResponse EndGetStatus(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="urn:asb.iom:3/IArchestrAService/UpdateSystemAuthenticationConfiguration")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        void UpdateSystemAuthenticationConfiguration(UpdateSystemAuthenticationConfigurationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, AsyncPattern=true, Action="urn:asb.iom:3/IArchestrAService/UpdateSystemAuthenticationConfiguration")]
        System.IAsyncResult BeginUpdateSystemAuthenticationConfiguration(UpdateSystemAuthenticationConfigurationRequest request, System.AsyncCallback callback, object asyncState);
        
        void EndUpdateSystemAuthenticationConfiguration(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="urn:asb.iom:3/IArchestrAService/Disconnect")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        void Disconnect(DisconnectRequest request);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, AsyncPattern=true, Action="urn:asb.iom:3/IArchestrAService/Disconnect")]
        System.IAsyncResult BeginDisconnect(DisconnectRequest request, System.AsyncCallback callback, object asyncState);
        
        void EndDisconnect(System.IAsyncResult result);
    }
}
