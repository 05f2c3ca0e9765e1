/*
 * Reads and changes the tag collections of open simulations: writing tag values, adding or
 * retargeting tag mappings, setting time options and listing mappings. Each method first finds the
 * simulation and collection by case-insensitive name, either through GetTagCollection or inline
 * against OpenSims, and the inline lookups throw ArgumentException when either is missing. Methods
 * that touch mappings run inside a ScopedTagCollectionMonitoring scope and call Waiter so the
 * simulation settles before reading mappings and after changing them. The time-setting methods
 * instead block on the Update task's Result.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using SimCentral.Client.DataConnector.Model.Model;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace SimCentral.Client.Test.API.Manager
{
    public partial class TagCollectionManager : IHelper
    {
        /// <summary>
        /// Takes a JSON object of key to value strings, for example {"A":"1","X":"2"}. Only keys
        /// equal to some mapping's VariablePrimaryKey are sent, so if only "A" is mapped, one value
        /// is written and "X" is skipped. Returns false when no key matches.
        /// </summary>
        public bool SetTagCollectionTagValues(string simulationName, string tagCollectionName, string modelVarParamNameAndValues)
        {
            var modVps = JsonConvert.DeserializeObject<IDictionary<string, string>>(modelVarParamNameAndValues);

            var tagCollection = GetTagCollection(simulationName, tagCollectionName, out var sim);

            using (new ScopedTagCollectionMonitoring(monitoringService, tagCollection))
            {
                var modelVarParamKeys = new List<string>();
                var modelVarParamValues = new List<dynamic>();

                // Waits for pending results first, so the filter below checks keys against current
                // TagMappings.
                Waiter.WaitForResult(clientDataAccess, sim);

                foreach (var tag in modVps)
                {
                    // Equals is ordinal and case-sensitive here, unlike the case-insensitive name
                    // lookups.
                    if (!tagCollection.TagMappings.Any(t => t.VariablePrimaryKey.Equals(tag.Key)))
                    {
                        continue;
                    }

                    modelVarParamKeys.Add(tag.Key);
                    modelVarParamValues.Add(tag.Value);
                }

                if (modelVarParamKeys.Any())
                {
                    // The key and value arrays are parallel, index i pairing key i with value i.
                    // The third argument is an array of nulls sized to the key count.
                    var result = commonTasksUtil.SetValues(sim, modelVarParamKeys.ToArray(), modelVarParamValues.ToArray(), new string[modelVarParamKeys.Count]);

                    // Waits for activity to end before returning, so callers read the values
                    // already applied.
                    Waiter.WaitForNoActivity(sim, clientDataAccess);

                    return result;
                }
                return false;
            }

        }

        /// <summary>
        /// Despite the method name, this creates a mapping by passing tagFullName to
        /// CreateTagMapping. The bool comes from WaitForExecutionThenResult.
        /// </summary>
        public bool UpdateTag(string simulationName, string tagCollectionName, string tagFullName)
        {
            var sim = clientDataModel.OpenSims.FirstOrDefault(s => string.Equals(s.Name, simulationName, StringComparison.OrdinalIgnoreCase));
            if (sim == null)
            {
                throw new ArgumentException("simulation doesn't exists", simulationName);
            }
            var tagCollections = TagCollectionsAddInHelper.GetSimulationTagCollections(sim);

            ITagCollection tagCollection = tagCollections.TagCollections.FirstOrDefault(d => string.Equals(d.Name, tagCollectionName, StringComparison.OrdinalIgnoreCase));
            if (tagCollection == null)
            {
                throw new ArgumentException("tagCollection doesn't exists", tagCollectionName);
            }

            using (new ScopedTagCollectionMonitoring(monitoringService, tagCollection))
            {
                Waiter.WaitForResult(clientDataAccess, sim);

                return Waiter.WaitForExecutionThenResult(sim, () => tagCollection.CreateTagMapping(tagFullName), clientDataAccess);
            }

        }

        /// <summary>
        /// Two steps: create an empty mapping, then set its TagFullName. Returns false if the
        /// creation fails.
        /// </summary>
        public bool AddTag(string simulationName, string tagCollectionName, string tagFullName)
        {
            var sim = clientDataModel.OpenSims.FirstOrDefault(s => string.Equals(s.Name, simulationName, StringComparison.OrdinalIgnoreCase));
            if (sim == null)
            {
                throw new ArgumentException("simulation doesn't exists", simulationName);
            }
            var tagCollections = TagCollectionsAddInHelper.GetSimulationTagCollections(sim);

            ITagCollection tagCollection = tagCollections.TagCollections.FirstOrDefault(d => string.Equals(d.Name, tagCollectionName, StringComparison.OrdinalIgnoreCase));
            if (tagCollection == null)
            {
                throw new ArgumentException("tagCollection doesn't exists", tagCollectionName);
            }

            using (new ScopedTagCollectionMonitoring(monitoringService, tagCollection))
            {
                if (!Waiter.WaitForExecutionThenResult(sim, () => tagCollection.CreateTagMapping(), clientDataAccess))
                {
                    return false;
                }

                // Waits so TagMappings reflects the mapping just created before it is indexed.
                Waiter.WaitForResult(clientDataAccess, sim);

                var tagMappings = tagCollection.TagMappings;

                if (tagMappings.Count > 0)
                {
                    // Takes the last entry in TagMappings as the mapping to update.
                    var lastTagMapping = tagMappings[tagMappings.Count - 1];

                    return Waiter.WaitForExecutionThenResult(sim, () => lastTagMapping.Update("TagFullName", tagFullName), clientDataAccess);
                }

                // Reached only when TagMappings is empty after creation.
                return false;
            }

        }

        public bool SetTagCollectionAlwaysUseCurrentDateTime(string simulationName, string tagCollectionName, bool insertCurrentDateTime)
        {
            var tagCollection = GetTagCollection(simulationName, tagCollectionName, out _);
            // Result blocks until the update task finishes; a faulted task surfaces as an
            // AggregateException.
            return tagCollection.Update("AlwaysUseCurrentDateTime", insertCurrentDateTime).Result;
        }

        public bool SetTagCollectionTimeSpan(string simulationName,
                                            string tagCollectionName,
                                            string timeSpan)
        {
            var tagCollection = GetTagCollection(simulationName, tagCollectionName, out _);
            // A null timeSpan leaves the setting untouched and counts as success, because the
            // short-circuit skips Update.
            return timeSpan == null || tagCollection.Update("Span", timeSpan).Result;
        }

        public bool SetTagCollectionStartDateTime(string simulationName,
                                            string tagCollectionName,
                                            string startDateTime)
        {
            var tagCollection = GetTagCollection(simulationName, tagCollectionName, out _);
            // Same null rule as the span: a null start time skips Update and returns true.
            return startDateTime == null || tagCollection.Update("StartDateTime", startDateTime).Result;
        }

        public List<ExternalType.TagMapping> QueryTagMapping(string simulationName,
                                            string tagCollectionName)
        {
            var sim = clientDataModel.OpenSims.FirstOrDefault(s => string.Equals(s.Name, simulationName, StringComparison.OrdinalIgnoreCase));
            if (sim == null)
            {
                throw new ArgumentException("simulation doesn't exists", simulationName);
            }
            var tagCollections = TagCollectionsAddInHelper.GetSimulationTagCollections(sim);

            ITagCollection tagCollection = tagCollections.TagCollections.FirstOrDefault(d => string.Equals(d.Name, tagCollectionName, StringComparison.OrdinalIgnoreCase));
            if (tagCollection == null)
            {
                throw new ArgumentException("tagCollection doesn't exists", tagCollectionName);
            }
            // Reads mappings with no monitoring scope or wait, so it returns their state as it
            // stands. VariablePrimaryKey becomes TagFullName and Name becomes ModelVariableName.
            return tagCollection.TagMappings.Select(d => new ExternalType.TagMapping
                                                                    {
                                                                        TagFullName = d.VariablePrimaryKey,
                                                                        ModelVariableName = d.Name,
                                                                        ModelVariableValue = d.Value,
                                                                        Category = d.Category,
                                                                    }).ToList();
        }
    }
}
