/*
 * Declares the XML data types, the WCF message bodies and the IASBIDataV2 service contract for
 * exchanging runtime values in namespace urn:data.asb.iom:2. Each value travels as a Variant: a
 * ushort type code, a byte count and a base64 payload, which the VariantReader partial class
 * decodes into typed arrays and scalars. Several optional elements are paired with a boolean
 * property named after them plus Specified, which the XmlSerializer reads to decide whether that
 * element is written at all. CreateSubscription returns a long id that the subscription and
 * monitored item requests take. The confirmed write messages pass a long WriteToken and a uint
 * WriteHandle between them with matching types.
 */
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts;
using System.ServiceModel;
using System;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts
{
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.asb.iom:2")]
    public partial class Variant
    {
        /// <summary>
        /// Type code of the payload. VariantReader.GetVariantType turns it into a DataType through
        /// EnumFactory.IntToDataType. VariantType.VariantTypeString holds the code of TypeString,
        /// so comparing Type with that constant tests for a string variant without the conversion.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ushort Type { get; set; }

        /// <summary>
        /// Byte count the readers honour: they read only up to the smaller of Length and
        /// Payload.Length. For a double array with a 20-byte payload and Length 16, the limit is 16
        /// and two doubles are read. With Length 24 the limit falls back to 20, which still gives
        /// two doubles, because a third would need bytes 16 to 23.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int Length { get; set; }

        /// <summary>
        /// Raw value bytes, written as base64 text in the XML. Their layout follows Type. Doubles
        /// are packed eight bytes each with no header. A string entry is a four-byte byte count
        /// followed by that many UTF-16 bytes, so the single string "Hi" takes 4 + 4 = 8 bytes. An
        /// enum entry is a two-byte ordinal, a four-byte character count and the UTF-16 text.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=2, DataType="base64Binary")]
        public byte[] Payload { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.asb.iom:2")]
    public partial class ASBStatus
    {
        /// <summary>
        /// Stored apart from Payload; this type derives neither one from the other, so changing one
        /// leaves the other as it was.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ushort Count { get; set; }

        /// <summary>
        /// Status bytes, sent as base64 like Variant.Payload; no code here decodes them, so they
        /// pass through as given.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=1, DataType="base64Binary")]
        public byte[] Payload { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.asb.iom:2")]
    public partial class ItemIdentity
    {
        /// <summary>
        /// First element of an identity. As a ushort with no Specified flag, it is written on every
        /// message, 0 included.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ushort Type { get; set; }

        /// <summary>
        /// Second numeric code of the identity, also written whether or not a caller set it.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ushort ReferenceType { get; set; }

        /// <summary>
        /// Item name; a null string is left out of the XML rather than written as an empty element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Name { get; set; }

        /// <summary>
        /// Separate element from Name; nothing here joins or splits the two, and a null value is
        /// likewise left out.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string ContextName { get; set; }

        // An id set is an id sent: the XmlSerializer writes Id only while IdSpecified is true.
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public ulong Id { get { return this.id; } set { this.id = value; this.IdSpecified = true; } }

        /// <summary>
        /// Backing field for Id, so the Id setter can raise IdSpecified at the same moment.
        /// Assigning 0 still marks the id as sent and writes an Id element holding 0. A caller that
        /// wants no Id element sets IdSpecified back to false after every assignment to Id.
        /// </summary>
        private ulong id;

        /// <summary>
        /// Not an element of its own, but the XmlSerializer reads it to decide whether Id is
        /// written. When a message is read, the Id setter turns it on as soon as an Id element is
        /// assigned, so a false flag after reading means no Id came.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IdSpecified { get; set; }
    }

    /// <summary>
    /// Identities used as the body of read, register and unregister requests. It adds no members
    /// and raises CollectionChanged as items are added or removed.
    /// </summary>
    public class ItemIdentityCollection : System.Collections.ObjectModel.ObservableCollection<ItemIdentity>
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.asb.iom:2")]
    public partial class ItemStatus
    {
        /// <summary>
        /// Full identity of the item the status belongs to, so each status can be compared with a
        /// requested item by its own fields rather than by its position.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ItemIdentity Item { get; set; }

        /// <summary>
        /// Result code for the item, written only while ErrorCodeSpecified is true. A code of 5 set
        /// without the flag is therefore not sent.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ushort ErrorCode { get; set; }

        /// <summary>
        /// After a read, a false flag with ErrorCode 0 means no code element was present, not that
        /// a code of 0 arrived.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ErrorCodeSpecified { get; set; }
    }

    /// <summary>
    /// Per-item results, used by the read, register, unregister, publish and monitored item
    /// responses.
    /// </summary>
    public class ItemStatusCollection : System.Collections.ObjectModel.ObservableCollection<ItemStatus>
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.asb.iom:2")]
    public partial class RuntimeValue
    {
        /// <summary>
        /// The value itself, to be decoded with a VariantReader built on it. A null Value is not
        /// written.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public Variant Value { get; set; }

        /// <summary>
        /// Status bytes carried beside the value, in the ASBStatus form.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ASBStatus Status { get; set; }

        /// <summary>
        /// Written only while TimestampSpecified is true. When the element is absent on read, the
        /// property keeps default(DateTime).
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public DateTime Timestamp { get; set; }

        /// <summary>
        /// Paired with Timestamp by its name; test it before using Timestamp from a value that was
        /// read.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TimestampSpecified { get; set; }
    }

    /// <summary>
    /// Values of a read response, kept in a list separate from that response's statuses.
    /// </summary>
    public class RuntimeValueCollection : System.Collections.ObjectModel.ObservableCollection<RuntimeValue>
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.asb.iom:2")]
    public partial class WriteValue
    {
        /// <summary>
        /// Value to write, encoded as a Variant in the same layout a read returns, so VariantReader
        /// can decode it too.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public Variant Value { get; set; }

        /// <summary>
        /// Status sent with the write, in the same ASBStatus form a read value carries.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ASBStatus Status { get; set; }

        /// <summary>
        /// Timestamp of the write. It is dropped from the message unless TimestampSpecified is set.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public DateTime Timestamp { get; set; }

        /// <summary>
        /// Unlike ItemIdentity.Id, assigning Timestamp does not set this flag. It has to be set to
        /// true separately, or the timestamp is left out.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TimestampSpecified { get; set; }

        /// <summary>
        /// Sent only while HasQTSpecified is true. With the flag set, false is written as an
        /// explicit false element rather than omitted.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public bool HasQT { get; set; }

        /// <summary>
        /// Paired with HasQT by name, and ignored as an element of its own.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool HasQTSpecified { get; set; }

        /// <summary>
        /// Free text, the last element of a write value; a null comment is left out.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string Comment { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.asb.iom:2")]
    public partial class ItemWriteComplete
    {
        /// <summary>
        /// Handle of the write this completion reports. It has the uint type of
        /// ConfirmWriteRequest.WriteHandle, and it is written only while WriteHandleSpecified is
        /// true.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public uint WriteHandle { get; set; }

        /// <summary>
        /// After a read, false means the completion carried no handle, so WriteHandle then holds 0
        /// without that meaning handle 0.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool WriteHandleSpecified { get; set; }

        /// <summary>
        /// Identity and error code of the completed write, in the same form the other responses use
        /// for per-item results.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public ItemStatus Status { get; set; }
    }

    /// <summary>
    /// Completions returned by PublishWriteComplete, one entry per finished write.
    /// </summary>
    public class ItemWriteCompleteCollection : System.Collections.ObjectModel.ObservableCollection<ItemWriteComplete>
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.asb.iom:2")]
    public partial class ItemRegistration
    {
        /// <summary>
        /// Id returned for a registered item, the same ulong type as ItemIdentity.Id. Unlike
        /// ItemIdentity, assigning it here does not set IdSpecified, so the flag has to be set on
        /// its own.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ulong Id { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IdSpecified { get; set; }

        /// <summary>
        /// Write capability code for the item, sent only while WriteCapabilitySpecified is true.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public ushort WriteCapability { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool WriteCapabilitySpecified { get; set; }
    }

    /// <summary>
    /// Registrations returned next to a status collection in the register and add monitored item
    /// responses.
    /// </summary>
    public class ItemRegistrationCollection : System.Collections.ObjectModel.ObservableCollection<ItemRegistration>
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.asb.iom:2")]
    public partial class MonitoredItem
    {
        /// <summary>
        /// Identity of the item to watch, in the same form a read request uses.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ItemIdentity Item { get; set; }

        /// <summary>
        /// Written only while ActiveSpecified is true. An item added without the flag sends no
        /// Active element at all, which is not the same as sending false.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public bool Active { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ActiveSpecified { get; set; }

        /// <summary>
        /// No Specified flag, so it is always written, 0 included; this type does not fix its unit.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public ulong SampleInterval { get; set; }

        /// <summary>
        /// Deadband as a Variant, so its numeric type travels with it. VariantReader.GetAsDouble
        /// can read it as a double when that type is numeric.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public Variant ValueDeadband { get; set; }

        /// <summary>
        /// Sent only while TimeDeadbandSpecified is true, so a nonzero value without the flag is
        /// not sent.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public ulong TimeDeadband { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TimeDeadbandSpecified { get; set; }

        /// <summary>
        /// Opaque caller data as a Variant; MonitoredItemValue carries a Variant member of the same
        /// name.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public Variant UserData { get; set; }
    }

    /// <summary>
    /// Items sent to add or delete monitored items and returned by GetMonitoredItems.
    /// </summary>
    public class MonitoredItemCollection : System.Collections.ObjectModel.ObservableCollection<MonitoredItem>
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.asb.iom:2")]
    public partial class MonitoredItemValue
    {
        /// <summary>
        /// Identity of the item the published value belongs to.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ItemIdentity Item { get; set; }

        /// <summary>
        /// Value, status and optional timestamp in one RuntimeValue. A read response, by contrast,
        /// keeps statuses and values in two collections.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public RuntimeValue Value { get; set; }

        /// <summary>
        /// Caller data returned with the value, of the same Variant type as MonitoredItem.UserData.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public Variant UserData { get; set; }
    }

    /// <summary>
    /// Values delivered by a publish response.
    /// </summary>
    public class MonitoredItemValueCollection : System.Collections.ObjectModel.ObservableCollection<MonitoredItemValue>
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.asb.iom:2")]
    public partial class UserToken
    {
        /// <summary>
        /// A null string member of a token is left out of the XML, so a token can carry only some
        /// of its credentials.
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
        /// Certificate bytes, written as base64 text.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=5, DataType="base64Binary")]
        public byte[] X509Certificate { get; set; }

        /// <summary>
        /// Written only while IdTypeSpecified is true. Encryption and Validity follow the same rule
        /// with their own flags.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public ushort IdType { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IdTypeSpecified { get; set; }

        /// <summary>
        /// Sent only while EncryptionSpecified is true.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public ushort Encryption { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EncryptionSpecified { get; set; }

        /// <summary>
        /// Sent only while ValiditySpecified is true.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public ushort Validity { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ValiditySpecified { get; set; }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="ReadRequest", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class ReadRequest : ConnectedRequest
    {
        /// <summary>
        /// Identities to read. Because IsWrapped is true, they are written inside a ReadRequest
        /// element in namespace urn:msg.data.asb.iom:2.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=1)]
        public ItemIdentityCollection Items;

        /// <summary>
        /// Declaring the items constructor removes the implicit one C# would supply, so this empty
        /// constructor keeps the type creatable without arguments, with the fields filled in
        /// afterwards.
        /// </summary>
        public ReadRequest()
        {
        }

        /// <summary>
        /// Stores the given collection reference, not a copy, so later changes to that collection
        /// show in the request.
        /// </summary>
        public ReadRequest(ItemIdentityCollection items)
        {
            this.Items = items;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="ReadResponse", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class ReadResponse : ConnectedResponse
    {
        /// <summary>
        /// One status per item. Each status names its item through its own ItemIdentity.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=2)]
        public ItemStatusCollection Status;

        /// <summary>
        /// Values of the read, as a list of their own; this type does not link a value entry to a
        /// status entry.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=3)]
        public RuntimeValueCollection Values;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteConfirmedRequest", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class WriteConfirmedRequest : ConnectedRequest
    {
        /// <summary>
        /// Item to write with confirmation.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=1)]
        public ItemIdentity Item;

        /// <summary>
        /// Value to write, with its own status, optional timestamp, HasQT and comment.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=2)]
        public WriteValue Value;

        /// <summary>
        /// User credentials sent with the write.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=3)]
        public UserToken User;

        /// <summary>
        /// Second token of the same UserToken type as User, sent as a separate body member after
        /// it.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=4)]
        public UserToken Supervisor;

        public WriteConfirmedRequest()
        {
        }

        /// <summary>
        /// Sets the four body members from its arguments as given, in their body order.
        /// </summary>
        public WriteConfirmedRequest(ItemIdentity item, WriteValue value, UserToken user, UserToken supervisor)
        {
            this.Item = item;
            this.Value = value;
            this.User = user;
            this.Supervisor = supervisor;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteConfirmedResponse", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class WriteConfirmedResponse : ConnectedResponse
    {
        /// <summary>
        /// The value as the service received it. It is a WriteValue like the one sent, so a caller
        /// can compare the two field by field.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=2)]
        public WriteValue ValueReceived;

        /// <summary>
        /// Long token of the type ConfirmWriteRequest.WriteToken takes, so it can be passed
        /// straight into the confirming request.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=3)]
        public long WriteToken;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="ConfirmWriteRequest", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class ConfirmWriteRequest : ConnectedRequest
    {
        /// <summary>
        /// Item being confirmed, of the same ItemIdentity type used in WriteConfirmedRequest.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=1)]
        public ItemIdentity Item;

        /// <summary>
        /// Token in the long form a WriteConfirmed response returns.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=2)]
        public long WriteToken;

        /// <summary>
        /// Value sent with the confirmation, in the same WriteValue form.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=3)]
        public WriteValue Value;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=4)]
        public UserToken User;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=5)]
        public UserToken Supervisor;

        /// <summary>
        /// Handle of the same uint type as ItemWriteComplete.WriteHandle, so a completion from
        /// PublishWriteComplete can be compared with this request.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=6)]
        public uint WriteHandle;

        public ConfirmWriteRequest()
        {
        }

        /// <summary>
        /// Sets all six body members in order; every argument is stored as given, references
        /// included.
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

    [System.ServiceModel.MessageContractAttribute(WrapperName="ConfirmWriteResponse", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class ConfirmWriteResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="PublishWriteCompleteRequest", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class PublishWriteCompleteRequest : ConnectedRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="PublishWriteCompleteResponse", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class PublishWriteCompleteResponse : ConnectedResponse
    {
        /// <summary>
        /// Writes reported as complete, each with its handle and status.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=2)]
        public ItemWriteCompleteCollection CompleteWrites;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="CreateSubscriptionRequest", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class CreateSubscriptionRequest : ConnectedRequest
    {
        /// <summary>
        /// Queue size for the subscription, as a long; nothing here checks its range.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=1)]
        public long MaxQueueSize;

        /// <summary>
        /// Sample interval for the subscription, in the same ulong form as
        /// MonitoredItem.SampleInterval.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=2)]
        public ulong SampleInterval;

        public CreateSubscriptionRequest()
        {
        }

        /// <summary>
        /// Stores both values as given, with no range check.
        /// </summary>
        public CreateSubscriptionRequest(long maxQueueSize, ulong sampleInterval)
        {
            this.MaxQueueSize = maxQueueSize;
            this.SampleInterval = sampleInterval;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="CreateSubscriptionResponse", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class CreateSubscriptionResponse : ConnectedResponse
    {
        /// <summary>
        /// Id of the new subscription. The set state, get state, delete subscription, monitored
        /// item and publish requests all take a long SubscriptionId of this type.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=2)]
        public long SubscriptionId;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="SetSubscriptionStateRequest", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class SetSubscriptionStateRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=1)]
        public long SubscriptionId;

        /// <summary>
        /// New state as a Variant, so the state's value carries its own type code.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=2)]
        public Variant NewState;

        /// <summary>
        /// Code choosing which state NewState replaces.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=3)]
        public ushort StateToChange;

        public SetSubscriptionStateRequest()
        {
        }

        /// <summary>
        /// Stores the id, the variant reference and the state code as given.
        /// </summary>
        public SetSubscriptionStateRequest(long subscriptionId, Variant newState, ushort stateToChange)
        {
            this.SubscriptionId = subscriptionId;
            this.NewState = newState;
            this.StateToChange = stateToChange;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="SetSubscriptionStateResponse", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class SetSubscriptionStateResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetSubscriptionStateRequest", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class GetSubscriptionStateRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=1)]
        public long SubscriptionId;

        /// <summary>
        /// Code choosing which state the response's State variant reports.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=2)]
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

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetSubscriptionStateResponse", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class GetSubscriptionStateResponse : ConnectedResponse
    {
        /// <summary>
        /// Requested state, decodable with a VariantReader like any other value.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=2)]
        public Variant State;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteSubscriptionRequest", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class DeleteSubscriptionRequest : ConnectedRequest
    {
        /// <summary>
        /// Subscription to delete, by the id CreateSubscription returned.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=1)]
        public long SubscriptionId;

        public DeleteSubscriptionRequest()
        {
        }

        public DeleteSubscriptionRequest(long subscriptionId)
        {
            this.SubscriptionId = subscriptionId;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteSubscriptionResponse", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class DeleteSubscriptionResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="AddMonitoredItemsRequest", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class AddMonitoredItemsRequest : ConnectedRequest
    {
        /// <summary>
        /// Subscription the items are added to.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=1)]
        public long SubscriptionId;

        /// <summary>
        /// Items to add, each with its own interval, deadbands, active flag and user data.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=2)]
        public MonitoredItemCollection Items;

        /// <summary>
        /// Asks for ids in the reply; the ids come back through ItemCapabilities.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=3)]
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

    [System.ServiceModel.MessageContractAttribute(WrapperName="AddMonitoredItemsResponse", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class AddMonitoredItemsResponse : ConnectedResponse
    {
        /// <summary>
        /// One status per added item.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=2)]
        public ItemStatusCollection Status;

        /// <summary>
        /// Registration entries with ids and write capability codes for the added items.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=3)]
        public ItemRegistrationCollection ItemCapabilities;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteMonitoredItemsRequest", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class DeleteMonitoredItemsRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=1)]
        public long SubscriptionId;

        /// <summary>
        /// Items to delete, given as full MonitoredItem entries rather than bare identities.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=2)]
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

    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteMonitoredItemsResponse", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class DeleteMonitoredItemsResponse : ConnectedResponse
    {
        /// <summary>
        /// One status per deleted item.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=2)]
        public ItemStatusCollection Status;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetMonitoredItemsRequest", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class GetMonitoredItemsRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=1)]
        public long SubscriptionId;

        public GetMonitoredItemsRequest()
        {
        }

        public GetMonitoredItemsRequest(long subscriptionId)
        {
            this.SubscriptionId = subscriptionId;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetMonitoredItemsResponse", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class GetMonitoredItemsResponse : ConnectedResponse
    {
        /// <summary>
        /// Items currently held by the subscription, in the MonitoredItem form used to add them.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=2)]
        public MonitoredItemCollection Items;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="PublishRequest", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class PublishRequest : ConnectedRequest
    {
        /// <summary>
        /// Subscription whose values are fetched.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=1)]
        public long SubscriptionId;

        public PublishRequest()
        {
        }

        public PublishRequest(long subscriptionId)
        {
            this.SubscriptionId = subscriptionId;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="PublishResponse", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class PublishResponse : ConnectedResponse
    {
        /// <summary>
        /// Per-item statuses of the publish.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=2)]
        public ItemStatusCollection Status;

        /// <summary>
        /// Published values, each bundling its identity, its value and the caller data.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=3)]
        public MonitoredItemValueCollection Values;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="RegisterItemsRequest", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class RegisterItemsRequest : ConnectedRequest
    {
        /// <summary>
        /// Identities to register.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=1)]
        public ItemIdentityCollection Items;

        /// <summary>
        /// Asks for ids in the response's ItemCapabilities.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=2)]
        public bool RequireId;

        /// <summary>
        /// Flag sent as its own body member after RequireId; how the service acts on it is not
        /// defined here.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=3)]
        public bool RegisterOnly;

        public RegisterItemsRequest()
        {
        }

        public RegisterItemsRequest(ItemIdentityCollection items, bool requireId, bool registerOnly)
        {
            this.Items = items;
            this.RequireId = requireId;
            this.RegisterOnly = registerOnly;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="RegisterItemsResponse", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class RegisterItemsResponse : ConnectedResponse
    {
        /// <summary>
        /// One status per registered item.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=2)]
        public ItemStatusCollection Status;

        /// <summary>
        /// Registration entries, each with an Id and a WriteCapability, both sent only when their
        /// flags are set.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=3)]
        public ItemRegistrationCollection ItemCapabilities;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="UnregisterItemsRequest", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class UnregisterItemsRequest : ConnectedRequest
    {
        /// <summary>
        /// Identities to unregister, in the same collection type used to register them.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=1)]
        public ItemIdentityCollection Items;

        public UnregisterItemsRequest()
        {
        }

        public UnregisterItemsRequest(ItemIdentityCollection items)
        {
            this.Items = items;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="UnregisterItemsResponse", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class UnregisterItemsResponse : ConnectedResponse
    {
        /// <summary>
        /// One status per unregistered item.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=2)]
        public ItemStatusCollection Status;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="ActivateUserRequest", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class ActivateUserRequest : ConnectedRequest
    {
        /// <summary>
        /// Token of the user to activate; its null string members are left out of the message.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=1)]
        public UserToken UserToken;

        public ActivateUserRequest()
        {
        }

        public ActivateUserRequest(UserToken userToken)
        {
            this.UserToken = userToken;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="ActivateUserResponse", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class ActivateUserResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="ExchangeCapabilitiesRequest", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class ExchangeCapabilitiesRequest : ConnectedRequest
    {
        /// <summary>
        /// Client capability text, sent as one string.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=1)]
        public string ClientCapabilities;

        public ExchangeCapabilitiesRequest()
        {
        }

        public ExchangeCapabilitiesRequest(string clientCapabilities)
        {
            this.ClientCapabilities = clientCapabilities;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="ExchangeCapabilitiesResponse", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public partial class ExchangeCapabilitiesResponse : ConnectedResponse
    {
        /// <summary>
        /// Service capability text returned as one string.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=2)]
        public string ServiceCapabilities;
    }

    /// <summary>
    /// The runtime data service, revision 2 (IData V2).
    /// </summary>
    [ServiceContract(Namespace = "urn:data.asb.iom:2", ConfigurationName = "IASBIDataV2")]
    public interface IASBIDataV2 : IArchestrAService
    {
        /// <summary>
        /// XmlSerializerFormat has WCF use the XmlSerializer for this message, which is what
        /// honours the Order values and Specified flags above. SupportFaults lets faults use the
        /// same serializer.
        /// </summary>
        [OperationContract(Action = "urn:data.asb.iom:2/IASBIDataV2/Read", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/ReadResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        ReadResponse Read(ReadRequest request);

        /// <summary>
        /// Asynchronous form of Read. It shares Read's Action and ReplyAction, so both map to one
        /// message exchange, and the IAsyncResult it returns is what EndRead takes.
        /// </summary>
        [OperationContract(AsyncPattern = true, Action = "urn:data.asb.iom:2/IASBIDataV2/Read", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/ReadResponse")]
        System.IAsyncResult BeginRead(ReadRequest request, System.AsyncCallback callback, object asyncState);

        /// <summary>
        /// Completes BeginRead. It has no OperationContract of its own; WCF pairs it with BeginRead
        /// by its name.
        /// </summary>
        ReadResponse EndRead(System.IAsyncResult result);

        /// <summary>
        /// One of several write operations, each with its own Action, so the service tells them
        /// apart by Action.
        /// </summary>
        [OperationContract(Action = "urn:data.asb.iom:2/IASBIDataV2/WriteUser", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/WriteUserResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        WriteUserResponse WriteUser(WriteUserRequest request);

        [OperationContract(AsyncPattern = true, Action = "urn:data.asb.iom:2/IASBIDataV2/WriteUser", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/WriteUserResponse")]
        System.IAsyncResult BeginWriteUser(WriteUserRequest request, System.AsyncCallback callback, object asyncState);

        WriteUserResponse EndWriteUser(System.IAsyncResult result);

        /// <summary>
        /// Write operation with its own Action and request type.
        /// </summary>
        [OperationContract(Action = "urn:data.asb.iom:2/IASBIDataV2/WriteVerified", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/WriteVerifiedResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        WriteVerifiedResponse WriteVerified(WriteVerifiedRequest request);

        [OperationContract(AsyncPattern = true, Action = "urn:data.asb.iom:2/IASBIDataV2/WriteVerified", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/WriteVerifiedResponse")]
        System.IAsyncResult BeginWriteVerified(WriteVerifiedRequest request, System.AsyncCallback callback, object asyncState);

        WriteVerifiedResponse EndWriteVerified(System.IAsyncResult result);

        /// <summary>
        /// Write operation with its own Action and request type.
        /// </summary>
        [OperationContract(Action = "urn:data.asb.iom:2/IASBIDataV2/WriteSecured", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/WriteSecuredResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        WriteSecuredResponse WriteSecured(WriteSecuredRequest request);

        [OperationContract(AsyncPattern = true, Action = "urn:data.asb.iom:2/IASBIDataV2/WriteSecured", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/WriteSecuredResponse")]
        System.IAsyncResult BeginWriteSecured(WriteSecuredRequest request, System.AsyncCallback callback, object asyncState);

        WriteSecuredResponse EndWriteSecured(System.IAsyncResult result);

        /// <summary>
        /// First step of a confirmed write. The response returns the received value and a long
        /// WriteToken.
        /// </summary>
        [OperationContract(Action = "urn:data.asb.iom:2/IASBIDataV2/WriteConfirmed", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/WriteConfirmedResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        WriteConfirmedResponse WriteConfirmed(WriteConfirmedRequest request);

        [OperationContract(AsyncPattern = true, Action = "urn:data.asb.iom:2/IASBIDataV2/WriteConfirmed", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/WriteConfirmedResponse")]
        System.IAsyncResult BeginWriteConfirmed(WriteConfirmedRequest request, System.AsyncCallback callback, object asyncState);

        WriteConfirmedResponse EndWriteConfirmed(System.IAsyncResult result);

        /// <summary>
        /// Takes the WriteToken from WriteConfirmed together with the value, both tokens and a
        /// WriteHandle.
        /// </summary>
        [OperationContract(Action = "urn:data.asb.iom:2/IASBIDataV2/ConfirmWrite", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/ConfirmWriteResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        ConfirmWriteResponse ConfirmWrite(ConfirmWriteRequest request);

        [OperationContract(AsyncPattern = true, Action = "urn:data.asb.iom:2/IASBIDataV2/ConfirmWrite", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/ConfirmWriteResponse")]
        System.IAsyncResult BeginConfirmWrite(ConfirmWriteRequest request, System.AsyncCallback callback, object asyncState);

        ConfirmWriteResponse EndConfirmWrite(System.IAsyncResult result);

        /// <summary>
        /// Returns completions whose WriteHandle can be compared with the handle sent in
        /// ConfirmWrite.
        /// </summary>
        [OperationContract(Action = "urn:data.asb.iom:2/IASBIDataV2/PublishWriteComplete", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/PublishWriteCompleteResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        PublishWriteCompleteResponse PublishWriteComplete(PublishWriteCompleteRequest request);

        [OperationContract(AsyncPattern = true, Action = "urn:data.asb.iom:2/IASBIDataV2/PublishWriteComplete", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/PublishWriteCompleteResponse")]
        System.IAsyncResult BeginPublishWriteComplete(PublishWriteCompleteRequest request, System.AsyncCallback callback, object asyncState);

        PublishWriteCompleteResponse EndPublishWriteComplete(System.IAsyncResult result);

        /// <summary>
        /// Returns the long SubscriptionId used by the subscription operations below.
        /// </summary>
        [OperationContract(Action = "urn:data.asb.iom:2/IASBIDataV2/CreateSubscription", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/CreateSubscriptionResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        CreateSubscriptionResponse CreateSubscription(CreateSubscriptionRequest request);

        [OperationContract(AsyncPattern = true, Action = "urn:data.asb.iom:2/IASBIDataV2/CreateSubscription", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/CreateSubscriptionResponse")]
        System.IAsyncResult BeginCreateSubscription(CreateSubscriptionRequest request, System.AsyncCallback callback, object asyncState);

        CreateSubscriptionResponse EndCreateSubscription(System.IAsyncResult result);

        /// <summary>
        /// Replaces the state chosen by StateToChange with NewState.
        /// </summary>
        [OperationContract(Action = "urn:data.asb.iom:2/IASBIDataV2/SetSubscriptionState", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/SetSubscriptionStateResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        SetSubscriptionStateResponse SetSubscriptionState(SetSubscriptionStateRequest request);

        [OperationContract(AsyncPattern = true, Action = "urn:data.asb.iom:2/IASBIDataV2/SetSubscriptionState", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/SetSubscriptionStateResponse")]
        System.IAsyncResult BeginSetSubscriptionState(SetSubscriptionStateRequest request, System.AsyncCallback callback, object asyncState);

        SetSubscriptionStateResponse EndSetSubscriptionState(System.IAsyncResult result);

        /// <summary>
        /// Reads the state chosen by StateToGet and returns it as a Variant.
        /// </summary>
        [OperationContract(Action = "urn:data.asb.iom:2/IASBIDataV2/GetSubscriptionState", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/GetSubscriptionStateResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        GetSubscriptionStateResponse GetSubscriptionState(GetSubscriptionStateRequest request);

        [OperationContract(AsyncPattern = true, Action = "urn:data.asb.iom:2/IASBIDataV2/GetSubscriptionState", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/GetSubscriptionStateResponse")]
        System.IAsyncResult BeginGetSubscriptionState(GetSubscriptionStateRequest request, System.AsyncCallback callback, object asyncState);

        GetSubscriptionStateResponse EndGetSubscriptionState(System.IAsyncResult result);

        [OperationContract(Action = "urn:data.asb.iom:2/IASBIDataV2/DeleteSubscription", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/DeleteSubscriptionResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        DeleteSubscriptionResponse DeleteSubscription(DeleteSubscriptionRequest request);

        [OperationContract(AsyncPattern = true, Action = "urn:data.asb.iom:2/IASBIDataV2/DeleteSubscription", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/DeleteSubscriptionResponse")]
        System.IAsyncResult BeginDeleteSubscription(DeleteSubscriptionRequest request, System.AsyncCallback callback, object asyncState);

        DeleteSubscriptionResponse EndDeleteSubscription(System.IAsyncResult result);

        /// <summary>
        /// Adds items to a subscription and returns their statuses and registrations.
        /// </summary>
        [OperationContract(Action = "urn:data.asb.iom:2/IASBIDataV2/AddMonitoredItems", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/AddMonitoredItemsResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        AddMonitoredItemsResponse AddMonitoredItems(AddMonitoredItemsRequest request);

        [OperationContract(AsyncPattern = true, Action = "urn:data.asb.iom:2/IASBIDataV2/AddMonitoredItems", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/AddMonitoredItemsResponse")]
        System.IAsyncResult BeginAddMonitoredItems(AddMonitoredItemsRequest request, System.AsyncCallback callback, object asyncState);

        AddMonitoredItemsResponse EndAddMonitoredItems(System.IAsyncResult result);

        [OperationContract(Action = "urn:data.asb.iom:2/IASBIDataV2/DeleteMonitoredItems", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/DeleteMonitoredItemsResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        DeleteMonitoredItemsResponse DeleteMonitoredItems(DeleteMonitoredItemsRequest request);

        [OperationContract(AsyncPattern = true, Action = "urn:data.asb.iom:2/IASBIDataV2/DeleteMonitoredItems", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/DeleteMonitoredItemsResponse")]
        System.IAsyncResult BeginDeleteMonitoredItems(DeleteMonitoredItemsRequest request, System.AsyncCallback callback, object asyncState);

        DeleteMonitoredItemsResponse EndDeleteMonitoredItems(System.IAsyncResult result);

        [OperationContract(Action = "urn:data.asb.iom:2/IASBIDataV2/GetMonitoredItems", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/GetMonitoredItemsResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        GetMonitoredItemsResponse GetMonitoredItems(GetMonitoredItemsRequest request);

        [OperationContract(AsyncPattern = true, Action = "urn:data.asb.iom:2/IASBIDataV2/GetMonitoredItems", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/GetMonitoredItemsResponse")]
        System.IAsyncResult BeginGetMonitoredItems(GetMonitoredItemsRequest request, System.AsyncCallback callback, object asyncState);

        GetMonitoredItemsResponse EndGetMonitoredItems(System.IAsyncResult result);

        /// <summary>
        /// Fetches values for a subscription, each with its identity and user data.
        /// </summary>
        [OperationContract(Action = "urn:data.asb.iom:2/IASBIDataV2/Publish", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/PublishResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        PublishResponse Publish(PublishRequest request);

        [OperationContract(AsyncPattern = true, Action = "urn:data.asb.iom:2/IASBIDataV2/Publish", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/PublishResponse")]
        System.IAsyncResult BeginPublish(PublishRequest request, System.AsyncCallback callback, object asyncState);

        PublishResponse EndPublish(System.IAsyncResult result);

        /// <summary>
        /// Registers identities and can return ids through ItemCapabilities when RequireId is set.
        /// </summary>
        [OperationContract(Action = "urn:data.asb.iom:2/IASBIDataV2/RegisterItems", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/RegisterItemsResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        RegisterItemsResponse RegisterItems(RegisterItemsRequest request);

        [OperationContract(AsyncPattern = true, Action = "urn:data.asb.iom:2/IASBIDataV2/RegisterItems", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/RegisterItemsResponse")]
        System.IAsyncResult BeginRegisterItems(RegisterItemsRequest request, System.AsyncCallback callback, object asyncState);

        RegisterItemsResponse EndRegisterItems(System.IAsyncResult result);

        [OperationContract(Action = "urn:data.asb.iom:2/IASBIDataV2/UnregisterItems", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/UnregisterItemsResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        UnregisterItemsResponse UnregisterItems(UnregisterItemsRequest request);

        [OperationContract(AsyncPattern = true, Action = "urn:data.asb.iom:2/IASBIDataV2/UnregisterItems", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/UnregisterItemsResponse")]
        System.IAsyncResult BeginUnregisterItems(UnregisterItemsRequest request, System.AsyncCallback callback, object asyncState);

        UnregisterItemsResponse EndUnregisterItems(System.IAsyncResult result);

        /// <summary>
        /// Write operation with its own Action and request type.
        /// </summary>
        [OperationContract(Action = "urn:data.asb.iom:2/IASBIDataV2/Write", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/WriteResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        WriteResponse Write(WriteRequest request);

        [OperationContract(AsyncPattern = true, Action = "urn:data.asb.iom:2/IASBIDataV2/Write", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/WriteResponse")]
        System.IAsyncResult BeginWrite(WriteRequest request, System.AsyncCallback callback, object asyncState);

        WriteResponse EndWrite(System.IAsyncResult result);

        /// <summary>
        /// Sends a UserToken; the response carries no body members of its own.
        /// </summary>
        [OperationContract(Action = "urn:data.asb.iom:2/IASBIDataV2/ActivateUser", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/ActivateUserResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        ActivateUserResponse ActivateUser(ActivateUserRequest request);

        [OperationContract(AsyncPattern = true, Action = "urn:data.asb.iom:2/IASBIDataV2/ActivateUser", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/ActivateUserResponse")]
        System.IAsyncResult BeginActivateUser(ActivateUserRequest request, System.AsyncCallback callback, object asyncState);

        ActivateUserResponse EndActivateUser(System.IAsyncResult result);

        /// <summary>
        /// Exchanges capability strings in both directions.
        /// </summary>
        [OperationContract(Action = "urn:data.asb.iom:2/IASBIDataV2/ExchangeCapabilities", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/ExchangeCapabilitiesResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        ExchangeCapabilitiesResponse ExchangeCapabilities(ExchangeCapabilitiesRequest request);

        [OperationContract(AsyncPattern = true, Action = "urn:data.asb.iom:2/IASBIDataV2/ExchangeCapabilities", ReplyAction = "urn:data.asb.iom:2/IASBIDataV2/ExchangeCapabilitiesResponse")]
        System.IAsyncResult BeginExchangeCapabilities(ExchangeCapabilitiesRequest request, System.AsyncCallback callback, object asyncState);

        ExchangeCapabilitiesResponse EndExchangeCapabilities(System.IAsyncResult result);
    }
}
