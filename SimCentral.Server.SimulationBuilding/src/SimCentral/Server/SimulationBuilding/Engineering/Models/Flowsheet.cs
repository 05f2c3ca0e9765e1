using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml.Linq;
using Ixvoto.Math.ParseTreeVisitors;
using Ixvoto.Utilities;
using static Ixvoto.Utilities.Constants;
using Ixvoto.Utilities.Errors;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Logging.Measure;
using Ixvoto.Utilities.Saving;
using Ixvoto.Utilities.Tasks;
using Ixvoto.Utilities.Utilities;
using static Ixvoto.Utilities.Utilities.Extensions;
using JetBrains.Annotations;
using MoreLinq.Extensions;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Engineering.ExternalEquations;
using SimCentral.Server.LibraryManagement.Engineering.Fluids;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.LibraryManagement.Managers;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Equations;
using SimCentral.Server.SimulationBuilding.Engineering.Errors;
using SimCentral.Server.SimulationBuilding.Engineering.ExternalEquations;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations.SolveWorkflow;
using SimCentral.Server.SimulationBuilding.Engineering.ThermoDiagrams;
using SimCentral.Server.SimulationBuilding.Engineering.Tables;
using SimCentral.Server.SimulationBuilding.Engineering.Trends;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;
using SimCentral.Server.SimulationBuilding.Operations;
using SimSci.SimCentral.Interfaces;
using SolutionEngine.Solvers;
using ItemMsg = NextGenServices.Contract.ISimSessionService.Messages.ItemMsg;
using IVariableData = SimCentral.Server.SimulationBuilding.Interfaces.IVariableData;
using IGraphicalContainer = SimCentral.Server.SimulationBuilding.Interfaces.IGraphicalContainer;
using ModelKernel = SimCentral.Server.SimulationBuilding.Engineering.Models.ModelBaseKernel;

namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
    /// <summary>
    /// An object of this class have five Dictionary's containing the current simulation object and
    /// it has methods to return the IEnumerable of respective items which are modified or new.
    /// </summary>
    [DebuggerDisplay("{Name} Flowsheet")]
    [Obsolete("Flowsheet has been replaced by NewCode.Flowsheet")]
    public class Flowsheet : ModelBase, IInternalFlowsheet, ISolverSettings
    {
        /// <summary>
        /// This member namespace is used while deserializing
        /// </summary>
        public static readonly XNamespace XNamespaceZaldeLin = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

        /// <summary>The flow sheet copy paste.</summary>
        private IFlowSheetCopyPaste flowSheetCopyPaste;
        /// <summary>
        /// Binary diagrams keyed by name. AddToBVLECollection and RemoveFromBVLECollection are the
        /// only writers here; Children, HaveSimObject and TryGetSimObject read it.
        /// </summary>
        private readonly SimObjectDictionary<IBVLEDiagram> bvleDiagramsDictionary = new SimObjectDictionary<IBVLEDiagram>();

        /// <summary>
        /// Returns the live dictionary instead of a copy, so callers see later additions and
        /// removals through this view.
        /// </summary>
        public IReadOnlySimObjectDictionary<IBVLEDiagram> BVLEDiagramsDictionary => bvleDiagramsDictionary;

        /// <summary>
        /// Yields children lazily in a fixed order: sub-flowsheets, then the references of every
        /// profile and trend (not the profiles or trends themselves), then the base children, then
        /// tables, heat curves, phase envelopes, binary diagrams and ternary diagrams. Because it
        /// uses yield, changing any of these collections while a caller is still enumerating falls
        /// under that collection's own enumeration rules.
        /// </summary>
        public override IEnumerable<ISimObject> Children
        {
            get
            {
                foreach (IGraphicalFlowsheet graphicalFlowsheet in subFlowsheetDictionary)
                {
                    yield return graphicalFlowsheet;
                }

                // Only the ProfileReference objects in each profile's list are yielded; a profile
                // with an empty reference list adds nothing to the children.
                foreach (Profile profileItem in ProfileDictionary)
                {
                    foreach (ProfileReference profileRef in profileItem.ProfileReferenceList)
                    {
                        yield return profileRef;
                    }
                }

                // Trends are treated the same way as profiles: each TrendReference is yielded and
                // the Trend itself is not.
                foreach (Trend trendItem in TrendDictionary)
                {
                    foreach (TrendReference trendRef in trendItem.TrendReferenceList)
                    {
                        yield return trendRef;
                    }
                }

                // Base children come after sub-flowsheets and plot references, so any code that
                // depends on the order sees those first.
                foreach (ISimObject childItem in base.Children)
                {
                    yield return childItem;
                }

                foreach (ITable table in tablesDictionary)
                {
                    yield return table;
                }

                foreach (IHeatCurve heatCurve in heatCurvesDictionary)
                {
                    yield return heatCurve;
                }

                foreach (IPhaseEnvelope phaseEnvelope in phaseEnvelopesDictionary)
                {
                    yield return phaseEnvelope;
                }

                foreach (IBVLEDiagram bvle in bvleDiagramsDictionary)
                {
                    yield return bvle;
                }

                foreach (ITernaryPhaseDiagram ternaryPhaseDiagram in ternaryPhaseDiagramDictionary)
                {
                    yield return ternaryPhaseDiagram;
                }
            }
        }

        /// <summary>
        /// Plain enumeration over the same dictionary that BVLEDiagramsDictionary exposes.
        /// </summary>
        public IEnumerable<IBVLEDiagram> BVLEDiagrams => bvleDiagramsDictionary;

        /// <summary>
        /// This member will update the external sim title for reference flowsheet.
        /// </summary>
        public void UpdateOnSimRename()
        {
            // Every registered handler is called once for every model instance, so the number of
            // calls is handlers times models; with no handlers or no models nothing is called.
            foreach (IModelEventHandler modelEventHandler in ModelHelpers.ModelEventHandlers)
            {
                foreach (ModelBase model in ModelInstanceDictionary)
                {
                    modelEventHandler.OnSimRenamed(model, this);
                }
            }
        }

        public IBVLEDiagram AddBVLE(string name, GraphicalProperties position = null)
        {
            // A null or empty name is replaced with a generated unique name built on the "Binary"
            // prefix.
            if (string.IsNullOrEmpty(name))
            {
                name = UniqueName("Binary");
            }
            var bvleDiagram = new BVLEDiagram(this, name);
            // The diagram is stored under the Name the constructed object reports, not under the
            // argument passed in.
            AddToBVLECollection(bvleDiagram.Name, bvleDiagram);
            return bvleDiagram;
        }

        public void AddToBVLECollection(string name, IBVLEDiagram bvleDiagram)
        {
            bvleDiagramsDictionary.Add(name, bvleDiagram);
        }

        public void RemoveFromBVLECollection(string name)
        {
            bvleDiagramsDictionary.Remove(name);
        }

        /// <summary>
        /// Returns whatever TryGetSimObject leaves in the out value when no diagram has that name.
        /// </summary>
        public IBVLEDiagram GetBVLEDiagram(string bvle)
        {
            IBVLEDiagram bvleDiagram;
            BVLEDiagramsDictionary.TryGetSimObject(bvle, out bvleDiagram);
            return bvleDiagram;
        }

        public IBVLEDiagram AddBVLEDiagram(string name, GraphicalProperties position)
        {
            // Checks position before anything is created, so a null position leaves the
            // collections untouched.
            position.ThrowIfNullArgument(nameof(position));
            IBVLEDiagram bvleDiagram = AddBVLE(name);
            // Places the new diagram on the canvas using the caller's graphical properties.
            GraphicalObject.SetGraphicalObjectData(position, bvleDiagram, 32.0, 32.0);
            return bvleDiagram;
        }

        /// <summary>
        /// Deletes the bvle.
        /// </summary>
        /// <param name="bvleDiagram">The bvle diagram.</param>
        public void DeleteBVLE(IBVLEDiagram bvleDiagram)
        {
            // Removes the diagram from the name dictionary and from this flowsheet's own
            // PrimaryKeyDictionary, so later lookups by name or by object id no longer find it.
            bvleDiagramsDictionary.Remove(bvleDiagram.Name);
            PrimaryKeyDictionary.RemoveItem(bvleDiagram);
        }

        /// <summary>
        /// Tries to get the variable based on its name
        /// </summary>
        /// <param name="name"></param>
        /// <param name="simObject"></param>
        /// <returns></returns>
        private bool TryGetBVLEDiagram(string name, out ISimObject simObject)
        {
            IBVLEDiagram bvleDiagram;
            // Part of the lookup chain in TryGetSimObject; a hit is cast to the concrete
            // BVLEDiagram, so an interface implementation of another class throws
            // InvalidCastException here.
            if (BVLEDiagramsDictionary.TryGetSimObject(name, out bvleDiagram))
            {
                simObject = (BVLEDiagram)bvleDiagram;
                return true;
            }

            simObject = null;
            return false;
        }

        /// <inheritdoc />
        [MustUseReturnValue]
        public Task<AnalyzeAndSolveResult> ShowModelByName(IList<string> modelNames, IHintedSnapshot snapshot, out IList<string> convertedModels)
        {
            // Converts the named connectors into visible models first, because the snapshot name
            // mapping is built from the list of converted model names that this step produces.
            ProcessShowConnectionModel(modelNames, out convertedModels);
            // With the default isShow value the mapping comes from BuildConnectorMapForShow; a
            // null snapshot skips both mapping and revert.
            MapChangedNamesAndRevertSnapshot(snapshot, convertedModels);
            // Marks the simulation for flattening, analysis and solving and starts that work as a
            // tracked task that the caller must observe.
            return AnalyzeAndSolveSimulation();
        }

        /// <summary>
        /// Processes the show connection model.
        /// </summary>
        /// <param name="modelNames">The model names.</param>
        /// <param name="convertedModels">The converted models.</param>
        private void ProcessShowConnectionModel(IList<string> modelNames, out IList<string> convertedModels)
        {
            // The output list is always created, even when no name matches; names that are not
            // connectors are skipped silently.
            convertedModels = new List<string>();
            foreach (var modelName in modelNames)
            {
                PortConnector portConnector;
                // Resolves through the private overload that searches ModelConnectorDictionary
                // only, not the general precedence lookup.
                if (TryGetSimObject(modelName, out portConnector))
                {
                    ProcessShowConnectionModel(convertedModels, portConnector);
                }
            }
        }

        /// <inheritdoc />
        private bool TryGetSimObject(string modelName, out PortConnector portConnector)
        {
            // Searches connectors only; model instances, tables and diagrams with the same name
            // are not considered.
            return ModelConnectorDictionary.TryGetSimObject(modelName, out portConnector);
        }

        /// <summary>
        /// Processes the show connection model.
        /// </summary>
        /// <param name="convertedModels">The converted models.</param>
        /// <param name="portConnector">The port connector.</param>
        private void ProcessShowConnectionModel(IList<string> convertedModels, PortConnector portConnector)
        {
            // A connector that does not interpolate to a connection model yields null and is left
            // unchanged and unreported.
            IConnectionModel connectionModel = portConnector.InterpolateToConnectionModel();
            if (connectionModel != null)
            {
                // The hidden model instance behind the connection model becomes the model shown on
                // the canvas.
                var currentConnectionModel = (ModelBase)connectionModel.ReferencedModelInstance;
                // Clears the hidden flag so the referenced model is treated as a normal visible
                // model from here on.
                currentConnectionModel.IsHiddenModel = false;

                string fromPort;
                string toPort;
                // Reads the upstream and downstream port paths before the connector is taken out
                // of the flowsheet; the call also flags the connector as deleted for model
                // conversion.
                GetConnectionModelGraphicalObject(out fromPort, out toPort, portConnector);

                // The connector is removed only after its end paths have been captured.
                ModelUpdateMethods.RemoveSimObject(this, portConnector);

                PortInstance inPort, outPort;
                // Picks the first non-multiple In port and the first non-multiple Out port of the
                // model being shown.
                GetConnectionModelPorts(currentConnectionModel, out inPort, out outPort);
                // Both connection counts are reset to zero before the new connectors are requested
                // for these ports.
                inPort.ConnectionCount = outPort.ConnectionCount = 0;

                // Each recorded old connector name is passed on only when no model instance now
                // has that name; a taken name becomes null and an unrecorded one stays empty.
                string oldInputConnectorName = GetConnectorsNameToUse(connectionModel, out string oldOutputConnectorName);

                // Requests two connectors: from the captured upstream path to the model's In port,
                // and from its Out port to the captured downstream path, with the recorded names.
                AddPortConnectionInternalForConversion(fromPort, inPort.FlattenName(), oldInputConnectorName, out _);
                AddPortConnectionInternalForConversion(outPort.FlattenName(), toPort, oldOutputConnectorName, out _);
                // The model name recorded here is what BuildConnectorMapForShow later looks up to
                // build the snapshot mapping.
                convertedModels.Add(currentConnectionModel.Name);
            }
        }

        /// <summary>
        /// Gets the connection model graphical object.
        /// </summary>
        /// <param name="fromPort">From port.</param>
        /// <param name="toPort">To port.</param>
        /// <param name="portConnector">The port connector.</param>
        private static ICanvasGraphicalObject GetConnectionModelGraphicalObject(out string fromPort, out string toPort, PortConnector portConnector)
        {
            // Null-conditional access means a connector with no from end gives a null path, not an
            // exception.
            fromPort = portConnector.FromPort?.RelativePath;
            toPort = portConnector.ToPort?.RelativePath;

            // Reads the connector's canvas object and, as a side effect, flags the connector as
            // deleted for model conversion.
            ICanvasGraphicalObject canvas = portConnector.GetGraphicalObject("ParentCanvas");
            portConnector.IsDeletedAsPartOfModelConversion = true;
            return canvas;
        }

        [MustUseReturnValue]
        public Task<AnalyzeAndSolveResult> HideModelByName(IList<string> modelNames, IHintedSnapshot snapshot, out IList<string> convertedModels,
            out IList<string> modelsInSeries, out ModelConversionError modelConversionError)
        {
            // Both output lists are always created so callers receive non-null lists even when
            // nothing is converted.
            modelsInSeries = new List<string>();
            convertedModels = new List<string>();
            // Fills convertedModels with new connection-model names and modelsInSeries with names
            // that could not be hidden.
            FillModels(modelNames, convertedModels, modelsInSeries);
            // isShow is false, so the snapshot mapping is built by BuildConnectorMapForHide.
            MapChangedNamesAndRevertSnapshot(snapshot, convertedModels, false);
            // A single refused model makes the whole call report ModelInSeries even when others
            // converted; for example hiding A and B where only A is refused gives ModelInSeries
            // with B's new connector name in convertedModels.
            modelConversionError = modelsInSeries.Count > 0 ? ModelConversionError.ModelInSeries : ModelConversionError.NoError;
            // Analysis and solving start whether or not any model was refused.
            return AnalyzeAndSolveSimulation();
        }

        private void FillModels(IList<string> modelNames, IList<string> convertedModels, IList<string> modelsInSeries)
        {
            // Names not found among the model instances are skipped without any entry in either
            // list.
            foreach (string modelName in modelNames)
            {
                ModelBase modelInstance;
                if (TryGetSimObject(modelName, out modelInstance))
                {
                    // The full selection is passed along so HideModel can detect neighbours that
                    // are also being hidden.
                    FillModels(modelNames, convertedModels, modelsInSeries, modelInstance, modelName);
                }
            }
        }

        /// <summary>
        /// Fills the models.
        /// </summary>
        /// <param name="modelNames">The model names.</param>
        /// <param name="convertedModels">The converted models.</param>
        /// <param name="modelsInSeries">The models in series.</param>
        /// <param name="modelInstance">The model instance.</param>
        /// <param name="modelName">Name of the model.</param>
        private void FillModels(IList<string> modelNames, IList<string> convertedModels, IList<string> modelsInSeries, ModelBase modelInstance, string modelName)
        {
            string newConnectionModelName;
            // HideModel also returns NoError when a port is unconnected; then the name stays empty
            // and an empty string is added to convertedModels.
            if (HideModel(modelInstance, out newConnectionModelName, modelNames) != ModelConversionError.NoError)
            {
                modelsInSeries.Add(modelName);
            }
            else
            {
                convertedModels.Add(newConnectionModelName);
            }
        }

        private bool TryGetSimObject(string modelName, out ModelBase modelInstance)
        {
            // Searches model instances only, not connectors.
            return ModelInstanceDictionary.TryGetSimObject(modelName, out modelInstance);
        }

        /// <inheritdoc />
        [MustUseReturnValue]
        public Task<AnalyzeAndSolveResult> MakeModelByName(IList<string> connectorNames, string connectionModelTypeName, ISnapshot snapshot, out IList<string> convertedConnectionModels)
        {
            convertedConnectionModels = new List<string>();
            // A null or empty list or a missing type name returns an already completed task, with
            // no conversion, no snapshot revert and an empty output list.
            if (connectorNames == null || connectorNames.Count == 0 || string.IsNullOrEmpty(connectionModelTypeName))
            {
                return AnalyzeAndSolveResult.CompletedTask;
            }

            // Replaces each named connector with a connection model of the given type and records
            // "connector;model" entries.
            ProcessShowConnectionModel(connectorNames, connectionModelTypeName, convertedConnectionModels);
            // Reverts the snapshot without any name mapping, unlike the show and hide paths.
            UpdateFlowsheetChildrenAndRevertSnapshot(snapshot);
            // Flags the simulation and starts analysis and solving on a tracked task.
            return AnalyzeAndSolveSimulation();
        }

        /// <summary>
        /// Processes the show connection model.
        /// </summary>
        /// <param name="connectorNames">The connector names.</param>
        /// <param name="connectionModelTypeName">Name of the connection model type.</param>
        /// <param name="convertedConnectionModels">The converted connection models.</param>
        private void ProcessShowConnectionModel(IList<string> connectorNames, string connectionModelTypeName, IList<string> convertedConnectionModels)
        {
            // Names that are not connectors in ModelConnectorDictionary are skipped.
            foreach (var connectorName in connectorNames)
            {
                PortConnector portConnector;
                if (ModelConnectorDictionary.TryGetSimObject(connectorName, out portConnector))
                {
                    ProcessShowConnectionModel(connectionModelTypeName, convertedConnectionModels, portConnector);
                }
            }
        }

        /// <summary>
        /// Processes the show connection model.
        /// </summary>
        /// <param name="connectionModelTypeName">Name of the connection model type.</param>
        /// <param name="convertedConnectionModels">The converted connection models.</param>
        /// <param name="portConnector">The port connector.</param>
        private void ProcessShowConnectionModel(string connectionModelTypeName, IList<string> convertedConnectionModels, PortConnector portConnector)
        {
            string fromPortName;
            string toPortName;
            // Captures both end paths as strings before the old connector is removed.
            GetPortsFromConnector(portConnector, out fromPortName, out toPortName);
            // The deleted-for-conversion flag is set before RemoveSimObject, so removal can tell
            // this apart from an ordinary delete.
            portConnector.IsDeletedAsPartOfModelConversion = true;
            ModelUpdateMethods.RemoveSimObject(this, portConnector);
            PortConnector newPortConnector;
            // Connects the captured paths again with no connector name and the old connector's
            // name as the hidden model name; when the type name resolves, GetConnectionModel
            // creates a new connection model, otherwise a plain connector is created.
            AddPortConnectionInternal(fromPortName, toPortName, null, out newPortConnector, connectionModelTypeName, portConnector.Name);
            var connectionModel = newPortConnector.InterpolateToConnectionModel();
            // Stores the old connector name so a later hide can offer it again through
            // GetConnectorsNameToUse.
            connectionModel.OldInputConnectorName = portConnector.Name;
            // The old connector object still holds its canvas data after removal, so it can be
            // copied from here.
            ICanvasGraphicalObject canvas = portConnector.GetGraphicalObject("ParentCanvas");
            // Creates the new connector's canvas when it does not have one yet.
            ICanvasGraphicalObject newCanvas = newPortConnector.GetGraphicalObject("ParentCanvas") ?? newPortConnector.AddGraphicalObject("ParentCanvas");
            // Copies the old canvas strings and doubles onto the new canvas so the drawing keeps
            // its position and style.
            newCanvas.UpdateStrings(canvas.StringsDictionary);
            newCanvas.UpdateDoubles(canvas.DoublesDictionary);
            // Copies the owner flowsheet id onto the referenced model's parent canvas, creating
            // that canvas if needed.
            ModelUpdateMethods.SetOwnerGraphicalFlowsheetId(ModelUpdateMethods.GetOrCreateParentCanvas((ModelInstance)connectionModel.ReferencedModelInstance), 
                canvas.GetSValue("OwnerFlowsheetId"));
            // Raises the canvas revision so the changed drawing data is picked up as a change.
            newCanvas.Revision++;
            // Records entries as "connector;model", for example "C2;V1"; RemoveModelByName later
            // splits on ';' and keeps only the connector part.
            convertedConnectionModels.Add(newPortConnector.Name + ";" + connectionModel.ReferencedModelInstance.Name);
        }

        /// <summary>
        /// Gets the ports from connector.
        /// </summary>
        /// <param name="portConnector">The port connector.</param>
        /// <param name="fromPort">From port.</param>
        /// <param name="toPort">To port.</param>
        private static void GetPortsFromConnector(PortConnector portConnector, out string fromPort, out string toPort)
        {
            // Both paths are null-safe; a missing end gives null.
            fromPort = portConnector.FromPort?.RelativePath;
            toPort = portConnector.ToPort?.RelativePath;
        }

        [MustUseReturnValue]
        public Task<AnalyzeAndSolveResult> RemoveModelByName(IList<string> modelNames, ISnapshot snapshot, out IList<string> convertedConnectors)
        {
            convertedConnectors = new List<string>();
            // A null or empty list returns an already completed task, and nothing is changed or
            // reverted.
            if (modelNames == null || modelNames.Count == 0)
            {
                return AnalyzeAndSolveResult.CompletedTask;
            }

            // Turns each named connection model back into a plain connector and records the new
            // connector names.
            ApplyConnectionStyleToPortConnectors(modelNames, convertedConnectors);
            // Reverts the snapshot without a name mapping, as in MakeModelByName.
            UpdateFlowsheetChildrenAndRevertSnapshot(snapshot);
            return AnalyzeAndSolveSimulation();
        }

        private void ApplyConnectionStyleToPortConnectors(IList<string> modelNames, IList<string> convertedConnectors)
        {
            foreach (string modelName in modelNames)
            {
                // Keeps the text before the first ';', so "C2;V1" becomes "C2"; a name without ';'
                // is used whole.
                string objectName = modelName.Split(';')[0];
                PortConnector portConnector;
                if (ModelConnectorDictionary.TryGetSimObject(objectName, out portConnector))
                {
                    // Connectors that are not connection models give null and are skipped.
                    IConnectionModel connectionModel = portConnector.InterpolateToConnectionModel();
                    if (connectionModel != null)
                    {
                        ApplyConnectionStyleToPortConnector(convertedConnectors, connectionModel, portConnector);
                    }
                }
            }
        }

        /// <summary>
        /// Applies the connection style to port connector.
        /// </summary>
        /// <param name="convertedConnectors">The converted connectors.</param>
        /// <param name="connectionModel">The connection model.</param>
        /// <param name="portConnector">The port connector.</param>
        private void ApplyConnectionStyleToPortConnector(IList<string> convertedConnectors, IConnectionModel connectionModel, PortConnector portConnector)
        {
            // The model instance hidden behind the connection model, which is removed together
            // with the connector.
            var referencedModel = (ModelBase)connectionModel.ReferencedModelInstance;
            // End paths are read before any removal.
            string fromPort = portConnector.FromPort?.RelativePath;
            string toPort = portConnector.ToPort?.RelativePath;
            portConnector.GetGraphicalObject("ParentCanvas");
            // The connector is flagged and removed first, then its referenced model is flagged and
            // removed.
            portConnector.IsDeletedAsPartOfModelConversion = true;
            ModelUpdateMethods.RemoveSimObject(this, portConnector);
            referencedModel.IsDeletedAsPartOfModelConversion = true;
            ModelUpdateMethods.RemoveSimObject(this, referencedModel);
            IPortConnector newPortConnector;
            // Requests a replacement connector between the captured paths named after the removed
            // referenced model, and reports the new connector's name.
            AddPortConnectionInternalForConversion(fromPort, toPort, referencedModel.Name, out newPortConnector);
            convertedConnectors.Add(newPortConnector.Name);
        }

        /// <summary>
        /// Maps the changed names and revert snapshot.
        /// </summary>
        /// <param name="snapshot">The snapshot.</param>
        /// <param name="convertedModels">The converted models.</param>
        /// <param name="isShow">Whether the models are being shown rather than hidden.</param>
        private void MapChangedNamesAndRevertSnapshot(IHintedSnapshot snapshot, IList<string> convertedModels, bool isShow = true)
        {
            // Without a snapshot there is nothing to map or revert.
            if (snapshot != null)
            {
                // The variable map is built before the revert so the revert can translate names
                // that the conversion changed.
                snapshot.BuildVarMap(isShow ? BuildConnectorMapForShow(convertedModels) : BuildConnectorMapForHide(convertedModels));
                snapshot.RevertSnapshot(true, true, true);
            }
        }

        /// <summary>
        /// Updates the flowsheet children and revert snapshot.
        /// </summary>
        /// <param name="snapshot">The snapshot.</param>
        private static void UpdateFlowsheetChildrenAndRevertSnapshot(ISnapshot snapshot)
        {
            // Only reverts the snapshot; no name mapping is built, unlike
            // MapChangedNamesAndRevertSnapshot.
            if (snapshot != null)
            {
                _ = (ISimulation)((ISimObject)snapshot).TopObject;
                snapshot.RevertSnapshot(true, true, true);
            }
        }

        private string GetConnectorsNameToUse(IConnectionModel connectionModel, out string oldOutputConnectorName)
        {
            // Each name has three outcomes: empty when none was recorded, the recorded name when
            // no model instance now uses it, or null when it is taken.
            string oldInputConnectorName = string.Empty;
            if (!string.IsNullOrEmpty(connectionModel.OldInputConnectorName))
            {
                // For example, a recorded OldInputConnectorName "C1" that FindModelInstance still
                // resolves gives null here.
                oldInputConnectorName = null == FindModelInstance(connectionModel.OldInputConnectorName) ? connectionModel.OldInputConnectorName
                    : null;
            }

            // The output name follows the same three-way rule as the input name.
            oldOutputConnectorName = string.Empty;
            if (!string.IsNullOrEmpty(connectionModel.OldOutputConnectorName))
            {
                oldOutputConnectorName = null == FindModelInstance(connectionModel.OldOutputConnectorName)
                    ? connectionModel.OldOutputConnectorName
                    : null;
            }

            return oldInputConnectorName;
        }

        private static void GetConnectionModelPorts(ModelBase referencedModel, out PortInstance inPort, out PortInstance outPort)
        {
            // Both ports stay null when the model has no matching non-multiple port.
            inPort = null;
            outPort = null;
            // The counters make the first matching port of each direction win; later ports of the
            // same direction are ignored.
            int portInCount = 0, portOutCount = 0;
            foreach (PortInstance portInstance in referencedModel.PortInstanceDictionary)
            {
                // Multiple ports are never chosen; for ports [In a (multiple), In b, Out c, Out d]
                // the result is inPort b and outPort c.
                if (!portInstance.IsMultiple)
                {
                    if (portInstance.Direction == DirectionType.In && portInCount == 0)
                    {
                        inPort = portInstance;
                        portInCount++;
                    }

                    if (portInstance.Direction == DirectionType.Out && portOutCount == 0)
                    {
                        outPort = portInstance;
                        portOutCount++;
                    }
                }
            }
        }

        private ModelConversionError HideModel(ModelBase model, out string connectionModelName, IEnumerable<string> modelNames)
        {
            // The name stays empty for every path that does not create a replacement connector.
            connectionModelName = string.Empty;
            PortInstance inPort, outPort;
            // Uses the same first-non-multiple port choice as the show path.
            GetConnectionModelPorts(model, out inPort, out outPort);
            // A model with either side unconnected is left as it is but still reported NoError.
            if (inPort.ConnectionCount == 0 || outPort.ConnectionCount == 0)
            {
                return ModelConversionError.NoError;
            }

            // The connectors are resolved by the names stored on the ports.
            var inPortConnector = (PortConnector)FindModelInstance(inPort.ConnectorName);
            var outPortConnector = (PortConnector)FindModelInstance(outPort.ConnectorName);
            // The upstream end is where the incoming connector starts; the downstream end is where
            // the outgoing connector finishes.
            RelativeKey fromPort = inPortConnector.FromPort;
            RelativeKey toPort = outPortConnector.ToPort;
            // Refuses when a neighbour on either side is also in the selection, so two adjacent
            // selected models are not hidden in one pass.
            if (ModesInSeries(modelNames, fromPort, toPort))
            {
                return ModelConversionError.ModelInSeries;
            }

            // Refuses when either adjacent connector is itself a connection model, which covers a
            // neighbour that is already hidden.
            if (inPortConnector is IConnectionModel || outPortConnector is IConnectionModel)
            {
                return ModelConversionError.ModelInSeries;
            }

            // Both adjacent connectors are removed before the replacement is requested.
            RemovePortConnectors(inPortConnector, outPortConnector);

            // Null-conditional reads give null paths when an end is missing.
            string objFromPort = fromPort?.RelativePath;
            string objToPort = toPort?.RelativePath;

            IPortConnector portConnector;
            // Requests a connector between the upstream and downstream paths, passing the model
            // being hidden as the last argument.
            AddPortConnectionInternalForConversion(objFromPort, objToPort, string.Empty, out portConnector, model);
            IConnectionModel newPortConnector = portConnector as IConnectionModel;

            // Old connector names and the outgoing connector's canvas data are stored on the
            // connection model so a later show can reuse them.
            newPortConnector.OldInputConnectorName = inPortConnector.Name;
            newPortConnector.OldOutputConnectorName = outPortConnector.Name;
            newPortConnector.OutConnectorStrings = outPortConnector.GetGraphicalStrings("ParentCanvas");
            newPortConnector.OutConnectorDouble = outPortConnector.GetGraphicalDoubles("ParentCanvas");
            // The new connector name is reported back to FillModels for the convertedModels list.
            connectionModelName = portConnector.Name;
            ICanvasGraphicalObject graphicalObjectIn, graphicalObjectOut;
            GetGraphicalObjects(inPortConnector, outPortConnector, out graphicalObjectIn, out graphicalObjectOut);
            return ModelConversionError.NoError;
        }

        private static void GetGraphicalObjects(PortConnector inPortConnector, PortConnector outPortConnector, out ICanvasGraphicalObject graphicalObjectIn,
            out ICanvasGraphicalObject graphicalObjectOut)
        {
            // Reads the parent canvas of each connector.
            graphicalObjectIn = inPortConnector.GetGraphicalObject("ParentCanvas");
            graphicalObjectOut = outPortConnector.GetGraphicalObject("ParentCanvas");
        }

        private void RemovePortConnectors(PortConnector inPortConnector, PortConnector outPortConnector)
        {
            // Each connector is flagged before its removal so removal can tell a conversion apart
            // from an ordinary delete.
            inPortConnector.IsDeletedAsPartOfModelConversion = true;
            ModelUpdateMethods.RemoveSimObject(this, inPortConnector);
            outPortConnector.IsDeletedAsPartOfModelConversion = true;
            ModelUpdateMethods.RemoveSimObject(this, outPortConnector);
        }

        private static bool ModesInSeries(IEnumerable<string> modelNames, RelativeKey fromPort, RelativeKey toPort)
        {
            // True when any selected name matches, case-insensitively, the owner name of the port
            // at either end; because && binds tighter than ||, each end is tested on its own. For
            // example, selection {"V1","V2"} with an upstream port owned by "v1" gives true.
            return modelNames.Any(a => fromPort != null && a.Equals(fromPort.SimObject.Owner.Name, StringComparison.OrdinalIgnoreCase) || toPort != null && toPort.SimObject != null &&
                                       a.Equals(toPort.SimObject.Owner.Name, StringComparison.OrdinalIgnoreCase));
        }

        private void AddPortConnectionInternalForConversion(string fromPort, string toPort, string connectorName, out IPortConnector connector, IModelBase model = null)
        {
            connector = null;
            throw new NotImplementedException();
        }

        internal static void UpdateConvertedModelPosition(ModelBase model, ICanvasGraphicalObject inGraphicalObject, ICanvasGraphicalObject outGraphicalObject)
        {
            // Creates the model's parent canvas when missing so the position can be written.
            ICanvasGraphicalObject canvas = model.GetGraphicalObject("ParentCanvas") ?? model.AddGraphicalObject("ParentCanvas");
            // Uses the start point of the incoming connector and the end point of the outgoing
            // connector.
            double inx = inGraphicalObject.GetDValue("StartPointPositionX");
            double iny = inGraphicalObject.GetDValue("StartPointPositionY");
            double outx = outGraphicalObject.GetDValue("EndPointPositionX");
            double outy = outGraphicalObject.GetDValue("EndPointPositionY");
            // Midpoint of the two points; for example in-start (100,110) and out-end (300,150)
            // give x 200 and y 130.
            double x = inx + (outx - inx) / 2;
            double y = iny + (outy - iny) / 2;
            // Z and rotation are reset to 0 and the current and initial sizes come from the
            // model's icon size.
            var canvasDictionary = new Dictionary<string, double>
                                     {
                                         {nameof(GraphicalObject.X), x},
                                         {nameof(GraphicalObject.Y), y},
                                         {nameof(GraphicalObject.Z), 0},
                                         {nameof(GraphicalObject.Rotation), 0},
                                         {nameof(GraphicalObject.Height), model.IconHeight},
                                         {nameof(GraphicalObject.Width), model.IconWidth},
                                         {"InitialHeight", model.IconHeight},
                                         {"InitialWidth", model.IconWidth}
                                     };
            canvas.UpdateDoubles(canvasDictionary);
            // The owner flowsheet id is copied only when the outgoing canvas has one; otherwise
            // the existing value stays.
            if (outGraphicalObject.StringsDictionary.ContainsKey("OwnerFlowsheetId"))
            {
                canvas.StringsDictionary["OwnerFlowsheetId"] = outGraphicalObject.GetSValue("OwnerFlowsheetId");
            }
        }

        [MustUseReturnValue]
        private Task<AnalyzeAndSolveResult> AnalyzeAndSolveSimulation()
        {
            // Resolves the simulation through TopObject.
            var sim = GetSimulation();
            // Integration is stopped before the flags change and the solve task starts.
            sim.StopIntegrating();
            // Turns off validation of flowsheet equations and requests flattening, analysis and
            // solving before the task is started, so the task sees these flags.
            sim.SolnSimulation.NeedsValidateFlowsheetEquations = false;
            sim.SolnSimulation.NeedsFlattening = true;
            sim.SolnSimulation.NeedsAnalyzing = true;
            sim.SolnSimulation.NeedsSolving = true;
            // Runs on the tracked task factory; the returned task completes when analysis, solving
            // and the save start are done.
            return StartNew(AnalyzeAndSolveAndSaveEntire);
        }

        private AnalyzeAndSolveResult AnalyzeAndSolveAndSaveEntire()
        {
            var sim = GetSimulation();
            // Asks for analyze-then-solve only when the simulation says solving is still needed;
            // otherwise it only analyzes.
            var request = sim.GetNeedsSolving() ? AnalyzeAndSolveRequest.AnalyzeThenSolve
                : AnalyzeAndSolveRequest.AnalyzeOnly;
            var analyzeAndSolveStatus =
                SimulationSolveMethods.AnalyzeAndSolveEntireSimulationStatus(sim, request, false);
            // The save is started but not awaited here; its task travels in the result so the
            // caller can await saving separately.
            Task<Saved> savePropsTask = sim.Save(true);
            return new AnalyzeAndSolveResult
            {
                AnalyzeAndSolveStatus = analyzeAndSolveStatus,
                SavedTask = savePropsTask
            };
        }

        /// <summary>
        /// Gets the connection model.
        /// </summary>
        /// <param name="connectorName">Name of the connector.</param>
        /// <param name="usingModelTypeKeyName">Name of the key.</param>
        /// <param name="hiddenModelName">Name of the hidden model.</param>
        /// <returns>PortConnector.</returns>
        private PortConnector GetConnectionModel(string connectorName, string usingModelTypeKeyName, string hiddenModelName)
        {
            // The connector stays null when the name is empty or not found.
            PortConnector connector = null;
            if (!string.IsNullOrEmpty(connectorName))
            {
                // A failed lookup leaves connector null, which sends the call into the creation
                // branch below.
                ModelConnectorDictionary.TryGetSimObject(connectorName, out connector);
            }

            if (connector == null)
            {
                // Creates a connection model of the given type with the given name and hidden
                // model name.
                connector = AddConnectionModel(connectorName, usingModelTypeKeyName, hiddenModelName);
                GetSimulation();
            }

            // Makes sure the returned connector always has a "ParentCanvas" graphical object.
            if (connector.GetGraphicalObject("ParentCanvas") == null)
            {
                connector.AddGraphicalObject("ParentCanvas");
            }

            return connector;
        }

        /// <summary>
        /// Resets the ports.
        /// </summary>
        /// <param name="fromPort">From port.</param>
        /// <param name="toPort">To port.</param>
        /// <param name="connector">The connector.</param>
        private static void ResetPorts(string fromPort, string toPort, PortConnector connector)
        {
            // Only connection models carry reset flags; plain connectors are left unchanged.
            var connectionModel = connector as ConnectionModel;
            if (connectionModel != null)
            {
                // A changed from path sets FromPortReset; because of the else-if the to path is
                // only checked when the from side did not trigger.
                if (fromPort != null && connector.FromPort != null && fromPort != connector.FromPort.RelativePath)
                {
                    // For example, a current from path "A.Out" and a new one "B.Out" set
                    // FromPortReset and leave ToPortReset untouched.
                    connectionModel.FromPortReset = true;
                }
                else if (toPort != null && connector.ToPort != null && toPort != connector.ToPort.RelativePath)
                {
                    connectionModel.ToPortReset = true;
                }
            }
        }

        /// <summary>
        /// Builds the connector map for hide.
        /// </summary>
        /// <param name="convertedModels">The converted models.</param>
        private IDictionary<string, string> BuildConnectorMapForHide(IList<string> convertedModels)
        {
            // Maps referenced model names to the old connector names so the snapshot revert can
            // translate them after a hide.
            var renamedVars = new Dictionary<string, string>();

            foreach (string item in convertedModels)
            {
                // Each converted entry must resolve to a connector that is a connection model; the
                // cast throws otherwise.
                IConnectionModel conversionModel = (IConnectionModel) FindConnectorByName(item);
                PortInstance fromPort, toPort;
                GetPortsFromConnector((IPortConnector)conversionModel, out fromPort,
                    out toPort);
                // Only an end that is a port element gives a mapping; for such a from end, the
                // model name maps to the old input connector name.
                if (fromPort != null && fromPort.IsPortElement)
                {
                    renamedVars[conversionModel.ReferencedModelInstance.Name] = conversionModel.OldInputConnectorName;
                }

                // When both ends are port elements the output name is assigned second and
                // overwrites the input name; for V1 with old names C1 and C2 the final entry is V1
                // to C2.
                if (toPort != null && toPort.IsPortElement)
                {
                    renamedVars[conversionModel.ReferencedModelInstance.Name] = conversionModel.OldOutputConnectorName;
                }
            }

            return renamedVars;
        }

        /// <summary>
        /// Builds the connector map for show.
        /// </summary>
        /// <param name="convertedModels">The converted models.</param>
        private IDictionary<string, string> BuildConnectorMapForShow(IList<string> convertedModels)
        {
            // Maps connector names to the shown model's name for every connected port of each
            // converted model.
            var mappings = new Dictionary<string, string>();
            foreach (var item in convertedModels)
            {
                // Each converted name must resolve to a ModelBase; only ports with a stored
                // connector name are visited.
                foreach (var port in GetPorts((ModelBase)FindModelInstance(item)))
                {
                    // An unknown connector name gives null, and GetPortsFromConnector then leaves
                    // both ports null.
                    IPortConnector connector = FindConnectorByName(port.ConnectorName);
                    PortInstance fromPort, toPort;
                    GetPortsFromConnector(connector, out fromPort,
                        out toPort);
                    SetMappings(mappings, port, fromPort, toPort, connector, item);
                }
            }

            return mappings;
        }

        /// <summary>
        /// Sets the mappings.
        /// </summary>
        /// <param name="mappings">The mappings.</param>
        /// <param name="port">The port.</param>
        /// <param name="fromPort">From port.</param>
        /// <param name="toPort">To port.</param>
        /// <param name="connector">The connector.</param>
        /// <param name="convertedModel">The converted model.</param>
        private static void SetMappings(IDictionary<string, string> mappings, ModelBase port, PortInstance fromPort, PortInstance toPort, IPortConnector connector, string convertedModel)
        {
            // A connector maps to the model only when one of its ends is a port element other than
            // the port being visited; both checks write the same value, so each connector gets at
            // most one entry.
            if (fromPort != null && port != fromPort && fromPort.IsPortElement)
            {
                mappings[connector.Name] = convertedModel;
            }

            if (toPort != null && port != toPort && toPort.IsPortElement)
            {
                mappings[connector.Name] = convertedModel;
            }
        }

        /// <summary>
        /// Gets the ports from connector.
        /// </summary>
        /// <param name="connector">The connector.</param>
        /// <param name="fromPort">From port.</param>
        /// <param name="toPort">To port.</param>
        private static void GetPortsFromConnector(IPortConnector connector, out PortInstance fromPort, out PortInstance toPort)
        {
            // Both ends default to null so a missing connector gives two nulls instead of failing.
            fromPort = toPort = null;
            if (connector == null)
            {
                return;
            }

            // The port objects at each end are cast to PortInstance; a different object type
            // throws InvalidCastException.
            fromPort = (PortInstance)connector.FromPort?.SimObject;
            toPort = (PortInstance)connector.ToPort?.SimObject;
        }

        /// <summary>
        /// Gets the ports.
        /// </summary>
        /// <param name="model">The model.</param>
        private static IEnumerable<PortInstance> GetPorts(ModelBase model)
        {
            // Only ports with a non-empty connector name count as connected here.
            return model.PortInstanceDictionary.OfType<PortInstance>().Where(p => !string.IsNullOrEmpty(p.ConnectorName));
        }

        /// <summary>
        /// This member removes the Model Instance(s) from the Flowsheet when the model itself is hidden from graphics or is deleted.
        /// </summary>
        /// <param name="modelIds">Ids of Model Instance(s)</param>
        /// <param name="snapshot">Snapshot in which the operation is performed.</param>
        /// <param name="convertedModels"></param>
        /// <param name="modelsInSeries"></param>
        /// <param name="modelConversionError"></param>
        /// <returns></returns>
        public Task<AnalyzeAndSolveResult> HideModelById(IList<long> modelIds,
            IHintedSnapshot snapshot, out IList<long> convertedModels, out IList<string> modelsInSeries,
            out ModelConversionError modelConversionError)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Adds Connector/ConnectionModel for the selected Model(s) to make them visible on Graphics.
        /// </summary>
        /// <param name="modelIds">Ids of Model Instance(s).</param>
        /// <param name="snapshot">Snapshot in which the operation is performed.</param>
        /// <param name="convertedModels"></param>
        /// <returns></returns>
        public Task<AnalyzeAndSolveResult> ShowModelById(IList<long> modelIds, 
            IHintedSnapshot snapshot, out IList<long> convertedModels)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// This member adds Connection Model for the ports of the selected Model(s) to make them visible on Graphics.
        /// </summary>
        /// <param name="connectorIds">Select Port Ids.</param>
        /// <param name="connectionModelTypeName">Name of the connection model type.</param>
        /// <param name="snapshot">Snapshot in which the operation is performed.</param>
        /// <param name="convertedConnectionModels"></param>
        /// <returns></returns>
        public Task<AnalyzeAndSolveResult> MakeModelById(IList<long> connectorIds,
            string connectionModelTypeName, ISnapshot snapshot, out IList<long> convertedConnectionModels)
        {
           throw new NotImplementedException();
        }

        /// <summary>
        /// This member adds Connector for the Connection Models to make them back to normal connectors.
        /// </summary>
        /// <param name="modelIds">Ids of model instances.</param>
        /// <param name="snapshot">Snapshot in which the operation is performed.</param>
        /// <param name="convertedConnectors"></param>
        /// <returns></returns>
        public Task<AnalyzeAndSolveResult> RemoveModelById(IList<long> modelIds,
            ISnapshot snapshot, out IList<long> convertedConnectors)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Read-only view over the live heat-curve dictionary.
        /// </summary>
        public IReadOnlySimObjectDictionary<IHeatCurve> HeatCurvesDictionary => heatCurvesDictionary;

        public IEnumerable<IHeatCurve> HeatCurves => heatCurvesDictionary;

        /// <summary>
        /// Adds a new HeatCurve object.
        /// </summary>
        /// <param name="name">The unique name to use. If empty string or null then a unique name will be generated.</param>
        /// <returns>The new HeatCurve object.</returns>
        public HeatCurve AddHeatCurve(string name)
        {
            // A null or empty name is replaced by a generated unique name on the "HC" prefix.
            if (string.IsNullOrEmpty(name))
            {
                name = UniqueName("HC");
            }

            var heatCurve = new HeatCurve(this, name);
            // Stored under the constructed curve's Name.
            AddToHeatCurvesCollection(heatCurve.Name, heatCurve);
            return heatCurve;
        }

        public void AddToHeatCurvesCollection(string name, IHeatCurve heatCurve)
        {
            heatCurvesDictionary.Add(name, heatCurve);
        }

        public void RemoveFromHeatCurvesCollection(string name)
        {
            heatCurvesDictionary.Remove(name);
        }

        /// <summary>
        /// Gets the heat curve with the specified name;
        /// </summary>
        /// <param name="heatCurveName">The name of the item to return</param>
        /// <returns></returns>
        public IHeatCurve GetHeatCurve(string heatCurveName)
        {
            // Linear scan with ordinal == on Name; returns null when nothing matches.
            return HeatCurvesDictionary.FirstOrDefault(a => a.Name == heatCurveName);
        }

        public IHeatCurve AddHeatCurve(string name, GraphicalProperties position)
        {
            var heatCurve = AddHeatCurve(name);
            // Position is optional here; without it the curve is created with no canvas placement.
            if (position != null)
            {
                GraphicalObject.SetGraphicalObjectData(position, heatCurve, 32.0, 32.0);
            }

            // The revision is raised whether or not a position was applied, so the new curve is
            // always seen as changed.
            heatCurve.Revision++;

            return heatCurve;
        }

        /// <summary>
        /// Deletes the heat curve.
        /// </summary>
        /// <param name="heatCurve">The heat curve.</param>
        public void DeleteHeatCurve(IHeatCurve heatCurve)
        {
            // Removes the name entry and the entry in the owner's PrimaryKeyDictionary, not in
            // this flowsheet's.
            heatCurvesDictionary.Remove(heatCurve.Name);
            Owner.PrimaryKeyDictionary.RemoveItem(heatCurve);
        }

        /// <summary>
        /// Tries to get the variable based on its name
        /// </summary>
        /// <param name="name"></param>
        /// <param name="simObject"></param>
        /// <returns></returns>
        private bool TryGetHeatCurve(string name, out ISimObject simObject)
        {
            IHeatCurve heatCurve;
            // Part of the TryGetSimObject precedence chain; a hit is cast to the concrete
            // HeatCurve.
            if (HeatCurvesDictionary.TryGetSimObject(name, out heatCurve))
            {
                simObject = (HeatCurve)heatCurve;
                return true;
            }

            simObject = null;
            return false;
        }

        /// <summary>
        /// Read-only view over the live phase-envelope dictionary.
        /// </summary>
        public IReadOnlySimObjectDictionary<IPhaseEnvelope> PhaseEnvelopesDictionary => phaseEnvelopesDictionary;

        public IEnumerable<IPhaseEnvelope> PhaseEnvelopes => phaseEnvelopesDictionary;

        /// <summary>
        /// Adds a new PhaseEnvelope object.
        /// </summary>
        /// <param name="name">The unique name to use. If empty string or null then a unique name will be generated.</param>
        /// <returns>The new PhaseEnvelope object.</returns>
        public PhaseEnvelope AddPhaseEnvelope(string name)
        {
            // A null or empty name is replaced by a generated unique name on the "PE" prefix.
            if (string.IsNullOrEmpty(name))
            {
                name = UniqueName("PE");
            }

            var phaseEnvelope = new PhaseEnvelope(this, name);
            AddToPhaseEnvelopesCollection(phaseEnvelope.Name, phaseEnvelope);
            return phaseEnvelope;
        }

        public void AddToPhaseEnvelopesCollection(string name, IPhaseEnvelope phaseEnvelope)
        {
            phaseEnvelopesDictionary.Add(name, phaseEnvelope);
        }

        public void RemoveFromPhaseEnvelopesCollection(string name)
        {
            phaseEnvelopesDictionary.Remove(name);
        }

        /// <summary>
        /// Gets the phase envelope with the specified name.
        /// </summary>
        /// <param name="phaseEnvelopeName">The name of the item to return</param>
        public IPhaseEnvelope GetPhaseEnvelope(string phaseEnvelopeName)
        {
            // Linear scan by exact name; null when absent.
            return PhaseEnvelopesDictionary.FirstOrDefault(a => a.Name == phaseEnvelopeName);
        }

        public IPhaseEnvelope AddPhaseEnvelope(string name, GraphicalProperties position)
        {
            var phaseEnvelope = AddPhaseEnvelope(name);
            // Position is optional; the revision below is raised in every case.
            if (position != null)
            {
                GraphicalObject.SetGraphicalObjectData(position, phaseEnvelope, 32.0, 32.0);
            }

            phaseEnvelope.Revision++;

            return phaseEnvelope;
        }

        /// <summary>
        /// Deletes the phase envelope.
        /// </summary>
        /// <param name="phaseEnvelope">The phase envelope.</param>
        public void DeletePhaseEnvelope(IPhaseEnvelope phaseEnvelope)
        {
            // Like heat curves, the object id entry is removed from the owner's
            // PrimaryKeyDictionary.
            phaseEnvelopesDictionary.Remove(phaseEnvelope.Name);
            Owner.PrimaryKeyDictionary.RemoveItem(phaseEnvelope);
        }

        private bool TryGetPhaseEnvelope(string name, out ISimObject simObject)
        {
            IPhaseEnvelope phaseEnvelope;
            // Fourth-to-last step of the lookup chain; a hit is cast to the concrete
            // PhaseEnvelope.
            if (PhaseEnvelopesDictionary.TryGetSimObject(name, out phaseEnvelope))
            {
                simObject = (PhaseEnvelope)phaseEnvelope;
                return true;
            }

            simObject = null;
            return false;
        }

        /// <summary>
        /// Read-only view over the live sub-flowsheet dictionary.
        /// </summary>
        public IReadOnlySimObjectDictionary<IGraphicalFlowsheet> SubFlowsheetDictionary => subFlowsheetDictionary;

        public IEnumerable<IGraphicalFlowsheet> SubFlowsheets => subFlowsheetDictionary;

        public IGraphicalFlowsheet GetFlowsheet(string flowsheetName)
        {
            IGraphicalFlowsheet flowsheet;
            // Returns whatever TryGetSimObject leaves in the out value when the name is unknown.
            SubFlowsheetDictionary.TryGetSimObject(flowsheetName, out flowsheet);
            return flowsheet;
        }

        public IGraphicalFlowsheet AddSubFlowsheet(string name, GraphicalProperties position)
        {
            // Position is required; a null value throws before the sub-flowsheet is created.
            position.ThrowIfNullArgument(nameof(position));
            GraphicalFlowsheet flowsheet = AddGraphicalFlowsheet(name);
            GraphicalObject.SetGraphicalObjectData(position, flowsheet, 32.0, 32.0);
            // Raises the revision after placement so the new sub-flowsheet is seen as changed.
            flowsheet.Revision++;
            return flowsheet;
        }

        public GraphicalFlowsheet AddGraphicalFlowsheet(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                // A null or empty name is replaced by a generated unique name on the "FS" prefix.
                name = UniqueName("FS");
            }

            var flowsheet = new GraphicalFlowsheet(this, name);
            AddToSubFlowsheetCollection(flowsheet.Name, flowsheet);
            return flowsheet;
        }

        public void AddToSubFlowsheetCollection(string name, IGraphicalFlowsheet flowsheet)
        {
            subFlowsheetDictionary.Add(name, flowsheet);
        }

        public void RemoveFromFlowsheetCollection(string name)
        {
            subFlowsheetDictionary.Remove(name);
        }

        /// <summary>
        /// Deletes the sub flowsheet and clears the undo/redo history.
        /// </summary>
        /// <param name="flowsheet">The flowsheet.</param>
        public void DeleteFlowsheet(IGraphicalFlowsheet flowsheet)
        {
            // Removes the name entry and the owner's object id entry.
            subFlowsheetDictionary.Remove(flowsheet.Name);
            Owner.PrimaryKeyDictionary.RemoveItem(flowsheet);
            // Deleting a sub-flowsheet also empties the undo and redo stacks; TopObject must be an
            // ISimulation or the cast throws.
            var simulation = (ISimulation)TopObject;
            simulation.ClearUndoRedoStacks();
        }

        private bool TryGetFlowsheet(string name, out ISimObject simObject)
        {
            IGraphicalFlowsheet flowsheet;
            // Sixth step of the lookup chain; a hit is cast to the concrete GraphicalFlowsheet.
            if (subFlowsheetDictionary.TryGetSimObject(name, out flowsheet))
            {
                simObject = (GraphicalFlowsheet)flowsheet;
                return true;
            }

            simObject = null;
            return false;
        }

        /// <summary>
        /// Read-only view over the live table dictionary.
        /// </summary>
        public IReadOnlySimObjectDictionary<ITable> TablesDictionary => tablesDictionary;

        public IEnumerable<ITable> Tables => tablesDictionary;

        /// <summary>
        /// Deletes the table.
        /// </summary>
        /// <param name="table">The table.</param>
        public void DeleteTable(ITable table)
        {
            // Removes the name entry and the owner's object id entry.
            tablesDictionary.Remove(table.Name);
            Owner.PrimaryKeyDictionary.RemoveItem(table);
        }

        public ITable AddTable(string tableName, GraphicalProperties position)
        {
            // Creates the table first, then makes sure it has a parent canvas.
            Table table = AddTable(tableName);
            ICanvasGraphicalObject canvas = table.GetGraphicalObject("ParentCanvas") ?? table.AddGraphicalObject("ParentCanvas");
            if (position != null)
            {
                // Unlike the other diagram kinds, the position is applied to the table's canvas
                // object rather than to the table itself.
                GraphicalObject.SetGraphicalObjectData(position, canvas, 32.0, 32.0);
            }

            // Raises the revision in every case, with or without a position.
            table.Revision++;
            return table;
        }

        public ITable GetTable(string tableName)
        {
            // Linear scan by exact name; null when absent.
            return TablesDictionary.FirstOrDefault(a => a.Name == tableName);
        }

        public ITable GetTableByObjectId(long tableObjectId)
        {
            // Linear scan by object id; null when no table has that id.
            return TablesDictionary.FirstOrDefault(a => a.ObjectId == tableObjectId);
        }

        private Table AddTable(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                // A null or empty name is replaced by a generated unique name on the "Table"
                // prefix.
                name = UniqueName("Table");
            }

            // The table is constructed with this flowsheet cast to IFlowsheet.
            var table = new Table((IFlowsheet)this, name);
            AddToTablesCollection(table.Name, table);
            return table;
        }

        public void AddToTablesCollection(string name, ITable table)
        {
            tablesDictionary.Add(name, table);
        }

        public void RemoveFromTablesCollection(string name)
        {
            tablesDictionary.Remove(name);
        }

        /// <summary>
        /// Returns the model instances of the specified model type.
        /// </summary>
        /// <param name="modelTypeName">Name of the model type.</param>
        public List<IModelBase> GetInstancesOfType(string modelTypeName)
        {
            // Matches instances whose model type key equals a NameKey built from the given type
            // name.
            var typeKey = new NameKey(modelTypeName);
            // Returns a new list each call; an unknown type name gives an empty list.
            return ModelInstanceDictionary.Where(a => Equals(a.ModelTypePrimaryKey, typeKey)).ToList<IModelBase>();
        }

        /// <summary>
        /// Returns the connectors which join the same model types as the specified connector.
        /// </summary>
        /// <param name="connectorName">Name of the connector.</param>
        public List<IModelBase> GetConnectors(string connectorName)
        {
            // Finds the connector by name case-insensitively.
            PortConnector connector = ModelConnectorDictionary.FirstOrDefault(a => a.Name.Equals(connectorName, StringComparison.OrdinalIgnoreCase));
            // Returns null, not an empty list, when the connector is unknown or either end is
            // missing.
            if (connector != null && connector.FromPort != null && connector.ToPort != null)
            {
                var instances = new List<IModelBase>();
                // The objects at both ends give the model types to match against.
                var fromPort = (IModelBase)connector.FromPort.SimObject;
                var toPort = (IModelBase)connector.ToPort.SimObject;
                AddMatchingConnectorInstances(fromPort, toPort, instances);
                return instances;
            }

            return null;
        }

        private void AddMatchingConnectorInstances(IModelBase fromPort, IModelBase toPort, List<IModelBase> instances)
        {
            // Collects every plain connector whose end objects have the same model type names,
            // compared case-insensitively, as the given ends; the given connector itself passes
            // the test and is included.
            foreach (PortConnector connector in ModelConnectorDictionary)
            {
                if (connector.FromPort != null && connector.ToPort != null && connector.FromPort.SimObject != null && connector.ToPort.SimObject != null &&
                    ((IModelBase)connector.FromPort.SimObject).ModelType.Equals(fromPort.ModelType, StringComparison.OrdinalIgnoreCase) &&
                    ((IModelBase)connector.ToPort.SimObject).ModelType.Equals(toPort.ModelType, StringComparison.OrdinalIgnoreCase) &&
                    !(connector is IConnectionModel))
                {
                    instances.Add(connector);
                }
            }
        }

        private bool TryGetTable(string name, out ISimObject simObject)
        {
            ITable table;
            // Second step of the lookup chain; a hit is cast to the concrete Table.
            if (tablesDictionary.TryGetSimObject(name, out table))
            {
                simObject = (Table)table;
                return true;
            }

            simObject = null;
            return false;
        }

        /// <summary>
        /// Read-only view over the live ternary diagram dictionary.
        /// </summary>
        public IReadOnlySimObjectDictionary<ITernaryPhaseDiagram> TernaryPhaseDiagramsDictionary => ternaryPhaseDiagramDictionary;

        public IEnumerable<ITernaryPhaseDiagram> TernaryPhaseDiagrams => ternaryPhaseDiagramDictionary;

        public ITernaryPhaseDiagram AddTernaryDiagram(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                // A null or empty name is replaced by a generated unique name on the "Ternary"
                // prefix.
                name = UniqueName("Ternary");
            }

            var ternaryPhaseDiagram = new TernaryPhaseDiagram(this, name);
            AddToTernaryPhaseCollection(ternaryPhaseDiagram.Name, ternaryPhaseDiagram);
            return ternaryPhaseDiagram;
        }

        public void AddToTernaryPhaseCollection(string name, ITernaryPhaseDiagram iternaryPhaseDiagram)
        {
            ternaryPhaseDiagramDictionary.Add(name, iternaryPhaseDiagram);
        }

        public void RemoveFromTernaryPhaseCollection(string name)
        {
            ternaryPhaseDiagramDictionary.Remove(name);
        }

        public ITernaryPhaseDiagram GetTernaryPhaseDiagram(string ternaryPhase)
        {
            ITernaryPhaseDiagram ternaryPhaseDiagram;
            // Returns whatever TryGetSimObject leaves in the out value when the name is unknown.
            TernaryPhaseDiagramsDictionary.TryGetSimObject(ternaryPhase, out ternaryPhaseDiagram);
            return ternaryPhaseDiagram;
        }

        public ITernaryPhaseDiagram AddTernaryPhaseDiagram(string name, GraphicalProperties position)
        {
            ITernaryPhaseDiagram ternaryPhaseDiagram = AddTernaryDiagram(name);
            // Position is optional; unlike heat curves and phase envelopes no revision is raised
            // here.
            if (position != null)
            {
                GraphicalObject.SetGraphicalObjectData(position, ternaryPhaseDiagram, 32.0, 32.0);
            }

            return ternaryPhaseDiagram;
        }

        /// <summary>
        /// Deletes the ternary phase diagram.
        /// </summary>
        /// <param name="iternaryPhaseDiagram">The ternary phase diagram.</param>
        public void DeleteTernaryPhase(ITernaryPhaseDiagram iternaryPhaseDiagram)
        {
            // Removes the name entry and this flowsheet's own object id entry, as DeleteBVLE does.
            ternaryPhaseDiagramDictionary.Remove(iternaryPhaseDiagram.Name);
            PrimaryKeyDictionary.RemoveItem(iternaryPhaseDiagram);
        }

        private bool TryGetTernaryPhaseDiagram(string name, out ISimObject simObject)
        {
            ITernaryPhaseDiagram ternaryPhaseDiagram;
            // Fifth step of the lookup chain; the interface value is returned without a cast.
            if (TernaryPhaseDiagramsDictionary.TryGetSimObject(name, out ternaryPhaseDiagram))
            {
                simObject = ternaryPhaseDiagram;
                return true;
            }

            simObject = null;
            return false;
        }

        public override bool IsNameInUse(string name)
        {
            // Only base names and table names count here; heat curves, diagrams, phase envelopes
            // and sub-flowsheets are not consulted, although HaveSimObject reports them.
            return (base.IsNameInUse(name) ||
                    tablesDictionary.Contains(name));
        }

        /// <summary>
        /// Determines whether a child object exists with the specified name.
        /// </summary>
        /// <param name="name">The name.</param>
        public override bool HaveSimObject(string name)
        {
            // True when any collection has the name: the base children, tables, heat curves,
            // binary diagrams, ternary diagrams, sub-flowsheets or phase envelopes.
            return (base.HaveSimObject(name) ||
                    tablesDictionary.Contains(name) ||
                    heatCurvesDictionary.Contains(name) ||
                    bvleDiagramsDictionary.Contains(name) ||
                    ternaryPhaseDiagramDictionary.Contains(name) ||
                    subFlowsheetDictionary.Contains(name) ||
                    phaseEnvelopesDictionary.Contains(name));
        }

        /// <summary>
        /// Given the Itemid from the Sim Session Service, return the object
        /// </summary>
        /// <param name="itemMsg"></param>
        /// <returns></returns>
        public override ISimObject GetSimObject(ItemMsg itemMsg)
        {
            // Delegates unchanged to the base lookup by item message.
            return base.GetSimObject(itemMsg);
        }

        /// <summary>
        /// Given the Name attribute, get the SimObject (Its important to call this method rather than GetSimObject(name), as it looks for the precedence order of which object to return if two objects exist with the same name; for example: tag and table with same name)
        /// </summary>
        /// <param name="name">The name.</param>
        public override bool TryGetSimObject(string name, out ISimObject simObject)
        {
            // The short-circuit order is the precedence when two kinds share a name: base
            // children, then tables, heat curves, binary diagrams, ternary diagrams,
            // sub-flowsheets and phase envelopes; the first hit wins and the later lookups are not
            // run.
            return (base.TryGetSimObject(name, out simObject) ||
                    TryGetTable(name, out simObject) ||
                    TryGetHeatCurve(name, out simObject) ||
                    TryGetBVLEDiagram(name, out simObject) ||
                    TryGetTernaryPhaseDiagram(name, out simObject) ||
                    TryGetFlowsheet(name, out simObject) ||
                    TryGetPhaseEnvelope(name, out simObject));
        }

        public HashSet<string> ModelVariableParameterNames { get; set; }

        /// <summary>
        /// Exposes the graph instance held by the read-only field below.
        /// </summary>
        public RelativeKeyGraph RelativeKeyGraph => relativeKeyGraph;

        private readonly RelativeKeyGraph relativeKeyGraph = new RelativeKeyGraph();

        /// <summary>
        /// Auto-save mode starts enabled.
        /// </summary>
        public bool IsAutoSaveModeEnabled { get; set; } = true;

        /// <summary>
        /// Revision numbers per fluid type; the property only exposes the dictionary and never
        /// replaces it.
        /// </summary>
        public Dictionary<IFluidType, int> MapOfFluidTypesRevisions { get; } = new Dictionary<IFluidType, int>();

        /// <summary>
        /// Backing stores for the collections exposed above; all are created once and never
        /// replaced.
        /// </summary>
        private readonly SimObjectDictionary<IHeatCurve> heatCurvesDictionary = new SimObjectDictionary<IHeatCurve>();
        private readonly SimObjectDictionary<IPhaseEnvelope> phaseEnvelopesDictionary = new SimObjectDictionary<IPhaseEnvelope>();
        private readonly SimObjectDictionary<IGraphicalFlowsheet> subFlowsheetDictionary = new SimObjectDictionary<IGraphicalFlowsheet>();
        private readonly SimObjectDictionary<ITable> tablesDictionary = new SimObjectDictionary<ITable>();
        private readonly SimObjectDictionary<ITernaryPhaseDiagram> ternaryPhaseDiagramDictionary = new SimObjectDictionary<ITernaryPhaseDiagram>();

        /// <summary>
        /// A collection of IDictionary Entries for system variable and the equation total representing a ISystemEquation reference.
        /// </summary>
        public IDictionary<string, ISystemEquation> SystemVariableEquationsMap { get; } = new Dictionary<string, ISystemEquation>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Equations Totalized
        /// </summary>
        public IDictionary<string, EquationInstance> EquationsTotalized { get; } = new ConcurrentDictionary<string, EquationInstance>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// System Variables that has changed, the node changes at the system level inside Flowsheet
        /// </summary>
        public ISet<string> SystemVariablesChanged { get; } = new HashSet<string>();

        /// <summary>
        /// Plain counter kept for system equations.
        /// </summary>
        public int CounterForSysEqns { get; set; }

        /// <summary>
        /// Forces TotalizeModelEquations to run on the next TotalizeSystemEquations call even when
        /// no system equation changed; that call clears it again.
        /// </summary>
        public bool RefreshTotalizedEqnCache { get; set; }

        public bool IsSystemEqnuationChanged()
        {
            // The set is created at construction and never replaced, so this is simply a count
            // check.
            return SystemVariablesChanged?.Count > 0;
        }

        /// <summary>
        /// Adds a system variable with the specified name and type to this flowsheet.
        /// </summary>
        public ISystemVariable AddSystemVariable(string varName, string varType)
        {
            // The system variable is created against this flowsheet and added as a child through
            // the kernel.
            var systemVariable = new Variables.SystemVariableInstance((IFlowsheet)this, varName, varType, true);
            Kernel.AddChild(systemVariable);
            return systemVariable;
        }

        public ISystemEquation AddSystemEquation(string name, string varName, string formula, IVariable variable)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Totalizes the system equations that have pending contributions and returns the names of the affected system variables.
        /// </summary>
        public IEnumerable<string> TotalizeSystemEquations()
        {
            // Takes only system equations with a positive counter, and copies them into a list
            // because RemoveEmptySystemVariables removes map entries during the loop and a live
            // query would fail.
            var changedEquations = SystemVariableEquationsMap.Where(a => a.Value.Counter > 0).ToList();
            if (changedEquations.Count > 0)
            {
                foreach (var item in changedEquations)
                {
                    ISystemEquation systemEquation = SystemVariableEquationsMap[item.Key];
                    // Each changed equation is totalized and then removed together with its
                    // variable when its formula has become empty.
                    systemEquation.Totalize();
                    RemoveEmptySystemVariables(systemEquation);
                }
            }

            // Model equations are totalized again when any system equation changed or a refresh
            // was requested; the refresh flag is then cleared.
            if (changedEquations.Count > 0 || RefreshTotalizedEqnCache)
            {
                // The system equations found by TotalizeModelEquations are appended, so one name
                // can appear twice in the result.
                changedEquations.AddRange(TotalizeModelEquations(null));
                RefreshTotalizedEqnCache = false;
            }

            // For example, a map {F: counter 2, P: counter 0} with no refresh totalizes only F and
            // returns F's variable name plus those from the model equations.
            return changedEquations.Select(a => a.Value.SystemVariableName);
        }

        internal void RemoveEmptySystemVariables(ISystemEquation systemEqn)
        {
            ISimObject systemVariable;
            // Acts only when the formula is empty and a child with the variable's name exists;
            // otherwise nothing is removed, including the map entry.
            if (string.IsNullOrEmpty(systemEqn.Formula) && TryGetChildByName(systemEqn.SystemVariableName, out systemVariable))
            {
                // Removes the variable child, the equation child and the map entry in that order.
                RemoveChild(systemVariable);
                RemoveChild(systemEqn);
                SystemVariableEquationsMap.Remove(systemEqn.SystemVariableName);
            }
        }

        /// <summary>
        /// Realizes the totalized model equations against the system variables and returns the system equations involved.
        /// </summary>
        /// <param name="eqnInstance">The single equation to totalize, or null for all totalized equations.</param>
        public IDictionary<string, ISystemEquation> TotalizeModelEquations(EquationInstance eqnInstance = null)
        {
            // Collects the system equations touched while realizing the totalized model equations.
            var systemEquations = new Dictionary<string, ISystemEquation>();
            // Caches resolved groups per equation template, so equations that share a template
            // resolve against the system variables once per call.
            IDictionary<IEquationTemplate, IDictionary<string, IList<string>>> resolvedGroupsCache = new Dictionary<IEquationTemplate, IDictionary<string, IList<string>>>();
            ICollection<EquationInstance> equations;
            if (eqnInstance != null)
            {
                // With a single equation only that one is processed; otherwise all totalized
                // equations are.
                equations = new HashSet<EquationInstance> { eqnInstance };
            }
            else
            {
                equations = EquationsTotalized.Values;
            }

            foreach (EquationInstance equation in equations)
            {
                // Equations without totalized variable names are skipped.
                if (equation.BaseEquation?.TotalizedVariableNames != null)
                {
                    // Resolution runs against the current system variable names, which are the map
                    // keys.
                    ICollection<string> systemVariableNames = SystemVariableEquationsMap.Keys;
                    HashSet<string> totalizedVariableNames = equation.BaseEquation.TotalizedVariableNames;
                    IDictionary<string, IList<string>> resolvedGroups = null;
                    if (equation.EquationTemplate != null)
                    {
                        resolvedGroupsCache.TryGetValue((IEquationTemplate)equation.EquationTemplate, out resolvedGroups);
                    }

                    if (resolvedGroups == null)
                    {
                        // Equations without a template are resolved each time and never cached.
                        resolvedGroups = TotalizedVariableNamesVisitor.ResolveTotalizationGroupsToSystemVariables(totalizedVariableNames, systemVariableNames);
                        if (equation.EquationTemplate != null)
                        {
                            resolvedGroupsCache[(IEquationTemplate)equation.EquationTemplate] = resolvedGroups;
                        }
                    }

                    // Realization needs every totalized name to resolve to a group; the counts are
                    // compared to check this.
                    if (resolvedGroups.Count == equation.BaseEquation.TotalizedVariableNames.Count)
                    {
                        // Distinct system variable names across all groups; each one with a system
                        // equation is recorded for the return value.
                        foreach (string systemVariableName in resolvedGroups.Values.SelectMany(a => a).Distinct())
                        {
                            ISystemEquation systemEquation;
                            if (SystemVariableEquationsMap.TryGetValue(systemVariableName, out systemEquation))
                            {
                                systemEquations[systemVariableName] = systemEquation;
                            }
                        }

                        equation.RealizeTotalizedEquation(resolvedGroups);
                    }
                    else
                    {
                        // If any name did not resolve, the equation is zeroed instead; for
                        // totalized {Fsum, Hsum} with only Fsum resolved, counts 1 and 2 differ
                        // and the resolved keys {Fsum} are passed.
                        equation.ZeroOutForUnresolvedTotalization(resolvedGroups.Keys);
                    }
                }
            }

            return systemEquations;
        }

        public void RemoveEmptySystemVariables(ISystemEquation systemEqn, IVariable variable)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// All three constructors call Initialize, which subscribes this instance to a static error
        /// event that only PreDelete removes.
        /// </summary>
        public Flowsheet(ISimObject owner, string name)
            : base(owner, name, ModelImplementationType.Flowsheet)
        {
            Initialize();
        }

        public Flowsheet(ISimObject owner, string name, LmModelBase source, bool instantiate)
            : base(owner, name, source, ModelImplementationType.Flowsheet, instantiate)
        {
            Initialize();
        }

        public Flowsheet(ISimObject owner, string name, ModelBase source, bool instantiate)
            : base(owner, name, source, ModelImplementationType.Flowsheet, instantiate)
        {
            Initialize();
        }

        public override double IconHeight
        {
            get
            {
                return 32;
            }
        }

        public override double IconWidth
        {
            get
            {
                return 32;
            }
        }

        /// <summary>
        /// Compares item type to the flowsheet type -> to determine whether a change is necessary when loading a DynSim file
        /// </summary>
        /// <param name="inputItemType"></param>
        /// <returns></returns>
        public override bool HasItemTypeMismatch(string inputItemType)
        {
            // A flowsheet owned by another flowsheet compares the incoming type string exactly
            // with its implementation type name; any other owner uses the base check.
            if (!(Owner is IFlowsheet))
            {
                return base.HasItemTypeMismatch(inputItemType);
            }
            else
            {
                return inputItemType != Implementation.ToString();
            }
        }

        public override void PreDelete()
        {
            // Unsubscribes from the static event first, so a deleted flowsheet no longer collects
            // errors, then clears the fluid type cache.
            ExternalDllLifetimeManager.ExternalEqnSetTypeErrored -= OnExternalEqnSetTypeErrored;
            ExternalDllLifetimeManager.ClearFluidTypeCache();

            // Includes this flowsheet itself in the list.
            var selfAndChildModels = SimulationAddOperations.SelfAndChildModels(this);
            // Skips this instance so PreDelete is not re-entered on itself; every child model gets
            // its own PreDelete.
            foreach (ModelBase model in selfAndChildModels.Where(model => !ReferenceEquals(model, this)))
            {
                model.PreDelete();
            }
        }

        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            if (string.IsNullOrEmpty(newName))
            {
                // An empty new name falls back to the main flowsheet's name.
                newName = GetSimulation().MainFlowsheet.Name;
            }

            return ModelFactory.CreateModel(parent, newName, this, ModelImplementationType.Flowsheet, false);
        }

        private void Initialize()
        {
            // The copy-paste helper is bound to this flowsheet and used by Paste.
            this.flowSheetCopyPaste = new FlowSheetCopyPaste(this);
            // Subscription paired with the removal in PreDelete; the handler fills
            // externalEquationSetTypeErrors.
            ExternalDllLifetimeManager.ExternalEqnSetTypeErrored += OnExternalEqnSetTypeErrored;
        }

        /// <summary>
        /// This member gets the graphical object of flowsheet which holds the preferences for various visuals in canvas.
        /// </summary>
        private ICanvasGraphicalObject ParentCanvas
        {
            get
            {
                // Reading this property creates the canvas when it is missing, so it changes the
                // graphical dictionary.
                if (!GraphicalObjectsDictionary.ContainsKey("ParentCanvas"))
                {
                    AddGraphicalObject("ParentCanvas");
                }
                return GraphicalObjectsDictionary["ParentCanvas"];
            }
        }

        /// <summary>
        /// This member returns the boolean value to check if parent canvas of flowsheet exists;
        /// incase of missing graphics, parentcanvas will be created perhaps with empty string values and system treats as missing parentcanvas.
        /// </summary>
        private bool HasParentCanvas
        {
            // Checks without creating, which lets GetPreferenceValue read preferences without
            // adding a canvas.
            get { return GraphicalObjectsDictionary.ContainsKey("ParentCanvas"); }
        }

        /// <summary>
        /// This property gets the ZaldeLin.DynamicSim.Interface.UniversalModel.Flowsheet.AvoidObstacles
        /// </summary>
        public bool AvoidObstacles
        {
            // Reads default to true when the canvas or key is missing; setting writes the canvas
            // string and raises the revision.
            get { return GetPreferenceValue("AvoidObstacles"); }
            set { SetPreferenceValue("AvoidObstacles", value); }
        }

        /// <summary>
        /// This member is used to Set the Preference Value, which inturn will set true or false to the strings of Parent Canvas
        /// of current Flowsheet.
        /// Another member is used to get the value, which is an accessor of every preference.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        private void SetPreferenceValue(string key, bool value)
        {
            // Stores "true" or "false" in lower case; Boolean.TryParse ignores case, so the value
            // reads back correctly.
            ParentCanvas.StringsDictionary[key] = value.ToString(CultureInfo.InvariantCulture).ToLowerInvariant();
            // The flowsheet revision is raised so the preference change is seen as a change.
            Revision++;
        }

        /// <summary>
        /// This property gets the ZaldeLin.DynamicSim.Interface.UniversalModel.Flowsheet.ShowConnectorLabel
        /// </summary>
        public bool ShowConnectorLabel
        {
            // Same storage and default rules as AvoidObstacles.
            get { return GetPreferenceValue("ShowConnectorLabel"); }
            set { SetPreferenceValue("ShowConnectorLabel", value); }
        }

        /// <summary>
        /// This property gets the ZaldeLin.DynamicSim.Interface.UniversalModel.Flowsheet.ShowModelLabels
        /// </summary>
        public bool ShowModelLabel
        {
            // Same storage and default rules as AvoidObstacles.
            get { return GetPreferenceValue("ShowModelLabel"); }
            set { SetPreferenceValue("ShowModelLabel", value); }
        }

        /// <summary>
        /// This property gets the ZaldeLin.DynamicSim.Interface.UniversalModel.Flowsheet.IsLabelPositionLocked
        /// </summary>
        public bool IsLabelPositionLocked
        {
            // Same storage and default rules as AvoidObstacles.
            get { return GetPreferenceValue("IsLabelPositionLocked"); }
            set { SetPreferenceValue("IsLabelPositionLocked", value); }
        }

        /// <summary>
        /// This member is used to count the preference value from the ParentCanvas;
        /// in case of missing graphics, default value is always true.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private bool GetPreferenceValue(string key)
        {
            string value;
            bool isApplicable;
            // A missing canvas, a missing key or an unparsable value such as "yes" all give true.
            if (HasParentCanvas && ParentCanvas.StringsDictionary.TryGetValue(key, out value) && Boolean.TryParse(value, out isApplicable))
            {
                return isApplicable;
            }
            return true;
        }

        /// <summary>
        /// This member accepts a visitor and calls its Visit() method.
        /// </summary>
        /// <param name="visitor">The visitor object.</param>
        public override void Accept(SimCentral.Server.Shared.ISimObjectBaseVisitor visitor)
        {
            // Runs the base visit first, then the flowsheet-specific visit with the visitor cast
            // by as.
            base.Accept(visitor);
            VisitFlowsheet(visitor as SimCentral.Server.SimulationBuilding.Engineering.Visitors.ISimObjectVisitor);
        }

        /// <summary>
        /// This member accepts a visitor object and makes the Visit() member on the visitor to call this instance in order to do the visiting operation.
        /// </summary>
        /// <param name="visitor">An object which will loop through all the objects of the Flowsheet to do the specific operation.</param>
        public void VisitFlowsheet(Visitors.ISimObjectVisitor visitor)
        {
            // Lets the visitor handle this flowsheet as a whole.
            visitor.VisitFlowsheet(this);
        }

        public PortInstance AddPort(string name, PrimaryKey type)
        {
            // Port creation is delegated to the kernel.
            return Kernel.AddPort(name, type);
        }

        /// <summary>
        /// This member returns a Dictionary of <paramref name="string"/> as key and <paramref name="double"/> as value by
        /// looping through all the child <param name="ModelInstances"/> to find out the variables mentioned in its preferences modelcategory
        /// </summary>
        /// <returns></returns>
        public SolverParameters GetSolverParameters(bool isOptimization = false, bool isDynamics=false)
        {
            // Stays null when none of the settings models exist; SolverParameters is then
            // constructed with null.
            Dictionary<string, double> settings = null;

            void AddSolverSettings(string modelName)
            {
                // Settings models are found by name, case-insensitively.
                var model = ModelInstanceDictionary.FirstOrDefault(c =>
                    c.Name.Equals(modelName, StringComparison.OrdinalIgnoreCase));
                if (model != null)
                {
                    settings = AddSolverSettingsFromModel(settings, model);
                }
            }

            // Merge order is solversettings1, then dynamicsettings1 for dynamics,
            // optimizationsettings1 for optimization, then diagnosticsettings1; later models
            // overwrite same-named values, so a "Tol" in both solver and diagnostic settings ends
            // with the diagnostic value.
            AddSolverSettings("solversettings1");
            if(isDynamics)
                AddSolverSettings("dynamicsettings1");
            if(isOptimization)
                AddSolverSettings("optimizationsettings1");
            AddSolverSettings("diagnosticsettings1");
            return new SolverParameters(settings);
        }

        [CanBeNull]
        private static Dictionary<string, double> AddSolverSettingsFromModel(Dictionary<string, double> output, [NotNull] ModelBase solverSettingsModel)
        {
            if (output == null)
            {
                // The dictionary is created on first use, which keeps it null when no settings
                // model was found.
                output = new Dictionary<string, double>();
            }

            // Only numeric parameters are copied.
            foreach (var parameter in solverSettingsModel.ParameterDictionary.Where(a => a.ParameterDataType == ParameterDataType.Numeric))
            {
                // The instance value is unboxed to double; it must hold a boxed double or the cast
                // throws.
                output[parameter.Name] = (double)parameter.InstanceValue;
            }

            return output;
        }

        /// <summary>
        /// Copy selected item.
        /// </summary>
        /// <param name="simObjectKeys">
        /// List of item keys to copy.
        /// Strings identifying a block/control reference or a portconnector.  Valid values are:
        /// Top level block
        /// ZaldeLin.DynamicSim.Model.Block.BlockName
        /// Top level portconnections
        /// ZaldeLin.DynamicSim.Model.PortConnector.PortConnectionName
        /// Lower level block references
        /// ZaldeLin.DynamicSim.Model.Block.BlockName.ZaldeLin.DynamicSim.Model.Block.BlockName
        /// ZaldeLin.DynamicSim.Model.Block.BlockName.ZaldeLin.DynamicSim.Model.Flowsheet.FlowsheetName
        /// ZaldeLin.DynamicSim.Model.Block.BlockName.ZaldeLin.DynamicSim.Model.Table.TableName
        /// ZaldeLin.DynamicSim.Model.Block.Blockname.ZaldeLin.DynamicSim.Model.Trend.TrendName.TrendReference.WorkbookPage.TrendReferenceName
        /// Lowel level PortConnections
        /// ZaldeLin.DynamicSim.Model.PortConnector.PortConnectionName.ZaldeLin.DynamicSim.Model.PortConnector.PortConnectionName
        /// ZaldeLin.DynamicSim.Model.PortConnector.PortConnectionName.ZaldeLin.DynamicSim.Model.Flowsheet.FlowsheetName
        /// ZaldeLin.DynamicSim.Model.PortConnector.PortConnectionName.ZaldeLin.DynamicSim.Model.Table.TableName
        /// ZaldeLin.DynamicSim.Model.PortConnector.PortConnectionName.ZaldeLin.DynamicSim.Model.Trend.TrendName.TrendReference.WorkbookPage.TrendReferenceName
        /// </param>
        /// <returns>
        /// An xml string holding the information for the copied item.
        /// </returns>
        public string Copy(IEnumerable<string> simObjectKeys)
        {
            // Delegates to the CopySelectedItems extension, which returns the copied items as an
            // XML string.
            return this.CopySelectedItems(simObjectKeys);
        }

        public ISimulation GetSimulation()
        {
            // Null when the top object is not an ISimulation.
            return TopObject as ISimulation;
        }

        private ISimulationManager SimManager
        {
            get
            {
                // Goes through GetSimulation, so it needs a simulation at the top.
                return GetSimulation().SimManager;
            }
        }

        /// <summary>
        /// Creates ISimObject's from the specified data and adds them to the specified parent.  This method can be called multiple times with the same xdoc to create multiple copies.
        /// </summary>
        /// <param name="sessionId">the sessionId to handle multi-client concurrency</param>
        /// <param name="pasteSource">The XML used to create the new block.</param>
        /// <param name="position">The target graphical properties.</param>
        /// <param name="isPartialPaste">if set to <c>true</c> [is partial paste].</param>
        /// <returns>the SimObjects created on Paste</returns>
        public IReadOnlyList<ISimObject> Paste(int sessionId, string pasteSource, GraphicalProperties position, bool isPartialPaste = false)
        {
            // Uses the copy-paste helper created in Initialize.
            return this.PasteCopiedItems(sessionId, pasteSource, position, flowSheetCopyPaste, isPartialPaste);
        }

        /// <summary>
        /// Gets the equation parser error message.
        /// </summary>
        /// <param name="missing">The missing.</param>
        /// <param name="solnEquation">The soln equation.</param>
        public override string GetEquationParserErrorMessage(HashSet<string> missing, SimCentral.Server.Solver.Interfaces.ISolnEquation solnEquation)
        {
            // Flowsheet equations may not use der(); any der() name gives this fixed message
            // instead of the base message.
            if (solnEquation.DerNamesInEquation != null && solnEquation.DerNamesInEquation.Count > 0)
            {
                return "der() operator is not permitted for flowsheet equations.\r\n";
            }

            return base.GetEquationParserErrorMessage(missing, solnEquation);
        }

        /// <summary>
        /// Adds the model instance using the default session.
        /// </summary>
        /// <param name="modelType">The model type.</param>
        /// <param name="graphicalProperties"></param>
        /// <param name="instanceName"></param>
        /// <param name="isSimulationImport"></param>
        public IModelInstance AddModelInstance(string modelType, GraphicalProperties graphicalProperties, string instanceName, bool isSimulationImport = false)
        {
            // Forwards with session id -4 and false for the import flag.
            return AddModelInstance(modelType, graphicalProperties, -4, instanceName, false);
        }

        /// <summary>
        /// Adds the model instance.
        /// </summary>
        /// <param name="modelType">The model type.</param>
        /// <param name="graphicalProperties"></param>
        /// <param name="sessionId">the sessionId to handle multiclient concurrency</param>
        /// <param name="instanceName"></param>
        /// <param name="isSimulationImport"></param>
        /// <returns>Model base.</returns>
        public IModelInstance AddModelInstance(string modelType, GraphicalProperties graphicalProperties, int sessionId, string instanceName, bool isSimulationImport = false)
        {
            ModelInstance model = null;
            ISimulation sim = GetSimulation();
            // Without a simulation nothing is added and null is returned.
            if (sim != null)
            {
                model = AddModelInstanceInternal(modelType, graphicalProperties, instanceName, sessionId);

                // Scenarios, optimization sets and case studies are parsed again and external data
                // is checked, so they can refer to the new model.
                sim.ParseScenarios(true);
                sim.OptimizationSetManager.ParseOptimizationSets();
                sim.CaseStudyManager.ParseCaseStudies();
                sim.ExternalDataManager.CheckVariablesParameters();
                bool activeSufficiencyMode = sim.SolveSufficiencyMode == SolveSufficiencyEnabled.On;
                
                // Flattening and analysis are requested before the full analyze-and-solve, then an
                // incremental analyze-and-solve is run for the new model.
                sim.SolnSimulation.NeedsFlattening = true;
                sim.SolnSimulation.NeedsAnalyzing = true;
                sim.AnalyzeAndSolveSimulation(null);
                sim.AnalyzeAndSolve(new WorkInProgress(), activeSufficiencyMode, model);
                // Dynamic points for the new model are added after solving.
                sim.SimulationDynamic.AddPointsFromModel(model);
            }

            return model;
        }

        /// <summary>
        /// Adds the model instance.
        /// </summary>
        /// <param name="modelType">Type of the model.</param>
        /// <param name="graphicalProperties"></param>
        /// <param name="instanceName">The unique name to give to the model. Pass null to use an automatically generated unique name</param>
        /// <param name="modelInstance"></param>
        /// <param name="simulation"></param>
        /// <param name="sessionId">the sessionId to handle multiclient concurrency</param>
        /// <returns>the AnalyzeAndSolve task</returns>
        [MustUseReturnValue]
        public Task<AnalyzeAndSolveResult> AddModelInstanceAsync(string modelType, GraphicalProperties graphicalProperties, string instanceName,
            out IModelInstance modelInstance, ISimulationInternal simulation, int sessionId)
        {
            // Stays as an already completed task when there is no simulation, and then
            // modelInstance is null.
            Task<AnalyzeAndSolveResult> result = AnalyzeAndSolveResult.CompletedTask;
            ISimulation sim = GetSimulation();
            modelInstance = sim != null ? AddModelInstanceInternalAndSolve(modelType, graphicalProperties, instanceName, sim, out result, sessionId) : null;
            return result;
        }

        private FlattenedModel MakeIncrementalFlattenedModel(SimCentral.Server.Solver.Interfaces.IAnalyzable parentFlattenedModel)
        {
            // The incremental model shares the parent's logger and uses the owner as the
            // simulation.
            var incrementalFlattenedModel = new FlattenedModel(parentFlattenedModel.Logger,
                (ISimulation) Owner, true)
            {
                StartingEquationNumberIncremental = ((global::SimCentral.Server.Solver.Interfaces.IModelNameTable)parentFlattenedModel).GetEquationCount(),
                StartingVariableNumberIncremental = parentFlattenedModel.VariableCount
            };

            // Logs the starting numbers for diagnosis.
            LogUtilities.WriteLine(StringUtilities.FormatWith("Creating IncrementalFlattenedModel with StartingEqn = {0}. StartingVar = {1}",
                    incrementalFlattenedModel.StartingEquationNumberIncremental,
                    incrementalFlattenedModel.StartingVariableNumberIncremental));
            return incrementalFlattenedModel;
        }

        private ModelInstance AddModelInstanceInternalAndSolve(string modelType, GraphicalProperties graphicalProperties, string instanceName,
            ISimulation s, out Task<AnalyzeAndSolveResult> result, int sessionId)
        {
            // Only the Algorithm2 incremental option, with an existing analyzable model, attaches
            // an incremental flattened model, and it does so before the new model is added.
            if (s.GetIncrementalSolveOption() == IncrementalSolveOption.Algorithm2)
            {
                var parentAnalyzableFlattenedModel = s.SolnSimulation.Analyzable;
                if (parentAnalyzableFlattenedModel != null)
                {
                    parentAnalyzableFlattenedModel.IncrementalFlattenedModel = MakeIncrementalFlattenedModel(parentAnalyzableFlattenedModel);
                }
            }

            // The model is added synchronously; only analysis, solving and saving run on the
            // tracked task.
            var modelInstance = AddModelInstanceInternal(modelType, graphicalProperties, instanceName, sessionId);

            result = StartNew(() => AnalyzeAndSolveAndSave(s, modelInstance));
            return modelInstance;
        }

        private static AnalyzeAndSolveResult AnalyzeAndSolveAndSave(ISimulation s, ModelInstance i)
        {
            // Times the whole method for the log line below.
            var swTotalTime = System.Diagnostics.Stopwatch.StartNew();

            // Parses scenarios, optimization sets, external data and case studies before the
            // incremental analyze-and-solve that includes the new model.
            s.ParseScenarios(true);
            s.OptimizationSetManager.ParseOptimizationSets();
            s.ExternalDataManager.CheckVariablesParameters();
            s.CaseStudyManager.ParseCaseStudies();

            bool activeSufficiencyMode = s.SolveSufficiencyMode == SolveSufficiencyEnabled.On;

            // The boolean result of the incremental analyze-and-solve becomes Success or Failed.
            var analyzeAndSolveSims =
                s.AnalyzeAndSolve(new WorkInProgress(), activeSufficiencyMode, i)
                    ? AnalyzeAndSolveStatus.Success
                    : AnalyzeAndSolveStatus.Failed;
            s.SimulationDynamic.AddPointsFromModel(i);

            // The save task is started and handed back unawaited inside the result.
            Task<Saved> savePropsTask = s.Save(false);

            swTotalTime.Stop();
            LogUtilities.WriteLine(StringUtilities.FormatWith("Total Time in AnalyzeAndSolveResult: {0} ms", swTotalTime.ElapsedMilliseconds));

            return new AnalyzeAndSolveResult
            {
                AnalyzeAndSolveStatus = analyzeAndSolveSims,
                SavedTask = savePropsTask
            };
        }

        /// <summary>
        /// Inserts a model of the specified model type into this flowsheet with the specific graphical properties.
        /// </summary>
        /// <param name="modelType">The type of model to create.</param>
        /// <param name="graphicalProperties"></param>
        /// <param name="sessionId">the sessionId to handle multiclient concurrency</param>
        /// <param name="instanceName"></param>
        /// <returns>A ModelBase object.</returns>
        private ModelInstance AddModelInstanceInternal(string modelType, GraphicalProperties graphicalProperties, string instanceName, int sessionId)
        {
            // The compiling activity scope wraps the whole addition and is disposed even when the
            // addition throws.
            using (new CompilingActivity(this.GetSimulation()))
            {
                return AddModelInstanceInternalActual(modelType, graphicalProperties, instanceName, sessionId);
            }
        }

        private ModelInstance AddModelInstanceInternalActual(string modelType, GraphicalProperties graphicalProperties, string instanceName, int sessionId)
        {
            // Benchmark block that times the addition for diagnostics.
            using (LogUtilities.DiagBenchmarkReport.Measure.Block("Flowsheet(Add Model Instance)", nameof(AddModelInstanceInternalActual)))
            {
                // We need to find the model template from which to create.
                var modelTemplate = FindModelType(modelType);

                // Creates the instance from the resolved template under the requested name.
                var model = Kernel.CreateModel(modelTemplate, instanceName);

                // The model is added as a child before the license check and before its canvas and
                // equations are set up.
                AddChild(model);

                if (model.CheckLicense(sessionId, GetSimulation()?.SimManager))
                {
                    model.TryFindModelTemplate(out var modelType1);
                }

                // Marks the top object as needing solving and analysis work.
                SetNeedsSolveAnalyzeForTopObject(true, true, true);

                // Writes the caller's position, sizes and flags onto the new model's parent
                // canvas.
                SetupParentCanvasforModelInstance(graphicalProperties, model);
                
                // Collects the model and its submodels that carry a fluid parameter instance.
                var childrenList = GetModelsWithFluidParameterInstance(model);

                using (LogUtilities.DiagBenchmarkReport.Measure.Block("Flowsheet(ExpandEquations)", nameof(AddModelInstanceInternalActual)))
                {
                    // The model itself is expanded here only when it is not in the fluid list and
                    // has a multiple port, so it is never expanded twice.
                    if (!childrenList.Contains(model) && IsAnyPortInstanceMultiple(model))
                    {
                        ModelCompileMethods.ExpandEquationForArrayElements(model, true, null);
                        ModelCompileMethods.CheckConnectionsInModel(model);
                        ModelCompileMethods.CreateDerivativeVariables(model);
                    }

                    // Models in the fluid list are expanded there, and also get their external DLL
                    // interface updated.
                    AddModelInstanceInternalChildrenActual(childrenList);
                }
                // Variable connections are set up after expansion so they include the expanded
                // elements.
                ConnectionPopulator.SetUpVariableConnections(model, false);

                // Port-to-port connections inside the model come after variable connections.
                model.MakePort2PortConnections();

                model.UpdateChildrenModelTypeMissing();

                return model;
            }
        }

        private static void AddModelInstanceInternalChildrenActual(List<ModelBase> models)
        {
            foreach (ModelBase model in models)
            {
                // Fixed order for each model: expand arrays, update the external DLL interface,
                // check connections, then create derivative variables.
                ModelCompileMethods.ExpandEquationForArrayElements(model, true, null);
                ModelCompileMethods.UpdateExternalDllInterface(model);
                ModelCompileMethods.CheckConnectionsInModel(model);
                ModelCompileMethods.CreateDerivativeVariables(model);
            }
        }

        private static List<ModelBase> GetModelsWithFluidParameterInstance(ModelInstance instance)
        {
            // The result includes the instance itself when it has a fluid parameter instance.
            return SimulationAddOperations.SelfAndChildModels(instance)
                .Where(m => SimulationAddOperations.HasFluidParameterInstance(m)).ToList();
        }

        private static bool IsAnyPortInstanceMultiple(ModelInstance instance)
        {
            // Each port is cast to PortInstance; any other port object throws.
            return instance.PortInstanceDictionary.Any(e => ((PortInstance) e).IsMultiple);
        }

        /// <summary>
        /// Adds a model of the specified type to this flowsheet with the specific graphical properties.
        /// </summary>
        /// <param name="modelType">Name of type of model to create.</param>
        /// <param name="graphicalProperties"></param>
        /// <returns>
        /// A ModelBase object.
        /// </returns>
        public IModelInstance AddModelInstance(string modelType, GraphicalProperties graphicalProperties)
        {
            // Forwards with session id -4.
            return AddModelInstance(modelType, graphicalProperties, -4);
        }

        /// <summary>
        /// Adds a model of the specified type to this flowsheet with the specific graphical properties.
        /// </summary>
        /// <param name="modelType">Name of type of model to create.</param>
        /// <param name="graphicalProperties"></param>
        /// <param name="sessionId">the session id so that to handle multi client concurrency</param>
        /// <returns>
        /// A ModelBase object.
        /// </returns>
        public IModelInstance AddModelInstance(string modelType, GraphicalProperties graphicalProperties, int sessionId)
        {
            // Forwards with an empty instance name.
            return AddModelInstance(modelType, graphicalProperties, sessionId, string.Empty);
        }

        /// <summary>
        /// Adds a variable reference of the specified type to this flowsheet with the specific graphical properties.
        /// </summary>
        /// <param name="varRefName">a unique name (in this flowsheet) of the kind of variable reference to create</param>
        /// <param name="position"></param>
        /// <param name="referencedObjName">the variable or the parameter which is referenced - may be null</param>
        /// <returns>The reference object to be added to the flowsheet</returns>
        public IVariableReference AddVariableReference(string varRefName, GraphicalProperties position, string referencedObjName = null)
        {
            // Position is required; a null value throws before the reference is created.
            position.ThrowIfNullArgument(nameof(position));
            Graphical.VariableReference variableReference = AddVariableReference(varRefName);
            // The reference is placed with the caller's graphical properties.
            GraphicalObject.SetGraphicalObjectData(position, variableReference, 0, 0);
            // Copies the name, units, referenced variable, id and description setting from the
            // position onto the reference's strings.
            variableReference.SetSValue("Name", position.Name);
            variableReference.SetSValue("VarRefDisplayUnit", position.VarRefDisplayUnit);
            variableReference.SetSValue("VarRefUnit", position.VarRefUnit);
            variableReference.SetSValue("VariableRefName", position.VariableRefName);
            variableReference.SetSValue("UniqueId", position.UniqueId);
            // The reference starts marked as not pointing at an existing variable.
            variableReference.SetSValue("VariableExists", "False");
            variableReference.SetSValue("ShowDescription", position.ShowDescription);
            // Turns on display-unit values only outside a library namespace, when not already on,
            // when the requested unit is non-blank and differs from a non-null current unit; the
            // check runs before the assignment at the end, so it compares against the previous
            // unit.
            if (!variableReference.IsTopObjectLibraryNameSpace && !variableReference.UsingDisplayUnitValue &&
                !string.IsNullOrWhiteSpace(position.VarRefDisplayUnit) &&
                position.VarRefDisplayUnit != variableReference.VarRefDisplayUnit && variableReference.VarRefDisplayUnit != null)
            {
                variableReference.UsingDisplayUnitValue = true;
            }
            // Any non-empty override text is stored as "Yes".
            if (!string.IsNullOrEmpty(position.IsUserOverrides))
                variableReference.SetSValue("IsUserOverrides", "Yes");
            variableReference.UpdateShowHideAttributes(position);
            // The display unit is assigned last, after the comparison above.
            variableReference.VarRefDisplayUnit = position.VarRefDisplayUnit;
            return variableReference;
        }

        /// <summary>
        /// Creates and add TrendReference to project
        /// </summary>
        /// <param name="trendName">The name of the trend to link with</param>
        /// <param name="position"></param>
        /// <returns>The reference</returns>
        public IPlotReference AddTrendReference(string trendName, GraphicalProperties position)
        {
            Trend trend;
            string trendReferenceName;

            // With a trend name the reference joins that trend under a unique name on the "Trend"
            // prefix; without one a new trend is created and the reference takes the trend's name.
            if (trendName != null)
            {
                trend = (Trend)FindTrend(trendName);
                trendReferenceName = trend.UniqueName("Trend");
            }
            else
            {
                trend = AddTrend(null);
                trendReferenceName = trend.Name;
            }
            var trendReference = new TrendReference(trend, trendReferenceName);
            // Creates the reference's parent canvas when missing before placing it.
            ICanvasGraphicalObject canvas = trendReference.GetGraphicalObject("ParentCanvas") ??
                                     trendReference.AddGraphicalObject("ParentCanvas");
            GraphicalObject.SetGraphicalObjectData(position, canvas, 32.0, 36.0);
            // Adds the reference to its trend and raises both revisions so both show as changed.
            trend.TrendReferenceList.Add(trendReference);
            trend.Revision++;
            trendReference.Revision++;

            return trendReference;
        }

        /// <summary>
        /// Creates and add a reference to the model with reference to the graphicalObject
        /// </summary>
        /// <param name="modelName">The name of the references model</param>
        /// <param name="graphicalObjectName">The name of the graphical to reference</param>
        /// <param name="position"></param>
        /// <returns>the name of the reference</returns>
        public string AddModelReference(string modelName, string graphicalObjectName, GraphicalProperties position)
        {
            // Both names must be non-empty; the model must exist or the assertion fails.
            modelName.ThrowIfStringNullOrEmptyArgument(nameof(modelName));
            graphicalObjectName.ThrowIfStringNullOrEmptyArgument(nameof(graphicalObjectName));
            IModelInstance instance = FindModel(modelName);
            AssertUtilities.IsNotNull(instance);
            IModelBase referencedModel = (IModelBase)instance;
            ICanvasGraphicalObject copiedGraphicalObject;
            // The named graphical object must exist on the model; otherwise KeyNotFoundException
            // is thrown with the parameter name as its message.
            if (!referencedModel.GraphicalObjectsDictionary.TryGetValue(graphicalObjectName, out copiedGraphicalObject))
            {
                throw new KeyNotFoundException(nameof(graphicalObjectName));
            }

            // The copy gets a unique name within the referenced model, built on the "Graphic"
            // prefix.
            string referenceName = referencedModel.UniqueName("Graphic");


            // The copy is owned by the referenced model, placed at the position, and stored in
            // that model's graphical dictionary.
            var reference = (ICanvasGraphicalObject)copiedGraphicalObject.CopyItem(referencedModel, referenceName);
            GraphicalObject.SetGraphicalObjectData(position, reference, 0, 0);
            referencedModel.GraphicalObjectsDictionary.Add(referenceName, reference);
            // Both the model and the new graphic are marked changed.
            referencedModel.Revision++;
            reference.Revision++;

            return reference.Name;
        }

        /// <summary>
        /// Adds a new <see cref="ProfileReference"/>
        /// </summary>
        /// <param name="profileName">The profile the reference links to. Can be null to create a new profile</param>
        /// <param name="graphicalProperties"></param>
        public void AddProfileReference(string profileName, GraphicalProperties graphicalProperties)
        {
            Profile profile;
            string profileReferenceName;

            // With a profile name the reference joins that profile under a unique name on the
            // "Profile" prefix.
            if (profileName != null)
            {
                profile = (Profile)this.FindProfile(profileName);
                // An unknown profile is only logged, and nothing is created.
                if (profile == null)
                {
                    LogUtilities.WriteLine("Profile with name " + profileName + " does not exist in flowsheet.");
                    return;
                }
                profileReferenceName = profile.UniqueName("Profile");
            }
            else
            {
                // Without a name a new profile with one item is created and the reference takes
                // the profile's name.
                profile = this.AddProfile(null);
                profile.AddProfileItem();
                profileReferenceName = profile.Name;
            }
            var profileReference = new ProfileReference(profile, profileReferenceName);
            // Creates the reference's canvas when missing before placing it.
            ICanvasGraphicalObject canvas = profileReference.GetGraphicalObject("ParentCanvas") ??
                                     profileReference.AddGraphicalObject("ParentCanvas");
            GraphicalObject.SetGraphicalObjectData(graphicalProperties, canvas, 32.0, 32.0);
            // Adds the reference to the profile and raises both revisions.
            profile.ProfileReferenceList.Add(profileReference);
            profile.Revision++;
            profileReference.Revision++;
        }

        /// <summary>
        /// Adds a new Trend to project
        /// </summary>
        /// <returns>new <see cref="IPlot"/></returns>
        public IPlot AddTrend()
        {
            // Creates a trend with a generated name.
            Trend trend = AddTrend(null);
            trend.Revision++;
            trend.Revision++;

            return trend;
        }

        /// <summary>
        /// This member finds the model type from the nested library structure.
        /// </summary>
        /// <param name = "templatePath">library namespace</param>
        public LmModelBase FindModelType(string templatePath)
        {
            // A null path gives null.
            if (templatePath == null)
                return null;

            // Splits on both ':' and '.', so the segments come from both separators.
            var fullName = templatePath.Split(':', '.');

            LibraryManagement.Engineering.Library library;
            string templateName;

            // A "Sim" first segment uses the simulation's first library and the fourth segment;
            // for "Sim:A.B.Valve" the segments are Sim, A, B, Valve and the template is Valve.
            if (fullName[0] == "Sim")
            {
                library = GetSimulation().Libraries.First();
                templateName = fullName[3];
            }
            else
            {
                // Otherwise the second segment names the library and the third the template; for
                // "X:Lib.Valve" this gives library Lib and template Valve. A path with too few
                // segments throws IndexOutOfRangeException.
                library = LibManager.FetchLibrary(fullName[1]);
                templateName = fullName[2];
            }
            
            if (library != null)
            {
                ISimObject template;

                // A missing template or one whose type name is not "PortType" is returned as
                // ModelType, which gives null for anything that is not a ModelType.
                if (!library.TryGetChildByName(templateName, out template) || template.GetType().Name != "PortType")
                    return template as ModelType;
                
                // Port types are returned through their own type.
                return template as PortType;
            }

            return null;
        }

        /// <summary>
        /// Deletes the objects.
        /// </summary>
        /// <param name="objectIds">Ids of the objects</param>
        public void DeleteObjects(IList<long> objectIds)
        {
            // Set when at least one object was removed, which decides the single revision raise at
            // the end.
            bool isSimObjectRemoved = false;
            // Only flowsheet equation deletions are counted, and only they trigger a solution
            // update.
            int simCountForSolve = 0;
            foreach (long dynObjectId in objectIds)
            {
                // Unknown ids give null and are skipped.
                ISimObject simObject = TryGetValueFromHandle(dynObjectId);
                if (simObject != null)
                {
                    // The order of the type tests decides which removal runs for an object that
                    // matches several types; plots are tested first.
                    var plot = simObject as IPlot;
                    if (plot != null)
                    {
                        RemovePlot(plot);
                    }
                    else if (simObject is ITable)
                    {
                        DeleteTable((ITable)simObject);
                    }
                    else if (simObject is IHeatCurve)
                    {
                        DeleteHeatCurve((IHeatCurve)simObject);
                    }
                    else if (simObject is IPhaseEnvelope)
                    {
                        DeletePhaseEnvelope((IPhaseEnvelope)simObject);
                    }
                    else if (simObject is IBVLEDiagram)
                    {
                        DeleteBVLE((IBVLEDiagram)simObject);
                    }
                    else if (simObject is ITernaryPhaseDiagram)
                    {
                        DeleteTernaryPhase((ITernaryPhaseDiagram)simObject);
                    }
                    else if (simObject is IGraphicalFlowsheet)
                    {
                        DeleteFlowsheet((IGraphicalFlowsheet)simObject);
                    }
                    else if (simObject is FlowsheetEquation)
                    {
                        RemoveChild((FlowsheetEquation)simObject);
                        // Only deleting a flowsheet equation requires a solve
                        simCountForSolve++;
                    }
                    else if (simObject is IVariableInstance)
                    {
                        RemoveChild((IVariableInstance)simObject);
                    }
                    else if(simObject is IParameterInstance)
                    {
                        RemoveChild((IParameterInstance)simObject);
                    }
                    else
                    {
                        // Any other object is removed from its owner by name.
                        simObject.Owner.RemoveReference(simObject.Name);
                    }
                    isSimObjectRemoved = true;
                }
            }
            // Runs the update once, after all deletions, not once per equation.
            if (simCountForSolve > 0) GetSimulation().UpdateSimulationSolutionForDeleteAndRenamedObjects();
            // Raises the flowsheet revision once when anything was removed.
            UpdateFlowsheetRevision(isSimObjectRemoved);
        }


        /// <summary>
        /// Tries to get value of simobject
        /// </summary>
        /// <param name="objectId">The unique object id.</param>
        /// <returns>Sim object</returns>
        private ISimObject TryGetValueFromHandle(long objectId)
        {
            ISimObject simObject;
            // Returns the out value, which callers here treat as null when the handle is unknown.
            this.PrimaryKeyDictionary.TryGetValueFromHandle(objectId, out simObject);
            return simObject;
        }

        /// <summary>
        /// This member will get the first and/or the target portconnectors of all the connectors.
        /// </summary>
        /// <param name="models"></param>
        /// <param name="gNames"></param>
        /// <returns></returns>
        public List<(IPortConnector fromPort, IPortConnector toPort)> GetFifoConnectorsToBeDeleted(List<ISimObject> models, List<string> gNames = null)
        {
            // Each result pair holds the incoming connector first and the outgoing connector
            // second.
            var portConnectors = new List<(IPortConnector fromConection, IPortConnector toConnection)>();
            foreach (ISimObject simObject in models)
            {
                // Accepts model instances and graphical objects owned by a model instance.
                if (simObject is ModelInstance || simObject.Owner is ModelInstance)
                {
                    string modelGraphicalObjectName;
                    var modelInstance = GetModelInstanceAndGraphicalObjectName(simObject, out modelGraphicalObjectName);

                    // Models with any port element are skipped.
                    if (modelInstance.PortInstanceDictionary.OfType<PortInstance>().FirstOrDefault(p => p.IsPortElement) != null)
                        continue;

                    // Only ports with a stored connector name are considered.
                    var connectors = modelInstance.PortInstanceDictionary.OfType<PortInstance>().Where(p => !string.IsNullOrEmpty(p.ConnectorName)).ToList();
                    // Classifies the model's connectors as inbound or outbound by their end paths.
                    var connectorStream = GetInAndOutStreamConnectors(connectors, modelInstance.Name);

                    // A pair is kept only for exactly two connected ports, a valid inbound from
                    // end and outbound to end, and when both connectors' canvas references name
                    // the model's graphical object.
                    if (connectors.Count.Equals(2) && IsValidInputConnector(connectorStream.inStream) && IsValidOutputConnector(connectorStream.outStream)
                        && ModelHelpers.IsGraphicalObjectReferenceMatching(connectorStream.inStream, "ToReference", modelGraphicalObjectName)
                        && ModelHelpers.IsGraphicalObjectReferenceMatching(connectorStream.outStream, "FromReference", modelGraphicalObjectName))
                    {
                        portConnectors.Add(connectorStream);
                    }
                }
            }

            return portConnectors;
        }

        private static ModelInstance GetModelInstanceAndGraphicalObjectName(ISimObject simObject, out string graphicalObjectName)
        {
            graphicalObjectName = string.Empty;
            ModelInstance modelInstance;
            // For a model instance, the name comes from its first graphical object not called
            // "Icons", or stays empty.
            if (simObject is ModelInstance modelInstance1)
            {
                modelInstance = modelInstance1;
                ICanvasGraphicalObject canvasGraphicalObject = modelInstance.GraphicalObjects?.FirstOrDefault(a => a.Name != "Icons");
                if (canvasGraphicalObject != null)
                    graphicalObjectName = canvasGraphicalObject.Name;
            }
            else
            {
                // For a graphical object, its owner is the model and its own name is used.
                modelInstance = (ModelInstance)simObject.Owner;
                graphicalObjectName = ((ICanvasGraphicalObject)simObject).Name;
            }

            return modelInstance;
        }

        /// <summary>
        /// This member deletes the ModelInstance(s) specified by list of models.
        /// <param name="models">An enumeration of SimObjectData containing Name of the ModelInstance(s) and its ReferenceType</param> to be deleted
        /// </summary>
        public void DeleteModelInstance(IEnumerable<SimObjectData> models)
        {
            using (LogUtilities.DiagBenchmarkReport.Measure.Block("Flowsheet(DeleteModelInstance(s))", nameof(DeleteModelInstance)))
            {
                // Without a simulation nothing is deleted.
                ISimulation sim = GetSimulation();
                if (sim == null)
                {
                    return;
                }

                // Resolves the requested items, turning some into graphical objects and marking
                // whole models for deletion.
                List<ISimObject> simObjectInstances = GetSimObjectInstances(models);
                bool isSimObjectRemoved = simObjectInstances.Count > 0;
                // Non-model objects are removed first; model instances are removed next, together
                // with their connectors.
                RemoveSimObjects(simObjectInstances);
                bool canTriggerSolve;
                RemoveModelInstances(sim, simObjectInstances, out canTriggerSolve);
                // Scenarios, optimization sets, case studies and external data are refreshed after
                // removal so they drop the deleted objects.
                sim.ParseScenarios(true);
                sim.OptimizationSetManager.ParseOptimizationSets();
                sim.CaseStudyManager.ParseCaseStudies();
                sim.ExternalDataManager.CheckVariablesParameters();
                UpdateFlowsheetRevision(isSimObjectRemoved);
                // The solution is updated only when a model, a model reference with connectors or
                // a connector was removed.
                if (canTriggerSolve)
                {
                    sim.UpdateSimulationSolutionForDeleteAndRenamedObjects();
                }

                UpdateChildrenModelTypeMissing();
                // References are cleared last because the earlier steps still use the removed
                // objects.
                ClearReferencesForRemovedObjects(simObjectInstances);
            }
        }

        private void RemoveSimObjects(List<ISimObject> simObjectInstances)
        {
            foreach (ISimObject simObjectInstance in simObjectInstances)
            {
                // Model instances are skipped here because RemoveModelInstances handles them with
                // connector disconnection.
                if (!(simObjectInstance is ModelInstance))
                {
                    ModelUpdateMethods.RemoveSimObject(this, simObjectInstance);
                }
            }
        }

        public List<ISimObject> GetSimObjectInstances(IEnumerable<SimObjectData> models)
        {
            var simObjectList = models.Select(o =>
                {
                    // Each item is looked up by its data, and null results are dropped at the end.
                    ISimObject sim = ModelUpdateMethods.FindSimObject(this, o);
                    var model = sim as ModelBase;
                    if (model != null)
                    {
                        ICanvasGraphicalObject gObj;
                        // When the model has a graphical object with the item's name, that object
                        // is returned in place of the model and the model is not marked.
                        if (model.GraphicalObjectsDictionary.TryGetValue(o.Name, out gObj))
                        {
                            return gObj;
                        }

                        // Otherwise the whole model is marked for deletion; ToList runs the
                        // selector at once, so the marking happens during this call.
                        model.MarkToBeDeleted = true;
                    }

                    return sim;
                })
                .Where(m => m != null).ToList();
            return simObjectList;
        }

        private static void SetupParentCanvasforModelInstance(GraphicalProperties graphicalProperties, ModelInstance instance)
        {
            // Creates the model's parent canvas when it is missing.
            ICanvasGraphicalObject canvas = instance.GetGraphicalObject("ParentCanvas") ??
                                     instance.AddGraphicalObject("ParentCanvas");
            GraphicalObject.SetGraphicalObjectData(graphicalProperties, canvas, 0, 0);
            // Sets the current and initial sizes explicitly after the general placement.
            canvas.SetDValue("Width", graphicalProperties.Width);
            canvas.SetDValue("Height", graphicalProperties.Height);
            canvas.SetDValue("InitialHeight", graphicalProperties.InitialHeight);
            canvas.SetDValue("InitialWidth", graphicalProperties.InitialWidth);
            SetGraphicalStringsForModel(graphicalProperties, canvas);
        }

        /// <summary>
        /// This method sets the graphical strings for models like Obstacle, Layer and FlipY.
        /// </summary>
        /// <param name="graphicalProperties"></param>
        /// <param name="canvas">An ICanvasGraphicalObject for which Strings are set</param>
        private static void SetGraphicalStringsForModel(GraphicalProperties graphicalProperties, ICanvasGraphicalObject canvas)
        {
            // A non-null obstacle value is copied as it is.
            if (graphicalProperties.IsObstacle != null)
            {
                canvas.SetSValue("Obstacle", graphicalProperties.IsObstacle);
            }
            // Only an exact "-1" sets the flip string; any other value leaves the existing flip
            // setting untouched.
            if (string.Equals(graphicalProperties.FlipX, "-1", StringComparison.Ordinal))
            {
                canvas.SetSValue("FlipX", GraphicalSimObject.ApplyFlipString);
            }
            if (string.Equals(graphicalProperties.FlipY, "-1", StringComparison.Ordinal))
            {
                canvas.SetSValue("FlipY", GraphicalSimObject.ApplyFlipString);
            }
            // The owner flowsheet id is copied when present.
            if (graphicalProperties.OwnerFlowsheetId != null)
            {
                canvas.SetSValue("OwnerFlowsheetId", graphicalProperties.OwnerFlowsheetId);
            }
        }

        /// <summary>
        /// Clear the references for objects which are removed with DeleteModelInstance method.
        /// </summary>
        /// <param name="simObjectInstances"> To clear reference of an enumeration of simObject instances passed</param>
        private static void ClearReferencesForRemovedObjects(IEnumerable<ISimObject> simObjectInstances)
        {
            foreach (ISimObject simObject in simObjectInstances)
            {
                // Clears the reference of each removed object.
                simObject.ClearReference();
            }
        }

        /// <summary>
        /// This member updates the flowsheet's revision based on whether the enumeration of simObjects were deleted.
        /// </summary>
        /// <param name="isSimObjectRemoved">If any simObject is removed with the delete operation is true; false otherwise</param>
        private void UpdateFlowsheetRevision(bool isSimObjectRemoved)
        {
            if (isSimObjectRemoved)
            {
                // One increment per delete call, not per object.
                Revision++;
            }
        }

        /// <summary>
        /// This member removes the model instances from the simulation and the simobject representation.
        /// </summary>
        /// <param name="sim">Simulation.</param>
        /// <param name="simObjectModelInstances">An enumeration of simObject representing the model instances to be removed.</param>
        /// <param name="canTriggerSolve"></param>
        private void RemoveModelInstances(ISimulation sim, IEnumerable<ISimObject> simObjectModelInstances,
            out bool canTriggerSolve)
        {
            // Starts false and becomes true when any removal touches the solved structure.
            canTriggerSolve = false;
            using (LogUtilities.DiagBenchmarkReport.Measure.Block("Flowsheet(InternalDeleteModelInstance(s))", nameof(RemoveModelInstances)))
            {
                foreach (ISimObject simObject in simObjectModelInstances)
                {
                    ModelInstance model;
                    if (((model = simObject as ModelInstance) != null))
                    {
                        // Removing a model instance always requires a solution update.
                        RemoveModelInstance(sim, model);
                        canTriggerSolve = true;
                    }
                    else
                    {
                        var graphicalObject = simObject as ICanvasGraphicalObject;
                        if (graphicalObject != null)
                        {
                            var parent = simObject.Owner as ModelInstance;
                            // A graphical object still in its owner model's dictionary is a model
                            // reference; only its connectors are disconnected and the model stays.
                            if ((parent != null) && parent.GraphicalObjectsDictionary.ContainsKey(simObject.Name))
                            {
                                RemoveModelReference(ref canTriggerSolve, parent, graphicalObject, simObject);
                                continue;
                            }
                        }

                        // Connectors were already removed by RemoveSimObjects; here they only
                        // request a solution update.
                        if (simObject is IPortConnector)
                        {
                            canTriggerSolve = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes the model reference.
        /// </summary>
        /// <param name="canTriggerSolve">if set to <c>true</c> [can trigger solve].</param>
        /// <param name="model">The model.</param>
        /// <param name="graphicalObject">The graphical object.</param>
        /// <param name="simObject">The sim object.</param>
        private void RemoveModelReference(ref bool canTriggerSolve, ModelInstance model, ICanvasGraphicalObject graphicalObject, ISimObject simObject)
        {
            // Disconnects only connectors attached through this graphical object; the result is
            // OR-ed into the flag.
            var result = DisconnectConnectorAndUpdateConnectorPosition(model, graphicalObject);
            canTriggerSolve = canTriggerSolve || result;
            // The graphical object is removed from the model and the model's revision is raised.
            model.GraphicalObjectsDictionary.Remove(simObject.Name);
            model.Revision++;
        }

        /// <summary>
        /// Removes the model instance.
        /// </summary>
        /// <param name="sim">The sim.</param>
        /// <param name="modelInstance">The model instance.</param>
        private void RemoveModelInstance(ISimulation sim, ModelInstance modelInstance)
        {
            // Dynamics are notified first, connectors are disconnected while the model is still
            // present, then the model is removed and its elevated references are cleared.
            sim.SimulationDynamic.ActOnModelDeleted(modelInstance);
            DisconnectConnectorAndUpdateConnectorPosition(modelInstance);
            ModelUpdateMethods.RemoveSimObject(this, modelInstance);
            modelInstance.ClearElevatedReferences();
        }

        /// <summary>
        /// Disconnects the connector and update connector position.
        /// </summary>
        /// <param name="modelInstance">The model instance.</param>
        /// <param name="graphicalObject">The graphical object.</param>
        private bool DisconnectConnectorAndUpdateConnectorPosition(ModelInstance modelInstance, ICanvasGraphicalObject graphicalObject = null)
        {
            bool canTriggerSolve = false;
            // Iterates over a copy of the port list.
            foreach (PortInstance portInstance in modelInstance.PortInstanceDictionary.OfType<PortInstance>().ToList())
            {
                // Only ports with a connector name and a nonzero connection count are
                // disconnected.
                if (!string.IsNullOrEmpty(portInstance.ConnectorName) && portInstance.ConnectionCount != 0)
                {
                    var portConnector = FindModel(portInstance.ConnectorName) as PortConnector;
                    if (portConnector != null)
                    {
                        // Out ports and other non-In ports clear the connector's from end; In
                        // ports clear its to end.
                        string portName = "FromPort";
                        string portValue = "<FromPath>";
                        string type = "FromReference";
                        if (portInstance.Direction == DirectionType.In)
                        {
                            portName = "ToPort";
                            portValue = "<ToPath>";
                            type = "ToReference";
                        }

                        // With no graphical object every attached connector is disconnected;
                        // otherwise only those whose reference string names that object, for
                        // example an In port's connector whose ToReference matches.
                        if (graphicalObject == null || ModelHelpers.IsGraphicalObjectReferenceMatching(portConnector, type, graphicalObject.Name))
                        {
                            DisconnectingPortConnector(portName, portValue, portConnector);
                            canTriggerSolve = true;
                            // Each disconnected connector is marked changed.
                            portConnector.Revision++;
                        }
                    }
                }
            }

            return canTriggerSolve;
        }

        /// <summary>
        /// Gets the in stream port, out stream port and stream connectors from Dictionary.
        /// </summary>
        /// <param name="connectors">Port instance evaluated from selection.</param>
        /// <param name="modelInstance">The model instance.</param>
        private (IPortConnector inStream, IPortConnector outStream) GetInAndOutStreamConnectors(List<PortInstance> connectors, string modelInstance)
        {
            var portConnectors = new List<IPortConnector>();
            foreach (PortInstance portInstance in connectors)
            {
                // Port connector names that do not resolve are ignored.
                IPortConnector portConnector = FindConnectorByName(portInstance.ConnectorName);
                if (portConnector != null)
                {
                    portConnectors.Add(portConnector);
                }
            }

            IPortConnector inStream = null, outStream = null;
            string modelName = modelInstance;
            foreach (var portConnector in portConnectors)
            {
                // A connector starting at the model is outbound and one ending at the model is
                // inbound, compared by ordinal path prefix; later matches overwrite earlier ones.
                if ((portConnector.FromPort != null) && portConnector.FromPort.RelativePath.StartsWith(modelName, StringComparison.Ordinal))
                {
                    outStream = portConnector;
                }

                if ((portConnector.ToPort != null) && portConnector.ToPort.RelativePath.StartsWith(modelName, StringComparison.Ordinal))
                {
                    inStream = portConnector;
                }
            }

            return (inStream, outStream);
        }

        public void ReconnectConnector(IPortConnector inStream, RelativeKey targetPort)
        {
            PortConnector flow;
            // Keeps the inbound connector's name and moves its to end to the target port, with no
            // from path.
            AddPortConnectionInternal(null, targetPort.RelativePath, inStream.Name, out flow);

            var sim = GetSimulation();
            // Solving is skipped when the simulation says the undo path does not need it.
            if (sim != null && !sim.IsUndoNotRequiredAnalyzeAndSolve)
            {
                bool activeSufficiencyMode = sim.SolveSufficiencyMode == SolveSufficiencyEnabled.On;
                sim.AnalyzeAndSolve(new WorkInProgress(), activeSufficiencyMode, null);
            }
        }

        public void RemoveConnector(IPortConnector outStream)
        {
            // Connectors ending at a port element are left in place.
            if (((PortInstance) outStream.ToPort.SimObject).IsPortElement)
                return;
            // A connection model's referenced model is removed before the connector itself.
            IConnectionModel conectionModel = outStream.InterpolateToConnectionModel();
            if (conectionModel != null)
            {
                ModelUpdateMethods.RemoveSimObject(this, conectionModel.ReferencedModelInstance);
            }

            ModelUpdateMethods.RemoveSimObject(this, outStream);

            var sim = GetSimulation();
            // Same undo-related skip as ReconnectConnector.
            if (sim != null && !sim.IsUndoNotRequiredAnalyzeAndSolve)
            {
                bool activeSufficiencyMode = sim.SolveSufficiencyMode == SolveSufficiencyEnabled.On;                
                sim.AnalyzeAndSolve(new WorkInProgress(), activeSufficiencyMode, null);
            }
        }

        /// <summary>
        /// Determines whether [is valid input stream connector] [the specified connector].
        /// </summary>
        /// <param name="connector">The connector.</param>
        private static bool IsValidInputConnector(IPortConnector connector)
        {
            return connector?.FromPort?.SimObject != null;
        }

        /// <summary>
        /// Determines whether [is valid output stream connector] [the specified connector].
        /// </summary>
        /// <param name="connector">The connector.</param>
        private static bool IsValidOutputConnector(IPortConnector connector)
        {
            return connector?.ToPort?.SimObject != null;
        }

        /// <summary>
        /// This member performs the necessary actions for changing the variable.
        /// </summary>
        /// <param name="variable">The variable which is changed.</param>
        /// <param name="propertyName">The variable property which is changed.</param>
        /// <param name="arrayIndexName"></param>
        public void ChangeVariable(IVariableInstance variable, string propertyName, string arrayIndexName = null)
        {
            // Delegates the change to the simulation's solution update for the variable.
            GetSimulation().UpdateSimulationSolutionForChangeVariable(variable, arrayIndexName, null);
        }

        /// <summary>
        /// Renames a Model instance to new name
        /// </summary>
        /// <param name="currentName">The current name of the Model instance to rename</param>
        /// <param name="newName">The new name of the Model instance</param>
        /// <param name="simObject"></param>
        /// <returns>A task for awaiting the analyze and solve</returns>
        [MustUseReturnValue]
        public Task<AnalyzeAndSolveResult> RenameModelInstance(string currentName, string newName, out ISimObject simObject)
        {
            // Stays an already completed task, and simObject stays null, when the name is unknown.
            Task<AnalyzeAndSolveResult> task = AnalyzeAndSolveResult.CompletedTask;
            ISimObject modelBase;
            ((ModelBase)this).TryGetSimObject(currentName, out modelBase);
            if (modelBase != null)
            {
                ISimulation sim = GetSimulation();
                // The rename runs inside a solving activity and holds the analyze and solve lock
                // for the whole block, waiting for it without limit.
                using (new SolvingActivity(sim))
                using (TimedLock.LockInfinite(sim.SimulationLock.AnalyzeSolveLock))
                {
                    // Renames the object; the result is the renamed object used to choose the
                    // solve path.
                    ISimObject renamedObject = ModelUpdateMethods.RenameModelInstance(this, modelBase, currentName, newName);
                    SetFseqnFormulas(currentName, newName, sim);

                    task = UpdateSimulationSolutionOnRename(renamedObject, sim);
                    // Table entries that show the model are renamed after the solve task is
                    // created.
                    RenameModelInTable(currentName, newName);
                }
            }

            // Returns the object found before the rename.
            simObject = modelBase;
            return task;
        }

        /// <summary>
        /// This member is used to change the displayname of the model in the table
        /// </summary>
        /// <param name="currentModelName"></param>
        /// <param name="newModelName"></param>
        private void RenameModelInTable(string currentModelName, string newModelName)
        {
            // Every table model whose name matches exactly, by ordinal comparison, is renamed
            // through a new TableManager.
            foreach (ITable tableObj in TablesDictionary)
            {
                foreach (ITableModel brInTable in tableObj.TableModels)
                {
                    if (brInTable.Name.Equals(currentModelName, System.StringComparison.Ordinal))
                    {
                        var tableManager = new SimCentral.Server.SimulationBuilding.Engineering.Tables.TableManager();
                        tableManager.UpdateTableItem(tableObj, brInTable.ObjectId, TableItemType.Model, newModelName);
                    }
                }
            }
        }

        /// <summary>
        /// This member will update the sim objects when the model instance or the connector is renamed.
        /// </summary>
        /// <param name="renamedModel"></param>
        /// <param name="simulation"></param>
        [MustUseReturnValue]
        private Task<AnalyzeAndSolveResult> UpdateSimulationSolutionOnRename(ISimObject renamedModel, ISimulation simulation)
        {
            Task<AnalyzeAndSolveResult> task;
            var portConnector = renamedModel as PortConnector;
            // A renamed plain connector that is not attached to a multiport element needs only
            // flattening; analysis is switched off and only a save runs.
            if (portConnector != null && !portConnector.IsFromOrToMultiportElement())
            {
                simulation.StopIntegrating();
                simulation.SolnSimulation.NeedsFlattening = true;
                simulation.SolnSimulation.NeedsAnalyzing = false;
                task = AnalyzeAndSolveResult.CompletedTask.With(simulation.Save(false));
            }
            else
            {
                // Every other rename runs the full analyze-and-solve path.
                task = UpdateSimulationSolutionOnRename(simulation);
            }
            return task;
        }

        /// <summary>
        /// This member get called when Model is renamed with RenameModelInstance.
        /// It will update the existing model name with the new name in its corresponding profile variable item.
        /// </summary>
        /// <param name="existingModelName">The existing model name.</param>
        /// <param name="newModelName">The new model name.</param>
        public void RenameProfileVariableItemsWhenModelIsRenamed(string existingModelName, string newModelName)
        {
            // Every profile updates its variable items for the renamed model.
            foreach (Profile profileObj in this.ProfileDictionary)
            {
                profileObj.RenameVariableItemsWhenModelIsRenamed(existingModelName, newModelName, false);
            }
        }

        /// <summary>
        /// This member gets called when variable is renamed with UpdateObjectRenameInFlowsheet.
        /// It will update the existing variable name with new variable name in its corresponding profile variable item.
        /// </summary>
        /// <param name="existingVariableName">The existing variable name.</param>
        /// <param name="newVariableName">The new variable name.</param>
        public void RenameProfileVariableItemsWhenVariableIsRenamed(string existingVariableName, string newVariableName)
        {
            // Every profile updates its variable items for the renamed variable.
            foreach (Profile profileObj in this.ProfileDictionary)
            {
                profileObj.RenameVariableItemsWhenVariableIsRenamed(existingVariableName, newVariableName);
            }
        }

        /// <summary>
        /// Builds the pattern for the model instance's name in flowsheet equation formulas.
        /// </summary>
        /// <param name="currentName"></param>
        /// <param name="newName"></param>
        /// <param name="simulation">The simulation.</param>
        private static void SetFseqnFormulas(string currentName, string newName, ISimulation simulation)
        {
            var oldName = Regex.Escape(currentName + ".");
            var modifiedName = newName + ".";

            var equations = new List<Equation>();
            var regex = new Regex(@"\b" + oldName + @"\b", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// This member is used to update the simulation for any objects that is renamed or deleted.
        /// </summary>
        /// <param name="simulation">The simulation.</param>
        [MustUseReturnValue]
        private Task<AnalyzeAndSolveResult> UpdateSimulationSolutionOnRename(ISimulation simulation)
        {
            // Integration is stopped and the flags are set before the task starts, so the task
            // sees them.
            simulation.StopIntegrating();
            simulation.SolnSimulation.NeedsFlattening = true;
            simulation.SolnSimulation.NeedsValidateFlowsheetEquations = false;
            simulation.SolnSimulation.NeedsAnalyzing = true;
            return StartNew(()=>AnalyzeAndSolveAndSave(simulation));
        }

        private static AnalyzeAndSolveResult AnalyzeAndSolveAndSave(ISimulation simulation)
        {
            // Analyzes only when solving on sufficiency is disabled; otherwise it analyzes and
            // then solves.
            var request = AnalyzeAndSolveRequest.AnalyzeThenSolve;
            if (simulation.IsSolveOnSufficiencyDisabled)
            {
                request = AnalyzeAndSolveRequest.AnalyzeOnly;
            }
            var analyzeAndSolveStatus =
                SimulationSolveMethods.AnalyzeAndSolveEntireSimulationStatus(simulation, request, false);
            // Saves and returns the save task unawaited in the result.
            Task<Saved> savePropsTask = simulation.Save(true);
            return new AnalyzeAndSolveResult
            {
                AnalyzeAndSolveStatus = analyzeAndSolveStatus,
                SavedTask = savePropsTask
            };
        }

        public IParameterInstance FindParameter(string modelName, string parameterName)
        {
            // FindModel only returns model instances, connectors or this flowsheet; anything else
            // gives null here.
            var modelInstance = FindModel(modelName) as ModelBase;
            if (modelInstance != null)
            {
                // Returns the first parameter, searched recursively, whose flattened name matches
                // case-insensitively.
                foreach (IParameterInstance item in modelInstance.ParametersRecursive)
                {
                    if (item.FlattenName().Equals(parameterName, StringComparison.OrdinalIgnoreCase))
                    {
                        return item;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// This member will return the Variable of the Model Instance based on the name of the variable passed as argument
        /// </summary>
        public IVariableInstance FindVariable(string modelName, string variableName)
        {
            // Both arguments must be non-null or an exception is thrown before any lookup.
            modelName.ThrowIfNullArgument(nameof(modelName));
            variableName.ThrowIfNullArgument(nameof(variableName));

            var modelInstance = FindModel(modelName) as ModelBase;
            if (modelInstance != null)
            {
                // Returns the first variable, searched recursively, whose flattened name matches
                // case-insensitively.
                foreach (IVariableInstance item in modelInstance.VariablesRecursive)
                {
                    if (item.FlattenName().Equals(variableName, StringComparison.OrdinalIgnoreCase))
                    {
                        return item;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// This member will find the parameter of the model based on the parameter id which is passed
        /// </summary>
        /// <param name="parameterId"></param>
        /// <returns></returns>
        public IParameterInstance FindParameterWithParameterId(long parameterId)
        {
            ISimObject parameter;
            // Unknown ids give null.
            if (!this.PrimaryKeyDictionary.TryGetValueFromHandle(parameterId, out parameter))
            {
                return null;
            }
            // Only Parameter objects are returned; any other object with that id gives null.
            return parameter as Parameters.Parameter;
        }

        /// <summary>
        /// This member will find the model of the model based on the model id which is passed
        /// </summary>
        /// <param name="modelId"></param>
        /// <returns></returns>
        public IModelInstance FindModelWithModelId(long modelId)
        {
            ISimObject model;
            if (!this.PrimaryKeyDictionary.TryGetValueFromHandle(modelId, out model))
            {
                return null;
            }

            // Objects that are not ModelBase give null.
            return model as ModelBase;
        }

        /// <summary>
        /// This member gets the model instance and its model type and then calls methods to copy parameters/variables/ports, connect stream connectors, connect model's uom connectors and company connectors.
        /// </summary>
        /// <param name="modelInstanceName">model instance name</param>
        /// <param name="modelTypeName">model type name</param>
        public void ChangeModelType(string modelInstanceName, string modelTypeName)
        {
            // Only ModelInstance objects are changed; other names do nothing.
            var modelInstance = FindModelInstance(modelInstanceName) as ModelInstance;
            if (modelInstance != null)
            {
                ISimulation sim = GetSimulation();
                // Removes the old instance-to-source id mapping before the type changes.
                sim.RemoveInstanceObjectId(modelInstance.SourceModelObjectId, modelInstance.ObjectId);

                StopIntegratingTopObject();

                var newModelType = new PrimaryKey(modelTypeName);
                // After changing the type, upstream connectors are bound again and a full
                // analyze-and-solve follows.
                ModelBase.ChangeChildModelType(modelInstance, newModelType);
                BindConnectionsForImmediateUpStreamConnectors(modelInstance);
                modelInstance.Revision++;
                sim.AnalyzeAndSolveSimulation(null);
            }
        }

        /// <summary>
        /// This member returns the parameter for the given path name
        /// </summary>
        /// <param name="model"></param>
        /// <param name="parameterName"></param>
        /// <returns></returns>
        public IParameterInstance FindParameter(ISimObject model, string parameterName)
        {
            model.ThrowIfNullArgument(nameof(model));
            parameterName.ThrowIfStringNullOrEmptyArgument(nameof(parameterName));

            // The first segment is skipped, the middle segments walk submodels and the last names
            // the parameter; "V1.Body.P" walks "Body" then looks up "P", and "P" alone is looked
            // up on the given model.
            var splitted = parameterName.Split('.');
            for (int i = 1; i < splitted.Length - 1; i++)
            {
                if (!model.TryGetChildBySubmodelName(splitted[i], out model))
                {
                    return null;
                }
            }

            IParameterInstance parameter;
            // The model reached must be a ModelBase or the cast throws.
            if (!((ModelBase)model).TryGetParameter(splitted[splitted.Length - 1], out parameter))
            {
                return null;
            }

            return parameter;
        }

        /// <summary>
        /// This member returns a IVariableInstance from given modelData and variableName
        /// </summary>
        /// <param name="modelInstance"></param>
        /// <param name="variableName"></param>
        /// <returns></returns>
        public IVariableInstance FindVariable(IModelInstance modelInstance, string variableName)
        {
            ISimObject model = modelInstance;
            // A null model or an empty name gives null.
            if (model != null && !string.IsNullOrEmpty(variableName))
            {
                var splitted = variableName.Split('.');
                // Same walk as FindParameter: the first segment is skipped and the last is the
                // variable name.
                for (int i = 1; i < splitted.Length - 1; i++)
                {
                    if (!model.TryGetChildBySubmodelName(splitted[i], out model))
                    {
                        return null;
                    }
                }

                var modelBase = model as ModelBase;
                IVariableInstance variableItem;
                // Uses a safe cast, so a non-ModelBase target gives null instead of throwing.
                if (modelBase != null && modelBase.TryGetVariable(splitted[splitted.Length - 1], out variableItem))
                {
                    return variableItem;
                }
            }

            return null;
        }

        /// <summary>
        /// This member returns a IVariableData and its field name from given modelData and variableName
        /// </summary>
        /// <param name="flattenName"></param>
        /// <returns></returns>
        public (IVariableData variableInstance, string variableDataName, string remainderName) FindVariableData(string flattenName)
        {
            // Splits off a trailing [element], then walks from this flowsheet starting at the
            // first segment.
            var (baseVariableName, elementName) = GetBaseAndElementName(flattenName);
            ISimObject model = this;
            if (!string.IsNullOrEmpty(baseVariableName))
            {
                var splitted = baseVariableName.Split('.');
                if (splitted.Length > 1)
                {
                    // Unlike FindParameter, every segment except the last is a submodel name;
                    // "V1.Body.T" walks V1 then Body and looks up T.
                    for (int i = 0; i < splitted.Length - 1; i++)
                    {
                        if (!model.TryGetChildBySubmodelName(splitted[i], out model))
                        {
                            // The third value carries a message when a submodel is missing.
                            return (null, null, "Could not find associated model for " + flattenName);
                        }
                    }
                }

                var modelBase = model as ModelBase;
                IVariableInstance variableItem;
                if (modelBase != null && modelBase.TryGetVariable(splitted[splitted.Length - 1], out variableItem))
                {
                    if (!string.IsNullOrEmpty(elementName))
                    {
                        string arrayElementName = elementName;
                        // Quotes are stripped only for double or string vectors and only when the
                        // element is longer than two characters, so "\"CO2\"" becomes CO2 and
                        // "\"\"" stays as it is.
                        if ((variableItem.VariableVectorType == ArraySupportVectorType.DoubleVector || variableItem.VariableVectorType == ArraySupportVectorType.StringVector) &&
                            elementName.Length > 2 && elementName[0] == '\"' && elementName[elementName.Length - 1] == '\"')
                        {
                            arrayElementName = elementName.Substring(1, elementName.Length - 1 - 1);
                        }

                        var arrayElement = variableItem.GetArrayElement(arrayElementName);
                        if (arrayElement != null)
                        {
                            return (arrayElement, arrayElementName, null);
                        }
                        else
                        {
                            // A missing element returns its name with a message and no data.
                            return (null, arrayElementName, "Could not find element " + arrayElementName + " for the variable " + flattenName);
                        }
                    }
                    else
                    {
                        // Without an element the whole variable's data is returned.
                        return (variableItem.VarData, null, null);
                    }
                }
            }

            // An unknown variable or an empty base name falls through to this message.
            return (null, null, flattenName + " not found");
        }

        /// <summary>
        /// This method removes all the connector which are invalid from Flowsheet
        /// </summary>
        public void DisconnectInvalidPorts()
        {
            // Checks connectors in this flowsheet and its sub-levels, only those with both ends
            // set.
            foreach (PortConnector connectorItem in ConnectorsRecursive)
            {
                if (connectorItem.FromPort != null && connectorItem.ToPort != null)
                {
                    // Clears the previous port references before checking.
                    connectorItem.FromPort.PreviousSimObject = null;
                    connectorItem.ToPort.PreviousSimObject = null;

                    var fromPortInstance = connectorItem.FromPort.SimObject as PortInstance;
                    var toPortInstance = connectorItem.ToPort.SimObject as PortInstance;

                    // Port elements are replaced by their container port, so the check runs
                    // against the whole multiport.
                    if (fromPortInstance != null && fromPortInstance.IsPortElement)
                    {
                        fromPortInstance = fromPortInstance.Container;
                    }
                    if (toPortInstance != null && toPortInstance.IsPortElement)
                    {
                        toPortInstance = toPortInstance.Container;
                    }

                    DisconnectInvalidPort(connectorItem, fromPortInstance, toPortInstance, this);
                }
            }
        }

        /// <summary>
        /// This method removes a connection to a specified portInstance
        /// </summary>
        /// <param name="modelName"></param>
        /// <param name="portName"></param>
        /// <param name="portValue"></param>
        public void DisconnectPortConnection(string modelName, string portName, string portValue)
        {
            ISimObject portConnection;
            ((ModelBase)this).TryGetSimObject(modelName, out portConnection);
            var connection = portConnection as PortConnector;
            // Only a connector is disconnected, and not when the request is a layout change.
            if (connection != null && !IsPortConnectorLayoutChange(portName, portValue, connection))
            {
                DisconnectingPortConnector(portName, portValue, connection);
                // The solution is updated right after the disconnection.
                GetSimulation().UpdateSimulationSolutionForDeleteAndRenamedObjects();
            }
        }

        /// <summary>
        /// Binds the connections for immediate up stream connectors.
        /// </summary>
        /// <param name="modelInstance">The model instance.</param>
        private void BindConnectionsForImmediateUpStreamConnectors(ModelInstance modelInstance)
        {
            // Only the model's In ports are considered.
            var portInModelList = modelInstance.PortInstanceDictionary.Where(a => a.Direction == DirectionType.In);
            foreach (var portInModel in portInModelList)
            {
                foreach (var connectorItem in ModelConnectorDictionary)
                {
                    if ((connectorItem.ToPort?.SimObject != null) && connectorItem.ToPort.SimObject.Equals(portInModel))
                    {
                        // The first connector ending at each In port is rebound and the search
                        // stops for that port.
                        connectorItem.BindConnections(false);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether [is port connector layout change] [the specified port name].
        /// </summary>
        /// <param name="portName">Name of the port.</param>
        /// <param name="portValue">The port value.</param>
        /// <param name="portConnector">The port connector.</param>
        private static bool IsPortConnectorLayoutChange(string portName, string portValue, IPortConnector portConnector)
        {
            // True when the named end is already empty and the value is its placeholder, or when
            // either current end's text ends with the value; for example "ToPort" with "<ToPath>"
            // and no to end gives true.
            return (portName == "FromPort" && portConnector.FromPort == null && portValue == "<FromPath>") ||
                   (((portConnector.FromPort != null) && portConnector.FromPort.ToString().EndsWith(portValue, StringComparison.Ordinal))) ||
                   (portName == "ToPort" && portConnector.ToPort == null && portValue == "<ToPath>") ||
                   (((portConnector.ToPort != null) && portConnector.ToPort.ToString().EndsWith(portValue, StringComparison.Ordinal)));
        }

        /// <summary>
        /// Disconnecting port connector.
        /// </summary>
        /// <param name="portName">Name of the port.</param>
        /// <param name="portValue">The port value.</param>
        /// <param name="portConnector">The port connector.</param>
        private void DisconnectingPortConnector(string portName, string portValue, PortConnector portConnector)
        {
            // Trend variables for the connector are removed before its ports are released and the
            // connector is disconnected.
            ModelUpdateMethods.RemoveTrendConnectorVariables(portConnector, GetSimulation(), portConnector.Name);
            SetDisconnectedModelConnectionCount(portConnector, portName, portValue);
            portConnector.Disconnect();
        }

        /// <summary>
        /// Sets the connector positions.
        /// </summary>
        /// <param name="portConnectionName">Name of the port connection.</param>
        /// <param name="graphicalObjectType">Type of the graphical object.</param>
        /// <param name="positions">The positions.</param>
        /// <param name="fromReference">From reference.</param>
        /// <param name="toReference">To reference.</param>
        /// <param name="strings">The strings.</param>
        /// <param name="connector"></param>
        public void SetPortConnectorPositions(string portConnectionName, string graphicalObjectType, Dictionary<string, double> positions, string fromReference
            , string toReference, Dictionary<string, string> strings = null, IModelBase connector = null)
        {
            // Resolves the name through the TryGetSimObject override.
            ISimObject model;
            ((ModelBase)this).TryGetSimObject(portConnectionName, out model);
            // A hidden model name is redirected to the connection model in the owner flowsheet
            // that references it.
            if (model != null && ((ModelBase)(model)).IsHiddenModel)
            {
                var connectionModel = ((Flowsheet)model.Owner).ModelConnectorDictionary.OfType<IConnectionModel>()
                    .FirstOrDefault(c => c.ReferencedModelInstance.Equals(model));
                ((ModelBase)this).TryGetSimObject(connectionModel?.Name, out model);
            }

            var portConnection = model as PortConnector;
            // Only connectors get their positions updated.
            if (portConnection != null)
            {
                UpdateGraphicalObjectPositions(portConnection, graphicalObjectType, positions, fromReference, toReference, strings);
            }
        }

        /// <summary>
        /// This member will assign the ownerFlowsheetId to connection model and referenced model instance.
        /// </summary>
        /// <param name="ownerFlowsheetId">owner flowsheet id.</param>
        /// <param name="model">sim object from loaded simulation.</param>
        public void SetOwnerFlowsheetIdToConnectionModel(string ownerFlowsheetId, ISimObject model)
        {
            var portConnector = model as PortConnector;
            if (portConnector != null)
            {
                // A connector's own canvas gets the owner flowsheet id.
                SetOwnerFlowsheetIdToGraphicalObject(ownerFlowsheetId, portConnector);
            }
            // A connection model also passes the id to the model it references.
            SetOwnerFlowsheetIdToReferenceModel(ownerFlowsheetId, model);
        }

        /// <summary>
        /// This member will assign the ownerFlowsheetId to reference model instance.
        /// </summary>
        /// <param name="ownerFlowsheetId">owner flowsheet id.</param>
        /// <param name="model">sim object from loaded simulation.</param>
        private static void SetOwnerFlowsheetIdToReferenceModel(string ownerFlowsheetId, ISimObject model)
        {
            var connectionModel = model as ConnectionModel;
            if (connectionModel != null)
            {
                // The referenced model's parent canvas is created when missing.
                var modelInstance = (ModelInstance)connectionModel.ReferencedModelInstance;
                SetOwnerFlowsheetIdToGraphicalObject(ownerFlowsheetId, modelInstance);
            }
        }

        /// <summary>
        /// This member will assign the ownerFlowsheetId to the graphical object.
        /// </summary>
        /// <param name="ownerFlowsheetId">owner flowsheet id.</param>
        /// <param name="modelInstance">Model instance.</param>
        private static void SetOwnerFlowsheetIdToGraphicalObject(string ownerFlowsheetId, GraphicalContainer modelInstance)
        {
            // Creates the parent canvas when missing and stores the owner flowsheet id on it.
            ModelUpdateMethods.SetOwnerGraphicalFlowsheetId(ModelUpdateMethods.GetOrCreateParentCanvas(modelInstance), ownerFlowsheetId);
        }

        /// <summary>
        /// Adds port connection
        /// </summary>
        /// <param name="fromPort">start port</param>
        /// <param name="toPort">end port</param>
        /// <param name="connectorName">the name of the IPortConnector</param>
        /// <param name="usingModelTypeName">the name of Connection Model to be used</param>
        /// <param name="portConnector">port connector object - ref parameter</param>
        /// <param name="bAnalyzeSolveAndSave">If true, the Analyze/Solve etc. will be executed.</param>
        /// <param name="hiddenModelName">Name of hidden model</param>
        /// <returns>A task for awaiting the analyze and solve</returns>
        [MustUseReturnValue]
        public Task<AnalyzeAndSolveResult> AddPortConnectionAsync(string fromPort, string toPort, ref string connectorName, string usingModelTypeName,
            ref IPortConnector portConnector, bool bAnalyzeSolveAndSave = true, string hiddenModelName = null)
        {
            PortConnector connector;
            // A no-op connection, or analysis switched off, skips solving and only saves.
            if (AddPortConnectionInternal(fromPort, toPort, connectorName, out connector, usingModelTypeName, null) || GetSimulation().IsAnalyzeAndSolveSwitchedOff(true))
            {
                portConnector = connector;
                // Both ref arguments are updated on the early path as well.
                connectorName = connector.Name;
                return AnalyzeAndSolveResult.CompletedTask.With(GetSimulation().Save(false));
            }

            portConnector = connector;
            connectorName = connector.Name;

            // External data is checked before the solve task starts.
            GetSimulation().ExternalDataManager.CheckVariablesParameters();
            // Analysis and solving run on the tracked task, counted by the task monitor.
            return StartNew(()=>AnalyzeAndSolveWithMonitor(connector));
        }

        private Task<AnalyzeAndSolveResult> StartNew(Func<AnalyzeAndSolveResult> function)
        {
            // Every background solve in this class goes through the simulation manager's tracked
            // task factory.
            return ((ICommonManagers)this.SimManager).TrackedTaskFactory.StartNew(function);
        }

        private AnalyzeAndSolveResult AnalyzeAndSolveWithMonitor(PortConnector connector)
        {
            try
            {
                // Increment and decrement are paired through finally, so the monitor count stays
                // balanced even when solving throws.
                GetSimulation().TasksMonitor.Increment();
                return AnalyzeAndSolve(GetSimulation(), connector);
            }
            finally
            {
                GetSimulation().TasksMonitor.Decrement();
            }
        }

        private static AnalyzeAndSolveResult AnalyzeAndSolve(ISimulation sim, PortConnector connector)
        {
            // Solves incrementally for the connector and maps the boolean result to Success or
            // Failed.
            bool activeSufficiencyMode = sim.SolveSufficiencyMode == SolveSufficiencyEnabled.On;
            var analyzeAndSolveSims =
                sim.AnalyzeAndSolve(new WorkInProgress(), activeSufficiencyMode, connector)
                    ? AnalyzeAndSolveStatus.Success
                    : AnalyzeAndSolveStatus.Failed;
            Task<Saved> savePropsTask = sim.Save(false);
            // The template validation switch is cleared after the save is started.
            sim.NoConnectionModelTemplateValidation = false;

            AnalyzeAndSolveResult result = new AnalyzeAndSolveResult
            {
                AnalyzeAndSolveStatus = analyzeAndSolveSims,
                SavedTask = savePropsTask
            };
            return result;
        }

        public void AddPortConnectionWithoutAnalyze(string fromPort, string toPort, ref string connectorName)
        {
            PortConnector portConnector;
            // On a no-op the name is not updated.
            if (AddPortConnectionInternal(fromPort, toPort, connectorName, out portConnector))
            {
                return;
            }

            connectorName = portConnector.Name;
        }

        /// <summary>
        /// Adds a port connection and analyzes and solves the simulation.
        /// </summary>
        /// <param name="fromPort"></param>
        /// <param name="toPort"></param>
        /// <param name="connectorName"></param>
        /// <param name="usingModelTypeName"></param>
        /// <param name="hiddenModelName"></param>
        /// <param name="doNotSolve"></param>
        /// <returns></returns>
        public IPortConnector AddPortConnection(string fromPort, string toPort, ref string connectorName,
            string usingModelTypeName = null, string hiddenModelName = null, bool doNotSolve = false)
        {
            PortConnector portConnector;
            // On a no-op the connector is returned at once and the name is not updated.
            if (AddPortConnectionInternal(fromPort, toPort, connectorName, out portConnector, usingModelTypeName, hiddenModelName))
            {
                return portConnector;
            }

            connectorName = portConnector.Name;

            var sim = GetSimulation();
            // Solving is skipped when the simulation says the undo path does not need it.
            if (sim != null && !sim.IsUndoNotRequiredAnalyzeAndSolve)
            {
                bool activeSufficiencyMode = sim.SolveSufficiencyMode == SolveSufficiencyEnabled.On;
                sim.AnalyzeAndSolve(new WorkInProgress(), activeSufficiencyMode, portConnector);
            }

            // External data is checked after solving.
            sim.ExternalDataManager.CheckVariablesParameters();
            return portConnector;
        }

        internal bool AddPortConnectionInternal(string fromPort, string toPort, string connectorName, out PortConnector connector, string usingModelTypeName = null, string hiddenModelName = null)
        {
            using (LogUtilities.DiagBenchmarkReport.Measure.Block("Flowsheet(ConnectTwoPorts)", nameof(AddPortConnectionInternal)))
            {
                // Integration is stopped before the connector is changed.
                StopIntegratingTopObject();
                var work = new WorkInProgress();
                // A plain connector is used unless the type name resolves through FindModelType;
                // then a connection model is fetched or created.
                connector = string.IsNullOrEmpty(usingModelTypeName) || (FindModelType(usingModelTypeName) == null)
                        ? CreatePortConnector(fromPort, toPort, connectorName, work)
                        : GetConnectionModel(connectorName, usingModelTypeName, hiddenModelName);

                // With only a to path, a to end whose container already has that name makes the
                // call a no-op and it returns true; otherwise the current to end is disconnected.
                if (string.IsNullOrEmpty(fromPort) && connector.ToPort != null)
                {
                    var portToDisconnect = connector.ToPort.SimObject as PortInstance;
                    if (portToDisconnect != null && portToDisconnect.Container != null && portToDisconnect.Container.FlattenName() == toPort)
                    {
                        return true;
                    }

                    DisconnectPortAndRemoveConnectorFromGraph(portToDisconnect, connector);
                }

                // With only a from path the same rule applies to the from end.
                if (string.IsNullOrEmpty(toPort) && connector.FromPort != null)
                {
                    var portToDisconnect = connector.FromPort.SimObject as PortInstance;
                    if (portToDisconnect != null && portToDisconnect.Container != null && portToDisconnect.Container.FlattenName() == fromPort)
                    {
                        return true;
                    }

                    DisconnectPortAndRemoveConnectorFromGraph(portToDisconnect, connector);
                }

                // Multiple ports are released first when the new path points at another container.
                CleanupMultiportOnPortChange(fromPort, toPort, connector);

                // The submodel is validated before the port paths are loaded.
                ModelValidateMethods.ValidateSubmodel(this, connector);

                // Only non-empty paths are loaded; an empty side keeps its state after any
                // disconnection above.
                LoadFromAndToPortStrings(fromPort, toPort, connector);

                // An invalid port pairing leaves the connector disconnected; a valid one updates
                // its canvas and connects.
                if (!connector.ValidatePort())
                {
                    connector.Disconnect();
                }
                else
                {
                    ModelUpdateMethods.UpdateConnectorParentCanvasGraphicalData(connector);
                    connector.Connect(false, false);
                }
            }

            // Every path that reaches here returns false, meaning real work was done.
            return false;
        }

        private static void LoadFromAndToPortStrings(string fromPort, string toPort, PortConnector connector)
        {
            if (!string.IsNullOrEmpty(fromPort))
            {
                ModelLoadFromMethods.LoadStringForFromPort(connector, fromPort);
            }

            if (!string.IsNullOrEmpty(toPort))
            {
                ModelLoadFromMethods.LoadStringForToPort(connector, toPort);
            }
        }

        private static void CleanupMultiportOnPortChange(string fromPort, string toPort, PortConnector connector)
        {
            // A new to path pointing at another container releases a current multiple to port.
            if (!string.IsNullOrEmpty(toPort) && connector.ToPort != null)
            {
                var portToDisconnect = connector.ToPort.SimObject as PortInstance;
                if (portToDisconnect != null && portToDisconnect.Container != null && portToDisconnect.IsMultiple &&
                    portToDisconnect.Container.FlattenName() != toPort)
                {
                    DisconnectPortAndRemoveConnectorFromGraph(portToDisconnect, connector);
                }
            }

            // The same rule applies to the from side.
            if (!string.IsNullOrEmpty(fromPort) && connector.FromPort != null)
            {
                var portToDisconnect = connector.FromPort.SimObject as PortInstance;
                if (portToDisconnect != null && portToDisconnect.Container != null && portToDisconnect.IsMultiple &&
                    portToDisconnect.Container.FlattenName() != fromPort)
                {
                    DisconnectPortAndRemoveConnectorFromGraph(portToDisconnect, connector);
                }
            }
        }

        internal PortConnector CreatePortConnector(string fromPort, string toPort, string connectorName, WorkInProgress workInProgress)
        {
            PortConnector connector;
            if (!string.IsNullOrEmpty(connectorName))
            {
                // A named connector is reused when found directly or through a referenced model
                // instance; it is recorded as both removed and new, and its reset flags are
                // updated.
                if (ModelConnectorDictionary.TryGetSimObject(connectorName, out connector)
                    || ModelKernel.GetConnectorFromReferenceModelInstance(ModelConnectorDictionary, connectorName, out connector))
                {
                    workInProgress.AddRemovedItem(connector);
                    workInProgress.AddNewItem(connector);
                    if (connector != null)
                    {
                        ResetPorts(fromPort, toPort, connector);
                    }
                }
                else
                {
                    // An unknown name creates a new plain connector with that name.
                    connector = (PortConnector)AddModel(connectorName, null, ModelImplementationType.PortConnector);
                    workInProgress.AddNewItem(connector);
                }
            }
            else
            {
                // Without a name the connector type is taken from the from port.
                connector = CreateConnectorWithPortPrefix(fromPort, workInProgress);
            }

            // Creates the connector's parent canvas when missing.
            ICanvasGraphicalObject canvas = connector.GetGraphicalObject("ParentCanvas") ?? connector.AddGraphicalObject("ParentCanvas");
            // With neither path, the connector gets start point (100,110) and end point (300,110).
            if (string.IsNullOrEmpty(fromPort) && string.IsNullOrEmpty(toPort))
            {
                canvas.SetDValue("StartPointPositionX", 100);
                canvas.SetDValue("StartPointPositionY", 110);
                canvas.SetDValue("EndPointPositionX", 300);
                canvas.SetDValue("EndPointPositionY", 110);
            }

            return connector;
        }

        private PortConnector CreateConnectorWithPortPrefix(string fromPort, WorkInProgress workInProgress)
        {
            PortConnector connector = null;
            // A from path is resolved relative to this flowsheet; an empty path gives no key.
            RelativeKey rFromPort = !string.IsNullOrEmpty(fromPort) ? new RelativeKey(this, new[] {fromPort}) : null;
            // if the port exists already then use this information to create the properly typed port connector
            if (rFromPort != null)
            {
                var fromPortInstance = rFromPort.SimObject as PortInstance;
                if (fromPortInstance != null)
                {
                    // The from port's model type name goes through FindModelType, so its segment
                    // rules apply.
                    LmModelBase connectorType = FindModelType(fromPortInstance.ModelTypePrimaryKey.FullName);
                    if (connectorType != null)
                    {
                        connector = (PortConnector)AddConnector(connectorType);
                    }
                }
            }

            // Falls back to a plain connector when the type cannot be found.
            if (connector == null)
            {
                connector = (PortConnector)AddModel(null, null, ModelImplementationType.PortConnector);
            }

            workInProgress.AddNewItem(connector);
            return connector;
        }

        private static void UpdateGraphicalObjectPositions(IGraphicalContainer portConnection, string graphicalObjectType
            , Dictionary<string, double> positions, string fromReference = "", string toReference = "", Dictionary<string, string> strings = null)
        {
            ICanvasGraphicalObject canvas;
            // Nothing changes when the named graphical object does not exist.
            if (portConnection.GraphicalObjectsDictionary.TryGetValue(graphicalObjectType, out canvas))
            {
                // Position values are merged in, and the reference strings are set only when
                // non-empty.
                canvas.UpdateDoubles(positions);
                if (!string.IsNullOrEmpty(fromReference))
                {
                    canvas.SetSValue("FromReference", fromReference);
                }

                if (!string.IsNullOrEmpty(toReference))
                {
                    canvas.SetSValue("ToReference", toReference);
                }

                if (strings != null)
                {
                    // Extra strings are merged in when given.
                    canvas.UpdateStrings(strings);
                }
                // Raises the revision once after all updates.
                canvas.Revision++;
            }
        }

        /// <summary>
        /// Decrements the model connection count for disconnected port instances.
        /// </summary>
        /// <param name="portConnection">The port connection.</param>
        /// <param name="portName">Name of the port.</param>
        /// <param name="portValue">The port value.</param>
        private static void SetDisconnectedModelConnectionCount(PortConnector portConnection, string portName, string portValue)
        {
            var workingList = new WorkInProgress();
            // Acts only when the value is the end's placeholder and that end currently points at a
            // PortInstance.
            if (portName == "FromPort" && portValue == "<FromPath>" &&
                portConnection.FromPort?.SimObject is PortInstance)
            {
                DisconnectFromPort(portConnection, workingList);
            }

            if (portName == "ToPort" && portValue == "<ToPath>" &&
                portConnection.ToPort?.SimObject is PortInstance)
            {
                DisconnectToPort(portConnection, workingList);
            }
        }

        private static void DisconnectToPort(PortConnector portConnection, WorkInProgress work)
        {
            // The owner model's disconnecting flag wraps the port release and the connector's
            // to-end reset.
            var oldPortInstance = (PortInstance)portConnection.ToPort.SimObject;

            ((ModelBase)oldPortInstance.Owner).IsBeingDisconnected = true;
            oldPortInstance.DisConnect(portConnection);
            portConnection.ResetToPort(oldPortInstance.IsPortElement);
            ((ModelBase)oldPortInstance.Owner).IsBeingDisconnected = false;
            // The port is recorded as dirty and its revision raised.
            work.AddDirtyItem(oldPortInstance);
            oldPortInstance.Revision++;
        }

        private static void DisconnectFromPort(PortConnector portConnection, WorkInProgress work)
        {
            // Mirror of DisconnectToPort for the from end.
            var oldPortInstance = (PortInstance)portConnection.FromPort.SimObject;
            ((ModelBase)oldPortInstance.Owner).IsBeingDisconnected = true;
            oldPortInstance.DisConnect(portConnection);
            portConnection.ResetFromPort(oldPortInstance.IsPortElement);
            ((ModelBase)oldPortInstance.Owner).IsBeingDisconnected = false;
            work.AddDirtyItem(oldPortInstance);
            oldPortInstance.Revision++;
        }

        /// <summary>
        /// Finds the model.
        /// </summary>
        /// <param name="modelName">Name of the model.</param>
        /// <returns>Model base</returns>
        public IModelInstance FindModel(string modelName)
        {
            // Its own name returns the flowsheet itself.
            if (modelName == this.Name)
                return this;

            ISimObject simObject;
            ((ModelBase)this).TryGetSimObject(modelName, out simObject);

            // Only model instances and connectors are returned; tables, diagrams and other objects
            // give null.
            if (simObject is ModelInstance || simObject is PortConnector)
                return (ModelBase)simObject;
            return null;
        }

        /// <summary>
        /// This member finds and returns the Model from its Name.
        /// </summary>
        /// <param name="modelName">The Name of the Model.</param>
        /// <returns>Model Instance if found</returns>
        public IModelInstance FindModelInstance(string modelName)
        {
            ModelBase modelBase;
            // Model instances are searched recursively first, then port instances.
            if (!this.TryGetSimObjectRecursive(ModelInstanceDictionary, modelName, out modelBase))
            {
                this.TryGetSimObjectRecursive(PortInstanceDictionary, modelName, out modelBase);
            }

            return modelBase;
        }

        /// <summary>
        /// Finds the port instance.
        /// </summary>
        /// <param name="portName">Name of the port.</param>
        /// <returns>Port instance</returns>
        public IPortInstance FindPortInstance(string portName)
        {
            // Null unless the name resolves to a port instance.
            return FindModelInstance(portName) as IPortInstance;
        }

        /// <summary>
        /// Finds the shape.
        /// </summary>
        /// <param name="shapeName">Name of the shape.</param>
        /// <returns>shape</returns>
        public IShape FindShape(string shapeName)
        {
            ICanvasGraphicalObject graphicalObject;
            GraphicalObjectsDictionary.TryGetValue(shapeName, out graphicalObject);
            // A missing name gives null; an object that is not a shape throws on the cast.
            return (IShape)graphicalObject;
        }

        /// <summary>
        /// This member finds the variable reference model based on the name.
        /// </summary>
        /// <param name="variableReferenceName">The name of the Variablereference model to find</param>
        /// <returns>If the variable reference is not found, this method returns null.</returns>
        public IVariableReference FindVariableReference(string variableReferenceName)
        {
            ICanvasGraphicalObject graphicalObject;
            GraphicalObjectsDictionary.TryGetValue(variableReferenceName, out graphicalObject);
            // Same cast rule as FindShape.
            return (IVariableReference) graphicalObject;
        }

        /// <summary>
        /// Finds the trend.
        /// </summary>
        /// <param name="trendName">Name of the trend.</param>
        /// <returns>Trend.</returns>
        public IPlot FindTrend(string trendName)
        {
            // First trend with an exactly equal name.
            return TrendDictionary.FirstOrDefault(x => x.Name == trendName);
        }

        /// <summary>
        /// Finds the profile.
        /// </summary>
        /// <param name="profileName">Name of the profile.</param>
        /// <returns>Trend.</returns>
        public IPlot FindProfile(string profileName)
        {
            // First profile with an exactly equal name.
            return ProfileDictionary.FirstOrDefault(x => x.Name == profileName);
        }

        public IPlot FindPlot(string plotName)
        {
            // Trends are searched before profiles.
            return FindTrend(plotName) ?? FindProfile(plotName);
        }

        /// <summary>
        /// Finds the equation.
        /// </summary>
        /// <param name="equationName">Name of the equation.</param>
        /// <returns>equation.</returns>
        public ICanvasGraphicalObject FindEquation(string equationName)
        {
            // First equation with an exactly equal name, cast to a canvas object.
            return (ICanvasGraphicalObject)EquationDictionary.FirstOrDefault(x => x.Name == equationName);
        }

        public Dictionary<string, string> GetErrorsSummary()
        {
            // A new dictionary is built on each call; sections run in a fixed order and the
            // indexer writes let later NotSolved values replace earlier ones.
            var simulationErrors = new Dictionary<string, string>();
            AddUndoRedoError(simulationErrors);
            AddExtendedManualModelInfo(simulationErrors);
            AddNotSolvedError(simulationErrors);
            AddSpecificationError(simulationErrors);
            AddInputError(simulationErrors);
            AddFluidWarnings(simulationErrors);
            return simulationErrors;
        }

        private void AddUndoRedoError(Dictionary<string, string> simulationErrors)
        {
            // Requires the owner to be the simulation; a nested flowsheet fails this cast.
            var sim = (ISimulation)Owner;
            if (sim.SolnSimulation.UndoRedoSolveError)
            {
                simulationErrors["UndoRedoSolveError"] = bool.TrueString;
            }

            if (sim.SolnSimulation.UndoRedoSpecError)
            {
                simulationErrors["UndoRedoSpecError"] = bool.TrueString;
            }
        }

        private void AddExtendedManualModelInfo(Dictionary<string, string> simulationErrors)
        {
            var sim = (ISimulation)Owner;
            bool sufficiencySolveIsNeeded = sim.SolnSimulation.NeedsAnalyzing || sim.SolnSimulation.NeedsSolving;
            // Reported only in extended manual mode, outside dynamics, with sufficiency solving
            // disabled and analysis or solving still pending.
            if (sim.IsExtendedManualMode && sim.CurrentSimulationMode != SimulationMode.Dynamics && sim.IsSolveOnSufficiencyDisabled &&
                sufficiencySolveIsNeeded)
            {
                simulationErrors["ExtendedManualModeInconclusive"] = bool.TrueString;
            }
        }

        private static void DisconnectPortAndRemoveConnectorFromGraph(PortInstance port, PortConnector connector)
        {
            // A null port does nothing; otherwise the port is released and the connector's
            // parameter links are removed from the main flowsheet graph.
            if (port != null)
            {
                port.DisConnect(connector);
                ModelUpdateMethods.RemoveParameterConnectionsOfConnectorsFromGraph(SimObjectExtension.MainFlowsheet(connector), connector);
                port.Revision++;
            }
        }

        private void AddInputError(Dictionary<string, string> simulationErrors)
        {
            // The count adds model instances and port instances with input errors; more than one
            // uses the plural text, so 3 gives the plural message with 3.
            if (this.ErrorState.HasInputError)
            {
                int inputErrorCount =
                    ModelInstanceDictionary.Count(item => item.ErrorState.HasInputError) +
                    PortInstanceDictionary.Count(item => item.ErrorState.HasInputError);
                simulationErrors.Add("RequiredError", inputErrorCount > 1 ?
                    StringUtilities.FormatWith(Resources.StringResources.RequiredDataMissingPlural, inputErrorCount) :
                    StringUtilities.FormatWith(Resources.StringResources.RequiredDataMissingSingular, inputErrorCount));
            }
        }

        private void AddSpecificationError(Dictionary<string, string> simulationErrors)
        {
            // Key added only when there is a message.
            string message = GetSpecificationErrorToolTip();
            if (!string.IsNullOrEmpty(message))
            {
                simulationErrors.Add("SpecificationError", message);
            }
        }

        private void AddNotSolvedError(Dictionary<string, string> simulationErrors)
        {
            // Set first, and any later branch that writes NotSolved replaces it.
            if (HasUnexpectedExceptionError)
            {
                simulationErrors["NotSolved"] = "Unexpected Exception";
            }

            // Parser errors come first: fluid summary plus parse text, trimmed, and written only
            // when something remains.
            if (this.ErrorState.HasParserError)
            {
                string summaryMessage = GetFluidSummaryErrorMessage();
                string errorMessage = ErrorHelper.GetParseErrorMessage(this);
                var sb = PooledStringBuilder.GetInstance();
                sb.Builder.AppendLine(summaryMessage);
                if (!string.IsNullOrWhiteSpace(errorMessage))
                {
                    sb.Builder.AppendLine(errorMessage);
                }
                string message = sb.ToStringAndFree().Trim();
                if (!string.IsNullOrEmpty(message))
                {
                    simulationErrors["NotSolved"] = message;
                }
            }
            else if (this.ErrorState.HasSolverError || this.ErrorState.HasSpecificationError || HasCustomErrorMessage)
            {
                // Solver, specification or custom errors use the fluid summary and the summary
                // error text.
                string summaryMessage = GetFluidSummaryErrorMessage();
                string errorMessage = ErrorHelper.GetSummaryErrorMessage(this);
                var sb = PooledStringBuilder.GetInstance();
                sb.Builder.AppendLine(summaryMessage);
                sb.Builder.AppendLine(errorMessage);
                string message = sb.ToStringAndFree().Trim();
                if (!string.IsNullOrEmpty(message))
                {
                    simulationErrors["NotSolved"] = message;
                }
            }
            else
            {
                // With no such errors a fluid summary wins, then a stale error when sufficiency is
                // on, then a dynamic connection error, then suppressed propagation.
                string summaryMessage = GetFluidSummaryErrorMessage();
                if (!string.IsNullOrEmpty(summaryMessage))
                {
                    simulationErrors["NotSolved"] = summaryMessage;
                    return;
                }

                if (this.ErrorState.HasStaleError)
                {
                    var model = TopObject as ISimulationInternal;
                    if (model != null && model.SolveSufficiencyMode == SolveSufficiencyEnabled.On)
                    {
                        simulationErrors["NotSolved"] = GetStaleErrorToolTip(this.Implementation.ToString());
                    }
                }
                else
                {
                    if (this.HasDynamicConnectionError)
                    {
                        var dynamicConnectionError = new ErrorInfo<ModelErrorType>(ModelErrorType.NotSolved, GetDynamicConnectionErrorForTooltip(), string.Empty);
                        simulationErrors["NotSolved"] = dynamicConnectionError.Tooltip;
                        return;
                    }

                    if (this.SuppressedPropagationFluidTypesCount > 0 || this.SuppressedPropagationCurveTypesCount > 0
                        || this.SuppressedPropagationModelTypesCount > 0)
                    {
                        simulationErrors["NotSolved"] = Resources.StringResources.TooltipUnPropagatedError;
                    }
                }
            }
        }

        private void AddFluidWarnings(Dictionary<string, string> simulationErrors)
        {
            // fluid warnings
            string summaryMessage = GetFluidSummaryWarningMessage();
            if (!string.IsNullOrEmpty(summaryMessage))
            {
                simulationErrors["InputWarning"] = summaryMessage;
            }
        }

        private string GetSpecificationErrorToolTip()
        {
            string message = null;
            // Under-specification only gives the add message, over only the remove message, both
            // the combined one with under first; for example 0 over and 2 under gives the add
            // message with 2.
            if (NumberOfOverSpecifications == 0 && NumberOfUnderSpecifications > 0)
                message = StringUtilities.FormatWith(Resources.StringResources.SimNotProperlySpecifiedAdd, NumberOfUnderSpecifications);
            else if (NumberOfOverSpecifications > 0 && NumberOfUnderSpecifications == 0)
                message = StringUtilities.FormatWith(Resources.StringResources.SimNotProperlySpecifiedRemove, NumberOfOverSpecifications);
            else if (NumberOfOverSpecifications > 0 && NumberOfUnderSpecifications > 0)
                message = StringUtilities.FormatWith(Resources.StringResources.SimNotProperlySpecifiedAddRemove, NumberOfUnderSpecifications, NumberOfOverSpecifications);
            if (message != null)
                return message;

            // With no count message the first over-specified analyzer entry with a torn error
            // supplies the text.
            var simulation = GetSimulation();
            var analyzerResult = simulation.SolnSimulation.AnalyzerResults;
            if( analyzerResult != null)
            {
                var firstOverspecified = analyzerResult.OverSpecified.FirstOrDefault(b => b.HasTornError);
                if (firstOverspecified != null)
                {
                    return firstOverspecified.Message;
                }
            }

            return null;
        }

        public bool HasUnexpectedExceptionError { get; set; }

        public sealed override void ValidateCustomMessages()
        {
            // Skipped while dynamics are running.
            if (GetSimulation().IsDynamicsRunning)
            {
                return;
            }
            // Models are validated in parallel, so each model's ValidateCustomMessages runs
            // concurrently with the others.
            Parallel.ForEach(ModelInstanceDictionary, modelInstance =>
            {
                modelInstance.ValidateCustomMessages();
            });
        }

        /// <summary>
        /// Adds a parameter with the specified name.
        /// </summary>
        public IParameterInstance AddParameter(string name)
        {
            // Forwards to the base method.
            return base.AddParameter(name);
        }

        public IList<IExternalEquationSetTypeError> GetExternalEqnSetTypeErrors()
        {
            // Errors are listed in the sorted fluid name order and include every severity, even
            // entries cleared to None.
            var fluids = GetFluids();
            var output = new List<IExternalEquationSetTypeError>();

            foreach (var simObjName in fluids)
            {
                ExternalEquationSetTypeError error;
                if (this.externalEquationSetTypeErrors.TryGetValue(simObjName, out error))
                {
                    output.Add(error);
                }
            }
            return output;
        }

        private IEnumerable<string> GetFluids()
        {
            // Distinct fluid types across all model instances, sorted by their config names and
            // mapped to those names.
            var modelInstanceFluids = ModelInstanceDictionary.SelectMany(m => m.FluidTypesDictionary).Distinct();
            return modelInstanceFluids.OrderBy(f => ExternalDllLifetimeManager.GetConfigObjectName(f)).Select(f => ExternalDllLifetimeManager.GetConfigObjectName(f));
        }

        /// <summary>
        ///  This will reset the severity so that it will not be displayed for MSE.
        /// </summary>
        /// <param name="objectName"></param>
        public void ClearExternalErrors(string objectName)
        {
            ExternalEquationSetTypeError error;
            // Keeps the entry but sets severity None and an empty message, so it drops out of
            // error and warning counts.
            if (externalEquationSetTypeErrors.TryGetValue(objectName, out error))
            {
                error.Severity = Severity.None;
                error.Message = string.Empty;
            }
        }

        /// <summary>
        /// Keyed by object name and filled only by the event handler below.
        /// </summary>
        private readonly Dictionary<string, ExternalEquationSetTypeError> externalEquationSetTypeErrors = new Dictionary<string, ExternalEquationSetTypeError>();

        private void OnExternalEqnSetTypeErrored(object sender, ExternalEquationSetTypeErrorArgs e)
        {
            ExternalEquationSetTypeError error;
            // The first event for a name creates the entry; later events overwrite its severity
            // and message.
            if (!externalEquationSetTypeErrors.TryGetValue(e.SimObjName, out error))
            {
                error = new ExternalEquationSetTypeError { SimObjName = e.SimObjName };
                externalEquationSetTypeErrors.Add(e.SimObjName, error);
            }
            error.Severity = e.Severity;
            error.Message = e.Message;
        }

        private static (string baseName, string element) GetBaseAndElementName(string variableName)
        {
            // "V1.x[2]" gives '.' at 2, '[' at 4 and ']' at 6, so the base is "V1.x" and the
            // element "2".
            int n1 = variableName.LastIndexOf('.');
            int n2 = variableName.LastIndexOf('[');

            // No '[' or a dot after it, as in "V1.x[2].y", returns the whole name with a null
            // element.
            if (n2 == -1 || n1 > n2)
            {
                return (variableName, null);
            }

            int n3 = variableName.LastIndexOf(']');

            string element = string.Empty;
            string baseName = variableName;
            // An empty bracket such as "V1.x[]" keeps the whole name and returns an empty element,
            // not null.
            if (n3 - n2 > 1)
            {
                baseName = variableName.Substring(0, n2);
                element = variableName.Substring(n2 + 1, n3 - n2 - 1);
            }

            return (baseName, element);
        }

        /// <summary>
        /// This member gets the fluid summary error message from the model instances according to the failed libraries.
        /// </summary>
        /// <returns></returns>
        private string GetFluidSummaryErrorMessage()
        {
            var sb = PooledStringBuilder.GetInstance();

            // Wraps the fluid error text; the result is empty when no fluid has an error.
            string errorMessage = GetFluidErrorMessage();
            if (!string.IsNullOrEmpty(errorMessage))
            {
                sb.Builder.AppendLine(errorMessage);
            }

            return sb.ToStringAndFree().Trim();
        }

        private string GetFluidSummaryWarningMessage()
        {
            var sb = PooledStringBuilder.GetInstance();

            // Wraps the fluid warning text in the same way.
            string warningMessage = GetFluidWarningMessage();
            if (!string.IsNullOrEmpty(warningMessage))
            {
                sb.Builder.AppendLine(warningMessage);
            }

            return sb.ToStringAndFree().Trim();
        }

        /// <summary>
        /// This member gets the error message from the Error Dictionary if the fluid severity's are errored.
        /// </summary>
        /// <returns></returns>
        private string GetFluidErrorMessage()
        {
            var fluidErrorList = GetExternalEqnSetTypeErrors();
            string errorMessageTemplate = string.Empty;
            // Counts only Error entries and names them in the tooltip; one uses the singular text
            // and more use the plural.
            int errorCount = fluidErrorList.Count(a => a.Severity == Severity.Error);
            IEnumerable<string> errorSimObjNames = fluidErrorList.Where(a => a.Severity == Severity.Error).Select(a => a.SimObjName);
            string toolTip = string.Empty;
            if (errorCount > 0)
            {
                toolTip = errorCount > 1 ? StringUtilities.FormatWith(Resources.StringResources.FluidErrorMany, errorCount, ErrorHelper.GetTopErroredObjects(errorSimObjNames, errorCount, errorMessageTemplate)) :
                    errorCount == 1 ? StringUtilities.FormatWith(Resources.StringResources.FluidErrorOne, errorCount, ErrorHelper.GetTopErroredObjects(errorSimObjNames, errorCount, errorMessageTemplate)) : string.Empty;
            }
            return toolTip;
        }

        private string GetFluidWarningMessage()
        {
            var fluidErrorList = GetExternalEqnSetTypeErrors();
            string errorMessageTemplate = string.Empty;
            string toolTip = string.Empty;
            // Counts only Warning entries, with the same singular and plural choice.
            int warningCount = fluidErrorList.Count(a => a.Severity == Severity.Warning);
            var warningSimObjNames = fluidErrorList.Where(a => a.Severity == Severity.Warning).Select(a => a.SimObjName);
            if (warningCount > 0)
            {
                toolTip = warningCount > 1 ? StringUtilities.FormatWith(Resources.StringResources.FluidWarningMany, warningCount, ErrorHelper.GetTopErroredObjects(warningSimObjNames, warningCount, errorMessageTemplate)) :
                    warningCount == 1 ? StringUtilities.FormatWith(Resources.StringResources.FluidWarningOne, warningCount, ErrorHelper.GetTopErroredObjects(warningSimObjNames, warningCount, errorMessageTemplate)) : string.Empty;
            }

            return toolTip;
        }

        /// <summary>
        /// Gets or sets the degrees of freedom to be displayed in the UI
        /// </summary>
        public int DisplayDegreesOfFreedom { get; set; }

        /// <summary>
        /// This member returns the models under a given model instance with key value as model name.
        /// </summary>
        public IReadOnlyDictionary<string, IIntModelBase> Submodels
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Adds a new connector with a specific name to this flowsheet.
        /// </summary>
        /// <param name="name">The new name for the connector.  If the string is empty then a unique name is generated.</param>
        /// <returns>The created PortConnector.</returns>
        public IPortConnector AddNewConnector(string name)
        {
            throw new NotImplementedException();
        }

        public IPortConnector AddConnectionModel(string name)
        {
            throw new NotImplementedException();
        }

        public IPortConnector AddConnectionModel(string name, IModelBase usedModel)
        {
            throw new NotImplementedException();
        }

        public void SetPortConnectorPositions(string portConnectionName, string graphicalObjectType, Dictionary<string, double> positions, ISimObject connector = null)
        {
            throw new NotImplementedException();
        }

        public void DisconnectPortConnection(IPortConnector portConnector, string portName, string portValue, bool solve = true)
        {
            throw new NotImplementedException();
        }

        public bool HasInputError
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has a parser error.
        /// </summary>
        public bool HasParserError
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has a input out of range error.
        /// </summary>
        public bool HasInputOutOfRangeError
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has a corr out of range error.
        /// </summary>
        public bool HasCorrOutOfRangeError
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has a specification error.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has a specification error; otherwise, <c>false</c>.
        /// </value>
        public bool HasSpecificationError
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has a stale error.
        /// </summary>
        public bool HasStaleError
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has a solver error.
        /// </summary>
        public bool HasSolverError
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// This member returns the set of system variable sim object identifiers in this flowsheet.
        /// </summary>
        public ISet<long> SystemVariablesObjIDs
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// This member returns a string that summarizes the error state.
        /// </summary>
        public string ErrorStateSummary()
        {
            throw new NotImplementedException();
        }

        public void RenameGraphicalObject(string currentName, string newName)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// This member returns a string that summarizes the error state including a count of the children with errors.
        /// </summary>
        public string ErrorStateSummaryWithNumberOfChildrenInError()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// This member is used to compare error state in this class to the otherErrorState
        /// </summary>
        /// <param name="otherErrorState"></param>
        /// <returns></returns>
        public bool Equals(IErrorState otherErrorState)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// This member returns a IErrorState which is equal to this instance of the error state
        /// </summary>
        /// <returns></returns>
        public IErrorState CreatePersistedErrorState()
        {
            throw new NotImplementedException();
        }

        public void ChangeFlowsheetEquation(IFlowsheetEquation equation, string formula)
        {
            throw new NotImplementedException();
        }

        public void ChangeFlowsheetEquation(IFlowsheetEquation fsEqn, string mode, bool isActive)
        {
            throw new NotImplementedException();
        }

        public IFlowsheetEquation AddFlowsheetEquation(string name, string formula, GraphicalProperties position = null)
        {
            throw new NotImplementedException();
        }

        public void UpdateFlowsheetEqnForModes(IFlowsheetEquation fsEqn)
        {
            throw new NotImplementedException();
        }

        public void RenameFlowsheetEquation(IFlowsheetEquation fsEqn, string newName)
        {
            throw new NotImplementedException();
        }

        public IModelInstance AddModelInstanceWithFlowsheetEqnCheck(string modelType, GraphicalProperties graphicalProperties, string instanceName = null)
        {
            throw new NotImplementedException();
        }

        public IInternalParameterInstance AddParameter(string name, string parameterDataType)
        {
            throw new NotImplementedException();
        }

        public IVariableInstance FindVariable(string variableName)
        {
            throw new NotImplementedException();
        }

        public void RenameFlowsheetVarParam(ISimObject variableOrParameter, string newName)
        {
            throw new NotImplementedException();
        }

        public void TrackExternalSimObject(string simObjectName, long parameterObjectId)
        {
            throw new NotImplementedException();
        }

        public void UnTrackExternalSimObject(string simObjectName, long parameterObjectId)
        {
            throw new NotImplementedException();
        }

        public void UpdateTrackingOfExternalSimObject(string oldSimObjectName, string newSimObjectName)
        {
            throw new NotImplementedException();
        }

        public IParameterInstance FindParameter(string parameterName)
        {
            throw new NotImplementedException();
        }

        public void AddToGraphicalContainerCollection(GraphicalContainer name)
        {
            throw new NotImplementedException();
        }

        public void RemoveFromGraphicalContainerCollection(GraphicalContainer name)
        {
            throw new NotImplementedException();
        }

        public void RenameGraphicalContainerObject(string oldName, string newName)
        {
            throw new NotImplementedException();
        }

        void ISystemObjectsContainer.AddSystemVariable(string varName, string varType)
        {
            throw new NotImplementedException();
        }

        public bool IsSystemVariable(long objectId)
        {
            throw new NotImplementedException();
        }

        bool ISolverSettings.IsDiagnosticOptionAdded
        {
            get { throw new NotImplementedException(); }
        }

        bool ISolverSettings.IsOptimizationOptionAdded
        {
            get { throw new NotImplementedException(); }
        }

        void ISolverSettings.AddInstance(IModelInstance instance)
        {
            throw new NotImplementedException();
        }

        void ISolverSettings.RemoveInstance(string instanceName)
        {
            throw new NotImplementedException();
        }

        public void AddToTopLevelParameterPendingProcessing(string paramName)
        {
            throw new NotImplementedException();
        }

        public void IsTopLevelParameterPendingProcessing(string paramName)
        {
            throw new NotImplementedException();
        }

        public bool IsDiagnosticOrSettingsParameter(IParameterInstance parameter)
        {
            throw new NotImplementedException("Legacy Flowsheet does not use this method.");
        }

        public bool SetVariableValue(string varName, double varValue, string unitName = null)
        {
            throw new NotImplementedException();
        }
        public (bool foundAtLeastOneVariableWritable, bool wasAbleToSetValue) SetVariableValue(string[] varNames, double[] varValues, string[] unitNames = null)
        {
            throw new NotImplementedException();
        }

        public double[] GetVariableValue(string[] varNames, string[] unitNames = null)
        {
            throw new NotImplementedException();
        }

        public (IPortConnector inConnector, IPortConnector outConnector) GetSISOConnectorsToBeHandled(ISimObject model, string gName)
        {
            throw new NotImplementedException();
        }

        public NewCode.ModelUserSpecifiedVarsParamsHelper CacheOverridesOnModel(IPortConnector connector, bool isCachingOverridesFromUpstreamModel)
        {
            throw new NotImplementedException();
        }

        public void ReconnectConnector(IPortConnector portConnector, string fromPort, string toPort)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// This member finds and returns the variable reference with the display name
        /// </summary>
        /// <param name="variableReferenceDisplayName">The display name of the Variablereference model to find</param>
        /// <returns>If the variable reference is not found, this method returns null.</returns>
        public IVariableReference FindVariableReferenceByDisplayName(string variableReferenceDisplayName)
        {
            throw new NotImplementedException();
        }

        public void RestorePortStartEndPointAfterReconnect(IPortConnector connectorRetained, IPortConnector connectorDeleted, bool isTheDownStreamRetained)
        {
            throw new NotImplementedException();
        }

        public IShape AddShape(ShapeType shapeType, GraphicalProperties position)
        {
            throw new NotImplementedException("This class is not supposed to be used in New perf code base");
        }
    }
}
