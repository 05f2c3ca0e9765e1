namespace SimCentral.Client.View.Behaviors
{
    using System.Linq;
    using System.Windows;
    using Microsoft.Xaml.Behaviors;

    /// <summary>
    /// Exposes attached behaviors that can be applied to respond to drag / drop events.
    /// </summary>
    public static class DataRecordCellAreaDragDropManager
    {
        /// <summary>
        /// IsActiveProperty defines when associated behavior drag and drop behavior is active or not?
        /// </summary>
        public static readonly DependencyProperty IsActiveProperty = DependencyProperty.RegisterAttached(
            "IsActive",                     
            typeof(bool),                  
            typeof(DataRecordCellAreaDragDropManager),                  
            new PropertyMetadata(false, OnIsActiveChanged));

        /// <summary>
        /// Gets whether the behavior is active.
        /// </summary>
        /// <param name="control">The control.</param>
        public static bool GetIsActive(DependencyObject control)
        {
            return (bool)control.GetValue(IsActiveProperty);
        }

        /// <summary>
        /// Sets whether the behavior is active.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <param name="value">if set to <c>true</c> [value].</param>
        public static void SetIsActive(DependencyObject control, bool value)
        {
            control.SetValue(IsActiveProperty, value);
        }

        /// <summary>
        /// Called when [IsActive changed].
        /// </summary>
        /// <param name="d">The dependency object.</param>
        /// <param name="e">The event arguments.</param>
        private static void OnIsActiveChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Switching the attached IsActive property adds or removes the drag behavior in the
            // element's behavior collection, so XAML can turn dragging on and off with a single
            // property.
            var behaviors = Interaction.GetBehaviors(d);
            var isActive = (bool)e.NewValue;
            if (isActive)
            {
                AddBehavior(behaviors);
            }
            else
            {
                RemoveBehavior(behaviors);
            }
        }

        private static void RemoveBehavior(BehaviorCollection behaviors)
        {
            // The collection is copied to an array first, because removing items while enumerating
            // the live collection would be invalid.
            var dragDropBehaviors = behaviors.ToArray();
            foreach (var item in dragDropBehaviors)
            {
                if (item is DataRecordCellAreaDragDropBehavior)
                {
                    behaviors.Remove(item);
                }
            }
        }

        /// <summary>
        /// Adds a behavior only when none is present, so setting IsActive to true more than once
        /// still leaves a single handler per element.
        /// </summary>
        private static void AddBehavior(BehaviorCollection behaviors)
        {
            var dragDropBehaviors = behaviors.OfType<DataRecordCellAreaDragDropBehavior>();
            if (!dragDropBehaviors.Any())
            {
                behaviors.Add(new DataRecordCellAreaDragDropBehavior());
            }
        }
    }
}
