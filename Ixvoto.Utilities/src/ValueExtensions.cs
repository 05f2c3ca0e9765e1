using System;

namespace Ixvoto.Utilities
{
    public static class ValueExtensions
    {
        /// <summary>
        /// Equal within the tolerance, taken relative to the larger magnitude when that exceeds 1.
        /// </summary>
        public static bool IsCloseTo(this double value, double other, double tolerance = 1e-10)
        {
            return value.Equals(other)
                   || Math.Abs(value - other) <= tolerance * Math.Max(1.0, Math.Max(Math.Abs(value), Math.Abs(other)));
        }

        /// <summary>
        /// The part after the prefix; the whole string when it does not start with it.
        /// </summary>
        public static string StringRight(this string value, string prefix)
        {
            return value.StartsWith(prefix, StringComparison.Ordinal) ? value.Substring(prefix.Length) : value;
        }

        /// <summary>
        /// Within the bounds, both included.
        /// </summary>
        public static bool IsBetween(this double value, double lower, double upper)
        {
            return value >= lower && value <= upper;
        }
    }
}
