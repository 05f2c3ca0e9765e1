/*
 * Shows UNIFAC bank data in one C1FlexGrid under three views (structures, subgroups and group i/j
 * pairs), chosen by currentDatView. The three nested helper classes all draw into that same grid.
 * Each helper loads binary bank data through LMDataAccess and lays it out with
 * BinaryBankUtil.displayUnifacGrid. Each one also handles grid edits by validating the value,
 * writing it back with setBinaryData and recolouring the cell. For the two group views, LoadList
 * fills an externally assigned groupsListView, and its check events redraw the grid from the
 * checked names. bankType, bankName and the view must be set before LoadList, and groupsListView
 * must be assigned before the Load event for its handlers to be attached.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

using AxPVUOMLib;

using C1.Win.C1FlexGrid;

using TDMAccess;

namespace TDMCtlLib
{
	/// <summary>
	/// Summary description for TDMUnifacCtl.
	/// </summary>

	public class TDMUnifacCtl : UserControl
	{
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Static, so the nested helper classes can share it; each AfterEdit handler resets it to
		/// false and then takes the result of isErrorDataInGrid.
		/// </summary>
		public static bool boolError = false;
		/// <summary>
		/// Decides which helper handles edits, list checks and LoadList; it starts as STRUCT.
		/// </summary>
		public UNIFACDATATAB_VIEW currentDatView;
		private UnifacGroupsTabPageUtil groupsGridUtil;
		private UnifacStructuresGridUtil structGridUtil;
		private UnifacGIPGridUtil gipGridUtil;
		/// <summary>
		/// Static and filled by setZaldelinColorStd in every constructor; index 2 paints a rejected
		/// edit, and the whole array goes to setBinaryColorCode.
		/// </summary>
		public static Color[] colourList = new Color[4];
		private bool dataChanged;
		/// <summary>
		/// Assigned from outside the control and may be null, so Load and clearData test it before
		/// use.
		/// </summary>
		public ListView groupsListView;
		/// <summary>
		/// message and indexBreak receive the out values of isErrorDataInGrid; indexBreak is then
		/// passed on to setBinaryColorCode.
		/// </summary>
		public static string message;
		public static int indexBreak;
		public string bankType;
		public string bankName;
		public bool isWriteAccess;
		public string tempLibLocation;
		/// <summary>
		/// When true, LoadList passes the fetched list and the previous checks through TDMGuiUtil
		/// and then checks the first rows by position.
		/// </summary>
		public bool chkGroups;
		/// <summary>
		/// One-shot flag: the next LoadList drops the previous checks and the grid columns, then
		/// clears this flag.
		/// </summary>
		public bool uncheckallGroups;
		/// <summary>
		/// One grid instance that all three helpers draw into, so only the helper matching
		/// currentDatView may touch it at a time.
		/// </summary>
		private C1FlexGrid dataGridCtl;
		public event DataModifiedHandler DataModified;

		public TDMUnifacCtl() : base()
		{
			dataChanged = false;
			currentDatView = UNIFACDATATAB_VIEW.STRUCT;
			groupsGridUtil = new UnifacGroupsTabPageUtil();
			structGridUtil = new UnifacStructuresGridUtil();
			gipGridUtil = new UnifacGIPGridUtil();
			message = null;

			//This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Hooked after InitializeComponent because the grid only exists once that call has
			// run.
			this.dataGridCtl.AfterEdit += new C1.Win.C1FlexGrid.RowColEventHandler(dataGridCtl_AfterEdit);
			this.dataGridCtl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			// The structure and subgroup helpers get the grid here; the GIP helper only gets it in
			// the Load handler.
			structGridUtil.dataGridCtl = dataGridCtl;
			groupsGridUtil.dataGridCtl = dataGridCtl;
			this.setZaldelinColorStd();
		}

		/// <summary>
		/// ItemCheck fires before the item's Checked state changes, so the checked set is rebuilt
		/// by hand in list order. Items before and after e.Index use their current state. The item
		/// at e.Index is added only when it is going from unchecked to checked. Example: with items
		/// 0 and 2 checked, checking item 3 gives [0, 2, 3], while unchecking item 2 gives [0].
		/// </summary>
		private void groupsListView_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			ArrayList groupList = new ArrayList();     //Used for displaying the checked ones in the grid
			// GIP rows carry group j in the third column, so that view collects a parallel list of
			// group j names.
			int displayColNo = (this.currentDatView == UNIFACDATATAB_VIEW.GIP) ? 2 : 1;
			int cursubGroupCount = this.groupsListView.CheckedItems.Count;
			ArrayList checkedGroupi = new ArrayList();
			ArrayList checkedGroupj = new ArrayList();
			ListViewItem itm;
			for (int i = 0; i < e.Index; i++)
			{
				if (this.groupsListView.Items[i].Checked)
				{
					itm = this.groupsListView.Items[i];
					checkedGroupi.Add(itm.SubItems[1].Text);
					if (displayColNo > 1)
						checkedGroupj.Add(itm.SubItems[2].Text);
				}
			}

			// A value of 0 is CheckState.Unchecked, so this adds the item only when the user is
			// checking it.
			if (((int) e.CurrentValue == 0) && (e.NewValue == CheckState.Checked))
			{
				itm = this.groupsListView.Items[e.Index];
				checkedGroupi.Add(itm.SubItems[1].Text);
				if (displayColNo > 1)
					checkedGroupj.Add(itm.SubItems[2].Text); 
			}
			if (this.groupsListView.Items.Count > e.Index + 1)
			{
				for (int i = e.Index + 1; i < this.groupsListView.Items.Count; i++)
				{
					if (this.groupsListView.Items[i].Checked)
					{
						itm = this.groupsListView.Items[i];
						checkedGroupi.Add(itm.SubItems[1].Text);
						if (displayColNo > 1)
							checkedGroupj.Add(itm.SubItems[2].Text);
					}
				}
			}


			// The STRUCT view has no case here, so checking items does nothing to the grid in that
			// view.
			switch (currentDatView)
			{
				case UNIFACDATATAB_VIEW.GIP:
					gipGridUtil.setDetails(bankType, bankName);
					gipGridUtil.DisplayData(checkedGroupi, checkedGroupj);
					this.enforceDisplayforClientView(currentDatView);
					break;
				case UNIFACDATATAB_VIEW.GROUPS:
					groupsGridUtil.setDetails(bankType, bankName);
					groupsGridUtil.DisplayData(checkedGroupi);
					this.enforceDisplayforClientView(currentDatView);
					break;
			}

		}

		/// <summary>
		/// Routes each grid edit to the helper for the current view, then raises DataModified.
		/// </summary>
		private void dataGridCtl_AfterEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
		{
			switch (currentDatView)
			{
				case UNIFACDATATAB_VIEW.STRUCT:
					structGridUtil.dataGridCtl_AfterEdit(sender, e);
					break;
				case UNIFACDATATAB_VIEW.GIP:
					gipGridUtil.dataGridCtl_AfterEdit(sender, e);
					break;
				case UNIFACDATATAB_VIEW.GROUPS:
					groupsGridUtil.dataGridCtl_AfterEdit(sender, e);
					break;
			}
			// Raised after every edit, whether or not the helper accepted and stored the value.
			this.DataModified(sender, e);
		}


		/// <summary>
		/// Two ItemDrag handlers are attached: this control's own handler, which starts DoDragDrop,
		/// and then the shared DragDropEventHandler instance. Handlers run in the order they were
		/// added.
		/// </summary>
		private void TDMUnifacCtl_Load(object sender, EventArgs e)
		{
			if (this.groupsListView != null)
			{
				this.groupsListView.ItemCheck += new ItemCheckEventHandler(groupsListView_ItemCheck);
				this.groupsListView.ItemDrag += new ItemDragEventHandler(this.groupsListView_ItemDrag);
				// The GIP helper gets its grid reference only here, so GIP edits and displays need
				// the Load event to have run.
				gipGridUtil.dataGridCtl = dataGridCtl;
				DragDropEventHandler sourceViewDragDrop = DragDropEventHandler.getInstance();
				this.groupsListView.ItemDrag += new ItemDragEventHandler(sourceViewDragDrop.sourceView_ItemDrag);
				this.groupsListView.QueryContinueDrag += new QueryContinueDragEventHandler(sourceViewDragDrop.sourceView_QueryContinueDrag);
			}
		}


		/// <summary>
		/// Packs the names of the selected rows into a UnifacGroupInfoCollection as the drag
		/// payload, together with the bank and library details and the current library node as the
		/// source. For example, two selected GIP rows give key1 and key2 arrays of length 2; in the
		/// subgroup view only key1 is filled.
		/// </summary>
		private void groupsListView_ItemDrag(object sender, ItemDragEventArgs e)
		{
			UnifacGroupInfoCollection dData = new UnifacGroupInfoCollection();
			//This is the group i and group j name list
			int total = groupsListView.SelectedItems.Count;
			DragDropEventHandler ddProp = DragDropEventHandler.getInstance();
			ddProp.SOURCENODEDATA = LibraryNode.CurrentLibNode;
			dData.isGipData = (this.currentDatView == UNIFACDATATAB_VIEW.GIP);
			dData.strLibLocation = this.tempLibLocation;
			dData.strDbankName = this.bankName;
			dData.strDbankType = this.bankType;
			dData.key1 = new string[total];
			if(dData.isGipData)
				dData.key2 = new string[total];

			for (int i = 0; i < total; i++)
			{
				dData.key1[i] = groupsListView.SelectedItems[i].SubItems[1].Text;
				if(dData.isGipData)
					dData.key2[i] = groupsListView.SelectedItems[i].SubItems[2].Text;
			}

			((ListView)sender).DoDragDrop(dData, DragDropEffects.Move);
		}

		/// <summary>
		/// Only the STRUCT view loads anything here; in the group views the grid keeps its contents
		/// but is still restyled. enforceDisplayforClientView reads the isWriteAccess field.
		/// </summary>
		public void DisplayData(string tempLib, ArrayList checkedComps, ArrayList componentCheckedType, ArrayList systemIdChecked, string bankType,string bankName,bool isWriteAccess)
		{
			dataChanged = false;
			switch (currentDatView)
			{
				case UNIFACDATATAB_VIEW.STRUCT:
					structGridUtil.setDetails(tempLib,checkedComps, componentCheckedType,systemIdChecked, bankType,bankName);
					structGridUtil.DisplayData();
					break;
			}
			this.enforceDisplayforClientView(UNIFACDATATAB_VIEW.STRUCT);

		}
		/// <summary>
		/// Empties the grid rows and the group list; grid columns are kept.
		/// </summary>
		public void clearData()
		{
			this.dataGridCtl.Rows.Count = 0;
			this.dataGridCtl.Rows.Count = 0;
			if (this.groupsListView != null)
				this.groupsListView.Items.Clear();
		}
		/// <summary>
		/// In the STRUCT view this does nothing.
		/// </summary>
		public void LoadList()
		{
			switch (currentDatView)
			{
				case UNIFACDATATAB_VIEW.GIP:
					LoadGroupijList();
					break;
				case UNIFACDATATAB_VIEW.GROUPS:
					LoadSubGroupList();
					break;
			}

		}

		/// <summary>
		/// Rebuilds the subgroup list from the bank and tries to keep the user's earlier checks.
		/// </summary>
		private void LoadSubGroupList()
		{
			// The checked items are copied first because Items.Clear below removes them from the
			// list.
			ListViewItem[] checkedItems = new ListViewItem[this.groupsListView.CheckedItems.Count];
			for (int i = 0; i < this.groupsListView.CheckedItems.Count; i++)
			{
				checkedItems[i] = this.groupsListView.CheckedItems[i];
			}

			this.groupsListView.Items.Clear();
			this.groupsListView.Columns.Clear();
			this.groupsListView.View = View.Details;
			// The checkbox column takes 20 pixels and the Subgroup column takes the rest less 30;
			// for example, a width of 200 gives 170.
			int columnWidth = this.groupsListView.Width - 30;
			ColumnHeader columnHead = new ColumnHeader();
			columnHead.Text = "";
			columnHead.Width = 20;
			this.groupsListView.Columns.Add(columnHead);
			ColumnHeader columnHead1 = new ColumnHeader();
			columnHead1.Text = "Subgroup";
			columnHead1.Width = columnWidth;
			this.groupsListView.Columns.Add(columnHead1);

			this.groupsListView.Columns[0].TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.groupsListView.Columns[1].TextAlign = System.Windows.Forms.HorizontalAlignment.Center;

			LMDataAccess dataAccess = LMDataAccess.instance();
			ArrayList subGroupList;
			dataAccess.getUnifSubGroupDetails(bankType, bankName, out subGroupList);

			// Runs after the snapshot is taken, so an uncheck-all request discards the snapshot
			// and also empties the grid's columns.
			if (uncheckallGroups)
			{
				dataGridCtl.Controls.Clear();
				dataGridCtl.Cols.Count = 0;
				checkedItems = new ListViewItem[0];
				uncheckallGroups = false;
			}

			if (chkGroups)
			{
				// The list is passed by ref, so it may be replaced here before the items are built
				// from it.
				TDMGuiUtil.getAllCheckedSubGroups(ref subGroupList, checkedItems);
			}

			ListViewItem[] itms = new ListViewItem[subGroupList.Count];

			for (int i = 0; i < subGroupList.Count; i++)
			{
				string[] itmStr = new string[] { "", subGroupList[i].ToString() };
				itms[i] = new ListViewItem(itmStr);
			}

			this.groupsListView.Items.AddRange(itms);


			// With chkGroups, the first rows are checked by position, one for each saved check.
			// Otherwise each saved check is matched against the new rows on the subgroup column.
			for (int i = 0; i < checkedItems.Length; i++)
			{
				if (chkGroups)
				{
					itms[i].Checked = true;
				}
				else
					for (int j = 0; j < subGroupList.Count; j++)
					{
						if (checkedItems[i].SubItems[1].ToString() == itms[j].SubItems[1].ToString())
						{
							itms[j].Checked = true;
						}
					}
			}
		}

		/// <summary>
		/// Same process as LoadSubGroupList, but for group i/j pairs shown in two columns.
		/// </summary>
		private void LoadGroupijList()
		{
			ListViewItem[] checkedItems = new ListViewItem[this.groupsListView.CheckedItems.Count];

			for (int i = 0; i < this.groupsListView.CheckedItems.Count; i++)
			{
				checkedItems[i] = this.groupsListView.CheckedItems[i];
			}

			this.groupsListView.Items.Clear();
			this.groupsListView.Columns.Clear();
			this.groupsListView.View = View.Details;
			// Two name columns share the width; for example, a width of 200 gives 70 pixels each.
			int columnWidth = this.groupsListView.Width / 2 - 30;

			ColumnHeader columnHead = new ColumnHeader();
			columnHead.Text = "";
			columnHead.Width = 20;
			this.groupsListView.Columns.Add(columnHead);
			ColumnHeader columnHead1 = new ColumnHeader();
			columnHead1.Text = "Group i";
			columnHead1.Width = columnWidth;
			this.groupsListView.Columns.Add(columnHead1);
			ColumnHeader columnHead2 = new ColumnHeader();
			columnHead2.Text = "Group j";
			columnHead2.Width = columnWidth;
			this.groupsListView.Columns.Add(columnHead2);

			this.groupsListView.Columns[0].TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.groupsListView.Columns[1].TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.groupsListView.Columns[2].TextAlign = System.Windows.Forms.HorizontalAlignment.Center;

			LMDataAccess dataAccess = LMDataAccess.instance();
			ArrayList Groupi;
			ArrayList Groupj;
			// Groupi and Groupj are parallel lists: position k of each forms one pair.
			dataAccess.getUnifGIPGroupijDetails(bankType, bankName, out Groupi, out Groupj);

			if (uncheckallGroups)
			{
				dataGridCtl.Controls.Clear();
				dataGridCtl.Cols.Count = 0;

				checkedItems = new ListViewItem[0];
				uncheckallGroups = false;
			}

			if (chkGroups)
			{
				TDMGuiUtil.getAllCheckedMainGroups(ref Groupi, ref Groupj, checkedItems);
			}

			ListViewItem[] itms = new ListViewItem[Groupi.Count];

			for (int i = 0; i < Groupi.Count; i++)
			{
				string[] itmStr = new string[] { "", Groupi[i].ToString(), Groupj[i].ToString() };
				itms[i] = new ListViewItem(itmStr);
			}

			this.groupsListView.Items.AddRange(itms);

			for (int i = 0; i < checkedItems.Length; i++)
			{
				if (chkGroups)
				{
					itms[i].Checked = true;
				}
				else
					for (int j = 0; j < Groupi.Count; j++)
					{
						// A saved check is restored only when both the group i and group j names
						// match.
						if (checkedItems[i].SubItems[1].ToString() == itms[j].SubItems[1].ToString() && checkedItems[i].SubItems[2].ToString() == itms[j].SubItems[2].ToString())
						{
							itms[j].Checked = true;
						}
					}
			}
		}

		/// <summary>
		/// Disposes designer components before the base control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TDMUnifacCtl));
			this.dataGridCtl = new C1.Win.C1FlexGrid.C1FlexGrid();
			((System.ComponentModel.ISupportInitialize)(this.dataGridCtl)).BeginInit();
			this.SuspendLayout();
			// 
			// dataGridCtl
			// 
			this.dataGridCtl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.dataGridCtl.BackColor = System.Drawing.Color.White;
			this.dataGridCtl.ColumnInfo = "0,0,0,0,0,100,Columns:";
			this.dataGridCtl.ForeColor = System.Drawing.SystemColors.WindowText;
			this.dataGridCtl.Location = new System.Drawing.Point(7, 3);
			this.dataGridCtl.Name = "dataGridCtl";
			this.dataGridCtl.Rows.Count = 0;
			this.dataGridCtl.Rows.Fixed = 0;
			this.dataGridCtl.Rows.MinSize = 18;
			this.dataGridCtl.Size = new System.Drawing.Size(559, 769);
			this.dataGridCtl.Styles = new C1.Win.C1FlexGrid.CellStyleCollection(resources.GetString("dataGridCtl.Styles"));
			this.dataGridCtl.TabIndex = 26;
			this.dataGridCtl.Dock = DockStyle.Fill;
			// 
			// TDMUnifacCtl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.Controls.Add(this.dataGridCtl);
			this.Name = "TDMUnifacCtl";
			this.Size = new System.Drawing.Size(569, 775);
			this.Load += new System.EventHandler(this.TDMUnifacCtl_Load);
			((System.ComponentModel.ISupportInitialize)(this.dataGridCtl)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Styles the grid to match the view and access rights. Column 0 is right-aligned at 60
		/// pixels (55 in GIP). Every other column gets the same width, is centred and has row 1
		/// painted light gray. When there is at least one row and one column beyond the header,
		/// data cells are painted white with write access and gray without. Row 1 stays gray in
		/// STRUCT, and GIP columns 0 and 1 stay gray unless canEditAllCols is set. Example: GIP
		/// with write access paints (3,1) gray and (3,2) white.
		/// </summary>
		public static void enforceDisplayforClientView(C1FlexGrid dataGridCtl, bool isWriteAccess, bool canEditAllCols, UNIFACDATATAB_VIEW dataview = UNIFACDATATAB_VIEW.STRUCT)
		{
			dataGridCtl.Cols[0].TextAlign = TextAlignEnum.RightCenter;
			dataGridCtl.Cols[0].Width = (dataview != UNIFACDATATAB_VIEW.GIP)?60: 55;
			C1FlexGridCellStyle.CellStyleType type = C1FlexGridCellStyle.CellStyleType.READONLY;
			C1FlexGridCellStyle style_fgc_1 = new C1FlexGridCellStyle(dataGridCtl);
			Color bkClr;
			style_fgc_1.GetBackColor(type, out bkClr);
			bkClr = Color.LightGray;
			for (int c = 1; c < dataGridCtl.Cols.Count; c++)
			{
				// A cell that already has a style has that style changed; otherwise StyleNew
				// creates a style for that single cell.
				CellStyle style1 = dataGridCtl.GetCellStyle(1, c);
				dataGridCtl.Cols[c].Width = dataGridCtl.Cols[0].Width;
				dataGridCtl.Cols[c].TextAlign = TextAlignEnum.CenterCenter;
				if (style1 != null)
					style1.BackColor = bkClr;
				else
				{
					dataGridCtl.GetCellRange(1, c).StyleNew.BackColor = bkClr;
				}
			}
			// Editing is switched on or off for the whole grid here; the helpers then lock key
			// columns and rows one by one.
			dataGridCtl.AllowEditing = isWriteAccess;
			int colCount = dataGridCtl.Cols.Count;
			int rowCount = dataGridCtl.Rows.Count;
			if ((colCount > 1) && (rowCount > 1))
			{
                if (isWriteAccess)
                {
                    bkClr = Color.White;
                }
				for (int r = 1; r < rowCount; r++)
				{
					// Column 0 holds row names and is skipped unless every column may be edited.
					for (int c = canEditAllCols ? 0 : 1; c < colCount; c++)
					{
						Color localColor = bkClr;
						if (r == 1 && dataview == UNIFACDATATAB_VIEW.STRUCT)
							localColor = Color.LightGray;
						CellStyle style1 = dataGridCtl.GetCellStyle(r, c);
						if (dataview == UNIFACDATATAB_VIEW.GIP && c < 2 && !canEditAllCols)
							localColor = Color.LightGray;
						if (style1 != null)
							style1.BackColor = localColor;
						else
						{
							dataGridCtl.GetCellRange(r, c).StyleNew.BackColor = localColor;
						}
					}
				}
			}

		}
		/// <summary>
		/// Instance form used by this control: it passes the isWriteAccess field and never allows
		/// key columns to be edited.
		/// </summary>
		private void enforceDisplayforClientView(UNIFACDATATAB_VIEW dataview = UNIFACDATATAB_VIEW.STRUCT)
		{
            TDMUnifacCtl.enforceDisplayforClientView(dataGridCtl, isWriteAccess, false, dataview);
		}
		/// <summary>
		/// Fills the shared colour table; index 2 is read as the error colour by all three edit
		/// handlers.
		/// </summary>
		private void setZaldelinColorStd()
		{
			colourList[0] = Color.Blue;
			colourList[1] = Color.Yellow;
			colourList[2] = Color.Red;
			colourList[3] = Color.Green;
		}

		public delegate void DataModifiedHandler(object sender, EventArgs e);
		#region Classes

		/// <summary>
		/// Subgroup view helper: one row per subgroup, with values read from and written to the
		/// bank under the subgroup name.
		/// </summary>
		public class UnifacGroupsTabPageUtil
		{
			private string bankType, bankName;
			public C1FlexGrid dataGridCtl;
			public UnifacGroupsTabPageUtil()
				: base()
			{
			}
			/// <summary>
			/// Must be called before DisplayData or an edit, since both use these bank keys.
			/// </summary>
			public void setDetails(string bankType, string bankName)
			{
				this.bankType = bankType;
				this.bankName = bankName;
			}
			public void testFunc()
			{
			}

			/// <summary>
			/// The grid is reset to a single cell, so an empty list leaves it blank. Otherwise
			/// there is a header row, a spare row 1 and one row per subgroup. Example: 3 subgroups
			/// give 5 rows with names in rows 2 to 4; after row 1 is removed they sit in rows 1 to
			/// 3.
			/// </summary>
			public void DisplayData(ArrayList subGroupList)
			{
				dataGridCtl.Rows.Count = 1;
				dataGridCtl.Cols.Count = 1;
				if (subGroupList.Count == 0)
				{
					return;
				}
				dataGridCtl.Rows.Count = subGroupList.Count + 2;
				LMDataAccess lmDataAccess = LMDataAccess.instance();
				ArrayList binaryDatasFrmDB = new ArrayList();
				string[] groupNameArray = new string[subGroupList.Count];
				object binaryDataFrmDB;

				for (int i = 0; i < subGroupList.Count; i++)
				{
					groupNameArray[i] = subGroupList[i].ToString();
				}
				// The flag is set only around this one fetch, which uses the first subgroup as key
				// together with the full name list.
				lmDataAccess.forceSingleKeyConstraint = true;
				lmDataAccess.getBinaryData(bankName, bankType, subGroupList[0].ToString(), groupNameArray, out binaryDataFrmDB);
				lmDataAccess.forceSingleKeyConstraint = false;
				C1FlexGridCellStyle style_fgc = new C1FlexGridCellStyle(dataGridCtl);
				BinaryBankUtil.displayUnifacGrid(lmDataAccess, dataGridCtl, bankType, binaryDataFrmDB, style_fgc, new ArrayList(), new ToolTip(), new _DPVUOMEvents_UnitChangedEventHandler(this.l_uom_UnitChanged), false, bankName, UNIFACDATATAB_VIEW.GROUPS);

				for (int i = 0; i < subGroupList.Count; i++)
				{
					dataGridCtl[i + 2, 0] = subGroupList[i];
				}
				dataGridCtl.Rows.Remove(1);
				// Name columns are locked so that the row keys used by AfterEdit cannot be edited.
				dataGridCtl.Cols[0].AllowEditing = false;
				dataGridCtl.Cols[1].AllowEditing = false;
			}
			private void l_uom_UnitChanged(object sender, AxPVUOMLib._DPVUOMEvents_UnitChangedEvent e)
			{
			}
			public void populateBaseBanks(ComboBox basebanksCombo)
			{
			}

			/// <summary>
			/// The edited column's header tag (row 0) supplies the value name [0], data type [2],
			/// size [3] and index [4]. The row's group name from column 0 serves as both keys for
			/// the write. The new text is first stored as the cell's tag. Only DOUBLE and INTEGER
			/// values are written back; text that does not parse writes nothing, although the
			/// colour is still updated.
			/// </summary>
			public void dataGridCtl_AfterEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
			{
				C1FlexGridCellStyle fgcs = new C1FlexGridCellStyle(dataGridCtl);
				int rowNum = e.Row;
				int colNum = e.Col;
				object[] fgcsTagData = (object[])fgcs.getTagData(0, colNum);
				C1.Win.C1FlexGrid.CellRange rng = dataGridCtl.GetCellRange(rowNum, colNum);
				object gridVlue = rng.Data;

				object colorCode = null;
				string dataValidnActualFileLoc = TDMMainForm.actualFileLocation;
				string[] tempTagData = new string[1];

				try
				{
					int datasize = (int)fgcsTagData[3];
					string groupType = dataGridCtl[rowNum, 0].ToString();
					double doubleData;
					int intData;
					string libLocation = "";
					string dbName = fgcsTagData[0].ToString();
					int index = (short)fgcsTagData[4];
					boolError = false;
					tempTagData[0] = gridVlue.ToString();

					fgcs.setTagData(rowNum, colNum, tempTagData);

					// Validation is skipped only for a styled cell whose type is STRING; unstyled
					// cells and all other types are checked.
					if (dataGridCtl.GetCellRange(rowNum, colNum).Style == null ||
						(dataGridCtl.GetCellRange(rowNum, colNum).Style != null &&
						(TDMAccess.DataBankInfo.e_dataType)fgcsTagData[2] != TDMAccess.DataBankInfo.e_dataType.DATATYPE_STRING))
						// To avoid range check validation for STRING data type in FakeUnifacGroupStructure Library - Bug#779380 (When changing group order)
						boolError = TDMMainForm.dataValidn.isErrorDataInGrid(bankType, fgcsTagData[0].ToString(), gridVlue.ToString(), out indexBreak, out message, colNum, fgcs);

					// A rejected value is shown, the cell is painted red, and nothing is written
					// or recoloured further.
					if (boolError)
					{
						MessageBox.Show(message, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
						fgcs.setCellStyle(rowNum, colNum, 2, colourList[2]);
						return;
					}
					switch ((TDMAccess.DataBankInfo.e_dataType)fgcsTagData[2])
					{
						case TDMAccess.DataBankInfo.e_dataType.DATATYPE_DOUBLE:
							if (Double.TryParse(dataGridCtl[rowNum, colNum].ToString().Trim(), out doubleData))
								LMDataAccess.instance().setBinaryData(libLocation, bankName, bankType, groupType, groupType, dbName, datasize, index, doubleData);
							break;
						case TDMAccess.DataBankInfo.e_dataType.DATATYPE_INTEGER:
							if (Int32.TryParse(dataGridCtl[rowNum, colNum].ToString().Trim(), out intData))
								LMDataAccess.instance().setBinaryData(libLocation, bankName, bankType, groupType, groupType, dbName, datasize, index, intData);
							break;
					}

					TDMMainForm.dataValidn.setBinaryColorCode(dataValidnActualFileLoc, "", bankName,
																	bankType, groupType, groupType,
																	dataGridCtl, rowNum, colNum,
																	indexBreak, out colorCode, colourList);

				}
				catch (Exception ex)
				{
					// Errors such as a failed cast of the tag data are shown to the user instead
					// of escaping the grid event.
					MessageBox.Show(ex.Message, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}
		/// <summary>
		/// Structure view helper: one column per checked component, with one property per row.
		/// </summary>
		private class UnifacStructuresGridUtil
		{
			public C1FlexGrid dataGridCtl;
			public string databankName;
			public string databankType;
			public string templib;
			public ArrayList checkedComps;
			public ArrayList componentCheckedType;
			public ArrayList systemIdChecked;
			public void setDetails(string tempLib, ArrayList checkedComps, ArrayList componentCheckedType,ArrayList systemIdChecked, string bankType,string bankName)
			{
				this.databankName = bankName;
				this.databankType = bankType;
				this.templib = tempLib;
				this.checkedComps = checkedComps;
				this.systemIdChecked = systemIdChecked;
				this.componentCheckedType = componentCheckedType;
			}
			/// <summary>
			/// Sets 22 rows and one column per component plus the name column. Row 0 holds
			/// component names, and each header tag holds the bank key. LOCAL components use their
			/// name as the key; others use their system id. Example: components A (LOCAL) and B
			/// (other) get the keys "A" and B's system id.
			/// </summary>
			public void DisplayData()
			{
				LMDataAccess lmDataAccess = LMDataAccess.instance();
				dataGridCtl.Rows.Count = 22; //#Bug 645038 -  Plugin Order should be considered in check sum../// NOTE :: increase count by 1 row each time a data is added at the end of the list
				dataGridCtl.Cols.Count = checkedComps.Count + 1;
				string[] dbName;
				dbName = new string[checkedComps.Count];
				C1FlexGridCellStyle style_fgc = new C1FlexGridCellStyle(dataGridCtl);

				for (int i = 0; i < checkedComps.Count; i++)
				{
					dbName[i] = ((ListViewItem)checkedComps[i]).SubItems[1].Text;
				}
                
				for (int i = 0; i < checkedComps.Count; i++)
				{

					string elementName = ((ListViewItem)checkedComps[i]).SubItems[1].Text;
					dataGridCtl[0, i + 1] = elementName; // Name

					if (!componentCheckedType[i].Equals("LOCAL"))
					{
						dbName[i] = systemIdChecked[i].ToString();
					}
					else
						dbName[i] = elementName;

					style_fgc.setTagData(0, i+1, dbName[i]);
				}

				// Headers are written even for zero components; with none, nothing is fetched.
				if (checkedComps.Count == 0)
					return;
				// Row 1 holds each component's count, which AfterEdit updates itself, so users may
				// not edit it.
				dataGridCtl.Rows[1].AllowEditing = false;

				object fetchedData;
				// The first key is passed along with the full key list.
				lmDataAccess.getBinaryData(databankName, databankType, dbName[0], dbName, out fetchedData);
				BinaryBankUtil.displayUnifacGrid(lmDataAccess, dataGridCtl, databankType, fetchedData, style_fgc, new ArrayList(), new ToolTip(), new _DPVUOMEvents_UnitChangedEventHandler(this.l_uom_UnitChanged), false, databankName, UNIFACDATATAB_VIEW.STRUCT);
			}
			private void l_uom_UnitChanged(object sender, AxPVUOMLib._DPVUOMEvents_UnitChangedEvent e)
			{
			}
			/// <summary>
			/// Set while an INTEGER edit is being written and reset at the end of AfterEdit; while
			/// set, AfterEdit returns at once.
			/// </summary>
			private bool isDataChangeInduced = false;
			public void dataGridCtl_AfterEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
			{
				// this is to avoid refresh of data grid when we change the data in the system component count programmatically.
				if (isDataChangeInduced)
					return;
				C1FlexGridCellStyle fgcs = new C1FlexGridCellStyle(dataGridCtl);
				int rowNum = e.Row;
				int colNum = e.Col;
				// Unlike the other views, the value's tag is read from column 0 of the edited row,
				// while the component key (dbname2) is taken from the column header.
				object[] fgcsTagData = (object[])fgcs.getTagData(rowNum, 0);
				C1.Win.C1FlexGrid.CellRange rng = dataGridCtl.GetCellRange(e.Row, e.Col);
				object gridVlue = rng.Data;

				object colorCode = null;
				string dataValidnActualFileLoc = TDMMainForm.actualFileLocation;
				string[] tempTagData = new string[1];

				try
				{		
					string dbName = fgcsTagData[0].ToString();
					string dbname2 = fgcs.getTagData(0, colNum).ToString();
					string str2 = "count";
					int datasize = (int)fgcsTagData[3];
					boolError = false;
					tempTagData[0] = gridVlue.ToString();

					fgcs.setTagData(rowNum, colNum, tempTagData);

					if (dataGridCtl.GetCellRange(rowNum, colNum).Style == null ||
						(dataGridCtl.GetCellRange(rowNum, colNum).Style != null &&
						(TDMAccess.DataBankInfo.e_dataType)fgcsTagData[2] != TDMAccess.DataBankInfo.e_dataType.DATATYPE_STRING))
						// To avoid range check validation for STRING data type in FakeUnifacGroupStructure Library - Bug#779380 (When changing group order)
						boolError = TDMMainForm.dataValidn.isErrorDataInGrid(databankType, fgcsTagData[0].ToString(), gridVlue.ToString(), out indexBreak, out message, rowNum, fgcs);

					if (boolError)
					{
						MessageBox.Show(message, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
						fgcs.setCellStyle(rowNum, colNum, 2, colourList[2]);
						return;
					}

					// The current count is read from row 1; text that does not parse gives 0.
					int maxCount;
					int.TryParse(dataGridCtl[1,colNum].ToString().Trim(), out maxCount);

					switch ((TDMAccess.DataBankInfo.e_dataType)fgcsTagData[2])
					{
						// Only INTEGER rows other than the "count" row are stored. If the row's
						// size is at least the count, the count is raised to size + 1, both in the
						// bank and in row 1. Example: size 5 with count 3 sets the count to 6.
						case TDMAccess.DataBankInfo.e_dataType.DATATYPE_INTEGER:
							if (!dbName.Equals(str2))
							{
								isDataChangeInduced = true;
								if (datasize >= maxCount)
								{
									maxCount = datasize + 1;
									LMDataAccess.instance().setBinaryData(templib, databankName, databankType, dbname2, dbname2, str2, maxCount);
									dataGridCtl[1, colNum] = maxCount;
								}
								int iData;
								if (Int32.TryParse(dataGridCtl[rowNum, colNum].ToString().Trim(), out iData))
									LMDataAccess.instance().setBinaryData(templib, databankName, databankType, dbname2, dbname2, dbName, datasize, 10, iData);
							}
							break;
					}
					TDMMainForm.dataValidn.setBinaryColorCode(dataValidnActualFileLoc, "", databankName,
															databankType, dbname2, dbname2,
															dataGridCtl, rowNum, colNum,
															indexBreak, out colorCode, colourList);

				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}

				// Also reached after a caught exception, but not after a rejected value, which
				// returns earlier.
				isDataChangeInduced = false;
			}
		}
		/// <summary>
		/// GIP view helper: each row is a group i/j pair, and each value is read and written under
		/// both names.
		/// </summary>
		public class UnifacGIPGridUtil
		{
			public C1FlexGrid dataGridCtl;
			private string bankType;
			private string bankName;
			public void setDetails(string bankType, string bankName)
			{
				this.bankType = bankType;
				this.bankName = bankName;
			}

			/// <summary>
			/// Fetches each pair separately, with group i as key and group j in a one-element
			/// array, and collects the results in list order. The rows follow the same layout as
			/// the subgroup view. Example: 2 pairs give 4 rows, with the names written into columns
			/// 0 and 1 of rows 2 and 3 before row 1 is removed.
			/// </summary>
			public void DisplayData(ArrayList groupi, ArrayList groupj)
			{
				dataGridCtl.Rows.Count = 1;
				dataGridCtl.Cols.Count = 1;
				if (groupi.Count == 0)
				{
					return;
				}
				dataGridCtl.Rows.Count = groupi.Count + 2;
				LMDataAccess lmDataAccess = LMDataAccess.instance();
				ArrayList binaryDatasFrmDB = new ArrayList();
				string[] groupNameArray = new string[1];
				for (int i = 0; i < groupi.Count; i++)
				{
					groupNameArray[0] = groupj[i].ToString();
					object binaryIn;
					lmDataAccess.getBinaryData(bankName, bankType, groupi[i].ToString(), groupNameArray, out binaryIn);
					binaryDatasFrmDB.Add(binaryIn);
				}

				C1FlexGridCellStyle style_fgc = new C1FlexGridCellStyle(dataGridCtl);
				BinaryBankUtil.displayUnifacGrid(lmDataAccess, dataGridCtl, bankType, binaryDatasFrmDB, style_fgc, new ArrayList(), new ToolTip(), new _DPVUOMEvents_UnitChangedEventHandler(this.l_uom_UnitChanged), false, bankName, UNIFACDATATAB_VIEW.GIP);
				for (int i = 0; i < groupi.Count; i++)
				{
					dataGridCtl[i + 2, 0] = groupi[i];
					dataGridCtl[i + 2, 1] = groupj[i];
				}
				dataGridCtl.Rows.Remove(1);
				dataGridCtl.Cols[0].AllowEditing = false;
				dataGridCtl.Cols[1].AllowEditing = false;
			}
			private void l_uom_UnitChanged(object sender, AxPVUOMLib._DPVUOMEvents_UnitChangedEvent e)
			{
			}

			/// <summary>
			/// Works like the subgroup handler, except that the row keys come from columns 0 and 1.
			/// Only DOUBLE values are written back, using the column header's name, size and index.
			/// </summary>
			public void dataGridCtl_AfterEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
			{
				C1FlexGridCellStyle fgcs = new C1FlexGridCellStyle(dataGridCtl);
				int rowNum = e.Row;
				int colNum = e.Col;
				object[] fgcsTagData = (object[])fgcs.getTagData(0, colNum);
				C1.Win.C1FlexGrid.CellRange rng = dataGridCtl.GetCellRange(rowNum, colNum);
				object gridVlue = rng.Data;

				object colorCode = null;
				string dataValidnActualFileLoc = TDMMainForm.actualFileLocation;
				string[] tempTagData = new string[1];

				try
				{
					int datasize = (int)fgcsTagData[3];
					string groupi = dataGridCtl[rowNum, 0].ToString();
					string groupj = dataGridCtl[rowNum, 1].ToString();
					double doubleData;
					string libLocation = "";
					string dbName = fgcsTagData[0].ToString();
					int index = (short)fgcsTagData[4];
					boolError = false;
					tempTagData[0] = gridVlue.ToString();

					fgcs.setTagData(rowNum, colNum, tempTagData);

					// As in the other views, only a styled STRING cell skips validation.
					if (dataGridCtl.GetCellRange(rowNum, colNum).Style == null ||
						(dataGridCtl.GetCellRange(rowNum, colNum).Style != null &&
						(TDMAccess.DataBankInfo.e_dataType)fgcsTagData[2] != TDMAccess.DataBankInfo.e_dataType.DATATYPE_STRING))
						// To avoid range check validation for STRING data type in FakeUnifacGroupStructure Library - Bug#779380 (When changing group order)
						boolError = TDMMainForm.dataValidn.isErrorDataInGrid(bankType, fgcsTagData[0].ToString(), gridVlue.ToString(), out indexBreak, out message, colNum, fgcs);

					if (boolError)
					{
						MessageBox.Show(message, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
						fgcs.setCellStyle(rowNum, colNum, 2, colourList[2]);
						return;
					}
					switch ((TDMAccess.DataBankInfo.e_dataType)fgcsTagData[2])
					{
						case TDMAccess.DataBankInfo.e_dataType.DATATYPE_DOUBLE:
							if (Double.TryParse(dataGridCtl[rowNum, colNum].ToString().Trim(), out doubleData))
								LMDataAccess.instance().setBinaryData(libLocation, bankName, bankType, groupi, groupj, dbName, datasize, index, doubleData);
							break;
					}

					TDMMainForm.dataValidn.setBinaryColorCode(dataValidnActualFileLoc, "", bankName,
																	bankType, groupi, groupj,
																	dataGridCtl, rowNum, colNum,
																	indexBreak, out colorCode, colourList);

				}
				catch (Exception ex)
				{
					// Cast or access failures are reported in a message box instead of being
					// rethrown.
					MessageBox.Show(ex.Message, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}

		}
        
		#endregion

	}

}
