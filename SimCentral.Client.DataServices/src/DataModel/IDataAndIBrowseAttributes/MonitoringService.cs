namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using Ixvoto.Utilities;
    using static Ixvoto.Utilities.Entities.BrowseFilters;
    using Ixvoto.Utilities.IBrowse;
    using Ixvoto.Utilities.Utilities;
    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.DataServices.DataModel.Abstract;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;

    /// <summary>
    /// The monitoring service for creating and reporting monitor changes
    /// </summary>
    [Export(typeof(IMonitoringService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class MonitoringService : IMonitoringService
    {
        /// <summary>
        /// Bridge to the <see cref="IBrowseModelAttributes"/>
        /// </summary>
        private readonly IBrowseModelAttributes modelAttributes;

        /// <summary>
        /// Bridge to the <see cref="IBrowseSimulationSlatesAttribute"/>
        /// </summary>
        private readonly IBrowseSimulationSlatesAttribute simulationSlatesProperties;

        /// <summary>
        /// Maintains a registry of all <see cref="IBrowseMonitorCollection"/>
        /// </summary>
        private readonly Dictionary<Type, IBrowseMonitorCollection> registry;

        /// <summary>
        /// Gets a registry of all the monitoring collections
        /// </summary>
        public IReadOnlyDictionary<Type, IBrowseMonitorCollection> Registry
        {
            // The returned view is the live dictionary, so entries written by the constructor are
            // visible to every reader of this property.
            get { return this.registry; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MonitoringService"/> class.
        /// </summary>
        /// <param name="monitorObjects">The monitor objects.</param>
        [ImportingConstructor]
        public MonitoringService([ImportMany(typeof(IBrowseMonitorCollection))] 
            IEnumerable<Lazy<IBrowseMonitorCollection, IExportBrowseMonitorCollectionMetaData>> monitorObjects)
            : this
            (
                BrowseItemAttributes.SimulationAttributes,
                BrowseItemAttributes.BrowseParameterElementAttributes,
                BrowseItemAttributes.BrowseVariableAttributes.VariableElementAttributes,
                BrowseItemAttributes.BrowseModelAttributes,
                monitorObjects.ToDictionary(a => a.Metadata.RelatedCollection, a => a.Value)
            ) 
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="MonitoringService"/> class.
        /// </summary>
        /// <param name="simulationAttributes">The simulation attributes.</param>
        /// <param name="parameterElementAttributes">The parameter element attributes.</param>
        /// <param name="variableElementAttributes">The variable element attributes.</param>
        /// <param name="modelAttributes">The model attributes.</param>
        /// <param name="registry">The registry.</param>
        internal MonitoringService(
            IBrowseSimulationAttributes simulationAttributes,
            IBrowseParameterElementAttributes parameterElementAttributes,
            IBrowseVariableElementAttributes variableElementAttributes,
            IBrowseModelAttributes modelAttributes,
            IDictionary<Type, IBrowseMonitorCollection> registry)
        {
            // Null checks come before any member access below; a null here would otherwise surface
            // as a NullReferenceException while building the registry.
            Extensions.ThrowIfNullArgument(simulationAttributes, "simulationAttributes", string.Empty);
            Extensions.ThrowIfNullArgument(parameterElementAttributes, "parameterElementAttributes", string.Empty);
            Extensions.ThrowIfNullArgument(variableElementAttributes, "variableElementAttributes", string.Empty);
            Extensions.ThrowIfNullArgument(modelAttributes, "modelAttributes", string.Empty);

            this.simulationSlatesProperties = simulationAttributes.SimulationSlatesProperties;
            this.modelAttributes = modelAttributes;
            // The incoming registry is copied, so the overrides below never change the caller's
            // dictionary.
            this.registry = new Dictionary<Type, IBrowseMonitorCollection>(registry);

            // These four entries are written after the copy and so replace any imported collection
            // registered for the same type.
            this.registry[typeof(ISimulation)] = simulationAttributes;
            this.registry[typeof(ISimulationConnectionModel)] = simulationAttributes.SimulationConnectionModelProperties;
            this.registry[typeof(IParameter)] = parameterElementAttributes;
            this.registry[typeof(IVariable)] = variableElementAttributes;
        }

        #region Simulation Subscriptions

        /// <summary>
        /// Sets up the monitor for the <see cref="ISimulation"/> flowsheet.
        /// </summary>
        /// <param name="simulation">The simulation.</param>
        public void SetupMainFlowsheetMonitor(ISimulation simulation)
        {
            // Only the first subscriber starts or restarts the monitor; later callers just raise
            // the count, so a count of 3 needs three unsubscribes before it stops.
            if (simulation.Monitoring.IncrementSubscription(IBrowseMonitors.Simulation) == 1)
            {
                // A monitor object left from an earlier stop is reused before a new one is
                // created.
                if (!RestartExistingMonitor(simulation, IBrowseMonitors.Simulation))
                {
                    BrowseItemAttributes.MonitorSimulation(simulation);
                }
            }
        }

        #endregion

        #region Library Subscriptions

        /// <summary>
        /// Setups the monitor for simulation templates.
        /// </summary>
        /// <param name="simulationTemplates">The simulation templates.</param>
        public void SetupMonitorForSimulationTemplates(SimulationTemplates simulationTemplates)
        {
            BrowseRepositoryAttributes.SetupIBrowseForLibraryTemplate(simulationTemplates);
        }

        #endregion

        #region Slates Subscriptions

        /// <summary>
        /// Setups the monitor for a uom slate.
        /// This slate may be a repository slate or an open simulation uom slate.
        /// </summary>
        /// <param name="slate">The slate.</param>
        public void SetupMonitorForUomSlate(IUomSlate slate)
        {
            // The owner is compared ordinally and case-sensitively, so any other owner value is
            // routed to the simulation slates monitor.
            if (slate.Owner.Equals("Repository", StringComparison.Ordinal))
            {
                BrowseRepositoryAttributes.SetupIBrowseForUOMSlate(slate);
            }
            else
            {
                this.simulationSlatesProperties.SetupMonitor(slate, IBrowseMonitors.GenericEntity);
            }
        }

        /// <summary>
        /// Unsubscribe for uom slate.
        /// This slate may be a repository slate or an open simulation uom slate.
        /// </summary>
        /// <param name="openUomSlate">The open uom slate.</param>
        public void UnsubscribeForUomSlate(IUomSlate openUomSlate)
        {
            // Both repository and simulation slates are unregistered through the simulation slates
            // monitor, whatever route set them up.
            this.simulationSlatesProperties.UnregisterMonitor(openUomSlate, IBrowseMonitors.GenericEntity);
        }

        #endregion

        #region Subscription on Model

        /// <summary>
        /// Setups the monitor for a model.
        /// IBrowse and IData will both share the same monitor if a monitor has already been setup.
        /// </summary>
        /// <param name="model">The model to setup the monitor on.</param>
        /// <param name="dataType">Data type of monitor.</param>
        /// <param name="includeSubModel">if set to <c>true</c> include subflowsheets for the monitor.</param>
        /// <returns>Based on success of adding the subscription to the model.</returns>
        public bool SetupMonitorForModel(IModel model, IBrowseMonitors dataType = IBrowseMonitors.Children, bool includeSubModel = false)
        {
            // Flowsheets are reported as subscribed without touching their counts; their children
            // monitor is handled by SetupMonitorForMainFlowSheet.
            if (model is IFlowsheet)
            {
                return true;
            }

            // A model with no container is never subscribed and the method returns false.
            if (model.Container != null)
            {
                if (model.Monitoring.IncrementSubscription(dataType) == 1)
                {
                    if (!RestartExistingMonitor(model, dataType))
                    {
                        modelAttributes.SetupMonitorForModel(this, model, dataType, includeSubModel);
                    }

                    // True means this call started the monitor; a later subscriber gets false even
                    // though the monitor is running.
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Unsubscribes IBrowse from IModel.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="type">The type.</param>
        public void UnsubscribeIBrowse(IModel model, IBrowseMonitors type = IBrowseMonitors.Children)
        {
            // Flowsheets always release the ModelElements monitor, matching
            // SetupMonitorForMainFlowSheet, whatever type is passed in.
            IBrowseMonitors monitorType = (model is IFlowsheet) ? IBrowseMonitors.ModelElements : type;

            // The monitor stops only when the last subscriber leaves.
            if (model.Monitoring.DecrementSubscription(monitorType) == 0)
            {
                StopMonitor(model, monitorType);
            }
        }

        #endregion

        #region Monitor for Flowsheet

        /// <summary>
        /// Sets up the monitor for main flow sheet.
        /// </summary>
        /// <param name="flowsheet">The flowsheet.</param>
        /// <param name="filters">The filters.</param>
        public void SetupMonitorForMainFlowSheet(IFlowsheet flowsheet, Filter[] filters)
        {
            // Stays true whenever an existing monitor is in use, either because another subscriber
            // already had it or because it was restarted.
            bool restarted = true;

            if (flowsheet.Monitoring.IncrementSubscription(IBrowseMonitors.ModelElements) == 1)
            {
                if (!RestartExistingMonitor(flowsheet, IBrowseMonitors.ModelElements))
                {
                    this.modelAttributes.BrowseFlowsheetAttributes.SetupMonitorForFlowSheet(flowsheet, filters);
                    restarted = false;
                }
            }

            // An already running or just restarted monitor gets the new filters and is started
            // again so they take effect; a freshly created one already has them.
            if (restarted)
            {
                var monitor = flowsheet.Monitoring.GetMonitorForType(IBrowseMonitors.ModelElements);
                monitor.ReplaceFilter(filters.Select(a => a.ToString()));
                RestartExistingMonitor(flowsheet, IBrowseMonitors.ModelElements);
            }
        }

        #endregion

        #region Check if monitor is running on object

        /// <summary>
        /// Updates the monitor if running.  If the monitor is running, will apply the given filter to the running monitor
        /// in order to limit or increase the results of the monitor.
        /// </summary>
        /// <param name="flowsheet">The flowsheet.</param>
        /// <param name="filter">The filter.</param>
        /// <param name="isEnabled">If true, the filter will be added, otherwise it will be removed.</param>
        public void UpdateMonitorIfRunning(IFlowsheet flowsheet, Filter filter, bool isEnabled)
        {
            this.UpdateMonitorIfRunning(flowsheet, IBrowseMonitors.ModelElements, filter, isEnabled);
        }

        /// <summary>
        /// Updates the monitor if running.  If the monitor is running, will apply the given filter to the running monitor
        /// in order to limit or increase the results of the monitor.
        /// </summary>
        /// <param name="simObject">The simulation object to update on.</param>
        /// <param name="dataType">Monitor to update on.</param>
        /// <param name="filter">The filter.</param>
        /// <param name="isEnabled">If true, the filter will be added, otherwise it will be removed.</param>
        public void UpdateMonitorIfRunning(ISimObject simObject, IBrowseMonitors dataType, Filter filter, bool isEnabled)
        {
            // Without a running monitor the filter change is dropped rather than stored for a
            // later start.
            if (simObject.Monitoring.HasMonitorForType(dataType))
            {
                var monitor = simObject.Monitoring.GetMonitorForType(dataType);
                monitor.UpdateFilter(filter, isEnabled);
            }
        }

        #endregion

        #region IData Subscriptions

        /// <summary>
        /// Setups the i data for model.
        /// </summary>
        /// <param name="model">The model.</param>
        public void SetupIDataForModel(IModel model)
        {
            // Flowsheets use the ModelElements monitor and every other model uses Parameters, the same
            // pairing UnsubscribeIBrowse relies on.
            modelAttributes.SetupIDataForModel(model, (model is IFlowsheet) ? IBrowseMonitors.ModelElements : IBrowseMonitors.Parameters);
        }

        #endregion

        #region Equation keyword subscription

        /// <summary>
        /// Setups the equation keyword monitor.
        /// </summary>
        /// <param name="simObject">The simulation object.</param>
        public void SetupEquationKeywordMonitor(ISimObject simObject)
        {
            BrowseItemAttributes.SetupEquationKeywordMonitor(simObject);
        }

        /// <summary>
        /// Setups the equation element keyword monitor.
        /// </summary>
        /// <param name="equationElement">The equation element.</param>
        public void SetupEquationElementKeywordMonitor(IEquationElement equationElement)
        {
            BrowseItemAttributes.SetupEquationElementKeywordMonitor(equationElement);
        }

        #endregion

        #region Restart Monitors

        /// <summary>
        /// Restarts currently stopped monitors.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="dataType">The monitor type to restart.</param>
        /// <returns></returns>
        private static bool RestartExistingMonitor(IContainerObject model, IBrowseMonitors dataType)
        {
            // A null result means no monitor was ever created for this type, and the caller must
            // create one.
            IMonitor monitor = model.Monitoring.GetMonitorForType(dataType);

            if (monitor != null)
            {
                ((IInternalMonitor)monitor).Start(model.Name, null);
                // The monitor is restarted under the model's current name.
                return true;
            }

            return false;
        }

        #endregion

        #region Stop Generic Entity

        /// <summary>
        /// Assumes a monitor exists for the type; the cast and Stop run on whatever
        /// GetMonitorForType returns.
        /// </summary>
        private static void StopMonitor(IContainerObject model, IBrowseMonitors dataType)
        {
            ((IInternalMonitor)model.Monitoring.GetMonitorForType(dataType)).Stop();
        }

        #endregion

        #region Generic Setup/Unsubscribe Monitor for IContainerObject

        /// <summary>
        /// The user doesn't care if the model is IBrowse or IData they just want it to be subscribed.  Instantiate a new IBrowse monitor for models that might
        /// have just been opened from storage.  This is the helper function for the wrapper subscription methods for locations that don't care which type of
        /// model it is.  If the model already has a monitor running, it will not be subscribed again for efficiency sake.
        /// </summary>
        /// <typeparam name="T">The contained type being subscribed</typeparam>
        /// <param name="containerObject">The Container Object</param>
        /// <param name="browseMonitor">Monitor type</param>
        public void GenericSetupMonitorForObject<T>(T containerObject, IBrowseMonitors browseMonitor) where T : IContainerObject
        {
            // T must match a registry key exactly, since the lookup uses typeof(T) and not the
            // runtime type of the object.
            if (containerObject.Monitoring.IncrementSubscription(browseMonitor) == 1)
            {
                if (!RestartExistingMonitor(containerObject, browseMonitor))
                {
                    ((IBrowseMonitorCollection<T>)this.Registry[typeof(T)]).SetupMonitor(containerObject, browseMonitor);
                }
            }
        }

        /// <summary>
        /// Unsubscribe for IBrowse or IData Monitor, registered on a <see cref="IContainerObject"/>
        /// </summary>
        /// <typeparam name="T">The contained type being subscribed</typeparam>
        /// <param name="containerObject">container to the monitor we are trying to retrieve</param>
        /// <param name="browseMonitor">the monitor type</param>
        public void GenericUnsubscribeMonitorForObject<T>(T containerObject, IBrowseMonitors browseMonitor) where T : IContainerObject
        {
            // Stops only on the last release; the count is kept by the object's Monitoring.
            if (containerObject.Monitoring.DecrementSubscription(browseMonitor) == 0)
            {
                StopMonitor(containerObject, browseMonitor);
            }
        }

        #endregion

        #region Generic Subscribe/Unsubscribe IDataPoint

        /// <summary>
        /// Add Subscription to <see cref="IDataPointsEntity"/>
        /// </summary>
        /// <typeparam name="T">The contained type being subscribed</typeparam>
        /// <param name="entity">Entity to make subscription</param>
        public void GenericSubscribeIDataPoints<T>(T entity) where T : IDataPointsEntity
        {
            // The container's data point manager starts on the first IData subscriber among all
            // its entities, before the entity subscribes its own points.
            if (entity.Container.Monitoring.IncrementSubscription(IBrowseMonitors.IData) == 1)
            {
                entity.Container.ContainerMonitoring.DataModelAttributes.SubscriptionManagerDataPoint.Start();
            }

            // The entity keeps its own count, so repeated subscribes of one entity subscribe its
            // points once.
            if (entity.Monitoring.IncrementSubscription(IBrowseMonitors.IData) == 1)
            {
                entity.SubscribeIDataPoints();
            }
        }

        /// <summary>
        /// Remove Subscription from <see cref="IDataPointsEntity"/>
        /// </summary>
        /// <typeparam name="T">The contained type being subscribed</typeparam>
        /// <param name="entity">Entity to remove subscription</param>
        public void GenericUnsubscribeIDataPoints<T>(T entity) where T : IDataPointsEntity
        {
            // The release runs in reverse order: the entity's points go first, then the container
            // manager stops once no entity holds it.
            if (entity.Monitoring.DecrementSubscription(IBrowseMonitors.IData) == 0)
            {
                entity.UnSubscribeIDataPoints();
            }

            // The null-conditional skips the container step when the entity has no container.
            if (entity.Container?.Monitoring.DecrementSubscription(IBrowseMonitors.IData) == 0)
            {
                entity.Container.ContainerMonitoring.DataModelAttributes.SubscriptionManagerDataPoint.Stop();
            }
        }

        #endregion
    }
}
