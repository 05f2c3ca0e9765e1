// Stand-in for the native headers of the LM component library (LibMaint, LibFile, LibSearch,
// ILMBankDef, Key) and of the thermo servers (MTServer, MTGUI, Modular_Flash, Modular_Thermo) that
// the C++/CLI LMAccessWrapper (RemoteTDM) was compiled against. The native objects are opaque:
// the wrapper's LibMaint and LibFile pointers are handles to the library store's open libraries
// (see LMAccessWrapper), and its thermo server pointers stay null.

/// <summary>Native library maintenance object (opaque).</summary>
public struct LibMaint { }

/// <summary>Native library file object (opaque).</summary>
public struct LibFile
{
    /// <summary>Outcome of opening a library file.</summary>
    public enum openErrors { NO_ERROR, OPEN_FAILED }
}

/// <summary>Native library search object (opaque).</summary>
public struct LibSearch { }

/// <summary>Native bank definition of a library transaction (opaque).</summary>
public struct ILMBankDef { }

/// <summary>Native bank key (opaque).</summary>
public struct Key { }

/// <summary>Native Modular_Thermo server object (opaque).</summary>
public struct MTServer { }

/// <summary>Native thermo GUI helper object (opaque).</summary>
public struct MTGUI { }

/// <summary>Windows module handle, as returned by LoadLibrary (opaque).</summary>
public struct HINSTANCE__ { }

/// <summary>Windows GUID as the native code holds it (opaque).</summary>
public struct _GUID { }

namespace Modular_Flash
{
    /// <summary>Native flash server object (opaque).</summary>
    public struct MFServer { }
}

namespace Modular_Thermo
{
    /// <summary>Native Modular_Thermo object factory (opaque).</summary>
    public struct Factory { }
}
