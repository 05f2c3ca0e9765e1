namespace SimCentral.Thermo.External.Interfaces
{
    /// <summary>
    /// The thermo server's assay processing of one assay.
    /// </summary>
    public interface IThermoAssayData
    {
    }
}
