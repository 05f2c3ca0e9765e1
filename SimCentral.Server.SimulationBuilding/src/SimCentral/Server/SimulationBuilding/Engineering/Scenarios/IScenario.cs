using System.Collections.Generic;
using SimCentral.Server.SimulationBuilding.Interfaces;
using JetBrains.Annotations;
using Ixvoto.Utilities.Saving;
using Newtonsoft.Json;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Managers;
using System;
using NewCode;

namespace SimCentral.Server.SimulationBuilding.Engineering.Scenarios
{
    /// <summary>
    /// A scripted scenario: a list of commands run, or recorded, against the simulation, along with
    /// its run state and error message.
    /// </summary>
    public interface IScenario : ISimObject, IErrorReport
    {
        /// <summary>Returns the next unique sequence ID for a scenario command</summary>
        /// <returns>The next sequence ID</returns>
        int NextUniqueId();
        string ErrorMessage { get; }
        /// <summary>
        /// Commands are run in sequence-id order; see ResetCommandBySequenceId before running again
        /// after the list changes.
        /// </summary>
        List<ScenarioCommand> Commands { get; }

        /// <summary>
        /// RunState is a flags enum, but several of its values share bits, so test them by equality
        /// rather than with HasFlag.
        /// </summary>
        ScenarioRunState RunState { get; set; }

        /// <summary>
        /// True if the scenario was NOT setup for record or run.
        /// This is used for the Root Scenario which only accept recordScenario(...) and runScenario(...) commands.
        /// </summary>
        bool IsChildRun { get; }
        /// <summary>
        /// When this method is invoked, the scenario (top and all the child) will make themselves ready to execute a run with updated command collection.
        /// The next call to Run will use the collection.
        /// </summary>
        void ResetCommandBySequenceId();

        void UpdateOnModelRename(string oldName, string newName);

        /// <summary>
        /// Parses all commands executing parser expressions and updates error message states
        /// </summary>
        /// <param name="canStopRecordingIfRunning">
        /// True for performance purposes. 
        /// When Scenario is parsed vie Save. No need to stop Recording as Recording will never been enabled at that point.
        /// When Scenario is parsed outside Save, Recording might have been enabled and needs to be explicitly turned off.
        /// </param>
        void Parse(bool canStopRecordingIfRunning = true);

        /// <summary>
        /// Used to move in and out of recording; Parse may call for recording to stop when
        /// canStopRecordingIfRunning is true.
        /// </summary>
        void SetRecordState(ScenarioRunState scenarioRunState);
    }

    /// <summary>
    /// One scenario command as serialized to JSON: a name plus up to six string arguments, with
    /// error and type details filled in during parse.
    /// </summary>
    public interface IScenarioCommand
    {
        /// <summary>Command name to execute</summary>
        /// <example>changeVariable</example>
        /// <remarks>MANDATORY</remarks>
        [JsonProperty]
        string CommandName { get; set; }

        /// <summary>
        /// First Parameter/Argument of a Scenario Command
        /// </summary>
        /// <remarks>MANDATORY In many commands</remarks>
        [JsonProperty]
        string Arg1 { get; set; }

        /// <summary>
        /// Second Parameter/Argument of a Scenario Command
        /// </summary>
        /// <remarks>Optional in Scenario Commands</remarks>
        [JsonProperty]
        string Arg2 { get; set; }

        /// <summary>
        /// Third Parameter/Argument of a Scenario Command
        /// </summary>
        /// <remarks>Optional in Scenario Commands</remarks>
        [JsonProperty]
        string Arg3 { get; set; }
        /// <summary>
        /// Fourth Parameter/Argument of a Scenario Command
        /// </summary>
        /// <remarks>Optional in Scenario Commands</remarks>
        [JsonProperty]
        string Arg4 { get; set; }

        /// <summary>
        /// Fifth Parameter/Argument of a Scenario Command
        /// </summary>
        /// <remarks>Optional in Scenario Commands</remarks>
        [JsonProperty]
        string Arg5 { get; set; }

        /// <summary>
        /// Sixth Parameter/Argument of a Scenario Command
        /// </summary>
        /// <remarks>Optional in Scenario Commands</remarks>
        [JsonProperty]
        string Arg6 { get; set; }

        /// <summary>
        /// Current error message for this command (if any)
        /// </summary>
        [JsonProperty]
        string ErrorMessage { get; set; }

        /// <summary>
        /// True if the error needs to remain visible until the user runs a scenario or changes a property of the offending command
        /// </summary>
        [JsonProperty]
        bool IsStaleError { get; }

        /// <summary>
        /// True if the error is a parser error
        /// </summary>
        [JsonProperty]
        bool IsParserError { get; }
        /// <summary>
        ///Real type of a Variable, Constrained, Independent  Parameter
        /// </summary>
        [JsonProperty]
        string VariableOrParameterRealType { get; set; }

        /// <summary>
        /// Default unit of a Variable,
        /// Constrained Parameter
        /// Unconstrained Parameter
        /// Independent  Parameter
        /// </summary>
        [JsonProperty]
        string DefaultUnit { get; set; }

