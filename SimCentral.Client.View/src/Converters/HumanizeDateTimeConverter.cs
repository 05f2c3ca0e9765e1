using System;
using System.Globalization;
using System.Windows.Data;
using Humanizer;
using Humanizer.Localisation;

namespace SimCentral.Client.View.Converters
{
    /// <summary>
    /// This is a converter to humanize the date time to users comfortable reading terms, Example
    /// "few seconds ago, 'n' hours ago, etc.".
    /// </summary>
    public class HumanizeDateTimeConverter : IValueConverter
    {
        /// <summary>
        /// Never assigned, so it keeps default(DateTime); that value marks a date that was never
        /// set and shows as empty.
        /// </summary>
        public static readonly DateTime DefaultDateTime;

        /// <inheritdoc />
        /// <summary>
        /// This converts the datetime value as it should be displayed on the UI.
        /// </summary>
        /// <param name="value">DateTime value.</param>
        /// <param name="targetType">Not used.</param>
        /// <param name="parameter">Not used.</param>
        /// <param name="culture">Not used.</param>
        /// <returns>The humanized version of the datetime.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is DateTime)
            {
                var dateTimeValue = (DateTime)value;
                if (dateTimeValue == DefaultDateTime)
                {
                    return string.Empty;
                }

                // Compared with local time, so the value is expected in local time; a future value
                // gives a negative span.
                TimeSpan diff = DateTime.Now - dateTimeValue;
                // Seconds is the smallest unit, so the text never descends to milliseconds; the
                // wording is fixed English.
                return string.Format(CultureInfo.InvariantCulture, "Data refreshed {0} ago", diff.Humanize(minUnit: TimeUnit.Second));
            }

            return null;
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
