namespace SimCentral.Client.SimEditor.View.TernaryPlot
{
    using System.Collections.Generic;
    using System.Windows.Media;
    using System.Windows.Media.Media3D;

    using HelixToolkit.Wpf;

    /// <summary>
    /// Owns every LinesVisual3D it adds to the shared scene collection, so Clear removes only its
    /// own traces and leaves other scene objects alone.
    /// </summary>
    public class TernaryLinePlot
    {
        private readonly Visual3DCollection children;

        /// <summary>
        /// The path is the current <see cref="LinesVisual3D"/>
        /// </summary>
        private LinesVisual3D path;

        /// <summary>
        /// Traces keep track of the creates LinesVisual3D objects being added to the children.
        /// </summary>
        private readonly List<LinesVisual3D> traces = new List<LinesVisual3D>();

        public TernaryLinePlot(Visual3DCollection tChildren)
        {
            children = tChildren;
        }

        /// <summary>
        /// Helper function to add a point to the graph.  It checks to see if a point should be added and
        /// if an old point can be reused.
        /// </summary>
        /// <param name="point">The point to add.</param>
        /// <param name="path">The path receiving the point.</param>
        /// <param name="lastSegment">The direction of the last segment.</param>
        static void AddPointTo(
            Point3D point, ScreenSpaceVisual3D path, ref Vector3D lastSegment)
        {
            // LinesVisual3D draws pairs of points as separate segments, so the first two points
            // form the first segment and set the starting direction.
            if (path.Points.Count < 2)
            {
                path.Points.Add(point);
                if (path.Points.Count == 2)
                {
                    lastSegment = path.Points[1] - path.Points[0];
                    lastSegment.Normalize();
                }

                return;
            }

            // Later points either extend the last segment or start a new pair, which repeats the
            // previous end point so the drawn line stays connected.
            var last = path.Points[path.Points.Count - 1];
            var nextSegment = point - last;
            nextSegment.Normalize();

            // The cross product of two unit vectors is near zero when they point the same way or
            // exactly opposite, so the dot product is also checked to keep a reversal as a new
            // segment.
            var determinate = Vector3D.CrossProduct(nextSegment, lastSegment);
            // 0.0005 on the squared length means a turn of roughly 1.3 degrees or less is merged
            // into the current segment.
            var withinRange = determinate.LengthSquared < 0.0005
                && Vector3D.DotProduct(nextSegment, lastSegment) > 0;

            if (withinRange)
            {
                path.Points[path.Points.Count - 1] = point;
                // The sum is normalized again, so the cross-product test stays the same for long
                // straight runs.
                lastSegment = lastSegment + nextSegment;
                lastSegment.Normalize();
            }
            else
            {
                path.Points.Add(last);
                path.Points.Add(point);

                lastSegment = nextSegment;
            }
        }

        /// <summary>
        /// Plot points with a color and plot thickness
        /// </summary>
        /// <param name="pointsToBePlotted">Points to be plotted.</param>
        /// <param name="color">The color.</param>
        /// <param name="thickness">The thickness.</param>
        public void PlotPoints(
            IEnumerable<Point3D> pointsToBePlotted, Color color, double thickness)
        {
            // Every call makes a new visual; earlier traces stay in the scene until Clear.
            path = new LinesVisual3D()
            {
                Color = color,
                Thickness = thickness,
            };

            var lastSegment = new Vector3D();

            foreach (var point in pointsToBePlotted)
            {
                AddPointTo(point, path, ref lastSegment);
            }

            children.Add(path);
            traces.Add(path);
        }

        /// <summary>
        /// Clear the ternary plot.
        /// </summary>
        public void Clear()
        {
            foreach (var trace in traces)
            {
                children.Remove(trace);
            }

            // Clearing the list after removal means a second Clear does nothing.
            traces.Clear();
            path = null;
        }
    }
}
