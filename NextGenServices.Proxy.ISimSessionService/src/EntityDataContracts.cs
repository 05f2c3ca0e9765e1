// The proxy's own copies of the service-bus data contracts that the session service's entity
// operations pass (the rest of the generated Reference.cs). Each names the server type's data
// contract; the members are the server fields that the client fills or reads.
namespace NextGenServices.Proxy.ISimSessionService.SimSessionService {
    using System.Runtime.Serialization;

    [DataContract(Name="OperationSummary", Namespace="http://schemas.datacontract.org/2004/07/SimCentral.Server.IConfig.NuGet.ASB.Config.V1.Data")]
    public partial class OperationSummary : System.ComponentModel.INotifyPropertyChanged {
        /// <summary>
        /// Each data member here takes its wire name from the property, including the Field suffix,
        /// so renaming a property changes the element the serializer reads and writes. With no
        /// Order set, members are written in alphabetical order.
        /// </summary>
        [DataMember] public ArchestrAResult operationResultField { get; set; }
        /// <summary>
        /// Arrives as an OperationState member name such as Complete or Failed. A name the enum
        /// does not declare makes deserialization of the whole summary fail.
        /// </summary>
        [DataMember] public OperationState stateField { get; set; }
        [DataMember] public int numberRemainingField { get; set; }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given name on the calling thread. The null-conditional
        /// call makes it a no-op when no handler is attached.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName) {
            this.PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }

    [DataContract(Name="ArchestrAResult", Namespace="http://schemas.datacontract.org/2004/07/SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data")]
    public partial class ArchestrAResult {
        /// <summary>
        /// A member missing from a reply keeps its default. So successField reads false, and the
        /// message and extension arrays read null rather than empty; check them before iterating.
        /// </summary>
        [DataMember] public bool successField { get; set; }
        [DataMember] public int resultCodeField { get; set; }
        /// <summary>
        /// Unlike the signed resultCodeField, this code and statusCodeField are unsigned, so their
        /// range is 0 to 4294967295.
        /// </summary>
        [DataMember] public uint specificErrorCodeField { get; set; }
        [DataMember] public uint statusCodeField { get; set; }
        [DataMember] public string locationField { get; set; }
        [DataMember] public LocalizedText[] successMessagesField { get; set; }
        [DataMember] public LocalizedText[] informationMessagesField { get; set; }
        [DataMember] public LocalizedText[] errorMessagesField { get; set; }
        /// <summary>
        /// Each extension pairs a name with a Value, whose dataTypeField says what its item holds.
        /// </summary>
        [DataMember] public NamedValue[] extensionsField { get; set; }
    }

    [DataContract(Name="LocalizedText", Namespace="http://schemas.datacontract.org/2004/07/SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data")]
    public partial class LocalizedText {
        [DataMember] public string textField { get; set; }
    }

    [DataContract(Name="NamedValue", Namespace="http://schemas.datacontract.org/2004/07/SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data")]
    public partial class NamedValue {
        [DataMember] public string nameField { get; set; }
        [DataMember] public Value valueField { get; set; }
    }

    [DataContract(Name="Value", Namespace="http://schemas.datacontract.org/2004/07/SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data")]
    public partial class Value {
        /// <summary>
        /// Because itemField is declared as object, this tag is what names the kind of value it
        /// carries. For example, TypeString (33) goes with a string.
        /// </summary>
        [DataMember] public ValueDataType dataTypeField { get; set; }
        /// <summary>
        /// Declared as object, so the serializer writes the runtime type next to the value. On
        /// reading, it can rebuild only types it knows.
        /// </summary>
        [DataMember] public object itemField { get; set; }
    }

    [DataContract(Name="EntityHandle", Namespace="http://schemas.datacontract.org/2004/07/SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data")]
    public partial class EntityHandle {
        /// <summary>
        /// The key is a Value, so a handle's key can be of any ValueDataType rather than one fixed
        /// type.
        /// </summary>
        [DataMember] public Value keyField { get; set; }
        [DataMember] public string namePathField { get; set; }
    }

