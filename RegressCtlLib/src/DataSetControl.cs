/*
 * Hosts a three-tab editor (data setup, data table, table generation) for one dataset as a
 * UserControl, and wires its grids, list views, unit-of-measure controls and context menus in the
 * constructor. In dataSetGrid, rows 0 and 1 are headers and column 0 holds row numbers. From
 * column 1 the columns come in groups of three per variable: data point, uncertainty and
 * uncertainty unit. Cell edits pass through dataSetGrid_AfterEdit, which validates, restyles and
 * stores unit-converted values in each data-point cell's UserData. The grid context menu inserts,
 * appends, clears or deletes rows while keeping dataRowForSave, tot_Rows and every registered calc
 * scenario aligned with the grid. loadData(RGDataSet) must supply dataSetObj before the context
 * menu runs, since the menu reads its case and dataset ids.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using C1.Win.C1FlexGrid;
using System.Collections;
using P2DotNet;
using TDMAccess;
namespace RegressCtlLib{
    public partial class DataSetControl : UserControl {

        private bool isProgrammatic = false;

        private System.Collections.ArrayList hc = new System.Collections.ArrayList();
        private System.Collections.ArrayList hc1 = new System.Collections.ArrayList();
        /// <summary>
        /// Holds one entry per grid data row, so list index = grid row - 2; the context menu
        /// inserts, appends and removes entries together with grid rows to keep that offset.
        /// </summary>
        private System.Collections.ArrayList dataRowForSave = new System.Collections.ArrayList();

        /// <summary>
        /// Reset to the setup page each time loadData(RGDataSet) is called.
        /// </summary>
        private e_DSTABPAGE e_prevTabPage;

        private Hashtable methodslates = new Hashtable();
        /// <summary>
        /// Name of the cell style that both defaultDataGrid and dataSetGrid register with a
        /// two-choice drop-down for uncertainty units.
        /// </summary>
        private const string DATAGRID_STYLE_UNCERTUOM = "UncertUOM";

        /// <summary>
        /// dataSetgridCtxMenu_OnClick dispatches on the trimmed MenuItem text, so these strings act
        /// both as labels and as command keys; the Add item is added hidden and is only triggered
        /// from code.
        /// </summary>
        private const string DATAGRID_CTXMENU_INSERT = "Insert row";
        private const string DATAGRID_CTXMENU_ADD = "Add";
        private const string DATAGRID_CTXMENU_REMOVE = "Delete row";
        private const string DATAGRID_CTXMENU_CLEARCELLS = "Clear cell(s)";
        private const string DATAGRID_CTXMENU_CLEARROW = "Clear row";
        private const string DATAGRID_CTXMENU_CLEARCOLUMN = "Clear column";
        /// <summary>
        /// Style names for drop-down cells in dataGen_VarDtls_Grid; the constructor supplies their
        /// choice lists.
        /// </summary>
        private const string DATAGEN_STYLE_INCR_POINTS = "PointIncr";
        private const string DATAGEN_STYLE_ACTIVE = "Active";

        private const string LISTVIEW_CTXMENU_DELETE = "Remove";

        /// <summary>
        /// While true, dataSetGrid_AfterEdit returns without validating, restyling or converting
        /// anything.
        /// </summary>
        private bool boolUomBatchProcess = false;

        // These maps are used for mapping of the Component DataType Display Names with Short Names as defined in Enums.
        private Hashtable mapShortName_Display_DataType = new Hashtable();
        private Hashtable mapDisplay_ShortName_DataType = new Hashtable();

        // datagen gets the components in the first column but actual ones are available in the hashtable
        private Hashtable datagendisplay_uom = new Hashtable();
        /// <summary>
        /// Column offsets within one three-column variable group, counted from the group's first
        /// column.
        /// </summary>
        private const int OFFSET_DATAPOINT = 1;
        private const int OFFSET_UNCERT = 2;
        private const int OFFSET_UNCERT_UOM = 3;
        /// <summary>
        /// Set by loadData(RGDataSet); the context menu reads its caseId and dataSetId when it
        /// resizes calc-scenario rows.
        /// </summary>
        private TDMAccess.RGDataSet dataSetObj;
        private TDMAccess.RGUtil rgUtilObj;
        /// <summary>
        /// Wraps dataSetGrid_AfterEdit and is created in the constructor; because it is public,
        /// code outside the class can add it to or remove it from grid events.
        /// </summary>
        public RowColEventHandler roColEventHandler;
        /// <summary>
        /// Starting value of tot_Rows. The context menu adds one per inserted or appended row and
        /// subtracts one per deleted row, and clicks the hidden Add item when the count falls to 2.
        /// </summary>
        private const int DEFAULT_NO_ROWS = 12;
        private int tot_Rows;
        private RGDataAccess rgServer;
        /// <summary>
        /// Column descriptions passed to initializeDataRowVariable whenever the context menu
        /// creates a row.
        /// </summary>
        private DataTableColInfo[] colHeader;
        /// <summary>
        /// Maps a control to the colour of the frame painted around it; a frame appears only when
        /// the control is a direct child of a container whose Paint event is hooked to
        /// DataSetControl_Paint.
        /// </summary>
        private System.Collections.Generic.Dictionary<object, Color> colorControls = new System.Collections.Generic.Dictionary<object, Color>();
        /// <summary>
        /// Checks each edited dataSetGrid cell and reports whether component fractions need
        /// updating.
        /// </summary>
        private TDMCtlLib.TDMDataValidation tdmDataValidn;
        private System.Windows.Forms.GroupBox groupBox2;
        public System.Windows.Forms.ListView caseCompsView;
        public System.Windows.Forms.ListView dataSetCompsView;

        private ColorDialog colorDialog1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox cmbDataType;
        private System.Windows.Forms.GroupBox grpDataType;
        private System.Windows.Forms.GroupBox grpBoxComponents;

        private System.ComponentModel.Container components = null;

        /// <summary>
        /// While true, an edit in an uncertainty-unit column does not trigger revalidation of the
        /// uncertainty column beside it.
        /// </summary>
        bool isProcessingKeyDownEvent = false;
        private C1FlexGrid dataSetGrid;
        private ContextMenu dataSetgridCtxMenu;
        private C1FlexGrid defaultDataGrid;
        private ListView avlblmethodslates;
        private ListView selmethodslates;
        private RadioButton radioMassFrac;
        private RadioButton radioMoleFrac;
        private GroupBox groupBox7;
        private ComboBox mscombobox1;
        private GroupBox groupBox13;
        private Button mtguibutton1;
        private Button mtguibutton;
        private C1FlexGrid dataGen_VarDtls_Grid;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.RichTextBox DiagTextBox;
        private ComboBox cmbMethodSlate;
        private ToolTip proTip;
        private TDMCtlLib.DragAndDropListView dataTypeVarsView_Select1;
        private TDMCtlLib.DragAndDropListView dataTypeVarsView_Available1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lblDatTypeHeader_DataTable;
        private System.Windows.Forms.Label lblDatTypeHeader_DataGen;
        private System.Windows.Forms.Button btnDiagnostics;
        private System.Windows.Forms.Button btnGenerateData;
        private System.Windows.Forms.Button btnFillTable;
        private ContextMenu compSelect_CtxMenu;
        private ContextMenu dataVarSelect_CtxMenu;
        private System.Windows.Forms.GroupBox grpBoxViewOption;
        private System.Windows.Forms.GroupBox grpDataSetUpStatus;
        private System.Windows.Forms.Label lblDataSetUpStatus;
        public System.Windows.Forms.TabControl dataSetTabControl;
        public TabPage dataSetUpTabPage;
        private TabPage dataTableTabPage;
        private TabPage tableGenTabPage;

        // DataSetUpTab
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox fileReference;
        private System.Windows.Forms.TextBox litReference;
        private System.Windows.Forms.TextBox description;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.GroupBox grpBoxIsoCond;
        private AxPVUOMLib.AxPVUOM axPVUOMTemp;
        private TextBox tbTemp;
        private TextBox tbPres;
        private AxPVUOMLib.AxPVUOM axPVUOMPres;
        private CheckBox chkUncert;
        private CheckBox chkExptDataOnly;
        private System.Windows.Forms.CheckBox checkAllComps;
        private GroupBox grpBoxPropWtBasis;
        private RadioButton rdMassBasis;
        private RadioButton rdMoleBasis;
        private CheckBox chkBoxIsobaric;
        private CheckBox chkBoxIsothermal;
        private GroupBox grpBoxCompBasis;
        private CheckBox chkExtrapolate;

        public DataSetControl()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            // Unit classes are assigned before any unit values are set further down.
            axPVUOMPres.UOMClass = "pres";
            axPVUOMTemp.UOMClass = "temp";
            // Runs before the data-type loop below, which turns short names into display names
            // through GetDataTypeDisplayName.
            GuiMappingDataTypeName();
            tdmDataValidn = new TDMCtlLib.TDMDataValidation();
            dataSetGrid.SelectionMode = SelectionModeEnum.Default;

            // Row count starts at DEFAULT_NO_ROWS (12); the context menu adjusts it from here.
            tot_Rows = DEFAULT_NO_ROWS;
            roColEventHandler = new RowColEventHandler(dataSetGrid_AfterEdit);
            dataSetGrid.LostFocus += new System.EventHandler(dataSetGrid_LostFocus);
            tbTemp.TextChanged += new System.EventHandler(this.tbTemp_TextChanged);
            tbTemp.Validated += new System.EventHandler(this.tbTemp_Validated);
            tbPres.TextChanged += new System.EventHandler(this.tbPres_TextChanged);
            tbPres.Validated += new System.EventHandler(this.tbPres_Validated);

            // -1.5E35 is the same value the grid stores in UserData when a cell cannot be parsed,
            // so each text box starts in that no-value state.
            tbTemp.Tag = -1.5E35;
            tbPres.Tag = -1.5E35;

            // Each unit control's Tag pairs its unit class with the display string for the
            // internal unit token of that class.
            axPVUOMTemp.Tag = new object[] { "temp", TDMAccess.UOMServ.instance().getDisplay("temp", "MTInternal", "token") };
            axPVUOMPres.Tag = new object[] { "pres", TDMAccess.UOMServ.instance().getDisplay("pres", "MTInternal", "token") };
            axPVUOMPres.UnitChanged += new AxPVUOMLib._DPVUOMEvents_UnitChangedEventHandler(axPVUOMPres_UnitChanged);
            axPVUOMTemp.UnitChanged += new AxPVUOMLib._DPVUOMEvents_UnitChangedEventHandler(axPVUOMTemp_UnitChanged);

            dataTypeVarsView_Select1.DragEnter += new DragEventHandler(dataTypeVarsView_Select1_DragEnter);
            dataTypeVarsView_Available1.QueryContinueDrag += new QueryContinueDragEventHandler(dataTypeVarsView_Available1_QueryContinueDrag);
            rgServer = RGDataAccess.getInstance();
            rgUtilObj = RGUtil.getInstance();
            // ArrayList.Clone gives a shallow copy, so removing entries below does not change the
            // list that RGUtil returns.
            ArrayList dType = (ArrayList)rgUtilObj.getDataTypeList().Clone();
            // These four data types are kept out of the combo box; each removal runs only if the
            // name is present.
            if (dType.Contains("Azeotrope")) dType.Remove("Azeotrope");
            if (dType.Contains("MutualSol")) dType.Remove("MutualSol");
            if (dType.Contains("InfiniteDil")) dType.Remove("InfiniteDil");
            if (dType.Contains("HenryConst")) dType.Remove("HenryConst");
            // Entries are replaced in place, so the combo box and its default text show display
            // names rather than short names.
            for (int dTypeCount = 0; dTypeCount < dType.Count; dTypeCount++)
            {
                dType[dTypeCount] = GetDataTypeDisplayName(dType[dTypeCount].ToString());
            }
            this.cmbDataType.Items.AddRange(dType.ToArray());
            // The first remaining type is the default selection; if filtering left the list empty,
            // indexing element 0 throws.
            this.cmbDataType.Text = dType[0].ToString();
            // Added on 3/4/02 to set the default column width
            ColumnHeader avlblSpColHeader = getListViewColHeader("Available", caseCompsView);
            // The scrollbar width and 4 pixels are subtracted so the single column fits without a
            // horizontal scrollbar.
            avlblSpColHeader.Width = caseCompsView.Width - SystemInformation.VerticalScrollBarWidth - 4;
            caseCompsView.Columns.Add(avlblSpColHeader);

            // Added on 3/4/02 to set the default column width
            dataSetCompsView.View = View.Details;
            ColumnHeader selSpColHeader = getListViewColHeader("Selected", caseCompsView);
            selSpColHeader.Width = dataSetCompsView.Width - SystemInformation.VerticalScrollBarWidth - 4;
            dataSetCompsView.Columns.Add(selSpColHeader);

            // Added on 3/4/02 to set the default column width
            dataTypeVarsView_Available1.View = View.Details;
            dataTypeVarsView_Available1.Columns.Add(getListViewColHeader("Available Variables", dataTypeVarsView_Available1));
            // Columns[0] is the column just added, widened to the list width minus 5 pixels.
            dataTypeVarsView_Available1.Columns[0].Width = dataTypeVarsView_Available1.Width - 5;
            // Added on 3/4/02 to set the default column width
            dataTypeVarsView_Select1.View = View.Details;
            dataTypeVarsView_Select1.Columns.Add(getListViewColHeader("Selected Variables", dataTypeVarsView_Select1));
            dataTypeVarsView_Select1.Columns[0].Width = dataTypeVarsView_Select1.Width - 5;
            dataTypeVarsView_Select1.DragDrop += new DragEventHandler(dataTypeVarsView_Select1_DragDrop);

            // Both selection lists share one "Remove" label, and each list has its own click
            // handler.
            dataVarSelect_CtxMenu.MenuItems.Add(LISTVIEW_CTXMENU_DELETE, new System.EventHandler(dataVarSelect_CtxMenu_OnClick));
            compSelect_CtxMenu.MenuItems.Add(LISTVIEW_CTXMENU_DELETE, new System.EventHandler(compSelect_CtxMenu_OnClick));
            dataTypeVarsView_Select1.ContextMenu = dataVarSelect_CtxMenu;

            grpBoxPropWtBasis.Enabled = false;

            dataSetCompsView.ContextMenu = compSelect_CtxMenu;

            proTip = new ToolTip();
            proTip.InitialDelay = 1000;

            // Setting the dataGrid Context  menu;
            dataSetgridCtxMenu.MenuItems.Add(DATAGRID_CTXMENU_CLEARCELLS, new System.EventHandler(dataSetgridCtxMenu_OnClick));
            dataSetgridCtxMenu.MenuItems.Add(DATAGRID_CTXMENU_CLEARROW, new System.EventHandler(dataSetgridCtxMenu_OnClick));
            dataSetgridCtxMenu.MenuItems.Add(DATAGRID_CTXMENU_INSERT, new System.EventHandler(dataSetgridCtxMenu_OnClick));
            dataSetgridCtxMenu.MenuItems.Add(DATAGRID_CTXMENU_REMOVE, new System.EventHandler(dataSetgridCtxMenu_OnClick));
            dataSetgridCtxMenu.MenuItems.Add(DATAGRID_CTXMENU_CLEARCOLUMN, new System.EventHandler(dataSetgridCtxMenu_OnClick));
            // The Add item stays hidden; the handler forces it when the grid holds only its two
            // header rows, and also clicks it after deletes that bring tot_Rows down to 2.
            MenuItem mItem = dataSetgridCtxMenu.MenuItems.Add(DATAGRID_CTXMENU_ADD, new System.EventHandler(dataSetgridCtxMenu_OnClick));
            mItem.Visible = false;
            dataSetGrid.ContextMenu = dataSetgridCtxMenu;

            // Column and row dragging is turned off on all three grids, so grid positions keep
            // matching the three-column layout and dataRowForSave.
            dataSetGrid.AllowDragging = AllowDraggingEnum.None;
            defaultDataGrid.AllowDragging = AllowDraggingEnum.None;
            dataGen_VarDtls_Grid.AllowDragging = AllowDraggingEnum.None;

            dataSetGrid.ShowButtons = ShowButtonsEnum.Editable;
            defaultDataGrid.ShowButtons = ShowButtonsEnum.Editable;
            dataGen_VarDtls_Grid.ShowButtons = ShowButtonsEnum.Editable;
            // Tab moves to the next column and Enter moves to the next row while data is typed in.
            dataSetGrid.KeyActionTab = KeyActionEnum.MoveAcross;
            dataSetGrid.KeyActionEnter = KeyActionEnum.MoveDown;

            // Only the main data grid can be sorted, one column at a time, and
            // dataSetGrid_BeforeSort runs before each sort.
            dataSetGrid.AllowSorting = AllowSortingEnum.SingleColumn;
            dataSetGrid.BeforeSort += new SortColEventHandler(dataSetGrid_BeforeSort);
            defaultDataGrid.AllowSorting = AllowSortingEnum.None;
            dataGen_VarDtls_Grid.AllowSorting = AllowSortingEnum.None;
            defaultDataGrid.AfterEdit += new RowColEventHandler(defaultDataGrid_AfterEdit);
            dataGen_VarDtls_Grid.AfterResizeColumn += new RowColEventHandler(dataGen_VarDtls_Grid_AfterResizeColumn);


            // The same named style is created on both grids, so GetCellStyle lookups by this name
            // work on either one.
            CellStyle s = defaultDataGrid.Styles.Add(DATAGRID_STYLE_UNCERTUOM);
            s.DataType = typeof(string);
            s.ComboList = "%|D";


            CellStyle s1 = dataSetGrid.Styles.Add(DATAGRID_STYLE_UNCERTUOM);
            s1.DataType = typeof(string);
            s1.ComboList = "%|D";


            axPVUOMPres.UOMClass = "Pres";
            // Default units come from CustomUomSlate for each class, after the class names are
            // set.
            axPVUOMPres.Unit = TDMAccess.CustomUomSlate.instance().getDefaultUomValue("pres");
            axPVUOMTemp.Unit = TDMAccess.CustomUomSlate.instance().getDefaultUomValue("temp");

            CellStyle style;
            // Increment or point-count choice for table generation.
            style = dataGen_VarDtls_Grid.Styles.Add(DATAGEN_STYLE_INCR_POINTS);
            style.DataType = typeof(string);
            style.ComboList = "Incr.|No.of Points";


            // Each generated variable can be marked as output, varied or fixed.
            style = dataGen_VarDtls_Grid.Styles.Add(DATAGEN_STYLE_ACTIVE);
            style.DataType = typeof(string);
            style.ComboList = "Output|Vary|Fix";

            chkExptDataOnly.Enabled = true;
            // Each tab page's Tag stores its e_DSTABPAGE value, so handlers can identify a page by
            // Tag instead of by reference.
            dataSetUpTabPage.Tag = e_DSTABPAGE.e_DataSetup;
            dataTableTabPage.Tag = e_DSTABPAGE.e_DataTable;
            tableGenTabPage.Tag = e_DSTABPAGE.e_TableGen;
            avlblmethodslates.View = View.Details;

            // Each method-slate list has a single column as wide as the list.
            int avlblwidth = avlblmethodslates.Width;
            ColumnHeader columnHeader1 = new ColumnHeader();
            columnHeader1.Text = "Available Method Slates";
            columnHeader1.Width = avlblwidth;
            avlblmethodslates.Columns.Add(columnHeader1);

            selmethodslates.View = View.Details;
            int selwidth = selmethodslates.Width;
            ColumnHeader columnHeader2 = new ColumnHeader();
            columnHeader2.Text = "Selected Method Slates";
            columnHeader2.Width = selwidth;
            selmethodslates.Columns.Add(columnHeader2);

            rdMassBasis.CheckedChanged += new EventHandler(rdMassBasis_CheckedChanged);
            radioMassFrac.CheckedChanged += new EventHandler(radioMassFrac_CheckedChanged);
             
			// disabling the regular uom controls
            axPVUOMPres.Enabled = false;
            axPVUOMTemp.Enabled = false;

            // Only the direct children of these seven containers can receive the coloured frames
            // from colorControls.
            dataSetUpTabPage.Paint += DataSetControl_Paint;
            dataTableTabPage.Paint += DataSetControl_Paint;
            tableGenTabPage.Paint += DataSetControl_Paint;
            grpBoxCompBasis.Paint += DataSetControl_Paint;
            groupBox2.Paint += DataSetControl_Paint;
            grpDataType.Paint += DataSetControl_Paint;
            grpBoxComponents.Paint += DataSetControl_Paint;
            // The data-type combo, the selected-variable list and the selected-component list
            // start with red frames, while the method-slate combo and both basis group boxes start
            // light gray.
            setBorderColor(dataTypeVarsView_Select1, Color.Red);
            setBorderColor(cmbDataType, Color.Red);
            setBorderColor(dataSetCompsView, Color.Red);
            setBorderColor(cmbMethodSlate, Color.LightGray);
            setBorderColor(grpBoxCompBasis, Color.LightGray);
            setBorderColor(grpBoxPropWtBasis, Color.LightGray);
            // Hooked last so that edits to cells styled "DISABLE" are cancelled.
            dataSetGrid.BeforeEdit += dataSetGrid_BeforeEdit;
        }

        /// <summary>
        /// Cancels editing of any cell whose style is named "DISABLE"; dataSetGrid_AfterEdit skips
        /// the same cells when it restyles fraction columns.
        /// </summary>
        private void dataSetGrid_BeforeEdit(object sender, RowColEventArgs e)
        {
            CellStyle csStyle  = dataSetGrid.GetCellStyle(e.Row, e.Col);
            if(csStyle !=null && csStyle.Name.Equals("DISABLE"))
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Draws a 2-pixel coloured frame, 2 px outside each registered child control, on the
        /// container that is being painted. The Pen is created per control and disposed after use.
        /// </summary>
        private void DataSetControl_Paint(object sender, PaintEventArgs e)
        {
            Control parentControl = ((Control)sender);
            Graphics g = e.Graphics;
            foreach (Control control in parentControl.Controls)
            {
                if(colorControls.ContainsKey(control))
                {
                    using (Pen pen = new Pen(colorControls[control], 2)) g.DrawRectangle(pen, new Rectangle(control.Bounds.X - 2, control.Bounds.Y - 2, control.Bounds.Width + 4, control.Bounds.Height + 4));
                }
            }
        }

        /// <summary>
        /// Records or replaces a control's frame colour and returns 1 if the control is new or 0 if
        /// it was already present. Nothing is invalidated here, so a change shows on the next Paint
        /// of the parent.
        /// </summary>
        private int setBorderColor(object thisControl, Color newColor)
        {
            if(colorControls.ContainsKey(thisControl))
            {
                colorControls[thisControl] = newColor;
                return 0;
            }
            else
            {
                colorControls.Add(thisControl, newColor);
                return 1;
            }
            
        }
        /// <summary>
        /// Validates an edited cell and restyles it, and for data-point cells stores the converted
        /// value in UserData. Header row 0 is skipped, and all work is skipped while
        /// boolUomBatchProcess is set.
        /// </summary>
        private void dataSetGrid_AfterEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            if (e.Row > 0 && !boolUomBatchProcess)
            {
                int row;
                string msg;

                // The number of active components tells the validator how many fraction columns
                // belong together.
                string[] activeComps = this.getActiveCompsList(true);

                bool updateFractions;
                int prevCol = -1;
                 
                double convVal = -1.5E35;

                    // A null cell is validated as an empty string; the validator also reports
                    // whether fractions need updating and at which column the fraction group
                    // begins.
                    bool isNotValid = tdmDataValidn.isErrorDataInGrid(dataSetGrid[e.Row, e.Col] == null ? "" : dataSetGrid[e.Row, e.Col].ToString(), out row, out msg,
                        e.Row, e.Col, 1, activeComps.Length, out updateFractions, out prevCol, dataSetGrid, defaultDataGrid, false, out convVal);
                    if (updateFractions)
                        updateFractionData(updateFractions, prevCol, e);
                    // The style depends on the column and on whether the value passed validation.
                    CellStyle uomstyle = GetCellStyle(e.Col, isNotValid, dataSetGrid);
                    dataSetGrid.SetCellStyle(e.Row, e.Col, uomstyle);
                    // A null sender marks the recursive call made from a unit-column edit, so
                    // fractions are restyled only on direct edits. Example: prevCol 1 with three
                    // components restyles columns 1, 4 and 7, skipping any "DISABLE" cells.
                    if (isNotValid == false && updateFractions && sender!=null)
                    {
                        CellStyle otherstyle;
                        for (int traverse = prevCol; traverse <= prevCol + 3 * (activeComps.Length - 1); traverse = traverse + 3)
                        {
                        otherstyle = dataSetGrid.GetCellStyle(e.Row, traverse);
                        if (otherstyle != null && otherstyle.Name.Equals("DISABLE"))
                        { continue; }
                            dataSetGrid.SetCellStyle(e.Row, traverse, uomstyle);
                        }
                    }
                // (e.Col - 1) % 3 == 0 selects the data-point columns 1, 4, 7 and so on, in data
                // rows only (row 2 and below).
                if (e.Row > 1 && e.Col > 0 && (e.Col - 1) % 3 == 0)
                {
                    // Header row 0 of each data-point column carries an object array; entries 0, 1
                    // and 3 are passed to UOMServ.convert along with the parsed value.
                    object[] d = ((object[])(dataSetGrid.GetCellRange(0, e.Col).UserData));
                    string stripName = d[0].ToString();
                    double tempConv = -1.5E35;
                    if (double.TryParse(dataSetGrid[e.Row, e.Col] == null ? "" : dataSetGrid[e.Row, e.Col].ToString(), System.Globalization.NumberStyles.Any, null, out tempConv))
                    {
                        tempConv = TDMAccess.UOMServ._instance.convert(tempConv, d[3].ToString(), d[1].ToString(), d[0].ToString());
                    }
                    else
                    {
                        // Text that does not parse stores -1.5E35 in UserData, the same value new
                        // rows start with.
                        tempConv = -1.5E35;
                    }
                    C1.Win.C1FlexGrid.CellRange crn = dataSetGrid.GetCellRange(e.Row, e.Col);
                    crn.UserData = tempConv;



                }
                // (e.Col - 1) % 3 == 2 selects the uncertainty-unit columns 3, 6, 9 and so on.
                // Editing column 6, for example, re-runs this method on column 5 with a null
                // sender. Column 5 is neither a data-point nor a unit column, so the recursion
                // stops there.
                if ((e.Col - 1) % 3 == 2&&!isProcessingKeyDownEvent)//uom column
                {
                    dataSetGrid_AfterEdit(null, new RowColEventArgs(e.Row, e.Col - 1));
                }
            }


        }

        /* for the context menu click either help Add,Insert,Clear or remove any row */
        protected void dataSetgridCtxMenu_OnClick(Object sender, EventArgs e)
        {
            // Runs only when the selection starts in a data row or the grid holds just its two
            // header rows; in the second case any item is treated as Add.
            if (dataSetGrid.RowSel > 1 || dataSetGrid.Rows.Count == 2)
            {
                // Registered calc scenarios hold per-row data, so each row insert, append or
                // delete is repeated for each scenario id.
                ArrayList al = rgServer.GetRegisteredCalcScenarios(dataSetObj.caseId, dataSetObj.dataSetId);
                dataSetGrid.Tag = null;
                int rSel = dataSetGrid.RowSel;

                string menuName = ((MenuItem)sender).Text.Trim();
                if (dataSetGrid.Rows.Count == 2)
                {
                    menuName = DATAGRID_CTXMENU_ADD;
                }
                CellRange range;
                bool edit = false;
                int i;
                if (menuName.Equals(DATAGRID_CTXMENU_INSERT))
                {
                    // The new row goes in at RowSel and pushes later rows down. Its data-point
                    // cells (1, 4, 7 …) get the no-value UserData. Example: with rSel 5, grid row
                    // 5 is new and dataRowForSave gets a null at index 3.
                    Row grdRow = dataSetGrid.Rows.Insert(dataSetGrid.RowSel);
                    i = grdRow.Index;
                    for (int ind = 1; ind < dataSetGrid.Cols.Count; ind += 3)
                    {
                        range = dataSetGrid.GetCellRange(grdRow.Index, ind);
                        range.UserData = -1.5E35;
                    }
                    initUncertInDataGridGui(false, rSel);
                    dataRowForSave.Insert(rSel - 2, null);
                    initializeDataRowVariable(false, rSel - 2, colHeader);
                    tot_Rows++;
                    edit = true;
                    for (int calcScenarioCount = 0; calcScenarioCount < al.Count; calcScenarioCount++)
                        rgServer.ResizeDataGridCalcRows(dataSetObj.caseId, Convert.ToInt32(al[calcScenarioCount].ToString()), dataSetObj.dataSetId, edit, rSel - 2);
                }
                else if (menuName.Equals(DATAGRID_CTXMENU_ADD))
                {
                    // After appending, Rows.Count - 3 is the new row's dataRowForSave index.
                    // Example: with 10 rows after the add, grid row 9 maps to index 7.
                    Row grdRow = dataSetGrid.Rows.Add();

                    for (int ind = 1; ind < dataSetGrid.Cols.Count; ind += 3)
                    {
                        range = dataSetGrid.GetCellRange(grdRow.Index, ind);
                        range.UserData = -1.5E35;
                    }
                    initUncertInDataGridGui(false, dataSetGrid.Rows.Count - 1);
                    dataRowForSave.Add(null);
                    initializeDataRowVariable(false, dataSetGrid.Rows.Count - 3, colHeader);
                    tot_Rows++;
                    edit = true;
                    i = dataSetGrid.Rows.Count - 1;
                    for (int calcScenarioCount = 0; calcScenarioCount < al.Count; calcScenarioCount++)
                        rgServer.ResizeDataGridCalcRows(dataSetObj.caseId, Convert.ToInt32(al[calcScenarioCount].ToString()), dataSetObj.dataSetId, edit, i - 2);
                }
                else  if (menuName.Equals(DATAGRID_CTXMENU_CLEARCELLS) || menuName.Equals(DATAGRID_CTXMENU_CLEARROW) || menuName.Equals(DATAGRID_CTXMENU_CLEARCOLUMN))
                {
                    // Clearing is done by passing a synthetic Ctrl+X to dataSetGrid_KeyDown, with
                    // Tag set to the menu name. "Clear row" widens the selection to all data
                    // columns, and "Clear column" widens it to all data rows.
                    KeyEventArgs ke = new KeyEventArgs(Keys.X | Keys.Control);
                    range = dataSetGrid.Selection;
                    if (menuName.Equals(DATAGRID_CTXMENU_CLEARROW))
                    {
                        range.c1 = 1;
                        range.c2 = dataSetGrid.Cols.Count - 1;
                    }
                    else if (menuName.Equals(DATAGRID_CTXMENU_CLEARCOLUMN))
                    {
                        range.r1 = 2;
                        range.r2 = dataSetGrid.Rows.Count - 1;
                    }
                    dataSetGrid.Select(range);
                    dataSetGrid.Tag = menuName;

                    dataSetGrid_KeyDown(dataSetGrid, ke);
                }
                else
                {
                    // The span between RowSel and the cursor row is deleted, and its start is
                    // clamped to row 2 so header rows are never removed.
                    int curRow = dataSetGrid.Row;
                    int endI = curRow;
                    int startI = Math.Min(rSel, curRow);
                    if (startI < 2)
                        startI = 2;
                    int endJ = Math.Max(rSel, curRow);

                    if (endJ > -1)
                    {
                        if (endJ >= startI)
                        {
                            // Rows are removed from the bottom up so the remaining indices stay
                            // valid. Example: RowSel 3 and cursor row 6 remove rows 6, 5, 4 and 3,
                            // and dataRowForSave entries 4, 3, 2 and 1. tot_Rows then drops by 4.
                            for (i = endJ; i >= startI; i--)
                            {
                                dataSetGrid.Rows.Remove(i);
                                dataRowForSave.RemoveAt(i - 2);
                                for (int calcScenarioCount = 0; calcScenarioCount < al.Count; calcScenarioCount++)
                                    rgServer.ResizeDataGridCalcRows(dataSetObj.caseId, Convert.ToInt32(al[calcScenarioCount].ToString()), dataSetObj.dataSetId, edit, i - 2);
                            }
                            tot_Rows = tot_Rows - ((endJ - startI) + 1);
                            // When the count reaches 2, the hidden Add item is clicked from code;
                            // if the grid is down to its two header rows, that call appends one
                            // data row.
                            if (tot_Rows == 2)
                            {
                                int addMenuIndex = getDataGridCtxMenuItemIndex(DATAGRID_CTXMENU_ADD);
                                if (addMenuIndex > -1)
                                    dataSetgridCtxMenu_OnClick(dataSetgridCtxMenu.MenuItems[addMenuIndex], e);
                            }
                        }
                    }
                }

                // Column 0 is renumbered after every operation, so data row 2 shows "1".
                for (i = 0; i < dataSetGrid.Rows.Count - 2; i++)
                {
                    dataSetGrid[i + 2, 0] = (i + 1).ToString();
                }
            }
        }

        /// <summary>
        /// Stores the dataset and resets the remembered tab before the parameterless loadData fills
        /// the control; the context menu needs dataSetObj to be set.
        /// </summary>
        public void loadData(RGDataSet dataSetObj)
        {
            e_prevTabPage = e_DSTABPAGE.e_DataSetup;
            this.dataSetObj = dataSetObj;
            loadData();
        }
    }
}
