/*
 * Loads a table into a flowsheet from a table XML element.
 */
using System.Xml.Linq;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    public interface ITableLoader
    {
        void LoadTable(IFlowsheet flowsheet, XElement tableElement);
    }
}
