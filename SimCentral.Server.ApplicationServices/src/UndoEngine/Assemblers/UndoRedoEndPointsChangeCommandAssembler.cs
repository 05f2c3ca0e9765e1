/*
 * Builds undo and redo messages for changing which ports a connector's ends attach to.
 * TrackBeforeChanges records a message under the Old key, and TrackBeforeUndo records one under
 * the New key after checking the stored Old message. Each time, the connector is found in the live
 * simulation, and its current port paths, parent canvas doubles and reference are written into the
 * first dirty item. A snapshot is taken once per key, so each call captures the connector's state
 * at the moment it runs.
 */
using System.Collections.Generic;

using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.SimulationBuilding.Engineering.Snapshots;
using SimCentral.Server.Shared;
using Ixvoto.Utilities.Utilities;

namespace SimCentral.Server.ApplicationServices.UndoEngine.Assemblers
{
    public class UndoRedoEndPointsChangeCommandAssembler
        :UndoRedoAssembler
    {
        #region Private Fields
        private const string FromPort     = "FromPort";

        private const string ToPort = "ToPort";
        #endregion
        #region Public Constructor
        public override Changeset TrackBeforeChanges(ISimulation simulation)
        {
            Changeset changeset = new Changeset();
            RecordChanges(changeset, UndoAtomicActionChangesetKeys.Old, UnitOfWork, simulation);
            return changeset;
        }
        private void RecordChanges(Changeset changeset, string key, UnitOfWorkMsg unitOfWorkMsg, ISimulation simulation)
        {

            // These checks throw on a missing message, missing dirty items, or a missing Strings
            // or Doubles on the first item. On undo, they check the stored Old message.
            unitOfWorkMsg.ThrowIfNullArgument(nameof(unitOfWorkMsg));
            unitOfWorkMsg.DirtyItems.ThrowIfNullArgument("unitOfWorkMsg.DirtyItems");
            unitOfWorkMsg.DirtyItems[0].Strings.ThrowIfNullArgument("itemMsg.Strings");
            unitOfWorkMsg.DirtyItems[0].Doubles.ThrowIfNullArgument("itemMsg.Doubles");
            
            // The header comes from the assembler's UnitOfWork. The message is stored under the
            // key first and then filled in place.
            UnitOfWorkMsg uow = UndoEngineUtilities.CreateUowMsgHeader(UnitOfWork);
            changeset.UnitOfWorkMsgPair[key] = uow;
            TrackStateOfUpdatedObject(uow, simulation);
            // A snapshot already stored under this key is kept.
            if (!changeset.SnapshotsPair.ContainsKey(key))
            {
                Snapshot snapShot = TakeSnapshotWithoutHistory(changeset.SnapshotsPair.Count, simulation);
                changeset.AddSnapshot(key, snapShot);
            }
        }
        private void TrackStateOfUpdatedObject(UnitOfWorkMsg uow, ISimulation simulation)
        {
            ProcessDirtyItems(uow);
            // Relies on ProcessDirtyItems leaving at least one item in uow.DirtyItems.
            ItemMsg itemMsg = uow.DirtyItems[0];
            
            IPortConnector connector = null;
            
            // Looks up by handle first, then by name. An object found by handle is cast to
            // IPortConnector, and if neither lookup finds a connector, nothing is recorded.
            if (simulation.PrimaryKeyDictionary.TryGetValueFromHandle(itemMsg.ObjectId, out Shared.ISimObject simObj))
            {
                connector = (IPortConnector)simObj;
            }
            else
            {
                connector = simulation.MainFlowsheet.FindConnectorByName(itemMsg.Name);
            }
            
            if (connector != null)
            {
                RecordPortsRelativePath(connector, itemMsg);
                RecordGraphicalInformationForConnector(itemMsg, (IGraphicalContainer)connector);
                RecordReference(itemMsg, connector);
            }
        }

        private static  void RecordGraphicalInformationForConnector(ItemMsg itemMessage, IGraphicalContainer connector)
        {
            connector.ThrowIfNullArgument(nameof(connector));
            // A connector without parent canvas graphics leaves the item's Doubles as they are.
            if (!connector.GraphicalObjectsDictionary.ContainsKey(ParentCanvasKey)) return;

            // Replaces any Doubles already on the item. Each raw double X is stored under the
            // graphical prefix, the parent canvas key, a colon and then X.
            itemMessage.Doubles = new Dictionary<string, double>();
            foreach (KeyValuePair<string, double> keyValuePair in connector.GraphicalObjectsDictionary[ParentCanvasKey].DoublesDictionaryRaw)
            {
                itemMessage.Doubles[$"{GraphicalDataPrefix}{ParentCanvasKey}:{keyValuePair.Key}"] = keyValuePair.Value;
            }
        }
        #endregion

        public override void TrackBeforeUndo(Changeset changeset, ISimulation simulation)
        {
            changeset.ThrowIfNullArgument(nameof(changeset));
            RecordChanges(changeset, UndoAtomicActionChangesetKeys.New, changeset.UnitOfWorkMsgPair[UndoAtomicActionChangesetKeys.Old], simulation);
        }
        public UndoRedoEndPointsChangeCommandAssembler(Shared.ISimObject parentObject, UnitOfWorkMsg uow) : base(parentObject, uow)
        {
            parentObject.ThrowIfNullArgument(nameof(parentObject));
            uow.ThrowIfNullArgument(nameof(uow));
        }
        // This will record from and to port relative path of connector for undo 
        private static void RecordPortsRelativePath(IPortConnector connector, ItemMsg itemMessage)
        {
            UpdateItemMessageToPort(itemMessage, connector);
            UpdateItemMessageFromPort(itemMessage, connector);
        }

        private static void UpdateItemMessageFromPort(ItemMsg itemMessage, IPortConnector connector)
        {
            if (connector.FromPort != null)
            {
                // Strings is not created here, so it must already exist when a port is set.
                itemMessage.Strings[FromPort] = connector.FromPort.RelativePath;
            }
            else
            {
                if (itemMessage.Strings!=null && itemMessage.Strings.ContainsKey(FromPort))
                {
                    itemMessage.Strings[FromPort] = "<FromPath>";
                }
            }
        }

        private static void UpdateItemMessageToPort(ItemMsg itemMessage, IPortConnector connector)
        {
            if (connector.ToPort != null)
            {
                itemMessage.Strings[ToPort] = connector.ToPort.RelativePath;
            }
            else
            {
                if (itemMessage.Strings != null && itemMessage.Strings.ContainsKey(ToPort))
                {
                    itemMessage.Strings[ToPort] = "<ToPath>";
                }
            }
        }
    }
}
