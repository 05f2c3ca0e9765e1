/*
 * Defines the XML types that the urn:data.asb.iom:2 contract exchanges. A Variant holds a type
 * code, a length and bytes; ASBStatus holds a count and bytes; ItemIdentity names an item. The
 * other classes build on these to form read values, values to write, per-item results, write
 * completions, registrations, monitored items, sampled values and user credentials. Every class
 * follows one pattern: private fields sit behind properties whose setters store the value and then
 * raise PropertyChanged, and XmlElement Order attributes fix the element sequence. Optional
 * value-type elements are paired with an XmlIgnore'd XxxSpecified flag. Eight of the classes also
 * have an ObservableCollection subclass for lists of them.
 */
using System;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts
{
    /// <summary>
    /// A value as its data type, its length and its bytes.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.asb.iom:2")]
    public partial class Variant : object, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// These fields back the properties below and start as 0, 0 and null. A null Payload
        /// produces no element in the XML.
        /// </summary>
        private ushort typeField;
        private int lengthField;
        private byte[] payloadField;

        /// <summary>
        /// Order values fix the element sequence. The XmlSerializer requires an Order on either
        /// every serialized member of a class or on none, so a property added to any of these
        /// classes needs an Order too.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ushort Type
        {
            get { return this.typeField; }
            set { this.typeField = value; this.RaisePropertyChanged("Type"); }
        }

        /// <summary>
        /// Length is stored exactly as assigned; nothing here derives it from Payload, so setting
        /// Payload leaves Length unchanged.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int Length
        {
            get { return this.lengthField; }
            set { this.lengthField = value; this.RaisePropertyChanged("Length"); }
        }

        /// <summary>
        /// base64Binary writes the bytes as base64 text. An empty array produces an empty element,
        /// while a null array produces no element at all.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=2, DataType="base64Binary")]
        public byte[] Payload
        {
            get { return this.payloadField; }
            set { this.payloadField = value; this.RaisePropertyChanged("Payload"); }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Every setter calls this after the field is stored, so a handler that reads the property
        /// sees the new value. It fires even when the value is unchanged: setting Type to 3 twice
        /// raises two events.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName)
        {
            // Copying the delegate to a local first means that a handler removed on another thread
            // between the null check and the call cannot cause a null dereference. With no
            // subscribers, nothing is raised.
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// The quality and status bits of a value.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.asb.iom:2")]
    public partial class ASBStatus : object, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Count is stored independently of Payload, and nothing here checks it against the number
        /// of bytes.
        /// </summary>
        private ushort countField;
        private byte[] payloadField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ushort Count
        {
            get { return this.countField; }
            set { this.countField = value; this.RaisePropertyChanged("Count"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1, DataType="base64Binary")]
        public byte[] Payload
        {
            get { return this.payloadField; }
            set { this.payloadField = value; this.RaisePropertyChanged("Payload"); }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// Identifies an item by name, by id or both.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.asb.iom:2")]
    public partial class ItemIdentity : object, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Type holds an ItemIdentityType as a raw ushort. Assigning
        /// (ushort)ItemIdentityType.NameId stores 2, and reading it back needs a cast. Values other
        /// than 0, 1 and 2 are accepted here without a check.
        /// </summary>
        private ushort typeField;
        private ushort referenceTypeField;
        private string nameField;
        private string contextNameField;
        private ulong idField;
        private bool idSpecifiedField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ushort Type
        {
            get { return this.typeField; }
            set { this.typeField = value; this.RaisePropertyChanged("Type"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ushort ReferenceType
        {
            get { return this.referenceTypeField; }
            set { this.referenceTypeField = value; this.RaisePropertyChanged("ReferenceType"); }
        }

        /// <summary>
        /// A null Name or ContextName is left out of the XML rather than sent as an empty element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Name
        {
            get { return this.nameField; }
            set { this.nameField = value; this.RaisePropertyChanged("Name"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string ContextName
        {
            get { return this.contextNameField; }
            set { this.contextNameField = value; this.RaisePropertyChanged("ContextName"); }
        }

        // A value set is a value sent (here and in ErrorCode, ItemRegistration.Id): the XmlSerializer
        // writes the element only while its Specified flag is true.
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public ulong Id
        {
            get { return this.idField; }
            set { this.idField = value; this.idSpecifiedField = true; this.RaisePropertyChanged("Id"); }
        }

        /// <summary>
        /// Setting IdSpecified to false after assigning Id keeps the stored number but drops the
        /// element. On deserialization the XmlSerializer sets the flag to true when an Id element
        /// arrives, so a missing Id reads as 0 with IdSpecified false.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IdSpecified
        {
            get { return this.idSpecifiedField; }
            set { this.idSpecifiedField = value; this.RaisePropertyChanged("IdSpecified"); }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// ObservableCollection raises CollectionChanged when items are added, removed, replaced or
    /// moved. It does not relay the PropertyChanged events of the items it holds.
    /// </summary>
    public class ItemIdentityCollection : System.Collections.ObjectModel.ObservableCollection<ItemIdentity>
    {
    }

    /// <summary>
    /// The outcome of an operation for one item.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.asb.iom:2")]
    public partial class ItemStatus : object, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Item is a nested ItemIdentity, so a result names its item the same way a request does. A
        /// null Item is omitted from the XML.
        /// </summary>
        private ItemIdentity itemField;
        private ushort errorCodeField;
        private bool errorCodeSpecifiedField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ItemIdentity Item
        {
            get { return this.itemField; }
            set { this.itemField = value; this.RaisePropertyChanged("Item"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ushort ErrorCode
        {
            get { return this.errorCodeField; }
            set { this.errorCodeField = value; this.errorCodeSpecifiedField = true; this.RaisePropertyChanged("ErrorCode"); }
        }

        /// <summary>
        /// Assigning ErrorCode 0 still marks it specified, so an explicit 0 is sent. The element is
        /// omitted only if ErrorCode is never assigned or this flag is cleared afterwards.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ErrorCodeSpecified
        {
            get { return this.errorCodeSpecifiedField; }
            set { this.errorCodeSpecifiedField = value; this.RaisePropertyChanged("ErrorCodeSpecified"); }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    public class ItemStatusCollection : System.Collections.ObjectModel.ObservableCollection<ItemStatus>
    {
    }

    /// <summary>
    /// A value with its status and time stamp.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.asb.iom:2")]
    public partial class RuntimeValue : object, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Value and Status are omitted from the XML when null. Timestamp is a value type, so its
        /// presence is governed by TimestampSpecified instead.
        /// </summary>
        private Variant valueField;
        private ASBStatus statusField;
        private DateTime timestampField;
        private bool timestampSpecifiedField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public Variant Value
        {
            get { return this.valueField; }
            set { this.valueField = value; this.RaisePropertyChanged("Value"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ASBStatus Status
        {
            get { return this.statusField; }
            set { this.statusField = value; this.RaisePropertyChanged("Status"); }
        }

        /// <summary>
        /// Unlike the Id and ErrorCode setters, this setter leaves TimestampSpecified alone.
        /// Assigning a time while the flag is still false sends no Timestamp element, so set both.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public DateTime Timestamp
        {
            get { return this.timestampField; }
            set { this.timestampField = value; this.RaisePropertyChanged("Timestamp"); }
        }

        /// <summary>
        /// When a received message has no Timestamp, this flag stays false and Timestamp holds
        /// default(DateTime).
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TimestampSpecified
        {
            get { return this.timestampSpecifiedField; }
            set { this.timestampSpecifiedField = value; this.RaisePropertyChanged("TimestampSpecified"); }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// Holds RuntimeValue items with the same collection-change behaviour as
    /// ItemIdentityCollection.
    /// </summary>
    public class RuntimeValueCollection : System.Collections.ObjectModel.ObservableCollection<RuntimeValue>
    {
    }

    /// <summary>
    /// A value to write, with its status, time stamp and comment.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.asb.iom:2")]
    public partial class WriteValue : object, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Timestamp and HasQT are optional on the wire through their Specified flags. Value,
        /// Status and Comment are omitted only when they are null.
        /// </summary>
        private Variant valueField;
        private ASBStatus statusField;
        private DateTime timestampField;
        private bool timestampSpecifiedField;
        private bool hasQTField;
        private bool hasQTSpecifiedField;
        private string commentField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public Variant Value
        {
            get { return this.valueField; }
            set { this.valueField = value; this.RaisePropertyChanged("Value"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ASBStatus Status
        {
            get { return this.statusField; }
            set { this.statusField = value; this.RaisePropertyChanged("Status"); }
        }

        /// <summary>
        /// As in RuntimeValue, assigning Timestamp does not set TimestampSpecified; the element is
        /// written only once that flag is true.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public DateTime Timestamp
        {
            get { return this.timestampField; }
            set { this.timestampField = value; this.RaisePropertyChanged("Timestamp"); }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TimestampSpecified
        {
            get { return this.timestampSpecifiedField; }
            set { this.timestampSpecifiedField = value; this.RaisePropertyChanged("TimestampSpecified"); }
        }

        /// <summary>
        /// HasQT is written only while HasQTSpecified is true. HasQT = false with the flag set
        /// sends an explicit false; with the flag cleared, nothing is sent and a receiver reads
        /// false with HasQTSpecified false.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public bool HasQT
        {
            get { return this.hasQTField; }
            set { this.hasQTField = value; this.RaisePropertyChanged("HasQT"); }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool HasQTSpecified
        {
            get { return this.hasQTSpecifiedField; }
            set { this.hasQTSpecifiedField = value; this.RaisePropertyChanged("HasQTSpecified"); }
        }

        /// <summary>
        /// Order 6 places Comment after HasQT (4) and Timestamp (2), because the serializer sorts
        /// elements by Order and gaps between the numbers are allowed.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string Comment
        {
            get { return this.commentField; }
            set { this.commentField = value; this.RaisePropertyChanged("Comment"); }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    public class WriteValueCollection : System.Collections.ObjectModel.ObservableCollection<WriteValue>
    {
    }

    /// <summary>
    /// The completion of a queued write.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.asb.iom:2")]
    public partial class ItemWriteComplete : object, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// The handle and the status together report how one earlier write ended.
        /// </summary>
        private uint writeHandleField;
        private bool writeHandleSpecifiedField;
        private ItemStatus statusField;

        /// <summary>
        /// WriteHandle is sent only when WriteHandleSpecified is true, and this setter does not set
        /// the flag. A handle of 7 assigned on its own is therefore dropped from the XML.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public uint WriteHandle
        {
            get { return this.writeHandleField; }
            set { this.writeHandleField = value; this.RaisePropertyChanged("WriteHandle"); }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool WriteHandleSpecified
        {
            get { return this.writeHandleSpecifiedField; }
            set { this.writeHandleSpecifiedField = value; this.RaisePropertyChanged("WriteHandleSpecified"); }
        }

        /// <summary>
        /// Status is a nested ItemStatus, so a completion carries the item identity and error code
        /// in the same form as other per-item results. A null Status is omitted.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public ItemStatus Status
        {
            get { return this.statusField; }
            set { this.statusField = value; this.RaisePropertyChanged("Status"); }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    public class ItemWriteCompleteCollection : System.Collections.ObjectModel.ObservableCollection<ItemWriteComplete>
    {
    }

    /// <summary>
    /// The id and write capability of a registered item.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.asb.iom:2")]
    public partial class ItemRegistration : object, System.ComponentModel.INotifyPropertyChanged
    {
        private ulong idField;
        private bool idSpecifiedField;
        private ushort writeCapabilityField;
        private bool writeCapabilitySpecifiedField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ulong Id
        {
            get { return this.idField; }
            set { this.idField = value; this.idSpecifiedField = true; this.RaisePropertyChanged("Id"); }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IdSpecified
        {
            get { return this.idSpecifiedField; }
            set { this.idSpecifiedField = value; this.RaisePropertyChanged("IdSpecified"); }
        }

        /// <summary>
        /// In this same class the Id setter marks Id as specified but this setter does not.
        /// Assigning both Id and WriteCapability sends Id but not WriteCapability until
        /// WriteCapabilitySpecified is set to true.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public ushort WriteCapability
        {
            get { return this.writeCapabilityField; }
            set { this.writeCapabilityField = value; this.RaisePropertyChanged("WriteCapability"); }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool WriteCapabilitySpecified
        {
            get { return this.writeCapabilitySpecifiedField; }
            set { this.writeCapabilitySpecifiedField = value; this.RaisePropertyChanged("WriteCapabilitySpecified"); }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    public class ItemRegistrationCollection : System.Collections.ObjectModel.ObservableCollection<ItemRegistration>
    {
    }

    /// <summary>
    /// An item a subscription samples.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.asb.iom:2")]
    public partial class MonitoredItem : object, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Item, ValueDeadband and UserData are reference types that are omitted when null. Active
        /// and TimeDeadband depend on their Specified flags, and SampleInterval has no flag.
        /// </summary>
        private ItemIdentity itemField;
        private bool activeField;
        private bool activeSpecifiedField;
        private ulong sampleIntervalField;
        private Variant valueDeadbandField;
        private ulong timeDeadbandField;
        private bool timeDeadbandSpecifiedField;
        private Variant userDataField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ItemIdentity Item
        {
            get { return this.itemField; }
            set { this.itemField = value; this.RaisePropertyChanged("Item"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public bool Active
        {
            get { return this.activeField; }
            set { this.activeField = value; this.RaisePropertyChanged("Active"); }
        }

        /// <summary>
        /// Active is written only while this flag is true; assigning Active alone does not set it.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ActiveSpecified
        {
            get { return this.activeSpecifiedField; }
            set { this.activeSpecifiedField = value; this.RaisePropertyChanged("ActiveSpecified"); }
        }

        /// <summary>
        /// SampleInterval has no Specified flag, so it is always written, and it is sent as 0 when
        /// never assigned.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public ulong SampleInterval
        {
            get { return this.sampleIntervalField; }
            set { this.sampleIntervalField = value; this.RaisePropertyChanged("SampleInterval"); }
        }

        /// <summary>
        /// The deadband is itself a Variant, so its type code and bytes follow the same Type,
        /// Length and Payload layout as an item value.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public Variant ValueDeadband
        {
            get { return this.valueDeadbandField; }
            set { this.valueDeadbandField = value; this.RaisePropertyChanged("ValueDeadband"); }
        }

        /// <summary>
        /// TimeDeadband follows the same rule as Active: assigning it leaves TimeDeadbandSpecified
        /// unchanged, and the element is omitted until the flag is true.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public ulong TimeDeadband
        {
            get { return this.timeDeadbandField; }
            set { this.timeDeadbandField = value; this.RaisePropertyChanged("TimeDeadband"); }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TimeDeadbandSpecified
        {
            get { return this.timeDeadbandSpecifiedField; }
            set { this.timeDeadbandSpecifiedField = value; this.RaisePropertyChanged("TimeDeadbandSpecified"); }
        }

        /// <summary>
        /// UserData is a Variant stored without interpretation here; MonitoredItemValue has a
        /// UserData property of the same type.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public Variant UserData
        {
            get { return this.userDataField; }
            set { this.userDataField = value; this.RaisePropertyChanged("UserData"); }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    public class MonitoredItemCollection : System.Collections.ObjectModel.ObservableCollection<MonitoredItem>
    {
    }

    /// <summary>
    /// A sampled value of a monitored item.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.asb.iom:2")]
    public partial class MonitoredItemValue : object, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Each sample pairs an ItemIdentity with a full RuntimeValue. The sample's Timestamp is
        /// sent only when that RuntimeValue's TimestampSpecified flag is true.
        /// </summary>
        private ItemIdentity itemField;
        private RuntimeValue valueField;
        private Variant userDataField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ItemIdentity Item
        {
            get { return this.itemField; }
            set { this.itemField = value; this.RaisePropertyChanged("Item"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public RuntimeValue Value
        {
            get { return this.valueField; }
            set { this.valueField = value; this.RaisePropertyChanged("Value"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public Variant UserData
        {
            get { return this.userDataField; }
            set { this.userDataField = value; this.RaisePropertyChanged("UserData"); }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// Holds MonitoredItemValue items. Replacing a whole element raises CollectionChanged, while
    /// changing a property of an element raises only that element's PropertyChanged.
    /// </summary>
    public class MonitoredItemValueCollection : System.Collections.ObjectModel.ObservableCollection<MonitoredItemValue>
    {
    }

    /// <summary>
    /// The credentials of a user.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.asb.iom:2")]
    public partial class UserToken : object, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// The five strings and the certificate bytes are reference types that are omitted from the
        /// XML when null, so a token can carry any subset of them.
        /// </summary>
        private string userNameField;
        private string passwordField;
        private string hostNameField;
        private string locationIDField;
        private string samlTokenField;
        private byte[] x509CertificateField;
        private ushort idTypeField;
        private bool idTypeSpecifiedField;
        private ushort encryptionField;
        private bool encryptionSpecifiedField;
        private ushort validityField;
        private bool validitySpecifiedField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string UserName
        {
            get { return this.userNameField; }
            set { this.userNameField = value; this.RaisePropertyChanged("UserName"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Password
        {
            get { return this.passwordField; }
            set { this.passwordField = value; this.RaisePropertyChanged("Password"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string HostName
        {
            get { return this.hostNameField; }
            set { this.hostNameField = value; this.RaisePropertyChanged("HostName"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string LocationID
        {
            get { return this.locationIDField; }
            set { this.locationIDField = value; this.RaisePropertyChanged("LocationID"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string SamlToken
        {
            get { return this.samlTokenField; }
            set { this.samlTokenField = value; this.RaisePropertyChanged("SamlToken"); }
        }

        /// <summary>
        /// The certificate bytes go on the wire as base64 text. A null array is omitted, while an
        /// empty array produces an empty element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=5, DataType="base64Binary")]
        public byte[] X509Certificate
        {
            get { return this.x509CertificateField; }
            set { this.x509CertificateField = value; this.RaisePropertyChanged("X509Certificate"); }
        }

        /// <summary>
        /// IdType, Encryption and Validity each pair with a Specified flag that their setters leave
        /// untouched. Each one is sent only after its flag has been set to true.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public ushort IdType
        {
            get { return this.idTypeField; }
            set { this.idTypeField = value; this.RaisePropertyChanged("IdType"); }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IdTypeSpecified
        {
            get { return this.idTypeSpecifiedField; }
            set { this.idTypeSpecifiedField = value; this.RaisePropertyChanged("IdTypeSpecified"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public ushort Encryption
        {
            get { return this.encryptionField; }
            set { this.encryptionField = value; this.RaisePropertyChanged("Encryption"); }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EncryptionSpecified
        {
            get { return this.encryptionSpecifiedField; }
            set { this.encryptionSpecifiedField = value; this.RaisePropertyChanged("EncryptionSpecified"); }
        }

        /// <summary>
        /// Validity, at Order 10, is the last element of the token. The XmlIgnore'd Specified
        /// properties have no Order and never appear in the XML themselves.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public ushort Validity
        {
            get { return this.validityField; }
            set { this.validityField = value; this.RaisePropertyChanged("Validity"); }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ValiditySpecified
        {
            get { return this.validitySpecifiedField; }
            set { this.validitySpecifiedField = value; this.RaisePropertyChanged("ValiditySpecified"); }
        }

        /// <summary>
        /// Handlers attached here run synchronously inside each setter, on the thread that assigns
        /// the property. Because the field is stored before the event is raised, a handler that
        /// throws leaves the new value in place while the assignment reports the exception.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
