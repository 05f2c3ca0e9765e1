namespace SimCentral.Server.SimulationBuilding.Engineering.Trends
{
    /// <summary>
    /// A variable of a profile item (ProfileVariableItem).
    /// </summary>
    public interface IProfileVariableItem
    {
    }
}
