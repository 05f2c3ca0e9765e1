/*
 * Mirrors one server-side model object on the client: it holds the model's child collections
 * (submodels, ports, connectors, equations, variables, parameters, conditions, connections,
 * externals, custom messages, groups), turns user edits into unit-of-work messages sent through
 * ServerFactory.ClientDataAccess, and applies incoming unit-of-work messages (new, dirty, removed
 * and clean items) back onto those collections. Construction creates every collection first and
 * then registers the same instances in a dictionary keyed by ClientDomainModelType. Incoming dirty
 * and removed items are routed through that dictionary after their server ItemType is mapped to a
 * client kind. Error badges arrive either as an "ErrorsUpdated" dirty string or as an IData
 * runtime value. Both paths reset the badge flags, replay the ErrorList into per-badge flags and
 * messages, and then derive the precedence error shown for the model.
 */
#pragma warning disable CA1303
#pragma warning disable CA1506
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;

using Ixvoto.Utilities;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.Errors;
using Ixvoto.Utilities.NotificationObjects;

using JetBrains.Annotations;

using NextGenServices.Proxy.ISimSessionService;

using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.DataModel.Declarations;
using SimCentral.Client.DataServices.DataModel.Instances;
using SimCentral.Client.DataServices.DataModel.Templates;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.DataServices.ModelVisitors;
using SimCentral.Client.IDataAndIBrowse.Wrapper;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;

namespace SimCentral.Client.DataServices.DataModel
{
    public class Model : GraphicalContainer, IHelpContainer, IInternalModel
    {
        /// <summary>
        /// Shared by every Model instance. The ProcessDirtyItemMsg overrides below hand it this
        /// model together with the item's Bools, Ints or Strings dictionary, before any of their
        /// own key handling runs.
        /// </summary>
        private static readonly Marshaler Marshaler = new Marshaler(typeof(Model));

        /// <summary>
        /// Client-side kinds of child object. A server "Model" item is split into Model, Connector,
        /// PortTemplate, PortDeclaration or PortInstance according to which collection already
        /// holds its object id. Trend, Shape, VariableReference and TrendReference get no entry in
        /// modelCollections, so items of those kinds resolve to no collection and are dropped by
        /// the dirty and removed handlers.
        /// </summary>
        protected enum ClientDomainModelType
        {
            Model,
            Equation,
            Variable,
            Parameter,
            Condition,
            Connection,
            Connector,
            PortTemplate,
            PortDeclaration,
            PortInstance,
            Trend,
            Shape,
            VariableReference,
            TrendReference,
            GraphicalObject,
            External,
            CustomMessage,
            Group
        }

        /// <summary>
        /// Member names must match the server's ItemType strings exactly, because
        /// GetServerDomainModelType checks them with Enum.IsDefined and Enum.Parse
        /// (case-sensitive). "ExternalDllInterface" is the one extra spelling, and it is mapped to
        /// External by hand. A new server type needs an entry here and a case in
        /// GetClientDomainModelType; without both, DoesNotExecuteException is thrown.
        /// </summary>
        internal enum ServerDomainModelType
        {
            Model,
            Equation,
            Variable,
            Parameter,
            Condition,
            Connection,
            External,
            Trend,
            Shape,
            VariableReference,
            TrendReference,
            GraphicalObject,
            CustomMessage,
            Group,
        }

        /// <summary>
        /// Created in ConstructHelpContainer. The HelpContainer itself is built on the first read
        /// of HelpObjectContainer and then reused, and the lambda hands it this model.
        /// </summary>
        private Lazy<IHelpContainer> helpContainer;

        /// <summary>
        /// Maps each client kind to the very collection instance exposed by the matching property,
        /// so it must be built after ConstructModelCollections. It is emptied in
        /// ClearChildrenOnPreDelete. After that, GetModelCollectionFromItem returns null for every
        /// item and VisitModelChildren2 visits nothing.
        /// </summary>
        private Dictionary<ClientDomainModelType, ISimObjectCollection> modelCollections;
        /// <summary>
        /// Created empty in ConstructModelDictionaries and exposed as ParamLookupCache and
        /// VarLookupCache. Nothing in this class adds to or reads from them.
        /// </summary>
        private Dictionary<string, IModel> paramLookupCache;
        private Dictionary<string, IModel> varLookupCache;

        /// <summary>
        /// Expanded-state flag. RegisterChildrenOnExpand and IInternalModel.RegisterModelProperties
        /// read it to decide whether child error subscriptions are monitored.
        /// </summary>
        private bool isLoadedOnExpand;

        private bool isConnectionModel;

        private bool isReplaceableModel;

        /// <summary>
        /// When not null at PreDelete, ClearChildren is called on each listed model and the field
        /// is reset to null. ProcessUnitOfWorkRemovedItems also resets it to null after every batch
        /// of removals.
        /// </summary>
        private IEnumerable<IModel> containerModels;
        private bool error;

        private string errorType;
        private string tooltip;
        private string classification;
        private bool modelTypeDeleted;

        private string canvasBackgroundColor;
        private string fluidType;
        private string conditionName;
        private string submodelName;

        /// <summary>
        /// Highest-ranked error kind from ErrorList. It is set by SetMostSevereError, or directly
        /// after an "ErrorsUpdated" string, and every set also recomputes
        /// secondPrecedenceErrorInfo.
        /// </summary>
        private ModelErrorType precedenceError;
        private IErrorInfo<ModelErrorType> secondPrecedenceErrorInfo;
        private bool isValidAsSubmodel;

        private bool inputError;

        private bool inputWarning;

        private bool thermoWarning;

        private bool disconnected;

        private bool unPropagatedFluidTypeError;

        private bool unPropagatedCurveTypeError;

        private bool unPropagatedModelTypeError;

        private bool notSolved;

        private bool stale;

        private bool customError;

        private bool customWarning;

        /// <summary>
        /// The badge messages start empty, and ResetErrors returns them to empty. The two custom
        /// messages start null and become empty only after the first real reset.
        /// </summary>
        private string submodelValidationMsg = string.Empty;
        private string inputErrorMessage = string.Empty;
        private string inputWarningMessage = string.Empty;
        private string thermoWarningMessage = string.Empty;
        private string notSolvedMessage = string.Empty;
        private string disconnectedMessage = string.Empty;
        private string staleMessage = string.Empty;
        private string customErrorMessage;
        private string customWarningMessage;

        /// <summary>
        /// False until the first ResetErrors call. That first call only sets it to true and leaves
        /// the flags untouched, so a model's first error update adds badges without clearing
        /// anything first.
        /// </summary>
        private bool isErrorInit;

        /// <summary>
        /// Changed only through SetState, which raises the change for the State property name
        /// rather than the field name.
        /// </summary>
        private ModelUpdateState state;

        private string dimension;
        private string dimensionChoices;
        private string namePrefix;
        private int? nameStartingNumber;
        private string modelTypeParameter;

        private bool hideModel;

        private IDataExtension modelDataExtension;
        /// <summary>
        /// Per-instance lock for ProcessUnitOfWork. A parent holding its own lock takes each
        /// child's lock in turn while forwarding work, so locks are always taken from the top of
        /// the model tree downwards.
        /// </summary>
        private readonly object uowLocker = new object();

        /// <summary>
        /// Subclass entry point taking the server item message. Like the name-based overload, it
        /// runs ConstructAll only after the base GraphicalContainer constructor has run.
        /// </summary>
        protected Model([CanBeNull] ISimObject owner, string type, Messages.ItemMsg item)
            : base(owner, type, item)
        {
            ConstructAll();
        }

        protected Model([CanBeNull] ISimObject owner, string name, string type)
            : base(owner, name, type)
        {
            ConstructAll();
        }

        /// <summary>
        /// Order matters. The lists and caches come first, then every SimObjectCollection, then
        /// InitializeModelCollections, which stores references to those collections. Swapping the
        /// last two would register nulls, and Dictionary.Add would still accept them.
        /// </summary>
        private void ConstructAll()
        {
            modelDataExtension = new DataExtension();
            ConstructModelDictionaries();
            ConstructModelLists();
            ConstructModelCollections();
            InitializeModelCollections();
            ConstructHelpContainer();
        }

        /// <summary>
        /// Creates all the child collections except GraphicalObjects, which this class never
        /// assigns. InitializeModelCollectionsPart3 registers whatever instance the base class
        /// holds.
        /// </summary>
        private void ConstructModelCollections()
        {
            ConstructModelCollectionsPart1();
            ConstructModelCollectionsPart2();
            ConstructModelCollectionsPart3();
        }

        private void ConstructModelCollectionsPart1()
        {
            // ErrorList must exist before any error processing, because the PrecedenceError
            // setter, SetMostSevereError and CanSetStale all read it directly.
            ErrorList = new ErrorInfoCollection();
            PortInstances = new SimObjectCollection<IPortInstance>();
            PortDeclarations = new SimObjectCollection<IPortDeclaration>();
            PortTemplates = new SimObjectCollection<PortTemplate>();
            Connectors = new SimObjectCollection<IConnectorInstance>();
        }

        private void ConstructModelCollectionsPart2()
        {
            Externals = new SimObjectCollection<ExternalDllInterface>();
            CustomMessages = new SimObjectCollection<ICustomMessage>();
            Groups = new SimObjectCollection<IGroup>();
            Connections = new SimObjectCollection<Connection>();
            ConditionDeclarations = new SimObjectCollection<ConditionDeclaration>();
            Parameters = new SimObjectCollection<IParameter>();
        }

        private void ConstructModelCollectionsPart3()
        {
            Variables = new SimObjectCollection<IVariable>();
            Equations = new SimObjectCollection<IEquation>();
            Submodels = new SimObjectCollection<IModel>();
        }

        private void ConstructModelLists()
        {
            // Each list here is refilled from comma-separated dirty strings in
            // ProcessAllDirtyItemMsgStrings. Each is emptied again in ClearChildrenOnPreDelete.
            ImplementationTypes = new List<string>();
            PortDeclarationConnectionsTypes = new List<string>();
            DirectionTypes = new List<string>();
            ClassificationTypes = new List<string>();
        }

        private void ConstructModelDictionaries()
        {
            // Only this class creates the lookup caches. Neither is filled or read here.
            varLookupCache = new Dictionary<string, IModel>();
            paramLookupCache = new Dictionary<string, IModel>();
        }

        private void ConstructHelpContainer()
        {
            // The lambda runs once, on the first HelpObjectContainer read. Help loading and help
            // dirty items both go through that single instance.
            helpContainer = new Lazy<IHelpContainer>(() => new HelpContainer(this));
        }

        /// <summary>
        /// Public constructor for a plain model, with the object type fixed to "Model".
        /// </summary>
        public Model(ISimObject owner, string name) : this(owner, name, "Model")
        {
        }

        /// <summary>
        /// Builds a plain "Model" from a server item. ProcessNewItemsForModelModel uses it for
        /// submodels that no browse handler has created yet.
        /// </summary>
        public Model(ISimObject owner, [NotNull] Messages.ItemMsg item) : this(owner, "Model", item)
        {
        }

        /// <summary>
        /// The routing table is filled in a local dictionary and assigned to modelCollections only
        /// at the end. Each Part method uses Dictionary.Add, which throws if a kind is registered
        /// twice, so each kind appears in only one Part.
        /// </summary>
        private void InitializeModelCollections()
        {
            var collections = new Dictionary<ClientDomainModelType, ISimObjectCollection>();

            InitializeModelCollectionsPart1(collections);
            InitializeModelCollectionsPart2(collections);
            InitializeModelCollectionsPart3(collections);
            InitializeModelCollectionsPart4(collections);

            modelCollections = collections;
        }

        private void InitializeModelCollectionsPart1(Dictionary<ClientDomainModelType, ISimObjectCollection> collections)
        {
            // The server's "Model" kind routes only to Submodels. Connectors and the three port
            // collections get their own client kinds, which ClientDomainModelTypeModel picks by
            // object id.
            collections.Add(ClientDomainModelType.Model, Submodels);
            collections.Add(ClientDomainModelType.Equation, Equations);
            collections.Add(ClientDomainModelType.Variable, Variables);
            collections.Add(ClientDomainModelType.Parameter, Parameters);
            collections.Add(ClientDomainModelType.Condition, ConditionDeclarations);
        }

        private void InitializeModelCollectionsPart2(Dictionary<ClientDomainModelType, ISimObjectCollection> collections)
        {
            collections.Add(ClientDomainModelType.Connection, Connections);
            collections.Add(ClientDomainModelType.Connector, Connectors);
            collections.Add(ClientDomainModelType.PortTemplate, PortTemplates);
            collections.Add(ClientDomainModelType.PortDeclaration, PortDeclarations);
            collections.Add(ClientDomainModelType.PortInstance, PortInstances);
        }

