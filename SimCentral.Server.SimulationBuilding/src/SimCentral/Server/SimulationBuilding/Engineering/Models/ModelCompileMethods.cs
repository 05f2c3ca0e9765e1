using System;
using System.Collections.Generic;
using System.Linq;

using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Logging.Measure;
using JetBrains.Annotations;
using MoreLinq;
using Newtonsoft.Json;

using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Collections;
using SimCentral.Server.SimulationBuilding.Engineering.Connections;
using SimCentral.Server.SimulationBuilding.Engineering.Equations;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Visitors;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.LibraryManagement.Engineering.Graphical;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Engineering.ExternalEquations;
using SimCentral.Server.LibraryManagement.Interfaces;

using SimCentral.Server.Solver.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
    /// <summary>
    /// Collection of model methods for compiling
    /// </summary>
    [Obsolete("ModelCompileMethods design is deprecated in perf, there is no replacement")]
    public static partial class ModelCompileMethods
    {
        /// <summary>
        /// Epsilon used for unequal comparisons
        /// </summary>
        private const double Epsilon = 1e-10;

        /// <summary>
        /// Not used by the code shown here.
        /// </summary>
        private const int ForcedDepthOffset = 100;

        /// <summary>
        /// Compiles the given model.
        /// </summary>
        /// <param name="model"> Model to Compile</param>
        /// <param name="work"> Work in progress</param>
        public static void Compile(ModelBase model, WorkInProgress work)
        {
            Compile(model, work, CompileOptions.Default);
        }

        /// <summary>
        /// Compiles the given model.
        /// </summary>
        /// <param name="model"> Model to Compile</param>
        /// <param name="work"> Work in progress</param>
        /// <param name="compileOptions"> passing in compile options</param>
        public static void Compile([NotNull] ModelBase model, WorkInProgress work, ICompileOptions compileOptions)
        {
            using (new CompilingActivity(model))
            {
                // Deleted model types are tracked before the update, so the compile sees the
                // deletion.
                TrackModelTypeDeleted(model);

                var localModels = new SimObjectCollection();
                // The -1 passed with Add is used for every insert in this file.
                localModels.Add(model, -1);

                UpdateModels(localModels, work, null, compileOptions);

                if (compileOptions.IsLibNameChange)
                {
                    // Variable references are only rewritten when the library name changed.
                    ProcessVariableReferencesUpdate(model);
                }

                // Runs after the update so the stored revisions match the fluid types the compile
                // just used; models that are not flowsheets are ignored.
                UpdateFlowsheetMapOfFluidTypesRevisions(model);
            }
        }

        /// <summary>
        /// Compiles all the external dlls under the provided model.
        /// </summary>
        /// <param name="model">top object model</param>
        public static void CompileExternals(ModelBase model)
        {
            using (new CompilingActivity(model))
            {
                using (LogUtilities.DiagTimeReport.Measure.Block("Compile externals ", "CompileExternals"))
                {
                    var localModels = new SimObjectCollection();

                    while (model != null)
                    {
                        UpdateExternalDllInterface(model);

                        CompileExternalForDirtyParameters(model);

                        foreach (ModelBase subModel in model.AllSubmodels)
                        {
                            // with container change, submodels are lazy evaluated 
                            // we take away responsibility for from external dll update routine
                            if (!IsModelInstanceContainer(subModel))
                            {
                                localModels.Add(subModel, -1);
                            }
                        }

                        // Takes the next pending submodel, so the whole tree is walked without
                        // recursion; the loop ends when the collection is empty.
                        model = localModels.RemoveTopObject();
                    }
                }
            }
        }

        /// <summary>
        /// Compiles the given model.
        /// </summary>
        /// <param name="model"> Model to Compile</param>
        public static void UpdateModelIfParameterValuesNeedPropagation(ModelBase model)
        {
            List<Connection> directedList = FindDirectedConnectionsThatChanged(model);
            // A null result means no directed connection changed and nothing is propagated.
            if (directedList != null)
            {
                var localModels = new SimObjectCollection();
                ProcessChangedConnections(directedList, localModels, new WorkInProgress());

                UpdateModels(localModels, model);
            }
        }

        /// <summary>
        /// Collects the sim objects of the model template that have to be inserted into the model instance,
        /// and the children of the model instance that have to be deleted, based on the conditions.
        /// </summary>
        /// <param name="model"> Model Instance for which update and insert changes are compiled</param>
        /// <param name="modelTemplate"> Corresponding Model Template for which update and insert changes are compiled.</param>
        private static void GetTypeInfoChanges(ModelBase model, LmModelBase modelTemplate, ref HashSet<ISimObject> deletes, ref List<IVariable> iVars, ref List<ILmEquation> iEqs, ref List<ExternalDllInterface> iExts, ref List<IConnection> iConnects, ref List<LmModelBase> iModels, ref List<ISimObject> condOrReplaceVars)
        {
            // Multiport and instance containers are not walked; their interior is handled
            // elsewhere, so no inserts or deletes are collected.
            if (IsMultiportContainer(model) || IsModelInstanceContainer(model))
            {
                return;
            }

            var modelsToModify = new HashSet<string>();

            // Shared across all template objects so each condition is evaluated at most once per
            // model; the later re-checks pass null and are not cached.
            var cacheDependentConditionBool = new Dictionary<string, bool>();
            foreach (ISimObject modelSource in modelTemplate.SimObjects)
            {
                if (TestSimObjectCondition(model, modelSource.ConditionName, cacheDependentConditionBool))
                {
                    // realize the object in model if its not there
                    // Or
                    // need to replaced model as its changed based on condition, need to track such condition vars for dependents on recompilation..
                    if (model.TryGetSimObject(modelSource.OriginalSubmodelLastName, out var cObjOrModelToReplace))
                    {
                        // A template object with the same last name but a different source id
                        // replaces the existing child only when the existing child's own condition
                        // no longer holds; if both conditions hold, the existing child is kept.
                        if (modelSource.ObjectId != cObjOrModelToReplace.SourceObjectId
                            && !TestSimObjectCondition(model, cObjOrModelToReplace.ConditionName, null))

                        {
                            modelsToModify.Add(modelSource.OriginalSubmodelLastName);
                            UpdateInsertSimObjectCollections(ref iVars, ref iEqs, ref iExts, ref iConnects,
                                                             ref iModels, modelSource);
                            if (condOrReplaceVars == null)
                            {
                                condOrReplaceVars = new List<ISimObject>();
                            }

                            // The replaced child is remembered so an inserted variable can take
                            // over its specification and value, matched by
                            // OriginalSubmodelLastName.
                            condOrReplaceVars.Add(cObjOrModelToReplace);
                        }
                    }
                    else
                    {
                        UpdateInsertSimObjectCollections(ref iVars, ref iEqs, ref iExts, ref iConnects, ref iModels, modelSource);
                    }
                }
                else
                {
                    // A failing condition marks the name for possible deletion; the child is only
                    // deleted below if its own condition also fails.
                    modelsToModify.Add(modelSource.OriginalSubmodelLastName);
                }
            }

            foreach (ISimObject simObj in model.Children)
            {
                // Top object (overriden PortInstance) and port elements (overriden PortInstances) should not be considered for deletion.
                if (!(simObj is PortInstance childPortInstance) || !childPortInstance.IsPortElement)
                {
                    if (modelsToModify.Contains(simObj.OriginalSubmodelLastName) &&
                        !TestSimObjectCondition(model, simObj.ConditionName, null))
                    {
                        // Collections stay null until something is found, so callers can test for
                        // null instead of an empty set.
                        if (deletes == null)
                        {
                            deletes = new HashSet<ISimObject>();
                        }

                        deletes.Add(simObj);
                    }
                }
            }
        }

        public static void RebuildSimForModeChange(List<ModelBase> models, ISimulation sim)
        {
            using (new CompilingActivity(models.FirstOrDefault(a => a.TopObject != null)))
            {
                ParameterStateFluidType.StartUsingMapOfNameToFluidTypes();

                var thirdPass = new SimObjectCollection();

                var insertedConnectionsList = new List<IConnection>[models.Count];
                var deletedList = new HashSet<ISimObject>[models.Count];

                var modelsRequiringConnectionPropagate = new HashSet<ModelBase>();

                // container bucket variable to track if some inserted model type requires to update interior
                var insertedModelContainers = new Dictionary<ModelBase, int>();
                var modelsWithTopLevelVarConns = new HashSet<ModelBase>();
                var modelsRequiringEqnRecompile = new HashSet<IModelBase>(); // equations that are loaded and we inserted structurally erroneous vars
                // Note:
                // insertedModelContainers, modelsWithTopLevelVarConns are used to enforce the model ordering for the rebinding.
                // modelsRequiringEqnRecompile are used at the end to compile and bind the eqns that are structurally errored instead of running full
                // structure solaris compile path. this was there just to save performance for regular solaris runs.

                // first pass through update/insert/deletes listed in models dictionary
                // compile top-level model
                for (var i = 0; i < models.Count; i++)
                {
                    ModelBase model = models[i];

                    if (model.ModelTypePrimaryKey != null && !model.MarkToBeDeleted)
                    {
                        ISimObject typeObject = GetModelTypeSource(model, false);
                        if (typeObject == null)
                        {
                            // Only this model is skipped when it has no type source; later
                            // models, connection rebinding and equation recompiles still run.
                            continue;
                        }

                        var modelTemplate = typeObject as LmModelBase;

                        HashSet<ISimObject> deletesTo = null;
                        List<IVariable> iVars = null;
                        List<ILmEquation> iEqs = null;
                        List<ExternalDllInterface> iExts = null;
                        List<IConnection> iConnects = null;
                        List<LmModelBase> iModels = null;
                        List<ISimObject> condOrReplaceVars = null;

                        GetTypeInfoChanges(model, modelTemplate, ref deletesTo, ref iVars, ref iEqs, ref iExts, ref iConnects, ref iModels, ref condOrReplaceVars);

                        insertedConnectionsList[i] = iConnects;

                        if (deletesTo != null)
                        {
                            // Connections are kept at this point and deleted in the connection
                            // pass, after all models have had their non-connection children
                            // inserted or removed.
                            DeleteChildExceptConnectionsFromDictionary(model, deletesTo);
                            deletedList[i] = deletesTo;
                        }

                        // Variables are inserted before models and equations so that those
                        // inserted afterwards can bind to them.
                        ProcessInsertedVariablesOnSimModeChange(model, iVars, condOrReplaceVars);

                        ProcessInsertedModelsOnSimModeChange(model, iModels, modelsRequiringConnectionPropagate, insertedModelContainers, modelsWithTopLevelVarConns);

                        ProcessInsertedEquationsOnSimModeChange(model, iEqs);

                        ProcessInsertedExternalsOnSimModeChange(model, iExts);

                        ProcessIconUpdateOnSimModeChange(model, modelTemplate);

                        // if any var got inserted, we need to re-bind the eqns
                        if (iVars != null)
                        {
                            modelsRequiringEqnRecompile.Add(model);
                        }
                    }
                }

                // third pass through update connections to be inserted,
                // and add to bind them.
                var modelsToRebuildForModelConns = new HashSet<ModelBase>();
                RebuildSimModeChangeForInsertedDeletedConnections(models, thirdPass, insertedConnectionsList, deletedList, insertedModelContainers, modelsToRebuildForModelConns);

                //traverse the deleted model connection again and rebuild it as its connection methods need swap either producer or consumer
                RebuildModelsForDeletedModlConnectionsForSimModeChange(modelsToRebuildForModelConns);

                // newly inserted  model containers - whether the bucket count is non-zero requires to force 
                // rebind and rebuild the model models list, because we added disabled model type
                RebuildForInsertedModelInstanceContainerForSimModeChange(insertedModelContainers);

                // add newly inserted top model with variable connection which needs to be bind before models connections
                foreach (var model in modelsWithTopLevelVarConns)
                {
                    thirdPass.Add(model, -1);
                }

                BindConnectionsOnRebuildSimModeChange(thirdPass);

                RecompileEquationsThatHaveStructuralErrors(modelsRequiringEqnRecompile);

                // Ends the fluid-type name map opened at the start.
                ParameterStateFluidType.EndUsingMapOfNameToFluidTypes();
            }
        }

        private static void RebuildModelsForDeletedModlConnectionsForSimModeChange(HashSet<ModelBase> modelsToRebuildDueToDeletedModelConnections)
        {
            foreach (ModelBase model in modelsToRebuildDueToDeletedModelConnections)
            {
                if (model.SourceModelType != null)
                {
                    CompileModelForModelUpdates(model, model.SourceModelType as LmModelBase,
                        new WorkInProgress(), model.Implementation);
                }
            }
        }

        private static void RecompileEquationsThatHaveStructuralErrors(HashSet<IModelBase> modelsRequiringEqnRecompile)
        {
            // now compile equations that are loaded and we inserted structurally erroneous vars.
            // this was there just to save performance for regular solaris runs
            foreach (IModelBase iMB in modelsRequiringEqnRecompile)
            {
                IEnumerable<EquationInstance> eqsToRebind = iMB.GetEquations().OfType<EquationInstance>();
                foreach (EquationInstance eq in eqsToRebind)
                {
                    // Only equations whose solver equation reports a structural error are rebuilt;
                    // equations without one are left unchanged.
                    if (eq.SolnEquation?.HasStructuralError ?? false)
                    {
                        eq.RealizeEquationArrayElements(true);
                        eq.CheckEquationInModelInstance();
                    }
                }
            }
        }

        private static void ProcessIconUpdateOnSimModeChange(ModelBase model2, LmModelBase sourceModel)
        {
            IGraphicalObject graphicalObject = sourceModel.GetGraphicalObject("Icons");
            // Icons are only re-evaluated when the template's icon object has conditions.
            if (graphicalObject != null && graphicalObject.Conditions.Count > 0)
            {
                model2.EvaluateModelIconBasedOnConditions(graphicalObject);
            }
        }

        public static void InvokeModelEventHandlersOnModeChange(IEnumerable<ModelBase> models)
        {
            foreach (var model in models)
            {
                foreach (var modelEventHandler in ModelHelpers.ModelEventHandlers)
                {
                    modelEventHandler.OnSimModeChanged(model);
                }
            }
        }

        private static void RebuildForInsertedModelInstanceContainerForSimModeChange(Dictionary<ModelBase, int> insertedModelContainers)
        {
            foreach (var insertedModelContainer in insertedModelContainers)
            {
                if (insertedModelContainer.Value > 0)
                {
                    // Recompiles the container because a disabled model type was inserted into it.
                    insertedModelContainer.Key.Compile(new WorkInProgress());
                }
            }
        }

        private static void ProcessInsertedModelsOnSimModeChange(ModelBase model2, List<LmModelBase> insertedModels, HashSet<ModelBase> modelsRequiringConnectionPropagate, Dictionary<ModelBase, int> insertedModelContainers, HashSet<ModelBase> modelsWithTopLevelVarConns)
        {
            if (insertedModels != null)
            {
                foreach (LmModelBase subModel in insertedModels)
                {
                    ModelImplementationType implementationType = GetChildModelImplementationType(subModel);
                    ModelBase newModelInstance = CompileModelInsert(model2, null, implementationType, subModel);

                    if (newModelInstance is ModelInstanceContainer modelInstanceContainer)
                    {
                        // Registered with count 0; CompileConnectionInsert may raise it, which
                        // later forces a recompile of the container.
                        insertedModelContainers[modelInstanceContainer] = 0;
                    }

                    // if any of the top level model has a variable connection inside, it requires rebinding
                    // it needs to bind before bounded model connection's incoming variable is bounded on the top level model under consideration
                    if (newModelInstance != null && newModelInstance.ConnectionDictionary.Any(a => a.SystemGenerated && a.IsVariableConnection))
                    {
                        modelsWithTopLevelVarConns.Add(newModelInstance);
                    }

                    // if there are parameter connections, we need to make sure connections are propagates, 
                    // this is also to take care challenging scenario of container model to actual model.
                    if (model2.ConnectionDictionary.Any(a => a.ConnectionType == "Parameter" ||
                       a.ConnectionType == "Model"))
                    {
                        modelsRequiringConnectionPropagate.Add(model2);
                    }
                }
            }
        }

        private static void ProcessInsertedVariablesOnSimModeChange(ModelBase model2, List<IVariable> insertedVariables, List<ISimObject> condOrReplaceVars)
        {
            if (insertedVariables != null)
            {
                // Parameters are expanded for the fluid type before inserting variables so
                // fluid-vector variables can expand against them.
                model2.ExpandParametersForFluidType(false);

                foreach (IVariable iVar in insertedVariables)
                {
                    IVariableInstance insertedVariableInstance = CompileVariableInsert(model2, null, iVar, false);

                    // Fluid-vector variables are expanded per fluid type; otherwise only
                    // fluid-type link variables need compiling.
                    if (insertedVariableInstance.VariableVectorType == ArraySupportVectorType.Fluid)
                    {
                        ExpandVariablesForFluidType(model2, insertedVariableInstance);
                    }
                    else if (insertedVariableInstance.HasAnyFluidTypeLinkVariable)
                    {
                        CompileFluidTypeLinkVariable(model2, insertedVariableInstance);
                    }

                    // update cached variable.conditionname so subsequent condition evaluation calls refers correctly at times of delete states
                    IVariableInstance matchingCondOrToBeReplacedVar = null;
                    if (condOrReplaceVars != null)
                    {
                        matchingCondOrToBeReplacedVar =
                            (IVariableInstance)condOrReplaceVars.FirstOrDefault(o => (o is IVariableInstance vi) &&
                            vi.OriginalSubmodelLastName == insertedVariableInstance.OriginalSubmodelLastName);
                    }

                    // in case replacing variables upon condition evaluation, update spec
                    if (matchingCondOrToBeReplacedVar != null)
                    {
                        insertedVariableInstance.UpdateSpecificationForReplacingVariable(matchingCondOrToBeReplacedVar);
                        var x = insertedVariableInstance.VariableDataList;
                        var y = matchingCondOrToBeReplacedVar.VariableDataList;
                        // Each source item's value is copied to the element at the same position,
                        // as far as both variables have elements.
                        for (var idx = 0; idx < x.Count && idx < y.Count; idx++)
                        {
                            x[idx].Value = y[idx].Value;
                        }
                    }
                }
            }
        }

        private static void ProcessInsertedEquationsOnSimModeChange(ModelBase model2, List<ILmEquation> insertedEquations)
        {
            if (insertedEquations != null)
            {
                foreach (ILmEquation iEq in insertedEquations)
                {
                    Equation insertedEquation = CompileEquationInsert(model2, null, iEq);
                    ((EquationInstance)insertedEquation)?.RealizeEquationArrayElements(true);
                }
            }
        }

        private static void ProcessInsertedExternalsOnSimModeChange(ModelBase model2, List<ExternalDllInterface> insertedExternals)
        {
            if (insertedExternals != null)
            {
                foreach (ExternalDllInterface anExternal in insertedExternals)
                {
                    CompileExternalInsert(model2, null, anExternal);
                }
            }
        }

        private static void BindConnectionsOnRebuildSimModeChange(SimObjectCollection thirdPass)
        {
            // Models or connectors are drained from the collection in its own removal order until
            // it is empty.
            for (ModelBase model = thirdPass.RemoveTopModelOrConnector(); model != null; model = thirdPass.RemoveTopModelOrConnector())
            {
                UpdateParentConnectionsOnRebuildSimModeChange(model);
                // make top level model connections
                model.BindConnections(false);
            }
        }

        private static void UpdateParentConnectionsOnRebuildSimModeChange(ModelBase model)
        {
            // this is also required, to handle incoming variable connection situation.
            // where insert:parent connection is before the variable connection.

            foreach (Connection conn in model.ConnectionDictionary)
            {
                // Only system-generated connections that are in error are recompiled; this covers
                // an inserted parent connection placed before its variable connection.
                if (conn.SystemGenerated && conn.ConnectionError)
                {
                    CompileUpdatesVisitor.CompileConnectionUpdates(conn, conn.SourceType);
                }
            }
        }

        private static void RebuildSimModeChangeForInsertedDeletedConnections(
            List<ModelBase> models,
            SimObjectCollection thirdPass,
            List<IConnection>[] insertedConnectionsList,
            HashSet<ISimObject>[] deletedList,
            Dictionary<ModelBase, int> insertedModelContainers,
            HashSet<ModelBase> modelsToRebuildDueToDeletedModelConnections)
        {
            // Same start index as the first pass, so slot i of insertedConnectionsList and
            // deletedList always belongs to models[i].
            for (var i = 0; i < models.Count; i++)
            {
                List<IConnection> insertedConnections = insertedConnectionsList[i];
                ModelBase model = models[i];

                // Only models still registered by their own id are rebound; deleted models are
                // skipped.
                if (model.PrimaryKeyDictionary.ContainsHandle(model.ObjectId))
                {
                    thirdPass.Add(model, -1);
                }

                if (deletedList[i] != null && deletedList[i].Count != 0)
                {
                    DeleteChildFromDictionary(model, null, deletedList[i]);

                    // a deleted model connection requires a binding update, refer RebuildModelsForDeletedModlConnectionsForSimModeChange.
                    if (deletedList[i].Any(a => a is Connection c && c.IsModelConnection))
                    {
                        modelsToRebuildDueToDeletedModelConnections.Add(model);
                    }
                }

                if (insertedConnections != null && insertedConnections.Count != 0)
                {
                    foreach (IConnection connectionTemplate in insertedConnections)
                    {
                        // Internal port connectors also take the template's settings after
                        // insertion.
                        if (CompileConnectionInsert(model, connectionTemplate, insertedModelContainers, true) is
                            InternalPortConnector internalPortConnector)
                        {
                            internalPortConnector.Update(connectionTemplate);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Instantiates the given model. This should only be called once.
        /// </summary>
        /// <param name="model"> Model to Instantiate</param>
        /// <param name="work"> Operation of work</param>
        public static void Instantiate(ModelBase model, WorkInProgress work)
        {
            using (new CompilingActivity(model))
            {
                using (LogUtilities.DiagBenchmarkNoisy.Measure.Block(Stopwatches.Sws[7], LogUtilities.DiagBenchmarkReport.IsDiagnosticFlagsOn ?
                                                    ("CompileModelInstantiate for " + model.FlattenName()) : string.Empty, "Instantiate"))
                {
                    using (LogUtilities.DiagTimeReport.Measure.Block("Compile(Model Instantiate)", "Instantiate"))
                    {
                        var localModels = new SimObjectCollection();
                        localModels.Add(model, -1);

                        CompileModelsForInstantiate(localModels, work, model);

                        foreach (var modelEventHandler in ModelHelpers.ModelEventHandlers)
                        {
                            modelEventHandler.OnInstantiate(model);
                        }
                    }
                }
            }
        }

        #region Updating models

        /// <summary>
        /// Updates the given model (non-Template).
        /// </summary>
        /// <param name="changedModels"> Model that is to be Updated.</param>
        /// <param name="model"> Model that is to be based on to check if the models passed in are children of the given model.</param>
        public static void UpdateModels(SimObjectCollection changedModels, ISimObject model)
        {
            UpdateModels(changedModels, model, CompileOptions.Default);
        }

        public static void UpdateModels(SimObjectCollection changedModels, ISimObject model, ICompileOptions compileOptions)
        {
            using (new CompilingActivity(model))
            {
                var work = new WorkInProgress();
                UpdateModels(changedModels, work, null, compileOptions);
            }
        }

        /// <summary>
        /// Update model helper method (non-Template)
        /// </summary>
        /// <param name="changedModels"> Changed Model 's which needs to be updated.</param>
        /// <param name="work"> Current operation on work.</param>
        /// <param name="stopModel"> Model that is not considered for Update.</param>
        private static void UpdateModels(SimObjectCollection changedModels, WorkInProgress work, ModelBase stopModel, ICompileOptions compileOptions)
        {
            string modelNames = string.Empty;
            if (LogUtilities.DiagBenchmarkNoisy.IsDiagnosticFlagsOn)
            {
                modelNames = changedModels.ToListString();
            }

            using (LogUtilities.DiagBenchmarkNoisy.Measure.Block("Compile(UpdateModels) for " + modelNames, "UpdateModels"))
            {
                using (LogUtilities.DiagTimeReport.Measure.Block("Compile(UpdateModels)", "UpdateModels"))
                {
                    SimObjectCollection virtualModels;
                    using (LogUtilities.DiagBenchmarkNoisy.Measure.Block("Compile(ProcessSecondStep) for " + modelNames, "UpdateModels"))
                    {
                        // Order matters: models first, then equations, externals and internal
                        // ports, then variable connections on the variables that changed.
                        virtualModels = ProcessSecondStep(changedModels, work, compileOptions);
                    }

                    SimObjectCollection changedVariables;
                    using (LogUtilities.DiagBenchmarkNoisy.Measure.Block(LogUtilities.DiagBenchmarkNoisy.IsDiagnosticFlagsOn ? ("Compile(Update_Equation_InternalPort) for " + virtualModels.ToListString()) : string.Empty, "UpdateModels"))
                    {
                        changedVariables = UpdateEquationsAndExternalsAndInternalPortConnectors(virtualModels, stopModel, compileOptions);
                    }

                    SimObjectCollection remainingVirtualModels;
                    using (LogUtilities.DiagBenchmarkNoisy.Measure.Block(LogUtilities.DiagBenchmarkNoisy.IsDiagnosticFlagsOn ? ("Compile(ProcessVariableConnections) for " + changedVariables.ToListString()) : string.Empty, "UpdateModels"))
                    {
                        remainingVirtualModels = ProcessVariableConnections(changedVariables, work);
                    }

                    // Every variable of a model being replaced that is not yet recorded as
                    // totalized gets recorded, including ones a rebind left unchanged.
                    HandleModelTypeChangeForTotalizedVarsRemainedUnchanged(compileOptions);

                    ProcessModelHandlers(remainingVirtualModels);
                }
            }
        }

        private static void HandleModelTypeChangeForTotalizedVarsRemainedUnchanged(ICompileOptions compileOptions)
        {
            if (compileOptions.ModelBeingReplaced != null)
            {
                // for variables that may have been unchanged or remain totalized after rebinds
                foreach (IVariableInstance vi in compileOptions.ModelBeingReplaced.VariablesRecursive)
                {
                    if (!SystemVariableRecorder.IsTotalizedVariableRecorded(vi))
                    {
                        SystemVariableRecorder.RecordTotalizedVariable(vi, true);
                    }
                }
            }
        }

        #endregion

        public static void UpdateFlowsheetMapOfFluidTypesRevisions(ModelBase model)
        {
            var fs = model as Flowsheet;
            if (fs != null)
            {
                // The keys are copied to a list because the dictionary is changed while it is
                // iterated.
                foreach (var fluidType in fs.MapOfFluidTypesRevisions.Keys.ToList())
                {
                    fs.MapOfFluidTypesRevisions[fluidType] = fluidType.Revision;
                }
            }
        }

        /// <summary>
        /// Update the insertable sim objects by there type
        /// </summary>
        /// <param name="iVars">list of variables to be inserted</param>
        /// <param name="iEqs">list of equations to be inserted</param>
        /// <param name="iExts">list of externals to be inserted</param>
        /// <param name="iConnects">list of connections to be inserted</param>
        /// <param name="iModels">list of models to be inserted</param>
        /// <param name="typeObject">Equivalent object in Model template</param>
        private static void UpdateInsertSimObjectCollections(ref List<IVariable> iVars, ref List<ILmEquation> iEqs, ref List<ExternalDllInterface> iExts, ref List<IConnection> iConnects, ref List<LmModelBase> iModels, ISimObject typeObject)
        {
            // Item types not listed here are ignored and never inserted.
            switch (typeObject.ItemType)
            {
                case SimObject.ItemTypes.Equation:
                    if (iEqs == null) { iEqs = new List<ILmEquation>(); }
                    iEqs.Add((ILmEquation)typeObject);
                    break;
                case SimObject.ItemTypes.Model:
                    if (iModels == null) { iModels = new List<LmModelBase>(); }
                    iModels.Add((LmModelBase)typeObject);
                    break;
                case SimObject.ItemTypes.Connection:
                    if (iConnects == null) { iConnects = new List<IConnection>(); }
                    iConnects.Add((IConnection)typeObject);
                    break;
                case SimObject.ItemTypes.ExternalObject:
                    if (iExts == null) { iExts = new List<ExternalDllInterface>(); }
                    iExts.Add((ExternalDllInterface)typeObject);
                    break;
                case SimObject.ItemTypes.Variable:
                    if (iVars == null) { iVars = new List<IVariable>(); }
                    iVars.Add((IVariable)typeObject);
                    break;
            }
        }

        // multiportcontainer corresponds to a model implementation which has a port
        // which has a max count more than 1, we do NOT walk down the interior of the model

        private static bool IsMultiportContainer(ModelBase model)
        {
            // True only for a top-level port instance that allows more than one connection; port
            // elements are excluded.
            return model is PortInstance portInstance && !portInstance.IsPortElement && portInstance.IsMultiple;
        }
    }
}
