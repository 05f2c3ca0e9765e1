/*
 * Defines fixed property catalogs for heat-curve output and a heat-curve result that titles a
 * curve by its pressure. Each catalog is a read-only list of (id, display name, variable type)
 * tuples. Most catalogs come in mole- and mass-basis twins that share ids and differ in variable
 * type, such as Mole_Enthalpy versus Mass_Enthalpy. HeatCurveResult passes its items, data and
 * metadata to CurveResult and keeps two callbacks that map a variable type to display and internal
 * unit strings, which DefaultTitle uses to convert the isobaric pressure of the first property
 * item.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace SolutionEngine.SolutionEngine
{
    /// <summary>
    /// Each list is built once at type initialization and exposed only as IReadOnlyList. Ids repeat
    /// across lists, for example "H" and "mu", so an id is unique only within one list, and the
    /// varType beside it fixes what a shared id means there.
    /// </summary>
    public static class HeatCurvePropertiesDefinition
    {
        /// <summary>
        /// DefaultPropertiesMass has the same four ids in the same order, with H typed as
        /// Mass_Enthalpy and VF shown as a weight fraction.
        /// </summary>
        public static readonly IReadOnlyList<(string id, string displayNameWithSymbol, string varType)> DefaultPropertiesMole =
            new List<(string, string, string)> {
                ("P", "Pressure", "Pressure"),
                ("T", "Temperature", "Temperature"),
                ("H", "Enthalpy", "Mole_Enthalpy"),
                ("VF", "Vapor Fraction", "Fraction")
        };

        /// <summary>
        /// Both entries also appear in VaporPhasePropertiesMole and VaporPhasePropertiesMass, so
        /// this is a transport-only subset of the vapor lists.
        /// </summary>
        public static readonly IReadOnlyList<(string id, string displayNameWithSymbol, string varType)> TransportPropsV =
            new List<(string, string, string)> {
                ("muv", "Viscosity", "Viscosity"),
                ("kappav", "Conductivity", "Thermal_Conductivity")
        };

        /// <summary>
        /// Liquid transport subset; unlike the vapor subset it includes surface tension, and all
        /// three ids also appear in both LiquidPhaseProperties lists.
        /// </summary>
        public static readonly IReadOnlyList<(string id, string displayNameWithSymbol, string varType)> TransportPropsL =
            new List<(string, string, string)> {
                ("mul", "Viscosity", "Viscosity"),
                ("kappal", "Conductivity", "Thermal_Conductivity"),
                ("sigmal", "Surface Tension", "Surface_Tension")
        };

        /// <summary>
        /// Same three properties as TransportPropsL, with ids suffixed "1"; TransportPropsL2
        /// repeats the pattern with suffix "2".
        /// </summary>
        public static readonly IReadOnlyList<(string id, string displayNameWithSymbol, string varType)> TransportPropsL1 =
            new List<(string, string, string)> {
                ("mul1", "Viscosity", "Viscosity"),
                ("kappal1", "Conductivity", "Thermal_Conductivity"),
                ("sigmal1", "Surface Tension", "Surface_Tension")
        };

        public static readonly IReadOnlyList<(string id, string displayNameWithSymbol, string varType)> TransportPropsL2 =
            new List<(string, string, string)> {
                ("mul2", "Viscosity", "Viscosity"),
                ("kappal2", "Conductivity", "Thermal_Conductivity"),
                ("sigmal2", "Surface Tension", "Surface_Tension")
        };

        /// <summary>
        /// Uses unsuffixed "mu" and "kappa"; TransportPropsSinglePhaseVapor has identical entries,
        /// and TransportPropsSinglePhaseLiquid adds "sigma".
        /// </summary>
        public static readonly IReadOnlyList<(string id, string displayNameWithSymbol, string varType)> TransportPropsB =
            new List<(string, string, string)> {
                ("mu", "Viscosity", "Viscosity"),
                ("kappa", "Conductivity", "Thermal_Conductivity")
        };

        public static readonly IReadOnlyList<(string id, string displayNameWithSymbol, string varType)> TransportPropsSinglePhaseVapor =
            new List<(string, string, string)> {
                ("mu", "Viscosity", "Viscosity"),
                ("kappa", "Conductivity", "Thermal_Conductivity")
        };

        public static readonly IReadOnlyList<(string id, string displayNameWithSymbol, string varType)> TransportPropsSinglePhaseLiquid =
            new List<(string, string, string)> {
                ("mu", "Viscosity", "Viscosity"),
                ("kappa", "Conductivity", "Thermal_Conductivity"),
                ("sigma", "Surface Tension", "Surface_Tension")
        };

        /// <summary>
        /// Like the liquid2 list, this one reuses its phase's keys: the liquid1 keys, the same keys as
        /// TransportPropsL1.
        /// </summary>
        public static readonly IReadOnlyList<(string id, string displayNameWithSymbol, string varType)> TransportPropsSinglePhaseLiquid1 =
            new List<(string, string, string)> {
                ("mul1", "Viscosity", "Viscosity"),
                ("kappal1", "Conductivity", "Thermal_Conductivity"),
                ("sigmal1", "Surface Tension", "Surface_Tension")
        };

        public static readonly IReadOnlyList<(string id, string displayNameWithSymbol, string varType)> TransportPropsSinglePhaseLiquid2 =
            new List<(string, string, string)> {
                ("mul2", "Viscosity", "Viscosity"),
                ("kappal2", "Conductivity", "Thermal_Conductivity"),
                ("sigmal2", "Surface Tension", "Surface_Tension")
        };

        /// <summary>
        /// The mass twin keeps the same ids and order and swaps each Mole_ varType for its Mass_
        /// form, except MW, which stays Mole_Weight in both.
        /// </summary>
        public static readonly IReadOnlyList<(string id, string displayNameWithSymbol, string varType)> SinglePhasePropertiesMole =
            new List<(string, string, string)> {
                ("Rho", "Density", "Mole_Density"),
                ("CP", "Specific Heat", "Mole_Heat_Capacity"),
                ("MW", "Molecular Weight", "Mole_Weight"),
                ("H", "Enthalpy", "Mole_Enthalpy"),
        };

        public static readonly IReadOnlyList<(string id, string displayNameWithSymbol, string varType)> SinglePhasePropertiesMass =
            new List<(string, string, string)> {
                ("Rho", "Density", "Mass_Density"),
                ("CP", "Specific Heat", "Mass_Heat_Capacity"),
                ("MW", "Molecular Weight", "Mole_Weight"),
                ("H", "Enthalpy", "Mass_Enthalpy")
        };

        /// <summary>
        /// Vapor ids end in "v" and mix thermodynamic with transport entries;
        /// VaporPhasePropertiesMass repeats them with Mass_Density, Mass_Heat_Capacity and
        /// Mass_Enthalpy.
        /// </summary>
        public static readonly IReadOnlyList<(string id, string displayNameWithSymbol, string varType)> VaporPhasePropertiesMole =
            new List<(string, string, string)> {
                ("rhov", "Density", "Mole_Density"),
                ("muv", "Viscosity", "Viscosity"),
                ("CPv", "Specific Heat", "Mole_Heat_Capacity"),
                ("kappav", "Conductivity", "Thermal_Conductivity"),
                ("Hv", "Enthalpy", "Mole_Enthalpy"),
                ("MWv", "Molecular Weight", "Mole_Weight")
            };

        /// <summary>
        /// Adds latent heat "LH", typed as an enthalpy, to the liquid properties.
        /// </summary>
        public static readonly IReadOnlyList<(string id, string displayNameWithSymbol, string varType)> LiquidPhasePropertiesMole =
            new List<(string, string, string)> {
                ("rhol", "Density", "Mole_Density"),
                ("mul", "Viscosity", "Viscosity"),
                ("Cpl", "Specific Heat", "Mole_Heat_Capacity"),
                ("kappal", "Conductivity", "Thermal_Conductivity"),
                ("Hl", "Enthalpy", "Mole_Enthalpy"),
                ("sigmal", "Surface Tension", "Surface_Tension"),
                ("LH", "Latent Heat", "Mole_Enthalpy"),
                ("MWl", "Molecular Weight", "Mole_Weight")
        };

        /// <summary>
        /// Starts with the first-liquid fraction "L1F"; the second-liquid list has no fraction
        /// entry.
        /// </summary>
        public static readonly IReadOnlyList<(string id, string displayNameWithSymbol, string varType)> Liquid1PhasePropertiesMole =
            new List<(string, string, string)> {
                ("L1F", "Liquid1 Fraction", "Fraction"),
                ("MWl1", "Molecular Weight", "Mole_Weight"),
                ("rhol1", "Density", "Mole_Density"),
                ("mul1", "Viscosity", "Viscosity"),
                ("Cpl1", "Specific Heat", "Mole_Heat_Capacity"),
                ("kappal1", "Conductivity", "Thermal_Conductivity"),
                ("Hl1", "Enthalpy", "Mole_Enthalpy"),
                ("sigmal1", "Surface Tension", "Surface_Tension")
        };

        public static readonly IReadOnlyList<(string id, string displayNameWithSymbol, string varType)> Liquid2PhasePropertiesMole =
            new List<(string, string, string)> {
                ("MWl2", "Molecular Weight", "Mole_Weight"),
                ("rhol2", "Density", "Mole_Density"),
                ("mul2", "Viscosity", "Viscosity"),
                ("Cpl2", "Specific Heat", "Mole_Heat_Capacity"),
                ("kappal2", "Conductivity", "Thermal_Conductivity"),
                ("Hl2", "Enthalpy", "Mole_Enthalpy"),
                ("sigmal2", "Surface Tension", "Surface_Tension")
        };
        
        /// <summary>
        /// Per-phase bulk flows; TotalBulkFlowMole uses the same "Wv" and "Wl" ids with Mole_Flow,
        /// so only the varType tells the basis.
        /// </summary>
        public static readonly IReadOnlyList<(string id, string displayNameWithSymbol, string varType)> TotalBulkFlowMass =
            new List<(string, string, string)> {
                ("Wv", "Vapor", "Mass_Flow"),
                ("Wl", "Liquid", "Mass_Flow")
            };
        
        /// <summary>
        /// Reuses the ids "Hv", "Hl" and "H", but with a Heat_Flow varType, so here they are flows
        /// rather than the per-mole or per-mass enthalpies those ids name in the phase lists.
        /// </summary>
        public static readonly IReadOnlyList<(string id, string displayNameWithSymbol, string varType)> TotalHeatFlow =
            new List<(string, string, string)> {
                ("Hv", "Vapor", "Heat_Flow"),
                ("Hl", "Liquid", "Heat_Flow"),
                ("H", "Total", "Heat_Flow")
            };
        
        public static readonly IReadOnlyList<(string id, string displayNameWithSymbol, string varType)> DefaultPropertiesMass =
            new List<(string, string, string)> {
                ("P", "Pressure", "Pressure"),
                ("T", "Temperature", "Temperature"),
                ("H", "Enthalpy", "Mass_Enthalpy"),
                ("VF", "Vapor Weight Fraction", "Fraction")
            };

        public static readonly IReadOnlyList<(string id, string displayNameWithSymbol, string varType)> VaporPhasePropertiesMass =
            new List<(string, string, string)> {
                ("rhov", "Density", "Mass_Density"),
                ("muv", "Viscosity", "Viscosity"),
                ("CPv", "Specific Heat", "Mass_Heat_Capacity"),
                ("kappav", "Conductivity", "Thermal_Conductivity"),
                ("Hv", "Enthalpy", "Mass_Enthalpy"),
                ("MWv", "Molecular Weight", "Mole_Weight")
            };

        public static readonly IReadOnlyList<(string id, string displayNameWithSymbol, string varType)> LiquidPhasePropertiesMass =
            new List<(string, string, string)> {
                ("rhol", "Density", "Mass_Density"),
                ("mul", "Viscosity", "Viscosity"),
                ("Cpl", "Specific Heat", "Mass_Heat_Capacity"),
                ("kappal", "Conductivity", "Thermal_Conductivity"),
                ("Hl", "Enthalpy", "Mass_Enthalpy"),
                ("sigmal", "Surface Tension", "Surface_Tension"),
                ("LH", "Latent Heat", "Mass_Enthalpy"),
                ("MWl", "Molecular Weight", "Mole_Weight")
            };

        /// <summary>
        /// Mass twin of Liquid1PhasePropertiesMole, in the same order, with L1F shown as a weight
        /// fraction.
        /// </summary>
        public static readonly IReadOnlyList<(string id, string displayNameWithSymbol, string varType)> Liquid1PhasePropertiesMass =
            new List<(string, string, string)> {
                ("L1F", "Liquid1 Weight Fraction", "Fraction"),
                ("MWl1", "Molecular Weight", "Mole_Weight"),
                ("Rhol1", "Density", "Mass_Density"),
                ("mul1", "Viscosity", "Viscosity"),
                ("Cpl1", "Specific Heat", "Mass_Heat_Capacity"),
                ("kappal1", "Conductivity", "Thermal_Conductivity"),
                ("Hl1", "Enthalpy", "Mass_Enthalpy"),
                ("sigmal1", "Surface Tension", "Surface_Tension")
            };

        public static readonly IReadOnlyList<(string id, string displayNameWithSymbol, string varType)> Liquid2PhasePropertiesMass =
            new List<(string, string, string)> {
                ("MWl2", "Molecular Weight", "Mole_Weight"),
                ("Rhol2", "Density", "Mass_Density"),
                ("mul2", "Viscosity", "Viscosity"),
                ("Cpl2", "Specific Heat", "Mass_Heat_Capacity"),
                ("kappal2", "Conductivity", "Thermal_Conductivity"),
                ("Hl2", "Enthalpy", "Mass_Enthalpy"),
                ("sigmal2", "Surface Tension", "Surface_Tension")
            };

        /// <summary>
        /// Mixture critical pressure and temperature, labeled as Kay's rule values; they carry the
        /// plain Pressure and Temperature varTypes used by the default sets.
        /// </summary>
        public static readonly IReadOnlyList<(string id, string displayNameWithSymbol, string varType)> CriticalProperties = new List<(string, string, string)>
        {
            ("Pc", "CriticalPressure (Kay's rule)","Pressure"),
            ("Tc", "CriticalTemperature (Kay's rule)","Temperature")

        };
                
        public static readonly IReadOnlyList<(string id, string displayNameWithSymbol, string varType)> TotalBulkFlowMole =
            new List<(string, string, string)> {
                ("Wv", "Vapor", "Mole_Flow"),
                ("Wl", "Liquid", "Mole_Flow")
            };
    }

    /// <summary>
    /// Adds to CurveResult only the two unit lookups and a title computed on each read.
    /// </summary>
    internal class HeatCurveResult : CurveResult
    {
        /// <summary>
        /// Key passed to both unit callbacks; it matches the "Pressure" varType used in the
        /// catalogs above.
        /// </summary>
        private const string PressureVarType = "Pressure";
        /// <summary>
        /// Returns the unit string shown to the user for a variable type; this is the unit printed
        /// in the title.
        /// </summary>
        private readonly Func<string, string> getDisplayUnits;
        /// <summary>
        /// Returns the unit string in which values of a variable type are held internally.
        /// </summary>
        private readonly Func<string, string> getInternalUnits;

        /// <summary>
        /// Items, data and metadata go straight to the base, with an empty string as its third
        /// argument; the callbacks are stored as given and first called when DefaultTitle is read.
        /// </summary>
        public HeatCurveResult(
            Func<string, string> getDisplayUnits,
            Func<string, string> getInternalUnits,
            List<IPropertyItem> propertyItems,
            List<IPropertyDataPoints> propertiesData,
            IReadOnlyDictionary<string, string> metadata = null) : base(
                propertyItems,
                propertiesData,
                string.Empty,
                metadata)
        {
            this.getDisplayUnits = getDisplayUnits;
            this.getInternalUnits = getInternalUnits;
        }

        public override string DefaultTitle
        {
            get
            {
                // Needs at least one property item, and the first item's Attributes must hold
                // "Isobaric"; later items are not consulted.
                string isobaricVal = PropertyItems[0].Attributes["Isobaric"];
                string toUnits = getDisplayUnits.Invoke(PressureVarType);
                string fromUnits = getInternalUnits.Invoke(PressureVarType);
                // The invariant culture means the stored string is read with "." as the decimal
                // separator on any machine locale.
                double pres = Convert.ToDouble(isobaricVal, CultureInfo.InvariantCulture);
                // Converts the pressure between the display and internal pressure units, then
                // rounds it to four decimals, so 101.32500049 becomes 101.325 and long binary
                // tails stay out of the title.
                pres = Math.Round(SimCentral.Server.Shared.UomConverter.Convert(toUnits, fromUnits, pres, PressureVarType), 4);

                // Only the presence of the "SkipFromPlot" key matters, not its value.
                if (Metadata.ContainsKey("SkipFromPlot"))
                {
                    return "HeatCurve@" + pres.ToString() + " (" + toUnits + ") (2)";
                }

                return "HeatCurve@" + pres.ToString() + " (" + toUnits + ")";
            }
        }
    }
}
