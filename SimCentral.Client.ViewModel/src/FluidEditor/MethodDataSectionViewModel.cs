/*
 * Keeps a set of method-data tabs in step with one fluid type, its components and its display
 * items. Each change this model listens to records a refresh kind in the state GridRefreshHelper
 * returns for the fluid type, clears the fluid type's method data and requests
 * MethodDataSectionMethods through the unit of work. Fluid-type property changes are routed by the
 * static mapping tables to the members marked DependsOn: RequestDataFromServer asks for method and
 * BIP json, the Initialize methods load it, and SetupMethodDataSection adds, removes and orders
 * tabs before RefreshMethodDataSections applies the recorded refresh kind and resets it to None.
 * Fields remembering the renamed, HSolute-changed or Henry-activity-changed component, and the
 * removed components, are filled by event handlers and consumed by that refresh. Every handler
 * attached in the constructor is detached in CleanUp.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.Factory;
using SimCentral.Client.ViewModel.FluidEditor.Interfaces;
using Ixvoto.Utilities;
using static Ixvoto.Utilities.Constants;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.ThermoData;
using static Ixvoto.Utilities.Utilities.Extensions;
using Ixvoto.Utilities.ViewModel;

namespace SimCentral.Client.ViewModel.FluidEditor
{
    public class MethodDataSectionViewModel : IxvotoViewModelBase
    {
        /// <summary>
        /// Built once per class in the static constructor and shared by all instances;
        /// FluidTypePropertyChanged passes it to MappedPropertyChanged so derived properties are
        /// raised.
        /// </summary>
        private static readonly Dictionary<string, List<string>> PropertiesMapping;
        /// <summary>
        /// Shared like PropertiesMapping; passed to MappedMethodInvoke so the DependsOn methods run
        /// when the fluid-type property they name changes.
        /// </summary>
        private static readonly Dictionary<string, List<MethodInfo>> MethodsMapping;
        /// <summary>
        /// Last collection action seen on FluidComponents, handed to each tab view model when grids
        /// are refreshed after an add or remove; it holds the action of the latest event, not the
        /// one being refreshed if several arrive first.
        /// </summary>
        private NotifyCollectionChangedAction fluidComponentsOperation;
        /// <summary>
        /// Components removed since the last refresh; filled in the Remove branch and drained then
        /// cleared by the FluidComponentRemoved case of RefreshMethodDataSections.
        /// </summary>
        private readonly IList<IFluidComponent> removedFluidComponents = new List<IFluidComponent>();
        /// <summary>
        /// Set when a display item that reshapes the method list changes; makes the next
        /// SetupMethodDataSection call ArrangeTabOrder, which resets it.
        /// </summary>
        private bool isSystemValueChanged;
        /// <summary>
        /// Value passed to SetHenryFormulaAsPSat on the Henry tab; set by the FullRefresh case and
        /// by a HenryCorrection numeric change.
        /// </summary>
        private bool isHenryFormulaUpdateRequired;

        /// <summary>
        /// Turns a method name and its tab view model into the tab view added to
        /// MethodDataTabItems.
        /// </summary>
        protected readonly ILibraryViewFactory LibraryViewFactory;

        /// <summary>
        /// Remembered from the Name change event until the FluidComponentRenamed refresh, which
        /// asserts it is set and then nulls it.
        /// </summary>
        private IFluidComponent renamedFluidComponent;
        /// <summary>
        /// Remembered from a HenrysSolute or Solid change; its Name is read by RefreshBipGrid in
        /// the HSoluteChanged case before the refresh nulls it.
        /// </summary>
        private IFluidComponent hSoluteChangedFluidComponent;
        /// <summary>
        /// Remembered from a HenrysActivity change for the HenryActivityChanged refresh, which
        /// nulls it afterwards.
        /// </summary>
        private IFluidComponent henryActivityChangedFluidComponent;

        static MethodDataSectionViewModel()
        {
            PropertiesMapping = NotificationObjectMapper.GetPropertiesMapping<MethodDataSectionViewModel>();
            MethodsMapping = NotificationObjectMapper.GetMethodsMapping<MethodDataSectionViewModel>();
        }

        /// <summary>
        /// Collection of method data tab views shown in this section
        /// </summary>
        public ObservableCollection<IMethodDataTabView> MethodDataTabItems { get; } = new ObservableCollection<IMethodDataTabView>();

        /// <summary>
        /// Initializes instance of <see cref="MethodDataSectionViewModel"/>.
        /// </summary>
        /// <param name="fluidType">FluidType with methodDataSectionMethods set</param>
        public MethodDataSectionViewModel(IFluidType fluidType, ILibraryViewFactory libraryViewFactory)
        {
            // Both arguments are checked before any handler is attached, so a failed construction
            // leaves no subscriptions behind.
            fluidType.ThrowIfNullArgument(nameof(fluidType));
            libraryViewFactory.ThrowIfNullArgument(nameof(libraryViewFactory));
            
            FluidType = fluidType;
            LibraryViewFactory = libraryViewFactory;
            
            // These four subscriptions are undone in CleanUp in the same groups; a component added
            // later is subscribed in the Add branch of FluidComponentsOnCollectionChanged instead.
            FluidType.PropertyChanged += FluidTypePropertyChanged;
            FluidType.FluidComponents.CollectionChanged += FluidComponentsOnCollectionChanged;
            SubscribeForFluidComponentsPropertyChange();
            SubscribeForFluidDisplayItemsPropertyChange();

            // Starts the chain: the method names are requested with no refresh kind recorded, so
            // the first SetupMethodDataSection turns None into FullRefresh if method data is
            // present.
            UowUtilities.RequestChangeViaUnitOfWork(FluidType, GenericPropertyNames.MethodDataSectionMethods, string.Empty);
        }

        /// <summary>
        /// Gets the <see cref="IFluidType"/>
        /// </summary>
        public IFluidType FluidType { get; }

        #region Derived Properties

        /// <summary>
        /// Indicates whether the MethodDataSection should be shown to the user. 
        /// i.e: When @MethodDataVisibility is true we will send request to server.
        /// </summary>
        [DependsOn(GenericPropertyNames.MethodDataVisibility, GenericPropertyNames.MethodDataSectionMethods, GenericPropertyNames.Count, FluidTypePropertyNames.ComponentVisibility)]
        public bool MethodDataVisibility => FluidType.MethodDataVisibility && !string.IsNullOrEmpty(FluidType.MethodDataSectionMethods) && FluidType.FluidComponents.Any() && FluidType.ComponentVisibility;

        #endregion

        #region Dependency Methods

        /// <summary>
        /// This method takes care of reordering the MethodDataSection Grids
        /// when the component Order is shifted using ">>" or "<<" arrow.
        /// </summary>
        [DependsOn(FluidTypePropertyNames.Reorder)]
        public void ReorderMethodDataSectionGrids()
        {
            // Records FluidComponentOrderChanged so the refresh calls
            // RefreshBipGridOnFluidComponentsReorder for the current method only.
            SendRequestToServerForMethodDataSectionMethods(GridRefresh.FluidComponentOrderChanged);
        }

        /// <summary>
        /// Do all the cleanup here
        /// </summary>
        public override void CleanUp()
        {
            // Tab view models are cleaned and the tabs cleared before the handlers are detached;
            // the fluid type's method data is cleared last, just before the base cleanup.
            ClearMethodDataSection();

            FluidType.PropertyChanged -= FluidTypePropertyChanged;
            FluidType.FluidComponents.CollectionChanged -= FluidComponentsOnCollectionChanged;
            UnsubscribeForFluidComponentsPropertyChange();
            UnsubscribeForFluidDisplayItemsPropertyChange();

            FluidType.ClearMethodData();
            base.CleanUp();
        }
        
        /// <summary>
        /// Sends a request to server for method data json
        /// </summary>
        [DependsOn(GenericPropertyNames.MethodDataSectionMethods)]
        public void RequestDataFromServer()
        {
            // Nothing is requested while the section is hidden, but DeleteInvalidTabs still runs
            // so tabs for methods no longer listed are removed.
            if (MethodDataVisibility)
            {
                // The name comes from GetCurrentMethodName and may be empty when no methods are
                // listed and no active tab name is stored; the tab view model is null when no tab
                // header matches it exactly.
                string methodName = GetMethodDataTabViewModelForCurrentMethod(out IMethodDataTabViewModel methodDataTabViewModel);
                RequestFluidMethodDataForEmptyGrid(methodName);

                // For eNRTL with a property selected in its tab, the BIP request also carries that
                // property as CorrelationNumber; any other method gets a plain BIP request.
                if (methodName == "eNRTL" && methodDataTabViewModel?.SelectedProperty != null)
                {
                    UowUtilities.RequestChangeViaUnitOfWorkBothIntsAndStrings(FluidType, FluidTypePropertyNames.FluidTypeBipDataJson, methodName, FluidTypePropertyNames.CorrelationNumber, methodDataTabViewModel.SelectedProperty.Property);
                }
                else
                {
                    RequestFluidBipDataForEmptyGrid(methodName);
                }
            }
            DeleteInvalidTabs();
        }

        /// <summary>
        /// Sends Request to server during thermotype change to get MethodDataSectionMethods
        /// </summary>
        [DependsOn(FluidTypePropertyNames.FluidClass)]
        public void RequestMethodDataMethodsOnThermoTypeChange()
        {
            // No refresh kind is recorded here; SetupMethodDataSection then promotes None to
            // FullRefresh when method data is present.
            SendRequestToServerForMethodDataSectionMethods(GridRefresh.None);
        }

        /// <summary>
        /// Sends Request to server during Override of FluidComponent physical property
        /// </summary>
        [DependsOn(FluidTypePropertyNames.OverriddenData)]
        public void RequestDataFromServerOnOverride()
        {
            if (MethodDataVisibility)
            {
                // The refresh kind is recorded before the method data is cleared and re-requested,
                // so the refresh that follows handles the override rather than a full refresh.
                GridRefreshHelper.GetMethodDataState(FluidType).IsRefreshGrid = GridRefresh.FluidComponentOverridden;
                FluidType.ClearMethodData();
                UowUtilities.RequestChangeViaUnitOfWork(FluidType, GenericPropertyNames.MethodDataSectionMethods, string.Empty);
            }
        }

        /// <summary>
        /// Initializes fluid type method data of this viewmodel's fluidtype
        /// </summary>
        [DependsOn(FluidTypePropertyNames.FluidTypeMethodDataJson)]
        public void InitializeFromFluidTypeMethodDataJson()
        {
            FluidType.SetupFluidTypeMethodData();
        }

        /// <summary>
        /// Gets the active methodname based on active tab
        /// </summary>
        /// <returns>Method name</returns>
        internal string GetCurrentMethodName()
        {
            // Stored name of the active tab, used when the method list has more than one name and
            // no alpha-method tab decides otherwise.
            string selectedMethodTab = GridRefreshHelper.GetMethodDataState(FluidType).ActiveTabHeaderName;
            if (!string.IsNullOrEmpty(FluidType.MethodDataSectionMethods))
            {
                string[] methodList = FluidType.MethodDataSectionMethods.Split(',');

                // Example with methods "A,B": with tabs A and B where B is selected and B is an
                // alpha-parameter method, the result is "B"; with no tab selected it is "A"; with
                // no alpha tab it is "A" if no active name is stored, otherwise the stored name.
                if (MethodDataTabItems.Count > 1 && MethodDataTabItems.Any(a => a.Header.ToString().Equals(methodList[0], StringComparison.OrdinalIgnoreCase)))
                {
                    if (MethodDataTabItems.Any(a => AlphaParameterMethods.MethodList.Contains(a.Header.ToString(), StringComparer.OrdinalIgnoreCase)))
                    {
                        string activeTabHeader = MethodDataTabItems.FirstOrDefault(a => a.IsSelected)?.Header.ToString();

                        if (!activeTabHeader.IsNullOrEmpty())
                        {
                            return activeTabHeader;
                        }
                        else
                        {
                            return methodList[0];
                        }
                    }
                }

                // A single-method list always wins over the stored active name; with no methods at
                // all the stored name is returned as it is, which may be empty.
                if(methodList.Length == 1 || string.IsNullOrEmpty(selectedMethodTab))
                    return methodList[0];
            }
            return selectedMethodTab;
        }

        /// <summary>
        /// Initializes oMethodDataSection using information in fluid type BIP json
        /// </summary>
        [DependsOn(FluidTypePropertyNames.FluidTypeBipDataJson)]
        public void InitializeFromFluidTypeBipDataJson()
        {
            FluidType.SetupFluidTypeBipData();
        }

        /// <summary>
        /// Initialize or update view for MethodDataSection
        /// </summary>
        [DependsOn(FluidTypePropertyNames.MethodData, GenericPropertyNames.Count)]
        public void SetupMethodDataSection()
        {
            // Tabs are added only for names without one, stale ones removed, and the order
            // restored only after a display-item change flagged it.
            if (MethodDataVisibility)
            {
                InitializeMethodDataViews();
                DeleteInvalidTabs();

                if (isSystemValueChanged)
                {
                    ArrangeTabOrder();
                }
            }
            // A data arrival with no recorded refresh kind is treated as a full refresh, so grids
            // are rebuilt even when the change came from
            // RequestMethodDataMethodsOnThermoTypeChange or the constructor.
            if (FluidType.MethodData && GridRefreshHelper.GetMethodDataState(FluidType).IsRefreshGrid == GridRefresh.None)
            {
                GridRefreshHelper.GetMethodDataState(FluidType).IsRefreshGrid = GridRefresh.FullRefresh;
            }
            // Runs even when the section is hidden; RefreshMethodDataSections itself does nothing
            // unless FluidType.MethodData is true.
            RefreshMethodDataSections();
        }

        /// <summary>
        /// Sends Request to get fluid method data for empty grid.
        /// </summary>
        internal void RequestFluidMethodDataForEmptyGrid(string methodName)
        {
            UowUtilities.RequestChangeViaUnitOfWork(FluidType, FluidTypePropertyNames.FluidTypeMethodDataJson, methodName);
        }

        /// <summary>
        /// Sends Request to get Bip data for
        /// particular method name selected by
        /// user.
        /// </summary>
        /// <param name="methodName">method name</param>
        internal void RequestFluidBipDataForEmptyGrid(string methodName)
        {
            UowUtilities.RequestChangeViaUnitOfWork(FluidType, FluidTypePropertyNames.FluidTypeBipDataJson, methodName);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Subscribe FluidComponents PropertyChange event
        /// </summary>
        private void SubscribeForFluidComponentsPropertyChange()
        {
            // Only the components present at construction are subscribed here.
            foreach (IFluidComponent fluidComponent in FluidType.FluidComponents)
            {
                fluidComponent.PropertyChanged += FluidComponentPropertyChanged;
            }
        }

        /// <summary>
        /// Unsubscribe FluidComponents PropertyChange event
        /// </summary>
        private void UnsubscribeForFluidComponentsPropertyChange()
        {
            foreach (IFluidComponent fluidComponent in FluidType.FluidComponents)
            {
                fluidComponent.PropertyChanged -= FluidComponentPropertyChanged;
            }
        }

        /// <summary>
        /// Event called on the change of property of FluidComponent
        /// </summary>
        /// <param name="sender">object whose property chaged</param>
        /// <param name="e">event details</param>
        private void FluidComponentPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The sender is remembered on every rename, but a request goes out only when the
            // component reports IsServerUpdate.
            if (e.PropertyName.Equals(FluidComponentPropertyNames.Name, StringComparison.Ordinal))
            {
                renamedFluidComponent = (IFluidComponent) sender;
                if (renamedFluidComponent.IsServerUpdate)
                {
                    SendRequestToServerForMethodDataSectionMethods(GridRefresh.FluidComponentRenamed);
                }
            }
            // A change to any of these three petroleum properties rebuilds every grid and, when
            // the current tab is an alpha-parameter method, also requests its BIP data.
            if (e.PropertyName.Equals(FluidComponentPropertyNames.PetroSG, StringComparison.Ordinal) ||
                e.PropertyName.Equals(FluidComponentPropertyNames.PetroMW, StringComparison.Ordinal) ||
                e.PropertyName.Equals(FluidComponentPropertyNames.PetroNBP, StringComparison.Ordinal))
            {
                SendRequestToServerForMethodDataSectionMethods(GridRefresh.FullRefresh);
                SendRequestToServerForAlphaMethodDataSectionMethods();
            }
            // Charged components are remembered but skipped, so no refresh is requested for them.
            if (e.PropertyName.Equals(FluidComponentPropertyNames.HenrysSolute, StringComparison.Ordinal) ||
                e.PropertyName.Equals(FluidComponentPropertyNames.Solid, StringComparison.Ordinal))
            {
                hSoluteChangedFluidComponent = (IFluidComponent) sender;
                if(! hSoluteChangedFluidComponent.Charge.HasValue)
                {
                    SendRequestToServerForMethodDataSectionMethods(GridRefresh.HSoluteChanged);
                }
            }

            // Same charge rule as above, with its own refresh kind so the Henry tab is left out of
            // the BIP refresh.
            if (e.PropertyName.Equals(FluidComponentPropertyNames.HenrysActivity, StringComparison.Ordinal))
            {
                henryActivityChangedFluidComponent = (IFluidComponent)sender;
                if (!henryActivityChangedFluidComponent.Charge.HasValue)
                {
                    SendRequestToServerForMethodDataSectionMethods(GridRefresh.HenryActivityChanged);
                }
            }
        }
        
        /// <summary>
        /// Sends request to Server for getting list of methodName
        /// </summary>
        /// <param name="refreshType"></param>
        private void SendRequestToServerForMethodDataSectionMethods(GridRefresh refreshType)
        {
            // The refresh kind must be stored before the request, because the data that comes back
            // is applied according to it; the current method is resolved before the method list is
            // requested.
            GridRefreshHelper.GetMethodDataState(FluidType).IsRefreshGrid = refreshType;
            FluidType.ClearMethodData();
            string methodName = GetMethodDataTabViewModelForCurrentMethod(out IMethodDataTabViewModel methodDataTabViewModel);
            
            UowUtilities.RequestChangeViaUnitOfWork(FluidType, FluidTypePropertyNames.MethodDataSectionMethods, string.Empty);

            // Mirrors RequestDataFromServer: an eNRTL tab with a selected property also gets its
            // BIP data requested with that property as correlation number.
            if (methodName == "eNRTL" && methodDataTabViewModel?.SelectedProperty != null) 
            {
                UowUtilities.RequestChangeViaUnitOfWorkBothIntsAndStrings(FluidType, FluidTypePropertyNames.FluidTypeBipDataJson, methodName, FluidTypePropertyNames.CorrelationNumber, methodDataTabViewModel.SelectedProperty.Property);
            }
        }

        /// <summary>
        /// Sends Request for FluidType BipData if the current clicked tab is an Alphamethod.
        /// </summary>
        private void SendRequestToServerForAlphaMethodDataSectionMethods()
        {
            string methodName = GetMethodDataTabViewModelForCurrentMethod(out IMethodDataTabViewModel methodDataTabViewModel);
            // Only alpha-parameter methods, matched ignoring case, get this extra BIP request; an
            // empty current name requests nothing.
            if (!methodName.IsNullOrEmpty() && AlphaParameterMethods.MethodList.Contains(methodName, StringComparer.OrdinalIgnoreCase))
            {
                RequestFluidBipDataForEmptyGrid(methodName);
            }
        }

        /// <summary>
        /// Event called when Collection of FluidComponents changes
        /// </summary>
        /// <param name="sender">object whose property chaged</param>
        /// <param name="e">event details</param>
        private void FluidComponentsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Stored before the switch so later grid refreshes know whether components were added
            // or removed; actions other than Add and Remove are only stored.
            fluidComponentsOperation = e.Action;
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        // New components are subscribed so their later renames and property
                        // changes reach FluidComponentPropertyChanged.
                        foreach (var newItem in e.NewItems)
                        {
                            ((IFluidComponent) newItem).PropertyChanged += FluidComponentPropertyChanged;
                        }

                        FluidType.ClearMethodData();
                        GridRefreshHelper.GetMethodDataState(FluidType).IsRefreshGrid = GridRefresh.FluidComponentAdded;
                        UowUtilities.RequestChangeViaUnitOfWork(FluidType, GenericPropertyNames.MethodDataSectionMethods, string.Empty);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    {
                        foreach (IFluidComponent fluidComponent in e.OldItems)
                        {
                            fluidComponent.PropertyChanged -= FluidComponentPropertyChanged;
                            // Each removed component is detached and kept until the
                            // FluidComponentRemoved refresh tells every tab about it.
                            removedFluidComponents.Add(fluidComponent);
                        }

                        // Removing the last component cleans up and drops all tabs at once, since
                        // MethodDataVisibility becomes false and no refresh would rebuild them.
                        if (FluidType.FluidComponents.Count == 0)
                        {
                            ClearMethodDataSection();
                        }

                        FluidType.ClearMethodData();
                        GridRefreshHelper.GetMethodDataState(FluidType).IsRefreshGrid = GridRefresh.FluidComponentRemoved;
                        UowUtilities.RequestChangeViaUnitOfWork(FluidType, GenericPropertyNames.MethodDataSectionMethods, string.Empty);
                    }
                    break;
            }
        }

        /// <summary>
        /// Clears current MethodDataSection and if visibility
        /// is true creates new IMethodDataTabViewModel and IMethodTabView for each method name.
        /// </summary>
        private void RefreshMethodDataSections()
        {
            // Applies the one change recorded in the refresh state and then resets it to None;
            // when FluidType.MethodData is false the recorded kind is left in place for a later
            // call.
            if (FluidType.MethodData)
            {
                MethodDataSectionState methodDataSectionState = GridRefreshHelper.GetMethodDataState(FluidType);
                // Resolved once here for every case that works on the current tab only.
                string methodName = GetMethodDataTabViewModelForCurrentMethod(out IMethodDataTabViewModel methodDataTabViewModel);

                switch (methodDataSectionState.IsRefreshGrid)
                {
                    case GridRefresh.FluidComponentAdded:
                        // Takes the last component in the collection as the added one and
                        // refreshes it on every tab.
                        RefreshMethodDataSectionGridsOnFluidComponentCollectionChange(FluidType.FluidComponents.Last(), MethodDataTabItems);
                        break;
                    case GridRefresh.FluidComponentRemoved:
                        // Each removed component is applied to every tab in turn, then the list is
                        // emptied so none is applied twice.
                        foreach (var fluidComponent in removedFluidComponents)
                        {
                            RefreshMethodDataSectionGridsOnFluidComponentCollectionChange(fluidComponent, MethodDataTabItems);
                        }
                        removedFluidComponents.Clear();
                        break;
                    case GridRefresh.FluidComponentOverridden:
                        RefreshGrids(GridRefresh.FluidComponentOverridden, methodName, methodDataTabViewModel);
                        break;
                    case GridRefresh.FluidComponentRenamed:
                        AssertUtilities.IsNotNull(renamedFluidComponent, "for any renaming operation renamedFluidComponent should not be null");
                        RefreshGridsOnFluidComponentNameChange(MethodDataTabItems);
                        renamedFluidComponent = null;
                        break;
                    case GridRefresh.FullRefresh:
                        // Methods whose presence, together with an active HenryCorrection,
                        // requires the Henry formula to be updated.
                        List<string> methodRequiredForHenryUpdate = new List<string>{"eNRTL", "NRTL", "Wilson", "UNIQUAC"};

                        RefreshGrids(GridRefresh.FullRefresh, methodName, methodDataTabViewModel);
                        // Only when some method name contains "Henry" (case-sensitive substring)
                        // is the Henry formula re-evaluated.
                        if (FluidType.MethodDataSectionMethods.Contains("Henry", StringComparison.Ordinal))
                        {
                            List<string> currentMethodList = FluidType.MethodDataSectionMethods.Split(',').ToList();

                            // The HenryCorrection item may be missing, or the collection null, in
                            // which case the flag below comes out false.
                            IFluidDisplayItem fluidDisplayItem = FluidType.FluidEquilibriumMethodDisplayItems
                                ?.FirstOrDefault(a => string.Equals(a.Name, FluidDisplayItemPropertyNames.HenryCorrection, StringComparison.Ordinal));

                            // True when the System display item's text is exactly "Dortmund
                            // UNIFAC"; this alone can stand in for one of the listed methods.
                            bool systemValue = FluidType.FluidMethodDisplayItems.FirstOrDefault(a => string.Equals(a.Name, FluidDisplayItemPropertyNames.System, StringComparison.Ordinal))
                                .TextValue.Equals("Dortmund UNIFAC", StringComparison.Ordinal);

                            // Example: methods "Henry,NRTL" with HenryCorrection visible and
                            // numeric value 1 gives true; the same with only "Henry" listed and
                            // another System text gives false, as does a numeric value of 0 or a
                            // hidden item.
                            isHenryFormulaUpdateRequired = fluidDisplayItem != null && fluidDisplayItem.NumericValue.HasValue && (int)fluidDisplayItem.NumericValue.Value == 1 && fluidDisplayItem.Visibility == FluidDefinition.VisibilityType.Visible &&
                                                           (currentMethodList.Intersect(methodRequiredForHenryUpdate, StringComparer.OrdinalIgnoreCase).Any() || systemValue);

                            RefreshFormulaForHenryUpdates(MethodDataTabItems);
                        }
                        break;
                    case GridRefresh.HSoluteChanged:
                        AssertUtilities.IsNotNull(hSoluteChangedFluidComponent, "for any fluid component's HSolute change operation, hSoluteChangedFluidComponent should not be null");
                        RefreshGrids(GridRefresh.HSoluteChanged, methodName, methodDataTabViewModel);
                        hSoluteChangedFluidComponent = null;
                        break;
                    case GridRefresh.HenryActivityChanged:
                        AssertUtilities.IsNotNull(henryActivityChangedFluidComponent, "for any fluid component's Henry Activity change operation, henryActivityChangedFluidComponent should not be null");
                        RefreshGrids(GridRefresh.HenryActivityChanged, methodName, methodDataTabViewModel);
                        henryActivityChangedFluidComponent = null;
                        break;
                    case GridRefresh.FluidComponentOrderChanged :
                        RefreshGrids(GridRefresh.FluidComponentOrderChanged, methodName, methodDataTabViewModel);
                        break;
                    case GridRefresh.UseHenryLawChecked:
                        RefreshGrids(GridRefresh.UseHenryLawChecked, methodName, methodDataTabViewModel);
                        break;
                    case GridRefresh.UseHenryPressureChecked:
                        // Pressure-correction changes update only the Henry tab's formula; no grid
                        // data is refreshed.
                        RefreshFormulaForHenryUpdates(MethodDataTabItems);
                        break;
                }
                // Reset after every case, including kinds not handled above, so each recorded
                // change is applied at most once.
                methodDataSectionState.IsRefreshGrid = GridRefresh.None;
            }
        }

        /// <summary>
        /// Refreshes Grid on FluidComponent Collection Change.
        /// </summary>
        /// <param name="fluidComponent"></param>
        /// <param name="methodDataTabItems">collection of methodDataTabViews</param>
        internal void RefreshMethodDataSectionGridsOnFluidComponentCollectionChange(IFluidComponent fluidComponent, ObservableCollection<IMethodDataTabView> methodDataTabItems)
        {
            // Unlike RefreshGrids, every tab is updated, each using its own header as the method
            // name.
            fluidComponent.ThrowIfNullArgument(nameof(fluidComponent));
            methodDataTabItems.ThrowIfNullArgument(nameof(methodDataTabItems));

            if (methodDataTabItems.Any())
            {
                foreach (IMethodDataTabView methodDataTab in methodDataTabItems)
                {
                    IMethodDataTabViewModel methodDataTabViewModel = (IMethodDataTabViewModel)methodDataTab.DataContext;
                    string methodName = methodDataTab.Header.ToString();

                    RefreshOverviewGridOnFluidComponentCollectionChange(fluidComponent, methodDataTabViewModel, methodName);
                    RefreshBipGridOnFluidComponentCollectionChange(fluidComponent.Name, methodDataTabViewModel, methodName);
                }
            }
        }

        /// <summary>
        /// Refreshes overview grid on change in FluidComponents collection
        /// </summary>
        /// <param name="fluidComponent">Fluid Component added or removed</param>
        /// <param name="methodDataTabViewModel">Represents the MethodDataTabViewModel</param>
        /// <param name="methodName">Method name</param>
        private void RefreshOverviewGridOnFluidComponentCollectionChange(IFluidComponent fluidComponent, IMethodDataTabViewModel methodDataTabViewModel, string methodName)
        {
            // New overview data is loaded only when method data exists, components remain and this
            // method has an overview; the tab is told about the add or remove regardless.
            if (FluidType.FluidTypeMethodData is {} fluidTypeMethodData && FluidType.FluidComponents.Any() && fluidTypeMethodData.ComponentsOverviewData.TryGetValue(methodName, out BinaryInteractionOverview[,] value))
            {
                methodDataTabViewModel.UpdateOverviewGridData(value, FluidType.FluidComponents);
            }

            methodDataTabViewModel.RefreshOverviewGridOnFluidComponentCollectionChange(fluidComponentsOperation, fluidComponent);
        }

        /// <summary>
        /// Refreshes bip grid on change in FluidComponents collection
        /// </summary>
        /// <param name="fluidComponentName">Fluid Component name added or removed</param>
        /// <param name="methodDataTabViewModel">Represents the MethodDataTabViewModel</param>
        /// <param name="methodName">Method name</param>
        private void RefreshBipGridOnFluidComponentCollectionChange(string fluidComponentName, IMethodDataTabViewModel methodDataTabViewModel, string methodName)
        {
            // The BIP data is reloaded only when this method has binary parameter info; the tab is
            // then told of the operation and component name either way.
            if (FluidType.FluidTypeBipData.BinaryParameterInfoData.TryGetValue(methodName, out FluidTypeBinaryParameterInfo bipInfo))
            {
                methodDataTabViewModel.UpdateBipGridData(bipInfo.BipParameterHeaders, bipInfo.BipComponentsPairData);
            }

            methodDataTabViewModel.RefreshBipGridOnFluidComponentsCollectionChange(fluidComponentsOperation, fluidComponentName, methodName);
        }

        /// <summary>
        /// Gets the current method name and the view model of its tab
        /// </summary>
        /// <param name="methodDataTabViewModel">view model of the tab for the current method, or null</param>
        /// <returns>Method name</returns>
        private string GetMethodDataTabViewModelForCurrentMethod(out IMethodDataTabViewModel methodDataTabViewModel)
        {
            // The header match here is case-sensitive, while CanCreateMethodDataTabView ignores
            // case.
            string methodName = GetCurrentMethodName();

            // Null when the name is empty, there are no tabs, or no header equals the name.
            methodDataTabViewModel = !string.IsNullOrEmpty(methodName) && MethodDataTabItems.Count > 0
                ? (IMethodDataTabViewModel)MethodDataTabItems.FirstOrDefault(item => item.Header.ToString().Equals(methodName, StringComparison.Ordinal))?.DataContext
                : null;

            return methodName;
        }

        /// <summary>
        /// Represents the method to refresh both overview and bip grid on provided like
        /// 1. On change of OverRides en-mass(i.e. Overriding multiple fluid components together).
        /// 2. All the methods recreation of this tab. (except for renaming)
        /// </summary>
        /// <param name="refreshType">Specifies what change was done</param>
        /// <param name="methodName">Represents name of the active method</param>
        /// <param name="methodDataTabViewModel">Represents the MethodDataTabViewModel</param>
        internal void RefreshGrids(GridRefresh refreshType, string methodName, IMethodDataTabViewModel methodDataTabViewModel)
        {
            // Both arguments are required; the overview is skipped when no method data has
            // arrived, but the BIP grid is always handled.
            methodName.ThrowIfStringNullOrEmptyArgument(nameof(methodName));
            methodDataTabViewModel.ThrowIfNullArgument(nameof(methodDataTabViewModel));

            if (FluidType.FluidTypeMethodData != null)
            {
                RefreshOverviewGrid(methodName, methodDataTabViewModel);
            }

            RefreshBipGrid(methodName, methodDataTabViewModel, refreshType);
        }

        /// <summary>
        /// Method to refresh OverviewGrid
        /// </summary>
        /// <param name="methodName">Method name</param>
        /// <param name="methodDataTabViewModel">Represents the MethodDataTabViewModel</param>
        private void RefreshOverviewGrid(string methodName, IMethodDataTabViewModel methodDataTabViewModel)
        {
            // A method with no overview entry leaves the overview grid as it is.
            if (FluidType.FluidTypeMethodData.ComponentsOverviewData.TryGetValue(methodName, out BinaryInteractionOverview[,] value))
            {
                methodDataTabViewModel.UpdateOverviewGridData(value, FluidType.FluidComponents);
                methodDataTabViewModel.RefreshOverviewGridOnFluidComponentNameChange();
            }
        }

        /// <summary>
        /// Method to refresh BipGrid
        /// </summary>
        /// <param name="methodName">Method name</param>
        /// <param name="methodDataTabViewModel">Represents the MethodDataTabViewModel</param>
        /// <param name="refreshType">IsRefresh state</param>
        private void RefreshBipGrid(string methodName, IMethodDataTabViewModel methodDataTabViewModel, GridRefresh refreshType)
        {
           // With BIP info for the method the data is reloaded and then refreshed by kind; kinds
           // without a case below, such as FluidComponentAdded, only reload the data.
           if (FluidType.FluidTypeBipData.BinaryParameterInfoData.TryGetValue(methodName, out FluidTypeBinaryParameterInfo value))
            {
                methodDataTabViewModel.UpdateBipGridData(value.BipParameterHeaders, value.BipComponentsPairData);

                switch (refreshType)
                {
                    case GridRefresh.FullRefresh :
                        methodDataTabViewModel.RefreshBipGrid(methodName);
                        break;
                    case GridRefresh.FluidComponentOverridden :
                        // On override eNRTL is left untouched, alpha-parameter methods rebuild
                        // their whole BIP grid and other methods refresh only their component-pair
                        // grid.
                        if (!methodName.Equals("eNRTL", StringComparison.Ordinal))
                        {
                            if (AlphaParameterMethods.MethodList.Contains(methodName, StringComparer.OrdinalIgnoreCase))
                                methodDataTabViewModel.RefreshBipGrid(methodName);
                            else
                                methodDataTabViewModel.RefreshComponentPairBipGridOnFluidComponentOverrideChange(methodName);
                        }
                        break;
                    case GridRefresh.HSoluteChanged :
                        // Reads the remembered component, which the HSoluteChanged case of
                        // RefreshMethodDataSections clears only after this returns.
                        methodDataTabViewModel.RefreshBipGridOnHSoluteChange(methodName, hSoluteChangedFluidComponent.Name);
                        break;
                    case GridRefresh.HenryActivityChanged :
                        // The Henry tab is skipped on a Henry-activity change; other methods reuse
                        // the HSolute refresh with the changed component's name.
                        if (!string.Equals(methodName, "Henry", StringComparison.OrdinalIgnoreCase))
                        {
                            methodDataTabViewModel.RefreshBipGridOnHSoluteChange(methodName, henryActivityChangedFluidComponent.Name);
                        }
                        break;
                    case GridRefresh.FluidComponentOrderChanged :
                        methodDataTabViewModel.RefreshBipGridOnFluidComponentsReorder(methodName);
                        break;
                    case GridRefresh.UseHenryLawChecked:
                        methodDataTabViewModel.RefreshBipGridOnUseHenryLawCheck(methodName);
                        break;
                }
            }
           else
            {
                // Without BIP info for the method only the tab's property list is updated.
                methodDataTabViewModel.UpdatePropertyList();
            }
        }

        /// <summary>
        /// Refreshes grids on name change of FluidComponent
        /// </summary>
        /// <param name="methodDataTabItems">collection of MethodDataTabViewModel</param>
        internal void RefreshGridsOnFluidComponentNameChange(ObservableCollection<IMethodDataTabView> methodDataTabItems)
        {
            // Every tab is handled, each with its own header as method name;
            // RefreshMethodDataSections sets up renamedFluidComponent before calling this and
            // clears it after.
            methodDataTabItems.ThrowIfNullArgument(nameof(methodDataTabItems));

            if (methodDataTabItems.Any())
            {
                foreach (IMethodDataTabView methodDataTab in methodDataTabItems)
                {
                    IMethodDataTabViewModel methodDataTabViewModel = (IMethodDataTabViewModel)methodDataTab.DataContext;
                    string methodName = methodDataTab.Header.ToString();

                    if (FluidType.FluidTypeMethodData?.ComponentsOverviewData != null &&
                        FluidType.FluidTypeMethodData.ComponentsOverviewData.TryGetValue(methodName, out BinaryInteractionOverview[,] overviewGridInfo))
                    {
                        methodDataTabViewModel.UpdateOverviewGridData(overviewGridInfo, FluidType.FluidComponents);
                    }

                    if (FluidType.FluidTypeBipData.BinaryParameterInfoData.TryGetValue(methodName, out FluidTypeBinaryParameterInfo bipGridInfo))
                    {
                        methodDataTabViewModel.UpdateBipGridData(bipGridInfo.BipParameterHeaders, bipGridInfo.BipComponentsPairData);
                    }

                    methodDataTabViewModel.RefreshOverviewGridOnFluidComponentNameChange();
                    // Passes both the new name and ObjectId so the tab can locate the component's
                    // existing BIP rows.
                    methodDataTabViewModel.RefreshBipGridOnFluidComponentNameChange(renamedFluidComponent.Name, renamedFluidComponent.ObjectId, methodName);
                }
            }
        }

        /// <summary>
        /// Applies isHenryFormulaUpdateRequired to every tab whose header is "Henry", ignoring
        /// case; tabs with a null header are skipped.
        /// </summary>
        internal void RefreshFormulaForHenryUpdates(ObservableCollection<IMethodDataTabView> methodDataTabItems)
        {
            methodDataTabItems.ThrowIfNullArgument(nameof(methodDataTabItems));

            foreach (IMethodDataTabView henryMethodTab in methodDataTabItems)
            {
                if (henryMethodTab.Header != null && string.Equals(henryMethodTab.Header.ToString(), "Henry", StringComparison.OrdinalIgnoreCase))
                {
                    ((IMethodDataTabViewModel)henryMethodTab.DataContext).SetHenryFormulaAsPSat(isHenryFormulaUpdateRequired);
                }
            }
        }
    
        /// <summary>
        ///  Clean all tabs created and clears <see cref="MethodDataSectionViewModel.MethodDataTabItems"/>
        /// </summary>
        private void ClearMethodDataSection()
        {
            // View models are cleaned while the tabs can still be enumerated, then the collection
            // is emptied.
            CleanupMethodDataTabs();
            MethodDataTabItems.Clear();
        }

        /// <summary>
        /// Event called on change of property of FluidType
        /// </summary>
        /// <param name="sender">object whose property changes</param>
        /// <param name="e">event details</param>
        private void FluidTypePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Raises the derived properties first, then invokes the dependent methods for the same
            // property name.
            MappedPropertyChanged(PropertiesMapping, e);
            MappedMethodInvoke(MethodsMapping, e);
        }

        /// <summary>
        /// Creates MethodDataTabView from MethodDataTabViewModel
        /// </summary>
        private void InitializeMethodDataViews()
        {
            // Nothing is created until method data is present and a method list exists; new tabs
            // are appended at the end, so ArrangeTabOrder may be needed afterwards.
            if (FluidType.MethodData && !string.IsNullOrEmpty(FluidType.MethodDataSectionMethods))
            {
                // Where is evaluated lazily inside the loop, so each name is checked after earlier
                // tabs were added; a name listed twice gets only one tab.
                IEnumerable<string> methosList = FluidType.MethodDataSectionMethods.Split(',').Where(CanCreateMethodDataTabView);

                foreach (string methodName in methosList)
                {
                    MethodDataTabViewModel methodDataTabViewModel = InstantiateMethodDataTabViewModel(methodName);
                    IMethodDataTabView methodDataTab = LibraryViewFactory.CreateMethodDataTabView(methodName, methodDataTabViewModel);

                    MethodDataTabItems.Add(methodDataTab);
                }
            }
        }

        /// <summary>
        /// To arrange method tabs the order of Method Data Sections methods 
        /// </summary>
        internal void ArrangeTabOrder()
        {
            // Example: names "A,B,C" with tabs C,A,B; at index 0 tab A is moved up giving A,C,B,
            // at index 1 tab B is moved up giving A,B,C, and index 2 already matches.
            if (!string.IsNullOrEmpty(FluidType.MethodDataSectionMethods))
            {
                List<string> methodDataTabNames = FluidType.MethodDataSectionMethods.Split(',').ToList();

                var currentMethodIndex = 0;
                while (currentMethodIndex < methodDataTabNames.Count)
                {
                    IMethodDataTabView methodDataTabToBeMoved;
                    if (!MethodDataTabItems[currentMethodIndex].Header.Equals(methodDataTabNames[currentMethodIndex]))
                    {
                        // A name with no tab is left alone and the walk moves on to the next
                        // index.
                        methodDataTabToBeMoved = MethodDataTabItems.FirstOrDefault(item => item.Header.ToString().Equals(methodDataTabNames[currentMethodIndex], StringComparison.Ordinal));

                        if (methodDataTabToBeMoved != null)
                        {
                            int index = MethodDataTabItems.IndexOf(methodDataTabToBeMoved);
                            MethodDataTabItems.Move(index, currentMethodIndex);
                        }
                    }
                    currentMethodIndex++;
                }

                // The reorder flag is cleared only when a method list existed to arrange by.
                isSystemValueChanged = false;
            }
        }

        /// <summary>
        /// Create MethodDataTabViewModel object
        /// </summary>
        /// <param name="methodName">method name selected by use </param>
        /// <returns>Returns MethodDataTabViewModel</returns>
        private MethodDataTabViewModel InstantiateMethodDataTabViewModel(string methodName)
        {
            // When the method has no BIP entry, bipGridInfo stays null and the null-conditional
            // accesses below pass null headers and pair data.
            FluidType.FluidTypeBipData.BinaryParameterInfoData.TryGetValue(methodName, out FluidTypeBinaryParameterInfo bipGridInfo);

            var methodDataTabViewModel = new MethodDataTabViewModel(methodName, FluidType.FluidComponents)
            {
                FluidType = FluidType
            };

            if (FluidType.FluidTypeMethodData != null)
            {
                // A method missing from the overview data leaves the array null and it is passed
                // on as is.
                FluidType.FluidTypeMethodData.ComponentsOverviewData.TryGetValue(methodName, out BinaryInteractionOverview[,] overviewGridInfo);
                methodDataTabViewModel.UpdateOverviewGridData(overviewGridInfo, FluidType.FluidComponents);
            }

            methodDataTabViewModel.UpdateBipGridData(bipGridInfo?.BipParameterHeaders, bipGridInfo?.BipComponentsPairData);


            return methodDataTabViewModel;
        }

        /// <summary>
        /// Checks if a viewModel of that name already exists or not
        /// </summary>
        /// <param name="methodName">Method name</param>
        /// <returns>boolean value determining if a viewModel of that name already exists or not</returns>
        private bool CanCreateMethodDataTabView(string methodName)
        {
            // Ignores case, so a listed name differing from an existing header only in case gets
            // no second tab.
            return !MethodDataTabItems.Any(a => a.Header.ToString().Equals(methodName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Deletes invalid TabViews and ViewModels.
        /// </summary>
        internal void DeleteInvalidTabs()
        {
            // With no method list nothing is removed; otherwise tabs are kept only if their header
            // is listed, compared with the invariant culture ignoring case.
            if (!string.IsNullOrEmpty(FluidType.MethodDataSectionMethods))
            {
                var methodDataSectionExistingInFluid = FluidType.MethodDataSectionMethods.Split(',').ToHashSet(StringComparer.InvariantCultureIgnoreCase);
                
                // ToList takes a snapshot first, because removing from MethodDataTabItems while
                // enumerating it directly would throw.
                foreach (var tabToBeDeleted in MethodDataTabItems.Where(a=> !(methodDataSectionExistingInFluid.Contains(a.Header.ToString()))).ToList())
                {
                    MethodDataTabItems.Remove(tabToBeDeleted);
                    ((MethodDataTabViewModel) tabToBeDeleted.DataContext).CleanUp();
                }
            }
        }

        /// <summary>
        /// Cleanup method data tabs and its related view model
        /// </summary>
        private void CleanupMethodDataTabs()
        {
            // Only cleans the view models; ClearMethodDataSection empties the collection
            // afterwards.
            foreach (IMethodDataTabView methodDataTabItemView in MethodDataTabItems)
            {
                var methodDataTabItemViewModel = (MethodDataTabViewModel)methodDataTabItemView.DataContext;
                methodDataTabItemViewModel.CleanUp();
            }
        }

        /// <summary>
        /// Subscribe FluidDisplayItems PropertyChange event
        /// </summary>
        private void SubscribeForFluidDisplayItemsPropertyChange()
        {
            // Each of the three display-item collections may be null and is then skipped;
            // UnsubscribeForFluidDisplayItemsPropertyChange walks the same three.
            if (FluidType.FluidMethodDisplayItems != null)
            {
                foreach (IFluidDisplayItem fluidDisplayItem in FluidType.FluidMethodDisplayItems)
                {
                    fluidDisplayItem.PropertyChanged += FluidDisplayItemPropertyChanged;
                }
            }

            if (FluidType.FluidEquilibriumMethodDisplayItems != null)
            {
                foreach (IFluidDisplayItem fluidDisplayItem in FluidType.FluidEquilibriumMethodDisplayItems)
                {
                    fluidDisplayItem.PropertyChanged += FluidDisplayItemPropertyChanged;
                }
            }

            if (FluidType.FluidPropertyMethodDisplayItems != null)
            {
                foreach (IFluidDisplayItem fluidDisplayItem in FluidType.FluidPropertyMethodDisplayItems)
                {
                    fluidDisplayItem.PropertyChanged += FluidDisplayItemPropertyChanged;
                }
            }
        }

        /// <summary>
        /// Unsubscribe FluidDisplayItems PropertyChange event
        /// </summary>
        private void UnsubscribeForFluidDisplayItemsPropertyChange()
        {
            if (FluidType.FluidMethodDisplayItems != null)
            {
                foreach (IFluidDisplayItem fluidDisplayItem in FluidType.FluidMethodDisplayItems)
                {
                    fluidDisplayItem.PropertyChanged -= FluidDisplayItemPropertyChanged;
                }
            }

            if (FluidType.FluidEquilibriumMethodDisplayItems != null)
            {
                foreach (IFluidDisplayItem fluidDisplayItem in FluidType.FluidEquilibriumMethodDisplayItems)
                {
                    fluidDisplayItem.PropertyChanged -= FluidDisplayItemPropertyChanged;
                }
            }

            if (FluidType.FluidPropertyMethodDisplayItems != null)
            {
                foreach (IFluidDisplayItem fluidDisplayItem in FluidType.FluidPropertyMethodDisplayItems)
                {
                    fluidDisplayItem.PropertyChanged -= FluidDisplayItemPropertyChanged;
                }
            }
        }

        /// <summary>
        /// Event called when change in FluidDisplayItem's property
        /// </summary>
        /// <param name="sender">object whose property changes</param>
        /// <param name="e">event details</param>
        private void FluidDisplayItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The checks below are independent, so one event can send several requests; in the
            // first check only the System label requires TextValue, while the search-order,
            // vapor-phase and interaction-bank items trigger on any property change.
            var fluidDisplayItem = (IFluidDisplayItem)sender;
            if ((e.PropertyName.Equals(FluidDisplayItemPropertyNames.TextValue, StringComparison.Ordinal) && fluidDisplayItem.Label.Equals(FluidDisplayItemPropertyNames.System, StringComparison.OrdinalIgnoreCase)) ||
                (fluidDisplayItem.Name.Equals(FluidDisplayItemPropertyNames.AzeoSearchOrder, StringComparison.OrdinalIgnoreCase) ||
                 fluidDisplayItem.Name.Equals(FluidDisplayItemPropertyNames.FillSearchOrder, StringComparison.OrdinalIgnoreCase) ||
                 fluidDisplayItem.Name.Equals(FluidDisplayItemPropertyNames.VaporPhaseMethod, StringComparison.OrdinalIgnoreCase) ||
                 fluidDisplayItem.Label.Equals("Unary, Binary, Ternary and Quaternary Interaction Banks", StringComparison.OrdinalIgnoreCase)))
            {
                // Clearing the active tab name makes GetCurrentMethodName fall back to the first
                // listed method, and the flag makes the next setup reorder the tabs.
                GridRefreshHelper.GetMethodDataState(FluidType).ActiveTabHeaderName = string.Empty;
                isSystemValueChanged = true;
                SendRequestToServerForMethodDataSectionMethods(GridRefresh.FullRefresh);
            }
            if (fluidDisplayItem.Name.Equals(FluidDisplayItemPropertyNames.Henrys, StringComparison.Ordinal) && e.PropertyName.Equals(FluidDisplayItemPropertyNames.NumericValue, StringComparison.Ordinal))
            {
                // Toggling Henry's law records UseHenryLawChecked, which refreshes the current
                // tab's BIP grid with RefreshBipGridOnUseHenryLawCheck.
                SendRequestToServerForMethodDataSectionMethods(GridRefresh.UseHenryLawChecked);
            }

            if (fluidDisplayItem.Name.Equals(FluidDisplayItemPropertyNames.HenryCorrection, StringComparison.Ordinal) && e.PropertyName.Equals(FluidDisplayItemPropertyNames.NumericValue, StringComparison.Ordinal))
            {
                SendRequestToServerForMethodDataSectionMethods(GridRefresh.UseHenryPressureChecked);
                // The flag is set after the request; a null numeric value compares unequal to 1
                // and gives false.
                isHenryFormulaUpdateRequired = fluidDisplayItem.NumericValue == 1;
            }

            if (fluidDisplayItem.Name.Equals(FluidDisplayItemPropertyNames.DortmundUnifacFill, StringComparison.Ordinal) ||
                fluidDisplayItem.Name.Equals(FluidDisplayItemPropertyNames.HenryActivityOnByDefault, StringComparison.Ordinal) ||
                fluidDisplayItem.Name.Equals(FluidDisplayItemPropertyNames.HenryActivityOffByDefault, StringComparison.Ordinal))
            {
                if (e.PropertyName.Equals(FluidDisplayItemPropertyNames.NumericValue, StringComparison.Ordinal))
                {
                    // The current method is captured before the refresh so the same tab stays
                    // active afterwards.
                    string methodName = GetCurrentMethodName();

                    // With no current method, the selected tab is used, or else the first tab;
                    // with no tabs the name stays null.
                    if (string.IsNullOrEmpty(methodName))
                    {
                        IMethodDataTabView methodDataTab = MethodDataTabItems.FirstOrDefault(a => a.IsSelected);
                        methodName = methodDataTab != null ? (string)methodDataTab.Header : (string)MethodDataTabItems.FirstOrDefault()?.Header;
                    }

                    // Stored as the active tab name, which GetCurrentMethodName returns when the
                    // list has several methods and no alpha tab decides.
                    GridRefreshHelper.GetMethodDataState(FluidType).ActiveTabHeaderName = methodName;
                    SendRequestToServerForMethodDataSectionMethods(GridRefresh.FullRefresh);
                }
            }

            // Labels with leading spaces are listed separately because matching is exact apart
            // from case; an Alpha Selection item refreshes only when its ComboOptions change.
            if (e.PropertyName.Equals(FluidDisplayItemPropertyNames.TextValue, StringComparison.Ordinal) && 
                (fluidDisplayItem.Label.Equals("Henry's Law Data Banks", StringComparison.OrdinalIgnoreCase) ||
                fluidDisplayItem.Label.Equals("Binary Interaction Banks", StringComparison.OrdinalIgnoreCase) ||
                fluidDisplayItem.Label.Equals("     Binary Interaction Banks", StringComparison.OrdinalIgnoreCase) ||
                fluidDisplayItem.Label.Equals("Alpha Data Banks", StringComparison.OrdinalIgnoreCase) ||
                fluidDisplayItem.Label.Equals("     Alpha Data Banks", StringComparison.OrdinalIgnoreCase) ||
                fluidDisplayItem.Label.Equals("Liquid Volume Quadratic Mixing Rule Bank", StringComparison.OrdinalIgnoreCase) ||
                fluidDisplayItem.Label.Equals("Liquid Viscosity Quadratic Mixing Rule Bank", StringComparison.OrdinalIgnoreCase) ||
                fluidDisplayItem.Label.Equals("PSRK Critical Property Override Data Bank", StringComparison.OrdinalIgnoreCase)) ||
                (e.PropertyName.Equals(EnumerateNotificationProperties.ComboOptions, StringComparison.Ordinal) &&
                (fluidDisplayItem.Label.Equals("Alpha Selection", StringComparison.OrdinalIgnoreCase) ||
                fluidDisplayItem.Label.Equals("     Alpha Selection", StringComparison.OrdinalIgnoreCase))))
            {
                SendRequestToServerForMethodDataSectionMethods(GridRefresh.FullRefresh);
            }
        }
        #endregion
    }
}
