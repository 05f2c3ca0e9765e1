/*
 * Serializes a TagMapping for the client: type string, id, name, sequence, status, error message,
 * and the mapped tag's name, data type and unit. Any other object yields only its type string, id
 * and name. Its key is named Id, where the parameter and variable serializers use ObjectKey.
 */
using SimCentral.Server.FrontEnd.Entities;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.ExternalSystems;

namespace SimCentral.Server.FrontEnd.References
{
    public class TagMappingReferenceSerializer : IEntitySerializer
    {
        public SimObject.ItemTypes RelatedType { get { return SimObject.ItemTypes.TagMapping; } }
        
        public dynamic GetJson(ISimObject simObject)
        {
            var tagMapping = simObject as TagMapping;
            // The `as` cast gives null for non-TagMapping objects, which get the short form
            // instead of an exception.
            if (tagMapping == null)
                return new { ItemTypeString = simObject.ItemTypeString, Id = simObject.ObjectId, Name = simObject.Name };

            // Tag is read three times, so a mapping whose Tag is null throws here.
            return new
            {
                ItemType        = tagMapping.ItemTypeString,
                Id              = tagMapping.ObjectId,
                Name            = tagMapping.Name,
                SequenceId      = tagMapping.SequenceId,
                Status          = tagMapping.Status,
                ErrorMessage    = tagMapping.ErrorMessage,
                TagName         = tagMapping.Tag.Name,
                TagDataType     = tagMapping.Tag.TagDataType,
                TagUom          = tagMapping.Tag.UOM
            };
        }
    }

}
