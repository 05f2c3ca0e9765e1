/*
 * Runs a snapshot comparison. Options are read with defaults and Saved.No is returned at once. A
 * background task then calls the simulation's compare manager and sends its JSON result to the
 * requesting session, as a new item on a long-operation unit of work. Unlike the apply runner,
 * there is no variable selection and the compare call is not awaited, because CompareSnapshot
 * returns the text directly.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

using Ixvoto.Utilities.Saving;

using NextGenServices.Contract.ISimSessionService.Messages;

using SimCentral.Server.ApplicationServices.UoWProcessor;
using SimCentral.Server.ApplicationServices.UoWProcessor.Extensibility;
using SimCentral.Server.SimulationBuilding.Engineering.Snapshots;
using SimCentral.Server.SimulationBuilding.Engineering.Visitors;
using SimCentral.Server.SimulationBuilding.Managers;

namespace SimCentral.Server.FrontEnd.Entities.SnapshotCompare
{
    [ExportUOWPayloadRunner(typeof(SnapshotCompareData))]
    public class SnapshotCompareDataRunner : UOWPayloadRunner<SnapshotCompareData>
    {
        protected override Task<Saved> ProcessUnitOfWork(UnitOfWorkMsg work, int sessionId, ISimulationManager simulationManager,
            SnapshotCompareData parseData, bool canTrackUndoRedo = false)
        {
            // The simulation is looked up before the snapshot check, so the lookup runs even for
            // requests that are then dropped.
            var simulation = simulationManager.FindSimulation(parseData.SimulationName);

            string snapshotName = parseData.Snapshot;
            // A request that carries no options compares with tolerance 1e-6 and with every flag
            // on.
            double tolerance = parseData.Tolerance ?? 1e-6;
            bool isValueMismatchOpted = parseData.IsValueMismatchOpted ?? true;
            bool isSpecificationMismatchOpted = parseData.IsSpecificationMismatchOpted ?? true;
            bool isIncludeOrphansOpted = parseData.IsIncludeOrphansOpted ?? true;
            bool isIncludeCalculatedOpted = parseData.IsIncludeCalculatedOpted ?? true;

            // An empty snapshot name ends the request with no background work and no reply.
            if (string.IsNullOrEmpty(parseData.Snapshot))
            {
                return Task.FromResult(Saved.No);
            }

            // The task is not awaited, so errors in parsing the id never reach the caller.
            Task.Run(() =>
            {
                var uow = AssembleChildItemMsgVisitor.CreateLongOperationUnitOfWorkMsg(long.Parse(parseData.LongOperationId,
                    CultureInfo.InvariantCulture));
                string compareJsonText = null;
                try
                {
                    compareJsonText = simulation.GetSnapshotCompareManager().CompareSnapshot(snapshotName,
                        isSpecificationMismatchOpted, isValueMismatchOpted, isIncludeOrphansOpted, isIncludeCalculatedOpted, tolerance);
                }
                catch (Exception)
                {
                    // A failed compare is still answered, with no result, so the client's wait for
                    // it ends.
                }
                // The reply echoes the snapshot name; CompareResultsJsonString stays null if the
                // compare threw.
                uow.NewItems = new[]
                {
                    new ItemMsg
                    {
                        ObjectId = simulation.ObjectId,
                        Name = simulation.Name,
                        ItemType = "Simulation.SnapshotCompare",
                        Strings = new Dictionary<string, string>()
                        {
                            { "Snapshot", snapshotName },
                            {
                                "CompareResultsJsonString", compareJsonText
                            }
                        }
                    }
                };

                simulationManager.Communication.NotifyClient(sessionId, this, uow);
            });

            // Saved.No is returned whether or not any work was started.
            return Task.FromResult(Saved.No);
        }
    }
}
