// Stand-in for the native entry points that the C++/CLI module of ZaldeLinTools calls
// through its Module1 class: the Windows calls (CoUninitialize, FreeLibrary), the native component
// list, and the prediction tool library (PDNFiles), which can't be had here. The prediction tool
// reports that it is not available.
using System;
using System.Runtime.InteropServices;
using ZaldeLinTools;
using ZaldeLinTools.WindowsAccessibility;

public static class Module1
{
    public const string PREDICTION_TOOL_NOT_AVAILABLE = "The property prediction tool is not available.";

    /// <summary>There is no COM here, so there is nothing to uninitialize.</summary>
    public static void CoUninitialize()
    {
    }

    /// <summary>No native library is ever loaded, so no handle is valid.</summary>
    public static unsafe int FreeLibrary(HINSTANCE__* hModule)
    {
        return 0;
    }

    public static unsafe CompList* NewCompList()
    {
        return (CompList*)Marshal.AllocHGlobal(sizeof(CompList));
    }

    public static unsafe void NativeDelCompList(CompList** list)
    {
        if (*list != null)
            Marshal.FreeHGlobal((IntPtr)(*list));
        *list = null;
    }

    /// <summary>The tool is not loaded, so it takes no resource folder; returns failure.</summary>
    public static unsafe int SetResourceDirPath(PredictionToolInterface* tool, sbyte* resourceDir)
    {
        return -1;
    }

    public static unsafe int NewComp(PredictionToolInterface* tool, int mode, sbyte* outCmpFile, sbyte* ocxDirPath)
    {
        throw new NotSupportedException(PREDICTION_TOOL_NOT_AVAILABLE);
    }

    public static unsafe int UpdateComp(PredictionToolInterface* tool, sbyte* inCmpFile, int mode, sbyte* outCmpFile, sbyte* ocxDirPath)
    {
        throw new NotSupportedException(PREDICTION_TOOL_NOT_AVAILABLE);
    }
}
