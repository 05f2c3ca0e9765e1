/*
 * Handles a unit-of-work message that tells the client to show specification analysis for a
 * simulation whose main flowsheet is not correctly specified. The provider builds a
 * CheckForOpeningMessage from the first dirty item's name and returns null for new or removed
 * items. The runner finds the simulation by that name and, while a RequiredSimLocker is held,
 * notifies the client only when both conditions below hold. It always reports Saved.No.
 */
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.ApplicationServices.UoWProcessor;
using SimCentral.Server.ApplicationServices.UoWProcessor.Extensibility;
using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.SimulationBuilding.Engineering.Logs;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;

namespace SimCentral.Server.FrontEnd.Commands.Simulation
{
    public class CheckForOpeningMessage : BaseSimulationData
    {

    }

    [ExportUOWPayloadRunner(typeof(CheckForOpeningMessage))]
    public class CheckForOpeningMessageDataRunner : UOWPayloadRunner<CheckForOpeningMessage>
    {
        [ImportingConstructor]
        public CheckForOpeningMessageDataRunner()
        {
        }

        protected override Task<Ixvoto.Utilities.Saving.Saved> ProcessUnitOfWork(UnitOfWorkMsg work, int sessionId, ISimulationManager simulationManager, CheckForOpeningMessage parseData, bool canTrackUndoRedo = false)
        {
            var simulation = simulationManager.FindSimulation(parseData.SimulationName);
            // The locker is created with false here, while the missing-models check passes true.
            using (new RequiredSimLocker(simulation, false))
            {
                // Either count being positive is enough: 0 over- and 2 under-specifications
                // passes, and 0 and 0 sends nothing.
                if (simulation.MainFlowsheet.NumberOfOverSpecifications > 0 || simulation.MainFlowsheet.NumberOfUnderSpecifications > 0)
                {
                    // A flowsheet that is over- or under-specified but has no specification log
                    // produces no notification.
                    if (SpecificationAnalysis.HasSpecificationLog(simulation))
                    {
                        simulation.NotifyClientForSpecAnalysis(true);
                    }
                }

                // Nothing is modified, so the result is Saved.No on every path.
                return Task.FromResult(Ixvoto.Utilities.Saving.Saved.No);

            }
        }
    }

    [Export(typeof(IUOWProvider))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CheckForOpeningMessageProvider : IUOWProvider
    {
        public string ItemType
        {
            get { return "Simulation.CheckForOpeningMessage"; }
        }

        public IBaseSimulationData ParseDirtyItem(UnitOfWorkMsg work)
        {
            // Requires at least one dirty item; an empty array throws IndexOutOfRangeException.
            ItemMsg item = work.DirtyItems[0];

            return new CheckForOpeningMessage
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
