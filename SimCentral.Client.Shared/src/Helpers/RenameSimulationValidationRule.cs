using System.Globalization;
using System.Windows.Controls;

namespace SimCentral.Client.Shared.Helpers
{
    /// <summary>
    /// Simulation Rename Validation Rule - To Check empty SimulationName
    /// </summary>
    public class RenameSimulationValidationRule : ValidationRule
    {
        /// <summary>
        /// When overridden in a derived class, performs validation checks on a value.
        /// </summary>
        /// <param name="value">The value from the binding target to check.</param>
        /// <param name="cultureInfo">The culture to use in this rule.</param>
        /// <returns>A ValidationResult object.</returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // Trim makes whitespace-only names fail as well, while a null value is accepted.
            if (value != null && string.IsNullOrEmpty(value.ToString().Trim()))
            {
                return new ValidationResult(false, "Simulation name can't be empty.");
            }

            return new ValidationResult(true, null);
        }
    }
}
