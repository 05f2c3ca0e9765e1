using System.Globalization;
using System.Windows.Controls;

namespace SimCentral.Client.Shared.Helpers
{
    /// <summary>
    /// The validation rule for model names.
    /// It checks validation for empty value and for non-modelFactory class names.
    /// </summary>
    public class RenameModelValidationRule : ValidationRule
    {
        #region Public Methods

        /// <summary>
        /// When overriden in a derived class, performs validation checks on a value.
        /// </summary>
        /// <param name="value">The value from the binding target to check.</param>
        /// <param name="cultureInfo">The culture to use in this rule.</param>
        /// <returns>A System.Windows.Controls.ValidationResult object.</returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // A null value is accepted. Only non-null text is checked.
            if (value != null)
            {
                var modelName = value.ToString();

                // model name can't be empty
                if (string.IsNullOrEmpty(modelName))
                {
                    return new ValidationResult(false, "Model name can't be empty.");
                }

                // The empty check runs first, so an empty name gets the empty message rather than
                // this character message.
                if (Ixvoto.Utilities.ModelNameValidator.InvalidModelName(modelName))
                {
                    return new ValidationResult(false, "Only letters, digits and underscores are permitted.");
                }
            }

            return new ValidationResult(true, null);
        }

        #endregion

    }
}
