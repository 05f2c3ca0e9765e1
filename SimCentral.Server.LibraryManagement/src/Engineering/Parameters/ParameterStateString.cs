/*
 * Holds the state of a text parameter: a default string and an optional user-entered string, with
 * IsSetByUser deciding which one is reported. Limits, units, enumeration values and the solver
 * variable are stubs that return empty strings, false, true or null and ignore writes, so range
 * checks always pass. Loading from XML only returns the text and sets the override flag; the
 * caller stores the result. Every condition-expression comparison throws, which keeps text
 * parameters out of conditions.
 */
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.Solver.Interfaces;
using System;
using System.Xml.Linq;

namespace SimCentral.Server.LibraryManagement.Engineering.Parameters
{
    ///<remarks>Internal to LM only and handles IParameter STRINGS only</remarks>
    public class ParameterStateString : ILmParameterState, ISimObjectInConditionExpressions
    {
        /// <summary>
        /// Reported whenever IsSetByUser is false. CompileUpdates replaces it with another state's
        /// effective value.
        /// </summary>
        public string defaultValue = string.Empty;

        /// <summary>
        /// Never given a unit here; AssignParameterTypeDefaults only resets it to empty.
        /// </summary>
        private readonly LmSwitchableValue<string> unitsOfMeasure = new LmSwitchableValue<string>(string.Empty);

        public string instanceValue = string.Empty;

        public ParameterStateString()
        {
            IsSetByUser = false;
        }

        /// <summary>
        /// Copies the value, the default and the flag. The unit holder is a fresh empty one, not
        /// the source's.
        /// </summary>
        public ParameterStateString(ParameterStateString source)
        {
            defaultValue = source.defaultValue;
            instanceValue = source.instanceValue;
            IsSetByUser = source.IsSetByUser;
        }

        #region ILmParameterState Members

        public bool AllowMinMaxEdit { get { return false; } set { } }

        public bool AllowUomEdit { get { return false; } set { } }

        public object DefaultMaxValue
        {
            get { return string.Empty; }
            set { }
        }

        public object DefaultMinValue
        {
            get { return string.Empty; }
            set { }
        }

        public object DefaultValue
        {
            get { return defaultValue; }
            set
            {
                // A non-string value makes the cast throw InvalidCastException. The stored value
                // follows the default unless the user set one.
                defaultValue = (string)value;
                if (IsSetByUser == false)
                    instanceValue = defaultValue;
            }
        }

        public string FluidClass
        {
            get { return string.Empty; }
        }

        public IFluidType GetFluidType
        {
            get { return null; }
        }

        public string InstanceStringValue
        {
            get { return IsSetByUser == true ? instanceValue : defaultValue; }
        }

        public object InstanceValue
        {
            get { return InstanceStringValue; }
            set
            {
                // An empty string clears the override, so the default is reported again, yet the
                // empty string is still stored.
                IsSetByUser = !value.Equals(string.Empty);
                instanceValue = (string)value;
            }
        }

        public string InternalUnit
        {
            get { return string.Empty; }
        }

        public string InvalidMinMaxTooltip { get { return string.Empty; } set { } }
        public bool IsMaxSetByUser { get { return false; } set { } }
        public bool IsMinMaxInvalid { get { return false; } set { } }
        public bool IsMinSetByUser { get { return false; } set { } }
        public bool IsParameterEnumerationType { get { return false; } }
        public bool IsSetByUser { get; set; }
        public bool IsUserSpecifiedValueInRange { get { return true; } set { } }

        public object MaxValue
        {
            get { return string.Empty; }
            set { }
        }

        public object MinValue
        {
            get { return string.Empty; }
            set { }
        }

        public LmParameterDataType ParameterDataType
        {
            get { return LmParameterDataType.String; }
        }

        public string ParameterEnumValues
        {
            get { return string.Empty; }
            set { }
        }

        public string ParameterType { get { return "String"; } set { } }

        public ISolnVariable SolverParameter { get { return null; } }

        public ILmSwitchableValue<string> UnitsOfMeasure
        {
            get { return unitsOfMeasure; }
        }

        public InvariantType InvariantType
        {
            get { return default(InvariantType); }
            // Reading gives the enum's default member; assigning throws.
            set { throw new NotImplementedException(); }
        }

        /// <summary>
        /// The flag is cleared first, and the InstanceValue setter with an empty string keeps it
        /// cleared.
        /// </summary>
        public void AssignParameterTypeDefaults()
        {
            IsSetByUser = false;
            defaultValue = string.Empty;
            InstanceValue = string.Empty;
            UnitsOfMeasure.Reset(string.Empty);
        }

