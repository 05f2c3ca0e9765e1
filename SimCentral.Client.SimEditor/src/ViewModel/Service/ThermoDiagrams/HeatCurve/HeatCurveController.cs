namespace SimCentral.Client.SimEditor.ViewModel.Service.ThermoDiagrams.HeatCurve
{   
    using Client.DataServices.Interfaces;
    using Client.ViewModel.ThermoDiagrams;
    using Client.SimEditor.View;
    using Infragistics.Windows.Controls;

     /// <summary>
     /// Heat Curve controller instance.
     /// </summary>
    public class HeatCurveController : ThermoDiagramController
    {         
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the HeatCurveController class.
        /// </summary>
        /// <param name="xamTabControl">XamTabControl control to be passed to ThermoDiagramController.</param>
        /// <param name="heatCurve">Heat curve object to be passed to ThermoDiagramController.</param> 
        public HeatCurveController(XamTabControl xamTabControl, IHeatCurve heatCurve)
            : base(xamTabControl, heatCurve)
        {
        }
        #endregion

        #region Overriden Methods

        /// <summary>
        /// Returns the chart template for Heat Curve chart.
        /// </summary>
        /// <returns>Returns Object of Type IThermoDiagramChartTemplate</returns>
        protected override IThermoDiagramChartTemplate CreateChartTemplate()
        {
            // A new template is created on each call, so every pane gets its own chart view.
            HeatCurveChartTemplate chartView = new HeatCurveChartTemplate();
            return chartView;
        }
               
        #endregion
    }
}