        private void InitializeModelCollectionsPart3(Dictionary<ClientDomainModelType, ISimObjectCollection> collections)
        {
            // GraphicalObjects is inherited. It is registered here so that dirty graphical-object
            // items reach it, but VisitModelChildren2 skips it.
            collections.Add(ClientDomainModelType.GraphicalObject, GraphicalObjects);
        }

        private void InitializeModelCollectionsPart4(Dictionary<ClientDomainModelType, ISimObjectCollection> collections)
        {
            collections.Add(ClientDomainModelType.External, Externals);
            collections.Add(ClientDomainModelType.CustomMessage, CustomMessages);
            collections.Add(ClientDomainModelType.Group, Groups);
        }

        [MarshalKey]
        public string NamePrefix
        {
            get => this.namePrefix;
            set
            {
                this.namePrefix = value;
                OnPropertyChanged(nameof(NamePrefix));
            }
        }

        [MarshalKey]
        public string ModelTypeParameter
        {
            get => this.modelTypeParameter;
            set
            {
                this.modelTypeParameter = value;
                OnPropertyChanged(nameof(ModelTypeParameter));
            }
        }

        public int? NameStartingNumber
        {
            get => this.nameStartingNumber;
            set
            {
                this.nameStartingNumber = value;
                OnPropertyChanged(nameof(NameStartingNumber));
            }
        }

        /// <summary>
        /// Reads the "ParentCanvas" graphical object, which a model may not have received yet.
        /// </summary>
        public bool IsObstacle
        {
            get
            {
                var graphicalObject = GetGraphicalObject("ParentCanvas");
                if (graphicalObject == null)
                {
                    // it is an obstacle before receiving the parent canvas
                    return true;
                }

                return graphicalObject.IsObstacle;
            }
        }

        /// <summary>
        /// The badge flag properties below have private setters, so only ProcessBadges and
        /// ResetErrors change them. Each set raises PropertyChanged even when the value is
        /// unchanged.
        /// </summary>
        public virtual bool InputError
        {
            get => this.inputError;
            private set
            {
                this.inputError = value;
                OnPropertyChanged(nameof(InputError));
            }
        }

        public virtual bool Disconnected
        {
            get => this.disconnected;
            private set
            {
                this.disconnected = value;
                OnPropertyChanged(nameof(Disconnected));
                // A change of Disconnected also raises a change for UnPropagatedFluidTypeError, so
                // bindings on that flag re-read it whenever the disconnect badge is set or
                // cleared.
                OnPropertyChanged(nameof(UnPropagatedFluidTypeError));
            }
        }

        public virtual bool UnPropagatedFluidTypeError
        {
            get => this.unPropagatedFluidTypeError;
            private set
            {
                this.unPropagatedFluidTypeError = value;
                OnPropertyChanged(nameof(UnPropagatedFluidTypeError));
            }
        }

        public virtual bool UnPropagatedCurveTypeError
        {
            get => this.unPropagatedCurveTypeError;
            private set
            {
                this.unPropagatedCurveTypeError = value;
                OnPropertyChanged(nameof(UnPropagatedCurveTypeError));
            }
        }

        public virtual bool UnPropagatedModelTypeError
        {
            get => this.unPropagatedModelTypeError;
            private set
            {
                this.unPropagatedModelTypeError = value;
                OnPropertyChanged(nameof(UnPropagatedModelTypeError));
            }
        }

        public virtual bool InputWarning
        {
            get => this.inputWarning;
            private set
            {
                this.inputWarning = value;
                OnPropertyChanged(nameof(InputWarning));
            }
        }

        public virtual bool ThermoWarning
        {
            get => this.thermoWarning;
            private set
            {
                this.thermoWarning = value;
                OnPropertyChanged(nameof(ThermoWarning));
            }
        }

        public virtual bool NotSolved
        {
            get => this.notSolved;
            private set
            {
                this.notSolved = value;
                OnPropertyChanged(nameof(NotSolved));
            }
        }

        public virtual bool Stale
        {
            get => this.stale;
            private set
            {
                this.stale = value;
                OnPropertyChanged(nameof(Stale));
            }
        }

        public virtual bool CustomError
        {
            get => this.customError;
            private set
            {
                this.customError = value;
                OnPropertyChanged(nameof(CustomError));
            }
        }

        public virtual bool CustomWarning
        {
            get => this.customWarning;
            private set
            {
                this.customWarning = value;
                OnPropertyChanged(nameof(CustomWarning));
            }
        }

        /// <summary>
        /// The message properties hold the tooltip of the last matching badge. ProcessBadges
        /// overwrites them in ErrorList order and ResetErrors empties them.
        /// </summary>
        public virtual string InputErrorMessage
        {
            get => this.inputErrorMessage;
            private set
            {
                this.inputErrorMessage = value;
                OnPropertyChanged(nameof(InputErrorMessage));
            }
        }

        public virtual string InputWarningMessage
        {
            get => this.inputWarningMessage;
            private set
            {
                this.inputWarningMessage = value;
                OnPropertyChanged(nameof(InputWarningMessage));
            }
        }

        public virtual string ThermoWarningMessage
        {
            get => this.thermoWarningMessage;
            private set
            {
                this.thermoWarningMessage = value;
                OnPropertyChanged(nameof(ThermoWarningMessage));
            }
        }

        public virtual string NotSolvedMessage
        {
            get => this.notSolvedMessage;
            private set
            {
                this.notSolvedMessage = value;
                OnPropertyChanged(nameof(NotSolvedMessage));
            }
        }

        public virtual string StaleMessage
        {
            get => this.staleMessage;
            private set
            {
                this.staleMessage = value;
                OnPropertyChanged(nameof(StaleMessage));
            }
        }

        public virtual string DisconnectedMessage
        {
            get => this.disconnectedMessage;
            private set
            {
                this.disconnectedMessage = value;
                OnPropertyChanged(nameof(DisconnectedMessage));
            }
        }

        public virtual string CustomErrorMessage
        {
            get => this.customErrorMessage;
            private set
            {
                this.customErrorMessage = value;
                OnPropertyChanged(nameof(CustomErrorMessage));
            }
        }

        public virtual string CustomWarningMessage
        {
            get => this.customWarningMessage;
            private set
            {
                this.customWarningMessage = value;
                OnPropertyChanged(nameof(CustomWarningMessage));
            }
        }

        /// <summary>
        /// Reacts only to a real change. RegisterChildrenOnExpand then reads the new value to
        /// subscribe or unsubscribe child monitoring, and only after that is the change notified.
        /// </summary>
        public bool IsLoadedOnExpand
        {
            get => this.isLoadedOnExpand;
            set
            {
                if (this.isLoadedOnExpand != value)
                {
                    this.isLoadedOnExpand = value;
                    RegisterChildrenOnExpand();
                    OnPropertyChanged(nameof(IsLoadedOnExpand));
                }
            }
        }

        public int PopupClosedCount { get; set; }

        public bool HideModel
        {
            get => this.hideModel;
            set
            {
                this.hideModel = value;
                OnPropertyChanged(nameof(HideModel));
            }
        }

        /// <summary>
        /// Checks for equality before SetProperty, so a repeated value raises no change. The
        /// property is also marked for unmarshaling from dirty Bools.
        /// </summary>
        [MarshalKey]
        public bool IsConnectionModel
        {
            get => this.isConnectionModel;
            set
            {
                if (IsConnectionModel != value)
                {
                    SetProperty(ref this.isConnectionModel, value);
                }
            }
        }

        [MarshalKey]
        public bool IsReplaceableModel
        {
            get => this.isReplaceableModel;
            set
            {
                if (IsReplaceableModel != value)
                {
                    SetProperty(ref this.isReplaceableModel, value);
                }
            }
        }

        public bool HasFluidInTemplate { get; set; }

        public bool HasCurveInTemplate { get; set; }

        public string ConnectingMessage { get; set; }

        /// <summary>
        /// Every set, even to the same value, recomputes SecondPrecedenceErrorInfo from the current
        /// ErrorList. ErrorList must therefore already hold the new errors when this is assigned.
        /// </summary>
        public virtual ModelErrorType PrecedenceError
        {
            get => this.precedenceError;
            set
            {
                SetProperty(ref this.precedenceError, value);
                SecondPrecedenceErrorInfo = ErrorList.CalculateSecondPrecedenceErrorInfo();
            }
        }

        public virtual IErrorInfo<ModelErrorType> SecondPrecedenceErrorInfo
        {
            get => this.secondPrecedenceErrorInfo;
            set => SetProperty(ref this.secondPrecedenceErrorInfo, value);
        }

        [NotNull]
        public SimObjectCollection<IEquation> Equations { get; private set; }

        public IErrorInfoCollection ErrorList { get; private set; }

        [NotNull]
        public SimObjectCollection<ExternalDllInterface> Externals { get; private set; }

        /// <summary>
        /// Arrives from the server as a dirty Bool. ProcessDirtyItemMsgforError then copies it to a
        /// flowsheet owner.
        /// </summary>
        [MarshalKey]
        public bool Error
        {
            get => this.error;

            set
            {
                // A change for IsError is raised only when SetProperty reports an actual change of
                // Error.
                if (SetProperty(ref this.error, value))
                {
                    OnPropertyChanged(nameof(IsError));
                }
            }
        }

        /// <summary>
        /// Mirror of Error, kept in step by Error's setter raising its change.
        /// </summary>
        public bool IsError => Error;

        public override string UserFriendlyName => "Model";

        public string ErrorType
        {
            get => this.errorType;
            set => SetProperty(ref this.errorType, value);
        }

        [MarshalKey]
        public bool ModelTypeDeleted
        {
            get => this.modelTypeDeleted;
            set => SetProperty(ref this.modelTypeDeleted, value);
        }

        [NotNull]
        public SimObjectCollection<IModel> Submodels { get; private set; }

        [NotNull]
        public SimObjectCollection<PortTemplate> PortTemplates { get; private set; }

        [NotNull]
        public SimObjectCollection<IPortDeclaration> PortDeclarations { get; private set; }

        [NotNull]
        public SimObjectCollection<IPortInstance> PortInstances { get; private set; }

        [NotNull]
        public SimObjectCollection<IConnectorInstance> Connectors { get; private set; }

        [NotNull]
        public SimObjectCollection<Connection> Connections { get; private set; }

        public int NumberOfEquations => Equations.Count;

        public int NumberOfExternals => Externals.Count;

        public int NumberOfSubmodels => Submodels.Count;

        public int NumberOfConnectors => Connectors.Count;

        public string PortName { get; set; }

        public int NumberOfVariables => Variables.Count;

        public int NumberOfParameters => Parameters.Count;

        public int NumberOfConditions => ConditionDeclarations.Count;

        public int NumberOfConnections => Connections.Count;

        public virtual string SecondPrecedenceToolTip { get; set; }

        [MarshalKey]
        public virtual string ToolTip
        {
            get => this.tooltip;
            set => SetProperty(ref this.tooltip, value);
        }

        /// <summary>
        /// The getter rebuilds the value from the "Fluid Type" parameter on every read and
        /// overwrites the field. A value set through the setter is therefore replaced at the next
        /// read.
        /// </summary>
        public string FluidType
        {
            get => GetFluidType();
            set => SetProperty(ref this.fluidType, value);
        }

        [MarshalKey]
        public string Classification
        {
            get => this.classification;
            set => SetProperty(ref this.classification, value);
        }

        [MarshalKey]
        public string Implementation { get; set; }

        [MarshalKey]
        public bool IsValidAsSubmodel
        {
            get => this.isValidAsSubmodel;
            set => SetProperty(ref this.isValidAsSubmodel, value);
        }

        /// <summary>
        /// Picks the owner's collection that holds this model. Example: the owner is a Model and
        /// Classification is "Port" with Implementation "PortTemplate", which gives the owner's
        /// PortDeclarations. A non-port with Implementation "Connector" gives Connectors, and
        /// anything else gives Submodels. A port with any other implementation, or an owner that is
        /// neither Library nor Model, throws InvalidOperationException.
        /// </summary>
        public override ISimObjectCollection OwnerCollection =>
            this.Owner is Library library
                ? library.Models
                : this.Owner is Model model
                    ? Classification == "Port"
                        ? Implementation == "PortTemplate"
                            ? (ISimObjectCollection)model.PortDeclarations
                            : Implementation == "PortInstance"
                                ? (ISimObjectCollection)model.PortInstances
                                : throw new InvalidOperationException(
                                    $"this.Classification = {Classification}, this.Implementation = {Implementation}")
                        : Implementation == "Connector"
                            ? (ISimObjectCollection)model.Connectors
                            : model.Submodels
                    : throw new InvalidOperationException($"this.Owner.GetType() = {Owner.GetType()}");

