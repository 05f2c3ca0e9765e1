/*
 * Presents one simulation model in a property inspector grid: it exposes the model's display name,
 * primary key, description and type, plus red and yellow badge flags. The constructor subscribes
 * to message-bus events, to the model's and its sim's property changes and to the selected role's
 * favorites flag. Flowsheets, and overridden-only mode, set up a main-flowsheet monitor. Other
 * models get iBrowse monitors, and their parameters are collected recursively from submodels, port
 * instances and connectors into one observable list. Collection-changed handlers on every node
 * keep that list in step, and parameter badge changes recompute the flags. CleanUp undoes these
 * hookups and then drops the model reference, so it is the last call made on an instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Infragistics.Windows.DataPresenter;
using Ixvoto.Utilities;
using static Ixvoto.Utilities.Entities.BrowseFilters;
using Ixvoto.Utilities.IBrowse;
using Ixvoto.Utilities.Messaging;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.ViewModel;
using Ixvoto.Utilities.ViewModel.PropertyInspector;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.ViewModel.Base;

namespace SimCentral.Client.ViewModel.PropertyInspector
{
    /// <summary>
    /// Model Property Inspector Viewmodel
    /// </summary>
    public class ModelPropertyInspectorViewModel : IxvotoViewModelBase, IBaseInspectorViewModel
    {
        /// <summary>
        /// Supplies the preferences, the selected role and the data access whose error event
        /// reports a failed rename.
        /// </summary>
        private readonly IClientDataModel clientDataModel;
        /// <summary>
        /// Message bus used for badge refreshes, preference changes and publishing filter changes;
        /// the constructor rejects null for it.
        /// </summary>
        private readonly IMessageBus eventAggregator;
        private readonly IMonitoringService monitoringService;
        /// <summary>
        /// Flat list of the parameters of the whole model tree, with no duplicates. Its own
        /// CollectionChanged handler hooks and unhooks each parameter's PropertyChanged handler.
        /// </summary>
        private readonly ObservableCollection<IParameter> modelParameters = new ObservableCollection<IParameter>();
        /// <summary>
        /// The inspected model; CleanUp sets it to null.
        /// </summary>
        private IModel modelM;
        /// <summary>
        /// The three variable flags are set only from RefreshBadges messages. Their setters raise
        /// no notification; RaisePropertyChangeOnGridUpdate raises all three afterwards.
        /// </summary>
        private bool isVariablesNotSolved;
        private bool isVariablesMissingData;
        private bool isVariablesBadgeColorYellow;        
        /// <summary>
        /// The parameter flags are computed from modelParameters by NotifyParametersBagdes.
        /// </summary>
        private bool isParametersMissingData;
        private bool isParametersBadgeColorYellow;
        /// <summary>
        /// Cached type string, compared against a freshly derived one in ModelPropertyChanged so
        /// ModelType is only reassigned when it differs.
        /// </summary>
        private string modelType;
        /// <summary>
        /// Last value returned by the Description getter; it stays null until the first read, and
        /// the setter does nothing while it is null.
        /// </summary>
        private string description;
        /// <summary>
        /// Cached key string, compared against the model's PrimaryKeyInfo and returned as-is only
        /// when there is no model.
        /// </summary>
        private string primaryKey;
        /// <summary>
        /// Local copy of the name. ModelRename changes it before the server call, and
        /// DataAccessErrorMessageReceived restores the stored old name when an error comes back.
        /// </summary>
        private string modelName;
        /// <summary>
        /// The role whose PropertyChanged is currently hooked; it is swapped whenever the client
        /// data model's SelectedRole changes.
        /// </summary>
        private Role role;        
        private bool isFavoriteEnabled;
        private bool isSpecifiedOverriddenEnabled;
        private string filterData;
        /// <summary>
        /// When non-empty, it takes the place of the model name in Name and PrimaryKey.
        /// </summary>
        private string customName;

        public ModelPropertyInspectorViewModel(IClientDataModel clientDataModel, IMessageBus eventAggregator, IModel modelInstance, IMonitoringService monitoringService, bool showOnlyOverriddenSpecificationsEnabled = false)
        {            
            // Only the message bus is checked here; the model is asserted a few lines further
            // down.
            eventAggregator.ThrowIfNullArgument(nameof(eventAggregator));

            this.clientDataModel = clientDataModel;                        
            this.eventAggregator = eventAggregator;
            this.modelM = modelInstance;
            this.monitoringService = monitoringService;
            // This runs after modelM and monitoringService are assigned. Taking the role's
            // Favorites value can run the IsFavoriteEnabled setter, which publishes a filter with
            // the model's primary key and, for a flowsheet, updates its monitor.
            AttachEventsForFavorites();
            // The field starts false, so passing true runs the full setter: it publishes a filter
            // change and raises Name and PrimaryKey. Passing false changes nothing.
            this.IsSpecifiedOverriddenEnabled = showOnlyOverriddenSpecificationsEnabled;
           
            AssertUtilities.IsNotNull(modelM);
            modelName = modelM.Name;
            // A fresh GUID per instance, so two inspectors of the same model still get different
            // ids.
            UniqueIdForName = Guid.NewGuid().ToString();
            SetModelType();                       
            primaryKey = modelM.PrimaryKey;
            AttachEvents();

            // Flowsheets and overridden-only mode get the main-flowsheet monitor with the active
            // filters. For a non-flowsheet model in overridden-only mode, SetupFlowsheetMonitor
            // returns without doing anything and no parameters are loaded. All other models go
            // through AttachModelMonitor.
            if (showOnlyOverriddenSpecificationsEnabled || modelM is IFlowsheet)
            {
                SetupFlowsheetMonitor();
            }
            else
            {
                //This is in else block to avoid double Load of variables or subscription issues
                AttachModelMonitor();
            }
        }

        /// <summary>
        /// Null when the model is not a flowsheet; it is read only after an IFlowsheet check.
        /// </summary>
        private IFlowsheet Flowsheet => modelM as IFlowsheet;
      
       /// <summary>
       /// If RequiredBadgesVisible is true, then only required badges will be visible
       /// </summary>
       public bool IsRequiredBadgesVisible => Preferences?.IsRequiredBadgesVisible ?? false;

        /// <summary>
        /// Null when there is no client data model, in which case IsRequiredBadgesVisible reports
        /// false.
        /// </summary>
        public IUserPreferences Preferences => clientDataModel?.Preferences;

        /// <summary>
        /// ModelParameters
        /// </summary>
        public ObservableCollection<IParameter> ModelParameters => modelParameters;

        /// <summary>
        /// Set once in the constructor.
        /// </summary>
        public string UniqueIdForName { get; }

        /// <summary>
        /// Rename command, assigned from the view for renaming the grid
        /// </summary>
        public ICommand RenameModelCommand { get; set; }

        /// <summary>
        /// Created in AttachEvents; DetachEvents cleans its references and sets it to null.
        /// </summary>
        public DelegateCommand UpdateDescriptionCommand { get; private set; }

        /// <summary>
        /// Model instance bound to property grid.
        /// </summary>
        public IModel Model => modelM;

        /// <summary>
        /// IsFavoriteEnabled
        /// </summary>
        public bool IsFavoriteEnabled
        {
            get
            {
                return isFavoriteEnabled;
            }
            set
            {
                // The equality guard keeps a repeated value, such as the role raising Favorites
                // with the same true value, from republishing the filter or touching the monitor.
                if (isFavoriteEnabled != value)
                {
                    isFavoriteEnabled = value;
                    OnPropertyChanged(nameof(IsFavoriteEnabled));
                    // Publishes both flags together, so listeners always see the current pair
                    // rather than just the one that changed.
                    RefreshFilter();
                    if (modelM is IFlowsheet)
                    {
                        // Update only Favorite Filter. Specified Overridden Filter can be disabled
                        monitoringService.UpdateMonitorIfRunning(Flowsheet, Filter.Favorite, isFavoriteEnabled);
                    }
                }
            }
        }

        /// <summary>
        /// IsSpecifiedOverriddenEnabled
        /// </summary>
        public bool IsSpecifiedOverriddenEnabled
        {
            get
            {
                return isSpecifiedOverriddenEnabled;
            }
            set
            {
                // Same guard as IsFavoriteEnabled, so nothing is published or notified when the
                // value is unchanged.
                if (isSpecifiedOverriddenEnabled != value)
                {
                    isSpecifiedOverriddenEnabled = value;
                    OnPropertyChanged(nameof(IsSpecifiedOverriddenEnabled));
                    // Name and PrimaryKey both switch to the changed-specifications text while
                    // this flag is on, so both are re-announced.
                    base.OnPropertyChanged(nameof(Name));
                    base.OnPropertyChanged(nameof(PrimaryKey));
                    RefreshFilter();
                    if (modelM is IFlowsheet)
                    {
                        // Update only Overridden Filter. Favorite Filter can be disabled
                        monitoringService.UpdateMonitorIfRunning(Flowsheet, Filter.OverriddenSpecified, isSpecifiedOverriddenEnabled);                        
                    }
                }
            }
        }

        /// <summary>
        /// A plain notifying property; nothing in this class reads it.
        /// </summary>
        public string FilterData
        {
            get
            {
                return filterData;
            }
            set
            {
                filterData = value;
                OnPropertyChanged(nameof(FilterData));
            }      
        }

        public string CustomName
        {
            get
            {
                return customName;
            }
            // The custom name only feeds the Name and PrimaryKey getters, so those two are
            // announced instead of CustomName itself.
            set
            {
                customName = value;
                OnPropertyChanged("Name");
                OnPropertyChanged("PrimaryKey");
            }
        }

        /// <summary>
        /// Tags the message with the model's primary key so that each inspector's listeners can
        /// tell which model the flags belong to. It reads modelM, so it needs a model to be
        /// present.
        /// </summary>
        private void RefreshFilter()
        {
            eventAggregator.Publish(new FilterChangedEventArguments()
            {
                IsFavoriteEnabled = IsFavoriteEnabled,
                IsSpecifiedOverridden = IsSpecifiedOverriddenEnabled,
                ModelPrimaryKey = modelM.PrimaryKey
            });
        }

        /// <summary>
        /// Description
        /// </summary>
        public string Description
        {
            // Empty description setting from UI causing problem when inspecting multiple sims.
            // We have to fetch description from sim objects instead from the property grid.
            get
            {
                // Every read returns the model's current description, not a stored value; the
                // cache is kept only for the setter's comparison.
                description = HaveModel ? modelM.Description : string.Empty;
                return description;
            }
            set
            {
                // If description is null, then do not raise PropertyChanged event. This can happen
                // after closing simulation when last editor gets removed from Collection.
                // If current description is same as new value do not raise PropertyChanged event.
                if (description != null && description != value)
                {
                    OnPropertyChanged(nameof(Description));
                    // We don't want to RefreshIndicators here because the sim model has
                    // already change due to its own private setter notifying the documentservices
                }
            }
        }

        /// <summary>
        /// Model type bound to property grid.
        /// </summary>
        public string ModelType
        {
            get
            {
                return modelType;
            }
            set
            {
                modelType = value;
                OnPropertyChanged("ModelType");
            }
        }

        /// <summary>
        /// False once CleanUp has run.
        /// </summary>
        public bool HaveModel => modelM != null;

        /// <summary> 
        /// Model name bound to property grid.
        /// </summary>
        public string Name
        {
            get
            {
                // Precedence is: overridden mode, then CustomName, then the local model name. For
                // example, CustomName "Copy" and modelName "Pump1" give "Copy"; with the flag on,
                // both give the changed-specifications text.
                if (!IsSpecifiedOverriddenEnabled)
                {
                    return string.IsNullOrEmpty(CustomName) ? (HaveModel ? modelName : string.Empty) : CustomName;
                }
                else
                {
                    return StringResources.ChangedSpecifications;
                }
            }

            set
            {
                // Empty or unchanged values are ignored. This only changes the local copy; the
                // actual rename is sent by ModelRename.
                if (!string.IsNullOrEmpty(value) && modelName != value)
                {
                    modelName = value;
                    OnPropertyChanged("Name");
                }
            }
        }       

        /// <summary>
        /// Is model rename is disabled bound to property grid.
        /// </summary>
        public bool IsModelRenameDisabled => !Model.AllowRename;

        /// <summary>
        /// Is model description is disabled bound to property grid.
        /// </summary>
        public bool IsDescriptionReadonly => !Model.AllowChangeDescription;

        /// <summary>
        /// Primarykey bound to property grid.
        /// </summary>
        public string PrimaryKey
        {
            get
            {                
                // With sim "S" and CustomName "X", the overridden mode gives "<changed
                // specifications> (S.X)", or "<changed specifications> (S)" with no custom name.
                // Both branches read modelM.Sim.
                if (IsSpecifiedOverriddenEnabled)
                {
                    var fileName = !string.IsNullOrEmpty(CustomName) ? 
                                    string.Format(CultureInfo.InvariantCulture, "{0}.{1}", modelM.Sim.Name, CustomName) 
                                    : modelM.Sim.Name;
                    return string.Format(CultureInfo.InvariantCulture, "{0} ({1})", StringResources.ChangedSpecifications, fileName);
                }
                else if (!string.IsNullOrEmpty(CustomName))
                {
                    // A custom name alone gives "X (S)".
                    return string.Format(CultureInfo.InvariantCulture, "{0} ({1})", CustomName, modelM.Sim.Name);
                }
                else
                {
                    // This fallback is reached only when the flag is off and there is no custom
                    // name.
                    if (modelM == null)
                    {
                        return primaryKey;
                    }
                    // In this case, model value getting changed by Undo/Redo. Local value.
                    // So get notified about value changed
                    if (!Equals(modelM.PrimaryKeyInfo, new PrimaryKey(primaryKey)))
                    {
                        primaryKey = modelM.PrimaryKey;
                    }
                    return modelM.PrimaryKeyInfo.OriginalKey;
                }                
            }           
        }

        /// <summary>
        /// Get or set selection in Model property
        /// </summary>
        public IGridDataItem SelectedItem { get; set; }

        /// <summary>
        /// None of the variable setters notifies; OnRefreshBadges raises the notifications after
        /// all three are set, so the view updates once per message.
        /// </summary>
        public bool IsVariablesNotSolved
        {
            get { return isVariablesNotSolved; }
            private set
            {
                if (isVariablesNotSolved != value)
                {
                    isVariablesNotSolved = value;                                   
                }
            }
        }

        public bool IsVariablesMissingData
        {
            get { return isVariablesMissingData; }
            private set
            {                
                if (isVariablesMissingData != value)
                {
                    isVariablesMissingData = value;                                        
                }
            }
        }

        public bool IsVariablesBadgeColorYellow
        {
            get { return isVariablesBadgeColorYellow; }
            private set
            {
                if (isVariablesBadgeColorYellow != value)
                {
                    isVariablesBadgeColorYellow = value;                    
                }
            }
        }

        /// <summary>
        /// Indicates that at least one of the parameters is missing data
        /// </summary>
        public bool IsParametersMissingData
        {
            get { return isParametersMissingData; }
            private set
            {
                // Unlike the variable flags, the parameter flags notify on their own, because they
                // change from many handlers.
                if (isParametersMissingData != value)
                {
                    isParametersMissingData = value;                   
                    OnPropertyChanged(nameof(IsParametersMissingData));
                }
            }
        }

        /// <summary>
        /// Indicates that at least one of the parameters has a yellow badge
        /// </summary>
        public bool IsParametersBadgeColorYellow
        {
            get { return isParametersBadgeColorYellow; }
            private set
            {
                if (isParametersBadgeColorYellow != value)
                {
                    isParametersBadgeColorYellow = value;                    
                    OnPropertyChanged(nameof(IsParametersBadgeColorYellow));
                }
            }
        }

        /// <summary>
        /// The sim handler is hooked only if the model has a sim at this point; ModelEventsCleanUp
        /// unhooks it under the same check.
        /// </summary>
        private void AttachEvents()
        {
            this.eventAggregator.Subscribe<RefreshBadgesEventArguments>(OnRefreshBadges);
            this.eventAggregator.Subscribe<PreferencesChangedEventArguments>(OnPreferenceChanged);

            RenameModelCommand = new DelegateCommand(ModelRename);
            UpdateDescriptionCommand = new DelegateCommand(UpdateDescription);

            modelM.PropertyChanged += ModelPropertyChanged;
            if (modelM.Sim != null)
            {
                modelM.Sim.PropertyChanged += SimPropertyChanged;
            }                       
        }

        /// <summary>
        /// Monitors the resolved model first, then collects the parameters, then monitors port
        /// instances, which load on expand. Inside SetupIBrowseModelMonitor, SetupFlowsheetMonitor
        /// does nothing here, because this path runs only for non-flowsheet models.
        /// </summary>
        private void AttachModelMonitor()
        {
            //We have to add resolved model while sim is not owner for the model or submodels 
            SetupIBrowseModelMonitor(modelM.Resolve(), false);

            // Must be hooked before LoadParameters. Otherwise the first parameters added would
            // never get their BadgeColor handler and would not update the badges.
            modelParameters.CollectionChanged += OnModelParametersCollectionChanged;
            AttachEventToSubmodels(modelM);
            LoadParameters(modelM);
                       
            foreach (var portInstance in modelM.PortInstances)
            {
                SetupIBrowseModelMonitor(portInstance, true);
            }
        }

        /// <summary>
        /// IsLoadedOnExpand is set only when the monitoring service reports that it set up a
        /// monitor.
        /// </summary>
        private void SetupIBrowseModelMonitor(IModel model, bool isloadedOnExpand)
        {
            // This will setup for port instances because parent (simsheet/Connected port) will pass value to port instance only on subscribe 
            if (monitoringService.SetupMonitorForModel(model, IBrowseMonitors.IBrowse, true))
            {
                model.IsLoadedOnExpand = isloadedOnExpand;
            }
            SetupFlowsheetMonitor();
        }

        /// <summary>
        /// Load all the parameters from the given model (recursively)
        /// </summary>
        /// <param name="parentModel"></param>
        private void LoadParameters(IModel parentModel)
        {
            //Connectors don't expand the parameters from the connected port down
            //so the parameters have to be loaded directly from the connectors also

            LoadParameters(parentModel.Parameters);
            // Walks depth-first through submodels, port instances and connectors, the same
            // children that AttachEventToSubmodels hooks, so every node whose parameters are
            // loaded is also watched for changes.
            foreach (var submodel in parentModel.Submodels)
            {
                LoadParameters(submodel);
            }
            foreach (var port in parentModel.PortInstances)
            {
                LoadParameters(port);
            }
            foreach (var connector in parentModel.Connectors)
            {
                LoadParameters(connector);
            }
        }

        private void LoadParameters(IEnumerable<IParameter> parameters)
        {
            foreach (var parameter in parameters)
            {
                // A parameter reachable through two paths, such as a port and a connector, is
                // added only once.
                if (!this.modelParameters.Contains(parameter))
                {
                    this.modelParameters.Add(parameter);
                }
            }
        }

        /// <summary>
        /// Mirrors LoadParameters over the same children. Removing a parameter that is not in the
        /// list has no effect.
        /// </summary>
        private void UnloadParameters(IModel parentModel)
        {
            foreach (var parameter in parentModel.Parameters)
            {
                this.modelParameters.Remove(parameter);
            }
            foreach (var submodel in parentModel.Submodels)
            {
                UnloadParameters(submodel);
            }
            foreach (var port in parentModel.PortInstances)
            {
                UnloadParameters(port);
            }
            foreach (var connector in parentModel.Connectors)
            {
                UnloadParameters(connector);
            }
        }

        private void OnModelParametersCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are handled. The Reset raised by Clear is ignored, which is why
            // ModelEventsCleanUp unhooks each parameter before clearing the list.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Each new item is cast to INotifyPropertyChanged so that its BadgeColor
                    // changes reach OnParameterPropertyChanged.
                    foreach (INotifyPropertyChanged obj in e.NewItems)
                    {
                        obj.PropertyChanged += OnParameterPropertyChanged;
                    }
                    NotifyParametersBagdes();
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (INotifyPropertyChanged obj in e.OldItems)
                    {
                        obj.PropertyChanged -= OnParameterPropertyChanged;
                    }
                    NotifyParametersBagdes();
                    break;
            }
        }

        /// <summary>
        /// Handles one node's own Parameters collection and mirrors it into the flat list. Adding
        /// to modelParameters also triggers OnModelParametersCollectionChanged, which hooks the new
        /// parameter.
        /// </summary>
        private void OnParametersCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (IParameter parameter in e.NewItems)
                    {
                        if (!this.modelParameters.Contains(parameter))
                        {
                            this.modelParameters.Add(parameter);
                        }
                    }
                    NotifyParametersBagdes();
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach(IParameter item in e.OldItems)
                    {
                        this.modelParameters.Remove(item);
                    }
                    NotifyParametersBagdes();                                        
                    break;
            }
        }

        private void NotifyParametersBagdes()
        {
            // Skipped while the sim is loading; SimPropertyChanged runs it again once IsLoading
            // turns false. An empty list sets both flags to false.
            if (modelM != null && modelM.Sim != null && !modelM.Sim.IsLoading)
            {
                // Red means missing data and yellow means a warning; both flags can be true at the
                // same time.
                IsParametersMissingData = this.modelParameters.Any(p => p.BadgeColor == BadgeColor.Red);
                IsParametersBadgeColorYellow = this.modelParameters.Any(p => p.BadgeColor == BadgeColor.Yellow);
            }
        }

        private void OnParameterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any other property change is ignored; only a badge color change can alter the flags.
            if (string.Equals(e.PropertyName, "BadgeColor", StringComparison.Ordinal))
            {
                NotifyParametersBagdes();
            }
        }

        private void OnModelCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The same handler serves the Submodels, Connectors and PortInstances collections of
            // every hooked node.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Hooking comes before loading, so later changes inside the new subtree are
                    // also tracked.
                    foreach (IModel model in e.NewItems)
                    {
                        // The added model and its descendants are hooked, and their existing
                        // parameters are loaded.
                        AttachEventToSubmodels(model);
                        LoadParameters(model);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    // Unhooks the removed subtree and removes its parameters from the flat list.
                    foreach (IModel model in e.OldItems)
                    {
                        DetachEventToSubmodels(model);
                        UnloadParameters(model);
                    }
                    break;
            }
        }

        private void OnRefreshBadges(RefreshBadgesEventArguments args)
        {
            // Badge messages go to every subscriber, so only the message for this model's object
            // id is applied. A warning maps to yellow and an input error maps to missing data.
            if (modelM.ObjectId == args.ModelObjectId)
            {
                IsVariablesBadgeColorYellow = args.IsVariablesInputWarning;
                IsVariablesNotSolved = args.IsVariablesNotSolved;
                IsVariablesMissingData = args.IsVariablesInputError;                
                RaisePropertyChangeOnGridUpdate();
            }
        }

        protected void OnPreferenceChanged(PreferencesChangedEventArguments args)
        {
            // Only the preference that backs IsRequiredBadgesVisible is relayed. The published
            // property name has to equal this property's name for the relay to happen.
            if (args.PropertyName.Equals(nameof(IsRequiredBadgesVisible), StringComparison.Ordinal))
            {
                OnPropertyChanged(nameof(IsRequiredBadgesVisible));
            }
        }

        /// <summary>
        /// Hooks SelectedRole changes and the current role's Favorites; FavoritesCleanUp removes
        /// both.
        /// </summary>
        private void AttachEventsForFavorites()
        {
            this.clientDataModel.PropertyChanged += ResetSelectedRoleEvents;
            RegisterRoleEvent();
        }

        private void ResetSelectedRoleEvents(object sender, PropertyChangedEventArgs e)
        {
            // Unhooks the old role, hooks the new one and then publishes. The explicit
            // RefreshFilter makes sure a message goes out even when the new role's Favorites
            // equals the current flag, in which case the setter would not publish.
            if (e.PropertyName == nameof(IClientDataModel.SelectedRole))
            {
                if(role != null)
                {
                    this.role.PropertyChanged -= RolePropertyChanged;
                }
                RegisterRoleEvent();
                RefreshFilter();
            }
        }

        private void RegisterRoleEvent()
        {
            // If the new role is null, nothing is hooked and IsFavoriteEnabled keeps its last
            // value.
            this.role = this.clientDataModel.SelectedRole;
            if (role != null)
            {
                this.role.PropertyChanged += RolePropertyChanged;
                IsFavoriteEnabled = role.Favorites;
            }
        }

        private void DetachEvents()
        {
            // The error handler is attached only during a rename, so it may not be hooked here.
            this.clientDataModel.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;

            // The view can replace RenameModelCommand; only a DelegateCommand gets its references
            // cleaned.
            if (RenameModelCommand is DelegateCommand command)
            {
                command.CleanReferences();
                RenameModelCommand = null;
            }

            if (this.UpdateDescriptionCommand != null)
            {
                this.UpdateDescriptionCommand.CleanReferences();
                this.UpdateDescriptionCommand = null;
            }
        }

        public override void CleanUp()
        {
            // Port-instance monitors exist only on the non-flowsheet path set up by
            // AttachModelMonitor, so only that path unsubscribes them.
            if (!(this.modelM is IFlowsheet))
            {
                foreach (IPortInstance portInstance in modelM.PortInstances)
                {
                    monitoringService.UnsubscribeIBrowse(portInstance, IBrowseMonitors.IBrowse);
                }
            }
            // We need to pass resolved model to remove monitors
            monitoringService.UnsubscribeIBrowse(modelM.Resolve(), IBrowseMonitors.IBrowse);
            // The model is set to null last, because each of these cleanup steps reads it.
            DetachEvents();
            ModelEventsCleanUp();
            UnSubscribeEventAggregator();
            FavoritesCleanUp();
            this.modelM = null;
        }

        internal void UnSubscribeEventAggregator()
        {
            if(this.eventAggregator != null)
            {
                this.eventAggregator.Unsubscribe<RefreshBadgesEventArguments>(OnRefreshBadges);
                this.eventAggregator.Unsubscribe<PreferencesChangedEventArguments>(OnPreferenceChanged);
            }
        }

        /// <summary>
        /// Does nothing if the model is already gone.
        /// </summary>
        private void ModelEventsCleanUp()
        {
            if (modelM != null)
            {
                modelM.PropertyChanged -= ModelPropertyChanged;

                if (modelM.Sim != null)
                {
                    modelM.Sim.PropertyChanged -= SimPropertyChanged;                    
                }

                DetachEventToSubmodels(modelM);

                // Parameters are unhooked one by one before Clear, because the Reset that Clear
                // raises is not handled by OnModelParametersCollectionChanged.
                foreach (IParameter parameter in modelParameters)
                {
                    parameter.PropertyChanged -= OnParameterPropertyChanged;
                }

                modelParameters.Clear();
                modelParameters.CollectionChanged -= OnModelParametersCollectionChanged;
            }
        }

        /// <summary>
        /// Hooks this node's four collections, then recurses through submodels, port instances and
        /// connectors. It runs for the whole tree at construction and for each subtree added later.
        /// </summary>
        private void AttachEventToSubmodels(IModel parentModel)
        {
            AttachCollectionChangedEventsToSubmodels(parentModel);
            
            foreach (var submodel in parentModel.Submodels)
            {
                AttachEventToSubmodels(submodel);
            }
            foreach (var port in parentModel.PortInstances)
            {
                AttachEventToSubmodels(port);
            }
            foreach (var connector in parentModel.Connectors)
            {
                AttachEventToSubmodels(connector);
            }
        }

        private void AttachCollectionChangedEventsToSubmodels(IModel parentModel)
        {
            parentModel.Parameters.CollectionChanged += OnParametersCollectionChanged;
            parentModel.Submodels.CollectionChanged += OnModelCollectionChanged;
            parentModel.Connectors.CollectionChanged += OnModelCollectionChanged;
            parentModel.PortInstances.CollectionChanged += OnModelCollectionChanged;
        }

        /// <summary>
        /// Mirrors AttachEventToSubmodels over the same children, so every handler added there is
        /// removed.
        /// </summary>
        private void DetachEventToSubmodels(IModel parentModel)
        {
            DetachCollectionChangedEventsToSubmodels(parentModel);
            foreach (var submodel in parentModel.Submodels)
            {
                DetachEventToSubmodels(submodel);
            }
            foreach (var port in parentModel.PortInstances)
            {
                DetachEventToSubmodels(port);
            }
            foreach (var connector in parentModel.Connectors)
            {
                DetachEventToSubmodels(connector);
            }
        }

        private void DetachCollectionChangedEventsToSubmodels(IModel parentModel)
        {
            parentModel.Parameters.CollectionChanged -= OnParametersCollectionChanged;
            parentModel.Submodels.CollectionChanged -= OnModelCollectionChanged;
            parentModel.Connectors.CollectionChanged -= OnModelCollectionChanged;
            parentModel.PortInstances.CollectionChanged -= OnModelCollectionChanged;
        }

        /// <summary>
        /// Removes the two handlers added by AttachEventsForFavorites and RegisterRoleEvent.
        /// </summary>
        private void FavoritesCleanUp()
        {
            if (role != null)
            {
                role.PropertyChanged -= RolePropertyChanged;
            }
            clientDataModel.PropertyChanged -= ResetSelectedRoleEvents;
        }

        public void GridLoaded(object parameter)
        {
            // The view passes its grid; anything else fails the assertion.
            XamDataGrid dataGrid = parameter as XamDataGrid;
            AssertUtilities.IsNotNull(dataGrid);

            if (dataGrid.Records != null)
            {
                ExpandMainModelGroup(dataGrid);
                UngroupForMainFlowSheet(dataGrid);
            }            
        }

        private void ExpandMainModelGroup(XamDataGrid dataGrid)
        {
            foreach (Record record in dataGrid.Records)
            {
                // Expands the first top-level group whose value text equals the model's own name,
                // not the custom display name, and stops at the first match.
                if (record.RecordType == RecordType.GroupByField && record.TopLevelGroup.Value.ToString() == modelM.Name)
                {
                    ((GroupByRecord)record).IsExpanded = true;
                    break;
                }
            }
        }

        private void SetupFlowsheetMonitor()
        {
            var simSheet = modelM as IFlowsheet;
            if (simSheet != null)
            {
                // The filter array follows the current flags. For example, with both flags on it
                // is OverriddenSpecified then Favorite; with both off it is empty.
                List<Filter> filters = new List<Filter>();
                if (this.IsSpecifiedOverriddenEnabled)
                {
                    filters.Add(Filter.OverriddenSpecified);
                }
                if (this.IsFavoriteEnabled)
                {
                    filters.Add(Filter.Favorite);
                }
                monitoringService.SetupMonitorForMainFlowSheet(simSheet, filters.ToArray());
            }
        }

        private void UngroupForMainFlowSheet(XamDataGrid dataGrid)
        {
            // Applies only to a flowsheet owned directly by the simulation; clearing the first
            // layout's sorted fields removes its grouping.
            if (modelM.Owner is ISimulation)
            {
                //We will no know column for intert row on load so ungroup
                dataGrid.FieldLayouts[0].SortedFields.Clear();
            }            
        }
       
        private void ModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every model property change is forwarded under the same name, so view-model
            // properties with matching names, such as Description, refresh as well.
            OnPropertyChanged(e);
            var modelPassedByIxvotoBrowser = sender as IModel;
            if (modelPassedByIxvotoBrowser == null)
            {
                return;
            }
            IModel resolvedModel = modelPassedByIxvotoBrowser.Resolve();
            // The cached type is compared with a type derived the same way as in SetModelType.
            string newModelType = GetModelType(resolvedModel);
            // The type is derived the same way as in SetModelType, and it is reassigned only when
            // it differs, which avoids extra notifications.
            if (modelType != newModelType)
            {
                ModelType = newModelType;
            }

            if (modelName != modelPassedByIxvotoBrowser.Name)
            {
                // Goes through the Name setter, which ignores empty names.
                Name = modelPassedByIxvotoBrowser.Name;
            }
        }

        private void SimPropertyChanged(object sender, PropertyChangedEventArgs e)
        {        
            // Badge recomputation is suppressed during loading, so it runs once here, when loading
            // has finished.
            if (e.PropertyName == "IsLoading" && modelM != null && !modelM.Sim.IsLoading)
            {
                NotifyParametersBagdes();
            }
        }

        public void ModelRename(object parameter)
        {
            var name = parameter as string;
            if (this.modelM != null && NameCanBeChanged(name, this.modelM.Name))
            {
                // Removing before adding guarantees exactly one subscription even if renames
                // repeat. The handler removes itself on the first message it receives.
                this.clientDataModel.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;
                this.clientDataModel.ClientDataAccess.ErrorMessageReceived += DataAccessErrorMessageReceived;
               
                // The displayed name changes immediately; if an error comes back for this rename,
                // DataAccessErrorMessageReceived restores the old name.
                Name = name;             
                SimObjectRename(name, this.modelM, "Rename");
            }
        }      

        /// <summary>
        /// Non-string or null arguments are ignored.
        /// </summary>
        private void UpdateDescription(object parameter)
        {
            var text = parameter as string;
            if (text == null)
            {
                return;
            }

            string newPropertyValue = text;
            string oldPropertyValue = this.modelM.Description;

            // Both desc can be empty string after pressing ctrl + z ..delaing with null values
            if (this.modelM != null && oldPropertyValue != newPropertyValue)
            {              
                this.modelM.UpdateValueOnServer(nameof(Description), newPropertyValue);                                      
            }
        }

        /// <summary>
        /// Called after all three variable flags are set, since their setters do not notify.
        /// </summary>
        private void RaisePropertyChangeOnGridUpdate()
        {          
            OnPropertyChanged(nameof(IsVariablesNotSolved));
            OnPropertyChanged(nameof(IsVariablesMissingData));
            OnPropertyChanged(nameof(IsVariablesBadgeColorYellow));
        }

        /// <summary>
        /// Set model type
        /// </summary>
        private void SetModelType()
        {
            // Runs once at construction; later changes arrive through ModelPropertyChanged.
            modelType = GetModelType(modelM.Resolve());
        }

        /// <summary>
        /// Gets the model type: the template name of the full model type, else the model type;
        /// the Connector implementation overrides either.
        /// </summary>
        private static string GetModelType(IModel model)
        {
            // The model's ModelType is used only when FullModelType is null.
            var fullModelType = model.FullModelType;
            var type = fullModelType != null
                ? ExtractInformation.ExtractFields(fullModelType, ExtractInformation.Field.TemplateName)
                : model.ModelType;

            // The Connector implementation wins even when a full model type is present.
            return model.Implementation == "Connector" ? "Connector" : type;
        }

        private void DataAccessErrorMessageReceived(string key, string message)
        {
            // Unsubscribes on any message, even an unrelated key or a blank text, so each rename
            // waits for only one message.
            this.clientDataModel.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;

            // A matching key with a non-blank message shows the error, restores the stored name
            // and forgets the key.
            if (this.RenamedSimObjects.ContainsKey(key) && !string.IsNullOrWhiteSpace(message))
            {
                this.Error = message;
                this.Name = this.RenamedSimObjects[key];
                // Raised explicitly because the Name setter stays silent when the restored name
                // equals the current one.
                OnPropertyChanged(nameof(Name));
                this.Error = null;
                this.RenamedSimObjects.Remove(key);
            }
        }

        private void RolePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Follows the role's Favorites flag; the IsFavoriteEnabled setter handles the
            // publishing and the monitor update.
            if (e.PropertyName == nameof(Role.Favorites))
            {
                if(role != null)
                {
                    this.IsFavoriteEnabled = role.Favorites;
                }
            }
        }
    }
}
