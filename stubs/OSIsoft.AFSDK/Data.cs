// Stand-in for the OSIsoft AF SDK (OSIsoft.AFSDK.dll), namespace OSIsoft.AF.Data: batch reads
// of a list of attributes (time-weighted averages of their PI points' recorded values over
// intervals of a time range) and batch writes of values to the PI points of their attributes.
using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF.Asset;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Data
{
    public enum AFSummaryTypes
    {
        Average
    }

    public enum AFCalculationBasis
    {
        TimeWeighted
    }

    public enum AFTimestampCalculation
    {
        EarliestTime
    }

    public enum AFUpdateOption
    {
        Replace
    }

    public enum AFBufferOption
    {
        BufferIfPossible
    }

    /// <summary>The data calls on a list of attributes.</summary>
    public class AFListData
    {
        private readonly AFAttributeList attributes;

        internal AFListData(AFAttributeList attributes)
        {
            this.attributes = attributes;
        }

        /// <summary>
        /// For each attribute, in the list's order, its time-weighted averages over the range cut
        /// into intervals of the given length (the whole range when the length is zero), each
        /// stamped with its interval's start. The recorded values are joined by straight lines and
        /// the last one holds on; bad values are left out. An interval before the first value has
        /// the No Data state, and a point that can't be read gives its error as the value.
        /// </summary>
        public IEnumerable<IDictionary<AFSummaryTypes, AFValues>> Summaries(
            AFTimeRange timeRange,
            AFTimeSpan summaryDuration,
            AFSummaryTypes summaryType,
            AFCalculationBasis calcBasis,
            AFTimestampCalculation timeType,
            PIPagingConfiguration pagingConfig)
        {
            DateTime start = timeRange.StartTime.UtcTime;
            DateTime end = timeRange.EndTime.UtcTime;
            TimeSpan step = summaryDuration.Duration.Duration();
            var results = new List<IDictionary<AFSummaryTypes, AFValues>>();
            foreach (AFAttribute attribute in attributes)
            {
                var averages = new AFValues();
                List<AFValue> recorded;
                try
                {
                    recorded = attribute.PIPoint?.RecordedValues(attribute).Where(v => v.IsGood && v.Value is double).ToList() ?? new List<AFValue>();
                }
                catch (PIException e)
                {
                    recorded = null;
                    averages.Add(AFValue.ForError(attribute, e, start));
                }

                for (DateTime from = start; recorded != null && (from < end || from == start); from = from + step)
                {
                    DateTime to = step == TimeSpan.Zero || from + step > end ? end : from + step;
                    averages.Add(Average(attribute, recorded, from, to));
                    if (to == end)
                    {
                        break;
                    }
                }

                results.Add(new Dictionary<AFSummaryTypes, AFValues> { [summaryType] = averages });
            }

            return results;
        }

        private static AFValue Average(AFAttribute attribute, List<AFValue> recorded, DateTime from, DateTime to)
        {
            double At(DateTime time)
            {
                int next = recorded.FindIndex(v => v.Timestamp.UtcTime > time);
                if (next < 0)
                {
                    return (double)recorded[recorded.Count - 1].Value;
                }

                AFValue before = recorded[next - 1], after = recorded[next];
                double share = (time - before.Timestamp.UtcTime).TotalSeconds / (after.Timestamp.UtcTime - before.Timestamp.UtcTime).TotalSeconds;
                return (double)before.Value + share * ((double)after.Value - (double)before.Value);
            }

            DateTime covered = recorded.Count == 0 ? DateTime.MaxValue : new DateTime(Math.Max(from.Ticks, recorded[0].Timestamp.UtcTime.Ticks), DateTimeKind.Utc);
            if (covered >= to)
            {
                AFValue noData = AFValue.CreateSystemStateValue(AFSystemStateCode.NoData, from);
                noData.Attribute = attribute;
                noData.PIPoint = attribute.PIPoint;
                noData.UOM = attribute.SourceUOM;
                return noData;
            }

            var times = new List<DateTime> { covered };
            times.AddRange(recorded.Select(v => v.Timestamp.UtcTime).Where(t => t > covered && t < to));
            times.Add(to);
            double area = 0;
            for (int i = 1; i < times.Count; i++)
            {
                area += (At(times[i - 1]) + At(times[i])) / 2 * (times[i] - times[i - 1]).TotalSeconds;
            }

            return new AFValue
            {
                Attribute = attribute,
                PIPoint = attribute.PIPoint,
                UOM = attribute.SourceUOM,
                Timestamp = from,
                Value = area / (to - covered).TotalSeconds
            };
        }

        /// <summary>
        /// Writes each value to the PI point of its attribute, in place of a value recorded there
        /// at the same time. Returns the values that could not be written, or null when all were.
        /// </summary>
        public static AFErrors<AFValue> UpdateValues(IList<AFValue> values, AFUpdateOption updateOption, AFBufferOption bufferOption)
        {
            var errors = new AFErrors<AFValue>();
            foreach (AFValue value in values)
            {
                try
                {
                    PIPoint point = value.PIPoint ?? value.Attribute?.PIPoint;
                    if (point == null)
                    {
                        throw new InvalidOperationException("The value's attribute refers to no PI point.");
                    }

                    point.ReplaceValue(value);
                }
                catch (Exception e)
                {
                    errors.Errors[value] = e;
                }
            }

            return errors.Errors.Count == 0 ? null : errors;
        }
    }
}
