namespace SimCentral.Server.SimulationBuilding.Interfaces;

/// <summary>
/// Defines the interface for a factory that generates templated simulations.
/// </summary>
public interface ITemplatedSimulationGenerator
{
    /// <summary>
    /// Creates a new simulation using the specified template ID and name.
    /// </summary>
    /// <param name="creator">The creator for the new simulation.</param>
    /// <param name="templateId">The ID of the simulation template to use.</param>
    /// <param name="name">The name for the new simulation.</param>
    /// <returns>The newly created simulation.</returns>
    ISimulationInternal CreateSimulation(string creator, string templateId, string name);
}
