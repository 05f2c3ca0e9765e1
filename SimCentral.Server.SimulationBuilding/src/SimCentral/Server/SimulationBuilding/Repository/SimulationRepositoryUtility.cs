using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.Utilities.Repository;

namespace SimCentral.Server.SimulationBuilding.Repository
{
    /// <summary>
    /// The record the simulation repository keeps of a simulation: its name, creator, dates and
    /// description, taken as they stand when it is saved.
    /// </summary>
    public static class SimulationRepositoryUtility
    {
        public static ISimulationProperties GetMetadata(ISimObject simulation)
        {
            var properties = (ISimulationProperties)simulation;
            return new SimulationProperties(properties.Name, properties.Creator, properties.Created)
            {
                Modified = properties.Modified,
                Description = properties.Description
            };
        }
    }
}
