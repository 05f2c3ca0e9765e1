/*
 * Declares simulation operations against the server: listing, creating, opening (optionally with
 * library mappings), renaming, closing, copying, deleting, exporting, importing and deleting by
 * name. Several return tasks that callers await for the outcome.
 */
using System.IO;
using System.Threading.Tasks;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataAccess
{
    public interface ISimulationDataAccess
    {
        void ListSims();
        Task<bool> CreateSim(string creator, string templateId);
        Task<bool> OpenSim(string name);
        Task<bool> OpenSimWithMappedLibraries(string name, string missingLibraries, string mappedLibraries);
        void RenameSim(ISimulation simulation, string newName, string clientId);
        void CloseSim(ISimulation simulation, bool isRevert);
        void CopySim(ISimulation simulation, string newName);
        Task<bool> DeleteSim(ISimulation simulation);
        /// <summary>
        /// The ExportError result reports TooLarge or its aliases on failure, and None when export
        /// succeeded.
        /// </summary>
        Task<ExportError> ExportSim(ISimulation simulation, string exportFileWithPathAndExtension);
        Task<ISimulation> ImportSim(string simulationName, string creator, MemoryStream simDataStream);

        void DeleteSimulationByName(string simulationName);
    }
}
