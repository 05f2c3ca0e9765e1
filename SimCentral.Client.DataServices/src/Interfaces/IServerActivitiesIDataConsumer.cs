namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>
    /// The IServerActivitiesIDataConsumer interface.
    /// </summary>
    public interface IServerActivitiesIDataConsumer
    {
        /// <summary>
        /// Gets the CompilingProgress.
        /// </summary>
        double CompilingProgress { get; }

        /// <summary>
        /// Gets the SolvingProgress.
        /// </summary>
        double SolvingProgress { get; }
    }
}
