/*
 * Reads the OptimizationSet children of a simulation XML element and builds one optimization set
 * per child against the simulation's OptimizationSetManager. Each set takes its name, an optional
 * description, a goal, an objective-function reference and a list of variable entries. Each
 * variable entry gets an active flag and optional bounds. ParseOptimizationSets is called once,
 * only after every set has been created, so it sees all the sets from this element.
 */
using Ixvoto.Math;
using Ixvoto.Utilities.Logging;
using SimCentral.Server.SimulationBuilding.Engineering.Optimization;
using SimCentral.Server.SimulationBuilding.Engineering.Utilities;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

#pragma warning disable 1591
namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    public class OptimizationSetLoader : IOptimizationSetLoader
    {
        /// <summary>
        /// Shared by all calls. Every XPath constant uses the x prefix, which the static
        /// constructor binds to the schema namespace, so elements outside that namespace are not
        /// matched.
        /// </summary>
        private static readonly XmlNamespaceManager Namespaces;
        private const string OptimizationSetElementPath = "./x:OptimizationSets/x:OptimizationSet";
        private const string NameElementPath = "./x:Name";
        private const string DescriptionElementPath = "./x:Description";
        private const string ObjectiveFunctionGoalElementPath = "./x:ObjectiveGoal";
        private const string ObjectiveFunctionElementPath = "./x:ObjectiveFunction";
        private const string VariableElementPath = "./x:Variables/x:Variable";
        private const string ActiveElementPath = "./x:IsActive";
        private const string VariablePrimaryKeyPath = "./x:VariablePrimaryKey";
        private const string LowerBoundPath = "./ x:LowerBound";
        private const string UpperBoundPath = "./ x:UpperBound";

        static OptimizationSetLoader()
        {
            Namespaces = new XmlNamespaceManager(new NameTable());
            Namespaces.AddNamespace("x", "http://ZaldeLin.Com/NextGenSim/Schema2.0.0");
        }

        public void LoadOptimizationSets(ISimulation simulation, XElement simulationElement)
        {
            // The whole load, including the parse step, runs inside a diagnostic timing block
            // keyed by the simulation name.
            using (LogUtilities.DiagParsing.Measure.Block(simulation.Name, "OptimizationSetLoader"))
            {
                var optimizationSetElements =
                    simulationElement.XPathSelectElements(OptimizationSetElementPath, Namespaces);
                AddOptimizationSetElements(simulation, optimizationSetElements);
                // Runs even when no OptimizationSet elements were found.
                simulation.OptimizationSetManager.ParseOptimizationSets();
            }
        }

        private static void AddOptimizationSetElements(ISimulation simulation, IEnumerable<XElement> optimizationSetElements)
        {
            foreach (var optimizationSetElement in optimizationSetElements)
            {
                CreateOptimizationSet(simulation, optimizationSetElement);
            }
        }

        private static void CreateOptimizationSet(ISimulation simulation, XElement optimizationSetElement)
        {
            // The Name child is required: if it is missing, XPathSelectElement returns null and
            // reading .Value throws NullReferenceException.
            var optimizationSet =
                new OptimizationSet(
                    simulation.OptimizationSetManager,
                    optimizationSetElement.XPathSelectElement(NameElementPath, Namespaces).Value);
            var descriptionElement = optimizationSetElement.XPathSelectElement(DescriptionElementPath, Namespaces);
            if (descriptionElement != null)
            {
                optimizationSet.Description = descriptionElement.Value;
            }

            // Objective function and associated goal
            var objectiveFunctionGoalElement = optimizationSetElement.XPathSelectElement(ObjectiveFunctionGoalElementPath, Namespaces);
            // When the goal element is absent, ObjectiveGoal keeps whatever value the new set
            // started with.
            if (objectiveFunctionGoalElement != null)
            {
                // The comparison ignores case, so "maximize" or "MAXIMIZE" gives Maximize. Any
                // other text, such as "Max" or an empty string, gives Minimize.
                if (string.Equals(objectiveFunctionGoalElement.Value,  "Maximize", StringComparison.OrdinalIgnoreCase))
                {
                    optimizationSet.ObjectiveGoal = ObjectiveFunctionGoal.Maximize;
                }
                else
                {
                    optimizationSet.ObjectiveGoal = ObjectiveFunctionGoal.Minimize;
                }
            }
            var objectiveFunctionElement = optimizationSetElement.XPathSelectElement(ObjectiveFunctionElementPath, Namespaces);
            if (objectiveFunctionElement != null)
            {
                // The objective function is kept as unresolved text wrapped in a reference to the
                // simulation. It is not checked here.
                optimizationSet.ObjectiveFunction = new GenericReference(simulation, objectiveFunctionElement.Value);
            }

            var variableElements = optimizationSetElement.XPathSelectElements(VariableElementPath, Namespaces);
            CreateVariableElements(optimizationSet,variableElements);
        }

        private static void CreateVariableElements(IOptimizationSet optimizationSet, IEnumerable<XElement> dataElement)
        {
            foreach (var optimizationVariableDataElement in dataElement)
            {
                var optimizationId = optimizationVariableDataElement.XPathSelectElement(VariablePrimaryKeyPath, Namespaces);
                // A variable entry with no primary key is skipped without any message.
                if (optimizationId != null)
                {
                    var variablePrimaryKey = optimizationId.Value;
                    var variable = optimizationSet.AddOptimizationVariableData(variablePrimaryKey);
                    var activeElement = optimizationVariableDataElement.XPathSelectElement(ActiveElementPath, Namespaces);
                    // The explicit XElement-to-bool conversion requires the IsActive element. A
                    // missing element throws ArgumentNullException, and text that is not an XML
                    // boolean (true, false, 1, 0) throws FormatException.
                    variable.IsActive = (bool)activeElement;
                    LoadVariableLowerUpperBounds(optimizationVariableDataElement, variable);
                }
            }
        }

        private static void LoadVariableLowerUpperBounds(XElement variableDataElement, IOptimizationVariableData variable)
        {
            // Each bound is optional, and an absent element leaves that bound at its existing
            // value. The double cast reads XML number format, so "1.5E3" gives 1500, and
            // non-numeric text throws FormatException.
            var lowerBoundElement = variableDataElement.XPathSelectElement(LowerBoundPath, Namespaces);
            if (lowerBoundElement != null)
            {
                variable.LowerBound = (double)lowerBoundElement;
            }

            var upperBoundElement = variableDataElement.XPathSelectElement(UpperBoundPath, Namespaces);
            if (upperBoundElement != null)
            {
                variable.UpperBound = (double)upperBoundElement;
            }
        }
    }
}
#pragma warning restore 1591
