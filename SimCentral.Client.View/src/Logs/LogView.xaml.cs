namespace SimCentral.Client.View.Logs
{
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Windows;
    using System.Windows.Controls;

    using Ixvoto.Utilities.IBrowse;

    using IUIServices.UILayout;

    using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.View.Resources;
    using SimCentral.Client.ViewModel.Helpers;
    using SimCentral.Client.ViewModel.Logs;

    /// <summary>
    /// Interaction logic for LogView.xaml
    /// </summary>
    [ExportSimplePane(
        "LogView",
        "LogHeader",
        typeof(LogResources),
        Infragistics.Windows.DockManager.InitialPaneLocation.DockedBottom,
        false,
        DefaultHeight = 300,
        ParentSplitPane = "CanvasViewSplitPane")]
    public partial class LogView : UserControl
    {
        /// <summary>
        /// The client data model.
        /// </summary>
        private readonly IClientDataModel clientDataModel;

        /// <summary>
        /// The monitoring service.
        /// </summary>
        private readonly IMonitoringService monitoringService;

        /// <summary>
        /// The view model.
        /// </summary>
        private readonly LogViewModel viewModel;

        /// <summary>
        /// Initializes a new instance of the LogView class.
        /// </summary>
        /// <param name="viewModel">
        /// The viewModel object for the log view.
        /// </param>
        /// <param name="clientDataModel">
        /// The clientDataModel to be used.
        /// </param>
        /// <param name="monitoringService">
        /// The object that handles monitoring registration.
        /// </param>
        [ImportingConstructor]
        public LogView(
            IClientDataModel clientDataModel,
            IMonitoringService monitoringService,
            LogViewModel viewModel)
        {
            // The services are stored before InitializeComponent so that handlers wired in the
            // XAML, such as OnLogDetailsTextChanged, never run against unset fields.
            this.clientDataModel = clientDataModel;
            this.monitoringService = monitoringService;
            this.InitializeComponent();

            this.DataContext = viewModel;
            this.viewModel = viewModel;

            // Subscriptions to the client data model are made on Loaded and removed on Unloaded,
            // so a pane that is hidden or redocked does not keep following the active simulation.
            this.Loaded += this.OnLogViewLoaded;
            this.Unloaded += this.OnLogViewUnloaded;
        }

        /// <summary>
        /// Event Handler for client data model active simulation changed event.
        /// </summary>
        /// <param name="sender">The message sender</param>
        /// <param name="e">The event data.</param>
        private void ClientDataModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property changes on the client data model are ignored; only a change of active
            // simulation rebuilds the monitor and log state.
            if (e.PropertyName == nameof(IClientDataModel.ActiveSimulation))
            {
                this.UpdateSimulation();
            }
        }

        /// <summary>
        /// Updates the monitors and itemsource for the log.
        /// </summary>
        private void UpdateSimulation()
        {
            // The old monitor is removed first because UnsubscribeLogMonitor reads the simulation
            // from the current LogEditorState, which is replaced in the next step.
            ISimulation sim = this.clientDataModel.ActiveSimulation;

            // unsubscribe from history monitor
            this.UnsubscribeLogMonitor();

            if (sim != null)
            {
                this.monitoringService.GenericSetupMonitorForObject(sim, IBrowseMonitors.Log);
                this.viewModel.LogEditorState = LogCollectionContextHelper.GetLogEditorContext(sim);
            }
            else
            {
                // With no active simulation the old state is cleaned up before it is dropped,
                // leaving the view model with a null LogEditorState.
                this.viewModel.LogEditorState?.CleanUp();
                this.viewModel.LogEditorState = null;
            }
        }

        /// <summary>
        /// Event handler for when the view is loaded.
        /// </summary>
        /// <param name="sender">The sender control</param>
        /// <param name="e">The event data.</param>
        private void OnLogViewLoaded(object sender, RoutedEventArgs e)
        {
            this.clientDataModel.PropertyChanged += this.ClientDataModelPropertyChanged;

            // Called once on load because an active simulation may already be set before this
            // handler is attached, and no change event would report it.
            this.UpdateSimulation();
        }

        /// <summary>
        /// Event handler for when the view is unloaded.
        /// </summary>
        /// <param name="sender">The sender control</param>
        /// <param name="e">The event data.</param>
        private void OnLogViewUnloaded(object sender, RoutedEventArgs e)
        {
            this.UnsubscribeLogMonitor();
            this.clientDataModel.PropertyChanged -= this.ClientDataModelPropertyChanged;
        }

        /// <summary>
        /// Unsubscribes the log monitors.
        /// </summary>
        private void UnsubscribeLogMonitor()
        {
            // Nothing is unsubscribed when there is no editor state or it has no simulation, so
            // this is harmless on first load and after a null simulation.
            if (this.viewModel.LogEditorState?.Simulation != null)
            {
                this.monitoringService.GenericUnsubscribeMonitorForObject(this.viewModel.LogEditorState.Simulation, IBrowseMonitors.Log);
            }
        }

        /// <summary>
        /// Event handler for when the text is changed in the log details box.
        /// </summary>
        /// <param name="sender">The sender control</param>
        /// <param name="e">The event data.</param>
        private void OnLogDetailsTextChanged(object sender, TextChangedEventArgs e)
        {
            // An empty box reports no lines, and ScrollToLine(-1) would be out of range, so
            // scrolling is skipped.
            if (this.LogDetailsTextBox.LineCount > 0)
            {
                // Scrolls to the last line (index LineCount - 1, e.g. 4 for 5 lines) so new log
                // text stays in view.
                this.LogDetailsTextBox.ScrollToLine(this.LogDetailsTextBox.LineCount - 1);
            }
        }
    }
}
