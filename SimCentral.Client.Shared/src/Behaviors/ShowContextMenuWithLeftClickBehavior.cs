/*
 * Opens an element's context menu on a left click, placed below the element, after first calling
 * DataGridSelectionManager.SelectActiveRecord on it. The mouse handler is hooked only while the
 * element is loaded and is unhooked on unload and on detach, so a reload subscribes it again
 * exactly once.
 */
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SimCentral.Client.Shared.Behaviors
{
    public class ShowContextMenuWithLeftClickBehavior : Behavior<FrameworkElement>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Loaded += AssociatedObjectLoaded;
            AssociatedObject.Unloaded += AssociatedObjectUnloaded;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.Loaded -= AssociatedObjectLoaded;
            AssociatedObject.Unloaded -= AssociatedObjectUnloaded;
            AssociatedObject.PreviewMouseLeftButtonDown -= AssociatedObjectPreviewMouseLeftButtonDown;
            base.OnDetaching();
        }

        private void AssociatedObjectUnloaded(object sender, RoutedEventArgs e)
        {
            AssociatedObject.PreviewMouseLeftButtonDown -= AssociatedObjectPreviewMouseLeftButtonDown;
        }

        private void AssociatedObjectLoaded(object sender, RoutedEventArgs e)
        {
            AssociatedObject.PreviewMouseLeftButtonDown += AssociatedObjectPreviewMouseLeftButtonDown;
        }

        private void AssociatedObjectPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton.Equals(MouseButton.Left))
            {
                // The selection call runs before the menu opens, even when the element has no
                // context menu.
                DataGridSelectionManager.SelectActiveRecord(AssociatedObject);

                var contextMenu = AssociatedObject.ContextMenu;
                if (contextMenu != null)
                {
                    contextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
                    contextMenu.PlacementTarget = AssociatedObject;
                    // The event is not marked handled, so the click keeps routing after the menu
                    // opens.
                    contextMenu.IsOpen = true;
                }
            }
        }
    }
}
