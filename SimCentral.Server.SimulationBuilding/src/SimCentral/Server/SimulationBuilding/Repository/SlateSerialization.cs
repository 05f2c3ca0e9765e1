using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using JetBrains.Annotations;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering;
using Ixvoto.Utilities.Utilities;

namespace SimCentral.Server.SimulationBuilding.Repository
{
    /// <summary>
    /// Class implements the extension methods to Serialize and De-Serialize the Slate Object
    /// </summary>
    public static class SlateSerialization
    {
        #region Private Constant Fields

        /// <summary>
        /// Holds element name for Slates XML element
        /// </summary>
        private const string SlatesElementName = "Slates";

        /// <summary>
        /// Holds element name for Slate XML element
        /// </summary>
        private const string SlateElementName = "Slate";

        /// <summary>
        /// Holds attribute name for the Slate name
        /// </summary>
        private const string SlateNameAttributeName = "Name";

        /// <summary>
        /// Holds attribute name for the Slate type
        /// </summary>
        private const string SlateTypeAttributeName = "Type";

        /// <summary>
        /// Holds attribute name for the Slate description
        /// </summary>
        private const string SlateDescriptionAttributeName = "Description";

        /// <summary>
        /// Holds element name for Slate Pressure Basis value XML element
        /// </summary>
        private const string SlatePBasisElementName = "PBasis";
        
        /// <summary>
        /// Holds element name for Slate Pressure Basis unit XML element
        /// </summary>
        private const string SlatePBasisUnitElementName = "UOM";
        
        /// <summary>
        /// Holds element name for Slate Pressure Basis value XML element
        /// </summary>
        private const string SlatePBasisValueElementName = "Value";

        /// <summary>
        /// Holds element name for Slate Variable list XML element
        /// </summary>
        private const string VariableTypesElementName = "VariableTypes";

        /// <summary>
        /// Holds element name for Slate Variable XML element
        /// </summary>
        private const string VariableTypeElementName = "VariableType";

        /// <summary>
        /// Holds element name for Slate Variable type XML element
        /// </summary>
        private const string VariableTypeTypeElementName = "Type";

        /// <summary>
        /// Holds element name for Slate Variable Unit XML element
        /// </summary>
        private const string VariableTypeUnitElementName = "Unit";

        /// <summary>
        /// Holds the element name for Annual Basis value XML element
        /// </summary>
        private const string SlateAnnualBasisElementName = "AnnualBasis";

        /// <summary>
        /// Holds the XML namespace of the persisted slate elements
        /// </summary>
        private static readonly XNamespace SlateNamespace = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
        #endregion

        #region Public Methods

        /// <summary>
        /// Converts Slate object to an XML element.
        /// </summary>
        /// <param name="slate">Slate instance which needs to be persisted.</param>
        /// <param name="ns">XML name space element to use as prefix for all elements.</param>
        /// <returns>XML instance of the slate.</returns>
        public static XElement ToXElement([NotNull] this Slate slate, [NotNull] XNamespace ns)
        {
            // Attributes go on the element first, then the pressure basis, annual basis, created
            // date and the variable type list, so the child order here is the order readers see on
            // disk.
            var element = new XElement(ns + SlateElementName);
            slate.PersistSlateAttributes(element);
            UpdatePBasisElement(slate, ns, element);
            UpdateAnnualBasisElement(slate, ns, element);
            // The created date is written through the XElement content conversion, and ToSlate
            // reads it back with the invariant culture and converts it to UTC.
            var createdDate = new XElement(ns + nameof(slate.CreatedDate), slate.CreatedDate);
            element.Add(createdDate);
            var slateVariableTypesElement = new XElement(ns + VariableTypesElementName);
            element.Add(slateVariableTypesElement);
            // One VariableType child is written per entry of the slate's variable map, in the
            // map's own enumeration order.
            foreach (var keyValue in slate.VariableTypes)
            {
                slateVariableTypesElement.Add(keyValue.ToXElement(ns));
            }

            return element;
        }

