using System.Collections.Generic;

namespace PPDXImport
{
    //Each PROPUNITS has its own uom file (units are class restricted)
    //  Standard - SI/EN/US/DEFAULT (Custom currently not supported)
    //This uom is later used for converting temperature units for correlations = base units

    internal class UomUnit
    {
        /// <summary>
        /// SI value = input × factor + offset. For example, °C would use factor 1 and offset
        /// 273.15.
        /// </summary>
        internal double factor; //multiply input value by this to get SI
        internal double offset; //add kelvinOffset after user factor conversion to get base value (temperature only, otherwise 0)
        internal Uom.Basis molOrWt; //MOLEBASIS, MASSBASIS

        internal UomUnit(double factor, double offset, Uom.Basis molOrWt)
        {
            this.factor = factor;
            this.offset = offset;
            this.molOrWt = molOrWt;
        }
    }

    internal class UomClass   //classes are: standard concs, amounts, masses, mol fracs, temperatures, pressures, etc.
    {
        internal string baseUnit;
        /// <summary>
        /// Keyed by unit name, and each unit converts into this class's base unit.
        /// </summary>
        internal Dictionary<string, UomUnit> classFactors = new Dictionary<string, UomUnit>();
    }
}
