/*
 * Builds the undo and redo messages for adding, removing or editing a port connector, each as the
 * inverse of the request it follows. TrackBeforeChanges records the inverse of the incoming unit
 * of work under the Old key. TrackBeforeUndo inverts that stored Old message again into the New
 * key, so an add becomes a remove for undo and an add again for redo. For removals and edits, the
 * connector is looked up in the live simulation, and its port paths, graphical data and reference
 * are written into the first item. A full snapshot is taken once per key, and removals also store
 * a partial snapshot.
 */
using System.Linq;

using Ixvoto.Utilities;

using NextGenServices.Contract.ISimSessionService.Messages;

using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Snapshots;
using SimCentral.Server.SimulationBuilding.Interfaces;

using static SimCentral.Server.Shared.SimObject.ItemTypes;

namespace SimCentral.Server.ApplicationServices.UndoEngine.Assemblers
{
    public class UndoRedoConnectorCommandAssembler
        : UndoRedoAssembler
    {
        #region Private Fields

        /// <summary>
        /// Keys in the item's Strings dictionary that hold the relative paths of the connector's
        /// two ports.
        /// </summary>
        private const string FromPort = "FromPort";

        private const string ToPort = "ToPort";

        /// <summary>
        /// Name of the parent canvas graphical double that RecordTargetPortLength builds its
        /// message key from.
        /// </summary>
        private const string TargetPortLength = "TargetPortLength";

        #endregion

        #region Constructors

        public UndoRedoConnectorCommandAssembler(ISimObject simObject, UnitOfWorkMsg uow) :
            base(simObject, uow)
        {
            AssertUtilities.IsNotNull(uow);
        }

        #endregion

        #region Public Methods
        public override Changeset TrackBeforeChanges(ISimulation simulation)
        {
            Changeset changeset = new Changeset();
            RecordChanges(changeset, UndoAtomicActionChangesetKeys.Old, UnitOfWork, simulation);
            return changeset;
        }

        public override void TrackBeforeUndo(Changeset changeset, ISimulation simulation)
        {
            // Feeds the stored Old message back in as input, so RecordAddDeleteChanges inverts it
            // a second time. For example, an added connector stored as RemovedItems under Old
            // comes back as NewItems under New.
            RecordChanges(changeset, UndoAtomicActionChangesetKeys.New, changeset.UnitOfWorkMsgPair[UndoAtomicActionChangesetKeys.Old], simulation);
        }
        #endregion

        #region Private static Methods
        private void RecordChanges(Changeset changeset, string key, UnitOfWorkMsg work, ISimulation simulation)
        {
            RecordAddDeleteChanges(changeset, key, work, simulation);
        }

        private void RecordAddDeleteChanges(Changeset changeset, string key, UnitOfWorkMsg work, ISimulation simulation)
        {
            // The header always comes from the assembler's own UnitOfWork, while the branch
            // depends on work. Only the first non-empty list among NewItems, RemovedItems and
            // DirtyItems is handled, checked in that order.
            UnitOfWorkMsg uow = UndoEngineUtilities.CreateUowMsgHeader(UnitOfWork);
            if (work.NewItems != null && work.NewItems.Length > 0)
            {
                // Undoing an add means removing the same items. The array is shared with work and
                // not copied, so changes to its items show in both messages.
                uow.RemovedItems = work.NewItems;
                RecordIsConnectedModelMsg(work, uow);
            }
            else if (work.RemovedItems != null && work.RemovedItems.Length > 0)
            {
                UpdateNewWork(changeset, work, uow, simulation);
                // The partial snapshot is numbered by how many partial snapshots the changeset
                // already holds. It is stored under the key, replacing any earlier one there.
                PartialSnapshot partialSnapshot = TakePartialSnapshot(changeset.PartialSnapshotsPair.Count, simulation);
                changeset.PartialSnapshotsPair[key] = partialSnapshot;
            }
            else if (work.DirtyItems != null && work.DirtyItems.Length > 0)
            {
                UpdateDirtyWork(changeset, uow, simulation);
            }

            // The key always gets a message; when work has no items, that message carries only the
            // header.
            changeset.UnitOfWorkMsgPair[key] = uow;

            // A snapshot already stored under this key is kept, so a repeated call does not
            // replace the first state taken.
            if (!changeset.SnapshotsPair.ContainsKey(key))
            {
                Snapshot snapShot = TakeSnapshotWithoutHistory(changeset.SnapshotsPair.Count, simulation);
                changeset.AddSnapshot(key, snapShot);
            }
        }
        internal static void RecordIsConnectedModelMsg(UnitOfWorkMsg work, UnitOfWorkMsg uow)
        {
            // Only the first new item is examined. Because uow.RemovedItems is the same array as
            // work.NewItems, the IsConnectionModel flag is also written onto the original
            // request's item.
            if (work.NewItems[0].Strings != null && work.NewItems[0].Strings.ContainsKey("UsingModelTypeName"))
            {
                if (uow.RemovedItems[0].Bools == null)
                {
                    uow.RemovedItems[0].Bools = new System.Collections.Generic.Dictionary<string, bool>();
                }
                uow.RemovedItems[0].Bools["IsConnectionModel"] = true;
            }
        }
        private static void UpdateNewWork(Changeset changeset, UnitOfWorkMsg work, UnitOfWorkMsg uow, ISimulation simulation)
        {
            // Undo for Removed Operation
            // raw copy (NewItem information with RemovedItem information)
            // Strings with Out and In ports i.e relative path
            uow.NewItems = work.RemovedItems;
            // Only the first removed item is used to find the connector, by ObjectId first and
            // then by name; if it is not found, the item is passed on without port, graphical or
            // reference data.
            if (IsConnectorExist(work.RemovedItems[0].Name, out IPortConnector connector, simulation, work.RemovedItems[0].ObjectId))
            {
                // First() is the same object as work.RemovedItems[0], since both arrays are one
                // array.
                RecordPortsRelativePath(connector, uow.NewItems.First());

                RecordGraphicalInformation(changeset, (IModelBase)connector);
                RecordReference(work.RemovedItems[0], connector);
            }
        }

        private void UpdateDirtyWork(Changeset changeset, UnitOfWorkMsg uow, ISimulation simulation)
        {
            // Relies on ProcessDirtyItems leaving at least one item in uow.DirtyItems, because
            // index 0 is read next.
            ProcessDirtyItems(uow);

            // Undo for the Updated Connector Operation
            ItemMsg itemMessage = uow.DirtyItems[0];

            if (IsConnectorExist(itemMessage.Name, out IPortConnector connector, simulation, itemMessage.ObjectId))
            {
                RecordPortsRelativePath(connector, itemMessage);

                // This fills the changeset's graphical information for the connector.
                // RecordTargetPortLength then indexes that entry by the connector name, so the
                // entry must exist before that call.
                RecordGraphicalInformation(changeset, (IModelBase)connector);
                RecordReference(itemMessage, connector);

                RecordTargetPortLength(itemMessage, changeset, connector.Name);
            }
        }

        // This will record from and to port relative path of connector for undo
        private static void RecordPortsRelativePath(IPortConnector connector, ItemMsg itemMessage)
        {
            UpdateItemMessageToPort(itemMessage, connector);
            UpdateItemMessageFromPort(itemMessage, connector);

            TrackingService.RecordConnectionModel(connector, itemMessage);
        }

        /// <summary>
        /// A port that is disconnected leaves a placeholder only if the key was already present.
        /// Otherwise no FromPort entry is added. When FromPort is set, Strings is created if null.
        /// </summary>
        private static void UpdateItemMessageFromPort(ItemMsg itemMessage, IPortConnector connector)
        {
            if (connector.FromPort != null)
            {
                itemMessage.Strings ??= new System.Collections.Generic.Dictionary<string, string>();
                itemMessage.Strings[FromPort] = connector.FromPort.RelativePath;
            }
            else
            {
                if (itemMessage.Strings != null && itemMessage.Strings.ContainsKey(FromPort))
                {
                    itemMessage.Strings[FromPort] = "<FromPath>";
                }
            }
        }

        /// <summary>
        /// Same rule as the from port: a placeholder is written only when the ToPort key already
        /// exists, and Strings is created if null when ToPort is set.
        /// </summary>
        private static void UpdateItemMessageToPort(ItemMsg itemMessage, IPortConnector connector)
        {
            if (connector.ToPort != null)
            {
                itemMessage.Strings ??= new System.Collections.Generic.Dictionary<string, string>();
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

        private void RecordTargetPortLength(ItemMsg itemMessage, Changeset changeset, string name)
        {
            // Checks the incoming request, not the message being built: the old length is recorded
            // only when the request itself changes the target port length.
            System.Collections.Generic.Dictionary<string, double> doubles = UnitOfWork.DirtyItems[0].Doubles;

            // The target port length name is inserted into the template, giving the key
            // "GD:ParentCanvas:TargetPortLength".
            string graphicalTargetPortLength = "GD:ParentCanvas:{0}".FormatWith(TargetPortLength);

            if (doubles != null && doubles.ContainsKey(graphicalTargetPortLength))
            {
                double beforeChangeTargetPortLength;

                itemMessage.Doubles ??= new System.Collections.Generic.Dictionary<string, double>();

                // Copies the length the connector had before the change. If the recorded parent
                // canvas data has no TargetPortLength, the item is left with a Doubles dictionary
                // that has no such entry.
                if (changeset.ModelGraphicalInformation[name][ParentCanvasKey].Doubles.TryGetValue(TargetPortLength, out beforeChangeTargetPortLength))
                {
                    itemMessage.Doubles[graphicalTargetPortLength] = beforeChangeTargetPortLength;
                }
            }
        }
        private static bool IsConnectorExist(string name, out IPortConnector connector, ISimulation simulation, long connectorObjectId)
        {
            ISimObject simObject = null;

            // An ObjectId of -1 skips the lookup by handle.
            if (connectorObjectId != -1)
            {
                simulation.PrimaryKeyDictionary.TryGetValueFromHandle(connectorObjectId, out simObject);
            }
            // Searches the main flowsheet by name only when the handle gave nothing. For example,
            // ObjectId -1 with name "C1" searches by name, while an object found by handle is cast
            // straight to IPortConnector. With no handle match and an empty name, connector is
            // null and the method returns false.
            if (simObject == null && !string.IsNullOrEmpty(name))
            {
                connector = simulation.MainFlowsheet.FindConnectorByName(name);
            }
            else
            {
                connector = (IPortConnector)simObject;
            }
            return connector != null;
        }

        #endregion
    }
}
