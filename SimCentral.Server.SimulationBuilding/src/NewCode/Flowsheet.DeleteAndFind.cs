/*
 * Deletes objects from a flowsheet, disconnects connectors from ports, and looks up flowsheet
 * members by name or id. DeleteObjects resolves each id through the simulation and dispatches on
 * the object's runtime type to a deletion helper. Every path removes entries from
 * Simulation.PrimaryKeyDictionary, the graphical container or the model type.
 * DisconnectPortConnectorAndUpdateConnectorPosition resolves the connectors attached to a port and
 * hands each one to DisconnectPortConnection. That method clears the connector's canvas-side port
 * data before calling Connector.Disconnect and can then re-solve the simulation. The Find methods
 * delegate to Model, Simulation or GraphicalObjectsDictionary and return null when nothing
 * suitable is found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Trends;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;
using SimCentral.Server.Shared;
using Ixvoto.Utilities;
using SimCentral.Server.LibraryManagement.Engineering;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.SimulationBuilding;

namespace NewCode
{
    public partial class Flowsheet : IInternalFlowsheet
    {
        /// <summary>
        /// Disconnects the connectors attached to a port and bumps each one's Revision. When
        /// graphicalObject is given, only connectors whose From/To reference names that object are
        /// disconnected. When it is null, a connector is disconnected only if its reference matches
        /// none of the container's graphical objects, not counting ParentCanvas.
        /// </summary>
        public void DisconnectPortConnectorAndUpdateConnectorPosition(ModelKernel modelInstance, Port port, bool solve = true, ICanvasGraphicalObject graphicalObject = null)
        {
            // An unconnected port or one with no element list has nothing to disconnect.
            if (port.ConnectionCount == 0 || port.Arr.Element == null)
            {
                return;
            }

            foreach (var modelKernel in port.Arr.Element)
            {
                // Connectors that cannot be resolved from their id, or whose owner does not sit
                // directly in a Flowsheet, are left alone.
                if (!this.Simulation.PrimaryKeyDictionary.TryGetValueFromHandle(modelKernel.ConnectorId, out var connector) || connector == null || ((ModelKernel)connector.Owner).container as Flowsheet == null)
                {
                    continue;
                }

                string portName;
                string portValue;
                string matchReference;
                // An inlet port is the To end of its connectors and an outlet port the From end.
                // These exact strings are what DisconnectPortConnection compares ordinally to
                // decide which end's canvas data to reset.
                if (port.Direction == DirectionType.Inlet)
                {
                    portName = "ToPort";
                    portValue = "<ToPath>";
                    matchReference = "ToReference";
                }
                else
                {
                    portName = "FromPort";
                    portValue = "<FromPath>";
                    matchReference = "FromReference";
                }

                if (graphicalObject == null || ModelHelpers.IsGraphicalObjectReferenceMatching((IModelInstance)connector, matchReference, graphicalObject.Name))
                {
                    // With a null graphicalObject, a connector still referencing another icon on
                    // the canvas stays connected, so only connections with no live graphical
                    // target are dropped.
                    if (graphicalObject != null || modelInstance.container.GraphicalObjects.FirstOrDefault(a => !string.Equals(a.Name, "ParentCanvas", StringComparison.OrdinalIgnoreCase) && ModelHelpers.IsGraphicalObjectReferenceMatching((IModelInstance)connector, matchReference, a.Name)) == null)
                    {
                        DisconnectPortConnection((IPortConnector)connector, portName, portValue, solve);
                        // Bumped after the disconnect so the connector's change is visible to
                        // revision-based consumers.
                        connector.Revision++;
                    }
                }
            }
        }

        /// <summary>
        /// Plots that are neither a Trend nor a Profile are ignored.
        /// </summary>
        private void RemovePlot(IPlot plot)
        {
            if (plot is Trend trend)
            {
                Trend.RemoveTrend(trend);
            }
            else if (plot is Profile profile)
            {
                Profile.RemoveProfile(profile);
            }
        }

        /// <summary>
        /// Assumes the instance is a VariableWrapper. It removes the variable type from the
        /// simulation first and then from the flowsheet's source model type.
        /// </summary>
        private void DeleteVariable(IVariableInstance variable)
        {
            var varType = ((VariableWrapper)variable).VariableRef.LmVariableType;
            Model.DeleteVariable(Simulation, varType);
            Model.SourceModelType.RemoveChild(varType);
        }
        
        /// <summary>
        /// Deletes every object whose id resolves in the simulation; unknown ids are skipped.
        /// Revision is bumped at most once per call, however many objects were removed.
        /// </summary>
        public void DeleteObjects(IList<long> objectIds)
        {
            // For each solve mode the equation is active in, clears that mode's condition
            // reference of type FlowsheetEquation on the template.
            void RemoveModeSpecificFlowsheetEquationReferences(IFlowsheetEquation eqn, IEquationTemplate equationType)
            {
                if (eqn.IsActiveInProcessMode)
                {
                    equationType.UpdateConditionReferencedBy("Process", string.Empty, ReferenceByType.FlowsheetEquation);
                }
                if (eqn.IsActiveInFluidFlowMode)
                {
                    equationType.UpdateConditionReferencedBy("FluidFlow", string.Empty, ReferenceByType.FlowsheetEquation);
                }
                if (eqn.IsActiveInDynamicsMode)
                {
                    equationType.UpdateConditionReferencedBy("Dynamics", string.Empty, ReferenceByType.FlowsheetEquation);
                }
            }

            // Becomes true once any id resolves to an object, even if the matching case ends up
            // removing nothing.
            bool flag = false;
            int numFlowsheetEquationsToDelete = 0;
            foreach (long objId in objectIds)
            {
                if (!Simulation.TryGetValueFromHandle(objId, out ISimObject obj))
                {
                    continue;
                }

                // The first matching case wins, so an object implementing more than one of these
                // interfaces is handled by the earliest case.
                switch (obj)
                {
                    case IPlot plot:
                        // The user command log records the plot kind and name before the plot is
                        // removed.
                        var plotType = plot.ItemType == SimObject.ItemTypes.Trend ? "delete trend and its references " : "delete profile and its references ";
                        SimManager.LogUserCommand(Simulation, plotType + plot.Name, false);
                        RemovePlot(plot);
                        break;
                    case ITable table:
                        DeleteTable(table);
                        break;
                    case IHeatCurve heatCurve:
                        DeleteHeatCurve(heatCurve);
                        break;
                    case IPhaseEnvelope phaseEnvelope:
                        DeletePhaseEnvelope(phaseEnvelope);
                        break;
                    case IBVLEDiagram bvleDiagram:
                        DeleteBVLE(bvleDiagram);
                        break;
                    case ITernaryPhaseDiagram ternaryPhaseDiagram:
                        DeleteTernaryDiagram(ternaryPhaseDiagram);
                        break;
                    case IVariableInstance variable:
                        DeleteVariable(variable);
                        break;
                    case IInternalParameterInstance param:
                        DeleteParameter(param);
                        break;
                    case FlowsheetEquation equation:
                        var equationType = equation.GetTemplate();
                        // Mode references are cleared before the template is deleted, while it is
                        // still reachable.
                        RemoveModeSpecificFlowsheetEquationReferences(equation, equationType);
                        Model.DeleteEquation(Simulation, equationType);
                        Model.SourceModelType.RemoveChild(equationType);
                        ++numFlowsheetEquationsToDelete;
                        break;
                    case IGraphicalFlowsheet graphicalFlowsheet:
                        DeleteFlowsheet(graphicalFlowsheet);
                        break;
                    case PlotReference plotReference:
                        var plotRefType = plotReference.Owner.ItemType == SimObject.ItemTypes.Trend ? "delete trend reference " : "delete profile reference ";
                        SimManager.LogUserCommand(Simulation, plotRefType + plotReference.Name + " of " + plotReference.Owner.Name, false);
                        // Only the reference is removed from its owning plot; the plot itself
                        // stays.
                        plotReference.Owner.RemoveReference(plotReference.Name);
                        break;
                    default:
                        // Any other object is treated as a plain graphic: it is looked up by name
                        // in the graphical container. Its primary key entry is dropped only when
                        // that removal succeeded.
                        if (graphicalContainer.RemoveGraphicalObject(obj.Name, out var graphicalObject))
                        {
                            Simulation.PrimaryKeyDictionary.RemoveItem(graphicalObject);
                        }
                        break;
                }
                flag = true;
            }
            if (flag)
            {
                // One revision step per call, not per deleted object.
                ++Revision;
            }
        }
        /// <summary>
        /// A table is only a graphical object, so deleting it means removing it from the container
        /// and the key dictionary.
        /// </summary>
        private void DeleteTable(ITable table)
        {
            if (graphicalContainer.RemoveGraphicalObject(table.Name, out var graphicalObject))
            {
                Simulation.PrimaryKeyDictionary.RemoveItem(graphicalObject);
            }
        }

        /// <summary>
        /// Does nothing if the subflowsheet's graphic is not in this container. Otherwise it
        /// deletes the children, drops the key and clears undo/redo, since the removed contents
        /// cannot be restored from the stacks.
        /// </summary>
        private void DeleteFlowsheet(IGraphicalFlowsheet subflowsheet)
        {
            if (graphicalContainer.RemoveGraphicalObject(subflowsheet.Name, out var graphicalObject))
            {
                subflowsheet.DeleteFlowsheetChildren(this);
                Simulation.PrimaryKeyDictionary.RemoveItem(graphicalObject);
                Simulation.ClearUndoRedoStacks();
            }
        }

        /// <summary>
        /// Removes the parameter from the simulation and the source model type, updates equations
        /// that referenced it and flags the top object for solve and analysis.
        /// </summary>
        private void DeleteParameter(IInternalParameterInstance paramInstance)
        {
            Model.DeleteParameter(paramInstance, Simulation);
            SourceModelType.RemoveChild(paramInstance.LmParameterType);
            UpdateVariableOrParameterReferencedByEquations(paramInstance);
            Simulation.SetNeedsSolveAnalyzeForTopObject(true, true, true);
        }

        /// <summary>
        /// Resets one end of a connector and disconnects it. With solve set, the simulation is
        /// re-analysed, solved and saved straight away.
        /// </summary>
        public void DisconnectPortConnection(IPortConnector portConnection, string portName, string portValue, bool solve)
        {
            // Canvas-side data lives on the connector's ParentCanvas graphical object. Without
            // one, nothing here is reset, but Disconnect still runs.
            void ResetFromAndToPorts(IPortConnector connection, string portKey, string pathValue)
            {
                var obj = (GraphicalObject)((Connector)connection).GraphicalObjects.FirstOrDefault(d => d.Name == "ParentCanvas");
                if (obj != null)
                {
                    // Only the exact FromPort/<FromPath> pair resets the source end, so any other
                    // combination leaves it untouched.
                    if (portKey.Equals("FromPort", StringComparison.Ordinal) && pathValue.Equals("<FromPath>", StringComparison.Ordinal))
                    {
                        if (connection.FromPortModel is ModelKernel portModel)
                        {
                            // For port-element models the stored source port length is cleared
                            // both as a property and in the doubles dictionary.
                            if (portModel.IsPortElement)
                            {
                                obj.SourcePortLength = null;
                                obj.DoublesDictionary.Remove("SourcePortLength");
                            }
                            ++portModel.Revision;
                            obj.StringsDictionary.Remove("FromReference");
                        }
                        // FromPort is cleared even when the port model is not a ModelKernel.
                        connection.FromPort = null;
                    }
                    // The ToPort/<ToPath> pair mirrors the source-end reset for the target end.
                    if (portKey.Equals("ToPort", StringComparison.Ordinal) && pathValue.Equals("<ToPath>", StringComparison.Ordinal))
                    {
                        if (connection.ToPortModel is ModelKernel portModel)
                        {
                            if (portModel.IsPortElement)
                            {
                                obj.TargetPortLength = null;
                                obj.DoublesDictionary.Remove("TargetPortLength");
                            }
                            ++portModel.Revision;
                            obj.StringsDictionary.Remove("ToReference");
                        }
                        connection.ToPort = null;
                    }
                }
            }

            // Canvas data is reset first, reading the port models from the connection as it stands
            // before Disconnect runs.
            ResetFromAndToPorts(portConnection, portName, portValue);
            ((Connector)portConnection).Disconnect(Simulation, portName, portValue);
            if (solve)
            {
                Simulation.SetNeedsSolveAnalyzeForTopObject(true, true, false);
                AnalyzeAndSolveAndSaveSim(Simulation, true);
            }
        }

        public IPortConnector FindConnectorByName(string connectorName)
        {
            return Model.FindConnectorByName(connectorName);
        }

        public IPortConnector FindConnectorById(long connectorId)
        {
            return Model.FindConnectorById(connectorId);
        }

        /// <summary>
        /// A flowsheet is never an array, so it reports a size of 1.
        /// </summary>
        public bool IsArray()
        {
            return false;
        }

        public int ArraySize()
        {
            return 1;
        }

        public ICanvasGraphicalObject FindEquation(string equationName)
        {
            // Takes the first equation matching the name, ignoring case. It returns null if
            // Equations is null, nothing matches, or the match is not a canvas graphical object.
            if (Model.Equations?.FirstOrDefault(a => a.Name.Equals(equationName, StringComparison.OrdinalIgnoreCase)) is ICanvasGraphicalObject ret)
            {
                return ret;
            }
            return null;
        }

        public IModelInstance FindModel(string modelName)
        {
            // Same as FindModelInstance.
            return FindModelInstance(modelName);
        }

        public IModelInstance FindModelInstance(string modelName)
        {
            var nameParts = SimObjectNameParser.NameSplitterIndex(modelName);
            // An empty split result is passed as null rather than as an empty list.
            var submodels = Model.FindSubmodels(modelName, nameParts.Count == 0 ? null : nameParts);
            // Both no match and an ambiguous name with several matches give null.
            return submodels.Count == 1 ? submodels[0].Submodel : null;
        }

        public IModelBase FindModelKernel(string flattenName)
        {
            return Model.FindModelKernel(flattenName);
        }

        public IPortInstance FindPortInstance(string portName)
        {
            var nameParts = SimObjectNameParser.NameSplitterIndex(portName);
            var ports = Model.FindPorts(portName, nameParts.Count == 0 ? null : nameParts);
            // As with models, a port is returned only when exactly one matches.
            return ports.Count != 1 ? null : ports[0].Port;
        }

        public IModelInstance FindModelWithModelId(long modelId)
        {
            // Returns null if the id is unknown or the object is not a model instance.
            return Simulation.PrimaryKeyDictionary.TryGetValueFromHandle(modelId, out var modelInstance) ? modelInstance as IModelInstance : null;
        }

        public IParameterInstance FindParameter(string parameterName)
        {
            var nameParts = SimObjectNameParser.NameSplitterIndex(parameterName);
            // Unlike FindModelInstance, nameParts is passed even when empty, and the first match
            // wins if several are found.
            var param = Model.FindParameters(parameterName, nameParts);
            if (param.Count > 0)
            {
                var paramInstance = param[0].Param;
                return paramInstance;
            }
            return null;
        }

        public IParameterInstance FindParameterWithParameterId(long parameterId)
        {
            // An unknown id leaves parameterInstance at its default, which is returned as is.
            Simulation.PrimaryKeyParameterDictionary.TryGetValue(parameterId, out var parameterInstance);
            return parameterInstance;
        }

        public IPlot FindPlot(string plotName)
        {
            // A trend takes precedence over a profile with the same name.
            return FindTrend(plotName) ?? (IPlot)FindProfile(plotName);
        }

        public IShape FindShape(string shapeName)
        {
            GraphicalObjectsDictionary.TryGetValue(shapeName, out var shape);
            // Returns null when the name is absent or the object is not a shape.
            return shape as IShape;
        }

        public IPlot FindTrend(string trendName)
        {
            // Trend names are compared ignoring case.
            return Trends.FirstOrDefault(x => x.Name.Equals(trendName, StringComparison.OrdinalIgnoreCase));
        }

        public IPlot FindProfile(string profileName)
        {
            return Profiles.FirstOrDefault(x => x.Name.Equals(profileName, StringComparison.OrdinalIgnoreCase));
        }

        public IVariableInstance FindVariable(string variableName)
        {
            var nameParts = SimObjectNameParser.NameSplitterIndex(variableName);
            var variables = Model.FindVariables(variableName, nameParts);
            // Each call builds a new wrapper around the first match's model and variable index.
            return variables.Count > 0 ? new VariableWrapper(variables[0].model, variables[0].varIndex) : null;
        }

        /// <summary>
        /// Resolves a dotted name to variable data; the third item carries an error message on
        /// failure. For "A.B", the prefix "A" must resolve as a model first. A name without a dot,
        /// or with its only dot at index 0, skips that check.
        /// </summary>
        public (IVariableData variableInstance, string variableDataName, string remainderName) FindVariableData(string flattenName)
        {
            var i = flattenName.LastIndexOf('.');
            if (i > 0 && FindModel(flattenName.Substring(0, i)) == null)
            {
                return (Variable: null, element: null, error: "Could not find associated model for " + flattenName);
            }
            var var = FindVariable(flattenName);
            if (var == null)
            {
                return (Variable: null, element: null, error: flattenName + " not found");
            }
            string element = null;
            // element receives the subscript part of the name, if any. Without one, the whole
            // variable's data is returned.
            SimObjectNameParser.ExtractNameAndSubscript(flattenName, out _, ref element);
            if (element.IsNullOrEmpty())
            {
                return (var.VarData, null, null);
            }
            var elementVariable = var.GetArrayElement(element);
            // A subscripted name that does not match an array element yields the subscript
            // together with an error message.
            return elementVariable != null ? (elementVariable, element, null) : 
                (Variable: null, element, "Could not find element " + element + " for the variable " + flattenName);
        }

        public IVariableReference FindVariableReference(string variableReferenceName)
        {
            GraphicalObjectsDictionary.TryGetValue(variableReferenceName, out var val);
            // Null when the name is absent or the object is not a variable reference.
            return val as IVariableReference;
        }

        public IVariableReference FindVariableReferenceByDisplayName(string variableReferenceDisplayName)
        {
            // Matches on the displayed "Name" graphical string, ignoring case, not on the
            // dictionary key. An empty or null display name returns null without a search.
            return string.IsNullOrEmpty(variableReferenceDisplayName) ? null : GraphicalObjectsDictionary.Values.OfType<IVariableReference>()
                .FirstOrDefault(a => a.GetGraphicalStrings()["Name"].Equals(variableReferenceDisplayName, StringComparison.OrdinalIgnoreCase));
        }

        public IGraphicalFlowsheet AddSubFlowsheet(string name, GraphicalProperties position)
        {
            return GraphicalFlowsheet.AddGraphicalFlowsheet(name, position, this);
        }

        public IGraphicalFlowsheet GetFlowsheet(string flowsheetName)
        {
            GraphicalObjectsDictionary.TryGetValue(flowsheetName, out var ret);
            return ret as IGraphicalFlowsheet;
        }

        /// <summary>
        /// Returns a model's inlet and outlet stream connectors as a pair. It does so only when
        /// both have a model at their far end and both reference the same graphical object of the
        /// model. Otherwise both items are null.
        /// </summary>
        public (IPortConnector inConnector, IPortConnector outConnector) GetSISOConnectorsToBeHandled(ISimObject model, string gName)
        {
            // Prefers the graphical object named graphicalName; failing that, it takes the last
            // one. Objects named Icons are skipped either way.
            string GetGraphicalObjectName(ModelKernel instance, string graphicalName)
            {
                // Do not check below graphicalObject name contains Icons.
                var graphicalObject = instance.GraphicalObjects?.
                    FirstOrDefault(m => !string.Equals(m.Name, "Icons", StringComparison.Ordinal) && m.Name.Equals(graphicalName, StringComparison.Ordinal)) ?? instance.GraphicalObjects?.LastOrDefault(n => !string.Equals(n.Name, "Icons", StringComparison.Ordinal));
                // Empty string when the model has no suitable graphical objects.
                return graphicalObject != null ? graphicalObject.Name : string.Empty;
            }
            var modelKernel = ((IModelBase)model).GetModelKernel();
            if (modelKernel == null)
            {
                return (inConnector: null, outConnector: null);
            }

            var portInOut = GetInAndOutStreamConnectors(modelKernel);
            // An inlet without a source model or an outlet without a target model disqualifies the
            // pair.
            if (portInOut.inConnector?.FromPortModel == null || portInOut.outConnector?.ToPortModel == null)
            {
                return (inConnector: null, outConnector: null);
            }
            var graphicalObjectName = GetGraphicalObjectName(modelKernel, gName);
            // The inlet must point at the object through ToReference and the outlet through
            // FromReference.
            if (!ModelHelpers.IsGraphicalObjectReferenceMatching(portInOut.inConnector, "ToReference", graphicalObjectName) ||
                !ModelHelpers.IsGraphicalObjectReferenceMatching(portInOut.outConnector, "FromReference", graphicalObjectName))
            {
                return (inConnector: null, outConnector: null);
            }
            return (inConnector: portInOut.inConnector, outConnector: portInOut.outConnector);
        }
    }
}
