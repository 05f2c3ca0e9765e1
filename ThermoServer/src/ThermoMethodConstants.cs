/*
 * Provides the fixed lookup tables for thermodynamic method and component data. These include
 * LaTeX display formulas and column headings for binary interaction methods, a data type for each
 * heading, correlation equations and their numbers for temperature-dependent properties,
 * alpha-function forms, and unit prefixes. Each table is an instance property filled once per
 * object and exposed as IReadOnlyDictionary, and the static Constants property holds one shared
 * instance. The tables are linked only by matching keys: heading strings key the DataTypes tables,
 * and the numbers in CorrelationNumbers key CorrelationProperties, LogForms, CorrelationEquation
 * and CpCoefsToHCoefsMapping. Nothing here computes a value, so a missing key shows up only when a
 * caller looks it up.
 */
using System.Collections.Generic;
using SimCentral.Thermo.External.Interfaces;

namespace Thermo
{

    /// <summary>
    /// Implements IThermoMethodConstants, and Constants is typed as that interface, so any object
    /// that implements it can be assigned in place of this one. Each new instance runs every
    /// property initializer again and builds its own full copy of the tables.
    /// </summary>
    public class ThermoMethodConstants : IThermoMethodConstants
    {
        /// <summary>
        /// Runs once, before the first access to a static member or the first instance creation,
        /// and stores one instance in Constants. Building that instance fills every table through
        /// the property initializers, so the first touch of Constants pays for all of them.
        /// </summary>
        static ThermoMethodConstants()
        {
            Constants = new ThermoMethodConstants();
        }
        /// <summary>
        /// Expression-bodied getter that returns the same literal on every call and holds no state.
        /// </summary>
        public double DoubleVarLock { get => 1.5e+35; }
        /// <summary>
        /// Returns a fixed literal that lies below int.MaxValue (2147483647), so it fits an int
        /// with no overflow.
        /// </summary>
        public int IntVarLock { get => 2111111111; }
        /// <summary>
        /// Has a public setter, so an assignment replaces the shared instance for every later
        /// reader, while callers that already hold the old instance keep using it. Assigning null
        /// is accepted and makes later readers get null.
        /// </summary>
        public static IThermoMethodConstants Constants { get; set; }
        /// <summary>
        /// Maps a method name to its LaTeX formula lines in display order. There are 19 keys: the
        /// 18 shared with MethodHeadings and MethodSysType, plus HenryPressureCorrection, which has
        /// no entry in those two tables. The default string comparer is case-sensitive, so "NRTL"
        /// and "nrtl" are different keys. As a worked example of the NRTL tau line, a_ij=1 and
        /// b_ij=300 at T=300 K with the other terms zero give tau = 1 + 300/300 = 2. With
        /// alpha_ij=0.3 and beta_ij=0, G = exp(-0.6·2) ≈ 0.301.
        /// </summary>
        public IReadOnlyDictionary<string, string[]> MethodFormulas { get; } = new Dictionary<string, string[]>() { { @"NRTL",
            new string[]{ 
                "\\ln{(\\gamma_{i})} = (\\frac{\\sum_{j}\\tau_{ji} G_{ji}x_{j}}{\\sum_{k} G_{ki} x_{k}})" + "+" + "\\sum_{j}\\frac{x_{j} G_{ij}}{\\sum_{k} G_{kj} x_{k}}" + "(" +    "\\tau_{ij}" + "-" + "\\frac{\\sum_{k} x_{k} \\tau_{kj}G_{kj}}{\\sum_{k}G_{kj} x_{k}}" + ")", 
                "\\tau_{ij} = a_{ij} + \\frac{b_{ij}}{T} + \\frac{c_{ij}}{T^2} + d_{ij} \\ln{(T)} + e_{ij}T + f_{ij}T \\ln{(T)} \\;(unit\\, is\\, K)",
                "G_{ij} = \\exp[-(\\alpha_{ij} + \\beta_{ij}T) \\tau_{ij}]"
            }},
            { @"eNRTL",
            new string[]{ 
                "" }},
            { @"Henry",
            new string[]{ 
                "\\ln{(H)} = c_{1} + \\frac{c_{2}}{T} + c_{3} \\ln{(T)} + c_{4} P + c_{5} T \\\\where \\\\ \\text{T is temperature in K}\\\\ \\text{P is pressure in kPa}\\\\ \\text{H is Henry's constant in kPa/mole fraction}"}},
            { @"UNIQUAC",
            new string[]{ 
                "ln(\\gamma_{i}) = \\ln(\\gamma_{i}^c) + \\ln(\\gamma_{i}^R)",
                "\\ln(\\gamma_{i}^C) = \\ln \\left (\\frac{\\varphi{i}}{x_i}\\right) + \\frac{\\overline z}{2}q_i \\ln \\left(\\frac{\\theta_i}{\\varphi_i}\\right)+l_i-\\frac{\\varphi_i}{x_i}\\sum_{j=1}^{M} x_j l_j",
                "\\ln(\\gamma_i^R)=q_i\\left[1-\\ln \\left(\\sum_{j=1}^{M} \\theta_j \\tau_{ji} \\right)-\\sum_{j=1}^{M} \\frac{\\theta_j \\tau_{ij}}{\\sum_{k=1}^{M} \\theta_k \\tau_{kj}} \\right]",
                "\\varphi_i = \\frac{x_i r_i}{\\sum_{j=1}^{M} x_j r_j}",
                "\\theta_i = \\frac{x_iq_i}{\\sum_{i=1}^{M} x_i q_i}",
                "l_j = \\frac{\\overline z}{2}\\left(r_j - q_j \\right) - \\left(r_j - 1 \\right)",
                "q_i = \\frac{A_{wi}}{2.5*10^9}  \\text{   } r_i = \\frac{V_{wi}}{15.17}  \\text{   } \\overline z = 10",
                "\\tau_{ij}=\\exp \\left(\\frac{-U_{ij}}{T} \\right) {\\text{ where }U_{ij}\\text{ has units of K}}",
                "U_{ij}=a_{ij}+b_{ij}T+c_{ij}T\\ln(T)+d_{ij}T^2"
        }},
            { @"Wilson",
            new string[]{ 
                "\\ln\\gamma_i=1-ln(\\sum_j x_j \\Lambda_{i,j})-\\sum_{k} \\frac{x_k \\Lambda_{k, i}}{\\sum_j x_j \\Lambda_{k,j}}",
                "\\Lambda_{i,j}=\\Theta_{i,j}exp(\\frac{\\lambda_{i,j}}{RT})",
                "\\lambda_{i,j}=a_{i,j}+b_{i,j}T+c_{i,j}T^2+d_{i,j}TlnT+e_{i,j}T^3+\\frac{f_{i,j}}{T}",
                "\\theta_{i,j} ={1, \\text{     } S_{i,j}=0\\text{ (NOVOL)} \\\\  \\frac{V_{j}^L}{V_{i}^L}, \\text{  } S_{i,j}=1\\text{ (STD25)} \\\\ \\frac{V_{j}^L}{V_{i}^L}, \\text{  } S_{i,j}=2\\text{ (RACKETT)}}"
        }},
            { @"SRK",
            new string[]{ 
                "\\k_{ij} = k_{ija} + k_{ijb}/T + k_{ijc}/T^2 + k_{ijd} * T"}},
            { @"PR",
            new string[]{ 
                "\\k_{ij} = k_{ija} + k_{ijb}/T + k_{ijc}/T^2 + k_{ijd} * T"}},
            { @"SRKM",
            new string[]{ 
                "\\k_{ij} = k_{ija} + k_{ijb}/T + k_{ijc}/T^2 + k_{ijd} * T",
                "a_{ij} = {(a_ia_j)}^{1/2}\\Bigl\\{(1-k_{ij}) + (k_{ij}-k_{ji}){\\Bigl[\\frac{x_i}{(x_i+x_j)}}\\Bigl]^{c_\r\n                    {ij}}\\Bigl\\}",
                "\\text{Note: For asymmetric interaction, the equations apply for j-i pair too.}"

            }},
            { @"PRM",
            new string[]{ 
                "\\k_{ij} = k_{ija} + k_{ijb}/T + k_{ijc}/T^2 + k_{ijd} * T" ,
                "a_{ij} = {(a_ia_j)}^{1/2}\\Bigl\\{(1-k_{ij}) + (k_{ij}-k_{ji}){\\Bigl[\\frac{x_i}{(x_i+x_j)}}\\Bigl]^{c_\r\n                    {ij}}\\Bigl\\}",
                "\\text{Note: For asymmetric interaction, the equations apply for j-i pair too.}"}},
            { @"SRK_Alpha",
            new string[]{
                    ""}},
            { @"SRKM_Alpha",
            new string[]{
                    ""}},
            { @"PR_Alpha",
            new string[]{
                    ""}},
            { @"PRM_Alpha",
            new string[]{
                    ""}},
            { @"PSRK_Alpha",
            new string[]{
                    ""}},
            { @"HOCV",
            new string[]{
                    ""}},
            { @"SRKH",
            new string[]{
                "\\ln{(\\gamma_{i})} = (\\frac{\\sum_{j}\\tau_{ji} G_{ji}x_{j}}{\\sum_{k} G_{ki} x_{k}})" + "+" + "\\sum_{j}\\frac{x_{j} G_{ij}}{\\sum_{k} G_{kj} x_{k}}" + "(" +    "\\tau_{ij}" + "-" + "\\frac{\\sum_{k} x_{k} \\tau_{kj}G_{kj}}{\\sum_{k}G_{kj} x_{k}}" + ")", 
                "\\tau_{ij} = a_{ij} + \\frac{b_{ij}}{T} + \\frac{c_{ij}}{T^2} \\;(unit\\, is\\, K)",
                "G_{ij} = b_{i} \\exp[-(\\alpha_{ij} + \\beta_{ij}T) \\tau_{ij}]"}},
			{ @"VLQMR",
			new string[]{
                "\\V_{mix} = \\sum_{i}\\sum_{j}x_{i}x_{j}k_{ij}{(V_{i}V_{j})}^{1/2}",
			    "\\k_{ij} = a_{ij} + b_{ij}*T + c_{ij}*T^2 + d_{ij}/T"
		    }},
			{ @"HenryPressureCorrection",
				new string[]{
					"\\ln{(H)} = c_{1} + \\frac{c_{2}}{T} + c_{3} \\ln{(T)} + c_{4} Psat + c_{5} T \\\\where \\\\ \\text{T is temperature in K}\\\\ \\text{Psat is saturated vapor pressure of solvent in kPa}\\\\ \\text{H is Henry's constant in kPa/mole fraction}"}},
			{ @"VISCQMR",
				new string[]{
					"\\ln(\\eta) = \\sum_{i}x_{i}\\ln(\\eta_{i}) + \\sum_{i}\\sum_{j}x_{i}x_{j}k_{ij}({\\ln(\\eta_{i}) + \\ln(\\eta_{j})})",
					"\\k_{ij} = a_{ij} + b_{ij}*T + c_{ij}*T^2 + d_{ij}/T"}}
        };

