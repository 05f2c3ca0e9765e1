using Ixvoto.Math.Interpolation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SimCentral.Server.Engineering.Curves.Rev1
{
    /// <summary>
    /// CurveHelpers
    /// </summary>
    public static class CurveHelpers
    {
        /// <summary>
        /// Creates an  IInterpolator from a list of rays
        /// </summary>
        /// <param name="distance"></param>
        /// <param name="rays"></param>
        /// <returns></returns>
        public static IInterpolator MakeInterpolator(double distance, List<Ray> rays)
        {
            // The first and last rays are left out when measuring the spread, so the duplicate
            // tolerance comes from the inner rays only. This needs at least three rays, or
            // GetRange throws.
            var subRays = rays.GetRange(1, rays.Count - 2);
            var rangeX = subRays.Max(x => x.X1) - subRays.Min(x => x.X1);
            var rangeY = subRays.Max(y => y.Y1) - subRays.Min(y => y.Y1);

            var ds = new List<Tuple<double, double>>();
            foreach (var r in rays)
            {
                var (x, y) = r.GetXY(distance);

                //We have to remove non-unique finite values to make this work
                // and remove duplicative points
                var eps = 0.02;
                // A point is dropped only when an earlier point lies within 2% of the inner range
                // on both axes. For example, with an X range of 50, points closer than 1.0 in X
                // and also close in Y count as duplicates.
                if (!ds.Exists(point => Math.Abs(point.Item1 - x) < rangeX * eps && Math.Abs(point.Item2 - y) < rangeY * eps))
                {
                    //Ok, this is a good point
                    ds.Add(new Tuple<double, double>(x, y));
                }
            }
            // Tuples sort by Item1 and then by Item2, so the spline receives points in ascending X
            // order.
            ds.Sort();

            return new SimSciSpline(ds, "X", "Y");
        }

        /// <summary>
        /// Applies a power law to scale a curve
        /// </summary>
        /// <param name="scale"></param>
        /// <param name="baseCurve"></param>
        /// <param name="xExp"></param>
        /// <param name="yExp"></param>
        /// <returns></returns>
        public static IInterpolator MakeInterpolator(double scale, IInterpolator baseCurve, double xExp, double yExp)
        {
            // Zero exponents give factors of 1, so the base curve is returned unchanged and no new
            // spline is built.
            if (xExp == 0.0 && yExp == 0.0)
            {
                return baseCurve;
            }

            // The scale is clamped to at least 0.01, which keeps zero or negative scales out of
            // Math.Pow. For example, a scale of 0 with xExp 2 gives a factor of 0.0001.
            var xFactor = Math.Pow(Math.Max(scale, 0.01), xExp);
            var yFactor = Math.Pow(Math.Max(scale, 0.01), yExp);

            return new SimSciSpline(baseCurve.NormalVector.Select(item => new Tuple<double, double>(item.X * xFactor, item.Y * yFactor)), "x", "y");
        }

        /// <summary>
        /// Gets a list of rays from a curve interpolation
        /// </summary>
        /// <param name="curve"></param>
        /// <returns></returns>
        public static List<Ray> GetRays(IInterpolator curve)
        {
            var rays = new List<Ray>();
            foreach (var point in curve.NormalVector)
            {
                var x = point.X;
                var y = point.Y;

                var m = point.M;
                rays.Add(new Ray { X1 = x, X2 = x, Y1 = y, Y2 = y, M = m });
            }
            return rays;
        }

        /// <summary>
        /// Gets a list of rays from the supplied interpolator by creating tangential rays
        /// to the supplied upper and lower curve.
        /// </summary>
        /// <param name="upperCurve">Upper curve</param>
        /// <param name="lowerCurve">Lower curve</param> 
        public static List<Ray> GetRays(IInterpolator upperCurve, IInterpolator lowerCurve)
        {
            // The locus comes only from the upper curve, so every ray, whether it starts on the
            // upper or the lower curve, aims through the same point.
            var locus = FindLocusPointForRays(upperCurve);

            var retval = new List<Ray>(upperCurve.NormalVector.Count + lowerCurve.NormalVector.Count);

            //Do upper rays first
            foreach (var point in upperCurve.NormalVector)
            {
                var xUpper = point.X;
                var yUpper = point.Y;
                var m = point.M;

                var rayUpper = new Ray { X2 = xUpper, Y2 = yUpper, M = m };
                FindIntersects(lowerCurve, rayUpper, true, locus);

                retval.Add(rayUpper);
            }

            //Now Do the lower rays
            foreach (var point in lowerCurve.NormalVector)
            {
                var xLower = point.X;
                var yLower = point.Y;
                var m = point.M;

                var rayLower = new Ray { X1 = xLower, Y1 = yLower, M = m };
                FindIntersects(upperCurve, rayLower, false, locus);

                retval.Add(rayLower);
            }

            // Upper and lower rays are merged and ordered by their X1 position on the lower curve,
            // giving one sweep from left to right.
            return retval.OrderBy(e => e.X1).ToList();
        }

        /// <summary>
        /// Calculates the point at which all rays would cross assuming that the orthangonal lines did not also cross the curve
        /// </summary>
        /// <param name="baseCurve">Base curve - upper or lower</param>
        /// <returns>(X,Y) point at which orthanginal rays cross</returns>
        private static (double x, double y) FindLocusPointForRays(IInterpolator baseCurve)
        {
            var locusX = 0.0;
            var locusY = 0.0;

            //Obtain the tangent calculated during normal vector calculation, gradient = 1/ m
            var (midX, _, midM) = baseCurve.NormalVector[0];
            // This takes the X of the last normal-vector point, not a Y value, so the locus X
            // below is the midpoint between the first and last X.
            var midY = baseCurve.NormalVector[baseCurve.NormalVector.Count - 1].X;

            //Calculate Delta X to either end of the curve in terms of fraction from the midpoint as defined by gradient
            var fracX = 1.0 / -(midM);

            //Only do for nonzero sensitive ranges - where numerical sensitivities break things
            var sgn = 0;
            var eps = Math.Abs(fracX);
            // A gradient factor above 100 or below 0.01 in size leaves the sign at zero. Zero is
            // still treated as convex, so the midpoint locus is used.
            if (eps < 100.0 && eps > 0.01)
            {
                sgn = Math.Sign(fracX);
            }

            //If subtraction is negative convex
            if (sgn >= 0)
            {
                locusX = (midY - midX) / 2.0 + midX;
            }
          
            return (locusX, locusY);
        }

        private static Ray FindIntersects(IInterpolator otherCurve, Ray ray, bool invert, (double x, double y) locus)
        {
            var x = invert ? ray.X2 : ray.X1;
            var y = invert ? ray.Y2 : ray.Y1;

            // A run smaller than 1e-6 in size is replaced by 1e-6, so points at the locus X avoid
            // dividing by zero. The slope then becomes very large instead.
            var m = ((y - locus.y) / (Math.Abs(x - locus.x) < 1e-6 ? 1e-6 : x - locus.x));

            //Find intersect with other curve
            var delY = 100.0;
            var ex = x;
            var ey = y;
            // Newton iteration on the gap between the other curve and the line through the locus.
            // It stops when a step is under 0.001 in X or after 100 iterations. If it has not
            // converged, the last estimate is kept.
            for (int j = 0; delY > 0.001 && j < 100; j++)
            {
                //Evaluate the other curve at the current point
                otherCurve.Evaluate(ex, out ey, out double dy);

                //Equation of line from curve to locus
                var en = (ey - m * ex + m * x - y);
                //Derivative of numerator with respect to ex
                var dn = (dy - m);
                // A zero dn, where the curve slope equals the line slope, gives a non-finite step.
                // That step then spreads into the ray end.
                var ed = ex - (en / dn);
                //Find delY to decide when to stop
                delY = Math.Abs(ed - ex);

                //update ex for next iteration
                ex = ed;
            }

            // When invert is true, the ray was started from an upper point (X2, Y2), so the
            // intersection fills its lower end. Otherwise the found point fills the upper end.
            if (invert)
            {
                ray.X1 = ex;
                ray.Y1 = ey;
            }
            else
            {
                ray.X2 = ex;
                ray.Y2 = ey;
            }

            return ray;
        }

        /// <summary>
        /// Finds the point at which the surage line interesects the provided curve. 
        /// Suitable for use whith Lq where its known 
        /// that lines are predominately straight on the chart. 
        /// </summary>
        /// <param name="headCurve"></param>
        /// <param name="surgeLine"></param>
        /// <returns>X value</returns>
        public static double FindSurgePoint(IInterpolator headCurve, IInterpolator surgeLine)
        {
            var valX = 0.0;
            for (var x = 0; x < surgeLine.NormalVector.Count - 1; x++)
            {
                var aX = surgeLine.NormalVector[x].X;
                var aX1 = surgeLine.NormalVector[x + 1].X;
                var uA = 0.0;
                var uB = 0.0;
                for (var y = 0; y < headCurve.NormalVector.Count - 1; y++)
                {
                    //Denominators
                    var d1 = surgeLine.NormalVector[x].X - surgeLine.NormalVector[x + 1].X;
                    var d2 = surgeLine.NormalVector[x].Y - surgeLine.NormalVector[x + 1].Y;
                    var d3 = surgeLine.NormalVector[x].X - headCurve.NormalVector[y].X;
                    var d4 = surgeLine.NormalVector[x].Y - headCurve.NormalVector[y].Y;
                    var d5 = headCurve.NormalVector[y].X - headCurve.NormalVector[y + 1].X;
                    var d6 = headCurve.NormalVector[y].Y - headCurve.NormalVector[y + 1].Y;
                    var d7 = d1 * d6 - d2 * d5;
                    //Check for valid number first


                    if (d7 != 0.0)
                    {
                        // uA and uB are the line-segment intersection parameters. uA is the
                        // fraction along the surge segment, and uB is the fraction along the head
                        // segment.
                        uA = (d3 * d6 - d4 * d5) / d7;
                        uB = -(d1 * d4 - d2 * d3) / d7;
                        valX = surgeLine.NormalVector[x].X + uA * (aX1 - aX);

                        //Checks to end the loop
                        if (uB >= 0.0 && uB <= 1.0)
                            break;      
                    }
                }

                // If no head segment gave a nonzero determinant, uA is still 0 and the outer loop
                // stops on the first surge segment. A crossing off every head segment (uB outside
                // 0 to 1) goes on to the next surge segment.
                if (uA <= 1.0 && uB >= 0.0 && uB <= 1.0)
                    break;
            }

            // If the surge line has fewer than two points, this returns 0.
            return valX;
        }
    }
}
