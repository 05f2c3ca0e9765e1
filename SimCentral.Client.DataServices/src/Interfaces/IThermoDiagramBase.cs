namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>
    /// What a thermodynamic diagram's chart shows (a flowsheet's diagrams, a fluid's temperature-dependent
    /// properties): its plot, as the plot engine writes it.
    /// </summary>
    public interface IThermoDiagramBase
    {
        /// <summary>The charts to draw: each with its configuration, series and single points.</summary>
        Newtonsoft.Json.Linq.JArray PlotData { get; }
    }
}
