/*
 * Declares the WCF service contract for runtime data in the urn:data.asb.iom:2 namespace: reading
 * item values, several kinds of write, registering and unregistering items, creating and managing
 * subscriptions and their monitored items, publishing, activating a user and exchanging
 * capabilities. Each operation takes one request object and returns one response object. WCF picks
 * the operation for an incoming message by its Action string, not by the method name.
 * ConfigurationName lets endpoint configuration refer to the contract as IASBIDataV2. The contract
 * also extends IArchestrAService, so an implementation must provide that interface's members as
 * well.
 */
using System.ServiceModel;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V1a.Contracts;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts
{
    /// <summary>
    /// Runtime data, version 2: read and write item values, register items, and subscribe to
    /// monitored items whose changed values are published.
    /// </summary>
    [ServiceContract(Namespace = "urn:data.asb.iom:2", ConfigurationName = "IASBIDataV2")]
    public interface IASBIDataV2 : IArchestrAService
    {
        /// <summary>
        /// Every operation carries XmlSerializerFormat, so its messages are written and read by the
        /// XmlSerializer instead of the DataContractSerializer. The XmlElement Order attributes and
        /// XxxSpecified flags on the types in RuntimeData therefore decide what goes on the wire.
        /// SupportFaults = true makes faults go through the XmlSerializer as well.
        /// </summary>
        [OperationContract(Action = "urn:data.asb.iom:2/IASBIDataV2/Read", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/ReadResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        ReadResponse Read(ReadRequest request);

        /// <summary>
        /// WriteUser, WriteVerified, WriteSecured, WriteConfirmed and the later Write each have
        /// their own Action, request type and response type. An incoming message is dispatched to
        /// exactly one of them by its Action string, and renaming a method in C# does not change
        /// which messages reach it.
        /// </summary>
        [OperationContract(Action = "urn:data.asb.iom:2/IASBIDataV2/WriteUser", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/WriteUserResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        WriteUserResponse WriteUser(WriteUserRequest request);

        [OperationContract(Action = "urn:data.asb.iom:2/IASBIDataV2/WriteVerified", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/WriteVerifiedResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        WriteVerifiedResponse WriteVerified(WriteVerifiedRequest request);

        [OperationContract(Action = "urn:data.asb.iom:2/IASBIDataV2/WriteSecured", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/WriteSecuredResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        WriteSecuredResponse WriteSecured(WriteSecuredRequest request);

        [OperationContract(Action = "urn:data.asb.iom:2/IASBIDataV2/WriteConfirmed", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/WriteConfirmedResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        WriteConfirmedResponse WriteConfirmed(WriteConfirmedRequest request);

        [OperationContract(Action = "urn:data.asb.iom:2/IASBIDataV2/ConfirmWrite", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/ConfirmWriteResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        ConfirmWriteResponse ConfirmWrite(ConfirmWriteRequest request);

        [OperationContract(Action = "urn:data.asb.iom:2/IASBIDataV2/PublishWriteComplete", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/PublishWriteCompleteResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        PublishWriteCompleteResponse PublishWriteComplete(PublishWriteCompleteRequest request);

        /// <summary>
        /// Each Action is built from the contract namespace, the contract name and the operation
        /// name, and each ReplyAction appends Response to that Action. A client that sends a
        /// different string gets a fault instead of reaching the method, so changing either the
        /// client or this contract breaks existing callers.
        /// </summary>
        [OperationContract(Action = "urn:data.asb.iom:2/IASBIDataV2/CreateSubscription", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/CreateSubscriptionResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        CreateSubscriptionResponse CreateSubscription(CreateSubscriptionRequest request);

        [OperationContract(Action = "urn:data.asb.iom:2/IASBIDataV2/SetSubscriptionState", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/SetSubscriptionStateResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        SetSubscriptionStateResponse SetSubscriptionState(SetSubscriptionStateRequest request);

        [OperationContract(Action = "urn:data.asb.iom:2/IASBIDataV2/GetSubscriptionState", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/GetSubscriptionStateResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        GetSubscriptionStateResponse GetSubscriptionState(GetSubscriptionStateRequest request);

        [OperationContract(Action = "urn:data.asb.iom:2/IASBIDataV2/DeleteSubscription", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/DeleteSubscriptionResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        DeleteSubscriptionResponse DeleteSubscription(DeleteSubscriptionRequest request);

        [OperationContract(Action = "urn:data.asb.iom:2/IASBIDataV2/AddMonitoredItems", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/AddMonitoredItemsResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        AddMonitoredItemsResponse AddMonitoredItems(AddMonitoredItemsRequest request);

        [OperationContract(Action = "urn:data.asb.iom:2/IASBIDataV2/DeleteMonitoredItems", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/DeleteMonitoredItemsResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        DeleteMonitoredItemsResponse DeleteMonitoredItems(DeleteMonitoredItemsRequest request);

        [OperationContract(Action = "urn:data.asb.iom:2/IASBIDataV2/GetMonitoredItems", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/GetMonitoredItemsResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        GetMonitoredItemsResponse GetMonitoredItems(GetMonitoredItemsRequest request);

        /// <summary>
        /// Publish returns a PublishResponse for a PublishRequest like every other operation. The
        /// ServiceContract declares no callback contract, so any flow of values back to the client
        /// goes through such request and reply calls.
        /// </summary>
        [OperationContract(Action = "urn:data.asb.iom:2/IASBIDataV2/Publish", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/PublishResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        PublishResponse Publish(PublishRequest request);

        [OperationContract(Action = "urn:data.asb.iom:2/IASBIDataV2/RegisterItems", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/RegisterItemsResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        RegisterItemsResponse RegisterItems(RegisterItemsRequest request);

        [OperationContract(Action = "urn:data.asb.iom:2/IASBIDataV2/UnregisterItems", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/UnregisterItemsResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        UnregisterItemsResponse UnregisterItems(UnregisterItemsRequest request);

        [OperationContract(Action = "urn:data.asb.iom:2/IASBIDataV2/Write", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/WriteResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        WriteResponse Write(WriteRequest request);

        [OperationContract(Action = "urn:data.asb.iom:2/IASBIDataV2/ActivateUser", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/ActivateUserResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        ActivateUserResponse ActivateUser(ActivateUserRequest request);

        /// <summary>
        /// ExchangeCapabilities is declared last, but the order of declarations here has no effect
        /// on dispatch, which uses the Action strings alone.
        /// </summary>
        [OperationContract(Action = "urn:data.asb.iom:2/IASBIDataV2/ExchangeCapabilities", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/ExchangeCapabilitiesResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        ExchangeCapabilitiesResponse ExchangeCapabilities(ExchangeCapabilitiesRequest request);
    }
}
