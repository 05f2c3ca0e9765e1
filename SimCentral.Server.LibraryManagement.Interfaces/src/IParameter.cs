/*
 * Declares how the server reads and edits one parameter of a library model. Values, defaults and
 * bounds are untyped objects whose runtime type follows ParameterDataType, and each has a flag for
 * whether the user set it. Validation calls sit beside the error and badge members. A reference
 * table keyed by object id records which objects use the parameter.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Ixvoto.Utilities.Errors;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// A parameter declared in a library model: its data type (real, integer, string, enumeration,
    /// fluid, curve or model type) and the value, bounds and units that the state of that type
    /// keeps.
    /// </summary>
    public interface IParameter : ILmCommonForVariableParameter, ISimObjectInConditionExpressions, IGroupable
    {
        LmModelImplementationType Implementation { get; }

        LmParameterDataType ParameterDataType { get; set; }

        string ParameterType { get; set; }

        string ParameterEnumValues { get; set; }

        bool IsParameterEnumerationType { get; }

        /// <summary>
        /// Typed object because what it holds depends on ParameterDataType, so a reader must cast
        /// according to that type.
        /// </summary>
        object InstanceValue { get; set; }

        /// <summary>
        /// Write-only, so it cannot be read back through this interface; reads go through
        /// InstanceValue.
        /// </summary>
        object InstanceValueSimple { set; }

        string InstanceValueForXmlMessage { get; }

        object DefaultValue { get; set; }

        object MinValue { get; set; }

        object MaxValue { get; set; }

        object DefaultMinValue { get; set; }

        object DefaultMaxValue { get; set; }

        bool IsSetByUser { get; set; }

        bool IsMinSetByUser { get; set; }

        bool IsMaxSetByUser { get; set; }

        bool IsMinMaxInvalid { get; set; }

        string InvalidMinMaxTooltip { get; set; }

        bool AllowMinMaxEdit { get; set; }

        bool AllowUomEdit { get; set; }

        string InternalUnit { get; }

        string DisplayUnits { get; set; }

        /// <summary>
        /// UnitsOfMeasure is an ILmSwitchableValue&lt;string&gt;. InternalUnit is read-only and
        /// DisplayUnits is settable, so only the display unit can be set through this interface.
        /// </summary>
        ILmSwitchableValue<string> UnitsOfMeasure { get; }

        InvariantType InvariantType { get; set; }

        IFluidType GetFluidType { get; }

        string Dimension { get; set; }

        /// <summary>
        /// A parameter without a dimension is a scalar.
        /// </summary>
        bool Scalar { get; }

        string Group { get; set; }

        bool IsFavorite { get; set; }

        bool IsFavoriteOverridden { get; set; }

        bool IsGlobal { get; set; }

        bool IsChangeRequired { get; set; }

        bool HasError { get; set; }

        string ParameterErrorMessage { get; set; }

        bool InstanceSimObjectNotFound { get; set; }

        ModelErrorCollection ErrorList { get; }

        BadgeColor BadgeColor { get; }

        string ParameterBadgeTooltip { get; }

        /// <summary>
        /// Keyed by object id, so an object appears at most once and has a single ReferenceByType.
        /// </summary>
        IReadOnlyDictionary<long, ReferenceByType> ReferencedByList { get; }

        void AddReferencedBy(long objectId, ReferenceByType type);

        void RemoveReferencedBy(long objectId);

        void ReservedOldReferencedBy();

        void AssignParameterTypeDefaults();

        void CompileParameterUpdates(IParameter source);

        bool IsValueInDefault();

        object LoadFromXmlParameterDataType(XElement element, XElement xmlValue, XNamespace ns, XElement xmlMaxValue, XElement xmlMinValue, bool isSimulation);

        void SetByUserPropagate(bool valueChanged);

        void SetValueByUserPropagate(object value);

        string ValidateAndGetDimensionChoices();

        void ValidateParameterFluidTypeValue();

        void ValidateParameterMinMax();

        void UpdateBadgeColor();

        void UpdateError();

        /// <summary>
        /// IsInvariant has no setter while InvariantType does, so invariance is changed only
        /// through InvariantType.
        /// </summary>
        bool IsInvariant { get; }

        /// <summary>The references as they stood when ReservedOldReferencedBy was called.</summary>
        IReadOnlyDictionary<long, ReferenceByType> OldReferencedByList { get; }

        ILmParameterState State { get; }
    }
}
