/*
 * Connects and disconnects variables and parameters between models, and tears a model down before
 * it is deleted. A variable connection does three things. It records a two-way reference on both
 * variables (ConnectedVariablesRef, with a flag marking the target side). It lets VariableSvc
 * merge them into one VariableState object. It puts their object ids into a shared
 * ConnectedVariableGroup set. Disconnection removes the references and then walks what remains of
 * the reference graph to decide whether the two variables still share one state or must be split
 * into two groups. Parameter connections instead keep connection and source-connection reference
 * lists on AbstractParameter, and registered ConnectionHandlers are told about every variable
 * whose group changed.
 */
using System.Collections.Generic;
using System.Linq;
using SimCentral.Server.LibraryManagement.Engineering.Connections;
using SimCentral.Server.LibraryManagement.Engineering.Parameters;
using SimCentral.Server.LibraryManagement.Engineering.Parser;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Shared;
using Ixvoto.Utilities.DependencyContainer;
using IGraphicalContainer = SimCentral.Server.SimulationBuilding.Interfaces.IGraphicalContainer;

namespace NewCode
{
    public partial class ModelKernel : IIntModelBase, IModelBase, IModelInstance, ISimObject, IDataExtension, IGraphicalContainer, IPortInstance, IErrorReport, IErrorState
    {
        /// <summary>
        /// Connects the variable passed by reference to the variable at toVariableHandle; the
        /// caller supplies the from-side array size. The count goes up only when a merge really
        /// happens, not when the two already share a state or when the sizes reject the pair.
        /// </summary>
        internal void InternalProcessVariableConnection(ISimulation sim, ref Variable fromVariable, VariableXHandle fromVariableHandle, VariableXHandle toVariableHandle,
            int fromArraySize, ref int count, bool swappedFromAndTo)
        {
            // Read before any reference or merge step, so MergeState and
            // PopulateConnectedVariableGroups get the from group as it stood before this
            // connection.
            HashSet<long> fromVariableGroup = fromVariable.ConnectedVariableGroup;
            // A ref local, so every later write to toVariable lands directly in the target model's
            // Variables array.
            ref Variable toVariable = ref toVariableHandle.model.Variables[(int)toVariableHandle.varIndex];
            // The two already share one state object, so only the references are added; the count
            // is not raised and no handler is told.
            if (fromVariable.State != null && fromVariable.State == toVariable.State)
            {
                PopulateConnectedVariableReferences(ref fromVariable, ref toVariable);
                return;
            }

            // Only the target size is computed here; the source size comes from the caller.
            var toArraySize = toVariable.LatestUpdatedSize(sim, toVariableHandle.model);

            // Rejects pairs whose sizes differ unless one side has size 0 and an IndexInfo.E2 that
            // is non-null and differs from GetFluidTypeInfoBasedOnDim. The array read is State.Arr
            // when a state exists, otherwise the variable's own Arr. Example: sizes 3 and 3 go on;
            // 3 and 5 stop; 0 and 5 go on only if the size-0 side passes that E2 test.
            if ((fromArraySize != toArraySize) &&
                (
                  !(fromArraySize == 0 && (fromVariable.State == null ? fromVariable.Arr : fromVariable.State.Arr).IndexInfo.E2 != null &&
                    (fromVariable.State == null ? fromVariable.Arr : fromVariable.State.Arr).IndexInfo.E2 !=
                    VariableSvc.GetFluidTypeInfoBasedOnDim(fromVariable, fromVariableHandle.model)) &&
                  !(toArraySize == 0 && (toVariable.State == null ? toVariable.Arr : toVariable.State.Arr).IndexInfo.E2 != null &&
                    (toVariable.State == null ? toVariable.Arr : toVariable.State.Arr).IndexInfo.E2 !=
                    VariableSvc.GetFluidTypeInfoBasedOnDim(toVariable, toVariableHandle.model)))
              )
            {
                // Nothing has been changed yet, so a rejected pair leaves both variables as they
                // were.
                return;
            }

            PopulateConnectedVariableReferences(ref fromVariable, ref toVariable);
            var toVariableGroup = toVariable.ConnectedVariableGroup;
            // sim must really be a Simulation here, or the cast throws. The swap flag is passed
            // through so the merge knows which side is the source.
            VariableSvc.MergeState((Simulation)sim, fromVariableGroup, toVariableGroup, ref fromVariable, ref toVariable, swappedFromAndTo);


            // Groups are updated after the merge, using the from group captured before the
            // references were added and the to group read just above.
            PopulateConnectedVariableGroups(fromVariableHandle, toVariableHandle, fromVariableGroup, toVariableGroup);
            count++;
            // Notify all the handlers
            foreach (var handler in ConnectionHandlers)
            {
                // Handlers receive only the from variable and its model, not the target.
                handler.ConnectedInGroup(sim, fromVariableHandle.model, ref fromVariable);
            }
        }

