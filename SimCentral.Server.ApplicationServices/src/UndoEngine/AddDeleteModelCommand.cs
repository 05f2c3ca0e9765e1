/*
 * Adds or removes models for undo and redo by replaying a stored unit-of-work message, picked from
 * the changeset by the key "New" for redo or "Old" for undo. Before replay, removed Model items
 * get their object ids refreshed, or new items are reset so they are created again. Replay sends
 * models and graphical objects before port connections and tells the client about missing model
 * types. It then re-applies the dirty port and graphical items and reverts partial and full
 * snapshots. The Simulation flag IsUndoNotRequiredAnalyzeAndSolve is shared across these steps: it
 * is set when a snapshot exists and cleared when the snapshot is reverted.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using NextGenServices.Contract.ISimSessionService.Messages;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Saving;
using JetBrains.Annotations;
using SimCentral.Server.SimulationBuilding.Engineering;

namespace SimCentral.Server.ApplicationServices.UndoEngine
{
	public class AddDeleteModelCommand : UndoRedoCommand
	{
		public AddDeleteModelCommand(ISimObject parentObject, Changeset changeset, IUndoRedoCommandAssembler assembler, ISimulation simulation)
			: base(changeset, assembler, parentObject, simulation)
		{
		}

		/// <summary>
		/// Executes the actions to 
		/// Add or Delete the model represented by the object.
		/// </summary>
		[MustUseReturnValue]
		public override Task<AnalyzeAndSolveResult> Execute(int sessionId)
		{
			return this.UpdateUnitOfWorkAndExecute(sessionId, "New");
		}

		/// <summary>
		/// revert the actions completed by Execute().
		/// wipe away all the traces from the saved changset.
		/// </summary>
		[MustUseReturnValue]
		public override Task<AnalyzeAndSolveResult> Unexecute(int sessionId)
		{
			// The changeset is tracked before the old state is replayed, so the undo is recorded
			// against the current state.
			this.Assembler.TrackBeforeUndo(this.Changeset, this.Simulation);
			return this.UpdateUnitOfWorkAndExecute(sessionId, "Old");
		}

		[MustUseReturnValue]
		private Task<AnalyzeAndSolveResult> UpdateUnitOfWorkAndExecute(int sessionId, string key)
		{
			bool isNewItem = false;
			var updatedWork = this.Changeset.UnitOfWorkMsgPair[key];
			// A unit of work with removed items only has its ids fixed, and isNewItem stays false.
			// Otherwise its new items, if any, are prepared for re-creation.
			if (UndoEngineUtilities.HasRemovedItems(updatedWork))
			{
				this.UpdateObjectIdForModelMsgs(updatedWork);
			}
			else
			{
				this.UpdateUnitOfWorkForNewItem(updatedWork, out isNewItem);
			}

			return this.ExecuteUnitOfWork(sessionId, key, isNewItem);
		}

		private void UpdateObjectIdForModelMsgs(UnitOfWorkMsg updatedWork)
		{
			foreach (var item in updatedWork.RemovedItems.Where(t => t.ItemType == "Model"))
			{
				this.UpdateItemMessageObjectId(item);
			}
		}

		internal void UpdateUnitOfWorkForNewItem(UnitOfWorkMsg updatedWork, out bool isNewItem)
		{
			isNewItem = false;
			if (updatedWork.NewItems != null && updatedWork.NewItems.Length > 0)
			{
				this.PrepareUnitOfWorkForNewItem(updatedWork);
				isNewItem = true;
			}

			// This reads the "Old" snapshot for both keys, not the key being executed.
			this.Simulation.IsUndoNotRequiredAnalyzeAndSolve = this.Changeset.SnapshotsPair.ContainsKey("Old");
		}

		private void PrepareUnitOfWorkForNewItem(UnitOfWorkMsg updatedWork)
		{
			foreach (var item in updatedWork.NewItems)
			{
				// Object id 0 and revision -1 reset the item as never created, so processing makes
				// a new object instead of changing an existing one.
				item.ObjectId = 0;
				item.ObjectRevision = -1;
				this.UpdateItemMessageForGraphicalProperties(item);
			}
		}

		[MustUseReturnValue]
		private Task<AnalyzeAndSolveResult> ExecuteUnitOfWork(int sessionId, string key, bool isNewItem)
		{
			var updatedWork = this.Changeset.UnitOfWorkMsgPair[key];
			// A stored snapshot for this key marks that the snapshot must be reverted after
			// processing.
			if (this.Changeset.SnapshotsPair.ContainsKey(key))
			{
				this.Simulation.IsUndoNotRequiredAnalyzeAndSolve = true;
			}

			// We always have to check this, otherwise things may not get "disconnected" correctly.
			var asyncAnalyze = AnalyzeAndSolveResult.CompletedTask;
			// A unit of work with neither new nor removed items skips processing but still reaches
			// the port and snapshot steps below.
			if (IsValidUoW(updatedWork))
			{
				if (isNewItem)
				{
					var newWork = UndoEngineUtilities.GenerateWorkHeader(updatedWork);
					// ProcessModels runs first, because its result is the receiver of With. Both
					// calls then reuse the same header, each putting in its own NewItems.
					asyncAnalyze = this.ProcessModels(key, updatedWork, newWork)
						.With(this.ProcessConnectors(key, updatedWork, newWork));
					
					// The client is notified even when no missing types are found, in which case
					// it gets an empty list.
					NotifyClientForMissingModel(sessionId, updatedWork);
				}
				else
				{
					// Call ProcessUnitOfWork UOW here, connetions are sent properly
					asyncAnalyze = this.ProcessUnitOfWork(updatedWork);
				}
			}

			// New items always get port updates and a snapshot revert. Other work reverts only
			// when the flag is still set.
			if (isNewItem)
			{
				asyncAnalyze = asyncAnalyze.With(this.UpdateConnectorPorts(key));
				this.RevertModelSnapshot(key);
			}
			else if (this.Simulation.IsUndoNotRequiredAnalyzeAndSolve) //After doing undo, connection port with errors are changed.
			{
				this.RevertModelSnapshot(key);
			}

			// Variable references are processed last, after the model and port tasks, for every
			// key.
			return asyncAnalyze.With(this.PrepareAndExecuteUowForVariableReferences(key));
		}

		private void NotifyClientForMissingModel(int sessionId, UnitOfWorkMsg unitOfWorkMsg)
		{
			var missingModels = new List<string>();

			// Each new Model item with a ModelType is matched to the first model of that type in
			// the main flowsheet, and that model's missing types are collected. Items with no
			// matching model add nothing.
			foreach(var model in unitOfWorkMsg.NewItems.Where(item => item.ItemType == "Model" && !string.IsNullOrEmpty(item.ModelType))
				.Select(itemMsg => ((IModelBase)Simulation.MainFlowsheet).GetAllModels().FirstOrDefault(t => t.ModelType == itemMsg.ModelType))
				.Where(model => model?.MissingModelTypes != null))
			{
				missingModels.AddRange(model.MissingModelTypes);
			}

			Simulation.NotifyClientForMissingModelTypes(missingModels, sessionId);
		}

		[MustUseReturnValue]
		private Task<AnalyzeAndSolveResult> ProcessConnectors(string key, UnitOfWorkMsg unitOfWorkMsg, UnitOfWorkMsg newWork)
		{
			// Build
			Task<AnalyzeAndSolveResult> asyncProcessConnector = null;
			// Model items without a ModelType are the port connections. ProcessModels picks out
			// the complementary items.
			var portConnections = unitOfWorkMsg.NewItems
				.Where(item => item.ItemType == "Model" && string.IsNullOrEmpty(item.ModelType))
				.ToArray();
			if (portConnections.Length > 0)
			{
				newWork.NewItems = portConnections;
				asyncProcessConnector = this.ProcessUnitOfWork(newWork);
			}

			// The partial snapshot is reverted here only if some connection carries the
			// IsConnectionModel flag.
			if (portConnections.Any(b => b.Bools != null && b.Bools.ContainsKey("IsConnectionModel")))
			{
				this.RevertPartialSnapshotsPair(key);
			}

			return asyncProcessConnector ?? AnalyzeAndSolveResult.CompletedTask;
		}

		[MustUseReturnValue]
		private Task<AnalyzeAndSolveResult> ProcessModels(string key, UnitOfWorkMsg unitOfWorkMsg, UnitOfWorkMsg newWork)
		{
			// Build
			Task<AnalyzeAndSolveResult> asyncProcessConnector = null;
			// This selects typed models and graphical objects. ProcessConnectors takes the untyped
			// Model items.
			var models = unitOfWorkMsg.NewItems
				.Where(item =>
					(item.ItemType == "Model" && !string.IsNullOrEmpty(item.ModelType)) ||
					item.ItemType == "GraphicalObject")
				.ToArray();
			if (models.Length != 0)
			{
				newWork.NewItems = models;
				asyncProcessConnector = this.ProcessUnitOfWork(newWork);
			}

			// Unlike ProcessConnectors, this always reverts the partial snapshot for the key, even
			// when there are no models.
			this.RevertPartialSnapshotsPair(key);
			return asyncProcessConnector ?? AnalyzeAndSolveResult.CompletedTask;
		}

		private static bool IsValidUoW(UnitOfWorkMsg unitOfWorkMsg)
		{
			return ((unitOfWorkMsg.NewItems != null && unitOfWorkMsg.NewItems.Any()) ||
					(unitOfWorkMsg.RemovedItems != null && unitOfWorkMsg.RemovedItems.Any()));
		}

		private void RevertModelSnapshot(string key)
		{
			if (!this.Simulation.IsUndoNotRequiredAnalyzeAndSolve)
			{
				return;
			}

			// The flag is cleared before reverting, so a second call for the same command returns
			// early.
			this.Simulation.IsUndoNotRequiredAnalyzeAndSolve = false;
			ISnapshot snapshot;
			if (this.Changeset.SnapshotsPair.TryGetValue(
				key,
				out snapshot))
			{
				snapshot.RevertUpdates(true);
			}
		}

		private void RevertPartialSnapshotsPair(string key)
		{
			PartialSnapshot snappShot;
			if (this.Changeset.PartialSnapshotsPair.TryGetValue(key, out snappShot))
			{
				snappShot.RevertSnapshot();
			}
		}

		/// <summary>
		/// Port directions and owner ids of the new, never before executed
		/// ports are not accurate.
		/// The correct information can be obtained from the snapshot, though.
		/// </summary>
		[MustUseReturnValue]
		private Task<AnalyzeAndSolveResult> UpdateConnectorPorts(string key)
		{
			// With no group of works for the key, there are no dirty ports to correct.
			var works = this.Changeset.GetGroupOfWorks(key);
			if (works == null)
			{
				return AnalyzeAndSolveResult.CompletedTask;
			}

			// Non-graphical dirty items are handled before graphical ones.
			return	ExecuteAllDirtyItems(works)
					.With(ExecuteAllDirtyItemsGraphical(works));
		}

        [MustUseReturnValue]
        private Task<AnalyzeAndSolveResult> ExecuteAllDirtyItems(IEnumerable<UnitOfWorkMsg> works)
        {
            Task<AnalyzeAndSolveResult> asyncProcess = AnalyzeAndSolveResult.CompletedTask;
            // Only the first dirty item of each work decides how that work is processed.
            foreach (var work in works.Where(work => work.DirtyItems != null))
            {
                asyncProcess = asyncProcess.With(ExecuteDirtyItem(work));
            }
            return asyncProcess;
        }
        [MustUseReturnValue]
        private Task<AnalyzeAndSolveResult> ExecuteAllDirtyItemsGraphical(IEnumerable<UnitOfWorkMsg> works)
        {
            Task<AnalyzeAndSolveResult> asyncProcessConnector = null;
            foreach (var work in works.Where(work => work.DirtyItems != null))
            {
                asyncProcessConnector = asyncProcessConnector.With(ExecuteDirtyItemGraphical(work));
            }
            return asyncProcessConnector;
        }

        [MustUseReturnValue]
		private Task<AnalyzeAndSolveResult> ExecuteDirtyItem(UnitOfWorkMsg work)
		{
			// This check is required to handle the scenario of autosave
			var dirtyItem = work.DirtyItems[0];
			// Ports get their stored old endpoints back, and the owner is dropped so the item is
			// not tied to a parent model.
			if (dirtyItem.ItemType != "GraphicalObject")
			{
				UpdatePortMessage(dirtyItem, "ToPort");
				UpdatePortMessage(dirtyItem, "FromPort");
				this.UpdateItemMessageObjectId(dirtyItem);
				// DirtyItem may be a child of another model.
				work.OwnersId = null;
				return this.ProcessUnitOfWork(work);
            }
            return AnalyzeAndSolveResult.CompletedTask;
        }

		[MustUseReturnValue]
		private Task<AnalyzeAndSolveResult> ExecuteDirtyItemGraphical(UnitOfWorkMsg work)
		{
			// This check is required to handle the scenario of autosave
			var dirtyItem = work.DirtyItems[0];
			if (dirtyItem.ItemType == "GraphicalObject")
			{
				// Graphical objects are re-created rather than updated, so the item and the work
				// are both reset to id 0.
				dirtyItem.ObjectId = 0;
				dirtyItem.ObjectRevision = -1;
				// DirtyItem may be a child of another model.
				work.OwnersId = null;
				work.ObjectId = 0;
				// And recall with that item
				return this.ProcessUnitOfWork(work);
			}

            return AnalyzeAndSolveResult.CompletedTask;
		}

		private static void UpdatePortMessage(ItemMsg msg, string portDirection)
		{
			// Nothing changes unless the key for this direction is present and there is also a
			// saved "Old" value for it.
			if (msg.Strings == null || !msg.Strings.ContainsKey(portDirection))
			{
				return;
			}

			var oldPort = "Old" + portDirection;
			string port;
			if (msg.Strings.TryGetValue(oldPort, out port))
			{
				// The whole dictionary is cleared. Example: ToPort "P2", OldToPort "P1" plus other
				// entries becomes only ToPort "P1", OldToPort "P1". Because this removes the
				// FromPort keys, a following FromPort pass returns early.
				msg.Strings.Clear();
				msg.Strings[portDirection] = port;
				msg.Strings[oldPort] = port;
			}
		}
	}
}
