using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.FrontEnd.Entities.ThermoDiagrams.UOW
{
    /// <summary>
    /// IChangePhaseEnvelope UOW Data Interface
    /// </summary>
    public interface IChangePhaseEnvelopeData : IChangeThermoDiagramDataExtended
    {
        /// <summary>
        /// Getter for StreamConnectionName
        /// </summary>
        string StreamConnectionName { get; }
        
    }
}
