namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition.Hosting;
    using System.Linq;

    using Ixvoto.Utilities;
    using Ixvoto.Utilities.IBrowse;
    using Newtonsoft.Json.Linq;
    using SimCentral.Client.DataServices.DataModel.Abstract;
    using SimCentral.Client.DataServices.DataModel.Instances;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.Filter;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;

    /// <summary>
    /// The shared part of the IBrowse handlers: the handler instances every monitor goes
    /// through, the monitor and filter set-up, and the look-ups and updates several handlers
    /// make on the client model (find a model by key, rename, graphics, remove).
    /// </summary>
    internal static class BrowseItemAttributes
    {
        private static readonly object InstanceLock = new object();
        private static IBrowseItemQueueManager queueManager;
        private static IBrowseSimulationAttributes simulationAttributes;
        private static IBrowseParameterElementAttributes parameterElementAttributes;
        private static IBrowseVariableAttributes variableAttributes;
        private static IBrowseModelAttributes modelAttributes;

        /// <summary>
        /// Taken by handlers while they take elements out of the model, so removals from
        /// different monitors do not interleave.
        /// </summary>
        public static readonly object SyncRoot = new object();

        /// <summary>
        /// Raised when a handler starts a browse that may take a while; the shell shows its busy
        /// cursor then. Nothing happens when no one listens.
        /// </summary>
        public static event Action BusyCursorRequested;

        public static IBrowseItemQueueManager BrowseItemQueueManager
        {
            get { return Get(ref queueManager, () => new BrowseItemQueueManager(MonitorCollectionManager.Default, ServerFactory.ClientDataAccess)); }
            set { queueManager = value; }
        }

        public static IBrowseSimulationAttributes SimulationAttributes
        {
            get
            {
                return Get(ref simulationAttributes, () => new BrowseSimulationAttributes(
                    TypeHandlers<ISimulation>(),
                    ExperimentalFeatures(),
                    BrowseItemQueueManager));
            }
            set { simulationAttributes = value; }
        }

        public static IBrowseParameterElementAttributes BrowseParameterElementAttributes
        {
            get { return Get(ref parameterElementAttributes, () => new BrowseParameterElementAttributes()); }
            set { parameterElementAttributes = value; }
        }

        public static IBrowseVariableAttributes BrowseVariableAttributes
        {
            get { return Get(ref variableAttributes, () => new BrowseVariableAttributes()); }
            set { variableAttributes = value; }
        }

        public static IBrowseModelAttributes BrowseModelAttributes
        {
            get
            {
                return Get(ref modelAttributes, () => new BrowseModelAttributes(
                    TypeHandlers<IFlowsheet>(),
                    ReadAtFirstUse(TypeHandlers<IModel>),
                    BrowseVariableAttributes,
                    BrowseItemQueueManager));
            }
            set { modelAttributes = value; }
        }

        /// <summary>
        /// Drops the handlers made for a connection (they hold its client data access and its MEF
        /// container's parts), so the next connection makes its own.
        /// </summary>
        public static void Reset()
        {
            lock (InstanceLock)
            {
                queueManager = null;
                simulationAttributes = null;
                parameterElementAttributes = null;
                variableAttributes = null;
                modelAttributes = null;
            }
        }

        private static T Get<T>(ref T field, Func<T> create) where T : class
        {
            if (field == null)
            {
                lock (InstanceLock)
                {
                    field ??= create();
                }
            }

            return field;
        }

        /// <summary>
        /// The handlers of the other item types under a <typeparamref name="TParent"/> that the
        /// parts export (BrowseTypeAttributes: the simulation's scenarios, logs, tag collections, a
        /// flowsheet's heat curves, tables, ...), made at once, so they outlast the container; none
        /// without a container (a tool) or with one already disposed.
        /// </summary>
        private static IEnumerable<Lazy<IBrowseTypeAttributes<TParent>, IBrowseTypeAttributesMetataData>> TypeHandlers<TParent>() where TParent : class
        {
            try
            {
                if (Ixvoto.Utilities.DependencyContainer.ServiceProvider.Instance?.GetService(typeof(CompositionContainer)) is CompositionContainer container)
                {
                    return container.GetExports<IBrowseTypeAttributes<TParent>, IBrowseTypeAttributesMetataData>()
                        .Select(e => { var handler = e.Value; return new Lazy<IBrowseTypeAttributes<TParent>, IBrowseTypeAttributesMetataData>(() => handler, e.Metadata); })
                        .ToList();
                }
            }
            catch (InvalidOperationException)
            {
            }

            return Enumerable.Empty<Lazy<IBrowseTypeAttributes<TParent>, IBrowseTypeAttributesMetataData>>();
        }

        /// <summary>
        /// The model's handlers (connectors, equations, groups, parameters, ...) are read when the
        /// first browse item is looked up, not while the monitoring service that makes this is
        /// being composed.
        /// </summary>
        private static IEnumerable<T> ReadAtFirstUse<T>(Func<IEnumerable<T>> read)
        {
            foreach (var item in read())
            {
                yield return item;
            }
        }

        private static IExperimentalFeatures ExperimentalFeatures()
        {
            IExperimentalFeatures features = null;
            try
            {
                features = Ixvoto.Utilities.DependencyContainer.ServiceProvider.Instance?.GetService(typeof(IExperimentalFeatures)) as IExperimentalFeatures;
            }
            catch (InvalidOperationException)
            {
                // No container set up (a test or a tool): every experimental feature is off.
            }

            return features ?? new NoExperimentalFeatures();
        }

        private sealed class NoExperimentalFeatures : IExperimentalFeatures
        {
            public bool IsExperimentalFeatureOn(string featureId)
            {
                return false;
            }
        }

        #region Monitors and filters

        /// <summary>
        /// Creates the monitor of <paramref name="type"/> for <paramref name="owner"/> (the
        /// object with key <paramref name="modelKey"/>, -1 for the whole simulation) and registers
        /// it with the owner. The caller hooks its handler and starts it.
        /// </summary>
        public static IInternalMonitor SetupIBrowseMonitor<T>(T owner, IBrowseMonitors type, long modelKey) where T : IContainerObject
        {
            return SetupIBrowseMonitor(owner, ServerFactory.ClientDataAccess.IBrowseClient, type, modelKey);
        }

        /// <summary>
        /// The same, through the given browse client.
        /// </summary>
        public static IInternalMonitor SetupIBrowseMonitor<T>(T owner, IBrowseHierarchiesProxyWrapper browseClient, IBrowseMonitors type, long modelKey) where T : IContainerObject
        {
            if (owner == null)
            {
                throw new ArgumentNullException(nameof(owner));
            }

            var filter = BuildIBrowseFilter(SimNameOf(owner), type, modelKey);
            var monitor = new Monitor(browseClient, filter, Guid.NewGuid());
            owner.Monitoring.RegisterMonitor(monitor, type);
            return monitor;
        }

        /// <summary>
        /// The filter the server reads (BrowseHierachiesFilterInfoParser): (SimName and DataType)
        /// and ObjectKey. With an element name the simulation term is FlatViewSimName and the
        /// key term is (ObjectKey and ElementName).
        /// </summary>
        public static Filter BuildIBrowseFilter(string simName, IBrowseMonitors dataType, long modelKey, string elementName = null)
        {
            var withElement = !string.IsNullOrEmpty(elementName);
            FilterEntity keyTerm = Term("ObjectKey", modelKey);
            if (withElement)
            {
                keyTerm = And(keyTerm, Term("ElementName", elementName));
            }

            // The client's monitors that no server data type is named ask for the server's: a model's
            // children, the property inspector's monitor, a profile's children and a trend's series and axes (their windows') are its ModelHierarchy, the simulation's
            // children its SimulationHierarchy (its tag collections, scenarios, history and slates), a tag
            // collection's (038's monitor of its children and properties) its TagCollectionManager data (its mappings).
            // An optimization set's variables (its editor's monitor) are its Optimization data, a simulation slate's
            // properties (its units) its SimulationSlateHierarchy, a case study editor's parameters the case study's
            // CaseStudy data and a scenario editor's commands its Scenario data.
            var serverType = dataType switch
            {
                IBrowseMonitors.Children or IBrowseMonitors.IBrowse or IBrowseMonitors.ProfileChildren or IBrowseMonitors.TrendVariablesAndState => IBrowseMonitors.ModelHierarchy,
                IBrowseMonitors.SimulationChildren => IBrowseMonitors.SimulationHierarchy,
                IBrowseMonitors.OptimizationSetLockStatus => IBrowseMonitors.Optimization,
                IBrowseMonitors.SimulationSlatesProperties => IBrowseMonitors.SimulationSlateHierarchy,
                IBrowseMonitors.CaseStudyParameterEvaluationStatus => IBrowseMonitors.CaseStudy,
                IBrowseMonitors.ScenarioCommands => IBrowseMonitors.Scenario,
                IBrowseMonitors.MonitorChildren | IBrowseMonitors.MonitorProperties => IBrowseMonitors.TagCollectionManager,
                _ => dataType,
            };
            // By its declared name (DefaultFacetMonitor is asked as SimulationExtensionData), the server's data type.
            return Make(withElement ? "FlatViewSimName" : "SimName", simName, serverType.ToDeclaredName(), keyTerm);
        }

        /// <summary>
        /// The filter of a monitor whose updates the server holds back until the monitor it
        /// depends on has caught up: the key term is (ObjectKey and the data type depended on).
        /// The model elements of a flowsheet depend on its children (the models they join).
        /// </summary>
        public static Filter BuildIBrowseFilterWithDependenceDataType(string simName, IBrowseMonitors dataType, long modelKey)
        {
            // A flowsheet's elements are the server's model hierarchy (its models, ports and
            // connectors, then their changes).
            var serverType = dataType == IBrowseMonitors.ModelElements ? IBrowseMonitors.ModelHierarchy : dataType;
            var keyTerm = And(Term("ObjectKey", modelKey), Term("DependenceDataType", serverType.ToString()));
            return Make("SimName", simName, serverType.ToString(), keyTerm);
        }

        private static Filter Make(string simAttribute, string simName, string dataType, FilterEntity keyTerm)
        {
            return new Filter
            {
                FilterCriteria = And(And(Term(simAttribute, simName), Term("DataType", dataType)), keyTerm),
            };
        }

        private static FilterEntity Term(string attribute, object operand)
        {
            return new InequalityExpression { Attribute = attribute, Operator = Operator.Equal, Operand = operand };
        }

        private static FilterEntity And(FilterEntity left, FilterEntity right)
        {
            return new CompoundExpression { Left = left, Operator = BinaryOperator.And, Right = right };
        }

        private static string SimNameOf(IContainerObject owner)
        {
            switch (owner)
            {
                case ISimulation simulation:
                    return simulation.Name;
                case ISimObject simObject:
                    return simObject.SimName;
                default:
                    return owner.Name;
            }
        }

        /// <summary>
        /// Starts the simulation's own monitor (its flowsheet and the objects under the
        /// simulation).
        /// </summary>
        public static void MonitorSimulation(ISimulation simulation)
        {
            SimulationAttributes.SetupMonitor(simulation, IBrowseMonitors.Simulation);
        }

        /// <summary>
        /// Subscribes the keyword values (errors) of an equation for the equation editor.
        /// </summary>
        public static void SetupEquationKeywordMonitor(ISimObject simObject)
        {
            if (simObject?.Sim?.ContainerMonitoring.DataModelAttributes is DataItemAttributes data)
            {
                data.SubscribeKeywordObjectValues(simObject.ObjectId, simObject as IPublishable, EngineeringType.Equation, IDataKey.Errors);
                data.MonitorKeywordObjectValues();
            }
        }

        /// <summary>
        /// Subscribes the keyword values (error) of one element of an equation.
        /// </summary>
        public static void SetupEquationElementKeywordMonitor(IEquationElement equationElement)
        {
            var owner = equationElement?.Owner;
            if (owner?.Sim?.ContainerMonitoring.DataModelAttributes is DataItemAttributes data)
            {
                data.SubscribeKeywordObjectValuesForArrays(owner.ObjectId, equationElement as IPublishable, EngineeringType.Equation, equationElement.EquationElementName, IDataKey.Error);
                data.MonitorKeywordObjectValues();
            }
        }

        /// <summary>
        /// Asks the shell for its busy cursor.
        /// </summary>
        public static void SetBusyCursor()
        {
            BusyCursorRequested?.Invoke();
        }

        #endregion

        #region Look-ups

        /// <summary>
        /// The model with <paramref name="objectKey"/> at or under <paramref name="model"/>, or
        /// null.
        /// </summary>
        public static IModel FindModelRecursively(IModel model, long objectKey)
        {
            if (model == null)
            {
                return null;
            }

            if (model.ObjectId == objectKey)
            {
                return model;
            }

            foreach (var submodel in model.Submodels.ToList())
            {
                var found = FindModelRecursively(submodel, objectKey);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        /// <summary>
        /// The model, port or connector with <paramref name="objectKey"/> at or under
        /// <paramref name="model"/>, or null.
        /// </summary>
        public static IModel FindModelOrPortOrConnector(IModel model, long objectKey)
        {
            if (model == null)
            {
                return null;
            }

            if (model.ObjectId == objectKey)
            {
                return model;
            }

            IModel found = model.PortInstances.FirstOrDefault(p => p.ObjectId == objectKey);
            found ??= model.Connectors.FirstOrDefault(c => c.ObjectId == objectKey);
            if (found != null)
            {
                return found;
            }

            foreach (var submodel in model.Submodels.ToList())
            {
                found = FindModelOrPortOrConnector(submodel, objectKey);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        /// <summary>
        /// The model a removed sub-model or port was under: the sub-model named
        /// <paramref name="originalSubModelName"/> (searched from <paramref name="model"/>
        /// down), else the model with <paramref name="ownerObjectKey"/>, else
        /// <paramref name="model"/> itself.
        /// </summary>
        public static IModel FetchParentModel(IModel model, string originalSubModelName, long ownerObjectKey)
        {
            if (model == null)
            {
                return null;
            }

            if (!string.IsNullOrEmpty(originalSubModelName))
            {
                var named = FindModelByName(model, originalSubModelName);
                if (named != null)
                {
                    return named;
                }
            }

            return FindModelRecursively(model, ownerObjectKey) ?? model;
        }

        private static IModel FindModelByName(IModel model, string name)
        {
            foreach (var submodel in model.Submodels.ToList())
            {
                if (string.Equals(submodel.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return submodel;
                }

                var found = FindModelByName(submodel, name);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        #endregion

        #region Updates

        /// <summary>
        /// Adds (or refreshes) the port instance an entity reports under <paramref name="owner"/>.
        /// </summary>
        public static IModel AddPortInstance(EntityParser portData, IModel owner)
        {
            var objectId = portData.GetPropertyValue<long>("ObjectKey");
            var name = portData.GetPropertyValue<string>("Name");
            var port = owner.PortInstances.FirstOrDefault(p => p.ObjectId == objectId);
            if (port == null)
            {
                var created = new PortInstance(owner, name)
                {
                    ObjectId = objectId,
                    FullModelType = portData.GetPropertyValue<string>("ModelType"),
                    // Its connectors, which a later entity of the port updates (ParseModelUpdates).
                    ConnectionCount = portData.GetPropertyValue<int>("ConnectionCount"),
                };
                UpdateSimObjectGraphicalData(portData, created);
                owner.PortInstances.Add(created);
                return created;
            }

            UpdateName(port, portData);
            UpdateSimObjectGraphicalData(portData, port);
            return port;
        }

        /// <summary>
        /// Takes the name an entity reports, when it reports one.
        /// </summary>
        public static void UpdateName(IContainerObject item, EntityParser entityParser)
        {
            if (item != null && entityParser.TryGetPropertyValue("Name", out string name) && !string.IsNullOrEmpty(name) && item.Name != name)
            {
                item.Name = name;
            }
        }

        /// <summary>
        /// Applies a graphic object as the server sends it (DoublesDictionary,
        /// StringsDictionary) to <paramref name="item"/>; <paramref name="keyPrefix"/> is put
        /// before every key.
        /// </summary>
        public static void UpdateGraphicalObject(JObject graphicObject, IGraphicalObject item, string keyPrefix = "")
        {
            if (graphicObject == null || item == null)
            {
                return;
            }

            keyPrefix ??= string.Empty;
            if (graphicObject["DoublesDictionary"] is JObject doubles)
            {
                foreach (var entry in doubles)
                {
                    if (entry.Value != null && entry.Value.Type is JTokenType.Float or JTokenType.Integer)
                    {
                        item.SetDValue(keyPrefix + entry.Key, entry.Value.Value<double>());
                    }
                }
            }

            if (graphicObject["StringsDictionary"] is JObject strings)
            {
                foreach (var entry in strings)
                {
                    item.SetSValue(keyPrefix + entry.Key, entry.Value?.ToString());
                }
            }
        }

        /// <summary>
        /// Applies the entity's "GraphicObject" to <paramref name="simObject"/>. An object that
        /// is not graphical itself (a thermo diagram) is shown through the graphical object of
        /// its name on its owner's canvas, which is created when missing.
        /// </summary>
        public static void UpdateGraphicalObject(EntityParser entityParser, ISimObject simObject)
        {
            if (!entityParser.TryGetRawPropertyValue("GraphicObject", out JObject graphicObject))
            {
                return;
            }

            UpdateGraphicalObject(graphicObject, GraphicalObjectOf(simObject));
        }

        /// <summary>
        /// Applies every entry of the entity's "GraphicObjects" (one per canvas) to
        /// <paramref name="simObject"/>: a graphical container (a model, a connector) takes each
        /// on its own graphical object of the entry's name ("ParentCanvas"), which is created when
        /// missing.
        /// </summary>
        public static void UpdateGraphicalObjects(EntityParser entityParser, ISimObject simObject)
        {
            if (!entityParser.TryGetRawPropertyValue("GraphicObjects", out JObject graphicObjects))
            {
                return;
            }

            foreach (var entry in graphicObjects)
            {
                var item = simObject is IGraphicalContainer container ? CanvasObjectOf(container, entry.Key) : GraphicalObjectOf(simObject);
                UpdateGraphicalObject(entry.Value as JObject, item);
            }
        }

        private static IGraphicalObject CanvasObjectOf(IGraphicalContainer container, string name)
        {
            var item = container.GetGraphicalObject(name);
            if (item == null)
            {
                item = new GraphicalObject(container, name);
                container.GraphicalObjects.Add(item);
            }

            return item;
        }

        /// <summary>
        /// Applies whatever graphics the entity carries, "GraphicObject" and "GraphicObjects".
        /// </summary>
        public static void UpdateSimObjectGraphicalData(EntityParser entityParser, ISimObject simObject)
        {
            UpdateGraphicalObject(entityParser, simObject);
            UpdateGraphicalObjects(entityParser, simObject);
        }

        private static IGraphicalObject GraphicalObjectOf(ISimObject simObject)
        {
            if (simObject is IGraphicalObject graphical)
            {
                return graphical;
            }

            if (simObject?.Owner is not IGraphicalContainer container)
            {
                return null;
            }

            var item = container.GraphicalObjects.GetSimObject(simObject.Name);
            if (item == null)
            {
                item = new GraphicalObject(container, simObject.Name) { ObjectId = simObject.ObjectId };
                container.GraphicalObjects.Add(item);
            }

            return item;
        }

        /// <summary>
        /// Takes the fluid components of a newly created thermo diagram.
        /// </summary>
        public static void AddFluidComposition(EntityParser entityParser, IThermoDiagramExtended diagram)
        {
            ReadFluidComponents(entityParser, diagram);
        }

        /// <summary>
        /// Takes the fluid components of an updated thermo diagram (a new one took them in
        /// <see cref="AddFluidComposition"/>).
        /// </summary>
        public static void UpdateFluidComposition(EntityParser entityParser, IThermoDiagramExtended diagram, bool isAdd)
        {
            if (!isAdd)
            {
                ReadFluidComponents(entityParser, diagram);
            }
        }

        private static void ReadFluidComponents(EntityParser entityParser, IThermoDiagramExtended diagram)
        {
            if (diagram != null && entityParser.TryGetPropertyValue("FluidComponents", out string[] components))
            {
                var list = new ObservableRangeCollection<string>();
                list.AddRange(components ?? Array.Empty<string>());
                diagram.FluidComponents = list;
            }
        }

        #endregion

        #region Removal

        /// <summary>
        /// Removes the object named <paramref name="name"/> from <paramref name="collection"/>:
        /// its subscriptions end (unless <paramref name="keepSubscriptions"/>, as for the
        /// objects of a connector), its references are cleaned, then it leaves the collection.
        /// </summary>
        public static void RemoveSimObject<T>(SimObjectCollection<T> collection, string name, bool keepSubscriptions) where T : class, ISimObject
        {
            var item = collection?.GetSimObject(name);
            if (item == null)
            {
                return;
            }

            if (!keepSubscriptions)
            {
                UnsubscribeIDataIBrowse(item);
            }

            CleanReferences(item);
            collection.Remove(item);
        }

        /// <summary>
        /// Removes a port instance from its model, ending its subscriptions first.
        /// </summary>
        public static void RemovePort(IModel model, IPortInstance port)
        {
            UnsubscribeIDataIBrowse(port);
            CleanReferences(port);
            model.PortInstances.Remove(port);
            port.ClearGraphicalObjects();
        }

        /// <summary>
        /// Ends the browse monitors and runtime subscriptions of <paramref name="simObject"/> and
        /// of everything under it.
        /// </summary>
        public static void UnsubscribeIDataIBrowse(ISimObject simObject)
        {
            if (simObject == null)
            {
                return;
            }

            var sim = simObject.Sim;
            simObject.Monitoring?.ClearAllSubscription(sim);
            sim?.ContainerMonitoring.DataModelAttributes?.UnsubscribeDeletedSimObjectItems(simObject.ObjectId);

            if (simObject is IModel model)
            {
                foreach (var child in Children(model))
                {
                    UnsubscribeIDataIBrowse(child);
                }
            }
        }

        /// <summary>
        /// Drops what other objects hold of <paramref name="simObject"/> and of everything under
        /// it.
        /// </summary>
        public static void CleanReferences(ISimObject simObject)
        {
            if (simObject == null)
            {
                return;
            }

            if (simObject is IModel model)
            {
                foreach (var child in Children(model))
                {
                    CleanReferences(child);
                }
            }

            simObject.CleanReferences();
        }

        private static IEnumerable<ISimObject> Children(IModel model)
        {
            return model.Submodels.Cast<ISimObject>()
                .Concat(model.PortInstances)
                .Concat(model.Connectors)
                .Concat(model.Variables)
                .Concat(model.Parameters)
                .ToList();
        }

        #endregion
    }
}
