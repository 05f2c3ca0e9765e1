/*
 * Checks a parameter value against ParameterType. "Integer" values must parse as int. The listed
 * text-like types are accepted. Any other type, including a null ParameterType, is treated as
 * floating point and must parse as double. A null value always passes.
 */
using System.Globalization;
using System.Windows.Controls;
using SimCentral.Client.Shared.Resources;
using Ixvoto.Utilities;

namespace SimCentral.Client.Shared.Helpers
{
    public class ParameterValueValidationRule : ValidationRule
    {
        public const string EmptyValueMessage = "Parameter value can't be empty.";
        /// <summary>
        /// Placeholder {0} takes ParameterType, for example "...parameter type 'Integer'".
        /// </summary>
        public const string InvalidValueMessage = "The value entered is not valid for the selected parameter type '{0}'";

        public string ParameterType { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value != null)
            {
                string parameterType = ParameterType;

                switch (parameterType)
                {
                    case "Integer":

                        // The empty check runs before parsing so that a blank entry gets the empty
                        // message, not the invalid-type one.
                        if (string.IsNullOrEmpty(value.ToString()))
                        {
                            return new ValidationResult(false, EmptyValueMessage);
                        }

                        if (!DataTypeUtilities.IsValidValueToType<int>(value.ToString()))
                        {
                            string InvalidMessage = string.Format(CultureInfo.CurrentCulture, InvalidValueMessage, ParameterType);
                            return new ValidationResult(false, InvalidMessage);
                        }

                        break;

                    case "Fluid Type":
                    case "Enumeration":
                    case "Curve Type":
                    case "Model Type":
                    case "String":
                        // These types always pass: the switch breaks without returning a failure.
                        DataTypeUtilities.IsValidValueToType<string>(value);
                        break;

                    //'Floating Point'
                    default:
                        // As with Integer, a blank entry gets the empty message. A non-blank entry
                        // must then parse as a double, so "2.5" passes and "abc" fails.
                        if (string.IsNullOrEmpty(value.ToString()))
                        {
                            return new ValidationResult(false, EmptyValueMessage);
                        }

                        if (!DataTypeUtilities.IsValidValueToType<double>((value.ToString())))
                        {
                            string InvalidMessage = string.Format(CultureInfo.CurrentCulture, InvalidValueMessage, ParameterType);
                            return new ValidationResult(false, InvalidMessage);
                        }

                        break;
                }
            }

            return new ValidationResult(true, null);
        }
    }
}