        /// <summary>
        /// type of a groupParameter
        /// </summary>
        [JsonProperty]
        string ParameterDataType { get; set; }


        /// <summary>
        /// Enum of a groupParameter
        /// Reused for condition in a Scenario With Help Dirty Text Information
        /// </summary>
        [JsonProperty]
        string ParameterEnumValues { get; set; }

        /// <summary>
        /// Used for updating scenario command on rename of Sim/model
        /// </summary>
        long Arg2ObjectId { get; set; }

        /// <summary>
        /// Used for updating scenario command on rename of Sim/model
        /// </summary>
        string Arg2IndexName { get; set; }

        /// <summary>
        /// Used for updating scenario command on rename of Sim/model
        /// </summary>
        string Arg2Name { get; set; }
        /// <summary>
        /// The Condition class encapsulates the parsed Command Condition value.
        /// </summary>
        IScenarioCondition ScenarioCondition { get; set; }

        /// <summary>
        ///Returns true if the command is the root startSolver "auto"
        ///This can be used in the Rehydrate code for all performance optimizations
        ///Create a Variable from the filesystem which are not used until root startSolver with auto instead of the models
        /// </summary>
        bool IsSolverAuto { get; }
        /// <summary>
        /// Modifies error message of the scenario command by fetching error message based on error state.
        /// Used in Save and UndoRedo updates only.
        /// </summary>
        /// <param name="errorsState"></param>
        void SetError(ScenarioEngineErrorsState errorsState);

    }

    /// <summary>
    /// Parsed condition of a scenario command; SetExpression must succeed before Function or
    /// VariablesMap can be used.
    /// </summary>
    public interface IScenarioCondition
    {
        /// <summary>
        /// Compiles an expression and sets the parser error if an error occurs.
        /// </summary>
        /// <param name="expression">Expression to compile</param>
        /// <returns>Set error if the boolean expression is invalid.</returns>
        ScenarioEngineErrorsState SetExpression(string expression, IScenarioCommand command);

        /// <summary>
        /// Compiled expression for reuse
        /// key is a unique id for the model instance or the work var (in the case of the variable or profile
        /// the value is the variable or the unique profile and index value
        /// </summary>
        System.Func<IDictionary<string, ISimObjectInConditionExpressions>, bool> Function { get;  }

        /// <summary>
        /// True if parser encounters a syntax error. 
        /// Cannot evaluate if there is a parser error.
        /// </summary>
        bool HasExpressionParserError { get; }

        /// <summary>
        /// Map of objects used in the logical expression and name of the objects they are keyed by.
        /// </summary>
        IDictionary<string, ISimObjectInConditionExpressions> VariablesMap { get; }

        /// <summary>
        ///Process the Variables, Unconstrained Parameters and Profiles in the conditional expression for use in Step command processing
        ///during the Scenario parse event. Part of the parse step.
        /// </summary>
        ScenarioEngineErrorsState SetVariablesMapAndErrorMessage(IScenarioCommand command);

        /// <summary>
        /// Evaluate the condition expression and set an error state if any parsing issues or expression errors occur
        /// during evaluation of the logical function.
        /// Used on a run command with multi if chain.
        /// </summary>
        ScenarioEngineErrorsState EvaluateConditionToSetError(IScenarioCommand command);
    }

    /// <summary>
    /// Values overlap in their bits: RecordingRequested (96) is Ran|Stopped (32|64), and Recording
    /// (160) is Ran|StopRecordingRequested (32|128). HasFlag(Ran) is therefore true for both
    /// recording states.
    /// </summary>
    [Flags]
    public enum ScenarioRunState
    {
        NeverRun = 0,
        Running = 1,
        RunRequested = 8,
        StopRequested = 16,
        Ran = 32,
        Stopped = 64,
        RecordingRequested = 96,
        StopRecordingRequested = 128,
        Recording = 160,
        // The names the application services' run and record engines use. Completed is a state of its own, not Ran:
        // the run engine runs no scenario of a simulation that has one Completed, and each run ends Ran.
        Idle = NeverRun,
        Stopping = StopRequested,
        Completed = 512,
        RecordRequested = RecordingRequested,
        Paused = StopRecordingRequested,
        ParserError = 256,
        // The names the front end's scenario actions use: a stop request (handled first), a run
        // request, and the state read when an update carries none (no change).
        StopScenario = StopRequested,
        IsBackingUp = StopRequested,
        ExecuteScenario = RunRequested,
        Detailed = NeverRun,
        // The client's run and stop requests (039): the desktop's Run and Stop, the automation's Submitted and AbortRequested;
        // and its record requests, the desktop's Record and StopRecord.
        Run = RunRequested,
        Submitted = RunRequested,
        Stop = StopRequested,
        AbortRequested = StopRequested,
        Record = RecordingRequested,
        StopRecord = StopRecordingRequested
    }

    /// <summary>
    /// Plain copy of a command's name and six arguments, with no error or parse state.
    /// </summary>
    public struct ScenarioCommandData
    {
        public string CommandName;
        public string Arg1;
        public string Arg2;
        public string Arg3;
        public string Arg4;
        public string Arg5;
        public string Arg6;
    }
}
