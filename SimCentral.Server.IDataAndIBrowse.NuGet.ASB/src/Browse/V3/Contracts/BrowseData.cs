/*
 * Data types that browse V3 messages carry, shaped for XmlSerializer: each class keeps its values
 * in private fields behind properties whose XmlElement Order fixes element order on the wire, and
 * every setter raises PropertyChanged so bound views update. The types nest rather than call each
 * other: an ArchestraNode wraps an ArchestraBrowseNode, an ArchestraBrowseResult holds nodes, and
 * an ArchestrAEntity holds contained names, facets and properties, with each facet holding
 * attributes that in turn hold properties. Lists use ObservableCollection subclasses, so item adds
 * and removes notify too. No type validates input or creates its collections, so reference members
 * stay null until assigned.
 */
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts
{
    /// <summary>
    /// A node to browse from, with the relationship and direction to follow.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.iom:3")]
    public partial class ArchestraBrowseNode : object, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Starts null and nothing here assigns it; XmlSerializer leaves a null reference element
        /// out, so a node built without a NodeID goes out with no NodeID element.
        /// </summary>
        private SourceHandle nodeIDField;
        /// <summary>
        /// Defaults to 0, and XmlSerializer always writes value types, so an unset relationship
        /// still goes out as 0.
        /// </summary>
        private ulong relationshipIdField;
        /// <summary>
        /// Starts at the enum value 0, which is what an unset Direction sends.
        /// </summary>
        private ArchestraBrowseDirection directionField;

        /// <summary>
        /// Order values 0 to 2 make XmlSerializer write and expect NodeID, RelationshipId and
        /// Direction in that sequence; once one member of a class has an Order, every serialized
        /// member of it needs one, so a new property must get its own distinct number.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public SourceHandle NodeID
        {
            get { return this.nodeIDField; }
            // The field is stored before the event fires, so a handler that reads NodeID sees the
            // new value; the event is raised on every assignment, even one that repeats the
            // current value.
            set { this.nodeIDField = value; this.RaisePropertyChanged("NodeID"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ulong RelationshipId
        {
            get { return this.relationshipIdField; }
            set { this.relationshipIdField = value; this.RaisePropertyChanged("RelationshipId"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public ArchestraBrowseDirection Direction
        {
            get { return this.directionField; }
            set { this.directionField = value; this.RaisePropertyChanged("Direction"); }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Shared by every setter in the class; protected so a derived class can raise the same
        /// notification for its own members.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName)
        {
            // Copying the delegate to a local means a handler removed on another thread between
            // the null check and the call cannot leave a null to invoke.
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            // With no subscribers the event is null and the call is skipped, so setting properties
            // during deserialization costs only this check.
            if (propertyChanged != null)
            {
                // Handlers run synchronously on the setter's thread, so a slow or throwing handler
                // delays or aborts the property assignment that triggered it, after the field
                // already holds the new value.
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// Inherits from ObservableCollection, so Add, Remove and Clear raise CollectionChanged; a
    /// change to a property of an item inside it raises only that item's PropertyChanged, not a
    /// collection event.
    /// </summary>
    public class ArchestraBrowseNodeCollection : System.Collections.ObjectModel.ObservableCollection<ArchestraBrowseNode>
    {
    }

    /// <summary>
    /// A node found by a browse.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.iom:3")]
    public partial class ArchestraNode : object, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Null until set; the found node's NodeID, RelationshipId and Direction travel nested
        /// inside this one Node element rather than as siblings of ContainedName.
        /// </summary>
        private ArchestraBrowseNode nodeField;
        private string containedNameField;
        private string uniqueNameField;
        private string userDataField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ArchestraBrowseNode Node
        {
            get { return this.nodeField; }
            // Assigning a different ArchestraBrowseNode raises "Node", but later changes to that
            // inner node's own properties raise events on the inner object only, so a listener on
            // this ArchestraNode does not hear them.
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

    /// <summary>
    /// The nodes a browse found and where a next browse continues.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.iom:3")]
    public partial class ArchestraBrowseResult : object, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// A ulong that defaults to 0 and is always written; this class puts no rule on its value
        /// and leaves its meaning to the code that fills and reads it.
        /// </summary>
        private ulong continuationPointField;
        /// <summary>
        /// Null until set, in which case no TargetNodes element is written, while an empty
        /// collection writes an empty element; code that reads TargetNodes must allow for null as
        /// well as empty.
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
    /// An attribute with its properties.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.iom:3")]
    public partial class ArchestrAAttribute : object, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// The attribute is identified by a plain ulong, whereas ArchestrAEntity uses a
        /// SourceHandle; an unset ID goes out as 0.
        /// </summary>
        private ulong iDField;
        private string nameField;
        /// <summary>
        /// Properties sit one level under the attribute; the same collection type also hangs off
        /// facets and entities, so one property list shape serves all three levels.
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
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.iom:3")]
    public partial class ArchestrAFacet : object, System.ComponentModel.INotifyPropertyChanged
    {
        private ulong idField;
        private string nameField;
        /// <summary>
        /// A bool defaults to false and is always serialized, so an unset flag reaches the receiver
        /// as false.
        /// </summary>
        private bool hasNamespaceField;
        /// <summary>
        /// A facet carries two independent lists, Attributes, each with its own Properties, and the
        /// facet's own Properties; neither is derived from or kept in step with the other.
        /// </summary>
        private ArchestrAAttributeCollection attributesField;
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
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.iom:3")]
    public partial class ArchestrAContainedName : object, System.ComponentModel.INotifyPropertyChanged
    {
        private string nameField;
        /// <summary>
        /// Each entry pairs a name with a RelationshipID; an entity's ContainedName collection can
        /// hold several such pairs, one per entry added.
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
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.iom:3")]
    public partial class ArchestrAEntity : object, System.ComponentModel.INotifyPropertyChanged
    {
        private SourceHandle iDField;
        /// <summary>
        /// A ushort kept beside the SourceHandle ID; nothing here derives one from the other or
        /// checks that they agree.
        /// </summary>
        private ushort sourceIdField;
        private string uniqueNameField;
        private bool isTemplateField;
        private string userDataField;
        /// <summary>
        /// Unlike ArchestraNode.ContainedName, which is a single string, this is a collection, so
        /// code mapping between the two types must deal with several entries or none.
        /// </summary>
        private ArchestrAContainedNameCollection containedNameField;
        private ArchestrAFacetCollection facetsField;
        /// <summary>
        /// Entity-level properties, separate from those held on each facet and on each attribute
        /// within Facets.
        /// </summary>
        private ArchestrAPropertyCollection propertiesField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public SourceHandle ID
        {
            get { return this.iDField; }
            set { this.iDField = value; this.RaisePropertyChanged("ID"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ushort SourceId
        {
            get { return this.sourceIdField; }
            set { this.sourceIdField = value; this.RaisePropertyChanged("SourceId"); }
        }

        /// <summary>
        /// Order jumps from 1 to 3; XmlSerializer uses only the relative order, so elements still
        /// go out as ID, SourceId, UniqueName, IsTemplate and so on, and a new member between
        /// SourceId and UniqueName could take Order 2 without renumbering the rest.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string UniqueName
        {
            get { return this.uniqueNameField; }
            set { this.uniqueNameField = value; this.RaisePropertyChanged("UniqueName"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public bool IsTemplate
        {
            get { return this.isTemplateField; }
            set { this.isTemplateField = value; this.RaisePropertyChanged("IsTemplate"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string UserData
        {
            get { return this.userDataField; }
            set { this.userDataField = value; this.RaisePropertyChanged("UserData"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public ArchestrAContainedNameCollection ContainedName
        {
            get { return this.containedNameField; }
            set { this.containedNameField = value; this.RaisePropertyChanged("ContainedName"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public ArchestrAFacetCollection Facets
        {
            get { return this.facetsField; }
            set { this.facetsField = value; this.RaisePropertyChanged("Facets"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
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
    /// A property to sort by, and the order.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.iom:3")]
    public partial class SortProperty : object, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// A free string; nothing here checks it against any property that exists, so an unknown or
        /// empty name is accepted by this type and passed on as given.
        /// </summary>
        private string nameField;
        /// <summary>
        /// Starts at the SortOrder value 0 when not set and is always written, so an unset order
        /// still reaches the receiver.
        /// </summary>
        private SortOrder orderField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string Name
        {
            get { return this.nameField; }
            set { this.nameField = value; this.RaisePropertyChanged("Name"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public SortOrder Order
        {
            get { return this.orderField; }
            set { this.orderField = value; this.RaisePropertyChanged("Order"); }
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
    /// Keeps items in insertion order and XmlSerializer writes them in that order, so the order of
    /// entries is carried as built; duplicate names are not rejected here.
    /// </summary>
    public class SortPropertyCollection : System.Collections.ObjectModel.ObservableCollection<SortProperty>
    {
    }
}
