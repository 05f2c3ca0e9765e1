/*
 * Represents a model type that extends another one. It holds only a name, a free-text model type
 * string, an object id, the primary key of the source type and a private reference store. The
 * constructor fills the first four values from its arguments. Afterwards Name, ModelType and
 * ModelTypePrimaryKey can be reassigned, while ObjectId stays fixed. Reference bookkeeping goes
 * from AddReferencedBy and RemoveReferencedBy into the owned SimulationReferenceSupport, and no
 * other member of the class reads that store. A few getters return constants or echo Name,
 * NameChanged accepts handlers without keeping them, and everything else throws on use.
 */
namespace SimCentral.Server.LibraryManagement.Engineering.Models;

using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Engineering.CustomMessages;
using SimCentral.Server.LibraryManagement.Engineering.ExternalEquations;
using SimCentral.Server.LibraryManagement.Engineering.Fluids;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using Ixvoto.Utilities.Errors;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

/// <summary>
/// Stands in for a model type that extends another. Only these members work: Name, ModelType,
/// ObjectId, ModelTypePrimaryKey, the reference add and remove calls, and a few getters that return
/// fixed values. Every other member throws NotImplementedException, so callers must know they hold
/// this type before they browse, compile or edit it like a full model type.
/// </summary>
public class ExtensionModelType : IModelType, ILmModelBase, IErrors, IHelpContainer, IGraphicalContainer, ISimObject, ISimulationReferenceSupport
{
	/// <summary>
	/// Each instance owns its own reference store, created with the object and never replaced.
	/// </summary>
	private readonly SimulationReferenceSupport simulationReferenceSupport = new();

	/// <summary>
	/// name and modelType are stored as given, with no null or empty check, and objectId can be any
	/// long, including 0 or a negative value. For example, new ExtensionModelType("P1", "Pump", 42,
	/// src) gives Name "P1", ModelType "Pump", ObjectId 42, and ModelTypePrimaryKey set to whatever
	/// src.PrimaryKey returned at that moment. src.PrimaryKey is read only once, here, and is not
	/// read again later.
	/// </summary>
	public ExtensionModelType(string name, string modelType, long objectId, IModelType sourceModelType)
	{
		// Name, ModelType and ObjectId are assigned before the source key is read. If reading the
		// key throws, the exception leaves the constructor, so the caller never receives a partly
		// built object.
		this.Name = name;
		this.ModelType = modelType;
		this.ObjectId = objectId;
		// Only the key of the source type is stored, not the source object. A null sourceModelType
		// fails here with a NullReferenceException, before any field is set.
		this.ModelTypePrimaryKey = sourceModelType.PrimaryKey;
	}

	/// <summary>
	/// Both the getter and the setter throw. Even a read counts as an unsupported operation here.
	/// </summary>
	public string LastConnectionType
	{
		// A caller that copies connection settings from one model type to another has to skip this
		// object or catch the exception, because it cannot even read the current value.
		get => throw new NotImplementedException();
		set => throw new NotImplementedException();
	}

	/// <summary>
	/// A check such as string.IsNullOrEmpty(Dimension) is true for this object. Code that decides
	/// whether a type is dimensioned by testing that string will therefore treat it as
	/// undimensioned and will not reach the throwing DimensionChoices or DimensionError.
	/// </summary>
	public string Dimension
	{
		// Reading gives an empty string but writing throws. The same holds for NamePrefix,
		// ModelTypeParameter and ConditionName, so copying these values onto this object fails
		// even though reading them works.
		get => string.Empty;
		set => throw new NotImplementedException();
	}

	/// <summary>
	/// Always null, so callers that evaluate the dimension expression must check for null before
	/// invoking it.
	/// </summary>
	public Func<IDictionary<string, ISimObjectInConditionExpressions>, int> DimensionExpressionCompiledCode => null;
	/// <summary>
	/// This throws, and GetDimensionChoices further down throws too, so this object offers no way
	/// to list dimension choices.
	/// </summary>
	public string DimensionChoices => throw new NotImplementedException();
	/// <summary>
	/// Error text for the dimension cannot be read. Code that collects validation messages from
	/// every model type must leave this one out.
	/// </summary>
	public string DimensionError => throw new NotImplementedException();
	public List<string> ParameterNames
	{
		// Returns null, not an empty list. Callers that enumerate it must check for null first.
		get => default;
		// Assigning a list throws even when the list is empty or null, so a caller cannot replace
		// the null from the getter with an empty list.
		set => throw new NotImplementedException();
	}

	/// <summary>
	/// The tuple is never built because the getter throws first. HasFluidParameter and
	/// GetFluidParameters throw as well, so no fluid information can be read from this object.
	/// </summary>
	public (string FluidName, string FluidComponent) FluidParamDimension => throw new NotImplementedException();

