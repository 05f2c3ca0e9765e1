/*
 * Accepts only text that parses as an int within MinValue to MaxValue, both ends included.
 * Failures return one of three resource messages: empty, not an integer, or out of range.
 */
using SimCentral.Client.Shared.Resources;
using System;
using System.Globalization;
using System.Windows.Controls;

namespace SimCentral.Client.Shared.Helpers
{
    public class RangeValidationRule : ValidationRule
    {
        public int MinValue { get; set; }

        public int MaxValue { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // A null value converts to an empty string, so it fails the empty check that follows.
            string strEvaluate = Convert.ToString(value, CultureInfo.InvariantCulture);

            if (string.IsNullOrEmpty(strEvaluate))
                return new ValidationResult(false, string.Format(CultureInfo.InvariantCulture, Resource.ErrorMessageForEmptyValue));
            
            int intEvaluate;
            if (!int.TryParse(strEvaluate, out intEvaluate))
                return new ValidationResult(false, Resource.ErrorMessageForInvalidValue);

            // Both bounds are inclusive. With MinValue 1 and MaxValue 10, "1" and "10" pass and
            // "11" fails.
            if (intEvaluate >= MinValue && intEvaluate <= MaxValue)
                return ValidationResult.ValidResult; 
            else
                return new ValidationResult(false, string.Format(CultureInfo.InvariantCulture, Resource.ErrorMessageOutOfRange, MinValue, MaxValue));
        }
    }
}
