/*
 * Formats a UTC DateTime as short date and short time in the machine's local time zone, and parses
 * edited text back into a UTC DateTime for WPF bindings.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Ixvoto.Utilities.View.Converters
{

    /// <summary>
    /// Converts a DateTime in UTC to a String in the Local Time Zone.
    /// </summary>
    [ValueConversion(typeof(DateTime), typeof(String))]
    public class UtcDateTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            // The cast throws on any value that is not a DateTime, and a value whose Kind is
            // Unspecified is treated as UTC.
            DateTime localDateTime = TimeZoneInfo.ConvertTimeFromUtc((DateTime)value, TimeZoneInfo.Local);
            return string.Format(CultureInfo.CurrentCulture, "{0:d} {0:t}",localDateTime);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            // Text is read in the current culture as local time and then shifted to UTC; text that
            // cannot be parsed is handed back unchanged.
            if (DateTime.TryParse(value.ToString(), CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out DateTime convertedValue))
            {
                return TimeZoneInfo.ConvertTimeToUtc(convertedValue);
            }

            return value;
        }
    }
}
