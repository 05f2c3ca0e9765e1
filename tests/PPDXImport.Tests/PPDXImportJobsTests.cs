using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using TDMAccess;
using Xunit;

// The import keeps its state in statics, as the one-shot program does, so these run one after another.
public class PPDXImportJobsTests : IDisposable
{
    private readonly string bin = AppDomain.CurrentDomain.BaseDirectory;
    private readonly string dir = Path.Combine(Path.GetTempPath(), "PPDXImportTests-" + Guid.NewGuid().ToString("N"));

    public PPDXImportJobsTests()
    {
        Directory.CreateDirectory(Path.Combine(dir, "out"));
    }

    public void Dispose()
    {
        if (LMDataAccess._instance != null)
            LMDataAccess._instance.releaseLib();
        Directory.Delete(dir, true);
    }

    private static TempDepCompData TempDep(LMDataAccess lib, string comp, TempDepCompData.CorrelationIndex corr)
    {
        lib.getPureComponentData("BASE", "PURECOMP", (int)PureComponentData.PureCompDataType.TEMPDEP, (int)corr, comp, out object data);
        return (TempDepCompData)data;
    }

    private static double[] Coeffs(TempDepCompData data)
    {
        return Enumerable.Range(0, (int)data.NUMCOEFFS).Select(i => double.Parse(data[i].ToString("G10"))).ToArray();
    }

    [Fact]
    public void ImportWritesComponentsCorrelationsAndBinaryBankAndReportsWhatItSkips()
    {
        // Data/sample.ikc: methane (a system component) and a user solvent, their constants, a
        // vapour pressure, an ideal-gas heat capacity, a liquid density, a latent heat, a liquid
        // viscosity whose VIS1 function the import does not map, and an NRTL bank.
        File.Copy(Path.Combine(bin, "Data", "sample.ikc"), Path.Combine(dir, "sample.ikc"));
        StringWriter console = new StringWriter();
        Assert.True(PPDXImport.ImportPPDXFile.Import(Path.Combine(dir, "sample"), Path.Combine(dir, "out"), console), console.ToString());

        LMDataAccess lib = LMDataAccess.instance(Path.Combine(dir, "out", "sample.lb1"), (int)LMDataAccess.OPENMODE.ReadOnly);
        ArrayList names = lib.getComponents("", "BASE", "PURECOMP", false, out ArrayList alias, out ArrayList formula);
        Assert.Equal(new[] { "METHANE", "MY SOLVENT" }, names.Cast<string>());
        Assert.Equal(9, lib.getCompID("", "METHANE"));
        Assert.Equal(9, lib.getCompID("", "C1"));

        // Constants in the library's units: -82.59 C and 45.99 bar.
        lib.getPureComponentData("BASE", "PURECOMP", (int)PureComponentData.PureCompDataType.CRITICAL, "METHANE", out object critical);
        Assert.Equal(new[] { 190.56, 4599.0 }, new[] { Math.Round(((CriticalCompData)critical).TC, 6), ((CriticalCompData)critical).PC });

        // EXANTOINE with no temperature shift: the extended Kirchhoff form in kPa and K.
        TempDepCompData vp = TempDep(lib, "METHANE", TempDepCompData.CorrelationIndex.VaporPressure);
        Assert.Equal(new long[] { 20, (long)TempDepCompData.TEMPERATURECODES.K, (long)TempDepCompData.UOMCODES.PRES_KPA }, new[] { vp.EQNNUM, vp.TEMPUNIT, vp.PROPUNIT });
        Assert.Equal(new[] { 31.35, -1307.52, -3.26134, 2.9418e-5, 2 }, Coeffs(vp));
        Assert.Equal(new[] { 91.0, 190.0 }, new[] { vp.MINTEMP, vp.MAXTEMP });

        // The polynomial ideal-gas heat capacity in kJ/(kmol K) integrates to the ideal-gas
        // enthalpy in kJ/kmol (the J/g code on a mole basis).
        TempDepCompData h = TempDep(lib, "METHANE", TempDepCompData.CorrelationIndex.IdealEnthalpy);
        Assert.Equal(new long[] { 1, (long)TempDepCompData.UOMCODES.ENTH_JG, (long)TempDepCompData.MOLEBASISCODES.M }, new[] { h.EQNNUM, h.PROPUNIT, h.MOLEWTBASIS });
        Assert.Equal(new[] { 0, 19.25, 0.02605, 3.99e-6, -2.83e-9 }, Coeffs(h));

        // Watson's latent heat, 45000 kJ/kmol at 201.85 C, with Tc 705 K: A (1 - Tr)^(0.38).
        TempDepCompData hvap = TempDep(lib, "MYSOLV", TempDepCompData.CorrelationIndex.LatentHeat);
        Assert.Equal(new long[] { 15, (long)TempDepCompData.TEMPERATURECODES.C }, new[] { hvap.EQNNUM, hvap.TEMPUNIT });
        Assert.Equal(45000 / Math.Pow(1 - 475.0 / 705, 0.38), hvap[0], 6);
        Assert.Equal(0.38, hvap[1]);

        TempDepCompData density = TempDep(lib, "MYS", TempDepCompData.CorrelationIndex.LiquidDensity);
        Assert.Equal(new[] { 80.2, 0.26, 705, 0.2857 }, Coeffs(density));
        Assert.Equal(0, TempDep(lib, "MYSOLV", TempDepCompData.CorrelationIndex.LiquidViscosity).NUMCOEFFS);

        // NRTL: alpha is shifted by beta times 273.15.
        lib.getBinaryData("NRTL1", "NRTL", "", new[] { "METHANE", "MYSOLV" }, out object binary);
        ArrayList record = (ArrayList)((ArrayList)binary)[0];
        string[] attrs = lib.getDataBankInfo("NRTL", 0).ATTRNAMES;
        Func<string, double> value = a => ((double[])record[Array.IndexOf(attrs, a)])[0];
        Assert.Equal(new[] { 1.5, 320.5, -0.4, -85.25, 0.3 }, new[] { value("aij"), value("bij"), value("aji"), value("bji"), value("alphaij") });

        // UNIQUAC LLE: the bank made as UNIQLL takes the UNIQUACLL pair writes; A and B swap and change sign.
        lib.getBinaryData("UNQLL1", "UNIQLL", "", new[] { "METHANE", "MYSOLV" }, out binary);
        record = (ArrayList)((ArrayList)binary)[0];
        attrs = lib.getDataBankInfo("UNIQLL", 0).ATTRNAMES;
        Assert.Equal(new[] { 2.0, 1, -100, -50 }, new[] { value("aij"), value("aji"), value("bij"), value("bji") });

        string report = File.ReadAllText(Path.Combine(dir, "sample.rpt"));
        Assert.Contains("VaporPressure    eqn 20 (KPA, K): 31.35 -1307.52 -3.26134 2.9418E-05 2", report);
        Assert.Contains("NRTL bank NRTL1", report);
        Assert.Contains("*** Warning - property VIS-L (LiquidViscosity, line 65) skipped because the VIS1 function cannot be mapped", report);
        Assert.Contains("*** Warning - the following property is not recognized by the PPDX import utility - XYZ", console.ToString());
    }

