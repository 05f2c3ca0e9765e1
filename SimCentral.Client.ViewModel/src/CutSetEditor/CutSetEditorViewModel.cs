/*
 * Edits a cut set type: its temperature unit, cut type, initial temperature, name and prefix, plus
 * one child view model per temperature cut item. Reads come from CutSetType. Writes go to the
 * server through UpdateValueOnServer, and the view refreshes when CutSetType raises
 * PropertyChanged, which the static reflection mappings forward to dependent properties and
 * methods. Initial temperature and prefix edits carry a fresh request id and subscribe a one-shot
 * error handler, which shows a server rejection for that property. TemperatureCuts mirrors
 * TemperatureCutItems through collection events, and CleanUp removes every subscription made in
 * the constructor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Input;

using Ixvoto.Utilities;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.ThermoData;
using Ixvoto.Utilities.ViewModel;

using SimCentral.Client.DataServices;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.Base;

namespace SimCentral.Client.ViewModel.CutSetEditor
{
    /// <summary>
    ///  Cut set editor view model
    /// </summary>
    public class CutSetEditorViewModel : EditorViewModelExtension
    {
        #region private static members

        /// <summary>
        /// Dictionary of Property name to other parameterized methods that need to be triggered function in property changed
        /// </summary>
        private static readonly Dictionary<string, List<MethodInfo>> MethodsMapping;

        /// <summary>
        /// Dictionary of Property name to other dependant properties that need to triggered function in property changed
        /// </summary>
        private static readonly Dictionary<string, List<string>> PropertiesMapping;

        /// <summary>
        /// Temperature unit of cut set
        /// </summary>
        public static IReadOnlyList<DistillationType> TemperatureUnitList { get; } = Units.TemperatureUnits.Where(unit => !string.Equals(unit.InternalValue, "R", StringComparison.Ordinal)).ToList();

        #endregion

        #region private variables

        /// <summary>
        /// Gets or Sets AddTemperatureCutsCommand
        /// </summary>
        public ICommand AddTemperatureCutsCommand { get; private set; }

        /// <summary>
        /// Gets or sets FillWithDefaultsCommand
        /// </summary>
        public ICommand FillWithDefaultsCommand { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes static members of this class
        /// </summary>
        static CutSetEditorViewModel()
        {
            // Built once per type and shared by all instances; CutSetPropertyChanged uses them to
            // turn a CutSetType property name into the view model properties and methods to
            // notify.
            PropertiesMapping = NotificationObjectMapper.GetPropertiesMapping<CutSetEditorViewModel>();
            MethodsMapping = NotificationObjectMapper.GetMethodsMapping<CutSetEditorViewModel>();
        }

        /// <summary>
        /// CutSetEditorViewModel constructor
        /// </summary>
        /// <param name="cutSetType">Cut set type</param>
        /// <param name="clientDataModel">Client Data Model</param>
        public CutSetEditorViewModel(ICutSetType cutSetType, IClientDataModel clientDataModel)
            : base(cutSetType, clientDataModel)
        {
            AssertUtilities.IsNotNull(cutSetType);

            this.GraphicalTemplate = cutSetType;
            this.CutSetType = cutSetType;
            this.ExpansionState = EditorExpansionState.From(this.CutSetType);
            // A new GUID per instance, so two editors open at once get distinct ids.
            this.UniqueIdForName = Guid.NewGuid().ToString();

            // The collection handler is attached before the initial fill;
            // AddTemperatureCutsViewModels skips items already wrapped, so one item never gets two
            // view models.
            this.RegisterEventHandlers();
            this.FillTemperatureCuts();

            this.InitializeCommands();
        }

        #endregion

        #region Cut Set Properties

        /// <summary>
        /// Internal Helper data object
        /// </summary>
        private (string PropertyName, string RequestIdentity)? lastPropertyUpdateRequest = null;

        #endregion

        /// <summary>
        /// Gets Temperature Cuts collection
        /// </summary>
        public ObservableCollection<CutSetTypeTemperatureViewModel> TemperatureCuts { get; } = new ObservableCollection<CutSetTypeTemperatureViewModel>();

        /// <summary>
        /// Gets UniqueIdForName
        /// </summary>
        public string UniqueIdForName { get; }

        /// <summary>
        /// Gets CutSetType
        /// </summary>
        public ICutSetType CutSetType { get; }
        
        /// <summary>
        /// Gets Temperature unit
        /// </summary>
        [DependsOn("TemperatureUnit")]
        public DistillationType TemperatureUnit
        {
            // The stored unit string is matched case-insensitively against TemperatureUnitList; a
            // stored unit that is not in that list, including the one excluded from it, gives
            // null.
            get => TemperatureUnitList.FirstOrDefault(a => a.InternalValue.Equals(this.CutSetType.TemperatureUnit, StringComparison.OrdinalIgnoreCase));
            set
            {
                // A null or unchanged selection sends nothing; the displayed unit changes only
                // when the server update comes back as a CutSetType property change.
                if (value != null && this.TemperatureUnit != value)
                {
                    this.CutSetType.UpdateValueOnServer("TemperatureUnit", value.InternalValue);
                }
            }
        }

        /// <summary>
        /// Gets Temperature cut type of cut set
        /// </summary>
        [DependsOn("TemperatureCutType")]
        public TemperatureCutTypes TemperatureCutType
        {
            get => this.CutSetType.TemperatureCutType;
            set
            {
                // No request identity is passed, so a server error for this update is not routed
                // to DataAccessErrorMessageReceived.
                this.CutSetType.UpdateValueOnServer("TemperatureCutType", (int?)value, null);
            }
        }

        /// <summary>
        /// Gets Initial Temperature of cut set
        /// </summary>
        [DependsOn("InitialTemperature", "TemperatureUnit")]
        public string InitialTemperature
        {
            // The value is stored in K and shown in the cut set's unit, for example 300 K with
            // unit C shows as 26.85 before formatting.
            get => this.GetUOMConvertedValue("K", this.CutSetType.TemperatureUnit, this.CutSetType.InitialTemperature).ConvertType();
            set
            {
                // Unparsable text and text equal to the current display string are ignored; the
                // check is on text, so the same number typed in another format is still sent.
                if (double.TryParse(value, out double valueParsed) && !string.Equals(this.InitialTemperature, value, StringComparison.OrdinalIgnoreCase))
                {
                    // The property name and new request id are kept so a later error message with
                    // this id can be matched to the right field.
                    this.lastPropertyUpdateRequest = (nameof(this.InitialTemperature), Guid.NewGuid().ToString());
                    this.ClientDataModel.ClientDataAccess.ErrorMessageReceived += this.DataAccessErrorMessageReceived;
                    // Converts back from the display unit to K, the unit the server value is kept
                    // in.
                    var convertedValue = this.GetUOMConvertedValue(this.CutSetType.TemperatureUnit, "K", valueParsed);
                    this.CutSetType.UpdateValueOnServer("InitialTemperature", convertedValue, this.lastPropertyUpdateRequest.Value.RequestIdentity);
                }
            }
        }
      
        /// <summary>
        /// Gets or sets the name prefix of cut set
        /// </summary>
        /// <summary>The cut set type's name (set back locally when the server refuses a rename).</summary>
        public string Name
        {
            get => this.CutSetType.Name;
            // Assigns locally with no server request; DataAccessErrorMessageReceived uses it to
            // restore a previous name.
            set => this.CutSetType.Name = value;
        }

        [DependsOn("NamePrefix")]
        public string NamePrefix
        {
            get => this.CutSetType.NamePrefix;
            set
            {
                // The comparison ignores case, so a prefix change only in letter case is not sent.
                if (!string.Equals(this.CutSetType.NamePrefix, value, StringComparison.OrdinalIgnoreCase))
                {
                    this.lastPropertyUpdateRequest = (nameof(this.NamePrefix), Guid.NewGuid().ToString());
                    this.ClientDataModel.ClientDataAccess.ErrorMessageReceived += this.DataAccessErrorMessageReceived;
                    this.CutSetType.UpdateValueOnServer(nameof(this.NamePrefix), value, this.lastPropertyUpdateRequest.Value.RequestIdentity);
                }
            }
        }

        /// <summary>
        /// Built from CutSetType once in the constructor.
        /// </summary>
        public EditorExpansionState ExpansionState { get; }

        /// <summary>
        /// To enable or disable the Mode field
        /// </summary>
        [DependsOn("TemperatureCutType")]
        public bool CanEditModeField => this.CutSetType.TemperatureCutType == TemperatureCutTypes.Number;

        /// <summary>
        /// Gets the error message for the property name given
        /// </summary>
        /// <param name="columnName">Gets the column name corresponding to property</param>
        /// <returns>error message if any</returns>
        public override string this[string columnName] => columnName == nameof(this.InitialTemperature) || columnName == nameof(this.NamePrefix) || columnName == nameof(this.Name) ? this.Error : null;

        #region methods

        /// <summary>
        /// Initialize editor commands
        /// </summary>
        public sealed override void InitializeCommands()
        {
            // Both commands can always execute; they only forward to CutSetType, and the resulting
            // items arrive through TemperatureCutsCollectionChanged.
            this.AddTemperatureCutsCommand = new DelegateCommand(() => this.CutSetType.AddTemperatureCutItemType(), () => true);
            this.FillWithDefaultsCommand = new DelegateCommand(() => this.CutSetType.AddDefaultCutSetTypeTemperature(), () => true);
        }

        /// <summary>
        /// Must stay symmetric with UnRegisterEventHandlers, or CleanUp leaves handlers attached to
        /// the data model.
        /// </summary>
        private void RegisterEventHandlers()
        {
            this.CutSetType.PropertyChanged += this.CutSetPropertyChanged;
            this.CutSetType.TemperatureCutItems.CollectionChanged += this.TemperatureCutsCollectionChanged;
            this.RegisterRoleChangeEvents();
        }

        private void UnRegisterEventHandlers()
        {
            this.CutSetType.PropertyChanged -= this.CutSetPropertyChanged;
            this.CutSetType.TemperatureCutItems.CollectionChanged -= this.TemperatureCutsCollectionChanged;
            this.UnregisterRoleChangeEvents();
        }

        private void CutSetPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Properties are notified first, then mapped methods are invoked for the same change.
            this.MappedPropertyChanged(PropertiesMapping, e);
            this.MappedMethodInvoke(MethodsMapping, e);
        }

        /// <summary>
        /// Clean up method
        /// </summary>
        public override void CleanUp()
        {
            // Handlers are removed before the base cleanup runs.
            this.UnRegisterEventHandlers();
            base.CleanUp();
        }

        private void TemperatureCutsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Replace and Move leave TemperatureCuts as is; Reset clears it without rebuilding
            // from TemperatureCutItems.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    this.AddTemperatureCutsViewModels(e);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    this.RemoveTemperatureCutsViewModels(e);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    this.TemperatureCuts.Clear();
                    break;
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:
                    break;
            }
        }

        private void AddTemperatureCutsViewModels(NotifyCollectionChangedEventArgs e)
        {
            foreach (ICutSetTypeTemperature item in e.NewItems)
            {
                // Matching is by reference to the wrapped item.
                if (this.TemperatureCuts.FirstOrDefault(m => m.CutSetTypeTemperature == item) == null)
                {
                    this.TemperatureCuts.Add(new CutSetTypeTemperatureViewModel(item, this.ClientDataModel));
                }
            }
        }

        private void RemoveTemperatureCutsViewModels(NotifyCollectionChangedEventArgs e)
        {

            // Removal matches by name ignoring case, not by reference; if no view model matches,
            // vm is null and Remove returns false without changing the collection.
            foreach (CutSetTypeTemperature item in e.OldItems)
            {
                var vm = this.TemperatureCuts.FirstOrDefault(m => string.Equals(m.CutSetTypeTemperature.Name, item.Name, StringComparison.OrdinalIgnoreCase));
                this.TemperatureCuts.Remove(vm);
            }
        }

        private void FillTemperatureCuts()
        {
            // One view model per existing item, in collection order.
            foreach (var cutSetTypeTemperature in this.CutSetType.TemperatureCutItems)
            {
                var temperatureCutViewModel = new CutSetTypeTemperatureViewModel(cutSetTypeTemperature, this.ClientDataModel);
                this.TemperatureCuts.Add(temperatureCutViewModel);
            }
        }

        /// <summary>
        /// Takes from then to, but passes them to Convert as to then from.
        /// </summary>
        private double GetUOMConvertedValue(string fromUnit, string toUnit, double valueToBeConverted) => this.CutSetType.UomConverter().Convert(toUnit, fromUnit, "Temperature", valueToBeConverted);

        /// <summary>
        /// Data Access Error Message Received Event handler.
        /// </summary>
        /// <param name="key">Key Received</param>
        /// <param name="message">Message Received</param>
        private void DataAccessErrorMessageReceived(string key, string message)
        {
            // Unsubscribes first, so this subscription handles exactly one message whatever its
            // key.
            this.ClientDataModel.ClientDataAccess.ErrorMessageReceived -= this.DataAccessErrorMessageReceived;

            // A rejected rename whose key is in RenamedSimObjects restores the name stored there
            // and drops that entry.
            if (this.RenamedSimObjects.ContainsKey(key) && !string.IsNullOrWhiteSpace(message))
            {
                this.Error = message;
                this.Name = this.RenamedSimObjects[key];
                this.OnPropertyChanged("Name");
                this.RenamedSimObjects.Remove(key);
            }

            // Only a nonblank message whose key matches the pending request id, ignoring case, is
            // shown for that field.
            if (!string.IsNullOrWhiteSpace(message) && this.lastPropertyUpdateRequest != null && string.Equals(this.lastPropertyUpdateRequest?.RequestIdentity, key, StringComparison.OrdinalIgnoreCase))
            {
                this.Error = message;
                // Raising PropertyChanged while Error is set lets a binding re-read the value and
                // query the indexer, which returns the message for this column.
                switch (this.lastPropertyUpdateRequest?.PropertyName)
                {
                    case nameof(this.InitialTemperature):
                        this.OnPropertyChanged(nameof(this.InitialTemperature));
                        break;
                    case nameof(this.NamePrefix):
                        this.OnPropertyChanged(nameof(this.NamePrefix));
                        break;
                }
            }

            // Error is cleared right after the notification, so the message is only visible to
            // reads during it; the pending request is dropped even when the key did not match.
            this.Error = null;
            this.lastPropertyUpdateRequest = null;
        }

        #endregion
    }
}
