/*
 * Edits global regression defaults (four naming templates, a UOM slate and a per-variable grid of
 * default uncertainties) and persists them as RGGlobalOptions.xml in the user application folder.
 * Load fills the controls from that file, or from RGUtil's variable list when the file is absent.
 * Valid edits from the text boxes, grid edits, the Delete key and slate choices all call Commit,
 * which rewrites the whole file from the controls. Validation state is shared through the
 * ErrorProvider on the text boxes and red borders on grid cells, and SetGlobalOpts reads both to
 * decide what to save. m_data caches the last saved or loaded options, and the grid layout comes
 * from a static table filled once.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Xml.Serialization;
using TDMAccess;
using C1.Win.C1FlexGrid;
using System.IO;
using System.Text.RegularExpressions;
using System.Text;
using System.Globalization;

namespace RegressCtlLib
{
	/// <summary>
	/// <para> Summary description for GlobalOptsControl.</para>
	/// </summary>
	//<class>
	public class GlobalOptsControl : System.Windows.Forms.UserControl,IRGCtrlDelegate
	{
		private System.Windows.Forms.GroupBox namingGrpBox;
		private System.Windows.Forms.Label lblCaseNm;
		private System.Windows.Forms.Label lblDataSet;
		private System.Windows.Forms.Label lblCalcOpt;
		private System.Windows.Forms.Label lblScenario;
		private System.Windows.Forms.TextBox txtCaseNm;
		private System.Windows.Forms.TextBox txtDataSetNm;
		private System.Windows.Forms.TextBox txtCalcOptNm;
		private System.Windows.Forms.TextBox txtScenarioNm;		
		/// <summary>
		/// Shared by every instance and filled only once, by InitGridDefns; keyed by the string
		/// constants below, holding grid row and column counts, captions, widths and the editing
		/// flag for the variable column.
		/// </summary>
		private static Hashtable m_DataGridDefns;
		/// <summary>
		/// Used only to read the size of CustomUom.xml, so an empty file is skipped before
		/// deserializing.
		/// </summary>
		TDMAccess.FileAccess fileAccessObj= new TDMAccess.FileAccess();
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.ErrorProvider errorProvider1;
		private System.Windows.Forms.Label lblDefaultUncerts;
		private System.Windows.Forms.Label lblDefaultUOMS;
		C1.Win.C1FlexGrid.C1FlexGrid gridDefaults;
		System.Windows.Forms.ComboBox cmbBoxUOM;

		System.IFormatProvider culture = new System.Globalization.CultureInfo("en-GB");
		/// <summary>
		/// Last options written by SetGlobalOpts or loaded with a non-empty uncertainty list;
		/// gridDefaults_VisibleChanged repaints the grid from it rather than from disk.
		/// </summary>
		RGGlobalOptions m_data;
		const string NO_OF_ROWS_DEFAULT_UNCERT_GRID	="#Rows Default Uncert Grid";
		const string NO_OF_COLS_DEFAULT_UNCERT_GRID	="#Cols Default Uncert Grid";
		const string VAR_COL_NM						="Var Col. Name";
		const string UNCERT_VAL_COL_NM				="Uncert Val Col. Name";
		const string UNCERT_BASIS_COL_NM			="Uncert Basis Col. Name";
		const string VAR_COL_WIDTH					="Var Col. Width";
		const string UNCERT_VAL_COL_WIDTH			="Uncert Val Col. Width";
		const string UNCERT_BASIS_COL_WIDTH			="Uncert Basis Col. Width";
		const string VAR_COL_EDITING				="Var Col. Editing";

		const string DATAGRID_STYLE_UNCERTUOM	="UncertUOM";
		const string DATAGRID_STYLE_COL_LABELS	="ColumnLabels";
		

		public GlobalOptsControl()
		{
			// This call is required by the Windows.Forms __Designer.
			InitGridDefns();
			InitializeComponent();

			// Both styles are named so later code can look them up by key; SetDefaultUncertGrid
			// applies ColumnLabels to the header row.
			CellStyle cs = this.gridDefaults.Styles.Add(DATAGRID_STYLE_UNCERTUOM);
			cs.DataType = typeof(string);
			cs.ComboList = "%|D";
			cs.ForeColor = Color.Navy;

			CellStyle csCols = this.gridDefaults.Styles.Add(DATAGRID_STYLE_COL_LABELS);
			csCols.BackColor = Color.LightGray;
			csCols.TextAlign = TextAlignEnum.CenterCenter;
		} 

		/// <summary>
		/// <para>Clean up any resources being used.</para>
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
		#region Component Designer generated code
		
		private static void InitGridDefns()
		{	//<method><desc>InitGridDefns method descr</desc>
			// The null check makes later calls a no-op, so the values below are set once per
			// process.
			if (m_DataGridDefns == null)
			{
				m_DataGridDefns = new Hashtable();

				// One row here is the header alone; SetDefaultUncertGrid adds one data row per
				// variable on top of it.
				m_DataGridDefns[NO_OF_ROWS_DEFAULT_UNCERT_GRID]	=1;
				m_DataGridDefns[NO_OF_COLS_DEFAULT_UNCERT_GRID	]=3;
				m_DataGridDefns[VAR_COL_NM]						="Variable";
				m_DataGridDefns[UNCERT_VAL_COL_NM]				="Uncertainty";
				m_DataGridDefns[UNCERT_BASIS_COL_NM]			="Basis";
				m_DataGridDefns[VAR_COL_WIDTH]					=107;
				m_DataGridDefns[VAR_COL_EDITING]				=false;
				m_DataGridDefns[UNCERT_VAL_COL_WIDTH]			=71;
				m_DataGridDefns[UNCERT_BASIS_COL_WIDTH]			=45;
			}
		}	//</method>

		/// <summary>
		/// <para>gets all the variables.</para>
		/// </summary>
		/// <returns><para> ArrayList</para></returns>
		//<result>
		private ArrayList GetAllVars()
		{
			ArrayList retList = new ArrayList();
				RGUtil rg				= RGUtil.getInstance();
				// Cloned so the removals below act on a copy and not on the list RGUtil hands out.
				ArrayList dataTypeList	= (ArrayList)rg.getDataTypeList().Clone();
			//exclusions by design
				if(dataTypeList.Contains("Azeotrope")) 
					dataTypeList.Remove("Azeotrope");
				if(dataTypeList.Contains("MutualSol")) 
					dataTypeList.Remove("MutualSol");
				if(dataTypeList.Contains("InfiniteDil")) 
					dataTypeList.Remove("InfiniteDil");
				if(dataTypeList.Contains("HenryConst")) 
					dataTypeList.Remove("HenryConst");
			
				ArrayList dtypelist;
				int index;
				ArrayList varlist =null;
				string varDescn="";
				// Variables are gathered across all remaining data types and turned into
				// descriptions; a description seen before is skipped, so the result keeps
				// first-seen order with no repeats. For example, two data types that both yield
				// the same description add it once.
				for(int i=0;i<dataTypeList.Count;i++)
				{
					varlist = (ArrayList)rg.getDataVariableList(dataTypeList[i].ToString(),
																out dtypelist,
																out index).Clone();
					for(int j=0;j<varlist.Count;j++)
					{
						varDescn = rg.GetVarDescFromName(varlist[j].ToString());
						if(retList.IndexOf(varDescn)<0)
							retList.Add(varDescn);
					}	
				}
			return retList;
		}	//</result>

        private void InitializeComponent()
        {
            this.namingGrpBox = new System.Windows.Forms.GroupBox();
            this.txtScenarioNm = new System.Windows.Forms.TextBox();
            this.txtCalcOptNm = new System.Windows.Forms.TextBox();
            this.txtDataSetNm = new System.Windows.Forms.TextBox();
            this.txtCaseNm = new System.Windows.Forms.TextBox();
            this.lblScenario = new System.Windows.Forms.Label();
            this.lblCalcOpt = new System.Windows.Forms.Label();
            this.lblDataSet = new System.Windows.Forms.Label();
            this.lblCaseNm = new System.Windows.Forms.Label();
            this.gridDefaults = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.cmbBoxUOM = new System.Windows.Forms.ComboBox();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider();
            this.lblDefaultUncerts = new System.Windows.Forms.Label();
            this.lblDefaultUOMS = new System.Windows.Forms.Label();
            this.namingGrpBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridDefaults)).BeginInit();
            this.SuspendLayout();
            // 
            // namingGrpBox
            // 
            this.namingGrpBox.Controls.Add(this.txtScenarioNm);
            this.namingGrpBox.Controls.Add(this.txtCalcOptNm);
            this.namingGrpBox.Controls.Add(this.txtDataSetNm);
            this.namingGrpBox.Controls.Add(this.txtCaseNm);
            this.namingGrpBox.Controls.Add(this.lblScenario);
            this.namingGrpBox.Controls.Add(this.lblCalcOpt);
            this.namingGrpBox.Controls.Add(this.lblDataSet);
            this.namingGrpBox.Controls.Add(this.lblCaseNm);
            this.namingGrpBox.Location = new System.Drawing.Point(96, 16);
            this.namingGrpBox.Name = "namingGrpBox";
            this.namingGrpBox.Size = new System.Drawing.Size(408, 88);
            this.namingGrpBox.TabIndex = 0;
            this.namingGrpBox.TabStop = false;
            this.namingGrpBox.Text = "Naming Conventions";
            // 
            // txtScenarioNm
            // 
            this.txtScenarioNm.Location = new System.Drawing.Point(288, 56);
            this.txtScenarioNm.Name = "txtScenarioNm";
            this.txtScenarioNm.TabIndex = 7;
            this.txtScenarioNm.Text = "";
            this.txtScenarioNm.TextChanged += new System.EventHandler(this.txtNm_TextChanged);
            // 
            // txtCalcOptNm
            // 
            this.txtCalcOptNm.Location = new System.Drawing.Point(288, 24);
            this.txtCalcOptNm.Name = "txtCalcOptNm";
            this.txtCalcOptNm.TabIndex = 6;
            this.txtCalcOptNm.Text = "";
            this.txtCalcOptNm.TextChanged += new System.EventHandler(this.txtNm_TextChanged);
            // 
            // txtDataSetNm
            // 
            this.txtDataSetNm.Location = new System.Drawing.Point(80, 56);
            this.txtDataSetNm.Name = "txtDataSetNm";
            this.txtDataSetNm.TabIndex = 5;
            this.txtDataSetNm.Text = "";
            this.txtDataSetNm.TextChanged += new System.EventHandler(this.txtNm_TextChanged);
            // 
            // txtCaseNm
            // 
            this.txtCaseNm.Location = new System.Drawing.Point(80, 24);
            this.txtCaseNm.Name = "txtCaseNm";
            this.txtCaseNm.TabIndex = 4;
            this.txtCaseNm.Text = "";
            this.txtCaseNm.TextChanged += new System.EventHandler(this.txtNm_TextChanged);
            // 
            // lblScenario
            // 
            this.lblScenario.Location = new System.Drawing.Point(216, 56);
            this.lblScenario.Name = "lblScenario";
            this.lblScenario.Size = new System.Drawing.Size(64, 23);
            this.lblScenario.TabIndex = 3;
            this.lblScenario.Text = "Scenario";
            this.lblScenario.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblCalcOpt
            // 
            this.lblCalcOpt.Location = new System.Drawing.Point(216, 24);
            this.lblCalcOpt.Name = "lblCalcOpt";
            this.lblCalcOpt.Size = new System.Drawing.Size(64, 32);
            this.lblCalcOpt.TabIndex = 2;
            this.lblCalcOpt.Text = "Calc Option";
            this.lblCalcOpt.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblDataSet
            // 
            this.lblDataSet.Location = new System.Drawing.Point(16, 56);
            this.lblDataSet.Name = "lblDataSet";
            this.lblDataSet.Size = new System.Drawing.Size(64, 23);
            this.lblDataSet.TabIndex = 1;
            this.lblDataSet.Text = "Data Set";
            this.lblDataSet.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblCaseNm
            // 
            this.lblCaseNm.Location = new System.Drawing.Point(16, 24);
            this.lblCaseNm.Name = "lblCaseNm";
            this.lblCaseNm.Size = new System.Drawing.Size(56, 23);
            this.lblCaseNm.TabIndex = 0;
            this.lblCaseNm.Text = "Case";
            this.lblCaseNm.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // gridDefaults
            // 
            this.gridDefaults.AutoClipboard = true;
            this.gridDefaults.BackColor = System.Drawing.SystemColors.Window;
            this.gridDefaults.ColumnInfo = "3,0,0,0,0,85,Columns:0{Width:107;Caption:\"Variable\";}\t1{Width:71;Caption:\"Uncert" +
                "ainity\";}\t2{Width:39;Caption:\"Basis\";}\t";
            this.gridDefaults.ForeColor = System.Drawing.SystemColors.WindowText;
            this.gridDefaults.Location = new System.Drawing.Point(96, 152);
            this.gridDefaults.Name = "gridDefaults";
            this.gridDefaults.Rows.Count = 1;
            this.gridDefaults.Size = new System.Drawing.Size(248, 352);
            this.gridDefaults.Styles = new C1.Win.C1FlexGrid.CellStyleCollection("Normal{Font:Microsoft Sans Serif, 8.25pt;}\tFixed{BackColor:Control;ForeColor:C" +
                "ontrolText;Border:Flat,1,ControlDark,Both;}\tHighlight{BackColor:Highlight;Fore" +
                "Color:HighlightText;}\tSearch{BackColor:Highlight;ForeColor:HighlightText;}\tFro" +
                "zen{BackColor:Beige;}\tEmptyArea{BackColor:AppWorkspace;Border:Flat,1,ControlDar" +
                "kDark,Both;}\tGrandTotal{BackColor:Black;ForeColor:White;}\tSubtotal0{BackColor:" +
                "ControlDarkDark;ForeColor:White;}\tSubtotal1{BackColor:ControlDarkDark;ForeColor" +
                ":White;}\tSubtotal2{BackColor:ControlDarkDark;ForeColor:White;}\tSubtotal3{BackC" +
                "olor:ControlDarkDark;ForeColor:White;}\tSubtotal4{BackColor:ControlDarkDark;Fore" +
                "Color:White;}\tSubtotal5{BackColor:ControlDarkDark;ForeColor:White;}\t");
            this.gridDefaults.TabIndex = 0;
            this.gridDefaults.AfterEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.gridDefaults_AfterEdit);
            this.gridDefaults.VisibleChanged += new System.EventHandler(this.gridDefaults_VisibleChanged);
            this.gridDefaults.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridDefaults_KeyDown);
            // 
            // cmbBoxUOM
            // 
            this.cmbBoxUOM.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBoxUOM.Location = new System.Drawing.Point(352, 152);
            this.cmbBoxUOM.Name = "cmbBoxUOM";
            this.cmbBoxUOM.Size = new System.Drawing.Size(144, 21);
            this.cmbBoxUOM.TabIndex = 0;
            this.cmbBoxUOM.Click += new System.EventHandler(this.cmbBoxUOM_Click);
            this.cmbBoxUOM.SelectionChangeCommitted += new System.EventHandler(this.cmbBoxUOM_SelectionChangeCommitted);
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // lblDefaultUncerts
            // 
            this.lblDefaultUncerts.Location = new System.Drawing.Point(104, 120);
            this.lblDefaultUncerts.Name = "lblDefaultUncerts";
            this.lblDefaultUncerts.Size = new System.Drawing.Size(112, 23);
            this.lblDefaultUncerts.TabIndex = 11;
            this.lblDefaultUncerts.Text = "Default Uncertainties";
            this.lblDefaultUncerts.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblDefaultUOMS
            // 
            this.lblDefaultUOMS.Location = new System.Drawing.Point(352, 120);
            this.lblDefaultUOMS.Name = "lblDefaultUOMS";
            this.lblDefaultUOMS.TabIndex = 12;
            this.lblDefaultUOMS.Text = "Default UOM Slate";
            this.lblDefaultUOMS.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // GlobalOptsControl
            // 
            this.Controls.Add(this.lblDefaultUOMS);
            this.Controls.Add(this.lblDefaultUncerts);
            this.Controls.Add(this.namingGrpBox);
            this.Controls.Add(this.gridDefaults);
            this.Controls.Add(this.cmbBoxUOM);
            this.Name = "GlobalOptsControl";
            this.Size = new System.Drawing.Size(568, 544);
            this.Load += new System.EventHandler(this.GlobalOptsControl_Load);
            this.namingGrpBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridDefaults)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion
		
		#region Event Handlers
		private void GlobalOptsControl_Load(object sender, System.EventArgs e)
		{	//<method><desc>GlobalOptsControl_Load method descr</desc>
			//<arglist>Parameters 0 through 1
			//¶0: sender
			//¶1: e</arglist>

			string filePath = TDMInstallInfo.GetInstance().USER_APP_FOLDER_PATH+"\\RGGlobalOptions.xml";
			RGGlobalOptions data = null;
			// The slate list is filled before any slate text is assigned, so the saved or first
			// slate name can match an item.
			SetUOMSlateDropDown();
			if(File.Exists(filePath))
			{
				XmlSerializer xmlSerial =  new XmlSerializer(typeof(RGGlobalOptions));
				
				// The reader is closed in finally even when the XML fails to deserialize; the
				// exception still propagates out of Load.
				StreamReader sr = new StreamReader(filePath);
				try
				{
					data=(RGGlobalOptions)xmlSerial.Deserialize(sr);
				}
				finally
				{
					sr.Close();
				}
				// The grid and slate are set before the text boxes. Setting each text box raises
				// TextChanged, and a valid name calls Commit, which saves the grid as it is at
				// that moment.
				SetDefaultUncertGrid(data);
				this.cmbBoxUOM.Text		=data.UOMSlate;
				this.txtCaseNm.Text		=data.CaseNm;
				this.txtDataSetNm.Text	=data.DataSetNm;
				this.txtCalcOptNm.Text	=data.CalcOptNm;
				this.txtScenarioNm.Text	=data.ScenarioNm;
			}
			else
			{
				// Passing null makes SetDefaultUncertGrid build one row per variable from
				// GetAllVars, each with basis "%" and no value.
				SetDefaultUncertGrid(data);//set with nulls!!!
				// Each assignment raises TextChanged, and SetGlobalOpts writes only when all four
				// names are non-empty. The file is therefore first written when the last box,
				// scenario, is set.
				this.txtCaseNm.Text		="Case~";
				this.txtDataSetNm.Text	="DataSet~";
				this.txtCalcOptNm.Text	="CalcOpt~";
				this.txtScenarioNm.Text	="Scenario~";
				// Assumes the slate list has at least one item; with none, Items[0] throws.
				this.cmbBoxUOM.Text		=this.cmbBoxUOM.Items[0].ToString();
			}
		} //</method>

		private void cmbBoxUOM_Click(object sender, System.EventArgs e)
		{	//<method><desc>cmbBoxUOM_Click method descr</desc>
			//<arglist>Parameters 0 through 1
			//¶0: sender
			//¶1: e</arglist>
				SetUOMSlateDropDown();
		} //</method>
		#endregion

		/// <summary>
		/// <para>sets the global options.</para>
		/// </summary>
		//<method>
		private void SetGlobalOpts()
		{	
			// Any non-empty ErrorProvider message, set by txtNm_TextChanged, blocks the save for
			// all fields, grid included.
			if(this.errorProvider1.GetError(this.txtCaseNm)!="" || this.errorProvider1.GetError(this.txtDataSetNm)!="" ||
				this.errorProvider1.GetError(this.txtCalcOptNm)!="" || this.errorProvider1.GetError(this.txtScenarioNm)!="")
			{
				MessageBox.Show("Global Options specifications can not be saved,\nas one or more specifications are incorrect.\nPlease correct the error and try again.",
								"Global Options save error",
								MessageBoxButtons.OK,
								MessageBoxIcon.Hand);
			}
			else
			{
			string filePath = TDMInstallInfo.GetInstance().USER_APP_FOLDER_PATH+"\\RGGlobalOptions.xml";
			RGGlobalOptions data = null;

			// An empty name skips the save silently, with no message. This happens while Load
			// fills the boxes one at a time.
			if(this.txtCaseNm.Text!=null && !this.txtCaseNm.Text.Equals("") &&
				this.txtDataSetNm.Text!=null && !this.txtDataSetNm.Text.Equals("") &&
				this.txtCalcOptNm.Text!=null && !this.txtCalcOptNm.Text.Equals("") &&
				this.txtScenarioNm.Text!=null && !this.txtScenarioNm.Text.Equals(""))
			{
				data = new RGGlobalOptions();
				data.CaseNm		= this.txtCaseNm.Text.Trim();
				data.DataSetNm	= this.txtDataSetNm.Text.Trim();
				data.CalcOptNm	= this.txtCalcOptNm.Text.Trim();
				data.ScenarioNm	= this.txtScenarioNm.Text.Trim();
				data.UOMSlate	= this.cmbBoxUOM.Text;

				double dblVal = 0.0;
				Uncertainity uc = null;
				// Row 0 is the header, so data row i maps to array slot i-1. For example, a grid
				// with 4 rows yields 3 entries.
				Uncertainity[] ucs = new Uncertainity[this.gridDefaults.Rows.Count-1];
				for(int i=1;i<this.gridDefaults.Rows.Count;i++)
				{
					uc = new Uncertainity();
					uc.Variable	=(this.gridDefaults[i,0]!=null)?(this.gridDefaults[i,0].ToString()):("");

					// A red border is the marker AfterEdit leaves on a rejected cell. A marked
					// value cell is not parsed, so uc.Value keeps whatever Uncertainity sets by
					// default.
					if(this.gridDefaults.GetCellRange(i,1).Style!=null)
					{//if error was set, no value was set!!!
						if(this.gridDefaults.GetCellRange(i,1).Style.Border.Color!=Color.Red)
						{ 
							if(this.gridDefaults[i,1]!=null)
							{
								// Parsed with NumberStyles.Any and the current culture. Text that
								// does not parse, or an empty cell, is stored as NaN, which the
								// grid later shows as blank.
								if(double.TryParse(this.gridDefaults[i,1].ToString(),
												NumberStyles.Any,
												null,
												out dblVal)) uc.Value = dblVal;
								else
									uc.Value = double.NaN;
							}
							else
								uc.Value = double.NaN;
							ucs[i-1] = uc;
						}
					}
					else
					{
						if(this.gridDefaults[i,1]!=null)
						{
							if(double.TryParse(this.gridDefaults[i,1].ToString(),
								NumberStyles.Any,
								null,
								out dblVal)) uc.Value = dblVal;
							else
								uc.Value = double.NaN;
						}
						else
							uc.Value = double.NaN;
						ucs[i-1] = uc;
					}

					// The basis step stores uc again, so a row whose value cell was marked still
					// ends up in the array with its basis. A slot stays null only if both cells
					// are marked.
					if(this.gridDefaults.GetCellRange(i,2).Style!=null) 
					{
						if(this.gridDefaults.GetCellRange(i,2).Style.Border.Color!=Color.Red)
						{
							uc.Basis	=(this.gridDefaults[i,2]!=null)?(this.gridDefaults[i,2].ToString()):("");
							ucs[i-1] = uc;
						}
					}
					else
					{
						uc.Basis	=(this.gridDefaults[i,2]!=null)?(this.gridDefaults[i,2].ToString()):("");
						ucs[i-1] = uc;
					}
				}

				data.Defaultuncerts = ucs;
					XmlSerializer xmlSerial =  new XmlSerializer(typeof(RGGlobalOptions));
					// The writer overwrites the whole file on each save, and the finally block
					// closes it even if serialization fails.
					StreamWriter sw = new StreamWriter(filePath);
					try
					{
						xmlSerial.Serialize(sw, data);
					}
					finally
					{
						sw.Close();
					}
				// m_data is updated only after a successful write, so VisibleChanged repaints from
				// what is on disk.
				m_data= data;
			}
			}
		} //</method>

		/// <summary>
		/// <para>sets the global options grid back to original.</para>
		/// </summary>
		/// <returns><para> void</para></returns>
		//<result>
		public void ResetGlobalOpts()
		{
			string filePath = TDMInstallInfo.GetInstance().USER_APP_FOLDER_PATH+"\\RGGlobalOptions.xml";
			RGGlobalOptions data = null;
			if(File.Exists(filePath))
			{
				XmlSerializer xmlSerial =  new XmlSerializer(typeof(RGGlobalOptions));
				StreamReader sr = new StreamReader(filePath);
				try
				{
					data=(RGGlobalOptions)xmlSerial.Deserialize(sr);
				}
				finally
				{
					sr.Close();
				}
				// Setting these boxes can raise TextChanged and Commit, which saves the grid as it
				// stands before the reload on the last line.
				this.txtCaseNm.Text		=data.CaseNm;
				this.txtDataSetNm.Text	=data.DataSetNm;
				this.txtCalcOptNm.Text	=data.CalcOptNm;
				this.txtScenarioNm.Text	=data.ScenarioNm;
			}
			else
			{
				this.txtCaseNm.Text		="Case~";
				this.txtDataSetNm.Text	="DataSet~";
				this.txtCalcOptNm.Text	="CalcOpt~";
				this.txtScenarioNm.Text	="Scenario~";
			}
				// Reloads the grid from the file data, or from GetAllVars when no file exists. The
				// UOM slate is not touched here.
				SetDefaultUncertGrid(data);//set with nulls!!!
		}	//</result>
		/// <summary>
		/// <para>sets the default uncert grid.</para>
		/// </summary>
		/// <param name="data">
		/// <para>RGGlobalOptions</para>
		/// </param>
		/// <returns><para> void</para></returns>
		//<result>
		public void SetDefaultUncertGrid(RGGlobalOptions data)
		{
			// Content is cleared, and the row count is cut back to the header row before data rows
			// are added, so rows from an earlier load never remain.
			gridDefaults.Clear(ClearFlags.Content);
			this.gridDefaults.Rows.Count	= Convert.ToInt32(m_DataGridDefns[NO_OF_ROWS_DEFAULT_UNCERT_GRID].ToString());
			this.gridDefaults.Cols.Count	= Convert.ToInt32(m_DataGridDefns[NO_OF_COLS_DEFAULT_UNCERT_GRID].ToString());
			// These captions and widths replace the ones InitializeComponent set. AfterEdit finds
			// the basis column by the caption "Basis" set here.
			this.gridDefaults.Cols[0].Caption= m_DataGridDefns[VAR_COL_NM].ToString();
			this.gridDefaults.Cols[1].Caption= m_DataGridDefns[UNCERT_VAL_COL_NM].ToString();
			this.gridDefaults.Cols[2].Caption= m_DataGridDefns[UNCERT_BASIS_COL_NM].ToString();
			this.gridDefaults.Cols[0].Width	= Convert.ToInt32(m_DataGridDefns[VAR_COL_WIDTH].ToString());
			this.gridDefaults.Cols[1].Width	= Convert.ToInt32(m_DataGridDefns[UNCERT_VAL_COL_WIDTH].ToString());
			this.gridDefaults.Cols[2].Width	= Convert.ToInt32(m_DataGridDefns[UNCERT_BASIS_COL_WIDTH].ToString());
			// Basis cells offer only "%" or "D", and the variable column is read-only by the table
			// entry.
			this.gridDefaults.Cols[2].ComboList="%|D";
			this.gridDefaults.Cols[0].AllowEditing=Convert.ToBoolean(m_DataGridDefns[VAR_COL_EDITING]);
			this.gridDefaults.Rows[0].Style=this.gridDefaults.Styles[DATAGRID_STYLE_COL_LABELS];
			if(data != null && 
				data.Defaultuncerts!=null &&
					data.Defaultuncerts.Length>0)
			{
				// Entry i goes to row i+1. For example, five stored entries give 1 + 5 = 6 rows.
				this.gridDefaults.Rows.Count	+= data.Defaultuncerts.Length;
				for(int i=0;i<data.Defaultuncerts.Length;i++)
				{
					this.gridDefaults[i+1,0]	=data.Defaultuncerts[i].Variable;
					// NaN, the saved form of a blank or unparsed value, leaves the cell empty. An
					// empty basis is shown as "%".
					if(!double.IsNaN(data.Defaultuncerts[i].Value))
						this.gridDefaults[i+1,1]	=data.Defaultuncerts[i].Value;
					this.gridDefaults[i+1,2]	=(!data.Defaultuncerts[i].Basis.Equals(""))?
												(data.Defaultuncerts[i].Basis)
												:("%");
				}
				this.m_data= data;
			}
			else
			{
				// Without saved entries, each variable gets a row with basis "%" and no value, and
				// m_data is left as it was.
				RGUtil rg = RGUtil.getInstance();
				ArrayList uncertVars = GetAllVars();
				this.gridDefaults.Rows.Count	+= uncertVars.Count;
				for(int i=0;i<uncertVars.Count;i++)
				{
					this.gridDefaults[i+1,0]	= uncertVars[i].ToString();
					this.gridDefaults[i+1,2]		= "%";
				}
			}
		}	//</result>

		/// <summary>
		/// <para> This will create UOMSlate dropdown.</para>
		/// </summary>
		/// <returns><para> void</para></returns>
		//<result>
		private void SetUOMSlateDropDown()
		{
			// The current selection is kept so it can be restored after the list is rebuilt, if
			// that slate name still exists.
			object selObj = cmbBoxUOM.SelectedItem;
			cmbBoxUOM.Items.Clear();
			UOMServ uomserv = UOMServ.instance();
			String[] uomslatelist = uomserv.getMasterSlateNames();
			int uomlen = uomslatelist.Length;
			for(int i=0;i<uomlen;i++)
			{
				cmbBoxUOM.Items.Add(uomslatelist[i]);
			}
			string filePath = TDMInstallInfo.GetInstance().USER_APP_FOLDER_PATH+"\\CustomUom.xml";
			if(File.Exists(filePath))
			{
				XmlSerializer xmlSerial =  new XmlSerializer(typeof(UOMSlates));
				 
				UOMSlates uomSlatesData = null;
				// A zero-length file is skipped. A file that fails to deserialize is ignored by
				// the catch, leaving only the master slates.
				if(fileAccessObj.getFileInfo(filePath).Length>0)
				{
					StreamReader sr = System.IO.File.OpenText(filePath);
					try
					{
						uomSlatesData = (UOMSlates)xmlSerial.Deserialize(sr);
					}
					catch(Exception)
					{
						// do nothing , file is blank
					}
					sr.Close();
				}
				if(uomSlatesData!=null)
				{
					CustomUomSlateXml [] CUSTOMSLATES = uomSlatesData.CUSTOMSLATES;
					if(CUSTOMSLATES!=null)
					{
						uomlen = CUSTOMSLATES.Length;
						for(int i=0;i<uomlen;i++)
							cmbBoxUOM.Items.Add(CUSTOMSLATES[i].NAME);
					}
				}
			}
			if(cmbBoxUOM.Items.Count>0)
			{
				// Defaults to the first slate, then switches back to the earlier selection when it
				// is still in the new list.
				cmbBoxUOM.Text = cmbBoxUOM.Items[0].ToString();
				if(selObj!=null)
				{
					if(cmbBoxUOM.Items.IndexOf(selObj)!=-1)
					{
						cmbBoxUOM.SelectedItem=selObj;
						cmbBoxUOM.Text = selObj.ToString();
					}
				}
			}
		} //</result>
		#region IRGCtrlDelegate Members

		/// <summary>
		/// IRGCtrlDelegate entry points: Commit saves the current controls to disk, and RollBack
		/// reloads them from disk.
		/// </summary>
		public void Commit()
		{	//<method><desc>method descr</desc>
			SetGlobalOpts();
		} //</method>

		public void RollBack()
		{	//<method><desc>method descr</desc>
			ResetGlobalOpts();
		} //</method>

		#endregion
		private void txtNm_TextChanged(object sender, System.EventArgs e)
		{	//<method><desc>txtNm_TextChanged method descr</desc>
			//<arglist>Parameters 0 through 1
			//¶0: sender
			//¶1: e</arglist>
				TextBox tb = (TextBox)sender;
				// The trimmed text is used only for the length test. The pattern runs on the raw
				// text, so a leading or trailing space counts as a disallowed character.
				string txtStr = tb.Text.Trim();

				StringBuilder errSb;
				Regex regEx = new Regex(@"[^a-zA-Z0-9~_]+");

				// The limit is three less than GetMaxLength. For example, a maximum of 20 allows
				// 17 characters, and an 18-character name is flagged.
				long totLength = RGDataAccess.getInstance().GetMaxLength()-3;
				// Empty text passes both tests, clears the error and commits, but SetGlobalOpts
				// then skips the save because a name is empty.
				if(regEx.IsMatch(tb.Text) || txtStr.Length>totLength)
				{
					errSb = new StringBuilder("");
					errSb.AppendLine("Global defaults can only contain [a-z,A-Z,0-9,~,_] and ");
					errSb.AppendFormat("should not exceed {0} character(s) of length",totLength);
					errorProvider1.SetError(tb,errSb.ToString());
				}
				else
				{
					errorProvider1.SetError(tb,"");
					// Every valid keystroke rewrites the options file.
					this.Commit();
				}
		} //</method>
		#region pvt Event Handlers
		private void gridDefaults_AfterEdit(object sender, RowColEventArgs e)
		{	//<method><desc>gridDefaults_AfterEdit method descr</desc>
			//<arglist>Parameters 0 through 1
			//¶0: sender
			//¶1: e</arglist>
			double double_val;

			// A basis edit re-checks the value cell to its left against the new basis. For
			// example, a value of 150 switched to basis "%" is marked red.
			if(gridDefaults.Cols[e.Col].Caption.Equals("Basis"))
			{
				// The old red marker is cleared first, so a value that now fits its basis is saved
				// again by SetGlobalOpts.
				if(gridDefaults.GetCellRange(e.Row,e.Col-1).Style!=null)
					gridDefaults.GetCellRange(e.Row,e.Col-1).Style.Clear(StyleElementFlags.Border);


				string basis = (this.gridDefaults[e.Row,2]!=null)?(this.gridDefaults[e.Row,2].ToString()):("");
				if(basis.Equals("%"))
				{
					string enteredValue = (this.gridDefaults[e.Row,e.Col-1]!=null)?
						(this.gridDefaults[e.Row,e.Col-1].ToString()):("");
					if(Double.TryParse(enteredValue, 
						NumberStyles.Any, 
						null, 
						out double_val))
					{
						// A "%" basis accepts 0 to 100 inclusive. On failure the cell is marked
						// with a double red border and the method returns without Commit.
						if(double_val<0 ||double_val>100)
						{
							gridDefaults.GetCellRange(e.Row, e.Col-1).StyleNew.Border.Style = BorderStyleEnum.Double;
							gridDefaults.GetCellRange(e.Row, e.Col-1).StyleNew.Border.Color = Color.Red;
							MessageBox.Show(this,"Valid Range for % Deviation: 0<=Value<=100",
								"Invalid % Deviation",
								MessageBoxButtons.OK);
							return;
						}
					}
				}
				else if(basis.Equals("D"))
				{
					// The -1 to 1 range under basis "D" is applied only to the variables named
					// "X", "XX" or "Y"; other variables take any value.
					if(this.gridDefaults[e.Row,0].ToString().Equals("X") || 
						this.gridDefaults[e.Row,0].ToString().Equals("XX") ||
						this.gridDefaults[e.Row,0].ToString().Equals("Y"))
					{
						string enteredValue = (this.gridDefaults[e.Row,e.Col-1]!=null)?
							(this.gridDefaults[e.Row,e.Col-1].ToString()):("");
						if(Double.TryParse(enteredValue, 
							NumberStyles.Any, 
							null, 
							out double_val))
						{
							if(double_val<-1 ||double_val >1)
							{
								gridDefaults.GetCellRange(e.Row, e.Col-1).StyleNew.Border.Style = BorderStyleEnum.Double;
								gridDefaults.GetCellRange(e.Row, e.Col-1).StyleNew.Border.Color = Color.Red;
								MessageBox.Show(this,"Valid Range for D Deviation for fractions: -1<=Value<=1",
									"Invalid D Deviation",
									MessageBoxButtons.OK);
								return;
							}
						}
					}
				}
				// A value that does not parse gets no range check here and is committed;
				// SetGlobalOpts saves it as NaN.
				this.Commit();
			}
			else//not basis
			{
				// A null cell skips all checks and the commit. An empty string passes as blank and
				// is committed.
				if(this.gridDefaults[e.Row,e.Col]!=null)
				{
					if(this.gridDefaults.GetCellRange(e.Row,e.Col).Style!=null)
						this.gridDefaults.GetCellRange(e.Row,e.Col).Style.Clear(StyleElementFlags.Border);
					string enteredValue = this.gridDefaults[e.Row,e.Col].ToString();
					if(!double.TryParse(enteredValue,NumberStyles.Any,null,	out double_val))
					{
						if(!enteredValue.Equals(""))
						{
							this.gridDefaults.GetCellRange(e.Row,e.Col).StyleNew.Border.Style = 
								BorderStyleEnum.Double;
							this.gridDefaults.GetCellRange(e.Row,e.Col).StyleNew.Border.Color = 
								Color.Red;
							MessageBox.Show(this,
								"Only numericals are allowed for deviation values",
								"Invalid Deviation",
								MessageBoxButtons.OK);
							return;
						}
					}
					else
					{
						// A numeric value is checked against the basis already in the row, with
						// the same ranges as the basis branch above.
						string basis = (this.gridDefaults[e.Row,2]!=null)?(this.gridDefaults[e.Row,2].ToString()):("");
						if(basis.Equals("%"))
						{
							if(double_val<0 ||double_val>100)
							{
								this.gridDefaults.GetCellRange(e.Row, e.Col).StyleNew.Border.Style = BorderStyleEnum.Double;
								this.gridDefaults.GetCellRange(e.Row, e.Col).StyleNew.Border.Color = Color.Red;
								MessageBox.Show(this,"Valid Range for % Deviation: 0<=Value<=100",
									"Invalid % Deviation",
									MessageBoxButtons.OK);
								return;
							}
						}
						else if(basis.Equals("D"))
						{
							if(this.gridDefaults[e.Row,0].ToString().Equals("X") || 
								this.gridDefaults[e.Row,0].ToString().Equals("XX") ||
								this.gridDefaults[e.Row,0].ToString().Equals("Y"))
							{
								if(double_val<-1||double_val>1)
								{
									this.gridDefaults.GetCellRange(e.Row, e.Col).StyleNew.Border.Style = BorderStyleEnum.Double;
									this.gridDefaults.GetCellRange(e.Row, e.Col).StyleNew.Border.Color = Color.Red;
									MessageBox.Show(this,"Valid Range for D Deviation for fractions: -1<=Value<=1",
										"Invalid D Deviation",
										MessageBoxButtons.OK);
									return;
								}
							}
						}
					}
					this.Commit();
				}
			}
		} //</method>

		private void gridDefaults_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{	//<method><desc>gridDefaults_KeyDown method descr</desc>
			//<arglist>Parameters 0 through 1
			//¶0: sender
			//¶1: e</arglist>
				if(e.KeyData.ToString().Equals("Delete"))	this.Commit();
		} //</method>

		private void gridDefaults_VisibleChanged(object sender, System.EventArgs e)
		{	//<method><desc>gridDefaults_VisibleChanged method descr</desc>
			//<arglist>Parameters 0 through 1
			//¶0: sender
			//¶1: e</arglist>
			if(((C1FlexGrid)sender).Visible)
			{
				// Widths are reset from the static table each time the grid becomes visible.
				gridDefaults.Cols[0].Width	= Convert.ToInt32(m_DataGridDefns[VAR_COL_WIDTH].ToString());
				gridDefaults.Cols[1].Width	= Convert.ToInt32(m_DataGridDefns[UNCERT_VAL_COL_WIDTH].ToString());
				gridDefaults.Cols[2].Width	= Convert.ToInt32(m_DataGridDefns[UNCERT_BASIS_COL_WIDTH].ToString());

				if(m_data!=null && 
					m_data.Defaultuncerts!=null &&
					m_data.Defaultuncerts.Length>0)
				{
					// Value and basis cells are repainted from m_data, entry i to row i+1, so
					// unsaved edits in those columns are replaced. A NaN value is shown as an
					// empty cell.
					for(int i=0;i<m_data.Defaultuncerts.Length;i++)
					{
						gridDefaults.Clear(ClearFlags.Content,i+1,1);
						if(!double.IsNaN(m_data.Defaultuncerts[i].Value))
							gridDefaults[i+1,1]	=m_data.Defaultuncerts[i].Value;
						else
							gridDefaults[i+1,1]	= "";
						gridDefaults[i+1,2]	=(!m_data.Defaultuncerts[i].Basis.Equals(""))?
							(m_data.Defaultuncerts[i].Basis)
							:("%");
					}
				}
				else
				{
					// With no cached entries, every value cell is blanked and bases are left as
					// they are.
					for(int j=1;j<this.gridDefaults.Rows.Count;j++)
					{
						gridDefaults[j,1] = "";
						gridDefaults.Clear(ClearFlags.Content,j,1);
					}
				}
			}
		} //</method>

		private void cmbBoxUOM_SelectionChangeCommitted(object sender, System.EventArgs e)
		{
			// SelectionChangeCommitted is raised only by a user choice, not by setting Text in
			// code, so Load and SetUOMSlateDropDown do not commit through here.
			Commit();
		}
		#endregion
		
	} //</class>
}
