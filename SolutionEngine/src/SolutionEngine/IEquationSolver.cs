namespace SolutionEngine.SolutionEngine
{
    /// <summary>
    /// A Newton solver of one block, whose limits Continuation adjusts while stepping.
    /// </summary>
    public interface IEquationSolver
    {
        bool GetFailFast();

        void SetMaxIterations(int newIterations);
    }
}
