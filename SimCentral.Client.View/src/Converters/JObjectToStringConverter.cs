using System;
using System.Globalization;
using System.Windows.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimCentral.Client.View.Converters
{
    /// <summary>
    /// Shows a JSON object (an item's status, as UI automation reads it) as its JSON text on one
    /// line; anything else as its own text.
    /// </summary>
    public class JObjectToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is JToken token ? token.ToString(Formatting.None) : value?.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
