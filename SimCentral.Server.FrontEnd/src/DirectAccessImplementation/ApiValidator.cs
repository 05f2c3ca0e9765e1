/*
 * Static helpers that check loosely typed request parameters and convert them into typed values or
 * existing domain objects, throwing ArgumentException or ArgumentNullException when a check fails.
 * Name-based helpers first use ValidateForString, then look the name up through SimSession or
 * through a collection on an already-resolved simulation or optimization set. Because of this,
 * ValidateForSimulationName usually runs before the helpers that take an ISimulation. Array
 * helpers expect a Newtonsoft JArray. Scalar helpers expect the boxed CLR type that JSON
 * deserialization produces.
 */
using System;
using System.Globalization;
using System.Linq;
using Ixvoto.RuleEngine.RulesFramework;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.Utilities;
using Newtonsoft.Json.Linq;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Scenarios;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.FrontEnd.DirectAccessImplementation
{
    public static class ApiValidator
    {
        /// <summary>
        /// Suffix appended to a simulation name to build the name of that simulation's own model
        /// library.
        /// </summary>
        private const string Models = "Models";
        /// <summary>
        /// The simulation name must be a string. SimSession.FindSimulation resolves it, and its
        /// result is cast to ISimulation. A missing simulation causes an ArgumentException.
        /// </summary>
        public static void ValidateForSimulationName(object simulationName, out ISimulation simulation)
        {
            simulation = null;
            if (simulationName == null)
            {
                throw new ArgumentNullException(nameof(simulationName), "Simulation name cannot be null");
            }

            string simulationNameAsString;
            ValidateForString(simulationName, out simulationNameAsString, nameof(simulationName));

            simulation =  (ISimulation)SimSession.FindSimulation(simulationNameAsString);
            if (simulation == null)
            {
                throw new ArgumentException("simulation doesn't exists" , nameof(simulationName));
            }
        }

        /// <summary>
        /// A name that matches an open simulation resolves to that simulation's model library. Any
        /// other name is treated as a standalone library.
        /// </summary>
        public static void ValidateForLibraryName(object libraryName, out ILibrary library)
        {
            libraryName.ThrowIfNullArgument(nameof(libraryName), "Library name cannot be null");

            string libraryNameAsString;
            ValidateForString(libraryName, out libraryNameAsString, nameof(libraryName));
            var simulation = SimSession.FindSimulation(libraryNameAsString);
            // For example, if a simulation named "Pump1" exists, the lookup key is
            // "Sim:Pump1.Models". If it does not exist, the key is "Lib:Pump1".
            var testLibraryName = simulation != null ? "Sim:" + simulation.Name + "." + Models : "Lib:" + libraryNameAsString;

            library = SimSession.FindLibrary(testLibraryName);
            library.ThrowIfNullArgument(nameof(libraryName), "library doesn't exists");
        }

        /// <summary>
        /// Only a boxed bool is accepted. Strings such as "true" and numbers such as 1 are
        /// rejected.
        /// </summary>
        public static void ValidateForBoolean(object param, out bool val, string paramName)
        {
            bool boolVal;

            if (param is bool)
            {
                boolVal = (bool)param;
            }
            else
            {
                throw new ArgumentException("Not a valid value for bool parameter", paramName);
            }

            val = boolVal;
        }

        /// <summary>
        /// Accepts only an actual string instance. Null or any other type throws with the caller's
        /// parameter name.
        /// </summary>
        public static void ValidateForString(object param, out string sParam, string paramName)
        {
            if (!(param is string stringVal))
            {
                throw new ArgumentException("Not a valid value for string parameter", paramName);
            }

            sParam = stringVal;
        }

        /// <summary>
        /// A null value, or any value that is not a JArray, is reported as an ArgumentException.
        /// The InvalidCastException from the cast is turned into that ArgumentException.
        /// </summary>
        public static void ValidateForStringArray(object param, out string[] array)
        {
            if (param == null)
            {
                throw new ArgumentException("Not a valid value for string array");
            }

            try
            {
                var jArray = (JArray)param;
                array = jArray.ToObject<string[]>();
            }
            catch (InvalidCastException)
            {
                throw new ArgumentException("Not a valid value for string array");
            }
        }

        /// <summary>
        /// Follows the same pattern as ValidateForStringArray, except that the JArray elements are
        /// converted to doubles.
        /// </summary>
        public static void ValidateForDoubleArray(object param, out double[] array)
        {
            if (param == null)
            {
                throw new ArgumentException("Not a valid value for double array");
            }

            try
            {
                var jArray = (JArray)param;
                array = jArray.ToObject<double[]>();
            }
            catch (InvalidCastException)
            {
                throw new ArgumentException("Not a valid value for double array");
            }
        }

        /// <summary>
        /// Accepts a boxed int, or a boxed long, which is the type Newtonsoft gives JSON integers.
        /// A long is narrowed to int with a cast. All other types, including double, throw.
        /// </summary>
        public static void ValidateForInt(object param, out int val, string paramName)
        {
            if (param is int)
            {
                val = (int)param;
                return;
            }

            if (param is long)
            {
                val = (int)(long)param;
                return;
            }

            throw new ArgumentException("Not a valid value for int parameter", paramName);
        }

        /// <summary>
        /// Only a boxed double is accepted. A boxed int or long is rejected, so a whole number sent
        /// without a decimal part fails this check.
        /// </summary>
        public static void ValidateForDouble(object param, out double val, string paramName)
        {
            if (param is double)
            {
                val = (double)param;
            }
            else
            {
                throw new ArgumentException("Not a valid value for double parameter", paramName);
            }
        }

        /// <summary>
        /// The message reports both counts. For example, expected 2 and actual 3 gives "Expected 2
        /// Found 3".
        /// </summary>
        public static void ValidateNumberOfParametersToBeEqual(int parameterActualLength, int parametersExpectedLength)
        {
            if (parameterActualLength != parametersExpectedLength)
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Incorrect number of parameters. Expected {0} Found {1}", parametersExpectedLength, parameterActualLength));
        }

        /// <summary>
        /// Both bounds are inclusive. With bounds 2 and 4, counts 2, 3 and 4 pass, while 1 and 5
        /// throw.
        /// </summary>
        public static void ValidateNumberOfParametersToBeBetween(int parameterActualLength, int parametersLowerExpectedLength, int parametersHigherExpectedLength)
        {
            if (parameterActualLength < parametersLowerExpectedLength || parameterActualLength > parametersHigherExpectedLength)
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                    "Incorrect number of parameters. Expected between {0} and {1} Found {2}", parametersLowerExpectedLength, parametersHigherExpectedLength, parameterActualLength));
        }

        /// <summary>
        /// The name is matched case-insensitively against the simulation's external data tag
        /// collections, and the first match wins. A missing match and a non-string name each throw
        /// a different ArgumentException.
        /// </summary>
        public static void ValidateForTagCollectionName(object tagCollectionName, ISimulation simulation, out ITagCollection tagCollection)
        {
            tagCollection = null;
            if (tagCollectionName == null)
            {
                throw new ArgumentNullException(nameof(tagCollectionName), "Tag collection name cannot be null");
            }

            if (tagCollectionName is string tagCollName)
            {
                tagCollection = simulation.ExternalDataManager.TagCollections.FirstOrDefault(a => a.Name.Equals(tagCollName, StringComparison.OrdinalIgnoreCase));
                if (tagCollection == null)
                {
                    throw new ArgumentException("Could not get TagCollection: " + tagCollectionName);
                }
            }
            else
            {
                throw new ArgumentException("TagCollection name expected to be string");
            }
        }

        /// <summary>
        /// Scenario names are matched case-insensitively against simulation.IScenarios, and the
        /// first match is returned.
        /// </summary>
        public static void ValidateForScenarioName(object scenarioName, ISimulation simulation, out IScenario scenario)
        {
            scenario = null;
            if (scenarioName == null)
            {
                throw new ArgumentNullException(nameof(scenarioName), "scenarioName name cannot be null");
            }

            if (scenarioName is string scenarioNameAsString)
            {
                scenario = simulation.IScenarios.FirstOrDefault(a => a.Name.Equals(scenarioNameAsString, StringComparison.OrdinalIgnoreCase));
                if (scenario == null)
                {
                    throw new ArgumentException("Could not get Scenario: " + scenarioNameAsString);
                }
            }
            else
            {
                throw new ArgumentException("Scenario name expected to be string");
            }
        }

        /// <summary>
        /// The name is looked up in the simulation's OptimizationSetManager, ignoring case.
        /// </summary>
        public static void ValidateForOptimizationSetName(object optimizationSetName, ISimulation simulation, out IOptimizationSet optimizationSet)
        {
            optimizationSet = null;
            if (optimizationSetName == null)
            {
                throw new ArgumentNullException(nameof(optimizationSetName), "OptimizationSet name cannot be null");
            }

            if (optimizationSetName is string optiSetName)
            {
                optimizationSet = simulation.OptimizationSetManager.OptimizationSets.FirstOrDefault(a => a.Name.Equals(optiSetName, StringComparison.OrdinalIgnoreCase));
                if (optimizationSet == null)
                {
                    throw new ArgumentException("Could not get OptimizationSet: " + optiSetName);
                }
            }
            else
            {
                throw new ArgumentException("OptimizationSet name expected to be string");
            }
        }

        /// <summary>
        /// Variables are matched on CachedReferenceName, ignoring case, within the given
        /// optimization set.
        /// </summary>
        public static void ValidateForOptimizationSetVariableName(object optimizationSetVariableName, ISimulation simulation, IOptimizationSet optimizationSet, out IOptimizationVariableData optimizationSetVariableData)
        {
            optimizationSetVariableData = null;
            if (optimizationSetVariableName == null)
            {
                throw new ArgumentNullException(nameof(optimizationSetVariableName), "OptimizationSetVariable name cannot be null");
            }

            if (optimizationSetVariableName is string optiSetVarName)
            {
                optimizationSetVariableData = optimizationSet.OptimizationVariables.FirstOrDefault(a => a.CachedReferenceName.Equals(optiSetVarName, StringComparison.OrdinalIgnoreCase));
                if (optimizationSetVariableData == null)
                {
                    throw new ArgumentException("Could not get OptimizationSetVariableName: " + optiSetVarName);
                }
            }
            else
            {
                throw new ArgumentException("OptimizationSetVariable name expected to be string");
            }
        }

        /// <summary>
        /// On each call, the naming rule factory is resolved from the service container, and
        /// RuleValidator checks the name against the simulation child collection rule.
        /// </summary>
        public static void ValidateNamingRulesForSimulationCollectionName(string collectionName)
        {
            var namingRule = ServiceProvider.GetService<INamingRuleFactory>(ServiceProvider.Instance).SimulationChildCollectionNamingRule();
            RuleValidator.ValidateNameRule(namingRule, collectionName);
        }

        /// <summary>
        /// Behaves like ValidateForStringArray, but null throws ArgumentNullException and both
        /// failures carry the same text.
        /// </summary>
        public static void ValidateForTagNames(object parameter, out string[] tagNames)
        {
            if (parameter == null)
                throw new ArgumentNullException($"Could not get tagNames");

            try
            {
                var jArray = (JArray)parameter;
                tagNames = jArray.ToObject<string[]>();
            }
            catch (InvalidCastException)
            {
                throw new ArgumentException($"Could not get tagNames");
            }
        }
    }
}
