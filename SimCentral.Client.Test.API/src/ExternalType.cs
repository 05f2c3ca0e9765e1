/*
 * Defines plain data shapes with public fields that carry tag, simulation, optimization and
 * scenario state across the test API. They have no behaviour of their own, and nearly every type
 * has only an empty constructor. The exceptions are OptimizationSet and ScenarioStatus. These copy
 * values out of the DataServices interfaces and turn enum values into strings with ToString.
 * OptimizationSet.CopyTo reverses that for optimization sets, parsing the strings back into the
 * data-model enums. So any runStatus or objectiveGoal that reaches CopyTo must still hold an enum
 * member name, as Create produced.
 */
using System;

namespace SimCentral.Client.Test.API
{
    /// <summary>
    /// Acts only as an enclosing scope, so every nested type is referred to as ExternalType.X.
    /// </summary>
    public class ExternalType
    {
        public ExternalType()
        {
        }

        /// <summary>
        /// Base for TagCollection and OptimizationSet, which take their name and description fields
        /// from it.
        /// </summary>
        public class NameDescription
        {
            public string name;
            public string description;

            public NameDescription()
            {

            }
        }

        public class StatusMessage
        {
            public string status;
            public string errorMessage;

            public StatusMessage()
            {

            }
        }

        /// <summary>
        /// Pairs a status and error text with the matched tags; tags stays null unless the producer
        /// fills it.
        /// </summary>
        public class SearchResult
        {
            public string status;
            public string errorMessage;
            public Tag[] tags;

            public SearchResult()
            {

            }
        }

        /// <summary>
        /// Both values are typed object, so whatever numeric or other type the source supplies is
        /// kept as is.
        /// </summary>
        public class TAndDt
        {
            public object timeVariableValue;
            public object dtParameterValue;

            public TAndDt()
            {

            }
        }

        public class SimulationStatistics
        {
            public int largestBlock;
            public int blockCount;
            public int iterationCount;
            public int equationCount;
            /// <summary>
            /// Nullable, unlike the other counts, so null can stand for a count that was not
            /// reported rather than zero.
            /// </summary>
            public int? homotopyIterationCount;

            public SimulationStatistics()
            {

            }
        }

        public class SnapshotMetadata
        {
            public string name;
            public bool hasHistory;
            public string mode;

            public SnapshotMetadata()
            {

            }
        }

        /// <summary>
        /// Adds provider, server and check-result text to the inherited name and description.
        /// </summary>
        public class TagCollection : NameDescription
        {
            public string provider;
            public string server;
            public string tagCollectionCheckStatus;
            public string tagCollectionCheckMessage;


            public TagCollection()
            {
                
            }
        }

        public class Tag
        {
            public string tagFullName;
            public string tagName;
            public string dataType;
            public string uom;

            public Tag()
            {

            }
        }

        /// <summary>
        /// Holds two sets of tag and variable fields, such as tagName with TagFullName and varValue
        /// with ModelVariableValue. They are separate fields, and nothing in this class copies one
        /// into the other.
        /// </summary>
        public class TagMapping
        {
            public int tagMappingId;
            public string status;
            public string errorMessage;
            public string tagName;
            public string varName;
            public string varUOM;
            public string quality;
            public string tagValue;
            public string varValue;
            public string TagFullName;
            public string ModelVariableName;
            public object ModelVariableValue;
            public string Category;

            public TagMapping()
            {
                
            }
        }

        public class OptimizationVariable
        {
            public bool isActive;
            public string variable;
            public string variableStatus;
            /// <summary>
            /// The bounds are nullable, so an unset bound is null and not 0.
            /// </summary>
            public double? lowerBound;
            public double? upperBound;
            public string errorMessage;
            public string referenceType;
            public string referenceObjectName;
            public string referenceDisplayUnits;

            public OptimizationVariable()
            {
                
            }
        }

        public class VariableReferences
        {
            public string name;
            public bool isStale;
            public bool isError;
            public object serverValue;

            public VariableReferences()
            {
                
            }
        }

        /// <summary>
        /// Aggregates compile and solve flags with per-set and per-scenario states, built with
        /// OptimizationSet.Create and ScenarioStatus.Create.
        /// </summary>
        public class SimulationActivities
        {
            public bool isCompiling;
            public bool isSolving;
            public OptimizationSet[] optimizationState;
            public ScenarioStatus[] scenariosState;

            public SimulationActivities()
            {
                
            }
        }

