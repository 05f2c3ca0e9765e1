/*
 * Defines the numeric product codes as an enum nested in ZaldeLin and marked protected, so only
 * classes derived from ZaldeLin, such as Lic, can name them. Every member has an explicit int
 * value, so neither the order of declaration nor the grouping comments affect any number, and the
 * compiler does not check that two members differ. The codes fall into numeric bands, for example
 * 500–581, 1501–1668, 2400–2440 and 3000–3206. Lic.Id repeats some of these numbers as its own
 * literals and does not refer to this enum.
 */
using System.Diagnostics.CodeAnalysis;
using System.CodeDom.Compiler;

namespace LicensingConstants
{
    /// <summary>
    /// It declares no fields or methods of its own, only the nested enum, which derived classes
    /// reach through protected access.
    /// </summary>
    public class ZaldeLin
    {
        /// <summary>
        /// The underlying type is int because none is given. Casting a number that no member uses,
        /// such as (Code)203, still compiles, but Enum.IsDefined returns false for it.
        /// </summary>
        protected enum Code
        {
            /// <summary>
            /// Values are not listed in numeric order: the 200 band follows 581, and 900 is
            /// declared last. Find a number by searching for it, not by its position.
            /// </summary>
            PROD_ID_PC = 100,
            PROD_ID_P2 = 500,
            PROD_ID_P2POL = 501,
            PROD_ID_P2BAT = 502,
            PROD_ID_P2ELE = 503,
            PROD_ID_P2UAS = 504,
            PROD_ID_P2PFM = 505,
            PROD_ID_P2LIN = 506,
            PROD_ID_P2AMSIM = 507,
            PROD_ID_P2PEMFC = 508,
            PROD_ID_P2RATFR = 509,
            PROD_ID_P2BATFR = 510,
            PROD_ID_P2ELEC2 = 511,
            PROD_ID_LANGSECURITY = 512,
            PROD_ID_P2HFALKY = 571,
            PROD_ID_P2H2SO4ALKY = 572,
            PROD_ID_P2FCC = 573,
            PROD_ID_P2HYDROTREATER = 574,
            PROD_ID_P2LHYDROTREATER = 575,
            PROD_ID_P2HYDROCRACKER = 576,
            PROD_ID_P2REFORMER = 577,
            PROD_ID_P2VISBREAKING = 578,
            PROD_ID_P2DECOKER = 579,
            PROD_ID_P2ISOMERIZATION = 580,
            PROD_ID_RHDS = 581,
            /*Peitro Pressure Series*/
            PROD_ID_PP = 200,
            /// <summary>
            /// This band runs 200, 201, 202, 204, 205 and 207. The numbers 203 and 206 are
            /// unassigned, so a lookup of either finds no member.
            /// </summary>
            PROD_ID_OLGA2 = 201,
            PROD_ID_PPTAC = 202,
            PROD_ID_PPTTC = 204,
            PROD_ID_PPOPT = 205,
            PROD_ID_OLGA3 = 207,
            /// <summary>
            /// Shares the value 207 with the member above, so the two compare equal. Enum.ToString
            /// or Enum.GetName on 207 returns only one of the two names, with no guarantee which,
            /// so code that maps numbers back to names cannot tell them apart.
            /// </summary>
            PROD_ID_PPOLG3 = 207,
            /*End Pressure Pro Series*/
            PROD_ID_HX = 800,
            PROD_ID_HXHTR = 801,
            PROD_ID_HXHTF = 802,
            PROD_ID_DC = 700,
            /* Refining module - on-line & desktop */
            PROD_ID_RM_ONLINE = 1501,
            PROD_ID_RM_OFFLINE = 1502,
            PROD_ID_RM_RTS = 1503,
            PROD_ID_RM_LP_UPDATE_MGR = 1520,
            PROD_ID_RM_PHD = 1521,
            PROD_ID_RM_PI = 1522,
            /*On-prem Analytics support code*/
            PROD_ID_RM_ANALYTICS = 1540,
            PROD_ID_PY_GATEWAY_ONLINE = 1541,
            /*Support codes for online refining simulation models*/
            PROD_ID_RM_SPYRO = 1551,
            PROD_ID_RM_SPYRO_FEED = 1552,
            PROD_ID_RM_FCCSIM = 1553,
            PROD_ID_RM_HCRSIM = 1554,
            PROD_ID_RM_REFSIM = 1555,
            PROD_ID_RM_N_HTR_SIM = 1556,
            PROD_ID_RM_D_HTR_SIM = 1557,
            PROD_ID_RM_VGO_HTR_SIM = 1558,
            PROD_ID_RM_ISOPAR_SIM = 1559,
            PROD_ID_RM_THDA_SIM = 1560,
            PROD_ID_RM_ALK_SIM = 1561,
            PROD_ID_RM_DC_SIM = 1562,
            /*FCC Simulator License Information*/
            PROD_ID_SIM_HF_ALKY = 1571,
            PROD_ID_SIM_H2SO4_ALKY = 1572,
            PROD_ID_SIM_FCC = 1573,
            PROD_ID_SIM_HYDROTREATER = 1574,
            PROD_ID_SIM_LUBES_HYDROTREATER = 1575,
            PROD_ID_SIM_HYDROCRACKER = 1576,
            PROD_ID_SIM_REFORMER = 1577,
            PROD_ID_SIM_VISBREAKING = 1578,
            PROD_ID_SIM_DCOKER = 1579,
            PROD_ID_SIM_ISOMERIZATION = 1580,
            PROD_ID_RESID_HYDROTREATER = 1581,
            PROD_ID_SIM_AROM_THDA = 1586,
            PROD_ID_SIM_AROM_ISOM = 1587,
            PROD_ID_SIM_AROM_DPTRANS_ALKY = 1588,
            PROD_ID_SIM_GASIFIER = 1591,

