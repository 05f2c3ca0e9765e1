namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// One row of a fluid's thermo data as the thermo data editor shows it (a constant, summary or
    /// temperature-dependent property).
    /// </summary>
    public interface IThermoPropertyData
    {
    }
}
