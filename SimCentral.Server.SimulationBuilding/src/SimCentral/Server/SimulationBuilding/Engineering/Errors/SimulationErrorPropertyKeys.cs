namespace SimCentral.Server.SimulationBuilding.Engineering.Errors
{
    /// <summary>
    /// The names under which the main flowsheet reports simulation-wide errors to the clients (used with nameof).
    /// </summary>
    public enum SimulationErrorPropertyKeys
    {
        NotSolved,
        RequiredError,
        SpecificationError,
        UndoRedoSolveError,
        UndoRedoSpecError,
        ExtendedManualModeInconclusive,
        DynamicsNextStepFails
    }
}
