namespace SimCentral.Thermo.External.Interfaces
{
    /// <summary>
    /// The temperature unit of a correlation.
    /// </summary>
    public enum TempUnit
    {
        Kelvin,
        K = Kelvin,
        Celcius,
        Farenheit,
        Rankine,
    }
}
