/*
 * Exercises the main form's data tools against a fresh library. Most tests make one with
 * NewLibrary, show its MYBANK pure-component bank, check components, and then call handlers
 * directly, by name through Call or through reflection. Each result is asserted both on the
 * controls and on the records read back through LMDataAccess. A handler that opens a modal dialog
 * blocks until that dialog closes, so Dialogs.Answer is armed before such a call and its timer
 * fills in and closes the dialog. In gridBasic, row 2 holds methane (C1), row 3 holds ethane (C2),
 * and column 5 holds the molecular weight.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using C1.Win.C1Chart;
using C1.Win.C1FlexGrid;
using NPOI.HSSF.UserModel;
using TDMAccess;
using TDMCtlLib;
using Xunit;

public partial class TDMMainFormTests
{
    [Fact]
    public void ComponentDataIsCopiedAndPasted()
    {
        string path = NewLibrary("user.lb1");
        Show(path, "MYBANK", "PURECOMP");
        Check("METHANE");
        Check("ETHANE");
        C1FlexGrid grid = Ctl<C1FlexGrid>("gridBasic");
        grid.Focus();
        // Copies methane's molecular weight from row 2 and pastes it onto ethane's row 3.
        grid.Select(2, 5);
        main.CopyDataFromComponentCtl();
        grid.Select(3, 5);
        main.PasteDataIntoComponentCtl();
        Assert.Equal("16.043", Convert.ToString(grid[3, 5]));
        // The paste must reach the library as well as the grid: ethane's BASIC record, read back
        // under C2, has to hold the pasted 16.043.
        Assert.Equal(16.043, ((BasicCompData)Data(LMDataAccess.instance(path, 0), "C2", PureComponentData.PureCompDataType.BASIC)).MW);
    }

    [Fact]
    public void CorrelationIsPlotted()
    {
        string path = NewLibrary("user.lb1");
        Show(path, "MYBANK", "PURECOMP");
        Check("METHANE");
        SelectTab("pureCompTab", "TempDep");
        Ctl<RadioButton>("vapPresRad").Checked = true;
        // Correlation 20 is expected to be preselected once the vapour-pressure radio is checked.
        Assert.Equal("20", Ctl<ComboBox>("corrNo").Text);
        main.plotBut_Click(Ctl<Button>("plotBut"), EventArgs.Empty);

        chartForm cf = chartForm.getInstance(0, null);
        ChartDataSeries curve = cf.chart.ChartGroups.Group0.ChartData.SeriesList[0];
        Assert.Equal(1, cf.chart.ChartGroups.Group0.ChartData.SeriesList.Count);
        // The curve's X values are reciprocal temperatures and every tenth point is checked. 1/X
        // must lie in 91 to 190, with the small margin absorbing rounding from the inversion. Y
        // must equal exp(14 − 1000/T) to six decimals; for example, T = 100 gives exp(4) ≈ 54.598.
        for (int i = 0; i < curve.X.Length; i += 10)
        {
            double t = 1.0 / (double)curve.X[i];
            Assert.InRange(t, 91.0 - 1e-9, 190.0 + 1e-9);
            Assert.Equal(Math.Exp(14.0 - 1000.0 / t), (double)curve.Y[i], 6);
        }
        // The chart form is disposed so it does not stay open after the test.
        cf.Dispose();
    }

    [Fact]
    public void PropertySynthesisHandsTheSelectedComponentToThePredictionTool()
    {
        string path = NewLibrary("user.lb1");
        Show(path, "MYBANK", "PURECOMP");
        // The first item in the bank's list is the component handed to the tool.
        Ctl<ListView>("listView1").Items[0].Selected = true;
        // The tool is not available here; the handler writes its refusal to the console.
        StringWriter console = new StringWriter();
        // Console output is redirected to a StringWriter so the handler's refusal can be read. The
        // finally block restores the real writer even if the call throws, so later tests still
        // print.
        TextWriter stdout = Console.Out;
        Console.SetOut(console);
        try
        {
            main.CallPropSynthesisGui();
        }
        finally
        {
            Console.SetOut(stdout);
        }
        // Besides the refusal, the call must have created the folder dir/user/MYBANK.
        Assert.True(Directory.Exists(Path.Combine(dir, "user", "MYBANK")));
        Assert.Contains(Module1.PREDICTION_TOOL_NOT_AVAILABLE, console.ToString());
    }

    [Fact]
    public void UnitsSlateIsMadeAndChanged()
    {
        // User slates persist beside the test run (TDMUser), so each run makes one of its own.
        string name = "U" + Guid.NewGuid().ToString("N").Substring(0, 7).ToUpper();
        UomSlateForm slates = new UomSlateForm();
        slates.Show();
        // The first answer fills the create dialog with the new slate's name and SI as its base
        // slate, then presses OK. It has to be armed before btnCreate_Click, which waits on that
        // dialog.
        Dialogs.Answer(f =>
        {
            Ctl<TextBox>(f, "tb_DBName").Text = name;
            Ctl<ComboBox>(f, "cmbSlateName").Text = "SI";
            Call(f, "btn_OK_Click", f, EventArgs.Empty);
            return true;
        });
        Call(slates, "btnCreate_Click", slates, EventArgs.Empty);
        ListView list = Ctl<ListView>(slates, "listAvailableSlates");
        // Single fails if the new name is missing or listed twice.
        ListViewItem made = list.Items.Cast<ListViewItem>().Single(i => i.Text == name);
        // A slate based on SI gives temperature the unit K.
        UOMProperty temp = UOMServ.instance().getSlateUomValues(name).Single(p => p.propClass == "temp");
        Assert.Equal("K", temp.Uom);

        // The selected item is the slate btnEdit_Click opens. Its grid holds the property class in
        // column 1 and the unit in column 2; temperature is switched to C and saved.
        made.Selected = true;
        Dialogs.Answer(f =>
        {
            DataGridView units = Ctl<DataGridView>(f, "grid");
            units.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[1].Value == "temp").Cells[2].Value = "C";
            Call(f, "btnSave_Click", f, EventArgs.Empty);
            return true;
        });
        Call(slates, "btnEdit_Click", slates, EventArgs.Empty);
        // Reading the slate back through UOMServ shows the change reached the stored slate, not
        // just the grid.
        Assert.Equal("C", UOMServ.instance().getSlateUomValues(name).Single(p => p.propClass == "temp").Uom);
        slates.Dispose();
    }

    [Fact]
    public void ComponentDataIsExportedToExcel()
    {
        string path = NewLibrary("user.lb1"), xls = Path.Combine(dir, "export.xls");
        Show(path, "MYBANK", "PURECOMP");
        Check("METHANE");
        SelectTab("pureCompTab", "Custom");
        // userPropCtxMenu is private, so it is read by reflection. Clicking Insert > Critical > TC
        // adds the critical temperature as a column in the custom grid.
        ContextMenu props = (ContextMenu)typeof(TDMMainForm).GetField("userPropCtxMenu", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(main);
        MenuItem insert = props.MenuItems.Cast<MenuItem>().Single(m => m.Text == "Insert");
        insert.MenuItems.Cast<MenuItem>().Single(m => m.Text == "Critical").MenuItems.Cast<MenuItem>().Single(m => m.Text == "TC").PerformClick();

        Dialogs.Answer(f =>
        {
            // Only the save dialog is filled in; returning false leaves any other dialog to be
            // closed with OK.
            if (!(f.Text == "Save Excel file as"))
                return false;
            // Mono's file dialog: the file name box and the Save button.
            f.Controls.OfType<ComboBox>().Single(c => c.DropDownStyle != ComboBoxStyle.DropDownList).Text = xls;
            f.Controls.OfType<Button>().Single(b => b.Text == "Save").PerformClick();
            return true;
        });
        Call(main, "custExcelButton_Click", main, EventArgs.Empty);
        using (FileStream fs = File.OpenRead(xls))
        {
            NPOI.SS.UserModel.ISheet sheet = new HSSFWorkbook(fs).GetSheetAt(0);
            Assert.Equal("Custom Properties", sheet.SheetName);
            // the grid's values, in the units its unit row shows
            string unit = sheet.GetRow(1).GetCell(1).StringCellValue;
            Assert.Equal("METHANE", sheet.GetRow(2).GetCell(0).StringCellValue);
            // The expected value is 190.56 K converted into the unit named in row 1. If that unit
            // is K, the cell must hold exactly 190.56.
            Assert.Equal(UOMServ.instance().convert(190.56, "temp", "K", unit), sheet.GetRow(2).GetCell(1).NumericCellValue, 6);
        }
    }

    [Fact]
    public void DeleteBlanksTheCellsSelectedUpward()
    {
        string path = NewLibrary("user.lb1");
        Show(path, "MYBANK", "PURECOMP");
        Check("METHANE");
        Check("ETHANE");
        C1FlexGrid grid = Ctl<C1FlexGrid>("gridBasic");
        grid.Focus();
        // the cursor on ethane's molecular weight, the selection dragged up to methane's
        grid.Select(3, 5, 2, 5);
        // The key handler is called directly with Delete. The assertions check that a range whose
        // end row lies above its anchor still blanks methane's cell and changes its stored weight.
        C1FlexGridEventsUtil.instance()._flex_keyDown(grid, new KeyEventArgs(Keys.Delete));
        Assert.Equal("", Convert.ToString(grid[2, 5]));
        Assert.NotEqual(16.043, ((BasicCompData)Data(LMDataAccess.instance(path, 0), "C1", PureComponentData.PureCompDataType.BASIC)).MW);
    }

    [Fact]
    public void ComponentBrowserWithNoBankChosenFiltersToAnEmptyList()
    {
        // the browser as the binary data controls open it when no library holds a pure-component bank
        CompSelect browser = new CompSelect(new string[0], "PURECOMP");
        browser.Show();
        Ctl<TextBox>(browser, "compFilt").Text = "METH";
        // With an empty bank array, typing METH must leave selectList with no items.
        Assert.Empty(browser.selectList.Items);
        browser.Dispose();
    }
}
