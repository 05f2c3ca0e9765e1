/*
 * Holds the state of a parameter whose value names a curve type: a default string, an instance
 * string, and a flag saying whether the user set the instance. The members that deal with ranges,
 * units and the solver return fixed values. InstanceStringValue decides which string is in force,
 * and every condition-expression test starts from it. An expression with no dot compares that
 * string directly, while Name.NumberOfDependents, Name.NumberOfParameters or Name.Scaled looks up
 * the named curve type relative to the parent parameter and compares one of its properties.
 * ExtractPseudoProperty picks the case, and ErrorMsg picks the exception text when the operand
 * type does not fit it.
 */
using System;
using System.ComponentModel.Composition;
using System.Xml.Linq;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Utilities;
using SimCentral.Server.LibraryManagement.Engineering.Fluids;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.LibraryManagement.Shared;
using SolutionEngine.Factory;
using ISimObject = SimCentral.Server.Shared.ISimObject;

namespace SimCentral.Server.LibraryManagement.Engineering.Parameters
{
    /// <summary>
    ///     Model Parameter ILmParameterState of possibly multiple Library Object State boundaries.
    /// </summary>
    public class ParameterStateCurveType : ILmParameterState, ISimObjectInConditionExpressions
    {
        /// <summary>
        /// Says which part of the curve type an expression refers to. The later members are aliases
        /// that share an earlier member's numeric value, so they compare equal to it.
        /// ExtractPseudoProperty matches only the texts NumberOfDependents, NumberOfParameters and
        /// Scaled, so an expression written as Name.NumArgs yields None.
        /// </summary>
        public enum PseudoProperty
        {
            NumberOfDependents = 0,
            NumberOfParameters = 1,
            Scaled = 2,
            InstanceValue = 3,
            None = 4,
            Dependents = NumberOfDependents,
            NumArgs = NumberOfParameters,
            ArgumentTypes = InstanceValue,
            NumberOfDependentVariables = NumberOfDependents,
            IsScaled = Scaled,
            SimObjectType = InstanceValue
        }

        /// <summary>
        /// ErrorMsg chooses among these texts. Each of the first three names the operand type its
        /// pseudo-property accepts, and the last covers bare values and unknown suffixes.
        /// </summary>
        private const string NumberOfDependentsMustBeAnInteger = "NumberOfDependents must be an integer";
        private const string NumberOfParametersMustBeAnInteger = "NumberOfParameters must be an integer";
        private const string ScaledValueMustBeABoolean = "Scaled must be a boolean value";
        private const string UnsupportedPseudoProperty = "Unsupported pseudo property on CurveType is used in expression";

        /// <summary>
        /// Kept only to meet the interface; AssignParameterTypeDefaults resets it to empty.
        /// </summary>
        private readonly LmSwitchableValue<string> unitsOfMeasure = new LmSwitchableValue<string>(string.Empty);
        private readonly IParameter parent;
        /// <summary>
        /// Both strings start empty rather than null, so a new state's InstanceStringValue is an
        /// empty string.
        /// </summary>
        private string defaultValue = string.Empty;
        private string instanceValue = string.Empty;

        #region Constructors

        /// <summary>
        /// A new state starts with no user value and with both strings empty.
        /// </summary>
        public ParameterStateCurveType(IParameter parent)
        {
            if (parent == null)
            {
                throw new ArgumentNullException(nameof(parent));
            }

            this.parent = parent;
            IsSetByUser = false;
        }

        /// <summary>
        /// Builds a state for a new parent from an existing one. The instance string comes from
        /// ParameterStateFactory.UpdateInstanceValue, and the branch below sets the default and the
        /// flag. source must not be null, because its parent is read.
        /// </summary>
        public ParameterStateCurveType(IParameter parent, ParameterStateCurveType source)
        {
            parent.ThrowIfNullArgument(nameof(parent), "Parent Parameter cannot not be null.");

            this.parent = parent;
            instanceValue = ParameterStateFactory.UpdateInstanceValue(parent, source);

            // With the same Implementation, the default and the flag carry over. Otherwise the
            // source's raw instance value, such as a curve type the user picked, becomes the new
            // default and the flag is cleared.
            if ((parent.Implementation == source.parent.Implementation))
            {
                defaultValue = source.defaultValue;
                IsSetByUser = source.IsSetByUser;
            }
            else
            {
                IsSetByUser = false;
                defaultValue = source.instanceValue;
            }
        }