    [DataContract(Name="SourceHandle", Namespace="http://schemas.datacontract.org/2004/07/SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data")]
    public partial class SourceHandle : EntityHandle {
        /// <summary>
        /// Base members are written before derived ones, so a SourceHandle goes out as keyField,
        /// namePathField, then sourceIdField. The ushort limits the id to 0 to 65535.
        /// </summary>
        [DataMember] public ushort sourceIdField { get; set; }
    }

    [DataContract(Name="NamePath", Namespace="http://schemas.datacontract.org/2004/07/SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data")]
    public partial class NamePath { }

    [DataContract(Name="CreateEntityData", Namespace="http://schemas.datacontract.org/2004/07/SimCentral.Server.IConfig.NuGet.ASB.Config.V1.Data")]
    public partial class CreateEntityData {
        [DataMember] public string nameField { get; set; }
        [DataMember] public SourceHandle associateWithField { get; set; }
        [DataMember] public string associationTypeNameField { get; set; }
    }

    [DataContract(Name="DeleteEntityData", Namespace="http://schemas.datacontract.org/2004/07/SimCentral.Server.IConfig.NuGet.ASB.Config.V1.Data")]
    public partial class DeleteEntityData {
        [DataMember] public SourceHandle handleField { get; set; }
        [DataMember] public SourceHandle associateWithField { get; set; }
    }

    [DataContract(Name="RenameEntityData", Namespace="http://schemas.datacontract.org/2004/07/SimCentral.Server.IConfig.NuGet.ASB.Config.V1.Data")]
    public partial class RenameEntityData {
        [DataMember] public SourceHandle handleField { get; set; }
    }

    [DataContract(Name="DuplicateEntityData", Namespace="http://schemas.datacontract.org/2004/07/SimCentral.Server.IConfig.NuGet.ASB.Config.V1.Data")]
    public partial class DuplicateEntityData {
        [DataMember] public SourceHandle originalEntityField { get; set; }
    }

    [DataContract(Name="CreateEntityDetailStatus", Namespace="http://schemas.datacontract.org/2004/07/SimCentral.Server.IConfig.NuGet.ASB.Config.V1.Data")]
    public partial class CreateEntityDetailStatus { }

    [DataContract(Name="DeleteEntityDetailStatus", Namespace="http://schemas.datacontract.org/2004/07/SimCentral.Server.IConfig.NuGet.ASB.Config.V1.Data")]
    public partial class DeleteEntityDetailStatus { }

    [DataContract(Name="RenameEntityDetailStatus", Namespace="http://schemas.datacontract.org/2004/07/SimCentral.Server.IConfig.NuGet.ASB.Config.V1.Data")]
    public partial class RenameEntityDetailStatus { }

    [DataContract(Name="DuplicateEntityDetailStatus", Namespace="http://schemas.datacontract.org/2004/07/SimCentral.Server.IConfig.NuGet.ASB.Config.V1.Data")]
    public partial class DuplicateEntityDetailStatus { }

    [DataContract(Name="EntityList", Namespace="http://schemas.datacontract.org/2004/07/SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data")]
    public partial class EntityList {
        /// <summary>
        /// An empty list element deserializes to a zero-length array, but a missing one leaves
        /// null, so callers see two different empty cases.
        /// </summary>
        [DataMember] public Entity[] entitiesField { get; set; }
    }

    [DataContract(Name="Entity", Namespace="http://schemas.datacontract.org/2004/07/SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data")]
    public partial class Entity {
        /// <summary>
        /// Declared as the base EntityHandle, so code reading it gets sourceIdField only when the
        /// instance here is actually a SourceHandle.
        /// </summary>
        [DataMember] public EntityHandle handleField { get; set; }
        [DataMember] public Property[] propertiesField { get; set; }
    }

