/*
 * Reads every OpenSpecSet element under OpenSpecSets in a simulation document and has the main
 * flowsheet's spec-set manager load each one with Editing status. The XPath query's "x" prefix is
 * bound to the schema namespace once, in the static constructor, so elements only match when they
 * carry that namespace. All loading runs inside a diagnostic timing block keyed by the simulation
 * name.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Ixvoto.Utilities.Logging;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations
{
    /// <summary>
    ///     This is responsible for loading Open Spec Sets specified in the Simulation.xml file.
    /// </summary>
    public class OpenSpecSetsLoader : SimulationBuilder.ILoader
    {
        /// <summary>
        /// The path is relative, so it is evaluated from the passed simulation element and
        /// OpenSpecSets must be its direct child.
        /// </summary>
        private const string OpenSpecSetsPath = "./x:OpenSpecSets/x:OpenSpecSet";

        [SuppressMessage("Microsoft.Correctness", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "static readonly is sufficient, unlike a regular field")]
        static OpenSpecSetsLoader()
        {
            Namespaces = new XmlNamespaceManager(new NameTable());
            Namespaces.AddNamespace("x", "http://ZaldeLin.Com/NextGenSim/Schema2.0.0");
        }

        #region ILoader Members

        public void Load(ISimulation simulation, XElement simulationElement)
        {
            using (var parsing = LogUtilities.DiagParsing.Measure.Block(simulation.Name, "OpenSpecSetsLoader"))
            {
                foreach (var element in simulationElement.XPathSelectElements(OpenSpecSetsPath, Namespaces))
                {
                    var modeAttribute = element.Attribute("Mode");
                    // The element's text is converted to int and passed as the set's identifier;
                    // non-numeric text makes that conversion throw FormatException. When the Mode
                    // attribute is absent, an empty string is passed instead.
                    ModelExtensionHelper.GetSpecSetManager(simulation.MainFlowsheet).LoadSpecificationSet((int)element, modeAttribute == null ? string.Empty : modeAttribute.Value, SpecSetStatus.Editing);
                }
            }
        }

        private static readonly XmlNamespaceManager Namespaces;

        #endregion
    }
}