        /// <summary>
        /// Method to serialize the pressure basis value and the unit.
        /// </summary>
        /// <param name="slate">The slate object.</param>
        /// <param name="ns">XML name space element to use as prefix for all elements.</param>
        /// <param name="element">The element in which the pressure basis value and the unit should be serialized.</param>
        private static void UpdatePBasisElement(Slate slate, XNamespace ns, XElement element)
        {
            var pBasisElement = new XElement(ns + SlatePBasisElementName);
            // The unit is written only when it differs, ignoring case, from the internal pressure
            // unit, so a slate that uses the internal unit stores no UOM element.
            if (!slate.PBasisDisplayUnit.Equals(SystemVariableTypes.GetVariableTypeObject("Pressure").InternalUnit,
                StringComparison.OrdinalIgnoreCase))
            {
                var pBasisunit = new XElement(ns + SlatePBasisUnitElementName, slate.PBasisDisplayUnit);
                pBasisElement.Add(pBasisunit);
            }

            // The value is compared exactly with the system default for pressure, and only a
            // differing value is written, so a default pressure basis leaves no Value child.
            if (slate.PBasisValue != SystemVariableTypes.GetVariableTypeObject("Pressure").Default.Value)
            {
                var pBasisValue = new XElement(ns + SlatePBasisValueElementName, slate.PBasisValue);
                pBasisElement.Add(pBasisValue);
            }

            // An empty PBasis element is never written, and on reading a missing PBasis element
            // leaves the slate's own pressure basis values unchanged.
            if (pBasisElement.Elements().Any())
            {
                element.Add(pBasisElement);
            }
        }

        /// <summary>
        /// Method to serialize the annual basis value.
        /// </summary>
        /// <param name="slate">The slate object.</param>
        /// <param name="ns">XML name space element to use as prefix for all elements.</param>
        /// <param name="element">The element in which the annual basis value should be serialized.</param>
        private static void UpdateAnnualBasisElement(Slate slate, XNamespace ns, XElement element)
        {
            var annualBasisElement = new XElement(ns + SlateAnnualBasisElementName);
            // The annual basis value is written only when it is not exactly equal to the system
            // default, and it reuses the pressure basis "Value" element name.
            if (slate.AnnualBasisValue != SystemVariableTypes.AnnualBasisDefaultValue)
            {
                var annualBasisValue = new XElement(ns + SlatePBasisValueElementName, slate.AnnualBasisValue);
                annualBasisElement.Add(annualBasisValue);
            }

            // When the value equals the default the AnnualBasis element is left out entirely.
            if (annualBasisElement.Elements().Any())
            {
                element.Add(annualBasisElement);
            }
        }

        /// <summary>
        /// function to get the attributes of the slate.
        /// </summary>
        /// <param name="slate">Slate Object</param>
        /// <param name="element">element instance.</param>
        private static void PersistSlateAttributes(this Slate slate, XElement element)
        {
            // SetAttributeValue removes the attribute when the value is null, so a slate with a
            // null name, type or description is written without that attribute.
            element.SetAttributeValue(SlateNameAttributeName, slate.Name);
            element.SetAttributeValue(SlateTypeAttributeName, slate.SlateType);
            element.SetAttributeValue(SlateDescriptionAttributeName, slate.Description);
        }

        /// <summary>
        /// Converts a slate variable to an XML element.
        /// </summary>
        /// <param name="variable">Key value pair which holds the Slate Variable details</param>
        /// <param name="ns"> Represents XML Namespace element</param>
        /// <returns>XML instance of the slate variable.</returns>
        private static XElement ToXElement(this KeyValuePair<string, string> variable, [NotNull] XNamespace ns)
        {
            // Each entry becomes a VariableType element holding a Type child for the key and a
            // Unit child for the unit.
            var slateVariable = new XElement(ns + VariableTypeElementName);
            slateVariable.Add(new XElement(ns + VariableTypeTypeElementName, variable.Key));
            slateVariable.Add(new XElement(ns + VariableTypeUnitElementName, variable.Value));
            return slateVariable;
        }

         /// <summary>
        /// Converts list of Slate object to an list of XML element.
        /// </summary>
        /// <param name="slates">list of Slate instance which needs to be persisted.</param>
        /// <param name="ns">XML name space element to use as prefix for all elements.</param>
        /// <returns>An XML element which holds the list of Slates.</returns>
        public static XElement ToXElement([NotNull] this IEnumerable<Slate> slates, [NotNull] XNamespace ns)
        {
            var element = new XElement(ns + SlatesElementName);

            foreach (var slate in slates)
            {
                element.Add(slate.ToXElement(ns));
            }

            return element;
        }