        [MarshalKey]
        public string CanvasBackgroundColor
        {
            get => this.canvasBackgroundColor;
            set => SetProperty(ref this.canvasBackgroundColor, value);
        }

        [NotNull]
        public List<string> ClassificationTypes { get; private set; }

        [NotNull]
        public List<string> ImplementationTypes { get; private set; }

        [NotNull]
        public List<string> DirectionTypes { get; private set; }

        [NotNull]
        public List<string> PortDeclarationConnectionsTypes { get; private set; }

        [NotNull]
        public SimObjectCollection<IVariable> Variables { get; private set; }

        [NotNull]
        public SimObjectCollection<IParameter> Parameters { get; private set; }

        [NotNull]
        public SimObjectCollection<ConditionDeclaration> ConditionDeclarations { get; private set; }

        public SimObjectCollection<ICustomMessage> CustomMessages { get; private set; }

        public SimObjectCollection<IGroup> Groups { get; private set; }

        /// <summary>
        /// Editable only when in the simulation namespace with exactly two original key levels. A
        /// model nested one level deeper has three levels and is not editable.
        /// </summary>
        public override bool Editable => PrimaryKeyInfo.InSimulationNamespace && PrimaryKeyInfo.OriginalLevels.Count == 2;

        /// <summary>
        /// The sense is inverted for ConnectorInstance. A connector is top-editable exactly when
        /// the Editable rule above is false.
        /// </summary>
        public bool TopEditable => this is ConnectorInstance ? !Editable : Editable;

        /// <summary>
        /// Allowed when the model is in the simulation namespace and its owner's owner has EOType
        /// "Simulation", or when it is an extension model whatever its position.
        /// </summary>
        public bool AllowDelete
        {
            get
            {
                return (PrimaryKeyInfo.InSimulationNamespace && (Owner.Owner != null && Owner.Owner.EOType == "Simulation"))
                    || ExtensionModel;
            }
        }

        public bool PedroCanAddSubmodel { get; set; }

        public bool ExtensionModel { get; set; }

        public string ExtensionSubmodelNames { get; set; }

        /// <summary>
        /// For extension models, the base delete message gets a Bools dictionary carrying only
        /// ExtensionModel = true. Any Bools the base message had are replaced rather than merged.
        /// </summary>
        protected override Messages.ItemMsg GenerateItemMsgForDelete()
        {
            var msg = base.GenerateItemMsgForDelete();

            if (ExtensionModel)
            {
                msg.Bools = new Dictionary<string, bool>
                {
                    { "ExtensionModel", this.ExtensionModel }
                };
            }

            return msg;
        }

        /// <summary>
        /// Rename is allowed in the simulation namespace when either the owner or the owner's owner
        /// is a "Simulation" object, or always for extension models. Changing the description
        /// follows the same rule.
        /// </summary>
        public virtual bool AllowRename =>
            (PrimaryKeyInfo.InSimulationNamespace && Owner != null
                && (Owner.Owner != null && Owner.Owner.EOType == "Simulation" || Owner.EOType == "Simulation"))
            || ExtensionModel;

        public virtual bool AllowChangeDescription => AllowRename;

        /// <summary>
        /// The server reads a change of a library model's port or submodel (the model editor's) in the library
        /// model's unit of work, the child being its dirty item; elsewhere a model keys its own.
        /// </summary>
        public override Messages.UnitOfWorkMsg CreateUowMsg() => this.Owner is IModel && this.Owner.Owner is ILibrary ? CreateUowMsg(this.Owner) : base.CreateUowMsg();

        /// <summary>
        /// Stricter than AllowRename: the owner's owner must be the "Simulation" object, and
        /// extension models get no exception.
        /// </summary>
        public bool AllowCopy => PrimaryKeyInfo.InSimulationNamespace && Owner.Owner != null && Owner.Owner.EOType == "Simulation";

        [MarshalKey]
        public string SubmodelValidationMsg
        {
            get => this.submodelValidationMsg;
            set => SetProperty(ref this.submodelValidationMsg, value);
        }

        [MarshalKey]
        public string ConditionName
        {
            get => this.conditionName;
            set => SetProperty(ref this.conditionName, value);
        }

        /// <summary>
        /// The getter falls back to Name while no explicit submodel name is stored.
        /// </summary>
        [MarshalKey]
        public string SubmodelName
        {
            get => string.IsNullOrEmpty(this.submodelName) ? Name : this.submodelName;
            set
            {
                // Example: Name is "Pump" and no submodelName is stored. Setting "Pump" returns
                // early and nothing is stored, so the name keeps following Name. Setting "Feed"
                // stores it. Setting "" later makes the getter fall back to Name again.
                if (Name == value && string.IsNullOrEmpty(submodelName))
                {
                    // without clearing explicit submodelName, the getter would
                    // return an incorrect result
                    return;
                }

                SetProperty(ref this.submodelName, value);
            }
        }

        public IHelpContainer HelpObjectContainer => this.helpContainer.Value;

        public Help HelpInstance { get; set; }

        public ModelUpdateState State => this.state;

        public void SetState(ModelUpdateState newState)
        {
            // The property name is passed explicitly, because the field name differs from the
            // State property it notifies.
            SetProperty(ref state, newState, nameof(State));
        }

        [MarshalKey]
        public string DimensionChoices
        {
            get => this.dimensionChoices;
            set
            {
                this.dimensionChoices = value;
                OnPropertyChanged(nameof(DimensionChoices));
            }
        }

        [MarshalKey]
        public string Dimension
        {
            get => this.dimension;
            set
            {
                this.dimension = value;
                OnPropertyChanged(nameof(Dimension));
            }
        }

        /// <summary>
        /// Returns true only when a message was built and handed to UpdateUnitOfWork. The returned
        /// task is not awaited, so true means "sent", not "applied by the server".
        /// </summary>
        public bool CreateObject(
            string objType,
            string modelType = null,
            Dictionary<string, double> graphicDoubles = null,
            Dictionary<string, string> graphicStrings = null)
        {
            var propagated = false;
            if (ServerFactory.ClientDataModel != null)
            {
                var uow = GenerateUowForCreate(objType, modelType, graphicDoubles, graphicStrings, null, null);
                if (uow != null)
                {
                    ServerFactory.ClientDataAccess.UpdateUnitOfWork(uow);
                    propagated = true;
                }
            }

            return propagated;
        }

        /// <summary>
        /// Requests a new child of this model's own EOType, flagged as an extension model. It is
        /// sent in this model's unit of work as a new item, and the caller receives the task.
        /// </summary>
        public Task CreateExtensionSubmodelOnServer(string modelType)
        {
            var uow = CreateUowMsg();
            var newItemMsg = GenerateItemMsgForCreate(this.EOType, modelType, null, null, null);

            newItemMsg.Bools = new Dictionary<string, bool>
            {
                { "ExtensionModel", true }
            };

            uow.NewItems = new[] { newItemMsg };

            return ServerFactory.ClientDataAccess.UpdateUnitOfWork(uow);
        }

        /// <summary>
        /// Deletes an extension submodel by name only, with revision -1 and the ExtensionModel
        /// flag, through RequestServerUpdate rather than ClientDataAccess directly.
        /// </summary>
        public Task DeleteExtensionSubmodelOnServer(string extendingSubmodelName)
        {
            var uow = CreateUowMsg();

            uow.RemovedItems = new[]
            {
                GenerateItemMsgForDelete(this, extendingSubmodelName)
            };

            return RequestServerUpdate(uow);
        }

        /// <summary>
        /// Lookups by object id and by name go straight to one collection each. A name or id found
        /// elsewhere, for example in PortDeclarations, is not returned.
        /// </summary>
        public IEquation GetEquation(long objectId)
        {
            return Equations.GetSimObject(objectId);
        }

        public IVariable GetVariable(long objectId)
        {
            return Variables.GetSimObject(objectId);
        }

        public IParameter GetParameter(long objectId)
        {
            return Parameters.GetSimObject(objectId);
        }

        public IEquation GetEquation(string name)
        {
            return Equations.GetSimObject(name);
        }

        public IPortInstance GetPortInstance(string name)
        {
            return PortInstances.GetSimObject(name);
        }

        public IVariable GetVariable(string name)
        {
            return Variables.GetSimObject(name);
        }

        public IParameter GetParameter(string name)
        {
            return Parameters.GetSimObject(name);
        }

        /// <summary>
        /// Uses the first parameter whose ServerParameterType is "Fluid Type". Example: a value of
        /// "Water" yields "Fluid Type: Water", while an empty value, or no such parameter, yields
        /// null. The result also overwrites the fluidType field.
        /// </summary>
        private string GetFluidType()
        {
            var fluid = Parameters.FirstOrDefault(parm => parm.ServerParameterType == "Fluid Type");
            if (fluid != null)
            {
                var fluidType = !string.IsNullOrEmpty(fluid.Value.ToString())
                    ? "Fluid Type: " + fluid.Value
                    : null;
                this.fluidType = fluidType;
                return fluidType;
            }

            this.fluidType = null;
            return null;
        }

        /// <summary>
        /// Silently does nothing when there is no client data model. The icon move is sent as a
        /// dirty item of this model, with keys formatted for the parent canvas.
        /// </summary>
        public void MoveIconOnParentCanvas(
            string iconKey,
            Dictionary<string, double> graphicDoubles,
            Dictionary<string, bool> graphicBools = null)
        {
            if (ServerFactory.ClientDataModel != null)
            {
                var uow = GenerateUowForMoveIcon(iconKey, graphicDoubles, graphicBools);
                if (uow != null)
                {
                    ServerFactory.ClientDataAccess.UpdateUnitOfWork(uow);
                }
            }
        }

        /// <summary>
        /// Unlike the other senders, this one uses the caller's client data model and its access
        /// object instead of ServerFactory.
        /// </summary>
        public void UpdatePortStreamOrientation(
            string iconKey,
            string orientation,
            IClientDataModel clientDataModel)
        {
            if (clientDataModel != null)
            {
                var uow = GenerateUowForPortStreamOrientation(iconKey, orientation);
                if (uow != null)
                {
                    clientDataModel.ClientDataAccess.UpdateUnitOfWork(uow);
                }
            }
        }

        /// <summary>
        /// Returns true only after the message was handed to UpdateUnitOfWork. The task is not
        /// awaited, as in CreateObject.
        /// </summary>
        public bool UpdateIconCoordinatesWhenSwitchingPortType(
            string iconKey,
            string portConnectionType,
            Dictionary<string, double> graphicDoubles)
        {
            var propagated = false;
            if (ServerFactory.ClientDataModel != null)
            {
                var uow = GenerateUowWhenSwitchingPortConnectionType(iconKey, portConnectionType, graphicDoubles);
                if (uow != null)
                {
                    ServerFactory.ClientDataAccess.UpdateUnitOfWork(uow);
                    propagated = true;
                }
            }

            return propagated;
        }

        public override void ProcessUnitOfWork(Messages.UnitOfWorkMsg work)
        {
            // We lock the uow here because it can be called from multiple threads
            lock (this.uowLocker)
            {
                // The base class handles the work first. The rest of this method only forwards
                // work addressed to something below this model.
                base.ProcessUnitOfWork(work);

                if (!PrimaryKeyInfo.ChildMatchMessage(work))
                {
                    return;
                }

                // The child is picked by the key segment just past this model's own levels.
                // Example: this model has 2 original levels and the work's key levels are [Sim,
                // Flowsheet, Pump1, ...]. Index 2 picks "Pump1". When OwnersId is present,
                // OwnersId[2] is used instead as that child's handle.
                var instanceKey = new PrimaryKey(work.Namespace, work.NameKey);
                var level = PrimaryKeyInfo.OriginalLevels.Count;

                if (work.OwnersId != null)
                {
                    var handle = work.OwnersId[level];
                    ProcessHandle(work, handle);
                }
                else
                {
                    var name = instanceKey.OriginalLevels[level];
                    ProcessName(work, name);
                }
            }
        }

        /// <summary>
        /// Delete message for an extension submodel that carries only its name, the given model's
        /// item type, revision -1 and the ExtensionModel flag, with no object id.
        /// </summary>
        private static Messages.ItemMsg GenerateItemMsgForDelete(IModel model, string submodelName)
        {
            var msg = new Messages.ItemMsg
            {
                Name = submodelName,
                ItemType = model.EOType,
                ObjectRevision = -1,
                Bools = new Dictionary<string, bool>
                {
                    { "ExtensionModel", true }
                }
            };

            return msg;
        }

