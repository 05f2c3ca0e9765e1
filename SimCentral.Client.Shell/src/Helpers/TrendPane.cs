/*
 * Provides the trend chart pane, built on PlotPane, which shows one trend sim object per content
 * pane. CreateView names the split pane and the chart pane from the object's primary key.
 * InitializeView then attaches a new TrendWindowViewModel to the chart pane, and
 * GetSimObjectFromPane reads the trend back from that DataContext. CleanupDataModel empties each
 * series' points before detaching the view model. The injected services are kept only to pass into
 * each new view model.
 */
namespace SimCentral.Client.Shell.Helpers
{
    using System.ComponentModel.Composition;
    using Infragistics.Windows.DockManager;
    using Ixvoto.Utilities.Env;
    using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.IUIServices;
    using SimCentral.Client.IUIServices.UILayout;
    using SimCentral.Client.Shared.Utilities;
    using SimCentral.Client.Shell.View;
    using SimCentral.Client.Utilities;
    using SimCentral.Client.ViewModel.Trends;

    /// <summary>
    /// Trend Pane
    /// </summary>
    [BasePaneExport("Trend")]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class TrendPane : PlotPane
    {
        /// <summary>
        /// These services are read only in InitializeView, where each new TrendWindowViewModel
        /// receives them.
        /// </summary>
        private readonly IDispatcherInvoke dispatcher;
        private readonly IFileDialogService fileDialogService;
        private readonly IDisplayMessageService displayMessageService;
        private readonly IClientDataModel clientDataModel;
        private readonly ISystemEnvironment environment;

        /// <summary>
        /// Initializes a new instance of the <see cref="TrendPane"/> class.
        /// </summary>
        /// <param name="dockManager">Dock manager.</param>
        /// <param name="monitoringService">Monitor service.</param>
        /// <param name="clientDataModel">Client Data Model</param>
        /// <param name="dispatcher">Dispatcher</param>
        /// <param name="fileDialogService">File Dialog Service</param>
        /// <param name="displayMessageService">Display message service</param>
        /// <param name="systemEnvironment">System Environment</param>
        [ImportingConstructor]
        public TrendPane(
            XamDockManager dockManager,
            IMonitoringService monitoringService,
            IClientDataModel clientDataModel,
            IDispatcherInvoke dispatcher,
            IFileDialogService fileDialogService,
            IDisplayMessageService displayMessageService,
            ISystemEnvironment systemEnvironment)
            : base(dockManager, monitoringService)
        {
            DefaultLayout = DefaultLayouts.DefaultPlotLayout;
            // This name matches the one given in the BasePaneExport attribute on the class.
            DefaultPaneName = "Trend";
            this.clientDataModel = clientDataModel;
            this.dispatcher = dispatcher;
            this.fileDialogService = fileDialogService;
            this.displayMessageService = displayMessageService;
            environment = systemEnvironment;
            // Called last, after the defaults and all services have been assigned.
            SetLayoutInstance();
        }

        /// <summary>
        /// Creates the view.
        /// </summary>
        /// <param name="selectedModel">The selected model.</param>
        /// <returns>View</returns>
        protected override IPaneLayoutView CreateView(ISimObject selectedModel)
        {
            // The split pane uses the split-pane prefix and the chart pane the content-pane
            // prefix, both with the same primary key, so one object gives one pair of names.
            var view = new TrendWindowLayoutView()
            {
                Name = PaneManagerUtilities.GetSplitPaneName(LayoutHelper.DefaultSplitPanePrefix, selectedModel.PrimaryKey)
            };

            view.TrendChartPane.Name = PaneManagerUtilities.GetContentPaneName(LayoutHelper.DefaultPanePrefix, selectedModel.PrimaryKey);
            return view;
        }

        /// <summary>
        /// Initializes the view.
        /// </summary>
        /// <param name="selectedModel">The selected model.</param>
        /// <param name="view">The view.</param>
        /// <param name="switchViewFlag">if set to <c>true</c> [switch view flag].</param>
        protected override void InitializeView(ISimObject selectedModel, IPaneLayoutView view, bool switchViewFlag)
        {
            // The cast throws for a view that was not built by CreateView.
            var paneLayoutView = (TrendWindowLayoutView)view;
            // selectedModel as ITrend gives null for an object that is not a trend. switchViewFlag
            // and the stored services are passed through unchanged.
            var ppvm = new TrendWindowViewModel(selectedModel as ITrend, switchViewFlag, MonitoringService, clientDataModel, dispatcher, fileDialogService, displayMessageService, environment);
            // The view model is placed on the chart pane, the pane whose DataContext the cleanup
            // and lookup methods read later.
            paneLayoutView.TrendChartPane.DataContext = ppvm;
        }

        /// <summary>
        /// Cleanups the data model.
        /// </summary>
        /// <param name="contentPane">The content pane.</param>
        protected internal override void CleanupDataModel(ContentPane contentPane)
        {
            // Base cleanup runs first. Then the series points are cleared while DataContext still
            // holds the view model, and only after that is it detached. Swapping the last two
            // steps would leave no view model to clear.
            base.CleanupDataModel(contentPane);
            ClearTrendHistoryPoints((ITrendWindowViewModel)contentPane.DataContext);
            contentPane.DataContext = null;
        }

        /// <summary>
        /// Gets the sim object for pane.
        /// </summary>
        /// <param name="contentPane">Content Pane</param>
        /// <returns>Sim Object</returns>
        public override ISimObject GetSimObjectFromPane(ContentPane contentPane)
        {
            // A pane whose DataContext has already been cleared returns null instead of throwing.
            // A DataContext of another type fails the cast.
            var viewModel = (ITrendWindowViewModel)contentPane.DataContext;
            return viewModel?.Trend;
        }

        private static void ClearTrendHistoryPoints(ITrendWindowViewModel trendWindowViewModel)
        {
            // Only series that have a time series are touched, and entries without one are
            // skipped.
            foreach (var trend in trendWindowViewModel.TrendTimeSeriesCollection)
            {
                if (trend.TrendTimeSeries != null)
                {
                    // Notify is called right after each Clear, once per series.
                    trend.TrendTimeSeries.Data.Clear();
                    trend.TrendTimeSeries.Notify();
                }
            }
        }
    }
}
