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
    }
}
