/*
 * Replaces the ScrollViewer's mouse-wheel scrolling with a scroll that is proportional to its
 * visible height.
 */
namespace SimCentral.Client.View.Behaviors
{
    using System.Windows.Controls;
    using System.Windows.Input;

    using Microsoft.Xaml.Behaviors;

    public class ScrollViewerBehavior : Behavior<ScrollViewer>
    {
        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.PreviewMouseWheel += OnAssociatedObjectPreviewMouseWheel;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.PreviewMouseWheel -= OnAssociatedObjectPreviewMouseWheel;
            base.OnDetaching();
        }

        // ReSharper disable once UnusedParameter.Local
        private void OnAssociatedObjectPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A zero Delta leaves the event unhandled, so default handling still applies.
            if (e.Delta != 0)
            {
                // For example, a Delta of 120 with an ActualHeight of 600 gives 120 / 360 * 600 =
                // 200, so the view moves up by 200. A negative Delta moves it down.
                double newVerticalOffset = AssociatedObject.VerticalOffset -
                                           e.Delta
                                           / 360d
                                           * AssociatedObject.ActualHeight;
                AssociatedObject.ScrollToVerticalOffset(newVerticalOffset);
                // Marking the preview event handled stops the ScrollViewer's own wheel scrolling
                // from running as well.
                e.Handled = true;
            }
        }
    }
}