        /// <summary>
        /// Column headings for each method's parameter table, with the same 18 method keys as
        /// MethodSysType. Every heading string here is a key in MethodHeadingDataTypes. Most
        /// coefficients come in ij/ji pairs, but alpha_ij and beta_ij appear once only, so NRTL has
        /// 2 + 12 + 2 = 16 columns. For SRK, headings 2 to 5 feed k_ij = k_ija + k_ijb/T +
        /// k_ijc/T^2 + k_ijd·T; with k_ija=0.1, k_ijb=30 and T=300 K, that gives 0.2. The alpha
        /// rows have three c columns, which equals the largest value in AlphaCoeffCount.
        /// </summary>
        public IReadOnlyDictionary<string, string[]> MethodHeadings { get; } = new Dictionary<string, string[]>() { { "NRTL",
            new[]{"T_{min}", "T_{max}", 
            "a_{ij}", "a_{ji}",  "b_{ij}", "b_{ji}", "c_{ij}", "c_{ji}", "d_{ij}", "d_{ji}", "e_{ij}", "e_{ji}",
            "f_{ij}", "f_{ji}", "\\alpha_{ij}","\\beta_{ij}"}},
            { "eNRTL",
            new[]{"T_{min}", "T_{max}", 
            "a_{ij}", "a_{ji}",  "b_{ij}", "b_{ji}", "c_{ij}", "c_{ji}", "d_{ij}", "d_{ji}", "e_{ij}", "e_{ji}",
            "f_{ij}", "f_{ji}", "\\alpha_{ij}", "\\beta_{ij}" }},
            { "Henry", 
            new[]{ "T_{min}", "T_{max}",
            "c_{1}", "c_{2}", "c_{3}", "c_{4}" , "c_{5}"}},
            { "UNIQUAC", 
            new[]{ "T_{min}", "T_{max}",
            "a_{ij}", "a_{ji}",  "b_{ij}", "b_{ji}", "c_{ij}", "c_{ji}", "d_{ij}", "d_{ji}"}},
            {"Wilson", 
            new[]{ "T_{min}", "T_{max}", 
            "a_{ij}", "a_{ji}",  "b_{ij}", "b_{ji}", "c_{ij}", "c_{ji}", "d_{ij}", "d_{ji}", "e_{ij}", "e_{ji}",
            "f_{ij}", "f_{ji}","S_{ij}"}},
            { "SRK", 
            new[]{ "T_{min}", "T_{max}", "k_{ija}", "k_{ijb}", "k_{ijc}", "k_{ijd}"}},
            { "PR", 
            new[]{ "T_{min}", "T_{max}",  "k_{ija}", "k_{ijb}", "k_{ijc}", "k_{ijd}"}},
            { "SRKM", 
            new[]{ "T_{min}", "T_{max}",
            "k_{ija}", "k_{jia}", "k_{ijb}", "k_{jib}", "k_{ijc}", "k_{jic}", "k_{ijd}", "k_{jid}",
            "c_{ij}", "c_{ji}"}},
            { "PRM", 
            new[]{ "T_{min}", "T_{max}",
            "k_{ija}", "k_{jia}", "k_{ijb}", "k_{jib}", "k_{ijc}", "k_{jic}", "k_{ijd}", "k_{jid}",
            "c_{ij}", "c_{ji}"}},
            {"SRK_Alpha",
             new[]{ "\\text{Alpha Form}", "\\text{Coeffs}", "c_{1}","c_{2}","c_{3}" }},
            {"SRKM_Alpha",
             new[]{ "\\text{Alpha Form}", "\\text{Coeffs}", "c_{1}","c_{2}","c_{3}" }},
            {"PR_Alpha",
             new[]{ "\\text{Alpha Form}", "\\text{Coeffs}", "c_{1}","c_{2}","c_{3}" }},
            {"PRM_Alpha",
             new[]{ "\\text{Alpha Form}", "\\text{Coeffs}", "c_{1}","c_{2}","c_{3}" }},
            {"PSRK_Alpha",
             new[]{ "\\text{TC (K)}", "\\text{PC (kPa)}","\\text{Alpha Form}", "\\text{Coeffs}", "c_{1}","c_{2}","c_{3}" }},
            {"HOCV",
             new[]{ "\\eta_{ij}" }},
            { "SRKH", 
            new[]{ "T_{min}", "T_{max}",
            "a_{ij}", "a_{ji}",  "b_{ij}", "b_{ji}", "c_{ij}", "c_{ji}",
            "\\alpha_{ij}","\\beta_{ij}"}},
			{ "VLQMR",
			new[]{"T_{min}", "T_{max}",
            "a_{ij}", "b_{ij}", "c_{ij}", "d_{ij}"}},
			{"VISCQMR",
			new[]{"T_{min}", "T_{max}",
            "a_{ij}", "b_{ij}", "c_{ij}", "d_{ij}"}
			}
        };

