using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using Microsoft.Xaml.Behaviors;

namespace SimCentral.Client.Shared.Behaviors
{
    /// <summary>
    /// Manager for the Mini Property Inspector display
    /// </summary>
    public static class MiniPropertyInspectorManager
    {
        /// <summary>
        /// Identifies the Placement dependency property.
        /// </summary>
        public static readonly DependencyProperty PlacementProperty =
         DependencyProperty.RegisterAttached(
          "Placement",
          typeof(PlacementMode),
          typeof(MiniPropertyInspectorManager),
          new PropertyMetadata(PlacementMode.MousePoint));

        /// <summary>
        /// Identifies the Target dependency property.
        /// </summary>
        public static readonly DependencyProperty TargetProperty =
         DependencyProperty.RegisterAttached(
          "Target",
          typeof(object),
          typeof(MiniPropertyInspectorManager));

        /// <summary>
        /// Identifies the IsActive dependency property.
        /// Whenever passed value is true, binds MiniPropertyInspectorBehavior to the object.
        /// </summary>
        public static readonly DependencyProperty IsActiveProperty =
         DependencyProperty.RegisterAttached(
          "IsActive",
          typeof(bool),
          typeof(MiniPropertyInspectorManager),
          new PropertyMetadata(false, OnIsActiveChanged));

        /// <summary>
        /// Gets the value of the Placement attached dependency property.
        /// </summary>
        /// <param name="control">The control to use.</param>
        /// <returns>The value.</returns>
        public static PlacementMode GetPlacement(DependencyObject control)
        {
            return (PlacementMode)control.GetValue(PlacementProperty);
        }

        /// <summary>
        /// Sets the value of the Placement attached dependency property.
        /// </summary>
        /// <param name="control">The control to use.</param>
        /// <param name="value">The value.</param>
        public static void SetPlacement(DependencyObject control, PlacementMode value)
        {
            control.SetValue(PlacementProperty, value);
        }

        /// <summary>
        /// Gets the value of the Target attached dependency property.
        /// </summary>
        /// <param name="control">The control to use.</param>
        /// <returns>The value.</returns>
        public static object GetTarget(DependencyObject control)
        {
            return control.GetValue(TargetProperty);
        }

        /// <summary>
        /// Sets the value of the Target attached dependency property.
        /// </summary>
        /// <param name="control">The control to use.</param>
        /// <param name="value">The value.</param>
        public static void SetTarget(DependencyObject control, object value)
        {
            control.SetValue(TargetProperty, value);
        }

        /// <summary>
        /// Gets the value of the IsActive attached dependency property.
        /// </summary>
        /// <param name="control">The control to use.</param>
        /// <returns>The value.</returns>
        public static bool GetIsActive(DependencyObject control)
        {
            return (bool)control.GetValue(IsActiveProperty);
        }

        /// <summary>
        /// Sets the value of the IsActive attached dependency property.
        /// </summary>
        /// <param name="control">The control to use.</param>
        /// <param name="value">The value.</param>
        public static void SetIsActive(DependencyObject control, bool value)
        {
            control.SetValue(IsActiveProperty, value);
        }

        /// <summary>
        /// Called when the IsActive attached dependency property changes.
        /// </summary>
        /// <param name="d">The control on which the property it changed</param>
        /// <param name="e">Arguements describing the details of the change.</param>
        private static void OnIsActiveChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Reading the collection creates and attaches one when the element has none.
            BehaviorCollection behaviors = Interaction.GetBehaviors(d);

            // Turning IsActive on adds a behavior only when none is present, so setting it twice
            // never attaches two.
            if ((bool)e.NewValue)
            {
                if (!behaviors.OfType<MiniPropertyInspectorBehavior>().Any())
                {
                    // Add the MiniPropertyInspectorBehavior
                    behaviors.Add(new MiniPropertyInspectorBehavior());
                }
            }
            else
            {
                // Remove the MiniPropertyInspectorBehavior
                var behaviorsToRemove = behaviors.ToArray();
                // Iterates a copy because items are removed from the collection during the loop.
                foreach (Behavior behavior in behaviorsToRemove)
                {
                    var mpiBehavior = behavior as MiniPropertyInspectorBehavior;
                    if (mpiBehavior != null)
                    {
                        //// NOTE: In this case we need to close the popup, otherwise we are
                        ////  detaching it from the UI without the opportunity to give it
                        ////  the DataContext.
                        mpiBehavior.ForceClose();
                        // Removing the behavior detaches it, which unhooks its mouse handlers.
                        behaviors.Remove(behavior);
                    }
                }
            }
        }
    }
}
