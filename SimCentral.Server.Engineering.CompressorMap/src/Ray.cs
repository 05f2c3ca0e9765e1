/*
 * Holds a line segment from (X1, Y1) to (X2, Y2); GetXY interpolates linearly along it, giving the
 * start point at distance 0 and the end point at 1.
 */
namespace SimCentral.Server.Engineering.CompressorMap
{
    public class Ray
    {
        public double X1 { get; set; }
        public double Y1 { get; set; }
        public double X2 { get; set; }
        public double Y2 { get; set; }
        public double M { get; set; }
        public (double, double) GetXY(double distance)
        {
            return ((X2 - X1) * distance + X1, (Y2 - Y1) * distance + Y1);
        }
    }
}