        /// <summary>
        /// Detaches this model from the simulation before deletion. Children are handled first
        /// (submodels, ports), then variable connections, then registrations, error flags,
        /// parameters, equations, externals and connectors. The model itself is unregistered last.
        /// </summary>
        internal void PreDelete(Simulation sim)
        {
            // The loop bound is read once from SubmodelCount, but a child's PreDelete may shrink
            // Models, hence the check inside.
            for (var i = 0; i < SubmodelCount; i++)
            {
                // Note that the model count might have been reduced so check for the count.
                if (i >= Models.Count)
                {
                    break;
                }
                // Recurses, so a whole subtree of models is detached depth-first before this
                // model's own members.
                Models[i].PreDelete(sim);
            }
            for (var i = 0; i < PortCount; i++)
            {
                // Note that the port count might have been reduced so check for the count.
                if (i >= Ports.Count)
                {
                    break;
                }
                Port port = Ports[i];
                // The port is unregistered before its children are cleared.
                sim.PrimaryKeyDictionary.RemoveItem(port);
                port.ClearAllChildren(sim);
            }
            // All connections are removed in a first pass, before any variable is unregistered in
            // the second pass. Disconnection looks up partners in PrimaryKeyVariableDictionary, so
            // unregistering first would make links between this model's own variables be skipped.
            for (var i = 0; i < Variables.Count; i++)
            {
                ref Variable variable = ref Variables[i];
                UpdateConnectionsOnRemovalOfVariable(sim, ref variable, this);
            }
            for (var i = 0; i < Variables.Count; i++)
            {
                ref Variable variable = ref Variables[i];
                sim.GlobalsContainer.RemoveGlobalVariable(variable.ObjectId);
                SystemVariableRecorder.RemoveTotalizedVariable(sim, this, variable.LmVariableType);
                sim.PrimaryKeyVariableDictionary.Remove(variable.ObjectId);
            }
            // The owner is told a child error went away only when this model currently reports it.
            if (HasInputOutOfRangeError)
            {
                ((IErrorReport)Owner).ChildInputOutOfRangeErrorChanged(false);
            }
            if (HasInputError)
            {
                ((IErrorReport)Owner).ChildInputErrorChanged(false);
            }
            // Each parameter is detached first and then dropped from the primary-key dictionary
            // and the globals container.
            foreach (var parameter in Parameters)
            {
                parameter.PreDelete();
                var parameterId = parameter.ObjectId;
                sim.PrimaryKeyParameterDictionary.Remove(parameterId);
                sim.GlobalsContainer.RemoveGlobalParameter(parameter);
            }
            foreach (var equation in Equations)
            {
                equation.PreDelete();
                sim.PrimaryKeyEquationDictionary.Remove(equation.ObjectId);
            }
            foreach (var external in ExternalInstances)
            {
                external.PreDelete();
                sim.PrimaryKeyExternalDictionary.Remove(external.ObjectId);
            }
            // Unlike the submodel and port loops, this one has no guard against Connectors
            // shrinking while DeleteConnector runs.
            for (var i = 0; i < ConnectorCount; i++)
            {
                DeleteConnector(sim, Connectors[i]);
            }

            ClearSpecAndSolveErrors();
            // Done last so the earlier steps can still find this model through the simulation's
            // dictionaries.
            sim.PrimaryKeyDictionary.RemoveItem(this);
        }

        /// <summary>
        /// clears the specification and solver errors from the modelInstance.
        /// </summary>
        internal void ClearSpecAndSolveErrors()
        {
            // As in PreDelete, a cleared state is only reported to the owner when the flag is
            // currently set.
            if (HasSolverError)
            {
                ((IErrorReport)Owner).ChildSolverErrorChanged(false);
            }

            if (HasSpecificationError)
            {
                ((IErrorReport)Owner).ChildSpecificationErrorChanged(false);
            }
        }

