using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Visitors;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.UndoEngine;
using NextGenServices.Contract.ISimSessionService.Messages;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Saving;
using JetBrains.Annotations;

namespace SimCentral.Server.ApplicationServices.UndoEngine
{
	/// <summary>
	/// Replays or reverts adding and removing variable references; a reference whose parent model
	/// was recreated is redirected to it.
	/// </summary>
	public class AddDeleteVariableReferenceCommand : UndoRedoCommand
    {
        /// <summary>
        /// This is needed because of the amount to UnitOfWorkItems that are returned for the variable reference.
        /// The values in the enumeration are also used to index the array retrieve from a unit of work.
        /// </summary>
        private enum UnitOfWorkItemsType
        {
            RemovedItems,
            NewItems,
			DirtyItems
		}

        public AddDeleteVariableReferenceCommand(ISimObject parentObject, Changeset changeset, IUndoRedoCommandAssembler assembler, ISimulation simulation)
            : base(changeset, assembler, parentObject, simulation)
        {
        }

		/// <summary>
		/// Executes the actions to 
		/// Add or Delete the variable reference represented by the object.
		/// </summary>
		[MustUseReturnValue]
		public override Task<AnalyzeAndSolveResult> Execute(int sessionId)
        {
            return this.UpdateUnitOfWorkAndExecute("New");
        }

		/// <summary>
		/// revert the actions completed by Execute().
		/// wipe away all the traces from the saved changeset.
		/// </summary>
		[MustUseReturnValue]
		public override Task<AnalyzeAndSolveResult> Unexecute(int sessionId)
        {
            this.Assembler.TrackBeforeUndo(this.Changeset, this.Simulation);
            return this.UpdateUnitOfWorkAndExecute("Old");
        }

		[MustUseReturnValue]
		private Task<AnalyzeAndSolveResult> UpdateUnitOfWorkAndExecute(string key)
        {
            var asyncAnalyze = AnalyzeAndSolveResult.CompletedTask;
            var updatedWork = this.Changeset.UnitOfWorkMsgPair[key];
            bool isUnitOfworkUpdated = false;
            // Removed items win over new items, and new items win over dirty ones; only one kind
            // is handled per call.
            if (updatedWork.RemovedItems != null && updatedWork.RemovedItems.Length > 0)
            {
				asyncAnalyze = this.UpdateUnitOfWorkForRemovedItems(updatedWork.RemovedItems, key, out isUnitOfworkUpdated);
            }
            else if (updatedWork.NewItems != null)
            {
				asyncAnalyze = this.UpdateUnitOfWorkForNewItems(UnitOfWorkItemsType.NewItems, updatedWork.NewItems, key, out isUnitOfworkUpdated);
            }
            else if (updatedWork.DirtyItems != null)
            {
				asyncAnalyze = this.UpdateUnitOfWorkForNewItems(UnitOfWorkItemsType.DirtyItems, updatedWork.DirtyItems, key, out isUnitOfworkUpdated);
			}

			// When no redirect was made, the stored work runs as is with its owner cleared.
			if (!isUnitOfworkUpdated)
                {
				asyncAnalyze = asyncAnalyze.With(this.ExecuteUnitOfWork(key));
				}

			return asyncAnalyze;
        }

		/// <summary>
		/// Prepare the unit of work for the new items that were added to the model
		/// the variable reference refers to.
		/// </summary>
		[MustUseReturnValue]
		private Task<AnalyzeAndSolveResult> ExecuteUnitOfWork(string key)
        {
            var updatedWork = this.Changeset.UnitOfWorkMsgPair[key];
            updatedWork.OwnersId = null;
            return this.ProcessUnitOfWork(updatedWork);
        }

		[MustUseReturnValue]
		private Task<AnalyzeAndSolveResult> UpdateUnitOfWorkForRemovedItems(ItemMsg[] removedItems, string key, out bool isUnitOfWorkUpdated)
        {
            var item = removedItems[0];
            // Removed references are looked up by name because their stored ObjectId may no longer
            // exist.
            ISimObject variableReference = UndoEngineUtilities.GetChildVariableReferenceByName(this.ParentObject, item.Name);
            AssertUtilities.IsNotNull(variableReference);
            item.ObjectId = variableReference.ObjectId;
            return this.ExecuteUnitOfWork(UnitOfWorkItemsType.RemovedItems, key, out isUnitOfWorkUpdated);
        }

		[MustUseReturnValue]
		private Task<AnalyzeAndSolveResult> UpdateUnitOfWorkForNewItems(UnitOfWorkItemsType type, IReadOnlyCollection<ItemMsg> newItems, string key, out bool isUnitOfWorkUpdated)
        {
            isUnitOfWorkUpdated = false;
            if (newItems != null && newItems.Count > 0)
            {
                return this.ExecuteUnitOfWork(type, key, out isUnitOfWorkUpdated);
            }

            return AnalyzeAndSolveResult.CompletedTask;
        }

		/// <summary>
		/// Prepare the unit of work for the new items that are in the model 
		/// and update the UoW in the event the item is in a different model.
		/// </summary>
		[MustUseReturnValue]
		private Task<AnalyzeAndSolveResult> ExecuteUnitOfWork(UnitOfWorkItemsType unitOfWorkItemsType, string key, out bool isUnitOfworkExecuted)
        {
            var asyncProcess = AnalyzeAndSolveResult.CompletedTask;
            isUnitOfworkExecuted = false;
            // Only references under a model are redirected; the main flowsheet keeps its ids.
            if (!ReferenceEquals(this.ParentObject, this.Simulation.MainFlowsheet))
            {
            	// For variable reference, parent object is model
                var parentModel = this.Simulation.FlowsheetModels.FirstOrDefault(t => t.FlattenName() == ParentObject.FlattenName());
                AssertUtilities.IsNotNull(parentModel);

                // Differing ids mean the parent was recreated, so the items must go to the current
                // model instead.
                if (this.ParentObject.ObjectId != parentModel.ObjectId)
                {
                    asyncProcess = this.UpdateVariableReferenceUnitOfWorkItems(unitOfWorkItemsType, key, parentModel);
                    isUnitOfworkExecuted = true;
                }
            }

            return asyncProcess;
        }

		[MustUseReturnValue]
		private Task<AnalyzeAndSolveResult> UpdateVariableReferenceUnitOfWorkItems(UnitOfWorkItemsType unitOfWorkItemsType, string key, ISimObject model)
        {
            // The fresh work targets the current model and copies over only the array selected by
            // the type.
            var updatedWork = AssembleChildItemMsgVisitor.CreateEmptyUnitOfWorkMsg(model as IModelBase);

            // Assign the proper array based on the argument type
            if (unitOfWorkItemsType.Equals(UnitOfWorkItemsType.NewItems))
            {
                updatedWork.NewItems = this.Changeset.UnitOfWorkMsgPair[key].NewItems;
            }
            else if (unitOfWorkItemsType == UnitOfWorkItemsType.RemovedItems)
            {
                updatedWork.RemovedItems = this.Changeset.UnitOfWorkMsgPair[key].RemovedItems;
            }
			else if (unitOfWorkItemsType == UnitOfWorkItemsType.DirtyItems)
			{
				updatedWork.DirtyItems = this.Changeset.UnitOfWorkMsgPair[key].DirtyItems;
			}

			return ProcessUnitOfWork(updatedWork);
		}
	}
}
