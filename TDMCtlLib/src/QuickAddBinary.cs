/*
 * Lets the user pick two components, i and j, either by alias or by ID, and then loads, edits and
 * saves the binary databank row for that pair in a two-column C1FlexGrid. Typing in the boxes
 * (compbox_TextEntered) only validates the input and enables Get Data. The grid is built in
 * compibox_TextChanged, which runs from Get Data, from the control's Enter event, or from an
 * equation-format change while the grid is visible. Cell_ValueChanged converts each edited value
 * to the databank unit, validates it, saves it, and in the MTG contexts records the pair in
 * MTGPAIRS using names that getAllCompounds resolved into auditPair. Unit controls hosted in hc
 * raise l_uom_UnitChanged, which rewrites a whole column while boolUomBatchProcess keeps
 * Cell_ValueChanged silent. loadEqnImage sets the equation image and the parameter-count choices
 * that updateParamInfo uses to lock columns.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using System.Text;

using AxPVUOMLib;
using PVUOMLib;
using C1.Win.C1FlexGrid;
using TDMAccess;

namespace TDMCtlLib
{
	public class QuickAddBinary : BinaryDataAddUserCtlUtil
	{
		/// <summary>
		/// Full component names for i and j, resolved only in the MTG contexts; a new MTCompPair
		/// copies them when an edited pair is added to MTGPAIRS.
		/// </summary>
		protected MTCompPair auditPair = new MTCompPair();
		/// <summary>
		/// Trimmed box texts. In ID mode they are replaced by the first name returned by
		/// getCompName. compi is the identifier passed to getBinaryData and compj is its single
		/// partner.
		/// </summary>
		private string compi = "", compj = "";
		
		/// <summary>
		/// The browse button last clicked; it decides which box the base browse fills and which
		/// side of auditPair gets updated.
		/// </summary>
		object curBrowse = null;
		private ContextMenu tmpCtxMenu;
		public C1FlexGridEventsUtil eventUtil;
		/// <summary>
		/// Filled in the constructor with the current-culture string forms of two double values and
		/// one long value.
		/// </summary>
		private ArrayList NULLDATALIST;
		/// <summary>
		/// Set by isErrorDataInGrid and then used both as the style index and as the index into
		/// colourList when a validated cell is coloured.
		/// </summary>
		private int indexBreak;
		/// <summary>
		/// Column of the last edit or unit change. l_uom_UnitChanged sets it before validating,
		/// because the validation reads the header as flx[0, col].
		/// </summary>
		private int col;

		private int mainFormWidth = 992; 

		/// <summary>
		/// Compared with XXDisplayContext.MTG and MTGAddUser to decide whether component names are
		/// resolved and pairs are recorded.
		/// </summary>
		public int CONTEXT
		{
			get
			{
				return context;
			}
			set
			{
				context = value;
			}
		}
		
		/// <summary>
		/// Empties the cached component lists and resets both sizes to -1, so the next grid load in
		/// an MTG context calls getAllCompounds again; the load only refills when cNames is empty.
		/// componentType is not cleared.
		/// </summary>
		public void clearCompListVariables()
		{
			cNames.Clear();
			aliases.Clear();
			formulas.Clear();
			localBankCompSize = -1;
			otherBankCompSize = -1;
			systemCompId.Clear();
		}

		/// <summary>
		/// Any value that is not a LibraryNode throws on the cast. After the base setter runs, the
		/// data group caption shows "View Data" for a locked node and "Edit Data" otherwise,
		/// including when libraryNode is null.
		/// </summary>
		public object CurrentNodeData
		{
			set
			{
				base.CurrentNodeData = (TDMAccess.LibraryNode)value;
				if (libraryNode != null && libraryNode.Locked)
					this.groupBox2.Text = "View Data";
				else
					this.groupBox2.Text = "Edit Data";
			}
		}

        /// <summary>
        /// The comparison uses the old location, because the base setter runs last. Setting the
        /// same location keeps Save enabled only when isDirty is true. A different location
        /// disables Save but leaves isDirty unchanged. With no previous location, both are reset.
        /// </summary>
        public string ACTUALFILELOCATION
        {
            set
            {
                if (actualFileLocation != null)
                {
                    if (actualFileLocation.Equals(value))
                        this.btnSaveData.Enabled = isDirty;
                    else
                        this.btnSaveData.Enabled = false;
                }
                else
                {
                    this.btnSaveData.Enabled = false;
                    this.isDirty = false;
                }

                base.ACTUALFILELOCATION = value;
            }
        }
		/// <summary>
		/// Cell_ValueChanged reads Count and adds entries here in the MTG contexts, so this list
		/// must be assigned before a cell is edited there; it starts as null.
		/// </summary>
		public ArrayList MTGPAIRS
		{
			get
			{
				return mtgCompPairs;
			}
			set
			{
				mtgCompPairs = value;
			}
		}
		#region variable Initializations
		// Tool tip object for displaying tool tips for flexgrid header (in case of UOM guids).
		private System.Windows.Forms.ToolTip proTip = new System.Windows.Forms.ToolTip();
		/// <summary>
		/// Set to true after each successful save. Set to false when an empty value for a pair with
		/// no record is skipped, or when the location is first set.
		/// </summary>
		public bool isDirty = false;

        /// <summary>
        /// True while l_uom_UnitChanged rewrites a column, so the AfterEdit handler returns
        /// immediately instead of saving each cell.
        /// </summary>
        private bool boolUomBatchProcess = false;
		/// <summary>
		/// HostedControl entries wrapping AxPVUOM unit controls. They are repositioned on scroll
		/// and resize, and disposed when the grid is rebuilt and when the control is disposed.
		/// </summary>
		private ArrayList hc = new ArrayList();	
		private bool boolError = false;
		private String message = null;
		
		private ArrayList cNames = new ArrayList();
		private ArrayList aliases = new ArrayList();
		private ArrayList formulas = new ArrayList();
		private ArrayList systemCompId = new ArrayList();  // This list stores the system-specific comp Id.
		private ArrayList componentType = new ArrayList();
		/// <summary>
		/// Set by loadEqnImage from getDataBankFormat, but only when a databank node is selected;
		/// otherwise the previous value stays. It picks the NRTL parameter choices and the no-lock
		/// limits in updateParamInfo.
		/// </summary>
		private short bankFormat = 0;
		#endregion

		#region windows variables

        private System.Windows.Forms.RadioButton compIDBut;
        private System.Windows.Forms.RadioButton compAliasBut;
		public System.Windows.Forms.TextBox compibox;
		public System.Windows.Forms.TextBox compjbox;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		public System.Windows.Forms.Button compibrowse;
		public System.Windows.Forms.Button compjbrowse;
		private System.Windows.Forms.GroupBox groupBox1;
		public C1.Win.C1FlexGrid.C1FlexGrid gridQuick;

        private int context = 0;

		public System.Windows.Forms.Button GdataBut;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label compiLabel;

		/// <summary>
		/// -1 means the lists have not been loaded. getAllCompounds sets the count from the current
		/// bank and the count added from the other banks.
		/// </summary>
		private int localBankCompSize = -1;
		private int otherBankCompSize = -1;
        private ImageViewer viewer1;
        private ComboBox comboBox1;
        private Label label4;
		private ImageViewer imgHenryCaption;
		public Button btnSaveData;

		private ArrayList mtgCompPairs = null;
		/// <summary>
		/// The dbtype last passed to loadEqnImage; updateParamInfo uses it after each grid load.
		/// </summary>
		private string eqntype;
		private System.ComponentModel.IContainer components = null;

		#endregion

		#region constructors

		/// <summary>
		/// After the designer controls exist, this sets grid behaviour and handlers. AfterEdit
		/// saves through Cell_ValueChanged, and BeforeEdit decides which cells are editable.
		/// </summary>
		public QuickAddBinary()
		{
			// This call is required by the Windows.Forms Component Designer.
			InitializeComponent();

			// Grid related initialization
			this.gridQuick.SelectionMode = SelectionModeEnum.Cell;
			this.gridQuick.ShowButtons = C1.Win.C1FlexGrid.ShowButtonsEnum.Always;
			this.gridQuick.AllowSorting = AllowSortingEnum.None;
			// Scroll Related Events
			this.gridQuick.AfterScroll += new RangeEventHandler(this._gridx_AfterScroll);
			this.gridQuick.AfterEdit+= new RowColEventHandler(this.Cell_ValueChanged);
			this.gridQuick.BeforeEdit+=new RowColEventHandler(this.gridx_BeforeEdit);
			// Display Calculations Related Events
			this.gridQuick.KeyActionTab = C1.Win.C1FlexGrid.KeyActionEnum.MoveAcross;
			this.gridQuick.KeyActionEnter = C1.Win.C1FlexGrid.KeyActionEnum.MoveDown;
			// Mouse Related Event
			this.gridQuick.MouseMove += new System.Windows.Forms.MouseEventHandler(this.gridx_MouseMove);
			// Resizing
			this.gridQuick.Resize +=new EventHandler(gridx_Resize);

			// context menu initialization (only one time)
			eventUtil = C1FlexGridEventsUtil.instance ();
			// Built once; the Popup handler only shows or hides these two items, and the copy and
			// paste actions themselves come from the shared C1FlexGridEventsUtil instance.
			this.tmpCtxMenu = new ContextMenu();
			MenuItem copy = new MenuItem("Copy", new EventHandler(eventUtil.ctxMenu_OnClick));
			MenuItem paste = new MenuItem("Paste", new EventHandler(eventUtil.ctxMenu_OnClick));
						
			this.tmpCtxMenu.MenuItems.Add(copy);
			this.tmpCtxMenu.MenuItems.Add(paste);

			this.gridQuick.KeyDown += new KeyEventHandler (eventUtil._flex_keyDown);
			// Replaces the Cell mode set at the top of the constructor, so Default is the mode in
			// effect.
			this.gridQuick.SelectionMode = SelectionModeEnum.Default;
			this.gridQuick.ContextMenu = this.tmpCtxMenu;
			this.gridQuick.ContextMenu.Popup += new EventHandler (this.gridx_ContextMenu_Popup);
			this.gridQuick.DragMode = C1.Win.C1FlexGrid.DragModeEnum.Automatic;
			this.gridQuick.DropMode = C1.Win.C1FlexGrid.DropModeEnum.Automatic;
			this.gridQuick.DragEnter += new DragEventHandler (this.eventUtil._flex_DragEnter);
			this.gridQuick.DragOver += new DragEventHandler (this.eventUtil._flex_DragOver);
			this.gridQuick.AfterResizeColumn += new RowColEventHandler(this.gridx_AfterResizeColumn);
			this.gridQuick.AllowDragging = C1.Win.C1FlexGrid.AllowDraggingEnum.None;
			// flex grid related initilization ends here

			NULLDATALIST = new ArrayList();
			double tmp = - 1.5E+35;
			NULLDATALIST.Add(tmp.ToString());
			tmp = -6.27743856220419E+066;
			NULLDATALIST.Add(tmp.ToString());
			long tempval = -2111111111;
			NULLDATALIST.Add(tempval.ToString());
		}

		/// <summary>
		/// Clearing the boxes raises their TextChanged handlers, so the Get Data button is disabled
		/// through compbox_TextEntered as well.
		/// </summary>
		public void clearData()
		{
			compibox.Clear();
			compjbox.Clear();
			if (this.gridQuick != null)
			{
				this.gridQuick.Visible = false;
			}
		}

		/// <summary>
		/// colourList supplies the cell colours that Cell_ValueChanged and l_uom_UnitChanged pick
		/// by style index.
		/// </summary>
		public QuickAddBinary(Color[] colourList) : this()
		{
			this.colourList = colourList;
		}

		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are released only when disposing is true, but the hosted unit
			// controls are checked on both paths.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			
			// A hosted control is disposed here only when GetOcx returns null. Each failure is
			// printed so the loop goes on, and the list is emptied afterwards.
			foreach (HostedControl tCntrl in this.hc)
			{
				try
				{
					if (((AxPVUOMLib.AxPVUOM)tCntrl._ctl).GetOcx() == null)
						((AxPVUOMLib.AxPVUOM)tCntrl._ctl).Dispose();
				}
				catch(Exception e)
				{
					Console.WriteLine(e.StackTrace);
				}
			}
			this.hc.Clear();

			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QuickAddBinary));
			this.gridQuick = new C1.Win.C1FlexGrid.C1FlexGrid();
			this.compIDBut = new System.Windows.Forms.RadioButton();
			this.compAliasBut = new System.Windows.Forms.RadioButton();
			this.compibox = new System.Windows.Forms.TextBox();
			this.compjbox = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.compibrowse = new System.Windows.Forms.Button();
			this.compjbrowse = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.GdataBut = new System.Windows.Forms.Button();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.compiLabel = new System.Windows.Forms.Label();
			this.comboBox1 = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.btnSaveData = new System.Windows.Forms.Button();
            this.viewer1 = new TDMCtlLib.ImageViewer();
			this.imgHenryCaption = new TDMCtlLib.ImageViewer();
			((System.ComponentModel.ISupportInitialize)(this.gridQuick)).BeginInit();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// gridQuick
			// 
			this.gridQuick.BackColor = System.Drawing.Color.White;
			this.gridQuick.ColumnInfo = "0,0,0,0,0,85,Columns:";
			this.gridQuick.ForeColor = System.Drawing.SystemColors.WindowText;
			this.gridQuick.Location = new System.Drawing.Point(16, 210);
			this.gridQuick.Name = "gridQuick";
			this.gridQuick.Rows.Count = 0;
			this.gridQuick.Rows.Fixed = 0;
			this.gridQuick.Rows.MinSize = 18;
			this.gridQuick.Size = new System.Drawing.Size(392, 80);
			this.gridQuick.Styles = new C1.Win.C1FlexGrid.CellStyleCollection(resources.GetString("gridQuick.Styles"));
			this.gridQuick.TabIndex = 4;
			this.gridQuick.Invalidated += new System.Windows.Forms.InvalidateEventHandler(this.gridQuick_Invalidated);
			// 
			// compIDBut
			// 
			this.compIDBut.Location = new System.Drawing.Point(88, 32);
			this.compIDBut.Name = "compIDBut";
            this.compIDBut.Size = new System.Drawing.Size(72, 16);
			this.compIDBut.TabIndex = 0;
            this.compIDBut.Text = "ZaldeLinID";
            this.compIDBut.CheckedChanged += new System.EventHandler(this.compIDBut_CheckedChanged);
			// 
			// compAliasBut
			// 
			this.compAliasBut.Checked = true;
			this.compAliasBut.Location = new System.Drawing.Point(24, 32);
			this.compAliasBut.Name = "compAliasBut";
			this.compAliasBut.Size = new System.Drawing.Size(56, 16);
			this.compAliasBut.TabIndex = 0;
			this.compAliasBut.TabStop = true;
			this.compAliasBut.Text = "Alias";
			this.compAliasBut.CheckedChanged += new System.EventHandler(this.compIDBut_CheckedChanged);
			// 
			// compibox
			// 
			this.compibox.Location = new System.Drawing.Point(16, 72);
			this.compibox.Name = "compibox";
			this.compibox.Size = new System.Drawing.Size(144, 20);
			this.compibox.TabIndex = 1;
			this.compibox.TextChanged += new System.EventHandler(this.compbox_TextEntered);
			// 
			// compjbox
			// 
			this.compjbox.Location = new System.Drawing.Point(224, 72);
			this.compjbox.Name = "compjbox";
			this.compjbox.Size = new System.Drawing.Size(136, 20);
			this.compjbox.TabIndex = 2;
			this.compjbox.TextChanged += new System.EventHandler(this.compbox_TextEntered);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(16, 56);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(100, 16);
			this.label2.TabIndex = 0;
			this.label2.Text = "Component i";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(224, 56);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(100, 16);
			this.label3.TabIndex = 0;
			this.label3.Text = "Component j";
			// 
			// compibrowse
			// 
			this.compibrowse.Location = new System.Drawing.Point(168, 72);
			this.compibrowse.Name = "compibrowse";
			this.compibrowse.Size = new System.Drawing.Size(32, 23);
			this.compibrowse.TabIndex = 0;
			this.compibrowse.TabStop = false;
			this.compibrowse.Text = "...";
			this.compibrowse.Click += new System.EventHandler(this.compibrowse_Click);
			// 
			// compjbrowse
			// 
			this.compjbrowse.Location = new System.Drawing.Point(368, 72);
			this.compjbrowse.Name = "compjbrowse";
			this.compjbrowse.Size = new System.Drawing.Size(32, 23);
			this.compjbrowse.TabIndex = 0;
			this.compjbrowse.TabStop = false;
			this.compjbrowse.Text = "...";
			this.compjbrowse.Click += new System.EventHandler(this.compibrowse_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.groupBox1.Location = new System.Drawing.Point(8, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(408, 96);
			this.groupBox1.TabIndex = 4;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Select Components";
			// 
			// GdataBut
			// 
			this.GdataBut.Location = new System.Drawing.Point(296, 112);
			this.GdataBut.Name = "GdataBut";
			this.GdataBut.Size = new System.Drawing.Size(75, 24);
			this.GdataBut.TabIndex = 3;
			this.GdataBut.Text = "Get Data";
			this.GdataBut.Visible = false;
			this.GdataBut.Click += new System.EventHandler(this.GdataBut_Click);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.compiLabel);
			this.groupBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.groupBox2.Location = new System.Drawing.Point(8, 168);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(408, 129);
			this.groupBox2.TabIndex = 6;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Data";
			// 
			// compiLabel
			// 
			this.compiLabel.Location = new System.Drawing.Point(40, 16);
			this.compiLabel.Name = "compiLabel";
			this.compiLabel.Size = new System.Drawing.Size(320, 16);
			this.compiLabel.TabIndex = 0;
			// 
			// comboBox1
			// 
			this.comboBox1.ItemHeight = 13;
			this.comboBox1.Location = new System.Drawing.Point(136, 112);
			this.comboBox1.Name = "comboBox1";
			this.comboBox1.Size = new System.Drawing.Size(121, 21);
			this.comboBox1.TabIndex = 8;
			this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(16, 112);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(112, 23);
			this.label4.TabIndex = 9;
			this.label4.Text = "Equation Format";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// btnSaveData
			// 
			this.btnSaveData.Enabled = false;
			this.btnSaveData.Location = new System.Drawing.Point(296, 142);
			this.btnSaveData.Name = "btnSaveData";
			this.btnSaveData.Size = new System.Drawing.Size(75, 24);
			this.btnSaveData.TabIndex = 11;
			this.btnSaveData.Text = "Save Data";
			// 
			// viewer1
			// 
            this.viewer1.BackColor = System.Drawing.SystemColors.Window;
			this.viewer1.Image = null;
			this.viewer1.ImageSizeMode = TDMCtlLib.SizeMode.RatioStretch;
            this.viewer1.Location = new System.Drawing.Point(8, 303);
            this.viewer1.Name = "viewer1";
            this.viewer1.Padding = new System.Windows.Forms.Padding(1);
            this.viewer1.Size = new System.Drawing.Size(408, 181);
			this.viewer1.TabIndex = 7;
			//
			// imgHenryCaption
			// 
			this.imgHenryCaption.BackColor = System.Drawing.SystemColors.Window;
			this.imgHenryCaption.Image = null;
			this.imgHenryCaption.ImageSizeMode = TDMCtlLib.SizeMode.RatioStretch;
			this.imgHenryCaption.Location = new System.Drawing.Point(8, 108);
			this.imgHenryCaption.Name = "imgHenryCaption";
			this.imgHenryCaption.Padding = new System.Windows.Forms.Padding(1);
			this.imgHenryCaption.Size = new System.Drawing.Size(282, 54);
			this.imgHenryCaption.TabIndex = 10;
			// 
			// QuickAddBinary
			// 
			this.Controls.Add(this.btnSaveData);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.comboBox1);
			this.Controls.Add(this.viewer1);
			this.Controls.Add(this.compjbrowse);
			this.Controls.Add(this.compibrowse);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.compjbox);
			this.Controls.Add(this.compibox);
			this.Controls.Add(this.compAliasBut);
			this.Controls.Add(this.compIDBut);
			this.Controls.Add(this.gridQuick);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.GdataBut);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.imgHenryCaption);
			this.Name = "QuickAddBinary";
			this.Size = new System.Drawing.Size(424, 504);
            this.Enter += new EventHandler(this.compibox_TextChanged);
			((System.ComponentModel.ISupportInitialize)(this.gridQuick)).EndInit();
			this.groupBox2.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
		
		/// <summary>
		/// Shared by both radio buttons. Switching between alias and ID changes what the box texts
		/// mean, so both boxes are emptied, the grid is hidden and Get Data is disabled.
		/// </summary>
		private void compIDBut_CheckedChanged(object sender, EventArgs e)
		{
			RadioButton but = (RadioButton) sender;

			if (this.gridQuick != null)
			{
				this.gridQuick.Visible = false;
				this.compiLabel.Text = "";
				compibox.Text ="";
				this.compjbox.Text =""; 
				this.GdataBut.Enabled = false;
			}
		}

		/// <summary>
		/// Validates the two boxes on every keystroke without loading any data. An empty box
		/// disables Get Data. In ID mode only the two texts are compared. In alias mode both
		/// aliases are resolved through getCompID, where 0 means unknown, which disables the button
		/// without a message. Example: the aliases "A" and "A" give equal IDs, so the
		/// same-component message is shown.
		/// </summary>
		private void compbox_TextEntered(object sender, EventArgs e)
		{
			if (this.gridQuick != null)
			{
				this.compiLabel.Text = "";
				this.gridQuick.Visible = false;
			}

			this.compiLabel.Text = "";

			if (compibox.Text.Trim() == "" || compjbox.Text.Trim() == "")
			{
				if (this.GdataBut.Enabled)
					this.GdataBut.Enabled = false;
			}
			else
			{
				bool disableGetDataButton = false;
				bool noErrorsMsgBox = true;

				if (compIDBut.Checked)
				{
					if (compibox.Text.Trim() == compjbox.Text.Trim())
					{
						disableGetDataButton = true;
					}
				}
				else
				{
					// If the library cannot be opened, the method returns here, leaving the button
					// state unchanged and skipping UpdateVisible.
					LMDataAccess tLMAccess = OpenLib ( 0 );
					if (tLMAccess == null) return;

					long iCompID = tLMAccess.getCompID ( libPrim, compibox.Text.Trim() );
					long jCompID = tLMAccess.getCompID ( libPrim, compjbox.Text.Trim() );
					if (iCompID == 0 || jCompID == 0)
						noErrorsMsgBox = false;
					else if (iCompID == jCompID)
					{
						disableGetDataButton = true;
					}
				}

				// Equal components are allowed only when isSelfAssocType is set; in that case the
				// button follows noErrorsMsgBox as usual.
				if (disableGetDataButton && !isSelfAssocType)
				{
					DisplayErrMsgforSameCompSelection (true, compibox.Text.Trim()); 
					this.GdataBut.Enabled = false;
				}
				else 
				{
					if (noErrorsMsgBox)
						this.GdataBut.Enabled = true;
					else
						this.GdataBut.Enabled = false;
				}

				// Trying to update the buttons visibility
				UpdateVisible();
			}
		}

		/// <summary>
		/// Main load path. It validates both components, resolves names for auditPair in the MTG
		/// contexts, rebuilds the grid with one data row for compj, fetches the binary data and
		/// displays it, then applies the parameter locks and unit state. Each failure resets the
		/// cursor, shows a message and leaves the grid hidden.
		/// </summary>
		private void compibox_TextChanged(object sender, EventArgs e)
		{
			this.gridQuick.Clear();
			this.gridQuick.Visible = false;
			if (compibox.Text == "" || compjbox.Text == "")
				return;

			LMDataAccess LMAccess = OpenLib(Convert.ToInt32(writeAccess));

			if (LMAccess == null) return;

			this.Cursor = Cursors.WaitCursor;

			compi = compibox.Text.Trim();
			compj = compjbox.Text.Trim();
			// ID mode: each ID maps to a list of names, and the first one becomes compi or compj.
			// When the i lookup fails, the j lookup is not checked, because the i message returns
			// first.
			if (compIDBut.Checked)
			{
				ArrayList pfvTmp = null,pfvTmp1 = null;
                pfvTmp  = LMAccess.getCompName(libPrim,compi);
                pfvTmp1 = LMAccess.getCompName(libPrim,compj);

				bool flag1 = true,flag2 = true;
				if (pfvTmp == null || pfvTmp.Count == 0) 
				{
					flag1 = false;
				}
				else if (pfvTmp1==null || pfvTmp1.Count==0) 
				{
					flag2 = false;
				}
				else
				{
					compi = pfvTmp[0].ToString();
					compj = pfvTmp1[0].ToString();
				}
				if (!flag1 || compi == "")
				{
					this.Cursor = Cursors.Default;
					MessageBox.Show("ID entered for Component i: " + compibox.Text + ", is invalid.\n Please check and correct", "Invalid Component i ID", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return;
				}
				if (!flag2 || compj == "")
				{
					this.Cursor = Cursors.Default;
					MessageBox.Show("ID entered for Component j: " + compjbox.Text + ", is invalid.\n Please check and correct", "Invalid Component j ID", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return;
				}
				// In ID mode the raw texts are compared, not the resolved names.
				if (compibox.Text.Trim() == compjbox.Text.Trim() && !isSelfAssocType)
				{
					this.Cursor = Cursors.Default;
					DisplayErrMsgforSameCompSelection (false, compibox.Text.Trim());
					return;
				}
				// Locate these lists
				if (context == (int) XXDisplayContext.MTG || context == (int) XXDisplayContext.MTGAddUser)
				{
					// The lists are loaded once and then cached. systemCompId, aliases and cNames
					// are index-aligned, because getAllCompounds appends to all of them together.
					// A position found in the ID list therefore gives the full name, and an ID
					// that is not found leaves that side of auditPair unchanged.
					if (cNames == null || cNames.Count == 0)
						getAllCompounds(out cNames, out aliases, out formulas, out this.systemCompId, out localBankCompSize, out otherBankCompSize);
					int indexOfCompi = this.systemCompId.IndexOf(compi);
					int indexOfCompj = this.systemCompId.IndexOf(compj);
					if (indexOfCompi != -1)
						auditPair.COMPI = cNames[indexOfCompi].ToString();
					if (indexOfCompj != -1)
						auditPair.COMPJ = cNames[indexOfCompj].ToString();
				}
			}
			else
			{
				// Alias mode: getCompID returns 0 for an alias it does not know.
				long cindex = LMAccess.getCompID(libPrim,compi);
				if (cindex == 0)
				{
					this.Cursor = Cursors.Default;
					MessageBox.Show("Component i: " + compibox.Text + ", is unknown.\n Please check and correct", "Invalid Component i", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return;
				}
				long cindex1 = LMAccess.getCompID(libPrim,compj);
				if (cindex1 == 0)
				{
					this.Cursor = Cursors.Default;
					MessageBox.Show("Component j: " + compjbox.Text + ", is invalid.\n Please check and correct", "Invalid Component", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return;
				}

				if (cindex == cindex1 && !isSelfAssocType)
				{
					this.Cursor = Cursors.Default;
					DisplayErrMsgforSameCompSelection (true, compibox.Text.Trim()); 
					return;
				}

				if (context == (int) XXDisplayContext.MTG || context == (int) XXDisplayContext.MTGAddUser)
				{
					if (cNames == null || cNames.Count == 0)
						getAllCompounds(out cNames, out aliases, out formulas, out this.systemCompId, out localBankCompSize, out otherBankCompSize);
					// In alias mode the box text is looked up in the aliases list, at the same
					// positions as cNames.
					int indexOfCompi = this.aliases.IndexOf(compi);
					int indexOfCompj = this.aliases.IndexOf(compj);
					if (indexOfCompi != -1)
						auditPair.COMPI = cNames[indexOfCompi].ToString();
					if (indexOfCompj != -1)
						auditPair.COMPJ = cNames[indexOfCompj].ToString();
				}
			}
			
			this.compiLabel.Text = "Component i = " + compi;

			string identifier = compi;
						
			C1.Win.C1FlexGrid.C1FlexGrid gridx = gridQuick;
			// Old hosted controls are disposed and removed from the grid's child controls before
			// displayBinaryGrid is handed hc to hold the new ones.
			gridx.Clear();
			foreach (HostedControl h in this.hc)
			{
				h._ctl.Dispose();
			}
			this.hc.Clear();
			gridx.Controls.Clear();

			// 2 + 1 gives 3 rows. Rows 0 and 1 are headers: row 0 tags describe the property and
			// row 1 tags hold the display unit. Row 2 is the single data row, labelled compj.
			int nRows = 1;
			nRows += 1;
			//+1 to skip fix rows
			gridx.Rows.Count =  nRows + 1 ;
			gridx.Cols.Count = 2;
			gridx.BackColor = Color.FromKnownColor(KnownColor.Control);
			gridx[0, 0] = "Component(j)";

			ToolTip proTip_helper = new ToolTip();
			C1FlexGridCellStyle style_helper = new C1FlexGridCellStyle(gridx);
			// One partner name. getBinaryData returns an ArrayList whose first element is the list
			// of rows.
			string[] tt = new string[]{@compj};
			for (int i = 2; i < gridx.Rows.Count; i++)
			{
				string str = compj;
				String k = str;
				gridx[i, 0] = k;
				style_helper.setTagData (i, 0, str);
			}

			LMAccess = OpenLib(Convert.ToInt32(writeAccess));
			object outbinary;
			LMAccess.getBinaryData(bankname, dbtype, identifier, tt, out outbinary);
			ArrayList Rows = (ArrayList)((ArrayList)outbinary)[0];
			if (Rows.Count == 0)
			{
				LMAccess.getBinaryData(bankname, dbtype, identifier, tt, out outbinary);
			}
			gridx.Visible=true;
			// Cells are editable in the display only when WRITEACCESS converts to a non-zero
			// number; l_uom_UnitChanged is the handler passed for unit changes.
			BinaryBankUtil.displayBinaryGrid(LMAccess, gridx, dbtype, outbinary , style_helper, hc, proTip_helper, 
											new AxPVUOMLib._DPVUOMEvents_UnitChangedEventHandler(l_uom_UnitChanged), 
											Convert.ToInt32(WRITEACCESS) != 0, bankname);
			LMAccess.closeFile();
			this.Cursor = Cursors.Default;

			gridx.Cols.Frozen = 1;
			gridx.Rows.Frozen = 1;
			
			// Repositions the hosted controls and sets the background back to white after the
			// Control colour used while building.
			updateGridCustomControl();
			gridx.AutoSizeCols();
			gridx.Focus();

			foreach (HostedControl hControl in this.hc)
				hControl.UpdatePosition();


			// The combo is visible only for UNIQUAC and NRTL types. The leading number is parsed:
			// "8 Parameters" gives the substring "8 ", and Convert.ToInt32 accepts the trailing
			// space and returns 8.
			if (comboBox1.Visible)
			{
				string selectedOption = comboBox1.SelectedItem.ToString();
				int parameterNo = Convert.ToInt32(selectedOption.Substring(0, selectedOption.IndexOf("Parameter")));
				updateParamInfo(gridx, eqntype, parameterNo);
			}


			// Unit state is applied last, once the hosted controls exist and have been positioned.
			this.applyUOMSlate();

		}

		/// <summary>
		/// Skipped while the grid is hidden, so no unit state is applied to a grid that failed to
		/// load.
		/// </summary>
		public void applyUOMSlate()
		{
			if (this.gridQuick.Visible)
				C1FlexGridUtil.applyUOMSlate(this.hc, new AxPVUOMLib._DPVUOMEvents_UnitChangedEventHandler(l_uom_UnitChanged));
		}

		#region Getting Data
		/// <summary>
		/// The load path hides the grid again at its start and shows it only after data has been
		/// fetched.
		/// </summary>
		private void GdataBut_Click(object sender, EventArgs e)
		{
			this.gridQuick.Visible = true;
			this.compiLabel.Text = "";
			compibox_TextChanged(sender, e);
			
		}
		#endregion

		/// <summary>
		/// Saves one edited cell. Header tag (0, col) is an object[] whose [0] is the property name
		/// and [2] its data type; tag (1, col) is the display unit. The cell tag [0] holds the
		/// value in databank units. Example: 300 typed into a column with a unit symbol is
		/// converted from the display unit to dbUOM, validated, stored in the tag and saved through
		/// saveData.
		/// </summary>
		public void Cell_ValueChanged(object sender, RowColEventArgs e)
		{
			if (boolUomBatchProcess) return;

            string compiIdentifier = this.compi;
            C1.Win.C1FlexGrid.C1FlexGrid gridx = gridQuick;
            C1FlexGridCellStyle style = new C1FlexGridCellStyle(gridx);
            int rowno = e.Row;
            int col = e.Col;
            this.col = col;
			boolError = false;
		
            C1.Win.C1FlexGrid.CellRange cr = gridx.GetCellRange(e.Row,e.Col);
			
			TDMAccess.UOMServ pfvTempu = TDMAccess.UOMServ.instance();
			string pfcMDSymbol, dbUOM;
			string uomClass = ((object[]) style.getTagData (0, col))[0].ToString();

			PureCompInfo tCompInfo = PureCompInfo.getInstance();
			tCompInfo.getUOMInfo((uomClass.ToUpper()), out pfcMDSymbol, out dbUOM);

            // Only data rows (from 2) in value columns (from 1) go on; edits to headers and to the
            // name column are ignored.
            if (1 >= rowno || ! (0 < col )) return;
            
			object pstr = cr.Data;
			double tVal = double.NegativeInfinity;
			string[] outDetails = new string[2];
			string[] localOutDetails = (string[])style.getTagData(rowno, col);
			DataBankInfo.e_dataType dataType = (DataBankInfo.e_dataType)(((object[])style.getTagData(0, col)))[2];

			try
			{
				// A non-empty symbol means the column has units. An empty cell takes the REAL or
				// integer empty marker, and any other number is converted into the databank unit.
				if (pfcMDSymbol != "")
				{
					if (cr.Data != null && cr.Data.ToString().Trim().Length > 0)
						tVal = Convert.ToDouble(cr.Data);
					else
						tVal = (dataType == DataBankInfo.e_dataType.REAL) ? - 1.5E+035 : -2111111111;

					// -1.5E+35 marks an empty REAL cell. It is skipped by unit conversion so the
					// marker reaches storage unchanged. An empty integer cell becomes -2111111111
					// instead, and that value is skipped by the conversion call as well.
					if (tVal != - 1.5E+035 && tVal != -2111111111)
						tVal = pfvTempu.convert (tVal, pfcMDSymbol, style.getTagData(1,col).ToString(),dbUOM);
					// pstr keeps the raw cell text when the value is the empty marker, or takes the
					// marker when the cell holds no data, so validation never sees a converted marker.
					if (tVal != - 1.5E+035 || pstr == null) 
						pstr = tVal;

					outDetails[0] = tVal.ToString ();
				}
				else 
				{
					// Columns without units keep the cell text, except that blank or NULLDATA_STR
					// text becomes the empty marker for the column's type.
					if (gridx[rowno, col].ToString().Trim().Equals("") || gridx[rowno, col].ToString() == TdmUtils.NULLDATA_STR)
					{
						pstr = (dataType == DataBankInfo.e_dataType.REAL) ? - 1.5E+035 : -2111111111;
					}
					outDetails[0] = pstr.ToString();

				}

				//if tagged uom GUID is applicable for the current equation type, update the uom info storage to latest value.
				string tUOM;
				// outDetails[1] carries the previous stored value only for the equation's UOM GUI
				// attribute column; for other columns it stays null.
				if (DataBankInfo.IsEqnUomGUIAttribExists(dbtype, out tUOM))
				{
					if (uomClass.Equals(tUOM))
					{
						outDetails[1] = localOutDetails[0];
					}
				}

				style.setTagData(rowno, col, outDetails);
			}
			catch (Exception er)
			{
				// A failed conversion is only printed, and validation below still runs on pstr.
				System.Console.WriteLine(er.Message);
			}

			// indexBreak and message come back from validation; they choose the colour and the
			// error text.
			boolError = dataValidn.isErrorDataInGrid(dbtype, ((object[])(style.getTagData(0,col)))[0].ToString(), pstr.ToString(), out this.indexBreak, out message, col, style);

			if (boolError)
			{
				if (pfcMDSymbol !="")
				{
					message = dataValidn.getCustomMessage(message, pfvTempu, pfcMDSymbol, dbUOM, style.getTagData(1,col).ToString());
				}				
				MessageBox.Show(message,"ERROR",System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Error);
				// On error nothing is saved, and the cell is shown in style 2 with colourList[2].
				style.setCellStyle(2, col, 2, colourList[2]);
			}
			else 
			{
				if (dataValidn.minMaxmessage.Trim().Length > 0)
				{
					System.Windows.Forms.MessageBox.Show (dataValidn.minMaxmessage, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				
				style.setCellStyle(2, col, this.indexBreak ,colourList[this.indexBreak]);
				
				string substanceName = ((object[])(style.getTagData(0,col)))[0].ToString();				
				
				LMDataAccess tLMAccess = OpenLib(Convert.ToInt32(writeAccess));
				if (tLMAccess == null)
				{
					return;
				}

				this.Cursor = Cursors.WaitCursor;

				string[] mCompNames = new string[]{compj};
				object oRowData;
				
				//Check whether the binary file exists for this data already
				bool dataAvl = true;
				// Checks whether the pair already has a record. If there is none, an empty object
				// is created first, unless the value is the REAL empty marker, so that saveData
				// has a record to write into.
				tLMAccess.getBinaryData(bankname, dbtype, compiIdentifier, mCompNames, out oRowData);
				ArrayList alRowData = (ArrayList)oRowData;

				if (alRowData == null || ((ArrayList)alRowData[0]).Count == 0)
				{
					//store empty list to datafile to preserve the lable assignment... Later on the empty records would not be stored
					if (tVal != - 1.5E+035)
					{
						dbtype = dbtype.ToUpper();
						tLMAccess.createEmptyObject(libOpen, bankname, dbtype, compiIdentifier, mCompNames[0]);
					}
					dataAvl = false;
				}

				object btnStates = null;

               // saves data
                string mCompName = ((string[])(style.getTagData(rowno, col)))[0];

				// Example: clearing a REAL cell for a pair with no record writes nothing and
				// leaves Save disabled.
				if (!dataAvl && tVal == -1.5E+35)
				{
					btnSaveData.Enabled = false;
					isDirty = false;
				}
				else
				{
					// The value written is the first entry of the cell tag, which was set above to
					// the converted value string.
					BinaryBankUtil.saveData(libOpen, bankname, dbtype, style, tLMAccess, 
						rowno, col, compiIdentifier, mCompNames[0], mCompName);

					btnSaveData.Enabled = true;
					isDirty = true;
					((TDMMainForm)HOST).DATAMODIFIED = true;
				}

				// Colour coding is recomputed after the save against the current library node, and
				// each validated cell is coloured by indexBreak.
				dataValidn.CurrentNodeData = libraryNode;  //data parsing related to data instance values of the current library
				dataValidn.setBinaryColorCode(actualFileLocation, "QuickEntry", bankname, dbtype, compiIdentifier, mCompNames[0], gridx, rowno, col, 
											indexBreak, out btnStates, colourList);
				
				tLMAccess.closeFile();
				this.Cursor = Cursors.Default;
				boolError = false;


				// In the MTG contexts a pair is added only once; an existing entry must match both
				// names, the bank, the type and the library. STATUS is 2 when a record existed
				// before this edit and 1 when it was just created.
				if (context == (int) XXDisplayContext.MTG || context == (int) XXDisplayContext.MTGAddUser)
				{
					bool AlreadyExist = false;
					for (int i=0, cnt=MTGPAIRS.Count; i<cnt; i++)
					{
						MTCompPair p1 = (MTCompPair) MTGPAIRS[i];
						try
						{
							if (p1.COMPI == auditPair.COMPI && p1.COMPJ == auditPair.COMPJ 
								&& p1.DBANK == bankname && p1.DBTYPE == dbtype && p1.LIB == actualFileLocation)
							{
								AlreadyExist=true;
								break;
							}
						}
						catch (Exception ex1)
						{
							Console.WriteLine(" ex = " + ex1.ToString()); 
						}
					}
				
					if (!AlreadyExist)
					{
						MTCompPair mdb = new MTCompPair();
						mdb.COMPI = auditPair.COMPI;
						mdb.COMPJ = auditPair.COMPJ;
						mdb.ALIASI = compi;
						mdb.ALAISJ = compj;
						mdb.LIB = actualFileLocation;
						mdb.DBANK = bankname;
						mdb.DBTYPE = dbtype;
						if (dataAvl) 
							mdb.STATUS = 2; 
						else 
							mdb.STATUS = 1;

						MTGPAIRS.Add(mdb);
					}
				}
				
			}
		}

		/// <summary>
		/// Get Data is shown only when a library, a type and a bank are all set. Otherwise the
		/// warning appears on every call, and compbox_TextEntered calls this on each change while
		/// both boxes have text.
		/// </summary>
		public void UpdateVisible()
		{
			// show only if data exists
			if (libOpen != "" && dbtype != "" && bankname != "")
				GdataBut.Visible = true;
			else
			{
				System.Windows.Forms.MessageBox.Show ("You must select a databank before you can use QuickEntry", "No Databank Set", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				GdataBut.Visible = false;
			}

		}

		//////////******///////////
		// UOM Related Methods
		//////////******///////////
		private void l_uom_UnitChanged(object sender, _DPVUOMEvents_UnitChangedEvent e)
		{
			// Handles a unit change on a hosted control whose Tag is the column index; the data
			// row is always row 2. blnConvert is true when lVal equals DISPUNIT_CHANGED. In that
			// case the shown number is read in the new unit and stored again in databank units,
			// then saved through Cell_ValueChanged. Otherwise the shown text is recomputed from
			// the stored value: convert(stored, class, dbUOM, newUnit).
			boolUomBatchProcess = true;

            C1.Win.C1FlexGrid.C1FlexGrid flx = gridQuick;
            AxPVUOMLib.AxPVUOM uom = (AxPVUOMLib.AxPVUOM) sender;
            C1FlexGridCellStyle tStyle = new C1FlexGridCellStyle(flx);
            int rowno, colno;
            rowno = 2; colno = System.Convert.ToInt32(uom.Tag);
            string uomClass = ((object[]) tStyle.getTagData(0, colno))[0].ToString();
            this.col = colno;

			PureCompInfo tLMAccess = PureCompInfo.getInstance();
			string  pfcMDSymbol, dbUOM;
			tLMAccess.getUOMInfo((uomClass.ToUpper()), out pfcMDSymbol, out dbUOM);

			TDMAccess.UOMServ pfvTempu = TDMAccess.UOMServ.instance();
			
			EventArgs ep = new EventArgs();
			// Validation runs for each data row, but only the result for the last row stays in
			// boolError, indexBreak and message.
			bool blnConvert = e.lVal == (int) ePropDisplayUnit.DISPUNIT_CHANGED;
			// Validation
			for (int i= 2; i < flx.Rows.Count; i++)
			{
				string checkdata = flx[i, colno].ToString();
				if (checkdata == TdmUtils.NULLDATA_STR) checkdata = "";
				string temp = "";
				if (checkdata != "")
				{
					string[] plOut = (string[])tStyle.getTagData(i, colno);
					if (blnConvert) 
						temp = pfvTempu.convert (Convert.ToDouble(checkdata), uom.UOMClass, uom.Unit.ToString(), dbUOM).ToString();
					else  
						temp = plOut[0];
				}

				boolError = false;
				if (temp == TdmUtils.NULLDATA_STR)
					temp = "";

                boolError = dataValidn.isErrorDataInGrid(dbtype, flx[0, col].ToString(), temp, out this.indexBreak, out message, col, tStyle);
			}

			// Conversion
			if (!blnConvert)
			{
				for (int i= 2; i < flx.Rows.Count; i++)
				{
					string checkdata = flx[i, colno].ToString();
					string[] localOutDetails = (string[]) tStyle.getTagData(i, colno);
					if (checkdata != "" && checkdata != TdmUtils.NULLDATA_STR ) 
					{
						double temp1 = pfvTempu.convert (Convert.ToDouble(localOutDetails[0]), uom.UOMClass, dbUOM, uom.Unit.ToString());
						flx[i, colno] = TdmUtils.formatData(temp1.ToString());
					}
				}
			}
			else
			{
                // The displayed text is kept as entered. Only the stored value changes, and the
                // cell gets style 2 so it is marked as changed.
                for (int i = 2; i < flx.Rows.Count; i++)
				{
					string checkdata = flx[i, colno].ToString();
					string[] localOutDetails = (string[]) tStyle.getTagData(i, colno);
					if (checkdata != "" && checkdata != TdmUtils.NULLDATA_STR ) 
					{
						double temp1 = pfvTempu.convert (Convert.ToDouble(checkdata), uom.UOMClass, uom.Unit.ToString(), dbUOM);
						localOutDetails[0] = temp1.ToString();
						tStyle.setTagData(i, colno, localOutDetails);
                        tStyle.setCellStyle(i, colno, 2, colourList[2]);
					}
				}
			}

            // Row 1 must hold the new unit before Cell_ValueChanged runs, because that method
            // reads it as the source unit for conversion.
            tStyle.setTagData(1, colno, uom.Unit.ToString());
			boolUomBatchProcess = false;
			RowColEventArgs be = new RowColEventArgs(rowno, colno);
			if (blnConvert) Cell_ValueChanged(sender, be);
		}

		/// <summary>
		/// Wired in InitializeComponent; it has no effect.
		/// </summary>
		private void gridQuick_Invalidated(object sender, System.Windows.Forms.InvalidateEventArgs e)
		{
		}

		#region Load & Computation Helper methods

		/// <summary>
		/// Fills in lists of all the names, aliases, formulas & component ids.
		/// </summary>
		private void getAllCompounds(out ArrayList sendAllCompNames, out ArrayList sendAllAliases, out ArrayList sendAllFormulae, 
			out ArrayList sendAllCompId, out int localBankCompSize, out int otherBankCompSize)
		{
			// Builds four index-aligned lists: names, aliases, formulas and system IDs. The
			// current bank is added whole first, then new names from the library's other PURECOMP
			// banks, then new names from libPrim's banks. Example: a current bank of 10 plus 4 new
			// names from the other libOpen banks gives sizes 10 and 4.
			sendAllCompNames = new ArrayList();
			sendAllAliases = new ArrayList();
			sendAllFormulae = new ArrayList();
			sendAllCompId = new ArrayList();
			localBankCompSize = 0;
			otherBankCompSize = 0;

			string[] databankArr;
			ArrayList roAliases, roFormulas, roCompType, roSysCompId;

			LMDataAccess PfvLMAccess =  OpenLib(Convert.ToInt32(writeAccess));
			// When the library cannot be opened, the caller gets empty lists and zero sizes, so
			// later IndexOf lookups return -1.
			if (PfvLMAccess == null) return;

			databankArr = PfvLMAccess.getDataBanks("PURECOMP", libOpen, libOpen, Convert.ToInt32(writeAccess));
			int localSize;
			ArrayList pfvTmp1 = PfvLMAccess.getComponents(libOpen, bankname, "PURECOMP", true, libPrim, out roAliases, out roFormulas, out roCompType, out roSysCompId, out localSize);
			localBankCompSize = pfvTmp1.Count;

			for (int icount = 0; icount < pfvTmp1.Count; icount++)
			{
				sendAllCompNames.Add(pfvTmp1[icount].ToString());
				sendAllAliases.Add(roAliases[icount].ToString());
				sendAllFormulae.Add(roFormulas[icount].ToString());
				sendAllCompId.Add(roSysCompId[icount].ToString());
			}

			localBankCompSize = pfvTmp1.Count;

			for (int cnt1 = 0; cnt1 < databankArr.Length; cnt1++)
			{
				// The current bank was already added, so only other banks with a different name
				// are scanned.
				if (!databankArr[cnt1].Equals(bankname))
				{
					pfvTmp1 = PfvLMAccess.getComponents(libOpen, databankArr[cnt1],  "PURECOMP", true, libPrim, out roAliases, out roFormulas, out roCompType, out roSysCompId, out localSize);
			
					for (int icount = 0; icount < pfvTmp1.Count; icount++)
					{
						int clIndex = sendAllCompNames.IndexOf(pfvTmp1[icount].ToString());
						if (clIndex < 0)
						{
							clIndex = icount;
							while (clIndex > -1)
							{
								sendAllCompNames.Add(pfvTmp1[icount].ToString());
								sendAllAliases.Add(roAliases[icount].ToString());
								sendAllFormulae.Add(roFormulas[icount].ToString());
								sendAllCompId.Add(roSysCompId[icount].ToString());
								
								// The same name can appear more than once in one bank. Every
								// occurrence after this one is appended as well, and icount then
								// returns to this one. Names already gathered from an earlier bank are
								// skipped.
								clIndex = pfvTmp1.IndexOf(pfvTmp1[clIndex].ToString(),clIndex+1);
								if (clIndex >-1) icount = clIndex;
								else icount = pfvTmp1.IndexOf(pfvTmp1[icount].ToString());
							}
						}
					}
				}
			}
			// Computed before the libPrim pass below, so names added by that pass are not counted
			// in either size.
			otherBankCompSize = sendAllCompNames.Count - localBankCompSize;
			// A node with read access for the primary library, passed to OpenLib together with
			// libPrim for the second scan.
			LibraryNode tLibraryNode = new LibraryNode();
			tLibraryNode.Path = libOpen;
			tLibraryNode.Primary = true;
			tLibraryNode.Type = (int) TDMType.NDB ;
			tLibraryNode.Password = "";
			tLibraryNode.UserAccess = (int) XXUserAccess_LIB.ACCESS_READ;

			LMDataAccess PfvLMAccess1 =  OpenLib(0, tLibraryNode, libPrim);

			// Same de-duplication as above, but over the banks of libPrim opened with access 0.
			databankArr = PfvLMAccess1.getDataBanks("PURECOMP", libPrim, libPrim, 0);
			for (int cnt1 = 0; cnt1 < databankArr.Length; cnt1++)
			{
				if (!databankArr[cnt1].Equals(bankname))
				{
					pfvTmp1 = PfvLMAccess1.getComponents(libPrim, databankArr[cnt1],  "PURECOMP", true, libPrim, out roAliases, out roFormulas, out roCompType, out roSysCompId, out localSize);
			
					for (int icount = 0; icount < pfvTmp1.Count; icount++)
					{
						int clIndex = sendAllCompNames.IndexOf(pfvTmp1[icount].ToString());
						if (clIndex < 0)
						{
							clIndex = icount;
							while (clIndex > -1)
							{
								sendAllCompNames.Add(pfvTmp1[icount].ToString());
								sendAllAliases.Add(roAliases[icount].ToString());
								sendAllFormulae.Add(roFormulas[icount].ToString());
								sendAllCompId.Add(roSysCompId[icount].ToString());

								clIndex = pfvTmp1.IndexOf(pfvTmp1[clIndex].ToString(),clIndex+1);
								if (clIndex >-1) icount = clIndex;
								else icount = pfvTmp1.IndexOf(pfvTmp1[icount].ToString());
							}
						}
					}
				}
			}

		}

		#endregion

		/// <summary>
		/// Keeps each hosted unit control over its cell when the grid scrolls.
		/// </summary>
		private void _gridx_AfterScroll (object sender, RangeEventArgs e)
		{

			foreach (HostedControl h in this.hc)
				h.UpdatePosition();
		}
		#region Key board Handling ... navigation and computation
		/// <summary>
		/// Any edit is cancelled when WRITEACCESS is null, empty or converts to 0. Otherwise only
		/// data rows (above 1) in value columns (from 1) can be edited. Example: with "1", row 2
		/// column 3 is editable, and row 1 never is.
		/// </summary>
		private void gridx_BeforeEdit(object sender, RowColEventArgs e)
		{
		    if (!(WRITEACCESS != null && WRITEACCESS != "") 
		        || System.Convert.ToInt32(WRITEACCESS) == 0)
		    {
		        e.Cancel = true;
		    }
			else if (e.Row > 1 && e.Col >= 1)
				e.Cancel = false;
			else
				e.Cancel = true;
		}

		#endregion
		/// <summary>
		/// Shared by the load, resize and column-resize paths to move the hosted controls to their
		/// cells' current positions.
		/// </summary>
		private void updateGridCustomControl()
		{
			foreach(HostedControl hc in this.hc)
			{
				hc.UpdatePosition();
			}
			C1.Win.C1FlexGrid.C1FlexGrid gridx = gridQuick;
			gridx.BackColor = System.Drawing.Color.White;
		}

		/// <summary>
		/// Gets triggered each time mouse is moved inside the grid. For 'custom tool tip' in uom header case,
		/// </summary>
		private void gridx_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Only header row 0 in value columns gets a tooltip, taken from entry [1] of the
			// header tag after a 1000 ms delay; elsewhere the tooltip is cleared.
			if ((this.gridQuick.MouseCol > 0) && (this.gridQuick.MouseRow == 0))
			{
				C1FlexGridCellStyle style = new C1FlexGridCellStyle(this.gridQuick);
                this.proTip.InitialDelay =1000;
				object[] uomOut = (object[])style.getTagData(this.gridQuick.MouseRow, this.gridQuick.MouseCol);
				if (uomOut != null)
				{
					string tText = uomOut[1].ToString ();
					//If we have got some valid text, use that to be shown as tool tip
					this.proTip.SetToolTip(this.gridQuick, tText);
					return;
				}
			}
			//Else , remove the tool tip
			this.proTip.SetToolTip(this.gridQuick, "");
		}
		/// <summary>
		/// Hosted controls do not follow the grid by themselves, so both resize events reposition
		/// them.
		/// </summary>
		private void gridx_Resize(object sender, System.EventArgs e)
		{
			updateGridCustomControl();
		}

		private void gridx_AfterResizeColumn (object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
		{
			updateGridCustomControl();
		}
		#region Context Menu Helper Methods
		/// <summary>
		/// Scans the hosted unit controls for one with focus, printing any per-control failure. The
		/// copy and paste items are shown only when no unit control has focus and the cursor is on
		/// a data row (above 1); otherwise both are hidden.
		/// </summary>
		private void gridx_ContextMenu_Popup(object sender, EventArgs e)
		{
			Type type = typeof(AxPVUOMLib.AxPVUOM);
			System.Reflection.PropertyInfo[] propertyInfos = type.GetProperties();
			bool uomFocus = false;
			for (int i = 0; i < this.hc.Count; i++)
			{
				AxPVUOMLib.AxPVUOM uom = (AxPVUOMLib.AxPVUOM) ((HostedControl)this.hc[i])._ctl;
				try
				{
                    uomFocus = uom.Focused;
					if (uomFocus)
					{
						break;
					}
				}
				catch (Exception ul)
				{
					Console.WriteLine(ul.Message);
				}
			}
			//Dont publish menu for headers and the uom's that has focus over it .. 
			if (!uomFocus && this.gridQuick.CursorCell.r1 > 1 )
			{
				Rectangle cr = this.gridQuick.GetCellRect(this.gridQuick.CursorCell.r1, this.gridQuick.CursorCell.c1);
				this.gridQuick.ContextMenu = this.tmpCtxMenu;
				Point p = new Point(cr.X, cr.Y);
				try
				{
					if (this.gridQuick.ContextMenu != null)
					{
						for (int i = 0; i < this.gridQuick.ContextMenu.MenuItems.Count; i++)
						{
							this.gridQuick.ContextMenu.MenuItems[i].Visible = true;
						}
					}
				}
				catch  (Exception re)
				{
					Console.WriteLine(re.StackTrace + "\n\n" + re.InnerException);
				}
			}
			else
			{
				this.gridQuick.ContextMenu = this.tmpCtxMenu;
				if (this.gridQuick.ContextMenu != null)
				{
					for (int i = 0; i < this.gridQuick.ContextMenu.MenuItems.Count; i++)
					{
						this.gridQuick.ContextMenu.MenuItems[i].Visible = false;
					}
				}
			}
			// Repaints the grid after the items' visibility has changed.
			this.gridQuick.Update();
		}

		#endregion
		#region image viewer
		/// <summary>
		/// Resets the parameter combo, then refreshes bankFormat when a databank node is selected.
		/// UNIQUAC types get 2, 4 or 8; NRTL types get four choices for the Original format and six
		/// otherwise. UNIQUAC is tested first. The equation image is loaded from the path RGUtil
		/// returns, and a missing file shows an empty panel.
		/// </summary>
		public void loadEqnImage(string dbtype, bool isDataBankNodeSelected)
		{
			this.eqntype = dbtype;
			
			string[] comboParams = null;
			string imgFilePath = "";

			this.comboBox1.Items.Clear();
			this.comboBox1.SelectedIndex = -1;
			this.comboBox1.Visible = false;
			label4.Visible = false;

			if (isDataBankNodeSelected)
			{
				LMDataAccess dbobj = OpenLib(0);
				this.bankFormat = dbobj.getDataBankFormat(dbtype, this.bankname);
			}

			if (dbtype.IndexOf("UNIQUAC") != -1)
			{
				this.comboBox1.Visible = true;
				label4.Visible = true;
				comboParams = new string[3]{"2 Parameters", "4 Parameters", "8 Parameters"};
			}
			else if (dbtype.IndexOf("NRTL") != -1)
			{
				label4.Visible = true;
				comboBox1.Visible = true;
				if (this.bankFormat == (short) XXBinaryFormat.Original)
				{
					comboParams = new string[4];
					comboParams = new string[4]{"3 Parameters", "5 Parameters", "6 Parameters", "8 Parameters"};
				}
				else
				{
					comboParams = new string[6];
					comboParams = new string[6]{"3 Parameters", "5 Parameters", "6 Parameters", "8 Parameters", "10 Parameters", "14 Parameters"};
				}
			}
			
			imgFilePath = TDMAccess.RGUtil.getInstance().GetCalcOptionEqnFilePath("" /* not req */, -1 /*pDbType*/, dbtype /*pEqType*/, this.bankFormat);
			// The Original-format NRTL image name is mapped to the shared nrtl.bmp file.
			imgFilePath = imgFilePath.Replace ("nrtl_Original.bmp", "nrtl.bmp");

			Image oldImage = this.viewer1.Image;
			if (System.IO.File.Exists (imgFilePath))
			{
				this.viewer1.BackColor = SystemColors.Window;
				this.viewer1.Image = Image.FromFile(imgFilePath);
				this.viewer1.ImageSizeMode = TDMCtlLib.SizeMode.Scrollable;

				this.comboBox1.Items.Clear();
			}
			else
			{
				this.viewer1.Image = null;
				this.viewer1.BackColor = SystemColors.Control;
			}
			// The previous image is disposed only after the viewer holds its replacement, and only
			// when the two differ.
			if (oldImage != null && oldImage != this.viewer1.Image)
				oldImage.Dispose();

			if (comboParams != null)
			{
				this.comboBox1.Items.AddRange(comboParams);
				// NRTL in a non-Original format selects its last choice ("14 Parameters"); other
				// types set Text to the first choice. Either change can raise
				// SelectedIndexChanged, which reloads only a visible grid.
				if (dbtype.IndexOf("NRTL") != -1 && this.bankFormat != (short) XXBinaryFormat.Original)
					this.comboBox1.SelectedIndex = comboParams.Length - 1;
				else
					this.comboBox1.Text = comboParams[0];
			}


			// The caption image is shown only when RGUtil returns a path. For HENRY the labels
			// become Solute and Solvent.
			string henryTitleCaptionImg;
			bool hasTitleImg = TDMAccess.RGUtil.getInstance().GetMethodCaptionImagePath(dbtype, out henryTitleCaptionImg);
			imgHenryCaption.Visible = hasTitleImg;
			if (hasTitleImg)
			{
				this.imgHenryCaption.BackColor = SystemColors.Window;
				Image oldCaption = this.imgHenryCaption.Image;
				this.imgHenryCaption.Image = Image.FromFile(henryTitleCaptionImg);
				if (oldCaption != null && oldCaption != this.imgHenryCaption.Image)
					oldCaption.Dispose();
				this.imgHenryCaption.ImageSizeMode = TDMCtlLib.SizeMode.Scrollable;

				if (dbtype == "HENRY")
				{
					this.label2.Text = "  Solute";
					this.label3.Text = "  Solvent";
				}
				else
				{
					this.label2.Text = "Component i";
					this.label3.Text = "Component j";
				}
			}

			// Non-HENRY types always get the i and j labels; a HENRY type without a caption image
			// keeps whatever labels were there before.
			if (dbtype != "HENRY")
			{
				this.label2.Text = "Component i";
				this.label3.Text = "Component j";
			}
		}

		/// <summary>
		/// Reloading rebuilds the grid so that updateParamInfo runs with the newly chosen parameter
		/// count.
		/// </summary>
		private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (this.gridQuick.Visible)
				this.compibox_TextChanged(sender, e);
		}

		/// <summary>
		/// Make (non-optional) read-only binary properties for multiple parameters/optional constants (NRTL/UNIQUAC equations)
		/// </summary>
		private void updateParamInfo(C1.Win.C1FlexGrid.C1FlexGrid gridx, string eqntype, int parameterNo)
		{
			// 0 means no count was chosen, so no column is locked.
			if (parameterNo == 0) 
				return;

			string tempRcol, uomClass;
			object tmpOut;
			int colindx = -1;
			C1FlexGridCellStyle style = new C1FlexGridCellStyle(gridx);
			
			#region Create cell style for read only cells
			// The read-only style is created once under the name BACK_GROUND_COLOR and reused on
			// later loads.
			C1.Win.C1FlexGrid.CellStyle styleReadOnly  = gridx.Styles["BACK_GROUND_COLOR"];
			if (styleReadOnly == null)
			{
				styleReadOnly = gridx.Styles.Add("BACK_GROUND_COLOR");

				Color backcolor;
				style.GetBackColor(C1FlexGridCellStyle.CellStyleType.READONLY, out backcolor);
				styleReadOnly.BackColor = backcolor;
			}
			#endregion

			C1.Win.C1FlexGrid.ColumnCollection rcol = gridx.Cols;
			DataBankInfo.IsEqnUomGUIAttribExists(eqntype, out uomClass);

			// For NRTL, choosing the full set (8 in the Original format, 14 otherwise) returns
			// without locking anything. For a smaller count, every value column outside that
			// count's allowed list is locked. Example: with 3 parameters, all columns except bij,
			// bji and alphaij are locked.
			if (eqntype.Equals("NRTLLL") || eqntype.Equals("NRTL"))
			{
				if (this.bankFormat == (int) XXBinaryFormat.Original && parameterNo == 8)
					return;
				if (this.bankFormat != (int) XXBinaryFormat.Original && parameterNo == 14)
					return;

				foreach (C1.Win.C1FlexGrid.Column Rcol in rcol)
				{
					try
					{
						tmpOut = style.getTagData (0, Rcol.Index);
						colindx = -1;
						// Columns whose header tag is not an object[], such as the name column,
						// are skipped, and so are the min, max and refcode columns.
						if(tmpOut == null || tmpOut.GetType () != typeof (object[])) continue;
						tempRcol = ((object[]) tmpOut) [0].ToString().ToLower() ;
						
						if ((tempRcol.IndexOf("min")> -1 || tempRcol.IndexOf("max") > -1) || tempRcol.Equals("refcode"))
							continue;

						switch (parameterNo)
						{
							case 3:
								// yiji, bij, bji, alphaij
								if (!tempRcol.Equals("bij") && !tempRcol.Equals("bji") && !tempRcol.Equals("alphaij"))
										colindx = Rcol.Index;
								break;
							case 5:
								// yiji, tij, tji, bij, bji, alphaij
								if (!tempRcol.Equals("aij") && !tempRcol.Equals("aji") && 
									!tempRcol.Equals("bij") && !tempRcol.Equals("bji") && !tempRcol.Equals("alphaij"))
										colindx = Rcol.Index;
								break;
							case 6:
								// yiji, tij, tji, bij, bji, alphaij, betaij
								if (!tempRcol.Equals("aij") && !tempRcol.Equals("aji") && 
									!tempRcol.Equals("bij") && !tempRcol.Equals("bji") && !tempRcol.Equals("alphaij") && !tempRcol.Equals("betaij"))
										colindx = Rcol.Index;
								break;
							case 8:
								if (!tempRcol.Equals("aij") && !tempRcol.Equals("aji") && 
									!tempRcol.Equals("bij") && !tempRcol.Equals("bji") && !tempRcol.Equals("cij") && !tempRcol.Equals("cji") &&
									!tempRcol.Equals("alphaij") && !tempRcol.Equals("betaij"))
										colindx = Rcol.Index;
								break;
							case 10:
								// yiji, tij, tji, aij, aji, bij, bji, cij, cji, eij, eji, dij, dji, alphaij, betaij
								if (!tempRcol.Equals("aij") && !tempRcol.Equals("aji") && !tempRcol.Equals("bij") && !tempRcol.Equals("bji") && !tempRcol.Equals("dij") && !tempRcol.Equals("dji") && 
									!tempRcol.Equals("eij") && !tempRcol.Equals("eji") && !tempRcol.Equals("alphaij") && !tempRcol.Equals("betaij"))
										colindx = Rcol.Index;
								break;
						}

						//if tagged uom GUID is applicable for the current equation type, do not make respective columns non-editable.
						if (colindx != -1 && !tempRcol.Equals(uomClass.ToLower()))
						{
							gridx.Cols[colindx].AllowEditing = false;
							for (int i = 2; i < gridx.Rows.Count; i++)
								gridx.SetCellStyle(i, colindx, styleReadOnly);
						}
					}
					catch (Exception)
					{
						// A failure on one column is printed, and the loop moves on to the next
						// column.
						System.Console.WriteLine ("Exception @ UpdateParamInfo");
					}
				}
			}
			else if (eqntype.Equals("UNIQUACLL") || eqntype.Equals("UNIQUAC"))
			{
				// UNIQUAC matches on column captions, case-sensitively. With 2 parameters only aij
				// and aji stay editable, and with 4 also bij and bji. With 8 no case matches, so
				// no column is locked.
				foreach (C1.Win.C1FlexGrid.Column Rcol in rcol)
				{
					tempRcol = Rcol.Caption.ToString();
					switch (parameterNo)
					{
						case 2:
							//yiji
							if (tempRcol.Trim().IndexOf("Component")<0  && !tempRcol.Trim().Equals("aij") && !tempRcol.Trim().Equals("aji")
								&& !tempRcol.Trim().Equals("REFCODE") && tempRcol.Trim().IndexOf("min") < 0 && tempRcol.Trim().IndexOf("max")<0)
									colindx = Rcol.Index;
							break;
						case 4:
							//yiji, tij, tji
							if (tempRcol.Trim().IndexOf("Component")<0 && !tempRcol.Trim().Equals("aij") && !tempRcol.Trim().Equals("aji")
								&& !tempRcol.Trim().Equals("bij") && !tempRcol.Trim().Equals("bji")
								&& !tempRcol.Trim().Equals("REFCODE") && tempRcol.Trim().IndexOf("min") < 0 && tempRcol.Trim().IndexOf("max")<0)
									colindx = Rcol.Index;
							break;
					}
					if (colindx != -1 && !tempRcol.Equals(uomClass))
					{
						gridx.Cols[colindx].AllowEditing = false;
						for (int i = 2; i < gridx.Rows.Count; i++)
							gridx.SetCellStyle(i, colindx, styleReadOnly);
					}
				}
			}
		}

		/// <summary>
		/// Looks up the alias in libPrim first. If that returns 0, each library from LibraryInfo is
		/// tried through the parameterless LMDataAccess instance until one returns a positive ID;
		/// it returns 0 if none does.
		/// </summary>
		private long getCompId(string compAlias)
		{
			LMDataAccess PfvLMAccess =  OpenLib(0);
			long cindex = PfvLMAccess.getCompID(libPrim, compAlias);
			if (cindex == 0)
			{
				// try to fetch this component against other libraries.
				LibraryInfo tLibraryInfo = LibraryInfo.GetInstance();
				LibraryNode[] roLibs = tLibraryInfo.GetAllLibraries();
				for (int i = 0; i < roLibs.Length; i++)
			    {
					LMDataAccess tLMLib = LMDataAccess.instance(roLibs[i].Path, 0);
					PfvLMAccess =  LMDataAccess.instance();
					cindex = PfvLMAccess.getCompID(libPrim, compAlias);
					if (cindex > 0)
					{
						PfvLMAccess.closeFile();
						break;
					}
					PfvLMAccess.closeFile();
			    }
			}
			
			return cindex;
		}

		/// <summary>
		/// isCompName true leaves out " Id" from the text. The message names the current dbtype as
		/// the method that rejects self association.
		/// </summary>
		private void DisplayErrMsgforSameCompSelection (bool isCompName, string displayName)
		{
			MessageBox.Show ("You have entered the same component" + (isCompName ? "" : " Id") + ": " + displayName + ", as components i and j.\nSelf association parameters are not valid for '" + dbtype +
													"' method.",
							 "Component i=j: Invalid", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}

		#endregion

		/// <summary>
		/// Tells the base browse whether IDs or aliases are wanted and which box to fill. In the
		/// MTG contexts it then copies that box's Tag text into the matching side of auditPair.
		/// </summary>
		private void compibrowse_Click(object sender, System.EventArgs e)
		{
			this.isZaldeLinIDOption = this.compIDBut.Checked;

			this.curBrowse = sender;
			base.compbox = this.curBrowse == this.compibrowse ? this.compibox : this.compjbox;
			base.compbrowse_Click (sender, e);
			if (this.curBrowse == this.compibrowse)
			{
				if (this.context == (int) XXDisplayContext.MTG || this.context == (int) XXDisplayContext.MTGAddUser)
					auditPair.COMPI = this.compibox.Tag.ToString();
			}
			else
			{
				if (this.context == (int) XXDisplayContext.MTG || this.context == (int) XXDisplayContext.MTGAddUser)
					auditPair.COMPJ = this.compjbox.Tag.ToString();
			}
		}
	}
}
