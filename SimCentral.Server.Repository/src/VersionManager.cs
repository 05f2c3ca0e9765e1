/*
 * Keeps one backup copy of a simulation, stored through the simulation repository under the
 * simulation's name plus a fixed suffix. Stashing loads the current document and saves it under
 * the stash name. Reverting saves the stash back under the simulation name and then deletes it.
 * Renaming moves the stash to the new name's stash and rewrites its Name element. Revert and
 * rename load the stash, so they need one to exist, which HasStash reports.
 */
using System.ComponentModel.Composition;
using System.Xml.Linq;
using Ixvoto.Utilities.Utilities;
using SimCentral.Server.Repository.Interfaces;

namespace SimCentral.Server.Repository
{
    /// <summary>
    /// Keeps a simulation's stash in the simulation repository beside it, as "name.simx.stash" (a file that
    /// does not end in ".simx", so it is never listed as a simulation).
    /// </summary>
    [Export(typeof(IVersionManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class VersionManager : IVersionManager
    {
        private const string StashSuffix = ".simx.stash";
        private readonly ISimulationRepository simulationRepository;

        [ImportingConstructor]
        public VersionManager(ISimulationRepository simulationRepository)
        {
            simulationRepository.ThrowIfNullArgument(nameof(simulationRepository));
            this.simulationRepository = simulationRepository;
        }

        private static string StashName(string simulationName) => simulationName + StashSuffix;

        public bool HasStash(string simulationName) => simulationRepository.Exist(StashName(simulationName));

        public void StashSimulation(string simulationName)
        {
            simulationRepository.Save(simulationRepository.Load(simulationName), StashName(simulationName));
        }

        public void DropSimulationStash(string simulationName)
        {
            simulationRepository.Delete(StashName(simulationName));
        }

        public void RevertSimulation(string simulationName)
        {
            simulationRepository.Save(simulationRepository.Load(StashName(simulationName)), simulationName);
            // The stash is deleted only after the save returns, so a save that throws leaves the
            // stash in place for another attempt.
            DropSimulationStash(simulationName);
        }

        public void RenameSimulation(string oldSimulationName, string newSimulationName)
        {
            XDocument stash = simulationRepository.Load(StashName(oldSimulationName));
            // The stashed document names the simulation it will be put back as.
            XElement nameElement = stash.Root?.Element(RepositoryConstants.XmlNameSpace + "Name");
            // A stash whose root has no Name element in the repository namespace is moved
            // unchanged.
            if (nameElement != null)
            {
                nameElement.Value = newSimulationName;
            }

            simulationRepository.Save(stash, StashName(newSimulationName));
            DropSimulationStash(oldSimulationName);
        }
    }
}
