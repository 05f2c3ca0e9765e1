/*
 * Finds a port on a model in a given direction, either by a string-array path or by a RelativeKey.
 * It also finds a parameter on a model by name.
 */
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    public interface ISimObjectLocator
    {
        ModelBase FindPort(ModelBase model, string[] path, DirectionType portDirection);
        ModelBase FindPort(ModelBase model, RelativeKey relativeKey, DirectionType portDirection);
        Parameter FindParameter(ModelBase model, string name);
    }
}
