/*
 * Hosts the scenario manager pane, a data grid bound to a ScenarioManagerViewModel whose lifetime
 * follows WPF load and unload events. On load it cancels any pending grid edit. It then builds a
 * view model from the client data model and the message, monitoring and pane manager services, but
 * only when none is bound. On unload it cleans up and clears the data context only once the pane
 * manager reports the pane hidden. A mouse down on the control clears the grid selection and
 * commits the current edit.
 */
namespace SimCentral.Client.View.Scenarios
{
    using System;
    using System.ComponentModel.Composition;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Infragistics.Windows.DockManager;
    using Ixvoto.Utilities.DependencyContainer;
    using Ixvoto.Utilities.ViewModel;
    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
    using SimCentral.Client.IUIServices;
    using SimCentral.Client.IUIServices.UILayout;
    using SimCentral.Client.View.Resources;
    using SimCentral.Client.ViewModel.Scenarios;

    [ExportSimplePane("ScenarioManagerView", "ScenarioManagerHeader", typeof(ScenariosResources), InitialPaneLocation.DockableFloating, false, X = 254d, Y = 178d, DefaultHeight = 270d, DefaultWidth = 550d)]
    public partial class ScenarioManagerView : UserControl
    {
        private readonly Lazy<ISharedPaneManagerServices> sharedPaneManagerServices;

        [ImportingConstructor]
        public ScenarioManagerView(Lazy<ISharedPaneManagerServices> sharedPaneManagerServices)
        {
            this.InitializeComponent();
            this.sharedPaneManagerServices = sharedPaneManagerServices;
            this.Loaded += new RoutedEventHandler(this.ScenarioManagerView_Loaded);
            this.Unloaded += new RoutedEventHandler(this.ScenarioManagerView_Unloaded);
        }

        private void ScenarioManagerView_Unloaded(object sender, RoutedEventArgs e)
        {
            ScenarioManagerViewModel viewModel = this.DataContext as ScenarioManagerViewModel;
            if ((viewModel != null) &&
                !this.sharedPaneManagerServices.Value.IsPaneVisible("ScenarioManagerView"))
            {
                viewModel.CleanUp();
                this.DataContext = null;
            }
        }

        private void ScenarioManagerView_Loaded(object sender, RoutedEventArgs e)
        {
            // Cancelled before the data context may change, so an edit left open from an earlier
            // load is discarded rather than kept.
            this.ScenarioManagerDataGrid.CancelEdit();
            ScenarioManagerViewModel viewModel = this.DataContext as ScenarioManagerViewModel;
            if (viewModel == null)
            {
                // Built directly instead of taken from the service provider, so each time this
                // runs the view gets a new instance, with the Lazy pane manager resolved here.
                this.DataContext = new ScenarioManagerViewModel(
                    ServerFactory.ClientDataModel,
                    ServiceProvider.Instance.GetService<IDisplayMessageService>(),
                    ServiceProvider.Instance.GetService<IMonitoringService>(),
                    this.sharedPaneManagerServices.Value);
            }
        }

        /// <summary>
        /// Ends any pending grid edit by committing it, unlike the cancel done on load.
        /// </summary>
        private void UserControlMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.ScenarioManagerDataGrid.SelectedItems.Clear();
            this.ScenarioManagerDataGrid.CommitEdit();
        }
    }
}
