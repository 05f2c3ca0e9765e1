using JetBrains.Annotations;
using MoreLinq;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Visitors;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Resources;
using SimCentral.Server.SimulationBuilding.UndoEngine;
using System.Linq;
using System.Threading.Tasks;

namespace SimCentral.Server.ApplicationServices.UndoEngine
{
    /// <summary>
    /// Replays a change of object positions, sending model items, variable references and connector
    /// works separately.
    /// </summary>
    public class PositionChangedCommand : UndoRedoCommand
    {
        /// <summary>
        /// Create an instance of <see cref="UndoRedoCommand"/>
        /// </summary>
        public PositionChangedCommand(ISimObject simObject, Changeset changeset,
                                       IUndoRedoCommandAssembler assembler, ISimulation simulation) : 
            base(changeset, assembler, simObject, simulation)
        {
        }

        [MustUseReturnValue]
        public override Task<AnalyzeAndSolveResult> Execute(int sessionId) 
        {
            return UpdateUnitOfWorkAndExecute("New");
        }

        [MustUseReturnValue]
        public override Task<AnalyzeAndSolveResult> Unexecute(int sessionId) 
        {
            // Tracking happens before the "Old" work is replayed, as in the move command; this
            // command takes no simulation lock itself.
            Assembler.TrackBeforeUndo(Changeset, Simulation);
            return UpdateUnitOfWorkAndExecute("Old");
        }

        [MustUseReturnValue]
        private Task<AnalyzeAndSolveResult> UpdateUnitOfWorkAndExecute(string key)
        {
            UnitOfWorkMsg updatedWork = Changeset.UnitOfWorkMsgPair[key];

            // Object ids are updated before the items are split, so both groups carry the
            // refreshed ids.
            UpdateObjectIdForModelMsgs(updatedWork);

            // UnitModels have VariableReference ItemMsgs. UnitModel's parent should only handle non-VariableReference ItemMsgs
            // process VariableReference messages seperately
            var variableReferenceMsgs = updatedWork.DirtyItems.Where(dirtyItem => dirtyItem.ItemType == "VariableReference");
            // Only this group is materialised; the variable-reference query stays deferred and is
            // enumerated once, inside UpdateVariableReference.
            var nonVariableReferenceMsgs = updatedWork.DirtyItems.Where(dirtyItem => dirtyItem.ItemType != "VariableReference").ToArray();

            // UnitModels have VariableReference ItemMsgs. and UnitModel's parent should only handle non-VariableReference ItemMsgs
            return UpdateModelPositionChange(nonVariableReferenceMsgs, updatedWork)
                .With(UpdateVariableReference(variableReferenceMsgs))
                .With(UpdateModelConnector(key));
        }

        [MustUseReturnValue]
        private Task<AnalyzeAndSolveResult> UpdateModelPositionChange
            (System.Collections.Generic.IEnumerable<ItemMsg> nonReferenceItems, UnitOfWorkMsg updatedWork)
        {
            // Only the items get to be added to the new unit of work should return
            UnitOfWorkMsg workParent = AssembleChildItemMsgVisitor.CreateEmptyUnitOfWorkMsg(ParentObject);
            // The new parent unit of work copies the item type so it is processed as the same kind
            // of command.
            workParent.ItemType = updatedWork.ItemType;

            foreach (var work in nonReferenceItems)
            {
                workParent.AddDirtyItem(work);
            }
            // reset the parent's ids to its original setting. This way 
            // when it is executed, the solver pick its containing simulation. 
            // If we didn't reset the ids, parentSimObject will have been 
            // incorrectly set to the simulation's original flowsheet por
            // processing work
            workParent.OwnersId = null;
            return ProcessUnitOfWork(workParent);
        }

        [MustUseReturnValue]
        private Task<AnalyzeAndSolveResult> UpdateVariableReference(System.Collections.Generic.IEnumerable<ItemMsg> workItems)
        {
            var result = AnalyzeAndSolveResult.CompletedTask;

            // Since UnitModel have Variable References to the inner structure Capes the VariableReferences have to be sent to the inner Cape
            foreach (var workItem in workItems)
            {
                // Each reference is sent to the owner of the object it names, so an id with no
                // matching child fails here.
                var variableOwner = (Simulation.GetChildByHandle(workItem.ObjectId).Owner);
                var work = AssembleChildItemMsgVisitor.CreateEmptyUnitOfWorkMsg(variableOwner);
                work.AddDirtyItem(workItem);
                // reset the parent's ids to its original setting. This way 
                // when it is executed, the solver pick its containing simulation. 
                // If we didn't reset the ids, parentSimObject will have been 
                // incorrectly set to the simulation's original flowsheet por
                // processing work

                work.OwnersId = null;
                // Results are chained with With so the caller gets one task covering every
                // reference.
                result = result.With(ProcessUnitOfWork(work));
            }

            return result;
        }

        [MustUseReturnValue]
        private Task<AnalyzeAndSolveResult> UpdateModelConnector(string key)
        {
            var result = AnalyzeAndSolveResult.CompletedTask;

            var updatedWorks = Changeset.GetGroupOfWorks(key);
            // A changeset with no grouped works for this key has no connectors to replay.
            if (updatedWorks == null)
            {
                return result;
            }

            // Since UnitModel have ConnectorMsgs to the inner structure Capes the ConnectorMsgs have to be sent to the inner Cape
            foreach (var uom in updatedWorks)
            {
                result = result.With(ExecuteDirtyItem(uom));
            }

            return result;
        }

        [MustUseReturnValue]
        private Task<AnalyzeAndSolveResult> ExecuteDirtyItem(UnitOfWorkMsg work)
        {
            // The work's namespace and name key identify the flowsheet it belongs to.
            PrimaryKey flowsheetName = new PrimaryKey(work.Namespace, work.NameKey);

            //eliminate flowsheets that are not in current simulation
            if (Simulation.PrimaryKeyDictionary.ContainsName(flowsheetName))
            {
                // Works for flowsheets not found in this simulation are skipped and give a
                // completed task.
                return ProcessUnitOfWork(work);
            }
            return AnalyzeAndSolveResult.CompletedTask;
        }

        private void UpdateObjectIdForModelMsgs(UnitOfWorkMsg updatedWork)
        {
            foreach (var dr in updatedWork.DirtyItems)
            {
                UpdateItemMessageObjectId(dr);
            }
        }
    }
}
