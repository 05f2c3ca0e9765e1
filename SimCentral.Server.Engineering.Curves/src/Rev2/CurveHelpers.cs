/*
 * Builds and reshapes curve interpolators for a family of rays. It samples rays between two
 * bounding curves, turns curve nodes into rays, rebuilds a spline from ray points at a given
 * distance, scales a curve by powers of a scale factor, and intersects a head curve with a surge
 * line. GetRays(upper, lower, n) yields the kind of ray list MakeInterpolator(distance, rays)
 * turns back into a spline. The static class keeps no fields, and every new curve is a
 * SimSciSpline built from (x, y) tuples.
 */
using Ixvoto.Math.Interpolation;
using System;
using System.Collections.Generic;
using System.Linq;
using SimCentral.Server.Engineering.Curves.Rev1;

namespace SimCentral.Server.Engineering.Curves.Rev2
{
    public static class CurveHelpers
    {
        /// <summary>
        /// Returns an interpolator of the rays taken from the interepolators that make the curve
        /// </summary>
        public static IInterpolator MakeInterpolator(double distance, List<Ray> rays)
        {
            // Needs at least three rays, since fewer makes GetRange or Max throw. The first and
            // last rays are left out of the ranges; when the list comes from GetRays(upper, lower,
            // n), these are the two rays placed one step beyond the curve ends.
            var middleRays = rays.GetRange(1, rays.Count - 2);
            var rangeX = middleRays.Max(x => x.X1) - middleRays.Min(x => x.X1);
            var rangeY = middleRays.Max(y => y.Y1) - middleRays.Min(y => y.Y1);
            var coordinates = new List<Tuple<double, double>>();
            foreach (var ray in rays)
            {
                var (x, y) = ray.GetXY(distance);
                var eps = 0.02;
                // A point is dropped only when some kept point lies within 2% of rangeX in x and
                // some kept point, not necessarily the same one, lies within 2% of rangeY in y.
                // For example, rangeX 100 gives a tolerance of 2, so x 50.5 matches a kept 50. A
                // zero range never matches, so every point is kept.
                var doesXContain = coordinates.Exists(xVal => Math.Abs(xVal.Item1 - x) < rangeX * eps);
                var doesYContain = coordinates.Exists(yVal => Math.Abs(yVal.Item2 - y) < rangeY * eps);
                if (!(doesXContain && doesYContain))
                {
                    coordinates.Add(new Tuple<double, double>(x, y));
                }
            }
            // Tuple comparison orders by x, then by y, so the spline gets ascending x.
            coordinates.Sort();
            return new SimSciSpline(coordinates, "X", "Y");
        }
        /// <summary>
        /// Returns an interpolator of the curve tailored by the X and Y exponents
        /// </summary>
        public static IInterpolator MakeInterpolator(double scale, IInterpolator baseCurve, double xExp, double yExp)
        {
            // Zero exponents would give factors of 1, so the base curve is returned as is.
            if (xExp == 0 && yExp == 0)
            {
                return baseCurve;
            }
            // Clamping scale to 0.01 keeps the base positive, so a zero or negative scale with a
            // negative or fractional exponent gives no infinity or NaN. For example, scale 2 with
            // xExp 1 and yExp 2 doubles every x and multiplies every y by 4.
            double xFactor = Math.Pow(Math.Max(scale, 0.01), xExp);
            double yFactor = Math.Pow(Math.Max(scale, 0.01), yExp);
            // Only each node's x and y are carried over; its third value is dropped.
            return new SimSciSpline(baseCurve.NormalVector.Select((item) => new Tuple<double, double>(item.Item1 * xFactor, item.Item2 * yFactor)), "x", "y");
        }
        /// <summary>
        /// Returns a list of ray that is a subset of the interpolator
        /// </summary>
        public static List<Ray> GetRays(IInterpolator curve)
        {
            var rays = new List<Ray>();
            // Each node becomes a zero-length ray with both ends on the node and M taken from the
            // node's third value.
            foreach (var (x, y, m) in curve.NormalVector)
            {
                rays.Add(new Ray()
                {
                    X1 = x,
                    X2 = x,
                    Y1 = y,
                    Y2 = y,
                    M = m
                });
            }
            return rays;
        }
        /// <summary>
        /// Get the rays between the upper and lower curve based on the given number of rays
        /// </summary>
        public static List<Ray> GetRays(IInterpolator upperCurve, IInterpolator lowerCurve, int numberOfRays)
        {
            var rays = new List<Ray>(numberOfRays);
            double upperStartX = upperCurve.NormalVector[0].Item1;
            double upperEndX = upperCurve.NormalVector[upperCurve.NormalVector.Count - 1].Item1;
            double lowerStartX = lowerCurve.NormalVector[0].Item1;
            double lowerEndX = lowerCurve.NormalVector[lowerCurve.NormalVector.Count - 1].Item1;

            // Runs from -1 to numberOfRays, making numberOfRays + 2 rays. Indices 0 and
            // numberOfRays - 1 hit the curve ends, and the extra two are extrapolated one step
            // outside. For example, lower x from 0 to 10 with 3 rays gives x of -5, 0, 5, 10 and
            // 15.
            for (int i = -1; i < numberOfRays + 1; i++)
            {
                // numberOfRays must be at least 2 for a finite step. Each curve is stepped over
                // its own x span, so the i-th lower point is paired with the i-th upper point.
                var stepSize = (lowerEndX - lowerStartX) / (numberOfRays - 1);
                var lowerX = lowerStartX + (((double)i) * stepSize);
                lowerCurve.Evaluate(lowerX, out double lowerY, out double lowerM);
                stepSize = (upperEndX - upperStartX) / (numberOfRays - 1);
                var upperX = upperStartX + (((double)i) * stepSize);
                upperCurve.Evaluate(upperX, out double upperY, out double upperM);

                var ray = new Ray()
                {
                    X1 = lowerX,
                    X2 = upperX,
                    Y1 = lowerY,
                    Y2 = upperY,
                    M = 0.0D
                };
                rays.Add(ray);
            }
            // Orders the rays by their lower-curve x.
            return rays.OrderBy(e => e.X1).ToList();
        }
        /// <summary>
        /// Find the surge point
        /// </summary>
        public static double FindSurgePoint(IInterpolator headCurve, IInterpolator surgeLine)
        {
            var surgePoint = new ValueTuple<double, double>();
            // When the head curve starts to the right of the surge line, a point evaluated at the
            // surge line's first x is prepended so the head curve reaches that start.
            if (headCurve.NormalVector[0].Item1 > surgeLine.NormalVector[0].Item1)
            {
                double firstSurge = surgeLine.NormalVector[0].Item1;
                headCurve.Evaluate(firstSurge, out double yAtFirstSurge, out double M);
                var coord = new List<Tuple<double, double>>()
                {
                    new Tuple<double,double>(firstSurge, yAtFirstSurge)
                };
                foreach (var (x, y, m) in headCurve.NormalVector)
                {
                    coord.Add(new Tuple<double, double>(x, y));
                }
                headCurve = new SimSciSpline(coord, "x", "y");
            }
            // Tests each surge segment against each head segment with the parametric line
            // intersection. uA is the position along the surge segment and uB the position along
            // the head segment; both in [0, 1] means the segments cross.
            for (int i = 0; i < surgeLine.NormalVector.Count - 1; i++)
            {
                var su1X = surgeLine.NormalVector[i].Item1;
                var su2X = surgeLine.NormalVector[i + 1].Item1;
                var su1Y = surgeLine.NormalVector[i].Item2;
                var su2Y = surgeLine.NormalVector[i + 1].Item2;
                double uA = 0;
                double uB = 0;
                for (int j = 0; j < headCurve.NormalVector.Count - 1; j++)
                {
                    double dx1 = surgeLine.NormalVector[i].Item1 - surgeLine.NormalVector[i + 1].Item1;
                    double dy1 = surgeLine.NormalVector[i].Item2 - surgeLine.NormalVector[i + 1].Item2;
                    double dx2 = surgeLine.NormalVector[i].Item1 - headCurve.NormalVector[j].Item1;
                    double dy2 = surgeLine.NormalVector[i].Item2 - headCurve.NormalVector[j].Item2;
                    double dx3 = headCurve.NormalVector[j].Item1 - headCurve.NormalVector[j + 1].Item1;
                    double dy3 = headCurve.NormalVector[j].Item2 - headCurve.NormalVector[j + 1].Item2;
                    double denom = (dx1 * dy3 - dy1 * dx3);
                    // A zero denominator means the segments are parallel, and they are skipped.
                    if (denom != 0)
                    {
                        double ua = (dx2 * dy3 - dy2 * dx3);
                        double ub = -(dx1 * dy2 - dy1 * dx2);
                        uA = ua / denom;
                        uB = ub / denom;
                        // The point is stored for every non-parallel pair, even one outside the
                        // segments. With no true crossing, the last computed line intersection is
                        // returned, and 0 when every pair is parallel.
                        surgePoint.Item1 = su1X + uA * (su2X - su1X);
                        surgePoint.Item2 = su1Y + uA * (su2Y - su1Y);
                        if (uB >= 0 && uB <= 1) { break; }
                    }
                }
                if (uA >= 0 && uA <= 1 && uB >= 0 && uB <= 1)
                {
                    break;
                }
            }
            // Only the x of the intersection is returned.
            return surgePoint.Item1;
        }
    }
}
