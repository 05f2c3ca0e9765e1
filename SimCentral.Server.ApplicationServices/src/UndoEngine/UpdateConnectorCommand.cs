/*
 * Replays a recorded connector change for redo or undo, using the "New" or "Old" entry of the
 * changeset. The chosen unit of work is adjusted according to whether it holds removed, new or
 * dirty items. A dirty-item change also builds and runs a separate "GraphicalObject" unit of work
 * for the parent canvas. Any variable-reference work is chained on, and the result tasks are
 * combined with With. Snapshots are reverted only after the work tasks are created.
 */
using System.Threading.Tasks;
using JetBrains.Annotations;
using Ixvoto.Utilities;
using SimCentral.Server.ApplicationServices.UndoEngine.Assemblers;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using NextGenServices.Contract.ISimSessionService.Messages;

namespace SimCentral.Server.ApplicationServices.UndoEngine
{
    /// <summary>
    /// This command manages undo/redo commands for a connector update. 
    /// </summary>
    public class UpdateConnectorCommand:UndoRedoCommand
    {
        #region Constructor

        /// <summary>
        /// UpdateConnectorCommand constructor.
        /// </summary>
        /// <param name="changeset"></param>
        /// <param name="assembler"></param>
        /// <param name="simObject"></param>
        /// <param name="simulation"></param>
        public UpdateConnectorCommand(Changeset changeset, IUndoRedoCommandAssembler assembler, ISimObject simObject, ISimulation simulation)
            : base(changeset, assembler, simObject, simulation)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// This method handles the command when user clicks on redo button
        /// </summary>
        /// <param name="sessionId"></param>
        /// <returns></returns>
        [MustUseReturnValue]
        public override Task<AnalyzeAndSolveResult> Execute(int sessionId)
        {
            // The work task is created first, and the "New" snapshot is reverted afterwards; if no
            // snapshot is stored under the key, nothing is reverted.
            var analyzeAndSolveResultTask = UpdateUnitOfWorkAndExecute("New");

            if (Changeset.SnapshotsPair.TryGetValue("New", out ISnapshot snapshot))
                snapshot.RevertUpdates(true);

            return analyzeAndSolveResultTask;
        }

