using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using TDMAccess;
using TDMCtlLib;
using TDMRemBelbeno;

namespace RegressCtlLib
{
    /// <summary>
    /// Summary description for DataSetControl.
    /// </summary>
    public partial class DataSetControl : UserControl
    {
        /// <summary>
        /// Builds the three tabs; SuspendLayout/BeginInit pairs must stay matched with
        /// ResumeLayout/EndInit at the end.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataSetControl));
            this.dataSetTabControl = new TabControl();
            this.dataSetUpTabPage = new TabPage();
            this.label15 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.fileReference = new System.Windows.Forms.TextBox();
            this.litReference = new System.Windows.Forms.TextBox();
            this.description = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.grpDataSetUpStatus = new System.Windows.Forms.GroupBox();
            this.lblDataSetUpStatus = new System.Windows.Forms.Label();
            this.btnDiagnostics = new System.Windows.Forms.Button();
            this.grpBoxComponents = new System.Windows.Forms.GroupBox();
            this.caseCompsView = new System.Windows.Forms.ListView();
            this.dataSetCompsView = new System.Windows.Forms.ListView();
            this.grpDataType = new System.Windows.Forms.GroupBox();
            this.grpBoxIsoCond = new System.Windows.Forms.GroupBox();
            this.chkBoxIsothermal = new System.Windows.Forms.CheckBox();
            this.chkBoxIsobaric = new System.Windows.Forms.CheckBox();
            this.axPVUOMTemp = new AxPVUOMLib.AxPVUOM();
            this.tbTemp = new System.Windows.Forms.TextBox();
            this.tbPres = new System.Windows.Forms.TextBox();
            this.axPVUOMPres = new AxPVUOMLib.AxPVUOM();
            this.dataTypeVarsView_Select1 = new TDMCtlLib.DragAndDropListView();
            this.dataTypeVarsView_Available1 = new TDMCtlLib.DragAndDropListView();
            this.cmbDataType = new System.Windows.Forms.ComboBox();
            this.dataTableTabPage = new TabPage();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.grpBoxPropWtBasis = new System.Windows.Forms.GroupBox();
            this.rdMassBasis = new System.Windows.Forms.RadioButton();
            this.rdMoleBasis = new System.Windows.Forms.RadioButton();
            this.dataSetGrid = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.btnFillTable = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.defaultDataGrid = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.grpBoxViewOption = new System.Windows.Forms.GroupBox();
            this.chkExptDataOnly = new System.Windows.Forms.CheckBox();
            this.chkUncert = new System.Windows.Forms.CheckBox();
            this.checkAllComps = new System.Windows.Forms.CheckBox();
            this.grpBoxCompBasis = new System.Windows.Forms.GroupBox();
            this.radioMassFrac = new System.Windows.Forms.RadioButton();
            this.radioMoleFrac = new System.Windows.Forms.RadioButton();
            this.lblDatTypeHeader_DataTable = new System.Windows.Forms.Label();
            this.tableGenTabPage = new TabPage();
            this.label3 = new System.Windows.Forms.Label();
            this.DiagTextBox = new System.Windows.Forms.RichTextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.dataGen_VarDtls_Grid = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.label1 = new System.Windows.Forms.Label();
            this.lblDatTypeHeader_DataGen = new System.Windows.Forms.Label();
            this.btnGenerateData = new System.Windows.Forms.Button();
            this.mtguibutton = new System.Windows.Forms.Button();
            this.cmbMethodSlate = new System.Windows.Forms.ComboBox();
            this.mscombobox1 = new System.Windows.Forms.ComboBox();
            this.groupBox13 = new System.Windows.Forms.GroupBox();
            this.mtguibutton1 = new System.Windows.Forms.Button();
            this.groupBox7 = new System.Windows.Forms.GroupBox();
            this.avlblmethodslates = new System.Windows.Forms.ListView();
            this.selmethodslates = new System.Windows.Forms.ListView();
            this.compSelect_CtxMenu = new System.Windows.Forms.ContextMenu();
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            this.dataSetgridCtxMenu = new System.Windows.Forms.ContextMenu();
            this.dataVarSelect_CtxMenu = new System.Windows.Forms.ContextMenu();
            this.chkExtrapolate = new CheckBox();
            this.dataSetTabControl.SuspendLayout();
            this.dataSetUpTabPage.SuspendLayout();
            this.grpDataSetUpStatus.SuspendLayout();
            this.grpBoxComponents.SuspendLayout();
            this.grpDataType.SuspendLayout();
            this.grpBoxIsoCond.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.axPVUOMTemp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.axPVUOMPres)).BeginInit();
            this.dataTableTabPage.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.grpBoxPropWtBasis.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataSetGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.defaultDataGrid)).BeginInit();
            this.grpBoxViewOption.SuspendLayout();
            this.grpBoxCompBasis.SuspendLayout();
            this.tableGenTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGen_VarDtls_Grid)).BeginInit();
            this.groupBox13.SuspendLayout();
            this.groupBox7.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataSetTabControl
            // 
            this.dataSetTabControl.Controls.Add(this.dataSetUpTabPage);
            this.dataSetTabControl.Controls.Add(this.dataTableTabPage);
            this.dataSetTabControl.Controls.Add(this.tableGenTabPage);
            this.dataSetTabControl.Location = new System.Drawing.Point(0, 7);
            this.dataSetTabControl.Name = "dataSetTabControl";
            this.dataSetTabControl.SelectedIndex = 0;
            this.dataSetTabControl.Size = new System.Drawing.Size(576, 505);
            this.dataSetTabControl.TabIndex = 0;
            this.dataSetTabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // dataSetUpTabPage
            // 
            this.dataSetUpTabPage.Controls.Add(this.label15);
            this.dataSetUpTabPage.Controls.Add(this.label6);
            this.dataSetUpTabPage.Controls.Add(this.fileReference);
            this.dataSetUpTabPage.Controls.Add(this.litReference);
            this.dataSetUpTabPage.Controls.Add(this.description);
            this.dataSetUpTabPage.Controls.Add(this.label5);
            this.dataSetUpTabPage.Controls.Add(this.grpDataSetUpStatus);
            this.dataSetUpTabPage.Controls.Add(this.grpBoxComponents);
            this.dataSetUpTabPage.Controls.Add(this.grpDataType);
            this.dataSetUpTabPage.Location = new System.Drawing.Point(4, 22);
            this.dataSetUpTabPage.Name = "dataSetUpTabPage";
            this.dataSetUpTabPage.Size = new System.Drawing.Size(568, 479);
            this.dataSetUpTabPage.TabIndex = 0;
            this.dataSetUpTabPage.Text = "Data Setup";
            // 
            // label15
            // 
            this.label15.Location = new System.Drawing.Point(16, 74);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(72, 32);
            this.label15.TabIndex = 103;
            this.label15.Text = "File/ DB Reference";
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(16, 42);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(72, 32);
            this.label6.TabIndex = 102;
            this.label6.Text = "Literature Reference";
            // 
            // fileReference
            // 
            this.fileReference.Location = new System.Drawing.Point(104, 78);
            this.fileReference.MaxLength = 327;
            this.fileReference.Multiline = true;
            this.fileReference.Name = "fileReference";
            this.fileReference.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.fileReference.Size = new System.Drawing.Size(448, 24);
            this.fileReference.TabIndex = 100;
            this.fileReference.TextChanged += new System.EventHandler(this.descriptions_TextChanged);
            // 
            // litReference
            // 
            this.litReference.Location = new System.Drawing.Point(104, 46);
            this.litReference.MaxLength = 327;
            this.litReference.Multiline = true;
            this.litReference.Name = "litReference";
            this.litReference.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.litReference.Size = new System.Drawing.Size(448, 24);
            this.litReference.TabIndex = 99;
            this.litReference.TextChanged += new System.EventHandler(this.descriptions_TextChanged);
            // 
            // description
            // 
            this.description.Location = new System.Drawing.Point(104, 14);
            this.description.Multiline = true;
            this.description.Name = "description";
            this.description.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.description.Size = new System.Drawing.Size(448, 24);
            this.description.TabIndex = 98;
            this.description.TextChanged += new System.EventHandler(this.descriptions_TextChanged);
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(16, 18);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(72, 16);
            this.label5.TabIndex = 101;
            this.label5.Text = "Description";
            // 
            // grpDataSetUpStatus
            // 
            this.grpDataSetUpStatus.Controls.Add(this.lblDataSetUpStatus);
            this.grpDataSetUpStatus.Controls.Add(this.btnDiagnostics);
            this.grpDataSetUpStatus.Location = new System.Drawing.Point(304, 376);
            this.grpDataSetUpStatus.Name = "grpDataSetUpStatus";
            this.grpDataSetUpStatus.Size = new System.Drawing.Size(248, 88);
            this.grpDataSetUpStatus.TabIndex = 97;
            this.grpDataSetUpStatus.TabStop = false;
            this.grpDataSetUpStatus.Text = "Status";
            // 
            // lblDataSetUpStatus
            // 
            this.lblDataSetUpStatus.Location = new System.Drawing.Point(42, 24);
            this.lblDataSetUpStatus.Name = "lblDataSetUpStatus";
            this.lblDataSetUpStatus.Size = new System.Drawing.Size(144, 16);
            this.lblDataSetUpStatus.TabIndex = 97;
            // 
            // btnDiagnostics
            // 
            this.btnDiagnostics.Location = new System.Drawing.Point(44, 56);
            this.btnDiagnostics.Name = "btnDiagnostics";
            this.btnDiagnostics.Size = new System.Drawing.Size(144, 24);
            this.btnDiagnostics.TabIndex = 96;
            this.btnDiagnostics.Text = "Diagnostics";
            this.btnDiagnostics.Click += new System.EventHandler(this.btnDiagnostics_Click);
            // 
            // grpBoxComponents
            // 
            this.grpBoxComponents.Controls.Add(this.caseCompsView);
            this.grpBoxComponents.Controls.Add(this.dataSetCompsView);
            this.grpBoxComponents.Location = new System.Drawing.Point(16, 315);
            this.grpBoxComponents.Name = "grpBoxComponents";
            this.grpBoxComponents.Size = new System.Drawing.Size(280, 149);
            this.grpBoxComponents.TabIndex = 95;
            this.grpBoxComponents.TabStop = false;
            this.grpBoxComponents.Text = "Components";
            // 
            // caseCompsView
            // 
            this.caseCompsView.AllowDrop = true;
            this.caseCompsView.AutoArrange = false;
            this.caseCompsView.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.caseCompsView.FullRowSelect = true;
            this.caseCompsView.Location = new System.Drawing.Point(10, 24);
            this.caseCompsView.MultiSelect = false;
            this.caseCompsView.Name = "caseCompsView";
            this.caseCompsView.Size = new System.Drawing.Size(126, 115);
            this.caseCompsView.TabIndex = 62;
            this.caseCompsView.UseCompatibleStateImageBehavior = false;
            this.caseCompsView.View = System.Windows.Forms.View.Details;
            this.caseCompsView.DoubleClick += new System.EventHandler(this.caseCompsView_DoubleClick);
            this.caseCompsView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.caseCompsView_ItemDrag);
            // 
            // dataSetCompsView
            // 
            this.dataSetCompsView.AllowDrop = true;
            this.dataSetCompsView.AutoArrange = false;
            this.dataSetCompsView.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.dataSetCompsView.FullRowSelect = true;
            this.dataSetCompsView.Location = new System.Drawing.Point(143, 24);
            this.dataSetCompsView.Name = "dataSetCompsView";
            this.dataSetCompsView.Size = new System.Drawing.Size(126, 115);
            this.dataSetCompsView.TabIndex = 69;
            this.dataSetCompsView.UseCompatibleStateImageBehavior = false;
            this.dataSetCompsView.View = System.Windows.Forms.View.Details;
            this.dataSetCompsView.DragDrop += new System.Windows.Forms.DragEventHandler(this.dataSetCompsView_DragDrop);
            this.dataSetCompsView.DragEnter += new System.Windows.Forms.DragEventHandler(this.dataSetCompsView_DragEnter);
            // 
            // grpDataType
            // 
            this.grpDataType.Controls.Add(this.grpBoxIsoCond);
            this.grpDataType.Controls.Add(this.dataTypeVarsView_Select1);
            this.grpDataType.Controls.Add(this.dataTypeVarsView_Available1);
            this.grpDataType.Controls.Add(this.cmbDataType);
            this.grpDataType.Location = new System.Drawing.Point(16, 112);
            this.grpDataType.Name = "grpDataType";
            this.grpDataType.Size = new System.Drawing.Size(536, 192);
            this.grpDataType.TabIndex = 94;
            this.grpDataType.TabStop = false;
            this.grpDataType.Text = "Data Type";
            // 
            // grpBoxIsoCond
            // 
            this.grpBoxIsoCond.Controls.Add(this.chkBoxIsothermal);
            this.grpBoxIsoCond.Controls.Add(this.chkBoxIsobaric);
            this.grpBoxIsoCond.Controls.Add(this.axPVUOMTemp);
            this.grpBoxIsoCond.Controls.Add(this.tbTemp);
            this.grpBoxIsoCond.Controls.Add(this.tbPres);
            this.grpBoxIsoCond.Controls.Add(this.axPVUOMPres);
            this.grpBoxIsoCond.Location = new System.Drawing.Point(278, 47);
            this.grpBoxIsoCond.Name = "grpBoxIsoCond";
            this.grpBoxIsoCond.Size = new System.Drawing.Size(240, 89);
            this.grpBoxIsoCond.TabIndex = 99;
            this.grpBoxIsoCond.TabStop = false;
            this.grpBoxIsoCond.Text = "Iso-Conditions";
            // 
            // chkBoxIsothermal
            // 
            this.chkBoxIsothermal.Location = new System.Drawing.Point(DEFAULT_NO_ROWS, 58);
            this.chkBoxIsothermal.Name = "chkBoxIsothermal";
            this.chkBoxIsothermal.Size = new System.Drawing.Size(80, 16);
            this.chkBoxIsothermal.TabIndex = 69;
            this.chkBoxIsothermal.Text = "Isothermal";
            this.chkBoxIsothermal.CheckedChanged += new System.EventHandler(this.rdIsotherm_CheckedChanged);
            // 
            // chkBoxIsobaric
            // 
            this.chkBoxIsobaric.Location = new System.Drawing.Point(DEFAULT_NO_ROWS, 25);
            this.chkBoxIsobaric.Name = "chkBoxIsobaric";
            this.chkBoxIsobaric.Size = new System.Drawing.Size(64, 16);
            this.chkBoxIsobaric.TabIndex = 68;
            this.chkBoxIsobaric.Text = "Isobaric";
            this.chkBoxIsobaric.CheckedChanged += new System.EventHandler(this.rdIsobaric_CheckedChanged);
            // 
            // axPVUOMTemp
            // 
            this.axPVUOMTemp.Enabled = true;
            this.axPVUOMTemp.Location = new System.Drawing.Point(168, 56);
            this.axPVUOMTemp.Name = "axPVUOMTemp";
            this.axPVUOMTemp.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axPVUOMTemp.OcxState")));
            this.axPVUOMTemp.Size = new System.Drawing.Size(60, 18);
            this.axPVUOMTemp.TabIndex = 66;
            // 
            // tbTemp
            // 
            this.tbTemp.Enabled = false;
            this.tbTemp.Location = new System.Drawing.Point(97, 56);
            this.tbTemp.Name = "tbTemp";
            this.tbTemp.Size = new System.Drawing.Size(56, 20);
            this.tbTemp.TabIndex = 3;
            // 
            // tbPres
            // 
            this.tbPres.Enabled = false;
            this.tbPres.Location = new System.Drawing.Point(97, 23);
            this.tbPres.Name = "tbPres";
            this.tbPres.Size = new System.Drawing.Size(56, 20);
            this.tbPres.TabIndex = 2;
            // 
            // axPVUOMPres
            // 
            this.axPVUOMPres.Enabled = true;
            this.axPVUOMPres.Location = new System.Drawing.Point(168, 23);
            this.axPVUOMPres.Name = "axPVUOMPres";
            this.axPVUOMPres.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axPVUOMPres.OcxState")));
            this.axPVUOMPres.Size = new System.Drawing.Size(70, 25);
            this.axPVUOMPres.TabIndex = 65;
            // 
            // dataTypeVarsView_Select1
            // 
            this.dataTypeVarsView_Select1.AllowDrop = true;
            this.dataTypeVarsView_Select1.AllowReorder = true;
            this.dataTypeVarsView_Select1.LineColor = System.Drawing.Color.RoyalBlue;
            this.dataTypeVarsView_Select1.Location = new System.Drawing.Point(143, 52);
            this.dataTypeVarsView_Select1.Name = "dataTypeVarsView_Select1";
            this.dataTypeVarsView_Select1.Size = new System.Drawing.Size(126, 130);
            this.dataTypeVarsView_Select1.TabIndex = 97;
            this.dataTypeVarsView_Select1.UseCompatibleStateImageBehavior = false;
            // 
            // dataTypeVarsView_Available1
            // 
            this.dataTypeVarsView_Available1.AllowReorder = true;
            this.dataTypeVarsView_Available1.LineColor = System.Drawing.Color.Red;
            this.dataTypeVarsView_Available1.Location = new System.Drawing.Point(10, 52);
            this.dataTypeVarsView_Available1.MultiSelect = false;
            this.dataTypeVarsView_Available1.Name = "dataTypeVarsView_Available1";
            this.dataTypeVarsView_Available1.Size = new System.Drawing.Size(126, 130);
            this.dataTypeVarsView_Available1.TabIndex = 96;
            this.dataTypeVarsView_Available1.UseCompatibleStateImageBehavior = false;
            this.dataTypeVarsView_Available1.DoubleClick += new System.EventHandler(this.dataTypeVarsView_Available1_DoubleClick);
            // 
            // cmbDataType
            // 
            this.cmbDataType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDataType.Location = new System.Drawing.Point(10, 22);
            this.cmbDataType.Name = "cmbDataType";
            this.cmbDataType.Size = new System.Drawing.Size(126, 21);
            this.cmbDataType.TabIndex = 90;
            this.cmbDataType.SelectedIndexChanged += new System.EventHandler(this.cmbDataType_SelectedIndexChanged);
            // 
            // dataTableTabPage
            // 
            this.dataTableTabPage.Controls.Add(this.groupBox2);
            this.dataTableTabPage.Location = new System.Drawing.Point(4, 22);
            this.dataTableTabPage.Name = "dataTableTabPage";
            this.dataTableTabPage.Size = new System.Drawing.Size(568, 479);
            this.dataTableTabPage.TabIndex = 1;
            this.dataTableTabPage.Text = "Data Table";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.grpBoxPropWtBasis);
            this.groupBox2.Controls.Add(this.dataSetGrid);
            this.groupBox2.Controls.Add(this.btnFillTable);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.defaultDataGrid);
            this.groupBox2.Controls.Add(this.grpBoxViewOption);
            this.groupBox2.Controls.Add(this.grpBoxCompBasis);
            this.groupBox2.Controls.Add(this.lblDatTypeHeader_DataTable);
            this.groupBox2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.groupBox2.Location = new System.Drawing.Point(0, -6);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(560, 515);
            this.groupBox2.TabIndex = 4;
            this.groupBox2.TabStop = false;
            // 
            // grpBoxPropWtBasis
            // 
            this.grpBoxPropWtBasis.Controls.Add(this.rdMassBasis);
            this.grpBoxPropWtBasis.Controls.Add(this.rdMoleBasis);
            this.grpBoxPropWtBasis.Enabled = false;
            this.grpBoxPropWtBasis.Location = new System.Drawing.Point(224, 99);
            this.grpBoxPropWtBasis.Name = "grpBoxPropWtBasis";
            this.grpBoxPropWtBasis.Size = new System.Drawing.Size(136, 61);
            this.grpBoxPropWtBasis.TabIndex = 101;
            this.grpBoxPropWtBasis.TabStop = false;
            this.grpBoxPropWtBasis.Text = "Property Display Basis";
            // 
            // rdMassBasis
            // 
            this.rdMassBasis.Location = new System.Drawing.Point(13, 40);
            this.rdMassBasis.Name = "rdMassBasis";
            this.rdMassBasis.Size = new System.Drawing.Size(56, 16);
            this.rdMassBasis.TabIndex = 2;
            this.rdMassBasis.Text = "Mass";
            // 
            // rdMoleBasis
            // 
            this.rdMoleBasis.Checked = true;
            this.rdMoleBasis.Location = new System.Drawing.Point(14, 16);
            this.rdMoleBasis.Name = "rdMoleBasis";
            this.rdMoleBasis.Size = new System.Drawing.Size(47, 16);
            this.rdMoleBasis.TabIndex = 1;
            this.rdMoleBasis.TabStop = true;
            this.rdMoleBasis.Text = "Mole";
            // 
            // dataSetGrid
            // 
            this.dataSetGrid.AllowMerging = C1.Win.C1FlexGrid.AllowMergingEnum.Free;
            this.dataSetGrid.AllowSorting = ((C1.Win.C1FlexGrid.AllowSortingEnum)(C1.Win.C1FlexGrid.AllowSortingEnum.None));
            this.dataSetGrid.BackColor = System.Drawing.Color.White;
            this.dataSetGrid.ColumnInfo = "2,1,0,0,0,85,Columns:";
            this.dataSetGrid.ForeColor = System.Drawing.SystemColors.WindowText;
            this.dataSetGrid.Location = new System.Drawing.Point(16, 182);
            this.dataSetGrid.Name = "dataSetGrid";
            this.dataSetGrid.Rows.MinSize = 18;
            this.dataSetGrid.Size = new System.Drawing.Size(528, 274);
            this.dataSetGrid.Styles = new C1.Win.C1FlexGrid.CellStyleCollection(resources.GetString("dataSetGrid.Styles"));
            this.dataSetGrid.TabIndex = 92;
            this.dataSetGrid.AfterEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.dataSetGrid_AfterEdit);
            this.dataSetGrid.AfterScroll += new C1.Win.C1FlexGrid.RangeEventHandler(this.dataSetGrid_AfterScroll);
            this.dataSetGrid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dataSetGrid_KeyDown);
            this.dataSetGrid.AfterResizeColumn += new C1.Win.C1FlexGrid.RowColEventHandler(this.dataSetGrid_AfterResizeColumn);
            // 
            // btnFillTable
            // 
            this.btnFillTable.Location = new System.Drawing.Point(232, 461);
            this.btnFillTable.Name = "btnFillTable";
            this.btnFillTable.Size = new System.Drawing.Size(96, 24);
            this.btnFillTable.TabIndex = 91;
            this.btnFillTable.Text = "Fill Table";
            this.btnFillTable.Visible = false;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(16, 45);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(100, 16);
            this.label4.TabIndex = 88;
            this.label4.Text = "Default Data";
            // 
            // defaultDataGrid
            // 
            this.defaultDataGrid.BackColor = System.Drawing.Color.White;
            this.defaultDataGrid.ColumnInfo = resources.GetString("defaultDataGrid.ColumnInfo");
            this.defaultDataGrid.ForeColor = System.Drawing.SystemColors.WindowText;
            this.defaultDataGrid.Location = new System.Drawing.Point(16, 61);
            this.defaultDataGrid.Name = "defaultDataGrid";
            this.defaultDataGrid.Rows.Count = 18;
            this.defaultDataGrid.Rows.MinSize = 18;
            this.defaultDataGrid.ScrollTrack = false;
            this.defaultDataGrid.Size = new System.Drawing.Size(184, 99);
            this.defaultDataGrid.Styles = new C1.Win.C1FlexGrid.CellStyleCollection(resources.GetString("defaultDataGrid.Styles"));
            this.defaultDataGrid.TabIndex = 87;
            // 
            // grpBoxViewOption
            // 
            this.grpBoxViewOption.Controls.Add(this.chkExptDataOnly);
            this.grpBoxViewOption.Controls.Add(this.chkUncert);
            this.grpBoxViewOption.Controls.Add(this.checkAllComps);
            this.grpBoxViewOption.Location = new System.Drawing.Point(383, 50);
            this.grpBoxViewOption.Name = "grpBoxViewOption";
            this.grpBoxViewOption.Size = new System.Drawing.Size(160, 110);
            this.grpBoxViewOption.TabIndex = 56;
            this.grpBoxViewOption.TabStop = false;
            this.grpBoxViewOption.Text = "View Options";
            // 
            // chkExptDataOnly
            // 
            this.chkExptDataOnly.Checked = true;
            this.chkExptDataOnly.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkExptDataOnly.Enabled = false;
            this.chkExptDataOnly.Location = new System.Drawing.Point(17, 19);
            this.chkExptDataOnly.Name = "chkExptDataOnly";
            this.chkExptDataOnly.Size = new System.Drawing.Size(120, 16);
            this.chkExptDataOnly.TabIndex = 0;
            this.chkExptDataOnly.Text = "Experimental Data";
            this.chkExptDataOnly.CheckedChanged += new System.EventHandler(this.chkExptDataOnly_CheckedChanged);
            // 
            // chkUncert
            // 
            this.chkUncert.Location = new System.Drawing.Point(17, 45);
            this.chkUncert.Name = "chkUncert";
            this.chkUncert.Size = new System.Drawing.Size(112, 16);
            this.chkUncert.TabIndex = 1;
            this.chkUncert.Text = "Uncertainity Data";
            this.chkUncert.CheckedChanged += new System.EventHandler(this.chkUncert_CheckedChanged);
            // 
            // checkAllComps
            // 
            this.checkAllComps.Location = new System.Drawing.Point(16, 67);
            this.checkAllComps.Name = "checkAllComps";
            this.checkAllComps.Size = new System.Drawing.Size(140, 37);
            this.checkAllComps.TabIndex = 57;
            this.checkAllComps.Text = "Show All Composition Columns";
            this.checkAllComps.CheckedChanged += new System.EventHandler(this.checkAllComps_CheckedChanged);
            // 
            // grpBoxCompBasis
            // 
            this.grpBoxCompBasis.Controls.Add(this.radioMassFrac);
            this.grpBoxCompBasis.Controls.Add(this.radioMoleFrac);
            this.grpBoxCompBasis.Enabled = false;
            this.grpBoxCompBasis.Location = new System.Drawing.Point(224, 24);
            this.grpBoxCompBasis.Name = "grpBoxCompBasis";
            this.grpBoxCompBasis.Size = new System.Drawing.Size(136, 70);
            this.grpBoxCompBasis.TabIndex = 42;
            this.grpBoxCompBasis.TabStop = false;
            this.grpBoxCompBasis.Text = "Composition Basis";
            // 
            // radioMassFrac
            // 
            this.radioMassFrac.Location = new System.Drawing.Point(11, 43);
            this.radioMassFrac.Name = "radioMassFrac";
            this.radioMassFrac.Size = new System.Drawing.Size(53, 16);
            this.radioMassFrac.TabIndex = 1;
            this.radioMassFrac.Text = "Mass";
            // 
            // radioMoleFrac
            // 
            this.radioMoleFrac.Checked = true;
            this.radioMoleFrac.Location = new System.Drawing.Point(10, 19);
            this.radioMoleFrac.Name = "radioMoleFrac";
            this.radioMoleFrac.Size = new System.Drawing.Size(54, 16);
            this.radioMoleFrac.TabIndex = 0;
            this.radioMoleFrac.TabStop = true;
            this.radioMoleFrac.Text = "Mole";
            // 
            // lblDatTypeHeader_DataTable
            // 
            this.lblDatTypeHeader_DataTable.Location = new System.Drawing.Point(16, 24);
            this.lblDatTypeHeader_DataTable.Name = "lblDatTypeHeader_DataTable";
            this.lblDatTypeHeader_DataTable.Size = new System.Drawing.Size(200, 17);
            this.lblDatTypeHeader_DataTable.TabIndex = 34;
            this.lblDatTypeHeader_DataTable.Text = "Data  Type: TempDep::VarSelected";
            // 
            // tableGenTabPage
            // 
            this.tableGenTabPage.Controls.Add(this.chkExtrapolate);
            this.tableGenTabPage.Controls.Add(this.label3);
            this.tableGenTabPage.Controls.Add(this.DiagTextBox);
            this.tableGenTabPage.Controls.Add(this.label2);
            this.tableGenTabPage.Controls.Add(this.dataGen_VarDtls_Grid);
            this.tableGenTabPage.Controls.Add(this.label1);
            this.tableGenTabPage.Controls.Add(this.lblDatTypeHeader_DataGen);
            this.tableGenTabPage.Controls.Add(this.btnGenerateData);
            this.tableGenTabPage.Controls.Add(this.mtguibutton);
            this.tableGenTabPage.Controls.Add(this.cmbMethodSlate);
            this.tableGenTabPage.Location = new System.Drawing.Point(4, 22);
            this.tableGenTabPage.Name = "tableGenTabPage";
            this.tableGenTabPage.Size = new System.Drawing.Size(568, 479);
            this.tableGenTabPage.TabIndex = 2;
            this.tableGenTabPage.Text = "Table Generator";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(16, 248);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(96, 16);
            this.label3.TabIndex = 103;
            this.label3.Text = "Diagnostics";
            // 
            // DiagTextBox
            // 
            this.DiagTextBox.BackColor = System.Drawing.SystemColors.Control;
            this.DiagTextBox.Location = new System.Drawing.Point(16, 267);
            this.DiagTextBox.Name = "DiagTextBox";
            this.DiagTextBox.ReadOnly = true;
            this.DiagTextBox.Size = new System.Drawing.Size(520, 149);
            this.DiagTextBox.TabIndex = 102;
            this.DiagTextBox.Text = "";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(16, 75);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(96, 15);
            this.label2.TabIndex = 101;
            this.label2.Text = "Variable Details";
            // 
            // dataGen_VarDtls_Grid
            // 
            this.dataGen_VarDtls_Grid.BackColor = System.Drawing.SystemColors.Window;
            this.dataGen_VarDtls_Grid.ColumnInfo = "1,0,0,0,0,85,Columns:";
            this.dataGen_VarDtls_Grid.ForeColor = System.Drawing.SystemColors.WindowText;
            this.dataGen_VarDtls_Grid.Location = new System.Drawing.Point(16, 96);
            this.dataGen_VarDtls_Grid.Name = "dataGen_VarDtls_Grid";
            this.dataGen_VarDtls_Grid.Rows.Count = 1;
            this.dataGen_VarDtls_Grid.Rows.Fixed = 0;
            this.dataGen_VarDtls_Grid.Size = new System.Drawing.Size(520, 136);
            this.dataGen_VarDtls_Grid.Styles = new C1.Win.C1FlexGrid.CellStyleCollection(resources.GetString("dataGen_VarDtls_Grid.Styles"));
            this.dataGen_VarDtls_Grid.TabIndex = 100;
            this.dataGen_VarDtls_Grid.AfterEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.dataGen_VarDtls_Grid_AfterEdit);
            this.dataGen_VarDtls_Grid.AfterScroll += new C1.Win.C1FlexGrid.RangeEventHandler(this.dataGen_VarDtls_Grid_AfterScroll);
            this.dataGen_VarDtls_Grid.BeforeEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.dataGen_VarDtls_Grid_BeforeEdit);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(243, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(100, 16);
            this.label1.TabIndex = 99;
            this.label1.Text = "MethodSlate";
            // 
            // lblDatTypeHeader_DataGen
            // 
            this.lblDatTypeHeader_DataGen.Location = new System.Drawing.Point(3, 30);
            this.lblDatTypeHeader_DataGen.Name = "lblDatTypeHeader_DataGen";
            this.lblDatTypeHeader_DataGen.Size = new System.Drawing.Size(234, 39);
            this.lblDatTypeHeader_DataGen.TabIndex = 98;
            this.lblDatTypeHeader_DataGen.Text = "Data  Type: TempDep::VarSelected";
            // 
            // btnGenerateData
            // 
            this.btnGenerateData.Location = new System.Drawing.Point(216, 432);
            this.btnGenerateData.Name = "btnGenerateData";
            this.btnGenerateData.Size = new System.Drawing.Size(136, 24);
            this.btnGenerateData.TabIndex = 11;
            this.btnGenerateData.Text = "Generate Table";
            this.btnGenerateData.Click += new System.EventHandler(this.btngeneratedata_Click);
            // 
            // mtguibutton
            // 
            this.mtguibutton.Location = new System.Drawing.Point(361, 22);
            this.mtguibutton.Name = "mtguibutton";
            this.mtguibutton.Size = new System.Drawing.Size(175, 46);
            this.mtguibutton.TabIndex = 92;
            this.mtguibutton.Text = "Create Components and Thermo Methods";
            this.mtguibutton.Click += new System.EventHandler(this.mtguibutton_Click);
            // 
            // cmbMethodSlate
            // 
            this.cmbMethodSlate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMethodSlate.ItemHeight = 13;
            this.cmbMethodSlate.Location = new System.Drawing.Point(243, 34);
            this.cmbMethodSlate.MaxDropDownItems = 15;
            this.cmbMethodSlate.Name = "cmbMethodSlate";
            this.cmbMethodSlate.Size = new System.Drawing.Size(112, 21);
            this.cmbMethodSlate.TabIndex = 96;
            this.cmbMethodSlate.SelectedIndexChanged += new System.EventHandler(this.mscombobox_SelectedIndexChanged);
            // 
            // mscombobox1
            // 
            this.mscombobox1.ItemHeight = 13;
            this.mscombobox1.Location = new System.Drawing.Point(224, 48);
            this.mscombobox1.MaxDropDownItems = 15;
            this.mscombobox1.Name = "mscombobox1";
            this.mscombobox1.Size = new System.Drawing.Size(104, 21);
            this.mscombobox1.TabIndex = 95;
            this.mscombobox1.Text = "Method Slates";
            // 
            // groupBox13
            // 
            this.groupBox13.Controls.Add(this.mtguibutton1);
            this.groupBox13.Location = new System.Drawing.Point(48, 32);
            this.groupBox13.Name = "groupBox13";
            this.groupBox13.Size = new System.Drawing.Size(128, 80);
            this.groupBox13.TabIndex = 94;
            this.groupBox13.TabStop = false;
            this.groupBox13.Text = "Thermo Methods";
            // 
            // mtguibutton1
            // 
            this.mtguibutton1.Location = new System.Drawing.Point(8, 32);
            this.mtguibutton1.Name = "mtguibutton1";
            this.mtguibutton1.Size = new System.Drawing.Size(104, 24);
            this.mtguibutton1.TabIndex = 92;
            this.mtguibutton1.Text = "Call Mod-Thermo";
            this.mtguibutton1.Click += new System.EventHandler(this.mtguibutton_Click);
            // 
            // groupBox7
            // 
            this.groupBox7.Controls.Add(this.avlblmethodslates);
            this.groupBox7.Controls.Add(this.selmethodslates);
            this.groupBox7.Location = new System.Drawing.Point(40, 128);
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.Size = new System.Drawing.Size(384, 176);
            this.groupBox7.TabIndex = 2;
            this.groupBox7.TabStop = false;
            this.groupBox7.Text = "Method Slates";
            // 
            // avlblmethodslates
            // 
            this.avlblmethodslates.GridLines = true;
            this.avlblmethodslates.Location = new System.Drawing.Point(16, 32);
            this.avlblmethodslates.Name = "avlblmethodslates";
            this.avlblmethodslates.Scrollable = false;
            this.avlblmethodslates.Size = new System.Drawing.Size(150, 120);
            this.avlblmethodslates.TabIndex = 0;
            this.avlblmethodslates.UseCompatibleStateImageBehavior = false;
            this.avlblmethodslates.View = System.Windows.Forms.View.Details;
            this.avlblmethodslates.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.avlblmethodslates_ItemDrag);
            // 
            // selmethodslates
            // 
            this.selmethodslates.AllowDrop = true;
            this.selmethodslates.GridLines = true;
            this.selmethodslates.Location = new System.Drawing.Point(208, 32);
            this.selmethodslates.Name = "selmethodslates";
            this.selmethodslates.Scrollable = false;
            this.selmethodslates.Size = new System.Drawing.Size(150, 120);
            this.selmethodslates.TabIndex = 1;
            this.selmethodslates.UseCompatibleStateImageBehavior = false;
            this.selmethodslates.View = System.Windows.Forms.View.Details;
            this.selmethodslates.DragDrop += new System.Windows.Forms.DragEventHandler(this.selmethodslates_DragDrop);
            this.selmethodslates.DragEnter += new System.Windows.Forms.DragEventHandler(this.selmethodslates_DragEnter);
            // 
            // compSelect_CtxMenu
            // 
            this.compSelect_CtxMenu.Popup += new System.EventHandler(this.compSelect_CtxMenu_Popup);
            // 
            // dataSetgridCtxMenu
            // 
            this.dataSetgridCtxMenu.Popup += new System.EventHandler(this.dataSetgridCtxMenu_Popup);
            // 
            // dataVarSelect_CtxMenu
            // 
            this.dataVarSelect_CtxMenu.Popup += new System.EventHandler(this.dataVarSelect_CtxMenu_Popup);
            // 
            // chkExtrapolate
            // 
            this.chkExtrapolate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkExtrapolate.Location = new System.Drawing.Point(16, 437);
            this.chkExtrapolate.Name = "chkExtrapolate";
            this.chkExtrapolate.Size = new System.Drawing.Size(96, 19);
            this.chkExtrapolate.TabIndex = 0;
            this.chkExtrapolate.Text = "Extrapolate";
            this.chkExtrapolate.UseVisualStyleBackColor = true;
            this.chkExtrapolate.Visible = false;
            // 
            // DataSetControl
            // 
            this.Controls.Add(this.dataSetTabControl);
            this.Name = "DataSetControl";
            this.Size = new System.Drawing.Size(584, 520);
            this.dataSetTabControl.ResumeLayout(false);
            this.dataSetUpTabPage.ResumeLayout(false);
            this.dataSetUpTabPage.PerformLayout();
            this.grpDataSetUpStatus.ResumeLayout(false);
            this.grpBoxComponents.ResumeLayout(false);
            this.grpDataType.ResumeLayout(false);
            this.grpBoxIsoCond.ResumeLayout(false);
            this.grpBoxIsoCond.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.axPVUOMTemp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.axPVUOMPres)).EndInit();
            this.dataTableTabPage.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.grpBoxPropWtBasis.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataSetGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.defaultDataGrid)).EndInit();
            this.grpBoxViewOption.ResumeLayout(false);
            this.grpBoxCompBasis.ResumeLayout(false);
            this.tableGenTabPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGen_VarDtls_Grid)).EndInit();
            this.groupBox13.ResumeLayout(false);
            this.groupBox7.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