	public string NamePrefix
	{
		get => string.Empty;
		// Like Dimension, this accepts reads but not writes, so a naming routine can read an empty
		// prefix here but cannot store one.
		set => throw new NotImplementedException();
	}

	public int? NameStartingNumber
	{
		// Always null, meaning no starting number is given.
		get => default;
		// There is no backing field for a set to change, so the getter's null is the only value
		// this property ever has.
		set => throw new NotImplementedException();
	}

	/// <summary>
	/// From here down to AllSubmodelsDictionary, each child-collection getter throws when it is
	/// accessed. Parameters, conditions, connections, variables, equations, templates and submodels
	/// cannot be browsed starting from this object.
	/// </summary>
	public ILmReadOnlySimObjectDictionary<IParameter> ParameterDictionary => throw new NotImplementedException();
	public ILmReadOnlySimObjectDictionary<IAbstractCondition> ConditionDictionary => throw new NotImplementedException();
	public ILmReadOnlySimObjectDictionary<IConnection> ConnectionDictionary => throw new NotImplementedException();
	public IReadOnlySimObjectListDictionary<IVariable> VariableDictionary => throw new NotImplementedException();
	public ILmReadOnlySimObjectDictionary<ILmEquation> EquationDictionary => throw new NotImplementedException();
	public ILmReadOnlySimObjectDictionary<LmModelBase> ModelTemplateDictionary => throw new NotImplementedException();
	public ILmReadOnlySimObjectDictionary<LmModelBase> PortTemplateDictionary => throw new NotImplementedException();
	public ILmReadOnlySimObjectDictionary<LmModelBase> AllSubmodelsDictionary => throw new NotImplementedException();
	public ILmReadOnlySimObjectDictionary<CustomMessageType> CustomMessageTypeDictionary => throw new NotImplementedException();
	/// <summary>
	/// The exception comes from reading the property itself, before any enumerator exists. A
	/// foreach over it therefore fails before its first iteration rather than part way through.
	/// </summary>
	public IEnumerable<LmModelBase> DeepFirstBrowseSubmodels => throw new NotImplementedException();
	public ILmReadOnlySimObjectDictionary<ExternalDllInterface> ExternalDllInterfaceDictionary => throw new NotImplementedException();
	/// <summary>
	/// Fluid types and groups cannot be looked up here either. FindFluidType and ListFluidTypes
	/// further down also throw.
	/// </summary>
	public ILmReadOnlySimObjectDictionary<FluidType> FluidTypesDictionary => throw new NotImplementedException();
	public ILmReadOnlySimObjectDictionary<IGroup> GroupsDictionary => throw new NotImplementedException();
	public IEnumerable<LmModelBase> ModelAndPortTemplates => throw new NotImplementedException();
	/// <summary>
	/// Reading SimObjects or SimObjectNames throws. Code that gathers the names of all sim objects
	/// for uniqueness checks cannot include this object's children.
	/// </summary>
	public SimObjectListDictionary<ISimObject> SimObjects => throw new NotImplementedException();
	public IEnumerable<string> SimObjectNames => throw new NotImplementedException();
	/// <summary>
	/// Both directions throw, so validation results can neither be stored on this object nor read
	/// back from it.
	/// </summary>
	public string ValidationMsg
	{
		get => throw new NotImplementedException();
		set => throw new NotImplementedException();
	}

	/// <summary>
	/// This flag and the Allow flags below throw on both get and set. A capability check cannot ask
	/// this type whether it permits submodels, ports, equations or other content, so callers must
	/// branch on the runtime type first.
	/// </summary>
	public bool IsValidAsSubmodel
	{
		get => throw new NotImplementedException();
		set => throw new NotImplementedException();
	}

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
	/// The four port line style values and the two index properties below throw in both directions,
	/// so port drawing settings cannot be copied to or from this object.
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

	/// <summary>
	/// An integer index throws just like the string form of the setting, so no fallback from one
	/// representation to the other exists here.
	/// </summary>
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
	/// Code that switches on the implementation kind to classify model types cannot handle this
	/// object, because the read throws before any case is chosen.
	/// </summary>
	public LmModelImplementationType Implementation => throw new NotImplementedException();
	public IEnumerable<ISimObject> Children => throw new NotImplementedException();
	/// <summary>
	/// Reading the kernel throws, so kernel-based processing has nothing it can use for this type.
	/// </summary>
	public ModelKernel KernelDeprecated => throw new NotImplementedException();
	/// <summary>
	/// Port-related settings from here down to IsFlowsheetModelType throw on both get and set. A
	/// port or connection model can therefore not be described by this object.
	/// </summary>
	public LmModelDirectionType Direction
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

