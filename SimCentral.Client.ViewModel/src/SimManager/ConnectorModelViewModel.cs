using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Errors;
using Ixvoto.Utilities.Messaging;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.ViewModel;
using Ixvoto.Utilities.View.Syncfusion;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using ItemMsg = NextGenServices.Contract.ISimSessionService.Messages.ItemMsg;
using SimCentral.Client.DataServices;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.Utilities;
using SimCentral.Client.ViewModel.Interfaces;

namespace SimCentral.Client.ViewModel.SimManager
{
    /// <summary>
    /// Provides a model view object for the tree view specific
    /// to the view rendering technology used
    /// </summary>
    public class ConnectorModelViewModel : IxvotoViewModelBase, ISimulationManagerSelectedItem, ISimulationManagerViewModelBase, ISimulationManagerTreeExpandable, ISimManagerNode<IModel>
    {
        private readonly IClientDataModel clientDataModel;
        private readonly IFilterService filterService;
        private readonly IMessageBus eventAggregator;
        private readonly ISharedPaneManagerServices sharedPaneManagerService;
        private static readonly Dictionary<string, List<string>> PropertiesMapping;

        private IConnectorInstance connectorInstance;
        private IConnectorGraphicalObject graphicalObject;
        private bool isItemSelected;
        private bool isEditingMode;
        private bool hasChildren;
        private bool isExpanded;
        private readonly SimManagerModelEquationProvider equationProvider;
        private readonly SimManagerModelVariableProvider variableProvider;

        /// <summary>
        /// Gets and sets the command used to enable editing of name in the tree view.
        /// </summary>
        public ICommand EditTextCommand { get; set; }

        /// <summary>
        /// Gets the Connector Childern submodels
        /// </summary>
        public ObservableCollection<SimManagerModelViewModel> ConnectorSubModels
        {
            get
            {
                return connectorSubModels;
            }
        }

        static ConnectorModelViewModel()
        {
            PropertiesMapping = NotificationObjectMapper.GetPropertiesMapping<ConnectorModelViewModel>();
        }

        private readonly ObservableCollection<SimManagerModelViewModel> connectorSubModels = new ObservableCollection<SimManagerModelViewModel>();
        private readonly HashSet<IModel> modelIsInserted = new HashSet<IModel>();
        private readonly List<Tuple<IPortInstance, EventHandler<PropertyChangedEventArgs>>> portTypeHandlers = new List<Tuple<IPortInstance, EventHandler<PropertyChangedEventArgs>>>();
        private bool isFiltered = true;

        /// <summary>
        ///  Constructor
        /// </summary>
        /// <param name="sourceConnectorInstance">This ViewModel's Connector Node</param>
        /// <param name="clientDataModel">The Client DataModel</param>
        /// <param name="eventAggregator">Event Broker</param>
        /// <param name="filterService">Service used to filter the data</param>
        /// <param name="monitoringService">Service to monitor changes</param>
        /// <param name="sharedPaneManagerService"> Datamodel Pane Implementation </param>
        /// <param name="factory">Factory for model view object creation</param>
        public ConnectorModelViewModel(
            IConnectorInstance sourceConnectorInstance,
            IClientDataModel clientDataModel,
            IMessageBus eventAggregator,
            IFilterService filterService,
            IMonitoringService monitoringService,
            ISharedPaneManagerServices sharedPaneManagerService,

            ISimManagerViewModelFactory factory)
        {
            sourceConnectorInstance.ThrowIfNullArgument(nameof(sourceConnectorInstance));
            clientDataModel.ThrowIfNullArgument(nameof(clientDataModel));
            eventAggregator.ThrowIfNullArgument(nameof(eventAggregator));
            monitoringService.ThrowIfNullArgument(nameof(monitoringService));
            filterService.ThrowIfNullArgument(nameof(filterService));
            factory.ThrowIfNullArgument(nameof(factory));

            this.clientDataModel = clientDataModel;
            this.eventAggregator = eventAggregator;
            this.sharedPaneManagerService = sharedPaneManagerService;
            this.filterService = filterService;
            Factory = factory;


            // The providers are created before SetConnectorInstance because it subscribes them to
            // their collections.
            variableProvider = new SimManagerModelVariableProvider(this, monitoringService);
            equationProvider = new SimManagerModelEquationProvider(this, monitoringService);
            SetConnectorInstance(sourceConnectorInstance);

            InitializeCommands();
            this.filterService.PropertyChanged += FilterServicePropertyChanged;
            // RefreshFilter reads Name, so it must run after the connector instance is set.
            RefreshFilter();

            eventAggregator?.Subscribe<PreferencesChangedEventArguments>(PreferenceChanged);
        }

