/*
 * Reads the last good values of chosen tags in a tag collection, and sets a collection's historian
 * provider and server, for test scripts that work on the client data model. Both methods find the
 * simulation and collection by name and throw ArgumentException when either is missing.
 * GetTagCollectionTagsLastGoodValues uses GetTagCollection for this, while
 * SetProviderAndServerOnTagCollection searches the open simulations itself, ignoring case. Reads
 * and updates go through Waiter calls that take the simulation and clientDataAccess.
 */
using SimCentral.Client.Test.API.Storable;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using Ixvoto.Simulation.DataConnector.Model.Utilities;
using SimCentral.Client.DataConnector.Model.Model;
using System.Globalization;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.SimulationObjects;
using SimCentral.Logger.Client.Attributes;
using Ixvoto.Logger.Client.Attributes;
using SimCentral.Scripting.Interface;
using SimCentral.Client.DataServices.Interfaces;
namespace SimCentral.Client.Test.API.Manager
{
    [ExportManager("TagCollection", "")]
    public partial class TagCollectionManager : IHelper
    {
        [WaiterMethod]
        public object GetTagCollectionTagsLastGoodValues(string simulationName, string tagCollectionName, dynamic tagNamesStr)
        {
            // The dynamic tag list from the script is turned into a string array so that Contains
            // can match names below.
            string[] tagNames = ConvertTo<string>(tagNamesStr);
            
            ITagCollection tagCollection = GetTagCollection(simulationName, tagCollectionName, out ISimulation sim);

            // A single lookup yields both objects, so the simulation is checked first and then the
            // collection.
            if (sim == null)
                throw new ArgumentException("simulation doesn't exists", simulationName);

            if (tagCollection == null)
                throw new ArgumentException("tagCollection doesn't exists", tagCollectionName);

            // Monitoring of the collection lasts only for this block and is disposed when it ends,
            // even on an exception.
            using (new ScopedTagCollectionMonitoring(monitoringService, tagCollection))
            {
                Waiter.WaitForResult(clientDataAccess, sim, null);
                // A mapping matches on either its full or its short tag name. Output follows the
                // collection's mapping order, so for tagNames ["B","A"] with mappings A, B it
                // yields [A, B]. Unknown names are dropped, so the array can be shorter than the
                // input.
                var tagMappings = tagCollection.TagMappings.Where(tagMapping => tagNames.Contains(tagMapping.Tag.FullName) || tagNames.Contains(tagMapping.Tag.Name)).ToList();

                // Null last good values are replaced by the default blank.
                return tagMappings.Select(tagMapping => GetDefaultBlankIfValueNull(tagMapping.TagLastGoodValue)).ToArray();
            }
        }      

        /// <summary>
        /// This method is used to update the Provider and Server to the TagCollection
        /// </summary>
        /// <param name="simulationName">Simulation Name</param>
        /// <param name="tagCollectionName">Tag collection Name</param>
        /// <param name="providerName">Provider Name</param>
        /// <param name="serverName">Server Name</param>
        public object SetProviderAndServerOnTagCollection(string simulationName, string tagCollectionName, string providerName, string serverName)
        {
            ISimulation sim = clientDataModel.OpenSims.FirstOrDefault(s => string.Equals(s.Name, simulationName, StringComparison.OrdinalIgnoreCase));
            if (sim == null)
                throw new ArgumentException("simulation doesn't exists", simulationName);

            ISimulationTagCollections SimTagCollection = sim.GetSimulationTagCollections();
            ITagCollection tagCollection = SimTagCollection.TagCollections.FirstOrDefault(e => string.Equals(e.Name, tagCollectionName, StringComparison.OrdinalIgnoreCase));

            if (tagCollection == null)
                throw new ArgumentException("No tagCollection with such name exists", tagCollectionName);

            // A null argument skips that update, so passing null for both changes nothing and
            // still returns true.
            if (providerName != null)
            {
                Ixvoto.Utilities.Utilities.ExternalHistorianProviders providerType;

                // Any name that does not parse as an ExternalHistorianProviders value is rejected,
                // and the original string, not the parsed enum, is written.
                if (Enum.TryParse(providerName, out providerType))
                {
                    Waiter.WaitForExecutionThenResult(sim, () => tagCollection.Update("Provider", providerName), clientDataAccess);
                }
                else
                    throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, "provider {0} could not be set for tagCollection {1}", providerName, tagCollection.Name));
            }

            if (serverName != null)
            {
                Waiter.WaitForExecutionThenResult(sim, () => tagCollection.Update("Server", serverName), clientDataAccess);
            }
            return true;
        }
    }
}
