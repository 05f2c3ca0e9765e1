/*
 * Declares the request and response messages of a runtime data service as WCF message contracts.
 * Each message is wrapped in an element named by its WrapperName in the urn:msg.data.asb.iom:2
 * namespace, and its body members are placed by their Order values. Requests derive from
 * ConnectedRequest and responses from ConnectedResponse. Each response constructor passes its
 * ArchestrAResult to the base constructor before setting its own fields. The SubscriptionId
 * returned on creating a subscription is the key that the later subscription requests carry. The
 * WriteToken from WriteConfirmedResponse matches the field that ConfirmWriteRequest sends back. No
 * class validates anything, so any field may be null or default when sent.
 */
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V1a.Contracts;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V2.Contracts;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ReadRequest", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class ReadRequest : ConnectedRequest
    {
        /// <summary>
        /// First body element inside the ReadRequest wrapper. It has no XmlElementAttribute. So
        /// when XmlSerializer is used, the collection keeps its own enclosing Items element, unlike
        /// the Items of the write requests further down.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=1)]
        public ItemIdentityCollection Items;

        /// <summary>
        /// Leaves Items unset. A request built this way carries no item list until the caller
        /// assigns the field.
        /// </summary>
        public ReadRequest()
        {
        }

        /// <summary>
        /// Stores the collection as given, with no null or empty check. Any validation of the item
        /// list falls to the receiver.
        /// </summary>
        public ReadRequest(ItemIdentityCollection items)
        {
            this.Items = items;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ReadResponse", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class ReadResponse : ConnectedResponse
    {
        /// <summary>
        /// Orders 2 and 3 put Status ahead of Values inside the wrapper. Response members in this
        /// file number from 2, so any body member with Order 1 sorts before them.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=2)]
        public ItemStatusCollection Status;

        /// <summary>
        /// Nothing in this class ties the count or order of Values to Status or to the request's
        /// Items. Any such pairing rests on whoever fills the response.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=3)]
        public RuntimeValueCollection Values;

        /// <summary>
        /// Leaves Status and Values unset. The base state is whatever ConnectedResponse's
        /// parameterless constructor sets, since C# calls it implicitly here.
        /// </summary>
        public ReadResponse()
        {
        }

        /// <summary>
        /// Runs the ConnectedResponse constructor with result first, then stores both collections
        /// unchanged. Null arguments stay null.
        /// </summary>
        public ReadResponse(ArchestrAResult result, ItemStatusCollection status, RuntimeValueCollection values)
            : base(result)
        {
            this.Status = status;
            this.Values = values;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteUserRequest", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class WriteUserRequest : ConnectedRequest
    {
        /// <summary>
        /// Under XmlSerializer, XmlElementAttribute writes each entry as its own element named
        /// Items directly in the wrapper, with no container element. Because the name is given
        /// explicitly, renaming the field does not change the element name.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("Items")]
        public ItemIdentityCollection Items;

        /// <summary>
        /// Travels after Items, at Order 2. Nothing here checks that Items and Values have the same
        /// count, so a mismatch reaches the receiver as sent.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute("Values")]
        public WriteValueCollection Values;

        /// <summary>
        /// Only one user token is carried here. WriteVerifiedRequest adds a second token,
        /// Supervisor.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=3)]
        public UserToken User;

        /// <summary>
        /// This class has no constructor to set WriteHandle, and uint fields default to zero. So an
        /// unset handle goes out as 0.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=4)]
        public uint WriteHandle;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteUserResponse", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class WriteUserResponse : ConnectedResponse
    {
        /// <summary>
        /// The only member beyond what ConnectedResponse carries. The reply returns per-item status
        /// and no values.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=2)]
        public ItemStatusCollection Status;

        public WriteUserResponse()
        {
        }

        /// <summary>
        /// Forwards result to the base constructor and stores status without checking it.
        /// </summary>
        public WriteUserResponse(ArchestrAResult result, ItemStatusCollection status)
            : base(result)
        {
            this.Status = status;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteVerifiedRequest", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class WriteVerifiedRequest : ConnectedRequest
    {
        /// <summary>
        /// Same Items and Values layout as WriteUserRequest. On the wire the two differ only by
        /// wrapper name and the extra Supervisor member.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("Items")]
        public ItemIdentityCollection Items;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute("Values")]
        public WriteValueCollection Values;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=3)]
        public UserToken User;

        /// <summary>
        /// A second UserToken, ordered after User. If the caller never assigns it, it is sent at
        /// its default.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=4)]
        public UserToken Supervisor;

        /// <summary>
        /// Sits at Order 5 because Supervisor takes Order 4. Changing these Order values changes
        /// the element order on the wire.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=5)]
        public uint WriteHandle;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteVerifiedResponse", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class WriteVerifiedResponse : ConnectedResponse
    {
        /// <summary>
        /// Unlike the other write responses, Status has XmlElementAttribute. Under XmlSerializer,
        /// each status entry therefore appears as a separate Status element in the wrapper instead
        /// of inside one container.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute("Status")]
        public ItemStatusCollection Status;

        public WriteVerifiedResponse()
        {
        }

        /// <summary>
        /// Forwards result to ConnectedResponse, then keeps the status collection as passed.
        /// </summary>
        public WriteVerifiedResponse(ArchestrAResult result, ItemStatusCollection status)
            : base(result)
        {
            this.Status = status;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteSecuredRequest", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class WriteSecuredRequest : ConnectedRequest
    {
        /// <summary>
        /// WriteSecuredRequest matches WriteUserRequest member for member. Only the WrapperName
        /// tells the two apart, so the two wrapper names must stay distinct.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("Items")]
        public ItemIdentityCollection Items;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute("Values")]
        public WriteValueCollection Values;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=3)]
        public UserToken User;

        /// <summary>
        /// Defaults to 0 when not assigned, because the class has no constructor that sets it.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=4)]
        public uint WriteHandle;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteSecuredResponse", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class WriteSecuredResponse : ConnectedResponse
    {
        /// <summary>
        /// Same single Status member at Order 2 as WriteUserResponse. The replies differ only by
        /// wrapper name.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=2)]
        public ItemStatusCollection Status;

        public WriteSecuredResponse()
        {
        }

        public WriteSecuredResponse(ArchestrAResult result, ItemStatusCollection status)
            : base(result)
        {
            this.Status = status;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteConfirmedRequest", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class WriteConfirmedRequest : ConnectedRequest
    {
        /// <summary>
        /// A single ItemIdentity rather than a collection. Each confirmed write therefore names
        /// exactly one item.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=1)]
        public ItemIdentity Item;

        /// <summary>
        /// A single WriteValue paired with Item. There is no list to keep aligned.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=2)]
        public WriteValue Value;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=3)]
        public UserToken User;

        /// <summary>
        /// Carries a Supervisor token like WriteVerifiedRequest. Unlike the other write requests,
        /// this one has no WriteHandle.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=4)]
        public UserToken Supervisor;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteConfirmedResponse", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class WriteConfirmedResponse : ConnectedResponse
    {
        /// <summary>
        /// Returns a WriteValue to the caller. Nothing in this class compares it with the value the
        /// request sent.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=2)]
        public WriteValue ValueReceived;

        /// <summary>
        /// A long token. ConfirmWriteRequest has a long WriteToken at Order 2, so this value can be
        /// passed straight back there together with the same item, value and user tokens.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=3)]
        public long WriteToken;

        public WriteConfirmedResponse()
        {
        }

        /// <summary>
        /// Forwards result to the base constructor, then stores the value and the token unchanged.
        /// </summary>
        public WriteConfirmedResponse(ArchestrAResult result, WriteValue valueReceived, long writeToken)
            : base(result)
        {
            this.ValueReceived = valueReceived;
            this.WriteToken = writeToken;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ConfirmWriteRequest", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class ConfirmWriteRequest : ConnectedRequest
    {
        /// <summary>
        /// Repeats the Item, Value, User and Supervisor members of WriteConfirmedRequest. The token
        /// is inserted at Order 2, and the rest are shifted to Orders 3 to 5.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=1)]
        public ItemIdentity Item;

        /// <summary>
        /// Expected to carry the long returned in WriteConfirmedResponse.WriteToken. When unset it
        /// is sent as 0.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=2)]
        public long WriteToken;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=3)]
        public WriteValue Value;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=4)]
        public UserToken User;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=5)]
        public UserToken Supervisor;

        /// <summary>
        /// Last body element, at Order 6. Like the other uint handles, it goes out as 0 when unset.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=6)]
        public uint WriteHandle;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ConfirmWriteResponse", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class ConfirmWriteResponse : ConnectedResponse
    {
        /// <summary>
        /// This response declares no body members of its own. Only what ConnectedResponse carries
        /// reaches the caller.
        /// </summary>
        public ConfirmWriteResponse()
        {
        }

        public ConfirmWriteResponse(ArchestrAResult result)
            : base(result)
        {
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="PublishWriteCompleteRequest", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class PublishWriteCompleteRequest : ConnectedRequest
    {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="PublishWriteCompleteResponse", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class PublishWriteCompleteResponse : ConnectedResponse
    {
        /// <summary>
        /// The matching PublishWriteCompleteRequest declares no members of its own. This collection
        /// is the reply's only member beyond the base.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=2)]
        public ItemWriteCompleteCollection CompleteWrites;

        public PublishWriteCompleteResponse()
        {
        }

        /// <summary>
        /// Forwards result to the base constructor and keeps the collection as passed, null
        /// included.
        /// </summary>
        public PublishWriteCompleteResponse(ArchestrAResult result, ItemWriteCompleteCollection completeWrites)
            : base(result)
        {
            this.CompleteWrites = completeWrites;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CreateSubscriptionRequest", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class CreateSubscriptionRequest : ConnectedRequest
    {
        /// <summary>
        /// A signed long with no range check. Zero or negative values reach the service as given.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=1)]
        public long MaxQueueSize;

        /// <summary>
        /// An unsigned 64-bit value. This code states no unit and applies no bounds.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=2)]
        public ulong SampleInterval;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CreateSubscriptionResponse", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class CreateSubscriptionResponse : ConnectedResponse
    {
        /// <summary>
        /// The identifier that the SetSubscriptionState, GetSubscriptionState, DeleteSubscription,
        /// AddMonitoredItems, DeleteMonitoredItems, GetMonitoredItems and Publish requests each
        /// send back in their own SubscriptionId field.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=2)]
        public long SubscriptionId;

        public CreateSubscriptionResponse()
        {
        }

        /// <summary>
        /// Forwards result, then stores the new identifier. A reply built with the parameterless
        /// constructor carries 0.
        /// </summary>
        public CreateSubscriptionResponse(ArchestrAResult result, long subscriptionId)
            : base(result)
        {
            this.SubscriptionId = subscriptionId;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SetSubscriptionStateRequest", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class SetSubscriptionStateRequest : ConnectedRequest
    {
        /// <summary>
        /// Defaults to 0 if the caller never assigns it. Nothing here rejects that value.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=1)]
        public long SubscriptionId;

        /// <summary>
        /// A Variant, so one message shape can carry different value types. It is paired with
        /// StateToChange, whose values are not defined in this file.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=2)]
        public Variant NewState;

        /// <summary>
        /// A bare ushort selector with no checks. Any value in 0 to 65535 is accepted by this
        /// contract.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=3)]
        public ushort StateToChange;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SetSubscriptionStateResponse", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class SetSubscriptionStateResponse : ConnectedResponse
    {
        /// <summary>
        /// Has no body members of its own. The outcome of setting state travels only in what
        /// ConnectedResponse carries.
        /// </summary>
        public SetSubscriptionStateResponse()
        {
        }

        public SetSubscriptionStateResponse(ArchestrAResult result)
            : base(result)
        {
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetSubscriptionStateRequest", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class GetSubscriptionStateRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=1)]
        public long SubscriptionId;

        /// <summary>
        /// Mirrors StateToChange in SetSubscriptionStateRequest. The answer comes back as a Variant
        /// in GetSubscriptionStateResponse.State.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=2)]
        public ushort StateToGet;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetSubscriptionStateResponse", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class GetSubscriptionStateResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=2)]
        public Variant State;

        public GetSubscriptionStateResponse()
        {
        }

        /// <summary>
        /// Forwards result, then stores the state Variant unchanged.
        /// </summary>
        public GetSubscriptionStateResponse(ArchestrAResult result, Variant state)
            : base(result)
        {
            this.State = state;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteSubscriptionRequest", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class DeleteSubscriptionRequest : ConnectedRequest
    {
        /// <summary>
        /// The only body member. Deleting sends just the identifier and gets back a response with
        /// no members of its own.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=1)]
        public long SubscriptionId;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteSubscriptionResponse", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class DeleteSubscriptionResponse : ConnectedResponse
    {
        public DeleteSubscriptionResponse()
        {
        }

        public DeleteSubscriptionResponse(ArchestrAResult result)
            : base(result)
        {
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AddMonitoredItemsRequest", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class AddMonitoredItemsRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=1)]
        public long SubscriptionId;

        /// <summary>
        /// Uses MonitoredItemCollection rather than the ItemIdentityCollection that
        /// RegisterItemsRequest uses.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=2)]
        public MonitoredItemCollection Items;

        /// <summary>
        /// A plain bool that defaults to false. RegisterItemsRequest has a flag with the same name
        /// at the same Order.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=3)]
        public bool RequireId;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AddMonitoredItemsResponse", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class AddMonitoredItemsResponse : ConnectedResponse
    {
        /// <summary>
        /// AddMonitoredItemsResponse and RegisterItemsResponse return the same pair of collections
        /// at the same Orders, Status then ItemCapabilities.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=2)]
        public ItemStatusCollection Status;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=3)]
        public ItemRegistrationCollection ItemCapabilities;

        public AddMonitoredItemsResponse()
        {
        }

        /// <summary>
        /// Forwards result, then stores both collections. Neither is checked against the other or
        /// against the request.
        /// </summary>
        public AddMonitoredItemsResponse(ArchestrAResult result, ItemStatusCollection status, ItemRegistrationCollection itemCapabilities)
            : base(result)
        {
            this.Status = status;
            this.ItemCapabilities = itemCapabilities;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteMonitoredItemsRequest", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class DeleteMonitoredItemsRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=1)]
        public long SubscriptionId;

        /// <summary>
        /// Deletion sends the same MonitoredItemCollection type used when adding, not bare
        /// identities.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=2)]
        public MonitoredItemCollection Items;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteMonitoredItemsResponse", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class DeleteMonitoredItemsResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=2)]
        public ItemStatusCollection Status;

        public DeleteMonitoredItemsResponse()
        {
        }

        /// <summary>
        /// Forwards result to the base constructor and keeps status as passed.
        /// </summary>
        public DeleteMonitoredItemsResponse(ArchestrAResult result, ItemStatusCollection status)
            : base(result)
        {
            this.Status = status;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetMonitoredItemsRequest", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class GetMonitoredItemsRequest : ConnectedRequest
    {
        /// <summary>
        /// The only body member. All items of the named subscription are requested, with no filter.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=1)]
        public long SubscriptionId;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetMonitoredItemsResponse", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class GetMonitoredItemsResponse : ConnectedResponse
    {
        /// <summary>
        /// Returns the subscription's items as the same MonitoredItemCollection type used by add
        /// and delete.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=2)]
        public MonitoredItemCollection Items;

        public GetMonitoredItemsResponse()
        {
        }

        public GetMonitoredItemsResponse(ArchestrAResult result, MonitoredItemCollection items)
            : base(result)
        {
            this.Items = items;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="PublishRequest", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class PublishRequest : ConnectedRequest
    {
        /// <summary>
        /// Only the SubscriptionId is sent. The data comes back in PublishResponse.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=1)]
        public long SubscriptionId;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="PublishResponse", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class PublishResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=2)]
        public ItemStatusCollection Status;

        /// <summary>
        /// A MonitoredItemValueCollection, not the RuntimeValueCollection used by ReadResponse.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=3)]
        public MonitoredItemValueCollection Values;

        public PublishResponse()
        {
        }

        /// <summary>
        /// Runs the base constructor with result first, then stores status and values unchanged.
        /// </summary>
        public PublishResponse(ArchestrAResult result, ItemStatusCollection status, MonitoredItemValueCollection values)
            : base(result)
        {
            this.Status = status;
            this.Values = values;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="RegisterItemsRequest", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class RegisterItemsRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=1)]
        public ItemIdentityCollection Items;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=2)]
        public bool RequireId;

        /// <summary>
        /// A separate flag from RequireId at Order 2. Both default to false when unassigned.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=3)]
        public bool RegisterOnly;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="RegisterItemsResponse", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class RegisterItemsResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=2)]
        public ItemStatusCollection Status;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=3)]
        public ItemRegistrationCollection ItemCapabilities;

        public RegisterItemsResponse()
        {
        }

        /// <summary>
        /// Same shape as the AddMonitoredItemsResponse constructor. It forwards result, then stores
        /// both collections.
        /// </summary>
        public RegisterItemsResponse(ArchestrAResult result, ItemStatusCollection status, ItemRegistrationCollection itemCapabilities)
            : base(result)
        {
            this.Status = status;
            this.ItemCapabilities = itemCapabilities;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UnregisterItemsRequest", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class UnregisterItemsRequest : ConnectedRequest
    {
        /// <summary>
        /// Carries no XmlElementAttribute. Under XmlSerializer the collection keeps its container
        /// element, as in ReadRequest.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=1)]
        public ItemIdentityCollection Items;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UnregisterItemsResponse", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class UnregisterItemsResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=2)]
        public ItemStatusCollection Status;

        public UnregisterItemsResponse()
        {
        }

        /// <summary>
        /// Forwards result and stores status without any check.
        /// </summary>
        public UnregisterItemsResponse(ArchestrAResult result, ItemStatusCollection status)
            : base(result)
        {
            this.Status = status;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteBasicRequest", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class WriteRequest : ConnectedRequest
    {
        // The write messages carry their items and values as repeated elements, as the client's (042) send them.
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("Items")]
        public ItemIdentityCollection Items;

        /// <summary>
        /// The class is named WriteRequest, but its wrapper is WriteBasicRequest, and only the
        /// wrapper name appears on the wire. Values pairs with Items by position only, and the
        /// counts are not checked.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute("Values")]
        public WriteValueCollection Values;

        /// <summary>
        /// This class has no constructor, so an unset handle goes out as 0.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=3)]
        public uint WriteHandle;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteBasicResponse", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class WriteResponse : ConnectedResponse
    {
        /// <summary>
        /// The reply wrapper is WriteBasicResponse, not the class name. Status has no
        /// XmlElementAttribute, so it keeps a container element even though the request's
        /// collections are repeated.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=2)]
        public ItemStatusCollection Status;

        public WriteResponse()
        {
        }

        /// <summary>
        /// Forwards result to ConnectedResponse, then stores status as passed.
        /// </summary>
        public WriteResponse(ArchestrAResult result, ItemStatusCollection status)
            : base(result)
        {
            this.Status = status;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ActivateUserRequest", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class ActivateUserRequest : ConnectedRequest
    {
        /// <summary>
        /// The token is the only body member. ActivateUserResponse returns nothing beyond its base.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=1)]
        public UserToken UserToken;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ActivateUserResponse", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class ActivateUserResponse : ConnectedResponse
    {
        public ActivateUserResponse()
        {
        }

        public ActivateUserResponse(ArchestrAResult result)
            : base(result)
        {
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ExchangeCapabilitiesRequest", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class ExchangeCapabilitiesRequest : ConnectedRequest
    {
        /// <summary>
        /// A plain string. Its format is neither parsed nor checked in this file.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=1)]
        public string ClientCapabilities;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ExchangeCapabilitiesResponse", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class ExchangeCapabilitiesResponse : ConnectedResponse
    {
        /// <summary>
        /// Returned as a plain string with no structure imposed by this contract.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=2)]
        public string ServiceCapabilities;

        public ExchangeCapabilitiesResponse()
        {
        }

        /// <summary>
        /// Forwards result, then stores the capabilities string unchanged, null included.
        /// </summary>
        public ExchangeCapabilitiesResponse(ArchestrAResult result, string serviceCapabilities)
            : base(result)
        {
            this.ServiceCapabilities = serviceCapabilities;
        }
    }
}