        /// <summary>
        /// Gives the ThermoDataType, a quantity label and a display text for each method heading.
        /// The middle string is "Temperature" only for T_min and T_max and is empty otherwise. The
        /// third string repeats the key, except for Alpha Form and Coeffs, which hold prose with
        /// embedded '\n' line breaks, and TC/PC, which hold LaTeX text. Only Alpha Form and Coeffs
        /// are Int. Keys such as "T_{min}" and "c_{1}" also appear in CompHeadingDataTypes with a
        /// different third string, so the lookup must use the table that matches where the heading
        /// came from.
        /// </summary>
        public IReadOnlyDictionary<string, (ThermoDataType, string, string)> MethodHeadingDataTypes { get; } =
            new Dictionary<string, (ThermoDataType, string, string)>()
            {
                {"T_{min}", (ThermoDataType.Double, "Temperature", "T_{min}")},
                {"T_{max}", (ThermoDataType.Double, "Temperature", "T_{max}")},
                {"a_{ij}", (ThermoDataType.Double, "", "a_{ij}")},
                {"a_{ji}", (ThermoDataType.Double, "", "a_{ji}")},
                {"b_{ij}", (ThermoDataType.Double, "", "b_{ij}")},
                {"b_{ji}", (ThermoDataType.Double, "", "b_{ji}")},
                {"c_{ij}", (ThermoDataType.Double, "", "c_{ij}")},
                {"c_{ji}", (ThermoDataType.Double, "", "c_{ji}")},
                {"d_{ij}", (ThermoDataType.Double, "", "d_{ij}")},
                {"d_{ji}", (ThermoDataType.Double, "", "d_{ji}")},
                {"e_{ij}", (ThermoDataType.Double, "", "e_{ij}")},
                {"e_{ji}", (ThermoDataType.Double, "", "e_{ji}")},
                {"f_{ij}", (ThermoDataType.Double, "", "f_{ij}")},
                {"f_{ji}", (ThermoDataType.Double, "", "f_{ji}")},
                {"\\alpha_{ij}", (ThermoDataType.Double, "", "\\alpha_{ij}")},
                {"\\beta_{ij}", (ThermoDataType.Double, "", "\\beta_{ij}")},
                {"c_{1}", (ThermoDataType.Double, "", "c_{1}")},
                {"c_{2}", (ThermoDataType.Double, "", "c_{2}")},
                {"c_{3}", (ThermoDataType.Double, "", "c_{3}")},
                {"c_{4}", (ThermoDataType.Double, "", "c_{4}")},
                {"c_{5}", (ThermoDataType.Double, "", "c_{5}")},
                {"S_{ij}", (ThermoDataType.Double, "", "S_{ij}")},
                {"k_{ija}", (ThermoDataType.Double, "", "k_{ija}")},
                {"k_{ijb}", (ThermoDataType.Double, "", "k_{ijb}")},
                {"k_{ijc}", (ThermoDataType.Double, "", "k_{ijc}")},
                {"k_{ijd}", (ThermoDataType.Double, "", "k_{ijd}")},
                {"k_{jia}", (ThermoDataType.Double, "", "k_{jia}")},
                {"k_{jib}", (ThermoDataType.Double, "", "k_{jib}")},
                {"k_{jic}", (ThermoDataType.Double, "", "k_{jic}")},
                {"k_{jid}", (ThermoDataType.Double, "", "k_{jid}")},
                {"\\text{Alpha Form}", (ThermoDataType.Int, "" , "The Alpha Form offers a default selection, as defined in the method section for Alpha selection,\nenabling you to choose between acentric factor formulation with an Alpha Form value of 0 or\nAlpha Data banks with Alpha Form values ranging from 1 to 13." )},
                {"\\text{Coeffs}", (ThermoDataType.Int, "" , "Maximum number of coefficients supported by the alpha form." )},
                {"\\eta_{ij}", (ThermoDataType.Double, "", "\\eta_{ij}")},
                {"\\text{TC (K)}", (ThermoDataType.Double, "", "\\text{Critical Temperature}")},
                {"\\text{PC (kPa)}", (ThermoDataType.Double, "", "\\text{Critical Pressure}")}
            };
        /// <summary>
        /// Maps each temperature-dependent property to a tuple that repeats the key, so enumerating
        /// Values alone still yields the property. It has the same 14 keys as CorrelationNumbers.
        /// The integers run 1 to 12 and then jump to 16 and 17, so they are not a dense index.
        /// Because Dictionary enumeration order is not specified, this integer is the reliable
        /// thing to sort by when the properties must appear in a fixed order.
        /// </summary>
        public IReadOnlyDictionary<CorrProperty, (CorrProperty, string, int)> TempCorrelationPropertyNames { get; } =
            new Dictionary<CorrProperty, (CorrProperty , string, int)>()
            {
                {CorrProperty.VaporPressure , (CorrProperty.VaporPressure ,"Vapor Pressure", 1 )},
                {CorrProperty.LatentHeat ,(CorrProperty.LatentHeat ,"Latent Heat",2)},
                {CorrProperty.IdealGasHeatCapacity ,(CorrProperty.IdealGasHeatCapacity ,"Ideal Gas Heat Capacity",3)},
                {CorrProperty.LiquidHeatCapacity ,(CorrProperty.LiquidHeatCapacity ,"Liquid Heat Capacity",4)},
                {CorrProperty.SolidHeatCapacity ,(CorrProperty.SolidHeatCapacity ,"Solid Heat Capacity",5)},
                {CorrProperty.LiquidDensity ,(CorrProperty.LiquidDensity ,"Liquid Density",6)},
                {CorrProperty.SolidDensity ,(CorrProperty.SolidDensity ,"Solid Density",7)},
                {CorrProperty.VaporViscosity ,(CorrProperty.VaporViscosity ,"Vapor Viscosity",8)},
                {CorrProperty.LiquidViscosity ,(CorrProperty.LiquidViscosity ,"Liquid Viscosity",9)},
                {CorrProperty.VaporThermalConductivity ,(CorrProperty.VaporThermalConductivity ,"Vapor Thermal Conductivity",10)},
                {CorrProperty.LiquidThermalConductivity ,(CorrProperty.LiquidThermalConductivity ,"Liquid Thermal Conductivity",11)},
                {CorrProperty.SurfaceTension ,(CorrProperty.SurfaceTension ,"Surface Tension",12)},
                {CorrProperty.DielectricCorrelation ,(CorrProperty.DielectricCorrelation ,"Dielectric Correlation",16)},
                {CorrProperty.CharacteristicVolume ,(CorrProperty.CharacteristicVolume ,"Characteristic Volume",17)},
            };

        /// <summary>
        /// Six groups numbered 1 to 6. Each display name here is exactly a key of CompHeadings, so
        /// the name can be used to fetch that group's column headings.
        /// </summary>
        public IReadOnlyDictionary<ConstantPropertyType, (ConstantPropertyType, string, int)> ConstantPropertyTypeNames { get; } =
            new Dictionary<ConstantPropertyType, (ConstantPropertyType , string, int)>()
            {
                {ConstantPropertyType.Summary , (ConstantPropertyType.Summary ,"Summary", 1 )},
                {ConstantPropertyType.Basic ,(ConstantPropertyType.Basic ,"Basic",2)},
                {ConstantPropertyType.Critical ,(ConstantPropertyType.Critical ,"Critical",3)},
                {ConstantPropertyType.Heat ,(ConstantPropertyType.Heat ,"Heat",4)},
                {ConstantPropertyType.Molecular ,(ConstantPropertyType.Molecular ,"Molecular",5)},
                {ConstantPropertyType.Other ,(ConstantPropertyType.Other ,"Other",6)}
            };

        /// <summary>
        /// Column headings per group, keyed by string. "CorrProperty" has 17 columns: seven
        /// descriptive ones, then c_1 to c_10. Ten coefficient columns match the largest first
        /// value in CorrelationProperties. The other five keys match the names in
        /// ConstantPropertyTypeNames. Every heading listed here is a key in CompHeadingDataTypes.
        /// </summary>
        public IReadOnlyDictionary<string, string[]> CompHeadings {get; } = new Dictionary<string, string[]>()
        {
            {
                "CorrProperty", new [] { "\\text{Correlation}", "\\text{Units}", "T_{c}", "T_{min}",
                "T_{max}", "\\text{LogType}", "\\text{Coeffs}", "c_{1}", "c_{2}", "c_{3}", "c_{4}",
                "c_{5}", "c_{6}", "c_{7}", "c_{8}", "c_{9}", "c_{10}" }
            },
            {
                "Summary", new [] { "\\text{Full Name}", "\\text{Bank}", "\\text{CAS No}", "\\text{ZaldeLin ID}", "\\text{Formula}"}
            },
            {
                "Basic", new [] { "\\text{MW}", "\\text{NBP (K)}", "\\text{NMP (K)}", "\\text{SG60F}", "\\text{MVOL25C (m}^3\\text{/kmol)}"}
            },
            {
                "Critical", new [] { "\\text{TC (K)}", "\\text{PC (kPa)}", "\\text{VC (m}^3\\text{/kmol)}", "\\text{ZC}",
                "\\text{ACENTRIC}", "\\text{TTP (K)}", "\\text{PTP (kPa)}", }
            },
            {
                "Heat", new [] { "\\text{GFORMATION (kJ/kmol)}", "\\text{HFORMATION (kJ/kmol)}", "\\text{HCOMBUST (kJ/kmol)}",
                "\\text{HFUSIONNMP (kJ/kmol)}", "\\text{HVAPNBP (kJ/kmol)}", }
            },
            {
                "Molecular", new [] { "\\text{RADIUS (m)}", "\\text{Q}", "\\text{R}" }
            },
            {
                "Other", new [] { "\\text{RACKETT}", "\\text{SOLUPARA (cal/cc)\\^{}0.5}", "\\text{DIPOLE (DEB)}","\\text{FLASHPOINT (K)}",
                "\\text{LOFLAMM (fraction)}", "\\text{HIFLAMM (fraction)}", "\\text{AUTOIGNITION (K)}", "\\text{GHV (kJ/kmol)}",
                "\\text{LHV (kJ/kmol)}", "\\text{CNUM}", "\\text{ZNUM}", "\\text{PARACHOR}", "\\text{CHARGE}"}
            }
        };

