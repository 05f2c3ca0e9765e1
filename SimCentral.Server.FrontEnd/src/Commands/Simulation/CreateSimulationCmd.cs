/*
 * Creates a new simulation for the session from a creator and a template id, attaches an undo
 * engine, logs the command and answers with a SimulationMsg describing the new simulation.
 */
using NextGenServices.Contract.ISimSessionService.Messages;

using SessionSimulationMode = NextGenServices.Contract.ISimSessionService.Messages.SimulationMode;

using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Factory;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;

namespace SimCentral.Server.FrontEnd.Commands.Simulation
{
    public class CreateSimulationCmd : Command
    {
        private readonly string creator;
        private readonly string templateId;

        public CreateSimulationCmd(Shared.SessionDetail sessionDetail, string creator, string templateId) : base(sessionDetail)
        {
            this.creator = creator;
            this.templateId = templateId;
        }

        protected override void ExecuteTask(out IResponse response)
        {
            ISimulation simulation = SimulationBuildingFactory.CreateSimulation(this.SessionDetail.SessionId, this.creator, this.templateId);
            // A fresh SimulationUndoRedo is always attached here, replacing any that the factory
            // may have set.
            simulation.SimulationUndoRedo = new ApplicationServices.UndoEngine.SimulationUndoRedo(simulation);
            SimManager.LogUserCommand(simulation, "create simulation " + simulation.Name);
            response = CreateSimulationMsg(simulation);
        }

        /// <summary>
        /// Mode is always Process. CurrentSlateName joins the owner and slate names with no
        /// separator, so owner Site and slate A give SiteA. The casts require the factory's result
        /// to be an ISimulationInternal.
        /// </summary>
        private static IResponse CreateSimulationMsg(ISimulation simulation)
        {
            return new SimulationMsg()
            {
                Name = simulation.Name,
                Fsmsg = new FlowsheetMsg() { Name = ((ISimulationInternal)simulation).MainIFlowsheet.Name },
                Mode = SessionSimulationMode.Process,
                CurrentSlateName = simulation.CurrentSlateOwnerName + ((ISimulationInternal)simulation).CurrentSlateName,
                ObjectId = simulation.ObjectId,
                SolveSufficiencyMode = ((ISimulationInternal)simulation).SolveSufficiencyMode,
            };
        }
    }
}
