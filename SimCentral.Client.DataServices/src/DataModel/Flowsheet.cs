/*
 * Client-side flowsheet model that holds trend and profile collections beside the inherited
 * submodels, equations, connectors and data-extension collections, and exposes them as flattened
 * graphical children and through name search. Most public operations build a UnitOfWorkMsg and
 * send it through ServerFactory.ClientDataAccess. Its header comes from this flowsheet's
 * namespace, ids, original key, EOType and unit-of-work id, and it carries new or dirty ItemMsg
 * entries. Many of these methods first check ServerFactory.ClientDataModel and, when it is unset,
 * send nothing and return false or null. The model-and-connector path builds the model item and
 * connector items from "from&to" strings. It then reroutes an existing "dirty" connector and
 * splits that connector's geometry and target port length with the first new connector, all in one
 * unit of work. Boolean display and routing flags are marked [MarshalKey] and can also be set from
 * strings through SetSValue.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Ixvoto.Utilities;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.Utilities;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
using static SimCentral.Client.DataServices.DataMarshaling.UowUtilities;

namespace SimCentral.Client.DataServices.DataModel
{
    public class Flowsheet : Model, IInternalFlowsheet
    {
        /// <summary>
        /// One marshaler serves every instance; SetSValue hands it a single key/bool pair with this
        /// instance as the target.
        /// </summary>
        private static readonly Marshaler Marshaler = new Marshaler(typeof(Flowsheet));
        /// <summary>
        /// Maps an item type to the callback that builds its creation ItemMsg; RequestCreate only
        /// sends for types found here, and both constructors register "Model" and nothing else.
        /// </summary>
        private readonly Dictionary<string, Func<GraphicalContainerInfo, ItemMsg>> typeToMsgCreationMap = new Dictionary<string, Func<GraphicalContainerInfo, ItemMsg>>();

        /// <summary>
        /// Trend objects owned by this flowsheet; besides Children and search, they are included in
        /// primary-key updates and pre-delete cleanup.
        /// </summary>
        [NotNull]
        public SimObjectCollection<ITrend> Trends { get; } = new SimObjectCollection<ITrend>();

        /// <summary>
        /// Profile objects, kept and processed exactly like Trends.
        /// </summary>
        [NotNull]
        public SimObjectCollection<IProfile> Profiles { get; } = new SimObjectCollection<IProfile>();
        #region Life Cycle

        public Flowsheet(ISimulation owner, string name)
            : base(owner, name)
        {
            this.typeToMsgCreationMap.Add("Model", this.GenerateItemMessageForModelCreation);
        }

        /// <summary>
        /// Builds the flowsheet from a server item with the fixed item type "Model".
        /// </summary>
        public Flowsheet(ISimulation owner, ItemMsg item)
            : base(owner, "Model", item)
        {
            // The null assertion runs only after the base constructor has already received item.
            AssertUtilities.IsNotNull(item);

            this.typeToMsgCreationMap.Add("Model", this.GenerateItemMessageForModelCreation);
        }
        #endregion
        #region Overrides

        /// <summary>
        /// Flowsheet names are fixed on the client; the description can still change.
        /// </summary>
        public override bool AllowRename { get { return false; } }
        public override bool AllowChangeDescription { get { return true; } }

        /// <summary>
        /// Same sequence as Children, exposed under the flowsheet-specific name.
        /// </summary>
        public IEnumerable<IGraphicalObject> FlowsheetChildren => Children;

        /// <summary>
        /// Deferred LINQ sequence that is rebuilt on every enumeration, so it reflects collection
        /// changes made after the property was read.
        /// </summary>
        public IEnumerable<IGraphicalObject> Children
        {
            get
            {
                // Containers are replaced by their own graphical objects, so a container itself
                // never appears in the result, only its direct contents.
                IEnumerable<IGraphicalObject> flatten(ISimObjectCollection collection) =>
                    collection.OfType<IGraphicalObject>().SelectMany(FlattenGraphicalContainerAndObject);

                // Order is profiles, trends, submodels, each data-extension collection, equations
                // and then connectors, so connectors come last.
                var children = flatten(this.Profiles)
                    .Concat(flatten(this.Trends))
                    .Concat(flatten(this.Submodels));
                // DataExtensions may be null, in which case only the fixed collections contribute.
                if (this.DataExtensions != null)
                {
                    foreach (var collection in this.DataExtensions.Values.OfType<ISimObjectCollection>())
                    {
                        children = children.Concat(flatten(collection));
                    }
                }

                children = children.Concat(flatten(this.Equations))
                    .Concat(flatten(this.Connectors));
                return children;
            }
        }

        /// <summary>
        /// Backing field for AvoidObstacles; starts true.
        /// </summary>
        private bool avoidObstacles = true;

        [MarshalKey]
        public bool AvoidObstacles
        {
            get { return this.avoidObstacles; }
            set { this.SetProperty(ref this.avoidObstacles, value); }
        }

        /// <summary>
        /// Backing field for IsLabelPositionLocked, not for the label property declared right after
        /// it.
        /// </summary>
        private bool isLabelPositionLocked = true;

        /// <summary>
        /// Reads and writes modelLabelVisible, which is declared further down and starts true.
        /// </summary>
        [MarshalKey]
        public bool ShowModelLabel
        {
            // SetProperty is given the field by ref so it can assign it and raise the change
            // notification.
            get { return modelLabelVisible; }
            set { this.SetProperty(ref modelLabelVisible, value); }
        }

        /// <summary>
        /// Backing field for ShowConnectorLabel; starts true.
        /// </summary>
        private bool connectorLabelVisible = true;

        [MarshalKey]
        public bool ShowConnectorLabel
        {
            get { return connectorLabelVisible; }
            set { this.SetProperty(ref connectorLabelVisible, value); }
        }

        /// <summary>
        /// Two-step setter: a value that parses as a bool is first pushed into keyed properties,
        /// and the raw string is then passed to the base class in every case.
        /// </summary>
        public override void SetSValue(string key, string value)
        {
            // bool.TryParse accepts "True"/"false" in any case; a value such as "1" or "yes" fails
            // and only reaches base.SetSValue.
            if (bool.TryParse(value,out bool result))
            {
                // The pair goes to the type-wide Marshaler with this instance as the target; for
                // example key "AvoidObstacles" with value "False" gives the pair AvoidObstacles →
                // false.
                Marshaler.UnmarshalKeyedProperties(new Dictionary<string, bool>() { { key, result } }, this);
            }
            base.SetSValue(key, value);
        }

        /// <summary>
        /// Locks label positions; starts true through isLabelPositionLocked.
        /// </summary>
        [MarshalKey]
        public bool IsLabelPositionLocked
        {
            get { return this.isLabelPositionLocked; }
            set { this.SetProperty(ref this.isLabelPositionLocked, value); }
        }

        /// <summary>
        /// Backing field for ShowModelLabel.
        /// </summary>
        private bool modelLabelVisible = true;       
        /// <summary>
        /// Method to Create ItemMessage for new Model
        /// </summary>
        /// <param name="nodeInfo">Model creation information</param>
        /// <returns>ItemMessage for new Model</returns>
        private ItemMsg GenerateItemMessageForModelCreation(GraphicalContainerInfo nodeInfo)
        {
            // This writes into the caller's Strings dictionary, and that same dictionary object
            // then becomes the item's Strings, so the caller sees LocalClientId added.
            nodeInfo.Strings["LocalClientId"] = ServerFactory.ClientDataModel.LocalClientId;

            // ObjectRevision -1 marks a new object; ItemType comes from nodeInfo.Type and
            // ModelType from its full name.
            var newItem = new ItemMsg()
            {
                ItemType = nodeInfo.Type,
                ModelType = nodeInfo.FullName,
                ObjectRevision = -1,
                Doubles = new Dictionary<string, double>(),
                Strings = nodeInfo.Strings
            };
            // Graphical doubles are copied into the new item's Doubles with keys rewritten through
            // the parent-canvas format.
            nodeInfo.GraphicalDoubles.AddWithKeyFormatting(newItem.Doubles, UowUtilities.GraphicObjectParentCanvasFormatting);
            return newItem;
        }

        #endregion
        #region IFlowsheet

        public bool IsActive { get; set; }

        /// <summary>
        /// selectedObjects and adjustments are parallel lists: adjustments[i] holds the X offset
        /// delta, Y offset delta and width for selectedObjects[i], so it must have at least that
        /// many entries, each with at least three values.
        /// </summary>
        public void UpdatePlaceableObjectConfiguration(IList<IPlaceable> selectedObjects, IList<double[]> adjustments, string key, string value)
        {
            // Only selectedObjects is checked; adjustments is indexed directly.
            this.ThrowIfNullArgument(selectedObjects, "selectedObjects is null");
            var newItems = new List<ItemMsg>();
            const int offsetX = 0;
            const int offsetY = 1;
            const int width = 2;
            for (var index = 0; index < selectedObjects.Count; index++)
            {
                // An object whose adjustments are all near zero is skipped entirely, so a width of
                // 0 with no movement sends nothing for it.
                if (adjustments[index].All(a => a.IsCloseTo(0)))
                {
                    continue;
                }

                var graphicalDoubles = new Dictionary<string, double>();
                // X and Y are sent as absolute positions: for OffsetX 100 and adjustment [5, 0,
                // -1] the item gets X = 105, no Y, and no Width because -1 is negative.
                if (Math.Abs(adjustments[index][offsetX]) > 0)
                {
                    graphicalDoubles.Add("X", selectedObjects[index].OffsetX + adjustments[index][offsetX]);
                }

                if (Math.Abs(adjustments[index][offsetY]) > 0)
                {
                    graphicalDoubles.Add("Y", selectedObjects[index].OffsetY + adjustments[index][offsetY]);
                }

                // Width is sent as given rather than added, and any value from 0 up is included.
                if (adjustments[index][width] >= 0)
                {
                    graphicalDoubles.Add("Width", adjustments[index][width]);
                }

                // Every changed object gets the same key/value pair plus its own placeable name.
                var changeProperty = new Dictionary<string, string>
                {
                    { key, value },
                    { DataModelConstants.Name, selectedObjects[index].PlacableName }
                };

                var newItem = selectedObjects[index].GenerateItemMsgForConfigurationChange(changeProperty, graphicalDoubles);
                newItems.Add(newItem);
            }
            // With nothing changed, no unit of work is built or sent.
            if (newItems.Count == 0) //no change
            {
                return;
            }
            var uowMsg = this.CreateUow(newItems.ToArray());
            // The update is sent only when the unit of work built by CreateUow has dirty items.
            // The call is not awaited, so this method returns before the server handles it.
            if (uowMsg.DirtyItems.Length > 0)
            {
                ServerFactory.ClientDataAccess.UpdateUnitOfWork(uowMsg);
            }
        }

        /// <summary>
        /// Returns true only after the server call has been awaited; when the built unit of work
        /// has no dirty items nothing is sent and false comes back.
        /// </summary>
        public async Task<bool> RequestServerUpdateForSelectedObjects(IList<ISimObject> simObjects, string key, bool value)
        {
            var isPerformed = false;
            // Every entry must be a SimObject, since Cast throws InvalidCastException on any other
            // ISimObject implementation.
            var uowMsg = this.CreateUow(simObjects.Cast<SimObject>().Select(a => a.GenerateItemMsg(key, value)));
            if (uowMsg.DirtyItems.Length > 0)
            {
                await ServerFactory.ClientDataAccess.UpdateUnitOfWork(uowMsg).ConfigureAwait(false);
                isPerformed = true;
            }
            return isPerformed;
        }

        /// <summary>
        /// Builds one unit of work that creates the model, creates connectors from autoConnections
        /// and the "New" entry, and reroutes the connector named in the "Dirty" entry of
        /// fifoConnectors.
        /// </summary>
        public void CreateModelAndConnector(string objType, string modelType, IReadOnlyDictionary<string, double> graphicDoubles, IReadOnlyDictionary<string, string> graphicStrings, List<string> autoConnections, IReadOnlyDictionary<string, string> fifoConnectors, string usingModelTypeName = null)
        {
            var newItems = AssembleNewItems(objType, modelType, graphicDoubles, graphicStrings);
            // This returns null when fifoConnectors has no Dirty entry, and the check on the next
            // line then throws, so a Dirty entry is required here.
            var uowMsg = this.AssembleUnitOfWorkWithFifoConnectors(newItems, autoConnections, fifoConnectors);
            this.ThrowIfNullArgument(uowMsg, "uowMsg");
            // Runs after the connector items exist, because it tags the first of them and renames
            // the dirty item.
            this.AssembleConnectionModel(usingModelTypeName, uowMsg);
            ServerFactory.ClientDataAccess.UpdateUnitOfWork(uowMsg);
        }

        /// <summary>
        /// Does nothing unless usingModelTypeName is non-empty.
        /// </summary>
        internal void AssembleConnectionModel(string usingModelTypeName, UnitOfWorkMsg uowMsg)
        {
            if (string.IsNullOrEmpty(usingModelTypeName) == false)
            {
                // Only the first new item whose Implementation is Connector is tagged; later
                // connectors keep their strings unchanged.
                var itemMessage = uowMsg.NewItems.FirstOrDefault(i => i.Strings != null && i.Strings.ContainsKey(ConnectionModelConstants.Implementation)
                                                                && i.Strings[ConnectionModelConstants.Implementation] == ConnectionModelConstants.Connector);
                if (itemMessage != null)
                {
                    itemMessage.Strings[ConnectionModelConstants.UsingModelTypeName] = usingModelTypeName;
                    itemMessage.Strings[ConnectionModelConstants.NoTemplateValidation] = ConnectionModelConstants.None;
                }

                // The first dirty item is looked up by name among this flowsheet's connectors; if
                // that is a connection model, the item is renamed to its ConnModelName.
                if (uowMsg.DirtyItems.Length > 0)
                {
                    var dirtyItem = uowMsg.DirtyItems[0];
                    var connectionModel = this.Connectors.GetSimObject(dirtyItem.Name) as IConnectionModel;
                    if (connectionModel != null)
                    {
                        dirtyItem.Name = connectionModel.ConnModelName;
                    }
                }
            }
        }

        /// <summary>
        /// Call to create a new connector in a flowsheet.
        /// </summary>
        /// <param name="objType">The type of object to create</param>
        /// <param name="modelType">The type of model (optional)</param>
        /// <param name="graphicDoubles">A list of doubles associated with this graphic element (optional)</param>
        /// <param name="graphicStrings">A dictionary of strings associated with this graphic element (optional)</param>
        /// <returns>true if the creation was successful</returns>
        public bool CreateConnector(string objType, string modelType, Dictionary<string, double> graphicDoubles, Dictionary<string, string> graphicStrings)
        {
            // Returns false only when ClientDataModel is unset; otherwise true once the request is
            // issued, without waiting for the server.
            var ret = false;

            if (ServerFactory.ClientDataModel != null)
            {
                //create the ItemMsg
                var cType = SimObject.GenerateItemMsgForCreate(objType, modelType, graphicDoubles, graphicStrings);
                if (cType.Strings == null)
                {
                    cType.Strings = new Dictionary<string, string>();
                }
                // Add throws ArgumentException if the generated Strings already contain
                // "Implementation".
                cType.Strings.Add("Implementation", "Connector");

                // Then add the ConnectorItem:Orphan connector.
                var uowMsg = new UnitOfWorkMsg
                {
                    Namespace = this.PrimaryKeyInfo.Namespace,
                    TopObjectId = this.TopObjectId,
                    ObjectId = this.ObjectId,
                    NameKey = this.PrimaryKeyInfo.OriginalKey,
                    ItemType = this.EOType,
                    MessageId = this.UnitOfWorkId,
                    NewItems = new[] { cType }
                };
                ServerFactory.ClientDataAccess.UpdateUnitOfWork(uowMsg);
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Same as the four-argument overload but also records the ports to join; a null port name
        /// is stored as a null value.
        /// </summary>
        public virtual bool CreateConnector(string objType, string modelType, Dictionary<string, double> graphicDoubles, Dictionary<string, string> graphicStrings, string fromPortName, string toPortName)
        {
            var ret = false;
            if (ServerFactory.ClientDataModel != null)
            {
                //create the ItemMsg
                var cType = SimObject.GenerateItemMsgForCreate(objType, modelType, graphicDoubles, graphicStrings);
                if (cType.Strings == null)
                {
                    cType.Strings = new Dictionary<string, string>();
                }
                cType.Strings.Add("Implementation", "Connector");
                cType.Strings.Add("FromPort", fromPortName);
                cType.Strings.Add("ToPort", toPortName);

                // Then add the ConnectorItem:Orphan connector.
                var uowMsg = new UnitOfWorkMsg
                {
                    Namespace = this.PrimaryKeyInfo.Namespace,
                    TopObjectId = this.TopObjectId,
                    ObjectId = this.ObjectId,
                    NameKey = this.PrimaryKeyInfo.OriginalKey,
                    ItemType = this.EOType,
                    MessageId = this.UnitOfWorkId,
                    NewItems = new[] { cType }
                };
                ServerFactory.ClientDataAccess.UpdateUnitOfWork(uowMsg);
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Creates a variable reference named name whose display unit and unit are both set to
        /// unit.
        /// </summary>
        public bool CreateReference(Dictionary<string, double> graphicDoubles, Dictionary<string, string> strings, string name, string unit)
        {
            var ret = false;

            //Don't interfere with Unit test
            if (ServerFactory.ClientDataModel != null)
            {
                //Add unit to string
                var sval = new Dictionary<string, string>(strings) { {RelDBConstants.Name,name},
                                                                         {"VarRefDisplayUnit",unit},
                                                                         {"VarRefUnit",unit} };
                var uowMsg = this.GenerateUowForCreate("VariableReference", null,
                                                        graphicDoubles, sval, null);
                ServerFactory.ClientDataAccess.UpdateUnitOfWork(uowMsg);
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Method to Request Create
        /// </summary>
        /// <param name="nodeInfo">Model creation information</param>
        /// <returns>boolean flag indicating of the request for model creation was successful</returns>
        public bool RequestCreate(GraphicalContainerInfo nodeInfo)
        {
            // Returns false both when ClientDataModel is unset and when nodeInfo.Type has no
            // registered callback; in both cases nothing is sent.
            var ret = false;

            //Don't interfere with Unit test
            if (ServerFactory.ClientDataModel != null)
            {
                //validate input
                nodeInfo.ThrowIfNullArgument(nameof(nodeInfo));
                nodeInfo.Type.ThrowIfNullArgument("nodeInfo.Type");
                nodeInfo.GraphicalDoubles.ThrowIfNullArgument("nodeInfo.GraphicalDoubles");
                nodeInfo.Strings.ThrowIfNullArgument("nodeInfo.Strings");

                Func<GraphicalContainerInfo, ItemMsg> callback;
                // Only "Model" is registered, so any other type falls through with nothing sent.
                if (this.typeToMsgCreationMap.TryGetValue(nodeInfo.Type, out callback))
                {
                    //create the ItemMsg
                    var newObjItemMsg = callback.Invoke(nodeInfo);
                    var uowMsg = this.GetUnitOfWorkForItemMsg(newObjItemMsg);
                    ServerFactory.ClientDataAccess.UpdateUnitOfWork(uowMsg);
                    ret = true;
                }
            }

            return ret;
        }

        #endregion
        #region Copy Cut Paste
        /// <summary>
        /// Returns false when ClientDataModel is unset or no reference unit of work could be built.
        /// </summary>
        public bool CreateReferenceObject(string objType, Dictionary<string, double> graphicDoubles, Dictionary<string, string> strings, Dictionary<string, bool> boolData)
        {
            var ret = false;
            if (ServerFactory.ClientDataModel != null)
            {
                var uowMsg = this.GenerateUowForCreatingReference(objType, graphicDoubles, strings, boolData);
                if (uowMsg != null)
                {
                    ServerFactory.ClientDataAccess.UpdateUnitOfWork(uowMsg);
                    ret = true;
                }
            }
            return ret;
        }

        #endregion
        #region private methods

        /// <summary>
        /// Appends connector items to newItems: first one per autoConnections entry, then one for
        /// the "New" entry if present. With the model already at index 0, the first connector lands
        /// at index 1.
        /// </summary>
        private static void AssembleConnectorMessages(ICollection<ItemMsg> newItems, List<string> autoConnections, IReadOnlyDictionary<string, string> fifoConnectors)
        {
            //assemble connectors
            fifoConnectors.TryGetValue(RelDBConstants.OwnerFlowsheetId, out string ownerFlowsheetId);
            fifoConnectors.TryGetValue(DataModelConstants.ToReference, out string toReference);
            if (autoConnections.Count > 0)
            {
                GenerateConnectorWork(autoConnections, newItems, ownerFlowsheetId, toReference);
            }
            if (fifoConnectors.TryGetValue(RelDBConstants.New, out string newConn))
            {
                GenerateConnectorWork(new string[] { newConn }, newItems, ownerFlowsheetId, toReference);
            }
        }

        /// <summary>
        /// Each entry is "fromPort&amp;toPort"; for example "A.Out&amp;B.In" gives FromPort "A.Out"
        /// and ToPort "B.In". An entry without '&amp;' makes connections[1] throw
        /// IndexOutOfRangeException.
        /// </summary>
        private static void GenerateConnectorWork(IEnumerable<string> autoConnections, ICollection<ItemMsg> items, string ownerFlowsheetId, string toReference)
        {
            foreach (var i in autoConnections)
            {
                //create the ItemMsg
                var cType = SimObject.GenerateItemMsgForCreate(RelDBConstants.Model, null, null, null);
                if (cType.Strings == null)
                {
                    cType.Strings = new Dictionary<string, string>();
                }
                var connections = i.Split('&');
                cType.Strings.Add(RelDBConstants.Implementation, RelDBConstants.Connector);
                cType.Strings.Add(RelDBConstants.FromPort, connections[0]);
                cType.Strings.Add(RelDBConstants.ToPort, connections[1]);
                // Each connector gets a fresh GUID, so repeated calls never reuse an id.
                cType.Strings.Add("ConnectorID", Guid.NewGuid().ToString());
                if (string.IsNullOrEmpty(ownerFlowsheetId) == false)
                {
                    cType.Strings.Add(RelDBConstants.OwnerFlowsheetId, ownerFlowsheetId);
                }
                if (string.IsNullOrEmpty(toReference) == false)
                {
                    cType.Strings.Add(DataModelConstants.ToReference, toReference);
                }
                // An empty Doubles dictionary is guaranteed because later steps add start, end and
                // port-length values to it.
                if (cType.Doubles == null)
                {
                    cType.Doubles = new Dictionary<string, double>();
                }
                items.Add(cType);
            }
        }

        /// <summary>
        /// Returned as a list so connector items can be appended after the model item, which keeps
        /// the model at index 0.
        /// </summary>
        private static List<ItemMsg> AssembleNewItems(string objType, string modelType, IReadOnlyDictionary<string, double> graphicDoubles, IReadOnlyDictionary<string, string> graphicStrings)
        {
            return new List<ItemMsg> { SimObject.GenerateItemMsgForCreate(objType, modelType, graphicDoubles, graphicStrings) };
        }

        /// <summary>
        /// The order of steps matters. Connectors must be appended before NewItems is taken from
        /// the list, DirtyItems must exist before geometry is set, and geometry must come before
        /// the port length.
        /// </summary>
        private UnitOfWorkMsg AssembleUnitOfWorkWithFifoConnectors(ICollection<ItemMsg> newItems, List<string> autoConnections, IReadOnlyDictionary<string, string> fifoConnectors)
        {
            // FIFO connectors need to be one component of the work and therefore if we don't have any then avoid the whole thing.
            if (fifoConnectors.ContainsKey(RelDBConstants.Dirty) == false)
            {
                return null;
            }
            // Header only; new and dirty items are filled in below.
            var uowMsg = CreateUnitOfWorkMessage();
            AssembleConnectorMessages(newItems, autoConnections, fifoConnectors);
            uowMsg.NewItems = newItems.ToArray();
            //Get connector graphic object
            var graphicObject = GetConnectorGraphicalObject(fifoConnectors);
            this.ThrowIfNullArgument(graphicObject, "graphicObject");
            //assemble fifo connector
            var fifoDirtyConnectorTargetPortLength = AssembleFifoDirtyConnector(fifoConnectors, uowMsg, graphicObject);
            //set start and end points
            SetStartAndEndPointsForFifoConnectors(uowMsg, fifoDirtyConnectorTargetPortLength, graphicObject);
            //set target port length
            AssembleTargetPortLengthForFifoConnectors(uowMsg, fifoDirtyConnectorTargetPortLength);

            return uowMsg;
        }

        /// <summary>
        /// The Dirty entry is "newToPort&amp;connectorName", and the connector is looked up by that
        /// second part in the main flowsheet, not necessarily in this one.
        /// </summary>
        private IConnectorGraphicalObject GetConnectorGraphicalObject(IReadOnlyDictionary<string, string> fifoConnectors)
        {
            if (fifoConnectors.TryGetValue(RelDBConstants.Dirty, out var fifoConnector))
            {
                var dirtyConnector = fifoConnector.Split('&');
                var connector = Sim.MainFlowsheet.Connectors.GetSimObject(dirtyConnector[1]);
                this.ThrowIfNullArgument(connector, "connector");
                // Yields null when the parent-canvas graphic is not a connector graphic; the
                // caller then throws.
                return (connector.GetGraphicalObject(RelDBConstants.ParentCanvas)) as IConnectorGraphicalObject;
            }
            return null;
        }

        /// <summary>
        /// NewItems[0] is the model and NewItems[1] the first new connector, so at least one auto
        /// or "New" connector is required. The model's Doubles must also hold both parent-canvas
        /// keys, or the indexer throws KeyNotFoundException.
        /// </summary>
        private static void SetStartAndEndPointsForFifoConnectors(UnitOfWorkMsg uowMsg, double fifoDirtyConnectorTargetPortLength, IGraphicalObject graphicObject)
        {
            var newConnectorEndX = uowMsg.NewItems[0].Doubles["GD:ParentCanvas:X"];
            var newConnectorEndY = uowMsg.NewItems[0].Doubles["GD:ParentCanvas:Y"];
            // The dirty connector's ToPort goes to the new model, so with or without a target port
            // length its end moves to the new model and the new connector runs from there to the
            // dirty connector's old end.
            if (fifoDirtyConnectorTargetPortLength > 0)
            {
                //we have port length need to move the dirty connector
                var dirtyItemDoubles = new Dictionary<string, double>
                {
                    { RelDBConstants.EndPointPositionX, newConnectorEndX},
                    { RelDBConstants.EndPointPositionY, newConnectorEndY}
                };
                // This replaces any doubles produced by GenerateDirtyItemsForUpdate, so the dirty
                // connector sends only its new end point plus the port length added later.
                uowMsg.DirtyItems[0].Doubles = dirtyItemDoubles;
                uowMsg.NewItems[1].Doubles.Add(RelDBConstants.StartPointPositionX, newConnectorEndX);
                uowMsg.NewItems[1].Doubles.Add(RelDBConstants.StartPointPositionY, newConnectorEndY);
                // The new connector takes over the old end point of the dirty connector, so the
                // pair spans the same path split at the new model.
                uowMsg.NewItems[1].Doubles.Add(RelDBConstants.EndPointPositionX, graphicObject.GetDValue(RelDBConstants.EndPointPositionX));
                uowMsg.NewItems[1].Doubles.Add(RelDBConstants.EndPointPositionY, graphicObject.GetDValue(RelDBConstants.EndPointPositionY));
            }
            else
            {
                //this is for portlength==0 case, then need to move the new connector start point
                var dirtyItemDoubles = new Dictionary<string, double>
                {
                    { RelDBConstants.EndPointPositionX, newConnectorEndX},
                    { RelDBConstants.EndPointPositionY, newConnectorEndY}
                };
                uowMsg.DirtyItems[0].Doubles = dirtyItemDoubles;
                // Only this branch guards against a missing graphic; without it the new connector
                // gets no start or end points.
                if (graphicObject != null)
                {
                    uowMsg.NewItems[1].Doubles.Add(RelDBConstants.StartPointPositionX, newConnectorEndX);
                    uowMsg.NewItems[1].Doubles.Add(RelDBConstants.StartPointPositionY, newConnectorEndY);
                    uowMsg.NewItems[1].Doubles.Add(RelDBConstants.EndPointPositionX, graphicObject.GetDValue(RelDBConstants.EndPointPositionX));
                    uowMsg.NewItems[1].Doubles.Add(RelDBConstants.EndPointPositionY, graphicObject.GetDValue(RelDBConstants.EndPointPositionY));
                }
            }
        }

        /// <summary>
        /// This builds the dirty (existing) connector update that reroutes its ToPort to the first
        /// part of the "Dirty" entry. It returns that connector's current target port length, which
        /// goes over to the new connector when positive.
        /// </summary>
        private double AssembleFifoDirtyConnector(IReadOnlyDictionary<string, string> fifoConnectors, UnitOfWorkMsg uowMsg, IConnectorGraphicalObject graphicObject)
        {
            // Same Dirty entry split as in GetConnectorGraphicalObject: part 0 is the new ToPort
            // and part 1 the connector name.
            var dirtyConnector = fifoConnectors[RelDBConstants.Dirty].Split('&');
            var connector = Sim.MainFlowsheet.Connectors.GetSimObject(dirtyConnector[1]);
            this.ThrowIfNullArgument(connector, "connector");
            // Read before the update is sent, so it is the connector's current target port length.
            var portlength = graphicObject.GetDValue(nameof(graphicObject.TargetPortLength));
            fifoConnectors.TryGetValue(RelDBConstants.OwnerFlowsheetId, out string ownerFlowsheetId);
            // From and To references are carried over unchanged, so only the ToPort actually
            // changes.
            var connectorData = new Dictionary<string, string>
            {
                { "ToPort", dirtyConnector[0] },
                { nameof(graphicObject.FromReference), graphicObject.FromReference },
                {  nameof(graphicObject.ToReference), graphicObject.ToReference }
            };
            if (string.IsNullOrEmpty(ownerFlowsheetId) == false) //add olny when not empty
            {
                connectorData.Add(RelDBConstants.OwnerFlowsheetId, ownerFlowsheetId);
            }
            // Replaces any dirty items already on the message with the ones built for this
            // connector.
            uowMsg.DirtyItems = connector.GenerateDirtyItemsForUpdate(connectorData);
            return portlength;
        }

        /// <summary>
        /// When the dirty connector had a positive port length, it moves to the new connector: for
        /// 15, the dirty connector gets 0 and the new one 15. For 0 or less nothing is added.
        /// </summary>
        private static void AssembleTargetPortLengthForFifoConnectors(UnitOfWorkMsg uowMsg, double fifoDirtyConnectorTargetPortLength)
        {
            if (fifoDirtyConnectorTargetPortLength>0)
            {
                // The key uses the same parent-canvas format as the other graphical doubles in the
                // message.
                var targetPortLengthKey = UowUtilities.GraphicObjectParentCanvasFormatting.FormatWith(nameof(IConnectorGraphicalObject.TargetPortLength));
                uowMsg.DirtyItems[0].Doubles.Add(targetPortLengthKey, 0);
                uowMsg.NewItems[1].Doubles.Add(targetPortLengthKey, fifoDirtyConnectorTargetPortLength);
            }
        }

        /// <summary>
        /// Header shared by the assembled model/connector work; the caller fills in the items.
        /// </summary>
        private UnitOfWorkMsg CreateUnitOfWorkMessage()
        {
            return new UnitOfWorkMsg
            {
                Namespace = this.PrimaryKeyInfo.Namespace,
                TopObjectId = this.TopObjectId,
                ObjectId = this.ObjectId,
                NameKey = this.PrimaryKeyInfo.OriginalKey,
                ItemType = this.EOType,
                MessageId = this.UnitOfWorkId
            };
        }

        #endregion
        #region Copy Cut Paste

        /// <summary>
        /// Copies all the SimObjects selected from the selection stack
        /// </summary>
        /// <param name="selectedObjects">Selected objects to be copied</param>
        /// <returns>true if the request for the server was successful</returns>
        public bool CopySelectedSimObjects(IEnumerable<ISimObject> selectedObjects)
        {
            // Returns false when ClientDataModel is unset, selectedObjects is null, or no non-null
            // objects remain.
            bool success = false;

            //Don't interfere with Unit test
            if (ServerFactory.ClientDataModel != null && selectedObjects != null)
            {
                // Null entries are dropped before the copy items are built.
                var uowMsg = this.GenerateUowToCopySimObjects(selectedObjects.Where(t => t != null));

                if (uowMsg.DirtyItems.Length > 0)
                {
                    // Sent through the copy channel rather than UpdateUnitOfWork, and not awaited.
                    ServerFactory.ClientDataAccess.CopySimObject(uowMsg);
                    success = true;
                }
            }

            return success;
        }

        /// <summary>
        /// This method will generate uow for copying all the SimObjects selected from the selection stack
        /// </summary>
        /// <param name="selectedObjects"> A list of selected SimBjects to be copied </param>
        /// <returns>UnitofWork Message to request the server to copy all the selected SimObjects </returns>
        private UnitOfWorkMsg GenerateUowToCopySimObjects(IEnumerable<ISimObject> selectedObjects)
        {
            var uowMsg = this.CreateUowMsg();

            //Create Item Message for each selected Sim Objects and its connectors
            var dirtyItemsList = new List<ItemMsg>();
            foreach (var simObj in selectedObjects)
            {
                string key = simObj.PrimaryKey; //The key of the location where the object to be created
                var newItem = new ItemMsg
                {
                    Name = this.Name,
                    ItemType = simObj.EOType,
                    ModelType = null,
                    ObjectRevision = -1,
                    Strings = new Dictionary<string, string> { { RelDBConstants.Copy, key } }
                };
                dirtyItemsList.Add(newItem);
            }

            uowMsg.DirtyItems = dirtyItemsList.ToArray();
            return uowMsg;
        }


        #endregion

        #region Variables And Parameters

        /// <summary>
        /// Resets the values to the default values for the selected Variables and Parameters
        /// </summary>
        /// <param name="selectedSimObjectNames">A list of the selected Variables and Parameters</param>
        /// <returns>true if successful else false</returns>
        public async Task<bool> ResetValuesToDefaultForVarAndParams(IEnumerable<string> selectedSimObjectNames)
        {
            // A null list throws even when ClientDataModel is unset.
            selectedSimObjectNames.ThrowIfNullArgument(nameof(selectedSimObjectNames));
            var success = false;

            //Don't interfere with Unit test
            if (ServerFactory.ClientDataModel != null)
            {
                // All names travel as one string joined with RelDBConstants.Comma under a single
                // key; an empty list still sends an empty string.
                var propertiesToUpdate = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
                {
                    { "ResetValuesToDefault", string.Join(RelDBConstants.Comma, selectedSimObjectNames)}
                };

                var uowMsg = this.GenerateUowForUpdates(propertiesToUpdate);

                // The result is true only after the server call completes; an exception from it
                // propagates to the caller.
                await ServerFactory.ClientDataAccess.UpdateUnitOfWork(uowMsg).ConfigureAwait(false);
                success = true;
            }

            return success;
        }

        /// <summary>
        /// Copies the selected SimObject records
        /// </summary>
        /// <param name="selectedSimObjectNames">Comma seperated object names.</param>
        /// <param name="canCopyValuesOnly">Can only copy values if this flag is true.</param>
        /// <param name="extraFields">List of extra fields to be returned.</param>
        /// <returns>Returns a dictionary of key values for the selected objects.</returns>
        public async Task<Dictionary<string, string>> CopyRecords(string selectedSimObjectNames, bool canCopyValuesOnly, string[] extraFields)
        {
            // The name string must be non-empty before anything else happens.
            selectedSimObjectNames.ThrowIfStringNullOrEmptyArgument(nameof(selectedSimObjectNames));
            canCopyValuesOnly.ThrowIfNullArgument(nameof(canCopyValuesOnly));

            //Don't interfere with Unit test
            if (ServerFactory.ClientDataModel != null)
            {
                var propertiesToSend = new Dictionary<string, string>
                {
                    { RelDBConstants.SelectedSimObjectNames, selectedSimObjectNames },
                    { DataModelConstants.CopyType, DataModelConstants.MiniPI }
                };

                // Extra fields are sent only when there is at least one, joined with
                // RelDBConstants.Comma.
                if (extraFields != null && extraFields.Length > 0)
                {
                    propertiesToSend.Add(DataModelConstants.ExtraFields, string.Join(RelDBConstants.Comma, extraFields));
                }

                var uowMsg = this.GenerateUowForUpdates(propertiesToSend);
                // This assumes GenerateUowForUpdates gives at least one dirty item, and attaches
                // the flag to the first one.
                uowMsg.DirtyItems[0].Bools = new Dictionary<string, bool>() { { "CopyValuesOnly", canCopyValuesOnly } };

                // ConfigureAwait(true) resumes on the captured context, unlike the other awaits in
                // this class.
                return await ServerFactory.ClientDataAccess.CopyRecords(uowMsg).ConfigureAwait(true);
            }

            // Null means no request was made because ClientDataModel is unset.
            return null;
        }

        /// <summary>
        /// Pastes the in-scan data to matching MiniPI records.
        /// </summary>
        /// <param name="selectedSimObjectNames">Comma seperated object names.</param>
        /// <param name="pastedValues">Values of key=value pairs from CSV format.</param>
        public void PasteRecords(string selectedSimObjectNames, string pastedValues)
        {
            // Both strings must be non-empty; they are checked before the data-model test.
            selectedSimObjectNames.ThrowIfStringNullOrEmptyArgument(nameof(selectedSimObjectNames));
            pastedValues.ThrowIfStringNullOrEmptyArgument(nameof(pastedValues));

            //Don't interfere with Unit test
            if (ServerFactory.ClientDataModel != null)
            {
                var propertiesToSend = new Dictionary<string, string>
                {
                    { RelDBConstants.SelectedSimObjectNames, selectedSimObjectNames },
                    { DataModelConstants.PastedValuesCSV, pastedValues },
                    { DataModelConstants.GridType, DataModelConstants.MiniPI }
                };

                var uowMsg = this.GenerateUowForUpdates(propertiesToSend);

                // Sent through the paste channel and not awaited, so nothing reports completion to
                // the caller.
                ServerFactory.ClientDataAccess.PasteRecords(uowMsg);
            }
        }
        #endregion

        #region Paste SimObjects
        /// <summary>
        /// Paste SimObject request for the client
        /// </summary>
        /// <param name="graphicalDoubles">Graphical co-ords of the object to be pasted</param>
        /// <param name="selectedGraphicalFlowsheetId">The current flowsheet id of the PFD page</param>
        public void PasteSimObjects(IReadOnlyDictionary<string, double> graphicalDoubles, string selectedGraphicalFlowsheetId = "0")
        {
            //Don't interfere with Unit test
            if (ServerFactory.ClientDataModel != null)
            {

                // The Paste key with an empty value marks the request as a paste; the owner id
                // says which flowsheet page receives it, "0" by default.
                var strings = new Dictionary<string, string>
                {
                    { DataModelConstants.Paste, string.Empty },
                    { RelDBConstants.OwnerFlowsheetId, selectedGraphicalFlowsheetId },
                };
                var bools = new Dictionary<string, bool>();

                // The new item has this flowsheet's EOType and the paste position from
                // graphicalDoubles.
                var uowMsg = this.GenerateUowForCreate(this.EOType, null, graphicalDoubles, strings, bools);

                ServerFactory.ClientDataAccess.PasteSimObject(uowMsg);
            }
        }

        /// <summary>
        /// Paste Reference request for the client
        /// </summary>
        /// <param name="graphicalDoubles">Graphical co-ords of the object to be pasted</param>
        /// <param name="selectedGraphicalFlowsheetId">The current flowsheet id of the PFD page</param>
        public void PasteReferences(IReadOnlyDictionary<string, double> graphicalDoubles, string selectedGraphicalFlowsheetId = "0")
        {
            //Don't interfere with Unit test
            if (ServerFactory.ClientDataModel != null)
            {

                // Like PasteSimObjects but marked PasteReference and created as a GraphicalObject
                // item.
                var strings = new Dictionary<string, string>
                {
                    { DataModelConstants.PasteReference, string.Empty },
                    { RelDBConstants.OwnerFlowsheetId, selectedGraphicalFlowsheetId },
                };

                var uowMsg = this.GenerateUowForCreate(RelDBConstants.GraphicalObject, null, graphicalDoubles, strings, null);

                ServerFactory.ClientDataAccess.PasteSimObject(uowMsg);
            }
        }

        #endregion
        #region Assigning Details

        /// <summary>
        /// Gets the unit of work message using the name property of simobject
        /// </summary>
        /// <param name="simObjects">sim objects</param>
        /// <param name="action">action on simobjects</param>
        /// <returns>The unit of work message for the action</returns>
        public UnitOfWorkMsg GetUnitOfWorkMsgUsingNameForSimObjectAction(IEnumerable<ISimObject> simObjects, string action)
        {
            var items = new List<ItemMsg>();
            foreach (var c in simObjects)
            {
                var name = c is IConnectionModel cm ? cm.ConnModelName : c.Name;
                var item = c.CreateItemMsgWithString(action, name);
                items.Add(item);
            }
            var uowMsg = this.CreateUow(items);
            return uowMsg;
        }

        /// <summary>
        /// Returns the equation with the supplied name or null if not found
        /// </summary>
        /// <param name="equationName">The name of the equation</param>
        /// <returns>The equation from the flowsheet or null if not found</returns>
        public IFlowsheetEquation FindEquation(string equationName)
        {
            // A null or empty name returns null without searching; a found object that is not an
            // IFlowsheetEquation makes the cast throw.
            if (!string.IsNullOrEmpty(equationName))
            {
                return (IFlowsheetEquation)this.Equations.GetSimObject(equationName);
            }
            return null;
        }

        #endregion
        #region IModel

        /// <summary>
        /// Wraps one created item in a unit of work with the same header fields as
        /// CreateUnitOfWorkMessage.
        /// </summary>
        private UnitOfWorkMsg GenerateUowForCreate(string newObjectType, string modelType, Dictionary<string, double> doubles, Dictionary<string, int> ints, Dictionary<string, string> strings)
        {
            var item = SimObject.GenerateItemMsgForCreate(newObjectType, modelType, doubles, ints, strings);
            var uowMsg = new UnitOfWorkMsg
            {
                Namespace = this.PrimaryKeyInfo.Namespace,
                TopObjectId = this.TopObjectId,
                ObjectId = this.ObjectId,
                NameKey = this.PrimaryKeyInfo.OriginalKey,
                ItemType = this.EOType,
                MessageId = this.UnitOfWorkId,
                NewItems = new[] { item }
            };
            return uowMsg;
        }

        /// <summary>
        /// Returns true once the request is issued, without waiting for the server; false only when
        /// ClientDataModel is unset.
        /// </summary>
        public bool CreateObject(string newObjectType, string modelType, Dictionary<string, double> doubles, Dictionary<string, int> ints, Dictionary<string, string> strings)
        {
            var ret = false;

            //Don't interfere with Unit test
            if (ServerFactory.ClientDataModel != null)
            {
                var uowMsg = this.GenerateUowForCreate(newObjectType, modelType, doubles, ints, strings);
                if (uowMsg != null)
                {
                    ServerFactory.ClientDataAccess.UpdateUnitOfWork(uowMsg);
                    ret = true;

                }
            }

            return ret;
        }

        /// <summary>
        /// All objects go in one unit of work, in list order. doubles and strings are indexed with
        /// newObjectTypes and must be at least as long.
        /// </summary>
        public bool CreateObjects(IList<string> newObjectTypes, IList<Dictionary<string, double>> doubles, IList<Dictionary<string, string>> strings)
        {
            var itemsToCreate = new ItemMsg[newObjectTypes.Count];
            for (var i = 0; i < newObjectTypes.Count; i++)
            {
                var item = SimObject.GenerateItemMsgForCreate(newObjectTypes[i], null, doubles[i], null, strings[i]);
                itemsToCreate[i] = item;
            }
            var uowMsg = new UnitOfWorkMsg
            {
                Namespace = this.PrimaryKeyInfo.Namespace,
                TopObjectId = this.TopObjectId,
                ObjectId = this.ObjectId,
                NameKey = this.PrimaryKeyInfo.OriginalKey,
                ItemType = this.EOType,
                MessageId = this.UnitOfWorkId,
                NewItems = itemsToCreate
            };
            // Unlike the other create methods there is no ClientDataModel check here, and the
            // result is always true.
            ServerFactory.ClientDataAccess.UpdateUnitOfWork(uowMsg);

            return true;
        }

        #endregion
        #region Hierarchy Management

        /// <summary>
        /// The base class updates first, then Trends, Profiles and every collection among the data
        /// extensions refresh their primary keys.
        /// </summary>
        public override void UpdatePrimaryKey()
        {
            base.UpdatePrimaryKey();
            this.Trends.UpdatePrimaryKeys();
            this.Profiles.UpdatePrimaryKeys();
            if (this.DataExtensions != null)
            {
                foreach (var value in this.DataExtensions.Values.OfType<ISimObjectCollection>())
                {
                    value.UpdatePrimaryKeys();
                }
            }
        }

        /// <summary>
        /// Each collection's graphical items get PreDelete in reverse order before the collection
        /// is cleared, and base.PreDelete runs last.
        /// </summary>
        public override void PreDelete()
        {
            void preDeleteCollection(ISimObjectCollection collection)
            {
                // Reverse walks a snapshot, so items can leave the collection during PreDelete
                // without breaking the loop.
                foreach (var item in collection.OfType<IGraphicalObject>().Reverse())
                {
                    item.PreDelete();
                }
                collection.Clear();
            }
            preDeleteCollection(this.Trends);
            preDeleteCollection(this.Profiles);
            if (this.DataExtensions != null)
            {
                foreach (var value in this.DataExtensions.Values.OfType<ISimObjectCollection>())
                {
                    preDeleteCollection(value);
                }
            }

            base.PreDelete();
        }

        #endregion
        #region Find Stuff

        /// <summary>
        /// Keeps names that start with searchText, ignoring case, but not exact matches: "pu"
        /// matches "Pump1" and not "PU". Placeables are compared by PlacableName, and matched
        /// containers add their contents instead of themselves.
        /// </summary>
        private static void AddPartiallyMatchedNodes(string searchText, IEnumerable<IGraphicalObject> collectionToBeSearched, List<IGraphicalObject> graphicalObjects)
        {
            graphicalObjects.AddRange(collectionToBeSearched.Where(go =>
                {
                    var name = go is IPlaceable p ? p.PlacableName : go.Name;
                    return name.StartsWith(searchText, StringComparison.OrdinalIgnoreCase) && name.Equals(searchText, StringComparison.OrdinalIgnoreCase) == false;
                })
                .SelectMany(FlattenGraphicalContainerAndObject));
        }

        /// <summary>
        /// Get Nodes
        /// </summary>
        /// <param name="searchText">Text to be searched</param>
        /// <param name="isPartialMatch">Match partial name</param>
        /// <returns>Graphical objects</returns>
        public IEnumerable<IGraphicalObject> GetNodes(string searchText, bool isPartialMatch = false)
        {

            if (isPartialMatch)
            {
                return this.GetPartiallyMatchedNodes(searchText);
            }

            return this.GetExactMatchedNodes(searchText);
        }

        /// <summary>
        /// Gets the partially matched nodes.
        /// </summary>
        /// <param name="name">The text to be searched.</param>
        /// <returns>The partially matched nodes.</returns>
        private IEnumerable<IGraphicalObject> GetPartiallyMatchedNodes(string name)
        {
            // Order is submodels, profiles, trends, data extensions and then equations.
            var graphicalObjects = new List<IGraphicalObject>();
            AddPartiallyMatchedNodes(name, this.Submodels, graphicalObjects);
            AddPartiallyMatchedNodes(name, this.Profiles, graphicalObjects);
            AddPartiallyMatchedNodes(name, this.Trends, graphicalObjects);
            //Sort through our data extensions
            if (this.DataExtensions != null)
            {
                foreach (var value in this.DataExtensions.Values.OfType<ISimObjectCollection>())
                {
                    AddPartiallyMatchedNodes(name, value.OfType<IGraphicalObject>(), graphicalObjects);
                }
            }
            AddPartiallyMatchedNodes(name, this.Equations, graphicalObjects);
            return graphicalObjects;
        }

        /// <summary>
        /// Gets the partially matched connectors of our fl.
        /// </summary>
        /// <param name="name">The text to be searched.</param>
        /// <returns>The partially matched connector nodes.</returns>
        public IEnumerable<IGraphicalObject> GetPartiallyMatchedConnectors(string name)
        {
            var graphicalObjects = new List<IGraphicalObject>();
            AddPartiallyMatchedNodes(name, this.Connectors, graphicalObjects);
            return graphicalObjects;
        }

        /// <summary>
        /// Gets the exact matched nodes.
        /// </summary>
        /// <param name="name">The text to be searched.</param>
        /// <returns>The exact matched nodes.</returns>
        private IEnumerable<IGraphicalObject> GetExactMatchedNodes(string name)
        {
            // Each collection contributes at most its one FindByName result, flattened if it is a
            // container.
            var items = new List<IGraphicalObject>(200);

            void addByName(string nameToSearch, ISimObjectCollection collection, List<IGraphicalObject> results)
            {
                if (collection.FindByName(nameToSearch) is IGraphicalObject item)
                {
                    results.AddRange(FlattenGraphicalContainerAndObject(item));
                }
            }

            addByName(name, this.Submodels, items);
            // Variable references are matched by PlacableName ignoring case, and only the first
            // match is added.
            var varRef = this.GetVariableReferences().FirstOrDefault(i => i.PlacableName.Equals(name, StringComparison.OrdinalIgnoreCase));
            if (varRef != null)
            {
                items.Add(varRef);
            }
            addByName(name, this.Profiles, items);
            addByName(name, this.Trends, items);
            //Sort through our data extensions
            if (this.DataExtensions != null)
            {
                foreach (var value in this.DataExtensions.Values.OfType<ISimObjectCollection>())
                {
                    addByName(name, value, items);
                }
            }
            addByName(name, this.Equations, items);            

            return items;
        }

        /// <summary>
        /// Gets a flatten list of children from the passed in IGraphicalObject.
        /// </summary>
        /// <param name="go">The IGraphicalContainer to look at.</param>
        /// <returns>A flattened list of IGraphicalObjects.</returns>
        private static IEnumerable<IGraphicalObject> FlattenGraphicalContainerAndObject(IGraphicalObject go)
        {
            if (go is IGraphicalContainer igc)
            {
                foreach (var i in igc.GraphicalObjects)
                {
                    yield return i;
                }
            }
            else
            {
                yield return go;
            }
        }
        #endregion
        #region Getting Details
        /// <summary>
        /// Gets the SpecSetVariables for the BuildSSET operation
        /// </summary>
        /// <param name="specSet">Number of spec sets</param>
        /// <returns>SpecSet Variables</returns>
        public async Task<string> GetSpecSetVariables(int specSet)
        {
            if (ServerFactory.ClientDataModel != null)
            {
                // Null is returned when ClientDataModel is not set.
                var msg = await ServerFactory.ClientDataAccess.GetVariablesForSpecSet(Sim.Name, specSet).ConfigureAwait(false);
                return msg;
            }

            return null;
        }
        #endregion
    }
}
