/*
 * Applies a value or a reset to a variable looked up by name in the simulation's main flowsheet,
 * using the simulation's current mode. Text values are parsed and, if the variable has both an
 * internal and a display unit, converted before being stored.
 */
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System.Globalization;

namespace SimCentral.Server.SimulationBuilding.Engineering.Variables
{
    public static class VariableHelpers
    {
        public static void UpdateVariableValue(string varParamName, string value, string arrayElementName, ISimulationInternal simulation)
        {
            IVariableInstance variableInstance = simulation.MainIFlowsheet.FindVariable(varParamName);
            // An unknown variable name or unparsable text skips the update silently.
            // NumberStyles.Any with the invariant culture accepts, for example, "1,234.5" as
            // 1234.5.
            if (variableInstance != null 
                && double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var variableValue))
            {
                double convertedValue = GetConvertedValue(variableInstance.InternalUnit, variableInstance.DisplayUnits, variableValue, variableInstance.VarType);
                variableInstance.UpdateValue(convertedValue, true, simulation.CurrentSimulationMode, arrayElementName, false);
            }
        }

        public static void ResetVariableValueToDefault(string varParamName, string arrayElementName, ISimulationInternal simulation)
        {
            IVariableInstance variableInstance = simulation.MainIFlowsheet.FindVariable(varParamName);
            // An unknown variable name makes this a no-op.
            variableInstance?.ResetValueToDefault(simulation.CurrentSimulationMode, arrayElementName);
        }

        /// <summary>
        /// If either unit is null or empty, the parsed number is returned as is, with no
        /// conversion.
        /// </summary>
        private static double GetConvertedValue(string internalUnit, string displayUnit, double value, string varType)
        {
            if (!string.IsNullOrEmpty(internalUnit) && !string.IsNullOrEmpty(displayUnit))
            {
                return UomConverter.Convert(internalUnit, displayUnit, value, varType);
            }
            return value;
        }
    }
}
