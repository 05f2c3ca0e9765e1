/*
 * Describes the tag collection entity to the browse and serialization layers. It names the entity,
 * sorts its property names by value kind, and turns a tag collection into an anonymous object for
 * JSON. As an entity provider it lists a simulation's tag collections. When one collection is
 * browsed, it builds an EntityInfo for each of that collection's tag mappings, keyed by the
 * mapping's object id. The part is exported under three contracts, one of them the
 * "Simulation"-named serializer, and MEF shares a single instance.
 */
#nullable disable

using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using Ixvoto.Utilities.IBrowse;
using SimCentral.Server.FrontEnd.IBrowseImplementation;
using SimCentral.Server.FrontEnd.IBrowseImplementation.ObjectFactories;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts;
using SimCentral.Server.LibraryManagement.Engineering;
using SimCentral.Server.Shared;
using static SimCentral.Server.Shared.SimObject;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.FrontEnd.Entities.ExternalSystems {
    [Export(typeof(IEntityDefinition))]
    // Expose the serializer as the custom type portion of the multipart export for NextGen Simulations
    // The part is identified by the simulation type
    [Export("Simulation", typeof(IEntitySerializer))]
    [Export(typeof(IEntityProvider<ISimulation>))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class TagCollectionDefinition : IEntityDefinition, IEntitySerializer, IEntityProvider<ISimulation>
    {
        #region properties
        public string Name => "TagCollection";

        /// <summary>
        /// These names match the properties written by GetJson; StartDateTime and Span are grouped
        /// here with the strings and enums.
        /// </summary>
        public IReadOnlyCollection<string> GetStringAndEnumProperties() {
            return new List<string> {
                "Name",
                "Description",
                "Provider",
                "Server",
                "AFRoot",
                "AFRootStatus",
                "AllTagMappingsIncluded",
                "Status",
                "ErrorMessage",
                "StartDateTime",
                "Span"
            };
        }

        /// <summary>
        /// The two tag counts and the check status are the only properties declared as ints.
        /// </summary>
        public IReadOnlyCollection<string> GetIntProperties() {
            return new List<string> {
                "TagCollectionCheckStatus",
                "ActiveTagCount",
                "TotalTagCount"
            };
        }

        public IReadOnlyCollection<string> GetBoolProperties() {
            return new List<string> {
                "AlwaysUseCurrentDateTime"
            };
        }

        /// <summary>
        /// This and the remaining kind getters return null instead of an empty list, so callers
        /// must handle null for these kinds.
        /// </summary>
        public IReadOnlyCollection<string> GetArrayObjectProperties() {
            return null;
        }

        public IReadOnlyCollection<string> GetObjectProperties() {
            return null;
        }

        public IReadOnlyCollection<string> GetDoubleProperties() {
            return null;
        }

        public IReadOnlyCollection<string> GetLongProperties() {
            return null;
        }

        public IReadOnlyCollection<string> GetDictionaryProperties() {
            return null;
        }

        public ItemTypes RelatedType => ItemTypes.TagCollectionManager;

        public object GetJson(ISimObject simObject)
        {
            // The cast requires an ITagCollection; any other object throws InvalidCastException.
            var tagCollection = (ITagCollection)simObject;
            // Provider, AFRootStatus and Status are written as their ToString text, matching their
            // place in the string-and-enum list. ObjectKey comes from the object's handle key.
            return new {
                ItemType = simObject.ItemTypeString,
                ObjectKey = simObject.HandleKey().Handle,
                tagCollection.Name,
                tagCollection.Description,
                Provider = tagCollection.Provider.ToString(),
                tagCollection.Server,
                tagCollection.AFRoot,
                AFRootStatus = tagCollection.AFRootStatus.ToString(),
                tagCollection.AllTagMappingsIncluded,
                Status = tagCollection.Status.ToString(),
                tagCollection.ErrorMessage,
                tagCollection.StartDateTime,
                tagCollection.TagCollectionCheckStatus,
                tagCollection.Span,
                tagCollection.AlwaysUseCurrentDateTime,
                tagCollection.ActiveTagCount,
                tagCollection.TotalTagCount
            };
        }

        public GraphicalObjectDefinition GraphicalObjectDefinition => GraphicalObjectDefinition.None;

        public IBrowseMonitors ProvidingEntities => IBrowseMonitors.TagCollectionManager;

        public EntityInfoCollection ProcessEntities(ISimulation objectContext, IFilterInfo context, AttributesObjectFactoryBase attributesObjectFactory) {
            // The cast requires the simulation to also implement ISimulationInternal. The browse
            // context's ObjectKey picks the tag collection with the same ObjectId, and First
            // throws InvalidOperationException when none matches. Only that collection's tag
            // mappings are turned into entities.
            return AddTagMapping(((ISimulationInternal)objectContext).ExternalDataManager.TagCollections.First(s => s.ObjectId == context.ObjectKey).TagMappings.Values, attributesObjectFactory, objectContext);
        }

        public IEnumerable<ISimObject> GetEntities(ISimulation objectContext) {
            // Returns every tag collection of the simulation, again through the
            // ISimulationInternal cast.
            return ((ISimulationInternal)objectContext).ExternalDataManager.TagCollections;
        }

        public IEnumerable<ISimObject> GetEntitiesForExcel(ISimulation objectContext) {
            // Tag collections contribute nothing to the Excel listing, so an empty sequence is
            // returned.
            return Array.Empty<ISimObject>();
        }

        /// <summary>
        /// Produces one EntityInfo per tag mapping in enumeration order; an empty set of mappings
        /// gives an empty collection.
        /// </summary>
        private static EntityInfoCollection AddTagMapping(IEnumerable<ITagMapping> tagMappings, AttributesObjectFactoryBase attributesObjectFactory, ISimulation simulation) {
            EntityInfoCollection currentEntities = new EntityInfoCollection();
            foreach (ITagMapping tagMapping in tagMappings) {
                CreateCurrentEntities(attributesObjectFactory, tagMapping, currentEntities, simulation);
            }

            return currentEntities;
        }

        private static void CreateCurrentEntities(AttributesObjectFactoryBase attributesObjectFactory, ITagMapping tagMapping, EntityInfoCollection currentEntities, ISimulation simulation)
        {
            // The supplied factory builds the attribute values and is given the simulation as
            // context.
            ValueCollection attributes = attributesObjectFactory.GetAttributes(tagMapping,
                simulation);
                // UniqueKey formats ObjectId with the invariant culture, so the key text does not
                // depend on the server's locale. Revision is copied from the mapping unchanged.
                EntityInfo entityInfo = new EntityInfo {
                    UniqueKey = tagMapping.ObjectId.ToString(CultureInfo.InvariantCulture),
                    ValueCollection = attributes,
                    Revision = tagMapping.Revision
                };
                currentEntities.Add(entityInfo);
        }
        #endregion properties
    }
}
