/*
 * A directed graph of relative keys that links parameters and models across contained models so
 * that one value can flow to every connected target. Setting a value walks the graph depth-first
 * from a start key and writes the value into each reached parameter. Along the way it collects the
 * models whose values changed, so ModelCompileMethods.UpdateModels can recompile them. When a
 * vertex has several incoming sources that hold different values, it records an error on the
 * owning model and stops further updates. The overrides map keys through GetLeafRelativeKey before
 * calling the base graph. dfsCache is the only shared state and lasts for a single
 * UpdateGraphAndIsSetByUser call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ixvoto.Math.Graph;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Collections;
using SimCentral.Server.SimulationBuilding.Engineering.Connections;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
    /// <summary>
    /// Represents the relationship graph between two keys created by contained models in a flowsheet.
    /// </summary>
    [Obsolete("RelativeKeyGraph design is deprecated in perf, there is no replacement")]
    public class RelativeKeyGraph : Graph<RelativeKey>
    {
        /// <summary>
        /// If any of the parameter in connecting parameter collection is readonly, we need to traverse deeper in the simobject
        /// until we find non-readonly one.
        /// </summary>
        /// <param name="relativeKey"></param>
        /// <returns></returns>
        public static RelativeKey GetLeafRelativeKey(RelativeKey relativeKey)
        {
            // Returns the key as given, so every override in this class that passes keys through
            // it acts on the caller's key itself.
            return relativeKey;
        }
        /// <inheritdoc />
        public override void AddDirectedEdgeByValue(RelativeKey fromValue, RelativeKey toValue)
        {
            // The edge is added only when both keys refer to a sim object; otherwise the call does
            // nothing.
            if (fromValue.SimObject != null && toValue.SimObject != null)
            {
                var fromKey = GetLeafRelativeKey(fromValue);
                var toKey = GetLeafRelativeKey(toValue);
                base.AddDirectedEdgeByValue(fromKey, toKey);
            }
        }

        /// <inheritdoc />
        public override bool ContainsValue(RelativeKey value)
        {
            var key = GetLeafRelativeKey(value);
            return base.ContainsValue(key);
        }
        /// <inheritdoc />
        public override void RemoveDirectedEdgeByValue(RelativeKey valueA, RelativeKey valueB)
        {
            if (valueA != null && valueB != null)
            {
                // Maps each key to the value stored in its vertex; a key not in the graph becomes
                // null before the base call.
                var existA = FindExistingLeafKey(valueA);
                var existC = FindExistingLeafKey(valueB);
                base.RemoveDirectedEdgeByValue(existA, existC);
            }
        }

        /// <summary>
        /// Clears the model's connected-parameter error once every filtered incoming parameter of
        /// the key's vertex is the same object as the first. With zero or one such parameter the
        /// loop does not run and the error is cleared. Example: sources P and P clear the error,
        /// while P and Q return early and keep it.
        /// </summary>
        public void ReevaluateToClearErrorOnModel(RelativeKey toKey)
        {
            if (toKey != null)
            {
                IVertex<RelativeKey> toVertex = Find(toKey);
                var portParameters = ParametersExcludingNotConnectedFluidParametersOnPorts(toVertex.InAdjacencyList);
                for (var i = 1; i < portParameters.Count; i++)
                {
                    if (portParameters[0] != portParameters[i])
                    {
                        return;
                    }
                }

                // The model is the owner of the vertex's sim object; an owner that is not a model
                // has no error to clear.
                var model = toVertex.Value.SimObject.Owner as ModelBase;
                if (model != null)
                {
                    model.ErrorDueToConnectedParameters = string.Empty;
                }
            }
        }

        /// <summary>
        /// Returns false both when the key is not in the graph and when its vertex has no incoming
        /// edges.
        /// </summary>
        public bool DoesKeyHasIndegree(RelativeKey input) {
            var toInputVertex = this.Find(input);
            return toInputVertex != null && toInputVertex.Indegree > 0;
        }

        /// <summary>
        /// Returns the stored vertex value rather than the caller's key, or null when no vertex
        /// matches.
        /// </summary>
        RelativeKey FindExistingLeafKey(RelativeKey input)
        {
            var existVertex = Find(input);
            return existVertex == null ? null : existVertex.Value;
        }

        /// <inheritdoc />
        public override void RemoveVertexByValue(RelativeKey value)
        {
            var key = GetLeafRelativeKey(value);
            base.RemoveVertexByValue(key);
        }

        /// <inheritdoc />
        public override void RemoveVertexWithoutRemovingEdges(RelativeKey value)
        {
            var key = GetLeafRelativeKey(value);
            base.RemoveVertexWithoutRemovingEdges(key);
        }
        /// <summary>
        /// Sets the simobject property value  and propagates the said  property value to other reached simObjects
        /// </summary>
        /// <param name="start">The property whose reference is changed</param>
        /// <param name="value">The value which needs to be set to the start property</param>
        /// <param name="isDefaultValue">A flag for determining the value to be set is default or not</param>
        /// <param name="modelBase">Indicates which is the model calling recompile in case of detach connection to use it as exclude parameter in recompile</param>
        public virtual void SetValuePropagate(RelativeKey start, object value, bool isDefaultValue, ModelBase modelBase)
        {
            var changedModels = new SimObjectCollection();
            // Propagation fills changedModels. Recompiling is skipped while a copy or paste is in
            // progress, but the parameter values are still written.
            UpdateParameterGraph(start, value, isDefaultValue, changedModels);
            if (changedModels.Count > 0 && !((ISimulation)start.SimObject.TopObject).GetInProgressContext().IsCopyOrPasteInProgress)
            {
                ModelCompileMethods.UpdateModels(changedModels, modelBase);
            }
        }

        /// <summary>
        /// Sets the value of the start key, propagates it through the graph and updates the models
        /// whose parameter values have changed.
        /// </summary>
        public virtual void SetValueAndUpdate(RelativeKey start, object value, ModelBase modelBase)
        {
            var changedModels = new SimObjectCollection();
            // Unlike SetValuePropagate, there is no copy or paste check here.
            UpdateGraphAndIsSetByUser(start, value, changedModels);
            if (changedModels.Count > 0) {
                ModelCompileMethods.UpdateModels(changedModels, modelBase);
            }
        }

        public void SetByUserPropagate(RelativeKey start, bool value)
        {
            UpdateParameterGraphForSetByUser(start, value);
        }

        /// <summary>
        /// Helper method to update a graph of parameters.
        /// </summary>
        /// <param name="start"></param>
        /// <param name="value"></param>
        /// <param name="isDefaultValue"></param>
        /// <param name="changedModels">A set of models of which parameters value has changed.</param>
        public void UpdateParameterGraph(RelativeKey start, object value, bool isDefaultValue, SimObjectCollection changedModels)
        {
            IEnumerable<IVertex<RelativeKey>> traversedVertex = DepthFirstTraversal(start);

            // Once set, later vertices are not updated and only get the conflict check. A user
            // fluid-type change that carries this same value lifts that restriction.
            bool stopPropagate = false;
            Action<IVertex<RelativeKey>> updateParameterForVertex = (IVertex<RelativeKey> vertex) =>
            {
                var simObject = vertex.Value;
                // Only Parameter targets whose data type matches the start parameter are updated;
                // when the start is not a Parameter, nothing is.
                if (start.SimObject is Parameter currentParameter && simObject.SimObject is Parameter parameter)
                {
                    if (currentParameter.ParameterDataType == parameter.ParameterDataType)
                    {
                        // A conflict between this vertex's sources halts propagation, unless a
                        // user fluid-type change with this value is in progress.
                        if (CheckIncompatibleSourcesErrorOnModel(value, vertex) &&
                            !IsFluidTypeValueSetByUserForPropagation(currentParameter, value))
                        {
                            stopPropagate = true;
                            return;
                        }
                        var oldValue = parameter.InstanceValue;
                        UpdateParameter(parameter, value, isDefaultValue);
                        var newValue = parameter.InstanceValue;

                        // An unchanged value also halts propagation, so vertices later in the
                        // traversal keep their values. Example: setting 5 where the parameter
                        // already holds 5 ends the updates there.
                        if (!oldValue.Equals(newValue))
                        {
                            // The parent model is recorded for recompiling, together with any port
                            // connector that UpdateConnector finds.
                            changedModels.Add(simObject.Parent as ModelBase); // keep track models that have updated parameter values
                            UpdateConnector(start, parameter, changedModels);
                        }
                        else
                        {
                            stopPropagate = true;
                        }
                    }
                }
            };

            foreach (IVertex<RelativeKey> vertex in traversedVertex)
            {
                if (stopPropagate && !IsFluidTypeValueSetByUserForPropagation(start.SimObject, value))
                {
                    if (vertex.Value.SimObject is Parameter)
                    {
                        CheckIncompatibleSourcesErrorOnModel(value, vertex);
                    }
                }
                else
                {
                    updateParameterForVertex(vertex);
                }
            }
        }

        /// <summary>
        /// Writes paramValue to every reachable parameter whose data type matches the start
        /// parameter. It does no conflict check, tracks no changes and triggers no recompile.
        /// </summary>
        public void UpdateParametersInGraph(RelativeKey start, object paramValue)
        {
            IEnumerable<IVertex<RelativeKey>> traversedVertex = DepthFirstTraversal(start);

            foreach (IVertex<RelativeKey> vertex in traversedVertex)
            {
                var simObject = vertex.Value;
                if (start.SimObject is Parameter currentParameter && simObject.SimObject is Parameter parameter)
                {
                    if (currentParameter.ParameterDataType == parameter.ParameterDataType)
                    {
                        parameter.SetInstanceValue(paramValue);
                    }
                }
            }
        }

        /// <summary>
        /// Walks the models reachable from the connection's target model and creates references to
        /// the source model under each reached model's owner. Both connection ends must be models,
        /// since the casts throw otherwise.
        /// </summary>
        public void UpdateModelConnectionsGraph(Connection connection)
        {
            ModelBase connectionToModel = (ModelBase)connection.ConnectionTo.SimObject;
            ModelBase connectionFromModel = (ModelBase)connection.ConnectionFrom.SimObject;

            // The traversal starts from the key formed by the target model's owner and name.
            var fromKey = new RelativeKey(connectionToModel.Owner, connectionToModel.Name);
            var traversedVertex = DepthFirstTraversal(fromKey);

            foreach (IVertex<RelativeKey> vertex in traversedVertex)
            {
                var connectionToModelSimObjectKey = vertex.Value;
                if (connectionToModelSimObjectKey.SimObject is ModelBase childModel)
                {
                    // A model on the same kernel as the source model is skipped unless it is
                    // marked for deletion. Either way, the source side's previous object is
                    // cleared.
                    if (childModel.Kernel == connectionFromModel.Kernel)
                    {
                        // null if it contains connection to deleted object
                        if (connection.ConnectionFrom.PreviousSimObject != null) //cannot have previoussimobject if already created
                            connection.ConnectionFrom.PreviousSimObject = null;
                        if (!childModel.MarkToBeDeleted)
                        {
                            continue;
                        }
                    }
                    // When a reference is created, the previous objects on the vertex key and on
                    // the target side are cleared.
                    if (ModelFactory.CreateModelReference((ModelBase)childModel.Owner, connectionFromModel, childModel) != null)
                    {
                        connectionToModelSimObjectKey.PreviousSimObject = null;
                        // null if it contains connection to deleted object
                        if (connection.ConnectionTo.PreviousSimObject != null) //cannot have previoussimobject if already created
                            connection.ConnectionTo.PreviousSimObject = null;
                    }
                }
            }
        }

        /// <summary>
        /// Sets or clears <see cref="ModelBase.ErrorDueToConnectedParameters"/> when the connected sources of the vertex
        /// try to set different values. <see cref="ReevaluateToClearErrorOnModel"/> also clears this error.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="vertex"></param>
        /// <param name="startVertex"></param>
        private bool CheckIncompatibleSourcesErrorOnModel(object value, IVertex<RelativeKey> vertex, RelativeKey startVertex = null)
        {
            // A conflict needs more than one incoming edge; a vertex with a single source never
            // reports one.
            if (vertex.InAdjacencyList.Count > 1)
            {
                var list = ParametersExcludingNotConnectedFluidParametersOnPorts(vertex.InAdjacencyList);

                // Each source is compared with a non-empty value, and the first mismatch returns
                // true. Sources checked before that have their owner's error cleared. Example:
                // value Water against sources Water and Steam clears the first owner's error, then
                // sets the error on the second owner.
                if (!string.IsNullOrEmpty(value.ToString()))
                {
                    foreach (var parameter in list)
                    {
                        object instValue = parameter.InstanceValue;
                        if (SetIncompatibleSourcesErrorOnModel(value, parameter, instValue, vertex.Value.SimObject, startVertex))
                        {
                            return true;
                        }

                    }
                }
                else if (list.Count > 0)
                {
                    // For an empty value, any remaining incoming parameter counts as a conflict.
                    return true;
                }
            }

            return false;
        }

        private static bool IsFluidTypeValueSetByUserForPropagation(ISimObject simObject, object value)
        {
            // True only while the simulation's in-progress context holds a user fluid-type change
            // equal to this value; that lets the change pass through conflicts.
            var simulation = (ISimulation)simObject?.TopObject;
            return simulation != null
                   && simulation.GetInProgressContext().ChangeFluidTypeValueByUserIsInProgress != null &&
                   (simulation.GetInProgressContext().ChangeFluidTypeValueByUserIsInProgress).Equals(value);
        }

        private static List<Parameter> ParametersExcludingNotConnectedFluidParametersOnPorts(
            AdjacencyCollection<RelativeKey> inAdjacencyList)
        {
            var parameters = new List<Parameter>();
            foreach (IVertex<RelativeKey> listVertex in inAdjacencyList)
            {
                if (listVertex.Value.SimObject is Parameter externalParameter)
                {
                    // Fluid parameters on ports with no connections are left out, so an
                    // unconnected port does not count as a source. Neighbours that are not
                    // parameters are skipped too.
                    if (externalParameter.ParameterDataType == ParameterDataType.Fluid)
                    {
                        if (externalParameter.Owner is PortInstance port && port.ConnectionCount <= 0)
                            continue;
                    }
                    parameters.Add(externalParameter);
                }
            }

            return parameters;
        }

        private bool SetIncompatibleSourcesErrorOnModel(object value, Parameter fromParameter, object instValue,
            ISimObject toParameter, RelativeKey startVertex)
        {
            // Only parameters owned by a model can carry the error; any other source is never a
            // conflict.
            if (!(fromParameter.Owner is ModelBase owner))
            {
                return false;
            }
            string firstVertexValue = Convert.ToString(value, CultureInfo.InvariantCulture);
            string errorValue = Convert.ToString(instValue, CultureInfo.InvariantCulture);
            // Both strings must be non-empty and differ ignoring case. Water against water matches
            // and Water against Steam conflicts, while an empty side clears the error.
            if (!string.Equals(firstVertexValue, errorValue, StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(firstVertexValue)
                                                             && !string.IsNullOrEmpty(errorValue))
            {
                if (startVertex != null)
                {

                    // The object ids reachable from the start are gathered once per
                    // UpdateGraphAndIsSetByUser call and reused for every later check.
                    if (dfsCache.Count == 0)
                    {
                        dfsCache.AddRange(
                            DepthFirstTraversal(startVertex).Select(a => a.Value.SimObject.ObjectId));
                    }

                    // A source reachable from the start is receiving this same value, so its old
                    // value is not treated as a conflict, and its owner's error is left as it was.
                    if (dfsCache.Any(a => a == fromParameter.ObjectId))
                    {
                        return false;
                    }

                }
                // Fluid sources get a stream-specific message; every other data type names the
                // target parameter.
                owner.ErrorDueToConnectedParameters =
                    fromParameter.ParameterDataType == ParameterDataType.Fluid
                        ? "Streams with different fluid types should not be connected to the same port."
                        : "Connected Parameters are trying to set different values on " + toParameter.OriginalFullName;
                return true;
            }
            else
            {
                // Matching or empty values clear any earlier error on the owning model.
                owner.ErrorDueToConnectedParameters = string.Empty;
                return false;
            }
        }

        /// <summary>
        /// This variant accepts any IParameterInstance without a data-type check, and an unchanged
        /// value does not halt propagation. It passes start to the conflict check, so sources
        /// reached from the start are ignored.
        /// </summary>
        public void UpdateGraphAndIsSetByUser(RelativeKey start, object value, SimObjectCollection changedModels)
        {
            IEnumerable<IVertex<RelativeKey>> traversedVertex = DepthFirstTraversal(start);
            bool stopPropagate = false;
            Action<IVertex<RelativeKey>, object, SimObjectCollection> updateForVertex = (IVertex<RelativeKey> vertex, object v, SimObjectCollection changes) =>
            {
                var simObject = vertex.Value;
                if (simObject.SimObject is IParameterInstance parameter)
                {
                    if (CheckIncompatibleSourcesErrorOnModel(v, vertex, start)
                        && !IsFluidTypeValueSetByUserForPropagation(parameter, value))
                    {
                        stopPropagate = true;
                        return;
                    }
                    var oldValue = parameter.InstanceValue;
                    UpdateInstanceValueAndIsSetByUser(parameter, v);
                    var newValue = parameter.InstanceValue;

                    // Restoring a default counts as a change even when the resulting value equals
                    // the old one, so the model is still recompiled.
                    if (!oldValue.Equals(newValue) || Parameter.IsRestoringDefaultValue(value))
                    {
                        changes.Add(simObject.Parent as ModelBase); // keep track models that have updated parameter values
                        UpdateConnector(start, parameter, changes);
                    }
                }
            };

            foreach (IVertex<RelativeKey> vertex in traversedVertex)
            {
                if (stopPropagate && !IsFluidTypeValueSetByUserForPropagation(start.SimObject, value))
                {
                    if (vertex.Value.SimObject is Parameter)
                    {
                        CheckIncompatibleSourcesErrorOnModel(value, vertex, start);
                    }
                }
                else
                {
                    updateForVertex(vertex, value, changedModels);
                }
            }

            // The cache is cleared so the next call builds it from its own start key.
            dfsCache.Clear();
        }

        /// <summary>
        /// When the changed parameter sits on a port and the start's parent is not a port, the
        /// connector that the owning flowsheet holds under the port's connector name is added with
        /// the argument -1.
        /// </summary>
        static void UpdateConnector(RelativeKey start, IParameterInstance parameter, SimObjectCollection changes) {
            if (parameter.Owner is PortInstance port && !(start.Parent is PortInstance)
                    && port.FindOwnerFlowsheet().ModelConnectorDictionary.TryGetSimObject(port.ConnectorName, out var connector)) {
                changes.Add(connector, -1);
            }
        }

        /// <summary>
        /// The whole traversal ends at the first conflict, with no further checks. The bool value
        /// is compared in its string form, True or False, against the sources' values.
        /// </summary>
        void UpdateParameterGraphForSetByUser(RelativeKey start, bool value)
        {
            IEnumerable<IVertex<RelativeKey>> traversedVertex = DepthFirstTraversal(start);

            bool error = false;
            Action<IVertex<RelativeKey>, bool> updateForVertex = (IVertex<RelativeKey> vertex, bool v) =>
            {
                var simObject = vertex.Value;
                if (simObject.SimObject is Parameter parameter)
                {
                    if (CheckIncompatibleSourcesErrorOnModel(v, vertex))
                    {
                        error = true;
                        return;
                    }
                    UpdateParameterSetByUser(parameter, v);
                }
            };
            foreach (IVertex<RelativeKey> vertex in traversedVertex)
            {
                if (error) return;
                updateForVertex(vertex, value);
            }
        }

        /// <summary>
        /// Update the specified parameter with the specified value.
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="value"> the value the parameter will be set to</param>
        /// <param name="isDefaultValue"> boolean indicating if its a defaultvalue</param>
        static bool UpdateParameter(Parameter parameter, object value, bool isDefaultValue)
        {
            // A default update writes DefaultValue; any other update writes InstanceValueSimple.
            // The static Equals treats two nulls as equal, so a null value on a null field changes
            // nothing.
            if (isDefaultValue)
            {
                if (!Equals(parameter.DefaultValue, value))
                {
                    parameter.DefaultValue = value;
                    return true;
                }
            }
            else
            {
                if (!Equals(parameter.InstanceValue, value))
                {
                    parameter.InstanceValueSimple = value;
                    return true;
                }
            }
            return false;
        }

        static void UpdateInstanceValueAndIsSetByUser(IParameterInstance parameter, object value)
        {
            // Revision grows by one for each real change; an equal value leaves both the value and
            // Revision untouched.
            if (!parameter.IsValueEqual(value))
            {
                if (Parameter.IsRestoringDefaultValue(value))
                {
                    parameter.RestoreDefaultValue();
                }
                else
                {
                    parameter.InstanceValueSimple = value;
                }
                parameter.Revision++;
            }
        }

        static void UpdateParameterSetByUser(Parameter parameter, bool value)
        {
            parameter.IsSetByUser = value;
        }

        public override void SetValuePropagate(IVertex<RelativeKey> start, RelativeKey value)
        {
            var startLeaf = GetLeafRelativeKey(start.Value);
            var valueLeaf = GetLeafRelativeKey(value);
            // The base call receives a new vertex that wraps the start key, not the caller's
            // vertex.
            base.SetValuePropagate(new Vertex<RelativeKey>(startLeaf), valueLeaf);
        }

        /// <summary>
        /// Object ids of the vertices reachable from the start of the current
        /// UpdateGraphAndIsSetByUser call; it is empty outside that call.
        /// </summary>
        readonly List<long> dfsCache = new List<long>();
    }
}
