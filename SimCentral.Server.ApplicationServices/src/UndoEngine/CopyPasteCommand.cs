/*
 * Undoes and redoes an insert or paste by replaying the unit-of-work message that the changeset
 * stores under "New" for redo and "Old" for undo. Both directions take the simulation's write lock
 * and then rewrite the stored message. Removed model-like items get their object ids refreshed;
 * otherwise new items are reset. New items are then recreated, either by pasting the saved paste
 * source again or by processing the message and restoring partial and full snapshots. Other
 * messages are processed as they are, and any resulting task is joined with a variable-reference
 * unit of work.
 */
namespace SimCentral.Server.ApplicationServices.UndoEngine
{
    using System.Linq;
    using System.Threading.Tasks;

    using NextGenServices.Contract.ISimSessionService.Messages;

    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;

    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    using Ixvoto.Utilities.Logging;
    using Ixvoto.Utilities.Logging.Measure;

    using JetBrains.Annotations;

    /// <summary>
    /// Copy-Paste (Insert) Command
    /// </summary>
    public class CopyPasteCommand : UndoRedoCommand
    {
        #region Constructor
        public CopyPasteCommand(ISimObject simObject, Changeset changeset, IUndoRedoCommandAssembler assembler, PasteSource pasteSource, ISimulation simulation) :
            base(changeset, assembler, simObject, simulation)
        {
            this.pasteSource = pasteSource;
        }
        #endregion Constructor

        #region Public Methods
        [MustUseReturnValue, NotNull]
        public override Task<AnalyzeAndSolveResult> Execute(int sessionId)
        {
            // Timing is logged under the command and method names; with no simulation nothing runs
            // and an already completed result is returned.
            using (LogUtilities.DiagServerCmdLogging.Measure.Block("CopyPasteCommand", "Execute"))
            {
                Task<AnalyzeAndSolveResult> result = null;
                if (Simulation != null)
                {
                    try
                    {
                        // The lock is held while the stored message is rewritten and processed,
                        // and the finally block releases it even when processing throws.
                        Simulation.SimulationLock.EnterWrite();
                        result = this.UpdateUnitOfWorkAndExecute(sessionId, Changeset.NewSnapshot);
                    }
                    finally
                    {
                        Simulation.SimulationLock.ExitWrite();
                    }
                }
                return result ?? AnalyzeAndSolveResult.CompletedTask;
            }
        }

        [MustUseReturnValue, NotNull]
        public override Task<AnalyzeAndSolveResult> Unexecute(int sessionId)
        {
            Task<AnalyzeAndSolveResult> result = null;
            if (Simulation != null)
            {
                try
                {
                    Simulation.SimulationLock.EnterWrite();
                    // before UNDO of last event, track original Undo data in new dictionary
                    Assembler.TrackBeforeUndo(Changeset, Simulation);

                    result = this.UpdateUnitOfWorkAndExecute(sessionId, Changeset.OldSnapshot);
                }
                finally
                {
                    Simulation.SimulationLock.ExitWrite();
                }
            }
            return result ?? AnalyzeAndSolveResult.CompletedTask;
        }
        #endregion Public Methods

        #region Private Methods
        [MustUseReturnValue, NotNull]
        private Task<AnalyzeAndSolveResult> UpdateUnitOfWorkAndExecute(int sessionId, string key)
        {
            var isNewItem = false;
            // The dictionary indexer throws if the changeset holds no message for this key; a
            // message with removed items takes the first branch, so its new items are never reset.
            var updatedWork = this.Changeset.UnitOfWorkMsgPair[key];
            if (UndoEngineUtilities.HasRemovedItems(updatedWork))
            {
                UpdateObjectIdForModelMsgs(updatedWork);
            }
            else
            {
                UpdateUnitOfWorkForNewItem(updatedWork, out isNewItem);
            }

            return ExecuteUnitOfWork(sessionId, key, isNewItem);
        }

        private void UpdateObjectIdForModelMsgs(UnitOfWorkMsg updatedWork)
        {
            // Only removed items whose type is one of these five names get their object id
            // refreshed; others are left untouched.
            foreach (var remitem in updatedWork.RemovedItems.Where(t => t.ItemType == "Model" ||
                t.ItemType == "Variable" ||
                t.ItemType == "Parameter" ||
                t.ItemType == "VariableReference" ||
                t.ItemType == "Equation"))
            {
                UpdateItemMessageObjectId(remitem);
            }
        }

