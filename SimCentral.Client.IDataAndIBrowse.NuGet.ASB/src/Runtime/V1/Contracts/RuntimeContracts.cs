/*
 * Defines the XML data types and WCF message contracts for runtime data calls: reading and writing
 * item values, confirmed writes, subscriptions with monitored items and publishing, and item
 * registration. XmlSerializer writes the plain data classes (Variant, ItemIdentity, RuntimeValue
 * and the rest) as elements in ascending Order. For each XmlIgnore'd XxxSpecified flag, it writes
 * the matching optional value only when the flag is true. The message classes come in pairs: each
 * XxxRequest derives from ConnectedRequest, each XxxResponse from ConnectedResponse, and each is
 * wrapped in an element of its own name with public fields as body members. Request constructors
 * only store the references they are given; nothing here validates, copies or defaults a member.
 */
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts;
using System;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts
{
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ArchestrAServices.Data")]
    public partial class Variant
    {
        /// <summary>
        /// Variant carries a value as a ushort type code, an int length and raw bytes, and this
        /// class interprets none of them. Type goes first as Order 0; it is a value type with no
        /// Specified flag, so it is always written, as 0 when never set.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ushort Type { get; set; }

        /// <summary>
        /// Length is its own element, and nothing here derives it from Payload.Length, so whoever
        /// builds a Variant sets the two separately.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int Length { get; set; }

        /// <summary>
        /// DataType base64Binary makes XmlSerializer write the bytes as base64 text; a null array
        /// is left out of the XML rather than written as an empty element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=2, DataType="base64Binary")]
        public byte[] Payload { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ArchestrAServices.Data")]
    public partial class ASBStatus
    {
        /// <summary>
        /// ASBStatus uses the same count-plus-bytes layout, a ushort Count then a base64 Payload,
        /// and nothing here ties Count to the payload size.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ushort Count { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1, DataType="base64Binary")]
        public byte[] Payload { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ArchestrAServices.Data")]
    public partial class ItemIdentity
    {
        /// <summary>
        /// An item is named by Type, ReferenceType, Name and ContextName and may also carry a
        /// numeric Id. The two ushort codes are always written, while a null Name or ContextName is
        /// left out of the XML.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ushort Type { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ushort ReferenceType { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Name { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string ContextName { get; set; }

        /// <summary>
        /// Id is optional on the wire: XmlSerializer writes it only when IdSpecified is true, so
        /// setting Id = 42 while IdSpecified is still false sends no Id element at all.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public ulong Id { get; set; }

        /// <summary>
        /// XmlIgnore keeps the flag itself out of the XML. On deserialization XmlSerializer sets it
        /// to true when an Id element is present, which lets a reader tell a missing Id from an Id
        /// of 0.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IdSpecified { get; set; }
    }

    /// <summary>
    /// This and the other ObservableCollection subclasses below give each list its own named type.
    /// They raise CollectionChanged on add and remove through the base class and add no behavior of
    /// their own.
    /// </summary>
    public class ItemIdentityCollection : System.Collections.ObjectModel.ObservableCollection<ItemIdentity>
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ArchestrAServices.Data")]
    public partial class ItemStatus
    {
        /// <summary>
        /// Reports one item's outcome as its ItemIdentity plus an optional ushort ErrorCode; the
        /// values of the code are not defined or checked in this file.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ItemIdentity Item { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ushort ErrorCode { get; set; }

        /// <summary>
        /// When this is false, no ErrorCode element is written. After deserialization, false means
        /// the message held no code, which is not the same as a code of 0.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ErrorCodeSpecified { get; set; }
    }

    /// <summary>
    /// Used as the per-item Status list of the read, write, registration, monitored-item and
    /// publish responses below.
    /// </summary>
    public class ItemStatusCollection : System.Collections.ObjectModel.ObservableCollection<ItemStatus>
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ArchestrAServices.Data")]
    public partial class RuntimeValue
    {
        /// <summary>
        /// Returned in ReadResponse.Values and inside each MonitoredItemValue of PublishResponse.
        /// It carries the Variant, its ASBStatus and an optional Timestamp.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public Variant Value { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ASBStatus Status { get; set; }

        /// <summary>
        /// DateTime is a value type, so only TimestampSpecified lets the element be left out; with
        /// the flag false no Timestamp is written, instead of a default(DateTime).
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public DateTime Timestamp { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TimestampSpecified { get; set; }
    }

    public class RuntimeValueCollection : System.Collections.ObjectModel.ObservableCollection<RuntimeValue>
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ArchestrAServices.Data")]
    public partial class WriteValue
    {
        /// <summary>
        /// The value sent by the write requests; it has RuntimeValue's Value, Status and optional
        /// Timestamp, plus an optional HasQT flag and a Comment string.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public Variant Value { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ASBStatus Status { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public DateTime Timestamp { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TimestampSpecified { get; set; }

        /// <summary>
        /// Order values here run 0, 1, 2, 4, 6. XmlSerializer only needs them ascending, so the
        /// gaps change nothing, and a new element can take a free number between existing ones
        /// without moving them.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public bool HasQT { get; set; }

        /// <summary>
        /// HasQT is a bool, so this flag is what tells "not sent" apart from false. With
        /// HasQTSpecified false, no HasQT element is written even when HasQT is true.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool HasQTSpecified { get; set; }

        /// <summary>
        /// A null Comment is left out of the XML.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string Comment { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ArchestrAServices.Data")]
    public partial class ItemWriteComplete
    {
        /// <summary>
        /// Reports a finished write: a uint WriteHandle, written only when WriteHandleSpecified is
        /// true, and the item's ItemStatus. The handle has the same type as the WriteHandle field
        /// sent by WriteBasicRequest, WriteUserRequest, WriteSecuredRequest and
        /// ConfirmWriteRequest.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public uint WriteHandle { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool WriteHandleSpecified { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public ItemStatus Status { get; set; }
    }

    /// <summary>
    /// Returned as CompleteWrites by PublishWriteCompleteResponse.
    /// </summary>
    public class ItemWriteCompleteCollection : System.Collections.ObjectModel.ObservableCollection<ItemWriteComplete>
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ArchestrAServices.Data")]
    public partial class ItemRegistration
    {
        /// <summary>
        /// Describes one registered item as an optional ulong Id and an optional ushort
        /// WriteCapability; each is written only when its own Specified flag is true.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ulong Id { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IdSpecified { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public ushort WriteCapability { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool WriteCapabilitySpecified { get; set; }
    }

    /// <summary>
    /// Returned as ItemCapabilities by AddMonitoredItemsResponse and RegisterItemsResponse,
    /// alongside a separate Status list.
    /// </summary>
    public class ItemRegistrationCollection : System.Collections.ObjectModel.ObservableCollection<ItemRegistration>
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ArchestrAServices.Data")]
    public partial class MonitoredItem
    {
        /// <summary>
        /// The settings of one item in a subscription: the item, an Active flag, a sample interval,
        /// value and time deadbands, and a Variant of user data.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ItemIdentity Item { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public bool Active { get; set; }

        /// <summary>
        /// With ActiveSpecified false the Active element is left out entirely, rather than being
        /// sent as Active = false.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ActiveSpecified { get; set; }

        /// <summary>
        /// SampleInterval has no Specified flag, so this ulong is always written, as 0 if never
        /// set; its unit is not stated in this file.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public ulong SampleInterval { get; set; }

        /// <summary>
        /// ValueDeadband is a Variant, so a null one is simply left out of the XML; there is no
        /// flag for it.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public Variant ValueDeadband { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public ulong TimeDeadband { get; set; }

        /// <summary>
        /// TimeDeadband, unlike SampleInterval, is optional and is written only while this flag is
        /// true.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TimeDeadbandSpecified { get; set; }

        /// <summary>
        /// A caller-supplied Variant; MonitoredItemValue has a UserData Variant of the same type.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public Variant UserData { get; set; }
    }

    /// <summary>
    /// Serves as the input of AddMonitoredItemsRequest and DeleteMonitoredItemsRequest and as the
    /// result of GetMonitoredItemsResponse.
    /// </summary>
    public class MonitoredItemCollection : System.Collections.ObjectModel.ObservableCollection<MonitoredItem>
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ArchestrAServices.Data")]
    public partial class MonitoredItemValue
    {
        /// <summary>
        /// One value delivered for a monitored item: its ItemIdentity, the RuntimeValue and a
        /// UserData Variant. None of these members has a Specified flag, so a null member is just
        /// left out.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ItemIdentity Item { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public RuntimeValue Value { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public Variant UserData { get; set; }
    }

    /// <summary>
    /// Returned as Values by PublishResponse.
    /// </summary>
    public class MonitoredItemValueCollection : System.Collections.ObjectModel.ObservableCollection<MonitoredItemValue>
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ArchestrAServices.Data")]
    public partial class UserToken
    {
        /// <summary>
        /// Identifies a user by any mix of name, password, host, LocationID, SAML token and
        /// certificate bytes. Every string or array that is null is left out of the XML.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string UserName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Password { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string HostName { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string LocationID { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string SamlToken { get; set; }

        /// <summary>
        /// The certificate is sent as base64 text of the raw bytes.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=5, DataType="base64Binary")]
        public byte[] X509Certificate { get; set; }

        /// <summary>
        /// IdType, Encryption and Validity are optional ushort codes, each written only when its
        /// own Specified flag is true; no code in this file interprets them.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public ushort IdType { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IdTypeSpecified { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public ushort Encryption { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EncryptionSpecified { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public ushort Validity { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ValiditySpecified { get; set; }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="ReadRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class ReadRequest : ConnectedRequest
    {
        /// <summary>
        /// Items, the only body member, lists the items to read.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=1)]
        public ItemIdentityCollection Items;

        /// <summary>
        /// Leaves Items null; a caller that uses this constructor sets the field afterwards.
        /// </summary>
        public ReadRequest()
        {
        }

        /// <summary>
        /// Stores the given collection reference as it is, so later changes to that collection show
        /// up in the request.
        /// </summary>
        public ReadRequest(ItemIdentityCollection items)
        {
            this.Items = items;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="ReadResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class ReadResponse : ConnectedResponse
    {
        /// <summary>
        /// Status and Values come back as two separate lists; nothing in this class pairs them or
        /// checks that their counts match.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=2)]
        public ItemStatusCollection Status;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=3)]
        public RuntimeValueCollection Values;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteUserRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class WriteUserRequest : ConnectedRequest
    {
        /// <summary>
        /// Carries items, values, a UserToken and a uint WriteHandle. WriteSecuredRequest has
        /// exactly the same members, order and constructor, and differs only in its wrapper name.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=1)]
        public ItemIdentityCollection Items;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=2)]
        public WriteValueCollection Values;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=3)]
        public UserToken User;

        /// <summary>
        /// A plain uint body member, always sent, and 0 when it was never set.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=4)]
        public uint WriteHandle;

        public WriteUserRequest()
        {
        }

        /// <summary>
        /// Assigns all four members straight from the arguments; a null collection or token is
        /// stored as null.
        /// </summary>
        public WriteUserRequest(ItemIdentityCollection items, WriteValueCollection values, UserToken user, uint writeHandle)
        {
            this.Items = items;
            this.Values = values;
            this.User = user;
            this.WriteHandle = writeHandle;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteUserResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class WriteUserResponse : ConnectedResponse
    {
        /// <summary>
        /// Only a per-item Status list comes back; unlike ReadResponse, there is no Values list.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=2)]
        public ItemStatusCollection Status;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteSecuredRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class WriteSecuredRequest : ConnectedRequest
    {
        /// <summary>
        /// The wrapper name WriteSecuredRequest is the only thing that tells this message apart
        /// from WriteUserRequest on the wire.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=1)]
        public ItemIdentityCollection Items;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=2)]
        public WriteValueCollection Values;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=3)]
        public UserToken User;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=4)]
        public uint WriteHandle;

        public WriteSecuredRequest()
        {
        }

        /// <summary>
        /// Same argument order as the WriteUserRequest constructor: items, values, user,
        /// writeHandle.
        /// </summary>
        public WriteSecuredRequest(ItemIdentityCollection items, WriteValueCollection values, UserToken user, uint writeHandle)
        {
            this.Items = items;
            this.Values = values;
            this.User = user;
            this.WriteHandle = writeHandle;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteSecuredResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class WriteSecuredResponse : ConnectedResponse
    {
        /// <summary>
        /// Mirrors WriteUserResponse with a single Status list.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=2)]
        public ItemStatusCollection Status;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteConfirmedRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class WriteConfirmedRequest : ConnectedRequest
    {
        /// <summary>
        /// Unlike the batch writes, this request names a single Item and WriteValue and carries two
        /// tokens, User and Supervisor, with no WriteHandle.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=1)]
        public ItemIdentity Item;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=2)]
        public WriteValue Value;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=3)]
        public UserToken User;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=4)]
        public UserToken Supervisor;

        public WriteConfirmedRequest()
        {
        }

        /// <summary>
        /// Both token arguments are UserToken, so swapping user and supervisor still compiles;
        /// argument order alone decides which token lands in User.
        /// </summary>
        public WriteConfirmedRequest(ItemIdentity item, WriteValue value, UserToken user, UserToken supervisor)
        {
            this.Item = item;
            this.Value = value;
            this.User = user;
            this.Supervisor = supervisor;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteConfirmedResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class WriteConfirmedResponse : ConnectedResponse
    {
        /// <summary>
        /// Returns a WriteValue as ValueReceived together with a long WriteToken.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=2)]
        public WriteValue ValueReceived;

        /// <summary>
        /// ConfirmWriteRequest carries a WriteToken field of this same name and long type.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=3)]
        public long WriteToken;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="ConfirmWriteRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class ConfirmWriteRequest : ConnectedRequest
    {
        /// <summary>
        /// Carries the same Item, Value, User and Supervisor as WriteConfirmedRequest, with the
        /// long WriteToken placed second in body order and a uint WriteHandle added last. Its
        /// response type has no body members of its own.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=1)]
        public ItemIdentity Item;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=2)]
        public long WriteToken;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=3)]
        public WriteValue Value;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=4)]
        public UserToken User;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=5)]
        public UserToken Supervisor;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=6)]
        public uint WriteHandle;

        public ConfirmWriteRequest()
        {
        }

        /// <summary>
        /// Arguments follow body order: item, writeToken, value, user, supervisor, writeHandle.
        /// Putting value where writeToken goes fails to compile because the types differ, but user
        /// and supervisor share a type, so the compiler does not catch a swap of those two.
        /// </summary>
        public ConfirmWriteRequest(ItemIdentity item, long writeToken, WriteValue value, UserToken user, UserToken supervisor, uint writeHandle)
        {
            this.Item = item;
            this.WriteToken = writeToken;
            this.Value = value;
            this.User = user;
            this.Supervisor = supervisor;
            this.WriteHandle = writeHandle;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="ConfirmWriteResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class ConfirmWriteResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="PublishWriteCompleteRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class PublishWriteCompleteRequest : ConnectedRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="PublishWriteCompleteResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class PublishWriteCompleteResponse : ConnectedResponse
    {
        /// <summary>
        /// PublishWriteCompleteRequest adds no members of its own. The response returns finished
        /// writes as ItemWriteComplete entries, each with an optional WriteHandle and an
        /// ItemStatus.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=2)]
        public ItemWriteCompleteCollection CompleteWrites;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="CreateSubscriptionRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class CreateSubscriptionRequest : ConnectedRequest
    {
        /// <summary>
        /// Opens a subscription with a signed long MaxQueueSize and an unsigned SampleInterval; no
        /// limits are set or checked here.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=1)]
        public long MaxQueueSize;

        /// <summary>
        /// ulong, the same type as MonitoredItem.SampleInterval.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=2)]
        public ulong SampleInterval;

        public CreateSubscriptionRequest()
        {
        }

        /// <summary>
        /// Stores both values as given; for example, (100, 1000) sets MaxQueueSize 100 and
        /// SampleInterval 1000 with no conversion.
        /// </summary>
        public CreateSubscriptionRequest(long maxQueueSize, ulong sampleInterval)
        {
            this.MaxQueueSize = maxQueueSize;
            this.SampleInterval = sampleInterval;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="CreateSubscriptionResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class CreateSubscriptionResponse : ConnectedResponse
    {
        /// <summary>
        /// The long returned here has the type of the SubscriptionId field sent by the state,
        /// delete, monitored-item and publish requests below.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=2)]
        public long SubscriptionId;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="SetSubscriptionStateRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class SetSubscriptionStateRequest : ConnectedRequest
    {
        /// <summary>
        /// Sends the subscription id, a Variant NewState and a ushort StateToChange code; neither
        /// the code nor the Variant is checked here, and the response carries no body members of
        /// its own.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=1)]
        public long SubscriptionId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=2)]
        public Variant NewState;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=3)]
        public ushort StateToChange;

        public SetSubscriptionStateRequest()
        {
        }

        /// <summary>
        /// Argument order follows body order: subscriptionId, newState, stateToChange.
        /// </summary>
        public SetSubscriptionStateRequest(long subscriptionId, Variant newState, ushort stateToChange)
        {
            this.SubscriptionId = subscriptionId;
            this.NewState = newState;
            this.StateToChange = stateToChange;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="SetSubscriptionStateResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class SetSubscriptionStateResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetSubscriptionStateRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class GetSubscriptionStateRequest : ConnectedRequest
    {
        /// <summary>
        /// The counterpart of SetSubscriptionStateRequest: it sends a ushort StateToGet code, and
        /// GetSubscriptionStateResponse returns a Variant State.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=1)]
        public long SubscriptionId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=2)]
        public ushort StateToGet;

        public GetSubscriptionStateRequest()
        {
        }

        public GetSubscriptionStateRequest(long subscriptionId, ushort stateToGet)
        {
            this.SubscriptionId = subscriptionId;
            this.StateToGet = stateToGet;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetSubscriptionStateResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class GetSubscriptionStateResponse : ConnectedResponse
    {
        /// <summary>
        /// A null State would simply be missing from the response XML.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=2)]
        public Variant State;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteSubscriptionRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class DeleteSubscriptionRequest : ConnectedRequest
    {
        /// <summary>
        /// Only the id is sent, and DeleteSubscriptionResponse has no body members of its own.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=1)]
        public long SubscriptionId;

        public DeleteSubscriptionRequest()
        {
        }

        public DeleteSubscriptionRequest(long subscriptionId)
        {
            this.SubscriptionId = subscriptionId;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteSubscriptionResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class DeleteSubscriptionResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="AddMonitoredItemsRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class AddMonitoredItemsRequest : ConnectedRequest
    {
        /// <summary>
        /// Carries a subscription id, the MonitoredItem entries and a RequireId flag.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=1)]
        public long SubscriptionId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=2)]
        public MonitoredItemCollection Items;

        /// <summary>
        /// A plain bool with no Specified flag, so it is always sent; RegisterItemsRequest carries
        /// a RequireId of the same name.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=3)]
        public bool RequireId;

        public AddMonitoredItemsRequest()
        {
        }

        public AddMonitoredItemsRequest(long subscriptionId, MonitoredItemCollection items, bool requireId)
        {
            this.SubscriptionId = subscriptionId;
            this.Items = items;
            this.RequireId = requireId;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="AddMonitoredItemsResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class AddMonitoredItemsResponse : ConnectedResponse
    {
        /// <summary>
        /// Returns a Status list and an ItemCapabilities list of ItemRegistration, the same pair
        /// RegisterItemsResponse returns.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=2)]
        public ItemStatusCollection Status;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=3)]
        public ItemRegistrationCollection ItemCapabilities;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteMonitoredItemsRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class DeleteMonitoredItemsRequest : ConnectedRequest
    {
        /// <summary>
        /// Takes full MonitoredItem entries, not bare ItemIdentity values, together with the
        /// subscription id.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=1)]
        public long SubscriptionId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=2)]
        public MonitoredItemCollection Items;

        public DeleteMonitoredItemsRequest()
        {
        }

        public DeleteMonitoredItemsRequest(long subscriptionId, MonitoredItemCollection items)
        {
            this.SubscriptionId = subscriptionId;
            this.Items = items;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteMonitoredItemsResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class DeleteMonitoredItemsResponse : ConnectedResponse
    {
        /// <summary>
        /// Per-item Status for the delete.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=2)]
        public ItemStatusCollection Status;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetMonitoredItemsRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class GetMonitoredItemsRequest : ConnectedRequest
    {
        /// <summary>
        /// Sends only the subscription id; the response returns the subscription's MonitoredItem
        /// list.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=1)]
        public long SubscriptionId;

        public GetMonitoredItemsRequest()
        {
        }

        public GetMonitoredItemsRequest(long subscriptionId)
        {
            this.SubscriptionId = subscriptionId;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetMonitoredItemsResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class GetMonitoredItemsResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=2)]
        public MonitoredItemCollection Items;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="PublishRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class PublishRequest : ConnectedRequest
    {
        /// <summary>
        /// Sends only the subscription id; PublishResponse returns a Status list and a list of
        /// MonitoredItemValue entries.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=1)]
        public long SubscriptionId;

        public PublishRequest()
        {
        }

        public PublishRequest(long subscriptionId)
        {
            this.SubscriptionId = subscriptionId;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="PublishResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class PublishResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=2)]
        public ItemStatusCollection Status;

        /// <summary>
        /// Each entry pairs an ItemIdentity with its RuntimeValue and UserData; no index link to
        /// Status is kept in this class.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=3)]
        public MonitoredItemValueCollection Values;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="RegisterItemsRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class RegisterItemsRequest : ConnectedRequest
    {
        /// <summary>
        /// Sends ItemIdentity entries together with two always-sent bools, RequireId and
        /// RegisterOnly.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=1)]
        public ItemIdentityCollection Items;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=2)]
        public bool RequireId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=3)]
        public bool RegisterOnly;

        public RegisterItemsRequest()
        {
        }

        /// <summary>
        /// The bools are positional: RegisterItemsRequest(items, true, false) sets RequireId to
        /// true and RegisterOnly to false.
        /// </summary>
        public RegisterItemsRequest(ItemIdentityCollection items, bool requireId, bool registerOnly)
        {
            this.Items = items;
            this.RequireId = requireId;
            this.RegisterOnly = registerOnly;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="RegisterItemsResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class RegisterItemsResponse : ConnectedResponse
    {
        /// <summary>
        /// Same Status and ItemCapabilities pair as AddMonitoredItemsResponse.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=2)]
        public ItemStatusCollection Status;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=3)]
        public ItemRegistrationCollection ItemCapabilities;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="UnregisterItemsRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class UnregisterItemsRequest : ConnectedRequest
    {
        /// <summary>
        /// Takes the same ItemIdentityCollection type that RegisterItemsRequest sends, and gets a
        /// Status list back.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=1)]
        public ItemIdentityCollection Items;

        public UnregisterItemsRequest()
        {
        }

        public UnregisterItemsRequest(ItemIdentityCollection items)
        {
            this.Items = items;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="UnregisterItemsResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class UnregisterItemsResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=2)]
        public ItemStatusCollection Status;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteBasicRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class WriteBasicRequest : ConnectedRequest
    {
        /// <summary>
        /// Has the Items, Values and WriteHandle of WriteUserRequest but no UserToken, so
        /// WriteHandle sits at body Order 3 instead of 4.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=1)]
        public ItemIdentityCollection Items;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=2)]
        public WriteValueCollection Values;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=3)]
        public uint WriteHandle;

        public WriteBasicRequest()
        {
        }

        /// <summary>
        /// Assigns the three members straight from the arguments, with no check that the items and
        /// values lists have the same length.
        /// </summary>
        public WriteBasicRequest(ItemIdentityCollection items, WriteValueCollection values, uint writeHandle)
        {
            this.Items = items;
            this.Values = values;
            this.WriteHandle = writeHandle;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteBasicResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class WriteBasicResponse : ConnectedResponse
    {
        /// <summary>
        /// Per-item Status list, the same shape as the other write responses.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=2)]
        public ItemStatusCollection Status;
    }
}
