namespace SimCentral.Server.Repository.Interfaces
{
    /// <summary>
    /// Keeps the saved version of a simulation as it was when it was opened (its stash), so that closing it
    /// with "discard changes" can put that version back.
    /// </summary>
    public interface IVersionManager
    {
        bool HasStash(string simulationName);

        /// <summary>Keeps the simulation's saved version as its stash.</summary>
        void StashSimulation(string simulationName);

        void DropSimulationStash(string simulationName);

        /// <summary>Puts the stashed version back as the simulation's saved version and drops the stash.</summary>
        void RevertSimulation(string simulationName);

        /// <summary>The stash follows the simulation to its new name.</summary>
        void RenameSimulation(string oldSimulationName, string newSimulationName);
    }
}
