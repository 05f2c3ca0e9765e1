/*
 * Builds and refreshes the child objects of a compiled model from its library source. Child
 * models, equations, external interfaces, connections and variables are instantiated, attached to
 * the owning model and, when a WorkInProgress is supplied, reported to it as new items.
 * CompileModelUpdates starts an update pass: it wraps the work in a CompilingActivity and hands a
 * parameter bundle to ModelUpdatesProcessor. The helpers below share collections built during such
 * a pass: (compiled child, source) pairs in commonElementsList, sets of inserted and deleted
 * submodels, and a list of internal port connectors paired with their source connections.
 * Conditions are evaluated through TestSimObjectCondition, which can memoise results in a
 * caller-supplied dictionary.
 */
using JetBrains.Annotations;
using SimCentral.Server.LibraryManagement;
using SimCentral.Server.LibraryManagement.Engineering;
using SimCentral.Server.LibraryManagement.Engineering.Equations;
using SimCentral.Server.LibraryManagement.Engineering.ExternalEquations;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Engineering.Variables;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Connections;
using SimCentral.Server.SimulationBuilding.Engineering.Conditions;
using SimCentral.Server.SimulationBuilding.Engineering.Equations;
using SimCentral.Server.SimulationBuilding.Engineering.ExternalEquations;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Trends;
using SimCentral.Server.SimulationBuilding.Engineering.Utilities;
using SimCentral.Server.SimulationBuilding.Engineering.Variables;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Solver;
using System;
using System.Collections.Generic;
using System.Linq;
using EquationFactory = SimCentral.Server.SimulationBuilding.Engineering.Equations.EquationFactory;
using SystemVariableRecorder = SimCentral.Server.SimulationBuilding.Engineering.Parameters.SystemVariableRecorder;


namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
    /// <summary>
    /// deprecated - this design has lead to issue.  Replace with more gradual compiled approach.
    /// </summary>
    public static partial class ModelCompileMethods
    {
        /// <summary>
        /// Registers the connection's two ends in the connection graph when either end is one of
        /// the given parameters whose data type is ModelConnectorRef. Connections with an unset
        /// end, or with an end that is not a parameter instance, are ignored. Each matching
        /// parameter in the list triggers the graph call.
        /// </summary>
        private static void UpdateConnection(Connection connection, IEnumerable<IParameterInstance> parameterList)
        {
            // check variable list that contains this connection
            if (connection.ConnectionFrom == null || connection.ConnectionTo == null)
            {
                return;
            }

            // get the object both from and to is pointed to
            var from = connection.ConnectionFrom.SimObject as IParameterInstance;
            var to = connection.ConnectionTo.SimObject as IParameterInstance;

            // Only links whose two ends are both parameter instances are considered here.
            if (from == null || to == null)
            {
                return;
            }

            foreach (var p in parameterList) // Parameter
            {
                // Only parameters that reference model connectors can take part in this kind of
                // link; other data types are skipped.
                if (p.ParameterDataType != ParameterDataType.ModelConnectorRef) continue;

                // Reference equality: the parameter must be the very object at one end of the
                // connection.
                if (from == p || to == p)
                {
                    connection.AddSimObjectsToConnectionGraph(connection.ConnectionFrom, connection.ConnectionTo);
                }
            }
        }

        /// <summary>
        /// Given a child model, returns the appropriate model implementation type to instantiate for this child model.
        /// If the type of the child model is unrecognized, throw ArgumentException
        /// </summary>
        public static ModelImplementationType GetChildModelImplementationType(LmModelBase sourceChildModel)
        {
            // Normalises the library implementation first, so only four library kinds reach the
            // conversion. For example, Default becomes Vectored and Vessel becomes
            // VesselDistillation. Anything else maps to Error.
            LmModelImplementationType modelImplementation = ChildModelImplementationTypeModelInstance(sourceChildModel);

            if (modelImplementation == LmModelImplementationType.Error)
            {
                throw new ArgumentException(@"ModelCompileMethods.GetChildImplementationType... missing Model / Child Implementation logic");
            }

            ModelImplementationType newModelImplementation = ConvertLibModelImplementationType(modelImplementation);

            // FB30019: Stack, Vessel, and Pipe Model conversion to Vectored for ModelInstances
            var vectorModelTemp = sourceChildModel as ModelType;
            // A ModelType whose converted implementation is Default but which declares a non-empty
            // Dimension becomes VectorRef. Without a Dimension it stays Default, and any other
            // converted implementation is returned as it is.
            if (vectorModelTemp != null && newModelImplementation == ModelImplementationType.Default && !string.IsNullOrEmpty(vectorModelTemp.Dimension))
            {
                newModelImplementation = ModelImplementationType.VectorRef;
            }

            return newModelImplementation;
        }

        /// <summary>
        /// Collapses aliases. Vessel and VesselDistillation both yield VesselDistillation, and
        /// Default and Vectored both yield Vectored. Stack and PackedRod pass through unchanged.
        /// Every other value yields Error, which GetChildModelImplementationType turns into an
        /// ArgumentException.
        /// </summary>
        private static LmModelImplementationType ChildModelImplementationTypeModelInstance
            (LmModelBase sourceChildModel)
        {
            switch (sourceChildModel.Implementation)
            {
                case LmModelImplementationType.Vessel:
                case LmModelImplementationType.VesselDistillation:
                    return LmModelImplementationType.VesselDistillation;

                case LmModelImplementationType.Default:
                case LmModelImplementationType.Vectored:
                    return LmModelImplementationType.Vectored;

                case LmModelImplementationType.Stack:
                    return LmModelImplementationType.Stack;

                case LmModelImplementationType.PackedRod:
                    return LmModelImplementationType.PackedRod;

                default:
                    return LmModelImplementationType.Error;
            }
        }

        /// <summary>
        /// A condition name the model does not define counts as satisfied. A defined condition is
        /// satisfied only if its Value reads true without throwing an ArgumentException.
        /// </summary>
        private static bool TestSimObjectConditionInternal(ModelBase model, string conditionName)
        {
            AbstractCondition ac;
            return !model.TryGetCondition(conditionName, out ac) || IsValidCondition(ac);
        }

        /// <summary>
        /// Test SimObject Condition
        /// Given a model, check if the object condition is defined and evaluate its boolean value
        /// I.E a model (using the syntax of BuildingBlocks) where one of the SimObject 
        /// element in the model contains definition of 'Condition'
        /// </summary>
        public static bool TestSimObjectCondition(this ModelBase model, string conditionName, Dictionary<string, bool> cache = null)
        {
            // A null or empty condition name means unconditional: it yields true without touching
            // the model or the cache.
            var res = true;
            if (!string.IsNullOrEmpty(conditionName))
            {
                if (cache != null)
                {
                    // On a cache miss the condition is evaluated once and stored. Later tests of
                    // the same name with the same cache reuse that first result, even if the
                    // model's condition changes in the meantime.
                    if (!cache.TryGetValue(conditionName, out res))
                    {
                        res = TestSimObjectConditionInternal(model, conditionName);
                    }

                    cache[conditionName] = res;
                }
                else
                {
                    res = TestSimObjectConditionInternal(model, conditionName);
                }
            }

            return res;
        }

        private static bool IsValidCondition(AbstractCondition abstractCondition)
        {
            // Only ArgumentException is turned into false; any other exception from Value
            // propagates to the caller.
            try
            {
                return abstractCondition.Value;
            }
            catch (ArgumentException)
            {
                // If the value throws ArgumentException when accessing the 'Value'
                // the abstractCondition is not Valid
                return false;
            }
        }

        /// <summary>
        /// Processes requests to insert a model to this model.
        /// </summary>
        private static ModelBase CompileModelInsert(
            ModelBase model,
            WorkInProgress work,
            ModelImplementationType targetImplementation,
            LmModelBase childModel)
        {
            // Read from the original child before childModel may be replaced by a resolved
            // template, so the instance is named after the slot declared in the source.
            var originalSubmodelLastName = childModel.OriginalSubmodelLastName;

            var sourceChildModel = childModel; // Save original ChildModel for the mapping in the LM_Model ObjectType type.
            // A child with a model type parameter is replaceable, and the parameter is resolved
            // against the containing model to the template actually chosen. If the parameter is
            // not referenced, no instance is created and null is returned. If it resolves to null,
            // the check below also leads to null.
            if (!string.IsNullOrEmpty(childModel.ModelTypeParameter))
            {
                bool isReferenced;
                bool isResolved;
                childModel = ResolveModelTypeParamToModelTemplate(model, childModel.ModelTypeParameter, out isReferenced, out isResolved);

                if (!isReferenced)
                {
                    return null;
                }
            }

            if (childModel != null)
            {
                ModelBase modelInstance = ModelFactory.CreateModel(
                    model,
                    originalSubmodelLastName,
                    childModel,
                    targetImplementation,
                    true,
                    sourceChildModel);

                // The instance is attached to its parent before being reported to work, so
                // anything handling the new items finds it already in the model.
                model.AddSimObject(modelInstance);

                // work is optional; without it the instance is attached but not listed as a new
                // item.
                if (work != null)
                {
                    work.AddNewItem(modelInstance);
                }

                return modelInstance;
            }

            return null;
        }

        /// <summary>
        /// Creates the equation and marks the variables it uses as stale before attaching it to the
        /// model. It is then reported to work if one is given.
        /// </summary>
        public static Equation CompileEquationInsert(
            ModelBase model,
            WorkInProgress work,
            ILmEquation equation)
        {
            var equationInstance = EquationFactory.Factory(model, equation.Name, equation);
            ModelBase.SetStaleVariablesInEquation(equationInstance);
            model.AddSimObject(equationInstance);
            if (work != null)
            {
                work.AddNewItem(equationInstance);
            }

            return equationInstance;
        }

        /// <summary>
        /// Creates the simulation-side external interface from the library definition, using the
        /// same name. It is registered twice on the model, as a child object and in the model's
        /// external list.
        /// </summary>
        public static void CompileExternalInsert(ModelBase model, WorkInProgress work, SimCentral.Server.LibraryManagement.Engineering.ExternalEquations.ExternalDllInterface externalDllInterface)
        {
            var externalInstance = new SimCentral.Server.SimulationBuilding.Engineering.ExternalEquations.ExternalDllInterface(model, externalDllInterface.Name, externalDllInterface);
            model.AddSimObject(externalInstance);
            model.AddExternalToInstance(externalInstance);
            if (work != null)
            {
                work.AddNewItem(externalInstance);
            }
        }

        /// <summary>
        /// Instantiates a connection from its template unless one with the same name already
        /// exists. Port-typed templates are checked against the model connector dictionary and all
        /// others against the connection dictionary. Returns null when skipped, when the template
        /// lacks a type or either endpoint, or when the factory returns null.
        /// </summary>
        [CanBeNull]
        private static ISimObject CompileConnectionInsert(
            ModelBase model,
            IConnection connectionTemplate,
            Dictionary<ModelBase, int> insertedModelContainers,
            bool propagate = true)
        {
            bool skipConnection = connectionTemplate.ConnectionType == "Port"
                ? model.ModelConnectorDictionary.Contains(connectionTemplate.Name)
                : model.ConnectionDictionary.Contains(connectionTemplate.Name);

            if (skipConnection)
            {
                return null;
            }

            if (connectionTemplate.ConnectionType != null &&
                connectionTemplate.ConnectionTo != null &&
                connectionTemplate.ConnectionFrom != null)
            {
                ISimObject simObject = ConnectionFactory.Create(model, connectionTemplate);

                if (simObject == null)
                {
                    return null;
                }

                model.AddSimObject(simObject);

                // Propagation runs only for conditioned connections that link parameters or
                // models, and only when the caller allows it. For example, an unconditional
                // parameter link never reaches CompileInsertConnectionPropagate from here.
                var conditionedParameter = simObject.ConditionName != null &&
                                           (connectionTemplate.IsParameterConnection ||
                                            connectionTemplate.IsModelConnection);

                if (conditionedParameter && propagate)
                {
                    CompileInsertConnectionPropagate(simObject, insertedModelContainers);
                }

                return simObject;
            }

            return null;
        }

        /// <summary>
        /// Process Variable Insert
        /// </summary>
        private static IVariableInstance CompileVariableInsert(ModelBase model, WorkInProgress work, IVariable variable, bool isModelUpdate = false)
        {
            // Only a VariableTemplate source produces an instance. Any other IVariable leaves
            // variableInstance null: nothing is added, but the trend and mode steps below still
            // run.
            var temp = variable;
            IVariableInstance variableInstance = null;
            var variableTemplate = temp as VariableTemplate;

            if (variableTemplate != null)
            {
                variableInstance = new VariableInstance(model, variableTemplate.Name, variableTemplate);

                // If a favorite variable has been deleted, the favorite will be restored when the variable is added to the flowsheet
                var favoriteAction = variableInstance.TopObject as ISimulationNotifications;
                // Notification happens only during a model update and only when the top object
                // implements ISimulationNotifications. It passes the new instance's current
                // favorite flag.
                if (favoriteAction != null && isModelUpdate)
                {
                    favoriteAction.ActOnVariablesFavoriteStateChanged(variableInstance, variableInstance.IsFavorite);
                }

                // PBI 245461: Flowsheet Historian - SelectAll Total Variables
                SystemVariableRecorder.RecordTotalizedVariable(variableInstance, true);
            }

            if (variableInstance != null)
            {
                model.AddSimObject(variableInstance);
                if (work != null)
                {
                    work.AddNewItem(variableInstance);
                }
            }

            // Trend handling and mode updates need both a work record and a Simulation at the top
            // of the object tree.
            if (work != null)
            {
                var sim = model.TopObject as Simulation;
                if (sim != null)
                {
                    CompileTrends(work, sim, variableInstance);
                    if (variableInstance != null)
                    {
                        // Only the new variable is switched to the simulation's current mode. If
                        // no instance was created, the mode is reapplied to every variable of the
                        // model recursively.
                        model.UpdateMode(sim.CurrentSimulationMode, new List<IVariableInstance> { variableInstance });
                    }
                    else
                    {
                        model.UpdateMode(sim.CurrentSimulationMode, model.VariablesRecursive);
                    }
                }
            }

            return variableInstance;
        }

        /// <summary>
        /// Inserting a connection can affect insert of other components:
        /// -  connection from a variable to an input causes the variable to be initialized with the input value of the input
        /// </summary>
        private static void CompileInsertConnectionPropagate(ISimObject connectionSimObject, Dictionary<ModelBase, int> insertedModelContainers)
        {
            // Only Connection objects with both ends set are handled, and among them only
            // parameter connections do anything.
            if (!(connectionSimObject is Connection connectionInstance))
            {
                return;
            }

            if (connectionInstance.ConnectionFrom == null || connectionInstance.ConnectionTo == null)
            {
                return;
            }

            if (connectionInstance.IsParameterConnection)
            {
                // When the connection has entries in Instances, each entry is examined for
                // containers needing recompilation. Otherwise the from value is copied directly to
                // the to end.
                if (connectionInstance.Instances.Count > 0)
                {
                    DetermineIfModelInstanceContainersNeedsToBeRecompiled(insertedModelContainers, connectionInstance);
                }
                else
                {
                    SetParameterValueAndPropagate(connectionInstance);
                }
            }
        }

        /// <summary>
        /// Determine if Model Instance Containers Needs To Be Recompiled
        /// </summary>
        private static void DetermineIfModelInstanceContainersNeedsToBeRecompiled(Dictionary<ModelBase, int> insertedModelContainers, Connection target)
        {
            // Without a container map there is nowhere to record recompilation, so nothing
            // happens.
            if (insertedModelContainers == null)
            {
                return;
            }

            // Each instance connection counts only when both of its ends are parameter instances.
            foreach (Connection connection in target.Instances)
            {
                var to = connection.ConnectionTo.SimObject as IParameterInstance;
                var from = connection.ConnectionFrom.SimObject as IParameterInstance;

                if (to == null || !(from is IParameterInstance))
                {
                    continue;
                }

                // If the 'to' end of a parameter connection is given a value, we have to re-compile its containerListener.
                if (!string.IsNullOrEmpty(to.InstanceValue.ToString()))
                {
                    var model = to.Owner as ModelInstance;
                    // The to end's owner must be a ModelInstance whose SubmodelContainer is
                    // already a key in the map. The entry for the owner's Owner is then set to 1,
                    // overwriting any earlier value for that key.
                    if (model != null && insertedModelContainers.ContainsKey((ModelBase)model.SubmodelContainer))
                    {
                        insertedModelContainers[(ModelBase)model.Owner] = 1;
                    }
                }
            }
        }

        /// <summary>
        /// Set Parameter Value And Propagate
        /// </summary>
        private static void SetParameterValueAndPropagate(Connection target)
        {
            // Copies the from value to the to parameter through the user-propagating setter. This
            // happens only when both ends are parameter instances and the source value renders as
            // a non-empty string; an empty source leaves the target untouched.
            var to = target.ConnectionTo.SimObject as IParameterInstance;
            if (to != null)
            {
                var from = target.ConnectionFrom.SimObject as IParameterInstance;

                if (from != null && !string.IsNullOrEmpty(from.InstanceValue.ToString()))
                {
                    to.SetValueByUserPropagate(from.InstanceValue);
                }
            }
        }

        /// <summary>
        /// Compile Trends
        /// </summary>
        private static void CompileTrends(WorkInProgress work, Simulation simulation, IVariableInstance target)
        {
            // Nothing is done unless this pass removed items, and among them at least one trend
            // item.
            if (work.RemovedItems == null) { return; }

            var removedTrendItems = work.RemovedItems.Where(item => item.ItemType == SimObject.ItemTypes.TrendItem).ToList();
            // removedTrendTimeSeriesCollectionTemplate
            if (removedTrendItems.Count == 0) { return; }

            // A removed trend item is considered only when a removed variable has the same name as
            // its key's last name, compared case-insensitively.
            var removedVariables = work.RemovedItems.Where(item => item.ItemType == SimObject.ItemTypes.Variable).ToList(); // removedVariables
            var trendItemsToRename = AnyTrendTimeSeriesCollectionToRename(removedTrendItems, removedVariables);
            if (trendItemsToRename.Count > 0)
            {
                UpdateTrends(trendItemsToRename, work, target, simulation.MainFlowsheet);
            }
        }

        /// <summary>
        /// Creates a collection of the deleted  TrendTimeSeriesCollection but only those
        /// that should be renamed and placed back into the model since it has been 
        /// re-compiled.
        /// </summary>
        private static IList<ISimObject> AnyTrendTimeSeriesCollectionToRename(IList<ISimObject> removedTrendTimeSeriesCollection, IList<ISimObject> removedVariables)
        {
            // Pairs every removed trend item with every removed variable and keeps the trend item
            // whenever its NameKey last name equals the variable's name, ignoring case. A trend
            // item that matches several variables appears once per match; for example, two removed
            // variables with the same name yield the item twice.
            return removedTrendTimeSeriesCollection
                .SelectMany(ti => removedVariables, (ti, v) => new { ti, v })
                .Where(a => ((NameKey)a.ti.PrimaryKey).LastName.Equals(a.v.Name, StringComparison.OrdinalIgnoreCase))
                .Select(a => a.ti).ToList();
        }

        /// <summary>
        /// Goes through every trend of the main flowsheet and hands each one only the selected
        /// items it owns.
        /// </summary>
        private static void UpdateTrends(IList<ISimObject> trendItemsToRename, WorkInProgress work, IVariableInstance target, IInternalFlowsheet flowSheet)
        {
            foreach (Trend trend in flowSheet.Trends)
            {
                IEnumerable<ISimObject> trendItems = TrendTimeSeriesCollectionMatchingTheOwnerTrend(trendItemsToRename, trend);
                CreateNewTrendTimeSeriesCollectionBasedOnMatched(work, target, trend, trendItems);
            }
        }

        private static IEnumerable<ISimObject> TrendTimeSeriesCollectionMatchingTheOwnerTrend(
            IEnumerable<ISimObject> trendItemsToRename,
            Trend ownerTrend)
        {
            // Distinct collapses the repeated entries produced by the cross join, so each item
            // owned by this trend appears once.
            return trendItemsToRename.Where(item => item.Owner == ownerTrend).Distinct();
        }

        private static void CreateNewTrendTimeSeriesCollectionBasedOnMatched(
            WorkInProgress work,
            IVariableInstance target,
            Trend trend,
            IEnumerable<ISimObject> trendItems)
        {
        }

        /// <summary>
        /// Core function for processing requests to update a model.  Updates includes processes deletes, 
        /// inserts and instantiation requests to the given model.  Model specific processing includes:
        /// sub models, connections, ports, variables, and logic.
        /// </summary>
        public static void CompileModelUpdates(
            ModelBase model,
            WorkInProgress work,
            LmModelBase sourceModel,
            ModelImplementationType targetImplementation)
        {
            // PBI #49023 - Accumulate Compile Time for Models.
            using (new CompilingActivity(model))
            {
                // Built from the model and its source before processing starts, so it reflects the
                // state before any change this pass makes.
                Dictionary<string, ISimObject> recordSubmodelBeingDeleted =
                    BuildTrueConditionLowerSubmodelLastNames(model, sourceModel);

                // Update passes started here always use CompileOptions.Default.
                var params0 = new ModelUpdatesProcessor.Params(
                    model,
                    work,
                    sourceModel,
                    targetImplementation,
                    CompileOptions.Default,
                    recordSubmodelBeingDeleted);

                var modelUpdatesProcessor = new ModelCompileMethods.ModelUpdatesProcessor(params0);
                modelUpdatesProcessor.Process();
            }
        }

        /// <summary>
        /// Keeps commonElementsList right for a replaceable child submodel, meaning one with a
        /// model type parameter. The child's pair is replaced by one pointing at the template the
        /// parameter now resolves to. It is dropped instead when that template has the same key as
        /// the child's current one.
        /// </summary>
        private static void AddReplaceableSubmodelIfModelTypeParamChanges(ModelBase model, ISimObject child, List<Tuple<ISimObject, ISimObject>> commonElementsList)
        {
            var modelChild = child as ModelBase;
            if (modelChild == null || string.IsNullOrEmpty(modelChild.ModelTypeParameter))
            {
                return;
            }

            bool isReferenced;
            var isReplaceableModelRef = false;
            LmModelBase dataModelComponentForModel = ResolveModelTypeParamToModelTemplate(model, modelChild.ModelTypeParameter, out isReferenced, out isReplaceableModelRef);

            // If the parameter is not referenced, the list is left as it is.
            if (!isReferenced)
            {
                return;
            }

            if (dataModelComponentForModel != null)
            {
                // An earlier pair for this child is removed first, so the new pair replaces it
                // rather than adding a second one.
                var item = commonElementsList.FirstOrDefault(c => c.Item1 == child);
                if (item != null)
                {
                    commonElementsList.Remove(item);
                }

                // The same primary key as the template the child was built from means the type has
                // not changed, so the child stays out of the list.
                if (((NameKey)dataModelComponentForModel.PrimaryKey).Equals(modelChild.ModelTypePrimaryKey))
                {
                    return;
                }

                commonElementsList.Add(new Tuple<ISimObject, ISimObject>(child, dataModelComponentForModel));
            }
            else
            {
                // When the parameter resolves to nothing, an existing pair is kept but its
                // source's ModelTypePrimaryKey is cleared before the pair is added back.
                var item = commonElementsList.FirstOrDefault(c => c.Item1 == child);
                if (item != null)
                {
                    commonElementsList.Remove(item);
                    ((LmModelBase)item.Item2).ModelTypePrimaryKey = null;
                    commonElementsList.Add(new Tuple<ISimObject, ISimObject>(child, item.Item2));
                }
                else if (isReplaceableModelRef) // replaceable model has a default value
                {
                    // Without an earlier pair, a replaceable reference falls back to the template
                    // the containing model stores under the child's name with its condition name
                    // appended. For example, name Pump with condition C is looked up as PumpC. If
                    // no such template exists, nothing is added.
                    var containingModel = (LmModelBase)GetModelTypeSource(model, true);
                    var name = child.Name;
                    if (!string.IsNullOrEmpty(child.ConditionName))
                    {
                        name += child.ConditionName;
                    }
                    LmModelBase defaultModel;
                    if (containingModel.ModelTemplateDictionary.TryGetSimObject(name, out defaultModel))
                    {
                        commonElementsList.Add(new Tuple<ISimObject, ISimObject>(child, defaultModel));                                                
                    }
                }
            }

        }

        /// <summary>
        /// Compile Internal Port Connectors
        /// For each internal port connectors perform the compile operations.
        /// </summary>
        private static void CompileInternalPortConnectors(List<Tuple<InternalPortConnector, IConnection>> internalPortConnectors)
        {
            // Each connector is updated from the source connection it was paired with by
            // CheckAndAddToInternalPortConnectorCollection, in list order.
            internalPortConnectors.ForEach(
                connectorSourceConnectionTuple =>
                    {
                        CompileInternalPortConnector(connectorSourceConnectionTuple.Item1, connectorSourceConnectionTuple.Item2);
                    });
        }

        /// <summary>
        /// Compile SubModel Array Containers
        /// </summary>
        private static void CompileSubModelArrayContainers(
            ModelBase model,
            LmModelBase sourceModel,
            ISimObject child,
            List<Tuple<ISimObject, ISimObject>> commonElementsList,
            HashSet<ISimObject> insertedSubmodels,
            HashSet<ISimObject> deletedSubModels,
            List<Tuple<InternalPortConnector, IConnection>> internalPortConnectors)
        {
            // Item with an Array Index set will have an array field set
            sourceModel.SimObjects.TryFindAllBySubmodelLastName(child.OriginalSubmodelLastName, out var sourceChildren);

            ISimObject source;

            // If both model and modelTemplate are of LMType - modelTemplate or Ports, then select the first possibility from sourceChildren
            if (AreModelAndModelTemplateBothModelTemplateOrPortTemplate(model, sourceModel))
            {
                source = sourceChildren.FirstOrDefault();
            }
            else
            {
                source = sourceChildren.FirstOrDefault(s => TestSimObjectCondition(model, s.ConditionName));
            }

            // The three steps share child. The connection update returns the source connection,
            // which the last step needs to pair the child with it when the child is an
            // InternalPortConnector.
            IConnection sourceConnection = CompileConnectionsUpdates(source, child, commonElementsList);
            CompileSubModelsArrayContainer(model, child, insertedSubmodels, deletedSubModels);
            CheckAndAddToInternalPortConnectorCollection(child as InternalPortConnector, sourceConnection, internalPortConnectors);
        }

        /// <summary>
        /// Add Inserted Submodels
        /// </summary>
        private static void AddInsertedSubmodels(ModelBase model, HashSet<ISimObject> insertedSubmodels)
        {
            if (insertedSubmodels.Count <= 0)
            {
                return;
            }

            // Each collected submodel is attached to the model; an empty set returns before this
            // loop.
            foreach (ISimObject child in insertedSubmodels)
            {
                model.AddSimObject(child);
            }
        }

        /// <summary>
        /// Remove Deleted Submodels
        /// </summary>
        private static void RemoveDeletedSubmodels(ModelBase model, HashSet<ISimObject> deletedSubModels)
        {
            if (deletedSubModels.Count > 0)
            {
                // A fresh WorkInProgress is passed, so removals made here are not recorded in any
                // work the caller holds.
                DeleteChildFromDictionary(model, new WorkInProgress(), deletedSubModels);
            }
        }

        /// <summary>
        /// Compile Connections Updates
        /// </summary>
        private static IConnection CompileConnectionsUpdates(
            ISimObject source,
            ISimObject child,
            List<Tuple<ISimObject, ISimObject>> commonElementsList)
        {
            // Check the source connection revision and revision of the compiled connection to see if there is any mismatch. 
            // Items to update should go into the common elements list
            var sourceConnection = source as IConnection;
            // The connection revision check applies only when the source is a library connection
            // and the child is a compiled Connection.
            bool isOutOfDate = false;
            if (sourceConnection != null && child is Connection childConnection)
            {
                isOutOfDate = childConnection.CheckConnectionRevision(sourceConnection);
            }

            // if we have a connection inside a VectorChild, has been updated the LM_Model_Object tell it.
            var type = source as ModelType;

            // If source is replaceable we must always compile the inner objects
            // In this case we must set source to planned replaceable source
            if (type != null && !string.IsNullOrEmpty(type.ModelTypeParameter))
            {
                bool isReplaceableModelRef;
                bool isResolved;
                // The resolved template replaces source for the revision comparison below. An
                // unreferenced parameter returns early and leaves commonElementsList unchanged.
                source = ResolveModelTypeParamToModelTemplate((ModelBase)child, type.ModelTypeParameter, out isReplaceableModelRef, out isResolved);

                // Do not recompile any of the inner objects since the inner objects haven't changed
                if (!isReplaceableModelRef)
                {
                    return sourceConnection;
                }
            }

            // A child is queued as a (child, source) pair when its source revision is stale or its
            // connection revision did not match. A null source can only qualify through the
            // connection check.
            if ((source != null && child.SourceRevisionOutOfDate(source)) || isOutOfDate)
            {
                // In this case we assume these items are different and remove the original 
                // and recompile the original from the source.
                var instance = child as ModelInstance;
                if (instance != null && instance.IsModelReference)
                {
                    // #179740 Model with an incoming feed from a connection should not be placed in commonElementsList to prevent triggering a compile.
                    var relativeKey = new RelativeKey(instance.Owner, instance.Name);
                    if (instance.MainFlowsheet().RelativeKeyGraph.DoesKeyHasIndegree(relativeKey))
                    {
                        return sourceConnection;
                    }
                }

                commonElementsList.Add(new Tuple<ISimObject, ISimObject>(child, source));
            }

            // The source connection is returned on every path, even when nothing is queued, so the
            // caller can pair it with an internal port connector.
            return sourceConnection;
        }

        private static void CheckAndAddToInternalPortConnectorCollection(
            InternalPortConnector internalPortConnector,
            IConnection sourceConnection,
            ICollection<Tuple<InternalPortConnector, IConnection>> internalPortConnectors)
        {
            // A pair is recorded only when the child is an InternalPortConnector and a source
            // connection was found.
            if (internalPortConnector != null && sourceConnection != null)
            {
                internalPortConnectors.Add(new Tuple<InternalPortConnector, IConnection>(internalPortConnector, sourceConnection));
            }
        }

        /// <summary>
        /// Compile Internal Port Connector
        /// </summary>
        private static void CompileInternalPortConnector(InternalPortConnector internalPortConnector, IConnection sourceConnection)
        {
            internalPortConnector.Update(sourceConnection);
        }
    }
}
