/*
 * Extends Flowsheet with the thermodynamic diagrams it owns, its system variables and system
 * equations, and helpers used when a submodel's type is replaced. Heat curves, phase envelopes,
 * binary VLE diagrams and ternary diagrams are kept in the graphical object dictionary under their
 * names. The Add methods register them, the Get methods look them up by name, and the private
 * Delete methods remove them from the graphical container and the simulation's primary key
 * dictionary. System variables and equations are first defined on the source model type and then
 * instantiated on the model kernel. When a type changes, connections on matching ports are
 * recorded, recreated as new connections and given the old connectors' positions, while models
 * missing from the new type are deleted and the reparse and solve flag is raised.
 */
using Ixvoto.Utilities.Saving;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations.SolveWorkflow;
using SimCentral.Server.SimulationBuilding.Engineering.ThermoDiagrams;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using IModelType = SimCentral.Server.LibraryManagement.Engineering.Models.IModelType;
using IGraphicalContainer = SimCentral.Server.SimulationBuilding.Interfaces.IGraphicalContainer;

namespace NewCode
{
    /// <summary>
    /// Represents a <see cref = "Flowsheet" /> model.
    /// </summary>
    public partial class Flowsheet : IInternalFlowsheet, IFlowsheet, IFlowSheetCopyPaste, ISystemObjectsContainer, IErrorState, IModelKernelProvider
    {
        private AnalyzeAndSolveResult AnalyzeAndSolveAndSaveEntire()
        {
            // The simulation's needs-solving state picks the request: a full Solve when something
            // changed, otherwise only Analyze. The save runs after that step whatever status it
            // returns, and its returned value is handed back in the result for the caller to use.
            var needToSolve = this.Simulation.GetNeedsSolving();
            var result = SimulationSolveMethods.AnalyzeAndSolveEntireSimulationStatus(this.Simulation,
                needToSolve ? AnalyzeAndSolveRequest.Solve : AnalyzeAndSolveRequest.Analyze);
            var savedTask = this.Simulation.Save(true);
            return new AnalyzeAndSolveResult { AnalyzeAndSolveStatus = result, SavedTask = savedTask };
        }

        public IEnumerable<IModelBase> GetAllSubmodels()
        {
            return Model.GetAllSubmodels();
        }

        public IModelBase InstantiateExtendedSubModel(ISimulationInternal simulation, IModelType modelType, string instanceName = null)
        {
            // A flowsheet never takes extension submodels, so every call throws.
            throw new NotSupportedException("Extension submodel cannot be added to flowsheet");
        }

        public void RestorePortStartEndPointAfterReconnect(IPortConnector connectorRetained, IPortConnector connectorDeleted, bool isTheDownStreamRetained)
        {
            // Both branches copy from the deleted connector onto the retained one. A retained
            // downstream side gets the start point restored, and otherwise the end point.
            if (isTheDownStreamRetained)
            {
                connectorRetained.RestorePortStartPointFromOtherConnector(connectorDeleted);
            }
            else
            {
                connectorRetained.RestorePortEndPointFromOtherConnector(connectorDeleted);
            }
        }

        #region Owned diagrams
        /// <summary>
        /// These lists are filtered by type from the graphical container on every access and are
        /// never cached, so each enumeration shows the container's current contents.
        /// </summary>
        public IEnumerable<IHeatCurve> HeatCurves => graphicalContainer.GraphicalObjects.OfType<IHeatCurve>();
        public IEnumerable<IPhaseEnvelope> PhaseEnvelopes => graphicalContainer.GraphicalObjects.OfType<IPhaseEnvelope>();
        public IEnumerable<IBVLEDiagram> BVLEDiagrams => graphicalContainer.GraphicalObjects.OfType<IBVLEDiagram>();

        public IEnumerable<ITernaryPhaseDiagram> TernaryPhaseDiagrams => graphicalContainer.GraphicalObjects.OfType<ITernaryPhaseDiagram>();
        #endregion

        #region IFlowSheetCopyPaste

        public IBVLEDiagram GetBVLEDiagram(string bvleCurveName)
        {
            // The TryGetValue result is ignored, so a missing name gives null. A name held by a
            // diagram of another kind also gives null through the 'as' cast; the same holds for
            // the three lookups below.
            GraphicalObjectsDictionary.TryGetValue(bvleCurveName, out var bvle);
            return bvle as IBVLEDiagram;
        }

        public IHeatCurve GetHeatCurve(string heatCurveName)
        {
            GraphicalObjectsDictionary.TryGetValue(heatCurveName, out var heatcurve);
            return heatcurve as IHeatCurve;
        }

