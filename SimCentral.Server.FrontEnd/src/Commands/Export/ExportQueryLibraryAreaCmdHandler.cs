/*
 * Answers data queries against the library area and returns the results as a compressed JSON
 * stream. The ownerName argument selects the mode: "/batchedparsed" and "/batched" read a JSON
 * list of queries from the "queries" option, while any other value is itself JSON naming a single
 * resource, with the wanted child types in the "childTypes" option. Each mode delegates the lookup
 * to DataQueryAreaLibrary.HandleLibraryArea. GetExportResponse then serializes whatever comes
 * back, encodes it as UTF-8 and deflate-compresses it into a success message.
 */
#region Using directives

using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.IO.Compression;
using System.Text;
using Ixvoto.Utilities;
using JetBrains.Annotations;
using Newtonsoft.Json;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Scripting.Interface;
using ISimulationManager = SimCentral.Server.SimulationBuilding.Managers.ISimulationManager;
using SimCentral.Server.FrontEnd.Entities.DataQuery;
using SimCentral.Server.SimulationBuilding.Managers;
using QueryEntry = SimCentral.Scripting.Interface.QueryEntry;

#endregion

namespace SimCentral.Server.FrontEnd.Commands.Export
{
    /// <summary>
    /// Export Handler for Library model data query
    /// </summary>
    [Export(typeof(IExportSimObjectCmdHandler))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ExportQueryLibraryAreaCmdHandler : IExportSimObjectCmdHandler
    {
        [NotNull]
        public string OwnerType => SimObjectTypeStrings.Library;

        [NotNull]
        public string ObjectType => SimObjectTypeStrings.Library;

        public IResponse GetExportResponse(ISimulationManager simulationManager, string ownerName, string ownerType, string objectType, long objectId, IReadOnlyDictionary<string, string> options = null)
        {
            // A missing options map, or a missing key for the chosen mode, yields a null response
            // rather than a failure message. Only a null query result produces the NoStatus
            // message.
            if (options == null)
            {
                return null;
            }

            object results;
            // The route strings are compared exactly and case-sensitively, so "/Batched" falls to
            // the single-query branch and is parsed as JSON.
            if ("/batchedparsed" == ownerName)
            {
                if (!options.TryGetValue("queries", out var queriesJson))
                {
                    return null;
                }

                results = BatchedQueryParsed(simulationManager, queriesJson);
            }
            else if ("/batched" == ownerName)
            {
                if (!options.TryGetValue("queries", out var queriesJson))
                {
                    return null;
                }

                results = BatchedQuery(simulationManager, queriesJson);
            }
            else
            {
                if (!options.TryGetValue("childTypes", out var childTypesJson))
                {
                    return null;
                }

                results = SingleQuery(simulationManager, ownerName, childTypesJson);
            }            

            if(results != null)
            {
                // Null properties are dropped from the JSON before it is encoded and compressed.
                return CompressStreamAndExtractResultMsg(ToStream(new JsonUtil().GetJsonString(results, new JsonSerializer { NullValueHandling = NullValueHandling.Ignore })));
            }
            else
            {
                // output failure
                var importSimObjectMsg = new ExportSimObjectMsg() { CommandStatus = ExportSimObjectMsg.CmdStatus.NoStatus };
                return importSimObjectMsg;
            }
        }

        private static object SingleQuery(ISimulationManager simulationManager, string ownerName, string childTypesJson)
        {
            var childTypes = JsonConvert.DeserializeObject<IList<ChildType>>(childTypesJson);

            object results;
            // A JSON string such as "Lib1", quotes included, deserializes to a .NET string and
            // queries the library by name. A JSON array such as ["Lib1","Pump"] is not a string,
            // so it is read again as a string[] resource path.
            if (JsonConvert.DeserializeObject(ownerName) is string libName)
            {
                results = DataQueryAreaLibrary.HandleLibraryArea(simulationManager, libName, childTypes);
            }
            else
            {
                var resource = JsonConvert.DeserializeObject<string[]>(ownerName);
                results = DataQueryAreaLibrary.HandleLibraryArea(simulationManager, resource, childTypes);
            }

            return results;
        }

        private static object BatchedQueryParsed(ISimulationManager simulationManager, string queriesJson)
        {
            // Entries are answered one by one, and the results keep the input order, with one
            // ModelTypeEntities per entry.
            var queries = JsonConvert.DeserializeObject<IList<QueryEntryParsed>>(queriesJson);

            IList<ModelTypeEntities> results = new List<ModelTypeEntities>();
            foreach (var queryEntry in queries)
            {
                var resource = queryEntry.resource;
                var childTypes = queryEntry.childTypes;

                var itemResult = DataQueryAreaLibrary.HandleLibraryArea(simulationManager, resource, childTypes);
                results.Add(itemResult);
            }

            return results;
        }

        private static object BatchedQuery(ISimulationManager simulationManager, string queriesJson)
        {
            // Same loop as BatchedQueryParsed; only the deserialized entry type differs, here
            // QueryEntry from the scripting interface.
            var queries = JsonConvert.DeserializeObject<IList<QueryEntry>>(queriesJson);

            IList<ModelTypeEntities> results = new List<ModelTypeEntities>();
            foreach (var queryEntry in queries)
            {
                var resource = queryEntry.resource;
                var childTypes = queryEntry.childTypes;

                var itemResult = DataQueryAreaLibrary.HandleLibraryArea(simulationManager, resource, childTypes);
                results.Add(itemResult);
            }

            return results;
        }

        private static IResponse CompressStreamAndExtractResultMsg(Stream stream)
        {
            MemoryStream compressedStream = null;
            // Compress returns the compressed data through the out parameter, and that stream
            // becomes the message's ExportStream.
            DeflateCompressionUtilities.Compress(stream, out compressedStream);

            return new ExportSimObjectMsg { ExportStream = compressedStream, CommandStatus = ExportSimObjectMsg.CmdStatus.Success };
        }

        /// <summary>
        /// A null string gives an empty stream. The MemoryStream starts at position 0, ready for
        /// compression.
        /// </summary>
        public static Stream ToStream(string value) => new MemoryStream(Encoding.UTF8.GetBytes(value ?? string.Empty));
    }
}
