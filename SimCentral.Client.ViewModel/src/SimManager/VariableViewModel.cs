/*
 * Presents one simulation variable as a node of the simulation manager's tree, mirroring its model
 * object and writing edits back to it. The constructor subscribes to the variable's and the filter
 * service's PropertyChanged events. VariablePropertyChanged turns each model property change into
 * changes of this class's properties and methods through two static mappings built once for the
 * type. Value and DisplayUnits convert between the internal unit and the shown unit before writing
 * to the variable. A rename listens for a data access error and restores the old name on failure.
 * RemoveHandlers or CleanUp detaches these subscriptions, and CleanUp also stops the value
 * monitor.
 */
namespace SimCentral.Client.ViewModel.SimManager
{
    using SimCentral.Client.IUIServices;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Globalization;
    using System.Reflection;
    using System.Windows.Input;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Errors;
    using Ixvoto.Utilities.IBrowse;
    using Ixvoto.Utilities.NotificationObjects;
    using Ixvoto.Utilities.ViewModel;
    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
    using SimCentral.Client.DataServices.Helpers;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.Shared.Interfaces;
    using SimCentral.Client.ViewModel.Base;
    using SimCentral.Client.ViewModel.Interfaces;

    /// <summary>
    /// A variable in the simulation manager's tree: its name (renamed in place), value in the
    /// shown units, badge, fixed or free state, and, for an array, one child per element. It opens
    /// the variable's properties, deletes it, and is hidden or shown by the variable filter.
    /// </summary>
    public class VariableViewModel : VariableAndParameterBase, IEditSimObject, ISimulationManagerSelectedItem, ISimulationManagerViewModelBase
    {
        /// <summary>
        /// Shared by all instances and filled once in the static constructor;
        /// VariablePropertyChanged uses it to map a changed model property name onto this class's
        /// properties.
        /// </summary>
        private static readonly Dictionary<string, List<string>> PropertiesMapping;
        private static readonly Dictionary<string, List<MethodInfo>> MethodsMapping;
        private readonly IMonitoringService monitoringService;
        private readonly IFilterService filterService;
        private readonly IObjectPropertiesService objectPropertiesService;
        private string name;
        private bool isExpanded;
        private bool isItemSelected;
        private bool isInEditMode;
        /// <summary>
        /// Starts true so the node is shown when no filter service is given, since RefreshFilter
        /// then never runs.
        /// </summary>
        private bool isFiltered = true;

        static VariableViewModel()
        {
            PropertiesMapping = NotificationObjectMapper.GetPropertiesMapping<VariableViewModel>();
            MethodsMapping = NotificationObjectMapper.GetMethodsMapping<VariableViewModel>();
        }

        public VariableViewModel(Variable variable, IClientDataModel clientDataModel, IMonitoringService monitoringService, IFilterService filterService, IObjectPropertiesService objectPropertiesService = null)
            : base(clientDataModel)
        {
            // Every member below dereferences Variable, so a null variable is rejected here rather
            // than failing later.
            AssertUtilities.IsNotNull(variable);
            this.Variable = variable;
            // The name is cached so it can be edited and restored on its own;
            // VariablePropertyChanged keeps it in step with the model.
            this.name = variable.Name;
            this.monitoringService = monitoringService;
            this.filterService = filterService;
            this.objectPropertiesService = objectPropertiesService;
            ((INotifyPropertyChanged)variable).PropertyChanged += this.VariablePropertyChanged;
            if (this.filterService != null)
            {
                this.filterService.PropertyChanged += this.FilterServicePropertyChanged;
                // Evaluates the filter now so the node starts in the right state instead of
                // waiting for the first filter change.
                this.RefreshFilter();
            }

            this.EditModeCommand = new DelegateCommand(this.EditModeExecute);
            this.ReadOnlyModeCommand = new DelegateCommand(_ => this.IsInEditMode = false);
            this.RenameCommand = new DelegateCommand(value => this.Rename(value as string));
            this.DeleteCommand = new DelegateCommand(_ => this.Variable.RequestDeleteFromCollection());
            // Without a properties service this command does nothing.
            this.VariablePropertiesCommand = new DelegateCommand(_ => this.objectPropertiesService?.OpenPopupOnClick(this.Variable));
        }

        public Variable Variable { get; private set; }

        /// <summary>The variable as the simulation object the tree node shows.</summary>
        public ISimObject VariableModel => this.Variable;

        /// <summary>The elements of an array variable.</summary>
        public ObservableRangeCollection<VariableElementViewModel> VariableChildren { get; } = new ObservableRangeCollection<VariableElementViewModel>();

        public ICommand EditModeCommand { get; }

        public ICommand ReadOnlyModeCommand { get; }

        public ICommand RenameCommand { get; }

        public ICommand DeleteCommand { get; }

        public ICommand VariablePropertiesCommand { get; }

