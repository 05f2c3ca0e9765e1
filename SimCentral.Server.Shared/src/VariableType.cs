using System;
using System.Collections.ObjectModel;
using System.Linq;
using NextGenServices.Contract.ISimSessionService.Messages;

namespace SimCentral.Server.Shared
{
    /// <summary>
    /// This class holds a record in the UOM xml file for the specific type of variable
    /// it is used for the unit conversions implemented throughout the system
    /// </summary>
    public class VariableType
    {
        private readonly Collection<string> units = new Collection<string>();
        private readonly Collection<ConversionFactor> conversionFactors = new Collection<ConversionFactor>();

        /// <summary>
        /// The Type element in the UomConversions.xml file
        /// </summary>
        public string VarType { get; set; }

        /// <summary>
        /// The DisplayName element in the UomConversions.xml file
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// The sort name element in the UomConversions.xml file
        /// </summary>
        /// <value>The name of the sort.</value>
        public string SortName { get; set; }

        /// <summary>
        /// The Category element in the UomConversions.xml file
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// Gets the Units element in the UomConversions.xml file
        /// </summary>
        public Collection<string> Units
        {
            get
            {
                return units;
            }
        }

        /// <summary>
        /// The Description element in the UomConversions.xml file
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The DataType element in the UomConversions.xml file
        /// </summary>
        public string DataType { get; set; }

        /// <summary>
        /// The Dimensional element in the UomConversions.xml file
        /// </summary>
        public string Dimension { get; set; }

        /// <summary>
        /// The InternalUnit element in the UomConversions.xml file
        /// </summary>
        public string InternalUnit { get; set; }

        /// <summary>
        /// The DisplayUnit element in the UomConversions.xml file
        /// </summary>
        public string DisplayUnit { get; set; }

        /// <summary>
        /// Gets or sets the default value
        /// </summary>
        public double? Default { get; set; }

        /// <summary>
        /// Gets or sets the min value
        /// </summary>
        public double? Min { get; set; }

        /// <summary>
        /// Gets or sets the max value
        /// </summary>
        public double? Max { get; set; }

        /// <summary>
        /// The Format element in the UomConversions.xml file
        /// </summary>
        public string Format { get; set; }

        /// <summary>
        /// Gets the ConversionFactors element in the UomConversions.xml file
        /// </summary>
        public Collection<ConversionFactor> ConversionFactors
        {
            get { return conversionFactors; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is addition constant scaling.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is addition constant scaling; otherwise, <c>false</c>.
        /// </value>
        public bool IsAdditionConstantScaling { get; set; }

        /// <summary>
        /// Gets or sets the addition constant scaling type.
        /// </summary>
        /// <value>
        /// The addition constant scaling type.
        /// </value>
        public string AdditionConstantScalingType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is multiplication constant scaling.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is multiplication constant scaling; otherwise, <c>false</c>.
        /// </value>
        public bool IsMultiplicationConstantScaling { get; set; }

        /// <summary>
        /// Gets or sets the multiplication constant scaling type.
        /// </summary>
        /// <value>
        /// The multiplication constant scaling type.
        /// </value>
        public string MultiplicationConstantScalingType { get; set; }

        /// <summary>
        /// Gets display units
        /// This is not from config file itself.
        /// </summary>
        /// <value>
        /// The display units.
        /// </value>
        public Collection<UomDisplayUnit> UomDisplayUnits { get; } = new Collection<UomDisplayUnit>();

        /// <summary>
        /// Gets internally used uom name that maps with xml's "name" attribute
        /// </summary>
        /// <param name="unit">display name or actual name</param>
        /// <returns>
        /// "Name" defined in the uom display unit
        /// </returns>
        public string GetUomInternalName(string unit)
        {
            // With no display units, the input passes through unchanged, so the factor lookup uses
            // the raw string.
            if (!UomDisplayUnits.Any())
            {
                return unit;
            }

            // The display name is tried first, then the internal name, both ignoring case. It
            // returns null when neither matches.
            string name = UomDisplayUnits
                .FirstOrDefault(c => string.Equals(c.DisplayName, unit, StringComparison.OrdinalIgnoreCase))?.Name;

            if (name == null)
            {
                UomDisplayUnit uomUnit = UomDisplayUnits
                    .FirstOrDefault(c => string.Equals(c.Name, unit, StringComparison.OrdinalIgnoreCase));
                name = uomUnit?.Name;

                if (uomUnit == null)
                {
                    return null;
                }
            }

            return name;
        }

        /// <summary>
        /// Gets display name of uom 
        /// </summary>
        /// <param name="unit">unit name</param>
        /// <returns>display name</returns>
        public string GetUomDisplayName(string unit)
        {
            // Falls back to the input itself when nothing matches, unlike GetUomInternalName,
            // which returns null.
            if (!UomDisplayUnits.Any())
            {
                return unit;
            }

            string displayName = UomDisplayUnits
                .FirstOrDefault(c => string.Equals(c.DisplayName, unit, StringComparison.OrdinalIgnoreCase))?.DisplayName;

            if (displayName == null)
            {
                displayName = UomDisplayUnits.FirstOrDefault(c => string.Equals(c.Name, unit, StringComparison.OrdinalIgnoreCase))
                    ?.DisplayName ?? unit;
            }

            return displayName;
        }

        /// <summary>
        /// This method will check whether the unit is present in the uom
        /// xml file or not
        /// </summary>
        /// <param name="unit">
        /// This is a string representation of unit present in xml file or not
        /// </param>
        /// <returns>
        /// This is the boolean representation of the unit present in the uom
        /// xml file or not
        /// </returns>
        public bool CheckIfUnitExists(string unit)
        {
            // Null or empty input is always false.
            if (!string.IsNullOrEmpty(unit))
            {
                if (UomDisplayUnits != null && UomDisplayUnits.Any())
                {
                    return UomDisplayUnits.Any(c => c.GetDisplayNameOfUnit(unit) != null);
                }
                else
                {
                    if (Units != null)
                    {
                        // This fallback compares only the display part of each "display,name"
                        // entry, and the comparison is case-sensitive.
                        return Units.Any(c => c.Split(',')[0]
                                          .Equals(unit, StringComparison.Ordinal));
                    }
                }
            }

            return false;
        }
    }
}
