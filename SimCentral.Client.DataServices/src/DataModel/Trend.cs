using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Ixvoto.Utilities;
using Ixvoto.Utilities.NotificationObjects;
using NextGenServices.Proxy.ISimSessionService;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;

namespace SimCentral.Client.DataServices.DataModel
{
    [HelpReferenceMapping("Trend", "#3994", "Trends")]
    public class Trend : Plot, IInternalTrend
    {
        #region Private Fields

        private const int DefaultMaximumNumberOfPoints = 25000;

        /// <summary>
        /// The static marshaler
        /// </summary>
        private static readonly Marshaler Marshaler = new Marshaler(typeof(Trend));

        /// <summary>
        /// Defines a private field of tickFormat as enum
        /// </summary>
        private CommonConstants.TrendTickFormat tickFormat;

        /// <summary>
        /// The last time stamp
        /// </summary>
        private double lastTimeStamp;

        /// <summary>
        /// The tooltip of the trend
        /// </summary>
        private string tooltip;

        /// <summary>
        /// Defines if the trend is a reference on another trend
        /// </summary>
        private bool isReference;

        /// <summary>
        /// The time interval
        /// </summary>
        private double excelTimeInterval;

        /// <summary>
        /// The time display unit
        /// </summary>
        private string timeDisplayUnit;

        /// <summary>
        /// The time span
        /// </summary>
        private double timeSpan;

        /// <summary>
        /// The time delta
        /// </summary>
        private double timeDelta;

        /// <summary>
        /// The interval
        /// </summary>
        private int interval = 30;

        /// <summary>
        /// Value of the time variable
        /// </summary>
        private IVariable timeVariable;

        #endregion Private Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Trend"/> class for a new trend.
        /// </summary>
        /// <param name="owner">Trend's owner</param>
        /// <param name="name">Trend's name</param>
        public Trend(ISimObject owner, string name)
            : this(owner, name, AppSettingsManager.AppSettings)
        {
        }