        /// <summary>
        /// Parameter and the variables based connection.
        /// </summary>
        /// <remarks>
        /// If variable count are not the same, no variable connection is made (may be because of array expansion)
        /// model parameters variable connection is anyway done later.
        /// </remarks>
        public void PerformAllParametersAndVariablesConnection(Simulation sim, VariableXHandle fromVariableHandle, VariableXHandle toVariableHandle, ref int count)
        {
            // We only connect parameters if parameter count are same (otherwise parameter declaration are being updated)

            if (fromVariableHandle.model.ParameterCount == toVariableHandle.model.ParameterCount)
            {
                // Parameters are paired purely by index: parameter i of the source model connects
                // to parameter i of the target.
                for (var i = 0; i < fromVariableHandle.model.ParameterCount; i++)
                {
                    var fromParam = (AbstractParameter)fromVariableHandle.model.Parameters[i];
                    var toParam = (AbstractParameter)toVariableHandle.model.Parameters[i];

                    // Only when the source accepts the new reference are the target's source
                    // reference, data copy, revision bump and count done.
                    if (fromParam.AddParameterIntoConnectionRef(toParam.ObjectId))
                    {
                        toParam.AddParameterIntoSourceConnectionRef(sim, fromParam.ObjectId);
                        fromParam.UpdateParameterConnection(toVariableHandle.model, sim, toParam);
                        toParam.Revision++;
                        count++;
                    }
                }
            }

            // We only connect variable if variable count are same (otherwise variable declaration are being updated)
            // so we don't want to information to be lost in terms of min/max restrictions etc
            // model parameters variable connection is anyway done later.
            if (fromVariableHandle.model.VariableCount == toVariableHandle.model.VariableCount)
            {
                // Variables are paired by index in the same way as parameters.
                for (var i = 0; i < fromVariableHandle.model.VariableCount; i++)
                {
                    ref Variable fromVariable = ref fromVariableHandle.model.Variables[i];
                    ref Variable toVariable = ref toVariableHandle.model.Variables[i];
                    // A pair already sharing a state only gets its references and is skipped
                    // without counting.
                    if (fromVariable.State != null && fromVariable.State == toVariable.State)
                    {
                        PopulateConnectedVariableReferences(ref fromVariable, ref toVariable);
                        continue;
                    }
                    // ArraySize -1 on either side disables the size check. Example: 3 and 3
                    // connect, 3 and 4 are skipped, -1 and 4 connect.
                    int fromVarArrSize = fromVariable.ArraySize;
                    int toVarArrSize = toVariable.ArraySize;
                    //The check below is to make sure that from and to of variable are of the same data-type.
                    //It could be an item inside a sub-model. The item may be Real in one case and may be IPWS in other.
                    if ((fromVarArrSize != -1 && toVarArrSize != -1) && fromVarArrSize != toVarArrSize)
                    {
                        continue;
                    }
                    PopulateConnectedVariableReferences(ref fromVariable, ref toVariable);
                    var fromVariableGroup = fromVariable.ConnectedVariableGroup;
                    var toVariableGroup = toVariable.ConnectedVariableGroup;
                    VariableSvc.MergeState(sim, fromVariableGroup, toVariableGroup, ref fromVariable, ref toVariable, false);

                    // The handles are repointed at index i so PopulateConnectedVariableGroups
                    // reads the current pair; whatever varIndex they came in with is overwritten.
                    toVariableHandle.varIndex = (short)i;
                    fromVariableHandle.varIndex = (short)i;
                    PopulateConnectedVariableGroups(fromVariableHandle,
                        toVariableHandle, fromVariableGroup, toVariableGroup);

                    // One count per variable pair actually merged, added to the parameter pairs
                    // counted above.
                    count++;
                    // Notify all the handlers
                    foreach (var handler in ConnectionHandlers)
                    {
                        handler.ConnectedInGroup(sim, fromVariableHandle.model, ref fromVariable);
                    }
                }
            }

        }

        /// <summary>
        /// Populates the variable group recursively.
        /// </summary>
        /// <param name="sim"></param>
        /// <param name="variableGroup"></param>
        /// <param name="fromVariable"></param>
        private static void PopulateVariableGroup(Simulation sim, ref HashSet<(long objectId, bool isTarget)> variableGroup, ref Variable fromVariable)
        {
            // Acts as the visited check: once this variable's references are already in the set,
            // recursing again adds nothing, which also stops cycles in the reference graph.
            if (variableGroup.IsSupersetOf(fromVariable.ConnectedVariablesRef))
            {
                return;
            }

            // Entries are (objectId, isTarget) tuples, so the same id with different flags counts
            // as two entries.
            variableGroup.UnionWith(fromVariable.ConnectedVariablesRef);

            foreach (var vEntry in fromVariable.ConnectedVariablesRef)
            {
                if (!sim.PrimaryKeyVariableDictionary.TryGetValue(vEntry.Item1, out var v))
                {
                    continue;
                }
                // The dictionary value holds the owning model and the variable's index in its
                // Variables array.
                ref var variable = ref ((ModelKernel)v.Item1).Variables[v.Item2];
                PopulateVariableGroup(sim, ref variableGroup, ref variable);
            }
        }

