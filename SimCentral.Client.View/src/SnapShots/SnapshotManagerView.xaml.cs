/*
 * Hosts the snapshot manager pane, a data grid whose view model is rebuilt on every load and
 * discarded on every unload. Unlike the scenario panes, it holds no pane manager and never checks
 * pane visibility. A pane that is unloaded while still shown therefore has its view model cleaned
 * up and gets a new one when it loads again. Mouse down on the control clears the grid selection
 * and commits the current edit.
 */
namespace SimCentral.Client.View.SnapShots
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.DependencyContainer;
    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.IUIServices;
    using SimCentral.Client.IUIServices.UILayout;
    using SimCentral.Client.View.Helpers;
    using SimCentral.Client.View.Resources;
    using SimCentral.Client.ViewModel.SnapShots;
    using Infragistics.Windows.DockManager;

    /// <summary>
    /// Interaction logic for SnapshotManagerView.
    /// </summary>
    [ExportSimplePane("SnapshotManagerView", "SnapshotManagerHeader", typeof(SnapShotsResources), InitialPaneLocation.DockableFloating, false, X = 254d, Y = 178d, DefaultHeight = 270d, DefaultWidth = 730d)]
    [HelpReferenceMapping("SnapshotManagerView", "#4102", "Manage a snapshot in the Snapshot Manager")]
    public partial class SnapshotManagerView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SnapshotManagerView"/> class.
        /// </summary>
        public SnapshotManagerView()
        {
            DiagnosticUtilities.LogConstruction(GetType());
            this.InitializeComponent();
            // Only handlers are attached here, so no view model exists until the first Loaded.
            this.Loaded += new RoutedEventHandler(this.SnapshotManagerViewLoaded);
            this.Unloaded += new RoutedEventHandler(this.SnapshotManagerViewUnloaded);

            NextGenHelpPageRouting.SetHelpPage(this, "SnapshotManagerView");
        }

        private void SnapshotManagerViewUnloaded(object sender, RoutedEventArgs e)
        {
            SnapshotManagerViewModel viewModel = this.DataContext as SnapshotManagerViewModel;
            if (viewModel != null)
            {
                viewModel.CleanUp();
            }

            // Cleared even when the context was not a SnapshotManagerViewModel.
            this.DataContext = null;
        }

        private void SnapshotManagerViewLoaded(object sender, RoutedEventArgs e)
        {
            // Pending edits are cancelled before the new view model replaces the old binding.
            this.SnapshotManagerDataGrid.CancelEdit();
            this.DataContext = new SnapshotManagerViewModel(
                ServiceProvider.Instance.GetService<IClientDataModel>(),
                ServiceProvider.Instance.GetService<IDisplayMessageService>(),
                ServiceProvider.Instance.GetService<IMonitoringService>());
        }

        /// <summary>
        /// Commits rather than cancels, the reverse of the load handler.
        /// </summary>
        private void UserControlMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.SnapshotManagerDataGrid.SelectedItems.Clear();
            this.SnapshotManagerDataGrid.CommitEdit();
        }
    }
}
