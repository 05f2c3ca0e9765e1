using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using Ixvoto.Utilities;
using SimCentral.Client.DataServices.DataModel;

namespace SimCentral.Client.View.Converters
{
    /// <summary>
    /// A multi value converter used for formatting numeric values in the
    /// trends within global preferences
    /// The converted value is set on target depending upon the scale
    /// of the value. Three widely used formats are used for non-error
    /// related data:
    /// 1) If the scale value is greater than or equal to 10^4, use (*.###)e+n
    /// 2) If the number is in scientific notation, e.g (*.##)e+-n/(*.##)e-n,
    ///    Use (0.##E-0)
    /// 3) If neither 1 nor 2 is valid, check the precision in second value
    ///    and round it accordingly.
    /// Revealed precision - number of significant bits
    /// </summary>
    public class TrendScaleFormatter : IMultiValueConverter
    {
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
            // values[1] and values[2] are read without a length check, so three values must be
            // bound.
            if (values == null || values[0] == null)
            {
                return null;
            }

            bool isDouble = (values[0] is double);
            double dblVal = isDouble ? (double)values[0] : 0.0;
            // A double is used directly; other types are parsed with the current culture.
            if (isDouble || double.TryParse(values[0].ToString(), out dblVal))
            {
                bool isShowScale = values[2] is bool;
                bool showScale = isShowScale ? (bool)values[2] : false;
                // The show-scale flag may be a bool or a string parsing as one; otherwise the
                // value is shown as is.
                if (isShowScale || bool.TryParse(values[2].ToString(), out showScale))
                {
                    if (showScale)
                    {
                        return GetScaleFormatting(values, dblVal);
                    }

                    // Without the scale flag, only values of magnitude 10000 or more are
                    // reformatted, for example 123456 becomes "1.235E+5".
                    if (Math.Abs(dblVal) >= 10000.0)
                    {
                        // Limiting at three significant bits
                        // for format e+X
                        return dblVal.ToString("0.###E+0", CultureInfo.InvariantCulture.NumberFormat);
                    }
                }
            }

            // When nothing matches, return actual value as-is (converted to string)
            return values[0].ToString();
        }

        private static string GetScaleFormatting(IReadOnlyList<object> values, double dblVal)
        {
            if (Math.Abs(dblVal) >= 10000.0)
            {
                // Limiting at three significant bits
                // for format e+X
                return dblVal.ToString("0.###E+0", CultureInfo.InvariantCulture.NumberFormat);
            }

            // Example: 0.000123 becomes "1.23E-4".
            if (ScalingUtils.IsScientificNotation(dblVal))
            {
                // Limiting at three significant bits
                // for format e-X
                return dblVal.ToString("0.##E-0", CultureInfo.InvariantCulture.NumberFormat);
            }

            // The tolerance is double.Epsilon, so only values extremely close to zero print as
            // "0".
            if (dblVal.IsCloseTo(0.0, double.Epsilon))
            {
                return "0";
            }

            // Check if the input string has been converted to int
            // If yes, there is no point in checking precision and hence forcing
            // to show to 3 decimal places
            bool isDouble = (values[1] is double);
            double precision = isDouble ? (double)values[1] : double.NaN;
            if (isDouble || double.TryParse(values[1].ToString(), out precision))
            {
                // The revealed precision of trends is 3
                // As the actual value has three significant bits
                // after decimal
                int multipliedVal = (int)(precision * 1000);
                if (0 == multipliedVal)
                {
                    return Math.Round(dblVal, 3).ToString("#0.000", CultureInfo.InvariantCulture.NumberFormat);
                }
                else if (multipliedVal % 1000 == 0)
                {
                    return Math.Round(dblVal, 1).ToString("#0", CultureInfo.InvariantCulture.NumberFormat);
                }
                else if (multipliedVal % 100 == 0)
                {
                    return Math.Round(dblVal, 2).ToString("#0.0", CultureInfo.InvariantCulture.NumberFormat);
                }
                else if (multipliedVal % 10 == 0)
                {
                    return Math.Round(dblVal, 3).ToString("#0.00", CultureInfo.InvariantCulture.NumberFormat);
                }
                else
                {
                    return Math.Round(dblVal, 3).ToString("#0.000", CultureInfo.InvariantCulture.NumberFormat);
                }
            }

            // A precision that cannot be parsed leaves the raw value text.
            return values[0].ToString();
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
