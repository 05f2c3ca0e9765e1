/*
 * Runs a snapshot apply requested by a client. Options come from the parsed request with defaults,
 * the call returns Saved.No at once, and a background task applies the snapshot through the
 * simulation's compare manager. The outcome goes back to the requesting session only, as a new
 * item on a long-operation unit of work built from the request's operation id.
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
    [ExportUOWPayloadRunner(typeof(SnapshotApplyData))]
    public class SnapshotApplyDataRunner : UOWPayloadRunner<SnapshotApplyData>
    {
        protected override Task<Saved> ProcessUnitOfWork(UnitOfWorkMsg work, int sessionId, ISimulationManager simulationManager,
           SnapshotApplyData parseData, bool canTrackUndoRedo = false)
        {
            string snapshotName = parseData.Snapshot;
            string[] selection = parseData.SelectedVariableParams;
            // Missing options fall back to a tolerance of 1e-6, with every mismatch and include
            // flag on.
            double tolerance = parseData.Tolerance ?? 1e-6;
            bool isValueMismatchOpted = parseData.IsValueMismatchOpted ?? true;
            bool isSpecificationMismatchOpted = parseData.IsSpecificationMismatchOpted ?? true;
            bool isIncludeOrphansOpted = parseData.IsIncludeOrphansOpted ?? true;
            bool isIncludeCalculatedOpted = parseData.IsIncludeCalculatedOpted ?? true;

            var simulation = simulationManager.FindSimulation(parseData.SimulationName);

            // Without a snapshot name nothing is started and the client gets no reply.
            if (string.IsNullOrEmpty(parseData.Snapshot))
            {
                return Task.FromResult(Saved.No);
            }
            
            // The task is not awaited; a failure in parsing the id is not reported to the caller.
            Task.Run(async() =>
            {
                // The operation id arrives as text and is parsed with the invariant culture, e.g.
                // "42" gives 42, to key the long-operation message.
                var uow = AssembleChildItemMsgVisitor.CreateLongOperationUnitOfWorkMsg(long.Parse(parseData.LongOperationId, CultureInfo.InvariantCulture));
                string compareJsonText = null;
                try
                {
                    // The selection is null when the request named no variables, and it is passed
                    // on unchanged.
                    compareJsonText = await simulation.GetSnapshotCompareManager()
                        .ApplySnapshot(snapshotName, isSpecificationMismatchOpted, isValueMismatchOpted, isIncludeOrphansOpted, isIncludeCalculatedOpted, tolerance, selection);
                }
                catch (Exception)
                {
                    // A failed apply is still answered, with no result, so the client's wait for
                    // it ends.
                }
                // The reply reuses the provider's item type and the snapshot name; its result
                // string is null when the apply threw.
                uow.NewItems = new[]
                {
                    new ItemMsg
                    {
                        ObjectId = simulation.ObjectId,
                        Name = simulation.Name,
                        ItemType = "Simulation.SnapshotCompareApply",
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

            return Task.FromResult(Saved.No);
        }
    }
}
