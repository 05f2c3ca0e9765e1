/*
 * Presents one fluid type in an editor: it mirrors the fluid type's seven display-item collections
 * as editable row view models and keeps them in step. The constructor builds the component and
 * blend sections and, when a fluid type is given, copies its name, class and choice list, wraps
 * its existing items, subscribes to changes and asks the server to validate it. Collection events
 * add, remove or clear rows and re-raise the matching visibility flags, while fluid-type property
 * events are forwarded, sometimes under a new name. Rename, description and class changes go to
 * the server, and a rename error reverts the name. CleanUp detaches every subscription in reverse.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using JetBrains.Annotations;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.Utilities;
using SimCentral.Client.ViewModel.Base;
using SimCentral.Client.ViewModel.Factory;
using SimCentral.Client.ViewModel.FluidEditor.PureComponentData;

namespace SimCentral.Client.ViewModel.FluidEditor
{
    /// <summary>
    /// Composes a component section, a blend section and, only when a fluid type is given,
    /// method-data and pure-component-data sections. Those two sections stay null otherwise, which
    /// is why the plot helper uses null-conditional calls.
    /// </summary>
    public class FluidEditorViewModel : EditorViewModelBase
    {
        /// <summary>
        /// Matched case-insensitively against the fluid class, so "compositional" also turns on the
        /// transport rows and the pure-component data.
        /// </summary>
        private const string Compositional = "Compositional";
        private readonly ILibraryViewFactory libraryViewFactory;
        /// <summary>
        /// Only handed on to the blend section; nothing else here uses it.
        /// </summary>
        private readonly IDispatcherInvoke dispatcher;

        public FluidEditorViewModel(IFluidType newFluidType,
            [NotNull] ILibraryComponentBankRepository libComponentBankRepository,
            [NotNull] IClientDataModel clientDataModel,
            ILibraryViewFactory libraryViewFactory,
            IDispatcherInvoke dispatcher)
            : base(clientDataModel)
        {
            FluidType = newFluidType;
            ExpansionState = EditorExpansionState.From(FluidType, null);
            this.dispatcher = dispatcher;
            this.libraryViewFactory = libraryViewFactory;
            GraphicalTemplate = newFluidType;
            ComponentSectionViewModel = new ComponentSectionViewModel(newFluidType, libComponentBankRepository, clientDataModel);
            // Subscribed before the fluid type is loaded, so component visibility or count changes
            // raised while the sections fill up already reach this view model.
            ComponentSectionViewModel.PropertyChanged += ComponentSectionViewModelPropertyChanged;
            BlendSectionViewModel = new BlendSectionViewModel(newFluidType, ClientDataModel, this.dispatcher);

            if (FluidType != null)
            {
                UniqueIdForName = Guid.NewGuid().ToString();
                // Must run before the bank choice below, because it sets the fluidClass field that
                // the else branch tests.
                SetFluidType();

                // A user-added thermo field loads the default and selected bank components.
                // Otherwise the bank is chosen from the fluid class, and if the class is null no
                // bank is set at all.
                if (ComponentSectionViewModel.UserAddedThermoFieldVisibility)
                {
                    ComponentSectionViewModel.LoadDefaultAndSelectedBankComponents(false);
                }
                else if (fluidClass != null)
                {
                    ComponentSectionViewModel.SetAddOnOrDefaultBank(fluidClass);
                }
                MethodDataSection = new MethodDataSectionViewModel(FluidType, this.libraryViewFactory);
                PureComponentDataSection = new PureComponentDataSectionViewModel(FluidType, this.libraryViewFactory);
                // Runs last, so the server's answer arrives with every section and listener
                // already in place.
                CompleteFluidTypeInitialization();
            }

            // Runs even without a fluid type, so the three commands always exist.
            InitializeCommands();
        }

        /// <summary>
        /// Relays component-section changes as PureComponentDataVisibility, which is derived from
        /// that section's state. Only a visibility change also opens or closes the
        /// temperature-dependent plot; a count change just refreshes the flag.
        /// </summary>
        private void ComponentSectionViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {

            switch (e.PropertyName)
            {
                case "ComponentVisibility":
                    OnPropertyChanged("PureComponentDataVisibility");
                    ShowOrCloseTemperatureDependentPlot();
                    break;
                case "ComponentCount":
                    OnPropertyChanged("PureComponentDataVisibility");
                    break;
            }
        }

        public override void LoadPureComponentData()
        {
            PureComponentDataSection.RequestPureComponentData();
        }

        public override void LoadComponents()
        {
            ComponentSectionViewModel.LoadComponents(fluidClass);
        }


        /// <summary>
        /// Fills the row collections before listening, so existing items are wrapped once here and
        /// later Add events only bring in new ones. It also caches the full key name and choice
        /// string that LibraryName and ThermoTypeChoices read.
        /// </summary>
        private void SetFluidType()
        {
            FillFluidItems();
            AddFluidTypeListeners();
            Name = FluidType.Name;
            TypeDescription = FluidType.Description;
            fluidType = FluidType.PrimaryKeyInfo.FullName;
            thermoTypeChoices = FluidType.ThermoTypeChoices;
            fluidClass = FluidType.FluidClass;
            SetIconEditor();
        }

        private void CompleteFluidTypeInitialization()
        {
            FluidType.RequestServerValidation(FluidType);
        }

        /// <summary>
        /// Calls the base InitializeCommands explicitly because this class seals its own override.
        /// As a result the base commands are set up only on the path that has a fluid type.
        /// </summary>
        public void SetIconEditor()
        {
            SetIcon("FluidEditor");
            base.InitializeCommands();
        }

        private void FillFluidItems()
        {
            ComponentSectionViewModel.FillFluidComponents();
            AddViewModel(FluidType.FluidParameterDisplayItems, fluidEditorParameterViewModels);
            AddViewModel(FluidType.FluidStartingValueDisplayItems, fluidEditorStartingValueViewModels);
            AddViewModel(FluidType.FluidModelDisplayItems, fluidEditorModelViewModels);
            AddViewModel(FluidType.FluidMethodDisplayItems, fluidEditorMethodViewModels);
            AddViewModel(FluidType.FluidEquilibriumMethodDisplayItems, fluidEditorEquilibriumMethodViewModels);
            AddViewModel(FluidType.FluidPropertyMethodDisplayItems, fluidEditorPropertyMethodViewModels);
            AddViewModel(FluidType.FluidTransportDisplayItems, fluidEditorTransportViewModels);
        }

        /// <summary>
        /// Wraps each display item already in the source list; later changes to the list come
        /// through the CollectionChanged handlers.
        /// </summary>
        private void AddViewModel(SimObjectCollection<IFluidDisplayItem> dispItemList, ObservableCollection<FluidEditorDisplayItemViewModel> viewModelList)
        {
            foreach (IFluidDisplayItem item in dispItemList)
            {
                var viewModel = new FluidEditorDisplayItemViewModel(item, ClientDataModel);
                viewModelList.Add(viewModel);
            }
        }

        #region Handling Change Events

        public void AddFluidTypeListeners()
        {
            RegisterFluidTypeEvents();
            RegisterRoleChangeEvents();
        }

        private void RegisterFluidTypeEvents()
        {
            FluidType.FluidParameterDisplayItems.CollectionChanged += ParameterItemsCollectionChanged;
            FluidType.FluidStartingValueDisplayItems.CollectionChanged += StartingValueItemsCollectionChanged;
            FluidType.FluidModelDisplayItems.CollectionChanged += ModelItemsCollectionChanged;
            FluidType.FluidMethodDisplayItems.CollectionChanged += MethodItemsCollectionChanged;
            FluidType.FluidEquilibriumMethodDisplayItems.CollectionChanged += EquilibriumMethodItemsCollectionChanged;
            FluidType.FluidPropertyMethodDisplayItems.CollectionChanged += PropertyMethodItemsCollectionChanged;
            FluidType.FluidTransportDisplayItems.CollectionChanged += TransportItemsCollectionChanged;
            FluidType.PropertyChanged += FluidTypePropertyChanged;
        }

        /// <summary>
        /// Asserts a fluid type exists, since every unsubscription below dereferences it.
        /// </summary>
        public void RemoveFluidTypeListeners()
        {
            AssertUtilities.IsNotNull(FluidType);
            UnregisterFluidTypeEvents();
            UnregisterRoleChangeEvents();
        }

        /// <summary>
        /// Removes the same seven collection handlers and the property handler that
        /// RegisterFluidTypeEvents added. It also detaches each component row's own listeners.
        /// </summary>
        private void UnregisterFluidTypeEvents()
        {
            FluidType.FluidParameterDisplayItems.CollectionChanged -= ParameterItemsCollectionChanged;
            FluidType.FluidStartingValueDisplayItems.CollectionChanged -= StartingValueItemsCollectionChanged;
            FluidType.FluidMethodDisplayItems.CollectionChanged -= MethodItemsCollectionChanged;
            FluidType.FluidEquilibriumMethodDisplayItems.CollectionChanged -= EquilibriumMethodItemsCollectionChanged;
            FluidType.FluidPropertyMethodDisplayItems.CollectionChanged -= PropertyMethodItemsCollectionChanged;
            FluidType.FluidTransportDisplayItems.CollectionChanged -= TransportItemsCollectionChanged;
            FluidType.FluidModelDisplayItems.CollectionChanged -= ModelItemsCollectionChanged;
            FluidType.PropertyChanged -= FluidTypePropertyChanged;
            RemoveFluidTypeChildrenListeners();
        }

        private void RemoveFluidTypeChildrenListeners()
        {
            foreach (FluidEditorComponentViewModel comp in FluidEditorComponents)
            {
                comp.RemoveFluidComponentListeners();
            }
        }

        /// <summary>
        /// Detaches from the component section before cleaning it up, so events raised during its
        /// cleanup no longer reach this object. The base cleanup runs last.
        /// </summary>
        public override void CleanUp()
        {
            ComponentSectionViewModel.PropertyChanged -= ComponentSectionViewModelPropertyChanged;
            ComponentSectionViewModel.CleanUp();
            RemoveFluidTypeListeners();
            MethodDataSection.CleanUp();
            PureComponentDataSection.CleanUp();
            base.CleanUp();
        }
        #endregion

        /// <summary>
        /// Deliberately empty: a fluid editor has no conditions list to refresh.
        /// </summary>
        public override void RefreshConditionsListOnViewModels()
        {}


        #region Local members
        /// <summary>
        /// Owned by the component section; this view model only exposes it and iterates it during
        /// cleanup.
        /// </summary>
        public ObservableCollection<FluidEditorComponentViewModel> FluidEditorComponents => ComponentSectionViewModel.FluidEditorComponents;

        private readonly ObservableCollection<FluidEditorDisplayItemViewModel> fluidEditorParameterViewModels =
            new ObservableCollection<FluidEditorDisplayItemViewModel>();

        public IEnumerable<FluidEditorDisplayItemViewModel> ParameterRows => fluidEditorParameterViewModels;

        private readonly ObservableCollection<FluidEditorDisplayItemViewModel> fluidEditorStartingValueViewModels =
            new ObservableCollection<FluidEditorDisplayItemViewModel>();

        public IEnumerable<FluidEditorDisplayItemViewModel> StartingValueRows => fluidEditorStartingValueViewModels;

        private readonly ObservableCollection<FluidEditorDisplayItemViewModel> fluidEditorModelViewModels =
            new ObservableCollection<FluidEditorDisplayItemViewModel>();

        public IEnumerable<FluidEditorDisplayItemViewModel> ModelRows => fluidEditorModelViewModels;

        private readonly ObservableCollection<FluidEditorDisplayItemViewModel> fluidEditorMethodViewModels =
            new ObservableCollection<FluidEditorDisplayItemViewModel>();

        public IEnumerable<FluidEditorDisplayItemViewModel> MethodRows => fluidEditorMethodViewModels;

        private readonly ObservableCollection<FluidEditorDisplayItemViewModel> fluidEditorEquilibriumMethodViewModels =
           new ObservableCollection<FluidEditorDisplayItemViewModel>();

        public IEnumerable<FluidEditorDisplayItemViewModel> EquilibriumMethodRows => fluidEditorEquilibriumMethodViewModels;

        private readonly ObservableCollection<FluidEditorDisplayItemViewModel> fluidEditorPropertyMethodViewModels =
           new ObservableCollection<FluidEditorDisplayItemViewModel>();

        public IEnumerable<FluidEditorDisplayItemViewModel> PropertyMethodRows => fluidEditorPropertyMethodViewModels;

        private readonly ObservableCollection<FluidEditorDisplayItemViewModel> fluidEditorTransportViewModels =
            new ObservableCollection<FluidEditorDisplayItemViewModel>();

        public IEnumerable<FluidEditorDisplayItemViewModel> TransportRows => fluidEditorTransportViewModels;

        /// <summary>
        /// Validation lookup: only the "Name" column reports an error, taken from Error. Any other
        /// column returns null, meaning valid.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                if (columnName == "Name")
                {
                    return Error;
                }
                return null;
            }
        }

        /// <summary>
        /// Only Add, Remove and Reset change the rows; Replace or Move events change nothing. The
        /// visibility flag is still re-raised for every action. The six handlers below follow the
        /// same pattern for their own collections.
        /// </summary>
        private void ParameterItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    AddToCollection(fluidEditorParameterViewModels, e);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    RemoveFromCollection(fluidEditorParameterViewModels, e);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    ResetCollection(fluidEditorParameterViewModels);
                    break;
            }
            OnPropertyChanged("ParameterVisibility");
        }

        private void StartingValueItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    AddToCollection(fluidEditorStartingValueViewModels, e);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    RemoveFromCollection(fluidEditorStartingValueViewModels, e);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    ResetCollection(fluidEditorStartingValueViewModels);
                    break;
            }
            OnPropertyChanged("StartingValueVisibility");
        }

        private void ModelItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    AddToCollection(fluidEditorModelViewModels, e);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    RemoveFromCollection(fluidEditorModelViewModels, e);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    ResetCollection(fluidEditorModelViewModels);
                    break;
            }
            OnPropertyChanged("ModelsVisibility");
        }

        private void MethodItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    AddToCollection(fluidEditorMethodViewModels, e);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    RemoveFromCollection(fluidEditorMethodViewModels, e);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    ResetCollection(fluidEditorMethodViewModels);
                    break;
            }
            OnPropertyChanged("MethodVisibility");
        }

        private void EquilibriumMethodItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    AddToCollection(fluidEditorEquilibriumMethodViewModels, e);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    RemoveFromCollection(fluidEditorEquilibriumMethodViewModels, e);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    ResetCollection(fluidEditorEquilibriumMethodViewModels);
                    break;
            }
            OnPropertyChanged("EquilibriumMethodVisibility");
        }

        private void PropertyMethodItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    AddToCollection(fluidEditorPropertyMethodViewModels, e);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    RemoveFromCollection(fluidEditorPropertyMethodViewModels, e);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    ResetCollection(fluidEditorPropertyMethodViewModels);
                    break;
            }
            OnPropertyChanged("PropertyMethodVisibility");
        }

        private void TransportItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    AddToCollection(fluidEditorTransportViewModels, e);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    RemoveFromCollection(fluidEditorTransportViewModels, e);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    ResetCollection(fluidEditorTransportViewModels);
                    break;
            }
            OnPropertyChanged("TransportVisibility");
        }

        /// <summary>
        /// Adds a row only when no existing row already wraps the same display item. This keeps an
        /// item that was already wrapped during FillFluidItems from appearing twice.
        /// </summary>
        private void AddToCollection(ObservableCollection<FluidEditorDisplayItemViewModel> fluidEditorViewModels, NotifyCollectionChangedEventArgs e)
        {
            foreach (IFluidDisplayItem item in e.NewItems)
            {
                FluidEditorDisplayItemViewModel returnedModel = fluidEditorViewModels.FirstOrDefault(m => m.FluidDisplayItem == item);
                if (returnedModel == null)
                {
                    fluidEditorViewModels.Add(new FluidEditorDisplayItemViewModel(item, ClientDataModel));

                }
            }
        }

        /// <summary>
        /// Unregisters the row's handlers before dropping it, so a removed row stops reacting to
        /// its display item. Items that have no row are skipped.
        /// </summary>
        private static void RemoveFromCollection(ObservableCollection<FluidEditorDisplayItemViewModel> fluidEditorViewModels, NotifyCollectionChangedEventArgs e)
        {

            foreach (IFluidDisplayItem item in e.OldItems)
            {
                FluidEditorDisplayItemViewModel returnedModel = fluidEditorViewModels.FirstOrDefault(m => m.FluidDisplayItem == item);
                if (returnedModel != null)
                {
                    returnedModel.UnregisterEventHandlers();
                    fluidEditorViewModels.Remove(returnedModel);
                }
            }
        }

        /// <summary>
        /// Unhooks every row first, then clears the collection in one step. A Reset event carries
        /// no OldItems, so the rows cannot be matched one by one.
        /// </summary>
        private static void ResetCollection(ObservableCollection<FluidEditorDisplayItemViewModel> fluidEditorViewModels)
        {
            foreach (FluidEditorDisplayItemViewModel viewModel in fluidEditorViewModels)
            {
                viewModel.UnregisterEventHandlers();
            }
            fluidEditorViewModels.Clear();
        }
        #endregion

        #region Commands

        /// <summary>
        /// Sealed, and it does not call the base version. The base commands come only from
        /// SetIconEditor.
        /// </summary>
        public sealed override void InitializeCommands()
        {
            RenameModelTypeCommand = new DelegateCommand(RenameFluidType);
            UpdateFluidTypeDescriptionCommand = new DelegateCommand(UpdateFluidTypeDescription);
            UpdateFluidClassCommand = new DelegateCommand(UpdateFluidClass);
        }

        /// <summary>
        /// These four get-only collections are never assigned in this class, so they read as null
        /// here.
        /// </summary>
        public override ObservableCollection<EditorBaseParameterViewModel> ModelEditorParameters { get; }

        public override ObservableCollection<EditorBaseConditionViewModel> ModelEditorConditions { get; }

        public override ObservableCollection<EditorBaseVariableViewModel> ModelEditorVarModels { get; }
        public override ObservableCollection<EditorBaseCustomMessageViewModel> ModelEditorCustomMessages { get; }

        #endregion

        #region Public Members
        /// <summary>
        /// Returns null instead of throwing when the row is out of range. For example, with 3
        /// components, row 3 or row -1 gives null and row 2 gives the last one.
        /// </summary>
        public FluidEditorComponentViewModel GetComponentViewModel(int row) => (row >= 0 && row < FluidEditorComponents.Count) ? FluidEditorComponents[row] : null;

        public IFluidType FluidType { get; }
        public EditorExpansionState ExpansionState { get; }

        

        public bool CanEditModelLibrary => FluidType.CanEditModelLibrary;

        private string name;
        /// <summary>
        /// Raises Name on every set, even when the value is unchanged;
        /// DataAccessErrorMessageReceived relies on it to refresh the bound name.
        /// </summary>
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }
        /// <summary>
        /// Written without change notification, so the UI is not told when UpdateDescription
        /// changes it.
        /// </summary>
        public string TypeDescription { get; set; }

        /// <summary>
        /// Builds a new list on every read from the cached choice string.
        /// </summary>
        public List<string> ThermoTypeChoices => GetThermoTypeChoices();

        private string fluidType;
        private string thermoTypeChoices;

        private string fluidClass;
        /// <summary>
        /// Only a real change switches the component bank and routes the new class through a
        /// unit-of-work change request. Setting the same value does neither.
        /// </summary>
        public string FluidClass
        {
            get { return fluidClass; }

            set
            {
                if (SetProperty(ref fluidClass, value, "FluidClass"))
                {
                    ComponentSectionViewModel.SetAddOnOrDefaultBank(value);
                    UowUtilities.RequestChangeViaUnitOfWork(FluidType, "FluidClass", value);
                }
            }
        }

        /// <summary>
        /// Each visibility flag is true only while its row collection is non-empty. The collection
        /// handlers re-raise it after every change.
        /// </summary>
        public bool ParameterVisibility => fluidEditorParameterViewModels.Count > 0;

        public bool StartingValueVisibility => fluidEditorStartingValueViewModels.Count > 0;

        public bool MethodVisibility => fluidEditorMethodViewModels.Count > 0;

        public bool EquilibriumMethodVisibility => fluidEditorEquilibriumMethodViewModels.Count > 0;

        public bool PropertyMethodVisibility => fluidEditorPropertyMethodViewModels.Count > 0;

        /// <summary>
        /// Transport rows are shown when there are any and the fluid class is compositional.
        /// </summary>
        public bool TransportVisibility => (fluidEditorTransportViewModels.Count > 0) && (string.Equals(FluidClass, Compositional, StringComparison.OrdinalIgnoreCase));

        private bool isComponentDataExpanded;

        /// <summary>
        /// Shows the plot only when the data is visible and the section is expanded. It closes the
        /// plot whenever the data is hidden. Visible but collapsed does nothing here, because
        /// IsComponentDataExpanded closes the plot on collapse.
        /// </summary>
        private void ShowOrCloseTemperatureDependentPlot()
        {
            if (PureComponentDataVisibility && IsComponentDataExpanded)
            {
                PureComponentDataSection?.ShowPlot();
            }
                  
            if (!PureComponentDataVisibility)
            {
                PureComponentDataSection?.ClosePlot();
            }         
        }

        /// <summary>
        /// All three must hold: the component section is visible, it has at least one component,
        /// and the fluid class is compositional, ignoring case.
        /// </summary>
        public bool PureComponentDataVisibility => ComponentSectionViewModel.ComponentVisibility &&
                                                   ComponentSectionViewModel.ComponentCount > 0 &&
                                                   (string.Equals(FluidClass, Compositional, StringComparison.OrdinalIgnoreCase));

        public bool ModelsVisibility => fluidEditorModelViewModels.Count > 0;

        /// <summary>
        /// Writes straight through to the fluid type. The fluid type's own HideLibraryObject event
        /// later raises this property again through HandleFluidTypePropertyChange.
        /// </summary>
        public bool ModelHideChecked
        {
            get
            {
                return FluidType.HideLibraryObject;
            }
            set
            {
                FluidType.HideLibraryObject = value;
                OnPropertyChanged("ModelHideChecked");
            }
        }

        /// <summary>
        /// Derived from the full primary-key name cached in fluidType, which a PrimaryKey change
        /// refreshes.
        /// </summary>
        public string LibraryName
        {
            get
            {
                return ExtractInformation.ExtractFields(fluidType, ExtractInformation.Field.Name);
            }
        }
        public string UniqueIdForName { get; }
        /// <summary>
        /// Only a real change notifies. Collapsing closes the plot, while expanding does not reopen
        /// it; ShowOrCloseTemperatureDependentPlot handles showing.
        /// </summary>
        public bool IsComponentDataExpanded
        {
            get
            {
                return isComponentDataExpanded;
            }
            set
            {
                if (isComponentDataExpanded != value)
                {
                    isComponentDataExpanded = value;
                    OnPropertyChanged("IsComponentDataExpanded");
                    if (!isComponentDataExpanded)
                    {
                        PureComponentDataSection.ClosePlot();
                    }
                }
            }
        }

        #endregion

        #region Commands

        public ICommand RenameModelTypeCommand { get; set; }
        public ICommand UpdateFluidTypeDescriptionCommand { get; set; }
        public ICommand UpdateFluidClassCommand { get; set; }

        /// <summary>
        /// A non-string parameter becomes null and is left to NameCanBeChanged to reject. The error
        /// handler is attached before the rename is sent, so a server error for this rename can
        /// revert the name.
        /// </summary>
        private void RenameFluidType(object parameter)
        {
            string newName = parameter as string;
            if (FluidType != null && NameCanBeChanged(newName, FluidType.Name))
            {
                ClientDataModel.ClientDataAccess.ErrorMessageReceived += DataAccessErrorMessageReceived;
                SimObjectRename(newName, FluidType, "Rename");
            }
        }

        private void UpdateFluidTypeDescription(object parameter)
        {
            string newDescription = parameter as string;
            UpdateDescription(newDescription);
        }

        /// <summary>
        /// The comparison ignores case, so changing only the letter case, such as "Water" to
        /// "water", is never sent to the server.
        /// </summary>
        private void UpdateDescription(string newDescription)
        {
            if (!string.Equals(FluidType.Description, newDescription, StringComparison.OrdinalIgnoreCase))
            {
                TypeDescription = newDescription;
                FluidType.UpdateValueOnServer("Description", newDescription);
            }
        }

        private void UpdateFluidClass(object parameter)
        {
            string newClass = parameter as string;
            if (newClass != null)
            {
                UpdateFluid(newClass);
            }
        }

        /// <summary>
        /// Does nothing while the cached class is null. It writes the backing field directly, so
        /// unlike the FluidClass setter it raises no notification, switches no bank and uses a
        /// direct server update, not a unit of work.
        /// </summary>
        private void UpdateFluid(string newClass)
        {
            if (fluidClass != null)
            {
                if (!string.Equals(FluidType.FluidClass, newClass, StringComparison.OrdinalIgnoreCase))
                {
                    fluidClass = newClass;
                    FluidType.UpdateValueOnServer("FluidClass", newClass);
                }
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Forwards every fluid-type property change to this view model's listeners, possibly under
        /// a name that HandleFluidTypePropertyChange substitutes.
        /// </summary>
        private void FluidTypePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var extractServerPropertyName = sender as ISimObject;
            e = HandleFluidTypePropertyChange(e, extractServerPropertyName);
            OnPropertyChanged(e);
        }

        private PropertyChangedEventArgs HandleFluidTypePropertyChange(PropertyChangedEventArgs e, ISimObject simObject)
        {
            // Before construction finishes or after cleanup the component list can be null. The
            // change is then only logged and forwarded unchanged.
            if (ComponentSectionViewModel.Components == null)
            {
                LogUtilities.LogWarning("property changed while the view model is either not fully instantiated or cleaned");
                return e;
            }
            switch (e.PropertyName)
            {
                case "Name":
                    if (simObject != null)
                    {
                        this.Name = simObject.Name;
                    }
                    break;
                // Renames the event to the sender's name plus "Value". For example, a sender named
                // "Density" is forwarded as "DensityValue".
                case "Value":
                    if (simObject != null)
                    {
                        e = new PropertyChangedEventArgs(simObject.Name + e.PropertyName);
                    }
                    break;
                // Raises ModelHideChecked as well; the original HideLibraryObject event is still
                // forwarded by the caller.
                case "HideLibraryObject":
                    OnPropertyChanged("ModelHideChecked");
                    break;
                // Refreshes the cached full key name, then forwards the change as LibraryName, the
                // property derived from it.
                case "PrimaryKey":
                    fluidType = simObject.PrimaryKeyInfo.FullName;
                    e = new PropertyChangedEventArgs("LibraryName");
                    break;
            }
            return e;
        }

        /// <summary>
        /// One-shot: it unsubscribes on the first message, whatever its key. When the key belongs
        /// to a pending rename and the message is not blank, Error is set while Name is restored
        /// and re-raised, so a binding that re-reads this["Name"] sees the message. Error is then
        /// cleared and the pending entry removed.
        /// </summary>
        private void DataAccessErrorMessageReceived(string key, string message)
        {
            ClientDataModel.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;
            if (RenamedSimObjects.ContainsKey(key) && !string.IsNullOrWhiteSpace(message))
            {
                this.Error = message;
                Name = RenamedSimObjects[key];
                OnPropertyChanged("Name");
                this.Error = null;
                RenamedSimObjects.Remove(key);
            }
        }

        /// <summary>
        /// The empty first entry lets the dropdown show no selection. Only the whole string is
        /// trimmed, not each part: " A, B " gives "", "A" and " B".
        /// </summary>
        private List<string> GetThermoTypeChoices()
        {
            var dropdownList = new List<string> { string.Empty };
            if (!string.IsNullOrEmpty(thermoTypeChoices))
            {
                dropdownList.AddRange(thermoTypeChoices.Trim().Split(',').ToList());
            }
            return dropdownList;
        }
        #endregion

        #region SubViewModels

        private bool componentsSequenceSortEnable;
        /// <summary>
        /// Raises its change on every set, even when the value is unchanged.
        /// </summary>
        public bool ComponentsSequenceSortEnable
        {
            get { return componentsSequenceSortEnable; }
            set
            {
                componentsSequenceSortEnable = value;
                OnPropertyChanged("ComponentsSequenceSortEnable");
            }
        }

        public MethodDataSectionViewModel MethodDataSection { get; }
        public PureComponentDataSectionViewModel PureComponentDataSection { get; }
        public ComponentSectionViewModel ComponentSectionViewModel { get; }
        public BlendSectionViewModel BlendSectionViewModel { get; }
        #endregion
    }
  }
