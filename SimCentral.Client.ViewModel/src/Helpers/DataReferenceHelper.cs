using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.DataModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.DataServices.Helpers;
using Ixvoto.Utilities;
using SimCentral.Client.Shared.Helpers;

namespace SimCentral.Client.ViewModel.Helpers
{
    public static class DataReferenceHelper
    {
        /// <summary>
        /// Gets the Text (Value or inactive-reason) to Display for a Data Reference.
        /// </summary>
        /// <remarks>
        /// if the unit is null then return the server web value
        ///   else convert the web value from the server internal units for the specified unit and return that
        /// </remarks>
        /// <param name="dataReference"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static string GetConvertedValue(this IDataReference dataReference, string unit)
        {
            dataReference.ThrowIfNullArgument(nameof(dataReference));

            // With no reference object, null is passed on as the displayed value.
            object updatedValue = dataReference.ReferenceObject == null ? null : dataReference.ServerValue;

            // An empty unit means no conversion; the server value is shown as is.
            if (dataReference.ReferenceObject == null || string.IsNullOrEmpty(unit))
            {
                return CommonUtilities.ConvertType<string>(updatedValue);
            }

            return CommonUtilities.ConvertType<string>(GetValue(dataReference, unit));
        }

        private static double GetValue(IDataReference dataReference, string unit)
        {
            // A missing server value shows as 0 once a unit is given.
            if (dataReference.ServerValue == null)
            {
                return 0;
            }

            double updatedValue = Convert.ToDouble(dataReference.ServerValue, CultureInfo.InvariantCulture);
            updatedValue = dataReference.UomConverter().Convert(unit, dataReference.ReferenceObject.ServerObjectInternalUnits, dataReference.ReferenceObject.ServerObjectType, updatedValue);

            return updatedValue;
        }

        /// <summary>
        /// Validates the given value and sets it in the reference object of the data reference.
        /// </summary>
        /// <param name="dataReference">The data reference to update</param>
        /// <param name="newValue">The new value to be validated and set in the reference object; an empty value resets to the default</param>
        /// <param name="unit">The unit the new value is given in</param>
        public static void UpdateReferenceObjectValue(IDataReference dataReference, string newValue, string unit)
        {
            Update(dataReference, newValue, unit, false);
        }

        /// <summary>
        /// Validates the given value and sets it in the reference object of the data reference.
        /// </summary>
        /// <param name="dataReference">The data reference to update</param>
        /// <param name="newValue">The new value to be validated and set in the reference object; an empty value resets to the default</param>
        /// <param name="unit">The unit the new value is given in</param>
        /// <param name="acceptDefaultValue">A flag indicating whether the update is sent even if the value equals the current one.</param>
        public static void UpdateReferenceObjectValue(IDataReference dataReference, string newValue, string unit, bool acceptDefaultValue)
        {
            Update(dataReference, newValue, unit, acceptDefaultValue);
        }

