/*
 * Describes and serializes TagMapping entities and is exported to MEF both as an entity definition
 * and as an entity serializer. The Get...Properties methods tell callers which ITagMapping members
 * hold string or enum, int and bool values, and return null for every other kind. GetJson turns a
 * tag mapping into an anonymous object whose member names become the serialized keys. When the
 * mapping has a variable reference, GetJson also resolves it into a reference object and its type
 * through ReferenceObject.GetReferenceObject.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;

using SimCentral.Server.FrontEnd.References;
using SimCentral.Server.Shared;
using static SimCentral.Server.Shared.SimObject;
using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.SimulationBuilding.Engineering.ExternalSystems;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.FrontEnd.Entities.ExternalSystems
{
    [Export(typeof(IEntityDefinition))]
    [Export("Entity", typeof(IEntitySerializer))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class TagMappingDefinition : IEntityDefinition, IEntitySerializer
    {
        public string Name => "TagMapping";

        /// <summary>
        /// The names come from nameof on ITagMapping, so renaming an interface member updates these
        /// lists at compile time.
        /// </summary>
        public IReadOnlyCollection<string> GetStringAndEnumProperties()
        {
            return new List<string>
            {
                nameof(ITagMapping.ErrorMessage),
                nameof(ITagMapping.TagName),
                nameof(ITagMapping.TagFullName),
                nameof(ITagMapping.PIPointName),
                nameof(ITagMapping.PIPointUOM),
                nameof(ITagMapping.UOM),
                nameof(ITagMapping.Quality),
                nameof(ITagMapping.TagScreenedValue),
                nameof(ITagMapping.TagLastGoodValue),
                nameof(ITagMapping.TagMinimumValue),
                nameof(ITagMapping.TagMaximumValue),
                nameof(ITagMapping.TagMinOutOfRange),
                nameof(ITagMapping.TagMaxOutOfRange),
                nameof(ITagMapping.TagIfBadQuality),
                nameof(ITagMapping.TagValue),
                nameof(ITagMapping.VariablePrimaryKey),
                nameof(ITagMapping.VarUOM)
            };
        }

        public IReadOnlyCollection<string> GetIntProperties()
        {
            return new List<string>
            {
                nameof(ITagMapping.SequenceId),
                nameof(ITagMapping.Status)
            };
        }

        public IReadOnlyCollection<string> GetBoolProperties()
        {
            return new List<string>
            {
                nameof(ITagMapping.IsIncluded)
            };
        }

        /// <summary>
        /// Null rather than an empty list is returned for each property kind that tag mappings do
        /// not use.
        /// </summary>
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

        public ItemTypes RelatedType => ItemTypes.TagMapping;

        public GraphicalObjectDefinition GraphicalObjectDefinition => GraphicalObjectDefinition.None;

        public object GetJson(ISimObject simObject)
        {
            // Any object that is not an ITagMapping serializes as an empty object.
            var tagMapping = simObject as ITagMapping;

            if (tagMapping == null)
            {
                return new { };
            }

            // The type stays empty unless GetReferenceObject sets it through its out parameter.
            string variableType = string.Empty;

            // With no variable reference, VariablePrimaryKey and ReferenceType are empty strings and
            // ReferenceObject is an empty object.
            var variableReference = tagMapping.VariableReference != null ? tagMapping.VariableReference.CachedReferenceName : string.Empty;

            // Without a variable reference no lookup is made, so VariablePrimaryKey and
            // ReferenceType are empty strings and ReferenceObject is an empty object.
            var referenceObject = tagMapping.VariableReference != null ? GetReferenceObject(tagMapping, out variableType) : new { };

            // ObjectKey carries the ObjectId and EntityName the handle from HandleKey, while tag
            // name, full name, PI point fields, quality, value and UOM come from getter methods
            // rather than from the properties of the same name.
            return new
            {
                tagMapping.Name,
                ItemType = tagMapping.ItemTypeString,
                ObjectKey = tagMapping.ObjectId,
                EntityName = tagMapping.HandleKey().Handle,
                tagMapping.SequenceId,
                tagMapping.Status,
                tagMapping.ErrorMessage,
                tagMapping.IsIncluded,
                TagName = tagMapping.GetTagName(),
                TagFullName = tagMapping.GetTagFullName(),
                PIPointName = tagMapping.GetPIPointName(),
                PIPointUOM = tagMapping.GetPIPointUOM(),
                Quality = tagMapping.GetTagQuality(),
                TagValue = tagMapping.GetTagValue(),
                tagMapping.TagScreenedValue,
                tagMapping.TagLastGoodValue,
                tagMapping.TagMinimumValue,
                tagMapping.TagMaximumValue,
                tagMapping.TagMinOutOfRange,
                tagMapping.TagMaxOutOfRange,
                tagMapping.TagIfBadQuality,
                UOM = tagMapping.GetTagUOM(),
                VariablePrimaryKey = variableReference,
                tagMapping.VarUOM,
                ReferenceObject = referenceObject,
                ReferenceType = variableType
            };
        }

        private static object GetReferenceObject(ITagMapping tagMapping, out string variableType)
        {
            // The referenced object id is cached before the lookup below, using TopObject cast
            // with as, which gives null when the top object is not an ISimulationInternal.
            tagMapping.CacheReferencedObjectId(tagMapping.TopObject as ISimulationInternal, tagMapping.VariableReference.CachedReferenceName);

            return ReferenceObject.GetReferenceObject(tagMapping, tagMapping.VariableReference.CachedReferenceName, out variableType);
        }
    }
}
