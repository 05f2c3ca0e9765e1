/*
 * Holds two strings, a name and a model type name, behind the full library model interface and the
 * IModelType view. The constructor stores both. Name feeds OriginalSubmodelLastName, and ModelType
 * feeds ModelTypePrimaryKey, which builds a new key on each read. The only other state is the two
 * propagation flags and IsFlowsheetModelType, which callers set and read freely. No call order is
 * needed among the working members, but a caller must keep to them, since nearly every other
 * member throws NotImplementedException as soon as it is reached, before it looks at any argument.
 */
using System;

namespace SimCentral.Server.LibraryManagement.Engineering.Models
{
    using Shared = SimCentral.Server.Shared;

    /// <summary>
    /// Lightweight model type that carries only a name and a model type name. Only these members
    /// work: Name, ModelType, NeedPropagation, AlreadyCompileForPropagation, IsFlowsheetModelType,
    /// the getters of OriginalSubmodelLastName, Dimension, ModelTypeParameter and
    /// ModelTypePrimaryKey, SystemGenerated, the NameChanged event, the two Setup methods and the
    /// IModelType view of DimensionExpressionCompiledCode. Every other member throws
    /// NotImplementedException, so pass an instance only to code that keeps to that set.
    /// </summary>
    public class SimplifiedModelType : Interfaces.ILmModelBaseTransitional, IModelType
    {
        /// <summary>
        /// Both values are stored as given, with no null or empty check. A null modelType reaches
        /// the NameKey constructor only when ModelTypePrimaryKey is read.
        /// </summary>
        public SimplifiedModelType(string name, string modelType)
        {
            // Stored through the auto-property setter. A null name is kept as is, and
            // OriginalSubmodelLastName then reads null as well.
            Name = name;
            // Example: new SimplifiedModelType("P1", "Pump") gives Name "P1",
            // OriginalSubmodelLastName "P1", and a ModelTypePrimaryKey built from "Pump" each time
            // it is read.
            ModelType = modelType;
        }

        /// <summary>
        /// Plain stored flags with no logic attached here. CompileAndValidateForTypePropagation
        /// throws on this type, so the flags only carry state for the caller that sets them.
        /// </summary>
        public bool NeedPropagation { get; set; }
        /// <summary>
        /// Both flags start false because no constructor or member here sets them. A later change
        /// to Name or ModelType leaves them as they are.
        /// </summary>
        public bool AlreadyCompileForPropagation { get; set; }

        /// <summary>
        /// Readers get the very string instance held by Name. Renaming through Name changes what
        /// later reads return, while values captured earlier keep the old text.
        /// </summary>
        public string OriginalSubmodelLastName
        {
            // Always mirrors Name, so a change to Name shows here at once. Setting it throws; set
            // Name instead.
            get => Name;
            // An object initializer that assigns this property also goes through this setter, so
            // it throws during construction.
            set => throw new NotImplementedException();
        }

        /// <summary>
        /// A freely settable name of the model type. It is also the only input to
        /// ModelTypePrimaryKey.
        /// </summary>
        public string ModelType { get; set; }

        public string Dimension
        {
            // Always the empty string, never null, so callers that test for a missing dimension
            // with a null check will not see one here.
            get => string.Empty;
            // Assigning the empty string, the very value the getter returns, still throws, so a
            // copy routine that writes back what it read fails here.
            set => throw new NotImplementedException();
        }

        /// <summary>
        /// string.IsNullOrEmpty treats this and Dimension alike, but a plain null check tells them
        /// apart.
        /// </summary>
        public string ModelTypeParameter
        {
            // Always null, unlike Dimension, which gives an empty string.
            get => null;
            // Even assigning null, the value the getter returns, throws.
            set => throw new NotImplementedException();
        }

        public Shared.NameKey ModelTypePrimaryKey
        {
            // A new NameKey is built from the current ModelType on every read, so the key follows
            // later changes to ModelType. With ModelType "Pump", each read gives a separate key
            // built from "Pump". Setting the key throws; change ModelType instead.
            get => new Shared.NameKey(ModelType);
            // No field backs the key, so a setter would have nothing to store into, and assignment
            // throws.
            set => throw new NotImplementedException();
        }

        /// <summary>
        /// Settable. Changing it also changes OriginalSubmodelLastName and raises no NameChanged
        /// event.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Throws, although the Name property works; read Name for this type's name. The overload
        /// that takes an owner throws as well.
        /// </summary>
        public string GetName() => throw new NotImplementedException();

        /// <summary>
        /// All three namespace queries throw: this one, KeyNamespace and IsLibraryNameSpace.
        /// Namespace placement cannot be learned from an instance.
        /// </summary>
        public bool IsTopObjectLibraryNameSpace => throw new NotImplementedException();

        /// <summary>
        /// Throws in both directions, so a condition name can be neither read nor stored on an
        /// instance.
        /// </summary>
        public string ConditionName
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        /// <summary>
        /// Throws on read and write, so an instance cannot be placed in an ordering keyed on
        /// sequence ids.
        /// </summary>
        public int SequenceId
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        /// <summary>
        /// Throws, as does TopObject, so an instance has no owner chain to walk. Code that climbs
        /// owners must stop before it reaches one.
        /// </summary>
        public Shared.ISimObject Owner => throw new NotImplementedException();