        private static void Update(IDataReference dataReference, string newValue, string unit, bool acceptDefaultValue)
        {
            // Blank or whitespace input counts as a reset to the default and is sent with
            // IsSetByUser false.
            bool isSetByUser = !string.IsNullOrWhiteSpace(newValue);

            object updatedValue;

            if (isSetByUser)
            {
                if (string.IsNullOrEmpty(unit))
                {
                    updatedValue = newValue;
                }
                else
                {
                    // If the entry fails validation, the current server value is sent again in the
                    // chosen unit instead of the bad text.
                    var isValid = new VariableValueValidationRule().Validate(newValue, null).IsValid;

                    if (!isValid)
                    {
                        double val = double.Parse(Convert.ToString(dataReference.ServerValue, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);

                        // convert the default -> new unit
                        updatedValue = dataReference.UomConverter().Convert(unit, dataReference.ReferenceObject.ServerObjectInternalUnits, dataReference.ReferenceObject.ServerObjectType, val);
                    }
                    else
                    {
                        // Convert the entered value -> default unit
                        updatedValue = double.Parse(newValue, CultureInfo.CurrentCulture);
                    }
                }
            }
            else
            {
                // if the unit is null, return the server default value, otherwiese convert the unit.
                updatedValue = string.IsNullOrEmpty(unit) ?
                               dataReference.ReferenceObject.DefaultValue :
                               dataReference.UomConverter().Convert(unit, dataReference.ReferenceObject.ServerObjectInternalUnits, dataReference.ReferenceObject.ServerObjectType, double.Parse(dataReference.ReferenceObject.DefaultValue, CultureInfo.InvariantCulture));
            }

            // Unless acceptDefaultValue is set, updates equal to the current value are not sent.
            if (IsCloseToCurrentValue(dataReference, updatedValue, unit, acceptDefaultValue))
            {
                return;
            }

            switch (dataReference.ReferencesType)
            {
                case "Variable":

                    UpdateVariableReference(dataReference, updatedValue, isSetByUser, unit);
                    break;

                case "Parameter":

                    UpdateParameterReference(dataReference, updatedValue, isSetByUser, unit);
                    break;

                default:
                    return;
            }
        }

        private static bool IsCloseToCurrentValue(IDataReference dataReference, object updatedValue, string unit, bool acceptDefaultValue)
        {
            if (acceptDefaultValue)
            {
                return false;
            }

            if (string.IsNullOrEmpty(unit))
            {
                // With no unit this compares object references, so equal values in separate boxed
                // objects are not treated as equal.
                return updatedValue == dataReference.ServerValue;
            }
            else
            {
                var currentValue = GetValue(dataReference, unit);
                // Numeric values are compared with a tolerance after conversion to the same unit.
                return CommonUtilities.ConvertType<double>(updatedValue).IsCloseTo(currentValue);
            }
        }

        private static void UpdateVariableReference(IDataReference dataReference, object updatedValue, bool isSetByUser, string unit)
        {
            var referenceElementName = dataReference.GetReferenceArrayElementName();

            // Array elements use indexed keys, such as "IsSetByUser[x]" for element x, instead of
            // the plain field name.
            var boolDictionary = new Dictionary<string, bool> { { string.IsNullOrEmpty(referenceElementName) ? "IsSetByUser" : "IsSetByUser[" + referenceElementName + "]", isSetByUser } };

            // Converts back from the display unit to server internal units, the reverse of
            // GetValue.
            double val = dataReference.UomConverter().Convert(dataReference.ReferenceObject.ServerObjectInternalUnits, unit, dataReference.ReferenceObject.ServerObjectType, CommonUtilities.ConvertType<double>(updatedValue));

            var doubleDictionary = new Dictionary<string, double> { { string.IsNullOrEmpty(referenceElementName) ? "Value" : "Value[" + referenceElementName + "]", val } };

            dataReference.UpdateReferenceObject(null, doubleDictionary, boolDictionary, null);
        }

        private static void UpdateParameterReference(IDataReference dataReference, object updatedValue, bool isSetByUser, string unit)
        {
            string parameterType = dataReference.ReferenceObject.ServerObjectType;

            if (CanUpdateParameter(dataReference.ReferenceObject, updatedValue))
            {
                var referenceElementName = dataReference.GetReferenceArrayElementName();

                var boolDictionary = new Dictionary<string, bool> { { string.IsNullOrEmpty(referenceElementName) ? "IsSetByUser" : "IsSetByUser[" + referenceElementName + "]", isSetByUser } };

                switch (parameterType)
                {
                    case "Integer":

                        Dictionary<string, int> intDictionary = new Dictionary<string, int> { { string.IsNullOrEmpty(referenceElementName) ? "Value" : "Value[" + referenceElementName + "]", CommonUtilities.ConvertType<int>(updatedValue) } };
                        dataReference.UpdateReferenceObject(null, null, boolDictionary, intDictionary);
                        break;

                    case "Enumeration":
                    case "Fluid Type":
                    case "Curve Type":
                    case "Model Type":
                    case "String":

                        if (parameterType == "String" && string.IsNullOrEmpty(updatedValue.ToString()))
                        {
                            // An empty string parameter is sent as "Track_Default" rather than an
                            // empty value.
                            updatedValue = "Track_Default";
                        }

                        Dictionary<string, string> stringDictionary = new Dictionary<string, string> { { string.IsNullOrEmpty(referenceElementName) ? "Value" : "Value[" + referenceElementName + "]", CommonUtilities.ConvertType<string>(updatedValue) } };
                        dataReference.UpdateReferenceObject(stringDictionary, null, boolDictionary, null);
                        break;

                    default:

                        // convert the new unit -> the default
                        double val = dataReference.UomConverter().Convert(dataReference.ReferenceObject.ServerObjectInternalUnits, unit, parameterType, CommonUtilities.ConvertType<double>(updatedValue));

                        Dictionary<string, double> doubleDictionary = new Dictionary<string, double> { { string.IsNullOrEmpty(referenceElementName) ? "Value" : "Value[" + referenceElementName + "]", val } };
                        dataReference.UpdateReferenceObject(null, doubleDictionary, boolDictionary, null);
                        break;
                }
            }
        }

        private static bool CanUpdateParameter(IReferenceObject referenceObject, object updatedValue)
        {
            // Enumeration values must be one of the comma-separated server values; other types are
            // not checked here.
            return referenceObject.ServerObjectType != "Enumeration" || referenceObject.ServerParameterEnumValues.Split(',').Contains(updatedValue);
        }
    }
}
