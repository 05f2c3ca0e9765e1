using System;
using System.Collections.Generic;
using System.Linq;
using Ixvoto.Utilities;

namespace Ixvoto.Math
{
    /// <summary>
    /// Utility methods for creating, measuring and comparing DoublePoint values.
    /// </summary>
    public static class DoubleGeometryUtilities
    {
        /// <summary>
        /// Determines whether the specified expected are equal.
        /// </summary>
        /// <param name="expected">DoublePoint expected.</param>
        /// <param name="actual">DoublePoint <paramref name="actual" />d.</param>
        /// <param name="tolerance">The tolerance.</param>
        public static void AreEqual(DoublePoint expected, DoublePoint actual, double tolerance)
        {
            AssertUtilities.AreEqual(expected.X, actual.X, tolerance, "X values are not equal");
            AssertUtilities.AreEqual(expected.Y, actual.Y, tolerance, "Y values are not equal");
        }

        /// <summary>
        /// Determines whether the specified expected are equal.
        /// </summary>
        /// <param name="expected">DoublePoint expected.</param>
        /// <param name="actual">DoublePoint <paramref name="actual" />d.</param>
        /// <param name="tolerance">The tolerance.</param>
        /// <param name="message">The failure message...</param>
        public static void AreEqual(DoublePoint expected, DoublePoint actual, double tolerance, string message)
        {
            AssertUtilities.AreEqual(expected.X, actual.X, tolerance, message + "(X)");
            AssertUtilities.AreEqual(expected.Y, actual.Y, tolerance, message + "(Y)");
        }

        /// <summary>
        /// Determines whether the specified expected points are equal.
        /// </summary>
        /// <param name="expectedPoints">DoublePoint[] expected.</param>
        /// <param name="actualPoints">DoublePoint[] <paramref name="actualPoints" />d.</param>
        /// <param name="tolerance">The tolerance.</param>
        public static void AreEqual(IEnumerable<DoublePoint> expectedPoints, IEnumerable<DoublePoint> actualPoints, double tolerance)
        {
            // Both sequences must be null together or non-null together; when both are null
            // nothing is compared.
            AssertUtilities.AssertNullSynchronized(expectedPoints, actualPoints);

            if (expectedPoints == null)
            {
                return;
            }

            // Checking the lengths first matters because Zip stops at the shorter sequence and
            // would hide extra points.
            AssertUtilities.AreEqual(expectedPoints.Count(), actualPoints.Count(), "lists do not have the same length");

            int index = 0;
            foreach (var tuple in expectedPoints.Zip(actualPoints, (l, v) => new { expected = l, actual = v }))
            {
                var expected = tuple.expected;
                var actual = tuple.actual;
                AreEqual(expected, actual, tolerance, "points are not equal at index = " + index);
                index++;
            }
        }

        /// <summary>
        /// Creates a new DoublePoint point based on a source DoublePoint.
        /// </summary>
        /// <param name="doublePoint">Source DoublePoint.</param>
        /// <param name="offsetX">Offset X.</param>
        /// <param name="offsetY">Offset Y.</param>
        /// <returns>New DoublePoint.</returns>
        public static DoublePoint CreatePoint(DoublePoint doublePoint, double offsetX, double offsetY)
        {
            return new DoublePoint(doublePoint.X + offsetX, doublePoint.Y + offsetY);
        }

        /// <summary>
        /// Calculates the distance between two points.
        /// </summary>
        /// <param name="ptA">Point A.</param>
        /// <param name="ptB">Point B.</param>
        /// <returns>Distance.</returns>
        public static double Distance(DoublePoint ptA, DoublePoint ptB)
        {
            double dx = ptB.X - ptA.X;
            double dy = ptB.Y - ptA.Y;
            return System.Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>
        /// Gets the grid points.
        /// </summary>
        /// <param name="xOffset">X offset.</param>
        /// <param name="yOffset">Y offset.</param>
        /// <param name="spacing">Spacing between points.</param>
        /// <param name="widthInCells">Width.</param>
        /// <param name="heightInCells">Height.</param>
        /// <returns>Collection of DoublePoints.</returns>
        public static IEnumerable<DoublePoint> GetGridPositions(int xOffset, int yOffset, int spacing, int widthInCells, int heightInCells)
        {
            // Points come out column by column: every y for xIndex 0 first. With offset (1,2),
            // spacing 10 and a 2x2 grid the order is (1,2), (1,12), (11,2), (11,12).
            for (int xIndex = 0; xIndex < widthInCells; xIndex++)
            {
                for (int yIndex = 0; yIndex < heightInCells; yIndex++)
                {
                    var x = (spacing * xIndex) + xOffset;
                    var y = (spacing * yIndex) + yOffset;
                    yield return new DoublePoint(x, y);
                }
            }
        }

        /// <summary>
        /// Gets the midpoint.
        /// </summary>
        /// <param name="x1">X1.</param>
        /// <param name="x2">X2.</param>
        /// <returns>Midpoint double.</returns>
        public static double GetMidpoint(double x1, double x2)
        {
            return (x1 + x2) / 2.0;
        }

        /// <summary>
        /// Gets the midpoint.
        /// </summary>
        /// <param name="doublePointA">DoublePoint A.</param>
        /// <param name="doublePointB">DoublePoint B.</param>
        /// <returns>Midpoint DoublePoint.</returns>
        public static DoublePoint GetMidpoint(DoublePoint doublePointA, DoublePoint doublePointB)
        {
            var x = GetMidpoint(doublePointA.X, doublePointB.X);
            var y = GetMidpoint(doublePointA.Y, doublePointB.Y);
            return new DoublePoint(x, y);
        }

        /// <summary>
        /// Returns the location as a string with parentheses.
        /// </summary>
        /// <param name="doublePoint">DoublePoint Location.</param>
        /// <returns>Location in string form.</returns>
        public static string ToStringParentheses(this DoublePoint doublePoint)
        {
            // Uses the current culture, so the decimal separator can be a comma, and this output
            // may be ambiguous next to the ", " separator.
            return "(" + doublePoint.X + ", " + doublePoint.Y + ")";
        }
    }
}