        /// <summary>
        /// Keyed by enum, whereas CompHeadings is keyed by string, and there is no Summary entry.
        /// For each group, the array length and order match CompHeadings (5, 7, 5, 3 and 13 items),
        /// so position i in one pairs with position i in the other. For example, Basic index 1
        /// "NBP" pairs with "\text{NBP (K)}", and the Molecular entries VDWA and VDWV pair by
        /// position with the Q and R headings.
        /// </summary>
        public IReadOnlyDictionary<ConstantPropertyType, string[]> ConstantPropMap { get; } = new Dictionary<ConstantPropertyType, string[]>()
        {
            { ConstantPropertyType.Basic, new string[]{ "MW", "NBP", "NMP", "SG60F", "MVOL25C" } },
            { ConstantPropertyType.Critical, new string[]{ "TC", "PC", "VC", "ZC", "ACENTRIC", "TTP", "PTP" } },
            { ConstantPropertyType.Heat, new string[]{ "GFORMATION", "HFORMATION", "HCOMBUST", "HFUSIONNMP", "HVAPNBP" } },
            { ConstantPropertyType.Molecular, new string[]{ "RADIUS", "VDWA", "VDWV" } },
            { ConstantPropertyType.Other, new string[]{"RACKETT", "SOLUPARA", "DIPOLE", "FLASHPOINT", "LOFLAMM", "HIFLAMM", "AUTOIGNITION", "GHV", "LHV", "CNUM", "ZNUM", "PARACHOR", "CHARGE" } }
        };

        /// <summary>
        /// Types each component heading. Units is PropUnit; LogType and the text fields are String;
        /// Correlation, Coeffs, the ID, CNUM, ZNUM and CHARGE are Int; everything else is Double.
        /// The middle string is "Temperature" for the temperature values (T_c, T_min, T_max, NBP,
        /// NMP, TC, TTP, FLASHPOINT, AUTOIGNITION), "PropUnit" for Units and "Log Basis" for
        /// LogType. It is empty for the rest, including the pressures PC and PTP. The third string
        /// is descriptive text.
        /// </summary>
        public IReadOnlyDictionary<string, (ThermoDataType, string, string)> CompHeadingDataTypes { get; } =
            new Dictionary<string, (ThermoDataType, string, string)>()
            {
                {"\\text{Correlation}", (ThermoDataType.Int, "","Property correlation number for this component as documented in the Thermodynamics Reference section in the Online Help.")},
                {"\\text{Units}", (ThermoDataType.PropUnit, "PropUnit","Units of measure for the selected property. This value cannot be changed here. To change it, please use TDM.")},
                {"T_{c}", (ThermoDataType.Double, "Temperature", "Critical Temperature")},
                {"T_{min}", (ThermoDataType.Double, "Temperature", "Minimum Temperature")},
                {"T_{max}", (ThermoDataType.Double, "Temperature", "Maximum Temperature")},
                {"\\text{LogType}", (ThermoDataType.String, "Log Basis","LogBasis")},
                {"\\text{Coeffs}",  (ThermoDataType.Int, "","Maximum number of coefficients supported in the correlation. This value cannot be changed here. To change it, please use TDM.")},
                {"c_{1}",  (ThermoDataType.Double, "","c_{1}")},
                {"c_{2}",  (ThermoDataType.Double, "","c_{2}")},
                {"c_{3}",  (ThermoDataType.Double, "","c_{3}")},
                {"c_{4}",  (ThermoDataType.Double, "","c_{4}")},
                {"c_{5}",  (ThermoDataType.Double, "","c_{5}")},
                {"c_{6}",  (ThermoDataType.Double, "","c_{6}")},
                {"c_{7}",  (ThermoDataType.Double, "","c_{7}")},
                {"c_{8}",  (ThermoDataType.Double, "","c_{8}")},
                {"c_{9}",  (ThermoDataType.Double, "","c_{9}")},
                {"c_{10}",  (ThermoDataType.Double, "","c_{10}")},
                {"\\text{Full Name}",  (ThermoDataType.String, "","Component Full Name")},
                {"\\text{Bank}",  (ThermoDataType.String, "","Databank Source")},
                {"\\text{CAS No}",  (ThermoDataType.String, "","Chemical Abstracts Service Registry Number")},
                {"\\text{ZaldeLin ID}",  (ThermoDataType.Int, "","Unique Internal ID Assigned by ZaldeLin")},
                {"\\text{Formula}",  (ThermoDataType.String, "","Chemical Formula")},
                {"\\text{MW}",  (ThermoDataType.Double, "","Molecular Weight")},
                {"\\text{NBP (K)}",  (ThermoDataType.Double, "Temperature","Normal Boiling Point")},
                {"\\text{NMP (K)}",  (ThermoDataType.Double, "Temperature","Normal Melting Point")},
                {"\\text{SG60F}",  (ThermoDataType.Double, "","Specific Gravity @60F")},
                {"\\text{MVOL25C (m}^3\\text{/kmol)}",  (ThermoDataType.Double, "","Liquid Molar Volume @25C")},
                {"\\text{TC (K)}",  (ThermoDataType.Double, "Temperature","Critical Temperature")},
                {"\\text{PC (kPa)}",  (ThermoDataType.Double, "","Critical Pressure")},
                {"\\text{VC (m}^3\\text{/kmol)}",  (ThermoDataType.Double, "","Critical Volume")},
                {"\\text{ZC}",  (ThermoDataType.Double, "","Critical Compressibility Factor")},
                {"\\text{ACENTRIC}",  (ThermoDataType.Double, "","Acentric Factor")},
                {"\\text{TTP (K)}",  (ThermoDataType.Double, "Temperature","Triple Point Temperature")},
                {"\\text{PTP (kPa)}",  (ThermoDataType.Double, "","Triple Point Pressure")},
                {"\\text{GFORMATION (kJ/kmol)}",  (ThermoDataType.Double, "","Ideal Gas Gibbs Free Energy of Formation")},
                {"\\text{HFORMATION (kJ/kmol)}",  (ThermoDataType.Double, "","Ideal Gas Heat of Formation")},
                {"\\text{HCOMBUST (kJ/kmol)}",  (ThermoDataType.Double, "","Heat of Combustion")},
                {"\\text{HFUSIONNMP (kJ/kmol)}",  (ThermoDataType.Double, "","Heat of Fusion @NMP")},
                {"\\text{HVAPNBP (kJ/kmol)}",  (ThermoDataType.Double, "","Heat of Vaporization @NBP")},
                {"\\text{RADIUS (m)}",  (ThermoDataType.Double, "","Radius Of Gyration")},
                {"\\text{Q}",  (ThermoDataType.Double, "","The surface area parameter for UNIQUAC/UNIFAC")},
                {"\\text{R}",  (ThermoDataType.Double, "","The volume parameter for UNIQUAC/UNIFAC")},
                {"\\text{RACKETT}",  (ThermoDataType.Double, "","Rackett Parameter")},
                {"\\text{SOLUPARA (cal/cc)\\^{}0.5}",  (ThermoDataType.Double, "","Solubility Parameter")},
                {"\\text{DIPOLE (DEB)}",  (ThermoDataType.Double, "","Dipole Moment")},
                {"\\text{FLASHPOINT (K)}",  (ThermoDataType.Double, "Temperature","Flash Point")},
                {"\\text{LOFLAMM (fraction)}",  (ThermoDataType.Double, "","Low Flammability")},
                {"\\text{HIFLAMM (fraction)}",  (ThermoDataType.Double, "","High Flammability")},
                {"\\text{AUTOIGNITION (K)}",  (ThermoDataType.Double, "Temperature","Autoignition Temperature")},
                {"\\text{GHV (kJ/kmol)}",  (ThermoDataType.Double, "","Gross Heating Value")},
                {"\\text{LHV (kJ/kmol)}",  (ThermoDataType.Double, "","Lower Heating Value")},
                {"\\text{CNUM}",  (ThermoDataType.Int, "","Carbon Number")},
                {"\\text{ZNUM}",  (ThermoDataType.Int, "","Hydrogen Deficiency Number")},
                {"\\text{PARACHOR}",  (ThermoDataType.Double, "","Parachor")},
                {"\\text{CHARGE}",  (ThermoDataType.Int, "","Charge")},

            };

