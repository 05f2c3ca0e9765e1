/*
 * Heat curve operations used by the rest of the simulation: switching the configuration mode,
 * exporting the dat text, and refreshing from upstream connections.
 */
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.Shared.Plot2D;
using SolutionEngine;
using System.IO;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    public interface IHeatCurve : ICanvasGraphicalObject
    {
        ConfigurationBasis ConfigurationBasis { get; set; }

        Stream GenerateDatFormat();

        void UpdateConnections();
    }
}
