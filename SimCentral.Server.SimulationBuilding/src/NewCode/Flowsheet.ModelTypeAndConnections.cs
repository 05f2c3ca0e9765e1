/*
 * Changes a submodel's model type, creates, re-points and deletes port connectors, and starts
 * analyze-and-solve runs for one flowsheet. ChangeModelType builds a new ModelKernel and records
 * user-set values from the old kernel. It then tears the old kernel down, puts the new one in slot
 * 0 of the instance's kernel array, rebuilds the graphics and reapplies the recorded values before
 * solving. AddPortConnectionAsync goes through AddPortConnectionInternal to either
 * CreateNewPortConnection or UpdateExistingPortConnection, and it queues
 * AnalyzeAndSolveWithMonitor only when the connection changed and the caller asked for it.
 * DeleteModelInstance handles each object by its kind and reparses scenarios and case studies
 * once, after the loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.RuleEngine;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Saving;
using JetBrains.Annotations;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Engineering.Connections;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.SimulationBuilding.Engineering.Equations;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Resources;
using IGraphicalContainer = SimCentral.Server.SimulationBuilding.Interfaces.IGraphicalContainer;

namespace NewCode
{
    public partial class Flowsheet : IInternalFlowsheet, IIntModelBase, IModelBase, IModelInstance, ISimObject,
        Ixvoto.Utilities.DependencyContainer.IDataExtension, IGraphicalContainer, IFlowsheet,
        ISystemObjectsContainer, IFlowSheetCopyPaste, IErrorState, IModelKernelProvider
    {
        /// <summary>
        /// Returns without any change when the name does not resolve to a Submodel or the type name
        /// is unknown. The order matters: graphical data and user-set values are captured from the
        /// old kernel, and reconnect info is taken before the old kernel is disconnected. Only then
        /// is the old kernel torn down and the new one rebuilt, so nothing reads a kernel that has
        /// already been deleted.
        /// </summary>
        public void ChangeModelType(string modelInstanceName, string modelTypeName)
        {
            // Rebuilds the instance's graphical container from the new type's library container.
            // It carries over every old graphical object except "ParentCanvas" and "Icons", and
            // then restores the saved graphical strings onto the first canvas object.
            void ChangeTheCanvasGraphicalObjectBasedOnModelType(string newModelTypeName, Submodel smInstance, ILmModelBase lmType,
                GraphicalProperties gp, IReadOnlyDictionary<string, string> strings, ModelKernel newMk)
            {
                bool hasParentCanvas = smInstance.GraphicalContainer.GraphicalObjectsDictionary.ContainsKey("ParentCanvas");
                // The Where query is lazy, but its source dictionary is read when Where is called,
                // so the loop below still walks the old container's objects after the container
                // has been replaced.
                IEnumerable<KeyValuePair<string, ICanvasGraphicalObject>> otherGraphicalObjects =
                    smInstance.GraphicalContainer.GraphicalObjectsDictionary.Where(item =>
                    {
                        string key = item.Key;
                        return key != "ParentCanvas" && key != "Icons";
                    });

                smInstance.GraphicalContainer = new GraphicalContainer(smInstance,
                    (SimCentral.Server.LibraryManagement.Engineering.Graphical.GraphicalContainer)lmType, gp);
                NewCode.GraphicalContainer.SelectIcon(newMk, Simulation);
                // The new container may hold a "ParentCanvas" entry; it is dropped when the old
                // container had none, so the instance keeps its earlier parent-canvas state.
                if (!hasParentCanvas)
                {
                    smInstance.GraphicalContainer.GraphicalObjectsDictionary.Remove("ParentCanvas");
                }

                foreach (KeyValuePair<string, ICanvasGraphicalObject> pair in otherGraphicalObjects)
                {
                    // Each kept object is copied onto this instance under its old key, and its
                    // Revision is raised so the copy counts as changed.
                    ICanvasGraphicalObject copy = (ICanvasGraphicalObject)((SimCentral.Server.SimulationBuilding.Engineering.Graphical.GraphicalObject)pair.Value)
                        .CopyItem(smInstance, pair.Key);
                    smInstance.GraphicalContainer.GraphicalObjectsDictionary.Add(pair.Key, copy);
                    ((ISimObject)copy).Revision++;
                }

                ICanvasGraphicalObject canvasGraphicalObject = smInstance.FirstCanvasGraphicalObject();
                // A null strings dictionary skips the restore, but the first canvas object's
                // Revision is still raised below.
                if (strings != null)
                {
                    foreach (KeyValuePair<string, string> entry in strings)
                    {
                        canvasGraphicalObject.SetSValue(entry.Key, entry.Value);
                    }
                }

                ((ISimObject)canvasGraphicalObject).Revision++;
            }

            Submodel modelInstance = FindModelInstance(modelInstanceName) as Submodel;
            if (modelInstance == null)
            {
                return;
            }

            ILmModelBase newModelType = Simulation.FindModelType(modelTypeName);
            if (newModelType == null)
            {
                return;
            }

            // A model still in DynamicsMode.None is moved to SteadyState before the kernel is
            // rebuilt.
            modelInstance.RequiredLicenseName = null;
            if (Simulation.CurrentDynamicsMode == DynamicsMode.None)
            {
                Simulation.CurrentDynamicsMode = DynamicsMode.SteadyState;
            }

            // Captured now because the local function replaces the graphical container, and these
            // values would be lost otherwise.
            Dictionary<string, string> graphicalStrings = modelInstance.GetGraphicalStrings();
            GraphicalProperties graphicalProperties = GraphicalPropertiesExtension.GetGraphicalProperties(modelInstance);
            ((SimplifiedModelType)modelInstance.Type).ModelType = modelTypeName;
            // The old type is kept so that it can be restored briefly during teardown further
            // down.
            ILmModelBase oldModelType = modelInstance.SourceModelType;
            modelInstance.SetModelTypeSource(Simulation, newModelType, false);

            // The new kernel takes index 0, matching the slot it replaces in modelKernels at the
            // later assignment.
            ModelKernel newModelKernel = new ModelKernel(Simulation, modelInstance, 0, null, null);
            newModelKernel.SetType(Simulation, false);
            ModelKernel[] modelKernels = modelInstance.Arr.Element;
            ModelKernel oldModelKernel = modelKernels[0];

            // User-set variables and parameters are recorded from the old kernel. Parameters are
            // applied to the new kernel once here and again after the instantiation handlers run,
            // and variables are applied only at that later point.
            ModelUserSpecifiedVarsParamsHelper userSpecifiedValuesHelper = new ModelUserSpecifiedVarsParamsHelper();
            userSpecifiedValuesHelper.RecordVariableValuesSetByUserFromModel(Simulation, oldModelKernel);
            userSpecifiedValuesHelper.RecordParameterValuesSetByUserFromModel(oldModelKernel);
            userSpecifiedValuesHelper.UpdateParameterValuesSetByUserFromModel(Simulation, newModelKernel, false);

            // Port connections are gathered while the old kernel is still connected, so that
            // RestoreSystemVariablesFromNewModelType can reconnect them to the new kernel.
            IList<(string, string, IPortConnector)> portConnections = GetReconnectInfoAndDeleteSubmodelInNewType(oldModelKernel, newModelKernel, newModelType);

            // The old type source is restored only for the teardown, so the disconnect, PreDelete
            // and delete handlers run while the instance still reports its old type. The new type
            // is set again right after. The disconnect passes solve = false, so no solve runs
            // partway through the swap.
            modelInstance.SetModelTypeSource(Simulation, oldModelType, false);
            DisconnectConnectorAndUpdateConnectorPosition(oldModelKernel, false, null);
            oldModelKernel.PreDelete(Simulation);
            HandleModelDelete(oldModelKernel);
            modelInstance.SetModelTypeSource(Simulation, newModelType, false);
            // Only element 0 of the kernel array is replaced; any other elements stay as they
            // were.
            modelKernels[0] = newModelKernel;

            ChangeTheCanvasGraphicalObjectBasedOnModelType(modelTypeName, modelInstance, newModelType, graphicalProperties, graphicalStrings, newModelKernel);
            RestoreSystemVariablesFromNewModelType(modelInstance, portConnections);
            InvokeModelInstantiationHandlers(modelInstance);

            // Reapplied after InvokeModelInstantiationHandlers so that user values override
            // anything the handlers set. Clear then drops the recorded state.
            userSpecifiedValuesHelper.UpdateParameterValuesSetByUserFromModel(Simulation, newModelKernel, false);
            userSpecifiedValuesHelper.UpdateVariableValuesSetByUserFromModel(Simulation, newModelKernel);
            userSpecifiedValuesHelper.Clear();

            modelInstance.ModelTypeDeleted = false;
            modelInstance.Revision++;
            newModelKernel.Revision++;

            // Equations are checked, the solution is marked as needing a solve, and
            // AnalyzeAndSolve runs at once with the negated GetNeedsSolving result as its second
            // argument.
            Simulation.CheckFlowsheetEquations(true);
            Simulation.SolnSimulation.NeedsSolving = true;
            Simulation.AnalyzeAndSolve((WorkInProgress)null, !Simulation.GetNeedsSolving());
        }

        public void ChangeVariable(IVariableInstance variable, string propertyName, string arrayIndexName = null)
        {
            // A change to DisplayUnits, matched case-insensitively, returns without updating the
            // simulation solution.
            if (string.Equals(propertyName, "DisplayUnits", StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            Simulation.UpdateSimulationSolutionForChangeVariable(variable, propertyName, arrayIndexName);
        }

        public LmModelBase FindModelType(string modelType)
        {
            return Simulation.FindModelType(modelType) as LmModelBase;
        }

        /// <summary>
        /// When the connection did not change, or bAnalyzeSolveAndSave is false, the method returns
        /// an already completed result whose saved task yields Saved.None. Otherwise it marks the
        /// top object for analyze and solve and passes AnalyzeAndSolveWithMonitor to StartNew.
        /// </summary>
        [MustUseReturnValue]
        public Task<AnalyzeAndSolveResult> AddPortConnectionAsync(string fromPort, string toPort, ref string connectorName,
            string usingModelTypeName, ref IPortConnector portConnector, bool bAnalyzeSolveAndSave = true, string hiddenModelName = null)
        {
            bool connectionChanged = AddPortConnectionInternal(fromPort, toPort, ref connectorName, usingModelTypeName, ref portConnector, hiddenModelName);
            if (bAnalyzeSolveAndSave && connectionChanged)
            {
                Simulation.SetNeedsSolveAnalyzeForTopObject(true, true, false);
                return StartNew(new Func<AnalyzeAndSolveResult>(AnalyzeAndSolveWithMonitor));
            }

            return AnalyzeAndSolveResult.CompletedTask.With(Task.FromResult(Saved.None));
        }

        private bool AddPortConnectionInternal(string fromPort, string toPort, ref string connectorName, string usingModelTypeName,
            ref IPortConnector portConnector, string hiddenModelName)
        {
            // The port type is taken from the first port matched by fromPort, or by toPort when
            // fromPort is null. It stays null when nothing matches, and the graphical update then
            // does nothing.
            string portPath = fromPort ?? toPort;
            List<PortXHandle> ports = Model.FindPorts(portPath, portPath == null ? null : SimObjectNameParser.NameSplitterIndex(portPath), null, null);
            ILmModelBase portType = ports.Count > 0 ? ports[0].Port.SourceModelType : null;
            // A null connector always means creation and always reports a change. An existing
            // connector is re-pointed instead, and that path can report false.
            if (portConnector == null)
            {
                CreateNewPortConnection(fromPort, toPort, ref connectorName, usingModelTypeName, ref portConnector, hiddenModelName, portType);
                return true;
            }

            return UpdateExistingPortConnection(fromPort, toPort, portConnector, portType);
        }

        /// <summary>
        /// Works on each end whose new path differs from the current one, compared
        /// case-insensitively. It disconnects that end and throws RulesValidationException when the
        /// target is a single port that already has a connector. It then points the end at the new
        /// path. Both ends are handled before Connect runs.
        /// </summary>
        private bool UpdateExistingPortConnection(string newFromPort, string newToPort, IPortConnector portConnector, ILmModelBase portType)
        {
            if (newFromPort != null && !newFromPort.Equals(portConnector.FromPortRelativePath, StringComparison.OrdinalIgnoreCase))
            {
                if (((Connector)portConnector).FromPortModel != null)
                {
                    ((Connector)portConnector).Disconnect(Simulation, "FromPort", "<FromPath>");
                }

                List<PortXHandle> fromPorts = Model.FindPorts(newFromPort, SimObjectNameParser.NameSplitterIndex(newFromPort), null, null);
                // A ConnectorId of -1 on element 0 marks a free port; any other value on a single
                // port means it is already taken.
                if (fromPorts.Count > 0 && PortSvc.IsSinglePort(fromPorts[0].Port) && fromPorts[0].Port.Arr.Element[0].ConnectorId != -1L)
                {
                    throw new RulesValidationException(StringResources.InvalidMultiPortConnection.FormatWith("From", newFromPort));
                }

                portConnector.FromPort = new RelativeKey((ISimObject)SourceModelType, new[] { newFromPort });
            }

            if (newToPort != null && !newToPort.Equals(portConnector.ToPortRelativePath, StringComparison.OrdinalIgnoreCase))
            {
                // When the connector's from-model type name differs from portType's name (ordinal
                // comparison), the to end is left alone and the method returns false, so no solve
                // is queued.
                if (portConnector.FromPortModel != null && portType != null &&
                    !string.Equals(((ISimObject)((ModelKernel)((Connector)portConnector).FromPortModel).SourceModelType).Name,
                        ((ISimObject)portType).Name, StringComparison.Ordinal))
                {
                    return false;
                }

                if (((Connector)portConnector).ToPortModel != null)
                {
                    ((Connector)portConnector).Disconnect(Simulation, "ToPort", "<ToPath>");
                }

                List<PortXHandle> toPorts = Model.FindPorts(newToPort, SimObjectNameParser.NameSplitterIndex(newToPort), null, null);
                if (toPorts.Count > 0 && PortSvc.IsSinglePort(toPorts[0].Port) && toPorts[0].Port.Arr.Element[0].ConnectorId != -1L)
                {
                    throw new RulesValidationException(StringResources.InvalidMultiPortConnection.FormatWith("To", newToPort));
                }

                portConnector.ToPort = new RelativeKey((ISimObject)SourceModelType, new[] { newToPort });
            }

            // Connect and the graphical refresh run and true is returned even when neither path
            // differed.
            portConnector.Connect(false, false);
            UpdateConnectorGraphicalData(portConnector, portType);
            return true;
        }

        /// <summary>
        /// A taken single-port end does not stop creation. Its path is replaced by a placeholder,
        /// the connector is still built, and RulesValidationException is thrown only at the end.
        /// For example, fromPort "X.Out" on an occupied single port yields validatedFromPort
        /// "&lt;FromPath&gt;" and a later "From" error naming "X.Out".
        /// </summary>
        private void CreateNewPortConnection(string fromPort, string toPort, ref string connectorName, string usingModelTypeName,
            ref IPortConnector portConnector, string hiddenModelName, ILmModelBase portType)
        {
            string fromPortCopy = fromPort;
            string toPortCopy = toPort;
            var (validatedFromPort, validatedToPort, isFromPortSingleAndAlreadyConnected, isToPortSingleAndAlreadyConnected) =
                ValidateMultiConnectorSinglePort(fromPort, toPort);

            Submodel hiddenModel = null;
            string newConnectorName = connectorName;
            // When usingModelTypeName resolves to a type, a hidden model of that type is added,
            // synced with globals, registered in submodels and passed through the instantiation
            // handlers. The connector name comes first from hiddenModelName, then from a non-empty
            // connectorName, then from the hidden model's type name. Without such a type, an empty
            // name comes from Model.NextConnectorName.
            if (!string.IsNullOrEmpty(usingModelTypeName) && FindModelType(usingModelTypeName) != null)
            {
                hiddenModel = AddModel(usingModelTypeName, Simulation, null, null, hiddenModelName);
                Simulation.GlobalsContainer.SyncGlobalsStates((IModelBase)hiddenModel);
                hiddenModel.IsHiddenModel = true;
                if (hiddenModelName != null)
                {
                    newConnectorName = hiddenModelName;
                }
                else if (string.IsNullOrEmpty(newConnectorName))
                {
                    newConnectorName = ((ISimObject)hiddenModel.Type).Name;
                }

                submodels[hiddenModel.Name] = hiddenModel;
                InvokeModelInstantiationHandlers(hiddenModel);
            }
            else if (string.IsNullOrEmpty(newConnectorName))
            {
                newConnectorName = Model.NextConnectorName(portType);
            }

            RelativeKey fromKey = !string.IsNullOrEmpty(validatedFromPort)
                ? new RelativeKey((ISimObject)SourceModelType, new[] { validatedFromPort })
                : null;
            // The to key is set only when the to path is non-empty and IsCompatiblePortType
            // accepts the original, unvalidated fromPort and toPort; otherwise that end is left
            // unset.
            RelativeKey toKey = !string.IsNullOrEmpty(validatedToPort) && IsCompatiblePortType(fromPort, toPort)
                ? new RelativeKey((ISimObject)SourceModelType, new[] { validatedToPort })
                : null;
            LmConnection connection = new LmConnection((ISimObject)SourceModelType, newConnectorName, "Port", fromKey, toKey);

            // A count greater than zero means the connection was processed, and the new connector
            // is taken as the last entry in Model.Connectors.
            if (Model.ProcessPortConnection(connection, Simulation, usingModelTypeName, null, null, -1, true, null) > 0)
            {
                portConnector = Model.Connectors[Model.ConnectorCount - 1];
                UpdateConnectorGraphicalData(portConnector, portType);
                if (!string.IsNullOrEmpty(usingModelTypeName) && FindModelType(usingModelTypeName) != null)
                {
                    ConnectorModel connectionModel = (ConnectorModel)portConnector;
                    // The connection model's name uses the caller's original connectorName, or a
                    // unique name built from ConnectionModelNamePrefix. Its referenced instance is
                    // the hidden model's first kernel.
                    connectionModel.Name = string.IsNullOrEmpty(connectorName) ? Model.UniqueName(ConnectionModelNamePrefix) : connectorName;
                    connectionModel.ReferencedModelInstance = hiddenModel != null ? hiddenModel.Arr.Element[0] : null;
                    connectionModel.ConnectingReferenceModel(Simulation, null, null);
                }

                // The final connector name is written back to the ref argument and to the library
                // connection.
                connectorName = ((SimObject)connection).Name = ((ISimObject)portConnector).Name;
            }

            Simulation.ExternalDataManager.CheckVariablesParameters();
            // Runs after CheckVariablesParameters, so the connector already exists when a taken
            // single port is reported.
            InvokeRulesValidationException(isFromPortSingleAndAlreadyConnected, isToPortSingleAndAlreadyConnected, fromPortCopy, toPortCopy);
        }

        /// <summary>
        /// When either side matches no port, the result is true if at least one side matched and
        /// false if neither did. For example, a null fromPort with a matching toPort gives true.
        /// When both sides match, the first from port must be Out, the first to port must be In,
        /// and both must share the same SourceModelType reference.
        /// </summary>
        public bool IsCompatiblePortType(string fromPort, string toPort)
        {
            List<PortXHandle> fromPorts = Model.FindPorts(fromPort, SimObjectNameParser.NameSplitterIndex(fromPort ?? string.Empty), null, null);
            List<PortXHandle> toPorts = Model.FindPorts(toPort, SimObjectNameParser.NameSplitterIndex(toPort ?? string.Empty), null, null);
            if (fromPorts.Count <= 0 || toPorts.Count <= 0)
            {
                return fromPorts.Count != 0 || toPorts.Count != 0;
            }

            return fromPorts[0].Port.Direction == DirectionType.Out
                   && toPorts[0].Port.Direction == DirectionType.In
                   && fromPorts[0].Port.SourceModelType == toPorts[0].Port.SourceModelType;
        }

        /// <summary>
        /// Only element 0 of the first matched port is checked. An occupied single port has its
        /// path swapped for "&lt;FromPath&gt;" or "&lt;ToPath&gt;", and a flag is set so the caller
        /// can throw later. The reassignments change only this method's copies of the arguments.
        /// </summary>
        private (string, string, bool, bool) ValidateMultiConnectorSinglePort(string fromPort, string toPort)
        {
            List<PortXHandle> toPorts = Model.FindPorts(toPort, SimObjectNameParser.NameSplitterIndex(toPort ?? string.Empty), null, null);
            List<PortXHandle> fromPorts = Model.FindPorts(fromPort, SimObjectNameParser.NameSplitterIndex(fromPort ?? string.Empty), null, null);
            bool isFromPortSingleAndAlreadyConnected = false;
            bool isToPortSingleAndAlreadyConnected = false;
            if (fromPorts.Count > 0 && PortSvc.IsSinglePort(fromPorts[0].Port) && fromPorts[0].Port.Arr.Element[0].ConnectorId != -1L)
            {
                fromPort = "<FromPath>";
                isFromPortSingleAndAlreadyConnected = true;
            }

            if (toPorts.Count > 0 && PortSvc.IsSinglePort(toPorts[0].Port) && toPorts[0].Port.Arr.Element[0].ConnectorId != -1L)
            {
                toPort = "<ToPath>";
                isToPortSingleAndAlreadyConnected = true;
            }

            return (fromPort, toPort, isFromPortSingleAndAlreadyConnected, isToPortSingleAndAlreadyConnected);
        }

        private void InvokeRulesValidationException(bool isFromPortSingleAndAlreadyConnected, bool isToPortSingleAndAlreadyConnected,
            string fromPortCopy, string toPortCopy)
        {
            // The from end is checked first, so when both ends are occupied only the from error is
            // raised.
            if (isFromPortSingleAndAlreadyConnected)
            {
                throw new RulesValidationException(StringResources.InvalidMultiPortConnection.FormatWith("From", fromPortCopy));
            }

            if (isToPortSingleAndAlreadyConnected)
            {
                throw new RulesValidationException(StringResources.InvalidMultiPortConnection.FormatWith("To", toPortCopy));
            }
        }

        /// <summary>
        /// Does nothing when portType is null. Line color, thickness and style are each copied onto
        /// the connector and written to its first canvas object only when they differ from the port
        /// type's value.
        /// </summary>
        public static void UpdateConnectorGraphicalData(IPortConnector portConnector, ILmModelBase portType)
        {
            if (portType == null)
            {
                return;
            }

            ICanvasGraphicalObject canvasGraphicalObject = ((Connector)portConnector).FirstCanvasGraphicalObject();
            if (portConnector.PortLineColor != portType.PortLineColor)
            {
                portConnector.PortLineColor = portType.PortLineColor;
                canvasGraphicalObject.SetSValue("ConnectorColor", portType.PortLineColor);
            }

            if (portConnector.PortLineThickness != portType.PortLineThickness)
            {
                portConnector.PortLineThickness = portType.PortLineThickness;
                canvasGraphicalObject.SetSValue("ConnectorThickness", portType.PortLineThickness);
            }

            if (portConnector.PortLineStyle != portType.PortLineStyle)
            {
                portConnector.PortLineStyle = portType.PortLineStyle;
                canvasGraphicalObject.SetSValue("ConnectorStyle", portType.PortLineStyle);
            }
        }

        public IPortConnector AddNewConnector(string name)
        {
            // Creates a plain Connector with neither end set, named by the caller, and adds it to
            // the model.
            LmConnection connection = new LmConnection((ISimObject)SourceModelType, name, "Port", (RelativeKey)null, (RelativeKey)null);
            Connector connector = new Connector(Simulation, connection, Model) { Name = name };
            Model.AddConnector(Simulation, connector);
            return connector;
        }

        public IPortConnector AddConnectionModel(string name)
        {
            LmConnection connection = new LmConnection((ISimObject)SourceModelType, name, "Port", (RelativeKey)null, (RelativeKey)null);
            ConnectorModel connectorModel = new ConnectorModel(Simulation, connection, Model) { Name = name };
            Model.AddConnector(Simulation, connectorModel);
            return connectorModel;
        }

        /// <summary>
        /// usedModel is dereferenced right away to mark it hidden, so it must not be null. An empty
        /// name is replaced with a unique name built from ConnectionModelNamePrefix.
        /// </summary>
        public IPortConnector AddConnectionModel(string name, IModelBase usedModel)
        {
            LmConnection connection = new LmConnection((ISimObject)SourceModelType, name, "Port", (RelativeKey)null, (RelativeKey)null);
            ConnectorModel connectorModel = new ConnectorModel(Simulation, connection, Model) { ReferencedModelInstance = usedModel };
            connectorModel.ReferencedModelInstance.IsHiddenModel = true;
            if (!string.IsNullOrEmpty(name))
            {
                connectorModel.Name = name;
            }
            else
            {
                connectorModel.Name = Model.UniqueName(ConnectionModelNamePrefix);
            }

            Model.AddConnector(Simulation, connectorModel);
            return connectorModel;
        }

        public Dictionary<IFluidType, int> MapOfFluidTypesRevisions { get; }

        public IDictionary<string, EquationInstance> EquationsTotalized { get; }

        public bool RefreshTotalizedEqnCache { get; set; }

        private AnalyzeAndSolveResult AnalyzeAndSolveWithMonitor()
        {
            // The monitor count is raised before the work and lowered in finally, so it is
            // balanced even when analyze, solve or save throws.
            try
            {
                Simulation.TasksMonitor.Increment();
                return AnalyzeAndSolveAndSaveSim(Simulation, true);
            }
            finally
            {
                Simulation.TasksMonitor.Decrement();
            }
        }

        private AnalyzeAndSolveResult AnalyzeAndSolveAndSaveSim(ISimulation sim, bool saveSim)
        {
            ISimulationInternal simulationInternal = (ISimulationInternal)sim;
            // Solve sufficiency is passed as true only when SolveSufficiencyMode is On. The
            // boolean result of AnalyzeAndSolve becomes Succeeded or Failed.
            bool solveSufficiency = simulationInternal.SolveSufficiencyMode == SolveSufficiencyEnabled.On;
            AnalyzeAndSolveStatus status = sim.AnalyzeAndSolve(new WorkInProgress(), solveSufficiency, this)
                ? AnalyzeAndSolveStatus.Succeeded
                : AnalyzeAndSolveStatus.Failed;
            // The save runs only when saveSim is true, and its task is returned without being
            // awaited. NoConnectionModelTemplateValidation is reset to false after every run,
            // whichever way it ends.
            Task<Saved> savedTask = saveSim ? simulationInternal.Save(false) : Task.FromResult(Saved.None);
            simulationInternal.NoConnectionModelTemplateValidation = false;
            return new AnalyzeAndSolveResult { AnalyzeAndSolveStatus = status, SavedTask = savedTask };
        }

        public bool ConnectModels(Simulation simulation, string from, string to)
        {
            // The connection is named "_S", has no owner, and resolves both ends relative to this
            // flowsheet. The result is true when processing returns a count greater than zero.
            LmConnection connection = new LmConnection((ISimObject)null, "_S", "Port",
                new RelativeKey((ISimObject)this, new[] { from }),
                new RelativeKey((ISimObject)this, new[] { to }));
            return Model.ProcessPortConnection(connection, simulation, null, null, null, -1, true, null) > 0;
        }

        public IReadOnlyList<ISimObject> Paste(int sessionId, string pasteSource, GraphicalProperties position, bool isPartialPaste = false)
        {
            // Both copy and paste go to FlowsheetExtension, with this flowsheet as the target;
            // paste also passes the flowSheetCopyPaste field.
            return FlowsheetExtension.PasteCopiedItems(this, sessionId, pasteSource, position, flowSheetCopyPaste, isPartialPaste);
        }

        public string Copy(IEnumerable<string> simObjectKeys)
        {
            return FlowsheetExtension.CopySelectedItems(this, simObjectKeys);
        }

        public void DeleteModelInstance(IEnumerable<SimObjectData> models)
        {
            bool needsParseScenariosAndSetNeedsSolveAnalyze = false;
            bool connectorDeleted = false;
            // Ids that do not resolve are skipped. A deleted connection model also removes its
            // referenced hidden model from submodels by name. Kernels pass through
            // DeleteSubmodelInNewType before the delete handlers run, and Submodels with no kernel
            // go to DeleteModelWithMissingTypeInNewModelType.
            foreach (SimObjectData modelData in models)
            {
                ISimObject simObject;
                Simulation.PrimaryKeyDictionary.TryGetValueFromHandle(modelData.ObjectId, out simObject);
                if (simObject == null)
                {
                    continue;
                }

                if (simObject is Connector connector)
                {
                    Model.DeleteConnector(Simulation, connector);
                    if (connector is IConnectionModel connectionModel)
                    {
                        submodels.Remove(((ISimObject)connectionModel.ReferencedModelInstance).Name);
                    }

                    connectorDeleted = true;
                    needsParseScenariosAndSetNeedsSolveAnalyze = true;
                }
                else if (simObject is ModelKernel modelKernel)
                {
                    DeleteSubmodelInNewType(modelKernel, ((Submodel)modelKernel.container).Type, ref needsParseScenariosAndSetNeedsSolveAnalyze);
                    HandleModelDelete(modelKernel);
                }
                else if (simObject is Submodel submodel)
                {
                    DeleteModelWithMissingTypeInNewModelType(modelData, simObject, submodel, ref needsParseScenariosAndSetNeedsSolveAnalyze);
                }
            }

            // External data is rechecked only after a connector delete. Scenarios and case studies
            // are reparsed once for the whole batch, after any change that set the flag.
            if (connectorDeleted)
            {
                Simulation.ExternalDataManager.CheckVariablesParameters();
            }

            if (needsParseScenariosAndSetNeedsSolveAnalyze)
            {
                Simulation.ParseScenarios(true);
                Simulation.CaseStudyManager.ParseCaseStudies();
                Simulation.SetNeedsSolveAnalyzeForTopObject(true, true, true);
            }
        }

        /// <summary>
        /// Calls OnModelDelete on every registered model event handler, in the registry's order.
        /// </summary>
        public static void HandleModelDelete(IModelInstance model)
        {
            foreach (IModelEventHandler handler in ModelHelpers.ModelEventHandlers)
            {
                handler.OnModelDelete(model);
            }
        }

        /// <summary>
        /// Each port of the kernel is disconnected in turn. The solve and graphicalObject arguments
        /// are passed unchanged to the per-port call, and ChangeModelType passes solve = false.
        /// </summary>
        public void DisconnectConnectorAndUpdateConnectorPosition(ModelKernel modelInstance, bool solve = true, ICanvasGraphicalObject graphicalObject = null)
        {
            foreach (Port port in modelInstance.Ports)
            {
                DisconnectPortConnectorAndUpdateConnectorPosition(modelInstance, port, solve, graphicalObject);
            }
        }
    }
}
