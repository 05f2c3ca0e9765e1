/*
 * Builds an IEquation from an equation XML element in the context of an internal flowsheet.
 */
using System.Xml.Linq;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    public interface IEquationLoader
    {
        IEquation LoadEquation(IInternalFlowsheet flowsheet, XElement equationElement);
    }
}
