/*
 * Defines the uppercase keyword strings of a scenario command language and, once Initialize is
 * called, three lookup tables describing which words may follow each command. CommandNames holds
 * the top-level commands. CommandNameArg1S maps each command to the words allowed as its first
 * argument. CommandNameArg2Arg3Arg4Arg5Arg6S maps each command and first-argument pair to exactly
 * five descriptors, one for each of arguments two through six. A string.Empty descriptor marks an
 * unused slot; the others are keywords such as Value, UoMQuery or VariableQuery naming what the
 * slot holds.
 */
using System;
using System.Collections.Generic;

namespace Ixvoto.Utilities.Scenarios
{
    /// <summary>
    /// The tables are instance properties, so each Keywords object is filled separately and stays
    /// empty until its own Initialize runs.
    /// </summary>
    public class Keywords
    {
        #region keywords
        // "curated" keywords
        public const String Variable = "VARIABLE";
        public const String Parameter = "PARAMETER";
        public const String Snapshot = "SNAPSHOT";
        public const String Scenario = "SCENARIO";
        public const String Solver = "SOLVER";
        public const String Solve = "SOLVE";
        public const String Run = "RUN";
        public const String Mode = "MODE";
        public const String Set = "SET";
        public const String Specify = "SPECIFY";
        public const String Calculate = "CALCULATE";
        public const String Revert = "REVERT";
        public const String Reset = "RESET";
        public const String Save = "SAVE";
        public const String Auto = "AUTO";
        public const String Manual = "MANUAL";
        public const String Until = "UNTIL";
        public const String For = "FOR";
        public const String SteadyState = "STEADYSTATE";
        public const String Steps = "STEPS";
        public const String Process = "PROCESS";
        public const String FluidFlow = "FLUIDFLOW";
        public const String Dynamics = "DYNAMICS";
        public const String Ramp = "RAMP";
        /// <summary>
        /// Keywords starting with a question mark serve in the tables as argument descriptors,
        /// never as command names; ScenarioQuery is also the only first argument of SCENARIO.
        /// </summary>
        public const String VariableQuery = "?VARIABLE";
        public const String ParameterQuery = "?PARAMETER";
        public const String SnapshotQuery = "?SNAPSHOT";
        public const String ScenarioQuery = "?SCENARIO";
        public const String UoMQuery = "?UOM";
        public const String ScenarioParameterQuery = "?SCENARIOPARAMETER";
        /// <summary>
        /// Used as the descriptor for a value slot, as in RUN UNTIL followed by a Value and a
        /// UoMQuery.
        /// </summary>
        public const String Value = "VALUE";
        #endregion

        /// <remarks>
        /// Allowed command structures:
        ///
        /// bcntScenario ::= bindingNameAndContext/bindingName
        /// querySpec ::= id/id.property
        ///
        ///     COMMAND SPECIFIC STRUCTURE ARG1 [ARG2] [ARG3] [ARG4] [ARG5] [ARG6]
        ///
        /// VARIABLE
        /// ========
        ///
        ///     SET
        ///         VARIABLE id.value UOM value UOM rate UOM
        ///
        ///     SPECIFY
        ///         VARIABLE id.value
        ///
        ///     CALCULATE
        ///         VARIABLE id.value
        ///
        ///     RESET
        ///         VARIABLE id.value
        ///
        ///     RAMP
        ///         VARIABLE id.value
        ///
        ///     QUERY
        ///         VARIABLE id
        ///         VARIABLE id.properties
        ///         ?VARIABLE id.?VARIABLE
        ///
        ///         ?VARIABLE
        ///         ?VARIABLE PROPERTY id.?VARIABLE
        ///         ?VARIABLE PROPERTY id.?UOM
        ///         ?VARIABLE DOMAIN
        ///         ?VARIABLE IRUs
        ///
        /// PARAMETER
        /// =========
        ///
        ///     SET
        ///         PARAMETER id.opt-value value UOM
        ///
        ///     QUERY
        ///         PARAMETER id
        ///         PARAMETER id.properties
        ///         ?PARAMETER
        ///
        ///         ?PARAMETER PROPERTY id.?PARAMETER
        ///         ?PARAMETER PROPERTY id.?UOM
        ///         ?PARAMETER DOMAIN id.?PARAMETER
        ///
        /// SNAPSHOT
        /// ========
        ///
        ///     REVERT
        ///         SNAPSHOT
        ///
        ///     RESET
        ///         SNAPSHOT
        ///
        ///     SAVE
        ///         SNAPSHOT
        ///
        ///     QUERY
        ///         SNAPSHOT
        ///
        /// SCENARIO
        /// ========
        ///
        ///     QUERY
        ///         SCENARIO
        ///
        /// SOLVER
        /// ======
        ///
        ///     MANUAL
        ///
        ///     AUTO
        ///
        /// SOLVE
        /// =====
        ///
        /// RUN
        /// ===
        ///     UNTIL value UOM
        ///     FOR value UOM
        ///     STEADYSTATE
        ///     STEPS n
        ///
        /// MODE
        /// ====
        ///     PROCESS
        ///     FLUIDFLOW
        ///     DYNAMICS
        /// </remarks>
        public Keywords()
        {}

