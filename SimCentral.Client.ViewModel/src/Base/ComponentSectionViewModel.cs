/*
 * Backs a fluid's component section: it mirrors the fluid's components as editable child view
 * models, loads library components from the repository's databanks into a browsable, filterable
 * list, and sends additions to the fluid through CreateFluidComponent. The constructor subscribes
 * to the fluid, the fluid's component collection, the databank collection, repository property
 * changes and the data-access message queue, and CleanUp detaches those handlers. Fluid property
 * changes are routed through static maps built from DependsOn attributes, which re-raise dependent
 * properties and invoke dependent methods such as UpdateComponentsOnFluidClassChange. Filter
 * properties store their value and at once ask the ComponentBrowserFilterManager to re-apply the
 * matching filter.
 */
using Ixvoto.Utilities;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.ViewModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using SimCentral.Client.DataServices;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;

using SimCentral.Client.ViewModel.FluidEditor;
using SimCentral.Client.ViewModel.Interfaces;
using System.Reflection;
using System.Windows;
using SimCentral.Client.ViewModel.FluidManager.Dialogs;

using Ixvoto.Utilities.Logging;

namespace SimCentral.Client.ViewModel.Base
{
    /// <summary>
    /// Relies on the base class for SetProperty, OnPropertyChanged, the Error property, the
    /// validation indexer it overrides and the mapped-notification helpers used in
    /// FluidTypePropertyChanged.
    /// </summary>
    public class ComponentSectionViewModel : IxvotoViewModelBase
    {
        /// <summary>
        /// Assigned only when the constructor receives a non-null fluid; otherwise it stays null.
        /// </summary>
        private readonly ILibraryComponentBankRepository componentBankRepository;
        private ObservableRangeCollection<ILibraryComponentInfo> components;
        /// <summary>
        /// Created lazily by the ReorderService getter, then disposed and reset to null in CleanUp.
        /// </summary>
        private IReorderService reorderService;
        /// <summary>
        /// Either a Databanks key or "All"; it starts as the default bank when a fluid is supplied.
        /// </summary>
        private string bankFilter;
        private string fullNameFilter;
        private bool fullNameLeading;
        private string libNameFilter;
        private bool libNameLeading;
        private string formulaFilter;
        private bool formulaLeading;
        private string casnFilter;
        private bool casnLeading;
        private string nbpMin;
        private string nbpMax;
        private string mwMin;
        private string mwMax;
        /// <summary>
        /// The bank that text-box additions search; some load methods write this field directly, so
        /// those changes raise no notification.
        /// </summary>
        private string selectedBank;
        /// <summary>
        /// Rebuilt on every read of ComponentBrowserDataBanks.
        /// </summary>
        private List<string> banks;
        /// <summary>
        /// Filled once on first read of NBPDisplayUnits and then reused.
        /// </summary>
        private ObservableCollection<string> nbpDisplayUnits;
        private ObservableCollection<string> sgDisplayUnits;
        private string componentLibraryName;
        private bool makeCopy;
        private readonly IClientDataModel clientDataModel;
        /// <summary>
        /// The existing editor row that the latest addition attempt matched by name, or null.
        /// </summary>
        private FluidEditorComponentViewModel conflictRecord;
        private bool showOnlyActiveComponent;
        private IEnumerable selectedComponents;
        private bool isComponentListExpanded;

        /// <summary>
        /// Holds one wrapper per fluid component, kept in step by ComponentsCollectionChanged; the
        /// reorder service also registers it under the key "Components".
        /// </summary>
        public ObservableCollection<FluidEditorComponentViewModel> FluidEditorComponents { get; } =
            new ObservableCollection<FluidEditorComponentViewModel>();

        /// <summary>
        /// Dictionary of property to mapped property including itself
        /// </summary>
        private static readonly Dictionary<string, List<string>> PropertiesMapping;

        /// <summary>
        /// Dictionary of Property to needed Methods
        /// </summary>
        private static readonly Dictionary<string, List<MethodInfo>> MethodsMapping;

        /// <summary>
        /// Static constructor used to cache all property dependencies.
        /// </summary>
        static ComponentSectionViewModel()
        {
            // Built once for the type; each key is a fluid property name that lists the properties
            // of this class that must be re-raised when it changes.
            PropertiesMapping = NotificationObjectMapper.GetPropertiesMapping<ComponentSectionViewModel>();

            // Maps fluid property names to methods of this class marked DependsOn, such as
            // UpdateComponentsOnFluidClassChange, so a fluid change can call them.
            MethodsMapping = NotificationObjectMapper.GetMethodsMapping<ComponentSectionViewModel>();
        }

