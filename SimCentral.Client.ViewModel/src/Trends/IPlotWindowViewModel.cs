namespace SimCentral.Client.ViewModel.Trends
{
    using System;
    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>The view model of a trend or profile window, as the plot panes hold it.</summary>
    public interface IPlotWindowViewModel : IDisposable
    {
        IPlot Plot { get; }
    }
}
