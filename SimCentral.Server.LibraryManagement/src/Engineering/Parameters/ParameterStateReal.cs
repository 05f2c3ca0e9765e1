/*
 * Holds the state of a real-valued parameter: a default value with default min and max, optional
 * user overrides for the value and for each limit, a unit of measure, and a solver variable kept
 * in step with the effective value. The flags IsSetByUser, IsMinSetByUser and IsMaxSetByUser
 * decide whether the override or the default is reported. They also decide whether assigning a
 * default moves the current value or limit along with it. Setting ParameterType resets defaults
 * and limits from the variable-type table, so a type assigned after loading replaces what was
 * loaded. Range validation pushes a "Min > Max" error to the parent or a local tooltip, and the
 * condition tests compare the effective value.
 */
using Ixvoto.RuleEngine;
using Ixvoto.Utilities;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.Solver.Interfaces;
using System;
using System.Runtime.Serialization;
using System.Xml.Linq;

namespace SimCentral.Server.LibraryManagement.Engineering.Parameters
{
    ///<remarks>Internal to LM only and handles IParameter REALS only</remarks>
    public class ParameterStateReal : ILmParameterState, ISimObjectInConditionExpressions
    {
        /// <summary>
        /// Display unit. It is reset to the variable type's internal unit whenever type defaults
        /// are applied.
        /// </summary>
        public readonly LmSwitchableValue<string> unitsOfMeasure = new LmSwitchableValue<string>(string.Empty);

        /// <summary>
        /// Required owner of this state. It supplies the solver variable's name and key, and it
        /// receives error flags from ValidateParameterMinMax.
        /// </summary>
        public readonly IParameter parent;

        /// <summary>
        /// User-entered value. It is reported only while IsSetByUser is true; otherwise
        /// InstanceDoubleValue falls back to defaultValue.
        /// </summary>
        public double instanceValue;

        public double defaultMaxValue;
        public double defaultMinValue;
        public double defaultValue;
        /// <summary>
        /// Current limits. They follow the defaults unless the matching IsMaxSetByUser or
        /// IsMinSetByUser flag is set.
        /// </summary>
        public double maxValue;
        public double minValue;
        /// <summary>
        /// Key into SystemVariableTypes, used for the internal unit, type defaults and unit
        /// conversion.
        /// </summary>
        public string parameterType;

        /// <summary>
        /// Not serialized. SetValuesOnDeserialized rebuilds it from the effective value.
        /// </summary>
        [NonSerialized]
        private ISolnVariable solverParameter;

        /// <summary>
        /// Starts with all values and limits at zero and no overrides. The solver variable is
        /// created after parent is assigned because CreateSolverParameter reads the parent's name
        /// and key.
        /// </summary>
        public ParameterStateReal(IParameter parent)
        {
            if (parent == null)
                throw new ArgumentException("Parent shall not be null.");

            this.parent = parent;

            parameterType = string.Empty;
            solverParameter = CreateSolverParameter(0);
            DisplayUnits = string.Empty;

            defaultValue = 0;
            defaultMinValue = 0;
            defaultMaxValue = 0;
            maxValue = 0;
            minValue = 0;
            AllowUomEdit = false;
            AllowMinMaxEdit = false;
            IsSetByUser = false;
            IsMaxSetByUser = false;
            IsMinSetByUser = false;
            IsMinMaxInvalid = false;
            InvalidMinMaxTooltip = string.Empty;
        }

