using System.Linq;

using NextGenServices.Contract.ISimSessionService.Messages;

namespace SimCentral.Server.Shared
{
    /// <summary>
    /// This Represents the unit of work to be validated
    /// </summary>
    public static class UnitOfWorkValidator
    {
        /// <summary>
        /// Graphical update indicator constant.
        /// </summary>
        private const string GraphicalUpdateIndicator = "GD:";

        /// <summary>
        /// Sequence id.
        /// </summary>
        private const string SequenceId = "SequenceId";

        /// <summary>
        /// Open model validation command.
        /// </summary>
        internal const string OpenModelValidationCommand = "Validation";

        /// <summary>
        /// Expand action.
        /// </summary>
        private const string ExpandAction = "Expand";

        /// <summary>
        /// Bank search command suffix.
        /// </summary>
        private const string BankSearchCommandSuffix = "SearchOrder";

        /// <summary>
        /// Checks if the <see paramref="work"/> is a graphical update.
        /// </summary>
        /// <param name="work">Work that <see cref="SimCentralService"/> must evaluate.</param>
        /// <returns>True if <see paramref="work"/> is a graphical update, false otherwise.</returns>
        public static bool IsGraphicalUpdate(UnitOfWorkMsg work)
        {
            // Only model-level work can be graphical. Any other ItemType gives false.
            bool result = false;

            if (work is null || work.ItemType != "Model")
            {
                return result;
            }

            ItemMsg[] items = null;

            // DirtyItems takes priority. NewItems are checked only when there are no dirty items.
            if (work.DirtyItems is { Length: > 0 })
            {
                items = work.DirtyItems;
            }
            else if (work.NewItems is { Length: > 0 })
            {
                items = work.NewItems;
            }

            if (items == null) return false;

            // One item of a graphical type is enough to mark the whole unit as graphical.
            if (items.Any(w => w.ItemType is "GraphicalObject" or "VariableReference" or "Shape"))
            {
                result = true;
            }
            else
            {
                // Only the first item's keys are checked for the "GD:" prefix, which is compared
                // ignoring case.
                if (items[0].Doubles != null)
                {
                    if (items[0].Doubles.Any(
                            d => d.Key.StartsWith(GraphicalUpdateIndicator, System.StringComparison.OrdinalIgnoreCase)))
                    {
                        result = true;
                        return result;
                    }
                }

                if (items[0].Strings != null)
                {
                    if (items[0].Strings.Any(
                            s => s.Key.StartsWith(GraphicalUpdateIndicator, System.StringComparison.OrdinalIgnoreCase)))
                    {
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Checks if the <see paramref="work"/> is a model icon reorder update in a library.
        /// </summary>
        /// <param name="work">Work that <see cref="SimCentralService"/> must evaluate.</param>
        /// <returns>True if <see paramref="work"/> is a model icon reorder update, false otherwise.</returns>
        public static bool IsModelIconReorderUpdateInLib(this UnitOfWorkMsg work)
        {
            bool result = false;
            // Only a library change whose first dirty item is a Model or FluidType carrying a
            // SequenceId int counts as a reorder.
            if (work is {DirtyItems.Length: > 0} && work.ItemType == "Library")
            {
                string itemType = work.DirtyItems[0].ItemType;
                if ((itemType == "Model" || itemType == "FluidType") && work.DirtyItems[0].Ints is {Count: > 0} &&
                    work.DirtyItems[0].Ints.ContainsKey(SequenceId))
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Checks the work items contains a message that does not require a compile.
        /// </summary>
        /// <param name="work">Work that <see cref="SimCentralService"/> must evaluate.</param>
        /// <returns>True if <see paramref="work"/> contains a message that does not require a compile, false otherwise.</returns>
        public static bool HasMsgThatDoesNotRequireCompile(UnitOfWorkMsg work)
        {
            // This only applies when there is exactly one dirty item. Any other count needs a
            // compile.
            if (work is { DirtyItems.Length: 1 })
            {
                if (HasValidationCommand(work.DirtyItems) || HasExpandBankSearchCommand(work.ItemType, work.DirtyItems))
                {
                    return true;
                }
            }

            return false;
        }

        private static bool HasValidationCommand(ItemMsg[] dirtyItems)
        {
            // The key comparison is exact and case-sensitive, unlike the other checks here.
            return dirtyItems[0].Strings != null && dirtyItems[0].Strings.Any(
                       s => s.Key == OpenModelValidationCommand);
        }

        private static bool HasExpandBankSearchCommand(string workItemType, ItemMsg[] dirtyItems)
        {
            // A null Name on the item would throw here.
            if (workItemType == "FluidType" && dirtyItems[0].Bools != null &&
                dirtyItems[0].Name.EndsWith(BankSearchCommandSuffix, System.StringComparison.OrdinalIgnoreCase))
            {
                return dirtyItems[0].Bools.Any(s => s.Key.Equals(ExpandAction, System.StringComparison.OrdinalIgnoreCase));
            }

            return false;
        }

        /// <summary>
        /// Checks if the <see cref="work" /> has only dirty items.
        /// A dirty item is an item in a model/ library that has changed
        /// since the last time the model/ library was loaded.
        /// A new or removed item is an item in a model/ library that has
        /// been added or removed since the last time the model/ library
        /// was loaded.
        /// Dirty items only require the item to be analyzed where as new
        /// and removed items also require a full compile.
        /// </summary>
        /// <param name="work">
        /// Work [Unit of Work Message] that <see cref="SimCentralService"/> must evaluate.
        /// </param>
        /// <returns>
        /// True if <see cref="work"/> has only dirty items, false otherwise.
        /// </returns>
        public static bool HasOnlyDirtyItems(UnitOfWorkMsg work)
        {
            // Any non-null NewItems or RemovedItems array, even an empty one, means the work is
            // not dirty-only. A null work throws.
            if (work.NewItems != null || work.RemovedItems != null)
            {
                return false;
            }

            return work.DirtyItems is { Length: > 0 };
        }
    }
}