        public IPhaseEnvelope GetPhaseEnvelope(string phaseEnvelopeName)
        {
            GraphicalObjectsDictionary.TryGetValue(phaseEnvelopeName, out var phaseEnvelope);
            return phaseEnvelope as IPhaseEnvelope;
        }

        public ITernaryPhaseDiagram GetTernaryPhaseDiagram(string ternaryPhaseName)
        {
            GraphicalObjectsDictionary.TryGetValue(ternaryPhaseName, out var ternaryphase);
            return ternaryphase as ITernaryPhaseDiagram;
        }

        /// <summary>
        /// Adds BVLEDiagram
        /// </summary>
        public IBVLEDiagram AddBVLEDiagram(string name, GraphicalProperties position)
        {
            // A null or empty name is replaced by a generated unique name with the "Binary"
            // prefix. A caller-supplied name is not checked for uniqueness here.
            if (string.IsNullOrEmpty(name))
            {
                name = UniqueName("Binary");
            }

            var bvleDiagram = new BVLEDiagram(this, name);
            if (position != null)
            {
                // Without a position the diagram keeps the graphical data it was constructed with.
                GraphicalObject.SetGraphicalObjectData(position, bvleDiagram);
            }

            GraphicalObjectsDictionary.Add(bvleDiagram.Name, bvleDiagram);
            // The revision is raised only after the diagram is registered under its final name.
            bvleDiagram.Revision++;

            return bvleDiagram;
        }

        public IBVLEDiagram AddBVLE(string name, GraphicalProperties position = null)
        {
            // Same as AddBVLEDiagram, but with the position optional.
            return AddBVLEDiagram(name, position);
        }

        public IHeatCurve AddHeatCurve(string name, GraphicalProperties position = null)
        {
            if (string.IsNullOrEmpty(name))
            {
                // Uses the same steps as AddBVLEDiagram, with "HC" as the prefix for generated
                // names.
                name = UniqueName("HC");
            }

            var heatCurve = new HeatCurve(this, name);
            if (position != null)
            {
                GraphicalObject.SetGraphicalObjectData(position, heatCurve);
            }

            GraphicalObjectsDictionary.Add(heatCurve.Name, heatCurve);
            heatCurve.Revision++;

            return heatCurve;
        }

        public IPhaseEnvelope AddPhaseEnvelope(string name, GraphicalProperties position = null)
        {
              if (string.IsNullOrEmpty(name))
              {
                  // Uses the same steps as AddBVLEDiagram, with "PE" as the prefix for generated
                  // names.
                  name = UniqueName("PE");
              }

              var pe = new PhaseEnvelope(this, name);
              if (position != null)
              {
                  GraphicalObject.SetGraphicalObjectData(position, pe);
              }

              GraphicalObjectsDictionary.Add(pe.Name, pe);
              pe.Revision++;

              return pe;
        }

        public ITernaryPhaseDiagram AddTernaryPhaseDiagram(string name, GraphicalProperties position = null)
        {
            if (string.IsNullOrEmpty(name))
            {
                // Uses the same steps as AddBVLEDiagram, with "Ternary" as the prefix for
                // generated names.
                name = UniqueName("Ternary");
            }

            var diagram = new TernaryPhaseDiagram(this, name);
            if (position != null)
            {
                GraphicalObject.SetGraphicalObjectData(position, diagram);
            }

            GraphicalObjectsDictionary.Add(diagram.Name, diagram);
            diagram.Revision++;

            return diagram;
        }

        private void DeleteHeatCurve(IHeatCurve heatCurve)
        {
            // The primary key entry is dropped only when the container really removed an object,
            // so deleting a name that is absent changes nothing. The three Delete methods below
            // follow the same pattern.
            if (graphicalContainer.RemoveGraphicalObject(heatCurve.Name, out var deletedGraphicalObject))
            {
                Simulation.PrimaryKeyDictionary.RemoveItem(deletedGraphicalObject);
            }
        }

        private void DeletePhaseEnvelope(IPhaseEnvelope phaseEnvelope)
        {
            if (graphicalContainer.RemoveGraphicalObject(phaseEnvelope.Name, out var deletedGraphicalObject))
            {
                Simulation.PrimaryKeyDictionary.RemoveItem(deletedGraphicalObject);
            }
        }

        private void DeleteBVLE(IBVLEDiagram ibvleDiagram)
        {
            if (graphicalContainer.RemoveGraphicalObject(ibvleDiagram.Name, out var deletedGraphicalObject))
            {
                Simulation.PrimaryKeyDictionary.RemoveItem(deletedGraphicalObject);
            }
        }

