/*
 * Tracks the boolean state of one conditional template on a model instance and applies its
 * effects. EvaluateCondition builds a symbol dictionary from the owner's parameters, variables,
 * ports and other conditions, runs the template's compiled Function and stores the result in
 * Value. When that value flips, UpdateValueAndReference calls UpdateReference, which walks every
 * object the template guards and adds or removes it: equations, icons, child conditions,
 * variables, submodels, ports, connections and externals. Other conditions' Value fields are often
 * evaluated as probes and then restored, so the stored Value stays the result of each condition's
 * own last update.
 */
using SimCentral.Server.Solver.Interfaces;
using SimCentral.Server.Shared;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using SimCentral.Server.LibraryManagement;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering.Equations;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Parser;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using LmModelBase = SimCentral.Server.LibraryManagement.Engineering.Models.LmModelBase;
using ModeParameter = SimCentral.Server.SimulationBuilding.Engineering.Parameters.ModeParameter;

namespace NewCode
{
    /// <summary>
    /// Also serves as an operand inside other condition expressions, where only boolean equality,
    /// inequality and plain truth tests are allowed.
    /// </summary>
    public class Condition : IConditionInstance, ISimObjectInConditionExpressions
    {
        #region Private fields

        /// <summary>
        /// Set from EvaluateCondition's success flag in LastEvaluatedValue, so it stays false while
        /// evaluation cannot build its arguments. The next call then tries again.
        /// </summary>
        private bool valueInitialized;

        /// <summary>
        /// Ensures this instance registers itself with the simulation's mode parameter at most
        /// once, however many times the condition is evaluated.
        /// </summary>
        private bool hasAddModeReference;

        #endregion

        #region Public properties

        /// <summary>
        /// The instance has no name of its own and reports the template's name.
        /// </summary>
        public string Name => Type.Name;

        /// <summary>
        /// The private setter is also used by other Condition instances, which restore this value
        /// after evaluating it as a probe.
        /// </summary>
        public bool Value { get; private set; }
        public IConditionTemplate Type { get; }

        #endregion

        #region Constructors

