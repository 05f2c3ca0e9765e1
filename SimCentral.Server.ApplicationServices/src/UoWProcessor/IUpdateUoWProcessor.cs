using System.Collections.Generic;
using SimCentral.Server.ApplicationServices.UoWProcessor.Extensibility;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.ApplicationServices.UoWProcessor
{
    /// <summary>
    /// The unit-of-work processor as its parsers and decoders see it.
    /// </summary>
    public interface IUpdateUoWProcessor
    {
        IReadOnlyDictionary<string, IUOWProvider> UowProviders { get; }

        ISimulationInternal FindSimulation(string simulationName);
    }
}
