/*
 * Fills the attached element's interaction triggers from its data context by calling PopulateFrom.
 * This happens once, on the first DataContextChanged that leaves a non-null data context.
 */
using System.Windows;
using Microsoft.Xaml.Behaviors;
using TriggerCollection = Microsoft.Xaml.Behaviors.TriggerCollection;
using SimCentral.Client.SimEditor.View;

namespace SimCentral.Client.SimEditor.Behaviors
{
    public class EventCommandBehavior : Behavior<FrameworkElement>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.DataContextChanged += OnAssociatedObjectDataContextChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.DataContextChanged -= OnAssociatedObjectDataContextChanged;
        }

        private void OnAssociatedObjectDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (AssociatedObject.DataContext == null)
                return;

            TriggerCollection triggers = Interaction.GetTriggers(AssociatedObject);
            triggers.PopulateFrom(AssociatedObject.DataContext);
            // The handler unsubscribes itself after one successful population. Later data-context
            // changes therefore never repopulate or duplicate the triggers.
            AssociatedObject.DataContextChanged -= OnAssociatedObjectDataContextChanged;
        }
    }
}