        /// <summary>
        /// Throws like Owner, so the owner cannot be found by key either.
        /// </summary>
        public long OwnerObjectKey => throw new NotImplementedException();

        /// <summary>
        /// Revision and SourceRevision both throw, and so does SourceRevisionOutOfDate, so no
        /// revision comparison can include an instance.
        /// </summary>
        public int Revision
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        public long ObjectId => throw new NotImplementedException();

        public long ObjectKey => throw new NotImplementedException();

        public Shared.ISimObject TopObject => throw new NotImplementedException();

        /// <summary>
        /// Only the short form, OriginalSubmodelLastName, works. This full-name form and
        /// OriginalSubmodelFullName throw.
        /// </summary>
        public string OriginalFullName => throw new NotImplementedException();

        public string OriginalSubmodelFullName => throw new NotImplementedException();

        /// <summary>
        /// Throws, as do ItemTypeString, SubmodelType and HasItemTypeMismatch, so a caller cannot
        /// branch on item type once it holds an instance.
        /// </summary>
        public Shared.SimObject.ItemTypes ItemType => throw new NotImplementedException();

        public Shared.NamespaceKey.KeyNamespace KeyNamespace => throw new NotImplementedException();

        public bool IsLibraryNameSpace => throw new NotImplementedException();

        /// <summary>
        /// Throws, so an instance has no key dictionary to register children in, which matches
        /// AddChild and AddSimObject throwing.
        /// </summary>
        public Shared.KeyDictionary PrimaryKeyDictionary => throw new NotImplementedException();

        public bool AllowDuplicates => throw new NotImplementedException();

        /// <summary>
        /// Throws rather than answering false, so template error checks must not reach an instance.
        /// </summary>
        public bool HasTemplateError => throw new NotImplementedException();

        /// <summary>
        /// The source-tracking members SourceNameKey, SourceObjectId and SourceRevision all throw,
        /// so an instance records no source object.
        /// </summary>
        public Shared.NameKey SourceNameKey
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        /// <summary>
        /// Throws on read, so display code that shows a description must not rely on it for this
        /// type. Name is the text that is available.
        /// </summary>
        public string Description
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        public long SourceObjectId
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        public int SourceRevision
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        public string ItemTypeString => throw new NotImplementedException();

        public bool IsReplaceable => throw new NotImplementedException();

        /// <summary>
        /// Get-only and never assigned in this class, so it always reads false.
        /// </summary>
        public bool SystemGenerated { get; }

        /// <summary>
        /// Both graphical views throw, and so do AddGraphicalObject, GetGraphicalObject,
        /// CopyGraphicalObject and RemoveGraphicalObject, so an instance carries no graphics.
        /// </summary>
        public System.Collections.Generic.IEnumerable<Interfaces.IGraphicalObject>
            GraphicalObjects => throw new NotImplementedException();

        public System.Collections.Concurrent.ConcurrentDictionary<string, Interfaces.IGraphicalObject>
            GraphicalObjectsDictionary => throw new NotImplementedException();

        /// <summary>
        /// Throws both ways, so library browsing that filters on hidden objects cannot test an
        /// instance.
        /// </summary>
        public bool HideLibraryObject
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        /// <summary>
        /// Throws like ErrorList and UpdateError, so error state for this type can be neither read
        /// nor refreshed.
        /// </summary>
        public string ErrorHistory => throw new NotImplementedException();

        /// <summary>
        /// The name-generation inputs NamePrefix and NameStartingNumber throw, as does UniqueName,
        /// so no child names can be generated under an instance.
        /// </summary>
        public string NamePrefix
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        public int? NameStartingNumber
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        /// <summary>
        /// Each child dictionary from here to SimObjectNames throws on read. Even a Count check
        /// fails, because the getter throws before any collection is returned.
        /// </summary>
        public Interfaces.ILmReadOnlySimObjectDictionary<Interfaces.IParameter> ParameterDictionary =>
            throw new NotImplementedException();

        public Interfaces.ILmReadOnlySimObjectDictionary<Interfaces.IAbstractCondition> ConditionDictionary =>
            throw new NotImplementedException();

        public Interfaces.ILmReadOnlySimObjectDictionary<Interfaces.IConnection> ConnectionDictionary =>
            throw new NotImplementedException();

        public IReadOnlySimObjectListDictionary<Interfaces.IVariable> VariableDictionary =>
            throw new NotImplementedException();

        public Interfaces.ILmReadOnlySimObjectDictionary<Interfaces.ILmEquation> EquationDictionary =>
            throw new NotImplementedException();

        public Interfaces.ILmReadOnlySimObjectDictionary<LmModelBase> ModelTemplateDictionary =>
            throw new NotImplementedException();

        public Interfaces.ILmReadOnlySimObjectDictionary<LmModelBase> PortTemplateDictionary =>
            throw new NotImplementedException();

        public Interfaces.ILmReadOnlySimObjectDictionary<LmModelBase> AllSubmodelsDictionary =>
            throw new NotImplementedException();

