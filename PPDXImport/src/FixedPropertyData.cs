/*
 * Holds one fixed property value read from the input, plus the table that maps input property
 * names to target property names, property codes and unit classes. ExportComponents looks each
 * property name up in validProps, converts the value using the listed unit class, and routes it by
 * code into the matching record field.
 */
using System.Collections.Generic;

namespace PPDXImport
{
    /// <summary>
    /// One scanned value together with the input line it came from, so conversion and report
    /// messages can cite that line. uom holds the unit text as given in the input and is passed to
    /// the conversion as the source unit.
    /// </summary>
    class FixedPropertyData
    {
        internal int sourceLine;
        internal string property;
        internal string setID;
        internal double value;
        internal string uom;
    };

    /// <summary>
    /// Target name, property code and unit class for one input property name. The unit class is
    /// empty for MW, ZC, OMEGA, PARA and the two UNIQUAC entries.
    /// </summary>
    struct FixedPropertyInfo
    {
        internal string propName;
        internal propertyCode propCode;
        internal string uomClass;

        internal FixedPropertyInfo(string propName, propertyCode propCode, string uomClass)
        {
            this.propName = propName;
            this.propCode = propCode;
            this.uomClass = uomClass;
        }

        // map PPDX property names to the SimCentral property code (propertyCode)
        internal static void Init()
        {
            // Entries are assigned through the indexer, so a second Init call replaces them rather
            // than throwing. Until Init runs the table is empty, and ExportComponents then exports
            // no fixed properties.
            validProps["MW"]        = new FixedPropertyInfo("MW", propertyCode.MW, "");
            validProps["TC"]        = new FixedPropertyInfo("TC", propertyCode.TC, "Temperature");
            validProps["PC"]        = new FixedPropertyInfo("PC", propertyCode.PC, "Pressure");
            validProps["VC"]        = new FixedPropertyInfo("VC", propertyCode.VC, "Volume");
            validProps["DENC"]      = new FixedPropertyInfo("VC", propertyCode.VC, "Density");          // inverted when the property is filled
            validProps["ZC"]        = new FixedPropertyInfo("ZC", propertyCode.ZC, "");
            // Keys are input names and the first argument is the target name; the two differ for
            // most entries, for example OMEGA maps to ACENTRIC.
            validProps["OMEGA"]     = new FixedPropertyInfo("ACENTRIC", propertyCode.ACENTRIC, "");
            validProps["TB"]        = new FixedPropertyInfo("NBP", propertyCode.NBP, "Temperature");
            validProps["TMP"]       = new FixedPropertyInfo("NMP", propertyCode.NMP, "Temperature");
            validProps["HLVB"]      = new FixedPropertyInfo("HVAPNBP", propertyCode.HVAPNBP, "Enthalpy");
            validProps["HLSM"]      = new FixedPropertyInfo("HFUSIONNMP", propertyCode.HFUSIONNMP, "Enthalpy");
            validProps["HF0V"]      = new FixedPropertyInfo("HFORMATION", propertyCode.HFORMATION, "Enthalpy");
            validProps["GF0V"]      = new FixedPropertyInfo("GFORMATION", propertyCode.GFORMATION, "Enthalpy");
            validProps["PARA"]      = new FixedPropertyInfo("PARACHOR", propertyCode.PARACHOR, "");
            validProps["DIPM"]      = new FixedPropertyInfo("DIPOLE", propertyCode.DIPOLE, "Dipole");
            validProps["RGYR"]      = new FixedPropertyInfo("RADIUS", propertyCode.RADIUS, "Length");
            validProps["VOL0"]      = new FixedPropertyInfo("MVOL25C", propertyCode.MVOL25C, "Volume");
            // The dictionary uses the default case-sensitive comparer, so a key such as UNIQUAC(Q)
            // matches only that exact string, parentheses included.
            validProps["UNIQUAC(Q)"] = new FixedPropertyInfo("VDWA", propertyCode.VDWA, "");
            validProps["UNIQUAC(R)"] = new FixedPropertyInfo("VDWV", propertyCode.VDWV, "");
        }

        // init and index by root of PPDX property name
        internal static Dictionary<string, FixedPropertyInfo> validProps = new Dictionary<string, FixedPropertyInfo>();
    };
}
