/*
 * One-way WPF converter that turns a notification into display text. A bool parameter of true
 * gives a multi-line detail: the local update time, then one line per updated model with its name
 * and type. Any other parameter gives the model names joined by commas. Values that are not
 * notifications, or that have no model list, show "??".
 */
#nullable enable
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Ixvoto.Utilities;
using SimCentral.Client.ObveRo.Resources;
using SimCentral.Client.ObveRo.Service;

namespace SimCentral.Client.ObveRo.View
{
    public class NotificationDescriptionConverter : IValueConverter
    {
        public object Convert(object? value, Type targetType, object? parameter, CultureInfo? culture)
        {
            // Fallback text, returned when value is not a notification or its UpdatedModels is
            // null.
            string result = "??";
            if (value is IMelnovoNotification notification && notification.UpdatedModels != null)
            {
                var showDetail = false;
                // Only a boxed bool counts, so a string such as "True" passed as a XAML
                // ConverterParameter leaves showDetail false.
                if (parameter is bool)
                {
                    showDetail = (bool)parameter;
                }

                if (showDetail)
                {
                    var pooledStringBuilder = PooledStringBuilder.GetInstance();
                    pooledStringBuilder.Builder.AppendFormat(CultureInfo.CurrentCulture, "Updated : {0}", notification.Date.ToLocalTime()).AppendLine();
                    foreach (var model in notification.UpdatedModels)
                    {
                        pooledStringBuilder.Builder.AppendFormat(CultureInfo.CurrentCulture, "{0} ({1})", model.Name, model.Type).AppendLine();
                    }

                    result = pooledStringBuilder.ToStringAndFree();
                }
                else
                {
                    // For models named A and B this gives "A, B"; an empty model list gives an
                    // empty string.
                    result = string.Join(", ", notification.UpdatedModels.Select(e => e.Name));
                }
            }

            return result;
        }

        public object ConvertBack(object? value, Type targetType, object parameter, CultureInfo culture)
        {
            // Bindings that use this converter must be one-way, because converting back always
            // throws.
            throw new NotSupportedException();
        }
    }
}