            /// <summary>
            /// The codes jump from 1591 to 1611, and within 1581–1591 the numbers 1582–1585 and
            /// 1589–1590 are unassigned.
            /// </summary>
            PROD_ID_SIM_PRIMARY_REFORMING = 1611,
            PROD_ID_SIM_SECONDARY_REFORMING = 1612,
            PROD_ID_SIM_HIGH_TEMP_SHIFT = 1613,
            PROD_ID_SIM_LOW_TEMP_SHIFT = 1614,
            PROD_ID_SIM_METHANATION = 1615,
            PROD_ID_SIM_AMMONIA_CONVERTER = 1616,

            /// <summary>
            /// In this group the online and offline variants do not alternate by number: 1661 pairs
            /// with 1666, 1662 with 1664 and 1663 with 1665, and 1667–1668 have neither suffix.
            /// </summary>
            PROD_ID_SIM_RESIDHYDROTREATER_OFL = 1661,
            PROD_ID_SIM_COAL_GASIFICATION_ONL = 1662,
            PROD_ID_SIM_METHANOL_SYNTHESIS_ONL = 1663,
            PROD_ID_SIM_COAL_GASIFICATION_OFL = 1664,
            PROD_ID_SIM_METHANOL_SYNTHESIS_OFL = 1665,
            PROD_ID_SIM_RESIDHYDROTREATER_ONL = 1666,

            PROD_ID_SIM_COAL_GASIFICATION = 1667,
            PROD_ID_SIM_METHANOL_SYNTHESIS = 1668,

            /* SIMCENTRAL */
            PROD_ID_IP = 400,
            /// <summary>
            /// Lic.Id.PROD_ID_VSFLW holds the same number as a separate literal, so changing one
            /// does not change the other.
            /// </summary>
            PROD_ID_VSFLW = 1200,

            /*OTS Engines*/
            PROD_ID_OTSENGINES = 2400,

            /*DYNSIM*/
            PROD_ID_DYNSIM = 2401,
            /// <summary>
            /// From 2401 on, the numbers rise by one, except that 2405 and 2439 are skipped.
            /// </summary>
            PROD_ID_FSIM_PLUS = 2402,
            PROD_ID_TRISIM_PLUS = 2403,
            PROD_ID_DYNSIM_POWER = 2404,
            PROD_ID_FSIM_LITE = 2406,
            PROD_ID_FSIM_STD = 2407,
            PROD_ID_FSIM_EXTRA = 2408,
            PROD_ID_FSIM_RUNTIME = 2409,
            PROD_ID_BRIDGE = 2410,
            PROD_ID_HYSYS_DYNAMICS = 2411,
            PROD_ID_INDISS = 2412,
            PROD_ID_DELTA_V_SIMULATEPRO = 2413,
            PROD_ID_DYNSIM_RUNTIME = 2414,
            PROD_ID_DYNSIM_POWER_RUNTIME = 2415,
            PROD_ID_ABSIM = 2416,
            PROD_ID_IDEAS = 2417,
            PROD_ID_EXPERT_TUTOR = 2418,
            PROD_ID_TDCSIM = 2419,
            PROD_ID_CHECKOUT = 2420,
            /* DYNSIM OPTIONS FOR PRO/II*/
            PROD_ID_SCP270 = 2421,
            PROD_ID_OPC_DA = 2422,
            PROD_ID_OPC_UA = 2423,
            PROD_ID_SCP280 = 2424,
            PROD_ID_OLGA_LINK = 2425,
            PROD_ID_CCC_ENGINE_LINK = 2426,
            PROD_ID_PLC1 = 2427,
            PROD_ID_DYNSIM_LITE = 2428,
            PROD_ID_DYNSIM_WEBAPI = 2429,
            PROD_ID_SIMGENICSENGINE = 2430,//VNN-5781
            PROD_ID_IDCS = 2431,//RDM-2354
            PROD_ID_SCORE_LINK = 2432,//RDM-2354
            PROD_ID_MELNOVO_SYS_PLAT_SIM = 2433,//JIRA-7122
            PROD_ID_MELNOVO_HISTORIAN_SIM = 2434, //JIRA-7136
            PROD_ID_SIM_SYNC_ENGINE = 2435,//RDM-2322
            PROD_ID_LOGIC_VALIDATOR = 2436,//RDM-3505
            PROD_ID_APS_ENGINE_LINK = 2437,
            PROD_ID_PDL_ENGINE = 2438,
            PROD_ID_EAE_SIM = 2440,

