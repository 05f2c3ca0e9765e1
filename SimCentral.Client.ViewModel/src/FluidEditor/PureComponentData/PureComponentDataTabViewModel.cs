using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.ViewModel;
using JetBrains.Annotations;
using Newtonsoft.Json.Linq;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.ViewModel.FluidEditor.Interfaces;

namespace SimCentral.Client.ViewModel.FluidEditor.PureComponentData
{
    /// <seealso cref="Ixvoto.Utilities.ViewModel.IxvotoViewModelBase"/>
    /// <seealso cref="SimCentral.Client.ViewModel.FluidEditor.Interfaces.IOverviewGridTabViewModel"/>
    public class PureComponentDataTabViewModel : IxvotoViewModelBase, IPureComponentDataTabViewModel, IOverviewGridTabViewModel
    {
        /// <summary>
        /// The aggregate property data accessor which helps to find the cache for certain tab having their own data.
        /// </summary>
        private readonly Func<IAggregatePropertyData> aggregatePropertyDataAccessor;

        /// <summary>
        /// The selected property
        /// </summary>
        private IPropertyDefinition selectedProperty;

        /// <summary>
        /// The over view grid controller
        /// </summary>
        private IPureComponentDataOverViewGridController overViewGridController;

        /// <summary>
        /// Gets the tab header name.
        /// </summary>
        /// <value>
        /// The tab header name.
        /// </value>
        public string TabHeaderName { get; private set; }

        /// <summary>
        /// Gets the fluid component collection instance.
        /// </summary>
        /// <value>
        /// The fluid component collection instance.
        /// </value>
        public IFluidType FluidType { get; }

        /// <summary>
        /// The properties of the current selected tab.
        /// </summary>
        /// <value>
        /// The properties.
        /// </value>
        public IReadOnlyList<IPropertyDefinition> Properties { get; private set; }

        /// <summary>
        /// Caches the components to be included in the tempdependent plot of each property
        /// </summary>
        /// <value>List of components to be included in the temperature dependent plot</value>
        public IDictionary<int, HashSet<string>> IncludedComponentsForPlotCache { get; private set; }

        /// <summary>
        /// The boolean: <c>true</c> if properties has been updated
        /// </summary>
        public bool CanSendServerRequest { get; private set; } = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="PureComponentDataTabViewModel"/> class.
        /// </summary>
        /// <param name="fluidType">Must not be <c>null</c>.</param>
        /// <param name="aggregatePropertyDataAccessor">The aggregate property data accessor which helps to find the cache for certain tab having their own data. Must not be <c>null</c>.</param>
        /// <exception cref="System.ArgumentNullException">
        /// fluidType
        /// or
        /// aggregatePropertyDataAccessor
        /// </exception>
        public PureComponentDataTabViewModel([NotNull]IFluidType fluidType, [NotNull]Func<IAggregatePropertyData> aggregatePropertyDataAccessor)
        {
            fluidType.ThrowIfNullArgument(nameof(fluidType));
            aggregatePropertyDataAccessor.ThrowIfNullArgument(nameof(aggregatePropertyDataAccessor));

            this.FluidType = fluidType;
            this.aggregatePropertyDataAccessor = aggregatePropertyDataAccessor;
            // Runs before the plot cache exists, so it must only read the accessor and never touch
            // IncludedComponentsForPlotCache or SelectedProperty.
            this.UpdateCachedValues();
            // Starts empty; an entry for a property is created the first time it becomes the
            // selected property while requests are allowed.
            this.IncludedComponentsForPlotCache = new Dictionary<int, HashSet<string>>();
        }

        /// <summary>
        /// Gets the selected property.
        /// </summary>
        /// <value>
        /// The selected property.
        /// </value>
        public IPropertyDefinition SelectedProperty
        {
            get
            {
                return this.selectedProperty;
            }

            set
            {
                // SetProperty reports false when the value is unchanged, so reselecting the same
                // property sends no request.
                var changed = this.SetProperty(ref this.selectedProperty, value);
                // While RefreshProperties is re-selecting the property, no cache entry is made and
                // no request is sent; the pick only rebinds the drop-down.
                if (changed && this.CanSendServerRequest)
                {
                    // SelectedComponentsForPlot indexes the cache without a check, so the entry
                    // must exist before it is read on the next lines.
                    if (!this.IncludedComponentsForPlotCache.ContainsKey(this.selectedProperty.Property))
                    {
                        // Component names are matched ignoring case, so "Water" and "WATER" count
                        // as one entry.
                        this.IncludedComponentsForPlotCache[this.selectedProperty.Property] = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
                    }

                    // The "Include All Components" marker is dropped before joining, so only real
                    // names reach the controller, e.g. {"Include All Components","Water","CO2"}
                    // gives "Water,CO2".
                    this.overViewGridController.GetSelectedComponentsForPlot(string.Join(",", this.SelectedComponentsForPlot.Where(a => !a.Equals("Include All Components", StringComparison.Ordinal))));
                    this.SendRequestForPropertySelectionChanged();
                }
            }
        }