        #endregion Constructors

        public IParameter Parent => parent;

        #region ILmParameterState

        /// <summary>
        /// The range, editing and enumeration members from here on return constants, and their
        /// setters discard what they are given, so these settings cannot change on this state.
        /// </summary>
        public bool AllowMinMaxEdit
        {
            get => false;
            set { }
        }

        public bool AllowUomEdit
        {
            get => false;
            set { }
        }

        public object DefaultMaxValue
        {
            get => string.Empty;
            set { }
        }

        public object DefaultMinValue
        {
            get => string.Empty;
            set { }
        }

        public object DefaultValue
        {
            get => defaultValue;
            // While the user has not chosen a value, the instance string follows the default.
            // Example: with the flag false, setting "A" makes both strings "A"; with the flag true
            // and instance "B", the default becomes "A" and the instance stays "B". A value that
            // is not a string or null makes the cast throw.
            set
            {
                defaultValue = (string) value;

                if (!IsSetByUser)
                {
                    instanceValue = defaultValue;
                }
            }
        }

        public string FluidClass => string.Empty;

        public IFluidType GetFluidType => null;

        /// <summary>
        /// Reading returns the resolved string. Writing non-empty text marks the value as user-set,
        /// and writing an empty string clears the flag. value must not be null, because Equals is
        /// called on it.
        /// </summary>
        public object InstanceValue { get => InstanceStringValue; set { IsSetByUser = !value.Equals(string.Empty); instanceValue = (string)value; } }

        /// <summary>
        /// Returns the instance string unless it is null, empty or whitespace, and the default
        /// otherwise; the flag plays no part. Example: instance "  " and default "C1" give "C1".
        /// </summary>
        public string InstanceStringValue
        {
            get
            {
                if (string.IsNullOrWhiteSpace(instanceValue))
                {
                    return defaultValue;
                }

                return instanceValue;
            }
        }

        public string InternalUnit => string.Empty;

        public string InvalidMinMaxTooltip
        {
            get => string.Empty;
            set { }
        }

        public bool IsMaxSetByUser
        {
            get => false;
            set { }
        }

        public bool IsMinMaxInvalid
        {
            get => false;
            set { }
        }

        public bool IsMinSetByUser
        {
            get => false;
            set { }
        }

        public bool IsParameterEnumerationType => false;

        public bool IsSetByUser { get; set; }

        /// <summary>
        /// Always reports the value as in range, which matches IsValueInRange.
        /// </summary>
        public bool IsUserSpecifiedValueInRange
        {
            get => true;
            set { }
        }

        public object MaxValue
        {
            get => string.Empty;
            set { }
        }

        public object MinValue
        {
            get => string.Empty;
            set { }
        }

        public LmParameterDataType ParameterDataType => LmParameterDataType.CurveType;

        public string ParameterEnumValues
        {
            get => string.Empty;
            set { }
        }

        public string ParameterType
        {
            get => "Curve Type";
            set { ; }
        }

        public InvariantType InvariantType { get; set; }

        /// <summary>
        /// No solver variable exists for this state, so this is always null.
        /// </summary>
        public Solver.Interfaces.ISolnVariable SolverParameter => null;

        public ILmSwitchableValue<string> UnitsOfMeasure => unitsOfMeasure;

        /// <summary>
        /// Resets to an unset state. The flag is cleared, then the InstanceValue setter runs with
        /// an empty string, which clears it again, and the units go back to empty.
        /// </summary>
        public void AssignParameterTypeDefaults()
        {
            IsSetByUser = false;
            defaultValue = string.Empty;
            InstanceValue = string.Empty;
            UnitsOfMeasure.Reset(string.Empty);
        }

        /// <summary>
        /// Folds another state into this one by taking its resolved string as the new default; the
        /// instance string and flag here stay as they are. state must be a ParameterStateCurveType,
        /// or the cast throws.
        /// </summary>
        public void CompileUpdates(ILmParameterState state)
        {
            var parameterStateCurveType = (ParameterStateCurveType) state;
            defaultValue = parameterStateCurveType.InstanceStringValue;
        }

