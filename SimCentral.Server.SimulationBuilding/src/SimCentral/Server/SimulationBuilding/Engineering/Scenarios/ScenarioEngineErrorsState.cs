namespace SimCentral.Server.SimulationBuilding.Engineering
{
    /// <summary>
    /// The outcome of parsing or running one scenario command. A state that is also a solver error
    /// state has that state's value, so that LeafErrorState hands it on to the solver's error flags;
    /// the others clear them. A parse outcome is the solver's ParserError (an error) or Stale (a warning).
    /// </summary>
    public enum ScenarioEngineErrorsState
    {
        NoError = 0,
        NoErrors = NoError,

        /// <summary>The solve that the command ran failed (the solver's SolverError).</summary>
        SolverError = 8,

        /// <summary>A command's expression or arguments are wrong.</summary>
        Error = 16,

        /// <summary>The command itself or the number of its arguments is wrong.</summary>
        InvalidCommandError = 16,

        /// <summary>The flowsheet object (variable, parameter, snapshot, scenario) the command names does not exist.</summary>
        MissingFlowsheetSimulationObject = 4,

        /// <summary>The command ran but did not do what it asked (value, mode or snapshot not as requested): the solver's SolverError.</summary>
        SemanticTestError = 8,

        /// <summary>A variable the command's condition names is not found (a warning, as a missing object).</summary>
        VariableError = 4,

        /// <summary>The command's input is wrong at run time (its variable or unit is not found): the solver's ParserError.</summary>
        InputError = 16,

        /// <summary>The solution the command reached has errors (marks the command's input error).</summary>
        SolutionError = 16384,
    }
}
