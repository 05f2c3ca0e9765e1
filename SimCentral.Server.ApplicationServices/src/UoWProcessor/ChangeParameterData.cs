/*
 * Request data for changing a parameter of a model instance, carrying its identity, value, bounds,
 * units and flags; the value and bounds are typed as object so any kind of value fits.
 */
namespace SimCentral.Server.ApplicationServices.UoWProcessor
{
    public class ChangeParameterData : BaseSimulationData
    {
        public string ModelInstanceName { get; set; }
        public string ParameterName { get; set; }
        public string AttributeType { get; set; }
        public long ParameterId { get; set; }
        public long ParameterOwnerId { get; set; }
        public object ParameterValue { get; set; }
        public object MinValue { get; set; }
        public object MaxValue { get; set; }
        public string ParentModelName { get; set; }
        public string ParameterFlattenName { get; set; }
        /// <summary>
        /// Nullable, so a request can leave the user-set state unspecified instead of forcing true
        /// or false.
        /// </summary>
        public bool? IsSetByUser { get; set; }
        public string DisplayUnits { get; set; }
        public bool IsUomSetByUser { get; set; }
        public string ArrayIndexName { get; set; }
        public bool IsFavorite { get; set; }
        public bool IsFavoriteOverridden { get; set; }
        public string VarType { get; set; }
        public string NewName { get; set; }
        /// <summary>
        /// Description and IsTrackingGlobalOff can be set only from within this assembly.
        /// </summary>
        public string Description { get; internal set; }
        public bool IsTrackingGlobalOff { get; internal set; }

        /// <summary>The message keys of a parameter's units, type and bounds.</summary>
        public const string ServerDisplayUnits = nameof(ServerDisplayUnits);
        /// <summary>
        /// Each value equals the constant's own name, so renaming a constant also changes the key
        /// it stands for.
        /// </summary>
        public const string ServerParameterType = nameof(ServerParameterType);
        public const string ServerMinValue = nameof(ServerMinValue);
        public const string ServerMaxValue = nameof(ServerMaxValue);
    }
}
