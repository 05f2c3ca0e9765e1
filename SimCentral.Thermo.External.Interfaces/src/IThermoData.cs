namespace SimCentral.Thermo.External.Interfaces
{
    /// <summary>
    /// The thermo server's data of one fluid (methods, component and correlation data) that the
    /// thermo data editor reads.
    /// </summary>
    public interface IThermoData
    {
    }
}
