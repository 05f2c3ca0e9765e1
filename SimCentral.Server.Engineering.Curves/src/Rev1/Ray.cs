using System.Linq;

namespace SimCentral.Server.Engineering.Curves.Rev1
{
    /// <summary>
    /// Ray
    /// </summary>
    public class Ray
    {
        /// <summary>
        /// Normal vector start X point
        /// </summary>
        public double X1 { get; set; }

        /// <summary>
        /// Normal vector start Y point
        /// </summary>
        public double Y1 { get; set; }

        /// <summary>
        /// Normal vector end X point
        /// </summary>
        public double X2 { get; set; }

        /// <summary>
        /// Normal vector end Y point
        /// </summary>
        public double Y2 { get; set; }

        /// <summary>
        /// Gradient of the normal vector
        /// </summary>
        public double M { get; set; }

        /// <summary>
        /// Calculates the x and Y point based on then distance from (x1, y1) and (x2,y2)
        /// </summary>
        /// <param name="distance">Distance to calculate</param>
        /// <returns>x and Y value based on the ray and distance</returns>
        public (double X, double Y) GetXY(double distance)
        {
            // The distance is a fraction from (X1, Y1) toward (X2, Y2), not a length.
            var deltaX = X2 - X1;
            var deltaY = Y2 - Y1;

            // For example, 0 gives (X1, Y1), 1 gives (X2, Y2), and 0.5 with X1=2 and X2=6 gives
            // X=4. Values outside 0 to 1 extrapolate along the line.
            return ((deltaX * distance) + X1, (deltaY * distance) + Y1);
        }
    }
}
