/*
 * Controls the pure component overview grid. It also keeps a cache of fluid component names and of
 * the components picked for plotting. The grid can be rebuilt, refreshed as a whole or one row at
 * a time, reordered, and cleared.
 */
namespace SimCentral.Client.ViewModel.FluidEditor.PureComponentData
{
    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>
    /// Defines the functionality of data tab
    /// </summary>
    public interface IPureComponentDataOverViewGridController
    {

        void AddFluidComponent(IFluidComponent fluidComponent);

        void RemoveFluidComponentFromCache(IFluidComponent fluidComponent);

        /// <summary>
        /// Reads a component's name from the controller's cache; SetFluidNameIntoCache writes it.
        /// </summary>
        string GetFluidNameFromCache(IFluidComponent fluidComponent);

        void SetFluidNameIntoCache(IFluidComponent fluidComponent);

        /// <summary>
        /// Returns nothing despite its name and takes the selection as one string.
        /// </summary>
        void GetSelectedComponentsForPlot(string selectedComponents);


        /// <summary>
        /// Generates the overview grid.
        /// </summary>
        void PopulateOverviewGrid();

        void RefreshOverviewGridOnFluidComponentCollectionOrderChange();
        void UpdateOverviewGrid();
        void UpdateOverviewGridRow(IFluidComponent component);

        void ClearChildren();
    }
}
