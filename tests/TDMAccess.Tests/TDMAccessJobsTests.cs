/*
 * Exercises the TDMAccess data layer on library files that each test creates in its own temporary
 * folder. Libraries are created, opened, written, released and reopened, and the values read back
 * are compared with what was written. LMDataAccess holds the single open library in _instance,
 * which tryOpenLibFile and instance replace, so tests release a library before opening it again in
 * another mode, and Dispose releases whatever is left. NewLibrary gives most tests the same start:
 * a PURECOMP bank with methane under alias C1 and its critical data. Other tests cover password
 * levels, XML export and import, unit conversion and slates, ThermoML and .ikc imports, property
 * prediction and regression data-set weights.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using LMLibrary;
using TDMAccess;
using Xunit;

// LMDataAccess keeps the open library in a static, so these jobs run one after another.
public class TDMAccessJobsTests : IDisposable
{
    /// <summary>
    /// The access calls take the open mode as an int, so the enum values are cast once here.
    /// </summary>
    private const int READ = (int)LMDataAccess.OPENMODE.ReadOnly, WRITE = (int)LMDataAccess.OPENMODE.ReadWrite;
    /// <summary>
    /// This is the test output folder; CMPFiles, BMP, Help, PDNFiles and Data are looked up under
    /// it.
    /// </summary>
    private readonly string bin = AppDomain.CurrentDomain.BaseDirectory;
    /// <summary>
    /// A new GUID per test instance keeps each test's library files apart, and Dispose deletes the
    /// folder with everything in it.
    /// </summary>
    private readonly string dir = Path.Combine(Path.GetTempPath(), "TDMAccessTests-" + Guid.NewGuid().ToString("N"));

    public TDMAccessJobsTests()
    {
        Directory.CreateDirectory(dir);
        // Points the install settings at folders in the output folder before any library is
        // opened.
        TDMInstallInfo.GetInstance().SetTDMGUIOption(Path.Combine(bin, "CMPFiles"), Path.Combine(bin, "BMP"), Path.Combine(bin, "Help"), Path.Combine(bin, "PDNFiles"));
    }

    public void Dispose()
    {
        // A test that ends with a library open leaves it in _instance; releasing it here lets the
        // next test open its own.
        if (LMDataAccess._instance != null)
            LMDataAccess._instance.releaseLib();
        Directory.Delete(dir, true);
    }

    /// <summary>A new library with a PURECOMP bank holding methane (alias C1) and its critical data.</summary>
    private string NewLibrary(string fileName, string bank)
    {
        string path = Path.Combine(dir, fileName);
        // createNewLib returns 0 on success.
        Assert.Equal(0, LMDataAccess.createNewLib(path));
        // An empty password at level 0 opens the new, unprotected file for writing and sets
        // _instance.
        Assert.True(LMDataAccess.tryOpenLibFile(path, "", 0, WRITE));
        LMDataAccess lib = LMDataAccess._instance;
        Assert.True(lib.AddBank(bank, "PURECOMP"));
        // The arguments run bank, database type, a 0, component name, alias, CAS number without
        // dashes and formula.
        Assert.True(lib.addUserComponent(path, bank, "PURECOMP", 0, "METHANE", "C1", 74828, "CH4"));
        Assert.Equal(0, lib.setPureCompData(path, bank, "PURECOMP", (int)PureComponentData.PureCompDataType.CRITICAL, "C1",
            new CriticalCompData { TC = 190.56, PC = 4599.0, VC = 0.0986, ZC = 0.286 }));
        // The library is released so each caller can open it in the mode it needs.
        lib.releaseLib();
        return path;
    }

    private static double CriticalTemperature(LMDataAccess lib, string bank, string alias)
    {
        object data;
        // getPureComponentData returns 0 on success and hands back an object, which is cast to the
        // data class of the requested type.
        Assert.Equal(0, lib.getPureComponentData(bank, "PURECOMP", (int)PureComponentData.PureCompDataType.CRITICAL, alias, out data));
        return ((CriticalCompData)data).TC;
    }

    [Fact]
    public void LibraryKeepsBanksComponentsAndDataAfterReopening()
    {
        string path = NewLibrary("user.lb1", "MYBANK");
        // instance(path, WRITE) opens the library and sets _instance, which the next call uses.
        LMDataAccess.instance(path, WRITE);
        // This is a vapour-pressure correlation of equation 20 with three coefficients, valid from
        // 91 to 190.5.
        TempDepCompData vp = new TempDepCompData { EQNNUM = 20, TEMPUNIT = 10, PROPUNIT = 4015, NUMCOEFFS = 3, MINTEMP = 91.0, MAXTEMP = 190.5 };
        vp[0] = 14.1; vp[1] = -1200.0; vp[2] = -0.5;
        // The trailing argument picks the vapour-pressure slot among the temperature-dependent
        // correlations.
        LMDataAccess._instance.setPureCompData(path, "MYBANK", "PURECOMP", (int)PureComponentData.PureCompDataType.TEMPDEP, "C1", vp,
            (int)TempDepCompData.CorrelationIndex.VaporPressure);
        // Releasing writes the session back before the read-only reopen.
        LMDataAccess._instance.releaseLib();

        LMDataAccess lib = LMDataAccess.instance(path, READ);
        // Only the bank added by NewLibrary is listed.
        Assert.Equal(new[] { "MYBANK" }, lib.getDataBanks("PURECOMP", path, path, READ));
        ArrayList alias, formula;
        Assert.Equal(new object[] { "METHANE" }, lib.getComponents(path, "MYBANK", "PURECOMP", true, out alias, out formula).ToArray());
        Assert.Equal(new object[] { "C1" }, alias.ToArray());
        Assert.Equal(190.56, CriticalTemperature(lib, "MYBANK", "C1"));
        object basic, corr;
        lib.getPureComponentData("MYBANK", "PURECOMP", (int)PureComponentData.PureCompDataType.BASIC, "C1", out basic);
        Assert.Equal(74828, ((BasicCompData)basic).CASNO);
        // The read uses the same correlation index, so it returns the slot written above.
        lib.getPureComponentData("MYBANK", "PURECOMP", (int)PureComponentData.PureCompDataType.TEMPDEP, (int)TempDepCompData.CorrelationIndex.VaporPressure, "C1", out corr);
        TempDepCompData read = (TempDepCompData)corr;
        Assert.Equal(new[] { 20L, 3L }, new[] { read.EQNNUM, read.NUMCOEFFS });
        // The coefficients and the upper temperature bound come back unchanged.
        Assert.Equal(new[] { 14.1, -1200.0, -0.5, 190.5 }, new[] { read[0], read[1], read[2], read.MAXTEMP });
    }

    [Fact]
    public void UnifacGroupsSetAreReadBack()
    {
        string path = NewLibrary("user.lb1", "MYBANK");
        LMDataAccess lib = LMDataAccess.instance(path, WRITE);
        // as the UNIFAC tab hands them over: group 1 (CH3) once, group 2 (CH2) three times
        lib.setPureCompData(path, "MYBANK", "PURECOMP", (int)PureComponentData.PureCompDataType.STRUCTURE, "C1",
            new UnifacCompData { TOTALGROUPS = 2, GROUPNO = new long[] { 1, 2 }, GROUPCOUNT = new long[] { 1, 3 } });
        object data;
        lib.getPureComponentData("MYBANK", "PURECOMP", (int)PureComponentData.PureCompDataType.STRUCTURE, "C1", out data);
        UnifacCompData read = (UnifacCompData)data;
        // Flattens total, group numbers and counts into one sequence: 2, then 1 and 2, then 1 and
        // 3.
        Assert.Equal(new[] { 2L, 1, 2, 1, 3 }, new[] { read.TOTALGROUPS }.Concat(read.GROUPNO).Concat(read.GROUPCOUNT));
    }

    [Fact]
    public void ProtectedLibraryRefusesTheWrongPassword()
    {
        string path = NewLibrary("protected.lb1", "MYBANK");
        LMDataAccess.tryOpenLibFile(path, "", 0, WRITE);
        // Sets level 2 with this password. The refused read below shows that at this level even
        // reading needs the password.
        Assert.True(LMDataAccess._instance.setPassword("s3cret", 2));
        LMDataAccess._instance.releaseLib();

        // A wrong password throws LMException with "Password" in its message.
        LMException refused = Assert.Throws<LMException>(() => LMDataAccess.tryOpenLibFile(path, "wrong", 2, READ));
        Assert.Contains("Password", refused.Message);
        // The failed open leaves no library in _instance.
        Assert.Null(LMDataAccess._instance);
        // The password's text must not appear anywhere in the file.
        Assert.DoesNotContain("s3cret", File.ReadAllText(path));

        Assert.True(LMDataAccess.tryOpenLibFile(path, "s3cret", 2, READ));
        Assert.Equal(190.56, CriticalTemperature(LMDataAccess._instance, "MYBANK", "C1"));

        // Protected against modifying only: everyone reads, only the password writes.
        LMDataAccess.tryOpenLibFile(path, "s3cret", 2, WRITE);
        // Level 1 limits the protection to writing, as the next lines check.
        LMDataAccess._instance.setPassword("s3cret", 1);
        Assert.True(LMDataAccess.tryOpenLibFile(path, "", 0, READ));
        // A library opened without the password is read-only, so adding a bank throws.
        Assert.Throws<LMException>(() => LMDataAccess._instance.AddBank("OTHER", "PURECOMP"));
        Assert.Throws<LMException>(() => LMDataAccess.tryOpenLibFile(path, "", 0, WRITE));
        // Level 1 with the password opens for writing, and a bank can then be added.
        Assert.True(LMDataAccess.tryOpenLibFile(path, "s3cret", 1, WRITE));
        Assert.True(LMDataAccess._instance.AddBank("OTHER", "PURECOMP"));
    }

    [Fact]
    public void ComponentExportedToXmlImportsIntoAnotherLibrary()
    {
        string source = NewLibrary("source.lb1", "MYBANK");
        string xml = Path.Combine(dir, "C1.xml");
        LMDataAccess lib = LMDataAccess.instance(source, READ);
        // The exported file carries C1 with its data, ready for another library.
        Assert.True(lib.ExportComponentToXML("MYBANK", "C1", xml));

        string target = Path.Combine(dir, "target.lb1");
        LMDataAccess.createNewLib(target);
        // Opening the target replaces _instance, while lib still refers to the source library and
        // is used only for its import calls.
        LMDataAccess.tryOpenLibFile(target, "", 0, WRITE);
        LMDataAccess._instance.AddBank("OTHER", "PURECOMP");
        // The target path and bank are passed in, so the import writes into the target, as the
        // final read confirms.
        Assert.True(lib.ImportComponentfromXML(xml, target, "OTHER", "PURECOMP", null));
        // A second import of the same component into the same bank is refused, and GetImportError
        // explains it with "already".
        Assert.False(lib.ImportComponentfromXML(xml, target, "OTHER", "PURECOMP", null));
        Assert.Contains("already", lib.GetImportError());
        LMDataAccess._instance.releaseLib();

        // The critical temperature that NewLibrary wrote into the source arrives in bank OTHER of
        // the target.
        Assert.Equal(190.56, CriticalTemperature(LMDataAccess.instance(target, READ), "OTHER", "C1"));
    }

    [Fact]
    public void UnitsConvertAndSlatesGiveTheirUnits()
    {
        UOMServ uom = UOMServ.instance();
        // 100 C must convert to 212 F, to nine places.
        Assert.Equal(212.0, uom.convert(100.0, "temp", "C", "F"), 9);
        // One atmosphere is 101.325 in the internal pressure unit.
        Assert.Equal(101.325, uom.convert(1.0, "PRES", "ATM", "MTInternal"), 9);
        // convertArray converts each element: 273.15 K and 373.15 K become 0 and 100 C.
        Assert.Equal(new[] { 0.0, 100.0 }, uom.convertArray(new[] { 273.15, 373.15 }, "temp", "K", "C").Select(v => Math.Round(v, 9)));

        UOMProperty[] english = uom.getSlateUomValues("English");
        Assert.Equal("F", english.First(p => p.dispName == "Temperature").Uom);
        Assert.Equal("psia", english.First(p => p.dispName == "Pressure").Uom);

        // The new slate Plant starts as a copy of SI, its root slate.
        Assert.True(uom.addNewSlate("Plant", "SI"));
        UOMProperty[] plant = uom.getSlateUomValues("Plant");
        // Changes only the temp entry of the copy.
        plant[Array.FindIndex(plant, p => p.propClass == "temp")].Uom = "C";
        Assert.True(uom.saveUomDetails("Plant", plant));
        Assert.Equal("C", uom.getSlateUomValues("Plant").First(p => p.propClass == "temp").Uom);
        // SI still has K, so saving Plant left the slate it was copied from untouched.
        Assert.Equal("K", uom.getSlateUomValues("SI").First(p => p.propClass == "temp").Uom);
        Assert.Equal("SI", uom.getRootSlate("Plant"));
    }

    [Fact]
    public void ThermoMLFileIsReadIntoTheLibrary()
    {
        string path = NewLibrary("system.lb1", "MYBANK");
        LMDataAccess lib = LMDataAccess.instance(path, WRITE);
        // Empty critical data replaces what NewLibrary wrote, so the values read at the end can
        // only come from the ThermoML file.
        lib.setPureCompData(path, "MYBANK", "PURECOMP", (int)PureComponentData.PureCompDataType.CRITICAL, "C1", new CriticalCompData());
        // Registered as the primary SYSTEM library so the import can reach it through this node.
        LibraryNode node = new LibraryNode { LibName = "SYSTEM", Path = path, Password = "", Primary = true, Type = 13 };
        LibraryInfo.GetInstance().AddLibrary(node, true);
        TdmUtils utils = new TdmUtils();
        // The import works on a temporary copy of the library; CommitTempLibFileChanges below
        // copies the changes back to path.
        utils.CopyFileFromOrigToTemp(node, lib);

        ThermoMLDataAccess thermoML = new ThermoMLDataAccess { FilePath = Path.Combine(bin, "Data", "methane.xml") };
        // The calls from IsValidFile to HandleTempDepDataTransformation run in the order the
        // import runs them: read, identify components, map them to aliases, then process
        // properties.
        Assert.True(thermoML.IsValidFile());
        thermoML.LoadData();
        thermoML.ProcessBasicComponentDetails();
        thermoML.MapComponentNameToTDMAlias(node, "MYBANK");
        thermoML.ProcessComponentPropertyDetails();
        thermoML.SynchronizeMiscData();
        thermoML.HandleTempDepDataTransformation();
        Hashtable casnMap, casnDetails, orgMap, orgDetails;
        thermoML.GetCompDetails(out casnMap, out casnDetails, out orgMap, out orgDetails);
        // The CAS-number table maps 74828 to a list whose first entry is C1, the alias chosen by
        // MapComponentNameToTDMAlias.
        Assert.Equal("C1", ((ArrayList)casnDetails["74828"])[0]);
        // The last map says which alias each CAS number is saved under.
        Assert.True(thermoML.SaveComponentDetails(node, "MYBANK", new Hashtable(), new Hashtable { { "74828", "C1" } }));
        utils.CommitTempLibFileChanges(node, LMDataAccess.instance(path, READ));

        lib = LMDataAccess.instance(path, READ);
        object critical;
        lib.getPureComponentData("MYBANK", "PURECOMP", (int)PureComponentData.PureCompDataType.CRITICAL, "C1", out critical);
        // TC and PC are back at 190.56 and 4599.0, and both came from the ThermoML file.
        Assert.Equal(new[] { 190.56, 4599.0 }, new[] { ((CriticalCompData)critical).TC, ((CriticalCompData)critical).PC });
    }

    [Fact]
    public void OpeningAFileThatIsNotALibraryFails()
    {
        string path = Path.Combine(dir, "notes.lb1");
        // Plain text saved with the library extension.
        File.WriteAllText(path, "these are not component data");
        LMException error = Assert.Throws<LMException>(() => LMDataAccess.tryOpenLibFile(path, "", 0, READ));
        // The open fails with "not a library" and leaves no library in _instance.
        Assert.Contains("not a library", error.Message);
        Assert.Null(LMDataAccess._instance);
    }

    // DECHEMA import (DechemaFileAccess), as the regression tree's Import runs it.
    [Fact]
    public void DechemaFileWithIsomersAndALowercaseTableIsImported()
    {
        string path = NewLibrary("system.lb1", "MYBANK");
        // Regression cases go to a library named cases in the test folder.
        RGDataAccess.getInstance().OpenLibrary("cases", dir);
        LibraryNode node = new LibraryNode { LibName = "SYSTEM", Path = path, Password = "", Primary = true, Type = 13 };
        LibraryInfo.GetInstance().AddLibrary(node, true);
        // The component file for SYSTEM_MYBANK lives in TDM's temporary folder, outside the test
        // folder, so it is removed both before and after the import.
        string cmp = Path.Combine(TDMInstallInfo.GetInstance().TDM_TMP_FOLDER_PATH, "SYSTEM_MYBANK.cmp");
        File.Delete(cmp);
        string ikc = Path.Combine(dir, "butanes.ikc");
        // The file has three components, two of them isomers with the formula C4H10, and one
        // vapour-pressure table whose name, vp1, is lowercase.
        File.WriteAllText(ikc, "COMP-DEF\nCID 1\nNAME \"METHANE\"\nCAS-NR 74-82-8\nFORMULA CH4\nEND CID 1\n"
            + "CID 2\nNAME \"N-BUTANE\"\nCAS-NR 106-97-8\nFORMULA C4H10\nEND CID 2\n"
            + "CID 3\nNAME \"ISOBUTANE\"\nCAS-NR 75-28-5\nFORMULA C4H10\nEND CID 3\nEND COMP-DEF\n"
            + "PURE-COMP-DATA\nTABLE vp1\nCOMPONENT 1\nPROPERTY T PVL\n UNIT K kPa\nDATA 100 34.4\nDATA 110 88.1\nEND vp1\n\nEND PURE-COMP-DATA\n");
        try
        {
            DechemaFileAccess dechema = DechemaFileAccess.getInstance();
            ArrayList names, casn, formula, master, cid;
            ArrayList comps = dechema.processcompdata(ikc, out names, out casn, out formula, out master, out cid);
            // Methane comes back as the library alias C1. The butanes, which are not in the
            // library, come back as their shared formula.
            Assert.Equal(new object[] { "C1", "C4H10", "C4H10" }, comps.ToArray());

            int caseId;
            // caseId receives the regression case that the pure-component data is written into.
            dechema.processpurecompdata(ikc, comps, names, casn, formula, master, cid, out caseId);
            RGDataAccess rg = RGDataAccess.getInstance();
            // In the case the isomers are kept apart by their CIDs, 2 and 3, beside C1.
            Assert.Equal(new[] { "C1", "2", "3" }, rg.getComponents(caseId).Cast<string>());
            // The table becomes one data set that keeps its lowercase name.
            Assert.Equal(new[] { "vp1" }, rg.getAllDataSets(caseId).Keys.Cast<string>());
        }
        finally
        {
            File.Delete(cmp);
        }
    }

    // Property prediction (PredictionToolAccess), as the component editor's prediction import runs it.
    [Fact]
    public void PredictionWithoutCriticalPressureWritesNoLiquidDensity()
    {
        string xml = Path.Combine(dir, "predicted.xml");
        // Predicted values are given for MW, NBP, NMP, ACENTRIC and TC, and none for PC.
        File.WriteAllText(xml, "<comp>\n<smiles>C</smiles>\n<property name=\"MW\" value=\"16.043\"/>\n<property name=\"NBP\" value=\"111.66\"/>\n"
            + "<property name=\"NMP\" value=\"90.69\"/>\n<property name=\"ACENTRIC\" value=\"0.011\"/>\n<property name=\"TC\" value=\"190.56\"/>\n</comp>\n");
        string modified;
        AlphaCompData alpha;
        // The second argument is the tag the correlations are added into; modified returns it
        // filled in.
        PredictionToolAccess.instance().GetTempDepTag(xml, "<comp>\n</comp>", out modified, out alpha);
        Assert.Contains("<correlation name=\"LiquidThermal\"", modified);
        // With no PC, no liquid density correlation is written, while the liquid thermal one still
        // is.
        Assert.DoesNotContain("LiquidDensity", modified);
    }

    [Fact]
    public void AWeightEditedInANewScenariosBlankRowsIsSaved()
    {
        RGDataAccess rg = RGDataAccess.getInstance();
        rg.OpenLibrary("cases", dir);
        int caseId = rg.addNewCase("VP");
        int dsId = rg.AddNewDataSet(caseId, "DS1");
        // One row, 110 K and 88 kPa, with zero-filled companion arrays for the other per-value and
        // per-column fields.
        rg.SetDataGridDataArr(caseId, dsId, 1, new double[,] { { 110.0, 88.0 } }, new double[1, 2], new int[1, 2],
            new[] { "K", "kPa" }, new double[2], new int[2]);
        // The scenario is added after the data set exists, so its rows for DS1 start blank.
        int scenId = rg.addNewCalcScen(caseId, "SC1");
        // Two empty column descriptions, one for each data column.
        RGDataSetAdapter adapter = new RGDataSetAdapter(new RGDataSet { caseId = caseId, dataSetId = dsId, scenarioId = scenId },
            new DataTableColInfo[2]);

        // as the scenario's data set grid saves an edited weight
        int rows;
        ArrayList dataRows = adapter.GetDataRows(out rows);
        ((DataRow)dataRows[0]).weighing = 2.5;
        RGDataSet saved;
        adapter.SetDataRows(dataRows, out saved);

        // Element 2 of the scenario's calculation arrays holds the weights, and the first row's
        // weight must be 2.5.
        Assert.Equal(2.5, ((double[])rg.GetDataGridCalcArr(caseId, scenId, dsId)[2])[0]);
    }

    [Fact]
    public void ASlateTheUnitsServiceRefusesIsNotListedAsAUserSlate()
    {
        UOMServ uom = UOMServ.instance();
        // SI is a master slate, so no user slate of that name is made.
        Assert.False(uom.addNewSlate("SI", "English"));
        // Copying English onto the name SI is refused in the same way.
        Assert.False(uom.copySlate("English", "SI"));
        // Neither refusal leaves SI among the user slates.
        Assert.DoesNotContain("SI", uom.getUserSlates().Cast<string>());
    }
}
