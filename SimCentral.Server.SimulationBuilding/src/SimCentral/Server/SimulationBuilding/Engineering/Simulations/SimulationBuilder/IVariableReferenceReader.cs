/*
 * Creates a variable reference on a model from a variable-reference XML element.
 */
using System.Xml.Linq;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    public interface IVariableReferenceReader
    {
        void CreateVariableReference(IModelBase model, XElement varRefXElement);
    }
}
