/*
 * Builds a flowsheet equation from its XML element: reads the name and formula, adds the equation,
 * fills the rest from the XML, then updates it for the flowsheet's modes.
 */
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using SimCentral.Server.SimulationBuilding.Engineering.Equations;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    public class EquationLoader : IEquationLoader
    {
        /// <summary>
        /// The shared manager binds prefix x, which the XPath constants use, to the schema
        /// namespace.
        /// </summary>
        static EquationLoader()
        {
            Namespaces = new XmlNamespaceManager(new NameTable());
            Namespaces.AddNamespace(NamespaceDefinition, NamespaceUri);
        }

        public IEquation LoadEquation(IInternalFlowsheet flowsheet, XElement equationElement)
        {
            // A missing Name or Formula element casts to null rather than throwing.
            var name = (string)equationElement.XPathSelectElement(NamePath, Namespaces);
            var formula = (string)equationElement.XPathSelectElement(FormulaPath, Namespaces);
            var eqn = flowsheet.AddFlowsheetEquation(name, formula);
            XNamespace xmlns = NamespaceUri;

            // Runs after the equation exists on the flowsheet and before the mode update.
            EquationImportExportMethods.UpdateFlowsheetEquationFromXml(eqn, xmlns, equationElement);
            flowsheet.UpdateFlowsheetEqnForModes(eqn);
            return eqn;
        }

        private const string NamePath = "./x:Name";
        private const string FormulaPath = "./x:Formula";
        private const string NamespaceDefinition = "x";
        private const string NamespaceUri = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
        private static readonly XmlNamespaceManager Namespaces;
    }
}
