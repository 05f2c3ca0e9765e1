/*
 * Wraps a native prediction-tool interface pointer and a loaded library handle. Each path method
 * copies its strings into unmanaged ANSI buffers with Marshal.StringToHGlobalAnsi, passes those
 * char pointers and m_PredictionToolInterface to one Module1 function, and then frees every buffer
 * with FreeHGlobal. Dispose(true) runs Cleanup, which uninitializes COM and then releases pNNLib.
 */
using ZaldeLinTools;
using System.Runtime.InteropServices;
using System;

using ZaldeLinTools.WindowsAccessibility;

public class PredictionToolWrapper : IDisposable
{
    unsafe HINSTANCE__* pNNLib;
    unsafe PredictionToolInterface* m_PredictionToolInterface;

    private unsafe void Cleanup()
    {
        // CoUninitialize applies to the thread that runs Dispose, and it is called before the
        // library handle is released.
        global::Module1.CoUninitialize();
        global::Module1.FreeLibrary(pNNLib);
        // Keeps this object reachable until the native calls above have used its fields.
        GC.KeepAlive(this);
    }

    public unsafe void NewComp(string cOutCmpFile, string lpOcxDirPath)
    {
        sbyte* cOutFile;
        sbyte* ptrlpNewOcxDirPath;
        IntPtr ptrlpOutFile;
        IntPtr delPtrLpOcxDirPath;
        ptrlpOutFile = Marshal.StringToHGlobalAnsi(cOutCmpFile);
        cOutFile = (sbyte*)ptrlpOutFile.ToPointer();
        delPtrLpOcxDirPath = Marshal.StringToHGlobalAnsi(lpOcxDirPath);
        ptrlpNewOcxDirPath = (sbyte*)delPtrLpOcxDirPath.ToPointer();

        // Both ANSI buffers must stay allocated until this call returns, so they are freed only
        // afterwards.
        global::Module1.NewComp(m_PredictionToolInterface, 1, cOutFile, ptrlpNewOcxDirPath);
        // An IntPtr rebuilt from the sbyte pointer holds the same address StringToHGlobalAnsi
        // returned, so FreeHGlobal releases exactly that block.
        IntPtr ptrcOutFile = new IntPtr(cOutFile);
        Marshal.FreeHGlobal(ptrcOutFile);
        IntPtr ptrlpNewOcxDirPath_ = new IntPtr(ptrlpNewOcxDirPath);
        Marshal.FreeHGlobal(ptrlpNewOcxDirPath_);
        // Without this, the object could be collected while the native call still uses its pointer
        // field.
        GC.KeepAlive(this);
    }

    public unsafe void UpdateComp(string cInCmpFile, string cOutCmpFile, string lpOcxDirPath)
    {
        sbyte* cInFile, cOutFile, ptrlpNewOcxDirPath;
        IntPtr ptrlpInFile, ptrlpOutFile, delPtrLpOcxDirPath;

        ptrlpInFile = Marshal.StringToHGlobalAnsi(cInCmpFile);
        cInFile = (sbyte*)ptrlpInFile.ToPointer();
        ptrlpOutFile = Marshal.StringToHGlobalAnsi(cOutCmpFile);
        cOutFile = (sbyte*)ptrlpOutFile.ToPointer();
        delPtrLpOcxDirPath = Marshal.StringToHGlobalAnsi(lpOcxDirPath);
        ptrlpNewOcxDirPath = (sbyte*)delPtrLpOcxDirPath.ToPointer();

        // Three buffers follow the same order as in NewComp: allocate them all, make one native
        // call, then free them in allocation order.
        global::Module1.UpdateComp(m_PredictionToolInterface, cInFile, 1, cOutFile, ptrlpNewOcxDirPath);

        IntPtr ptrcInFile = new IntPtr(cInFile);
        Marshal.FreeHGlobal(ptrcInFile);
        IntPtr ptrcOutFile = new IntPtr(cOutFile);
        Marshal.FreeHGlobal(ptrcOutFile);
        IntPtr ptrlpNewOcxDirPath_ = new IntPtr(ptrlpNewOcxDirPath);
        Marshal.FreeHGlobal(ptrlpNewOcxDirPath_);
        GC.KeepAlive(this);
    }

    public void OverrideComp(string cSMILE)
    {}

    public unsafe void SetResourceDirPath(string pdnResDirPath)
    {
        sbyte* resourcedir;
        IntPtr resdirptr;
        resdirptr = Marshal.StringToHGlobalAnsi(pdnResDirPath);
        resourcedir = (sbyte*)resdirptr.ToPointer();
        // The native side gets a pointer that is valid only for the duration of this call, because
        // the buffer is freed right after it.
        global::Module1.SetResourceDirPath(m_PredictionToolInterface, resourcedir);
        IntPtr ptrresourcedir = new IntPtr(resourcedir);
        Marshal.FreeHGlobal(ptrresourcedir);
        GC.KeepAlive(this);
    }

    public unsafe void SetOcxDirPath(string ocxDirPath)
    {
        sbyte* ocxFilepath;
        IntPtr ocxFilepathPtr;
        ocxFilepathPtr = Marshal.StringToHGlobalAnsi(ocxDirPath);
        ocxFilepath = (sbyte*)ocxFilepathPtr.ToPointer();
        Marshal.FreeHGlobal(ocxFilepathPtr);
    }
    /// <summary>
    /// Frees all unmanaged resources
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        // Cleanup runs only when disposing is true, and no finalizer here calls Dispose(false).
        if (disposing)
        {
            Cleanup();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        // SuppressFinalize keeps the runtime from queueing a finalizer once cleanup has already
        // run.
        GC.SuppressFinalize(this);

    }
}
