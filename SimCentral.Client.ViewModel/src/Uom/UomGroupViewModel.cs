/*
 * Backs the ribbon's unit-of-measure slate controls with three commands: open the slate pane,
 * build the slate menu, and apply a chosen slate. A chosen menu key is split into an owner and a
 * slate name. It is then applied to the active simulation or, when no simulation is active or
 * open, offered as the new default slate in the user preferences. Handlers on the data model, the
 * active simulation and the preferences re-raise SelectedSlate and SlateToolTip. A change to the
 * default slate is also written back to the saved preferences.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using Ixvoto.Utilities.NotificationObjects;
using static Ixvoto.Utilities.Utilities.Extensions;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.ViewModel.Factory;
using SimCentral.Client.ViewModel.Helpers;
using SimCentral.Client.ViewModel.Utilities;

namespace SimCentral.Client.ViewModel.Uom
{
    [Export]
    public class UomGroupViewModel : IxvotoViewModelBase
    {
        #region Privates
        private readonly IClientDataModel clientDataModel;
        private readonly ISharedPaneManagerServices sharedPaneManagerServices;
        private readonly IDisplayMessageService displayMessageService;

        /// <summary>
        /// Cached slate name, returned by SelectedSlate when there is no active simulation; the
        /// getter overwrites it with the simulation's slate otherwise.
        /// </summary>
        private string selectedSlate;
        /// <summary>
        /// The simulation whose PropertyChanged is currently subscribed, kept so the handler can be
        /// detached when the active simulation changes.
        /// </summary>
        private ISimulation currentSimulation;

        private readonly IResourceManager resourceManager;
        #endregion Privates

        #region Ctor
        /// <summary>
        /// MEF supplies the four services through this constructor, which is why the class carries
        /// Export.
        /// </summary>
        [ImportingConstructor]
        public UomGroupViewModel(IClientDataModel clientDataModel, ISharedPaneManagerServices sharedPaneManagerServices, 
                                 IDisplayMessageService displayMessageService, IResourceManager resourceManager)
        {
            clientDataModel.ThrowIfNullArgument("clientDataModel");
            sharedPaneManagerServices.ThrowIfNullArgument("sharedPaneManagerServices");
            displayMessageService.ThrowIfNullArgument("displayMessageService");
            resourceManager.ThrowIfNullArgument("resourceManager");

            this.clientDataModel = clientDataModel;
            this.sharedPaneManagerServices = sharedPaneManagerServices;
            this.displayMessageService = displayMessageService;
            this.resourceManager = resourceManager;

            //Set the selected slate : At launch time, there is no simulation, so it will be either UserPreference's default slate or NoSlate.
            selectedSlate = clientDataModel.Preferences.DefaultUomSlate ?? UomResources.NoSlate;

            RepositorySlateList = new ObservableCollection<MenuItemViewModel>();
            // Commands are created before the handlers are attached, so they exist before any
            // change notification can reach the view.
            InitializeCommands();

            this.clientDataModel.PropertyChanged += DataModelPropertyChanged;
            this.clientDataModel.Preferences.PropertyChanged += PreferencesPropertyChanged;
        }
        #endregion Ctor

        #region Commands

        public DelegateCommand UomManagerCommand { get; private set; }
        public DelegateCommand UomSlateCommand { get; private set; }
        public DelegateCommand GenerateSlateMenuCommand { get; private set; }
        public ObservableCollection<MenuItemViewModel> RepositorySlateList { get; private set; }
        #endregion Commands

        #region Public Properties
        public string SelectedSlate
        {
            get
            {
                // An active simulation's CurrentSlateName takes precedence over the cached
                // preference default and also refreshes the cache.
                if (clientDataModel.ActiveSimulation != null)
                {
                    selectedSlate = clientDataModel.ActiveSimulation.CurrentSlateName;
                    if (selectedSlate == "No Slate")
                    {
                        selectedSlate = "No Slate";
                    }
                    else
                    {
                        return selectedSlate;
                    }
                }
                return selectedSlate;
            }
        }

        public string SlateToolTip
        {
            get
            {
                // With any simulation open, choosing a slate changes that simulation; with none
                // open it changes the default, so the tooltip follows the same test.
                if (clientDataModel.OpenSims.Count != 0)
                {
                    return UomResources.RibbonUOMDropDownToolTip;
                }
                return UomResources.RibbonSetDefaultToolTip;
            }
        }

        /// <summary>
        /// The parameter is the key of the chosen menu item. Keys in the unit-of-measure namespace
        /// are applied whole with the owner "Uom:". Any other key uses its namespace as owner and a
        /// suffix as the slate name.
        /// </summary>
        public void UomSlateExecute(object parameter)
        {
            if (parameter != null)
            {
                var key = parameter.ToString();
                if (!string.IsNullOrEmpty(key))
                {
                    var pk = new PrimaryKey(key);
                    if (pk.InUnitOfMeasureNamespace)
                    {
                        //if we don't save uom slate changes, the id will contain the slate name not a full repo:uom: key, so the redo operation fails to find the 
                        //needed repo:uom: key in the slate name node.
                        ApplySlate("Uom:", pk.OriginalKey);
                    }
                    else
                    {
                        var slateName = pk.GetOriginalPrimaryKeySuffix(1);
                        ApplySlate(pk.Namespace, slateName);
                    }
                }
            }
        }

        public void ApplySlate(string slateOwner, string slate)
        {
            // Both an active simulation and at least one open simulation are required; otherwise
            // the choice is treated as a new default preference.
            if (clientDataModel.ActiveSimulation != null && clientDataModel.OpenSims.Count > 0)
            {
                var sim = clientDataModel.ActiveSimulation;
                // Nothing happens for an empty slate or when the full name already matches, e.g.
                // owner "Uom:" and slate "A" compared with CurrentSlateFullName "Uom:A".
                if (!string.IsNullOrEmpty(slate) && sim.CurrentSlateFullName != slateOwner + slate)
                {
                    var newSlateName = slate;
                    if (newSlateName == "No Slate")
                    {
                        newSlateName = "No Slate";
                    }

                    sim.UpdateSlate(slateOwner, newSlateName);
                }
            }
            else
            {
                // Else update the UOM slate based on the UserPreferences
                SetDefaultUom(slate);
            }
        }

        public void GenerateSlateMenu(object parameter)
        {
            // Rebuilds RepositorySlateList through MenuHelper, giving it UomSlateCommand so the
            // generated items can route back to UomSlateExecute.
            MenuHelper.GenerateMenuForSlate(RepositorySlateList, UomSlateCommand, clientDataModel);
        }
        #endregion Public Properties

        #region Private Methods

        private void SetDefaultUom(string slate)
        {
            // Only a SlatesList entry matching both the name and the owner "Repository" counts as
            // a repository slate.
            var isRepositorySlate = clientDataModel.SlatesList.Any(s => s.Name == slate && s.Owner == "Repository");
            // Prompts only when the slate differs from the current default and either is a
            // repository slate or a default is set. With no default set and a non-repository
            // choice, there is nothing to change, so no prompt appears. On Yes, a repository slate
            // becomes the default and any other choice clears it to null.
            if (clientDataModel.Preferences.DefaultUomSlate != slate && (isRepositorySlate || clientDataModel.Preferences.DefaultUomSlate != null))
            {
                if (displayMessageService.DisplayMessage(UomResources.SetDefaultSlate, UomResources.SetDefaultSlateCaption,
                    MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    clientDataModel.Preferences.DefaultUomSlate = isRepositorySlate ? slate : null;
            }
        }

        private void InitializeCommands()
        {
            UomManagerCommand = new DelegateCommand(OpenWindow);
            UomSlateCommand = new DelegateCommand(UomSlateExecute);
            GenerateSlateMenuCommand = new DelegateCommand(GenerateSlateMenu);
        }

        private void OpenWindow(object obj)
        {
            // Pane identifier handed to the shared pane manager, which decides how the view is
            // shown.
            const string uomSlateViewId = "UOMSlateView";
            sharedPaneManagerServices.ShowPane(uomSlateViewId);
        }

        void DataModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The tooltip is re-raised and the slate handler moves from the old simulation to the
            // new one, so at most one simulation is listened to.
            if (string.Equals(e.PropertyName, "ActiveSimulation", StringComparison.OrdinalIgnoreCase))
            {
                OnPropertyChanged("SlateToolTip");
                if (currentSimulation != null)
                {
                    currentSimulation.PropertyChanged -= ActiveSimulationPropertyChanged;
                }
                currentSimulation = clientDataModel.ActiveSimulation;
                if (currentSimulation != null)
                {
                    currentSimulation.PropertyChanged += ActiveSimulationPropertyChanged;
                }
                SetSelectedSlate();
            }
        }

        void ActiveSimulationPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a slate change matters here; the SelectedSlate getter rereads the name from the
            // simulation.
            if(e.PropertyName == "CurrentSlateName")
            {
                OnPropertyChanged("SelectedSlate"); 
            }
        }

        void PreferencesPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The name is compared ignoring case, but the exact e.PropertyName is later used for
            // the reflection lookup.
            if (string.Equals(e.PropertyName, "DefaultUomSlate", StringComparison.OrdinalIgnoreCase))
            {
                SetSelectedSlate();
                SaveUomPreference(e.PropertyName);
            }
        }

        /// <summary>
        /// Reads the stored preferences, or the defaults when none could be read, and copies only
        /// the changed property before saving. Other stored values are therefore left as they were
        /// on disk.
        /// </summary>
        private void SaveUomPreference(string propertyName)
        {
            var userPreferences = ApplicationUtilities.ReadUserPreferences(resourceManager);
            if (userPreferences == null)
            {
                userPreferences = ApplicationUtilities.ApplyDefaultPreferences();
            }

            var preferenceClient = clientDataModel.Preferences;
            SetValue(propertyName, preferenceClient, userPreferences);
            ApplicationUtilities.SavePreferencesToXml(userPreferences);
        }

        private static void SetValue(string propertyName, IUserPreferences source, IUserPreferences target)
        {
            // The property is looked up by name on UserPreferences, so propertyName must match one
            // of its public properties, as "DefaultUomSlate" does.
            var property = typeof(UserPreferences).GetProperty(propertyName);
            var value = property.GetValue(source);
            property.SetValue(target, value, null);
        }

        private void SetSelectedSlate()
        {
            // Resets the cache to the preference default or NoSlate; an active simulation's slate
            // still wins in the getter.
            selectedSlate = clientDataModel.Preferences.DefaultUomSlate ?? UomResources.NoSlate;
            OnPropertyChanged("SelectedSlate");
        }
        #endregion Private Methods
    }
}