        private void DeleteTernaryDiagram(ITernaryPhaseDiagram iternaryPhaseDiagram)
        {
            if (graphicalContainer.RemoveGraphicalObject(iternaryPhaseDiagram.Name, out var deletedGraphicalObject))
            {
                Simulation.PrimaryKeyDictionary.RemoveItem(deletedGraphicalObject);
            }
        }
        #endregion

        #region ISystemObjectsContainer

        public int CounterForSysEqns { get; set; }
        
        public bool IsSystemEqnuationChanged()
        {
            // Returns true when any SystemEquation reports an invalid composite equation. A null
            // equation list gives false, because the null-conditional yields null.
            return Model.Equations?.FirstOrDefault(a => a is SystemEquation sysEqn && sysEqn.IsCompositeEqnInvalid()) != null;
        }

        public bool IsSystemVariable(long objectId)
        {
            // A system variable matches the object id, has a library variable type, and has a name
            // starting with the Greek capital sigma. A count of zero skips the scan entirely.
            return this.Model.VariableCount != 0 && this.Model.Variables.A.Any(a => a.ObjectId == objectId
            && a.LmVariableType != null && a.Name[0] == '\u03A3');
        }

        /// <summary>
        /// Add system variable if not present
        /// </summary>
        public void AddSystemVariable(string varName, string varType)
        {
            // The definition is created on the source model type and has its process, fluid flow
            // and dynamics flags cleared before the model instantiates it.
            IVariable varLMDef = this.SourceModelType.AddSystemVariable(varName, varType);
            varLMDef.Process = false;
            varLMDef.FluidFlow = false;
            varLMDef.Dynamics = false;
            varLMDef.Description = string.Empty;
            this.Model.AddVariable(this.Simulation, varLMDef);
        }

        /// <summary>
        /// Add system equation to the model
        /// </summary>
        public ISystemEquation AddSystemEquation(string name, string varName, string formula, IVariable totalizedVarType)
        {
            // The equation is registered on the source model type before the kernel instance is
            // built from it.
            var lmEqn = this.SourceModelType.AddEquation(name, formula);
            var kernel = Model;
            if (kernel.Equations == null)
            {
                // The list is created lazily, sized from the type's equation dictionary, which
                // already holds the equation just added.
                kernel.Equations = new List<IEquation>(this.SourceModelType.EquationDictionary.Count);
            }
            var eqn = new SystemEquation(this.Simulation) { SystemVariableName = varName, TotalizedVarType = totalizedVarType };

            // SetType binds the new SystemEquation to the library equation. Only after that
            // binding is it appended to the model's equations.
            eqn.SetType(lmEqn, Model, this.Simulation);
            Model.Equations.Add(eqn);
            return eqn;
        }

        public void RemoveEmptySystemVariables(ISystemEquation systemEqn, IVariable variable)
        {
            // The cast requires the concrete SystemEquation type. The first mapped variable id and
            // the equation's own id are deleted together in one DeleteObjects call.
            var systemEqnObject = (SystemEquation)systemEqn;
            DeleteObjects(new[] { systemEqnObject.VariableObjectIdMap.FirstOrDefault().Value, systemEqnObject.ObjectId });
        }
        #endregion ISystemObjectsContainer

