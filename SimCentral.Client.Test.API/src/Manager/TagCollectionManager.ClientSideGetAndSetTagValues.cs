/*
 * Reads and writes the current values of tags in a named tag collection of a simulation, as two
 * exported script commands. Both commands resolve the collection and simulation through
 * GetTagCollection and work inside a ScopedTagCollectionMonitoring block. Inside that block they
 * call Waiter before touching values. A tag is picked by matching its full name or its short name.
 * GetTagValues returns screened values, while SetTagValues applies values parsed from a JSON
 * object.
 */
using System;
using SimCentral.Client.DataConnector.Model.WebClient;
using System.Collections.Generic;
using System.Linq;
using SimCentral.Client.DataConnector.Model.Model;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Scripting.Interface;
using SimCentral.Client.Utilities;
using Newtonsoft.Json;

namespace SimCentral.Client.Test.API.Manager
{
    /// <summary>
    /// Tag collection manager
    /// </summary>
    [ExportManager("TagCollection", "")]
    public partial class TagCollectionManager : IHelper
    {
        /// <summary>
        /// Retrieves the tags values in the provided tagCollection.  Returns collection of strings
        /// </summary>
        /// <param name="tagNamesStr"></param>
        /// <param name="simulationName"></param>
        /// <param name="tagCollectionName"></param>
        /// <returns></returns>
        [Export("", helpText: "Get-TagValues", simulationNameRequired: true)]
        public dynamic GetTagValues([ExportParameter(defaultParameterValue: "TestObject:TestValue", helpText:"Tag Name")] dynamic tagNamesStr
            , [ExportParameter(defaultParameterValue: "RetrieveTagValues", helpText:"Name of simulation", pipelineProperty = "simulationName")] string simulationName
            , [ExportParameter(defaultParameterValue: "testTagMapping", helpText:"Tag Collection Name", pipelineProperty = "tagCollectionName")] string tagCollectionName)
        {
            // The dynamic input becomes a string array; each entry may be either a full tag name
            // or a short name.
            string[] tagNames = ConvertTo<string>(tagNamesStr);
            ITagCollection tagCollection = GetTagCollection(simulationName, tagCollectionName, out ISimulation simulation);

            if (simulation == null)
                throw new ArgumentException("simulation doesn't exists", simulationName);

            if (tagCollection == null)
                throw new ArgumentException("tagCollection doesn't exists", tagCollectionName);


            // The scope object is disposed when the block exits, including on return or exception,
            // so the result array is built before disposal.
            using (new ScopedTagCollectionMonitoring(monitoringService, tagCollection))
            {
                Waiter.WaitForResult(clientDataAccess, simulation);

                // Result order follows TagMappings, not tagNames, and names with no match are
                // dropped; for input ["A:B","X"] where only A:B matches, one value comes back.
                List<ITagMapping> tags = tagCollection.TagMappings
                    .Where(tagMapping => tagNames.Contains(tagMapping.Tag.FullName) || tagNames.Contains(tagMapping.Tag.Name))
                    .ToList();

                // ToArray runs inside the scope, so each screened value is read while the scope is
                // still open.
                return tags.Select(tagMapping => GetDefaultBlankIfValueNull(tagMapping.TagScreenedValue)).ToArray();
            }
        }

        /// <summary>
        /// Sets tags values
        /// </summary>
        /// <param name="tagMappingData"></param>
        /// <param name="simulationName"></param>
        /// <param name="tagCollectionName"></param>
        /// <returns></returns>
        [Export("", helpText: "Set-TagValues", simulationNameRequired: true)]
        public dynamic SetTagValues([ExportParameter(defaultParameterValue: "{\"TestObject:TestValue1\":\"TestVal\",\"TestObject:TestValue2\":\"TestVal3\"}", helpText:"Tags to update, format \"tagname:value\" Must NOT contain any spaces")] string tagMappingData
            , [ExportParameter(defaultParameterValue: "RetrieveTagValues", helpText:"Name of simulation", pipelineProperty = "simulationName")] string simulationName
            , [ExportParameter(defaultParameterValue: "testTagMapping", helpText:"Tag Collection Name", pipelineProperty = "tagCollectionName")] string tagCollectionName)
        {
            // The input must be a JSON object of tag name to value, such as {"A:B":"1"}; anything
            // else fails to deserialize into the dictionary.
            dynamic tagData = JsonConvert.DeserializeObject<IDictionary<string, string>>(tagMappingData);

            ITagCollection tagCollection = GetTagCollection(simulationName, tagCollectionName, out ISimulation simulation);

            using (new ScopedTagCollectionMonitoring(monitoringService, tagCollection))
            {
                Waiter.WaitForResult(clientDataAccess, simulation);

                // Keys are handled one by one, so values set for earlier keys stay set if a later
                // key throws.
                foreach (var tag in tagData)
                {
                    bool found = false;
                    // One key can match several mappings, for example a short name shared by tags
                    // with different full names, and each match is updated.
                    foreach (var entry in tagCollection.TagMappings.Where(t => t.Tag.FullName == tag.Key || t.Tag.Name == tag.Key))
                    {
                        // Each update runs through WaitForExecutionThenResult on its own, one wait
                        // per matched mapping.
                        Waiter.WaitForExecutionThenResult(
                            simulation,
                            () => entry.Update("TagScreenedValue", tag.Value),
                            clientDataAccess);
                        found = true;
                    }
                    if (!found)
                    {
                        throw new ArgumentException("Tag doesn't exist in TagCollection ", tag.Key);
                    }
                }
                // Reached only when every key matched at least one mapping.
                return true;
            }
        }
    }
}
