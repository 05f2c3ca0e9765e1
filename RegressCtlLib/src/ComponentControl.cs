/*
 * A WinForms control for picking components from a data bank into an ordered list of selected
 * components for one case. loadList fills the left list through LMDataAccess and keeps the full
 * name, alias and formula of each component in three parallel arrays. The filter boxes and column
 * sorting rebuild or reorder that list from those arrays. Add and Remove copy aliases into the
 * right list and mirror them in the SelectedComponents singleton, and the move buttons reorder the
 * right list and set isReOrdered. OK saves the aliases through RGDataAccess, sends any new order,
 * and appends the singleton's entries to a scratch file that the tooltip handler reads back.
 * loadData(cmps) must run before OK or checkForModifiedData, because both read rgComponents.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using TDMAccess;
using System.IO;
using C1.Win.C1FlexGrid;

namespace RegressCtlLib
{
	/// <summary>
	/// Summary description for ComponentControl.
	/// </summary>
	public class ComponentControl : System.Windows.Forms.UserControl
	{
		#region "GUI Controls"

		#region "Component Controls (Variables)"

		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.GroupBox groupBox3;
		public System.Windows.Forms.Label	lblSelectedBank;
		public System.Windows.Forms.ListView compFromDbView1;
		private System.Windows.Forms.Button btnRemoveCaseComp;
		private System.Windows.Forms.Button btnAddCaseComp;
		public System.Windows.Forms.ListView compViewSelected;											
		public System.Windows.Forms.Label	lblCaseName;

		/// <summary>
		/// Set as an out value by loadList, and reset to null before each load.
		/// </summary>
		private System.Collections.ArrayList componentType = null;
		private System.Collections.ArrayList systemCompId = null;

		/// <summary>
		/// compNames, alias and formula are parallel arrays. Index i in each describes the same
		/// component. They are null until loadList runs, and processFilter rebuilds the left list
		/// from them.
		/// </summary>
		private string[] compNames;
		private string[] alias;
		private string[] formula;

		/// <summary>
		/// Each value is cast to int and passed to swapElements(ListViewItem[], int) to choose
		/// where the moved block goes.
		/// </summary>
		public enum NAVIGATION	{TOP,UP,DOWN,BOTTOM};

		private System.Windows.Forms.Button btnTop;
		private System.Windows.Forms.Button btnUp;
		private System.Windows.Forms.Button btnDown;											// Added for Ordering		
		private System.Windows.Forms.Button btnBottom;

		/// <summary>
		/// The case being edited. It is set by loadData(cmps) and replaced in part by OK or by a
		/// confirmed checkForModifiedData.
		/// </summary>
		private RegressComponents	rgComponents;

		/// <summary>
		/// Set by every move button that actually moves items, and read and cleared by
		/// checkForOrder.
		/// </summary>
		private bool isReOrdered = false;
		/// <summary>
		/// -1 means the left list is unsorted; otherwise it holds the index of the column sorted
		/// last. ColumnClick uses it to decide whether a click toggles the sort direction.
		/// </summary>
		private int lastSortColumn = -1;
		private System.Windows.Forms.TextBox compFilt;
		private System.Windows.Forms.TextBox aliasFilt;
		private System.Windows.Forms.TextBox formuFilt;
		private System.Windows.Forms.GroupBox filterGrpBox;
		private System.Windows.Forms.CheckBox caseCheck;

		//Changes for BugZilla No : 4113
		SelectedComponents selectedComps = SelectedComponents.getInstance();
		/// <summary>
		/// Only written in this code, by loadList, with the bank being shown.
		/// </summary>
		private SystemDataBankArgs dataBankInfo = new SystemDataBankArgs();
		//Ends for BugZilla No : 4113

		private System.Windows.Forms.ToolTip proTip;

		#endregion 

		#region Designer generated code

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnReset;

		/// <summary>
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent()
		{
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.filterGrpBox = new System.Windows.Forms.GroupBox();
			this.caseCheck = new System.Windows.Forms.CheckBox();
			this.formuFilt = new System.Windows.Forms.TextBox();
			this.aliasFilt = new System.Windows.Forms.TextBox();
			this.compFilt = new System.Windows.Forms.TextBox();
			this.btnBottom = new System.Windows.Forms.Button();
			this.btnDown = new System.Windows.Forms.Button();
			this.btnUp = new System.Windows.Forms.Button();
			this.btnTop = new System.Windows.Forms.Button();
			this.lblCaseName = new System.Windows.Forms.Label();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.btnReset = new System.Windows.Forms.Button();
			this.btnOk = new System.Windows.Forms.Button();
			this.lblSelectedBank = new System.Windows.Forms.Label();
			this.btnRemoveCaseComp = new System.Windows.Forms.Button();
			this.compViewSelected = new System.Windows.Forms.ListView();
			this.compFromDbView1 = new System.Windows.Forms.ListView();
			this.btnAddCaseComp = new System.Windows.Forms.Button();
			this.label6 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.groupBox2.SuspendLayout();
			this.filterGrpBox.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.filterGrpBox);
			this.groupBox2.Controls.Add(this.btnBottom);
			this.groupBox2.Controls.Add(this.btnDown);
			this.groupBox2.Controls.Add(this.btnUp);
			this.groupBox2.Controls.Add(this.btnTop);
			this.groupBox2.Controls.Add(this.lblCaseName);
			this.groupBox2.Controls.Add(this.groupBox3);
			this.groupBox2.Controls.Add(this.lblSelectedBank);
			this.groupBox2.Controls.Add(this.btnRemoveCaseComp);
			this.groupBox2.Controls.Add(this.compViewSelected);
			this.groupBox2.Controls.Add(this.compFromDbView1);
			this.groupBox2.Controls.Add(this.btnAddCaseComp);
			this.groupBox2.Controls.Add(this.label6);
			this.groupBox2.Controls.Add(this.label7);
			this.groupBox2.Location = new System.Drawing.Point(5, 0);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(553, 544);
			this.groupBox2.TabIndex = 3;
			this.groupBox2.TabStop = false;
			// 
			// filterGrpBox
			// 
			this.filterGrpBox.Controls.Add(this.caseCheck);
			this.filterGrpBox.Controls.Add(this.formuFilt);
			this.filterGrpBox.Controls.Add(this.aliasFilt);
			this.filterGrpBox.Controls.Add(this.compFilt);
			this.filterGrpBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.filterGrpBox.Location = new System.Drawing.Point(16, 104);
			this.filterGrpBox.Name = "filterGrpBox";
			this.filterGrpBox.Size = new System.Drawing.Size(232, 72);
			this.filterGrpBox.TabIndex = 63;
			this.filterGrpBox.TabStop = false;
			this.filterGrpBox.Text = "Filter";
			// 
			// caseCheck
			// 
			this.caseCheck.Location = new System.Drawing.Point(16, 40);
			this.caseCheck.Name = "caseCheck";
			this.caseCheck.TabIndex = 3;
			this.caseCheck.Text = "Case Sensitive";
			this.caseCheck.CheckedChanged += new System.EventHandler(this.caseCheck_CheckedChanged);
			// 
			// formuFilt
			// 
			this.formuFilt.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.formuFilt.Location = new System.Drawing.Point(152, 16);
			this.formuFilt.Name = "formuFilt";
			this.formuFilt.Size = new System.Drawing.Size(72, 20);
			this.formuFilt.TabIndex = 2;
			this.formuFilt.Text = "";
			this.formuFilt.TextChanged += new System.EventHandler(this.formuFilt_TextChanged);
			// 
			// aliasFilt
			// 
			this.aliasFilt.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.aliasFilt.Location = new System.Drawing.Point(80, 16);
			this.aliasFilt.Name = "aliasFilt";
			this.aliasFilt.Size = new System.Drawing.Size(72, 20);
			this.aliasFilt.TabIndex = 1;
			this.aliasFilt.Text = "";
			this.aliasFilt.TextChanged += new System.EventHandler(this.aliasFilt_TextChanged);
			// 
			// compFilt
			// 
			this.compFilt.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.compFilt.Location = new System.Drawing.Point(8, 16);
			this.compFilt.Name = "compFilt";
			this.compFilt.Size = new System.Drawing.Size(72, 20);
			this.compFilt.TabIndex = 0;
			this.compFilt.Text = "";
			this.compFilt.TextChanged += new System.EventHandler(this.compFilt_TextChanged);
			// 
			// btnBottom
			// 
			this.btnBottom.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnBottom.Location = new System.Drawing.Point(464, 360);
			this.btnBottom.Name = "btnBottom";
			this.btnBottom.Size = new System.Drawing.Size(63, 28);
			this.btnBottom.TabIndex = 62;
			this.btnBottom.Text = "Bottom";
			this.btnBottom.Click += new System.EventHandler(this.btnBottom_Click);
			// 
			// btnDown
			// 
			this.btnDown.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnDown.Location = new System.Drawing.Point(464, 320);
			this.btnDown.Name = "btnDown";
			this.btnDown.Size = new System.Drawing.Size(63, 28);
			this.btnDown.TabIndex = 61;
			this.btnDown.Text = "Down";
			this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
			// 
			// btnUp
			// 
			this.btnUp.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnUp.Location = new System.Drawing.Point(464, 280);
			this.btnUp.Name = "btnUp";
			this.btnUp.Size = new System.Drawing.Size(63, 28);
			this.btnUp.TabIndex = 60;
			this.btnUp.Text = "Up";
			this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
			// 
			// btnTop
			// 
			this.btnTop.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnTop.Location = new System.Drawing.Point(464, 240);
			this.btnTop.Name = "btnTop";
			this.btnTop.Size = new System.Drawing.Size(63, 28);
			this.btnTop.TabIndex = 59;
			this.btnTop.Text = "Top ";
			this.btnTop.Click += new System.EventHandler(this.btnTop_Click);
			// 
			// lblCaseName
			// 
			this.lblCaseName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblCaseName.Location = new System.Drawing.Point(24, 24);
			this.lblCaseName.Name = "lblCaseName";
			this.lblCaseName.Size = new System.Drawing.Size(106, 16);
			this.lblCaseName.TabIndex = 58;
			this.lblCaseName.Text = "Case - VLE Test";
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.btnReset);
			this.groupBox3.Controls.Add(this.btnOk);
			this.groupBox3.Location = new System.Drawing.Point(192, 480);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(168, 48);
			this.groupBox3.TabIndex = 57;
			this.groupBox3.TabStop = false;
			// 
			// btnReset
			// 
			this.btnReset.Location = new System.Drawing.Point(88, 11);
			this.btnReset.Name = "btnReset";
			this.btnReset.Size = new System.Drawing.Size(63, 28);
			this.btnReset.TabIndex = 1;
			this.btnReset.Text = "Reset";
			this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
			// 
			// btnOk
			// 
			this.btnOk.Location = new System.Drawing.Point(16, 11);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(57, 28);
			this.btnOk.TabIndex = 0;
			this.btnOk.Text = "OK";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// lblSelectedBank
			// 
			this.lblSelectedBank.Location = new System.Drawing.Point(24, 56);
			this.lblSelectedBank.Name = "lblSelectedBank";
			this.lblSelectedBank.Size = new System.Drawing.Size(384, 16);
			this.lblSelectedBank.TabIndex = 50;
			// 
			// btnRemoveCaseComp
			// 
			this.btnRemoveCaseComp.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnRemoveCaseComp.Location = new System.Drawing.Point(256, 320);
			this.btnRemoveCaseComp.Name = "btnRemoveCaseComp";
			this.btnRemoveCaseComp.Size = new System.Drawing.Size(63, 28);
			this.btnRemoveCaseComp.TabIndex = 49;
			this.btnRemoveCaseComp.Text = "Remove";
			this.btnRemoveCaseComp.Click += new System.EventHandler(this.btnRemoveCaseComp_Click);
			// 
			// compViewSelected
			// 
			this.compViewSelected.AutoArrange = false;
			this.compViewSelected.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.compViewSelected.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.compViewSelected.FullRowSelect = true;
			this.compViewSelected.GridLines = true;
			this.compViewSelected.Location = new System.Drawing.Point(328, 184);
			this.compViewSelected.Name = "compViewSelected";
			this.compViewSelected.Size = new System.Drawing.Size(128, 280);
			this.compViewSelected.TabIndex = 44;
			this.compViewSelected.View = System.Windows.Forms.View.Details;
			this.compViewSelected.MouseMove += new System.Windows.Forms.MouseEventHandler(this.compViewSelected_MouseMove);
			// 
			// compFromDbView1
			// 
			this.compFromDbView1.AutoArrange = false;
			this.compFromDbView1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.compFromDbView1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.compFromDbView1.FullRowSelect = true;
			this.compFromDbView1.GridLines = true;
			this.compFromDbView1.Location = new System.Drawing.Point(16, 184);
			this.compFromDbView1.Name = "compFromDbView1";
			this.compFromDbView1.Size = new System.Drawing.Size(232, 280);
			this.compFromDbView1.TabIndex = 43;
			this.compFromDbView1.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.compFromDbView1_ColumnClick);
			// 
			// btnAddCaseComp
			// 
			this.btnAddCaseComp.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnAddCaseComp.Location = new System.Drawing.Point(256, 280);
			this.btnAddCaseComp.Name = "btnAddCaseComp";
			this.btnAddCaseComp.Size = new System.Drawing.Size(63, 28);
			this.btnAddCaseComp.TabIndex = 42;
			this.btnAddCaseComp.Text = "Add >>";
			this.btnAddCaseComp.Click += new System.EventHandler(this.btnAddCaseComp_Click);
			// 
			// label6
			// 
			this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label6.Location = new System.Drawing.Point(328, 160);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(120, 19);
			this.label6.TabIndex = 40;
			this.label6.Text = "Selected Components";
			// 
			// label7
			// 
			this.label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label7.Location = new System.Drawing.Point(24, 80);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(172, 19);
			this.label7.TabIndex = 39;
			this.label7.Text = "Components Available ";
			// 
			// ComponentControl
			// 
			this.Controls.Add(this.groupBox2);
			this.Name = "ComponentControl";
			this.Size = new System.Drawing.Size(568, 544);
			this.groupBox2.ResumeLayout(false);
			this.filterGrpBox.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		#region "Constructor"

		/// <summary>
		/// Creates the control and sets up the columns of both ListViews.
		/// </summary>
		public ComponentControl()
		{
			InitializeComponent();

			compFromDbView1.View = System.Windows.Forms.View.Details;
			// Integer division splits the list width into three equal columns, for example 232 / 3
			// = 77 pixels each.
			int columnWidth = compFromDbView1.Width / 3;

			System.Windows.Forms.ColumnHeader fullNameHeader = new System.Windows.Forms.ColumnHeader();
			fullNameHeader.Text = "Full Name";
			fullNameHeader.Width = columnWidth;
			compFromDbView1.Columns.Add(fullNameHeader);

			System.Windows.Forms.ColumnHeader aliasHeader = new System.Windows.Forms.ColumnHeader();
			aliasHeader.Text = "Alias";
			aliasHeader.Width = columnWidth;
			compFromDbView1.Columns.Add(aliasHeader);

			System.Windows.Forms.ColumnHeader formulaHeader = new System.Windows.Forms.ColumnHeader();
			formulaHeader.Text = "Formula";
			formulaHeader.Width = columnWidth;
			compFromDbView1.Columns.Add(formulaHeader);

			compViewSelected.View = System.Windows.Forms.View.Details;
			System.Windows.Forms.ColumnHeader selectedAliasHeader = new System.Windows.Forms.ColumnHeader();
			selectedAliasHeader.Text = "Alias";
			// The selected list shows only the alias, so its single column takes the full width.
			selectedAliasHeader.Width = compViewSelected.Width;
			compViewSelected.Columns.Add(selectedAliasHeader);

			proTip = new System.Windows.Forms.ToolTip();
			// Tooltips for the selected list appear after one second of hovering.
			proTip.InitialDelay = 1000;
		}

		#endregion

		#region "Dispose resources"

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion

		#endregion

		#region "Event Handlers for Component Controls"

		/// <summary>
		/// Adds the selected component into the list of components to be calculated.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnAddCaseComp_Click (object sender, System.EventArgs e)
		{
			if (compFromDbView1.SelectedItems.Count > 0)
			{
				foreach (ListViewItem lvi in compFromDbView1.SelectedItems)
				{
					// The selected list holds only aliases, so a duplicate is found by comparing
					// the candidate's alias (subitem 1) with each row's text.
					foreach (ListViewItem tt in compViewSelected.Items)
					{
						if (tt.Text.Equals(lvi.SubItems[1].Text))
						{
							MessageBox.Show(this, "Cann't add component : "+lvi.SubItems[0].Text+".\nAlready exists among the selected components", "Duplicate Component", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
							// The whole add stops at the first duplicate. Items processed earlier
							// in this loop stay added, and the left selection is not cleared.
							return;
						}
					}
							
					// Only the alias goes into the view. The full name and formula are kept in
					// selectedComps for tooltips and the scratch file.
					compViewSelected.Items.Add(new ListViewItem(lvi.SubItems[1].Text));
					
					//Changes for BugZilla No : 4113
					if(selectedComps != null)
					{
						selectedComps.add(lvi.SubItems[0].Text, lvi.SubItems[1].Text, lvi.SubItems[2].Text);
					}
					//Ends for BugZilla No : 4113
					
				}
				compFromDbView1.SelectedItems.Clear();
			}
		}


		/// <summary>
		/// Removes the selected component from the list of components to be calculated
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnRemoveCaseComp_Click (object sender, System.EventArgs e)
		{
			if (compViewSelected.SelectedItems.Count > 0)
			{
				foreach (ListViewItem lvi in compViewSelected.SelectedItems)
				{
					// The alias is read before the row is removed so that the matching entry can
					// also be dropped from selectedComps.
					String compName = lvi.Text;
					compViewSelected.Items.Remove (lvi);

					//Changes for BugZilla No : 4113
					if(selectedComps!=null)selectedComps.remove(compName);
					//Ends for BugZilla No : 4113
				}
			}

		}

		/// <summary>
		/// Store the selected components into the current case.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnOk_Click(object sender, System.EventArgs e)
		{
			RGDataAccess data = RGDataAccess.getInstance();
			ArrayList al = new ArrayList();
			int noOfItems = compViewSelected.Items.Count;
			// The components are rebuilt from the view with only the alias set. Name and formula
			// are empty because the view holds nothing else.
			RegressComponent[] comps = new RegressComponent[noOfItems];
		
			for (int i=0; i<noOfItems; i++)
			{
				ListViewItem lvi = compViewSelected.Items[i];
				comps[i] = new RegressComponent("", lvi.Text, "");
				// al lists the aliases in the order they are displayed, and that order is what
				// gets stored.
				al.Insert (i, lvi.Text);
			}
			
			// If the database add fails, nothing in memory changes and the scratch file is not
			// written.
			if (data.addComponents (rgComponents.CaseId, al))
			{
				// The order is sent only when a move button was used since the last save.
				checkForOrder (al);

				// The in-memory case now matches the view, so a later checkForModifiedData finds
				// no change.
				rgComponents.Components = comps;

				//saving components into scratch file
				saveCompsToScratch();
			}
			else
			{
				MessageBox.Show (this, "Error in adding selected components to the Regress Case",
					"Error in Components Addition", MessageBoxButtons.OK, MessageBoxIcon.Error); 
			}
		}


		/// <summary>
		/// Remove the already added selected components and assign the components stored in the
		/// memory.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnReset_Click(object sender, System.EventArgs e)
		{
			// The view is cleared first because loadData() appends rows. It then shows the last
			// saved components, which undoes unsaved adds, removes and moves in the view.
			compViewSelected.Items.Clear();
			loadData();
		}


		#region "Load/Clear the Components of Selected Bank in the ListView"

		/// <summary>
		/// Load the Components of Selected Bank in the ListView
		/// </summary>
		/// <param name="isSystem"></param>
		/// <param name="libraryPath"></param>
		/// <param name="databank"></param>
		/// <param name="dbtype"></param>
		/// <returns></returns>
		public bool loadList (bool allAlias,bool isSystem, String libraryPath,
			String databank, String dbtype)
		{
			//Changes for BugZilla No : 4113
			if(dataBankInfo!=null)
			{
				// Records the bank being loaded in dataBankInfo.
				dataBankInfo.DataBank = databank;
				dataBankInfo.DbType = dbtype;
				dataBankInfo.LibraryPath = libraryPath;
			}
			//Ends for BugZilla No : 4113

			if (isSystem)
				lblSelectedBank.Text = "Selected Bank -- System::" + databank;
			else
			{
				// The bank label comes from the file name without its extension. For example, a
				// path ending in "\MyBank.lib" gives "MyBank". The path must contain a dot after
				// its last backslash, or the second Substring throws.
				string bankName = libraryPath.Substring(libraryPath.LastIndexOf("\\")+1);
				bankName = bankName.Substring(0,bankName.LastIndexOf("."));
				lblSelectedBank.Text = "Selected Bank -- " + bankName + "::" + databank;
			}

			
			LMDataAccess dataAccess;
			try
			{
				string fPath = "";
				int refType = 0;
				int nc = 0;
				// The arguments are passed by value, so nothing this call produces through them is
				// read back here.
				LMDataAccess.tryOpenLibFile(libraryPath, fPath, refType, nc);
				
				dataAccess = LMDataAccess.instance();
				
				// A null instance is reported to the user and turned into an exception, so the
				// code below always has a data access object.
				if(dataAccess == null)
				{
					MessageBox.Show("DataAcess NULL");
					throw new System.Exception("INSTANCE NULL");
				}
			}
			catch(System.Exception e1)
			{
				MessageBox.Show("DataAcess Exception " + e1.Message);
				// After the message, the exception goes to the caller. The list has not been
				// touched yet at this point.
				throw e1;
			}
			
			compFromDbView1.BeginUpdate();
			// Any earlier sort is removed and the header arrows reset, so the new bank's items
			// appear in source order.
			if ((lastSortColumn != -1))  
			{   
				// Remove any sorting     
				compFromDbView1.Sorting = System.Windows.Forms.SortOrder.None; 
				compFromDbView1.ListViewItemSorter = null;
				compFromDbView1.Columns[0].Text = "Full Name";
				compFromDbView1.Columns[1].Text = "Alias";
				compFromDbView1.Columns[2].Text = "Formula";
				lastSortColumn = -1;      
			}
			compFromDbView1.Items.Clear();

			System.Collections.ArrayList arlComps = null;
			System.Collections.ArrayList arlAlias = null;
			System.Collections.ArrayList arlFormuls = null;
			// Cleared so that values from the previous bank do not remain if the load call fails.
			componentType = null;
			systemCompId = null;

			int deadlockSimulation=-1;
			// System banks use the cached lookup and all other banks use getComponents. Both fill
			// the same out lists.
			if (isSystem)
			{
				arlComps = dataAccess.getCachedComponents (databank, databank, dbtype, allAlias, libraryPath, out arlAlias, out arlFormuls, out componentType, out systemCompId, out deadlockSimulation);
			}
			else
			{
				arlComps = dataAccess.getComponents (databank, databank, dbtype, allAlias, libraryPath, out arlAlias, out arlFormuls, out componentType, out systemCompId, out deadlockSimulation);
			}

			// The arrays are sized from the component list, so the alias and formula lists must be
			// at least as long.
			compNames = new string[arlComps.Count];
			alias = new string[arlComps.Count];
			formula = new string[arlComps.Count];
			for(int i=0;i<arlComps.Count;i++)
			{
				compNames[i] = arlComps[i].ToString();
				alias[i] = arlAlias[i].ToString();
				formula[i] = arlFormuls[i].ToString();
			}

			ListViewItem[] lvi;
			lvi = new ListViewItem[compNames.Length];
			for (int i=0; i<compNames.Length; i++)
			{
				string[] strs = new string[] {compNames[i], alias[i], formula[i]};
				lvi[i] = new ListViewItem(strs);
			}
			compFromDbView1.Items.AddRange(lvi);

			// Reapplies whatever filter text is still in a box to the newly loaded list.
			applyDummyFilter();
			
			compFromDbView1.Refresh();
			compFromDbView1.EndUpdate();
			// The lists are emptied only after their values have been copied into the arrays.
			arlComps.Clear();
			arlComps = null;
			arlAlias.Clear();
			arlAlias = null;
			arlFormuls.Clear();
			arlFormuls = null;
			// Returns only true here; every failure surfaces as an exception instead.
			return true;
		}


		/// <summary>
		/// Clear the ListView containing names of Given set of Components
		/// </summary>
		public void clearList()
		{
			lblSelectedBank.Text = "";
			compFromDbView1.Items.Clear();
		}
		
		#endregion


		/// <summary>
		/// check for any modification in the set of Selected Components in the current Case.
		/// </summary>	
		public void checkForModifiedData()
		{
			// The current view is rebuilt the same way as in btnOk_Click, so the comparison below
			// sees aliases only.
			int noOfItems = compViewSelected.Items.Count;
			RegressComponent[] comps = new RegressComponent[noOfItems];
			ArrayList al = new ArrayList();

			for (int i=0; i<noOfItems; i++)
			{
				ListViewItem lvi = compViewSelected.Items[i];
				comps[i] = new RegressComponent("", lvi.Text, "");
				al.Insert (i, lvi.Text);
			}
			// The copy keeps the case id and name so that only the component list can differ. What
			// counts as a difference depends on RegressComponents.Equals.
			RegressComponents rc = new RegressComponents(rgComponents.CaseId, rgComponents.CaseNm, comps);

			if (!rc.Equals(rgComponents))
			{
				// Yes saves through the same path as OK, but does not write the scratch file or
				// clear selectedComps.
				if (MessageBox.Show(this, "The Components selection has been modified.\nDo you want to save the selection?\n", "Component Selection Modified", 
					MessageBoxButtons.YesNo, MessageBoxIcon.Question).Equals(DialogResult.Yes))
				{
					RGDataAccess data = RGDataAccess.getInstance();
					if (data.addComponents(rgComponents.CaseId, al))
					{
						checkForOrder(al);

						rgComponents.Components = comps;
					}
					else
					{
						MessageBox.Show (this, "Error in adding selected components to the Regress Case",
							"Error in Components Addition", MessageBoxButtons.OK, MessageBoxIcon.Error); 
					}
				}
			}
		}


		#region "Order Change Methods for the Selected Components"

		/// <summary>
		/// Reorder the selected Components
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnTop_Click(object sender, System.EventArgs e)
		{
			if(compViewSelected.SelectedIndices.Count>0)
			{
				// If the first selected row is already at the top, nothing moves. Focus returns to
				// the list with no row showing the focus rectangle.
				if(compViewSelected.SelectedIndices[0] == 0)
				{
					compViewSelected.Focus();
					foreach (ListViewItem lvi in compViewSelected.Items)
					{
						if(lvi.Focused)lvi.Focused = false;
					}
					return;
				}
				else
				{
					// The selected rows are collected in index order, so the block keeps its
					// internal order when it is reinserted.
					ListViewItem[] selectedItems = new ListViewItem[compViewSelected.SelectedItems.Count];
					for(int i=0;i<compViewSelected.SelectedIndices.Count;i++)
					{
						int index = compViewSelected.SelectedIndices[i];
						selectedItems[i] = compViewSelected.Items[index];
					}

					// Top, for example: selecting C in [A,B,C] gives [C,A,B].
					swapElements(selectedItems, (int)NAVIGATION.TOP);
					isReOrdered = true;
				}

			}
		}

		/// <summary>
		/// Reorder the selected Components
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnBottom_Click(object sender, System.EventArgs e)
		{
			if(compViewSelected.SelectedIndices.Count>0)
			{
				// The last selected index is compared with the last row's index, which is Count -
				// 1. If the bottom row is selected, nothing moves. This guard also ensures BOTTOM
				// in swapElements always leaves at least one unselected row.
				if(compViewSelected.SelectedIndices[compViewSelected.SelectedIndices.Count-1] == 
					compViewSelected.Items[compViewSelected.Items.Count-1].Index)
				{
					compViewSelected.Focus();
					foreach (ListViewItem lvi in compViewSelected.Items)
					{
						if(lvi.Focused)lvi.Focused = false;
					}
					return;
				}
				else
				{
					ListViewItem[] selectedItems = new ListViewItem[compViewSelected.SelectedItems.Count];
					for(int i=0;i<compViewSelected.SelectedIndices.Count;i++)
					{
						int index = compViewSelected.SelectedIndices[i];
						selectedItems[i] = compViewSelected.Items[index];
					}
					
					swapElements(selectedItems, (int)NAVIGATION.BOTTOM);
					isReOrdered = true;
				}

			}

		}

		/// <summary>
		/// Reorder the selected Components
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnUp_Click(object sender, System.EventArgs e)
		{
			if(compViewSelected.SelectedIndices.Count>0)
			{
				// With the first selected row at index 0, Up does nothing except return focus to
				// the list.
				if(compViewSelected.SelectedIndices[0] == 0)
				{
					compViewSelected.Focus();
				}
				else
				{
					ListViewItem[] selectedItems = new ListViewItem[compViewSelected.SelectedItems.Count];
					for(int i=0;i<compViewSelected.SelectedIndices.Count;i++)
					{
						int index = compViewSelected.SelectedIndices[i];
						// Because index 0 was excluded above, this check passes for every
						// collected index.
						if(index>0)
						{
							selectedItems[i] = compViewSelected.Items[index];
						}
					}
					// The rows above the block shift down by one, as traced in swapElements.
					swapElements (selectedItems, (int)NAVIGATION.UP);
					isReOrdered = true;
				}
				
			}

		}


		/// <summary>
		/// Reorder the selected Components
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnDown_Click(object sender, System.EventArgs e)
		{
			if(compViewSelected.SelectedIndices.Count>0)
			{
				// If the last row is selected, the block cannot go lower, so nothing moves.
				if(compViewSelected.SelectedIndices[compViewSelected.SelectedIndices.Count-1] == 
					compViewSelected.Items[compViewSelected.Items.Count-1].Index)
				{
					compViewSelected.Focus();
					foreach (ListViewItem lvi in compViewSelected.Items)
					{
						if(lvi.Focused)lvi.Focused = false;
					}
					return;
				}
				else
				{
					ListViewItem[] selectedItems = new ListViewItem[compViewSelected.SelectedItems.Count];
					for(int i=0;i<compViewSelected.SelectedIndices.Count;i++)
					{
						int index = compViewSelected.SelectedIndices[i];
						selectedItems[i] = compViewSelected.Items[index];
					}
					// Down moves the whole block one row lower, as traced in swapElements.
					swapElements(selectedItems, (int)NAVIGATION.DOWN);
					isReOrdered = true;
				}

			}		
		}

		/// <summary>
		/// Swap the selected component with the Component selected index specified.
		/// </summary>
		/// <param name="idx">ListView Index for the component</param>
		private void swapElements(int idx)
		{
			// Exchanges row idx with the row above it, so idx must be at least 1. For [A,B,C] and
			// idx 2: C is removed at 2, then B at 1, then C is inserted at 1 and B at 2, giving
			// [A,C,B]. Removing the higher index first keeps idx-1 valid.
			compViewSelected.BeginUpdate();
			
			ListViewItem tempLVI = compViewSelected.Items[idx];
			ListViewItem inTemp = compViewSelected.Items[idx-1];

			compViewSelected.Items.RemoveAt(idx);
			compViewSelected.Items.RemoveAt(idx-1);

			compViewSelected.Items.Insert(idx-1,tempLVI);
			compViewSelected.Items.Insert(idx,inTemp);
			
			compViewSelected.Focus();
			compViewSelected.EndUpdate();
		
		}

		/// <summary>
		/// Swap the components index selected.
		/// </summary>
		/// <param name="selectedItems">array containing components to be moved</param>
		/// <param name="navigation">navigation option</param>
		private void swapElements(ListViewItem[] selectedItems, int navigation)	
		{
			
			// The target index is taken from the first selected row's position before any rows are
			// removed.
			int newIndex = -1;
			compViewSelected.BeginUpdate();

			switch (navigation)
			{

				case (int)NAVIGATION.TOP:
					newIndex = 0;
					break;
				case (int)NAVIGATION.UP:
					// For Up with [A,B,C,D] and C,D selected: newIndex is 1. Removing C and D
					// leaves [A,B], and inserting C at 1 and D at 2 gives [A,C,D,B]. A
					// non-contiguous selection ends up as one contiguous block.
					newIndex = selectedItems[0].Index;
					newIndex--;							
					break;
				case (int)NAVIGATION.DOWN:
					// For DOWN the block is reinserted starting one row below the first selected
					// item's original position, so the block ends one row lower.
					newIndex = selectedItems[0].Index;
					// For Down with [A,B,C,D] and B,C selected: newIndex is 2, [A,D] remains after
					// removal, and the inserts give [A,D,B,C].
					newIndex++;
					break;
				case (int)NAVIGATION.BOTTOM:
					break;
				default :
					break;
			}

			for(int i=0;i<selectedItems.Length;i++)
			{
				compViewSelected.Items.Remove(selectedItems[i]);
			}
			
			// For Bottom, the index is computed after removal and equals the count of remaining
			// rows, so the block is appended at the end.
			if(navigation == (int)NAVIGATION.BOTTOM)
			    newIndex = compViewSelected.Items[compViewSelected.Items.Count-1].Index+1;
			for(int i=0;i<selectedItems.Length;i++)
			{
				compViewSelected.Items.Insert(newIndex,selectedItems[i]);
				newIndex++;
			}

			compViewSelected.Focus(); 
			// Clears the focus rectangle that the reinsertion can leave on a row.
			foreach (ListViewItem lvi in compViewSelected.Items)
			{
				if(lvi.Focused)
					lvi.Focused = false;
			}

			compViewSelected.EndUpdate();

		}


		/// <summary>
		/// Update the changed Order of components to the Database
		/// </summary>
		/// <returns></returns>
		private bool checkForOrder(ArrayList al)
		{
			int retVal = -1;
	
			RGDataAccess data = RGDataAccess.getInstance();

			// The flag is cleared before the call, so a failed reorder is not retried on the next
			// save.
			if(isReOrdered)
			{			
				isReOrdered = false;
				retVal = data.reorderComponents(rgComponents.CaseId,al);
				// A positive result is treated as failure. Otherwise the in-memory case takes the
				// new alias order.
				if(retVal > 0)
				{				
					MessageBox.Show (this, "Error in reordering selected components in the Regress Case",
						"Error in Reordering Components", MessageBoxButtons.OK, MessageBoxIcon.Error); 
				}
				else
					rgComponents.updateComponents(al);
				// Returns true whenever a reorder was attempted, whether or not it succeeded.
				return true;
			}
			return false;
			
		}

		#endregion

		#region "Filter TextBoxes TextChanged"

		/// <summary>
		/// Event handler for TextChanged event of the Component Fullname filter
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void compFilt_TextChanged(object sender, System.EventArgs e)
		{
			TextBox filter = (TextBox)sender;
			// Resetting another box below fires that box's handler with empty text. This guard
			// stops that handler from replacing the current filter with an empty one. Clearing the
			// only non-empty box passes the guard, and processFilter then restores the full list.
			if (compFilt.Text.Equals("") && (!aliasFilt.Text.Equals("") || !formuFilt.Text.Equals("")))
				return;

			// Filters by full name, then clears the other two boxes, so only one filter is active
			// at a time.
			processFilter(filter.Text,0);
			if(!aliasFilt.Text.Equals(""))
			{
				aliasFilt.ResetText();
			}
			if(!formuFilt.Text.Equals(""))
			{
				formuFilt.ResetText();
			}
		}
		
		/// <summary>
		/// Event handler for TextChanged event of the Component Alias filter
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void aliasFilt_TextChanged(object sender, System.EventArgs e)
		{
			// Same guard as for the name filter. Without it, the reset of this box by another
			// handler would overwrite that handler's result.
			TextBox filter = (TextBox)sender;
			if (aliasFilt.Text.Equals("") && (!compFilt.Text.Equals("") || !formuFilt.Text.Equals("")))
				return;

			// Filters by alias, then clears the other two boxes.
			processFilter(filter.Text,1);
			if(!compFilt.Text.Equals(""))
			{
				compFilt.ResetText();
			}
			if(!formuFilt.Text.Equals(""))
			{
				formuFilt.ResetText();
			}
		}
		
		
		/// <summary>
		/// Event handler for TextChanged event of the Component Formula filter
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void formuFilt_TextChanged(object sender, System.EventArgs e)
		{
			TextBox filter = (TextBox)sender;
			// Same guard as the other two filter handlers.
			if (formuFilt.Text.Equals("") && (!compFilt.Text.Equals("") || !aliasFilt.Text.Equals("")))
				return;
			// Filters by formula, then clears the other two boxes.
			processFilter(filter.Text,2);
			if(!compFilt.Text.Equals(""))
			{
				compFilt.ResetText();
			}
			if(!aliasFilt.Text.Equals(""))
			{
				aliasFilt.ResetText();
			}		
		}
		
		#endregion

		#region "Column Header Selection"

		/// <summary>
		/// Event handler for ColumnList ColumnClick event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void compFromDbView1_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			// The first sort and any click on a new column sort ascending. A second click on the
			// same column toggles the direction.
			if(lastSortColumn == -1)
			{
				compFromDbView1.Sorting = System.Windows.Forms.SortOrder.Ascending;
			}
			else if (lastSortColumn == e.Column)
			{
				if (compFromDbView1.Sorting == System.Windows.Forms.SortOrder.Ascending)
				{
					compFromDbView1.Sorting = System.Windows.Forms.SortOrder.Descending;
				}
				else
				{
					compFromDbView1.Sorting = System.Windows.Forms.SortOrder.Ascending;
				}
			}
			else
			{
				compFromDbView1.Sorting = System.Windows.Forms.SortOrder.Ascending;
			}	
					
			// The comparer gets the clicked column and the new direction. Assigning it makes the
			// list re-sort.
			compFromDbView1.ListViewItemSorter = new ListViewItemComparer(e.Column,compFromDbView1.Sorting);

			// The clicked header gets a text arrow, "/\" for descending or "\/" for ascending. The
			// other two headers go back to their plain names.
			if (compFromDbView1.Sorting == System.Windows.Forms.SortOrder.Descending)
			{
				switch (e.Column)
				{
					case 0:
						compFromDbView1.Columns[e.Column].Text = "Full Name /\\";
						compFromDbView1.Columns[1].Text        = "Alias" ;
						compFromDbView1.Columns[2].Text        = "Formula";
						break;
					case 1:
						compFromDbView1.Columns[e.Column].Text = "Alias /\\";
						compFromDbView1.Columns[0].Text        = "Full Name";
						compFromDbView1.Columns[2].Text        = "Formula";
						break;
						
					case 2:
						compFromDbView1.Columns[e.Column].Text = "Formula /\\";
						compFromDbView1.Columns[0].Text        = "Full Name";
						compFromDbView1.Columns[1].Text 	   = "Alias" ;
						break;
				}		
			
			}
			else
			{
				switch (e.Column)
				{
					case 0:
						compFromDbView1.Columns[e.Column].Text = "Full Name \\/";
						compFromDbView1.Columns[1].Text        = "Alias" ;
						compFromDbView1.Columns[2].Text        = "Formula";
						break;
					case 1:
						compFromDbView1.Columns[e.Column].Text = "Alias \\/";
						compFromDbView1.Columns[0].Text        = "Full Name";
						compFromDbView1.Columns[2].Text        = "Formula";
						break;
						
					case 2:
						compFromDbView1.Columns[e.Column].Text = "Formula \\/";
						compFromDbView1.Columns[0].Text        = "Full Name";
						compFromDbView1.Columns[1].Text 	   = "Alias" ;
						break;
				}			
			}
			// Remembered so that the next click on the same column can toggle the direction.
			lastSortColumn = e.Column;
		}


		/// <summary>
		/// Handler for mouse movement over items in any ListView control
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void compViewSelected_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// The row is found from the current cursor position converted to list coordinates.
			System.Drawing.Point sPoint = compViewSelected.PointToClient(Control.MousePosition);
			ListViewItem lItem = compViewSelected.GetItemAt(sPoint.X,sPoint.Y);

			// Hovering where there is no row removes any tooltip.
			if (lItem == null)
			{
				if(proTip.GetToolTip(compViewSelected)!=null)
				{
					proTip.RemoveAll();
				}
				return;
			}

			string sName = lItem.Text;

			string toolTipText = null;

			if(selectedComps!= null)
			{
				// Components added since the last save are found in selectedComps, which maps an
				// alias to its full name.
				toolTipText = selectedComps.getName(sName);
			}

			if(toolTipText == null)
			{
				// Otherwise the lookup falls back to the scratch file written by
				// saveCompsToScratch.
				string tempFilePath = TDMInstallInfo.GetInstance().USER_APP_FOLDER_PATH + "\\Data\\scratchFile.txt";
				
				if(File.Exists(tempFilePath))
				{
					StreamReader reader = File.OpenText(tempFilePath);
					string fileContents = reader.ReadToEnd();

					char[] entryDelimiter = {'\n'};
					char[] fieldDelimiter = {'|'};
					
					string[] comps = fileContents.Split(entryDelimiter);

					for(int i=0;i<comps.Length;i++)
					{
						string comp = comps[i];
						if(!comp.Equals(""))
						{
							string[] props = comp.Split(fieldDelimiter);
							// Only lines with exactly three '|' fields are read. The second field
							// is the alias, which is trimmed before comparing with the row text,
							// and the first field becomes the tooltip.
							if(props.Length == 3)
							{
								string aliasName = props[1];
								if(aliasName.Trim().Equals(sName))
								{
									toolTipText = props[0];
									break;
								}
							}
						}
					}
					reader.Close();
				}
			}

			
			// If no name is found, whatever tooltip was set before stays in place.
			if(toolTipText != null)
				proTip.SetToolTip(this.compViewSelected,toolTipText);
		}


		#endregion

		#region "Miscellaneous Control Event Handlers"

		/// <summary>
		/// Event handler for Case Sensitive CheckedChange event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void caseCheck_CheckedChanged(object sender, System.EventArgs e)
		{
			// Reruns the active filter so the case mode change takes effect right away.
			applyDummyFilter();
		}


		#endregion


		#region "Other Common Methods"

		/// <summary>
		/// Do the Filter job of ComponentsList from DB.
		/// </summary>
		/// <param name="filterText"></param>
		/// <param name="fitler"></param>
		private void processFilter(string filterText, int fitler)
		{
			// With all three boxes empty, the full list is rebuilt from the cached arrays.
			if ((compFilt.Text == null || compFilt.Text.Equals("")) && (aliasFilt.Text == null || aliasFilt.Text.Equals("")) && (formuFilt.Text == null || formuFilt.Text.Equals("")))
			{
				compFromDbView1.BeginUpdate();
				compFromDbView1.Items.Clear();
				ListViewItem []allItems = new ListViewItem [compNames.Length];
				for (int i=0; i<compNames.Length; i++)
				{
					string[] strs = new string[] {compNames[i], alias[i], formula[i]};
					allItems[i] = new ListViewItem(strs);
				}
				compFromDbView1.Items.AddRange(allItems);
				compFromDbView1.EndUpdate();
				return;
			}

			// Filter the contents  
			ArrayList itemFromDB = new ArrayList();
			compFromDbView1.BeginUpdate();

			string[] arrS = null;
			// The chosen array only supplies the loop length. All three arrays have the same
			// length.
			switch(fitler)
			{
				case 0 :
					arrS = compNames;
					break;
				case 1 :
					arrS = alias;
					break;
				case 2 :
					arrS = formula;
					break;
			}
			
			int l = arrS.Length;
			ListViewItem lItem = null;
			string str = null;
			for (int i=0; i<l; i++)
			{
				switch(fitler)
				{
					case 0 :
						str = compNames[i];
						break;
					case 1 :
						str = alias[i];
						break;
					case 2 :
						str = formula[i];
						break;
				}

				// Matching is by substring anywhere in the field. For example, "eth" matches
				// "Methane" in both modes, while "Eth" matches it only with Case Sensitive
				// unchecked, because both sides are lowercased then.
				if(caseCheck.Checked)
				{
					if (str.IndexOf(filterText) != -1)
					{
						string[] strs = new string[] {compNames[i], alias[i], formula[i]};
						lItem = new ListViewItem(strs);
						itemFromDB.Add(lItem);
					}
				}
				else
				{
					if (str.ToLower().IndexOf(filterText.ToLower()) != -1)
					{
						string[] strs = new string[] {compNames[i], alias[i], formula[i]};
						lItem = new ListViewItem(strs);
						itemFromDB.Add(lItem);
					}
				}
			}

			int len = itemFromDB.Count;
			ListViewItem []lvi = new ListViewItem [len];
			for(int i=0; i<len; i++)
				lvi[i] = (ListViewItem)itemFromDB[i];
			// Each matching row is rebuilt with all three columns, and the list shows only the
			// matching rows.
			compFromDbView1.Items.Clear();
			compFromDbView1.Items.AddRange(lvi);
			compFromDbView1.EndUpdate();
		}


		/// <summary>
		///	Apply dummy filter in case of change in Filter CheckBoxes.
		/// </summary>
		private void applyDummyFilter()
		{
			// Appending and trimming a space changes Text twice, which fires TextChanged and
			// reruns that box's filter. The box ends up with its text trimmed. Only the first
			// non-empty box is used.
			if (compFilt.Text.Trim().Length > 0)
			{
				compFilt.Text = compFilt.Text + " ";
				compFilt.Text = compFilt.Text.Trim();
			}
			else if (aliasFilt.Text.Trim().Length > 0)
			{
				aliasFilt.Text = aliasFilt.Text + " ";
				aliasFilt.Text = aliasFilt.Text.Trim();
			}
			else if (formuFilt.Text.Trim().Length > 0)
			{
				formuFilt.Text = formuFilt.Text + " ";
				formuFilt.Text = formuFilt.Text.Trim();
			}
		}


		/// <summary>
		/// Save the Components in the Scratch File.
		/// </summary>
		private void saveCompsToScratch()
		{
			StreamWriter tempFile = null;		
			// The file has one component per line, as produced by RegressComponent.format(). The
			// tooltip lookup expects three '|' fields per line, with the alias second.
			string tempFilePath = TDMInstallInfo.GetInstance().USER_APP_FOLDER_PATH + "\\Data\\scratchFile.txt";
			
			ArrayList newComps = (ArrayList)null;

			// The entries are cast to RegressComponent when written.
			ArrayList tempComp = selectedComps.toArrayList();

			char[] entryDelimiter = {'\n'};
			if(!File.Exists(tempFilePath))
			{
				newComps = tempComp;
			}
			else
			{
				newComps = new ArrayList();
				
				StreamReader reader = File.OpenText(tempFilePath);
				string fileContents = reader.ReadToEnd();
				string[] fileComps = fileContents.Split (entryDelimiter);
				int found = -1;
				// An entry is kept only if no line in the file equals its formatted text exactly.
				// found is reset after each mismatch, so after the inner loop it shows whether a
				// match was found.
				for(int i=0;i<tempComp.Count;i++)
				{
					for(int j=0;j<fileComps.Length;j++)
					{
						if(fileComps[j].Equals(((RegressComponent)tempComp[i]).format()))
						{
							found = 0;
							break;
						}
						found = -1;
					}
					
					if(found == -1)
						newComps.Add(tempComp[i]);
				}
				reader.Close();
			}

			// Creates the file on first use, and otherwise appends to it.
			if (!File.Exists(tempFilePath))	
				tempFile = File.CreateText(tempFilePath);
			else
				tempFile = File.AppendText(tempFilePath);

			for(int i=0;i<newComps.Count;i++)
				tempFile.Write(((RegressComponent)newComps[i]).format() + "\n");

			tempFile.Close();
			
			// Clearing the singleton means the next OK writes only components added after this
			// save.
			if(selectedComps != null)selectedComps.clear();

		}
		#endregion

		#endregion

		#region "TDM Controls (Methods/functions etc)"

		#region "Component Data loading"

		/// <summary>
		/// Load data from TDMObject Model
		/// </summary>
		/// <param name="cmps"></param>
		public void loadData (RegressComponents cmps)
		{
			// Sets the case first, because the parameterless overload reads rgComponents.
			rgComponents = cmps;
			loadData();
		}

		/// <summary>
		/// Load the Components in the ListView if Components alreay exists.
		/// </summary>
		public void loadData ()
		{
			// Appends one alias row per stored component without clearing the view, so callers
			// clear it first. A null case leaves the view and label unchanged.
			if (rgComponents != null)
			{
				foreach (RegressComponent rc in rgComponents.Components)
				{
					compViewSelected.Items.Add (new ListViewItem (rc.Alias));
				}
				// Shows the case name in the label above the lists.
				lblCaseName.Text = rgComponents.CaseNm;
			}
		}
		#endregion

		#endregion
	}
}
