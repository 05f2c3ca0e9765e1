// Stand-in for HelixToolkit.Wpf's HelixViewport3D (package HelixToolkit.Wpf, not served here): a
// WPF Viewport3D with a perspective camera, camera placement (SetView, ZoomExtents, applied at
// once), panning with the pan gestures, rotating (when enabled) with the right button, and the model point under the cursor.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace HelixToolkit.Wpf
{
    /// <summary>
    /// Wraps a Viewport3D whose camera starts 1000 units out on the Z axis, looking at the origin.
    /// A mouse press starts panning when either pan gesture matches; otherwise, when rotation is
    /// enabled, a right-button press starts rotating. The press captures the mouse, and any button
    /// release ends the drag. Each move turns the pixel delta into a camera shift, or into an orbit
    /// of half a degree per pixel around the point the look vector reaches. Each move also records
    /// the model point under the cursor, which is cleared when the mouse leaves. ZoomExtents backs
    /// the camera along its look direction until a sphere enclosing the children's bounds fits the
    /// view.
    /// </summary>
    public class HelixViewport3D : Border
    {
        public static readonly DependencyProperty PanGestureProperty = DependencyProperty.Register(
            nameof(PanGesture), typeof(InputGesture), typeof(HelixViewport3D),
            new FrameworkPropertyMetadata(new MouseGesture(MouseAction.MiddleClick)));

        public static readonly DependencyProperty PanGesture2Property = DependencyProperty.Register(
            nameof(PanGesture2), typeof(InputGesture), typeof(HelixViewport3D),
            new FrameworkPropertyMetadata(new MouseGesture(MouseAction.LeftClick, ModifierKeys.Shift)));

        public static readonly DependencyProperty IsRotationEnabledProperty = DependencyProperty.Register(
            nameof(IsRotationEnabled), typeof(bool), typeof(HelixViewport3D), new FrameworkPropertyMetadata(true));

        private static readonly InputGesture RotateGesture = new MouseGesture(MouseAction.RightClick);

        private readonly Viewport3D viewport = new Viewport3D();
        private Point lastMousePosition;
        private bool panning;
        private bool rotating;

        public HelixViewport3D()
        {
            Background = Brushes.Transparent;
            ClipToBounds = true;
            viewport.Camera = new PerspectiveCamera(new Point3D(0, 0, 1000), new Vector3D(0, 0, -1000), new Vector3D(0, 1, 0), 45);
            Child = viewport;
        }

        public InputGesture PanGesture
        {
            get => (InputGesture)GetValue(PanGestureProperty);
            set => SetValue(PanGestureProperty, value);
        }

        public InputGesture PanGesture2
        {
            get => (InputGesture)GetValue(PanGesture2Property);
            set => SetValue(PanGesture2Property, value);
        }

        public bool IsRotationEnabled
        {
            get => (bool)GetValue(IsRotationEnabledProperty);
            set => SetValue(IsRotationEnabledProperty, value);
        }

        /// <summary>The visuals of the scene.</summary>
        public Visual3DCollection Children => viewport.Children;

        public ProjectionCamera Camera => viewport.Camera as ProjectionCamera;

        /// <summary>The point of the scene's models under the mouse, or null when there is none.</summary>
        public Point3D? CursorOnElementPosition { get; private set; }

        /// <summary>Places the camera; the stand-in applies the view at once, without animation.</summary>
        public void SetView(Point3D newPosition, Vector3D newDirection, Vector3D newUpDirection, double animationTime)
        {
            var camera = Camera;
            if (camera == null)
            {
                return;
            }

            camera.Position = newPosition;
            camera.LookDirection = newDirection;
            camera.UpDirection = newUpDirection;
        }

        /// <summary>Moves the camera along its look direction so the whole scene fits the view.</summary>
        public void ZoomExtents(double animationTime)
        {
            var bounds = Rect3D.Empty;
            foreach (var child in Children)
            {
                bounds.Union(VisualTreeHelper.GetDescendantBounds(child));
            }

            var camera = Camera;
            if (bounds.IsEmpty || camera == null)
            {
                return;
            }

            var center = new Point3D(bounds.X + bounds.SizeX / 2, bounds.Y + bounds.SizeY / 2, bounds.Z + bounds.SizeZ / 2);
            var radius = Math.Max(new Vector3D(bounds.SizeX, bounds.SizeY, bounds.SizeZ).Length / 2, 1e-6);
            var direction = camera.LookDirection;
            direction.Normalize();
            switch (camera)
            {
                case PerspectiveCamera perspective:
                    direction *= radius / Math.Sin(perspective.FieldOfView * Math.PI / 360);
                    break;
                case OrthographicCamera orthographic:
                    orthographic.Width = 2 * radius;
                    direction *= 2 * radius;
                    break;
            }

            SetView(center - direction, direction, camera.UpDirection, animationTime);
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            panning = PanGesture?.Matches(this, e) == true || PanGesture2?.Matches(this, e) == true;
            rotating = !panning && IsRotationEnabled && RotateGesture.Matches(this, e);
            if (panning || rotating)
            {
                lastMousePosition = e.GetPosition(this);
                CaptureMouse();
                e.Handled = true;
            }
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
            if (panning || rotating)
            {
                panning = rotating = false;
                ReleaseMouseCapture();
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            var position = e.GetPosition(this);
            var camera = Camera;
            if (camera != null && (panning || rotating))
            {
                var delta = position - lastMousePosition;
                var look = camera.LookDirection;
                var up = camera.UpDirection;
                var right = Vector3D.CrossProduct(look, up);
                right.Normalize();
                up = Vector3D.CrossProduct(right, look);
                up.Normalize();
                if (panning)
                {
                    // One pixel moves the scene by the width one pixel covers at the target's distance.
                    var scale = look.Length / Math.Max(ActualHeight, 1);
                    camera.Position += (-delta.X * right + delta.Y * up) * scale;
                }
                else
                {
                    var target = camera.Position + look;
                    var rotation = new Transform3DGroup();
                    rotation.Children.Add(new RotateTransform3D(new AxisAngleRotation3D(up, -delta.X / 2), target));
                    rotation.Children.Add(new RotateTransform3D(new AxisAngleRotation3D(right, -delta.Y / 2), target));
                    camera.Position = rotation.Transform(camera.Position);
                    camera.LookDirection = target - camera.Position;
                    camera.UpDirection = rotation.Transform(camera.UpDirection);
                }
            }

            lastMousePosition = position;
            CursorOnElementPosition = FindModelPoint(position);
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            CursorOnElementPosition = null;
        }

        private Point3D? FindModelPoint(Point position)
        {
            Point3D? found = null;
            VisualTreeHelper.HitTest(viewport, null, result =>
            {
                if (result is RayMeshGeometry3DHitTestResult meshHit)
                {
                    found = meshHit.PointHit;
                    return HitTestResultBehavior.Stop;
                }

                return HitTestResultBehavior.Continue;
            }, new PointHitTestParameters(TranslatePoint(position, viewport)));
            return found;
        }
    }
}
