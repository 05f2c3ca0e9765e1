// Stand-in for the native headers that the C++/CLI wrapper assembly ZaldeLinTools was
// compiled against: the opaque native objects its wrappers hold pointers to, and the enumerations
// of the Modular_Thermo, LM and regression libraries that its data maps name. The native objects
// carry no state here; the wrappers keep their pointers null.

namespace ZaldeLinTools
{
    /// <summary>Native Modular_Thermo server object (opaque).</summary>
    public struct MTServer { }

    /// <summary>Native prediction tool object (opaque); see Module1 for its entry points.</summary>
    public struct PredictionToolInterface { }

    /// <summary>Native component list object (opaque).</summary>
    public struct CompList { }
}

namespace ZaldeLinTools.WindowsAccessibility
{
    /// <summary>Windows module handle, as returned by LoadLibrary (opaque).</summary>
    public struct HINSTANCE__ { }
}

namespace Modular_Thermo
{
    /// <summary>Native Modular_Thermo component object (opaque).</summary>
    public struct Component { }

    /// <summary>Modular_Thermo component-data identifiers named by the wrappers.</summary>
    public enum e_compdata
    {
        CID_DHAPI, CID_CPPIG, CID_VSMPH, CID_VMXPH, CID_DHALPG, CID_VMLPH, CID_VMVRKA,
        CID_DHACVL, CID_DHACVV, CID_PSACVL, CID_LQCPH, CID_VCVSTAR
    }
}

namespace ILMPureComp
{
    /// <summary>LM pure-component correlation indexes named by the wrappers.</summary>
    public enum e_correlationIndex
    {
        API_ethalpy_liq, API_idealcp_liq, API_kvis_liq, API_liqdens, API_lpg_ethalpy_liq,
        API_lpg_liqdens, API_realgasdensity, Aly_API_ethalpy_liq, Aly_API_ethalpy_vap,
        Aly_API_sliqpres, Aly_API_soudpres, API_kliq, API_kvap
    }
}
