namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    using Newtonsoft.Json;
    using SimCentral.Server.Shared;

    /// <summary>
    /// Interface to manage a log as part of a simulation.
    /// </summary>
    public interface ILog : ISimObject
    {
        /// <summary>
        /// Gets or sets the log details.
        /// </summary>
        [JsonProperty]
        string LogDetails { get; set; }
    }
}