        public void CompileUpdates(ILmParameterState state)
        {
            var source = (ParameterStateString)state;
            // Writes the field directly, so the stored instanceValue stays as it was. The reported
            // value changes only while IsSetByUser is false here.
            defaultValue = source.InstanceStringValue;
        }

        public bool IsValueInDefault()
        {
            // Compares the effective value, so a value that is not user-set always equals the
            // default.
            return Equals(InstanceStringValue, defaultValue);
        }

        public bool IsValueInRange()
        {
            return true;
        }

        public object LoadFromXmlParameterDataType(XElement element, XElement xmlValue, XNamespace ns, XElement xmlMaxValue, XElement xmlMinValue, bool isSimulation)
        {
            // A missing element gives an empty string with IsSetByUser false. An empty element
            // gives an empty string with IsSetByUser true. The text is returned, not stored.
            string instanceValue = (string)xmlValue;
            if (instanceValue == null)
                instanceValue = string.Empty;

            IsSetByUser = xmlValue != null;
            return instanceValue;
        }

        public void LoadIntegerMinMaxValue(int? xmlValue, int? xmlMaxValue, int? xmlMinValue)
        {
        }

        public void LoadRealMinMaxValue(double? value, double? max, double? min)
        {
        }

        /// <summary>
        /// There is no solver variable to release or rename, so this and ProcessRename do nothing.
        /// </summary>
        public void PreDelete()
        {
        }

        public void ProcessRename(ISimObject originator)
        {
        }

        /// <summary>
        /// Same flag rule as the InstanceValue setter: only an empty string leaves the override
        /// cleared.
        /// </summary>
        public void SetInstanceValue(object value)
        {
            instanceValue = (string)value;
            IsSetByUser = !value.Equals(string.Empty);
        }

        #endregion

        #region ISimObjectInConditionExpressions Members

        public bool IsValidPseudoAttributeForEquation(string pseudoAttributeName)
        {
            return false;
        }

        public string GetValidationErrorMessage()
        {
            return string.Empty;
        }

        /// <summary>
        /// Each comparison throws: ArgumentException for the typed overloads, and
        /// NotImplementedException for the string ordering tests and TestBoolean.
        /// </summary>
        public bool TestEqual(string expression, string obj)
        {
            throw new ArgumentException("String type parameters are not allowed in conditions");
        }
        public bool TestEqual(string expression, double obj)
        {
            throw new ArgumentException("Parameter must be a real");
        }
        public bool TestEqual(string expression, int obj)
        {
            throw new ArgumentException("Parameter must be a real or an integer");
        }
        public bool TestEqual(string expression, bool obj)
        {
            throw new ArgumentException("Parameter must be a string");
        }
        public bool TestGreaterThan(string expression, string obj)
        {
            throw new NotImplementedException();
        }
        public bool TestGreaterThan(string expression, double obj)
        {
            throw new ArgumentException("Parameter must be a real");
        }
        public bool TestGreaterThan(string expression, int obj)
        {
            throw new ArgumentException("Parameter must be a real or an integer");
        }
        public bool TestGreaterThanOrEqual(string expression, string obj)
        {
            throw new NotImplementedException();
        }
        public bool TestGreaterThanOrEqual(string expression, double obj)
        {
            throw new ArgumentException("Parameter must be a real");
        }
        public bool TestGreaterThanOrEqual(string expression, int obj)
        {
            throw new ArgumentException("Parameter must be a real or an integer");
        }
        public bool TestLessThan(string expression, string obj)
        {
            throw new NotImplementedException();
        }
        public bool TestLessThan(string expression, double obj)
        {
            throw new ArgumentException("Parameter must be a real");
        }
        public bool TestLessThan(string expression, int obj)
        {
            throw new ArgumentException("Parameter must be a real or an integer");
        }
        public bool TestLessThanOrEqual(string expression, string obj)
        {
            throw new NotImplementedException();
        }
        public bool TestLessThanOrEqual(string expression, double obj)
        {
            throw new ArgumentException("Parameter must be a real");
        }
        public bool TestLessThanOrEqual(string expression, int obj)
        {
            throw new ArgumentException("Parameter must be a real or an integer");
        }
        public bool TestNotEqual(string expression, string obj)
        {
            throw new ArgumentException("String type parameters are not allowed in conditions");
        }
        public bool TestNotEqual(string expression, double obj)
        {
            throw new ArgumentException("Parameter must be a real");
        }
        public bool TestNotEqual(string expression, int obj)
        {
            throw new ArgumentException("Parameter must be a real or an integer");
        }
        public bool TestNotEqual(string expression, bool obj)
        {
            throw new ArgumentException("Parameter must be a string");
        }
        public bool TestBoolean(string expression)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Text parameters expose no integer value.
        /// </summary>
        public int GetIntValue()
        {
            throw new ArgumentException("Parameter must be a integer");
        }

        #endregion
    }
}
