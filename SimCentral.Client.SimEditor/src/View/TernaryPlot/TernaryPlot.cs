/*
 * Draws a ternary diagram in a HelixToolkit viewport: triangle edges, grid lines with value
 * labels, component and basis captions, markers, line plots, and a cursor with guide lines. Every
 * helper here (the lazily built TernaryLinePlot and TernarySinglePoint objects, the labels and the
 * cursor) adds its visuals to this viewport's own Children. Clear, and Reset when the plot is not
 * already cleared, therefore empty them all at once. TriangularAxesLabels must run before
 * PlotTrianglePlaneMeshes or the cursor methods, because those read the component names and colors
 * it loads; before that they see null names and default, all-zero colors. The triangle's base runs
 * 400 units along X from the origin, and the static constructor sets its apex.
 */
namespace SimCentral.Client.SimEditor.View.TernaryPlot
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Media3D;

    using HelixToolkit.Wpf;

    /// <summary>
    /// TernaryPlot class is responsible for displaying a ternary diagram.
    /// </summary>
    public class TernaryPlot : HelixViewport3D
    {
        /// <summary>
        /// Starting with Helix Toolkit 2.3.1, when a MeshGeometryVisual3D (used in
        /// a BillboardTextVisual3D) is included in the scene, the SceneLight
        /// Color is reduced by 50%.  We define a dummy ambient light to
        /// compensate.
        /// </summary>
        private class FakeAmbientLight : LightSetup
        {
            /// <summary>
            /// A white ambient light is the brightest ambient setting, as the note inside says. The
            /// light group receives it each time this setup enters the scene, which CreateElements
            /// does on every Reset.
            /// </summary>
            protected override void AddLights(Model3DGroup lightGroup)
            {
                // For the ambient light, the brightness is determined by its color.  For example, if
                // its color's RGB values are 128,128,128, the brightness is 50%.
                // https://helix-toolkit.github.io/articles/cornerstone.html#Lighting
                lightGroup.Children.Add(new AmbientLight(Colors.White));
            }
        }

        /// <summary>
        /// Built once in the constructor and added to Children again by each Reset, after Clear or
        /// Reset has emptied the collection.
        /// </summary>
        private readonly FakeAmbientLight fakeAmbientLight;

        #region CLASS CONSTANTS FOR ENGINEERING UNITS
        /// <summary>
        /// Axis labels gap in 3D.
        /// </summary>
        private const int AxisLabelGap = 10;

        /// <summary>
        /// Axis thickness.
        /// </summary>
        private const int AxisThickness = 1;

        /// <summary>
        /// Compared case-insensitively with Basis in TriangularAxesLabels, and shown there in lower
        /// case as the basis caption.
        /// </summary>
        private const string MoleFraction = "Mole Fraction";
        private const string MassFraction = "Mass Fraction";

        /// <summary>
        /// Vertex for component1 for the ternary plot.
        /// </summary>
        private static readonly Point3D Component1VertexForTernaryPlot;

        /// <summary>
        /// Vertex for component2 for the ternary plot.
        /// </summary>
        private static readonly Point3D Component2VertexForTernaryPlot;

        /// <summary>
        /// Vertex for component3 for the ternary plot.
        /// </summary>
        private static readonly Point3D Component3VertexForTernaryPlot;

        /// <summary>
        /// Offsets added to grid-line end points in PlotTrianglePlaneMeshes to place each edge's
        /// value labels.
        /// </summary>
        private static readonly Vector3D Component1LabelPosition;
        private static readonly Vector3D Component2LabelPosition;
        private static readonly Vector3D Component3LabelPosition;
        #endregion

        /// <summary>
        /// Created on first use of SinglePoints, bound to this viewport's Children.
        /// </summary>
        private TernarySinglePoint singlePoints;

        /// <summary>
        /// True at construction and after Clear. Reset uses it to skip emptying Children again, and
        /// returns it.
        /// </summary>
        private bool wasCleared;

        /// <summary>
        /// Static constructor to create ternary axis display.
        /// </summary>
        static TernaryPlot()
        {
            // Apex of the triangle, 400 units from the origin along the Sin30/Cos30 direction. The
            // side length 400 is also written into PlotTrianglePlaneMeshes and DisplayValueLabel,
            // so all three must change together.
            Component2VertexForTernaryPlot = new
                Point3D(400 * Calculate.Sin30, 400 * Calculate.Cos30, 0);

            // Component1 sits at the right end of the base and Component3 at the origin.
            Component1VertexForTernaryPlot = new Point3D(400, 0, 0);
            Component3VertexForTernaryPlot = new Point3D(0, 0, 0);

            // Component1 labels are pushed down-left, Component2 labels right, and Component3
            // labels up-left, each by AxisLabelGap.
            Component1LabelPosition = new Vector3D(-AxisLabelGap * Calculate.Cos60, -AxisLabelGap * Calculate.Sin60, 0);
            Component2LabelPosition = new Vector3D(AxisLabelGap, 0, 0);
            Component3LabelPosition = new Vector3D(-AxisLabelGap * Calculate.Cos60, AxisLabelGap * Calculate.Sin60, 0);

            // Makes a plain left-button drag pan the view for every TernaryPlot, and removes the
            // second pan gesture.
            PanGestureProperty
                .OverrideMetadata(typeof(TernaryPlot), new FrameworkPropertyMetadata(
                    new MouseGesture(MouseAction.LeftClick)));

            PanGesture2Property
                .OverrideMetadata(typeof(TernaryPlot), new FrameworkPropertyMetadata((object)null));
        }

        /// <summary>
        /// Fixed-size arrays behind IList: entries can be replaced by index, but Add throws. Colors
        /// has one slot more than there are components.
        /// </summary>
        public IList<Color> ComponentsColors { get; } = new Color[4];

        public IList<string> Components { get; } = new string[3];

        public TernaryPlot()
        {
            // Starts as cleared, so the first Reset adds the light without emptying Children and
            // returns true.
            wasCleared = true;

            fakeAmbientLight = new FakeAmbientLight();
        }

        /// <summary>
        /// Returns whether the plot was already cleared. After construction, Reset returns true and
        /// only adds the light. A second Reset with no Clear in between returns false, empties
        /// Children, drops the cursor and adds the light again.
        /// </summary>
        public bool Reset()
        {
            // Clear and Reset empty Children and drop the cached cursor; the cached line plots
            // still point at the same collection.
            var result = wasCleared;
            if (!wasCleared)
            {
                Children.Clear();
                cursor = null;
            }

            wasCleared = false;

            CreateElements();
            return result;
        }

        /// <summary>
        /// Empties every visual and drops the cursor, but does not add the light back; the next
        /// Reset restores it.
        /// </summary>
        public void Clear()
        {
            Children.Clear();
            cursor = null;

            wasCleared = true;
        }

        private void CreateElements()
        {
            Children.Add(fakeAmbientLight);
        }

        public int DecimalPlaces { get; set; }

        public Color AxisColor { get; set; }

        public string CalculateAt { get; set; }

        public string CalculateAtUnits { get; set; }

        public string Basis { get; set; }

        //Represents PipeVisual3D Objects
        public TernarySinglePoint SinglePoints => singlePoints ?? (singlePoints = new TernarySinglePoint(Children));

        //Represents LinesVisual3D Objects
        private TernaryLinePlot tieLine;

        public TernaryLinePlot TieLinePlot => tieLine ?? (tieLine = new TernaryLinePlot(Children));

        /// <summary>
        /// The top view is set first so that ZoomExtents fits the contents as seen from that
        /// direction. Both steps use zero animation time.
        /// </summary>
        public void FitToPlot()
        {
            TernaryCameraController.SetCameraView(this, TernaryCameraViews.Top, 0);
            ZoomExtents(0);
        }

        /// <summary>
        /// Four lines holding the component names and CalculateAt with no values, in invariant
        /// culture. Names that are not yet loaded format as empty text.
        /// </summary>
        public string SetDefaultTooltip()
        {
            return string.Format(CultureInfo.InvariantCulture,
                "{0}: \n{1}: \n{2}: \n{3}:",
                Components[0], Components[1], Components[2], CalculateAt);
        }

        /// <summary>
        /// Same four lines with values rounded by Math.Round to four decimals, formatted in the
        /// current culture, with CalculateAtUnits after Z. For example, X1 = 0.123456 shows as
        /// 0.1235.
        /// </summary>
        public string SetDataPointTooltip(CursorDisplayData displayPoint)
        {
            return string.Format(CultureInfo.CurrentCulture,
                "{0}: {1}\n{2}: {3}\n{4}: {5}\n{6}: {7} {8}",
                Components[0], Math.Round(displayPoint.X1, 4),
                Components[1], Math.Round(displayPoint.X2, 4),
                Components[2], Math.Round(displayPoint.X3, 4),
                CalculateAt, Math.Round(displayPoint.Z, 4), CalculateAtUnits);
        }

        public SolidColorBrush CursorColorBrush { get; set; }

        /// <summary>
        /// Display a ellipsoid on screen for cursor display.
        /// </summary>
        /// <param name="displayPoint">The data for displaying.</param>
        /// <param name="plotPoint">The point for plotting.</param>
        public void DisplayTernaryCursor(CursorDisplayData displayPoint, Point3D plotPoint)
        {
            // The cursor is built lazily. Clear, Reset and ClearCursor null it, so it is rebuilt
            // and added to Children again here.
            if (cursor == null)
            {
                InitializeCursorVisualPoint();
            }

            cursor.Center = plotPoint;
            HighLightAxisLines(displayPoint, plotPoint);
        }

        /// <summary>
        /// This method creates a cursor with the cursor color and the cursor position.
        /// </summary>
        private void InitializeCursorVisualPoint()
        {
            // A flat disc of radius 5, since RadiusZ is zero. The brush is read only at creation,
            // so a later change to CursorColorBrush shows only after the cursor is rebuilt.
            cursor = new EllipsoidVisual3D
            {
                Center = new Point3D(0, 0, 0),
                Fill = CursorColorBrush,
                RadiusX = 5,
                RadiusY = 5,
                RadiusZ = 0,
            };

            Children.Add(cursor);
        }

        /// <summary>
        /// Removes the cursor and each guide line's traces from Children and drops the references,
        /// so the next DisplayTernaryCursor creates fresh ones.
        /// </summary>
        public void ClearCursor()
        {
            if (cursor != null)
            {
                Children.Remove(cursor);
            }

            highlightedLine1?.Clear();
            highlightedLine2?.Clear();
            highlightedLine3?.Clear();

            cursor = null;
            highlightedLine1 = null;
            highlightedLine2 = null;
            highlightedLine3 = null;
        }

        /// <summary>
        /// Method to highlight the triangular axis lines.
        /// </summary>
        /// <param name="displayPoint">The data for displaying.</param>
        /// <param name="plotPoint">The point for plotting.</param>
        private void HighLightAxisLines(
            CursorDisplayData displayPoint, Point3D plotPoint)
        {
            // An exactly zero fraction draws no guide lines, and lines from an earlier call stay
            // where they were.
            if (displayPoint.X1.Equals(0) || displayPoint.X2.Equals(0) || displayPoint.X3.Equals(0))
            {
                return;
            }

            // Each guide line runs from the cursor point to a diagram point built from one
            // fraction and its complement. For example, X2 = 0.3 passes (0, 0.7, 0.3, 0), drawn in
            // the second component's color.
            var pFrom = Calculate.PointOnDiagram((0d,
                1 - displayPoint.X2, displayPoint.X2, 0d));

            if (highlightedLine1 == null)
            {
                highlightedLine1 = new TernaryLinePlot(Children);
            }

            // PlotPoints adds a new trace on every call, so each guide line plot is cleared
            // before the new line is drawn.
            CreateHighlightedLine(plotPoint, pFrom, ComponentsColors[1], highlightedLine1);

            // Pairs X1 with 1 - X1 in other tuple slots, drawn in the first component's color.
            pFrom = Calculate.PointOnDiagram((
                0d, displayPoint.X1, 0d, 1 - displayPoint.X1));

            if (highlightedLine2 == null)
            {
                highlightedLine2 = new TernaryLinePlot(Children);
            }

            CreateHighlightedLine(plotPoint, pFrom, ComponentsColors[0], highlightedLine2);

            // Pairs 1 - X3 with X3 in the last two slots, drawn in the third component's color.
            pFrom = Calculate.PointOnDiagram((
                0d, 0d, 1 - displayPoint.X3, displayPoint.X3));

            if (highlightedLine3 == null)
            {
                highlightedLine3 = new TernaryLinePlot(Children);
            }

            CreateHighlightedLine(plotPoint, pFrom, ComponentsColors[2], highlightedLine3);
        }

        /// <summary>
        /// Removes this plot's earlier traces, then draws a segment two units thick from pFrom to
        /// plotPoint.
        /// </summary>
        private static void CreateHighlightedLine(
            Point3D plotPoint, Point3D pFrom, Color color, TernaryLinePlot highlightedLine)
        {
            highlightedLine.Clear();
            highlightedLine.PlotPoints(
                new List<Point3D> { pFrom, plotPoint },
                color,
                2);
        }

        /// <summary>
        /// Display a value label.
        /// </summary>
        /// <param name="value">Value of section.</param>
        /// <param name="foreground">Color of the section.</param>
        /// <param name="position">Position of the display in 3D space.</param>
        public void CreateValueLabelDisplay(double value, Brush foreground, Point3D position)
        {
            // Shows the value in the current culture without rounding; every grid label reaches
            // here through DisplayValueLabel.
            var billboardTextVisual3D = new BillboardTextVisual3D
            {
                Text = value.ToString(CultureInfo.CurrentCulture),
                FontSize = 12,
                FontWeight = FontWeights.Regular,
                Foreground = foreground,
                Position = position,
            };

            Children.Add(billboardTextVisual3D);
        }

        /// <summary>
        /// Names and colors are loaded first because the three vertex labels read them. The labels
        /// sit 60 units right of Component1, 50 units above Component2 and 60 units left of
        /// Component3.
        /// </summary>
        public void TriangularAxesLabels((string, string)[] labels)
        {
            LoadComponentLabelAndColor(labels);

            Children.Add(CreateLabel(
                Components[0],
                new SolidColorBrush(ComponentsColors[0]),
                Component1VertexForTernaryPlot + new Vector3D(AxisLabelGap * 6, 0, 0),
                "Segoe UI",
                12));

            Children.Add(CreateLabel(
                Components[1],
                new SolidColorBrush(ComponentsColors[1]),
                Component2VertexForTernaryPlot + new Vector3D(0, AxisLabelGap * 5, 0),
                "Segoe UI",
                12));

            Children.Add(CreateLabel(
                Components[2],
                new SolidColorBrush(ComponentsColors[2]),
                Component3VertexForTernaryPlot + new Vector3D(-AxisLabelGap * 6, 0, 0),
                "Segoe UI",
                12));


            var fontColor = Color.FromRgb(0x78, 0xA1, 0xFC);

            // A basis caption is added only for mole or mass fraction, matched ignoring case; a
            // null or different Basis adds none. The caption sits 200 units right of the origin
            // and 55 units below it.
            if (Basis?.Equals(MoleFraction, StringComparison.OrdinalIgnoreCase) == true)
            {
                Children.Add(CreateLabel(
                    MoleFraction.ToLowerInvariant(),
                    new SolidColorBrush(fontColor),
                    Component3VertexForTernaryPlot + new Vector3D(AxisLabelGap * 20, -AxisLabelGap * 5.5, 0),
                    "Verdana",
                    16));
            }
            else if (Basis?.Equals(MassFraction, StringComparison.OrdinalIgnoreCase) == true)
            {
                Children.Add(CreateLabel(
                    MassFraction.ToLowerInvariant(),
                    new SolidColorBrush(fontColor),
                    Component3VertexForTernaryPlot + new Vector3D(AxisLabelGap * 20, -AxisLabelGap * 5.5, 0),
                    "Verdana",
                    16));
            }
        }

        /// <summary>
        /// Requires exactly three (name, color) pairs and throws ArgumentOutOfRangeException
        /// otherwise. A null or empty color falls back to Red, Green or Blue by position. Any other
        /// string goes through ColorConverter, which throws on text it cannot parse, and components
        /// already set keep their new values.
        /// </summary>
        private void LoadComponentLabelAndColor((string, string)[] labels)
        {
            if (labels.Length != 3)
            {
                throw new ArgumentOutOfRangeException(nameof(labels));
            }

            var c1 = string.IsNullOrEmpty(labels[0].Item2) ? "Red" : labels[0].Item2;
            ComponentsColors[0] = (Color)ColorConverter.ConvertFromString(c1);
            Components[0] = labels[0].Item1;

            var c2 = string.IsNullOrEmpty(labels[1].Item2) ? "Green" : labels[1].Item2;
            ComponentsColors[1] = (Color)ColorConverter.ConvertFromString(c2);
            Components[1] = labels[1].Item1;

            var c3 = string.IsNullOrEmpty(labels[2].Item2) ? "Blue" : labels[2].Item2;
            ComponentsColors[2] = (Color)ColorConverter.ConvertFromString(c3);
            Components[2] = labels[2].Item1;

            // The fourth color slot is set to a fixed value whatever the labels hold.
            ComponentsColors[3] = Color.FromRgb(0xD2, 0xAA, 0x00);
        }

        private static BillboardTextVisual3D CreateLabel(
            string text,
            Brush brush,
            Point3D position,
            string fontFamily = "Segoe UI",
            int fontSize = 12)
        {
            var billboardTextVisual3D = new BillboardTextVisual3D
            {
                Text = text,
                FontSize = fontSize,
                FontFamily = new FontFamily(fontFamily),
                Foreground = brush,
                Position = position,
            };

            return billboardTextVisual3D;
        }

        /// <summary>
        /// Draws the three edges as separate two-point traces on TrianglePlane. Reusing the points
        /// array works because each Point3D struct is copied into a trace while PlotPoints runs.
        /// </summary>
        public void PlotTriangleVertices()
        {
            var points = new Point3D[2];

            var p1 = Component1VertexForTernaryPlot;
            var p2 = Component2VertexForTernaryPlot;
            var p3 = Component3VertexForTernaryPlot;

            points[0] = p1;
            points[1] = p2;
            TrianglePlane.PlotPoints(points, Colors.Gray, AxisThickness * 2);

            points[0] = p2;
            points[1] = p3;
            TrianglePlane.PlotPoints(points, Colors.Gray, AxisThickness * 2);

            points[0] = p3;
            points[1] = p1;
            TrianglePlane.PlotPoints(points, Colors.Gray, AxisThickness * 2);
        }

        /// <summary>
        /// Draws ticks + 1 lines in each of three sets, each line labelled with its fraction. The
        /// step is 400 / ticks in integer division: ticks = 10 gives 40, so each loop runs for
        /// ternaryX 0 through 10. With ticks = 7 the step is 57, each loop stops at 7 * 57 = 399,
        /// and the top label reads 0.9975. A ticks value of zero throws DivideByZeroException.
        /// </summary>
        public void PlotTrianglePlaneMeshes(int ticks = 10)
        {
            var points = new Point3D[2];
            var ternaryLength = 400;
            var ticksNumber = ticks;
            var ternaryInParts = ternaryLength / ticksNumber;

            var ternaryX = 0;

            // First set: from just outside the base, offset by AxisLabelGap along Cos60/Sin60, to
            // a point stepped from Component1's vertex along that direction. Labels count down in
            // Component1's color; for ticks 10 and ternaryX 3, the base x is 280 and the label is
            // 0.7.
            while ((ternaryX * ternaryInParts) <= ternaryLength)
            {
                var firstPointX1 = (ticksNumber - ternaryX) * (ternaryLength / ticksNumber);
                var p1X1 = new Point3D(firstPointX1, 0, 0);

                var firstPoint = new Point3D(
                    p1X1.X - (AxisLabelGap * Calculate.Cos60),
                    p1X1.Y - (AxisLabelGap * Calculate.Sin60), 0);

                var secondPoint = new Point3D(
                    ternaryLength - ((ternaryLength / ticksNumber) * ternaryX * Calculate.Cos60),
                    (ternaryLength / ticksNumber) * ternaryX * Calculate.Sin60,
                    0);

                var p2X1 = secondPoint;

                points[0] = firstPoint;
                points[1] = p2X1;
                TrianglePlane.PlotPoints(points, AxisColor, AxisThickness);

                DisplayValueLabel(
                    ticksNumber - ternaryX,
                    ternaryInParts,
                    new SolidColorBrush(ComponentsColors[0]),
                    firstPoint + Component1LabelPosition);

                ternaryX++;
            }

            ternaryX = 0;

            // Second set: from AxisLabelGap right of the same stepped point to the matching point
            // along Sin30/Cos30 from the origin. Labels count up in Component2's color.
            while ((ternaryX * ternaryInParts) <= ternaryLength)
            {
                var firstPoint = new Point3D(
                   ternaryLength - ((ternaryLength / ticksNumber) * ternaryX * Calculate.Cos60) + AxisLabelGap,
                   (ternaryLength / ticksNumber) * ternaryX * Calculate.Sin60,
                   0);

                var part = ternaryX * ternaryInParts;
                var secondPoint = new Point3D(part * Calculate.Sin30, part * Calculate.Cos30, 0);

                points[0] = firstPoint;
                points[1] = secondPoint;
                TrianglePlane.PlotPoints(points, AxisColor, AxisThickness);

                DisplayValueLabel(
                    ternaryX,
                    ternaryInParts,
                    new SolidColorBrush(ComponentsColors[1]),
                    firstPoint + Component2LabelPosition);

                ternaryX++;
            }

            ternaryX = 0;

            // Third set: from the base point at part along X to the Sin30/Cos30 point pushed
            // outward by AxisLabelGap. Labels count down in Component3's color, placed at the
            // outer end.
            while ((ternaryX * ternaryInParts) <= ternaryLength)
            {
                var part = ternaryX * (ternaryLength / ticksNumber);
                var firstPoint = new Point3D(part, 0, 0);

                var secondPoint = new Point3D(
                    (part * Calculate.Sin30) - (AxisLabelGap * Calculate.Cos60),
                    (part * Calculate.Cos30) + (AxisLabelGap * Calculate.Sin60),
                    0);

                points[0] = firstPoint;
                points[1] = secondPoint;
                TrianglePlane.PlotPoints(points, AxisColor, AxisThickness);

                DisplayValueLabel(
                    ticksNumber - ternaryX,
                    ternaryInParts,
                    new SolidColorBrush(ComponentsColors[2]),
                    secondPoint + Component3LabelPosition);

                ternaryX++;
            }
        }

        /// <summary>
        /// Method to display the label value at the ternary plot.
        /// </summary>
        /// <param name="sectionCount">The current section count.</param>
        /// <param name="section">The ternary plot in part.</param>
        /// <param name="color">The color for the label.</param>
        /// <param name="position">The position of the label.</param>
        private void DisplayValueLabel(int sectionCount, int section, Brush color, Point3D position)
        {
            // Turns a tick index into a fraction of the 400-unit side: 3 sections of 40 give 120 /
            // 400.0 = 0.3. The double cast keeps the division from truncating to zero.
            CreateValueLabelDisplay(((sectionCount * section) / (double)400), color, position);
        }
        #region TRIANGLE AXIS

        private TernaryLinePlot trianglePlane;

        /// <summary>
        /// Created on first use. All edges and grid lines collect here, so its Clear removes them
        /// together.
        /// </summary>
        public TernaryLinePlot TrianglePlane => trianglePlane ?? (trianglePlane = new TernaryLinePlot(Children));

        #endregion

        /// <summary>
        /// Highlight data point.
        /// </summary>
        private TernaryLinePlot highlightedLine1;

        /// <summary>
        /// Highlight data point.
        /// </summary>
        private TernaryLinePlot highlightedLine2;

        /// <summary>
        /// Highlight data point.
        /// </summary>
        private TernaryLinePlot highlightedLine3;

        /// <summary>
        /// Ellipsoid point to denote the cursor.
        /// </summary>
        private EllipsoidVisual3D cursor;

        /// <summary>
        /// Cursor readout holding the three component fractions and the CalculateAt value as Z.
        /// </summary>
        public readonly struct CursorDisplayData
        {
            public CursorDisplayData(double x1, double x2, double x3, double z)
            {
                X1 = x1;
                X2 = x2;
                X3 = x3;
                Z = z;
            }

            public double X1 { get; }

            public double X2 { get; }

            public double X3 { get; }

            public double Z { get; }

            public static bool operator ==(CursorDisplayData point1, CursorDisplayData point2)
            {
                return point1.Equals(point2);
            }

            public static bool operator !=(CursorDisplayData point1, CursorDisplayData point2)
            {
                return !(point1 == point2);
            }

            /// <summary>
            /// Compares all four values exactly. A boxed value of another type returns false
            /// instead of failing the cast, and a NaN field makes a value unequal to itself.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (obj == null)
                {
                    return false;
                }

                if (GetType() != obj.GetType())
                {
                    return false;
                }

                var p = (CursorDisplayData)obj;

                return X1 == p.X1 && X2 == p.X2 && X3 == p.X3 && Z == p.Z;
            }

            /// <summary>
            /// Folds each field's hash with the multipliers 17 and 23, so values that are equal
            /// under Equals hash alike.
            /// </summary>
            public override int GetHashCode()
            {
                int hash = 17;

                hash = (hash * 23) + X1.GetHashCode();
                hash = (hash * 23) + X2.GetHashCode();
                hash = (hash * 23) + X3.GetHashCode();
                hash = (hash * 23) + Z.GetHashCode();

                return hash;
            }
        }
    }
}
