using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.Shared.Helpers
{
    /// <summary>
    /// Reads what a drag of a simulation item carries as text: the item's full name, its kind
    /// ("scalar" for a single value) and its value as shown, separated by '|'
    /// ("Sim::S1.Feed.T|scalar|25.0"); the value is last, so it may hold the separator.
    /// </summary>
    public static class DragDropService
    {
        public const char Separator = '|';

        /// <summary>
        /// The parts of a drag's text, or null when it is not the text of an item.
        /// </summary>
        public static (string owningModelInfo, string type, string value)? ParseInfo(string dragItemInfo)
        {
            var parts = dragItemInfo?.Split(new[] { Separator }, 3);
            if (parts == null || parts.Length != 3 || parts[0].Length == 0)
            {
                return null;
            }

            return (parts[0], parts[1], parts[2]);
        }

        /// <summary>
        /// Whether the item (named by its full name, or by a drag's text) lies inside the flowsheet.
        /// </summary>
        public static bool CanBeAccessFromFlowsheet(this string itemInfo, IFlowsheet flowsheet)
        {
            var fullName = itemInfo?.Split(Separator)[0];
            return !string.IsNullOrEmpty(fullName) && flowsheet != null && new PrimaryKey(fullName).IsParent(flowsheet.PrimaryKeyInfo);
        }
    }
}
