namespace SolutionEngine.SolutionEngine
{
    /// <summary>
    /// The linear algebra a linear solver factory is asked for.
    /// </summary>
    public enum SparseLinearSolverOption
    {
        Crout,
        Eigen,
        Mkl
    }
}
