using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Saving;
using JetBrains.Annotations;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.ApplicationServices.UndoEngine;
using SimCentral.Server.ApplicationServices.UoWProcessor.Extensibility;
using SimCentral.Server.ApplicationServices.UserRole;
using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Exceptions;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;

namespace SimCentral.Server.ApplicationServices.UoWProcessor
{
    public partial class UpdateUoWProcessor: IUpdateUoWProcessor
    {
        public IReadOnlyDictionary<string, IUOWProvider> UowProviders { get; }
        private IReadOnlyDictionary<Type, IUOWPayloadRunner> UowRunners { get; }
        public bool RunScenarios { get; internal set; }

        public UpdateUoWProcessor(UnitOfWorkMsg work, ISimulationManager simulationManager, ISimulationRepository simulationRepository, IRoleManager roleManager, int sessionId, bool canTrackUndoRedo, IEnumerable<IUOWProvider> providers = null, IEnumerable<Lazy<IUOWPayloadRunner, IUOWPayloadRunnerMetadata>> runners = null, IExperimentalFeatures experimentalFeatures = null)
            : this(simulationManager, work, providers, runners, experimentalFeatures)
        {
            this.simulationRepository = simulationRepository;
            this.roleManager = roleManager;
            this.sessionId = sessionId;
            this.canTrackUndoRedo = canTrackUndoRedo;
            this.simulationManager = simulationManager;
        }

        /// <summary>
        /// These are the property names treated as connector route and text-style attributes.
        /// </summary>
        private readonly HashSet<string> connectorProperties = new HashSet<string> { "Route", "DirectionArrow", "ConnectorColor", "ConnectorStyle", "ConnectorThickness", "FontFamily", "FontSize", "FontBold", "FontItalic", "Underline", "ObjectTextColor", "Margin", "Offset", "VerticalAlignment", "HorizontalAlignment"};


        public UpdateUoWProcessor(ISimulationManager simulationManager, UnitOfWorkMsg uow = null, IEnumerable<IUOWProvider> providers = null, IEnumerable<Lazy<IUOWPayloadRunner, IUOWPayloadRunnerMetadata>> runners = null, IExperimentalFeatures experimentalFeatures = null)
        {
            this.removeItemsDecoder = new RemoveItemsDecoder(this);
            this.simulationManager = simulationManager;
            this.experimentalFeatures = experimentalFeatures;
            // Without a unit of work, primaryKey and handleKey keep their defaults, and work
            // becomes an empty message.
            if (uow != null)
            {
                this.work = uow;
                this.primaryKey = new PrimaryKey(this.work.Namespace, this.work.NameKey);
                this.handleKey = simulationManager.GetNewHandleKey(this.work.Namespace, this.work.TopObjectId, this.work.ObjectId);
            }
            else
            {
                this.work = new UnitOfWorkMsg();
            }

            // Set the parser dictionary.
            var simulationMessageParsers = new IUowSimulationMessageParser[]{ new UowReferencedLibrariesParser(), new UowSimulationFlagsParser()};
            this.simulationMessageParsers = simulationMessageParsers.ToDictionary(b => b.MessageType);

            // ToDictionary throws if two providers share an ItemType or two runners share a
            // PayloadType.
            UowProviders = providers == null ? new Dictionary<string, IUOWProvider>() : providers.ToDictionary(b => b.ItemType);
            UowRunners = runners == null ? new Dictionary<Type, IUOWPayloadRunner>() : runners.ToDictionary(b => b.Metadata.PayloadType, b => b.Value);
        }

        public bool IsRepositoryLibraryUpdate()
        {
            // Library updates count only in a library namespace and only when the payload has
            // removed, new or dirty items.
            if (!this.handleKey.InLibraryNamespace)
            {
                return false;
            }
            return this.work.RemovedItems != null || this.work.NewItems != null || this.work.DirtyItems != null;
        }

