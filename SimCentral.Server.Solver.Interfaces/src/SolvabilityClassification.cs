namespace SimCentral.Server.Solver.Interfaces
{
    /// <summary>
    /// How a block is solved. Open, Closed and Torn are the short names of the general, closed-form and
    /// tear classes.
    /// </summary>
    public enum SolvabilityClassification
    {
        NotYetSet = 0,
        GeneralSolvable = 1,
        Open = GeneralSolvable,
        ClosedFormSolvable = 2,
        ClosedForm = ClosedFormSolvable,
        Closed = ClosedFormSolvable,
        TearSolvable = 3,
        Torn = TearSolvable,
        IsTorn = TearSolvable,
        NonSolvableParent = 4
    }
}
