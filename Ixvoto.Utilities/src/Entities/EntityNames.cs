/*
 * Gives the names, numeric ids, key names and property names used for ten kinds of stored entity,
 * from simulation to case study variable parameter data. EntityNames and SourceIds list the same
 * ten entities in the same order, numbered 0 to 9, so an entity's name and id line up by position.
 * KeyNames names each entity's key, and PropertyNames groups the property texts per entity.
 * PropertyIndices gives positions for some of these same texts.
 */
using System;

namespace Ixvoto.Utilities.Entities
{
    // EntityAttached properties
    // Derieved properties - are used when db schema updates are prohibited the relations are still required
    // Static properties like AutoSimulationRunEnabled, ModificationCount to avoid sql queries and updates
    // must be synchronized to xml properties

    public static class EntityNames
    {
        /// <summary>
        /// The simulation
        /// </summary>
        public const String Simulation = "Simulation";

        /// <summary>
        /// The history
        /// </summary>
        public const String History = "History";

        /// <summary>
        /// The scenario
        /// </summary>
        public const String Scenario = "Scenario";

        /// <summary>
        /// The scenario command
        /// </summary>
        public const String ScenarioCommand = "ScenarioCommand";

        /// <summary>
        /// The optimization set
        /// </summary>
        public const String OptimizationSet = "OptimizationSet";

        /// <summary>
        /// The optimization variable data
        /// </summary>
        public const String OptimizationVariableData = "OptimizationVariableData";

        /// <summary>
        /// The tag collection
        /// </summary>
        public const String TagCollection = "TagCollection";

        /// <summary>
        /// The tag mapping
        /// </summary>
        public const String TagMapping = "TagMapping";

        /// <summary>
        /// The case study name
        /// </summary>
        public const String CaseStudy = "CaseStudy";

        /// <summary>
        /// The case study variable parameter data
        /// </summary>
        public const String CaseStudyVariableParameterData = "CaseStudyVariableParameterData";


    }

    /// <summary>
    /// Marked CLSCompliant(false) because UInt16 is not a CLS-compliant type, so languages without
    /// unsigned integers may be unable to use these constants.
    /// </summary>
    [CLSCompliant(false)]
    public static class SourceIds
    {
        /// <summary>
        /// Each id equals the position of the like-named entry in EntityNames, from Simulation = 0
        /// to CaseStudyVariableParameterData = 9, and the two lists are kept parallel.
        /// </summary>
        public const UInt16 Simulation = 0;
        public const UInt16 History = 1;
        public const UInt16 Scenario = 2;
        public const UInt16 ScenarioCommand = 3;
        public const UInt16 OptimizationSet = 4;
        public const UInt16 OptimizationVariableData = 5;
        public const UInt16 TagCollection = 6;
        public const UInt16 TagMapping = 7;
        public const UInt16 CaseStudy = 8;
        public const UInt16 CaseStudyVariableParameterData = 9;
    }

    /// <summary>
    /// Both entities name their run state "RunState", the same text as the RunState entries under
    /// PropertyNames.
    /// </summary>
    public static class AttributeNames
    {
        public static class Scenario
        {
            public const string RunState = "RunState";
        }

        public static class OptimizationSet
        {
            public const string RunState = "RunState";
        }
    }

    /// <summary>
    /// Each key name ends in "Id". The scenario command's key is "CommandId", without the entity
    /// prefix.
    /// </summary>
    public static class KeyNames
    {
        public const string SimulationId = "SimulationId";
        public const string ScenarioId = "ScenarioId";
        public const string CommandId = "CommandId";
        public const string OptimizationSetId = "OptimizationSetId";
        public const string OptimizationSetVariableId = "OptimizationSetVariableId";
        public const string CaseStudyId = "CaseStudyId";
        public const string CaseStudyVariableParameterId = "CaseStudyVariableParameterId";
    }

    public static class PropertyNames
    {
        /// <summary>
        /// The top-level Id has the same text as each nested class's Id, so a lookup by "Id" finds
        /// the same property whatever the entity.
        /// </summary>
        public const string Id = "Id";

        public static class CaseStudy
        {
            public const string Id = "Id";
            public const string Name = "Name";
            public const string RunState = "RunState";
            public const string Description = "Description";
            public const string Snapshot = "Snapshot";
            public const string ChartTitle = "ChartTitle";
            public const string AxisScalingMode = "AxisScalingMode";
        }

