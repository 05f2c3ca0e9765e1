/*
 * Builds undo and redo messages for deleting items from a flowsheet. TrackBeforeChanges looks up
 * each removed item in the simulation by its ObjectId, writes a new-item message with enough state
 * to recreate it, and stores it under the Old key. TrackBeforeUndo turns those same items into a
 * removal message under the New key, so redo deletes them again. No snapshots are taken here.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixvoto.Utilities;

using NextGenServices.Contract.ISimSessionService.Messages;

using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Snapshots;
using SimCentral.Server.SimulationBuilding.Engineering.Visitors;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.ApplicationServices.UndoEngine.Assemblers
{
    public class UndoRedoDeleteCommandAssembler
        : UndoRedoAssembler
    {
        #region Constructors

        public UndoRedoDeleteCommandAssembler(ISimObject parentObject,
            UnitOfWorkMsg uow) : base(parentObject, uow)
        {
            AssertUtilities.IsNotNull(uow);
        }

        #endregion

        #region Public Methods
        public override Changeset TrackBeforeChanges(ISimulation simulation)
        {
            Changeset changeset = new Changeset();

            // The undo items are read from the objects as they stand when this runs. Items not
            // found by their ObjectId are left out.
            UnitOfWorkMsg removedItems = ProcessRemovedItems();

            changeset.UnitOfWorkMsgPair.Add(UndoAtomicActionChangesetKeys.Old, removedItems);
            return changeset;
        }

        private UnitOfWorkMsg ProcessRemovedItems()
        {
            // The cast requires the parent to implement IModelBase.
            IModelBase parentObject = (IModelBase)ParentObject;

            UnitOfWorkMsg uow = AssembleChildItemMsgVisitor.CreateEmptyUnitOfWorkMsg(parentObject);

            // Only a flowsheet parent gets NewItems filled here; any other parent gets back the
            // empty message as created.
            if (parentObject is IFlowsheet)
            {
                // The simulation is reached through the flowsheet's Owner, which must be a
                // NewCode.Simulation for this cast to succeed.
                NewCode.Simulation sim = (NewCode.Simulation)((IFlowsheet)parentObject).Owner;
                List<ItemMsg> itemMsgList = new List<ItemMsg>(0);
                for (int i = 0; i < UnitOfWork.RemovedItems.Length; i++)
                {
                    ItemMsg removedMsg = UnitOfWork.RemovedItems[i];
                    // Null results are skipped, so NewItems can be shorter than RemovedItems, or
                    // empty.
                    ItemMsg itemMsg = GetItemMsgByType(sim, removedMsg);
                    if (itemMsg != null)
                    {
                        itemMsgList.Add(itemMsg);
                    }
                }
                uow.NewItems = itemMsgList.ToArray();
            }
            return uow;
        }

        private ItemMsg GetItemMsgByType(NewCode.Simulation sim, ItemMsg removedMsg)
        {
            // Get the newly restored object based on RemovedMsg ObjectId
            if (sim.TryGetValueFromHandle(removedMsg.ObjectId, out ISimObject restoredObject) == false)
            {
                return null;
            }

            // Name and type come from the live object, while the switch below picks the extra
            // fields by the type string of the removed message.
            ItemMsg itemMsg = new ItemMsg
            {
                Name = restoredObject.Name,
                ItemType = SimObject.ItemTypeName(restoredObject.ItemType)
            };
            // Any other type string keeps only the name and type.
            switch (removedMsg.ItemType)
            {
                case "Equation":
                    IEquation eqn = (IEquation)restoredObject;
                    itemMsg.AddString(Equation.Formula, eqn.Formula);
                    if (eqn is IFlowsheetEquation flowsheetEquation)
                    {
                        itemMsg.AddDoubles(flowsheetEquation.DoublesDictionary);
                        itemMsg.AddBool(FlowsheetEquation.IsActiveInProcessMode, flowsheetEquation.IsActiveInProcessMode);
                        itemMsg.AddBool(FlowsheetEquation.IsActiveInFluidFlowMode, flowsheetEquation.IsActiveInFluidFlowMode);
                        itemMsg.AddBool(FlowsheetEquation.IsActiveInDynamicsMode, flowsheetEquation.IsActiveInDynamicsMode);
                    }
                    break;

                case "Variable":
                    IVariableInstance variable = (IVariableInstance)restoredObject;
                    itemMsg.AddString(VariableInstance.VarType, variable.VarType);
                    // Only user-entered state is written. For example, a variable the user set to
                    // 5 and specified in process mode gets IsSetByUser true, Value 5 and Process
                    // true. Unset mode flags and unused bounds are left out.
                    if (variable.IsSetByUser)
                    {
                        itemMsg.AddBool(VariableInstance.IsSetByUser, true);
                        itemMsg.AddDouble(VariableInstance.Value, variable.Value);
                    }
                    if (variable.IsSpecifiedInMode(SimulationMode.Process))
                    {
                        itemMsg.AddBool(VariableInstance.Process, true);
                    }
                    if (variable.IsSpecifiedInMode(SimulationMode.FluidFlow))
                    {
                        itemMsg.AddBool(VariableInstance.FluidFlow, true);
                    }
                    if (variable.IsSpecifiedInMode(SimulationMode.Dynamics))
                    {
                        itemMsg.AddBool(VariableInstance.Dynamics, true);
                    }
                    if (variable.MinUseTheValue)
                    {
                        itemMsg.AddDouble(VariableInstance.MinValue, variable.MinValue);
                    }
                    if (variable.MaxUseTheValue)
                    {
                        itemMsg.AddDouble(VariableInstance.MaxValue, variable.MaxValue);
                    }
                    if (variable.IsUomSetByUser)
                    {
                        itemMsg.AddString(VariableInstance.DisplayUnits, variable.DisplayUnits);
                    }
                    break;

                case "Parameter":
                    IInternalParameterInstance parameter = (IInternalParameterInstance)restoredObject;
                    itemMsg.AddString(ParameterInstance.ServerParameterType, parameter.ParameterType);
                    itemMsg.AddString(ExecutableInstance.Description, parameter.Description);
                    if (parameter.IsSetByUser)
                    {
                        itemMsg.AddBool(ParameterInstance.IsSetByUser, true);
                        // The value is stored as text; a null InstanceValue gives a null string.
                        itemMsg.AddString(ParameterInstance.Value, parameter.InstanceValue?.ToString());
                    }
                    if (parameter.IsUomSetByUser)
                    {
                        itemMsg.AddString(ParameterInstance.DisplayUnits, parameter.DisplayUnits);
                    }
                    break;
                default:
                    break;
            }
            return itemMsg;
        }

        public override void TrackBeforeUndo(Changeset changeset, ISimulation simulation)
        {
            // Note - In Redo this will be the new Item to be deleted.
            UnitOfWorkMsg uow = UndoEngineUtilities.CreateUowMsgHeader(UnitOfWork);
            AssertUtilities.IsNotNull(changeset);
            // The stored undo items, which recreate the deleted objects, become the items that
            // redo removes.
            ItemMsg[] removedItems = changeset.UnitOfWorkMsgPair[UndoAtomicActionChangesetKeys.Old].NewItems;
            AssertUtilities.IsNotNull(removedItems);

            // Removing first keeps a single New entry when this runs again on the same changeset.
            changeset.UnitOfWorkMsgPair.Remove(UndoAtomicActionChangesetKeys.New);
            uow.RemovedItems = removedItems;
            changeset.UnitOfWorkMsgPair.Add(UndoAtomicActionChangesetKeys.New, uow);
        }
        #endregion
    }
}