        /// <summary>
        /// Assigns a SysType to each of the 18 methods, using three SysType values in all. The key
        /// set matches MethodHeadings, so HenryPressureCorrection from MethodFormulas has no entry
        /// here, and the indexer throws KeyNotFoundException for it while TryGetValue returns
        /// false.
        /// </summary>
        public IReadOnlyDictionary<string, SysType> MethodSysType { get; } = new Dictionary<string, SysType>()
        {
            {"NRTL",  SysType.VaporLiquid},
            {"eNRTL",  SysType.ElectrolyteSystem},
            {"Henry",  SysType.ElectrolyteSystem},

            {"SRK",  SysType.VaporLiquidLiquid},
            {"PR",  SysType.VaporLiquidLiquid},
            {"UNIQUAC",  SysType.VaporLiquidLiquid},
            {"Wilson",  SysType.VaporLiquid},
            {"SRKM",  SysType.ElectrolyteSystem},
            {"PRM",  SysType.ElectrolyteSystem},
            {"SRK_Alpha",  SysType.ElectrolyteSystem},
            {"SRKM_Alpha",  SysType.ElectrolyteSystem},
            {"PR_Alpha",  SysType.ElectrolyteSystem},
            {"PRM_Alpha",  SysType.ElectrolyteSystem},
            {"PSRK_Alpha",  SysType.ElectrolyteSystem},
            {"HOCV",  SysType.VaporLiquidLiquid},
            {"SRKH",  SysType.VaporLiquid},
            {"VLQMR",  SysType.VaporLiquidLiquid},
            {"VISCQMR",  SysType.VaporLiquidLiquid},

        };

        /// <summary>
        /// Keyed by correlation number, with the same key set as LogForms: 0 to 6, 12 to 49, 53 to
        /// 55, 61, 63, 91 and 96. Every number in CorrelationNumbers is a key here. The first tuple
        /// item ranges from 0 to 10. The second item is the key as a two-digit string (1 gives
        /// "01"), except for entry 0. The last four strings are either "-" or text that can hold
        /// comma-separated lists such as "1, 2, 3, 4, 18", so reading single values means splitting
        /// on commas and trimming.
        /// </summary>
        public IReadOnlyDictionary<int, (int, string, string, string, string, string)> CorrelationProperties { get; } = new Dictionary<int, (int, string, string, string, string, string)>()
        {
            {0, ( 0, "-", "-", "-", "-", "-")},
            { 1, (10, "01", "-", "100", "-", "POLY")},
            { 2, (10, "02", "-", "-", "-", "-")},
            { 3, (10, "03", "-", "-", "-", "-")},
            { 4, (10, "04", "-", "-", "-", "-")},
            { 5, ( 3, "05", "-", "-", "-", "-")},
            { 6, (10, "06", "-", "-", "08", "-")},
            { 12, (10, "12", "-", "-", "-", "-")},
            { 13, ( 5, "13", "9", "-", "27", "-")},
            { 14, ( 5, "14", "-", "-", "-", "-")},
            { 15, ( 5, "15", "-", "106", "-", "DIP4")},
            { 16, ( 5, "16", "-", "105", "10", "RACK")},
            { 17, ( 6, "17", "-", "107", "20", "ALYL")},
            { 18, ( 5, "18", "-", "102", "-", "DIP5")},
            { 19, ( 4, "19", "-", "102", "19", "DIP5, SUTH")},
            { 20, (10, "20", "-", "101, 105", "1, 2, 3, 4, 18", "KIRC, KIR1")},
            { 21, ( 7, "21", "-", "-", "6", "ANT0")},
            { 22, (10, "22", "-", "-", "-", "-")},
            { 23, ( 9, "23", "21G", "-", "21", "-")},
            { 24, ( 8, "24", "-", "128", "-", "-")},
            { 25, ( 7, "25", "-", "-", "-", "CPL, ICPL")},
            { 26, ( 4, "26", "-", "-", "-", "-")},
            { 27, ( 3, "27", "5", "-", "23", "-")},
            { 28, ( 7, "28", "-", "-", "-", "ANT1")},
            { 29, ( 3, "29", "17", "-", "29", "-")},
            { 30, ( 3, "30", "14", "-", "28", "-")},
            { 31, ( 7, "31", "-", "119", "-", "-")},
            { 32, ( 5, "32", "10", "116", "5, 24", "-")},
            { 33, ( 4, "33", "3", "-", "22", "-")},
            { 34, ( 4, "34", "8", "123", "25", "-")},
            { 35, ( 7, "35", "-", "-", "-", "-")},
            { 36, ( 5, "36", "12", "-", "26", "-")},
            { 37, ( 3, "37", "-", "-", "16", "-")},
            { 38, ( 6, "38", "-", "100", "-", "-")},
            { 39, ( 7, "39", "-", "-", "-", "-")},
            { 40, ( 9, "40", "-", "-", "17", "-")},
            { 41, (10, "41", "-", "-", "-", "-")},
            { 42, ( 8, "42", "-", "-", "-", "-")},
            { 43, ( 2, "43", "-", "-", "17", "-")},
            { 44, (10, "44", "-", "-", "9", "-")},
            { 45, (10, "45", "-", "-", "7", "-")},
            { 46, ( 5, "46", "-", "114", "-", "-")},
            { 47, ( 4, "47", "-", "-", "9", "WAGN")},
            { 48, ( 4, "48", "-", "-", "-", "-")},
            { 49, ( 6, "49", "-", "-", "-", "-")},
            { 53, ( 2, "53", "-", "-", "-", "-")},
            { 54, ( 3, "54", "-", "-", "-", "-")},
            { 55, ( 3, "55", "-", "-", "-", "-")},
            { 61, (10, "61", "-", "-", "-", "-")},
            { 63, (10, "63", "-", "-", "-", "-")},
            { 91, (10, "91", "-", "-", "-", "POLY")},
            { 96, ( 4, "96", "-", "-", "-", "-")},
        };

        /// <summary>
        /// The keys are exactly the union of the IdealGasHeatCapacity, LiquidHeatCapacity and
        /// SolidHeatCapacity lists in CorrelationNumbers: 17 numbers. Any other correlation number
        /// has no entry. The flag is true for every key except 96. Array lengths differ by entry (2
        /// for 54, 9 for 1), so loops over the factors must be bounded by each array's own Length.
        /// </summary>
        public IReadOnlyDictionary<int, (bool, double[])> CpCoefsToHCoefsMapping { get; } = new Dictionary<int, (bool, double[])>()
        {
            { 1, (true, new double[] { 1,2,3,4,5,6,7,8,9 } )},
            { 2, (true, new double[] { 1,1,1,1,1,1,1,1,1 } )},
            { 17, (true, new double[] { 1,1,1,1,1 } )},
            { 18, (true, new double[] { 1,1,1,1,1 } )},
            { 23, (true, new double[] { 1,1,1,1,1,1,1,1 } )},
            { 24, (true, new double[] { 1,1,1,1,1,1,1 } )},
            { 25, (true, new double[] { 1,2,3,4,1,2 } )},
            { 35, (true, new double[] { 1,1,2,3,4,5 } )},
            { 40, (true, new double[] { 1,1,1,1,1,1,1,1 } )},
            { 41, (true, new double[] { 1,1,1,2,3,4,5,6,1 } )},
            { 42, (true, new double[] { 1,2,3,4,5,1,1 } )},
            { 45, (true, new double[] { 1,1,1,1,1,1,1,1,1 } )},
            { 46, (true, new double[] { 1,1,1,1 } )},
            { 49, (true, new double[] { 1,1,1,1,1 } )},
            { 54, (true, new double[] { 1,1 } )},
            { 63, (true, new double[] { 1,1,1,1,1,1,1,1,1 } )},
            { 96, (false, new double[] { 1,2,1,1 } )},
        };

        /// <summary>
        /// Nine one-way pairs whose keys and values are both cast from integer literals. Such a
        /// cast compiles whether or not the enum declares a member with that value. Both the keys
        /// and the values are distinct, so looking up in the reverse direction means searching the
        /// pairs, and each value leads back to exactly one key.
        /// </summary>
        public IReadOnlyDictionary<PropUnit, PropUnit> HUnitsToCpUnitsMapping { get; } = new Dictionary<PropUnit, PropUnit>()
        {
            {(PropUnit)28010, (PropUnit)30010},
            {(PropUnit)28012, (PropUnit)30012},
            {(PropUnit)28016, (PropUnit)30014},
            {(PropUnit)28018, (PropUnit)30016},
            {(PropUnit)28028, (PropUnit)30022},
            {(PropUnit)28030, (PropUnit)30024},
            {(PropUnit)28034, (PropUnit)30026},
            {(PropUnit)28036, (PropUnit)30028},
            {(PropUnit)28070, (PropUnit)30030},
        };

