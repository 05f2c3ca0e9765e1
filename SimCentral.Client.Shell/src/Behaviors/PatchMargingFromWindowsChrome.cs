/*
 * Shifts an ApplicationMenu down by the live height of the ribbon caption inside its parent
 * MenuBarView. The original margin and height are captured once on attach. Each time the menu bar
 * loads, the caption's ActualHeight is watched and the margin is recomputed. On unload the watch
 * is dropped and the Loaded handler is re-armed, so the cycle repeats for every later load.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using Infragistics.Windows.Ribbon;

using Ixvoto.Utilities.View;

using Microsoft.Xaml.Behaviors;

using SimCentral.Client.Shell.MenuBar;

namespace SimCentral.Client.Shell.Behaviors
{
    /// <summary>
    /// Provides a behavior to adjust the margin of an ApplicationMenu to account for the height of the ribbon caption.
    /// </summary>
    public class PatchMargingFromWindowsChrome : Behavior<ApplicationMenu>
    {
        /// <summary>
        /// The margin and height are captured at attach time, and every recomputation starts from
        /// these values, so repeated height changes never accumulate.
        /// </summary>
        private Thickness baseMargin;
        private double baseHeight;
        private Border ribbonCaption;

        protected override void OnAttached()
        {
            base.OnAttached();
            baseMargin = AssociatedObject.Margin;
            baseHeight = AssociatedObject.Height;
            ((MenuBarView)AssociatedObject.Parent).Loaded += PatchMargingFromWindowsChrome_Loaded;
        }

        private void PatchMargingFromWindowsChrome_Loaded(object sender, RoutedEventArgs e)
        {
            var parent = (MenuBarView)sender;
            parent.Loaded -= PatchMargingFromWindowsChrome_Loaded;
            parent.Unloaded += PatchMargingFromWindowsChrome_Unloaded;

            // The caption is looked up by its template part name in the loaded menu bar's visual
            // tree.
            var xamRibbonCaption = VisualTreeHelperUtilities.FindChild<Border>(parent, "PART_XamRibbonCaption");
            var dependencyPropertyDescriptor = DependencyPropertyDescriptor.FromProperty(FrameworkElement.ActualHeightProperty, typeof(Border));
            // AddValueChanged keeps a strong reference from the descriptor to this behavior and
            // the caption, so it is removed again when the menu bar unloads.
            dependencyPropertyDescriptor.AddValueChanged(xamRibbonCaption, ActualHeightChanged);
            ribbonCaption = xamRibbonCaption;

            // Applies the margin once right away, because no change event fires for the height
            // already in place.
            ActualHeightChanged(xamRibbonCaption, null);
        }

        private void PatchMargingFromWindowsChrome_Unloaded(object sender, RoutedEventArgs e)
        {
            var parent = (MenuBarView)sender;
            parent.Unloaded -= PatchMargingFromWindowsChrome_Unloaded;
            DependencyPropertyDescriptor.FromProperty(FrameworkElement.ActualHeightProperty, typeof(Border)).RemoveValueChanged(ribbonCaption, ActualHeightChanged);
            ribbonCaption = null;
            // Re-subscribes to Loaded so that a later reload attaches a fresh watch.
            parent.Loaded += PatchMargingFromWindowsChrome_Loaded;
        }

        private void ActualHeightChanged(object sender, System.EventArgs e)
        {
            var xamRibbonCaption = (Border)sender;
            // Example: a base margin of 0, a base height of 100 and a caption height of 30 give a
            // top of 30 and a bottom of 70.
            AssociatedObject.Margin = new Thickness(baseMargin.Left, baseMargin.Top + xamRibbonCaption.ActualHeight, baseMargin.Right, baseHeight - xamRibbonCaption.ActualHeight - baseMargin.Bottom);
        }
    }
}
