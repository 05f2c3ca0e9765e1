/*
 * Diagram calculator contract: a support check, a bool-returning Calculate that takes a
 * caller-supplied list of curve results, and an error message.
 */
using SimCentral.Server.LibraryManagement.Interfaces;
using SolutionEngine.SolutionEngine;
using System.Collections.Generic;

namespace SimCentral.Server.SimulationBuilding.Interfaces;

public interface IThermoDiagram
{
    bool CanSupportDiagram();
    bool Calculate(IFluidType fluid, string specification, List<ICurveResult> curveResult);

    string ErrorMessage { get; }

}