        /// <summary>
        /// Populates the connected variables of all the variables in a group.
        /// </summary>
        /// <param name="fromVariableHandle"></param>
        /// <param name="toVariableHandle"></param>
        /// <param name="fromVariableGroup"></param>
        /// <param name="toVariableGroup"></param>
        private static void PopulateConnectedVariableGroups(VariableXHandle fromVariableHandle,
            VariableXHandle toVariableHandle, HashSet<long> fromVariableGroup, HashSet<long> toVariableGroup)
        {
            // if both are null then create a new group containing all variables in the group.
            if (fromVariableGroup == null && toVariableGroup == null)
            {
                // Neither side had a group, so a new set with both ids is built; only the from
                // variable is given this set here.
                var allVarInGroup = new HashSet<long>()
                    {
                        fromVariableHandle.model.Variables[(int)fromVariableHandle.varIndex].ObjectId,
                        toVariableHandle.model.Variables[(int)toVariableHandle.varIndex].ObjectId};

                // Sets are shared by reference, so later Add or UnionWith calls on this set are
                // seen by every variable holding it.
                fromVariableHandle.model.Variables[(int)fromVariableHandle.varIndex].ConnectedVariableGroup = allVarInGroup;
            }
            else if (fromVariableGroup != null && toVariableGroup == null)
            {
                // Adding to the existing set also updates every other variable already holding
                // that same set instance.
                fromVariableGroup.Add(toVariableHandle.model.Variables[(int)toVariableHandle.varIndex].ObjectId);
                toVariableHandle.model.Variables[(int)toVariableHandle.varIndex].ConnectedVariableGroup = fromVariableGroup;
            }
            else if (fromVariableGroup == null && toVariableGroup != null)
            {
                toVariableGroup.Add(fromVariableHandle.model.Variables[(int)fromVariableHandle.varIndex].ObjectId);
                fromVariableHandle.model.Variables[(int)fromVariableHandle.varIndex].ConnectedVariableGroup = toVariableGroup;
            }
            else if (!fromVariableGroup.SetEquals(toVariableGroup))
            {
                // both have groups, we need to combine them
                fromVariableGroup.UnionWith(toVariableGroup);
                // The union goes into the from set; the to variable keeps its own set object.
                // Equal sets fall through with no change.
                fromVariableHandle.model.Variables[(int)fromVariableHandle.varIndex].ConnectedVariableGroup = fromVariableGroup;
            }
        }

        /// <summary>
        /// Adds variable-to-variable reference
        /// </summary>
        private static void PopulateConnectedVariableReferences(ref Variable fromVariable, ref Variable toVariable)
        {
            // The source records the target with flag false and the target records the source with
            // flag true. CreateVariableGroupAndCalculateMergedState later reads this flag as the
            // swap direction.
            VariableSvc.AddReference(ref fromVariable, (toVariable.ObjectId, false));
            VariableSvc.AddReference(ref toVariable, (fromVariable.ObjectId, true));
        }