        /// <summary>
        /// With a null newFluidType nothing is subscribed, the repository and data model are not
        /// stored, and Components stays null; only the commands and the filter manager are created.
        /// </summary>
        public ComponentSectionViewModel(IFluidComponentBase newFluidType, ILibraryComponentBankRepository libComponentBankRepository, IClientDataModel clientDataModel)
        {
            FluidComponentBase = newFluidType;
            banks = new List<string>();

            if (FluidComponentBase != null)
            {
                libComponentBankRepository.ThrowIfNullArgument(nameof(libComponentBankRepository));
                componentBankRepository = libComponentBankRepository;

                clientDataModel.ThrowIfNullArgument(nameof(clientDataModel));
                this.clientDataModel = clientDataModel;
                // Used only to gate reorder moves on the length of the server message queue.
                this.clientDataModel.ClientDataAccess.PropertyChanged += ClientDataAccessPropertyChanged;

                components = new ObservableRangeCollection<ILibraryComponentInfo>();
                banks = new List<string>();

                //Subscribing to libcomponentbank property changed event on componentbankRepository
                componentBankRepository.PropertyChanged += DataBankComponentListChanged;
                //Subscribing to event when ZALDELIN or user databanks get added
                componentBankRepository.Databanks.CollectionChanged += DatabanksCollectionChanged;

                components = new ObservableRangeCollection<ILibraryComponentInfo>();
                // The default bank is written to the fields directly, so construction raises no
                // change notification and does not run LoadComponentsExtended.
                selectedBank = "System:ZALDELIN";
                bankFilter = "System:ZALDELIN";

                //Fluid Editor Components linked to back-end components...
                FluidComponentBase.PropertyChanged += FluidTypePropertyChanged;
                // Only later changes are mirrored here; components the fluid already holds are
                // wrapped by FillFluidComponents.
                FluidComponentBase.FluidComponents.CollectionChanged += ComponentsCollectionChanged;

                //Subscribe to interactive browser collectionChanged events and Proxy PropertyChanged events
                foreach (var bank in componentBankRepository.Databanks.Keys)
                {
                    // Banks present at construction are set up here, and banks added later are set
                    // up in AddDatabank.
                    componentBankRepository.SetupIBrowseForDatabank(bank);
                }
            }

            // The filter manager is created with this instance last, so filter setters and load
            // methods that call it can only be used once the constructor has returned.
            InitializeCommands();
            FilterManager = new ComponentBrowserFilterManager(this);
        }

        /// <summary>
        /// Reads MsgQueueLen from the data access rather than the sender and ignores other
        /// properties; for example, a queue length of 2 sets CanProcessMoveRequest false and 0 sets
        /// it true, but only after the ReorderService getter has created the service.
        /// </summary>
        private void ClientDataAccessPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The reorderService can be null when when a queued message in from the server in the FPP
            // If the Compositional thermo is then selected in that FPP then componentsection view model will end up here as
            // the back end fluid is already compositional.
            if (string.Equals(e.PropertyName, "MsgQueueLen", StringComparison.OrdinalIgnoreCase) &&
                reorderService != null)
            {
                // Moves are allowed only once all queued server responses have been processed.
                reorderService.CanProcessMoveRequest = (clientDataModel.ClientDataAccess.MsgQueueLen <= 0);
            }
        }

