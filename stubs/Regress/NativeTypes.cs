// Stand-in for the native regression engine (Regress library, pRGLib) that RGAccessWrapper
// (ZaldeLinTools) drives: the opaque engine objects and the data-set variable ids the wrapper names.
namespace Regress
{
    /// <summary>Native regression server object (opaque).</summary>
    public struct RGServer { }

    /// <summary>Native regression object factory (opaque).</summary>
    public struct Factory { }

    /// <summary>Data-set variable ids named by the wrapper.</summary>
    public enum e_DSVARS
    {
        DSVAR_RID_TC, DSVAR_RID_PC, DSVAR_RID_ZC
    }
}
