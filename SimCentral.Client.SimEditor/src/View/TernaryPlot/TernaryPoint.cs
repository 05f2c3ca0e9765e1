/*
 * Holds one plot point with its color and line thickness. MoveBy returns the point shifted in X
 * and Y by a delta, with Z always zero, and leaves the stored point unchanged.
 */
namespace SimCentral.Client.SimEditor.View.TernaryPlot
{
    using System.Windows.Media;
    using System.Windows.Media.Media3D;

    public struct TernaryPoint
    {
        public Point3D Point;

        public Color Color;

        public double Thickness;

        public TernaryPoint(Point3D point, Color color, double thickness)
        {
            Point = point;
            Color = color;
            Thickness = thickness;
        }

        public Point3D MoveBy(Point3D deltaPoint)
        {
            return new Point3D
            {
                X = Point.X + deltaPoint.X,
                Y = Point.Y + deltaPoint.Y,
                Z = 0,
            };
        }
    }
}