        /// <summary>
        /// Handles the PropertyChanged event of the FluidType control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        /// <remarks>
        /// ComponentSectionVM uses mapped property changes from the the backend FluidTypeImpl to create
        /// a matching property on this viewModel; e.g. mapping to AllComponentsIncluded. This hooks
        /// up those properties to raise INotifyPropertyChanged.
        /// </remarks>
        void FluidTypePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Re-raises every property of this class whose DependsOn names e.PropertyName; for
            // example, a FluidClass change re-raises UserComponentCheckBoxVisibility.
            MappedPropertyChanged(PropertiesMapping, e);
            // Then invokes the mapped methods, so the same FluidClass change also runs
            // UpdateComponentsOnFluidClassChange.
            MappedMethodInvoke(MethodsMapping, e);
        }

        /// <summary>
        /// SortLibraryComponentsCommand passes a column name to the filter manager, and
        /// AddComponentFromTextBoxCommand passes the typed text.
        /// </summary>
        private void InitializeCommands()
        {
            AddComponentFromBrowserCommand = new DelegateCommand<ILibraryComponentInfo>(AddComponentFromBrowser);
            AddComponentFromTextBoxCommand = new DelegateCommand<string>(AddLibComponentFromTextBox);
            AddPetroComponentCommand = new DelegateCommand(AddPetroComponent);
            SortLibraryComponentsCommand = new DelegateCommand<string>(SortAndFilterOnPrimaryRecords);
        }

        /// <summary>
        /// Sends the library values of the chosen component unchanged, as type "Library", without a
        /// ClientID.
        /// </summary>
        private void AddComponentFromBrowser(ILibraryComponentInfo component)
        {
            var fluidValues = new Dictionary<string, string>
            {
                ["CompType"] = "Library",
                ["FullName"] = component.FullName,
                ["Bank"] = component.Bank,
                ["Name"] = component.LibName,
                ["Formula"] = component.Formula,
                ["CasNum"] = component.Casn,
                ["Charge"] = component.Charge.ToString(),
            };

            var logicalValues = new Dictionary<string, bool>
            {
                ["HenrysSolute"] = component.Hsol,
                ["Solid"] = component.Solid
            };

            // This call also resets ConflictRecord to null when no row matches, so the check below
            // reflects this attempt and not an earlier one.
            ExpandComponentListAndSetConflictRecord(component);
            if (ConflictRecord == null)
            {
                // The fluid creates the component only when no editor row already has that name;
                // for example, choosing "Water" while a row "WATER" exists only marks that row as
                // ConflictRecord.
                FluidComponentBase.CreateFluidComponent(fluidValues, logicalValues);
            }
        }

        private void ExpandComponentListAndSetConflictRecord(ILibraryComponentInfo component)
        {
            // Compares each row's Name with the library LibName, ignoring case; the first match
            // wins.
            var comp = FluidEditorComponents.FirstOrDefault(item => item.Name.Equals(component.LibName, StringComparison.OrdinalIgnoreCase));
            // True exactly when a matching row was found, which switches the list to that active
            // component.
            ShowOnlyActiveComponent = comp != null;
            ConflictRecord = comp;
        }

        /// <summary>
        /// Unlike the browser path, this one calls CreateFluidComponent whether or not
        /// ExpandComponentListAndSetConflictRecord finds a matching row.
        /// </summary>
        private void AddLibComponentFromTextBox(string compLibName)
        {
            var bank = SelectedBank;
            // Strips trailing line breaks left by the Enter key; for example, "Benzene\r\n"
            // becomes "Benzene".
            var compName = compLibName.TrimEnd('\r', '\n');
            if (!string.IsNullOrWhiteSpace(compName))
            {
                // Returns null when the selected bank has no component with that LibName, which
                // leads to the error branch below.
                var component = GetComponentFromBank(compName, bank);
                if (component != null)
                {
                    // Each text-box addition carries a fresh ClientID; the browser path sends
                    // none.
                    var guid = Guid.NewGuid().ToString();
                    // With MakeCopy the component is sent as type "User" with FullName, Formula
                    // and CAS number blank, while LibName, bank, charge and both flags are kept.
                    var compType = MakeCopy ? "User" : "Library";
                    var fullName = MakeCopy ? string.Empty : component.FullName;
                    var formula = MakeCopy ? string.Empty : component.Formula;
                    var casn = MakeCopy ? string.Empty : component.Casn;

                    var fluidValues = new Dictionary<string, string>
                    {
                        ["CompType"] = compType,
                        ["FullName"] = fullName,
                        ["Name"] = component.LibName,
                        ["Bank"] = bank,
                        ["Formula"] = formula,
                        ["CasNum"] = casn,
                        ["Charge"] = component.Charge.ToString(),
                        ["ClientID"] = guid
                    };

                    var logicalValues = new Dictionary<string, bool>
                    {
                        ["HenrysSolute"] = component.Hsol,
                        ["Solid"] = component.Solid
                    };

                    ExpandComponentListAndSetConflictRecord(component);

                    // Subscribed before the request is sent so that an error reply reaches the
                    // handler; the handler removes itself on the first message it receives.
                    clientDataModel.ClientDataAccess.ErrorMessageReceived += DataAccessErrorMessageReceivedOnAddition;
                    FluidComponentBase.CreateFluidComponent(fluidValues, logicalValues);

                    // Makes the binding re-read the indexer while Error is null, which clears any
                    // earlier validation message.
                    OnPropertyChanged("ComponentLibraryName");
                }
                else
                {
                    // Sets Error only long enough for the notification below, during which the
                    // binding reads the message through the indexer; Error is then reset to null.
                    Error = "Component '" + compLibName + "' not found in library.";
                    OnPropertyChanged("ComponentLibraryName");
                    Error = null;
                }
            }
        }

        /// <summary>
        /// Handles only the first message after an addition, whether or not it carries text,
        /// because it unsubscribes at once; the key is not used.
        /// </summary>
        internal void DataAccessErrorMessageReceivedOnAddition(string key, string message)
        {
            clientDataModel.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceivedOnAddition;
            if (!string.IsNullOrWhiteSpace(message))
            {
                Error = message;
                OnPropertyChanged("ComponentLibraryName");
                Error = null;
            }
        }

        /// <summary>
        /// Item2 of the bank tuple is its component collection; LibName matches ignore case and the
        /// first match is returned.
        /// </summary>
        private ILibraryComponentInfo GetComponentFromBank(string libName, string databankName)
        {
            return
                componentBankRepository.Databanks[databankName].Item2.FirstOrDefault(
                    item => item.LibName.Equals(libName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Adds a new petroleum component.
        /// </summary>
        private void AddPetroComponent(object parameter)
        {
            var fluidValues = new Dictionary<string, string>
            {
                ["CompType"] = "Petro"
            };

            FluidComponentBase.CreateFluidComponent(fluidValues, null);
        }

        /// <summary>
        /// Add only prepares browsing for new banks and does not put their components into
        /// Components; Replace, Move and Reset only raise the two notifications below.
        /// </summary>
        private void DatabanksCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    AddDatabank(e.NewItems);
                    break;

                case NotifyCollectionChangedAction.Remove:
                    RemoveDatabank(e.OldItems);

                    // Banks is recomputed after the removal, so if the filter named the removed
                    // bank, for example "User1", the BankFilter setter falls back to the default
                    // bank and reloads; "All" is kept.
                    if (bankFilter != "All" && !Banks.Contains(bankFilter))
                    {
                        BankFilter = "System:ZALDELIN";
                    }

                    break;
            }

            OnPropertyChanged("Banks");
            OnPropertyChanged("ComponentBrowserDataBanks");
        }

        private void RemoveDatabank(IEnumerable oldItems)
        {
            // Each removed item is a pair of bank name and a tuple of bank info and components.
            foreach (KeyValuePair<string, (IDatabankInfo, IReadOnlyCollection<ILibraryComponentInfo>)> item in oldItems)
            {
                var bankName = item.Key;
                // ToList takes a snapshot first, because removing from Components while it is
                // being enumerated would throw; bank names are compared ordinally and
                // case-sensitively.
                foreach (var bankChanged in Components.Where(c => c.Bank.Equals(bankName, StringComparison.Ordinal)).ToList())
                {
                    Components.Remove(bankChanged);
                }
            }
        }

        private void AddDatabank(IEnumerable newItems)
        {
            foreach (KeyValuePair<string, (IDatabankInfo, IReadOnlyCollection<ILibraryComponentInfo>)> item in newItems)
            {
                var bankName = item.Key;
                // Prepares browsing for the new bank in the same way the constructor does for
                // banks present at start.
                componentBankRepository.SetupIBrowseForDatabank(bankName);
            }
        }

        /// <summary>
        /// Handles the PropertyChanged event of the ComponentBankRepository control.
        /// It will reload the components in this class if the updated property is the databank name.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void DataBankComponentListChanged(object sender, PropertyChangedEventArgs e)
        {
            // Regenerate banks for drop down list
            if (componentBankRepository.Databanks.ContainsKey(e.PropertyName))
            {
                // Only property names that are bank keys refresh the two bank lists.
                OnPropertyChanged(nameof(ComponentBrowserDataBanks));
                OnPropertyChanged(nameof(Banks));
            }

            // Default-bank components are never removed by LoadComponentsExtended, so with the
            // default filter nothing needs reloading.
            if (bankFilter == "System:ZALDELIN")
            {
                return;
            }

            // Every other repository property change, even one that names no bank, reloads the
            // non-default components.
            LoadComponentsExtended();
        }

        private List<string> GetBanksForNonAddOnFluids()
        {
            // Add-on banks are the ones whose metadata has an "Add-onName" key; the names keep the
            // Databanks enumeration order.
            return componentBankRepository.Databanks.Where(a => !a.Value.Item1.Metadata.ContainsKey("Add-onName"))
                .Select(a => a.Key).ToList();
        }

        [DependsOn(nameof(FluidComponentBase.FluidClass))]
        public void UpdateComponentsOnFluidClassChange()
        {
            // A hidden section skips the reload entirely, so Components keeps its old contents.
            if (ComponentVisibility == false)
            {
                return;
            }
            var components = this.Components;
            if (components == null) //Added this check to resolve CIL exception. This is executed in a different thread, and may have unexpected behavior.
            {
                // Logs the case and leaves without changing the list.
                LogUtilities.LogWarning("Components set to null while processing the property changed");
                return;
            }
            
            // Clears before either loader runs, since both loaders only append.
            components.Clear();
            if (UserAddedThermoFieldVisibility)
            {
                LoadDefaultAndSelectedBankComponents();
            }
            else
            {
                // Passes the fluid class as the add-on name; for example, FluidClass "X" loads
                // only banks whose Add-onName metadata equals "X".
                LoadAddOnComponentsForSelectedAddOn(FluidComponentBase.FluidClass);
            }
        }

        /// <summary>
        /// Matches metadata values ordinally; components from every matching bank are appended bank
        /// by bank, each sorted by FullNameKey.
        /// </summary>
        public void LoadAddOnComponentsForSelectedAddOn(string addOnName)
        {
            var modelBanks =
                componentBankRepository.Databanks.Where(
                        a => a.Value.Item1.Metadata.ContainsKey("Add-onName") &&
                             a.Value.Item1.Metadata["Add-onName"].Equals(addOnName, StringComparison.Ordinal))
                    .Select(a => a.Key).ToList();
            // With no matching bank, Components, selectedBank and the filter stay unchanged.
            if (modelBanks.Count > 0)
            {
                // Writes the field directly, so the view is not notified of the new bank.
                selectedBank = modelBanks[0];
                Components.AddRange(
                    modelBanks.SelectMany(cmp => componentBankRepository.Databanks[cmp].Item2.OrderBy(key => key.FullNameKey)));
                FilterManager.RemoveBankFilter();
            }
        }

        /// <param name="canApplyFilter">
        /// Depending on the content of the page from where this method is called, the apply bank filter method may not be
        /// applicable. e.g. In Fluid Manager we always have to add all the components from the bank,
        /// where as in FPP we might be be looking at the global databank.
        /// Meanwhile, the page where this call is made may not even have the bank filter. 
        /// </param>
        public void LoadDefaultAndSelectedBankComponents(bool canApplyFilter = true)
        {
            // Appends, so running it on a non-empty list repeats the default bank's entries; the
            // callers here clear the list first or check Count.
            Components.AddRange(
                componentBankRepository.Databanks["System:ZALDELIN"].Item2.OrderBy(key => key.FullNameKey));
            // With canApplyFilter false only the default bank is loaded and no bank filter is
            // applied.
            if (canApplyFilter)
            {
                AddSelectedBankComponents();
                FilterManager.ApplyBankFilter();
            }

        }

        /// <summary>
        /// Adds the components of the bank or banks BankFilter selects. The default bank is skipped
        /// because it is already loaded. "All" is not a Databanks key, so it loads every bank except
        /// the default one and add-on banks (whose components would duplicate the default ones);
        /// any other filter must name a loaded bank or the lookup throws.
        /// </summary>
        private void AddSelectedBankComponents()
        {
            if (BankFilter == "All")
            {
                // For example, with the default bank, "User1" and an add-on bank, "All" adds only
                // the components of "User1".
                Components.AddRange(
                    GetBanksForNonAddOnFluids().Where(a => a != "System:ZALDELIN").SelectMany(
                        cmp => componentBankRepository.Databanks[cmp].Item2.OrderBy(key => key.FullNameKey)));
            }
            else if (BankFilter != "System:ZALDELIN")
            {
                Components.AddRange(
                    componentBankRepository.Databanks[BankFilter].Item2.OrderBy(key => key.FullNameKey));
            }
        }

        /// <summary>
        /// The default argument is the literal "Add-onName", compared against metadata values.
        /// </summary>
        public void LoadComponents(string addOnName = "Add-onName")
        {
            if (UserAddedThermoFieldVisibility)
            {
                //Not the best as there could be changes made in the "User" bank.
                if (Components.Count == 0)
                {
                    LoadDefaultAndSelectedBankComponents();
                }
            }
            else
            {
                // The add-on path always rebuilds the list from scratch.
                Components.Clear();
                LoadAddOnComponentsForSelectedAddOn(addOnName);
            }
        }

        public void SetAddOnOrDefaultBank(string thermoTypeSelected)
        {
            // FirstOrDefault over key/value pairs yields a pair with a null Key when nothing
            // matches, which the next line tests.
            var resultPair = componentBankRepository.Databanks.FirstOrDefault(a =>
                a.Value.Item1.Metadata.TryGetValue("Add-onName", out string addOnName) &&
                addOnName.Equals(thermoTypeSelected, StringComparison.Ordinal));

            // Writes the field without notification; for example, a thermo type that no bank names
            // selects the default bank.
            selectedBank = resultPair.Key != null ? resultPair.Key : "System:ZALDELIN";
        }

        /// <summary>
        /// Keeps the default-bank components and rebuilds the rest; for example, switching from
        /// "User1" to "All" removes the "User1" entries and then adds every non-default, non-add-on
        /// bank.
        /// </summary>
        private void LoadComponentsExtended()
        {
            List<ILibraryComponentInfo> removablecomps = (from comp in Components
                                                          where comp.Bank != "System:ZALDELIN"
                                                          select comp).ToList();
            // All removals go out as a single Reset notification instead of one per item.
            Components.RemoveRange(removablecomps, NotifyCollectionChangedAction.Reset);

            AddSelectedBankComponents();

            // Re-applies the bank filter after the list is rebuilt, so the view shows the new bank
            // selection.
            FilterManager.ApplyBankFilter();
        }

        private void SortAndFilterOnPrimaryRecords(string sortedField)
        {
            FilterManager.SortAndFilterOnPrimaryRecords(sortedField);
        }

        private void SetupReorderService()
        {
            // The key "Components" must match the key that SelectedComponents passes to
            // SetSelectedItems.
            var reorderCollections = new Dictionary<string, IEnumerable<IReorderServiceCollectionItem>> {["Components"] = FluidEditorComponents};

            // Reorders requested through the service are applied to the fluid by
            // FluidTypeReorderStrategy.
            reorderService = new ReorderService(reorderCollections, FluidComponentBase, new FluidTypeReorderStrategy());
        }

        #region FluidTypeImpl Components synchonization

        private void ComponentsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (IFluidComponent item in e.NewItems)
                    {
                        // Do not add duplicates based on the above component
                        if (FluidEditorComponents.FirstOrDefault(m => m.FluidComponent == item) == null)
                        {
                            FluidEditorComponents.Add(new FluidEditorComponentViewModel(item, clientDataModel));
                        }
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    foreach (IFluidComponent item in e.OldItems)
                    {
                        var vm = FluidEditorComponents.FirstOrDefault(m => m.FluidComponent == item);
                        // When no wrapper is found, vm is null and the collection's Remove returns
                        // false without changing anything.
                        FluidEditorComponents.Remove(vm);
                    }
                    break;

                case NotifyCollectionChangedAction.Reset:
                    // After a Reset the list stays empty and is not rebuilt from FluidComponents.
                    FluidEditorComponents.Clear(); //Clearing Fluid Editor Components
                    break;
            }
            // Raised for every action, including ones that change nothing here.
            OnPropertyChanged(nameof(ComponentCount));
        }

        /// <summary>
        /// Wraps every current fluid component without checking for existing wrappers, so each
        /// component gets a new row on every call.
        /// </summary>
        public void FillFluidComponents()
        {

            foreach (IFluidComponent fluidComponentInfo in FluidComponentBase.FluidComponents)
            {
                var componentVM = new FluidEditorComponentViewModel(fluidComponentInfo, clientDataModel);
                FluidEditorComponents.Add(componentVM);
            }
        }
        #endregion

        #region IComponentSectionViewModel

        /// <summary>
        /// When false, UpdateComponentsOnFluidClassChange leaves the list untouched.
        /// </summary>
        [DependsOn(nameof(FluidComponentBase.ComponentVisibility))]
        public bool ComponentVisibility => FluidComponentBase.ComponentVisibility;

        /// <summary>
        /// Gets or sets the components from repository.
        /// </summary>
        /// <value>
        /// The components from repository.
        /// </value>
        public ObservableRangeCollection<ILibraryComponentInfo> Components
        {
            get { return components; }
            // Private; CleanUp uses it to set the list to null, which raises the Components
            // notification.
            private set
            {
                components = value;
                OnPropertyChanged(nameof(Components));
            }
        }

        /// <summary>
        /// Gets the fluid type
        /// </summary>
        public IFluidComponentBase FluidComponentBase { get; }

        [DependsOn(nameof(FluidComponentBase.AllComponentsIncluded))]
        public bool? AllComponentsIncluded
        {
            get => FluidComponentBase.AllComponentsIncluded;
            set
            {
                // A null value from the view is ignored; true or false is sent to the server, and
                // the getter changes only once the fluid reports the new value.
                if (value != null)
                {
                    FluidComponentBase.UpdateValueOnServer("AllComponentsIncluded", (bool)value);
                }
            }
        }

        [DependsOn(nameof(FluidComponentBase.UserAddedThermoFieldVisibility))]
        public bool UserAddedThermoFieldVisibility => FluidComponentBase.UserAddedThermoFieldVisibility;

        public ComponentBrowserFilterManager FilterManager { get; private set; }

        public bool IsComponentListExpanded
        {
            get => isComponentListExpanded;
            set => SetProperty(ref isComponentListExpanded, value);
        }

        /// <summary>
        /// Recomputed from Databanks on every read and excludes add-on banks.
        /// </summary>
        public IList<string> Banks => GetBanksForNonAddOnFluids();

        public IList<string> ComponentBrowserDataBanks
        {
            get
            {
                // Returns a new list each time, with "All" first; for example, "All", the default
                // bank, then "User1".
                banks = new List<string>(GetBanksForNonAddOnFluids());
                banks.Insert(0, "All");
                return banks;
            }
        }

        public ObservableCollection<string> NBPDisplayUnits
        {
            get
            {
                if (nbpDisplayUnits == null)
                {
                    // Looked up once under the "Temperature" quantity and then reused.
                    nbpDisplayUnits = clientDataModel.GetUnits("Temperature");
                }

                return nbpDisplayUnits;
            }
        }

        public ObservableCollection<string> SGDisplayUnits
        {
            get
            {
                if (sgDisplayUnits == null)
                {
                    sgDisplayUnits = clientDataModel.GetUnits("Std_Liq_Density");
                }

                return sgDisplayUnits;
            }
        }

        [DependsOn(nameof(FluidComponentBase.SelectedNBPUnit))]
        public string SelectedNBPUnit
        {
            // The fluid stores an internal unit name, which the getter converts to its display
            // name for the Temperature quantity.
            get => BaseUomConverter.GetUOMDisplayName("Temperature", this.FluidComponentBase.SelectedNBPUnit);
            set
            {
                // Compares display names ignoring case, then converts the value back to the
                // internal name before sending; the getter changes only when the fluid reports the
                // new unit.
                if (!string.Equals(SelectedNBPUnit, value, StringComparison.OrdinalIgnoreCase))
                {
                    string newSelectedNBPUnit =
                        BaseUomConverter.GetUomInternalName("Temperature", value);
                    this.FluidComponentBase.UpdateValueOnServer("SelectedNBPUnit", newSelectedNBPUnit);
                }
            }
        }

        [DependsOn(nameof(FluidComponentBase.SelectedSGUnit))]
        public string SelectedSGUnit
        {
            get => FluidComponentBase.SelectedSGUnit;
            set
            {
                // Unlike SelectedNBPUnit, the value is compared and sent as given, without
                // unit-name conversion.
                if (!string.Equals(SelectedSGUnit, value, StringComparison.OrdinalIgnoreCase))
                {
                    this.FluidComponentBase.UpdateValueOnServer("SelectedSGUnit", value);
                }
            }
        }

        public string SelectedBank
        {
            get => selectedBank;
            // Read by AddLibComponentFromTextBox to choose the bank searched for the typed name.
            set => SetProperty(ref selectedBank, value);
        }

        public string BankFilter
        {
            get => bankFilter;
            set
            {
                // Reloads only on an actual change; the constructor writes the field directly and
                // skips this reload.
                if (bankFilter != value)
                {
                    SetProperty(ref bankFilter, value);
                    LoadComponentsExtended();
                }
            }
        }

        public string FullNameFilter
        {
            get => fullNameFilter;
            set
            {
                // Each filter setter stores its value and re-applies its filter at once, with no
                // change notification and no equality check.
                fullNameFilter = value;
                FilterManager.ApplyFullNameFilter();
            }
        }

        public string LibNameFilter
        {
            get => libNameFilter;
            set
            {
                libNameFilter = value;
                FilterManager.ApplyLibNameFilter();
            }
        }

        public string FormulaFilter
        {
            get => formulaFilter;
            set
            {
                formulaFilter = value;
                FilterManager.ApplyFormulaFilter();
            }
        }

        public string CasnFilter
        {
            get => casnFilter;
            set
            {
                casnFilter = value;
                FilterManager.ApplyCasnFilter();
            }
        }

        public bool FullNameLeading
        {
            get => fullNameLeading;
            set
            {
                // Each Leading flag re-runs the same filter as its matching text field.
                fullNameLeading = value;
                FilterManager.ApplyFullNameFilter();
            }
        }

        public bool LibNameLeading
        {
            get => libNameLeading;
            set
            {
                libNameLeading = value;
                FilterManager.ApplyLibNameFilter();
            }
        }

        public bool FormulaLeading
        {
            get => formulaLeading;
            set
            {
                formulaLeading = value;
                FilterManager.ApplyFormulaFilter();
            }
        }

        public bool CasnLeading
        {
            get => casnLeading;
            set
            {
                casnLeading = value;
                FilterManager.ApplyCasnFilter();
            }
        }

        public string NbpMin
        {
            get => nbpMin;
            set
            {
                // NbpMin and NbpMax both re-run the same boiling-point filter, and MwMin and MwMax
                // share the MW filter.
                nbpMin = value;
                FilterManager.ApplyNbpFilter();
            }
        }

        public string NbpMax
        {
            get => nbpMax;
            set
            {
                nbpMax = value;
                FilterManager.ApplyNbpFilter();
            }
        }

        public string MwMin
        {
            get => mwMin;
            set
            {
                mwMin = value;
                FilterManager.ApplyMwFilter();
            }
        }

        public string MwMax
        {
            get => mwMax;
            set
            {
                mwMax = value;
                FilterManager.ApplyMwFilter();
            }
        }

        public ICommand AddComponentFromBrowserCommand { get; private set; }

        public ICommand AddComponentFromTextBoxCommand { get; private set; }

        public ICommand AddPetroComponentCommand { get; private set; }

        public ICommand SortLibraryComponentsCommand { get; set; }

        /// <summary>
        /// Gets or sets the name of the component text box.
        /// </summary>
        /// <value>
        /// The name of the component text box.
        /// </value>
        public string ComponentLibraryName
        {
            // Its validation message comes from the indexer, which reports Error for this name.
            get { return componentLibraryName; }
            set { SetProperty(ref componentLibraryName, value); }
        }
        
        public bool MakeCopy
        {
            get { return makeCopy; }
            // Read only when a component is added from the text box.
            set { SetProperty(ref makeCopy, value); }
        }

        public bool ShowOnlyActiveComponent
        {
            get { return showOnlyActiveComponent; }
            // Set by ExpandComponentListAndSetConflictRecord to true when an added component
            // matches an existing row, and to false otherwise.
            set { SetProperty(ref showOnlyActiveComponent, value); }
        }

        [DependsOn(nameof(FluidComponentBase.ComponentCount))]
        public int ComponentCount => FluidComponentBase.ComponentCount;

        [DependsOn(nameof(FluidComponentBase.ComponentSum))]
        public string FormattedComponentSum => FluidComponentBase.ComponentSum.ToString("G6", NumberFormatInfo.InvariantInfo);

        [DependsOn(nameof(FluidComponentBase.HenrySoluteVisibility))]
        public bool HenrySoluteVisibility => FluidComponentBase.HenrySoluteVisibility;

        [DependsOn(nameof(FluidComponentBase.HenryActivityVisibility))]
        public bool HenryActivityVisibility => FluidComponentBase.HenryActivityVisibility;

        [DependsOn(nameof(FluidComponentBase.KeyComponentVisibility))]
        public bool KeyComponentVisibility => FluidComponentBase.KeyComponentVisibility;

        [DependsOn(nameof(FluidComponentBase.EnthalpyRouteVisibility))]
        public bool EnthalpyRouteVisibility => FluidComponentBase.EnthalpyRouteVisibility;

        [DependsOn(nameof(FluidComponentBase.RefTVisibility))]
        public bool RefTVisibility => FluidComponentBase.RefTVisibility;

        [DependsOn(nameof(FluidComponentBase.RefHVisibility))]
        public bool RefHVisibility => FluidComponentBase.RefHVisibility;

        [DependsOn(nameof(FluidComponentBase.PhaseChangeTVisibility))]
        public bool PhaseChangeTVisibility => FluidComponentBase.PhaseChangeTVisibility;

        [DependsOn(nameof(FluidComponentBase.SolidVisibility))]
        public bool SolidVisibility => FluidComponentBase.SolidVisibility;

        [DependsOn(nameof(FluidComponentBase.CanEditModelLibrary))]
        public bool CanEditModelLibrary => FluidComponentBase.CanEditModelLibrary;

        [DependsOn(nameof(FluidComponentBase.FluidClass))]
        public bool UserComponentCheckBoxVisibility => string.Equals(FluidComponentBase.FluidClass, "Compositional", StringComparison.OrdinalIgnoreCase);

        public IEnumerable SelectedComponents
        {
            get { return selectedComponents; }
            set
            {
                selectedComponents = value;
                // value must not be null. Every selected item must be an IxvotoViewModelBase or
                // Cast throws.
                ReorderService.SetSelectedItems("Components", value.Cast<IxvotoViewModelBase>());
            }
        }

        public IReorderService ReorderService
        {
            get
            {
                // Created on first read; after CleanUp has disposed it and set it to null, a later
                // read creates a new one.
                if (reorderService == null)
                {
                    SetupReorderService();
                }

                return reorderService;
            }
        }

        public FluidEditorComponentViewModel ConflictRecord
        {
            get { return conflictRecord; }
            // Points at the existing row that the latest addition matched, so the view can show
            // it; null when there was no match.
            set { SetProperty(ref conflictRecord, value); }
        }

        #endregion


        #region Data Validation

        public override string this[string columnName]
        {
            get
            {
                string validationMessage = null;

                // Only ComponentLibraryName reports a message, and Error is non-null only while
                // the add methods raise its notification; every other column returns null.
                if (columnName == nameof(ComponentLibraryName))
                {
                    validationMessage = Error;
                }

                return validationMessage;
            }
        }
        #endregion

        #region Cleanup

        /// <summary>
        /// Destroys any IS instances and event handlers contained with this VM instance. Extra caution should be made when
        /// overriding this method in derived classes. Failure to override CleanUp could result in leaking of memory!
        /// </summary>
        public override void CleanUp()
        {
            if (reorderService != null)
            {
                // Disposed and then set to null, so a second CleanUp skips this step.
                reorderService.Dispose();
                reorderService = null;
            }

            componentBankRepository.Databanks.CollectionChanged -= DatabanksCollectionChanged;
            componentBankRepository.PropertyChanged -= DataBankComponentListChanged;

            //when the compsection vm gets unloaded, we have to clear the commands,
            //or else when you do some operations, the vm won't clean up.
            if (Components != null)
            {
                // The commands are cleared only while Components is still set, which makes this
                // block run once.
                SortLibraryComponentsCommand = null;
                AddComponentFromBrowserCommand = null;
                AddComponentFromTextBoxCommand = null;
                AddPetroComponentCommand = null;
                // Clearing first lets bound views see the list emptied before it is set to null.
                Components.Clear();
                Components = null;
            }

            FluidComponentBase.FluidComponents.CollectionChanged -= ComponentsCollectionChanged;
            FluidComponentBase.PropertyChanged -= FluidTypePropertyChanged;
            clientDataModel.ClientDataAccess.PropertyChanged -= ClientDataAccessPropertyChanged;
            // Base cleanup runs last, after every handler added by this class has been removed.
            base.CleanUp();
        }
        #endregion
    }
}