        /// <summary>
        /// Sends the request on property selection change.
        /// </summary>
        private void SendRequestForPropertySelectionChanged()
        {
            // Pure-component data is cleared before the grid is marked for a full refresh and the
            // new plot is requested.
            this.FluidType.ClearPureComponentData();

            GridRefreshHelper.GetPureComponentDataState(this.FluidType).IsRefreshGrid = GridRefresh.FullRefresh;
            string includeComponents = string.Join(",", this.SelectedComponentsForPlot.Where(a => !a.Equals("Include All Components", StringComparison.Ordinal)));
            // includeComponents is already one comma-joined string, so the outer Join passes it
            // through unchanged.
            FluidTypeThermoDataHelper.UpdateTempDependentOverridePlot(FluidType, this.GetPropertyType(), this.SelectedProperty.Property, string.Join(",", includeComponents), false);
        }

        /// <summary>
        /// Gets the parameters to be used to build the data grid headers.
        /// </summary>
        /// <value>
        /// The grid header parameters.
        /// </value>
        public IReadOnlyList<IAttributeDefinition> GridHeaderParameters { get; private set; }

        /// <summary>
        /// The parameters to be displayed in the data grid.
        /// </summary>
        /// <value>
        /// The grid parameters.
        /// </value>
        public IReadOnlyList<IPropertyData> GridParameters { get; private set; }

        /// <summary>
        /// The component collection, as a shortcut.
        /// </summary>
        /// <value>
        /// The component definitions.
        /// </value>
        public SimObjectCollection<IFluidComponent> ComponentDefinitions
        {
            get
            {
                return this.FluidType.FluidComponents;
            }
        }

        /// <summary>
        /// Gets the selected components for plot.
        /// </summary>
        /// <value>
        /// The selected components for plot.
        /// </value>
        public HashSet<string> SelectedComponentsForPlot
        {
            get
            {
                // Throws when SelectedProperty is null, or when no cache entry exists for its
                // property yet; callers must have selected a property through the setter first.
                return this.IncludedComponentsForPlotCache[this.SelectedProperty.Property];
            }
        }

        /// <summary>
        ///     Refreshes the overview grid on any other change in fluid component collection of pure component tab.
        /// </summary>
        /// <param name="fluidComponentOperation">The <see cref="NotifyCollectionChangedAction"/> arguments.</param>
        /// <param name="fluidComponent">Either newly added or removed <see cref="IFluidComponent"/>.</param>
        public void RefreshOverviewGridOnFluidComponentCollectionChange(NotifyCollectionChangedAction fluidComponentOperation, IFluidComponent fluidComponent)
        {
            switch (fluidComponentOperation)
            {
                case NotifyCollectionChangedAction.Add:
                    // Properties are refreshed before the controller adds the component, so the
                    // grid builds against the current property list.
                    this.RefreshProperties();
                    this.overViewGridController.AddFluidComponent(fluidComponent);
                    this.ShowPlot();
                    break;

                case NotifyCollectionChangedAction.Remove:
                    this.overViewGridController.RemoveFluidComponentFromCache(fluidComponent);
                    // The removed name is dropped from every property's cached set, whether or not
                    // a property is selected.
                    foreach (var componentSet in this.IncludedComponentsForPlotCache.Values)
                    {
                        componentSet.Remove(fluidComponent.Name);
                    }

                    break;
            }
        }

        /// <summary>
        /// Refreshes the properties.
        /// </summary>
        public void RefreshProperties()
        {
            // The property key is kept because UpdateCachedValues replaces Properties with new
            // objects; the selection is found again by key.
            var selectedPropertyName = this.selectedProperty?.Property;

            // Do not Send server request while Refreshing the property drop down
            this.CanSendServerRequest = false;
            this.UpdateCachedValues();
            this.OnPropertyChanged(nameof(this.Properties));

            if (selectedPropertyName != null)
            {
                // Sets SelectedProperty to null if the property is no longer in the list. The
                // setter sees CanSendServerRequest as false, so no request or cache entry follows.
                this.SelectedProperty = this.Properties.FirstOrDefault(a => a.Property.Equals(selectedPropertyName));
            }

            // The flag is only reset on the normal path, so an exception above leaves requests
            // switched off.
            this.CanSendServerRequest = true;
        }

        /// <summary>
        /// Gets the type of the property.
        /// </summary>
        /// <returns>The string to hold the type of the property.</returns>
        [NotNull]
        private string GetPropertyType()
        {
            // Any group other than "Temperature Dependent" is sent as a constant property.
            return (this.TabHeaderName.Equals("Temperature Dependent", StringComparison.Ordinal)) ? "TemperatureDependentProperty" : "ConstantProperty";
        }

        /// <summary>
        /// Updates the cached values.
        /// </summary>
        private void UpdateCachedValues()
        {
            // The accessor is called on every refresh, so each call picks up the tab's current
            // aggregate data.
            var aggregatePropertyData = this.aggregatePropertyDataAccessor.Invoke();
            this.Properties = aggregatePropertyData.PropertyList;
            this.TabHeaderName = aggregatePropertyData.Group;
            this.GridParameters = aggregatePropertyData.AttributeData;
            this.GridHeaderParameters = aggregatePropertyData.CompDataTableFormat;
        }