        /// <summary>
        /// Every name-keyed collection is asked in turn, so an object with that name in several
        /// collections receives the work more than once. Variables, parameters, conditions, custom
        /// messages and groups are not searched.
        /// </summary>
        private void ProcessName(Messages.UnitOfWorkMsg work, string name)
        {
            ProcessNameSubmodels(work, name);
            ProcessnamePortTemplates(work, name);
            ProcessPortDeclarations(work, name);
            ProcessPortInstances(work, name);
            ProcessConnectors(work, name);
            ProcessEquations(work, name);
            ProcessExternals(work, name);
            ProcessConnections(work, name);
        }

        private void ProcessConnections(Messages.UnitOfWorkMsg work, string name)
        {
            var connectionSimObj = Connections.GetSimObject(name);
            if (connectionSimObj != null)
            {
                connectionSimObj.ProcessUnitOfWork(work);
            }
        }

        private void ProcessExternals(Messages.UnitOfWorkMsg work, string name)
        {
            var external = Externals.GetSimObject(name);
            if (external != null)
            {
                external.ProcessUnitOfWork(work);
            }
        }

        private void ProcessEquations(Messages.UnitOfWorkMsg work, string name)
        {
            var eqObj = Equations.GetSimObject(name);
            if (eqObj != null)
            {
                eqObj.ProcessUnitOfWork(work);
            }
        }

        private void ProcessConnectors(Messages.UnitOfWorkMsg work, string name)
        {
            var connectorInstance = Connectors.GetSimObject(name);
            if (connectorInstance != null)
            {
                connectorInstance.ProcessUnitOfWork(work);
            }
        }

        private void ProcessPortInstances(Messages.UnitOfWorkMsg work, string name)
        {
            var portInstance = PortInstances.GetSimObject(name);
            if (portInstance != null)
            {
                portInstance.ProcessUnitOfWork(work);
            }
        }

        private void ProcessPortDeclarations(Messages.UnitOfWorkMsg work, string name)
        {
            var portDeclaration = PortDeclarations.GetSimObject(name);
            if (portDeclaration != null)
            {
                portDeclaration.ProcessUnitOfWork(work);
            }
        }

        private void ProcessnamePortTemplates(Messages.UnitOfWorkMsg work, string name)
        {
            var portTemplateSimObj = PortTemplates.GetSimObject(name);
            if (portTemplateSimObj != null)
            {
                portTemplateSimObj.ProcessUnitOfWork(work);
            }
        }

        private void ProcessNameSubmodels(Messages.UnitOfWorkMsg work, string name)
        {
            var submodelSimObj = Submodels.GetSimObject(name);
            if (submodelSimObj != null)
            {
                submodelSimObj.ProcessUnitOfWork(work);
            }
        }

        /// <summary>
        /// Same fan-out as ProcessName, but matching the server handle (object id) instead of the
        /// name.
        /// </summary>
        private void ProcessHandle(Messages.UnitOfWorkMsg work, long handle)
        {
            ProcessSubmodels(work, handle);
            ProcessPortTemplates(work, handle);
            ProcessPortDeclarations(work, handle);
            ProcessPortInstances(work, handle);
            ProcessConnectors(work, handle);
            ProcessEquations(work, handle);
            ProcessExternals(work, handle);
            ProcessConnections(work, handle);
        }

        private void ProcessConnections(Messages.UnitOfWorkMsg work, long handle)
        {
            var connectionSimObj = Connections.GetSimObject(handle);
            if (connectionSimObj != null)
            {
                connectionSimObj.ProcessUnitOfWork(work);
            }
        }

        private void ProcessExternals(Messages.UnitOfWorkMsg work, long handle)
        {
            var external = Externals.GetSimObject(handle);
            if (external != null)
            {
                external.ProcessUnitOfWork(work);
            }
        }

        private void ProcessEquations(Messages.UnitOfWorkMsg work, long handle)
        {
            var eqObj = Equations.GetSimObject(handle);
            if (eqObj != null)
            {
                eqObj.ProcessUnitOfWork(work);
            }
        }

        private void ProcessConnectors(Messages.UnitOfWorkMsg work, long handle)
        {
            var connectorInstance = Connectors.GetSimObject(handle);
            if (connectorInstance != null)
            {
                connectorInstance.ProcessUnitOfWork(work);
            }
        }

        private void ProcessPortInstances(Messages.UnitOfWorkMsg work, long handle)
        {
            var portInstance = PortInstances.GetSimObject(handle);
            if (portInstance != null)
            {
                portInstance.ProcessUnitOfWork(work);
            }
        }

        private void ProcessPortDeclarations(Messages.UnitOfWorkMsg work, long handle)
        {
            var portDeclaration = PortDeclarations.GetSimObject(handle);
            if (portDeclaration != null)
            {
                portDeclaration.ProcessUnitOfWork(work);
            }
        }

        private void ProcessPortTemplates(Messages.UnitOfWorkMsg work, long handle)
        {
            var portTemplateSimObj = PortTemplates.GetSimObject(handle);
            if (portTemplateSimObj != null)
            {
                portTemplateSimObj.ProcessUnitOfWork(work);
            }
        }

        private void ProcessSubmodels(Messages.UnitOfWorkMsg work, long handle)
        {
            var submodelSimObj = Submodels.GetSimObject(handle);
            if (submodelSimObj != null)
            {
                submodelSimObj.ProcessUnitOfWork(work);
            }
        }

        public override void UpdatePrimaryKey()
        {
            // The base key is updated first, so that the children recompute their keys from this
            // model's new key.
            base.UpdatePrimaryKey();

            UpdatePrimaryKeyPart1();
            UpdatePrimaryKeyPart2();

            // An embedded model also refreshes the model it references.
            UpdatePrimaryKeyOnResolvedModel();
        }

        private void UpdatePrimaryKeyOnResolvedModel()
        {
            var resolvedModel = Resolve();

            // Resolve returns this for a non-embedded model. The check stops UpdatePrimaryKey from
            // recursing into itself.
            if (this != resolvedModel)
            {
                resolvedModel.UpdatePrimaryKey();
            }
        }

        private void UpdatePrimaryKeyPart1()
        {
            Variables.UpdatePrimaryKeys();
            Equations.UpdatePrimaryKeys();
            Submodels.UpdatePrimaryKeys();
            Connectors.UpdatePrimaryKeys();
            PortTemplates.UpdatePrimaryKeys();
            GraphicalObjects.UpdatePrimaryKeys();
        }

        private void UpdatePrimaryKeyPart2()
        {
            PortDeclarations.UpdatePrimaryKeys();
            PortInstances.UpdatePrimaryKeys();
            Parameters.UpdatePrimaryKeys();
            ConditionDeclarations.UpdatePrimaryKeys();
            Connections.UpdatePrimaryKeys();
            Externals.UpdatePrimaryKeys();
        }

        /// <summary>
        /// Clears nested submodels and connectors before this model's own collections, so children
        /// are emptied while they are still reachable. GraphicalObjects is left alone;
        /// ClearGraphicalObjects clears it separately through the base class.
        /// </summary>
        public override void ClearChildren()
        {
            ClearSubModelChildren();
            ClearSimObjects();
            ConditionDeclarations.Clear();
            Connections.Clear();
            Externals.Clear();
        }

        public void ClearGraphicalObjects()
        {
            // Calls the base class's ClearChildren, which this class's override bypasses.
            base.ClearChildren();
        }

        private void ClearSimObjects()
        {
            Submodels.Clear();
            PortTemplates.Clear();
            PortDeclarations.Clear();
            // Port instances are removed one at a time from the front until none are left, unlike
            // the other collections, which are cleared in one call.
            while (PortInstances.Any())
            {
                PortInstances.RemoveAt(0);
            }

            Connectors.Clear();

            // Equations, variables, parameters, custom messages and groups are released only after
            // the structural collections above are emptied.
            PreDeleteSimObjects();
        }

        public override void PreDelete()
        {
            // Empties the type lists, the ErrorList, the badges and the routing table before the
            // base PreDelete. After this, incoming dirty or removed items find no collection.
            ClearChildrenOnPreDelete();

            if (this.containerModels != null)
            {
                foreach (var model in this.containerModels)
                {
                    // Each container model is cleared before the list is dropped.
                    model.ClearChildren();
                }

                this.containerModels = null;
            }

            base.PreDelete();
        }

        private void ClearChildrenOnPreDelete()
        {
            ClassificationTypes.Clear();
            DirectionTypes.Clear();
            PortDeclarationConnectionsTypes.Clear();
            ImplementationTypes.Clear();
            ErrorList.Clear();
            // If no error update has happened yet, this call only marks errors as initialised and
            // clears no badges.
            ResetErrors();
            this.modelCollections.Clear();
        }

        private void PreDeleteSimObjects()
        {
            // Each equation gets PreDelete before the collection cleans references and is cleared.
            // Clearing first would leave no items to pre-delete.
            foreach (var equation in Equations)
            {
                equation.PreDelete();
            }

            Equations.CleanReferences();
            Equations.Clear();

            // Variables are cleaned one by one, because each may also be registered in the
            // simulation-wide variable list.
            CleanVariables(Variables);

            Variables.Clear();

            foreach (var parameter in Parameters)
            {
                parameter.PreDelete();
            }

            Parameters.CleanReferences();
            Parameters.Clear();
            CustomMessages.Clear();
            Groups.Clear();
        }

        private void CleanVariables(SimObjectCollection<IVariable> simObjects)
        {
            // CleanVariable acts only on variables in the simulation namespace. Others are dropped
            // by the Clear that follows in the caller.
            foreach (var variable in simObjects)
            {
                CleanVariable(variable);
            }
        }

        private void ClearSubModelChildren()
        {
            // Nested submodels clear their own children recursively through their ClearChildren.
            foreach (var model in Submodels)
            {
                model.ClearChildren();
            }

            // Ports get PreDelete here, before ClearSimObjects empties their collections.
            PreDeletePortData();

            foreach (var connector in Connectors)
            {
                connector.ClearChildren();
            }
        }

        private void PreDeletePortData()
        {
            foreach (var portInstance in PortInstances)
            {
                portInstance.PreDelete();
            }

            foreach (var portTemplate in PortTemplates)
            {
                portTemplate.PreDelete();
            }

            foreach (var portDeclaration in PortDeclarations)
            {
                portDeclaration.PreDelete();
            }
        }

        private Messages.UnitOfWorkMsg GenerateUowForMoveIcon(
            string iconKey,
            Dictionary<string, double> graphicDoubles,
            Dictionary<string, bool> graphicBools)
        {
            // Targets this model itself. Object id, name, item type, full model type and the
            // current ItemId as revision identify it to the server.
            var item = new Messages.ItemMsg
            {
                ObjectId = ObjectId,
                Name = Name,
                ItemType = EOType,
                ModelType = FullModelType,
                ObjectRevision = ItemId,
                Doubles = new Dictionary<string, double>(),
                Strings = new Dictionary<string, string>()
            };

            var newDoubles = item.Doubles;
            var innerKeyFormatString = UowUtilities.GraphicObjectParentCanvasFormatting;

            // Each graphics key is rewritten with the parent-canvas key format before being copied
            // into the item's Doubles.
            graphicDoubles.AddWithKeyFormatting(newDoubles, innerKeyFormatString);

            // Bools are attached only when the caller supplies them, so the item has no Bools
            // dictionary otherwise.
            if (graphicBools != null)
            {
                item.Bools = new Dictionary<string, bool>();
                graphicBools.AddWithKeyFormatting(item.Bools, innerKeyFormatString);
            }

            item.Strings.Add("IconKey", iconKey);

            var uow = CreateUowMsg();
            uow.DirtyItems = new[] { item };

            return uow;
        }

        private Messages.UnitOfWorkMsg GenerateUowForPortStreamOrientation(
            string iconKey,
            string orientation)
        {
            var item = new Messages.ItemMsg
            {
                ObjectId = ObjectId,
                Name = Name,
                ItemType = EOType,
                ModelType = FullModelType,
                ObjectRevision = ItemId,
                Doubles = new Dictionary<string, double>(),
                Strings = new Dictionary<string, string>()
            };

            item.Strings.Add("IconKey", iconKey);
            // The orientation key is formatted in the same parent-canvas way, while IconKey stays
            // a plain key.
            item.Strings.Add(UowUtilities.GraphicObjectParentCanvasFormatting.FormatWith("Orientation"), orientation);

            var uow = CreateUowMsg();
            uow.DirtyItems = new[] { item };

            return uow;
        }

