/*
 * Stores the attributes of a referenced variable or parameter in one dictionary keyed by property
 * name. The private Get and Set helpers take that name from CallerMemberName. Set stores a value
 * and raises PropertyChanged only when it differs from the stored one, and Get returns the type's
 * default for a value never set. ObjectId and Name are fixed by the constructor, and JsonProperty
 * attributes give several properties JSON names that differ from their own.
 */
namespace SimCentral.Client.DataServices.DataModel
{
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using Helpers;
    using Interfaces;
    using Ixvoto.Utilities.NotificationObjects;
    using Newtonsoft.Json;

    /// <summary>
    /// The object a reference (an elevated reference, a tag mapping, a trend series) points to: the
    /// attributes of the variable or parameter that the server's browse gives, filled from its
    /// entity (by their JSON names) and told to listeners as they change.
    /// </summary>
    public class ReferenceObject : NotificationObject, IReferenceObject
    {
        /// <summary>
        /// Holds every settable attribute; a property with no entry here reads as null, false, zero
        /// or the enum's default value.
        /// </summary>
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public ReferenceObject(long objectKey, string name)
        {
            this.ObjectId = objectKey;
            this.Name = name;
        }

        public long ObjectId { get; }

        public string Name { get; }

        public string Description { get => this.Get<string>(); set => this.Set(value); }

        public string ServerObjectType { get => this.Get<string>(); set => this.Set(value); }

        /// <summary>
        /// Read from and written to JSON under the name "ServerDisplayUnits".
        /// </summary>
        [JsonProperty("ServerDisplayUnits")]
        public string ServerObjectDisplayUnits { get => this.Get<string>(); set => this.Set(value); }

        [JsonProperty("InternalUnit")]
        public string ServerObjectInternalUnits { get => this.Get<string>(); set => this.Set(value); }

        /// <summary>
        /// Ignored by JSON so that its name does not clash with the JSON name of
        /// ServerObjectDisplayUnits; it only returns that property.
        /// </summary>
        [JsonIgnore]
        public string ServerDisplayUnits => this.ServerObjectDisplayUnits;

        public bool IsUomSetByUser { get => this.Get<bool>(); set => this.Set(value); }

        public string DefaultValue { get => this.Get<string>(); set => this.Set(value); }

        public bool IsSpecifiedOverridden { get => this.Get<bool>(); set => this.Set(value); }

        public int SpecSet { get => this.Get<int>(); set => this.Set(value); }

        public bool IsScalar { get => this.Get<bool>(); set => this.Set(value); }

        public CommonConstants.SpecificationLockOptions SpecificationLockInCurrentMode { get => this.Get<CommonConstants.SpecificationLockOptions>(); set => this.Set(value); }

        public bool SpecificationFromTypeInCurrentMode { get => this.Get<bool>(); set => this.Set(value); }

        public bool IsFixedInDeterministic { get => this.Get<bool>(); set => this.Set(value); }

        public bool IsFlowsheetVariable { get => this.Get<bool>(); set => this.Set(value); }

        public bool IsSpecificationLockedAsLastOneInArray { get => this.Get<bool>(); set => this.Set(value); }

        public bool IsCompList { get => this.Get<bool>(); set => this.Set(value); }

        public bool IsFavorite { get => this.Get<bool>(); set => this.Set(value); }

        public bool Fixed { get => this.Get<bool>(); set => this.Set(value); }

        public bool IsChangeRequired { get => this.Get<bool>(); set => this.Set(value); }

        public bool IsConnectorVariable { get => this.Get<bool>(); set => this.Set(value); }

        public string VarTypeAttribute { get => this.Get<string>(); set => this.Set(value); }

        public bool IsSetByUser { get => this.Get<bool>(); set => this.Set(value); }

        public string DefaultUnit { get => this.Get<string>(); set => this.Set(value); }

        public bool IsTrackingGlobal { get => this.Get<bool>(); set => this.Set(value); }

        public bool IsTrackingGlobalOff { get => this.Get<bool>(); set => this.Set(value); }

        public bool IsValueConfirmationRequired { get => this.Get<bool>(); set => this.Set(value); }

        public bool IsValueOutOfRange { get => this.Get<bool>(); set => this.Set(value); }

        public bool IsTrackingDefault { get => this.Get<bool>(); set => this.Set(value); }

        public bool AllowUomEdit { get => this.Get<bool>(); set => this.Set(value); }

        public InvariantType InvariantType { get => this.Get<InvariantType>(); set => this.Set(value); }

        [JsonProperty("ModelOwner")]
        public string ModelName { get => this.Get<string>(); set => this.Set(value); }

        public bool IsParameterEnumerationType { get => this.Get<bool>(); set => this.Set(value); }

        public string ServerParameterEnumValues { get => this.Get<string>(); set => this.Set(value); }

        public bool IsParameterModelType { get => this.Get<bool>(); set => this.Set(value); }

        [JsonProperty("ModelType")]
        public string OwnerModelType { get => this.Get<string>(); set => this.Set(value); }

        public bool IsParameterFluidType { get => this.Get<bool>(); set => this.Set(value); }

        public bool IsParameterCurveType { get => this.Get<bool>(); set => this.Set(value); }

        public bool IsParameterReadOnly { get => this.Get<bool>(); set => this.Set(value); }

        public bool IsParameterStringType { get => this.Get<bool>(); set => this.Set(value); }

        private T Get<T>([CallerMemberName] string propertyName = null)
        {
            // The cast assumes the stored value has type T. This holds while each key is written
            // only by its own property's Set.
            return this.values.TryGetValue(propertyName, out var value) ? (T)value : default(T);
        }

        private void Set<T>(T value, [CallerMemberName] string propertyName = null)
        {
            // Equality goes through object.Equals, so boxed values compare by value. A first Set
            // of a default value still stores and notifies: for an unset IsScalar, Set(false)
            // finds no entry, stores false and raises PropertyChanged, while a second Set(false)
            // returns here.
            if (this.values.TryGetValue(propertyName, out var old) && Equals(old, value))
            {
                return;
            }

            this.values[propertyName] = value;
            // Raised after storing, so handlers that read the property see the new value.
            this.OnPropertyChanged(propertyName);
        }
    }
}
