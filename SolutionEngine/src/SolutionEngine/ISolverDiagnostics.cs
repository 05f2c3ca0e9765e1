namespace SolutionEngine.SolutionEngine
{
    /// <summary>
    /// What a block solver tells about its last solve: iteration count and the error messages of
    /// its equations and variables.
    /// </summary>
    public interface ISolverDiagnostics
    {
        int IterationCount { get; }

        string ModelErrorMessage { get; }

        string GetEquationErrorMessage(int localEquationIndex);

        string GetVariableErrorMessage(int localVariableIndex);

        bool HasVariableBound(int localVariableIndex);

        string GetMessageForIterationHistory();
    }
}
