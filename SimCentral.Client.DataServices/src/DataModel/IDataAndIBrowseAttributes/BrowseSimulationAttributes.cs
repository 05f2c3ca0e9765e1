/*
 * Routes browse entity notifications for a simulation to handlers keyed by type name, and starts
 * browse monitors on simulations. The constructor first builds the built-in handlers and then
 * fills the inherited TypeHandler map: first with those handlers, then with extension handlers
 * keyed by their metadata RelatedType. Attaching a monitor subscribes the inherited
 * EntitiesCollectionChanged to the monitor's entity collection and then starts the monitor. A
 * "StrictMonitor" experimental flag, read once on first use, adds a check that the simulation has
 * registered the monitor type.
 */
namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    using Ixvoto.Utilities;
    using Ixvoto.Utilities.IBrowse;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

    internal class BrowseSimulationAttributes : MultiTypeIBrowseCollectionAttributes<ISimulation>, IBrowseSimulationAttributes
    {
        /// <summary>
        /// Evaluated lazily, so the experimental-feature lookup runs on the first monitor attach
        /// and is then cached for this instance.
        /// </summary>
        internal readonly Lazy<bool> StrictMonitorIsOn;

        public IBrowseSimulationPropertiesAttributes SimulationProperties { get; private set; }

        public IBrowseSlatesAttributes SlatesProperties { get; private set; }

        public IBrowseSimulationSlatesAttribute SimulationSlatesProperties { get; private set; }

        public IBrowseHistoryAttributes SimulationHistoryProperties { get; private set; }

        public IBrowseConnectionModelAttributes SimulationConnectionModelProperties { get; private set; }

        public BrowseSimulationAttributes(IEnumerable<Lazy<IBrowseTypeAttributes<ISimulation>, IBrowseTypeAttributesMetataData>> extensions, IExperimentalFeatures experimentalFeatures, IBrowseItemQueueManager queueManager)
            : base(queueManager)
        {
            this.StrictMonitorIsOn = new Lazy<bool>(() => experimentalFeatures.IsExperimentalFeatureOn("StrictMonitor"));
            // The handlers must exist before RegisterTypeHandlers reads the properties; swapping
            // these two calls would put null values into the map.
            this.CreateInstanceHanlder();

            this.RegisterTypeHandlers(extensions);
        }

        private void RegisterTypeHandlers(IEnumerable<Lazy<IBrowseTypeAttributes<ISimulation>, IBrowseTypeAttributesMetataData>> extensions)
        {
            this.TypeHandler["Slate"] = this.SlatesProperties;
            this.TypeHandler["SimulationSlate"] = this.SimulationSlatesProperties;
            this.TypeHandler["History"] = this.SimulationHistoryProperties;
            this.TypeHandler["ConnectionModel"] = this.SimulationConnectionModelProperties;
            this.TypeHandler["Simulation"] = this.SimulationProperties;
            // Extensions are registered after the built-ins, so when a RelatedType matches a
            // built-in key the extension's assignment is the last one made; reading Value here
            // creates each extension during construction.
            foreach (Lazy<IBrowseTypeAttributes<ISimulation>, IBrowseTypeAttributesMetataData> extension in extensions)
            {
                this.TypeHandler[extension.Metadata.RelatedType] = extension.Value;
            }
        }

        private void CreateInstanceHanlder()
        {
            this.SimulationProperties = new BrowseSimulationPropertiesAttributes();
            this.SlatesProperties = new BrowseSlatesAttributes();
            // The simulation-slate handler gets this same slates handler, so entity changes from
            // the slate monitors it starts are routed through SlatesProperties.
            this.SimulationSlatesProperties = new BrowseSimulationSlatesAttribute(this.SlatesProperties);
            this.SimulationHistoryProperties = new BrowseHistoryAttributes();
            // The connection-model handler receives this instance itself.
            this.SimulationConnectionModelProperties = new BrowseConnectionModelAttributes(this);
        }

        public void AttachIBrowseMonitor(ISimulation simulation, IInternalMonitor monitor, IBrowseMonitors type)
        {
            // With StrictMonitor off, an unregistered type is accepted; with it on,
            // ArgumentException is thrown before anything is subscribed or started.
            if (this.StrictMonitorIsOn.Value && !simulation.Monitoring.HasMonitorForType(type))
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "monitor type {0} is not registered", type), nameof(type));
            }

            // Subscribed before Start so no entity change raised after starting is missed; the
            // lambda captures type and simulation so the handler knows which monitor the change
            // came from.
            monitor.Entities.CollectionChanged += (_, e) => this.EntitiesCollectionChanged(type, simulation, e);
            monitor.Start(simulation.Name, null);
        }

        /// <summary>
        /// Begin monitoring an object and register the monitor with IBrowse.
        /// </summary>
        /// <param name="simulation">The object to monitor.</param>
        /// <param name="type">The monitor datatype.</param>
        public void SetupMonitor(ISimulation simulation, IBrowseMonitors type)
        {
            IInternalMonitor monitor = BrowseItemAttributes.SetupIBrowseMonitor(simulation, type, -1);
            // The monitor is started inside AttachIBrowseMonitor only after the strict check
            // passes.
            this.AttachIBrowseMonitor(simulation, monitor, type);
        }

        /// <summary>
        /// Has no effect; this class keeps no reference to the monitors it starts, apart from what
        /// the subscribed lambdas capture.
        /// </summary>
        public void UnregisterMonitor(ISimulation parentObject, IBrowseMonitors type)
        {
        }
    }
}