        public Interfaces.ILmReadOnlySimObjectDictionary<CustomMessages.CustomMessageType>
            CustomMessageTypeDictionary => throw new NotImplementedException();

        /// <summary>
        /// A depth-first walk throws on the first access to this property, before it yields
        /// anything.
        /// </summary>
        public System.Collections.Generic.IEnumerable<LmModelBase> DeepFirstBrowseSubmodels =>
            throw new NotImplementedException();

        public Interfaces.ILmReadOnlySimObjectDictionary<ExternalEquations.ExternalDllInterface>
            ExternalDllInterfaceDictionary => throw new NotImplementedException();

        public Interfaces.ILmReadOnlySimObjectDictionary<Fluids.FluidType> FluidTypesDictionary =>
            throw new NotImplementedException();

        public Interfaces.ILmReadOnlySimObjectDictionary<Interfaces.IGroup> GroupsDictionary =>
            throw new NotImplementedException();

        public System.Collections.Generic.IEnumerable<LmModelBase> ModelAndPortTemplates =>
            throw new NotImplementedException();

        public SimObjectListDictionary<Shared.ISimObject> SimObjects =>
            throw new NotImplementedException();

        public System.Collections.Generic.IEnumerable<string> SimObjectNames => throw new NotImplementedException();

        /// <summary>
        /// Validation members throw, so neither the message nor IsValidAsSubmodel can report a
        /// state for an instance.
        /// </summary>
        public string ValidationMsg
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        public bool IsValidAsSubmodel
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        /// <summary>
        /// The capability flags AllowSubmodels through AllowVariables throw on read and write, so
        /// an editor cannot ask an instance which children it permits.
        /// </summary>
        public bool AllowSubmodels
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        public bool AllowPorts
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        public bool AllowLineStyles
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        public bool AllowEquations
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        public bool AllowConnections
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        public bool AllowExternals
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        public bool AllowVariables
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        /// <summary>
        /// Throws both ways, so paste handling cannot mark or detect an instance as pasted.
        /// </summary>
        public bool IsPastedModel
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        /// <summary>
        /// The port line settings from here to PortLineStyleIndex throw in both directions, so no
        /// line style can be read from or copied onto an instance.
        /// </summary>
        public string PortLineStyle
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        public string PortLineThickness
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        public string PortLineColor
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        public int PortLineThicknessIndex
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        public int PortLineStyleIndex
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        /// <summary>
        /// Throws, so code that picks behaviour by implementation type must deal with this type
        /// before it reads the property.
        /// </summary>
        public Interfaces.LmModelImplementationType Implementation => throw new NotImplementedException();

        /// <summary>
        /// The over- and under-specification counts, DisplayDegreesOfFreedom and DegreesOfFreedom
        /// all throw, so an instance cannot be added into degree-of-freedom totals.
        /// </summary>
        public int NumberOfOverSpecifications
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        public int NumberOfUnderSpecifications
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        public int DisplayDegreesOfFreedom
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        /// <summary>
        /// Throws, as do the child lookups and dictionaries below, so tree walks that ask a model
        /// for its children must not descend into this type.
        /// </summary>
        public System.Collections.Generic.IEnumerable<Shared.ISimObject> Children => throw new NotImplementedException();

        /// <summary>
        /// Throws, so no kernel object is reachable from an instance.
        /// </summary>
        public ModelKernel KernelDeprecated => throw new NotImplementedException();

        /// <summary>
        /// The port and connection descriptors from here to IsReplaceableModel throw, as do IsPort
        /// and CanUseAsConnectionModel, so an instance cannot be classed as a port or connection
        /// model.
        /// </summary>
        public Interfaces.LmModelDirectionType Direction
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        public LmModelBase.PortDeclarationConnectionsType PortDeclarationConnections
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        public bool IsMultiple
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        public int ConnectionCount
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        public bool IsConnectionModel
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        public bool IsReplaceableModel
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        /// <summary>
        /// Each equation and recursive list from here to ImmediateSubmodels throws, so a recursive
        /// gather over a model tree fails if an instance sits in it.
        /// </summary>
        public System.Collections.Generic.IEnumerable<Interfaces.ILmEquation> Equations =>
            throw new NotImplementedException();

        public System.Collections.Generic.IList<Interfaces.IParameter> ParametersRecursive =>
            throw new NotImplementedException();

        public System.Collections.Generic.IList<Interfaces.IAbstractCondition> ConditionsRecursive =>
            throw new NotImplementedException();

        public System.Collections.Generic.IList<Interfaces.IConnection> ConnectionsRecursive =>
            throw new NotImplementedException();

        public System.Collections.Generic.List<Interfaces.IVariable> VariablesRecursive =>
            throw new NotImplementedException();

        public System.Collections.Generic.IList<ExternalEquations.ExternalDllInterface>
            ExternalDllInterfacesRecursive => throw new NotImplementedException();

        public System.Collections.Generic.IList<LmModelBase> PortsRecursive => throw new NotImplementedException();

        public System.Collections.Generic.IEnumerable<LmModelBase> ImmediateSubmodels =>
            throw new NotImplementedException();

