using System.Collections.Generic;

namespace SimCentral.Server.Repository.Interfaces
{
    /// <summary>
    /// Reads and writes the simulation catalogue file.
    /// </summary>
    public interface ISimulationPropertiesIO
    {
        Dictionary<string, ISimulationProperties> Load(string filePath);

        bool Exists(string filePath);

        void Delete(string filePath);

        void Save(string filePath, Dictionary<string, ISimulationProperties> simulationMetadata);
    }
}
