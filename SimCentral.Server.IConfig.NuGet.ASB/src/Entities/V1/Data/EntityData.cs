/*
 * Defines the XML-serialized data shapes for entities. A SourceHandle locates an entity, a
 * Property pairs a name with a Value, an Entity joins a handle to its properties, and an
 * EntityList wraps a collection of entities. Each class keeps its data in private fields behind
 * properties whose setters raise PropertyChanged. Each collection type derives from
 * ObservableCollection, so adding or removing items raises CollectionChanged. EntityDataFormat
 * selects between an entity-list form and a JSON form.
 */
using System;
using SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data;

namespace SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data
{
    /// <summary>
    /// Identifies an entity: the source that holds it, its key there and its name path.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.entities.asb.iom:1")]
    public partial class SourceHandle : object, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Private backing fields hold the state. Binary serialization through the Serializable
        /// attribute copies these fields, while XmlSerializer goes through the public properties.
        /// </summary>
        private Value keyField;
        private ushort sourceIdField;
        private string namePathField;

        /// <summary>
        /// XmlSerializer writes elements in Order sequence. Once one member of a class has an
        /// Order, every other public serialized member of that class needs one too, or
        /// serialization fails.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public Value Key
        {
            get { return this.keyField; }
            // The setter raises PropertyChanged on every assignment, including one that stores the
            // same value again, because no equality check is made first.
            set { this.keyField = value; this.RaisePropertyChanged("Key"); }
        }

        /// <summary>
        /// A ushort source id is limited to 0 through 65535.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ushort SourceId
        {
            get { return this.sourceIdField; }
            set { this.sourceIdField = value; this.RaisePropertyChanged("SourceId"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string NamePath
        {
            get { return this.namePathField; }
            set { this.namePathField = value; this.RaisePropertyChanged("NamePath"); }
        }

        /// <summary>
        /// The field: target marks the compiler-generated delegate field NonSerialized, so binary
        /// serialization does not try to carry the event's subscribers along with the data.
        /// </summary>
        [field: System.NonSerialized]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            // The handler is copied to a local first, so a subscriber that unsubscribes between
            // the null check and the call cannot cause a null invocation.
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// Empty subclass that gives ObservableCollection of SourceHandle a named type. Messages and
    /// entities refer to it by that name.
    /// </summary>
    public class SourceHandleCollection : System.Collections.ObjectModel.ObservableCollection<SourceHandle>
    {
    }

    /// <summary>
    /// A named property value of an entity.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.entities.asb.iom:1")]
    public partial class Property : object, System.ComponentModel.INotifyPropertyChanged
    {
        private string nameField;
        private Value valueField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string Name
        {
            get { return this.nameField; }
            set { this.nameField = value; this.RaisePropertyChanged("Name"); }
        }

        /// <summary>
        /// The property shares its name with its type, Value. Inside this class the name Value
        /// refers to the property wherever a member is expected.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public Value Value
        {
            get { return this.valueField; }
            set { this.valueField = value; this.RaisePropertyChanged("Value"); }
        }

        [field: System.NonSerialized]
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

    public class PropertyCollection : System.Collections.ObjectModel.ObservableCollection<Property>
    {
    }

    /// <summary>
    /// An entity with its properties.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.entities.asb.iom:1")]
    public partial class Entity : object, System.ComponentModel.INotifyPropertyChanged
    {
        private SourceHandle handleField;
        private PropertyCollection propertiesField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public SourceHandle Handle
        {
            get { return this.handleField; }
            set { this.handleField = value; this.RaisePropertyChanged("Handle"); }
        }

        /// <summary>
        /// Only replacing the whole collection raises Entity's PropertyChanged for Properties.
        /// Adding or removing a single Property raises CollectionChanged on the collection instead.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public PropertyCollection Properties
        {
            get { return this.propertiesField; }
            set { this.propertiesField = value; this.RaisePropertyChanged("Properties"); }
        }

        [field: System.NonSerialized]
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
    /// Empty ObservableCollection subclass of Entity that EntityList uses for its Entities
    /// property.
    /// </summary>
    public class EntityCollection : System.Collections.ObjectModel.ObservableCollection<Entity>
    {
    }

    /// <summary>
    /// A list of entities.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.entities.asb.iom:1")]
    public partial class EntityList : object, System.ComponentModel.INotifyPropertyChanged
    {
        private EntityCollection entitiesField;

        /// <summary>
        /// This property is a list's only serialized member, so its Order of 0 is the only element
        /// position in the list.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public EntityCollection Entities
        {
            get { return this.entitiesField; }
            set { this.entitiesField = value; this.RaisePropertyChanged("Entities"); }
        }

        [field: System.NonSerialized]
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
    /// The form in which entity data is exchanged.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.entities.asb.iom:1")]
    public enum EntityDataFormat
    {
        /// <summary>
        /// The members take the values 0 and 1 in declaration order, and XmlSerializer writes the
        /// member names. Renaming a member changes the serialized text, and reordering the members
        /// changes the numbers.
        /// </summary>
        EntityList,
        Json
    }

    /// <summary>
    /// Named ObservableCollection of EntityData that SetEntityDataRequest uses to send several
    /// entities' data in one message.
    /// </summary>
    public class EntityDataCollection : System.Collections.ObjectModel.ObservableCollection<EntityData>
    {
    }
}