        /// <summary>
        /// Has the same keys as CorrelationProperties; each value holds one or two strings.
        /// {"Ln","Log"} appears for 12, 14, 20, 21, 22, 28, 37, 38, 44, 47 and 48, exactly the
        /// CorrelationEquation entries whose left side is a logarithm (22 has T·ln(Prop)). Entry 63
        /// holds {"NA","Ln"}, and all other entries hold only "NA". A number absent from
        /// CorrelationProperties, such as 7, is absent here too.
        /// </summary>
        public IReadOnlyDictionary<int, string[]> LogForms { get; } = new Dictionary<int, string[]>() {
            { 0, new[] { "NA" } },
            { 1, new[] { "NA" } },
            { 2, new[] { "NA" } },
            { 3, new[] { "NA" } },
            { 4, new[] { "NA" } },
            { 5, new[] { "NA" } },
            { 6, new[] { "NA" } },
            { 12, new[] { "Ln", "Log" } },
            { 13, new[] { "NA" } },
            { 14, new[] { "Ln", "Log" } },
            { 15, new[] { "NA" } },
            { 16, new[] { "NA" } },
            { 17, new[] { "NA" } },
            { 18, new[] { "NA" } },
            { 19, new[] { "NA" } },
            { 20, new[] { "Ln", "Log" } },
            { 21, new[] { "Ln", "Log" } },
            { 22, new[] { "Ln", "Log" } },
            { 23, new[] { "NA" } },
            { 24, new[] { "NA" } },
            { 25, new[] { "NA" } },
            { 26, new[] { "NA" } },
            { 27, new[] { "NA" } },
            { 28, new[] { "Ln", "Log" } },
            { 29, new[] { "NA" } },
            { 30, new[] { "NA" } },
            { 31, new[] { "NA" } },
            { 32, new[] { "NA" } },
            { 33, new[] { "NA" } },
            { 34, new[] { "NA" } },
            { 35, new[] { "NA" } },
            { 36, new[] { "NA" } },
            { 37, new[] { "Ln", "Log" } },
            { 38, new[] { "Ln", "Log" } },
            { 39, new[] { "NA" } },
            { 40, new[] { "NA" } },
            { 41, new[] { "NA" } },
            { 42, new[] { "NA" } },
            { 43, new[] { "NA" } },
            { 44, new[] { "Ln", "Log" } },
            { 45, new[] { "NA" } },
            { 46, new[] { "NA" } },
            { 47, new[] { "Ln", "Log" } },
            { 48, new[] { "Ln", "Log" } },
            { 49, new[] { "NA" } },
            { 53, new[] { "NA" } },
            { 54, new[] { "NA" } },
            { 55, new[] { "NA" } },
            { 61, new[] { "NA" } },
            { 63, new[] { "NA" , "Ln"} },
            { 91, new[] { "NA" } },
            { 96, new[] { "NA" } },
        };

