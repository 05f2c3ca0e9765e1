namespace SimCentral.Client.DataServices.Helpers
{
    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>
    /// How a simulation came to be open: created new, or opened from the server's list.
    /// </summary>
    public class SimulationOpeningContext : ISimulationOpeningContext
    {
        public SimulationOpeningContext(bool isNewSimulation)
        {
            this.OpenedOnCreateAction = isNewSimulation;
        }

        /// <inheritdoc />
        public bool OpenedOnCreateAction { get; }
    }
}
