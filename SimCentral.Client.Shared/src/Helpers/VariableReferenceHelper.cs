using System.Windows;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.Shared.Helpers
{
    /// <summary>
    /// Provides variable references from drag and drop data
    /// </summary>
    public static class VariableReferenceHelper //-V3060 - Public API
    {
        /// <summary>
        /// Gets the path of the given item relative to the flowsheet
        /// </summary>
        /// <param name="fullName">Full name of the item</param>
        /// <param name="flowsheet">The flowsheet from where the drag/drop occurred</param>
        /// <returns>Returns the relative path, or an empty string if the item is not inside the flowsheet</returns>
        public static string GetRelativePathToFlowsheet(this string fullName, ISimObject flowsheet)
        {
            var primaryKey = new PrimaryKey(fullName);

            // Items outside the flowsheet give an empty string instead of a path.
            if (!primaryKey.IsParent(flowsheet.PrimaryKeyInfo))
            {
                return string.Empty;
            }

            return primaryKey.GetRelativePath(flowsheet.PrimaryKeyInfo);
        }

        public static (string owningModelInfo, string variable)? GetReferenceData(string dragItemInfo, IFlowsheet flowsheet)
        {
            // The flowsheet is checked before the drag data, so a null flowsheet throws even when
            // dragItemInfo is empty.
            flowsheet.ThrowIfNullArgument("flowsheet");
            if (string.IsNullOrEmpty(dragItemInfo))
            {
                return null;
            }

            var itemInfo = DragDropService.ParseInfo(dragItemInfo);

            // An unparsable item or one the flowsheet cannot reach returns null rather than an
            // empty path.
            if(itemInfo == null || !DragDropService.CanBeAccessFromFlowsheet(itemInfo.Value.Item1, flowsheet))
            {
                return null;
            }

            // Item1 is the full item name and Item3 is its units. The name becomes the path
            // relative to the flowsheet.
            return (GetRelativePathToFlowsheet(itemInfo.Value.Item1, flowsheet), itemInfo.Value.Item3);
        }
    }
}
