using System;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    /// <summary>
    /// Scenario attributes used for browsing scenario payload items.
    /// </summary>
    [BrowseTypeAttributes("Scenario", typeof(IBrowseTypeAttributes<ISimulation>))]
    internal class BrowseScenarioAttributes : IBrowseScenarioAttributes
    {
        /// <summary>
        /// The monitoring service.
        /// </summary>
        private readonly Lazy<IMonitoringService> monitoringService;

        /// <summary>
        /// Initializes a new instance of the <see cref="BrowseScenarioAttributes"/> class.
        /// </summary>
        /// <param name="monitoringService">The monitoring service.</param>
        [ImportingConstructor]
        public BrowseScenarioAttributes(Lazy<IMonitoringService> monitoringService)
        {
            this.monitoringService = monitoringService;
        }

        /// <summary>
        /// Adds the object.
        /// </summary>
        /// <param name="parent">The simulation.</param>
        /// <param name="entityParser">The entity parser.</param>
        public void AddObject(ISimulationScenario parent, EntityParser entityParser)
        {
            // Add and update share one path, so an Add for a scenario that already exists updates
            // it instead of adding a duplicate.
            AddOrUpdateObject(parent, entityParser);
        }

        /// <summary>
        /// Updates the object.
        /// </summary>
        /// <param name="parent">The simulation.</param>
        /// <param name="entityParser">The entity parser.</param>
        public void UpdateObject(ISimulationScenario parent, EntityParser entityParser)
        {
            AddOrUpdateObject(parent, entityParser);
        }

        /// <summary>
        /// Removes the object.
        /// </summary>
        /// <param name="simulation">The simulation.</param>
        /// <param name="entityParser">The entity parser.</param>
        public void RemoveObject(ISimulationScenario simulation, EntityParser entityParser)
        {
            var objectId = entityParser.GetPropertyValue<long>("ObjectKey");
            var scenario = simulation.Scenarios.FirstOrDefault(scenario1 => scenario1.ObjectId == objectId);
            if (scenario != null)
            {
                // remove this scenario's iDataPoints from the monitoring service
                monitoringService.Value.GenericUnsubscribeIDataPoints(scenario);

                simulation.Scenarios.Remove(scenario);
            }
        }

        /// <summary>
        /// Adds the or update object.
        /// </summary>
        /// <param name="simulation">The simulation.</param>
        /// <param name="entityParser">The entity parser.</param>
        private void AddOrUpdateObject(ISimulationScenario simulation, EntityParser entityParser)
        {
            var objectId = entityParser.GetPropertyValue<long>("ObjectKey");
            // Scenarios are matched by object key, not by name, so a renamed scenario is updated
            // in place; RemoveObject matches by object key as well.
            var scenario = simulation.Scenarios.FirstOrDefault(item => item.ObjectId == objectId) as Scenario;
            if (scenario == null)
            {
                var itemName = entityParser.GetPropertyValue<string>("Name");
                scenario = new Scenario(simulation, itemName)
                {
                    ObjectId = objectId
                };

                // The scenario is added to the simulation before its data points are subscribed
                // and before ProcessEntity runs.
                simulation.Scenarios.Add(scenario);

                // Setup iDataPoints to be monitored via iBrowse
                monitoringService.Value.GenericSubscribeIDataPoints(scenario);
            }

            // This runs for both new and existing scenarios, so the entity's properties are always
            // applied last.
            scenario.ProcessEntity(entityParser);
        }
    }
}
