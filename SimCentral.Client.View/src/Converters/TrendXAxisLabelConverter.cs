using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace SimCentral.Client.View.Converters
{
    /// <summary>
    /// Converts the X-axis title based on the X-axis format selected
    /// from global preferences.
    /// </summary>
    public class TrendXAxisLabelConverter : IMultiValueConverter
    {
        /// <summary>
        /// Keys are time-scale units and match regardless of case.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, string> labels =
                new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
                {
                    { "s", "Seconds" },
                    { "min", "Minutes" },
                    { "h", "Hours" },
                    { "d", "Days" },
                };

        /// <summary>
        /// Convert.
        /// </summary>
        /// <param name="values">values</param>
        /// <param name="targetType">targetType</param>
        /// <param name="parameter">parameter</param>
        /// <param name="culture">culture</param>
        /// <returns>string.</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // values[0] is the time scale and values[1] the format; either one missing or not a
            // string gives null.
            if (!(values[1] is string format) ||
                !(values[0] is string timeScale))
            {
                return null;
            }

            string returnVal = null;
            if (format.Equals("hh:mm:ss", StringComparison.OrdinalIgnoreCase))
            {
                // For the clock format, the format text itself serves as the axis title.
                returnVal = format;
            }
            else if (format.Equals("Decimal", StringComparison.OrdinalIgnoreCase))
            {
                // The indexer throws KeyNotFoundException for a scale outside s, min, h and d.
                returnVal = labels[timeScale];
            }

            // Any other format yields null, giving no title.
            return returnVal;
        }

        /// <summary>
        /// ConvertBack.
        /// </summary>
        /// <param name="value">value</param>
        /// <param name="targetTypes">targetTypes</param>
        /// <param name="parameter">parameter</param>
        /// <param name="culture">culture</param>
        /// <returns>null.</returns>
        /// <exception cref="NotImplementedException">nothing.</exception>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
