/*
 * Extends ILoader with refreshing connection models from libraries and loading them given a
 * configured-model string.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    public interface IConnectionModelLoader : ILoader
    {
        void RefreshConnectionModelsFromLibraries(ISimulation simulation);
        void LoadConnectionModelsFromLibraries(ISimulation simulation, string configuredModelForConnection);
    }
}
