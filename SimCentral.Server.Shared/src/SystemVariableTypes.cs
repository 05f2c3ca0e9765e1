/*
 * Loads variable-type definitions from the resources repository into a static dictionary keyed by
 * each type's Type element, and answers unit, display-name and conversion-factor lookups against
 * it. VariableTypes builds the dictionary on first read through GetVariableTypesFromXml, which
 * fills each VariableType from child elements and then adds its units and conversion factors. The
 * cache is shared by all callers and stays until Reset clears it, after which the next read
 * reloads it. Lookup methods return null or false when the cache could not be loaded.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Ixvoto.Utilities;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Repository.Interfaces;
using DependencyContainer = Ixvoto.Utilities.DependencyContainer;

namespace SimCentral.Server.Shared
{
    /// <summary>
    /// A util that work with system variable type : get unit conversion factors/default values, etc.
    /// </summary>
    public static class SystemVariableTypes
    {
        /// <summary>
        /// Cached dictionary; null before the first read, after Reset, or while the repository
        /// returns no types.
        /// </summary>
        private static Dictionary<string, VariableType> variableTypes;

        /// <summary>
        /// System variables types
        /// </summary>
        public static Dictionary<string, VariableType> VariableTypes
        {
            get
            {
                // If the loader returns null, the field stays null and every later read calls the
                // repository again.
                return variableTypes ??= GetVariableTypesFromXml();
            }
        }

        /// <summary>
        /// This method will return the default value of annual basis variable type
        /// which is the number of hours in a year. If the value of Annual
        /// variable is set to the default value then this whole attribute is not
        /// serialized to XML file.
        /// <remarks>Defect 588 + defect 591: Annual Basis Variable Not deserialized correctly 
        /// and Annual Variable Missing in Graphical user interface</remarks>
        /// </summary>
        public static double AnnualBasisDefaultValue
        {
            get
            {
                // 365 days times 24 hours gives 8760.
                return 8760;
            }
        }

        /// <summary>
        /// Turns each element into one ConversionFactor; an absent attribute leaves that property
        /// as ConversionFactor initializes it, while a numeric attribute whose text does not parse
        /// throws from GetDoubleValue instead of being skipped.
        /// </summary>
        public static IEnumerable<ConversionFactor> GetUnitConversions(IEnumerable<XElement> elements)
        {
            ICollection<ConversionFactor> conversions = new Collection<ConversionFactor>();
            List<XElement> conversionFactorsElements = elements.ToList();
            if(conversionFactorsElements.Count > 0)
            {
                foreach(XElement elem in conversionFactorsElements)
                {
                    ConversionFactor conversion = new ConversionFactor();

                    XAttribute name = elem.Attribute("Name");
                    if(null != name)
                    {
                        conversion.Name = name.Value;
                    }

                    XAttribute additionConstant = elem.Attribute("AdditionConstant");
                    if(null != additionConstant)
                    {
                        conversion.AdditionConstant = GetDoubleValue(additionConstant.Value);
                    }

                    XAttribute multiplicationScaling = elem.Attribute("MultiplicationScaling");
                    if(null != multiplicationScaling)
                    {
                        conversion.MultiplicationScaling = GetDoubleValue(multiplicationScaling.Value);
                    }

                    // MultiplicationConstant is a plain multiplier in UomConverter's formula,
                    // while MultiplicationScaling is the exponent applied to the slate
                    // multiplication factor there.
                    XAttribute multiScale = elem.Attribute("MultiplicationConstant");
                    if(null != multiScale)
                    {
                        conversion.MultiplicationConstant = GetDoubleValue(multiScale.Value);
                    }

                    XAttribute special = elem.Attribute("Special");
                    if(special != null)
                    {
                        conversion.Special = special.Value;
                    }

                    conversions.Add(conversion);
                }
            }

            return conversions;
        }

        public static VariableType GetVariableTypeObject(string type)
        {
            if (VariableTypes != null)
            {
                // A null type returns null here instead of reaching TryGetValue, which would throw
                // on a null key.
                if (type == null || !VariableTypes.TryGetValue(type, out VariableType vType))
                {
                    return null;
                }

                return vType;
            }

            return null;
        }

        public static string GetInternalUnits(string varType)
        {
            string internalUnit = null;

            // Null when the type is unknown or the cache could not be loaded.
            VariableType vType = GetVariableTypeObject(varType);

            if (vType != null)
            {
                internalUnit = vType.InternalUnit;
            }

            return internalUnit;
        }

        /// <summary>
        /// Check if Variable Type exists.
        /// </summary>
        /// <param name="typeName">type name</param>
        /// <returns>true if it exists, false otherwise</returns>
        public static bool IsValidSystemVariable(string typeName)
        {
            // Matches on DisplayName, ignoring case, not on the dictionary key; a null cache makes
            // the comparison false.
            return VariableTypes?.Any(v => v.Value.DisplayName.Equals(typeName, StringComparison.OrdinalIgnoreCase)) == true;
        }

        public static VariableType GetVariableTypeObjectByDisplayName(string name)
        {
            // Unlike IsValidSystemVariable this match is case-sensitive; with no match
            // FirstOrDefault yields a default pair, so the result is null.
            return VariableTypes?.FirstOrDefault(v => v.Value.DisplayName == name).Value;
        }

        public static void Reset()
        {
            // The next VariableTypes read reloads from the repository.
            variableTypes = null;
        }

        /// <summary>
        /// Text that does not parse, including an empty element, gives null rather than 0. Like
        /// GetDoubleValue, it uses the invariant culture.
        /// </summary>
        private static double? ConvertToNullableDouble(string value)
        {
            double? result = null;
            // Float plus AllowThousands accepts signs, exponents and group separators: "1,000.5"
            // gives 1000.5 and "1.5e3" gives 1500.
            if (double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double newValue))
            {
                result = newValue;
            }

            return result;
        }

        private static double GetDoubleValue(string attributeValue)
        {
            // Unlike ConvertToNullableDouble, text that is not a number, including an empty
            // string, throws FormatException.
            return Convert.ToDouble(attributeValue, CultureInfo.InvariantCulture);
        }

        private static void GetVariableTypeConversionFactors(VariableType variableType, XContainer variable)
        {
            // Every child of the ConversionFactors element becomes a factor; attributes on
            // ConversionFactors itself set the scaling flags below.
            IEnumerable<ConversionFactor> unitConversionFactors =
                GetUnitConversions(variable.Elements("ConversionFactors").Elements());
            foreach(XAttribute attribute in variable.Elements("ConversionFactors").Attributes())
            {
                // Other attribute names are ignored. The value stored is the scaling type later
                // passed to IUomExtension.GetScalingFactor during conversion.
                switch(attribute.Name.LocalName)
                {
                    case "AdditionConstantScaling":
                        variableType.IsAdditionConstantScaling = true;
                        variableType.AdditionConstantScalingType = attribute.Value;
                        break;
                    case "MultiplicationFactor":
                        variableType.IsMultiplicationConstantScaling = true;
                        variableType.MultiplicationConstantScalingType = attribute.Value;
                        break;
                }
            }

            if (unitConversionFactors == null) return;
            foreach (ConversionFactor unitConversionFactor in unitConversionFactors)
            {
                variableType.ConversionFactors.Add(unitConversionFactor);
            }
        }

        private static void GetVariableTypeUnits(VariableType variableType, XElement variable)
        {
            IEnumerable<XElement> units = variable.Elements("Units").Elements();
            if(units != null)
            {
                foreach(XElement uom in units)
                {
                    // The Display attribute wins over the element text: text degC with Display C
                    // adds "C,degC" to Units and a UomDisplayUnit named degC shown as C; without
                    // Display the entry is "degC,degC". CheckIfUnitExists reads the part before
                    // the comma.
                    string displayName = uom.Attribute("Display")?.Value ?? uom?.Value;
                    variableType.Units.Add(displayName + "," + uom.Value);
                    variableType.UomDisplayUnits.Add(new UomDisplayUnit { DisplayName = displayName, Name = uom.Value });
                }
            }
        }

        private static Dictionary<string, VariableType> GetVariableTypesFromXml()
        {
            Dictionary<string, VariableType> result = new Dictionary<string, VariableType>();

            // The repository is resolved from the dependency container on each load, so it must be
            // registered before the first read.
            IList<XElement> types = DependencyContainer.ServiceProvider.GetService<IResourcesRepository>(DependencyContainer.ServiceProvider.Instance).LoadVariableTypes();

            // Returning null rather than an empty dictionary leaves the cache unset.
            if (types == null) return null;

            foreach(XElement type in types)
            {
                // Each listed child element must exist: Element returns null for a missing one and
                // reading Value then throws NullReferenceException, which escapes the
                // VariableTypes getter. Default, Min and Max become null when their text does not
                // parse.
                VariableType variableType = new VariableType
                {
                    VarType = type.Element("Type").Value,
                    DisplayName = type.Element("DisplayName").Value,
                    SortName = type.Element("SortName").Value,
                    Category = type.Element("Category").Value,
                    Description = type.Element("Description").Value,
                    DataType = type.Element("DataType").Value,
                    Dimension = type.Element("Dimension").Value,
                    InternalUnit = type.Element("InternalUnit").Value,
                    DisplayUnit = type.Element("DisplayUnit").Value,
                    Default = ConvertToNullableDouble(type.Element("Default").Value),
                    Min = ConvertToNullableDouble(type.Element("Min").Value),
                    Max = ConvertToNullableDouble(type.Element("Max").Value),
                    Format = type.Element("Format").Value
                };
                GetVariableTypeUnits(variableType, type);
                GetVariableTypeConversionFactors(variableType, type);
                // Keys are compared case-sensitively, and a repeated Type value makes Add throw
                // ArgumentException, so the whole load fails and the cache stays null.
                result.Add(variableType.VarType, variableType);
            }

            return result;
        }

        /// <summary>
        /// The chart axis a plotted item is drawn against: left or right.
        /// </summary>
        public enum AxisEnum
        {
            L,
            R
        }
    }
}
