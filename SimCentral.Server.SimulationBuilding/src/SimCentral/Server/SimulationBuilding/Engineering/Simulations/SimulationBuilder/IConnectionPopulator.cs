/*
 * Populates variable connections for a flowsheet. The single method takes the concrete ModelBase
 * type.
 */
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    public interface IConnectionPopulator 
    {
        void PopulateVariableConnections(ModelBase flowsheet);
    }
}
