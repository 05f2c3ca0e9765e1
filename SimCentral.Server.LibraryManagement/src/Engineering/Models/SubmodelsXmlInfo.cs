/*
 * Collects the declaration of one submodel or port from an XML element whose child names are
 * qualified by the namespace given at construction. CreateFromXml fills the descriptive fields and
 * the library and type, and for ports it also fills the direction and connection kind. Port
 * geometry is handled in two steps: LoadFromXmlPortCoordinate parses X, Y, X2, Y2 and IsPointPort
 * into private dictionaries, and LoadFromXmlPortCoordinate2 later copies them onto a graphical
 * object. The first must therefore run before the second for the values to carry over.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.Linq;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Engineering.Models
{
    public class SubmodelsXmlInfo
	{
        public SubmodelsXmlInfo (string name, XNamespace xmlns)
        {
            this.xmlNameSpace = xmlns;
            this.SubName = name;
        }
        public string Description { get; set; }
        public string ConditionName { get; set; }
        public string SubName { get; set; }
        public string ModelIdentifyName { get; set; }
        public bool IsPort { get; set; }
        public LmModelDirectionType Direction { get; set; }
        public LmModelBase.PortDeclarationConnectionsType PortDeclarationConnections { get; set; }
        public string LibraryName { get; set; }
        public string Subtype { get; set; }
        public string ModelType { get; set; }
        public string ModelTypeParameter { get; set; }
        public string Dimension { get; set; }
        /// <summary>
        /// modelTypeClassification is compared exactly against Model and Port; any other value
        /// loads only the shared fields.
        /// </summary>
        public void CreateFromXml(ISimObject model, System.Xml.Linq.XContainer element, string modelTypeClassification)
        {
            LoadBasicInformation(element, modelTypeClassification);

            if (!string.IsNullOrEmpty(this.ConditionName))
            {
                // The condition name is appended without a separator, so sub name Pump with
                // condition A gives PumpA.
                ModelIdentifyName = this.SubName + this.ConditionName;
            }else{
                ModelIdentifyName = this.SubName;
            }
            SetLibraryName(model, element);

            if (modelTypeClassification == "Port")
            {
                UpdatePort(element);
            }

            this.Subtype = (string)element.Element(this.xmlNameSpace + "Type");
            // ModelType is only set when a Type element is present; otherwise it keeps its
            // previous value.
            if (!string.IsNullOrEmpty(this.Subtype))
            {
                this.ModelType = NamespaceKey.NamespacePrefix.Lib + this.LibraryName + "." + this.Subtype;
            }
            this.ModelTypeParameter = (string)element.Element(this.xmlNameSpace + "ModelTypeParameter");
        }

        private void SetLibraryName(ISimObject model, XContainer element)
        {
            var libraryName = (string) element.Element(this.xmlNameSpace + "Library");
            if (string.IsNullOrEmpty(libraryName) )
            {
                // Without a Library element, the name falls back to the model's owner when that
                // owner is a Library, and otherwise stays null.
                var owner = model.Owner as Library;
                if (owner != null)
                {
                    libraryName = owner.Name;
                }
            }
            this.LibraryName = libraryName;
        }
        private void LoadBasicInformation(XContainer element, string modelTypeClassification)
        {
            this.ConditionName = (string)element.Element(this.xmlNameSpace + "Condition");
            this.Description = (string)element.Element(this.xmlNameSpace + "Description");
            if (modelTypeClassification == "Model")
            {
                Dimension = (string)element.Element(this.xmlNameSpace + "Dimension");
            }
        }
        private void UpdatePort(XContainer element)
        {
            this.IsPort = true;

            string directionStr = (string)element.Element(this.xmlNameSpace + "Direction");
            if (string.IsNullOrEmpty(directionStr))
            {
               this.Direction = LmModelDirectionType.Auto;
            }
            else
            {
                // Enum.Parse is case-sensitive here and throws on text that names no
                // LmModelDirectionType member.
                this.Direction = (LmModelDirectionType)Enum.Parse(typeof(LmModelDirectionType),
                    directionStr);
            }
            CreatePortDeclarationConnections(element);
        }

        private void CreatePortDeclarationConnections(XContainer element)
        {
            var connectionsStr = (string)element.Element(this.xmlNameSpace + "Connections");
            if (string.IsNullOrEmpty(connectionsStr))
            {
                PortDeclarationConnections = LmModelBase.PortDeclarationConnectionsType.Single;
            }
            else
            {
                // As with Direction, an unrecognized Connections value throws rather than falling
                // back to Single.
                PortDeclarationConnections = (LmModelBase.PortDeclarationConnectionsType)Enum.Parse(typeof(LmModelBase.PortDeclarationConnectionsType),
                    connectionsStr);
            }
        }

        public void LoadFromXmlPortCoordinate(XContainer modelXElement)
        {
            var xStr = (string)modelXElement.Element(this.xmlNameSpace + "X");
            var yStr = (string)modelXElement.Element(this.xmlNameSpace + "Y");
            var x2Str = (string)modelXElement.Element(this.xmlNameSpace + "X2");
            var y2Str = (string)modelXElement.Element(this.xmlNameSpace + "Y2");

            var point = modelXElement.Element(this.xmlNameSpace + "IsPointPort");
            if (point != null)
            {
                // The explicit bool conversion of XElement accepts XML boolean text such as true
                // or 1 and throws on anything else.
                this.bools["IsPointPort"] = (bool)point;
            }

            SetPositionDouble(xStr, "X");
            SetPositionDouble(yStr, "Y");
            SetPositionDouble(x2Str, "X2");
            SetPositionDouble(y2Str, "Y2");
        }

        public void LoadFromXmlPortCoordinate2(IGraphicalObject graphObject)
        {
            graphObject.SetDValue("X", this.GetDValue("X"));
            graphObject.SetDValue("Y", this.GetDValue("Y"));
            graphObject.SetDValue("X2", this.GetDValue("X2"));
            graphObject.SetDValue("Y2", this.GetDValue("Y2"));
            // IsPointPort is passed on as bool.ToString text, True or False, and only if the XML
            // had that element.
            if (bools.TryGetValue("IsPointPort", out var b))
            {
                graphObject.SetSValue("IsPointPort", b.ToString());
            }

        }

        /// <summary>
        /// Keys that were never set, including coordinates missing from the XML, read as 0.
        /// </summary>
        public double GetDValue(string key)
        {
            this.doubles.TryGetValue(key, out var value);

            return value;
        }
        private void SetPositionDouble(string positionXml, string key)
        {
            // Empty or missing text leaves the key unset rather than storing 0.
            if (string.IsNullOrEmpty(positionXml)) return;
            // TryParse uses the invariant culture, so a dot is the decimal separator on every
            // machine; unparsable text is stored as 0.
            var ok = double.TryParse(positionXml, NumberStyles.Float | NumberStyles.AllowThousands,
                CultureInfo.InvariantCulture, out var x);
            // With AllowThousands, 1,234.5 parses as 1234.5, and Float also accepts exponents, so
            // 1.5e2 gives 150.
            this.doubles[key] = ok ? x : 0;
        }

        private readonly XNamespace xmlNameSpace;

        private readonly Dictionary<string, double> doubles = new Dictionary<string, double>(); 
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
    }
}
