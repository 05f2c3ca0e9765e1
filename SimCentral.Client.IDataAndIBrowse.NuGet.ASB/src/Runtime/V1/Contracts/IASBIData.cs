namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://ArchestrAServices.Contract", ConfigurationName="IASBIData")]
    public interface IASBIData : SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.IArchestrAService
    {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ArchestrAServices.Contract/IASBIData/Read", ReplyAction="http://ArchestrAServices.Contract/IASBIData/ReadResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ReadResponse Read(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ReadRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://ArchestrAServices.Contract/IASBIData/Read", ReplyAction="http://ArchestrAServices.Contract/IASBIData/ReadResponse")]
        System.IAsyncResult BeginRead(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ReadRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ReadResponse EndRead(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ArchestrAServices.Contract/IASBIData/WriteUser", ReplyAction="http://ArchestrAServices.Contract/IASBIData/WriteUserResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.WriteUserResponse WriteUser(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.WriteUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://ArchestrAServices.Contract/IASBIData/WriteUser", ReplyAction="http://ArchestrAServices.Contract/IASBIData/WriteUserResponse")]
        System.IAsyncResult BeginWriteUser(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.WriteUserRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.WriteUserResponse EndWriteUser(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ArchestrAServices.Contract/IASBIData/WriteVerified", ReplyAction="http://ArchestrAServices.Contract/IASBIData/WriteVerifiedResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.WriteVerifiedResponse WriteVerified(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.WriteVerifiedRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://ArchestrAServices.Contract/IASBIData/WriteVerified", ReplyAction="http://ArchestrAServices.Contract/IASBIData/WriteVerifiedResponse")]
        System.IAsyncResult BeginWriteVerified(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.WriteVerifiedRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.WriteVerifiedResponse EndWriteVerified(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ArchestrAServices.Contract/IASBIData/WriteSecured", ReplyAction="http://ArchestrAServices.Contract/IASBIData/WriteSecuredResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.WriteSecuredResponse WriteSecured(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.WriteSecuredRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://ArchestrAServices.Contract/IASBIData/WriteSecured", ReplyAction="http://ArchestrAServices.Contract/IASBIData/WriteSecuredResponse")]
        System.IAsyncResult BeginWriteSecured(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.WriteSecuredRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.WriteSecuredResponse EndWriteSecured(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ArchestrAServices.Contract/IASBIData/WriteConfirmed", ReplyAction="http://ArchestrAServices.Contract/IASBIData/WriteConfirmedResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.WriteConfirmedResponse WriteConfirmed(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.WriteConfirmedRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://ArchestrAServices.Contract/IASBIData/WriteConfirmed", ReplyAction="http://ArchestrAServices.Contract/IASBIData/WriteConfirmedResponse")]
        System.IAsyncResult BeginWriteConfirmed(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.WriteConfirmedRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.WriteConfirmedResponse EndWriteConfirmed(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ArchestrAServices.Contract/IASBIData/ConfirmWrite", ReplyAction="http://ArchestrAServices.Contract/IASBIData/ConfirmWriteResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ConfirmWriteResponse ConfirmWrite(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ConfirmWriteRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://ArchestrAServices.Contract/IASBIData/ConfirmWrite", ReplyAction="http://ArchestrAServices.Contract/IASBIData/ConfirmWriteResponse")]
        System.IAsyncResult BeginConfirmWrite(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ConfirmWriteRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ConfirmWriteResponse EndConfirmWrite(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ArchestrAServices.Contract/IASBIData/PublishWriteComplete", ReplyAction="http://ArchestrAServices.Contract/IASBIData/PublishWriteCompleteResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.PublishWriteCompleteResponse PublishWriteComplete(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.PublishWriteCompleteRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://ArchestrAServices.Contract/IASBIData/PublishWriteComplete", ReplyAction="http://ArchestrAServices.Contract/IASBIData/PublishWriteCompleteResponse")]
        System.IAsyncResult BeginPublishWriteComplete(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.PublishWriteCompleteRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.PublishWriteCompleteResponse EndPublishWriteComplete(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ArchestrAServices.Contract/IASBIData/CreateSubscription", ReplyAction="http://ArchestrAServices.Contract/IASBIData/CreateSubscriptionResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.CreateSubscriptionResponse CreateSubscription(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.CreateSubscriptionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://ArchestrAServices.Contract/IASBIData/CreateSubscription", ReplyAction="http://ArchestrAServices.Contract/IASBIData/CreateSubscriptionResponse")]
        System.IAsyncResult BeginCreateSubscription(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.CreateSubscriptionRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.CreateSubscriptionResponse EndCreateSubscription(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ArchestrAServices.Contract/IASBIData/SetSubscriptionState", ReplyAction="http://ArchestrAServices.Contract/IASBIData/SetSubscriptionStateResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.SetSubscriptionStateResponse SetSubscriptionState(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.SetSubscriptionStateRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://ArchestrAServices.Contract/IASBIData/SetSubscriptionState", ReplyAction="http://ArchestrAServices.Contract/IASBIData/SetSubscriptionStateResponse")]
        System.IAsyncResult BeginSetSubscriptionState(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.SetSubscriptionStateRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.SetSubscriptionStateResponse EndSetSubscriptionState(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ArchestrAServices.Contract/IASBIData/GetSubscriptionState", ReplyAction="http://ArchestrAServices.Contract/IASBIData/GetSubscriptionStateResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.GetSubscriptionStateResponse GetSubscriptionState(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.GetSubscriptionStateRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://ArchestrAServices.Contract/IASBIData/GetSubscriptionState", ReplyAction="http://ArchestrAServices.Contract/IASBIData/GetSubscriptionStateResponse")]
        System.IAsyncResult BeginGetSubscriptionState(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.GetSubscriptionStateRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.GetSubscriptionStateResponse EndGetSubscriptionState(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ArchestrAServices.Contract/IASBIData/DeleteSubscription", ReplyAction="http://ArchestrAServices.Contract/IASBIData/DeleteSubscriptionResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.DeleteSubscriptionResponse DeleteSubscription(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.DeleteSubscriptionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://ArchestrAServices.Contract/IASBIData/DeleteSubscription", ReplyAction="http://ArchestrAServices.Contract/IASBIData/DeleteSubscriptionResponse")]
        System.IAsyncResult BeginDeleteSubscription(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.DeleteSubscriptionRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.DeleteSubscriptionResponse EndDeleteSubscription(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ArchestrAServices.Contract/IASBIData/AddMonitoredItems", ReplyAction="http://ArchestrAServices.Contract/IASBIData/AddMonitoredItemsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.AddMonitoredItemsResponse AddMonitoredItems(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.AddMonitoredItemsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://ArchestrAServices.Contract/IASBIData/AddMonitoredItems", ReplyAction="http://ArchestrAServices.Contract/IASBIData/AddMonitoredItemsResponse")]
        System.IAsyncResult BeginAddMonitoredItems(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.AddMonitoredItemsRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.AddMonitoredItemsResponse EndAddMonitoredItems(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ArchestrAServices.Contract/IASBIData/DeleteMonitoredItems", ReplyAction="http://ArchestrAServices.Contract/IASBIData/DeleteMonitoredItemsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.DeleteMonitoredItemsResponse DeleteMonitoredItems(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.DeleteMonitoredItemsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://ArchestrAServices.Contract/IASBIData/DeleteMonitoredItems", ReplyAction="http://ArchestrAServices.Contract/IASBIData/DeleteMonitoredItemsResponse")]
        System.IAsyncResult BeginDeleteMonitoredItems(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.DeleteMonitoredItemsRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.DeleteMonitoredItemsResponse EndDeleteMonitoredItems(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ArchestrAServices.Contract/IASBIData/GetMonitoredItems", ReplyAction="http://ArchestrAServices.Contract/IASBIData/GetMonitoredItemsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.GetMonitoredItemsResponse GetMonitoredItems(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.GetMonitoredItemsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://ArchestrAServices.Contract/IASBIData/GetMonitoredItems", ReplyAction="http://ArchestrAServices.Contract/IASBIData/GetMonitoredItemsResponse")]
        System.IAsyncResult BeginGetMonitoredItems(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.GetMonitoredItemsRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.GetMonitoredItemsResponse EndGetMonitoredItems(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ArchestrAServices.Contract/IASBIData/Publish", ReplyAction="http://ArchestrAServices.Contract/IASBIData/PublishResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.PublishResponse Publish(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.PublishRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://ArchestrAServices.Contract/IASBIData/Publish", ReplyAction="http://ArchestrAServices.Contract/IASBIData/PublishResponse")]
        System.IAsyncResult BeginPublish(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.PublishRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.PublishResponse EndPublish(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ArchestrAServices.Contract/IASBIData/RegisterItems", ReplyAction="http://ArchestrAServices.Contract/IASBIData/RegisterItemsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.RegisterItemsResponse RegisterItems(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.RegisterItemsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://ArchestrAServices.Contract/IASBIData/RegisterItems", ReplyAction="http://ArchestrAServices.Contract/IASBIData/RegisterItemsResponse")]
        System.IAsyncResult BeginRegisterItems(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.RegisterItemsRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.RegisterItemsResponse EndRegisterItems(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ArchestrAServices.Contract/IASBIData/UnregisterItems", ReplyAction="http://ArchestrAServices.Contract/IASBIData/UnregisterItemsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.UnregisterItemsResponse UnregisterItems(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.UnregisterItemsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://ArchestrAServices.Contract/IASBIData/UnregisterItems", ReplyAction="http://ArchestrAServices.Contract/IASBIData/UnregisterItemsResponse")]
        System.IAsyncResult BeginUnregisterItems(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.UnregisterItemsRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.UnregisterItemsResponse EndUnregisterItems(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ArchestrAServices.Contract/IASBIData/WriteBasic", ReplyAction="http://ArchestrAServices.Contract/IASBIData/WriteBasicResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.WriteBasicResponse WriteBasic(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.WriteBasicRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://ArchestrAServices.Contract/IASBIData/WriteBasic", ReplyAction="http://ArchestrAServices.Contract/IASBIData/WriteBasicResponse")]
        System.IAsyncResult BeginWriteBasic(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.WriteBasicRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.WriteBasicResponse EndWriteBasic(System.IAsyncResult result);
    }
}
