namespace Ixvoto.Utilities.Errors
{
    /// <summary>
    /// Error and warning states for a case study; it has the same kinds of states as
    /// OptimizationSetErrorType, without an objective-function error.
    /// </summary>
    public enum CaseStudyErrorType
    {
        NoError,
        VariablesError,
        VariablesWarning,
        Stale,
        StaleError,
        InputError,
        SolverError,
        RunStale,

        VariableParamInformation,

        // The client's names for these errors.
        Error = VariablesError,
        Warning = VariablesWarning,
        VariableParamError = VariablesError,
        VariableParamWarning = VariablesWarning,
        ParserError = InputError
    }

    public enum ModelErrorType
    {
        /// <summary>
        /// The no error
        /// </summary>
        NoError,
        /// <summary>
        /// The input error
        /// </summary>
        InputError,
        /// <summary>
        /// The not solved
        /// </summary>
        NotSolved,
        /// <summary>
        /// The stale
        /// </summary>
        Stale,
        /// <summary>
        /// The input warning
        /// </summary>
        InputWarning,
        /// <summary>
        /// The thermo warning
        /// </summary>
        ThermoWarning,
        /// <summary>
        /// The disconnected
        /// </summary>
        Disconnected,
        /// <summary>
        /// The custom error
        /// </summary>
        CustomError,
        /// <summary>
        /// The custom warning
        /// </summary>
        CustomWarning,
        /// <summary>
        /// These members have no summaries; each names a fluid, curve or model type that was not
        /// propagated.
        /// </summary>
        UnPropagatedFluidTypeError,
        UnPropagatedCurveTypeError,
        UnPropagatedModelTypeError,
        CanNotDetermineData,
        Connection,
        Error,
        ExternalDllInterfaceHasErrors,
        Input,
        Model,
        Submodel,
        Warning,

        Information,
        Fatal,
        Notification,
        SpecificationsError,
        SimulationError,
        PropValReadFailure,
        NoAccessError,
        FailedToRunError,
        CheckSolveError,

        // Errors the client's views tell apart (model links, connectors whose port's library was
        // deleted, equations, parameters and variables).
        Tracking,
        PrimaryKeyNotFound,
        NotLinked,
        OrphanChild,
        Unknown,
        ConnectorFromPortLibraryDeleted,
        ConnectorToPortLibraryDeleted,
        SecondConnectorFromPortLibraryDeleted,
        SecondConnectorToPortLibraryDeleted,
        Syntax,
        RangeError,
        EmptyParameter,
        ErrorWithVariable,
        RequiredNotSet,
        OutOfRange,
        SourceSubmodel,
        SolvedWithWarning,
        ParameterError,
        OutOfRangeError,
        CorrelationWarning,

        // The server's name for the error the client's model badge shows as not solved.
        SolverError = NotSolved,

        // The client's names for these errors.
        None = NoError,
        INPUT = InputError,
        INPUT_WARNING = InputWarning,
        NOT_SOLVED = NotSolved,
        Valid = NoError,
        Info = Information,
        InputWarn = InputWarning,
        ThermoWarn = ThermoWarning,
        StaleModelError = Stale,
        FlowsheetDisconnectWarn = Disconnected,
        CustomMessageError = CustomError,
        CustomMessageWarning = CustomWarning,
        UnPropagatedFluidType = UnPropagatedFluidTypeError,
        UnPropagatedCurveType = UnPropagatedCurveTypeError,
        UnPropagatedModelType = UnPropagatedModelTypeError
    }

    public enum OptimizationSetErrorType
    {
        /// <summary>
        /// The no error
        /// </summary>
        NoError,
        /// <summary>
        /// The objective function error
        /// </summary>
        ObjectiveFunctionError,
        /// <summary>
        /// The variables error
        /// </summary>
        VariablesError,
        /// <summary>
        /// The variables warning
        /// </summary>
        VariablesWarning,
        /// <summary>
        /// Optimization set is stale
        /// </summary>
        Stale,
        /// <summary>
        /// Optimization set is stale with an error
        /// </summary>
        StaleError,
        /// <summary>
        /// The input error
        /// </summary>
        InputError,
        /// <summary>
        /// The solver error
        /// </summary>
        SolverError,
        Error,
        Warning,
        RunError,
        RunWarning,
        RunStale,

        // The client's names for these errors.
        Parser = ObjectiveFunctionError,
        VariablesDomainError = VariablesError,
        VariablesDomainWarning = VariablesWarning,
        OptimizerParserError = InputError,
        OptimizerStaleError = StaleError,
        OptimizerSolverError = SolverError
    }

    /// <summary>
    /// Describes an object for status analysis and pushes its error state up to the owning object.
    /// </summary>
    public interface IAnalyzeStatus
    {
        string GetObjectDescription();

        void SetErrorStatusOnOwner();

        string GetOwnerName();
    }
}
