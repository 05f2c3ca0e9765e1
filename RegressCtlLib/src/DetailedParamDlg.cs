/*
 * Lets the user edit, in a grid, the fitted parameters of one component pair of a regression
 * scenario and then store them. The caller sets Compi and Compj before the form loads. Load then
 * finds that pair in the scenario, or falls back to the calculation option's parameter names, and
 * fills one grid row per parameter. Every cell edit rebuilds the whole pair from the grid into
 * editedParams. Apply sets that pair in the scenario and writes all the scenario's parameters
 * through RGDataAccess.getInstance(), while Cancel only disposes the form.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using TDMAccess;
using C1.Win.C1FlexGrid;

namespace RegressCtlLib
{
	/// <summary>
	/// Edits the fitted parameters of one component pair: the fixed flag, the initial estimate and
	/// the bounds. Cell edits stay in the dialog until Apply writes them into the scenario and
	/// stores it; Cancel drops them.
	/// </summary>
	public class DetailedParamDlg : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblCompiNm;
		private System.Windows.Forms.Label lblCompi;
		private System.Windows.Forms.Label lblCompjNm;
		private System.Windows.Forms.Label lblCompj;
		private C1.Win.C1FlexGrid.C1FlexGrid detParamGrid;

		private System.Windows.Forms.GroupBox grpBoxRGCtrls;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnApply;

		// structures to hold the detailed parameter information
		// for regression
		private RGScenario rgScenario;
		private CalcOption calcOption;
		/// <summary>
		/// Pair found in rgScenario for compi and compj at load; it is null when the scenario has
		/// no such pair, and then the rows carry no ParamValue.
		/// </summary>
		private RGScenarioBinParams paramToParse;
		/// <summary>
		/// Pair rebuilt from the grid after each edit; it stays null until the first edit, so Apply
		/// without edits stores the scenario unchanged.
		/// </summary>
		private RGScenarioBinParams editedParams;
		private string compi;
		private string compj;

		// culture of parameters
		private IFormatProvider culture = new System.Globalization.CultureInfo("en-GB");

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public DetailedParamDlg(RGScenario rgScenario, CalcOption calcOption)
			:base()
		{
			InitializeComponent();

			this.rgScenario = rgScenario;
			this.calcOption = calcOption;

			// Gray, centered style that Load puts on header row 0; the Boolean style below goes on
			// column 1, which holds the fixed flag.
			CellStyle fixedParam = detParamGrid.Styles.Add("DetParamColumnLabel");
			fixedParam.BackColor = Color.LightGray;
			fixedParam.TextAlign = TextAlignEnum.CenterCenter;

			CellStyle detParam = detParamGrid.Styles.Add("FixedParam");
			detParam.DataType = typeof(System.Boolean);


		}

		/// <summary>
		/// Must be set before the form loads, since Load matches the pair and fills the labels from
		/// these values.
		/// </summary>
		public object Compi
		{
			set{compi = (string)value;}
		}

		public object Compj
		{
			set{compj = (string)value;}
		}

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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DetailedParamDlg));
			this.lblCompiNm = new System.Windows.Forms.Label();
			this.lblCompi = new System.Windows.Forms.Label();
			this.lblCompjNm = new System.Windows.Forms.Label();
			this.lblCompj = new System.Windows.Forms.Label();
			this.detParamGrid = new C1.Win.C1FlexGrid.C1FlexGrid();
			this.grpBoxRGCtrls = new System.Windows.Forms.GroupBox();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnApply = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.detParamGrid)).BeginInit();
			this.grpBoxRGCtrls.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblCompiNm
			// 
			this.lblCompiNm.Location = new System.Drawing.Point(112, 48);
			this.lblCompiNm.Name = "lblCompiNm";
			this.lblCompiNm.Size = new System.Drawing.Size(328, 24);
			this.lblCompiNm.TabIndex = 8;
			this.lblCompiNm.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblCompi
			// 
			this.lblCompi.Location = new System.Drawing.Point(24, 48);
			this.lblCompi.Name = "lblCompi";
			this.lblCompi.Size = new System.Drawing.Size(80, 23);
			this.lblCompi.TabIndex = 6;
			this.lblCompi.Text = "Component [i]";
			this.lblCompi.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lblCompjNm
			// 
			this.lblCompjNm.Location = new System.Drawing.Point(112, 16);
			this.lblCompjNm.Name = "lblCompjNm";
			this.lblCompjNm.Size = new System.Drawing.Size(328, 23);
			this.lblCompjNm.TabIndex = 9;
			this.lblCompjNm.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblCompj
			// 
			this.lblCompj.Location = new System.Drawing.Point(24, 16);
			this.lblCompj.Name = "lblCompj";
			this.lblCompj.Size = new System.Drawing.Size(80, 23);
			this.lblCompj.TabIndex = 7;
			this.lblCompj.Text = "Component [j]";
			this.lblCompj.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// detParamGrid
			// 
			this.detParamGrid.BackColor = System.Drawing.SystemColors.Window;
			this.detParamGrid.ColumnInfo = "5,0,0,0,0,85,Columns:";
			this.detParamGrid.Location = new System.Drawing.Point(16, 88);
			this.detParamGrid.Name = "detParamGrid";
			this.detParamGrid.Rows.Count = 0;
			this.detParamGrid.Rows.Fixed = 0;
			this.detParamGrid.Size = new System.Drawing.Size(432, 240);
			this.detParamGrid.Styles = new C1.Win.C1FlexGrid.CellStyleCollection("Fixed{BackColor:Control;ForeColor:ControlText;Border:Flat,1,ControlDark,Bo" +
				"th;}\tHighlight{BackColor:Highlight;ForeColor:HighlightText;}\tSearch{BackColor:" +
				"Highlight;ForeColor:HighlightText;}\tFrozen{BackColor:Beige;}\tEmptyArea{BackCol" +
				"or:AppWorkspace;Border:Flat,1,ControlDarkDark,Both;}\tGrandTotal{BackColor:Black" +
				";ForeColor:White;}\tSubtotal0{BackColor:ControlDarkDark;ForeColor:White;}\tSubt" +
				"otal1{BackColor:ControlDarkDark;ForeColor:White;}\tSubtotal2{BackColor:ControlD" +
				"arkDark;ForeColor:White;}\tSubtotal3{BackColor:ControlDarkDark;ForeColor:White;" +
				"}\tSubtotal4{BackColor:ControlDarkDark;ForeColor:White;}\tSubtotal5{BackColor:Co" +
				"ntrolDarkDark;ForeColor:White;}\t");
			this.detParamGrid.TabIndex = 5;
			this.detParamGrid.AfterEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.detParamGrid_AfterEdit);
			// 
			// grpBoxRGCtrls
			// 
			this.grpBoxRGCtrls.Controls.Add(this.btnCancel);
			this.grpBoxRGCtrls.Controls.Add(this.btnApply);
			this.grpBoxRGCtrls.Location = new System.Drawing.Point(144, 336);
			this.grpBoxRGCtrls.Name = "grpBoxRGCtrls";
			this.grpBoxRGCtrls.Size = new System.Drawing.Size(176, 48);
			this.grpBoxRGCtrls.TabIndex = 10;
			this.grpBoxRGCtrls.TabStop = false;
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(88, 16);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 6;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnApply
			// 
			this.btnApply.Location = new System.Drawing.Point(8, 16);
			this.btnApply.Name = "btnApply";
			this.btnApply.TabIndex = 5;
			this.btnApply.Text = "Apply";
			this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
			// 
			// DetailedParamDlg
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(464, 390);
			this.Controls.Add(this.grpBoxRGCtrls);
			this.Controls.Add(this.lblCompjNm);
			this.Controls.Add(this.lblCompiNm);
			this.Controls.Add(this.lblCompj);
			this.Controls.Add(this.lblCompi);
			this.Controls.Add(this.detParamGrid);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "DetailedParamDlg";
			this.Text = "DetailedParamDlg";
			this.Load += new System.EventHandler(this.DetailedParamDlg_Load);
			((System.ComponentModel.ISupportInitialize)(this.detParamGrid)).EndInit();
			this.grpBoxRGCtrls.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void DetailedParamDlg_Load(object sender, System.EventArgs e)
		{
			// determine if we need to use the calcoption or rgscenario object
			// for fixed parameters
			int numParams = 0;
			ArrayList regParams = null;	

			// The first pair whose names match both values wins; a pair stored the other way round
			// (j then i) does not match.
			foreach(RGScenarioBinParams tmp in this.rgScenario.RegParams)
			{
				if (tmp.CompiNm.Equals(compi) && tmp.CompjNm.Equals(compj))
				{
					paramToParse = tmp;
					break;
				}
			}			
			
			if (paramToParse != null)
				numParams = paramToParse.Params.Count;
			else
			{
				// With no stored pair, the rows get only names from the calc option, and the other
				// columns stay empty.
				regParams = calcOption.GetRegParams();
				numParams = regParams.Count;
			}

			// set component labels 
			lblCompiNm.Text = compi;
			lblCompjNm.Text = compj;

			// setup the Grid
			detParamGrid.Clear();
			// Row 0 is the fixed header, so parameter k sits in grid row k+1.
			detParamGrid.Rows.Count = 1 + numParams;
			detParamGrid.Rows.Fixed = 1;			
			
			detParamGrid.Cols.Count = 5;
			detParamGrid.Cols[0].Caption = "Parameter";
			detParamGrid.Cols[1].Caption = "Fixed";
			detParamGrid.Cols[2].Caption = "Init. Estimate";
			detParamGrid.Cols[3].Caption = "LO Bnd";
			detParamGrid.Cols[4].Caption = "Up Bnd";				

			detParamGrid.Cols[0].AllowEditing = false;
			detParamGrid.Cols[1].Style = detParamGrid.Styles["FixedParam"];
			detParamGrid.Rows[0].Style = detParamGrid.Styles["DetParamColumnLabel"];

			// Parse and display the previously entered parameter values
			if (paramToParse != null)
			{
				RGScenarioParam p = null;				
				for (int i = 0; i < numParams; i++)
				{
					p = (RGScenarioParam) paramToParse.Params[i];
					detParamGrid[i + 1, 0] = p.ParamNm;
					detParamGrid[i + 1, 1] = p.FixedParam;
					// A stored -1.5e+35 shows as an empty cell. ParseRegParamGrid turns empty or
					// unparseable text back into -1.5e+35, so unset values round-trip unchanged.
					detParamGrid[i + 1, 2] = (p.InitialValue != -1.5e+35) ? p.InitialValue.ToString() : "";
					detParamGrid[i + 1, 3] = (p.LoBound != -1.5e+35) ? p.LoBound.ToString(): "";
					detParamGrid[i + 1, 4] = (p.UpBound != -1.5e+35) ? p.UpBound.ToString() : "";
				}		
			}
			// otherwise set the parameter names
			else
			{
				for (int j = 0; j < numParams; j++)
					detParamGrid[j+1, 0] = regParams[j].ToString();
			}			
		}

		private void detParamGrid_AfterEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
		{
			// The whole pair is rebuilt on every edit and kept until Apply sets it in
			// rgScenario.
			ParseRegParamGrid();
		}

		// Parse the Regression Parameter grid
		private void ParseRegParamGrid()
		{		
			int numRows = detParamGrid.Rows.Count;
			int numCols = detParamGrid.Cols.Count;

			RGScenarioParam p = null;
			ArrayList regParams = new ArrayList();
			RGScenarioBinParams rgScenarioParam = new RGScenarioBinParams();
			
			double dummy;
			// Rows map by position to paramToParse.Params (row i to index i-1), so ParamValue is
			// carried over correctly only while the row order matches the order used at load.
			for (int i = 1; i < numRows; i++)
			{
				p = new RGScenarioParam();
				p.ParamNm = detParamGrid[i, 0].ToString();
				// An empty fixed cell converts to false.
				p.FixedParam = Convert.ToBoolean(detParamGrid[i, 1]);
				// With a null provider the text parses in the current culture. For example, an
				// empty cell gives null, then "", TryParse fails and InitialValue becomes
				// -1.5e+35.
				if (double.TryParse(detParamGrid[i, 2] != null ? detParamGrid[i, 2].ToString() : "", 
					System.Globalization.NumberStyles.Any, null, out dummy))
					p.InitialValue = dummy;
				else p.InitialValue = -1.5e+35;
				if (double.TryParse(detParamGrid[i, 3] != null ? detParamGrid[i, 3].ToString() : "", 
					System.Globalization.NumberStyles.Any, null, out dummy))
					p.LoBound = dummy;
				else p.LoBound = -1.5e+35;
				if (double.TryParse(detParamGrid[i, 4] != null ? detParamGrid[i, 4].ToString() : "", 
					System.Globalization.NumberStyles.Any, null, out dummy))
					p.UpBound = dummy;
				else p.UpBound = -1.5e+35;
				if (paramToParse != null)
					p.ParamValue = ((RGScenarioParam) paramToParse.Params[i - 1]).ParamValue;
				regParams.Add(p);
			}

			// create the pair
			rgScenarioParam.CompiNm = compi;
			rgScenarioParam.CompjNm = compj;
			rgScenarioParam.Params = regParams;

			// keep the parameters until Apply sets them in the rgscenario object
			editedParams = rgScenarioParam;
		}

		private void btnApply_Click(object sender, System.EventArgs e)
		{
			RGDataAccess rgAccess = RGDataAccess.getInstance();

			// Without any edit the scenario is saved as it already is.
			if (editedParams != null)
				rgScenario.SetBinParams(editedParams);

			// Case and scenario ids are looked up by name, and then every pair in RegParams is
			// written, not just this one.
			int caseID = rgAccess.getRegressCaseId(rgScenario.CaseNm);

			int scenarioID = rgAccess.getScenario(caseID, rgScenario.ScenarioNm);

			// update params
			rgAccess.SetParamsAttrs(caseID, scenarioID, rgScenario.RegParams);

			// Disposing closes the form; Cancel does the same without touching rgScenario, so
			// edits held only in editedParams are lost.
			this.Dispose();
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.Dispose();
		}
	}
}