	/// <summary>
	/// Connection counting is unavailable. This getter throws instead of reporting 0.
	/// </summary>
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

	public bool IsFlowsheetModelType
	{
		get => throw new NotImplementedException();
		set => throw new NotImplementedException();
	}

	/// <summary>
	/// The flat and recursive collections from here to ImmediateSubmodels all throw. Recursive
	/// walks that gather parameters, conditions, connections, variables, externals or ports across
	/// a model tree fail when they reach this node.
	/// </summary>
	public IEnumerable<ILmEquation> Equations => throw new NotImplementedException();
	public IList<IParameter> ParametersRecursive => throw new NotImplementedException();
	public IList<IAbstractCondition> ConditionsRecursive => throw new NotImplementedException();
	public IList<IConnection> ConnectionsRecursive => throw new NotImplementedException();
	public List<IVariable> VariablesRecursive => throw new NotImplementedException();
	public IList<ExternalDllInterface> ExternalDllInterfacesRecursive => throw new NotImplementedException();
	public IList<LmModelBase> PortsRecursive => throw new NotImplementedException();
	public IEnumerable<LmModelBase> ImmediateSubmodels => throw new NotImplementedException();
	/// <summary>
	/// Error-status propagation cannot pass through this object, because neither reading nor
	/// resetting the flag is allowed.
	/// </summary>
	public bool IsChildErrorStatusChanged
	{
		get => throw new NotImplementedException();
		set => throw new NotImplementedException();
	}

	/// <summary>
	/// Free text passed in by the caller. It is not derived from the source type, so it can
	/// disagree with ModelTypePrimaryKey.
	/// </summary>
	public string ModelType { get; set; }
	/// <summary>
	/// ModelTypeKey throws. ModelTypePrimaryKey is the only key of the extended type this class
	/// supplies.
	/// </summary>
	public NameKey ModelTypeKey
	{
		// The setter throws as well, so the key of the extended type can only be changed through
		// ModelTypePrimaryKey.
		get => throw new NotImplementedException();
		set => throw new NotImplementedException();
	}

	/// <summary>
	/// Set once from the source type in the constructor. The public setter lets it be repointed
	/// later without any check or notification.
	/// </summary>
	public NameKey ModelTypePrimaryKey { get; set; }
	/// <summary>
	/// Both submodel-name members throw, so this object cannot serve as a named submodel entry.
	/// </summary>
	public bool SubmodelNameNotNull => throw new NotImplementedException();
	public string SubmodelName => throw new NotImplementedException();
	/// <summary>
	/// FromPort and ToPort throw, so this type cannot define the endpoints of a connection model.
	/// </summary>
	public RelativeKey FromPort
	{
		get => throw new NotImplementedException();
		set => throw new NotImplementedException();
	}

	public RelativeKey ToPort
	{
		get => throw new NotImplementedException();
		set => throw new NotImplementedException();
	}

	/// <summary>
	/// The canvas color cannot be read or copied, so canvas rendering code must skip this type.
	/// </summary>
	public string CanvasBackgroundColor
	{
		get => throw new NotImplementedException();
		set => throw new NotImplementedException();
	}

	/// <summary>
	/// NeedPropagation and AlreadyCompileForPropagation both throw. Together with UpdateReference
	/// and CompileAndValidateForTypePropagation throwing, this object cannot take part in type
	/// propagation.
	/// </summary>
	public bool NeedPropagation
	{
		get => throw new NotImplementedException();
		set => throw new NotImplementedException();
	}

	public bool AlreadyCompileForPropagation
	{
		get => throw new NotImplementedException();
		set => throw new NotImplementedException();
	}

	/// <summary>
	/// HasFluidParameter and HasCurveParameter throw instead of answering false. A scan over model
	/// types that looks for fluid or curve parameters has to catch the exception or skip this
	/// object.
	/// </summary>
	public bool HasFluidParameter => throw new NotImplementedException();
	public bool HasCurveParameter => throw new NotImplementedException();
	/// <summary>
	/// Deletion state cannot be recorded or queried here, so a deleted source type cannot be
	/// flagged through this object.
	/// </summary>
	public bool ModelTypeDeleted
	{
		get => throw new NotImplementedException();
		set => throw new NotImplementedException();
	}

	/// <summary>
	/// Both missing-type members throw, so checks for missing referenced model types cannot run
	/// against this object.
	/// </summary>
	public IEnumerable<string> MissingModelTypes => throw new NotImplementedException();
	public bool ChildrenModelTypeMissing => throw new NotImplementedException();
	/// <summary>
	/// External instances cannot be listed. CreateExternals and AddExternalToInstance also throw.
	/// </summary>
	public List<External> Externals => throw new NotImplementedException();
	public SimObject.ItemTypes SubmodelType => throw new NotImplementedException();
	public string ModelTypeParameter
	{
		get => string.Empty;
		set => throw new NotImplementedException();
	}