        private static void UpdateRevision(ISimulationInternal simulation)
        {
            // A null simulation is skipped and no revision number changes.
            if (simulation != null)
            {
                simulation.Revision++;
            }
        }
        #region XML Work Methods

        /// <summary>
        /// Convert the models - show, hide, make or remove.
        /// </summary>
        /// <param name="modelConversionData">Represents the model conversion data.</param>
        /// <param name="flowsheet">Represents the flowsheet IFlowsheet.</param>
        /// <param name="snapshot">Represents the undo redo snapshot.</param>
        /// <param name="convertedModels">Represents the converted models list.</param>
        /// <param name="modelsInSeries">Represents the models in series list.</param>
        /// <returns>An analyzed and solved result.</returns>
        [MustUseReturnValue]
        private static Task<AnalyzeAndSolveResult> ConvertModelsGetConvertModelInSeries(ModelConversionData modelConversionData, IFlowsheet flowsheet, IHintedSnapshot snapshot, out IList<long> convertedModels, out IList<string> modelsInSeries)
        {
            convertedModels = null;
            modelsInSeries = null;

            Task<AnalyzeAndSolveResult> task = null;
            var action = modelConversionData.Action;
            switch (action)
            {
                case MessageType.HideModel:
                    // Only HideModel reports models in series, and its modelConversionErrors
                    // output is not used. Show, Make and Remove get an empty series list so that
                    // later checks never see null.
                    task = flowsheet.HideModelById(modelConversionData.ModelIds, snapshot, out convertedModels, out modelsInSeries, out var modelConversionErrors);
                    break;
                case MessageType.ShowModel:
                    task = flowsheet.ShowModelById(modelConversionData.ModelIds, snapshot, out convertedModels);
                    modelsInSeries = new List<string>();
                    break;
                case MessageType.MakeModel:
                    task = flowsheet.MakeModelById(modelConversionData.ModelIds, modelConversionData.UsingModelTypeName, snapshot, out convertedModels);
                    modelsInSeries = new List<string>();
                    break;
                case MessageType.RemoveModel:
                    task = flowsheet.RemoveModelById(modelConversionData.ModelIds, snapshot, out convertedModels);
                    modelsInSeries = new List<string>();
                    break;
            }

            // Any action not listed leaves ConvertedModelIds null and returns a task that has
            // already completed.
            modelConversionData.ConvertedModelIds = convertedModels;

            return task ?? AnalyzeAndSolveResult.CompletedTask;
        }

        /// <summary>
        /// Handle undo redo snapshot.
        /// </summary>
        /// <param name="simulation">Represents the simulation with undo redo service.</param>
        /// <returns>An IHintedSnapshot.</returns>
        private static IHintedSnapshot ConvertModelsHandleSnapshot(ISimulationInternal simulation)
        {
            // The snapshot is labelled "MakeModel" for every conversion action, and no history
            // entry is created.
            var snapshot = simulation.UndoRedoService.TakeSnapshotWithoutHistory("MakeModel");
            simulation.UndoRedoService.AttachHintedSnapshot(snapshot);
            return snapshot;
        }

        /// <summary>
        /// Check model conversion.
        /// </summary>
        /// <param name="modelConversionData">Represents the model conversion data to update.</param>
        /// <param name="modelsInSeries">Represents the models in series list.</param>
        private static void ConvertModelsCheckModelConversion(ModelConversionData modelConversionData, IList<string> modelsInSeries)
        {
            // Only HideModel can fail this way, because the other actions return an empty series
            // list.
            if (modelConversionData.Action == MessageType.HideModel &&
                CollectConversionErrors(modelsInSeries, ref modelConversionData,
                    out string errorMessage))
            {
                throw new ModelConversionException(errorMessage);
            }
        }

