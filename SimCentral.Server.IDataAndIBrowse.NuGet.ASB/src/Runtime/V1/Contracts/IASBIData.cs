using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;
using System.ServiceModel;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V1a.Contracts;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V1.Contracts
{
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [ServiceContractAttribute(Namespace = "http://ArchestrAServices.Contract", ConfigurationName = "IASBIData")]
    public interface IASBIData : IArchestrAService {

        // CODEGEN: Generating message contract since the operation Read is neither RPC nor document wrapped.
        [OperationContractAttribute(Action="http://ArchestrAServices.Contract/IASBIData/Read", ReplyAction="http://ArchestrAServices.Contract/IASBIData/ReadResponse")]
        [XmlSerializerFormatAttribute(SupportFaults=true)]
        ReadResponse Read(ReadRequest request);
        
        // CODEGEN: Generating message contract since the operation WriteUser is neither RPC nor document wrapped.
        [OperationContractAttribute(Action="http://ArchestrAServices.Contract/IASBIData/WriteUser", ReplyAction="http://ArchestrAServices.Contract/IASBIData/WriteUserResponse")]
        [XmlSerializerFormatAttribute(SupportFaults=true)]
        WriteUserResponse WriteUser(WriteUserRequest request);
        
        // CODEGEN: Generating message contract since the operation WriteVerified is neither RPC nor document wrapped.
        [OperationContractAttribute(Action="http://ArchestrAServices.Contract/IASBIData/WriteVerified", ReplyAction="http://ArchestrAServices.Contract/IASBIData/WriteVerifiedResponse")]
        [XmlSerializerFormatAttribute(SupportFaults=true)]
        WriteVerifiedResponse WriteVerified(WriteVerifiedRequest request);
        
        // CODEGEN: Generating message contract since the operation WriteSecured is neither RPC nor document wrapped.
        [OperationContractAttribute(Action="http://ArchestrAServices.Contract/IASBIData/WriteSecured", ReplyAction="http://ArchestrAServices.Contract/IASBIData/WriteSecuredResponse")]
        [XmlSerializerFormatAttribute(SupportFaults=true)]
        WriteSecuredResponse WriteSecured(WriteSecuredRequest request);
        
        // CODEGEN: Generating message contract since the operation WriteConfirmed is neither RPC nor document wrapped.
        [OperationContractAttribute(Action="http://ArchestrAServices.Contract/IASBIData/WriteConfirmed", ReplyAction="http://ArchestrAServices.Contract/IASBIData/WriteConfirmedResponse")]
        [XmlSerializerFormatAttribute(SupportFaults=true)]
        WriteConfirmedResponse WriteConfirmed(WriteConfirmedRequest request);
        
        // CODEGEN: Generating message contract since the operation ConfirmWrite is neither RPC nor document wrapped.
        [OperationContractAttribute(Action="http://ArchestrAServices.Contract/IASBIData/ConfirmWrite", ReplyAction="http://ArchestrAServices.Contract/IASBIData/ConfirmWriteResponse")]
        [XmlSerializerFormatAttribute(SupportFaults=true)]
        ConfirmWriteResponse ConfirmWrite(ConfirmWriteRequest request);
        
        // CODEGEN: Generating message contract since the operation PublishWriteComplete is neither RPC nor document wrapped.
        [OperationContractAttribute(Action="http://ArchestrAServices.Contract/IASBIData/PublishWriteComplete", ReplyAction="http://ArchestrAServices.Contract/IASBIData/PublishWriteCompleteResponse")]
        [XmlSerializerFormatAttribute(SupportFaults=true)]
        PublishWriteCompleteResponse PublishWriteComplete(PublishWriteCompleteRequest request);
        
        // CODEGEN: Generating message contract since the operation CreateSubscription is neither RPC nor document wrapped.
        [OperationContractAttribute(Action="http://ArchestrAServices.Contract/IASBIData/CreateSubscription", ReplyAction="http://ArchestrAServices.Contract/IASBIData/CreateSubscriptionResponse")]
        [XmlSerializerFormatAttribute(SupportFaults=true)]
        CreateSubscriptionResponse CreateSubscription(CreateSubscriptionRequest request);
        
        // CODEGEN: Generating message contract since the operation SetSubscriptionState is neither RPC nor document wrapped.
        [OperationContractAttribute(Action="http://ArchestrAServices.Contract/IASBIData/SetSubscriptionState", ReplyAction="http://ArchestrAServices.Contract/IASBIData/SetSubscriptionStateResponse")]
        [XmlSerializerFormatAttribute(SupportFaults=true)]
        SetSubscriptionStateResponse SetSubscriptionState(SetSubscriptionStateRequest request);
        
        // CODEGEN: Generating message contract since the operation GetSubscriptionState is neither RPC nor document wrapped.
        [OperationContractAttribute(Action="http://ArchestrAServices.Contract/IASBIData/GetSubscriptionState", ReplyAction="http://ArchestrAServices.Contract/IASBIData/GetSubscriptionStateResponse")]
        [XmlSerializerFormatAttribute(SupportFaults=true)]
        GetSubscriptionStateResponse GetSubscriptionState(GetSubscriptionStateRequest request);
        
        // CODEGEN: Generating message contract since the operation DeleteSubscription is neither RPC nor document wrapped.
        [OperationContractAttribute(Action="http://ArchestrAServices.Contract/IASBIData/DeleteSubscription", ReplyAction="http://ArchestrAServices.Contract/IASBIData/DeleteSubscriptionResponse")]
        [XmlSerializerFormatAttribute(SupportFaults=true)]
        DeleteSubscriptionResponse DeleteSubscription(DeleteSubscriptionRequest request);
        
        // CODEGEN: Generating message contract since the operation AddMonitoredItems is neither RPC nor document wrapped.
        [OperationContractAttribute(Action="http://ArchestrAServices.Contract/IASBIData/AddMonitoredItems", ReplyAction="http://ArchestrAServices.Contract/IASBIData/AddMonitoredItemsResponse")]
        [XmlSerializerFormatAttribute(SupportFaults=true)]
        AddMonitoredItemsResponse AddMonitoredItems(AddMonitoredItemsRequest request);
        
        // CODEGEN: Generating message contract since the operation DeleteMonitoredItems is neither RPC nor document wrapped.
        [OperationContractAttribute(Action="http://ArchestrAServices.Contract/IASBIData/DeleteMonitoredItems", ReplyAction="http://ArchestrAServices.Contract/IASBIData/DeleteMonitoredItemsResponse")]
        [XmlSerializerFormatAttribute(SupportFaults=true)]
        DeleteMonitoredItemsResponse DeleteMonitoredItems(DeleteMonitoredItemsRequest request);
        
        // CODEGEN: Generating message contract since the operation GetMonitoredItems is neither RPC nor document wrapped.
        [OperationContractAttribute(Action="http://ArchestrAServices.Contract/IASBIData/GetMonitoredItems", ReplyAction="http://ArchestrAServices.Contract/IASBIData/GetMonitoredItemsResponse")]
        [XmlSerializerFormatAttribute(SupportFaults=true)]
        GetMonitoredItemsResponse GetMonitoredItems(GetMonitoredItemsRequest request);
        
        // CODEGEN: Generating message contract since the operation Publish is neither RPC nor document wrapped.
        [OperationContractAttribute(Action="http://ArchestrAServices.Contract/IASBIData/Publish", ReplyAction="http://ArchestrAServices.Contract/IASBIData/PublishResponse")]
        [XmlSerializerFormatAttribute(SupportFaults=true)]
        PublishResponse Publish(PublishRequest request);
        
        // CODEGEN: Generating message contract since the operation RegisterItems is neither RPC nor document wrapped.
        [OperationContractAttribute(Action="http://ArchestrAServices.Contract/IASBIData/RegisterItems", ReplyAction="http://ArchestrAServices.Contract/IASBIData/RegisterItemsResponse")]
        [XmlSerializerFormatAttribute(SupportFaults=true)]
        RegisterItemsResponse RegisterItems(RegisterItemsRequest request);
        
        // CODEGEN: Generating message contract since the operation UnregisterItems is neither RPC nor document wrapped.
        [OperationContractAttribute(Action="http://ArchestrAServices.Contract/IASBIData/UnregisterItems", ReplyAction="http://ArchestrAServices.Contract/IASBIData/UnregisterItemsResponse")]
        [XmlSerializerFormatAttribute(SupportFaults=true)]
        UnregisterItemsResponse UnregisterItems(UnregisterItemsRequest request);

        [OperationContractAttribute(Action="http://ArchestrAServices.Contract/IASBIData/WriteBasic", ReplyAction="http://ArchestrAServices.Contract/IASBIData/WriteBasicResponse")]
        [XmlSerializerFormatAttribute(SupportFaults=true)]
        WriteBasicResponse WriteBasic(WriteBasicRequest request);
    }
}
