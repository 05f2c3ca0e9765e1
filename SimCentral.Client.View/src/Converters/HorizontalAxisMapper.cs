using Infragistics.Controls.Charts;
using System;
using System.Windows.Data;
using System.Globalization;

namespace SimCentral.Client.View.Converters
{
    /// <summary>
    /// Converter to map two axes to one set of values across them
    /// </summary>
    public class HorizontalAxisMapper : IMultiValueConverter
    {
        /// <summary>
        /// Convert
        /// </summary>
        /// <param name="values">The values</param>
        /// <param name="targetType">The target type</param>
        /// <param name="parameter">The parameter</param>
        /// <param name="culture">The culture</param>
        /// <returns>The mapped axis.</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Expects at least three values: source side, target side and the axis collection;
            // fewer yields null.
            if (values != null && values.Length > 2)
            {
                int index = 0;
                if (values[0] != null)
                {
                    var source = values[0].ToString();
                    if (values[1] != null)
                    {
                        var target = values[1].ToString();
                        // Index 1 is chosen only when source and target are opposite sides ("L"
                        // against "R"); equal sides, other values or nulls use the first axis.
                        if ((target == "L" && source == "R") || (target == "R" && source == "L"))
                        {
                            index = 1;
                        }
                    }
                }

                AxisCollection axes = values[2] as AxisCollection;
                // If the collection lacks the chosen index, null is returned rather than falling
                // back to the first axis.
                if (axes != null && axes.Count > index)
                {
                    return axes[index];
                }
            }

            return null;
        }

        /// <summary>
        /// ConvertBack (not implemented)
        /// </summary>
        /// <param name="value">The value</param>
        /// <param name="targetTypes">The target types</param>
        /// <param name="parameter">The parameter</param>
        /// <param name="culture">The culture</param>
        /// <returns>null</returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
