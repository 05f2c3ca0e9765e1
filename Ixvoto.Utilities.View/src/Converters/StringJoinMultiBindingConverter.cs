using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Ixvoto.Utilities.View.Converters
{
    /// <summary>
    /// Joins the bound values' texts with the converter parameter as the separator (a table header's tooltip:
    /// the model's type and description, one a line); values that are not set are left out.
    /// </summary>
    public class StringJoinMultiBindingConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var texts = (values ?? new object[0])
                .Where(value => value != null && value != System.Windows.DependencyProperty.UnsetValue)
                .Select(value => System.Convert.ToString(value, culture))
                .Where(text => !string.IsNullOrEmpty(text));
            return string.Join(parameter as string ?? string.Empty, texts);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
