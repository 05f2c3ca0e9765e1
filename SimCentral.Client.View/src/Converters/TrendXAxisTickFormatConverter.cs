using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Ixvoto.Utilities;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Helpers;

namespace SimCentral.Client.View.Converters
{
    /// <summary>
    /// This converter will convert the trend line's x-axis tick format
    /// from seconds to hh:mm:ss based on the selection of app settings.
    /// </summary>
    public class TrendXAxisTickFormatConverter : IMultiValueConverter
    {
        /// <summary>
        /// Converts the tick value from the control's time scale into seconds.
        /// </summary>
        private readonly IUomConverter genericConverter;

        private static string HoursMinuteSecondConfig => CommonConstants.TrendTickFormat.HoursMinutesSeconds.StringValueOf();

        public TrendXAxisTickFormatConverter()
            : this(DependencyContainer.ServiceProvider.GetService<IUomConverter>())
        {
        }

        public TrendXAxisTickFormatConverter(IUomConverter genericConverter)
        {
            this.genericConverter = genericConverter;
        }

        /// <summary>
        /// Converts the x-axis tick value.
        /// </summary>
        /// <param name="values">
        /// Contains the label value and application setting configuration format.
        /// </param>
        /// <param name="targetType">Not used.</param>
        /// <param name="parameter">Not used.</param>
        /// <param name="culture">Not used.</param>
        /// <returns>converted string value of the label to display.</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Ensure axis label or format is not null
            if (values[0] == null || values[1] == null || values[1] == DependencyProperty.UnsetValue)
            {
                return string.Empty;
            }

            // Convert the axis label if format is hh:mm:ss specified.
            if (values[1] != null && (string)values[1] == HoursMinuteSecondConfig)
            {
                // Time scale will be seconds as it is the finest time scale possible therefore
                // changing the control time scale will adjust the tick value accordingly
                var positionTimeScale = "s";
                // A null scale keeps seconds as the default, so the value is taken as already
                // being seconds.
                if (values[2] != null && values[2] != DependencyProperty.UnsetValue)
                {
                    positionTimeScale = (string)values[2];
                }

                double axisLabelInDouble = System.Convert.ToDouble(
                    values[0],
                    CultureInfo.CurrentCulture);

                // Convert to seconds so the value fits TimeSpan.FromSeconds; for example 2 in
                // scale "min" gives 120, shown as 00:02:00.
                var axisLabelInSecs = this.genericConverter.Convert(
                    "s",
                    positionTimeScale,
                    "Time",
                    axisLabelInDouble);

                // Truncated to whole seconds; the hh part wraps at 24 hours because days are not
                // shown, so 90000 s displays as 01:00:00.
                string formattedTime = TimeSpan.FromSeconds((int)axisLabelInSecs).ToString(@"hh\:mm\:ss", CultureInfo.CurrentCulture);

                return formattedTime;
            }

            // Other formats round the tick to two decimals in the current culture, for example
            // 3.14159 becomes 3.14.
            return System.Math.Round(System.Convert.ToDouble(values[0], CultureInfo.CurrentCulture), 2).ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// ConvertBack is not supported as of yet.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="targetTypes">The target types.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Not implemented");
        }
    }
}
