/*
 * Base for server containers of graphical objects; it keeps child objects in GraphicalObjects and
 * fills them from dirty item messages. Keys shaped "GD:name:key" in Doubles, Ints or Strings are
 * routed to the child called name, which is created and added on first sight, and that child's key
 * is set. HideLibraryObject is sent to the server on a local change but only stored when the
 * server reports it. UpdateModelObjectInts batches int updates for several objects into one unit
 * of work. GraphicalConnectorProperties reads a connector's intermediate points from its doubles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixvoto.Utilities;
using Ixvoto.Utilities.NotificationObjects;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataModel {
    /// <summary>
    /// Abstract class to wrap access to server graphical object containers.
    /// </summary>
    public abstract class GraphicalContainer : GraphicalObject, IGraphicalContainer {
        /// <summary>The name of the kind of container shown to the user (its EO type unless a kind names itself).</summary>
        public virtual string UserFriendlyName => EOType;

        /// <summary>Whether the container reports an error (only one that provides errors can).</summary>
        bool IGraphicalContainer.IsError => (this as IBasicErrorProvider)?.IsError ?? false;

        public SimObjectCollection<IGraphicalObject> GraphicalObjects { get; } = new SimObjectCollection<IGraphicalObject>();

        protected GraphicalContainer(ISimObject owner, string name, string type)
            : base(owner, name, type) {
        }

        protected GraphicalContainer(ISimObject owner, string type, ItemMsg item)
            : base(owner, item, type) {
        }

        /// <summary>
        /// Getter-only with no initializer and never assigned here, so it is false unless a
        /// subclass overrides it.
        /// </summary>
        protected override bool AllowFlip { get; }

        public IGraphicalObject GetGraphicalObject(long objectId) {
            return GraphicalObjects.GetSimObject(objectId);
        }

        public IGraphicalObject GetGraphicalObject(string name) {
            return GraphicalObjects.GetSimObject(name);
        }

        private string canvasIcons;
        public string CanvasIcons {
            get => canvasIcons;
            set => SetProperty(ref canvasIcons, value);
        }

        private string simManagerIcons;
        public string SimManagerIcons {
            get => simManagerIcons;
            set => SetProperty(ref simManagerIcons, value);
        }

        private bool hideLibraryObject;

        /// <summary>
        ///    Hides the library object in the Simcentral Toolbox
        /// </summary>
        public bool HideLibraryObject {
            get { return hideLibraryObject; }
            set {
                // Only a real change is sent to the server; this setter raises no property-changed
                // notification itself.
                if (hideLibraryObject != value) {
                    hideLibraryObject = value;
                    UpdateValueOnServer(nameof(HideLibraryObject), value);
                }
            }
        }

        public virtual void ClearChildren() {
            // Fields are cleared directly, so no change notification is raised for the icons.
            canvasIcons = null;
            simManagerIcons = null;
            foreach (IGraphicalObject obj in GraphicalObjects) {
                // Each child gets PreDelete before the collection is emptied.
                obj.PreDelete();
            }

            GraphicalObjects.Clear();
        }

        public override void ProcessDirtyItemMsgDoubles(ItemMsg itemMsg) {
            // Unlike the Ints and Strings overrides, this one does not call base processing.
            foreach (string s in itemMsg.Doubles.Keys) {
                double value = itemMsg.Doubles[s];
                if (s.Contains(':')) {
                    var split = s.Split(':');
                    string doubleType = split[0];
                    string name = split[1];
                    // A key with a colon but fewer than three parts throws
                    // IndexOutOfRangeException here, and parts beyond the third are ignored; for
                    // "GD:Pump1:X" the child is "Pump1" and the key "X".
                    string key = split[2];
                    // Keys with any other prefix are skipped.
                    if (doubleType == "GD") {
                        IGraphicalObject g = GetGraphicalObject(name);
                        if (g == null) {
                            g = new GraphicalObject(this, name);
                            GraphicalObjects.Add(g);
                        }

                        ((GraphicalObject)g).SetDValue(itemMsg, key, value);
                    }
                }
            }
        }

        public override void ProcessDirtyItemMsgInts(ItemMsg itemMsg) {
            // Base handling runs first, before GD keys are routed to children.
            base.ProcessDirtyItemMsgInts(itemMsg);
            foreach (string s in itemMsg.Ints.Keys) {
                if (s.Contains(':')) {
                    var split = s.Split(':');
                    string intType = split[0];
                    string name = split[1];
                    string key = split[2];
                    if (intType == "GD") {
                        IGraphicalObject g = GetGraphicalObject(name);
                        if (g == null) {
                            g = new GraphicalObject(this, name);
                            GraphicalObjects.Add(g);
                        }

                        int value = itemMsg.Ints[s];
                        g.SetIValue(key, value);
                    }
                }
            }
        }

        public override void ProcessDirtyItemMsgBooleans(ItemMsg itemMsg) {
            if (itemMsg.Bools.TryGetValue(nameof(HideLibraryObject), out bool value)) {
                // Written to the field, not the setter, so a value from the server is not sent
                // straight back.
                hideLibraryObject = value;
                OnPropertyChanged(nameof(HideLibraryObject));
            }
        }

        public override void ProcessDirtyItemMsgStrings(ItemMsg itemMsg) {
            // Strings go through base processing first, then GD keys are routed to children.
            ProcessDirtyItemMsgStringsWithPropagationToBase(itemMsg);
            foreach (string value in itemMsg.Strings.Keys) {
                if (value.Contains(':')) {
                    var split = value.Split(':');
                    string intType = split[0];          // GD means graphical data

                    string name = split[1];             // name of child object
                    string key = split[2];              // the key for the particular child data value being changed

                    if (intType == "GD") {
                        IGraphicalObject g = GetGraphicalObject(name);
                        if (g == null) {
                            g = new GraphicalObject(this, name);
                            GraphicalObjects.Add(g);
                        }

                        string stringValue = itemMsg.Strings[value];
                        g.SetSValue(key, stringValue);
                    }
                }
            }
        }

        public void UpdateModelObjectInts(List<ISimObject> objectList, Dictionary<long, Dictionary<string, int>> workUpdates) {
            var unitOfWork = new UnitOfWorkMsg {
                Namespace = PrimaryKeyInfo.Namespace,
                TopObjectId = TopObjectId,
                ObjectId = ObjectId,
                NameKey = PrimaryKeyInfo.OriginalKey,
                ItemType = EOType,
                MessageId = UnitOfWorkId,
            };

            var items = BuildItemMessage(objectList, workUpdates);

            // One unit of work carries an item for every object in the list, in list order.
            unitOfWork.DirtyItems = items;

            AssertUtilities.IsNotNull<IClientDataAccess>(ServerFactory.ClientDataAccess);
            ServerFactory.ClientDataAccess.UpdateUnitOfWork(unitOfWork);
        }

        private static ItemMsg[] BuildItemMessage(List<ISimObject> objectList, Dictionary<long, Dictionary<string, int>> workUpdates) {
            var items = new ItemMsg[objectList.Count];
            int index = 0;
            foreach (ISimObject pipe in objectList) {
                // Every object in objectList needs an entry in workUpdates, or the indexer throws
                // KeyNotFoundException.
                Dictionary<string, int> pipeIntUpdates = workUpdates[pipe.ObjectId];
                var itemMsg = UowUtilities.CreateItemMsg(pipe);
                // The caller's dictionary becomes the item's Ints as is.
                itemMsg.Ints = pipeIntUpdates;
                items[index] = itemMsg;
                index++;
            }

            return items;
        }
    }

    //Graphical Connector Properties helper
    public class GraphicalConnectorProperties {
        //Coordinates Information
        private const string IntermediatePointPosition = "IntermediatePointPosition";
        public List<double> IntermediatePointsCoordinates { get; } = new List<double>();

        public GraphicalConnectorProperties(IGraphicalObject connector) {
            // Each point has an X and a Y key, so six matching doubles give three points; an odd
            // count is rounded down by integer division.
            NumberOfIntermediatePoints = connector.Doubles.Count(item => item.Key.StartsWith(IntermediatePointPosition, StringComparison.Ordinal)) / 2;
            for (int i = 0; i < NumberOfIntermediatePoints; i++) {
                // Points are read as X0/Y0 upward and stored flat as x0, y0, x1, y1.
                double x = connector.GetDValue($"IntermediatePointPositionX{i}");
                double y = connector.GetDValue($"IntermediatePointPositionY{i}");
                IntermediatePointsCoordinates.Add(x);
                IntermediatePointsCoordinates.Add(y);
            }
        }

        public int NumberOfIntermediatePoints { get; }
    }
}
