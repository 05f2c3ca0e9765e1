/*
 * Lets the user move and resize the first Rectangle child of a Canvas with the left mouse button,
 * then turns the final rectangle into scale and translate values and string clip coordinates on
 * the Canvas's CurveEditorViewModel. Mouse handlers are added on Loaded and removed on Unloaded,
 * and Loaded also caches the canvas and the rectangle. Button-down classifies the press point into
 * a HitType zone and starts a drag. Each move applies the mouse delta according to that zone.
 * Button-up snapshots the rectangle's bounds into the newRectangle fields, then pushes the
 * transforms and the clip coordinates to the view model, in that order. The hit type, last point
 * and drag flag are state shared by these handlers.
 */
using Microsoft.Xaml.Behaviors;
using SimCentral.Client.ViewModel.CurveEditor;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;

namespace SimCentral.Client.ViewModel.Behaviors
{
    /// <summary>
    ///     Provide the behavior for background picture contained in a canvas.
    /// </summary>
	public class CurveEditorBackgroundPictureBehavior : Behavior<Canvas>
	{
		#region Properties

		/// <summary>
		/// Zones of the rectangle a point can fall in. Each zone other than None picks a cursor and
		/// decides which of position and size a drag changes.
		/// </summary>
		private enum HitType
		{
			None, // Outside the rectangle
			Body,
			UpperLeft,
			UpperRight,
			LowerRight,
            LowerLeft,
            Left,
            Right,
            Top,
            Bottom,
        };
		/// <summary>
		/// Per instance, so each behavior keeps its own canvas and rectangle.
		/// </summary>
		private Canvas mainCanvas;
        private Rectangle rectangle;
	    /// <summary>
	    /// Bounds captured at button-up and read by both CropOriginalImageWithDesiredRectangle and
	    /// UpdateRectangleCoordinatesInServer, so they must be filled before either is called.
	    /// </summary>
	    private double newRectangleWidth;
        private double newRectangleHeight;
        private Point newRectangleLocation;

	    /// <summary>
	    /// Set only by a button-down inside the rectangle and cleared on button-up. While it is
	    /// set, mouse moves move or resize the rectangle instead of only updating the cursor.
	    /// </summary>
	    private bool isDragging;
		/// <summary>
		/// Canvas position of the mouse at the last change that was applied. Each move measures its
		/// offset from here, so it advances only when a change is actually applied.
		/// </summary>
		private Point lastPoint;
		/// <summary>
		/// Fixed at button-down and kept for the whole drag, so the same edge or corner keeps being
		/// dragged even after the pointer leaves that zone.
		/// </summary>
		private HitType mouseHitType;
		#endregion Properties

		protected override void OnAttached()
		{
			base.OnAttached();

			// Mouse handlers are added on Loaded rather than here, so they follow the canvas's
			// loaded lifetime and are removed again on Unloaded.
			AssociatedObject.Loaded += AssociatedObjectLoaded;
			AssociatedObject.Unloaded += AssociatedObjectUnloaded;
		}
        
		protected override void OnDetaching()
		{
			AssociatedObject.Loaded -= AssociatedObjectLoaded;
			AssociatedObject.Unloaded -= AssociatedObjectUnloaded;

			base.OnDetaching();
		}

		private void AssociatedObjectUnloaded(object sender, RoutedEventArgs e)
		{
			AssociatedObject.MouseLeftButtonDown -= AssociatedObjectMouseLeftButtonDown;
            AssociatedObject.MouseLeftButtonUp -= AssociatedObjectMouseLeftButtonUp;
			AssociatedObject.MouseMove -= AssociatedObjectMouseMove;
		}

		private void AssociatedObjectLoaded(object sender, RoutedEventArgs e)
		{
			AssociatedObject.MouseLeftButtonDown += AssociatedObjectMouseLeftButtonDown;
            AssociatedObject.MouseLeftButtonUp += AssociatedObjectMouseLeftButtonUp;
			AssociatedObject.MouseMove += AssociatedObjectMouseMove;

            // Both references are refreshed on every load, and the mouse handlers use them without
            // further lookup.
            mainCanvas = AssociatedObject;
		    rectangle = AssociatedObject.Children.OfType<Rectangle>().FirstOrDefault();
        }

		// Determine what type of hit we've found.
		private static CurveEditorBackgroundPictureBehavior.HitType SetHitType(FrameworkElement rect, Point point)
        {
            double left = Canvas.GetLeft(rect);
            double top = Canvas.GetTop(rect);
            double right = left + rect.Width;
            double bottom = top + rect.Height;
            // The comparisons are strict, so points exactly on an edge count as inside. For
            // example, with left 50 and width 100, X = 150 is still a hit.
            if (point.X < left) return HitType.None;
            if (point.X > right) return HitType.None;
            if (point.Y < top) return HitType.None;
            if (point.Y > bottom) return HitType.None;

            return SetHitTypeEnumeration(point, left, top, bottom, right);
        }

