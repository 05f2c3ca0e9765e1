using System.Collections.Generic;

namespace Ixvoto.Utilities.Utilities
{
    public static partial class Extensions
    {
        /// <summary>
        /// The item after the given one, the first after the last (or when the item is not in the list).
        /// </summary>
        public static T GetNextItem<T>(this IList<T> items, T item)
        {
            return items[(items.IndexOf(item) + 1) % items.Count];
        }

        /// <summary>
        /// The item before the given one, the last before the first (or when the item is not in the list).
        /// </summary>
        public static T GetPreviousItem<T>(this IList<T> items, T item)
        {
            var index = items.IndexOf(item);
            return items[index <= 0 ? items.Count - 1 : index - 1];
        }
    }
}
