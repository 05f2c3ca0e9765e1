using Ixvoto.Utilities;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using System;

namespace SimCentral.Client.ViewModel.Trends
{
    /// <summary>
    /// Plot axis manager
    /// </summary>
    public static class PlotAxisManager
    {
        /// <summary>
        ///  Normalize Y min max axis range
        /// </summary>
        /// <param name="trendAxis">Trend Axis</param>
        /// <param name="actualMinValue">Actual minimum value</param>
        /// <param name="actualMaxValue">Actual maximum value</param>
        internal static void NormalizeMinMax(TrendAxisViewModel trendAxis,
                                             double actualMinValue, double actualMaxValue)
        {
            // A NaN minimum collapses the axis to zero and skips all scaling; only the minimum is
            // checked, so a NaN maximum still flows into the calculation.
            if (double.IsNaN(actualMinValue))
            {
                trendAxis.MinValue = 0;
                trendAxis.MaxValue = 0;
                return;
            }

            // Keeps the current range when both new bounds still sit inside it and each lies
            // within one fifth of the axis span of its own edge, so the axis does not rescale on
            // every small change.
            if (IsScaleWithinTolerance(trendAxis, actualMaxValue, actualMinValue))
            {
                return;
            }
            var interval = Math.Abs(actualMaxValue - actualMinValue);
            var absoluteMinValue = Math.Abs(actualMinValue);
            var absoluteMaxValue = Math.Abs(actualMaxValue);

            // Values below 10000 in magnitude get a range centred on their average; larger values
            // are rounded in scientific notation instead.
            if (!(absoluteMinValue >= 10000 || absoluteMaxValue >= 10000))
            {
                var scale = GetScaleForLowerRange(actualMinValue, interval, actualMaxValue);
                trendAxis.MinValue = scale.minimumValue;
                trendAxis.MaxValue = scale.maximumValue;
            }
            else
            {
                var scale = GetScaleForHigherRange(actualMinValue, actualMaxValue, absoluteMaxValue, absoluteMinValue);
                trendAxis.MinValue = scale.minimumValue;
                trendAxis.MaxValue = scale.maximumValue;
            }
        }

        /// <summary>
        ///  Normalize X min max axis range
        /// </summary>
        /// <param name="profileWindowViewModel">Trend Axis</param>
        /// <param name="actualMinValue">Actual minimum value</param>
        /// <param name="actualMaxValue">Actual maximum value</param>
        internal static void NormalizeMinMax(ProfileWindowViewModel profileWindowViewModel,
                                             double actualMinValue, double actualMaxValue)
        {
            // Unlike the Y axis, a NaN minimum leaves the X range unchanged, and no tolerance
            // check is made, so the range is recalculated on every call.
            if (!double.IsNaN(actualMinValue))
            {
                var interval = Math.Abs(actualMaxValue - actualMinValue);
                var absoluteMinValue = Math.Abs(actualMinValue);
                var absoluteMaxValue = Math.Abs(actualMaxValue);

                if (!(absoluteMinValue >= 10000 || absoluteMaxValue >= 10000))
                {
                    var scale = GetScaleForLowerRange(actualMinValue, interval, actualMaxValue);
                    profileWindowViewModel.Plot.XAxisMinValue = scale.minimumValue;
                    profileWindowViewModel.Plot.XAxisMaxValue = scale.maximumValue;
                }
                else
                {
                    var scale = GetScaleForHigherRange(actualMinValue, actualMaxValue, absoluteMaxValue, absoluteMinValue);
                    profileWindowViewModel.Plot.XAxisMinValue = scale.minimumValue;
                    profileWindowViewModel.Plot.XAxisMaxValue = scale.maximumValue;
                }
            }
        }

