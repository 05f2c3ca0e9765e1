namespace SimCentral.Server.SimulationBuilding.Engineering.Connections
{
    /// <summary>
    /// What a connection joins; its name is the connection's type ("Variable" or "Parameter").
    /// </summary>
    public enum VariableTypes
    {
        Variable,
        Parameter,
    }
}
