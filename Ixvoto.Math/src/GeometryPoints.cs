/*
 * Two immutable coordinate pairs, one with integer and one with double coordinates, whose values
 * are set only by the constructor through get-only properties.
 */
namespace Ixvoto.Math
{
    public struct IntPoint
    {
        public IntPoint(int x, int y)
        {
            this.X = x;
            this.Y = y;
        }

        public int X { get; }

        public int Y { get; }
    }

    public struct DoublePoint
    {
        public DoublePoint(double x, double y)
        {
            this.X = x;
            this.Y = y;
        }

        public double X { get; }

        public double Y { get; }
    }
}
