using System;

namespace SimCentral.Server.Shared
{
    /// <summary>
    /// This class holds a record in the UOM xml file for the specific type of variable's unit info
    /// </summary>
    public class UomDisplayUnit
    {
        /// <summary>
        /// Gets unit name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets unit display name
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets display name of unit from the units table
        /// </summary>
        /// <remarks>Defect 674: Conversions Fail If File is saved in A different Unit -
        /// Add method for getting display name from uom unit name
        /// </remarks>
        /// <param name="unit">unit string</param>
        /// <returns>display name of the unit</returns>
        public string GetDisplayNameOfUnit(string unit)
        {
            // Matches the unit name or the display name, ignoring case. A null Name or DisplayName
            // throws NullReferenceException.
            if (!Name.Equals(unit, StringComparison.OrdinalIgnoreCase) &&
                !DisplayName.Equals(unit, StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            return DisplayName;
        }
    }
}
