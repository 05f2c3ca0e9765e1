/*
 * Validates a new simulation-object name typed into a rename textbox. Validate rejects null with
 * no error content and passes the text to ValidateName. ValidateName rejects an empty name, or a
 * name with any of ten forbidden characters including the dot. Both failure messages name the
 * keyword type read from a client data model shared by all instances.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using SimCentral.Client.DataServices.Interfaces;
using Ixvoto.Utilities;

namespace SimCentral.Client.Shared.Helpers
{
    /// <summary>
    /// Represents the validation rule for rename textbox
    /// </summary>
    public class RenameSimObjectValidationRule : ValidationRule
    {
        #region Data Members
        /// <summary>
        /// Resolved once, on the first read of Value, and shared by every instance. Value is read
        /// only when a name fails, so a valid name never triggers the service lookup.
        /// </summary>
        private static readonly Lazy<IClientDataModel> ClientDataModel = new Lazy<IClientDataModel>(
            () => DependencyContainer.ServiceProvider.GetService<IClientDataModel>(DependencyContainer.ServiceProvider.Instance));

        #endregion

        #region Public Methods

        /// <summary>
        /// Validation Override Method
        /// </summary>
        /// <param name="value">current textbox value</param>
        /// <param name="cultureInfo">culture info</param>
        /// <returns>ValidationResult</returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var validationResult = new ValidationResult(true, null);

            // Null fails here, while the other rename rules in this folder let null pass.
            if (value == null) return new ValidationResult(false, null);

            // Whitespace-only text is not trimmed and reaches the character checks as it is.
            validationResult = ValidateName(value.ToString());

            if (!validationResult.IsValid)
            {
                // The failing result from ValidateName is returned unchanged, with its message.
                return validationResult;
            }

            return new ValidationResult(true, null);
        }
        #endregion

        #region Private Methods

        private static ValidationResult ValidateName(string newSimObjectName)
        {
            ValidationResult validationResult = new ValidationResult(true, null);

            if (string.IsNullOrEmpty(newSimObjectName))
            {
                // Only the empty string fails here; for example "  " passes this branch and is
                // then checked for forbidden characters.
                validationResult = new ValidationResult(false, string.Format(CultureInfo.InvariantCulture, "{0} name can't be empty.", ClientDataModel.Value.KeywordType));
            }
            else if (newSimObjectName.Contains('\\')
                     || newSimObjectName.Contains('/')
                     || newSimObjectName.Contains(':')
                     || newSimObjectName.Contains('*')
                     || newSimObjectName.Contains('?')
                     || newSimObjectName.Contains('"')
                     || newSimObjectName.Contains('<')
                     || newSimObjectName.Contains('>')
                     || newSimObjectName.Contains('|')
                     || newSimObjectName.Contains('.'))
            {
                // A dot is rejected like the other characters, so a name such as "Pump.1" fails
                // here.
                validationResult = new ValidationResult(false, string.Format(CultureInfo.InvariantCulture, "{0} name can't contain any of the following characters \\ / : * ? \" < > |", ClientDataModel.Value.KeywordType));
            }

            // This is still the initial valid result when neither branch matched.
            return validationResult;
        }
        #endregion

    }
}
