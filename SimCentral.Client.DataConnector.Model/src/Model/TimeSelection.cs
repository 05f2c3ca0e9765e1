/*
 * Holds a start time in UTC and an optional span, together with the zone and culture used to show
 * and read them. ToString renders the local date, local time and span as display text.
 * ToUtcDateTimeString works the other way, turning typed local text into UTC round-trip text for
 * the server. When no zone or culture is set, the local zone and the current culture are used. The
 * span text names the largest whole unit.
 */
namespace SimCentral.Client.DataConnector.Model.Model
{
    using Ixvoto.Utilities;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
    using System;
    using System.Globalization;
    using SimCentral.Client.DataConnector.Model.Resources;

    public struct TimeSelection
    {
        /// <summary>
        /// Settable only within this assembly. While it is null, DateTimeLocal is null and ToString
        /// returns empty text, which is also what a default struct gives.
        /// </summary>
        public DateTime? DateTimeUtc { get; internal set; }

        public readonly DateTime? DateTimeLocal
        {
            get
            {
                if (this.DateTimeUtc.HasValue)
                {
                    // Converts to the chosen zone, or to the machine's local zone when none is
                    // set.
                    return TimeZoneInfo.ConvertTimeFromUtc(this.DateTimeUtc.Value, this.TimeZoneInfo ?? TimeZoneInfo.Local);
                }

                return null;
            }
        }

        public TimeSpan? Timespan { get; internal set; }

        public TimeZoneInfo TimeZoneInfo { get; set; }

        public CultureInfo CultureInfo { get; set; }

        public override readonly string ToString()
        {
            string result = string.Empty;

            if (this.DateTimeUtc.HasValue)
            {
                // Shows the short date pattern d and the short time pattern t in the chosen
                // culture, followed by the span text, which is empty when Timespan is null.
                result = DataConnectorResources.OSIPITimeSelectionDisplayFormat.FormatWith(
                this.DateTimeLocal.Value.ToString("d", this.CultureInfo ?? CultureInfo.CurrentCulture),
                this.DateTimeLocal.Value.ToString("t", this.CultureInfo ?? CultureInfo.CurrentCulture),
                this.GetDisplayTimeSpan());
            }

            return result;
        }

        private readonly string GetDisplayTimeSpan()
        {
            string result = string.Empty;
            if (this.Timespan.HasValue)
            {
                // Checks run from days down to seconds, and the first whole unit wins. 36 hours
                // gives 36 % 24 = 12 hours, so it is not whole days; 2160 minutes % 60 = 0, so it
                // shows 36 hours. 90 seconds is neither whole hours nor whole minutes (1.5
                // minutes), so it shows 90 seconds. A zero span shows 0 days.
                if (this.DoesContainFullDays())
                {
                    result = string.Format(this.CultureInfo ?? CultureInfo.CurrentCulture, DataConnectorResources.OSIPITimeSpanDaysFormat, this.Timespan.Value.TotalDays);
                }
                else if (this.DoesContainFullHours())
                {
                    result = string.Format(this.CultureInfo ?? CultureInfo.CurrentCulture, DataConnectorResources.OSIPITimeSpanHoursFormat, this.Timespan.Value.TotalHours);
                }
                else if (this.DoesContainFullMinutes())
                {
                    result = string.Format(this.CultureInfo ?? CultureInfo.CurrentCulture, DataConnectorResources.OSIPITimeSpanMinutesFormat, this.Timespan.Value.TotalMinutes);
                }
                else
                {
                    result = string.Format(this.CultureInfo ?? CultureInfo.CurrentCulture, DataConnectorResources.OSIPITimeSpanSecondsFormat, this.Timespan.Value.TotalSeconds);
                }
            }

            return result;
        }

        /// <summary>
        /// These checks read Timespan.Value, so they throw InvalidOperationException when Timespan
        /// is null; GetDisplayTimeSpan calls them only after HasValue.
        /// </summary>
        public readonly bool DoesContainFullDays()
        {
            double conversionRemainder = this.Timespan.Value.TotalHours % 24D;
            return conversionRemainder == 0;
        }

        public readonly bool DoesContainFullHours()
        {
            double conversionRemainder = this.Timespan.Value.TotalMinutes % 60D;
            return conversionRemainder == 0;
        }

        public readonly bool DoesContainFullMinutes()
        {
            double conversionRemainder = this.Timespan.Value.TotalSeconds % 60D;
            return conversionRemainder == 0;
        }

        /// <summary>
        /// A start time the user typed (in <see cref="CultureInfo"/>, or the current culture, and
        /// in <see cref="TimeZoneInfo"/>, or the local zone) as the UTC text the server takes
        /// (round-trip format); empty when the text is not a time.
        /// </summary>
        public readonly string ToUtcDateTimeString(string localDateTime)
        {
            // Text that does not parse in the culture yields empty text instead of an exception.
            if (!DateTime.TryParse(localDateTime, this.CultureInfo ?? CultureInfo.CurrentCulture, DateTimeStyles.None, out var local))
            {
                return string.Empty;
            }

            // Forcing Unspecified makes ConvertTimeToUtc treat the parsed clock time as a time in
            // the chosen zone, even when parsing marked it Local. A time inside that zone's
            // skipped daylight-saving hour makes the conversion throw ArgumentException.
            var utc = TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(local, DateTimeKind.Unspecified), this.TimeZoneInfo ?? TimeZoneInfo.Local);
            // The round-trip pattern o ends with Z for a UTC value, and the invariant culture
            // keeps its digits and separators fixed.
            return utc.ToString("o", CultureInfo.InvariantCulture);
        }
    }
}
