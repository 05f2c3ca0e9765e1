/*
 * Creates and loads fluid types for models. It offers Start and a wait until fluid types are
 * loaded for all models.
 */
using System.Collections.Concurrent;
using SimCentral.Server.SimulationBuilding.Engineering.Models;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    public interface IFluidTypeLoader
    {
        void CreateFluidType(ModelBase model);
        void LoadFluidType(ISimulation simulation, ModelBase model);
        void WaitForFluidTypeLoadedForAllModels();
        void Start();
    }
}
