using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>
    /// The list of internal methods and functions for the Simulation
    /// </summary>
    internal interface IInternalSimulation
    {
        /// <summary>
        /// These setters are internal, so only data services can change the simulation's solve
        /// state flags.
        /// </summary>
        bool IsSimulationStale { set; }
        bool IsSimulationSquare { set; }
        bool IsSimulationSolved { set; }

        /// <summary>
        /// Changes the slate that the named owner uses.
        /// </summary>
        void ChangeSlate(string slateOwner, string slate);
        bool IsSnapshotApplied { set; }

        /// <summary>
        /// Applies one entity parsed from a server message to the simulation.
        /// </summary>
        void ProcessEntity(EntityParser entity);
        void DeleteSlateObject(string removedSlateName);
    }
}
