/*
 * Holds the string key names for case, calculation and scenario records, along with raw pointers
 * to native regression and thermo objects and library handles. Its methods are independent lookups
 * and setters: getMTCorrPropFromLM translates an LM correlation index into a Modular_Thermo
 * component-data id, isRegressVarForGUIDisplay sorts regression variables into two groups, and
 * SetCalcTDepPropFlag records a flag. Dispose follows the usual disposing pattern, but its Cleanup
 * has an empty body.
 */
using System;

using ZaldeLinTools.WindowsAccessibility;
using ZaldeLinTools;


public partial class RGAccessWrapper : IDisposable
{

    /// <summary>
    /// The keys are public static fields, not const or readonly, so assigning one changes it for
    /// every user of the class in the process.
    /// </summary>
    public static string RG_CASE_NAME = "CaseName";
    public static string RG_CASE_PROJ_NM = "ProjName";
    public static string RG_CASE_PROB_DESC = "ProbDesc";
    public static string RG_CASE_DESC = "Desc";
    public static string RG_CASE_USER_NM = "UserName";
    public static string RG_CASE_UOM_SYSTEM = "UomSystem";
    public static string RG_CASE_UOM_PREF = "UomPref";
    public static string RG_CASE_UOM_CREATE_DT = "Uomcreation";
    public static string RG_CASE_UOM_MODIFY_DT = "Uommodify";
    public static string TC = "TC";
    public static string PC = "PC";
    public static string NBP = "NBP";
    public static string MW = "MW";

    /// <summary>
    /// Holds the same text as RG_SCEN_DESCKEY, so calculation and scenario descriptions use one
    /// identical key string.
    /// </summary>
    public static string RG_CALC_DESCKEY = "DescFields";
    public static string RG_CALC_NAME = "CalcName";

    public static string RG_SCEN_NAME = "ScenarioName";
    public static string RG_SCEN_DESCKEY = "DescFields";
    public static string RG_SCEN_DATASETS = "DataSets";
    public static string RG_SCEN_CALCOPT = "CalcOpt";
    public static string RG_SCEN_PARAMS = "RegParams";
    public static string RG_SCEN_INIT_VALUES = "InitialValues";
    public static string RG_SCEN_FINAL_VALUES = "FinalValues";
    public static string RG_SCEN_LO_BOUND = "LoBound";
    public static string RG_SCEN_UP_BOUND = "UpBound";
    public static string RG_SCEN_FIXED_FLAGS = "FixedFlags";


    unsafe Regress.RGServer* RGS;
    unsafe MTServer* MTS;
    unsafe HINSTANCE__* pMTLib;
    unsafe HINSTANCE__* pRGLib;
    unsafe Regress.Factory* rgFactory = null;

    /// <summary>
    /// Stays false until SetCalcTDepPropFlag sets it.
    /// </summary>
    bool m_isDerivative = false;

    unsafe Modular_Thermo.Component* ptrC = null;

    private void Cleanup()
    {
    }

    public int GetMaxLength()
    {
        // Always returns the constant 21, and no instance state affects it.
        int iMaxLen = 21;
        return iMaxLen;
    }


    public Modular_Thermo.e_compdata getMTCorrPropFromLM(int LMCorrIdx)
    {
        // Starts as -1 cast to the enum, and it is returned unchanged for any index that has no
        // assigning case.
        Modular_Thermo.e_compdata corr = (Modular_Thermo.e_compdata)(-1);
        // The int is cast without a range check, so a value outside the enum just falls through
        // the switch, giving (e_compdata)(-1).
        ILMPureComp.e_correlationIndex correlation = (ILMPureComp.e_correlationIndex)LMCorrIdx;
        switch (correlation)
        {
            // Each of the twelve assigning cases gives a different target, so no two LM indexes
            // map to the same component-data id.
            case ILMPureComp.e_correlationIndex.API_ethalpy_liq:
                corr = Modular_Thermo.e_compdata.CID_DHAPI;
                break;
            case ILMPureComp.e_correlationIndex.API_idealcp_liq:
                corr = Modular_Thermo.e_compdata.CID_CPPIG;
                break;
            case ILMPureComp.e_correlationIndex.API_kvis_liq:
                corr = Modular_Thermo.e_compdata.CID_VSMPH;
                break;
            case ILMPureComp.e_correlationIndex.API_liqdens:
                corr = Modular_Thermo.e_compdata.CID_VMXPH;
                break;
            case ILMPureComp.e_correlationIndex.API_lpg_ethalpy_liq:
                corr = Modular_Thermo.e_compdata.CID_DHALPG;
                break;
            case ILMPureComp.e_correlationIndex.API_lpg_liqdens:
                corr = Modular_Thermo.e_compdata.CID_VMLPH;
                break;
            case ILMPureComp.e_correlationIndex.API_realgasdensity:
                corr = Modular_Thermo.e_compdata.CID_VMVRKA;
                break;
            case ILMPureComp.e_correlationIndex.Aly_API_ethalpy_liq:
                corr = Modular_Thermo.e_compdata.CID_DHACVL;
                break;
            case ILMPureComp.e_correlationIndex.Aly_API_ethalpy_vap:
                corr = Modular_Thermo.e_compdata.CID_DHACVV;
                break;
            case ILMPureComp.e_correlationIndex.Aly_API_sliqpres:
                corr = Modular_Thermo.e_compdata.CID_PSACVL;
                break;
            // This index has a case but assigns nothing, so it returns -1 just like an unlisted
            // index.
            case ILMPureComp.e_correlationIndex.Aly_API_soudpres:
                break;
            case ILMPureComp.e_correlationIndex.API_kliq:
                corr = Modular_Thermo.e_compdata.CID_LQCPH;
                break;
            case ILMPureComp.e_correlationIndex.API_kvap:
                corr = Modular_Thermo.e_compdata.CID_VCVSTAR;
                break;
        }
        return corr;
    }


    public void SetCalcTDepPropFlag(bool isDerivative)
    {
        // Only stores the flag, replacing any earlier value.
        m_isDerivative = isDerivative;
    }

    /// <summary>
    /// This returns true only if the variable has a composite in Modular 
    /// thermo.Else regression has complete control of variable
    /// </summary>
    private bool isRegressVarForGUIDisplay(Regress.e_DSVARS resVars)
    {
        // Starts false, and only the three critical-property cases below keep it false.
        bool isRegressVar = false;
        switch (resVars)
        {
            // For example, DSVAR_RID_TC returns false, while any other value returns true,
            // including an int cast outside the enum.
            case Regress.e_DSVARS.DSVAR_RID_TC:
                break;
            case Regress.e_DSVARS.DSVAR_RID_PC:
                break;
            case Regress.e_DSVARS.DSVAR_RID_ZC:
                break;
            default:
                isRegressVar = true;
                break;
        }

        return isRegressVar;
    }

    /// <summary>
    /// Frees all unmanaged resources
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        // Cleanup runs only on the disposing path, and its body is empty, so disposal frees
        // nothing from the native pointer fields.
        if (disposing)
        {
            Cleanup();
        }
    }

    public void Dispose()
    {
        // Passes true so that Cleanup runs, then suppresses finalization for this instance.
        Dispose(true);
        GC.SuppressFinalize(this);
    }

}
