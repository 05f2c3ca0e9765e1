/*
 * Handles a unit-of-work message that checks whether a simulation's main flowsheet has missing
 * model types and, if so, tells the requesting session's client. The provider builds a
 * CheckForMissingModelsMessage from the name of the first dirty item and returns null for new or
 * removed items. The runner, registered for that payload type, finds the simulation by that name,
 * holds a RequiredSimLocker during the check and sends the notification only when the list is
 * non-empty. It always reports Saved.No.
 */
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.ApplicationServices.UoWProcessor;
using SimCentral.Server.ApplicationServices.UoWProcessor.Extensibility;
using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;

namespace SimCentral.Server.FrontEnd.Commands.Simulation
{
    public class CheckForMissingModelsMessage : BaseSimulationData
    {

    }

    [ExportUOWPayloadRunner(typeof(CheckForMissingModelsMessage))]
    public class CheckForMissingModelsMessageDataRunner : UOWPayloadRunner<CheckForMissingModelsMessage>
    {
        [ImportingConstructor]
        public CheckForMissingModelsMessageDataRunner()
        {
        }

        protected override Task<Ixvoto.Utilities.Saving.Saved> ProcessUnitOfWork(UnitOfWorkMsg work, int sessionId, ISimulationManager simulationManager, CheckForMissingModelsMessage parseData, bool canTrackUndoRedo = false)
        {
            var simulation = simulationManager.FindSimulation(parseData.SimulationName);
            // The locker is created with true here, while the opening check in
            // CheckForOpeningMessageDataRunner passes false.
            using (new RequiredSimLocker(simulation, true))
            {
                if (simulation.MainFlowsheet.MissingModelTypes.Any())
                {
                    simulation.NotifyClientForMissingModelTypes(simulation.MainFlowsheet.MissingModelTypes, sessionId);
                }
                // Only a notification is sent and nothing in the simulation is changed, so
                // Saved.No is returned whether or not anything was missing.
                return Task.FromResult(Ixvoto.Utilities.Saving.Saved.No);
            }
        }
    }

    [Export(typeof(IUOWProvider))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CheckForMissingModelsMessageProvider : IUOWProvider
    {
        public string ItemType
        {
            get { return "Simulation.CheckForMissingModelsMessage"; }
        }

        public IBaseSimulationData ParseDirtyItem(UnitOfWorkMsg work)
        {
            // Requires at least one dirty item; an empty DirtyItems array throws
            // IndexOutOfRangeException, and any further dirty items are ignored.
            ItemMsg item = work.DirtyItems[0];

            return new CheckForMissingModelsMessage
            {
                SimulationName = item.Name
            };
        }

        public IBaseSimulationData ParseNewItem(UnitOfWorkMsg work)
        {
            return null;
        }

        public IBaseSimulationData ParseRemovedItem(UnitOfWorkMsg work)
        {
            return null;
        }
    }
}