        /// <summary>
        /// Extract the slate related data from the xml element.
        /// </summary>
        /// <param name="element">XML element</param>
        /// <param name="owner">Owner of the Slate object</param>
        /// <returns>Restored Slate</returns>
        public static Slate ToSlate(this XElement element, [NotNull] ISimObject owner)
        {
            // Name and Type attributes must be present, because their getters below read
            // Attribute(...).Value directly and a missing attribute throws.
            var slate = new Slate(owner, element.GetSlateName())
            {
                SlateType = element.GetSlateType(),
                Description = element.GetSlateDiscription()
            };

            // These lookups use the fixed slate namespace rather than the element's own namespace,
            // so children stored under any other namespace are not found.
            var pBasis = element.Element(SlateNamespace + SlatePBasisElementName);
            var createdDateElement = element.Element(SlateNamespace + nameof(slate.CreatedDate));
            // When no created date is stored, the restore time in UTC is used instead.
            slate.CreatedDate = createdDateElement != null ? 
                DateTime.Parse(createdDateElement.Value, CultureInfo.InvariantCulture).ToUniversalTime() : 
                DateTime.UtcNow;
            if (pBasis != null)
            {
                var pBasisValue = pBasis.Element(SlateNamespace + SlatePBasisValueElementName);
                if (pBasisValue != null)
                {
                    // If the text cannot be parsed, TryParse leaves the value at 0, and 0 is still
                    // assigned to the slate.
                    double.TryParse(pBasisValue.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var slatePressureBasisValue);
                    slate.PBasisValue = slatePressureBasisValue;
                }

                var pBasisDisplayUnit = pBasis.Element(SlateNamespace + SlatePBasisUnitElementName);
                if (pBasisDisplayUnit != null)
                {
                    slate.PBasisDisplayUnit = pBasisDisplayUnit.Value;
                }
            }

            var annualBasis = element.Element(SlateNamespace + SlateAnnualBasisElementName);
            if (annualBasis != null)
            {
                var pBasisValue = annualBasis.Element(SlateNamespace + SlatePBasisValueElementName);
                if (pBasisValue != null)
                {
                    // As with the pressure basis, text that cannot be parsed restores an annual
                    // basis of 0.
                    double.TryParse(pBasisValue.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var annualBasisValue);
                    slate.AnnualBasisValue = annualBasisValue;
                }
            }

            var variableTypeElements = element.GetSlateVariableElements();
            // Variable types are matched against the full system variable type table so that a
            // custom slate can be filled in.
            AddVariableTypesToTheUomSlate(variableTypeElements, SystemVariableTypes.VariableTypes, slate);
            return slate;
            
        }

        /// <summary>
        /// Add variable types to the custom UOM slate based on the given parameters.
        /// </summary>
        /// <param name="variableElements">The custom UOM slate's variable elements.</param>
        /// <param name="systemVariableTypes">The system variable types.</param>
        /// <param name="slate">The custom UOM slate to which the variable types should be added.</param>
        internal static void AddVariableTypesToTheUomSlate([NotNull] IEnumerable<XElement> variableElements,
            [NotNull] Dictionary<string, VariableType> systemVariableTypes, [NotNull] Slate slate)
        { 
            var slateVariables = new Dictionary<string,string>();

            foreach (var variableElement in variableElements)
            {
                // Dictionary.Add throws when two VariableType elements have the same Type. An
                // element with no Type child is added under the empty-string key.
                slateVariables.Add(variableElement.GetSlateVariableName(), variableElement.GetSlateVariableUnit());
            }

            // Only slates whose type is exactly "Custom" (case-sensitive) and that list fewer
            // variables than the system are filled in. Every other slate keeps only the variables
            // that were stored.
            if (slate.SlateType != null &&
                slate.SlateType.Equals("Custom", StringComparison.Ordinal) &&
                slateVariables.Count < systemVariableTypes.Count)
            {
                foreach (var variableType in systemVariableTypes)
                {
                    if (!slateVariables.ContainsKey(variableType.Key))
                    {
                        // A variable type missing from a custom slate falls back to the system's
                        // internal unit. For example, 40 stored entries against 45 system types
                        // adds the 5 missing types with their internal units.
                        slateVariables.Add(variableType.Key, variableType.Value.InternalUnit);
                    }
                }
            }

            // Variables are set in key order, so the result does not depend on the element order
            // in the XML.
            foreach (var slateVariable in slateVariables.OrderBy(a => a.Key))
            {
                slate.SetVariable(slateVariable.Key, slateVariable.Value);
            }
        }

