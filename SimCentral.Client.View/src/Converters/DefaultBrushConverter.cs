using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel;
using System.Windows.Media;
using Ixvoto.Utilities;

namespace SimCentral.Client.View.Converters
{
    /// <summary>
    /// Converts a set of values into a brush.
    /// The first value represents the Background color from the flowsheet data model.
    /// The second value represents the default background color.
    /// <remarks>
    /// The rules are:
    /// 1. If there's no Background color set in the FlowsheetWagon, use the default color.
    /// 2. There's a Background color from the FlowsheetWagon, which is later used verbatim.
    /// <para />
    /// This is different from how we Convert from the old Browse. In the Old Browse, a Background color
    /// from the FlowsheetWagon would've had a suffix "color", e.g. blackcolor, that our converter would
    /// have to remove. In this new case, we use the Background color as is, since SimCentral backend
    /// doesn't save the suffix "color".
    /// </remarks>
    /// </summary>
    public class DefaultBrushConverter : IMultiValueConverter
    {
        /// <summary>
        /// One shared BrushConverter serves every instance and call.
        /// </summary>
        private static readonly BrushConverter Converter = new BrushConverter();

        /// <summary>
        /// Convert
        /// </summary>
        /// <param name="values">values</param>
        /// <param name="targetType">targetType</param>
        /// <param name="parameter">parameter</param>
        /// <param name="culture">culture</param>
        /// <returns>SolidColorBrush.</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // UnsetValue appears while the first binding has not resolved yet; returning null
            // leaves the target without a brush instead of failing the string cast below.
            if (values[0] == DependencyProperty.UnsetValue)
            {
                return null;
            }

            // The cast throws if the first value is anything other than a string or null.
            var backgroundColor = (string)values[0];
            if (!string.IsNullOrEmpty(backgroundColor))
            {
                return GetColor(backgroundColor);
            }

            // An empty or null background passes the second value through unchanged, whatever its
            // type.
            return values[1];
        }

        /// <summary>
        /// can't convert back;
        /// </summary>
        /// <param name="value">value</param>
        /// <param name="targetTypes">targetTypes</param>
        /// <param name="parameter">parameter</param>
        /// <param name="culture">culture</param>
        /// <returns>null.</returns>
        /// <exception cref="NotImplementedException">nothing.</exception>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Not implemented");
        }

        private static SolidColorBrush GetColor(string color)
        {
            var clientInitialDataModel = DependencyContainer.ServiceProvider.GetService<IClientDataModel>();
            // The preference colour is parsed on every call and serves as the fallback when the
            // given colour string is not valid.
            var defaultValue = (SolidColorBrush)Converter.ConvertFromString(clientInitialDataModel.Preferences.BackgroundColor);
            return GetColor(color, defaultValue);
        }

        private static SolidColorBrush GetColor(string color, SolidColorBrush defaultColor)
        {
            var brush = (!String.IsNullOrWhiteSpace(color) && Converter.IsValid(color))
                ? (SolidColorBrush)Converter.ConvertFromString(color)
                : defaultColor;
            // Freezing makes the brush read-only and usable across threads; the shared default
            // brush is frozen here too.
            if (brush != null && brush.CanFreeze)
                brush.Freeze();
            return brush;
        }
    }
}
