using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using SimCentral.Client.ViewModel.ModelEditor;
using SimCentral.Client.ViewModel.Base;

namespace SimCentral.Client.View.Converters
{
    /// <summary>
    /// Converter for Condition item in ModelEditor To Tooltip.
    /// </summary>
    public class ConditionItemToTooltipConverter : IMultiValueConverter
    {
        /// <summary>
        /// Convert
        /// </summary>
        /// <param name="values">Condition Name string and ModelEditorViewModel</param>
        /// <param name="targetType">targetType</param>
        /// <param name="parameter">parameter</param>
        /// <param name="culture">culture</param>
        /// <returns>Tool tip string.</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // values[0] must be non-null, since ToString is called on it before any check; an
            // empty name yields UnsetValue so the binding falls back to its own default.
            string conditionName = values[0].ToString();
            if (!string.IsNullOrEmpty(conditionName))
            {
                ModelEditorViewModel modelEditorViewModel = values[1] as ModelEditorViewModel;
                // Names match case-insensitively and the first match wins, so two conditions
                // differing only in case share one tooltip.
                EditorBaseConditionViewModel condition = modelEditorViewModel?.ModelEditorConditions.FirstOrDefault(c => c.Name.Equals(conditionName, StringComparison.OrdinalIgnoreCase));
                if (condition == null)
                {
                    // A missing view model or unknown name gives null, which shows no tooltip,
                    // unlike the UnsetValue returned for an empty name.
                    return null;
                }

                return GetTooltipMessage(condition);
            }

            return DependencyProperty.UnsetValue;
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
            throw new NotImplementedException();
        }

        private static string GetTooltipMessage(EditorBaseConditionViewModel condition)
        {
            // The description goes on its own line above the expression; with no description only
            // the expression is shown.
            if (!string.IsNullOrEmpty(condition.Description))
            {
                return $"{condition.Description}\n{condition.Expression}";
            }

            return condition.Expression;
        }
    }
}
