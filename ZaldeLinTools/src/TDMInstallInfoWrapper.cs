using System;
using ZaldeLinTools;

using ZaldeLinTools.WindowsAccessibility;

public class TDMInstallInfoWrapper : IDisposable
{
    public TDMInstallInfoWrapper()
    { }
    private void Cleanup()
    {
    }
    public string GetTDMRootRegKey()
    {
        string TDMRootRegKey = "Software\\ZaldeLin\\TDM";
        return TDMRootRegKey;
    }
    /// <summary>
    /// Uses the same numbers as GetTDMMajorVersion and GetTDMMinorVersion. For example, 5 and 0
    /// give Software\ZaldeLin\TDM\5.0, so change all three together.
    /// </summary>
    public string GetTDMCurrVerRegKey()
    {
        string TDMCurrVerRegKey = "Software\\ZaldeLin\\TDM";
        int majorVer = 5;
        TDMCurrVerRegKey = "Software\\ZaldeLin\\TDM" + "\\" + majorVer.ToString() + ".";
        int minorVer = 0;
        TDMCurrVerRegKey = TDMCurrVerRegKey + minorVer.ToString();
        return TDMCurrVerRegKey;
    }

    public short GetTDMMajorVersion()
    {

        short majorVer = 5;
        return majorVer;
    }
    public short GetTDMMinorVersion()
    {
        short minorVer = 0;
        return minorVer;
    }
    public string GetVCVersionInfo()
    {
        string vcVer = "";
        vcVer = "VC160";
        string vcVersion = vcVer;
        return vcVersion;
    }
    /// <summary>
    /// The folder this assembly was loaded from, which holds the TDM binaries.
    /// </summary>
    public string GetBinPath()
    {
        return System.IO.Path.GetDirectoryName(typeof(TDMInstallInfoWrapper).Assembly.Location);
    }
    /// <summary>
    /// Always returns false.
    /// </summary>
    public bool IsTDMBinPathLookUpFromRegistry()
    {
        bool flag = false;
        return flag;
    }
    /// <summary>
    /// Frees all unmanaged resources
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            Cleanup();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);

    }
}
