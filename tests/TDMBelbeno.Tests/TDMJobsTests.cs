/*
 * Drives TDM inside the test process: GUI sessions through TDMCom.startTDM, batch runs through
 * TDMCom.startBatch, and one check of TDM.exe as a separate process. Session waits on a Windows
 * Forms timer for the main window, runs the steps on the UI thread, closes the window and rethrows
 * any failure after startTDM returns. Private controls and handlers are reached by reflection
 * through Field, Call and Ctl. ChooseFile and ConfirmThermoML are predicates handed to
 * Dialogs.Answer to answer the dialogs the handlers open. Each test gets its own folder and
 * working library from the constructor, and results are checked afterwards by reopening the
 * library, reading the regression data or deserialising the files TDM wrote.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using System.Xml.Serialization;
using TDMAccess;
using TDMBelbeno;
using TDMCtlLib;
using Xunit;

// TDM sessions started through TDM's entry points (TDMCom.startTDM, TDMCom.startBatch, as TDM.exe
// calls them) on a working library the tests make: the user configuration names it, TDM.xml
// makes it the working library. The main window is driven through its own handlers and closed.
public partial class TDMJobsTests : IDisposable
{
    /// <summary>
    /// The open modes, as the int the access calls take.
    /// </summary>
    private const int READ = (int)LMDataAccess.OPENMODE.ReadOnly, WRITE = (int)LMDataAccess.OPENMODE.ReadWrite;
    private static readonly string bin = AppDomain.CurrentDomain.BaseDirectory;
    // Beside the tests: TDM's file dialog opens at the last folder taken, walking its tree there,
    // which is slow through a crowded temporary folder.
    private readonly string dir = Path.Combine(bin, "TDMBelbenoTests-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Path of the working library made in the constructor, under the name work.
    /// </summary>
    private readonly string work;

    public TDMJobsTests()
    {
        Directory.CreateDirectory(dir);
        TDMInstallInfo.GetInstance().SetTDMGUIOption(Path.Combine(bin, "CMPFiles"), Path.Combine(bin, "BMP"), Path.Combine(bin, "Help"), Path.Combine(bin, "PDNFiles"));
        // As in a new process: no libraries registered, no regression cases open.
        LibraryInfo.GetInstance().RemoveAllLibraries();
        // Opening a regression library in the test folder keeps cases from other tests out of this
        // one.
        RGDataAccess.getInstance().OpenLibrary("none", dir);
        work = NewLibrary("work");
        // UserCfg.xml in the user configuration folder lists work as a non-primary User library at
        // its path. The folder may not exist yet, so it is created first.
        string userCfg = Path.Combine(new TDMAccess.FileAccess().GetUserConfigFilesFolderPath(), "UserCfg.xml");
        Directory.CreateDirectory(Path.GetDirectoryName(userCfg));
        File.WriteAllText(userCfg, "<ArrayOfLibCfg><LibCfg><Name>work</Name><Location>" + work
            + "</Location><Type>User</Type><IsPrimary>false</IsPrimary></LibCfg></ArrayOfLibCfg>");
        Dialogs.Answer();
    }

    public void Dispose()
    {
        // Dialogs are stopped before the library is released and the folder deleted.
        Dialogs.Stop();
        if (LMDataAccess._instance != null)
            LMDataAccess._instance.releaseLib();
        Directory.Delete(dir, true);
    }

    /// <summary>A library with bank MYBANK holding methane (C1) and ethane (C2).</summary>
    private string NewLibrary(string name)
    {
        string path = Path.Combine(dir, name + ".lb1");
        Assert.Equal(0, LMDataAccess.createNewLib(path));
        // Opened for writing and released at the end, so TDM can open the file itself.
        LMDataAccess.tryOpenLibFile(path, "", 0, WRITE);
        LMDataAccess lib = LMDataAccess._instance;
        lib.AddBank("MYBANK", "PURECOMP");
        lib.addUserComponent(path, "MYBANK", "PURECOMP", 0, "METHANE", "C1", 74828, "CH4");
        lib.addUserComponent(path, "MYBANK", "PURECOMP", 0, "ETHANE", "C2", 74840, "C2H6");
        lib.releaseLib();
        return path;
    }

    /// <summary>
    /// TDM.xml names work as the working library, Context defaults to Full and PURECOMP is the only
    /// database type. Libraries and Components start empty; the first GUI test reads back the
    /// Libraries that TDM writes into this file.
    /// </summary>
    private string TdmXml(string context = "Full")
    {
        string path = Path.Combine(dir, "TDM.xml");
        File.WriteAllText(path, "<MTGData><WorkingLibrary>work</WorkingLibrary><Context>" + context
            + "</Context><DBTypes><Name>PURECOMP</Name></DBTypes><Libraries /><Components /></MTGData>");
        return path;
    }

    /// <summary>Runs a GUI session on the TDM.xml: once the main window shows, steps drive it, then it is closed.</summary>
    private static void Session(string tdmXml, Action<TopForm> steps)
    {
        Exception failure = null;
        bool shown = false;
        // A Windows Forms timer ticks on the UI thread and only while a message loop runs, so it
        // fires during startTDM.
        Timer timer = new Timer { Interval = 100 };
        timer.Tick += (s, e) =>
        {
            // Polls every 100 ms until a TopForm is visible; earlier ticks return and wait for the
            // next one.
            TopForm form = Application.OpenForms.OfType<TopForm>().FirstOrDefault(f => f.Visible);
            if (form == null)
                return;
            // Stopping the timer first makes the steps run once, even when they pump messages and
            // a tick could otherwise arrive again.
            timer.Stop();
            shown = true;
            try
            {
                steps(form);
            }
            catch (Exception ex)
            {
                // An exception thrown inside a tick would reach TDM's message loop instead of the
                // test, so it is kept and rethrown after the session.
                failure = ex;
            }
            // Closing the form after either success or failure ends the session, so startTDM
            // returns.
            form.Close();
        };
        timer.Start();
        // startTDM returns 0 for a session that ran.
        Assert.Equal(0, TDMCom.startTDM(tdmXml));
        timer.Dispose();
        if (failure != null)
            ExceptionDispatchInfo.Capture(failure).Throw();
        // Fails a session that ended without a TopForm ever becoming visible, in which case the
        // steps never ran.
        Assert.True(shown, "TDM's main window did not open");
    }

    private static T Field<T>(object target, string name)
    {
        // Finds an instance field by name, public or not, on the object's runtime type, and casts
        // its value to T.
        return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
    }

    private static object Call(object target, string method, params object[] args)
    {
        // Takes the first instance method with that name and number of arguments, so among
        // overloads of equal arity the first one found is called.
        MethodInfo m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .First(x => x.Name == method && x.GetParameters().Length == args.Length);
        try
        {
            return m.Invoke(target, args);
        }
        catch (TargetInvocationException e)
        {
            // Unwraps the reflection wrapper so a failed assertion or TDM exception surfaces as
            // itself; the plain throw after it is never reached.
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            throw;
        }
    }

    private static T Ctl<T>(Control root, string name) where T : Control
    {
        // Searches all nested controls and expects exactly one with that name.
        return (T)root.Controls.Find(name, true).Single();
    }

    private static TreeNode Library(TopForm form, string name)
    {
        // Libraries are the children of the tree's first root node; Single fails if no node, or
        // more than one, has that text.
        return Field<TreeView>(form, "treeView1").Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == name);
    }

    /// <summary>A left click on a node of the library tree.</summary>
    private static void Click(TopForm form, TreeNode node)
    {
        TreeView tree = Field<TreeView>(form, "treeView1");
        // The node is selected before the handler runs, and the click point lies 2 pixels inside
        // its bounds.
        tree.SelectedNode = node;
        Call(form, "treeView1_MouseDown", tree, new MouseEventArgs(MouseButtons.Left, 1, node.Bounds.X + 2, node.Bounds.Y + 2, 0));
        // DoEvents runs the messages the click queued, so lists and grids are filled before the
        // steps read them.
        Application.DoEvents();
    }

    /// <summary>
    /// Answers TDM's file dialog with a file, typed as this machine's path into its name box,
    /// and its OK button. OK is pressed after this answer, so the dialogs it opens are answered too.
    /// </summary>
    private static bool ChooseFile(Form f, string path)
    {
        // Returns false for any other form, so predicates can be chained with ||, as with
        // ConfirmThermoML.
        if (!(f is TDMFileDlg))
            return false;
        // A dialog that already has a path is reported as answered, and OK is not queued again.
        if (f.Tag != null)
            return true;
        f.Tag = path;
        // Without a window manager the dialog is not activated, which is when it takes its filters.
        string filter = Field<string>(f, "filter");
        // If the combo lacks the first filter's display text, the part before '|' (for "XML|*.xml"
        // that is "XML"), the Activated handler is run by hand.
        if (filter != "" && !Field<ComboBox>(f, "filterCombo").Items.Contains(filter.Substring(0, filter.IndexOf('|'))))
            Call(f, "TDMFileDlg_Activated", f, EventArgs.Empty);
        Ctl<TextBox>(f, "selectedBox").Text = path;
        // BeginInvoke queues the OK click on the dialog's message loop, so it runs after this
        // method has returned true.
        f.BeginInvoke((MethodInvoker)(() => Call(f, "okButton_Click", f, EventArgs.Empty)));
        return true;
    }

    [Fact]
    public void GuiSessionShowsTheWorkingLibraryOpensAComponentAndWritesTheLibrariesBack()
    {
        string xml = TdmXml();
        Session(xml, form =>
        {
            TreeNode lib = Library(form, "work");
            // The working library's only bank.
            Assert.Equal(new[] { "MYBANK" }, lib.Nodes.Cast<TreeNode>().Select(n => n.Text));
            // Clicking the bank lists its components in the main form.
            Click(form, lib.Nodes[0]);
            TDMMainForm main = Field<TDMMainForm>(form, "tdmMainForm2");
            Assert.Equal(new[] { "METHANE", "ETHANE" }, main.listView1.Items.Cast<ListViewItem>().Select(i => i.Text));
            // Checking the second item, ETHANE, loads it into the basic data grid, where row 2,
            // column 0 shows its name.
            main.listView1.Items[1].Checked = true;
            Application.DoEvents();
            Assert.Equal("ETHANE", Ctl<C1.Win.C1FlexGrid.C1FlexGrid>(main, "gridBasic")[2, 0]);
        });

        MTGXml back;
        using (StreamReader r = new StreamReader(xml))
            back = (MTGXml)new XmlSerializer(typeof(MTGXml)).Deserialize(r);
        // The Libraries that TDM wrote back include work, with the path and type from UserCfg.xml.
        Assert.Contains(back.Libraries, l => l.Name == "work" && l.Path == work && l.Type == "User");
        // The Context given in TDM.xml is kept.
        Assert.Equal("Full", back.Context);
    }

    /// <summary>Confirms TDM's ThermoML import dialog once its reading of the file has ended.</summary>
    private static bool ConfirmThermoML(Form f)
    {
        if (!(f is ThermoMLDataCtl))
            return false;
        // OK is enabled once the file has been read, and Cancel is pressed only when OK is not
        // enabled. The method returns true whether or not a button was pressed.
        if (Ctl<Button>(f, "btnOk").Enabled)
            Call(f, "btnOk_Click", f, EventArgs.Empty);
        else if (Ctl<Button>(f, "btnCancel").Enabled)
            Call(f, "btnCancel_Click", f, EventArgs.Empty);
        return true;
    }

    /// <summary>A Library-Manager component file of propane (C3), exported from another library.</summary>
    private string PropaneFile()
    {
        // other is built by NewLibrary, so it also has C1 and C2. Only C3 is exported, and work
        // has no C3 before an import.
        string other = NewLibrary("other");
        LMDataAccess.tryOpenLibFile(other, "", 0, WRITE);
        LMDataAccess._instance.addUserComponent(other, "MYBANK", "PURECOMP", 0, "PROPANE", "C3", 74986, "C3H8");
        string propane = Path.Combine(dir, "propane.xml");
        Assert.True(LMDataAccess._instance.ExportComponentToXML("MYBANK", "C3", propane));
        // Released so the session can open work.
        LMDataAccess._instance.releaseLib();
        return propane;
    }

    [Fact]
    public void ThermoMLAndLibraryManagerFilesAreImportedIntoTheWorkingLibrary()
    {
        string propane = PropaneFile();
        Session(TdmXml(), form =>
        {
            // The bank node of work is selected as the import target.
            Click(form, Library(form, "work").Nodes[0]);
            // The file dialog gets methane.xml and the ThermoML dialog is then confirmed; both
            // predicates go to one Answer.
            Dialogs.Answer(f => ChooseFile(f, Path.Combine(bin, "Data", "methane.xml")) || ConfirmThermoML(f));
            // The same handler serves both import items, told apart by the menu item passed as
            // sender.
            Call(form, "menuImportComp_Click", Field<MenuItem>(form, "menuImportThermoML"), EventArgs.Empty);
            // Saving writes the ThermoML import to work before the second import.
            Call(form, "menuFileSave_Click", form, EventArgs.Empty);

            Click(form, Library(form, "work").Nodes.Cast<TreeNode>().Single(n => n.Text == "MYBANK"));
            Dialogs.Answer(f => ChooseFile(f, propane));
            Call(form, "menuImportComp_Click", Field<MenuItem>(form, "menuImportComp"), EventArgs.Empty);
            Call(form, "menuFileSave_Click", form, EventArgs.Empty);
        });

        LMDataAccess lib = LMDataAccess.instance(work, READ);
        object critical;
        lib.getPureComponentData("MYBANK", "PURECOMP", (int)PureComponentData.PureCompDataType.CRITICAL, "C1", out critical);
        // NewLibrary in this file writes no critical data, so this TC comes from the ThermoML
        // file.
        Assert.Equal(190.56, ((CriticalCompData)critical).TC);
        ArrayList alias, formula;
        lib.getComponents(work, "MYBANK", "PURECOMP", true, out alias, out formula);
        // Propane arrives under its exported alias, C3.
        Assert.Contains("C3", alias.Cast<string>());
    }

    [Fact]
    public void EditMadeBeforeAnImportIsKeptBySave()
    {
        string propane = PropaneFile();
        Session(TdmXml(), form =>
        {
            Click(form, Library(form, "work").Nodes[0]);
            TDMMainForm main = Field<TDMMainForm>(form, "tdmMainForm2");
            main.listView1.Items[1].Checked = true;
            Application.DoEvents();
            C1.Win.C1FlexGrid.C1FlexGrid grid = Ctl<C1.Win.C1FlexGrid.C1FlexGrid>(main, "gridBasic");
            // Row 2 is ETHANE, and column 5 is the cell the check below reads back as MW.
            grid[2, 5] = "30.07";
            // Raises the grid's value-changed handler, as a typed edit would.
            Call(main, "FixedCell_ValueChanged", grid, new C1.Win.C1FlexGrid.RowColEventArgs(2, 5));
            Dialogs.Answer(f => ChooseFile(f, propane));
            Call(form, "menuImportComp_Click", Field<MenuItem>(form, "menuImportComp"), EventArgs.Empty);
            // Propane joins METHANE and ETHANE in the list.
            Assert.Equal(3, main.listView1.Items.Count);
            Call(form, "menuFileSave_Click", form, EventArgs.Empty);
        });

        object basic;
        LMDataAccess.instance(work, READ).getPureComponentData("MYBANK", "PURECOMP", (int)PureComponentData.PureCompDataType.BASIC, "C2", out basic);
        // The edited MW survives the import and is saved.
        Assert.Equal(30.07, ((BasicCompData)basic).MW);
        // C3's basic data reads with a 0 return, so the import was saved as well.
        Assert.Equal(0, LMDataAccess.instance(work, READ).getPureComponentData("MYBANK", "PURECOMP", (int)PureComponentData.PureCompDataType.BASIC, "C3", out basic));
    }

    /// <summary>A batch file on the working library with one batch of these statements; returns its log.</summary>
    private string Batch(params string[] statements)
    {
        string file = Path.Combine(dir, "job.bat"), log = Path.Combine(dir, "batch.log");
        // The file lists the working library and the log file, then the statements between batch B
        // and endbatch, and @PROCESS last.
        File.WriteAllLines(file, new[] { "@WORKLIB=work", "@SYSLOG=" + log, "batch B" }.Concat(statements).Concat(new[] { "endbatch", "@PROCESS" }));
        // startBatch must return 0, and the log is read only after it returns.
        Assert.Equal(0, TDMCom.startBatch(file));
        return File.ReadAllText(log);
    }

    private static RegressCaseXML ReadCase(string rgx)
    {
        // Deserialises a .rgx file as RegressCaseXML.
        using (StreamReader r = new StreamReader(rgx))
            return (RegressCaseXML)new XmlSerializer(typeof(RegressCaseXML)).Deserialize(r);
    }

    [Fact]
    public void BatchOpensACaseFileIntoTheWorkingLibraryAndSavesItAsAnotherFile()
    {
        string copy = Path.Combine(dir, "copy.rgx");
        // Opens the case file shipped in Data and saves it under a new name in the same batch.
        Batch("open=" + Path.Combine(bin, "Data", "case.rgx"), "saveas=" + copy);

        RGDataAccess rg = RGDataAccess.getInstance();
        int caseId = rg.getRegressCaseId("VLE");
        Assert.True(caseId > 0);
        // The open creates work.rgl beside work.lb1 in the test folder.
        Assert.True(File.Exists(Path.Combine(dir, "work.rgl")));
        Assert.Equal(new[] { "C1", "C2" }, rg.getComponents(caseId).Cast<string>());

        RegressCaseXML saved = ReadCase(copy);
        Assert.Equal("VLE", saved.Case.CaseName);
        RGDataSetXML ds = saved.DataSets.Single();
        Assert.Equal(new[] { "DS1", "Equil" }, new[] { ds.dataSetName, ds.dataType });
        Assert.Equal(new[] { "T", "P", "X" }, ds.VARIABLES);
        // The second row holds four values for the three variables T, P and X.
        Assert.Equal(new[] { 160.0, 1500.0, 0.5, 0.5 }, ds.ROWS[1].Values);
        // The scenario lists DS1 as its only data set.
        Assert.Equal(new[] { "DS1" }, saved.Scenarios.Single().DataSets);
    }

    [Fact]
    public void RunningAScenarioInABatchReportsThatTheRegressionEngineIsNotAvailable()
    {
        // Opening succeeds, but running scenario SC1 writes the error and the engine's
        // NOT_AVAILABLE text to the log.
        string log = Batch("open=" + Path.Combine(bin, "Data", "case.rgx"), "run=SC1");
        Assert.Contains("Error while running scenario:SC1", log);
        Assert.Contains(Regress.Engine.NOT_AVAILABLE, log);
    }

    [Fact]
    public void BatchLinesThatAreIndentedCommentsOrBlankAreSkipped()
    {
        string copy = Path.Combine(dir, "copy.rgx");
        // A leading-space comment line and a whitespace-only line sit among the statements, and
        // the copy is still saved.
        Batch("  // the case to copy", "open=" + Path.Combine(bin, "Data", "case.rgx"), "   ", "saveas=" + copy);
        Assert.Equal("VLE", ReadCase(copy).Case.CaseName);
    }

    [Fact]
    public void TdmExeRefusesABatchFileWithoutAWorkingLibrary()
    {
        string file = Path.Combine(dir, "nowork.bat");
        // This batch file has no @WORKLIB line.
        File.WriteAllLines(file, new[] { "batch B", "open=case.rgx", "endbatch", "@PROCESS" });
        // TDM.exe is taken from its build output, five folders above the test output folder.
        string exe = Path.GetFullPath(Path.Combine(bin, "..", "..", "..", "..", "..", "TDM", "bin", "Debug", "net48", "bin", "TDM.exe"));
        // Runs TDM.exe under mono with -batch and the file name, capturing standard output.
        ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + exe + "\" -batch \"" + file + "\"")
        {
            UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = dir
        };
        using (Process tdm = Process.Start(start))
        {
            // Reading all output before waiting keeps a full output pipe from blocking the
            // process.
            string output = tdm.StandardOutput.ReadToEnd();
            // The process gets up to 60 seconds to exit; exit code 255 and the message mark the
            // refusal.
            Assert.True(tdm.WaitForExit(60000));
            Assert.Equal(255, tdm.ExitCode);
            Assert.Contains("No working library specified. Please specify '@WORKLIB' in your batch file", output);
        }
    }

    [Fact]
    public void RegressionCaseWithADataSetIsCreatedInTheGuiAndSaved()
    {
        string rgx = Path.Combine(dir, "new.rgx");
        string caseName = null;
        Session(TdmXml(), form =>
        {
            // Switches the main window to regression mode, then creates a new case.
            Call(form, "menuSelectMode_Click", Field<MenuItem>(form, "menuSelectMode"), EventArgs.Empty);
            Call(form, "menuFileNew_Click", form, EventArgs.Empty);
            TreeView tree = Field<TreeView>(Field<RegressCtlLib.TopCtl>(form, "regressTopCtl"), "RegressTreeView");
            // The new case is the only RG_CASE node under the first root node.
            TreeNode caseNode = tree.Nodes[0].Nodes.OfType<RegressCtlLib.RegressNode>().Single(n => n.NodeType == (int)RegressCtlLib.RegressNode.TYPE.RG_CASE);
            caseName = caseNode.Text;
            // A new case starts with one data set under Data Sets.
            Assert.Single(caseNode.Nodes.Cast<TreeNode>().Single(n => n.Text == "Data Sets").Nodes);
            // The case node is selected so that Save writes this case; the file dialog gets the
            // .rgx path.
            tree.SelectedNode = caseNode;
            Dialogs.Answer(f => ChooseFile(f, rgx));
            Call(form, "menuFileSave_Click", form, EventArgs.Empty);
        });

        RegressCaseXML saved = ReadCase(rgx);
        Assert.Equal(caseName, saved.Case.CaseName);
        Assert.Single(saved.DataSets);
        Assert.Single(saved.CalcOptions);
        // The saved file holds one data set, one set of calculation options and one scenario.
        Assert.Single(saved.Scenarios);
    }

    [Fact]
    public void PastedCopyOfACaseIsKept()
    {
        string caseName = null;
        Session(TdmXml(), form =>
        {
            Call(form, "menuSelectMode_Click", Field<MenuItem>(form, "menuSelectMode"), EventArgs.Empty);
            Call(form, "menuFileNew_Click", form, EventArgs.Empty);
            RegressCtlLib.TopCtl top = Field<RegressCtlLib.TopCtl>(form, "regressTopCtl");
            TreeView tree = Field<TreeView>(top, "RegressTreeView");
            TreeNode caseNode = tree.Nodes[0].Nodes.OfType<RegressCtlLib.RegressNode>().Single();
            caseName = caseNode.Text;
            tree.SelectedNode = caseNode;
            // The context-menu handler is called with the text "Copy" as sender, as its menu item
            // would call it.
            Call(top, "treeCtxMenu_OnClick", "Copy", EventArgs.Empty);
            // Pasting with the root node selected adds a second case node.
            tree.SelectedNode = tree.Nodes[0];
            Call(form, "menuPaste_Click", form, EventArgs.Empty);
            Assert.Equal(2, tree.Nodes[0].Nodes.OfType<RegressCtlLib.RegressNode>().Count());
        });

        // The copy is named Copy_1_of_ plus the original name, and it is still in the regression
        // data after the session.
        Assert.True(RGDataAccess.getInstance().getRegressCaseId("Copy_1_of_" + caseName) > 0);
    }

    [Fact]
    public void DetailedParametersEditedAndCancelledAreNotKeptInTheScenario()
    {
        // The initial value of 1.0 is what is checked after the cancel.
        RGScenarioParam a12 = new RGScenarioParam { ParamNm = "A12", InitialValue = 1.0, LoBound = -1.5e+35, UpBound = -1.5e+35 };
        RGScenarioBinParams pair = new RGScenarioBinParams { CompiNm = "C1", CompjNm = "C2", Params = new ArrayList { a12 } };
        RGScenario scenario = new RGScenario { CaseNm = "VLE", ScenarioNm = "SC1" };
        scenario.RegParams.Add(pair);
        // No session is needed: the dialog is built directly on the scenario and shown.
        RegressCtlLib.DetailedParamDlg dlg = new RegressCtlLib.DetailedParamDlg(scenario, null) { Compi = "C1", Compj = "C2" };
        dlg.Show();
        C1.Win.C1FlexGrid.C1FlexGrid grid = Field<C1.Win.C1FlexGrid.C1FlexGrid>(dlg, "detParamGrid");
        // Row 1, column 2 is edited to 2.5, and AfterEdit is raised as a typed edit would raise
        // it.
        grid[1, 2] = "2.5";
        Call(dlg, "detParamGrid_AfterEdit", grid, new C1.Win.C1FlexGrid.RowColEventArgs(1, 2));
        Call(dlg, "btnCancel_Click", dlg, EventArgs.Empty);

        // After Cancel the scenario still holds the same pair object, and A12 still starts at 1.0.
        Assert.Same(pair, scenario.RegParams.Cast<object>().Single());
        Assert.Equal(1.0, a12.InitialValue);
    }

    [Fact]
    public void DechemaFileIsImportedIntoANewCase()
    {
        Session(TdmXml(), form =>
        {
            Call(form, "menuSelectMode_Click", Field<MenuItem>(form, "menuSelectMode"), EventArgs.Empty);
            // The file dialog gets vp.ikc, and FileOpen_Click with rgIkcImport as sender imports
            // it.
            Dialogs.Answer(f => ChooseFile(f, Path.Combine(bin, "Data", "vp.ikc")));
            Call(form, "FileOpen_Click", Field<MenuItem>(form, "rgIkcImport"), EventArgs.Empty);
        });

        RGDataAccess rg = RGDataAccess.getInstance();
        int[] ids;
        string[] names;
        rg.getAllCaseIdName(out ids, out names);
        // The constructor opened an empty regression library, so the imported case is the only
        // one.
        int caseId = ids.Single();
        Assert.Equal(new[] { "C1" }, rg.getComponents(caseId).Cast<string>());
        string dataSet = rg.getAllDataSets(caseId).Keys.Cast<string>().Single();
        RGDataSet ds = new RGDataSet { caseId = caseId, dataSetId = (int)rg.getDSId(caseId, dataSet) };
        // QueryData fills the data set from the regression data.
        ds.QueryData(rg, RGUtil.getInstance());
        Assert.Equal("TDepProp", ds.dataType);
        Assert.Equal(new[] { "T", "VapPres" }, ds.dataVariableList.Cast<string>());
        // There are three rows, and the second row's first value is a temperature of 110.
        Assert.Equal(3, ds.dataRows.Count);
        Assert.Equal(110.0, ((DataItem)((DataRow)ds.dataRows[1]).data[0]).DataPoint);
    }

    [Fact]
    public void SystemLibraryWithAnAmpersandInItsNameIsRegisteredAtStart()
    {
        // A system library (type 11) named R&D in the system library folder.
        string sysLib = Path.Combine(new TDMAccess.FileAccess().GetSystemLibraryFolderPath(), "R&D.lb1");
        Directory.CreateDirectory(Path.GetDirectoryName(sysLib));
        Assert.Equal(0, LMDataAccess.createNewLib(sysLib));
        // Rewrites the LibraryType attribute from 13 to 11. If the text holds no LibraryType="13",
        // Replace leaves the file unchanged. The file is in the shared system library folder, not
        // the test folder, so finally deletes it.
        File.WriteAllText(sysLib, File.ReadAllText(sysLib).Replace("LibraryType=\"13\"", "LibraryType=\"11\""));
        try
        {
            // Library throws unless exactly one library node is named R&D, so finding it is the
            // check itself.
            Session(TdmXml(), form => Assert.NotNull(Library(form, "R&D")));
        }
        finally
        {
            File.Delete(sysLib);
        }
    }
}
