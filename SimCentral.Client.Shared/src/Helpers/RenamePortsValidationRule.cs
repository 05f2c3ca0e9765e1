using System.Globalization;
using System.Linq;
using System.Windows.Controls;

namespace SimCentral.Client.Shared.Helpers
{
    /// <summary>
    /// Port name validation rule which check the name and conflict handling.
    /// </summary>
    public class RenamePortsValidationRule : ValidationRule
    {
        #region Public Methods

        /// <summary>
        /// Performs custom validation applied to the name of a port.
        /// </summary>
        /// <param name="value">Port name value.</param>
        /// <param name="cultureInfo">Culture info.</param>
        /// <returns>A System.Windows.Controls.ValidationResult object.</returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // A null value is accepted. Only non-null text is checked.
            if (value != null)
            {
                var portName = value.ToString();

                // port name can't be empty
                if (string.IsNullOrEmpty(portName))
                {
                    return new ValidationResult(false, "Port name cannot be empty.");
                }
                else
                {
                    // StringValidation returns true when it found a problem, with the failure in
                    // validate. False means there is nothing to return.
                    if (StringValidation(portName, out ValidationResult validate))
                    {
                        return validate;
                    }
                }
            }

            return new ValidationResult(true, null);
        }

        #endregion

        #region Private Methods
       
        /// <summary>
        /// Contains the method with validation code for port name.
        /// </summary>
        /// <param name="strName">Name of the port.</param>
        /// <param name="validate">Return value.</param>
        /// <returns>Validation result in the form of bool.</returns>
        private static bool StringValidation(string strName, out ValidationResult validate)
        {
            // Only these nine characters are rejected. Dots and spaces are allowed in port names,
            // so "Port 1.a" passes.
            if (strName.Contains('\\')
                || strName.Contains('/')
                || strName.Contains(':')
                || strName.Contains('*')
                || strName.Contains('?')
                || strName.Contains('"')
                || strName.Contains('<')
                || strName.Contains('>')
                || strName.Contains('|'))
            {
                validate = new ValidationResult(false, "Port name can't contain any of the following characters \\ / : * ? \" < > |");
                return true;
            }
            else
            {
                // validate is null only when false is returned. Callers must test the return value
                // before using it.
                validate = null;
                return false;
            }
        }
        #endregion

    }
}
