/*
 * Converts the graphic data of diagram items (free shapes, model icons, connectors, plot
 * references, variable references and flowsheet equations) between their in-memory string and
 * double dictionaries and XML elements in the simulation schema namespace, in both directions.
 * Export methods build an element, fill it from GetSValue and DoublesDictionary, and leave out
 * near-zero doubles, sizes equal to a per-kind default and empty strings. The matching importers
 * must therefore restore the same defaults when an element is missing. Most importers collect
 * values into fresh dictionaries and push them with UpdateDoubles and UpdateStrings, while
 * connector strings are written straight into the object's live StringsDictionary. Owner
 * subflowsheets travel by name in XML and by object id in memory. Variable and parameter names can
 * be remapped on import through maps filled when flowsheet variables and parameters are created.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.Graphical
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;
    using System.Xml.XPath;
    using Ixvoto.Utilities;
    using static Ixvoto.Utilities.Constants;
    using Ixvoto.Utilities.Utilities;
    using LibraryManagement.Interfaces;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Engineering.Equations;
    using SimCentral.Server.SimulationBuilding.Engineering.Models;
    using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder;
    using SimCentral.Server.SimulationBuilding.Engineering.Trends;
    using SimCentral.Server.SimulationBuilding.Engineering.Variables;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using IGraphicalContainer = SimCentral.Server.SimulationBuilding.Interfaces.IGraphicalContainer;
    using VariableWrapper = NewCode.VariableWrapper;

    /// <summary>
    /// Holds no state except the read-only Namespaces manager; every method takes the object, the
    /// namespace and the XML node it reads or writes, so export and import must use the same
    /// namespace for element lookups to match.
    /// </summary>
    public static class GraphicalDataImportExportMethods
    {
        /// <summary>
        /// Used in two roles: as the Position attribute value that marks a connector's first point,
        /// and as the attribute name for the source port length inside PortLength; FindPointElement
        /// and LoadPortLength read both back with this same constant.
        /// </summary>
        private const string StartPointAttribute = "Start";
        /// <summary>
        /// Element name under Points that carries the source and target port lengths as its Start
        /// and End attributes.
        /// </summary>
        private const string PortLength = "PortLength";
        /// <summary>
        /// Counterpart of StartPointAttribute, marking the last point and naming the target port
        /// length attribute.
        /// </summary>
        private const string EndPointAttribute = "End";

        /// <summary>
        /// Binds the prefix x to the schema namespace for the duplicate checks in
        /// AssembleVarParamInfoElement; the other XPath queries in this class build their own
        /// manager from the ns argument or use GraphicalDataLoader.Namespaces.
        /// </summary>
        private static readonly XmlNamespaceManager Namespaces;

        static GraphicalDataImportExportMethods()
        {
            // Built once in the static constructor, before any method of the class runs, so the x
            // prefix is registered whenever the XPath duplicate checks use it.
            Namespaces = new XmlNamespaceManager(new NameTable());
            Namespaces.AddNamespace("x", "http://ZaldeLin.Com/NextGenSim/Schema2.0.0");
        }

        /// <summary>
        /// returns null in the Object does not have Circle, Rectangle and Textbox gd definition.
        /// </summary>
        public static XElement AssembleSimulationXmlMsgShapes(ISimObject graphicalObject, XNamespace ns, params XElement[] elements)
        {
            // The kind is chosen by a substring of the object name, tested in the order Circle_,
            // Rectangle_, Textbox_; a name containing several markers takes the first match, and a
            // name with none yields null. Shapes imported through CreateShapeFromXml are requested
            // under names such as Circle_Content, which match here on re-export.
            if (graphicalObject.Name.Contains("Circle_"))
            {
                return AssembleSimulationXmlMsgGdProperties(graphicalObject, "Circle", ns, elements);
            }

            if (graphicalObject.Name.Contains("Rectangle_"))
            {
                return AssembleSimulationXmlMsgGdProperties(graphicalObject, "Rectangle", ns, elements);
            }

            if (graphicalObject.Name.Contains("Textbox_"))
            {
                return AssembleSimulationXmlMsgGdProperties(graphicalObject, "Textbox", ns, elements);
            }

            return null;
        }

        /// <summary>
        /// Builds the Shape element: the caller's elements first, then Type, then the non-default
        /// doubles, the Label, Fill and Lines groups and the owner flowsheet name. The cast to
        /// ICanvasGraphicalObject throws InvalidCastException for any other object, while the
        /// string step does nothing unless the object is a GraphicalObject.
        /// </summary>
        private static XElement AssembleSimulationXmlMsgGdProperties(ISimObject graphicalObject, string type, XNamespace ns, XElement[] elements)
        {
            // XElement ignores the null content, so the element starts out holding just the
            // caller's elements.
            XElement simulationDiagramMsgGraphicData = new XElement(ns + "Shape", null, elements);
            XElement nameShape = new XElement(ns + "Type", type);
            simulationDiagramMsgGraphicData.Add(nameShape);

            // 70 by 70 is the shape size that is left out of the XML; LoadGraphicDataProperties
            // restores a missing Height and Width to 70, so a 70x70 circle round-trips without any
            // size elements.
            AssembleGdDoubles(graphicalObject, ns, simulationDiagramMsgGraphicData, 70, 70);
            AssembleGdStrings(graphicalObject, type, ns, simulationDiagramMsgGraphicData);
            AssembleOwnerFlowsheetNameElement((ICanvasGraphicalObject)graphicalObject, ns, simulationDiagramMsgGraphicData);
            return simulationDiagramMsgGraphicData;
        }

        /// <summary>
        /// Method that converts the double values stored in the graphicalObject dictionary into an XML format.
        /// </summary>
        internal static void AssembleGdDoubles(ISimObject graphicalObject, XNamespace ns, XElement shapeElement, double height = 0, double width = 0)
        {
            // Objects that are not ICanvasGraphicalObject contribute nothing, and shapeElement is
            // left unchanged.
            if (graphicalObject is ICanvasGraphicalObject gd)
            {
                // Each dictionary entry becomes an element named after its key, so keys must be
                // valid XML names; elements appear in the dictionary's enumeration order.
                foreach (var pair in gd.DoublesDictionary)
                {
                    string key = pair.Key;
                    // A value is written only if its magnitude exceeds 1e-10, it is not a default
                    // Height or Width, and it is not InitialHeight or InitialWidth, which the
                    // importers fill in themselves. With height 70, a Height of 70.0000001 is
                    // skipped and 71 is written; an X of 0 is skipped because an absent X imports
                    // as 0.
                    var value = pair.Value;

                    // ignore empty values
                    if (Math.Abs(value) > 1e-10 &&
                        !SkipDefaultValue(key, value, height, width) &&
                        key != "InitialHeight" && key != "InitialWidth")
                    {
                        // assemble the xml element and add it into the shape element
                        XElement gdProperty = new XElement(ns + key, value);
                        shapeElement.Add(gdProperty);
                    } 
                }
            }    
        }

        /// <summary>
        /// True when the entry is Height or Width and lies within 1e-06 of the caller's default.
        /// With a default of 0, as variable references use, only sizes below 1e-06 are skipped, so
        /// practically any set size is written.
        /// </summary>
        private static bool SkipDefaultValue(string key, double value, double height, double width)
        {
            if (key == "Height" && Math.Abs(value - height) < 1e-06)
            {
                return true;
            }

            if (key == "Width" && Math.Abs(value - width) < 1e-06)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Method that converts the connecter DoubleProperties into an XML format.
        /// </summary>
        private static void AssembleConnectorGdDoubles(ISimObject graphicalObject, XNamespace ns, XElement element)
        {
            // Only a GraphicalObject carries points, so other objects add no Points element.
            // Output order is the Start point, the intermediate points in list order, the End
            // point, then PortLength; on import the end points are found by their Position
            // attribute, not by order.
            if (graphicalObject is GraphicalObject gd)
            {
                XElement xmlPoints = new XElement(ns + "Points");
                // Start and End points use the Points element's own namespace and are written
                // unconditionally, even at the origin.
                AddPointElement(gd.StartPoint, StartPointAttribute, xmlPoints);
                /*If the connector's routing type is not automatic, we share the coordinates within the namespace. 
                We use Informational namespace for auto routed connectors because when uploaded back from the server, points should not be used
                while re-calculating coordinates.*/
                XNamespace externalNamespace = IsRoutingNotAutomatic(gd) ? ns : ExportUtilities.InformationalNamespace(ns);
                // Intermediate points carry no Position attribute; FindIntermediatePointElements
                // selects x:Point without @Position in ns only, so points written in a different
                // namespace for automatic routes are not read back.
                foreach (Point point in gd.IntermediatePoints)
                {
                    AddIntermediatePointToXElement(externalNamespace, point, xmlPoints);
                }
                AddPointElement(gd.EndPoint, EndPointAttribute, xmlPoints);
                // Null lengths are left out, and when both are null no PortLength element is
                // written.
                AddPortsLength(gd.SourcePortLength, gd.TargetPortLength, xmlPoints);
                
                if (!string.IsNullOrEmpty(xmlPoints.Value) || xmlPoints.HasElements)
                {
                    element.Add(xmlPoints);
                }
            }
        }

        /// <summary>
        /// Adds a PortLength element with Start and/or End attributes; for example, source 12.5 and
        /// target null gives a PortLength with Start only. It takes the Points element's namespace
        /// so that LoadPortLength's x:PortLength query finds it.
        /// </summary>
        private static void AddPortsLength(double? sourceLength, double? targetLength, XElement xmlPointsElement)
        {
            XElement portLengthElement = new XElement(xmlPointsElement.Name.Namespace + PortLength);
            if (sourceLength.HasValue)
            {
                portLengthElement.SetAttributeValue(StartPointAttribute, sourceLength);
            }

            if (targetLength.HasValue)
            {
                portLengthElement.SetAttributeValue(EndPointAttribute, targetLength);
            }

            if (!portLengthElement.HasAttributes)
            {
                return;
            }

            xmlPointsElement.Add(portLengthElement);
        }

        /// <summary>
        /// Writes a bare Point with X and Y children in the given namespace, which may differ from
        /// the Points element's namespace.
        /// </summary>
        private static void AddIntermediatePointToXElement(XNamespace ns, Point point, XElement xmlPointsElement)
        {
            XElement xmlPoint = new XElement(ns + "Point");
            xmlPoint.Add(new XElement(ns + "X", point.X));
            xmlPoint.Add(new XElement(ns + "Y", point.Y));
            xmlPointsElement.Add(xmlPoint);
        }

        /// <summary>
        /// Marks the point with Position so that import can tell end points from intermediate ones;
        /// X and Y take the Points element's namespace, which TryCreatePointFromXElement expects.
        /// </summary>
        private static void AddPointElement(Point point, string position, XElement xmlPointsElement)
        {
            XNamespace ns = xmlPointsElement.Name.Namespace;
            XElement xmlPoint = new XElement(ns + "Point");
            xmlPoint.SetAttributeValue("Position", position);
            xmlPoint.Add(new XElement(ns + "X", point.X));
            xmlPoint.Add(new XElement(ns + "Y", point.Y));
            xmlPointsElement.Add(xmlPoint);
        }

        /// <summary>
        /// Method that converts the connecter properties into an XML format.
        /// </summary>
        private static void AssembleGdStrings(ISimObject graphicalObject, string type, XNamespace ns, XElement shapeElement)
        {
            // Each group is built empty and added only if its Value, the concatenated text of all
            // its descendants, is non-empty. Style flags such as Bold are empty elements, so a
            // Label holding only flags has an empty Value and is not written here;
            // AssembleGdStringsModels instead tests for any child node.
            if (graphicalObject is GraphicalObject gd)
            {
                XElement label = new XElement(ns + "Label", null);
                AssembleGdStringProperties(gd, ns, label, "Text", "Text");
                AssembleGdStringProperties(gd, ns, label, "FontFamily", "Font");
                AssembleGdStringProperties(gd, ns, label, "FontSize", "Size");
                AssembleGdStringProperties(gd, ns, label, "ObjectTextColor", "Color");
                // FontBold becomes an empty Bold element only when its stored value is the word
                // Bold; LoadGraphicStringsStyle turns an empty Bold back into FontBold = Bold.
                AssembleGdStringLabelStyle(gd, ns, label, "FontBold", "Bold");
                AssembleGdStringLabelStyle(gd, ns, label, "FontItalic", "Italic");
                AssembleGdStringLabelStyle(gd, ns, label, "Underline", "Underline");
                if (!string.IsNullOrEmpty(label.Value))
                {
                    shapeElement.Add(label);
                }

                XElement fill = new XElement(ns + "Fill", null);
                // Fill holds just the fill colour, while Lines gathers border colour, style and
                // thickness.
                AssembleGdStringProperties(gd, ns, fill, "ModelFillColor", "Color");
                if (!string.IsNullOrEmpty(fill.Value))
                {
                    shapeElement.Add(fill);
                }

                XElement lines = new XElement(ns + "Lines", null);
                AssembleGdStringProperties(gd, ns, lines, "ModelBorderColor", "Color");
                AssembleGdStringProperties(gd, ns, lines, "ModelBorderlineStyle", "Style");
                AssembleGdStringProperties(gd, ns, lines, "ModelBorderSize", "Thickness");
                if (!string.IsNullOrEmpty(lines.Value))
                {
                    shapeElement.Add(lines);
                }
            }
        }

        /// <summary>
        /// Writes a flag element with no content when the stored value equals the XML name itself;
        /// for example, FontItalic = Italic gives an empty Italic element. Any other value,
        /// including true, writes nothing.
        /// </summary>
        private static void AssembleGdStringLabelStyle(ICanvasGraphicalObject gd, XNamespace ns, XElement shapeElement, string graphicDataKey, string xmlKey)
        {
            var font = gd.GetSValue(graphicDataKey);
            if (!string.IsNullOrEmpty(font) && font == xmlKey)
            {
                shapeElement.Add(new XElement(ns + xmlKey));
            }
        }

        /// <summary>
        /// Like AssembleGdStringLabelStyle, but a value other than the XML name is kept as element
        /// text: Margin = 4 gives a Margin element with text 4, while Margin = Margin gives an
        /// empty Margin. LoadGraphicStringsStyle reverses both forms.
        /// </summary>
        private static void AssembleGdStringLabelStyleWithValue(GraphicalObject gd, XNamespace ns, XElement shapeElement, string graphicDataKey, string xmlKey)
        {
            string value = gd.GetSValue(graphicDataKey);
            if (!string.IsNullOrEmpty(value))
            {
                if (value == xmlKey)
                {
                    shapeElement.Add(new XElement(ns + xmlKey));
                }
                else
                {
                    shapeElement.Add(new XElement(ns + xmlKey, value));
                }
            }
        }

        /// <summary>
        /// Method that converts the connector string properties into an XML format.
        /// </summary>
        internal static void AssembleGdStringProperties(ICanvasGraphicalObject grap, XNamespace ns, XElement shapeElement, string graphicDataKey, string xmlKey)
        {
            // Null or empty values are skipped, so an absent element on import means the key was
            // unset or empty; the value is written as text without any conversion or check.
            string value = grap.GetSValue(graphicDataKey);
            if (!string.IsNullOrEmpty(value))
            {
                XElement element = new XElement(ns + xmlKey, value);
                shapeElement.Add(element);
            }
        }

        private static bool IsRoutingNotAutomatic(GraphicalObject graphicalObject)
        {
            var route = graphicalObject.GetSValue("Route");
            // Only "Straight", "Manual" and "DamBuster" (the route whose bend points the canvas
            // keeps), compared case-insensitively, count as non-automatic. Empty, missing and every
            // other route value are treated as automatic.
            return !string.IsNullOrEmpty(route) &&
                   (route.Equals("Straight", StringComparison.OrdinalIgnoreCase) ||
                    route.Equals("Manual", StringComparison.OrdinalIgnoreCase) ||
                    route.Equals("DamBuster", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Route is written only for non-automatic routes and keeps its stored spelling; an
        /// automatic route leaves no Route element, so UpdateConnectorStrings leaves any existing
        /// Route entry untouched on import.
        /// </summary>
        private static void AssembleGdStringRoute(GraphicalObject grap, XNamespace ns, XElement shapeElement, string xmlKey)
        {
            if (IsRoutingNotAutomatic(grap))
            {
                XElement element = new XElement(ns + xmlKey, grap.GetSValue("Route"));
                shapeElement.Add(element);
            }
        }

        /// <summary>
        /// Takes as input the Shape one line element and creates a shape on the graphic context
        /// </summary>
        public static ISimObject CreateShapeFromXml(IGraphicalContainer graphicalContainer, XElement shapeXElement)
        {
            // The explicit cast throws for a container of another type, while a null container
            // passes through and is caught by the check below.
            GraphicalContainer grap = (GraphicalContainer)graphicalContainer;
            XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
            // A missing Type returns null without creating anything.
            string type = (string)shapeXElement.Element(ns + "Type");

            if (grap != null && type != null)
            {
                // Requests a name such as Rectangle_Content so that AssembleSimulationXmlMsgShapes
                // can classify the shape again on export.
                string name = type + "_Content";
                Shape shape = grap.AddShape(null, name);
                LoadGraphicDataProperties(shape, type, ns, shapeXElement);
                LoadOwnerFlowSheetName(shape, ns, shapeXElement);
                return shape;
            }

            return null;
        }

        /// <summary>
        /// Populates the graphic data properties.
        /// </summary>
        internal static void LoadGraphicDataProperties(Shape graphicalShape, string type, XNamespace ns, XElement modelXElement)
        {
            // Doubles are gathered into a new dictionary and applied in one UpdateDoubles call. X
            // and Y always get an entry (0 when absent), Z and Rotation only when present, and
            // Height and Width fall back to 70, the same default the shape exporter leaves out.
            Dictionary<string, double> doublesDictionary = new Dictionary<string, double>();
            LoadGraphicDoubles(ns, modelXElement, "X", doublesDictionary, default(double));
            LoadGraphicDoubles(ns, modelXElement, "Y", doublesDictionary, default(double));
            LoadGraphicDoubles(ns, modelXElement, "Z", doublesDictionary, default(double));
            LoadGraphicDoubles(ns, modelXElement, "Rotation", doublesDictionary, default(double));
            // A Height outside the range checked by IsValueFromXmlOutOfRange, such as 20000, is
            // also replaced by 70.
            LoadGraphicDoubles(ns, modelXElement, "Height", doublesDictionary, 70);
            LoadGraphicDoubles(ns, modelXElement, "Width", doublesDictionary, 70);
            LoadOwnerFlowSheetName(graphicalShape, ns, modelXElement);
            graphicalShape.UpdateDoubles(doublesDictionary);

            Dictionary<string, string> stringsDictionary = new Dictionary<string, string>();

            // Label element
            var label = modelXElement.Element(ns + "Label");
            // A missing Label, Lines or Fill group adds none of its keys to the dictionary.
            if (label != null)
            {
                // Whether the prefix argument is null or empty, the dictionary key is the plain
                // internal name, such as FontFamily.
                LoadGraphicStrings(ns, label, "Text", stringsDictionary, string.Empty, "Text");
                LoadGraphicStrings(ns, label, "Font", stringsDictionary, null, "FontFamily");
                LoadGraphicStrings(ns, label, "Size", stringsDictionary, null, "FontSize");
                LoadGraphicStrings(ns, label, "Color", stringsDictionary, null, "ObjectTextColor");
                // An empty Bold element maps to FontBold = Bold, and a Bold element with text
                // keeps that text.
                LoadGraphicStringsStyle(ns, label, "Bold", stringsDictionary, null, "FontBold");
                LoadGraphicStringsStyle(ns, label, "Italic", stringsDictionary, null, "FontItalic");
                LoadGraphicStringsStyle(ns, label, "Underline", stringsDictionary, null, "Underline");
            }

            // Lines element
            var lines = modelXElement.Element(ns + "Lines");
            if (lines != null)
            {
                LoadGraphicStrings(ns, lines, "Color", stringsDictionary, null, "ModelBorderColor");
                LoadGraphicStrings(ns, lines, "Style", stringsDictionary, null, "ModelBorderlineStyle");
                LoadGraphicStrings(ns, lines, "Thickness", stringsDictionary, null, "ModelBorderSize");
            }

            // Fill element
            var fill = modelXElement.Element(ns + "Fill");
            if (fill != null)
            {
                LoadGraphicStrings(ns, fill, "Color", stringsDictionary, null, "ModelFillColor");
            }

            // Strings are applied after the doubles, and the dictionary holds only keys found in
            // the XML.
            graphicalShape.UpdateStrings(stringsDictionary);
        }

        /// <summary>
        /// Stores the text of one child element under the internal key, or under GD: plus prefix
        /// plus key when a prefix is given. The indexer overwrites existing keys, so callers may
        /// fill one dictionary from several groups; a missing child leaves the dictionary
        /// unchanged, and an empty child stores an empty string.
        /// </summary>
        internal static void LoadGraphicStrings(XNamespace ns, XElement modelXElement, string graphicProperty, Dictionary<string, string> dict, string namePrefix, string internalProperty)
        {
            var element = modelXElement.Element(ns + graphicProperty);
            if (element == null)
            {
                return;
            }

            dict[string.IsNullOrEmpty(namePrefix) ? internalProperty : "GD:" + namePrefix + internalProperty] = (string)element;
        }

        /// <summary>
        /// Reads a flag-like child. Without a prefix, an empty element stores the element name (an
        /// empty Italic gives FontItalic = Italic) and a non-empty one stores its text, both
        /// through the overwriting indexer. With a prefix, GD:prefix+name is added with the element
        /// name when the text is empty or parses as a Boolean, even false; Add throws if the key
        /// exists, and other text is ignored.
        /// </summary>
        private static void LoadGraphicStringsStyle(XNamespace ns, XElement modelXElement, string graphicProperty, Dictionary<string, string> dict, string namePrefix, string internalProperty)
        {
            var element = modelXElement.Element(ns + graphicProperty);
            if (element == null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(namePrefix))
            {
                if (string.IsNullOrEmpty(element.Value))
                {
                    dict.Add("GD:" + namePrefix + internalProperty, graphicProperty);
                }
                else
                {
                    bool booleanValue;
                    if (bool.TryParse(element.Value, out booleanValue))
                    {
                        dict.Add("GD:" + namePrefix + internalProperty, graphicProperty);
                    }
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(element.Value))
                {
                    dict[internalProperty] = element.Value;
                }
                else
                {
                    dict[internalProperty] = graphicProperty;
                }
            }
        }

        /// <summary>
        /// Reads one double child into dict. A present element goes through the XML double
        /// conversion, which throws FormatException on non-numeric text, and an out-of-range value
        /// is replaced by the default. An absent X or Y adds 0, an absent property with a positive
        /// default adds that default unless addDefaultToDictionary is false, and anything else adds
        /// nothing. Add throws on a repeated key, so each property may be loaded once per
        /// dictionary.
        /// </summary>
        internal static void LoadGraphicDoubles(XNamespace ns, XElement modelXElement, string graphicProperty, Dictionary<string, double> dict, double defaultPropertyValue = default(double), bool addDefaultToDictionary = true)
        {
            XElement element = modelXElement.Element(ns + graphicProperty);
            if (element != null)
            {
                double value = (double)element;
                if (IsValueFromXmlOutOfRange(value, graphicProperty))
                {
                    value = defaultPropertyValue;
                }

                dict.Add(graphicProperty, value);
            }
            else
            {
                // With the default of 0 used for X and Y in this class, only this zero entry is
                // added and the positive-default branch below is not reached.
                if (graphicProperty == "X" || graphicProperty == "Y")
                {
                    dict.Add(graphicProperty, 0.0);
                }

                // Example: a missing Width with default 140 adds Width = 140, while a missing
                // Height with default 30 and addDefaultToDictionary false adds nothing.
                if (defaultPropertyValue > 0 & addDefaultToDictionary)
                {
                    dict.Add(graphicProperty, defaultPropertyValue);
                }
            }
        }

        /// <summary>
        /// Unlike LoadGraphicDoubles, this returns a value and looks under GraphicData/Icon of
        /// modelXElement through XPath with GraphicalDataLoader.Namespaces, not for a direct child
        /// in ns. A found value is range-checked the same way; when the element is absent, the
        /// result is the default if it is positive and 0 otherwise.
        /// </summary>
        internal static double GetGraphicDoubles(XNamespace ns, XElement modelXElement, string graphicProperty, double defaultPropertyValue = default(double))
        {
            double propertyValue = 0;
            XElement element = modelXElement.XPathSelectElement("./x:GraphicData/x:Icon/x:" + graphicProperty, GraphicalDataLoader.Namespaces);
            if (element != null)
            {
                propertyValue = (double)element;
                if (IsValueFromXmlOutOfRange(propertyValue, graphicProperty))
                {
                    propertyValue = defaultPropertyValue;
                }

                return propertyValue;
            }

            // X and Y already start at 0, so a missing element gives 0 both through this branch
            // and with a zero default; a missing Width with default 50 returns 50.
            bool updateToZero = graphicProperty == "X" || graphicProperty == "Y" ? true : false;
            if (updateToZero)
            {
                propertyValue = 0;
            }

            if (defaultPropertyValue > 0)
            {
                propertyValue = defaultPropertyValue;
            }

            return propertyValue;
        }

        /// <summary>
        /// Only X, Y, Z, Height and Width are checked, so Rotation and any other property are never
        /// out of range. Coordinates must lie within plus or minus 1e8 and sizes within 0 to 10000,
        /// as decided by IsBetween; a Width of -5 is therefore replaced by the caller's default.
        /// </summary>
        private static bool IsValueFromXmlOutOfRange(double valueFromXml, string graphicProperty)
        {
            bool outOfRange = false;
            switch (graphicProperty)
            {
                case "X":
                case "Y":
                case "Z":
                    if (!valueFromXml.IsBetween(-1e+08, 1e+08))
                    {
                        outOfRange = true;
                    }

                    break;
                case "Height":
                case "Width":
                    if (!valueFromXml.IsBetween(0, 10000))
                    {
                        outOfRange = true;
                    }

                    break;
            }

            return outOfRange;
        }

        /// <summary>
        /// Method that converts the Models graphic data into an XML format.
        /// </summary>
        public static XElement AssembleSimulationXmlMsgModels(ICanvasGraphicalObject graphicalObject, XNamespace ns, bool writeName = true, params XElement[] elements)
        {
            // The caller's elements come first, and everything else is appended after them.
            XElement iconElement = new XElement(ns + "Icon", null, elements);

            // The owner model's icon size is the default that is left out, so an icon at its
            // model's native size writes no Height or Width and CreateModelGraphicalData restores
            // the same values; without a model owner the default is 0 by 0.
            double height = 0, width = 0;
            var model = graphicalObject.Owner as IModelBase;
            if (model != null)
            {
                height = model.IconHeight;
                width = model.IconWidth;
            }

            if (writeName)
            {
                // The Name element is skipped for the ParentCanvas and Icons objects and for
                // unnamed ones; CreateGraphicalProperties returns null when it finds a Name under
                // GraphicData/Icon.
                AddNameElement(graphicalObject, ns, iconElement, graphicalObject.Name);
            }
            AssembleGdDoubles(graphicalObject, ns, iconElement, height, width);
            AssembleGdStringsModels(graphicalObject, ns, iconElement);
            AssembleOwnerFlowsheetNameElement(graphicalObject, ns, iconElement);

            // assemble Graphic data informational namespace.
            string iconName = model?.GetCurrentIconNameFromConditions();
            // The current icon name goes in the informational namespace; none of this class's
            // loaders read IconName back.
            if (iconName != null)
            {
                XElement nameElement = new XElement(ExportUtilities.InformationalNamespace(ns) + "IconName", new XText(iconName));
                iconElement.Add(nameElement);
            }
            // An icon with no text content returns null, even one holding only empty flag elements
            // such as FlipX, so callers must handle null.
            return string.IsNullOrEmpty(iconElement.Value) ? null : iconElement;
        }

        /// <summary>
        /// Tests graphicalObject.Name but writes the name argument.
        /// </summary>
        private static void AddNameElement(ICanvasGraphicalObject graphicalObject, XNamespace ns, XElement element, string name)
        {
            if (!string.IsNullOrEmpty(graphicalObject.Name) &&
                graphicalObject.Name != "ParentCanvas" &&
                graphicalObject.Name != "Icons")
            {
                XElement iconName = new XElement(ns + "Name", name);
                element.Add(iconName);
            }
        }

        /// <summary>
        /// Method that converts the Models String Properties into an XML format.
        /// </summary>
        public static void AssembleGdStringsModels(ICanvasGraphicalObject graphicalObject, XNamespace ns, XElement iconElement)
        {
            // Label element
            XElement label = new XElement(ns + "Label", null);
            // Label uses the shape mapping plus the margin, alignment and offset keys, but it is
            // kept when it has any child node, so a Label holding only an empty Bold flag is still
            // written.
            var key = "FontFamily";
            AssembleGdStringProperties(graphicalObject, ns, label, key, "Font");

            key = "FontSize";
            AssembleGdStringProperties(graphicalObject, ns, label, key, "Size");

            key = "ObjectTextColor";
            AssembleGdStringProperties(graphicalObject, ns, label, key, "Color");

            key = "FontBold";
            AssembleGdStringLabelStyle(graphicalObject, ns, label, key, "Bold");

            key = "FontItalic";
            AssembleGdStringLabelStyle(graphicalObject, ns, label, key, "Italic");

            key = "Underline";
            AssembleGdStringLabelStyle(graphicalObject, ns, label, key, "Underline");

            // Margin, the alignments and Offset are written as text; CreateModelGraphicalData
            // reads them back through LoadGraphicStringsStyle, which keeps non-empty text.
            AssembleGdStringProperties(graphicalObject, ns, label, "Margin", "Margin");
            AssembleGdStringProperties(graphicalObject, ns, label, "Alignment", "Alignment");
            AssembleGdStringProperties(graphicalObject, ns, label, "HorizontalAlignment", "HorizontalAlignment");
            AssembleGdStringProperties(graphicalObject, ns, label, "VerticalAlignment", "VerticalAlignment");
            AssembleGdStringProperties(graphicalObject, ns, label, "Offset", "Offset");
            if (label.Nodes().Any())
            {
                iconElement.Add(label);
            }

            // Icon element
            XElement fill = new XElement(ns + "Fill", null);

            key = "ModelFillColor";
            AssembleGdStringProperties(graphicalObject, ns, fill, key, "Color");
            if (!string.IsNullOrEmpty(fill.Value))
            {
                iconElement.Add(fill);
            }

            // FlipX and FlipY are written as empty elements only when their value equals
            // GraphicalSimObject.ApplyFlipString; on import, the element's presence alone sets
            // that same string, whatever its content.
            key = "FlipX";
            string value = graphicalObject.GetSValue(key);
            if (!string.IsNullOrEmpty(value) && value == GraphicalSimObject.ApplyFlipString)
            {
                XElement flipX = new XElement(ns + key);
                iconElement.Add(flipX);
            }

            // Obstacle is written only when the stored value is exactly false, with that text;
            // other values produce no element, and CreateModelGraphicalData sets Obstacle = false
            // whenever the element exists.
            key = "Obstacle";
            string stringValue = graphicalObject.GetSValue(key);
            if (stringValue == "false")
            {
                XElement flipX = new XElement(ns + key);
                flipX.SetValue(stringValue);
                iconElement.Add(flipX);
            }

            key = "FlipY";
            value = graphicalObject.GetSValue(key);
            if (!string.IsNullOrEmpty(value) && value == GraphicalSimObject.ApplyFlipString)
            {
                XElement flipY = new XElement(ns + key);
                iconElement.Add(flipY);
            }

            // Thumbnail text is copied as is, with no size or format check.
            key = "Thumbnail";
            value = graphicalObject.GetSValue(key);
            if (!string.IsNullOrEmpty(value))
            {
                XElement thumbnail = new XElement(ns + key, value);
                iconElement.Add(thumbnail);
            }

            // Lines element
            XElement lines = new XElement(ns + "Lines", null);

            // Lines is added only when its concatenated text is non-empty, which holds whenever
            // any of the three border keys has a value.
            key = "ModelBorderColor";
            AssembleGdStringProperties(graphicalObject, ns, lines, key, "Color");

            key = "ModelBorderlineStyle";
            AssembleGdStringProperties(graphicalObject, ns, lines, key, "Style");

            key = "ModelBorderSize";
            AssembleGdStringProperties(graphicalObject, ns, lines, key, "Thickness");
            if (!string.IsNullOrEmpty(lines.Value))
            {
                iconElement.Add(lines);
            }
        }


        /// <summary>
        /// Takes as input the icon XML message structure and populates the IGraphicalProperties data object with its properties.
        /// </summary>
        public static GraphicalProperties CreateGraphicalProperties(XNamespace ns, XElement xmlIcons)
        {
            // Check if the model has a child flowsheet first
            XElement child = xmlIcons.XPathSelectElement("./x:GraphicData/x:Icon/x:Name", GraphicalDataLoader.Namespaces);
            // A Name under GraphicData/Icon makes the method return null. Otherwise the values
            // come from GraphicData/Icon through GetGraphicDoubles, with Height defaulting to 68
            // and Width to 50 when missing or out of range.
            if (child != null)
            {
                return null;
            }

            GraphicalProperties go = new GraphicalProperties();
            // X, Y, Z and Rotation fall back to 0 when missing; Z passes no default, so an
            // out-of-range Z also becomes 0.
            go.X = GetGraphicDoubles(ns, xmlIcons, "X");
            go.Y = GetGraphicDoubles(ns, xmlIcons, "Y");
            go.Z = GetGraphicDoubles(ns, xmlIcons, "Z");
            go.Rotation = GetGraphicDoubles(ns, xmlIcons, "Rotation");
            go.Height = GetGraphicDoubles(ns, xmlIcons, "Height", 68);
            go.Width = GetGraphicDoubles(ns, xmlIcons, "Width", 50);

            // Add the initial height and initial width which won't be serialized
            XElement xInitialHeight = xmlIcons.Element(ns + "InitialHeight");
            // InitialHeight and InitialWidth are read as direct children of xmlIcons, not under
            // GraphicData/Icon, default to 118 and 100, and are not range-checked.
            if (xInitialHeight != null)
            {
                go.InitialHeight = (double)xInitialHeight;
            }
            else
            {
                go.InitialHeight = 118;
            }

            XElement xInitialWidth = xmlIcons.Element(ns + "InitialWidth");
            if (xInitialWidth != null)
            {
                go.InitialWidth = (double)xInitialWidth;
            }
            else
            {
                go.InitialWidth = 100;
            }

            return go;
        }


        /// <summary>
        /// Populates the model's icon with data from an XML message
        /// </summary>
        public static void CreateModelGraphicalData(ICanvasGraphicalObject graphicalObject, XNamespace ns, XElement xmlIcons, IModelBase model)
        {
            // Height and Width default to the model's current icon size, mirroring
            // AssembleSimulationXmlMsgModels, which omits them when they equal it; a model with
            // IconHeight 60 and no Height element gets Height = 60.
            Dictionary<string, double> doublesDictionary = new Dictionary<string, double>();

            double height = 0, width = 0;
            height = model.IconHeight;
            width = model.IconWidth;

            LoadGraphicDoubles(ns, xmlIcons, "X", doublesDictionary, default(double));
            LoadGraphicDoubles(ns, xmlIcons, "Y", doublesDictionary, default(double));
            LoadGraphicDoubles(ns, xmlIcons, "Z", doublesDictionary, default(double));
            LoadGraphicDoubles(ns, xmlIcons, "Rotation", doublesDictionary, default(double));
            LoadGraphicDoubles(ns, xmlIcons, "Height", doublesDictionary, height);
            LoadGraphicDoubles(ns, xmlIcons, "Width", doublesDictionary, width);

            // Add the initial height and initial width which won't be serialized
            XElement xInitialHeight = xmlIcons.Element(ns + "InitialHeight");
            // InitialHeight and InitialWidth are always added, as 118 and 100 when missing, and
            // AssembleGdDoubles never writes them back.
            double initialHeight = 118;
            if (xInitialHeight != null)
            {
                initialHeight = (double)xInitialHeight;
            }

            doublesDictionary.Add("InitialHeight", initialHeight);

            XElement xInitialWidth = xmlIcons.Element(ns + "InitialWidth");
            double initialWidth = 100;
            if (xInitialWidth != null)
            {
                initialWidth = (double)xInitialWidth;
            }

            doublesDictionary.Add("InitialWidth", initialWidth);

            // Doubles are applied before any strings.
            graphicalObject.UpdateDoubles(doublesDictionary);

            Dictionary<string, string> stringsDictionary = new Dictionary<string, string>();

            // FlipX and FlipY are first copied with their text and then, when present, replaced by
            // ApplyFlipString, so an empty FlipX element becomes the flip marker.
            LoadGraphicStrings(ns, xmlIcons, "FlipX", stringsDictionary, string.Empty, "FlipX");
            LoadGraphicStrings(ns, xmlIcons, "FlipY", stringsDictionary, string.Empty, "FlipY");
            if (stringsDictionary.ContainsKey("FlipX"))
            {
                stringsDictionary["FlipX"] = GraphicalSimObject.ApplyFlipString;
            }

            if (stringsDictionary.ContainsKey("FlipY"))
            {
                stringsDictionary["FlipY"] = GraphicalSimObject.ApplyFlipString;
            }

            // Thumbnail is loaded and then set again to the element's Value, which is the same
            // text.
            LoadGraphicStrings(ns, xmlIcons, "Thumbnail", stringsDictionary, string.Empty, "Thumbnail");
            var thumbnailElement = xmlIcons.Element(ns + "Thumbnail");
            if (stringsDictionary.ContainsKey("Thumbnail") && thumbnailElement != null)
            {
                stringsDictionary["Thumbnail"] = thumbnailElement.Value;
            }

            // Obstacle in any form, even with the text true, becomes false.
            LoadGraphicStrings(ns, xmlIcons, "Obstacle", stringsDictionary, string.Empty, "Obstacle");
            if (stringsDictionary.ContainsKey("Obstacle"))
            {
                stringsDictionary["Obstacle"] = "false";
            }

            // Label element
            var label = xmlIcons.Element(ns + "Label");
            if (label != null)
            {
                // Label keys use the plain internal names; flags and layout values go through
                // LoadGraphicStringsStyle, so an empty Margin element stores Margin = Margin.
                LoadGraphicStrings(ns, label, "Font", stringsDictionary, string.Empty, "FontFamily");
                LoadGraphicStrings(ns, label, "Size", stringsDictionary, string.Empty, "FontSize");
                LoadGraphicStrings(ns, label, "Color", stringsDictionary, string.Empty, "ObjectTextColor");
                // These entries are set with the indexer. The FlipX, FlipY, Thumbnail and Obstacle keys
                // above must not collide with them.
                LoadGraphicStringsStyle(ns, label, "Bold", stringsDictionary, string.Empty, "FontBold");
                LoadGraphicStringsStyle(ns, label, "Italic", stringsDictionary, string.Empty, "FontItalic");
                LoadGraphicStringsStyle(ns, label, "Underline", stringsDictionary, string.Empty, "Underline");
                LoadGraphicStringsStyle(ns, label, "Margin", stringsDictionary, string.Empty, "Margin");
                LoadGraphicStringsStyle(ns, label, "Alignment", stringsDictionary, string.Empty, "Alignment");
                LoadGraphicStringsStyle(ns, label, "VerticalAlignment", stringsDictionary, string.Empty, "VerticalAlignment");
                LoadGraphicStringsStyle(ns, label, "HorizontalAlignment", stringsDictionary, string.Empty, "HorizontalAlignment");
                LoadGraphicStringsStyle(ns, label, "Offset", stringsDictionary, string.Empty, "Offset");
            }

            // Lines element
            var lines = xmlIcons.Element(ns + "Lines");
            if (lines != null)
            {
                LoadGraphicStrings(ns, lines, "Color", stringsDictionary, string.Empty, "ModelBorderColor");
                LoadGraphicStrings(ns, lines, "Style", stringsDictionary, string.Empty, "ModelBorderlineStyle");
                LoadGraphicStrings(ns, lines, "Thickness", stringsDictionary, string.Empty, "ModelBorderSize");
            }

            // Fill element
            var fill = xmlIcons.Element(ns + "Fill");
            if (fill != null)
            {
                LoadGraphicStrings(ns, fill, "Color", stringsDictionary, string.Empty, "ModelFillColor");
            }

            // The owner flowsheet is resolved after UpdateStrings and stored through SetSValue as
            // OwnerFlowsheetId.
            graphicalObject.UpdateStrings(stringsDictionary);
            LoadOwnerFlowSheetName(graphicalObject, ns, xmlIcons);
        }

        /// <summary>
        /// Method that converts the Connector Icons into an XML format.
        /// </summary>
        public static XElement AssembleConnectorXmlMsg(ISimObject graphicalObject, XNamespace ns)
        {
            // The connector Icon is always returned, even with no children, unlike
            // AssembleSimulationXmlMsgModels, which can return null.
            XElement icon = new XElement(ns + "Icon");

            // Points come first, then Lines, Label, the owner flowsheet name and the references;
            // both steps do nothing unless the object is a GraphicalObject.
            AssembleConnectorGdDoubles(graphicalObject, ns, icon);
            AssembleConnectorGdStrings(graphicalObject, ns, icon);

            return icon;
        }

        /// <summary>
        /// Method that converts the Connector properties into an XML format.
        /// </summary>
        private static void AssembleConnectorGdStrings(ISimObject graphicalObject, XNamespace ns, XElement iconElement)
        {
            // Lines is kept only when some text exists and Label when it has any node, so empty
            // flag elements survive in Label while Lines needs at least one valued entry.
            if (graphicalObject is GraphicalObject gd)
            {
                XElement lines = AssembleLinesElement(ns, gd);
                if (!string.IsNullOrEmpty(lines.Value))
                {
                    iconElement.Add(lines);
                }

                XElement label = AssembleLabelElement(ns, gd);
                if (label.Nodes().Any())
                {
                    iconElement.Add(label);
                }

                AssembleOwnerFlowsheetNameElement(gd, ns, iconElement);
                // FromReference and ToReference are written as direct children of Icon, where
                // LoadReferences reads them.
                AddReferences(ns, gd, iconElement);
            }
        }

        /// <summary>
        /// Writes each stored reference name as text when non-empty; the internal and XML names are
        /// the same.
        /// </summary>
        private static void AddReferences(XNamespace ns, GraphicalObject gd, XElement iconElement)
        {
            string key = "FromReference";
            AssembleGdStringProperties(gd, ns, iconElement, key, "FromReference");

            key = "ToReference";
            AssembleGdStringProperties(gd, ns, iconElement, key, "ToReference");
        }

        /// <summary>
        /// Builds the connector Label: font, size and colour as text, Bold, Italic and Underline as
        /// empty flags, and the alignments, margin, offset and displacement as text unless the
        /// value equals the element name. UpdateConnectorStrings reads Margin and Displacement as
        /// plain text and the others through LoadGraphicStringsStyle.
        /// </summary>
        private static XElement AssembleLabelElement(XNamespace ns, GraphicalObject gd)
        {
            XElement label = new XElement(ns + "Label", null);

            var key = "FontFamily";
            AssembleGdStringProperties(gd, ns, label, key, "Font");

            key = "FontSize";
            AssembleGdStringProperties(gd, ns, label, key, "Size");

            key = "ObjectTextColor";
            AssembleGdStringProperties(gd, ns, label, key, "Color");

            key = "FontBold";
            AssembleGdStringLabelStyle(gd, ns, label, key, "Bold");

            key = "FontItalic";
            AssembleGdStringLabelStyle(gd, ns, label, key, "Italic");

            key = "Underline";
            AssembleGdStringLabelStyle(gd, ns, label, key, "Underline");

            AssembleGdStringLabelStyleWithValue(gd, ns, label, "VerticalAlignment", "VerticalAlignment");
            AssembleGdStringLabelStyleWithValue(gd, ns, label, "HorizontalAlignment", "HorizontalAlignment");
            AssembleGdStringLabelStyleWithValue(gd, ns, label, "Margin", "Margin");
            AssembleGdStringLabelStyleWithValue(gd, ns, label, "Offset", "Offset");
            AssembleGdStringLabelStyleWithValue(gd, ns, label, "Displacement", "Displacement");

            return label;
        }

        /// <summary>
        /// ConnectorColor, ConnectorStyle and ConnectorThickness map to the same Color, Style and
        /// Thickness names that model Lines use for the border keys; Route and DirectionArrow are
        /// appended last.
        /// </summary>
        private static XElement AssembleLinesElement(XNamespace ns, GraphicalObject gd)
        {
            XElement lines = new XElement(ns + "Lines", null);

            var key = "ConnectorColor";
            AssembleGdStringProperties(gd, ns, lines, key, "Color");

            key = "ConnectorStyle";
            AssembleGdStringProperties(gd, ns, lines, key, "Style");

            key = "ConnectorThickness";
            AssembleGdStringProperties(gd, ns, lines, key, "Thickness");

            AssembleGdStringRoute(gd, ns, lines, "Route");

            AssembleDirectionArrow(gd, ns, lines);

            return lines;
        }

        /// <summary>
        /// DirectionArrow is written only when set to something other than End, so End and an unset
        /// value both leave no element, and import then keeps whatever DirectionArrow the connector
        /// already has.
        /// </summary>
        private static void AssembleDirectionArrow(GraphicalObject parentCanvas, XNamespace ns, XElement linesElement)
        {
            string directionArrow = parentCanvas.GetSValue("DirectionArrow");
            if (!string.IsNullOrEmpty(directionArrow) && directionArrow != "End")
            {
                AssembleGdStringProperties(parentCanvas, ns, linesElement, "DirectionArrow", "DirectionArrow");
            }
        }

        /// <summary>
        /// Populates the connector icons in the graphic context with data from an XML message
        /// </summary>
        public static void CreateConnectorGraphicalData(ICanvasGraphicalObject parentCanvas, XNamespace ns, XContainer xmlIcons)
        {
            // Geometry is loaded before the strings; assigning points or port lengths casts the
            // object to GraphicalObject, which throws for other implementations whenever such data
            // is present.
            UpdateConnectorDoubles(parentCanvas, ns, xmlIcons);
            UpdateConnectorStrings(parentCanvas, ns, xmlIcons);
        }

        private static void UpdateConnectorDoubles(ICanvasGraphicalObject parentCanvas, XNamespace ns, XContainer xmlIcons)
        {
            // Start, intermediate and end points are read independently, so a missing or
            // incomplete Start or End point leaves the current value in place.
            LoadStartPointsFromXElement(parentCanvas, ns, xmlIcons);

            // Load the intermediate points
            var pointXElements = FindIntermediatePointElements(xmlIcons, ns);

            // Each valid intermediate point is appended through AddIntermediatePoint without
            // clearing existing ones, and points lacking X or Y are skipped.
            foreach (var pointElement in pointXElements)
            {
                if (pointElement != null && TryCreatePointFromXElement(pointElement, out var point))
                {
                    ((GraphicalObject)parentCanvas).AddIntermediatePoint(point);
                }
            }

            LoadEndPointsFromXElement(parentCanvas, ns, xmlIcons);
            LoadPortLength(parentCanvas, ns, xmlIcons);
        }

        /// <summary>
        /// Reads Points/PortLength in ns and applies each attribute only if present, so a
        /// PortLength with only Start leaves TargetPortLength unchanged; the double conversion
        /// throws on non-numeric text.
        /// </summary>
        private static void LoadPortLength(ICanvasGraphicalObject go, XNamespace ns, XNode xmlIcons)
        {
            var manager = new XmlNamespaceManager(new NameTable());
            manager.AddNamespace("x", ns.NamespaceName);
            XElement portLengthsElement = xmlIcons.XPathSelectElement(string.Format(CultureInfo.InvariantCulture, "./x:Points/x:{0}", PortLength), manager);
            if (portLengthsElement == null)
            {
                return;
            }

            var sourcePortLengthAttribute = portLengthsElement.Attribute(StartPointAttribute);
            if (sourcePortLengthAttribute != null)
            {
                ((GraphicalObject)go).SourcePortLength = (double)sourcePortLengthAttribute;
            }

            var targetPortLengthAttribute = portLengthsElement.Attribute(EndPointAttribute);
            if (targetPortLengthAttribute != null)
            {
                ((GraphicalObject)go).TargetPortLength = (double)targetPortLengthAttribute;
            }
        }

        /// <summary>
        /// Selects the Point whose Position is Start; a point without both X and Y is ignored.
        /// </summary>
        private static void LoadStartPointsFromXElement(ICanvasGraphicalObject go, XNamespace ns, XContainer xmlIcons)
        {
            var pointElement = FindPointElement(xmlIcons, ns, StartPointAttribute);
            if (pointElement != null && TryCreatePointFromXElement(pointElement, out var point))
            {
                ((GraphicalObject)go).StartPoint = point;
            }
        }

        private static void LoadEndPointsFromXElement(ICanvasGraphicalObject go, XNamespace ns, XContainer xmlIcons)
        {
            var pointElement = FindPointElement(xmlIcons, ns, EndPointAttribute);
            if (pointElement != null && TryCreatePointFromXElement(pointElement, out var point))
            {
                ((GraphicalObject)go).EndPoint = point;
            }
        }

        /// <summary>
        /// Succeeds only when both X and Y children exist in the element's own namespace, and
        /// otherwise returns false with a default point; X or Y values that are present but
        /// non-numeric throw instead of returning false.
        /// </summary>
        private static bool TryCreatePointFromXElement(XElement element, out Point point)
        {
            XNamespace ns = element.Name.Namespace;
            if (element.Element(ns + "X") != null &&
                element.Element(ns + "Y") != null)
            {
                point = new Point()
                {
                    X = (double)element.Element(ns + "X"),
                    Y = (double)element.Element(ns + "Y")
                };
                return true;
            }

            point = default(Point);
            return false;
        }

        /// <summary>
        /// The position is inserted into an XPath predicate, and only the Start and End constants
        /// are passed in.
        /// </summary>
        private static XElement FindPointElement(XContainer xmlIcons, XNamespace ns, string position)
        {
            XmlNamespaceManager manager = new XmlNamespaceManager(new NameTable());
            manager.AddNamespace("x", ns.NamespaceName);
            return xmlIcons.XPathSelectElement(string.Format(CultureInfo.InvariantCulture, "./x:Points/x:Point[@Position='{0}']", position), manager);
        }

        /// <summary>
        /// Selects, in document order, every Point without a Position attribute under Points, in ns
        /// only.
        /// </summary>
        private static IEnumerable<XElement> FindIntermediatePointElements(XContainer xmlIcons, XNamespace ns)
        {
            XmlNamespaceManager manager = new XmlNamespaceManager(new NameTable());
            manager.AddNamespace("x", ns.NamespaceName);
            return xmlIcons.XPathSelectElements("./x:Points/x:Point[not(@Position)]", manager);
        }

        /// <summary>
        /// Writes straight into the connector's live StringsDictionary with the overwriting
        /// indexer, so keys absent from the XML keep their old values. When that dictionary is null
        /// the method returns early, and the owner flowsheet and reference names are not loaded
        /// either.
        /// </summary>
        private static void UpdateConnectorStrings(ICanvasGraphicalObject parentCanvas, XNamespace ns, XContainer xmlIcons)
        {
            Dictionary<string, string> stringsDictionary = parentCanvas.StringsDictionary;
            if (stringsDictionary == null)
            {
                return;
            }

            var lines = xmlIcons.Element(ns + "Lines");
            if (lines != null)
            {
                LoadGraphicStrings(ns, lines, "Color", stringsDictionary, string.Empty, "ConnectorColor");
                LoadGraphicStrings(ns, lines, "Style", stringsDictionary, string.Empty, "ConnectorStyle");
                LoadGraphicStrings(ns, lines, "Thickness", stringsDictionary, string.Empty, "ConnectorThickness");
                // Route and DirectionArrow appear only for non-automatic routes and non-End
                // arrows, so their absence leaves the current values as they are.
                LoadGraphicStrings(ns, lines, "Route", stringsDictionary, string.Empty, "Route");
                LoadGraphicStrings(ns, lines, "DirectionArrow", stringsDictionary, string.Empty, "DirectionArrow");
            }

            var label = xmlIcons.Element(ns + "Label");
            if (label != null)
            {
                LoadGraphicStrings(ns, label, "Font", stringsDictionary, string.Empty, "FontFamily");
                LoadGraphicStrings(ns, label, "Size", stringsDictionary, string.Empty, "FontSize");
                LoadGraphicStrings(ns, label, "Color", stringsDictionary, string.Empty, "ObjectTextColor");
                LoadGraphicStringsStyle(ns, label, "Bold", stringsDictionary, string.Empty, "FontBold");
                LoadGraphicStringsStyle(ns, label, "Italic", stringsDictionary, string.Empty, "FontItalic");
                LoadGraphicStringsStyle(ns, label, "Underline", stringsDictionary, string.Empty, "Underline");
                // Offset and the alignments go through LoadGraphicStringsStyle, which restores an
                // empty element to the element name; Margin and Displacement use
                // LoadGraphicStrings, so an empty element stores an empty string.
                LoadGraphicStringsStyle(ns, label, "Offset", stringsDictionary, string.Empty, "Offset");
                LoadGraphicStrings(ns, label, "Margin", stringsDictionary, string.Empty, "Margin");
                LoadGraphicStrings(ns, label, "Displacement", stringsDictionary, string.Empty, "Displacement");
                LoadGraphicStringsStyle(ns, label, "VerticalAlignment", stringsDictionary, string.Empty, "VerticalAlignment");
                LoadGraphicStringsStyle(ns, label, "HorizontalAlignment", stringsDictionary, string.Empty, "HorizontalAlignment");
            }

            LoadOwnerFlowSheetName(parentCanvas, ns, xmlIcons);
            // Reference names are set through SetSValue after the dictionary updates.
            LoadReferences(parentCanvas, ns, xmlIcons, "FromReference");
            LoadReferences(parentCanvas, ns, xmlIcons, "ToReference");
        }

        /// <summary>
        /// Populates the virtual entities with reference name into an XML format.
        /// </summary>
        public static void AssemblePlotReferencesGraphicData(GraphicalContainer plotReference, XNamespace ns, XContainer xmlElement)
        {
            // Reference references.ToList() in the next row is used to avoid exceptions in case the graphical objects are being removed.
            foreach (ICanvasGraphicalObject go in plotReference.GraphicalObjects.ToList())
            {
                // Writes one Reference element per graphical object, iterating over a snapshot
                // list; Type and Name describe the owning plot, so every Reference from one
                // container repeats them.
                XElement reference = new XElement(ns + "Reference");
                XElement type = new XElement(ns + "Type", plotReference.Owner.ItemTypeString);
                reference.Add(type);
                XElement nameElement = new XElement(ns + "Name", plotReference.Owner.Name);
                // Name is added only when the container's Name is non-empty, and its text is the
                // owner's Name.
                if (!string.IsNullOrEmpty(plotReference.Name))
                {
                    reference.Add(nameElement);
                }

                // Only the ParentCanvas object gets position and size, with 32 by 32 as the
                // omitted default that AddGraphicsForPlot restores on import.
                if (go.Name == "ParentCanvas")
                {
                    AssembleGdDoubles(go, ns, reference, 32, 32);
                    AssembleOwnerFlowsheetNameElement(go, ns, reference);
                }

                // The attach decision is made here, before the strings are added; because
                // reference is the same object, strings added below still appear in the output
                // whenever it was attached.
                if (!string.IsNullOrEmpty(reference.Value))
                {
                    xmlElement.Add(reference);
                }

                AssembleGdStringsModels(go, ns, reference);
            }
        }

        /// <summary>
        /// Populates the variable reference properties into an XML format.
        /// </summary>
        public static void AssembleVariableReferencesGraphicalData(VariableReference variableReference, XNamespace ns, XContainer xmlElementReferences)
        {
            // Attaches the element only when it carries text.
            var referenceXElement = AssembleVariableReferenceGraphicalData(variableReference, ns);
            if (!string.IsNullOrEmpty(referenceXElement.Value))
            {
                xmlElementReferences.Add(referenceXElement);
            }
        }

        /// <summary>
        /// Builds the Reference for a variable reference in a fixed order: Type Variable, Name,
        /// Description, UOM, non-zero doubles, the model-style label and other strings, the owner
        /// flowsheet name, then the display flags. The stored Name is the referenced flowsheet
        /// variable's name, as set by CreateVariableReferenceFromXml.
        /// </summary>
        public static XElement AssembleVariableReferenceGraphicalData(VariableReference variableReference, XNamespace ns)
        {
            XElement variableElement = new XElement(ns + "Reference");
            XElement type = new XElement(ns + "Type", "Variable");
            variableElement.Add(type);
            GraphicalObject reference = variableReference;
            string defaultUnit = reference.GetSValue("VarRefDisplayUnit");

            LoadNameForVariableReference(ns, reference, variableElement);
            LoadDescriptionForVariableReference(ns, reference, variableElement);
            LoadUomForVariableReference(variableReference, ns, defaultUnit, variableElement);

            // Defaults of 0 by 0 mean that a non-zero Height or Width is written; on import, a
            // missing Width becomes 140 and a missing Height stays unset.
            AssembleGdDoubles(variableReference, ns, variableElement, 0, 0);
            AssembleGdStringsModels(variableReference, ns, variableElement);
            AssembleOwnerFlowsheetNameElement(variableReference, ns, variableElement);

            // Each flag that is set becomes an empty element, and CreateVariableReferenceFromXml
            // turns a present flag back into Yes.
            AssemblePlaceableObjectConfigurations(variableReference, ns, "IsUnitsHidden", variableElement);
            AssemblePlaceableObjectConfigurations(variableReference, ns, "IsNameHidden", variableElement);
            AssemblePlaceableObjectConfigurations(variableReference, ns, "ShowSpecification", variableElement);
            AssemblePlaceableObjectConfigurations(variableReference, ns, "ShowDescription", variableElement);

            return variableElement;
        }

        /// <summary>
        /// Writes an empty element named after the key when the stored value is Yes or Y, and
        /// nothing for any other value, including null. Variable reference flags import as Yes and
        /// equation flags as Y, and both forms are accepted here.
        /// </summary>
        internal static void AssemblePlaceableObjectConfigurations(ICanvasGraphicalObject graphicalObject, XNamespace ns, string isHiddenKey, XContainer xElement)
        {
            string value = graphicalObject.GetSValue(isHiddenKey);
            if ((!string.IsNullOrEmpty(value) && value == "Yes") || value == "Y")
            {
                xElement.Add(new XElement(ns + isHiddenKey));
            }
        }

        private static void LoadUomForVariableReference(VariableReference variableReference, XNamespace ns, string defaultUnit, XElement variableElement)
        {
            // A unit is exported only when it is set and marked as a user override, matching
            // CreateVariableReferenceFromXml, which sets IsUserOverrides = Yes whenever it reads a
            // UOM.
            if (!string.IsNullOrEmpty(defaultUnit) && variableReference.IsUserOverrides)
            {
                XElement uom = new XElement(ns + "UOM", defaultUnit);

                if (!string.IsNullOrEmpty(uom.Value))
                {
                    variableElement.Add(uom);
                }
            }
        }

        /// <summary>
        /// Writes the stored Name, which is the referenced variable or parameter and not the
        /// reference object's own name.
        /// </summary>
        private static void LoadNameForVariableReference(XNamespace ns, GraphicalObject graphicalObject, XElement variableElement)
        {
            string name = graphicalObject.GetSValue("Name");

            if (!string.IsNullOrEmpty(name))
            {
                XElement nameElement = new XElement(ns + "Name", name);
                variableElement.Add(nameElement);
            }
        }

        /// <summary>
        /// Description is written only when non-empty and is read back under the same key by
        /// CreateVariableReferenceFromXml.
        /// </summary>
        private static void LoadDescriptionForVariableReference(XNamespace ns, GraphicalObject graphicalObject, XElement variableElement)
        {
            string description = graphicalObject.GetSValue("Description");

            if (!string.IsNullOrEmpty(description))
            {
                XElement descriptionElement = new XElement(ns + "Description", description);
                variableElement.Add(descriptionElement);
            }
        }

        /// <summary>
        /// Creates the output variables.
        /// </summary>
        public static ISimObject CreateSimulationReferencesFromXml(IInternalFlowsheet mainFlowsheet, XElement modelXElement, Dictionary<string, IModelBase> nameMap, IReadOnlyDictionary<string, string> varParamMap)
        {
            // Only Type Variable with a non-empty Name produces a reference; any other type or a
            // missing name returns null.
            XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

            string type = (string)modelXElement.Element(ns + "Type");
            if (type == "Variable")
            {
                string flowsheetVariable = (string)modelXElement.Element(ns + "Name");
                if (!string.IsNullOrEmpty(flowsheetVariable))
                {
                    // The stored name is remapped to the current model and variable names first,
                    // and searchUniqueName true passes a null reference name to
                    // AddVariableReference.
                    flowsheetVariable = ChangeVariableReferenceName(nameMap, varParamMap, flowsheetVariable);
                    return CreateVariableReferenceFromXml(mainFlowsheet, flowsheetVariable, ns, modelXElement, true);
                }
            }

            return null;
        }

        /// <summary>
        /// Creates a flowsheet variable from XML and records renames. If the flowsheet already has
        /// a child with the XML name, an empty name is passed to AddVariable. Whenever the created
        /// name differs from the XML name, varParamMap maps the old name to the new one, the kind
        /// of map ChangeVariableReferenceName uses to redirect references.
        /// </summary>
        public static IVariableInstance CreateFlowsheetVariableFromXml(IInternalFlowsheet mainFlowsheet, XElement modelXElement, IDictionary<string, string> varParamMap)
        {
            varParamMap.ThrowIfNullArgument(nameof(varParamMap), "");

            XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
            string name = (string)modelXElement.Element(ns + "Name");
            IInternalFlowsheet parent = mainFlowsheet;
            ISimulation sim = (ISimulation)mainFlowsheet.Owner;
            // The reader is given the simulation's current mode and the simulation itself before
            // it types and loads the variable.
            VariableReader variableReader = new VariableReader()
            {
                CurrentSimulationMode = ((ISimulationInternal)sim).CurrentSimulationMode,
                VariablePropertySetter = { CurrentSimulation = sim }
            };
            
            string instanceName = parent.TryGetChildByName(name, out _) ? string.Empty : name;
            var subVariableType = variableReader.GetVariableType(modelXElement);
            var var = mainFlowsheet.AddVariable(instanceName, subVariableType);
            
            if (var.Name != name)
            {
                varParamMap[name] = var.Name;
            }
            
            // Properties are loaded only after the variable exists and any rename has been
            // recorded.
            variableReader.LoadVariableProperties(modelXElement, var);
            return var;
        }

        /// <summary>
        /// Unlike the variable path, the XML name goes straight to AddParameter without a check for
        /// an existing child; a changed name is still recorded in varParamMap.
        /// </summary>
        public static IParameterInstance CreateFlowsheetParameterFromXml(IInternalFlowsheet mainFlowsheet, XElement modelXElement, IDictionary<string, string> varParamMap)
        {
            varParamMap.ThrowIfNullArgument(nameof(varParamMap), "");
            
            XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
            string name = (string)modelXElement.Element(ns + "Name");
            var parameterReader = new ParameterReader();
            var parameter = mainFlowsheet.AddParameter(name, parameterReader.GetParameterType(modelXElement));
            if (parameter.Name != name)
            {
                varParamMap[name] = parameter.Name;
            }

            parameterReader.LoadParameterProperties(parameter, modelXElement, null, (ISimulationInternal)mainFlowsheet.Owner, mainFlowsheet);
            return parameter;
        }

        /// <summary>
        /// Rewrites a dotted name. A first segment found in nameMap is replaced by that model's
        /// current name; then, if the resulting first segment is in varParamMap, the whole name
        /// becomes the mapped value. Tank1.Level with Tank1 mapped to a model named Tank3 becomes
        /// Tank3.Level, and Gain mapped to Gain2 becomes Gain2. A null map skips its step.
        /// </summary>
        private static string ChangeVariableReferenceName(Dictionary<string, IModelBase> nameMap, IReadOnlyDictionary<string, string> varParamMap, string varFlattenName)
        {
            string[] parts = varFlattenName.Split('.');
            if (nameMap != null && nameMap.TryGetValue(parts[0], out var parent))
            {
                parts[0] = parent.Name;
                varFlattenName = string.Join(".", parts);
            }

            // Change for Variables/Parameter to new newName
            if (varParamMap != null && varParamMap.TryGetValue(parts[0], out var newName))
            {
                // Only the mapped value remains, and any further segments of the dotted name are
                // dropped.
                varFlattenName = newName;
            }
            return varFlattenName;
        }

        /// <summary>
        /// Creates a Trend in the diagram from an XML message structure.
        /// </summary>
        public static ISimObject CreateTrendReferenceFromXml(ISimObject mainFlowsheet, XNamespace ns, XElement modelXElement, string trendName)
        {
            // Returns null for an empty name or when no trend of that name is found; otherwise
            // marks the trend as referenced, picks a unique TrendReference name and builds the
            // reference.
            if (string.IsNullOrEmpty(trendName))
            {
                return null;
            }

            // Retrieve the plot object for the reference
            Trend trendObject = GetTrendReferenceOwner(mainFlowsheet, trendName);
            if (trendObject == null)
            {
                return null;
            }

            // IsReference is set on the trend before the reference object exists.
            trendObject.IsReference = true;
            string name = trendObject.UniqueName("TrendReference");
            return CreateTrendReferenceFromXml(ns, modelXElement, trendObject, name);
        }

        /// <summary>
        /// Creates a Profile in the diagram from an XML message structure.
        /// </summary>
        public static ISimObject CreateProfileReferenceFromXml(ISimObject mainFlowSheet, XNamespace ns, XElement modelXElement, string profileName)
        {
            // Follows the same steps as the trend path, with profiles and a ProfileReference name
            // prefix.
            if (string.IsNullOrEmpty(profileName))
            {
                return null;
            }

            // Retrieve the plot object for the reference
            Profile profileObject = GetProfileReferenceOwner(mainFlowSheet, profileName);
            if (profileObject == null)
            {
                return null;
            }

            profileObject.IsReference = true;
            string name = profileObject.UniqueName("ProfileReference");
            return CreateProfileReferenceFromXml(ns, modelXElement, profileObject, name);
        }

        /// <summary>
        /// Casts the object to Flowsheet, which throws for any other type; the result is cast to
        /// Trend, which throws if FindTrend returns a non-null object of another type.
        /// </summary>
        private static Trend GetTrendReferenceOwner(ISimObject mainFlowsheet, string plotName)
        {
            return (Trend)((Flowsheet)mainFlowsheet).FindTrend(plotName);
        }

        private static Profile GetProfileReferenceOwner(ISimObject mainFlowsheet, string plotName)
        {
            return (Profile)((Flowsheet)mainFlowsheet).FindProfile(plotName);
        }

        /// <summary>
        /// Creates the plot reference.
        /// </summary>
        private static ISimObject CreateTrendReferenceFromXml(XNamespace ns, XElement modelXElement, Trend trendObject, string name)
        {
            // The new reference is added to the trend's reference list before its canvas graphics
            // are loaded.
            TrendReference referencePlot = new TrendReference(trendObject, name);
            trendObject.TrendReferenceList.Add(referencePlot);
            AddGraphicsForPlot(ns, modelXElement, referencePlot);
            return referencePlot;
        }

        /// <summary>
        /// Creates the plot reference.
        /// </summary>
        private static ISimObject CreateProfileReferenceFromXml(XNamespace ns, XElement modelXElement, Profile profileObject, string name)
        {
            ProfileReference referencePlot = new ProfileReference(profileObject, name);
            profileObject.ProfileReferenceList.Add(referencePlot);
            AddGraphicsForPlot(ns, modelXElement, referencePlot);
            return referencePlot;
        }

        /// <summary>
        /// Adds a ParentCanvas graphical object to the reference and loads X, Y, Rotation and a
        /// size that defaults to 32 by 32, the default AssemblePlotReferencesGraphicData omits; Z
        /// is not read. Strings come only from Label, and UpdateStrings runs only when Label
        /// exists; doubles are applied last.
        /// </summary>
        private static void AddGraphicsForPlot(XNamespace ns, XElement modelXElement, IGraphicalContainer plotReference)
        {
            ICanvasGraphicalObject referencePlotParentCanvas = plotReference.AddGraphicalObject("ParentCanvas");

            Dictionary<string, double> doublesDictionary = new Dictionary<string, double>();
            LoadGraphicDoubles(ns, modelXElement, "X", doublesDictionary);
            LoadGraphicDoubles(ns, modelXElement, "Y", doublesDictionary);
            LoadGraphicDoubles(ns, modelXElement, "Rotation", doublesDictionary);
            LoadGraphicDoubles(ns, modelXElement, "Height", doublesDictionary, 32);
            LoadGraphicDoubles(ns, modelXElement, "Width", doublesDictionary, 32);
            LoadOwnerFlowSheetName(referencePlotParentCanvas, ns, modelXElement);

            Dictionary<string, string> stringsDictionary = new Dictionary<string, string>();

            // Label element
            var label = modelXElement.Element(ns + "Label");
            if (label != null)
            {
                LoadGraphicStrings(ns, label, "Margin", stringsDictionary, string.Empty, "Margin");
                LoadGraphicStringsStyle(ns, label, "VerticalAlignment", stringsDictionary, string.Empty, "VerticalAlignment");
                LoadGraphicStringsStyle(ns, label, "HorizontalAlignment", stringsDictionary, string.Empty, "HorizontalAlignment");
                LoadGraphicStringsStyle(ns, label, "Offset", stringsDictionary, string.Empty, "Offset");
                referencePlotParentCanvas.UpdateStrings(stringsDictionary);
            }

            referencePlotParentCanvas.UpdateDoubles(doublesDictionary);
        }


        /// <summary>
        /// Creates a VariableReference in the specified model and populates it with data from the XML message structure
        /// </summary>
        public static GraphicalObject CreateVariableReferenceFromXml(IModelBase model, string variableName, XNamespace ns, XElement modelXElement, bool searchUniqueName = false)
        {
            // With searchUniqueName the reference name is null; otherwise it is VariableRef plus
            // the next number, so a counter at 4 yields VariableRef 5. The model is cast to
            // IFlowsheet, which throws for other models.
            string name = searchUniqueName ? null : "VariableRef " + GetNextNumber(model);
            VariableReference reference = (VariableReference)((IFlowsheet)model).AddVariableReference(name, null, variableName);

            Dictionary<string, double> doublesDictionary = new Dictionary<string, double>();
            // Loads X, Y, Rotation, Height only if present, and Width with 140 as its default.
            LoadGraphicDoubles(ns, modelXElement, doublesDictionary);
            LoadOwnerFlowSheetName(reference, ns, modelXElement);
            reference.UpdateDoubles(doublesDictionary);

            Dictionary<string, string> stringsDictionary = new Dictionary<string, string>
            {
                { "Name", variableName }
            };

            // Name holds the referenced variable and VariableRefName the reference's own assigned
            // name; UniqueId is a new GUID on every import.
            Guid id = Guid.NewGuid();
            stringsDictionary.Add("UniqueId", id.ToString());

            stringsDictionary.Add("VariableRefName", reference.Name);

            // A UOM turns on the user override with that unit; without one, the display unit and
            // override flag are stored as empty strings, and
            // AssembleVariableReferenceGraphicalData exports a UOM only when both are set.
            var uom = (string)modelXElement.Element(ns + "UOM");
            if (!string.IsNullOrEmpty(uom))
            {
                stringsDictionary.Add("VarRefDisplayUnit", uom);
                stringsDictionary.Add("IsUserOverrides", "Yes");
                reference.VarRefDisplayUnit = uom;
                reference.UsingDisplayUnitValue = true;
            }
            else
            {
                stringsDictionary.Add("VarRefDisplayUnit", string.Empty);
                stringsDictionary.Add("IsUserOverrides", string.Empty);
                reference.VarRefDisplayUnit = string.Empty;
            }

            var description = (string)modelXElement.Element(ns + "Description");
            // Add Description
            if (!string.IsNullOrEmpty(description))
            {
                stringsDictionary.Add("Description", description);
            }

            // The keys up to here are added with Add, so a duplicate key throws; the label values
            // below use the overwriting indexer.
            stringsDictionary.Add("VarRefUnit", string.Empty);

            // A flag element that is present, even empty, stores Yes, and an absent one adds no
            // key.
            LoadPlaceableObjectConfiguration(ns, modelXElement, stringsDictionary, "IsUnitsHidden");
            LoadPlaceableObjectConfiguration(ns, modelXElement, stringsDictionary, "IsNameHidden");
            LoadPlaceableObjectConfiguration(ns, modelXElement, stringsDictionary, "ShowSpecification");
            LoadPlaceableObjectConfiguration(ns, modelXElement, stringsDictionary, "ShowDescription");

            // Label element
            XElement label = modelXElement.Element(ns + "Label");
            if (label != null)
            {
                LoadGraphicStrings(ns, label, "Font", stringsDictionary, string.Empty, "FontFamily");
                LoadGraphicStrings(ns, label, "Size", stringsDictionary, string.Empty, "FontSize");
                LoadGraphicStrings(ns, label, "Color", stringsDictionary, string.Empty, "ObjectTextColor");
                LoadGraphicStringsStyle(ns, label, "Bold", stringsDictionary, string.Empty, "FontBold");
                LoadGraphicStringsStyle(ns, label, "Italic", stringsDictionary, string.Empty, "FontItalic");
                LoadGraphicStringsStyle(ns, label, "Underline", stringsDictionary, string.Empty, "Underline");
            }

            reference.UpdateStrings(stringsDictionary);
            return reference;
        }

        /// <summary>
        /// Updates the flowsheet equation from an XML message structure
        /// </summary>
        public static void UpdateFlowsheetEquationFromXml(ICanvasGraphicalObject fsEquation, XNamespace ns, XElement equationElement)
        {
            // Loads X, Y, Rotation, Height if present and Width with a default of 140, and
            // resolves the owner flowsheet before anything is applied.
            Dictionary<string, double> doublesDictionary = new Dictionary<string, double>();
            LoadGraphicDoubles(ns, equationElement, doublesDictionary);
            LoadOwnerFlowSheetName(fsEquation, ns, equationElement);
            Dictionary<string, string> stringsDictionary = new Dictionary<string, string>();

            // Assign default variables if not in XML
            if (equationElement.Element(ns + "Width") == null)
            {
                // Without a Width element the equation gets a fixed layout of X 72, Y 16, Width
                // 140 and Height 30, overwriting any X and Y read from the XML.
                doublesDictionary["X"] = 72;
                doublesDictionary["Y"] = 16;
                doublesDictionary["Width"] = 140;
                doublesDictionary["Height"] = 30;
            }

            // Equation flags are stored as Y, which AssemblePlaceableObjectConfigurations accepts
            // on export.
            LoadPlaceableObjectConfiguration(ns, equationElement, stringsDictionary, "IsNameHidden", "Y");
            LoadPlaceableObjectConfiguration(ns, equationElement, stringsDictionary, "IsFormulaHidden", "Y");

            fsEquation.UpdateDoubles(doublesDictionary);
            fsEquation.UpdateStrings(stringsDictionary);
        }

        /// <summary>
        /// Adds key with value when the element exists; a present empty element casts to an empty
        /// string, not null, so presence alone counts. Add throws if the key is already present.
        /// </summary>
        private static void LoadPlaceableObjectConfiguration(XNamespace ns, XContainer modelXElement, Dictionary<string, string> dictStrings, string key, string value = "Yes")
        {
            if ((string)modelXElement.Element(ns + key) != null)
            {
                dictStrings.Add(key, value);
            }
        }

        /// <summary>
        /// Pre-increments the simulation's NextVariableRefNumber and returns the new value; when
        /// the top object is not a simulation it returns 1 without touching any counter, so every
        /// such reference gets the same number.
        /// </summary>
        private static int GetNextNumber(ISimObject model)
        {
            if (!(model.TopObject is ISimulation sim))
            {
                return 1;
            }

            return ++((ISimulationInternal)sim).NextVariableRefNumber;
        }

        /// <summary>
        /// Method that converts the double values from an XML format into GraphicalObject dictionary.
        /// </summary>
        private static void LoadGraphicDoubles(XNamespace ns, XElement modelXElement, Dictionary<string, double> dictDoubles)
        {
            // Shared by variable references and flowsheet equations: X and Y always get entries,
            // Rotation only when present, and Width falls back to 140.
            LoadGraphicDoubles(ns, modelXElement, "X", dictDoubles, default(double));
            LoadGraphicDoubles(ns, modelXElement, "Y", dictDoubles, default(double));
            LoadGraphicDoubles(ns, modelXElement, "Rotation", dictDoubles, default(double));

            // If the height and width properties are not specified from the client the graphic has to be updated for change of variable unit..
            LoadGraphicDoubles(ns, modelXElement, "Height", dictDoubles, 30, false);
            LoadGraphicDoubles(ns, modelXElement, "Width", dictDoubles, 140);
        }

        /// <summary>
        /// Adds the variable references, with their flowsheet variables or parameters, into an XML format.
        /// </summary>
        internal static void AssembleReferencesToXml(IEnumerable<ISimObject> references, XNamespace ns, XContainer copiedElement)
        {
            // Only VariableReference items are handled; for each one, the referenced variable or
            // parameter definition is added before the reference's graphic data.
            foreach (var o in references)
            {
                if (o is VariableReference reference)
                {
                    AssembleVarParamFromVariableReference(reference, ns, copiedElement);
                    AssembleVariableReferencesGraphicalData(reference, ns, copiedElement);
                }
            }
        }

        /// <summary>
        /// Maps an OwnerFlowsheetName element back to an id. The name is matched case-insensitively
        /// against the main flowsheet's subflowsheets, and the match's ObjectId is stored as
        /// OwnerFlowsheetId in invariant format. No element or no match leaves OwnerFlowsheetId
        /// unchanged. Flowsheet equations reach the main flowsheet through their owner's owner
        /// simulation, other objects through MainFlowsheet().
        /// </summary>
        public static void LoadOwnerFlowSheetName(ICanvasGraphicalObject graphicalObject, XNamespace ns, XContainer xmlIcons)
        {
            XElement flowsheetNameProperty = xmlIcons.Element(ns + "OwnerFlowsheetName");

            if (flowsheetNameProperty != null)
            {
                var flowsheetEquation = graphicalObject as IFlowsheetEquation;

                var flowsheet = flowsheetEquation == null
                    ? graphicalObject.MainFlowsheet()
                    : (IInternalFlowsheet)((ISimulationInternal)flowsheetEquation.Owner.Owner).MainIFlowsheet;
                var subflowsheet = flowsheet.SubFlowsheets.FirstOrDefault((IGraphicalFlowsheet a) => a.Name.Equals(flowsheetNameProperty.Value, StringComparison.OrdinalIgnoreCase));
                if (subflowsheet != null)
                {
                    graphicalObject.SetSValue("OwnerFlowsheetId", subflowsheet.ObjectId.ToString(CultureInfo.InvariantCulture));
                }
            }
        }

        /// <summary>
        /// Copies an element's text into the named string property; an absent element changes
        /// nothing.
        /// </summary>
        public static void LoadReferences(ICanvasGraphicalObject graphicalObject, XNamespace ns, XContainer xmlIcons, string property)
        {
            XElement element = xmlIcons.Element(ns + property);
            if (element != null)
            {
                graphicalObject.SetSValue(property, element.Value);
            }
        }

        /// <summary>
        /// Inverse of LoadOwnerFlowSheetName. The name is written only when OwnerFlowsheetId parses
        /// as a positive long different from the main flowsheet's id, so objects on the main
        /// flowsheet carry no OwnerFlowsheetName. First throws InvalidOperationException if no
        /// subflowsheet has that id.
        /// </summary>
        public static void AssembleOwnerFlowsheetNameElement(ICanvasGraphicalObject graphicalObject, XNamespace ns, XContainer iconElement)
        {
            if (graphicalObject.StringsDictionary.TryGetValue("OwnerFlowsheetId", out var input))
            {
                var flowsheetEquation = graphicalObject as IFlowsheetEquation;

                var flowsheet = flowsheetEquation == null
                    ? graphicalObject.MainFlowsheet()
                    : (IInternalFlowsheet)((ISimulationInternal)flowsheetEquation.Owner.Owner).MainIFlowsheet;

                if (long.TryParse(input, out var parentFlowsheetId) && parentFlowsheetId > 0 && parentFlowsheetId != flowsheet.ObjectId)
                {
                    var subFlowsheet = flowsheet.SubFlowsheets.First((t) => t.ObjectId == parentFlowsheetId);
                    XElement flowsheetParamVarProperty = new XElement(ns + "OwnerFlowsheetName", subFlowsheet.Name);
                    iconElement.Add(flowsheetParamVarProperty);
                }
            }
        }

        /// <summary>
        /// Adds flowsheet var or param into export diagram file.
        /// </summary>
        private static void AssembleVarParamInfoElement(IInternalFlowsheet flowsheet, string name, XNamespace ns, XContainer graphicalElement)
        {
            ISimObject child;

            // No child with that name, or a child that is neither a variable nor a parameter, adds
            // nothing.
            if (flowsheet.TryGetChildByName(name, out child))
            {
                var variable = child as IVariableInstance;
                if (variable != null)
                {
                    // Skips the variable if graphicalElement already has a Variable child with
                    // that Name, matched through the static x prefix, so several references to one
                    // variable export it once.
                    if (graphicalElement.XPathSelectElements("./x:Variable/x:Name", Namespaces).Any(a => a.Value == variable.Name))
                    {
                        return;
                    }

                    // Variables are exported with VariableDirection.None; the cast to
                    // VariableWrapper throws for other IVariableInstance implementations.
                    int direction = (int)VariableDirection.None;
                    XElement element = ((VariableWrapper)variable).VariableRef.AssembleSimulationXmlMsg(ns, (ISimulation)flowsheet.Owner, direction);
                    graphicalElement.Add(element);
                }
                else
                {
                    var parameter = child as IParameterInstance;

                    if (parameter != null)
                    {
                        // Applies the same duplicate check to parameters, against existing
                        // Parameter children.
                        if (graphicalElement.XPathSelectElements("./x:Parameter/x:Name", Namespaces).Any(a => a.Value == parameter.Name))
                        {
                            return;
                        }

                        AddParameterInfo(ns, parameter, flowsheet, graphicalElement);
                    }
                }
            }
        }

        /// <summary>
        /// Adds flowsheet vars and params into export diagram file depending on flowsheet equation template.
        /// </summary>
        public static void AssembleVarParamFromFlowsheetEquation(IFlowsheetEquation flowsheetEquation, XNamespace ns, XContainer graphicalElement)
        {
            // Does nothing when the equation template has no SolnEquation; otherwise exports each
            // flowsheet variable or parameter named in its VariableMaps values, skipping names
            // already present in graphicalElement.
            var template = flowsheetEquation.GetTemplate();
            if (template.SolnEquation == null)
            {
                return;
            }

            var variablePaths = template.SolnEquation.VariableMaps.Values;

            var flowsheet = ((ISimulation)flowsheetEquation.Owner.Owner).MainFlowsheet; // get equation's main flowsheet model

            foreach (var v in variablePaths)
            {
                AssembleVarParamInfoElement(flowsheet, v, ns, graphicalElement);
            }
        }

        /// <summary>
        /// Adds flowsheet var or param into export diagram file.
        /// </summary>
        private static void AssembleVarParamFromVariableReference(ICanvasGraphicalObject varReference, XNamespace ns, XContainer copiedElement)
        {
            // Get flowsheet var or param name.
            if (varReference.StringsDictionary.TryGetValue("Name", out var name))
            {
                // Uses the reference's stored Name, the referenced variable or parameter; a
                // reference without a Name exports nothing.
                AssembleVarParamInfoElement(varReference.MainFlowsheet(), name, ns, copiedElement);
            }
        }

        /// <summary>
        /// Wraps AssembleParameterXmlMsg with ParameterDirection.None and the flowsheet's name and
        /// appends the result; any value written to dropdownHour is not used afterwards.
        /// </summary>
        private static void AddParameterInfo(XNamespace ns, IParameterInstance parameter, IFlowsheet flowsheet, XContainer varParamElement)
        {
            var dropdownHour = string.Empty;
            XElement element = ((IInternalParameterInstance)parameter).AssembleParameterXmlMsg(flowsheet, false, ns, (int)ParameterDirection.None, ref dropdownHour, flowsheet.Name, true);
            varParamElement.Add(element);
        }

        /// <summary>
        /// Takes as input the Shape one line element and creates a shape on the graphic context
        /// </summary>
        public static ISimObject CreateShapeFromXml(IModelBase model, XElement shapeXElement)
        {
            // Same as the container overload, but the shape is added to the model's own graphical
            // container, cast to NewCode.GraphicalContainer, with the model passed to AddShape;
            // the owner flowsheet is applied only inside LoadGraphicDataProperties.
            XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
            string type = (string)shapeXElement.Element(ns + "Type");

            if (model != null && type != null)
            {
                string name = type + "_Content";
                Shape shape = ((NewCode.GraphicalContainer)((IModelInstance)model).GraphicalContainer).AddShape(model, null, name);
                LoadGraphicDataProperties(shape, type, ns, shapeXElement);
                return shape;
            }

            return null;
        }

        /// <summary>
        /// The names of the graphical data elements of the simulation file.
        /// </summary>
        public enum ElementNames
        {
            GraphicData,
            Label
        }
    }
}