        /// <summary>
        /// Do undo and redo.
        /// </summary>
        /// <param name="modelConversionData">Represents the model conversion data to update.</param>
        /// <param name="simulation">Represents the simulation with undo redo service.</param>
        private static void ConvertModelsUndoRedo(ModelConversionData modelConversionData, ISimulationInternal simulation)
        {
            simulation.UndoRedoService.TrackFlowsheet(modelConversionData);
            simulation.UndoRedoService.CommitTrackChanges();
        }

        /// <summary>
        /// Add to converted models names.
        /// </summary>
        /// <param name="modelConversionData">Represents the model conversion data.</param>
        /// <param name="convertedModels">Represents the converted models list.</param>
        private static void ConvertModelsAddToConvertedModelNames(ModelConversionData modelConversionData, IList<string> convertedModels)
        {
            foreach (var model in convertedModels)
            {
                modelConversionData.ConvertedModelNames.Add(model);
            }
        }

        /// <summary>
        /// Collect conversion errors.
        /// </summary>
        /// <param name="modelsInSeries">
        /// Represents the models in series which contains port and connection model between 2 port models.
        /// </param>
        /// <param name="modelConversionData">Represents the model conversion data to update.</param>
        /// <param name="errorMessage">Represents the returned error message.</param>
        /// <returns>true when there are conversion error, false otherwise.</returns>
        private static bool CollectConversionErrors(IList<string> modelsInSeries, ref ModelConversionData modelConversionData, out string errorMessage)
        {
            errorMessage = string.Empty;
            // Any model in series means failure. Names go into SkippedModelNames and into a
            // comma-separated list with no trailing comma. Example: ["A","B"] adds "A, B" after
            // the header.
            var count = modelsInSeries.Count;
            var containsErrorMessage = count > 0;
            if (containsErrorMessage)
            {
                var sb = new StringBuilder();
                sb.AppendLine($"The following models could not be hidden as they are in series with other connection models.  To hide these models, either Remove or Show the adjacent connection models:\n");
                for (var i = 0; i < count; i++)
                {
                    var modelName = modelsInSeries[i];

                    // Degenerate technical debt implementation. Should use an error object in convertedModel.
                    modelConversionData.SkippedModelNames.Add(modelName);
                    sb.Append($"{modelName}");
                    if ((i + 1) == count)
                    {
                        break;
                    }

                    sb.Append(", ");
                }

                errorMessage = sb.ToString();
            }

            return containsErrorMessage;
        }

        [MustUseReturnValue]
        private Task<AnalyzeAndSolveResult> ConnectTwoModels(ConnectTwoModelsData connectTwoModelsData, ISimulationInternal simulation, bool syncMode, bool solveAndSaveSim = true)
        {
            this.ConnectTrack(connectTwoModelsData, simulation);
            connectTwoModelsData.FromPort = SimObjectNameParser.RemoveLastIndexerIfAny(connectTwoModelsData.FromPort);
            connectTwoModelsData.ToPort = SimObjectNameParser.RemoveLastIndexerIfAny(connectTwoModelsData.ToPort);

            string connectorName = connectTwoModelsData.ConnectorName;
            // A non-empty connector name turns off connection-model template validation for this
            // connect. In sync mode it is reset to false after the connect; in non-sync mode it
            // stays set.
            simulation.NoConnectionModelTemplateValidation = !string.IsNullOrEmpty(connectorName);

            // The connect runs after tracking has started and before the commit, so one undo step
            // covers the connect and the renaming of the connector.
            var task = this.ModelsConnect(connectTwoModelsData, syncMode, solveAndSaveSim, ref connectorName, simulation);

            // Uses the connector name as resolved by the connect call, which may differ from the
            // name that was requested.
            this.UpdateConnectorName(connectTwoModelsData, connectorName);

            // The clients get the connector with the name it was given, as they get an added model.
            this.GetSessionService().NotifyClients(simulation, this.work);
            CommitTrackChanges(simulation);
            return task;
        }

