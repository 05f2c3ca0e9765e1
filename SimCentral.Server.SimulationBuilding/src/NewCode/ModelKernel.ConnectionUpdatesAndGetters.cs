/*
 * Pushes changes to a model's types, variables and parameters through the connections that refer
 * to them, and answers queries about the model's counts, ports, variables and other members.
 * UpdateRelatedConnection runs the given connection sources in two passes, parameter connections
 * first and all other kinds second, then re-runs the model's own type connections, expanding
 * multiple-port connections into one call per port element. Variable updates are chosen by
 * container kind. They first go through the connection sources, then through connections matched
 * by type name, then down the submodel tree to connections that point at an ancestor. A connection
 * counts as related to a type when the type's OriginalSubmodelLastName appears, ignoring case,
 * among the path segments of either end. RemoveFromVariableArray compacts the variable array in
 * place and keeps the primary-key dictionary and equation index data in step with the moved slots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using NextGenServices.Contract.ISimSessionService;
using Ixvoto.Utilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SimCentral.Server.LibraryManagement.Engineering.Connections;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Variables;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Operations;
using IModelType = SimCentral.Server.LibraryManagement.Engineering.Models.IModelType;


namespace NewCode {
	partial class ModelKernel
		{
        /// <summary>
        /// Re-runs connections that touch the given type. A null type matches every connection.
        /// When portElementModelKernel is null, the model's own type connections are also re-run
        /// after the connection sources.
        /// </summary>
        public void UpdateRelatedConnection(Simulation sim,
            HashSet<(ModelKernel container, IConnection c)> connections, ISimObject type,
            ModelKernel portElementModelKernel = null, bool fromPort = true, bool isLibraryChangePropagation = false)
        {
            if (connections != null)
            {
                // The loop walks a ToList snapshot, so ProcessConnection can change the set
                // without breaking the enumeration. Only parameter connections are handled in this
                // pass. Every parameter connection is therefore processed before any connection of
                // another kind in the loop below.
                foreach (var (container, c) in connections.ToList())
                {
                    if (ConnectionRelatedToType(c, type))
                    {
                        if (c.ConnectionType != "Parameter")
                        {
                            continue;
                        }

                        container.ProcessConnection(c, sim, portElementModelKernel, fromPort: fromPort);
                    }
                }
                
                
                // This is the second pass, for every non-parameter connection that relates to the
                // type. Parameter connections were already done above and are skipped here.
                foreach (var (container, c) in connections)
                {
                    if (ConnectionRelatedToType(c, type))
                    {
                        if (c.ConnectionType == "Parameter")
                        {
                            continue;
                        }

                        // When both ends are multiple ports, each end is expanded over its port
                        // array. The port element is passed instead of portElementModelKernel,
                        // along with the element's index name from IndexInfo.E3.
                        if ((c.IsPortConnection &&
                             ((PortType)c.ConnectionFromType).IsMultiple &&
                             ((PortType)c.ConnectionToType).IsMultiple))
                        {
                            // FindPorts resolves each end's relative path, using the split
                            // position, with this model as the starting point.
                            var fromPorts = FindPorts(c.ConnectionFrom.RelativePath,
                                    c.ConnectionFromSplitPos, (this), c);
                            var toPorts =  FindPorts(c.ConnectionTo.RelativePath,
                                    c.ConnectionToSplitPos, (this), c);

                            // Elements of the from-side ports are passed with fromPort false.
                            // Elements of the to-side ports below are passed with fromPort true.
                            foreach (var px in fromPorts )
                            {
                                var p = px.Port;
                                if ( p.Arr.Element != null)
                                {
                                    // pcount is read from the array length before the loop and is
                                    // re-checked after each call, because ProcessConnection can
                                    // change the port's element array.
                                    for (int pcount = p.Arr.Element.Length, pIndex = 0; pIndex < pcount; pIndex++)
                                    {
                                        var portContainer = p.Arr.Element[pIndex];
                                        var index = p.Arr.IndexInfo.E3[pIndex];
                                        
                                        container.ProcessConnection(c, sim,  portContainer, fromPort: false, paramIndexName: index);
                                        
                                        if (p.Arr.Element == null) //SIM-3211 if the port is deleted, we dont need to continue to process its connection 
                                        {
                                            break;  
                                        }
                                        
                                        // If processing shrank the array, the element after the
                                        // current one has slid into the current slot. Stepping
                                        // pIndex back makes the loop visit that slot again. For
                                        // example, with pcount 3 and pIndex 1, if the array drops
                                        // to length 2 then pcount becomes 2 and pIndex becomes 0,
                                        // and the loop increments it back to 1.
                                        if (pcount > p.Arr.Element.Length)
                                        {
                                            pcount = p.Arr.Element.Length;
                                            pIndex--;
                                        }
                                    }
                                }
                            }
                            foreach (var px in toPorts)
                            {
                                var p = px.Port;
                                if ( p.Arr.Element != null)
                                {
                                    // This loop uses the same shrink-and-revisit handling as the
                                    // from-side loop above.
                                    for (int pcount = p.Arr.Element.Length, pIndex = 0; pIndex < pcount; pIndex++)
                                    {
                                        var portContainer = p.Arr.Element[pIndex];
                                        var index = p.Arr.IndexInfo.E3[pIndex];
                                        
                                        container.ProcessConnection(c, sim,  portContainer, fromPort: true, paramIndexName: index);
                                        
                                        if (p.Arr.Element == null) //SIM-3211 if the port is deleted, we dont need to continue to process its connection 
                                        {
                                            break;  
                                        }
                                        
                                        if (pcount > p.Arr.Element.Length)
                                        {
                                            pcount = p.Arr.Element.Length;
                                            pIndex--;
                                        }
                                    }
                                }
                            }

                            
                            // A multi-to-multi connection is fully handled by the element loops,
                            // so the single call below is skipped for it.
                            continue;
                        }

                        container.ProcessConnection(c, sim, portElementModelKernel, fromPort: fromPort);
                    }
                }
            }

            // The model's own type connections are walked only for a whole-model update, that is,
            // when no single port element was given.
            if (portElementModelKernel == null)
            {
                foreach (var connection in SourceModelType.ConnectionDictionary)
                {
                    // A connection marked with an error is never processed here. During library
                    // change propagation it is also removed.
                    if (connection.ConnectionError)
                    {
                        if (isLibraryChangePropagation)
                        {
                            //remove the invalid connection if the error occurred in library change propagation. 
                            RemoveConnection(connection, sim, -1L, -1, -1, true, type);
                        }

                        continue;
                    }

                    if (!ConnectionRelatedToType(connection, type))
                    {
                        continue;
                    }

                    // Every related connection is processed once as a whole. Connections to or
                    // from multiple ports are then fanned out over the port elements.
                    ProcessConnection(connection, sim);


                    // For an output port with multiple instances, every element of the first found
                    // from-port is processed as a connection end with fromPort false.
                    if (connection.IsPortConnection && 
                        ((PortType)connection.ConnectionFromType).Direction == LmModelDirectionType.Output &&
                        ((PortType)connection.ConnectionFromType).IsMultiple)
                    {
                        var fromPorts = FindPorts(connection.ConnectionFrom.RelativePath,
                            connection.ConnectionFromSplitPos);
                        if ( fromPorts.Count > 0 && fromPorts[0].Port.Arr.Element != null)
                        {
                            // If the to end is driven by a vector integer parameter, each element
                            // gets a running paramIndex of 0, 1, 2 and so on. This pairs element n
                            // with entry n of that vector.
                            if (IsToBasedOnVectorParameter(connection))
                            {
                                int count = 0;
                                foreach (var p in fromPorts[0].Port.Arr.Element)
                                {
                                    ProcessConnection(connection, sim, p, fromPort: false, paramIndex: count++);
                                }
                            }
                            else
                            {
                                foreach (var p in fromPorts[0].Port.Arr.Element)
                                    ProcessConnection(connection, sim, p, fromPort: false);
                            }    
                            
                        }
                    }
                    else if (connection.IsPortConnection && 
                             ((PortType)connection.ConnectionFromType).Direction == LmModelDirectionType.Input &&
                             ((PortType)connection.ConnectionToType).IsMultiple)
                    {
                        var toPorts = FindPorts(connection.ConnectionTo.RelativePath,
                            connection.ConnectionToSplitPos);
                        if ( toPorts.Count > 0 && toPorts[0].Port.Arr.Element != null)
                        {
                            if (IsFromBasedOnVectorParameter(connection))
                            {
                                int count = 0;
                                foreach (var p in toPorts[0].Port.Arr.Element)
                                {
                                    ProcessConnection(connection, sim, p, fromPort: true, paramIndex: count++);
                                }
                            }
                            else
                            {
                                foreach (var p in toPorts[0].Port.Arr.Element)
                                    ProcessConnection(connection, sim, p, fromPort: true);
                            }
                        } 
                    } 
                }
            }
        }


        /// <summary>
        /// Returns true only when there is no start iterator expression, exactly one from argument
        /// exists, and that argument's parameter is a non-scalar IntegerParameter with a non-null
        /// element array. For example, a single argument pointing to a scalar integer parameter
        /// gives false, and so do two arguments of any kind.
        /// </summary>
        private bool IsFromBasedOnVectorParameter(IConnection c)
        {
            if (!string.IsNullOrEmpty(c.State.StartIteratorExpression)) return false;
            var args = c.State.FromArgumentList;
            if (args != null && args.Count == 1)
            {
                var arg = args[0];
                if (Parameters[arg.argumentParameterIndex] is IntegerParameter ip)
                {
                    return !ip.IsScalar && ip.Arr.Element != null;
                }
            }

            return false;
        }

        /// <summary>
        /// This is the to-side counterpart of IsFromBasedOnVectorParameter, with the same checks
        /// applied to ToArgumentList.
        /// </summary>
        private bool IsToBasedOnVectorParameter(IConnection c)
        {
            if (!string.IsNullOrEmpty(c.State.StartIteratorExpression)) return false;

            var args = c.State.ToArgumentList;
            if (args != null && args.Count == 1)
            {
                var arg = args[0];
                if (Parameters[arg.argumentParameterIndex] is IntegerParameter ip)
                {
                    return !ip.IsScalar && ip.Arr.Element != null;
                }
            }

            return false;
        }

        /// <summary>
        /// Of the connections related to the type, only variable connections are removed. Parameter
        /// and port connections are left as they are.
        /// </summary>
        private void RemoveVariableConnectionsForMatchingModelType(Simulation sim, IModelType type)
        {
            foreach (var connection in SourceModelType.ConnectionDictionary)
            {
                if (ConnectionRelatedToType(connection, type))
                {
                    if (!connection.IsVariableConnection)
                    {
                        continue;
                    }
                    RemoveVariableConnection(connection, sim);
                }
            }
        }

        /// <summary>
        /// Variable connections related to the type are re-run through ProcessVariableConnection.
        /// Connections of other kinds are skipped.
        /// </summary>
        private void UpdateVariableConnectionsForMatchingModelType(Simulation sim, IModelType type)
        {
            foreach (var connection in SourceModelType.ConnectionDictionary)
            {
                if (ConnectionRelatedToType(connection, type))
                {
                    if (!connection.IsVariableConnection)
                    {
                        continue;
                    }

                    ProcessVariableConnection(connection, sim);
                }
            }
        }


        /// <summary>
        /// A null type acts as a wildcard, so callers that pass no type re-run every connection.
        /// </summary>
        private bool ConnectionRelatedToType(IConnection connection, ISimObject type)
        {
            if (type == null)
            {
                return true;
            }
            return ConnectionRelatedToTypeInner(type, connection.ConnectionTo) ||
                       ConnectionRelatedToTypeInner(type, connection.ConnectionFrom);

        }

        /// <summary>
        /// Compares the type's OriginalSubmodelLastName, ignoring case, against every segment of
        /// the key's relative path. For example, segments ["Pump1", "Outlet"] match a type whose
        /// last name is "pump1". A null key, or a key with no segments, never matches.
        /// </summary>
        private bool ConnectionRelatedToTypeInner(ISimObject type, RelativeKey relativeKey)
        {
            if (relativeKey?.RelativePaths?.Length > 0)
            {
                string lastName = type.OriginalSubmodelLastName;

                foreach (string name in relativeKey.RelativePaths)
                {
                    if (name.Equals(lastName, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }

            }

            return false;
        }


        /// <summary>
        /// For each variable connection in the set whose named condition evaluates true,
        /// ProcessVariableConnection runs on the container that owns that connection, not on this
        /// model. A null set does nothing.
        /// </summary>
        private static void UpdateRelatedVariableConnections(ISimulation sim, HashSet<(ModelKernel container, IConnection c)> connections)
        {
            if (connections != null)
            {
                foreach (var (container, c) in connections)
                {
                    if (c.IsVariableConnection && container.EvaluationCondition(c.ConditionName, sim))
                    {
                        container.ProcessVariableConnection(c, sim);
                    }
                }
            }
        }

        /// <summary>
        /// A variable connection matches when the variable's name equals either end's type name or
        /// relative path. This comparison is case-sensitive, unlike the ancestor lookups below.
        /// Top-level ancestor connections are always tried afterwards, even when this model has no
        /// source type.
        /// </summary>
        internal void UpdateRelatedVariableConnectionFromType(ISimulation sim, ISimObject varType)
        {
            string name = varType.Name;
            
            //top level model will not have a LmType
            if (SourceModelType != null)
            {
                foreach (var connection in SourceModelType.ConnectionDictionary)
                {
                    if (!connection.ConnectionError && connection.IsVariableConnection)
                    {
                        if (name != connection.ConnectionFromType?.Name && name != connection.ConnectionToType?.Name
                                                                        && name != connection.ConnectionFrom.RelativePath
                                                                        && name != connection.ConnectionTo.RelativePath)
                        {
                            continue;
                        }

                        // A matching connection is processed only while its condition evaluates
                        // true for the simulation.
                        if (EvaluationCondition(connection.ConditionName, sim)) //SIM-6885
                        {
                            ProcessVariableConnection(connection, sim);
                        }
                    }
                }
            }
            

            UpdateTopLevelVariableConnectionsForMatchingVar(sim, varType); //try the top level vars

        }
        //SIM-1550 top level model connections. 

        /// <param name="onlyUpdateSubmodels">the updating of the top level conn was being called twice... this will prevent double processing</param>
        public void UpdateTopLevelVariableConnectionsForMatchingVar(ISimulation sim, ISimObject varType, bool onlyUpdateSubmodels = true)
        {
            if (!onlyUpdateSubmodels) //doesn't pass for connections coming from the variable manager, only when called from top level code. )
            {
                UpdateTopLevelVariableConnections(sim, varType);
            }

            // Each submodel with a source type is checked for an ancestor connection on this
            // variable. If one is found, that branch stops there. Otherwise the search recurses
            // into that submodel's own submodels.
            foreach (var m in GetAllSubmodels())
            {
                if (m is ModelKernel mk && mk.SourceModelType != null)
                {
                    if (!mk.UpdateTopLevelVariableConnections(sim, varType))
                    {
                        mk.UpdateTopLevelVariableConnectionsForMatchingVar(sim, varType);
                    }

                }
            }
        }

        /// <summary>
        /// Looks for the first error-free variable connection to an ancestor whose from path equals
        /// the variable name, ignoring case. Existing links to same-named variables are removed
        /// before the connection is processed again. It returns true only when such a connection
        /// was found.
        /// </summary>
        private bool UpdateTopLevelVariableConnections(ISimulation sim, ISimObject varType)
        {
            var conn = SourceModelType.ConnectionDictionary.FirstOrDefault(a =>
                a is LmConnectionToAncestor && !a.ConnectionError && a.IsVariableConnection && varType.Name.Equals(a.ConnectionFrom.RelativePath, StringComparison.OrdinalIgnoreCase));

            bool updated = conn != null;

            if (conn != null)
            {
                RemoveExistingVariableConnectionByMatchingVarName(sim, varType);

                ProcessVariableConnection(conn, sim);
            }

            return updated;
        }

        private void RemoveExistingVariableConnectionByMatchingVarName(ISimulation sim, ISimObject varType)
        {
            // Only the first variable found under this name is used. Its parent model and slot
            // index are used to reach the stored variable by reference.
            var variableXHandles = FindVariables(varType.Name, null);


            if (variableXHandles.Count > 0)
            {
                var parent = variableXHandles[0].model;
                ref var variable = ref parent.Variables.A[variableXHandles[0].varIndex];
                // The loop walks a snapshot of ConnectedVariablesRef, because
                // RemoveVariableConnectionInner may edit that list while the loop runs.
                foreach (var r in variable.ConnectedVariablesRef.ToList())
                {
                    // Each connected id is resolved through PrimaryKeyVariableDictionary to its
                    // owning model and slot index. Ids that are not found there are skipped.
                    if (sim.PrimaryKeyVariableDictionary.TryGetValue(r.Item1, out var variableData))
                    {
                        var model = (ModelKernel)variableData.Item1;

                        // Models owned by the parent are skipped, and only links to a variable
                        // with the same name, ignoring case, are removed.
                        if (model.Owner != parent) //sim-2618 checking for owner to fix 
                        {
                            ref var v = ref model.Variables.A[variableData.Item2];

                            if (variable.Name.Equals(v.Name, StringComparison.OrdinalIgnoreCase))
                            {
                                RemoveVariableConnectionInner(sim, ref variable, ref v, parent, model);
                            }
                        }
                    }
                }
            }


        }
		}

	partial class ModelKernel
		{
        /// <summary>
        /// Adds a slot, initializes it with its new index, sets its type and registers it as a
        /// global by ObjectId. SetType writes to slot elementSize, so the caller must pass the
        /// index of the slot just added. That is the count before the add, which is the same value
        /// as i.
        /// </summary>
        private void AddVariableToArray(IVariable varType, ref RArray<Variable> elements, int elementSize, Simulation sim)
        {
            var i = (short)(elements.Count);
            ref var v2 = ref elements.Add();
            Variable.Initialize(ref v2, sim, i, this);
            VariableSvc.SetType(ref elements.A[elementSize], varType, this, sim, true);
            sim.GlobalsContainer.AddGlobalVariable(varType, v2.ObjectId);
        }
		}

	partial class ModelKernel
		{
        public int GetTotalVariableCount()
        {
            return TotalVariableCount;
        }

        public int GetTotalParameterCount()
        {
            return TotalParameterCount;
        }

        public int GetTotalSubmodelCount()
        {
            return TotalSubmodelCount;
        }

        public int GetTotalPortCount()
        {
            return TotalPortCount;
        }

        public int GetTotalConnectionCount()
        {
            return TotalConnectionCount;
        }

        #region IGraphicalContainer

            /// <summary>
            /// These members forward to the container without adding any logic of their own.
            /// </summary>
            public ICanvasGraphicalObject FirstCanvasGraphicalObject() => container.FirstCanvasGraphicalObject();

            public ICanvasGraphicalObject GetGraphicalObject(string name) => container.GetGraphicalObject(name);

        #endregion

        #region IPortInstance

            /// <summary>
            /// Connector lookups return the first match by name, compared case-sensitively, or by
            /// ObjectId. They return null when there is no connector or when Connectors is null.
            /// </summary>
            public IPortConnector FindConnectorByName(string connectorName) => Connectors?.FirstOrDefault(c => c.Name == connectorName);

            public IPortConnector FindConnectorById(long connectorId) => Connectors?.FirstOrDefault(c => c.ObjectId == connectorId);

        #endregion

        public string GetDefaultIcon()
        {
            return container.GetDefaultIcon();
        }

        public bool IsContainer()
        {
            return false;
        }

        /// <summary>
        /// Checks submodels, ports, variables and parameters by name, ignoring case. It stops at
        /// the first match.
        /// </summary>
        public bool HaveSimObject(string name)
        {
            if (Models.Any(m => m.Name.Equals(name, StringComparison.OrdinalIgnoreCase)))
            {
                return true;
            }

            if (Ports != null && Ports.Any(p => p.Name.Equals(name, StringComparison.OrdinalIgnoreCase)))
            {
                return true;
            }

            if (Variables.A != null && Variables.A.Any(v => v.Name.Equals(name, StringComparison.OrdinalIgnoreCase)))
            {
                return true;
            }

            if (Parameters != null && Parameters.Any(param => param.Name.Equals(name, StringComparison.OrdinalIgnoreCase)))
            {
                return true;
            }

            return false;
        }

        public IEnumerable<IConditionInstance> GetConditions()  => Conditions ?? Enumerable.Empty<IConditionInstance>();

        public IEnumerable<IInternalParameterInstance> GetParameters() => ParameterCount > 0 ? Parameters : Enumerable.Empty<IInternalParameterInstance>(); //SIM-5297

        /// <summary>
        /// Wrappers are yielded lazily and hold the model and the variable's Index, not a copy of
        /// the variable. Only the first VariableCount slots are visited.
        /// </summary>
        public IEnumerable<IVariableInstance> GetVariables()
        {
            if (VariableCount > 0)
            {
                for (var index = 0; index < VariableCount; index++)
                {
                    yield return new VariableWrapper(this, Variables.A[index].Index);
                }
            }
        }

        /// <summary>
        /// Throws InvalidOperationException when no variable has the name.
        /// GetFirstOrDefaultVariable returns null in that case instead.
        /// </summary>
        public IVariableInstance GetFirstVariable(string name)
        {
            return GetFirstOrDefaultVariable(name) ?? throw new InvalidOperationException();
        }

        public IVariableInstance GetFirstOrDefaultVariable(string name)
        {
            for (int i = 0, icount = VariableCount; i < icount; i++)
            {
                if (name.Equals(Variables.A[i].Name, StringComparison.OrdinalIgnoreCase))
                {
                    return new VariableWrapper(this, Variables.A[i].Index);
                }
            }

            return null;
        }
            
        
        public IEnumerable<IEquation> GetEquations() => Equations ?? Enumerable.Empty<IEquation>();

        /// <summary>
        /// Each port's element array is flattened into one sequence. Ports whose array is null are
        /// skipped.
        /// </summary>
        public IEnumerable<IModelBase> GetPorts() => PortCount > 0 ? Ports.Where(m => m.Arr.Element != null).SelectMany(m => m.Arr.Element) : Enumerable.Empty<IModelBase>();

        public IEnumerable<IModelBase> GetConnectors() => ConnectorCount > 0 ? Connectors : Enumerable.Empty<IModelBase>();
    }

	partial class ModelKernel
		{
        /// <summary>
        /// Compacts the array in place with a read index i and a write index j. Every slot whose
        /// type's OriginalSubmodelLastName matches, ignoring case, is dropped. For example, with
        /// four variables and a match at 1, slots 2 and 3 move to 1 and 2, and the count becomes 3.
        /// It returns false only for an empty array, and returns true even when nothing matched.
        /// </summary>
        private bool RemoveFromVariableArray(Simulation sim, ModelKernel parent, ref RArray<Variable> variables, int variableCountBeforeDeletingVariable,  IVariable variableType, ref long removedObjectId)
        {
            if (variables.Count == 0)
            {
                return false;
            }

            int j = 0;
            Dictionary<string, HashSet<long>> eqReferenceData = null;
            for (int i = 0; i < variableCountBeforeDeletingVariable; i++)
            {
                ref var v = ref variables.A[i];
                if (v.LmVariableType.OriginalSubmodelLastName.Equals(variableType.OriginalSubmodelLastName, StringComparison.OrdinalIgnoreCase))
                {
                    // Values are saved in the parent's ReplaceableVariableValue only when the
                    // parent's source type lists more than one entry under this name and the
                    // variable is not tracking its default. The key is the name plus a component
                    // name. For scalars the component name is empty; for vectors there is one
                    // entry per element.
                    if (((LmModelBase)parent.SourceModelType).VariableDictionary[(variableType).Name].Count > 1  && !v.IsTrackingDefault) 
                    {
                        parent.ReplaceableVariableValue ??= new();

                        if (v.IsScalar)
                        {
                            parent.ReplaceableVariableValue[(variableType.Name, "")] = v.GetValue(0);
                        }
                        else //vector
                        {
                            for (int index = 0; index < v.ArraySize; index++)
                            {
                                var name = v.GetElementComponentName(index, false);
                                parent.ReplaceableVariableValue[(variableType.Name, name)] = v.GetValue(index);
                            }
                        }
                    }

                    // The dropped variable's connections, handlers, history point, global entry
                    // and totalizer are cleared before its primary key is removed from
                    // PrimaryKeyVariableDictionary.
                    UpdateConnectionsOnRemovalOfVariable(sim, ref v, parent);

                    foreach (var eh in VariableSvc.Handlers)
                    {
                        eh.OnArrayElementRemoved(sim, parent, ref v);
                    }

                    sim.DataHistory.RemovePoint(v.ObjectId);

                    sim.GlobalsContainer.RemoveGlobalVariable(v.ObjectId);
                    
                    SystemVariableRecorder.RemoveTotalizedVariable(sim, parent.container, v.LmVariableType);

                    sim.PrimaryKeyVariableDictionary.Remove(v.ObjectId);

                    // If several slots match, removedObjectId and eqReferenceData end up holding
                    // the values from the last one.
                    removedObjectId = v.ObjectId;

                    eqReferenceData = v.ReferencedByEquation;
                }
                else
                {

                    // A variable that stays only needs updating once a removal has opened a gap,
                    // which is when i is greater than j. Equations that refer to it are told its
                    // move from i to j before the slot is copied.
                    if (i > j)
                    {
                        if (!variables.A[i].ReferencedByEquation.IsNullOrEmpty())
                        {
                            foreach (var kkk in variables.A[i].ReferencedByEquation)
                                foreach (var key in kkk.Value)
                                {
                                    if (sim.PrimaryKeyEquationDictionary.TryGetValue(key, out var eref))
                                    {
                                        ((Equation)(eref)).UpdateVerticalAndHorizontalInfo(v.Name, i, j);
                                    }
                                }
                        }

                        
                        variables.A[j] = variables.A[i];
                        // After the move, the variable's Index and its
                        // PrimaryKeyVariableDictionary entry both point to the new slot j. Lookups
                        // by ObjectId depend on this.
                        variables.A[j].Index = j; //rebuild the index since we are compacting the array
                        sim.PrimaryKeyVariableDictionary[variables.A[j].ObjectId] = (parent, j);
                    }

                    j++;
                }
            }

            // Shrinking Count drops the stale slots at the tail. These slots are still in the
            // backing array but lie beyond the new Count.
            variables.Count = j;


            // Equations that referred to the removed variable get that variable added as missing,
            // under the reference key name.
            if (!eqReferenceData.IsNullOrEmpty())
            {
                foreach (var kkkk in eqReferenceData)
                    foreach (var key in kkkk.Value)
                    {
                        if (sim.PrimaryKeyEquationDictionary.TryGetValue(key, out var eref))
                        {
                            ((Equation)(eref)).AddMissingVariable(kkkk.Key);
                        }
                    }
            }

            return true;
        }
		}

	partial class ModelKernel
		{
        /// <summary>
        /// Walks submodels looking for the first error-free parameter connection to an ancestor
        /// whose from path equals the parameter name, ignoring case. A submodel without such a
        /// connection is searched recursively. For a submodel that has one, the connection is
        /// processed through ProcessParameterConnection.
        /// </summary>
        internal int UpdateTopLevelParameterConnectionsForMatchingParam(Simulation sim, ISimObject paramType)
        {
            int changes = 0;
            foreach (var m in GetAllSubmodels())
            {
                if (m is ModelKernel mk && mk.SourceModelType != null)
                {

                    var conn = mk.SourceModelType.ConnectionDictionary.FirstOrDefault(a =>
                        a is LmConnectionToAncestor && !a.ConnectionError && a.IsParameterConnection && paramType.Name.Equals(a.ConnectionFrom.RelativePath, StringComparison.OrdinalIgnoreCase));


                    if (conn == null)
                    {
                        mk.UpdateTopLevelParameterConnectionsForMatchingParam(sim, paramType);
                    }
                    else
                    {
                        // changes is assigned the value returned by ProcessParameterConnection for
                        // this connection.
                        changes = mk.ProcessParameterConnection(conn, sim);
                    }
                }
            }

            return changes;
        }
		}

	partial class ModelKernel
		{
        /// <summary>
        /// The sources used are chosen by container kind. A submodel adds the target model
        /// connections from its model reference, a port has none, and the top-level model relies on
        /// the type-based update.
        /// </summary>
        public void UpdateVariableConnections(ISimulation sim, ISimObject variableType)
        {
            //update variable connection for this model. 

            if (container is Submodel sub)
            {
                UpdateVariableConnectionsFromContainerModel(sim, variableType, sub.ConnectionSources, ModelReferenceHelper.GetModelReference(sub).TargetModelConnections);
            }
            else if (container is Port p)
            {
                UpdateVariableConnectionsFromContainerModel(sim, variableType, p.ConnectionSources,  null);
            }
            else //top level model
            {
                UpdateRelatedVariableConnections(sim, (container as Port)?.ConnectionSources); //SIM-1550 top level model connections. 
                UpdateRelatedVariableConnectionFromType(sim, variableType); 
            }

            
        }

        /// <summary>
        /// Runs, in order, the container's own connection sources, then the sources of each
        /// referenced target submodel, then the type-name-matched connections on this model.
        /// </summary>
        private void UpdateVariableConnectionsFromContainerModel(ISimulation sim, ISimObject variableType, HashSet<(ModelKernel container, IConnection c)> connectionSources, HashSet<long> targetModelconnections)
        {
            UpdateRelatedVariableConnections(sim, connectionSources);

            if (targetModelconnections?.Count > 0)
            {
                foreach (var connection in targetModelconnections)
                {
                    // Zero handles and handles that are not found in PrimaryKeyDictionary are
                    // skipped. A found object is cast to Submodel.
                    if (connection != 0L && sim.PrimaryKeyDictionary.TryGetValueFromHandle(connection, out var o))
                    {
                        UpdateRelatedVariableConnections(sim, ((Submodel)(o)).ConnectionSources);
                    }
                }

            }

            UpdateRelatedVariableConnectionFromType(sim, variableType); //everyone responds to this change.
        }
		}

}
