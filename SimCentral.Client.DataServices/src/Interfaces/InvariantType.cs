namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>Whether a parameter may change after the simulation is built.</summary>
    public enum InvariantType
    {
        None,
        Invariant,
        Revertible
    }
}