        private Messages.UnitOfWorkMsg GenerateUowWhenSwitchingPortConnectionType(
            string iconKey,
            string portConnectionType,
            IReadOnlyDictionary<string, double> graphicDoubles)
        {
            var item = new Messages.ItemMsg
            {
                ObjectId = ObjectId,
                Name = Name,
                ItemType = EOType,
                ModelType = FullModelType,
                ObjectRevision = ItemId,
                Doubles = new Dictionary<string, double>(),
                Strings = new Dictionary<string, string>()
            };

            // The new coordinates and the new "PortDeclarationConnections" value travel in one
            // dirty item, so the server receives the position and the port type together.
            graphicDoubles.AddWithKeyFormatting(item.Doubles, UowUtilities.GraphicObjectParentCanvasFormatting);

            item.Strings.Add("IconKey", iconKey);
            item.Strings.Add("PortDeclarationConnections", portConnectionType);

            var uow = CreateUowMsg();
            uow.DirtyItems = new[] { item };

            return uow;
        }

        private void SetParentError()
        {
            // Only a Model owner classified as "Flowsheet" mirrors a child's error.
            if (this.Owner is Model ownerModel
                && ownerModel.classification == "Flowsheet")
            {
                if (Error)
                {
                    // The tooltip is written only when an error is raised. Clearing the error
                    // leaves the owner's tooltip unchanged.
                    ownerModel.ToolTip =
                        "The model cannot be solved because one or more of its child models or equations cannot be solved. Go to the child models for additional information.";
                }

                ownerModel.Error = Error;
            }
        }

        public override void ProcessDirtyItemMsgBooleans(Messages.ItemMsg itemMsg)
        {
            // Base handling first, then this model's marked properties. The parent flowsheet is
            // updated afterwards, so it sees the new Error value.
            base.ProcessDirtyItemMsgBooleans(itemMsg);
            Marshaler.UnmarshalKeyedProperties(itemMsg.Bools, this);
            ProcessDirtyItemMsgforError(itemMsg);
        }

        private void ProcessDirtyItemMsgforError(Messages.ItemMsg itemMsg)
        {
            // This routine is for setting the parent canvas error only.
            // Actual error is set in processing each key of itemMsg.Strings
            if (itemMsg.Bools.ContainsKey("Error"))
            {
                SetParentError();
            }
        }

        public override void ProcessDirtyItemMsgInts(Messages.ItemMsg itemMsg)
        {
            base.ProcessDirtyItemMsgInts(itemMsg);
            Marshaler.UnmarshalKeyedProperties(itemMsg.Ints, this);

            // NameStartingNumber is set only when it appears among the Ints.
            if (itemMsg.Ints.TryGetValue("NameStartingNumber", out int val))
            {
                this.NameStartingNumber = val;
            }
        }

        public override void ProcessDirtyItemMsgStrings(Messages.ItemMsg itemMsg)
        {
            base.ProcessDirtyItemMsgStrings(itemMsg);
            // After the marked properties are copied, the keys listed in
            // ProcessAllDirtyItemMsgStrings get their own handling.
            Marshaler.UnmarshalKeyedProperties(itemMsg.Strings, this);

            ProcessAllDirtyItemMsgStrings(itemMsg);
        }

        private void ProcessAllDirtyItemMsgStrings(Messages.ItemMsg itemMsg)
        {
            // Keys are handled in the dictionary's own order. Keys outside the switch are ignored
            // here.
            foreach (var key in itemMsg.Strings.Keys)
            {
                var value = itemMsg.Strings[key];
                switch (key)
                {
                    case "ClassificationTypes":
                        UpdateClassificationType(value);
                        break;
                    case "DirectionTypes":
                        AddDirectionTypes(value);
                        break;
                    case "PortDeclarationConnectionsTypes":
                        AddPortDeclarationConnectionsTypes(value);
                        break;
                    case nameof(ErrorType):
                        ErrorType = value;
                        break;
                    // A "NameStartingNumber" key arriving among the Strings clears the number,
                    // whatever its text. Example: value "7" as a string gives null, while 7 in the
                    // Ints sets 7.
                    case nameof(NameStartingNumber):
                        NameStartingNumber = null;
                        break;
                    case "ErrorsUpdated":
                        // Badges are rebuilt from the message, and then PrecedenceError is
                        // recomputed. Through the setter, the second-precedence info is recomputed
                        // as well. Tooltips are not touched on this path.
                        UpdateModelBadgeErrors(itemMsg);
                        PrecedenceError = ErrorList.CalculatePrecedenceError();
                        break;
                }
            }
        }

        private void UpdateModelBadgeErrors(Messages.ItemMsg itemMsg)
        {
            // Reset before the list update, so badges reflect only the errors now in ErrorList.
            ResetErrors();

            ErrorList.ProcessUpdate(itemMsg);

            foreach (var badgeError in ErrorList)
            {
                ProcessBadges(badgeError);
            }
        }

        /// <summary>
        /// Every error in the list sets its own flag. When several errors share a message property,
        /// the last one in list order wins. Example: a FlowsheetDisconnectWarn followed by an
        /// UnPropagatedFluidType leaves DisconnectedMessage holding the fluid-type tooltip.
        /// </summary>
        private void ProcessBadges(IErrorInfo<ModelErrorType> badgeError)
        {
            switch (badgeError.ErrorType)
            {
                case ModelErrorType.InputError:
                    InputError = true;
                    InputErrorMessage = badgeError.Tooltip;
                    break;
                case ModelErrorType.NotSolved:
                    NotSolved = true;
                    NotSolvedMessage = badgeError.Tooltip;
                    break;
                case ModelErrorType.StaleModelError:
                    // The stale badge is set only when CanSetStale allows it. A NotSolved error in
                    // the list, or solve sufficiency being anything other than Off, hides it.
                    if (CanSetStale())
                    {
                        Stale = true;
                        StaleMessage = badgeError.Tooltip;
                    }

                    break;
                case ModelErrorType.InputWarn:
                    SetInputWarning(badgeError);
                    break;
                case ModelErrorType.ThermoWarn:
                    ThermoWarning = true;
                    ThermoWarningMessage = badgeError.Tooltip;
                    break;
                case ModelErrorType.FlowsheetDisconnectWarn:
                    Disconnected = true;
                    DisconnectedMessage = badgeError.Tooltip;
                    break;
                case ModelErrorType.CustomMessageError:
                    CustomError = true;
                    CustomErrorMessage = badgeError.Tooltip;
                    break;
                case ModelErrorType.CustomMessageWarning:
                    CustomWarning = true;
                    CustomWarningMessage = badgeError.Tooltip;
                    break;
                // The three unpropagated-type badges share DisconnectedMessage rather than having
                // messages of their own.
                case ModelErrorType.UnPropagatedFluidType:
                    UnPropagatedFluidTypeError = true;
                    DisconnectedMessage = badgeError.Tooltip;
                    break;
                case ModelErrorType.UnPropagatedCurveType:
                    UnPropagatedCurveTypeError = true;
                    DisconnectedMessage = badgeError.Tooltip;
                    break;
                case ModelErrorType.UnPropagatedModelType:
                    UnPropagatedModelTypeError = true;
                    DisconnectedMessage = badgeError.Tooltip;
                    break;
            }
        }

        /// <summary>
        /// Badges are set again only when ProcessUpdate reports that the list changed, which it
        /// does for every update but an empty one on a list that shows no error.
        /// SetMostSevereError runs either way.
        /// </summary>
        [CLSCompliant(false)]
        public void UpdateModelBadgeErrors(IErrorInfo<ModelErrorType>[] errors)
        {
            // Flags are reset even when ProcessUpdate then reports no change. An unchanged update
            // therefore leaves every badge cleared, while the precedence is still recomputed from
            // the list.
            ResetErrors();

            if (ErrorList.ProcessUpdate(errors))
            {
                foreach (var badgeError in ErrorList)
                {
                    ProcessBadges(badgeError);
                }
            }

            SetMostSevereError();
        }

        private void SetInputWarning(IErrorInfo<ModelErrorType> badgeError)
        {
            // Input warnings set their flag and message the same way as the other badges.
            InputWarning = true;
            InputWarningMessage = badgeError.Tooltip;

            if (Disconnected)
            {
                var messageBuilder = new StringBuilder();
                messageBuilder.AppendLine(inputWarningMessage);
                messageBuilder.AppendLine(disconnectedMessage);
            }
        }

        private void ResetErrors()
        {
            // The flag starts false, so the first call returns here without clearing anything.
            if (!this.isErrorInit)
            {
                // because errors are processed in ItemMessage.Strings before
                // ItemMessage.Bools, we don't want to reset errors if this is the first ItemMessage.Strings
                // that we are processing.
                this.isErrorInit = true;
                return;
            }

            // The flags are cleared first and then the messages, and each raises its own change
            // notification.
            InputError = false;
            InputWarning = false;
            ThermoWarning = false;
            NotSolved = false;
            Disconnected = false;
            UnPropagatedFluidTypeError = false;
            UnPropagatedCurveTypeError = false;
            UnPropagatedModelTypeError = false;
            Stale = false;
            CustomError = false;
            CustomWarning = false;

            DisconnectedMessage = string.Empty;
            InputErrorMessage = string.Empty;
            InputWarningMessage = string.Empty;
            ThermoWarningMessage = string.Empty;
            NotSolvedMessage = string.Empty;
            StaleMessage = string.Empty;
            CustomErrorMessage = string.Empty;
            CustomWarningMessage = string.Empty;
        }

        [CLSCompliant(false)]
        public void SetMostSevereError()
        {
            // Example: an ErrorList holding InputError and ThermoWarn gives the first-ranked type
            // and its tooltip as PrecedenceError and ToolTip, and the next one's tooltip as
            // SecondPrecedenceToolTip. With an empty list, the precedence becomes None and ToolTip
            // becomes empty, while SecondPrecedenceToolTip keeps its old text.
            if (ErrorList.Count > 0)
            {
                var (firstPrecedenceInfo, secondPrecedenceErrorInfo) = ErrorList
                    .CalculateFirstAndSecondPrecedenceErrorInfo();

                PrecedenceError = firstPrecedenceInfo.ErrorType;
                ToolTip = firstPrecedenceInfo.Tooltip;
                SecondPrecedenceToolTip = secondPrecedenceErrorInfo.Tooltip;
            }
            else
            {
                PrecedenceError = ModelErrorType.None;
                ToolTip = string.Empty;
            }

            // For a flowsheet, the simulation then recomputes its own precedence error from the
            // updated models.
            if (this is IFlowsheet)
            {
                this.Sim.SetPrecedenceError();
            }
        }

        private bool CanSetStale()
        {
            var isValidToSetStale = false;
            // When Sim is null, the nullable comparison is false, so stale is not set. It is also
            // not set when a NotSolved error is already listed.
            if (Sim?.SolveSufficiencyMode == CommonConstants.SolveSufficiencyEnabled.Off
                && !ErrorList.HasError(ModelErrorType.NotSolved))
            {
                isValidToSetStale = true;
            }

            return isValidToSetStale;
        }

        /// <summary>
        /// Replaces the list on every non-null value. Example: "In,Out" gives ["In", "Out"], with
        /// no trimming, so "In, Out" gives " Out". An empty string gives one empty entry, and null
        /// leaves the list unchanged.
        /// </summary>
        private void AddDirectionTypes(string value)
        {
            if (value != null)
            {
                DirectionTypes.Clear();
                var types = value.Split(',');
                foreach (var type in types)
                {
                    DirectionTypes.Add(type);
                }
            }
        }

        /// <summary>
        /// Same replace-on-non-null rule as AddDirectionTypes, applied to the port connection
        /// types.
        /// </summary>
        private void AddPortDeclarationConnectionsTypes(string value)
        {
            if (value != null)
            {
                PortDeclarationConnectionsTypes.Clear();
                var types = value.Split(',');
                foreach (var type in types)
                {
                    PortDeclarationConnectionsTypes.Add(type);
                }
            }
        }

        /// <summary>
        /// Unlike the other type lists, this one is appended to and never cleared here, so repeated
        /// messages add duplicates. Example: "ModelTemplate,PortTemplate,Other" adds "Model" and
        /// "Port" and ignores "Other".
        /// </summary>
        private void UpdateClassificationType(string value)
        {
            if (value == null)
            {
                return;
            }

            var types = value.Split(',');
            foreach (var type in types)
            {
                if (type == "ModelTemplate")
                {
                    ClassificationTypes.Add("Model");
                }
                else if (type == "PortTemplate")
                {
                    ClassificationTypes.Add("Port");
                }
            }
        }

        public override void ProcessUnitOfWorkCleanItems(Messages.ItemMsg[] items)
        {
            // A clean batch is a full snapshot. The children are emptied and the items are then
            // replayed as new ones.
            base.ProcessUnitOfWorkCleanItems(items);
            ClearChildren();
            ProcessUnitOfWorkNewItems(items);
        }

