using System;
using System.Collections.Generic;

namespace SimCentral.Server.SimulationBuilding.Engineering.Historian
{
    public static class InterpolationHelper
    {
        /// <summary>
        /// Two times closer than this are treated as equal.
        /// </summary>
        private const double Tolerance = 1.0e-8;

        /// <summary>
        /// Returns NaN when the time lies outside the recorded range. An exact time match returns
        /// the stored value; otherwise the result is linear between the two bounding samples. For
        /// example, 10→2 and 20→4 at time 15 gives 3.
        /// </summary>
        public static double GetInterpolatedValue(string fullName, double timeValue, SampleDataCollection dataCollection)
        {
            double[] tAndValues = InterpolationSearch(dataCollection, timeValue);
            if (tAndValues == null)
                return double.NaN;

            if (tAndValues.Length == 1)
            {
                return dataCollection.PointData.GetValue(fullName)[tAndValues[0]];
            }
            else
            {
                double upperValue = dataCollection.PointData.GetValue(fullName)[tAndValues[0]];
                double lowerValue = dataCollection.PointData.GetValue(fullName)[tAndValues[1]];
                return upperValue + (lowerValue - upperValue) * ((timeValue - tAndValues[0]) / (tAndValues[1] - tAndValues[0]));
            }
        }

        /// <summary>
        /// Find the two closest t values that bind the t given in parameters.
        /// </summary>
        /// <param name="sampleDataCollection">Data collection which contains the t to search in</param>
        /// <param name="key">The given t</param>
        /// <returns>Returns one or two t values if they exist in the collection, otherwise return null</returns>
        public static double[] InterpolationSearch(SampleDataCollection sampleDataCollection, double key)
        {
            List<List<double>> sample = sampleDataCollection.GetSampleData();
            int max = sample.Count - 1;//length -1;

            if (sample.Count == 0)
                return null;

            // Check if the key is in storage range
            if (!(key < sample[0][0] && Math.Abs(key - sample[0][0]) > Tolerance)
                && !(key > sample[max][0] && Math.Abs(key - sample[max][0]) > Tolerance))
                return GetUpperAndLowerBoundValues(key, 0, max, sample);

            return null;
        }

        /// <summary>
        /// Implements a dichotomic search between min and max
        /// to find a key value in an array
        /// </summary>
        /// <param name="key">the t serached for</param>
        /// <param name="min">the min index of the list to search in</param>
        /// <param name="max">the max index of the list to search in</param>
        /// <param name="sample">the list containing the set of t to search in</param>
        /// <returns>the matching t, otherwise the two t values that bound the key</returns>
        private static double[] GetUpperAndLowerBoundValues(double key, int min, int max, List<List<double>> sample)
        {
            // Binary search on column 0 of each sample, which assumes the rows are sorted by
            // ascending time.
            while (min <= max)
            {
                int num = ((min + max) / 2);

                if (Math.Abs(key - sample[num][0]) < Tolerance)
                {
                    return new double[] { sample[num][0] };
                }

                if (key < sample[num][0])
                {
                    max = num - 1;
                }
                else
                {
                    min = num + 1;
                }
            }

            // Reached with no match within Tolerance; the returned pair is {lower t, upper t}.
            return GetAdjustedBound(key, min, max, sample);
        }

        private static double[] GetAdjustedBound(double key, int min, int max, List<List<double>> sample)
        {
            if (min == max)
            {
                if (key < sample[max][0])
                {
                    max--;
                }
                else
                {
                    min++;
                }
            }

            return new double[] { sample[max][0], sample[min][0] };
        }
    }
}
