/*
 * Checks text typed into an AF path field. Validate first turns a BindingExpression into the
 * current value of the source property. It then picks the server check or the root check by
 * FieldName, and any other field name passes. A failed check returns a ValidationResult that
 * carries a resource message, which WPF shows as the binding's error.
 */
using Ixvoto.Utilities;
using SimCentral.Client.Shared.Resources;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace SimCentral.Client.Shared.Helpers
{
	/// <summary>
	/// AF Validation rule
	/// </summary>
	public class AFPathValidationRule : ValidationRule
	{
		/// <summary>
		/// Gets or Sets Fieldname
		/// </summary>
		public string FieldName
		{ get; set; }

		/// <summary>
		/// Validate for given value
		/// </summary>
		/// <param name="value">given value that need to be validated</param>
		/// <param name="cultureInfo">culture of given value</param>
		/// <returns>Validation result</returns>
		public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
		{
			// When the rule receives a BindingExpression instead of the raw value, GetBoundValue
			// reads the source property; a null property value leaves val null.
			string val = GetBoundValue(value)?.ToString();

			if (this.FieldName.Equals("Server"))
			{
				return ValidateServer(cultureInfo, val);
			}

			if (this.FieldName.Equals("AFRoot"))
			{
				return ValidateAFRoot(cultureInfo, val);
			}

			return new ValidationResult(true, null);
		}

		private ValidationResult ValidateAFRoot(System.Globalization.CultureInfo cultureInfo, string val)
		{
			// An AF root must be relative with no pipe: "Plant\Unit1" passes, while "\Plant",
			// "Plant\" and "A|B" fail.
			if (val.StartsWith('\\') || val.EndsWith('\\') || val.Contains('|'))
			{
				string ErrorMessage = Resource.AFRootInvalidMessage;
				return new ValidationResult(false, ErrorMessage);
			}

			return new ValidationResult(true, null);
		}

		private ValidationResult ValidateServer(System.Globalization.CultureInfo cultureInfo, string val)
		{
			if (string.IsNullOrWhiteSpace(val))
			{
				var ErrorMessage = string.Format(cultureInfo, Resource.NameEmptyErrorMessage, this.FieldName);
				return new ValidationResult(false, ErrorMessage);
			}

			// Exactly two non-blank backslash-separated parts are required: "srv\db" passes,
			// "srv\\db\" splits to "srv", "", "db", "" and still passes, and "srv" or "a\b\c"
			// fail.
			if (val.Split('\\').Where(x => !string.IsNullOrWhiteSpace(x)).ToList().Count != 2)
			{
				string ErrorMessage = Resource.ServerDatabaseInvalidMessage;
				return new ValidationResult(false, ErrorMessage);
			}

			return new ValidationResult(true, null);
		}

		private static object GetBoundValue(object value)
		{
			// Reflection reads the property named by the binding path from the binding's DataItem,
			// so the path must name one public property on the source object.
			if (value is BindingExpression bindingExpression)
			{
				// Get the bound object and name of the property
				var resolvedSource = bindingExpression.DataItem;
				var resolvedPropertyName = bindingExpression.ParentBinding.Path.Path;

				// Get the property value
				var resolvedPropertyValue = resolvedSource.GetType().GetProperty(resolvedPropertyName).GetValue(resolvedSource, null);

				value = resolvedPropertyValue;
			}

			return value;
		}
	}
}
