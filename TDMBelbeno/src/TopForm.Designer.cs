using System.Windows.Forms;

namespace TDMBelbeno
{
	public partial class TopForm
	{
		private System.ComponentModel.IContainer components;
		private MainMenu mainMenu1;
		private MenuItem menuFile, menuFileOpen, menuFileNew, menuFileSave, menuFileClose, menuCreateLocal, menuFileSep, menuFileExit;
		private MenuItem menuEdit, menuCopy, menuPaste;
		private MenuItem menuImport, menuImportComp, menuImportThermoML, menuImportDB, menuImportPPDX, rgInpImport, rgIkcImport, nonLibCardUtil;
		private MenuItem menuExport;
		private MenuItem menuItem7, menuUOMSlate, menuDatValid, menuPropSynthesis, menuViewAllFeatures;
		private MenuItem menuSelectMode;
		private ToolBar toolBar1;
		private ToolBarButton openBut, fsaveBut, copyBut, pasteBut, importBut, regrBut, dataValidBut, exitBut;
		private TableLayoutPanel tableLayoutPanel1;
		private Panel libraryPanel;
		private GroupBox groupBox1;
		private RadioButton unaryButton, KijButton, GroupContributionButton;
		private ComboBox binaryCombo, comboBox1, comboBoxStructFilter;
		private Label label1, labelStructFilter;
		private TreeView treeView1;
		private TDMCtlLib.TDMMainForm tdmMainForm2;
		private ContextMenu contextMenu1;

		/// <summary>
		/// The main window: the menus and tool bar, the databank type choice and the tree of
		/// registered libraries on the left, and the component data control (or, in regression
		/// mode, the regression control) on the right.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			mainMenu1 = new MainMenu(components);
			contextMenu1 = new ContextMenu();

			menuFileOpen = new MenuItem("&Open Library...", FileOpen_Click);
			menuFileNew = new MenuItem("&New Regression Case", menuFileNew_Click);
			menuFileSave = new MenuItem("&Save", menuFileSave_Click);
			menuFileClose = new MenuItem("&Unregister Library", menuFileClose_Click);
			menuCreateLocal = new MenuItem("Create &Local Library", menuCreateLocal_Click);
			menuFileSep = new MenuItem("-");
			menuFileExit = new MenuItem("E&xit", menuFileExit_Click);
			menuFile = new MenuItem("&File", new[] { menuFileOpen, menuFileNew, menuFileSave, menuFileClose, menuCreateLocal, menuFileSep, menuFileExit });

			menuCopy = new MenuItem("&Copy", menuCopy_Click);
			menuPaste = new MenuItem("&Paste", menuPaste_Click);
			menuEdit = new MenuItem("&Edit", new[] { menuCopy, menuPaste });

			// The import handler tells the source by the words COMPONENT, THERMOML, PPDX in the
			// caption; any other caption is a databank import.
			menuImportComp = new MenuItem("&Component (Library-Manager XML)...", menuImportComp_Click);
			menuImportThermoML = new MenuItem("&ThermoML...", menuImportComp_Click);
			menuImportDB = new MenuItem("&Databank (XML)...", menuImportComp_Click);
			menuImportPPDX = new MenuItem("&PPDX (.ikc)...", menuImportComp_Click);
			rgInpImport = new MenuItem("PRO/II &Keyword Input (.inp)...", rgInpImport_Click);
			rgIkcImport = new MenuItem("&DECHEMA (.ikc)...", FileOpen_Click);
			nonLibCardUtil = new MenuItem("&NONLIB Card Utility...", NonLibCardUtil_Click);
			rgInpImport.Visible = rgIkcImport.Visible = nonLibCardUtil.Visible = false;
			menuImport = new MenuItem("&Import", new[] { menuImportComp, menuImportThermoML, menuImportDB, menuImportPPDX, rgInpImport, rgIkcImport, nonLibCardUtil });

			menuExport = new MenuItem("E&xport");

			menuUOMSlate = new MenuItem("&Units of Measure Slates...", menuUOMSlate_Click);
			menuDatValid = new MenuItem("&Data Validation...", menuDatValid_Click);
			menuPropSynthesis = new MenuItem("&Property Synthesis...", menuPropSynthesis_Click);
			menuViewAllFeatures = new MenuItem("&View All Features", menuViewAllFeatures_Click);
			menuItem7 = new MenuItem("&Tools", new[] { menuUOMSlate, menuDatValid, menuPropSynthesis, menuViewAllFeatures });

			mainMenu1.MenuItems.AddRange(new[] { menuFile, menuEdit, menuImport, menuExport, menuItem7 });

