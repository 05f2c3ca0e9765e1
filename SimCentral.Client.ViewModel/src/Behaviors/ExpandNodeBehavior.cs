using Ixvoto.Utilities;
using Microsoft.Xaml.Behaviors;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using Ixvoto.Utilities.ViewModel;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace SimCentral.Client.ViewModel.Behaviors
{
    /// <summary>
    /// A behavior for expanding and collapsing nodes in a tree-like structure.
    /// </summary>
    public class ExpandNodeBehavior : Behavior<ToggleButton>
    {
        /// <summary>
        /// Handlers subscribe only between Loaded and Unloaded, so a node that is not loaded
        /// neither starts nor stops monitoring.
        /// </summary>
        private readonly IMonitoringService monitoringService;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExpandNodeBehavior"/> class.
        ///</summary>
        public ExpandNodeBehavior() : this(DependencyContainer.ServiceProvider.GetService<IMonitoringService>(DependencyContainer.ServiceProvider.Instance))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExpandNodeBehavior"/> class with the specified monitoring service.
        /// </summary>
        /// <param name="monitoringService">The monitoring service to use.</param>
        public ExpandNodeBehavior(IMonitoringService monitoringService)
        {
            this.monitoringService = monitoringService;
        }

        /// <summary>
        /// Called when the behavior is attached to an associated object.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.Loaded += AssociatedObjectLoaded;
            AssociatedObject.Unloaded += AssociatedObjectUnloaded;
        }

        /// <summary>
        /// Called when the behavior is detached from the associated object.
        /// </summary>
        protected override void OnDetaching()
        {
            AssociatedObject.Loaded -= AssociatedObjectLoaded;
            AssociatedObject.Unloaded -= AssociatedObjectUnloaded;

            base.OnDetaching();
        }

        /// <summary>
        /// Handles the unloaded event of the associated object.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event data.</param>
        private void AssociatedObjectUnloaded(object sender, RoutedEventArgs e)
        {
            AssociatedObject.Checked -= AssociatedObjectExpanded;
            AssociatedObject.Unchecked -= AssociatedObjectCollapsed;
        }

        /// <summary>
        /// Handles the loaded event of the associated object.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event data.</param>
        private void AssociatedObjectLoaded(object sender, RoutedEventArgs e)
        {
            AssociatedObject.Checked += AssociatedObjectExpanded;
            AssociatedObject.Unchecked += AssociatedObjectCollapsed;
        }

        /// <summary>
        /// Handles the collapsed event of the associated object.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="routedEventArgs">The routed event data.</param>
        internal void AssociatedObjectCollapsed(object sender, RoutedEventArgs routedEventArgs)
        {
            var selectedChildViewModel = AssociatedObject.DataContext as ISimulationManagerSelectedItem;
            // A DataContext that does not implement ISimulationManagerSelectedItem fails the
            // assertion.
            AssertUtilities.IsNotNull(selectedChildViewModel);

            if (selectedChildViewModel.GetBindedObject() is IModel model)
            {
                model = model.Resolve();
                model.IsLoadedOnExpand = false;
                if (!(model is IFlowsheet))
                {
                    monitoringService.UnsubscribeIBrowse(model);
                }
            }
        }

        /// <summary>
        /// Handles the expanded event of the associated object.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event data.</param>
        internal void AssociatedObjectExpanded(object sender, RoutedEventArgs e)
        {
            var selectedChildViewModel = AssociatedObject.DataContext as ISimulationManagerSelectedItem;
            AssertUtilities.IsNotNull(selectedChildViewModel);

            if (selectedChildViewModel.GetBindedObject() is IModel model)
            {
                if (!model.IsLoadedOnExpand)
                {
                    model = model.Resolve();
                    monitoringService.SetupMonitorForModel(model);
                    model.IsLoadedOnExpand = true;
                }
            }
        }
    }
}
