using System;

namespace SimCentral.Client.ViewModel.FluidEditor.MethodDataOverview
{
    /// <summary>
    /// Defines the functionality of data tab for MethodDataOverviewGridController
    /// </summary>
    public interface IMethodDataOverviewGridController
    {
        /// <summary>
        /// This is raised on an overview cell click.
        /// IBipDataGridController.AddBinaryParameterDetails takes the same
        /// MethodDataOverviewGridCellEventArgs.
        /// </summary>
        event EventHandler<MethodDataOverviewGridCellEventArgs> OverviewGridCellClicked;

        /// <summary>
        /// Generates the overview grid.
        /// </summary>
        void PopulateOverviewGrid();

        /// <summary>
        /// This takes the whole IFluidComponent rather than its name, like RemoveFluidComponent.
        /// </summary>
        void AddNewFluidComponent(SimCentral.Client.DataServices.Interfaces.IFluidComponent fluidComponent);

        void RemoveFluidComponent(SimCentral.Client.DataServices.Interfaces.IFluidComponent fluidComponent);

        void ClearChildren();
    }
}
