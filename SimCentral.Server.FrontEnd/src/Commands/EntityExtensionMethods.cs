/*
 * Finds a simulation by using the entity's own handle key as the simulation id; the result is
 * whatever FindSimulation returns for that key.
 */
using SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Managers;

namespace SimCentral.Server.FrontEnd.Commands
{
    public static class EntityExtensionMethods
    {
        public static ISimulation GetSimulation(this Entity updatedEntity, ISimulationManager simulationManager)
        {
            long key = updatedEntity.Handle.Key.GetLong();
            return simulationManager.FindSimulation(key);
        }
    }
}
