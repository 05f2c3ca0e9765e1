namespace SimCentral.Client.ViewModel.ThermoDiagrams
{
    /// <summary>
    /// The view a thermo diagram controller shows in its tab: its chart, drawn through the chart controller.
    /// </summary>
    public interface IThermoDiagramChartTemplate
    {
        ChartController ChartControl { get; }
    }
}
