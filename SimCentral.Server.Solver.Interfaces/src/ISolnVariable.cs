namespace SimCentral.Server.Solver.Interfaces
{
    /// <summary>
    /// One variable as the solver sees it.
    /// </summary>
    public interface ISolnVariable
    {
        string Name { get; set; }

        string OriginalName { get; }

        double Value { get; set; }

        bool Fixed { get; set; }

        bool IsParameterType { get; set; }

        bool IsStale();

        Ixvoto.Utilities.Errors.IAnalyzeStatus NotifyStatus { get; set; }

        string PrimaryKey { get; set; }

        SolverVariableType VarTypeAttribute { get; set; }

        string Precision { get; set; }

        SolvedStatusReason SolvedStatus { get; set; }

        bool Fixable { get; set; }

        bool Freeable { get; set; }

        bool ValueChangedAfterConstruction { get; set; }

        string ParameterDataType { get; set; }

        string ParameterEnumValue { get; set; }

        void SetValueAndRestoreDefaultTracking(double newValue);

        /// <summary>
        /// The solver's message on the variable (its tooltip); empty when it has none.
        /// </summary>
        string ErrorMessage { get; }

        int Index { get; set; }

        double MinValue { get; set; }

        double MaxValue { get; set; }

        void SetSolvedStatus(SolvedStatusReason solvedStatusReason, string tooltip);
    }
}