    [Fact]
    public void ImportOnACommaDecimalLocaleReadsTheSameValues()
    {
        // The unit file is read again under that locale; its factors and the input's values use '.'.
        File.Copy(Path.Combine(bin, "Data", "sample.ikc"), Path.Combine(dir, "sample.ikc"));
        CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
        PPDXImport.Uom.Reset();
        try
        {
            Assert.True(PPDXImport.ImportPPDXFile.Import(Path.Combine(dir, "sample"), Path.Combine(dir, "out"), new StringWriter()));
        }
        finally
        {
            Thread.CurrentThread.CurrentCulture = culture;
            PPDXImport.Uom.Reset();
        }

        LMDataAccess lib = LMDataAccess.instance(Path.Combine(dir, "out", "sample.lb1"), (int)LMDataAccess.OPENMODE.ReadOnly);
        lib.getPureComponentData("BASE", "PURECOMP", (int)PureComponentData.PureCompDataType.CRITICAL, "METHANE", out object critical);
        Assert.Equal(new[] { 190.56, 4599.0 }, new[] { Math.Round(((CriticalCompData)critical).TC, 6), ((CriticalCompData)critical).PC });
    }

    [Fact]
    public void AnAmbientTemperatureWithoutValueLeavesTheDefault()
    {
        File.WriteAllText(Path.Combine(dir, "ambient.ikc"), "PRIVATE\nBLOCKS AMBIENT\nEND PRIVATE\nAMBIENT\n  TEMPERATURE\nEND AMBIENT\n"
            + File.ReadAllText(Path.Combine(bin, "Data", "sample.ikc")));
        StringWriter console = new StringWriter();

        Assert.True(PPDXImport.ImportPPDXFile.Import(Path.Combine(dir, "ambient"), Path.Combine(dir, "out"), console), console.ToString());
        Assert.Contains("*** Ambient temperature not set", console.ToString());
    }

    [Fact]
    public void ProgramSaysItNeedsTwoArguments()
    {
        MethodInfo main = Assembly.Load("PPDXImportMain").GetType("PPDXImportMain.PPDXImportMain").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
        TextWriter stdout = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            main.Invoke(null, new object[] { new[] { Path.Combine(dir, "sample.ikc") } });
        }
        finally
        {
            Console.SetOut(stdout);
        }
        Assert.Equal("Two arguments required - input file name, and library path.", output.ToString().Trim());
    }
}
