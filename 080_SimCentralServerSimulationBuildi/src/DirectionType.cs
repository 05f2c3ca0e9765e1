namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    /// <summary>
    /// Direction, such as into or out of a port.
    /// </summary>
    public enum DirectionType
    {
        In,
        Out
    }
}
