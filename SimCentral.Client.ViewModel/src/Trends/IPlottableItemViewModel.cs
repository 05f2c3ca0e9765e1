namespace SimCentral.Client.ViewModel.Trends
{
    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>
    /// A row of a trend or profile window: the series it plots, its name and the axis it is on.
    /// </summary>
    public interface IPlottableItemViewModel
    {
        IPlotPointSeries PlotPointSeries { get; }

        string Name { get; }

        string Axis { get; }
    }
}
