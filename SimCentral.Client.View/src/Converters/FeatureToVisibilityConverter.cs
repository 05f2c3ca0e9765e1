/*
 * Maps an experimental feature name, passed as the converter parameter, to Visible when that
 * feature is on and to Collapsed otherwise. The bound value is ignored, and a leading '!' on the
 * name inverts the result.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Ixvoto.Utilities;

namespace SimCentral.Client.View.Converters
{
    public class FeatureToVisibilityConverter : IValueConverter
    {
        private readonly IExperimentalFeatures experimentalFeatures;

        /// <summary>
        /// Used when the converter is created from XAML, where no argument can be passed; the
        /// feature service comes from the shared service container.
        /// </summary>
        public FeatureToVisibilityConverter() {
            experimentalFeatures = DependencyContainer.ServiceProvider.GetService<IExperimentalFeatures>();
        }

        public FeatureToVisibilityConverter(IExperimentalFeatures experimentalFeatures) {
            this.experimentalFeatures = experimentalFeatures;
        }      

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            var feature = (string)parameter;
            // Example: the parameter "!Trends" drops the '!' to look up "Trends", then inverts, so
            // an enabled feature gives Collapsed.
            var showWhenTrue = !StringUtilities.StartsWith(feature, '!');
            if (!showWhenTrue) {
                feature = feature.Substring(1);
            }
            var isExperimentalOn = experimentalFeatures.IsExperimentalFeatureOn(feature);

            if (!showWhenTrue) {
                isExperimentalOn = !isExperimentalOn;
            }
                                
            return isExperimentalOn ? Visibility.Visible : Visibility.Collapsed;
        }        

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotSupportedException();
        }
    }
}
