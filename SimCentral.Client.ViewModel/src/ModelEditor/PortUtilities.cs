namespace SimCentral.Client.ViewModel.ModelEditor
{
    using System;
    using System.Windows;

    /// <summary>
    /// The grid the port editor places ports on: a port's position is snapped to the nearest grid
    /// point (one port unit at the icon editor's scale of two).
    /// </summary>
    public static class PortUtilities
    {
        public const double GridOffsetX = 2.0;

        public const double GridOffsetY = 2.0;

        /// <summary>The grid point nearest to (x, y).</summary>
        public static Point CalculateSnappedCoordinates(double gridOffsetX, double gridOffsetY, double x, double y)
        {
            return new Point(Snap(x, gridOffsetX), Snap(y, gridOffsetY));
        }

        private static double Snap(double value, double grid)
        {
            return grid > 0 ? Math.Round(value / grid, MidpointRounding.AwayFromZero) * grid : value;
        }
    }
}
