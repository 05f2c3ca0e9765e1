namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Logging;
    using SimCentral.Server.LibraryManagement.Engineering.Conditions;
    using SimCentral.Server.LibraryManagement.Engineering.ExternalEquations;
    using SimCentral.Server.LibraryManagement.Engineering.Models;
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.SimulationBuilding.Engineering.Collections;
    using SimCentral.Server.SimulationBuilding.Engineering.Connections;
    using SimCentral.Server.SimulationBuilding.Engineering.Conditions;
    using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
    using SimCentral.Server.SimulationBuilding.Engineering.Visitors;
    using AbstractCondition = SimCentral.Server.SimulationBuilding.Engineering.Conditions.AbstractCondition;

    /// <summary>
    /// ModelCompileMethods class
    /// </summary>
    public static partial class ModelCompileMethods
    {
        /// <summary>
        /// Process the model handlers
        /// </summary>
        /// <param name="modelsCompiled">The Models after they were compiled</param>
        private static void ProcessModelHandlers(SimObjectCollection modelsCompiled)
        {
            // The first item is taken with RemoveTopModel and the rest with RemoveTopObject; each
            // removed model is reported to every registered handler, top down.
            ModelBase modelToAdd = modelsCompiled.RemoveTopModel();
            // Ends when the collection is empty; a model added to it by a handler during
            // OnModelCompiled would also be reported here.
            while (modelToAdd != null)
            {
                foreach (IModelEventHandler modelHandler in ModelHelpers.ModelEventHandlers)
                {
                    modelHandler.OnModelCompiled(modelToAdd);
                }

                // Removing before the next test keeps the loop from reporting the same model
                // twice.
                modelToAdd = modelsCompiled.RemoveTopObject();
            }
        }

        /// <summary>
        /// Updates the equations, externals and internal port connectors, bottom up.
        /// </summary>
        /// <param name="thirdPass">The third pass.</param>
        /// <param name="stopModel">The stop model.</param>
        /// <param name="compileOptions">The compile options.</param>
        /// <returns>The updated models</returns>
        private static SimObjectCollection UpdateEquationsAndExternalsAndInternalPortConnectors(SimObjectCollection thirdPass, ModelBase stopModel, ICompileOptions compileOptions)
        {
            // Receives every model processed here in bottom-up order, without the stop model or
            // any models after it.
            var updatedModels = new SimObjectCollection();

            var model = thirdPass.RemoveBottomObject();
            // Holds the models that are being disconnected so they are processed after the
            // remaining models, in the order they were deferred.
            var defferModels = new Queue<ModelBase>();

            // Runs while either a queued model or a deferred one remains, so the deferred models are
            // still processed once the pass is empty.
            while (model != null || defferModels.Count > 0)
            {
                // The pass is empty, so the next deferred model is taken up now.
                if (model == null)
                {
                    model = defferModels.Dequeue();
                }
                else
                {
                    // A model being disconnected is put aside until the pass is empty, so its
                    // neighbours are updated first.
                    if (model.IsBeingDisconnected)
                    {
                        defferModels.Enqueue(model);
                        model = thirdPass.RemoveBottomObject();
                        continue;
                    }
                }

                // Models still inside the second step, and models marked for deletion, are skipped
                // entirely, and their owners are not queued from here.
                if (!ModelsBeingProcessedInSecondStep.Contains(model) && !model.MarkToBeDeleted)
                {
                    if (!compileOptions.DoNotUpdateInternalPortConnectors)
                    {
                        // Internal port connectors are refreshed before equations, since equation
                        // expansion and connection checks read the connected ports.
                        UpdateInternalPortConnectors(model);
                    }

                    UpdateEquationsAndExternalForFluidType(model, compileOptions);

                    //// just processed the stopModel stopping looking for further bottom up
                    if (model == stopModel)
                    {
                        // Leaves the loop before the stop model is added to the result or its
                        // owner is queued, so nothing above it is processed.
                        break;
                    }

                    // The owner is queued so the walk moves bottom up; it is null for a model
                    // whose owner is not a ModelBase.
                    var owner = model.Owner as ModelBase;

                    if (!(model is PortConnector))
                    {
                        // Port connectors do not push their owner, so only regular submodels drive
                        // processing of their parent.
                        thirdPass.Add(owner, -1);
                    }

                    updatedModels.Add(model, -1);

                    // Runs after equations and externals are updated, so derivative variables are
                    // made from the updated set.
                    CreateDerivativeVariables(model);
                }

                model = thirdPass.RemoveBottomObject();
            }

            return updatedModels;
        }

        /// <summary>
        /// Updates the internal port connectors.
        /// </summary>
        /// <param name="model">The model.</param>
        private static void UpdateInternalPortConnectors(ModelBase model)
        {
            // ToList takes a snapshot, so Update can change the dictionary without breaking the
            // enumeration.
            foreach (var modelConnectors in model.ModelConnectorDictionary.ToList())
            {
                if (modelConnectors is InternalPortConnector internalPortConnector)
                {
                    internalPortConnector.Update();
                }
            }
        }

        /// <summary>
        /// Updates the equations and external for fluid type
        /// </summary>
        /// <param name="model">The model</param>
        /// <param name="compileOptions">The compile options</param>
        private static void UpdateEquationsAndExternalForFluidType(ModelBase model, ICompileOptions compileOptions)
        {
            // Port connectors have no equations or externals of their own to update.
            if (model is PortConnector)
            {
                return;
            }

            // If the dimension is array elements find each equation that matches element name and
            // copy them according to the dimension if not connected else just update check connection
            // in flowsheet.PostCompileTasks.
            ExpandEquationForArrayElements(model, false, null);

            ////Update external dll interface in externals in which interface is not updated even with a fluid type change,
            UpdateExternalDllInterface(model);

            // Externals are recompiled for dirty parameters after the interface update, so they
            // see the current interface.
            CompileExternalForDirtyParameters(model, compileOptions);

            // Connections are checked last, after equations and externals have their final sizes.
            CheckConnectionsInModel(model);
        }

        /// <summary>
        /// Processes the variable references update.
        /// </summary>
        /// <param name="model">The model.</param>
        private static void ProcessVariableReferencesUpdate(ModelBase model)
        {
            // Gives the names of all submodels so variable references can be revised against the
            // current submodel set.
            var submodelNames = model.AllSubmodels.Select(item => item.Name).ToList();
            model.UpdateVariableReferencesRevision(submodelNames);
        }

        /// <summary>
        /// Process the variable connections
        /// </summary>
        /// <param name="fourthPass">The fourth phase models</param>
        /// <param name="work">The work in progress flag signal</param>
        /// <returns>The models</returns>
        private static SimObjectCollection ProcessVariableConnections(SimObjectCollection fourthPass, WorkInProgress work)
        {
            // Only model instances whose owner is a flowsheet end up here.
            var compiledModels = new SimObjectCollection();
            var model = fourthPass.RemoveTopObject();

            var dynamicModels = new SimObjectCollection();
            var outboundTempModels = new SimObjectCollection();
            // Records models already deferred once, so each model with Sequence above 1 is
            // deferred at most once and cannot loop forever.
            var addedModels = new HashSet<ModelBase>();

            while (model != null)
            {
                // Models with Sequence above 1 are put off until the main pass is empty, so
                // lower-sequence models are validated and bound first.
                if (model.Sequence > 1 && !addedModels.Contains(model))
                {
                    outboundTempModels.Add(model, -1);
                    addedModels.Add(model);
                    model = fourthPass.RemoveTopObject();
                    continue;
                }

                ValidateVariableConnections(model, work);

                model.BindConnections(false);
                dynamicModels.Add(model, -1);

                // Deferred models are taken bottom first once the main pass is empty; on their
                // second visit addedModels lets them through.
                model = fourthPass.RemoveTopObject() ?? outboundTempModels.RemoveBottomObject();
            }

            addedModels.Clear();

            model = dynamicModels.RemoveTopObject();
            while (model != null)
            {
                // Every model is validated and bound, but only model instances directly in a
                // flowsheet are returned as compiled.
                if (IsModelInstanceInFlowsheet(model))
                {
                    compiledModels.Add(model, -1);
                }

                model = dynamicModels.RemoveTopObject();
            }

            return compiledModels;
        }

        /// <summary>
        /// False for null, for owners other than a flowsheet and for containers or other
        /// non-ModelInstance types.
        /// </summary>
        private static bool IsModelInstanceInFlowsheet(IModelInstance model) => model?.Owner is IFlowsheet && model is ModelInstance;       
 
        /// <summary>
        /// Validates the variable connections and displays error message in ConfigurationManager for incompatible
        /// dimensions from and to object of connection.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="work">The work in progress flag signal</param>
        internal static void ValidateVariableConnections(ModelBase model, WorkInProgress work)
        {
            var connectionDictionary = model.ConnectionDictionary;
            var incompatibleVariables = new List<string>();

            // Cleared first so an error from an earlier compile does not remain once the
            // connections become valid.
            model.DynamicConnectionError = null;
            // Connections are collected and removed after the loop, since the dictionary cannot
            // change while it is being enumerated.
            var deletedConnections = new List<Connection>();

            foreach (Connection connection in connectionDictionary)
            {
                // Only variable connections whose two ends both resolve to variable instances are
                // checked; all others are kept unchanged.
                if (connection.ConnectionType != "Variable")
                {
                    continue;
                }

                if (!(connection.FromSimObject() is IVariableInstance variableFrom))
                {
                    continue;
                }

                if (!(connection.ToSimObject() is IVariableInstance variableTo))
                {
                    continue;
                }

                // A source type with a template error drops the connection, unless the error comes
                // from a missing model type or fluid type, which are reported elsewhere.
                if (connection.SourceType != null && connection.SourceType.HasTemplateError && !model.ModelTypeMissing && !model.HasFluidTypeMissing)
                {
                    deletedConnections.Add(connection);
                    incompatibleVariables.Add(connection.Name);
                    continue;
                }

                // A scalar/array mismatch or dimension mismatch alone does not delete the
                // connection; it is deleted only when the fluid types also differ.
                if (variableFrom.IsScalar != variableTo.IsScalar || !IsValidDimension(variableFrom, variableTo))
                {
                    if (variableFrom.CurrentFluidType != variableTo.CurrentFluidType)
                    {
                        deletedConnections.Add(connection);
                    }

                    // Reported as incompatible only when both fluid types are known and the array
                    // sizes differ; a connection with one fluid type unset is dropped without
                    // being listed.
                    if (variableFrom.CurrentFluidType != null && variableTo.CurrentFluidType != null &&
                        variableFrom.ArraySize != variableTo.ArraySize)
                    {
                        incompatibleVariables.Add(connection.Name);
                    }

                    continue;
                }
            }

            if (incompatibleVariables.Count > 0)
            {
                // For example, connections "c1" and "c2" give "Incompatible variable connections :
                // c1,c2".
                model.DynamicConnectionError = "Incompatible variable connections : {0}".FormatWith(string.Join(",", incompatibleVariables));
            }

            // Called even with an empty list.
            DeleteChildFromDictionary(model, work, deletedConnections);

            if (deletedConnections.Count > 0)
            {
                var temp = model as Connections.InternalPortConnector;
                if (temp != null)
                {
                    // Clearing the flag lets the connector connect again after its connections
                    // were removed.
                    temp.alreadyConnected = false;
                }
            }
        }

        /// <summary>
        /// Checks the for valid dimensions existing in existing model and new model of a connection.
        /// </summary>
        /// <param name="from">The from.</param>
        /// <param name="to">The to.</param>
        /// <returns>
        /// Returns valid or not valid string based upon from and to of connection.
        /// </returns>
        public static bool IsValidDimension(IVariableInstance from, IVariableInstance to)
        {
            bool okay = true;
            // Vector types must match first; only Fluid and General vectors are compared further,
            // other vector types with the same kind pass.
            if (from.VariableVectorType != to.VariableVectorType)
            {
                okay = false;
            }
            else if (from.VariableVectorType == ArraySupportVectorType.Fluid)
            {
                // Fluid vectors need both fluid types set and with the same component names; an
                // unset fluid type on either end fails.
                if (from.CurrentFluidType == null || to.CurrentFluidType == null || !from.CurrentFluidType.EqualsOrHasSameComponentNamesAs(to.CurrentFluidType))
                {
                    okay = false;
                }
            }
            else if (from.VariableVectorType == ArraySupportVectorType.General && from.Dimension != to.Dimension)
            {
                okay = false;
            }

            return okay;
        }

        /// <summary>
        /// Updates the variable connections
        /// </summary>
        /// <param name="model">The model</param>
        /// <returns>The models</returns>
        public static List<Connection> UpdateVariableConnections(ModelBase model)
        {
            // Returns the connections that binding produced or changed.
            return model.BindConnections(false);
        }

        /// <summary>
        /// Compiles the flowsheet.
        /// </summary>
        /// <param name="flowsheet">The flowsheet.</param>
        public static void CompileFlowsheet(Flowsheet flowsheet)
        {
            // Disposing the activity ends the compile for the flowsheet, even if a step throws.
            using (new CompilingActivity(flowsheet))
            {
                // Deleted model types are tracked before step three so the compile sees the
                // missing types.
                TrackModelTypeDeleted(flowsheet);
                WorkInProgress work = new WorkInProgress();
                StepThree(flowsheet, work);

                // Every submodel of the flowsheet goes through the fourth step, not only the
                // models that changed.
                SendUpdatesForCompileFlowsheet(flowsheet.AllSubmodels);
            }
        }

        /// <summary>
        /// Sends the updates for compile flowsheet.
        /// </summary>
        /// <param name="models">The models.</param>
        private static void SendUpdatesForCompileFlowsheet(IEnumerable<ModelBase> models)
        {
            var tempModels = new SimObjectCollection();
            foreach (var model in models)
            {
                tempModels.Add(model, -1);
            }

            ProcessFourthStep(tempModels);
        }

        /// <summary>
        /// Compile models for instantiate.
        /// </summary>
        /// <param name="changedModels">The changed models.</param>
        /// <param name="work">The work.</param>
        /// <param name="stopModel">The stop model.</param>
        private static void CompileModelsForInstantiate(SimObjectCollection changedModels, WorkInProgress work, ModelBase stopModel)
        {
            // The models from step two, including every submodel reached breadth first, go into
            // step three.
            SimObjectCollection secondPass = ProcessSecondStepForInitialize(changedModels, work);

            ProcessThirdStep(secondPass, work, stopModel);
        }

        /// <summary>
        /// Step two of compiling algorithm.
        /// </summary>
        /// <param name="secondPass">The second pass.</param>
        /// <param name="work">The work.</param>
        /// <returns>The Second Phase Models</returns>
        private static SimObjectCollection ProcessSecondStepForInitialize(SimObjectCollection secondPass, WorkInProgress work)
        {
            var pass = new SimObjectCollection();

            ModelBase model = secondPass.RemoveTopObject();
            while (model != null)
            {
                pass.Add(model, -1);
                // StepTwoForInitialize can add port connections to secondPass, so the loop picks
                // them up on the following passes.
                StepTwoForInitialize(model, work, secondPass);

                // Submodels are read after step two has built them, so newly created submodels are
                // included.
                foreach (ModelBase modelSub in model.BreadthFirstBrowseSubmodels)
                {
                    pass.Add(modelSub, -1);
                }

                // Continuing processing Step 2
                model = secondPass.RemoveTopObject();
            }

            return pass;
        }

        /// <summary>
        /// Step 2 of Compiling Algorithm from CompilationForConfigManager.vsd.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="work">The work.</param>
        /// <param name="secondPass">The second pass.</param>
        private static void StepTwoForInitialize(ModelBase model, WorkInProgress work, SimObjectCollection secondPass)
        {
            // Models without a model type key skip building and go straight to the flowsheet and
            // port connector checks.
            if (model.ModelTypePrimaryKey != null)
            {
                ISimObject modelTypeSource = GetModelTypeSource(model, true);

                if (modelTypeSource is LmModelBase source 
                    && !string.IsNullOrEmpty(source.ModelTypeParameter))
                {
                    // A replaceable submodel takes its type from the resolved model type parameter
                    // instead of the template.
                    modelTypeSource = ResolveModelTypeParamToModelTemplate(model, source.ModelTypeParameter, out bool allParamResolved, out bool errFound);

                    if (!allParamResolved)
                    {
                        // With unresolved parameters the model is left unchanged and its deleted
                        // flag is not updated.
                        return;
                    }                  
                }               
                
                // A missing source marks the model type as deleted, and the flag is passed up so
                // owners show the missing type.
                model.ModelTypeDeleted = modelTypeSource == null;
                model.UpdateOwnerChildrenModelTypeMissing();

                if(model.ModelTypeDeleted)
                {
                    return;
                }

                if (modelTypeSource is LmModelBase sourceModelType)
                {
                    BuildParametersAndConditionsAndPorts(model, sourceModelType);

                    // add all models, to be
                    // processed in case the new object does not have any parameter connections (file 2146)
                    ModelBase topModel = model.FindTopModelWithChildren();
                    // The top model is passed so parameter connections from every level above can
                    // be applied during the build.
                    BuildModel(model, sourceModelType, topModel);
                }
            }

            if (model is Flowsheet)
            {
                return;
            }

            if (model is PortConnector connector)
            {
                // The port connection is added before the connector is compiled, so compiling sees
                // the connection.
                AddConnectionForPortConnection(secondPass, connector);
                CompilePortConnector(work, connector);
            }
        }

        /// <summary>
        /// Builds the model.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="sourceModel">The source model.</param>
        /// <param name="topModel">The top model.</param>
        /// <param name="notInitializedModelConnections">The model connections that are not initialized yet</param>
        private static void BuildModel(ModelBase model, LmModelBase sourceModel, ModelBase topModel, IList<Connection> notInitializedModelConnections = null)
        {
            // Each build, nested ones included, runs inside its own compiling activity.
            using (new CompilingActivity(model))
            {
                WorkInProgress work = new WorkInProgress();

                // Creates the template content first; the models returned still need their own
                // build.
                List<ModelBase> needMoreInitializationModels = InitializeEmptyModel(model, work, sourceModel);
                // Parameter connections are taken from the whole top-model tree, so values set
                // above this model reach it.
                var parameterConnections = topModel.ConnectionsRecursive.Where(c => c.IsParameterConnection);
                model.ProcessParameterPropagation(parameterConnections);
                // Connections that cannot be set up yet are collected and passed down to the
                // nested builds.
                ModelConnectionMethods.PropagateModelConnectionsAndAddToNotInitializedModelConnections(model, ref notInitializedModelConnections);

                foreach (ModelBase submodel in needMoreInitializationModels)
                {
                    LmModelBase childModelType = (LmModelBase)GetModelTypeSource(submodel, true);
                    // Model references are not built, nor are submodels whose type source cannot
                    // be found.
                    if (childModelType != null && !submodel.IsModelReference)
                    {
                        BuildModel(submodel, childModelType, topModel,
                            notInitializedModelConnections);
                    }
                }

                // Icons, fluid types and curve types are compiled after all submodels are built.
                CompileIcons(model, work, sourceModel);
                CompileFluidTypes(model);
                model.UpdateMissingCurveTypes();
            }
        }

        /// <summary>
        /// Reprocesses the parameter connections for parameter instances which have new value.
        /// </summary>
        /// <param name="model">The model.</param>
        private static void ReprocessParameterConnectionsForUpdatedParamValue(ModelBase model)
        {
            var connectionDictionary = model.ConnectionDictionary;
            var parameterConnections = connectionDictionary.Where(c => c.IsParameterConnection);

            foreach (Connection connection in parameterConnections)
            {
                var parameterInstanceTo = (Parameter)connection.ConnectionTo.SimObject;
                var parameterInstanceFrom = (Parameter)connection.ConnectionFrom.SimObject;
                if (parameterInstanceTo != null && parameterInstanceFrom != null)
                {
                    // Only differing values are copied, so targets that already match are not set
                    // again.
                    if (!parameterInstanceTo.InstanceValue.Equals(parameterInstanceFrom.InstanceValue))
                    {
                        parameterInstanceTo.SetInstanceValue(parameterInstanceFrom.InstanceValue);
                    }
                }
            }
        }

        /// <summary>
        /// Find models clearNeedParamInitialize
        /// </summary>
        /// <param name="modelTypeSource">The model type source</param>
        /// <param name="target">The target object</param>
        /// <param name="needMoreInitializationModels">The need more initialization models</param>
        /// <param name="iType">The implementation type</param>
        private static void BuildParamConditionsAndGetModelsNeedMoreInitialization(ISimObject modelTypeSource, ModelBase target, List<ModelBase> needMoreInitializationModels, ModelImplementationType iType)
        {
            if (modelTypeSource is LmModelBase sourceModel)
            {
                // For a container, each option gets its own parameters and is queued for more
                // initialization; the container itself is not.
                if (target is ModelInstanceContainer tempModel)
                {
                    // Build dictionaries for all options
                    foreach (ModelInstance option in tempModel.SubModelInstances.AllValues)
                    {
                        BuildParametersAndConditionsAndPorts(option, sourceModel);

                        // If parameter connections are present from upper model to those options automatically created container containers
                        // then polymorphism submodel is created inside those options. These options needs further initialization
                        needMoreInitializationModels.Add(option);
                    }
                }
                else if (!IsMultiportContainer(target))
                {
                    BuildParametersAndConditionsAndPorts(target, sourceModel);

                    // Update the model attributes
                    if (iType == ModelImplementationType.PolymorphismContainer)
                    {
                        // A polymorphism container also takes its model attributes from the source
                        // template.
                        CompileUpdatesVisitor visitor = new CompileUpdatesVisitor(sourceModel, null);
                        target.Accept(visitor);
                    }

                    needMoreInitializationModels.Add(target);
                }

                // A replaceable submodel whose resolved source differs from its current type gets
                // its type set again.
                if (!string.IsNullOrEmpty(target.ModelTypeParameter) && modelTypeSource != target.SourceModelType)
                {
                    target.SetModelType();
                }
            }
        }

        /// <summary>
        /// Builds the parameters and conditions and ports.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="sourceModel">The source model.</param>
        private static void BuildParametersAndConditionsAndPorts(ModelBase model, LmModelBase sourceModel)
        {
            // Create scalar parameter instances for each model template parameter.
            foreach (IParameter parameter in sourceModel.ParameterDictionary)
            {
                // Scalar parameters are created before array parameters, so scalars already exist
                // when arrays are created.
                if (parameter.Scalar)
                {
                    Parameter newInstance = new Parameter(model, parameter.Name, parameter);
                    model.AddSimObject(newInstance);
                    AddParametersInGraph(model, newInstance);
                }
            }

            // Create array parameter instances for each model template parameter.
            foreach (IParameter parameter in sourceModel.ParameterDictionary)
            {
                if (!parameter.Scalar)
                {
                    Parameter newInstance = new Parameter(model, parameter.Name, parameter);
                    model.AddSimObject(newInstance);
                    AddParametersInGraph(model, newInstance);
                }
            }

            // Create condition instances for each model template condition.
            foreach (IAbstractCondition templateCondition in
                sourceModel.ConditionDictionary)
            {
                AbstractCondition abstractInstance = CreateConditionInstance(model, (ConditionTemplate)templateCondition);
                model.AddSimObject(abstractInstance);
            }

            // Create a model instance (ModelInstance, ModelInstanceContainer, PortModelReference, or
            // PortModelReferenceContainer) for each model template port. If the port is in an unknown state,
            // ignore it. If trying to add a port with an existing name, ignore it, and display a warning.
            foreach (LmModelBase modelTemplate in sourceModel.PortTemplateDictionary)
            {
                // Ports whose condition is false are not created.
                if (model.IsConditionInstanceTrue(modelTemplate.ConditionName))
                {
                    try
                    {
                        CreateAndAddChildModelToModelInstance(model, modelTemplate);
                    }
                    catch (ArgumentException)
                    {
                        // A duplicate or invalid port skips only that port; the other ports are
                        // still created.
                        LogUtilities.LogWarning("Model type has invalid/duplicate port definition");
                    }
                }
            }
        }

        /// <summary>
        /// Create a model instance (ModelInstance, ModelInstanceContainer) for based on the model type
        /// </summary>
        /// <param name="model">The model</param>
        /// <param name="childModel">The model type</param>
        /// <returns>Model based of the childModel</returns>
        private static ModelBase CreateAndAddChildModelToModelInstance(ModelBase model, LmModelBase childModel)
        {
            ModelBase submodel;
            // The implementation type comes from the port or submodel template, not from its
            // resolved model type.
            ModelImplementationType type = GetChildModelImplementationType(childModel);

            // First we have to check for the model reference, e.g model type contain a valid
            // reference so use this model else look for the resolved model
            ISimObject modelTypeSource = null;

            if (childModel.ModelTypePrimaryKey != null)
            {
                // Templates without a model type key skip the lookup and go to the
                // replaceable-parameter branch.
                modelTypeSource = GetModelTypeSource(childModel, true);
            }

            if (modelTypeSource != null)
            {
                //// For Model Reference, we dont have to clear the params
                submodel = ModelFactory.CreateEmptyModel(
                    model,
                    childModel.OriginalSubmodelLastName,
                    childModel,
                    type,
                    false,
                    true);
                model.AddSimObject(submodel);
            }
            else
            {
                LmModelBase tempModel = childModel;
                if (!string.IsNullOrEmpty(childModel.ModelTypeParameter))
                {
                    // A replaceable submodel uses the resolved template; if it resolves to null
                    // the declared template is used instead.
                    LmModelBase resolvedModel = ResolveModelTypeParamToModelTemplate(model, childModel.ModelTypeParameter, out bool allParamResolved, out bool errFound);
                    if (!allParamResolved)
                    {
                        // Returns null when parameters are unresolved, so callers must handle a
                        // null submodel.
                        return null;
                    }
                    else
                    {
                        if (resolvedModel != null)
                        {
                            tempModel = resolvedModel;
                        }
                    }
                }

                submodel = ModelFactory.CreateModel(
                    model,
                    childModel.OriginalSubmodelLastName,
                    tempModel,
                    type,
                    true,
                    (ILmModelBase)null);

                // The parameter name is copied from the template, not the resolved one, so the
                // submodel stays replaceable.
                submodel.ModelTypeParameter = childModel.ModelTypeParameter;
                model.AddSimObject(submodel);

                // if the Model Type contains a deleted MT, we want the Container to appear red.
                SetErrorOnFlowsheetForReplacbleSubmodel(submodel);
            }

            return submodel;
        }

        /// <summary>
        /// Sets the error on flowsheet if modelTarget is replaceable submodel and its MT not found in database.
        /// </summary>
        /// <param name="modelTarget">The model target.</param>
        private static void SetErrorOnFlowsheetForReplacbleSubmodel(ModelBase modelTarget)
        {
            if (!string.IsNullOrEmpty(modelTarget.ModelTypeParameter))
            {
                IInternalFlowsheet flowsheet = modelTarget.MainFlowsheet();

                // Only a replaceable submodel with a missing type marks the flowsheet, so the
                // flowsheet shows the error on its children.
                if (flowsheet != null && modelTarget.ModelTypeMissing)
                {
                    ((ModelBase)flowsheet).ChildrenModelTypeMissing = true;
                }
            }
        }

        /// <summary>
        /// Initializes the empty model.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="work">The work.</param>
        /// <param name="sourceModel">The source model.</param>
        /// <returns>Return List of ModelBase</returns>
        private static List<ModelBase> InitializeEmptyModel(ModelBase model, WorkInProgress work, LmModelBase sourceModel)
        {
            //// Remove the submodels with false condition
            List<ModelBase> needMoreInitializationModels = new List<ModelBase>();
            // Only template objects whose conditions are true are collected, keyed by their
            // lower-case last name.
            Dictionary<string, ISimObject> condValModels = BuildTrueConditionLowerSubmodelLastNames(model, sourceModel);

            List<IVariable> variables = new List<IVariable>();
            List<ILmEquation> equations = new List<ILmEquation>();
            List<ExternalDllInterface> externals = new List<ExternalDllInterface>();
            List<IConnection> insertedConnections = new List<IConnection>();
            var tempSubmodels = new List<LmModelBase>();

            // The objects are conveniently sorted by ItemType, so first update all elements of the same item type
            // at a time. This allows us to generate the insert statements more easily.
            foreach (ISimObject simObject in condValModels.Values)
            {
                switch (simObject.ItemType)
                {
                    case SimObject.ItemTypes.Variable:
                        variables.Add((IVariable)simObject);
                        break;

                    case SimObject.ItemTypes.Equation:
                        equations.Add((ILmEquation)simObject);
                        break;

                    case SimObject.ItemTypes.ExternalDllInterface:
                        externals.Add((ExternalDllInterface)simObject);
                        break;

                    case SimObject.ItemTypes.VariableConnection:
                        insertedConnections.Add((IConnection)simObject);
                        break;
                    case SimObject.ItemTypes.Parameter:
                        break;
                    case SimObject.ItemTypes.AbstractCondition:
                        break;
                    case SimObject.ItemTypes.ModelReference:
                        break;
                    case SimObject.ItemTypes.PortConnector:
                        break;

                    // Any other item type is taken to be a submodel template; the cast fails if it
                    // is not an LmModelBase.
                    default:
                        bool allParamResolved = true;
                        if (!string.IsNullOrEmpty(((LmModelBase)simObject).ModelTypeParameter))
                        {
                            LmModelBase temp = ResolveModelTypeParamToModelTemplate(model,
                                ((LmModelBase)simObject).ModelTypeParameter, out allParamResolved, out bool errFound);
                            if (temp != null)
                            {
                                ((LmModelBase)simObject).ModelTypePrimaryKey = (NameKey)temp.PrimaryKey;
                            }
                        }

                        // At the time of compile we are not creating polymorphism container and its options
                        // so we need not take care of deleted polymorphism container
                        if (allParamResolved)
                        {
                            tempSubmodels.Add((LmModelBase)simObject);
                        }

                        break;
                }
            }

            // Update all the variables first so any equations in parameters dictionaries will be properly sized.
            foreach (IVariable variable in variables)
            {
                CompileVariableInsert(model, work, variable, false);
            }

            // Update all the equations second so we can check submodels dictionaries all the way down for connections
            // that have been overridden
            foreach (ILmEquation equation in equations)
            {
                CompileEquationInsert(model, work, equation);
            }

            // Externals are created after equations and before the template externals are
            // inserted.
            model.CreateExternals();

            // Update all the externals third so we can check all the elements (non inlined and AEs) for connections
            foreach (ExternalDllInterface external in externals)
            {
                CompileExternalInsert(model, work, external);
            }

            // Submodels are created before connections, so every connection end exists when
            // connections are inserted.
            CompileSubmodelsInsert(model, tempSubmodels, needMoreInitializationModels);

            // Update all the connections last so we know the responsible direction
            foreach (IConnection connection in insertedConnections)
            {
                CompileConnectionInsert(model, connection, null, false);
            }

            return needMoreInitializationModels;
        }

        /// <summary>
        /// Compile submodels insert
        /// </summary>
        /// <param name="model">The model</param>
        /// <param name="insertedModels">The submodels</param>
        /// <param name="needMoreInitializationModels">The submodels which needs more init to create sub models</param>
        private static void CompileSubmodelsInsert(
            ModelBase model, List<LmModelBase> insertedModels, List<ModelBase> needMoreInitializationModels)
        {
            foreach (LmModelBase modelTemplate in insertedModels)
            {
                try
                {
                   // If parameter connections are present from upper model to option models then
                    // poliomorphism option created in model needs to be added to need more init 
                    // models.
                    ModelImplementationType type = GetChildModelImplementationType(modelTemplate);
                    
                    ISimObject modelTypeSource = GetModelTypeSource(modelTemplate, true);

                    ISimObject oldPoliomorphismContainer = null;
                    if (type == ModelImplementationType.PolymorphismContainer)
                    {
                        // An existing polymorphism container with the same name is reused instead
                        // of created again.
                        model.TryGetSimObject(modelTemplate.OriginalSubmodelLastName,
                            out oldPoliomorphismContainer);
                    }

                    ModelBase newModel = oldPoliomorphismContainer == null ? 
                        CreateAndAddChildModelToModelInstance(model, modelTemplate)
                        : (ModelBase)oldPoliomorphismContainer;

                    if (newModel != null)
                    {
                        BuildParamConditionsAndGetModelsNeedMoreInitialization(modelTypeSource, newModel,
                            needMoreInitializationModels, type);
                    }
                }
                catch (ArgumentException)
                {
                    // An invalid or duplicate submodel skips only that template; the rest are
                    // still inserted.
                    LogUtilities.LogWarning("Model type has invalid/duplicate submodel definition");
                }
            }
        }

        /// <summary>
        /// Check connected models
        /// </summary>
        /// <param name="sourceModel">The Model type</param>
        /// <param name="modelConnections">The model connections</param>
        /// <returns>Return true, whether model has connections</returns>
        internal static bool CheckConnectedModels(ILmModelBase sourceModel, IEnumerable<Connection> modelConnections)
        {
            // Compares names ignoring case; for example "Pump" matches the connection end "pump".
            if (modelConnections.Any())
            {
                foreach (Connection sourceConnections in
                    modelConnections)
                {
                    if (sourceModel.Name.Equals(
                        sourceConnections.ConnectionTo.NameKey.Name,
                        StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Step two of compiling algorithm.
        /// </summary>
        /// <param name="secondPass">The second pass.</param>
        /// <param name="work">The work.</param>
        /// <param name="compileOptions">The compile options.</param>
        /// <returns>The Second Phase Models</returns>
        private static SimObjectCollection ProcessSecondStep(SimObjectCollection secondPass, WorkInProgress work, ICompileOptions compileOptions)
        {
            var pass2_4 = new SimObjectCollection();

            ModelBase model2 = secondPass.RemoveTopObject();
            while (model2 != null)
            {
                // Model references are skipped and do not appear in the step two result.
                if (model2.IsModelReference)
                {
                    model2 = secondPass.RemoveTopObject();
                    continue;
                }

                // Marks the model as in progress so the bottom-up pass leaves it alone until step
                // two finishes it.
                ModelsBeingProcessedInSecondStep.Add(model2);
                // The parameter count before StepTwo is kept to detect whether the step changed
                // the parameter list.
                int countParams = model2.ParameterDictionary.Count;
                var changedConnections = StepTwo(model2, work, compileOptions, secondPass);

                if (changedConnections != null)
                {
                    ProcessChangedConnections(changedConnections, secondPass, work);
                }

                if (DidSubmodelChangeItsParameterList(model2, countParams))
                {
                    var parent = (ModelBase)model2.Owner;

                    // A changed parameter list requeues the parent with a forced depth offset so
                    // it is compiled again.
                    secondPass.Add(parent, ForcedDepthOffset);
                    AddPortInstanceConnector(secondPass, model2);
                }

                // Files 2047 and 2219 contains more about why this is here.
                AddNonContainers(secondPass, model2);

                pass2_4.Add(model2, -1);

                // Removed only after the model is added to the result, so the bottom-up pass can
                // process it afterwards.
                ModelsBeingProcessedInSecondStep.Remove(model2);

                model2 = secondPass.RemoveTopObject();
            }

            return pass2_4;
        }

        /// <summary>
        /// Adds the nonContainers to second pass
        /// </summary>
        /// <param name="secondPass">The second pass</param>
        /// <param name="model2">The model to process</param>
        private static void AddNonContainers(SimObjectCollection secondPass, ModelBase model2)
        {
            ////Add any submodels that are not model instance containers
            ////Otherwise some models with Init methods will not be called on load. For file 2047.
            ////With model reference containers we must add the submodels.
            foreach (ModelBase submodel in model2.AllSubmodels)
            {
                // Model instance containers are not queued here; other submodels, model reference
                // containers included, are.
                if (!IsModelInstanceContainer(submodel))
                {
                    secondPass.Add(submodel, -1);
                }
            }
        }

    }
}
