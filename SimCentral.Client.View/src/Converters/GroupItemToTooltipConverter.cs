using System;
using System.Globalization;
using System.Windows.Data;
using Infragistics.Windows.DataPresenter;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.View.MiniInspector;

namespace SimCentral.Client.View.Converters
{
    /// <summary>
    /// This converter converts a group item to a tooltip
    /// for example a group item can be model or equipment.
    /// </summary>
    public class GroupItemToTooltipConverter : IValueConverter
    {
        /// <summary>
        /// Converts.
        /// </summary>
        /// <param name="value">value</param>
        /// <param name="targetType">targetType</param>
        /// <param name="parameter">parameter</param>
        /// <param name="culture">culture</param>
        /// <returns>tooltip text.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything other than a group record with children yields an empty tooltip.
            string returnVal = string.Empty;
            var groupRecord = value as GroupByRecord;
            if (groupRecord?.ChildRecords.Count > 0)
            {
                // Only the first child is read, so every item in a group is taken to share the
                // same group data; a child that is not an IGroupable gives an empty tooltip.
                var varParamDataItem = (groupRecord.ChildRecords[0] as DataRecord)?.DataItem as IGroupable;
                returnVal = GroupItemToTooltipConverter.GetVarParamGroupTooltip(varParamDataItem);
            }

            return returnVal;
        }

        /// <summary>
        /// can't convert back;
        /// </summary>
        /// <param name="value">value</param>
        /// <param name="targetType">targetType</param>
        /// <param name="parameter">parameter</param>
        /// <param name="culture">culture</param>
        /// <returns>nothing.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Creates a tooltip for the group.
        /// </summary>
        /// <param name="varParamDataItem">varParamDataItem</param>
        /// <returns>Tooltip string.</returns>
        public static string GetVarParamGroupTooltip(IGroupable varParamDataItem)
        {
            // Null input gives an empty string rather than the no-group text.
            if (varParamDataItem is null)
                return string.Empty;

            // Order of preference: the model group description, then the group name, then the
            // no-group resource text.
            string returnVal = varParamDataItem.ModelGroupDescription;
            if (string.IsNullOrEmpty(returnVal))
            {
                returnVal = string.IsNullOrEmpty(varParamDataItem.Group) ? MiniInspectorResources.NoGroupTooltip : varParamDataItem.Group;
            }

            return returnVal;
        }
    }
}
