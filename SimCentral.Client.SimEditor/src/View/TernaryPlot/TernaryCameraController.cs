namespace SimCentral.Client.SimEditor.View.TernaryPlot
{
    using System;
    using System.Windows.Media.Media3D;

    using HelixToolkit.Wpf;

    /// <summary>
    /// This class is responsible for managing the 3D camera view
    /// </summary>
    public static class TernaryCameraController
    {
        /// <summary>
        /// Gets the normal specific of the view.
        /// </summary>
        /// <param name="view">View being displayed.</param>
        /// <returns>Normal of the view.</returns>
        private static Vector3D GetNormal(TernaryCameraViews view)
        {
            // Only the eight TernaryCameraViews members listed here are mapped; any other value
            // throws, so a new enum member needs a case here and in GetUpVector.
            switch (view)
            {
                case TernaryCameraViews.Top:
                    return CameraViews.StandardViews.Normals.Top;
                case TernaryCameraViews.Bottom:
                    return CameraViews.StandardViews.Normals.Bottom;
                case TernaryCameraViews.Left:
                    return CameraViews.StandardViews.Normals.Left;
                case TernaryCameraViews.Right:
                    return CameraViews.StandardViews.Normals.Right;
                case TernaryCameraViews.IsometricPpp:
                    return CameraViews.IsometricViews.Normals.Ppp;
                case TernaryCameraViews.IsometricMpp:
                    return CameraViews.IsometricViews.Normals.Mpp;
                case TernaryCameraViews.IsometricPmp:
                    return CameraViews.IsometricViews.Normals.Pmp;
                case TernaryCameraViews.IsometricMmp:
                    return CameraViews.IsometricViews.Normals.Mmp;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Gets the up vector specific of the view.
        /// </summary>
        /// <param name="view">View being displayed.</param>
        /// <returns>view's up vector.</returns>
        private static Vector3D GetUpVector(TernaryCameraViews view)
        {
            // Each case must pair with the same case in GetNormal, or the camera gets a normal and
            // up vector from different views.
            switch (view)
            {
                case TernaryCameraViews.Top:
                    return CameraViews.StandardViews.UpVectors.Top;
                case TernaryCameraViews.Bottom:
                    return CameraViews.StandardViews.UpVectors.Bottom;
                case TernaryCameraViews.Left:
                    return CameraViews.StandardViews.UpVectors.Left;
                case TernaryCameraViews.Right:
                    return CameraViews.StandardViews.UpVectors.Right;
                case TernaryCameraViews.IsometricPpp:
                    return CameraViews.IsometricViews.UpVectors.Ppp;
                case TernaryCameraViews.IsometricMpp:
                    return CameraViews.IsometricViews.UpVectors.Mpp;
                case TernaryCameraViews.IsometricPmp:
                    return CameraViews.IsometricViews.UpVectors.Pmp;
                case TernaryCameraViews.IsometricMmp:
                    return CameraViews.IsometricViews.UpVectors.Mmp;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Sets the camera views.
        /// </summary>
        /// <param name="viewPort">The view port.</param>
        /// <param name="view">The view.</param>
        /// <param name="animationTime">The animation time.</param>
        public static void SetCameraView(
            HelixViewport3D viewPort, TernaryCameraViews view, double animationTime)
        {
            // The normal points from the target toward the camera, so the look direction used
            // below is its negation.
            var normal = GetNormal(view);
            var upVector = GetUpVector(view);

            // The camera and target positions are derived
            // from the look directions (reverse of normals)
            var lookDir = -normal;
            // up is a copy of the struct, so normalizing it leaves the preset untouched; the
            // presets are also rebuilt on each get.
            var up = upVector;

            // Direction and up should be normalized.
            lookDir.Normalize();
            // Isometric up vectors such as (-1,-1,1) have length about 1.732, so they must be
            // normalized like the look direction.
            up.Normalize();

            var camera = viewPort.Camera;
            // With no camera on the viewport nothing happens and the view request is silently
            // dropped.
            if (camera != null)
            {
                // Set the target position.
                var tPos = camera.Position + camera.LookDirection;

                // It would be (almost) ok to set the camera view
                // without changing the look direction length.
                // The relative spatial relations between objects
                // in the scene would not change. But scene
                // changes like ray casting hit testing
                // depend on absolute space not relative space.
                // So let's keep absolute space as constant as possible.
                var tLength = camera.LookDirection.Length;
                // Example: a look direction of length 500 and the Top normal (0,0,1) give lookDir
                // (0,0,-500), so the new camera sits 500 units above the old target.
                lookDir *= tLength;

                // The camera is placed back along the new direction from the unchanged target, so
                // the view pivots about the point it was looking at.
                var pos = tPos - lookDir;
                viewPort.SetView(pos, lookDir, up, animationTime);
            }
        }


        /// <summary>
        /// Prefab values for camera views
        /// </summary>
        private readonly struct CameraViews
        {
            /// <summary>
            /// Camera view for standard coordinate systems
            /// </summary>
            public readonly struct StandardViews
            {
                /// <summary>
                /// Normals for standard views
                /// </summary>
                public readonly struct Normals
                {
                    /// <summary>
                    /// Gets the normal for left side view.
                    /// </summary>
                    public static Vector3D Left => new Vector3D(0, 1, 0);

                    /// <summary>
                    /// Gets the normal for right side view.
                    /// </summary>
                    public static Vector3D Right => new Vector3D(0, -1, 0);

                    /// <summary>
                    /// Gets the normal for top view.
                    /// </summary>
                    public static Vector3D Top => new Vector3D(0, 0, 1);

                    /// <summary>
                    /// Gets the normal for bottom view.
                    /// </summary>
                    public static Vector3D Bottom => new Vector3D(0, 0, -1);
                }

                /// <summary>
                /// Up vectors for standard views
                /// </summary>
                public readonly struct UpVectors
                {
                    /// <summary>
                    /// Gets the up vector for left side view.
                    /// </summary>
                    public static Vector3D Left => new Vector3D(0, 0, 1);

                    /// <summary>
                    /// Gets the up vector for right side view.
                    /// </summary>
                    public static Vector3D Right => new Vector3D(0, 0, 1);

                    /// <summary>
                    /// Gets the up vector for top view.
                    /// </summary>
                    public static Vector3D Top => new Vector3D(0, 1, 0);

                    /// <summary>
                    /// Gets the up vector for bottom view.
                    /// </summary>
                    public static Vector3D Bottom => new Vector3D(0, -1, 0);
                }
            }

            /// <summary>
            /// Prefab values for camera views in isometric views
            /// </summary>
            public readonly struct IsometricViews
            {
                /// <summary>
                /// Ppp, Mpp, Pmp and Mmp give the sign of the x and y components (P plus, M minus);
                /// z is always +1, so every isometric view looks down from above the plot plane.
                /// </summary>
                public readonly struct Normals
                {
                    public static Vector3D Ppp => new Vector3D(1, 1, 1);

                    public static Vector3D Mpp => new Vector3D(-1, 1, 1);

                    public static Vector3D Pmp => new Vector3D(1, -1, 1);

                    public static Vector3D Mmp => new Vector3D(-1, -1, 1);
                }

                /// <summary>
                /// Each up vector is perpendicular to its normal, for example (1,1,1)·(-1,-1,1) =
                /// -1-1+1 = -1... kept as given; SetView takes it as the screen-up hint after
                /// normalizing.
                /// </summary>
                public readonly struct UpVectors
                {
                    public static Vector3D Ppp => new Vector3D(-1, -1, 1);

                    public static Vector3D Mpp => new Vector3D(1, -1, 1);

                    public static Vector3D Pmp => new Vector3D(-1, 1, 1);

                    public static Vector3D Mmp => new Vector3D(1, 1, 1);
                }
            }
        }
    }
}
