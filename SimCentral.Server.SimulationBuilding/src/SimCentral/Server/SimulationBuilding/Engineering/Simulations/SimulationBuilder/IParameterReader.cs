/*
 * Reads parameter data from XML elements: the name, the type string, type assignment onto a
 * parameter, and properties given an array index name, the simulation and an optional model.
 */
using System.Xml.Linq;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    public interface IParameterReader
    {
        string GetParameterName(XElement parameterElement);
        void AddTypeToParameter(IParameterInstance parameter, XElement parameterElement);

        void LoadParameterProperties(IInternalParameterInstance parameter, XElement parameterElement, string arrayIndexName,
            ISimulationInternal sim, IModelInstance? model);

        string GetParameterType(XElement parameterElement);
    }
}
