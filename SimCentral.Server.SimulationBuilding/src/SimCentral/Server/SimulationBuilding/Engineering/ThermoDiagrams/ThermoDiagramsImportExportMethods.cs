/*
 * Writes and reads a thermo diagram's canvas layout and label settings as XML.
 * AssembleThermoDiagramGraphicData builds a GraphicData element from the layout doubles, the owner
 * flowsheet name and a Label child of margin, alignment and offset strings. It attaches that
 * element to the diagram element only if it ends up holding text. The LoadGraphicalDataFromXml
 * overloads do the reverse. The container overload forwards only when a GraphicData child exists
 * and the diagram is an ICanvasGraphicalObject. The canvas overload pushes the layout values, then
 * the label strings, then the flowsheet name into the diagram.
 */
using System.Xml.Linq;

namespace SimCentral.Server.SimulationBuilding.Engineering.ThermoDiagrams
{
    using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    public class ThermoDiagramsImportExportMethods
    {
        public static void AssembleThermoDiagramGraphicData(XNamespace ns, ICanvasGraphicalObject thermoDiagram, XElement thermoDiagramXElement)
        {
            // Built up first and attached only if it gains content, so a diagram with no graphic
            // data writes no empty element.
            var graphicalDataElement = new XElement(ns + nameof(GraphicalDataImportExportMethods.ElementNames.GraphicData));

            // Graphic data for layout
            AssembleGdDoubles(ns, thermoDiagram, graphicalDataElement);

            // FlowsheetToDisplay name, if defined
            GraphicalDataImportExportMethods.AssembleOwnerFlowsheetNameElement(thermoDiagram, ns, graphicalDataElement);

            // XElement.Value joins the text of all descendants, so this tests whether any layout
            // or flowsheet child carries text.
            if (!string.IsNullOrEmpty(graphicalDataElement.Value))
            {
                thermoDiagramXElement.Add(graphicalDataElement);
            }

            // Label
            var labelXElement = new XElement(ns + nameof(GraphicalDataImportExportMethods.ElementNames.Label));
            GraphicalDataImportExportMethods.AssembleGdStringProperties(thermoDiagram, ns, labelXElement, "Margin", "Margin");
            GraphicalDataImportExportMethods.AssembleGdStringProperties(thermoDiagram, ns, labelXElement, "HorizontalAlignment", "HorizontalAlignment");
            GraphicalDataImportExportMethods.AssembleGdStringProperties(thermoDiagram, ns, labelXElement, "VerticalAlignment", "VerticalAlignment");
            GraphicalDataImportExportMethods.AssembleGdStringProperties(thermoDiagram, ns, labelXElement, "Offset", "Offset");

            // The label is appended to graphicalDataElement after that element may already have
            // been attached to the diagram element, so GraphicData is attached here if label text
            // is all it holds.
            if (!string.IsNullOrEmpty(labelXElement.Value))
            {
                graphicalDataElement.Add(labelXElement);
            }

            // Parent is null only when the attach above was skipped. Checking it avoids a second
            // copy, since XContainer.Add clones an element that already has a parent.
            if (graphicalDataElement.Parent == null && !string.IsNullOrEmpty(graphicalDataElement.Value))
            {
                thermoDiagramXElement.Add(graphicalDataElement);
            }
        }

        private static void AssembleGdDoubles(XNamespace ns, ICanvasGraphicalObject graphicalObject, XElement graphicalDataElement)
        {
            // The two 32 arguments match the 32 passed for Height and Width when loading below.
            GraphicalDataImportExportMethods.AssembleGdDoubles(graphicalObject, ns, graphicalDataElement, 32, 32);
        }

        /// <summary>
        /// Accepts any graphical container. Diagrams that are not canvas objects, and elements
        /// without a GraphicData child, are left unchanged.
        /// </summary>
        public static void LoadGraphicalDataFromXml(IGraphicalContainer thermoDiagram, XNamespace ns, XElement thermoDiagramGraphicalDataElement)
        {
            if (thermoDiagramGraphicalDataElement.Element(ns + nameof(GraphicalDataImportExportMethods.ElementNames.GraphicData)) != null)
            {
                var canvasGraphicalObject = thermoDiagram as ICanvasGraphicalObject;
                if (canvasGraphicalObject != null)
                {
                    // Resolves to the ICanvasGraphicalObject overload below, which looks up
                    // GraphicData again.
                    LoadGraphicalDataFromXml(canvasGraphicalObject, ns, thermoDiagramGraphicalDataElement);
                }
            }
        }
        public static void LoadGraphicalDataFromXml(ICanvasGraphicalObject thermoDiagram, XNamespace ns, XElement thermoDiagramGraphicalDataElement)
        {
            var gdGraphicData = thermoDiagramGraphicalDataElement.Element(ns + nameof(GraphicalDataImportExportMethods.ElementNames.GraphicData));
            if (gdGraphicData != null)
            {
                // Gathers the five layout values and hands them to the diagram in one
                // UpdateDoubles call. X, Y and Rotation are read with 0, and Height and Width with
                // 32.
                var layoutGraphicData = new System.Collections.Generic.Dictionary<string, double>();

                GraphicalDataImportExportMethods.LoadGraphicDoubles(ns, gdGraphicData, "X", layoutGraphicData, 0, true);
                GraphicalDataImportExportMethods.LoadGraphicDoubles(ns, gdGraphicData, "Y", layoutGraphicData, 0, true);
                GraphicalDataImportExportMethods.LoadGraphicDoubles(ns, gdGraphicData, "Rotation", layoutGraphicData, 0, true);
                GraphicalDataImportExportMethods.LoadGraphicDoubles(ns, gdGraphicData, "Height", layoutGraphicData, 32, true);
                GraphicalDataImportExportMethods.LoadGraphicDoubles(ns, gdGraphicData, "Width", layoutGraphicData, 32, true);

                thermoDiagram.UpdateDoubles(layoutGraphicData);

                var gdGraphicDataStrings = new System.Collections.Generic.Dictionary<string, string>();
                var labelGraphicData = gdGraphicData.Element(ns + nameof(GraphicalDataImportExportMethods.ElementNames.Label));
                // Without a Label element UpdateStrings is not called at all, so the diagram's
                // label strings are not touched.
                if (labelGraphicData != null)
                {
                    GraphicalDataImportExportMethods.LoadGraphicStrings(ns, labelGraphicData, "Margin", gdGraphicDataStrings, string.Empty, "Margin");
                    GraphicalDataImportExportMethods.LoadGraphicStrings(ns, labelGraphicData, "VerticalAlignment", gdGraphicDataStrings, string.Empty, "VerticalAlignment");
                    GraphicalDataImportExportMethods.LoadGraphicStrings(ns, labelGraphicData, "HorizontalAlignment", gdGraphicDataStrings, string.Empty, "HorizontalAlignment");
                    GraphicalDataImportExportMethods.LoadGraphicStrings(ns, labelGraphicData, "Offset", gdGraphicDataStrings, string.Empty, "Offset");

                    thermoDiagram.UpdateStrings(gdGraphicDataStrings);
                }

                // The flowsheet name is read last, from the GraphicData element itself rather than
                // from the label.
                GraphicalDataImportExportMethods.LoadOwnerFlowSheetName(thermoDiagram, ns, gdGraphicData);
            }
        }
    }
}
