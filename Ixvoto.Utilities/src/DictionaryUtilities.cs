using System.Collections.Generic;
using System.Linq;

namespace Ixvoto.Utilities
{
    public static class DictionaryUtilities
    {
        /// <summary>
        /// Adds the entry unless the key is already there; true when it was added.
        /// </summary>
        public static bool TryAdd<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            if (dictionary.ContainsKey(key))
            {
                return false;
            }

            dictionary.Add(key, value);
            return true;
        }

        public static Dictionary<TKey, TValue> ToDictionary<TKey, TValue>(this IReadOnlyDictionary<TKey, TValue> dictionary)
        {
            return dictionary?.ToDictionary(pair => pair.Key, pair => pair.Value);
        }

        /// <summary>
        /// "label: key=value, key=value".
        /// </summary>
        public static string ToStringCommaDelimited<TValue>(string label, IDictionary<string, TValue> dictionary)
        {
            return label + ": " + string.Join(", ", dictionary.Select(pair => pair.Key + "=" + pair.Value));
        }

        /// <summary>
        /// The label, then one "key = value" line per entry.
        /// </summary>
        public static string ToStringNewLineDelimited<TValue>(string label, IDictionary<string, TValue> dictionary)
        {
            return EnumerableUtilities.ToStringNewLineDelimited(label, dictionary.Select(pair => pair.Key + " = " + pair.Value));
        }

        /// <summary>
        /// Adds the key and value as Dictionary.Add does: a key already present throws ArgumentException.
        /// </summary>
        /// <summary>
        /// Adds every pair of the other dictionary; a key already present takes the new value.
        /// </summary>
        public static void Add<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, IReadOnlyDictionary<TKey, TValue> items)
        {
            foreach (var item in items)
            {
                dictionary[item.Key] = item.Value;
            }
        }

        public static void Add<TKey, TValue>(this System.Collections.Concurrent.ConcurrentDictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            if (!dictionary.TryAdd(key, value))
            {
                throw new System.ArgumentException("An item with the same key has already been added.", nameof(key));
            }
        }

        /// <summary>
        /// Removes the key, as Dictionary.Remove does; false when it was not there.
        /// </summary>
        public static bool Remove<TKey, TValue>(this System.Collections.Concurrent.ConcurrentDictionary<TKey, TValue> dictionary, TKey key)
        {
            return dictionary.TryRemove(key, out _);
        }

        /// <summary>
        /// The value kept under a key equal to the given one ignoring case, or null.
        /// </summary>
        public static string KeysLike(this IReadOnlyDictionary<string, string> dictionary, string key)
        {
            return dictionary.FirstOrDefault(pair => string.Equals(pair.Key, key, System.StringComparison.OrdinalIgnoreCase)).Value;
        }

        /// <summary>
        /// Adds every entry of items; a key the dictionary already holds throws, as Add does.
        /// </summary>
        public static void Add<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, IEnumerable<KeyValuePair<TKey, TValue>> items)
        {
            foreach (KeyValuePair<TKey, TValue> item in items)
            {
                dictionary.Add(item.Key, item.Value);
            }
        }
    }

    public static class EnumerableUtilities
    {
        /// <summary>
        /// The label on the first line, then each item on its own indented line.
        /// </summary>
        public static string ToStringNewLineDelimited(string label, IEnumerable<string> items)
        {
            return label + System.Environment.NewLine + string.Join(System.Environment.NewLine, items.Select(item => "  " + item));
        }

        /// <summary>
        /// Splits an entry into key and value (foreach (var (key, value) in dictionary)), which net48's KeyValuePair lacks.
        /// </summary>
        public static void Deconstruct<TKey, TValue>(this KeyValuePair<TKey, TValue> entry, out TKey key, out TValue value)
        {
            key = entry.Key;
            value = entry.Value;
        }
    }
}
