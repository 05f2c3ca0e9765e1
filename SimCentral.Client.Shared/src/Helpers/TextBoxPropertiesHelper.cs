using System.Globalization;
using System.Windows.Controls;

namespace SimCentral.Client.Shared.Helpers
{
    /// <summary>
    /// Handles common rename operations.
    /// </summary>
    public static class TextBoxPropertiesHelper
    {
        #region Public methods

        /// <summary>
        /// Checks whether the name falls under the range of valid symbol names or not.
        /// </summary>
        /// <param name="textBox">Text Box</param>
        /// <param name="newName">new name</param>
        /// <returns>True or False</returns>
        public static bool IsValid(TextBox textBox, string newName)
        {
            // A new rule with the default "Model" type is used, so only an empty newName fails
            // here and null passes.
            var model = new RenameModelTypeValidationRule();
            var validation = model.Validate(newName, CultureInfo.CurrentCulture);

            // The name is valid only if it passes this rule and the text box also has no binding
            // errors.
            if (validation.IsValid && Validation.GetErrors(textBox).Count == 0)
            {
                return true;
            }

            return false;
        }
        #endregion
    }
}
