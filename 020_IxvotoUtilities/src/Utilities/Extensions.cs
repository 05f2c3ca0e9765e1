using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using Ixvoto.Utilities.Logging;

namespace Ixvoto.Utilities.Utilities
{
    /// <summary>
    /// Argument checks and small helpers on common types.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Throws ArgumentNullException for parameterName when value is null.
        /// </summary>
        public static void ThrowIfNullArgument<T>(this T value, string parameterName, string message = null)
        {
            if (value == null)
            {
                throw string.IsNullOrEmpty(message)
                    ? new ArgumentNullException(parameterName)
                    : new ArgumentNullException(parameterName, message);
            }
        }

        /// <summary>
        /// Throws ArgumentNullException for a null string and ArgumentException for an empty one.
        /// </summary>
        public static void ThrowIfStringNullOrEmptyArgument(this string value, string parameterName, string message = null)
        {
            value.ThrowIfNullArgument(parameterName, message);
            if (value.Length == 0)
            {
                throw new ArgumentException(string.IsNullOrEmpty(message) ? "The string is empty." : message, parameterName);
            }
        }

        public static bool IsNullOrEmpty(string value)
        {
            return string.IsNullOrEmpty(value);
        }

        public static bool IsInfinityOrNan(this double value)
        {
            return double.IsNaN(value) || double.IsInfinity(value);
        }

        /// <summary>
        /// Appends the items that the list does not hold yet, each once.
        /// </summary>
        public static void AddRangeUnique<T>(this List<T> list, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                if (!list.Contains(item))
                {
                    list.Add(item);
                }
            }
        }

        public static StringBuilder AppendLineIfNotNullOrEmpty(this StringBuilder builder, string value)
        {
            return string.IsNullOrEmpty(value) ? builder : builder.AppendLine(value);
        }

        /// <summary>
        /// Index of the first equal item, or -1.
        /// </summary>
        public static int GetIndexOf<T>(this IReadOnlyList<T> list, T item)
        {
            var comparer = EqualityComparer<T>.Default;
            for (int i = 0; i < list.Count; i++)
            {
                if (comparer.Equals(list[i], item))
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// The value for the key; a missing key is logged as an error, with the context, before
        /// KeyNotFoundException is thrown.
        /// </summary>
        public static TValue GetValueWithLogging<TKey, TValue>(this IReadOnlyDictionary<TKey, TValue> dictionary, TKey key, string context = null)
        {
            if (dictionary.TryGetValue(key, out var value))
            {
                return value;
            }

            var message = string.Format("Key '{0}' not found{1}.", key, context == null ? string.Empty : " in " + context);
            LogUtilities.LogError(message);
            throw new KeyNotFoundException(message);
        }

        public static bool TryGetFirstKeyWithValue<TKey, TValue>(this IReadOnlyDictionary<TKey, TValue> dictionary, TValue value, out TKey key)
        {
            var comparer = EqualityComparer<TValue>.Default;
            foreach (var pair in dictionary.Where(pair => comparer.Equals(pair.Value, value)))
            {
                key = pair.Key;
                return true;
            }

            key = default;
            return false;
        }

        public static T CompileEx<T>(this Expression<T> expression)
        {
            return expression.Compile();
        }
    }
}
