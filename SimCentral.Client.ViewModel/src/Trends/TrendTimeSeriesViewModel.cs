namespace SimCentral.Client.ViewModel.Trends
{
    using System.ComponentModel;
    using Ixvoto.Utilities.ViewModel;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.Shared.Helpers;

    /// <summary>
    /// A row of the trend window: one time series of the trend, the variable it plots (relative to
    /// the trend's flowsheet), its colour and description, and the time units its points are shown
    /// in. The series' own property changes are passed on under their names.
    /// </summary>
    public class TrendTimeSeriesViewModel : IxvotoViewModelBase, IPlottableItemViewModel
    {
        private string selectedTimeUnit;

        private string seriesColor;

        private string description;

        public TrendTimeSeriesViewModel(ISimulation simulation, ITrendTimeSeries trendTimeSeries)
        {
            this.Simulation = simulation;
            this.TrendTimeSeries = trendTimeSeries;
            PropertyChangedEventManager.AddHandler(trendTimeSeries, this.TrendTimeSeriesPropertyChanged, string.Empty);
        }

        public ISimulation Simulation { get; }

        public ITrendTimeSeries TrendTimeSeries { get; }

        public IPlotPointSeries PlotPointSeries => this.TrendTimeSeries;

        public string Name => this.TrendTimeSeries.VariablePrimaryKey;

        public string Axis => this.TrendTimeSeries.Axis;

        /// <summary>The plotted variable's path relative to the trend's flowsheet.</summary>
        public string SelectedVariableName
        {
            get
            {
                var flowsheet = this.TrendTimeSeries.Owner?.Owner;
                return flowsheet == null ? this.Name : this.Name.GetRelativePathToFlowsheet(flowsheet);
            }
        }

        public bool IsUnitsSetByUser => this.TrendTimeSeries.IsUnitsSetByUser;

        public string TimeInternalUnit { get; set; }

        public string TimeVariableGuiVarType { get; set; }

        public string SelectedTimeUnit
        {
            get => this.selectedTimeUnit;
            set
            {
                this.TrendTimeSeries.SelectedTimeUnit = value;
                this.SetProperty(ref this.selectedTimeUnit, value);
            }
        }

        public string SeriesColor
        {
            get => this.seriesColor;
            set => this.SetProperty(ref this.seriesColor, value);
        }

        public string Description
        {
            get => this.description;
            set => this.SetProperty(ref this.description, value);
        }

        public void Cleanup()
        {
            PropertyChangedEventManager.RemoveHandler(this.TrendTimeSeries, this.TrendTimeSeriesPropertyChanged, string.Empty);
            this.CleanUp();
        }

        private void TrendTimeSeriesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ITrendTimeSeries.SeriesColor))
            {
                this.SeriesColor = this.TrendTimeSeries.SeriesColor;
            }

            this.OnPropertyChanged(e.PropertyName);
        }
    }
}
