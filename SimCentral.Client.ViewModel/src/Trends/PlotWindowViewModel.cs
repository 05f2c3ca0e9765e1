namespace SimCentral.Client.ViewModel.Trends
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using Ixvoto.Utilities.ViewModel;
    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>
    /// The base of the trend and profile windows: the plot they show, the view models of its y axes
    /// with the names of the items plotted on each (the axis titles), its y axis bounds and the
    /// monitoring of its values.
    /// </summary>
    public abstract class PlotWindowViewModel : IxvotoViewModelBase, IPlotWindowViewModel
    {
        public const string Left = DataServices.DataModel.Plot.LeftAxis;

        public const string Right = DataServices.DataModel.Plot.RightAxis;

        // The colours new plotted items take in turn.
        private static readonly string[] PlottableItemColors =
        {
            "#FF1F77B4", "#FFFF7F0E", "#FF2CA02C", "#FFD62728", "#FF9467BD",
            "#FF8C564B", "#FFE377C2", "#FF7F7F7F", "#FFBCBD22", "#FF17BECF",
        };

        protected double yAxisMinValue;

        protected double yAxisMaxValue;

        private double secondYAxisMinValue;

        private double secondYAxisMaxValue;

        private double yAxisInterval;

        protected PlotWindowViewModel(IPlot plot, IMonitoringService monitoringService)
        {
            this.Plot = plot;
            this.MonitoringService = monitoringService;
        }

        public IPlot Plot { get; }

        protected IMonitoringService MonitoringService { get; }

        public ObservableCollection<TrendAxisViewModel> Axes { get; } = new ObservableCollection<TrendAxisViewModel>();

        /// <summary>The names of the items plotted on the left axis.</summary>
        public ObservableCollection<string> LeftAxisTitles { get; } = new ObservableCollection<string>();

        /// <summary>The names of the items plotted on the right axis.</summary>
        public ObservableCollection<string> RightAxisTitles { get; } = new ObservableCollection<string>();

        public string LeftAxisTitle => string.Join(", ", this.LeftAxisTitles);

        public string RightAxisTitle => string.Join(", ", this.RightAxisTitles);

        public virtual double YAxisMinValue
        {
            get => this.yAxisMinValue;
            set => this.SetProperty(ref this.yAxisMinValue, value);
        }

        public virtual double YAxisMaxValue
        {
            get => this.yAxisMaxValue;
            set => this.SetProperty(ref this.yAxisMaxValue, value);
        }

        public virtual double SecondYAxisMinValue
        {
            get => this.secondYAxisMinValue;
            set => this.SetProperty(ref this.secondYAxisMinValue, value);
        }

        public virtual double SecondYAxisMaxValue
        {
            get => this.secondYAxisMaxValue;
            set => this.SetProperty(ref this.secondYAxisMaxValue, value);
        }

        public virtual double YAxisInterval
        {
            get => this.yAxisInterval;
            set => this.SetProperty(ref this.yAxisInterval, value);
        }

        public double SecondYAxisInterval => this.GetYaxis(Right)?.Interval ?? 0;

        /// <summary>
        /// The colour of the plot's n-th item (counted from 1).
        /// </summary>
        public static string NextPlottableItemColor(int itemNumber) => PlottableItemColors[Math.Max(itemNumber - 1, 0) % PlottableItemColors.Length];

        public TrendAxisViewModel GetYaxis(string axisName) => this.Axes.FirstOrDefault(a => a.AxisName == axisName);

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Adds view models for the plot's axes that have none yet.
        /// </summary>
        protected void PopulateTrendAxis()
        {
            foreach (var axis in this.Plot.TrendAxes.Where(a => this.Axes.All(vm => vm.TrendAxis != a)).ToList())
            {
                this.AddAxisViewmodel(axis);
            }
        }

        protected void AddAxisViewmodel(ITrendAxis axis)
        {
            var axisViewModel = new TrendAxisViewModel(axis);
            this.Axes.Add(axisViewModel);
            PropertyChangedEventManager.AddHandler(axisViewModel, this.AxisViewModelPropertyChanged, string.Empty);
        }

        protected void RemoveAxisViewmodel(ITrendAxis axis)
        {
            var axisViewModel = this.Axes.FirstOrDefault(vm => vm.TrendAxis == axis);
            if (axisViewModel != null)
            {
                PropertyChangedEventManager.RemoveHandler(axisViewModel, this.AxisViewModelPropertyChanged, string.Empty);
                axisViewModel.Cleanup();
                this.Axes.Remove(axisViewModel);
            }
        }

        /// <summary>
        /// Puts an item's name in the titles of the axis it is plotted on.
        /// </summary>
        protected void AddToAxisTitlesList(IPlottableItemViewModel item)
        {
            var titles = item.Axis == Right ? this.RightAxisTitles : this.LeftAxisTitles;
            if (!string.IsNullOrEmpty(item.Name) && !titles.Contains(item.Name))
            {
                titles.Add(item.Name);
                this.OnAxisTitlesChanged();
            }
        }

        /// <summary>
        /// Takes a series' name out of the axis titles.
        /// </summary>
        protected void RemoveFromAxisTitlesList(IPlotPointSeries series)
        {
            if (this.LeftAxisTitles.Remove(series.PlottableItemName) | this.RightAxisTitles.Remove(series.PlottableItemName))
            {
                this.OnAxisTitlesChanged();
            }
        }

        /// <summary>
        /// Moves an item's name to the titles of the axis it is now plotted on.
        /// </summary>
        protected void AdjustYaxisTitles(IPlottableItemViewModel item)
        {
            this.LeftAxisTitles.Remove(item.Name);
            this.RightAxisTitles.Remove(item.Name);
            this.AddToAxisTitlesList(item);
            this.OnAxisTitlesChanged();
        }

        protected virtual void Dispose(bool disposing)
        {
            foreach (var axisViewModel in this.Axes)
            {
                PropertyChangedEventManager.RemoveHandler(axisViewModel, this.AxisViewModelPropertyChanged, string.Empty);
                axisViewModel.Cleanup();
            }
        }

        protected virtual void AxisViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        protected abstract void SetYAxisBoundaries(bool isSteadyMode);

        private void OnAxisTitlesChanged()
        {
            this.OnPropertyChanged(nameof(this.LeftAxisTitle));
            this.OnPropertyChanged(nameof(this.RightAxisTitle));
        }
    }
}
