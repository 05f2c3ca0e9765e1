namespace SimCentral.Client.DataConnector.View
{
    using System;
    using System.Windows;
    using System.Windows.Input;
    using Infragistics.Windows.DockManager;
    using Ixvoto.Utilities.DependencyContainer;
    using SimCentral.Client.DataConnector.Model.Model;
    using SimCentral.Client.DataConnector.Resources;
    using SimCentral.Client.DataConnector.ViewModel;
    using SimCentral.Client.IUIServices.UILayout;

    /// <summary>
    /// Interaction logic for ExternalDataManagerView.xaml
    /// </summary>
    [ExportSimplePane("ExternalDataManagerView", "ExternalDataManagerHeader", typeof(DataConnectorResources), InitialPaneLocation.DockableFloating, false, X = 254, Y = 178, DefaultHeight = 250, DefaultWidth = 600)]
    public partial class ExternalDataManagerView
    {
        private readonly Lazy<ISharedPaneManagerServices> sharedPaneManagerServices;
        private readonly Func<ExternalDataManagerViewModel> extDataManagerViewModelFactory;

        /// <summary>
        /// The view model is cleaned up only when the pane is no longer visible, so hiding the
        /// visual tree while the pane stays open keeps entered values.
        /// </summary>
        private void ExternalDataManagerViewUnLoaded(object sender, RoutedEventArgs e)
        {
            ExternalDataManagerViewModel vm = this.DataContext as ExternalDataManagerViewModel;

            if (vm != null)
            {
                // when the pane is opened in Tool window, if we clean ViewModel every time we close tool window, we will
                // lose all previously entered information in fields.
                if (!this.sharedPaneManagerServices.Value.IsPaneVisible("ExternalDataManagerView"))
                {
                    vm.CleanUp();
                    // Clearing DataContext makes the next Loaded build a fresh view model through
                    // the factory.
                    this.DataContext = null;
                }
            }
        }

        private void ExternalDataManagerViewLoaded(object sender, RoutedEventArgs e)
        {
            // Drops any half-finished grid edit left over from the last time the pane was shown.
            this.TagCollectionManagerDataGrid.CancelEdit();
            ExternalDataManagerViewModel vm = this.DataContext as ExternalDataManagerViewModel;

            // when the pane is opened in Tool window, if we clean ViewModel every time we close tool window, we will lose all previously entered
            // information in fields.
            if (vm == null)
            {
                // Only creates a view model when none is attached, so a reload after an unload
                // that kept the pane visible reuses the existing one.
                this.DataContext = this.extDataManagerViewModelFactory();
            }
        }

        /// <summary>
        /// A click on empty space clears the selection and commits the pending cell edit, so typed
        /// values are not left in edit state.
        /// </summary>
        private void UserControlMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.TagCollectionManagerDataGrid.SelectedItems.Clear();
            this.TagCollectionManagerDataGrid.CommitEdit();
        }
    }
}
