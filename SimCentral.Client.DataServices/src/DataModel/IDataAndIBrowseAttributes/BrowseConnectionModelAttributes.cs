namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    using Ixvoto.Utilities.IBrowse;

    using System.Linq;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

    /// <summary>
    /// This class defines the browse attribute for connection model
    /// </summary>
    internal class BrowseConnectionModelAttributes : IBrowseConnectionModelAttributes
    {
        /// <summary>
        /// The simulation attributes
        /// </summary>
        private readonly IBrowseSimulationAttributes simulationAttributes;

        /// <summary>
        /// Initializes a new instance of the <see cref="BrowseConnectionModelAttributes" /> class.
        /// </summary>
        /// <param name="simulationAttributes">The simulation attributes.</param>
        public BrowseConnectionModelAttributes(IBrowseSimulationAttributes simulationAttributes)
        {
            this.simulationAttributes = simulationAttributes;
        }

        /// <summary>
        /// Setups the monitor.
        /// </summary>
        /// <param name="simulation">The simulation.</param>
        /// <param name="type">The type.</param>
        public void SetupMonitor(ISimulationConnectionModel simulation, IBrowseMonitors type)
        {
            // Passes -1 as the object id for this monitor, and the monitor is then attached to the
            // simulation.
            var connectionObjectsMonitor = BrowseItemAttributes.SetupIBrowseMonitor(simulation, type, -1L);
            simulationAttributes.AttachIBrowseMonitor((ISimulation)simulation, connectionObjectsMonitor, type);
        }

        /// <summary>
        /// Unregisters the monitor.
        /// </summary>
        /// <param name="parentObject">Parent object</param>
        /// <param name="type">The type.</param>
        public void UnregisterMonitor(ISimulationConnectionModel parentObject, IBrowseMonitors type)
        {
        }

        /// <summary>
        /// Adds a object to attributes/connection tree.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="entityParser">The entity parser.</param>
        public void AddObject(ISimulationConnectionModel parent, EntityParser entityParser)
        {
            AddOrUpdateObject(parent, entityParser);
        }

        /// <summary>
        /// Updates an object in the attributes/connections tree
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="entityParser">The entity parser.</param>
        public void UpdateObject(ISimulationConnectionModel parent, EntityParser entityParser)
        {
            AddOrUpdateObject(parent, entityParser);
        }

        /// <summary>
        /// Removes a object from attributes/connection tree.
        /// </summary>
        /// <param name="simulation">The simulation.</param>
        /// <param name="entityParser">The entity parser.</param>
        public void RemoveObject(ISimulationConnectionModel simulation, EntityParser entityParser)
        {
            long id = entityParser.GetPropertyValue<long>("ObjectKey");

            // Matched by ObjectKey; a missing key is ignored.
            var connectionModelToRemove = simulation.ConnectionModels.FirstOrDefault(item => item.ObjectId == id);
            if (connectionModelToRemove != null)
            {
                simulation.ConnectionModels.Remove(connectionModelToRemove);
            }
        }

        /// <summary>
        /// Adds the or updates connection model list.
        /// </summary>
        /// <param name="entityParser">The entity parser.</param>
        /// <param name="connectionModel">The connection model.</param>
        private static void AddOrUpdateConnectionModelList(EntityParser entityParser, ConnectionModelConfiguration connectionModel)
        {
            string[] models;
            if (entityParser.TryGetPropertyValue<string[]>("Models", out models))
            {
                // When Models is present, the list is rebuilt with "[None]" always first, then the
                // server entries in the order received.
                connectionModel.Models.Clear();
                // "[None]" stays in the list even when the server sends an empty array.
                connectionModel.Models.Add("[None]");

                foreach (string model in models)
                {
                    connectionModel.Models.Add(model);
                }
            }
        }

        /// <summary>
        /// Adds the or update object.
        /// </summary>
        /// <param name="simulation">The simulation.</param>
        /// <param name="entityParser">The entity parser.</param>
        private static void AddOrUpdateObject(ISimulationConnectionModel simulation, EntityParser entityParser)
        {
            long objectId = entityParser.GetPropertyValue<long>("ObjectKey");

            ConnectionModelConfiguration connectionModel =
                simulation.ConnectionModels.FirstOrDefault(item => item.ObjectId == objectId);

            if (connectionModel == null)
            {
                var name = entityParser.GetPropertyValue<string>("Name");
                
                // Name and PortName are taken only at creation.
                connectionModel = new ConnectionModelConfiguration(simulation, name, "ConnectionModel")
                {
                    ObjectId = objectId,
                    PortName = entityParser.GetPropertyValue<string>("PortName")
                };

                // The models list is filled before the configured model is set, and both happen
                // before the configuration enters the collection.
                AddOrUpdateConnectionModelList(entityParser, connectionModel);
                connectionModel.SetConfiguredModel(entityParser.GetPropertyValue<string>("ConfiguredModel"));
                simulation.ConnectionModels.Add(connectionModel);
                // A new entry is fully set up here, so the update steps below apply only to
                // configurations that already exist.
                return;
            }

            AddOrUpdateConnectionModelList(entityParser, connectionModel);

            string configuredModel;
            // A ConfiguredModel sent with the update wins; otherwise the current choice is kept
            // only if it is still in the refreshed Models list.
            if (entityParser.TryGetPropertyValue("ConfiguredModel", out configuredModel))
            {
                connectionModel.SetConfiguredModel(configuredModel);
            }
            else if (!connectionModel.Models.Contains(connectionModel.ConfiguredModel))
            {
                // Unit Operation does not support the configured model.
                connectionModel.SetConfiguredModel(null);
            }
        }
    }
}
