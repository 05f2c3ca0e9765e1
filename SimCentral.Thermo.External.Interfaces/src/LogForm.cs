namespace SimCentral.Thermo.External.Interfaces
{
    /// <summary>
    /// The log basis of a correlation (natural or decimal) where the correlation offers one.
    /// </summary>
    public enum LogForm
    {
        Unavailable,
    }
}
