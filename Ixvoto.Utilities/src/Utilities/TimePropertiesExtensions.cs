/*
 * Converts DateTime and TimeSpan values to and from invariant-culture strings, falling back to a
 * caller-supplied default whenever parsing fails.
 */
using System;
using System.Globalization;

namespace Ixvoto.Utilities.Utilities
{
    public static class TimePropertiesExtensions
    {
        /// <summary>
        /// Captured once when the class is initialized, not on each read.
        /// </summary>
        public static readonly DateTime DefaultDateTime = DateTime.Now.ToUniversalTime();
        public static readonly TimeSpan DefaultTimeSpan = TimeSpan.FromHours(8).Negate();

        public static string ToInvariantString(this DateTime @this)
        {
            return @this.ToString(CultureInfo.InvariantCulture);
        }

        public static string ToInvariantString(this TimeSpan @this)
        {
            // The "g" format omits a zero day part, e.g. 1 hour, 2 minutes and 3 seconds gives
            // "1:02:03".
            return @this.ToString("g", CultureInfo.InvariantCulture);
        }

        public static DateTime ParseInvariant(this string @this, DateTime defaultDateTime)
        {
            // Null, empty or unparsable input returns the default.
            if (!DateTime.TryParse(@this, CultureInfo.InvariantCulture, DateTimeStyles.None, out var time))
                time = defaultDateTime;
            return time;
        }

        public static DateTime ParseInvariantToUniversal(this string @this, DateTime defaultDateTime)
        {
            // Text with no offset is taken as UTC and the result is converted to UTC, so a time of
            // 10:00 with offset +02:00 becomes 08:00 UTC.
            if (!DateTime.TryParse(@this, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var time))
                time = defaultDateTime;
            return time;
        }

        public static TimeSpan ParseInvariant(this string @this, TimeSpan defaultTimeSpan)
        {
            // Null, empty or unparsable input returns the given default.
            if (!TimeSpan.TryParse(@this, CultureInfo.InvariantCulture, out var timeSpan))
                timeSpan = defaultTimeSpan;
            return timeSpan;
        }
    }
}