        /// <summary>
        /// Models connect.
        /// </summary>
        /// <param name="connectTwoModelsData">Represents the ConnectTwoModelsData data.</param>
        /// <param name="syncMode">Represents the sync mode.</param>
        /// <param name="solveAndSaveSim">Represents the flag if we should save simulation after connection succeeded or not.</param>
        /// <param name="connectorName">
        /// Represents the retrieved connector name when the previous connector name was at the graphical object
        /// and not at the simulation model object level.
        /// </param>
        /// <param name="simulation">Represents the simulation interface.</param>
        /// <returns>An analyze and solve result.</returns>
        [MustUseReturnValue]
        private Task<AnalyzeAndSolveResult> ModelsConnect(ConnectTwoModelsData connectTwoModelsData, bool syncMode, bool solveAndSaveSim, ref string connectorName, ISimulationInternal simulation)
        {
            var task = AnalyzeAndSolveResult.CompletedTask;

            // Async call (M3.0 GUI does this).
            if (!syncMode)
            {
                return this.ModelsConnectNonSync(connectTwoModelsData, ref connectorName, simulation);
            }

            // For the unit tests (ConnectShowingUnitTest.ConnectXmlConnectionModel90PercentUnitTest)
            // and the sync service.
            return task.With(this.ModelsConnectSyncMode(connectTwoModelsData, solveAndSaveSim, ref connectorName, simulation));
        }

        /// <summary>
        /// Models connect.
        /// </summary>
        /// <param name="connectTwoModelsData">Represents the ConnectTwoModelsData data.</param>
        /// <param name="connectorName">
        /// Represents the retrieved connector name when the previous connector name was at the graphical object and not at the simulation model object level.
        /// </param>
        /// <param name="simulation">Represents the simulation interface.</param>
        /// <returns>An analyzed and solved result.</returns>
        [MustUseReturnValue]
        private Task<AnalyzeAndSolveResult> ModelsConnectNonSync(ConnectTwoModelsData connectTwoModelsData, ref string connectorName, ISimulationInternal simulation)
        {
            // An earlier true value is kept, and the NoTemplateValidation flag can only turn
            // validation off further. Any non-empty string counts as set.
            if (!simulation.NoConnectionModelTemplateValidation)
            {
                simulation.NoConnectionModelTemplateValidation = !string.IsNullOrEmpty(connectTwoModelsData.NoTemplateValidation);
            }

            IPortConnector connectorModel = null;
            // The lookup result is not checked. A missing handle leaves simObject null, and a
            // non-null object that is not an IPortConnector makes the cast throw.
            simulation.PrimaryKeyDictionary.TryGetValueFromHandle(connectTwoModelsData.ConnectorObjectId, out var simObject);
            connectorModel = (IPortConnector)simObject;
            // connectorName and connectorModel are passed by ref, and the values written back are
            // used for the positions and returned to the caller.
            var task = this.simulationManager.ConnectTwoModelsAsync(this.sessionId, connectTwoModelsData.SimulationName, connectTwoModelsData.FromPort, connectTwoModelsData.ToPort, ref connectorName, connectTwoModelsData.UsingModelTypeName, ref connectorModel);
            SetConnectorProperties(connectTwoModelsData, connectorName, simulation.MainIFlowsheet, connectTwoModelsData.FromReference, connectTwoModelsData.ToReference, (IModelBase)connectorModel);

            return task;
        }

