/*
 * Presents one model as a node in the simulation manager tree, with commands for editing,
 * renaming, deleting and opening inspector panes, and keeps its children in step with the data
 * model. Parameter, variable, equation and connector children come from four node providers.
 * Submodel and plot children are built through the factory and kept in SimManagerModelViewModels
 * and SimManagerPlotViewModels. The data model's collection-changed events insert or remove those
 * children, and FlowsheetChildren merges all six groups into the list the tree reads. A filter
 * service decides IsFiltered, and RemoveHandlers must run before Model is dropped so every
 * subscription made in the constructor is released.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using SimCentral.Client.DataServices;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.Utilities;
using SimCentral.Client.ViewModel.Interfaces;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Errors;
using Ixvoto.Utilities.Logging;
using static Ixvoto.Utilities.Logging.LogUtilities;
using Ixvoto.Utilities.Messaging;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.ViewModel.Services;
using SimCentral.Client.ViewModel.Helpers;

namespace SimCentral.Client.ViewModel.SimManager
{
    public class SimManagerModelViewModel : IxvotoViewModelBase, ISimulationManagerSelectedItem, ISimulationManagerViewModelBase,
        ISimManagerNode<IModel>, ISimulationManagerTreeExpandable
    {
        /// <summary>
        /// Shared by all instances; FlowsheetChildren uses it as the secondary sort on Name after
        /// LibraryModelType.
        /// </summary>
        public static readonly AlphaNumericStringComparer AlphaNumericStringComparer = new AlphaNumericStringComparer();

        /// <summary>
        /// Keeps track of models that are already in the tree view
        /// </summary>
        private readonly HashSet<IModel> modelIsInserted = new HashSet<IModel>();

        /// <summary>
        /// Subscribed in the constructor and unsubscribed in both RemoveHandlers and CleanUp, so
        /// the filter service does not keep calling into a discarded node.
        /// </summary>
        private readonly IFilterService filterService;
        private readonly ISharedPaneManagerServices sharedPaneManagerService;
        /// <summary>
        /// Not readonly because RemoveHandlers sets it to null after unsubscribing, so a second
        /// call skips the message bus.
        /// </summary>
        private IMessageBus messageBus;

        /// <summary>
        /// Starts true in the constructor and is then recomputed by the first RefreshFilter call.
        /// </summary>
        private bool isFiltered;
        /// <summary>
        /// Fixed at construction from the owner type; the partial name filter in RefreshFilter is
        /// applied only when this is true.
        /// </summary>
        private readonly bool isFlowsheetModel;

        private bool isExpanded;
        private CompositeCollection modelTypesMenu;
        private ModelMenuBuilder libraryModelsMenuBuilder;

        private readonly IMonitoringService monitoringService;
        /// <summary>
        /// Set true at subscription time for models owned directly by the simulation, and set by a
        /// parent through HasChildren when it creates this node as a submodel.
        /// </summary>
        private bool hasChildren;
        private bool isItemSelected;

        /// <summary>
        /// Model must already be assigned, because the add commands are created only for editable
        /// models and stay null otherwise.
        /// </summary>
        private void InitializeCommands()
        {
            if (Model.Editable)
            {
                AddEquationCommand = new DelegateCommand(AddEquation);
                AddVariableCommand = new DelegateCommand(AddVariable);
                AddParameterCommand = new DelegateCommand(AddParameter);
            }

            ChangedSpecificationsCommand = new DelegateCommand(ShowChangedSpecifications);
            RenameCommand = new DelegateCommand(Rename, CanExecuteRename);
            InitializeContextmenuCommands();
        }

        private void InitializeContextmenuCommands()
        {
            #region Context Menu Commands
            // Delete is enabled through OkToDelete, so the command state follows the Editable flag
            // of the model.
            DeleteCommand = new DelegateCommand(Delete, OkToDelete);
            PropertiesCommand = new DelegateCommand(ShowProperties);
            MiniPiCommand = new DelegateCommand(OpenMiniPi);
            #endregion
        }

        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Rename", Justification = "Properties refer to forms common names.")]
        public ICommand RenameCommand { get; private set; }

        #region "Commands"
        /// <summary>Command for adding equation to this model</summary>
        public ICommand AddEquationCommand { get; private set; }

        /// <summary>Command for adding variable to this model</summary>
        public ICommand AddVariableCommand { get; private set; }

        /// <summary>Command for adding parameter to this model</summary>
        public ICommand AddParameterCommand { get; private set; }

        /// <summary>Command for deleting this model</summary>
        public ICommand DeleteCommand { get; private set; }

        /// <summary>Command for showing the properties for this model</summary>
        public ICommand PropertiesCommand { get; private set; }

        /// <summary>Command for opening the mini-pi for this model</summary>
        public ICommand MiniPiCommand { get; private set; }

        /// <summary>Command for showing the change specifications in the pi for this model</summary>
        public ICommand ChangedSpecificationsCommand { get; private set; }

        #endregion

        public void Delete(object parameter)
        {
            // Only a model owned by a flowsheet can be the owner of that flowsheet's copied
            // reference model.
            var flowsheet = Model.Owner as IFlowsheet;
            if (flowsheet != null)
            {
                var copyHelper = Helper.CopyPasteHelper(flowsheet);
                // Clears the copy helper's reference when it belongs to this model, so the helper
                // does not keep a model from inside the one being deleted.
                if (copyHelper.CopiedReferenceModel != null && Equals(copyHelper.CopiedReferenceModel.Owner, Model))
                {
                    copyHelper.CopiedReferenceModel = null;
                }
            }

            // Deletion is requested on the data model; this node is removed from the tree when the
            // owner's collection raises its Remove event.
            Model.RequestDeleteFromCollection();
        }

        public bool OkToDelete(object parameter)
        {
            // True only for a non-null model that is not editable.
            return Model != null && !Model.Editable;
        }

        public bool CanOpenMiniPi => !(Model is IFlowsheet);

        public void OpenMiniPi(object parameter)
        {
            // Same pane call as ShowProperties except for the pane name; the third argument is
            // false, unlike ShowChangedSpecifications.
            sharedPaneManagerService.ShowPane("MiniInspector", Model, false, null);
        }

        public void ShowProperties(object parameter)
        {
            sharedPaneManagerService.ShowPane("PropertyInspector", Model, false, null);
        }

        public void ShowChangedSpecifications(object parameter)
        {
            // Opens the property inspector with the third argument true, which is the only
            // difference from ShowProperties.
            sharedPaneManagerService.ShowPane("PropertyInspector", Model, true, null);
        }

        public bool CanExecuteRename(object parameter)
        {
            return Model.AllowRename;
        }
       
        public void Rename(object parameter)
        {
            // A parameter that is not a string becomes null and is passed to NameCanBeChanged in
            // that form.
            var newName = parameter as string;
            if (Model != null
                && NameCanBeChanged(newName, Model.Name))
            {
                // Removing the handler before adding it keeps exactly one subscription across
                // repeated renames; the handler also removes itself when the first error arrives.
                ServerFactory.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;
                ServerFactory.ClientDataAccess.ErrorMessageReceived += DataAccessErrorMessageReceived;
                // If the server reports an error for this rename, DataAccessErrorMessageReceived
                // restores the previous name from RenamedSimObjects.
                SimObjectRename(newName, Model, "Rename");
            }
        }

        public void AddEquation(object parameter)
        {
            // The command parameter is ignored; the equation is created on the model viewed as a
            // flowsheet, with no numeric or string settings.
            Flowsheet.CreateObject("Equation", null, (Dictionary<string, double>)null, (Dictionary<string, string>)null);
        }
     
        /// <summary>Add a parameter to the associated IVariableCollection</summary>
        /// <param name="parameter">The parameter type as an object</param>
        public void AddParameter(object parameter)
        {
            // A null parameter creates nothing; otherwise its string form is sent as the
            // ServerParameterType setting.
            if (parameter != null)
            {
                Flowsheet.CreateObject("Parameter", null, (Dictionary<string, double>) null, 
                    (Dictionary<string, int>) null, new Dictionary<string, string>() { { "ServerParameterType", parameter.ToString() } } );
            }
        }

        #region "Behaviors"

        /// <summary>
        /// Created in InitSimManagerFields; each provider supplies one kind of child to
        /// FlowsheetChildren and handles its own subscriptions and preference changes.
        /// </summary>
        internal ISimManagerNodeProvider ConnectorProvider { get; private set; }
        internal ISimManagerNodeProvider EquationProvider { get; private set; }
        internal ISimManagerNodeProvider ParameterProvider { get; private set; }
        internal ISimManagerNodeProvider VariableProvider { get; private set; }

        #endregion
        
        #region "Public Methods"
        /// <summary>The ModelViewModel constructor</summary>
        /// <param name="modelM">The IModel being bound to this viewModel</param>
        /// <param name="messageBus">The messageBus for this application</param>
        /// <param name="filterService" >The filterService for this application</param>
        public SimManagerModelViewModel(IModel modelM, IMessageBus messageBus, IFilterService filterService, ISharedPaneManagerServices sharedPaneManagerServices
            , ISimManagerViewModelFactory factory, IMonitoringService monitoringService)
        {
            isFiltered = true;
            // Computed from the argument before Model is set, because later steps read this flag.
            isFlowsheetModel = modelM.Owner is IFlowsheet;
            this.monitoringService = monitoringService;
            this.messageBus = messageBus;
            this.filterService = filterService;
            // Providers and child collections must exist before the subscription steps below,
            // which call SubscribeToCollection on them.
            InitSimManagerFields();
            Model = modelM;
            InitName();
            // Needs Model assigned, since command creation depends on Model.Editable.
            InitializeCommands();
            // A fresh GUID per instance, unrelated to the model's own identity.
            UniqueIdForName = Guid.NewGuid().ToString();
            SubscribeModelPropertyChangeEvents();
            SubscribeModelEventArgs();
            SetLibraryModelType();
            sharedPaneManagerService = sharedPaneManagerServices;
            Factory = factory;
            filterService.PropertyChanged += FilterServicePropertyChanged;
            // Run last, once Model and filterService are both set, so IsFiltered reflects the
            // current filter from the start.
            RefreshFilter();
        }

        private void FilterServicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these two filter properties affect IsFiltered; other changes on the service are
            // ignored.
            if (e.PropertyName == "ModelFilter" || e.PropertyName == "PartialFilter")
            {
                RefreshFilter();
            }
        }

        private void InitSimManagerFields()
        {
            // Each provider receives this node; the equation, parameter and variable providers
            // also get the monitoring service.
            ConnectorProvider = new SimManagerModelConnectorProvider(this);
            EquationProvider = new SimManagerModelEquationProvider(this, monitoringService);
            ParameterProvider = new SimManagerModelParameterProvider(this, monitoringService);
            VariableProvider = new SimManagerModelVariableProvider(this, monitoringService);
            SimManagerPlotViewModels = new ObservableRangeCollection<PlotViewModel>();
            SimManagerModelViewModels = new ObservableRangeCollection<SimManagerModelViewModel>();
        }

        private void InitName()
        {
            // The display name starts from SubmodelName; later renames replace it with the model's
            // Name in ModelPropertyChanged.
            Name = Model.SubmodelName;
        }

        private void SetLibraryModelType()
        {
            if (Model.FullModelType != null)
            {
                // Takes the second colon-separated segment, for example "A:B:C" gives "B"; with no
                // colon the previous value is kept.
                var modelTypeArr = Model.FullModelType.Split(':');
                if (modelTypeArr.Length > 1)
                {
                    LibraryModelType = modelTypeArr[1];
                }
            }
        }


        public string LibraryModelType { get; set; }

        private void SubscribeModelPropertyChangeEvents()
        {
            // Hooks the model's own changes, its submodel and port collections, the main
            // flowsheet, the child providers, and the plot collections.
            if (Model != null)
            {
                SetModelMPropertyChanged();
                SetModelMSubmodelsCollectionChanged();
                SetModelMPortInstancesCollectionChanged();
                // The WPF weak event manager is used with an empty property name, so every
                // property change of the main flowsheet reaches the handler without the flowsheet
                // holding this node strongly.
                PropertyChangedEventManager.AddHandler(Model.Sim.MainFlowsheet, MainFlowsheetPropertyChanged, String.Empty);
                RegisterChildren();
                // Models owned directly by the simulation always report children, so the tree
                // shows an expander before they are opened.
                if (Model.Owner is ISimulation)
                {
                    hasChildren = true;
                }
                SubscribeConnectorAndTrendPropertyChangeEvents(); 
            }
        }

        private void SetModelMPortInstancesCollectionChanged()
        {
            Model.PortInstances.CollectionChanged += ModelsCollectionChanged;
        }

        private void SetModelMSubmodelsCollectionChanged()
        {
            Model.Submodels.CollectionChanged += ModelsCollectionChanged;
        }

        private void SetModelMPropertyChanged()
        {
            Model.PropertyChanged += ModelPropertyChanged;
        }

        /// <summary>Main flowsheet property changed event handler</summary>
        private void MainFlowsheetPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only AvoidObstacles matters; it refreshes ObstacleMenuVisible for the binding.
            if (e.PropertyName == "AvoidObstacles" && Model.Sim != null)
            {
                OnPropertyChanged("ObstacleMenuVisible");
            }
        }
      
        /// <summary>
        /// Connectors are always subscribed; plot collections and menus are set up only for
        /// editable models.
        /// </summary>
        public void SubscribeConnectorAndTrendPropertyChangeEvents()
        {
            ConnectorProvider.SubscribeToCollection();
            if (Model.Editable)
            {
                SetModelMTrendsCollectionChanged();
                SetModelMProfilesCollectionChanged();
                // This builder uses the simulation's libraries with true as the second argument,
                // unlike LibraryModelsMenuBuilder, which uses the library manager with false.
                MenuViewModel = new ModelMenuBuilder(Model.Sim.Libraries, true);
                // Parameter and variable menus share one collection from MenuHelper.
                ParameterTypesMenu = VariableTypesMenu = MenuHelper.VariableTypesMenu;
            }
        }

        private void SetModelMProfilesCollectionChanged()
        {
            // Trends and profiles both feed the same handler and land in SimManagerPlotViewModels.
            if (Model is IFlowsheet flowsheet)
            {
                flowsheet.Profiles.CollectionChanged += PlotCollectionChanged;
            }
        }

        private void SetModelMTrendsCollectionChanged()
        {
            if (Model is IFlowsheet flowsheet)
            {
                flowsheet.Trends.CollectionChanged += PlotCollectionChanged;
            }
        }

        private void SubscribeModelEventArgs()
        {
            if (messageBus != null)
            {
                // Without a message bus, preference changes never reach the providers.
                messageBus.Subscribe<PreferencesChangedEventArguments>(PreferenceChanged);
            }
        }

        /// <summary>
        /// Process the event
        /// </summary>
        /// <param name="args"></param>
        private void PreferenceChanged(PreferencesChangedEventArguments args)
        {
            // Passes the same preference change to all four providers; the order has no effect on
            // the result here.
            VariableProvider.ProcessPreferenceChanged(args);
            ParameterProvider.ProcessPreferenceChanged(args);
            ConnectorProvider.ProcessPreferenceChanged(args);
            EquationProvider.ProcessPreferenceChanged(args);
            
        }

        public bool ObstacleMenuVisible
        {
            get
            {
                var flowsheet = Model.Owner as IFlowsheet;
                // Reads the owner flowsheet's AvoidObstacles flag; any other owner gives false.
                if (flowsheet != null) return flowsheet.AvoidObstacles;
                return false;
            }
        }

        public ObservableCollection<MenuItemViewModel> ParameterTypesMenu  { get; private set; }

        public CompositeCollection ModelTypesMenu
        {
            get
            {
                // Built once on first access; MenuViewModel's menu is added only if it exists at
                // that moment.
                if (modelTypesMenu == null)
                {
                    modelTypesMenu = new CompositeCollection()
                                     {
                                         new CollectionContainer{ Collection = LibraryModelsMenuBuilder.ModelTypesMenu },
                                     };
                    
                    if (MenuViewModel != null)
                    {
                        modelTypesMenu.Add(new CollectionContainer { Collection = MenuViewModel.ModelTypesMenu });
                    }
                }
                return modelTypesMenu;
            }
        }

        public ModelMenuBuilder LibraryModelsMenuBuilder
        {
            get
            {
                if (libraryModelsMenuBuilder == null)
                {
                    // Created lazily over the library manager's libraries and reused after that.
                    libraryModelsMenuBuilder = new ModelMenuBuilder(ServerFactory.ClientDataModel.LibraryManager.Libraries, false);
                }

                return libraryModelsMenuBuilder;
            }
        }

        public ModelMenuBuilder MenuViewModel { get; private set; }

        private IFlowsheet Flowsheet => Model as IFlowsheet;
                    
        /// <summary>This is the UniqueIdForName which refers to the hidden name in the Model. To support NextGen2Mode Rename handler.</summary>
        public string UniqueIdForName { get; }

        /// <summary>
        /// The inverse of Model.AllowRename, which CanExecuteRename also uses.
        /// </summary>
        public bool IsModelRenameDisabled => !Model.AllowRename;

        /// <summary>Gets or sets the model description</summary>
        public string Description
        {
            get
            {
                return Model.Description;
            }

            set
            {
                // The setter does not change a local value; the new description is sent to the
                // server through the model.
                Model.UpdateValueOnServer("Description", value);
            }
        }

        /// <summary>Gets model library </summary>
        public string ModelLibrary
        {
            get
            {
                var model = ExtractInformation.ExtractFields(Model.FullModelType, ExtractInformation.Field.LibraryName);
                // An empty extracted library name is reported as null, so bindings see no value
                // rather than an empty string.
                return string.IsNullOrEmpty(model) ? null : model;
            }
        }

        /// <summary>Gets the bound DataModel object</summary>
        public IModel Model { get; private set; }

        /// <summary>Gets user preferences from data model</summary>
        public IUserPreferences Preferences => ServerFactory.ClientDataModel.Preferences;

        /// <summary>Gets or sets the IModel SimManagerIcons</summary>
        public string SimulationIcon
        {
            get { return Model.SimManagerIcons; }
            set { Model.SimManagerIcons = value; }
        }

        public bool HasChildren
        {
            get => hasChildren;
            set
            {
                hasChildren = value;
                OnPropertyChanged("HasChildren");
            } 
        }

        /// <summary>Gets the type of the Model bound to this viewModel object</summary>
        public string ModelType => Model.ModelType;

        public string ModelTypeDeletedToolTip
        {
            get
            {
                string modelTypeDeletedToolTip = string.Empty;
                // The model's tooltip is returned only for these four precedence errors; every
                // other state gives an empty string.
                if (Model.PrecedenceError == ModelErrorType.PrimaryKeyNotFound
                    || Model.PrecedenceError == ModelErrorType.NotLinked
                    || Model.PrecedenceError == ModelErrorType.OrphanChild
                    || Model.PrecedenceError == ModelErrorType.Unknown)
                {
                    return Model.ToolTip;
                }

                return modelTypeDeletedToolTip;
            }
        }

        public string NotSolvedErrorToolTip
        {
            get
            {
                var notSolvedMessage = Model.NotSolvedMessage;
                // For a non-flowsheet model with a custom error, the text is the custom message, a
                // blank line, the solver caption, and then the not-solved message.
                if (!(Model is IFlowsheet) && Model.CustomError)
                {
                    return string.Format(CultureInfo.CurrentCulture, "{0}\n\n{1}\n{2}",
                                         Model.CustomErrorMessage, Ixvoto.Utilities.Resources.StringResources.SolverMessage,
                                         Model.NotSolvedMessage);
                }

                return notSolvedMessage;
            }
        }

        /// <summary>Gets tool tip</summary>
        public string ToolTip => Model.ToolTip;

        public string FluidType {
            get { return Model.FluidType; }
            set { Model.FluidType = value; }
        }

        public string Name { get; set; }
        
        public string SecondPrecedenceToolTip => Model.SecondPrecedenceToolTip;

        public bool IsFiltered
        {
            get { return isFiltered; }
            private set
            {
                // Change notification is raised only when the value actually changes, so repeated
                // filter refreshes with the same result stay silent.
                if (isFiltered != value)
                {
                    isFiltered = value;
                    OnPropertyChanged("IsFiltered");
                }
            }
        }

        /// <summary>
        /// Always false here; virtual so a derived node can override it.
        /// </summary>
        public virtual bool IsHidden => false;

        public ModelErrorType PrecedenceError => Model.PrecedenceError;

        public IErrorInfo<ModelErrorType> SecondPrecedenceErrorInfo => Model.SecondPrecedenceErrorInfo;
        
        public string ThermoWarningMessage => Model.ThermoWarningMessage;

        /// <summary>Add a variable to the flowsheet</summary>
        /// <param name="parameter">The variableType as an object</param>
        public void AddVariable(object parameter)
        {
            // A null parameter creates nothing; otherwise its string form is sent as the VarType
            // setting.
            if (parameter != null)
            {
                Flowsheet.CreateObject("Variable", null,
                    (Dictionary<string, double>)null,
                    (Dictionary<string, int>)null,
                    new Dictionary<string, string> { { "VarType", parameter.ToString() } });
            }
        }

        public void RemoveHandlers()
        {
            // Every step up to ClearMenuItems reads Model, so Model is cleared only at the end.
            UnsubscribeModelCollectionChangeEventHandlers();
            if (messageBus != null)
            {
                messageBus.Unsubscribe<PreferencesChangedEventArguments>(PreferenceChanged);
                // Setting the bus to null makes the next call skip the unsubscribe.
                messageBus = null;
            }
            filterService.PropertyChanged -= FilterServicePropertyChanged;
            // Also drops any rename error handler still pending from Rename.
            ServerFactory.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;
            ClearMenuItems();
            Model = null;
        }

        private void UnsubscribeModelCollectionChangeEventHandlers()
        {
            UnsubscribeModelSubmodelCollectionChange();
            EquationProvider.UnsubscribeToCollection();
            VariableProvider.UnsubscribeToCollection();

            // Trend and profile handlers are removed only for flowsheets, the same condition under
            // which they were added.
            if (Model is IFlowsheet flowsheet)
            {
                flowsheet.Trends.CollectionChanged -= PlotCollectionChanged;
                flowsheet.Profiles.CollectionChanged -= PlotCollectionChanged;
            }

            ConnectorProvider.UnsubscribeToCollection();
            ParameterProvider.UnsubscribeToCollection();
        }

        private void UnsubscribeModelSubmodelCollectionChange()
        {
            Model.PropertyChanged -= ModelPropertyChanged;
            Model.Submodels.CollectionChanged -= ModelsCollectionChanged;
            Model.PortInstances.CollectionChanged -= ModelsCollectionChanged;
        }

        private void ClearMenuItems()
        {
            // The menu builder is released only when it was created, which is only for editable
            // models; the composite menu is emptied with it.
            if (Model.Editable && MenuViewModel != null)
            {
                MenuViewModel.Unsubscribe();

                if (modelTypesMenu != null)
                {
                    modelTypesMenu.Clear();
                }
            }
        }

        public override void CleanUp()
        {
            // Each plot view model is cleaned up before the collection is emptied.
            foreach (PlotViewModel trendVM in SimManagerPlotViewModels)
            {
                trendVM.CleanUp();
            }
            
            SimManagerPlotViewModels.Clear();
            filterService.PropertyChanged -= FilterServicePropertyChanged;
            // Unlike RemoveHandlers, this leaves model and message bus subscriptions in place and
            // does not clear Model.
            MenuViewModel?.Unsubscribe();
        }

        public ObservableCollection<MenuItemViewModel> VariableTypesMenu { get; private set; }

        private void RegisterChildren()
        {
            // Connectors are subscribed separately in
            // SubscribeConnectorAndTrendPropertyChangeEvents.
            EquationProvider.SubscribeToCollection();
            ParameterProvider.SubscribeToCollection();
            VariableProvider.SubscribeToCollection();
        }

        private void RefreshFilter()
        {
            bool modelFilter;
            bool libFilter;
            bool overridingFlag;

            // True when the model has no full type; otherwise both the name test and the type test
            // must pass, because && binds tighter than ||. The name test passes with no partial
            // filter, for models not owned by a flowsheet, or when the name contains the first
            // partial key, ignoring case. The single | always runs TryGetValue, so a missing
            // "Models" entry or a true one passes. For example, with a ModelFilter of only the
            // model's library set to false, the library lookup returns false and IsFiltered
            // becomes false.
            IsFiltered = string.IsNullOrEmpty(Model.FullModelType) || (filterService.PartialFilter.Count == 0 || !isFlowsheetModel ||
                                                                       Model.Name.Contains(filterService.PartialFilter.Keys.First(),
                                                                                           StringComparison.
                                                                                               CurrentCultureIgnoreCase)) &&

                (filterService.ModelFilter.Count == 0 ||                                                                        //Ignore the filter if it doesn't have anything in it.
                    (filterService.ModelFilter.TryGetValue(ExtractInformation.ExtractFields(Model.FullModelType, ExtractInformation.Field.ModelName), out modelFilter) ? modelFilter :        //If the model name is in the filter, return whether it's active or not.
                    (filterService.ModelFilter.TryGetValue(ExtractInformation.ExtractFields(Model.FullModelType, ExtractInformation.Field.LibraryName), out libFilter) ? libFilter :            //If the model name is not in the library but the library is, return whether the library is active or not.
                    (!filterService.ModelFilter.TryGetValue("Models", out overridingFlag) | overridingFlag))));                                                          //If Models is active but neither the library nor the model is in the list, show the item. 
        }

        /// <summary>Event handler for Model's PropertyChanged event.</summary>
        /// <param name="sender">An object.</param>
        /// <param name="e">EventArgs.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        private void ModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every model property change is forwarded first, so bindings to passed-through
            // properties such as ToolTip refresh.
            this.OnPropertyChanged(e);
            switch (e.PropertyName)
            {
                case "Name":
                    // The name comes from the sender and notification is raised by hand, because
                    // Name is a plain auto-property.
                    Name = ((IModel)sender).Name;
                    OnPropertyChanged("Name");
                    
                    // Re-filters only when a partial name filter is active, since only that part
                    // depends on the name.
                    if (filterService.PartialFilter.Count > 0)
                    {
                        RefreshFilter();
                    }

                    (Model.Owner).OnPropertyChanged("FlowsheetChildren");
                    break;
                case "FullModelType":
                    // A new full type can change LibraryModelType, which is the first sort key in
                    // the parent's children, so the owner is told to refresh.
                    SetLibraryModelType();
                    Model.Owner.OnPropertyChanged("FlowsheetChildren");
                    break;
                case "SimManagerIcons":
                    // The model property is SimManagerIcons, but the view binds SimulationIcon, so
                    // the name is translated.
                    OnPropertyChanged("SimulationIcon");
                    break;
            }

        }

        public bool IsItemSelected
        {
            get
            {
                return isItemSelected;
            }
            set
            {
                isItemSelected = value;
                OnPropertyChanged("IsItemSelected");
            }
        }

        private void ModelsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // While the simulation is loading, additions to a collapsed node are skipped;
                    // expanding it later inserts them from the model's collections.
                    if (!Model.Sim.IsLoading || IsExpanded)
                    {
                        InsertModelToTreeViewAndRefresh(e.NewItems);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    // The keyword display is cleared after each removal.
                    RemoveModelFromTreeView(e.OldItems);
                    PaneManagerViewModelSingleton.Instance.ClearKeywordDisplay();
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // A reset event carries no item list, so all submodel view models are rebuilt
                    // from scratch.
                    ResetModel();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Remove the submodel viewmodels from the submodelviewmodels collection,
        /// remove their flowsheet variables and detach their handlers.
        /// </summary>
        private void ResetModel()
        {
            //Detach submodel viewmodel
            var submodels = new List<SimManagerModelViewModel>();
            // Items are collected into a list and removed afterwards, because removing them here
            // would break the enumeration.
            foreach (SimManagerModelViewModel submodel in SimManagerModelViewModels)
            {
                // Only children whose EOType is "Model" are detached; other entries stay.
                if (submodel != null && submodel.Model.EOType == "Model")
                {
                    RemoveModelVariableFromFlowsheet(submodel);
                    modelIsInserted.Remove(submodel.Model);
                    submodel.RemoveHandlers();
                    // The menu builder is released on the first matching submodel and is null for
                    // the rest.
                    if (MenuViewModel != null)
                    {
                        MenuViewModel.RemoveHandlers();
                        MenuViewModel = null;
                    }

                    submodels.Add(submodel);
                }
            }

            //Remove existing models
            RemoveSubModelViewModel(submodels);
            // Raised even when nothing was removed.
            RefreshFlowSheetChildren();
        }


        private void RemoveSubModelViewModel(IEnumerable<SimManagerModelViewModel> submodels)
        {
            foreach (var submodel in submodels)
            {
                SimManagerModelViewModels.Remove(submodel);
            }
        }

        private static void RemoveModelVariableFromFlowsheet(SimManagerModelViewModel viewModel)
        {
            if (viewModel.Model != null)
            {
                // Flowsheet variables are removed by the model's primary key before its handlers
                // are detached.
                viewModel.Model.RemoveFlowsheetVariablesOnModelDelete(viewModel.Model.PrimaryKey);
            }
        }

        private void InsertModelToTreeViewAndRefresh(IEnumerable newItems)
        {
            // The children list is re-raised only if at least one new model was added.
            if (InsertModelToTreeView(newItems))
            {
                RefreshFlowSheetChildren();
            }
        }

        private bool InsertModelToTreeView(IEnumerable newItems)
        {
            // The local iterator sets this captured flag as it yields each new model, so it
            // reports whether AddRange drew anything from it.
            bool anythingInserted = false;
            SimManagerModelViewModels.AddRange(CreateSimManagerModels());
            return anythingInserted;

            IEnumerable<SimManagerModelViewModel> CreateSimManagerModels()
            {
                // modelIsInserted filters out models already in the tree, so the same model
                // reaching here from both the collection handler and expansion yields only one
                // node.
                foreach (var m in newItems.OfType<IModel>().Where(m => !modelIsInserted.Contains(m)))
                {
                    anythingInserted = true;
                    modelIsInserted.Add(m);
                    var model = Factory.GetFromModel(m);
                    yield return model;
                    // Runs when the enumeration resumes after the yield, so each created node gets
                    // HasChildren set once AddRange asks for the next item.
                    model.HasChildren = true;
                }
            }
        }

        public void RefreshFlowSheetChildren()
        {
            // FlowsheetChildren builds a new composite on each read, so this notification makes
            // the tree fetch and re-sort it.
            OnPropertyChanged("FlowsheetChildren");
        }

        private void RemoveModelFromTreeView(IList removedItems)
        {
            foreach (var removedModel in removedItems.OfType<IModel>())
            {
                // Matching is by model name, and the first match ends the search; the break also
                // stops the loop right after the collection is changed.
                foreach (SimManagerModelViewModel modelViewModel in SimManagerModelViewModels)
                {
                    if (RemoveModelFromModelViewModel(removedModel, modelViewModel))
                    {
                        break;
                    }
                }
                // Flowsheet variables are removed even when no matching view model was found.
                removedModel.RemoveFlowsheetVariablesOnModelDelete(removedModel.PrimaryKey);
            }

            RefreshFlowSheetChildren();
        }

        private bool RemoveModelFromModelViewModel(IModel model, SimManagerModelViewModel modelViewModel)
        {
            bool removed = false;
            AssertUtilities.IsNotNull(modelViewModel);
            // Names are compared rather than references; a match removes the node from both
            // tracking sets and then releases its handlers and plots.
            if (modelViewModel.Model.Name == model.Name)
            {
                modelIsInserted.Remove(model);
                SimManagerModelViewModels.Remove(modelViewModel);
                modelViewModel.RemoveHandlers();
                modelViewModel.CleanUp();
                removed = true;
            }
            return removed;
        }

        private void PlotCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are handled; Replace, Move and Reset change no plot node.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    InsertPlotToTreeView(e.NewItems);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    RemovePlotFromTreeView(e.OldItems);
                    break;
            }
        }

        private void RemovePlotFromTreeView(IList removedItems)
        {
            foreach (var removedPlot in removedItems.OfType<IPlot>())
            {
                foreach (PlotViewModel trendVM in SimManagerPlotViewModels)
                {
                    // Matches by plot name, and the loop stops right after the removal so the
                    // modified collection is not enumerated further.
                    if (trendVM != null && trendVM.Plot.Name == removedPlot.Name)
                    {
                        SimManagerPlotViewModels.Remove(trendVM);
                        trendVM.CleanUp();
                        break;
                    }
                }
            }

            RefreshFlowSheetChildren();
        }

        private void InsertPlotToTreeView(IList newItems)
        {
            // Each new plot becomes a view model through the factory and is hooked for name
            // changes before it is added.
            SimManagerPlotViewModels.AddRange(newItems.OfType<IPlot>()
                                             .Select(Factory.GetFromPlot)
                                             .Select(SetTrendVmPropertyChanged));
            RefreshFlowSheetChildren();
        }
        
        private PlotViewModel SetTrendVmPropertyChanged(PlotViewModel trendVm)
        {
            trendVm.PropertyChanged += OnTrendVmOnPropertyChanged;
            return trendVm;
        }

        private void OnTrendVmOnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // A renamed plot changes the name sort of the plot group, so the children list is
            // refreshed.
            if (args.PropertyName == "Name")
            {
                RefreshFlowSheetChildren();
            }
        }
  
        private void DataAccessErrorMessageReceived(string key, string message)
        {
            // The handler removes itself on the first error, so each Rename gets at most one
            // callback.
            ServerFactory.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;
            RevertNameOnError(key, message);
        }

        private void RevertNameOnError(string key, string message)
        {
            // Reverts only when the key belongs to a recorded rename and the message has text;
            // Error is set while the old name is restored and then cleared.
            if (RenamedSimObjects.ContainsKey(key) && !string.IsNullOrWhiteSpace(message))
            {   
                Error = message;
                Name = RenamedSimObjects[key];
                OnPropertyChanged("Name");
                Error = null;
                RenamedSimObjects.Remove(key);
            }
        }

        /// <summary>gets the ObservableCollection of SimManagerModelViewModels</summary>
        public ObservableRangeCollection<SimManagerModelViewModel> SimManagerModelViewModels { get; private set; }

        /// <summary>gets the ObservableCollection of PlotViewModels</summary>
        public ObservableRangeCollection<PlotViewModel> SimManagerPlotViewModels { get; private set; }

        /// <summary>
        /// Built fresh on every read, in this order: parameters, variables, equations, submodels
        /// sorted by LibraryModelType then Name, connectors, then plots sorted by Name.
        /// </summary>
        public IList FlowsheetChildren => new CompositeCollection()
        {
            new CollectionContainer { Collection = ParameterProvider.GetCollection()},
            new CollectionContainer { Collection = VariableProvider.GetCollection() },
            new CollectionContainer { Collection = EquationProvider.GetCollection() },
            new CollectionContainer { Collection = SimManagerModelViewModels.OrderBy(p => p.LibraryModelType)
                .ThenBy(p => p.Name, AlphaNumericStringComparer) },
            new CollectionContainer { Collection = ConnectorProvider.GetCollection() },
            new CollectionContainer { Collection = SimManagerPlotViewModels.OrderBy(p => p.Name) }
        };


        public bool IsExpanded
        {
            get
            {
                return isExpanded;
            }

            set
            {
                // Setting the same value again does nothing, so no provider work and no logging
                // happen.
                if (isExpanded != value)
                {
                    DiagClientCmdLogging.LogInfo("DiagClientCmdLogging - Command started");
                    isExpanded = value;
                    // Flowsheet nodes skip the lazy insertion below; their children are managed by
                    // the collection handlers only.
                    if (!(Model is IFlowsheet))
                    {
                        if (IsExpanded)
                        {
                            // Each insert call is written before the ||, so every provider and the
                            // submodel insertion run even after one has found children.
                            bool hasChild = EquationProvider.InsertToTreeView();
                            hasChild = ParameterProvider.InsertToTreeView() || hasChild;
                            hasChild = VariableProvider.InsertToTreeView() || hasChild;

                            // Insert PortInstances
                            hasChild =
                                InsertModelToTreeView(Model.PortInstances.Concat<IModel>(Model.Submodels)) || hasChild;
                            // Port instances and submodels are inserted as one sequence, sharing
                            // the duplicate guard with ModelsCollectionChanged.
                            if (hasChild)
                            {
                                RefreshFlowSheetChildren();
                            }
                        }
                        else
                        {
                            // Collapsing lets the providers drop their data subscriptions; the
                            // child nodes themselves stay in their collections.
                            EquationProvider.UnSubscribeIData();
                            ParameterProvider.UnSubscribeIData();
                            VariableProvider.UnSubscribeIData();
                        }
                    }

                    OnPropertyChanged("IsExpanded");
                    DiagClientCmdLogging.LogInfo<bool>("DiagClientCmdLogging - IsExpanded: {0}", isExpanded);
                }
            }
        }

        public object GetBindedObject()
        {
            // Returns null after RemoveHandlers has cleared Model.
            return Model;
        }

        public IModel Node => Model;

        /// <summary>
        /// Set in the constructor after the model subscriptions; used to build submodel and plot
        /// view models.
        /// </summary>
        public ISimManagerViewModelFactory Factory { get; private set; }
        #endregion
    }
}
