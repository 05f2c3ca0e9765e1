using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace SimCentral.Client.View.Converters
{
    /// <summary>
    /// This converter takes a string and convert it into a color
    /// returns null when no conversion could be performed.
    /// </summary>
    public class StringToBrushConverter : IValueConverter
    {
        public Brush DefaultBrush { get; set; }

        /// <inheritdoc />
        /// <remarks>
        /// Does a minimalistic conversion right now, to improve in the future.
        /// </remarks>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var str = value;

            // Null or empty input gives DefaultBrush, which is null unless set.
            if (str == null || string.IsNullOrEmpty(str.ToString()))
            {
                return DefaultBrush;
            }

            // Unknown colour strings give null, as does a null result below.
            object color;
            try
            {
                color = ColorConverter.ConvertFromString(str.ToString());
            }
            catch (FormatException)
            {
                return null;
            }
            if (color == null)
            {
                return null;
            }

            // A new unfrozen brush is built on every call.
            return new SolidColorBrush((Color)color);
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // An empty string goes back as null, anything else unchanged.
            if (value != null && string.IsNullOrEmpty(value.ToString()))
            {
                return null;
            }

            return value;
        }
    }
}
