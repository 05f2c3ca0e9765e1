/*
 * A dialog that lets a user pick an independent and a dependent variable from one stored data set
 * and lays out a comparison grid for them. The constructor and both handlers use the case and data
 * set ids held in fields, build a fresh RGDataSet and call QueryData to get its variable names and
 * rows. The constructor fills the independent list. Clicking the dependent list refills it without
 * the chosen independent variable. The Compare Results button checks both picks, then builds the
 * grid headers and writes the converted values.
 */
namespace RegressCtlLib {
	using System;
	using System.Drawing;
	using System.Collections;
	using System.Windows.Forms;
	using TDMAccess;
	/// <summary>
	/// Summary description for RGVerify.
	/// </summary>
	public class RGVerify : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ComboBox indvarcb;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox dvarcb;
		private System.Windows.Forms.Label label2;

		private RGDataAccess rgAccess;
		/// <summary>
		/// Column metadata (name, dimension, unit) for the current data set; only the compare
		/// button handler sets it.
		/// </summary>
		private DataTableColInfo[] colHeader;
		private RGUtil rgUtilObj;
		/// <summary>
		/// Case and data set ids from the constructor; each handler queries the data set again with
		/// them.
		/// </summary>
		private int caseid;
		private int DSid;
		private C1.Win.C1FlexGrid.C1FlexGrid dataSetGrid;
		private Button plotbtn;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Creates no controls and loads no data; only the two-argument constructor does.
		/// </summary>
		public RGVerify()
		{
		}