	/// <summary>
	/// Although the class implements IErrors, reading the error list throws. AddErrorMessage,
	/// UpdateError and ErrorHistory throw as well, so no error state can be kept on this object.
	/// </summary>
	public ModelErrorCollection ErrorList => throw new NotImplementedException();
	/// <summary>
	/// Help cannot be read or checked for. UpdateHelp also throws, so the IHelpContainer members
	/// give nothing back.
	/// </summary>
	public IHelp HelpInstance => throw new NotImplementedException();
	public bool HelpExists => throw new NotImplementedException();
	/// <summary>
	/// Both views of the graphical objects throw on read. GetGraphicalObject, AddGraphicalObject
	/// and LoadGraphicData fail the same way.
	/// </summary>
	public IEnumerable<IGraphicalObject> GraphicalObjects => throw new NotImplementedException();
	public ConcurrentDictionary<string, IGraphicalObject> GraphicalObjectsDictionary => throw new NotImplementedException();
	/// <summary>
	/// Visibility in the library cannot be read, so a filter that hides objects cannot decide about
	/// this one without catching the exception.
	/// </summary>
	public bool HideLibraryObject
	{
		get => throw new NotImplementedException();
		set => throw new NotImplementedException();
	}

	public string ErrorHistory => throw new NotImplementedException();
	/// <summary>
	/// Setting Name raises no NameChanged event and does not call ProcessNameChange.
	/// </summary>
	public string Name { get; set; }
	/// <summary>
	/// Namespace questions such as this one, IsLibraryNameSpace and KeyNamespace throw. This object
	/// cannot be placed in a key namespace through its own members.
	/// </summary>
	public bool IsTopObjectLibraryNameSpace => throw new NotImplementedException();
	public string ConditionName
	{
		get => string.Empty;
		set => throw new NotImplementedException();
	}

	public int SequenceId
	{
		// Always 0. Setting it throws.
		get => default;
		set => throw new NotImplementedException();
	}

	/// <summary>
	/// Owner and OwnerObjectKey throw, so walking up the ownership chain from this object fails at
	/// once.
	/// </summary>
	public ISimObject Owner => throw new NotImplementedException();
	public long OwnerObjectKey => throw new NotImplementedException();
	public int Revision
	{
		// Always reports revision 1, whatever has been changed since construction.
		get => 1;
		set => throw new NotImplementedException();
	}

	/// <summary>
	/// Fixed after construction; only the constructor assigns it.
	/// </summary>
	public long ObjectId { get; private set; }
	/// <summary>
	/// ObjectKey throws, unlike ObjectId. Code that needs a key for this object must use ObjectId.
	/// </summary>
	public long ObjectKey => throw new NotImplementedException();
	/// <summary>
	/// This object's own PrimaryKey throws. The key of the type it extends is read from
	/// ModelTypePrimaryKey instead.
	/// </summary>
	public PrimaryKey PrimaryKey => throw new NotImplementedException();
	/// <summary>
	/// TopObject throws as well, so code that climbs to the top object to mark work as dirty cannot
	/// start here.
	/// </summary>
	public ISimObject TopObject => throw new NotImplementedException();
	public string OriginalSubmodelLastName
	{
		// Returns the current Name, so it follows later assignments to Name. Setting it throws.
		get => this.Name;
		set => throw new NotImplementedException();
	}

	/// <summary>
	/// Both original full-name properties throw. Only OriginalSubmodelLastName gives a value, and
	/// that value is just Name.
	/// </summary>
	public string OriginalFullName => throw new NotImplementedException();
	public string OriginalSubmodelFullName => throw new NotImplementedException();
	/// <summary>
	/// ItemType throws, and so do ItemTypeString and HasItemTypeMismatch. Code that dispatches on
	/// item type has to recognise this class before asking.
	/// </summary>
	public SimObject.ItemTypes ItemType => throw new NotImplementedException();
	public NamespaceKey.KeyNamespace KeyNamespace => throw new NotImplementedException();
	public bool IsLibraryNameSpace => throw new NotImplementedException();
	/// <summary>
	/// The primary key dictionary cannot be read, and ClearPrimaryKeyCache also throws.
	/// </summary>
	public KeyDictionary PrimaryKeyDictionary => throw new NotImplementedException();
	public bool AllowDuplicates => throw new NotImplementedException();
	public bool HasTemplateError => throw new NotImplementedException();
	/// <summary>
	/// The source type is identified only through ModelTypePrimaryKey. SourceNameKey,
	/// SourceObjectId and SourceRevision all throw in both directions.
	/// </summary>
	public NameKey SourceNameKey
	{
		get => throw new NotImplementedException();
		set => throw new NotImplementedException();
	}

