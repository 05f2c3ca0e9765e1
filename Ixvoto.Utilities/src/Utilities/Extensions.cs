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
    public static partial class Extensions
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

        /// <summary>
        /// At most maxLength characters: the first ones, or with truncateFront the last ones.
        /// </summary>
        public static string Truncate(this string value, int maxLength, bool truncateFront = false)
        {
            if (value == null || value.Length <= maxLength)
            {
                return value;
            }

            return truncateFront ? value.Substring(value.Length - maxLength) : value.Substring(0, maxLength);
        }

        /// <summary>
        /// Indexes of the values whose magnitude exceeds the tolerance, largest first, at most
        /// maxCount of them; greaterThanMax counts those left out beyond maxCount, and
        /// indexOfLargest is the first index returned (-1 if none).
        /// </summary>
        public static IEnumerable<int> SortByAbsoluteValue(this IReadOnlyList<double> values, int maxCount, double tolerance, out int indexOfLargest, out int greaterThanMax)
        {
            var sorted = Enumerable.Range(0, values.Count)
                                   .Where(i => Math.Abs(values[i]) > tolerance || double.IsNaN(values[i]))
                                   .OrderByDescending(i => double.IsNaN(values[i]) ? double.PositiveInfinity : Math.Abs(values[i]))
                                   .ToList();
            greaterThanMax = Math.Max(0, sorted.Count - maxCount);
            indexOfLargest = sorted.Count > 0 ? sorted[0] : -1;
            return sorted.Take(maxCount);
        }

        public static T CompileEx<T>(this Expression<T> expression)
        {
            return expression.Compile();
        }

        /// <summary>
        /// Throws ArgumentNullException for parameterName when value is null (called on the
        /// object that checks its argument).
        /// </summary>
        public static void ThrowIfNullArgument(this object owner, object value, string parameterName)
        {
            value.ThrowIfNullArgument(parameterName);
        }
    }
}