    [DataContract(Name="Property", Namespace="http://schemas.datacontract.org/2004/07/SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data")]
    public partial class Property {
        /// <summary>
        /// Same shape as NamedValue but a separate contract in the Entities namespace, so one
        /// cannot be sent where the other is expected.
        /// </summary>
        [DataMember] public string nameField { get; set; }
        [DataMember] public Value valueField { get; set; }
    }

    [DataContract(Name="AssociatedEntity", Namespace="http://schemas.datacontract.org/2004/07/SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data")]
    public partial class AssociatedEntity { }

    [DataContract(Name="EntityElement", Namespace="http://schemas.datacontract.org/2004/07/SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data")]
    public partial class EntityElement { }

    [DataContract(Name="EntityHandleList", Namespace="http://schemas.datacontract.org/2004/07/SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data")]
    public partial class EntityHandleList { }

    [DataContract(Name="EntityPropertyList", Namespace="http://schemas.datacontract.org/2004/07/SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data")]
    public partial class EntityPropertyList { }

    [DataContract(Name="EntityPropertyListElement", Namespace="http://schemas.datacontract.org/2004/07/SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data")]
    public partial class EntityPropertyListElement { }

    [DataContract(Name="EntityPropertyTable", Namespace="http://schemas.datacontract.org/2004/07/SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data")]
    public partial class EntityPropertyTable { }

    [DataContract(Name="EntityPropertyTableColumn", Namespace="http://schemas.datacontract.org/2004/07/SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data")]
    public partial class EntityPropertyTableColumn { }

    [DataContract(Name="EntityPropertyTableRow", Namespace="http://schemas.datacontract.org/2004/07/SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data")]
    public partial class EntityPropertyTableRow { }

    [DataContract(Name="Attribute", Namespace="http://schemas.datacontract.org/2004/07/SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Definitions")]
    public partial class Attribute { }

    /// <summary>
    /// Members without an explicit value count up from zero in order: Pending is 0, Partial 7,
    /// Success 8 and UnhandledException 14. Inserting a member shifts every later number. On the
    /// wire the serializer uses EnumMember names, not numbers.
    /// </summary>
    [DataContract(Name="OperationState", Namespace="http://schemas.datacontract.org/2004/07/SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data")]
    public enum OperationState {
        /// <summary>
        /// The aliases below refer to members by name, so they follow these values if the numbering
        /// changes.
        /// </summary>
        [EnumMember] Pending,
        [EnumMember] OnGoing,
        [EnumMember] Complete,
        [EnumMember] CancelRequested,
        [EnumMember] Cancelled,
        [EnumMember] Unknown,
        [EnumMember] Failed,
        [EnumMember] Partial,
        // The server's other states, which it reports while an operation runs.
        [EnumMember] Success,
        [EnumMember] Ready,
        [EnumMember] Busy,
        [EnumMember] Idle,
        /// <summary>
        /// Completed (12) is a different value from Complete (2). The alias completed below equals
        /// Complete, not this member.
        /// </summary>
        [EnumMember] Completed,
        [EnumMember] ProductionHold,
        [EnumMember] UnhandledException,

        // The client's names for these states.
        Initial = Pending,
        /// <summary>
        /// Aliases carry no EnumMember, so they add no names to the contract. A value set through
        /// one is written under the name of the member it equals; for example, failed goes out as
        /// Failed.
        /// </summary>
        completed = Complete,
        failed = Failed,
        partial = Partial,
        /// <summary>
        /// Equals OnGoing (1), so a switch cannot hold separate cases for both, and ToString may
        /// return either name for that value.
        /// </summary>
        OS_OPERATION_IN_PROGRESS = OnGoing,
    }

