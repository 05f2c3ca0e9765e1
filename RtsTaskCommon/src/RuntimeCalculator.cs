namespace RtsTaskCommon
{
    using System;
    using System.Globalization;
    using SimCentral.Rts.Shared.Settings;

    /// <summary>
    /// Next run times lie on a grid that starts each Monday at midnight plus the run's offset and
    /// steps by its interval.
    /// </summary>
    public static class RuntimeCalculator
    {
        /// <summary>
        /// Returns (next run, valid, message). An unknown run name, or an interval or offset that
        /// does not parse, gives DateTime.MinValue, false and a message. Success gives an empty
        /// message.
        /// </summary>
        public static (DateTime, bool, string) GetNextRuntime(
            CommonContext ctx,
            DateTime currentDateTime,
            SequenceSettings sequenceSettings,
            string sequenceName,
            string runName)
        {
            bool validIntervalAndOffset = false;
            string errMsg = string.Empty;
            DateTime nextRunTime = DateTime.MinValue;

            if(sequenceSettings.scheduled_runs.TryGetValue(runName, out SequenceSettings.scheduled_runs_type x))
            {
                (bool isValid, TimeSpan ignored_interval, TimeSpan validOffset, string ignschRunWarnMsg) = ValidateIntervalAndOffset(x.interval, x.offset);
                validIntervalAndOffset = isValid;
                if(validIntervalAndOffset)
                {
                    nextRunTime = CalculateNextRuntime(ctx, currentDateTime, ignored_interval, validOffset);
                }
                else
                {
                    errMsg = ignschRunWarnMsg;
                }
            }
            else
            {
                errMsg = string.Format(CultureInfo.InvariantCulture, "Invalid scheduled run name {0} in Sequence {1}", runName, sequenceName);
            }
            return (nextRunTime, validIntervalAndOffset, errMsg);
        }

        /// <summary>
        /// Validate the format of the interval and offset is understood to be time intervals.
        /// </summary>
        /// <param name="timeInterval">Interval value in sequence_n.json to be validated.</param>
        /// <param name="timeOffset">Offset value in sequence_n.json to be validated.</param>
        /// <returns>isValid, interval in time span, offset in time span and appropriate warning message.</returns>
        private static (bool, TimeSpan, TimeSpan, string) ValidateIntervalAndOffset(string timeInterval, string timeOffset)
        {
            var validOffset = default(TimeSpan);
            bool isValid = false;
            string warningMsg = string.Empty;
            // Parsing uses the invariant culture: "04:00:00" is four hours, "1.00:00:00" is one
            // day, and a bare "30" is thirty days. On failure, the spans returned are zero.
            if(TimeSpan.TryParse(timeInterval, CultureInfo.InvariantCulture, out TimeSpan ignored_interval))
            {
                if((int)ignored_interval.TotalSeconds == 0)
                {
                    warningMsg = string.Format(CultureInfo.InvariantCulture, "Invalid entry: Interval {0} must be at least one second.", timeInterval);
                }
                else if(TimeSpan.TryParse(timeOffset, CultureInfo.InvariantCulture, out validOffset))
                {
                    isValid = true;
                }
                else
                {
                    warningMsg = string.Format(CultureInfo.InvariantCulture, "Invalid entry: Offset {0} is not in Timespan.TryParse() supported format.", timeOffset);
                }
            }
            else
            {
                warningMsg = string.Format(CultureInfo.InvariantCulture, "Invalid entry: Interval {0} is not in Timespan.TryParse() supported format.", timeInterval);
            }
            return (isValid, ignored_interval, validOffset, warningMsg);
        }

        private static DateTime CalculateNextRuntime(CommonContext ctx, DateTime currentDateTime, TimeSpan interval, TimeSpan offset)
        {
            // Start of this week: Monday 00:00, keeping the Kind of currentDateTime.
            DateTime zerothHourOfTheWeek = GetRtsEpochDateTime(currentDateTime);
            DateTime zerothHourOfTheWeekWithOffset = zerothHourOfTheWeek.Add(offset);

            // Truncated to whole seconds, so the sub-second part of currentDateTime carries into
            // the result.
            int totalSecondsElapsedSinceZerothHour = (int)(currentDateTime - zerothHourOfTheWeekWithOffset).TotalSeconds;

            // this is how sequences can be launched exactly at beginning of week like midnight of Monday etc.
            if(totalSecondsElapsedSinceZerothHour <= 0)
            {
                return zerothHourOfTheWeekWithOffset;
            }

            int totalSecondsInInterval = (int)interval.TotalSeconds;
            // Example: offset 1 h, interval 4 h, Monday 06:30. Elapsed is 19800 s, mod 14400 is
            // 5400, remaining is 9000 s, so the next run is Monday 09:00.
            int modSeconds = totalSecondsElapsedSinceZerothHour % totalSecondsInInterval;

            // On an exact slot, the current time is returned.
            double remainingSecondsToNextRuntime = modSeconds == 0 ? 0 : interval.TotalSeconds - modSeconds;

            ctx.Log.Debug("currentDateTime: {CurrentDateTime:MM/dd/yyyy hh:mm:ss.fffffff tt}\r\n" +
                        "zerothHourOfTheWeek: {ZerothHourOfTheWeek}\r\n" +
                        "zerothHourOfTheWeekWithOffset: {ZerothHourOfTheWeekWithOffset}\r\n" +
                        "No round off:(currentDateTime - zerothHourOfTheWeekWithOffset).TotalSeconds: {TotalSeconds}\r\n" +
                        "totalSecondsElapsedSinceZerothHour: {TotalSecondsElapsedSinceZerothHour}\r\n" +
                        "totalSecondsInInterval: {TotalSecondsInInterval}\r\n" +
                        "modSeconds: {ModSeconds}\r\n" +
                        "remainingSecondsToNextRuntime: {RemainingSecondsToNextRuntime}\r\n" +
                        "currentDateTime.AddSeconds(remainingSecondsToNextRuntime): {DateTime}",
                currentDateTime,
                zerothHourOfTheWeek,
                zerothHourOfTheWeekWithOffset,
                (currentDateTime - zerothHourOfTheWeekWithOffset).TotalSeconds,
                totalSecondsElapsedSinceZerothHour,
                totalSecondsInInterval,
                modSeconds,
                remainingSecondsToNextRuntime,
                currentDateTime.AddSeconds(remainingSecondsToNextRuntime));

            return currentDateTime.AddSeconds(remainingSecondsToNextRuntime);
        }

        /// <summary>
        /// Monday 00:00 of the week holding currentDateTime; a Sunday belongs to the week that
        /// began six days earlier.
        /// </summary>
        internal static DateTime GetRtsEpochDateTime(DateTime currentDateTime)
        {
            // This time is most-straightforwards to compute as midnight of the most recent "Monday."
            // * Zero out the time portion of currentDateTime
            // * Subtract the day-of-week, accounting for the fact that DayOfWeek starts at Sunday=0
            // Get midnight of the current date
            DateTime currentDateTimeMidnight = currentDateTime - currentDateTime.TimeOfDay;

            // Now back-shift it back to the start of the week, assuming "Monday" is 1 even though .NET
            // returns .DayOfWeek as Monday=1,...,Sunday=0
            int numDaysShift = currentDateTime.DayOfWeek == DayOfWeek.Sunday ? 6 : (int)currentDateTime.DayOfWeek - 1;

            // numDaysShift runs from 0 for Monday to 6 for Sunday.
            return currentDateTimeMidnight.AddDays(-numDaysShift);
        }
    }
}
