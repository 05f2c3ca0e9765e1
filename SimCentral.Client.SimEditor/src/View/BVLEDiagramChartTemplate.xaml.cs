namespace SimCentral.Client.SimEditor.View
{
	using System.Windows.Controls;
	using SimCentral.Client.ViewModel.ThermoDiagrams;

	/// <summary>
	/// The BVLE diagram's chart (the one BVLEDiagramController shows in its tab): 050's thermo-diagram chart,
	/// drawn through a chart controller.
	/// </summary>
	public partial class BVLEDiagramChartTemplate : UserControl, IThermoDiagramChartTemplate
	{
		public ChartController ChartControl { get; private set; }

		public BVLEDiagramChartTemplate()
		{
			this.InitializeComponent();
			this.ChartControl = new ChartController(this.ThermoDiagramChartTemplate.XamDataChart, this.ThermoDiagramChartTemplate.Resources);
		}
	}
}
