namespace SimCentral.Server.Solver.Interfaces
{
    /// <summary>
    /// Equations against unknowns of a block.
    /// </summary>
    public enum SquareStatus
    {
        NotYetSet = 0,
        Square,
        NotSquare,
        Overspecified,
        Underspecified,
        DependentOverSpecified
    }
}
