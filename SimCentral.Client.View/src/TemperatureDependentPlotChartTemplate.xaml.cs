using System.Windows.Controls;
using SimCentral.Client.ViewModel.ThermoDiagrams;

namespace SimCentral.Client.View
{
    /// <summary>
    /// The chart of a fluid's temperature-dependent properties (047's temperature-dependent plot controller
    /// shows it): the thermo diagrams' chart, drawn through its chart controller.
    /// </summary>
    public partial class TemperatureDependentPlotChartTemplate : UserControl, IThermoDiagramChartTemplate
    {
        public TemperatureDependentPlotChartTemplate()
        {
            InitializeComponent();
            ChartControl = new ChartController(ThermoDiagramChartTemplate.XamDataChart, ThermoDiagramChartTemplate.Resources);
        }

        public ChartController ChartControl { get; }
    }
}
