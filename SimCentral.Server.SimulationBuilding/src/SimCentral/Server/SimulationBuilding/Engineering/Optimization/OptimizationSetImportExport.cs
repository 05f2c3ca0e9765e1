/*
 * Builds the XML element that describes one optimization set. AssembleOptimizationSetXmlMsg
 * creates a root element named by the set's item type string and hands it to
 * AssembleOptimizationSetDefinitionData. That method appends the children in a fixed order: Name,
 * optional Description, ObjectiveGoal, optional ObjectiveFunction, then Variables. The private
 * helpers write one Variable element per entry, sorted by SequenceId, each holding its key, its
 * active flag and any bounds that are set.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using Ixvoto.Math;

using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Optimization
{
    internal class OptimizationSetImportExport
    {
        /// <summary>
        /// Bundles the values for one set so callers can pass a single argument; ItemTypeString
        /// becomes the root element's local name.
        /// </summary>
        public struct OptimizationSetInfo
        {
            public string Name;
            public string Description;
            public ObjectiveFunctionGoal ObjectiveGoal;
            public IReference ObjectiveFunction;
            public IList<IOptimizationVariableData> VariableDatas;
            public string ItemTypeString;
        }

        /// <summary>
        /// Any extra elements passed in become the root's first children, placed before Name. The
        /// null in the content list is skipped by XElement.
        /// </summary>
        public static XElement AssembleOptimizationSetXmlMsg(XNamespace ns, OptimizationSetInfo optimizationSetInfo, params XElement[] elements)
        {
            XElement optimizationSetElement = new XElement(ns + optimizationSetInfo.ItemTypeString, null, elements);

            AssembleOptimizationSetDefinitionData(ns, optimizationSetInfo.Name, optimizationSetInfo.Description, optimizationSetInfo.ObjectiveGoal, optimizationSetInfo.ObjectiveFunction, optimizationSetInfo.VariableDatas, optimizationSetElement);

            return optimizationSetElement;
        }

        /// <summary>
        /// Appends to rootElement, so calling it twice on the same element writes every child
        /// twice.
        /// </summary>
        internal static void AssembleOptimizationSetDefinitionData(XNamespace ns, string optimizationSetName, string optimizationSetDescription, ObjectiveFunctionGoal objectiveGoal, IReference objectiveFunction, IList<IOptimizationVariableData> optimizerVariableDatas, XElement rootElement)
        {
            rootElement.Add(new XElement(ns + "Name", optimizationSetName));

            // A null, empty or whitespace-only description produces no Description element at all.
            if (!string.IsNullOrWhiteSpace(optimizationSetDescription))
            {
                rootElement.Add(new XElement(ns + "Description", optimizationSetDescription));
            }

            rootElement.Add(new XElement(ns + "ObjectiveGoal", objectiveGoal));

            if (objectiveFunction != null)
            {
                // Only the cached reference name is written, not the referenced object.
                rootElement.Add(new XElement(ns + "ObjectiveFunction", objectiveFunction.CachedReferenceName));
            }

            // The list must not be null because Count is read. An empty list writes no Variables
            // element at all, rather than an empty one.
            if (optimizerVariableDatas.Count > 0)
            {
                AssembleOptimizationVariablesData(ns, optimizerVariableDatas, rootElement);
            }
        }

        private static void AssembleOptimizationVariablesData(XNamespace ns, IEnumerable<IOptimizationVariableData> optimizerVariableDatas, XElement rootElement, params XElement[] elements)
        {
            XElement variablesElement = new XElement(ns + "Variables", null, elements);

            // Output follows SequenceId, not list order: SequenceIds 3, 1, 2 are written as 1, 2,
            // 3. OrderBy keeps list order for equal ids.
            foreach (IOptimizationVariableData optimizerVariableData in optimizerVariableDatas.OrderBy(item => item.SequenceId))
            {
                AssembleOptimizationVariableData(ns, variablesElement, optimizerVariableData);
            }

            rootElement.Add(variablesElement);
        }

        private static void AssembleOptimizationVariableData(XNamespace ns, XElement rootElement, IOptimizationVariableData optimizationVariableData, params XElement[] elements)
        {
            XElement variableElement = new XElement(ns + "Variable", null, elements);
            variableElement.Add(new XElement(ns + "VariablePrimaryKey", optimizationVariableData.CachedReferenceName));
            variableElement.Add(new XElement(ns + "IsActive", optimizationVariableData.IsActive));

            AssembleVariableDataUpperAndLowerBounds(ns, optimizationVariableData, variableElement);

            rootElement.Add(variableElement);
        }

        /// <summary>
        /// A null bound is left out rather than written as an empty element, so each bound appears
        /// independently of the other.
        /// </summary>
        private static void AssembleVariableDataUpperAndLowerBounds(XNamespace ns, IOptimizationVariableData optimizationVariableData, XElement element)
        {
            if (optimizationVariableData.LowerBound != null)
            {
                element.Add(new XElement(ns + "LowerBound", optimizationVariableData.LowerBound));
            }

            if (optimizationVariableData.UpperBound != null)
            {
                element.Add(new XElement(ns + "UpperBound", optimizationVariableData.UpperBound));
            }
        }
    }
}