        /// <summary>
        /// Extract the collection of slates from the xml element.
        /// </summary>
        /// <param name="element">The xml element which contains the collection of slates X Element</param>
        /// <param name="owner">The slate's owner.</param>
        /// <returns>The Collection of Slates</returns>
        public static IEnumerable<Slate> ToSlates(this XElement element, [NotNull] ISimObject owner)
        {
            // The sequence is lazy, so each enumeration builds new Slate objects from the XML
            // again.
            return element.GetSlateElements().Select(e => e.ToSlate(owner));
        }

        /// <summary>
        /// Function to get all the variable types of the slate from the xml element.
        /// </summary>
        /// <param name="element">The xml element which contains the slate X Element</param>
        /// <returns>The Collection of XElements representing the variable types elements.</returns>
        internal static IEnumerable<XElement> GetSlateVariableElements([NotNull] this XElement element)
        {
            // The element's default namespace is used here, while ToSlate uses the fixed slate
            // namespace for its other children.
            XNamespace ns = element.GetDefaultNamespace();
            return element.Elements(ns+VariableTypesElementName).Elements(ns+VariableTypeElementName);
        }

        /// <summary>
        /// Function to get all the slates from the xml element.
        /// </summary>
        /// <param name="element">The xml element which contains the collection of slates X Element</param>
        /// <returns>The Collection of XElements representing the collection of slates</returns>
        private static IEnumerable<XElement> GetSlateElements([NotNull] this XElement element)
        {
            return element.Elements(element.GetDefaultNamespace()+SlateElementName);
        }

        /// <summary>
        /// Extract the slate name from the xml element.
        /// </summary>
        /// <param name="element">The xml element which contains the slate X Element</param>
        /// <returns>The Slate name</returns>
        private static string GetSlateName([NotNull] this XElement element)
        {
            return element.Attribute(SlateNameAttributeName).Value;
        }

        /// <summary>
        /// Extract the slate description from the xml element.
        /// </summary>
        /// <param name="element">The xml element which contains the slate X Element</param>
        /// <returns>The Slate description</returns>
        private static string GetSlateDiscription([NotNull] this XElement element)
        {
            return (string)element.Attribute(SlateDescriptionAttributeName);
        }

        /// <summary>
        /// Extract the slate type from the xml element.
        /// </summary>
        /// <param name="element">The xml element which contains the slate X Element</param>
        /// <returns>The Slate type</returns>
        private static string GetSlateType([NotNull] this XElement element)
        {
            return element.Attribute(SlateTypeAttributeName).Value;
        }

        /// <summary>
        /// Extract the variable name from the xml element.
        /// </summary>
        /// <param name="element">The xml element which contains the slate variable X Element</param>
        /// <returns>The Variable name</returns>
        private static string GetSlateVariableName([NotNull] this XElement element)
        {
            XNamespace ns = element.GetDefaultNamespace();
            var slateVariableElement = element.Element(ns + VariableTypeTypeElementName);
            if (slateVariableElement != null)
            {
                return slateVariableElement.Value;
            }
            return string.Empty;
        }

        /// <summary>
        /// Extract the variable unit from the xml element.
        /// </summary>
        /// <param name="element">The xml element which contains the slate variable unit X Element</param>
        /// <returns>The Variable unit</returns>
        private static string GetSlateVariableUnit([NotNull] this XElement element)
        {
            XNamespace ns = element.GetDefaultNamespace();
            var slateVariableUnitElement = element.Element(ns + VariableTypeUnitElementName);
            if (slateVariableUnitElement != null)
            {
                return slateVariableUnitElement.Value;
            }
            return string.Empty;
        }
        #endregion
    }
}
