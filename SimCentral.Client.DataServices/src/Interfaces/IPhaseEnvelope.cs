namespace SimCentral.Client.DataServices.Interfaces
{
    using Newtonsoft.Json;

    /// <summary>
    /// Interface for PhaseEnvelope
    /// </summary>
    public interface IPhaseEnvelope : IThermoDiagramExtended
    {
        /// <summary>
        /// Gets or sets the connection flowsheet variable name.
        /// </summary>
        /// <value>
        /// The connection flowsheet variable.
        /// </value>
        [JsonProperty]
        string StreamConnectionName { get; set; }
    }
}
