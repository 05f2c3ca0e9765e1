/*
 * Defines the XML data of asynchronous entity operations under urn:data.config.asb.iom:1. Request
 * items name the entities to create, duplicate, rename, delete, check out, undo, check in or
 * export, and each kind has its own ObservableCollection. Per-entity detail statuses pair a
 * SourceHandle with an ArchestrAResult and are gathered in the Details collection of a status
 * class derived from OperationSummary, which also carries the overall state, counts, result and
 * units. Every setter stores its value and then raises PropertyChanged with the property name, and
 * every event field is excluded from serialization, so subscribers never travel with the data.
 */
using SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data;
using SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data;

namespace SimCentral.Server.IConfig.NuGet.ASB.Config.V1.Data
{
    /// <summary>
    /// The progress and outcome of an asynchronous IConfig operation.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class OperationSummary : object, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Defaults to OperationState.Unknown, the enum's zero member, so a freshly built summary
        /// reports Unknown until the producer sets a state.
        /// </summary>
        private OperationState stateField;
        /// <summary>
        /// The three counts are independent ints that start at zero. The setters check neither the
        /// sign nor that processed, failed and remaining add up to any total, so whoever fills the
        /// summary must keep them consistent.
        /// </summary>
        private int numberProcessedField;
        private int numberFailedField;
        private int numberRemainingField;
        /// <summary>
        /// The overall result of the operation, null until assigned; derived status classes add
        /// per-entity results in Details.
        /// </summary>
        private ArchestrAResult operationResultField;
        /// <summary>
        /// Stored as given; it is null until set, and its content is not checked.
        /// </summary>
        private string unitsOfMeasureField;

