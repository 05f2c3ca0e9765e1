/*
 * Partial Flowsheet members that look up, remove and rebuild connectors, gather the flowsheet's
 * error and warning texts, and convert connectors to and from connection models that stand in for
 * a hidden model. Connectors and models are resolved by handle through
 * Simulation.PrimaryKeyDictionary. Edits go through Model.DeleteConnector, the submodels
 * collection and AddPortConnectionAsync, and callers here block on that call until it finishes.
 * GetErrorsSummary runs a fixed chain of Add* helpers that each may write one entry, keyed by a
 * SimulationErrorPropertyKeys name, into a shared dictionary. RemoveModelById rebuilds plain
 * connectors and then reverts the snapshot and re-solves, while HideModel replaces the two
 * connectors around a model with one connection model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.Utilities;
using NextGenServices.Contract.ISimSessionService;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Errors;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Resources;
using SimSci.SimCentral.Interfaces;

namespace NewCode
{
    /// <content>
    /// Portions of <see cref="Flowsheet"/> class that are used for communication with Core Modeling Framework - RTO core modules.
    /// exposing submethods needed to handle various actions the controller
    /// </content>
    public partial class Flowsheet
    {
        /// <summary>
        /// Returns the single inbound and single outbound connector of a kernel, or (null, null)
        /// when the kernel does not have exactly two resolvable single-connection ports with
        /// compatible model types. A later port of the same direction overwrites an earlier one,
        /// and the count covers resolved ports of either direction.
        /// </summary>
        private (IPortConnector inConnector, IPortConnector outConnector) GetInAndOutStreamConnectors(ModelKernel modelKernel)
        {
            IPortConnector inStreamConnector = null;
            IPortConnector outStreamConnector = null;
            string inStreamModelType = null;
            string outStreamModelType = null;

            // Ports whose element array is null are skipped entirely and do not count toward the
            // two required ports.
            var portsWithValidConnectors = modelKernel.Ports.Where(a => a.Arr.Element != null);
            var validInOutPortsCount = 0;

            foreach (var port in portsWithValidConnectors)
            {
                // One multiple-connection port aborts the whole lookup, even if the other ports
                // would qualify.
                if (port.IsMultiple)
                    return (null, null);

                // Only the first element's connector is looked up; a port whose handle does not
                // resolve is skipped and not counted.
                if (Simulation.PrimaryKeyDictionary.TryGetValueFromHandle(port.Arr.Element[0].ConnectorId, out ISimObject portConnector))
                {
                    if (port.Direction == DirectionType.In)
                    {
                        inStreamConnector = (IPortConnector)portConnector;
                        inStreamModelType = port.ModelType;
                    }
                    else
                    {
                        outStreamConnector = (IPortConnector)portConnector;
                        outStreamModelType = port.ModelType;
                    }

                    validInOutPortsCount++;
                }
            }

            // Example: in type "Water" and out type "water" pass because the comparison ignores
            // case; "Water" against "Steam" gives (null, null); if either type is null or empty,
            // the type check is skipped.
            if (validInOutPortsCount != 2 || (!string.IsNullOrEmpty(inStreamModelType) && !string.IsNullOrEmpty(outStreamModelType) && !inStreamModelType.Equals(outStreamModelType, StringComparison.OrdinalIgnoreCase)))
                return (null, null);

            return (inStreamConnector, outStreamConnector);
        }

        /// <summary>
        /// Removes the connector
        /// </summary>
        /// <param name="outStream">The port connector subject to be deleted</param>
        public void RemoveConnector(IPortConnector outStream)
        {
            // The connector is deleted first, and for a connection model the model it references
            // is also removed from submodels by name, so the hidden model does not outlive its
            // bridge.
            Model.DeleteConnector(Simulation, outStream as Connector);
            if (outStream is IConnectionModel conModel)
            {
                submodels.Remove(conModel.ReferencedModelInstance.Name);
            }
        }

        public void ReconnectConnector(IPortConnector portConnector, string fromPort, string toPort)
        {
            var connectorName = string.Empty;
            // Blocks until the connection task completes, passing an empty name and the given
            // connector by reference with the final flag set to true; anything the call writes
            // back into connectorName or portConnector is not returned to the caller.
            AddPortConnectionAsync(fromPort, toPort, ref connectorName, null, ref portConnector, true).Wait();
        }
        public ISimObject GetChildByHandle(long handle)
        {
            // The lookup result is ignored and the out value is returned either way.
            Simulation.PrimaryKeyDictionary.TryGetValueFromHandle(handle, out ISimObject child);
            return child;
        }

        public ISimObject GetChildByName(string childName)
        {
            // Returns null when no child with that name is found.
            if (!TryGetChildByName(childName, out ISimObject child))
                return null;
            else
                return child;
        }

        /// <summary>
        /// Checks the fromPort &amp; toPorts of the existing connectors and returns their instances when a match is found.
        /// </summary>
        /// <param name="connectorName">The connector that needs to be matched.</param>
        public List<IModelBase> GetConnectors(string connectorName)
        {
            // The first connector whose name matches ignoring case is used; null is returned when
            // there is none, when Model.Connectors is null, or when either port model is missing,
            // otherwise a list that may be empty.
            var connector = Model.Connectors?.FirstOrDefault(a => a.Name.Equals(connectorName, StringComparison.OrdinalIgnoreCase));
            if (connector != null && connector.FromPortModel != null && connector.ToPortModel != null)
            {
                var instances = new List<IModelBase>();
                var fromPort = (IModelBase)connector.FromPortModel;
                var toPort = (IModelBase)connector.ToPortModel;
                AddMatchingConnectorInstances(fromPort, toPort, instances);
                return instances;
            }
            return null;
        }

        /// <summary>
        /// Matches the fromPort and toPort of an input connector with the available connectors
        /// and adds the instances of the matched type to the list.
        /// </summary>
        /// <param name="fromPort">FromPort of the connector that needs to be matched</param>
        /// <param name="toPort">ToPort of the connector that needs to be matched</param>
        /// <param name="instances">The list of instances of the connectors that are successfully matched</param>
        private void AddMatchingConnectorInstances(IModelBase fromPort, IModelBase toPort, List<IModelBase> instances)
        {
            // Model.Connectors is only reached here after GetConnectors has found a connector in
            // it.
            foreach (var connector in Model.Connectors)
            {
                // A connector matches when both its port model types equal the reference ones
                // ignoring case and it is not a connection model, so the named connector itself is
                // included when it is a plain connector.
                if (connector.FromPortModel != null && connector.ToPortModel != null && ((IModelBase)connector.FromPortModel).ModelType.Equals(fromPort.ModelType, StringComparison.OrdinalIgnoreCase) && ((IModelBase)connector.ToPortModel).ModelType.Equals(toPort.ModelType, StringComparison.OrdinalIgnoreCase) && !(connector is IConnectionModel)) {
                    instances.Add(connector);
                }
            }
        }

        /// <summary>
        /// Each helper writes at most one distinct key, so the dictionary is empty when nothing
        /// applies; the helpers that use Add rely on their keys not being written earlier in this
        /// chain.
        /// </summary>
        public Dictionary<string, string> GetErrorsSummary()
        {
            var simulationErrors = new Dictionary<string, string>();
            AddUndoRedoError(simulationErrors);
            AddExtendedManualModelInfo(simulationErrors);
            AddNextDynamicsStepFailsWarning(simulationErrors);
            AddNotSolvedError(simulationErrors);
            AddSpecificationError(simulationErrors);
            AddInputError(simulationErrors);
            AddFluidWarnings(simulationErrors);
            return simulationErrors;
        }

        /// <summary>
        /// Each of the two undo/redo flags maps to its own key with the value "True".
        /// </summary>
        private void AddUndoRedoError(Dictionary<string, string> simulationErrors)
        {
            // The owner is assumed to be an ISimulation; the same cast is repeated in the other
            // helpers.
            var simulation = (ISimulation)Owner;
            if (simulation.SolnSimulation.UndoRedoSolveError) {
                simulationErrors[nameof(SimulationErrorPropertyKeys.UndoRedoSolveError)] = bool.TrueString;
            }

            if (simulation.SolnSimulation.UndoRedoSpecError) {
                simulationErrors[nameof(SimulationErrorPropertyKeys.UndoRedoSpecError)] = bool.TrueString;
            }
        }

        private void AddExtendedManualModelInfo(Dictionary<string, string> simulationErrors)
        {
            var simulation = (ISimulation)Owner;        
            // Pending analysis counts the same as pending solving.
            var needSolving = simulation.SolnSimulation.NeedsAnalyzing || simulation.SolnSimulation.NeedsSolving;
            // All four conditions must hold: extended manual mode, any mode other than dynamics,
            // solve-on-sufficiency disabled, and work still pending.
            if (simulation.IsExtendedManualMode && simulation.CurrentSimulationMode != SimulationMode.Dynamics &&
                simulation.IsSolveOnSufficiencyDisabled && needSolving)  
                simulationErrors[nameof(SimulationErrorPropertyKeys.ExtendedManualModeInconclusive)] = bool.TrueString;
        }

        /// <summary>
        /// Report the warning that next dynamics step fails, ONLY VISIBLE IN DYNAMICS MODE
        /// </summary>
        /// <param name="simulationErrors"></param>
        private void AddNextDynamicsStepFailsWarning(IDictionary<string, string> simulationErrors)
        {
            var simulation = (ISimulation)Owner;
            // Only in dynamics mode and only when a failure message exists; the message itself
            // becomes the value.
            if (simulation.CurrentSimulationMode == SimulationMode.Dynamics && !string.IsNullOrEmpty(simulation.SimulationDynamic.DynamicNextStepFailedErrorMsg))
                simulationErrors.Add(nameof(SimulationErrorPropertyKeys.DynamicsNextStepFails), simulation.SimulationDynamic.DynamicNextStepFailedErrorMsg);
        }

        private void AddInputError(Dictionary<string, string> simulationErrors)
        {
            if (Model.HasInputError)
            {
                // The plural text is used when the count is above 1, so 3 gives the plural text
                // formatted with 3, while 1 (or 0, if the flag is set with no count) gives the
                // singular text.
                var noOfInputErrors = Model.NumberOfInputErrors;
                simulationErrors.Add(nameof(SimulationErrorPropertyKeys.RequiredError),
                    Model.NumberOfInputErrors > 1 ? StringResources.RequiredDataMissingPlural.FormatWith(noOfInputErrors) :
                        StringResources.RequiredDataMissingSingular.FormatWith(noOfInputErrors));
            }
        }

        private void AddSpecificationError(Dictionary<string, string> simulationErrors)
        {
            // No entry is written when the tooltip is null or empty.
            var toolTipText = GetSpecificationErrorToolTip();
            if (!string.IsNullOrEmpty(toolTipText))
                simulationErrors.Add(nameof(SimulationErrorPropertyKeys.SpecificationError), toolTipText);
        }

        /// <summary>
        /// Flowsheet handle spec errors at two levels: Simulation level and Flowsheet level
        /// </summary>
        private string GetSpecificationErrorToolTip()
        {
            string toolTipText = null;
            // Examples: over 0 and under 2 gives the "add" text with 2; over 1 and under 0 gives
            // the "remove" text with 1; over 1 and under 2 gives the combined text with 2 then 1;
            // both 0 gives null and no entry.
            if (NumberOfOverSpecifications == 0 && NumberOfUnderSpecifications > 0)
            {
                toolTipText = StringResources.SimNotProperlySpecifiedAdd.FormatWith(NumberOfUnderSpecifications);
            }
            else if (NumberOfOverSpecifications > 0 && NumberOfUnderSpecifications == 0)
            {
                toolTipText = StringResources.SimNotProperlySpecifiedRemove.FormatWith(NumberOfOverSpecifications);
            }
            else if (NumberOfOverSpecifications > 0 && NumberOfUnderSpecifications > 0)
                toolTipText = StringResources.SimNotProperlySpecifiedAddRemove.FormatWith(NumberOfUnderSpecifications,
                    NumberOfOverSpecifications);

            return toolTipText;
        }

        private void AddNotSolvedError(Dictionary<string, string> simulationErrors)
        {
            // The "Unexpected Exception" text set below is replaced whenever one of the later
            // branches produces its own tooltip.
            var toolTip = string.Empty;
            if (HasUnexpectedExceptionError)
            {
                toolTip = @"Unexpected Exception";
            }
            string summary;
            // Checks run in priority order: parser errors, then specification, solver or custom
            // errors, then fluid summary failures, and only then stale state.
            if ((Model).HasParserError)
            {
                summary = GetFluidSummaryErrorMessage(Severity.Failure);
                var modelDetails = ErrorHelper.GetParseErrorMessage((Model), true);
                var tooltipMessage = PooledStringBuilder.GetInstance();
                // Summary and details go on separate lines, and Trim drops the trailing newline;
                // an all-blank result leaves the previous tooltip in place.
                tooltipMessage.Builder.AppendLine(summary);
                if (!string.IsNullOrWhiteSpace(modelDetails))
                {
                    tooltipMessage.Builder.AppendLine(modelDetails);
                }
                var errorMessage = tooltipMessage.ToStringAndFree().Trim();
                if (!string.IsNullOrEmpty(errorMessage))
                    toolTip = errorMessage;
            }
            else if (Model.HasSpecificationError || Model.HasSolverError || Model.HasCustomErrorMessage)
            {
                    summary = GetFluidSummaryErrorMessage(Severity.Failure);
                    var modelDetails = ErrorHelper.GetSummaryErrorMessage(Model);
                    var tooltipMessage = PooledStringBuilder.GetInstance();
                    tooltipMessage.Builder.AppendLine(summary);
                    // Unlike the parser branch, the details are appended even when blank; Trim
                    // then removes the extra line.
                    tooltipMessage.Builder.AppendLine(modelDetails);
                    var errorMessage = tooltipMessage.ToStringAndFree().Trim();
                    if (!string.IsNullOrEmpty(errorMessage))
                        toolTip = errorMessage;
            }
            else if (!string.IsNullOrEmpty(summary = GetFluidSummaryErrorMessage(Severity.Failure)))
            {
                toolTip = summary;
            }
            else
            {
                // The stale text is requested only outside dynamics with solve sufficiency on,
                // passing the implementation name as the level that GetStaleErrorToolTip matches.
                if ((!Simulation.CurrentSimulationMode.Equals(SimulationMode.Dynamics)) && Simulation.SolveSufficiencyMode == SolveSufficiencyEnabled.On && HasStaleError)
                    toolTip = GetStaleErrorToolTip(Implementation.ToString());
            }

            // Determine if there are any nested unlicensed libraries.  If so, notify the user that these libraries
            // are used and simulation during simulation.
            if (Simulation.HasUnlicensedModel)
            {
                // Iterate over the nested models -- distinct based on their model name
                var nestedLicensedModels = string.Join(@",", NewCode.Simulation.GetUnlicensedChildren(this).Select(v => v.Path).Distinct(StringComparer.OrdinalIgnoreCase));
                // The unlicensed notice is put in front of whatever tooltip was built above; paths
                // differing only in case are listed once, e.g. "A.B" and "a.b" yield one entry.
                toolTip = $"Cannot solve because one or more unlicensed libraries are used: [{nestedLicensedModels}]. Simulation changes will not be saved.  {toolTip}";
            }

            // Indexer assignment, so an existing NotSolved entry would be overwritten rather than
            // throw.
            if (!string.IsNullOrEmpty(toolTip))
                simulationErrors[nameof(SimulationErrorPropertyKeys.NotSolved)] = toolTip;
        }

        /// <summary>
        /// Input - SimulationCurrentMode.
        /// </summary>
        public string GetStaleErrorToolTip(string errorLevel)
        {
            string toolTip = null;
            // Dynamics mode always gives the dynamic stale text; otherwise a text is chosen only
            // when solve sufficiency is on and the level is exactly "Flowsheet" or "Simulation",
            // and any other case returns null.
            if (Simulation.CurrentSimulationMode.Equals(SimulationMode.Dynamics)) //In Dynamic Mode
                toolTip = StringResources.TooltipDynamicStaleFlowsheet;
            else if (Simulation.SolveSufficiencyMode == SolveSufficiencyEnabled.On)
                switch (errorLevel)
                {
                    case "Flowsheet":
                        toolTip = StringResources.TooltipStaleFlowsheet;
                        break;
                    case "Simulation":
                        toolTip = StringResources.TooltipStaleSimulation;
                        break;
                }
            return toolTip;
        }

        /// <summary>
        /// Gets the DataExtension of type defined by the generic type parameter.
        /// </summary>
        /// <typeparam name="T">Class that defines type of an extension.</typeparam>
        /// <returns>Data Extension</returns>
        public T GetExtension<T>() where T : class
        {
            // Delegates to the flowsheet's data extension store.
            return flowSheetDataExtension.GetExtension<T>();
        }

        /// <summary>
        /// This method toggles the models to and from visibility by performing a model conversion between a pipe and a manual flash.
        /// </summary>
        /// <param name="modelIds">The model ids of the models being converted.</param>
        /// <param name="snapshot">Undo snapshot.</param>
        /// <param name="convertedConnectors">List of converted connector ids.</param>
        /// <returns>Task result.</returns>
        public Task<AnalyzeAndSolveResult> RemoveModelById(IList<long> modelIds, ISnapshot snapshot, out IList<long> convertedConnectors)
        {
            // The out list is always assigned, even on the early return.
            convertedConnectors = new List<long>();
            // With no ids, neither the snapshot is reverted nor a solve started.
            if (modelIds == null || modelIds.Count == 0)
            {
                return AnalyzeAndSolveResult.CompletedTask;
            }
            foreach (var modelId in modelIds)
            {
                // Ids that do not resolve are skipped silently; resolved objects are assumed to be
                // connector models.
                if (Simulation.PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(
                        modelId, out var currentModel))
                {
                    // Endpoints, the referenced model name and the canvas graphics are captured
                    // before DeleteConnector, since they are needed to rebuild the connection
                    // afterwards.
                    var fromPort = ((IPortConnector)currentModel).FromPort?.RelativePath;
                    var toPort = ((IPortConnector)currentModel).ToPort?.RelativePath;
                    var outModelName = ((ConnectorModel)currentModel).ReferencedModelInstance?.Name;

                    var parentCanvas = ((IModelBase)currentModel).GetGraphicalObject(@"ParentCanvas");

                    Model.DeleteConnector(Simulation, (Connector)currentModel);
                    // The model referenced by the connection model is dropped from submodels, and
                    // its name is reused by reference as the name for the new connector.
                    submodels.Remove(outModelName);

                    IPortConnector converting = null;

                    // Blocks on the task result; converting is filled in by the call with the new
                    // plain connector.
                    _ = AddPortConnectionAsync(fromPort, toPort, ref outModelName, null,
                        ref converting, false).Result;
                    // The replacement takes over the old connector's canvas strings and doubles so
                    // it keeps the same layout.
                    var parentCanvasGraphicalObject = ((IModelBase)converting).GetGraphicalObject(@"ParentCanvas");
                    parentCanvasGraphicalObject.UpdateStrings(parentCanvas.StringsDictionary);
                    parentCanvasGraphicalObject.UpdateDoubles(parentCanvas.DoublesDictionary);

                    convertedConnectors.Add(converting.ObjectId);
                }
            }

            // The snapshot is reverted once after all ids are processed, then the
            // analyze-and-solve task is returned to the caller.
            snapshot.RevertSnapshot(true, true, true);

            return AnalyzeAndSolveSimulation();
        }

        public string GetDefaultIcon()
        {
            // Fixed XAML markup for the default icon; the drawing is rotated 270 degrees by its
            // RotateTransform.
            return @"<?xml version=""1.0"" encoding=""UTF-8""?>
                <Viewbox xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" Stretch=""Uniform"">
	                <Canvas Width=""17.850"" Height=""22.320"" RenderTransformOrigin=""0.5,0.5"">
                        <Canvas.RenderTransform>
			                <TransformGroup>
				                 <ScaleTransform/>
				                 <SkewTransform/>
				                 <RotateTransform Angle=""270""/>
				                 <TranslateTransform/>
			                </TransformGroup>
		                </Canvas.RenderTransform>
		                <Path StrokeThickness=""0.6"" Stroke=""#ff191917"" StrokeMiterLimit=""1.0"" Fill=""#ffebebeb"" Data="" M 1.809,0.655 L 2.885,1.050 L 11.709,0.906 L 16.337,5.031 L 16.875,9.156 L 16.730,20.743 L 1.306,21.281 L 1.271,3.453 L 1.809,0.655 Z""/>
		                <Path Fill=""#ff000000"" Data="" M 15.623,8.925 L 8.925,8.925 L 8.925,2.228 L 2.239,2.228 L 2.239,20.077 L 15.623,20.077 L 15.623,8.925 Z M 11.164,6.698 L 15.623,6.698 C 15.623,6.421 15.592,6.179 15.529,5.973 C 15.471,5.762 15.404,5.586 15.338,5.449 C 15.252,5.289 15.162,5.149 15.061,5.028 L 12.834,2.891 C 12.713,2.770 12.572,2.656 12.412,2.559 C 12.271,2.477 12.101,2.399 11.890,2.329 C 11.683,2.263 11.441,2.228 11.164,2.228 L 11.164,6.698 L 11.164,6.698 Z M 13.384,1.119 C 13.945,1.678 14.507,2.231 15.061,2.789 C 15.619,3.343 16.177,3.905 16.742,4.467 C 17.016,4.751 17.229,5.028 17.382,5.310 C 17.534,5.586 17.644,5.863 17.714,6.144 C 17.783,6.421 17.822,6.698 17.834,6.975 C 17.846,7.256 17.850,7.532 17.850,7.806 L 17.850,21.196 C 17.850,21.349 17.822,21.493 17.764,21.626 C 17.706,21.758 17.628,21.879 17.526,21.980 C 17.421,22.082 17.304,22.164 17.171,22.227 C 17.039,22.289 16.895,22.316 16.742,22.320 L 1.120,22.320 C 0.968,22.316 0.823,22.289 0.687,22.227 C 0.547,22.164 0.430,22.082 0.324,21.980 C 0.223,21.879 0.145,21.758 0.086,21.626 C 0.027,21.493 0.000,21.349 0.000,21.196 L 0.000,1.119 C 0.000,0.808 0.109,0.542 0.324,0.324 C 0.542,0.109 0.808,0.000 1.120,0.000 L 10.045,0.000 C 10.325,0.000 10.606,0.004 10.883,0.016 C 11.164,0.027 11.441,0.066 11.718,0.137 C 11.999,0.207 12.275,0.316 12.553,0.468 C 12.830,0.620 13.106,0.839 13.384,1.119 L 13.384,1.119 Z""/>
	                </Canvas>
                </Viewbox>";
        }

        /// <summary>
        /// Gets the instances of the modelType.
        /// </summary>
        /// <param name="modelTypeName">Model Type Name</param>
        /// <returns>The list of instances belonging to the Model Type</returns>
        public List<IModelBase> GetInstancesOfType(string modelTypeName)
        {
            // object.Equals compares the type names exactly and case-sensitively, unlike the
            // case-insensitive lookups elsewhere, and the search covers connectors and ports as
            // well as models.
            return GetAllModels().Where(a => Equals(a.ModelType, modelTypeName)).ToList();
        }

        /// <summary>
        /// Only gets the Models in the Flowsheet(ModelKernel).
        /// It does not return the Connectors or ports nested in the ModelKernel level.
        /// </summary>
        /// <returns>The IModelInstances of all the models in the Flowsheet(ModelKernel).</returns>
        public IEnumerable<IModelBase> GetModels()
        {
            // IsHiddenModel is passed through as the filter for the kernel's model list.
            return Model.GetModels(IsHiddenModel);
        }

        /// <summary>
        /// Gets the IModelInstances of all the models, connectors, ports nested in the ModelKernel level.
        /// </summary>
        /// <returns>The IModelInstances of all the models.</returns>
        public IEnumerable<IModelBase> GetAllModels()
        {
            return Model.GetAllModels();
        }

        public ITable GetTable(string tableName)
        {
            // First table whose name matches exactly and case-sensitively; null when none does.
            return Tables.FirstOrDefault(a => a.Name == tableName);
        }

        public ITable GetTableByObjectId(long objectId)
        {
            // First table with that object id; null when none does.
            return Tables.FirstOrDefault(a => a.ObjectId == objectId);
        }

        /// <summary>
        /// Copies the position stored under the given keys from the source graphical object to the target graphical object.
        /// </summary>
        /// <param name="xKey">Key of the X position.</param>
        /// <param name="yKey">Key of the Y position.</param>
        /// <param name="sourceGraphicalObject">Graphical object the position is read from.</param>
        /// <param name="targetGraphicalObject">Graphical object the position is written to.</param>
        private static void UpdateConvertedConnectorPosition(string xKey, string yKey, ICanvasGraphicalObject sourceGraphicalObject, ICanvasGraphicalObject targetGraphicalObject)
        {
            // The position is applied twice: as start/end points through UpdateStartAndEndPoints
            // and as the plain values under the same keys.
            var positionX = sourceGraphicalObject.GetDValue(xKey);
            var positionY = sourceGraphicalObject.GetDValue(yKey);
            var points = new Dictionary<string, double> { { xKey, positionX }, { yKey, positionY } };
            targetGraphicalObject.UpdateStartAndEndPoints(points);
            targetGraphicalObject.SetDValue(xKey, positionX);
            targetGraphicalObject.SetDValue(yKey, positionY);
        }

        /// <summary>
        /// Replaces the connectors around the model with a single connection model that references the model.
        /// </summary>
        /// <param name="model">The model that is hidden.</param>
        /// <param name="connectionModelId">Object id of the created connection model, -1 if none was created.</param>
        /// <param name="modelIds">Ids of the models taking part in the conversion.</param>
        /// <returns>Errors.</returns>
        private ModelConversionError HideModel(IModelBase model, out long connectionModelId, IEnumerable<long> modelIds)
        {
            // -1 signals that no connection model was created, including the early returns below.
            connectionModelId = -1L;

            // A model without both a from and a to port is left unchanged and reported as no
            // error.
            GetConnectionModelPorts(model, out var fromPort, out var toPort);
            if (fromPort == null || toPort == null)
            {
                return ModelConversionError.None;
            }

            // Otherwise, proceed with conversion.
            Simulation.PrimaryKeyDictionary.TryGetValueFromHandle(((Port)fromPort).Arr.Element[0].ConnectorId, out var connectorForFromPort);
            Simulation.PrimaryKeyDictionary.TryGetValueFromHandle(((Port)toPort).Arr.Element[0].ConnectorId, out var connectorForToPort);

            // The upstream port feeding the model and the downstream port it feeds, taken from the
            // far ends of the two connectors.
            var fromConnections = ((IPortConnector)connectorForFromPort).FromPort;
            var toConnections = ((IPortConnector)connectorForToPort).ToPort;

            // Refuses the conversion when the model upstream or downstream is itself one of the
            // models being converted.
            if (ModesInSeries(modelIds, fromConnections, toConnections))
            {
                return ModelConversionError.ModelsInSeries;
            }

            // Also refused when either neighbouring connector is already a connection model that
            // references a model.
            if (((connectorForFromPort as IConnectionModel)?.ReferencedModelInstance != null) ||
                ((connectorForToPort as IConnectionModel)?.ReferencedModelInstance != null))
            {
                return ModelConversionError.ModelsInSeries;
            }

            // Both original connectors are deleted before the replacement is created and wired.
            Model.DeleteConnector(Simulation, (Connector)connectorForFromPort);
            Model.DeleteConnector(Simulation, (Connector)connectorForToPort);

            var fromName = fromConnections?.RelativePath;
            var toName = toConnections?.RelativePath;

            // A name unique within the kernel is derived from the connection model prefix.
            var convertedConnectorName = Model.UniqueName(ConnectionModelNamePrefix);

            IPortConnector convertedConnector = AddConnectionModel(convertedConnectorName, model);

            // The connection model is created referencing the hidden model, then wired between the
            // upstream and downstream ports while blocking on the result; the deleted connectors'
            // names and the outgoing connector's graphics are then recorded on it.
            _ = AddPortConnectionAsync(fromName, toName, ref convertedConnectorName, null,
                ref convertedConnector, false).Result;

            ((IConnectionModel)convertedConnector).OldInputConnectorName = connectorForFromPort.Name;
            ((IConnectionModel)convertedConnector).OldOutputConnectorName = connectorForToPort.Name;

            ((IConnectionModel)convertedConnector).OutConnectorStrings = ((Connector)connectorForToPort).GetGraphicalStrings();
            ((IConnectionModel)convertedConnector).OutConnectorDouble = ((Connector)connectorForToPort).GetGraphicalDoubles();

            connectionModelId = convertedConnector.ObjectId;

            // Move graphics info of original connector to the bridging connector
            var connectorForFromPortParentCanvasGraphicalObject = ((IModelBase)connectorForFromPort).GetGraphicalObject(@"ParentCanvas");
            var convertedConnectorParentCanvasGraphicalObject = ((IModelBase)convertedConnector).GetGraphicalObject(@"ParentCanvas");
            var connectorForToParentCanvasGraphicalObject = ((IModelBase)connectorForToPort).GetGraphicalObject(@"ParentCanvas");

            // A copy is taken so the ToReference override below does not change the incoming
            // connector's own dictionary.
            var strings = connectorForFromPortParentCanvasGraphicalObject.StringsDictionary.ToDictionary(
                // ReSharper disable once StyleCop.SA1128
                pair => pair.Key,
                // ReSharper disable once StyleCop.SA1128
                pair => pair.Value);

            // The ToReference value comes from the outgoing connector when it has one; everything
            // else comes from the incoming connector.
            if (connectorForToParentCanvasGraphicalObject.StringsDictionary != null &&
                connectorForToParentCanvasGraphicalObject.StringsDictionary.TryGetValue(@"ToReference",
                    out var referencedModelInstance))
            {
                strings[@"ToReference"] = referencedModelInstance;
            }

            convertedConnectorParentCanvasGraphicalObject.UpdateStrings(strings);
            convertedConnectorParentCanvasGraphicalObject.UpdateDoubles(connectorForFromPortParentCanvasGraphicalObject.DoublesDictionary);

            // With no downstream port, the end point is copied from the outgoing connector so the
            // bridge still ends where that connector did.
            if (toName == null) // fluid bridge is deleted
                UpdateConvertedConnectorPosition("EndPointPositionX", "EndPointPositionY",
                    connectorForToParentCanvasGraphicalObject, convertedConnectorParentCanvasGraphicalObject);

            return ModelConversionError.None;
        }

        private string GetModelName(RelativeKey key)
        {
            var modelName = string.Empty;
            // Returns an empty name for a null key, an empty path, or a path with no dot.
            if (key != null && !string.IsNullOrEmpty(key.RelativePath))
            {
                var lastPoint = key.RelativePath.LastIndexOf('.');
                // A dot at index 0 gives an empty name; for "Pump1.Outlet" the dot sits at
                // index 5 and the name is "Pump1".
                if (lastPoint > 0)
                {
                    modelName = key.RelativePath.Substring(0, lastPoint);
                }
            }

            return modelName;
        }

        private bool ModesInSeries(IEnumerable<long> modelIds, RelativeKey fromPort, RelativeKey toPort)
        {
            // True when the upstream or downstream model name equals, ignoring case, the name of
            // any object among the given ids; the first match returns.
            var fromModelName = GetModelName(fromPort);
            var toModelName = GetModelName(toPort);

            foreach (var modelId in modelIds)
            {
                Simulation.PrimaryKeyDictionary.TryGetValueFromHandle(modelId, out ISimObject connectorModel);
                if (connectorModel.Name.Equals(fromModelName, System.StringComparison.OrdinalIgnoreCase)
                 || connectorModel.Name.Equals(toModelName, System.StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
