/*
 * Contract for the pure component data tab. It exposes the fluid type, the component definitions,
 * the grid headers and rows, and the components picked for plotting, with a cache of included plot
 * components keyed by int. The grid controller is handed in through InitializeController rather
 * than built by the tab. The populate, update and refresh methods then drive the grid as
 * components change, and plots are shown or removed on request.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.FluidEditor.Interfaces;

namespace SimCentral.Client.ViewModel.FluidEditor.PureComponentData
{
    public interface IPureComponentDataTabViewModel : IOverviewGridTabViewModel
    {
        IFluidType FluidType { get; }

        IDictionary<int, HashSet<string>> IncludedComponentsForPlotCache { get; }

        HashSet<string> SelectedComponentsForPlot { get; }

        IReadOnlyList<IAttributeDefinition> GridHeaderParameters { get; }

        IReadOnlyList<IPropertyData> GridParameters { get; }

        SimObjectCollection<IFluidComponent> ComponentDefinitions { get; }

        void RefreshProperties();

        void RefreshOverviewGridOnFluidComponentCollectionChange(NotifyCollectionChangedAction fluidComponentOperation, IFluidComponent fluidComponent);

        void RefreshOverviewGridOnFluidComponentCollectionOrderChange();

        void RefreshOverviewGridOnFluidComponentNameChange(IFluidComponent fluidComponent);

        void InitializeController(IPureComponentDataOverViewGridController pureComponentDataOverViewGridController);

        void PopulateOverviewGrid();

        void UpdateOverviewGrid();

        void CleanUp();

        void CheckAndRemovePlot();

        void ShowPlot();

        /// <summary>
        /// Reads the component name held in the cache, which SetComponentNameIntoCache writes.
        /// </summary>
        string GetOldComponentNameStoredInCache(IFluidComponent fluidComponent);

        void SetComponentNameIntoCache(IFluidComponent fluidComponent);

        int GetUpdatedPropertyListCount();
    }
}
