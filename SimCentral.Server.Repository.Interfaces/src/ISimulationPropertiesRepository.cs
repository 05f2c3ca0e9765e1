using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace SimCentral.Server.Repository.Interfaces
{
    /// <summary>
    /// The catalogue of the simulations kept in the repository.
    /// </summary>
    public interface ISimulationPropertiesRepository
    {
        void Add(ISimulationProperties simulationMetadata);

        void Update(ISimulationProperties simulationMetadata);

        void Move(string oldName, string newName);

        void Delete(string name);

        IEnumerable<ISimulationProperties> Simulations { get; }

        Collection<ISimulationProperties> All { get; }

        /// <summary>Reads the catalogue of the environment's simulation folder, rebuilding it from the files when needed.</summary>
        void Initialize(ISimulationRepository rep, IRepositoryEnvironment environment);
    }
}