        /// <summary>
        /// Keeps the enum-typed run state and objective goal as strings. The VariableErrorType
        /// value in variablesError is carried through unchanged by both Create and CopyTo.
        /// </summary>
        public class OptimizationSet : NameDescription
        {
            public string errorMessage;
            public bool isStaleError;
            public bool isParserError;
            public bool isSolverError;
            public string runStatus;
            public string objectiveGoal;
            public string objectiveFunction;
            public bool hasObjectiveFunctionError;
            public string objectiveFunctionErrorMessage;
            public DataServices.DataModel.OptimizationSet.VariableErrorType
                variablesError;

            /// <summary>
            /// Maps each interface property one to one, using ToString on RunState and
            /// ObjectiveGoal, so runStatus holds the enum member name.
            /// </summary>
            public static OptimizationSet Create(
                DataServices.Interfaces.IOptimizationSet optimizationSet)
            {
                return new OptimizationSet()
                    {
                        name = optimizationSet.Name,
                        description = optimizationSet.Description,
                        errorMessage = optimizationSet.ErrorMessage,
                        isStaleError = optimizationSet.IsStaleError,
                        isParserError = optimizationSet.IsParserError,
                        isSolverError = optimizationSet.IsSolverError,
                        runStatus = optimizationSet.RunState.ToString(),
                        objectiveGoal = optimizationSet.ObjectiveGoal.ToString(),
                        objectiveFunction = optimizationSet.ObjectiveFunction,
                        hasObjectiveFunctionError = optimizationSet.HasObjectiveFunctionError,
                        objectiveFunctionErrorMessage = optimizationSet.ObjectiveFunctionErrorMessage,
                        variablesError = optimizationSet.VariablesError
                    };
            }

            /// <summary>
            /// Overwrites every mapped property of the given data-model instance, name and
            /// description included. Properties it does not map are left untouched.
            /// </summary>
            public void CopyTo(
                DataServices.DataModel.OptimizationSet optimizationSet)
            {
                optimizationSet.Name = name;
                optimizationSet.Description = description;
                optimizationSet.ErrorMessage = errorMessage;
                optimizationSet.IsStaleError = isStaleError;
                optimizationSet.IsParserError = isParserError;
                optimizationSet.IsSolverError = isSolverError;
                // Enum.Parse matches the member name case-sensitively. A null runStatus throws
                // ArgumentNullException, and text that names no member throws ArgumentException.
                // The properties assigned above are already changed when either throws.
                optimizationSet.RunState = 
                    (DataServices.DataModel.OptimizationSet.OptimizationSetRunState)
                        Enum.Parse(
                            typeof(DataServices.DataModel.OptimizationSet.OptimizationSetRunState),
                            runStatus);
                // Same parsing rule as for runStatus. It runs only after RunState was parsed and
                // assigned, so a bad objectiveGoal fails with the run state already written.
                optimizationSet.ObjectiveGoal = 
                    (DataServices.DataModel.OptimizationSet.ObjectiveFunctionGoal)
                        Enum.Parse(
                            typeof(DataServices.DataModel.OptimizationSet.ObjectiveFunctionGoal),
                            objectiveGoal);
                optimizationSet.ObjectiveFunction = objectiveFunction;
                optimizationSet.HasObjectiveFunctionError = hasObjectiveFunctionError;
                optimizationSet.ObjectiveFunctionErrorMessage = objectiveFunctionErrorMessage;
                optimizationSet.VariablesError = variablesError;
            }
        }

        /// <summary>
        /// One-way snapshot of a scenario; unlike OptimizationSet, it has no CopyTo back to a
        /// data-model object.
        /// </summary>
        public class ScenarioStatus
        {
            public string name;
            public string errorMessage;
            public bool isStaleError;
            public bool isParserError;
            public bool isInputError;
            public bool isSolverError;
            public string runStatus;

            /// <summary>
            /// runStatus is the RunState member name from ToString; the other fields copy straight
            /// across.
            /// </summary>
            public static ScenarioStatus Create(
                DataServices.Interfaces.IScenario scenario)
            {
                return new ScenarioStatus()
                    {
                        name = scenario.Name,
                        errorMessage = scenario.ErrorMessage,
                        isStaleError = scenario.IsStaleError,
                        isParserError = scenario.IsParserError,
                        isInputError = scenario.IsInputError,
                        isSolverError = scenario.IsSolverError,
                        runStatus = scenario.RunState.ToString()
                    };
            }
        }


        /// <summary>
        /// A nullable value with timestamp and quality kept as strings, so no date or quality
        /// parsing happens here.
        /// </summary>
        public class Vtq
        {
            public double? value;
            public string timestamp;
            public string quality;

            public Vtq()
            {
                
            }
        }

    }
}
