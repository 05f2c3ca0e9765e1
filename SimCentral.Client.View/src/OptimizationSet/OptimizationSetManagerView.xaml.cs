/*
 * Hosts a floating pane that lists optimization sets in a data grid, and ties its view model to
 * the control's Loaded and Unloaded events rather than to its constructor. On Loaded, any pending
 * grid edit is cancelled and a new OptimizationSetManagerViewModel is created if none is set. On
 * Unloaded, the view model is cleaned up and detached only when the pane manager reports the pane
 * as not visible. An unload while the pane is still visible therefore keeps the existing view
 * model and its state for the next load.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.View.Extensions;
using SimCentral.Client.View.Resources;
using OptimizationSetResources = SimCentral.Client.View.Resources.OptimizationSetResources;
using SimCentral.Client.ViewModel.OptimizationSet;
using Infragistics.Windows.DockManager;
using Ixvoto.Utilities.ViewModel;

namespace SimCentral.Client.View.OptimizationSet
{
    /// <summary>
    /// Interaction logic for OptimizationSetManagerView.xaml
    /// </summary>
    [ExportSimplePane(
       name: "OptimizationSetManagerView",
       header: "OptimizationSetManagerHeader",
       resourceType: typeof(OptimizationSetResources),
       initialPaneLocation: InitialPaneLocation.DockableFloating,
       useDefaults: false,
       X = 254,
       Y = 178,
       DefaultHeight = 250,
       DefaultWidth = 600)]
    public partial class OptimizationSetManagerView : UserControl
    {
        private readonly IClientDataModel clientDataModel;
        /// <summary>
        /// Lazy, so its Value is first read in the Loaded or Unloaded handler, not during
        /// construction.
        /// </summary>
        private readonly Lazy<ISharedPaneManagerServices> sharedPaneManagerServices;
        private readonly IDisplayMessageService displayMessageService;
        private readonly IMonitoringService monitoring;

        [ImportingConstructor]
        public OptimizationSetManagerView(IClientDataModel dataModel, Lazy<ISharedPaneManagerServices> sharedPaneManagerServices, IDisplayMessageService displayMessageService, IMonitoringService monitoring)
        {
            this.InitializeComponent();
            this.clientDataModel = dataModel;
            this.sharedPaneManagerServices = sharedPaneManagerServices;
            this.displayMessageService = displayMessageService;
            this.monitoring = monitoring;
            Loaded += OptimizationSetManagerViewLoaded;
            Unloaded += OptimizationSetManagerViewUnloaded;
        }
                
        /// <summary>
        /// Both the type check and the visibility check must pass. An unload while IsPaneVisible
        /// still returns true leaves the view model untouched.
        /// </summary>
        private void OptimizationSetManagerViewUnloaded(object sender, RoutedEventArgs e)
        {
            var viewModel = this.DataContext as OptimizationSetManagerViewModel;
            if (viewModel != null && !sharedPaneManagerServices.Value.IsPaneVisible("OptimizationSetManagerView"))
            {
                viewModel.CleanUp();
                // With DataContext cleared, the next Loaded creates a fresh view model instead of
                // reusing the cleaned-up one.
                DataContext = null;
            }
        }

        private void OptimizationSetManagerViewLoaded(object sender, RoutedEventArgs e)
        {
            // Discards any uncommitted cell edit left in the grid before the view model is checked
            // or created.
            this.OptimizationSetManagerDataGrid.CancelEdit();
            var viewModel = this.DataContext as OptimizationSetManagerViewModel;
            if (viewModel == null)
            {
                // Created only when no OptimizationSetManagerViewModel is present, so repeated
                // loads reuse the existing view model.
                this.DataContext = new OptimizationSetManagerViewModel(clientDataModel, displayMessageService, sharedPaneManagerServices.Value, monitoring);
            }
        }
        
        private void UserControlMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Selection is cleared first, then any in-progress cell edit is committed rather than
            // discarded.
            OptimizationSetManagerDataGrid.SelectedItems.Clear();
            OptimizationSetManagerDataGrid.CommitEdit();
        }
    }
}
