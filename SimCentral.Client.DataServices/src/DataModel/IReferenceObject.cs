/*
 * Declares a read-only view of a referenced object that raises property-change notifications. It
 * covers the object's id, name, description, server type, units, default value, specification and
 * tracking flags, and parameter-kind flags. Several members carry Newtonsoft JsonProperty
 * attributes, so they use JSON names that differ from their member names.
 */
using Newtonsoft.Json;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataModel
{
    public interface IReferenceObject : Ixvoto.Utilities.NotificationObjects.INotificationObject, System.ComponentModel.INotifyPropertyChanged
    {
        long ObjectId { get; }

        string Name { get; }

        string Description { get; }

        string ServerObjectType { get; }

        /// <summary>
        /// Carries the JSON name ServerDisplayUnits, which is also the member name of the separate
        /// ServerDisplayUnits property below.
        /// </summary>
        [JsonProperty("ServerDisplayUnits")]
        string ServerObjectDisplayUnits { get; }

        /// <summary>
        /// Carries the JSON name InternalUnit rather than its member name.
        /// </summary>
        [JsonProperty("InternalUnit")]
        string ServerObjectInternalUnits { get; }

        /// <summary>The display unit under the name the server takes it by.</summary>
        string ServerDisplayUnits { get; }

        bool IsUomSetByUser { get; }

        string DefaultValue { get; }

        bool IsSpecifiedOverridden { get; }

        int SpecSet { get; }

        bool IsScalar { get; }

        CommonConstants.SpecificationLockOptions SpecificationLockInCurrentMode { get; }
        
        bool SpecificationFromTypeInCurrentMode { get; }

        bool IsFixedInDeterministic { get; }

        bool IsFlowsheetVariable { get; }

        bool IsSpecificationLockedAsLastOneInArray { get; }

        bool IsCompList { get; }

        bool IsFavorite { get; }

        bool Fixed { get; }

        bool IsChangeRequired { get; }

        bool IsConnectorVariable { get; }

        string VarTypeAttribute { get; }

        bool IsSetByUser { get; }

        string DefaultUnit { get; }

        bool IsTrackingGlobal { get; }

        bool IsTrackingGlobalOff { get; }

        bool IsValueConfirmationRequired { get; }

        bool IsValueOutOfRange { get; }

        bool IsTrackingDefault { get; }

        bool AllowUomEdit { get; }

        InvariantType InvariantType { get; }

        /// <summary>
        /// Carries the JSON name Model rather than ModelName.
        /// </summary>
        [JsonProperty("Model")]
        string ModelName { get; }

        bool IsParameterEnumerationType { get; }

        string ServerParameterEnumValues { get; }

        bool IsParameterModelType { get; }

        /// <summary>
        /// Carries the JSON name ModelType rather than OwnerModelType.
        /// </summary>
        [JsonProperty("ModelType")]
        string OwnerModelType { get; }

        bool IsParameterFluidType { get; }

        bool IsParameterCurveType { get; }

        bool IsParameterReadOnly { get; }

        bool IsParameterStringType { get; }
    }
}