        /// <summary>
        /// Uses a 10-unit band inside each edge. The left and right bands are checked first, so
        /// corners win over plain edges. For example, with left 50, top 20, right 150 and bottom
        /// 120, the point (55, 25) gives UpperLeft, (100, 115) gives Bottom and (100, 60) gives
        /// Body. When the rectangle is narrower than 20, a point in both side bands resolves to the
        /// left side.
        /// </summary>
        private static HitType SetHitTypeEnumeration(Point point, double left, double top, double bottom, double right)
        {
            if (point.X - left < 10)
            {
                if (point.Y - top < 10) return HitType.UpperLeft;
                if (bottom - point.Y < 10) return HitType.LowerLeft;
                return HitType.Left;
            }

            if (right - point.X < 10)
            {
                if (point.Y - top < 10) return HitType.UpperRight;
                if (bottom - point.Y < 10) return HitType.LowerRight;
                return HitType.Right;
            }

            if (point.Y - top < 10) return HitType.Top;
            if (bottom - point.Y < 10) return HitType.Bottom;

            return HitType.Body;
        }

        // Set a mouse cursor appropriate for this hit type.
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Getting proper values from mouseHitType variable seems to be causing this issue.")]
        [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules",
        "SA1501:StatementMustNotBeOnSingleLine",
        Justification = "Reviewed. Suppression is OK here.")]
        private void SetMouseCursor()
		{
			// See what cursor we should display.
			Cursor desiredCursor = Cursors.Arrow;
			// The cursor matches the axes a drag in that zone changes: diagonal arrows for
			// corners, two-way arrows for edges and move-all for the body.
			switch (mouseHitType)
			{
				case HitType.None: desiredCursor = Cursors.Arrow; break;
				case HitType.Body: desiredCursor = Cursors.ScrollAll; break;
				case HitType.UpperLeft:
				case HitType.LowerRight: desiredCursor = Cursors.SizeNWSE; break;
				case HitType.UpperRight:
				case HitType.LowerLeft: desiredCursor = Cursors.SizeNESW; break;
				case HitType.Top:
				case HitType.Bottom: desiredCursor = Cursors.SizeNS; break;
				case HitType.Left:
				case HitType.Right: desiredCursor = Cursors.SizeWE; break;
			}

			// Display the desired cursor.
			rectangle.Cursor = desiredCursor;
		}

		// Save the mouse position.
        private void AssociatedObjectMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
		    // Hit-tests again at press time rather than relying on the zone left over from the
		    // last hover move.
		    mouseHitType = SetHitType(rectangle, Mouse.GetPosition(mainCanvas));
			SetMouseCursor();

