/*
 * Collects general conversion, enum-name, culture and list-splitting helpers. ConvertType uses
 * Convert.ChangeType with the current culture, and SafeConvertType wraps it to return a fallback
 * when the conversion fails. Double-to-string conversion uses the invariant culture.
 * SetDefaultThreadCulture sets both the process-wide default culture and the calling thread's
 * culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace Ixvoto.Utilities
{
    public static class CommonUtilities
    {
        public static T ConvertType<T>(this object value)
        {
            // Parsing depends on the current culture, so the same string can give different
            // numbers on machines with different locales.
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.CurrentCulture);
        }

        public static string GetEnumSourceStrings<T>() where T : struct
        {
            AssertUtilities.IsTrue(typeof(T).IsEnum);

            // Returns the names joined by commas with no spaces, for example "Red,Green" for a
            // two-member enum.
            return string.Join(",", GetEnumNames(typeof(T)));
        }

        public static IEnumerable<string> GetEnumStrings(Type[] enumTypes)
        {
            AssertUtilities.IsNotNull(enumTypes);
            AssertUtilities.IsTrue(enumTypes.Length > 0);

            List<string> result = new List<string>();

            // ReSharper disable once PossibleNullReferenceException
            foreach (Type type in enumTypes)
            {
                result.AddRange(GetEnumNames(type));
            }

            return result;
        }

        public static string[] GetEnumNames(Type enumType)
        {
            AssertUtilities.IsNotNull(enumType);
            AssertUtilities.IsTrue(enumType.IsEnum);

            return Enum.GetNames(enumType);
        }

        public static T SafeConvertType<T>(object value)
        {
            return SafeConvertType(value, default(T));
        }

        /// <summary>
        /// Only format, cast and overflow failures fall back to defaultValue, and any other
        /// exception still propagates. A null value converted to a value type raises
        /// InvalidCastException, so it gets the default.
        /// </summary>
        public static T SafeConvertType<T>(this object value, T defaultValue)
        {
            try
            {
                return ConvertType<T>(value);
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
            {
                return defaultValue;
            }
        }

        public static string ConvertType(this double value)
        {
            // The "R" round-trip format keeps enough digits to parse back to the same double.
            return value.ToString("R", CultureInfo.InvariantCulture);
        }

        public static string ConvertType(this double value, string decimalPlaces)
        {
            // The second argument is used as a .NET format string, so "F2" turns 1.234 into
            // "1.23".
            return value.ToString(decimalPlaces, CultureInfo.InvariantCulture);
        }

        public static void SetDefaultThreadCulture(string name)
        {
            CultureInfo ci = CultureInfo.InvariantCulture;

            // A null or empty name selects the invariant culture. An unknown name makes
            // GetCultureInfo throw CultureNotFoundException.
            if (!string.IsNullOrEmpty(name))
            {
                ci = CultureInfo.GetCultureInfo(name);
            }

            // The process-wide defaults cover threads created afterwards. The thread assignments
            // below are still needed because an already running thread, including this one, keeps
            // its current culture.
            CultureInfo.DefaultThreadCurrentCulture = ci;
            CultureInfo.DefaultThreadCurrentUICulture = ci;

            Thread.CurrentThread.CurrentCulture = ci;
            Thread.CurrentThread.CurrentUICulture = ci;
        }

        /// <summary>
        /// Split splits a list into two lists based on a predicate
        /// </summary>
        /// <returns>The items that meet the predicate, followed by the items that do not.</returns>
        public static (List<T> First, List<T> Second) Split<T>(this List<T> source, Func<T, bool> predicate)
        {
            // The predicate runs twice per item, once in each pass, and both lists keep the source
            // order. For example, [1, 2, 3, 4] split on even gives ([2, 4], [1, 3]).
            List<T> list1 = source.Where(predicate).ToList();
            List<T> list2 = source.Where(x => !predicate(x)).ToList();
            
            // keep the order of the lists after split
            return (list1, list2);
        }
    }
}
