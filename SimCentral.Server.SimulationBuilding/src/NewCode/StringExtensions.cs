using System;
using System.Globalization;

namespace NewCode
{
    /// <summary>
    /// String related extensions
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Returns value between charaters passed in.
        /// </summary>
        /// <param name="value">Value to process.</param>
        /// <param name="start">The begin character.</param>
        /// <param name="end">The end character.</param>
        /// <returns>The value in between the characters.</returns>
        public static string GetExpressionBetweenBrackets(this string value, string start, string end)
        {
            string val = string.Empty;

            if (value == null) return val;

            // Both markers are searched from the end and ignore case. For example, "x(abc)" with
            // "(" and ")" gives s=1, e=5, evalstart=2, len=3, which is "abc".
            int s = value.LastIndexOf(start, StringComparison.OrdinalIgnoreCase);
            int e = value.LastIndexOf(end, StringComparison.OrdinalIgnoreCase);

            // A missing marker, an end before the start, or nothing in between all return an empty
            // string, never null.
            if (s == -1 || e == -1) return val;

            int evalstart = s + start.Length;
            if (evalstart >= e) return val;

            int len = e - evalstart;
            val = value.Substring(evalstart, len);

            return val;
        }

        /// <summary>
        /// Returns value before character passed in
        /// </summary>
        /// <param name="value">Value to process.</param>
        /// <param name="start">The begin character.</param>
        /// <returns>The value relative to charater.</returns>
        public static string BeforeChar(this string value, char start)
        {
            string val = string.Empty;

            // The first occurrence is used. When the character is absent the result is empty.
            int s = value.IndexOf(start);

            if (s == -1) return val;

            val = value.Substring(0, s);

            return val;
        }

        /// <summary>
        /// Returns value after character passed in
        /// </summary>
        /// <param name="value">Value to process.</param>
        /// <param name="end">The end character.</param>
        /// <returns>The value relative to charater.</returns>
        public static string AfterChar(this string value, char end)
        {
            string val = string.Empty;

            // The last occurrence is used. When the character is absent the result is empty.
            int e = value.LastIndexOf(end);

            if (e == -1) return val;

            // check for end of string
            if ((e + 1) >= value.Length) return val;

            val = value.Substring(e + 1);

            return val;
        }

        /// <summary>
        /// Parse the string and convert to an integer
        /// </summary>
        /// <param name="number">The number value - as a string</param>
        /// <returns>The number value as integer</returns>
        public static int ToInt(this string number)
        {
            // Parses with the current culture. Bad input throws FormatException and values beyond
            // the int range throw OverflowException.
            return int.Parse(number, NumberStyles.Integer, CultureInfo.CurrentCulture.NumberFormat);
        }

        /// <summary>
        /// Extension to truncate end of array variable element to just the array variable name (with out index)
        /// </summary>
        /// <param name="value">Value to process</param>
        /// <returns>The array variable name with out index</returns>
        public static string TruncateArrayVariableParameterElementIndexName(this string value)
        {
            // Null, empty, or values that do not end in ']' are returned unchanged.
            if (string.IsNullOrEmpty(value) || value[value.Length - 1] != ']')
                return value;

            // Cuts at the last '[', so "a[1][2]" becomes "a[1]".
            return value.Substring(0, value.LastIndexOf('['));
        }
    }
}
