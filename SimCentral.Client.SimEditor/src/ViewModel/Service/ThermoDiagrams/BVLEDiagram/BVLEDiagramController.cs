/*
 * Supplies the chart template for BVLE diagrams: the constructor passes the tab control and
 * diagram to the base controller unchanged, and the only override chooses the BVLE template.
 */
using Infragistics.Windows.Controls;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.SimEditor.View;
using SimCentral.Client.Utilities;
using SimCentral.Client.ViewModel.ThermoDiagrams;

namespace SimCentral.Client.SimEditor.ViewModel.Service.ThermoDiagrams.BVLEDiagram
{
    public class BVLEDiagramController : ThermoDiagramController
    {
        public BVLEDiagramController(XamTabControl control, IBVLEDiagram bvleDiagram) : base(control, bvleDiagram)
        {

        }

        /// <summary>
        /// Builds a new template instance each time it is invoked.
        /// </summary>
        protected override IThermoDiagramChartTemplate CreateChartTemplate()
        {
            return new BVLEDiagramChartTemplate();
        }
    }
}
