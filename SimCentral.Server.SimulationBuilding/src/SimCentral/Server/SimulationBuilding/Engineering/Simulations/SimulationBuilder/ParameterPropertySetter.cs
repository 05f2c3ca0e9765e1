using System.Collections.Generic;
using Ixvoto.Utilities;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    /// <summary>
    /// Sets the properties of a parameter from the file
    /// </summary>
    public class ParameterPropertySetter : IParameterPropertySetter
    {
        // Just in case we want to refactor out this class again.
        // The default implementation uses SimulationBuilding to create/parse/etc the original varialbe type systems.
        // This wonks unit tests
        private readonly IVariableTypeFinder variableTypeFinder;


        /// <summary>
        /// Sets the properties of a parameter from the file
        /// </summary>
        public ParameterPropertySetter() : this (new VariableTypeFinder())
        {
        }

        /// <summary>
        /// Sets the properties of a parameter from the file
        /// </summary>
        public ParameterPropertySetter(IVariableTypeFinder variableTypeFinder)
        {
            this.variableTypeFinder = variableTypeFinder;
        }

        /// <summary>
        /// Parameter to work with
        /// </summary>
        public IInternalParameterInstance Parameter { get; set; }

        /// <summary>
        /// Set unit on a parameter state object
        /// </summary>
        public void SetUnit(IParameterState pState, string unit)
        {
           if (!string.IsNullOrEmpty(unit))
            {
                // A unit is accepted only if the parameter's variable type knows it; otherwise the
                // display unit falls back to the internal unit.
                var vType = variableTypeFinder.FindVariableType(pState.ParameterType);
                if (vType != null && vType.CheckIfUnitExists(unit))
                {
                    pState.UnitsOfMeasure.Value = unit;

                    // Marks the stored unit as in use so the chosen unit overrides defaults.
                    if (pState.UnitsOfMeasure != null && !pState.UnitsOfMeasure.UseTheValue)
                        pState.UnitsOfMeasure.UseTheValue = true;
                }
                else
                {
                    pState.UnitsOfMeasure.Value = pState.InternalUnit;
                }
            }
            else if (pState.UnitsOfMeasure.Value == null && pState.InternalUnit != null)
            {
                pState.UnitsOfMeasure.Value = pState.InternalUnit;
            }
        }

        /// <summary>
        /// Set the unit of this parameter to the designated unit string, if it exists
        /// </summary>
        public void SetUnit(IInternalParameterInstance parameter, string unit)
        {
            // Unlike the state overload, an empty or unknown unit leaves the parameter's units
            // untouched.
            if (!string.IsNullOrEmpty(unit))
            {
                var vType = variableTypeFinder.FindVariableType(parameter.ParameterType);
                if (vType != null && vType.CheckIfUnitExists(unit))
                {
                    parameter.UpdateDisplayUnits(unit, true);
                }
            }
        }


        /// <summary>
        /// Set the enum values
        /// </summary>
        public void LoadEnumValues(IParameterState pState, string value, IEnumerable<string> enums)
        {
            (Parameter as Parameter).LoadEnumValues(pState, value, enums);
        }

        /// <summary>
        /// Set the value of a parameter state object
        /// </summary>
        public void LoadValue(IParameterState pState, string value)
        {
            (Parameter as Parameter).LoadValue(pState, value);
        }

        /// <summary>
        /// Set the isSetByUser of a parameter state object
        /// </summary>
        public void LoadIsSetByUser(IParameterState pState, bool value)
        {
            pState.IsSetByUser = value;
        }

        /// <summary>
        /// Set the fluid type of a parameter state object
        /// </summary>
        public void LoadFluidType(IParameterState pState, string value)
        {
            (Parameter as Parameter).LoadFluidType(pState, value);
        }

        /// <summary>
        /// Set the curve type of a parameter state object
        /// </summary>
        #pragma warning disable 1591
        public void LoadCurveType(IParameterState pState, string value)
        {
            ((Parameter)Parameter).LoadCurveType(pState, value);
        }

        /// <summary>
        /// sets the min max for a parameterstate object
        /// </summary>
        public void LoadRealMinMaxValue(IParameterState pState, double? value, double? max, double? min)
        {
            pState.LoadRealMinMaxValue(value, max, min);
        }
        #pragma warning restore 1591

        /// <summary>
        /// sets the min max for a parameterstate object
        /// </summary>
        public void LoadIntegerMinMaxValue(IParameterState pState, int? value, int? maxValue, int? minValue)
        {
            pState.LoadIntegerMinMaxValue(value, maxValue, minValue);
        }

        /// <summary>
        /// sets the min max for a parameter object
        /// </summary>
        public void LoadRealMinMaxValue(IInternalParameterInstance parameter, double? doubleValue, double? maxValue, double? minValue,
                                         string arrayIndexName, ISimulationInternal sim, IModelInstance model)
        {
            if (doubleValue.HasValue)
            {
                // The value is first converted to the default value's type; when the user chose
                // display units it is instead converted from internal to display units.
                var converted = doubleValue.Value.SafeConvertType<object>(parameter.DefaultValue);

                if (parameter.IsUomSetByUser)
                {
                    converted = UomConverter.Convert(parameter.InternalUnit, parameter.DisplayUnits, doubleValue.Value, parameter.ParameterType);
                }
                parameter.UpdateInstanceValue(converted, false, true, arrayIndexName, sim, model);
            }

            if (maxValue.HasValue)
            {
                // Bounds are always converted from internal to display units, even when the value
                // itself is not.
                var convertedMax = UomConverter.Convert(parameter.InternalUnit, parameter.DisplayUnits, maxValue.Value, parameter.ParameterType);
                parameter.MaxValue = convertedMax;
            }

            if (minValue.HasValue)
            {
                var convertedMin = UomConverter.Convert(parameter.InternalUnit, parameter.DisplayUnits, minValue.Value, parameter.ParameterType);
                parameter.MinValue = convertedMin;
            }
        }

        /// <summary>
        /// sets the min max for a parameter object
        /// </summary>
        public void LoadIntegerMinMaxValue(IInternalParameterInstance parameter, int? intValue, int? maxValue, int? minValue,
                                     string arrayIndexName, ISimulationInternal sim, IModelInstance model)
        {
            if (intValue.HasValue)
            {
                // Bound checks are off only while the loaded value is written, so a saved value
                // outside the current limits is not rejected; the flag is turned back on straight
                // after.
                parameter.SetValueWithoutBoundChecks = true;
                parameter.UpdateInstanceValue(intValue.Value, false, true, arrayIndexName, sim, model);
                parameter.SetValueWithoutBoundChecks = false;
            }
            // Max and min are applied after the value, so they cannot reject the value just
            // loaded.
            if (maxValue.HasValue)
            {
                parameter.MaxValue = maxValue.Value;
            }
            if (minValue.HasValue)
            {
                parameter.MinValue = minValue.Value;
            }
        }

        /// <summary>
        /// Update badge color
        /// </summary>
        public void UpdateBadgeColor()
        {
            Parameter.UpdateBadgeColor();
        }

        /// <summary>
        /// Sets the parameter type string
        /// </summary>
        public void SetParameterType(string userType)
        {
            // Blank type text marks the parameter as Real with an error instead of leaving its
            // type unset.
            if (!string.IsNullOrWhiteSpace(userType))
            {
                // If it's a non-enum type, we need to make sure we have the right var type value
                Parameter.ParameterType = userType;
                // For Real parameters a display name such as a built-in type is replaced by its
                // internal type name; unknown names are kept as written.
                if (Parameter.ParameterDataType == ParameterDataType.Real)
                {
                    VariableType vType = SystemVariableTypes.GetVariableTypeObjectByDisplayName(userType);
                    if (vType != null)
                    {
                        Parameter.ParameterType = vType.VarType;
                    }
                }
            }
            else
            {
                Parameter.ParameterDataType = ParameterDataType.Real;
                (Parameter as Parameter).HasError = true;
            }
        }

        /// <summary>
        /// Sets the value to a parameter
        /// </summary>
        public void SetValue(IInternalParameterInstance parameter, string value,
            string arrayIndexName, ISimulationInternal sim, IModelInstance model)
        {
            parameter.UpdateInstanceValue(value, false, true, arrayIndexName, sim, model);
        }
    }
}
