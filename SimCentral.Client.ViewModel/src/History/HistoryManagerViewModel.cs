using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;

using Ixvoto.Utilities;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.ViewModel.History
{
    public class HistoryManagerViewModel : IxvotoViewModelBase
    {
        #region Class Constants and Defaults

        /// <summary>
        /// Fallback used when the HistoryConfigurationPointsLimit setting is missing, empty or not
        /// a whole number.
        /// </summary>
        private const int limitCacheDefault = 2000;
        #endregion

        #region Methods

        #region Public

        public int GetHistoryConfigurationPointsLimit()
        {
            // The setting is read once and cached in a static field, so every instance shares the
            // first value read until StaticInitialize clears it.
            if (limitCache == null)
            {
                var configValue = appSettings.GetConfigValue("HistoryConfigurationPointsLimit");
                int result;
                // Parsing uses the invariant culture, so "2500" reads the same on any locale;
                // "abc" or "" falls back to 2000.
                limitCache = !string.IsNullOrEmpty(configValue) && int.TryParse(configValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : limitCacheDefault;
            }
            return limitCache.Value;
        }
        #endregion
        #endregion Methods

        #region Constructors / Destructors / Initialization

        /// <summary>
        /// Resolves app settings from the service container so the view can build this without
        /// arguments; tests can pass their own settings to the other constructor.
        /// </summary>
        public HistoryManagerViewModel(IClientDataModel dataModel):this(dataModel, DependencyContainer.ServiceProvider.Instance.GetService<IAppSettings>())
        {

        }

        /// <summary>
        /// Mirror of the active simulation's configurations bound by the view; it is cleared and
        /// refilled when the simulation changes.
        /// </summary>
        private readonly ObservableCollection<HistoryConfiguration> configurations = new ObservableCollection<HistoryConfiguration>();
        /// <summary>
        /// Pending edits keyed by a per-edit id, holding the configuration, its old value as
        /// invariant text and the edited field name, so a server error can roll that edit back.
        /// </summary>
        private readonly Dictionary<string, Tuple<HistoryConfiguration, string, string>> updatedConfigurations = new Dictionary<string, Tuple<HistoryConfiguration, string, string>>();

        public HistoryManagerViewModel(IClientDataModel dataModel, IAppSettings appSettings)
        {
            // Runs first so dataModel is set before ActiveSimulation is read; it also subscribes
            // to later simulation changes.
            this.Initialize(dataModel);
            if (dataModel.ActiveSimulation != null)
            {
                this.activeSimulation = dataModel.ActiveSimulation;
                AddConfigurations();
                // The same two subscriptions are removed in ChangeSubscription and CleanUp; both
                // must stay paired or handlers leak or fire twice.
                activeSimulation.HistoryConfigurations.PropertyChanged += GenericPropertyChanged;
                activeSimulation.HistoryConfigurations.Configurations.CollectionChanged += HistoryConfigurationsCollectionChanged;
            }
            this.appSettings = appSettings;
            this.ToggleViewModeCommand = new DelegateCommand(this.ViewModeChange);
        }

        /// <summary>
        /// This function initializes the data in the constructor so we can take advantage of chaining constructors.
        /// </summary>
        /// <param name="clientDataModel"></param>
        private void Initialize(IClientDataModel clientDataModel)
        {
            // Cannot initialize History Configuration Viewmodel if the HistoryModel is null.
            AssertUtilities.IsNotNull(clientDataModel);

            // Assign the memeber variables from the parameters passed in.
            this.dataModel = clientDataModel;

            // Now subscribe to the event that notifies us when the active simulation changes (including from NULL).
            this.dataModel.PropertyChanged += this.ClientDataModelPropertyChanged;

            this.UpdateConfigurationCommand = new DelegateCommand<string>(this.UpdateConfiguration);
        }

        #endregion

        public ICommand UpdateConfigurationCommand { get; set; }

        private void UpdateConfiguration(string parameter)
        {
            AssertUtilities.IsNotNull(parameter);
            // Subscribed at most once; removed when an error matches a pending key or on clean up.
            this.dataModel.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;
            this.dataModel.ClientDataAccess.ErrorMessageReceived += DataAccessErrorMessageReceived;

            // Split the given parameter into an array
            // first element  - Name of the History Configuration
            // second element - either Multiple or NumberOfPoints as per the selected Textbox
            // third element  - Text entered in Multiple Field Textbox
            var result = parameter.Split(' ');

            // A fresh id per edit lets the error callback find exactly which edit failed.
            var key = Guid.NewGuid().ToString();
            // The parameter must have at least three space-separated parts; fewer is ignored
            // without updating anything.
            if (result.Length < 3)
            {
                return;
            }

            var historyConfigurationName = result[0];
            // First throws if no configuration has this name, so names must match an entry in
            // Configurations.
            var historyConfiguration = this.Configurations.First(a => a.Name == historyConfigurationName);
            var fieldName = result[1];
            var input = result[2];

            switch (fieldName)
            {
                case "Multiple":
                    // The old value is stored before Update is called, so an error raised during
                    // the update still finds the entry to restore.
                    updatedConfigurations[key] = new Tuple<HistoryConfiguration, string, string>(historyConfiguration, historyConfiguration.Multiple.ToString(CultureInfo.InvariantCulture), fieldName);
                    historyConfiguration.Update(fieldName, input, key);
                    break;
                case "NumberOfPoints":
                    updatedConfigurations[key] = new Tuple<HistoryConfiguration, string, string>(historyConfiguration, historyConfiguration.NumberOfPoints.ToString(CultureInfo.InvariantCulture), fieldName);
                    historyConfiguration.Update(fieldName, input, key);
                    break;
                default:
                    break;
            }
        }

        private void DataAccessErrorMessageReceived(string key, string message)
        {
            this.Error = message;

            Tuple<HistoryConfiguration, string, string> value;
            // Errors whose key is not pending set Error but leave all configurations unchanged.
            if (updatedConfigurations.TryGetValue(key, out value))
            {
                var historyConfiguration = value.Item1;

                switch (value.Item3)
                {
                    case "Multiple":
                        // Restores the value saved before the edit and raises PropertyChanged so
                        // the textbox shows it again.
                        historyConfiguration.Multiple = Convert.ToInt32(updatedConfigurations[key].Item2, CultureInfo.InvariantCulture);
                        historyConfiguration.Error = Error;
                        historyConfiguration.OnPropertyChanged("Multiple");
                        updatedConfigurations.Remove(key);
                        break;
                    case "NumberOfPoints":
                        historyConfiguration.NumberOfPoints = Convert.ToInt32(updatedConfigurations[key].Item2, CultureInfo.InvariantCulture);
                        historyConfiguration.Error = Error;
                        historyConfiguration.OnPropertyChanged("NumberOfPoints");
                        updatedConfigurations.Remove(key);
                        break;
                    default:
                        break;
                }
                // Un register the event
                this.dataModel.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;
            }
        }
        #region Event Handlers
        private void ClientDataModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Now check and see if the Active Simulation has changed - handle based on this - note, since we are using "External Change" to dynamically set 
            // context when user changes tabs, this event will get fired everytime the, even if it remains the same (albeit rapidly!).
            if (e.PropertyName == "ActiveSimulation")
            {
                // Fires on every tab switch even if the simulation is the same, so setup must be
                // safe to repeat.
                this.SetupHistoryConfiguration(sender);
            }
        }
        #endregion

        #region Private Methods

        private void SetupHistoryConfiguration(object sender)
        {
            AssertUtilities.IsKindOf(sender, typeof(IClientDataModel));

            // Resubscribing must come before the refresh so collection changes during the reload
            // are not missed.
            this.ChangeSubscription();
            this.RefreshHistoryConfiguration();
        }

        private void RefreshHistoryConfiguration()
        {
            // Update the History Configuration Collection - Sync with the IHistoryConfigurations object (this is holding IDataReferenceHistory, etc.)
            this.Configurations.Clear();
            if (ActiveSimulation != null)
            {
                AddConfigurations();
            }
        }

        private void AddConfigurations()
        {
            // Reads through dataModel, so this throws if no simulation is active; callers check
            // for null first.
            foreach (var configuration in ActiveSimulation.HistoryConfigurations.Configurations)
            {
                this.Configurations.Add(configuration);
            }
        }

        private void ChangeSubscription()
        {
            // Unhooks from the previous simulation before replacing it, so the old one stops
            // raising events here.
            if (this.activeSimulation != null)
            {
                this.activeSimulation.HistoryConfigurations.PropertyChanged -= GenericPropertyChanged;
                this.activeSimulation.HistoryConfigurations.Configurations.CollectionChanged -= HistoryConfigurationsCollectionChanged;
            }

            // Refresh the current set of Active Simulation objects so we can watch and react to changes.
            this.activeSimulation = dataModel.ActiveSimulation;

            // Subscribe to the Active Simulation's history configuration changes.
            if (this.activeSimulation != null)
            {
                this.activeSimulation.HistoryConfigurations.PropertyChanged += GenericPropertyChanged;
                this.activeSimulation.HistoryConfigurations.Configurations.CollectionChanged += HistoryConfigurationsCollectionChanged;
                // The snapshot option belongs to the new simulation, so bindings must re-read it.
                this.OnPropertyChanged("HistorySnapshotVariablesOption");
            }
        }
        #endregion

        #region Public Methods and Properties

        public void HistoryConfigurationsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only additions are mirrored; removals, resets and replacements in the source are not
            // reflected until the next refresh.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var item in e.NewItems)
                {
                    this.configurations.Add(item as HistoryConfiguration);
                }
            }
        }

        public ObservableCollection<HistoryConfiguration> Configurations
        {
            get { return this.configurations; }
        }

        private bool isViewMode;

        /// <summary>
        /// Gets or sets the mode of the history manager.
        /// Mode is either edit or view mode.
        /// </summary>
        public bool IsViewMode
        {
            get { return this.isViewMode; }
            set { this.SetProperty(ref this.isViewMode, value, "IsViewMode"); }
        }

        private IClientDataModel dataModel;

        private ISimulation activeSimulation;
        private IAppSettings appSettings;

        /// <summary>
        /// Gets the active simulation object.
        /// </summary>
        private ISimulation ActiveSimulation
        {
            get
            {
                return dataModel.ActiveSimulation;
            }
        }

        [DependsOn("HistorySnapshotVariablesOption")]
        public HistorySnapshotVariablesOption HistorySnapshotVariablesOption
        {
            get
            {
                // Uses the cached activeSimulation, which is null when no simulation is active, so
                // reading this then throws.
                return activeSimulation.HistoryConfigurations.HistorySnapshotVariablesOption;
            }

            set
            {
                // Skips the server call when the chosen option is already current.
                if (activeSimulation.HistoryConfigurations.HistorySnapshotVariablesOption != value)
                {
                    activeSimulation.HistoryConfigurations.UpdateHistorySnapshotVariablesOption(value);
                }
            }
        }
        #endregion

        #region Commands

        /// <summary>
        /// Toggles between edit and view mode.
        /// </summary>
        public ICommand ToggleViewModeCommand { get; private set; }

        /// <summary>
        /// Toggle between edit and view mode.
        /// </summary>
        /// <param name="obj"></param>
        private void ViewModeChange(object obj) => this.IsViewMode = !this.IsViewMode;
        #endregion

        #region Clean Up
        private void GenericPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Forwards source property changes to the mapped properties and methods built in the
            // static constructor.
            MappedPropertyChanged(PropertiesMapping, args);
            MappedMethodInvoke(MethodsMapping, args);
        }
        public override void CleanUp()
        {
            // First let the base class clean itself up
            base.CleanUp();

            // Now trap any clean up that can be done for our properties / fields.
            if (this.dataModel != null)
            {
                // Unhooked first so a simulation change during cleanup cannot repopulate the
                // collection.
                this.dataModel.PropertyChanged -= this.ClientDataModelPropertyChanged;
                this.dataModel.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;
                this.dataModel = null;
            }

            // Clear up the observable collection before cleaning up Active Simulation.
            this.Configurations.Clear();

            if (this.activeSimulation != null && this.activeSimulation.HistoryConfigurations != null)
            {
                this.activeSimulation.HistoryConfigurations.PropertyChanged -= GenericPropertyChanged;
                this.activeSimulation.HistoryConfigurations.Configurations.CollectionChanged -= HistoryConfigurationsCollectionChanged;
                this.activeSimulation = null;
            }
        }
        #endregion

        #region Static Constructor and Calls 

        /// <summary>
        /// Performs a dictionary mapping so when ever below Properties changes,the Register Method to invoke.
        /// </summary>
        private static readonly Dictionary<string, List<string>> PropertiesMapping;
        private static readonly Dictionary<string, List<System.Reflection.MethodInfo>> MethodsMapping;

        /// <summary>
        /// A static constructor is called automatically to initialize the class before the first instance is created or any static members are referenced
        /// </summary>
        static HistoryManagerViewModel()
        {
            // Register the Dictionary mapping to regiter the PropertyChanged event 
            PropertiesMapping = NotificationObjectMapper.GetPropertiesMapping<HistoryManagerViewModel>();

            // Register the Private methods decorated with PropertyChanged attribute           
            MethodsMapping = NotificationObjectMapper.GetMethodsMapping<HistoryManagerViewModel>();

            // Trigger the static constructor to register required static properties.
            StaticInitialize();
        }

        /// <summary>
        /// Resets the cached history configuration points limit.
        /// </summary>
        public static void StaticInitialize()
        {
            // Clearing the cache makes the next read reload the limit from app settings.
            limitCache = null;
        }

        #endregion

        public string NumberOfPointsToolTip
        {
            get 
            {
                // Reads the limit on each access; the first read loads and caches the setting.
                return $"Select a value less than {this.GetHistoryConfigurationPointsLimit()}, and/or consider restricting history to trended variables only.";
            }
        }

        private static int? limitCache;
    }
}