        public string Name
        {
            get => this.name;
            set => this.SetProperty(ref this.name, value);
        }

        [DependsOn("Description")]
        public string Description => this.Variable.Description;

        [DependsOn("IsScalar")]
        public bool IsScalar => this.Variable.IsScalar;

        [DependsOn("IsScalar")]
        public bool HasChildren => !this.Variable.IsScalar;

        public bool IsExpanded
        {
            get => this.isExpanded;
            set => this.SetProperty(ref this.isExpanded, value);
        }

        public bool IsItemSelected
        {
            get => this.isItemSelected;
            set => this.SetProperty(ref this.isItemSelected, value);
        }

        /// <summary>Whether the value is being edited in the tree (scalar variables only).</summary>
        public bool IsInEditMode
        {
            get => this.isInEditMode;
            // A true value is stored only for a scalar variable, so an array variable never enters
            // edit mode.
            set => this.SetProperty(ref this.isInEditMode, value && this.IsScalar);
        }

        public bool IsFiltered
        {
            get => this.isFiltered;
            private set => this.SetProperty(ref this.isFiltered, value);
        }

        [DependsOn("ServerVarType")]
        public string VarType => this.GetVariableDisplayName(this.Variable.ServerVarType);

        /// <summary>The key of the variable in its simulation, without the namespace.</summary>
        [DependsOn("PrimaryKeyInfo")]
        public string OriginalPrimaryKey => this.Variable.PrimaryKeyInfo.OriginalKey;

        [DependsOn("GuiDisplayUnits", "ServerDisplayUnits")]
        public override string DisplayUnits
        {
            // A display unit chosen in the client wins; only when it is null do the server's units
            // show.
            get => this.Variable.GuiDisplayUnits ?? this.Variable.ServerDisplayUnits;
            set
            {
                // Empty text or the same unit ignoring case is skipped, so choosing "KPA" while
                // "kPa" is set sends nothing to the server.
                if (!string.IsNullOrEmpty(value) && !string.Equals(this.Variable.GuiDisplayUnits, value, StringComparison.OrdinalIgnoreCase))
                {
                    this.Variable.GuiDisplayUnits = value;
                    this.Variable.UpdateValueOnServer("DisplayUnits", value);
                }
            }
        }

        [DependsOn("ServerVarType")]
        public override ObservableCollection<string> Units => this.Variable.Units;

        /// <summary>The value of a scalar variable in the shown units (empty for an array).</summary>
        [DependsOn("GuiDisplayUnits", "InternalUnit", "GuiVarType", "GuiValue")]
        public string Value
        {
            get
            {
                if (!this.Variable.IsScalar)
                {
                    return string.Empty;
                }

                // With no client display unit the stored value is shown as is; otherwise it is
                // converted, and the setter passes the same two units in reverse order so a typed
                // number goes back the other way.
                double value = string.IsNullOrEmpty(this.Variable.GuiDisplayUnits)
                    ? this.Variable.GuiValue
                    : this.Variable.UomConverter().Convert(this.Variable.GuiDisplayUnits, this.Variable.InternalUnit, this.Variable.GuiVarType, this.Variable.GuiValue);
                // Invariant culture keeps the decimal point, so 1.5 shows as "1.5" whatever the
                // user's locale.
                return value.ToString(CultureInfo.InvariantCulture);
            }

            set
            {
                // Arrays, connector variables and text that is not a number are ignored without a
                // message; NumberStyles.Float accepts "1e3" but not a thousands separator such as
                // "1,000".
                if (!this.Variable.IsScalar || this.Variable.IsConnectorVariable || !double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double number))
                {
                    return;
                }

                if (!string.IsNullOrEmpty(this.Variable.GuiDisplayUnits))
                {
                    number = this.Variable.UomConverter().Convert(this.Variable.InternalUnit, this.Variable.GuiDisplayUnits, this.Variable.GuiVarType, number);
                }

                this.Variable.GuiSetValue(number);
            }
        }

        [DependsOn("BadgeColor")]
        public BadgeColor BadgeColor => this.Variable.BadgeColor;

        [DependsOn("BadgeColor", "ErrorList")]
        public string BadgeTooltip => this.Variable.BadgeTooltip;

        /// <summary>
        /// The precedence error is computed only when the error list has entries; an empty list
        /// gives None.
        /// </summary>
        [DependsOn("ErrorList")]
        public override ModelErrorType ErrorType => this.Variable.ErrorList.Count > 0 ? this.Variable.ErrorList.CalculatePrecedenceError() : ModelErrorType.None;

        [DependsOn("Fixed")]
        public bool Fixed
        {
            get => this.Variable.ServerFixed;
            // Reading gives the server's fixed state, so after a write the getter shows the new
            // state only once ServerFixed reflects it.
            set => this.Variable.VariableElementSetFixed(value, null);
        }

        [DependsOn("Editable")]
        public bool Editable => this.Variable.Editable;

