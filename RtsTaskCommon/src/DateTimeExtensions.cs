/*
 * Replaces DateTime.MinValue with tick-zero UTC; other values pass through unchanged.
 */
namespace RtsTaskCommon
{
    using System;

    public static class DateTimeExtensions
    {
        public static DateTime ToUTCIfMinValue(this DateTime value) => value == DateTime.MinValue ? new DateTime(0, DateTimeKind.Utc) : value;
    }
}
