/*
 * Keeps the optimization sets of a simulation in step with browse entities. Add and update events
 * both go through AddOrUpdateObject, which matches a set by its ObjectKey, creates and registers
 * it when there is no match, and then lets the set read the entity. Remove matches by Name
 * instead, unsubscribes the set's data points and takes it out of the simulation's collection.
 */
namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;

    using Ixvoto.Utilities.Logging;

    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.DataServices.DataModel.Abstract;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

    [BrowseTypeAttributes("OptimizationSet", typeof(IBrowseTypeAttributes<ISimulation>))]
    internal class BrowseOptimizationSetAttributes : IBrowseOptimizationSetAttributes, IBrowseTypeAttributes<ISimulation>
    {
        /// <summary>
        /// Lazy, so the monitoring service is only resolved the first time a set is subscribed or
        /// unsubscribed.
        /// </summary>
        private readonly Lazy<IMonitoringService> monitoringService;

        [ImportingConstructor]
        public BrowseOptimizationSetAttributes(Lazy<IMonitoringService> monitoringService)
        {
            this.monitoringService = monitoringService;
        }

        public void AddObject(ISimulation parent, EntityParser entityParser)
        {
            AddOrUpdateObject(parent, entityParser);
        }

        public void UpdateObject(ISimulation parent, EntityParser entityParser)
        {
            AddOrUpdateObject(parent, entityParser);
        }

        public void RemoveObject(ISimulation simulation, EntityParser entityParser)
        {
            string name = entityParser.GetPropertyValue<string>("Name");
            IOptimizationSet optimizationSet = OptimizationSetsAddInHelper.GetSimulationOptimizationSets(simulation).OptimizationSets.FirstOrDefault(set => set.Name == name);
            if (optimizationSet != null)
            {
                this.monitoringService.Value.GenericUnsubscribeIDataPoints(optimizationSet);
                OptimizationSetsAddInHelper.GetSimulationOptimizationSets(simulation).OptimizationSets.Remove(optimizationSet);
            }
        }

        private void AddOrUpdateObject(ISimulation simulation, EntityParser entityParser)
        {
            long objectId = entityParser.GetPropertyValue<long>("ObjectKey");
            // A matching set must be the concrete OptimizationSet or the cast throws; no match
            // gives null and leads to creation.
            OptimizationSet optimizationSet = (OptimizationSet)OptimizationSetsAddInHelper.GetSimulationOptimizationSets(simulation).OptimizationSets.FirstOrDefault(item => item.ObjectId == objectId);

            if (optimizationSet == null)
            {
                string optimizationSetName = entityParser.GetPropertyValue<string>("Name");
                optimizationSet = new OptimizationSet(simulation, optimizationSetName) { ObjectId = objectId };
                OptimizationSetsAddInHelper.GetSimulationOptimizationSets(simulation).OptimizationSets.Add(optimizationSet);

                // Subscription happens only in the creation branch, so later updates for the same
                // ObjectKey do not subscribe the set again.
                this.monitoringService.Value.GenericSubscribeIDataPoints(optimizationSet);
            }

            // Runs for new and existing sets alike, so a new set takes its properties from the
            // same entity that created it.
            optimizationSet.ProcessEntity(entityParser);
        }
    }
}
