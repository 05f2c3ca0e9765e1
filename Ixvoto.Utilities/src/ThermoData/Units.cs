/*
 * Maps temperature unit codes to their display symbols; the array is built anew on each read of
 * TemperatureUnits.
 */
using System.Collections.Generic;
using System.Linq;

namespace Ixvoto.Utilities.ThermoData
{
	public class DistillationType
	{
		public string DisplayValue { get; init; }
		public string InternalValue { get; init; }
	}

    public class Units
    {
        public static IReadOnlyList<DistillationType> TemperatureUnits => new DistillationType[]
        {
            new DistillationType {DisplayValue = "K", InternalValue = "K"},
            new DistillationType {DisplayValue = "°F", InternalValue = "F"},
            new DistillationType {DisplayValue = "°C", InternalValue = "C"},
            new DistillationType {DisplayValue = "°R", InternalValue = "R"},
        };

        /// <summary>
        /// Matching is ordinal and case-sensitive, so "F" gives "°F" but "f" finds nothing; an
        /// unknown or null code gives an empty string.
        /// </summary>
        public static string GetDisplayNameByInternalValue(string internalValue) =>
            TemperatureUnits
                .FirstOrDefault(unit => string.Equals(unit.InternalValue, internalValue, System.StringComparison.Ordinal))?.DisplayValue ?? string.Empty;
    }
}