	/// <summary>
	/// Unlike Name, a description can be neither stored nor read.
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
	/// Always false.
	/// </summary>
	public bool SystemGenerated => false;

	/// <summary>
	/// Subscribing and unsubscribing are both accepted silently, unlike nearly every other member,
	/// so generic code that wires up handlers does not fail. Handlers are discarded and never run,
	/// even when Name is set.
	/// </summary>
	public event EventHandler<SimObject.NameChangeEventArgs> NameChanged
	{
		// The event uses custom empty accessors, so no delegate field exists and nothing in the
		// class can ever raise it.
		add { }
		remove { }
	}

	/// <summary>
	/// A visitor walking the model tree cannot be dispatched on this node, so a traversal that
	/// reaches it fails at this point.
	/// </summary>
	public void Accept(ISimObjectBaseVisitor visitor)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// AddChild, and every Add method that follows except AddReferencedBy, throws before using its
	/// arguments. Nothing can be attached to this object.
	/// </summary>
	public void AddChild(ISimObject simObject)
	{
		throw new NotImplementedException();
	}

	public IConditionTemplate AddConditionTemplate(string name)
	{
		throw new NotImplementedException();
	}

	public IConnection AddConnection(string name, string connectionType, RelativeKey connectionFrom, RelativeKey connectionTo)
	{
		throw new NotImplementedException();
	}

	public CustomMessageType AddCustomMessageType(string name)
	{
		throw new NotImplementedException();
	}

	public void AddDirtyChild(WorkInProgress work)
	{
		throw new NotImplementedException();
	}

	public void AddDirtySimObject(ISimObject item, WorkInProgress work)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Both AddEquation overloads throw, whether runChecks is true or false.
	/// </summary>
	public ILmEquation AddEquation(string name, string formula)
	{
		throw new NotImplementedException();
	}

	public ILmEquation AddEquation(string name, string formula, bool runChecks)
	{
		throw new NotImplementedException();
	}

	public void AddErrorMessage(string message)
	{
		throw new NotImplementedException();
	}

	public ExternalDllInterface AddExternalDllInterface(string name)
	{
		throw new NotImplementedException();
	}

	public ExternalDllInterface AddExternalDllInterface(string name, string dllName, string className)
	{
		throw new NotImplementedException();
	}

	public External AddExternalToInstance(ExternalDllInterface dllInfo)
	{
		throw new NotImplementedException();
	}

	public IGraphicalObject AddGraphicalObject(string name)
	{
		throw new NotImplementedException();
	}

	public IGraphicalObject AddGraphicalObject(string name, string prefix)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// The CanBeNull annotation only documents that name may be null. The call throws whatever
	/// value is passed.
	/// </summary>
	public IGroup AddGroup([JetBrains.Annotations.CanBeNull] string name)
	{
		throw new NotImplementedException();
	}

	public void AddHiddenSimObject(ISimObject simObject)
	{
		throw new NotImplementedException();
	}

	public IConnection AddInternalConnection(string name, string connectionType, RelativeKey connectionFrom, RelativeKey connectionTo)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// All four AddModel overloads throw, whatever the implementation type or source they are
	/// given.
	/// </summary>
	public LmModelBase AddModel(string name)
	{
		throw new NotImplementedException();
	}

	public LmModelBase AddModel(string name, LmModelBase source, LmModelImplementationType targetImplementation)
	{
		throw new NotImplementedException();
	}

	public LmModelBase AddModel(string name, LmModelImplementationType implementationType)
	{
		throw new NotImplementedException();
	}

	public LmModelBase AddModel(string name, PrimaryKey newModelType, LmModelImplementationType implementationType)
	{
		throw new NotImplementedException();
	}

	public IParameter AddParameter(string name)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// The whole of this class's reference bookkeeping is this add and the matching remove. Both
	/// pass their arguments unchanged to the owned SimulationReferenceSupport.
	/// </summary>
	public void AddReferencedBy(long simId, long modelInstanceId, short index)
	{
		// Example: AddReferencedBy(7, 1001, 2) reaches the store with exactly (7, 1001, 2). This
		// class does no validation or duplicate check, so any such handling is up to
		// SimulationReferenceSupport.
		this.simulationReferenceSupport.AddReferencedBy(simId, modelInstanceId, index);
	}

	/// <summary>
	/// Removal must use the same simId, modelInstanceId and index that were used to add.
	/// </summary>
	public void RemoveReferencedBy(long simId, long modelInstanceId, short index)
	{
		this.simulationReferenceSupport.RemoveReferencedBy(simId, modelInstanceId, index);
	}

