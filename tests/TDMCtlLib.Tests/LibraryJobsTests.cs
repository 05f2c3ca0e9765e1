/*
 * Drives the library-level dialogs: adding user components, picking and opening library files,
 * creating banks, password protection, and dragging a component between libraries. Libraries are
 * created and opened through LMDataAccess, registered as LibraryNode objects by
 * WindowsSecurityWorker.execute, and turned into tree nodes by NodeDataBuilder. Dialogs are filled
 * through their named controls, and their OK handlers are called by name. Where a handler raises
 * message boxes, Dialogs.Answer is armed first and its Seen list is asserted afterwards. After
 * direct writes, releaseLib is called before the library is opened again through a node or Show.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using TDMAccess;
using TDMCtlLib;
using Xunit;

public partial class TDMMainFormTests
{
    /// <summary>Adds a user component through its dialog; the answer given to the CAS question.</summary>
    private void AddUserComponent(string path, string primary, string name, string alias, string cas, DialogResult casAnswer)
    {
        UserCompDialog dlg = new UserCompDialog();
        // The dialog gets the shown library node, the library file, a primary library, the bank
        // and its type, and NEW mode.
        dlg.CurrentNodeData = main.LIBRARYNODE;
        dlg.LIBOPEN = path;
        dlg.LIBPRIM = primary;
        dlg.DBTYPE = "PURECOMP";
        dlg.BANKNAME = "MYBANK";
        dlg.COMPONENTADDMODE = e_CompAddMode.NEW;
        Ctl<TextBox>(dlg, "NameBox").Text = name;
        Ctl<TextBox>(dlg, "AliasBox").Text = alias;
        Ctl<TextBox>(dlg, "FormulaBox").Text = "C3H8";
        Ctl<TextBox>(dlg, "CasBox").Text = cas;
        Ctl<TextBox>(dlg, "IDBox").Text = "21000003";
        // Every dialog is answered here: the CAS warning with casAnswer and any other with OK.
        // Setting DialogResult is what closes the modal form, and returning true stops Dialogs
        // from overriding it.
        Dialogs.Answer(f => { f.DialogResult = f.Text == "Invalid CAS no." ? casAnswer : DialogResult.OK; return true; });
        Call(dlg, "OkButton_Click", dlg, EventArgs.Empty);
    }

    [Fact]
    public void UserComponentIsAddedAndAWrongCasNumberRefused()
    {
        // The primary library is created empty; its path reaches the dialog as LIBPRIM.
        string path = NewLibrary("user.lb1"), primary = Path.Combine(dir, "primary.lb1");
        LMDataAccess.createNewLib(primary);
        Show(path, "MYBANK", "PURECOMP");

        // 74-98-7 fails the CAS check digit: 8×1 + 9×2 + 4×3 + 7×4 = 66, which ends in 6, not 7.
        // Answering No leaves the list at the two components the library started with.
        AddUserComponent(path, primary, "PROPANE", "C3", "74-98-7", DialogResult.No);
        Assert.Contains(Dialogs.Seen, d => d.StartsWith("Invalid CAS no."));
        Assert.True(main.loadList(true, 1));
        Assert.Equal(2, Ctl<ListView>("listView1").Items.Count);

        // With the valid 74-98-6, no CAS warning is recorded and PROPANE is listed third with its
        // alias and formula.
        AddUserComponent(path, primary, "PROPANE", "C3", "74-98-6", DialogResult.No);
        Assert.DoesNotContain(Dialogs.Seen, d => d.StartsWith("Invalid CAS no."));
        Assert.True(main.loadList(true, 1));
        Assert.Equal("PROPANE|C3|C3H8", string.Join("|", Ctl<ListView>("listView1").Items[2].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text)));
        BasicCompData basic = (BasicCompData)Data(LMDataAccess.instance(path, 0), "C3", PureComponentData.PureCompDataType.BASIC);
        // The dashed CAS number is stored as the integer 74986, and the ID box text is stored as a
        // long.
        Assert.Equal(new object[] { 74986, 21000003L }, new object[] { basic.CASNO, basic.zaldelinID });
    }

    [Fact]
    public void FileDialogTakesAFilePickedInItsTree()
    {
        string lib = Path.Combine(dir, "user.lb1");
        // An empty file is enough, since the dialog only has to list it.
        File.WriteAllText(lib, "");
        TDMFileDlg dlg = new TDMFileDlg { DefaultExt = "lb1" };
        dlg.Show();
        // The '>' button takes the tree to the folder typed; then the file is clicked in the list.
        Ctl<TextBox>(dlg, "selectedBox").Text = dir + "/";
        Call(dlg, "goButton_Click", dlg, EventArgs.Empty);
        ListView files = Ctl<ListView>(dlg, "listView1");
        files.Items.Cast<ListViewItem>().Single(i => i.Text == "user.lb1").Selected = true;
        Call(dlg, "listView1_Click", files, EventArgs.Empty);
        Call(dlg, "okButton_Click", dlg, EventArgs.Empty);
        // Seen being empty means no message box was recorded while picking the file.
        Assert.Empty(Dialogs.Seen);
        Assert.True(dlg.FilePathValid);
        // The dialog may return backslash separators, so they are turned into '/' and the path is
        // normalised before comparing.
        Assert.Equal(lib, Path.GetFullPath(dlg.FileName.Replace('\\', '/')));
        dlg.Dispose();
    }

    [Fact]
    public void LibraryOpenedThroughTheFileDialogGetsItsWorkingCopy()
    {
        string path = NewLibrary("opened.lb1"), copy = Path.Combine(TDMInstallInfo.GetInstance().TDM_TMP_FOLDER_PATH, "opened.lb1");
        // Any earlier working copy is removed first so that its presence afterwards comes from
        // this test; it is removed again at the end.
        File.Delete(copy);
        TDMFileDlg dlg = new TDMFileDlg { DefaultExt = "lb1" };
        dlg.Show();
        Ctl<TextBox>(dlg, "selectedBox").Text = path;
        Call(dlg, "okButton_Click", dlg, EventArgs.Empty);
        dlg.Dispose();
        // The library is registered under the dialog's path; a click on it copies it to the temporary folder.
        LibraryNode node = new WindowsSecurityWorker().execute("opened", dlg.FileName, false);
        // The copy must land in the temporary folder under the library's own file name.
        new TdmUtils().CopyFileFromOrigToTemp(node, LMDataAccess.instance(node.Path, 0));
        Assert.True(File.Exists(copy));
        File.Delete(copy);
    }

    [Fact]
    public void DatabankAndLibraryAreAdded()
    {
        string path = Path.Combine(dir, "new.lb1");
        // createNewLib returns 0 for a newly created library.
        Assert.Equal(0, LMDataAccess.createNewLib(path));
        // The library is opened for writing with an empty password. The dialog's OK handler only
        // fixes dbName, which AddBank then writes into the open library.
        LMDataAccess.tryOpenLibFile(path, "", 0, WRITE);
        NewDatabankDlg dlg = new NewDatabankDlg();
        dlg.DATABANKTYPE = "PURECOMP";
        Ctl<TextBox>(dlg, "tb_DBName").Text = "NEWBANK";
        Call(dlg, "btn_OK_Click", dlg, EventArgs.Empty);
        Assert.True(LMDataAccess._instance.AddBank(dlg.dbName, "PURECOMP"));
        // The library is released before it is registered and built into a tree.
        LMDataAccess._instance.releaseLib();

        LibraryNode node = new WindowsSecurityWorker().execute("new", path, false);
        TreeNode tree = new NodeDataBuilder(null).buildNode(node, "PURECOMP", "", false, null);
        // The built node must have exactly one child, the new bank.
        Assert.Equal(new[] { "NEWBANK" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
        Show(path, "NEWBANK", "PURECOMP");
        // A fresh bank shows no components.
        Assert.Empty(Ctl<ListView>("listView1").Items);
    }

    [Fact]
    public void PasswordProtectedLibraryOpensWithItsPasswordOnly()
    {
        string path = NewLibrary("user.lb1");
        LibraryNode node = Show(path, "MYBANK", "PURECOMP");
        TDMLibAccessProtectionDlg dlg = new TDMLibAccessProtectionDlg();
        dlg.SetData(node, path);
        // Sets view protection with matching new and confirm passwords.
        Ctl<RadioButton>(dlg, "viewProtectionRadio").Checked = true;
        Ctl<TextBox>(dlg, "newPasswordText").Text = "secret";
        Ctl<TextBox>(dlg, "confirmPasswordText").Text = "secret";
        Call(dlg, "okButton_Click", dlg, EventArgs.Empty);
        LMDataAccess._instance.releaseLib();

        LibraryNode wrong = new WindowsSecurityWorker().execute("user", path, false);
        wrong.Password = "guess";
        // With the wrong password, the node builds with no banks and is left locked.
        Assert.Empty(new NodeDataBuilder(null).buildNode(wrong, "PURECOMP", "", false, null).Nodes);
        Assert.True(wrong.Locked);

        // With the right password passed to Show, both components are listed and the node is
        // unlocked.
        Show(path, "MYBANK", "PURECOMP", "secret");
        Assert.Equal(2, Ctl<ListView>("listView1").Items.Count);
        Assert.False(main.LIBRARYNODE.Locked);
    }

    [Fact]
    public void ComponentIsCopiedFromOneLibraryToAnother()
    {
        // The target library gets its own bank, TBANK, which is written and released before the
        // drag.
        string source = NewLibrary("source.lb1"), target = Path.Combine(dir, "target.lb1");
        LMDataAccess.createNewLib(target);
        LMDataAccess.tryOpenLibFile(target, "", 0, WRITE);
        LMDataAccess._instance.AddBank("TBANK", "PURECOMP");
        LMDataAccess._instance.releaseLib();
        Show(source, "MYBANK", "PURECOMP");

        // What the list's drag (listView1_ItemDrag) hands on: the library, bank and components dragged.
        ListViewItem item = Ctl<ListView>("listView1").Items[1];
        // Item 1 is the second component, ethane. Its subitems 1 and 2 are the alias and formula,
        // the same column order the user-component test asserts.
        componentInfoCollection dragged = new componentInfoCollection { strDbankName = "MYBANK", strLibLocation = source, strDbankType = "PURECOMP" };
        dragged.compInfo = new[] { new componentInfo { aliasName = new[] { item.SubItems[1].Text }, componentName = item.Text, formula = item.SubItems[2].Text } };
        // The drop handler is configured with the source node, the list as source type, and the
        // target node and bank.
        DragDropEventHandler drop = DragDropEventHandler.getInstance();
        drop.SOURCENODEDATA = main.LIBRARYNODE;
        drop.SOURCEDATATYPE = typeof(ListView);
        drop.TARGETNODEDATA = new WindowsSecurityWorker().execute("target", target, false);
        drop.TARGETDATABANKINFO = new LibDatabankInfo { strLibLocation = target, strDbankName = "TBANK", strDbankType = "PURECOMP" };
        // Every question raised during the drop is answered Yes.
        Dialogs.Answer(f => { f.DialogResult = DialogResult.Yes; return true; });
        // The drop receives a DataObject wrapping the collection, a new TreeView as sender, and
        // Move as the effect.
        drop.targetView_DragDrop(new TreeView(), new DragEventArgs(new DataObject(dragged), 0, 0, 0, DragDropEffects.Move, DragDropEffects.Move));

        LMDataAccess copy = LMDataAccess.instance(target, 0);
        ArrayList alias, formula;
        // Only ethane reaches TBANK.
        Assert.Equal(new object[] { "ETHANE" }, copy.getComponents(target, "TBANK", "PURECOMP", true, out alias, out formula).ToArray());
        object critical;
        // Ethane's critical data is read back under C2, the key it had in the source library, and
        // must carry TC 305.32.
        copy.getPureComponentData("TBANK", "PURECOMP", (int)PureComponentData.PureCompDataType.CRITICAL, "C2", out critical);
        Assert.Equal(305.32, ((CriticalCompData)critical).TC);
    }

    [Fact]
    public void AliasesAreCheckedWhenAnInvalidFormulaIsAccepted()
    {
        string path = NewLibrary("user.lb1"), primary = Path.Combine(dir, "primary.lb1");
        LMDataAccess.createNewLib(primary);
        Show(path, "MYBANK", "PURECOMP");
        // Same setup as AddUserComponent, but with a lower-case formula and a 9-character alias.
        UserCompDialog dlg = new UserCompDialog();
        dlg.CurrentNodeData = main.LIBRARYNODE;
        dlg.LIBOPEN = path;
        dlg.LIBPRIM = primary;
        dlg.DBTYPE = "PURECOMP";
        dlg.BANKNAME = "MYBANK";
        dlg.COMPONENTADDMODE = e_CompAddMode.NEW;
        Ctl<TextBox>(dlg, "NameBox").Text = "PROPANE";
        Ctl<TextBox>(dlg, "AliasBox").Text = "PROPANE12";
        Ctl<TextBox>(dlg, "FormulaBox").Text = "c3h8";
        Ctl<TextBox>(dlg, "CasBox").Text = "74-98-6";
        Ctl<TextBox>(dlg, "IDBox").Text = "21000003";
        // Yes to keeping the invalid formula
        Dialogs.Answer(f => { f.DialogResult = f.Text == "Invalid formula" ? DialogResult.Yes : DialogResult.OK; return true; });
        Call(dlg, "OkButton_Click", dlg, EventArgs.Empty);
        // the alias of 9 characters is refused, and the component not added
        Assert.True(main.loadList(true, 1));
        Assert.Equal(2, Ctl<ListView>("listView1").Items.Count);
        // Both the formula warning and the alias message are recorded, so accepting the invalid
        // formula moves on to the alias check.
        Assert.Contains(Dialogs.Seen, d => d.StartsWith("Invalid formula"));
        Assert.Contains(Dialogs.Seen, d => d.Contains("maximum of 12 aliases"));
        dlg.Dispose();
    }
}
