/*
 * Wraps the chart template defined in XAML and exposes a ChartController built over its
 * XamDataChart and resources.
 */
namespace SimCentral.Client.SimEditor.View
{
	using System.Diagnostics.CodeAnalysis;
	using Infragistics.Controls.Charts;
	using SimCentral.Client.ViewModel.ThermoDiagrams;
	using System.Windows;
	using System.Windows.Controls;

	/// <summary>
	/// Interaction logic for HeatCurveChartTemplate.xaml
	/// </summary>
	public partial class HeatCurveChartTemplate : UserControl, IThermoDiagramChartTemplate
	{
		public ChartController ChartControl { get; private set; }

		public HeatCurveChartTemplate()
		{
			this.InitializeComponent();
			// Must follow InitializeComponent, because the nested template and its chart exist
			// only after it.
			this.ChartControl = new ChartController(this.ThermoDiagramChartTemplate.XamDataChart, this.ThermoDiagramChartTemplate.Resources);
		}
	}
}
