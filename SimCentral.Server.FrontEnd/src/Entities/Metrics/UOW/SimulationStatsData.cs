using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

using Ixvoto.Utilities.Saving;

using NextGenServices.Contract.ISimSessionService.Messages;

using SimCentral.Server.ApplicationServices.UoWProcessor;
using SimCentral.Server.ApplicationServices.UoWProcessor.Extensibility;
using SimCentral.Server.SimulationBuilding.Engineering.Visitors;
using SimCentral.Server.SimulationBuilding.Managers;

namespace SimCentral.Server.FrontEnd.Entities.Metrics.UOW
{
    /// <summary>
    /// A request for the simulation's solver statistics; the reply goes to the long operation it names.
    /// </summary>
    public class SimulationStatsData : ItemMsgBasedSimulationData
    {
        public SimulationStatsData(ItemMsg msg) : base(msg)
        {
        }

        public string LongOperationId => GetString("LongOperationId");
    }

    /// <summary>
    /// Replies to the requesting session with the statistics of the simulation's last analysis and solve: the
    /// largest block's equations, the blocks, the iterations (the solver's, weighted by the blocks' equations),
    /// the equations, the free variables in no equation and, when the homotopy solver ran, its iterations.
    /// </summary>
    [ExportUOWPayloadRunner(typeof(SimulationStatsData))]
    public class SimulationStatsRunner : UOWPayloadRunner<SimulationStatsData>
    {
        protected override Task<Saved> ProcessUnitOfWork(UnitOfWorkMsg work, int sessionId, ISimulationManager simulationManager,
            SimulationStatsData parseData, bool canTrackUndoRedo = false)
        {
            var simulation = simulationManager.FindSimulation(parseData.SimulationName);
            var solnSimulation = simulation.SolnSimulation;
            var blocks = solnSimulation.SystemSolver.AllModels;
            var ints = new Dictionary<string, int>
            {
                { "LargestBlock", blocks.Max(block => block.EquationCount) },
                { "BlockCount", blocks.Count },
                { "IterationCount", solnSimulation.SystemSolver.IterationCount },
                { "EquationCount", solnSimulation.Analyzable.SolnEquations.Count },
                { "OrphanVariableCount", solnSimulation.Analyzable.FreeOrphanVariablesCount },
            };
            if (solnSimulation.Statistics.HomotopyIterationCount.HasValue)
            {
                ints["HomotopyIterationCount"] = solnSimulation.Statistics.HomotopyIterationCount.Value;
            }

            var uow = AssembleChildItemMsgVisitor.CreateLongOperationUnitOfWorkMsg(long.Parse(parseData.LongOperationId, CultureInfo.InvariantCulture));
            uow.NewItems = new[]
            {
                new ItemMsg
                {
                    ObjectId = simulation.ObjectId,
                    Name = simulation.Name,
                    ItemType = "Simulation.SimulationStats",
                    Ints = ints
                }
            };

            simulationManager.Communication.NotifyClient(sessionId, this, uow);
            return Task.FromResult(Saved.No);
        }
    }
}
