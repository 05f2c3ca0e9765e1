/*
 * Creates trends from a model XML element in the main flowsheet, and loads trend graphic data onto
 * a model.
 */
using System.Xml.Linq;
using SimCentral.Server.SimulationBuilding.Engineering.Trends;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    public interface ITrendLoader
    {
        Trend CreateTrends(IFlowsheet mainFlowsheet, XElement modelXElement);
        void LoadTrendGraphicData(IModelBase model, XElement graphicalDataElement);
    }
}
