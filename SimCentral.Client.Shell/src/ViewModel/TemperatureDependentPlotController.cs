/*
 * ThermoDiagramController variant that passes its tab control and diagram to the base constructor.
 * It overrides only CreateChartTemplate, which returns a new TemperatureDependentPlotChartTemplate
 * on each call, and inherits everything else.
 */
using SimCentral.Client.ViewModel.ThermoDiagrams;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.View;
using Infragistics.Controls.Charts;
using Infragistics.Windows.Controls;

namespace SimCentral.Client.Shell.ViewModel
{
    public class TemperatureDependentPlotController : ThermoDiagramController
    {
        public TemperatureDependentPlotController(XamTabControl control, IThermoDiagramBase thermoDiagram)
            : base(control, thermoDiagram)
        {
        }

        protected override IThermoDiagramChartTemplate CreateChartTemplate()
        {
            return new TemperatureDependentPlotChartTemplate();
        }
    }
}