        internal void InvalidateMatchingSystemEqnForModelEqnWithTotalizationFn(Equation eqn)
        {
            // Reads the equations of the simulation's main flowsheet, not this instance's own
            // model.
            var eqns = ((Flowsheet)(object)Simulation.MainIFlowsheet).Model.Equations;
            var systemEqns = eqns?.OfType<SystemEquation>();
            if (systemEqns != null)
            {
                // When any system equation is already invalid, the method returns without
                // invalidating anything more.
                if (systemEqns.Any(a => a.IsCompositeEqnInvalid()))
                {
                    return;
                }
                else
                {
                    var _eqntotalizationVars = ((ILmEquation)eqn.GetTemplate()).SolnEquation?.TotalizedVariableNames;

                    if (_eqntotalizationVars != null)
                    {
                        // Only the first system equation whose variable matches a totalized
                        // argument is invalidated, after which the method returns. For example, if
                        // two system equations both match, only the one met first in the equation
                        // list is invalidated.
                        foreach (var eqnVar in _eqntotalizationVars)
                        {
                            foreach (var sysEqn in systemEqns)
                            {
                                if (Ixvoto.Math.ParseTreeVisitors.TotalizedVariableNamesVisitor.IsTotalizationArgMatching(eqnVar, sysEqn.SystemVariableName))
                                {
                                    sysEqn.InvalidateSolnEquationElements();
                                    return;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Invalidates equations whose template uses totalization functions. With no system
        /// equations on the main flowsheet, every such equation is invalidated; otherwise only
        /// those with a totalized argument matching systemVarName are.
        /// </summary>
        internal void InvalidateEqnsSetWithTotalizationFn(string systemVarName)
        {
            var eqns = ((Flowsheet)(object)Simulation.MainIFlowsheet).Model.Equations;
            var systemVarNameList = eqns?.OfType<ISystemEquation>().Select(a => a.SystemVariableName).ToList();

            var systemVarNames = systemVarNameList;
            // The count is zero when the main flowsheet has no equation list.
            int systemVarCount = systemVarNames?.Count ?? 0;//Faster than to get len of list for all eqn

            // Equations are processed in parallel, so InvalidateSolnEquationElements runs
            // concurrently on different equations. A return inside the lambda ends only the
            // current equation's iteration.
            Parallel.ForEach(this.Simulation.PrimaryKeyEquationDictionary, eqnInfo =>
            {
                var eqn = eqnInfo.Value;
                var _eqntotalizationVars = (((ILmEquation)((Equation)eqn).GetTemplate()).SolnEquation?.TotalizedVariableNames);
                if (_eqntotalizationVars != null)
                {
                    if (systemVarCount <= 0)
                    {
                        ((Equation)eqn).InvalidateSolnEquationElements();
                        return;
                    }
                    else
                    {
                        foreach (var eqnVar in _eqntotalizationVars)
                        {
                            if (Ixvoto.Math.ParseTreeVisitors.TotalizedVariableNamesVisitor.IsTotalizationArgMatching(eqnVar, systemVarName))
                            {
                                {
                                    ((Equation)eqn).InvalidateSolnEquationElements();
                                    return;
                                }
                            }
                        }
                    }
                }
            });
        }

        private void RestoreSystemVariablesFromNewModelType(Submodel smInstance, IList<(string fromPort, string toPort, IPortConnector connectorToDelete)> reconnectInfo)
        {
            // Each entry recreates its connection from whichever side was recorded, with the
            // deleted connector's name passed by ref as the requested name.
            foreach (var(fromPort, toPort, connectorDeleted) in reconnectInfo)
            {
                var processName = connectorDeleted.Name;
                // The deleted connector's canvas object is captured before reconnecting. Its
                // doubles dictionary then becomes the ParentCanvas position of the connection
                // named by processName, which AddPortConnection may have updated.
                var cgo = ((Connector)connectorDeleted).FirstCanvasGraphicalObject() as ICanvasGraphicalObject;

                if (fromPort != null)
                {
                    this.AddPortConnection(fromPort, null, ref processName, null, null, true);
                }
                else
                {
                    this.AddPortConnection(null, toPort, ref processName, null, null, true);
                }

                SetPortConnectorPositions(processName, "ParentCanvas", cgo.DoublesDictionary, null, null);
                // The deleted connector's revision is raised after its geometry has been copied.
                ++connectorDeleted.Revision;
            }
        }
        private IList<(string fromPort, string toPort, IPortConnector connectorToDelete)> GetReconnectInfoAndDeleteSubmodelInNewType(ModelKernel oldMk, ModelKernel newMk, ILmModelBase newModelType)
        {
	        // Only reads state and returns the list of connections to recreate.
	        var ret = new List<(string fromPort, string toPort, IPortConnector connectorToDelete)>();

	        using (var enumerator = oldMk.Ports.Where(a => a.ConnectionCount > 0).GetEnumerator())
	        {
                while (enumerator.MoveNext())
                {
                    var aPort = enumerator.Current;
                    // A port counts as kept when the new kernel has a port with the same source
                    // model type and a name that matches ignoring case. Connections on ports
                    // without such a match are not recorded.
                    var matchingPort = newMk.Ports.FirstOrDefault(a => a.SourceModelType == aPort.SourceModelType &&
                        a.Name.Equals(aPort.Name, StringComparison.OrdinalIgnoreCase));
                    if (matchingPort != null)
                    {
                        #region Check for port connections.
                        foreach (var @object in aPort.Arr.Element)
                        {
                            // A connector id that does not resolve is skipped.
                            this.Simulation.PrimaryKeyDictionary.TryGetValueFromHandle(@object.ConnectorId, out var simObject);
                            if (simObject != null)
                            {
                                var portConnector = (IPortConnector)simObject;
                                // The entry records the side the old port was on. For example, if
                                // the port is connector C's ToPortModel, the entry is (null, C's
                                // ToPort relative path, C).
                                if (portConnector.FromPortModel == @object)
                                {
                                    ret.Add((portConnector.FromPort.RelativePath, null, portConnector));
                                }
                                else if (portConnector.ToPortModel == @object)
                                {
                                    ret.Add((null, portConnector.ToPort.RelativePath, portConnector));
                                }
                            }
                        }
                        #endregion
                    }
                }                
	        }

	        return ret;
        }

        private void DeleteSubmodelInNewType(ModelKernel kernel, ILmModelBase submodelType, ref bool needsParseScenariosAndSetNeedsSolveAnalyze)
        {
            // Dynamics is notified first, then the connectors are detached, then the submodel is
            // deleted from the model and from the submodels map by kernel name.
            Simulation.SimulationDynamic.ActOnModelDeleted(kernel);
            DisconnectConnectorAndUpdateConnectorPosition(kernel, true);
            Model.DeleteSubmodel(Simulation, submodelType);
            submodels.Remove(kernel.Name);
            // The flag is only ever set to true here, so a caller can collect it across several
            // deletions.
            needsParseScenariosAndSetNeedsSolveAnalyze = true;
        }

        private void DeleteModelWithMissingTypeInNewModelType(SimObjectData model, ISimObject simObject,
                                                              Submodel subModel, ref bool needsParseScenariosAndSetNeedsSolveAnalyze)
        {
            // If the submodel shows this model only as a graphical entry, only that entry and its
            // connectors are removed. Otherwise the whole submodel is deleted.
            if (subModel.GraphicalObjectsDictionary.ContainsKey(model.Name))
            {
                if (!model.IsModelRefOfMainModel)
                {
                    // simObject must be a Submodel, and its first element is used as the kernel.
                    var kernel = ((Submodel)simObject).Arr.Element[0];
                    DisconnectConnectorAndUpdateConnectorPosition(kernel, true);
                }
                else
                {
                    // For a reference to the main model, connectors are detached only through the
                    // canvas object found by an exact name match. When no object matches, nothing
                    // is detached, although the entry is still removed.
                    var searchedGraphicalObject = subModel.GraphicalObjects.FirstOrDefault(
                        b => string.Equals(b.Name, model.Name, StringComparison.Ordinal));

                    if (searchedGraphicalObject != null)
                    {
                        var matchingcanvasObject = (ICanvasGraphicalObject)searchedGraphicalObject;
                        var kernel = ((Submodel)simObject).Arr.Element[0];
                        DisconnectConnectorAndUpdateConnectorPosition(kernel, true, matchingcanvasObject);
                    }
                }
                subModel.GraphicalObjectsDictionary.Remove(model.Name);
                simObject.Revision++;
            }
            else
            {
                var kernel = ((Submodel)simObject).Arr.Element[0];
                DeleteSubmodelInNewType(kernel, ((Submodel)simObject).Type, ref needsParseScenariosAndSetNeedsSolveAnalyze);
                // HandleModelDelete runs after the submodel has been removed from the model and
                // from the submodels map.
                HandleModelDelete(kernel);
            }
        }

        /// <summary>
        /// Either path is null when that side of the connector is unconnected. The connector must
        /// also implement IGraphicalContainer, or the cast throws.
        /// </summary>
        internal static ICanvasGraphicalObject GetParentCanvasOfThePortConnector(out string fromPort, out string toPort, IPortConnector portConnector)
        {
            fromPort = portConnector.FromPort?.RelativePath;
            toPort = portConnector.ToPort?.RelativePath;

            return ((IGraphicalContainer)(IModelBase)portConnector).GetGraphicalObject("ParentCanvas");
        }

        /// <summary>
        /// Wraps the model variable at the given index, as a system variable when it is one.
        /// </summary>
        /// <param name="i">Index of the variable in the model.</param>
        private IVariableInstance InstantiateIndexVariable(int i)
        {
            ref var pVar = ref this.Model.Variables.A[i];

            // IsSystemVariable scans every model variable for this object id, so each call costs
            // time in proportion to the variable count.
            if (!this.IsSystemVariable(pVar.ObjectId))
            {
                // Both wrappers are built from the variable's own Index field, not from i.
                return new VariableWrapper(Model, pVar.Index) as IVariableInstance;
            }
            else
            {
                return new SystemVariable(Model, pVar.Index, true) as IVariableInstance;
            }
        }

        /// <summary>
        /// Bundles the flowsheet with the same reparse and solve flag that the delete helpers set
        /// through a ref parameter.
        /// </summary>
        private struct ModelTypeChangeContext
        {
            public Flowsheet app;
            public bool needsParseScenariosAndSetNeedsSolveAnalyze;
        }
    }
}