        internal static ServerDomainModelType GetServerDomainModelType(Messages.ItemMsg item)
        {
            // Enum.IsDefined compares the ItemType string exactly, so a different case falls
            // through to the checks below.
            if (Enum.IsDefined(typeof(ServerDomainModelType), item.ItemType))
            {
                return (ServerDomainModelType)Enum.Parse(typeof(ServerDomainModelType), item.ItemType, false);
            }

            if (item.ItemType.Equals("ExternalDllInterface", StringComparison.Ordinal))
            {
                return ServerDomainModelType.External;
            }

            // Any ItemType that is neither an enum member nor "ExternalDllInterface" throws.
            // Callers of GetModelCollectionFromItem inherit this.
            throw new DoesNotExecuteException($"itemMsg.ItemType = {item.ItemType}");
        }

        /// <summary>
        /// One-to-one mapping, except for Model, which depends on where the object id is already
        /// stored and may give null.
        /// </summary>
        private ClientDomainModelType? GetClientDomainModelType(
            ServerDomainModelType serverDomainModelType,
            Messages.ItemMsg item)
        {
            switch (serverDomainModelType)
            {
                case ServerDomainModelType.Model:
                    return ClientDomainModelTypeModel(item);
                case ServerDomainModelType.Equation:
                    return ClientDomainModelType.Equation;
                case ServerDomainModelType.External:
                    return ClientDomainModelType.External;
                case ServerDomainModelType.Variable:
                    return ClientDomainModelType.Variable;
                case ServerDomainModelType.Parameter:
                    return ClientDomainModelType.Parameter;
                case ServerDomainModelType.Condition:
                    return ClientDomainModelType.Condition;
                case ServerDomainModelType.Connection:
                    return ClientDomainModelType.Connection;
                case ServerDomainModelType.Trend:
                    return ClientDomainModelType.Trend;
                case ServerDomainModelType.Shape:
                    return ClientDomainModelType.Shape;
                case ServerDomainModelType.VariableReference:
                    return ClientDomainModelType.VariableReference;
                case ServerDomainModelType.TrendReference:
                    return ClientDomainModelType.TrendReference;
                case ServerDomainModelType.GraphicalObject:
                    return ClientDomainModelType.GraphicalObject;
                case ServerDomainModelType.CustomMessage:
                    return ClientDomainModelType.CustomMessage;
                case ServerDomainModelType.Group:
                    return ClientDomainModelType.Group;
                default:
                    throw new DoesNotExecuteException($"itemMsg.ItemType = {item.ItemType}");
            }
        }

        private ClientDomainModelType? ClientDomainModelTypeModel(Messages.ItemMsg item)
        {
            // Collections are checked in a fixed order: Submodels, Connectors, PortTemplates,
            // PortDeclarations, PortInstances. An id stored in none of them gives null, so dirty
            // or removed items for unknown models are skipped.
            if (Submodels.HaveSimObject(item.ObjectId))
            {
                return ClientDomainModelType.Model;
            }

            if (Connectors.HaveSimObject(item.ObjectId))
            {
                return ClientDomainModelType.Connector;
            }

            if (PortTemplates.HaveSimObject(item.ObjectId))
            {
                return ClientDomainModelType.PortTemplate;
            }

            if (PortDeclarations.HaveSimObject(item.ObjectId))
            {
                return ClientDomainModelType.PortDeclaration;
            }

            if (PortInstances.HaveSimObject(item.ObjectId))
            {
                return ClientDomainModelType.PortInstance;
            }

            return null;
        }

        /// <summary>
        /// Returns null for unknown children. For a known type, only the client types registered in
        /// InitializeModelCollections have an entry, and any other type gives null.
        /// </summary>
        private ISimObjectCollection GetModelCollectionFromItem(Messages.ItemMsg item)
        {
            // Throws for an unrecognised ItemType, before any collection lookup happens.
            var serverDomainModelType = GetServerDomainModelType(item);

            var clientModelType = GetClientDomainModelType(serverDomainModelType, item);

            if (clientModelType == null)
            {
                return null;
            }

            var value = clientModelType.Value;
            // Kinds with no registered collection, such as Trend or Shape, give null, as does any
            // kind after PreDelete has emptied the table.
            return modelCollections.TryGetValue(value, out var collection) ? collection : null;
        }

        public override void ProcessUnitOfWorkDirtyItems(Messages.ItemMsg[] items)
        {
            // The base class handles the batch first. Each item is then handed to the collection
            // for its kind. Items with no collection are skipped, but an unknown ItemType throws.
            base.ProcessUnitOfWorkDirtyItems(items);

            foreach (var item in items)
            {
                var collection = GetModelCollectionFromItem(item);

                collection?.ProcessUnitOfWorkDirtyItems(item);
            }
        }

        public void ProcessDirtyItemsForHelp(Messages.ItemMsg item)
        {
            // Forwards to the lazily created help container, building it on first use.
            HelpObjectContainer.ProcessDirtyItemsForHelp(item);
        }

        /// <summary>
        /// Item types outside this switch, such as Shape or Trend, are left to the base class's
        /// handling of new items.
        /// </summary>
        private void ProcessUnitOfWorkNewModelItems(IEnumerable<Messages.ItemMsg> newItems)
        {
            foreach (var item in newItems)
            {
                switch (item.ItemType)
                {
                    case "Model":
                        ProcessNewItemsForModel(item);
                        break;

                    case "Equation":
                        ProcessUnitOfWorkNewEquation(item);
                        break;

                    case "Variable":
                        ProcessUnitOfWorkNewVariable(item);
                        break;

                    case "GraphicalObject":
                        ProcessUnitOfWorkNewGraphicalObject(item);
                        break;

                    case "Parameter":
                        ProcessUnitOfWorkNewParameter(item);
                        break;

                    case "Condition":
                        ProcessUnitOfWorkNewCondition(item);
                        break;

                    case "Connection":
                        ProcessUnitOfWorkNewConnection(item);
                        break;

                    case "ExternalDllInterface":
                        ProcessUnitOfWorkNewExternalDllInterface(item);
                        break;

                    case "CustomMessage":
                        ProcessUnitOfWorkNewCustomMessage(item);
                        break;

                    case "Group":
                        ProcessUnitOfWorkNewGroup(item);
                        break;
                }
            }
        }

        private void ProcessUnitOfWorkNewGroup(Messages.ItemMsg item)
        {
            // Each new child is filled from its item before being added, so the collection never
            // holds a half-initialised object.
            var newGroup = new Group(this, item);
            newGroup.ProcessDirtyItemMsg(item);
            Groups.Add(newGroup);
        }

        private void ProcessUnitOfWorkNewCustomMessage(Messages.ItemMsg item)
        {
            var newCustomMessage = new CustomMessage(this, item);
            newCustomMessage.ProcessDirtyItemMsg(item);
            CustomMessages.Add(newCustomMessage);
        }

        private void ProcessUnitOfWorkNewExternalDllInterface(Messages.ItemMsg item)
        {
            var newExternal = new ExternalDllInterface(this, item);
            newExternal.ProcessDirtyItemMsg(item);
            Externals.Add(newExternal);
        }

        private void ProcessUnitOfWorkNewConnection(Messages.ItemMsg item)
        {
            var newConnection = new Connection(this, item);
            newConnection.ProcessDirtyItemMsg(item);
            Connections.Add(newConnection);
        }

        private void ProcessUnitOfWorkNewCondition(Messages.ItemMsg item)
        {
            var newCondition = new ConditionDeclaration(this, item);
            newCondition.ProcessDirtyItemMsg(item);
            ConditionDeclarations.Add(newCondition);
        }

        private void ProcessUnitOfWorkNewParameter(Messages.ItemMsg item)
        {
            var newParameter = new Parameter(this, item);
            newParameter.ProcessDirtyItemMsg(item);
            Parameters.Add(newParameter);
        }

        private void ProcessUnitOfWorkNewGraphicalObject(Messages.ItemMsg item)
        {
            // A nameless graphical item is given the name "MyCanvas" before it is looked up or
            // built.
            if (item.Name == null)
            {
                // i.e. this is a GraphicalObject without a name that
                // is not "our" new GraphicalObject for the client 'container'
                // for graphic items
                item.Name = "MyCanvas";
            }

            // An existing graphical object with the same object id is updated in place, so a
            // repeated new item does not create a duplicate.
            var newGraphicalObject = GetGraphicalObject(item.ObjectId);
            if (newGraphicalObject == null)
            {
                newGraphicalObject = new GraphicalObject(this, item);
                GraphicalObjects.Add(newGraphicalObject);
            }

            newGraphicalObject.ProcessDirtyItemMsg(item);
        }

        private void ProcessUnitOfWorkNewVariable(Messages.ItemMsg item)
        {
            var newVariable = new Variable(this, item);
            newVariable.ProcessDirtyItemMsg(item);
            Variables.Add(newVariable);
        }

        private void ProcessUnitOfWorkNewEquation(Messages.ItemMsg item)
        {
            var newEquation = new Equation(this, item);
            newEquation.ProcessDirtyItemMsg(item);
            Equations.Add(newEquation);
        }

        public override void ProcessUnitOfWorkNewItems(Messages.ItemMsg[] items)
        {
            // The base class handles the batch first, then the model-specific item types are
            // created.
            base.ProcessUnitOfWorkNewItems(items);
            ProcessUnitOfWorkNewModelItems(items);
        }

        private void ProcessNewItemsForModel(Messages.ItemMsg item)
        {
            // The checks run in order: port, then connector, then plain submodel. A port or
            // connector item never becomes a Submodels entry.
            if (ProcessNewItemsForModelPort(item))
            {
                return;
            }

            if (ProcessNewItemsForModelConnector(item))
            {
                return;
            }

            ProcessNewItemsForModelModel(item);
        }

        /// <summary>
        /// A connector the server made between two ports (its item names the implementation
        /// "Connector" and the ports it joins) goes to Connectors, with its canvas object, as the
        /// browse handler makes one; one the browse monitor brought first (by its server id, under
        /// the browse handlers' lock, as for a model) takes the item.
        /// </summary>
        private bool ProcessNewItemsForModelConnector(Messages.ItemMsg item)
        {
            if (item.Strings == null || !item.Strings.TryGetValue("Implementation", out var implementation) || implementation != "Connector")
            {
                return false;
            }

            lock (IDataAndIBrowseAttributes.BrowseItemAttributes.SyncRoot)
            {
                // An id of 0 never matches an existing connector. A connector already added by the
                // browse side is updated in place, and only a freshly built one gets a canvas
                // object and is added.
                var existing = item.ObjectId != 0 ? Connectors.GetSimObject(item.ObjectId) as ConnectorInstance : null;
                var connector = existing ?? new ConnectorInstance(this, item.Name);
                if (existing == null)
                {
                    connector.GraphicalObjects.Add(new ConnectorGraphicalObject(connector, "ParentCanvas"));
                }

                connector.ProcessDirtyItemMsg(item);
                // FromPort and ToPort are overwritten on every item. A key missing from the
                // Strings sets that end to null.
                connector.FromPort = item.Strings.TryGetValue("FromPort", out var fromPort) ? fromPort : null;
                connector.ToPort = item.Strings.TryGetValue("ToPort", out var toPort) ? toPort : null;
                if (existing == null)
                {
                    Connectors.Add(connector);
                }
            }

            return true;
        }

        /// <summary>
        /// The owner's browse monitor may have brought the model first: as its handler
        /// (BrowseSubModelAttributes.AddModelInstance) does, the model is looked up by the id the
        /// server gave it (an item without one, 0, is no object's, as in IsOwnItem), under the same
        /// lock, so one server object is one model whichever comes first.
        /// </summary>
        private void ProcessNewItemsForModelModel(Messages.ItemMsg item)
        {
            lock (IDataAndIBrowseAttributes.BrowseItemAttributes.SyncRoot)
            {
                // An id of 0 always builds a new model. Otherwise, an existing submodel with that
                // id is reused and only refreshed from the item.
                var existing = item.ObjectId != 0 ? Submodels.GetSimObject(item.ObjectId) : null;
                var newModel = existing ?? new Model(this, item);
                newModel.ProcessDirtyItemMsg(item);
                if (existing == null)
                {
                    Submodels.Add(newModel);
                }
            }
        }

        private bool ProcessNewItemsForModelPort(Messages.ItemMsg item)
        {
            // Ports are recognised from the item itself. Only port templates become
            // PortDeclarations, and any other port item throws DoesNotExecuteException.
            if (UnmarshalUtilities.IsPort(item))
            {
                if (UnmarshalUtilities.IsPortTemplate(item))
                {
                    var newPort = new PortDeclaration(this, item);
                    newPort.ProcessDirtyItemMsg(item);
                    PortDeclarations.Add(newPort);

                    return true;
                }

                throw new DoesNotExecuteException(
                    $@"item = {item}, item.Strings[""Classification""] = {(item == null ? "null" : item.Strings["Classification"])}");
            }

            return false;
        }

