namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>
    /// Where a heat curve's or phase envelope's fluid comes from. The numbers are the server's (the
    /// editors send the basis as its number). The editors' names stand for the stream connections:
    /// a phase envelope's connection name and a heat curve's starting and ending connection names are
    /// edited under it, and the server takes a dropped fluid type only when the fluid is not the
    /// connections'.
    /// </summary>
    public enum ConfigurationBasis
    {
        NotSet = -1,
        FluidType,
        Connection,
        SpecifyInHeatCurve,
        DownToPinchTemperature,
        UserDefined = Connection,
        IntervalBound = Connection,
        FluidChange = Connection
    }
}