        private void FilterServicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // the Connections filter was changed
            if (e.PropertyName == nameof(IFilterService.ConnectionFilter) || e.PropertyName == nameof(IFilterService.PartialFilter))
            {
                RefreshFilter();
            }
        }

        private void PreferenceChanged(PreferencesChangedEventArguments args)
        {
            variableProvider.ProcessPreferenceChanged(args);
            equationProvider.ProcessPreferenceChanged(args);
        }

        private void SetConnectorInstance(IConnectorInstance sourceConnectorInstance)
        {
            if (sourceConnectorInstance != null)
            {
                connectorInstance = sourceConnectorInstance;
                
                // A connector without an IConnectorGraphicalObject on "ParentCanvas" throws here,
                // because the route and arrow flags all read graphicalObject.
                var connectorGraphicalObject = connectorInstance.GetGraphicalObject("ParentCanvas") as IConnectorGraphicalObject;
                connectorGraphicalObject.ThrowIfNullArgument(nameof(connectorGraphicalObject));


                graphicalObject = connectorGraphicalObject;
                // This goes through the Name setter; with the same value Rename only attaches the
                // error handler.
                Name = connectorInstance.Name;
                UpdateFromPortAndToPort();
                IsError = Model.Error;

                SubscribeConnectorEvents();
                // Set before any children are loaded, so the tree shows an expander for every
                // connector.
                HasChildren = true;
            }
        }

        private void SubscribeConnectorEvents()
        {
            connectorInstance.PropertyChanged += ConnectorPropertyChanged;
            graphicalObject.PropertyChanged += GraphicalObjectPropertyChanged;
            connectorInstance.Resolve().Submodels.CollectionChanged += ModelsCollectionChanged;
            connectorInstance.Resolve().PortInstances.CollectionChanged += ModelsCollectionChanged;
            equationProvider.SubscribeToCollection();
            variableProvider.SubscribeToCollection();
            SubscribeOpenSimEvent();
        }

        private void SubscribeOpenSimEvent()
        {
            clientDataModel.OpenSims.CollectionChanged += OpenSimsCollectionChanged;
        }

        private void OpenSimsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // First() throws when the removed items hold no ISimulation, so every Remove on
                // OpenSims is expected to carry one. Sims are matched by ordinal name, not by
                // reference.
                var removedSim = e.OldItems.OfType<ISimulation>().First();
                ISimulation currentSim = null;
                if (connectorInstance != null)
                {
                    currentSim = connectorInstance.Sim;
                }