        public override void ProcessUnitOfWorkRemovedItems(Messages.ItemMsg[] items)
        {
            // The base class handles the batch first. Item types not listed below are left to it,
            // apart from the graphical-object pass that follows.
            base.ProcessUnitOfWorkRemovedItems(items);

            foreach (var item in items)
            {
                switch (item.ItemType)
                {
                    case "Model":
                    case "Shape":
                    case "Trend":
                    case "Group":
                    case "Equation":
                    case "ExternalDllInterface":
                    case "Parameter":
                    case "Condition":
                    case "Connection":
                    case "CustomMessage":
                        // Shape and Trend resolve to no collection and are skipped. A "Model" item
                        // whose id is in none of the model collections is skipped too.
                        var collection = GetModelCollectionFromItem(item);
                        collection?.ProcessRemovedItems(item);
                        break;
                    case "Variable":
                        // Variables take their own path, because they must also leave the
                        // simulation-wide variable list.
                        ProcessRemovedItemsForVariable(item);
                        break;
                }
            }

            // Graphical-object removals are applied after all the others, in one call on the
            // "Icons" object.
            ProcessRemovedItemsForGraphicalObject(items);
            this.containerModels = null;
        }

        public void RemoveFlowsheetVariablesOnModelDelete(string modelKey)
        {
            // modelKey must be non-null. A null Sim returns without removing anything.
            AssertUtilities.IsNotNull(modelKey);

            if (this.Sim == null)
            {
                // may be deleting with dialog on screen. flowsheet gets deleted with model.
                // ideal case would be to remove flowsheet first.
                return;
            }

            // Matches case-insensitively by key prefix, and also picks out null entries. Example:
            // modelKey "Sim.Pump1" matches "sim.pump1.Flow". The matches are copied into a list
            // before removal, so the source is not changed while it is being enumerated.
            var removed = this.Sim.AllVariablesInSimulation
                .Where(item => item == null || item.PrimaryKey.StartsWith(modelKey, StringComparison.OrdinalIgnoreCase))
                .ToList();

            RemoveFlowsheetVariables(removed);
        }

        private void RemoveFlowsheetVariables(List<IVariable> removed)
        {
            foreach (var variable in removed)
            {
                // Removed from the list first. The dictionary entry, keyed by the key suffix from
                // level 2, is removed only for non-null variables.
                this.Sim.AllVariablesInSimulation.Remove(variable);
                if (variable != null)
                {
                    this.Sim.AllVariablesInSimulationDictionary.Remove(
                        variable.PrimaryKeyInfo.GetOriginalPrimaryKeySuffix(2));
                }
            }
        }

        private void ProcessRemovedItemsForGraphicalObject(Messages.ItemMsg[] items)
        {
            var graphicalObject = GetGraphicalObject("Icons") as GraphicalObject;
            // Only the "Icons" object receives the GraphicalObject items, filtered out of the
            // whole batch. With no such object, they are dropped.
            graphicalObject?.ProcessUnitOfWorkRemovedItems(Array.FindAll(items, i => i.ItemType == "GraphicalObject"));
        }

        /// <summary>
        /// Goes depth-first. Each submodel is added before its descendants and before its own port
        /// instances. The same list is filled and returned.
        /// </summary>
        public static IReadOnlyList<IModel> SubModelRecursive(IModel model, List<IModel> children)
        {
            foreach (var submodel in model.Submodels)
            {
                children.Add(submodel);
                SubModelRecursive(submodel, children);
                // Port instances come after the submodel's own descendants. Example: A contains B,
                // A has port pa and B has port pb, which gives [A, B, pb, pa].
                children.AddRange(submodel.PortInstances);
            }

            return children;
        }

        /// <summary>
        /// Depth-first, first match wins, with a case-insensitive key comparison. The starting
        /// model itself is never compared.
        /// </summary>
        public static IModel SearchInSubModelsRecursively(IModel model, string lookUpKey)
        {
            foreach (var submodel in model.Submodels)
            {
                if (submodel.PrimaryKey.Equals(lookUpKey, StringComparison.OrdinalIgnoreCase))
                {
                    return submodel;
                }

                var childSubmodel = SearchInSubModelsRecursively(submodel, lookUpKey);
                if (childSubmodel != null)
                {
                    return childSubmodel;
                }
            }

            return null;
        }

        public static IModel SearchInPortsRecursively(IModel model, string lookUpKey)
        {
            // This model's own ports are checked before any submodel is searched, so a shallower
            // port with the same key wins.
            foreach (var portInstance in model.PortInstances)
            {
                if (portInstance.PrimaryKey.Equals(lookUpKey, StringComparison.OrdinalIgnoreCase))
                {
                    return portInstance;
                }
            }

            foreach (var submodel in model.Submodels)
            {
                var childPortInstance = SearchInPortsRecursively(submodel, lookUpKey);
                if (childPortInstance != null)
                {
                    return childPortInstance;
                }
            }

            return null;
        }

        private void ProcessRemovedItemsForVariable(Messages.ItemMsg item)
        {
            // The lookup tries the object id first and falls back to the name. A variable found by
            // neither is ignored.
            var variable = Variables.GetSimObject(item.ObjectId);
            if (variable == null)
            {
                if (Variables.HaveSimObject(item.Name))
                {
                    variable = Variables.GetSimObject(item.Name);
                }
                else
                {
                    return;
                }
            }

            // Removed from the collection before cleaning, so no lookup in this model returns it
            // while its references are being dropped.
            Variables.Remove(variable);
            CleanVariable(variable);
        }

        private void CleanVariable(IVariable variable)
        {
            // Variables outside the simulation namespace are neither unregistered nor pre-deleted
            // here.
            if (variable.PrimaryKeyInfo.InSimulationNamespace)
            {
                if (this.Sim != null)
                {
                    // Matched by object id in the list. The dictionary is keyed by the variable's
                    // key suffix from level 2, and is updated only when the list held the
                    // variable.
                    var varRemoved = this.Sim.AllVariablesInSimulation
                        .FirstOrDefault(v => v.ObjectId == variable.ObjectId);
                    if (varRemoved != null)
                    {
                        this.Sim.AllVariablesInSimulation.Remove(varRemoved);
                        this.Sim.AllVariablesInSimulationDictionary.Remove(
                            variable.PrimaryKeyInfo.GetOriginalPrimaryKeySuffix(2));
                    }
                }

                variable.PreDelete();
                ClearVariableElement(variable);
            }
        }

        private static void ClearVariableElement(IVariable variable)
        {
            // Only arrays with at least one element have element references to clean. Scalars and
            // empty arrays are skipped.
            if (!variable.IsScalar && variable.ArraySize > 0)
            {
                ClearVariableElementReferences(variable);
            }
        }

        private static void ClearVariableElementReferences(IVariable variable)
        {
            foreach (var varElem in variable.VariableElements)
            {
                varElem.CleanReferences();
            }
        }

        public bool ChangePortGraphicalData(string iconKey, double x, double y, double x2, double y2)
        {
            var propagated = false;
            if (ServerFactory.ClientDataModel != null)
            {
                var uow = GenerateUowChangePortGraphicalData(iconKey, x, y, x2, y2);
                // ClientDataModel is checked again together with ClientDataAccess just before
                // sending. A missing access object makes the call return false without sending.
                if (uow != null && ServerFactory.ClientDataModel != null && ServerFactory.ClientDataAccess != null)
                {
                    ServerFactory.ClientDataAccess.UpdateUnitOfWork(uow);
                    propagated = true;
                }
            }

            return propagated;
        }

        public bool ChangeModelType(string key, string value)
        {
            var propagated = false;
            if (ServerFactory.ClientDataModel != null)
            {
                var uow = GenerateUowChangeModelType(key, value);
                // The same double check as ChangePortGraphicalData. True only means the message
                // was handed over.
                if (uow != null && ServerFactory.ClientDataModel != null && ServerFactory.ClientDataAccess != null)
                {
                    ServerFactory.ClientDataAccess.UpdateUnitOfWork(uow);
                    propagated = true;
                }
            }

            return propagated;
        }

        public Messages.UnitOfWorkMsg GenerateUowChangePortGraphicalData(
            string iconKey,
            double x,
            double y,
            double x2,
            double y2)
        {
            var item = GetItemMessage();
            item.Doubles = new Dictionary<string, double>();
            item.Strings = new Dictionary<string, string>();

            // Without graphical objects, the item is still sent, with empty Doubles and Strings
            // and no IconKey. Otherwise, the first object is asserted to be the parent canvas.
            if (GraphicalObjects.Count > 0)
            {
                AssertUtilities.IsTrue(GraphicalObjects[0].Name == "ParentCanvas");

                // The four values are given as X, Y, X2 and Y2 and are formatted for the parent
                // canvas, just like a move.
                var graphicDoubles = new Dictionary<string, double>
                {
                    { "X", x },
                    { "Y", y },
                    { "X2", x2 },
                    { "Y2", y2 }
                };

                graphicDoubles.AddWithKeyFormatting(item.Doubles, UowUtilities.GraphicObjectParentCanvasFormatting);

                item.Strings.Add("IconKey", iconKey);
            }

            var uow = CreateUowMsg();
            uow.DirtyItems = new[] { item };

            return uow;
        }

        private Messages.ItemMsg GetItemMessage()
        {
            return new Messages.ItemMsg
            {
                ObjectId = ObjectId,
                Name = Name,
                ItemType = EOType,
                ModelType = FullModelType,
                ObjectRevision = ItemId
            };
        }

        public Messages.UnitOfWorkMsg GenerateUowChangeModelType(string key, string value)
        {
            var item = CreateItemMsg(key, value);

            // Only a change to the "PortTemplate" key also carries the current canvas geometry, so
            // the server can place the replacement icon.
            if (key == "PortTemplate")
            {
                GenerateUowChangeModelTypeForPortTemplate(item);
            }

            return CreateUowMsgWithDirtyItems(item);
        }

        private Messages.UnitOfWorkMsg CreateUowMsgWithDirtyItems(Messages.ItemMsg item)
        {
            var uow = CreateUowMsg();
            uow.DirtyItems = new[] { item };

            return uow;
        }

        private Messages.ItemMsg CreateItemMsg(string key, string value)
        {
            return new Messages.ItemMsg
            {
                ObjectId = ObjectId,
                Name = Name,
                ItemType = EOType,
                ModelType = FullModelType,
                ObjectRevision = ItemId,
                Strings = new Dictionary<string, string>
                {
                    { key, value }
                }
            };
        }

        private void GenerateUowChangeModelTypeForPortTemplate(Messages.ItemMsg item)
        {
            item.Doubles = new Dictionary<string, double>();

            if (GraphicalObjects.Count > 0)
            {
                // Geometry comes from the first graphical object, which is asserted to be the
                // parent canvas. Z is always sent as 0.
                var graphicalObject = GraphicalObjects[0];
                AssertUtilities.IsTrue(graphicalObject.Name == "ParentCanvas");
                var graphicDoubles = CreateGraphicDoublesWithGraphicalObjectProperties(graphicalObject);
                graphicDoubles.AddWithKeyFormatting(item.Doubles, UowUtilities.GraphicObjectParentCanvasFormatting);
            }
        }

        private static Dictionary<string, double> CreateGraphicDoublesWithGraphicalObjectProperties(
            IGraphicalObject graphicalObject)
        {
            return new Dictionary<string, double>
            {
                { "X", graphicalObject.OffsetX },
                { "Y", graphicalObject.OffsetY },
                { "Z", 0.0 },
                { "Height", graphicalObject.Height },
                { "Width", graphicalObject.Width },
                { "Rotation", graphicalObject.RotateAngle }
            };
        }

        public bool RequestServerValidation(IModel modelTemplate)
        {
            var propagated = false;
            if (ServerFactory.ClientDataModel != null)
            {
                // The item is this model, but it travels in the template's unit of work, carrying
                // the template's full name and the library-edit permission as strings.
                var item = new Messages.ItemMsg
                {
                    ObjectId = ObjectId,
                    Name = Name,
                    ItemType = EOType,
                    ModelType = FullModelType,
                    ObjectRevision = ItemId,
                    Strings = new Dictionary<string, string>
                    {
                        {
                            "Validation", modelTemplate.PrimaryKeyInfo.FullName
                        },
                        {
                            "CanEditLibrary", UowUtilities.CanEditLibraryAsUow()
                        }
                    }
                };

                var uow = CreateUowMsg(modelTemplate);
                uow.DirtyItems = new[] { item };

                // Sent without awaiting the task, so true means "sent", as in the other senders.
                ServerFactory.ClientDataAccess.UpdateUnitOfWork(uow);
                propagated = true;
            }

            return propagated;
        }

