/*
 * Describes one temperature correlation read for a component property, and the static tables that
 * say which property keys and correlation names are accepted. Each CorrelationData carries the
 * property and phase, the set it belongs to, the correlation name, the units with the input lines
 * they came from, optional bounds and the coefficient list. CorrelationInfo.Init fills validProps
 * and validCorrels. validProps maps each input key to the target property name, code and unit
 * class, plus an enthalpy property when the key has an integrated form. validCorrels lists the
 * accepted correlation names, and both tables are empty until Init runs.
 */
using System.Collections.Generic;

namespace PPDXImport
{
    class CorrelationData
    {
        internal int        sourceLine;
        internal string     property;       // PVL or CPIG, etc
        internal string     phase;          // not - -L or -V or -S
        internal string     setID;          // BASE if not given
        internal string     correlation;    // EXANTOINE etc
        internal string     tempUom;
        internal int        tempUomLine;    // for finding

        // UOM of property: PSIA, KJ/KGMOL-K
        internal string     propUom;
        internal int        propUomLine;    // for finding
        internal double?    lowerBound;
        internal double?    upperBound;
        internal List <double>   coeffs;

        /// <summary>
        /// Indexes past the end of the list read as 0.0, so a correlation given fewer coefficients
        /// than its form uses treats the rest as zero. For example, with three coefficients,
        /// Coeff(3) and Coeff(5) both return 0.0.
        /// </summary>
        internal double Coeff(int i)
        {
            if (coeffs.Count <= i)
                return 0.0;
            return coeffs[i];
        }
    }

    struct CorrelationInfo
    {
        internal FixedPropertyInfo  property;
        internal FixedPropertyInfo  integrated;

        internal static Dictionary<string, CorrelationInfo> validProps = new Dictionary<string, CorrelationInfo>();
        internal static HashSet<string>     validCorrels = new HashSet<string>();

        /// <summary>
        /// Used for properties with no integrated form: the integrated slot gets an empty name and
        /// unit class and propertyCode.None.
        /// </summary>
        internal CorrelationInfo(string propName, propertyCode propCode, string uomClass)
        {
            property.propName = propName; 
            property.propCode = propCode; 
            property.uomClass = uomClass;
            integrated.propName = "";
            integrated.propCode = propertyCode.None;
            integrated.uomClass = "";
        }

        /// <summary>
        /// Used for heat capacities, whose integral is an enthalpy, so the integrated unit class is
        /// always Enthalpy.
        /// </summary>
        internal CorrelationInfo(string propName, propertyCode propCode, string uomClass, 
            string integratedName, propertyCode integratedCode)
        {
            property.propName = propName;
            property.propCode = propCode;
            property.uomClass = uomClass;
            integrated.propName = integratedName;
            integrated.propCode = integratedCode;
            integrated.uomClass = "Enthalpy";
        }

        internal static void Init()
        {
            // Keys ending in -L, -V or -S carry the phase after the dash, the same form
            // FindCorrelation splits a property name into.
            validProps["PVL"] = new CorrelationInfo("VaporPressure", propertyCode.VaporPressure, "Pressure");
            validProps["HLV"] = new CorrelationInfo("LatentHeat", propertyCode.LatentHeat, "Enthalpy");
            validProps["CPIG"] = new CorrelationInfo("IdealGasCp", propertyCode.IdealGasCp, "Cp",
                "IdealEnthapy", propertyCode.IdealEnthalpy);
            validProps["CP-L"] = new CorrelationInfo("LiquidCp", propertyCode.LiquidCp, "Cp",
                "LiquidEnthalpy", propertyCode.LiquidEnthalpy);
            validProps["CP-S"] = new CorrelationInfo("SolidCp", propertyCode.SolidCp, "Cp",
                "SolidEnthalpy", propertyCode.SolidEnthalpy);
            validProps["DEN-L"] = new CorrelationInfo("LiquidDensity", propertyCode.LiquidDensity, "Density");
            validProps["DEN-S"] = new CorrelationInfo("SolidDensity", propertyCode.SolidDensity, "Density");
            validProps["VIS-V"] = new CorrelationInfo("VaporViscosity", propertyCode.VaporViscosity, "Viscosity");
            validProps["VIS-L"] = new CorrelationInfo("LiquidViscosity", propertyCode.LiquidViscosity, "Viscosity");
            validProps["K-V"] = new CorrelationInfo("VaporThermal", propertyCode.VaporThermal, "Conductivity");
            validProps["K-L"] = new CorrelationInfo("LiquidThermal", propertyCode.LiquidThermal, "Conductivity");
            validProps["SFTN"] = new CorrelationInfo("SurfaceTension", propertyCode.SurfaceTension, "Surface");
            validProps["H-L"] = new CorrelationInfo("LiquidEnthalpy", propertyCode.LiquidEnthalpy, "Enthalpy");
            validProps["H-S"] = new CorrelationInfo("SolidEnthalpy", propertyCode.SolidEnthalpy, "Enthalpy");

            // validProps is filled by indexer assignment, so running Init again overwrites its
            // entries, while Add on the HashSet ignores names already present.
            validCorrels.Add("POLYNOM");
            validCorrels.Add("EPOLYNOM");
            validCorrels.Add("ANTOINE");
            validCorrels.Add("EXANTOINE");
            validCorrels.Add("WATSON");
            validCorrels.Add("WAGNER");
            validCorrels.Add("SUTHERLAND");
            validCorrels.Add("KIRCHHOFF");
            validCorrels.Add("RACKETT");
            validCorrels.Add("CPL1");
            validCorrels.Add("CPL2");
            validCorrels.Add("VIS1");
            validCorrels.Add("ALYLEE");
            validCorrels.Add("KIR1");
            validCorrels.Add("DIP4");
            validCorrels.Add("DIP5");
            validCorrels.Add("VIR2");
            validCorrels.Add("D104");
        }

    }
}
