/*
 * Converts a value between two units of one variable type. Convert skips equal units, looks the
 * type up in SystemVariableTypes.VariableTypes and hands off to GetConversionFactor, which maps
 * both units to their conversion factors, turns an API gravity input into specific gravity,
 * fetches slate-dependent scaling factors from IUomExtension and applies the linear formula in
 * ConvertVal. ArgumentExceptions raised along the way are logged and turned into either the
 * unconverted value or NaN.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using NextGenServices.Contract.ISimSessionService.Messages;
using DependencyContainer = Ixvoto.Utilities.DependencyContainer;

namespace SimCentral.Server.Shared
{
    /// <summary>
    /// A Helper class that provides variable type unit conversion.
    /// </summary>
    public static class UomConverter
    {
        public static double Convert(string toUnit, string fromUnit, double value, string type)
        {
            // hardConvert false means a failed conversion returns the input unchanged.
            return Convert(toUnit, fromUnit, value, type, false);
        }

        public static double Convert(string toUnit, string fromUnit, double value, string type, bool hardConvert,
            string slateName, IEnumerable<ISlate> localSlates = null)
        {
            try
            {
                //same unit. do not need to convert and do not care about the type.
                if (string.Equals(toUnit, fromUnit, StringComparison.OrdinalIgnoreCase))
                {
                    // Two null units also compare equal, so they return here too.
                    return value;
                }

                if (string.IsNullOrWhiteSpace(toUnit) || string.IsNullOrWhiteSpace(fromUnit))
                {
                    // Thrown inside the try, so it is only logged and resolved by the catch below.
                    throw new ArgumentException(StringUtilities.FormatWith(
                        "Invalid variable type conversion: From Unit {0} to Unit {1}.  Set converted value to be {2}",
                        fromUnit,
                        toUnit,
                        value));
                }

                // A null type makes TryGetValue throw ArgumentNullException, which the
                // ArgumentException handler catches; an unknown type falls through and returns the
                // input even when hardConvert is true.
                if (SystemVariableTypes.VariableTypes.TryGetValue(type, out VariableType variableType))
                {
                    return GetConversionFactor(toUnit, fromUnit, value, variableType, slateName, localSlates);
                }
            }
            catch (ArgumentException ae)
            {
                LogUtilities.WriteLine(ae);
                // NaN marks a failed hard conversion; otherwise the caller gets the value back
                // unconverted.
                return hardConvert ? double.NaN : value;
            }

            return value;
        }

        public static double Convert(string toUnit, string fromUnit, double value, string type, bool hardConvert)
        {
            return Convert(toUnit, fromUnit, value, type, hardConvert, null);
        }

        private static double GetConversionFactor(string toUnit, string fromUnit, double value,
            VariableType variableType, string slateName, IEnumerable<ISlate> localSlates = null)
        {
            // Both units pass through GetUomInternalName, so a display name or an internal name is
            // accepted; an unknown unit maps to null, matches no factor and leads to the exception
            // below.
            ConversionFactor fromUnitFactor = variableType.ConversionFactors.FirstOrDefault(c =>
                c.Name.Equals(variableType.GetUomInternalName(fromUnit), StringComparison.OrdinalIgnoreCase));
            ConversionFactor toUnitFactor = variableType.ConversionFactors.FirstOrDefault(c =>
                c.Name.Equals(variableType.GetUomInternalName(toUnit), StringComparison.OrdinalIgnoreCase));
            if (fromUnitFactor == null || toUnitFactor == null)
            {
                throw new ArgumentException(StringUtilities.FormatWith(
                    "Invalid variable type conversion: From Unit {0} to Unit {1}.  Set converted value to be {2}",
                    fromUnit,
                    toUnit,
                    value));
            }

            // From here on an API input is in specific gravity.
            FromUnitSpecialConversion(fromUnitFactor, ref value);

            IUomExtension uomExtension =
                DependencyContainer.ServiceProvider.GetService<IUomExtension>(DependencyContainer.ServiceProvider.Instance);

            // 1 is neutral: addition constants stay as read and Math.Pow(1, s) is 1 for any
            // exponent.
            double scalingFactor = 1;
            double multiplicationFactor = 1;

            if (variableType.IsAdditionConstantScaling)
            {
                // The scaling type comes from the ConversionFactors attribute read by
                // SystemVariableTypes.
                scalingFactor = uomExtension.GetScalingFactor(slateName, variableType.AdditionConstantScalingType, localSlates);
            }

            if (variableType.IsMultiplicationConstantScaling)
            {
                multiplicationFactor = uomExtension.GetScalingFactor(slateName, variableType.MultiplicationConstantScalingType, localSlates);
            }

            // Example: value 10, a from factor with addition 0, multiplier 2 and scaling exponent
            // 1, a to factor with addition 0, multiplier 1 and exponent 0, and multiplication
            // factor 3 give (10 + 0) * 2 * 3 / 1 - 0 = 60.
            return ConvertVal(value, toUnitFactor, fromUnitFactor, scalingFactor, multiplicationFactor);

        }

        private static void FromUnitSpecialConversion(ConversionFactor fromUnit, ref double value)
        {
            // Only a factor named exactly API, with that case, that also carries a Special value
            // triggers the gravity change.
            if (fromUnit.Name != "API" || string.IsNullOrEmpty(fromUnit.Special))
            {
                return;
            }

            value = ConvertFromApiGravityToSpecificGravity(value);
        }

        /// <summary>
        /// Converts an API gravity value to specific gravity.
        /// </summary>
        /// <param name="value">value: API gravity to be converted</param>
        /// <returns>Returns converted value</returns>
        public static double ConvertFromApiGravityToSpecificGravity(double value)
        {
            // API 10 gives 141.5 / 141.5 = 1.0; an input of -131.5 divides by zero and yields
            // infinity rather than throwing.
            return 141.5 / (value + 131.5);
        }

        private static double ConvertVal(double value, ConversionFactor toUomUnit,
                                        ConversionFactor fromUomUnit, double scalingFactor, double multiplicationFactor)
        {
            if(toUomUnit == null || fromUomUnit == null)
            {
                return value;
            }

            // c = (value + A) * B / D - C
            double newValue = (((value + fromUomUnit.AdditionConstant * scalingFactor) * fromUomUnit.MultiplicationConstant) *
                           Math.Pow(multiplicationFactor, fromUomUnit.MultiplicationScaling)) /
                          (toUomUnit.MultiplicationConstant * Math.Pow(multiplicationFactor, toUomUnit.MultiplicationScaling)) -
                          toUomUnit.AdditionConstant * scalingFactor;

            // A target of API is produced from the specific gravity computed above.
            ToUnitSpecialConversion(toUomUnit, ref newValue);
            return newValue;
        }

        private static void ToUnitSpecialConversion(ConversionFactor toUnit, ref double value)
        {
            if (toUnit.Name != "API" || string.IsNullOrEmpty(toUnit.Special))
            {
                return;
            }

            value = ConvertFromSpecificGravityToApiGravity(value);
        }

        public static double ConvertFromSpecificGravityToApiGravity(double value)
        {
            // Inverse of the conversion above: specific gravity 1.0 gives 141.5 - 131.5 = 10.
            return (141.5 / value) - 131.5;
        }

        /// <summary>
        /// conversion from C F R K to R F C K
        /// </summary>
        /// <param name="uom"> unit of measure </param>
        /// <param name="value"> value </param>
        /// <returns> result number</returns>
        public static double TemperatureConversion(string uom, double value)
        {
            double returnValue;
            // The input is treated as Kelvin: 300 gives 26.85 for C, 300 * 1.8 - 459.67 = 80.33
            // for F, 540 for R and 300 for K. Codes are case-sensitive and anything else throws
            // ArgumentException to the caller.
            switch (uom)
            {
                case "C":
                    {
                        returnValue = value - 273.15;
                    }

                    break;
                case "F":
                    {
                        returnValue = (value * 1.8) - 459.67;
                    }

                    break;
                case "R":
                    {
                        returnValue = value * 1.8;
                    }

                    break;
                case "K":
                    {
                        returnValue = value;
                    }

                    break;
                default:
                    {
                        throw new ArgumentException("Invalid uom", uom);
                    }
            }

            return returnValue;
        }
    }
}
