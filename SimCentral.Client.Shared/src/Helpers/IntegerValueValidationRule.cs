using System.Globalization;
using System.Windows.Controls;
using SimCentral.Client.Shared.Resources;

namespace SimCentral.Client.Shared.Helpers
{
    public class IntegerValueValidationRule : ValidationRule
    {
        public const string EmptyValueMessage = "Value can't be empty.";
        public const string InvalidValueMessage = "Should be an integer";

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // A null value always passes.
            if (value != null)
            {
                string str = value.ToString();
                if (string.IsNullOrEmpty(str))
                {
                    return new ValidationResult(false, EmptyValueMessage);
                }

                decimal IntValue;
                // Text that does not parse as a decimal fails, and so does one with a fraction. For
                // example, "abc" and "2.5" fail and "4" passes.
                if (decimal.TryParse(str, out IntValue))
                {
                    //Check value entered is an integer
                    if (IntValue % 1 != 0)
                    {
                        return new ValidationResult(false, InvalidValueMessage);
                    }
                }
                else
                {
                    return new ValidationResult(false, InvalidValueMessage);
                }
            }

            return new ValidationResult(true, null);
        }
    }
}