        /// <summary>
        /// Compares the raw fields, not InstanceStringValue, using ordinal comparison. Example: an
        /// empty instance with default "C1" gives false, even though InstanceStringValue reads
        /// "C1".
        /// </summary>
        public bool IsValueInDefault()
        {
            if (instanceValue == null)
            {
                return defaultValue == null;
            }

            return instanceValue.Equals(defaultValue);
        }

        public bool IsValueInRange() => true;

        /// <summary>
        /// The value counts as user-set exactly when the XML has a value element. A non-empty name
        /// with no dot, on a parent outside the top library namespace, is passed through
        /// GetNameFromTypeName; dotted names and names under the top namespace come back as read.
        /// The name is returned for the caller to store, not written to the fields here.
        /// </summary>
        public object LoadFromXmlParameterDataType(XElement element, XElement xmlValue, XNamespace ns, XElement xmlMaxValue, XElement xmlMinValue, bool isSimulation)
        {
            IsSetByUser = xmlValue != null;

            var curveTypeName = LoadFromXmlVisitor.GetTypeName(parent, xmlValue, isSimulation);

            if (!string.IsNullOrEmpty(curveTypeName) && !curveTypeName.Contains('.') && !parent.IsTopObjectLibraryNameSpace)
            {
                curveTypeName = LoadFromXmlVisitor.GetNameFromTypeName(parent, curveTypeName);
            }

            return curveTypeName;
        }

        public void LoadIntegerMinMaxValue(int? xmlValue, int? xmlMaxValue, int? xmlMinValue)
        {
        }

        public void LoadRealMinMaxValue(double? value, double? max, double? min)
        {
        }

        public void PreDelete()
        {
        }

        public void ProcessRename(ISimObject originator)
        {
        }

        /// <summary>
        /// Writes the raw field only; unlike the InstanceValue setter, it leaves IsSetByUser
        /// unchanged.
        /// </summary>
        public void SetInstanceValue(object value) => instanceValue = (string) value;

        #endregion ILmParameterState

        #region ISimObjectInConditionExpressions Members

        /// <summary>
        /// None of this state's pseudo-attributes may appear in an equation.
        /// </summary>
        public bool IsValidPseudoAttributeForEquation(string pseudoAttributeName) => false;

        public string GetValidationErrorMessage() => string.Empty;

        /// <summary>
        /// The bare parameter compares its resolved instance value with the string. Every other
        /// form throws with a message chosen by ErrorMsg.
        /// </summary>
        public bool TestEqual(string expression, string obj)
        {
            var pseudoProperty = ExtractPseudoProperty(expression);

            if (pseudoProperty == PseudoProperty.InstanceValue)
            {
                // Uses an ordinal, case-sensitive comparison, and a default that stands in for a
                // blank instance counts as the value.
                return string.Equals(InstanceStringValue, obj);
            }

            throw new ArgumentException(ErrorMsg(expression));
        }

        /// <summary>
        /// A real operand never fits. The message still names the type that the expression's
        /// pseudo-property wants, so "C.Scaled" reports that Scaled must be a boolean.
        /// </summary>
        public bool TestEqual(string expression, double obj) => throw new ArgumentException(ErrorMsg(expression));

        /// <summary>
        /// Integer tests apply to the two count pseudo-properties. Each call looks up the curve
        /// type relative to the parent, using the resolved string, and returns false when nothing
        /// is found. Example: for a curve type with 2 dependents, "C.NumberOfDependents" compared
        /// with 2 gives true and with 3 gives false.
        /// </summary>
        public bool TestEqual(string expression, int obj)
        {
            var pseudoProperty = ExtractPseudoProperty(expression);

            if (pseudoProperty == PseudoProperty.NumberOfDependents)
            {
                var curveType = SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<ICurveType>(parent, InstanceStringValue);
                return curveType != null && curveType.NumberOfDependents == obj;
            }

            if (pseudoProperty == PseudoProperty.NumberOfParameters)
            {
                var curveType = SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<ICurveType>(parent, InstanceStringValue);
                return curveType != null && curveType.NumberOfParameters == obj;
            }

            throw new ArgumentException(ErrorMsg(expression));
        }

