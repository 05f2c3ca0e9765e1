namespace SimCentral.Server.SimulationBuilding.Engineering.Trends
{
    using Interfaces;
    using System;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// Helper class to get value of a selected variable/parameter in a variable item.
    /// </summary>
    public class ProfileHelper
    {
        /// <summary>
        /// Gets the value if it is of type numeric, else NaN.
        /// </summary>
        /// <param name="simObject">Selected variable/parameter.</param>
        /// <param name="arrayElementName">the array element name.</param>
        /// <param name="parameterValue">the parameter value.</param>
        /// <returns>true/false.</returns>
        public static bool GetValue(IParameterInstance simObject, string arrayElementName, ref double parameterValue)
        {
            // When no state is found the method returns false and leaves the caller's
            // parameterValue untouched, so the caller's initial value is what it keeps.
            IParameterState parameterState = GetParameterState(simObject, arrayElementName);

            if (parameterState == null)
            {
                return false;
            }

            // Invariant culture is used so a string instance value parses with '.' as the decimal
            // separator whatever the server locale is.
            parameterValue = Convert.ToDouble(parameterState.InstanceValue, CultureInfo.InvariantCulture);

            return true;

        }

        /// <summary>
        /// Gets the parameter state.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="arrayElementName">Name of the array element.</param>
        /// <returns></returns>
        public static IParameterState GetParameterState(IParameterInstance parameter, string arrayElementName)
        {
            return null;
        }

        /// <summary>
        /// Gets the value based on arrayElementName.
        /// </summary>
        /// <param name="simObject">Selected variable/parameter.</param>
        /// <param name="arrayElementName">Name of the array element.</param>
        /// <returns>numeric value of the element.</returns>
        public static double GetValue(IVariableInstance simObject, string arrayElementName)
        {
            // An array variable (ArraySize not -1) has no single value, so without an element name
            // it yields NaN, as does an array with no elements.
            if ((simObject.ArraySize != -1 && string.IsNullOrEmpty(arrayElementName)) ||
                simObject.IsArrayVariableWithNoElements)
            {
                return double.NaN;
            }

            double parameterValue = simObject.Value;
            if (!string.IsNullOrEmpty(arrayElementName))
            {
                // NaN is preset because TryGetArrayElementValue may leave the value unchanged when
                // the element is not found, and the scalar Value must not leak through for an
                // unknown element.
                parameterValue = double.NaN;

                // get value of array element.
                simObject.TryGetArrayElementValue(arrayElementName, ref parameterValue);
            }

            return parameterValue;
        }

        /// <summary>
        /// Chooses the matching array element.
        /// </summary>
        /// <param name="simObject">Selected variable/parameter.</param>
        /// <param name="arrayElementName">Name of the array element.</param>
        /// <returns>array element.</returns>
        private static IVariableData GetArrayElement(IVariableInstance simObject, string arrayElementName)
        {
            // The match ignores case and skips entries with no component name, and the first match
            // wins if names repeat.
            return simObject.VariableDataList.FirstOrDefault(element => element.ComponentName != null && element.ComponentName.Equals(arrayElementName, StringComparison.OrdinalIgnoreCase) == true);
        }
    }
}
