namespace SimCentral.Server.SimulationBuilding.Engineering.Variables
{
    /// <summary>
    /// The state a variable instance shares with the variables connected to it (VariableState): value, limits, specification and solved status.
    /// </summary>
    public interface IVariableState
    {
    }
}
