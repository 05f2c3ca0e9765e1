namespace SimCentral.Thermo.Fluids.Hydrogen
{
    /// <summary>
    /// The hydrogen fluid that a fluid XML chooses (Methods/System); each kind gets its own equation set.
    /// </summary>
    public enum HydrogenType
    {
        Ortho,
        Para,
        Mixture,
        VleMixture
    }
}
