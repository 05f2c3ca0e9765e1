/*
 * Shows the components of one databank in a four-column list (full name, alias, formula, ID) and
 * lets the user filter and sort them. The load handler fills the databank combo from the list
 * given to the constructor or to the DataBanks setter. It then builds the columns, lines the three
 * filter boxes up under them and calls LoadComponents with the combo's text. LoadComponents fills
 * four index-aligned arrays, and every filter pass rebuilds the rows from those arrays rather than
 * from the rows on screen. Clicking a column header sorts the rows by that column.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using TDMAccess;

namespace TDMCtlLib
{
	/// <summary>
	/// Summary description for CompSelect.
	/// </summary>
	public class CompSelect : System.Windows.Forms.Form
	{
		public System.Windows.Forms.ListView selectList;
		public System.Windows.Forms.TextBox compFilt;
		public System.Windows.Forms.TextBox aliasFilt;
		public System.Windows.Forms.TextBox formuFilt;
		public System.Windows.Forms.Label numComps;
		public System.Windows.Forms.Label label1;
		public System.Windows.Forms.Label label2;
		private System.Windows.Forms.GroupBox groupBox1;
		public System.Windows.Forms.ComboBox DBName;
		/// <summary>
		/// When null, the combo keeps its designer items. When set, it replaces the combo's items
		/// during Load, so it has to be set before the form is shown.
		/// </summary>
		private string[] availableDBs = null;
		/// <summary>
		/// Passed to getComponents unchanged. The parameterless constructor leaves it null.
		/// </summary>
		private string dbtype;
		
		/// <summary>
		/// Read and written through LIBPRIM and passed to getComponents on every load.
		/// </summary>
		private string libPrim = null;
		public object DataBanks
		{
			set
			{
				availableDBs = (string[])value;
			}
		}
		public string LIBPRIM
		{
			get
			{
				return libPrim;
			}
			set
			{
				libPrim = value;
			}
		}
		/// <summary>
		/// Parallel arrays in which entry i of each describes row i of the unfiltered list. They
		/// stay null until LoadComponents runs.
		/// </summary>
		private string[] compNames = null;
		private string[] alias = null;
		private string[] formula = null;
		private string[] compID = null;
		/// <summary>
		/// Set while the filter handler clears the other two boxes. The TextChanged events those
		/// clears raise then return at once instead of starting their own filter pass.
		/// </summary>
		private bool filtUse = false;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public CompSelect(string[] databanks, string dbtype)
		{
			availableDBs = databanks;
			this.dbtype = dbtype;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		public CompSelect()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CompSelect));
			selectList = new System.Windows.Forms.ListView();
			compFilt = new System.Windows.Forms.TextBox();
			aliasFilt = new System.Windows.Forms.TextBox();
			formuFilt = new System.Windows.Forms.TextBox();
			numComps = new System.Windows.Forms.Label();
			label1 = new System.Windows.Forms.Label();
			label2 = new System.Windows.Forms.Label();
			groupBox1 = new System.Windows.Forms.GroupBox();
			DBName = new System.Windows.Forms.ComboBox();
			SuspendLayout();
			// 
			// selectList
			// 
			selectList.AutoArrange = false;
			selectList.FullRowSelect = true;
			selectList.GridLines = true;
			selectList.Location = new System.Drawing.Point(16, 96);
			selectList.Name = "selectList";
			selectList.Size = new System.Drawing.Size(520, 360);
			selectList.TabIndex = 0;
			selectList.UseCompatibleStateImageBehavior = false;
			selectList.View = System.Windows.Forms.View.Details;
			// 
			// compFilt
			// 
			compFilt.Location = new System.Drawing.Point(16, 64);
			compFilt.Name = "compFilt";
			compFilt.Size = new System.Drawing.Size(100, 20);
			compFilt.TabIndex = 1;
			compFilt.TextChanged += new System.EventHandler(this.compFilt_TextChanged);
			// 
			// aliasFilt
			// 
			aliasFilt.Location = new System.Drawing.Point(160, 64);
			aliasFilt.Name = "aliasFilt";
			aliasFilt.Size = new System.Drawing.Size(100, 20);
			aliasFilt.TabIndex = 2;
			aliasFilt.TextChanged += new System.EventHandler(this.compFilt_TextChanged);
			// 
			// formuFilt
			// 
			formuFilt.Location = new System.Drawing.Point(320, 64);
			formuFilt.Name = "formuFilt";
			formuFilt.Size = new System.Drawing.Size(100, 20);
			formuFilt.TabIndex = 3;
			formuFilt.TextChanged += new System.EventHandler(this.compFilt_TextChanged);
			// 
			// numComps
			// 
			numComps.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			numComps.Location = new System.Drawing.Point(464, 8);
			numComps.Name = "numComps";
			numComps.Size = new System.Drawing.Size(64, 23);
			numComps.TabIndex = 4;
			// 
			// label1
			// 
			label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			label1.Location = new System.Drawing.Point(16, 8);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(88, 23);
			label1.TabIndex = 6;
			label1.Text = "Databank";
			// 
			// label2
			// 
			label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			label2.Location = new System.Drawing.Point(312, 8);
			label2.Name = "label2";
			label2.Size = new System.Drawing.Size(136, 24);
			label2.TabIndex = 7;
			label2.Text = "No. of Components";
			// 
			// groupBox1
			// 
			groupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			groupBox1.Location = new System.Drawing.Point(16, 40);
			groupBox1.Name = "groupBox1";
			groupBox1.Size = new System.Drawing.Size(520, 56);
			groupBox1.TabIndex = 8;
			groupBox1.TabStop = false;
			groupBox1.Text = "Filter";
			// 
			// DBName
			// 
			DBName.Location = new System.Drawing.Point(112, 8);
			DBName.Name = "DBName";
			DBName.Size = new System.Drawing.Size(121, 21);
			DBName.TabIndex = 9;
			// 
			// CompSelect
			// 
			AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			ClientSize = new System.Drawing.Size(552, 474);
			Controls.Add(DBName);
			Controls.Add(label2);
			Controls.Add(label1);
			Controls.Add(numComps);
			Controls.Add(formuFilt);
			Controls.Add(aliasFilt);
			Controls.Add(compFilt);
			Controls.Add(selectList);
			Controls.Add(groupBox1);
			Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "CompSelect";
			SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			Text = "Select Component";
			Load += new System.EventHandler(this.CompSelect_Load);
			ResumeLayout(false);
			PerformLayout();

		}
		#endregion

		private void CompSelect_Load(object sender, System.EventArgs e)
		{
			if(availableDBs != null)
			{
				DBName.Items.Clear();
				DBName.Items.AddRange(availableDBs);
			}

			selectList.View = System.Windows.Forms.View.Details;
			// Four columns share five width units, and FullName takes two of them. With the
			// designer width of 520, one unit is 520/5 - 6 = 98, so FullName is 196 and each other
			// column is 98.
			int colWidth = selectList.Width / 5 - 6 ;
	
			System.Windows.Forms.ColumnHeader columnHeader1 = new System.Windows.Forms.ColumnHeader();
			columnHeader1.Text = "FullName";
			columnHeader1.Width = colWidth*2;
			selectList.Columns.Add(columnHeader1);

			System.Windows.Forms.ColumnHeader columnHeader2 = new System.Windows.Forms.ColumnHeader();
			columnHeader2.Text = "Alias";
			columnHeader2.Width = colWidth ;
			selectList.Columns.Add(columnHeader2);

			System.Windows.Forms.ColumnHeader columnHeader3 = new System.Windows.Forms.ColumnHeader();
			columnHeader3.Text = "Formula";
			columnHeader3.Width = colWidth ;
			selectList.Columns.Add(columnHeader3);

			System.Windows.Forms.ColumnHeader columnHeader4 = new System.Windows.Forms.ColumnHeader();
			columnHeader4.Text = "ID";
			columnHeader4.Width = colWidth ;
			selectList.Columns.Add(columnHeader4);

			selectList.ColumnClick += new ColumnClickEventHandler(ColumnClick);

			// Each filter box takes the width of the column it filters and starts one pixel after
			// the box to its left, so the boxes sit above their columns.
			compFilt.Width = selectList.Columns[0].Width;
			aliasFilt.Width = selectList.Columns[1].Width;
			aliasFilt.Left = compFilt.Right + 1;
			formuFilt.Width = selectList.Columns[2].Width;
			formuFilt.Left = aliasFilt.Right + 1;

			// When the combo text is empty or blank, nothing is loaded and the list stays empty
			// until LoadComponents is called again.
			LoadComponents(DBName.Text);
		}

		private void ColumnClick(Object o, ColumnClickEventArgs e)
		{
			// Each click installs a new comparer, which sorts ascending by the clicked column's
			// text using String.Compare. Clicking the same header again does not reverse the
			// order.
			selectList.ListViewItemSorter = new ListViewItemComparer(e.Column);
		}

		/// <summary>
		/// Expects a name such as "Lib:Bank": the text before the first colon names the library and
		/// the text after the last colon names the bank. A name with no colon makes Substring
		/// throw.
		/// </summary>
		public void LoadComponents(string databank)
		{
			if(databank != null && databank.Trim().Length > 0)
			{
				string dbName = databank;

				LibraryInfo lib = LibraryInfo.GetInstance();
				string dbName1 = dbName;
				string libname = dbName1.Substring(0, dbName1.IndexOf(":"));
				string bankname = dbName1.Substring(dbName1.LastIndexOf(":") + 1);
				LibraryNode node = lib.GetLibrary(libname);
				string libPath = node.Path;

				LMDataAccess da = null;
				// Libraries with UserAccess 0 are opened directly. Others first go through
				// tryOpenLibFile with the node's password and access level.
				if(node.UserAccess == 0)
					da = LMDataAccess.instance(libPath, 0);
				else
				{
					LMDataAccess.tryOpenLibFile(libPath, node.Password, node.UserAccess, 0);	
					da = LMDataAccess.instance(libPath, 0);
				}
				
				int num;
				ArrayList aliasList, formulaList, idList, extraList;
				ArrayList comps = da.getComponents(bankname, bankname, this.dbtype, false, libPrim, out aliasList, out formulaList,
					out idList, out extraList, out num);
	
				compNames = new string[comps.Count];
				this.alias = new string[comps.Count];
				this.formula = new string[comps.Count];
				this.compID = new string[comps.Count];

				for(int i=0; i<comps.Count; i++)
				{
					compNames[i] = comps[i].ToString();
					this.alias[i] = aliasList[i].ToString();
					this.formula[i] = formulaList[i].ToString();
					// The ID column is looked up per alias with getCompID. The loop assumes the
					// alias and formula lists are at least as long as the component list.
					compID[i] = (da.getCompID(libPath, this.alias[i])).ToString();
				}

				selectList.Items.Clear();
				selectList.View = System.Windows.Forms.View.Details;
				// Clearing the sorter keeps the rows in the order getComponents returned them.
				selectList.ListViewItemSorter = null;

				numComps.Text = comps.Count.ToString();

				for(int i=0; i<compNames.Length; i++)
				{
					string[] n = {compNames[i], this.alias[i], this.formula[i], compID[i]};
					selectList.Items.Add(new ListViewItem(n));
				}
				numComps.Text = comps.Count.ToString();
				comps.Clear();  comps = null;
				aliasList.Clear();  aliasList = null;
				formulaList.Clear();  formulaList = null;
				idList.Clear();  idList = null;
				extraList.Clear();  extraList = null;

				// The library is released once the arrays hold everything the filters need.
				da.releaseLib();
			}
		}
		
		/// <summary>
		/// Shared by all three filter boxes. Only one box filters at a time, so typing in one box
		/// empties the other two.
		/// </summary>
		private void compFilt_TextChanged(object sender, System.EventArgs e)
		{
			TextBox txtbox = (TextBox)sender;
			if(filtUse)
				return;
			filtUse = true;
			string[] column = null;
			if(txtbox == compFilt)
			{
				this.aliasFilt.Clear();
				this.formuFilt.Clear();
				column = compNames;
			}
			else if(txtbox == aliasFilt)
			{
				this.compFilt.Clear();
				this.formuFilt.Clear();
				column = alias;
			}
			else if(txtbox == formuFilt)
			{
				this.compFilt.Clear();
				this.aliasFilt.Clear();
				column = formula;
			}
			else
				return;
			filtUse = false;
			processFilter(sender, column);
		}

		/// <summary>
		/// Keeps row i when the filter text occurs anywhere in strColumn[i], ignoring case. For
		/// example, "ETH" matches "Ethanol", and an empty filter keeps every row. A null column, as
		/// before any load, leaves the list empty.
		/// </summary>
		private void processFilter(object sender, string[] strColumn)
		{
			string currentComp = "";
			if(selectList.SelectedItems.Count > 0)
				currentComp = selectList.SelectedItems[0].SubItems[0].Text;

			selectList.ListViewItemSorter = null;
			TextBox txtbox = (TextBox)sender;
			selectList.Items.Clear();
			selectList.View = System.Windows.Forms.View.Details;

			int ind = 0;
			while(strColumn != null && ind < strColumn.Length)
			{
				if(strColumn[ind].ToLower().IndexOf(txtbox.Text.ToLower()) == -1)
				{
					ind++;
					continue;
				}

				string[] n = {compNames[ind], this.alias[ind], this.formula[ind], compID[ind]};
				selectList.Items.Add(new ListViewItem(n));
				ind++;
			}
			((TextBox)sender).Select();
		}

		// Implements the IComparer interface to provide
		// custom sorting for the ListView control.
		private class ListViewItemComparer: System.Collections.IComparer
		{
			/// <summary>
			/// Index of the subitem compared. Every row has four subitems, so any column click
			/// stays in range.
			/// </summary>
			private int col;
			public ListViewItemComparer()
			{
				col = 0;
			}

			public ListViewItemComparer(int column)
			{
				col = column;
			}

			public int Compare(object ax, object ay)
			{
				string x = ((ListViewItem)ax).SubItems[col].Text;
				string y = ((ListViewItem)ay).SubItems[col].Text;
				return String.Compare(x, y);
			}
		}
	}
}