        /// <summary>
        /// Determines if the current upper or lower bound of the axis is within a tolerance level based on the the total span of the axis
        /// </summary>
        /// <param name="trendAxis">Trend Axis</param>
        /// <param name="actualMaxValue">Actual maximum value</param>
        /// <param name="actualMinValue">Actual minimum value</param>
        private static bool IsScaleWithinTolerance(TrendAxisViewModel trendAxis, double actualMaxValue, double actualMinValue)
        {
            // The tolerance is one fifth of the current span. Example: an axis of 0 to 100 accepts
            // a maximum between 80 and 100 and a minimum between 0 and 20, both bounds exclusive.
            var axisTolerance = Math.Abs(trendAxis.MaxValue - trendAxis.MinValue) / 5;
            bool withinMaxBound = actualMaxValue < trendAxis.MaxValue && (trendAxis.MaxValue - axisTolerance) < actualMaxValue;
            bool withinMinBound = trendAxis.MinValue < actualMinValue && (trendAxis.MinValue + axisTolerance) > actualMinValue;
            return withinMaxBound && withinMinBound;
        }

        /// <summary>
        /// Calculate scale when values are in lower range
        /// </summary>
        /// <param name="actualMinValue">Actual minimum value</param>
        /// <param name="actualInterval">Actual interval</param>
        /// <param name="actualMaxValue">Actual maximum value</param>
        private static (double minimumValue, double maximumValue) GetScaleForLowerRange(double actualMinValue, double actualInterval, double actualMaxValue)
        {
            // Each bound is widened by five percent of the data span before the interval is
            // derived. Example: data 10 to 30 becomes 9 to 31, giving an interval of 2.2.
            var adjustedMin = AutoAdjustMin(actualMinValue, actualInterval);
            var adjustedMax = AutoAdjustMax(actualMaxValue, actualInterval);
            var interval = GetInterval(adjustedMin, adjustedMax);
            var average = (adjustedMin + adjustedMax) / 2;
            var roundOffFactor = 0;

            // Intervals up to 0.5 are rounded to a power-of-ten based value, and the average is
            // rounded to the same number of decimal places, so the bounds land on readable ticks.
            if (interval >= 0 && interval <= 0.5)
            {
                if (!interval.IsCloseTo(0))
                {
                    var scientificNumber = ScalingUtils.GetAutoScalingFactor(interval);
                    roundOffFactor = scientificNumber.Power;
                    interval = scientificNumber.Number;

                    // When scaling stops, the interval is held to at least 0.001 with three
                    // decimals of rounding.
                    if (ScalingUtils.StopScaling(adjustedMin, interval))
                    {
                        if (interval < 0.001)
                        {
                            interval = 0.001;
                            roundOffFactor = 3;
                        }
                    }
                    else if (interval < 0.001 && !average.IsCloseTo(0))
                    {
                        // Limits the rounding precision to two digits beyond the magnitude of the
                        // nonzero bound, so tiny intervals around a large value do not produce
                        // overly fine ticks.
                        var power = ScalingUtils.GetScientificPowForPositiveNumber(adjustedMin.IsCloseTo(0) ? Math.Abs(adjustedMax) : Math.Abs(adjustedMin));
                        if (roundOffFactor > power + 2)
                        {
                            interval = Math.Pow(10, -power - 2);
                            roundOffFactor = power + 2;
                        }
                    }
                }
                else if (actualMinValue > 0 && actualMaxValue > 0 && actualMinValue.IsCloseTo(actualMaxValue, 1e-08))
                {
                    interval = 1;
                }

                average = Math.Round(average, roundOffFactor);
            }
            else if (interval > 0.5 && interval <= 1)
            {
                // Intervals between 0.5 and 1 become exactly 1 with an integer centre.
                average = Math.Round(average);
                interval = 1;
            }
            else
            {
                average = Math.Round(average);
                // Larger intervals are rounded up to a whole number, so ten of them always cover
                // the widened data range.
                interval = Math.Ceiling(interval);
            }

            return CalculateMinMaxForLowerRange(actualMinValue, average, interval);
        }

