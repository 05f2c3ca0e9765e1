/*
 * Reads and writes the TagIfBadQuality setting of tag mappings in one tag collection of a named
 * simulation. Both methods look up the collection through GetTagCollection and keep it under
 * monitoring for the duration of the work. They wait for client data access on the simulation
 * before touching TagMappings. A mapping matches a requested name when either its tag's full name
 * or its short name equals it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Composition;
using System.Threading.Tasks;

using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.DataConnector.Service;
using SimCentral.Client.DataConnector.Connector;
using SimCentral.Client.DataConnector.Model;
using SimCentral.Client.DataConnector.Local.Factory.IDataAndIBrowse;
using SimCentral.Scripting.Interface;
using SimCentral.Client.DataConnector.Model.Model;
using Newtonsoft.Json;

namespace SimCentral.Client.Test.API.Manager
{
    public partial class TagCollectionManager : IHelper
    {
        private string[] GetTagIfBadQualityValues(string simulationName, string tagCollectionName, dynamic tagNamesStr)
        {
            // The dynamic input is converted to a string array so that Contains can test both name
            // forms.
            string[] tagNames = ConvertTo<string>(tagNamesStr);
            ITagCollection tagCollection = null;
            ISimulation simulation;
            tagCollection = this.GetTagCollection(simulationName, tagCollectionName, out simulation);
            if (simulation == null)
            {
                throw new ArgumentException("simulation doesn't exists", simulationName);
            }
            if (tagCollection == null)
            {
                throw new ArgumentException("tagCollection doesn't exists", tagCollectionName);
            }

            using (new ScopedTagCollectionMonitoring(this.monitoringService, tagCollection))
            {
                Waiter.WaitForResult(this.clientDataAccess, simulation);
                // The result follows the collection's mapping order, not the order of the request,
                // and has one entry per matching mapping. A requested name that matches nothing
                // adds no entry, so asking for three names where one is unknown returns two
                // values.
                var tagMappings = tagCollection.TagMappings.Where(tagMapping => tagNames.Contains(tagMapping.Tag.FullName) || tagNames.Contains(tagMapping.Tag.Name)).ToList();
                // Blank TagIfBadQuality values are replaced with a default before they are
                // returned.
                return tagMappings.Select(tagMapping => GetDefaultValueIfBadQualityOptionsIsBlank(tagMapping.TagIfBadQuality)).ToArray();
            }

        }

        private bool UpdateTagMappingsOnSpecifiedTagCollection(string simulationName, string tagCollectionName, string tagMappingData)
        {
            // Expects a JSON object that maps each tag name to its new value, such as {"T1":"X"}.
            dynamic tags = JsonConvert.DeserializeObject<IDictionary<string, string>>(tagMappingData);
            ITagCollection tagCollection = null;
            ISimulation simulation;
            tagCollection = this.GetTagCollection(simulationName, tagCollectionName, out simulation);

            using (new ScopedTagCollectionMonitoring(this.monitoringService, tagCollection))
            {
                Waiter.WaitForResult(this.clientDataAccess, simulation);
                foreach (var tag in tags)
                {
                    var isEntryFound = false;
                    // One key can match several mappings, and each of them is updated.
                    foreach (var entry in (from t in (IEnumerable<ITagMapping>)tagCollection.TagMappings
                                           where t.Tag.FullName == tag.Key || t.Tag.Name == tag.Key
                                           select t))
                    {
                        // Each update is awaited before the next one starts, so updates run one at
                        // a time.
                        Waiter.WaitForExecutionThenResult(simulation, () => (Task<bool>)entry.Update("TagIfBadQuality", tag.Value), this.clientDataAccess);
                        isEntryFound = true;
                    }

                    if (!isEntryFound)
                    {
                        // Keys handled before an unknown key keep their updates, because
                        // processing stops here and nothing is rolled back.
                        throw new ArgumentException("Tag doesn't exist in TagCollection ", tag.Key);
                    }
                }
            }

            return true;
        }
    }
}