        /// <summary>
        /// Models connect in sync mode.
        /// </summary>
        /// <param name="connectTwoModelsData">Represents the ConnectTwoModelsData data.</param>
        /// <param name="solveAndSaveSim">Represents the flag if we should save simulation after connection succeeded or not.</param>
        /// <param name="connectorName">
        /// Represents the retrieved connector name when the previous connector name was at the graphical object and not at the simulation model object level.
        /// </param>
        /// <param name="simulation">Represents the simulation interface.</param>
        /// <returns>The save result.</returns>
        [MustUseReturnValue]
        private Task<Saved> ModelsConnectSyncMode(ConnectTwoModelsData connectTwoModelsData, bool solveAndSaveSim, ref string connectorName, ISimulationInternal simulation)
        {
            simulation.PrimaryKeyDictionary.TryGetValueFromHandle(connectTwoModelsData.ConnectorObjectId, out var simObject);
            // A Submodel handle is first wrapped in a connection model on the main flowsheet under
            // the given connector name.
            if (simObject is NewCode.Submodel)
            {
                simObject = ((NewCode.Flowsheet)simulation.MainIFlowsheet).AddConnectionModel(connectorName, (IModelBase)simObject);
            }

            var portConnector = simObject as IPortConnector;
            // The result of ConnectTwoModels replaces the connector found above. Saving is skipped
            // inside the call when solveAndSaveSim is true, because the save happens below
            // instead.
            portConnector = this.simulationManager.ConnectTwoModels(this.sessionId, connectTwoModelsData.SimulationName, connectTwoModelsData.FromPort, connectTwoModelsData.ToPort, ref connectorName, connectTwoModelsData.UsingModelTypeName, connectTwoModelsData.HiddenModelName, !solveAndSaveSim);
            SetConnectorProperties(connectTwoModelsData, connectorName, simulation.MainIFlowsheet, connectTwoModelsData.FromReference, connectTwoModelsData.ToReference, (IModelBase)portConnector);

            // Graphical information is copied from the first new item, or else from the first
            // dirty item. Other items in the payload are not used here.
            if (this.work.NewItems != null)
            {
                NewCode.GraphicalContainer.UpdateNewInstanceWithGraphicalInformation(this.work.NewItems[0], portConnector);
            }
            else if (this.work.DirtyItems != null)
            {
                NewCode.GraphicalContainer.UpdateNewInstanceWithGraphicalInformation(this.work.DirtyItems[0], portConnector);
            }

            // When solveAndSaveSim is false, a completed SolvedSuccessfully result is returned
            // without saving.
            var task = Task.FromResult(Saved.SolvedSuccessfully);
            if (solveAndSaveSim)
            {
                task = simulation.Save(false);
            }

            simulation.NoConnectionModelTemplateValidation = false;

            return task;
        }

        private static void SetConnectorProperties(ConnectTwoModelsData connectTwoModelsData, string connectorName, IFlowsheet flowsheet, string fromReference, string toReference, IModelBase portConnector)
        {
            flowsheet.SetPortConnectorPositions(connectorName, "ParentCanvas", connectTwoModelsData.Positions, fromReference, toReference, connectTwoModelsData.Strings, portConnector);
            // The owner flowsheet id is set on the connector's first canvas object and, for
            // connection models, also on the referenced model's parent canvas when that model
            // exists.
            portConnector.GraphicalContainer.FirstCanvasGraphicalObject().SetOwnerGraphicalFlowsheetId(connectTwoModelsData.GraphicalProperties.OwnerFlowsheetId);

            if (portConnector is IConnectionModel connectionModel)
            {
                // This is a direct cast, so a referenced instance that is not an
                // IGraphicalContainer throws. The "?." only guards against null.
                var referencedModel = (IGraphicalContainer)connectionModel.ReferencedModelInstance;
                referencedModel?.GetOrCreateParentCanvas().SetOwnerGraphicalFlowsheetId(connectTwoModelsData.GraphicalProperties.OwnerFlowsheetId);
            }
        }

        private void ConnectTrack(ConnectTwoModelsData connectTwoModelsData, ISimulationInternal simulation)
        {
            // Per-item tracking is used only when the payload holds more than one new item and
            // undo/redo tracking is allowed. Every other case, including a single new item, tracks
            // the whole flowsheet.
            if (this.work.NewItems != null && this.work.NewItems.Length > 1 && this.canTrackUndoRedo)
            {
                TrackWorkItems(connectTwoModelsData, simulation);
                return;
            }

            TrackFlowsheet(simulation);
        }