	/// <summary>
	/// Propagating a change to referencing simulations is not supported here. This throws even
	/// though references are recorded.
	/// </summary>
	public void UpdateReference(SimulationReferenceSupport.PropagationReason reason, SimulationReferenceSupport.PropagationTarget targetType, long objectId = -1)
	{
		// The default objectId of -1 makes no difference, because the method throws for every
		// argument.
		throw new NotImplementedException();
	}
	public ILmShape AddShape(string name, string prefix)
	{
		throw new NotImplementedException();
	}

	public void AddSimObject(ISimObject simObject)
	{
		throw new NotImplementedException();
	}

	public IVariable AddSystemVariable(string name, string varType)
	{
		throw new NotImplementedException();
	}

	public IVariable AddVariable(string name)
	{
		throw new NotImplementedException();
	}

	public IVariable AddVariable(string name, string varType)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// The exception is raised before anything is added, so the caller's models list comes back
	/// unchanged.
	/// </summary>
	public void AllModelsRecursive(List<LmModelBase> models)
	{
		throw new NotImplementedException();
	}

	public bool CanUseAsConnectionModel(string portTemplate)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Both ChangeModelType overloads throw, so an instance cannot be switched to another type
	/// through this object.
	/// </summary>
	public ISimObject ChangeModelType(long handle, NameKey targetModelType)
	{
		throw new NotImplementedException();
	}

	public ISimObject ChangeModelType(string sourceModelName, NameKey targetModelType)
	{
		throw new NotImplementedException();
	}

	public void CheckVersionNumbers(int version)
	{
		throw new NotImplementedException();
	}

	public HashSet<string> ChildVariablesAndParametersRelativeNames()
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Throws. Recorded references can only be dropped one at a time through RemoveReferencedBy.
	/// </summary>
	public void ClearReference()
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// The method throws whether isLibNameChange is true or false. Compilation of this type never
	/// happens through this object.
	/// </summary>
	public void Compile(WorkInProgress work, bool isLibNameChange = false)
	{
		throw new NotImplementedException();
	}

	public void CompileAndValidate()
	{
		throw new NotImplementedException();
	}

	public void CompileAndValidateForTypePropagation()
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Searches for child models of a given type throw instead of returning false, so a scan for
	/// type usage has to catch the exception or skip this object.
	/// </summary>
	public bool ContainsChildModelWithModelType(PrimaryKey primaryKeyModelType)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Copy operations throw, so this object can be neither the source nor the target of a copy.
	/// </summary>
	public ISimObject CopyChild(ISimObject source, string newName)
	{
		throw new NotImplementedException();
	}

	public IGraphicalObject CopyGraphicalObject(IGraphicalObject source, string newName)
	{
		throw new NotImplementedException();
	}

	public ISimObject CopyItem(ISimObject parent, string newName)
	{
		throw new NotImplementedException();
	}

	public void CreateExternals()
	{
		throw new NotImplementedException();
	}

	public LmModelBase FetchSubmodelFromLibrary()
	{
		throw new NotImplementedException();
	}

	public FluidType FindFluidType(string fluidTypeName)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Lookups such as FindModel and the owner searches below throw before looking at their
	/// arguments.
	/// </summary>
	public LmModelBase FindModel(IEnumerable<string> names)
	{
		throw new NotImplementedException();
	}

	public LmModelBase FindOwnerFlowsheet()
	{
		throw new NotImplementedException();
	}

	public long[] FindOwners()
	{
		throw new NotImplementedException();
	}

	public LmModelBase FindTopModelWithChildren()
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// The class constraint on T is checked at compile time. At run time every T gets the
	/// exception.
	/// </summary>
	public T FindTypeInLibrary<T>(string typeName) where T : class
	{
		throw new NotImplementedException();
	}

	public ISimObject GetChildByHandle(long handle)
	{
		throw new NotImplementedException();
	}

	public ISimObject GetChildByName(string childName)
	{
		throw new NotImplementedException();
	}

	public ISimObject GetChildBySubmodelName(string childName)
	{
		throw new NotImplementedException();
	}

	public List<ISimObject> GetChildrenByName(string childName)
	{
		throw new NotImplementedException();
	}

	public string GetConditionMissingTooltip(string conditionName)
	{
		throw new NotImplementedException();
	}

	public List<string> GetDimensionChoices()
	{
		throw new NotImplementedException();
	}

	public List<IParameter> GetFluidParameters()
	{
		throw new NotImplementedException();
	}

	public IGraphicalObject GetGraphicalObject(string name)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Throws. The references recorded through AddReferencedBy cannot be read back through this
	/// method.
	/// </summary>
	public IList<long> GetModelInstancesId(long simulationId)
	{
		throw new NotImplementedException();
	}

	public void GetModelTypeUpdate(WorkInProgress workInProgress)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Both GetName overloads throw, so callers that need a name must read the Name property.
	/// </summary>
	public string GetName()
	{
		throw new NotImplementedException();
	}

