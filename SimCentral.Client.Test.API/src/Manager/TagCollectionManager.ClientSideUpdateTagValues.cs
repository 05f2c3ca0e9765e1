/*
 * Parses a JSON object of tag names to string values and writes each value to the matching tag
 * mappings of a named simulation's tag collection, inside a monitoring scope, failing on any key
 * that matches no mapping.
 */
using Newtonsoft.Json;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.DataConnector.Model.Model;
using SimCentral.Scripting.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SimCentral.Client.Test.API.Manager
{
    public partial class TagCollectionManager : IHelper
    {
        public bool UpdateTagValues(string simulationName, string tagCollectionName, string tagValuesStr)
        {
            // Input must be a flat JSON object with string values, e.g. {"T1":"5"}.
            dynamic tagValuesDict = JsonConvert.DeserializeObject<IDictionary<string, string>>(tagValuesStr);
            ISimulation simulationInstance;
            var tagCollection = GetTagCollection(simulationName, tagCollectionName, out simulationInstance);
            using (new ScopedTagCollectionMonitoring(this.monitoringService, tagCollection))
            {
                Waiter.WaitForResult(this.clientDataAccess, simulationInstance);
                foreach (var tag in tagValuesDict)
                {
                    bool found = false;
                    // A key matches by full name or short name and may hit several mappings; each
                    // is updated.
                    foreach (var entry in tagCollection.TagMappings.Where(entry => (entry.Tag.FullName == tag.Key || entry.Tag.Name == tag.Key)))
                    {
                        Waiter.WaitForExecutionThenResult(
                            simulationInstance, () => ((Task<bool>)entry.Update(entry.Key, tag.Value)), this.clientDataAccess);
                        found = true;
                    }

                    // Keys processed before an unmatched one have already been updated when this
                    // throws.
                    if (!found)
                        throw new ArgumentException("Tag doesn't exist in TagCollection " + tag.Key);
                }
            }
            return true;
        }
    }
}
