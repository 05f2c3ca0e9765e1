/*
 * Generates test series: integer ramps, seeded random integer arrays, and string ramps made of
 * decimal numbers or spreadsheet-style column letters, each optionally prefixed. The letter form
 * comes from ConvertToLabel, which the label ramps call for each value.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Globalization;
using System.Linq;
using Ixvoto.Utilities;

namespace Ixvoto.Math
{
    public static class SignalProcessingUtilities
    {
        public static IEnumerable<int> GetIntSeriesRamp(int baseline, int count)
        {
            for (int i = 0; i < count; i++)
            {
                yield return baseline + i;
            }
        }

        public static int[] GetRandomIntSeries(int seed, int minIndex, int maxIndex, int indexCount)
        {
            // A fixed seed makes the series repeat identically from run to run.
            Random random = new Random(seed);
            // Random.Next excludes its upper bound, so the +1 makes maxIndex itself a possible
            // value.
            return Enumerable.Repeat(0, indexCount)
                .Select(_ => random.Next(minIndex, maxIndex + 1))
                .ToArray();
        }

        public static IEnumerable<string> GetStringSeriesIntRamp(int baseline, int count)
        {
            return GetStringSeriesIntRamp(string.Empty, baseline, count);
        }

        public static IEnumerable<string> GetStringSeriesIntRamp(string prefix, int baseline, int count)
        {
            for (int i = 0; i < count; i++)
            {
                yield return prefix + Convert.ToString(baseline + i, CultureInfo.InvariantCulture);
            }
        }

        public static IEnumerable<string> GetStringSeriesLabelRamp(int baseline, int count)
        {
            return GetStringSeriesLabelRamp(string.Empty, baseline, count);
        }

        public static IEnumerable<string> GetStringSeriesLabelRamp(string prefix, int baseline, int count)
        {
            for (int i = 0; i < count; i++)
            {
                string label = prefix + SignalProcessingUtilities.ConvertToLabel(baseline + i);
                yield return label;
            }
        }

        /// <summary>
        /// Maps a zero-based number to letters: 0 to A, 25 to Z, 26 to AA, 27 to AB; a negative
        /// input returns an empty string.
        /// </summary>
        public static string ConvertToLabel(int columnNumber)
        {
            AssertUtilities.IsTrue(columnNumber < int.MaxValue - 1/*guard against overflow*/);

            // Shifts to one-based so the loop works as bijective base 26 with no zero digit.
            columnNumber++;
            string columnString = string.Empty;
            while (columnNumber > 0)
            {
                // Tracing 26: the value becomes 27, the remainder 0 gives A and leaves 1, then a
                // second A leaves 0, producing AA.
                int modulo = (columnNumber - 1) % 26;
                columnString = Convert.ToChar('A' + modulo) + columnString;
                columnNumber = (columnNumber - modulo) / 26;
            }
            return columnString;
        }
    }
}