	public string GetName(ISimObject optionalOwner)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// No object counter is kept, so new child ids cannot be issued from this object.
	/// </summary>
	public long GetNextObjectCount()
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Parameter and sim object lookups throw instead of returning null, so a missing-name case
	/// cannot be told apart from a found one.
	/// </summary>
	public IParameter GetParameter(string name)
	{
		throw new NotImplementedException();
	}

	public ISimObject GetSimObject(string name)
	{
		throw new NotImplementedException();
	}

	public ISimObject GetSimObject(long objectId)
	{
		throw new NotImplementedException();
	}

	public List<ISimObject> GetSimObjects(string name)
	{
		throw new NotImplementedException();
	}

	public List<IVariable> GetVariable(string name)
	{
		throw new NotImplementedException();
	}

	public bool HasItemTypeMismatch(string inputItemType)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// The Have checks throw instead of returning false, so an existence test cannot be used as a
	/// cheap guard before a lookup.
	/// </summary>
	public bool HaveParameter(string name)
	{
		throw new NotImplementedException();
	}

	public bool HaveScalarVariable(string name)
	{
		throw new NotImplementedException();
	}

	public bool HaveSimObject(string name)
	{
		throw new NotImplementedException();
	}

	public bool HaveSimObjects()
	{
		throw new NotImplementedException();
	}

	public bool HaveSubmodel(string name)
	{
		throw new NotImplementedException();
	}

	public bool HaveVariable(string name)
	{
		throw new NotImplementedException();
	}

	public bool IconsExists(string name)
	{
		throw new NotImplementedException();
	}

	public bool IsAncestorOf(ISimObject value)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// IsInstance, IsPort and IsTemplate all throw, so this object cannot be classified by asking
	/// it. Callers need a type check.
	/// </summary>
	public bool IsInstance()
	{
		throw new NotImplementedException();
	}

	public bool IsPort()
	{
		throw new NotImplementedException();
	}

	public bool IsTemplate()
	{
		throw new NotImplementedException();
	}

	public HashSet<string> ListFluidTypes()
	{
		throw new NotImplementedException();
	}

	public void LoadGraphicData()
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// A delete sequence that calls PreDelete first stops here, before any later cleanup step in
	/// that sequence.
	/// </summary>
	public void PreDelete()
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Rename handling throws, which matches NameChanged never firing. Renames reach only the Name
	/// property.
	/// </summary>
	public void ProcessNameChange(string oldName)
	{
		throw new NotImplementedException();
	}

	public void ProcessRename(ISimObject originator)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// All three RemoveChild overloads throw, whether the child is named by name, by name and id,
	/// or passed as an object.
	/// </summary>
	public ISimObject RemoveChild(string name)
	{
		throw new NotImplementedException();
	}

	public ISimObject RemoveChild(string name, long objectId)
	{
		throw new NotImplementedException();
	}

	public void RemoveChild(ISimObject child)
	{
		throw new NotImplementedException();
	}

	public void RemoveExternalFromInstance(ExternalDllInterface externalDllInfo)
	{
		throw new NotImplementedException();
	}

	public bool RemoveGraphicalObject(string name)
	{
		throw new NotImplementedException();
	}

	public void RemoveHiddenSimObject(ISimObject simObject)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// This takes a reference name and is separate from RemoveReferencedBy. Only the latter reaches
	/// the reference store.
	/// </summary>
	public bool RemoveReference(string referenceName)
	{
		throw new NotImplementedException();
	}

	public void RemoveSimObject(string name)
	{
		throw new NotImplementedException();
	}

	public void RemoveSimObject(ISimObject simObject)
	{
		throw new NotImplementedException();
	}

	public ISimObject RenameChild(ISimObject child, string newName)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Renaming curve types, fluid types or submodel types in a library cannot be applied to this
	/// object. Each of these throws before touching workInProgress.
	/// </summary>
	public void RenameCurveTypeParameter(string oldLibName, string newLibName, WorkInProgress workInProgress)
	{
		throw new NotImplementedException();
	}

	public void RenameFluidTypeParameter(string oldLibName, string newLibName, WorkInProgress workInProgress)
	{
		throw new NotImplementedException();
	}

	public void RenameSubmodelModelType(string oldLibName, string newLibName, WorkInProgress workInProgress)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Icons cannot be set, and IconsExists throws as well.
	/// </summary>
	public void SetDefaultIcon(string name)
	{
		throw new NotImplementedException();
	}

	public void SetIcon(string icon, bool isCurveIcon = false)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Both solve and analyze flag setters throw, so marking this object or its top object for a
	/// re-solve fails.
	/// </summary>
	public void SetNeedsSolveAnalyze(bool solveRequired, bool analyzeRequired, bool validateFlowsheetEquationsRequired)
	{
		throw new NotImplementedException();
	}