            /*P2DS Transient*/
            PROD_ID_P2DS_TRNS = 2500,
            /*P2RM Transient*/
            PROD_ID_P2RM_TRNS = 2501,
            /*Simcentral for Manufacturing DWB*/
            PROD_ID_S4M_DWB = 2502,
            PROD_ID_S4M_UWB = 2503,

            /*Online Cost Estimator*/
            PROD_ID_COST_ESTIMATING = 2504,

            /*RTO Engine Links*/
            PROD_ID_ARPM_ONLINE = 2201,
            PROD_ID_ARPM_OFFLINE = 2202,
            PROD_ID_ARPM_RTS = 2203,

            /* Configurable Framework */
            PROD_ID_CF_BASIC = 2600,
            PROD_ID_CF_ADMIN = 2601,
            PROD_ID_CF_BUNDLE = 2602,

            PROD_ID_CF_PID = 2603,
            PROD_ID_CF_CM = 2604,
            PROD_ID_CF_PEM = 2605,

            /* PAS */
            C3_PAS_OFFLINE = 2300,
            C3_RTS_ONLINE = 2310,
            C3_RTS_LITE = 2311,
            C3_RTS_ULTRA_LITE = 2312,
            C3_RTS_LIMITED = 2313,
            C3_RTS_OPC = 2330,
            C3_RTS_REMOTE_C = 2340,
            C3_RTS_IA_BRIDGE = 2350,

            WEB_ACC_MNTR_200 = 2361,
            WEB_ACC_MNTR_500 = 2362,
            WEB_ACC_MNTR_2000 = 2363,
            WEB_ACC_MNTR_5000 = 2364,

            PROD_ID_PROCESS_Online = 2701,
            PROD_ID_PROCESS_Offline = 2702,
            PROD_ID_PROCESS_RTS = 2703,
            PROD_ID_Utilities_Online = 2801,
            PROD_ID_Utilities_Offline = 2802,
            PROD_ID_Utilities_RTS = 2803,
            PROD_ID_MBM_Online = 2901,
            PROD_ID_MBM_Offline = 2902,
            PROD_ID_MBM_RTS = 2903,

            /* HPSim and LHA products */
            PROD_ID_SIMCENTRAL = 3000, //VNN-463
            /// <summary>
            /// Lic.Id repeats 3000–3010 member for member, with the same names and values. The two
            /// enums are still separate types, so moving a value from one to the other needs a cast
            /// through int.
            /// </summary>
            PROD_ID_COOLING_WATER_LIBRARY = 3001,//VNN-325:Cooling Water Library
            PROD_ID_FLARE_LIBRARY = 3002,//VNN-326:Flare Library
            PROD_ID_STEAM_LIBRARY = 3003,//VNN-327:Steam Library
            PROD_ID_PROCESS_LIBRARY = 3004,//VNN-328:Process Library
            PROD_ID_DYNAMIC_MODULE = 3005,//VNN-329:Dynamic Module
            PROD_ID_MODEL_WRITING_MODULE = 3006,//VNN-330:Model Writing Module
            PROD_ID_USER_INTERFACE = 3007,//VNN-331:User Interface
            PROD_ID_RENEW_AND_UTILITIES = 3008,//VNN-332:Renew And Utilities
            PROD_ID_ONLINE_RUNTIME = 3009,//VNN-333:Online Runtime
            PROD_ID_REAL_TIME_SYSTEM = 3010,//VNN-334:Real Time System

            /* ThermoTool */
            PROD_ID_THERMO_TOOL = 3100,

            /* APA */
            PROD_ID_APA = 3200,
            PROD_ID_APA_ADDITIONAL_USER = 3201,
            PROD_ID_APA_500_STREAMS = 3202,
            PROD_ID_APA_1000_STREAMS = 3203,
            PROD_ID_APA_4000_STREAMS = 3204,
            PROD_ID_APA_8000_STREAMS = 3205,
            PROD_ID_APA_8000UP_STREAMS = 3206,

            /// <summary>
            /// Declared after the 3000 band even though its value is lower. The highest value in
            /// the whole enum is 3206, well below the limit given in the note that follows.
            /// </summary>
            PROD_ID_P2KW = 1900,
            PROD_ID_DCKW = 900,

            /*** Prod IDs must remain below 8999 to avoid adjacent key calculation issues ***/
            /*** Prod IDs 9000+ are reserved for the calculated codes ***/
        };
    }
}
