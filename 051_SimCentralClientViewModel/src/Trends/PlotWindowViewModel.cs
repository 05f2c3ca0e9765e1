namespace SimCentral.Client.ViewModel.Trends
{
    using System;
    using System.ComponentModel;
    using Ixvoto.Utilities.ViewModel;
    using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>
    /// The base of the trend and profile windows: the plot they show, its y axis bounds and the
    /// monitoring of its values.
    /// </summary>
    public abstract class PlotWindowViewModel : IxvotoViewModelBase, IDisposable
    {
        protected PlotWindowViewModel(IPlot plot, IMonitoringService monitoringService)
        {
            this.Plot = plot;
            this.MonitoringService = monitoringService;
        }

        public IPlot Plot { get; }

        protected IMonitoringService MonitoringService { get; }

        public virtual double YAxisMinValue { get; set; }

        public virtual double YAxisMaxValue { get; set; }

        public virtual double YAxisInterval { get; set; }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        protected virtual void AxisViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        protected abstract void SetYAxisBoundaries(bool isSteadyMode);
    }
}