        public Trend(ISimObject owner, string name, IAppSettings appSettings)
            : base(owner, name, "Trend")
        {
            string maxNumberOfPointsConfig = appSettings.GetConfigValue("MaximumNumberOfPoints");
            // The configured limit must be plain digits, with no sign, spaces or separators.
            // Anything else, including an empty value, falls back to the default of 25000.
            if (!string.IsNullOrEmpty(maxNumberOfPointsConfig) && int.TryParse(maxNumberOfPointsConfig, System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out var maxNumberOfPoints))
            {
                this.MaximumNumberOfPoints = maxNumberOfPoints;
            }
            else
            {
                this.MaximumNumberOfPoints = DefaultMaximumNumberOfPoints;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Trend"/> class for an existing trend.
        /// </summary>
        /// <param name="owner">plot scatter object's owner</param>
        /// <param name="item">item from the server</param>
        public Trend(ISimObject owner, ItemMsg item)
            : base(owner, "Trend", item)
        {
            string maxNumberOfPointsConfig = AppSettingsManager.AppSettings.GetConfigValue("MaximumNumberOfPoints");
            this.MaximumNumberOfPoints = !string.IsNullOrEmpty(maxNumberOfPointsConfig) && int.TryParse(maxNumberOfPointsConfig, System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out var maxNumberOfPoints) ? maxNumberOfPoints : DefaultMaximumNumberOfPoints;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        ///  Gets the maximum number of points.
        /// </summary>
        public int MaximumNumberOfPoints { get; }

        public override ISimObjectCollection OwnerCollection => ((IFlowsheet)Owner).Trends;

        /// <summary>
        /// Gets the TrendTimeSeries collection
        /// </summary>
        public ObservableCollection<ITrendTimeSeries> TrendTimeSeriesCollection { get; private set; } = new ObservableCollection<ITrendTimeSeries>();

        /// <summary>
        /// Gets the Trend's TimeVariable
        /// </summary>
        public IVariable TimeVariable
        {
            // The time variable is looked up once on first access and then cached. If the lookup
            // returns null, it is retried on the next access.
            get
            {
                if (this.timeVariable != null)
                {
                    return this.timeVariable;
                }

                this.timeVariable = Sim.MainFlowsheet.GetVariable("t");
                return this.timeVariable;
            }
        }

        /// <summary>
        /// Gets or sets the TickFormat
        /// </summary>
        public CommonConstants.TrendTickFormat TickFormat
        {
            get
            {
                return this.tickFormat;
            }

            set
            {
                this.SetProperty(ref this.tickFormat, value);
            }
        }

        /// <summary>
        /// Gets or sets Interval
        /// </summary>
        public int Interval
        {
            get
            {
                return this.interval;
            }

            set
            {
                this.SetProperty(ref this.interval, value);
            }
        }

        [MarshalKey]
        public override string ToolTip
        {
            get
            {
                return this.tooltip;
            }

            set
            {
                this.SetProperty(ref this.tooltip, value);
            }
        }

        /// <summary>
        /// Gets or sets the time display unit
        /// </summary>
        [MarshalKey]
        public string TimeDisplayUnit
        {
            get
            {
                return this.timeDisplayUnit;
            }

            set
            {
                this.SetProperty(ref this.timeDisplayUnit, value);
            }
        }

        /// <summary>
        /// Gets or sets the TimeSpan
        /// </summary>
        [MarshalKey("XAxisTimeSpan")]
        public double TimeSpan
        {
            get
            {
                return this.timeSpan;
            }

            set
            {
                if (this.timeSpan != value)
                {
                    this.timeSpan = value;
                    // timeDelta is the minimum X gap between points kept by AddDataPoints. For
                    // example, a span of 1000 with 25000 points gives 0.04.
                    this.timeDelta = TimeSpan / this.MaximumNumberOfPoints;

                    // A negative XAxisMaxValue is treated as an axis with no range yet. In that
                    // case it starts at the span, and no history is trimmed or fetched.
                    if (this.XAxisMaxValue < 0)
                    {
                        this.XAxisMaxValue = this.timeSpan;
                    }
                    else
                    {
                        this.ProcessHistoryDataPointsOnTimespanChange();
                    }

                    this.OnPropertyChanged(nameof(this.TimeSpan));
                }
            }
        }

        /// <summary>
        /// Gets or sets the time interval
        /// </summary>
        [MarshalKey]
        public double ExcelTimeInterval
        {
            get
            {
                return this.excelTimeInterval;
            }

            set
            {
                this.SetProperty(ref this.excelTimeInterval, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Trend is a reference
        /// </summary>
        [MarshalKey]
        public bool IsReference
        {
            get
            {
                return this.isReference;
            }

            set
            {
                this.SetProperty(ref this.isReference, value);
            }
        }

        #endregion Properties

        #region Methods

        public bool AddTrendTimeSeries(string variablePrimaryKey)
        {
            // A duplicate variable key is ignored and returns false. Otherwise the request goes to
            // the server and true is returned even though the series is created server-side.
            if (TrendTimeSeriesCollection.FirstOrDefault(t => t.VariablePrimaryKey == variablePrimaryKey) == null)
            {
                var newTrendString = new Dictionary<string, string> {
                                {
                    "VariablePrimaryKey", variablePrimaryKey
                                }
                };

               this.CreateTrendTimeSeries("TrendTimeSeries", null, null, null, newTrendString);
               return true;
            }

            return false;
        }

        /// <summary>
        /// Subscribes to the iData items for both the read case and update case
        /// Subscribes on the sim object id and the trend object id.
        /// Call this after connecting to the service.
        /// </summary>
        public override void SubscribeIDataPoints()
        {
            // Subscribing is done only for a trend the server knows, meaning one with a positive
            // ObjectId. History is read first, then live appends are subscribed.
            if (ObjectId > 0)
            {
                this.ReadHistoryDataPoints();
                Collection<RuntimeDataRequest<byte[]>> runtimeDataRequests =
                    this.GetRuntimeDataRequests(this.ObjectId, RuntimeDataKeys.HistoryData);
                SubscriptionManagerDataPoint.SubscribeItems(
                    this.Sim.ObjectId, runtimeDataRequests, true);
            }
        }

        /// <summary>
        /// Reads the history data points.
        /// </summary>
        public void ReadHistoryDataPoints()
        {
            this.ReadHistoryDataPoints(false);
        }

        /// <summary>
        /// When timeSeriesAdd is false, all existing points and cached data are cleared before
        /// history is re-read. When true, existing points are kept and only older history is
        /// prepended. lastTimeStamp is reset so the next update is always notified.
        /// </summary>
        public void ReadHistoryDataPoints(bool timeSeriesAdd)
        {
            this.lastTimeStamp = 0;

            if (!timeSeriesAdd)
            {
                this.ClearTrendData();
            }

            this.PrependTrendHistoryData();
        }

        public void ClearTrendData()
        {
            SubscriptionManagerDataPoint.ClearCachedData();
            foreach (var trendTimeSeries in this.TrendTimeSeriesCollection)
            {
                if (trendTimeSeries != null)
                {
                    trendTimeSeries.MinKeyValueCollection.Clear();
                    trendTimeSeries.MaxKeyValueCollection.Clear();
                    trendTimeSeries.Data.Clear();
                }
            }
        }

        /// <summary>
        /// Gets the runtime data requests.
        /// </summary>
        /// <param name="objectId">The object id.</param>
        /// <param name="key">The key.</param>
        /// <returns>returns the list of runtime data request</returns>
        private Collection<RuntimeDataRequest<byte[]>> GetRuntimeDataRequests(
            long objectId, IDataKey key)
        {
            return new Collection<RuntimeDataRequest<byte[]>>
                        {
                            new RuntimeDataRequest<byte[]>
                                {
                                    AttributeKey =
                                        key,
                                    ObjectType =
                                        EngineeringType
                                        .GuaranteedReal,
                                    ObjectKey = objectId,
                                    ObjectReference = this
                                }
                        };
        }

        /// <summary>
        /// Unsubscribes from all iData items</summary>
        public override void UnSubscribeIDataPoints()
        {
            Collection<RuntimeDataRequest<byte[]>> runtimeDataRequests = this.GetRuntimeDataRequests(this.ObjectId, RuntimeDataKeys.HistoryData);
            SubscriptionManagerDataPoint.UnsubscribeItems(runtimeDataRequests);
            NotifyTimeSeriesCollectionChanged();
        }

        /// <summary>
        /// Method which is invoked to process deferred read data requests and handle iData point value update for the current Trend object.
        /// </summary>
        /// <param name="runtimeData">
        /// runtimedata defines iData request and reponce notification</param>
        public override void ProcessIDataUpdate(RuntimeData<byte[]> runtimeData)
        {
            // Only HistoryData updates are handled. They come from the live subscription and are
            // always appended.
            if (runtimeData.AttributeKey == RuntimeDataKeys.HistoryData)
            {
                this.ProcessIDataRead(
                    runtimeData, InsertPosition.Append);
            }
        }

        /// <summary>
        /// Processes the runtime data to add history
        /// </summary>
        /// <param name="runtimeData">runtime data from iData server</param>
        /// <param name="insertPosition">Position where the data is to be inserted</param>
        private void ProcessIDataRead(RuntimeData<byte[]> runtimeData, InsertPosition insertPosition)
        {
            // A response may carry a single Value, queued Values, or both. All of them are
            // applied, in that order.
            if (runtimeData.Value != null)
            {
                var historyData = ObjectSerializerDeserializer.BytesArrayToObject<List<Stack<double>>>(runtimeData.Value);
                this.ProcessHistoryData(historyData, insertPosition);
            }

            // Draining the queue consumes the values, so the same runtime data is not applied
            // twice.
            while (runtimeData.Values.TryDequeue(out var dataValue))
            {
                var historyData = ObjectSerializerDeserializer.BytesArrayToObject<List<Stack<double>>>(dataValue);
                this.ProcessHistoryData(historyData, insertPosition);
            }
        }

        /// <summary>
        /// Processes the runtime data collection and adds history
        /// </summary>
        /// <param name="runtimeDataCollection">runtime data collection from iData</param>
        /// <param name="insertPosition"> Position at which the data is added</param>
        private void ProcessIDataRead(IEnumerable<RuntimeData<byte[]>> runtimeDataCollection, InsertPosition insertPosition)
        {
            foreach (RuntimeData<byte[]> runtimeDataValue in runtimeDataCollection)
            {
                this.ProcessIDataRead(runtimeDataValue, insertPosition);
            }

            this.NotifyTimeSeriesCollectionChanged();
        }

        /// <summary>
        /// Handles a change of TimeSpan on a trend that already has an X range. If the data now
        /// spans more than the new TimeSpan, every series is trimmed. Otherwise the window has
        /// grown, and older history is fetched and prepended.
        /// </summary>
        private void ProcessHistoryDataPointsOnTimespanChange()
        {
            if (this.TrendTimeSeriesCollection.Count < 1)
            {
                return;
            }

            var issued = false;

            // The first non-empty series stands in for all of them when the current data span is
            // measured.
            var dataPointFirstOrDefault = this.TrendTimeSeriesCollection.FirstOrDefault(t => t.Data.Count > 0);

            if (dataPointFirstOrDefault != null)
            {
                var plotDataPointCollection = dataPointFirstOrDefault.Data;
                if (plotDataPointCollection[plotDataPointCollection.Count - 1].XValue - dataPointFirstOrDefault.Data[0].XValue > this.TimeSpan)
                {
                    foreach (var timeSeries in this.TrendTimeSeriesCollection.Where(t => t.Data.Count > 0))
                    {
                        this.TrimTrendHistoryAccordingToTimeSpan(timeSeries);
                    }

                    issued = true;
                }
            }

            if (!issued)
            {
                this.PrependTrendHistoryData();
            }

            this.NotifyTimeSeriesCollectionChanged();
        }

        /// <summary>
        /// Performs a one-off synchronous read of history for the current time span and inserts it
        /// in front of existing data. The subscription exists only for this read and is removed
        /// afterwards. task.Result blocks the caller until the read completes. Only the first
        /// request is used, matching the single request that GetRuntimeDataRequests builds.
        /// </summary>
        private void PrependTrendHistoryData()
        {
            Collection<RuntimeDataRequest<byte[]>> runtimeDataRequests = this.GetRuntimeDataRequests(this.ObjectId, RuntimeDataKeys.HistoryDataForCurrentTimespan);

            List<Tuple<ulong, string>> requests = SubscriptionManagerDataPoint.SubscribeItemsForRead(this.Sim.ObjectId, runtimeDataRequests);
            var itemId = new List<string> { requests[0].Item2 };
            var task = SubscriptionManagerDataPoint.ReadAsync<byte[]>(itemId, new[] { requests[0].Item1 });
            this.ProcessIDataRead(task.Result, InsertPosition.Prepend);
            SubscriptionManagerDataPoint.UnsubscribeItems(runtimeDataRequests);
        }

        /// <summary>
        /// Converts one history payload into points per series. Each series that gained points is
        /// trimmed to TimeSpan. Its newest X contributes to maxX, which drives the throttled
        /// notification. A null payload is ignored.
        /// </summary>
        private void ProcessHistoryData(IReadOnlyList<Stack<double>> historyData, InsertPosition insertPosition)
        {
            if (historyData == null)
            {
                return;
            }

            var maxX = double.MinValue;
            var timeSeriesCollection = HistoryDataHelper.GetTrendTimeSeries(historyData, this.TrendTimeSeriesCollection);

            foreach (var timeSeries in timeSeriesCollection)
            {
                var historyList = HistoryDataHelper.ReadTrendData(historyData, timeSeries);
                if (this.AddDataPoints(timeSeries, historyList, insertPosition))
                {
                    this.TrimTrendHistoryAccordingToTimeSpan(timeSeries);
                    // Reading the last point is valid here because AddDataPoints returned true
                    // only after it added points.
                    maxX = Math.Max(maxX, timeSeries.Data[timeSeries.Data.Count - 1].XValue);
                }
            }

            // maxX stays at double.MinValue when no series gained points, and then no notification
            // is sent.
            if (maxX > double.MinValue)
            {
                this.NotifyChangeAndUpdateMaxValue(maxX);
            }
        }

        private void NotifyChangeAndUpdateMaxValue(double timestamp)
        {
            if (this.TrendTimeSeriesCollection.Count == 0)
            {
                return;
            }

            // Notifications are throttled. The UI is refreshed and XAxisMaxValue is advanced only
            // once time has moved more than TimeSpan divided by a count-dependent number. For
            // example, with TimeSpan 3600 and 6000 points the divisor is 100, so a refresh happens
            // about every 36 time units.
            if ((timestamp - this.lastTimeStamp) > this.timeSpan / NumberOfNotification(this.TrendTimeSeriesCollection[0].Data.Count))
            {
                this.NotifyTimeSeriesCollectionChanged();
                this.UpdateMaxValue(timestamp);
                this.lastTimeStamp = timestamp;
            }
        }

        /// <summary>
        /// Returns the divisor for the notification threshold based on point count: 1000 below 5000
        /// points, 100 below 10000, and 50 at or above that. Larger series therefore refresh less
        /// often.
        /// </summary>
        private static double NumberOfNotification(int count)
        {
            return count < 5000 ? 1000 : (count < 10000 ? 100 : 50);
        }

        private void NotifyTimeSeriesCollectionChanged()
        {
            if (this.TrendTimeSeriesCollection == null)
            {
                return;
            }

            foreach (var item in this.TrendTimeSeriesCollection)
            {
                item.Notify();
            }
        }

        private void UpdateMaxValue(double timestamp)
        {
            // The X axis is only extended while simulating in Dynamics mode, and never moves
            // backwards.
            if (this.Sim.CurrentSimulationMode == CommonConstants.SimulationMode.Dynamics && timestamp > this.XAxisMaxValue)
            {
                this.XAxisMaxValue = timestamp;
            }
        }

        /// <summary>
        /// Executes addition of data points on service connect, or
        /// every time a client subscribes to a new variable or new uow has added new trend time series  in both preppend and append scenarios
        /// </summary>
        /// <param name="timeSeries">time series where data points to be added</param>
        /// <param name="history">hostory of data points to be added</param>
        /// <param name="insertPosition">in preppend scenario and append otherwise
        /// </param>
        private bool AddDataPoints(ITrendTimeSeries timeSeries, IEnumerable<PlotDataPoint> history, InsertPosition insertPosition)
        {
            var temporary = new List<PlotDataPoint>();

            var lastAddedXValue = double.MinValue;

            var firstDataPointXValue = double.MaxValue;

            var lastDataPointXValue = double.MinValue;

            if (timeSeries.Data.Count > 0)
            {
                firstDataPointXValue = timeSeries.Data[0].XValue;
                var test = timeSeries.Data;
                lastDataPointXValue = test[test.Count-1].XValue;
            }

            // A point counts as already present if it does not extend the series in the requested
            // direction. For Prepend that means XValue is at or after the first stored point. For
            // Append it means XValue is at or before the last stored point. On an empty series
            // both bounds are open, so every point passes.
            foreach (var dataPoint in history)
            {
                bool isDataPointAlreadyPresent;
                switch (insertPosition)
                {
                    case InsertPosition.Prepend:
                        isDataPointAlreadyPresent = dataPoint.XValue >= firstDataPointXValue;
                        break;

                    case InsertPosition.Append:
                        isDataPointAlreadyPresent = dataPoint.XValue <= lastDataPointXValue;
                        break;

                    default:
                        throw new InvalidOperationException();
                }

                if (isDataPointAlreadyPresent)
                {
                    continue;
                }

                // Thinning step: a point is kept only if it lies more than timeDelta after the
                // last kept point. This caps density at about MaximumNumberOfPoints per TimeSpan.
                // For example, TimeSpan 3600 with 25000 points gives a timeDelta of 0.144, so
                // samples 0.1 apart are kept only every other one. The first point always passes
                // because lastAddedXValue starts at double.MinValue.
                if (dataPoint.XValue - lastAddedXValue > this.timeDelta)
                {
                    temporary.Add(dataPoint);
                    lastAddedXValue = dataPoint.XValue;
                }
            }

            // Whether any series already had data is captured before the insert. That way
            // "AddedDataPoints" is raised only on the first transition from no data to some data.
            if (temporary.Count > 0)
            {
                var isDataCollectionHasData = false;
                switch (insertPosition)
                {
                    case InsertPosition.Prepend:
                        isDataCollectionHasData = this.TrendTimeSeriesCollection.Any(a => a.Data.Count > 0);
                        // TimeSpan / 200 is passed through to the series. For example, a 3600 span
                        // gives 18.
                        timeSeries.InsertPoints(temporary, this.TimeVariable, this.TimeSpan / 200);
                        this.ValidateAndRaiseOnPropertyChangedNotification(isDataCollectionHasData);
                        break;

                    case InsertPosition.Append:
                        isDataCollectionHasData = this.TrendTimeSeriesCollection.Any(a => a.Data.Count > 0);
                        timeSeries.AddPoints(temporary, this.TimeVariable, this.TimeSpan / 200);
                        this.ValidateAndRaiseOnPropertyChangedNotification(isDataCollectionHasData);
                        break;
                }

                return true;
            }

            return false;
        }

        private void ValidateAndRaiseOnPropertyChangedNotification(bool isPrevCollectionHasData)
        {
            if (!isPrevCollectionHasData)
            {
                this.OnPropertyChanged("AddedDataPoints");
            }
        }

        /// <summary>removes the data for the given time span
        /// Trim the time series to adhere to the plot's time span.</summary>
        /// <param name="timeSeries">the time series that needs to be trimmed</param>
        private void TrimTrendHistoryAccordingToTimeSpan(ITrendTimeSeries timeSeries)
        {
            var plotDataPointCollection = timeSeries.Data;
            var latestDataPoint = plotDataPointCollection[plotDataPointCollection.Count - 1];
            var dataPointsToBeCleared = new List<PlotDataPoint>();
            var index = 0;
            while (latestDataPoint.XValue - timeSeries.Data[index].XValue > this.TimeSpan)
            {
                dataPointsToBeCleared.Add(timeSeries.Data[index]);
                ++index;
            }

            if (dataPointsToBeCleared.Count == 0)
            {
                return;
            }

            // The oldest points are removed first, and only then are the min/max dictionaries
            // updated. This order lets each cleared point's XValue be looked up as a key and
            // dropped.
            timeSeries.Data.RemoveFirstItems(dataPointsToBeCleared.Count);

            foreach (var dataPointToBeCleared in dataPointsToBeCleared)
            {
                ResetMinMaxValue(timeSeries, dataPointToBeCleared);
            }
        }

        private static void ResetMinMaxValue(ITrendTimeSeries timeSeries, PlotDataPoint dataPointToBeCleared)
        {
            if (timeSeries.MaxKeyValueCollection.Count > 0)
            {
                CalculateMaxValue(timeSeries, dataPointToBeCleared);
            }

            if (timeSeries.MinKeyValueCollection.Count > 0)
            {
                CalculateMinValue(timeSeries, dataPointToBeCleared);
            }
        }

        /// <summary>Check if the removed Min Value Data point Time aleready in dictionary if yes Calculate Min value</summary>
        /// <param name="timeSeries">the time series</param>
        /// <param name="dataPointToBeCleared">the data point to cleared value</param>
        private static void CalculateMinValue(ITrendTimeSeries timeSeries, PlotDataPoint dataPointToBeCleared)
        {
            // The min dictionary is keyed by XValue. Only a removed point that holds a recorded
            // minimum changes anything. If that minimum was at or below DisplayMin, the display
            // minimum is recomputed from the smallest remaining value.
            if (timeSeries.MinKeyValueCollection.TryGetValue(dataPointToBeCleared.XValue, out double min))
            {
                timeSeries.MinKeyValueCollection.Remove(dataPointToBeCleared.XValue);
                if (min <= timeSeries.DisplayMin)
                {
                    // FirstByValue is read right after a Remove, so this assumes at least one
                    // entry is left after removing the current minimum.
                    timeSeries.DisplayMin = timeSeries.MinKeyValueCollection.FirstByValue.Value;
                }
            }
        }

        /// <summary>Check if the removed Max Value Data point Time aleready in dictionary if yes Calculate Max value</summary>
        /// <param name="timeSeries">The time series</param>
        /// <param name="dataPointToBeCleared">the data point to cleared value</param>
        private static void CalculateMaxValue(ITrendTimeSeries timeSeries, PlotDataPoint dataPointToBeCleared)
        {
            // This mirrors CalculateMinValue. If the removed point held a maximum at or above
            // DisplayMax, DisplayMax falls back to the largest remaining value, taken through
            // LastByValue.
            if (timeSeries.MaxKeyValueCollection.TryGetValue(dataPointToBeCleared.XValue, out double max))
            {
                timeSeries.MaxKeyValueCollection.Remove(dataPointToBeCleared.XValue);
                if (max >= timeSeries.DisplayMax)
                {
                    timeSeries.DisplayMax = timeSeries.MaxKeyValueCollection.LastByValue.Value;
                }
            }
        }

        /// <summary>
        /// Processing Dirty Items from Uow changes
        /// This purpose of this method is to Sync the changes between client and server.
        /// This method doesnt run from client
        /// </summary>
        /// <param name="itemMsg">item</param>
        public override void ProcessDirtyItemMsgDoubles(ItemMsg itemMsg)
        {
            throw new InvalidOperationException("Uow messaging from Server to client is obsolete");
        }

        /// <summary>
        /// Requests the DeleteTrendTimeSeries to server.
        /// </summary>
        /// <param name="trendTimeSeries">the time series to delete</param>
        /// <returns>returns if delete timeseries executed successfully</returns>
        internal bool RequestDeleteTrendTimeSeries(TrendTimeSeries trendTimeSeries)
        {
            UnitOfWorkMsg deleteTimeSeriesUow =
                this.GenerateUowForTrendTimeSeriesDelete(trendTimeSeries);

            AssertUtilities.IsNotNull(deleteTimeSeriesUow);
            AssertUtilities.IsNotNull(ServerFactory.ClientDataAccess);

            ServerFactory.ClientDataAccess.UpdateUnitOfWork(deleteTimeSeriesUow);
            return true;
        }

        private UnitOfWorkMsg GenerateUowForTrendTimeSeriesDelete(TrendTimeSeries trendTimeSeries)
        {
            UnitOfWorkMsg uow = this.CreateUowMsgForTrendTimeSeries();
            if (uow != null)
            {
                // The delete message identifies the series only by its VariablePrimaryKey, which
                // is used both as the item name and in Strings.
                uow.RemovedItems = new[]
                                   {
                                       new ItemMsg
                                       {
                                           ItemType = "TrendTimeSeries",
                                           Name = trendTimeSeries.VariablePrimaryKey,
                                           Strings = new Dictionary<string, string>
                                                        {
                                                            {
                                                                "VariablePrimaryKey", trendTimeSeries.VariablePrimaryKey
                                                            }
                                                        }
                                       }
                                   };
            }

            return uow;
        }

        private UnitOfWorkMsg CreateUowMsgForTrendTimeSeries()
        {
            return new UnitOfWorkMsg
                            {
                                Namespace = this.PrimaryKeyInfo.Namespace,
                                TopObjectId = this.TopObjectId,
                                ObjectId = this.ObjectId,
                                NameKey = this.PrimaryKeyInfo.OriginalKey,
                                ItemType = this.EOType,
                                MessageId = this.UnitOfWorkId
                            };
        }

        /// <summary>
        /// create trend time series message to server side for the given variable ids
        /// </summary>
        /// <param name="newObjectType">new object type</param>
        /// <param name="trendType">Type of trend</param>
        /// <param name="doubles">dictionary of double value pairs corresponding to graphics</param>
        /// <param name="integers">dictionary of integer value pairs corresponding to graphics</param>
        /// <param name="strings">dictionary of string value pairs corresponding to graphics</param>
        /// <returns>returns if it is able to send it to server or not.</returns>
        [SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters", Justification = "CB files use reflection to execute the return data type is intentionally made Collection<object> and not ReadOnlyList.")]
        public bool CreateTrendTimeSeries(
            string newObjectType, string trendType, Dictionary<string, double> doubles, Dictionary<string, int> integers, Dictionary<string, string> strings)
        {
            bool createTrendTimeSeries = false;
            // Nothing is sent, and false is returned, when no client data model exists.
            if (ServerFactory.ClientDataModel != null)
            {
                UnitOfWorkMsg uow = this.GenerateUowForCreate(newObjectType, trendType, doubles, integers, strings);
                if (uow != null)
                {
                    ServerFactory.ClientDataAccess.UpdateUnitOfWork(uow);
                    createTrendTimeSeries = true;
                }
            }

            return createTrendTimeSeries;
        }

        private UnitOfWorkMsg GenerateUowForCreate(string newObjectType, string trendType, Dictionary<string, double> doubles, Dictionary<string, int> ints, Dictionary<string, string> strings)
        {
            ItemMsg newItem = GenerateItemMsgForCreate(newObjectType, trendType, doubles, ints, strings, null);

            return new UnitOfWorkMsg
                            {
                                Namespace = this.PrimaryKeyInfo.Namespace,
                                TopObjectId = this.TopObjectId,
                                ObjectId = this.ObjectId,
                                NameKey = PrimaryKeyInfo.OriginalKey,
                                ItemType =
                                    this.EOType,
                                MessageId =
                                    this.UnitOfWorkId,
                                NewItems =
                                    new[]
                                                {
                                                    newItem
                                                }
                            };
        }

        /// <summary>
        /// Creates reference object
        /// </summary>
        /// <param name="graphicDoubles">double values</param>
        /// <param name="strings">string values</param>
        /// <param name="boolData">bool values</param>
        /// <returns> created or not</returns>
        public override bool CreateReferenceObject(
            Dictionary<string, double> graphicDoubles, Dictionary<string, string> strings, Dictionary<string, bool> boolData)
        {
            return this.CreateReference("TrendReference", graphicDoubles, strings, boolData);
        }

        /// <summary>
        /// updates the primary key
        /// </summary>
        public override void UpdatePrimaryKey()
        {
            base.UpdatePrimaryKey();
            this.UpdatePrimaryKeyOfChildren();
        }

        /// <summary>
        /// updates primary key of the children
        /// </summary>
        public override void UpdatePrimaryKeyOfChildren()
        {
            foreach (var graphicalObject in this.GraphicalObjects)
            {
                graphicalObject.UpdatePrimaryKey();
            }

            foreach (var timeSeries in this.TrendTimeSeriesCollection)
            {
                timeSeries.UpdateVariableKey(this.SimName);
            }
        }

        /// <summary>
        /// Processes the given entity.
        /// Parses the properties from entity and updates the described object.
        /// </summary>
        /// <param name="entity">entity instance used to describe the object</param>
        /// <exception cref="System.ArgumentNullException">if passed entity is null</exception>
        public override void ProcessEntity(EntityParser entity)
        {
            base.ProcessEntity(entity);
            Marshaler.UnmarshalIDataProperties(entity, this);
        }

        /// <summary>
        /// Removes dependency for pre-deletion notification
        /// </summary>
        public override void PreDelete()
        {
            // Children are pre-deleted before the collections are cleared. The collection is then
            // set to null, so later calls must tolerate a null TrendTimeSeriesCollection.
            foreach (var trendTimeSeries in this.TrendTimeSeriesCollection)
            {
                trendTimeSeries.PreDelete();
            }

            this.TrendAxes.Clear();
            this.TrendTimeSeriesCollection.Clear();
            this.GraphicalObjects.Clear();
            this.LegendList.Clear();
            this.TrendTimeSeriesCollection = null;
        }

        /// <summary>
        /// Upon Reset, setting timestamp to 0 so that trend graph redraws
        /// </summary>
        public void ResetTimeStamp()
        {
            // Resetting lastTimeStamp to 0 lets the next data update pass the throttle check in
            // NotifyChangeAndUpdateMaxValue.
            this.lastTimeStamp = 0;
            this.OnPropertyChanged(nameof(this.ResetTimeStamp));
        }

        #endregion Methods

        /// <summary>
        /// Insertionposition Enum to be used while adding points
        /// </summary>
        private enum InsertPosition
        {
            /// <summary>
            /// Indique is to add points to the beginning of the collection
            /// </summary>
            Prepend,

            /// <summary>
            /// Indique is to add points to the end of the collection
            /// </summary>
            Append
        }
    }
}
