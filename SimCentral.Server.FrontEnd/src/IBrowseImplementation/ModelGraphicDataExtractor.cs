/*
 * Serializes a model's parent canvas graphics into an XML string for browse user data. Anything
 * that is not a ModelBase, or has no "ParentCanvas" entry, gets an empty string.
 */
using System;
using System.Xml.Linq;

using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Models;

using static SimCentral.Server.SimulationBuilding.Engineering.Graphical.GraphicalDataImportExportMethods;

namespace SimCentral.Server.FrontEnd.IBrowseImplementation
{
    /// <summary>
    /// Class extracts model canvas info.
    /// </summary>
    public class ModelGraphicDataExtractor : IUserDataExtractor
    {
        private readonly XNamespace xmlNamespace = "http://schema.example/NextGenSim/Schema2.0.0";

        /// <inheritdoc/>
        public string Extract(ISimObject simObject)
        {
            var response = string.Empty;

            // Both the type check and the dictionary lookup must pass, or the empty response
            // stands.
            if (simObject is ModelBase cModel && cModel.GraphicalObjectsDictionary.TryGetValue("ParentCanvas", out var parentCanvas))
            {
                var graphicalData = new XElement(xmlNamespace + "GraphicData");
                var canvasXml = AssembleSimulationXmlMsgModels(parentCanvas, xmlNamespace, true, Array.Empty<XElement>());
                // If the assembler returns null, the result is still an empty GraphicData element
                // rather than an empty string.
                if (canvasXml != null)
                {
                    graphicalData.Add(canvasXml);
                }

                response = graphicalData.ToString();
            }

            return response;
        }
    }
}
