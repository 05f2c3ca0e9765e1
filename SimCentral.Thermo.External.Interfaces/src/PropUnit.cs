namespace SimCentral.Thermo.External.Interfaces
{
    /// <summary>
    /// The unit of a correlation's property, by the thermo server's unit code (for example 28010, an
    /// enthalpy unit, goes with the heat capacity unit 30010).
    /// </summary>
    public enum PropUnit
    {
        None = 0,
    }
}
