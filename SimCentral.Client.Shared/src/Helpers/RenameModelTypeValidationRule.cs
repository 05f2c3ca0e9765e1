using System.Globalization;
using System.Windows.Controls;

namespace SimCentral.Client.Shared.Helpers
{
    /// <summary>
    /// Represents the validation rule for Model/SIM type name
    /// </summary>
    public class RenameModelTypeValidationRule : ValidationRule
    {
        #region Private Data Members

        /// <summary>
        /// Default used in the error text when SimObjectType is not set, giving "Model type name
        /// can't be empty."
        /// </summary>
        private string simObjectType = "Model";

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the object type
        /// </summary>
        public string SimObjectType
        {
            get { return simObjectType; }
            set { simObjectType = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Checks whether the current type is valid or not
        /// </summary>
        /// <param name="value">Model/SIM type name</param>
        /// <returns>ValidationResult</returns>
        public ValidationResult Validate(object value)
        {
            // Lets callers validate outside a binding. The culture is passed through but the check
            // does not use it.
            return Validate(value, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Checks whether the current type is valid or not
        /// </summary>
        /// <param name="value">Model/SIM type name</param>
        /// <param name="cultureInfo">culture information</param>
        /// <returns>ValidationResult</returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // Null counts as valid and nothing is trimmed, so only an exactly empty string fails.
            // "  " passes.
            if (value != null && string.IsNullOrEmpty(value.ToString()))
            {
                var message = $"{SimObjectType} type name can't be empty.";
                return new ValidationResult(false, message);
            }

            return new ValidationResult(true, null);
        }

        #endregion
    }
}
