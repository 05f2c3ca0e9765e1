namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
    #region Using Directives
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Parameters;
    using Variables;
    using Equations;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using SimCentral.Server.LibraryManagement.Engineering.Graphical;
    using SimCentral.Server.LibraryManagement.Engineering.Models;
    using LibraryManagement.Engineering.Equations;
    using LibraryManagement.Engineering.Fluids;
    using LibraryManagement.Engineering.Parameters;
    using LibraryManagement.Engineering.Variables;
    using LibraryManagement.Interfaces;
    using Shared;
    using Connections;
    using SimCentral.Server.SimulationBuilding.Engineering.Visitors;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using Simulations;
    using SimCentral.Server.Solver.Interfaces;
    #endregion

    /// <summary>
    /// This class has compiling methods used for updating Models and SimObjects based on the type specs defined
    /// in a Lm which is the sourceModel
    /// </summary>
    public static partial class ModelCompileMethods
    {
        /// <summary>
        /// If the SimObject parameter is a submodel array container, update its size.
        /// </summary>
        /// <param name="model">Model that requests the submodels update</param>
        /// <param name="child">SimObject submodel to be updated</param>
        /// <param name="insertedSubmodels">Collection</param>
        /// <param name="deletedSubModels">Collection</param>
        private static void CompileSubModelsArrayContainer(ModelBase model,
                                                           ISimObject child,
                                                           HashSet<ISimObject> insertedSubmodels,
                                                           HashSet<ISimObject> deletedSubModels)
        {
            // If a child is ModelInstanceContainer then resize
            // the submodels array to fit the array size.
            if (model is ModelInstance)
            {
                // Only containers inside a ModelInstance are resized. Library models never resize
                // submodel arrays here.
                var child2 = child as ModelInstanceContainer;
                if (child2 != null)
                {
                    child2.ResizeSubmodelsArray(insertedSubmodels, deletedSubModels);
                }
            }
        }

        /// <summary>
        /// Once submodels have been updated, notify modeleventhandlers via a call to IModelEventHandler.OnAddSubmodels.
        /// </summary>
        /// <param name="insertedSubmodels">list of submodels inserted.List is provided even if empty.</param>
        /// <param name="deletedSubModels">List of submodels deleted. List is provided even if empty.</param>
        private static void InvokeModelEventHandlers(IModelInstance model,
                                                    IEnumerable<ISimObject> insertedSubmodels,
                                                    IEnumerable<ISimObject> deletedSubModels)
        {
            IModelInstance[] newSubmodels;
            IModelInstance[] delSubmodels;

            // Handlers are notified only when the list is non-empty, and the additions are sent
            // before the removals.
            newSubmodels = insertedSubmodels.OfType<IModelInstance>().ToArray();
            if (newSubmodels.Length > 0)
            {
                foreach (var handler in ModelHelpers.ModelEventHandlers)
                {
                    handler.OnAddSubmodels(model, newSubmodels);
                }
            }

            delSubmodels = deletedSubModels.OfType<IModelInstance>().ToArray();
            if (delSubmodels.Length > 0)
            {
                foreach (var handler in ModelHelpers.ModelEventHandlers)
                {
                    handler.OnRemoveSubmodels(model, delSubmodels);
                }
            }
        }

        #region Region

        /// <summary>
        /// Compile the ModelInstance or LibObject to the libObject
        /// </summary>
        private static void CompilePortUpdates(ModelBase model,
                                                WorkInProgress work,
                                                LmModelBase sourceModel)
        {
            // The visitor runs only the first time a model gets its type key. Port changes on
            // models that already have a key are not applied here.
            if (NeedsToCompileUpdates(model, sourceModel))
            {
                var modelPortUpdates = new CompileUpdatesVisitor(sourceModel);
                model.Accept(modelPortUpdates);
                work.AddDirtyItem(model);
            }
        }

        /// <summary>
        /// Updates the model's ModelTypePrimaryKey when it is null.
        /// </summary>
        /// <param name="model">Model to update</param>
        /// <param name="sourceModel">Model's library object</param>
        public static bool NeedsToCompileUpdates(ModelBase model, LmModelBase sourceModel)
        {
            bool needsCompilingUpdates = false;
            // This is both a test and a side effect. The first call on an untyped model stamps the
            // key and returns true, and later calls return false.
            if (model.ModelTypePrimaryKey == null)
            {
                model.ModelTypePrimaryKey = sourceModel.PrimaryKey;
                needsCompilingUpdates = true;
            }

            return needsCompilingUpdates;
        }

        /// <summary>
        /// Compiles an object
        /// </summary>
        /// <param name="model">Model to update</param>
        /// <param name="work">Work in progress</param>
        /// <param name="sourceModel">Library model to compare</param>
        private static void CompileParameterUpdates(ModelBase model,
                                                    WorkInProgress work,
                                                    LmModelBase sourceModel)
        {
            // Parameters
            foreach (var libParameter in sourceModel.ParameterDictionary)
            {
                ISimObject simObject;
                if (model.TryGetSimObject(((NameKey)libParameter.PrimaryKey).LastName, out simObject))
                {
                    // The same name now refers to a parameter in the library while the model holds
                    // some other kind of object there. It is deleted and rebuilt, not updated, and
                    // the following revision check is skipped.
                    if (simObject is Parameter == false)
                    {
                        // when we change type of parameter, we need to
                        // remove the old parameter and create new Parameter() in simModel
                        DeleteSimObject(model, work, simObject);
                        var param = new Parameter(model, libParameter.Name, libParameter);
                        model.AddSimObject(param);
                        AddParametersInGraph(model, param);
                        continue;
                    }

                    if (simObject.SourceRevisionOutOfDate(libParameter))
                    {
                        var oldName = simObject.Name;
                        var modelParameterSync = new CompileUpdatesVisitor(libParameter);
                        simObject.Accept(modelParameterSync);
                        // work can be null on this path. The other compile paths call AddDirtyItem
                        // without checking.
                        if (work != null)
                        {
                            work.AddDirtyItem(simObject);
                        }

                        // A case-insensitive rename calls AddChild again so the model re-registers
                        // the object under its new name. A change of case alone does not count as
                        // a rename.
                        if (!string.Equals(oldName, libParameter.Name, StringComparison.OrdinalIgnoreCase))
                        {
                            model.AddChild(simObject);
                            continue;
                        }
                    }
                }
                else
                {
                    // Remove the parameter created from the same library parameter in case the parameter Id's are being changed.
                    var simParam = model.ParameterDictionary.FirstOrDefault(p => p.SourceObjectId == libParameter.ObjectId);
                    if (simParam != null)
                    {
                        model.RemoveChild(simParam);
                    }

                    // Multiport containers get no new parameters here, although the stale copy
                    // above is still removed from them.
                    if (!IsMultiportContainer(model))
                    {
                        var param = new Parameter(model, libParameter.Name, libParameter);
                        model.AddSimObject(param);
                        AddParametersInGraph(model, param);
                    }
                }
            }
        }

        /// <summary>
        /// Compile the simObject with respect to the Lib object
        /// </summary>
        /// <returns>True if compiled complete successfully, false othewise</returns>
        private static bool CompileUpdates2(ModelBase model,
                                            WorkInProgress work,
                                            ModelImplementationType targetImplementation,
                                            Tuple<ISimObject, ISimObject> element,
                                            ICompileOptions compileOptions,
                                            List<Connection> rebindList)
        {
            ISimObject simObject = element.Item1;
            ISimObject libObject = element.Item2;

            // This line checks for two cases.
            // First case, if simObject and libObject are of the same type then move to compile.
            // Second case if LibObject and simObject is LmPort then move on to compile. This scenario happens when a portTemplate is replaced with an equipment model
            if (libObject.ItemType == simObject.ItemType || IsPortConnection(libObject))
            {
                // A connection's index data can change while its revision stays the same, so
                // CheckConnectionRevision can force the update even when the revision looks
                // current.
                var connectionNeedsUpdate = false;
                // If it's an lmConnection, information like FromIndex, etc could be off
                // without telling the revision getting updated
                var libConnection = libObject as LibraryManagement.Interfaces.IConnection;
                if (libConnection != null)
                {
                    var simConnection = simObject as Connection;
                    if (simConnection != null)
                    {
                        // A connection already queued for deletion counts as compiled and needs no
                        // further work.
                        if (simConnection.MarkToBeDeleted)
                        {
                            return true;
                        }
                        connectionNeedsUpdate = simConnection.CheckConnectionRevision(libConnection);
                    }
                }

                if (simObject.SourceRevisionOutOfDate(libObject) || connectionNeedsUpdate)
                {
                    var vistorObject = new CompileUpdatesVisitor(libObject, compileOptions);
                    simObject.Accept(vistorObject);
                    if (vistorObject.RebindList != null)
                    {
                        rebindList.AddRange(vistorObject.RebindList);
                    }
                    if (libObject is LibraryManagement.Interfaces.IVariable)
                    {
                        var v = (IVariableInstance)simObject;
                        // Only state variables have a derivative variable, and it must be
                        // resynchronised whenever its variable changes.
                        if (v.VarTypeAttribute == SolverVariableType.State)
                        {
                            UpdateDerivativeVariable(model, v);
                        }
                    }

                    if (libObject is ILmEquation)
                    {
                        // An equation that has changed may now refer to different variables, so
                        // those it references are flagged stale.
                        ModelBase.SetStaleVariablesInEquation((Equation)simObject);
                    }
                    work.AddDirtyItem(simObject);
                }

                // This runs even when the revisions match, because a submodel's type key can
                // change without a change to its revision.
                UpdateSubmodelAndPort(model, work, targetImplementation, libObject, simObject, compileOptions);
            }
            else
            {
                // Items of different types, other than port connections, cannot be updated in
                // place and are replaced as a whole.
                CompileReplacement(model, work, libObject, simObject, targetImplementation);
            }
            return true;
        }

        /// <summary>
        /// Update Submodel or Port based on its compatibility with the current lib. This is required for when a submodel/ port is changed from lib.
        /// </summary>
        /// <param name="work">Work</param>
        /// <param name="targetImplementation">Target Implementation of any new child</param>
        /// <param name="libObject">Lib object containing new properties</param>
        /// <param name="simObject">Simobject to be updated</param>
        private static void UpdateSubmodelAndPort(ModelBase model,
                                                WorkInProgress work,
                                                ModelImplementationType targetImplementation,
                                                ISimObject libObject,
                                                ISimObject simObject,
                                                ICompileOptions compileOptions)
        {
            var simModel = simObject as ModelBase;
            if (simModel != null)
            {
                var libModel = libObject as LmModelBase;
                if (libModel != null)
                {
                    if (CanUpdateSubmodelOrPortOnTypeChange(simModel, libModel))
                    {
                        CompileUpdateSubmodelOnTypeChange(model, work, targetImplementation, libObject, simObject, compileOptions);
                        return;
                    }

                    // A submodel with no type key and no children has never been compiled, so it
                    // is built fully from the library model.
                    if (simModel.ModelTypePrimaryKey == null && !simModel.HaveSimObjects())
                    {
                        CompileModelForModelUpdates(simModel, libModel, work, simModel.Implementation);
                    }
                }
            }
        }

        private static bool CanUpdateSubmodelOrPortOnTypeChange(ModelBase simModel, LmModelBase libModel)
        {
            // A null key means the submodel has not been compiled yet. That case is handled by the
            // full compile, not by replacement.
            return simModel.ModelTypePrimaryKey != null && !Equals(libModel.ModelTypePrimaryKey, simModel.ModelTypePrimaryKey);
        }

        private static void CompileUpdateSubmodelOnTypeChange(ModelBase parentModel, WorkInProgress work, ModelImplementationType targetImplementation, ISimObject submodelTemplate, ISimObject submodelInstance, ICompileOptions compileOptions)
        {
            var submodel = submodelInstance as ModelBase;
            // Only submodels whose owner is in the simulation namespace are replaced.
            // Library-owned ones are left alone.
            if (submodel != null && ((NamespaceKey)submodel.Owner.PrimaryKey).InSimulationNamespace)
            {
                CompileReplacement(parentModel, work, submodelTemplate, submodelInstance, targetImplementation, compileOptions);
            }
        }

        /// <summary>
        /// Compiles a model instance to its respective library object. It adds a new item to be updated. 
        /// Then it replicates a L_ incompatible lib object with respect to required S_ object.
        /// Then finally it compiles the new item to its library object. So as a result a library property can change with this compilation 
        /// in contrast to compilation in which model properties are changed with respect to lib model.
        /// After compilation the newly created S_ object is backed up to its original position.
        /// </summary>
        /// <param name="model">Simulation Model</param>
        /// <param name="work">Work</param>
        /// <param name="libObject">lib object which is to be used for compilation</param>
        /// <param name="simObject">simModel which is to be updated</param>
        private static void CompileReplacement(ModelBase model,
                                                WorkInProgress work,
                                                ISimObject libObject,
                                                ISimObject simObject,
                                                ModelImplementationType targetImplementation)
        {
            CompileReplacement(model, work, libObject, simObject, targetImplementation, CompileOptions.Default);
        }

        internal static void CompileReplacement(ModelBase model, WorkInProgress work, ISimObject libObject, ISimObject simObject, ModelImplementationType targetImplementation, ICompileOptions compileOptions)
        {
            // Model references point to a shared definition and are never replaced from inside the
            // referencing model.
            if (IsSubmodelAModelReference(simObject))
            {
                return;
            }

            new Replacement(model, work, libObject, simObject, compileOptions).Process(targetImplementation);
        }

        internal static bool IsSubmodelAModelReference(ISimObject simObject)
        {
            var submodel = simObject as ModelBase;
            return submodel != null && submodel.IsModelReference;
        }
        #endregion

        #region Methods to support recompilation while retaining old value

        /// <summary>
        /// Restores the snapshot of variable and parameter values onto the models with the same name.
        /// </summary>
        /// <param name="sourceList">Snapshot List of the variable vales before recompile</param>
        /// <param name="insertedModelList">Latest models to retain the values.</param>
        private static void RestoreVariableAndParameterValues(List<Tuple<string, Dictionary<string, double>, Dictionary<string, object>>> sourceList,
                                                              List<ModelBase> insertedModelList)
        {
            foreach (var source in sourceList)
            {
                // Models are matched by exact, case-sensitive name. Only the first model with that
                // name receives the values, and a snapshot entry with no matching model is dropped
                // silently.
                ModelBase model = insertedModelList.FirstOrDefault(m => m.Name == source.Item1);
                if (model != null)
                {
                    RestoreVariablesValue(source.Item2, model);
                    RestoreParametersValue(source.Item3, model);
                }
            }
        }

        private static void RestoreParametersValue(Dictionary<string, Tuple<bool, object>> snapshot, ModelBase newModel)
        {
            foreach (var parameter in newModel.ParametersRecursive)
            {
                Tuple<bool, object> snapShot;
                // Snapshot keys are flattened names, so a parameter renamed or moved by the
                // recompile finds no entry and keeps its new value.
                if (snapshot.TryGetValue(parameter.FlattenName(), out snapShot))
                {
                    // The user flag is always restored, but the value only when it was user set. A
                    // parameter that was not set by the user keeps the value the recompile gave
                    // it.
                    parameter.IsSetByUser = snapShot.Item1;
                    if(parameter.IsSetByUser)
                    {
                        parameter.InstanceValue = snapShot.Item2;
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the overload above, this one copies every matched value regardless of who set it.
        /// </summary>
        private static void RestoreParametersValue(Dictionary<string, object> snapshot, ModelBase newModel)
        {
            foreach (var parameter in newModel.ParametersRecursive)
            {
                object value;
                if (snapshot.TryGetValue(parameter.FlattenName(), out value))
                {
                    parameter.InstanceValue = value;
                }
            }
        }

        private static void RestoreVariablesValuesAndSpecs(Dictionary<string, Tuple<IReadOnlyList<bool>, IReadOnlyList<bool>, bool, double,
                                                          double, bool>> snapshot, ModelBase newModel)
        {
            foreach (var variable in newModel.VariablesRecursive)
            {
                if (variable.IsScalar)
                {
                    RestoreVariableValueAndSpecsForScalar(snapshot, variable, variable.FlattenName());
                }
                else
                {
                    RestoreVariableValueAndSpecsForVector(snapshot, variable);
                }
            }
        }

        private static void RestoreVariableValueAndSpecsForVector(IReadOnlyDictionary<string, Tuple<IReadOnlyList<bool>, IReadOnlyList<bool>, bool, double,
                                                               double, bool>> snapshot, IVariableInstance variable)
        {
            foreach (IVariableData varData in variable.VariableDataList)
            {
                var flattenName = varData.FlattenNameBasedOn(variable);
                Tuple<IReadOnlyList<bool>, IReadOnlyList<bool>, bool, double, double, bool> savedVal;
                if (snapshot.TryGetValue(flattenName, out savedVal))
                {
                    // Vector counterpart of the scalar restore: each array element is matched by
                    // its own flattened name, so elements that are new after the recompile keep
                    // their fresh values while matched ones take the saved default, value,
                    // tracking and user flags.
                    varData.DefaultValue = savedVal.Item5;
                    varData.Value = savedVal.Item4;
                    varData.IsTrackingDefault = savedVal.Item6;
                    varData.IsSetByUser = savedVal.Item3;
                    if (savedVal.Item1[(int)SimulationMode.FluidFlow])
                    {
                        // The stored flag is XORed with the per-mode mask, and only when that
                        // mode's mask bit is set. Modes whose mask bit is false are left
                        // untouched, so the spec they received from the recompile stands.
                        varData.SetIsSpecifiedInMode(SimulationMode.FluidFlow, savedVal.Item2[(int)SimulationMode.FluidFlow] ^ savedVal.Item1[(int)SimulationMode.FluidFlow]);

                    }
                    if (savedVal.Item1[(int)SimulationMode.Process])
                    {
                        varData.SetIsSpecifiedInMode(SimulationMode.Process, savedVal.Item2[(int)SimulationMode.Process] ^ savedVal.Item1[(int)SimulationMode.Process]);
                    }

                    if (savedVal.Item1[(int)SimulationMode.Dynamics])
                    {
                        varData.SetIsSpecifiedInMode(SimulationMode.Dynamics, savedVal.Item2[(int)SimulationMode.Dynamics] ^ savedVal.Item1[(int)SimulationMode.Dynamics]);
                    }
                }
            }
        }

        private static void RestoreVariableValueAndSpecsForScalar(Dictionary<string, Tuple<IReadOnlyList<bool>, IReadOnlyList<bool>, bool, double,
                                                                  double, bool>> snapshot, IVariableInstance v, string flattenName)
        {
            Tuple<IReadOnlyList<bool>, IReadOnlyList<bool>, bool, double, double, bool> savedVal;
            if (snapshot.TryGetValue(flattenName, out savedVal))
            {
                // DefaultValue and Value are written before IsTrackingDefault and IsSetByUser, the
                // same order as the vector path, so the flags end up exactly as saved whatever the
                // setters do to them.
                v.DefaultValue = savedVal.Item5;
                v.Value = savedVal.Item4;
                v.IsTrackingDefault = savedVal.Item6;
                v.IsSetByUser = savedVal.Item3;
                // Both lists are indexed by the SimulationMode value cast to int, so each must
                // hold at least as many entries as the highest mode used here, or the indexer
                // throws.
                if (savedVal.Item1[(int)SimulationMode.FluidFlow])
                {
                    v.UpdateIsSpecifiedByUserInMode(SimulationMode.FluidFlow, savedVal.Item2[(int)SimulationMode.FluidFlow] ^ savedVal.Item1[(int)SimulationMode.FluidFlow]);

                }
                if (savedVal.Item1[(int)SimulationMode.Process])
                {
                    v.UpdateIsSpecifiedByUserInMode(SimulationMode.Process, savedVal.Item2[(int)SimulationMode.Process] ^ savedVal.Item1[(int)SimulationMode.Process]);
                }

                if (savedVal.Item1[(int)SimulationMode.Dynamics])
                {
                    v.UpdateIsSpecifiedByUserInMode(SimulationMode.Dynamics, savedVal.Item2[(int)SimulationMode.Dynamics] ^ savedVal.Item1[(int)SimulationMode.Dynamics]);
                }
            }
        }

        private static void RestoreVariablesValue(Dictionary<string, double> snapshot, ModelBase newModel)
        {
            foreach (IVariableInstance variable in newModel.VariablesRecursive)
            {
                double value;
                if (snapshot.TryGetValue(variable.FlattenName(), out value))
                {
                    variable.Value = value;
                }
            }
        }

        private static void RestoreVariableSpecInConnection(ModelBase model, ISimObject target)
        {
            var topModel = model.FindTopModelWithChildren();
            var variables = ((ModelBase)target).VariablesRecursive;

            // Only connections whose type is exactly the string "Variable" carry specification
            // state. They are scanned from the top model with children, so a variable of the
            // target can be linked from anywhere in that tree.
            foreach (Connection littleConnection in topModel.ConnectionsRecursive)
            {
                if (littleConnection.ConnectionType == "Variable")
                {
                    foreach (var variable in variables)
                    {
                        var from = littleConnection.FromSimObject() as IVariableInstance;
                        if (from != null)
                        {
                            var to = littleConnection.ToSimObject() as IVariableInstance;
                            if (to != null)
                            {
                                // When the from side matches and differs, the variable copies its
                                // specification and the loop over variables ends for this
                                // connection. The to side of the same connection is then not
                                // checked.
                                if ((@from.OriginalFullName == variable.OriginalFullName) && (variable.IsSpecified != @from.IsSpecified))
                                {
                                    variable.IsSpecified = @from.IsSpecified;
                                    break;
                                }
                                if ((to.OriginalFullName == variable.OriginalFullName) && (variable.IsSpecified != to.IsSpecified))
                                {
                                    variable.IsSpecified = to.IsSpecified;
                                    break;
                                }
                            }
                        }
                    }

                }
            }

        }
        #endregion


        /// <summary>
        /// This method is an entry point used from evaluation 
        /// </summary>
        public static void CompileGraphicsForConditionalIconsUpdate(WorkInProgress work,
                                                       ISimulation simulation,
                                                       string modelName)
        {
            using (new CompilingActivity(simulation))
            {
                ISimObject modelType = GetModelType(simulation, new NameKey(modelName));
                if (modelType == null)
                {
                    return;
                }

                HashSet<long> simModelList;

                // A model type with no instances in this simulation is not an error. Nothing is
                // compiled.
                if (!((ISimulationInternal)simulation).ModelTypesInSimulation.TryGetValue(modelType.ObjectId, out simModelList))
                {
                    return;
                }

                // For each sim model, compile its icons
                var model = (LmModelBase)modelType;
                foreach (var item in simModelList)
                {
                    ISimObject simObject;
                    if (simulation.PrimaryKeyDictionary.TryGetValueFromHandle(item, out simObject))
                    {
                        var modelFlowsheet = simObject as ModelBase;

                        if (modelFlowsheet != null)
                        {
                            CompileIcons(modelFlowsheet, work, model);
                            continue;
                        }
                    }
                }
            }
        }

        private static void CompileIcons(ModelBase model,
                                         WorkInProgress work,
                                         GraphicalContainer sourceModel)
        {
            IGraphicalObject graphicalObject;

            if (sourceModel.GraphicalObjectsDictionary.TryGetValue("Icons", out graphicalObject))
            {
                ICanvasGraphicalObject simGraphicalObject;
                if (model.GraphicalObjectsDictionary.TryGetValue("Icons", out simGraphicalObject))
                {
                    // The old icon is removed from both dictionaries before it is evaluated again,
                    // so the new icon can take the "Icons" name without a clash.
                    model.GraphicalObjectsDictionary.Remove("Icons");
                    model.PrimaryKeyDictionary.RemoveItem(simGraphicalObject);
                }

                model.EvaluateModelIconBasedOnConditions(graphicalObject);
                // Whether an icon existed before decides the kind of change: an existing icon is
                // reported as dirty, a first-time icon as new.
                if (simGraphicalObject != null)
                {
                    work.AddDirtyItem(model.GetCurrentIcons(graphicalObject));
                    return;
                }
                work.AddNewItem(model.GetCurrentIcons(graphicalObject));
            }
        }

        private static bool AreModelAndModelTemplateBothModelTemplateOrPortTemplate(ModelBase model, LmModelBase modelTemplate)
        {
            bool sameModeltype = false;
            // This returns true only when both are models or both are ports. Every other pairing,
            // including a mix of the two, returns false.
            if(model.Implementation == ModelImplementationType.us_Model && modelTemplate.Implementation == LmModelImplementationType.us_Model)
            {
                sameModeltype = true;
            }
            else if(model.Implementation == ModelImplementationType.us_Port && modelTemplate.Implementation == LmModelImplementationType.us_Port)
            {
                sameModeltype = true;
            }

            return sameModeltype;
        }

        /// <summary>
        /// This method checks whether on not a model is a Model Instance Container.
        /// </summary>
        public static bool IsModelInstanceContainer(ModelBase model)
        {
            return (model as ModelInstanceContainer) != null;
        }

        /// <summary>
        /// Expand all equations to account for Array elements. If one or more variables
        /// used in the equation are an array element then the original equation is
        /// marked for each corresponding array element.
        /// </summary>
        /// <param name="model">Model to do the analysis on</param>
        /// <param name="equations">Collection of equations that will be expanded. Defaults to all model equations.</param>
        public static void ExpandEquationForArrayElements(ModelBase model, bool needToSetupBaseEquation = true, IList<Equation> equations = null)
        {
            bool needToCheck = false;
            IList<EquationInstance> incompatibleEquations = new List<EquationInstance>();
            foreach (var varEquation in model.EquationDictionary)
            {
                // A null list means every equation. Otherwise only equations found by reference in
                // the list are expanded.
                if (equations == null || equations.FirstOrDefault(eq => eq == varEquation) != null)
                {
                    var equation = (EquationInstance)varEquation;
                    // The parser error state is recorded before expansion so that a change in that
                    // state can be detected afterwards.
                    var hasParserErrorBeforeArrayExpansion = equation.ErrorState.HasParserError;
                    equation.RealizeEquationArrayElements(needToSetupBaseEquation);
                    if (equation.IncompatibleArrayVariables)
                    {
                        incompatibleEquations.Add(equation);
                    }
                    equation.CheckEquationInModelInstance();
                    if (hasParserErrorBeforeArrayExpansion != equation.ErrorState.HasParserError)
                    {
                        needToCheck = true;
                    }
                }
            }

            if (incompatibleEquations.Count > 0)
            {
                // check if any of the fluidtype in varaible or parameter variables or eqn is "EncompassingFluidType" and assign 
                // the current encompasing fluidtype created. then check again to have a better chance of  resizing the fluid types for
                // the encompasing equaiton
                CompileFluidTypes(model);
                CompileParametersVariablesForFluidType(model); // first compile only those which are not in equations
                foreach (EquationInstance equation in incompatibleEquations)
                {
                    equation.RealizeEquationArrayElements(true);
                }
            }
            // One equation's expansion can resize an array that another equation has already
            // expanded. Every equation is therefore realized and checked once more.
            if (needToCheck)
            {
                // if any equation encountered parser error due to fluid expansion. The it can be corrected here on expanding again. 
                //(e.g. bug 14514, where two equations had variable of same fluid arrays being expanded and one of the equation's fluuid array wasn't expanded)
                foreach (var varEquation in model.EquationDictionary)
                {
                    var equation = (EquationInstance)varEquation;
                    equation.RealizeEquationArrayElements(needToSetupBaseEquation);
                    equation.CheckEquationInModelInstance();
                }
            }
        }

        /// <summary>
        /// Call this method to explicitly update parameters and variables with VectorType as 'Base on Fluids Defines' or 'Linked to Fluid Type' variables.
        /// </summary>
        public static void CompileParametersVariablesForFluidType(ModelBase model)
        {
            using (new CompilingActivity(model))
            {
                // Parameters are expanded first so that variables whose sizes come from fluid
                // parameters see the sizes already updated.
                model.ExpandParametersForFluidType(false);
                foreach (IVariableInstance variable in model.VariableDictionary)
                {
                    // These two cases exclude each other. A variable encompassed by fluid never
                    // takes the fluid-type-link path.
                    if (variable.VariableVectorType == ArraySupportVectorType.EncompassedByFluid)
                    {
                        ExpandVariablesForFluidType(model, variable);
                    }
                    else if (variable.HasAnyFluidTypeLinkVariable)
                    {
                        CompileFluidTypeLinkVariable(model, variable);
                    }

                    if (variable.VariableVectorType == ArraySupportVectorType.UserDefinedBasedOnName)
                    {
                        variable.VariableState.VarInstanceInternalState.ValidateAndResizeArray();
                    }
                }
                foreach (IParameterInstance parameter in model.ParameterDictionary)
                {
                    if (parameter.VectorType == ArraySupportVectorType.Encompassing || parameter.VectorType == ArraySupportVectorType.EncompassedByFluid
                         || parameter.VectorType == ArraySupportVectorType.UserDefinedBasedOnName)
                    {
                        parameter.RealizeArrayElements();
                    }
                }
            }
        }

        /// <summary>
        /// Call this method to explicitly update one variable at a time with VectorType as 'Base on Fluids Defines' or 'Linked to Fluid Type'
        /// </summary>
        public static void ExpandVariablesForFluidType(ModelBase model, IVariableInstance variable)
        {
            ArrayExpansion(model, variable, variable.CompListParameterName, variable.CurrentFluidType, variable.ArraySize);
        }

        /// <summary>
        /// Call this method to explicitly update one parameter at a time with VectorType as 'Base on Fluids Defines'
        /// </summary>
        public static void ExpandParametersForFluidType(ModelBase model, IParameterInstance parameter)
        {
            ArrayExpansion(model, parameter, parameter.CompListParameterName, parameter.CurrentFluidType, parameter.ArraySize);
        }

        private static void ArrayExpansion(ModelBase model, ISimObject simObject, string compListParameterName, IFluidType currentFluidType, int size)
        {
            FluidType fluidType = GetFluidType(model, compListParameterName);
            // The top object must be an ISimulation, otherwise the cast throws.
            IInternalFlowsheet mainFlowsheet = ((ISimulation)model.TopObject).MainFlowsheet;
            

            // Arrays are realized again when the fluid type is missing, has changed, or is behind
            // the revision recorded on the main flowsheet, or when the element count differs from
            // the number of components. For example, with size 3 and 4 components they are
            // realized again.
            if (fluidType == null || currentFluidType != fluidType || mainFlowsheet.MapOfFluidTypesRevisions[fluidType] != fluidType.Revision 
                 || size != fluidType.FluidComponentDictionary.Count)
            {
                var variableInstance = simObject as IVariableInstance;
                if (variableInstance != null)
                {
                    variableInstance.RealizeVariableArrayElements(fluidType);
                }
                else
                {
                    ((IParameterInstance)simObject).RealizeArrayElements();
                }
            }
        }

    }
}
