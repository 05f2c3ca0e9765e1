namespace SimCentral.Server.LibraryManagement.Engineering.Models
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using SimCentral.Server.LibraryManagement.Engineering.Collections;
    using SimCentral.Server.LibraryManagement.Engineering.Conditions;
    using SimCentral.Server.LibraryManagement.Engineering.Connections;
    using SimCentral.Server.LibraryManagement.Engineering.CustomMessages;
    using SimCentral.Server.LibraryManagement.Engineering.Equations;
    using SimCentral.Server.LibraryManagement.Engineering.ExternalEquations;
    using SimCentral.Server.LibraryManagement.Engineering.Fluids;
    using SimCentral.Server.LibraryManagement.Engineering.Graphical;
    using SimCentral.Server.LibraryManagement.Engineering.Groups;
    using SimCentral.Server.LibraryManagement.Engineering.Parameters;
    using SimCentral.Server.LibraryManagement.Engineering.Variables;
    using SimCentral.Server.LibraryManagement.Engineering.Visitors;
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.LibraryManagement.Managers;
    using SimCentral.Server.LibraryManagement.Shared;
    using SimCentral.Server.Shared;
    using SimCentral.Server.Solver.Interfaces;
    using Ixvoto.Math.Graph;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Errors;
    using static Ixvoto.Utilities.Utilities.Extensions;

    /// <summary>
    /// This class is code that is executed by the library manager before sending updated information  down to the simulation engine.
    /// It is kind of like intermediate compilation.
    /// </summary>
    public static class ModelCompileMethods
    {
        /// <summary>
        /// Gets or sets the session service.
        /// </summary>
        /// <value>
        /// The session service.
        /// </value>
        public static ICommunication SessionService { get; set; }

        /// <summary>
        /// Compiles including the model type itself as well as all submodel types in the model recursively
        /// </summary>
        /// <param name="model">Model being compiled</param>
        /// <param name="work">Work in progress object which will be returned to client</param>
        public static void Compile(LmModelBase model, WorkInProgress work)
        {
            Compile(model, work, false);
        }

        public static void Compile(LmModelBase model, WorkInProgress work, bool isLibNameChange)
        {
            // Used for first pass
            var firstPass = new SimObjectCollection();
            // Compilation always starts from a queue holding just this model. Submodels are added
            // as the walk descends.
            firstPass.Add(model);

            // Make the changes, must not make any changes that require access to submodel or port
            CompileModels(firstPass, work, null, isLibNameChange);
        }

        /// <summary>
        /// Compiles including the model type itself as well as all submodel types in the model recursively
        /// </summary>
        /// <param name="model">Model being compiled</param>
        /// <param name="work">Work in progress object which will be returned to client</param>
        public static void Instantiate(LmModelBase model, WorkInProgress work)
        {
            // Used for first pass
            var firstPass = new SimObjectCollection();
            firstPass.Add(model);

            // Make the changes, must not make any changes that require access to submodel or port
            CompileModelsForInstantiate(firstPass, work, model);
        }

        /// <summary>
        /// Compiles the models.
        /// </summary>
        /// <param name="changedModels">The changed models.</param>
        public static void CompileModels(SimObjectCollection changedModels)
        {
            var work = new WorkInProgress();
            // Make the changes, must not make any changes that require access to submodel or port
            CompileModels(changedModels, work, null);

            // SessionService must be set before this overload is called, because the result is
            // sent straight to the client.
            SessionService.SendUpdate(work);
        }

        private static void CompileModels(SimObjectCollection changedModels, WorkInProgress work, LmModelBase stopModel, bool isLibNameChange = false)
        {
            // The second step must finish first. The bottom-up third step works only on the models
            // the second step put into its result, and it needs model types already resolved.
            ProcessThirdStep(ProcessSecondStep(changedModels, work, isLibNameChange), work, stopModel);
        }
        
        private static void CompileModelsForInstantiate(SimObjectCollection changedModels, WorkInProgress work, LmModelBase stopModel, bool isLibNameChange = false)
        {
            ProcessThirdStep(ProcessSecondStep(changedModels, work, isLibNameChange), work, stopModel);
        }

        private static SimObjectCollection ProcessSecondStep(SimObjectCollection secondPass, WorkInProgress work, bool isLibNameChange = false)
        {
            var thirdPass = new SimObjectCollection();
            LmModelBase model;

            // Go thru models top down, validating models and adding them to the second pass
            model = secondPass.RemoveTopObject();
            LmModelBase prevModel = null;
            var i = 0;
            // The flag is reset on the first model before the walk, so a loop reported in an
            // earlier compile does not stick once the tree is fixed.
            model.HasCircularDependencyOnAnotherSubmodel = false;
            while (model != null)
            {

                // If the model is bigger than 10 levels, it has circular dependency
                if (i > NumberOfSubmodelLevelsSupported)
                {
                    model.HasCircularDependencyOnAnotherSubmodel = true;
                    return thirdPass;
                }

                if (model == null)
                {
                    break;
                }

                StepTwo(model, work, isLibNameChange, secondPass);

                // Children are queued after their parent is processed, which gives the top-down
                // order that StepTwo relies on.
                foreach (LmModelBase child in model.Children.OfType<LmModelBase>())
                {
                    secondPass.Add(child);
                }

                // Submodel declarations are checked top down but never enter the bottom-up pass,
                // so StepThree does not run on them directly.
                if (!model.IsSubmodelDeclaration)
                {
                    thirdPass.Add(model);
                }

                model = secondPass.RemoveTopObject();

                if (i == 0)
                {
                    prevModel = model;
                    i++;
                }
                else if (model == prevModel)
                {
                    i++;
                }
            }

            return thirdPass;
        }

        private static void ProcessThirdStep(SimObjectCollection thirdPass, WorkInProgress work, LmModelBase stopModel)
        {
            // Third Pass - bottom up for things that need things below them in the model tree
            for (LmModelBase model = thirdPass.RemoveBottomObject(); model != null; model = thirdPass.RemoveBottomObject())
            {
                // Each model is processed before its owner is queued. Ancestors therefore see the
                // results of everything below them.
                StepThree(model, work);

                // The walk up stops at the stop model, so ancestors above it are not recompiled.
                // With a null stop model the walk continues while owners keep being models.
                if (model == stopModel)
                {
                    break;
                }

                var owner = model.Owner as LmModelBase;

                thirdPass.Add(owner);
            }
        }

        /// <summary>
        /// Steps the two.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="work">The work.</param>
        /// <param name="isLibNameChange">if set to <c>true</c> [is lib name change].</param>
        /// <param name="secondPass">The second pass.</param>
        public static void StepTwo(LmModelBase model, WorkInProgress work, bool isLibNameChange, SimObjectCollection secondPass)
        {
            // Check if Model Type is a ModelTypeParam pointer
            if (!string.IsNullOrEmpty(model.ModelTypeParameter))
            {
                // Resolve links and get the actual model type and submodel name
                GetModelTypeFromModelTypeParam(model.Owner as ILmModelBase, model);
            }

            // Check if this model has a model type
            if (model.ModelTypePrimaryKey != null)
            {
                StepTwoModelsWithModelTypes(model, work, isLibNameChange);
                // Models with a model type take their content from the source type. Their own
                // conditions are not revalidated here.
                return;
            }

            CheckConditionsInModel(model, work);
        }

        /// <summary>
        /// Steps the three.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="work">The work.</param>
        public static void StepThree(LmModelBase model, WorkInProgress work)
        {
            // Template, connection and derivative checks run only on models without a model type.
            // Models with a type are still badged below so the client refreshes them.
            if (model.ModelTypePrimaryKey == null)
            {
                CheckTemplates(model, work);
                CheckConnectionsInModel(model, work);
                ModelCompileMethods.CreateDerivativeVariables(model, work);
                foreach (var child in model.AllSubmodelsDictionary)
                {
                    work.AddDirtyItem(child);
                }
            }

            AddChildrenToWork(model, work);
        }

        private static void GetModelTypeFromModelTypeParam(ILmModelBase ownerModel, ILmModelBase model)
        {
            // Model type parameters match the name exactly and case-sensitively, while the fluid
            // lookup further down ignores case.
            var param = ownerModel.ParameterDictionary.FirstOrDefault(p => p.ParameterDataType == LmParameterDataType.ModelType && p.Name.Equals(model.ModelTypeParameter, StringComparison.Ordinal));
            if (param != null)
            {
                // The reference is registered so that a later change to the parameter can find
                // this model and recompile it.
                param.AddReferencedBy(model.ObjectId, ReferenceByType.ModelTypeParam);
                var conn = param.InstanceValue.ToString();
                LmModelBase mod = model.FindTypeInLibrary<LmModelBase>(conn);
                if (mod != null)
                {
                    model.ModelTypePrimaryKey = mod.PrimaryKey;
                }
                else
                {
                    // An unresolved parameter clears the model type, so StepTwo then treats the
                    // model as having no type.
                    ClearModelTypeParamModel(model);
                }

                // A matching model type parameter ends the resolution even when its value names no
                // model in the library. In that case the fluid-based lookup is not attempted.
                return;
            }

            LmModelBase submodel = ResolveModeltypeForModelAssociatedWithFluidType(ownerModel, model, model.ModelTypeParameter);

            if (submodel != null)
            {
                model.ModelTypePrimaryKey = submodel.PrimaryKey;
            }
            else
            {
                ClearModelTypeParamModel(model);
            }
        }

        /// <summary>
        /// Resolve the model/port type from fluid associated with the model. This will recursively move into
        /// submodels which are of fluid types.
        /// </summary>
        /// <param name="model">The model parameter.</param>
        /// <param name="targetModel">The target model parameter.</param>
        /// <param name="modelTypeParameter">The model type parameter.</param>
        /// <returns>Resolved LmModelBase</returns>
        internal static LmModelBase ResolveModeltypeForModelAssociatedWithFluidType(ILmModelBase model, ILmModelBase targetModel, string modelTypeParameter)
        {
            if (string.IsNullOrEmpty(modelTypeParameter))
            {
                return null;
            }
            
            LmModelBase submodel = null;
            var dotIndex = modelTypeParameter.IndexOf('.');
            // The parameter must have the form "FluidParam.Path" with a non-empty part before the
            // first dot. For example, "Fluid.StateModel" looks up fluid parameter "Fluid" and path
            // "StateModel". No dot, or a leading dot, returns null.
            if (dotIndex > 0)
            {
                var fluidTypeParameterName = modelTypeParameter.Substring(0, dotIndex);
                var fluidParameter = model.ParameterDictionary.FirstOrDefault(p => p.ParameterDataType == LmParameterDataType.FluidType && p.Name.Equals(fluidTypeParameterName, StringComparison.OrdinalIgnoreCase));
                if (fluidParameter != null)
                {
                    var fluidModelItemRelativePath = modelTypeParameter.Substring(dotIndex + 1);
                    // The reference is recorded before the lookup, so a change of the fluid
                    // parameter triggers a recompile even if this lookup fails.
                    fluidParameter.AddReferencedBy(targetModel.ObjectId, ReferenceByType.ModelTypeParam);
                    submodel = ResolveModeltypeForModelAssociatedWithFluidTypeIncludingFallbackToSubmodelsFluidState(fluidParameter.GetFluidType, fluidModelItemRelativePath);
                }
            }

            return submodel;
        }

        /// <summary>
        /// A FluidModel will no longer have a Submodels child in 14.2, it will simply have its properties available
        /// at the top level. As a result code that used to have references like "Submodels.FluidState" will now
        /// break. A synchronization to the values FluidState child of the parent fluid #model must happen.
        /// </summary>
        /// <param name="fluid">The fluid to search for the modeltype</param>
        /// <param name="fluidModelItem">The fluid model item</param>
        /// <returns>Will return the modeltype from the fluid, otherwise attempt to fallback on a state child submodel.</returns>
        public static LmModelBase ResolveModeltypeForModelAssociatedWithFluidTypeIncludingFallbackToSubmodelsFluidState(IFluidType fluid, string fluidModelItem)
        {
            LmModelBase submodel = null;
            if (fluid != null)
            {
                // Attempt to resolve the submodel
                submodel = SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<LmModelBase>(fluid, fluid.PublishedText(fluidModelItem));

                // That failed but maybe I left off "Submodels."?
                if (submodel == null && fluidModelItem.Equals("StateModel"))
                {
                    submodel = SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<LmModelBase>(fluid, "Submodels.FluidState");
                }
            }

            return submodel;
        }

        /// <summary>
        /// Clears the model type parameter model.
        /// </summary>
        /// <param name="model">The model.</param>
        private static void ClearModelTypeParamModel(ILmModelBase model)
        {
            model.ModelTypePrimaryKey = null;
        }

        private static void StepTwoModelsWithModelTypes(LmModelBase model, WorkInProgress work, bool isLibNameChange = false)
        {
            ISimObject sourceModel = GetModelTypeSource(model, model.ModelTypePrimaryKey);

            // If the model type has been deleted or the model type is a port we wont update from the source model
            model.ModelTypeDeleted = sourceModel == null;
            if (model.ModelTypeDeleted)
            {
                return; // This case is handled in remarry models
            }

            // Having a source clears an earlier invalid-submodel mark. The validation steps later
            // in the compile can mark it invalid again.
            model.IsValidAsSubmodel = true; // only need to reset in case where it was previously marked as bad

            // Put the model type into SourceModel
            var ssm = sourceModel as LmModelBase; // Model Type in Source
            if (ssm != null)
            {
                model.SetSourceReference(ssm);

                // If its the port type then update isGraphicalObjectPort in the model
                if (model is PortType)
                {
                    // Only port types copy graphicals from their source at this stage.
                    CompileGraphicalObjects(model, work, ssm); // Copy and Replace Graphicals
                }
            }
        }

        // For "step 3" after starting at the bottom of the tree compile the submodel "up"
        private static void AddChildrenToWork(LmModelBase model, WorkInProgress work)
        {
            if (!model.IsSubmodelDeclaration)
            {
                // Check validation of Variables (NameInHouse, etc)
                foreach (IVariable child in model.VariableDictionary)
                {
                    work.AddDirtyItem(child);
                }

                // Check validation of Parameters (NameInHouse, etc)
                foreach (var child in model.ParameterDictionary)
                {
                    work.AddDirtyItem(child);
                }

                foreach (var child in model.EquationDictionary)
                {
                    work.AddDirtyItem(child);
                }

                foreach (var child in model.ConnectionDictionary)
                {
                    work.AddDirtyItem(child);
                }

                foreach (var child in model.ExternalDllInterfaceDictionary)
                {
                    work.AddDirtyItem(child);
                }

                foreach (var child in model.CustomMessageTypeDictionary)
                {
                    work.AddDirtyItem(child);
                }
            }

            work.AddDirtyItem(model);
        }

        private static void CheckTemplates(LmModelBase model, WorkInProgress work)
        {
            if (model.IsTemplate())
            {
                BadgeReplacableSimObjects(model, work);

                // Check For Association Templates With Connectivity Based Conditions
                BadgePortsHavingConnectivityBasedConditions(model, work);
                DetermineAndSetTypeNotSpecifiedErrorOnSubmodelOrPort(model, work);

                DetermineAndSetDimensionErrorOnSubmodels(model, work);
            }
        }

        private static void DetermineAndSetDimensionErrorOnSubmodels(LmModelBase parentModel, WorkInProgress work)
        {
            foreach (var model in parentModel.ModelTemplateDictionary)
            {
                var submodelType = model as ModelType;
                if (submodelType != null)
                {
                    // A dimension error invalidates the submodel type and is also reported on the
                    // parent model.
                    string dimensionError = submodelType.DimensionError;
                    if (!string.IsNullOrEmpty(dimensionError))
                    {
                        // Validation and message display
                        submodelType.IsValidAsSubmodel = false;
                        submodelType.ValidationMsg = dimensionError;
                        work.AddDirtyItem(submodelType);
                        submodelType.ErrorList.AddAndNotifyStatus(ModelErrorType.Model, dimensionError);
                        parentModel.ErrorList.AddAndNotifyStatus(ModelErrorType.Submodel, dimensionError);
                    }
                }
            }
        }

        private static void DetermineAndSetTypeNotSpecifiedErrorOnSubmodelOrPort(LmModelBase model, WorkInProgress work)
        {
            // Models owned directly by a library are exempt from the type check. An unresolved but
            // resolvable model type parameter clears only the specific "Type must be specified."
            // message.
            if (!(model.Owner is Library) && (model.ModelTypePrimaryKey == null))
            {
                // If modeltype param is available then this is not to be marked as an error
                if (ModelValidateMethods.ResolveNondefaultedModelTypeParam(model.Owner as ILmModelBase, model, false).Item1)
                {
                    if (model.ValidationMsg.Equals("Type must be specified.", StringComparison.Ordinal))
                    {
                        model.IsValidAsSubmodel = true;
                        model.ValidationMsg = string.Empty;
                    }

                    return;
                }

                // Validation and message display
                work.AddDirtyItem(model);
                model.IsValidAsSubmodel = false;
                model.ValidationMsg = "Type must be specified.";
            }
        }

        private static void BadgeReplacableSimObjects(LmModelBase model, WorkInProgress work)
        {
            // Check for Multiple Submodels With the same submodel name and the same condition
            model.CheckForMultipleSubmodelsWithTheSameSubmodelNameAndCondition(model.ModelAndPortTemplates, work);

            // Check for Multiple Variables With the same variable name and the same condition
            model.CheckForMultipleVariablesWithTheSameVariableNameAndCondition(model.VariableDictionary.ToList(), work);
        }

        /// <summary>
        /// Compiles fluid types.
        /// </summary>
        /// <param name="model">The model.</param>
        public static void CompileFluidTypes(LmModelBase model)
        {
            // Stale fluid types are removed before new ones are inserted, and updates then replace
            // outdated copies. Availability is computed last.
            ModelCompileMethods.CompileFluidTypeDeletes(model);
            ModelCompileMethods.CompileFluidTypesInsert(model);
            ModelCompileMethods.CompileFluidTypeUpdates(model);
            model.UpdateFluidTypeAvailability();
        }

        /// <summary>
        /// Compiles fluid type updates.
        /// </summary>
        /// <param name="model">The model.</param>
        public static void CompileFluidTypeUpdates(LmModelBase model)
        {
            // The list is copied because items are removed and inserted while looping.
            foreach (var child in model.FluidTypesDictionary.ToList())
            {
                FluidType sourceFluidType = model.FindTypeInLibrary<FluidType>(child.SourceNameKey.OriginalKey);
                if (sourceFluidType != null && child.SourceRevisionOutOfDate(sourceFluidType))
                {
                    // An outdated copy is removed and re-copied from the library, rather than
                    // updated in place.
                    model.RemoveHiddenSimObject(child);
                    ModelCompileMethods.CompileFluidTypeInsert(model, sourceFluidType);
                }
                else if (sourceFluidType == null)
                {
                    // Remove it if it has been deleted
                    ModelCompileMethods.CompileFluidTypeDeletes(model);
                }
            }
        }

        /// <summary>
        /// Checks to see if a fluid type has been deleted and then removes it
        /// </summary>
        /// <param name="model">The model.</param>
        public static void CompileFluidTypeDeletes(LmModelBase model)
        {
            var listFluidType = model.ListFluidTypes();
            if (model.FluidTypesDictionary != null)
            {
                foreach (var item in model.FluidTypesDictionary.ToList())
                {
                    var itemFullname = item.SourceNameKey.OriginalKey;
                    // A fluid type is removed when it is no longer listed or can no longer be
                    // found on the model.
                    if (!listFluidType.Contains(itemFullname))
                    {
                        model.RemoveHiddenSimObject(item);
                        continue;
                    }

                    if (model.FindFluidType(item.SourceNameKey.OriginalKey) == null)
                    {
                        model.RemoveHiddenSimObject(item);
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// Compile if a new fluid has been turned on.
        /// </summary>
        /// <param name="model">The model.</param>
        public static void CompileFluidTypesInsert(LmModelBase model)
        {
            var listFluidType = model.ListFluidTypes();
            foreach (var stringFluidType in listFluidType)
            {
                // Check if this fluidType is a child.
                FluidType actualFluidType = model.FindFluidType(stringFluidType);

                // If its not a child then look it up in the library.
                if (actualFluidType == null)
                {
                    // Fluids not already present as children are copied from the library. Names
                    // that resolve nowhere are ignored.
                    actualFluidType = model.FindTypeInLibrary<FluidType>(stringFluidType);
                    if (actualFluidType != null)
                    {
                        ModelCompileMethods.CompileFluidTypeInsert(model, actualFluidType);
                    }
                }
            }
        }

        /// <summary>
        /// Compiles the fluid type insert.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="source">The source.</param>
        public static FluidType CompileFluidTypeInsert(LmModelBase model, FluidType source)
        {
            FluidType s = new FluidType(model, source.Name, source);
            model.AddHiddenSimObject(s);
            return s;
        }

        /// <summary>
        /// Checks the conditions in model.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="work">The work.</param>
        /// <exception cref="System.ArgumentNullException">model</exception>
        public static void CheckConditionsInModel(LmModelBase model, WorkInProgress work)
        {
            // A null model is rejected before any type checks.
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }

            // Ports revalidate only standard conditions. Custom message group conditions are
            // revalidated only for model types.
            if (model is ModelType || model is PortType)
            {
                // Validation and error reporting for standard conditions
                RevalidateConditionExpressions(work, model.ConditionDictionary.OfType<ConditionTemplate>());
            }

            if (model is ModelType)
            {
                // Validation and error reporting for custom message group conditions
                RevalidateConditionExpressions(work, model.CustomMessageTypeDictionary);
            }
        }

        private static void RevalidateConditionExpressions(WorkInProgress work, IEnumerable<ConditionTemplate> conditions)
        {
            // Validation and error reporting of dependency uptree and downtree
            var conditionGraph = new Graph<IAbstractCondition>();
            foreach (ConditionTemplate conditionTemplate in conditions)
            {
                // Update Expression to generate new error messsage and error status
                string oldExpression = conditionTemplate.Expression;
                bool oldError = conditionTemplate.Error;
                string oldToolTip = conditionTemplate.ToolTip;
                // Assigning the expression to itself is deliberate. It re-runs the setter, which
                // re-parses the expression and recomputes Error and ToolTip. The saved old values
                // are compared afterwards, so only conditions whose status actually changed are
                // badged for the client.
                conditionTemplate.Expression = oldExpression;
                
                // Get notbound field and if its different then badge for save
                if (oldError != conditionTemplate.Error || !oldToolTip.Equals(conditionTemplate.ToolTip, StringComparison.Ordinal))
                {
                    work.AddDirtyItem(conditionTemplate);
                }

                // Every condition becomes a vertex even without references, and each reference
                // adds a directed edge from the referring condition to the referred one. Referred
                // conditions outside this set are added as vertices too.
                conditionGraph.AddVertexIfNotFound(new Vertex<IAbstractCondition>(conditionTemplate));
                foreach (IAbstractCondition referredCondition in conditionTemplate.ReferredConditions)
                {
                    conditionGraph.AddVertexIfNotFound(new Vertex<IAbstractCondition>(referredCondition));
                    conditionGraph.AddDirectedEdgeByValue(conditionTemplate, referredCondition);
                }
            }

            // Post update to graph, for checking for circular dependency and validation to badge entire branch when error in a tree changes
            CalculateDependencyErrorOnConditions(work, conditions, conditionGraph);
        }

        private static void CalculateDependencyErrorOnConditions(WorkInProgress work, IEnumerable<ConditionTemplate> conditionTemplates, Graph<IAbstractCondition> graph)
        {
            foreach (ConditionTemplate childCondition in conditionTemplates)
            {
                // Graph will only be populated for conditions with ReferredConditions, 
                // rest of the conditions need not be validated through graph
                if (childCondition.ReferredConditions.Count == 0)
                {
                    continue;
                }

                // old error and tooltip will store the asterisk and tool tip out of Graph validation,
                // the new error will be generated from graph and checked against old error
                bool oldError = childCondition.Error;
                string oldToolTip = childCondition.ToolTip;
                // The flag is reset on each compile so that a loop removed since the last run no
                // longer reports an error.
                childCondition.HasCircularDependency = false;
                foreach (IAbstractCondition referredCondition in childCondition.ReferredConditions)
                {
                    // circular dependency check start
                    var depthFirstTraversal = graph.DepthFirstTraversal(referredCondition);
                    // The traversal result is materialized once, because it is indexed and its
                    // length is used by SetCircularDependencyError.
                    var verticesArray = depthFirstTraversal as IVertex<IAbstractCondition>[] ?? depthFirstTraversal.ToArray();
                    var index = 0;
                    for (; index < verticesArray.Length; index++)
                    {
                        // A depth-first walk from a referred condition that reaches the condition
                        // being checked means the references form a loop. The index where it was
                        // found is passed on to build the message.
                        if (verticesArray[index].Value.Equals(childCondition))
                        {
                            childCondition.HasCircularDependency = true;
                            break;
                        }
                    }

                    if (childCondition.HasCircularDependency)
                    {
                        SetCircularDependencyError(index, verticesArray, childCondition);
                        // Only the first loop found is reported. The remaining referred conditions
                        // are not walked for this condition.
                        break;
                    }             
                }

                SetErrorIfReferredConditionIsInError(childCondition);

                // If the new error is marked true, error status in UI has to be set.
                if (oldError != childCondition.Error || !oldToolTip.Equals(childCondition.ToolTip, StringComparison.Ordinal))
                {
                    work.AddDirtyItem(childCondition);
                }
            }
        }

        private static void SetErrorIfReferredConditionIsInError(ConditionTemplate condition)
        {
            // A condition in a loop keeps its circular message. The referred-error message is only
            // set when no loop was found, so one error does not overwrite the other.
            if (!condition.HasCircularDependency)
            {
                IAbstractCondition referredConditionWithError = condition.ReferredConditions.FirstOrDefault(b => b.HasTemplateError);
                if (referredConditionWithError != null)
                {
                    condition.SetDependencyError("Expression refers to condition " + referredConditionWithError.Name + " which has an error. ");
                }
            }
        }

        /// <summary>
        /// The message names the vertices visited before the condition itself, in traversal order.
        /// For example, a traversal of [B, C, A] with A at index 2 gives " Expression has circular
        /// dependency involving B, C". With index 0 the names are empty and "involving " is left
        /// out.
        /// </summary>
        private static void SetCircularDependencyError(int targetIndex, IVertex<IAbstractCondition>[] verticesArray, ConditionTemplate condition)
        {
            string message = " Expression has circular dependency ";
            string circularVertexNames = string.Empty;
            int i = 0;
            while (i < targetIndex)
            {
                circularVertexNames = circularVertexNames + verticesArray[i].Value.Name;
                if (++i < targetIndex)
                {
                    circularVertexNames = circularVertexNames + ", ";
                }
            }

            if (circularVertexNames.Length > 0)
            {
                message = message + "involving ";
            }

            condition.SetDependencyError(message + circularVertexNames);
        }

        /// <summary>
        /// Checks the connections in model.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="work">The work.</param>
        public static void CheckConnectionsInModel(LmModelBase model, WorkInProgress work)
        {
            foreach (var connection in model.ConnectionDictionary)
            {
                // Similar lists are rebuilt from scratch by BadgeDuplicateConnections below, so
                // the lists from the previous compile are dropped first.
                connection.SimilarConnectionList = null;
                if (connection.ConnectionFrom != null && connection.ConnectionTo != null)
                {
                    var oldError = connection.ConnectionError;
                    // Error and tooltip are cleared before CheckConnection so that only problems
                    // found now remain. Only a change in the error flag badges the connection. A
                    // connection missing either end keeps its previous error state untouched.
                    connection.SetError(false);
                    connection.SetTooltip(null);
                    connection.CheckConnection();
                    if (connection.ConnectionError != oldError)
                    {
                        work.AddDirtyItem(connection);
                    }
                }
            }
            
            // Duplicate detection runs after every connection has been rechecked, so an exists
            // error it sets is not wiped by the reset above.
            BadgeDuplicateConnections(model, work);
        }

        private static void BadgeDuplicateConnections(this LmModelBase modelType, WorkInProgress work)
        {
            var connectionsMap = new Dictionary<string, IConnection>(StringComparer.OrdinalIgnoreCase);

            foreach (var connection in modelType.ConnectionDictionary)
            {
                // Connections with a start iterator expression never take part in duplicate
                // detection. They are neither flagged nor registered in the map.
                if (!string.IsNullOrEmpty(connection.State.StartIteratorExpression))
                {
                    continue;
                }

                var firstConnFrom = connection.State.GetConnFromIteratorExpressionJoined();
                var firstConnTo = connection.State.GetConnToIteratorExpressionJoined();
                // The key joins the flattened from and to expressions with the "␢" character,
                // which keeps the two halves from running together. For example, from "A.x" and to
                // "B.y" give "A.x␢B.y". Keys compare case-insensitively through the dictionary
                // comparer, so "a.X␢b.Y" counts as the same connection.
                var firstConnectionDefinition = firstConnFrom + "␢" + firstConnTo;
                if (FlagExistingConnection(firstConnectionDefinition, connection, connectionsMap, work))
                {
                    continue;
                }

                if (connection.IsVariableConnection)
                {
                    // Variable connections are treated as undirected. The reversed key is also
                    // checked and registered, so A→B followed by B→A is reported as a duplicate.
                    // Port and other connections are only checked in their stated direction.
                    var secondConnectionDefinition = firstConnTo + "␢" + firstConnFrom;
                    if (FlagExistingConnection(secondConnectionDefinition, connection, connectionsMap, work))
                    {
                        continue;
                    }

                    // The reversed key is registered only after the forward key was found absent.
                    // Add is used here, so the reversed key must not already be present at this
                    // point.
                    connectionsMap.Add(secondConnectionDefinition, connection);
                }

                // After FlagExistingConnection returned false, the forward key is known to be
                // absent. This stores it so that later connections in the loop compare against
                // this one.
                connectionsMap[firstConnectionDefinition] = connection;

            }
        }

        /// <summary>
        /// Searches the connectionsMap with connectionDefinition.
        /// If exists, the duplicate connections are flagged with an asterisk and via tooltip.
        /// </summary>
        /// <param name="connectionDefinition">Concatenated string of connect from iteratorexpression followed by connect to iteratorexpression of the new connection.</param>
        /// <param name="connection">New connection object.</param>
        /// <param name="connectionsMap">Dictionary of connections inside a model, with concatenated string of the connection condition, the connect from iteratorexpression and the connect to iteratorexpression as Key and connection object as Value.</param>
        /// <param name="work">Work in Progress.</param>
        /// <returns>true if connection exists, false otherwise.</returns>
        private static bool FlagExistingConnection(string connectionDefinition, IConnection connection, Dictionary<string, IConnection> connectionsMap, WorkInProgress work)
        {
            IConnection existingConnection;
            if (connectionsMap.TryGetValue(connectionDefinition, out existingConnection))
            {
                // Connection is unconditional means it will exist for all target model types(including all template and template vriants).
                // In case of compiling an instance model; the instance connection will be selected only if this will match with coonnections' location designation for the instance model.
                if (string.IsNullOrEmpty(connection.ConditionName) || string.IsNullOrEmpty(existingConnection.ConditionName)
                    || connection.ConditionName == existingConnection.ConditionName)
                {
                    connection.State.SetConnectionExistsError();
                    existingConnection.State.SetConnectionExistsError();
                    work.AddDirtyItem(connection);
                }
                else
                {
                    // Both lists are created before the loop below, because the loop iterates over
                    // connection.SimilarConnectionList and would fail on null. When the existing
                    // connection already has a list, the new one starts from a copy of it, so the
                    // group grows rather than restarting.
                    CreateSimilarConnectionList(connection, existingConnection);
                    CreateSimilarConnectionList(existingConnection, connection);

                    // Every member already in the group learns about both the new and the existing
                    // connection. This keeps each similar-connection list listing all other
                    // members of the group.
                    foreach (IConnection conn in connection.SimilarConnectionList)
                    {
                        UpdateSimilarConnectionList(connection, existingConnection, conn);
                    }

                    // The Contains checks keep each list free of repeats when the same pair meets
                    // again through the reversed key of a variable connection.
                    if (!existingConnection.SimilarConnectionList.Contains(connection))
                    {
                        existingConnection.SimilarConnectionList.Add(connection);
                    }

                    if (!connection.SimilarConnectionList.Contains(existingConnection))
                    {
                        connection.SimilarConnectionList.Add(existingConnection);
                    }
                }

                return true;
            }

            return false;
        }

        private static void UpdateSimilarConnectionList(IConnection connection, IConnection existingConnection, IConnection conn) 
        {
            if (conn != existingConnection && !conn.SimilarConnectionList.Contains(existingConnection))
            {
                conn.SimilarConnectionList.Add(existingConnection);
            }

            if (conn != connection && !conn.SimilarConnectionList.Contains(connection))
            {
                conn.SimilarConnectionList.Add(connection);
            }
        }

        private static void CreateSimilarConnectionList(IConnection connection, IConnection existingConnection)
        {
            if (connection.SimilarConnectionList == null)
            {
                if (existingConnection.SimilarConnectionList == null)
                {
                    connection.SimilarConnectionList = new List<IConnection>();
                }
                else
                {
                    connection.SimilarConnectionList = existingConnection.SimilarConnectionList.ToList();
                }
            }
        }

        #region Compiling model with changes in Source
        /// <summary>
        /// Compiles the model for model updates.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="sourceModel">The source model.</param>
        /// <param name="work">The work.</param>
        public static void CompileModelForModelUpdates(LmModelBase model, LmModelBase sourceModel, WorkInProgress work, LmModelImplementationType targetImplementation)
        {
            CompileModelForModelUpdates(model, sourceModel, work, targetImplementation, false);
        }

        /// <summary>
        /// Compiles the model for model updates.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="sourceModel">The source model.</param>
        /// <param name="work">The work.</param>
        public static void CompileModelForModelUpdates(LmModelBase model, LmModelBase sourceModel, WorkInProgress work, LmModelImplementationType targetImplementation, bool isLibNameChange)
        {
            if (sourceModel != null)
            {
                // The code is arranged start with low level changes than will be done in upper levels

                // Update the parameters of the model before updating the model
                CompileParameterUpdates(model, work, sourceModel);

                // Updating the conditions are done before updating the submodels
                CompileConditions(model, work, sourceModel);

                // Check submodel list and remove obsolete submodels and variables
                CompileDeletes(model, work, sourceModel);

                // Add any new submodel/variable
                CompileInserts(model, work, sourceModel);

                // Updates for model in addition to Delete and Insert above.
                CompileModelUpdates(model, work, sourceModel, targetImplementation, isLibNameChange);
            }
        }

        /// <summary>
        /// Updates the fluidtype's thermo updates to the fluidtype's external DLLs.
        /// </summary>
        /// <param name="model">The model.</param>
        public static void UpdateExternalDllInterfaceForFluidType(LmModelBase model)
        {
            foreach (var externalDllInterface in model.ExternalDllInterfaceDictionary)
            {
                FluidType fluidType = null;

                string fluidTypeParameterName = externalDllInterface.Config;

                // The config is optional, if its IsNullOrEmpty then setting it to null is the right action.
                if (!string.IsNullOrEmpty(fluidTypeParameterName))
                {
                    // fluidTypeParameterName will be "FluidType", "Fluid" or "MyMaterial" if it exists as the config, but there is never a guarantee it actually is a #model Fluid that is the parameter type.
                    var fluidParameter = FindParameter(model, fluidTypeParameterName);

                    // The config names a parameter, but it is only used when that parameter is of
                    // fluid type. Otherwise the interface gets a null fluid.
                    if ((fluidParameter != null) && fluidParameter.ParameterDataType == LmParameterDataType.FluidType)
                    {
                        var fluidTypeName = fluidParameter.InstanceValue as string;

                        // This will return null if it cannot be resolved.
                        fluidType = model.FindFluidType(fluidTypeName);
                    }
                }

                ModelCompileMethods.SetThermo(externalDllInterface, fluidType);
            }
        }

        /// <summary>
        /// Finds the parameter with the provided name in input simObject.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="parameterName">The fluidTypeParamterName.</param>
        /// <returns>If a parameter is found it is returned, null otherwise.</returns>
        public static IParameter FindParameter(ISimObject model, string parameterName)
        {
            ISimObject parameter;

            model.TryGetChildByName(parameterName, out parameter);

            return parameter as IParameter;
        }

        /// <summary>
        /// Sets the thermo property for the ExternalDLLInterface to be used to compile the fluid to the User Entity provided the fluidType is not already set or has changed up its source chain.
        /// </summary>
        /// <param name="externalDllInterface">The externalDllInterface.</param>
        /// <param name="fluidType">The fluidType.</param>
        public static void SetThermo(ExternalDllInterface externalDllInterface, FluidType fluidType)
        {
            if (fluidType != null)
            {
                // Here we'll either set the thermo for the first time, or we will update the thermo for a repeated compile call possible when we propagate the FluidType along but have to handle the case where the FluidType has been changed up its source chain.
                if (externalDllInterface.FluidType == null || externalDllInterface.SourceRevisionOutOfDate(fluidType))
                {
                    externalDllInterface.FluidType = fluidType;
                    externalDllInterface.CanNotifyThermo = true;
                    return;
                }
            }

            // The fluid is either unchanged or null here, so check whether it needs to get set to null.
            if (!externalDllInterface.SourceRevisionOutOfDate(fluidType))
            {
                // Nothing needs to change, so clear out can notify thermo.
                externalDllInterface.CanNotifyThermo = false;
                return;
            }

            // The user specified a config, but the fluid was modified to be null up its source chain so we need to propagate the change and set the fluid to null along.
            externalDllInterface.FluidType = null;
            externalDllInterface.CanNotifyThermo = true;
        }

        /// <summary>
        /// Recursively go through all models and updates their externals thermos. 
        /// </summary>
        /// <param name="model">The model.</param>
        public static void CompileExternalForFluidType(LmModelBase model)
        {
            // Only update thermo on the models that need it.
            if (model.Externals == null || model.Implementation != LmModelImplementationType.Equation)
            {
                return;
            }

            foreach (var external in model.Externals)
            {
                // Check to see if the external DLL interface is linked to a fluid.
                if (external.ExternalDllInterfaceInfo == null || !external.ExternalDllInterfaceInfo.CanNotifyThermo)
                {
                    continue;
                }

                // The flag is cleared before notifying, so each change triggers exactly one
                // notification.
                external.ExternalDllInterfaceInfo.CanNotifyThermo = false;
                external.NotifyThermo();
            }
        }

        /// <summary>
        /// Gets the source of the model type.
        /// </summary>
        /// <param name="model">The sim object.</param>
        /// <param name="modelKey">The source model key.</param>
        /// <returns>The source model, or null if it cannot be found.</returns>
        public static ISimObject GetModelTypeSource(ISimObject model, NameKey modelKey)
        {
            ISimObject sourceModel;

            // The key is looked up locally first, then in the library named by its first name.
            if (!model.PrimaryKeyDictionary.TryGetValueFromName(modelKey, out sourceModel))
            {
                // Really the Source Model should be in the same library, or in our "simulation" file!
                Library sourceLibrary = LibManager.FetchLibrary(modelKey.FirstName);
                if (sourceLibrary != null)
                {
                    sourceLibrary.PrimaryKeyDictionary.TryGetValueFromName(modelKey, out sourceModel);
                }
            }

            return sourceModel;
        }

        /// <summary>
        /// Checks for multiple variables with the same name and same condition.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="variables">The variables.</param>
        /// <param name="work">The work.</param>
        public static void CheckForMultipleVariablesWithTheSameVariableNameAndCondition(this LmModelBase model, IEnumerable<IVariable> variables, WorkInProgress work)
        {
            if (!variables.Any())
            {
                return;
            }

            var badModels = new HashSet<IVariable>();
            var anyInNeedOfColor = 0;

            // Used to search for duplicates
            var specifiedVariables = new HashSet<string>(StringComparer.OrdinalIgnoreCase);  // holds name and condition for all variables

            // Used to search for duplicates i.e. variables with and without condition
            var conditionVariables = new HashSet<string>();   // holds names of all variables with conditions
            var nonConditionVariables = new HashSet<string>();// holds names of variables without condition
            foreach (var v in variables)
            {
                // Keys join condition and name with "␢" and compare case-insensitively. For
                // example, condition "C1" and name "Flow" give "C1␢Flow", which matches "c1␢flow".
                var vCond = v.ConditionName ?? string.Empty;
                var vName = v.Name;
                var varNameCondNameKey = vCond + "␢" + vName;

                if (!string.IsNullOrEmpty(v.VarTypeStatusToolTip))
                {
                    anyInNeedOfColor++;
                }

                // Two variables, one with a condition and one without
                if (!string.IsNullOrEmpty(vCond))
                {
                    conditionVariables.Add(vName);
                }
                else
                {
                    nonConditionVariables.Add(vName);
                }

                // check for duplicate variables with the same name and condition
                if (!specifiedVariables.Add(varNameCondNameKey))
                {
                    var message = "Multiple Variables with the same condition {0} and the same variable name {1} are not allowed".FormatWith(vCond, vName);
                    SetDuplicateVariableNamesError(variables, vName, message, work, badModels);
                }
            }

            // Check for two variables with the name, one with a condition and one without
            var variablesWithCondAndWithout = nonConditionVariables.Intersect(conditionVariables, StringComparer.OrdinalIgnoreCase);
            foreach (string vName in variablesWithCondAndWithout)
            {
                var message = "Two Variables {0}, one with a condition and one without, are not allowed".FormatWith(vName);
                SetDuplicateVariableNamesError(variables, vName, message, work, badModels);
            }

            // Tooltips set by earlier compiles are cleared on variables not marked in this pass. A
            // variable with an empty VarType gets "Invalid Variable Type" back.
            if (anyInNeedOfColor > 0)
            {
                // Not only this one but also some others were bad - wipe out the tooltips in the others we didn't mark.
                foreach (var variables2 in variables)
                {
                    if (!string.IsNullOrEmpty(variables2.VarTypeStatusToolTip) && !badModels.Contains(variables2))
                    {
                        variables2.VarTypeStatusToolTip = string.Empty;
                        if (string.IsNullOrEmpty(variables2.VarType))
                        {
                            variables2.VarTypeStatusToolTip = "Invalid Variable Type";
                        }

                        work.AddDirtyItem(variables2);
                    }
                }
            }
        }

        /// <summary>
        /// Check for ports having conditions based on NumberOfConnections
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="work">The work.</param>
        public static void BadgePortsHavingConnectivityBasedConditions(LmModelBase model, WorkInProgress work)
        {
            IEnumerable<LmModelBase> modelAndPorts = model.ModelAndPortTemplates;
            if (!modelAndPorts.Any())
            {
                return;
            }

            var badModels = new HashSet<LmModelBase>();

            // Add the names of all NumberOfConnections conditions to a new list
            IEnumerable<ConditionTemplate> numberOfConnectionsConditions = model.ConditionDictionary.
                OfType<ConditionTemplate>().Where(condition => !string.IsNullOrEmpty(condition.Expression) && condition.Expression.Contains(".NumberOfConnections", StringComparison.OrdinalIgnoreCase));
            var numOfConnectionsConditionsList = new HashSet<string>();
            foreach (ConditionTemplate numberOfConnCondition in numberOfConnectionsConditions)
            {
                numOfConnectionsConditionsList.Add(numberOfConnCondition.Name);
            }

            foreach (LmModelBase modelOrPort in modelAndPorts)
            {
                if (modelOrPort is PortType)
                {
                    // Check if port has condition and the name matches one of the conditions on NumberOfConnections
                    if (!string.IsNullOrEmpty(modelOrPort.ConditionName) && numOfConnectionsConditionsList.Contains(modelOrPort.ConditionName))
                    {
                        var message = "The port {0} is associated with condition {1} which is based on NumberOfConnections. This is not allowed.".FormatWith(modelOrPort.OriginalSubmodelLastName, modelOrPort.ConditionName);
                        SetSubmodelError(model, modelAndPorts, modelOrPort.OriginalSubmodelLastName, message, work, badModels);
                    }
                }
            }
        }

        /// <summary>
        /// Checks for multiple submodels with the same name and same condition
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="models">The models.</param>
        /// <param name="work">The work.</param>
        public static void CheckForMultipleSubmodelsWithTheSameSubmodelNameAndCondition(this LmModelBase model, IEnumerable<LmModelBase> models, WorkInProgress work)
        {
            if (!models.Any())
            {
                return;
            }

            var badModels = new HashSet<LmModelBase>();
            // The count includes the owning model itself, so its stale invalid mark is also
            // reconsidered below.
            int nbBad = model.IsValidAsSubmodel ? 0 : 1;

            // Used to search for duplicates
            var specifiedSubCond = new HashSet<string>(StringComparer.OrdinalIgnoreCase);  // holds name and condition for all models
            
            // Used to search for duplicates i.e. ports/submodels with and without condition 
            var conditionSubNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase); // holds names of all models with conditions
            var nonConditionSubNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase); // holds names of models without condition
            foreach (LmModelBase m in models)
            {
                var mCond = m.ConditionName ?? string.Empty;
                var subName = m.OriginalSubmodelLastName;
                var subCondKey = mCond + "␢" + subName;

                nbBad += m.IsValidAsSubmodel ? 0 : 1;

                // Two sub models, one with a condition and one without
                if (!string.IsNullOrEmpty(mCond))
                {
                    conditionSubNames.Add(subName);
                }

                // Two sub models, one with a condition and one without
                if (string.IsNullOrEmpty(m.ConditionName))
                {
                    nonConditionSubNames.Add(subName);
                }

                // check for duplicate sub models with the same name and condition
                if (!specifiedSubCond.Add(subCondKey))
                {
                    var message = "Multiple Submodels with the same condition {0} and the same submodel name {1} are not allowed".FormatWith(mCond, subName);
                    SetSubmodelError(model, models, subName, message, work, badModels);
                }
            }

            // Check for two ports or submodels with the name, one with a condition and one without
            var namesWithCondAndWithout = nonConditionSubNames.Intersect(conditionSubNames, StringComparer.OrdinalIgnoreCase);
            foreach (string subName in namesWithCondAndWithout)
            {
                var message = "Two submodels {0}, one with a condition and one without, are not allowed".FormatWith(subName);
                SetSubmodelError(model, models, subName, message, work, badModels);
            }

            if (nbBad > 0)
            {
                // Not only this one but also some others were bad - wipe out the tooltips in the others we didn't mark.
                SetSubmodelsValidWhenFoundToBeNotBad(model, models, work, badModels);
            }
        }

        private static void SetSubmodelsValidWhenFoundToBeNotBad(LmModelBase model, IEnumerable<LmModelBase> models, WorkInProgress work, HashSet<LmModelBase> badModels)
        {
            if (!model.IsValidAsSubmodel && !badModels.Contains(model))
            {
                model.IsValidAsSubmodel = true;
                work.AddDirtyItem(model);
            }

            foreach (LmModelBase otherModel in models)
            {
                // Only submodels with a model type are revalidated. Untyped ones keep their "Type
                // must be specified." error.
                if (!otherModel.IsValidAsSubmodel && !badModels.Contains(otherModel) &&
                    !string.IsNullOrEmpty(otherModel.ModelType))
                {
                    otherModel.IsValidAsSubmodel = true;
                    work.AddDirtyItem(otherModel);
                }
            }
        }

        private static void SetDuplicateVariableNamesError(IEnumerable<IVariable> variableList, string name, string message, WorkInProgress work, HashSet<IVariable> badModels)
        {
            foreach (IVariable variable in variableList.Where(v => string.Equals(v.Name, name, StringComparison.OrdinalIgnoreCase)))
            {
                badModels.Add(variable);
                variable.VarTypeStatusToolTip = message;
                variable.VarTooltip = message;
                work.AddDirtyItem(variable);
            }
        }

        private static void SetSubmodelError(this LmModelBase model, IEnumerable<LmModelBase> modelList, string name, string message, WorkInProgress work, HashSet<LmModelBase> badModels)
        {
            // The owning model receives the same message as a submodel error, and every submodel
            // with the matching last name (ignoring case) is marked invalid.
            badModels.Add(model);
            model.ErrorList.AddAndNotifyStatus(ModelErrorType.Submodel, message);
            model.ValidationMsg = message;
            work.AddDirtyItem(model);

            foreach (var s in modelList.Where(m => m.OriginalSubmodelLastName.Equals(name, StringComparison.OrdinalIgnoreCase)))
            {
                badModels.Add(s);
                s.ErrorList.AddAndNotifyStatus(ModelErrorType.Model, message);
                s.ValidationMsg = message;
                s.IsValidAsSubmodel = false;
                work.AddDirtyItem(s);
            }
        }

        /// <summary>
        /// Creates the derivative variables.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="work">The work.</param>
        public static void CreateDerivativeVariables(LmModelBase model, WorkInProgress work)
        {
            var variableFlattenedNameDictionary = GetVariableFlattenedNameDictionary(model);

            // Current state variables are compared with the der() names found in the equations to
            // decide which derivatives to keep, create or remove.
            var existingStateVariables = variableFlattenedNameDictionary.Where(v => v.Value.VarTypeAttribute == SolverVariableType.State).Select(v => v.Value).ToList();
            var stateVariablesInEquations = FindDerivableVariables(model, work, variableFlattenedNameDictionary);

            CreateDerivativeVariables(model, work, stateVariablesInEquations, existingStateVariables);
        }

        private static Dictionary<string, IVariable> GetVariableFlattenedNameDictionary(LmModelBase model)
        {
            var variableFlattenedNameDictionary = new Dictionary<string, IVariable>(StringComparer.OrdinalIgnoreCase);
            var listEnumerator = model.VariableDictionary.GetListEnumerator();
            while (listEnumerator.MoveNext())
            {
                List<IVariable> vars = listEnumerator.Current;
                // Only names that map to exactly one variable are indexed. A later variable with
                // the same flattened name overwrites an earlier one.
                if (vars != null && vars.Count == 1)
                {
                    variableFlattenedNameDictionary[vars[0].FlattenName()] = vars[0];
                }
            }

            return variableFlattenedNameDictionary;
        }

        private static void CreateDerivativeVariables(LmModelBase model, WorkInProgress work, List<IVariable> stateVariablesInEquations, List<IVariable> existingStateVariables)
        {
            foreach (var var in existingStateVariables)
            {
                // A state still used in der() keeps its derivative. It is removed from the list,
                // so the variables left afterwards are the new states.
                if (stateVariablesInEquations.Contains(var))
                {
                    UpdateDerivativeVariable(model, var, work);
                    var.ValidateVarTypeError();
                    stateVariablesInEquations.Remove(var);
                }
                else
                {
                    // The variable is no longer a state, so remove its derivative
                    RemoveDerivativeVariable(model, var, work);
                    // A former state loses its derivative variable and is reset to Undefined.
                    var.VarTypeAttribute = SolverVariableType.Undefined;
                    work.AddDirtyItem(var);
                }
            }

            foreach (var derVar in stateVariablesInEquations)
            {
                // Now we have marked this Variable as a "State"
                derVar.VarTypeAttribute = SolverVariableType.State;

                // Now create an equal Variable for it
                CreateDerivativeVariable(model, derVar, work);

                // Close the loop.  Badge the varible as a state variable now.
                work.AddDirtyItem(derVar);
            }
        }

        /// <summary>
        /// Syncs dimension size for derivative variables.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="derVar">The der var.</param>
        /// <param name="work">The work.</param>
        public static void UpdateDerivativeVariable(LmModelBase model, IVariable derVar, WorkInProgress work)
        {
            if (model.Implementation == LmModelImplementationType.TimeEventBlock)
            {
                return;
            }

            // The derivative name is "d" + name + "dt". For example, state "T" gives "dTdt".
            var derivativeName = "d{0}dt".FormatWith(derVar.Name);

            IVariable existingDerivativeVariable;
            // The dimension is synced only when the existing variable is a derivative and its
            // dimension differs.
            if (model.VariableDictionary.TryGetSimObject(derivativeName, out existingDerivativeVariable) && existingDerivativeVariable.VarTypeAttribute == SolverVariableType.Derivative
                && existingDerivativeVariable.Dimension != derVar.Dimension)
            {
                existingDerivativeVariable.Dimension = derVar.Dimension;
                work.AddDirtyItem(existingDerivativeVariable);
                if (model.NeedPropagation)
                {
                    model.UpdateReference(SimulationReferenceSupport.PropagationReason.DerivativeVariableChanged, SimulationReferenceSupport.PropagationTarget.DecendantModelTypes, existingDerivativeVariable.ObjectId);
                }
            }
        }

        private static List<IVariable> FindDerivableVariables(LmModelBase model, WorkInProgress work, Dictionary<string, IVariable> variableFlattenedNameDictionary)
        {
            var stateVariablesInEquations = new List<IVariable>();
            foreach (var eqn in model.EquationDictionary)
            {
                // Parser errors are cleared before der() names are collected.
                // CreateDerivativeVariable may set them again for duplicate derivatives.
                if (eqn.ClearParserError())
                {
                    work.AddDirtyItem(eqn);
                }

                if (eqn.SolnEquation != null)
                {
                    // Get the names of all der variables in the equation
                    stateVariablesInEquations.AddRange(FindDerivableVariables(variableFlattenedNameDictionary, eqn));
                }
            }

            return stateVariablesInEquations;
        }

        private static IEnumerable<IVariable> FindDerivableVariables(Dictionary<string, IVariable> variableFlattenedNameDictionary, ILmEquation eqn)
        {
            // Underivable names are rebuilt on every pass. A name that now resolves is no longer
            // reported.
            eqn.SolnEquation.ClearUnderivableVariables();
            HashSet<string> derNamesInEquation = eqn.SolnEquation.DerNamesInEquation;
            if (derNamesInEquation != null)
            {
                eqn.ClearVariables();
                foreach (string stateVariableName in derNamesInEquation)
                {
                    IVariable variable;
                    variableFlattenedNameDictionary.TryGetValue(stateVariableName, out variable);
                    if (variable == null)
                    {
                        // Maybe it was a template state variable?
                        foreach (var eqnVariable in eqn.Variables)
                        {
                            // A der() name can refer to an element of an array variable, so the
                            // containing variable is looked up by its flattened name instead.
                            if (!eqnVariable.IsScalar && eqnVariable.VariableDataList.Any(vdata => vdata.Name == stateVariableName))
                            {
                                // See if it had a flattened name - no dimensions
                                variableFlattenedNameDictionary.TryGetValue(eqnVariable.FlattenName(), out variable);
                                if (variable != null)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    
                    if (variable != null)
                    {
                        yield return variable;
                    }
                    else
                    {
                        // Names that resolve to no variable are recorded on the equation rather
                        // than failing the compile.
                        eqn.SolnEquation.AddUnderivableVariable(stateVariableName);
                        continue;
                    }
                }
            }
        }

        private static void RemoveDerivativeVariable(LmModelBase model, IVariable stateVar, WorkInProgress work)
        {
            // Find the original derivative variable may not exist - might be during template deletion
            var derivativeName = "d" + stateVar.Name + "dt";
            IVariable derivativeVariable;
            model.VariableDictionary.TryGetSimObject(derivativeName, out derivativeVariable);

            // When templates are not uploaded, there may not be a derivative variable
            if (derivativeVariable != null)
            {
                // A derivative already marked for deletion is left alone, so repeated compiles do
                // not remove it twice.
                if (derivativeVariable.IsMarkedForDeletion)
                {
                    return; // Already Done
                }

                // References Update (This is only a problem if someone programmatically changes
                // a template to no longer be a state so the derivative is supposed to be removed
                model.UpdateReference(SimulationReferenceSupport.PropagationReason.DeleteDerivativeVariable, SimulationReferenceSupport.PropagationTarget.DecendantModelTypes, derivativeVariable.ObjectId);
                model.RemoveChild(derivativeVariable);
                work.AddRemovedItem(derivativeVariable);
            }
        }

        /// <summary>
        /// Creates the derivative variable.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="derVar">The state variable for which the derivative is created.</param>
        /// <param name="work">The work.</param>
        public static void CreateDerivativeVariable(LmModelBase model, IVariable derVar, WorkInProgress work)
        {
            // Time event blocks never get derivatives, and only CalcInput states receive one.
            if (model.Implementation == LmModelImplementationType.TimeEventBlock
                || derVar.Implementation != VariableImplementationType.CalcInput)
            {
                return;
            }

            // Create the Derivative Variable Here
            var derName = "d{0}dt".FormatWith(derVar.Name);

            IVariable newVar;
            bool destinationDerVarExists = model.VariableDictionary.TryGetSimObject(derName, out newVar);
            if (!destinationDerVarExists)
            {
                // Use a different factory - we are creating Variables here!
                newVar = model.AddVariable(derName, "Real");
                newVar.Dimension = derVar.Dimension;

                if (model.NeedPropagation)
                {
                    // When propagation is needed, old references are reserved and the model
                    // revalidated before descendant types learn of the new variable.
                    derVar.ReservedOldReferencedBy();
                    model.CompileAndValidateForTypePropagation();
                    model.UpdateReference(SimulationReferenceSupport.PropagationReason.Create, SimulationReferenceSupport.PropagationTarget.DecendantModelTypes, newVar.ObjectId);
                }
            }

            // Check if var type is other than derivative, the err will be added irrespective of the fact whether user has changed the exisiting derivative variable
            if (newVar.VarTypeAttribute != SolverVariableType.Derivative)
            {
                newVar.VarTypeAttribute = SolverVariableType.Derivative;
                newVar.Dimension = derVar.Dimension;
                if (!destinationDerVarExists)
                {
                    newVar.DefaultValue = 0d;
                    newVar.MaxValue = 1e+06;
                    newVar.MinValue = -1e+06;
                    newVar.MinimumValue.UseTheValue = true;
                    newVar.MaximumValue.UseTheValue = true;
                    newVar.Value = 0d;
                }

                work.AddNewItem(newVar);
            }
            else
            {
                // Provide warning not an error: if user manually sets one to one and adds der(varname)
                var toolTip = "Only one der({0}) is allowed: Use derivative {1} instead".FormatWith(derVar.Name, derName);
                derVar.VarTypeStatusToolTip = toolTip;
                foreach (var eqn in model.EquationDictionary.Where(eqn => eqn.Derivatives.Contains(derVar)))
                {
                    eqn.SetParserError(toolTip);
                    work.AddDirtyItem(eqn);
                }
            }

            work.AddDirtyItem(derVar);
        }

        /// <summary>
        /// Compiles the conditions submodel.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="work">The work.</param>
        /// <param name="sourceModel">The source model.</param>
        public static void CompileConditions(LmModelBase model, WorkInProgress work, LmModelBase sourceModel)
        {
            // Only children present in both models by name (case-insensitive) are aligned here.
            // Inserts and deletes handle the rest later.
            foreach (var childName in sourceModel.SimObjectNames.Intersect(model.SimObjectNames, StringComparer.OrdinalIgnoreCase))
            {
                var sourceModelSimObject = sourceModel.GetSimObject(childName);
                var simObject = model.GetSimObject(childName);

                if (sourceModelSimObject != null)
                {
                    CompileCondition(work, sourceModelSimObject, simObject);
                }
            }
        }

        private static void CompileCondition(WorkInProgress work, ISimObject sourceModelSimObject, ISimObject simObject)
        {
            string conditionName = sourceModelSimObject.ConditionName;
            var destination = simObject as AbstractCondition;
            if (destination != null)
            {
                var source = sourceModelSimObject as AbstractCondition;
                CompileCondition(destination, source, work);
                return;
            }

            // Non conditional objects that are conditional
            if (simObject.ConditionName != conditionName)
            {
                simObject.ConditionName = conditionName;

                // Add To UpdatedElementsList
                work.AddDirtyItem(simObject);
            }
        }

        /// <summary>
        /// Compiles a condition.
        /// </summary>
        /// <param name="destination">The destination.</param>
        /// <param name="source">The source.</param>
        /// <param name="work">The work.</param>
        public static void CompileCondition(AbstractCondition destination, AbstractCondition source, WorkInProgress work)
        {
            if (source == null)
            {
                return;
            }

            // The destination is updated only when it is a condition template. Expression and
            // description are copied separately, and each real change badges the item.
            ConditionTemplate sourceTemplate = (ConditionTemplate)source;
            ConditionTemplate destinationTemplate = destination as ConditionTemplate;
            if (destinationTemplate != null)
            {
                if (destinationTemplate.Expression != sourceTemplate.Expression)
                {
                    destinationTemplate.Expression = sourceTemplate.Expression;

                    // Add To Updated ElementsList
                    work.AddDirtyItem(destination);
                }

                if (destinationTemplate.Description != sourceTemplate.Description)
                {
                    destinationTemplate.Description = sourceTemplate.Description;

                    // Add To ModeledChanges ElementsList
                    work.AddDirtyItem(destinationTemplate);
                }
            }
        }

        /// <summary>
        /// Compiles the deletes.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="work">The work.</param>
        /// <param name="sourceModel">The source model.</param>
        public static void CompileDeletes(LmModelBase model, WorkInProgress work, LmModelBase sourceModel)
        {
            // If the modelTypeTemplate no longer has this element, remove it
            var checkConditionResult = BuildTrueConditionLowerSubmodelLastNames(model, sourceModel);

            var removed = new HashSet<ISimObject>();

            // Delete any children that no longer should be in the instance because their condition has changed
            foreach (var child in ModelCompileMethods.GetChildrenToDelete(model, checkConditionResult))
            {
                removed.Add(child);
            }

            // Remove the children from the model and add it to the removed list in the work in progress
            DeleteChildFromDictionary(model, work, removed);
        }

        private static IEnumerable<ISimObject> GetChildrenToDelete(LmModelBase model, Dictionary<string, ISimObject> checkConditionResult)
        {
            // System-generated children are never deleted here. Any other child is deleted when
            // the source has nothing with the same last name, or when that item differs in item
            // type or condition name.
            return model.SimObjects.Where(o =>
                !o.SystemGenerated && (!checkConditionResult.TryGetValue(o.OriginalSubmodelLastName,
                                           out var par) || par.ItemType != o.ItemType ||
                                       par.ConditionName != o.ConditionName));
        }

        /// <summary>
        /// Deletes the child removing references in the model as well.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="work">The work.</param>
        /// <param name="deletedElementsList">The child to delete.</param>
        public static void DeleteChildFromDictionary(LmModelBase model, WorkInProgress work, IEnumerable<ISimObject> deletedElementsList)
        {
            // Each kind first detaches its references, such as connection ends, external links or
            // graphicals, before it is removed. Every deletion is reported and flags a child error
            // status change.
            foreach (var deleteItem in deletedElementsList)
            {
                switch (deleteItem.ItemType)
                {
                    case SimObject.ItemTypes.Submodel:
                        model.RemoveChild(deleteItem);
                        break;

                    case SimObject.ItemTypes.Variable:
                        DeleteVariableFromConnection(deleteItem as IVariable);
                        model.RemoveChild(deleteItem);
                        break;

                    case SimObject.ItemTypes.Parameter:
                        DeleteParameterFromConnection(deleteItem as IParameter);
                        model.RemoveChild(deleteItem);
                        break;

                    case SimObject.ItemTypes.ExternalDLL:
                        model.RemoveExternalFromInstance(deleteItem as ExternalDllInterface);
                        model.RemoveChild(deleteItem);
                        break;

                    // Graphicals are removed by name from their own dictionary, not through
                    // RemoveChild.
                    case SimObject.ItemTypes.Graphical:
                        // Graphicals use unique names so it doesn't need lower subname checking
                        model.GraphicalObjectsDictionary.Remove(deleteItem.Name);
                        break;

                    case SimObject.ItemTypes.Port:
                    case SimObject.ItemTypes.PortSimBlock:
                        DeletePortFromConnections(deleteItem);
                        model.RemoveChild(deleteItem);
                        break;

                    case SimObject.ItemTypes.CustomMessageType:
                        {
                            deleteItem.PreDelete();
                            model.RemoveChild(deleteItem);
                            break;
                        }

                    default:
                        model.RemoveChild(deleteItem);
                        break;
                }

                work.AddRemovedItem(deleteItem);
                model.IsChildErrorStatusChanged = true;
            }
        }

        private static void DeleteVariableFromConnection(IVariable variable)
        {
            LmModelBase deleteOwner = variable.Owner as LmModelBase;

            if (deleteOwner != null)
            {
                LmModelBase rootModel = deleteOwner.RootModel();
                foreach (IConnection connection in rootModel.ConnectionsRecursive)
                {
                    IVariable fromVariable = GetVariable(connection.ConnectionFrom);
                    IVariable toVariable = GetVariable(connection.ConnectionTo);
                    
                    if (fromVariable == variable)
                    {
                        // The previous object is cleared on connection ends throughout the root
                        // model that pointed at the deleted variable.
                        connection.ConnectionFrom.PreviousSimObject = null;
                    }

                    if (toVariable == variable)
                    {
                        connection.ConnectionTo.PreviousSimObject = null;
                    }
                }
            }
        }
        
        private static void DeleteParameterFromConnection(IParameter parameter)
        {
            LmModelBase deleteOwner = parameter.Owner as LmModelBase;

            if (deleteOwner != null)
            {
                LmModelBase rootModel = deleteOwner.RootModel();
                foreach (IConnection connection in rootModel.ConnectionsRecursive)
                {
                    IParameter fromVariable = GetParameter(connection.ConnectionFrom);
                    IParameter toVariable = GetParameter(connection.ConnectionTo);

                    if (fromVariable == parameter)
                    {
                        connection.ConnectionFrom.PreviousSimObject = null;
                    }

                    if (toVariable == parameter)
                    {
                        connection.ConnectionTo.PreviousSimObject = null;
                    }
                }
            }
        }
      
        private static void DeletePortFromConnections(ISimObject port)
        {
            if (!(port is PortType))
            {
                return; // Not a port
            }
            
            // Only "Port" connections anywhere under the root model are scanned.
            foreach (IConnection connection in ((LmModelBase)port.Owner).RootModel().ConnectionsRecursive.Where(e => e.ConnectionType == "Port"))
            {
                if (GetPortType(connection.ConnectionFrom) == port)
                {
                    connection.ConnectionFrom.PreviousSimObject = null;
                }

                if (GetPortType(connection.ConnectionTo) == port)
                {
                    connection.ConnectionTo.PreviousSimObject = null;
                }
            }
        }
        
        private static PortType GetPortType(RelativeKey key)
        {
            return key != null ? key.SimObject as PortType : null;
        }

        private static IVariable GetVariable(RelativeKey key)
        {
            return key != null ? key.SimObject as IVariable : null;
        }

        private static IParameter GetParameter(RelativeKey key)
        {
            return key != null ? key.SimObject as IParameter : null;
        }

        /// <summary>
        /// Builds dictionary<signature name, true condition submodel> for all the variables in an instance lower submodel down sub branch that have mutually exclusive conditions.
        /// This dictionary is used remove instance children that are duplicated by child templates 
        /// </summary>
        /// <param name="model">Mode;</param>
        /// <param name="modelTemplate">Model Template</param>
        /// <returns></returns>
        public static Dictionary<string, ISimObject> BuildTrueConditionLowerSubmodelLastNames(LmModelBase model, LmModelBase modelTemplate)
        {
            var arguments = new Dictionary<string, ISimObject>();
            foreach (var item in modelTemplate.SimObjects)
            {
                // TryAdd keeps the first source item for a last name. A later item with the same
                // last name is ignored for matching.
                arguments.TryAdd(item.OriginalSubmodelLastName, item);
            }
            
            return arguments;
        }

        /// <summary>
        /// Compiles the inserts.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="work">The work.</param>
        /// <param name="sourceModel">The source model.</param>
        public static void CompileInserts(LmModelBase model, WorkInProgress work, LmModelBase sourceModel)
        {
            // Copy all new items into model items - use true condition check from above to determine if a new item is needed, its harder to regenerate high way if its not - we WILL need this in upper levels

            // Check if the instance model has an upper level submodel for this item, if so it takes precedence as we always would have built from that item
            // We only want to build these items from the new type if there are will be submodels for that item left in this instance in lower levels!
            var checkConditionResult = BuildTrueConditionLowerSubmodelLastNames(model, sourceModel);
            var insertedModels = new List<ISimObject>();
            foreach (var item in sourceModel.SimObjects
                                                 .Where(s => checkConditionResult.ContainsKey(s.OriginalSubmodelLastName)))
            {
                // Only source items whose last name is not yet present in the model are inserted,
                // so a rerun does not create copies.
                if (!model.SimObjects.ContainsLowerSubmodelLastName(item.OriginalSubmodelLastName))
                {
                    insertedModels.Add(item);
                }
            }

            var insertedVariables = new List<IVariable>();
            var insertedEquations = new List<ILmEquation>();

            // Externals are inserted after the inserted variables
            var insertedExternals = new List<ExternalDllInterface>();
            var insertedConnections = new List<IConnection>();
            var insertedModelsChild = new List<LmModelBase>();
            var insertedCustomMessages = new List<CustomMessageType>();              
            var insertedGroups = new List<IGroup>();
            foreach (ISimObject insertedModel in insertedModels)
            {
                // This step only sorts items by kind, except for parameters and conditions, which
                // are created at once. Everything else is inserted in a fixed order below.
                ModelCompileMethods.CompileInserts2(model, work, insertedModel, insertedVariables, insertedEquations, insertedExternals, insertedModelsChild, insertedConnections, insertedCustomMessages, insertedGroups);
            }

            // Child models go first. Variables follow, and equations come after the variables they
            // reference.
            ModelCompileMethods.CompileInsertsChildModels(model, work, insertedModelsChild);
            foreach (var insertedVariable in insertedVariables)
            {
                CompileVariableInsert(model, work, insertedVariable);
            }

            foreach (var insertedEquation in insertedEquations)
            {
                CompileEquationInsert(model, work, insertedEquation);
            }

            // Create the external DLL interfaces for each equation model in the model
            model.CreateExternals();

            // For a model being compiled all of the insertedExternals should be copies of source model dll interface an hence the lastname
            // be the same as the modelTemplate's original name even if conditional . Now a new model is being built here.
            foreach (var insertedExternal in insertedExternals)
            {
                ModelCompileMethods.CompileExternalInsert(model, work, insertedExternal);
            }

            // Connections are inserted after variables and parameters exist, so propagation can
            // find both ends.
            foreach (var insertedConnection in insertedConnections)
            {
                ModelCompileMethods.CompileConnectionInsert(model, work, insertedConnection);
            }

            foreach (var insertedCustomMessage in insertedCustomMessages)
            {
                ModelCompileMethods.CompileCustomMessageInsert(model, work, insertedCustomMessage);
            }

            foreach (var insertedGroup in insertedGroups)
            {
                ModelCompileMethods.CompileGroupInsert(model, work, insertedGroup);
            }
        }

        private static void CompileGroupInsert(LmModelBase model, WorkInProgress work, IGroup insertedGroup)
        {
            var group = new Group(model, insertedGroup);
            model.AddSimObject(group);
            work.AddNewItem(group);
        }

        private static void CompileCustomMessageInsert(LmModelBase model, WorkInProgress work, CustomMessageType insertedCustomMessage)
        {
            var customMessage = new CustomMessageType(model, insertedCustomMessage);
            model.AddSimObject(customMessage);
            work.AddNewItem(customMessage);
        }

        private static void CompileInsertsChildModels(LmModelBase model, WorkInProgress work, IEnumerable<LmModelBase> insertedModels)
        {
            var lastNames = new Dictionary<string, LmModelBase>();

            foreach (LmModelBase childModel in insertedModels)
            {
                var lastName = childModel.OriginalSubmodelLastName; // LowerSubmodelName'S last name
                // Only conditional copies, whose last name differs from their own name, are
                // checked. A second copy sharing a last name is reported on the model and skipped.
                if (lastName != childModel.Name)
                {
                    LmModelBase existingName;
                    if (lastNames.TryGetValue(lastName, out existingName))
                    {
                        var message = StringUtilities.FormatWith("Sub Model Name '{0}' can only be conditionally enabled once (see sub models {1} and {2}", lastName, existingName.Name, childModel.Name);
                        model.ErrorList.AddAndNotifyStatus(ModelErrorType.Model, message);
                        continue;
                    }

                    lastNames[lastName] = childModel;
                }

                // This can throw ArgumentException for implementation combinations that have no
                // mapping.
                LmModelImplementationType implementationType = ModelCompileMethods.GetChildModelImplementationType(model, childModel);

                CompileModelInsert(model, work, implementationType, childModel);
            }
        }

        private static void CompileInserts2(LmModelBase model, WorkInProgress work, ISimObject libObject, List<IVariable> insertedVariables, List<ILmEquation> insertedEquations, List<ExternalDllInterface> insertedExternals, List<LmModelBase> insertedModels, List<IConnection> insertedConnections, List<CustomMessageType> insertedCustomMessages, List<IGroup> insertedGroups)
        {
            // The custom message cast is taken first so that the condition branch below can skip
            // custom messages. Those are queued for insertion instead of being created as plain
            // conditions.
            var customMessage = (libObject as CustomMessageType);
            var inserted = libObject as IVariable;
            if (inserted != null)
            {
                insertedVariables.Add(inserted);
                return;
            }

            var insertedEquation = libObject as ILmEquation;
            if (insertedEquation != null)
            {
                // Don't insert an equation until after all the variables...
                insertedEquations.Add(insertedEquation);
                return;
            }

            var insertedExternal = libObject as ExternalDllInterface;
            if (insertedExternal != null)
            {
                // Don't insert an external DLL interface until after all the variables...
                insertedExternals.Add(insertedExternal);
                return;
            }

            var insertedConnection = libObject as IConnection;
            if (insertedConnection != null)
            {
                // Don't insert a connection until after all the variables...so that we can Propagate values if needed.
                insertedConnections.Add(insertedConnection);
                return;
            }

            var insertedModel = libObject as LmModelBase;
            if (insertedModel != null)
            {
                // Don't insert a submodel until after all the variables...
                insertedModels.Add(insertedModel);
                return;
            }

            var parameter = libObject as IParameter;
            if (parameter != null)
            {
                // CreateLmParameter creates clone and inserts it into dictionary and repriorities
                var newParameter = LmParameterShared.CreateLmParameter(model, parameter.Name, parameter);
                model.AddSimObject(newParameter);
                work.AddNewItem(newParameter);
                return;
            }

            var condition = libObject as ConditionTemplate;
            if (condition != null && customMessage == null)
            {
                ConditionTemplate newCondition = ModelCompileMethods.CreateCondition(model, condition);
                model.AddSimObject(newCondition);
                work.AddNewItem(newCondition);
                return;
            }

            if (customMessage != null)
            {
                // Don't insert a custom message until after all the variables...
                insertedCustomMessages.Add(customMessage);
                return;
            }

            var insertedGroup = libObject as IGroup;
            if (insertedGroup != null)
            {
                // Don't insert a group type until after all the variables (since no common elements besides group name)
                insertedGroups.Add(insertedGroup);
            }
        }

        private static ConditionTemplate CreateCondition(LmModelBase model, ConditionTemplate conditionTemplate)
        {
            return new ConditionTemplate(model, conditionTemplate.Name, conditionTemplate);
        }

        /// <summary>
        /// Gets the child model implementation type.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="sourceChildModel">The source child model.</param>
        /// <returns>An LmModelImplementationType.</returns>
        /// <exception cref="System.ArgumentException">ModelCompileMethods.GetChildImplementationType... missing Model / Child Implementation logic</exception>
        public static LmModelImplementationType GetChildModelImplementationType(LmModelBase model, LmModelBase sourceChildModel)
        {
            // Handle models being copied to between instance and template first 
            if (model.IsInstance())
            {
                var instanceType = ChildModelImplementationTypeModelInstance(sourceChildModel);
                if (instanceType == LmModelImplementationType.Undefined)
                {
                    throw new ArgumentException("ModelCompileMethods.GetChildImplementationType... missing Model / Child Implementation logic");
                }

                return instanceType;
            }

            if (sourceChildModel.IsInstance())
            {
                throw new ArgumentException("ModelCompileMethods.GetChildModelImplementationType... an instance cannot be created inside a template");
            }

            // In templates only None and StateEventBlock children are accepted. Any other kind
            // throws.
            switch (sourceChildModel.Implementation)
            {
                case LmModelImplementationType.None:
                    return LmModelImplementationType.None;
                case LmModelImplementationType.StateEventBlock:
                    return LmModelImplementationType.StateEventBlock;
                default:
                    throw new ArgumentException("ModelCompileMethods.GetChildImplementationType... missing Model / Child Implementation logic");
            }
        }

        private static LmModelImplementationType ChildModelImplementationTypeModelInstance(LmModelBase sourceChildModel)
        {
            switch (sourceChildModel.Implementation)
            {
                case LmModelImplementationType.StateEventBlock:
                case LmModelImplementationType.StateEventBlockInstanceFromTemplate:
                    return LmModelImplementationType.StateEventBlockInstanceFromTemplate;
                    
                case LmModelImplementationType.None:
                case LmModelImplementationType.Equation:
                    return LmModelImplementationType.Equation;
                    
                case LmModelImplementationType.SolutionEngine:
                    return LmModelImplementationType.SolutionEngine;
                    
                case LmModelImplementationType.TimeEventBlock:
                    return LmModelImplementationType.TimeEventBlock;
            }

            return LmModelImplementationType.Undefined;
        }

        private static void CompileModelInsert(LmModelBase model, WorkInProgress work, LmModelImplementationType targetImplementation, LmModelBase childModel)
        {
            LmModelBase newModel = ModelFactory.CreateModel(model, childModel.OriginalSubmodelLastName, childModel, targetImplementation, true);

            model.AddSimObject(newModel);
            work.AddNewItem(newModel);
        }

        private static void CompileEquationInsert(LmModelBase model, WorkInProgress work, ILmEquation equation)
        {
            ILmEquation newEquation = EquationFactory.Factory(model, equation.Name, equation);
            model.AddSimObject(newEquation);
            work.AddNewItem(newEquation);
        }

        /// <summary>
        ///  Compile insertion of external dll interface into a model.
        /// </summary>
        /// <param name="model">The modelType into which the externalDllInterface is added.</param>
        /// <param name="externalDllInterface">The externalDllInterface that is added to the model.</param>
        /// <param name="work">The WorkInProgress.</param>
        public static void CompileExternalInsert(LmModelBase model, WorkInProgress work, ExternalDllInterface externalDllInterface)
        {
            var newExternalDllInterface = new ExternalDllInterface(model, externalDllInterface.Name, externalDllInterface);
            model.AddSimObject(newExternalDllInterface);
            model.AddExternalToInstance(newExternalDllInterface);
            work.AddNewItem(newExternalDllInterface);
        }

        private static void CompileConnectionInsert(LmModelBase model, WorkInProgress work, IConnection connection)
        {
            // A connection removed earlier in this same work item under the same name is reused as
            // the copy source, so its state carries over instead of the plain source definition.
            IConnection toInsert = work.RemovedItems.FirstOrDefault(item => item.Name == connection.Name) as IConnection ??
                                   connection;
            IConnection newConnection = ConnectionShared.CreateConnection(model, toInsert.Name, toInsert);
            model.AddSimObject(newConnection);
            work.AddNewItem(newConnection);
            // Values are propagated only in equation models and only for connections whose
            // condition name is not null.
            if (model.Implementation == LmModelImplementationType.Equation && newConnection.ConditionName != null)
            {
                // Propagate an inserted connection via parameter to parameter or fluid to fluid.  After parameter instances are generally
                // updated so we have to check almost for it to be there.
                ModelCompileMethods.CompileInsertConnectionPropagate(newConnection);
            }
        }

        private static void CompileVariableInsert(LmModelBase model, WorkInProgress work, IVariable variable)
        {
            IVariable inserted = variable;
            IVariable newVariable = null;
            var variableTemplate = inserted as VariableTemplate;
            // Variables are only copied from variable templates into template models. Otherwise
            // nothing is inserted here.
            if (variableTemplate != null && model.IsTemplate())
            {
                newVariable = new VariableTemplate(model, variableTemplate.Name, variableTemplate);
            }

           if (newVariable != null)
            {
                model.AddSimObject(newVariable);
                work.AddNewItem(newVariable);
            }
        }

        private static void CompileInsertConnectionPropagate(IConnection target)
        {
            if (target.ConnectionFrom == null || target.ConnectionTo == null)
            {
                return; // Do nothing if either port is not connected
            }

            // The value flows from the ConnectionFrom parameter into the ConnectionTo parameter.
            // Both ends must be parameters.
            IParameter fromParameter = target.ConnectionTo.SimObject as IParameter;
            if (fromParameter != null)
            {
                // Propagate source parameter value to new connected parameter value 
                if (target.ConnectionFrom.SimObject is IParameter sourceParameter)
                {

                    fromParameter.SetValueByUserPropagate(sourceParameter.InstanceValue);
                }
            }
        }

        /// <summary>
        /// Compiles the model updates.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="work">The work.</param>
        /// <param name="sourceModel">The source model.</param>
        public static void CompileModelUpdates(LmModelBase model, WorkInProgress work, LmModelBase sourceModel, LmModelImplementationType targetImplementation)
        {
            CompileModelUpdates(model, work, sourceModel, targetImplementation, false);
        }

        /// <summary>
        /// Compiles the model updates.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="work">The work.</param>
        /// <param name="sourceModel">The source model.</param>
        /// <param name="isLibNameChange">if set to <c>true</c> [is lib name change].</param>
        public static void CompileModelUpdates(LmModelBase model, WorkInProgress work, LmModelBase sourceModel, LmModelImplementationType targetImplementation, bool isLibNameChange)
        {
            var checkConditionResult = BuildTrueConditionLowerSubmodelLastNames(model, sourceModel);

            // WorkInProgress object is valid means the due to the same elements found in model and templates
            var updatedElementsList = new List<Tuple<ISimObject, ISimObject>>();
            foreach (var child in model.SimObjects.Where(s => checkConditionResult.ContainsKey(s.OriginalSubmodelLastName)))
            {
                List<ISimObject> item;
                sourceModel.SimObjects.TryFindAllBySubmodelLastName(child.OriginalSubmodelLastName, out item);

                #region Compile Source Connection List Based on Conditions

                // Only the first source item with the matching last name is used for the update.
                ISimObject toUpdateFrom = item.FirstOrDefault();
                bool connectionRevisionOutOfDate = false;
                var conn = toUpdateFrom as IConnection;
                if (conn != null)
                {
                    var connection = child as IConnection;
                    if (connection != null)
                    {
                        connectionRevisionOutOfDate = conn.CheckConnectionRevision(connection);
                    }
                }

                // An item is updated when its source revision is newer or when the connection
                // revision check reports a change.
                if ((toUpdateFrom != null && child.SourceRevisionOutOfDate(toUpdateFrom)) || connectionRevisionOutOfDate)
                {
                    updatedElementsList.Add(new Tuple<ISimObject, ISimObject>(child, toUpdateFrom));
                }

                #endregion
            }

            // Update the items, wip is checked to ensure that the Ports and submodels are always at the bottom of the Update
            if (updatedElementsList.Any(commonElement => !CompileUpdates2(model, work, targetImplementation, commonElement, isLibNameChange)))
            {
                return;
            }

            CompilePortUpdates(model, work, sourceModel);
            CompileGraphicalObjects(model, work, sourceModel);
        }

        private static void CompilePortUpdates(LmModelBase model, WorkInProgress work, LmModelBase sourceModel)
        {
            if (NeedsToCompileUpdates(model, sourceModel))
            {
                var uv = new CompileUpdatesVisitor(sourceModel);
                model.Accept(uv);
                work.AddDirtyItem(model);
            }
        }

        /// <summary>
        /// If the model.implementation and the src.implementation are the same, we only need to do a generic UPDATE.
        /// If implementation is a port or a submodelbase, then we always need to ecompile updates. If the impllementation is different whether the model implementation changed 
        /// (RenameQuery unchecked) OR if the port has been changed to use a different library port DIFFERENT
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="sourceModel">Source model</param>
        /// <returns></returns>
        public static bool NeedsToCompileUpdates(LmModelBase model, LmModelBase sourceModel)
        {
            bool needsPortCompileUpdates = false;

            // Port updates are needed when both are state event blocks with different port
            // properties. For an instance made from a template they are also needed when the
            // library submodel was renamed, has a different direction, or can no longer be found.
            if (model.Implementation == LmModelImplementationType.StateEventBlock
                && sourceModel.Implementation == LmModelImplementationType.StateEventBlock)
            {
                needsPortCompileUpdates = LmModelBase.PortPropertiesAreDifferent(model, sourceModel);
            }
            else if (model.Implementation == LmModelImplementationType.StateEventBlockInstanceFromTemplate
                     && sourceModel.Implementation == LmModelImplementationType.StateEventBlock)
            {
                needsPortCompileUpdates = LmModelBase.PortPropertiesAreDifferent(model, sourceModel);
                if (!needsPortCompileUpdates)
                {
                    // If the direction is different then we need to check if the source was renamed.
                    LmModelBase fromModel = model.FetchSubmodelFromLibrary();
                    if (fromModel != null)
                    {
                        string fromModelOriginalSubmodelLastName = fromModel.OriginalSubmodelLastName;
                        needsPortCompileUpdates = ((model.OriginalSubmodelLastName != fromModelOriginalSubmodelLastName) || !(model.Direction == fromModel.Direction));
                    }
                    else
                    {
                        needsPortCompileUpdates = true;
                    }
                }
            }
            else if (model.Implementation == LmModelImplementationType.SolutionEngine && sourceModel.Implementation == LmModelImplementationType.StateEventBlockInstanceFromTemplate)
            {
                // A solution engine needs updates when it has no "ParentCanvas" graphical or when
                // that graphical's connector color, style or thickness differs from the source
                // port line settings.
                var graphObject = model.GetGraphicalObject("ParentCanvas");
                needsPortCompileUpdates = graphObject == null || ConnectorGraphicalObjectDiffersFromPortLineStyles(graphObject, sourceModel);
            }

            return needsPortCompileUpdates;
        }

        /// <summary>
        /// Compiles the parameter updates.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="work">The work.</param>
        /// <param name="sourceModel">The source model.</param>
        public static void CompileParameterUpdates(LmModelBase model, WorkInProgress work, LmModelBase sourceModel)
        {
            foreach (var param in sourceModel.ParameterDictionary)
            {
                var s = param.PrimaryKey.LastName;
                ISimObject t;
                // Only parameters that already exist by last name and have an outdated revision
                // are updated. New parameters are added by the insert step.
                if (model.TryGetSimObject(s, out t) && t.SourceRevisionOutOfDate(param))
                {
                    // Compile it
                    var pparam = new CompileUpdatesVisitor(param);
                    t.Accept(pparam);
                    work.AddDirtyItem(t);
                }
            }
        }

        private static bool CompileUpdates2(LmModelBase model, WorkInProgress work, LmModelImplementationType targetImplementation, Tuple<ISimObject, ISimObject> element, bool isLibNameChange = false)
        {
            var simObject = element.Item1;
            var libObject = element.Item2;
            // An item of the same kind is updated in place. A change of kind replaces the item
            // entirely.
            if (libObject.ItemType == simObject.ItemType)
            {
                bool connectionRevisionOutOfDate = false;
                var lObj = libObject as IConnection;
                if (lObj != null)
                {
                    var simObj = simObject as IConnection;
                    if (simObj != null)
                    {
                        connectionRevisionOutOfDate = lObj.CheckConnectionRevision(simObj);
                    }
                }
                
                if (simObject.SourceRevisionOutOfDate(libObject) || connectionRevisionOutOfDate)
                {
                    // Update
                    var uv = new CompileUpdatesVisitor(libObject);
                    simObject.Accept(uv);
                    var variable = libObject as IVariable;
                    if (variable != null)
                    {
                        // Updating a state variable can change its dimension, so its dNAMEdt
                        // derivative is resized to match.
                        if (variable.VarTypeAttribute == SolverVariableType.State)
                        {
                            UpdateDerivativeVariable(model, variable, work);
                        }
                    }

                    work.AddDirtyItem(simObject);
                }

                // Post updates for port and submodel - this is used to reset the port and submodel when type is removed
                UpdateSubmodelAndPort(model, work, targetImplementation, libObject, simObject, isLibNameChange);
            }
            else
            {
                // if they are completely different items delete and insert the model - then do new insert operation
                CompileReplacement(model, work, libObject, simObject, simObject.Name, targetImplementation);
            }

            return true;
        }
        
        private static void UpdateSubmodelAndPort(LmModelBase model, WorkInProgress work, LmModelImplementationType targetImplementation, ISimObject libObject, ISimObject simObject, bool isLibNameChange = false)
        {
            var subModel = simObject as LmModelBase;
            if (subModel != null)
            {
                var libModel = libObject as LmModelBase;
                if (libModel != null)
                {
                    // A submodel with its own model type is replaced only when the library now
                    // points to a different type. An untyped and empty one is updated directly
                    // from the library item.
                    if (CanUpdateSubmodelOrPortOnTypeChange(subModel, libModel))
                    {
                        CompileUpdateSubmodelOnTypeChange(model, work, targetImplementation, libObject, simObject, isLibNameChange);
                    }
                    else if (subModel.ModelTypePrimaryKey == null && !subModel.Children.Any())
                    {
                        // If port/submodel don't have a type then compile updates from library Port/Submodel 
                        CompileModelForModelUpdates(subModel, libModel, work, subModel.Implementation);
                    }
                }
            }
        }

        private static bool CanUpdateSubmodelOrPortOnTypeChange(LmModelBase simModel, LmModelBase libModel)
        {
            return simModel.ModelTypePrimaryKey != null && !Equals(libModel.ModelTypePrimaryKey, simModel.ModelTypePrimaryKey);
        }

        private static bool ConnectorGraphicalObjectDiffersFromPortLineStyles(IGraphicalObject go, LmModelBase sourceModel)
        {
            var parentColor = go.GetSValue("ConnectorColor");
            var parentType = go.GetSValue("ConnectorStyle");
            var parentThickness = go.GetSValue("ConnectorThickness");

            return parentColor != sourceModel.PortLineColor || parentType != sourceModel.PortLineStyle ||
                   parentThickness != sourceModel.PortLineThickness;
        }

        private static void CompileUpdateSubmodelOnTypeChange(LmModelBase parentModel, WorkInProgress work, LmModelImplementationType targetImplementation, ISimObject submodelTemplate, ISimObject submodelInstance, bool isLibNameChange = false)
        {
            var instance = submodelInstance as LmModelBase;
            // Replacement on a type change happens only when the owner is in the simulation
            // namespace.
            if (instance != null && instance.Owner.PrimaryKey.InSimulationNamespace)
            {
                CompileReplacement(parentModel, work, submodelTemplate, submodelInstance, submodelInstance.PrimaryKey.Name, targetImplementation, isLibNameChange);
            }
        }

        public static void CompileReplacement(LmModelBase model, WorkInProgress work, ISimObject libObject, ISimObject simObject, string commonElement, LmModelImplementationType targetImplementation)
        {
            CompileReplacement(model, work, libObject, simObject, commonElement, targetImplementation, false);
        }

        /// <summary>
        /// Recompiles the replacement.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="work">The work.</param>
        /// <param name="libObject">The library submodel.</param>
        /// <param name="simObject">The sim object.</param>
        /// <param name="commonElement">The common element.</param>
        public static void CompileReplacement(LmModelBase model, WorkInProgress work, ISimObject libObject, ISimObject simObject, string commonElement, LmModelImplementationType targetImplementation, bool isLibNameChange)
        {
            // Delete sim object
            if (!isLibNameChange)
            {
                // Update only for non library changes
                work.AddRemovedItem(simObject);
            }

            model.RemoveSimObject(simObject);

            // Remove tree recursively from primary key dictionary
            model.PrimaryKeyDictionary.RemoveTree(simObject);

            // Create a new sim object and insert it into the model
            ISimObject inserted;
            var libModel = libObject as LmModelBase;
            if (libModel == null)
            {
                // Non-model items are copied directly. Models are rebuilt through the factory for
                // the target implementation.
                inserted = libObject.CopyItem(model, libObject.OriginalSubmodelLastName);
            }
            else
            {
                LmModelBase translatedModel = ModelFactory.CreateModel(model, libModel.OriginalSubmodelLastName, libModel, targetImplementation, true);
                inserted = translatedModel;
            }

            model.AddSimObject(inserted);

            // Add the new sim object to work in progress
            work.AddNewItem(inserted);
        }

        /// <summary>
        /// Compiles the graphical objects.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="work">The work.</param>
        /// <param name="sourceModel">The source model.</param>
        public static void CompileGraphicalObjects(LmModelBase model, WorkInProgress work, GraphicalContainer sourceModel)
        {
            foreach (LmGraphicalObject graphicalObject in sourceModel.GraphicalObjectsDictionary.Values)
            {
                // Update the icons from source in to the instance
                if (graphicalObject.Name == "Icons")
                {
                    // Icons are the exception. They are always replaced from the source, even when
                    // the model already has them.
                    CompileIcons(model, work, sourceModel);
                }
                
                // If the GraphicalObject is already present in the model then do not modify it
                if (!model.GraphicalObjectsDictionary.ContainsKey(graphicalObject.Name))
                {
                    LmGraphicalObject inserted;
                    var graphicalObjectLmShape = graphicalObject as LmShape;
                    if (graphicalObjectLmShape != null)
                    {
                        inserted = new LmShape(model, graphicalObjectLmShape.Name, graphicalObjectLmShape);
                    }
                    else
                    {
                        inserted = new LmGraphicalObject(model, graphicalObject.Name, graphicalObject);
                    }

                    if (inserted.Name != null)
                    {
                        // Don't use Dictionary.Add since it might already exist!
                        model.GraphicalObjectsDictionary[graphicalObject.Name] = inserted;
                        work.AddNewItem(inserted);
                    }
                }
            }
        }

        /// <summary>
        /// Compiles the icons.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="work">The work.</param>
        /// <param name="sourceModel">The source model.</param>
        public static void CompileIcons(LmModelBase model, WorkInProgress work, GraphicalContainer sourceModel)
        {
            IGraphicalObject sourceIcons;
            if (sourceModel.GraphicalObjectsDictionary.TryGetValue("Icons", out sourceIcons))
            {
                // Simply Replace the old Icons Object with a new one...blind copy
                IGraphicalObject oldIcons;
                if (model.GraphicalObjectsDictionary.TryGetValue("Icons", out oldIcons))
                {
                    model.GraphicalObjectsDictionary.Remove("Icons");
                    // The old icons are dropped from the key dictionary too, so the new object of
                    // the same name can be registered.
                    model.PrimaryKeyDictionary.RemoveItem(oldIcons);
                }

                LmGraphicalObject icons = new LmGraphicalObject(model, "Icons", sourceIcons);

                // Temporary hack to reuse maximize icon for SolutionEngine libraries
                if (model.Implementation == LmModelImplementationType.SolutionEngine)
                {
                    // Show the SolutionEngine Maximize Icon
                    icons.SetSValue("Default", @"<?xml version=""1.0"" encoding=""UTF-8""?>
                <Viewbox xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" Stretch=""Uniform"">
                    <Canvas Name=""svg2"" Width=""48"" Height=""48"">
                        <Canvas Name=""layer1"">
                            <Canvas.RenderTransform>
                                <TranslateTransform X=""0"" Y=""-1004.3622"" />
                            </Canvas.RenderTransform>
                            <Path xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"" Name=""path2985"" StrokeThickness=""4"" Stroke=""#FF000000"" StrokeMiterLimit=""4"" StrokeLineJoin=""Miter"" StrokeStartLineCap=""Flat"" StrokeEndLineCap=""Flat"">
                                <Path.Data>
                                    <PathGeometry Figures=""m 4.1108312 1047.5259 15.4760708 0 -0.120907 -35.6675 19.586902 0"" FillRule=""NonZero"" />
                                </Path.Data>
                            </Path>
                        </Canvas>
                    </Canvas>
                </Viewbox>");
                }

                model.GraphicalObjectsDictionary[icons.Name] = icons;

                // Replaced icons are reported as changed, first-time icons as new.
                if (oldIcons != null)
                {
                    work.AddDirtyItem(icons);
                }
                else
                {
                    work.AddNewItem(icons);
                }
            }
        }

        #endregion Model Update Operations (WorkInProgress)      
        #region ExpandEquation

        /// <summary>
        /// Calls accept class for all the connection objects in the model for REF:590.The visitor will expand array connections to individual variable connections.
        /// </summary>
        /// <param name="model">The model with connections.</param>
        public static void ExpandEquationForArrayElements(LmModelBase model)
        {
            foreach (var item in model.ConnectionDictionary)
            {
                // Only "Variable" connections are expanded by the visitor.
                if (item.ConnectionType == "Variable")
                {
                    CompileUpdatesVisitor expandEquationVisitor = new CompileUpdatesVisitor(item);
                    item.Accept(expandEquationVisitor);
                }
            }
        }

        #endregion
        /// <summary>
        /// A model that comes around again more than this many times during the top-down walk is
        /// treated as circular.
        /// </summary>
        internal const int NumberOfSubmodelLevelsSupported = 10;
    }
}