		public RGVerify(int caseId, int DSId)
		{
			caseid = caseId;
			DSid = DSId;
			// The controls must exist before indvarcb is filled below.
			InitializeComponent();
			rgAccess = RGDataAccess.getInstance();
			rgUtilObj = RGUtil.getInstance();
			RGDataSet datasetobj = new RGDataSet();
			ArrayList colList = new ArrayList();
			ArrayList dataList = new ArrayList();

			datasetobj.caseId = caseid;
			datasetobj.dataSetId = DSid;
			datasetobj.QueryData(rgAccess, rgUtilObj);
			colList = datasetobj.dataVariableList;
			dataList = datasetobj.dataRows;

			indvarcb.Items.Clear();
				
			for (int i = 0; i < colList.Count; i++)
			indvarcb.Items.Add(colList[i].ToString());    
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(RGVerify));
			this.indvarcb = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.dvarcb = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.dataSetGrid = new C1.Win.C1FlexGrid.C1FlexGrid();
			this.plotbtn = new System.Windows.Forms.Button();			
			((System.ComponentModel.ISupportInitialize)(this.dataSetGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// indvarcb
			// 
			this.indvarcb.Location = new System.Drawing.Point(200, 16);
			this.indvarcb.Name = "indvarcb";
			this.indvarcb.Size = new System.Drawing.Size(121, 21);
			this.indvarcb.TabIndex = 1;
			this.indvarcb.Text = "[none]";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(80, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(112, 16);
			this.label1.TabIndex = 2;
			this.label1.Text = "Independent Variable";
			// 
			// dvarcb
			// 
			this.dvarcb.Location = new System.Drawing.Point(200, 40);
			this.dvarcb.Name = "dvarcb";
			this.dvarcb.Size = new System.Drawing.Size(121, 21);
			this.dvarcb.TabIndex = 3;
			this.dvarcb.Text = "[none]";
			this.dvarcb.Click += new System.EventHandler(this.dvarcb_Click);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(80, 40);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(104, 16);
			this.label2.TabIndex = 4;
			this.label2.Text = "Dependent Variable";
			//
			// dataSetGrid
			//
			this.dataSetGrid.AllowMerging = C1.Win.C1FlexGrid.AllowMergingEnum.Spill;
			this.dataSetGrid.BackColor = System.Drawing.SystemColors.Window;
			this.dataSetGrid.ColumnInfo = "0,0,0,0,0,85,Columns:";
			this.dataSetGrid.ForeColor = System.Drawing.SystemColors.WindowText;
			this.dataSetGrid.Location = new System.Drawing.Point(12, 103);
			this.dataSetGrid.Name = "dataSetGrid";
			this.dataSetGrid.Rows.Count = 0;
			this.dataSetGrid.Rows.Fixed = 0;
			this.dataSetGrid.ShowSort = false;
			this.dataSetGrid.Size = new System.Drawing.Size(540, 225);
			this.dataSetGrid.Styles = new C1.Win.C1FlexGrid.CellStyleCollection("Fixed{BackColor:Control;ForeColor:ControlText;Border:Flat,1,ControlDark,Both;}" +
				"\tHighlight{BackColor:Highlight;ForeColor:HighlightText;}\tSearch{BackColor:Highli" +
				"ght;ForeColor:HighlightText;}\tFrozen{BackColor:LightGray;}\tEmptyArea{BackColor:" +
				"AppWorkspace;Border:Flat,1,ControlDarkDark,Both;}\tGrandTotal{BackColor:Black;Fo" +
				"reColor:White;}\tSubtotal0{BackColor:ControlDarkDark;ForeColor:White;}\tSubtotal1" +
				"{BackColor:ControlDarkDark;ForeColor:White;}\tSubtotal2{BackColor:ControlDarkDark" +
				";ForeColor:White;}\tSubtotal3{BackColor:ControlDarkDark;ForeColor:White;}\tSubtot" +
				"al4{BackColor:ControlDarkDark;ForeColor:White;}\tSubtotal5{BackColor:ControlDarkD" +
				"ark;ForeColor:White;}\t");
			this.dataSetGrid.TabIndex = 46;
			this.dataSetGrid.Click += new System.EventHandler(this.dataSetGrid_Click);
			// 
			// plotbtn
			// 
			this.plotbtn.Location = new System.Drawing.Point(392, 64);
			this.plotbtn.Name = "plotbtn";
			this.plotbtn.Size = new System.Drawing.Size(152, 24);
			this.plotbtn.TabIndex = 47;
			this.plotbtn.Text = "Compare Results";
			this.plotbtn.Click += new System.EventHandler(this.button1_Click);
			//
			// RGVerify
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(568, 382);
			this.Controls.Add(this.plotbtn);
			this.Controls.Add(this.dataSetGrid);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.dvarcb);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.indvarcb);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "RGVerify";
			this.Text = "RGVerify";	
			((System.ComponentModel.ISupportInitialize)(this.dataSetGrid)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void dataSetGrid_Click(object sender, System.EventArgs e)
		{
        
		}


		/// <summary>
		/// Runs the query again on every click, so the list always reflects the current independent
		/// choice.
		/// </summary>
		private void dvarcb_Click(object sender, System.EventArgs e)
		{
			rgAccess = RGDataAccess.getInstance();
			rgUtilObj = RGUtil.getInstance();
			RGDataSet datasetobj = new RGDataSet();
            
			ArrayList colList = new ArrayList();
			ArrayList dataList = new ArrayList();

			datasetobj.caseId = caseid;
			datasetobj.dataSetId = DSid;
			datasetobj.QueryData(rgAccess, rgUtilObj);
			colList = datasetobj.dataVariableList;
			dataList = datasetobj.dataRows;

			// Remove matches by equality, so it drops the entry equal to the selected name and
			// leaves the rest in order.
			if (indvarcb.SelectedItem != null)
				colList.Remove(indvarcb.SelectedItem.ToString());

			dvarcb.Items.Clear();
				
			for (int i = 0; i < colList.Count; i++)
				dvarcb.Items.Add(colList[i].ToString());    
   
			// Preselects the first remaining variable, so the compare button sees a selection
			// without a further pick.
			if (dvarcb.Items.Count > 0)
				dvarcb.SelectedItem = dvarcb.Items[0];
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			// Both combo boxes start with the text [none] set in InitializeComponent.
			if((indvarcb.Text == "[none]") || (dvarcb.Text == "[none]") || (indvarcb.SelectedItem == null) || (dvarcb.SelectedItem == null))
			{
				MessageBox.Show("Either Independent Variable or Dependent Variable is not Selected..Please Verify!", "Varaible Missing");
			}

				
			else
			{
				rgAccess = RGDataAccess.getInstance();
				rgUtilObj = RGUtil.getInstance();
				RGDataSet datasetobj = new RGDataSet();

				ArrayList colList = new ArrayList();
				ArrayList dataList = new ArrayList();

				datasetobj.caseId = caseid;
				datasetobj.dataSetId = DSid;
				datasetobj.QueryData(rgAccess, rgUtilObj);

				int indcoll = -1;
				int depcoll = -1;

				String unitsdropcbtxt= "";
				String dropcbtxt= "";

				RGDataAccess getuomdata = RGDataAccess.getInstance();

				colList = datasetobj.dataVariableList;
				dataList = datasetobj.dataRows;

				String datasettype; 

				datasettype = datasetobj.dataType;

				ArrayList dataoutput = new ArrayList();
				UOMServ uomq = UOMServ.instance();
				colHeader = RGUtil.getColInfoArr(datasetobj.caseId, datasetobj.dataSetId);

				// Matches each selected name against the column headers to get its data column
				// index and the SI display unit for that column's dimension.
				for (int i = 0; i < colHeader.Length; i++)
				{
					// SelectedItem is not null here; the test above also rejects text that was
					// typed rather than picked from the list.
					if (colHeader[i].name == indvarcb.SelectedItem.ToString())
					{
						indcoll = i;
						unitsdropcbtxt = uomq.getDisplay(colHeader[i].dim, "SI", "token");
					}

					if (colHeader[i].name == dvarcb.SelectedItem.ToString())
					{
						depcoll = i;
						dropcbtxt = uomq.getDisplay(colHeader[i].dim, "SI", "token");
					}
				}




				// Two fixed header rows sit above the data, and each variable gets an
				// Experimental/Calculated pair plus two closing columns. With 3 variables and 10
				// rows, for example, the grid is 12 rows by 8 columns.
				dataSetGrid.Rows.Count = dataList.Count + 2;
				dataSetGrid.Cols.Count = colList.Count*2 + 2;
				dataSetGrid.Rows.Fixed = 2;
				for(int h = 0; h < dataSetGrid.Cols.Count; h++)
					dataSetGrid.Cols[h].DataType = typeof(double);

				ArrayList myIndep = new ArrayList();
				int iccount = 0;
				// j advances by two per pass, once here and once in the loop header, and iccount
				// counts pairs. With 3 variables, j takes 0, 2 and 4, labelling columns 0 to 5,
				// and the loop breaks when iccount reaches 3.
				for (int j = 0; j < dataSetGrid.Cols.Count; j++)
				{
					if (j % 2 == 0)
					{
						dataSetGrid[1, j] = "Experimental";					
						dataSetGrid[1, j + 1] = "Calculated";
						for (int k = 2; k < dataList.Count; k++)
							myIndep.Add(((DataRow)dataList[k]).data);
					}
					j = j + 1;					
					iccount++;

					if (colList.Count < iccount + 1)
					{
						break;
					}

				}
				// The last two columns, 6 and 7 in the 3-variable example, are outside the
				// labelled pairs.
				dataSetGrid[1,dataSetGrid.Cols.Count - 2] = "Deviation";
				dataSetGrid[1,dataSetGrid.Cols.Count - 1] = "Percent Deviation";


				// Data row n goes to grid row n + 2, below the fixed rows. The independent value
				// is written to columns 0 and 1, and the dependent value to column 2.
				for (int n = 0; n < dataList.Count; n++)
				{
					DataItem firstdata = (DataItem)((DataRow)dataList[n]).data[indcoll];
					DataItem seconddata = (DataItem)((DataRow)dataList[n]).data[depcoll];

					// Each value is converted using the column's dimension, the SI display unit
					// found above and the column's stored uom.
					double convindvalue = uomq.convert(firstdata.DataPoint, colHeader[indcoll].dim, unitsdropcbtxt, colHeader[indcoll].uom);
					double convdepvalue = uomq.convert(seconddata.DataPoint, colHeader[depcoll].dim, dropcbtxt, colHeader[depcoll].uom);
					

					dataSetGrid[n + 2,0] = TDMAccess.TdmUtils.formatData(convindvalue.ToString());
					dataSetGrid[n + 2,1] = TDMAccess.TdmUtils.formatData(convindvalue.ToString());
					dataSetGrid[n + 2,2] = TDMAccess.TdmUtils.formatData(convdepvalue.ToString());
				}
	
				// Columns 1 and 3 of row 0 show the variable name with the column's stored uom in
				// parentheses.
				dataSetGrid[0,1] = indvarcb.SelectedItem.ToString() + "(" + colHeader[indcoll].uom + ")"; 
				dataSetGrid[0,3] = dvarcb.SelectedItem.ToString() + "(" + colHeader[depcoll].uom + ")";
			}

		}
	}
}
