using System;
using System.Globalization;
using System.Windows.Data;

namespace SimCentral.Client.View.Converters
{
    /// <summary>
    /// - Adding white color wrapper that Latex supports for dark theme.
    /// - Wihout this treatment, Latex forces its own black font which is very not visible in dark theme.
    /// </summary>
    public class LatexThemeConverter : IValueConverter
    {
        /// <summary>
        /// The formula is fixed at construction; only the theme comes from the binding.
        /// </summary>
        private readonly string formula;

        public LatexThemeConverter(string formula)
        {
            this.formula = formula;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The theme must be a string or null; any other type throws on the cast.
            var userTheme = (string) value;

            // Only the exact, case-sensitive theme name "Dark" wraps the formula.
            var isDarkTheme = "Dark" == userTheme;
            // Example: "x^2" becomes "\color{white}{x^2}" in the dark theme.
            var wrappedFormula = isDarkTheme ? @"\color{white}{" + formula + "}" : formula;

            return wrappedFormula;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