        /// <summary>
        /// Only Scaled takes a boolean operand, and a curve type that cannot be found yields false.
        /// </summary>
        public bool TestEqual(string expression, bool obj)
        {
            var pseudoProperty = ExtractPseudoProperty(expression);

            if (pseudoProperty == PseudoProperty.Scaled)
            {
                var curveType = SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<ICurveType>(parent, InstanceStringValue);
                return curveType != null && curveType.Scaled == obj;
            }

            throw new ArgumentException(ErrorMsg(expression));
        }

        /// <summary>
        /// Strings have no ordering for curve types, so every string ordering test throws
        /// NotSupportedException.
        /// </summary>
        public bool TestGreaterThan(string expression, string obj) => throw new NotSupportedException();

        public bool TestGreaterThan(string expression, double obj) => throw new ArgumentException(ErrorMsg(expression));

        /// <summary>
        /// Uses the same lookup as the integer TestEqual. Example: 2 dependents &gt; 1 is true, and
        /// a missing curve type gives false.
        /// </summary>
        public bool TestGreaterThan(string expression, int obj)
        {
            var pseudoProperty = ExtractPseudoProperty(expression);

            if (pseudoProperty == PseudoProperty.NumberOfDependents)
            {
                var curveType = SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<ICurveType>(parent, InstanceStringValue);
                return curveType != null && curveType.NumberOfDependents > obj;
            }

            if (pseudoProperty == PseudoProperty.NumberOfParameters)
            {
                var curveType = SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<ICurveType>(parent, InstanceStringValue);
                return curveType != null && curveType.NumberOfParameters > obj;
            }

            throw new ArgumentException(ErrorMsg(expression));
        }

        public bool TestGreaterThanOrEqual(string expression, string obj) => throw new NotSupportedException();

        public bool TestGreaterThanOrEqual(string expression, double obj) => throw new ArgumentException(ErrorMsg(expression));

        /// <summary>
        /// Uses the same lookup and the same false-when-missing rule as TestGreaterThan, as do the
        /// two less-than tests below.
        /// </summary>
        public bool TestGreaterThanOrEqual(string expression, int obj)
        {
            var pseudoProperty = ExtractPseudoProperty(expression);
            if (pseudoProperty == PseudoProperty.NumberOfDependents)
            {
                var curveType = SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<ICurveType>(parent, InstanceStringValue);
                return curveType != null && curveType.NumberOfDependents >= obj;
            }

            if (pseudoProperty == PseudoProperty.NumberOfParameters)
            {
                var curveType = SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<ICurveType>(parent, InstanceStringValue);
                return curveType != null && curveType.NumberOfParameters >= obj;
            }

            throw new ArgumentException(ErrorMsg(expression));
        }

        public bool TestLessThan(string expression, string obj) => throw new NotSupportedException();

        public bool TestLessThan(string expression, double obj) => throw new ArgumentException(ErrorMsg(expression));

        public bool TestLessThan(string expression, int obj)
        {
            var pseudoProperty = ExtractPseudoProperty(expression);

            if (pseudoProperty == PseudoProperty.NumberOfDependents)
            {
                var curveType = SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<ICurveType>(parent, InstanceStringValue);
                return curveType != null && curveType.NumberOfDependents < obj;
            }

            if (pseudoProperty == PseudoProperty.NumberOfParameters)
            {
                var curveType = SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<ICurveType>(parent, InstanceStringValue);
                return curveType != null && curveType.NumberOfParameters < obj;
            }

            throw new ArgumentException(ErrorMsg(expression));
        }

        public bool TestLessThanOrEqual(string expression, string obj) => throw new NotSupportedException();

        public bool TestLessThanOrEqual(string expression, double obj) => throw new ArgumentException(ErrorMsg(expression));

        public bool TestLessThanOrEqual(string expression, int obj)
        {
            var pseudoProperty = ExtractPseudoProperty(expression);

            if (pseudoProperty == PseudoProperty.NumberOfDependents)
            {
                var curveType = SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<ICurveType>(parent, InstanceStringValue);
                return curveType != null && curveType.NumberOfDependents <= obj;
            }

            if (pseudoProperty == PseudoProperty.NumberOfParameters)
            {
                var curveType = SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<ICurveType>(parent, InstanceStringValue);
                return curveType != null && curveType.NumberOfParameters <= obj;
            }

            throw new ArgumentException(ErrorMsg(expression));
        }

