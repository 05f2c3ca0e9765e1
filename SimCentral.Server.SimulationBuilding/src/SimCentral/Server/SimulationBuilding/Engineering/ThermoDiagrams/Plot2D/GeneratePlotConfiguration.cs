/*
 * Plot title plus a title and two property-name strings for each of the x and y axes; 2D thermo
 * diagrams return arrays of these from GetPlotGeneratorConfiguration.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.ThermoDiagrams.Plot2D
{
    public struct GeneratePlotConfiguration
    {
        public string PlotTitle { get; set; }

        public string XAxisTitle { get; set; }

        public string XProperty { get; set; }

        public string XProperty2 { get; set; }

        public string YAxisTitle { get; set; }

        public string YProperty { get; set; }

        public string YProperty2 { get; set; }
    }
}
