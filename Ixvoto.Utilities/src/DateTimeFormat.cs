/*
 * Defines shared date and time format strings, plus an extension that formats a number of seconds
 * as an optional day count followed by hours, minutes, seconds and hundredths.
 */
namespace Ixvoto.Utilities
{
    public static class DateTimeFormat
    {
        public const string DateTmtFull1 =  "yyyy-MMM-dd-HH-mm-ss.ffff";
        public const string FullTimeFmt2 =  "yyyy MMM dd HH:mm:ss.ffff";
        public const string DateTimeFmt3 =  "yyyy-MM-dd HH:mm:ss.fff";
        public const string DateTimeFmt4 = "yyyyMMddHHmmss";
        public const string DateTimeFmtFull = "yyyy-MM-ddTHH:mm:ss.fffffffZ";
        public const string DateFmt1 = "yyyyMMdd";
        public const string TimeFmt12HourTrend = "HH:MM:SS";
        public const string TimeFmt12Hour = "hh:mm:ss";
        public const string TimeFmt24Hour = "HH:mm:ss";
        public const string TimeFmt24HourFull = "HH:mm:ss.ffff";

        /// <summary>
        /// Formats time that has number of days before time point. The format is dd hh:mm:ss.zz.
        /// </summary>
        /// <param name="time">Time value</param>
        /// <returns>Formatted time</returns>
        public static string FormatTime(this double time)
        {
            // Rounds the value to hundredths of a second. Each unit is then derived from the next
            // smaller one and reduced to its remainder. For example, 90061.256 gives 9006126
            // hundredths, which becomes 1 day, 01 hour, 01 minute and 01 second plus 26
            // hundredths, shown as "1 01:01:01.26".
            ulong ltime = (ulong)(time * 100.0 + 0.5);
            ulong sec = ltime / 100;
            ulong min = sec / 60;
            ulong hrs = min / 60;
            ulong day = hrs / 24;

            ltime -= sec * 100;
            sec -= min * 60;
            min -= hrs * 60;
            hrs -= day * 24;

            // Because day is unsigned, this branch runs only when day is 0. For example, 75.5
            // prints "00:01:15.50" with no day field.
            if (day <= 0)
            {
                return string.Format("{0:D2}:{1:D2}:{2:D2}.{3:D2}", hrs, min, sec, ltime);
            }
            else
            {
                return string.Format("{0} {1:D2}:{2:D2}:{3:D2}.{4:D2}", day, hrs, min, sec, ltime);
            }
        }
    }
}
