/*
 * Defines the data shapes that browse calls exchange as XML: a typed byte value, node handles and
 * browse targets, browse results, relationships, entity details built from facets, attributes and
 * properties, auto-complete entries, and browse filters. Each data class keeps private fields
 * behind properties whose setters store the value and then raise PropertyChanged with the
 * property's name, and most classes have an ObservableCollection subclass for holding lists of
 * them. Types nest inside one another: a BrowseFilter holds elements, an element holds filter
 * values, and a filter value holds Variants, while an ArchestrAEntity holds facets, a facet holds
 * attributes, and an attribute holds properties. XmlElement Order values fix the order in which
 * each class's members are written, and every data class maps to the same XML namespace.
 */
using System;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts
{
    /// <summary>
    /// A value as its data type, its length and its bytes.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.lorderel:2")]
    public partial class Variant : object, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// A 16-bit code (0 to 65535) for how Payload is to be read. Nothing in this class
        /// interprets the code or checks the payload against it.
        /// </summary>
        private ushort typeField;
        /// <summary>
        /// Kept separately from the payload array. Neither setter updates the other, so a caller
        /// that replaces Payload must also set Length if a receiver relies on it.
        /// </summary>
        private int lengthField;
        /// <summary>
        /// There is no initializer, so Payload stays null until it is assigned. A null array is
        /// left out of the XML, while an empty array is written as an empty element.
        /// </summary>
        private byte[] payloadField;

        /// <summary>
        /// Gives the element order Type, Length, Payload. Once one serialized member carries an
        /// Order, XmlSerializer requires every serialized member of the class to carry one.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ushort Type
        {
            get { return this.typeField; }
            // Every setter raises the event even when the new value equals the old one. Listeners
            // can therefore get repeated notifications for a value that did not change.
            set { this.typeField = value; this.RaisePropertyChanged("Type"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int Length
        {
            get { return this.lengthField; }
            set { this.lengthField = value; this.RaisePropertyChanged("Length"); }
        }

        /// <summary>
        /// Writes the bytes as Base64 text. For example, a 3-byte payload becomes 4 characters, and
        /// a 4-byte payload becomes 8 characters including padding.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=2, DataType="base64Binary")]
        public byte[] Payload
        {
            get { return this.payloadField; }
            set { this.payloadField = value; this.RaisePropertyChanged("Payload"); }
        }

        /// <summary>
        /// A field-like event that has no subscribers at first. RaisePropertyChanged does nothing
        /// until a handler is attached.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Protected, so only this class and classes derived from it can raise the notification.
        /// Each setter passes its own property name as a literal, and renaming a property without
        /// changing that literal leaves listeners watching the old name.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName)
        {
            // The delegate is copied to a local before the null check. A handler removed on
            // another thread between the check and the call then cannot turn the invocation into a
            // null dereference.
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                // Handlers run synchronously on the thread that called the setter, after the field
                // has already been updated. A handler that throws passes its exception back to
                // that setter's caller, but the new value stays stored.
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// ObservableCollection raises CollectionChanged when items are added, removed, replaced or
    /// moved, but not when a property of an item changes. Listeners that need item changes must
    /// subscribe to each Variant's PropertyChanged.
    /// </summary>
    public class VariantCollection : System.Collections.ObjectModel.ObservableCollection<Variant>
    {
    }

    /// <summary>
    /// A node key and the source that holds it.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.lorderel:2")]
    public partial class ArchestraSourceHandle : object, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// A Variant, so the key can be any value the Variant's type code describes. It is null
        /// until set, and a null key is omitted from the XML.
        /// </summary>
        private Variant nodeIdField;
        /// <summary>
        /// A 16-bit number from 0 to 65535. Because it is a value type with no matching Specified
        /// flag, it is always written, including its default of 0.
        /// </summary>
        private ushort sourceIdField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public Variant NodeId
        {
            get { return this.nodeIdField; }
            // Assigning a new Variant raises NodeId here. Later edits inside that Variant raise
            // only on the Variant itself, not on this handle.
            set { this.nodeIdField = value; this.RaisePropertyChanged("NodeId"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ushort SourceId
        {
            get { return this.sourceIdField; }
            set { this.sourceIdField = value; this.RaisePropertyChanged("SourceId"); }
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
    /// A node to browse from, with the relationship and direction to follow.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.lorderel:2")]
    public partial class ArchestraBrowseNode : object, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// A plain 64-bit number, while SrcHandle carries its own Variant key. This class does not
        /// check that the two agree.
        /// </summary>
        private ulong nodeIDField;
        private ArchestraSourceHandle srcHandleField;
        private ulong relationshipIdField;
        /// <summary>
        /// Backing field for XmlSerializer's Specified pattern. It starts false, so RelationshipId
        /// is left out of the XML until this flag is set to true.
        /// </summary>
        private bool relationshipIdSpecifiedField;
        private ArchestraBrowseDirection directionField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ulong NodeID
        {
            get { return this.nodeIDField; }
            set { this.nodeIDField = value; this.RaisePropertyChanged("NodeID"); }
        }

        /// <summary>
        /// Null until assigned, and then omitted from the XML. Replacing the handle raises
        /// SrcHandle, but changing the existing handle's fields raises only on the handle.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ArchestraSourceHandle SrcHandle
        {
            get { return this.srcHandleField; }
            set { this.srcHandleField = value; this.RaisePropertyChanged("SrcHandle"); }
        }

        /// <summary>
        /// Written only when RelationshipIdSpecified is true. Setting this property alone does not
        /// set that flag. For example, a node with RelationshipId 7 and the flag left false
        /// serializes with no RelationshipId element at all.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public ulong RelationshipId
        {
            get { return this.relationshipIdField; }
            set { this.relationshipIdField = value; this.RaisePropertyChanged("RelationshipId"); }
        }

        /// <summary>
        /// XmlIgnore keeps the flag itself out of the XML. XmlSerializer links a bool property
        /// named after another member plus "Specified" to that member: it sets the flag to true
        /// when reading finds a RelationshipId element, and leaves it false otherwise.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RelationshipIdSpecified
        {
            get { return this.relationshipIdSpecifiedField; }
            set { this.relationshipIdSpecifiedField = value; this.RaisePropertyChanged("RelationshipIdSpecified"); }
        }

        /// <summary>
        /// Written after RelationshipId. As an enum without a Specified flag, it is always written,
        /// and holds the enum's zero value when never set.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public ArchestraBrowseDirection Direction
        {
            get { return this.directionField; }
            set { this.directionField = value; this.RaisePropertyChanged("Direction"); }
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

    public class ArchestraBrowseNodeCollection : System.Collections.ObjectModel.ObservableCollection<ArchestraBrowseNode>
    {
    }

    /// <summary>
    /// A node found by a browse.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.lorderel:2")]
    public partial class ArchestraNode : object, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Null until assigned; a null Node is omitted from the XML. The names below are separate
        /// fields and are not read from this node.
        /// </summary>
        private ArchestraBrowseNode nodeField;
        /// <summary>
        /// Strings are null by default, and a null string is omitted from the XML. An empty string
        /// is written as an empty element, so a receiver can tell the two cases apart.
        /// </summary>
        private string containedNameField;
        private string uniqueNameField;
        private string userDataField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ArchestraBrowseNode Node
        {
            get { return this.nodeField; }
            // Replacing Node raises Node on this object. Edits made inside the existing browse
            // node raise only on that node.
            set { this.nodeField = value; this.RaisePropertyChanged("Node"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string ContainedName
        {
            get { return this.containedNameField; }
            set { this.containedNameField = value; this.RaisePropertyChanged("ContainedName"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string UniqueName
        {
            get { return this.uniqueNameField; }
            set { this.uniqueNameField = value; this.RaisePropertyChanged("UniqueName"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string UserData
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

    public class ArchestraNodeCollection : System.Collections.ObjectModel.ObservableCollection<ArchestraNode>
    {
    }

    /// <summary>
    /// The nodes a browse found and where a next browse continues.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.lorderel:2")]
    public partial class ArchestraBrowseResult : object, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Always written, as 0 when never set. This class gives no special meaning to any
        /// particular value.
        /// </summary>
        private ulong continuationPointField;
        /// <summary>
        /// Null until assigned. The property carries XmlElement rather than XmlArray, so each node
        /// is written as its own TargetNodes element directly inside the result, with no wrapper.
        /// For example, two nodes produce two sibling TargetNodes elements, and a null or empty
        /// collection produces none.
        /// </summary>
        private ArchestraNodeCollection targetNodesField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ulong ContinuationPoint
        {
            get { return this.continuationPointField; }
            set { this.continuationPointField = value; this.RaisePropertyChanged("ContinuationPoint"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ArchestraNodeCollection TargetNodes
        {
            get { return this.targetNodesField; }
            // Replacing the collection raises TargetNodes. Adding to or removing from the existing
            // collection raises only that collection's CollectionChanged, not this event.
            set { this.targetNodesField = value; this.RaisePropertyChanged("TargetNodes"); }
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
    /// A relationship nodes can be browsed along.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.lorderel:2")]
    public partial class ArchestraRelationship : object, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Has the same 64-bit type as ArchestraBrowseNode.RelationshipId and
        /// ArchestrAContainedName.RelationshipID, so a value can be copied between them without
        /// conversion.
        /// </summary>
        private ulong idField;
        /// <summary>
        /// An enum that is always written, holding its zero value when never set.
        /// </summary>
        private ArchestraRelationshipType typeField;
        /// <summary>
        /// NamespaceIdentifier and Name are two independent strings. Nothing here combines or
        /// validates them, and either one is omitted from the XML when null.
        /// </summary>
        private string namespaceIdentifierField;
        private string nameField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ulong Id
        {
            get { return this.idField; }
            set { this.idField = value; this.RaisePropertyChanged("Id"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ArchestraRelationshipType Type
        {
            get { return this.typeField; }
            set { this.typeField = value; this.RaisePropertyChanged("Type"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string NamespaceIdentifier
        {
            get { return this.namespaceIdentifierField; }
            set { this.namespaceIdentifierField = value; this.RaisePropertyChanged("NamespaceIdentifier"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string Name
        {
            get { return this.nameField; }
            set { this.nameField = value; this.RaisePropertyChanged("Name"); }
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

    public class ArchestraRelationshipCollection : System.Collections.ObjectModel.ObservableCollection<ArchestraRelationship>
    {
    }

    /// <summary>
    /// A named property.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.lorderel:2")]
    public partial class ArchestrAProperty : object, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// ID, IsDefault and Value are value types and always appear in the XML. Name, Type and
        /// ValueEx are omitted when null.
        /// </summary>
        private ulong iDField;
        private bool isDefaultField;
        private string nameField;
        /// <summary>
        /// Free text, unlike Variant.Type, which is a 16-bit numeric code.
        /// </summary>
        private string typeField;
        /// <summary>
        /// Value is a plain 64-bit number and ValueEx is a typed Variant. The two are independent
        /// fields, and neither setter touches the other.
        /// </summary>
        private ulong valueField;
        private Variant valueExField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ulong ID
        {
            get { return this.iDField; }
            set { this.iDField = value; this.RaisePropertyChanged("ID"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public bool IsDefault
        {
            get { return this.isDefaultField; }
            set { this.isDefaultField = value; this.RaisePropertyChanged("IsDefault"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Name
        {
            get { return this.nameField; }
            set { this.nameField = value; this.RaisePropertyChanged("Name"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string Type
        {
            get { return this.typeField; }
            set { this.typeField = value; this.RaisePropertyChanged("Type"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public ulong Value
        {
            get { return this.valueField; }
            set { this.valueField = value; this.RaisePropertyChanged("Value"); }
        }

        /// <summary>
        /// Written last, after Value. Edits inside the assigned Variant do not raise ValueEx on
        /// this property.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public Variant ValueEx
        {
            get { return this.valueExField; }
            set { this.valueExField = value; this.RaisePropertyChanged("ValueEx"); }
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

    public class ArchestrAPropertyCollection : System.Collections.ObjectModel.ObservableCollection<ArchestrAProperty>
    {
    }

    /// <summary>
    /// An attribute with its properties.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.lorderel:2")]
    public partial class ArchestrAAttribute : object, System.ComponentModel.INotifyPropertyChanged
    {
        private ulong iDField;
        private string nameField;
        /// <summary>
        /// Null until assigned, so code that adds properties must first assign a collection.
        /// </summary>
        private ArchestrAPropertyCollection propertiesField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ulong ID
        {
            get { return this.iDField; }
            set { this.iDField = value; this.RaisePropertyChanged("ID"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Name
        {
            get { return this.nameField; }
            set { this.nameField = value; this.RaisePropertyChanged("Name"); }
        }

        /// <summary>
        /// Written as a flat run of Properties elements after Name. For example, an attribute with
        /// three properties produces ID, Name and then three Properties elements, each holding one
        /// ArchestrAProperty.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public ArchestrAPropertyCollection Properties
        {
            get { return this.propertiesField; }
            set { this.propertiesField = value; this.RaisePropertyChanged("Properties"); }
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

    public class ArchestrAAttributeCollection : System.Collections.ObjectModel.ObservableCollection<ArchestrAAttribute>
    {
    }

    /// <summary>
    /// A facet of an entity with its attributes.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.lorderel:2")]
    public partial class ArchestrAFacet : object, System.ComponentModel.INotifyPropertyChanged
    {
        private ulong idField;
        private string nameField;
        /// <summary>
        /// Always written as true or false, and false when never set.
        /// </summary>
        private bool hasNamespaceField;
        private ArchestrAAttributeCollection attributesField;
        /// <summary>
        /// A facet can hold properties directly in this collection as well as inside each of its
        /// attributes. The two lists are separate, and this class does not merge them.
        /// </summary>
        private ArchestrAPropertyCollection propertiesField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ulong Id
        {
            get { return this.idField; }
            set { this.idField = value; this.RaisePropertyChanged("Id"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Name
        {
            get { return this.nameField; }
            set { this.nameField = value; this.RaisePropertyChanged("Name"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public bool HasNamespace
        {
            get { return this.hasNamespaceField; }
            set { this.hasNamespaceField = value; this.RaisePropertyChanged("HasNamespace"); }
        }

        /// <summary>
        /// Written before the facet's own Properties, each attribute as its own Attributes element
        /// with no wrapper. A null or empty collection writes no Attributes elements.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public ArchestrAAttributeCollection Attributes
        {
            get { return this.attributesField; }
            set { this.attributesField = value; this.RaisePropertyChanged("Attributes"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public ArchestrAPropertyCollection Properties
        {
            get { return this.propertiesField; }
            // Replacing the collection raises Properties. Changes to the items it already holds
            // raise only on the collection or on the items.
            set { this.propertiesField = value; this.RaisePropertyChanged("Properties"); }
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

    public class ArchestrAFacetCollection : System.Collections.ObjectModel.ObservableCollection<ArchestrAFacet>
    {
    }

    /// <summary>
    /// The name of an entity within a relationship.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.lorderel:2")]
    public partial class ArchestrAContainedName : object, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Null until set and then omitted. An entity can list several of these names, each paired
        /// with the relationship number below.
        /// </summary>
        private string nameField;
        /// <summary>
        /// Always written, as 0 when never set. It has the same type as ArchestraRelationship.Id.
        /// </summary>
        private ulong relationshipIDField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string Name
        {
            get { return this.nameField; }
            set { this.nameField = value; this.RaisePropertyChanged("Name"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ulong RelationshipID
        {
            get { return this.relationshipIDField; }
            set { this.relationshipIDField = value; this.RaisePropertyChanged("RelationshipID"); }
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

    public class ArchestrAContainedNameCollection : System.Collections.ObjectModel.ObservableCollection<ArchestrAContainedName>
    {
    }

    /// <summary>
    /// An entity with its names, facets and properties.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.lorderel:2")]
    public partial class ArchestrAEntity : object, System.ComponentModel.INotifyPropertyChanged
    {
        private ulong iDField;
        private string uniqueNameField;
        /// <summary>
        /// Always written, and false when never set.
        /// </summary>
        private bool isTemplateField;
        private string userDataField;
        /// <summary>
        /// The field type is a collection even though its name is singular, so one entity can carry
        /// several contained names.
        /// </summary>
        private ArchestrAContainedNameCollection containedNameField;
        private ArchestrAFacetCollection facetsField;
        private ArchestrAPropertyCollection propertiesField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ulong ID
        {
            get { return this.iDField; }
            set { this.iDField = value; this.RaisePropertyChanged("ID"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string UniqueName
        {
            get { return this.uniqueNameField; }
            set { this.uniqueNameField = value; this.RaisePropertyChanged("UniqueName"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public bool IsTemplate
        {
            get { return this.isTemplateField; }
            set { this.isTemplateField = value; this.RaisePropertyChanged("IsTemplate"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string UserData
        {
            get { return this.userDataField; }
            set { this.userDataField = value; this.RaisePropertyChanged("UserData"); }
        }

        /// <summary>
        /// Each contained name is written as a separate ContainedName element at position 4,
        /// between UserData and Facets. A null collection writes none.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public ArchestrAContainedNameCollection ContainedName
        {
            get { return this.containedNameField; }
            // Replacing the collection raises ContainedName. Adding a name to the existing
            // collection raises only CollectionChanged.
            set { this.containedNameField = value; this.RaisePropertyChanged("ContainedName"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public ArchestrAFacetCollection Facets
        {
            get { return this.facetsField; }
            set { this.facetsField = value; this.RaisePropertyChanged("Facets"); }
        }

        /// <summary>
        /// Written after all facets. These are the entity's own properties, separate from those
        /// held by its facets and attributes.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public ArchestrAPropertyCollection Properties
        {
            get { return this.propertiesField; }
            set { this.propertiesField = value; this.RaisePropertyChanged("Properties"); }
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

    public class ArchestrAEntityCollection : System.Collections.ObjectModel.ObservableCollection<ArchestrAEntity>
    {
    }

    /// <summary>
    /// A name offered for auto-completion.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.lorderel:2")]
    public partial class AutoCompleteInfo : object, System.ComponentModel.INotifyPropertyChanged
    {
        private string nameField;
        /// <summary>
        /// An enum that is always written, holding its zero value when never set.
        /// </summary>
        private AutoCompleteType typeField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string Name
        {
            get { return this.nameField; }
            set { this.nameField = value; this.RaisePropertyChanged("Name"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public AutoCompleteType Type
        {
            get { return this.typeField; }
            set { this.typeField = value; this.RaisePropertyChanged("Type"); }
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

    public class AutoCompleteInfoCollection : System.Collections.ObjectModel.ObservableCollection<AutoCompleteInfo>
    {
    }

    /// <summary>
    /// A filter value with its operator.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.lorderel:2")]
    public partial class BrowseFilterValue : object, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Written before the values. The operator is stored as given and is not checked against
        /// the number of values.
        /// </summary>
        private BrowseFilterOperator operatorField;
        /// <summary>
        /// One operator can carry several Variants, written as sibling Value elements. For example,
        /// an operator with two Variants produces the Operator element followed by two Value
        /// elements, each containing Type, Length and Payload.
        /// </summary>
        private VariantCollection valueField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public BrowseFilterOperator Operator
        {
            get { return this.operatorField; }
            set { this.operatorField = value; this.RaisePropertyChanged("Operator"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public VariantCollection Value
        {
            get { return this.valueField; }
            set { this.valueField = value; this.RaisePropertyChanged("Value"); }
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

    public class BrowseFilterValueCollection : System.Collections.ObjectModel.ObservableCollection<BrowseFilterValue>
    {
    }

    /// <summary>
    /// One element of a browse filter.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.lorderel:2")]
    public partial class BrowseFilterElement : object, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// AppliesTo and Type are enums, so both are always written and hold their zero values when
        /// never set.
        /// </summary>
        private FilterType appliesToField;
        private ElementType typeField;
        private string nameField;
        /// <summary>
        /// Null until assigned. Each filter value is written as its own FilterValue element after
        /// Name.
        /// </summary>
        private BrowseFilterValueCollection filterValueField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public FilterType AppliesTo
        {
            get { return this.appliesToField; }
            set { this.appliesToField = value; this.RaisePropertyChanged("AppliesTo"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ElementType Type
        {
            get { return this.typeField; }
            set { this.typeField = value; this.RaisePropertyChanged("Type"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Name
        {
            get { return this.nameField; }
            set { this.nameField = value; this.RaisePropertyChanged("Name"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public BrowseFilterValueCollection FilterValue
        {
            get { return this.filterValueField; }
            // Replacing the collection raises FilterValue. Editing an existing filter value raises
            // only on that value.
            set { this.filterValueField = value; this.RaisePropertyChanged("FilterValue"); }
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

    public class BrowseFilterElementCollection : System.Collections.ObjectModel.ObservableCollection<BrowseFilterElement>
    {
    }

    /// <summary>
    /// A named browse filter.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.lorderel:2")]
    public partial class BrowseFilter : object, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Null until set, and then omitted from the XML. Nothing here requires names to be unique
        /// within a BrowseFilterCollection.
        /// </summary>
        private string filterNameField;
        /// <summary>
        /// The top of the filter nesting. For example, a filter with two elements, each holding one
        /// value with one Variant, writes two Filters elements, each with one FilterValue and one
        /// Value inside.
        /// </summary>
        private BrowseFilterElementCollection filtersField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string FilterName
        {
            get { return this.filterNameField; }
            set { this.filterNameField = value; this.RaisePropertyChanged("FilterName"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public BrowseFilterElementCollection Filters
        {
            get { return this.filtersField; }
            // Replacing the collection raises Filters. Adding elements to the existing collection
            // raises only CollectionChanged on it.
            set { this.filtersField = value; this.RaisePropertyChanged("Filters"); }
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
    /// Adds no members to ObservableCollection and only fixes the element type, so a list of
    /// filters raises CollectionChanged as filters are added or removed.
    /// </summary>
    public class BrowseFilterCollection : System.Collections.ObjectModel.ObservableCollection<BrowseFilter>
    {
    }
}
