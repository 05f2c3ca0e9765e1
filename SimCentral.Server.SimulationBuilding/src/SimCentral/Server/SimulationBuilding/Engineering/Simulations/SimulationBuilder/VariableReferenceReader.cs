/*
 * Creates a graphical reference to a variable on a model from its XML element. This happens only
 * when the element's Type child is exactly "Variable" and its Name child is not blank; in every
 * other case the method does nothing. The XPath queries rely on the "x" prefix, which the static
 * constructor binds once to the schema namespace.
 */
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder {
    /// VariableReferenceReader 
    /// All methods return void.
    public class VariableReferenceReader : IVariableReferenceReader {
        private const string NamePath = "./x:Name";
        private const string TypePath = "./x:Type";
        /// <summary>
        /// Shared by all instances and set up once in the static constructor, so NamePath and
        /// TypePath resolve "x:" without any per-call setup.
        /// </summary>
        private static readonly XmlNamespaceManager Namespaces;

        static VariableReferenceReader() {
            var nameTable = new NameTable();
            Namespaces = new XmlNamespaceManager(nameTable);
            VariableReferenceReader.Namespaces.AddNamespace("x", "http://ZaldeLin.Com/NextGenSim/Schema2.0.0");
        }

        /// <summary>Loads variable reference graphic</summary>
        /// <param name="model"></param>
        /// <param name="varRefXElement"></param>
        public void CreateVariableReference(IModelBase model, XElement varRefXElement) {
            XElement typeElement = (XElement)varRefXElement.XPathSelectElement(TypePath, VariableReferenceReader.Namespaces);

            // The comparison is ordinal, so "variable" or " Variable" is skipped.
            if (typeElement != null && !string.IsNullOrWhiteSpace(typeElement.Value) && typeElement.Value.Equals("Variable", StringComparison.Ordinal)) {
                XElement nameElement = (XElement)varRefXElement.XPathSelectElement(NamePath, VariableReferenceReader.Namespaces);

                if (nameElement != null && !string.IsNullOrWhiteSpace(nameElement.Value)) {
                    string varName = nameElement.Value;
                    var nameSpace = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
                    // The raw schema namespace is passed so the graphical import can read the
                    // element's other children itself.
                    GraphicalDataImportExportMethods.CreateVariableReferenceFromXml(model, varName, nameSpace, varRefXElement); // localized during import export
                }
            }
        }
    }
}
