/*
 * Undo/redo command for resetting values to their defaults, driven by the changeset's "New" and
 * "Old" unit-of-work groups. Execute replays the "New" group. Unexecute records undo tracking
 * first, replays the "Old" group, then processes the single merged "Old" unit of work. After that
 * it reverts the "Old" snapshot's updates. UpdateUoWGroups builds that merged unit of work as
 * messages arrive.
 */
namespace SimCentral.Server.ApplicationServices.UndoEngine
{
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using UoWProcessor;

    public class ResetValuesToDefaultParameterCommand : UndoRedoCommand
    {
        public ResetValuesToDefaultParameterCommand(
            ISimObject parentObject, 
            Changeset changeset, 
            IUndoRedoCommandAssembler assembler, 
            ISimulation simulation)
            : base(changeset, assembler, parentObject, simulation)
        {
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "This is intended to be the catch-all error catcher.  While not best-practice, this is very intentional so shut off this warning.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "This is intended to be the catch-all error catcher.  While not best-practice, this is very intentional so shut off this warning.")]
        [JetBrains.Annotations.MustUseReturnValueAttribute]
        public override Task<AnalyzeAndSolveResult> Execute(int sessionId)
        {
            // Redo replays only the work recorded under the "New" key; the session id is not used.
            return this.ExecuteUnitOfWorkOnUndoRedo("New");
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "This is intended to be the catch-all error catcher.  While not best-practice, this is very intentional so shut off this warning.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "This is intended to be the catch-all error catcher.  While not best-practice, this is very intentional so shut off this warning.")]
        [JetBrains.Annotations.MustUseReturnValueAttribute]
        public override Task<AnalyzeAndSolveResult> Unexecute(int sessionId)
        {
            // Runs before any old work is replayed.
            this.Assembler.TrackBeforeUndo(this.Changeset, this.Simulation);

            var taskList = this.ExecuteUnitOfWorkOnUndoRedo("Old");

            List<UnitOfWorkMsg> previousWorks = this.Changeset.GetGroupOfWorks("Old");
            if (previousWorks != null && previousWorks.Count > 0)
            {
                // Only the first entry of the "Old" group is processed, because UpdateUoWGroups
                // folds every later message into it.
                taskList = taskList.With(this.ProcessUnitOfWork(previousWorks[0]));
            }

            // Undo all further unit of work processor binding.
            this.Changeset.SnapshotsPair["Old"].RevertUpdates(true);

            // Falls back to an already completed result when the replay produced no task.
            return taskList ?? AnalyzeAndSolveResult.CompletedTask;
        }

        /// <summary>
        /// The first message becomes the only entry of the "Old" group. Each later message adds
        /// just its first dirty item to that entry; e.g. items [A,B], then a message with [C,D],
        /// gives [A,B,C].
        /// </summary>
        public override void UpdateUoWGroups(UnitOfWorkMsg unitOfWorkMsg)
        {
            List<UnitOfWorkMsg> unitOfWorks = this.Changeset.GetGroupOfWorks("Old");
            if (unitOfWorks == null)
            {
                unitOfWorks = new List<UnitOfWorkMsg>();
                this.Changeset.AddGroupOfWorks("Old", unitOfWorks);

                unitOfWorks.Add(unitOfWorkMsg);
            }
            else
            {
                // Each later message must carry at least one dirty item, or this index throws.
                ItemMsg itemMsg = unitOfWorkMsg.DirtyItems[0];
                var itemMsgs = unitOfWorks[0].DirtyItems;

                Array.Resize<ItemMsg>(ref itemMsgs, itemMsgs.Length + 1);

                itemMsgs[itemMsgs.Length - 1] = itemMsg;

                // Array.Resize gives back a new, larger array, so it is written back to replace
                // the entry's old one.
                unitOfWorks[0].DirtyItems = itemMsgs;
            }
        }
    }
}