        /// <summary>
        /// Update connector name.
        /// </summary>
        /// <param name="connectTwoModelsData">Represents the ConnectTwoModelsData.</param>
        /// <param name="connectorName">Represents the connector name.</param>
        private void UpdateConnectorName(ConnectTwoModelsData connectTwoModelsData, string connectorName)
        {
            // With several new items, the connector item is found by its AutoConnectionId and left
            // alone if none matches. With exactly one new item, that item is taken to be the
            // connector and gets the resolved name.
            if (this.work.NewItems != null && this.work.NewItems.Length > 1)
            {
                var connectorWorkItemMessage = this.GetConnectorWorkItem(connectTwoModelsData);
                if (connectorWorkItemMessage != null)
                {
                    connectorWorkItemMessage.Name = connectorName;
                }
            }
            else if (this.work.NewItems != null)
            {
                this.work.NewItems[0].Name = connectorName;
            }
        }

        /// <summary>
        /// Get connector work item message.
        /// </summary>
        /// <param name="connectTwoModelsData">Represents the ConnectTwoModelsData.</param>
        /// <returns>An ItemMsg.</returns>
        private ItemMsg GetConnectorWorkItem(ConnectTwoModelsData connectTwoModelsData)
        {
            // Matches any string value equal to AutoConnectionId, whatever its key. Items without
            // Strings are skipped, and the first match wins.
            return this.work.NewItems.FirstOrDefault(p => p.Strings != null && p.Strings.Values.Any(m => m == connectTwoModelsData.AutoConnectionId));
        }

        /// <summary>
        /// Get updated connector work item message.
        /// </summary>
        /// <param name="connectTwoModelsData">Represents the ConnectTwoModelsData.</param>
        /// <returns>An ItemMsg.</returns>
        private ItemMsg GetUpdatedConnectorWorkItem(ConnectTwoModelsData connectTwoModelsData)
        {
            return this.work.DirtyItems.FirstOrDefault(p => p.Name == connectTwoModelsData.ConnectorName);
        }

        /// <summary>
        /// Disconnect port connection.
        /// </summary>
        /// <param name="disconnectPortConnectionData">Represents the DisconnectPortConnectionData.</param>
        /// <param name="saveSim">Represents the flag if we should save simulation.</param>
        /// <returns>A task.</returns>
        [MustUseReturnValue]
        private Task<Saved> DisconnectPortConnection(DisconnectPortConnectionData disconnectPortConnectionData, bool saveSim = true)
        {
            var portConnectionName = disconnectPortConnectionData.PortConnectionName;
            var simulation = this.FindSimulation(disconnectPortConnectionData.SimulationName);
            if (simulation == null)
            {
                return Task.FromResult(Saved.SolvedSuccessfully);
            }

            // Tracking starts before the disconnect, and clients are notified before the commit
            // and the save. A simulation that is not found counts as success and nothing is
            // changed.
            TrackFlowsheet(simulation);

            DisconnectPortConnectionDisconnect(disconnectPortConnectionData, simulation.MainIFlowsheet, portConnectionName);

            this.GetSessionService().NotifyClients(simulation, this.work);
            CommitTrackChanges(simulation);
            return DisconnectPortConnectionSave(saveSim, simulation);
        }

        private static void DisconnectPortConnectionDisconnect(DisconnectPortConnectionData disconnectPortConnectionData, IFlowsheet flowsheet, string portConnectionName)
        {
            flowsheet.Owner.PrimaryKeyDictionary.TryGetValueFromHandle(disconnectPortConnectionData.PortConnectionObjectId, out var portConnectionObject);
            flowsheet.DisconnectPortConnection((IPortConnector)portConnectionObject, disconnectPortConnectionData.PortName, disconnectPortConnectionData.PortValue, true);

            // After a disconnect the connector keeps its route points but has no from and to
            // references.
            flowsheet.SetPortConnectorPositions(portConnectionName, "ParentCanvas", disconnectPortConnectionData.Positions, string.Empty, string.Empty, null, (IModelBase)portConnectionObject);
        }

