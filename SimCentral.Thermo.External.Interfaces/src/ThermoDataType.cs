namespace SimCentral.Thermo.External.Interfaces
{
    /// <summary>
    /// The data type of a cell of the thermo data editor.
    /// </summary>
    public enum ThermoDataType
    {
        Double,
        Int,
        String,
        Char,
        Real,
        PropUnit,
    }
}
