namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    /// <summary>
    /// Whether a configuration is based on the fluid type or on the connection.
    /// </summary>
    public enum ConfigurationBasis
    {
        FluidType,
        Connection
    }
}
