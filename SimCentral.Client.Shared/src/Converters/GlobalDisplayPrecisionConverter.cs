using Ixvoto.Utilities.DependencyContainer;
using SimCentral.Client.DataServices.Interfaces;
using System;
using System.Globalization;
using System.Windows.Data;

namespace SimCentral.Client.Shared.Converters
{
    /// <summary>
    /// The Value Converter for Global Display Precision
    /// </summary>
    public class GlobalDisplayPrecisionConverter : IValueConverter
    {
        /// <summary>
        /// Gets or sets a value indicating whether this instance is original display value required.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is original display value required; otherwise, <c>false</c>.
        /// </value>
        public bool IsOriginalDisplayValueRequired { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is original rounding display value required.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is original rounding display value required; otherwise, <c>false</c>.
        /// </value>
        public bool IsOriginalRoundingDisplayValueRequired { get; set; }
        /// <summary>
        /// The data model is resolved on first conversion rather than at construction, so
        /// converters created from XAML before the service container is populated still work.
        /// </summary>
        private readonly Lazy<IClientDataModel> clientDataModel = new Lazy<IClientDataModel>(() => ServiceProvider.Instance.GetService<IClientDataModel>());
        /// <summary>
        /// Converts a source value to the value to pass to the target, using the specified converter parameter
        /// called by binding engine.
        /// </summary>
        /// <param name="value">The source data being passed to the target.</param>
        /// <param name="targetType">The <see cref="T:System.Type" /> of data expected by the target
        /// dependency property.</param>
        /// <param name="parameter">An optional parameter to be used in the converter logic.</param>
        /// <param name="culture">The culture of the conversion.</param>
        /// <returns>The value to be passed to the target dependency property.</returns>
        public object Convert(
            object value, Type targetType, object parameter, CultureInfo culture)
        {
            // If the value is null return null
            if (value == null)
            {
                return null;
            }

            // This is necessary because double number will be stored as string, if precision is not required for string values.
            if (double.TryParse(value.ToString(), out double resultantDoubleValue) && Math.Abs(resultantDoubleValue - 0) > double.Epsilon)
            {
                // Only non-zero numbers reach the formatter; zero, near-zero within double.Epsilon
                // and non-numeric text fall through and are shown unchanged.
                return GetDisplayValue(
                    clientDataModel.Value,
                    IsOriginalDisplayValueRequired,
                    resultantDoubleValue,
                    IsOriginalRoundingDisplayValueRequired);
            }

            // Parsing uses the current culture, so text that does not parse in that culture is
            // returned as given.
            return value;
        }

        /// <summary>
        /// Converts a binding target value to the source binding value or a null reference (<see langword="Nothing" />
        /// in Visual Basic) if the conversion cannot be done. called by binding engine.
        /// </summary>
        /// <param name="value">The target value that is being passed back to the source.</param>
        /// <param name="targetType">The <see cref="T:System.Type" /> of data to convert to.</param>
        /// <param name="parameter">The optional parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value.</returns>
        public object ConvertBack(
            object value, Type targetType, object parameter, CultureInfo culture)
        {
            // If the value is an empty string return null
            if (value != null && string.IsNullOrEmpty(value.ToString()))
            {
                // An emptied field clears the source to null instead of pushing an empty string
                // back.
                return null;
            }

            return value;
        }

        /// <summary>
        /// Gets the display value.
        /// </summary>
        /// <param name="clientDataModel">The client data model.</param>
        /// <param name="isOriginalDisplayValueRequired">if set to <c>true</c> [is original display value required].</param>
        /// <param name="value">The value.</param>
        /// <param name="isOriginalDisplayValueWithRoundingRequired">if set to <c>true</c> [is original display value with rounding required].</param>
        /// <returns>Returns Actual Value</returns>
        public static object GetDisplayValue(IClientDataModel clientDataModel, bool isOriginalDisplayValueRequired, double value, bool isOriginalDisplayValueWithRoundingRequired = false)
        {
            var absoluteValue = Math.Abs(value);

            // Values at or under the preferred threshold collapse to "0" unless either
            // original-value flag is set; with a threshold of 0.001, both 0.0005 and -0.0005 show
            // as "0".
            if (!isOriginalDisplayValueRequired && !isOriginalDisplayValueWithRoundingRequired && absoluteValue <= GetGlobalThresholdDisplayValue(clientDataModel))
            {
                return "0";
            }
            else if (absoluteValue >= 10000000000)
            {
                // Ten billion and above keeps at most four decimals in the mantissa, so
                // 12345678901 shows as "1.2346E+10".
                return value.ToString("#.####E+0", CultureInfo.InvariantCulture.NumberFormat);
            }
            else if (absoluteValue >= 1000000)
            {
                // From one million up to ten billion the mantissa gets five decimals, so 2500000
                // shows as "2.5E+6".
                return value.ToString("#.#####E+0", CultureInfo.InvariantCulture.NumberFormat);
            }
            else if (absoluteValue <= 0.0000000001)
            {
                // Tiny magnitudes use the same four-decimal mantissa; "E-0" prints no plus sign on
                // a positive exponent, so the sign shows only on the negative exponent these
                // values have.
                return value.ToString("#.####E-0", CultureInfo.InvariantCulture.NumberFormat);
            }
            else if (absoluteValue < 0.001)
            {
                // Below 0.001 the mantissa gets five decimals, so 0.00012345 shows as "1.2345E-4".
                return value.ToString("#.#####E-0", CultureInfo.InvariantCulture.NumberFormat);
            }
            else if (isOriginalDisplayValueRequired && !isOriginalDisplayValueWithRoundingRequired)
            {
                // This branch dereferences Preferences directly, so unlike the threshold lookup it
                // requires Preferences to be set.
                int globalDisplayPrecison = clientDataModel.Preferences.GlobalDisplayPrecision;
                // Rounding follows the preferred precision; with precision 2, 3.14159 shows as
                // "3.14".
                return Math.Round(value, globalDisplayPrecison).ToString(CultureInfo.InvariantCulture.NumberFormat);
            }
            else
            {
                // Default output keeps six significant digits, so 123.456789 shows as "123.457".
                return value.ToString("G6", CultureInfo.InvariantCulture.NumberFormat);
            }
        }

        private static double GetGlobalThresholdDisplayValue(IClientDataModel clientDataModel)
        {
            if (clientDataModel.Preferences == null)
            {
                // Without preferences the threshold is zero, so only an exact zero would be shown
                // as "0".
                return 0;
            }

            return clientDataModel.Preferences.GlobalThresholdDisplayValue;
        }
    }
}
