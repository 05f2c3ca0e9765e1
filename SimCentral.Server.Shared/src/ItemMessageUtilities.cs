using System;
using System.Collections.Generic;
using System.Linq;

namespace SimCentral.Server.Shared
{
    /// <summary>
    /// A class to hold extensions methods for the ItemMessage Class
    /// </summary>
    public static class ItemMessageUtilities
    {
        /// <summary>
        /// The types of fake items that are stored in the ItemMessages
        /// </summary>
        public enum FakeItemType
        {
            /// <summary>
            /// Library item type
            /// </summary>
            Libraries,

            /// <summary>
            /// Uom Slates item type
            /// </summary>
            UomSlates,

            /// <summary>
            /// Uom item type
            /// </summary>
            Uom,

            /// <summary>
            /// Simulations item type
            /// </summary>
            Simulations,
        }

        /// <summary>
        /// Gets a value with a given key and increments returnValue by 1 if the value exists.
        /// </summary>
        /// <typeparam name="T">Type of value.</typeparam>
        /// <param name="msg">this item message.</param>
        /// <param name="value">value to get.</param>
        /// <param name="returnValue">the object to count usage of this method.</param>
        /// <returns>value</returns>
        public static T GetValue<T>(this IDictionary<string, T> msg, string value, ref int returnValue)
        {
            // The counter is incremented only on a hit, so after several calls it holds the number
            // of keys found.
            if (msg.TryGetValue(value, out var val))
            {
                returnValue++;
            }

            // On a miss this returns default(T), which for reference types is indistinguishable
            // from a stored null.
            return val;
        }

        /// <summary>
        /// Returns a value with the given key.
        /// </summary>
        /// <typeparam name="T">Type of value.</typeparam>
        /// <param name="msg">this item message.</param>
        /// <param name="value">value to get.</param>
        /// <returns>value or default(T) if cannot find value in collection</returns>
        public static T GetValue<T>(this IDictionary<string, T> msg, string value)
        {
            // The bool result is ignored; a missing key yields default(T).
            msg.TryGetValue(value, out var val);
            return val;
        }

        /// <summary>
        /// Remove all elements of the collection that match the predicate.
        /// </summary>
        /// <typeparam name="TKey">The type of the key.</typeparam>
        /// <typeparam name="TValue">The type of the value.</typeparam>
        /// <param name="dic">The dictionary to remove from.</param>
        /// <param name="predicate">the predicate to identify values to remove.</param>
        public static void RemoveAll<TKey, TValue>(this IDictionary<TKey, TValue> dic, Func<TKey, TValue, bool> predicate)
        {
            // Matching keys are collected into a list before anything is removed, because removing
            // while enumerating Keys would invalidate the enumeration.
            var keysToRemove = dic.Keys.Where(k => predicate(k, dic[k])).ToList();
            foreach (var k in keysToRemove)
            {
                dic.Remove(k);
            }
        }
    }
}
