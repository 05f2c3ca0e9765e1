using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Managers;

namespace SimCentral.Server.SimulationBuilding.Engineering.Snapshots
{
    public partial class Snapshot
    {
        /// <summary>
        /// Gives the snapshot the description a unit of work sets, logged as the user's command.
        /// </summary>
        public void UpdateDescription(string description, ISimulation simulation, UnitOfWorkMsg work)
        {
            SimManager.LogUserCommand(simulation, "change description of snapshot " + this.Name, false);
            this.Description = description;
            this.Revision++;
        }
    }
}
