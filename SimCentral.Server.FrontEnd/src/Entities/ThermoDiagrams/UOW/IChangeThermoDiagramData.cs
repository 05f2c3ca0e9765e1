/*
 * Base unit-of-work data for thermo diagram changes: graphical string properties, curve labels,
 * fluid type, report option and interval spacing. The BVLE, ternary and extended diagram data
 * interfaces build on it.
 */
using System.Collections.Generic;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.FrontEnd.Entities.ThermoDiagrams.UOW
{
    /// <summary>
    /// IChangeThermoDiagram UOW Data Interface
    /// </summary>
    public interface IChangeThermoDiagramData : IBaseSimulationData
    {
        Dictionary<string, string> GraphicalStringProperties { get; }
        string CurveName { get; }
        string Title { get; }
        string Legend { get; }

        string FluidTypeStr { get; }
        string ReportOption { get; }

        int? IntervalSpacing { get; }
    }
}
