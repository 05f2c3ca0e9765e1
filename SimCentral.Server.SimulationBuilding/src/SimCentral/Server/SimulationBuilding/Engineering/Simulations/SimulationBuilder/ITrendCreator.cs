/*
 * Creates a Trend within a flowsheet from a trend XML element and returns it.
 */
using System.Xml.Linq;
using SimCentral.Server.SimulationBuilding.Engineering.Trends;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    public interface ITrendCreator
    {
        Trend CreateTrend(IFlowsheet flowsheet, XElement trendElement);
    }
}
