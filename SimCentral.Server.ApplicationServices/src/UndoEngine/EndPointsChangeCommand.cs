/*
 * Applies or undoes an end-point change by processing the unit of work stored under "New"
 * (execute) or "Old" (unexecute) in the changeset, then reverting the matching snapshot's updates.
 * Both directions share UpdateUnitOfWorkAndExecute, which skips processing when the unit of work
 * has nothing dirty.
 */
namespace SimCentral.Server.ApplicationServices.UndoEngine
{
	using System.Threading.Tasks;
	using NextGenServices.Contract.ISimSessionService.Messages;
	using JetBrains.Annotations;
	using SimCentral.Server.Shared;
	using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
	using SimCentral.Server.SimulationBuilding.Interfaces;

	public class EndPointsChangeCommand : UndoRedoCommand
	{
		public EndPointsChangeCommand(Changeset changeset, IUndoRedoCommandAssembler assembler,
			ISimObject parentObject, ISimulation simulation)
				: base(changeset, assembler, parentObject, simulation)
			{
			}

		[MustUseReturnValue]
		public override Task<AnalyzeAndSolveResult> Execute(int sessionId)
		{
			// The unit of work is started first and its task is returned without awaiting, so the
			// snapshot revert runs once the call returns, not after the task completes.
			var task = UpdateUnitOfWorkAndExecute("New");
			if (Changeset.SnapshotsPair.TryGetValue("New", out var snapshot))
			{
				Changeset.SnapshotsPair["New"].RevertUpdates(true);
			}
			return task;
		}

		[MustUseReturnValue]
		public override Task<AnalyzeAndSolveResult> Unexecute(int sessionId)
		{
			// Assembler NEEDs to execute BEFORE to enable assembler mapping items.
			Assembler.TrackBeforeUndo(Changeset, Simulation);
			// Unexecute runs this only after TrackBeforeUndo, as the comment above requires.
			var task = UpdateUnitOfWorkAndExecute("Old");
			if (Changeset.SnapshotsPair.TryGetValue("Old", out var oldSnapshot))
			{
				oldSnapshot.RevertUpdates(true);
			}
			return task;
		}

		[MustUseReturnValue]
		private Task<AnalyzeAndSolveResult> UpdateUnitOfWorkAndExecute(string key)
		{
			var uow = Changeset.UnitOfWorkMsgPair[key];
			// If there are no dirty items, nothing is processed and an already completed result is
			// returned.
			if (!UndoEngineUtilities.HasDirtyItems(uow))
				return AnalyzeAndSolveResult.CompletedTask;

			// Only the first dirty item's message object id is updated before the whole unit of
			// work is processed.
			UpdateItemMessageObjectId(uow.DirtyItems[0]);
			return ProcessUnitOfWork(uow);
		}
	}
}
