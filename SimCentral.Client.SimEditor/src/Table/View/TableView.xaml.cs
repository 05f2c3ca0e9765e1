/*
 * Code-behind for the table view and the docking pane that hosts it. TableView resolves the data
 * model and monitoring service from the shared composition container when it is built. Each time
 * its DataContext changes, it builds a unit-of-measure controller and a table controller around
 * the new ITableViewModel and the named TableGrid, or disposes them. TableWindowLayoutView is the
 * split pane holding that view, exposing its content pane and its visibility to the pane layout
 * services.
 */
using System;
using System.ComponentModel.Composition.Hosting;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.DockManager;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.SimEditor.Table.Interfaces;
using SimCentral.Client.SimEditor.Table.ViewModel;
using SimCentral.Client.View.Helpers;

namespace SimCentral.Client.SimEditor.Table.View
{
    public partial class TableView
    {
        private Lazy<IClientDataModel> clientDataModel;
        private TableController tableController;
        private IUomController uomController;
        /// <summary>
        /// Taken from the global ServiceProvider, so every TableView shares the same container.
        /// </summary>
        private CompositionContainer compositionContainer;
        private Lazy<IMonitoringService> monitoringService;

        public TableView()
        {
            InitializeComponent();
            InitializeServices();
            DataContextChanged += TableViewDataContextChanged;
            NextGenHelpPageRouting.SetHelpPage(this, "Table");
        }

        private void InitializeServices()
        {
            compositionContainer = ServiceProvider.GetService<CompositionContainer>(ServiceProvider.Instance);
            Extensions.ThrowIfNullArgument(compositionContainer, "compositionContainer");
            // GetExport hands back a Lazy wrapper; the exported part is only created when .Value
            // is first read in the DataContext handler.
            clientDataModel = compositionContainer.GetExport<IClientDataModel>();
            monitoringService = compositionContainer.GetExport<IMonitoringService>();

            // Fails construction if either export wrapper is null rather than leaving the failure
            // to the first DataContext change.
            if (clientDataModel == null || monitoringService == null)
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// A non-null DataContext builds fresh controllers for the new view model; a null one
        /// disposes them. A second non-null context arriving without a null in between disposes the
        /// earlier pair before replacing it.
        /// </summary>
        private void TableViewDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (DataContext != null)
            {
                // A non-null context that is not an ITableViewModel throws InvalidCastException
                // here, before any controller is touched.
                var viewModel = (ITableViewModel)DataContext;
                var dataRackObject = viewModel.Table;

                if (tableController != null)
                {
                    tableController.Dispose();
                }

                if (uomController != null)
                {
                    uomController.Dispose();
                }

                // Built first because the table controller takes it as a dependency.
                uomController = new UomController(viewModel, clientDataModel.Value, monitoringService.Value);

                tableController = new TableController(
                    viewModel,
                    TableGrid,
                    monitoringService.Value,
                    clientDataModel.Value.ActiveSimulation.MainFlowsheet,
                    uomController,
                    Resources);

                // Binds the controller to the table object by its name rather than by reference.
                tableController.Assign(dataRackObject.Name);

                // Adding Style to apply bindings on ViewModel's properties for supporting Automation
                Style = (Style)Resources["TableViewAutomationStyle"];
            }
            else
            {
                tableController.Dispose();
                uomController.Dispose();

                tableController = null;
                uomController = null;
            }
        }
    }

    public partial class TableWindowLayoutView : SplitPane, ITableView, IPaneLayoutView
    {
        public TableWindowLayoutView()
        {
            InitializeComponent();
            // Registers this pane with the shared pane manager under the "Table" key so it can
            // float.
            ServiceProvider.GetService<ISharedPaneManagerServices>(ServiceProvider.Instance).InitializeFloatingPane("Table", this);
        }

        public ContentPane ContentPaneView
        {
            get { return TablePane; }
        }

        public Visibility TableViewVisibility
        {
            // Forwards to the TableView element named in the XAML, so hiding the pane content
            // leaves the split pane itself in place.
            get { return TableView.Visibility; }
            set { TableView.Visibility = value; }
        }

        public SplitPane SplitPaneView {
            get { return this; }
        }
    }
}
