// Stand-ins for the HelixToolkit.Wpf visuals the ternary plot draws (package HelixToolkit.Wpf, not
// served here): lines, pipes, ellipsoids, text labels and a light setup, each a ModelVisual3D whose
// mesh is rebuilt from its properties. Lines are drawn as thin square tubes of Thickness world
// units (not in screen space), and a text label is a flat panel facing +Z at its position.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace HelixToolkit.Wpf
{
    /// <summary>A visual that builds its model from its properties.</summary>
    public abstract class GeneratedVisual3D : ModelVisual3D
    {
        /// <summary>
        /// Each property in these stubs is a plain CLR property whose setter calls Update and
        /// rebuilds the whole model at once, whereas HelixToolkit declares them as dependency
        /// properties; because of that, bindings, styles and animations cannot set them on these
        /// stubs.
        /// </summary>
        protected void Update()
        {
            Content = CreateModel();
        }

        protected abstract Model3D CreateModel();

        /// <summary>Adds a ring of points around the axis at the given center.</summary>
        protected static void AddRing(MeshGeometry3D mesh, Point3D center, Vector3D axis, double radius, int divisions)
        {
            var u = Vector3D.CrossProduct(axis, Math.Abs(axis.Z) < 0.9 ? new Vector3D(0, 0, 1) : new Vector3D(1, 0, 0));
            u.Normalize();
            var v = Vector3D.CrossProduct(axis, u);
            v.Normalize();
            for (var i = 0; i < divisions; i++)
            {
                var angle = 2 * Math.PI * i / divisions;
                mesh.Positions.Add(center + radius * (Math.Cos(angle) * u + Math.Sin(angle) * v));
            }
        }

        /// <summary>Joins two rings of the same size, starting at the given positions, with quads.</summary>
        protected static void JoinRings(MeshGeometry3D mesh, int first, int second, int divisions)
        {
            for (var i = 0; i < divisions; i++)
            {
                var j = (i + 1) % divisions;
                mesh.TriangleIndices.Add(first + i);
                mesh.TriangleIndices.Add(second + i);
                mesh.TriangleIndices.Add(second + j);
                mesh.TriangleIndices.Add(first + i);
                mesh.TriangleIndices.Add(second + j);
                mesh.TriangleIndices.Add(first + j);
            }
        }

        protected static GeometryModel3D CreateModel(MeshGeometry3D mesh, Brush brush)
        {
            var material = new DiffuseMaterial(brush);
            return new GeometryModel3D(mesh, material) { BackMaterial = material };
        }
    }

    /// <summary>A visual drawn from a list of points.</summary>
    public abstract class ScreenSpaceVisual3D : GeneratedVisual3D
    {
        private Point3DCollection points = new Point3DCollection();
        private Color color = Colors.Black;
        private double thickness = 1;

        protected ScreenSpaceVisual3D()
        {
            points.Changed += (s, e) => Update();
        }

        public Point3DCollection Points
        {
            get => points;
            set
            {
                points = value ?? new Point3DCollection();
                points.Changed += (s, e) => Update();
                Update();
            }
        }

        public Color Color
        {
            get => color;
            set { color = value; Update(); }
        }

        public double Thickness
        {
            get => thickness;
            set { thickness = value; Update(); }
        }
    }

    /// <summary>Line segments: each pair of points is one segment.</summary>
    public class LinesVisual3D : ScreenSpaceVisual3D
    {
        protected override Model3D CreateModel()
        {
            var mesh = new MeshGeometry3D();
            for (var i = 0; i + 1 < Points.Count; i += 2)
            {
                var axis = Points[i + 1] - Points[i];
                if (axis.Length == 0)
                {
                    continue;
                }

                axis.Normalize();
                var start = mesh.Positions.Count;
                AddRing(mesh, Points[i], axis, Thickness / 2, 4);
                AddRing(mesh, Points[i + 1], axis, Thickness / 2, 4);
                JoinRings(mesh, start, start + 4, 4);
            }

            return CreateModel(mesh, new SolidColorBrush(Color));
        }
    }

    /// <summary>A visual with a mesh painted with Fill.</summary>
    public abstract class MeshElement3D : GeneratedVisual3D
    {
        private Brush fill = Brushes.Blue;

        public Brush Fill
        {
            get => fill;
            set { fill = value; Update(); }
        }

        protected abstract MeshGeometry3D Tessellate();

        protected override Model3D CreateModel()
        {
            return CreateModel(Tessellate(), Fill);
        }
    }

    /// <summary>A tube from Point1 to Point2; an InnerDiameter of 0 makes it a solid cylinder.</summary>
    public class PipeVisual3D : MeshElement3D
    {
        /// <summary>
        /// The number of divisions around the tube is fixed at 36 here, whereas HelixToolkit
        /// exposes it as the settable ThetaDiv property, which also defaults to 36.
        /// </summary>
        private const int Divisions = 36;
        private Point3D point1;
        private Point3D point2 = new Point3D(0, 0, 10);
        private double diameter = 1;
        private double innerDiameter;

        public Point3D Point1 { get => point1; set { point1 = value; Update(); } }

        public Point3D Point2 { get => point2; set { point2 = value; Update(); } }

        public double Diameter { get => diameter; set { diameter = value; Update(); } }

        public double InnerDiameter { get => innerDiameter; set { innerDiameter = value; Update(); } }

        protected override MeshGeometry3D Tessellate()
        {
            var mesh = new MeshGeometry3D();
            var axis = Point2 - Point1;
            if (axis.Length == 0)
            {
                return mesh;
            }

            axis.Normalize();
            var inner = Math.Max(InnerDiameter, 0) / 2;
            // Rings: outer at 1 and 2, inner (or the axis points) at 1 and 2.
            AddRing(mesh, Point1, axis, Diameter / 2, Divisions);
            AddRing(mesh, Point2, axis, Diameter / 2, Divisions);
            AddRing(mesh, Point1, axis, inner, Divisions);
            AddRing(mesh, Point2, axis, inner, Divisions);
            JoinRings(mesh, 0, Divisions, Divisions);
            JoinRings(mesh, 2 * Divisions, 3 * Divisions, Divisions);
            JoinRings(mesh, 0, 2 * Divisions, Divisions);
            JoinRings(mesh, Divisions, 3 * Divisions, Divisions);
            return mesh;
        }
    }

    /// <summary>An ellipsoid around Center with the three radii along the axes.</summary>
    public class EllipsoidVisual3D : MeshElement3D
    {
        /// <summary>
        /// The divisions are fixed here at 24 around the axis and 12 rows from pole to pole,
        /// whereas HelixToolkit lets callers set them through its ThetaDiv and PhiDiv properties.
        /// </summary>
        private const int Divisions = 24;
        private Point3D center;
        private double radiusX = 1;
        private double radiusY = 1;
        private double radiusZ = 1;

        public Point3D Center { get => center; set { center = value; Update(); } }

        public double RadiusX { get => radiusX; set { radiusX = value; Update(); } }

        public double RadiusY { get => radiusY; set { radiusY = value; Update(); } }

        public double RadiusZ { get => radiusZ; set { radiusZ = value; Update(); } }

        protected override MeshGeometry3D Tessellate()
        {
            var mesh = new MeshGeometry3D();
            var rows = Divisions / 2;
            for (var row = 0; row <= rows; row++)
            {
                var polar = Math.PI * row / rows;
                for (var column = 0; column < Divisions; column++)
                {
                    var azimuth = 2 * Math.PI * column / Divisions;
                    mesh.Positions.Add(new Point3D(
                        Center.X + RadiusX * Math.Sin(polar) * Math.Cos(azimuth),
                        Center.Y + RadiusY * Math.Sin(polar) * Math.Sin(azimuth),
                        Center.Z + RadiusZ * Math.Cos(polar)));
                }

                if (row > 0)
                {
                    JoinRings(mesh, (row - 1) * Divisions, row * Divisions, Divisions);
                }
            }

            return mesh;
        }
    }

    /// <summary>A text label at Position, drawn on a panel facing +Z (one world unit per pixel).</summary>
    public class BillboardTextVisual3D : GeneratedVisual3D
    {
        private string text = string.Empty;
        private double fontSize = 12;
        private FontWeight fontWeight = FontWeights.Normal;
        private FontFamily fontFamily = new FontFamily("Segoe UI");
        private Brush foreground = Brushes.Black;
        private Point3D position;

        public string Text { get => text; set { text = value; Update(); } }

        public double FontSize { get => fontSize; set { fontSize = value; Update(); } }

        public FontWeight FontWeight { get => fontWeight; set { fontWeight = value; Update(); } }

        public FontFamily FontFamily { get => fontFamily; set { fontFamily = value; Update(); } }

        public Brush Foreground { get => foreground; set { foreground = value; Update(); } }

        public Point3D Position { get => position; set { position = value; Update(); } }

        protected override Model3D CreateModel()
        {
            var formatted = new FormattedText(Text ?? string.Empty, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
                new Typeface(FontFamily, FontStyles.Normal, FontWeight, FontStretches.Normal), FontSize, Foreground, 1.0);
            var width = Math.Max(formatted.WidthIncludingTrailingWhitespace, 1) / 2;
            var height = Math.Max(formatted.Height, 1) / 2;
            var mesh = new MeshGeometry3D
            {
                Positions =
                {
                    new Point3D(Position.X - width, Position.Y - height, Position.Z),
                    new Point3D(Position.X + width, Position.Y - height, Position.Z),
                    new Point3D(Position.X + width, Position.Y + height, Position.Z),
                    new Point3D(Position.X - width, Position.Y + height, Position.Z),
                },
                TextureCoordinates = { new Point(0, 1), new Point(1, 1), new Point(1, 0), new Point(0, 0) },
                TriangleIndices = { 0, 1, 2, 0, 2, 3 },
            };
            var label = new TextBlock { Text = Text, FontSize = FontSize, FontWeight = FontWeight, FontFamily = FontFamily, Foreground = Foreground };
            return new GeometryModel3D(mesh, new EmissiveMaterial(new VisualBrush(label)));
        }
    }

    /// <summary>A set of lights; subclasses add theirs to the group.</summary>
    public abstract class LightSetup : ModelVisual3D
    {
        protected LightSetup()
        {
            var lightGroup = new Model3DGroup();
            AddLights(lightGroup);
            Content = lightGroup;
        }

        protected abstract void AddLights(Model3DGroup lightGroup);
    }
}