        [MustUseReturnValue]
        private Task<Saved> DisconnectPortConnectionSave(bool saveSim, ISimulationInternal simulation)
        {
            if (!saveSim)
            {
                return Task.FromResult(Saved.SolvedSuccessfully);
            }

            // With the "SyncSave" experimental feature on, FfSave is used instead of
            // simulation.Save(true).
            if (simulation.ExperimentalFeatures.IsExperimentalFeatureOn("SyncSave"))
            {
                return FfSave(simulation);
            }

            return simulation.Save(true);
        }

        /// <summary>
        /// Set port connector positions.
        /// </summary>
        /// <param name="setPortConnectorPositionsData">Represents the SetPortConnectorPositionsData.</param>
        [MustUseReturnValue]
        private Task<Saved> SetPortConnectorPositions(SetPortConnectorPositionsData setPortConnectorPositionsData)
        {
            var simulationName = setPortConnectorPositionsData.SimulationName;
            var simulation = this.FindSimulation(simulationName);
            if (simulation != null)
            {
                var flowsheet = simulation.MainIFlowsheet;
                TrackFlowsheet(simulation);
                var portConnectorName = setPortConnectorPositionsData.PortConnectionName;
                var parentCanvasName = setPortConnectorPositionsData.GraphicalObjectName;
                var points = setPortConnectorPositionsData.Positions;
                IModelBase modelBase = null;
                simulation.PrimaryKeyDictionary.TryGetValueFromHandle(setPortConnectorPositionsData.PortConnectionObjectId, out var simObject);
                modelBase = (IModelBase)simObject;
                // The connector object is looked up by handle. A handle that is not found passes
                // null as the model.
                flowsheet.SetPortConnectorPositions(portConnectorName, parentCanvasName, points, setPortConnectorPositionsData.FromReference, setPortConnectorPositionsData.ToReference, null, modelBase);
                this.GetSessionService().NotifyClients(simulation, this.work);
                CommitTrackChanges(simulation);
                return simulation.Save(false);
            }

            return Task.FromResult(Saved.SolvedSuccessfully);
        }

        #endregion XML Work Methods

        #region Utility

