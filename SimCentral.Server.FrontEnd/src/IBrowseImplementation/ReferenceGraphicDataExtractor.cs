/*
 * Turns a VariableReference's graphical data into an XML string and returns an empty string for
 * any other object.
 */
using System.Xml.Linq;

using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;

using static SimCentral.Server.SimulationBuilding.Engineering.Graphical.GraphicalDataImportExportMethods;

namespace SimCentral.Server.FrontEnd.IBrowseImplementation
{
    /// <summary>
    /// Class extracts reference graphical info.
    /// </summary>
    public class ReferenceGraphicDataExtractor : IUserDataExtractor
    {
        /// <summary>
        /// Same namespace literal as ModelGraphicDataExtractor, so output from both shares one
        /// schema namespace.
        /// </summary>
        private readonly XNamespace xmlNamespace = "http://schema.example/NextGenSim/Schema2.0.0";

        /// <inheritdoc/>
        public string Extract(ISimObject simObject)
        {
            var response = string.Empty;

            if (simObject is VariableReference vrefcontainer)
            {
                response = AssembleVariableReferenceGraphicalData(vrefcontainer, this.xmlNamespace).ToString();
            }

            return response;
        }
    }
}