        public void RefreshOverviewGridOnFluidComponentNameChange(IFluidComponent fluidComponent)
        {
            this.RefreshProperties();
            this.overViewGridController.UpdateOverviewGridRow(fluidComponent);
        }

        /// <summary>
        /// Initializes the controller.
        /// </summary>
        /// <param name="pureComponentDataOverViewGridController">The pure component data over view grid controller.</param>
        public void InitializeController(IPureComponentDataOverViewGridController pureComponentDataOverViewGridController)
        {
            this.overViewGridController = pureComponentDataOverViewGridController;
        }

        /// <summary>
        /// Populates the overview grid.
        /// </summary>
        public void PopulateOverviewGrid()
        {
            switch (this.TabHeaderName)
            {
                // This tab's plot is shown only when a property is selected; with none, the tab is
                // cleaned up, which also removes the plot.
                case "Temperature Dependent":
                    if (this.selectedProperty != null)
                    {
                        this.RefreshPropertuesAndPopulateGrid();
                        this.ShowPlot();
                    }
                    else
                    {
                        this.CleanUp();
                    }

                    break;
                case "Constants":
                    if (this.selectedProperty != null)
                    {
                        this.RefreshPropertuesAndPopulateGrid();
                    }

                    // The Constants tab never has a plot, so any plot left from the other tab is
                    // always removed.
                    this.CheckAndRemovePlot();
                    break;
            }
        }

        /// <summary>
        /// Refreshes the overview grid properties and initializes the controller to PopulateOverviewGrid.
        /// </summary>
        private void RefreshPropertuesAndPopulateGrid()
        {
            this.RefreshProperties();
            this.overViewGridController.PopulateOverviewGrid();
        }

        /// <summary>
        /// Shows the plot.
        /// </summary>
        public void ShowPlot()
        {
            // A pane is opened only when plot data exists; an empty result leaves any existing
            // pane as it is.
            if (this.FluidType.PlotData.HasValues)
            {
                var panemanagerService = DependencyContainer.ServiceProvider.GetService<ISharedPaneManagerServices>(DependencyContainer.ServiceProvider.Instance);
                panemanagerService.ShowPane("TemperatureDependentPlot", this.FluidType);
                this.UpdatePaneHeader(panemanagerService);
            }
        }

        /// <summary>
        /// Updates the header of the pane
        /// </summary>
        /// <param name="paneManagerService">The instance of shared pane manager service</param>
        private void UpdatePaneHeader(ISharedPaneManagerServices paneManagerService)
        {
            var plotPane = paneManagerService.GetPane("TemperatureDependentPlot");
            // First throws if the pane holds no content for this fluid, so the pane must be shown
            // before this is called.
            var plotContentPane = plotPane.GetPanesForSimObject(this.FluidType).First();
            // Also needs a selected property; e.g. fluid "Feed", property "Vapor Pressure" gives
            // "Feed : Vapor Pressure vs Temperature".
            plotContentPane.Header = this.FluidType.Name + " : " + this.SelectedProperty.DisplayName + " vs Temperature";
        }

        /// <summary>
        /// Checks the and removes plot.
        /// </summary>
        public void CheckAndRemovePlot()
        {
            var panemanagerService = DependencyContainer.ServiceProvider.GetService<ISharedPaneManagerServices>(DependencyContainer.ServiceProvider.Instance);
            var plotPane = panemanagerService.GetPane("TemperatureDependentPlot");
            panemanagerService.ClearPaneContentOnDeleteModel(this.FluidType, plotPane);
        }

        /// <summary>
        /// Updates the overview grid.
        /// </summary>
        public void UpdateOverviewGrid()
        {
            this.RefreshProperties();
            this.overViewGridController.UpdateOverviewGrid();

            if (this.TabHeaderName.Equals("Temperature Dependent", StringComparison.Ordinal))
            {
                this.ShowPlot();
            }
        }

        public void RefreshOverviewGridOnFluidComponentCollectionOrderChange()
        {
            this.RefreshProperties();

            if (this.selectedProperty != null)
            {
                this.overViewGridController.RefreshOverviewGridOnFluidComponentCollectionOrderChange();
            }
        }

        public string GetOldComponentNameStoredInCache(IFluidComponent fluidComponent)
        {
            return this.overViewGridController.GetFluidNameFromCache(fluidComponent);
        }

        public void SetComponentNameIntoCache(IFluidComponent fluidComponent)
        {
            this.overViewGridController.SetFluidNameIntoCache(fluidComponent);
        }

        public override void CleanUp()
        {
            // Grid children are cleared before the plot is removed and before base clean-up runs.
            this.overViewGridController.ClearChildren();
            this.CheckAndRemovePlot();
            base.CleanUp();
        }

        public int GetUpdatedPropertyListCount()
        {
            // Reads the accessor again instead of the cached Properties, so the count reflects
            // data that has not been refreshed in yet.
            return this.aggregatePropertyDataAccessor.Invoke().PropertyList.Count;
        }
    }
}
