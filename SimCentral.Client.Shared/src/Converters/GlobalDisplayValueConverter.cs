using Ixvoto.Utilities.DependencyContainer;
using SimCentral.Client.DataServices.Interfaces;
using System;
using System.Globalization;
using System.Windows.Data;

namespace SimCentral.Client.Shared.Converters
{
    /// <summary>
    /// GlobalDisplayValueConverter
    /// </summary>
    public class GlobalDisplayValueConverter : IMultiValueConverter
    {
        /// <summary>
        /// Gets or sets a value indicating whether this instance is original display value required.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is original display value required; otherwise, <c>false</c>.
        /// </value>
        public bool IsOriginalDisplayValueRequired { get; set; }

        /// <summary>
        /// Resolved lazily so the converter can be declared in XAML before the service container
        /// has the data model.
        /// </summary>
        private readonly Lazy<IClientDataModel> clientDataModel = new Lazy<IClientDataModel>(() => ServiceProvider.Instance.GetService<IClientDataModel>());
        /// <summary>
        /// Converts a source value to the value to pass to the target, using the specified converter parameter
        /// called by binding engine.
        /// </summary>
        /// <param name="values">The source data being passed to the target.</param>
        /// <param name="targetType">The <see cref="T:System.Type" /> of data expected by the target
        /// dependency property.</param>
        /// <param name="parameter">An optional parameter to be used in the converter logic.</param>
        /// <param name="culture">The culture of the conversion.</param>
        /// <returns>The value to be passed to the target dependency property.</returns>
        public object Convert(
            object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values[0] == null)
            {
                // A null first binding yields null so the target shows nothing.
                return null;
            }
            else if (values.Length >= 2 && values[1] != null && values[1].ToString() == "Integer")
            {
                // When the second binding reports the type "Integer", the value is passed through
                // untouched and never reformatted into scientific notation or rounded.
                return values[0];
            }

            // This is necessary because double number will be stored as string, if precision is not required for string values.
            if (double.TryParse(values[0].ToString(), out double resultantDoubleValue) && Math.Abs(resultantDoubleValue - 0) > double.Epsilon)
            {
                // The rounding-flag is always false here, so only IsOriginalDisplayValueRequired
                // decides between threshold zeroing and preferred-precision rounding.
                return GlobalDisplayPrecisionConverter.GetDisplayValue(
                    clientDataModel.Value,
                    IsOriginalDisplayValueRequired,
                    resultantDoubleValue,
                    false);
            }

            // Zero and text that does not parse as a number are returned as they came in.
            return values[0];
        }

        /// <summary>
        /// Converts the back.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetTypes">The target types.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        /// <exception cref="NotSupportedException"></exception>
        public object[] ConvertBack(
            object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // This converter is display-only; a two-way binding through it fails on write-back.
            throw new NotSupportedException();
        }
    }
}
