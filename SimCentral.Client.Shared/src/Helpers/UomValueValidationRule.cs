/*
 * Validates a unit-of-measure textbox entry. Null, empty or whitespace text passes. Any other text
 * must be accepted as a double by DataTypeUtilities. ValidationTypeString only chooses which
 * failure message appears, and no comparison against zero is made here.
 */
using System.Globalization;
using System.Windows.Controls;
using Ixvoto.Utilities;

namespace SimCentral.Client.Shared.Helpers
{
    /// <summary>
    /// Represents the validation rule for UOM Textbox
    /// </summary>
    public class UomValueValidationRule : ValidationRule
    {
        #region Public Data Members

        public const string GreaterValueMessage = "Enter a number greater than zero.";
        public const string NonNegativeValueMessage = "Enter a non-negative number.";

        public const string NonNegativeValidationString = "NonNegative";
        public const string GreaterThanZeroValidationString = "GreaterThanZero";
        #endregion

        #region Public Properties
        /// <summary>
        /// Compared with GreaterThanZeroValidationString, and any other value, including null,
        /// selects the non-negative message.
        /// </summary>
        public string ValidationTypeString { get; set; }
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
            // The null-conditional ToString makes null count as blank, so null is valid.
            if (!string.IsNullOrWhiteSpace(value?.ToString()) && !DataTypeUtilities.IsValidValueToType<double>(value))
            {
                // For example, with ValidationTypeString set to "GreaterThanZero", the text "abc"
                // yields "Enter a number greater than zero.".
                string errorMessage = ValidationTypeString == GreaterThanZeroValidationString ? GreaterValueMessage : NonNegativeValueMessage;
                return new ValidationResult(false, errorMessage);
            }
            return new ValidationResult(true, null);
        }
        #endregion
    }
}