        /// <summary>
        /// Value starts false and is not evaluated here. Callers must run EvaluateCondition or
        /// LastEvaluatedValue before Value means anything.
        /// </summary>
        public Condition(IConditionTemplate t)
        {
            this.Type = t;
            hasAddModeReference = false;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Owner must be a ModelKernel, because the cast below throws otherwise. Nothing happens
        /// unless the owner's ObjectId is registered in the simulation, which keeps the method from
        /// touching instances that are not, or are no longer, part of it.
        /// </summary>
        public void UpdateReference(IModelBase owner, Simulation sim)
        {
            var ownerModelKernel = (ModelKernel)owner;
            if (sim.PrimaryKeyDictionary.ContainsHandle(ownerModelKernel.ObjectId) == false)
            {
                return;
            }
            // Sorting by the ReferenceByType value fixes the processing order by enum value, so
            // all references of one kind are handled together.
            foreach (var referenceKeyValue in Type.ReferencedByList.OrderBy(a => a.Value))
            {
                switch (referenceKeyValue.Value)
                {
                    case ReferenceByType.ConditionMergedMultipleExpressionsReference:
                        // A model without an equation list has nothing to activate or deactivate
                        // here.
                        if (ownerModelKernel.Equations != null)
                        {
                            UpdateEquationReference(owner, sim, ownerModelKernel, referenceKeyValue);
                        }

                        break;

                    case ReferenceByType.ConditionIconImageReference:
                        UpdateIconReference(owner, sim, ownerModelKernel);
                        break;

                    case ReferenceByType.ConditionChildConditionInstanceReference:
                        // Finds the child template by handle and then its position in the source
                        // model's condition dictionary. If that object is not found by reference,
                        // the code looks it up by name instead. The index is used directly on
                        // Conditions, so the two lists must stay in the same order.
                        owner.SourceModelType.PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(referenceKeyValue.Key, out var condType);
                        var index = ownerModelKernel.SourceModelType.ConditionDictionary.IndexOf((IAbstractCondition)condType);
                        if (index == -1)
                        {
                            var newIndex = ownerModelKernel.SourceModelType.ConditionDictionary[condType.Name];
                            index = ownerModelKernel.SourceModelType.ConditionDictionary.IndexOf(newIndex);
                        }
                        // Recursion: the child re-evaluates, and only if its own value changes
                        // does it cascade through its own references.
                        ownerModelKernel.Conditions[index].UpdateValueAndReference(owner, sim);
                        break;

                    case ReferenceByType.ConditionVariableReference:
                        UpdateVariableReference(owner, sim, ownerModelKernel, referenceKeyValue);
                        break;

                    case ReferenceByType.ConditionSubmodelReference:
                        UpdateSubmodelReference(owner, sim, ownerModelKernel, referenceKeyValue);
                        break;

                    case ReferenceByType.ConditionPortReference:
                        UpdatePortReference(owner, sim, ownerModelKernel, referenceKeyValue);
                        break;

                    case ReferenceByType.ConditionConnectionReference:
                        UpdateConnectionReference(owner, sim, ownerModelKernel, referenceKeyValue);
                        break;

                    case ReferenceByType.ConditionExternalReference:
                        UpdateExternalReference(owner, sim, ownerModelKernel, referenceKeyValue);
                        break;
                }
            }
        }

        /// <summary>
        /// Work happens only when evaluation changes Value, or when a rename or delete propagation
        /// forces it. For example, if the old value is false and the new one is true, the guarded
        /// objects are added and every handler is told. If the value stays true, nothing is
        /// touched.
        /// </summary>
        public void UpdateValueAndReference(IModelBase owner, Simulation sim, bool isRenameOrDeleteParameterPropagation = false)
        {
            var oldValue = Value;
            EvaluateCondition(owner, sim);
            if (oldValue != Value || isRenameOrDeleteParameterPropagation)
            {
                UpdateReference(owner, sim);
                foreach (var handler in ModelHelpers.ModelEventHandlers)
                {
                    handler.OnConditionUpdated((IModelInstance)owner, this.Name);
                }
            }
        }

        /// <summary>
        /// The external's own ConditionName decides the outcome here, not this condition's Value.
        /// The lookup key is the handle of the library external interface.
        /// </summary>
        private void UpdateExternalReference(IModelBase owner, Simulation sim, ModelKernel ownerModelKernel, KeyValuePair<long, ReferenceByType> r)
        {
            if (owner.SourceModelType.PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(r.Key, out var t) == false)
            {
                return;
            }

            var extIndex = ownerModelKernel.Externals?.FirstOrDefault(a => a.ExternalDllInterfaceInfo.ObjectId == r.Key);
            // An already-created external with no condition of its own is never added or removed;
            // it is only notified.
            if (extIndex != null && string.IsNullOrEmpty(extIndex.ConditionName))
            {
                extIndex.NotifyExternal();
            }
            else if (ownerModelKernel.EvaluationCondition(t.ConditionName, sim))
            {
                // An external that is already instantiated is deleted before being added again, so
                // activation always leaves one fresh instance.
                if (ownerModelKernel.ExternalInstances.Exists(a => ((ExternalInstance)a).IsAlreadyInstantiated(t)))
                {
                    ownerModelKernel.DeleteExternal(sim, (ILmExternalDllInterface)t);
                }
                ownerModelKernel.AddExternal(sim, (ILmExternalDllInterface)t);
            }
            else
            {
                ownerModelKernel.DeleteExternal(sim, (ILmExternalDllInterface)t);
            }
        }

        /// <summary>
        /// Connections are looked up by handle. A missing handle is ignored on both branches.
        /// </summary>
        private void UpdateConnectionReference(IModelBase owner, Simulation sim, ModelKernel ownerModelKernel, KeyValuePair<long, ReferenceByType> r)
        {
            if (Value)
            {
                if (owner.SourceModelType.PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(r.Key, out var connection))
                {
                    ownerModelKernel.ProcessConnection((IConnection)connection, sim, null, -1, true);
                }
            }
            else
            {
                if (owner.SourceModelType.PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(r.Key, out var connection))
                {
                    // When this condition turns off, the connection survives if any similar
                    // connection's condition still evaluates to true for the owner. It is removed
                    // only when none is active.
                    var simConnection = ((IConnection)connection).SimilarConnectionList?.FirstOrDefault(c => ((ModelKernel)owner).EvaluationCondition(c.ConditionName, sim));
                    if (simConnection == null)
                    {
                        ownerModelKernel.RemoveConnection((IConnection)connection, sim);
                    }
                }
            }
        }

        /// <summary>
        /// Adds or removes the port on the instance to follow Value. An unknown handle does
        /// nothing.
        /// </summary>
        private void UpdatePortReference(IModelBase owner, Simulation sim, ModelKernel ownerModelKernel, KeyValuePair<long, ReferenceByType> r)
        {
            if (Value)
            {
                if (owner.SourceModelType.PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(r.Key, out var port))
                {
                    ModelKernel.AddPortToInstance(sim, ownerModelKernel, port);
                }
            }
            else
            {
                if (owner.SourceModelType.PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(r.Key, out var port))
                {
                    ModelKernel.RemovePortFromInstance(sim, ownerModelKernel, port);
                }
            }
        }

        private void UpdateSubmodelReference(IModelBase owner, Simulation sim, ModelKernel ownerModelKernel, KeyValuePair<long, ReferenceByType> r)
        {
            // Models flagged to ignore condition processing keep their current submodels whichever
            // way the condition goes.
            if (ownerModelKernel.IgnoreConditionProcessing)
            {
                return;
            }

            if (Value)
            {
                ownerModelKernel.AddSubmodel2(owner, sim, ownerModelKernel, r.Key);
                if (ownerModelKernel.ReplaceableModelValue != null)
                {
                    // Assumes AddSubmodel2 appends, so the last entry in Models is the submodel
                    // that was just created.
                    var lastModel = ownerModelKernel.Models.Last();
                    if (ownerModelKernel.ReplaceableModelValue.TryGetValue(lastModel.Name, out var replacedModelNameValueDictionary))
                    {
                        UpdateReplaceableSubmodelValue(lastModel.Arr.Element[0], replacedModelNameValueDictionary, sim);
                        // Saved values are applied once and then removed, so a later re-activation
                        // starts from defaults.
                        ownerModelKernel.ReplaceableModelValue.Remove(lastModel.Name);
                    }
                }
            }
            else
            {
                if (owner.SourceModelType.PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(r.Key, out var submodelTemplate))
                {
                    var removedSubModel = ownerModelKernel.DeleteSubmodel(sim, (SimCentral.Server.LibraryManagement.Engineering.Models.IModelType)submodelTemplate, true);

                    if (removedSubModel != null)
                    {
                        // Handlers are notified with the first kernel of the removed submodel only
                        // when its element array exists. The equations that referenced the
                        // submodel are updated either way.
                        if (removedSubModel.Arr.Element != null)
                        {
                            ModelHelpers.InvokeEventHandlersOnRemoveSubModel(ownerModelKernel, removedSubModel.Arr.Element[0]);
                        }
                        ModelKernel.UpdateEquationsThatUsePortOrSubmodelVariables(sim, removedSubModel.ReferencedByEquation);
                    }
                }
            }
        }

        // model that replaced have variable or parameter with same name and type, so just update value for replaced model variable or parameter
        private void UpdateReplaceableSubmodelValue(ModelKernel currentModel,
            Dictionary<string, (object value, bool tracksDefaultModel)> replacedModelNameValueDictionary, Simulation sim)
        {
            // Variables are matched by name. A variable with a State writes into the state's
            // elements, otherwise into its own, and every element of an array gets the same saved
            // value. The saved value must be a boxed double, or the cast throws.
            for (var i = 0; i < currentModel.VariableCount; i++)
            {
                ref var variable = ref currentModel.Variables.A[i];
                var variableName = variable.Name;

                if (replacedModelNameValueDictionary.TryGetValue(variableName, out var replacedData))
                {
                    var varData = variable.State != null ? variable.State.Arr.Element : variable.Arr.Element;

                    if (varData == null)
                    {
                        continue;
                    }

                    for (int j = 0; j < varData.Length; j++)
                    {
                        varData[j].SetValue((double)replacedData.value, ref variable, sim.CurrentSimulationMode, replacedData.tracksDefaultModel, false);
                    }
                }
            }

            for (var i = 0; i < currentModel.ParameterCount; i++)
            {
                if (replacedModelNameValueDictionary.TryGetValue(currentModel.Parameters[i].Name, out var paramData))
                {
                    // Saved parameter values are applied only when they were marked as tracking
                    // the default model.
                    if (paramData.tracksDefaultModel)
                    {
                        currentModel.Parameters[i].UpdateInstanceValue(paramData.value, false, paramData.tracksDefaultModel, null, sim, currentModel);
                    }
                }
            }
        }

        private void UpdateVariableReference(IModelBase owner, Simulation sim, ModelKernel ownerModelKernel, KeyValuePair<long, ReferenceByType> r)
        {
            // Activation: a slot with the same base name (ignoring case) may already hold another
            // alternative type for this variable. Otherwise a new slot is appended.
            if (Value)
            {
                owner.SourceModelType.PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(r.Key, out var type);
                var modelVarType = (IVariable)type;
                var isSameVariableType = false;
                var slotIndex = -1;
                for (int i = 0; i < ownerModelKernel.VariableCount; i++)
                {
                    var varType = ownerModelKernel.Variables.A[i].LmVariableType;
                    if (varType.OriginalSubmodelLastName.Equals(modelVarType.OriginalSubmodelLastName, StringComparison.OrdinalIgnoreCase))
                    {
                        if (!varType.Equals(modelVarType))
                        {
                            var varCondition = (Condition)ownerModelKernel.FindConditionInstance(varType.ConditionName);
                            var oldValue = varCondition.Value;

                            // EvaluateCondition returns whether evaluation could run, not the
                            // condition's value. So this branch retypes when the other
                            // alternative's condition was evaluated and is now false.
                            if (varCondition.EvaluateCondition(ownerModelKernel, sim) && varCondition.Value == false)
                            {
                                ownerModelKernel.Variables.A[i].ReplaceType(modelVarType, sim, ownerModelKernel);
                            }
                            else if (varCondition.Value)
                            {
                                // Both alternatives are active, and the one listed earlier for the
                                // name wins. For example, with list [A, B], a slot typed B is
                                // retyped to A (index 0 < 1), while a slot typed A stays A when B
                                // activates.
                                var varList = ((LmModelBase)ownerModelKernel.SourceModelType).VariableDictionary[modelVarType.Name];
                                var currentVarIndex = varList.IndexOf(modelVarType);
                                var comparedVarIndex = varList.IndexOf(varType);
                                if (currentVarIndex < comparedVarIndex)
                                {
                                    ownerModelKernel.Variables.A[i].ReplaceType(modelVarType, sim, ownerModelKernel);
                                }
                            }
                            // The other condition was evaluated only to probe it. Restoring its
                            // value leaves its own change detection in UpdateValueAndReference
                            // intact.
                            varCondition.Value = oldValue;
                        }

                        isSameVariableType = true;
                        slotIndex = i;
                        break;
                    }
                }

                if (isSameVariableType == false)
                {
                    // A missing type, or a model that ignores condition processing, gets no new
                    // slot.
                    if (modelVarType == null || ownerModelKernel.IgnoreConditionProcessing)
                    {
                        return;
                    }
                    ownerModelKernel.AddVariable(sim, modelVarType);
                    // AddVariable appends, so the new slot is the last index.
                    slotIndex = ownerModelKernel.VariableCount - 1;
                    ref var addVariable = ref ownerModelKernel.Variables.A[ownerModelKernel.VariableCount - 1];
                    if (ownerModelKernel.ReplaceableVariableValue != null)
                    {
                        if (addVariable.IsScalar)
                        {
                            // Scalars are keyed by (name, ""), and array elements by (name,
                            // component name). A matched value stops tracking the default, and its
                            // entry is consumed so it is applied once.
                            if (ownerModelKernel.ReplaceableVariableValue.TryGetValue((addVariable.Name, ""), out var variableValue))
                            {
                                addVariable.Arr.Element[0].Value = variableValue;
                                addVariable.Arr.Element[0].IsTrackingDefault = false;
                                ownerModelKernel.ReplaceableVariableValue.Remove((addVariable.Name, ""));
                            }
                        }
                        else
                        {
                            for (int i = 0; i < addVariable.ArraySize; i++)
                            {
                                var componentName = addVariable.GetElementComponentName(i, false);
                                if (ownerModelKernel.ReplaceableVariableValue.TryGetValue((addVariable.Name, componentName), out var variableValue))
                                {
                                    addVariable.Arr.Element[i].Value = variableValue;
                                    addVariable.Arr.Element[i].IsTrackingDefault = false;
                                    ownerModelKernel.ReplaceableVariableValue.Remove((addVariable.Name, componentName));
                                }
                            }
                        }
                    }
                    // A variable appearing inside a submodel can satisfy equations that were
                    // waiting for it. This applies to this submodel and to every submodel
                    // connected to it.
                    if (ownerModelKernel.container is Submodel submodel)
                    {
                        submodel.UpdateRelatedEquation(sim, ownerModelKernel);

                        if (string.IsNullOrEmpty(modelVarType.ConditionName) == false && modelVarType.IsScalar)
                        {
                            ownerModelKernel.UpdateEquationsOnAddingNewVariable(modelVarType.OriginalSubmodelLastName);
                        }

                        ownerModelKernel.CheckEquationsWithMissingVariablesOrParameters(modelVarType.OriginalSubmodelLastName);
                        var modelReference = ModelReferenceHelper.GetModelReference(submodel);
                        if (modelReference.TargetModelConnections?.Count > 0)
                        {
                            foreach (var connection in modelReference.TargetModelConnections)
                            {
                                // A zero handle marks an empty connection entry and is skipped, as
                                // is any handle the simulation cannot resolve.
                                if (connection != 0 && sim.PrimaryKeyDictionary.TryGetValueFromHandle(connection, out var connectedObject))
                                {
                                    var connectedSubmodel = (Submodel)connectedObject;
                                    connectedSubmodel.UpdateRelatedEquation(sim, connectedSubmodel.Arr.Element[0]);
                                }
                            }
                        }
                    }
                }

                ownerModelKernel.UpdateVariableConnections(sim, modelVarType);
                // The slot is synced and reported whether it was just added or an existing slot
                // was only retyped.
                if (ownerModelKernel.VariableCount > 0)
                {
                    // slotIndex is either the matched slot or the appended one, so the global sync
                    // and handler notice cover both cases.
                    var handle = ownerModelKernel.Variables.A[slotIndex].ObjectId;
                    sim.GlobalsContainer.SyncGlobalVariable(handle);
                    foreach (var handler in ModelHelpers.ModelEventHandlers)
                    {
                        handler.OnVariableAdded(ownerModelKernel, slotIndex);
                    }
                }
            }
            else
            {
                // Deactivation: before deleting, look for another alternative of the same name
                // whose condition is now true and retype the slot to it instead.
                owner.SourceModelType.PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(r.Key, out var type);
                if (type == null)
                {
                    return;
                }

                IVariable modelVarType = (IVariable)type;
                var isSameVariableType = false;

                var variablesType = ((LmModelBase)ownerModelKernel.SourceModelType).VariableDictionary[type.Name];
                if (variablesType.Count > 1)
                {
                    foreach (var variableType in variablesType)
                    {
                        // Once one alternative has been applied, the rest are skipped. Conditions
                        // that cannot be found are also skipped.
                        if (variableType == modelVarType || isSameVariableType)
                        {
                            continue;
                        }

                        var condition = (Condition)ownerModelKernel.FindConditionInstance(variableType.ConditionName);
                        if (condition == null)
                        {
                            continue;
                        }
                        var oldValue = condition.Value;

                        // Here the probed value itself must be true, not only the evaluation
                        // success flag.
                        if (condition.EvaluateCondition(ownerModelKernel, sim) && condition.Value)
                        {
                            for (int i = 0; i < ownerModelKernel.VariableCount; i++)
                            {
                                if (ownerModelKernel.Variables.A[i].LmVariableType.OriginalSubmodelLastName.Equals(modelVarType.OriginalSubmodelLastName, StringComparison.OrdinalIgnoreCase))
                                {
                                    if (ownerModelKernel.Variables.A[i].LmVariableType.Equals(variableType) == false)
                                    {
                                        ownerModelKernel.Variables.A[i].ReplaceType(variableType, sim, ownerModelKernel);
                                    }

                                    isSameVariableType = true;
                                    break;
                                }
                            }
                        }

                        // The probe is restored whatever the result, so that condition's own
                        // update still sees its earlier value.
                        condition.Value = oldValue;
                    }
                }
                if (isSameVariableType == false)
                {
                    // Only when no alternative is active is the variable deleted, and handlers get
                    // the deleted variable's id.
                    var deletedVariableId = ownerModelKernel.DeleteVariable(sim, modelVarType);
                    foreach (var handler in ModelHelpers.ModelEventHandlers)
                    {
                        handler.OnVariableRemoved(ownerModelKernel, deletedVariableId);
                    }
                }

                ownerModelKernel.UpdateTopLevelVariableConnectionsForMatchingVar(sim, modelVarType, false);
            }
        }

        private void UpdateIconReference(IModelBase owner, Simulation sim, ModelKernel ownerModelKernel)
        {
            // Activation lets the graphical container choose the icon. Deactivation picks a
            // fallback below.
            if (Value)
            {
                GraphicalContainer.SelectIcon(owner, sim);
            }
            else
            {
                var icons = owner.SourceModelType.GetGraphicalObject("Icons");
                var iconTyped = icons.DefaultIcon;
                // The default icon is used unless some icon's guarding condition (item.Value holds
                // its name) is currently true. The first such icon, in the Conditions collection's
                // order, wins.
                foreach (var item in icons.Conditions)
                {
                    var conditionInstance = ownerModelKernel.Conditions.FirstOrDefault(cond => cond.Name == item.Value);
                    if (conditionInstance != null && conditionInstance.Value)
                    {
                        iconTyped = item.Key;
                        break;
                    }
                }
                owner.GetGraphicalObject("Icons").SetSValue("Default", icons.Icons[iconTyped]);
                ownerModelKernel.UpdatePortPositions(icons, iconTyped);
            }
            // The revision is bumped on both branches so that observers of the instance notice the
            // icon change.
            ownerModelKernel.Revision++;
        }

        private void UpdateEquationReference(IModelBase owner, Simulation sim, ModelKernel ownerModelKernel, KeyValuePair<long, ReferenceByType> r)
        {
            if (Value)
            {
                // Flowsheet equations stay in the list permanently. Activating one resets its type
                // and registers it again by ObjectId.
                if (ReferenceEquals(ownerModelKernel, sim.Flowsheet.Model))
                {
                    var equation = ownerModelKernel.Equations.Find(eqn => ((Equation)eqn).IsOfType(r.Key));
                    ((FlowsheetEquation)equation).ResetType();

                    sim.PrimaryKeyEquationDictionary[equation.ObjectId] = equation;
                }
                else
                {
                    if (owner.SourceModelType.PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(r.Key, out var lmObject))
                    {
                        var lmEqn = (ILmEquation)lmObject;
                        // Other models create the equation only if none of this type exists yet,
                        // which prevents duplicates on repeated activation. A totalized equation
                        // is built when the library equation's solution lists totalized variable
                        // names.
                        if (ownerModelKernel.Equations.Find(eqn => ((Equation)eqn).IsOfType(r.Key)) == null)
                        {
                            var newEqn = lmEqn.SolnEquation?.TotalizedVariableNames == null ? new Equation(sim) : new TotalizedEquation(sim);

                            newEqn.SetType(lmEqn, ownerModelKernel, sim);
                            ownerModelKernel.Equations.Add(newEqn);
                        }
                    }
                }
            }
            else
            {
                var eqn = ownerModelKernel.Equations.FirstOrDefault(e => ((Equation)e).IsOfType(r.Key));
                if (eqn != null)
                {
                    eqn.PreDelete();
                    // Deactivated flowsheet equations stay in the list but are marked Inactive
                    // with their missing-variable state cleared. Other equations are removed
                    // outright. Both kinds leave the key dictionary.
                    if (eqn is IFlowsheetEquation fsEqn)
                    {
                        var equation = (Equation)fsEqn;
                        equation.ResetMissingVariables();
                        equation.SetSolvedStatus(ErrorType.Inactive, "This equation is not active in current simulation mode");
                    }
                    else
                    {
                        ownerModelKernel.Equations.Remove(eqn);
                    }
                    sim.PrimaryKeyEquationDictionary.Remove(eqn.ObjectId);
                    owner.Revision++;
                }
            }
        }

        /// <summary>
        /// Evaluates lazily on first use and afterwards returns the stored Value. If evaluation
        /// fails, the result is false and the next call evaluates again.
        /// </summary>
        public bool LastEvaluatedValue(IModelBase owner, ISimulation sim)
        {
            if (!valueInitialized)
            {
                valueInitialized = EvaluateCondition(owner, (Simulation)sim);
            }

            return Value;
        }
        /// <summary>
        /// Maps each template argument symbol to the object the compiled expression reads. Returns
        /// null when a port argument cannot be resolved, which EvaluateCondition treats as failure.
        /// Parameters with an out-of-range index and variables absent from the model are silently
        /// left out. Condition arguments are evaluated here, and their previous values are returned
        /// through oldConditionValues so the caller can restore them.
        /// </summary>
        public static Dictionary<string, ISimObjectInConditionExpressions> CreateParameterDictionary(Condition condition, ModelKernel ownerModel, IConditionTemplate template,
            Simulation sim, out List<(IConditionInstance, bool)> oldConditionValues)
        {
            var model = ownerModel;
            var variableDictionary = new ParameterDictionary(template.ArgumentList.Count);
            oldConditionValues = null;
            foreach (var arg in template.ArgumentList)
            {
                switch (arg.argumentType)
                {
                    case ArgumentType.Parameter:
                        // A MODE argument binds to the simulation's current mode parameter when
                        // the template uses the system mode and the model has no MODE parameter of
                        // its own. A non-null condition is registered once as referencing it, by
                        // owner id and position in Conditions.
                        if (template.HasSystemModeParameterExpression && arg.symbol.Equals("MODE", StringComparison.OrdinalIgnoreCase) &&
                            model.SourceModelType.ParameterDictionary.TryGetSimObject("MODE", out IParameter _) == false)
                        {
                            if (sim == null)
                            {
                                sim = (Simulation)ownerModel.GetSimulation();
                            }
                            if (condition != null && !condition.hasAddModeReference)
                            {
                                ((ModeParameter)sim.CurrentModeParameter).AddReferencedBy(ownerModel.ObjectId, ownerModel.Conditions.IndexOf(condition));
                                condition.hasAddModeReference = true;
                            }
                            variableDictionary.Add("MODE", sim.CurrentModeParameter);
                        }
                        else
                        {
                            if (arg.index < model.Parameters.Count)
                            {
                                variableDictionary.Add(arg.symbol, model.Parameters[arg.index]);
                            }
                        }
                        break;

                    case ArgumentType.Variable:
                        // The argument index selects a variable name group, and the slot is
                        // resolved through the first type's base name. So any active alternative
                        // of that name is found.
                        var varIndex = model.GetVariableIndex(((LmModelBase)model.SourceModelType).VariableDictionary[(int)arg.index][0].OriginalSubmodelLastName);
                        if (varIndex != -1)
                        {
                            variableDictionary.Add(arg.symbol, new VariableWrapper(model, varIndex));
                        }
                        break;

                    case ArgumentType.Port:
                        if (model.Ports.Count == 0)
                        {
                            return null;
                        }

                        // The symbol holds the port name before the first '.', compared without
                        // case. For example, "In.T" matches a port named "in".
                        var port = model.Ports.FirstOrDefault((p) => p.Name.Equals(arg.symbol.Substring(0, arg.symbol.IndexOf('.')), StringComparison.OrdinalIgnoreCase));
                        if (port == null)
                        {
                            return null;
                        }

                        variableDictionary.Add(arg.symbol, port);
                        break;

                    case ArgumentType.Condition:
                        var conditionInstance = model.Conditions[(int)arg.index];
                        if (oldConditionValues == null)
                        {
                            oldConditionValues = new List<(IConditionInstance, bool)>();
                        }
                        // The value is recorded before evaluation, so EvaluateCondition can later
                        // undo this nested evaluation.
                        oldConditionValues.Add((conditionInstance, conditionInstance.Value));
                        if (sim == null)
                        {
                            sim = (Simulation)ownerModel.GetSimulation();
                        }
                        conditionInstance.EvaluateCondition(model, sim as Simulation);
                        variableDictionary.Add(arg.symbol, conditionInstance);
                        break;
                }
            }
            return variableDictionary;
        }

        /// <summary>
        /// Returns whether the result is determined. A missing function or a template error forces
        /// false but still counts as determined (true). Unresolvable arguments force false and
        /// return false.
        /// </summary>
        public bool EvaluateCondition(IModelBase owner, Simulation sim)
        {
            if (Type.Function == null || Type.HasTemplateError)
            {
                Value = false;
                return true;
            }

            var dict = CreateParameterDictionary(this, (ModelKernel)owner, Type, sim, out var oldConditionValues);
            if (dict != null)
            {
                Value = Type.Function(dict);

                // Nested conditions evaluated while building the dictionary get their earlier
                // values back, so this evaluation has no lasting effect on them.
                if (oldConditionValues != null)
                {
                    foreach (var val in oldConditionValues)
                    {
                        ((Condition)val.Item1).Value = val.Item2;
                    }
                }
            }
            else
            {
                Value = false;
                return false;
            }
            return true;
        }

        /// <summary>
        /// The Test* methods are operand callbacks from the expression evaluator. A condition
        /// instance supports only comparison with a boolean, and every other overload throws.
        /// </summary>
        public bool TestEqual(string expression, string obj)
        {
            throw new InvalidOperationException("Can't use " + obj + " string in the condition instance expression");
        }

        public bool TestEqual(string expression, double obj)
        {
            throw new InvalidOperationException("Can't use " + obj + " double in the condition instance expression");
        }

        public bool TestEqual(string expression, int obj)
        {
            throw new InvalidOperationException("Can't use " + obj + " integer in the condition instance expression");
        }

        public bool TestEqual(string expression, bool obj)
        {
            // A template flagged as circular refuses to be read as an operand.
            if (Type.HasCircularDependency)
            {
                throw new CircularDependencyException();
            }
            return this.Value == obj;
        }

        public bool TestGreaterThan(string expression, string obj)
        {
            throw new InvalidOperationException("Can't use greater than comparison with condition instance");
        }

        public bool TestGreaterThan(string expression, double obj)
        {
            throw new InvalidOperationException("Can't use greater than comparison with condition instance");
        }

        public bool TestGreaterThan(string expression, int obj)
        {
            throw new InvalidOperationException("Can't use greater than comparison with condition instance");
        }

        public bool TestGreaterThanOrEqual(string expression, string obj)
        {
            throw new InvalidOperationException("Can't use greater than or equal comparison with condition instance");
        }

        public bool TestGreaterThanOrEqual(string expression, double obj)
        {
            throw new InvalidOperationException("Can't use greater than or equal comparison with condition instance");
        }

        public bool TestGreaterThanOrEqual(string expression, int obj)
        {
            throw new InvalidOperationException("Can't use greater than or equal comparison with condition instance");
        }

        public bool TestLessThan(string expression, string obj)
        {
            throw new InvalidOperationException("Can't use less than comparison with condition instance");
        }

        public bool TestLessThan(string expression, double obj)
        {
            throw new InvalidOperationException("Can't use less than comparison with condition instance");
        }

        public bool TestLessThan(string expression, int obj)
        {
            throw new InvalidOperationException("Can't use less than comparison with condition instance");
        }

        public bool TestLessThanOrEqual(string expression, string obj)
        {
            throw new InvalidOperationException("Can't use less than or equal comparison with condition instance");
        }

        public bool TestLessThanOrEqual(string expression, double obj)
        {
            throw new InvalidOperationException("Can't use less than or equal comparison with condition instance");
        }

        public bool TestLessThanOrEqual(string expression, int obj)
        {
            throw new InvalidOperationException("Can't use less than or equal comparison with condition instance");
        }

        public bool TestNotEqual(string expression, string obj)
        {
            throw new InvalidOperationException("Can't use " + obj + " string in the condition instance expression");
        }

        public bool TestNotEqual(string expression, double obj)
        {
            throw new InvalidOperationException("Can't use " + obj + " double in the condition instance expression");
        }

        public bool TestNotEqual(string expression, int obj)
        {
            throw new InvalidOperationException("Can't use " + obj + " int in the condition instance expression");
        }

        public bool TestNotEqual(string expression, bool obj)
        {
            if (Type.HasCircularDependency)
            {
                throw new CircularDependencyException();
            }
            return this.Value != obj;
        }

        public bool TestBoolean(string expression)
        {
            if (Type.HasCircularDependency)
            {
                throw new CircularDependencyException();
            }
            return this.Value;
        }

        public int GetIntValue()
        {
            // Unlike the boolean tests, a circular dependency yields 0 here instead of throwing.
            if (Type.HasCircularDependency)
            {
                return 0;
            }
            return this.Value ? 1 : 0;
        }

        public void EvaluateCondition(IModelBase modelInstance, ISimulation sim)
        {
            // A submodel is evaluated through its first kernel. The success flag is discarded by
            // this overload.
            if (modelInstance is Submodel submodel)
            {
                modelInstance = submodel.Arr.Element[0];
            }
            EvaluateCondition(modelInstance, (Simulation)sim);
        }

        #endregion
    }
}