        public static class CaseStudyVariableParameterData
        {
            public const string VariablePrimaryKey = "VariablePrimaryKey";
            public const string SequenceId = "SequenceId";
            public const string IsManipulated = "IsManipulated";
            public const string Minimum = "Minimum";
            public const string Maximum = "Maximum";
            public const string Stride = "Stride";
            public const string Steps = "Steps";
            public const string CanBePlotted = "CanBePlotted";
            public const string AxisType = "AxisType";
        }

        /// <summary>
        /// These are properties shared by several entities. ObjectiveFunction also appears, with
        /// the same text, under OptimizationSet.
        /// </summary>
        public static class Entity
        {
            public const string Name = "Name";
            public const string Description = "Description";
            public const string ObjectiveFunction = "ObjectiveFunction";
        }

        public static class History
        {
            public const string Id = "Id";
            public const string Name = "Name";
            public const string Multiple = "Multiple";
            /// <summary>
            /// "NumberOfPoints" is the key PropertyIndices.History maps to PointsIndex, position 3.
            /// </summary>
            public const string NumberOfPoints = "NumberOfPoints";
        }

        public static class OptimizationSet
        {
            public const string Id = "Id";
            public const string Name = "Name";
            /// <summary>
            /// The error state is split across several keys: messages for the objective function,
            /// the variables and the run, and flags for stale, parser, objective-function and
            /// variables errors.
            /// </summary>
            public const string ObjectiveGoal = "ObjectiveGoal";
            public const string ObjectiveFunction = "ObjectiveFunction";
            public const string RunState = "RunState";
            public const string ErrorMessage = "ErrorMessage";
            public const string Description = "Description";
            public const string ObjectiveFunctionErrorMessage = "ObjectiveFunctionErrorMessage";
            public const string VariablesErrorMessage = "VariablesErrorMessage";
            public const string IsStaleError = "IsStaleError";
            public const string IsParserError = "IsParserError";
            public const string HasObjectiveFunctionError = "HasObjectiveFunctionError";
            public const string HasVariablesError = "HasVariablesError";
            public const string RunErrorMessage = "RunErrorMessage";
        }

        public static class Scenario
        {
            public const string Id = "Id";
            public const string Name = "Name";
            /// <summary>
            /// The stored text is "Error", not "IsParserError" as in OptimizationSet and
            /// ScenarioCommandV2. PropertyIndices.Scenario maps "Error" to position 2.
            /// </summary>
            public const string IsParserError = "Error";
            public const string ErrorMessage = "ErrorMessage";
            public const string Description = "Description";
            public const string RunState = "RunState";
        }

        public static class ScenarioCommand
        {
            public const string Id = "Id";
            public const string SequenceId = "SequenceId";
            /// <summary>
            /// As in Scenario, the parser-error flag is stored under "Error".
            /// </summary>
            public const string IsParserError = "Error";
            public const string ErrorMessage = "ErrorMessage";
            public const string CommandName = "CommandName";
            public const string Arg1 = "Arg1";
            public const string Arg2 = "Arg2";
            public const string Arg3 = "Arg3";
            public const string Arg4 = "Arg4";
            public const string Arg5 = "Arg5";
            public const string Arg6 = "Arg6";
            public const string VariableOrParameterRealType = "VariableOrParameterRealType";
            public const string DefaultUnit = "DefaultUnit";
            public const string ParameterDataType = "ParameterDataType";
            public const string ParameterEnumValues = "ParameterEnumValues";
        }

        /// <summary>
        /// Spells its arguments Argument1 to Argument4, where ScenarioCommand has Arg1 to Arg6, and
        /// uses "IsParserError" rather than "Error". The two sets of names are different texts.
        /// </summary>
        public static class ScenarioCommandV2
        {
            public const string CommandName = "CommandName";
            public const string Argument1 = "Argument1";
            public const string Argument2 = "Argument2";
            public const string Argument3 = "Argument3";
            public const string Argument4 = "Argument4";
            public const string IsStaleError = "IsStaleError";
            public const string IsParserError = "IsParserError";
        }

        public static class Simulation
        {
            public const string AssociatedLibraryNames = "AssociatedLibraryNames";
        }

        public static class TagCollection
        {
            public const string Name = "Name";
            public const string Description = "Description";
            public const string Provider = "Provider";
            public const string Server = "Server";
            public const string StartDateTime = "StartDateTime";
            /// <summary>
            /// The member TimeSpan holds the text "Span", which differs from the member name.
            /// </summary>
            public const string TimeSpan = "Span";
        }
    }
}