        /// <summary>
        /// Orders 0 to 5 fix the element sequence State, NumberProcessed, NumberFailed,
        /// NumberRemaining, OperationResult, UnitsOfMeasure. XmlSerializer rejects a type in which
        /// only some element members carry an Order, so a property added here needs its own Order.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public OperationState State
        {
            get { return this.stateField; }
            // The value is stored before the event is raised, so a handler that reads State inside
            // the event sees the new value.
            set { this.stateField = value; this.RaisePropertyChanged("State"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int NumberProcessed
        {
            get { return this.numberProcessedField; }
            // Notifies on every assignment, even one that changes nothing: setting NumberProcessed
            // to 5 when it is already 5 still raises PropertyChanged with the name
            // NumberProcessed.
            set { this.numberProcessedField = value; this.RaisePropertyChanged("NumberProcessed"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public int NumberFailed
        {
            get { return this.numberFailedField; }
            set { this.numberFailedField = value; this.RaisePropertyChanged("NumberFailed"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public int NumberRemaining
        {
            get { return this.numberRemainingField; }
            // Not linked to State: setting NumberRemaining to 0 leaves State unchanged, and
            // changing State leaves the counts alone.
            set { this.numberRemainingField = value; this.RaisePropertyChanged("NumberRemaining"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public ArchestrAResult OperationResult
        {
            get { return this.operationResultField; }
            // Keeps the reference as given; later changes inside that ArchestrAResult object do
            // not pass through this setter and raise no event.
            set { this.operationResultField = value; this.RaisePropertyChanged("OperationResult"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string UnitsOfMeasure
        {
            get { return this.unitsOfMeasureField; }
            set { this.unitsOfMeasureField = value; this.RaisePropertyChanged("UnitsOfMeasure"); }
        }

        /// <summary>
        /// NonSerialized on the event's backing field keeps its handlers out of formatter
        /// serialization. A subscriber that is not serializable therefore cannot make serializing
        /// the summary fail, and a copy read back from a stream starts with no handlers.
        /// </summary>
        [field: System.NonSerialized]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Protected so that the derived status classes can report their Details property through
        /// this same event.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName)
        {
            // Reading the delegate into a local once means a handler removed on another thread
            // between the null test and the call cannot lead to invoking null.
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// One entity to create: its type name, the association and the entity it is associated with.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class CreateEntityData : object, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Name, AssociationTypeName and AssociateWith are stored exactly as given; nothing in this
        /// class checks them for null or emptiness.
        /// </summary>
        private string nameField;
        private string associationTypeNameField;
        private SourceHandle associateWithField;
        /// <summary>
        /// OptionalField lets formatter deserialization accept input without this field and leaves
        /// Properties null, so code that reads a CreateEntityData must allow for a null Properties.
        /// </summary>
        [System.Runtime.Serialization.OptionalField] // the session proxy (024) sends no properties
        private PropertyCollection propertiesField;

        /// <summary>
        /// The elements go on the wire as Name, AssociationTypeName, AssociateWith, Properties,
        /// following Orders 0 to 3.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string Name
        {
            get { return this.nameField; }
            set { this.nameField = value; this.RaisePropertyChanged("Name"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string AssociationTypeName
        {
            get { return this.associationTypeNameField; }
            set { this.associationTypeNameField = value; this.RaisePropertyChanged("AssociationTypeName"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public SourceHandle AssociateWith
        {
            get { return this.associateWithField; }
            // Replacing the handle raises PropertyChanged for AssociateWith; changes made inside
            // the current SourceHandle object do not pass through this setter.
            set { this.associateWithField = value; this.RaisePropertyChanged("AssociateWith"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public PropertyCollection Properties
        {
            get { return this.propertiesField; }
            // Assigning a new collection raises PropertyChanged once for Properties; items added
            // to or removed from the collection afterwards do not pass through this setter.
            set { this.propertiesField = value; this.RaisePropertyChanged("Properties"); }
        }

        [field: System.NonSerialized]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Follows the pattern of every class in this file that declares it: the handlers are
        /// invoked with this instance and the property name, and nothing happens when there are
        /// none.
        /// </summary>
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
    /// One entity to duplicate, and the name of the copy.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class DuplicateEntityData : object, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Holds only the handle of the entity to copy, written as the item's single element; it is
        /// null until set.
        /// </summary>
        private SourceHandle originalEntityField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public SourceHandle OriginalEntity
        {
            get { return this.originalEntityField; }
            set { this.originalEntityField = value; this.RaisePropertyChanged("OriginalEntity"); }
        }

        /// <summary>
        /// Excluded from serialization, so an item read back from a serialized stream starts with
        /// no subscribers.
        /// </summary>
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
    /// One entity to rename, and its new name.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class RenameEntityData : object, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Handle of the entity to rename and the item's only element at Order 0; null until set.
        /// </summary>
        private SourceHandle handleField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public SourceHandle Handle
        {
            get { return this.handleField; }
            set { this.handleField = value; this.RaisePropertyChanged("Handle"); }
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
    /// One entity to delete.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class DeleteEntityData : object, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Two handles are written in this order, the entity and the one it is associated with.
        /// Either may be null, in which case XmlSerializer leaves its element out.
        /// </summary>
        private SourceHandle handleField;
        private SourceHandle associateWithField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public SourceHandle Handle
        {
            get { return this.handleField; }
            set { this.handleField = value; this.RaisePropertyChanged("Handle"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public SourceHandle AssociateWith
        {
            // Setting AssociateWith raises PropertyChanged under that name only and leaves Handle
            // untouched.
            get { return this.associateWithField; }
            set { this.associateWithField = value; this.RaisePropertyChanged("AssociateWith"); }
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
    /// One entity to check out.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class CheckOutEntityData : object, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Handle of the entity to check out; null until set.
        /// </summary>
        private SourceHandle handleField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public SourceHandle Handle
        {
            get { return this.handleField; }
            set { this.handleField = value; this.RaisePropertyChanged("Handle"); }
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
    /// One entity whose check-out is undone.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class UndoCheckOutEntityData : object, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Has the same shape as CheckOutEntityData, a single Handle, but is a distinct type, so
        /// the two kinds of item cannot be mixed in one typed collection.
        /// </summary>
        private SourceHandle handleField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public SourceHandle Handle
        {
            get { return this.handleField; }
            set { this.handleField = value; this.RaisePropertyChanged("Handle"); }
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
    /// One entity to check in, with a comment.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class CheckInEntityData : object, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Holds only the entity's handle, which is null until set.
        /// </summary>
        private SourceHandle handleField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public SourceHandle Handle
        {
            get { return this.handleField; }
            set { this.handleField = value; this.RaisePropertyChanged("Handle"); }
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
    /// One entity to export.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class ExportEntityData : object, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Handle of the entity to export, written as the item's one element under
        /// urn:data.config.asb.iom:1.
        /// </summary>
        private SourceHandle handleField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public SourceHandle Handle
        {
            get { return this.handleField; }
            set { this.handleField = value; this.RaisePropertyChanged("Handle"); }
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
    /// ObservableCollection raises CollectionChanged on each Add, Insert, Remove, replacement or
    /// Clear, accepts duplicate and null items, and is filled item by item when XmlSerializer reads
    /// a list.
    /// </summary>
    public class CreateEntityDataCollection : System.Collections.ObjectModel.ObservableCollection<CreateEntityData>
    {
    }

    /// <summary>
    /// A typed list of duplicate requests; the type parameter keeps other kinds of item out at
    /// compile time.
    /// </summary>
    public class DuplicateEntityDataCollection : System.Collections.ObjectModel.ObservableCollection<DuplicateEntityData>
    {
    }

    /// <summary>
    /// Behaves the same way for rename items; an empty collection is valid and names no entities.
    /// </summary>
    public class RenameEntityDataCollection : System.Collections.ObjectModel.ObservableCollection<RenameEntityData>
    {
    }

    /// <summary>
    /// Check-out items; a handle added twice stays twice, because nothing here removes duplicates.
    /// </summary>
    public class CheckOutEntityDataCollection : System.Collections.ObjectModel.ObservableCollection<CheckOutEntityData>
    {
    }

    /// <summary>
    /// Undo check-out items, kept apart from check-out items by type.
    /// </summary>
    public class UndoCheckOutEntityDataCollection : System.Collections.ObjectModel.ObservableCollection<UndoCheckOutEntityData>
    {
    }

    /// <summary>
    /// Check-in items; replacing an element by index raises a Replace change notification.
    /// </summary>
    public class CheckInEntityDataCollection : System.Collections.ObjectModel.ObservableCollection<CheckInEntityData>
    {
    }

    /// <summary>
    /// Delete items; Clear raises a single Reset notification rather than one removal per item.
    /// </summary>
    public class DeleteEntityDataCollection : System.Collections.ObjectModel.ObservableCollection<DeleteEntityData>
    {
    }

    /// <summary>
    /// Export items, observable like the other request lists.
    /// </summary>
    public class ExportEntityDataCollection : System.Collections.ObjectModel.ObservableCollection<ExportEntityData>
    {
    }

    /// <summary>
    /// The outcome of the operation for one entity.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class CreateEntityDetailStatus : object, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Pairs the entity's handle with that entity's own ArchestrAResult, so one entity in a
        /// request can carry a failure while others carry success.
        /// </summary>
        private SourceHandle handleField;
        private ArchestrAResult resultField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public SourceHandle Handle
        {
            get { return this.handleField; }
            set { this.handleField = value; this.RaisePropertyChanged("Handle"); }
        }

        /// <summary>
        /// Result is written after Handle because of Orders 0 and 1, and it is null until assigned.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ArchestrAResult Result
        {
            get { return this.resultField; }
            set { this.resultField = value; this.RaisePropertyChanged("Result"); }
        }

        [field: System.NonSerialized]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Handlers receive this detail as sender, so a listener watching many details can tell
        /// which one changed.
        /// </summary>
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
    /// Nothing here enforces one entry per entity: two details with the same Handle are both kept.
    /// </summary>
    public class CreateEntityDetailStatusCollection : System.Collections.ObjectModel.ObservableCollection<CreateEntityDetailStatus>
    {
    }

    /// <summary>
    /// The status of the operation with the outcome for each entity.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class CreateEntityStatus : OperationSummary
    {
        /// <summary>
        /// Inherits state, counts, overall result and units from OperationSummary. XmlSerializer
        /// writes those inherited elements first and Details after them.
        /// </summary>
        private CreateEntityDetailStatusCollection detailsField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public CreateEntityDetailStatusCollection Details
        {
            get { return this.detailsField; }
            // Uses the base class's protected RaisePropertyChanged, so a listener on
            // PropertyChanged sees Details alongside the inherited property names.
            set { this.detailsField = value; this.RaisePropertyChanged("Details"); }
        }
    }

    /// <summary>
    /// The outcome of the operation for one entity.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class DuplicateEntityDetailStatus : object, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Handle and Result both start null, and the setters accept null.
        /// </summary>
        private SourceHandle handleField;
        private ArchestrAResult resultField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public SourceHandle Handle
        {
            get { return this.handleField; }
            set { this.handleField = value; this.RaisePropertyChanged("Handle"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ArchestrAResult Result
        {
            get { return this.resultField; }
            // Stored before notifying, so a handler that reads Result sees the new value.
            set { this.resultField = value; this.RaisePropertyChanged("Result"); }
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
    /// Details for duplicate requests; adding an item raises CollectionChanged on this collection,
    /// not PropertyChanged on the owning status.
    /// </summary>
    public class DuplicateEntityDetailStatusCollection : System.Collections.ObjectModel.ObservableCollection<DuplicateEntityDetailStatus>
    {
    }

    /// <summary>
    /// The status of the operation with the outcome for each entity.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class DuplicateEntityStatus : OperationSummary
    {
        /// <summary>
        /// Starts null: the status does not create an empty collection, so readers must test for
        /// null before enumerating Details.
        /// </summary>
        private DuplicateEntityDetailStatusCollection detailsField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public DuplicateEntityDetailStatusCollection Details
        {
            get { return this.detailsField; }
            // Only replacing the whole collection raises PropertyChanged for Details.
            set { this.detailsField = value; this.RaisePropertyChanged("Details"); }
        }
    }

    /// <summary>
    /// The outcome of the operation for one entity.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class RenameEntityDetailStatus : object, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// One rename detail: the handle and its result, each null until set.
        /// </summary>
        private SourceHandle handleField;
        private ArchestrAResult resultField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public SourceHandle Handle
        {
            get { return this.handleField; }
            set { this.handleField = value; this.RaisePropertyChanged("Handle"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ArchestrAResult Result
        {
            get { return this.resultField; }
            set { this.resultField = value; this.RaisePropertyChanged("Result"); }
        }

        [field: System.NonSerialized]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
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
    /// Rename details; the order of the items is whatever order they were added in.
    /// </summary>
    public class RenameEntityDetailStatusCollection : System.Collections.ObjectModel.ObservableCollection<RenameEntityDetailStatus>
    {
    }

    /// <summary>
    /// The status of the operation with the outcome for each entity.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class RenameEntityStatus : OperationSummary
    {
        /// <summary>
        /// Null until assigned; an empty collection and a null one are distinct, and XmlSerializer
        /// writes no Details element for null.
        /// </summary>
        private RenameEntityDetailStatusCollection detailsField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public RenameEntityDetailStatusCollection Details
        {
            get { return this.detailsField; }
            set { this.detailsField = value; this.RaisePropertyChanged("Details"); }
        }
    }

    /// <summary>
    /// The outcome of the operation for one entity.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class CheckOutEntityDetailStatus : object, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// One check-out detail, with handle and result written in Orders 0 and 1.
        /// </summary>
        private SourceHandle handleField;
        private ArchestrAResult resultField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public SourceHandle Handle
        {
            get { return this.handleField; }
            set { this.handleField = value; this.RaisePropertyChanged("Handle"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ArchestrAResult Result
        {
            get { return this.resultField; }
            // Setting the same result again still raises PropertyChanged for Result.
            set { this.resultField = value; this.RaisePropertyChanged("Result"); }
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
    /// Check-out details, kept in the order they are added.
    /// </summary>
    public class CheckOutEntityDetailStatusCollection : System.Collections.ObjectModel.ObservableCollection<CheckOutEntityDetailStatus>
    {
    }

    /// <summary>
    /// The status of the operation with the outcome for each entity.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class CheckOutEntityStatus : OperationSummary
    {
        /// <summary>
        /// Null until assigned, so a reader must check before enumerating.
        /// </summary>
        private CheckOutEntityDetailStatusCollection detailsField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public CheckOutEntityDetailStatusCollection Details
        {
            get { return this.detailsField; }
            // The event name passed, Details, must match the property name for bindings to
            // refresh.
            set { this.detailsField = value; this.RaisePropertyChanged("Details"); }
        }
    }

    /// <summary>
    /// The outcome of the operation for one entity.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class UndoCheckOutEntityDetailStatus : object, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// One undo check-out detail; its handle and result are independent and either may be null.
        /// </summary>
        private SourceHandle handleField;
        private ArchestrAResult resultField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public SourceHandle Handle
        {
            get { return this.handleField; }
            set { this.handleField = value; this.RaisePropertyChanged("Handle"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ArchestrAResult Result
        {
            get { return this.resultField; }
            set { this.resultField = value; this.RaisePropertyChanged("Result"); }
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
    /// Undo check-out details; duplicate and null items are accepted.
    /// </summary>
    public class UndoCheckOutEntityDetailStatusCollection : System.Collections.ObjectModel.ObservableCollection<UndoCheckOutEntityDetailStatus>
    {
    }

    /// <summary>
    /// The status of the operation with the outcome for each entity.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class UndoCheckOutEntityStatus : OperationSummary
    {
        /// <summary>
        /// Null until assigned; the counts and State inherited from OperationSummary are not
        /// derived from this collection.
        /// </summary>
        private UndoCheckOutEntityDetailStatusCollection detailsField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public UndoCheckOutEntityDetailStatusCollection Details
        {
            get { return this.detailsField; }
            set { this.detailsField = value; this.RaisePropertyChanged("Details"); }
        }
    }

    /// <summary>
    /// The outcome of the operation for one entity.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class CheckInEntityDetailStatus : object, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// One check-in detail: the handle with its own result.
        /// </summary>
        private SourceHandle handleField;
        private ArchestrAResult resultField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public SourceHandle Handle
        {
            get { return this.handleField; }
            set { this.handleField = value; this.RaisePropertyChanged("Handle"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ArchestrAResult Result
        {
            get { return this.resultField; }
            // Keeps the ArchestrAResult by reference without copying it.
            set { this.resultField = value; this.RaisePropertyChanged("Result"); }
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
    /// Check-in details; Clear raises one Reset notification.
    /// </summary>
    public class CheckInEntityDetailStatusCollection : System.Collections.ObjectModel.ObservableCollection<CheckInEntityDetailStatus>
    {
    }

    /// <summary>
    /// The status of the operation with the outcome for each entity.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class CheckInEntityStatus : OperationSummary
    {
        /// <summary>
        /// Null until set; nothing keeps the number of items equal to NumberProcessed or any other
        /// count.
        /// </summary>
        private CheckInEntityDetailStatusCollection detailsField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public CheckInEntityDetailStatusCollection Details
        {
            get { return this.detailsField; }
            set { this.detailsField = value; this.RaisePropertyChanged("Details"); }
        }
    }

    /// <summary>
    /// The outcome of the operation for one entity.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class DeleteEntityDetailStatus : object, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// One delete detail: the handle and its result, written in that order.
        /// </summary>
        private SourceHandle handleField;
        private ArchestrAResult resultField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public SourceHandle Handle
        {
            get { return this.handleField; }
            set { this.handleField = value; this.RaisePropertyChanged("Handle"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ArchestrAResult Result
        {
            get { return this.resultField; }
            // Stores and then notifies with the name Result.
            set { this.resultField = value; this.RaisePropertyChanged("Result"); }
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
    /// Delete details, kept in the order they are added.
    /// </summary>
    public class DeleteEntityDetailStatusCollection : System.Collections.ObjectModel.ObservableCollection<DeleteEntityDetailStatus>
    {
    }

    /// <summary>
    /// The status of the operation with the outcome for each entity.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class DeleteEntityStatus : OperationSummary
    {
        /// <summary>
        /// Null until assigned, so readers test for null before enumerating.
        /// </summary>
        private DeleteEntityDetailStatusCollection detailsField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public DeleteEntityDetailStatusCollection Details
        {
            get { return this.detailsField; }
            set { this.detailsField = value; this.RaisePropertyChanged("Details"); }
        }
    }

    /// <summary>
    /// The outcome of the operation for one entity.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class ImportEntityDetailStatus : object, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// One import detail: the entity's handle and its result, each null until set.
        /// </summary>
        private SourceHandle handleField;
        private ArchestrAResult resultField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public SourceHandle Handle
        {
            get { return this.handleField; }
            set { this.handleField = value; this.RaisePropertyChanged("Handle"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ArchestrAResult Result
        {
            get { return this.resultField; }
            // The event is raised after the field is assigned, even when the value is unchanged.
            set { this.resultField = value; this.RaisePropertyChanged("Result"); }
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
    /// Import details; duplicates of the same handle are all kept.
    /// </summary>
    public class ImportEntityDetailStatusCollection : System.Collections.ObjectModel.ObservableCollection<ImportEntityDetailStatus>
    {
    }

    /// <summary>
    /// The status of the operation with the outcome for each entity.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class ImportEntityStatus : OperationSummary
    {
        /// <summary>
        /// Null until assigned; replacing it raises PropertyChanged for Details through the base
        /// class.
        /// </summary>
        private ImportEntityDetailStatusCollection detailsField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ImportEntityDetailStatusCollection Details
        {
            get { return this.detailsField; }
            set { this.detailsField = value; this.RaisePropertyChanged("Details"); }
        }
    }

    /// <summary>
    /// The outcome of the operation for one entity.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class ExportEntityDetailStatus : object, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// One export detail, with handle and result in Orders 0 and 1.
        /// </summary>
        private SourceHandle handleField;
        private ArchestrAResult resultField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public SourceHandle Handle
        {
            get { return this.handleField; }
            set { this.handleField = value; this.RaisePropertyChanged("Handle"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ArchestrAResult Result
        {
            get { return this.resultField; }
            // Stored by reference and then announced under the name Result.
            set { this.resultField = value; this.RaisePropertyChanged("Result"); }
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
    /// Export details; adding or removing items raises CollectionChanged on this collection only.
    /// </summary>
    public class ExportEntityDetailStatusCollection : System.Collections.ObjectModel.ObservableCollection<ExportEntityDetailStatus>
    {
    }

    /// <summary>
    /// The status of the operation with the outcome for each entity.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class ExportEntityStatus : OperationSummary
    {
        /// <summary>
        /// Null until set; an export status with a null Details still carries the inherited state
        /// and counts.
        /// </summary>
        private ExportEntityDetailStatusCollection detailsField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ExportEntityDetailStatusCollection Details
        {
            get { return this.detailsField; }
            // Raises PropertyChanged for Details through the protected OperationSummary method
            // after the field is replaced.
            set { this.detailsField = value; this.RaisePropertyChanged("Details"); }
        }
    }
}
