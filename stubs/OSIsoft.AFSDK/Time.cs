// Stand-in for the OSIsoft AF SDK (OSIsoft.AFSDK.dll), namespace OSIsoft.AF.Time: points in time
// (kept in UTC; a DateTime of unspecified kind is taken as local time), time ranges and spans.
using System;

namespace OSIsoft.AF.Time
{
    public struct AFTime
    {
        private AFTime(DateTime utcTime)
        {
            UtcTime = utcTime;
        }

        public static AFTime MinValue { get; } = new AFTime(DateTime.SpecifyKind(DateTime.MinValue, DateTimeKind.Utc));

        public static AFTime MaxValue { get; } = new AFTime(DateTime.SpecifyKind(DateTime.MaxValue, DateTimeKind.Utc));

        public DateTime UtcTime { get; }

        public static implicit operator AFTime(DateTime time) => new AFTime(time.Kind == DateTimeKind.Utc ? time : time.ToUniversalTime());

        public static implicit operator DateTime(AFTime time) => time.UtcTime;
    }

    public class AFTimeRange
    {
        public AFTimeRange(AFTime startTime, AFTime endTime)
        {
            StartTime = startTime;
            EndTime = endTime;
        }

        public AFTime StartTime { get; }

        public AFTime EndTime { get; }
    }

    public class AFTimeSpan
    {
        public AFTimeSpan(TimeSpan duration)
        {
            Duration = duration;
        }

        internal TimeSpan Duration { get; }
    }
}
