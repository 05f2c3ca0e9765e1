/*
 * Finds which changed attribute of an item message has a registered strategy, checking the item's
 * Strings keys first, then Bools, then Ints, and returning the first key that equals a strategy
 * key when case is ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NextGenServices.Contract.ISimSessionService.Messages;

namespace SimCentral.Server.Shared
{
    [System.CLSCompliant(false)]
    public static class UnitOfWorkStrategyShared
    {
        /// <summary>
        /// Doubles are never examined. On no match the result is null or empty, depending on which
        /// key sets existed, so callers test both.
        /// </summary>
        public static string GetDirtyItemProcessAttribute(ItemMsg dirtyItemMsg, ICollection<string> attributeStrategyKeys)
        {
            string dirtyItemAttribute = string.Empty;
            if (dirtyItemMsg.Strings != null && IsDirtyItemStrategyAttribute(
                    dirtyItemMsg.Strings.Keys, attributeStrategyKeys, out dirtyItemAttribute))
            {
                return dirtyItemAttribute;
            }

            if (dirtyItemMsg.Bools != null && IsDirtyItemStrategyAttribute(
                    dirtyItemMsg.Bools.Keys, attributeStrategyKeys, out dirtyItemAttribute))
            {
                return dirtyItemAttribute;
            }

            if (dirtyItemMsg.Ints != null)
            {
                IsDirtyItemStrategyAttribute(dirtyItemMsg.Ints.Keys, attributeStrategyKeys, out dirtyItemAttribute);
                return dirtyItemAttribute;
            }

            // Empty only when Strings and Bools were also null; otherwise the last failed lookup
            // left it null.
            return dirtyItemAttribute;
        }

        private static bool IsDirtyItemStrategyAttribute(
            ICollection<string> dirtyItemKeys,
            ICollection<string> attributeStrategyKeys,
            out string attribute)
        {
            bool result = false;

            // The returned key keeps the item's spelling: Strings key "Temp" against strategy key
            // "temp" returns "Temp".
            attribute = dirtyItemKeys.FirstOrDefault(key => attributeStrategyKeys.Any(
                key1 => key1.Equals(key, StringComparison.OrdinalIgnoreCase)));

            if (!string.IsNullOrEmpty(attribute))
            {
                result = true;
            }

            return result;
        }
    }
}
