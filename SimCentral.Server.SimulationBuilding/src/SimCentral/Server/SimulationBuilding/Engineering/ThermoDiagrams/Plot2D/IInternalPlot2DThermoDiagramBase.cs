/*
 * Adds to the internal thermo diagram contract a method that returns the plot generator
 * configurations as an array.
 */
using Ixvoto.Utilities.Saving;
using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.Shared.Plot2D;

namespace SimCentral.Server.SimulationBuilding.Engineering.ThermoDiagrams.Plot2D
{
    public interface IInternalPlot2DThermoDiagramBase : IInternalThermoDiagramBase
    {
        GeneratePlotConfiguration[] GetPlotGeneratorConfiguration();
    }
}
