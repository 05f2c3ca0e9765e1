/*
 * Maps a temperature and three component ratios to a 3D point. X and Y place the mixture on an
 * equilateral triangle of side 400, and Z is the temperature. Component1's vertex is at (400, 0),
 * component2's apex at about (200, 346.4) and component3's vertex at the origin. PointOnDiagram
 * picks a formula by which ratios are zero, and PointOnTernaryDiagram wraps the result in a
 * TernaryPoint.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace SimCentral.Client.SimEditor.View.TernaryPlot
{
    public static class Calculate
    {
        public const int SizeOfEquilateralTriangle = 400;
        /// <summary>
        /// Degrees are converted to radians; Sin60 is about 0.866, making the triangle about 346.4
        /// high.
        /// </summary>
        public static readonly double Cos30 = Math.Cos(30.0 / 180 * Math.PI);
        public static readonly double Cos60 = Math.Cos(60.0 / 180 * Math.PI);
        public static readonly double Sin30 = Math.Sin(30.0 / 180 * Math.PI);
        public static readonly double Sin60 = Math.Sin(60.0 / 180 * Math.PI);
        public static readonly double Tan60 = Math.Tan(60.0 / 180 * Math.PI);

        /// <summary>
        /// Bottom edge: X reduces to 400 × ratio, so 0 gives the origin and 1 gives (400, 0).
        /// </summary>
        private static Point3D Component1Point(double component1Ratio, double temperature)
        {
            return new Point3D
            {
                X = -1 * SizeOfEquilateralTriangle * (1 - component1Ratio) + SizeOfEquilateralTriangle,
                Y = 0,
                Z = temperature
            };
        }

        /// <summary>
        /// Right edge, from (400, 0) at ratio 0 to the apex at ratio 1; 0.5 gives about (300,
        /// 173.2).
        /// </summary>
        private static Point3D Component2Point(double component2Ratio, double temperature)
        {
            return new Point3D
            {
                X = -0.5 * SizeOfEquilateralTriangle * component2Ratio + SizeOfEquilateralTriangle,
                Y = SizeOfEquilateralTriangle * Sin60 * component2Ratio,
                Z = temperature
            };
        }

        /// <summary>
        /// Left edge, from the apex at ratio 0 to the origin at ratio 1.
        /// </summary>
        private static Point3D Component3Point(double component3Ratio, double temperature)
        {
            return new Point3D
            {
                X = 0.5 * SizeOfEquilateralTriangle * (1 - component3Ratio),
                Y = SizeOfEquilateralTriangle * Sin60 * (1 - component3Ratio),
                Z = temperature
            };
        }

        public static Point3D PointOnDiagram(in (double temperature, double component1, double component2, double component3) point)
        {
            // All three ratios zero match this first test and give (0, 0, temperature).
            if (point.component2.Equals(0) && point.component3.Equals(0))
            {
                return Component1Point(point.component1, point.temperature);
            }

            if (point.component1.Equals(0) && point.component3.Equals(0))
            {
                return Component2Point(point.component2, point.temperature);
            }

            if (point.component1.Equals(0) && point.component2.Equals(0))
            {
                return Component3Point(point.component3, point.temperature);
            }

            // A binary mixture lies on the edge between its two vertices, found from one ratio;
            // (0.5, 0.5, 0) gives about (300, 173.2).
            if (point.component1 > 0 && point.component2 > 0 && point.component3.Equals(0))
            {
                return Component2Point(point.component2, point.temperature);
            }

            if (point.component2 > 0 && point.component3 > 0 && point.component1.Equals(0))
            {
                return Component3Point(point.component3, point.temperature);
            }

            if (point.component1 > 0 && point.component3 > 0 && point.component2.Equals(0))
            {
                return Component1Point(point.component1, point.temperature);
            }

            // Here X = 400 × component1 + 200 × component2 and Y = 346.4 × component2, so
            // component3 only selects this branch. For (0.2, 0.3, 0.5): Y ≈ 103.9, X = 80 + 60 =
            // 140.
            if (point.component1 > 0 && point.component2 > 0 && point.component3 > 0)
            {
                double intY = SizeOfEquilateralTriangle * Sin60 * point.component2; //new Y intercept for line 2
                double intX = Component1Point(point.component1, point.temperature).X + (intY / Tan60);

                return new Point3D(intX, intY, point.temperature);
            }

            // Reached when a ratio is negative or NaN and no earlier test matched, for example
            // (0.5, -0.1, 0.6).
            throw new ArgumentOutOfRangeException(nameof(point));
        }

        public static TernaryPoint PointOnTernaryDiagram(in (double temperature, double component1, double component2, double component3) point, Color lineColor, double thickness = 1.5)
        {
            Point3D pointLocation = PointOnDiagram(in point);
            return new TernaryPoint(pointLocation, lineColor, thickness);
        }
    }
}
