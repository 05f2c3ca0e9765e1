/*
 * Code-behind for the case study plot; when constructed, it wraps the chart from its
 * CaseStudyChartTemplate in a ChartController.
 */
using System.Windows.Controls;

namespace SimCentral.Client.View.CaseStudy
{
    using SimCentral.Client.ViewModel.ThermoDiagrams;

    /// <summary>
    /// Interaction logic for CaseStudyPlotView.xaml
    /// </summary>
    public partial class CaseStudyPlotView : UserControl
    {
        public CaseStudyPlotView()
        {
            this.InitializeComponent();

            // Must follow InitializeComponent, which creates CaseStudyChartTemplate.
            this.ChartControl = new ChartController(this.CaseStudyChartTemplate.XamDataChart, this.CaseStudyChartTemplate.Resources);
        }

        public ChartController ChartControl { get; }
    }
}
