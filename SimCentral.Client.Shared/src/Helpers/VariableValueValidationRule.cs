/*
 * Validates a boundary variable value. Null passes and empty text fails with EmptyValueMessage.
 * Any other text must be accepted as a double by DataTypeUtilities, or it fails with
 * InvalidValueMessage.
 */
using System.Globalization;
using System.Windows.Controls;
using Ixvoto.Utilities;

namespace SimCentral.Client.Shared.Helpers
{
    /// <summary>
    /// Represents the validation rule for Boundary Variable value
    /// </summary>
    public class VariableValueValidationRule : ValidationRule
    {
        #region Public Data Members
        public const string EmptyValueMessage = "Variable value can't be empty.";
        public const string InvalidValueMessage = "The value entered is not valid.";
        #endregion

        #region Public Methods

        /// <summary>
        /// Validation Override Method
        /// </summary>
        /// <param name="value">current textbox value</param>
        /// <param name="cultureInfo">culture info</param>
        /// <returns></returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value != null)
            {
                // Only the empty string counts as empty, so whitespace-only text goes on to the
                // numeric check.
                if (string.IsNullOrEmpty(value.ToString()))
                {
                    return new ValidationResult(false, EmptyValueMessage);
                }

                // The check only decides validity, and the value is neither converted nor stored
                // here.
                if (!DataTypeUtilities.IsValidValueToType<double>(value))
                {
                    return new ValidationResult(false, InvalidValueMessage);
                }
            }
            // This is reached for null and for any text that passed both checks.
            return new ValidationResult(true, null);
        }
        #endregion
    }
}