			toolBar1 = new ToolBar { Appearance = ToolBarAppearance.Flat, ButtonSize = new System.Drawing.Size(60, 22), Wrappable = false };
			openBut = new ToolBarButton("Open") { Tag = "Open", ToolTipText = "Open library" };
			fsaveBut = new ToolBarButton("Save") { Tag = "Save", ToolTipText = "Save" };
			copyBut = new ToolBarButton("Copy") { Tag = "Copy", ToolTipText = "Copy" };
			pasteBut = new ToolBarButton("Paste") { Tag = "Paste", ToolTipText = "Paste" };
			importBut = new ToolBarButton("Import") { Tag = "rgImport", ToolTipText = "Import keyword input", Enabled = false };
			regrBut = new ToolBarButton("Regress") { Tag = "Regress", ToolTipText = "Change to Regress Mode" };
			dataValidBut = new ToolBarButton("Validate") { Tag = "DataValid", ToolTipText = "Data validation" };
			exitBut = new ToolBarButton("Exit") { Tag = "Exit", ToolTipText = "Exit" };
			toolBar1.Buttons.AddRange(new[] { openBut, fsaveBut, copyBut, pasteBut, importBut, regrBut, dataValidBut, exitBut });
			toolBar1.ButtonClick += toolBar1_ButtonClick;

			unaryButton = new RadioButton { Text = "Unary", Location = new System.Drawing.Point(8, 16), Size = new System.Drawing.Size(60, 20), Checked = true };
			KijButton = new RadioButton { Text = "Binary", Location = new System.Drawing.Point(70, 16), Size = new System.Drawing.Size(60, 20) };
			GroupContributionButton = new RadioButton { Text = "Group", Location = new System.Drawing.Point(132, 16), Size = new System.Drawing.Size(60, 20) };
			binaryCombo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new System.Drawing.Point(70, 38), Size = new System.Drawing.Size(120, 21), Visible = false };
			binaryCombo.Items.AddRange(new object[] { "KIJ", "AZEO", "HENRY" });
			binaryCombo.SelectedIndex = 0;
			label1 = new Label { Text = "Unary Type :", Location = new System.Drawing.Point(8, 66), Size = new System.Drawing.Size(76, 20) };
			comboBox1 = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new System.Drawing.Point(86, 64), Size = new System.Drawing.Size(104, 21) };
			labelStructFilter = new Label { Text = "Structure :", Location = new System.Drawing.Point(8, 92), Size = new System.Drawing.Size(76, 20) };
			comboBoxStructFilter = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new System.Drawing.Point(86, 90), Size = new System.Drawing.Size(104, 21) };
			groupBox1 = new GroupBox { Text = "Databank Type", Dock = DockStyle.Top, Height = 120 };
			groupBox1.Controls.AddRange(new Control[] { unaryButton, KijButton, GroupContributionButton, binaryCombo, label1, comboBox1, labelStructFilter, comboBoxStructFilter });
			unaryButton.CheckedChanged += bankCategory_CheckedChanged;
			KijButton.CheckedChanged += bankCategory_CheckedChanged;
			GroupContributionButton.CheckedChanged += bankCategory_CheckedChanged;
			binaryCombo.SelectedIndexChanged += binaryCombo_SelectedIndexChanged;
			comboBox1.SelectedIndexChanged += comboBox1_SelectedIndexChanged;
			comboBoxStructFilter.SelectedIndexChanged += comboBoxStructFilter_SelectedIndexChanged;

			treeView1 = new TreeView { Dock = DockStyle.Fill, HideSelection = false, BackColor = System.Drawing.Color.White };
			treeView1.Nodes.Add(new TreeNode(REGISTERED_LIBRARIES));
			treeView1.MouseDown += treeView1_MouseDown;

			libraryPanel = new Panel { Dock = DockStyle.Fill };
			libraryPanel.Controls.Add(treeView1);
			libraryPanel.Controls.Add(groupBox1);

			tdmMainForm2 = new TDMCtlLib.TDMMainForm { Dock = DockStyle.Fill, Name = "tdmMainForm2" };

			tableLayoutPanel1 = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 1 };
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 210F));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			tableLayoutPanel1.Controls.Add(libraryPanel, 0, 0);
			tableLayoutPanel1.Controls.Add(tdmMainForm2, 1, 0);

			Text = "Thermo Data Manager";
			ClientSize = new System.Drawing.Size(1000, 700);
			Menu = mainMenu1;
			Controls.Add(tableLayoutPanel1);
			Controls.Add(toolBar1);
			FormClosing += TopForm_FormClosing;
		}
	}
}
