/*
 * Hosts the snapshot comparison pane on top of PaneViewBase, which receives the shared pane
 * manager and the pane name. The constructor only stores the layout view model, dispatcher and
 * comparer manager. GetViewModel later combines them with the base's pane manager to build a new
 * SnapshotComparerViewModel on each call. The pane name given to the base matches the export
 * attribute's first argument, while the help page key matches the help mapping attribute.
 */
namespace SimCentral.Client.View.SnapShots
{
    using System;
    using System.ComponentModel.Composition;
    using System.Windows;
    using Infragistics.Windows.DockManager;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.View;
    using Ixvoto.Utilities.ViewModel;
    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.IUIServices.UILayout;
    using SimCentral.Client.Utilities;
    using SimCentral.Client.View.Helpers;
    using SimCentral.Client.ViewModel.Interfaces;
    using SimCentral.Client.ViewModel.SnapShots;

    /// <summary>
    /// Interaction logic for SnapshotComparerView.
    /// </summary>
    [ExportSimplePane("SnapshotCompareView", "PaneTitle", InitialPaneLocation.DockableFloating, X = 280d, Y = 190d, DefaultHeight = 400d, DefaultWidth = 720d, HeaderAsBindingNotValue = true)]
    [HelpReferenceMapping("SnapshotComparerView", "#1296188", "Compare a snapshot to the current simulation")]
    public partial class SnapshotComparerView : PaneViewBase
    {
        /// <summary>
        /// Held only to be passed on by GetViewModel, as are the next two fields.
        /// </summary>
        private readonly IMainLayoutViewModel mainLayoutViewModel;
        private readonly IDispatcherInvoke dispatcherInvoke;
        private readonly ISnapshotComparerManager snapshotComparerManager;

        [ImportingConstructor]
        public SnapshotComparerView(
            IMainLayoutViewModel mainLayoutViewModel,
            Lazy<ISharedPaneManagerServices> sharedPaneManagerServices,
            IDispatcherInvoke dispatcherInvoke,
            ISnapshotComparerManager snapshotComparerManager)
            : base(sharedPaneManagerServices, "SnapshotCompareView")
        {
            this.mainLayoutViewModel = mainLayoutViewModel;
            this.dispatcherInvoke = dispatcherInvoke;
            this.snapshotComparerManager = snapshotComparerManager;
            NextGenHelpPageRouting.SetHelpPage(this, "SnapshotComparerView");
            InitializeComponent();
        }

        /// <summary>
        /// Returns a fresh instance on each call; the Lazy pane manager is resolved here, not in
        /// the constructor.
        /// </summary>
        protected override IxvotoViewModelBase GetViewModel()
        {
            return new SnapshotComparerViewModel(
                this.mainLayoutViewModel,
                base.PaneManagerServices.Value,
                this.dispatcherInvoke, 
                this.snapshotComparerManager);
        }
    }
}
