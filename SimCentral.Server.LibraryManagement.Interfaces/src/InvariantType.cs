namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// Whether a parameter keeps its value during a solve: not (None), always (Invariant), until
    /// the user adjusts it (Revertible), or as a variable.
    /// </summary>
    public enum InvariantType
    {
        None,
        NotDefined = None,
        Normal = None,
        Invariant,
        InvariantAtSolution = Invariant,
        UserDefined = Invariant,
        Revertible,
        InvariantUntilAdjusted = Revertible,
        Variable,
    }
}
