/*
 * A Windows Forms user control that supplies the Regress client UI; this part holds its fields,
 * constructor, border painting and disposal. The constructor first builds the designer controls,
 * then attaches extra grid event handlers, obtains the data access object and registers named cell
 * styles on the parameter and data set grids. It also labels the SSQ grid and hooks the Paint
 * event of two group boxes. At paint time, any direct child found in the colorControls dictionary
 * gets a coloured frame, and setBorderColor fills that dictionary.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Security.Cryptography;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using TDMAccess;
using TDMCtlLib;
using TDMRemBelbeno;
using System.Xml.Serialization;

namespace RegressCtlLib
{
	/// <summary>
	/// Summary description for ScenarioControl.
	/// It provides the UI for the Regress Ciient
	/// </summary>
	public partial class ScenarioControl : System.Windows.Forms.UserControl , IRGCtrlDelegate
	{
		/// <summary>
		/// Style names are used as keys when the styles are added to dataSetGrid, so later lookups
		/// must use the same strings.
		/// </summary>
		private const string DATAGRID_STYLE_UNCERTUOM = "UncertUOM";
		private const string DATAGRID_STYLE_SKIPREPL = "SkipRepl";

		private const string DATAGRID_CTXMENU_INSERT = "Insert";
		private const string DATAGRID_CTXMENU_REMOVE = "Remove";
		public const double DUndef = -1.5e+35;
		public const int LUndef = -2111111111;
		private System.Windows.Forms.GroupBox groupBox2;
		private string[] transientDataCompNames;
		private string dataSetName = "";
        
		private TDMAccess.RGDataAccess rgServer;
		private System.Windows.Forms.ListView avlblDS;
		private System.Windows.Forms.ListView selDS;
		private System.Windows.Forms.TabControl scenarioTab;
		private System.Windows.Forms.TabPage setUpTab;
		private System.Windows.Forms.TabPage runTab;
		private System.Windows.Forms.ContextMenu cmbParamGridCtxMenu;
		private System.Windows.Forms.GroupBox grpBoxRunMode;
		private System.Windows.Forms.GroupBox groupBox1;
		
		private int startIdx_CalcCol_basicGrid = -1;
		private System.Windows.Forms.Button btnEstUpdate;
		private System.Windows.Forms.Button btnSend;
		private System.Windows.Forms.GroupBox setUpGrpBox;
		private C1.Win.C1FlexGrid.C1FlexGrid dataSetGrid;
        private System.Collections.ArrayList ignoreObs = new System.Collections.ArrayList();
		private System.Windows.Forms.CheckBox chkBoxIgnDataSet;
		private System.Windows.Forms.TextBox txtBoxDataSetWgh;
		private System.Collections.ArrayList currentFlashSpec = new System.Collections.ArrayList();

		private System.Windows.Forms.ContextMenu ctxMenuForDataSetsView;
		private System.Windows.Forms.ErrorProvider error;
		private TDMAccess.RGScenario rgScenario;
		private TDMAccess.DataTableColInfo[] dataTableColInfo;
		private System.Collections.ArrayList dataVarInfo;
		private string currentDataSet;
		private TDMAccess.RGDataSet rgDataSet;
		private System.Collections.ArrayList dataSetcomps;
		private TDMAccess.RGDataSetAdapter rgDataSetAdapter;
		private System.Windows.Forms.ComboBox calcoplist;
		private System.Windows.Forms.Button btnRunRegress;
		private System.Windows.Forms.Button btnRunVerify;
		private System.Windows.Forms.Button btnStart;
		private System.Windows.Forms.Button btnExcel;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.CheckBox chkBoxShowAllComps;
		
		private bool isClipBooardOperation = false;
		private System.Windows.Forms.CheckBox chkBoxUncert;
		private System.Windows.Forms.CheckBox chkBoxExpData;
		private System.Windows.Forms.CheckBox chkBoxWeighing;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox txtDesc;

		private System.Windows.Forms.GroupBox grpBoxParams;
		private System.Windows.Forms.Label lblParamAdjust;
		private System.Windows.Forms.NumericUpDown numNoOfParams;
		private System.Windows.Forms.Button btnLoadParams;
		private System.Windows.Forms.ComboBox cmbIndependentVar;
		private System.Windows.Forms.ComboBox cmbDepVar;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button btnSendFinalParams;
		private System.Windows.Forms.GroupBox grpBoxSSQ;
		private System.Windows.Forms.Label lblInitSSQ;
		private System.Windows.Forms.Label lblFinalSSQ;
		private C1.Win.C1FlexGrid.C1FlexGrid ssqGrid;
		private TDMCtlLib.TDMSplitContainer splitContainer1;
		private C1.Win.C1FlexGrid.C1FlexGrid regParamGrid;
		
		private bool isInvalidData = false;
		private System.Windows.Forms.CheckBox chkBoxDeviation;

		private System.Windows.Forms.GroupBox grpBoxReports;
		private System.Windows.Forms.Button btnRun;
		private System.Windows.Forms.Button btnVerify;
		private C1.Win.C1FlexGrid.C1FlexGrid basicStatisticsGrid;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.ComboBox cbxFlashSpec;
		private System.Windows.Forms.Label lblFlashSpec;
		private System.Windows.Forms.Button btnViewEqn;

/// <summary>
/// Required designer variable.
/// </summary>
		private System.ComponentModel.Container components = null;
		
		public ScenarioControl()
		{
			InitializeComponent();
			// These handlers are attached only after InitializeComponent, because the grids do not
			// exist before it runs.
			this.dataSetGrid.BeforeEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.dataSetGrid_BeforeEdit);
			this.dataSetGrid.KeyDown += new KeyEventHandler(this.dataSetGrid_KeyDown);
			this.basicStatisticsGrid.BeforeEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.basic_Statistics_Grid_BeforeEdit);
			rgServer = TDMAccess.RGDataAccess.getInstance();     
			
			// Create and add CellStyles to the Style collection
			C1.Win.C1FlexGrid.CellStyle cs1  = regParamGrid.Styles.Add("PropColumnLabel");
			cs1.BackColor = Color.LightGray;
			cs1.TextAlign = C1.Win.C1FlexGrid.TextAlignEnum.CenterCenter;
			C1.Win.C1FlexGrid.CellStyle cs2  = regParamGrid.Styles.Add("FixedParam");
			// A bool data type makes the grid treat cells in this style as true/false values
			// rather than free text.
			cs2.DataType = typeof(bool);
			C1.Win.C1FlexGrid.CellStyle cs3  = regParamGrid.Styles.Add("NRTLParams");
			cs3.BackColor = Color.LightYellow;
			C1.Win.C1FlexGrid.CellStyle cs4  = regParamGrid.Styles.Add("WILSONUOMS");
			cs4.DataType = typeof(string);
			// The pipe-separated ComboList turns the cell into a drop-down offering exactly these
			// four entries.
			cs4.ComboList = "KJ|NODIME|KCAL|K";
			cs4.ForeColor = Color.Navy;
			
			// No menu items are added here; the Popup event is the hook for filling this menu when
			// it opens.
			cmbParamGridCtxMenu = new ContextMenu();
			cmbParamGridCtxMenu.Popup += new EventHandler(cmbParamGridCtxMenu_Popup);
			// This menu starts empty and is attached to the selected data sets list.
			ctxMenuForDataSetsView = new ContextMenu();			
			this.selDS.ContextMenu = this.ctxMenuForDataSetsView;
			C1.Win.C1FlexGrid.CellStyle cs5  = dataSetGrid.Styles.Add(DATAGRID_STYLE_UNCERTUOM);
			cs5.DataType = typeof(string);
			cs5.ComboList = "%|D";
			cs5.ForeColor = Color.Navy;
			C1.Win.C1FlexGrid.CellStyle cs6  = dataSetGrid.Styles.Add(DATAGRID_STYLE_SKIPREPL);
			cs6.DataType = typeof(bool);
			cs6.TextAlign = C1.Win.C1FlexGrid.TextAlignEnum.CenterCenter;
			// The error provider is bound to the parameter-count spinner as its container control.
			this.error = new ErrorProvider(this.numNoOfParams);
			
			// The grid indexer is [row, col], so column 0 holds the row captions "Initial" and
			// "Final", and that column is locked so the captions cannot be edited.
			this.ssqGrid[0,0] = "Initial";
			this.ssqGrid[1,0] = "Final";
			this.ssqGrid.Cols[0].Width = 40;
			this.ssqGrid.Cols[1].Width = 75;
			this.ssqGrid.Cols[0].AllowEditing = false;
			// Both group boxes share one paint handler, so any of their direct children can get a
			// coloured frame.
			this.groupBox2.Paint += new PaintEventHandler(ScenarioControl_Paint);
			this.setUpGrpBox.Paint +=new PaintEventHandler(ScenarioControl_Paint);
			// configure the other Grid for showing parameters for regression..
			this.regParamGrid.ShowButtons = C1.Win.C1FlexGrid.ShowButtonsEnum.Always;
			resetColors();
		}

		/// <summary>
		/// The original sender is forwarded, so the shared key handler receives dataSetGrid rather
		/// than regParamGrid.
		/// </summary>
		private void dataSetGrid_KeyDown(object sender, KeyEventArgs e) {
			regParamGrid_KeyDown(sender, e);
		}

		/// <summary>
		/// The handler draws a 2-pixel frame enlarged by 2 pixels on every side around each direct
		/// child with a registered colour. For example, a child at (10,20) of size 100x30 gets a
		/// rectangle at (8,18) of size 104x34. Nested grandchildren are not examined.
		/// </summary>
		void ScenarioControl_Paint(object sender, PaintEventArgs e) {
			Control c = (Control)sender;
			Graphics g = c.CreateGraphics();

			foreach (Control ctrl in c.Controls) {
				if (colorControls.ContainsKey(ctrl)) {
					Pen p = new Pen(colorControls[ctrl],2.0f);
					g.DrawRectangle(p,new Rectangle(ctrl.Bounds.X - 2, ctrl.Bounds.Y - 2, ctrl.Bounds.Width + 4, ctrl.Bounds.Height + 4));
					// Pens and the Graphics object are created on every paint, so they are
					// disposed here to release GDI handles.
					p.Dispose();
				}
			}
			g.Dispose();
			
		}

		/// <summary>
		/// Returns 0 when an existing entry was recoloured and 1 when a new one was added. The
		/// change is drawn only at the parent's next Paint, because this method does not invalidate
		/// anything.
		/// </summary>
		private int setBorderColor(Object thisControl,Color newColor) {
			if (colorControls.ContainsKey(thisControl)) {
				colorControls[thisControl] = newColor;
				return 0;
			} else {
				colorControls.Add(thisControl,newColor);
				return 1;
			}
		}



        public int confrmdslen = -1;
        /// <summary>
        /// A fixed en-GB format provider, so formatting that uses it does not depend on the
        /// machine's regional settings.
        /// </summary>
        IFormatProvider culture = new System.Globalization.CultureInfo("en-GB");
		/// <summary>
		/// Keys are compared by object reference. An entry is drawn only if its key is a direct
		/// child of groupBox2 or setUpGrpBox.
		/// </summary>
		Dictionary<object,System.Drawing.Color> colorControls = new Dictionary<object,System.Drawing.Color>();
		
		private int rc = 0;     
		
	
		private bool isDeleteKeyPressed = false;
		private bool isEditing = false;
		/// <summary>
		/// The equation viewer is created together with the control, not on first use.
		/// </summary>
		private ScenarioEqnViewer scenEqnView = new ScenarioEqnViewer();
		private string lastTimeStamp = "";

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are released only on an explicit dispose, not from the finalizer
			// path.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
	}
}
