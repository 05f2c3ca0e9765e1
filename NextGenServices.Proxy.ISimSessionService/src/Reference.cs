/*
 * Defines two data contracts for SimSessionService messages, both deriving from OperationSummary
 * and calling its RaisePropertyChanged from their setters. DuplicateEntityStatus carries an array
 * of per-item DuplicateEntityDetailStatus values. EntityData carries a format marker, one payload
 * slot typed object and four typed payload slots. Every property has the same shape: a private
 * backing field, a getter that returns it, and a setter that stores a new value and calls
 * RaisePropertyChanged only when the value differs from the one held. The DataContract and
 * DataMember attributes fix the element names and namespaces that DataContractSerializer writes,
 * so renaming a property or editing a namespace string changes the message, and the other side
 * must use the same names to read it.
 */
namespace NextGenServices.Proxy.ISimSessionService.SimSessionService {
    [System.Runtime.Serialization.DataContractAttribute(Name="DuplicateEntityStatus", Namespace="http://schemas.datacontract.org/2004/07/SimCentral.Server.IConfig.NuGet.ASB.Config.V" +
        "1.Data")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public partial class DuplicateEntityStatus : NextGenServices.Proxy.ISimSessionService.SimSessionService.OperationSummary {
        
        /// <summary>
        /// Backing store for detailsField, the only member DuplicateEntityStatus adds to
        /// OperationSummary. It keeps the array reference the caller assigned, not a copy, so later
        /// edits to that array's elements show through the property without any call to
        /// RaisePropertyChanged.
        /// </summary>
        private NextGenServices.Proxy.ISimSessionService.SimSessionService.DuplicateEntityDetailStatus[] detailsFieldField;
        
        /// <summary>
        /// IsRequired=true makes DataContractSerializer reject an incoming message that has no
        /// detailsField element. A null array is still written as an explicit nil element, so null
        /// passes this check. The element name on the wire is the property name itself, so renaming
        /// the property changes the message format.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public NextGenServices.Proxy.ISimSessionService.SimSessionService.DuplicateEntityDetailStatus[] detailsField {
            get {
                // Returns the stored reference directly. A caller that changes elements of the
                // returned array changes the array this object holds.
                return this.detailsFieldField;
            }
            set {
                // Compares by reference, not by contents. Assigning the array already held, or
                // null while the field is already null, returns without a notification. Assigning
                // a different array with identical elements counts as a change.
                if ((object.ReferenceEquals(this.detailsFieldField, value) != true)) {
                    // The field is updated before the notification, so anything that
                    // RaisePropertyChanged triggers and that reads detailsField sees the new
                    // array.
                    this.detailsFieldField = value;
                    // The string must match the property name exactly, because it is the only
                    // thing that says which property changed. A typo here compiles but reports a
                    // property that does not exist.
                    this.RaisePropertyChanged("detailsField");
                }
            }
        }
    }
    // The KnownType list above names the concrete types DataContractSerializer may meet while
    // reading or writing this contract, including arrays, dictionaries, streams and nested status
    // types declared elsewhere. itemField is typed object, so a value assigned to it must be of a
    // listed type, or made known some other way. Otherwise serialization fails with a
    // SerializationException. A new payload type therefore needs its own KnownType entry here,
    // plus a separate entry for its array form if arrays of it are sent.
    [System.Runtime.Serialization.DataContractAttribute(Name="EntityData", Namespace="http://schemas.datacontract.org/2004/07/SimCentral.Server.IConfig.NuGet.ASB.Entitie" +
        "s.V1.Data")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.Messages.UnitOfWorkMsg))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.Messages.ItemMsg[]))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.Messages.ItemMsg))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, bool>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, double>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, int>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, string>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(long[]))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(string[]))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(int[]))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<int, NextGenServices.Contract.ISimSessionService.Messages.UnitOfWorkWithStatusMessage>))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.Messages.CommandFault))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.Messages.CommandFault[]))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.Messages.SimulationMsg))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.Messages.SlateMsg[]))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.Messages.SlateMsg))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.Messages.FlowsheetMsg))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.Messages.SimulationMode))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.Messages.SolveSufficiencyEnabled))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.Messages.UnitOfWorkWithStatusMessage))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.FetchUnitOfWorkRequest))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.FetchUnitOfWorkHandle[]))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.FetchUnitOfWorkHandle))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.Messages.ImportSimulationMsg))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.Messages.ImportSimulationMsg.ImpStatus))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.Messages.ImportLibraryMsg))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.Messages.ImportLibraryMsg.ImpStatus))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.Messages.ExportLibraryMsg))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.Messages.ExportLibraryMsg.CmdStatus))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.IO.MemoryStream))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.IO.Stream))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.MarshalByRefObject))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.MulticastDelegate))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.Delegate))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.Messages.StatusMsg))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.Messages.StatusMsg.State))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.Messages.CopySimulationMsg))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.Messages.CopySimulationMsg.SimStatus))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.Messages.ExportSimulationMsg))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.Messages.ExportSimulationMsg.CmdStatus))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.Messages.MoveSimulationMsg))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.Messages.MoveSimulationMsg.CmdStatus))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.Messages.MoveSimulationMsg.SimStatus))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.Messages.ServerInfoMsg))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.Messages.ThermoInfoMsg))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.Messages.GroupCommandFault))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.Messages.AvailableVariableTypesMsg))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.Messages.VariableTypeMsg[]))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.Messages.VariableTypeMsg))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.Messages.ConversionFactor[]))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.Messages.ConversionFactor))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.Messages.AvailableSlatesMsg))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.Messages.AvailableRolesMsg))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.Messages.RoleMsg[]))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.Messages.RoleMsg))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.Messages.CopyRecordsMsg))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.Messages.LoadHelpMsg))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.Messages.LoadHelpMsg.CmdStatus))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.Messages.SaveHelpMsg))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.Messages.SaveHelpMsg.CmdStatus))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.Messages.HelpType))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.CreateEntityData[]))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.CreateEntityData))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.DeleteEntityData[]))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.DeleteEntityData))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.RenameEntityData[]))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.RenameEntityData))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.DuplicateEntityData[]))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.DuplicateEntityData))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.CreateEntityStatus))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.CreateEntityDetailStatus[]))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.CreateEntityDetailStatus))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.DeleteEntityStatus))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.DeleteEntityDetailStatus[]))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.DeleteEntityDetailStatus))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.RenameEntityStatus))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.RenameEntityDetailStatus[]))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.RenameEntityDetailStatus))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.DuplicateEntityStatus))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.DuplicateEntityDetailStatus[]))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.DuplicateEntityDetailStatus))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(System.ComponentModel.PropertyChangedEventHandler))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.SourceHandle))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.EntityHandle))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.Value))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.ValueDataType))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.ArchestrAResult))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.LocalizedText[]))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.LocalizedText))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.NamedValue[]))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.NamedValue))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.SourceHandle[]))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.OperationSummary))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.OperationState))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.Value[]))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.EntityDataFormat))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.EntityList))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.Entity[]))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.Entity))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.AssociatedEntity[]))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.AssociatedEntity))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.Attribute[]))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.Attribute))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.Property[]))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.Property))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.EntityElement[]))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.EntityElement))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.NamePath[]))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.NamePath))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.EntityHandleList))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.EntityPropertyList))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.EntityPropertyListElement[]))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.EntityPropertyListElement))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.EntityPropertyTable))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.EntityPropertyTableColumn[]))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.EntityPropertyTableColumn))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.EntityPropertyTableRow[]))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.EntityPropertyTableRow))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Proxy.ISimSessionService.SimSessionService.EntityData[]))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.Messages.ExportSimObjectMsg))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.Messages.ExportSimObjectMsg.CmdStatus))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.Messages.ImportSimObjectMsg))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(NextGenServices.Contract.ISimSessionService.Messages.ImportSimObjectMsg.CmdStatus))]
    public partial class EntityData : NextGenServices.Proxy.ISimSessionService.SimSessionService.OperationSummary {
        
        // Backing store for dataFormatField. Unlike the other members of EntityData, its setter
        // compares by Equals rather than by reference.
        private NextGenServices.Proxy.ISimSessionService.SimSessionService.EntityDataFormat dataFormatFieldField;
        
        // Backing store for the untyped payload. Because the declared type is object, the
        // serializer writes the runtime type of the value next to it, and the reader uses that
        // type name to rebuild the same concrete type.
        private object itemFieldField;
        
        // Backing store for the EntityList payload slot. It holds the assigned reference, not a
        // copy.
        private NextGenServices.Proxy.ISimSessionService.SimSessionService.EntityList itemFieldEntityListField;
        
        // Backing store for the EntityHandleList payload slot. Like the other slots, it is stored
        // and serialized independently of the rest.
        private NextGenServices.Proxy.ISimSessionService.SimSessionService.EntityHandleList itemFieldHandleListField;
        
        // Backing store for the EntityPropertyList payload slot. It is set only through
        // itemFieldPropertyList.
        private NextGenServices.Proxy.ISimSessionService.SimSessionService.EntityPropertyList itemFieldPropertyListField;
        
        // Backing store for the EntityPropertyTable payload slot, the last of the four typed
        // slots.
        private NextGenServices.Proxy.ISimSessionService.SimSessionService.EntityPropertyTable itemFieldPropertyTableField;
        
        // Because IsRequired is true, a message without a dataFormatField element fails
        // deserialization instead of leaving the field at its default.
        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public NextGenServices.Proxy.ISimSessionService.SimSessionService.EntityDataFormat dataFormatField {
            get {
                // Returns the stored format value as it is.
                return this.dataFormatFieldField;
            }
            set {
                // Equals decides whether anything changed. With format A held, assigning A again
                // raises nothing. Switching from A to B stores B and raises one notification.
                if ((this.dataFormatFieldField.Equals(value) != true)) {
                    // The store happens only inside the inequality branch, so an equal assignment
                    // leaves the field untouched.
                    this.dataFormatFieldField = value;
                    // Reports the change under the property's own name, dataFormatField, not the
                    // backing field's name.
                    this.RaisePropertyChanged("dataFormatField");
                }
            }
        }
        
        // Required on the wire like every member here. A null payload is emitted as a nil element
        // and satisfies the rule. Any non-null value must be of a type the serializer knows.
        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public object itemField {
            get {
                // Returns the stored object without conversion. Callers cast it to the concrete
                // type they expect.
                return this.itemFieldField;
            }
            set {
                // Reference comparison has one effect with value types. Each assignment of a value
                // type such as an int boxes it anew, so setting itemField to 5 twice in a row
                // produces two different boxes. ReferenceEquals is then false and the notification
                // fires both times.
                if ((object.ReferenceEquals(this.itemFieldField, value) != true)) {
                    // Stores the assigned reference itself. For a boxed value, that is the box
                    // created at the assignment.
                    this.itemFieldField = value;
                    // The event name matches the property, itemField. Listeners that filter by
                    // name depend on this exact string.
                    this.RaisePropertyChanged("itemField");
                }
            }
        }
        
        // A required member, separate from itemField. A message must carry an itemFieldEntityList
        // element, nil or not, or deserialization fails.
        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public NextGenServices.Proxy.ISimSessionService.SimSessionService.EntityList itemFieldEntityList {
            get {
                // Returns the held EntityList reference, so changes made through it alter this
                // object's state without a notification.
                return this.itemFieldEntityListField;
            }
            set {
                // Notifies only when a different EntityList instance is assigned. Changing entries
                // inside the list already held raises nothing.
                if ((object.ReferenceEquals(this.itemFieldEntityListField, value) != true)) {
                    this.itemFieldEntityListField = value;
                    // The name matches the property, itemFieldEntityList, so listeners see the
                    // public member name.
                    this.RaisePropertyChanged("itemFieldEntityList");
                }
            }
        }
        
        // Required on the wire like the other typed slots. Its element name is
        // itemFieldHandleList.
        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public NextGenServices.Proxy.ISimSessionService.SimSessionService.EntityHandleList itemFieldHandleList {
            get {
                // Returns the held EntityHandleList reference unchanged.
                return this.itemFieldHandleListField;
            }
            set {
                // Reference check. Assigning the same EntityHandleList instance again raises
                // nothing, and assigning null over null raises nothing.
                if ((object.ReferenceEquals(this.itemFieldHandleListField, value) != true)) {
                    this.itemFieldHandleListField = value;
                    // Called only after the new reference is stored, so a listener that reads
                    // itemFieldHandleList sees the new value.
                    this.RaisePropertyChanged("itemFieldHandleList");
                }
            }
        }
        
        // Required member. A message missing the itemFieldPropertyList element is rejected even
        // when the other slots are present.
        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public NextGenServices.Proxy.ISimSessionService.SimSessionService.EntityPropertyList itemFieldPropertyList {
            get {
                // Returns the held EntityPropertyList reference.
                return this.itemFieldPropertyListField;
            }
            set {
                // A new EntityPropertyList instance with the same contents still counts as a
                // change, because only identity is compared.
                if ((object.ReferenceEquals(this.itemFieldPropertyListField, value) != true)) {
                    this.itemFieldPropertyListField = value;
                    // The string matches the property name, itemFieldPropertyList. A rename must
                    // update both together.
                    this.RaisePropertyChanged("itemFieldPropertyList");
                }
            }
        }
        
        // Required member, last in the type. Its element name on the wire is
        // itemFieldPropertyTable.
        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public NextGenServices.Proxy.ISimSessionService.SimSessionService.EntityPropertyTable itemFieldPropertyTable {
            get {
                // Returns the held EntityPropertyTable reference. Rows and columns changed through
                // it are not reported.
                return this.itemFieldPropertyTableField;
            }
            set {
                // Reference comparison, as in the other typed slots. Replacing the table with a
                // different instance notifies, while editing the held table does not.
                if ((object.ReferenceEquals(this.itemFieldPropertyTableField, value) != true)) {
                    this.itemFieldPropertyTableField = value;
                    // Final notification in the type. The name given must stay
                    // itemFieldPropertyTable for listeners to match it.
                    this.RaisePropertyChanged("itemFieldPropertyTable");
                }
            }
        }
    }
}
