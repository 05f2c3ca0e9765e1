namespace SimCentral.Thermo.External.Interfaces
{
    /// <summary>
    /// What a query of a fluid's thermo data returns: the property list only, empty lists, the
    /// component table with its columns (all properties), or the overlay of constants on a plot.
    /// </summary>
    public enum QueryTypeProperties
    {
        None,
        PropertyListOnly,
        NoContents,
        CompoundPropertyData,
        Temperature = CompoundPropertyData,
        ViewByAllProperties = CompoundPropertyData,
        Overlay,
    }
}
