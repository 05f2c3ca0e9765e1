/*
 * Creates a shape on a model from a shape XML element.
 */
using System.Xml.Linq;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    public interface IShapeReader
    {
        void CreateShape(IModelBase model, XElement shapeXElement);
    }
}
