/*
 * Copies the grid's DataContext, as it is at attach time, into the grid's resources under the key
 * XamDataGridContext; later DataContext changes are not picked up.
 */
using Infragistics.Windows.DataPresenter;
using Microsoft.Xaml.Behaviors;

namespace SimCentral.Client.Shared.Behaviors
{
    public class XamDataGridContextHookBehavior : Behavior<XamDataGrid>
    {
        protected override void OnAttached()
        {
            base.OnAttached();

            this.AssociatedObject.Resources.Add("XamDataGridContext", this.AssociatedObject.DataContext);
        }
    }
}
