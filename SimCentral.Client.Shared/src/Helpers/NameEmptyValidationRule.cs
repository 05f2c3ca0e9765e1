/*
 * Rejects a null, empty or whitespace name with a message built from FieldName. The value may
 * arrive directly or as a BindingExpression.
 */
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace SimCentral.Client.Shared.Helpers
{
    public class NameEmptyValidationRule : ValidationRule
    {
        public string FieldName { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var rowValue = GetBoundValue(value);

            if (rowValue == null || string.IsNullOrWhiteSpace(rowValue.ToString()))
            {
                var message = string.Format(cultureInfo, "{0} name cannot be empty.", FieldName);

                return new ValidationResult(false, message);
            }

            return new ValidationResult(true, null);
        }

        private static object GetBoundValue(object value)
        {
            // When the rule gets a BindingExpression, the binding path is read as a single
            // property name on the data item's type. That property's current value is fetched by
            // reflection.
            if (value is BindingExpression expression)
            {
                var dataItem = expression.DataItem;
                var dataItemPropertyName = expression.ParentBinding.Path.Path;
                return dataItem.GetType().GetProperty(dataItemPropertyName).GetValue(dataItem, null);
            }

            return value;
        }
    }
}