	public void SetNeedsSolveAnalyzeForTopObject(bool solveRequired, bool analyzeRequired, bool validateFlowsheetEquationsRequired)
	{
		throw new NotImplementedException();
	}

	public void SetupConditionsReferencedByPorts()
	{
		throw new NotImplementedException();
	}

	public void SetupConditionsReferencedBySubmodels()
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Revision comparison throws, even though Revision itself always reads 1.
	/// </summary>
	public bool SourceRevisionOutOfDate(ISimObject simObject)
	{
		throw new NotImplementedException();
	}

	public bool StopIntegrating()
	{
		throw new NotImplementedException();
	}

	public bool StopIntegratingTopObject()
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// The TryGet methods here throw instead of returning false, so the usual try pattern does not
	/// hold. The out argument is never assigned, because the exception leaves the method first.
	/// </summary>
	public bool TryGetChildByName(string childName, out ISimObject child)
	{
		throw new NotImplementedException();
	}

	public bool TryGetChildBySubmodelName(string childName, out ISimObject child)
	{
		throw new NotImplementedException();
	}

	public bool TryGetChildrenByName(string childName, out List<ISimObject> children)
	{
		throw new NotImplementedException();
	}

	public bool TryGetCondition(string name, out IAbstractCondition abstractCondition)
	{
		throw new NotImplementedException();
	}

	public bool TryGetConnection(string name, out IConnection connection)
	{
		throw new NotImplementedException();
	}

	public bool TryGetEquation(string name, out ILmEquation equation)
	{
		throw new NotImplementedException();
	}

	public bool TryGetExternalDllInterface(string name, out ExternalDllInterface externalDllInterface)
	{
		throw new NotImplementedException();
	}

	public bool TryGetParameter(string name, out IParameter parameter)
	{
		throw new NotImplementedException();
	}

	public bool TryGetSimObject(string name, out ISimObject simObject)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Neither recursive overload searches the dictionary it is given. Each throws no matter what
	/// that dictionary contains.
	/// </summary>
	public bool TryGetSimObjectRecursive<T>(ILmReadOnlySimObjectDictionary<T> simObjects, string name, out T simObject) where T : ISimObject
	{
		throw new NotImplementedException();
	}

	public bool TryGetSimObjectRecursive<T>(IReadOnlySimObjectListDictionary<T> simObjects, string name, out T simObject) where T : ISimObject
	{
		throw new NotImplementedException();
	}

	public bool TryGetSimObjects(string name, out List<ISimObject> simObjects)
	{
		throw new NotImplementedException();
	}

	public bool TryGetSimObjectsRecursive<T>(IReadOnlySimObjectListDictionary<T> simObjects, string name, out List<T> simObject) where T : ISimObject
	{
		throw new NotImplementedException();
	}

	public bool TryGetVariable(string name, out List<IVariable> variables)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// This overload returns a single variable, while the one above returns a list. Both throw.
	/// </summary>
	public bool TryGetVariable(string name, out IVariable variables)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Unique name generation throws, so names for new children cannot be worked out here.
	/// </summary>
	public string UniqueName(string root)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// The three unit-of-work handlers throw, so dirty, new and removed items cannot be applied to
	/// this object.
	/// </summary>
	public void UpdateDirtyItems(UnitOfWorkMsg work)
	{
		throw new NotImplementedException();
	}

	public void UpdateError()
	{
		throw new NotImplementedException();
	}

	public void UpdateFluidTypeAvailability()
	{
		throw new NotImplementedException();
	}

	public void UpdateHelp(WorkInProgress updates)
	{
		throw new NotImplementedException();
	}

	public void UpdateNewItems(UnitOfWorkMsg work)
	{
		throw new NotImplementedException();
	}

	public void UpdateRemovedItems(UnitOfWorkMsg work)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// This is an explicit interface implementation, so it is reached only through an
	/// IGraphicalContainer reference. It throws like the other graphical members.
	/// </summary>
	T IGraphicalContainer.GetDescendent<T>(string path)
	{
		throw new NotImplementedException();
	}

	// Not among the members this stand-in supports.
	public IConnection AddConnection(string name, string connectionType) => throw new NotImplementedException();

	/// <summary>
	/// Clearing the key cache throws, which matches PrimaryKeyDictionary being unreadable.
	/// </summary>
	public void ClearPrimaryKeyCache() => throw new NotImplementedException();

	/// <summary>
	/// A call made through an ExtensionModelType reference binds to this public method, and a call
	/// through IGraphicalContainer binds to the explicit one above. Both throw.
	/// </summary>
	public T GetDescendent<T>(string path) where T : class, ISimObject => throw new NotImplementedException();
}
