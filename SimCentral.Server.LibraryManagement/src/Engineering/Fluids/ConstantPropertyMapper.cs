/*
 * Converts between constant-property names and (category, index) pairs using five fixed tables,
 * one per ConstantPropertyType, each keyed by contiguous indexes starting at 0. The forward Map
 * looks up a name by category and index, and the reverse Map searches the tables for a name and
 * uses masterMap to turn the matching table back into its category. Every table entry is produced
 * with nameof, so the stored text is the bare member name, such as "ACENTRIC". The lookups are
 * read-only and share no mutable state.
 */
namespace SimCentral.Server.LibraryManagement.Engineering.Fluids
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using SimCentral.Thermo.External.Interfaces;

    /// <summary>
    /// Maps the property types to property names.
    /// </summary>
    public static class ConstantPropertyMapper
    {
        /// <summary>
        /// The basic constant properties.
        /// </summary>
        private static readonly IReadOnlyDictionary<int, string> basic = new Dictionary<int, string>
        {
            { 0, nameof(ConstantProperties.Basic.MW) },
            { 1, nameof(ConstantProperties.Basic.NBP) },
            { 2, nameof(ConstantProperties.Basic.NMP) },
            { 3, nameof(ConstantProperties.Basic.SG60F) },
            { 4, nameof(ConstantProperties.Basic.MVOL25C) }
        };

        /// <summary>
        /// The critical constant properties.
        /// </summary>
        private static readonly IReadOnlyDictionary<int, string> critical = new Dictionary<int, string>
        {
            { 0, nameof(ConstantProperties.Critical.TC) },
            { 1, nameof(ConstantProperties.Critical.PC) },
            { 2, nameof(ConstantProperties.Critical.VC) },
            { 3, nameof(ConstantProperties.Critical.ZC) },
            { 4, nameof(ConstantProperties.Critical.ACENTRIC) },
            { 5, nameof(ConstantProperties.Critical.TTP) },
            { 6, nameof(ConstantProperties.Critical.PTP) }
        };

        /// <summary>
        /// The heat constant properties.
        /// </summary>
        private static readonly IReadOnlyDictionary<int, string> heat = new Dictionary<int, string>
        {
            { 0, nameof(ConstantProperties.Heat.GFORMATION) },
            { 1, nameof(ConstantProperties.Heat.HFORMATION) },
            { 2, nameof(ConstantProperties.Heat.HCOMBUST) },
            { 3, nameof(ConstantProperties.Heat.HFUSIONNMP) },
            { 4, nameof(ConstantProperties.Heat.HVAPNBP) }
        };

        /// <summary>
        /// The molecular constant properties.
        /// </summary>
        private static readonly IReadOnlyDictionary<int, string> molecular = new Dictionary<int, string>
        {
            { 0, nameof(ConstantProperties.Molecular.RADIUS) },
            { 1, nameof(ConstantProperties.Molecular.VDWA) },
            { 2, nameof(ConstantProperties.Molecular.VDWV) }
        };

        /// <summary>
        /// The other constant properties.
        /// </summary>
        private static readonly IReadOnlyDictionary<int, string> other = new Dictionary<int, string>
        {
            { 0, nameof(ConstantProperties.Others.RACKETT) },
            { 1, nameof(ConstantProperties.Others.SOLUPARA) },
            { 2, nameof(ConstantProperties.Others.DIPOLE) },
            { 3, nameof(ConstantProperties.Others.FLASHPOINT) },
            { 4, nameof(ConstantProperties.Others.LOFLAMM) },
            { 5, nameof(ConstantProperties.Others.HIFLAMM) },
            { 6, nameof(ConstantProperties.Others.AUTOIGNITION) },
            { 7, nameof(ConstantProperties.Others.GHV) },
            { 8, nameof(ConstantProperties.Others.LHV) },
            { 9, nameof(ConstantProperties.Others.CNUM) },
            { 10, nameof(ConstantProperties.Others.ZNUM) },
            { 11, nameof(ConstantProperties.Others.PARACHOR) },
            { 12, nameof(ConstantProperties.Others.CHARGE) }
        };

        /// <summary>
        /// The master map of constant properties.
        /// </summary>
        private static readonly IReadOnlyDictionary<IReadOnlyDictionary<int, string>, ConstantPropertyType> masterMap =
            new Dictionary<IReadOnlyDictionary<int, string>, ConstantPropertyType>
            {
                { basic, ConstantPropertyType.Basic },
                { critical, ConstantPropertyType.Critical },
                { heat, ConstantPropertyType.Heat },
                { molecular, ConstantPropertyType.Molecular },
                { other, ConstantPropertyType.Others }
            };

        /// <summary>
        /// Picks the table for the category and reads the index from it. For example, (Critical, 4)
        /// gives "ACENTRIC".
        /// </summary>
        public static string Map(ConstantPropertyType property, int index)
        {
            // A category outside the five cases matches no branch and leaves this empty string as
            // the result.
            string returnString = string.Empty;

            switch (property)
            {
                case ConstantPropertyType.Basic:
                    returnString = LoadPropertyNames(index, basic);
                    break;
                case ConstantPropertyType.Critical:
                    returnString = LoadPropertyNames(index, critical);
                    break;
                case ConstantPropertyType.Heat:
                    returnString = LoadPropertyNames(index, heat);
                    break;
                case ConstantPropertyType.Molecular:
                    returnString = LoadPropertyNames(index, molecular);
                    break;
                case ConstantPropertyType.Others:
                    returnString = LoadPropertyNames(index, other);
                    break;
            }

            return returnString;
        }

        /// <summary>
        /// Reverse lookup that ignores case. For example, "tc" gives (Critical, 0) and "Charge"
        /// gives (Others, 12).
        /// </summary>
        public static (ConstantPropertyType propertyType, int index) Map(string propertyName)
        {
             // Tables are searched in this fixed order, and the first match wins.
             foreach (var propertyDictionary in new[] { basic, critical, heat, molecular, other })
             {
                // When nothing matches, FirstOrDefault returns a default pair whose Value is null
                // and whose Key is 0. That is why the next check tests Value and not Key. A null
                // propertyName matches nothing here.
                var returnStringValuePair =
                    propertyDictionary.FirstOrDefault(
                        b => b.Value.Equals(propertyName, StringComparison.OrdinalIgnoreCase));

                if (!string.IsNullOrEmpty(returnStringValuePair.Value))
                {
                    // masterMap is keyed by the table instances themselves, so this lookup only
                    // works because the loop iterates the same static dictionaries that were used
                    // to build masterMap.
                    return (masterMap[propertyDictionary], returnStringValuePair.Key);
                }
            }

            // A miss is signalled by the index -1. Others is a real category, so callers must test
            // the index rather than the type.
            return (ConstantPropertyType.Others, -1);
        }

        private static string LoadPropertyNames(int index, IReadOnlyDictionary<int, string> propertyDictionary)
        {
            string returnString = string.Empty;

            // This range check assumes each table's keys run from 0 to Count-1 with no gaps. For
            // example, index 7 on the seven-entry critical table returns an empty string instead
            // of throwing, and so does a negative index.
            if (index >= 0 && index < propertyDictionary.Count)
            {
                returnString = propertyDictionary[index];
       
            }

            return returnString;
        }
    }
}