        private void UpdateUnitOfWorkForNewItem(UnitOfWorkMsg updatedWork, out bool isNewItem)
        {
            isNewItem = false;
            if (updatedWork.NewItems != null && updatedWork.NewItems.Length > 0)
            {
                PrepareUnitOfWorkForNewItem(updatedWork);

                isNewItem = true;
            }
        }

        private void PrepareUnitOfWorkForNewItem(UnitOfWorkMsg updatedWork)
        {
            foreach (var item in updatedWork.NewItems)
            {
                // Each new item loses its recorded identity, ObjectId 0 and ObjectRevision -1,
                // before its graphical properties are refreshed.
                item.ObjectId = 0;

                item.ObjectRevision = -1;
                UpdateItemMessageForGraphicalProperties(item);
            }
        }

        [MustUseReturnValue, NotNull]
        private Task<AnalyzeAndSolveResult> ExecuteUnitOfWork(int sessionId, string key, bool isNewItem)
        {
            Task<AnalyzeAndSolveResult> returnValue = null;
            if (isNewItem)
            {
                // With a paste source the data is pasted again at its saved position and no task
                // is kept, so the method returns a completed result and skips the
                // variable-reference step.
                if (pasteSource != null)
                {
                    Simulation.MainFlowsheet.Paste(sessionId, pasteSource.Data, pasteSource.Position, true);
                }
                else
                {
                    if (Changeset.SnapshotsPair.ContainsKey(key))
                    {
                        // The flag is raised only when a full snapshot exists for this key;
                        // RevertModelSnapshot checks it after processing, clears it and restores
                        // that snapshot.
                        Simulation.IsUndoNotRequiredAnalyzeAndSolve = true;
                    }

                    returnValue = this.ProcessUnitOfWork(Changeset.UnitOfWorkMsgPair[key]);
                    RevertPartialSnapshotsPair(key);
                    RevertModelSnapshot(key);
                }
            }
            else
            {
                var unitOfWorkMsg = Changeset.UnitOfWorkMsgPair[key];
                unitOfWorkMsg.OwnersId = null;
                returnValue = this.ProcessUnitOfWork(unitOfWorkMsg);
            }

            // The variable-reference unit of work is built only when processing returned a task,
            // because the conditional evaluates that branch only then.
            return returnValue != null ? returnValue.With(PrepareAndExecuteUowForVariableReferences(key)) : AnalyzeAndSolveResult.CompletedTask;
        }

        private void RevertModelSnapshot(string key)
        {
            if (Simulation.IsUndoNotRequiredAnalyzeAndSolve)
            {
                Simulation.IsUndoNotRequiredAnalyzeAndSolve = false;
                RevertFullSnapshot(key);
                UndoModelWhenSolveOnSufficiencyDisabled(key);
            }
        }

        private void RevertFullSnapshot(string key)
        {
            if (Changeset.SnapshotsPair.TryGetValue(key, out var snapshot))
            {
                snapshot.RevertUpdates(true);
            }
        }

        private void RevertPartialSnapshotsPair(string key)
        {
            if (Changeset.PartialSnapshotsPair.TryGetValue(key, out var partialSnapshot))
            {
                partialSnapshot.RevertSnapshot();
            }
        }

        private void UndoModelWhenSolveOnSufficiencyDisabled(string key)
        {
            // Outside dynamics mode, with solve on sufficiency disabled, a solve runs in
            // sufficiency mode and the snapshot updates are reverted again afterwards.
            if (Simulation.CurrentSimulationMode != SimulationMode.Dynamics && Simulation.IsSolveOnSufficiencyDisabled)
            {
                Simulation.OnSolve(Simulation.SolveSufficiencyMode);
                Changeset.SnapshotsPair[key].RevertUpdates(true);
            }
        }

        #endregion Private Methods

        /// <summary>
        /// Null when the command did not come from a paste, which sends new items down the
        /// process-and-revert path.
        /// </summary>
        readonly PasteSource pasteSource;
    }
}
