/*
 * Code-behind for a pane, exported through ExportSimplePane, that hosts the case study manager
 * grid. Services arrive through the MEF importing constructor and are kept only to build a
 * CaseStudyManagerViewModel when the view loads without one. On unload the view model is cleaned
 * up and detached only if the shared pane manager reports the pane as no longer visible. An unload
 * while the pane stays visible therefore keeps the existing view model for the next load.
 */
namespace SimCentral.Client.View.CaseStudy
{
    using System;
    using System.ComponentModel.Composition;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Infragistics.Windows.DockManager;
    using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.IUIServices;
    using SimCentral.Client.IUIServices.UILayout;
    using SimCentral.Client.View.Resources;
    using CaseStudyResources = SimCentral.Client.View.Resources.CaseStudyResources;
    using SimCentral.Client.ViewModel.CaseStudy;
    using DataGrid = System.Windows.Controls.DataGrid;
    using UserControl = System.Windows.Controls.UserControl;

    /// <summary>
    /// Interaction logic for CaseStudyManagerView.xaml
    /// </summary>
    [ExportSimplePane(
        "CaseStudyManagerView",
        "CaseStudyManagerHeader",
        typeof(CaseStudyResources),
        InitialPaneLocation.DockableFloating,
        false,
        X = 254,
        Y = 178,
        DefaultHeight = 250,
        DefaultWidth = 600)]
    public partial class CaseStudyManagerView
    {
        private readonly IClientDataModel clientDataModel;
        /// <summary>
        /// Lazy, so the pane manager is resolved only when a Loaded or Unloaded handler first reads
        /// Value.
        /// </summary>
        private readonly Lazy<ISharedPaneManagerServices> sharedPaneManagerServices;
        private readonly IDisplayMessageService displayMessageService;
        private readonly IMonitoringService monitoringService;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dataModel">dataModel</param>
        /// <param name="sharedPaneManagerServices">sharedPaneManagerServices</param>
        /// <param name="displayMessageService">displayMessageService</param>
        /// <param name="monitoringService">monitoringService</param>
        [ImportingConstructor]
        public CaseStudyManagerView(
            IClientDataModel dataModel,
            Lazy<ISharedPaneManagerServices> sharedPaneManagerServices,
            IDisplayMessageService displayMessageService,
            IMonitoringService monitoringService)
        {
            // InitializeComponent runs first so that CaseStudyManagerDataGrid exists before any
            // Loaded handler uses it.
            this.InitializeComponent();

            this.clientDataModel = dataModel;
            this.sharedPaneManagerServices = sharedPaneManagerServices;
            this.displayMessageService = displayMessageService;
            this.monitoringService = monitoringService;

            this.Loaded += this.CaseStudyManagerViewLoaded;
            this.Unloaded += this.CaseStudyManagerViewUnloaded;
        }

        /// <summary>
        /// The visibility check uses the pane name "CaseStudyManagerView", the same name given
        /// first in the ExportSimplePane attribute above.
        /// </summary>
        private void CaseStudyManagerViewUnloaded(object sender, RoutedEventArgs e)
        {
            var viewModel = this.DataContext as CaseStudyManagerViewModel;
            if (viewModel != null && !this.sharedPaneManagerServices.Value.IsPaneVisible("CaseStudyManagerView"))
            {
                viewModel.CleanUp();
                this.DataContext = null;
            }
        }

        private void CaseStudyManagerViewLoaded(object sender, RoutedEventArgs e)
        {
            // Any edit left pending in the grid is cancelled before the view model is checked or
            // created.
            this.CaseStudyManagerDataGrid.CancelEdit();

            var caseStudyManagerViewModel = this.DataContext as CaseStudyManagerViewModel;
            if (caseStudyManagerViewModel == null)
            {
                // Created only when DataContext is not already a CaseStudyManagerViewModel, so a
                // view model kept through an earlier unload is reused.
                this.DataContext = new CaseStudyManagerViewModel(this.clientDataModel, this.displayMessageService, this.sharedPaneManagerServices.Value, this.monitoringService);
            }
        }

        /// <summary>
        /// Clears the grid selection and then commits any pending cell edit, in that order.
        /// </summary>
        private void UserControlMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.CaseStudyManagerDataGrid.SelectedItems.Clear();
            this.CaseStudyManagerDataGrid.CommitEdit();
        }
    }
}
