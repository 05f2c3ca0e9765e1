/*
 * Reads one submodel's description from an XML element under a given namespace and keeps the
 * values as properties. CreateFromXml fills in the condition, library, port direction and subtype.
 * It then builds ModelIdentifyName and a qualified ModelType from them. LoadFromXmlPortCoordinate
 * parses X and Y into a private dictionary, and LoadFromXmlPortCoordinate2 copies those numbers
 * onto a canvas object. The load has to come first, because missing keys read as 0.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using SimCentral.Server.LibraryManagement.Engineering;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
    public class SubmodelsXmlInfo
    {
        private readonly Dictionary<string, double> doubles = new Dictionary<string, double>();

        public SubmodelsXmlInfo(string name, XNamespace xmlns)
        {
            xmlNameSpace = xmlns;
            SubName = name;
        }

        public string ConditionName { get; set; }
        public string SubName { get; set; }
        public string ModelIdentifyName { get; set; }
        public bool IsPort { get; set; }
        public DirectionType Direction { get; set; }
        public string LibraryName { get; set; }
        public string Subtype { get; set; }
        public string ModelType { get; set; }

        private readonly XNamespace xmlNameSpace;

        public void CreateFromXml(ISimObject model, XContainer element, 
            string modelTypeClassification)
        {
            // The string cast of an absent element yields null, so a missing Condition leaves
            // ConditionName null.
            ConditionName = (string)element.Element(xmlNameSpace + "Condition");

            if (!string.IsNullOrEmpty(ConditionName))
                ModelIdentifyName = SubName + ConditionName;
            else
                ModelIdentifyName = SubName;

            var libraryName = (string)element.Element(xmlNameSpace + "Library");
            if (string.IsNullOrEmpty(libraryName))
            {
                // Without a Library element, the name of the library that owns the model is used
                // when there is one.
                if (model.Owner is Library modelLibrary)
                {
                    libraryName = modelLibrary.Name;
                }
            }
            LibraryName = libraryName;

            // Only the exact text Port sets the port fields; for other classifications IsPort and
            // Direction keep their earlier values.
            if (modelTypeClassification == "Port")
            {
                IsPort = true;
                var direction = (string)element.Element(xmlNameSpace + "Direction");
                if (string.IsNullOrEmpty(direction))
                    Direction = DirectionType.In;
                else
                    Direction = (DirectionType)System.Enum.Parse(typeof (DirectionType), direction);
            }
            
            Subtype = (string)element.Element(xmlNameSpace + "Type");

            // With no Type element, ModelType is left unchanged.
            if (!string.IsNullOrEmpty(Subtype))
            {
                if (!model.IsTopObjectLibraryNameSpace)
                {
                    // Example: an owner with primary key Flow1 and subtype Valve gives
                    // Flow1.Valve.
                    if (string.IsNullOrEmpty(LibraryName) || LibraryName == "Models") // Local
                    {
                        // model = a local (external, i.e., nonlibrary) visible SimObject
                        ModelType = model.Owner.PrimaryKey + "." + Subtype;
                        return;
                    }
                }
                
                // Library
                ModelType = NamespaceKey.NamespacePrefix.Lib + LibraryName + "." + Subtype;
            }
        }
        
        public void LoadFromXmlPortCoordinate(XContainer modelXElement)
        {
            var x = (string)modelXElement.Element(xmlNameSpace + "X");
            var y = (string)modelXElement.Element(xmlNameSpace + "Y");
            if (!string.IsNullOrEmpty(x))
            {
                // Unparseable text stores 0; parsing uses the invariant culture, so a dot is the
                // decimal separator in every locale.
                bool success = double.TryParse(x, NumberStyles.Float | NumberStyles.AllowThousands,
                    CultureInfo.InvariantCulture, out var value);
                // Example: the text 1,234.5 is accepted with AllowThousands and stored as 1234.5.
                doubles["X"] = success ? value : 0;
            }
            if (!string.IsNullOrEmpty(y))
            {
                bool success = double.TryParse(y, NumberStyles.Float | NumberStyles.AllowThousands,
                    CultureInfo.InvariantCulture, out var value);
                // Y follows the same rules, so an absent element leaves its key out of the
                // dictionary.
                doubles["Y"] = success ? value : 0;
            }
        }

        public void LoadFromXmlPortCoordinate2(ICanvasGraphicalObject graphObject)
        {
            // A coordinate that was never loaded is sent as 0.
            graphObject.SetDValue("X", GetDValue("X"));
            graphObject.SetDValue("Y", GetDValue("Y"));
        }
        
        public double GetDValue(string key)
        {
            // TryGetValue leaves the default of 0 for a missing key.
            doubles.TryGetValue(key, out var result);
            return result;
        }
    }
}
