/*
 * Tests drive TDMMainForm inside a host form against library files that each test builds.
 * NewLibrary creates, fills and releases a library. Show then hands the form the library node,
 * bank and bank type and loads its component list. Check and SelectTab act on the form's controls
 * and call Application.DoEvents, so the form's handlers run before the assertions. Call invokes
 * handlers by reflection. The constructor prepares a private folder, dialogs, install paths and
 * the shown form. Dispose releases whatever library is still open in the static
 * LMDataAccess._instance and then deletes the folder.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using TDMAccess;
using TDMCtlLib;
using Xunit;

// TDMMainForm in a host form, as TDM's main window holds it, on libraries the tests make through
// TDMAccess. LMDataAccess keeps the open library in a static, so these jobs run one after another.
public partial class TDMMainFormTests : IDisposable
{
    /// <summary>
    /// Passed when a library must be changed; calls that only read pass 0 instead.
    /// </summary>
    private const int WRITE = (int)LMDataAccess.OPENMODE.ReadWrite;
    private static readonly string bin = AppDomain.CurrentDomain.BaseDirectory;
    // Beside the tests: TDM's file dialog walks its tree to a folder, which is slow through a crowded temporary folder.
    private readonly string dir = Path.Combine(bin, "TDMCtlLibTests-" + Guid.NewGuid().ToString("N"));
    private readonly Form host = new Form { Width = 1000, Height = 720 };
    private readonly TDMMainForm main;

    public TDMMainFormTests()
    {
        // The folder must exist before NewLibrary creates library files in it.
        Directory.CreateDirectory(dir);
        // Paired with Dialogs.Stop in Dispose, and called before the form is built.
        Dialogs.Answer();
        // The install options are set before TDMMainForm is constructed, pointing at folders
        // beside the test binaries.
        TDMInstallInfo.GetInstance().SetTDMGUIOption(Path.Combine(bin, "CMPFiles"), Path.Combine(bin, "BMP"), Path.Combine(bin, "Help"), Path.Combine(bin, "PDNFiles"));
        main = new TDMMainForm();
        host.Controls.Add(main);
        // Showing the host creates the window handles, and DoEvents processes the messages that
        // showing queues before any test touches the controls.
        host.Show();
        Application.DoEvents();
    }

    public void Dispose()
    {
        Dialogs.Stop();
        host.Dispose();
        // A test may end with a library still open in the static. Releasing it means the next test
        // starts with none open, and it happens before the folder holding the file is deleted.
        if (LMDataAccess._instance != null)
            LMDataAccess._instance.releaseLib();
        Directory.Delete(dir, true);
    }

    /// <summary>
    /// A new library: bank MYBANK with methane (C1) and ethane (C2), their molecular weights,
    /// critical data and methane's vapor pressure (extended Kirchhoff form, in K and kPa);
    /// NRTL bank KIJ with the pair C1-C2.
    /// </summary>
    private string NewLibrary(string fileName)
    {
        string path = Path.Combine(dir, fileName);
        // The test requires createNewLib to return 0 before the library is opened.
        Assert.Equal(0, LMDataAccess.createNewLib(path));
        // The library is opened for writing, and the open instance is then taken from the static
        // _instance.
        LMDataAccess.tryOpenLibFile(path, "", 0, WRITE);
        LMDataAccess lib = LMDataAccess._instance;
        lib.AddBank("MYBANK", "PURECOMP");
        lib.addUserComponent(path, "MYBANK", "PURECOMP", 0, "METHANE", "C1", 74828, "CH4");
        lib.addUserComponent(path, "MYBANK", "PURECOMP", 0, "ETHANE", "C2", 74840, "C2H6");
        // The whole ALLPURE record is read, its MW is changed, and it is written back, so its
        // other fields keep the values just read.
        AllPureCompData all = (AllPureCompData)Data(lib, "C1", PureComponentData.PureCompDataType.ALLPURE);
        all.MW = 16.043;
        lib.setPureCompData(path, "MYBANK", "PURECOMP", (int)PureComponentData.PureCompDataType.ALLPURE, "C1", all);
        lib.setPureCompData(path, "MYBANK", "PURECOMP", (int)PureComponentData.PureCompDataType.CRITICAL, "C1",
            new CriticalCompData { TC = 190.56, PC = 4599.0, VC = 0.0986, ZC = 0.286 });
        lib.setPureCompData(path, "MYBANK", "PURECOMP", (int)PureComponentData.PureCompDataType.CRITICAL, "C2",
            new CriticalCompData { TC = 305.32, PC = 4872.0, VC = 0.1455, ZC = 0.279 });
        // NUMCOEFFS of 3 matches the three coefficients set on the next line.
        TempDepCompData vp = new TempDepCompData { EQNNUM = 20, TEMPUNIT = 10, PROPUNIT = 4015, NUMCOEFFS = 3, MINTEMP = 91.0, MAXTEMP = 190.0 };
        vp[0] = 14.0; vp[1] = -1000.0; vp[2] = 0.0;
        lib.setPureCompData(path, "MYBANK", "PURECOMP", (int)PureComponentData.PureCompDataType.TEMPDEP, "C1", vp,
            (int)TempDepCompData.CorrelationIndex.VaporPressure);
        lib.AddBank("KIJ", "NRTL");
        // The FixedCell_ValueChanged test in BinaryInteractionValueIsShownAndEdited reads these
        // two values back as 120 and -40.
        lib.setBinaryData(path, "KIJ", "NRTL", "C1", "C2", "A12", 120.0);
        lib.setBinaryData(path, "KIJ", "NRTL", "C1", "C2", "A21", -40.0);
        // The library is released, so later instance calls and Show open it again by path.
        lib.releaseLib();
        return path;
    }

    /// <summary>
    /// Reads only from bank MYBANK of type PURECOMP and returns the record uncast; callers cast it
    /// to the class that matches the requested type.
    /// </summary>
    private static object Data(LMDataAccess lib, string alias, PureComponentData.PureCompDataType type)
    {
        object data;
        lib.getPureComponentData("MYBANK", "PURECOMP", (int)type, alias, out data);
        return data;
    }

    /// <summary>What the host does when a databank is picked: the form is told the library,
    /// bank and type, and lists the bank's components.</summary>
    private LibraryNode Show(string path, string bank, string bankType, string password = "")
    {
        LibraryNode node = new WindowsSecurityWorker().execute(Path.GetFileNameWithoutExtension(path), path, false);
        node.Password = password;
        // buildNode fills the node with the banks of the given type; the first test reads their
        // names from the returned tree.
        new NodeDataBuilder(null).buildNode(node, bankType, "", false, null);
        main.Tag = path;
        main.LIBRARYNODE = node;
        main.LISTTAG = bank;
        main.PURECOMPTAG = bankType;
        // Write access is granted only when the node is not locked.
        main.WRITEACCESSTAG = node.Locked ? 0 : 1;
        // The list must load, otherwise the test fails here before any later step.
        Assert.True(main.loadList(true, 1));
        return node;
    }

    private T Ctl<T>(Control root, string name) where T : Control
    {
        // Find searches all descendants, and Single throws when no control or more than one
        // control has the name.
        return (T)root.Controls.Find(name, true).Single();
    }

    private T Ctl<T>(string name) where T : Control
    {
        return Ctl<T>(main, name);
    }

    /// <summary>Calls a handler (or other method) of a form by name.</summary>
    private static object Call(object target, string method, params object[] args)
    {
        // Methods are matched by name and argument count only, so Single throws if two overloads
        // share both.
        MethodInfo m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Single(x => x.Name == method && x.GetParameters().Length == args.Length);
        try
        {
            return m.Invoke(target, args);
        }
        catch (TargetInvocationException e)
        {
            // Rethrows the handler's own exception with its original stack, so the test sees it
            // rather than a TargetInvocationException; the throw after it is not reached at run
            // time.
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            throw;
        }
    }

    /// <summary>Checks a component in the list, as a click on its box does.</summary>
    private void Check(string name)
    {
        ListView list = Ctl<ListView>("listView1");
        ListViewItem item = list.Items.Cast<ListViewItem>().Single(i => i.Text == name);
        // Setting Checked raises the list's check events; DoEvents lets any work they queue
        // finish.
        item.Checked = true;
        Application.DoEvents();
    }

    private void SelectTab(string tabControl, string text)
    {
        TabControl tabs = Ctl<TabControl>(tabControl);
        tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(p => p.Text == text);
        Application.DoEvents();
    }

    [Fact]
    public void OpeningALibraryShowsItsBanksAndComponents()
    {
        string path = NewLibrary("user.lb1");
        LibraryNode node = new WindowsSecurityWorker().execute("user", path, false);
        TreeNode tree = new NodeDataBuilder(null).buildNode(node, "PURECOMP", "", false, null);
        // The library holds only one bank of type PURECOMP.
        Assert.Equal(new[] { "MYBANK" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
        Assert.False(node.Locked);

        Show(path, "MYBANK", "PURECOMP");
        ListView list = Ctl<ListView>("listView1");
        // Each row shows name, alias and formula, in the order the components were added.
        Assert.Equal(new[] { "METHANE|C1|CH4", "ETHANE|C2|C2H6" },
            list.Items.Cast<ListViewItem>().Select(i => string.Join("|", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text))));
    }

    [Fact]
    public void PureComponentDataIsShownEditedAndSaved()
    {
        string path = NewLibrary("user.lb1");
        Show(path, "MYBANK", "PURECOMP");
        Check("ETHANE");
        C1FlexGrid grid = Ctl<C1FlexGrid>("gridBasic");
        // Row 2 holds the only checked component. CAS number 74840 appears as "74-84-0", and
        // column 5 is Mol Wt according to the header in row 0.
        Assert.Equal(new object[] { "ETHANE", "C2", "74-84-0", "C2H6" }, new[] { grid[2, 0], grid[2, 2], grid[2, 3], grid[2, 4] });
        Assert.Equal("Mol Wt", grid[0, 5]);

        grid[2, 5] = "30.07";
        // The value is placed in the cell, and the handler is then called by hand with that cell's
        // row and column.
        Call(main, "FixedCell_ValueChanged", grid, new RowColEventArgs(2, 5));
        // A fresh instance opened by path reads the saved MW back from the file.
        Assert.Equal(30.07, ((BasicCompData)Data(LMDataAccess.instance(path, 0), "C2", PureComponentData.PureCompDataType.BASIC)).MW);
    }

    [Fact]
    public void ValueTypedIntoACellIsWrittenToTheLibrary()
    {
        string path = NewLibrary("user.lb1");
        Show(path, "MYBANK", "PURECOMP");
        Check("ETHANE");
        C1FlexGrid grid = Ctl<C1FlexGrid>("gridBasic");
        grid.Focus();
        grid.Select(2, 5);
        // F2, as the grid takes it: its cell editor opens and takes the focus.
        Assert.True(grid.BeginEdit(true));
        Application.DoEvents();
        grid.EditingControl.Text = "30.07";
        // EndEdit commits the editor's text, so the save here comes from the grid's own events
        // without Call.
        Assert.True(grid.EndEdit());
        Assert.Equal(30.07, ((BasicCompData)Data(LMDataAccess.instance(path, 0), "C2", PureComponentData.PureCompDataType.BASIC)).MW);
    }

    [Fact]
    public void FixedTabShowsThePropertyGroupOfItsButtons()
    {
        string path = NewLibrary("user.lb1");
        Show(path, "MYBANK", "PURECOMP");
        Check("METHANE");
        SelectTab("pureCompTab", "Fixed");
        C1FlexGrid grid = Ctl<C1FlexGrid>("grid1");
        // The Fixed tab opens on Basic Properties; 16.043 is the MW that NewLibrary stored for
        // methane.
        Assert.Equal(new object[] { "Basic Properties", "METHANE", "16.043" }, new[] { Ctl<Label>("fixedPropLabel").Text, grid[2, 0], Convert.ToString(grid[2, 1]) });

        Ctl<TabPage>("tabPage1").Controls.OfType<Button>().Single(b => b.Text == "Critical Properties").PerformClick();
        // the value in the unit of the user's slate (which another test may change)
        Assert.Equal(new object[] { "Critical Properties", "Tc" }, new[] { Ctl<Label>("fixedPropLabel").Text, grid[0, 1] });
        Assert.Equal(UOMServ.instance().convert(190.56, "temp", "K", CustomUomSlate._instance.getDefaultUomValue("temp")), Convert.ToDouble(grid[2, 1]), 2);
    }

    [Fact]
    public void UnifacTabShowsTheGroupsOfAComponentWithAndWithoutGroups()
    {
        string path = NewLibrary("user.lb1");
        // ethane: group 1 (CH3) twice, kept as the row width and the rows; methane has none
        LMLibrary.LibraryStore.Open(path, "", true).SetData("PURECOMP", "MYBANK", "C2", LMLibrary.LibraryStore.UNIFAC_KEY, new double[] { 2, 1, 2 });
        Show(path, "MYBANK", "PURECOMP");
        Check("METHANE");
        Check("ETHANE");
        SelectTab("pureCompTab", "UNIFAC");
        ComboBox comps = Ctl<ComboBox>("cmbUnifacCompList");
        C1FlexGrid grid = Ctl<C1FlexGrid>("gridUfac");
        comps.SelectedItem = "ETHANE";
        // For ethane there are two rows: the header row plus one row for group 1, whose count of 2
        // sits in a NumericUpDown in column 1.
        Assert.Equal(new object[] { 2, "1", 2m }, new[] { grid.Rows.Count, grid[1, 0], ((NumericUpDown)grid[1, 1]).Value });
        comps.SelectedItem = "METHANE";
        // Methane has no groups, so only the header row remains.
        Assert.Equal(1, grid.Rows.Count);
    }

    [Fact]
    public void ComponentsCheckedInTwoLibrariesAreShownFromTheBankShown()
    {
        string path = NewLibrary("user.lb1"), other = NewLibrary("other.lb1");
        // Propane exists only in other.lb1, so user.lb1 holds no data for it.
        LMDataAccess.instance(other, WRITE).addUserComponent(other, "MYBANK", "PURECOMP", 0, "PROPANE", "C3", 74986, "C3H8");
        Show(other, "MYBANK", "PURECOMP");
        Check("PROPANE");
        Show(path, "MYBANK", "PURECOMP");
        Check("METHANE");
        // Propane stays checked; the bank shown does not hold it, so it has no data here.
        C1FlexGrid grid = Ctl<C1FlexGrid>("gridBasic");
        // Propane, checked first, fills row 2 with an empty Mol Wt; methane follows in row 3.
        Assert.Equal(new object[] { "PROPANE", "", "METHANE", "16.043" }, new[] { grid[2, 0], Convert.ToString(grid[2, 5]), grid[3, 0], Convert.ToString(grid[3, 5]) });
    }

    [Fact]
    public void BinaryInteractionValueIsShownAndEdited()
    {
        string path = NewLibrary("user.lb1");
        Show(path, "KIJ", "NRTL");
        Ctl<RadioButton>("binaryDataBut").Checked = true;
        Check("C1");
        Check("C2");
        // Index 0 selects C1, so the grid lists its partners.
        Ctl<ComboBox>("cmbBinaryDataCompList").SelectedIndex = 0;
        C1FlexGrid grid = Ctl<C1FlexGrid>("binGrid");
        // Row 2 is partner C2, with A12 = 120 and A21 = -40.
        Assert.Equal(new object[] { "A12", "A21", "C2", "120", "-40" }, new[] { grid[0, 1], grid[0, 2], grid[2, 0], grid[2, 1], grid[2, 2] });

        grid[2, 1] = "150";
        Call(main, "FixedCell_ValueChanged", grid, new RowColEventArgs(2, 1));
        object data;
        LMDataAccess.instance(path, 0).getBinaryData("KIJ", "NRTL", "C1", new[] { "C2" }, out data);
        // The first partner's first entry is a one-value array holding the new A12.
        Assert.Equal(new[] { 150.0 }, (double[])((ArrayList)((ArrayList)data)[0])[0]);
    }

    [Fact]
    public void EachPlottedPropertyKeepsItsOwnChart()
    {
        string path = NewLibrary("user.lb1");
        // A liquid viscosity correlation is stored next to the vapor pressure one, so two
        // properties can be plotted.
        TempDepCompData visc = new TempDepCompData { EQNNUM = 20, TEMPUNIT = 10, PROPUNIT = 40010, NUMCOEFFS = 3, MINTEMP = 91.0, MAXTEMP = 180.0 };
        visc[0] = -5.0; visc[1] = 300.0; visc[2] = 0.0;
        LMDataAccess.instance(path, WRITE).setPureCompData(path, "MYBANK", "PURECOMP", (int)PureComponentData.PureCompDataType.TEMPDEP, "C1", visc,
            (int)TempDepCompData.CorrelationIndex.LiquidViscosity);
        // The library is released, so Show opens it again.
        LMDataAccess._instance.releaseLib();
        Show(path, "MYBANK", "PURECOMP");
        Check("METHANE");
        SelectTab("pureCompTab", "TempDep");
        // vapor pressure, liquid viscosity, then vapor pressure again, both windows open
        foreach (string property in new[] { "vapPresRad", "liquidViscRad", "vapPresRad" })
        {
            Ctl<RadioButton>(property).Checked = true;
            main.plotBut_Click(Ctl<Button>("plotBut"), EventArgs.Empty);
        }
        // Chart windows are looked up by correlation index; 0 is the index passed for vapor
        // pressure. Vapor pressure was plotted twice, so it expects two series, and viscosity one.
        chartForm pressure = chartForm.getInstance(0, null), viscosity = chartForm.getInstance((int)TempDepCompData.CorrelationIndex.LiquidViscosity, null);
        try
        {
            Assert.Equal(new[] { 2, 1 }, new[] { pressure, viscosity }.Select(c => c.chart.ChartGroups.Group0.ChartData.SeriesList.Count));
            // liquid viscosity, like vapor pressure, against 1/T
            Assert.StartsWith("1/T", viscosity.chart.ChartArea.AxisX.Text);
        }
        finally
        {
            // The charts are disposed in finally, so their windows close even when an assertion
            // fails.
            pressure.Dispose();
            viscosity.Dispose();
        }
    }

    [Fact]
    public void AnInvalidMinimumTemperatureKeepsItsErrorWhenTheMaximumIsLeft()
    {
        string path = NewLibrary("user.lb1");
        Show(path, "MYBANK", "PURECOMP");
        Check("METHANE");
        SelectTab("pureCompTab", "TempDep");
        // errorProvider1 is private and is read by reflection.
        ErrorProvider errors = (ErrorProvider)typeof(TDMMainForm).GetField("errorProvider1", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(main);
        C1Float min = Ctl<C1Float>("minTVal");
        // -10 K typed as the minimum, then the maximum passed through unchanged
        min.Focus();
        min.VALUE = -10.0;
        // Moving the focus off the minimum is what lets its validation run.
        Ctl<C1Float>("maxTVal").Focus();
        string error = errors.GetError(min);
        // The negative minimum must leave an error on its control.
        Assert.NotEqual("", error);
        Ctl<ComboBox>("corrNo").Focus();
        // Leaving the maximum as well must not clear or change the minimum's error.
        Assert.Equal(error, errors.GetError(min));
    }
}
