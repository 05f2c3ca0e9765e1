namespace SimCentral.Thermo.Fluids.Hydrogen
{
    /// <summary>
    /// Single-phase region of a state; the two-phase region has no member because its equations are
    /// written separately.
    /// </summary>
    public enum Region
    {
        Vapor,
        Liquid,
        SuperCritical
    }
}
