/*
 * Builds and wires a user control that edits component property data through several C1FlexGrid
 * grids, two unit-of-measure ActiveX pickers, a list view and a set of temperature and coefficient
 * inputs. The constructor must run InitializeComponent before it creates the ActiveX controls and
 * collects the designer-made inputs into arrays. It then routes most grid events to shared
 * handlers here or to the C1FlexGridEventsUtil singleton, and attaches copy/paste and
 * pair-deletion menus. It also loads the UNIFAC group list from an XML file. minTVal_Validated
 * checks the minimum and maximum temperatures against the critical temperature, using the
 * critCompData field and writing the boolError field.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using System.Collections;
using System.ComponentModel;
using C1.Win.C1FlexGrid;
using C1.Win.C1Input;
using TDMAccess;
using TDMRemBelbeno;
using AxPVUOMLib;

namespace TDMCtlLib
{
	public partial class TDMMainForm : System.Windows.Forms.UserControl
	{
        /// <summary>
        /// Both start at -1, an index that no grid row or column can have.
        /// </summary>
        int delPairCol = -1, delPairRow = -1;

        private AlphaGuiUtilData alphaUtilData = new AlphaGuiUtilData();
        private bool isColClickOrFilterEvent = false;
        private bool isUomUnitChageEvent = false;
        private bool boolUomBatchProcess = false;
        private string primaryFile = null;
        /// <summary>
        /// Elements start as the default Color, Color.Empty, until something assigns them.
        /// </summary>
        Color[] colourList = new Color[4];
        /// <summary>
        /// Written by minTVal_Validated: true when the field being validated fails a check, and
        /// otherwise true only if the other temperature field failed its critical-temperature
        /// check.
        /// </summary>
        bool boolError = false;
        public bool isItemCheckHandled = false;
        private int compSelectIndex = -1; //the index in the list of selected properties in 
        //formsLabel.selpropArray
        private string message = null;
        ArrayList compRefList = new ArrayList(); //list of referenced components corresponding to the rows in BIB to UFL tables
        ArrayList libRefTypeList = new ArrayList(); //list of library types same as (compRefList.count-2)
        ArrayList compIdRefList = new ArrayList(); //list of component ids of the referenced components
        private int columnSaved = -1;
        /********This flag is set to true before every property data is set on the grid and is set to true at the end of the update method in FixedCell_ValueChanged ***/
        bool isPhaseChangeManual = true;
        private bool filtUse = false; //this is set to true when the user starts typing text in filter cells
        int tempDepCorr = -1;
        string currentTab = "Basic";

        chartForm cf = null;
        int lastSortColumn = -1;
        string currentTempProp = "";
        public System.Windows.Forms.ListViewItem currentSel = null;
        string currentScope = "";
        bool autoLvSelect = false;
        int prevCompSel = -1;
        bool mouseDown = false;
        int mainFormWidth = 992;
        RadioButton[] tDepProps = null;
        ArrayList namesOnlyCheckedList = new ArrayList();
        public ArrayList compselectedarl = new ArrayList();
        int currentFileAc = 0;
        bool tDepChanged = false;
        bool dataModified = false;
        long numTempDepCoeffs = -1;
        bool isLibrary = false;
        /// <summary>
        /// minTVal_Validated reads critCompData.TC, so this must be assigned before either
        /// temperature field can raise Validating.
        /// </summary>
        CriticalCompData critCompData = null;
        int prevSelectEqnNo = 0;
        string UnitNBP = "";
        MTCompPair auditPair = new MTCompPair();
        string sort_column = "FULLNAME";
        ErrorProvider erroCorrEqnNotSupported = new ErrorProvider();
        bool isUnifacSelection = false;
        ErrorProvider errProviderExpFactor = new ErrorProvider();
        bool isTempUnitChanged = false;
        int toolTipDuration = 0;
        bool isUncheckAll = false;
        
        /// <summary>
        /// Some assignments depend on earlier ones: InitializeComponent creates selCompBox and the
        /// coefficient inputs used below, and the ActiveX pickers must exist before their data file
        /// and unit class are set.
        /// </summary>
        public TDMMainForm()
        {
            hc = new ArrayList();
            setZaldelinColorStd();
            // Runs outside design mode only and before InitializeComponent, so the class id is
            // already set when the AxPVUOM instances are created below.
            if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
                AxPVUOMLib.AxPVUOM.SetClsId(TDMAccess.TDMInstallInfo.GetInstance().VC_VERSION);
            //
            // Required for Win Form Designer support
            //
            InitializeComponent();
            // The pickers are built by hand only at run time; in the designer axPVUOM1 and
            // axPVUOM2 are never created, so each later use of them in this constructor sits
            // behind the same check.
            if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
            {
                // Reads the saved OcxState blobs from the resources compiled for TDMMainForm.
                ComponentResourceManager resManager = new ComponentResourceManager(typeof(TDMMainForm));

                this.axPVUOM2 = new AxPVUOMLib.AxPVUOM();
                this.axPVUOM1 = new AxPVUOMLib.AxPVUOM();
                ((System.ComponentModel.ISupportInitialize)(this.axPVUOM2)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.axPVUOM1)).BeginInit();

                // Each picker is added to selCompBox between BeginInit and EndInit, so its saved
                // OcxState and layout are applied together when EndInit runs.
                this.selCompBox.Controls.Add(this.axPVUOM2);
                this.selCompBox.Controls.Add(this.axPVUOM1);
                // 
                // axPVUOM2
                // 
                this.axPVUOM2.Enabled = true;
                this.axPVUOM2.Location = new System.Drawing.Point(201, 89);
                this.axPVUOM2.Name = "axPVUOM2";
                this.axPVUOM2.OcxState = ((System.Windows.Forms.AxHost.State)(resManager.GetObject("axPVUOM2.OcxState")));
                this.axPVUOM2.Size = new System.Drawing.Size(60, 18);
                this.axPVUOM2.TabIndex = 1;
                // Both pickers raise UnitChanged into formsLabel_UnitChanged, which receives the
                // changed control as sender.
                this.axPVUOM2.UnitChanged += new AxPVUOMLib._DPVUOMEvents_UnitChangedEventHandler(this.formsLabel_UnitChanged);

                // 
                // axPVUOM1
                // 
                this.axPVUOM1.Enabled = true;
                this.axPVUOM1.Location = new System.Drawing.Point(106, 89);
                this.axPVUOM1.Name = "axPVUOM1";
                this.axPVUOM1.OcxState = ((System.Windows.Forms.AxHost.State)(resManager.GetObject("axPVUOM1.OcxState")));
                this.axPVUOM1.Size = new System.Drawing.Size(60, 18);
                this.axPVUOM1.TabIndex = 0;
                this.axPVUOM1.UnitChanged += new AxPVUOMLib._DPVUOMEvents_UnitChangedEventHandler(this.formsLabel_UnitChanged);

                ((System.ComponentModel.ISupportInitialize)(this.axPVUOM2)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.axPVUOM1)).EndInit();

            }
            if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
            {
                // Only axPVUOM2 is given the unit data file, loaded from uomdata.txt in the
                // install's bin directory; both pickers are then restricted to the "temp" unit
                // class.
                axPVUOM2.SetUOMDataFile(TDMAccess.TDMInstallInfo.GetInstance().TDMBinDir + "\\uomdata.txt");
                axPVUOM1.UOMClass = "temp";
                axPVUOM2.UOMClass = "temp";
            }
            propBox.BackColor = System.Drawing.SystemColors.Window;

            // Paired with the UserPaint, AllPaintingInWmPaint and DoubleBuffer styles set near the
            // end of the constructor to reduce flicker.
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

            userPropTable = new Hashtable();
            userPropList = new ArrayList();
            configUserPropCtxMenu();

            RestoreDefBtn.Click += new System.EventHandler(this.RestoreDefBtn_Click);

            tempUnt.SelectedValueChanged += new EventHandler(this.tempUnt_SelectedValueChanged);

            listView1.HideSelection = false;

            // Index i of tempDepCoeffs holds coefficient i+1, and tDepLabels is parallel to it, so
            // tDepLabels[i] is the caption for tempDepCoeffs[i]; both hold ten entries.
            tempDepCoeffs = new C1Float[]{corrCoef1, corrCoef2, corrCoef3, corrCoef4, corrCoef5,
                corrCoef6, corrCoef7, corrCoef8, corrCoef9, corrCoef10};
            tDepLabels = new System.Windows.Forms.Label[]{cfLab1, cfLab2, cfLab3, cfLab4, cfLab5, cfLab6, cfLab7, cfLab8, cfLab9, cfLab10};

            // Widens the accepted input range of every coefficient field to -1e40 through 1e40;
            // the two temperature fields get the same bounds just below.
            for (int i = 0; i < tempDepCoeffs.Length; i++)
            {
                tempDepCoeffs[i].HIRANGE = 1e40;
                tempDepCoeffs[i].LOWRANGE = -1e40;
            }

            minTVal.LOWRANGE = -1e40;
            maxTVal.LOWRANGE = -1e40;
            minTVal.HIRANGE = 1e40;
            maxTVal.HIRANGE = 1e40;

            string s = "";

            // Deserializes the UNIFAC group array from UnifacGroups.xml in the help directory into
            // uObj; the using block closes the reader even when parsing fails.
            try
            {
                XmlSerializer dc = new XmlSerializer(typeof(UnifacGroupObj[]));

                s = TDMAccess.TDMInstallInfo.GetInstance().HELPDIRPATH + "\\UnifacGroups.xml";
                using (StreamReader sr = File.OpenText(s))
                {
                    uObj = (UnifacGroupObj[])dc.Deserialize(sr);
                }
            }
            catch (Exception e)
            {
                // In the designer a missing or unreadable file is ignored so the control can still
                // load; at run time the exception propagates and construction of the control
                // fails.
                if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
                    throw e;
            }

            checkedComps = new ArrayList();
            componentCheckedType = new ArrayList();
            systemIdChecked = new ArrayList();
            namesOnlyCheckedList = new ArrayList();
            grid1.SelectionMode = SelectionModeEnum.Cell;
            gridOth.SelectionMode = SelectionModeEnum.Cell;
            gridUfac.SelectionMode = SelectionModeEnum.Cell;
            binGrid.SelectionMode = SelectionModeEnum.Cell;
            gridBasic.SelectionMode = SelectionModeEnum.Cell;

            grid1.ShowButtons = ShowButtonsEnum.Always;
            gridOth.ShowButtons = ShowButtonsEnum.Always;

            gridUfac.ShowButtons = ShowButtonsEnum.Always;

            binGrid.ShowButtons = ShowButtonsEnum.Always;
            gridBasic.ShowButtons = ShowButtonsEnum.Always;
            minTVal.c1NumericEdit1.Validated += new EventHandler(minTValTextBox_TextChanged);
            maxTVal.c1NumericEdit1.Validated += new EventHandler(maxTValTextBox_TextChanged);
            numCoefDisp.Validated += new EventHandler(numCoefDisp_Validated);


            // The three values are stored as text made by double.ToString and long.ToString, so
            // their exact form follows the current culture's number formatting.
            NULLDATALIST = new ArrayList();
            double nullFlo = -1.5e35;

            NULLDATALIST.Add(nullFlo.ToString());//4 byte float
            nullFlo = -6.27743856220419e66;
            NULLDATALIST.Add(nullFlo.ToString());
            NULLDATALIST.Add(((long)(-2111111111)).ToString());


            // gridx begins as gridBasic, matching the "Basic" initial value of currentTab and the
            // BasicPage tab name given to eventUtil further down.
            gridx = gridBasic;
            // All six grids share one AfterScroll handler, but only five get AfterEdit, LostFocus
            // and the other editing handlers; binSummaryGrid has no AfterEdit handler here, so
            // edits made in it do not reach FixedCell_ValueChanged.
            grid1.AfterScroll += new RangeEventHandler(_gridx_AfterScroll);
            gridBasic.AfterScroll += new RangeEventHandler(_gridx_AfterScroll);
            gridOth.AfterScroll += new RangeEventHandler(_gridx_AfterScroll);
            gridUfac.AfterScroll += new RangeEventHandler(_gridx_AfterScroll);
            binGrid.AfterScroll += new RangeEventHandler(_gridx_AfterScroll);
            binSummaryGrid.AfterScroll += new RangeEventHandler(_gridx_AfterScroll);
            grid1.AfterEdit += new RowColEventHandler(FixedCell_ValueChanged);
            gridBasic.AfterEdit += new RowColEventHandler(FixedCell_ValueChanged);
            gridOth.AfterEdit += new RowColEventHandler(FixedCell_ValueChanged);
            gridUfac.AfterEdit += new RowColEventHandler(FixedCell_ValueChanged);
            binGrid.AfterEdit += new RowColEventHandler(FixedCell_ValueChanged);


            grid1.LostFocus += new EventHandler(gridx_LostFocus);
            gridBasic.LostFocus += new EventHandler(gridx_LostFocus);
            gridOth.LostFocus += new EventHandler(gridx_LostFocus);
            gridUfac.LostFocus += new EventHandler(gridx_LostFocus);
            binGrid.LostFocus += new EventHandler(gridx_LostFocus);

            grid1.BeforeEdit += new RowColEventHandler(gridx_BeforeEdit);
            gridBasic.BeforeEdit += new RowColEventHandler(gridx_BeforeEdit);
            gridOth.BeforeEdit += new RowColEventHandler(gridx_BeforeEdit);
            gridUfac.BeforeEdit += new RowColEventHandler(gridx_BeforeEdit);
            binGrid.BeforeEdit += new RowColEventHandler(gridx_BeforeEdit);
            binSummaryGrid.BeforeEdit += new RowColEventHandler(gridx_BeforeEdit);

            // Tab moves to the next cell across and Enter moves down in all six grids.
            grid1.KeyActionTab = KeyActionEnum.MoveAcross;
            gridBasic.KeyActionTab = KeyActionEnum.MoveAcross;
            gridOth.KeyActionTab = KeyActionEnum.MoveAcross;
            gridUfac.KeyActionTab = KeyActionEnum.MoveAcross;
            binGrid.KeyActionTab = KeyActionEnum.MoveAcross;
            binSummaryGrid.KeyActionTab = KeyActionEnum.MoveAcross;

            grid1.KeyActionEnter = KeyActionEnum.MoveDown;
            gridBasic.KeyActionEnter = KeyActionEnum.MoveDown;
            gridOth.KeyActionEnter = KeyActionEnum.MoveDown;
            gridUfac.KeyActionEnter = KeyActionEnum.MoveDown;
            binGrid.KeyActionEnter = KeyActionEnum.MoveDown;
            binSummaryGrid.KeyActionEnter = KeyActionEnum.MoveDown;

            // A single shared DragDropEventHandler serves as drag source logic; listView1.ItemDrag
            // gets two handlers, which run in subscription order, this form's own first.
            DragDropEventHandler dd = DragDropEventHandler.getInstance();
            this.listView1.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.listView1_ItemDrag);
            this.listView1.ItemDrag += new ItemDragEventHandler(dd.sourceView_ItemDrag);
            this.listView1.QueryContinueDrag += new QueryContinueDragEventHandler(dd.sourceView_QueryContinueDrag);

            grid1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.gridx_MouseMove);
            gridBasic.MouseMove += new System.Windows.Forms.MouseEventHandler(this.gridx_MouseMove);
            gridOth.MouseMove += new System.Windows.Forms.MouseEventHandler(this.gridx_MouseMove);
            gridUfac.MouseMove += new System.Windows.Forms.MouseEventHandler(this.gridx_MouseMove);
            binGrid.MouseMove += new System.Windows.Forms.MouseEventHandler(this.gridx_MouseMove);
            binSummaryGrid.MouseMove += new System.Windows.Forms.MouseEventHandler(this.gridx_MouseMove);

            grid1.Resize += new EventHandler(this.gridx_Resize);
            gridBasic.Resize += new EventHandler(this.gridx_Resize);
            gridOth.Resize += new EventHandler(this.gridx_Resize);
            gridUfac.Resize += new EventHandler(this.gridx_Resize);
            binGrid.Resize += new EventHandler(this.gridx_Resize);
            binSummaryGrid.Resize += new EventHandler(this.gridx_Resize);

            // eventUtil is a shared instance; it is handed a delegate to FixedCell_ValueChanged,
            // the same handler the grids use for AfterEdit.
            eventUtil = C1FlexGridEventsUtil.instance();
            c1AfterEdit_TDMMain = new RowColEventHandler(this.FixedCell_ValueChanged);
            eventUtil.roColEventHandler = c1AfterEdit_TDMMain;
                // Setting SelectionMode to Default here replaces the Cell mode assigned earlier
                // for these five grids; gridUfac keeps Cell mode and gets no KeyDown handler.
                grid1.KeyDown += new System.Windows.Forms.KeyEventHandler(eventUtil._flex_keyDown);
                grid1.SelectionMode = SelectionModeEnum.Default;
                gridBasic.KeyDown += new System.Windows.Forms.KeyEventHandler(eventUtil._flex_keyDown);
                gridBasic.SelectionMode = SelectionModeEnum.Default;
                gridOth.KeyDown += new System.Windows.Forms.KeyEventHandler(eventUtil._flex_keyDown);
                gridOth.SelectionMode = SelectionModeEnum.Default;
                binGrid.KeyDown += new System.Windows.Forms.KeyEventHandler(eventUtil._flex_keyDown);
                binGrid.SelectionMode = SelectionModeEnum.Default;
                binSummaryGrid.KeyDown += new System.Windows.Forms.KeyEventHandler(eventUtil._flex_keyDown);
                binSummaryGrid.SelectionMode = SelectionModeEnum.Default;
            // One ContextMenu instance is shared by grid1, gridBasic, gridOth and binSummaryGrid;
            // Copy and Paste both go to ctxMenu_OnClick, which receives the clicked MenuItem as
            // sender.
            tmpCtxMenu = new ContextMenu();
            MenuItem Mitem1 = new MenuItem("Copy", new System.EventHandler(eventUtil.ctxMenu_OnClick));
            MenuItem Mitem2 = new MenuItem("Paste", new System.EventHandler(eventUtil.ctxMenu_OnClick));
            tmpCtxMenu.MenuItems.Add(Mitem1);
            tmpCtxMenu.MenuItems.Add(Mitem2);
            grid1.ContextMenu = tmpCtxMenu;
            gridBasic.ContextMenu = tmpCtxMenu;
            gridOth.ContextMenu = tmpCtxMenu;
            binSummaryGrid.ContextMenu = tmpCtxMenu;


            // binGrid gets its own single-item menu whose only entry runs binCtxMenu_Click.
            MenuItem[] mitems = new MenuItem[1];
            mitems[0] = new MenuItem("delete pair");
            mitems[0].Click += new EventHandler(binCtxMenu_Click);
            binCtxMenu = new ContextMenu(mitems);

            binGrid.ContextMenu = binCtxMenu;

                grid1.ContextMenu.Popup += new EventHandler(gridx_ContextMenu_Popup);
                gridBasic.ContextMenu.Popup += new EventHandler(gridx_ContextMenu_Popup);
                gridOth.ContextMenu.Popup += new EventHandler(gridx_ContextMenu_Popup);
                binSummaryGrid.ContextMenu.Popup += new EventHandler(gridx_ContextMenu_Popup);//AddBinCtxMenu
                // binGrid's separate menu gets binContextMenu_Popup rather than the shared popup
                // handler.
                binGrid.ContextMenu.Popup += new EventHandler(binContextMenu_Popup);

            // Automatic drag and drop is enabled on five grids, with DragEnter and DragOver
            // handled by eventUtil; gridUfac is left out.
            grid1.DragMode = DragModeEnum.Automatic;
            grid1.DropMode = DropModeEnum.Automatic;
            grid1.DragEnter += new System.Windows.Forms.DragEventHandler(this.eventUtil._flex_DragEnter);
            grid1.DragOver += new System.Windows.Forms.DragEventHandler(this.eventUtil._flex_DragOver);

            gridBasic.DragMode = DragModeEnum.Automatic;
            gridBasic.DropMode = DropModeEnum.Automatic;
            gridBasic.DragEnter += new System.Windows.Forms.DragEventHandler(this.eventUtil._flex_DragEnter);
            gridBasic.DragOver += new System.Windows.Forms.DragEventHandler(this.eventUtil._flex_DragOver);

            gridOth.DragMode = DragModeEnum.Automatic;
            gridOth.DropMode = DropModeEnum.Automatic;
            gridOth.DragEnter += new System.Windows.Forms.DragEventHandler(this.eventUtil._flex_DragEnter);
            gridOth.DragOver += new System.Windows.Forms.DragEventHandler(this.eventUtil._flex_DragOver);

            binGrid.DragMode = DragModeEnum.Automatic;
            binGrid.DropMode = DropModeEnum.Automatic;
            binGrid.DragEnter += new System.Windows.Forms.DragEventHandler(this.eventUtil._flex_DragEnter);
            binGrid.DragOver += new System.Windows.Forms.DragEventHandler(this.eventUtil._flex_DragOver);

            binSummaryGrid.DragMode = DragModeEnum.Automatic;
            binSummaryGrid.DropMode = DropModeEnum.Automatic;
            binSummaryGrid.DragEnter += new System.Windows.Forms.DragEventHandler(this.eventUtil._flex_DragEnter);
            binSummaryGrid.DragOver += new System.Windows.Forms.DragEventHandler(this.eventUtil._flex_DragOver);

            grid1.AfterResizeColumn += new RowColEventHandler(gridx_AfterResizeColumn);
            gridBasic.AfterResizeColumn += new RowColEventHandler(gridx_AfterResizeColumn);
            gridOth.AfterResizeColumn += new RowColEventHandler(gridx_AfterResizeColumn);
            gridUfac.AfterResizeColumn += new RowColEventHandler(gridx_AfterResizeColumn);
            binGrid.AfterResizeColumn += new RowColEventHandler(gridx_AfterResizeColumn);
            binSummaryGrid.AfterResizeColumn += new RowColEventHandler(gridx_AfterResizeColumn);

            // gridUfac rows cannot be reordered by clicking a column header.
            gridUfac.AllowSorting = AllowSortingEnum.None;

                // Disables moving rows and columns by dragging headers, separate from the drag and
                // drop set up above.
                grid1.AllowDragging = AllowDraggingEnum.None;
                gridBasic.AllowDragging = AllowDraggingEnum.None;
                gridOth.AllowDragging = AllowDraggingEnum.None;
                gridUfac.AllowDragging = AllowDraggingEnum.None;
                binGrid.AllowDragging = AllowDraggingEnum.None;
                binSummaryGrid.AllowDragging = AllowDraggingEnum.None;
            // Tags start as boxed doubles of 0.0, so code that unboxes them as double works before
            // any value is entered.
            minTVal.Tag = 0.0;
            maxTVal.Tag = 0.0;

            // Both buttons start disabled and wait for other handlers to enable them.
            btnUnCheckAll.Enabled = false;
            chkComponents.Enabled = false;

            wtBasis.Visible = false;
            label28.Visible = false;

            eventUtil.strCurrentTab = BasicPage.Text;
            if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
            {
                // AllowChangeUnits takes an sbyte; Convert.ToSByte(false) gives 0, which keeps the
                // user from changing units in either picker.
                axPVUOM1.AllowChangeUnits = Convert.ToSByte(false);
                axPVUOM2.AllowChangeUnits = Convert.ToSByte(false);
            }

            // Thirteen radio buttons for temperature-dependent properties, kept in this fixed
            // order so an index into tDepProps picks the same property each time.
            tDepProps = new RadioButton[]{vapPresRad,idealEnthRad,liquidEnthRad,
											 latHeatRad,liquidDenRad,liquidThermRad, vaporThermRad,liquidViscRad,vaporViscRad,surfTenRad
				,expanRad , solidEnthRad , solidDenRad };


            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);

            unfLab.Text  = "UNIFAC Structures for Component:";
            refLabel.Text  = "Reference Component (i):";

            // All four component combo boxes share one hover handler, which receives the hovered
            // box as sender.
            cmbBasicCompList.MouseHover += new EventHandler(combobox_MouseHover);
            cmbTempDepCompList.MouseHover += new EventHandler(combobox_MouseHover);
            cmbUnifacCompList.MouseHover += new EventHandler(combobox_MouseHover);
            cmbBinaryDataCompList.MouseHover += new EventHandler(combobox_MouseHover);
            // Both Validating events go to the same handler, which decides which field it is
            // checking by comparing sender with maxTVal and minTVal.
            this.minTVal.Validating += new CancelEventHandler(minTVal_Validated);
            this.maxTVal.Validating += new CancelEventHandler(minTVal_Validated);
            this.AddCorrCoeffEventHandler();
            this.unifacUserCtl.DataModified+=new TDMUnifacCtl.DataModifiedHandler(UnifacCtl_DataModified);
        }

        /// <summary>
        /// Handles Validating for both minTVal and maxTVal. It clears the validated field's error
        /// icon, and the other field's icon when that field passes its Tc check, then sets
        /// an error on the control being validated, or clears it, and sets boolError to match.
        /// </summary>
        void minTVal_Validated(object sender, CancelEventArgs e)
        {
            double tCrit;
            bool minFlg, maxFlg;
            string msg, eMessage;
            int[] corrNo;
            bool isMinLessThanMax, isEqnValid, eqnSelected;
            int[] selEqns;
            // One validator call yields the whole verdict: ted is the overall result, minFlg and
            // maxFlg tell whether each field passes its own critical-temperature check, and the
            // out arrays list the affected and selected equations. The local corrNo array hides
            // the corrNo field, so this.corrNo.Text is needed to pass the control's text.
            bool ted = dataValidn.IsMinMaxTempDataValidForCorrWithTc(minTVal.VALUE, maxTVal.VALUE, critCompData.TC, tempUnt.Text, this.corrNo.Text, out tCrit, out minFlg, out maxFlg, out msg, out corrNo, out isMinLessThanMax,
                out isEqnValid, numCoefDisp, tempDepCoeffs, out eqnSelected, out selEqns, out eMessage);
            // Defaults assume minTVal is being validated: tbool is the flag for the validated
            // field and visa the flag for the other one; the block below swaps them when sender is
            // maxTVal.
            Control ctrl = (Control)sender;
            string fieldNm = "Minimum";
            C1Float crled = minTVal;
            bool tbool = minFlg, visa = maxFlg;
            // minTVal's icon is cleared unless maxTVal is being validated and the minimum failed.
            // For example, validating maxTVal with minFlg false keeps the minimum's error visible,
            // while maxTVal's icon is cleared.
            if (ctrl != maxTVal || minFlg) errorProvider1.SetError(minTVal, "");
            if (ctrl == maxTVal || maxFlg) errorProvider1.SetError(maxTVal, "");
            if (ctrl == maxTVal)
            {
                fieldNm = "Maximum";
                crled = maxTVal;
                tbool = maxFlg;
                visa = minFlg;
            }
            // Reached when the validated field fails its own check or the validator rejects the
            // data as a whole.
            if (!tbool || !ted)
            {
                if (!tbool)
                {
                    // The field's own check failed, so the validator's message is shown on it.
                    errorProvider1.SetError(crled, msg);
                }
                else
                {
                    // Builds a comma list of the correlations involved; for corrNo {3, 7} the text
                    // is "3,7". This relies on corrNo holding at least one number.
                    StringBuilder temp = new StringBuilder("");
                    for (int i = 0; i < corrNo.Length - 1; i++)
                    {
                        temp.Append(corrNo[i]);
                        temp.Append(",");
                    }
                    temp.Append(corrNo[corrNo.Length - 1]);
                    // The critical-temperature message is shown for maxTVal only when isEqnValid
                    // is set and for minTVal only when isMinLessThanMax is set; otherwise the icon
                    // is cleared, but boolError is still set below.
                    if ((ctrl == maxTVal && isEqnValid) || (ctrl == minTVal && isMinLessThanMax))
                        SetError(crled, fieldNm + " temperature  data '" + crled.VALUE + "' should be less than the critical temperature data '" + tCrit +
                            "' for \n correlation(s): " + temp + ".", true);
                    else errorProvider1.SetError(crled, "");
                }
                boolError = true;
            }
            else
            if (minTVal.VALUE > maxTVal.VALUE)
            {

                // Ordering is tested only after both critical-temperature checks pass. For minimum
                // 400 and maximum 300, validating maxTVal puts this message on maxTVal, since
                // crled follows the sender.
                SetError(crled, "Minimum temperature data(" + minTVal.VALUE + ") cannot exceed the maximum temperature data(" + maxTVal.VALUE + ").\n", true);
                boolError = true;
            }
            else
            if (!eqnSelected)
            {
                // A missing equation selection is always reported on maxTVal, whichever field is
                // being validated.
                SetError(maxTVal, eMessage, true);
                boolError = true;
            }
            else
            {
                {
                    // Success for this field, yet boolError stays true if the other field failed
                    // its own check; the other field's icon is cleared only when it passed.
                    boolError = !visa;
                    errorProvider1.SetError(crled,"");
                    if (visa)errorProvider1.SetError(((crled==maxTVal)?minTVal:maxTVal),"");
                }

            }
        }
	}
}
