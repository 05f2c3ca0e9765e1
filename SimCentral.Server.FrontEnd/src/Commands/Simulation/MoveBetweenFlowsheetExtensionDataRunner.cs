/*
 * Moves selected blocks, plots and connectors from one flowsheet to another by rewriting the
 * OwnerFlowsheetId string on their graphical objects, and reverses that move on undo. Selected ids
 * and item names are resolved to container and graphical-object pairs, and connectors touching
 * those models are pulled into the selection. For each connector end that stays behind, the
 * model's graphical object is copied into the target flowsheet, and the connector's From/To
 * reference is pointed at the copy. Copy names and the overwritten reference values go into the
 * first dirty item of the unit of work as ';'-separated strings, which the undo path reads back to
 * delete the copies and restore the references.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.Utilities.Saving;
using NewCode;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.ApplicationServices.UoWProcessor.Extensibility;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder;
using SimCentral.Server.SimulationBuilding.Factory;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;
namespace SimCentral.Server.FrontEnd.Commands.Simulation
{
    /// <summary>
    /// Registered as the payload runner for MoveBetweenFlowsheetExtensionData, so each unit of work
    /// carrying that payload is routed to ProcessUnitOfWork.
    /// </summary>
    [ExportUOWPayloadRunner(typeof(MoveBetweenFlowsheetExtensionData))]
    public class MoveBetweenFlowsheetExtensionDataRunner : UOWPayloadRunner<MoveBetweenFlowsheetExtensionData>
    {
        /// <summary>
        /// MEF creates the runner through this parameterless constructor; it needs no imports.
        /// </summary>
        [ImportingConstructor]
        public MoveBetweenFlowsheetExtensionDataRunner()
        {
        }
        /// <summary>
        /// Runs either the forward move or its undo under a simulation lock and returns the save
        /// task. Undo is chosen when tracking is off and the work is not marked "Redo", so a redo
        /// replays the forward path without recording undo data again.
        /// </summary>
        protected override Task<Saved> ProcessUnitOfWork(UnitOfWorkMsg work, int sessionId, ISimulationManager simulationManager, MoveBetweenFlowsheetExtensionData parseData, bool canTrackUndoRedo = false)
        {
            var simulation = simulationManager.FindSimulation(parseData.SimulationName);
            // The undo branch returns, and so calls Save, while this lock is still held; the
            // forward branch saves only after the using block has disposed it.
            using (var simLocker = new RequiredSimLocker(simulation, false))
            {
                var borderModels = new Dictionary<ICanvasGraphicalObject, string>(); // ICanvasGraphicalObject is the border block, value is the block reference of the added copied block.
                var fromReferencesToBeUpdated = new Dictionary<ICanvasGraphicalObject, List<IPortConnector>>(); // ICanvasGraphicalObject is the border block, connector list is the added connector to the block
                var toReferencesToBeUpdated = new Dictionary<ICanvasGraphicalObject, List<IPortConnector>>(); // ICanvasGraphicalObject is the border block, connector list is the added connector to the block
                // Selected models, plots and connectors come first; the connector pass below needs
                // this list to find the models whose ports it walks.
                var selection = FindGraphicalContainerAndGraphicalObject(simulation, parseData);
                AddConnectorsToSelection(parseData, simulation, ref selection);
                // Undo reads its data from the strings that UpdateUOWForUndoOperation wrote on the
                // forward run.
                if (IsUndoMoveOperation(work, canTrackUndoRedo))
                {
                    // Deletes the copied border graphics before connectors are pointed back at
                    // their old references, so no connector is left naming a removed graphic.
                    RemoveModelReferences(work, simulation);
                    MoveSelectionToFlowsheet(parseData, selection);
                    // These literal keys must match the ExtensionDataConstants keys written in
                    // UpdateUOWForUndoOperation, and the reference names must match the
                    // FROM_REFERENCE and TO_REFERENCE keys used when they were overwritten.
                    UpdateConnectorsWithOldReferences(simulation, work, "OldFromReferencesInConnectors", "FromReference");
                    UpdateConnectorsWithOldReferences(simulation, work, "OldToReferencesInConnectors", "ToReference");
                    return simulation.Save(false);
                }
                else
                {
                    // Order matters: border models must be found before the move, copies must
                    // exist before connectors point at them, and
                    // UpdateConnectorGraphicalReferenceKey reads the copy names that
                    // CreateModelReferenceForBorderModels stores in borderModels.
                    DetectBorderModelsForSelection(parseData, simulation, borderModels, fromReferencesToBeUpdated, toReferencesToBeUpdated, selection);
                    CreateModelReferenceForBorderModels(parseData, borderModels);
                    MoveSelectionToFlowsheet(parseData, selection);
                    var oldFromReferencesInConnectors = string.Empty;
                    var oldToReferencesInConnectors = string.Empty;
                    // Both strings start empty and come back as "connector.graphic@oldValue"
                    // entries joined by ';', one for each reference that was overwritten.
                    UpdateConnectorGraphicalReferenceKey(borderModels, fromReferencesToBeUpdated, toReferencesToBeUpdated, ref oldFromReferencesInConnectors, ref oldToReferencesInConnectors);
                    if (canTrackUndoRedo)
                    {
                        // Undo data is written to the work message before the flowsheet is
                        // tracked, so the recorded unit of work carries the copy names and old
                        // references.
                        UpdateUOWForUndoOperation(work, borderModels, oldFromReferencesInConnectors, oldToReferencesInConnectors);
                        simulation.UndoRedoService.TrackFlowsheet(work, simulation.MainIFlowsheet);
                        simulation.UndoRedoService.CommitTrackChanges();
                    }
                    // Only the forward path bumps the simulation revision; the undo branch has
                    // already returned.
                    simulation.Revision += 1;
                }
            }
            return simulation.Save(false);
        }
        /// <summary>
        /// Each selected id is a numeric handle string and is parsed as a double and then truncated
        /// to long. The object's full name is matched against the selected item names to find which
        /// of its graphical objects were picked. For example, object "Main.P1" and item
        /// "Main.P1.G1" give graphical object "G1". Pairs whose container cannot be resolved are
        /// dropped.
        /// </summary>
        private static List<(IGraphicalContainer graphicalContainer, ICanvasGraphicalObject graphicalObject)> FindGraphicalContainerAndGraphicalObject(ISimulation simulation, MoveBetweenFlowsheetExtensionData moveBetweenData)
        {
            var selection = new List<(IGraphicalContainer graphicalContainer, ICanvasGraphicalObject graphicalObject)>();
            var culture = CultureInfo.InvariantCulture;
            foreach (var id in moveBetweenData.SelectedItemIds)
            {
                var handle = (long)Convert.ToDouble(id, culture);
                var selectedSimObject = simulation.MainFlowsheet.GetChildByHandle(handle);
                string name;
                if (selectedSimObject is Connector selectedConnectorHandle)
                    name = GetConnectorName(selectedConnectorHandle);
                else
                    name = GetFullNameOfSelectedObject(selectedSimObject);

                // One object can match several selected items when more than one of its graphical
                // objects was picked, and each one becomes its own pair.
                var graphicalObjectNames = GetGraphicalObjectNames(moveBetweenData.SelectedItems, name);

                foreach (var graphicalObjectName in graphicalObjectNames)
                {
                    var selectionGraphicalContainerAndGraphicalObject = GetSelectedObject(selectedSimObject, graphicalObjectName);
                    if (selectionGraphicalContainerAndGraphicalObject.graphicalContainer != null)
                        selection.Add(selectionGraphicalContainerAndGraphicalObject);
                }
            }
            return selection;
        }

        private static string GetFullNameOfSelectedObject(ISimObject simObject)
        {
            // A plot sits one level deeper, so its name is built from its owner's owner and its
            // owner, for example "Main.Sub.Plot1" instead of "Sub.Plot1".
            return simObject is IPlot ?
                $"{simObject.Owner.Owner.OriginalFullName}.{simObject.Owner.OriginalFullName}.{simObject.Name}" :
                $"{simObject.Owner.OriginalFullName}.{simObject.Name}";
        }

        private static IEnumerable<string> GetGraphicalObjectNames(HashSet<string> selectedItems, string name)
        {
            // Keeps items whose text before the last '.' equals the name, ignoring case. Every
            // item is expected to contain a '.', because Substring(0, -1) throws for an item
            // without one.
            return selectedItems.Where(selectedItem => name.Equals(selectedItem.Substring(0, selectedItem.LastIndexOf('.')), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Takes the graphical object name from the text after the last '.' in fullName. It tries,
        /// in order, a graphical object of that name on the container, a child of that name that is
        /// itself a canvas graphical object, and the plot reference's parent canvas. It returns
        /// (null, null) when the object is not a graphical container or nothing matches.
        /// </summary>
        private static (IGraphicalContainer graphicalContainer, ICanvasGraphicalObject graphicalObject) GetSelectedObject(ISimObject simObject, string fullName)
        {
            // User selects from model block on canvas
            if (simObject is IGraphicalContainer graphicalContainer)
            {
                var name = fullName.Substring(fullName.LastIndexOf('.') + 1, fullName.Length - (fullName.LastIndexOf('.') + 1));
                var graphicalObject = graphicalContainer.GetGraphicalObject(name);
                if (graphicalObject != null)
                    return (graphicalContainer, graphicalObject);
                // User selects from model block on treeview
                if (graphicalContainer.TryGetChildByName(name, out var childObject))
                {
                    var graphicalObjectOfChild = childObject as ICanvasGraphicalObject;
                    if (graphicalObjectOfChild != null)
                        return (graphicalContainer, graphicalObjectOfChild);
                }
                // User selects from plot block on treeview
                if (simObject is IPlot plot)
                {
                    var plotRef = plot.FindPlotReference(name);
                    // The container is returned even if the parent-canvas lookup yields null;
                    // MoveSelectionToFlowsheet skips pairs whose graphical object is null.
                    return (graphicalContainer, plotRef.GetGraphicalObject(GraphicalObjectNamesSimBuilding.PARENT_CANVAS));
                }
            }
            return (null, null);
        }

        /// <summary>
        /// Adds every connector on a selected model's ports that lies in the source flowsheet and
        /// touches a selected graphical object at either end.
        /// </summary>
        private static void AddConnectorsToSelection(MoveBetweenFlowsheetExtensionData parseData, ISimulation simulation, ref List<(IGraphicalContainer graphicalContainer, ICanvasGraphicalObject graphicalObject)> selection)
        {
            // Models are captured with ToList before the loop, so connectors appended during the
            // loop are not walked as models.
            var modelsToBeTraversed = selection.Select(item => item.graphicalContainer).Where(item => item is IModelBase).Select(item => item as IModelBase).ToList();
            foreach (var model in modelsToBeTraversed)
            {
                var ports = model.GetPorts();
                foreach (var port in ports)
                {
                    var connectorId = ((ModelKernel)port).ConnectorId;
                    // The Exists check also sees connectors added earlier in this loop, so a
                    // connector shared by two selected models is added once.
                    if (parseData.SelectedItemIds.Contains(connectorId.ToString(CultureInfo.InvariantCulture)) ||
                        selection.Exists(a => a.graphicalContainer.ObjectId == connectorId))
                        continue;
                    var connector = ((NewCode.Flowsheet)simulation.MainFlowsheet).FindConnectorById(connectorId);
                    if (connector == null)
                        continue;
                    var aGraphicsObject = ((IModelInstance)connector).GraphicalContainer.FirstCanvasGraphicalObject();
                    // Connector graphics are found through FirstCanvasGraphicalObject, and only
                    // that first graphic decides both the flowsheet test and the endpoint test.
                    bool isInSameFlowSheet = CanAddConnectorToSelection(aGraphicsObject, parseData.FromFlowsheetId);
                    IsObjectPartOfSelection(parseData, connector, aGraphicsObject, out var toObjectIsPartOfSelection, out var fromObjectIsPartOfSelection);
                    if (isInSameFlowSheet && (fromObjectIsPartOfSelection || toObjectIsPartOfSelection))
                        selection.Add(((IGraphicalContainer)(IIntModelBase)connector, aGraphicsObject));
                }
            }
        }

        /// <summary>
        /// Builds the id of the graphical object each end attaches to from the port owner's name
        /// and the connector's reference value, falling back to PARENT_CANVAS when the value is
        /// empty. For example, port "Main.P1.Out" with ToReference "G2" gives "Main.P1.G2". The
        /// From end is checked only when the To end did not match, so at most one flag is true.
        /// </summary>
        private static void IsObjectPartOfSelection(MoveBetweenFlowsheetExtensionData parseData, IPortConnector connector, ICanvasGraphicalObject graphicalObject, out bool toObjectIsPartOfSelection, out bool fromObjectIsPartOfSelection)
        {
            toObjectIsPartOfSelection = fromObjectIsPartOfSelection = false;
            if (connector.ToPortModel != null)
            {
                var toReference = graphicalObject.GetSValue(GraphicalObjectNamesSimBuilding.TO_REFERENCE);
                var toObjectId = RemovePortName(connector.ToPortModel.OriginalFullName) + (string.IsNullOrEmpty(toReference) ? GraphicalObjectNamesSimBuilding.PARENT_CANVAS : toReference);
                toObjectIsPartOfSelection = parseData.SelectedItems.Contains(toObjectId);
            }
            if (!toObjectIsPartOfSelection && connector.FromPortModel != null)
            {
                var fromReference = graphicalObject.GetSValue(GraphicalObjectNamesSimBuilding.FROM_REFERENCE);
                var fromObjectId = RemovePortName(connector.FromPortModel.OriginalFullName) + (string.IsNullOrEmpty(fromReference) ? GraphicalObjectNamesSimBuilding.PARENT_CANVAS : fromReference);
                fromObjectIsPartOfSelection = parseData.SelectedItems.Contains(fromObjectId);
            }
        }

        /// <summary>
        /// A graphic with no OwnerFlowsheetId entry is treated as belonging to flowsheet "0", and
        /// the comparison is an ordinal string match.
        /// </summary>
        private static bool CanAddConnectorToSelection(ICanvasGraphicalObject graphicalObject, string fromFlowsheetId)
        {
            graphicalObject.StringsDictionary.TryGetValue("OwnerFlowsheetId", out var ownerFlowsheetId);
            if (ownerFlowsheetId == null)
                ownerFlowsheetId = "0";

            return ownerFlowsheetId == fromFlowsheetId;
        }

        /// <summary>
        /// An end counts as a border when its port's owning model id is not among the selected ids.
        /// That model stays in the source flowsheet and needs a copied graphic in the target.
        /// Non-connector pairs are skipped.
        /// </summary>
        private static void DetectBorderModelsForSelection(MoveBetweenFlowsheetExtensionData parseData, ISimulation simulation, Dictionary<ICanvasGraphicalObject, string> borderModels, Dictionary<ICanvasGraphicalObject, List<IPortConnector>> fromReferencesToBeUpdated,
            Dictionary<ICanvasGraphicalObject, List<IPortConnector>> toReferencesToBeUpdated, List<(IGraphicalContainer graphicalContainer, ICanvasGraphicalObject graphicalObject)> selection)
        {
            foreach (var kvp in selection)
            {
                var graphicalContainer = kvp.graphicalContainer;
                var m_graphObject = kvp.graphicalObject;
                if (!(graphicalContainer is IPortConnector connector))
                    continue;

                if (connector.ToPort != null)
                    if (!parseData.SelectedItemIds.Contains(connector.ToPortModel.Owner.ObjectId.ToString(CultureInfo.InvariantCulture)))
                        AddBorderModelOfPort(borderModels, toReferencesToBeUpdated, m_graphObject, connector, GraphicalObjectNamesSimBuilding.TO_REFERENCE);
                if (connector.FromPort != null)
                    if (!parseData.SelectedItemIds.Contains(connector.FromPortModel.Owner.ObjectId.ToString(CultureInfo.InvariantCulture)))
                        AddBorderModelOfPort(borderModels, fromReferencesToBeUpdated, m_graphObject, connector, GraphicalObjectNamesSimBuilding.FROM_REFERENCE);
            }
        }

        /// <summary>
        /// The reference key picks the end. The connector's stored reference value, or
        /// PARENT_CANVAS when empty, picks which of the owning model's graphical objects the
        /// connector draws to, and that object becomes the border key.
        /// </summary>
        private static void AddBorderModelOfPort(Dictionary<ICanvasGraphicalObject, string> borderModel, Dictionary<ICanvasGraphicalObject, List<IPortConnector>> referencesToBeUpdated, ICanvasGraphicalObject graphicalObject, IPortConnector connector, string reference)
        {
            ISimObject port = reference == GraphicalObjectNamesSimBuilding.TO_REFERENCE ? connector.ToPortModel : connector.FromPortModel;
            var name = GetBorderGraphicalObjectName(graphicalObject, port.OriginalFullName, reference);
            if (name != null)
            {
                var model = (IModelBase)port.Owner;
                var refVal = graphicalObject.GetSValue(reference);
                var pModelCanvas = model.GetGraphicalObject(string.IsNullOrEmpty(refVal) ? GraphicalObjectNamesSimBuilding.PARENT_CANVAS : refVal);
                AddConnectedObjects(borderModel, referencesToBeUpdated, connector, pModelCanvas);
            }
        }

        private static string GetBorderGraphicalObjectName(ICanvasGraphicalObject graphicalObject, string fullName, string referenceKey)
        {
            var referenceVal = graphicalObject.GetSValue(referenceKey);
            // RemovePortName keeps the trailing '.', so "Main.P1.Out" with value "G2" gives
            // "Main.P1.G2".
            return RemovePortName(fullName) + (string.IsNullOrEmpty(referenceVal) ? GraphicalObjectNamesSimBuilding.PARENT_CANVAS : referenceVal);
        }

        /// <summary>
        /// A connection model that references a model instance is named by that instance's full
        /// name. Any other connector is named "owner.name", the form that
        /// UpdateConnectorsWithOldReferences compares against.
        /// </summary>
        private static string GetConnectorName(IPortConnector connector)
        {
            return connector is IConnectionModel connectionModel && connectionModel.ReferencedModelInstance != null ?
                connectionModel.ReferencedModelInstance.OriginalFullName :
                connector.Owner.OriginalFullName + '.' + connector.Name;
        }

        /// <summary>
        /// Each entry has the form "modelFullName.graphicName". The model is found by matching the
        /// text before the last '.' against all flowsheet models, ignoring case, and the graphic
        /// named by the rest is removed. Revision is bumped so the change is picked up.
        /// </summary>
        private static void RemoveModelReferences(UnitOfWorkMsg work, ISimulation simulation)
        {
            if (work.DirtyItems[0].Strings.TryGetValue(ExtensionDataConstants.NewModelReferences, out var value))
            {
                string[] referenceToBeRemoved = value.Split(';');
                for (int i = 0; i < referenceToBeRemoved.Length; i++)
                {
                    string modelReference = referenceToBeRemoved[i];
                    var model = simulation.FlowsheetModelsRecursive.FirstOrDefault(m => m.OriginalFullName.Equals(modelReference.Substring(0, modelReference.LastIndexOf('.')), StringComparison.OrdinalIgnoreCase));
                    model.GraphicalObjectsDictionary.Remove(modelReference.Substring(modelReference.LastIndexOf('.') + 1, modelReference.Length - (modelReference.LastIndexOf('.') + 1)));
                    model.Revision += 1;
                }
            }
        }

        /// <summary>
        /// Each entry has the form "connectorName.graphicName@oldValue" and is split at the last
        /// '@'. For example, "Main.S1.G1@G3" restores "G3" on graphic "G1" of connector "Main.S1".
        /// "Main.S1.G1@" restores an empty value, which the lookups here treat as PARENT_CANVAS.
        /// Only connectors of the main flowsheet's model are searched.
        /// </summary>
        private static void UpdateConnectorsWithOldReferences(ISimulation simulation, UnitOfWorkMsg work, string oldReferencesInConnectors, string referenceToBeUpdated)
        {
            if (work.DirtyItems[0].Strings.TryGetValue(oldReferencesInConnectors, out var value))
            {
                string[] referenceToBeRemoved = value.Split(';');
                foreach (var reference in referenceToBeRemoved)
                {
                    int index = reference.LastIndexOf('@');
                    var connReference = reference.Substring(0, index);
                    // An '@' at the very end means the reference was unset before the move, so an
                    // empty string is restored rather than calling Substring past the end.
                    var referencedVal = index + 1 == reference.Length ? string.Empty : reference.Substring(index + 1);
                    foreach (Connector conn in ((NewCode.Flowsheet)simulation.MainFlowsheet).Model.Connectors)
                    {
                        if (GetConnectorName(conn).Equals(connReference.Substring(0, connReference.LastIndexOf('.')), StringComparison.OrdinalIgnoreCase))
                        {
                            var obj = conn.GetGraphicalObject(connReference.Substring(connReference.LastIndexOf('.') + 1, connReference.Length - (connReference.LastIndexOf('.') + 1)));
                            obj.SetSValue(referenceToBeUpdated, referencedVal);
                            obj.Revision += 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// From references are rewritten before To references. A connector registered in both
        /// dictionaries has both keys redirected and gets one log entry in each string.
        /// </summary>
        private static void UpdateConnectorGraphicalReferenceKey(Dictionary<ICanvasGraphicalObject, string> borderModels, Dictionary<ICanvasGraphicalObject, List<IPortConnector>> fromReferencesToBeUpdated,
            Dictionary<ICanvasGraphicalObject, List<IPortConnector>> toReferencesToBeUpdated, ref string oldFromReferencesInConnectors, ref string oldToReferencesInConnectors)
        {
            oldFromReferencesInConnectors = GetReferencesInConnector(borderModels, oldFromReferencesInConnectors, fromReferencesToBeUpdated, GraphicalObjectNamesSimBuilding.FROM_REFERENCE);
            oldToReferencesInConnectors = GetReferencesInConnector(borderModels, oldToReferencesInConnectors, toReferencesToBeUpdated, GraphicalObjectNamesSimBuilding.TO_REFERENCE);
        }

        /// <summary>
        /// For every connector attached to a border graphic, the connector's first canvas graphic
        /// has its current reference value appended to the log and is then redirected to the copy
        /// name stored for that border. The old value must be read before SetSValue overwrites it,
        /// or undo would have nothing to restore.
        /// </summary>
        private static string GetReferencesInConnector(Dictionary<ICanvasGraphicalObject, string> borderModel, string referencesInConnectors, Dictionary<ICanvasGraphicalObject, List<IPortConnector>> referencesToBeUpdated, string referenceKey)
        {
            foreach (var kvp in referencesToBeUpdated)
            {
                foreach (var model in kvp.Value.OfType<IModelBase>())
                {
                    var graphicalObject = model.FirstCanvasGraphicalObject();
                    // The separator is added only once the log is non-empty, so the string never
                    // starts with ';'.
                    var separator = !string.IsNullOrEmpty(referencesInConnectors) ? ";" : string.Empty;
                    var connectorName = GetConnectorName(model as IPortConnector) + '.' + graphicalObject.Name;
                    referencesInConnectors = referencesInConnectors + separator + connectorName + '@' + graphicalObject.GetSValue(referenceKey);
                    graphicalObject.SetSValue(referenceKey, borderModel[kvp.Key]);
                    graphicalObject.Revision += 1;
                }
            }
            return referencesInConnectors;
        }

        private static void AddConnectedObjects(Dictionary<ICanvasGraphicalObject, string> borderModel, Dictionary<ICanvasGraphicalObject, List<IPortConnector>> referencesToBeUpdated, IPortConnector connector, ICanvasGraphicalObject graphicalObject)
        {
            // The null value is a placeholder; CreateModelReferenceForBorderModels later replaces
            // it with the name of the copied graphic.
            borderModel[graphicalObject] = null;
            // Several connectors can end on the same border graphic, so they share one list under
            // that key and later all point to the one copy.
            if (!referencesToBeUpdated.TryGetValue(graphicalObject, out var connectorList))
                connectorList = referencesToBeUpdated[graphicalObject] = new List<IPortConnector>();
            connectorList.Add(connector);
        }

        private static string RemovePortName(string fullName)
        {
            // Returns the name up to and including the last '.', so "Main.P1.Out" gives
            // "Main.P1."; a name with no '.' gives an empty string.
            return fullName.Substring(0, fullName.LastIndexOf('.') + 1);
        }

        /// <summary>
        /// Stamps each selected graphical object with the target OwnerFlowsheetId and bumps the
        /// revisions of both container and graphic. Connection models also get the id in their
        /// out-connector strings, and their referenced model instance is updated through its first
        /// graphic not keyed ICONS. Because CanAddConnectorToSelection reads the same key, moved
        /// connectors no longer match the source flowsheet id.
        /// </summary>
        private static void MoveSelectionToFlowsheet(MoveBetweenFlowsheetExtensionData parseData, List<(IGraphicalContainer graphicalContainer, ICanvasGraphicalObject graphicalObject)> selection)
        {
            void doUpdate(IGraphicalContainer graphicalContainer, ICanvasGraphicalObject graphicalObject)
            {
                if (graphicalObject == null) return;
                graphicalObject.SetSValue("OwnerFlowsheetId", parseData.OwnerFlowsheetId);
                if (graphicalContainer != null)
                    graphicalContainer.Revision = graphicalContainer.Revision + 1;
                graphicalObject.Revision = graphicalObject.Revision + 1;
            }

            foreach (var kvp in selection)
            {
                var container = kvp.graphicalContainer;
                var graphicalObj = kvp.graphicalObject;
                doUpdate(container, graphicalObj);

                if (container is IConnectionModel connection)
                {
                    if (connection.OutConnectorStrings != null)
                        connection.OutConnectorStrings[GraphicalObjectNamesSimBuilding.OWNER_FLOWSHEET_ID] = parseData.OwnerFlowsheetId;
                    var referencedInstance = (IGraphicalContainer)connection.ReferencedModelInstance;
                    if (referencedInstance != null)
                        doUpdate(referencedInstance, referencedInstance.GraphicalObjectsDictionary.FirstOrDefault(a => a.Key != GraphicalObjectNamesSimBuilding.ICONS).Value);
                }
            }
        }

        /// <summary>
        /// For each border graphic, a copy is made under a name unique for GRAPHIC and stamped with
        /// the target flowsheet id. The copy is added to the owner's graphical objects and its name
        /// is stored as the border's value. The owner must be a Submodel, or the cast throws.
        /// </summary>
        private static void CreateModelReferenceForBorderModels(MoveBetweenFlowsheetExtensionData parseData, Dictionary<ICanvasGraphicalObject, string> borderModels)
        {
            void createGraphicalForBorderBlockToOwnerFlowsheet(Dictionary<ICanvasGraphicalObject, string> dictionaryToBorderBlocks)
            {
                // Keys are copied with ToList first, so the loop can write each key's value
                // without enumerating the dictionary it changes.
                foreach (var ownerGraphicalObject in dictionaryToBorderBlocks.Keys.ToList())
                {
                    var owner = (IIntModelBase)ownerGraphicalObject.Owner;
                    var name = ((Submodel)owner).Arr.Element[0].UniqueName(GraphicalObjectNamesSimBuilding.GRAPHIC);
                    var borderGraphicalObject = (ICanvasGraphicalObject)ownerGraphicalObject.CopyItem(owner, name);
                    borderGraphicalObject.SetSValue("OwnerFlowsheetId", parseData.OwnerFlowsheetId);
                    owner.GraphicalObjectsDictionary.Add(name, borderGraphicalObject);
                    dictionaryToBorderBlocks[ownerGraphicalObject] = name;
                    borderGraphicalObject.Revision += 1;
                }
            }

            createGraphicalForBorderBlockToOwnerFlowsheet(borderModels);
        }

        /// <summary>
        /// Records undo data in the first dirty item. NewModelReferences gets "modelName.copyName"
        /// entries, where modelName is the border graphic's full name without its last segment, so
        /// "Main.P1.G1" with copy "G5" gives "Main.P1.G5". Keys are written only when there is
        /// data, and the undo readers skip absent keys through TryGetValue.
        /// </summary>
        private static void UpdateUOWForUndoOperation(UnitOfWorkMsg work, Dictionary<ICanvasGraphicalObject, string> borderModel, string oldFromReferencesInConnectors, string oldToReferencesInConnectors)
        {
            if (borderModel.Count > 0)
            {
                string builder = string.Empty;
                foreach (var kvp in borderModel)
                {
                    var separatior = !string.IsNullOrEmpty(builder) ? ";" : string.Empty;
                    var modelName = kvp.Key.OriginalFullName;
                    builder = builder + separatior + modelName.Substring(0, modelName.LastIndexOf('.')) + '.' + kvp.Value;
                }
                work.DirtyItems[0].Strings[ExtensionDataConstants.NewModelReferences] = builder;
            }

            if (!string.IsNullOrEmpty(oldFromReferencesInConnectors))
                work.DirtyItems[0].Strings[ExtensionDataConstants.OldFromReferencesInConnectors] = oldFromReferencesInConnectors;
            if (!string.IsNullOrEmpty(oldToReferencesInConnectors))
                work.DirtyItems[0].Strings[ExtensionDataConstants.OldToReferencesInConnectors] = oldToReferencesInConnectors;
        }

        /// <summary>
        /// Without tracking, a move is treated as undo unless the work's Operation string is
        /// exactly "Redo".
        /// </summary>
        private static bool IsUndoMoveOperation(UnitOfWorkMsg work, bool canTrackUndoRedo) => !canTrackUndoRedo && !IsRedoMoveOperation(work);

        /// <summary>
        /// Both checks require DirtyItems to have at least one item; an empty list makes the [0]
        /// index throw.
        /// </summary>
        private static bool IsRedoMoveOperation(UnitOfWorkMsg work) => work.DirtyItems[0].Strings.TryGetValue(ExtensionDataConstants.Operation, out var operation) && operation == "Redo";
    }
}
