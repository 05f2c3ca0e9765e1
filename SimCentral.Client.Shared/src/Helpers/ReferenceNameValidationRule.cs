using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace SimCentral.Client.Shared.Helpers
{
    /// <summary>
    /// Represent the validation rule for a variable/parameter reference name
    /// </summary>
    public class ReferenceNameValidationRule : ValidationRule
    {
        #region Private data members

        /// <summary>
        /// Regular expression for special character validator.
        /// Spaces are allowed.
        /// </summary>
        private readonly Regex specialCharsInNameValidator = new Regex("[\\[\\]~!@#$%^&*()+=,;:\"\\\\//|'{}?><,]");

        /// <summary>
        /// Regular expression to allow Variable with square brackets i.e., Variable[4].
        /// </summary>
        private readonly Regex bracketsValidator = new Regex("^\\w+([[])[\\w_+\\-=*]+([\\]])$");

        /// <summary>
        /// Regular expression to detect Id Part. i.e. 100/ GlobalId[34] etc.
        /// </summary>
        private readonly Regex idValidator = new Regex(@"(?<ObjectId>^[\d]+\[)");

        #endregion

        #region Public methods

        /// <summary>
        /// Validate the result for different types of violations occurred while validating.
        /// </summary>
        /// <param name="value"> Object to be validated.</param>
        /// <param name="cultureInfo"> Culture info</param>
        /// <returns>A <see cref="ValidationResult"/> instance with error/success message.</returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // Convert.ToString returns an empty string for a null value, so null gets the "cannot
            // be empty" message below.
            string refName = Convert.ToString(value, CultureInfo.InvariantCulture);

            if (string.IsNullOrWhiteSpace(refName))
            {
                return new ValidationResult(false, "Variable cannot be empty.");
            }

            if (!IsValid(refName))
            {
                return new ValidationResult(false, "Invalid Variable/Parameter Name.");
            }

            return new ValidationResult(true, null);
        }

        #endregion

        #region Private methods
        /// <summary>
        /// Check Whether Variable ref name is valid
        /// </summary>
        /// <param name="variableRefName"> Name of the variable</param>
        /// <returns> Validation check status.</returns>
        private bool IsValid(string variableRefName)
        {
            // Each dot-separated level is checked on its own, so a leading, trailing or doubled
            // dot ("model1.", "a..b") yields an empty level and fails.
            string[] tokens = variableRefName.Split('.');

            bool isValid = true;
            foreach (var token in tokens)
            {
                // Invalid if level is Empty; Example - "model1."
                if (string.IsNullOrEmpty(token))
                {
                    isValid = false;
                    break;
                }

                // Invalid if Level starts with Id. eg- "123["
                if (idValidator.IsMatch(token))
                {
                    // This check comes before the bracket check because "123[4]" would otherwise
                    // be accepted by the Variable[index] pattern, since digits match \w.
                    isValid = false;
                    break;
                }

                // Invalid if it contains special characters outside of a bracketed index
                if (specialCharsInNameValidator.IsMatch(token) && !bracketsValidator.IsMatch(token))
                {
                    // Special characters are allowed only when the whole level has the name[index]
                    // shape. For example, "Variable[4]" passes and "a[b]c" fails.
                    isValid = false;
                    break;
                }
            }

            return isValid;
        }

        #endregion
    }
}