        private bool IsLayoutPositionChange()
        {
            foreach (var dirtyItem in DirtyItemsWithImplementation())
            {
                if (dirtyItem.Doubles != null)
                {
                    // Returns true on the first dirty item with a Doubles key that is a listed
                    // position property or ends with a listed suffix. Suffixes are compared
                    // ordinally, so case and culture must match exactly.
                    if (dirtyItem.Doubles.Keys.Any(key => PositionChangeStrGraphicalProperties.Contains(key) || PositionChangeStrGraphicalPropertiesSuffix.Any(b => key.EndsWith(b, StringComparison.Ordinal))))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the style change from stg.
        /// </summary>
        /// <returns>true/false</returns>
        private bool IsConnectorStyleChange()
        {
            // Unlike IsLayoutPositionChange, this walks every dirty item and not only those with
            // an implementation. The first item without Strings, or one that is not a "Model",
            // ends the scan with false even if a later item is a style change, so item order
            // matters. A null DirtyItems throws here.
            foreach (var dirtyItem in this.work.DirtyItems)
            {
                // Example: items [Model without Strings, Model with a style key] give false, while
                // the reverse order gives true.
                if (dirtyItem.Strings == null || dirtyItem.ItemType != "Model")
                {
                    return false;
                }
                if (StyleChangeStrGraphicalProperties.Any(dirtyItem.Strings.ContainsKey))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The function takes the dirty items from the Unit of Work message.
        /// </summary>
        /// <param name="result">The resulting event args so far.</param>
        /// <returns>LayoutChangeGraphicalAttributeData message type.</returns>
        private MessageType ParseDirtyItemsForConnectorStyleChange(out IBaseSimulationData result)
        {
            var parsed = new LayoutChangeGraphicalAttributeData(this.ExtractSimulationNameFromWorkItem());

            foreach (var dirtyItem in this.work.DirtyItems)
            {
                AddModelGraphicalData(parsed, dirtyItem);
            }

            result = parsed;
            return MessageType.LayoutChangeGraphicalAttributeData;
        }

        /// <summary>
        /// Add to layout change graphical attribute data given dirty item.
        /// </summary>
        /// <param name="parsed">Represents the GraphicalData representing the change from layout in order to try to add the parsed dirtyItem.</param>
        /// <param name="dirtyItem">Represents the dirty item.</param>
        private static void AddLayoutChangeGraphicalAttributeData(LayoutChangeGraphicalAttributeData parsed, ItemMsg dirtyItem)
        {
            var parsedItem = new ChangeGraphicalAttributeData
            {
                InstanceName = dirtyItem.Name,
                ItemType = dirtyItem.ItemType,
                Handle = dirtyItem.ObjectId
            };
            var dirtyItemDoubles = dirtyItem.Doubles;
            var dirtyItemStrings = dirtyItem.Strings;
            if (UOWDataParsers.ParseChangeLayout.TryParse(parsedItem, dirtyItemStrings, dirtyItemDoubles))
            {
                parsed.LayoutChangeGraphicalData.Add(parsedItem);
            }
        }

        /// <summary>
        /// Determines whether the string dictionary contains a connector work item.
        /// </summary>
        /// <param name="stringDict">Represents the string dictionary.</param>
        /// <returns>True when the string dictionary contains a connector otherwise, false.</returns>
        private static bool IsStringDictionaryContainsConnectorWork(Dictionary<string, string> stringDict)
        {
            return stringDict.Any(s => s.Value == "Connector" || s.Key == "FromPort" || s.Key == "ToPort");
        }

        #endregion Utility

        #region Process Connectors

        /// <summary>
        /// Process new connectors in the unit of work payload.
        /// </summary>
        /// <param name="result">The connect string result (either the SetConnectionWorked or SetConnectionFailed message).</param>
        private void ProcessNewConnectorMessages(object result)
        {
            // Make sure we have new items.
            if (!work.HasNewItems())
            {
                return;
            }

            // Get all new connectors in my item list.
            this.ProcessConnectorItemMessage(this.work.NewItems, result);
        }

        /// <summary>
        /// Process dirty connectors in the unit of work payload.
        /// </summary>
        /// <param name="result">The connect string result (either the SetConnectionWorked or SetConnectionFailed message).</param>
        private void ProcessDirtyConnectorMessages(object result)
        {
            // Make sure we have dirty items.
            if (!work.HasDirtyItems())
            {
                return;
            }

            // Get all dirty connectors in my item list.
            this.ProcessConnectorItemMessage(this.work.DirtyItems, result);
        }

        /// <summary>
        /// Process all item messages to find connectors.
        /// </summary>
        /// <param name="itemMsgs">Represents the item payload.</param>
        /// <param name="result">The connect string result (either the SetConnectionWorked or SetConnectionFailed message).</param>
        private void ProcessConnectorItemMessage(IReadOnlyCollection<ItemMsg> itemMsgs, object result)
        {
            // An item counts as connector work when any string value is "Connector" or it has a
            // FromPort or ToPort key.
            foreach (var item in itemMsgs.Where(item => item.Strings != null && IsStringDictionaryContainsConnectorWork(item.Strings)))
            {
                this.ProcessConnector(result, item);
            }
        }

        #endregion Process Connectors
    }
}
