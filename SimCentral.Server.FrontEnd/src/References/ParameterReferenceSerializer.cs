/*
 * Builds the anonymous object a client receives for a referenced parameter. When the given object
 * is an IParameterInstance, the result copies its identity, units, flags, defaults and enum values
 * and adds the owning model's full name and model type. Any other ISimObject yields only its key
 * and name. ReferenceObject registers an instance under the Parameter item type and calls GetJson
 * once a reference resolves to an object of that type.
 */
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.FrontEnd.References
{
    public class ParameterReferenceSerializer : Entities.IEntitySerializer
    {
        public SimObject.ItemTypes RelatedType { get { return SimObject.ItemTypes.Parameter; } }

        public dynamic GetJson(ISimObject simObject)
        {
            // The `as` cast gives null for objects that are not parameter instances, so the short
            // form below is returned instead of throwing; simObject itself must not be null, since
            // its members are read in that branch.
            var parameterInstance = simObject as IParameterInstance;
            if (parameterInstance == null) 
                return new { ObjectKey = simObject.ObjectId, Name = simObject.Name };

            // Owner is read twice, once for its full name and once cast to IModelBase, so a null
            // Owner or one that is not an IModelBase throws here. ParameterType comes from the
            // static Parameter.ParameterDataTypes, the same for every instance, while the
            // instance's own type goes out as ServerObjectType.
            return new
            {
                ObjectKey = parameterInstance.ObjectId,
                Name = parameterInstance.Name,
                ModelOwner = parameterInstance.Owner.OriginalFullName,
                Description = parameterInstance.Description,
                ServerObjectType = parameterInstance.ParameterType,
                ServerDisplayUnits = parameterInstance.DisplayUnits,
                InternalUnit = parameterInstance.InternalUnit,
                IsScalar = parameterInstance.IsScalar,
                AllowUomEdit = parameterInstance.AllowUomEdit,
                ItemType = parameterInstance.ItemTypeString,
                SequenceId = parameterInstance.SequenceId,
                ParameterType = Parameter.ParameterDataTypes,
                IsParameterReadOnly = parameterInstance.IsParameterReadOnly,
                IsChangeRequired = parameterInstance.IsChangeRequired,
                IsFavorite = parameterInstance.IsFavorite,
                IsSetByUser = parameterInstance.IsSetByUser,
                DefaultValue = parameterInstance.DefaultValue,
                IsFavoriteOverridden = parameterInstance.IsFavoriteOverridden,
                DefaultUnit = parameterInstance.DefaultUnit,
                IsUomSetByUser = parameterInstance.IsUomSetByUser,
                InvariantType = parameterInstance.InvariantType,
                IsTrackingGlobal = parameterInstance.IsTrackingGlobal,
                IsTrackingGlobalOff = parameterInstance.IsTrackingGlobalOff,
                ServerParameterEnumValues = parameterInstance.ParameterEnumValues,
                ModelType = ((IModelBase)parameterInstance.Owner).ModelType
            };
        }
    }
}
