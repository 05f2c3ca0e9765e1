/*
 * Helpers for integer points: assertion-based equality checks for single points and sequences,
 * plus distance, midpoint, grid generation, offsetting and formatting. The equality checks report
 * failures through AssertUtilities, with messages naming the coordinate or index that differed.
 */
using Ixvoto.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixvoto.Math
{
    public static class IntGeometryUtilities
    {
        public static void AreEqual(IntPoint expected, IntPoint actual)
        {
            AssertUtilities.AreEqual(expected.X, actual.X, "X values are not equal");
            AssertUtilities.AreEqual(expected.Y, actual.Y, "Y values are not equal");
        }

        public static void AreEqual(IntPoint expected, IntPoint actual, string message)
        {
            AssertUtilities.AreEqual(expected.X, actual.X, message + "(X)");
            AssertUtilities.AreEqual(expected.Y, actual.Y, message + "(Y)");
        }

        public static void AreEqual(IEnumerable<IntPoint> expectedPoints, IEnumerable<IntPoint> actualPoints)
        {
            // Both sequences must be null or both non-null; when both are null they count as equal
            // and nothing more is checked.
            AssertUtilities.AssertNullSynchronized(expectedPoints, actualPoints);

            if (expectedPoints == null)
            {
                return;
            }

            // Each sequence is enumerated once for Count and again by Zip, so they must yield the
            // same items on every pass.
            AssertUtilities.AreEqual(expectedPoints.Count(), actualPoints.Count(), "lists do not have the same length");

            int index = 0;
            var pointPairs = expectedPoints.Zip(actualPoints, (l, v) => new {l, v});

            foreach (var pointPair in pointPairs)
            {
                IntPoint expected = pointPair.l;
                IntPoint actual = pointPair.v;

                // The index in the message gives the position of the first mismatched pair.
                IntGeometryUtilities.AreEqual(expected, actual, "points are not equal at index = " + index.ToString());
                index++;
            }
        }

        public static IntPoint CreatePoint(IntPoint intPoint, int offsetX, int offsetY)
        {
            return new IntPoint(intPoint.X + offsetX, intPoint.Y + offsetY);
        }

        public static double Distance(IntPoint ptA, IntPoint ptB)
        {
            // Differences are taken in double so coordinates far apart do not overflow before the
            // square root is taken.
            var dx = ((double)ptB.X - ptA.X);
            var dy = ((double)ptB.Y - ptA.Y);
            return System.Math.Sqrt(dx * dx + dy * dy);
        }

        public static IEnumerable<IntPoint> GetGridPositions(int xOffset, int yOffset, int spacing, int widthInCells, int heightInCells)
        {
            // X is the outer loop, so points come column by column: spacing 10, offset (5,5) and a
            // 2 by 2 grid yield (5,5), (5,15), (15,5), (15,15).
            for (int xIndex = 0; xIndex < widthInCells; xIndex++)
            {
                for (int yIndex = 0; yIndex < heightInCells; yIndex++)
                {
                    var x = spacing * xIndex + xOffset;
                    var y = spacing * yIndex + yOffset;
                    yield return new IntPoint(x, y);
                }
            }
        }

        public static double GetMidpoint(int x1, int x2)
        {
            // Dividing by 2.0 keeps the half, so 1 and 2 give 1.5.
            return (x1 + x2) / 2.0;
        }

        public static IntPoint GetMidpoint(IntPoint intPointA, IntPoint intPointB)
        {
            var x = IntGeometryUtilities.GetMidpoint(intPointA.X, intPointB.X);
            var y = IntGeometryUtilities.GetMidpoint(intPointA.Y, intPointB.Y);

            // The cast truncates toward zero, so a midpoint of 1.5 becomes 1 and -1.5 becomes -1.
            return new IntPoint((int)x, (int)y);
        }

        public static string ToStringParentheses(this IntPoint intPoint)
        {
            // Uses the current culture's integer formatting.
            return "(" + intPoint.X.ToString() + ", " + intPoint.Y.ToString() + ")";
        }

    }
}
