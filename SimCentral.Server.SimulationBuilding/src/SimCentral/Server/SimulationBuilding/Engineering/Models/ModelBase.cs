/*
 * An abstract model node that holds parameters, variables, conditions, connections, equations,
 * trends, submodels, ports and connectors. Nearly all of that content lives in a ModelKernel (the
 * ModelBaseKernel alias) that each instance creates, and the properties and lookup methods below
 * read straight from it. The constructors differ by source: a bare top model, an implementation
 * type with an optional model type key, a library template (LmModelBase), another ModelBase, or a
 * reference instance whose kernel, error state and externals are shared with this one. Several
 * constructors call Instantiate with a WorkInProgress only when a model type key is set and
 * instantiation was requested. The remaining members walk the submodel tree in several orders,
 * resolve nested submodels by name path, and register or remove fluid and instance ids on the
 * owning Simulation.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
    using Ixvoto.RuleEngine;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.DependencyContainer;
    using MoreLinq;
    using SimCentral.Server.HistorianProvider.Interfaces;
    using SimCentral.Server.LibraryManagement.Engineering.Curves;
    using SimCentral.Server.LibraryManagement.Engineering.Fluids;
    using SimCentral.Server.LibraryManagement.Engineering.Models;
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.Repository.Interfaces;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Engineering.Conditions;
    using SimCentral.Server.SimulationBuilding.Engineering.Connections;
    using SimCentral.Server.SimulationBuilding.Engineering.Equations;
    using SimCentral.Server.SimulationBuilding.Engineering.Errors;
    using SimCentral.Server.SimulationBuilding.Engineering.ExternalEquations;
    using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.SimulationBuilding.Engineering.Trends;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using IModelType = SimCentral.Server.SimulationBuilding.Interfaces.IModelType;
    using IGraphicalContainer = SimCentral.Server.SimulationBuilding.Interfaces.IGraphicalContainer;
    using ModelKernel = SimCentral.Server.SimulationBuilding.Engineering.Models.ModelBaseKernel;

    /// <summary>
    /// The model which holds instance of other different item....Parameters, variables, Submodels etc
    /// </summary>
    [Obsolete("ModelBase design is deprecated in perf")]
    public abstract partial class ModelBase : GraphicalContainer, IErrorReport, IIntModelBase, IModelBase, IModelInstance, ISimObject, IDataExtension, IGraphicalContainer, IModelType
    {
        private const int IndexIndicateStructureErrorEquation = -5;
        public bool SwitchFromSingleToMultipleInProgress;

        public const string InputErrorTooltip = "One or more equations have input errors.";

        /// <summary>
        /// Prefix for variable reference name in CAL Trends
        /// </summary>
        private const string VariableReferencePrefix = "VariableRef ";

        private const double InputPortXDimensionOfDummyModel = 0d;
        private const double OutputPortXDimensionOfDummyModel = 90.75;
        private const double HeightOfDummyModel = 102.5;
        public const double DefaultIconHeight = 68d;
        public const double DefaultIconWidth = 50d;
        /// <summary>
        /// Composite format with alignment: five spaces of indent, the first argument left-aligned
        /// in a 30-character field, the second left-aligned in 25 characters, then the third
        /// unpadded. For example, arguments "Pump1", "Inlet", 2 give five spaces, "Pump1" plus 25
        /// spaces, "Inlet" plus 20 spaces, then "2".
        /// </summary>
        private const string ConnectionCountReportFormat = "     {0,-30} {1,-25} {2}";
        /// <summary>
        /// Two spaces of indent, the first argument left-aligned in a 30-character field, then the
        /// second argument unpadded.
        /// </summary>
        private const string ErrorReportHeaderFormat = "  {0,-30} {1}";

        /// <summary>
        /// Set once by every constructor path. It is passed to the kernel's
        /// UpdateAllowChildrenTypesProperties and checked by IsPort before port styling is copied
        /// from a source.
        /// </summary>
        private ModelImplementationType implementation;
        /// <summary>
        /// Holds all child content. Reset replaces it with a new kernel. The reference constructor
        /// assigns another instance's kernel here, so after that both instances read and write the
        /// same children.
        /// </summary>
        private ModelKernel kernel;
        private List<NameKey> missingFluidTypes;
        private List<NameKey> missingCurveTypes;
        private List<NameKey> suppressedPropagationFluidTypes;
        private List<NameKey> suppressedPropagationCurveTypes;
        private List<NameKey> suppressedPropagationModelTypes;
        /// <summary>
        /// Model type key. Constructors that can instantiate skip Instantiate while this is null.
        /// SetModelType(implementation, key) stores it only for the flattened implementation kinds.
        /// </summary>
        private NameKey modelType;
        private string submodelName;
        private DirectionType direction;
        private Orientation orientation;
        private int connectionCount;
        private bool modelTypeDeleted;
        private bool modelTypeMissing;
        private string errorDueToConnectedParameters;
        private bool childrenModelTypeMissing;
        private NonLeafErrorState errorState;
        /// <summary>
        /// The library template or source model this instance was built from. It is read back
        /// through SourceModelType, for example by the reference constructor.
        /// </summary>
        private ILmModelBase sourceModelType;
        /// <summary>
        /// Readonly, so each constructor assigns it. The reference constructor gets it through the
        /// constructor it chains to.
        /// </summary>
        private readonly IDataExtension modelDataExtension;

        private readonly object locker = new object();
        /// <summary>
        /// Replaced by Reset and shared with another instance by the reference constructor, in the
        /// same way as the kernel.
        /// </summary>
        private List<External> externals = new List<External>();
        /// <summary>
        /// Defaults used when no source is copied. The copy paths overwrite these from the source.
        /// The three port styling fields are overwritten only when both this model and the source
        /// are ports.
        /// </summary>
        private bool isValidAsSubmodel = true;
        private string validationMsg = string.Empty;
        private string portLineThickness = string.Empty;
        private string portLineColor = string.Empty;
        private string portLineStyle = string.Empty;
        /// <summary>
        /// The list is created on first access to Value, so models that never record a port
        /// connector warning don't allocate it.
        /// </summary>
        private readonly Lazy<List<NameKey>> internalPortConnectorsInWarning = new Lazy<List<NameKey>>();

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ModelBase" /> class. This constructor
        /// is used only for the model which is top model (e.g. RootModel of the simulation)
        /// </summary>
        /// <param name="owner">It can't be null. The owner is Simulation for the master RootModel</param>
        /// <param name="name">The name should be unique among the other RootModel(which are children of
        /// simulation). Simulation can have only one model as a child. So name of this model will be unique
        /// in a simulation</param>
        /// <param name="modelTypeKey">It can be null if ModelInstanceType is Undefined</param>
        protected ModelBase(ISimObject owner, string name, NameKey modelTypeKey, string lightweight)
            : base(owner, name, SimObject.ItemTypes.Model)
        {
            // The error state is created here and the kernel inside SetFields. InitializeCorePart
            // runs last, after the kernel and model type key are set. The implementation is always
            // FlattenedModel on this path, whatever the key, and nothing is instantiated.
            this.modelDataExtension = new DataExtension();
            this.errorState = new NonLeafErrorState(this);
            this.SetFields(modelTypeKey);
            this.SetModelType();

            this.InitializeCorePart();
        }

        /// <summary>
        /// Unlike the implementation-type overload, this one does not call
        /// UpdateAllowChildrenTypesProperties and does not create the error state.
        /// </summary>
        private void SetFields(NameKey modelTypeKey)
        {
            this.kernel = new ModelKernel(this);
            this.implementation = ModelImplementationType.FlattenedModel;
            this.modelType = modelTypeKey;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ModelBase" /> class.
        /// </summary>
        /// <param name="implementation">The model instance type</param>
        protected ModelBase(ISimObject owner, string name, Interfaces.ModelImplementationType implementation, NameKey modelTypeKey)
            : base(owner, name, SimObject.ItemTypes.Model)
        {
            // SetFields creates the kernel and error state before SetModelType(implementation,
            // key) decides whether the key is kept. Instantiate is then called unconditionally,
            // even when the key was dropped because the implementation is not a flattened kind.
            this.modelDataExtension = new DataExtension();
            this.SetFields(implementation);
            this.SetModelType(implementation, modelTypeKey);
            this.SetModelType();
            this.Instantiate(new WorkInProgress());
        }

        /// <summary>
        /// Gives this instance fresh error state, kernel and externals. After the reference
        /// constructor this detaches the instance from the objects it shared. Existing children are
        /// not carried over to the new kernel.
        /// </summary>
        internal void Reset()
        {
            this.errorState = new NonLeafErrorState(this);
            this.kernel = new ModelKernel(this);
            this.externals = new List<External>();

            this.IsModelReference = false;
        }

        /// <summary>
        /// The kernel must exist before UpdateAllowChildrenTypesProperties is called on it, so the
        /// order of these steps matters.
        /// </summary>
        private void SetFields(ModelImplementationType implementation)
        {
            this.errorState = new NonLeafErrorState(this);
            this.kernel = new ModelKernel(this);
            this.implementation = implementation;

            this.kernel.UpdateAllowChildrenTypesProperties(implementation);
        }

        /// <summary>
        /// For example, with DynamicFlattenedModel and key K, modelType becomes K. With any other
        /// implementation, modelType keeps its previous value, which is null in a new instance.
        /// </summary>
        private void SetModelType(ModelImplementationType implementation, NameKey modelTypeKey)
        {
            if (implementation == ModelImplementationType.DynamicFlattenedModel || implementation == ModelImplementationType.FlattenedModel)
            {
                this.modelType = modelTypeKey;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ModelBase" /> class. It can't be treated as a copy constructor
        /// , but it will be in most of the cases. The owner as a table of contents in LM and for simulation,
        /// it has to be a simulation(which has RootModels).
        /// </summary>
        /// <param name="owner">It could be a LmModelCategory or a Simulation(which doesn't define template)</param>
        /// <param name="name">The name should be unique with in the same level. So in a Simulation, where all the
        /// items are at the same level. So it should be unique with respect to other RootModel</param>
        /// <param name="template">It can't be null. It defines the definition for the model. In case of LM, the
        /// model templates of the LM template tree or from XLM. In case of Simulation(RootModel). They are always taken from LM.
        /// But to sync any updates happended in LM, need to take them from XML and create. In this case,
        /// also it can be broken because it could node present in the LM</param>
        /// <param name="implementation">The value can't be undefined. It defines Model implementation type. In the case
        /// of copy constructor of model, it will always from type ModelTemplate. User has to select one of
        /// the implementation in the UI.</param>
        protected ModelBase(ModelBase owner, string name, LmModelBase template, ModelImplementationType implementationType)
            : base(owner, name, template, SimObject.ItemTypes.Model)
        {
            // The template and implementation type are validated before any template member is
            // read. An ArgumentNullException or ArgumentException stops construction early.
            this.modelDataExtension = new DataExtension();
            this.errorState = new NonLeafErrorState(this);

            ValidateModelTypeAndImplementationType(template, implementationType);
            // The direction is copied only for DynamicFlattenedModel. Other implementation types
            // keep the default DirectionType value.
            this.SetDirection(template, implementationType);

            // The model type key falls back to the template's PrimaryKey when ModelTypeKey is
            // null. This path records the template as sourceModelType but neither instantiates nor
            // copies children.
            this.SetFields(template, template.ModelTypeKey ?? template.PrimaryKey, implementationType);
            this.SetSubmodelName(template);
        }

        private void SetFields(LmModelBase template, NameKey templateKey, ModelImplementationType implementationType)
        {
            this.kernel = new ModelKernel(this);
            this.implementation = implementationType;
            this.modelType = templateKey ?? template.PrimaryKey;
            this.sourceModelType = template;
            this.InitializeCorePart();
        }

        /// <summary>
        /// An empty or null template submodel name leaves submodelName unchanged, which is null on
        /// this path.
        /// </summary>
        private void SetSubmodelName(LmModelBase template)
        {
            if (!string.IsNullOrEmpty(template.SubmodelName))
            {
                this.submodelName = template.SubmodelName;
            }
        }

        private void SetDirection(LmModelBase template, ModelImplementationType implementationType)
        {
            if (implementationType == ModelImplementationType.DynamicFlattenedModel)
            {
                // The direction is converted by name. Enum.Parse against LmModelDirectionType
                // throws ArgumentException if the template's name is not a member, and the parsed
                // value is then cast to DirectionType.
                this.direction = (DirectionType)Enum.Parse(typeof(LmModelDirectionType), template.Direction.ToString());
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ModelBase" /> class.
        /// </summary>
        /// <param name="owner">Either model instance or LM (ModelCategory)</param>
        /// <param name="name">Name of the model instance</param>
        /// <param name="source">The template of the source. It can't be null</param>
        protected ModelBase(ISimObject owner, string name, LmModelBase source, ModelImplementationType implementationType, bool instantiate, bool lightweight)
            : base(owner, name, source, SimObject.ItemTypes.Model)
        {
            // The lightweight path does the shared initialisation only: it neither instantiates
            // nor copies children, and it clears the submodel name that InitializeModelBase copied
            // from the source.
            this.modelDataExtension = new DataExtension();
            this.InitializeModelBase(owner, source, implementationType, instantiate);

            this.submodelName = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ModelBase" /> class.
        /// </summary>
        /// <param name="owner">Either model instance or LM (ModelCategory)</param>
        /// <param name="name">Name of the model instance</param>
        /// <param name="source">The template of the source. It can't be null</param>
        protected ModelBase(ISimObject owner, string name, LmModelBase source, ModelImplementationType implementationType, bool instantiate)
            : base(owner, name, source, SimObject.ItemTypes.Model)
        {
            // Either builds children from the model type or copies them from the source kernel,
            // never both. The instantiate flag is also passed to CopyConstructorChildren.
            this.modelDataExtension = new DataExtension();
            this.InitializeModelBase(owner, source, implementationType, instantiate);

            // Instantiation needs both a model type key and the caller's request. Otherwise the
            // source's KernelDeprecated children are copied instead.
            if (!ReferenceEquals(this.modelType, null) && instantiate)
            {
                this.Instantiate();
            }
            else
            {
                this.kernel.CopyConstructorChildren(source.KernelDeprecated, instantiate);
            }
        }

        private void Instantiate()
        {
            // Clears the submodel name copied from the source before building children from the
            // model type.
            this.submodelName = null; 
            this.Instantiate(new WorkInProgress());
        }
        

        private void InitializeModelBase(ISimObject owner, LmModelBase source, ModelImplementationType implementationType, bool instantiate)
        {
            // Validation comes first so that a null source or Undefined type throws before the
            // source is read. The kernel is created before CopyConstructorModelType and
            // UpdateAllowChildrenTypesProperties, which both run against it. The owner is passed
            // as IModelBase, which is null when the owner does not implement that interface.
            ValidateModelTypeAndImplementationType(source, implementationType);

            this.errorState = new NonLeafErrorState(this);
            this.kernel = new ModelKernel(this);
            this.CopyConstructorModelType(owner, source, instantiate, owner as IModelBase);
            this.sourceModelType = source;
            this.implementation = implementationType;
            this.kernel.UpdateAllowChildrenTypesProperties(implementationType);
            // Enum.Parse throws ArgumentException if the source direction's name is not an
            // LmModelDirectionType member.
            this.direction = (DirectionType)Enum.Parse(typeof(LmModelDirectionType), source.Direction.ToString());
            this.submodelName = source.SubmodelName;

            this.isValidAsSubmodel = source.IsValidAsSubmodel;
            this.validationMsg = source.ValidationMsg;
            this.CanvasBackgroundColor = source.CanvasBackgroundColor;
            // Port styling and connection count are copied only when this instance's
            // implementation is a port kind and the source is itself a port. Otherwise the
            // empty-string defaults and zero count remain.
            if (IsPort(this.implementation) && source.IsPort())
            {
                this.portLineColor = source.PortLineColor;
                this.portLineStyle = source.PortLineStyle;
                this.portLineThickness = source.PortLineThickness;
                this.connectionCount = source.ConnectionCount;
            }

            this.ModelTypeParameter = source.ModelTypeParameter;
        }

        /// <summary>
        /// Copy Constructor (Part copy constructor)
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="name"></param>
        /// <param name="source"></param>
        /// <param name="implementation"></param>
        protected ModelBase(ISimObject owner, string name, ModelBase source, ModelImplementationType implementationType, bool instantiate)
            : base(owner, name, source, SimObject.ItemTypes.Model)
        {
            // The steps run in order: validate, create the error state and kernel, resolve the
            // model type, copy fields and port values, then optionally instantiate. When not
            // instantiating, this path copies no children, and it sets neither sourceModelType nor
            // ModelTypeParameter. The owner is passed as ModelBase, which is null for other owner
            // types.
            this.modelDataExtension = new DataExtension();
            ValidateModelTypeAndImplementationType(source, implementationType);

            this.errorState = new NonLeafErrorState(this);
            this.kernel = new ModelKernel(this);
            this.CopyConstructorModelType(owner, source, instantiate, owner as ModelBase);

            this.ModelBaseSetFields(source, implementationType);
            this.SetPortValues(source);
            this.ConditionallyInstantiate(instantiate);
        }

        /// <summary>
        /// Instantiation happens only when a model type key was resolved and the caller asked for
        /// it. Otherwise the model is left without built children.
        /// </summary>
        private void ConditionallyInstantiate(bool instantiate)
        {
            if (!ReferenceEquals(this.modelType, null) && instantiate)
            {
                this.submodelName = null;
                this.Instantiate(new WorkInProgress());
            }
        }

        /// <summary>
        /// Relies on the kernel created by the constructor. The direction parse throws
        /// ArgumentException if the source direction's name is not an LmModelDirectionType member.
        /// </summary>
        private void ModelBaseSetFields(ModelBase source, ModelImplementationType implementationType)
        {
            this.implementation = implementationType;
            this.kernel.UpdateAllowChildrenTypesProperties(implementationType);
            this.direction = (DirectionType)Enum.Parse(typeof(LmModelDirectionType), source.Direction.ToString());
            this.submodelName = source.SubmodelName;

            this.isValidAsSubmodel = source.IsValidAsSubmodel;
            this.validationMsg = source.ValidationMsg;
            this.CanvasBackgroundColor = source.CanvasBackgroundColor;
        }

        private void SetPortValues(ModelBase source)
        {
            if (IsPort(this.implementation) && source.IsPort())
            {
                this.portLineColor = source.PortLineColor;
                this.portLineStyle = source.PortLineStyle;
                this.portLineThickness = source.PortLineThickness;
                this.connectionCount = source.ConnectionCount;
            }
        }

        /// <summary>
        /// Guards every copy and template path. A null source throws ArgumentNullException for
        /// parameter "source", and Undefined throws ArgumentException.
        /// </summary>
        private static void ValidateModelTypeAndImplementationType(ISimObject source, ModelImplementationType implementationType)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source", "The model type can't be empty");
            }

            if (implementationType == ModelImplementationType.Undefined)
            {
                throw new ArgumentException("Model Copy constructor can't be an unknown implementation type");
            }
        }

        /// <summary>
        /// Model constructor with reference.
        /// </summary>
        protected ModelBase(ISimObject owner, string name, ModelBase reference)
            : this(owner, name, (LmModelBase)reference.SourceModelType, reference.Implementation, false, true)
        {
            // Chains with instantiate false and lightweight true, so no children are built. The
            // kernel and error state created during chaining are then discarded in favour of the
            // reference's own objects, so this instance and the reference see the same content.
            // SourceModelType must be an LmModelBase, or the cast throws InvalidCastException.
            this.kernel = reference.kernel;
            this.errorState = reference.errorState;
            this.externals = reference.externals;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ModelBase" /> class.
        /// </summary>
        /// <param name="owner">ModelInstance</param>
        /// <param name="name">Name of the model</param>
        /// <param name="implemenation">Value can't be Undefined</param>
        protected ModelBase(ISimObject owner, string name, ModelImplementationType implementationType)
            : base(owner, name, SimObject.ItemTypes.Model)
        {
            // No source is involved, so nothing is validated and the implementation type is stored
            // as given. InitializeCorePart runs before InitializeIconForConnector.
            this.modelDataExtension = new DataExtension();
            this.errorState = new NonLeafErrorState(this);
            this.kernel = new ModelKernel(this);

            this.implementation = implementationType;
            this.InitializeCorePart();

            this.InitializeIconForConnector();
        }
        #endregion

        #region New Properties
        /// <summary>
        /// Paired with ObjectId when the instance entry is removed from the simulation in
        /// RemoveInstanceAndChildReferencesInSimulation.
        /// </summary>
        public long SourceModelObjectId { get; set; }

        public int Sequence { get; set; }

        public ModelKernel Kernel
        {
            get
            {
                return this.kernel;
            }
        }

        public bool MarkToBeDeleted { get; set; }

        /// <summary>
        /// The base returns null rather than an empty sequence, so callers must check for null
        /// unless a derived class overrides this.
        /// </summary>
        public virtual IEnumerable<ModelBase> Elements
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Also null in the base class unless overridden.
        /// </summary>
        public virtual IEnumerable<string> ElementsIndexNames
        {
            get
            {
                return null;
            }
        }

        public bool IgnoreFirstSave { get; set; }
        #endregion
        #region New Methods

        private ISet<string> MissingReplaceableModels { get; } = new HashSet<string>();

        public string ModelTypeParameter { get; set; }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets Get the ParameterDictionary
        /// </summary>
        [Obsolete("Perf: Should Use the GetParameters()")]
        public IReadOnlySimObjectDictionary<IParameterInstance> ParameterDictionary
        {
            [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1620:Documentation text must begin with A", Justification = "Documentation text can be Empty, but if it is present then it doesnt have to start with 'A'")]
            [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1621:Documentation text must begin with A", Justification = "Documentation text can be Empty, but if it is present then it doesnt have to start with 'A'")]

            get
            {
                // Each dictionary property in this region returns the kernel's own dictionary.
                // After Reset or the reference constructor, they reflect whichever kernel is
                // current.
                return this.kernel.ParameterDictionary;
            }
        }

        /// <summary>
        /// Gets the ConditionDictionary
        /// </summary>
        [Obsolete("Perf: Should Use GetConditions()")]
        public IReadOnlySimObjectDictionary<AbstractCondition> ConditionDictionary
        {
            [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1620:Documentation text must begin with A", Justification = "Documentation text can be Empty, but if it is present then it doesnt have to start with 'A'")]
            [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1621:Documentation text must begin with A", Justification = "Documentation text can be Empty, but if it is present then it doesnt have to start with 'A'")]

            get
            {
                return this.kernel.ConditionDictionary;
            }
        }

        /// <summary>
        /// Gets the ConnectionDictionary. This is obsolete. Please use GetConnection object instead
        /// </summary>
        [Obsolete("Perf: There shoul not be any reason to use this in perf code")]
        public IReadOnlySimObjectDictionary<Connection> ConnectionDictionary
        {
            [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1620:Documentation text must begin with A", Justification = "Documentation text can be Empty, but if it is present then it doesnt have to start with 'A'")]
            [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1621:Documentation text must begin with A", Justification = "Documentation text can be Empty, but if it is present then it doesnt have to start with 'A'")]

            get
            {
                return this.kernel.ConnectionDictionary;
            }
        }

        /// <summary>
        /// Gets the ModelConnectorDictionary
        /// </summary>
        [Obsolete("Perf: Should Use GetConnectors()")]
        public IReadOnlySimObjectDictionary<PortConnector> ModelConnectorDictionary
        {
            [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1620:Documentation text must begin with A", Justification = "Documentation text can be Empty, but if it is present then it doesnt have to start with 'A'")]
            [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1621:Documentation text must begin with A", Justification = "Documentation text can be Empty, but if it is present then it doesnt have to start with 'A'")]

            get
            {
                return this.kernel.ModelConnectorDictionary;
            }
        }

        /// <summary>
        /// Gets Get the VariableDictionary; returns the variables of the current model
        /// e.g. SystemState of IntFiveXNulls
        /// </summary>
        [Obsolete("Perf: Should directly access the class Variables property to access variable. If we have only the interface, then use GetVariables(), but we should limit that usage because there is overhead that would create additional collection and temporary instance object for every variables")]
        public IReadOnlySimObjectDictionary<IVariableInstance> VariableDictionary
        {
            [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1620:Documentation text must begin with A", Justification = "Documentation text can be Empty, but if it is present then it doesnt have to start with 'A'")]
            [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1621:Documentation text must begin with A", Justification = "Documentation text can be Empty, but if it is present then it doesnt have to start with 'A'")]

            get
            {
                return this.kernel.VariableDictionary;
            }
        }

        /// <summary>
        /// Gets the Equation dictionary
        /// </summary>
        [Obsolete("Perf: Should Use GetEquations()")]
        public IReadOnlySimObjectDictionary<Equation> EquationDictionary
        {
            [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1620:Documentation text must begin with A", Justification = "Documentation text can be Empty, but if it is present then it doesnt have to start with 'A'")]
            [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1621:Documentation text must begin with A", Justification = "Documentation text can be Empty, but if it is present then it doesnt have to start with 'A'")]

            get
            {
                return this.kernel.EquationDictionary;
            }
        }

        /// <summary>
        /// Gets the model instance dictionary
        /// </summary>
        [Obsolete("Perf: Should Use the class Models property to access submodel. If we have only the interface, then use GetAllSubmodels(), but we should limit that usage because there is overhead that would create additional collection")]
        public IReadOnlySimObjectDictionary<ModelBase> ModelInstanceDictionary
        {
            [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1620:Documentation text must begin with A", Justification = "Documentation text can be Empty, but if it is present then it doesnt have to start with 'A'")]
            [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1621:Documentation text must begin with A", Justification = "Documentation text can be Empty, but if it is present then it doesnt have to start with 'A'")]

            get
            {
                return this.kernel.ModelInstanceDictionary;
            }
        }

        /// <summary>
        /// Gets the Port instance dictionary
        /// </summary>
        [Obsolete("Perf: Should Use GetPorts()")]
        public IReadOnlySimObjectDictionary<ModelBase> PortInstanceDictionary
        {
            [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1620:Documentation text must begin with A", Justification = "Documentation text can be Empty, but if it is present then it doesnt have to start with 'A'")]
            [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1621:Documentation text must begin with A", Justification = "Documentation text can be Empty, but if it is present then it doesnt have to start with 'A'")]

            get
            {
                return this.kernel.PortInstanceDictionary;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether it is a simple instance or its a complex instance. Exp 1: instance of a model variable is a "SimpleInstance".
        /// If the instance of a variable is model declaration (TagHmiInput) which internally consist of variables, so this instance of model declaration is "model reference".
        /// </summary>
        public bool IsModelReference
        {
            get;
            // Only this class and derived classes can set this. Reset sets it back to false.
            protected set;
        }

        /// <summary>
        /// Gets a value indicating whether [has fluid in template].
        /// </summary>
        public bool HasFluidInTemplate
        {
            get
            {
                // Scans the parameters on every call and stops at the first Fluid parameter. It
                // returns false when the model has no parameters.
                return this.ParameterDictionary.Any(item => (item.ParameterDataType == ParameterDataType.Fluid));
            }
        }

        /// <summary>
        /// Gets a value indicating whether [has curve in template].
        /// </summary>
        public bool HasCurveInTemplate
        {
            get
            {
                // Same scan as HasFluidInTemplate, looking for a Curve parameter.
                return this.ParameterDictionary.Any(item => (item.ParameterDataType == ParameterDataType.Curve));
            }
        }

        internal bool IsDeletedAsPartOfModelConversion
        {
            get;
            set;
        }
        #endregion

        #region Methods
        //// Its to iterate whole tree. Be carefull on the usage
        public void DeepFirstBrowseModelPorts(Action<ModelBase> actionBlock)
        {
            // Visits this model and every submodel and port below it, but not connectors. Each
            // visit runs actionBlock on its own task on TaskScheduler.Current, so visits can
            // overlap and their order isn't fixed, and actionBlock must tolerate concurrent calls.
            // The tree is walked on the calling thread while the tasks run.
            var taskList = new List<Task>();

            var stackOperation = new Stack<ModelBase>();
            stackOperation.Push(this);
            while (stackOperation.Count > 0)
            {
                var inputModel = stackOperation.Pop();

                // The model is passed as task state instead of being captured, so each task
                // receives the model popped for it.
                taskList.Add(Task.Factory.StartNew((model) =>
                {
                    actionBlock.Invoke((ModelBase)model);
                }, inputModel, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Current));

                // Submodels are pushed before ports, so the stack pops ports first. Tasks may
                // still finish in any order.
                PushModelInstanceDictionary(inputModel, stackOperation);
                PushPortInstanceDictionary(inputModel, stackOperation);
            }

            // Blocks until every task finishes. If any actionBlock threw, WaitAll throws an
            // AggregateException after all tasks are done.
            Task.WaitAll(taskList.ToArray());
        }

        private static void PushPortInstanceDictionary(ModelBase model, Stack<ModelBase> stack)
        {
            foreach (var child in model.PortInstanceDictionary)
            {
                stack.Push(child);
            }
        }

        private static void PushModelInstanceDictionary(ModelBase model, Stack<ModelBase> stack)
        {
            foreach (var child in model.ModelInstanceDictionary)
            {
                stack.Push(child);
            }
        }

        /// <summary>
        /// Pre-order walk over submodels only, with siblings sorted by SequenceId at each level and
        /// ports and connectors skipped. For example, if A has children B (SequenceId 2) and C
        /// (SequenceId 1), and C has D, the walk yields C, D, B. It is evaluated lazily, one nested
        /// iterator per level.
        /// </summary>
        public IEnumerable<ModelBase> DeepFirstBrowseOnlySubmodels
        {
            get
            {
                foreach (var submodel in this.kernel.ModelInstanceDictionary.OrderBy(model => model.SequenceId))
                {
                    yield return submodel;

                    foreach (var subinstance in submodel.DeepFirstBrowseOnlySubmodels)
                    {
                        yield return subinstance;
                    }
                }
            }
        }

        /// <summary>
        /// Pre-order walk in dictionary order with no sorting: first submodels and ports with their
        /// subtrees, then connectors with theirs. Because the recursion calls this property,
        /// connectors are included at every depth.
        /// </summary>
        public IEnumerable<ModelBase> DeepFirstBrowseSubmodels
        {
            get
            {
                foreach (var model in this.DeepFirstSubmodelsAndPorts())
                {
                    yield return model;
                }

                foreach (var submodel in this.kernel.ModelConnectorDictionary)
                {
                    yield return submodel;

                    foreach (var subinstance in submodel.DeepFirstBrowseSubmodels)
                    {
                        yield return subinstance;
                    }
                }
            }
        }

        /// <summary>
        /// Each child is yielded before its subtree. The recursion goes through
        /// DeepFirstBrowseSubmodels, so the subtrees also include connectors.
        /// </summary>
        private IEnumerable<ModelBase> DeepFirstSubmodelsAndPorts()
        {
            foreach (var submodel in this.kernel.ModelInstanceDictionary)
            {
                yield return submodel;

                foreach (var subinstance in submodel.DeepFirstBrowseSubmodels)
                {
                    yield return subinstance;
                }
            }

            foreach (var submodel in this.kernel.PortInstanceDictionary)
            {
                yield return submodel;

                foreach (var subinstance in submodel.DeepFirstBrowseSubmodels)
                {
                    yield return subinstance;
                }
            }
        }

        ////BFS
        public IEnumerable<ModelBase> BreadthFirstBrowseSubmodels
        {
            // Each child's whole subtree is yielded before the child itself, group by group:
            // submodels, then ports, then connectors. For a chain A, B, C browsed from A, the
            // order is C then B, and A itself is never yielded.
            get
            {
                foreach (var submodel in this.kernel.ModelInstanceDictionary)
                {
                    foreach (var subinstance in submodel.BreadthFirstBrowseSubmodels)
                    {
                        yield return subinstance;
                    }

                    yield return submodel;
                }

                foreach (var submodel in this.kernel.PortInstanceDictionary)
                {
                    foreach (var subinstance in submodel.BreadthFirstBrowseSubmodels)
                    {
                        yield return subinstance;
                    }

                    yield return submodel;
                }

                foreach (var submodel in this.kernel.ModelConnectorDictionary)
                {
                    foreach (var subinstance in submodel.BreadthFirstBrowseSubmodels)
                    {
                        yield return subinstance;
                    }

                    yield return submodel;
                }
            }
        }

        public bool HideLibraryObject
        {
            get;
            set;
        }

        /// <summary>
        /// Resolves a path one level per name through GetSubModelByOriginalSubmodelLastName. For
        /// example, ["Pump", "Valve"] finds Pump under this model and then Valve under Pump. A
        /// missing level makes the result null and ends the loop.
        /// </summary>
        public ModelBase FindModel(IEnumerable<string> names)
        {
            var namesArray = names.ToArray();
            var searchingModel = this;
            for (int nameIndex = 0; nameIndex < namesArray.Length && searchingModel != null; nameIndex++)
            {
                searchingModel = searchingModel.kernel.GetSubModelByOriginalSubmodelLastName(namesArray[nameIndex]);
            }
            // An empty name list leaves the search at this model, which is reported as null rather
            // than returning this model.
            searchingModel = searchingModel == this ? null : searchingModel;
            return searchingModel;
        }

        public IReadOnlySimObjectDictionary<ExternalDllInterface> ExternalDllInterfaceDictionary
        {
            get
            {
                return this.kernel.ExternalDllInterfaceDictionary;
            }
        }

        /// <summary>
        /// Gets all trends from kernel
        /// </summary>
        public IEnumerable<Trend> Trends
        {
            get
            {
                // Trends and TrendDictionary return the same kernel dictionary, one typed as a
                // plain sequence.
                return this.kernel.TrendDictionary;
            }
        }

        public IReadOnlySimObjectDictionary<Trend> TrendDictionary
        {
            get
            {
                return this.kernel.TrendDictionary;
            }
        }

        /// <summary>
        /// Gets all profiles from kernel
        /// </summary>
        public IEnumerable<Profile> Profiles
        {
            get
            {
                return this.kernel.ProfileDictionary;
            }
        }

        public IReadOnlySimObjectDictionary<Profile> ProfileDictionary
        {
            get
            {
                return this.kernel.ProfileDictionary;
            }
        }

        public IReadOnlySimObjectDictionary<FluidType> FluidTypesDictionary
        {
            get
            {
                return this.kernel.FluidTypesDictionary;
            }
        }

        /// <summary>
        /// The lookup is done entirely by the kernel, starting from the dictionary the caller
        /// passes in.
        /// </summary>
        public bool TryGetSimObjectRecursive<T>(IReadOnlySimObjectDictionary<T> simObjects, string name, out T simObject) where T : class, ISimObject
        {
            return this.kernel.TryGetSimObjectRecursive<T>(simObjects, name, out simObject);
        }

        public IEnumerable<ModelBase> ModelAndPortInstances
        {
            get
            {
                return this.kernel.ModelAndPortInstances;
            }
        }

        /// <summary>
        /// Virtual, so derived models can answer differently from the kernel.
        /// </summary>
        public virtual bool HaveSimObjects()
        {
            return this.kernel.HaveSimObjects();
        }

        public virtual bool HaveSimObject(string name)
        {
            return this.kernel.HaveSimObject(name);
        }

        public bool HaveSubmodel(string name)
        {
            return this.kernel.HaveSubmodel(name);
        }

        public ISimObject GetSimObject(string name)
        {
            return this.kernel.GetSimObject(name);
        }

        public virtual IParameterInstance GetParameter(string name)
        {
            return this.kernel.GetParameter(name);
        }

        /// <summary>
        /// Only "FluidType" and "CurveType" are recognised. Any other string, including null,
        /// matches no case and returns null.
        /// </summary>
        public IParameterInstance GetParameterByType(string type)
        {
            IParameterInstance parameter = null;

            switch (type)
            {
                case "FluidType":
                    parameter = this.kernel.GetParameterByType(ParameterDataType.Fluid);
                    break;
                case "CurveType":
                    parameter = this.kernel.GetParameterByType(ParameterDataType.Curve);
                    break;
            }

            return parameter;
        }

        /// <summary>
        /// Returns a new list with zero or one element and never null. It goes through the obsolete
        /// VariableDictionary.
        /// </summary>
        public List<IVariableInstance> GetVariable(string name)
        {
            if (this.VariableDictionary.TryGetSimObject(name, out IVariableInstance variable))
            {
                return new List<IVariableInstance> { variable };
            }

            return new List<IVariableInstance>();
        }

        public bool TryGetParameter(string name, out IParameterInstance parameter)
        {
            return this.kernel.TryGetParameter(name, out parameter);
        }

        public bool TryGetCondition(string name, out AbstractCondition abstractCondition)
        {
            return this.kernel.TryGetCondition(name, out abstractCondition);
        }

        public bool TryGetConnection(string name, out Connection connection)
        {
            return this.kernel.TryGetConnection(name, out connection);
        }

        public bool TryGetVariable(string name, out Interfaces.IVariableInstance variables)
        {
            return this.kernel.TryGetVariable(name, out variables);
        }

        public bool TryGetEquation(string name, out Equation equation)
        {
            return this.kernel.TryGetEquation(name, out equation);
        }

        public bool TryGetExternalDllInterface(string name, out ExternalDllInterface externalDllInterface)
        {
            return this.kernel.TryGetExternalDllInterface(name, out externalDllInterface);
        }

        /// <summary>
        /// Unlike AddHiddenSimObject, this registers no fluid instance id with the simulation.
        /// </summary>
        public void AddSimObject(ISimObject simObject)
        {
            this.kernel.AddSimObject(simObject);
        }

        public void ReplacePortInstance(string name, ISimObject portInstance)
        {
            this.kernel.ReplacePortInstance(name, portInstance);
        }

        /// <summary>
        /// The kernel is updated before the simulation registration. If the registration cast
        /// fails, the object stays in the kernel.
        /// </summary>
        public void AddHiddenSimObject(ISimObject simObject)
        {
            this.kernel.AddHiddenSimObject(simObject);

            this.AddFluidInstanceIdReferenceToSimulation(simObject);
        }

        public void AddFluidInstanceIdReferenceToSimulation(ISimObject simObject)
        {
            // PortConnector instances register nothing with the simulation.
            if (this is PortConnector)
            {
                return;
            }

            // The name key is the added object's top object name, or an empty string when it has
            // no top object. TopObject must be a Simulation for the cast below.
            string originalSubmodelName = simObject.TopObject == null ? "" : simObject.TopObject.Name;

            ((Simulation)this.TopObject).AddFluidInstanceId(originalSubmodelName, simObject.ObjectId, this.ObjectId);
        }

        /// <summary>
        /// The removal applies to every model kind, including PortConnector. TopObject must cast to
        /// ISimulation and then to ISimulationInternal.
        /// </summary>
        public void RemoveHiddenSimObject(ISimObject simObject)
        {
            this.kernel.RemoveHiddenSimObject(simObject);

            ((ISimulationInternal)(global::SimCentral.Server.SimulationBuilding.Engineering.Simulations.ISimulation)this.TopObject).RemoveFluidInstanceId(simObject.ObjectId, this.ObjectId);
        }

        /// <summary>
        /// Removes the instance entry keyed by SourceModelObjectId and this ObjectId, then one
        /// fluid entry per fluid type held by this model. Submodels are not walked here.
        /// </summary>
        public void RemoveInstanceAndChildReferencesInSimulation(global::SimCentral.Server.SimulationBuilding.Engineering.Simulations.ISimulation sim)
        {
            ((ISimulationInternal)sim).RemoveInstanceObjectId(this.SourceModelObjectId, this.ObjectId);

            // Each fluid type's ObjectId is paired with this model's ObjectId, matching the pairs
            // registered for this model.
            foreach (FluidType fluidType in this.FluidTypesDictionary)
            {
                ((ISimulationInternal)sim).RemoveFluidInstanceId(fluidType.ObjectId, this.ObjectId);
            }
        }
        #endregion
    }
}
