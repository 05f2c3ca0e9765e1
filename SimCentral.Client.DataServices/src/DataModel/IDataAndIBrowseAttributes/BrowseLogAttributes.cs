/*
 * Keeps a simulation's log collection in step with browse entity events. Adds and updates share
 * one path: it finds the log whose ObjectId equals the entity's "ObjectKey" and, if none matches,
 * creates and appends a Log named from "Name". The parser then fills in the log's properties.
 * Removes delete the first matching entry. Because matching is by ObjectId alone, a repeated add
 * for the same key updates the existing entry instead of adding a second one.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    /// <inheritdoc />
    /// <summary>
    /// IBrowse Log attributes handler
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [BrowseTypeAttributes("Log", typeof(IBrowseTypeAttributes<ISimulation>))]
    public class BrowseLogAttributes : IBrowseLogAttributes
    {
        [ImportingConstructor]
        public BrowseLogAttributes()
        {}


        /// <inheritdoc />
        public void AddObject(ISimulation parent, EntityParser entityParser)
        {
            AddOrUpdateObject(parent, entityParser);
        }

        /// <inheritdoc />
        public void UpdateObject(ISimulation parent, EntityParser entityParser)
        {
            AddOrUpdateObject(parent, entityParser);
        }

        /// <inheritdoc />
        public void RemoveObject(ISimulation parent, EntityParser entityParser)
        {
            parent.ThrowIfNullArgument(nameof(parent));
            entityParser.ThrowIfNullArgument(nameof(entityParser));

            // The key is read as a long and compared with each log's ObjectId.
            var objectId = entityParser.GetPropertyValue<long>("ObjectKey");
            var simulationLogCollection = parent.GetSimulationLogCollection();
            var log = simulationLogCollection.LogCollection.FirstOrDefault(item => item.ObjectId == objectId);
            // With no match the remove does nothing, and only the first match is taken out.
            if (log != null)
            {
                simulationLogCollection.LogCollection.Remove(log);
            }
        }

        /// <summary>
        /// Method to add or update a log object.
        /// </summary>
        /// <param name="simulation"></param>
        /// <param name="entityParser"></param>
        private static void AddOrUpdateObject(ISimulation simulation, EntityParser entityParser)
        {
            simulation.ThrowIfNullArgument(nameof(simulation));
            entityParser.ThrowIfNullArgument(nameof(entityParser));

            var objectId = entityParser.GetPropertyValue<long>("ObjectKey");
            var simulationLogCollection = simulation.GetSimulationLogCollection();
            var log = simulationLogCollection.LogCollection.FirstOrDefault(item => item.ObjectId == objectId);
            // The name is read only when the log is created, so later events for the same key get
            // no new constructor name and rely on Populate.
            if (log == null)
            {
                var name = entityParser.GetPropertyValue<string>("Name");
                log = new Log(simulation, name) { ObjectId = objectId};
                simulationLogCollection.LogCollection.Add(log);
            }

            // Runs for both new and existing logs, so a log just appended is filled right after
            // being added to the collection.
            entityParser.Populate(log);
        }
    }
}
