/*
 * Adds marker points to the shared viewport Children, each as a short pipe rising from the given
 * point to Z = 2.
 */
namespace SimCentral.Client.SimEditor.View.TernaryPlot
{
    using System.Windows.Media;
    using System.Windows.Media.Media3D;

    using HelixToolkit.Wpf;

    public class TernarySinglePoint
    {
        private readonly Visual3DCollection children;

        public TernarySinglePoint(Visual3DCollection tChildren)
        {
            children = tChildren;
        }

        public void AddSinglePoint(Point3D point, Color color, MarkerTypes markerTypes)
        {
            // Large markers are 10 units wide and others 5. Filled markers have inner diameter 0;
            // the rest are rings whose inner diameter is 3 less, such as 7 for a large ring.
            var thickness = markerTypes.HasFlag(MarkerTypes.Large) ? 10 : 5;
            var fill = markerTypes.HasFlag(MarkerTypes.Fill);

            var pipeVisual3D = new PipeVisual3D
            {
                Point1 = point,
                Point2 = new Point3D(point.X, point.Y, 2),
                Diameter = thickness,
                InnerDiameter = fill ? 0 : thickness - 3,
                Fill = new SolidColorBrush(color),
            };

            children.Add(pipeVisual3D);
        }
    }
}