        public ParameterStateReal(IParameter parent, ParameterStateReal source)
        {
            if (parent == null)
                throw new ArgumentException("Parent shall not be null.");

            this.parent = parent;
            solverParameter = CreateSolverParameter(0);
            // Goes through the ParameterType setter, which resets values, limits and the unit to
            // the variable-type defaults; the unit copy and the branches below then overwrite them
            // with the source's.
            ParameterType = source.parameterType;
            unitsOfMeasure.CopyFromSource(source.UnitsOfMeasure);
            AllowUomEdit = source.AllowUomEdit;
            AllowMinMaxEdit = source.AllowMinMaxEdit;

            // When both parents share an implementation type, the source's defaults, limits and
            // override flags carry over unchanged. Otherwise the source's current value and limits
            // become this state's defaults and every override flag is cleared, so the copy starts
            // untouched.
            if (parent.Implementation == source.parent.Implementation)
            {
                IsSetByUser = source.IsSetByUser;
                defaultValue = source.defaultValue;
                defaultMinValue = source.defaultMinValue;
                defaultMaxValue = source.defaultMaxValue;
                // The source's effective value is stored. For example, a source that is not
                // user-set, with default 3 and stored value 7, gives instanceValue 3.
                double newInstanceValue = IsSetByUser == true ? source.instanceValue : source.defaultValue;
                instanceValue = newInstanceValue;
                solverParameter.Value = newInstanceValue;
                minValue = source.minValue;
                maxValue = source.maxValue;
                IsMaxSetByUser = source.IsMaxSetByUser;
                IsMinSetByUser = source.IsMinSetByUser;
            }
            else
            {
                IsSetByUser = false;
                IsMaxSetByUser = false;
                IsMinSetByUser = false;

                defaultValue = source.instanceValue;
                defaultMinValue = source.minValue;
                minValue = source.minValue;
                maxValue = source.maxValue;
                defaultMaxValue = source.maxValue;
                instanceValue = source.instanceValue;
                solverParameter.Value = source.instanceValue;
            }

            // The copied flag and tooltip are immediately recomputed by ValidateParameterMinMax,
            // which also rewrites the parent's error state.
            IsMinMaxInvalid = source.IsMinMaxInvalid;
            InvalidMinMaxTooltip = source.InvalidMinMaxTooltip;
            ValidateParameterMinMax();
        }

        #region ILmParameterState Members

        public bool AllowMinMaxEdit { get; set; }

        public bool AllowUomEdit { get; set; }

        public object DefaultMaxValue
        {
            get { return defaultMaxValue; }
            set
            {
                // A boxed int fails the double? cast and is caught by the int? cast, so 5 becomes
                // 5.0. Any other type, such as a long or a string, leads to the exception.
                double? doubleNullable = (value as double?) ?? (value as int?);
                if (doubleNullable == null)
                    throw new ArgumentException("Value must be a double or an initeger");

                defaultMaxValue = doubleNullable.Value;
                // Moving the default also moves the current maximum unless the user overrode it.
                if (IsMaxSetByUser == false)
                    maxValue = doubleNullable.Value;
            }
        }

        public object DefaultMinValue
        {
            get { return defaultMinValue; }
            set
            {
                double? doubleNullable = (value as double?) ?? (value as int?);
                if (doubleNullable == null)
                    throw new ArgumentException("Value must be a double or an initeger");

                defaultMinValue = doubleNullable.Value;
                if (IsMinSetByUser == false)
                    minValue = doubleNullable.Value;
            }
        }

        public object DefaultValue
        {
            get { return defaultValue; }
            set
            {
                double? doubleNullable = (value as double?) ?? (value as int?);
                if (doubleNullable == null)
                    throw new ArgumentException("Value must be a double or an initeger");

                defaultValue = doubleNullable.Value;
                // The stored value and the solver value follow the new default only while the user
                // has not set a value.
                if (IsSetByUser == false)
                {
                    instanceValue = doubleNullable.Value;
                    solverParameter.Value = doubleNullable.Value;
                }
            }
        }

