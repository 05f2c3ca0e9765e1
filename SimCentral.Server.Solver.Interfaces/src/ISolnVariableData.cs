namespace SimCentral.Server.Solver.Interfaces
{
    /// <summary>
    /// The model's data of a variable that the solver reads and sets.
    /// </summary>
    public interface ISolnVariableData
    {
        bool IsSpecified { get; set; }

        double Value { get; }

        /// <summary>
        /// Stores a value the solver found.
        /// </summary>
        void SolverSetValue(double newValue);

        void SetError(SolutionEngineErrorState solutionEngineError);
    }
}
