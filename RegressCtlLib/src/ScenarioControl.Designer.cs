using System;
using System.Data;
using System.Drawing;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Windows.Forms;


using TDMAccess;
using TDMCtlLib;
using TDMRemBelbeno;

using C1.Win.C1FlexGrid;

namespace RegressCtlLib
{
	public partial class ScenarioControl : System.Windows.Forms.UserControl, IRGCtrlDelegate
	{
		/// <summary>
		/// Builds the whole control tree and wires every event handler. The order is fixed: create
		/// the controls, suspend layout and begin grid initialisation, set properties, then end
		/// initialisation and resume layout. Event handlers are attached after the properties they
		/// watch, so the starting values do not raise events while the control is being built.
		/// </summary>
		private void InitializeComponent ()
		{
			// Grid styles and button images come from the resource file, keyed by control name
			// (for example "dataSetGrid.Styles" and "btnExcel.Image"). If a control is renamed
			// without renaming its resource key, GetString or GetObject finds nothing for it.
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScenarioControl));
			scenarioTab = new System.Windows.Forms.TabControl();
			setUpTab = new System.Windows.Forms.TabPage();
			groupBox2 = new System.Windows.Forms.GroupBox();
			lblFlashSpec = new System.Windows.Forms.Label();
			cbxFlashSpec = new System.Windows.Forms.ComboBox();
			txtDesc = new System.Windows.Forms.TextBox();
			label6 = new System.Windows.Forms.Label();
			chkBoxShowAllComps = new System.Windows.Forms.CheckBox();
			chkBoxUncert = new System.Windows.Forms.CheckBox();
			chkBoxExpData = new System.Windows.Forms.CheckBox();
			chkBoxWeighing = new System.Windows.Forms.CheckBox();
			label4 = new System.Windows.Forms.Label();
			label3 = new System.Windows.Forms.Label();
			setUpGrpBox = new System.Windows.Forms.GroupBox();
			avlblDS = new System.Windows.Forms.ListView();
			selDS = new System.Windows.Forms.ListView();
			dataSetGrid = new C1.Win.C1FlexGrid.C1FlexGrid();
			calcoplist = new System.Windows.Forms.ComboBox();
			chkBoxIgnDataSet = new System.Windows.Forms.CheckBox();
			txtBoxDataSetWgh = new System.Windows.Forms.TextBox();
			runTab = new System.Windows.Forms.TabPage();
			grpBoxSSQ = new System.Windows.Forms.GroupBox();
			ssqGrid = new C1.Win.C1FlexGrid.C1FlexGrid();
			lblFinalSSQ = new System.Windows.Forms.Label();
			lblInitSSQ = new System.Windows.Forms.Label();
			cmbIndependentVar = new System.Windows.Forms.ComboBox();
			cmbDepVar = new System.Windows.Forms.ComboBox();
			label1 = new System.Windows.Forms.Label();
			label2 = new System.Windows.Forms.Label();
			grpBoxParams = new System.Windows.Forms.GroupBox();
			chkBoxDeviation = new System.Windows.Forms.CheckBox();
			splitContainer1 = new TDMCtlLib.TDMSplitContainer();
			regParamGrid = new C1.Win.C1FlexGrid.C1FlexGrid();
			grpBoxReports = new System.Windows.Forms.GroupBox();
			btnRun = new System.Windows.Forms.Button();
			btnVerify = new System.Windows.Forms.Button();
			basicStatisticsGrid = new C1.Win.C1FlexGrid.C1FlexGrid();
			btnSendFinalParams = new System.Windows.Forms.Button();
			numNoOfParams = new System.Windows.Forms.NumericUpDown();
			lblParamAdjust = new System.Windows.Forms.Label();
			btnSend = new System.Windows.Forms.Button();
			groupBox3 = new System.Windows.Forms.GroupBox();
			btnExcel = new System.Windows.Forms.Button();
			btnStart = new System.Windows.Forms.Button();
			groupBox1 = new System.Windows.Forms.GroupBox();
			btnEstUpdate = new System.Windows.Forms.Button();
			btnLoadParams = new System.Windows.Forms.Button();
			grpBoxRunMode = new System.Windows.Forms.GroupBox();
			btnRunRegress = new System.Windows.Forms.Button();
			btnRunVerify = new System.Windows.Forms.Button();
			btnViewEqn = new System.Windows.Forms.Button();
			// Layout is suspended on every container before children are added, so each
			// Controls.Add does not trigger a layout pass. Each SuspendLayout here is matched by a
			// ResumeLayout near the end of the method.
			scenarioTab.SuspendLayout();
			setUpTab.SuspendLayout();
			groupBox2.SuspendLayout();
			setUpGrpBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(dataSetGrid)).BeginInit();
			// The run tab is suspended alongside the setup tab because both pages are populated in
			// this same pass.
			runTab.SuspendLayout();
			grpBoxSSQ.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(ssqGrid)).BeginInit();
			grpBoxParams.SuspendLayout();
			((System.Windows.Forms.SplitContainer)(splitContainer1)).Panel1.SuspendLayout();
			((System.Windows.Forms.SplitContainer)(splitContainer1)).Panel2.SuspendLayout();
			((System.Windows.Forms.Control)(splitContainer1)).SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(regParamGrid)).BeginInit();
			grpBoxReports.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(basicStatisticsGrid)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(numNoOfParams)).BeginInit();
			groupBox3.SuspendLayout();
			groupBox1.SuspendLayout();
			grpBoxRunMode.SuspendLayout();
			SuspendLayout();
			// 
			// scenarioTab
			// 
			scenarioTab.Controls.Add(setUpTab);
			scenarioTab.Controls.Add(runTab);
			scenarioTab.Location = new System.Drawing.Point(0, 8);
			scenarioTab.Name = "scenarioTab";
			// Starting on the setup tab. The SelectedIndexChanged handler is attached on the next
			// line, so this assignment does not run it.
			scenarioTab.SelectedIndex = 0;
			scenarioTab.Size = new System.Drawing.Size(576, 504);
			scenarioTab.TabIndex = 64;
			scenarioTab.SelectedIndexChanged += new System.EventHandler(scenarioTab_SelectedIndexChanged);
			// 
			// setUpTab
			// 
			setUpTab.Controls.Add(groupBox2);
			setUpTab.Location = new System.Drawing.Point(4, 22);
			setUpTab.Name = "setUpTab";
			setUpTab.Size = new System.Drawing.Size(568, 478);
			setUpTab.TabIndex = 0;
			setUpTab.Text = "Scenario Setup";
			// 
			// groupBox2
			// 
			groupBox2.Controls.Add(lblFlashSpec);
			groupBox2.Controls.Add(cbxFlashSpec);
			groupBox2.Controls.Add(txtDesc);
			groupBox2.Controls.Add(label6);
			groupBox2.Controls.Add(chkBoxShowAllComps);
			groupBox2.Controls.Add(chkBoxUncert);
			groupBox2.Controls.Add(chkBoxExpData);
			groupBox2.Controls.Add(chkBoxWeighing);
			groupBox2.Controls.Add(label4);
			groupBox2.Controls.Add(label3);
			groupBox2.Controls.Add(setUpGrpBox);
			groupBox2.Controls.Add(dataSetGrid);
			groupBox2.Controls.Add(calcoplist);
			groupBox2.Controls.Add(chkBoxIgnDataSet);
			groupBox2.Controls.Add(txtBoxDataSetWgh);
			groupBox2.Location = new System.Drawing.Point(8, 8);
			groupBox2.Name = "groupBox2";
			groupBox2.Size = new System.Drawing.Size(560, 456);
			groupBox2.TabIndex = 3;
			groupBox2.TabStop = false;
			// 
			// lblFlashSpec
			// 
			lblFlashSpec.AutoSize = true;
			lblFlashSpec.Location = new System.Drawing.Point(309, 114);
			lblFlashSpec.Name = "lblFlashSpec";
			lblFlashSpec.Size = new System.Drawing.Size(97, 13);
			lblFlashSpec.TabIndex = 83;
			lblFlashSpec.Text = "Flash Spec to Use ";
			// 
			// cbxFlashSpec
			// 
			cbxFlashSpec.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			cbxFlashSpec.FormattingEnabled = true;
			cbxFlashSpec.Location = new System.Drawing.Point(415, 114);
			cbxFlashSpec.Name = "cbxFlashSpec";
			cbxFlashSpec.Size = new System.Drawing.Size(121, 21);
			cbxFlashSpec.TabIndex = 82;
			// Attached after DropDownStyle and the other properties are set, so no selection
			// change fires during construction.
			cbxFlashSpec.SelectedIndexChanged += new System.EventHandler(cbxFlashSpec_SelectedIndexChanged);
			// 
			// txtDesc
			// 
			txtDesc.Location = new System.Drawing.Point(96, 17);
			// MaxLength only limits what the user types. Text assigned from code is not cut to 327
			// characters.
			txtDesc.MaxLength = 327;
			txtDesc.Multiline = true;
			txtDesc.Name = "txtDesc";
			txtDesc.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			txtDesc.Size = new System.Drawing.Size(448, 24);
			txtDesc.TabIndex = 81;
			// Every edit raises TextChanged, including text assigned from code once this handler
			// is attached.
			txtDesc.TextChanged += new System.EventHandler(txtDesc_TextChanged);
			// 
			// label6
			// 
			label6.Location = new System.Drawing.Point(25, 23);
			label6.Name = "label6";
			label6.Size = new System.Drawing.Size(72, 16);
			label6.TabIndex = 77;
			label6.Text = "Description";
			// 
			// chkBoxShowAllComps
			// 
			chkBoxShowAllComps.Location = new System.Drawing.Point(432, 141);
			chkBoxShowAllComps.Name = "chkBoxShowAllComps";
			chkBoxShowAllComps.Size = new System.Drawing.Size(104, 32);
			chkBoxShowAllComps.TabIndex = 75;
			chkBoxShowAllComps.Text = "Show all Components";
			chkBoxShowAllComps.CheckedChanged += new System.EventHandler(chkBoxShowAllComps_CheckedChanged);
			// 
			// chkBoxUncert
			// 
			chkBoxUncert.Location = new System.Drawing.Point(432, 181);
			chkBoxUncert.Name = "chkBoxUncert";
			chkBoxUncert.Size = new System.Drawing.Size(104, 32);
			chkBoxUncert.TabIndex = 74;
			chkBoxUncert.Text = "Uncertainity Data";
			chkBoxUncert.CheckedChanged += new System.EventHandler(chkBoxUncert_CheckedChanged);
			// 
			// chkBoxExpData
			// 
			chkBoxExpData.Checked = true;
			chkBoxExpData.CheckState = System.Windows.Forms.CheckState.Checked;
			chkBoxExpData.Location = new System.Drawing.Point(312, 141);
			chkBoxExpData.Name = "chkBoxExpData";
			chkBoxExpData.Size = new System.Drawing.Size(104, 32);
			chkBoxExpData.TabIndex = 73;
			chkBoxExpData.Text = "Experimental Data";
			chkBoxExpData.CheckedChanged += new System.EventHandler(chkBoxExpData_CheckedChanged);
			// 
			// chkBoxWeighing
			// 
			chkBoxWeighing.Location = new System.Drawing.Point(312, 181);
			chkBoxWeighing.Name = "chkBoxWeighing";
			chkBoxWeighing.Size = new System.Drawing.Size(80, 32);
			chkBoxWeighing.TabIndex = 76;
			chkBoxWeighing.Text = "Weighing";
			chkBoxWeighing.CheckedChanged += new System.EventHandler(chkBoxWeighing_CheckedChanged);
			// 
			// label4
			// 
			label4.Location = new System.Drawing.Point(312, 88);
			label4.Name = "label4";
			label4.Size = new System.Drawing.Size(143, 16);
			label4.TabIndex = 72;
			label4.Text = "Data Set Weighting Factor";
			// 
			// label3
			// 
			label3.Location = new System.Drawing.Point(24, 56);
			label3.Name = "label3";
			label3.Size = new System.Drawing.Size(64, 16);
			label3.TabIndex = 71;
			label3.Text = "Calc Option";
			label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// setUpGrpBox
			// 
			setUpGrpBox.Controls.Add(avlblDS);
			setUpGrpBox.Controls.Add(selDS);
			setUpGrpBox.Location = new System.Drawing.Point(16, 88);
			setUpGrpBox.Name = "setUpGrpBox";
			setUpGrpBox.Size = new System.Drawing.Size(264, 120);
			setUpGrpBox.TabIndex = 70;
			setUpGrpBox.TabStop = false;
			setUpGrpBox.Text = "Data Sets";
			// 
			// avlblDS
			// 
			avlblDS.Location = new System.Drawing.Point(8, 16);
			// Single selection, so ItemDrag and DoubleClick always act on at most one available
			// data set.
			avlblDS.MultiSelect = false;
			avlblDS.Name = "avlblDS";
			avlblDS.Size = new System.Drawing.Size(120, 96);
			avlblDS.TabIndex = 41;
			avlblDS.UseCompatibleStateImageBehavior = false;
			// The available list is only a drag source. It handles ItemDrag and DoubleClick and
			// does not accept drops.
			avlblDS.SelectedIndexChanged += new System.EventHandler(avlblDS_SelectedIndexChanged);
			avlblDS.DoubleClick += new System.EventHandler(avlblDS_DoubleClick);
			avlblDS.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(avlblDS_ItemDrag);
			// 
			// selDS
			// 
			selDS.AllowDrop = true;
			selDS.Location = new System.Drawing.Point(136, 16);
			selDS.MultiSelect = false;
			selDS.Name = "selDS";
			selDS.Size = new System.Drawing.Size(120, 96);
			selDS.TabIndex = 42;
			selDS.UseCompatibleStateImageBehavior = false;
			selDS.SelectedIndexChanged += new System.EventHandler(selDS_SelectedIndexChanged);
			// DragEnter decides which drag effect is allowed. DragDrop then receives the item, so
			// both handlers have to agree on the data format.
			selDS.DragDrop += new System.Windows.Forms.DragEventHandler(selDS_DragDrop);
			selDS.DragEnter += new System.Windows.Forms.DragEventHandler(selDS_DragEnter);
			// 
			// dataSetGrid
			// 
			dataSetGrid.AllowMerging = C1.Win.C1FlexGrid.AllowMergingEnum.FixedOnly;
			// AutoClipboard lets the user copy and paste grid cells with the standard keyboard
			// shortcuts.
			dataSetGrid.AutoClipboard = true;
			dataSetGrid.BackColor = System.Drawing.SystemColors.Window;
			dataSetGrid.ColumnInfo = "0,0,0,0,0,85,Columns:";
			dataSetGrid.ForeColor = System.Drawing.SystemColors.WindowText;
			dataSetGrid.Location = new System.Drawing.Point(16, 224);
			dataSetGrid.Name = "dataSetGrid";
			// The grid starts with no rows and no fixed rows. All rows and headers are built at
			// run time, so code that indexes rows must handle the empty case.
			dataSetGrid.Rows.Count = 0;
			dataSetGrid.Rows.Fixed = 0;
			dataSetGrid.Size = new System.Drawing.Size(528, 224);
			dataSetGrid.Styles = new C1.Win.C1FlexGrid.CellStyleCollection(resources.GetString("dataSetGrid.Styles"));
			dataSetGrid.TabIndex = 45;
			// AfterEdit runs only after an edit is committed. A cancelled edit does not reach the
			// handler.
			dataSetGrid.AfterEdit += new C1.Win.C1FlexGrid.RowColEventHandler(dataSetGrid_AfterEdit);
			// BeforeSort runs before a header-click sort, so the handler can change or cancel the
			// sort.
			dataSetGrid.BeforeSort += new C1.Win.C1FlexGrid.SortColEventHandler(dataSetGrid_BeforeSort);
			// 
			// calcoplist
			// 
			calcoplist.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			calcoplist.ItemHeight = 13;
			// The list starts with one blank entry, so index 0 is a valid, empty choice until real
			// options are loaded.
			calcoplist.Items.AddRange(new object[] {
            ""});
			calcoplist.Location = new System.Drawing.Point(96, 56);
			calcoplist.Name = "calcoplist";
			calcoplist.Size = new System.Drawing.Size(105, 21);
			calcoplist.TabIndex = 39;
			// Attached after the items are added, so filling the list here raises no selection
			// change.
			calcoplist.SelectedIndexChanged += new System.EventHandler(calcoplist_SelectedIndexChanged);
			// 
			// chkBoxIgnDataSet
			// 
			chkBoxIgnDataSet.Location = new System.Drawing.Point(312, 61);
			chkBoxIgnDataSet.Name = "chkBoxIgnDataSet";
			chkBoxIgnDataSet.Size = new System.Drawing.Size(138, 16);
			chkBoxIgnDataSet.TabIndex = 62;
			chkBoxIgnDataSet.Text = "Ignore Entire DataSet";
			chkBoxIgnDataSet.CheckedChanged += new System.EventHandler(chkBoxIgnDataSet_CheckedChanged);
			// 
			// txtBoxDataSetWgh
			// 
			txtBoxDataSetWgh.Location = new System.Drawing.Point(456, 82);
			txtBoxDataSetWgh.Name = "txtBoxDataSetWgh";
			txtBoxDataSetWgh.Size = new System.Drawing.Size(80, 20);
			txtBoxDataSetWgh.TabIndex = 67;
			// Fires on every keystroke, so partial text such as "-" or "1." reaches the handler
			// before the number is finished.
			txtBoxDataSetWgh.TextChanged += new System.EventHandler(txtBoxDataSetWgh_TextChanged);
			// 
			// runTab
			// 
			runTab.Controls.Add(btnViewEqn);
			runTab.Controls.Add(grpBoxSSQ);
			runTab.Controls.Add(cmbIndependentVar);
			runTab.Controls.Add(cmbDepVar);
			runTab.Controls.Add(label1);
			runTab.Controls.Add(label2);
			runTab.Controls.Add(grpBoxParams);
			runTab.Controls.Add(groupBox3);
			runTab.Controls.Add(groupBox1);
			runTab.Controls.Add(grpBoxRunMode);
			runTab.Location = new System.Drawing.Point(4, 22);
			runTab.Name = "runTab";
			runTab.Size = new System.Drawing.Size(568, 478);
			runTab.TabIndex = 2;
			runTab.Text = "Regression";
			runTab.Visible = false;
			// 
			// grpBoxSSQ
			// 
			grpBoxSSQ.Controls.Add(ssqGrid);
			grpBoxSSQ.Controls.Add(lblFinalSSQ);
			grpBoxSSQ.Controls.Add(lblInitSSQ);
			grpBoxSSQ.Location = new System.Drawing.Point(424, 0);
			grpBoxSSQ.Name = "grpBoxSSQ";
			grpBoxSSQ.Size = new System.Drawing.Size(136, 80);
			grpBoxSSQ.TabIndex = 47;
			grpBoxSSQ.TabStop = false;
			grpBoxSSQ.Text = "Sum of Squares";
			// 
			// ssqGrid
			// 
			ssqGrid.AutoClipboard = true;
			ssqGrid.BackColor = System.Drawing.SystemColors.Window;
			// The column layout string uses the C1FlexGrid ColumnInfo format. Only the first
			// column is given a width of 50.
			ssqGrid.ColumnInfo = "2,0,1,0,0,85,Columns:0{Width:50;}\t";
			ssqGrid.ForeColor = System.Drawing.SystemColors.WindowText;
			ssqGrid.Location = new System.Drawing.Point(8, 24);
			ssqGrid.Name = "ssqGrid";
			// Two plain rows and no header row. The Initial and Final labels sit at the same
			// positions and start hidden.
			ssqGrid.Rows.Count = 2;
			ssqGrid.Rows.Fixed = 0;
			// Scroll bars are off, so the 120 by 40 size must be enough to show both rows.
			ssqGrid.ScrollBars = System.Windows.Forms.ScrollBars.None;
			ssqGrid.Size = new System.Drawing.Size(120, 40);
			ssqGrid.Styles = new C1.Win.C1FlexGrid.CellStyleCollection(resources.GetString("ssqGrid.Styles"));
			ssqGrid.TabIndex = 2;
			// 
			// lblFinalSSQ
			// 
			lblFinalSSQ.Location = new System.Drawing.Point(8, 56);
			lblFinalSSQ.Name = "lblFinalSSQ";
			lblFinalSSQ.Size = new System.Drawing.Size(120, 16);
			lblFinalSSQ.TabIndex = 1;
			lblFinalSSQ.Text = "Final:";
			lblFinalSSQ.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			lblFinalSSQ.Visible = false;
			// 
			// lblInitSSQ
			// 
			lblInitSSQ.Location = new System.Drawing.Point(8, 24);
			lblInitSSQ.Name = "lblInitSSQ";
			lblInitSSQ.Size = new System.Drawing.Size(120, 16);
			lblInitSSQ.TabIndex = 0;
			lblInitSSQ.Text = "Initial:";
			lblInitSSQ.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// Hidden until sum-of-squares values exist to show.
			lblInitSSQ.Visible = false;
			// 
			// cmbIndependentVar
			// 
			cmbIndependentVar.Location = new System.Drawing.Point(432, 32);
			cmbIndependentVar.Name = "cmbIndependentVar";
			cmbIndependentVar.Size = new System.Drawing.Size(56, 21);
			cmbIndependentVar.TabIndex = 43;
			// The variable pickers and their labels start hidden and overlap the sum-of-squares
			// box. Only one of the two groups should be visible at a time.
			cmbIndependentVar.Visible = false;
			// 
			// cmbDepVar
			// 
			cmbDepVar.Location = new System.Drawing.Point(456, 64);
			cmbDepVar.Name = "cmbDepVar";
			cmbDepVar.Size = new System.Drawing.Size(64, 21);
			cmbDepVar.TabIndex = 45;
			cmbDepVar.Visible = false;
			// 
			// label1
			// 
			label1.Location = new System.Drawing.Point(424, 8);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(56, 24);
			label1.TabIndex = 44;
			label1.Text = "Independent Variable";
			label1.Visible = false;
			// 
			// label2
			// 
			label2.Location = new System.Drawing.Point(480, 32);
			label2.Name = "label2";
			label2.Size = new System.Drawing.Size(64, 24);
			label2.TabIndex = 46;
			label2.Text = "Dependent Variable";
			label2.Visible = false;
			// 
			// grpBoxParams
			// 
			grpBoxParams.Controls.Add(chkBoxDeviation);
			grpBoxParams.Controls.Add(splitContainer1);
			grpBoxParams.Controls.Add(btnSendFinalParams);
			grpBoxParams.Controls.Add(numNoOfParams);
			grpBoxParams.Controls.Add(lblParamAdjust);
			grpBoxParams.Controls.Add(btnSend);
			grpBoxParams.Location = new System.Drawing.Point(16, 79);
			grpBoxParams.Name = "grpBoxParams";
			grpBoxParams.Size = new System.Drawing.Size(544, 396);
			grpBoxParams.TabIndex = 42;
			grpBoxParams.TabStop = false;
			grpBoxParams.Text = "Parameters";
			// 
			// chkBoxDeviation
			// 
			chkBoxDeviation.Location = new System.Drawing.Point(240, 376);
			chkBoxDeviation.Name = "chkBoxDeviation";
			chkBoxDeviation.Size = new System.Drawing.Size(88, 20);
			chkBoxDeviation.TabIndex = 97;
			chkBoxDeviation.Text = "% Deviation";
			chkBoxDeviation.CheckedChanged += new System.EventHandler(chkBoxDeviation_CheckedChanged);
			// 
			// splitContainer1
			// 
			splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			splitContainer1.Location = new System.Drawing.Point(11, 42);
			splitContainer1.Name = "splitContainer1";
			splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer1.Panel1
			// 
			splitContainer1.Panel1.Controls.Add(regParamGrid);
			// Neither pane can be dragged below 50 pixels. With a total height of 332, the
			// splitter distance has to leave at least 50 pixels for each pane plus the splitter
			// itself.
			splitContainer1.Panel1MinSize = 50;
			// 
			// splitContainer1.Panel2
			// 
			splitContainer1.Panel2.Controls.Add(grpBoxReports);
			splitContainer1.Panel2MinSize = 50;
			splitContainer1.Size = new System.Drawing.Size(525, 332);
			// This distance must fall inside the range allowed by both minimum sizes above.
			// Shrinking the container or raising a minimum without checking it can push the value
			// out of range.
			splitContainer1.SplitterDistance = 142;
			splitContainer1.TabIndex = 45;
			// 
			// regParamGrid
			// 
			regParamGrid.AllowDragging = C1.Win.C1FlexGrid.AllowDraggingEnum.None;
			regParamGrid.AllowSorting = C1.Win.C1FlexGrid.AllowSortingEnum.None;
			regParamGrid.AutoClipboard = true;
			regParamGrid.BackColor = System.Drawing.SystemColors.Window;
			regParamGrid.ColumnInfo = "0,0,0,0,0,85,Columns:";
			regParamGrid.ForeColor = System.Drawing.SystemColors.WindowText;
			regParamGrid.Location = new System.Drawing.Point(3, 3);
			regParamGrid.Name = "regParamGrid";
			regParamGrid.Rows.Count = 0;
			regParamGrid.Rows.Fixed = 0;
			regParamGrid.Size = new System.Drawing.Size(525, 132);
			regParamGrid.Styles = new C1.Win.C1FlexGrid.CellStyleCollection(resources.GetString("regParamGrid.Styles"));
			regParamGrid.TabIndex = 46;
			// AfterEdit picks up committed parameter values. BeforeEdit, wired below, can cancel
			// an edit on a given cell before the editor opens.
			regParamGrid.AfterEdit += new C1.Win.C1FlexGrid.RowColEventHandler(regParamGrid_AfterEdit);
			// KeyDown handles keys typed in the parameter grid, and MouseLeave fires whenever the
			// pointer leaves it.
			regParamGrid.KeyDown += new System.Windows.Forms.KeyEventHandler(regParamGrid_KeyDown);
			regParamGrid.MouseLeave += new System.EventHandler(regParamGrid_MouseLeave);
			regParamGrid.BeforeEdit += new C1.Win.C1FlexGrid.RowColEventHandler(regParamGrid_BeforeEdit);
			// 
			// grpBoxReports
			// 
			grpBoxReports.Controls.Add(btnRun);
			grpBoxReports.Controls.Add(btnVerify);
			grpBoxReports.Controls.Add(basicStatisticsGrid);
			grpBoxReports.Location = new System.Drawing.Point(3, 0);
			grpBoxReports.Name = "grpBoxReports";
			grpBoxReports.Size = new System.Drawing.Size(525, 176);
			grpBoxReports.TabIndex = 45;
			grpBoxReports.TabStop = false;
			grpBoxReports.Text = "Results";
			// 
			// btnRun
			// 
			btnRun.Location = new System.Drawing.Point(346, 176);
			btnRun.Name = "btnRun";
			btnRun.Size = new System.Drawing.Size(515, 166);
			btnRun.TabIndex = 95;
			btnRun.Text = "OldRun NotVisible";
			// Hidden, and no Click handler is wired to it here.
			btnRun.Visible = false;
			// 
			// btnVerify
			// 
			btnVerify.Location = new System.Drawing.Point(440, 176);
			btnVerify.Name = "btnVerify";
			btnVerify.Size = new System.Drawing.Size(515, 166);
			btnVerify.TabIndex = 94;
			btnVerify.Text = "OldVerify NotVisible";
			btnVerify.Visible = false;
			// 
			// basicStatisticsGrid
			// 
			basicStatisticsGrid.AllowMerging = C1.Win.C1FlexGrid.AllowMergingEnum.Free;
			basicStatisticsGrid.AllowSorting = C1.Win.C1FlexGrid.AllowSortingEnum.None;
			basicStatisticsGrid.BackColor = System.Drawing.Color.White;
			basicStatisticsGrid.ColumnInfo = "2,1,0,0,0,85,Columns:";
			basicStatisticsGrid.ForeColor = System.Drawing.SystemColors.WindowText;
			basicStatisticsGrid.Location = new System.Drawing.Point(8, 12);
			basicStatisticsGrid.Name = "basicStatisticsGrid";
			// Three fixed header rows, each at least 18 pixels high, so data starts at row index
			// 3.
			basicStatisticsGrid.Rows.Fixed = 3;
			basicStatisticsGrid.Rows.MinSize = 18;
			basicStatisticsGrid.Size = new System.Drawing.Size(515, 166);
			basicStatisticsGrid.Styles = new C1.Win.C1FlexGrid.CellStyleCollection(resources.GetString("basicStatisticsGrid.Styles"));
			basicStatisticsGrid.TabIndex = 93;
			// 
			// btnSendFinalParams
			// 
			btnSendFinalParams.BackColor = System.Drawing.SystemColors.Control;
			btnSendFinalParams.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			btnSendFinalParams.Location = new System.Drawing.Point(360, 16);
			btnSendFinalParams.Name = "btnSendFinalParams";
			btnSendFinalParams.Size = new System.Drawing.Size(168, 24);
			btnSendFinalParams.TabIndex = 44;
			btnSendFinalParams.Text = "Send Final Value to Databank";
			btnSendFinalParams.UseVisualStyleBackColor = false;
			// This button is wired to btnSend2_Click. btnSend is wired to btnSend_Click, so each
			// handler name does not follow its button's name.
			btnSendFinalParams.Click += new System.EventHandler(btnSend2_Click);
			// 
			// numNoOfParams
			// 
			numNoOfParams.BackColor = System.Drawing.Color.White;
			numNoOfParams.Location = new System.Drawing.Point(72, 16);
			numNoOfParams.Name = "numNoOfParams";
			// ReadOnly only blocks typing. The up and down arrows still change the value and raise
			// ValueChanged.
			numNoOfParams.ReadOnly = true;
			numNoOfParams.Size = new System.Drawing.Size(48, 20);
			numNoOfParams.TabIndex = 16;
			numNoOfParams.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// Attached after ReadOnly is set and before EndInit, so the starting value raises no
			// event.
			numNoOfParams.ValueChanged += new System.EventHandler(numNoOfParams_ValueChanged);
			// 
			// lblParamAdjust
			// 
			lblParamAdjust.ImageAlign = System.Drawing.ContentAlignment.BottomCenter;
			lblParamAdjust.Location = new System.Drawing.Point(8, 16);
			lblParamAdjust.Name = "lblParamAdjust";
			lblParamAdjust.Size = new System.Drawing.Size(64, 16);
			lblParamAdjust.TabIndex = 14;
			lblParamAdjust.Text = "Numbers";
			lblParamAdjust.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// btnSend
			// 
			btnSend.BackColor = System.Drawing.SystemColors.Control;
			btnSend.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			btnSend.Location = new System.Drawing.Point(144, 16);
			btnSend.Name = "btnSend";
			btnSend.Size = new System.Drawing.Size(184, 24);
			btnSend.TabIndex = 6;
			btnSend.Text = "Send Initial Estimate to Databank";
			btnSend.UseVisualStyleBackColor = false;
			btnSend.Click += new System.EventHandler(btnSend_Click);
			// 
			// groupBox3
			// 
			groupBox3.Controls.Add(btnExcel);
			groupBox3.Controls.Add(btnStart);
			groupBox3.Location = new System.Drawing.Point(336, 0);
			groupBox3.Name = "groupBox3";
			groupBox3.Size = new System.Drawing.Size(80, 73);
			groupBox3.TabIndex = 40;
			groupBox3.TabStop = false;
			groupBox3.Text = "Plots";
			// 
			// btnExcel
			// 
			btnExcel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			// Both plot buttons show only an image from resources and have no text. A missing
			// resource leaves them blank.
			btnExcel.Image = ((System.Drawing.Image)(resources.GetObject("btnExcel.Image")));
			btnExcel.Location = new System.Drawing.Point(4, 30);
			btnExcel.Name = "btnExcel";
			btnExcel.Size = new System.Drawing.Size(32, 32);
			btnExcel.TabIndex = 17;
			btnExcel.Click += new System.EventHandler(btnExcel_Click);
			// 
			// btnStart
			// 
			btnStart.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			btnStart.Image = ((System.Drawing.Image)(resources.GetObject("btnStart.Image")));
			btnStart.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			btnStart.Location = new System.Drawing.Point(42, 30);
			btnStart.Name = "btnStart";
			btnStart.Size = new System.Drawing.Size(32, 32);
			btnStart.TabIndex = 18;
			btnStart.Click += new System.EventHandler(btnStart_Click);
			// 
			// groupBox1
			// 
			groupBox1.Controls.Add(btnEstUpdate);
			groupBox1.Controls.Add(btnLoadParams);
			groupBox1.Location = new System.Drawing.Point(100, 0);
			groupBox1.Name = "groupBox1";
			groupBox1.Size = new System.Drawing.Size(137, 73);
			groupBox1.TabIndex = 36;
			groupBox1.TabStop = false;
			groupBox1.Text = "Data";
			// 
			// btnEstUpdate
			// 
			btnEstUpdate.Location = new System.Drawing.Point(6, 14);
			btnEstUpdate.Name = "btnEstUpdate";
			btnEstUpdate.Size = new System.Drawing.Size(128, 24);
			btnEstUpdate.TabIndex = 7;
			btnEstUpdate.Text = "Update Estimate";
			btnEstUpdate.Click += new System.EventHandler(btnEstUpdate_Click);
			// 
			// btnLoadParams
			// 
			btnLoadParams.Location = new System.Drawing.Point(6, 46);
			btnLoadParams.Name = "btnLoadParams";
			btnLoadParams.Size = new System.Drawing.Size(128, 24);
			btnLoadParams.TabIndex = 15;
			btnLoadParams.Text = "Load from Databank";
			btnLoadParams.Click += new System.EventHandler(btnLoadParams_Click);
			// 
			// grpBoxRunMode
			// 
			grpBoxRunMode.Controls.Add(btnRunRegress);
			grpBoxRunMode.Controls.Add(btnRunVerify);
			grpBoxRunMode.Location = new System.Drawing.Point(16, 0);
			grpBoxRunMode.Name = "grpBoxRunMode";
			grpBoxRunMode.Size = new System.Drawing.Size(80, 73);
			grpBoxRunMode.TabIndex = 12;
			grpBoxRunMode.TabStop = false;
			grpBoxRunMode.Text = "Run";
			// 
			// btnRunRegress
			// 
			btnRunRegress.Location = new System.Drawing.Point(8, 14);
			btnRunRegress.Name = "btnRunRegress";
			btnRunRegress.Size = new System.Drawing.Size(64, 24);
			btnRunRegress.TabIndex = 37;
			btnRunRegress.Text = "Run";
			// Run and Verify both sit in the Run group. Run performs the regression, and Verify
			// only runs the check.
			btnRunRegress.Click += new System.EventHandler(btnRunRegress_Click);
			// 
			// btnRunVerify
			// 
			btnRunVerify.Location = new System.Drawing.Point(8, 46);
			btnRunVerify.Name = "btnRunVerify";
			btnRunVerify.Size = new System.Drawing.Size(64, 24);
			btnRunVerify.TabIndex = 38;
			btnRunVerify.Text = "Verify";
			btnRunVerify.Click += new System.EventHandler(btnRunVerify_Click);
			// 
			// btnViewEqn
			// 
			btnViewEqn.Location = new System.Drawing.Point(243, 14);
			btnViewEqn.Name = "btnViewEqn";
			btnViewEqn.Size = new System.Drawing.Size(87, 58);
			btnViewEqn.TabIndex = 48;
			btnViewEqn.Text = "View Equation...";
			btnViewEqn.UseVisualStyleBackColor = true;
			// Opens the equation view. It is placed on the run tab, outside the parameter group.
			btnViewEqn.Click += new System.EventHandler(btnViewEqn_Click);
			// 
			// ScenarioControl
			// 
			Controls.Add(scenarioTab);
			Name = "ScenarioControl";
			Size = new System.Drawing.Size(584, 520);
			// ResumeLayout(false) re-enables layout without forcing an immediate pass. A single
			// layout is performed later for the whole control.
			scenarioTab.ResumeLayout(false);
			setUpTab.ResumeLayout(false);
			groupBox2.ResumeLayout(false);
			// groupBox2 is laid out immediately because lblFlashSpec is AutoSize and needs its
			// size measured before it is first shown.
			groupBox2.PerformLayout();
			setUpGrpBox.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(dataSetGrid)).EndInit();
			runTab.ResumeLayout(false);
			grpBoxSSQ.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(ssqGrid)).EndInit();
			grpBoxParams.ResumeLayout(false);
			((System.Windows.Forms.SplitContainer)(splitContainer1)).Panel1.ResumeLayout(false);
			((System.Windows.Forms.SplitContainer)(splitContainer1)).Panel2.ResumeLayout(false);
			((System.Windows.Forms.Control)(splitContainer1)).ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(regParamGrid)).EndInit();
			grpBoxReports.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(basicStatisticsGrid)).EndInit();
			((System.ComponentModel.ISupportInitialize)(numNoOfParams)).EndInit();
			groupBox3.ResumeLayout(false);
			groupBox1.ResumeLayout(false);
			grpBoxRunMode.ResumeLayout(false);
			// Resumes layout last, after every child has been resumed, so the final pass sees the
			// finished control tree.
			ResumeLayout(false);

		}
	}
}
