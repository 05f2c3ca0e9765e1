using System;
using System.Windows;
using System.Windows.Input;
using Ixvoto.Utilities;
using Microsoft.Xaml.Behaviors;
using SimCentral.Client.Shared.Interfaces;

namespace SimCentral.Client.Shared.Behaviors
{
    /// <summary>
    /// A custom behavior that controls the state of mouse hover functionality to Open/Close mini property inspector.
    /// </summary>
    public class MiniPropertyInspectorBehavior : Behavior<FrameworkElement>
    {
        /// <summary>
        /// Resolved once per behavior instance from the shared service container; every handler
        /// below goes through this service.
        /// </summary>
        private readonly IMiniPropertyInspectorService miniPropertyInspectorService;

        /// <summary>
        /// Initializes a new instance of the <see cref="MiniPropertyInspectorBehavior"/> class.
        /// Gets an instance of miniPropertyInspectorService.
        /// </summary>
        public MiniPropertyInspectorBehavior()
        {
            // The service must be registered before any behavior is made, which happens when
            // IsActive is first set true.
            miniPropertyInspectorService = DependencyContainer.ServiceProvider.GetService<IMiniPropertyInspectorService>(DependencyContainer.ServiceProvider.Instance);
        }

        /// <summary>
        /// implementation called after the behavior is attached to an AssociatedObject.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
            // Clears any ToolTip so it does not pop up together with the inspector on hover.
            AssociatedObject.ToolTip = null;
            RegisterEvents();
        }

        /// <summary>
        /// Implementation called when behavior is being detached from AssociatedObject.
        /// </summary>
        protected override void OnDetaching()
        {
            // AssociatedObject is still set at this point; after base.OnDetaching it may not be.
            UnregisterEvents();
            base.OnDetaching();
        }

        /// <summary>
        /// Detaches the behavior from the Associated Object,
        /// Closes the opened mini property inspector Popup.
        /// </summary>
        public void ForceClose()
        {
            // Closes the pop-up for this element only; the behavior itself stays attached.
            miniPropertyInspectorService.ClosePopup(AssociatedObject);
        }

        private void OnAssociatedObjectPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Any press, before child controls handle it, closes the pop-up so it does not sit
            // over the element being clicked.
            ForceClose();
        }

        private void OnAssociatedObjectMouseLeave(object sender, MouseEventArgs e)
        {
            miniPropertyInspectorService.ResetTarget();
        }

        private void OnAssociatedObjectMouseEnter(object sender, MouseEventArgs e)
        {
            miniPropertyInspectorService.UpdateTarget(sender);
        }

        private void OnAssociatedObjectMouseMove(object sender, MouseEventArgs e)
        {
            // Runs on every mouse move over the element, so the service's check should stay cheap.
            miniPropertyInspectorService.ValidatePopup();
        }

        private void RegisterEvents()
        {
            if (AssociatedObject != null)
            {
                AssociatedObject.MouseEnter += OnAssociatedObjectMouseEnter;
                AssociatedObject.MouseLeave += OnAssociatedObjectMouseLeave;
                AssociatedObject.PreviewMouseDown += OnAssociatedObjectPreviewMouseDown;
                AssociatedObject.MouseMove += OnAssociatedObjectMouseMove;
            }
        }

        private void UnregisterEvents()
        {
            // No null check, unlike RegisterEvents; this runs only from OnDetaching while the
            // object is still attached.
            AssociatedObject.MouseEnter -= OnAssociatedObjectMouseEnter;
            AssociatedObject.MouseLeave -= OnAssociatedObjectMouseLeave;
            AssociatedObject.PreviewMouseDown -= OnAssociatedObjectPreviewMouseDown;
            AssociatedObject.MouseMove -= OnAssociatedObjectMouseMove;
        }
    }
}
