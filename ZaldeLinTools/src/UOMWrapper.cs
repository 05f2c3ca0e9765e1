/*
 * Wraps a units-of-measure server: every conversion, display, validation and slate call is passed
 * unchanged to the server object read when the wrapper is built, and its result is returned as is.
 * getMasterSlateNames is the only member answered here, from a fixed list. Disposal does not touch
 * the server. Dispose(true) reaches Cleanup, which calls Module1.CoUninitialize.
 */
using System;
using System.Collections;
using ZaldeLinTools;

/// <summary>
/// Each Dispose call runs CoUninitialize once.
/// </summary>
public class UOMWrapper : IDisposable
{
    /// <summary>
    /// Read once per wrapper, when it is constructed; every forwarding method below goes through
    /// this reference.
    /// </summary>
    private readonly UOMServer.UomServer uomServer = UOMServer.UomServer.Instance;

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

    public double convert(double inVal, string uomClass, string inUnit, string outUnit)
    {
        // No checks are made here: class and unit names go straight to the server, so whatever it
        // does with an unknown unit reaches the caller.
        return uomServer.convert(inVal, uomClass, inUnit, outUnit);
    }

    public double[] convertArray(double[] inVal, string uomClass, string inUnit, string outUnit)
    {
        return uomServer.convertArray(inVal, uomClass, inUnit, outUnit);
    }

    public string getDisplay(string uomClass, string uomSpec, string format)
    {
        return uomServer.getDisplay(uomClass, uomSpec, format);
    }

    public bool IsValidUOMUnit(string uomClass, string uomUnit)
    {
        return uomServer.IsValidUOMUnit(uomClass, uomUnit);
    }

    public ArrayList getSlateUomValues(string slateName, string[] uomClassNames)
    {
        return uomServer.getSlateUomValues(slateName, uomClassNames);
    }

    public bool saveSlateDetails(string slateName, string[] uomClassNames, string[] uomNames)
    {
        return uomServer.saveSlateDetails(slateName, uomClassNames, uomNames);
    }

    public bool addNewSlate(string slateName, string parentSlate)
    {
        return uomServer.addNewSlate(slateName, parentSlate);
    }

    public bool copySlate(string fromSlate, string toSlate)
    {
        return uomServer.copySlate(fromSlate, toSlate);
    }

    public bool renameSlate(string fromSlate, string toSlate)
    {
        return uomServer.renameSlate(fromSlate, toSlate);
    }

    public bool deleteSlate(string slateName)
    {
        return uomServer.deleteSlate(slateName);
    }

    public string getParentSlate(string slateName)
    {
        return uomServer.getParentSlate(slateName);
    }

    public string getRootSlate(string slateName)
    {
        return uomServer.getRootSlate(slateName);
    }

    /// <summary>
    /// Frees all unmanaged resources
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        // A call with false does nothing, so COM stays initialized on that path.
        if (disposing)
        {
            Cleanup();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        // Cleanup has already run, so the runtime is told not to finalize this object.
        GC.SuppressFinalize(this);
    }
}
