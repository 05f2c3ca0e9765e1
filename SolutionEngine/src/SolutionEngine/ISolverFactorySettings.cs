namespace SolutionEngine.SolutionEngine
{
    /// <summary>
    /// The settings that the linear solver factories read when asked for a linear solver.
    /// </summary>
    public interface ISolverFactorySettings
    {
        SparseLinearSolverOption LinearAlgebraType { get; }

        double DropTinyJacobianValues { get; }
    }
}