        /// <summary>
        /// Lists the correlation numbers allowed for each property, in ascending order. A number
        /// can serve several properties: 1 is in ten of the fourteen lists, and SolidHeatCapacity
        /// and SolidDensity share {1, 2, 18}. A number alone therefore does not identify a
        /// property. Every listed number is a key in CorrelationProperties and LogForms, and every
        /// one except 91 (LiquidDensity) has a CorrelationEquation entry.
        /// </summary>
        public IReadOnlyDictionary<CorrProperty, int[]> CorrelationNumbers { get; } = new Dictionary<CorrProperty, int[]>()
        {
            {CorrProperty.VaporPressure, new int[]{14, 20, 21, 22, 28, 47, 48}},
            {CorrProperty.IdealGasHeatCapacity, new int[]{ 1, 2, 17, 23, 24, 25, 40, 41, 42 }},
            {CorrProperty.LiquidHeatCapacity, new int[]{ 1, 35, 45, 46, 49, 54, 63, 96} },
            {CorrProperty.SolidHeatCapacity, new int[]{1, 2, 18} },
            {CorrProperty.LatentHeat, new int[]{ 3, 4, 5, 15, 36, 39, 43, 44, 53} },
            {CorrProperty.LiquidDensity, new int[]{ 1, 2, 3, 4, 16, 29, 31, 32, 61, 91} },
            {CorrProperty.SolidDensity, new int[]{1, 2, 18} },
            {CorrProperty.VaporViscosity, new int[]{19, 26, 27} },
            {CorrProperty.LiquidViscosity, new int[]{12, 13, 19, 20, 21, 38} },
            {CorrProperty.VaporThermalConductivity, new int[]{1, 2, 19, 25, 33} },
            {CorrProperty.LiquidThermalConductivity, new int[]{1, 2, 3, 4, 16, 34, 37} },
            {CorrProperty.SurfaceTension, new int[]{1, 2, 6, 15, 30} },
            {CorrProperty.DielectricCorrelation, new int[]{1, 55} },
            {CorrProperty.CharacteristicVolume, new int[]{1} },
        };
        /// <summary>
        /// LaTeX lines for each correlation number. The first line is generally the property
        /// equation and the later lines define the helper variables it uses. Entry 0 is an empty
        /// array and 91 has no entry. Entry 23 is a verbatim string with single backslashes, which
        /// gives the same text as the doubled backslashes elsewhere. Entry 61 writes rho and tau as
        /// Unicode characters rather than commands. As a trace of entry 2, T=350, T_min=300 and
        /// T_max=400 give X=(700-700)/100=0, so E1=1, E2=0 and E3=2·0·0-1=-1.
        /// </summary>
        public IReadOnlyDictionary<int, string[]> CorrelationEquation { get; } = new Dictionary<int, string[]>(){
            { 0 , new string[]{ }},
            { 1 , new string[]{ "Prop = \\sum_{i = 1}^{n}{C_{i} T^{i}}" }},
            { 2 , new string[]{
                "Prop = \\sum_{i = 1}^{n}{C_{i} E(X)_{i - 1}}",
                "E(X)_{1} = 1.0",
                "E(X)_{2} = X",
                "E(X)_{i} = 2 X E(X)_{i - 1} - E(X)_{i - 2}, \\ i=3,...,n",
                "X = \\frac{2 T - (T_{max} + T_{min})}{T_{max} - T_{min}}"
            }},
            { 3 , new string[]{
                "Prop = \\sum_{i = 1}^{n - 1}{C_{i} T_{r}^{(i - 1) / F}}",
                "T_{r} = \\frac{T}{C_{n}}"
            }},
            { 4 , new string[]{
                "Prop = \\sum_{i = 1}^{n - 1}{C_{i} (1 - T_{r})^{(i - 1) / F}}",
                "T_{r} = \\frac{T}{C_{n}}"
            }},
            { 5 , new string[]{ "Prop = \\frac{C_{1} T^{C_{2}}}{C_{3} + T}" }},
            { 6 , new string[]{
                "Prop = \\sum_{i = 1}^{n}{C_{i} \\tau^{i}}",
                "\\tau = 1 - \\frac{T}{T_{c}}"
            }},
            { 12, new string[]{ "\\ln(Prop) = \\sum_{i = 1}^{n}{\\frac{C_{i}}{T^{i - 1}}}" }},
            { 13, new string[]{
                "Prop = C_{5} \\exp(C_{1} X^{1/3} + C_{2} X^{4/3})",
                "X = \\frac{C_{3} - T}{T - C_{4}}"
            }},
            { 14, new string[]{
                "\\ln(Prop) = C_{1} + \\frac{X}{T_{r}} (C_{2} + C_{3} \\sqrt{X} + C_{4} X^{2} + C_{5} X^{5})",
                "X = (1 - T_{r})",
                "T_{r} = \\frac{T}{T_{c}}"
            }},
            { 15, new string[]{
                "Prop = C_{1}(1 - T_{r})^{X}",
                "X = C_{2} + C_{3} T_{r} + C_{4} T_{r}^{2} + C_{5} T_{r}^{3}",
                "T_{r} = \\frac{T}{T_{c}}"
            }},
            { 16, new string[]{
                "Prop = \\frac{C_{1}}{C_{2}^{X}}",
                "X = 1 + (1 - \\frac{T}{C_{3}})^{C_{4}} + C_{5}"
            }},
            { 17, new string[]{ "Prop = C_{1} + C_{2} T + C_{3} C_{4} \\coth{\\frac{C_{4}}{T}} - C_{5} C_{6} \\tanh{\\frac{C_{6}}{T}}" }},
            { 18, new string[]{ "Prop = C_{1} + \\frac{C_{2} T^{C_{3}}}{1 + \\frac{C_{4}}{T} + \\frac{C_{5}}{T^{2}}}" }},
            { 19, new string[]{ "Prop = \\frac{C_{1} T^{C_{2}}}{1 + \\frac{C_{3}}{T} + \\frac{C_{4}}{T^{2}}}" }},
            { 20, new string[]{ "\\ln(Prop) = C_{1} + \\frac{C_{2}}{T} + C_{3} \\ln(T) + C_{4} T^{C_{5}} + C_{6} T^{3} + C_{7} T^{6} + \\frac{C_{8}}{T^{2}} + \\frac{C_{9}}{T^{4}} + C_{10} T^{2}" }},
            { 21, new string[]{ "\\ln(Prop) = C_{1} + \\frac{C_{2}}{C_{3} + T} + C_{4} T + C_{5} T^{2} + C_{6} \\ln(T) + C_{7} \\frac{Prop}{T^{2}}" }},
            { 22, new string[]{
                "T \\ln(Prop) = \\sum_{i = 1}^{n}{C_{i} E(X)_{i}}",
                "E(X)_{1} = 1.0",
                "E(X)_{2} = X",
                "E(X)_{i} = 2 X E(X)_{i-1} - E(X)_{i-2}, \\ i = 3,...,n",
                "X = \\frac{2 T - (T_{max} + T_{min})}{T_{max} - T_{min}}"
            }},
            { 23, new string[]{
                "Prop = R \\left \\{C_{1} + C_{3} T + \\frac{(C_{3} - C_{2})C_{4}^{2}}{C_{4} + T} X  \\right \\}",
                @"\begin{align*}
                    X &= -\frac{(2 + C_{5} + C_{6} + C{7} + C{8} + C{9})(C_{4} + T)\ln(|C_{4} + T|)}{C_{4}}\\
                    &-(1 + 2 C_{5} + 3 C_{6} + 4 C_{7} + 5 C_{8} + 6 C_{9}) + \frac{C_{4} (C_{5} + 3 C_{6} + 6 C_{7} + 5(2 C_{8} + 3 C_{9}))}{2(C_{4} + T)}\\
                    &+\frac{C_{4}^{2}}{(C_{4} + T)^{2}}\left ( \frac{C_{4}(C_{7} + 5(C_{8} + 3 C_{9}))}{4(C_{4} + T)} - \frac{C_{6} + 4 C_{7} + 10(C_{8} + 2 C_{9})}{3} \right )\\
                    &+\frac{C_{4}^{4}}{(C_{4} + T)^4}\left ( \frac{C_{4} C_{9}}{6(C_{4} + T)} - \frac{C_{8} + 6 C_{9}}{5} \right )
                    \end{align*}"
    }},
            { 24, new string[]{ "Prop = C_{1} + C_{2} T + \\frac{C_{3} C_{4}}{\\exp(\\frac{C_{4}}{T}) - 1} + \\frac{C_{5} C_{6}}{\\exp(\\frac{C_{6}}{T}) - 1} + \\frac{C_{7} C_{8}}{\\exp(\\frac{C_{8}}{T}) - 1}" }},
            { 25, new string[]{ "Prop = \\sum_{i = 1}^{5}{C_{i} T^{i - 1} + \\frac{C_{6}}{T} + \\frac{C_{7}}{T^{2}}}" }},
            { 26, new string[]{
                "Prop = \\frac{2.669 \\times 10^{-6} \\sqrt{C_{1} T}}{C_{2}^{2}\\left ( \\frac{1.1645}{X^{0.14874}} + \\frac{0.52847}{e^{0.7732X}} + \\frac{2.16178}{e^{2.43787X}} + \\frac{0.2 C_{4}^{2}}{X} \\right )}",
                "X = \\frac{T}{C_{3}}"
            }},
            { 27, new string[]{
                "Prop = C_{1} T_{r}[1 - C_{2} T_{r}^{C_{3}}(1 - T_{r})]^{-1/6}",
                "T_{r} = \\frac{T}{T_{c}}"
            }},
            { 28, new string[]{ "\\ln(Prop) = C_{1} + \\frac{C_{2}}{T + C_{3}} + C_{4} T + C_{5} \\ln(T) + C_{6} T^{C_{7}}" }},
            { 29, new string[]{
                "Prop = \\frac{(C_{1} + C_{2} \\tau)^{-1 - \\tau^{2/7}}}{C_{3}}",
                "\\tau = 1- \\frac{T}{T_{c}}",
            }},
            { 30, new string[]{
                "Prop = C_{1} (1 - T_{r})^{C_{2}} [1 + C_{3} (1 - T_{r})]",
                "T_{r} = \\frac{T}{T_{c}}"
            }},
            { 31, new string[]{
                "Prop = C_{1} + C_{2} \\tau^{1/3} + C_{3} \\tau^{2/3} + C_{4} \\tau^{5/3} + C_{5} \\tau^{16/3} + C_{6} \\tau^{43/3} + C_{7} \\tau^{110/3}",
                "\\tau = 1 - \\frac{T}{T_{c}}"
            }},
            { 32, new string[]{
                "Prop = C_{1} + C_{2} (1 - T_{r})^{0.35} + C_{3} (1 - T_{r})^{2/3} + C_{4} (1 - T_{r}) + C_{5} (1 - T_{r})^{4/3}",
                "T_{r} = \\frac{T}{T_{c}}"
            }},
            { 33, new string[]{
                "Prop = \\frac{\\sqrt{T_{r}}}{C_{1} + C_{2} X + C_{3} X^{2} + C_{4} X^{3}}",
                "X = \\frac{1}{T_{r}}",
                "T_{r} = \\frac{T}{T_{c}}"
            }},
            { 34, new string[]{
                "Prop = C_{1}(1 + C_{2} X + C_{3} X^{2} + C_{4} X^{3})",
                "X = (1 - T_{r})^{1/3}",
                "T_{r} = \\frac{T}{T_{c}}"
            }},
            { 35, new string[]{
                "Prop = R T_{c}[C_{1} - (C_{2} \\ln(X) + C_{3} X + C_{4} X^{2} + C_{5} X^{3} + C_{6} X^{4} + C_{7} X^{5})]",
                "X = 1 - T_{r}",
                "T_{r} = \\frac{T}{T_{c}}"
            }},
            { 36, new string[]{
                "Prop = R T_{c}[C_{1} X + C_{2} X^{2} + C_{3} X^{3} + C_{4} X^{6} + C_{5} X^{18} ]",
                "X = (1 - T_{r})^{1/3}",
                "T_{r} = \\frac{T}{T_{c}}"
            }},
            { 37, new string[]{ "\\ln(Prop) = C_{1} + C_{2}(1 - \\frac{T}{C_{3}})^{2/7}" }},
            { 38, new string[]{ "\\ln(Prop) = C_{1} + C_{2} \\ln(\\rho_{L}) + C_{3} \\ln(V P) + C_{4} T + C_{5} T^{2} + C_{6} \\ln(T)" }},
            { 39, new string[]{
                "Prop = C_{1} (\\frac{1 - \\frac{T}{T_{c}}} {1 - \\frac{C_{2}}{T_{c}}})^{C_{3} + C_{4} X + C_{5} X^{2}}",
                "X = \\frac{T - C_{6}}{C_{7} - T_{c}}"
            }},
            { 40, new string[]{
                "Prop = R\\left ( C_{1} + C_{2} T + \\frac{C_{3} e^{\\frac{-C_{4}}{T}}}{C_{4}} + H(T) \\right )",
                "H(T) = (C_{8} + C_{9})\\left \\{ (2 C_{5} + 8 C_{6}) \\ln(|1 - y|) + y\\left [ C_{5} (1 + \\frac{1}{1 - y}) + C_{6} (7 + \\frac{1}{1 - y}) \\right ] + C_{6}\\left [ 3 y^{2} + \\frac{5 y^{3}}{3}  + y^{4} + \\frac{3 y^5}{5} + \\frac{y^6}{3}\\right ] + \\frac{y^{7}}{7}\\left [ C_{6} - \\frac{C_{7}}{(C_{8} + C_{9})^{2}} \\right ] \\right \\}",
                "y = \\begin{cases} \\frac{T - C{9}}{T + C_{8}} & T > C_{9} \\\\ 0 & T \\leq  C_{9} \\\\\\end{cases}"                
            }},
            { 41, new string[]{ "X = \\frac{1}{1 + \\frac{T}{C_{n}}}", "4 \\leq n \\leq 10"  }},
            { 42, new string[]{ "Prop = \\sum_{i = 1}^{6}{C_{i} T^{i - 1} + C_{7} \\ln(C_{8} - T)}" }},
            { 43, new string[]{ "Prop = C_{1} (\\frac{T_{c} - T}{T_{c} - T_{b}})^{C_{2}}" }},
            { 44, new string[]{
                "\\ln(Prop) = C_{1} + \\sum_{i = 2}^{n}{C_{i} T_{r}^{i - 2} \\ln(1 - T_{r})}",
                "T_{r} = \\frac{T}{T_{c}}"
            }},
            { 45, new string[]{ "Prop = C_{1} - C_{2} T_{c} \\log(T_{c} - T) + \\sum_{i = 3}^{n}{\\frac{C_{i} T^{i - 2}}{i - 2}}" }},
            { 46, new string[]{
                "Prop = C_{1} - T_{c} \\left(C_{2}^{2}\\ln(t) + C_{3}t - C_{2}C_{4}t^{2} - C_{2}C_{5}\\frac{t^{3}}{3} - C_{4}^{2}\\frac{t^{4}}{12} - C_{4}C{5}\\frac{t^{5}}{10} - C_{5}^{2}\\frac{t^{6}}{30}\\right)",
                "t = 1 - T_{r}"
            }},
            { 47, new string[]{
                "\\ln(Prop) = \\frac{T_{c}}{T}(C_{1} \\tau + C_{2} \\tau^{3/2} + C_{3} \\tau^{3} + C_{4} \\tau^{6})",
                "\\tau = 1 - \\frac{T}{T_{c}}"
            }},
            { 48, new string[]{
                "\\ln(Prop) = \\frac{T_{c}}{T}(C_{1} \\tau + C_{2} \\tau^{3/2} + C_{3} \\tau^{5/2} + C_{4} \\tau^{5})",
                "\\tau = 1 - \\frac{T}{T_{c}}"
            }},
            { 49, new string[]{
                "Prop = C_{1} - T_{c}(C_{2}^{2} \\log(\\tau) + C_{3} \\tau - C_{2} C_{4} \\tau^{2} - C_{2} C_{5} \\frac{\\tau^{3}}{3} - C_{4} C_{5} \\frac{\\tau^{5}}{15} - C_{6}^{2} \\frac{\\tau^{6}}{30})",
                "\\tau = 1 - \\frac{T}{T_{c}}"
            }},
            { 53, new string[]{
                "Prop = R T_{c}[J_{1} + J_{2}\\frac{C_{1} - 0.21}{0.25}]",
                "J_{1} = 6.537 X^{1/3} - 2.467 X^{5/6} - 77.521 X^{1.208} + 59.634 X + 36.009 X^{2} - 14.606 X^{3}",
                "J_{2} = -0.133 X^{1/3} - 28.215 X^{5/6} - 82.958 X^{1.208} + 99.000 X + 19.105 X^{2} - 2.796 X^{3}",
                "X = 1 - \\frac{T}{C_{2}}"
            }},
            { 54, new string[]{
                "Prop = R C_{1} + R C_{3}[1.45(1 - X) - 0.45 \\ln(|X|) + 0.25 C_{2} G] + H_{ideal}",
                "G = 17.11(1 - X) - 1.742 \\ln(|X|) + 25.2\\left [ -\\sqrt{3} \\tan^{-1}\\left ( \\frac{2 \\sqrt[3]{X} + 1}{(\\sqrt{3}}\\right ) - \\frac{1}{2} \\ln\\left ( \\frac{X + 1}{(\\sqrt[3]{X} - 1)^{2}} \\right ) + 3 \\sqrt[3]{X} \\right ]",
                "X = 1 - \\frac{T}{C_{3}}"
            }},
            { 55, new string[]{ "Prop = C_{1} + C_{2}(\\frac{1}{T} - \\frac{1}{C_{3}})" }},
            { 61, new string[]{
                "Prop = ρ_{c} + C_{1}τ^{0.35} + \\sum_{i = 1}^{n}{C_{i+1} τ^{i}}",
                "τ = 1 - \\frac{T}{T_{c}}"
            }},
            { 63, new string[]{
                "Prop =    C_{0} - C_{1} T_{c} ln(|T_{c}-T|) + \\sum_{i = 0}^{n-1}{\\frac{C_{i+2}}{i+1} T^{i+1}}",
            }},
            { 96, new string[]{ "Prop = C_{1}T + \\frac{C_{2}T^{2}}{2} + C_{3}\\ln(T - C_{4})" }}
        };
        /// <summary>
        /// Fourteen plain-text descriptions, keyed 0 to 13, unlike the LaTeX in the other tables.
        /// Each string starts with its own key and " = ", and entries 1 to 11 add '\n' and a
        /// formula. As a trace of form 1 as written, C1=0.5 and Tr=0.25 give Tr^0.5=0.5 and
        /// (1-0.5)^2=0.25, so alpha = 1 + 0.5·0.25 = 1.125.
        /// </summary>
        public IReadOnlyDictionary<int, string> AlphaFormulation { get; } = new Dictionary<int, string>()
        {
            { 0 , "0 = Acentric Factor Formulation" },
            { 1 , "1 = Soave (1972)\nalpha = [1 + C1(1 - Tr^0.5)^2]" },
            { 2 , "2 = Peng-Robinson (1980)\nalpha = [C1 + C2(1 - Tr^C3)^2]" },
            { 3 , "3 = Soave (1979)\nalpha = 1 + (1 - Tr)[C1 + C2/Tr]" },
            { 4 , "4 = Boston-Mathias(1980)\nalpha = exp[C1(1 - Tr^C2]" },
            { 5 , "5 = Twu (1988)\nalpha = Tr^(2(C2-1))exp[C1(1 - Tr^(2C2)]" },
            { 6 , "6 = Twu-Bluck-Cunningham-Coon(1991)\nalpha = Tr^(C3(C2-1))exp[C1(1 - Tr^(C2C3)]" },
            { 7 , "7 = Alternative for form (04)\nalpha = exp[(2C1/(1 + C1))(1 - Tr^((C1+1)/2)]" },
            { 8 , "8 = Alternative for form (06)\nalpha = Tr^C3[exp[C1(1 - Tr^C2]]" },
            { 9 , "9 = Mathias-Copeman (1983)\nalpha = [1 + C1(1 - Tr^0.5) + C2(1 - Tr^0.5)^2 + C3(1 - Tr^0.5)^3]^2" },
            { 10, "10 = Mathias (1983)\nalpha = [1 + C1(1 - Tr^0.5) + C2(1 - Tr)(0.7 - Tr)]^2" },
            { 11, "11 = Melhem-Saini-Goodwin (1989)\nalpha = exp[C1(1 - Tr) + C2(1 - Tr^0.5)^2]" },
            { 12, "12 = RedlichKwong" },
            { 13, "13 = Generalized" }
        };