        private Messages.UnitOfWorkMsg GenerateUowForModelGraphicalStrings(
            Dictionary<string, string> graphicStrings,
            string graphicalObjectName)
        {
            var item = new Messages.ItemMsg
            {
                ObjectId = ObjectId,
                Name = Name,
                ItemType = EOType,
                ModelType = FullModelType,
                ObjectRevision = ItemId,
                Strings = new Dictionary<string, string>()
            };

            // Builds the key format from the object name. Example: "Icons" gives the format
            // "GD:Icons:{0}", which AddWithKeyFormatting is given for each key, such as "Color".
            var formatProperty =
                string.Format(CultureInfo.InvariantCulture, "GD:{0}:", graphicalObjectName);

            graphicStrings.AddWithKeyFormatting(item.Strings, formatProperty + "{0}");

            var uow = CreateUowMsg();
            uow.DirtyItems = new[] { item };

            return uow;
        }

        /// <summary>
        /// Preference strings are sent with the same parent-canvas key formatting as graphical
        /// values.
        /// </summary>
        public bool UpdatePreference(Dictionary<string, string> strings)
        {
            var ok = false;
            if (ServerFactory.ClientDataModel != null)
            {
                var uow = GenerateUowForPreference(strings);
                if (uow != null)
                {
                    ServerFactory.ClientDataAccess.UpdateUnitOfWork(uow);
                    ok = true;
                }
            }

            return ok;
        }

        private Messages.UnitOfWorkMsg GenerateUowForPreference(
            Dictionary<string, string> graphicStrings)
        {
            var item = CreatePreferenceItemMsg(graphicStrings);
            var uow = CreateUowMsg();
            uow.DirtyItems = new[] { item };

            return uow;
        }

        /// <summary>
        /// Public so that callers can batch the preference item into their own unit of work.
        /// </summary>
        public Messages.ItemMsg CreatePreferenceItemMsg(Dictionary<string, string> graphicStrings)
        {
            var item = new Messages.ItemMsg
            {
                ObjectId = ObjectId,
                Name = Name,
                ItemType = EOType,
                ModelType = FullModelType,
                ObjectRevision = ItemId,
                Strings = new Dictionary<string, string>()
            };

            graphicStrings.AddWithKeyFormatting(item.Strings, UowUtilities.GraphicObjectParentCanvasFormatting);

            return item;
        }

        public async Task<bool> ChangeModelGraphicalStringValue(
            Dictionary<string, string> strings,
            string graphicalObjectName)
        {
            var uow = GenerateUowForModelGraphicalStrings(strings, graphicalObjectName);

            // Awaited with ConfigureAwait(false), so the caller's continuation may run on a
            // thread-pool thread.
            return await RequestServerUpdate(uow).ConfigureAwait(false);
        }

        public IPortInstance FindPortInstanceForConnector(string name)
        {
            IPortInstance portRecord = null;
            if (name != null)
            {
                // The name is split at the first dot only. Example: "Pump1.Inlet" gives model
                // "Pump1" and port "Inlet", while "A.B.C" gives model "A" and port "B.C". Names
                // without a dot, and null, give null.
                var indexOfDot = name.IndexOf('.');

                if (indexOfDot >= 0)
                {
                    var modelName = name.Substring(0, indexOfDot);
                    var portName = name.Substring(indexOfDot + 1);

                    var modelRecord = FindModel(modelName);
                    if (modelRecord != null)
                    {
                        // Only direct submodels are searched, and the port name is compared
                        // exactly.
                        portRecord = modelRecord.PortInstances.FirstOrDefault(p => p.Name == portName);
                    }
                }
            }

            return portRecord;
        }

        public IModel FindModel(string modelName)
        {
            // An exact, case-sensitive match among direct submodels. An empty or null name gives
            // null without searching.
            return string.IsNullOrEmpty(modelName) ? null : Submodels.FirstOrDefault(model => model.Name == modelName);
        }

        public override void RenamePostProcess(string oldName, string newName)
        {
            // The old and new names are not used. The visitor walks the whole subtree below this
            // model.
            var visitor = new RenameReleaseUnitOfWorkVisitor();
            VisitModelChildren(visitor);
        }

        public void VisitModelChildren(IModelChildVisitor visitor)
        {
            // This model is visited first, then its registered collections, then each submodel
            // recursively. Cast throws if a submodel is not an IInternalModel.
            visitor.Visit(this);
            VisitModelChildren2(visitor);
            foreach (var model in Submodels.Cast<IInternalModel>())
            {
                model.VisitModelChildren(visitor);
            }
        }

        private void VisitModelChildren2(IModelChildVisitor visitor)
        {
            foreach (var kvp in modelCollections)
            {
                var dataModelType = kvp.Key;
                var collection = kvp.Value;

                switch (dataModelType)
                {
                    // Submodels are reached by the recursion in VisitModelChildren, so visiting
                    // this collection too would visit them twice. Graphical objects are not
                    // visited at all.
                    case ClientDomainModelType.Model:
                    case ClientDomainModelType.GraphicalObject:
                        // no need to process
                        break;

                    default:
                        collection.Visit(visitor);
                        break;
                }
            }
        }

        public bool HasError(ModelErrorType typeError)
        {
            return ErrorList.HasError(typeError);
        }

        public static int GetErrorCount(IEnumerable<IModel> modelCollection, ModelErrorType modelErrorType)
        {
            // Counts the models in the collection whose ErrorList contains that error type.
            return modelCollection.Count(model => model.HasError(modelErrorType));
        }

        public string HelpContainerType => HelpObjectContainer.HelpContainerType;

        public bool IsModelIconUpdated { get; set; }

        public bool LoadHelpObject(IEnumerable<byte> content)
        {
            return HelpObjectContainer.LoadHelpObject(content);
        }

        public IDictionary<string, IModel> VarLookupCache => this.varLookupCache;

        public IDictionary<string, IModel> ParamLookupCache => this.paramLookupCache;

        void IInternalModel.RegisterModelProperties(IInternalModel model)
        {
            // A null model is skipped. Error messages are subscribed for a flowsheet, for a
            // flowsheet's direct child, or for any model while this one is expanded.
            if (model == null)
                return;

            if (model is IFlowsheet || model.Owner is IFlowsheet || IsLoadedOnExpand)
            {
                Sim.ContainerMonitoring.DataModelAttributes.SubscribeObjectValues(
                    model.ObjectId,
                    model,
                    EngType,
                    IDataKey.ErrorMessages);
            }

            // Only a flowsheet also subscribes to its canvas background colour.
            if (model is IFlowsheet)
            {
                Sim.ContainerMonitoring.DataModelAttributes.SubscribeObjectValues(
                    model.ObjectId,
                    model,
                    EngType,
                    IDataKey.BackgroundColor);
            }
        }

        /// <summary>
        ///     Model does not know its child components like variable etc. at creation time.  So we can't set up IData
        ///     subscriptions until we've read the entire model description.  This method is called after this process is complete
        /// </summary>
        private void RegisterChildrenOnExpand()
        {
            // Flowsheets are excluded. For other models, child subscriptions are registered, and
            // monitoring is started or stopped only when there are children or ports.
            if (!(this is IFlowsheet))
            {
                RegisterSubmodelProperties();

                if (IsLoadedOnExpand)
                {
                    if (Submodels.Any() || PortInstances.Any())
                    {
                        Sim.ContainerMonitoring.DataModelAttributes.MonitorObjectValues();
                    }
                }
                else if (Submodels.Any() || PortInstances.Any())
                {
                    Sim.ContainerMonitoring.DataModelAttributes.UnsubscribeObjectValues();
                }
            }
        }

        private void RegisterSubmodelProperties()
        {
            RegisterSubmodelPropertiesSubmodels();
            RegisterSubmodelPropertiesPortInstances();
        }

        private void RegisterSubmodelPropertiesPortInstances()
        {
            foreach (var port in PortInstances)
            {
                // Each port's error messages are subscribed with this model as the receiver, so
                // ProcessIDataUpdate here gets the port's updates and routes them through
                // GetUpdatedModel.
                Sim.ContainerMonitoring.DataModelAttributes.SubscribeObjectValues(
                    port.ObjectId,
                    this,
                    port.EngType,
                    IDataKey.ErrorMessages);
            }
        }

        private void RegisterSubmodelPropertiesSubmodels()
        {
            foreach (var submodel in Submodels)
            {
                // Each submodel's error messages are likewise delivered to this model, and not to
                // the submodel itself.
                Sim.ContainerMonitoring.DataModelAttributes.SubscribeObjectValues(
                    submodel.ObjectId,
                    this,
                    submodel.EngType,
                    IDataKey.ErrorMessages);
            }
        }

        public override void ProcessIDataUpdate(RuntimeData<object> runtimeData)
        {
            // A null value is ignored, so no badges change.
            if (runtimeData.Value == null)
            {
                return;
            }

            // The target may be this model, a direct submodel or a port instance. Updates for any
            // other object id are dropped.
            var updatedModel = GetUpdatedModel(runtimeData);

            if (updatedModel != null)
            {
                var key = runtimeData.AttributeKey;

                if (key == IDataKey.ErrorMessages)
                {
                    UpdateModelErrors(runtimeData, updatedModel);
                }
                else if (key == IDataKey.BackgroundColor)
                {
                    ((IFlowsheet)updatedModel).CanvasBackgroundColor = runtimeData.Value as string;
                }
            }
        }

        private static void UpdateModelErrors(RuntimeData<object> runtimeData, IInternalModel updatedModel)
        {
            // A blank or whitespace error string is ignored. Existing badges therefore stay until
            // a non-blank list arrives.
            if (!string.IsNullOrWhiteSpace((runtimeData.Value as string)))
            {
                var errors = EntityParser.GetErrorList<ModelErrorType>((runtimeData.Value as string) ?? "");
                // The array overload resets badges, replays the list and sets the precedence error
                // and tooltips.
                updatedModel.UpdateModelBadgeErrors(errors);
            }
        }

        private IInternalModel GetUpdatedModel<T>(RuntimeData<T> runtimeData)
        {
            IInternalModel updatedModel = null;

            // This model is checked first, then direct submodels and then port instances. A match
            // that is not an IInternalModel gives null.
            if (ObjectId == runtimeData.ObjectKey)
            {
                updatedModel = this;
            }

            if (updatedModel == null)
            {
                updatedModel =
                    Submodels.FirstOrDefault(
                        item => item.ObjectId == runtimeData.ObjectKey) as IInternalModel;
            }

            if (updatedModel == null)
            {
                updatedModel =
                    PortInstances.FirstOrDefault(
                        item => item.ObjectId == runtimeData.ObjectKey) as IInternalModel;
            }

            return updatedModel;
        }

        public virtual void UnSubscribeIData()
        {
            if (Sim != null)
            {
                Sim.ContainerMonitoring.DataModelAttributes.SubscribeObjectValues(
                    ObjectId,
                    this,
                    EngType,
                    IDataKey.ErrorMessages);

                Sim.ContainerMonitoring.DataModelAttributes.SubscribeObjectValues(
                    ObjectId,
                    this,
                    EngType,
                    IDataKey.BackgroundColor);

                if (this.isLoadedOnExpand)
                {
                    RegisterSubmodelProperties();
                }
            }
        }

        public IModel Resolve()
        {
            // An embedded model resolves to the model it references, when there is one. Any other
            // model resolves to itself.
            return (this as IEmbeddedModel)?.ReferencedModel ?? this;
        }

        /// <summary>
        /// A collection of all extensions to <see cref="Model"/>.
        /// </summary>
        public IReadOnlyDictionary<Type, object> DataExtensions => this.modelDataExtension.DataExtensions;

        /// <summary>
        /// A collection of all named extensions to <see cref="Model"/>.
        /// </summary>
        public IReadOnlyDictionary<string, object> NamedDataExtensions => this.modelDataExtension.NamedDataExtensions;

        /// <summary>
        /// Adds an extension to the the model.
        /// </summary>
        /// <typeparam name="T">The type of the extension to add.</typeparam>
        /// <param name="dataExtension">The extension to add to the model.</param>
        public void AddExtension<T>(T dataExtension) where T : class
        {
            this.modelDataExtension.AddExtension(dataExtension);
        }

        /// <summary>
        /// Obtains the extension of type T.
        /// </summary>
        /// <typeparam name="T">The type of the extension to obtain.</typeparam>
        /// <returns>An extension of type T on the model.</returns>
        public T GetExtension<T>() where T : class
        {
            return this.modelDataExtension.GetExtension<T>();
        }
    }
}
