using System.ComponentModel.Composition;
using System.Linq;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    /// <summary>
    /// History configuration browse attributes include methods for creation and modification.
    /// </summary>
    internal class BrowseHistoryAttributes : IBrowseHistoryAttributes
    {
        /// <summary>
        /// Both add and update go through here, so either message creates the configuration if it
        /// is not found.
        /// </summary>
        private static void AddOrUpdateObject(ISimulation simulation, EntityParser entityParser)
        {
            var name = entityParser.GetPropertyValue<string>("Name");
            var configObjectId = entityParser.GetPropertyValue<long>("ObjectKey");
            // Returns the existing configuration or a newly added one, so the result is never
            // null.
            var configuration = GetHistoryConfiguration(simulation, name, configObjectId);
            configuration.ProcessEntity(entityParser);
        }

        /// <summary>
        /// Method to add a new HistoryConfiguration 
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="entityParser"></param>
        public void AddObject(ISimulation parent, EntityParser entityParser)
        {
            AddOrUpdateObject(parent, entityParser);
        }

        /// <summary>
        /// Method to update an existing HistoryConfiguration
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="entityParser"></param>
        public void UpdateObject(ISimulation parent, EntityParser entityParser)
        {
            AddOrUpdateObject(parent, entityParser);
        }

        /// <summary>
        /// Removal of HistoryConfiguration objects is not supported; this method does nothing.
        /// </summary>
        /// <param name="simulation"></param>
        /// <param name="entityParser"></param>
        public void RemoveObject(ISimulation simulation, EntityParser entityParser)
        {
        }

        private static HistoryConfiguration GetHistoryConfiguration(ISimulation simulation, string name,
                                                                    long objectId)
        {
            // Configurations are matched by ObjectKey first, then by Name, so a renamed configuration
            // arriving under the same key updates the existing entry.
            return simulation.HistoryConfigurations.Configurations.FirstOrDefault(h => h.ObjectId == objectId) ??
                   simulation.HistoryConfigurations.Configurations.FirstOrDefault(h => h.Name == name) ??
                   CreateHistoryConfiguration(simulation, name, objectId);
        }

        private static HistoryConfiguration CreateHistoryConfiguration(ISimulation simulation, string name,
                                                                       long objectId)
        {
            // ObjectKey is stored only at creation; a later message with a different key for the
            // same name leaves the stored ObjectId unchanged.
            var historyConfiguration = new HistoryConfiguration(simulation, name) {ObjectId = objectId};
            // Added to the simulation before ProcessEntity runs on it.
            simulation.HistoryConfigurations.Configurations.Add(historyConfiguration);
            return historyConfiguration;
        }
    }
}
