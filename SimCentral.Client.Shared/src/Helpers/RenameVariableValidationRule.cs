using System.Globalization;
using System.Windows.Controls;

namespace SimCentral.Client.Shared.Helpers
{
    /// <summary>
    /// Represents the validation rule for rename textbox
    /// </summary>
    public class RenameVariableValidationRule : ValidationRule
    {
        #region Public Methods

        /// <summary>
        /// Override validation method
        /// </summary>
        /// <param name="value">current textbox value</param>
        /// <param name="cultureInfo">culture info</param>
        /// <returns>ValidationResult</returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // Null is accepted and nothing is trimmed, so only an exactly empty string fails. "  "
            // passes.
            if (value != null && string.IsNullOrEmpty(value.ToString()))
            {
                return new ValidationResult(false, "Variable name can't be empty.");
            }

            return new ValidationResult(true, null);
        }
       #endregion
    }
}