        [DependsOn("SequenceId")]
        public override int SequenceId => ((ISequencible)this.Variable).SequenceId;

        public override void SetupIBrowseMonitor()
        {
            // Subscribes to the variable's value monitor; CleanUp unsubscribes the same monitor.
            this.monitoringService.GenericSetupMonitorForObject(this.Variable, IBrowseMonitors.Value);
        }

        public override void ProcessPreferenceChanged(PreferencesChangedEventArguments args)
        {
            base.ProcessPreferenceChanged(args);
            // Array elements are passed the change here too, so their units follow the new
            // preferences.
            foreach (var child in this.VariableChildren)
            {
                child.ProcessPreferenceChanged(args);
            }
        }

        public override void RemoveHandlers()
        {
            base.RemoveHandlers();
            // Each subscription is detached only when its source exists, so a handler that was
            // never added is not touched.
            if (this.Variable != null)
            {
                ((INotifyPropertyChanged)this.Variable).PropertyChanged -= this.VariablePropertyChanged;
            }

            if (this.filterService != null)
            {
                this.filterService.PropertyChanged -= this.FilterServicePropertyChanged;
            }

            // A rename that never received an error leaves this handler attached, so it is removed
            // here.
            if (this.ClientDataModel?.ClientDataAccess != null)
            {
                this.ClientDataModel.ClientDataAccess.ErrorMessageReceived -= this.DataAccessErrorMessageReceived;
            }

            foreach (var child in this.VariableChildren)
            {
                child.RemoveHandlers();
            }
        }

        public override void CleanUp()
        {
            // The monitor is stopped and handlers detached before the base cleanup runs.
            this.monitoringService.GenericUnsubscribeMonitorForObject(this.Variable, IBrowseMonitors.Value);
            this.RemoveHandlers();
            base.CleanUp();
        }

        public object GetBindedObject()
        {
            return this.Variable;
        }

        private void EditModeExecute(object parameter)
        {
            // Non-editable variables are refused here; the IsInEditMode setter adds the scalar
            // check.
            if (this.Variable.Editable)
            {
                this.IsInEditMode = true;
            }
        }

        private void Rename(string newName)
        {
            if (this.Variable != null && NameCanBeChanged(newName, this.Variable.Name))
            {
                // Removing before adding keeps one subscription, so several renames in a row do
                // not run the error handler more than once.
                this.ClientDataModel.ClientDataAccess.ErrorMessageReceived -= this.DataAccessErrorMessageReceived;
                this.ClientDataModel.ClientDataAccess.ErrorMessageReceived += this.DataAccessErrorMessageReceived;
                this.SimObjectRename(newName, this.Variable);
            }
        }

        private void DataAccessErrorMessageReceived(string key, string message)
        {
            // Errors for other objects are ignored and the handler stays attached until an error
            // for a renamed key arrives.
            if (!this.RenamedSimObjects.ContainsKey(key)) return;
            // The handler detaches on the first matching error even when its message is blank;
            // that key then stays in RenamedSimObjects.
            this.ClientDataModel.ClientDataAccess.ErrorMessageReceived -= this.DataAccessErrorMessageReceived;
            if (!string.IsNullOrWhiteSpace(message) && this.RenamedSimObjects.TryGetValue(key, out string oldName))
            {
                // Error holds the message only while Name is set back to the old value, then it is
                // cleared.
                this.Error = message;
                this.Name = oldName;
                this.Error = null;
                this.RenamedSimObjects.Remove(key);
            }
        }

        private void FilterServicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of the variable filter affects visibility; other filter service
            // properties are ignored.
            if (e.PropertyName == "VariableFilter")
            {
                this.RefreshFilter();
            }
        }

        /// <summary>
        /// Shown when the variable filter is empty, or selects the flowsheet's variables (a key of
        /// three levels) or all models' variables (three levels or more).
        /// </summary>
        private void RefreshFilter()
        {
            var filter = this.filterService.VariableFilter;
            // With filter {Flowsheet: true}, a key of three levels is shown and one of four levels
            // is hidden; with {Model: true}, both are shown; a key of two levels shows only when
            // the filter is empty; a missing entry counts as false.
            int levels = this.Variable.PrimaryKeyInfo.OriginalLevels.Count;
            this.IsFiltered = filter.Count == 0
                || (filter.TryGetValue("Flowsheet", out bool flowsheet) && flowsheet && levels == 3)
                || (filter.TryGetValue("Model", out bool models) && models && levels >= 3);
        }

        private void VariablePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The cached name follows a model rename, including one made from elsewhere.
            if (e.PropertyName == "Name")
            {
                this.Name = this.Variable.Name;
            }

            // Dependent properties are raised first, then the mapped methods are called for the
            // same change.
            this.MappedPropertyChanged(PropertiesMapping, e);
            this.MappedMethodInvoke(MethodsMapping, e);
        }
    }
}
