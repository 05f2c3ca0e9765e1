using System;
using System.Collections;
using ZaldeLinTools;

/// <summary>
/// Each Dispose call runs CoUninitialize once.
/// </summary>
public class UOMWrapper : IDisposable
{
    void Cleanup()
    {
        global::Module1.CoUninitialize();
    }


    /// <summary>
    /// Builds a new list on every call, so callers may change it. The order is English, Metric, SI.
    /// </summary>
    public ArrayList getMasterSlateNames()
    {
        ArrayList conditions = null;
        conditions = null;
        conditions = new ArrayList();

        conditions.Add("English");
        conditions.Add("Metric");
        conditions.Add("SI");
        return conditions;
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
