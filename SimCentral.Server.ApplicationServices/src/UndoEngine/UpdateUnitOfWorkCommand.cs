using System.Linq;
using System.Threading.Tasks;

using JetBrains.Annotations;

using NextGenServices.Contract.ISimSessionService.Messages;

using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.ApplicationServices.UndoEngine
{
    public class UpdateUnitOfWorkCommand : UndoRedoCommand
    {
        public UpdateUnitOfWorkCommand(Changeset changeset, IUndoRedoCommandAssembler assembler, ISimObject simObject, ISimulation simulation)
        : base(changeset, assembler, simObject, simulation)
        {
        }

        [MustUseReturnValue]
        public override Task<AnalyzeAndSolveResult> Execute(int sessionId)
        {
            UpdateObjectId("New");
            return ProcessUnitOfWork(Changeset.UnitOfWorkMsgPair["New"]);
        }

        [MustUseReturnValue]
        public override Task<AnalyzeAndSolveResult> Unexecute(int sessionId)
        {
            Assembler.TrackBeforeUndo(Changeset, Simulation);
            UpdateObjectId("Old");
            return ProcessUnitOfWork(Changeset.UnitOfWorkMsgPair["Old"]);
        }
        
        /// <summary>
        /// ObjectId is filled from the current child object so the replayed message matches the
        /// live object. Removed items are considered only when there are no dirty items.
        /// </summary>
        private void UpdateObjectId(string key)
        {
            UnitOfWorkMsg unitOfWorkMsg = Changeset.UnitOfWorkMsgPair[key];
            // A null DirtyItems compares false here and falls through to the removed-items branch.
            if (unitOfWorkMsg.DirtyItems?.Length > 0)
            {
                ItemMsg itemMsg = unitOfWorkMsg.DirtyItems[0];

                //If it is a rename, then update the matching itemMsg with the objectId from the ISimObject
                if (itemMsg.Strings != null && itemMsg.Strings.ContainsKey("Rename"))
                {
                    ISimObject simObject = ParentObject.GetChildByName(itemMsg.Name);
                    // Children that are not model instances keep the ObjectId stored in the
                    // message.
                    if(simObject is IModelInstance)
                        itemMsg.ObjectId = simObject.ObjectId;
                }
            }
            else if (unitOfWorkMsg.RemovedItems?.Length > 0)
            {
                ItemMsg itemMsg = unitOfWorkMsg.RemovedItems[0];
                //if this is a delete command scenario, then the object being removed is still part of the CI at this point
                //so we can search for it in the collection and assemble the ObjectId at this point to add it to the RemovedItemMsg
                if(ParentObject.TryGetChildByName(itemMsg.Name, out ISimObject simObject))
                {
                    itemMsg.ObjectId = simObject.ObjectId;
                }
            }
        }
    }
}
