namespace SimCentral.Client.ViewModel.Utilities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixvoto.Math.Interpolation;

    /// <summary>
    /// Points along the spline through a curve's points (the spline the server's curves use), for
    /// drawing the curve between its points.
    /// </summary>
    public static class InterpolatorHelper
    {
        /// <summary>
        /// The spline through the points (ordered by x) evaluated at the given number of evenly
        /// spaced x from the first point's to the last's; nothing with fewer than two distinct x.
        /// </summary>
        public static IList<Tuple<double, double>> Interpolate(IEnumerable<Tuple<double, double>> points, int count)
        {
            var ordered = points.GroupBy(p => p.Item1).Select(g => g.First()).OrderBy(p => p.Item1).ToList();
            var result = new List<Tuple<double, double>>();
            if (ordered.Count < 2 || count < 2)
            {
                return result;
            }

            var spline = new SimSciSpline(ordered);
            double first = ordered[0].Item1;
            double step = (ordered[ordered.Count - 1].Item1 - first) / (count - 1);
            for (int i = 0; i < count; i++)
            {
                double x = first + (i * step);
                spline.Evaluate(x, out double y, out _);
                result.Add(Tuple.Create(x, y));
            }

            return result;
        }
    }
}