        /// <summary>
        /// Calculates the axis minimum and maximum value for lower range values
        /// </summary>
        /// <param name="actualMinValue">Actual minimum value</param>
        /// <param name="average">Average</param>
        /// <param name="interval">Interval</param>
        private static (double minimumValue, double maximumValue) CalculateMinMaxForLowerRange(double actualMinValue, double average, double interval)
        {
            // The axis always spans ten intervals centred on the rounded average. Example: average
            // 50, interval 10 gives 0 to 100.
            var adjustedMinimumValue = average - 5 * interval;

            /*
             * The below check keeps the axis scale from going negative after adjustment when the min point value is positive.
             * e.g. if plot point values are [1, 5], below condition ensures that scale starts from 0 instead of any negative number.
             */
            if (adjustedMinimumValue < 0 && actualMinValue > 0)
            {
                return (0, 10 * interval);
            }

            return (adjustedMinimumValue, average + 5 * interval);
        }

        /// <summary>
        /// Calculates the scale for values in higher range
        /// </summary>
        /// <param name="actualMinValue">Actual minimum value</param>
        /// <param name="actualMaxValue">Actual maximum value</param>
        /// <param name="absoluteMaxValue">Absolute maximum value</param>
        /// <param name="absoluteMinValue">Absolute minimum value</param>
        private static (double minimumValue, double maximumValue) GetScaleForHigherRange(double actualMinValue, double actualMaxValue, double absoluteMaxValue, double absoluteMinValue)
        {
            // Each bound is pushed outward by five percent of its own magnitude rather than of the
            // span. Example: 20000 to 40000 becomes 19000 to 42000.
            var adjustedMinValue = actualMinValue - 0.05 * absoluteMinValue;
            var adjustedMaxValue = actualMaxValue + 0.05 * absoluteMaxValue;

            // The bound with the larger magnitude is rounded first and the other is rounded to the
            // same power, so both share one precision.
            if (absoluteMaxValue > absoluteMinValue)
            {
                return CalculateMinMaxForLargeNumber(actualMinValue, actualMaxValue, adjustedMaxValue, adjustedMinValue);
            }

            //This is to handle small negative values. e.g. -0.123092324
            return CalculateMinMaxForLargeNumberReverseCalculation(actualMinValue, actualMaxValue, adjustedMinValue, adjustedMaxValue);
        }

        /// <summary>
        /// Calculates the axis minimum and maximum value for values in higher range, This function is handling a case for negative minimum values
        /// </summary>
        /// <param name="actualMinValue">Actual minimum value</param>
        /// <param name="actualMaxValue">Actual maximum value</param>
        /// <param name="adjustedMinValue">Adjusted minimum value</param>
        /// <param name="adjustedMaxValue">Adjusted maximum value</param>
        private static (double minimumValue, double maximumValue) CalculateMinMaxForLargeNumberReverseCalculation(double actualMinValue, double actualMaxValue,
                                                                          double adjustedMinValue, double adjustedMaxValue)
        {
            var scientificNumber = ScalingUtils.GetRoundedValueInScientificNotation(adjustedMinValue, 3,
                                                                                    10, false);
            adjustedMinValue = scientificNumber.Number;
            // Rounds to three significant digits of the minimum; the maximum and the interval use
            // the same power so the ticks stay aligned.
            var roundOffPower = scientificNumber.Power - 3;
            adjustedMaxValue = ScalingUtils.GetRoundedLowerValueInScientificNotation(adjustedMaxValue, roundOffPower, true);
            // One tenth of the rounded span, because the axis is drawn as ten intervals.
            var interval = Math.Abs(adjustedMaxValue - adjustedMinValue) / 10;

            scientificNumber = ScalingUtils.GetRoundedValueInScientificNotation(interval, roundOffPower,
                                                                                100, true);
            interval = scientificNumber.Number;
            return SetMinMax(actualMinValue, actualMaxValue, adjustedMinValue, interval, adjustedMaxValue, true);
        }