        /// <summary>
        /// Has the same 14 keys as AlphaFormulation. Each count equals the number of distinct C
        /// terms in that form's formula text: 0 for forms 0, 12 and 13, and at most 3, which
        /// matches the c_1 to c_3 alpha heading columns. Form 4 gives 2, so its c_3 column lies
        /// beyond the count.
        /// </summary>
        public IReadOnlyDictionary<int, int> AlphaCoeffCount { get; } = new Dictionary<int, int>()
        {
            { 0 , 0 },
            { 1 , 1 },
            { 2 , 3 },
            { 3 , 2 },
            { 4 , 2 },
            { 5 , 2 },
            { 6 , 3 },
            { 7 , 1 },
            { 8 , 3 },
            { 9 , 3 },
            { 10 , 2 },
            { 11 , 2 },
            { 12 , 0 },
            { 13 , 0 }
        };

        /// <summary>
        /// Thirteen entries with no DielectricCorrelation, so the indexer throws
        /// KeyNotFoundException for it even though that property is in CorrelationNumbers. Several
        /// properties share one prefix; the three heat capacities and latent heat all map to
        /// "ENTH_". Every prefix is four letters followed by an underscore.
        /// </summary>
        public IReadOnlyDictionary<CorrProperty, string> PrefixToTemperatureDependentPropertyUOM { get; } =
            new Dictionary<CorrProperty, string>()
            {
                {CorrProperty.VaporPressure, "PRES_"},
                {CorrProperty.LiquidDensity, "DENS_"},
                {CorrProperty.SolidDensity, "DENS_"},
                {CorrProperty.IdealGasHeatCapacity, "ENTH_"},
                {CorrProperty.LiquidHeatCapacity, "ENTH_"},
                {CorrProperty.SolidHeatCapacity, "ENTH_"},
                {CorrProperty.LatentHeat, "ENTH_"},
                {CorrProperty.LiquidThermalConductivity, "COND_"},
                {CorrProperty.VaporThermalConductivity, "COND_"},
                {CorrProperty.LiquidViscosity, "VISC_"},
                {CorrProperty.VaporViscosity, "VISC_"},
                {CorrProperty.SurfaceTension, "STEN_"},
                {CorrProperty.CharacteristicVolume, "VOLS_"}
            };
    }
}
