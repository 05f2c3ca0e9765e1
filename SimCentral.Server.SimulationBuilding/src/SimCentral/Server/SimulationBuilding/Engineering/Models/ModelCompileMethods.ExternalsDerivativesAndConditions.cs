/*
 * Applies changes from a library source model to a simulation model instance, and keeps that
 * model's external DLL interfaces, derivative variables and conditions in step with its source. An
 * update run goes through a fixed order: parameter updates, condition sync, evaluation of which
 * source children hold, deletes, inserts, restoring values onto re-inserted submodels, and finally
 * a ModelUpdatesProcessor pass. External interfaces are compared against the configuration and
 * parameter values found in the model and flagged through ExternalParametersDirty, which
 * CompileExternalForDirtyParameters later reads and clears before notifying each external. Model
 * types are resolved from the model's own key dictionary or a library, and their use is recorded
 * on the owning Simulation. State and derivative variable types are derived from the derivative
 * names found in each solved equation.
 */
using Ixvoto.Utilities;
using SimCentral.Server.LibraryManagement.Engineering;
using SimCentral.Server.LibraryManagement.Engineering.Conditions;
using SimCentral.Server.LibraryManagement.Engineering.Fluids;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Engineering.Parameters;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.LibraryManagement.Managers;
using SimCentral.Server.LibraryManagement.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Conditions;
using SimCentral.Server.SimulationBuilding.Engineering.Connections;
using SimCentral.Server.SimulationBuilding.Engineering.Equations;
using SimCentral.Server.SimulationBuilding.Engineering.ExternalEquations;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Engineering.Variables;
using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.Solver.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using LmAbstractCondition = SimCentral.Server.LibraryManagement.Engineering.Conditions.AbstractCondition;
using SimAbstractCondition = SimCentral.Server.SimulationBuilding.Engineering.Conditions.AbstractCondition;

namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
    public static partial class ModelCompileMethods
    {
        private static void CompileModelForModelUpdates(ModelBase model, LmModelBase sourceModel, WorkInProgress work, ModelImplementationType targetImplementation, ICompileOptions compileOptions)
        {
            // The compiling activity is disposed when the block exits, so it also covers the early
            // return for a null source.
            using (new CompilingActivity(model))
            {
                if (sourceModel == null)
                {
                    return;
                }

                // Conditions are compiled before the true-condition lookup is built, so that
                // lookup, the deletes and the inserts all see condition instances that match the
                // source.
                CompileParameterUpdates(model, work, sourceModel);
                CompileConditions(model, work, sourceModel);
                var checkConditionResult = BuildTrueConditionLowerSubmodelLastNames(model, sourceModel);
                // Deletes run before inserts and return the variable and parameter values of each
                // removed submodel, keyed by flattened name, so the restore step below can put
                // them back on submodels inserted under the same name.
                var deletedSubmodels = CompileDeletes(model, work, sourceModel, checkConditionResult);
                var insertedSubModels = CompileInserts(model, work, sourceModel, checkConditionResult);
				//Restore the name/variable/parameter refrenences to values which are created after inserted obejct are added
				//Restore only valid when  user update or insert any child
				if(insertedSubModels!=null)
					RestoreVariableAndParameterValues(deletedSubmodels, insertedSubModels);
                // The processor gets the same true-condition lookup used for the deletes and
                // inserts, so every step agrees on which source children currently apply.
                var processor =
                    new ModelUpdatesProcessor(new ModelUpdatesProcessor.Params(model, work, sourceModel, targetImplementation, compileOptions, checkConditionResult));
                processor.Process();
            }
        }

        /// <summary>
        /// Only interfaces whose config parameter is specified are examined. The configuration
        /// check runs first because it sets ExternalParametersDirty to true or false, and the
        /// parameter check afterwards can only raise the flag, never clear it.
        /// </summary>
        public static void UpdateExternalDllInterface(ModelBase model)
        {
            using (new CompilingActivity(model))
            {
                foreach (var externalDllInterface in model.ExternalDllInterfaceDictionary)
                {
                    string externalParameterName = externalDllInterface.Config;
                    if (externalDllInterface.IsConfigParameterSpecified)
                    {
                        // Null is passed as the starting config object, so when no matching
                        // FluidType or UserLib parameter resolves, the interface's config object
                        // is compared against null and cleared if it was set.
                        UpdateExternalForConfiguration(model, externalParameterName, null, externalDllInterface);

                        if (externalDllInterface.ParameterValueDictionary.Count > 0)
                        {
                            UpdateExternalForParameters(model, externalDllInterface);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The configSimObjectType argument is only a starting value; it is replaced when the named
        /// parameter is a FluidType or UserLib parameter, and the result always goes to
        /// SetConfigSimObject, even when the name is empty or the parameter is missing.
        /// </summary>
        private static void UpdateExternalForConfiguration(ModelBase model, string externalParameterName, ISimObject configSimObjectType, ExternalDllInterface childExternalDllInterface)
        {
            if (!string.IsNullOrEmpty(externalParameterName))
            {
                var parameter = FindParameter(model, externalParameterName);
                if (parameter != null)
                {
                    var parameterValue = parameter.InstanceValue as string;
                    switch (parameter.ParameterDataType)
                    {
                        case ParameterDataType.FluidType:
                            // The parameter's instance value is treated as the fluid type name; a
                            // value that is not a string becomes null through the as cast.
                            configSimObjectType = model.FindFluidType(parameterValue, true);
                            break;
                        case ParameterDataType.UserLib:
                            // For user libraries the string value is a relative path to a curve
                            // type. When found inside a Simulation, the curve's top-object name
                            // (empty if it has none), its object id and the parameter's object id
                            // are recorded together.
                            configSimObjectType = parameter.FindLibrarySimObjectTypeFromRelativePath<ICurveType>(parameterValue, null);
                            if (configSimObjectType != null)
                            {
                                var simulation = model.TopObject as Simulation;
                                if (simulation != null)
                                {
                                    var configSimObjectTopObjectName = configSimObjectType.TopObject == null ? "" : configSimObjectType.TopObject.Name;
                                    simulation.AddInstanceObjectId(configSimObjectTopObjectName, configSimObjectType.ObjectId, parameter.ObjectId);
                                }
                            }
                            break;
                    }
                }
            }
            SetConfigSimObject(childExternalDllInterface, configSimObjectType);
        }

        /// <summary>
        /// Each ParameterDictionary entry maps a key to the name of a model parameter or condition.
        /// A parameter lookup is tried first; a condition is used only when no child with that name
        /// is a Parameter.
        /// </summary>
        private static void UpdateExternalForParameters(ModelBase model, ExternalDllInterface childExternalDllInterface)
        {
            foreach (var param in childExternalDllInterface.ParameterDictionary)
            {
                var parameter = FindParameter(model, param.Value);
                if (parameter != null)
                {
                    var instantValue = parameter.InstanceValue.ToString();
                    UpdateParameterFlag(childExternalDllInterface, param, instantValue);
                }
                else
                {
                    var condition = FindConditionInstance(model, param.Value);
                    if (condition != null)
                    {
                        var instantValue = condition.Value.ToString();
                        UpdateParameterFlag(childExternalDllInterface, param, instantValue);
                    }
                }
            }
        }

        /// <summary>
        /// The current value is compared without regard to case against the value stored under the
        /// same key, so "True" and "true" do not count as a change. A difference only sets the
        /// dirty flag; equal values leave it as it is.
        /// </summary>
        private static void UpdateParameterFlag(ExternalDllInterface childExternalDllInterface, KeyValuePair<string, string> param,string instantValue)
        {
            if (!childExternalDllInterface.ParameterValueDictionary[param.Key].Equals(instantValue, StringComparison.OrdinalIgnoreCase))
            {
                    childExternalDllInterface.ExternalParametersDirty = true;
            }
        }

        /// <summary>
        /// Returns null when the model is null, when no child has that name, or when the child
        /// found is not a Parameter.
        /// </summary>
        public static Parameter FindParameter(ISimObject model, string parameterName)
        {
            if (model == null)
            {
                return null;
            }
            model.TryGetChildByName(parameterName, out ISimObject child);
            return child as Parameter;
        }

        /// <summary>
        /// Same lookup as FindParameter, but the child must be a ConditionInstance; any other child
        /// type gives null.
        /// </summary>
        public static ConditionInstance FindConditionInstance(ISimObject model, string conditionName)
        {
            if (model == null)
            {
                return null;
            }
            model.TryGetChildByName(conditionName, out ISimObject child);
            return child as ConditionInstance;
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, the test is true when the new object is
        /// non-null and its revision differs, or when the reference itself differs. Example: same
        /// object at revision 3 stored and 3 current gives false and clears dirty; revision 4
        /// current gives true. A null new object with a non-null stored one also gives true,
        /// storing revision 0 and null.
        /// </summary>
        private static void SetConfigSimObject(ExternalDllInterface externalDllInterface, ISimObject configSimObjectType)
        {
            if (configSimObjectType != null &&
                    externalDllInterface.ConfigSimObjectRevision != configSimObjectType.Revision || externalDllInterface.ConfigSimObject != configSimObjectType)
            {
                externalDllInterface.ConfigSimObjectRevision = configSimObjectType != null ? configSimObjectType.Revision : 0;
                externalDllInterface.ConfigSimObject = configSimObjectType;
                externalDllInterface.ExternalParametersDirty = true;
            }
            else
            {
                externalDllInterface.ExternalParametersDirty = false;
            }
        }

        public static void CompileExternalForDirtyParameters(ModelBase model)
        {
            CompileExternalForDirtyParameters(model, CompileOptions.Default);
        }

        /// <summary>
        /// Only State-implemented models with a non-null Externals collection are handled. The
        /// dirty flag is cleared before NotifyExternal, so one notification is sent per flagged
        /// external per call.
        /// </summary>
        public static void CompileExternalForDirtyParameters(ModelBase model, ICompileOptions compileOptions)
        {
            if (model.Externals != null && model.Implementation == ModelImplementationType.State)
            {
                foreach (var external in model.Externals)
                {
                    // We can't rely on the fact that since we got here, the compiler had to do something, so the external.ExternalParametersDirty flags will be set. 
                    // I.e. processing unrelated work items can update external dlls in incremental compilation. For that reason we also force updates of external dlls 
                    // when compiler or selected user libraries signal they have changed.
                    if (compileOptions.ThpServerUserLibChanged || (external.ExternalDllInterfaceInfo != null && external.ExternalDllInterfaceInfo.ExternalParametersDirty))
                    {
                        // ExternalDllInterfaceInfo can be null when the user-library-changed
                        // option alone forces the notification, so the flag is cleared only when
                        // the info exists.
                        if (external.ExternalDllInterfaceInfo != null)
                        {
                            external.ExternalDllInterfaceInfo.ExternalParametersDirty = false;
                        }
                        external.NotifyExternal();
                    }
                }
            }
        }

        /// <summary>
        /// Accepts either a ModelBase instance or an LmModelBase declaration; any other ISimObject
        /// makes the cast below throw InvalidCastException.
        /// </summary>
        public static ISimObject GetModelTypeSource(this ISimObject model, bool addToSimTypes = true)
        {
            ModelBase modelBase = null;
            NameKey modelTypeKey;
            if (model is ModelBase modelInstance)
            {
                modelBase = modelInstance;
                modelTypeKey = modelBase.ModelTypePrimaryKey;
            }
            else
            {
                // Not an instance, this is a submodel declaration, which is never a sim object.
                modelTypeKey = ((LmModelBase)model).ModelTypePrimaryKey;
            }
            var modelType = GetModelType(model, modelTypeKey);

            // Instance registration happens only when adding is allowed, the top object is a
            // Simulation and the type resolved. A declaration that meets all three records
            // nothing, because the inner test needs a ModelBase and the else branch is skipped.
            if (addToSimTypes && model.TopObject is Simulation attachedSimulation && modelType != null)
            {
                if (modelBase != null)
                {
                    // The instance is tied to its type by object id, and the simulation records
                    // the type's top-object name (empty if none), the type id and the instance id.
                    var instanceModelTypeTopObjectName = modelType.TopObject == null ? "" : modelType.TopObject.Name;
                    modelBase.SourceModelObjectId = modelType.ObjectId;
                    attachedSimulation.AddInstanceObjectId(instanceModelTypeTopObjectName, modelType.ObjectId, model.ObjectId);
                }
            }
            else if (model.TopObject is Simulation simulation &&
                modelTypeKey != null)
            {
                // Track the source libraries used by automations in simulations.
                simulation.LibrariesInUse.Add(modelTypeKey.FirstName);
            }

            return modelType;
        }

        /// <summary>
        /// Returns null when the key is null or the type is found nowhere. The model's own key
        /// dictionary is checked first; libraries are consulted only when that lookup misses.
        /// </summary>
        public static ISimObject GetModelType(ISimObject model, NameKey modelKey)
        {
            ISimObject modelType = null;
            if (modelKey != null && !model.PrimaryKeyDictionary.TryGetValueFromName(modelKey, out modelType))
            {
                Library modelLibrary;
                if (model.TopObject is ISimulation simulation && modelKey.InSimulationNamespace)
                {
                    // The caller's key object is changed here: its FirstName becomes the
                    // simulation name, and that change remains after the call. The simulation's
                    // first library is used, and First throws if the simulation has no libraries.
                    modelKey.FirstName = simulation.Name;
                    modelLibrary = simulation.Libraries.First();
                }
                else
                {
                    modelLibrary = LibManager.FetchLibrary(modelKey, null);
                }

                if (modelLibrary != null)
                {
                    modelLibrary.PrimaryKeyDictionary.TryGetValueFromName(modelKey, out modelType);
                }
            }
            return modelType;
        }

        /// <summary>
        /// Compiles the fluid type inserts.
        /// </summary>
        /// <param name="model"></param>
        /// <param name="source"></param>
        private static void CompileFluidTypeInsert(ModelBase model, FluidType source)
        {
            // The fluid type is added as a hidden child rather than a regular one.
            model.AddHiddenSimObject(source);
        }

        /// <summary>
        /// Gathers two lists from the current model: variables already typed State, and variables
        /// named through derivative names in solved equations. Both go to the overload below, which
        /// sets the variable types.
        /// </summary>
        public static void CreateDerivativeVariables(ModelBase model)
        {
            var variableFlattenedNameDictionary = GetVariableFlattenedNameDictionary(model);
            var stateVariablesInEquations = variableFlattenedNameDictionary.Where(v => v.Value.VarTypeAttribute == SolverVariableType.State).Select(v => v.Value).ToList();
            var existingStateVariables = FindDerivableVariables(model, variableFlattenedNameDictionary);
            CreateDerivativeVariables(model, existingStateVariables, stateVariablesInEquations);
        }

        /// <summary>
        /// Keys are flattened names compared without regard to case; when two variables flatten to
        /// the same name, the later one in VariableDictionary replaces the earlier.
        /// </summary>
        private static Dictionary<string, IVariableInstance> GetVariableFlattenedNameDictionary(ModelBase model)
        {
            var variableFlattenedNameDictionary = new Dictionary<string, IVariableInstance>(StringComparer.OrdinalIgnoreCase);
            foreach (var variable in model.VariableDictionary)
            {
                variableFlattenedNameDictionary[variable.FlattenName()] = variable;
            }
            return variableFlattenedNameDictionary;
        }

        /// <summary>
        /// Each variable in the second list is matched against the first by SolverVariable. A match
        /// keeps its State type, gets its derivative dimension synced and is removed from the first
        /// list. Without a match, a variable is set to Unknown only if no variable named
        /// d&lt;Name&gt;dt exists. Whatever is left in the first list is then set to State.
        /// </summary>
        private static void CreateDerivativeVariables(ModelBase model, List<IVariableInstance> stateVariablesInEquations, List<IVariableInstance> existingStateVariables)
        {
            foreach (var variable in existingStateVariables)
            {
                if (stateVariablesInEquations.Exists(v => v.SolverVariable == variable.SolverVariable))
                {
                    UpdateDerivativeVariable(model, variable);
                    variable.ValidateAndGetVarType();
                    stateVariablesInEquations.Remove(variable);
                }
                else
                {
                    // Example: for a variable named T the derivative looked up is dTdt; the name
                    // is case-sensitive text built from Name, not from the flattened name.
                    var derVarName = "d" + variable.Name + "dt";
                    _ = model.VariableDictionary.TryGetSimObject(derVarName, out var derVar);
                    if (derVar == null)
                    {
                        variable.VarTypeAttribute = SolverVariableType.Unknown;
                    }
                }
            }

            // new state variables must be added
            foreach (var variable in stateVariablesInEquations)
            {
                variable.VarTypeAttribute = SolverVariableType.State;
            }
        }

        /// <summary>
        /// Returns early for External models. For others, the derivative variable d&lt;Name&gt;dt
        /// of the variable passed in gets that variable's dimension, but only when it exists, is
        /// typed Derivative and the dimensions differ.
        /// </summary>
        public static void UpdateDerivativeVariable(ModelBase model, IVariableInstance derVar)
        {
            if (model.Implementation == ModelImplementationType.External)  // external models can receive this message in validation phase, but never in other times
            {
                return;
            }

            var listParName = StringUtilities.FormatWith("d{0}dt", derVar.Name);
            _ = model.VariableDictionary.TryGetSimObject(listParName, out var listVar);
            if (listVar != null && listVar.VarTypeAttribute == SolverVariableType.Derivative && listVar.Dimension != derVar.Dimension)
            {
                listVar.Dimension = derVar.Dimension;
            }
        }

        /// <summary>
        ///Identification of derivative variable from the state equation
        /// </summary>
        /// <param name="model"></param>
        /// <param name="variableFlattenedNameDictionary"></param>
        /// <returns></returns>
        private static List<IVariableInstance> FindDerivableVariables(ModelBase model, Dictionary<string, IVariableInstance> variableFlattenedNameDictionary)
        {
            // Results from all equations are concatenated without removing duplicates, so a
            // variable whose derivative appears in two equations is listed twice. Equations with
            // no solved form are skipped.
            var existingStateVariables = new List<IVariableInstance>();
            foreach (var eqn in model.EquationDictionary)
            {
                if (eqn.SolnEquation != null)
                {
                    existingStateVariables.AddRange(FindDerivableVariables(variableFlattenedNameDictionary, eqn));
                }
            }
            return existingStateVariables;
        }

        /// <summary>
        ///Return the variable instance for each of the variable name available in the derivative string
        ///"derivative_string" = "dT_idt + 0.1*dC_idt"  
        ///-->will return T_i and C_i
        /// </summary>
        /// <param name="variableFlattenedNameDictionary"></param>
        /// <param name="eqn"></param>
        /// <returns></returns>
        private static IEnumerable<IVariableInstance> FindDerivableVariables(Dictionary<string, IVariableInstance> variableFlattenedNameDictionary, Equation eqn)
        {
            // The iterator is lazy, so clearing the previous underivable list happens only when
            // enumeration begins; AddRange in the caller enumerates it at once, so the clear and
            // the rebuild happen during that call.
            eqn.SolnEquation.ClearUnderivableVariables();
            var dersInEquation = eqn.SolnEquation.DerNamesInEquation;
            if (dersInEquation != null)
            {
                foreach (var stateVariableName in dersInEquation)
                {
                    // A direct hit on the flattened name is tried first; the dictionary lookup
                    // ignores case.
                    variableFlattenedNameDictionary.TryGetValue(stateVariableName, out IVariableInstance stateVariable);

                    if (stateVariable == null)
                    {
                        // derivative variable might be an array element, so check whether any variable matches its name
                        foreach (var item in eqn.Variables)
                        {
                            // Only non-scalar variables with an empty second tuple item are
                            // considered, and the element name must match exactly, case included.
                            // On a match, the whole array variable is returned through its
                            // flattened name, not the single element.
                            if (!item.Item1.IsScalar && string.IsNullOrEmpty(item.Item2) && item.Item1.VariableDataList.Any(vdata => vdata.Name == stateVariableName))
                            {
                                variableFlattenedNameDictionary.TryGetValue(item.Item1.FlattenName(), out stateVariable);
                                if (stateVariable != null)
                                {
                                    break;
                                }
                            }
                        }
                    }

                    if (stateVariable != null)
                    {
                        yield return stateVariable;
                    }
                    else
                    {
                        // Names that resolve to no variable are recorded on the solved equation
                        // instead of being returned.
                        eqn.SolnEquation.AddUnderivableVariable(stateVariableName);
                    }
                }
            }
        }

        /// <summary>
        /// Runs in three passes whose order matters: condition instances are created or refreshed
        /// first, so the port pass can reevaluate conditions against them, and the final pass then
        /// syncs condition names and expressions on every object present in both models.
        /// </summary>
        internal static void CompileConditions(ModelBase model, WorkInProgress work, LmModelBase sourceModel)
        {
            // Ensure that all conditions in the source have a Simulation Condition equivalent.
            foreach (var condition in sourceModel.ConditionDictionary)
            {
                var conditionExists = model.TryGetSimObject(condition.Name, out var conditionInstance);
                // An existing child with the condition's name that is not a ConditionInstance
                // still counts as existing, so no new instance is created for it.
                if (conditionExists && conditionInstance is ConditionInstance && conditionInstance.SourceRevisionOutOfDate(condition))
                {
                    // A stale instance is deleted and then rebuilt from the template in the block
                    // below, rather than updated in place.
                    DeleteSimObject(model, work, conditionInstance);
                    conditionExists = false;
                }

                if (!conditionExists)
                {
                    var conditionTemplate = (ConditionTemplate)condition;
                    var newConditionInstance = CreateConditionInstance(model, conditionTemplate);
                    model.AddSimObject(newConditionInstance);
                }
            }

            // Ensure that all ports in the source have a Simulation Port equivalent.
            foreach (var portTemplate in sourceModel.PortTemplateDictionary)
            {
                // A port is inserted only when its condition holds now and no port instance
                // carries its original submodel last name; because of that check, running this
                // pass again does not insert a second port.
                if (model.IsConditionInstanceTrueOnReevaluation(portTemplate.ConditionName) && model.PortInstanceDictionary.Contains(portTemplate.OriginalSubmodelLastName) == false)
                {
                    CompileModelInsert(model, work, ModelImplementationType.StandalonePort, portTemplate);
                }
            }

            // Compile the others
            foreach (var commonElement in sourceModel.SimObjectNames)
            {
                if (model.TryGetSimObject(commonElement, out var modelSimObject))
                {
                    var sourceModelSimObject = GetSourceSimObject(model, sourceModel, modelSimObject, commonElement);
                    if (sourceModelSimObject != null)
                    {
                        CompileCondition(work, sourceModelSimObject, modelSimObject);
                    }
                }
            }
        }

        /// <summary>
        /// Condition objects are compiled only against a source that is also a condition, and their
        /// ConditionName is not copied here. Any other object takes the source's ConditionName and
        /// is marked dirty only when the name changed; a null work list skips the marking.
        /// </summary>
        private static void CompileCondition(WorkInProgress work, ISimObject sourceModelSimObject, ISimObject simObject)
        {
            string conditionName = sourceModelSimObject.ConditionName;
            if (simObject is SimAbstractCondition simCondition)
            {
                if (sourceModelSimObject is LmAbstractCondition abstractCondition)
                {
                    CompileCondition(simCondition, abstractCondition, work);
                }
            }
            else if (simObject.ConditionName != conditionName)
            {
                simObject.ConditionName = conditionName;
                work?.AddDirtyItem(simObject);
            }
        }

        /// <summary>
        /// The model may have multiple sim objects with same name.
        /// For instance, model can have multiple replaceable equation
        /// with same name with different conditions. In this function 
        /// we iterate to find the exact sim object that we need based
        /// on the condition. 
        /// It is like a overloading, where the tool find the correct
        /// overload based on some unique condition.
        /// FB:29593
        /// </summary>
        /// <param name="model"></param>
        /// <param name="sourceModel"></param>
        /// <param name="simObject"></param>
        /// <param name="commonElement"></param>
        /// <returns></returns>
        private static ISimObject GetSourceSimObject(ModelBase model,
                                                            LmModelBase sourceModel,
                                                            ISimObject simObject,
                                                            string commonElement)
        {
            // Non-replaceable objects use a plain lookup by name.
            if (simObject.IsReplaceable == false)
            {
                return sourceModel.GetSimObject(commonElement);
            }

            var sourceObjects = sourceModel.GetSimObjects(commonElement);

            // A single candidate is returned without testing its condition.
            if (sourceObjects.Count == 1)
            {
                return sourceObjects[0];
            }

            // With several candidates, the first whose condition tests true on this model wins;
            // null means none applies, and the caller then skips the object.
            return sourceObjects.FirstOrDefault(modelSimObject => TestSimObjectCondition(model, modelSimObject.ConditionName, null));
        }


        /// <summary>
        /// Only ConditionInstance destinations are updated; any other destination type is left
        /// unchanged. A source that is not a ConditionTemplate makes the cast throw
        /// InvalidCastException.
        /// </summary>
        private static void CompileCondition(SimAbstractCondition destination, LmAbstractCondition source, WorkInProgress work)
        {
            if (source == null)
            {
                throw new ArgumentException("Condition.Compile sourceCondition cannot be null");
            }

            ConditionTemplate conditionTemplate = (ConditionTemplate)source;
            if (destination is ConditionInstance conditionInstance)
            {
                conditionInstance.UpdateTemplateIfDifferent(conditionTemplate);

                // Dependent work is marked dirty only when the expression changes; a template
                // update alone adds nothing to the work list here.
                if (conditionInstance.Expression != conditionTemplate.Expression)
                {
                    conditionInstance.Expression = conditionTemplate.Expression;
                    // invalidate dependent equations.
                    work?.AddDirtyItem(destination);
                }
            }
        }

        /// <summary>
        /// Each tuple holds a deleted child model's name, its recursive variable values and its
        /// parameter instance values, both keyed by flattened name. ToDictionary throws
        /// ArgumentException if two variables or two parameters in one child share a flattened
        /// name.
        /// </summary>
        public static List<System.Tuple<string, Dictionary<string, double>, Dictionary<string, object>>> CompileDeletes(ModelBase model, WorkInProgress work, LmModelBase sourceModel, Dictionary<string, ISimObject> checkConditionResult)
        {
            var deletedElementNamesList = new HashSet<ISimObject>();
            var deletedSubmodels = new List<System.Tuple<string, Dictionary<string, double>, Dictionary<string, object>>>();
            // Children are only collected inside this loop; deleting happens after it, which keeps
            // model.Children unchanged while the lazy query over it is still being enumerated.
            foreach (var child in GetChildrenToDelete(model, checkConditionResult))
            {
                if (child is ModelBase childModel)
                {
                    var variablesWithSameName = childModel.VariablesRecursive.ToDictionary(v => v.FlattenName(), v => v.Value);
                    var parametersWithSameName = childModel.ParametersRecursive.ToDictionary(p => p.FlattenName(), p => p.InstanceValue);
                    deletedSubmodels.Add(System.Tuple.Create(child.Name, variablesWithSameName, parametersWithSameName));
                }
                // Every child goes into the set, whatever its type.
                DeleteIfItIsEquationInstance(child, deletedElementNamesList);
            }

            DeleteInvalidSubmodels(model, deletedElementNamesList, sourceModel);
            DeleteChildFromDictionary(model, work, deletedElementNamesList);
            return deletedSubmodels;
        }

        /// <summary>
        /// Only ModelInstance models are checked. Invalid array containers are added, and so are
        /// plain submodels (neither array elements nor containers) whose source declaration of the
        /// same name is a ModelType with a non-empty Dimension.
        /// </summary>
        private static void DeleteInvalidSubmodels(ModelBase model, HashSet<ISimObject> deletedElementsList, LmModelBase sourceModel)
        {
            if (!(model is ModelInstance modelInstance))
            {
                return;
            }

            foreach (var submodelArrayContainer in modelInstance.SubmodelsArrayContainers)
            {
                if (submodelArrayContainer.IsValidContainer() == false)
                {
                    deletedElementsList.Add(submodelArrayContainer);
                }
            }

            foreach (var submodel in modelInstance.ImmediateSubmodels.OfType<ModelInstance>())
            {
                if (!submodel.IsArrayElementInSubmodelsContainer() && !submodel.IsContainer())
                {
                    // The declaration is matched by exact, case-sensitive name; when none matches,
                    // the submodel is left alone.
                    var subModelDeclaration = sourceModel.AllSubmodelsDictionary.FirstOrDefault(
                                                      subModDecl => subModDecl.Name == submodel.Name);
                    if (subModelDeclaration != null)
                    {
                        if ((subModelDeclaration as ModelType) is ModelType subModelType && !string.IsNullOrEmpty(subModelType.Dimension))
                        {
                            deletedElementsList.Add(submodel);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The child is always added. The set is then passed to CompileDeletesForGraphicalObject,
        /// which receives it together with the child.
        /// </summary>
        private static void DeleteIfItIsEquationInstance(ISimObject child, HashSet<ISimObject> deletedElementsList)
        {
            deletedElementsList.Add(child);
            CompileDeletesForGraphicalObject(deletedElementsList, child);
        }

        /// <summary>
        /// The result is a deferred query over model.Children, evaluated while the caller
        /// enumerates it.
        /// </summary>
        private static IEnumerable<ISimObject> GetChildrenToDelete(ModelBase model, Dictionary<string, ISimObject> checkConditionResult)
        {
            // && binds tighter than ||. A child is deleted when its last name is absent from
            // checkConditionResult, when its item type differs (port connections excepted), or
            // when its condition name differs, even for port connections. System-created objects
            // and objects matched by IsSystemCreatedOrPridezaAddedSimObject are never deleted here.
            return model.Children.Where(o => !IsSystemCreatedOrPridezaAddedSimObject(o) &&
                                        (!checkConditionResult.TryGetValue(o.OriginalSubmodelLastName, out var valueInSource)
                                         || (!IsPortConnection(valueInSource) && valueInSource.ItemType != o.ItemType || valueInSource.ConditionName != o.ConditionName))
                                       );
        }
    }
}
