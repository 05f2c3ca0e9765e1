/*
 * Scripting commands that create, delete and clear tag collections in open simulations, read their
 * time selection, tag values and qualities, and check tags against a JSON mapping. Each command
 * first finds the simulation in clientDataModel.OpenSims by case-insensitive name, then the named
 * collection, and throws ArgumentException when either is missing. Changes go through
 * Waiter.WaitForExecutionThenResult with the simulation and clientDataAccess, so each step
 * finishes before the next one starts. Reads of tag data happen inside a
 * ScopedTagCollectionMonitoring scope, after Waiter.WaitForResult, so the values are loaded while
 * monitoring is active.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using SimCentral.Client.DataConnector.Model.DataHandling;
using SimCentral.Client.DataConnector.Model.Model;
using SimCentral.Client.DataServices;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.Interfaces;
using Newtonsoft.Json;
using SimCentral.Scripting.Interface;

namespace SimCentral.Client.Test.API.Manager
{
    public partial class TagCollectionManager : IHelper
    {
        /// <summary>
        /// Assigns the found simulation to the out parameter and returns the collection; unlike the
        /// commands below, it gets the collections from sim.GetSimulationTagCollections().
        /// </summary>
        public ITagCollection GetTagCollectionOfSimulation(string simulationName, string tagCollectionName, out ISimulation sim)
        {
            // If several open simulations differ only in letter case, FirstOrDefault takes the
            // first one listed.
            sim = clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase));
            // The second ArgumentException argument is the parameter name, so the given simulation
            // name is reported as the parameter name, not as part of the message.
            if (sim == null) throw new ArgumentException("simulation doesn't exists", simulationName);

            var tagCollections = sim.GetSimulationTagCollections();
            var tagCollection = tagCollections.TagCollections.FirstOrDefault(d => string.Equals(d.Name, tagCollectionName, StringComparison.OrdinalIgnoreCase));
            if (tagCollection == null) throw new ArgumentException("tagCollection doesn't exists", tagCollectionName);
            return tagCollection;
        }

        [ExportCommand("CreateTagCollection")]
        [ExportMethod("CreateTagCollection")]
        public dynamic CreateTagCollection(string simulationName, string tagCollectionName, string tagCollectionDescription = null)
        {
            // Null and empty names are both rejected before any simulation lookup.
            if (string.IsNullOrEmpty(tagCollectionName)) throw new ArgumentException("tagCollectionName must be set", tagCollectionName);

            var sim = clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase));
            if (sim == null) throw new ArgumentException("simulation doesn't exists", simulationName);

            var tagCollections = TagCollectionsAddInHelper.GetSimulationTagCollections(sim);

            // The duplicate check ignores case, so an existing "Batch" rejects a new "batch".
            if (tagCollections.TagCollections.Any(d => string.Equals(d.Name, tagCollectionName, StringComparison.OrdinalIgnoreCase))) throw new ArgumentException("A tagCollectionName with the name already exits", tagCollectionName);
            Waiter.WaitForExecutionThenResult(sim, tagCollections.CreateTagCollection, clientDataAccess);
            // The last entry is taken as the new collection, which holds only if
            // CreateTagCollection appends to TagCollections.
            var tagCollection = tagCollections.TagCollections.Last();

            // The collection is created first and renamed in a separate waited update.
            Waiter.WaitForExecutionThenResult(sim, () => tagCollection.Update(nameof(tagCollection.Name), tagCollectionName), clientDataAccess);

            // The description is set only when it is non-empty; either way the command returns
            // true once no exception has occurred.
            if (!string.IsNullOrEmpty(tagCollectionDescription))
                Waiter.WaitForExecutionThenResult(sim, () => tagCollection.Update(nameof(tagCollection.Description), tagCollectionDescription), clientDataAccess);

            return true;
        }

        [ExportCommand("DeleteTagCollection")]
        [ExportMethod("DeleteTagCollection")]
        public dynamic DeleteTagCollection(string simulationName, string tagCollectionName)
        {
            var sim = clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase));
            if (sim == null) throw new ArgumentException("simulation doesn't exists", simulationName);

            var tagCollections = TagCollectionsAddInHelper.GetSimulationTagCollections(sim);
            var tagCollection = tagCollections.TagCollections.FirstOrDefault(e => string.Equals(e.Name, tagCollectionName, StringComparison.OrdinalIgnoreCase));

            if (tagCollection is null) throw new ArgumentException("No tagCollection with such name exists", tagCollectionName);
            // Returns whatever the waiter yields for the delete request.
            return Waiter.WaitForExecutionThenResult(sim, tagCollection.RequestDelete, clientDataAccess);
        }

        [ExportCommand("GetTagCollectionSimultationTime")]
        [ExportMethod("GetTagCollectionSimultationTime")]
        public dynamic GetTagCollectionSimultationTime(string simulationName, string tagCollectionName)
        {
            var tagCollection = GetTagCollection(simulationName, tagCollectionName, out var sim);
            // The UTC time is formatted with the current culture's default ToString.
            return tagCollection.TimeSelection.DateTimeUtc.ToString();
        }

        [ExportCommand("GetTagCollectionTimeSpan")]
        [ExportMethod("GetTagCollectionTimeSpan")]
        public dynamic GetTagCollectionTimeSpan(string simulationName, string tagCollectionName)
        {
            var tagCollection = GetTagCollection(simulationName, tagCollectionName, out var sim);
            // Timespan is nullable here, and .Value throws InvalidOperationException when it holds
            // no value.
            return tagCollection.TimeSelection.Timespan.Value.ToString();
        }

        [ExportCommand("GetTagCollectionTagValues")]
        [ExportMethod("GetTagCollectionTagValues")]
        public dynamic GetTagCollectionTagValues(string simulationName, string tagCollectionName, dynamic tagNamesStr)
        {
            // Turns the dynamic script argument into a string array of requested tag names.
            string[] tagNames = ConvertTo<string>(tagNamesStr);
            var tagCollection = GetTagCollection(simulationName, tagCollectionName, out ISimulation sim);

            // The monitoring scope is disposed when the using block ends, including on return or
            // exception.
            using (new ScopedTagCollectionMonitoring(monitoringService, tagCollection))
            {
                // Waits for the client data access so the monitored tag values are available
                // before they are read.
                Waiter.WaitForResult(clientDataAccess, sim);

                // A mapping matches by FullName or short Name. The results follow TagMappings
                // order, not request order, and unknown names are simply left out. For example,
                // requesting ["B","A"] against mappings A, B returns the values of A, then B.
                var tagMap = tagCollection.TagMappings
                .Where(tagMapping => tagNames.Contains(tagMapping.Tag.FullName) || tagNames.Contains(tagMapping.Tag.Name))
                .ToList();

                // Null tag values are replaced through GetDefaultBlankIfValueNull, so the array
                // keeps one entry per matched mapping.
                return tagMap
                .Select(tagMapping => GetDefaultBlankIfValueNull(tagMapping.Tag.VQT.Value))
                .ToArray();
            }
        }

        [ExportCommand("ClearTagCollection")]
        [ExportMethod("ClearTagCollection")]
        public dynamic ClearTagCollection(string simulationName, string tagCollectionName)
        {
            var sim = clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase));
            if (sim == null) throw new ArgumentException("simulation doesn't exists", simulationName);

            var tagCollections = TagCollectionsAddInHelper.GetSimulationTagCollections(sim);
            var tagCollection = tagCollections.TagCollections.FirstOrDefault(e => string.Equals(e.Name, tagCollectionName, StringComparison.OrdinalIgnoreCase));

            if (tagCollection is null) throw new ArgumentException("No tagCollection with such name exists", tagCollectionName);
            // Returns the waiter's result for Clear on the found collection.
            return Waiter.WaitForExecutionThenResult(sim, tagCollection.Clear, clientDataAccess);
        }


        [ExportCommand("GetTagCollectionTagQualities")]
        [ExportMethod("GetTagCollectionTagQualities")]
        public dynamic GetTagCollectionTagQualities(string simulationName, string tagCollectionName, dynamic names)
        {
            string[] tagNames = ConvertTo<string>(names);
            var tagCollection = GetTagCollection(simulationName, tagCollectionName, out var sim);

            using (new ScopedTagCollectionMonitoring(monitoringService, tagCollection))
            {
                Waiter.WaitForResult(clientDataAccess, sim);

                var tagMap = tagCollection.TagMappings
                .Where(tagMapping => tagNames.Contains(tagMapping.Tag.FullName) || tagNames.Contains(tagMapping.Tag.Name))
                .ToList();

                // Uses the same matching and ordering as the value read, but returns each tag's
                // quality as a string.
                return tagMap
                .Select(tagMapping => tagMapping.Tag.VQT.Quality.ToString())
                .ToArray();
            }
        }

        [ExportCommand("ValidateTagToImportTagCollection")]
        [ExportMethod("ValidateTagToImportTagCollection")]
        public dynamic ValidateTagToImportTagCollection(string simulationName, string tagCollectionName, string tagMappingData)
        {
            // The JSON must be a flat object of string keys and string values. Only the keys,
            // which are tag full names, are used; the values are ignored.
            dynamic tagMappingJSON = JsonConvert.DeserializeObject<IDictionary<string, string>>(tagMappingData);
            var tagCollection = GetTagCollection(simulationName, tagCollectionName, out ISimulation sim);

            using (new ScopedTagCollectionMonitoring(monitoringService, tagCollection))
            {
                Waiter.WaitForResult(clientDataAccess, sim);

                foreach (var tag in tagMappingJSON)
                {
                    bool tagExistsInCollection = false;

                    // Unlike the value and quality reads, this matches only on FullName, with
                    // case-sensitive equality.
                    foreach (var tagMap in tagCollection.TagMappings.Where(tagMapping => tag.Key.ToString() == tagMapping.Tag.FullName))
                    {
                        // Fully updates the history data of each matching mapping and waits for it
                        // before moving on.
                        Waiter.WaitForExecutionThenResult(sim, () => tagMap.HistoryData.UpdateFullyAsync(clientDataAccess).AsTask(), clientDataAccess);
                        tagExistsInCollection = true;
                    }

                    // Stops at the first key without a mapping. History for keys checked earlier
                    // has already been updated.
                    if (!tagExistsInCollection)
                        throw new ArgumentException("Tag doesn't exist in TagCollection ", tag.Key);
                }

                // Reached only when every key matched at least one mapping.
                return true;
            }
        }
    }
}