                if (removedSim != null && currentSim != null && removedSim.Name.Equals(currentSim.Name, StringComparison.Ordinal))
                {
                    // Going through the command runs OnSimClose, which drops every subscription
                    // and clears connectorInstance; after that most members of this node would
                    // fail on the null instance.
                    RemoveHandlersOnSimCloseCommand.Execute(null);
                }
            }
        }

        private void InitializeCommands()
        {
            DeleteCommand = new DelegateCommand(Delete, OkToDelete);
            PropertiesCommand = new DelegateCommand(ShowProperties);
            MiniPiCommand = new DelegateCommand(OpenMiniPi);
            EditTextCommand = new DelegateCommand(EditText);
            RemoveHandlersOnSimCloseCommand = new DelegateCommand(OnSimClose);
            RouteCommand = new DelegateCommand(ExecuteRouteCommand);
            DirectionArrowCommand = new DelegateCommand(ExecuteDirectionCommand);
        }

        /// <summary>
        /// Indicates if the simulation treeview object is hidden from view. Default is false.
        /// </summary>
        public bool IsHidden => false;

        /// <summary>
        /// Gets the command for changing the connector route.
        /// </summary>
        public ICommand RouteCommand { get; private set; }

        /// <summary>
        /// Gets the command used for updating directional arrow
        /// </summary>
        public ICommand DirectionArrowCommand { get; private set; }

        /// <summary>
        /// Gets command used to delete this Connector instance.
        /// </summary>
        public ICommand DeleteCommand { get; private set; }

        /// <summary>
        /// Gets the command used to Remove events related to sim close
        /// </summary>
        public ICommand RemoveHandlersOnSimCloseCommand { get; private set; }

        /// <summary>
        /// Gets the description of connector model object.
        /// </summary>
        public string Description
        {
            get { return connectorInstance.Description; }
            set { connectorInstance.UpdateValueOnServer(nameof(Description), value); }
        }

        /// <summary>
        /// Gets the Connector Instance Model.
        /// </summary>
        public IModel Model
        {
            get { return connectorInstance; }
        }

        /// <summary>
        /// Gets the current user preferences.
        /// </summary>
        public IUserPreferences Preferences => clientDataModel.Preferences;

        /// <summary>
        /// Gets or sets the value of IsExpanded.
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return isExpanded;
            }
            set
            {
                if (SetProperty(ref isExpanded, value, nameof(IsExpanded)))
                {
                    if (IsExpanded)
                    {
                        // Both providers always run; the right-hand || order keeps the variable
                        // insert from being skipped when equations were inserted.
                        var result = equationProvider.InsertToTreeView();
                        result = variableProvider.InsertToTreeView() || result;

                        if (result)
                        {
                            RefreshFlowSheetChildren();
                        }
                    }
                    else
                    {
                        // Collapsing releases the per-item data subscriptions; expanding inserts
                        // them again.
                        equationProvider.UnSubscribeIData();
                        variableProvider.UnSubscribeIData();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of IsFiltered.
        /// </summary>
        public bool IsFiltered
        {
            get { return isFiltered; }
            private set { SetProperty(ref isFiltered, value, nameof(IsFiltered)); }
        }

        /// <summary>
        /// Gets or sets the name of the connector.
        /// </summary>
        [DependsOn(nameof(Name))]
        public string Name
        {
            get { return connectorInstance.Name; }
            set { Rename(value, connectorInstance.Name, "Rename"); }
        }

        /// <summary>
        /// Gets or sets the name of 'From Port'
        /// </summary>
        [DependsOn(nameof(IConnectorInstance.FromPort))]
        public string FromPortName
        {
            get { return connectorInstance.FromPort; }
            set { Rename(value, connectorInstance.FromPort, "FromPort"); }
        }

        /// <summary>
        /// Gets or sets the name of 'To Port'
        /// </summary>
        [DependsOn(nameof(IConnectorInstance.ToPort))]
        public string ToPortName
        {
            get { return connectorInstance.ToPort; }
            set { Rename(value, connectorInstance.ToPort, "ToPort"); }
        }

        /// <summary>
        /// Gets or sets the boolean value to check error
        /// </summary>
        public bool IsError { get; set; }

        /// <summary>
        /// Gets a value indicating whether the unit is read only for the active user.
        /// </summary>
        public bool IsReadOnly
        {
            get { return !connectorInstance.Editable; }
        }

        /// <summary>
        /// Gets or sets if we should show the text box controls to allow renaming the model or stream name instead of the text block with the variable/equation name.
        /// </summary>
        public bool IsEditingMode
        {
            get { return isEditingMode; }
            set { SetProperty(ref isEditingMode, value, nameof(IsEditingMode)); }
        }

        /// <summary>
        /// Gets or sets the value of IsSelected.
        /// </summary>
        public bool IsItemSelected
        {
            get { return isItemSelected; }
            set { SetProperty(ref isItemSelected, value, nameof(IsItemSelected)); }
        }

        /// <summary>
        /// Gets or sets the value of expandable. if true has children
        /// </summary>
        public bool HasChildren
        {
            get { return hasChildren; }
            set { SetProperty(ref hasChildren, value, nameof(HasChildren)); }
        }

        /// <summary>
        /// Gets or sets the icon associated with the Connector
        /// </summary>
        [DependsOn(nameof(IGraphicalContainer.SimManagerIcons))]
        public string ConnectorIcon
        {
            get { return connectorInstance.SimManagerIcons; }
            set { connectorInstance.SimManagerIcons = value; } 
        }

        /// <summary>
        /// Gets the properties command
        /// </summary>
        public ICommand PropertiesCommand { get; private set; }

        /// <summary>
        /// Gets the Mini PI command
        /// </summary>
        public ICommand MiniPiCommand { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the line routing type is automatic
        /// </summary>
        public bool IsAutomaticLineConnector => graphicalObject.Route == nameof(ConnectorRoutingEnum.Automatic);

        /// <summary>
        /// gets the value of isDirectionArrowEnd based on the type of arrow is selected
        /// </summary>
        public bool IsDirectionArrowEnd => string.IsNullOrEmpty(graphicalObject.DirectionArrow) || graphicalObject.DirectionArrow == "End";

        /// <summary>
        /// gets the value of isDirectionArrowCenter based on the type of arrow is selected
        /// </summary>
        public bool IsDirectionArrowCenter => graphicalObject.DirectionArrow == "Center";

        /// <summary>
        /// Gets the Precedence Error in the Connection
        /// </summary>
        [DependsOn(nameof(PrecedenceError))]
        public ModelErrorType PrecedenceError => Model.PrecedenceError;

        /// <summary>
        /// Gets the Information about the Second Precedence Error.
        /// </summary>
        [DependsOn(nameof(SecondPrecedenceErrorInfo))]
        public IErrorInfo<ModelErrorType> SecondPrecedenceErrorInfo => Model.SecondPrecedenceErrorInfo;

        /// <summary>
        /// Gets the ToolTip
        /// </summary>
        [DependsOn(nameof(ToolTip))]
        public string ToolTip => Model.ToolTip;

        /// <summary>
        /// Gets the ToolTip
        /// </summary>
        public string NotSolvedErrorToolTip => Model.NotSolvedMessage;

        /// <summary>
        /// gets a value indicating whether the route selected is Straight
        /// </summary>
        public bool IsStraightLineConnector => graphicalObject.Route == nameof(ConnectorRoutingEnum.Straight);

        /// <summary>
        /// gets a value indicating line routing type is manual
        /// </summary>
        public bool IsManualLineConnector => graphicalObject.Route == "Manual";

        /// <summary>
        /// This method updates the backend for directional arrow change
        /// </summary>
        /// <param name="parameter">value of Direrectional Direction</param>
        public void ExecuteDirectionCommand(object parameter)
        {
            string route = parameter.ToString();

            // Unlike the route check, this comparison ignores case, and a null current arrow
            // always lets the request through.
            if (graphicalObject.DirectionArrow != null && graphicalObject.DirectionArrow.Equals(route, System.StringComparison.OrdinalIgnoreCase))
            {
                return;
            }
            var itemMsgs = BuildDirtyItems(nameof(IConnectorGraphicalObject.DirectionArrow), route);
            if (itemMsgs.Length > 0)
            {
                // The update goes through the owning model's unit of work; the cast throws if
                // Owner is not an IModel.
                var model = (IModel)connectorInstance.Owner;
                var uow = model.CreateUowMsg();
                uow.DirtyItems = itemMsgs;
                model.RequestServerUpdate(uow);
            }
        }

        /// <summary>
        /// This method updates the backend for route change
        /// </summary>
        /// <param name="parameter">value of routing</param>
        public void ExecuteRouteCommand(object parameter)
        {
            string route = parameter.ToString();

            if (graphicalObject.Route == route)
            {
                return;
            }
            // The route is set locally before the server request, so the Is...LineConnector flags
            // change at once.
            graphicalObject.Route = route;
            UpdateIntermediatePoints(route);
            var itemMsgs = BuildDirtyItems(nameof(IConnectorGraphicalObject.Route), route);
            if (itemMsgs.Length > 0)
            {
                var model = (IModel)connectorInstance.Owner;
                var uow = model.CreateUowMsg();
                uow.DirtyItems = itemMsgs;
                model.RequestServerUpdate(uow);
            }
        }

        private void UpdateIntermediatePoints(string routingType)
        {
            //If Automatic, Intermediate points need to be reset so that Diagram
            //control renders automatic connection.
            if (routingType == nameof(ConnectorRoutingEnum.Automatic))
            {
                // Zeroing the first two intermediate points lets the diagram lay out an automatic
                // route again.
                var graphicalParent = connectorInstance.GetGraphicalObject("ParentCanvas");
                var dictionary = new Dictionary<string, double>()
                {
                    { "IntermediatePointPositionX0", 0.0},
                    {  "IntermediatePointPositionY0", 0.0},
                    { "IntermediatePointPositionX1", 0.0},
                    { "IntermediatePointPositionY1",0.0}
                };
                graphicalParent.UpdateGraphicalObject(null,null, dictionary);
            }

        }

        private ItemMsg[] BuildDirtyItems(string key, string value)
        {
            var properties = new Dictionary<string, string>
            {
                { key, value }
            };
            var connectorDirty = connectorInstance.GenerateItemMsgForConnectorPropertiesChange(properties);
            // Always one element, so the Length checks in the command handlers always pass.
            return new ItemMsg[] { connectorDirty };
        }

        private void Delete(object parameter)
        {
            connectorInstance.RequestDeleteFromCollection();
        }

        /// <summary>
        /// Method called on Client Data Model Sim Close
        /// </summary>
        /// <param name="parameter">RemoveHandlersOnSimCloseCommand.Execute(null)</param>
        public void OnSimClose(object parameter)
        {
            RemoveHandlers();
        }

        /// <summary>
        /// Indicates whether or not the remove command can be executed.
        /// </summary>
        /// <param name="parameter">Not used.</param>
        /// <returns>True if Delete is allowed.</returns>
        public bool OkToDelete(object parameter)
        {
            return connectorInstance != null && connectorInstance.Editable;
        }

        /// <summary>
        /// Shows the properties of the model.
        /// </summary>
        /// <param name="parameter">Not used.</param>
        public void ShowProperties(object parameter)
        {
            sharedPaneManagerService.ShowPane("PropertyInspector", connectorInstance, false, null);
        }

        /// <summary>
        /// Opens the mini PI
        /// </summary>
        /// <param name="parameter">Not used.</param>
        public void OpenMiniPi(object parameter)
        {
            sharedPaneManagerService.ShowPane("MiniInspector", connectorInstance, false, null);
        }

        /// <summary>
        /// Remove event handlers
        /// </summary>
        public void RemoveHandlers()
        {
            RemoveEventHandlers();
            filterService.PropertyChanged -= FilterServicePropertyChanged;
            eventAggregator?.Unsubscribe<PreferencesChangedEventArguments>(PreferenceChanged);
            clientDataModel.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;
            RemovePortTypeHandlers();
            connectorInstance = null;
        }

        private void RemoveEventHandlers()
        {
            // Without an instance, this is a no-op and the collection handlers stay attached.
            // RemoveHandlers clears the instance, so a second call does nothing here.
            if (connectorInstance != null)
            {
                graphicalObject.PropertyChanged -= GraphicalObjectPropertyChanged;
                connectorInstance.PropertyChanged -= ConnectorPropertyChanged;
                connectorInstance.Resolve().Submodels.CollectionChanged -= ModelsCollectionChanged;
                connectorInstance.Resolve().PortInstances.CollectionChanged -= ModelsCollectionChanged;

                equationProvider.UnsubscribeToCollection();
                variableProvider.UnsubscribeToCollection();
                UnsubscribeSimOpenEvent();
            }
        }

        private void UnsubscribeSimOpenEvent()
        {
            clientDataModel.OpenSims.CollectionChanged -= OpenSimsCollectionChanged;
        }

        /// <summary>
        /// This method is the implementation of executing the renaming.
        /// </summary>
        /// <param name="newName">The new name requested.</param>
        /// <param name="originalValue">The original name.</param>
        /// <param name="renameType">Type of rename.</param>
        public void Rename(string newName, string originalValue, string renameType)
        {
            // The handler is attached on every call, even when the name does not change; any
            // earlier copy is detached first, so only one copy is ever attached.
            clientDataModel.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;
            clientDataModel.ClientDataAccess.ErrorMessageReceived += DataAccessErrorMessageReceived;

            if (originalValue != newName)
            {
                SimObjectRename(newName, connectorInstance, renameType);
            }
        }

        private void DataAccessErrorMessageReceived(string key, string message)
        {
            // This runs for any error message from data access, so the handler detaches itself
            // even when the key is not a pending rename.
            clientDataModel.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;

            // Only a key that is still pending in RenamedSimObjects with a non-blank message is
            // undone: the stored name is written back and the entry is removed, so a later message
            // for the same key does nothing.
            if (RenamedSimObjects.ContainsKey(key) && !string.IsNullOrWhiteSpace(message))
            {
                Error = message;
                // Assigning Name goes through Rename with the stored value, which reattaches the
                // error handler and asks the server again when the values differ.
                Name = RenamedSimObjects[key];
                OnPropertyChanged(nameof(Name));
                Error = null;
                RenamedSimObjects.Remove(key);
            }
        }

        private void EditText(object textBoxText)
        {
            IsItemSelected = true;
        }
        /// <inheritdoc />
        public string ConnectionPortLibraryType { get; set; }

        private void UpdateFromPortAndToPort()
        {
            // These assignments go through the setters, which call Rename with unchanged values,
            // so no server rename is sent.
            FromPortName = connectorInstance.FromPort;
            ToPortName = connectorInstance.ToPort;
            SetConnectorLibraryPortType();
        }

        private void RemovePortTypeHandlers()
        {
            foreach (var entry in portTypeHandlers)
            {
                PropertyChangedEventManager.RemoveHandler(entry.Item1, entry.Item2, nameof(IPortInstance.FullModelType));
            }
            portTypeHandlers.Clear();
        }

        private void SetConnectorLibraryPortType()
        {
            RemovePortTypeHandlers();
            // The port library type is looked up unless both ports still hold the default path
            // values; in that case it is cleared.
            if (FromPortName != StringResources.FromPath || ToPortName != StringResources.ToPath)
            {
                var model = connectorInstance.Owner as IModel;
                if (model != null)
                {
                    var connectorFromPortType = model.FindPortInstanceForConnector(FromPortName);
                    var connectorToPortType = model.FindPortInstanceForConnector(ToPortName);
                    SetConnectorType(connectorFromPortType, connectorToPortType);
                }
            }
            else
            {
                ConnectionPortLibraryType = null;
            }
        }

        private void SetConnectorType(IPortInstance connectorFromPortType, IPortInstance connectorToPortType)
        {

            void SetConnectorPortType(IPortInstance connectorPortType)
            {
                // Only a full model type with a namespace delimiter gives a library part, taken
                // from index 1. The weak handler keeps this value in step when FullModelType
                // changes later.
                if (connectorPortType.FullModelType.Split(PrimaryKey.NamespaceDelimiter).Length > 1)
                {
                    EventHandler<PropertyChangedEventArgs> handler = (sender, e) =>
                    {
                        if (e.PropertyName == nameof(IPortInstance.FullModelType))
                        {
                            var port = sender as IPortInstance;
                            var parts = port?.FullModelType?.Split(PrimaryKey.NamespaceDelimiter);
                            if (parts != null && parts.Length > 1 && connectorInstance != null)
                            {
                                ConnectionPortLibraryType = parts[1];
                                // Raising FlowsheetChildren on the main flowsheet makes the tree
                                // rebuild so the new library type is shown.
                                connectorInstance.Sim.MainFlowsheet.OnPropertyChanged(nameof(IFlowsheet.FlowsheetChildren));
                            }
                        }
                    };
                    PropertyChangedEventManager.AddHandler(connectorPortType, handler, nameof(IPortInstance.FullModelType));
                    portTypeHandlers.Add(Tuple.Create(connectorPortType, handler));

                    ConnectionPortLibraryType = connectorPortType.FullModelType.Split(PrimaryKey.NamespaceDelimiter)[1];
                }

            }

            // When both ports carry a library type, the to-port is set last, so its value wins.
            if (connectorFromPortType != null && connectorFromPortType.FullModelType != null)
            {
                SetConnectorPortType(connectorFromPortType);
            }

            if (connectorToPortType != null && connectorToPortType.FullModelType != null)
            {
                SetConnectorPortType(connectorToPortType);
            }

        }

        private void GraphicalObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IConnectorGraphicalObject.Route):
                    OnPropertyChanged(nameof(IsStraightLineConnector));
                    OnPropertyChanged(nameof(IsAutomaticLineConnector));
                    OnPropertyChanged(nameof(IsManualLineConnector));
                    break;
                case nameof(IConnectorGraphicalObject.DirectionArrow):
                    OnPropertyChanged(nameof(IsDirectionArrowCenter));
                    OnPropertyChanged(nameof(IsDirectionArrowEnd));
            break;
            }
        }
        private void ConnectorPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            AssertUtilities.IsKindOf(sender, typeof(IConnectorInstance));
            var currentConnector = (IConnectorInstance)sender;
            
            switch (e.PropertyName)
            {
                case nameof(Name):
                    // The filter compares against the name, so only an active partial filter needs
                    // a refresh on rename.
                    if (filterService.PartialFilter.Count > 0)
                    {
                        RefreshFilter();
                    }
                    currentConnector.Sim.MainFlowsheet.OnPropertyChanged(nameof(IFlowsheet.FlowsheetChildren));
                    break;
                case nameof(IConnectorInstance.FromPort):
                    RefreshConnectorChildren(currentConnector);
                    break;
                case nameof(IConnectorInstance.ToPort):
                    RefreshConnectorChildren(currentConnector);
                    break;
                case nameof(Error):
                    IsError = currentConnector.Error;
                    OnPropertyChanged(nameof(IsError));
                    break;
            }
            // Runs for every property so that dependent properties mapped by DependsOn also raise
            // their own change events.
            MappedPropertyChanged(PropertiesMapping, e);
        }

        private void RefreshConnectorChildren(IConnectorInstance currentConnector)
        {
            SetConnectorLibraryPortType();
            currentConnector.Sim.MainFlowsheet.OnPropertyChanged(nameof(IFlowsheet.FlowsheetChildren));
        }

        private void ModelsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Items added while the sim is loading are skipped unless the node is already
                    // expanded; they come in later through the providers when it is expanded.
                    bool isSimulationLoading = connectorInstance.Sim.IsLoading && !IsExpanded;

                    if (!isSimulationLoading)
                    {
                        InsertModelToTreeView(e.NewItems);
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    RemoveModelFromTreeView(e.OldItems);
                    // Clears the keyword display whenever a sub-model or port is removed.
                    PaneManagerViewModelSingleton.Instance.ClearKeywordDisplay();
                    break;
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:
                    break;
                case NotifyCollectionChangedAction.Reset:
                    ResetModel();
                    break;
            }
        }

        private void InsertModelToTreeView(IEnumerable newItems)
        {
            // modelIsInserted keeps a model from getting a second view model when the same item is
            // added again. Entries are removed when the model is removed, so a model that is added
            // back gets a new view model.
            var newModels = newItems.OfType<IModel>().Where(m => !modelIsInserted.Contains(m));
            foreach (var item in newModels)
            {
                modelIsInserted.Add(item);
                var connVM = Factory.GetFromModel(item);
                connectorSubModels.Add(connVM);
                connVM.HasChildren = true;
            }
            OnPropertyChanged(nameof(ConnectorChildren));
        }

        private void RemoveModelFromTreeView(IEnumerable removedItems)
        {
            foreach (var oldItem in removedItems.OfType<IModel>())
            {
                // Matching is by name, and only the first view model with the same name is
                // removed. The break also stops the loop right after the collection changes.
                foreach (var viewModel in connectorSubModels)
                {
                    if (RemoveModelFromModelViewModel(oldItem, viewModel))
                    {
                        break;
                    }
                }
                // The sub-model's flowsheet variables are dropped even when no view model matched
                // it.
                oldItem.RemoveFlowsheetVariablesOnModelDelete(oldItem.PrimaryKey);
                modelIsInserted.Remove(oldItem);
            }
            OnPropertyChanged(nameof(ConnectorChildren));
        }

        private bool RemoveModelFromModelViewModel(ISimObject model, SimManagerModelViewModel modelViewModel)
        {
            bool isRemoved = false;
            AssertUtilities.IsNotNull(modelViewModel);
            if (modelViewModel.Model.Name == model.Name)
            {
                connectorSubModels.Remove(modelViewModel);
                modelViewModel.RemoveHandlers();
                modelViewModel.CleanUp();
                isRemoved = true;
            }
            return isRemoved;
        }

        private void ResetModel()
        {
            // Removals are gathered first and made after the loop, since removing from
            // connectorSubModels while enumerating it would throw.
            List<SimManagerModelViewModel> itemsToRemove = new List<SimManagerModelViewModel>();

            foreach (var viewModel in connectorSubModels)
            {
                // Only entries whose model EOType is "Model" are cleared on Reset; others stay in
                // the tree.
                if (viewModel != null && viewModel.Model.EOType == "Model")
                {
                    RemoveModelVariableFromFlowsheet(viewModel);
                    modelIsInserted.Remove(viewModel.Model);

                    viewModel.RemoveHandlers();
                    itemsToRemove.Add(viewModel);
                }
            }

            RemoveSubModelViewModel(itemsToRemove);
        }

        private static void RemoveModelVariableFromFlowsheet(SimManagerModelViewModel viewModel)
        {
            viewModel.Model?.RemoveFlowsheetVariablesOnModelDelete(viewModel.Model.PrimaryKey);
        }

        private void RemoveSubModelViewModel(IEnumerable<SimManagerModelViewModel> submodels)
        {
            foreach (var model in submodels)
            {
                connectorSubModels.Remove(model);
            }
        }

        private void RefreshFilter()
        {
            // A node is shown only when both tests pass. An empty partial filter lets every name
            // through; otherwise only the first filter key is checked, as a case-insensitive
            // substring of the name. A missing "Connections" entry counts as shown, and a present
            // entry decides on its own value.
            IsFiltered = (filterService.PartialFilter.Count == 0 ||
                         Name.Contains(filterService.PartialFilter.Keys.First(),StringComparison.CurrentCultureIgnoreCase))
                         && (!filterService.ConnectionFilter.TryGetValue("Connections", out bool isFiltered) || isFiltered);
        }

        /// <summary>
        /// Built anew on every read of ConnectorChildren, so raising a change for that property is
        /// what makes the tree pick up new variables, equations or sub-models. Sub-models are
        /// ordered by library model type first and then by name with an alphanumeric comparer; the
        /// ordered sequence is only read once per rebuild.
        /// </summary>
        private IList ConnectorChildrenCompositeCollection()
        {
            return new CompositeCollection()
            {
                new CollectionContainer() { Collection = variableProvider.GetCollection()},
                new CollectionContainer() { Collection = equationProvider.GetCollection()},
                new CollectionContainer()
                {
                    Collection = ConnectorSubModels
                        .OrderBy(p => p.LibraryModelType)
                        .ThenBy(p => p.Name, new AlphaNumericStringComparer())
                }
            };
        }

        /// <summary>
        /// Gets a list of Connector children items.
        /// </summary>
        public IList ConnectorChildren => ConnectorChildrenCompositeCollection();

        /// <summary>
        /// Gets the bindable item
        /// </summary>
        /// <return>Selected Object</return>
        public object GetBindedObject()
        {
            return Model;
        }

        /// <summary>
        /// Gets the model that the node represents.
        /// </summary>
        public IModel Node
        {
            get { return Model.Resolve(); }
        }

        /// <summary>
        /// Gets the factory that represents the object
        /// </summary>
        public ISimManagerViewModelFactory Factory { get; }

        /// <summary>
        /// Gets the ToolTip for ModelType Deleted
        /// </summary>
        public string ModelTypeDeletedToolTip
        {
            get
            {
                if (Model.PrecedenceError == ModelErrorType.ConnectorFromPortLibraryDeleted
                    || Model.PrecedenceError == ModelErrorType.ConnectorToPortLibraryDeleted
                    || Model.PrecedenceError == ModelErrorType.SecondConnectorFromPortLibraryDeleted
                    || Model.PrecedenceError == ModelErrorType.SecondConnectorToPortLibraryDeleted)
                {
                    return Model.ToolTip;
                }
                return string.Empty;

            }
        }

        /// <summary>
        /// Method to refresh connector model view
        /// </summary>
        public void RefreshFlowSheetChildren()
        {
            OnPropertyChanged(nameof(ConnectorChildren));
        }
    }
}
