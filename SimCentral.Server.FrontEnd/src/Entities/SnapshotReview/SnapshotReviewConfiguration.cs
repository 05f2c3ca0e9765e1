/*
 * Carries a snapshot review request and runs it. The configuration reads snapshot name, tolerance,
 * CSV flag and operation id from the item message. The runner finds the named snapshot, or
 * "$DefaultSnapshot" when none is named. It then either logs a review at once or, when given an
 * operation id, builds the review text on a background task and sends it out.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

using Ixvoto.Utilities.Saving;

using NextGenServices.Contract.ISimSessionService.Messages;

using SimCentral.Server.ApplicationServices.UoWProcessor;
using SimCentral.Server.ApplicationServices.UoWProcessor.Extensibility;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Visitors;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;
using SimCentral.Server.SimulationBuilding.SnapshotReview;

namespace SimCentral.Server.FrontEnd.Entities.SnapshotReview
{
    public class SnapshotReviewConfiguration : ItemMsgBasedSimulationData
    {
        public SnapshotReviewConfiguration(ItemMsg msg) : base(msg)
        {
        }

        public string Snapshot => GetString("Snapshot");

        /// <summary>
        /// Tolerance stays text and is handed to the review manager unparsed.
        /// </summary>
        public string Tolerance => GetString("Tolerance");

        /// <summary>
        /// The message must carry IsCsv, because reading Value of an empty nullable throws
        /// InvalidOperationException.
        /// </summary>
        public bool IsCsv => GetBool("IsCsv").Value;

        public string LongOperationId => GetString("LongOperationId");
    }

    [ExportUOWPayloadRunner(typeof(SnapshotReviewConfiguration))]
    public class SnapshotReviewRunner : UOWPayloadRunner<SnapshotReviewConfiguration>
    {
        protected override Task<Saved> ProcessUnitOfWork(UnitOfWorkMsg work, int sessionId, ISimulationManager simulationManager,
            SnapshotReviewConfiguration parseData, bool canTrackUndoRedo = false)
        {
            ISimulation simulation = simulationManager.FindSimulation(parseData.SimulationName);

            var tolerance = parseData.Tolerance;
            var snapshotName = string.IsNullOrEmpty(parseData.Snapshot) ? "$DefaultSnapshot" : parseData.Snapshot;
            // First throws when no snapshot has the chosen name, e.g. an empty request on a
            // simulation with no "$DefaultSnapshot".
            var snapshot = simulation.Snapshots.First(a => a.Name == snapshotName);

            // Without an operation id the review is only logged, synchronously, and IsCsv is
            // honoured.
            if (string.IsNullOrEmpty(parseData.LongOperationId))
            {
                ModelExtensionHelper.GetSnapshotReviewManager(simulation).LogSnapshotReview(snapshot, tolerance, parseData.IsCsv);
                return Task.FromResult(Saved.No);
            }
            
            Task.Run(() =>
            {
                var uow = AssembleChildItemMsgVisitor.CreateLongOperationUnitOfWorkMsg(long.Parse(parseData.LongOperationId, CultureInfo.InvariantCulture));
                // IsCsv isn't used on this path; the reply always carries the review under
                // "CsvReview".
                uow.NewItems = new[]
                {
                    new ItemMsg
                    {
                        ObjectId = simulation.ObjectId,
                        Name = simulation.Name,
                        ItemType = "Simulation.SnapshotReview",
                        Strings = new Dictionary<string, string>()
                        {
                            {
                                "CsvReview",
                                ModelExtensionHelper.GetSnapshotReviewManager(simulation)
                                    .GetSnapshotReview(snapshot, tolerance)
                            }
                        }
                    }
                };

                // This uses NotifyClients with no session id, unlike the compare runners, which
                // call NotifyClient with the session id.
                simulationManager.Communication.NotifyClients(this, uow);
            });

            return Task.FromResult(Saved.No);
        }
    }
}