        /// <summary>
        /// The negation of TestEqual on strings for the bare parameter.
        /// </summary>
        public bool TestNotEqual(string expression, string obj)
        {
            var pseudoProperty = ExtractPseudoProperty(expression);

            if (pseudoProperty == PseudoProperty.InstanceValue)
            {
                return !string.Equals(InstanceStringValue, obj);
            }

            throw new ArgumentException(ErrorMsg(expression));
        }

        public bool TestNotEqual(string expression, double obj) => throw new ArgumentException(ErrorMsg(expression));

        /// <summary>
        /// A missing curve type gives false here too, so after a failed lookup TestEqual and
        /// TestNotEqual both return false for the same operand.
        /// </summary>
        public bool TestNotEqual(string expression, int obj)
        {
            var pseudoProperty = ExtractPseudoProperty(expression);

            if (pseudoProperty == PseudoProperty.NumberOfDependents)
            {
                var curveType = SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<ICurveType>(parent, InstanceStringValue);
                return curveType != null && curveType.NumberOfDependents != obj;
            }

            if (pseudoProperty == PseudoProperty.NumberOfParameters)
            {
                var curveType = SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<ICurveType>(parent, InstanceStringValue);
                return curveType != null && curveType.NumberOfParameters != obj;
            }

            throw new ArgumentException(ErrorMsg(expression));
        }

        public bool TestNotEqual(string expression, bool obj)
        {
            var pseudoProperty = ExtractPseudoProperty(expression);

            if (pseudoProperty == PseudoProperty.Scaled)
            {
                var curveType = SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<ICurveType>(parent, InstanceStringValue);
                return curveType != null && curveType.Scaled != obj;
            }

            throw new ArgumentException(ErrorMsg(expression));
        }

        /// <summary>
        /// A curve type cannot stand alone as a boolean condition.
        /// </summary>
        public bool TestBoolean(string expression) => throw new NotSupportedException();

        public int GetIntValue() => throw new ArgumentException("Curve Type does not have integer value");

        #endregion ISimObjectInConditionExpressions Members

        /// <summary>
        /// An expression with no dot means the bare parameter, which maps to InstanceValue.
        /// Otherwise only the text between the first and second dot is matched against the three
        /// property names, case-sensitively, and anything else gives None. Examples: "Feed.Scaled"
        /// gives Scaled, "Feed.scaled" gives None, and "Feed.Scaled.X" gives Scaled. expression
        /// must not be null.
        /// </summary>
        public static PseudoProperty ExtractPseudoProperty(string expression)
        {
            if (!expression.Contains('.'))
            {
                return PseudoProperty.InstanceValue;
            }

            var expressionParts = expression.Split('.');

            switch (expressionParts[1])
            {
                case nameof(PseudoProperty.NumberOfDependents):
                    return PseudoProperty.NumberOfDependents;

                case nameof(PseudoProperty.NumberOfParameters):
                    return PseudoProperty.NumberOfParameters;

                case nameof(PseudoProperty.Scaled):
                    return PseudoProperty.Scaled;

                default:
                    return PseudoProperty.None;
            }
        }

        /// <summary>
        /// Picks the exception text from the pseudo-property, so the message names the operand type
        /// the expression would accept; bare values and None fall back to the unsupported-property
        /// text. Example: "C.NumberOfParameters" with a string operand reports that it must be an
        /// integer.
        /// </summary>
        public static string ErrorMsg(string expression)
        {
            var errorMessage = UnsupportedPseudoProperty;

            switch (ExtractPseudoProperty(expression))
            {
                case PseudoProperty.NumberOfDependents:
                    errorMessage = NumberOfDependentsMustBeAnInteger;
                    break;

                case PseudoProperty.NumberOfParameters:
                    errorMessage = NumberOfParametersMustBeAnInteger;
                    break;

                case PseudoProperty.Scaled:
                    errorMessage = ScaledValueMustBeABoolean;
                    break;
            }

            return errorMessage;
        }
    }
}
