namespace SimCentral.Client.Shared.Interfaces
{
    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>
    /// Brings a simulation's flowsheet into view (opening its canvas when needed) and shows an
    /// object on it.
    /// </summary>
    public interface INavigationService
    {
        /// <summary>Shows the flowsheet of the simulation and selects the item on it.</summary>
        void Navigate(ISimulation simulation, IGraphicalFlowsheet flowsheet, ISimObject item);

        /// <summary>Shows the item on the flowsheet that holds it (the error list).</summary>
        void Navigate(ISimulation simulation, ISimObject item);

        /// <summary>
        /// Makes the editor of a flowsheet of the simulation: its main flowsheet (graphical flowsheet
        /// null, on the shell's canvas) or a sub-flowsheet's tab (048's editor, no canvas given).
        /// </summary>
        ISimulationEditorViewModel CreateFlowsheetViewModel(ISimulation simulation, IGraphicalFlowsheet graphicalFlowsheet,
            ICanvasEditor canvas = null);
    }
}
