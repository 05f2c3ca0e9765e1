using NewCode;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SolveWorkflow
{
    /// <summary>
    /// Interface for an step in the flattener process.  An flatten step generates equations and populates the data required for solving (both reads and maps from the database too)
    /// for use by the actual solver.
    /// </summary>
    public interface IFlattenStep
    {
        /// <summary>
        /// Returns a bool result. model may be null.
        /// </summary>
        bool Execute(ISimulationActivities simulationActivities, ISimulation simulation, IModelBase? model);
    }
}
