/*
 * Lists the incremental solve choices: None or Algorithm2.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations
{
    public enum IncrementalSolveOption
    {
        None,
        Algorithm2
    }
}