    /// <summary>
    /// Numbered implicitly as well: TypeAnyUri is 0 and TypeValueArray is 40, 41 contract members
    /// in all. Because the serializer writes names, only in-process code sees the numbers.
    /// </summary>
    [DataContract(Name="ValueDataType", Namespace="http://schemas.datacontract.org/2004/07/SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data")]
    public enum ValueDataType {
        [EnumMember] TypeAnyUri,
        [EnumMember] TypeBase64Binary,
        [EnumMember] TypeBoolean,
        [EnumMember] TypeByte,
        [EnumMember] TypeChar,
        [EnumMember] TypeDate,
        [EnumMember] TypeDateTime,
        [EnumMember] TypeDecimal,
        [EnumMember] TypeDouble,
        [EnumMember] TypeDuration,
        [EnumMember] TypeEntityHandle,
        [EnumMember] TypeFloat,
        [EnumMember] TypeGDay,
        [EnumMember] TypeGMonth,
        [EnumMember] TypeGMonthDay,
        [EnumMember] TypeGYear,
        [EnumMember] TypeGYearMonth,
        [EnumMember] TypeGuid,
        [EnumMember] TypeHexBinary,
        /// <summary>
        /// TypeInt is 19; VT_I4 and Int32 below both equal it, so any of the three matches the same
        /// value.
        /// </summary>
        [EnumMember] TypeInt,
        [EnumMember] TypeInteger,
        [EnumMember] TypeLanguage,
        [EnumMember] TypeLocalizedText,
        [EnumMember] TypeLong,
        [EnumMember] TypeNamedValue,
        [EnumMember] TypeNegativeInteger,
        [EnumMember] TypeNonNegativeInteger,
        [EnumMember] TypeNonPositiveInteger,
        [EnumMember] TypeNormalizedString,
        [EnumMember] TypePositiveInteger,
        [EnumMember] TypeQName,
        [EnumMember] TypeShort,
        [EnumMember] TypeSourceHandle,
        /// <summary>
        /// TypeString is 33 and has the most aliases below: kDtString, VT_BSTR, DataTypeString,
        /// STRING, UW and String.
        /// </summary>
        [EnumMember] TypeString,
        [EnumMember] TypeTime,
        [EnumMember] TypeToken,
        [EnumMember] TypeUnsignedByte,
        [EnumMember] TypeUnsignedInt,
        /// <summary>
        /// TypeUnsignedLong is 38; kDtUnsignedInt64, UI8 and DERIVED all equal it.
        /// </summary>
        [EnumMember] TypeUnsignedLong,
        [EnumMember] TypeUnsignedShort,
        [EnumMember] TypeValueArray,

        // The client's names for these types.
        VT_I4 = TypeInt,
        /// <summary>
        /// Inside this enum, Int32, String and Guid name enum members, so code here that means the
        /// System types must qualify them.
        /// </summary>
        Int32 = TypeInt,
        /// <summary>
        /// Equals TypeUnsignedInt (37), not TypeInt (19), so it cannot stand in for Int32.
        /// </summary>
        UnsignedInt32 = TypeUnsignedInt,
        kDtUnsignedInt64 = TypeUnsignedLong,
        UI8 = TypeUnsignedLong,
        DERIVED = TypeUnsignedLong,
        kDtString = TypeString,
        VT_BSTR = TypeString,
        DataTypeString = TypeString,
        STRING = TypeString,
        UW = TypeString,
        /// <summary>
        /// Equals TypeDouble (9), the only alias for that type.
        /// </summary>
        DataTypeDouble = TypeDouble,
        /// <summary>
        /// VT_I8 and ID equal TypeLong (23), which is distinct from TypeInteger (20) and from
        /// TypeUnsignedLong (38).
        /// </summary>
        VT_I8 = TypeLong,
        ID = TypeLong,
        /// <summary>
        /// Comparing a ValueDataType with String, STRING or DataTypeString is the same as comparing
        /// it with TypeString, since all are 33.
        /// </summary>
        String = TypeString,
        /// <summary>
        /// Equals TypeGuid (17); as with the other aliases, a value set through it is serialized as
        /// TypeGuid.
        /// </summary>
        Guid = TypeGuid,
    }
}