        public string DisplayUnits
        {
            get { return unitsOfMeasure.Value; }
            set
            {
                // Ignored when the new unit is null, the current unit is null, or both match
                // ordinally, so re-setting the same unit leaves the switchable value untouched.
                if (value != null && unitsOfMeasure.Value != null && unitsOfMeasure.Value.Equals(value, StringComparison.Ordinal) == false)
                    unitsOfMeasure.Value = value;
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

        public double InstanceDoubleValue
        {
            // Effective value used by the solver, range checks and all condition tests.
            get { return IsSetByUser == true ? instanceValue : defaultValue; }
        }

        public object InstanceValue
        {
            get { return InstanceDoubleValue; }
            set
            {
                // An empty string clears the override and stores defaultValue. A boxed double or
                // int is stored and sets the override. Any other non-empty object also sets the
                // flag but stores defaultValue.
                IsSetByUser = !value.Equals(string.Empty);
                var doubleNullable = value as double? ?? value as int?;
                double newInstanceValue = doubleNullable.HasValue == false ? defaultValue : doubleNullable.GetValueOrDefault();

                instanceValue = newInstanceValue;
                solverParameter.Value = newInstanceValue;
            }
        }

        public string InternalUnit
        {
            get
            {
                // Null when parameterType is not a known variable type.
                VariableType objVarType = SystemVariableTypes.GetVariableTypeObject(parameterType);

                return objVarType == null ? null : objVarType.InternalUnit;
            }
        }

        public string InvalidMinMaxTooltip { get; set; }
        public bool IsMaxSetByUser { get; set; }
        public bool IsMinMaxInvalid { get; set; }
        public bool IsMinSetByUser { get; set; }
        public bool IsParameterEnumerationType { get { return false; } }
        public bool IsSetByUser { get; set; }
        public bool IsUserSpecifiedValueInRange { get; set; }

        public object MaxValue
        {
            // Reports the boxed default while the user has not set a maximum.
            get { return IsMaxSetByUser == false ? DefaultMaxValue : maxValue; }
            set
            {
                // An empty string clears the override and falls back to defaultMaxValue.
                // Validation reruns only when the stored maximum changes by more than IsCloseTo
                // allows.
                IsMaxSetByUser = !value.Equals(string.Empty);
                var doubleNullable = value as double? ?? value as int?;
                double newMaxValue = doubleNullable.HasValue == false ? defaultMaxValue : doubleNullable.GetValueOrDefault();

                if (!maxValue.IsCloseTo(newMaxValue))
                {
                    maxValue = newMaxValue;
                    ValidateParameterMinMax();
                }
            }
        }

        public object MinValue
        {
            get { return IsMinSetByUser == false ? DefaultMinValue : minValue; }
            set
            {
                var doubleNullable = value as double? ?? value as int?;
                double newMinValue = doubleNullable.HasValue == false ? defaultMinValue : doubleNullable.GetValueOrDefault();

                if (!minValue.IsCloseTo(newMinValue))
                {
                    minValue = newMinValue;
                    ValidateParameterMinMax();
                }

                // Unlike in MaxValue, the override flag is updated after the range check rather
                // than before it.
                IsMinSetByUser = !value.Equals(string.Empty);
            }
        }

        public LmParameterDataType ParameterDataType
        {
            get { return LmParameterDataType.Real; }
        }

        public string ParameterEnumValues
        {
            get { return string.Empty; }
            set { }
        }

        public string ParameterType
        {
            get { return parameterType; }
            set
            {
                // The solver variable takes the type name, and then defaults and limits are
                // rebuilt from the variable-type table.
                parameterType = value;
                solverParameter.ParameterDataType = value;
                AssignParameterTypeDefaults();
            }
        }

        public bool IsDeleted { get; set; }

        public ISolnVariable SolverParameter
        {
            get { return solverParameter; }
        }

        public ILmSwitchableValue<string> UnitsOfMeasure
        {
            get { return unitsOfMeasure; }
        }

        public InvariantType InvariantType { get; set; }

        /// <summary>
        /// Zeros the defaults, the limits, and the value unless the user set it, before
        /// AssignVarTypeDefaults fills them from the variable type. A type without Min, Max or
        /// Default therefore keeps zero for that entry.
        /// </summary>
        public void AssignParameterTypeDefaults()
        {
            if (IsSetByUser == false)
            {
                instanceValue = 0;
                solverParameter.Value = 0;
            }

            defaultValue = 0;
            defaultMinValue = 0;
            defaultMaxValue = 0;
            minValue = 0;
            maxValue = 0;
            AssignVarTypeDefaults();
            // The unit is editable unless the type name is exactly "Real", the name of this data
            // type's enum member.
            AllowUomEdit = !Equals(ParameterDataType.ToString(), parameterType);
            AllowMinMaxEdit = true;
        }

        /// <summary>
        /// The source's current limits become this state's defaults. Through the DefaultMinValue
        /// and DefaultMaxValue setters they also replace the current limits unless those are
        /// overridden here. The value and the unit are not taken over.
        /// </summary>
        public void CompileUpdates(ILmParameterState state)
        {
            var source = (ParameterStateReal) state;

            parameterType = source.parameterType;
            solverParameter.ParameterDataType = source.parameterType;
            DefaultMinValue = source.minValue;
            DefaultMaxValue = source.maxValue;
        }

        public bool IsValueInDefault()
        {
            return instanceValue.IsCloseTo(defaultValue);
        }

        public bool IsValueInRange()
        {
            // A range with min >= max counts as no range, so every value passes. For example, min
            // 10 and max 5 with value 100 returns true, while min 0 and max 5 with value 6 returns
            // false.
            return minValue >= maxValue || InstanceDoubleValue >= minValue && InstanceDoubleValue <= maxValue;
        }

        public object LoadFromXmlParameterDataType(XElement element, XElement xmlValue, XNamespace ns, XElement xmlMaxValue, XElement xmlMinValue, bool isSimulation)
        {
            return isSimulation == true ? LoadFromXmlForSimulationParameterDataTypeReal(xmlValue, xmlMaxValue, xmlMinValue) : LoadFromXmlParameterDataTypeReal(xmlValue, xmlMaxValue, xmlMinValue);
        }

        /// <summary>
        /// Real parameters ignore integer limits.
        /// </summary>
        public void LoadIntegerMinMaxValue(int? xmlValue, int? xmlMaxValue, int? xmlMinValue)
        {
        }

        /// <summary>
        /// Each non-null argument sets its value and its override flag; a null argument leaves both
        /// unchanged. Limits always pass through UomConverter with InternalUnit and DisplayUnits,
        /// while the value does so only when the unit switch is in use.
        /// </summary>
        public void LoadRealMinMaxValue(double? value, double? max, double? min)
        {
            if (value != null)
            {
                var loadValue = CommonUtilities.SafeConvertType(value.Value, defaultValue);

                if (unitsOfMeasure.UseTheValue == true)
                    loadValue = UomConverter.Convert(InternalUnit, DisplayUnits, value.Value, parameterType);

                SetInstanceValue(loadValue);
                IsSetByUser = true;
            }

            if (max != null)
            {
                double maxValue = UomConverter.Convert(InternalUnit, DisplayUnits, max.Value, parameterType);
                this.maxValue = maxValue;
                IsMaxSetByUser = true;
            }

            if (min != null)
            {
                double minValue = UomConverter.Convert(InternalUnit, DisplayUnits, min.Value, parameterType);
                this.minValue = minValue;
                IsMinSetByUser = true;
            }
        }

        /// <summary>
        /// Afterwards solverParameter is null, so setters and loaders that write the solver value
        /// must not run on a deleted state.
        /// </summary>
        public void PreDelete()
        {
            solverParameter = null;
            IsDeleted = true;
        }

        public void ProcessRename(ISimObject originator)
        {
            //Copy solver param - rename will update the solver parameter name but will not update the solver value.
            double newSolverValue = solverParameter.Value;
            // The new variable takes the parent's current flattened name and key.
            solverParameter = CreateSolverParameter(newSolverValue);
        }

        /// <summary>
        /// Same rules as the InstanceValue setter: a double or int is stored, anything else falls
        /// back to defaultValue, and only an empty string leaves IsSetByUser false.
        /// </summary>
        public void SetInstanceValue(object value)
        {
            var doubleNullable = value as double? ?? value as int?;

            double newInstanceValue = doubleNullable.HasValue == false ? defaultValue : doubleNullable.GetValueOrDefault();
            instanceValue = newInstanceValue;
            solverParameter.Value = newInstanceValue;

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
        /// Only the double and int overloads compare anything. Equality uses IsCloseTo on the
        /// effective value, while the ordering tests use exact operators.
        /// </summary>
        public bool TestEqual(string expression, string obj)
        {
            throw new ArgumentException("Parameter must be either an enum , fluid type or a string");
        }
        public bool TestEqual(string expression, double obj)
        {
            return InstanceDoubleValue.IsCloseTo(obj);
        }
        public bool TestEqual(string expression, int obj)
        {
            return InstanceDoubleValue.IsCloseTo(obj);
        }
        public bool TestEqual(string expression, bool obj)
        {
            throw new ArgumentException("Parameter must be real");
        }
        public bool TestGreaterThan(string expression, string obj)
        {
            throw new NotImplementedException();
        }
        public bool TestGreaterThan(string expression, double obj)
        {
            return InstanceDoubleValue > obj;
        }
        public bool TestGreaterThan(string expression, int obj)
        {
            return InstanceDoubleValue > obj;
        }
        public bool TestGreaterThanOrEqual(string expression, string obj)
        {
            throw new NotImplementedException();
        }
        public bool TestGreaterThanOrEqual(string expression, double obj)
        {
            return InstanceDoubleValue >= obj;
        }
        public bool TestGreaterThanOrEqual(string expression, int obj)
        {
            return InstanceDoubleValue >= obj;
        }
        public bool TestLessThan(string expression, string obj)
        {
            throw new NotImplementedException();
        }
        public bool TestLessThan(string expression, double obj)
        {
            return InstanceDoubleValue < obj;
        }
        public bool TestLessThan(string expression, int obj)
        {
            return InstanceDoubleValue < obj;
        }
        public bool TestLessThanOrEqual(string expression, string obj)
        {
            throw new NotImplementedException();
        }
        public bool TestLessThanOrEqual(string expression, double obj)
        {
            return InstanceDoubleValue <= obj;
        }
        public bool TestLessThanOrEqual(string expression, int obj)
        {
            return InstanceDoubleValue <= obj;
        }
        public bool TestNotEqual(string expression, string obj)
        {
            throw new ArgumentException("Parameter must be either an enum, fluid type or a string");
        }
        public bool TestNotEqual(string expression, double obj)
        {
            return !InstanceDoubleValue.IsCloseTo(obj);
        }
        public bool TestNotEqual(string expression, int obj)
        {
            return !InstanceDoubleValue.IsCloseTo(obj);
        }
        public bool TestNotEqual(string expression, bool obj)
        {
            throw new ArgumentException("Parameter must be real");
        }
        public bool TestBoolean(string expression)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Real parameters expose no integer value.
        /// </summary>
        public int GetIntValue()
        {
            throw new ArgumentException("Parameter must be a integer");
        }

        #endregion

        #region internal

        /// <summary>
        /// Skipped while the type is unset. Otherwise it clears earlier errors and then checks min
        /// &gt; max. For example, min 10 and max 5 on a Native implementation sets the parent's
        /// error and message; Dll or Ole sets only the local flag and tooltip; any other
        /// implementation type stays cleared.
        /// </summary>
        internal void ValidateParameterMinMax()
        {
            if (string.IsNullOrWhiteSpace(parameterType))
                return;

            SetErrorDefaults();

            if (minValue > maxValue)
            {
				LmModelImplementationType implementationType = this.parent.Implementation;
				switch (implementationType)
				{
					case LmModelImplementationType.Native:
						parent.HasError = true;
						IsMinMaxInvalid = true;
						parent.ParameterErrorMessage = "Min > Max: no range limits will be applied";
						break;
					case LmModelImplementationType.Dll:
					case LmModelImplementationType.Ole:
						IsMinMaxInvalid = true;
						InvalidMinMaxTooltip = "Min > Max: no range limits will be applied";
						break;
				}
            }
        }
        #endregion

        #region private helpers

        /// <summary>
        /// Applies the variable type's unit, limits and default when the type is in the table.
        /// Nothing changes when the type name is empty or the table is null.
        /// </summary>
        private void AssignVarTypeDefaults()
        {
            if (!string.IsNullOrEmpty(parameterType) && SystemVariableTypes.VariableTypes != null)
            {
                VariableType objVarType;
                if (SystemVariableTypes.VariableTypes.TryGetValue(parameterType, out objVarType))
                {
                    SetVariableTypeUnitsMinMaxDefault(objVarType);
                    return;
                }

                // Type name not in the table: everything is zeroed and the unit cleared.
                defaultValue = 0;
                defaultMinValue = 0;
                defaultMaxValue = 0;
                instanceValue = 0;
                solverParameter.Value = 0;
                maxValue = 0;
                minValue = 0;
                DisplayUnits = string.Empty;
            }
        }

        /// <summary>
        /// Registers the variable under the parent's flattened name with the given value. The data
        /// type starts as "Real", and the ParameterType setter later replaces it. The parent's
        /// PrimaryKey must be a NameKey or the cast throws.
        /// </summary>
        private ISolnVariable CreateSolverParameter(double value)
        {
			ISolnVariable solvParam = SolutionEngine.Factory.SolutionEngineFactory.Instance.GetSolnVariable(parent.FlattenName(), value);
			solvParam.IsParameterType = true;
			solvParam.ParameterDataType = "Real";
            solvParam.PrimaryKey = ((NameKey)((ISimObject)parent).PrimaryKey).FullName;
            return solvParam;
        }

        /// <summary>
        /// Returns the type's bound for "Max" or "Min". It returns 0 when the type or bound is
        /// missing, or for any other field name.
        /// </summary>
        private double GetMinMaxDefault(string variableField)
        {
            double minMaxValue = 0;
            VariableType objVarType = SystemVariableTypes.GetVariableTypeObject(parameterType);
            if (objVarType != null)
            {
                switch (variableField)
                {
                    case "Max":
                        if (objVarType.Max != null)
                        {
                            // Writing through the property marks the limit as user-set and may
                            // rerun validation, so the flag is cleared again on the next line.
                            MaxValue = objVarType.Max.Value;
                            IsMaxSetByUser = false;

                            minMaxValue = objVarType.Max.Value;
                        }
                        break;
                    case "Min":
                        if (objVarType.Min != null)
                        {
                            MinValue = objVarType.Min.Value;
                            IsMinSetByUser = false;

                            minMaxValue = objVarType.Min.Value;
                        }
                        break;
                }
            }

            return minMaxValue;
        }

        /// <summary>
        /// Converts each present element through UomConverter, the value only when the unit switch
        /// is in use, and sets the matching override flag. Limits are stored directly, but the
        /// value is only returned; null means there was no value element.
        /// </summary>
        private double? LoadFromXmlForSimulationParameterDataTypeReal(XElement xmlValue, XElement xmlMaxValue, XElement xmlMinValue)
        {
            double? instanceValue = null;
            if (xmlValue != null)
            {
                double loadValue = CommonUtilities.SafeConvertType(xmlValue.Value, defaultValue);
				if (unitsOfMeasure.UseTheValue == true)
					loadValue = UomConverter.Convert(InternalUnit, DisplayUnits, (double)xmlValue, parameterType);
				
                instanceValue = loadValue;
                IsSetByUser = true;
            }

			if (xmlMaxValue != null)
			{
				double maxValue = UomConverter.Convert(InternalUnit, DisplayUnits, (double)xmlMaxValue, parameterType);
                this.maxValue = maxValue;
                IsMaxSetByUser = true;
            }

            if (xmlMinValue != null)
            {
                double minValue = UomConverter.Convert(InternalUnit, DisplayUnits, (double)xmlMinValue, parameterType);
                this.minValue = minValue;
                IsMinSetByUser = true;
            }

            return instanceValue;
        }

        /// <summary>
        /// Limits are read without unit conversion. An absent limit falls back to the type's bound,
        /// or 0, with its flag left false. Returns the XML value, or defaultValue when the element
        /// is missing.
        /// </summary>
        private double? LoadFromXmlParameterDataTypeReal(XElement xmlValue, XElement xmlMaxValue, XElement xmlMinValue)
        {
            if (xmlMaxValue != null)
            {
                maxValue = (double)xmlMaxValue;
                IsMaxSetByUser = true;
            }
            else
                maxValue = GetMinMaxDefault("Max");

            if (xmlMinValue != null)
            {
                minValue = (double)xmlMinValue;
                IsMinSetByUser = true;
            }
            else
                minValue = GetMinMaxDefault("Min");

            double? instanceValue = (double?)xmlValue;
            IsSetByUser = instanceValue != null;

            // With no type there is no default range, so limit editing is turned off.
            if (string.IsNullOrEmpty(parameterType))
                AllowMinMaxEdit = false;

            instanceValue = (double?)xmlValue;
            return instanceValue.HasValue == false ? defaultValue : instanceValue.GetValueOrDefault();
        }

        /// <summary>
        /// Clears both the parent's error and the local flags. The tooltip becomes null, not an
        /// empty string.
        /// </summary>
        private void SetErrorDefaults()
        {
            parent.HasError = false;
            parent.ParameterErrorMessage = string.Empty;
            IsMinMaxInvalid = false;
            InvalidMinMaxTooltip = null;
        }

        [OnDeserialized]
        private void SetValuesOnDeserialized(StreamingContext context)
        {
            // Recreates the variable with the effective value. For example, not user-set with
            // default 2 and stored value 9 gives 2.
            double value = IsSetByUser == true ? instanceValue : defaultValue;
            solverParameter = CreateSolverParameter(value);
        }

        /// <summary>
        /// Override flags are cleared before each default is assigned so that the setters copy it
        /// into the current limit. The value follows the default only when IsSetByUser is false.
        /// </summary>
        private void SetVariableTypeUnitsMinMaxDefault(VariableType objVarType)
        {
            unitsOfMeasure.Reset(objVarType.InternalUnit);

            if (objVarType.Max != null)
            {
                IsMaxSetByUser = false;
                DefaultMaxValue = objVarType.Max.Value;
            }

            if (objVarType.Min != null)
            {
                IsMinSetByUser = false;
                DefaultMinValue = objVarType.Min.Value;
            }

            if (objVarType.Default != null)
                DefaultValue = objVarType.Default.Value;
        }

        #endregion
    }
}
