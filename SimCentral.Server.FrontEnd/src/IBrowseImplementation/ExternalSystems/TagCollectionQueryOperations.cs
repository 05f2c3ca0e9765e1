/*
 * Runs tag-collection operations (search, list systems, check, read, get and write tags) through
 * the browse entity pipeline. ProcessEntities takes the operation name from the filter's first
 * PropertiesToInclude entry and finds the simulation's tag collection whose ObjectId equals the
 * filter's ObjectKey. It then calls the matching static helper and wraps the resulting JSON string
 * in one EntityInfo keyed by that collection's id. Each helper calls one method on the tag
 * collection, projects the collection and its tag mappings into an anonymous object, and
 * serializes it with JsonUtil into a single string Value. The simulation is saved after every call
 * to ProcessEntities, whatever operation was named.
 */
using Ixvoto.Utilities;
using Ixvoto.Utilities.IBrowse;
using Ixvoto.Utilities.Utilities;
using Newtonsoft.Json;
using NextGenServices.Contract.ISimSessionService;
using SimCentral.Server.FrontEnd.Entities;
using SimCentral.Server.FrontEnd.IBrowseImplementation.ObjectFactories;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts;
using SimCentral.Server.Shared;
using static SimCentral.Server.Shared.SimObject;
using SimCentral.Server.SimulationBuilding.Engineering.ExternalSystems;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace SimCentral.Server.FrontEnd.IBrowseImplementation.ExternalSystems
{
    /// <summary>
    /// MEF exports this one class as an entity definition, a simulation entity provider and a
    /// serializer under the contract name "Simulation", and the Shared policy makes one instance
    /// serve all importers; the class keeps no fields of its own, so each call works only from its
    /// arguments.
    /// </summary>
    [Export(typeof(IEntityDefinition))]
    [Export(typeof(IEntityProvider<ISimulation>))]
    [Export("Simulation", typeof(IEntitySerializer))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class TagCollectionQueryOperations : IEntityDefinition, IEntitySerializer, IEntityProvider<ISimulation>
    {
        /// <summary>
        /// Fixed identifier this definition reports; ProcessEntities does not read it.
        /// </summary>
        public string Name
        {
            get
            {
                return "TagCollectionQuery";
            }
        }

        /// <summary>
        /// This and the other property-list getters below return null, not an empty collection, so
        /// this definition declares no typed properties and anything reading these lists gets null.
        /// </summary>
        public IReadOnlyCollection<string> GetStringAndEnumProperties()
        {
            return null;
        }

        public IReadOnlyCollection<string> GetIntProperties()
        {
            return null;
        }

        public IReadOnlyCollection<string> GetBoolProperties()
        {
            return null;
        }

        public IReadOnlyCollection<string> GetArrayObjectProperties()
        {
            return null;
        }

        public IReadOnlyCollection<string> GetObjectProperties()
        {
            return null;
        }

        public IReadOnlyCollection<string> GetDoubleProperties()
        {
            return null;
        }

        public IReadOnlyCollection<string> GetLongProperties()
        {
            return null;
        }

        public IReadOnlyCollection<string> GetDictionaryProperties()
        {
            return null;
        }

        /// <summary>
        /// Has no setter and nothing here assigns it, so it always holds the default value of
        /// ItemTypes.
        /// </summary>
        public ItemTypes RelatedType
        {
            get;
        }

        /// <summary>
        /// Returns an empty object to be serialized to the output.
        /// </summary>
        public object GetJson(ISimObject simObject)
        {
            // The simObject argument is ignored; the empty anonymous object gives a JSON object
            // with no members for every input.
            return new { };
        }

        public GraphicalObjectDefinition GraphicalObjectDefinition
        {
            get
            {
                // This definition has no graphical representation.
                return GraphicalObjectDefinition.None;
            }
        }

        public IBrowseMonitors ProvidingEntities
        {
            get
            {
                // Reports all information-server monitors as the providers of these entities.
                return IBrowseMonitors.AllInformationServerMonitors;
            }
        }

        /// <summary>
        /// Expects PropertiesToInclude[0] to be the operation name; an empty list throws before
        /// anything runs. For example, with PropertiesToInclude = ["Search", "pump"] and ObjectKey
        /// 42, the collection with ObjectId 42 is searched for "pump" and the result holds one
        /// EntityInfo whose UniqueKey is "42".
        /// </summary>
        public EntityInfoCollection ProcessEntities(ISimulation simulation, IFilterInfo context, AttributesObjectFactoryBase attributesObjectFactory)
        {
            EntityInfoCollection entities = new EntityInfoCollection();

            string operationName = context.PropertiesToInclude[0];

            // The switch compares names case-sensitively; an unknown name matches no case and
            // leaves the result empty.
            switch (operationName)
            {
                case "Search":
                    // Only Search reads a second entry, so a Search request with a single entry
                    // throws an index-out-of-range exception.
                    string contains = context.PropertiesToInclude[1];
                    // The cast throws if the simulation does not implement ISimulationInternal. If
                    // no collection matches ObjectKey, nothing is added and the result stays
                    // empty; if several match, only the first is used.
                    ITagCollection tagCollectionForSearch = ((ISimulationInternal)simulation).ExternalDataManager.TagCollections.FirstOrDefault(a => a.ObjectId == context.ObjectKey);
                    if (tagCollectionForSearch != null)
                    {
                        ValueCollection queryResult = Search(tagCollectionForSearch, contains);
                        AddEntitiesToQueryResult(entities, tagCollectionForSearch, queryResult);
                    }
                    break;
                // Same lookup-and-wrap pattern as Search; the cases differ only in which helper
                // produces the JSON.
                case "Systems":
                    ITagCollection tagCollection = ((ISimulationInternal)simulation).ExternalDataManager.TagCollections.FirstOrDefault(a => a.ObjectId == context.ObjectKey);
                    if (tagCollection != null)
                    {
                        ValueCollection queryResult = Systems(tagCollection);
                        AddEntitiesToQueryResult(entities, tagCollection, queryResult);
                    }
                    break;
                case "Check":
                    ITagCollection tagCollectionCheck = ((ISimulationInternal)simulation).ExternalDataManager.TagCollections.FirstOrDefault(a => a.ObjectId == context.ObjectKey);
                    if (tagCollectionCheck != null)
                    {
                        ValueCollection queryResult = CheckTags(tagCollectionCheck);
                        AddEntitiesToQueryResult(entities, tagCollectionCheck, queryResult);
                    }
                    break;
                case "ReadTags":
                    ITagCollection tagCollectionRead = ((ISimulationInternal)simulation).ExternalDataManager.TagCollections.FirstOrDefault(a => a.ObjectId == context.ObjectKey);
                    if (tagCollectionRead != null)
                    {
                        ValueCollection queryResult = ReadTags(tagCollectionRead);
                        AddEntitiesToQueryResult(entities, tagCollectionRead, queryResult);
                    }
                    break;
                case "GetTags":
                    ITagCollection tagCollectionGet = ((ISimulationInternal)simulation).ExternalDataManager.TagCollections.FirstOrDefault(a => a.ObjectId == context.ObjectKey);
                    if (tagCollectionGet != null)
                    {
                        ValueCollection queryResult = GetTags(tagCollectionGet);
                        AddEntitiesToQueryResult(entities, tagCollectionGet, queryResult);
                    }
                    break;
                // Each case looks the collection up again, so only the helper call changes from
                // case to case.
                case "WriteTags":
                    ITagCollection tagCollectionWrite = ((ISimulationInternal)simulation).ExternalDataManager.TagCollections.FirstOrDefault(a => a.ObjectId == context.ObjectKey);
                    if (tagCollectionWrite != null)
                    {
                        ValueCollection queryResult = WriteTags(tagCollectionWrite);
                        AddEntitiesToQueryResult(entities, tagCollectionWrite, queryResult);
                    }
                    break;
            }

            ((ISimulationInternal)simulation).Save(true);
            return entities;
        }

        /// <summary>
        /// Each call adds exactly one EntityInfo. The invariant culture keeps the UniqueKey text
        /// independent of the server's regional settings.
        /// </summary>
        private static void AddEntitiesToQueryResult(EntityInfoCollection entities, ITagCollection tagCollection, ValueCollection queryResult)
        {
            entities.Add(new EntityInfo { UniqueKey = tagCollection.ObjectId.ToString(CultureInfo.InvariantCulture), ValueCollection = queryResult });
        }

        /// <summary>
        /// Returns an empty array, so this provider lists no sim objects; tag data is reached only
        /// through ProcessEntities.
        /// </summary>
        public IEnumerable<ISimObject> GetEntities(ISimulation objectContext)
        {
            return new ISimObject[0];
        }

        public IEnumerable<ISimObject> GetEntitiesForExcel(ISimulation objectContext)
        {
            // Likewise empty for the Excel path.
            return new ISimObject[0];
        }

        /// <summary>
        /// SearchTags returns the query status and passes the found tags out through the out
        /// parameter. The status fields and tags are serialized together with the collection's
        /// type, id and name into one JSON string.
        /// </summary>
        internal static ValueCollection Search(ITagCollection tagCollection, string contains)
        {
            var result = new ValueCollection();

            // Each helper creates its own JsonUtil, so no serializer state is shared between
            // calls.
            JsonUtil util = new JsonUtil();
            ICollection<Tag> tags;
            HistorianQueryResult searchTagsResult = tagCollection.SearchTags(contains, out tags);
            var searchTagsResultSerializable = new
            {
                TagCollectionType = tagCollection.ItemTypeString,
                TagCollectionId = tagCollection.ObjectId,
                TagCollectionName = tagCollection.Name,
                Status = searchTagsResult.Status,
                AFRootStatus = searchTagsResult.AFRootStatus,
                ErrorMessage = searchTagsResult.ErrorMessage,
                Tags = tags
            };
            string serialized = util.GetJsonString(searchTagsResultSerializable);
            result.Add(new Value { DataType = ValueDataType.TypeString, Item = serialized });
            return result;
        }

        internal static ValueCollection Systems(ITagCollection tagCollection)
        {
            var result = new ValueCollection();
            JsonUtil util = new JsonUtil();
            // Unlike the other helpers, the output carries no status or error fields, only the
            // collection identity and the systems list.
            var systems = tagCollection.GetAvailableSystems();
            var systemsSerializable = new
            {
                TagCollectionType = tagCollection.ItemTypeString,
                TagCollectionId = tagCollection.ObjectId,
                Systems = systems
            };
            string serialized = util.GetJsonString(systemsSerializable);
            result.Add(new Value { DataType = ValueDataType.TypeString, Item = serialized });
            return result;
        }

        internal static ValueCollection CheckTags(ITagCollection tagCollection)
        {
            var result = new ValueCollection();
            JsonUtil util = new JsonUtil();

            // The TagCollectionCheckStatus read below runs after this call, because
            // object-initializer members are evaluated in order, so it reflects the check just
            // made.
            var checkTagsResult = tagCollection.CheckTags();
            var checkTagsResultSerializable = new
            {
                TagCollectionType = tagCollection.ItemTypeString,
                TagCollectionId = tagCollection.ObjectId,
                Status = checkTagsResult.Status,
                AFRootStatus = checkTagsResult.AFRootStatus,
                TagCollectionCheckStatus = tagCollection.TagCollectionCheckStatus,
                ErrorMessage = checkTagsResult.ErrorMessage,
                TagMappings = GetTagMappings(tagCollection).Select(a => new
                {
                    TagMappingId = a.ObjectId,
                    Status = a.Status,
                    ErrorMessage = a.ErrorMessage,
                    IsTagValid = a.GetIsTagValid(),
                    TagName = a.GetTagName(),
                    TagFullName = a.GetTagFullName(),
                    PIPointName = a.GetPIPointName(),
                    TagDataType = a.GetTagDataType(),
                    TagUOM = a.GetTagUOM(),
                    PIPointUOM = a.GetPIPointUOM()
                })
            };
            string serialized = util.GetJsonString(checkTagsResultSerializable);
            result.Add(new Value { DataType = ValueDataType.TypeString, Item = serialized });
            return result;
        }

        /// <summary>
        /// Produces the same shape as CheckTags but calls ReadTags, and adds TagValue and
        /// TagQuality to each mapping.
        /// </summary>
        internal static ValueCollection ReadTags(ITagCollection tagCollection)
        {
            var result = new ValueCollection();
            JsonUtil util = new JsonUtil();

            // The mapping getters run later, during serialization, so they see whatever state
            // ReadTags left behind.
            var readTagsResult = tagCollection.ReadTags();
            var readTagsResultSerializable = new
            {
                TagCollectionType = tagCollection.ItemTypeString,
                TagCollectionId = tagCollection.ObjectId,
                Status = readTagsResult.Status,
                AFRootStatus = readTagsResult.AFRootStatus,
                TagCollectionCheckStatus = tagCollection.TagCollectionCheckStatus,
                ErrorMessage = readTagsResult.ErrorMessage,
                TagMappings = GetTagMappings(tagCollection).Select(a => new
                {
                    TagMappingId = a.ObjectId,
                    Status = a.Status,
                    ErrorMessage = a.ErrorMessage,
                    IsTagValid = a.GetIsTagValid(),
                    TagName = a.GetTagName(),
                    TagFullName = a.GetTagFullName(),
                    PIPointName = a.GetPIPointName(),
                    TagDataType = a.GetTagDataType(),
                    TagUOM = a.GetTagUOM(),
                    PIPointUOM = a.GetPIPointUOM(),
                    TagValue = a.GetTagValue(),
                    TagQuality = a.GetTagQuality()
                })
            };
            string serialized = util.GetJsonString(readTagsResultSerializable);
            result.Add(new Value { DataType = ValueDataType.TypeString, Item = serialized });
            return result;
        }

        /// <summary>
        /// The value returned by GetTags is discarded. The output has no collection-level Status,
        /// AFRootStatus or ErrorMessage, only per-mapping status, and it omits PIPointName and
        /// PIPointUOM.
        /// </summary>
        internal static ValueCollection GetTags(ITagCollection tagCollection)
        {
            var result = new ValueCollection();
            JsonUtil util = new JsonUtil();

            // invoke getTags to get the latest or interpolated tags values informations if necessary then fetch the values
            tagCollection.GetTags();

            // The mapping values are read only after the GetTags call above, so the order of these
            // two steps matters.
            var getTagsResultSerializable = new
            {
                TagCollectionType = tagCollection.ItemTypeString,
                TagCollectionId = tagCollection.ObjectId,
                TagMappings = GetTagMappings(tagCollection).Select(a => new
                {
                    TagMappingId = a.ObjectId,
                    Status = a.Status,
                    ErrorMessage = a.ErrorMessage,
                    IsTagValid = a.GetIsTagValid(),
                    TagFullName = a.GetTagFullName(),
                    TagName = a.GetTagName(),
                    TagDataType = a.GetTagDataType(),
                    TagUOM = a.GetTagUOM(),
                    TagValue = a.GetTagValue(),
                    TagQuality = a.GetTagQuality()
                })
            };
            string serialized = util.GetJsonString(getTagsResultSerializable);
            result.Add(new Value { DataType = ValueDataType.TypeString, Item = serialized });
            return result;
        }

        /// <summary>
        /// Returns no tag values and discards the value WriteTags returns; the collection check
        /// status and the per-mapping status and error fields describe the outcome.
        /// </summary>
        internal static ValueCollection WriteTags(ITagCollection tagCollection)
        {
            var result = new ValueCollection();
            JsonUtil util = new JsonUtil();

            // Must run before the projection below, because the lazily evaluated mapping getters
            // read the state this call leaves.
            tagCollection.WriteTags();

            var writeTagsResultSerializable = new
            {
                TagCollectionType = tagCollection.ItemTypeString,
                TagCollectionId = tagCollection.ObjectId,
                TagCollectionCheckStatus = tagCollection.TagCollectionCheckStatus,
                TagMappings = GetTagMappings(tagCollection).Select(a => new
                {
                    TagMappingId = a.ObjectId,
                    Status = a.Status,
                    ErrorMessage = a.ErrorMessage,
                    IsTagValid = a.GetIsTagValid(),
                    TagName = a.GetTagName(),
                    TagFullName = a.GetTagFullName(),
                    PIPointName = a.GetPIPointName(),
                    TagDataType = a.GetTagDataType(),
                    TagUOM = a.GetTagUOM(),
                    PIPointUOM = a.GetPIPointUOM()
                })
            };
            string serialized = util.GetJsonString(writeTagsResultSerializable);
            result.Add(new Value { DataType = ValueDataType.TypeString, Item = serialized });
            return result;
        }

        /// <summary>
        /// All four mapping-based helpers use this, so the mappings appear in the JSON in the order
        /// that TagMappings.Values enumerates them.
        /// </summary>
        private static IEnumerable<ITagMapping> GetTagMappings(ITagCollection tagCollection)
        {
            return tagCollection.TagMappings.Values;
        }
    }
}
