/*
 * A two-dimensional point compared by exact equality of X and Y; == and != call Equals, and the
 * hash XORs the two coordinate hashes.
 */
using System;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    public struct Point
    {
        public double X { get; set; }

        public double Y { get; set; }
        
        #region Equality
        public override bool Equals(object obj)
        {
            if ((obj != null) && obj is Point other)
            {
                // This is exact double comparison, so NaN never equals itself and a point with a
                // NaN coordinate is unequal even to itself.
                return this.X == other.X
                    && this.Y == other.Y;
            }

            return false;
        }

        public override int GetHashCode()
        {
            return this.X.GetHashCode() ^ this.Y.GetHashCode();
        }

        public static bool operator ==(Point point1, Point point2)
        {
            return point1.Equals(point2);
        }

        public static bool operator !=(Point point1, Point point2)
        {
            return !point1.Equals(point2);
        }
        #endregion
    }
}