        /// <summary>
        /// Calculates the axis minimum and maximum value for values in higher range
        /// </summary>
        /// <param name="actualMinValue">Actual minimum value</param>
        /// <param name="actualMaxValue">Actual maximum value</param>
        /// <param name="adjustedMaxValue">Adjusted maximum value</param>
        /// <param name="adjustedMinValue">Adjusted minimum value</param>
        private static (double minimumValue, double maximumValue) CalculateMinMaxForLargeNumber(double actualMinValue, double actualMaxValue, double adjustedMaxValue,
                                                                          double adjustedMinValue)
        {
            var scientificNumber = ScalingUtils.GetRoundedValueInScientificNotation(adjustedMaxValue, 3,
                                                                                    10, false);
            var roundOffPower = scientificNumber.Power - 3;
            adjustedMaxValue = scientificNumber.Number;
            adjustedMinValue = ScalingUtils.GetRoundedLowerValueInScientificNotation(adjustedMinValue, roundOffPower, true);
            var interval = Math.Abs(adjustedMaxValue - adjustedMinValue) / 10;

            scientificNumber = ScalingUtils.GetRoundedValueInScientificNotation(interval, roundOffPower,
                                                                                100, true);
            interval = scientificNumber.Number;

            return SetMinMax(actualMinValue, actualMaxValue, adjustedMinValue, interval, adjustedMaxValue, false);
        }

        /// <summary>
        /// Sets the axis minimum and maximum value based on case occured
        /// </summary>
        /// <param name="actualMinValue">Actual minimum value</param>
        /// <param name="actualMaxValue">Actual maximum value</param>
        /// <param name="adjustedMinValue">Adjusted minimum value</param>
        /// <param name="interval">interval</param>
        /// <param name="adjustedMaxValue">Adjusted maximum value</param>
        /// <param name="reverseCalculation">Indicates this is a reverse calucation case</param>
        private static (double minimumValue, double maximumValue) SetMinMax(double actualMinValue, double actualMaxValue,
                                          double adjustedMinValue, double interval, double adjustedMaxValue, bool reverseCalculation)
        {
            var minimumValue = default(double);
            var maximumValue = default(double);

            // When the data crosses zero and the rounded minimum is zero, the axis starts one
            // tenth of an interval below zero and still spans ten intervals in total.
            if (actualMaxValue > 0 && actualMinValue < 0 && adjustedMinValue.IsCloseTo(0))
            {
                //This is to handle a negative to positive case scenario
                minimumValue = adjustedMinValue - interval * 0.1;
                // Adds 9.9 intervals so the total span remains ten intervals after the 0.1 shift
                // below.
                maximumValue = adjustedMinValue + 9.9 * interval; //-0.1x + y = 10 where x is interval and y is adjusted min value
            }
            else if (actualMaxValue > 0 && actualMinValue < 0 && adjustedMaxValue.IsCloseTo(0))
            {
                minimumValue = adjustedMinValue + interval * 0.1;
                maximumValue = adjustedMinValue + 10.1 * interval;
            }
            else if (!reverseCalculation)
            {
                // Anchors on the rounded minimum and extends ten intervals upward.
                minimumValue = adjustedMinValue;
                maximumValue = adjustedMinValue + 10 * interval;
            }
            else
            {
                // The reverse case anchors on the rounded maximum and extends ten intervals
                // downward instead.
                minimumValue = adjustedMaxValue - 10 * interval;
                maximumValue = adjustedMaxValue;
            }

            return (minimumValue, maximumValue);
        }

        /// <summary>
        /// Gets interval based on condition
        /// </summary>
        /// <param name="minValue">minimum value</param>
        /// <param name="maxValue">maximum value</param>
        private static double GetInterval(double minValue, double maxValue)
        {
            if (!minValue.IsCloseTo(maxValue))
            {
                return Math.Abs(minValue - maxValue) / 10;
            }

            // When both bounds are equal, values above 10 use a unit interval and others use a
            // tenth of their magnitude; a zero value yields a zero interval.
            return minValue > 10 ? 1 : Math.Abs(minValue) / 10;
        }

        /// <summary>
        /// Auto adjust minimum
        /// </summary>
        /// <param name="minimumValue">minimum value</param>
        /// <param name="interval">Interval</param>
        private static double AutoAdjustMin(double minimumValue, double interval)
        {
            return minimumValue - interval * 0.05;
        }

        /// <summary>
        /// Auto adjust maximum
        /// </summary>
        /// <param name="maximumValue">maximum value</param>
        /// <param name="interval">Interval</param>
        private static double AutoAdjustMax(double maximumValue, double interval)
        {
            return maximumValue + interval * 0.05;
        }
    }
}
