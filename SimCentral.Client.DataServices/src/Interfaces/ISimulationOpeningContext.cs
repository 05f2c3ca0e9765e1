namespace SimCentral.Client.DataServices.Interfaces
{
    public interface ISimulationOpeningContext
    {
        /// <summary>
        /// True when the simulation was created new in this session.
        /// </summary>
        bool OpenedOnCreateAction { get; }
    }
}