        /// <summary>
        /// Must be called once per instance: a second call appends the same names to CommandNames
        /// again and makes Dictionary.Add throw ArgumentException on the first repeated pair, while
        /// the indexer writes for first arguments overwrite.
        /// </summary>
        public void Initialize()
        {
            // Only these eight names are added as commands; no other constant appears in this
            // list.
            CommandNames.Add(Variable);
            CommandNames.Add(Parameter);
            CommandNames.Add(Snapshot);
            CommandNames.Add(Solver);
            CommandNames.Add(Solve);
            CommandNames.Add(Run);
            CommandNames.Add(Mode);
            CommandNames.Add(Scenario);

            // The indexer is used here, so each command's first-argument list replaces any earlier
            // one. Each list holds the words accepted right after the command; VARIABLE accepts
            // SET, SPECIFY, CALCULATE and RAMP.
            CommandNameArg1S[Variable] = new List<string>(){Set, Specify, Calculate, Ramp};
            CommandNameArg1S[Parameter] = new List<string>(){Set};
            CommandNameArg1S[Snapshot] = new List<string>(){Revert, Reset, Save};
            CommandNameArg1S[Scenario] = new List<string>(){ScenarioQuery};
            CommandNameArg1S[Solver] = new List<string>(){Auto, Manual};
            // SOLVE takes no first argument, so its list is empty; its entry in the second table
            // uses string.Empty as the first-argument key instead.
            CommandNameArg1S[Solve] = new List<string>();
            CommandNameArg1S[Run] = new List<string>(){Until, For, SteadyState, Steps};
            CommandNameArg1S[Mode] = new List<string>(){Process, FluidFlow, Dynamics};

            // Key is the (command, first argument) pair; the value covers arguments two to six.
            // VARIABLE SET expects VariableQuery, Value and UoMQuery, then two unused slots.
            CommandNameArg2Arg3Arg4Arg5Arg6S.Add(new Tuple<string, string>(Variable, Set), new List<string>(){VariableQuery, Value, UoMQuery, string.Empty, string.Empty});
            CommandNameArg2Arg3Arg4Arg5Arg6S.Add(new Tuple<string, string>(Variable, Specify), new List<string>(){VariableQuery, string.Empty, string.Empty, string.Empty, string.Empty});
            CommandNameArg2Arg3Arg4Arg5Arg6S.Add(new Tuple<string, string>(Variable, Calculate), new List<string>(){VariableQuery, string.Empty, string.Empty, string.Empty, string.Empty});
            // RAMP fills all five slots: VariableQuery, then two Value and UoMQuery pairs.
            CommandNameArg2Arg3Arg4Arg5Arg6S.Add(new Tuple<string, string>(Variable, Ramp), new List<string>(){VariableQuery, Value, UoMQuery, Value, UoMQuery});

            CommandNameArg2Arg3Arg4Arg5Arg6S.Add(new Tuple<string, string>(Parameter, Set), new List<string>(){ParameterQuery, Value, UoMQuery, string.Empty, string.Empty});

            CommandNameArg2Arg3Arg4Arg5Arg6S.Add(new Tuple<string, string>(Snapshot, Revert), new List<string>(){SnapshotQuery, string.Empty, string.Empty, string.Empty, string.Empty});
            CommandNameArg2Arg3Arg4Arg5Arg6S.Add(new Tuple<string, string>(Snapshot, Reset), new List<string>(){SnapshotQuery, string.Empty, string.Empty, string.Empty, string.Empty});
            CommandNameArg2Arg3Arg4Arg5Arg6S.Add(new Tuple<string, string>(Snapshot, Save), new List<string>(){SnapshotQuery, string.Empty, string.Empty, string.Empty, string.Empty});

            // The first argument of SCENARIO is the query keyword itself, and nothing may follow
            // it.
            CommandNameArg2Arg3Arg4Arg5Arg6S.Add(new Tuple<string, string>(Scenario, ScenarioQuery), new List<string>(){string.Empty, string.Empty, string.Empty, string.Empty, string.Empty});

            CommandNameArg2Arg3Arg4Arg5Arg6S.Add(new Tuple<string, string>(Solver, Manual), new List<string>(){string.Empty, string.Empty, string.Empty, string.Empty, string.Empty});
            CommandNameArg2Arg3Arg4Arg5Arg6S.Add(new Tuple<string, string>(Solver, Auto), new List<string>(){string.Empty, string.Empty, string.Empty, string.Empty, string.Empty});

            // Lookups for SOLVE must pass string.Empty as the first argument, matching its empty
            // first-argument list.
            CommandNameArg2Arg3Arg4Arg5Arg6S.Add(new Tuple<string, string>(Solve, string.Empty), new List<string>(){string.Empty, string.Empty, string.Empty, string.Empty, string.Empty});

            CommandNameArg2Arg3Arg4Arg5Arg6S.Add(new Tuple<string, string>(Run, Until), new List<string>(){Value, UoMQuery, string.Empty, string.Empty, string.Empty});
            CommandNameArg2Arg3Arg4Arg5Arg6S.Add(new Tuple<string, string>(Run, For), new List<string>(){Value, UoMQuery, string.Empty, string.Empty, string.Empty});
            CommandNameArg2Arg3Arg4Arg5Arg6S.Add(new Tuple<string, string>(Run, SteadyState), new List<string>(){string.Empty, string.Empty, string.Empty, string.Empty, string.Empty});
            // STEPS takes a single Value with no UoMQuery after it, unlike UNTIL and FOR.
            CommandNameArg2Arg3Arg4Arg5Arg6S.Add(new Tuple<string, string>(Run, Steps), new List<string>(){Value, string.Empty, string.Empty, string.Empty, string.Empty});

            CommandNameArg2Arg3Arg4Arg5Arg6S.Add(new Tuple<string, string>(Mode, Process), new List<string>(){string.Empty, string.Empty, string.Empty, string.Empty, string.Empty});
            CommandNameArg2Arg3Arg4Arg5Arg6S.Add(new Tuple<string, string>(Mode, FluidFlow), new List<string>(){string.Empty, string.Empty, string.Empty, string.Empty, string.Empty});
            CommandNameArg2Arg3Arg4Arg5Arg6S.Add(new Tuple<string, string>(Mode, Dynamics), new List<string>(){string.Empty, string.Empty, string.Empty, string.Empty, string.Empty});
        }

        /// <summary>
        /// Getter-only properties set to empty collections, so they are never null but hold nothing
        /// until Initialize fills them.
        /// </summary>
        public List<string> CommandNames { get; } = new List<string>();
        public Dictionary<string, List<string>> CommandNameArg1S { get; } = new Dictionary<string, List<string>>();
        /// <summary>
        /// Tuple keys compare by value, so a newly built Tuple of the same two strings finds the
        /// entry.
        /// </summary>
        public Dictionary<Tuple<string, string>, List<string>> CommandNameArg2Arg3Arg4Arg5Arg6S { get; } = new Dictionary<Tuple<string, string>, List<string>>();
    }
}
