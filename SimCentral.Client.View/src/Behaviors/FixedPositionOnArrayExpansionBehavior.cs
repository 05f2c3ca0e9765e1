/*
 * Fixes the popup placement of a mini property inspector when a record in the XamDataGrid starts
 * expanding. MiniPi is a dependency property so it can be bound from XAML. On each RecordExpanding
 * event, if the inspector is set, its root window is initialized, it is open, and its popup is not
 * already custom-placed, the popup placement is switched to Custom.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Microsoft.Xaml.Behaviors;
using SimCentral.Client.IUIServices;

namespace SimCentral.Client.View.Behaviors
{
    using System.Diagnostics.CodeAnalysis;

    public class FixedPositionOnArrayExpansionBehavior : Behavior<XamDataGrid>
    {
        /// <summary>
        /// Registered without metadata, so the default is null, and while it stays null
        /// UpdatePlacement does nothing.
        /// </summary>
        public static readonly DependencyProperty MiniPiProperty = DependencyProperty.Register("MiniPi",
            typeof(IMiniPropertyInspectorView),
            typeof(FixedPositionOnArrayExpansionBehavior));

        public IMiniPropertyInspectorView MiniPi
        {
            get => (IMiniPropertyInspectorView)GetValue(MiniPiProperty);
            set => SetValue(MiniPiProperty, value);
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            RegisterEvents();
        }

        protected override void OnDetaching()
        {
            UnRegisterEvents();
            base.OnDetaching();
        }

        private void RegisterEvents()
        {
            AssociatedObject.RecordExpanding += OnRecordExpanding;
        }

        private void OnRecordExpanding(object sender, RecordExpandingEventArgs e)
        {
            UpdatePlacement();
        }

        /// <summary>
        /// This method is public, so callers outside the expansion event can request the same
        /// placement switch.
        /// </summary>
        public void UpdatePlacement()
        {
            IMiniPropertyInspectorView miniPsetInspectorView = MiniPi;
            if (IsMiniPiViewFullyInitialized(miniPsetInspectorView))
            {
                miniPsetInspectorView.RootPopup.Placement = PlacementMode.Custom;
            }
        }

        /// <summary>
        /// The null check comes first, so the later member accesses never run on a null view. The
        /// Custom check makes repeated expansions write the placement only once until something
        /// else changes it.
        /// </summary>
        private static bool
            IsMiniPiViewFullyInitialized(IMiniPropertyInspectorView miniPropertyInspectorView) =>
            miniPropertyInspectorView != null && miniPropertyInspectorView.IsRootWindowInitialized() &&
            miniPropertyInspectorView.IsOpen && miniPropertyInspectorView.RootPopup.Placement != PlacementMode.Custom;

        /// <summary>
        /// Detaching removes only the RecordExpanding handler; RecordExpanding is the only event
        /// this behavior subscribes to.
        /// </summary>
        public void UnRegisterEvents()
        {
            AssociatedObject.RecordExpanding -= OnRecordExpanding;
        }
    }
}
