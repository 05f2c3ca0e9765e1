/*
 * Keeps the pure-component data tabs of a fluid type in step with changes to its components,
 * method display items and tab selection. Each trigger records a GridRefresh kind in the
 * per-fluid-type state from GridRefreshHelper and then sends a data request, either a full one
 * through RequestPureComponentData or a reduced query through UowUtilities. When the fluid type
 * later reports the change mapped to SetupPureComponentDataSection,
 * RefreshPureComponentDataSection reads that kind, applies the matching update to the selected
 * tab's view model and resets the kind to None. Each tab view is built from the fluid type's
 * aggregated data and is cast to IPureComponentDataTabViewModel through its DataContext. CleanUp
 * detaches every handler attached in the constructor and cleans up the tabs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Ixvoto.Utilities;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.ViewModel;
using JetBrains.Annotations;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.ViewModel.Factory;

namespace SimCentral.Client.ViewModel.FluidEditor.PureComponentData
{
    public class PureComponentDataSectionViewModel : IxvotoViewModelBase
    {
        /// <summary>
        /// One tab view per distinct aggregated-data group. SelectedIndex indexes into this list.
        /// </summary>
        public ObservableCollection<IMethodDataTabView> ComponentDataTabItems { get; } =
            new ObservableCollection<IMethodDataTabView>();

        private readonly ILibraryViewFactory libraryViewFactory;
        private readonly IFluidType fluidType;
        /// <summary>
        /// Built once per type in the static constructor and consulted on every fluid type property
        /// change.
        /// </summary>
        private static readonly Dictionary<string, List<string>> PropertiesMapping;
        private static readonly Dictionary<string, List<MethodInfo>> MethodsMapping;

        /// <summary>
        /// Last collection-change action seen. It is only written and read inside
        /// FluidComponentsOnCollectionChanged.
        /// </summary>
        private NotifyCollectionChangedAction fluidComponentsOperation;
        /// <summary>
        /// Component whose Name last changed. The FluidComponentRenamed refresh consumes it and
        /// resets it to null.
        /// </summary>
        private IFluidComponent renamedFluidComponent;
        /// <summary>
        /// Set by SetIsServerCompRenamed. While true, a component Name change triggers
        /// RenameComponents at once. The FluidComponentRenamed refresh resets it to false.
        /// </summary>
        private bool isServerCompRenamed;

        /// <summary>
        /// Can hold a negative value. The SelectedIndex getter reads any negative value as 0.
        /// </summary>
        private int selectedIndex;

        static PureComponentDataSectionViewModel()
        {
            PropertiesMapping = NotificationObjectMapper.GetPropertiesMapping<PureComponentDataSectionViewModel>();
            MethodsMapping = NotificationObjectMapper.GetMethodsMapping<PureComponentDataSectionViewModel>();
        }

        public PureComponentDataSectionViewModel(IFluidType fluidType, ILibraryViewFactory libraryViewFactory)
        {
            this.libraryViewFactory = libraryViewFactory;
            this.fluidType = fluidType;

            // CleanUp undoes each subscription made here. Components added later are subscribed in
            // FluidComponentsOnCollectionChanged, and removed ones are unsubscribed there.
            this.fluidType.PropertyChanged += this.FluidTypePropertyChanged;
            this.fluidType.FluidComponents.CollectionChanged += this.FluidComponentsOnCollectionChanged;
            this.SubscribeForFluidComponentsPropertyChange();
            this.SubscribeForFluidDisplayItemsPropertyChange();
        }

        /// <summary>
        /// Gets or sets the index of the selected tab
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                // Example: after SelectedIndex is set to -1, this returns 0, so GetDataTabView and
                // GetPropertyType treat it as the first tab.
                return this.selectedIndex >= 0 ? this.selectedIndex : 0;
            }

            set
            {
                if (value != this.selectedIndex)
                {
                    // Stored before the request so that GetPropertyType and GetDataTabView already
                    // use the new tab. A negative value is stored but sends no request.
                    this.selectedIndex = value;

                    if (this.selectedIndex >= 0)
                    {
                        this.RequestPureComponentData();
                    }
                }
            }
        }


        private void FluidTypePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Forwards the change through the property mapping and then through the method
            // mapping, which is how the DependsOn-marked methods below are reached.
            this.MappedPropertyChanged(PropertiesMapping, e);
            this.MappedMethodInvoke(MethodsMapping, e);
        }

        #region FluidDisplayItems

        /// <summary>
        /// Attaches to the items now held in each of the three display-item collections. A null
        /// collection is skipped.
        /// </summary>
        private void SubscribeForFluidDisplayItemsPropertyChange()
        {
            if (this.fluidType.FluidMethodDisplayItems != null)
            {
                foreach (IFluidDisplayItem displayItem in this.fluidType.FluidMethodDisplayItems)
                {
                    displayItem.PropertyChanged += this.FluidDisplayItemPropertyChanged;
                }
            }

            if (this.fluidType.FluidEquilibriumMethodDisplayItems != null)
            {  
                foreach (IFluidDisplayItem displayItem in this.fluidType.FluidEquilibriumMethodDisplayItems)
                {
                    displayItem.PropertyChanged += this.FluidDisplayItemPropertyChanged;
                }
            }

            if (this.fluidType.FluidPropertyMethodDisplayItems != null)
            {
                foreach (IFluidDisplayItem displayItem in this.fluidType.FluidPropertyMethodDisplayItems)
                {
                    displayItem.PropertyChanged += this.FluidDisplayItemPropertyChanged;
                }
            }
        }

        /// <summary>
        /// Mirrors SubscribeForFluidDisplayItemsPropertyChange over the same three collections,
        /// skipping null ones.
        /// </summary>
        private void UnsubscribeForFluidDisplayItemsPropertyChange()
        {
            if (this.fluidType.FluidMethodDisplayItems != null)
            {
                foreach (IFluidDisplayItem displayItem in this.fluidType.FluidMethodDisplayItems)
                {
                    displayItem.PropertyChanged -= this.FluidDisplayItemPropertyChanged;
                }
            }

            if (this.fluidType.FluidEquilibriumMethodDisplayItems != null)
            {
                foreach (IFluidDisplayItem displayItem in this.fluidType.FluidEquilibriumMethodDisplayItems)
                {
                    displayItem.PropertyChanged -= this.FluidDisplayItemPropertyChanged;
                }
            }

            if (this.fluidType.FluidPropertyMethodDisplayItems != null)
            {
                foreach (IFluidDisplayItem displayItem in this.fluidType.FluidPropertyMethodDisplayItems)
                {
                    displayItem.PropertyChanged -= this.FluidDisplayItemPropertyChanged;
                }
            }
        }

        private void FluidDisplayItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var displayItem = (IFluidDisplayItem)sender;

            // A full data request is sent for a TextValue change on the "System" item, for any
            // property change on the "Phases", override data bank or "Liquid Density" items or on
            // the item named RackettSearchOrder, and for a NumericValue change on HenryCorrection.
            // Label matching ignores case.
            if (((e.PropertyName.Equals("TextValue", StringComparison.Ordinal) &&
                  displayItem.Label.Equals("System", StringComparison.OrdinalIgnoreCase)) ||
                 displayItem.Label.Equals("Phases", StringComparison.OrdinalIgnoreCase) ||
                 displayItem.Label.Equals("Pure Component Property Override Data Bank", StringComparison.OrdinalIgnoreCase) ||
                 displayItem.Label.Equals("Liquid Density", StringComparison.OrdinalIgnoreCase) ||
                 displayItem.Name.Equals("RackettSearchOrder", StringComparison.OrdinalIgnoreCase) ||
                 (e.PropertyName.Equals("NumericValue", StringComparison.Ordinal) &&
                  displayItem.Name.Equals("HenryCorrection", StringComparison.OrdinalIgnoreCase))))
            {
                this.RequestPureComponentData();
            }
        }

        #endregion FluidDisplayItems

        #region FluidComponents

        private void SubscribeForFluidComponentsPropertyChange()
        {
            foreach (IFluidComponent fluidComponent in this.fluidType.FluidComponents)
            {
                fluidComponent.PropertyChanged += this.FluidComponentPropertyChanged;
            }
        }

        private void UnsubscribeForFluidComponentsPropertyChange()
        {
            foreach (IFluidComponent fluidComponent in this.fluidType.FluidComponents)
            {
                fluidComponent.PropertyChanged -= this.FluidComponentPropertyChanged;
            }
        }

        private void FluidComponentPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the Name property matters. The component is always recorded, but
            // RenameComponents runs only if SetIsServerCompRenamed has already run. A Name change
            // that arrives before the flag is set is only recorded.
            if (e.PropertyName.Equals("Name", StringComparison.Ordinal))
            {
                this.renamedFluidComponent = (IFluidComponent)sender;

                if (this.isServerCompRenamed)
                {
                    this.RenameComponents();
                }
            }
        }

        /// <summary>
        /// The DependsOn attribute ties this method into MethodsMapping, so it runs from
        /// FluidTypePropertyChanged rather than being called here.
        /// </summary>
        [DependsOn("Rename")]
        public void SetIsServerCompRenamed()
        {
            this.isServerCompRenamed = true;
        }

        /// <summary>
        /// Marks the pending refresh as a rename. If the current tab has a selected property, it
        /// also sends a reduced query for the renamed component carrying the updated plot
        /// selection.
        /// </summary>
        public void RenameComponents()
        {
            var pureComponentDataTabViewModel = (IPureComponentDataTabViewModel)this.GetDataTabView()?.DataContext;
            // Set even when no property is selected, so the next refresh still updates the
            // overview grid and the name cache for renamed components.
            GridRefreshHelper.GetPureComponentDataState(this.fluidType).IsRefreshGrid = GridRefresh.FluidComponentRenamed;

            if (pureComponentDataTabViewModel?.SelectedProperty != null)
            {
                // The tab's cache still holds the name from before the rename. The
                // FluidComponentRenamed refresh stores the new name in it afterwards.
                string previousComponentName = pureComponentDataTabViewModel.GetOldComponentNameStoredInCache(this.renamedFluidComponent);

                // The new name replaces the old one only if the old one was selected for plotting.
                // Example: with the selection {"A", "B"} and "B" renamed to "C", the result is
                // {"A", "C"}.
                if (pureComponentDataTabViewModel.SelectedComponentsForPlot.Remove(previousComponentName))
                {
                    pureComponentDataTabViewModel.SelectedComponentsForPlot.Add(this.renamedFluidComponent.Name);
                }

                // Unlike the Add path, this joins the selection without removing the "Include All
                // Components" entry.
                UowUtilities.RequestChangeViaUnitOfWorkWithReducedQuery(
                    this.fluidType,
                    this.renamedFluidComponent.Name,
                    FluidTypeThermoDataHelper.GetPropertyType(this.fluidType),
                    string.Join(",", pureComponentDataTabViewModel.SelectedComponentsForPlot),
                    pureComponentDataTabViewModel.SelectedComponentsForPlot.Contains("Include All Components"),
                    pureComponentDataTabViewModel.SelectedProperty.Property);
            }
        }

        [DependsOn("Reorder")]
        public void ReorderComponents()
        {
            var pureComponentDataTabViewModel = (IPureComponentDataTabViewModel)this.GetDataTabView()?.DataContext;

            // Example: components "B" with SequenceId 2 and "A" with SequenceId 1 give the
            // sequence "A,B".
            var fluidComponentName = this.fluidType.FluidComponents.OrderBy(component => component.SequenceId).Select(component => component.Name).ToList();
            var fluidComponentsSequence = string.Join(",", fluidComponentName);
            GridRefreshHelper.GetPureComponentDataState(this.fluidType).IsRefreshGrid = GridRefresh.FluidComponentOrderChanged;

            if (pureComponentDataTabViewModel?.SelectedProperty != null)
            {
                // Old data is cleared before a property is requested in the new order. Without a
                // selected property, only the refresh kind changes.
                this.fluidType.ClearPureComponentData();

                UowUtilities.RequestChangeViaUnitOfWorkWithReducedQuery(
                    this.fluidType,
                    fluidComponentsSequence,
                    FluidTypeThermoDataHelper.GetPropertyType(this.fluidType),
                    string.Join(",", pureComponentDataTabViewModel.SelectedComponentsForPlot),
                    pureComponentDataTabViewModel.SelectedComponentsForPlot.Contains("Include All Components"),
                    pureComponentDataTabViewModel.SelectedProperty.Property);
            }
        }

        /// <summary>
        /// Add and Remove are handled here. For any other action, only the action is recorded.
        /// </summary>
        private void FluidComponentsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.fluidComponentsOperation = e.Action;
            var pureComponentDataTabViewModel = (IPureComponentDataTabViewModel)this.GetDataTabView()?.DataContext;

            switch (this.fluidComponentsOperation)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (IFluidComponent newComponent in e.NewItems)
                    {
                        newComponent.PropertyChanged += this.FluidComponentPropertyChanged;
                    }

                    GridRefreshHelper.GetPureComponentDataState(this.fluidType).IsRefreshGrid = GridRefresh.FluidComponentAdded;

                    // With no tabs yet, RequestPureComponentData overwrites the
                    // FluidComponentAdded kind with FullRefresh, so tabs get built on the next
                    // refresh. If a tab exists but has no selected property, no request is sent
                    // here.
                    if (pureComponentDataTabViewModel == null)
                    {
                        this.RequestPureComponentData();
                    }
                    else if (pureComponentDataTabViewModel.SelectedProperty != null)
                    {
                        this.fluidType.ClearPureComponentData();
                        // Taken as the newly added component, which matches an append at the end
                        // of the collection.
                        var fluidComponent = this.fluidType.FluidComponents.Last();
                        var selectedComponentsForPlot = pureComponentDataTabViewModel.SelectedComponentsForPlot;
                        bool isAllComponentSelected = false;

                        // When every component is plotted, the new one joins the selection and the
                        // request is flagged to include all components.
                        if (selectedComponentsForPlot.Contains("Include All Components"))
                        {
                            selectedComponentsForPlot.Add(fluidComponent.Name);
                            isAllComponentSelected = true;
                        }

                        // cache the component name
                        pureComponentDataTabViewModel.SetComponentNameIntoCache(fluidComponent);

                        UowUtilities.RequestChangeViaUnitOfWorkWithReducedQuery(
                            this.fluidType,
                            fluidComponent.Name,
                            FluidTypeThermoDataHelper.GetPropertyType(this.fluidType),
                            string.Join(",", selectedComponentsForPlot.Where(componentName => !componentName.Equals("Include All Components", StringComparison.Ordinal))),
                            isAllComponentSelected,
                            pureComponentDataTabViewModel.SelectedProperty.Property);
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (IFluidComponent oldComponent in e.OldItems)
                    {
                        oldComponent.PropertyChanged -= this.FluidComponentPropertyChanged;
                    }

                    // The overview grid is updated only for the first removed item before a full
                    // reload is requested.
                    if (this.fluidType.FluidComponents.Count > 0)
                    {
                        RefreshOverviewGridOnFluidComponentCollectionChange(
                            e.OldItems.Cast<IFluidComponent>().First(),
                            pureComponentDataTabViewModel,
                            this.fluidComponentsOperation);
                        this.RequestPureComponentData();
                    }
                    else
                    {
                        // plot need to be closed when there is no component left
                        this.ClearPureComponentDataSection();
                    }

                    break;
            }
        }

        #endregion FluidComponents

        #region PureComponentDataSection
        /// <summary>
        /// Applies the pending GridRefresh kind to the selected tab's view model, using the current
        /// aggregated data. The kind is then reset to None, so each recorded change is applied
        /// once.
        /// </summary>
        private void RefreshPureComponentDataSection()
        {
            var tabType = GridRefreshHelper.GetPureComponentDataState(this.fluidType);
            var pureComponentDataTabViewModel = (IPureComponentDataTabViewModel)this.GetDataTabView()?.DataContext;

            switch (tabType.IsRefreshGrid)
            {
                case GridRefresh.FluidComponentAdded:
                    // The aggregated data is rebuilt first, so the grid refresh and any new tabs
                    // read the current data.
                    this.fluidType.SetupFluidTypeTemperatureDependentAggregateData();

                    if (pureComponentDataTabViewModel == null)
                    {
                        // With no tabs, AddTabItems builds them from the rebuilt aggregate.
                        this.AddTabItems();
                    }
                    else
                    {
                        // update overview grid
                        RefreshOverviewGridOnFluidComponentCollectionChange(
                            this.fluidType.FluidComponents.Last(),
                            pureComponentDataTabViewModel,
                            NotifyCollectionChangedAction.Add);
                    }

                    break;
                case GridRefresh.FluidComponentRenamed:
                    // Relies on FluidComponentPropertyChanged having recorded the component before
                    // this refresh. Both rename fields are cleared afterwards.
                    AssertUtilities.IsNotNull(this.renamedFluidComponent, "for any renaming operation renamedFluidComponent should not be null");
                    this.fluidType.SetupFluidTypeTemperatureDependentAggregateData();
                    pureComponentDataTabViewModel?.RefreshOverviewGridOnFluidComponentNameChange(this.renamedFluidComponent);
                    pureComponentDataTabViewModel?.SetComponentNameIntoCache(this.renamedFluidComponent);
                    this.renamedFluidComponent = null;
                    this.isServerCompRenamed = false;
                    break;
                case GridRefresh.FullRefresh:
                    if (pureComponentDataTabViewModel == null)
                    {
                        this.AddTabItems();
                    }
                    else
                    {
                        var pureComponentTabState = PureComponentTabContextHelper.GetPureComponentContext(this.fluidType);
                        // Read before Refresh so that a group change can be detected after the
                        // aggregate is rebuilt.
                        var oldPureComponentGroup = pureComponentTabState.PureComponentGroup;
                        this.fluidType.SetupFluidTypeTemperatureDependentAggregateData();
                        pureComponentTabState.Refresh();

                        // The property list is rebuilt only if the group changed, the list is
                        // empty, or its count no longer matches the updated count. The overview
                        // grid is always repopulated.
                        if (!pureComponentTabState.PureComponentGroup.Equals(oldPureComponentGroup, StringComparison.Ordinal) ||
                            !pureComponentDataTabViewModel.Properties.Any() ||
                             pureComponentDataTabViewModel.GetUpdatedPropertyListCount() != pureComponentDataTabViewModel.Properties.Count)
                        {
                            pureComponentDataTabViewModel.RefreshProperties();
                        }

                        pureComponentDataTabViewModel.PopulateOverviewGrid();
                    }

                    break;
                case GridRefresh.FluidComponentOverridden:
                    this.fluidType.SetupFluidTypeTemperatureDependentAggregateData();
                    pureComponentDataTabViewModel.UpdateOverviewGrid();
                    break;
                case GridRefresh.FluidComponentOrderChanged:
                    this.fluidType.SetupFluidTypeTemperatureDependentAggregateData();
                    pureComponentDataTabViewModel?.RefreshOverviewGridOnFluidComponentCollectionOrderChange();
                    break;
                case GridRefresh.None:
                    // With nothing pending, the grid is updated only after a temperature-dependent
                    // override. The flag is then cleared so the same override is not applied
                    // again.
                    if (this.fluidType.IsTemperatureDependentPropertyOverridden)
                    {
                        this.fluidType.SetupFluidTypeTemperatureDependentAggregateData();
                        pureComponentDataTabViewModel.UpdateOverviewGrid();
                        this.fluidType.IsTemperatureDependentPropertyOverridden = false;
                    }

                    break;
            }

            // Reset after every case, including those that did nothing.
            tabType.IsRefreshGrid = GridRefresh.None;
        }
        /// <summary>
        /// Runs through the method mapping on a TemperatureDependentProperty change: it applies the
        /// pending refresh, then closes the plots on every tab when the plot data has no values.
        /// </summary>
        [DependsOn("TemperatureDependentProperty")]
        public void SetupPureComponentDataSection()
        {
            this.RefreshPureComponentDataSection();

            if (!this.fluidType.PlotData.HasValues)
            {
                this.ClosePlot();
            }
        }

        /// <summary>
        /// Clears the current data and marks a full refresh. If the selected tab has a selected
        /// property, it requests that property's plot for the selected components. Otherwise it
        /// requests the whole property set for the current tab type.
        /// </summary>
        public void RequestPureComponentData()
        {
            var propertyType = this.GetPropertyType();
            this.fluidType.ClearPureComponentData();
            GridRefreshHelper.GetPureComponentDataState(this.fluidType).IsRefreshGrid = GridRefresh.FullRefresh;
            var pureComponentDataTabViewModel = (IPureComponentDataTabViewModel)this.GetDataTabView()?.DataContext;
            // The data bank number is always 0 here.
            int dataBankNumber = 0;

            if (pureComponentDataTabViewModel?.SelectedProperty != null)
            {
                // Example: the selection {"Include All Components", "Water"} becomes "Water".
                var selectedComponentsForPlot =
                    string.Join(
                        ",",
                        pureComponentDataTabViewModel.SelectedComponentsForPlot.Where(
                            componentName => !componentName.Equals("Include All Components", StringComparison.Ordinal)));

                FluidTypeThermoDataHelper.UpdateTempDependentOverridePlot(
                    this.fluidType,
                    propertyType,
                    pureComponentDataTabViewModel.SelectedProperty.Property,
                    string.Join(",", new[] { selectedComponentsForPlot }),
                    false);
            }
            else
            {
                UowUtilities.RequestChangeViaUnitOfWorkWithIntItemMessage(
                    this.fluidType,
                    propertyType,
                    dataBankNumber);
            }
        }

        [NotNull]
        private string GetPropertyType()
        {
            // Tab 0 maps to "ConstantProperty". Every other index maps to
            // "TemperatureDependentProperty".
            return this.SelectedIndex == 0 ? "ConstantProperty" : "TemperatureDependentProperty";
        }

        [CanBeNull]
        private IMethodDataTabView GetDataTabView()
        {
            // Returns null when there are no tabs. Otherwise it returns the tab at SelectedIndex,
            // with a negative index read as 0.
            if (this.ComponentDataTabItems.Count <= 0)
            {
                return null;
            }

            return this.ComponentDataTabItems[this.SelectedIndex];
        }

        /// <summary>
        /// Rebuilds the aggregated data and adds one tab per aggregated entry whose group has no
        /// tab yet. Existing tabs are kept.
        /// </summary>
        public void AddTabItems()
        {
            this.fluidType.SetupFluidTypeTemperatureDependentAggregateData();

            // When AggregatedData is null, the count is null and "index < null" is false, so no
            // tab is created.
            int? aggregatedDataCount = this.fluidType.AggregatedData?.Count;

            for (int index = 0; index < aggregatedDataCount; index++)
            {
                // The copy is needed because the for-loop variable is shared across iterations.
                // Without it, every accessor would read the final index.
                int tabIndex = index;
                // The accessor reads the entry by index each time it is called, so the tab view
                // model sees the aggregate as rebuilt later, not a snapshot.
                CreateTab(() => this.fluidType.AggregatedData[tabIndex]);
            }

            void CreateTab(Func<IAggregatePropertyData> aggregatePropertyDataAccessor)
            {
                string tabName = aggregatePropertyDataAccessor().Group;

                // Tabs are matched by header and group name. Example: two aggregated entries with
                // the group "Constant" produce only one tab.
                if (!this.ComponentDataTabItems.Any(tabItem => tabItem.Header != null && tabItem.Header.Equals(tabName)))
                {
                    var pureComponentDataTabViewModel = new PureComponentDataTabViewModel(this.fluidType, aggregatePropertyDataAccessor);
                    IMethodDataTabView tabView = this.libraryViewFactory.CreatePureComponentDataTabView(pureComponentDataTabViewModel);
                    this.ComponentDataTabItems.Add(tabView);
                }
            }
        }

        /// <summary>
        /// Asks each tab's view model to remove its plot. The tab view model decides whether a plot
        /// exists.
        /// </summary>
        public void ClosePlot()
        {
            foreach (IMethodDataTabView tabItem in this.ComponentDataTabItems)
            {
                var pureComponentDataTabViewModel = (IPureComponentDataTabViewModel)tabItem.DataContext;
                pureComponentDataTabViewModel.CheckAndRemovePlot();
            }
        }

        public void ShowPlot()
        {
            foreach (IMethodDataTabView tabItem in this.ComponentDataTabItems)
            {
                var pureComponentDataTabViewModel = (IPureComponentDataTabViewModel)tabItem.DataContext;

                // Only a tab whose header name is exactly "Temperature Dependent" shows its plot.
                if (pureComponentDataTabViewModel.TabHeaderName.Equals(
                    "Temperature Dependent",
                    StringComparison.Ordinal))
                {
                    pureComponentDataTabViewModel.ShowPlot();
                }
            }
        }

        #endregion PureComponentDataSection

        #region PureComponentDataTabItem

        /// <summary>
        /// Reverses the constructor's subscriptions and cleans up each tab before the list is
        /// cleared, then clears the data held on the fluid type before the base cleanup.
        /// </summary>
        public override void CleanUp()
        {
            this.UnsubscribeForFluidDisplayItemsPropertyChange();
            this.ClearPureComponentDataSection();
            this.UnsubscribeForFluidComponentsPropertyChange();
            this.fluidType.FluidComponents.CollectionChanged -= this.FluidComponentsOnCollectionChanged;
            this.fluidType.PropertyChanged -= this.FluidTypePropertyChanged;
            this.fluidType.ClearPureComponentData();
            base.CleanUp();
        }

        private void ClearPureComponentDataSection()
        {
            // Each tab's view model must be cleaned up while it can still be reached through the
            // list, so this runs before Clear.
            this.CleanupPureComponentDataTabs();
            this.ComponentDataTabItems.Clear();
        }

        private void CleanupPureComponentDataTabs()
        {
            foreach (IMethodDataTabView tabItem in this.ComponentDataTabItems)
            {
                var pureComponentDataTabViewModel = (IPureComponentDataTabViewModel)tabItem.DataContext;
                pureComponentDataTabViewModel.CleanUp();
            }
        }

        #endregion PureComponentDataTabItem

        /// <summary>
        /// Passes the change to the tab view model, or does nothing when no tab exists.
        /// </summary>
        private static void RefreshOverviewGridOnFluidComponentCollectionChange(
            IFluidComponent fluidComponent,
            IPureComponentDataTabViewModel pureComponentDataTabViewModel,
            NotifyCollectionChangedAction action)
        {
            pureComponentDataTabViewModel?.RefreshOverviewGridOnFluidComponentCollectionChange(action, fluidComponent);
        }
    }
}
