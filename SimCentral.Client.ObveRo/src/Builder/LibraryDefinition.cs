/*
 * Builds a fixed table of variable mappings for a named library and returns it by model name. Only
 * the Process library, matched ignoring case, gets entries, and only for the Stream model; any
 * other library or model yields one shared empty list. Each entry pairs a display name and a unit
 * tag with a variable name, a dimension, a phase string and a flag marking a subset of bulk
 * properties.
 */
using System;
using System.Collections.Generic;

namespace SimCentral.Client.ObveRo.Builder;

/// <summary>
/// The table is filled only in the constructor and this class never changes it afterwards, so one
/// instance can serve repeated lookups.
/// </summary>
public class LibraryDefinition
{
    /// <summary>
    /// Shared result for unknown models, so callers get an empty list rather than null and no new
    /// list is allocated on a miss.
    /// </summary>
    private static readonly IReadOnlyList<Mapping> emptyDefinition = [];

    /// <summary>
    /// Keyed by model name with the default comparer, so lookups are case-sensitive: Stream finds
    /// the table and stream does not.
    /// </summary>
    private readonly Dictionary<string, IReadOnlyList<Mapping>> libraryInfo;

    /// <summary>
    /// Mapping's optional last argument is set true on 15 entries, all bulk phase: temperature,
    /// pressure, critical temperature and pressure, dew and bubble point temperatures, both heating
    /// values, the Wobbe index, bulk molecular weight, bulk specific heat and the four phase
    /// fractions. Every other entry keeps the default false. Each phase string comes from
    /// Convert.ToString of a Phases value.
    /// </summary>
    public LibraryDefinition(string library)
    {
        // The dictionary starts empty, so a library other than Process still gets a working
        // instance that answers every model with the empty definition.
        libraryInfo = [];
        // The comparison is ordinal and ignores case, so process and PROCESS also select this
        // table.
        if (library.Equals("Process", StringComparison.OrdinalIgnoreCase))
        {
            // Most entries come in families that repeat one quantity across phases, with a suffix
            // on the variable name: none for bulk, v for vapor, l for liquid, and l1 and l2 for
            // the two liquid phases. Mass flow, for example, runs W, Wv, Wl, Wl1, Wl2. A family
            // shares its display name, so the variable name and phase, not the display name, tell
            // entries apart. Some quantities break the pattern: CpCvi, CpCvr and Zv are vapor
            // only, V, L and Gravity are bulk only, and surface tension covers only the liquid
            // phases. Component rates and compositions use the dimension CompList; every other
            // entry uses Constants.SingleValue. GetDefinition returns entries in this order.
            libraryInfo["Stream"] = new List<Mapping>
            {
                new("Mass Flow", "W", "kg/s", Constants.SingleValue, Convert.ToString(Phases.BulkFlow)),
                new("Mass Flow", "Wv", "kg/s", Constants.SingleValue, Convert.ToString(Phases.Vapor)),
                new("Mass Flow", "Wl", "kg/s", Constants.SingleValue, Convert.ToString(Phases.Liquid)),
                new("Mass Flow", "Wl1", "kg/s", Constants.SingleValue, Convert.ToString(Phases.Liquid1)),
                new("Mass Flow", "Wl2", "kg/s", Constants.SingleValue, Convert.ToString(Phases.Liquid2)),
                new("Mole Flow", "F", "kmol/s", Constants.SingleValue, Convert.ToString(Phases.BulkFlow)),
                new("Mole Flow", "Fv", "kmol/s", Constants.SingleValue, Convert.ToString(Phases.Vapor)),
                new("Mole Flow", "Fl", "kmol/s", Constants.SingleValue, Convert.ToString(Phases.Liquid)),
                new("Mole Flow", "Fl1", "kmol/s", Constants.SingleValue, Convert.ToString(Phases.Liquid1)),
                new("Mole Flow", "Fl2", "kmol/s", Constants.SingleValue, Convert.ToString(Phases.Liquid2)),
                new("Std VaporVol Flow", "V", "kmol/s", Constants.SingleValue, Convert.ToString(Phases.BulkFlow)),
                new("Std LiquidVol Flow", "L", "m3/s", Constants.SingleValue, Convert.ToString(Phases.BulkFlow)),
                new("IdealSpecificheatRatio", "CpCvi", "ratio", Constants.SingleValue, Convert.ToString(Phases.Vapor)),
                new("RealSpecificheatRatio", "CpCvr", "ratio", Constants.SingleValue, Convert.ToString(Phases.Vapor)),
                new("Volumetric Flow", "Q", "m3/s", Constants.SingleValue, Convert.ToString(Phases.BulkFlow)),
                new("Volumetric Flow", "Qv", "m3/s", Constants.SingleValue, Convert.ToString(Phases.Vapor)),
                new("Volumetric Flow", "Ql", "m3/s", Constants.SingleValue, Convert.ToString(Phases.Liquid)),
                new("Volumetric Flow", "Ql1", "m3/s", Constants.SingleValue, Convert.ToString(Phases.Liquid1)),
                new("Volumetric Flow", "Ql2", "m3/s", Constants.SingleValue, Convert.ToString(Phases.Liquid2)),
                new("Temperature", "T", "K", Constants.SingleValue, Convert.ToString(Phases.BulkFlow), true),
                new("Pressure", "P", "kPa", Constants.SingleValue, Convert.ToString(Phases.BulkFlow), true),
                new("CriticalTemperature", "Tc", "K", Constants.SingleValue, Convert.ToString(Phases.BulkFlow), true),
                new("CriticalPressure", "Pc", "kPa", Constants.SingleValue, Convert.ToString(Phases.BulkFlow), true),
                new("DewPointTemperature", "Td", "K", Constants.SingleValue, Convert.ToString(Phases.BulkFlow), true),
                new("BubblePointTemperature", "Tb", "K", Constants.SingleValue, Convert.ToString(Phases.BulkFlow), true),
                new("Gross Heating Value", "GHV", "kJ/kg", Constants.SingleValue, Convert.ToString(Phases.BulkFlow), true),
                new("Low Heating Value", "LHV", "kJ/kg", Constants.SingleValue, Convert.ToString(Phases.BulkFlow), true),
                new("Wobbe Index", "Wobbe", "kJ/kg", Constants.SingleValue, Convert.ToString(Phases.BulkFlow), true),
                new("Compressability Factor", "Zv", "", Constants.SingleValue, Convert.ToString(Phases.Vapor)),
                new("Molecular Weight", "MW", "kg/kmol", Constants.SingleValue, Convert.ToString(Phases.BulkFlow), true),
                new("Molecular Weight", "MWv", "kg/kmol", Constants.SingleValue, Convert.ToString(Phases.Vapor)),
                new("Molecular Weight", "MWl", "kg/kmol", Constants.SingleValue, Convert.ToString(Phases.Liquid)),
                new("Molecular Weight", "MWl1", "kg/kmol", Constants.SingleValue, Convert.ToString(Phases.Liquid1)),
                new("Molecular Weight", "MWl2", "kg/kmol", Constants.SingleValue, Convert.ToString(Phases.Liquid2)),
                new("Specific Heat", "Cp", "kJ/kg-K", Constants.SingleValue, Convert.ToString(Phases.BulkFlow), true),
                new("Specific Heat", "Cpv", "kJ/kg-K", Constants.SingleValue, Convert.ToString(Phases.Vapor)),
                new("Specific Heat", "Cpl", "kJ/kg-K", Constants.SingleValue, Convert.ToString(Phases.Liquid)),
                new("Specific Heat", "Cpl1", "kJ/kg-K", Constants.SingleValue, Convert.ToString(Phases.Liquid1)),
                new("Specific Heat", "Cpl2", "kJ/kg-K", Constants.SingleValue, Convert.ToString(Phases.Liquid2)),
                new("Molar Vapor Fraction", "VF", "fraction", Constants.SingleValue, Convert.ToString(Phases.BulkFlow), true),
                new("Liquid Fraction", "LF", "fraction", Constants.SingleValue, Convert.ToString(Phases.BulkFlow), true),
                new("Liquid1 Fraction", "L1F", "fraction", Constants.SingleValue, Convert.ToString(Phases.BulkFlow), true),
                new("Liquid2 Fraction", "L2F", "fraction", Constants.SingleValue, Convert.ToString(Phases.BulkFlow), true),
                new("Molar Component Rates", "Fc", "kmol/s", "CompList", Convert.ToString(Phases.BulkFlow)),
                new("Molar Component Rates", "Fvc", "kmol/s", "CompList", Convert.ToString(Phases.Vapor)),
                new("Molar Component Rates", "Flc", "kmol/s", "CompList", Convert.ToString(Phases.Liquid)),
                new("Molar Component Rates", "Fl1c", "kmol/s", "CompList", Convert.ToString(Phases.Liquid1)),
                new("Molar Component Rates", "Fl2c", "kmol/s", "CompList", Convert.ToString(Phases.Liquid2)),
                new("Mass Component Rates", "Wc", "kg/s", "CompList", Convert.ToString(Phases.BulkFlow)),
                new("Mass Component Rates", "Wvc", "kg/s", "CompList", Convert.ToString(Phases.Vapor)),
                new("Mass Component Rates", "Wlc", "kg/s", "CompList", Convert.ToString(Phases.Liquid)),
                new("Mass Component Rates", "Wl1c", "kg/s", "CompList", Convert.ToString(Phases.Liquid1)),
                new("Mass Component Rates", "Wl2c", "kg/s", "CompList", Convert.ToString(Phases.Liquid2)),
                new("Molar Composition", "z", "fraction", "CompList", Convert.ToString(Phases.BulkFlow)),
                new("Molar Composition", "y", "fraction", "CompList", Convert.ToString(Phases.Vapor)),
                new("Molar Composition", "x", "fraction", "CompList", Convert.ToString(Phases.Liquid)),
                new("Molar Composition", "x1", "fraction", "CompList", Convert.ToString(Phases.Liquid1)),
                new("Molar Composition", "x2", "fraction", "CompList", Convert.ToString(Phases.Liquid2)),
                new("Mass Composition", "zm", "fraction", "CompList", Convert.ToString(Phases.BulkFlow)),
                new("Mass Composition", "ym", "fraction", "CompList", Convert.ToString(Phases.Vapor)),
                new("Mass Composition", "xm", "fraction", "CompList", Convert.ToString(Phases.Liquid)),
                new("Mass Composition", "x1m", "fraction", "CompList", Convert.ToString(Phases.Liquid1)),
                new("Mass Composition", "x2m", "fraction", "CompList", Convert.ToString(Phases.Liquid2)),
                new("Mass Enthalpy", "Hm", "kJ/kg", Constants.SingleValue, Convert.ToString(Phases.BulkFlow)),
                new("Mass Enthalpy", "Hmv", "kJ/kg", Constants.SingleValue, Convert.ToString(Phases.Vapor)),
                new("Mass Enthalpy", "Hml", "kJ/kg", Constants.SingleValue, Convert.ToString(Phases.Liquid)),
                new("Mass Enthalpy", "Hml1", "kJ/kg", Constants.SingleValue, Convert.ToString(Phases.Liquid1)),
                new("Mass Enthalpy", "Hml2", "kJ/kg", Constants.SingleValue, Convert.ToString(Phases.Liquid2)),
                new("Mass Density", "rho", "kg/m3", Constants.SingleValue, Convert.ToString(Phases.BulkFlow)),
                new("Mass Density", "rhov", "kg/m3", Constants.SingleValue, Convert.ToString(Phases.Vapor)),
                new("Mass Density", "rhol", "kg/m3", Constants.SingleValue, Convert.ToString(Phases.Liquid)),
                new("Mass Density", "rhol1", "kg/m3", Constants.SingleValue, Convert.ToString(Phases.Liquid1)),
                new("Mass Density", "rhol2", "kg/m3", Constants.SingleValue, Convert.ToString(Phases.Liquid2)),
                new("Viscosity", "mu", "Pa-s", Constants.SingleValue, Convert.ToString(Phases.BulkFlow)),
                new("Viscosity", "muv", "Pa-s", Constants.SingleValue, Convert.ToString(Phases.Vapor)),
                new("Viscosity", "mul", "Pa-s", Constants.SingleValue, Convert.ToString(Phases.Liquid)),
                new("Viscosity", "mul1", "Pa-s", Constants.SingleValue, Convert.ToString(Phases.Liquid1)),
                new("Viscosity", "mul2", "Pa-s", Constants.SingleValue, Convert.ToString(Phases.Liquid2)),
                new("Gravity", "Gravity", "kg/m3", Constants.SingleValue, Convert.ToString(Phases.BulkFlow)),
                new("Thermal Conductivity", "kappa", "W/m-K", Constants.SingleValue, Convert.ToString(Phases.BulkFlow)),
                new("Thermal Conductivity", "kappav", "W/m-K", Constants.SingleValue, Convert.ToString(Phases.Vapor)),
                new("Thermal Conductivity", "kappal", "W/m-K", Constants.SingleValue, Convert.ToString(Phases.Liquid)),
                new("Thermal Conductivity", "kappal1", "W/m-K", Constants.SingleValue, Convert.ToString(Phases.Liquid1)),
                new("Thermal Conductivity", "kappal2", "W/m-K", Constants.SingleValue, Convert.ToString(Phases.Liquid2)),
                new("Surface Tension", "sigmal", "N/m", Constants.SingleValue, Convert.ToString(Phases.Liquid)),
                new("Surface Tension", "sigmal1", "N/m", Constants.SingleValue, Convert.ToString(Phases.Liquid1)),
                new("Surface Tension", "sigmal2", "N/m", Constants.SingleValue, Convert.ToString(Phases.Liquid2))
            };
        }
    }

    /// <summary>
    /// Returns the list for an exact model name, or the shared empty list when none is registered;
    /// every call returns the same list instance.
    /// </summary>
    public IReadOnlyList<Mapping> GetDefinition(string modelName)
    {
        // For any library other than Process this check fails for every model, because the
        // dictionary holds no keys.
        if (!libraryInfo.ContainsKey(modelName))
        {
            return emptyDefinition;
        }

        return libraryInfo[modelName];
    }
}
