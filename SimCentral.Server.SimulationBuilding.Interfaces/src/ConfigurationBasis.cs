namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    /// <summary>
    /// Whether a configuration is based on the fluid type or on the connection.
    /// </summary>
    public enum ConfigurationBasis
    {
        /// <summary>No basis chosen (a heat curve writes its basis only when one is set).</summary>
        NotSet = -1,

        FluidType,
        Connection,

        /// <summary>The heat curve's own specifications.</summary>
        SpecifyInHeatCurve,

        /// <summary>The heat curve runs down to the pinch temperature of the streams.</summary>
        DownToPinchTemperature,

        /// <summary>A diagram standing alone on its fluid type's default template (the names the
        /// phase envelope uses for FluidType).</summary>
        Standalone = FluidType,
        FluidTypeDefaultTemplate = FluidType,

        /// <summary>The name the thermo diagrams' connection handling uses for Connection.</summary>
        Connections = Connection
    }
}