        /// <summary>
        /// This method handles the command when user clicks on Undo button
        /// </summary>
        /// <param name="sessionId"></param>
        [MustUseReturnValue]
        public override Task<AnalyzeAndSolveResult> Unexecute(int sessionId)
        {
            // Tracking happens before the "Old" work is built, so the assembler sees the state as
            // it was before the undo.
            Assembler.TrackBeforeUndo(Changeset, Simulation);

            var analyzeAndSolveResultTask = UpdateUnitOfWorkAndExecute("Old");

            if (Changeset.SnapshotsPair.TryGetValue("Old", out ISnapshot snapshot))
                snapshot.RevertUpdates(true);

            return analyzeAndSolveResultTask;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// This method updates the UoW and executes it based on undo redo option.
        /// </summary>
        /// <param name="key">String value indicating old or new changeset event</param>
        [MustUseReturnValue]
        private Task<AnalyzeAndSolveResult> UpdateUnitOfWorkAndExecute(string key)
        {
            Task<AnalyzeAndSolveResult> graphicalPropertiesAnalyzeAndSolveResult = null;
            var updatedWork = Changeset.UnitOfWorkMsgPair[key];
            
            // The branches exclude each other, with removed items checked before new and dirty
            // ones; for example, a work holding both removed and dirty items takes only the first
            // branch. Only element 0 of each array is adjusted.
            if (UndoEngineUtilities.HasRemovedItems(updatedWork))
                UpdateItemMessageObjectId(updatedWork.RemovedItems[0]);
            else if (UndoEngineUtilities.HasNewItems(updatedWork)) 
                UpdateUoWWithGraphicalPropertiesForNewItem(updatedWork);
            else if (UndoEngineUtilities.HasDirtyItems(updatedWork))
            {
                // The graphical work is built from the assembler's own unit of work, not from
                // updatedWork, and it runs before the dirty item's object id is updated.
                graphicalPropertiesAnalyzeAndSolveResult =
                    ExecuteWorkForGraphicalObject(PrepareUoWForGraphicalProperty(updatedWork));
                UpdateItemMessageObjectId(updatedWork.DirtyItems[0]);
            }

            var analyzeAndSolveResultTask = ProcessUnitOfWork(updatedWork)
                .With(PrepareAndExecuteUowForVariableReferences(key));

            // The partial snapshot is reverted only for work that has new items, after its
            // processing task has been created.
            if (UndoEngineUtilities.HasNewItems(updatedWork))
                RevertPartialSnapshotsPair(key);

            // With no graphical task, the main task is returned alone; otherwise the graphical
            // task is chained ahead of it.
            return graphicalPropertiesAnalyzeAndSolveResult == null
                ? analyzeAndSolveResultTask
                : graphicalPropertiesAnalyzeAndSolveResult.With(analyzeAndSolveResultTask);
        }

        private void RevertPartialSnapshotsPair(string key)
        {
            if (Changeset.PartialSnapshotsPair.TryGetValue(key, out var partialSnapshot))
                partialSnapshot.RevertSnapshot();
        }

        [MustUseReturnValue]
        private Task<AnalyzeAndSolveResult> ExecuteWorkForGraphicalObject(UnitOfWorkMsg graphicalObjectWork)
        {
            Task<AnalyzeAndSolveResult> analyzeAndSolveResultTask = null;

            // The key is built from the namespace and the composed NameKey that
            // PrepareUoWForGraphicalProperty set.
            var pk = new PrimaryKey(graphicalObjectWork.Namespace, graphicalObjectWork.NameKey);

            if (Simulation.PrimaryKeyDictionary.TryGetValueFromName(pk, out var simObject))
            {
                graphicalObjectWork.ObjectId = simObject.ObjectId;
                analyzeAndSolveResultTask = ProcessUnitOfWork(graphicalObjectWork);
            }

            // If the name lookup fails, a completed task is returned, so the caller's With still
            // receives a non-null task.
            return analyzeAndSolveResultTask ?? AnalyzeAndSolveResult.CompletedTask;
        }

        private UnitOfWorkMsg PrepareUoWForGraphicalProperty(UnitOfWorkMsg updatedWork)
        {
            // The as-cast yields null for any other assembler type, which the assertion then
            // reports.
            var connectorCommandAssembler = Assembler as UndoRedoConnectorCommandAssembler;
            AssertUtilities.IsNotNull(connectorCommandAssembler); 

            var graphicalObjectWork = UndoEngineUtilities.CreateUowMsgHeader(connectorCommandAssembler.UnitOfWork);

            connectorCommandAssembler.ProcessDirtyItems(graphicalObjectWork);

            var dirtyItem = graphicalObjectWork.DirtyItems[0];
            // The name is captured before the item is renamed to "ParentCanvas", because the
            // composed key needs the original name.
            var currentName = dirtyItem.Name;

            UpdateItemMessageForGraphicalProperties(dirtyItem);

            dirtyItem.ItemType = "GraphicalObject";
            dirtyItem.Name = "ParentCanvas";
            // For example, NameKey "Flowsheet1" and item name "Pipe1" give "Flowsheet1.Pipe1".
            graphicalObjectWork.NameKey = updatedWork.NameKey + "." + currentName;
            
            return graphicalObjectWork;
        }

        private void UpdateUoWWithGraphicalPropertiesForNewItem(UnitOfWorkMsg updatedWork)
        {
            var newItem = updatedWork.NewItems[0];
            AssertUtilities.IsNotNull(newItem);
            // The recorded id and revision are replaced with 0 and -1 before the graphical
            // properties are applied.
            newItem.ObjectId = 0;
            newItem.ObjectRevision = -1;

            UpdateItemMessageForGraphicalProperties(newItem);
        }
        #endregion
    }
}
