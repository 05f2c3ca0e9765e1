namespace SimCentral.Thermo.External.Interfaces
{
    /// <summary>
    /// The basis of a correlation's property (per mole, ...).
    /// </summary>
    public enum PropBasis
    {
        None,
        Mole,
    }
}
