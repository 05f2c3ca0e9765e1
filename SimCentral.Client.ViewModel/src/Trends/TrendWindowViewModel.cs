namespace SimCentral.Client.ViewModel.Trends
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;
    using System.Threading.Tasks;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Env;
    using Ixvoto.Utilities.NotificationObjects;
    using Ixvoto.Utilities.ViewModel;
    using Ixvoto.Utilities.ViewModel.Async;
    using SimCentral.Client.DataServices;
    using SimCentral.Client.DataServices.DataAccess;
    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
    using SimCentral.Client.DataServices.Helpers;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.IUIServices;
    using SimCentral.Client.Shared.Helpers;
    using SimCentral.Client.Utilities;

    /// <summary>
    /// The trend model for trend windows.
    /// </summary>
    public class TrendWindowViewModel : PlotWindowViewModel, ITrendWindowViewModel, IExportToFileContext {
        /// <summary>
        /// Property to subscribe.
        /// </summary>
        private static readonly Dictionary<string, List<string>> PropertiesMapping = NotificationObjectMapper.GetPropertiesMapping<TrendWindowViewModel>();

        /// <summary>
        /// Method to subscribe.
        /// </summary>
        private static readonly Dictionary<string, List<MethodInfo>> MethodsMapping = NotificationObjectMapper.GetMethodsMapping<TrendWindowViewModel>();

        /// <summary>
        /// Represents the size of ranges to be retrieved from different sources.
        /// </summary>
        private const double DataSize = 120.0;

        /// <summary>
        /// Trend tick formats.
        /// </summary>
        private List<string> tickFormat;

        /// <summary>
        /// The store the clone of the original primarykey.
        /// </summary>
        private string primaryKey;

        /// <summary>
        /// The name of trend.
        /// </summary>
        private string trendName;

        /// <summary>
        /// The value holds whether trend window is in View Mode.
        /// </summary>
        private bool isViewMode;

        /// <summary>
        /// The value holds the time variable for simulation.
        /// </summary>
        private IVariable timeVariable;

        /// <summary>
        /// The value holds time variable for trend.
        /// </summary>
        private IVariable timeVar;

        /// <summary>
        /// A flag to start server polling called only once per trendwindow with non zero axes count.
        /// </summary>
        private bool poolingStarted;

        /// <summary>
        /// A flag indicating whether the object is disposed.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Represents the MonitoringService.
        /// </summary>
        private readonly IMonitoringService monitoringService;

        /// <summary>
        /// Represents the active simulation for trend.
        /// </summary>
        private ISimulation activeTrendSim;

        /// <summary>
        /// The value holds the trend axis manager instance.
        /// </summary>
        private readonly TrendAxisManager trendAxisManager;

        /// <summary>
        /// The dataaccess instance.
        /// </summary>
        private readonly IClientDataModel clientDataModel;

        /// <summary>
        /// Instance of <see cref="IFileDialogService"/>.
        /// </summary>
        private readonly IFileDialogService fileDialogService;

        /// <summary>
        /// Instance of <see cref="IDisplayMessageService"/>.
        /// </summary>
        private readonly IDisplayMessageService displayMessageService;

        /// <summary>
        /// Export Service options.
        /// </summary>
        private static readonly Dictionary<string, string> options = new Dictionary<string, string> { { "ExportFormat", "Excel" } };

        /// <summary>
        /// The request id of the latest excel time interval update.
        /// </summary>
        private string excelTimeIntervalRequestId;

        /// <summary>
        /// The collection holding the time units.
        /// </summary>
        public ObservableCollection<string> TimeUnits { get; } = new ObservableCollection<string>();

        /// <summary>
        /// The trend time series record collection.
        /// </summary>
        public readonly ObservableCollection<TrendTimeSeriesViewModel> trendItems = new ObservableCollection<TrendTimeSeriesViewModel>();

        /// <summary>
        /// Initializes a new instance of the TrendWindowViewModel class.
        /// </summary>
        /// <param name="trend">Trend model associated with viewModel.</param>
        /// <param name="isView">Flag indicates whether Trend is in view mode.</param>
        /// <param name="monitoringService">Instance of <see cref="IMonitoringService"/>.</param>
        /// <param name="clientDataModel">Client data models.</param>
        /// <param name="dispatcher">Dispatcher instance to run code on UI thread.</param>
        /// <param name="fileDialogService">Instance of <see cref="IFileDialogService"/>.</param>
        /// <param name="displayMessageService">Instance of <see cref="IDisplayMessageService"/>.</param>
        /// <param name="systemEnvironment">Instance of <see cref="ISystemEnvironment"/>.</param>
        public TrendWindowViewModel(ITrend trend, bool isView, IMonitoringService monitoringService, IClientDataModel clientDataModel, IDispatcherInvoke dispatcher, IFileDialogService fileDialogService, IDisplayMessageService displayMessageService, ISystemEnvironment systemEnvironment) : base(trend, monitoringService) {
            // IsViewMode is set before the Trend property is assigned, and its setter only touches
            // the local field.
            this.IsViewMode = isView;
            this.trendAxisManager = new TrendAxisManager(this);

            AssertUtilities.IsNotNull(trend);
            this.Trend = trend;
            this.monitoringService = monitoringService;
            this.clientDataModel = clientDataModel;
            this.fileDialogService = fileDialogService;
            this.DispatcherInvoke = dispatcher;
            this.displayMessageService = displayMessageService;
            this.Environment = systemEnvironment;
            // The order matters. Time-unit info must exist before the X axis is computed, the grid
            // must be loaded before the data is cleared, and the axes come last so polling sees
            // populated series.
            this.InitializeTrendWindowViewModel();
            this.ShowXAxisMinMaxOnTimeChange();
            this.LoadTrendTimeSeriesCollectionToGrid();
            // Resetting at time 0 only pulls the minimum back when it is above 0, then clears any
            // data that was already loaded.
            this.ResetTrend(0);
            TrendExtensions.SetupMonitorForTrends(this.monitoringService, trend);
            PlotHelper.SubscribeIDataForPlot(this.monitoringService, trend);
            this.InitializeTrendAxisAndStartServerPoll();
            this.ExportToExcelCommand = new AsyncRelayCommand(this.DispatcherInvoke, this.ExecuteExportToExcel, () => Task.FromResult(true));
        }

        /// <summary>
        /// Initializes trend axis and starts server pool for trend.
        /// </summary>
        private void InitializeTrendAxisAndStartServerPoll() {
            // With no axes yet, polling waits for the first Add to TrendAxes. The handler then
            // starts it once and sets poolingStarted.
            if (this.Trend.TrendAxes.Count > 0)
            {
                this.PopulateTrendAxis();
                this.TrendAxisManager.SetYAxisBoundaries(false);
                this.StartTrendServerPoll();
            }
            else
            {
                // A weak event handler is used so the Trend does not keep this view model alive.
                // Dispose removes it whichever branch ran.
                CollectionChangedEventManager.AddHandler(this.Trend.TrendAxes, this.TrendAxesCollectionChanged);
            }
        }

        /// <summary>
        /// Call when trend axes collection changed on trend.
        /// </summary>
        /// <param name="sender">Trend Axes collection</param>
        /// <param name="e">Arguments about collection change.</param>
        private void TrendAxesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                this.PopulateTrendAxis();
                this.TrendAxisManager.SetYAxisBoundaries(false);
                // The poolingStarted flag makes sure the simulation handler is attached only once,
                // however many axes are added later.
                if (!this.poolingStarted && this.Trend.TrendAxes.Count > 0)
                {
                    this.StartTrendServerPoll();
                    this.poolingStarted = true;
                }
            }
        }

        /// <summary>
        /// Initialize the trend window view model.
        /// </summary>
        private void InitializeTrendWindowViewModel() {
            this.activeTrendSim = this.Trend.Sim;
            this.trendName = this.Trend.Name;
            this.primaryKey = this.Trend.PrimaryKey;
            PropertyChangedEventManager.AddHandler(this.Trend, this.TrendPropertyChanged, string.Empty);
            this.AddVariableCommand = new DelegateCommand(this.AddTrendTimeSeries, this.CanAddVariable);
            this.DeleteTimeSeriesCommand = new DelegateCommand(DeletingTrendVariable);
            this.InitializeTimeVariableInfo();
        }

        /// <summary>
        /// Updates the y axis boundaries.
        /// </summary>
        /// <param name="isSteadyMode">Indicates if simulation in steady mode or not.</param>
        protected override void SetYAxisBoundaries(bool isSteadyMode)
        {
            this.TrendAxisManager.SetYAxisBoundaries(isSteadyMode);
        }

        /// <summary>
        /// Initialize the trend time variable information.
        /// </summary>
        private void InitializeTimeVariableInfo()
        {
            if (this.Trend.Sim != null)
            {
                this.timeVariable = this.Trend.Sim.TimeVariable;
                if (this.timeVariable != null)
                {
                    this.TimeUnits.Clear();
                    this.timeVariable.Units.ForEach(this.TimeUnits.Add);
                    // When the trend has no stored display unit, the first unit of the time
                    // variable is used. An empty Units list makes First throw.
                    this.SelectedTimeUnit = string.IsNullOrWhiteSpace(this.Trend.TimeDisplayUnit) ? this.TimeUnits.First() : this.Trend.TimeDisplayUnit;
                }
            }
        }

        /// <summary>
        /// Remove trend variable when delete command invoke.
        /// </summary>
        /// <param name="parameter">Command Parameter</param>
        public static void DeletingTrendVariable(object parameter)
        {
            (parameter as TrendTimeSeriesViewModel)?.TrendTimeSeries?.RequestDeleteItemFromCollection();
        }

        /// <summary>
        /// Update the time unit
        /// </summary>
        private void UpdateXAxisTimeUnit()
        {
            foreach (var trendItem in this.trendItems)
            {
                trendItem.SelectedTimeUnit = this.SelectedTimeUnit;
                // The points are copied before the series is cleared, because AddPoints refills
                // the same list that is being re-added from.
                var copyData = new List<PlotDataPoint>(trendItem.TrendTimeSeries.Data);
                trendItem.TrendTimeSeries.Data.Clear();
                this.AddDataPoints(copyData, trendItem);
            }
        }

        /// <summary>
        /// Update the existing Trend data point with time unit.
        /// </summary>
        /// <param name="copyData">Trend data points.</param>
        /// <param name="trendItemViewModel">Trend View Model.</param>
        private void AddDataPoints(IList<PlotDataPoint> copyData, TrendTimeSeriesViewModel trendItemViewModel)
        {
            var tts = trendItemViewModel.TrendTimeSeries;
            // The density argument is one two-hundredth of the span. Example: a span of 600 gives
            // 3.
            tts.AddPoints(copyData, this.timeVariable, this.Trend.TimeSpan / 200.0);
            tts.Notify();
        }

        /// <summary>
        /// Gets the file name.
        /// </summary>
        public string FileName => this.Trend.Name;

        /// <summary>
        /// Gets the dispatcher instance to invoke commands on UI thread.
        /// </summary>
        public IDispatcherInvoke DispatcherInvoke { get; }

        /// <summary>
        /// Gets the system environment instance.
        /// </summary>
        public ISystemEnvironment Environment { get; }

        /// <summary>
        /// Gets the memory stream.
        /// </summary>
        /// <param name="option">Dictionary.</param>
        /// <returns>MemoryStream task.</returns>
        public Task<System.IO.Stream> ExportToFile(Dictionary<string, string> option) => this.clientDataModel.ClientDataAccess.ExportSimObject(this.Trend.SimName, this.Trend.Sim.EOType, this.Trend.ObjectId, this.Trend.EOType, option);

        /// <summary>
        /// Executes the task on export to excel command.
        /// </summary>
        /// <returns>Task.</returns>
        private Task ExecuteExportToExcel() => ExportHelper.ExecuteExport(this, this.fileDialogService, this.displayMessageService, options);

        /// <summary>
        /// Raises an event of TrendTimeSpanChange.
        /// </summary>
        public void OnTimeSpanChange() {
            this.TimeSpanChange?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises the TrendReset event.
        /// </summary>
        public void OnTrendReset() {
            this.TrendReset?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Add TrendTimeSeriesModel to the grid..
        /// </summary>
        /// <param name="parameter">Command Parameter</param>
        public void AddTrendTimeSeries(object parameter) {
            // The literal "Select" is passed as the variable key. It is the same text that
            // CanAddVariable and RegisterTrendNotifications check against.
            this.AddTrendTimeSeriesToGrid("Select");
        }

        /// <summary>
        /// Define whether the 'Add Variable' can be executed.
        /// </summary>
        /// <param name="parameter">Command Parameter</param>
        public bool CanAddVariable(object parameter) {
            // Only one "Select" placeholder row is allowed at a time.
            return !this.trendItems.Any(item => item.Name == "Select");
        }

        /// <summary>
        /// Add/Update Trend Item from trend time series data model.
        /// </summary>
        /// <param name="trendTimeSeries">Trend Time Series instance.</param>
        public void AddOrUpdateTrendVariable(ITrendTimeSeries trendTimeSeries) {
            // Variables are matched by their path relative to the trend's owner flowsheet,
            // ignoring case. Adding the same variable again updates the existing row instead of
            // adding a new one.
            string variablePrimaryKey = trendTimeSeries.VariablePrimaryKey.GetRelativePathToFlowsheet(this.Trend.Owner);
            var trendTimeSeriesViewModel =
                this.trendItems.FirstOrDefault(t => string.Equals(t.SelectedVariableName, variablePrimaryKey, StringComparison.OrdinalIgnoreCase));
            if (trendTimeSeriesViewModel == null)
            {
                trendTimeSeriesViewModel = new TrendTimeSeriesViewModel(this.activeTrendSim, trendTimeSeries);
                this.trendItems.Add(trendTimeSeriesViewModel);
            }

            this.PopulateTrendAxis();
            this.InitializeTimeVariables(trendTimeSeries, trendTimeSeriesViewModel);
            this.InitializeTrendTimeSeriesColour(trendTimeSeriesViewModel);
            this.RegisterTrendNotifications(trendTimeSeriesViewModel);
        }

        /// <summary>
        /// Adds the trend time series on variable drop.
        /// </summary>
        /// <param name="varNameValue">Drop item..</param>
        public bool AddTrendTimeSeriesOnVariableDrop(string varNameValue) {
            // This returns true whenever the text is reachable from the owner flowsheet, even when
            // it cannot be parsed and nothing is added.
            if (!string.IsNullOrEmpty(varNameValue) && varNameValue.CanBeAccessFromFlowsheet(this.Trend.Owner))
            {
                var variableInfo = DragDropService.ParseInfo(varNameValue);
                if (variableInfo.HasValue)
                {
                    this.AddTrendTimeSeriesToGrid(variableInfo.Value.Item1);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Registers Trend time series notifications
        /// </summary>
        /// <param name="trendTimeSeriesViewModel">Trend time series view model</param>
        private void RegisterTrendNotifications(TrendTimeSeriesViewModel trendTimeSeriesViewModel)
        {
            // The placeholder row gets no property handler and no axis title until it is replaced
            // by a real variable.
            if (trendTimeSeriesViewModel.Name != "Select")
            {
                PropertyChangedEventManager.AddHandler(trendTimeSeriesViewModel, this.TrendTimeSeriesPropertyChanged, string.Empty);
                this.AddToAxisTitlesList(trendTimeSeriesViewModel);
                this.TrendAxisManager.SetYAxisBoundaries(true);
            }
        }

        /// <summary>
        /// Initializes the time variables.
        /// </summary>
        /// <param name="trendTimeSeries">The TrendTimeSeriesModel.</param>
        /// <param name="trendItemViewModel">The TrendItemViewModel.</param>
        private void InitializeTimeVariables(ITrendTimeSeries trendTimeSeries, TrendTimeSeriesViewModel trendItemViewModel)
        {
            if (this.timeVariable != null)
            {
                trendItemViewModel.TimeInternalUnit = this.timeVariable.InternalUnit;
                trendItemViewModel.SelectedTimeUnit = this.SelectedTimeUnit;
                trendItemViewModel.TimeVariableGuiVarType = this.timeVariable.GuiVarType;
                trendItemViewModel.SeriesColor = trendTimeSeries.SeriesColor;
                trendItemViewModel.Description = trendTimeSeries.Description;
            }
        }

        /// <summary>
        /// Initializes the trend Time series color.
        /// </summary>
        /// <param name="trendItemViewModel">TrendTimeSeriesViewModel.</param>
        private void InitializeTrendTimeSeriesColour(TrendTimeSeriesViewModel trendItemViewModel)
        {
            // A colour already stored on the series is kept. Otherwise the next colour is picked
            // from the row count, which already includes this row.
            trendItemViewModel.SeriesColor = trendItemViewModel.SeriesColor ?? NextPlottableItemColor(this.trendItems.Count);
        }

        /// <summary>
        /// Updates the TrendTimeSeriesViewModel.
        /// </summary>
        /// <param name="variableKey">Variable key.</param>
        public void AddTrendTimeSeriesToGrid(string variableKey)
        {
            // A series whose key is already present, ignoring case, is not created again.
            if (this.trendItems.FirstOrDefault(t => t.TrendTimeSeries != null && t.TrendTimeSeries.VariablePrimaryKey.Equals(variableKey, StringComparison.OrdinalIgnoreCase)) == null)
            {
                this.CreateTrendTimeSeries(variableKey);
            }
        }

        /// <summary>
        /// Starts the server polling to get the new data.
        /// </summary>
        private void StartTrendServerPoll() {
            if (this.Trend.Sim != null)
            {
                PropertyChangedEventManager.AddHandler(this.Trend.Sim, this.SimulationPropertyChanged, string.Empty);
                this.timeVar = this.Trend.Sim.TimeVariable;
            }
        }

        /// <summary>
        /// Releases the resources.
        /// </summary>
        /// <param name="disposing">Flag for release resources.</param>
        protected override void Dispose(bool disposing) {
            // The disposed flag is set only when disposing is true, so a call with false can
            // repeat all of this cleanup later.
            if (!this.disposed)
            {
                base.Dispose(disposing);
                CollectionChangedEventManager.RemoveHandler(this.Trend.TrendAxes, this.TrendAxesCollectionChanged);
                PropertyChangedEventManager.RemoveHandler(this.Trend, this.TrendPropertyChanged, string.Empty);
                CollectionChangedEventManager.RemoveHandler(this.Trend.TrendTimeSeriesCollection, this.TrendTimeSeriesCollectionChanged);
                foreach (TrendTimeSeriesViewModel trendTimeTimeViewModel in this.TrendTimeSeriesCollection)
                {
                    PropertyChangedEventManager.RemoveHandler(trendTimeTimeViewModel, this.TrendTimeSeriesPropertyChanged, string.Empty);
                    trendTimeTimeViewModel.Cleanup();
                }

                // The simulation handler is removed even when polling never started. Removing a
                // handler that was never added has no effect.
                PropertyChangedEventManager.RemoveHandler(this.Trend.Sim, this.SimulationPropertyChanged, string.Empty);
                this.monitoringService.UnSubscribeTrends(this.Trend);
                PlotHelper.UnsubscribeIDataForPlot(this.monitoringService, this.Trend);
                if (disposing)
                {
                    this.disposed = true;
                }
            }
        }

        /// <summary>
        /// Forwards simulation property changes to the mapped properties and methods.
        /// </summary>
        /// <param name="sender">Simulation instance.</param>
        /// <param name="e">Arguments about property change.</param>
        private void SimulationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.MappedPropertyChanged(PropertiesMapping, e);
            this.MappedMethodInvoke(MethodsMapping, e);
        }

        /// <summary>
        /// Resets the trend TimeSeries.
        /// </summary>
        [DependsOn("ResetTimeSeries")]
        public void ResetTrendTimeSeries()
        {
            // The time variable is captured only in StartTrendServerPoll, which attaches this
            // handler, so it is set whenever the handler runs.
            this.ResetTrend(this.timeVar.ServerValue);
            this.OnTrendReset();
        }

        /// <summary>
        /// Handle snapshot apply.
        /// </summary>
        [DependsOn("IsSnapshotApplied")]
        public void ActOnSnapshotRevert()
        {
            // Resetting clears the data. History is read back afterwards so the restored points
            // are not wiped.
            var timeValue = this.timeVar.ServerValue;
            this.ResetTrend(timeValue);
            this.Trend.ReadHistoryDataPoints();
            this.OnTrendReset();
            this.TrendAxisManager.SetYAxisBoundaries(false);
        }

        /// <summary>
        /// Resets the trend based on timevalue.
        /// </summary>
        /// <param name="timeValue">timeValue.</param>
        public void ResetTrend(double timeValue) {
            // The minimum only ever moves backwards, to cover a time earlier than the current
            // window. Otherwise the old start is kept and the window is rebuilt from it.
            if (this.Trend.XAxisMinValue > timeValue)
            {
                this.Trend.XAxisMinValue = timeValue;
            }

            // Example: minimum 30 with TimeSpan 60 gives maximum 90. The maximum always follows
            // from the minimum, so a later change to TimeSpan needs ResetTrend or
            // HandleTimeSpanChange to move it.
            this.Trend.XAxisMaxValue = this.Trend.XAxisMinValue + this.Trend.TimeSpan;
            this.ClearTimeSeriesData();
        }

        /// <summary>
        /// Clear time series data.
        /// </summary>
        private void ClearTimeSeriesData()
        {
            this.Trend.ClearTrendData();

            foreach (var timeSeriesItem in this.TrendTimeSeriesCollection)
            {
                timeSeriesItem.TrendTimeSeries?.Notify();
            }

            this.Trend.ResetTimeStamp();
        }

        /// <summary>
        /// On property change method.
        /// </summary>
        /// <param name="sender">Trend time series view model.</param>
        /// <param name="e">Property changed event.</param>
        private void TrendTimeSeriesPropertyChanged(object sender, PropertyChangedEventArgs e) {
            var trendTimeSeriesViewModel = sender as TrendTimeSeriesViewModel;
            AssertUtilities.IsNotNull(trendTimeSeriesViewModel);
            switch (e.PropertyName) {
                case "Axis":
                    this.TrendAxisManager.SetYAxisBoundaries(true);
                    this.AdjustYaxisTitles(trendTimeSeriesViewModel);
                    break;
                case "YAxisChanged":
                case "SimObjectDisplayUnit":
                case "IsEditable":
                    this.TrendAxisManager.SetYAxisBoundaries(false);
                    break;
                case "Min":
                case "Max":
                case "SelectedUnitName":
                    // Changes to the range or unit move the axis boundaries only when the user set
                    // the units.
                    if (trendTimeSeriesViewModel.IsUnitsSetByUser)
                    {
                        this.TrendAxisManager.SetYAxisBoundaries(true);
                    }

                    break;
                case "IsValidSimObject":
                    this.OnPropertyChanged("CanEnableExportToExcel");
                    break;
            }
        }

        /// <summary>
        /// Creates trend time series..
        /// </summary>
        /// <param name="variableKey"> Variable key.</param>
        private void CreateTrendTimeSeries(string variableKey) {
            var stringParameters = new Dictionary<string, string> {
                { "VariablePrimaryKey", variableKey }
            };
            var doubleParameters = new Dictionary<string, double> {
                { "Size", DataSize }
            };
            // Only a request is sent here. The row appears once the Trend's collection raises Add,
            // which is handled in TrendTimeSeriesCollectionChanged.
            this.Trend.CreateTrendTimeSeries("TrendTimeSeries", null, doubleParameters, null, stringParameters);
        }

        /// <summary>
        /// Registers the handler for error message received event.
        /// </summary>
        private void RegisterErrorMessageReceived()
        {
            this.clientDataModel.ClientDataAccess.ErrorMessageReceived -= this.DataAccessErrorMessageReceived;
            this.clientDataModel.ClientDataAccess.ErrorMessageReceived += this.DataAccessErrorMessageReceived;
        }

        /// <summary>
        /// Gets called when data access error message was received.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="message">Error message.</param>
        private void DataAccessErrorMessageReceived(string key, string message) {
            // Messages for other requests are ignored. The handler removes itself on the first
            // message for the latest interval request. The
            // ExcelTimeInterval setter registers it again before each numeric update.
            if (key != this.excelTimeIntervalRequestId)
            {
                return;
            }

            this.clientDataModel.ClientDataAccess.ErrorMessageReceived -= this.DataAccessErrorMessageReceived;
            if (!string.IsNullOrWhiteSpace(message))
            {
                // Error is set only for the duration of this property-change notification. The
                // indexer reads it while the validation binding refreshes, and it is cleared
                // straight after.
                this.Error = message;
                this.OnPropertyChanged("ExcelTimeInterval");
            }

            // Error is cleared whether or not a message arrived, so it never holds a value between
            // notifications.
            this.Error = null;
        }

        /// <summary>
        /// On property change method.
        /// </summary>
        /// <param name="sender">Trend instance.</param>
        /// <param name="e">Property changed event.</param>
        private void TrendPropertyChanged(object sender, PropertyChangedEventArgs e) {
            this.OnPropertyChanged(e);
            var trend = sender as Trend;
            AssertUtilities.IsNotNull(trend);
            if (this.trendName != trend.Name)
            {
                this.Name = trend.Name;
            }

            if (e.PropertyName == "TimeSpan")
            {
                this.HandleTimeSpanChange();
            }

            if (e.PropertyName == "TimeInterval")
            {
                this.OnPropertyChanged("XAxisTimeInterval");
            }

            if (e.PropertyName == "TimeDisplayUnit")
            {
                this.OnPropertyChanged("SelectedTimeUnit");
                this.OnPropertyChanged("XAxisTimeSpan");
                this.OnPropertyChanged("XAxisTimeInterval");
                this.UpdateXAxisTimeUnit();
                this.OnPropertyChanged("XAxisMaxValue");
                this.OnPropertyChanged("XAxisMinValue");
            }

            this.MappedPropertyChanged(PropertiesMapping, e);
            this.MappedMethodInvoke(MethodsMapping, e);
        }

        /// <summary>
        /// Handles the change in XAxis timespan.
        /// </summary>
        private void HandleTimeSpanChange()
        {
            this.OnPropertyChanged("XAxisTimeSpan");
            var greaterTimeSeries = this.GetTimeSeriesWithData();
            if (this.TrendTimeSeriesCollection.Count == 0 || greaterTimeSeries == null)
            {
                // With no series holding data, the maximum is set to minimum plus span, rounded to
                // two decimals. Example: 12.5 plus 30.004 gives 42.5. No reset or span event is
                // raised on this path.
                this.XAxisMaxValue = Math.Round(this.Trend.XAxisMinValue + this.Trend.TimeSpan, 2);
                return;
            }

            // This holds the count of points, not an index. The last point is at count minus one,
            // and it exists because GetTimeSeriesWithData only returns a series with at least one
            // point.
            int lastDataPointIndex = greaterTimeSeries.TrendTimeSeries.Data.Count;
            double lastDataPointTime = greaterTimeSeries.TrendTimeSeries.Data[lastDataPointIndex - 1].DisplayXValue;
            // The maximum is pulled back to the newest point when that point falls before it, so a
            // shorter span does not leave empty room past the data.
            if (lastDataPointTime < this.XAxisMaxValue)
            {
                this.XAxisMaxValue = lastDataPointTime;
            }

            this.RaiseEventOnTimeSpanChange();
        }

        /// <summary>
        /// Gets the first time series with data on which export needs to be enabled.
        /// </summary>
        /// <returns>The first time series having some data.</returns>
        private TrendTimeSeriesViewModel GetTimeSeriesWithData()
        {
            return this.TrendTimeSeriesCollection.FirstOrDefault(t => t.TrendTimeSeries.Data.Count > 0);
        }

        /// <summary>
        /// Raises an event on timespan change.
        /// </summary>
        private void RaiseEventOnTimeSpanChange()
        {
            // The span is compared against the maximum value. When the span is larger, the window
            // is rebuilt from the minimum and TrendReset is raised. Otherwise only TimeSpanChange
            // is raised.
            if (this.Trend.TimeSpan > this.XAxisMaxValue)
            {
                this.XAxisMaxValue = Math.Round(this.XAxisMinValue + this.Trend.TimeSpan, 2);
                this.OnTrendReset();
            }
            else
            {
                this.OnTimeSpanChange();
            }
        }

        /// <summary>
        /// Shows X-Axis Min and Max based on TimeVariable Value.
        /// </summary>
        private void ShowXAxisMinMaxOnTimeChange() {
            if (this.timeVariable != null)
            {
                // Ensures that the chart displays last timespan range always on reset.
                double timeValue = this.timeVariable.ServerValue;
                // A server time of zero or less leaves the axis bounds as they are, so a freshly
                // reset simulation keeps the stored minimum.
                if (timeValue > 0)
                {
                    bool isTimeOnInterval = true;
                    timeValue = Math.Round(timeValue, 0);
                    // Steps back one whole unit at a time from the rounded server time until it
                    // lands on a multiple of TimeInterval or reaches zero. Example: time 137.4
                    // with interval 10 rounds to 137, then steps to 136 and on down to 130, so the
                    // axis starts at 130 and ends at 130 plus TimeSpan.
                    while (isTimeOnInterval && timeValue > 0)
                    {
                        timeValue--;
                        // A fractional TimeInterval such as 0.5 matches every whole number, so the
                        // loop stops after one step. An interval of 0 gives NaN, which never
                        // equals zero, so the loop runs all the way to zero.
                        isTimeOnInterval = timeValue % this.Trend.TimeInterval != 0;
                    }

                    this.XAxisMinValue = timeValue;
                    this.XAxisMaxValue = Math.Round(timeValue + this.Trend.TimeSpan, 0);
                }
            }
        }

        /// <summary>
        /// Loads the trend TimeSeries collection to grid.
        /// </summary>
        private void LoadTrendTimeSeriesCollectionToGrid() {
            if (this.Trend != null)
            {
                CollectionChangedEventManager.AddHandler(this.Trend.TrendTimeSeriesCollection, this.TrendTimeSeriesCollectionChanged);
                foreach (var trendTimeSeries in this.Trend.TrendTimeSeriesCollection)
                {
                    this.AddOrUpdateTrendVariable(trendTimeSeries);
                }
            }
        }

        /// <summary>
        /// Trend TimeSeries collection changed.
        /// </summary>
        /// <param name="sender">Collection.</param>
        /// <param name="e">Arguments about collection change.</param>
        private void TrendTimeSeriesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            switch (e.Action) {
                case NotifyCollectionChangedAction.Add:
                    foreach (TrendTimeSeries item in e.NewItems) {
                        this.AddOrUpdateTrendVariable(item);
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    this.RemoveTrendTimeSeries(e);
                    // Export availability is re-raised only when no series with data is left.
                    if (this.Trend.TrendTimeSeriesCollection.Count == 0 || !this.Trend.TrendTimeSeriesCollection.Any(a => a.Data.Count > 0))
                    {
                        this.OnPropertyChanged("CanEnableExportToExcel");
                    }

                    this.TrendAxisManager.SetYAxisBoundaries(false);
                    break;
            }
        }

        /// <summary>
        /// Removes trend TimeSeries collection based on variable selected.
        /// </summary>
        /// <param name="e">Arguments about collection change.</param>
        private void RemoveTrendTimeSeries(NotifyCollectionChangedEventArgs e)
        {
            foreach (var item in e.OldItems)
            {
                this.RemoveTrendTimeSeries(item);
            }

            this.ClearTrendAxis();
            this.TrendAxisManager.SetYAxisBoundaries(true);
        }

        /// <summary>
        /// Removes the trend time series.
        /// </summary>
        /// <param name="item">TrendTimeSeries.</param>
        private void RemoveTrendTimeSeries(object item)
        {
            var trendTimeSeries = (TrendTimeSeries)item;
            // Rows are matched by exact key. The placeholder row has no TrendTimeSeries and is
            // never matched here.
            var tsViewModel = this.trendItems.FirstOrDefault(t => t.TrendTimeSeries != null && t.TrendTimeSeries.VariablePrimaryKey == trendTimeSeries.VariablePrimaryKey);
            this.trendItems.Remove(tsViewModel);
            this.RemoveFromAxisTitlesList(trendTimeSeries);
        }

        /// <summary>
        /// Clears the trend axes in case there are no trend time series in trend
        /// </summary>
        private void ClearTrendAxis()
        {
            // The axes are cleared, and the four Y bounds re-raised, only after the last row is
            // gone.
            if (this.trendItems.Count == 0)
            {
                this.Axes.Clear();
                this.OnPropertyChanged("YAxisMinValue");
                this.OnPropertyChanged("YAxisMaxValue");
                this.OnPropertyChanged("SecondYAxisMinValue");
                this.OnPropertyChanged("SecondYAxisMaxValue");
            }
        }

        /// <summary>
        /// Event gets trigger when Trend window view model reset.
        /// </summary>
        public event EventHandler TrendReset;

        /// <summary>
        /// Event gets trigger when there is a change in X-Axis timespan.
        /// </summary>
        public event EventHandler TimeSpanChange;

        /// <summary>
        /// Gets the trend.
        /// </summary>
        public ITrend Trend { get; }

        /// <summary>
        /// Gets or sets the add variable command.
        /// </summary>
        public DelegateCommand AddVariableCommand { get; set; }

        /// <summary>
        /// Gets or sets the delete variable command.
        /// </summary>
        public DelegateCommand DeleteTimeSeriesCommand { get; set; }

        /// <summary>
        /// Gets the trend TimeSeries as observable collection.
        /// </summary>
        public ObservableCollection<TrendTimeSeriesViewModel> TrendTimeSeriesCollection => this.trendItems;

        /// <summary>
        /// Gets the plottable trend time series as observable collection.
        /// </summary>
        public ObservableCollection<TrendTimeSeriesViewModel> PlottableItems => this.trendItems;

        /// <summary>
        /// Gets the valid trend TimeSeries.
        /// </summary>
        public IEnumerable<TrendTimeSeriesViewModel> ValidTrendTimeSeriesCollection => this.trendItems.Where(t => t.TrendTimeSeries != null);

        /// <summary>
        /// Gets or sets the tick format.
        /// </summary>
        public string TickFormat {
            get {
                return this.Trend.TickFormat.StringValueOf();
            }

            set {
                if (this.Trend.TickFormat.StringValueOf() != value)
                {
                    // The display text is mapped back to the enumeration name before it is sent.
                    // Only the server is updated, and the getter reflects the change once the
                    // Trend does.
                    string tickFormatValue = ((CommonConstants.TrendTickFormat)value.EnumValueOf(typeof(CommonConstants.TrendTickFormat))).ToString();
                    this.Trend.UpdateValueOnServer("TickFormat", tickFormatValue);
                }
            }
        }

        /// <summary>
        /// Gets the XAxisTickFormats.
        /// </summary>
        public List<string> XAxisTickFormats {
            get {
                // A new list is built on every read.
                this.tickFormat = new List<string>();
                foreach (CommonConstants.TrendTickFormat tickFormat in Enum.GetValues(typeof(CommonConstants.TrendTickFormat)))
                {
                    this.tickFormat.Add(tickFormat.StringValueOf());
                }

                return this.tickFormat;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the view model has the trend..
        /// </summary>
        public bool HaveTrend => this.Trend != null;

        /// <summary>
        /// Gets or sets the trend name.
        /// </summary>
        public string Name
        {
            get
            {
                return this.HaveTrend ? this.trendName : string.Empty;
            }

            set
            {
                if (!string.IsNullOrEmpty(value) && this.trendName != value)
                {
                    this.trendName = value;
                    this.OnPropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Gets the PrimaryKey.
        /// </summary>
        public string PrimaryKey {
            get {
                if (this.Trend == null)
                {
                    return this.primaryKey;
                }

                if (string.IsNullOrEmpty(this.primaryKey))
                {
                    this.primaryKey = this.Trend.PrimaryKey;
                }
                else if (!new PrimaryKey(this.primaryKey).Equals(this.Trend.PrimaryKeyInfo))
                {
                    this.primaryKey = this.Trend.PrimaryKey;
                }

                // The cached key is refreshed when empty or when it no longer matches the Trend.
                // The value returned is always the Trend's original key, not the cache.
                return this.Trend.PrimaryKeyInfo.OriginalKey;
            }
        }

        /// <summary>
        /// Gets or sets the plot interval.
        /// </summary>
        public int Interval {
            get {
                return this.Trend.Interval;
            }

            set
            {
                if (this.Trend.Interval != value)
                {
                    this.Trend.Interval = value;
                    this.OnPropertyChanged("Interval");
                }
            }
        }

        /// <summary>
        /// Gets or sets the XAxisMaxValue.
        /// </summary>
        public double XAxisMaxValue {
            get {
                return this.timeVariable.UomConverter().Convert(this.SelectedTimeUnit, this.timeVariable.InternalUnit, this.timeVariable.GuiVarType, this.Trend.XAxisMaxValue);
            }

            set
            {
                // This setter stores the value as given, without converting it. The getter
                // converts it into the selected unit, so callers that pass display-unit values mix
                // units unless the two units are the same.
                if (this.Trend.XAxisMaxValue != value)
                {
                    this.Trend.XAxisMaxValue = value;
                    this.OnPropertyChanged("XAxisMaxValue");
                }
            }
        }

        /// <summary>
        /// Gets or sets the XAxisMinValue.
        /// </summary>
        public double XAxisMinValue {
            get {
                return this.timeVariable.UomConverter().Convert(this.SelectedTimeUnit, this.timeVariable.InternalUnit, this.timeVariable.GuiVarType, this.Trend.XAxisMinValue);
            }

            set
            {
                if (this.Trend.XAxisMinValue != value)
                {
                    this.Trend.XAxisMinValue = value;
                    this.OnPropertyChanged("XAxisMinValue");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the trend window is in view mode.
        /// </summary>
        public bool IsViewMode {
            get {
                return this.isViewMode;
            }

            set
            {
                if (this.isViewMode != value)
                {
                    this.isViewMode = value;
                    this.OnPropertyChanged("IsViewMode");
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected time unit.
        /// </summary>
        public string SelectedTimeUnit {
            get {
                return this.Trend.TimeDisplayUnit;
            }
            set {
                // The local value is updated and raised before the server call, so the axes redraw
                // at once. The Trend's own TimeDisplayUnit change then refreshes each series.
                if (this.Trend.TimeDisplayUnit != value)
                {
                    this.Trend.TimeDisplayUnit = value;
                    this.OnPropertyChanged("SelectedTimeUnit");
                    this.Trend.UpdateValueOnServer("TimeDisplayUnit", value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the TimeSpan.
        /// </summary>
        public double XAxisTimeSpan {
            get {
                return this.timeVariable.UomConverter().Convert(this.SelectedTimeUnit, this.timeVariable.InternalUnit, this.timeVariable.GuiVarType, this.Trend.TimeSpan);
            }

            set {
                if (value < 0)
                {
                    return;
                }

                // The value is converted from the selected display unit into the internal unit
                // before it is compared with the stored TimeInterval and TimeSpan, which are kept
                // in internal units.
                double timeSpanValue = this.timeVariable.UomConverter().Convert(this.timeVariable.InternalUnit, this.SelectedTimeUnit, this.timeVariable.GuiVarType, value);
                // A span shorter than the current interval is rejected without any message. This
                // keeps the interval no larger than the span, the same rule the interval setter
                // enforces from the other side.
                if (timeSpanValue < this.Trend.TimeInterval)
                {
                    return;
                }

                // Only the server is updated here. The local value and notifications follow when
                // the Trend raises TimeSpan, which reaches HandleTimeSpanChange.
                if (timeSpanValue != this.Trend.TimeSpan)
                {
                    this.Trend.UpdateValueOnServer("XAxisTimeSpan", timeSpanValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets the TimeInterval.
        /// </summary>
        public double XAxisTimeInterval {
            get {
                // The interval is shown rounded to two decimals.
                return Math.Round(this.timeVariable.UomConverter().Convert(this.SelectedTimeUnit, this.timeVariable.InternalUnit, this.timeVariable.GuiVarType, this.Trend.TimeInterval), 2);
            }

            set {
                if (value < 0)
                {
                    return;
                }

                double timeIntervalValue = this.timeVariable.UomConverter().Convert(this.timeVariable.InternalUnit, this.SelectedTimeUnit, this.timeVariable.GuiVarType, value);
                // An interval longer than the current span is rejected without any message.
                if (timeIntervalValue > this.Trend.TimeSpan)
                {
                    return;
                }

                if (timeIntervalValue != this.Trend.TimeInterval)
                {
                    // Unlike the span setter, this raises the property immediately as well as
                    // sending the value to the server.
                    this.Trend.UpdateValueOnServer("XAxisTimeInterval", timeIntervalValue);
                    this.OnPropertyChanged("XAxisTimeInterval");
                }
            }
        }

        /// <summary>
        /// Gets the trend axis manager instance.
        /// </summary>
        public ITrendAxisManager TrendAxisManager => this.trendAxisManager;

        /// <summary>
        /// Gets or sets the excel time interval.
        /// </summary>
        [DependsOn("ExcelTimeInterval")]
        public string ExcelTimeInterval {
            get {
                return this.Trend.ExcelTimeInterval.ConvertType();
            }

            set {
                if (string.IsNullOrWhiteSpace(value))
                {
                    // A blank entry sends the simulation's Dt parameter value as the interval. No
                    // error handler is registered on this path.
                    this.Trend.UpdateValueOnServer("ExcelTimeInterval", this.activeTrendSim.DtParameter.Value);
                }
                else
                {
                    // Text that cannot be parsed as a number is ignored: nothing is sent and no
                    // error is shown.
                    if (double.TryParse(value, out double dValue))
                    {
                        string uniqueRequestId = Guid.NewGuid().ToString();
                        this.excelTimeIntervalRequestId = uniqueRequestId;
                        this.RegisterErrorMessageReceived();
                        this.Trend.UpdateValueOnServer("ExcelTimeInterval", dValue, uniqueRequestId);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the export to excel command.
        /// </summary>
        public IAsyncCommand ExportToExcelCommand { get; }

        /// <summary>
        /// Gets a value whether export to excel button can be enabled or not.
        /// </summary>
        [DependsOn("IsScenarioRunning", "DynamicsMode", "AddedDataPoints", "ResetTimeStamp")]
        public bool CanEnableExportToExcel => this.activeTrendSim.CurrentDynamicsMode != DynamicsMode.Steady && this.activeTrendSim.Scenarios.Any(item => item.RunState == ScenarioRunState.Running) && this.Trend.TrendTimeSeriesCollection.Any(a => a.Data.Count > 0);

        /// <summary>
        /// Gets an error message for property.
        /// </summary>
        /// <param name="columnName">Property name.</param>
        /// <returns>Error message for property.</returns>
        public override string this[string columnName] {
            get {
                switch (columnName) {
                    case "ExcelTimeInterval":
                        return this.Error;
                    default:
                        return null;
                }
            }
        }
    }
}