        public int DegreesOfFreedom
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        /// <summary>
        /// Throws both ways, so parent error-status propagation cannot read or clear this flag on
        /// an instance.
        /// </summary>
        public bool IsChildErrorStatusChanged
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        public bool IsLineStyleUpdateByUser
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        /// <summary>
        /// Throws. ModelTypePrimaryKey is the key this type provides for lookups by model type.
        /// </summary>
        public Shared.NameKey ModelTypeKey
        {
            // Reads and writes both throw, even though ModelTypePrimaryKey works.
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        /// <summary>
        /// Submodel naming members throw, so an instance cannot stand in for a named submodel slot.
        /// </summary>
        public bool SubmodelNameNotNull => throw new NotImplementedException();

        public string SubmodelName => throw new NotImplementedException();

        /// <summary>
        /// FromPort and ToPort throw, so an instance has no connection ends.
        /// </summary>
        public Shared.RelativeKey FromPort
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        public Shared.RelativeKey ToPort
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        /// <summary>
        /// Throws both ways, so canvas rendering cannot take a background colour from an instance.
        /// </summary>
        public string CanvasBackgroundColor
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        /// <summary>
        /// Throws, as do MissingModelTypes and ChildrenModelTypeMissing, so missing-type checks
        /// cannot run against an instance.
        /// </summary>
        public bool ModelTypeDeleted
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        public System.Collections.Generic.IEnumerable<string> MissingModelTypes => throw new NotImplementedException();

        public bool ChildrenModelTypeMissing => throw new NotImplementedException();

        /// <summary>
        /// Throws, as do CreateExternals and the external DLL members, so an instance holds no
        /// external equations.
        /// </summary>
        public System.Collections.Generic.List<ExternalEquations.External> Externals =>
            throw new NotImplementedException();

        public Shared.SimObject.ItemTypes SubmodelType => throw new NotImplementedException();

        /// <summary>
        /// Both parameter-kind checks throw rather than answering false, as does
        /// GetFluidParameters.
        /// </summary>
        public bool HasFluidParameter => throw new NotImplementedException();

        public bool HasCurveParameter => throw new NotImplementedException();

        public Ixvoto.Utilities.Errors.ModelErrorCollection ErrorList =>
            throw new NotImplementedException();

        /// <summary>
        /// Help members throw, as does UpdateHelp, so help lookup must skip this type.
        /// </summary>
        public Interfaces.IHelp HelpInstance => throw new NotImplementedException();

        public bool HelpExists => throw new NotImplementedException();

        /// <summary>
        /// Throws both ways, so the last chosen connection type cannot be remembered on an
        /// instance.
        /// </summary>
        public string LastConnectionType
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        /// <summary>
        /// Throws when reached through the class. The IModelType view of the same name returns null
        /// instead.
        /// </summary>
        public Func<System.Collections.Generic.Dictionary<string, Interfaces.ISimObjectInConditionExpressions>, int>
            DimensionExpressionCompiledCode => throw new NotImplementedException();

        /// <summary>
        /// Through IModelType this member returns null and does not throw, unlike the public
        /// property above, which takes a Dictionary rather than an IDictionary. Code that reads the
        /// compiled dimension expression through the interface must treat null as "no expression".
        /// Which member a caller reaches depends on whether it holds the concrete type or the
        /// interface.
        /// </summary>
        Func<System.Collections.Generic.IDictionary<string, Interfaces.ISimObjectInConditionExpressions>, int
        > IModelType.DimensionExpressionCompiledCode => null;

        /// <summary>
        /// The dimension choice and error text throw, as does GetDimensionChoices, even though the
        /// Dimension getter works.
        /// </summary>
        public string DimensionChoices => throw new NotImplementedException();

        public string DimensionError => throw new NotImplementedException();

        /// <summary>
        /// Throws both ways, so parameter names cannot be listed through an instance.
        /// </summary>
        public System.Collections.Generic.List<string> ParameterNames
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        /// <summary>
        /// Throws, as do ObjectId and ObjectKey, so an instance cannot be keyed or looked up by
        /// these identities. Use ModelTypePrimaryKey or Name.
        /// </summary>
        public Shared.PrimaryKey PrimaryKey => throw new NotImplementedException();

        /// <summary>
        /// Throws, so fluid parameter dimensions cannot be paired up for an instance.
        /// </summary>
        public (string, string) FluidParamDimension => throw new NotImplementedException();

        /// <summary>
        /// A settable flag that defaults to false. Nothing in this class reads it.
        /// </summary>
        public bool IsFlowsheetModelType { get; set; }

        /// <summary>
        /// Throws before the visitor is called, so a visitor pass over models fails when it meets
        /// an instance.
        /// </summary>
        public void Accept(Shared.ISimObjectBaseVisitor visitor) => throw new NotImplementedException();

        /// <summary>
        /// Every Add method in this class throws before it uses its arguments, so nothing can be
        /// attached to an instance.
        /// </summary>
        public void AddChild(Shared.ISimObject simObject) => throw new NotImplementedException();

        public Interfaces.IConditionTemplate AddConditionTemplate(string name) => throw new NotImplementedException();

        public Interfaces.IConnection AddConnection(string name, string connectionType,
            Shared.RelativeKey connectionFrom, Shared.RelativeKey connectionTo) =>
            throw new NotImplementedException();

        public Interfaces.IConnection AddInternalConnection(string name, string connectionType,
            Shared.RelativeKey connectionFrom, Shared.RelativeKey connectionTo) =>
            throw new NotImplementedException();

        public CustomMessages.CustomMessageType AddCustomMessageType(string name) =>
            throw new NotImplementedException();

        /// <summary>
        /// Dirty tracking throws, so work-in-progress collection must leave instances out.
        /// </summary>
        public void AddDirtyChild(Shared.WorkInProgress work) => throw new NotImplementedException();
        public void AddDirtySimObject(Shared.ISimObject item, Shared.WorkInProgress work) => throw new NotImplementedException();

        public Interfaces.ILmEquation AddEquation(string name, string formula) => throw new NotImplementedException();
        public Interfaces.ILmEquation AddEquation(string name, string formula, bool runChecks) => throw new NotImplementedException();

        public void AddErrorMessage(string message) => throw new NotImplementedException();

        public ExternalEquations.ExternalDllInterface AddExternalDllInterface(string name) =>
            throw new NotImplementedException();

        public ExternalEquations.ExternalDllInterface AddExternalDllInterface(string name, string dllName,
            string className) =>
            throw new NotImplementedException();

        public ExternalEquations.External
            AddExternalToInstance(ExternalEquations.ExternalDllInterface dllInfo) =>
            throw new NotImplementedException();

        public Interfaces.IGraphicalObject AddGraphicalObject(string name) => throw new NotImplementedException();
        public Interfaces.IGraphicalObject AddGraphicalObject(string name, string prefix) => throw new NotImplementedException();

        /// <summary>
        /// The name is marked as allowed to be null, but the call throws whatever name is passed.
        /// </summary>
        public Interfaces.IGroup AddGroup([JetBrains.Annotations.CanBeNullAttribute] string name) =>
            throw new NotImplementedException();

        public void AddHiddenSimObject(Shared.ISimObject simObject) => throw new NotImplementedException();

        /// <summary>
        /// All four AddModel overloads throw, whichever source or implementation type is passed.
        /// </summary>
        public LmModelBase AddModel(string name) => throw new NotImplementedException();

        public LmModelBase AddModel(string name, LmModelBase source,
            Interfaces.LmModelImplementationType targetImplementation) => throw new NotImplementedException();

        public LmModelBase AddModel(string name, Interfaces.LmModelImplementationType implementationType) =>
            throw new NotImplementedException();

        public LmModelBase AddModel(string name, Shared.PrimaryKey newModelType,
            Interfaces.LmModelImplementationType implementationType) => throw new NotImplementedException();

        public Interfaces.IParameter AddParameter(string name) => throw new NotImplementedException();

        /// <summary>
        /// AddReferencedBy and RemoveReferencedBy both throw, so an instance keeps no record of who
        /// refers to it.
        /// </summary>
        public void AddReferencedBy(long simId, long modelInstanceId, short index) =>
            throw new NotImplementedException();

        public Interfaces.ILmShape AddShape(string name, string prefix) => throw new NotImplementedException();
        public Interfaces.ILmShape AddShape(string name) => throw new NotImplementedException();

        public void AddSimObject(Shared.ISimObject simObject) => throw new NotImplementedException();

        public Interfaces.IVariable AddVariable(string name) => throw new NotImplementedException();

        public Interfaces.IVariable AddVariable(string name, string varType) => throw new NotImplementedException();

        /// <summary>
        /// Throws before adding anything, so the caller's list comes back unchanged.
        /// </summary>
        public void AllModelsRecursive(System.Collections.Generic.List<LmModelBase> models) =>
            throw new NotImplementedException();

        public bool CanUseAsConnectionModel(string portTemplate) => throw new NotImplementedException();

        public System.Collections.Generic.HashSet<string> ListFluidTypes() => throw new NotImplementedException();

        /// <summary>
        /// Both ChangeModelType overloads throw. Assigning ModelType is the only way to change the
        /// model type here, and ModelTypePrimaryKey follows it.
        /// </summary>
        public Shared.ISimObject ChangeModelType(long handle, Shared.NameKey targetModelType) =>
            throw new NotImplementedException();

        public Shared.ISimObject ChangeModelType(string sourceModelName, Shared.NameKey targetModelType) =>
            throw new NotImplementedException();

        /// <summary>
        /// Throws, so version checks over a library must skip instances.
        /// </summary>
        public void CheckVersionNumbers(int version) => throw new NotImplementedException();

        /// <summary>
        /// Subscribing and unsubscribing do nothing and never throw. Handlers are discarded, so
        /// NameChanged is never raised and setting Name notifies no one. This lets owners that
        /// attach to every model's NameChanged hold an instance without failing.
        /// </summary>
        public event EventHandler<Shared.SimObject.NameChangeEventArgs> NameChanged
        {
            // The handler is not stored, so this instance does not keep the subscriber alive.
            add { }
            remove { }
        }

        /// <summary>
        /// Throws, so relative names of child variables and parameters cannot be gathered from an
        /// instance.
        /// </summary>
        public System.Collections.Generic.HashSet<string> ChildVariablesAndParametersRelativeNames() =>
            throw new NotImplementedException();

        public void ClearReference() => throw new NotImplementedException();

        /// <summary>
        /// Every compile entry point throws, including the one for type propagation, so the
        /// NeedPropagation flags must be handled without compiling an instance.
        /// </summary>
        public void Compile(Shared.WorkInProgress work, bool isLibNameChange = false) =>
            throw new NotImplementedException();

        public void CompileAndValidate() => throw new NotImplementedException();

        public void CompileAndValidateForTypePropagation() => throw new NotImplementedException();

        public bool ContainsChildModelWithModelType(Shared.PrimaryKey primaryKeyModelType) =>
            throw new NotImplementedException();

        /// <summary>
        /// CopyChild and CopyItem throw, so an instance cannot be copied through the copy routines.
        /// </summary>
        public Shared.ISimObject CopyChild(Shared.ISimObject source, string newName) =>
            throw new NotImplementedException();

        public Interfaces.IGraphicalObject
            CopyGraphicalObject(Interfaces.IGraphicalObject source, string newName) =>
            throw new NotImplementedException();

        public Shared.ISimObject CopyItem(Shared.ISimObject parent, string newName) =>
            throw new NotImplementedException();

        public void CreateExternals() => throw new NotImplementedException();

        /// <summary>
        /// Throws, so an instance cannot be resolved back to a library submodel through this call.
        /// </summary>
        public LmModelBase FetchSubmodelFromLibrary() => throw new NotImplementedException();

        /// <summary>
        /// Fluid type lookup throws, as do ListFluidTypes and UpdateFluidTypeAvailability.
        /// </summary>
        public Fluids.FluidType FindFluidType(string fluidTypeName) => throw new NotImplementedException();

        /// <summary>
        /// The Find methods from here to FindTypeInLibrary all throw, so searches that start from
        /// an instance fail before they search.
        /// </summary>
        public LmModelBase
            FindModel(System.Collections.Generic.IEnumerable<string> names) =>
            throw new NotImplementedException();

        public LmModelBase FindOwnerFlowsheet() => throw new NotImplementedException();

        public long[] FindOwners() => throw new NotImplementedException();

        public LmModelBase FindTopModelWithChildren() => throw new NotImplementedException();

        /// <summary>
        /// The class constraint is checked when the call is compiled. At run time the call throws
        /// for any T.
        /// </summary>
        public T FindTypeInLibrary<T>(string typeName) where
            T : class =>
            throw new NotImplementedException();

        /// <summary>
        /// Child lookups by handle, name or submodel name throw instead of returning null.
        /// </summary>
        public Shared.ISimObject GetChildByHandle(long handle) => throw new NotImplementedException();

        public Shared.ISimObject GetChildByName(string childName) => throw new NotImplementedException();

        public Shared.ISimObject GetChildBySubmodelName(string childName) =>
            throw new NotImplementedException();

        public System.Collections.Generic.List<Shared.ISimObject> GetChildrenByName(string childName) =>
            throw new NotImplementedException();

        public string GetConditionMissingTooltip(string conditionName) => throw new NotImplementedException();

        public System.Collections.Generic.List<string> GetDimensionChoices() =>
            throw new NotImplementedException();

        public System.Collections.Generic.List<Interfaces.IParameter> GetFluidParameters() =>
            throw new NotImplementedException();

        public Interfaces.IGraphicalObject GetGraphicalObject(string name) => throw new NotImplementedException();

        /// <summary>
        /// Throws, so model-type updates cannot be collected from an instance.
        /// </summary>
        public void GetModelTypeUpdate(Shared.WorkInProgress workInProgress) => throw new NotImplementedException();

        public bool HasItemTypeMismatch(string inputItemType) => throw new NotImplementedException();

        public string GetName(Shared.ISimObject optionalOwner) => throw new NotImplementedException();

        /// <summary>
        /// Throws, so no object counter advances through an instance.
        /// </summary>
        public long GetNextObjectCount() => throw new NotImplementedException();

        public Interfaces.IParameter GetParameter(string name) => throw new NotImplementedException();

        /// <summary>
        /// All three GetSimObject overloads throw, whether the lookup is by name, message or id.
        /// </summary>
        public Shared.ISimObject GetSimObject(string name) => throw new NotImplementedException();
        public Shared.ISimObject GetSimObject(NextGenServices.Contract.ISimSessionService.Messages.ItemMsg itemMsg) => throw new NotImplementedException();
        public Shared.ISimObject GetSimObject(long objectId) => throw new NotImplementedException();

        public System.Collections.Generic.List<Shared.ISimObject> GetSimObjects(string name) =>
            throw new NotImplementedException();

        public System.Collections.Generic.List<Interfaces.IVariable> GetVariable(string name) =>
            throw new NotImplementedException();

        /// <summary>
        /// The Have queries throw instead of answering false, so they cannot be used to test for
        /// absence on this type.
        /// </summary>
        public bool HaveParameter(string name) => throw new NotImplementedException();

        public bool HaveScalarVariable(string name) => throw new NotImplementedException();

        public bool HaveSimObject(string name) => throw new NotImplementedException();

        public bool HaveSimObjects() => throw new NotImplementedException();

        public bool HaveSubmodel(string name) => throw new NotImplementedException();

        public bool HaveVariable(string name) => throw new NotImplementedException();

        /// <summary>
        /// Icon members throw, including SetIcon and SetDefaultIcon, so no icon can be read or set.
        /// </summary>
        public bool IconsExists(string name) => throw new NotImplementedException();

        /// <summary>
        /// Throws, so ancestry tests that start from an instance fail.
        /// </summary>
        public bool IsAncestorOf(Shared.ISimObject value) => throw new NotImplementedException();

        /// <summary>
        /// The three role checks throw, so an instance cannot be asked whether it is an instance, a
        /// port or a template.
        /// </summary>
        public bool IsInstance() => throw new NotImplementedException();

        public bool IsPort() => throw new NotImplementedException();

        public bool IsTemplate() => throw new NotImplementedException();

        public void LoadGraphicData() => throw new NotImplementedException();

        /// <summary>
        /// Throws, so a delete flow that calls PreDelete first cannot remove an instance that way.
        /// </summary>
        public void PreDelete() => throw new NotImplementedException();

        /// <summary>
        /// Rename processing throws. Setting Name runs none of it, so a rename here changes only
        /// the stored string.
        /// </summary>
        public void ProcessNameChange(string oldName) => throw new NotImplementedException();

        public void ProcessRename(Shared.ISimObject originator) => throw new NotImplementedException();

        /// <summary>
        /// All three RemoveChild overloads throw, as do RemoveSimObject and RemoveHiddenSimObject.
        /// </summary>
        public Shared.ISimObject RemoveChild(string name) => throw new NotImplementedException();

        public Shared.ISimObject RemoveChild(string name, long objectId) => throw new NotImplementedException();

        public void RemoveChild(Shared.ISimObject child) => throw new NotImplementedException();

        public void RemoveExternalFromInstance(ExternalEquations.ExternalDllInterface externalDllInfo) =>
            throw new NotImplementedException();

        public bool RemoveGraphicalObject(string name) => throw new NotImplementedException();

        public void RemoveHiddenSimObject(Shared.ISimObject simObject) => throw new NotImplementedException();

        /// <summary>
        /// Throws, as does ClearReference, so references cannot be dropped through an instance.
        /// </summary>
        public bool RemoveReference(string referenceName) => throw new NotImplementedException();

        public void RemoveReferencedBy(long simId, long modelInstanceId, short index) =>
            throw new NotImplementedException();

        public void RemoveSimObject(string name) => throw new NotImplementedException();

        public void RemoveSimObject(Shared.ISimObject simObject) => throw new NotImplementedException();

        /// <summary>
        /// Throws, so children cannot be renamed under an instance.
        /// </summary>
        public Shared.ISimObject RenameChild(Shared.ISimObject child, string newName) =>
            throw new NotImplementedException();

        /// <summary>
        /// The three library rename hooks throw, so a library-wide rename pass must skip instances.
        /// </summary>
        public void RenameCurveTypeParameter(string oldLibName, string newLibName,
            Shared.WorkInProgress workInProgress) =>
            throw new NotImplementedException();

        public void RenameFluidTypeParameter(string oldLibName, string newLibName,
            Shared.WorkInProgress workInProgress) =>
            throw new NotImplementedException();

        public void RenameSubmodelModelType(string oldLibName, string newLibName,
            Shared.WorkInProgress workInProgress) =>
            throw new NotImplementedException();

        public void SetDefaultIcon(string name) => throw new NotImplementedException();

        public void SetIcon(string icon, bool isCurveIcon = false) => throw new NotImplementedException();

        /// <summary>
        /// Both solve and analyze flag setters throw, so solve requests cannot be raised through an
        /// instance.
        /// </summary>
        public void SetNeedsSolveAnalyze(bool solveRequired,
            bool analyzeRequired, bool validateFlowsheetEquationsRequired) =>
            throw new NotImplementedException();

        public void SetNeedsSolveAnalyzeForTopObject(bool solveRequired,
            bool analyzeRequired, bool validateFlowsheetEquationsRequired) =>
            throw new NotImplementedException();

        public bool SourceRevisionOutOfDate(Shared.ISimObject simObject) => throw new NotImplementedException();

        /// <summary>
        /// Both integration stop checks throw rather than answering.
        /// </summary>
        public bool StopIntegrating() => throw new NotImplementedException();

        public bool StopIntegratingTopObject() => throw new NotImplementedException();

        /// <summary>
        /// Each TryGet method throws instead of returning false, so the caller's out variable is
        /// never assigned.
        /// </summary>
        public bool TryGetChildByName(string childName, out Shared.ISimObject child) =>
            throw new NotImplementedException();

        public bool TryGetChildBySubmodelName(string childName, out Shared.ISimObject child) =>
            throw new NotImplementedException();

        public bool TryGetChildrenByName(string childName, out System.Collections.Generic.List<Shared.ISimObject> children) =>
            throw new NotImplementedException();

        public bool TryGetCondition(string name, out Interfaces.IAbstractCondition abstractCondition) =>
            throw new NotImplementedException();

        public bool TryGetConnection(string name, out Interfaces.IConnection connection) =>
            throw new NotImplementedException();

        public bool TryGetEquation(string name, out Interfaces.ILmEquation equation) =>
            throw new NotImplementedException();

        public bool TryGetExternalDllInterface(string name, out ExternalEquations.ExternalDllInterface externalDllInterface) =>
            throw new NotImplementedException();

        public bool TryGetParameter(string name, out Interfaces.IParameter parameter) =>
            throw new NotImplementedException();

        public bool TryGetSimObject(string name, out Shared.ISimObject simObject) =>
            throw new NotImplementedException();

        /// <summary>
        /// The class constraint limits T to ISimObject types. Both recursive overloads throw for
        /// any dictionary passed.
        /// </summary>
        public bool TryGetSimObjectRecursive<T>(Interfaces.ILmReadOnlySimObjectDictionary<T> simObjects, string name, out T simObject) where T : Shared.ISimObject =>
            throw new NotImplementedException();

        public bool TryGetSimObjectRecursive<T>(IReadOnlySimObjectListDictionary<T> simObjects, string name, out T simObject) where T : Shared.ISimObject =>
            throw new NotImplementedException();

        public bool TryGetSimObjects(string name, out System.Collections.Generic.List<Shared.ISimObject> simObjects) =>
            throw new NotImplementedException();

        public bool TryGetSimObjectsRecursive<T>(IReadOnlySimObjectListDictionary<T> simObjects, string name, out System.Collections.Generic.List<T> simObject) where T : Shared.ISimObject =>
            throw new NotImplementedException();

        public bool TryGetVariable(string name, out System.Collections.Generic.List<Interfaces.IVariable> variables) =>
            throw new NotImplementedException();

        public bool TryGetVariable(string name, out Interfaces.IVariable variables) =>
            throw new NotImplementedException();

        /// <summary>
        /// Throws for any root, so unique child names cannot come from an instance.
        /// </summary>
        public string UniqueName(string root) => throw new NotImplementedException();

        /// <summary>
        /// The three unit-of-work update methods throw, so session updates must not be applied to
        /// an instance.
        /// </summary>
        public void UpdateDirtyItems(NextGenServices.Contract.ISimSessionService.Messages.UnitOfWorkMsg work) =>
            throw new NotImplementedException();

        public void UpdateError() => throw new NotImplementedException();

        public void UpdateFluidTypeAvailability() => throw new NotImplementedException();

        public void UpdateHelp(Shared.WorkInProgress updates) => throw new NotImplementedException();

        public void UpdateNewItems(NextGenServices.Contract.ISimSessionService.Messages.UnitOfWorkMsg work) =>
            throw new NotImplementedException();

        /// <summary>
        /// Throws whatever reason, target or object id is passed, including the default of -1.
        /// </summary>
        public void UpdateReference(Interfaces.SimulationReferenceSupport.PropagationReason reason,
            Interfaces.SimulationReferenceSupport.PropagationTarget targetType, long oObjectId = -1L) =>
            throw new NotImplementedException();

        public void UpdateRemovedItems(NextGenServices.Contract.ISimSessionService.Messages.UnitOfWorkMsg work) =>
            throw new NotImplementedException();

        /// <summary>
        /// Reached only through an IGraphicalContainer reference. The public GetDescendent with
        /// class and ISimObject constraints throws too.
        /// </summary>
        T
            Interfaces.IGraphicalContainer.GetDescendent<T>(string path) =>
            throw new NotImplementedException();

        /// <summary>
        /// Deliberately does nothing, so a caller that runs this setup over every model can include
        /// this type without an exception.
        /// </summary>
        public void SetupConditionsReferencedByPorts()
        {

        }

        /// <summary>
        /// Deliberately does nothing, for the same reason as SetupConditionsReferencedByPorts.
        /// </summary>
        public void SetupConditionsReferencedBySubmodels()
        {

        }

        /// <summary>
        /// Throws for any name and type, as AddVariable does.
        /// </summary>
        public Interfaces.IVariable AddSystemVariable(string name, string varType) =>
            throw new NotImplementedException();

        /// <summary>
        /// Throws for any simulation id, so instance ids cannot be listed for this type.
        /// </summary>
        public System.Collections.Generic.IList<long> GetModelInstancesId(long simulationId) =>
            throw new NotImplementedException();

            // Not among the members this stand-in supports.
            public Interfaces.IConnection AddConnection(string name, string connectionType) => throw new NotImplementedException();

            /// <summary>
            /// Throws. ModelTypePrimaryKey is rebuilt on each read, and this class keeps no key
            /// cache of its own.
            /// </summary>
            public void ClearPrimaryKeyCache() => throw new NotImplementedException();

            /// <summary>
            /// Throws for any path and any T that meets the constraints.
            /// </summary>
            public T GetDescendent<T>(string path) where T : class, Shared.ISimObject => throw new NotImplementedException();
    }
}
