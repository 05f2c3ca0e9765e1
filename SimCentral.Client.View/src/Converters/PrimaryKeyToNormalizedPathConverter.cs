/*
 * Turns a primary key string into the short path shown in a variable keyword column. The grid
 * record passed as the converter parameter supplies a data context, and that context decides how
 * many trailing key levels to keep. Convert hands the key and record to GetNameFromPrimaryKey.
 * That method sends property-inspector and model-keyword contexts to GetNameFromTopObject, and
 * equation contexts to one of the two GetPrimaryKeyPathForKeywordViewModelV2 overloads. Any
 * unmatched case yields an empty string. ConvertBack turns an empty string back into null.
 */
using Infragistics.Windows.DataPresenter;
using Ixvoto.Utilities;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.ViewModel.KeywordView;
using SimCentral.Client.ViewModel.PropertyInspector;
using System;
using System.Globalization;
using System.Windows.Data;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.Interfaces;

namespace SimCentral.Client.View.Converters
{
    /// <summary>
    /// Represents the converter used for variable keyword column.
    /// </summary>
    public class PrimaryKeyToNormalizedPathConverter : IValueConverter
    {
        /// <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or empty input yields an empty string, not null.
            string returnVal = string.Empty;
            if (value != null)
            {
                string primaryKeyStr = value.ToString();
                if (!string.IsNullOrEmpty(primaryKeyStr))
                {
                    // The converter parameter must be the grid Record. The asserts require its
                    // DataPresenter and that presenter's DataContext, which selects the path rule
                    // below.
                    var record = (Record)parameter;
                    AssertUtilities.IsNotNull(record);
                    AssertUtilities.IsNotNull(record.DataPresenter);
                    AssertUtilities.IsNotNull(record.DataPresenter.DataContext);
                    returnVal = PrimaryKeyToNormalizedPathConverter.GetNameFromPrimaryKey(primaryKeyStr, record);
                }
            }

            return returnVal;
        }

        private static string GetNameFromPrimaryKey(string primaryKey, Record record)
        {
            string returnVal = string.Empty;
            object dataContext = record.DataPresenter.DataContext;
            var key = new PrimaryKey(primaryKey);
            // The property inspector branch applies only when a model is loaded. Otherwise, and
            // for any context not matched below, the result stays empty.
            if (dataContext is ModelPropertyInspectorViewModel propertyVm && propertyVm.Model != null)
            {
                returnVal = PrimaryKeyToNormalizedPathConverter.GetNameFromTopObject(key);
            }
            else if (dataContext is IKeywordViewItem item)
            {
                returnVal = PrimaryKeyToNormalizedPathConverter.GetPrimaryKeyPathForKeywordViewModel(item, key);
            }

            return returnVal;
        }

        private static string GetNameFromTopObject(PrimaryKey topObject)
        {
            // Prefers the last three levels and falls back to the last two when the three-level
            // suffix is empty.
            return !string.IsNullOrEmpty(topObject.GetPrimaryKeySuffix(3)) ? topObject.GetPrimaryKeySuffix(3) : topObject.GetPrimaryKeySuffix(2);
        }

        private static string GetPrimaryKeyPathForKeywordViewModel(IKeywordViewItem item, PrimaryKey key)
        {
            string returnVal = string.Empty;
            if (item != null)
            {
                if (item is ModelKeywordViewModel modelKeywordViewModel && modelKeywordViewModel.CurrentModel != null)
                {
                    returnVal = PrimaryKeyToNormalizedPathConverter.GetNameFromTopObject(key);
                }

                // This check is not chained to the model check above. When the item is also an
                // equation or equation element view model, this branch replaces that result.
                if (item is EquationKeywordViewModel equationKeywordViewModel)
                {
                    returnVal = PrimaryKeyToNormalizedPathConverter.GetPrimaryKeyPathForKeywordViewModelV2(equationKeywordViewModel, key);
                }
                else if (item is EquationElementKeywordViewModel equationElementKeywordViewModel)
                {
                    returnVal = PrimaryKeyToNormalizedPathConverter.GetPrimaryKeyPathForKeywordViewModelV2(equationElementKeywordViewModel, key);
                }
            }

            return returnVal;
        }

        private static string GetPrimaryKeyPathForKeywordViewModelV2(EquationElementKeywordViewModel equationElementKeywordViewModel, PrimaryKey key)
        {
            string returnVal = string.Empty;
            if (equationElementKeywordViewModel != null && equationElementKeywordViewModel.CurrentEquationElement != null)
            {
                // An owner whose original key has exactly three levels keeps two trailing original
                // levels; any other level count keeps three.
                if (equationElementKeywordViewModel.CurrentEquationElement.Owner.PrimaryKeyInfo.OriginalLevels.Count == 3)
                {
                    returnVal = key.GetOriginalPrimaryKeySuffix(2);
                }
                else
                {
                    returnVal = key.GetOriginalPrimaryKeySuffix(3);
                }
            }

            return returnVal;
        }

        private static string GetPrimaryKeyPathForKeywordViewModelV2(EquationKeywordViewModel keywordViewModel, PrimaryKey key)
        {
            string returnVal = string.Empty;
            if (keywordViewModel != null && keywordViewModel.CurrentEquation != null)
            {
                // Same rule as the element overload, but the level count is read from the current
                // equation itself instead of the element's owner.
                if (keywordViewModel.CurrentEquation.PrimaryKeyInfo.OriginalLevels.Count == 3)
                {
                    returnVal = key.GetOriginalPrimaryKeySuffix(2);
                }
                else
                {
                    returnVal = key.GetOriginalPrimaryKeySuffix(3);
                }
            }

            return returnVal;
        }

        /// <inheritdoc/>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Maps an empty string to null; any other value, including null, is returned
            // unchanged.
            if (value != null && string.IsNullOrEmpty(value.ToString()))
            {
                return null;
            }

            return value;
        }
    }
}