        /// <summary>
        /// Undoes a variable connection for every source and target variable its paths resolve to.
        /// When parameterObjectId and parameterOldValue are given, they reach the path expressions,
        /// so the paths resolve against a parameter's old value.
        /// </summary>
        private int RemoveVariableConnection(IConnection connectionType, Simulation sim, long parameterObjectId = -1,
                                                    int parameterOldValue = -1)
        {
            var count = 0;
            var connectionTo = connectionType.ConnectionTo.RelativePath;
            var connectionToDim = connectionType.ConnectionToSplitPos;
            var connectionFrom = connectionType.ConnectionFrom.RelativePath;
            var connectionFromDim = connectionType.ConnectionFromSplitPos;
            UpdateFromToPathIfAnExpressionIsUsed(connectionType, sim, ref connectionTo, ref connectionToDim, ref connectionFrom,
                ref connectionFromDim, false, parameterObjectId, parameterOldValue);



            // Each path may resolve to several variables, for example the elements of an array.
            List<VariableXHandle> toVariableHandlers = FindVariables(connectionTo, connectionToDim);
            List<VariableXHandle> fromVariableHandlers = FindVariables(connectionFrom, connectionFromDim);

            // Every source is disconnected from every target, as a cross product.
            foreach (var fromVariableHandle in fromVariableHandlers)
            {
                ref Variable fromVariable = ref fromVariableHandle.model.Variables[(int)fromVariableHandle.varIndex];

                foreach (var toVariableHandle in toVariableHandlers)
                {
                    ref Variable toVariable = ref toVariableHandle.model.Variables[(int)toVariableHandle.varIndex];

                    RemoveVariableConnectionInner(sim, ref fromVariable, ref toVariable, fromVariableHandle.model, toVariableHandle.model);
                    // The count is the number of pairs tried, not links actually removed. Example:
                    // 2 sources and 3 targets give 6.
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// handle connection update of the connected parameters in case of remove model.
        /// On remove we need to update the connection in case where parameter A's subscribers contains parameter B,
        /// since parameter B needs to break the connection.
        /// </summary>
        /// <param name="sim"></param>
        /// <param name="parameter"></param>
        /// <param name="modelKernel"></param>
        internal static void UpdateConnectionsOnRemovalOfParameter(ISimulation sim, AbstractParameter parameter, ModelKernel modelKernel)
        {
            // Iterates over a snapshot because RemoveParameterFromConnectionRef changes
            // ConnectedParametersRef while the loop runs. The connected parameter also loses its
            // source reference and has its read-only state reset.
            foreach (var connectedParObjId in parameter.ConnectedParametersRef.ToList())
            {
                parameter.RemoveParameterFromConnectionRef((Simulation)sim, connectedParObjId);
                //// The parameter which has publisher also needs connection to be removed,
                if (sim.PrimaryKeyParameterDictionary.TryGetValue(connectedParObjId, out var parameter1))
                {
                    ((AbstractParameter)parameter1).RemoveParameterFromSourceConnectionRef(parameter.ObjectId);
                    // Parameter can be readonly again
                    ((AbstractParameter)parameter1).ResetIsReadonly((Simulation)sim);
                }
            }
        }

        /// <summary>
        /// handle connection update of the connected variables in case of remove model.
        /// On remove we need to update the connection in case where variable A's subscribers contains variable B,
        /// since variable B needs to break the connection.
        /// </summary>
        /// <param name="sim"></param>
        /// <param name="variable"></param>
        /// <param name="modelKernel"></param>
        internal static void UpdateConnectionsOnRemovalOfVariable(ISimulation sim, ref Variable variable, ModelKernel modelKernel)
        {
            // A variable with no state was never merged, so there is nothing to undo.
            if (variable.State == null)
            {
                return;// no connection exists for this variable
            }

            // A snapshot is needed because RemoveVariableConnectionInner removes entries from this
            // same reference list. Partners that are no longer registered are skipped.
            foreach (var cEntry in variable.ConnectedVariablesRef.ToList())
            {
                if (!sim.PrimaryKeyVariableDictionary.TryGetValue(cEntry.Item1, out var vEntry))
                {
                    continue;
                }

                var toModelKernel = (ModelKernel)vEntry.Item1;
                ref Variable toVariable = ref toModelKernel.Variables[(int)vEntry.Item2];
                RemoveVariableConnectionInner(sim, ref variable, ref toVariable, modelKernel, toModelKernel);
            }
        }

        /// <summary>
        /// Breaks the direct link between two variables and then decides whether they are still
        /// joined through other links. Example: in a chain A–B–C, removing A–B leaves A in its own
        /// group while B and C share a new state. In a cycle A–B, B–C, C–A, removing A–B still
        /// reaches B through C, so everyone keeps the previous shared state.
        /// </summary>
        internal static void RemoveVariableConnectionInner(ISimulation sim, ref Variable fromVariable, ref Variable toVariable, ModelKernel fromVarModelKernel, ModelKernel toVarModelKernel)
        {
            // References are removed first so the walk below no longer follows the removed link.
            VariableSvc.RemoveReference(ref fromVariable, toVariable.ObjectId);
            VariableSvc.RemoveReference(ref toVariable, fromVariable.ObjectId);
            // Clear specification and solver errors - in case the error state isn't recalculated in subsequent steps
            VariableSvc.ClearSpecSolverErrors(fromVariable, sim);
            VariableSvc.ClearSpecSolverErrors(toVariable, sim);
            // Without a state on both sides there is no merged state to split, so only the
            // references and errors are cleared.
            if (fromVariable.State == null || toVariable.State == null)
            {
                return;
            }

            // Kept so that it can be restored if the pair is still joined, and so the global and
            // invariant updates below can compare against it.
            var previousState = fromVariable.State;
            var varGroup = new HashSet<long>();
            // Set to -1 when there is no element array; the next lines then give the new state a
            // null element.
            var length = fromVariable.State.Arr.Element?.Length ?? -1;
            var variableState = new VariableState
            {
                Arr = fromVariable.State.Arr,
                ConnectedVariableGroup = fromVariable.ConnectedVariableGroup,
                Revision = fromVariable.State.Revision,
                CacheIndexMapping = fromVariable.State.CacheIndexMapping.ToList(),
            };
            // Array Clone is shallow: the new state gets its own array, but the VariableData
            // entries in it are the same objects.
            variableState.Arr.Element = length == -1 ? null : (VariableData[])previousState.Arr.Element.Clone();
            fromVariable.State = variableState;
            fromVariable.UpdateMergedDeclaration((ModelKernel)fromVarModelKernel);

            // Walks the graph from the source, giving every variable it reaches the new state. The
            // walk stops as soon as the target is reached, because then the split is not needed.
            CreateVariableGroupAndCalculateMergedState(sim, fromVariable.ObjectId, varGroup, ref fromVariable, toVariable.ObjectId);
            // The target was still reachable through another path, so the group stays whole and
            // every variable visited goes back to the original shared state object.
            if (varGroup.Contains(toVariable.ObjectId))
            {
                foreach (var vId in varGroup)
                {
                    if (sim.PrimaryKeyVariableDictionary.TryGetValue(vId, out var vEntry))
                    {
                        ((ModelKernel)vEntry.Item1).Variables[vEntry.Item2].State = previousState;
                    }
                }
            }
            else
            {
                // The target was not reached. It keeps previousState until it is given a fresh
                // state built from its own array, with revision and cache mapping taken from the
                // source's new state.
                length = toVariable.State.Arr.Element?.Length ?? -1;
                variableState = new VariableState
                {
                    Arr = toVariable.State.Arr,
                    Revision = fromVariable.State.Revision,
                    CacheIndexMapping = fromVariable.State.CacheIndexMapping.ToList()
                };
                variableState.Arr.Element = length == -1 ? null : (VariableData[])toVariable.State.Arr.Element.Clone();

                var vGroup = new HashSet<long>();

                // The walk from the target then assigns this state to everything still joined to
                // it, and the resulting set becomes the target's group.
                toVariable.State = variableState;
                toVariable.UpdateMergedDeclaration((ModelKernel)toVarModelKernel);

                CreateVariableGroupAndCalculateMergedState(sim, toVariable.ObjectId, vGroup, ref toVariable);
                toVariable.ConnectedVariableGroup = vGroup;
                // now assign from variable

                fromVariable.ConnectedVariableGroup = varGroup;

                // Runs over both new groups, so it must come after both ConnectedVariableGroup
                // assignments.
                RestoreOverriddenSpecsFromOdFlag(sim, ref fromVariable);
                RestoreOverriddenSpecsFromOdFlag(sim, ref toVariable);
            }

            // Both variables are compared against the state they shared before the split, so
            // globals and invariants can be updated for each side.
            VariableSvc.SetGlobalStateOnVarConnectionDisconnect(ref fromVariable, sim, previousState);
            VariableSvc.SetGlobalStateOnVarConnectionDisconnect(ref toVariable, sim, previousState);

            VariableSvc.SetInvariantStateOnVarConnectionDisconnect(ref fromVariable, sim, previousState);
            VariableSvc.SetInvariantStateOnVarConnectionDisconnect(ref toVariable, sim, previousState);

            // Notify all the handlers
            foreach (var handler in ConnectionHandlers)
            {
                // Unlike a connect, both sides are reported, because both may now belong to
                // different groups.
                handler.ConnectedInGroup(sim, fromVarModelKernel, ref fromVariable);
                handler.ConnectedInGroup(sim, toVarModelKernel, ref toVariable);
            }
        }

        private static void RestoreOverriddenSpecsFromOdFlag(ISimulation sim, ref Variable variable)
        {
            // Expects ConnectedVariableGroup to be set; unregistered ids in it are skipped.
            foreach (var entry in variable.ConnectedVariableGroup)
            {
                if (sim.PrimaryKeyVariableDictionary.TryGetValue(entry, out var vEntry))
                {
                    ((ModelKernel)vEntry.Item1).Variables[vEntry.Item2].RestoreIsSpecifiedOverridden();
                }
            }
        }

        /// <summary>
        /// Depth-first walk from aVarObjectId through ConnectedVariablesRef. Each variable reached
        /// is added to variableGroup, merged into originalFromVariable's state, and then made to
        /// share that state object. The caller supplies the set, which is both the visited list and
        /// the result.
        /// </summary>
        public static void CreateVariableGroupAndCalculateMergedState(ISimulation sim, long aVarObjectId, HashSet<long> variableGroup, ref Variable originalFromVariable,
            long originalToVariableId = -1, bool swappedFromAndTo = false)
        {
            // The visited check stops cycles and repeated visits.
            if (variableGroup.Contains(aVarObjectId))
            {
                return;
            }
            // Ids not in the dictionary are not added and their links are not followed.
            if (sim.PrimaryKeyVariableDictionary.TryGetValue(aVarObjectId, out var vEntry))
            {
                variableGroup.Add(aVarObjectId);
                var modelKernel = (ModelKernel)vEntry.Item1;
                // An index beyond the model's variable count stops the walk at this node, but the
                // id is already in the group.
                if (modelKernel.VariableCount <= vEntry.Item2)
                {
                    return;
                }
                ref Variable v1 = ref modelKernel.Variables[vEntry.Item2];
                // The merge is computed before the state object is shared, and the swap flag from
                // the reference tells it which side is the source.
                VariableSvc.CalculatedMergeVariableState(ref originalFromVariable, ref v1, originalFromVariable.State, sim, swappedFromAndTo, true, modelKernel);
                v1.State = originalFromVariable.State;

                foreach (var vConnected in v1.ConnectedVariablesRef)
                {
                    // The flag comes from the first reference with this id, normally the entry
                    // being visited.
                    var swapFlag = v1.ConnectedVariablesRef.First(v => v.Item1 == vConnected.Item1).Item2;
                    // The check after each recursive call repeats at every level, so reaching the
                    // target unwinds the whole walk. Passing -1 turns the early stop off.
                    CreateVariableGroupAndCalculateMergedState(sim, vConnected.Item1, variableGroup, ref originalFromVariable, originalToVariableId, swapFlag);
                    //If we have reached the variable to which we are planning to connect then we can stop this recursion.
                    if (originalToVariableId != -1 && variableGroup.Contains(originalToVariableId))
                    {
                        break;
                    }
                }
            }

        }

        /// <summary>
        /// Remove parameter based connection.
        /// </summary>
        public int RemoveParameterConnection(IConnection connectionType, Simulation sim, long parameterObjectId = -1, int parameterOldValue = -1)
        {
            var count = 0;
            var connectionTo = connectionType.ConnectionTo.RelativePath;
            var connectionToDim = connectionType.ConnectionToSplitPos;
            var connectionFrom = connectionType.ConnectionFrom.RelativePath;
            var connectionFromDim = connectionType.ConnectionFromSplitPos;
            // For this connection type the source parameters are searched among ancestors instead
            // of below this model.
            var isConnectionToAncestor = connectionType is LmConnectionToAncestor;

            UpdateFromToPathIfAnExpressionIsUsed(connectionType, sim, ref connectionTo, ref connectionToDim, ref connectionFrom,
                ref connectionFromDim, false, parameterObjectId, parameterOldValue);

            var toParamHandlers = FindParameters(connectionTo, connectionToDim, this, connectionType);
            var fromParamHandlers = isConnectionToAncestor ? FindParametersFromAncestors(connectionFrom, connectionFromDim, this, connectionType) :
                                                                    FindParameters(connectionFrom, connectionFromDim, this, connectionType);

            foreach (var fromParamHandle in fromParamHandlers)
            {
                var fromParam = fromParamHandle.Param;

                foreach (var toParamHandle in toParamHandlers)
                {
                    var toParam = toParamHandle.Param;
                    // Every pair is disconnected without checking that a link existed, and the
                    // count is the number of pairs tried.
                    fromParam.RemoveParameterFromConnectionRef(sim, toParam.ObjectId);
                    toParam.RemoveParameterFromSourceConnectionRef(fromParam.ObjectId);
                    // The target is no longer fed by this source, so its read-only state is
                    // recomputed.
                    toParam.ResetIsReadonly(sim);
                    count++;
                }
            }
            return count;
        }


        /// <summary>
        /// This method makes a model-to-model connection.
        /// </summary>
        private int ProcessParameterConnection(IConnection connectionType, Simulation sim)
        {
            // A connection already flagged as an error connects nothing.
            if (connectionType.ConnectionError)
            {
                return 0;
            }
            // Process the "to", "from", handler - check for any expressions used to connect the to/from portions.
            var connectionTo = connectionType.ConnectionTo.RelativePath;
            var connectionToDim = connectionType.ConnectionToSplitPos;
            var connectionFrom = connectionType.ConnectionFrom.RelativePath;
            var connectionFromDim = connectionType.ConnectionFromSplitPos;
            var isConnectionToAncestor = connectionType is LmConnectionToAncestor;
            UpdateFromToPathIfAnExpressionIsUsed(connectionType, sim, ref connectionTo, ref connectionToDim, ref connectionFrom, ref connectionFromDim, false);
            var count = 0;
            var toParamHandlers = FindParameters(connectionTo, connectionToDim, this, connectionType);
            var fromParamHandlers = isConnectionToAncestor ? FindParametersFromAncestors(connectionFrom, connectionFromDim, this, connectionType) :
                                                                    FindParameters(connectionFrom, connectionFromDim, this, connectionType);

            // When sources exist but no targets are found, neither branch runs and 0 is returned.
            if (fromParamHandlers.Count > 0 && toParamHandlers.Count > 0)
            {
                // Compatibility is tested only on the first source and first target, and that
                // result decides for all pairs.
                if (!fromParamHandlers[0].Param.IsTypeCompatible(toParamHandlers[0].Param))
                {
                    foreach (var toParamHandle in toParamHandlers)
                    {
                        // Incompatible targets get their read-only state recomputed, and for
                        // ancestor connections are queued on the main flowsheet by name, but are
                        // not connected.
                        toParamHandle.Param.ResetIsReadonly(sim);
                        if (isConnectionToAncestor)
                        {
                            sim.MainFlowsheet.AddToTopLevelParameterPendingProcessing(toParamHandle.Param.Name);
                        }
                    }
                    return count;
                }

                // Only pairs with equal ArraySize connect. Example: a size-4 source links to
                // size-4 targets and skips size-1 ones.
                foreach (var fromParamHandle in fromParamHandlers)
                {
                    var fromParamArrSize = fromParamHandle.Param.ArraySize;
                    foreach (var toParamHandle in toParamHandlers)
                    {
                        if (fromParamArrSize == toParamHandle.Param.ArraySize)
                        {
                            // This check is added for ParserParameter as 1D to 2D scalar parameter was connecting together
                            if (fromParamHandle.Param.AddParameterIntoConnectionRef(toParamHandle.Param.ObjectId))  //Connection
                            {
                                // The target's source count before adding lets the code tell
                                // whether this connection really added a new source.
                                var oldCnt = toParamHandle.Param.ConnectedSourceParametersRef.Count;
                                toParamHandle.Param.AddParameterIntoSourceConnectionRef(sim, fromParamHandle.Param.ObjectId);
                                fromParamHandle.Param.UpdateParameterConnection(toParamHandle.Model, sim, toParamHandle.Param);  //Data

                                toParamHandle.Param.Revision++;
                                count++;
                                // A new source on the target clears its model's fluid-mixed flag;
                                // a repeated one does not.
                                if (oldCnt != toParamHandle.Param.ConnectedSourceParametersRef.Count)
                                {
                                    toParamHandle.Model.ClearFluidMixedFlag();
                                }
                            }
                            // Ancestor targets are queued whenever the sizes match, even if the
                            // reference was already there.
                            if (isConnectionToAncestor)
                            {
                                sim.MainFlowsheet.AddToTopLevelParameterPendingProcessing(toParamHandle.Param.Name);
                            }
                        }
                    }
                }
            }
            else if (fromParamHandlers.Count == 0)
            {
                // No source was found, so the targets fall back to their unconnected read-only
                // state.
                foreach (var toParamHandle in toParamHandlers)
                {
                    toParamHandle.Param.ResetIsReadonly(sim);
                    if (isConnectionToAncestor)
                    {
                        sim.MainFlowsheet.AddToTopLevelParameterPendingProcessing(toParamHandle.Param.Name);
                    }
                }
            }

            return count;
        }

        #region IterativePortConnection

        /// <summary>
        /// Builds the parameter set for a port connection, keyed by ObjectIdLocal. A null argList
        /// gives null and an empty one gives an empty dictionary. iteratorParameter is passed by
        /// reference, so a parameter created here is handed back to the caller and reused on later
        /// calls.
        /// </summary>
        public static ParameterDictionary CreateParameterDictionaryForPortConnection(Simulation sim, ModelKernel ownerModel, IReadOnlyList<(string ObjectIdLocal,
            short ArrayIndex)> argList, ref IntegerParameter iteratorParameter, int iteratorValue = 0, int paramIndex = -1, string paramIndexName = null)
        {
            if (argList == null)
            {
                return null;
            }

            var parameters = new ParameterDictionary();

            // Each entry is added with Dictionary.Add, so two arguments with the same
            // ObjectIdLocal throw.
            foreach (var arg in argList)
            {
                IntegerParameter param;
                // ArrayIndex -1 marks the iterator, which is created only once and then shared by
                // all such arguments.
                if (arg.ArrayIndex == -1)
                {
                    // This is iterator parameter
                    if (iteratorParameter == null)
                    {
                        // This calls costlier then required.
                        var iParam = LmParameterShared.CreateLmParameter(null, arg.ObjectIdLocal);
                        iParam.ParameterDataType = LmParameterDataType.Integer;
                        iteratorParameter = new IntegerParameter(sim, null, iParam);
                        // The lazily created iterator sets up its array info against the
                        // flowsheet's model, not ownerModel.
                        iteratorParameter.SetupArrayInfo(string.Empty, sim.Flowsheet.Model, sim);
                    }

                    param = (IntegerParameter)iteratorParameter;
                }
                else
                {
                    //Below code is written to enable indexing iterator parameters into a 2D array with variable array size.
                    param = (IntegerParameter)ownerModel.Parameters[arg.ArrayIndex];
                    // Otherwise the argument names a parameter of ownerModel by index; it must be
                    // an IntegerParameter or the cast throws.
                    if (!param.IsScalar)
                    {
                        if (param.Arr.Element != null)
                        {
                            // For an array parameter with elements and a selected index or index
                            // name, a one-value integer parameter holding that element is used
                            // instead. It also replaces the caller's iterator.
                            if (paramIndex != -1 || paramIndexName != null)
                            {
                                var iParam = LmParameterShared.CreateLmParameter(null, arg.ObjectIdLocal);
                                iParam.ParameterDataType = LmParameterDataType.Integer;
                                if (paramIndex != -1)
                                {
                                    iParam.InstanceValue = param.GetValue<int>(paramIndex);
                                }
                                else
                                {
                                    // paramIndex is overwritten by the name lookup, so later
                                    // arguments use the resolved index. A failed lookup (-1) reads
                                    // element 0.
                                    paramIndex = param.GetArrayIndexBasedOnDisplayIndexName(paramIndexName);
                                    iParam.InstanceValue = param.GetValue<int>(paramIndex == -1 ? 0 : paramIndex);
                                }
                                // Unlike the iterator branch above, this parameter sets up its
                                // array info against ownerModel.
                                iteratorParameter = new IntegerParameter(sim, null, iParam);
                                iteratorParameter.SetupArrayInfo(string.Empty, ownerModel, sim);
                                param = iteratorParameter;
                            }
                        }
                    }
                }
                ((Dictionary<string, ISimObjectInConditionExpressions>)parameters).Add(arg.ObjectIdLocal, param);
            }

            return parameters;
        }
        #endregion IterativePortConnection
    }
}