            // A press outside the rectangle leaves isDragging false, so later moves only keep
            // updating the cursor.
            if (mouseHitType == HitType.None) return;           // See if we're in the rectangle
            lastPoint = Mouse.GetPosition(mainCanvas);  // Start dragging.
            isDragging = true;
        }

		// If we're not dragging, just set the cursor.
		// If we are dragging, resize the rectangle.
        private void AssociatedObjectMouseMove(object sender, MouseEventArgs e)
		{
			// If we're not dragging, set the cursor.
		    if (!isDragging)
		    {
		        // Hover feedback only. The rectangle is not changed while no drag is in progress.
		        mouseHitType = SetHitType(rectangle, Mouse.GetPosition(mainCanvas));
		        SetMouseCursor();
			    return;
		    }

		    Point mousePos = Mouse.GetPosition(mainCanvas);
            // The offset is relative to lastPoint, not to the press point, so each move applies
            // only the increment since the last applied change.
            double offsetX = mousePos.X - lastPoint.X;
            double offsetY = mousePos.Y - lastPoint.Y;
            // Works on copies of the current bounds so that the whole step can be rejected if it
            // breaks the minimum size.
            double newX = Canvas.GetLeft(rectangle);
            double newY = Canvas.GetTop(rectangle);
            double newWidth = rectangle.Width;
            double newHeight = rectangle.Height;

            // Example: for LowerRight with width 200 and height 100, a move of (+15, −5) gives
            // width 215 and height 95, and the position is unchanged.
            UpdateRectanglePositionAndDimensionBasedOnMouseHitType(offsetX, offsetY, ref newX, ref newY, ref newWidth, ref newHeight);

            // Update the item.
            if (newWidth >= rectangle.MinWidth &&
                newHeight >= rectangle.MinHeight)
		    {
		        // Reached only when both sizes stay at or above MinWidth and MinHeight. Otherwise
		        // the step is dropped and lastPoint is kept, so later moves still measure from the
		        // same point.
		        Canvas.SetLeft(rectangle, newX);
		        Canvas.SetTop(rectangle, newY);
		        rectangle.Width = newWidth;
		        rectangle.Height = newHeight;

		        // Save the mouse's new location.
		        lastPoint = mousePos;
		    }
		}

	    /// <summary>
	    /// For left or top edges, the position moves by the offset and the size shrinks by the same
	    /// amount, which keeps the opposite edge fixed. For example, Left with an offset of 10
	    /// takes x from 50 to 60 and width from 100 to 90, so the right edge stays at 150. Body
	    /// only moves the rectangle, and None leaves every value unchanged.
	    /// </summary>
	    private void UpdateRectanglePositionAndDimensionBasedOnMouseHitType(double offsetX, double offsetY, ref double newX, ref double newY, ref double newWidth, ref double newHeight)
	    {
            switch (mouseHitType)
            {
                case HitType.Body:
                    newX += offsetX;
                    newY += offsetY;
                    break;
                case HitType.UpperLeft:
                    newX += offsetX;
                    newY += offsetY;
                    newWidth -= offsetX;
                    newHeight -= offsetY;
                    break;
                case HitType.UpperRight:
                    newY += offsetY;
                    newWidth += offsetX;
                    newHeight -= offsetY;
                    break;
                case HitType.LowerRight:
                    newWidth += offsetX;
                    newHeight += offsetY;
                    break;
                case HitType.LowerLeft:
                    newX += offsetX;
                    newWidth -= offsetX;
                    newHeight += offsetY;
                    break;
                case HitType.Left:
                    newX += offsetX;
                    newWidth -= offsetX;
                    break;
                case HitType.Right:
                    newWidth += offsetX;
                    break;
                case HitType.Bottom:
                    newHeight += offsetY;
                    break;
                case HitType.Top:
                    newY += offsetY;
                    newHeight -= offsetY;
                    break;
            }
        }

	    // Stop dragging.
        private void AssociatedObjectMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
		    // A button-up that did not follow a drag only clears the flag and changes nothing
		    // else.
		    if (isDragging)
		    {
		        newRectangleLocation.X = Canvas.GetLeft(rectangle);
		        newRectangleLocation.Y = Canvas.GetTop(rectangle);
		        newRectangleWidth = rectangle.Width;
		        newRectangleHeight = rectangle.Height;
		        // The transforms are computed first and the clip coordinates second. Both read the
		        // snapshot taken just above.
		        CropOriginalImageWithDesiredRectangle();
		        UpdateRectangleCoordinatesInServer();
            }
            isDragging = false;
		}

        /// <summary>
        /// Values are written as invariant-culture strings, so the decimal separator is "."
        /// whatever the UI culture is. A NaN value is skipped, and that view model property is left
        /// as it was.
        /// </summary>
        private void UpdateRectangleCoordinatesInServer()
        {
            CurveEditorViewModel viewModel = (CurveEditorViewModel)AssociatedObject.DataContext;

            if (!double.IsNaN(newRectangleLocation.X))
            {
                viewModel.ClipRectangleLocationX = newRectangleLocation.X.ToString(CultureInfo.InvariantCulture);
            }

            if (!double.IsNaN(newRectangleLocation.Y))
            {
                viewModel.ClipRectangleLocationY = newRectangleLocation.Y.ToString(CultureInfo.InvariantCulture);
            }

            if (!double.IsNaN(newRectangleWidth))
            {
                viewModel.ClipRectangleWidth = newRectangleWidth.ToString(CultureInfo.InvariantCulture);
            }

            if (!double.IsNaN(newRectangleHeight))
            {
                viewModel.ClipRectangleHeight = newRectangleHeight.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// The scale maps the rectangle's size onto the canvas's actual size, and the translation
        /// is the negated top-left corner. Example: with a canvas of 800×600 and a rectangle at
        /// (100, 50) of size 200×150, this gives scale (4, 4) and translate (−100, −50). A width or
        /// height that is zero, negative or NaN leaves that scale at 1.
        /// </summary>
        private void CropOriginalImageWithDesiredRectangle()
        {
            CurveEditorViewModel viewModel = (CurveEditorViewModel)AssociatedObject.DataContext;

            double scaleX = 1;
            double scaleY = 1;
            if (newRectangleWidth > 0)
            {
                scaleX = mainCanvas.ActualWidth / newRectangleWidth;
            }
            if (newRectangleHeight > 0)
            {
                scaleY = mainCanvas.ActualHeight / newRectangleHeight;
            }

            double translateX = -newRectangleLocation.X;
            double translateY = -newRectangleLocation.Y;

            viewModel.ScaleTransformX = scaleX;
            viewModel.ScaleTransformY = scaleY;
            viewModel.TranslateTransformX = translateX;
            viewModel.TranslateTransformY = translateY;
        }
    }
}
