/*
 * Represents one parameter of a library model, and hands almost all of its value handling to a
 * replaceable state object that matches its data type. The data type is chosen by setting
 * ParameterDataType or ParameterType, and that swaps in a fresh state from ParameterStateFactory.
 * Value, bounds, units, XML loading and condition tests all read through the current state, so
 * their answers change when the type changes. Array dimension data lives in a separate
 * LmArraySupport built from the owner. The class also keeps its own reference list keyed by object
 * id, with a snapshot taken before a change, and badge colour and error flags derived from the
 * state's range check.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using Ixvoto.Utilities.Errors;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Engineering.Parameters
{
    /// <summary>
    /// A parameter declared in a library model. What it holds depends on its data type: a state
    /// of that type (<see cref="ParameterStateReal"/>, <see cref="ParameterStateInteger"/>, ...)
    /// keeps its value, default, bounds and units, answers condition expressions about it and
    /// loads it from XML; a new data type starts a new state with that type's defaults.
    /// </summary>
    public class LmParameter : LmCommonForVariableParameter, IParameter, ISimObjectInConditionExpressions, IGroupable, ILmArraySupport
    {
        /// <summary>
        /// Keyed by object id. Adding an id that is already present overwrites its reference type,
        /// so each id keeps only its last type.
        /// </summary>
        private readonly Dictionary<long, ReferenceByType> referencedBy = new Dictionary<long, ReferenceByType>();

        private readonly ModelErrorCollection errorList = new ModelErrorCollection();

        private readonly LmArraySupport arraySupport;

        /// <summary>
        /// Starts with the factory's null state and is replaced once a data type is set, so every
        /// pass-through member answers from that null state until then.
        /// </summary>
        private ILmParameterState state = ParameterStateFactory.NullStateFactory();

        public LmParameter(ISimObject owner, string name)
            : base(owner, name, ItemTypes.Parameter)
        {
            // The as cast gives the array support a null model when the owner is not an
            // ILmModelBase.
            arraySupport = new LmArraySupport(owner as ILmModelBase);
            // Group starts as empty text rather than null.
            Group = string.Empty;
        }

        /// <summary>
        /// Copy constructor: the copy takes a copy of the source's state.
        /// </summary>
        public LmParameter(ISimObject owner, string name, IParameter source)
            : base(owner, name, source, ItemTypes.Parameter)
        {
            arraySupport = new LmArraySupport(owner as ILmModelBase);
            // Only an LmParameter source passes on its state and dimension. Any other IParameter
            // leaves the null state in place, but the group and flag values below are still
            // copied.
            if (source is LmParameter lmSource)
            {
                // The new state is built by the factory with this parameter as its owner and the
                // source's state as input.
                state = ParameterStateFactory.StateFactory(this, lmSource.state);
                // This assigns the field directly instead of going through the Dimension setter,
                // so SetAndValidateDimension does not run for a copy.
                arraySupport.Dimension = lmSource.Dimension;
            }

            Group = source.Group;
            IsFavorite = source.IsFavorite;
            IsGlobal = source.IsGlobal;
            IsChangeRequired = source.IsChangeRequired;
        }

        /// <summary>
        /// The state that holds the value of the parameter's data type.
        /// </summary>
        public ILmParameterState State => state;

        /// <summary>
        /// Gives None when the owner is null or is not an ILmModelBase.
        /// </summary>
        public LmModelImplementationType Implementation => (Owner as ILmModelBase)?.Implementation ?? LmModelImplementationType.None;

        public LmParameterDataType ParameterDataType
        {
            get => state.ParameterDataType;
            set
            {
                // Setting the type it already has keeps the current state and its value. A
                // different type calls PreDelete on the old state and starts a new one, and this
                // code carries nothing over from the old state.
                if (state.ParameterDataType != value)
                {
                    state.PreDelete();
                    state = ParameterStateFactory.StateFactory(this, value);
                }
            }
        }

        /// <summary>
        /// Its kind's name ("Integer", "Fluid Type", ...) or a variable type (the kind the loader gives
        /// such a parameter); a type of another kind starts that kind's state first, as a simulation's
        /// parameter does.
        /// </summary>
        public string ParameterType
        {
            get => state.ParameterType;
            set
            {
                // Both the spaced and unspaced names select the same type, e.g. "Fluid Type" and
                // "FluidType" both give FluidType. Any other text, null included, selects
                // Variable.
                ParameterDataType = value switch
                {
                    "Enumeration" => LmParameterDataType.Enumeration,
                    "FluidType" or "Fluid Type" => LmParameterDataType.FluidType,
                    "Integer" => LmParameterDataType.Integer,
                    "String" => LmParameterDataType.String,
                    "CurveType" or "Curve Type" => LmParameterDataType.CurveType,
                    "ModelType" or "Model Type" => LmParameterDataType.ModelType,
                    _ => LmParameterDataType.Variable,
                };
                // This runs after the type change, so the raw text goes to the state that is now
                // current, and "Fluid Type" is stored with its space. Moving it earlier would
                // write to a state that is then thrown away.
                state.ParameterType = value;
            }
        }

        public string ParameterEnumValues
        {
            get => state.ParameterEnumValues;
            set => state.ParameterEnumValues = value;
        }

        public bool IsParameterEnumerationType => state.IsParameterEnumerationType;

        public object InstanceValue
        {
            get => state.InstanceValue;
            set => state.InstanceValue = value;
        }

        /// <summary>
        /// Sets the value without the checks and updates a change by the user runs.
        /// </summary>
        public object InstanceValueSimple
        {
            // Unlike SetValueByUserPropagate, this does not touch IsSetByUser.
            set => state.SetInstanceValue(value);
        }

        /// <summary>
        /// Uses the invariant culture, so 1.5 renders as "1.5" on every machine, and a null value
        /// gives empty text.
        /// </summary>
        public string InstanceValueForXmlMessage => System.Convert.ToString(state.InstanceValue, System.Globalization.CultureInfo.InvariantCulture);

        public object DefaultValue
        {
            get => state.DefaultValue;
            set => state.DefaultValue = value;
        }

        public object MinValue
        {
            get => state.MinValue;
            set => state.MinValue = value;
        }

        public object MaxValue
        {
            get => state.MaxValue;
            set => state.MaxValue = value;
        }

        public object DefaultMinValue
        {
            get => state.DefaultMinValue;
            set => state.DefaultMinValue = value;
        }

        public object DefaultMaxValue
        {
            get => state.DefaultMaxValue;
            set => state.DefaultMaxValue = value;
        }

        public bool IsSetByUser
        {
            get => state.IsSetByUser;
            set => state.IsSetByUser = value;
        }

        public bool IsMinSetByUser
        {
            get => state.IsMinSetByUser;
            set => state.IsMinSetByUser = value;
        }

        public bool IsMaxSetByUser
        {
            get => state.IsMaxSetByUser;
            set => state.IsMaxSetByUser = value;
        }

        public bool IsMinMaxInvalid
        {
            get => state.IsMinMaxInvalid;
            set => state.IsMinMaxInvalid = value;
        }

        public string InvalidMinMaxTooltip
        {
            get => state.InvalidMinMaxTooltip;
            set => state.InvalidMinMaxTooltip = value;
        }

        public bool AllowMinMaxEdit
        {
            get => state.AllowMinMaxEdit;
            set => state.AllowMinMaxEdit = value;
        }

        public bool AllowUomEdit
        {
            get => state.AllowUomEdit;
            set => state.AllowUomEdit = value;
        }

        public string InternalUnit => state.InternalUnit;

        public ILmSwitchableValue<string> UnitsOfMeasure => state.UnitsOfMeasure;

        public string DisplayUnits
        {
            // Null when the current state has no units.
            get => state.UnitsOfMeasure?.Value;
            set
            {
                // Setting display units on a state without units is silently ignored.
                if (state.UnitsOfMeasure != null)
                {
                    state.UnitsOfMeasure.Value = value;
                }
            }
        }

        public InvariantType InvariantType
        {
            get => state.InvariantType;
            set => state.InvariantType = value;
        }

        public IFluidType GetFluidType => state.GetFluidType;

        public string Dimension
        {
            get => arraySupport.Dimension;
            // Null is turned into empty text before validation runs.
            set => arraySupport.SetAndValidateDimension(this, value ?? string.Empty);
        }

        /// <summary>
        /// The direct cast throws InvalidCastException when the owner is not an
        /// ILmModelBaseTransitional.
        /// </summary>
        public string ValidateAndGetDimensionChoices() => arraySupport.ValidateAndGetDimensionChoices((ILmModelBaseTransitional)Owner, this);

        // A parameter's array support as the XML writer reads it (as a variable's).
        void ILmArraySupport.InitOldReferencedBy(ISimObject paramOrVarOwner) => arraySupport.InitOldReferencedBy(paramOrVarOwner);

        /// <summary>
        /// These explicit members only forward to arraySupport, so they are reachable only through
        /// an ILmArraySupport reference.
        /// </summary>
        void ILmArraySupport.SetAndValidateDimension(ISimObject paramOrVarOwner, string value) => arraySupport.SetAndValidateDimension(paramOrVarOwner, value);

        List<string> ILmArraySupport.ParameterNames { get => arraySupport.ParameterNames; set => arraySupport.ParameterNames = value; }

        string ILmArraySupport.DimensionError { get => arraySupport.DimensionError; set => arraySupport.DimensionError = value; }

        string ILmArraySupport.FluidTypeError { get => arraySupport.FluidTypeError; set => arraySupport.FluidTypeError = value; }

        ArraySupportExpansionType ILmArraySupport.ArrayExpansionType { get => arraySupport.ArrayExpansionType; set => arraySupport.ArrayExpansionType = value; }

        bool ILmArraySupport.Scalar { get => arraySupport.Scalar; set => arraySupport.Scalar = value; }

        System.Func<IDictionary<string, ISimObjectInConditionExpressions>, int> ILmArraySupport.DimensionExpressionCompiledCode => arraySupport.DimensionExpressionCompiledCode;

        public string Group { get; set; }

        public bool IsFavorite { get; set; }

        public bool IsFavoriteOverridden { get; set; }

        public bool IsGlobal { get; set; }

        public bool IsChangeRequired { get; set; }

        public bool HasError { get; set; }

        public string ParameterErrorMessage { get; set; } = string.Empty;

        public bool InstanceSimObjectNotFound { get; set; }

        public ModelErrorCollection ErrorList => errorList;

        public BadgeColor BadgeColor { get; private set; } = BadgeColor.Transparent;

        public string ParameterBadgeTooltip { get; private set; } = string.Empty;

        /// <summary>
        /// Red with the error for a parameter in error, yellow for a type-named value that is not
        /// found, none otherwise.
        /// </summary>
        public void UpdateBadgeColor()
        {
            // Error outranks not-found. Inside the red case, an invalid min/max tooltip beats the
            // error message, e.g. HasError and IsMinMaxInvalid both true gives red with
            // InvalidMinMaxTooltip.
            if (HasError || IsMinMaxInvalid)
            {
                BadgeColor = BadgeColor.Red;
                ParameterBadgeTooltip = IsMinMaxInvalid ? InvalidMinMaxTooltip : ParameterErrorMessage;
            }
            else if (InstanceSimObjectNotFound)
            {
                BadgeColor = BadgeColor.Yellow;
                // For example, an instance value of "Water" gives the tooltip "Water is not
                // found".
                ParameterBadgeTooltip = System.Convert.ToString(InstanceValue, System.Globalization.CultureInfo.InvariantCulture) + " is not found";
            }
            else
            {
                BadgeColor = BadgeColor.Transparent;
                ParameterBadgeTooltip = string.Empty;
            }
        }

        /// <summary>
        /// A value outside the bounds puts the parameter in error.
        /// </summary>
        public void UpdateError()
        {
            // Every call overwrites HasError, so an error set earlier is cleared once the state
            // reports the value as in range, and the badge is then recomputed to match.
            HasError = !state.IsValueInRange();
            ParameterErrorMessage = HasError ? "Value is out of range" : string.Empty;
            UpdateBadgeColor();
        }

        public void ValidateParameterMinMax()
        {
            UpdateError();
        }

        public void ValidateParameterFluidTypeValue()
        {
            if (ParameterDataType == LmParameterDataType.FluidType)
            {
                // Only fluid-type parameters are checked. For any other type this method does
                // nothing, and the badge is not refreshed either.
                this.ValidateParametersOfGivenType<Fluids.FluidType>();
                UpdateBadgeColor();
            }
        }

        public void AssignParameterTypeDefaults() => state.AssignParameterTypeDefaults();

        /// <summary>
        /// Takes a changed declaration's type and bounds (a model type's parameter) into this copy.
        /// </summary>
        public void CompileParameterUpdates(IParameter source)
        {
            // Nothing is taken when the source is not an LmParameter or when its data type differs
            // from this one.
            if (source is LmParameter lmSource && lmSource.ParameterDataType == ParameterDataType)
            {
                state.CompileUpdates(lmSource.state);
            }
        }

        public bool IsValueInDefault() => state.IsValueInDefault();

        public object LoadFromXmlParameterDataType(XElement element, XElement xmlValue, XNamespace ns, XElement xmlMaxValue, XElement xmlMinValue, bool isSimulation)
        {
            return state.LoadFromXmlParameterDataType(element, xmlValue, ns, xmlMaxValue, xmlMinValue, isSimulation);
        }

        public void SetByUserPropagate(bool valueChanged)
        {
            // A false argument leaves IsSetByUser as it is, so this method never clears the flag.
            if (valueChanged)
            {
                IsSetByUser = true;
            }
        }

        public void SetValueByUserPropagate(object value)
        {
            // A client sends the value as text (its item's "Value" string): a real's state takes its
            // number.
            if (value is string text && ParameterDataType == LmParameterDataType.Real && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var real))
            {
                value = real;
            }

            state.SetInstanceValue(value);
            // The flag is set after the value is stored, whether or not the value actually
            // differs.
            IsSetByUser = true;
        }

        #region References

        public IReadOnlyDictionary<long, ReferenceByType> ReferencedByList => referencedBy;

        public void AddReferencedBy(long objectId, ReferenceByType type) => referencedBy[objectId] = type;

        public void RemoveReferencedBy(long objectId) => referencedBy.Remove(objectId);

        /// <summary>
        /// Keeps the references as they stand before a change, so that the objects that referred
        /// to this parameter can be told once the change has propagated.
        /// </summary>
        public void ReservedOldReferencedBy()
        {
            // Copies the dictionary, so later AddReferencedBy or RemoveReferencedBy calls do not
            // alter the snapshot.
            oldReferencedBy = new Dictionary<long, ReferenceByType>(referencedBy);
        }

        /// <summary>
        /// Returns the live list until a snapshot exists. This class never clears a snapshot, so
        /// once one is reserved it is returned until the next reservation replaces it.
        /// </summary>
        public IReadOnlyDictionary<long, ReferenceByType> OldReferencedByList => oldReferencedBy ?? referencedBy;

        private Dictionary<long, ReferenceByType> oldReferencedBy;

        public bool Scalar => arraySupport.Scalar;

        /// <summary>
        /// Only the Invariant and Revertible values count as invariant.
        /// </summary>
        public bool IsInvariant => InvariantType == InvariantType.Invariant || InvariantType == InvariantType.Revertible;

        #endregion

        #region ISimObjectInConditionExpressions

        /// <summary>
        /// This and every condition-expression member below forward to the current state, so their
        /// results follow whichever data type is set.
        /// </summary>
        public bool IsValidPseudoAttributeForEquation(string pseudoAttributeName) => state.IsValidPseudoAttributeForEquation(pseudoAttributeName);

        public string GetValidationErrorMessage() => state.GetValidationErrorMessage();

        public bool TestEqual(string expression, string obj) => state.TestEqual(expression, obj);

        public bool TestEqual(string expression, double obj) => state.TestEqual(expression, obj);

        public bool TestEqual(string expression, int obj) => state.TestEqual(expression, obj);

        public bool TestEqual(string expression, bool obj) => state.TestEqual(expression, obj);

        public bool TestGreaterThan(string expression, string obj) => state.TestGreaterThan(expression, obj);

        public bool TestGreaterThan(string expression, double obj) => state.TestGreaterThan(expression, obj);

        public bool TestGreaterThan(string expression, int obj) => state.TestGreaterThan(expression, obj);

        public bool TestGreaterThanOrEqual(string expression, string obj) => state.TestGreaterThanOrEqual(expression, obj);

        public bool TestGreaterThanOrEqual(string expression, double obj) => state.TestGreaterThanOrEqual(expression, obj);

        public bool TestGreaterThanOrEqual(string expression, int obj) => state.TestGreaterThanOrEqual(expression, obj);

        public bool TestLessThan(string expression, string obj) => state.TestLessThan(expression, obj);

        public bool TestLessThan(string expression, double obj) => state.TestLessThan(expression, obj);

        public bool TestLessThan(string expression, int obj) => state.TestLessThan(expression, obj);

        public bool TestLessThanOrEqual(string expression, string obj) => state.TestLessThanOrEqual(expression, obj);

        public bool TestLessThanOrEqual(string expression, double obj) => state.TestLessThanOrEqual(expression, obj);

        public bool TestLessThanOrEqual(string expression, int obj) => state.TestLessThanOrEqual(expression, obj);

        public bool TestNotEqual(string expression, string obj) => state.TestNotEqual(expression, obj);

        public bool TestNotEqual(string expression, double obj) => state.TestNotEqual(expression, obj);

        public bool TestNotEqual(string expression, int obj) => state.TestNotEqual(expression, obj);

        public bool TestNotEqual(string expression, bool obj) => state.TestNotEqual(expression, obj);

        public bool TestBoolean(string expression) => state.TestBoolean(expression);

        public int GetIntValue() => state.GetIntValue();

        #endregion

        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            return new LmParameter(parent, newName, this);
        }

        public override void PreDelete()
        {
            // The state is released before the base class runs its own cleanup.
            state.PreDelete();
            base.PreDelete();
        }

        public override void ProcessRename(ISimObject originator)
        {
            // The state handles the rename first, then the base class.
            state.ProcessRename(originator);
            base.ProcessRename(originator);
        }

        public override void Accept(ISimObjectBaseVisitor visitor)
        {
            // The base visit comes first. VisitParameter runs only for a visitor that implements
            // ILmSimObjectVisitor and is skipped for any other.
            base.Accept(visitor);
            (visitor as ILmSimObjectVisitor)?.VisitParameter(this);
        }

        /// <summary>
        /// The place, description and expansion of the model group this one belongs to, as the
        /// client shows them (IGroupable).
        /// </summary>
        public int ModelGroupSequenceId { get; set; }

        public string ModelGroupDescription { get; set; }

        public bool GroupIsExpandedByDefault { get; set; }
    }
}
