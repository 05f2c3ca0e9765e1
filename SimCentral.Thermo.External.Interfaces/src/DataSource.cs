namespace SimCentral.Thermo.External.Interfaces
{
    /// <summary>
    /// Where the thermo server took a value of a method's data from.
    /// </summary>
    public enum DataSource
    {
        Missing,
        Library,
        User,
    }
}
