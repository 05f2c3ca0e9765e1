using System.Threading.Tasks;

using JetBrains.Annotations;

using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.ApplicationServices.UndoEngine
{
    public class UpdateNonRealParameterCommand : UndoRedoCommand
    {
        public UpdateNonRealParameterCommand(Changeset changeset, IUndoRedoCommandAssembler assembler, 
        ISimObject simObject, ISimulation simulation)
        : base(changeset, assembler, simObject, simulation)
        {
        }

        /// <inheritdoc />
        [MustUseReturnValue]
        public override Task<AnalyzeAndSolveResult> Execute(int sessionId)
        {
            return ExecuteUnitOfWorkOnUndoRedo("New");
        }

        /// <inheritdoc />
        [MustUseReturnValue]
        public override Task<AnalyzeAndSolveResult> Unexecute(int sessionId)
        {
            Assembler.TrackBeforeUndo(Changeset, Simulation);
            //Process the main unit of work.
            Task<AnalyzeAndSolveResult> result = ExecuteUnitOfWorkOnUndoRedo("Old");

            //Process the UoW's used when UpdateLogicConfigsAndSolve happens on undo of rename of constraint executor
            var group = Changeset.GetGroupOfWorks("Old");
            // Only the first entry of the group is processed. UpdateUoWGroups collects every added
            // dirty item into that one message, and its result is chained onto the main one.
            if(group != null && group.Count > 0)
                result = result.With(ProcessUnitOfWork(group[0]));

            //Reset the port connections on undo of rename of constraint executor
            if (!string.IsNullOrEmpty(CustomData))
            {
                // CustomData must contain a ':'. The text before it is appended to the parent
                // name, and the text after it is passed by ref as the connection target.
                var parts = CustomData.Split(':');
                ((IFlowsheet)Simulation.MainFlowsheet).AddPortConnection(ParentObject.Name + "." + parts[0], null, ref parts[1], null, null, false);
            }

            // The snapshot revert runs after the group and the port reset, so its values are the
            // last ones applied.
            Changeset.SnapshotsPair["Old"].RevertUpdates(true);

            // If the chained result comes back null, a completed result is returned instead.
            return result ?? AnalyzeAndSolveResult.CompletedTask;
        }

        /// <inheritdoc />
        public override void UpdateUoWGroups(NextGenServices.Contract.ISimSessionService.Messages.UnitOfWorkMsg unitOfWorkMsg)
        {
            //2 groups for execute and unexecute
            //Execute - NA
            //Unexecute
            //one group gets added to changeset at the time this method is first called
            var unitOfWorkGroup = Changeset.GetGroupOfWorks("Old");
            // On the first call, the incoming message itself becomes the group's single entry.
            // Later calls only append to it.
            if (unitOfWorkGroup == null)
            {
                // Add a new group
                unitOfWorkGroup = new System.Collections.Generic.List<NextGenServices.Contract.ISimSessionService.Messages.UnitOfWorkMsg>();
                Changeset.AddGroupOfWorks("Old", unitOfWorkGroup);
                unitOfWorkGroup.Add(unitOfWorkMsg);
                return;
            }

            //if we get here, we know
            //there is only one item added to the dirty items
            //this group has one uow set to which to add the dirty items
            var item = unitOfWorkMsg.DirtyItems[0]; //just one item is added all the time
            var dirtyItems = unitOfWorkGroup[0].DirtyItems;
            // The array grows by one per call; for example, 2 items become 3 with the new item at
            // index 2. It is assigned back because Array.Resize replaces the reference.
            System.Array.Resize(ref dirtyItems, dirtyItems.Length + 1);
            dirtyItems[dirtyItems.Length - 1] = item;
            unitOfWorkGroup[0].DirtyItems = dirtyItems;
        }
    }
}
