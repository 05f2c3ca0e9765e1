/*
 * Saves the data-set editor's entries and handles its setup events. btnSave_Click turns the
 * selected variables into columns: one per plain variable, and one per component for per-component
 * variables. It merges each cell's uncertainty with the per-variable defaults typed into
 * defaultDataGrid, then sends the arrays and option flags to rgServer. The setup handlers move
 * variables and components between the available and selected lists, keep the isobaric pressure
 * and isothermal temperature out of the selected variables, and pass control to
 * btnOkDataSetUp_Click. initializeDefaultDataGrid and initializeDataGrid build the two grids whose
 * layout btnSave_Click reads back, with -1.5e35 marking a missing number and -2111111111 a missing
 * flag throughout.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

using C1.Win.C1FlexGrid;

using TDMAccess;
using TDMCtlLib;

namespace RegressCtlLib
{
	/// <summary>
	/// Summary description for DataSetControl.
	/// </summary>
	public partial class DataSetControl : System.Windows.Forms.UserControl
	{
		#region Data Entry/Event Handlers
		
		#region Save
		public void btnSave_Click(object sender, System.EventArgs e)
		{
			// Nothing is saved until a column layout exists; an empty header would give zero-width
			// arrays.
			if(colHeader == null) return;
			if(colHeader.Length == 0) return;

			// Called first because the arrays below are sized from dataRowForSave and filled from
			// its rows.
			copyGridDataToModelObject();

			// Arrays are sized for every stored row, but only the first ii rows receive kept data,
			// and ii is the row count passed to the server.
			double[,] dataPoints = new double[dataRowForSave.Count,colHeader.Length];
			double[,] dataUncert = new double[dataRowForSave.Count,colHeader.Length];
			int[,] dataIndic = new int[dataRowForSave.Count,colHeader.Length];
			string[] units = new string[colHeader.Length];
			string[] uuncert = new string[colHeader.Length];
			string[] uunit = new string[colHeader.Length];
			double[] dfUncert = new double[colHeader.Length];
			int[] DAFlag = new int[colHeader.Length];
			// Per-component variables expand to one column per entry in dataSetCompsView, so k
			// advances by nComp for them; e.g. variables T and x with 3 components put T in column
			// 0 and x in columns 1 to 3, four columns in all, which must match colHeader.Length.
			int nComp = dataSetCompsView.Items.Count;
			int k = 0;
			
			// Builds each column's default uncertainty (dfUncert), its text and basis (uuncert,
			// uunit) and its default basis flag (DAFlag) from row i+1 of defaultDataGrid, whose
			// column 1 holds the value and column 2 the basis.
			for(int i=0; i<dataTypeVarsView_Select1.Items.Count; i++)
			{
				DSVarInfo varInfo = (DSVarInfo)dataTypeVarsView_Select1.Items[i].Tag;
				switch(varInfo.isNComp)
				{
					case 0:
					// Starts from the missing markers so a blank or unparsable default stays
					// undefined: double.Parse throws, the exception is only logged, and dfUncert
					// keeps -1.5e35.
					dfUncert[k] = -1.5e35;
					DAFlag[k] = -2111111111;
					uuncert[k] = (defaultDataGrid[i+1, 1]==null) ?
						"" : defaultDataGrid[i+1, 1].ToString();
					
					uunit[k] = defaultDataGrid[i+1, 2]==null ? "" : defaultDataGrid[i+1, 2].ToString();

					try
					{
						dfUncert[k] = double.Parse(uuncert[k].Trim(),
							System.Globalization.NumberStyles.Any);
						// A percentage default must lie in 0 to 100; e.g. 120 with basis % becomes
						// -1.5e35, while 120 with basis D is kept.
						if(uunit[k].Equals("%"))
						{
							if((dfUncert[k]<0.0) || (dfUncert[k]>100.0))
								dfUncert[k] = -1.5e35;
						}
					}
					catch(Exception exp)
					{
						Console.WriteLine(exp.Message);
					}
					
					// Basis D gives flag 0; any other basis, blank included, gives 1, which later
					// makes blank-indicator item uncertainties count as percentages.
					if(uunit[k].Trim().Equals("D"))
						DAFlag[k] = 0;
					else
						DAFlag[k] = 1;

					k++;
					break;

					case 1:
					// Every component column of the variable gets the same default, taken from the
					// variable's single row in defaultDataGrid.
					for(int kk=k; kk < k+nComp; kk++)
					{
						dfUncert[kk] = -1.5e35;
						DAFlag[kk] = -2111111111;
						uuncert[kk] = defaultDataGrid[i + 1, 1] == null ? "" : defaultDataGrid[i + 1, 1].ToString();
						uunit[kk] = defaultDataGrid[i+1, 2]==null ? "" : defaultDataGrid[i+1, 2].ToString();

						try
						{
							dfUncert[kk] = double.Parse(uuncert[kk].Trim(),
								System.Globalization.NumberStyles.Any);
							if(uunit[kk].Equals("%"))
							{
								if((dfUncert[kk]<0.0) || (dfUncert[kk]>100.0))
									dfUncert[kk] = -1.5e35;
							}
						}
						catch(Exception exp)
						{
							Console.WriteLine(exp.Message);
						}
						
						if(uunit[kk].Trim().Equals("D"))
							DAFlag[kk] = 0;
						else
							DAFlag[kk] = 1;
					}
					k += nComp;
					break;
				}
			}

			// ii counts kept rows: each row is written at index ii, and ii advances only when at
			// least one point is defined, so an all-missing row is overwritten by the next one.
			int ii = 0;
			for(int i=0; i<dataRowForSave.Count; i++)
			{
				System.Collections.ArrayList dataRowTemp;
				dataRowTemp = ((DataRow) dataRowForSave[i]).data;
				bool ddf = false;

				for(int j=0; j<dataRowTemp.Count; j++)
				{
					DataItem dataItemTemp;
					dataItemTemp = (DataItem) dataRowTemp[j];
					// Data row i sits in grid row i+2, after the header and unit rows, and column
					// j's value sits in grid column 1+3*j; a cell whose style name starts with
					// ERROR is saved as missing whatever its stored value.
					CellStyle cs = dataSetGrid.GetCellStyle(i+2,1+3*j);
					if(cs!=null && cs.Name.ToUpper().StartsWith("ERROR"))
						dataPoints[ii,j] = -1.5e35;
					else 
						dataPoints[ii,j] = dataItemTemp.DataPoint;

					ddf = ddf || (!(dataPoints[ii,j] == -1.5e35));

					// An item's own uncertainty overrides the column default. It counts as a
					// percentage when its indicator is %, or blank on a column whose DAFlag is 1,
					// and must then lie in (0, 100]; e.g. 0 or 150 become -1.5e35.
					if(dataItemTemp.Uncertainity != -1.5e35)
					{
						dataUncert[ii,j] = dataItemTemp.Uncertainity;	
						if( (dataItemTemp.Indicator.Trim().Equals("%")) ||
							((dataItemTemp.Indicator.Trim().Equals("")) && 
							(DAFlag[j] == 1) ) )
						{
							if((dataUncert[ii,j] <=0.0)||
								(dataUncert[ii,j] > 100.0))
								dataUncert[ii,j] = -1.5e35;
						}

					}
					else
						dataUncert[ii,j] = dfUncert[j];

					// Indicator is missing whenever the uncertainty is missing; otherwise it is 0
					// for an explicit D, 1 for any other explicit indicator, and the column's
					// DAFlag when blank.
					if(dataUncert[ii,j] == -1.5e35)
						dataIndic[ii,j] = -2111111111;
					else if(!dataItemTemp.Indicator.Trim().Equals(""))
					{
						if(dataItemTemp.Indicator.Trim().Equals("D"))
							dataIndic[ii,j] = 0;
						else
							dataIndic[ii,j] = 1;
					}
					else
						dataIndic[ii,j] = DAFlag[j];

				}
				if(ddf)
					ii++;
			}

			// Units come from slot 1 of the object array that initializeDataGrid stored in each
			// data column's header cell at grid column 3*i+1.
			for(int i=0; i<units.Length; i++)
			{
				CellRange cellRange;
				cellRange = this.dataSetGrid.GetCellRange(0, (3*i+1));
				units[i] = ((object[])(cellRange.UserData))[1].ToString();

			}
			
			// The data arrays are sent only when rows are stored; the flags below are sent either
			// way.
			if(dataRowForSave.Count > 0)
				rgServer.SetDataGridDataArr(dataSetObj.caseId, dataSetObj.dataSetId,	ii,
					dataPoints,dataUncert, dataIndic, units, dfUncert, DAFlag);

			dataSetObj.exptDataFlag = chkExptDataOnly.Checked;
			dataSetObj.uncertFlag = chkUncert.Checked;
			dataSetObj.allCompFlag = checkAllComps.Checked;
			// Basis code 0 means mole fraction is checked and 1 means it is not; the same code
			// goes to SetCompBasisFlag.
			rgServer.setMiscFlag(dataSetObj.caseId,dataSetObj.dataSetId, 
				radioMoleFrac.Checked?0:1, 
				dataSetObj.exptDataFlag,dataSetObj.uncertFlag,
				dataSetObj.allCompFlag,dataSetObj.propMoleBasis); 

			rgServer.SetCompBasisFlag(dataSetObj.caseId,dataSetObj.dataSetId,(radioMoleFrac.Checked?0:1));
			
			return;

		}
		#endregion
		
		#region dataTypeVarsView_Select1 changed to isothermal or isobaric
		/// <summary>
		/// When the Isobaric check box is checked, let the user enter any value for
		/// isobaric pressure.
		/// </summary>

		private void rdIsobaric_CheckedChanged(object sender, System.EventArgs e)
		{
			// The pressure box and its unit control are editable only while isobaric is checked.
			tbPres.Enabled = chkBoxIsobaric.Checked;
			axPVUOMPres.Enabled = chkBoxIsobaric.Checked;
			handleIsoCondition(sender);
		}

		/// <summary>
		/// When the Isothermal check box is checked, let the user enter any value for
		/// isothermal temperature.
		/// </summary>
		private void rdIsotherm_CheckedChanged(object sender, System.EventArgs e)
		{
			tbTemp.Enabled = chkBoxIsothermal.Checked;
			axPVUOMTemp.Enabled = chkBoxIsothermal.Checked;
			handleIsoCondition(sender);
		}

		private void tbTemp_TextChanged(object sender, System.EventArgs e)
		{
			handleIsoCondition(sender);
		}

		private void tbTemp_Validated(object sender, System.EventArgs e)
		{
			double Temp;

			// An empty box is not rejected here: TryParse fails and leaves Temp at 0, which is
			// then range-checked like any entry. Selecting the box again puts focus back for
			// correction.
			if(!Double.TryParse(tbTemp.Text,System.Globalization.NumberStyles.Any,  null, out Temp) && tbTemp.Text != "")
			{
				MessageBox.Show("Value entered for IsoThermal is not a valid number.\nPlease correct.", "Invalid number",
					MessageBoxButtons.OK, MessageBoxIcon.Stop);
				tbTemp.Select();
				return;
			}

			// The range check is done in kelvin, so the limits shown to the user are 0 K and 5000
			// K converted back into the chosen unit.
			double actTemp = UOMServ._instance.convert(Temp, "Temp", axPVUOMTemp.Text, "K");

			if(actTemp <0 || actTemp >5000)
			{
				MessageBox.Show("Invalid temperature entered.\nValid range in (" +
							axPVUOMTemp.Text+") is:\n"+
							(UOMServ._instance.convert(0.0, "Temp", "K", axPVUOMTemp.Text).ToString())+
							" < T < " + 
							(UOMServ._instance.convert(5000.0, "Temp", "K", axPVUOMTemp.Text).ToString()),
							"Invalid Temperature",
								MessageBoxButtons.OK, MessageBoxIcon.Stop);
				tbTemp.Select();
				return;
			}
			else
			{
				checkDataSetUpStatus();
			}
		}

		private void tbPres_TextChanged(object sender, System.EventArgs e)
		{
			handleIsoCondition(sender);
		}

		private void tbPres_Validated(object sender, System.EventArgs e)
		{
			double pres;

			// Same rules as tbTemp_Validated, with the range checked in kPa between 0 and 1e20.
			if(!(Double.TryParse(tbPres.Text,System.Globalization.NumberStyles.Any,null, out pres)) && tbPres.Text != "")
			{
				MessageBox.Show("Value entered for IsoBaric is not a valid number.\nPlease correct.", "Invalid number",
					MessageBoxButtons.OK, MessageBoxIcon.Stop);
				tbPres.Select();
				return;
			}

			double actPres = UOMServ._instance.convert(pres, "PRES", axPVUOMPres.Text, "kPa");
			
			if(actPres <0 || actPres >1e20)
			{
				MessageBox.Show("Invalid pressure entered.\nValid range in (" +
							axPVUOMPres.Text+") is:\n"+
							(UOMServ._instance.convert(0.0, "PRES", "kPa", axPVUOMPres.Text).ToString())+
							" < P < " + 
							(UOMServ._instance.convert(1.0e20, "PRES", "kPa", axPVUOMPres.Text).ToString()),
							"Invalid Pressure", 
							MessageBoxButtons.OK, MessageBoxIcon.Stop);
				tbPres.Select();
				return;
			}
			else
			{
				checkDataSetUpStatus();
			}
		}

		/// <summary>
		/// This method moves the pressure (isobaric) and temperature (isothermal)
		/// rows used as iso conditions from dataTypeVarsView_Select1 back to
		/// dataTypeVarsView_Available1.
		/// </summary>
		private void handleIsoCondition(object sender) {
			// Skipped while isProgrammatic is set, so filling controls from code neither moves
			// variables nor reruns setup.
			if(this.isProgrammatic == true) return;
			// Slot 0 holds the pressure description and slot 1 the temperature description, each
			// filled only when its iso option is checked.
			String[] isoVariableDesc = new String[] {"", ""};
			double tempData;

			TextBox txtBoxV = null;
			AxPVUOMLib.AxPVUOM axPVUOMV = null;
			if(chkBoxIsobaric.Checked) {
				isoVariableDesc[0] = this.rgUtilObj.GetVarDescFromName("P");
				txtBoxV = tbPres;
				axPVUOMV = axPVUOMPres;

			} else {
				// Clearing a non-empty box raises its TextChanged handler, which calls this method
				// again.
				tbPres.Text = "";
			}
			if(txtBoxV!=null) {
				if(double.TryParse(txtBoxV.Text.Trim(), 
					System.Globalization.NumberStyles.Any, null, out tempData)) {	
					// The box's Tag gets the entered value converted from the unit control's
					// current unit to the unit in slot 1 of that control's Tag array, within the
					// dimension in slot 0; text that does not parse stores -1.5e35.
					txtBoxV.Tag = UOMServ._instance.convert(tempData, 
						((object[])axPVUOMV.Tag)[0].ToString(), 
						axPVUOMV.Unit, 
						((object[])axPVUOMV.Tag)[1].ToString());
				} else {
					txtBoxV.Tag = -1.5e35;
				}
			}
			txtBoxV = null;
			axPVUOMV = null;


			if(chkBoxIsothermal.Checked) {
				isoVariableDesc[1] = this.rgUtilObj.GetVarDescFromName("T");
				txtBoxV = tbTemp;
				axPVUOMV = axPVUOMTemp;
			} else {
				tbTemp.Text = "";
			}
			if(txtBoxV!=null) {
				if(double.TryParse(txtBoxV.Text.Trim(), 
					System.Globalization.NumberStyles.Any, null, out tempData)) {	
					txtBoxV.Tag = UOMServ._instance.convert(tempData, 
						((object[])axPVUOMV.Tag)[0].ToString(), 
						axPVUOMV.Unit, 
						((object[])axPVUOMV.Tag)[1].ToString());
				} else {
					txtBoxV.Tag = -1.5e35;
				}
			}
			int ct = this.dataTypeVarsView_Select1.Items.Count;
			// Moves matching rows back to the available list; i and ct step back after RemoveAt so
			// the item that shifted into slot i is not skipped.
			for(int i = 0; i < ct; i++){
				if(this.dataTypeVarsView_Select1.Items[i].SubItems[0].Text.Equals(isoVariableDesc[0]) || 
					(this.dataTypeVarsView_Select1.Items[i].SubItems[0].Text.Equals(isoVariableDesc[1]))){

					this.dataTypeVarsView_Available1.Items.Add((ListViewItem)dataTypeVarsView_Select1.Items[i].Clone());
					this.dataTypeVarsView_Select1.Items.RemoveAt(i);
					i--;
					ct--;
				}
			}
			// Setup is rerun only when at least one variable remains selected.
			if(this.dataTypeVarsView_Select1.Items.Count > 0)
			this.btnOkDataSetUp_Click(this.dataTypeVarsView_Select1, (new EventArgs()));
		}

		#endregion
			
		#region cmbDataType

		/// <summary>
		/// Method to handle the case when an item is added to the destination List View using
		/// a button click)
		/// </summary>
		private void btnAddComps_Click(object sender, System.EventArgs e)
		{
			if(caseCompsView.SelectedItems.Count > 0)
			{
				string[] item = null;
				// Components are added one by one. On the first duplicate the method warns and
				// returns, so components already added in this pass stay, the selection is kept
				// and btnOkDataSetUp_Click is not reached.
				foreach(ListViewItem eachItem in caseCompsView.SelectedItems)
				{
					foreach(ListViewItem destItem in dataSetCompsView.Items)
					{
						if(destItem.SubItems[0].Text.Equals(eachItem.SubItems[0].Text))
						{
							MessageBox.Show(this,"Cannot add component : "+eachItem.SubItems[0].Text+
								".Already exists among the selected components",
								"Duplicate Component",MessageBoxButtons.OK,MessageBoxIcon.Warning);
							return;
						}
					}
				
					// New rows carry only the component name; the two blank subitems fill the
					// other Details columns.
					item=new string[]{eachItem.SubItems[0].Text,"",""};
					dataSetCompsView.View=System.Windows.Forms.View.Details;
					dataSetCompsView.Items.Add(new ListViewItem(item));
				}
				caseCompsView.SelectedItems.Clear();
			}
			btnOkDataSetUp_Click(dataSetCompsView, e);
		}

		private void cmbDataType_SelectedIndexChanged(
			object sender, System.EventArgs e)
		{
			ArrayList al_varIdTemp;
			int flagCondition;

			// A flagCondition of 1 means the data type allows iso conditions, and only then is
			// that group enabled.
			ArrayList varNameTemp = new ArrayList(rgUtilObj.getDataVariableList(
				GetDataTypeShortDesc(cmbDataType.Text),out al_varIdTemp,out flagCondition));
			this.grpBoxIsoCond.Enabled = (flagCondition==1);
			// Both iso options are reset for the new type; unchecking a checked box raises its
			// CheckedChanged handler.
			chkBoxIsobaric.Checked = false;
			chkBoxIsothermal.Checked = false;
			dataTypeVarsView_Available1.Items.Clear();
			
			for(int i=0; i<varNameTemp.Count; i++)
			{
				dataTypeVarsView_Available1.Items.Add(rgUtilObj.GetVarDescFromName
					(varNameTemp[i].ToString()));
                // Each Tag set here travels with its item into dataTypeVarsView_Select1, where
                // other handlers cast it to DSVarInfo.
                dataTypeVarsView_Available1.Items[i].Tag = al_varIdTemp[i];
			}
			// A user change of data type discards the rows entered for the previous type; a
			// programmatic change keeps them.
			if(!this.isProgrammatic)
			{
				dataRowForSave.Clear();
				grpBoxPropWtBasis.Enabled = false;

				if(dataSetObj!=null) 
					dataSetObj.dataRows.RemoveRange(0,dataSetObj.dataRows.Count);
			}

			this.adjustListViewBounds();
			if(this.dataTypeVarsView_Select1 !=null)
			{
				dataTypeVarsView_Select1.Items.Clear();
				// Default variables are applied only on a user change; a programmatic change
				// leaves the selected list empty.
				if(!this.isProgrammatic)
				{
					setDefaultVariableSelectionForDataType();
				}
				checkDataSetUpStatus();
			}

		}
		#endregion

		#region Data Type Var Select/Unselect
		private void btnAddVar_Click(object sender, System.EventArgs e)
		{
			if(dataTypeVarsView_Available1.SelectedIndices.Count > 0)
			{
				ArrayList existingDataVars=new ArrayList();
				foreach(ListViewItem selItem in dataTypeVarsView_Select1.Items)
				{
					existingDataVars.Add(selItem.SubItems[0].Text);
				}

				bool duplicateVarPresent=false;
				bool isobaricVarPresent = false;
				bool isothermalVarPresent = false;


				foreach(ListViewItem eachItem in dataTypeVarsView_Available1.SelectedItems)
				{
					// Items are copied, not moved, so a variable stays available after being
					// selected; a duplicate only sets a flag, so a single warning is shown after
					// the loop.
					if(existingDataVars.IndexOf(((ListViewItem)eachItem.Clone()).SubItems[0].Text)==-1)
					{
						isobaricVarPresent = false;
						isothermalVarPresent = false;

						// Pressure is refused while isobaric is checked, and temperature while
						// isothermal is checked, since handleIsoCondition keeps those variables
						// out of the selected list.
						if(chkBoxIsobaric.Checked && (((ListViewItem)eachItem.Clone()).SubItems[0].Text.Equals(this.rgUtilObj.GetVarDescFromName("P")))) {
							isobaricVarPresent = true;
						}
						if(chkBoxIsothermal.Checked && (((ListViewItem)eachItem.Clone()).SubItems[0].Text.Equals(this.rgUtilObj.GetVarDescFromName("T")))) {
							isothermalVarPresent = true;
						}

						if(!isobaricVarPresent && !isothermalVarPresent) {
							dataTypeVarsView_Select1.Items.Add((ListViewItem)eachItem.Clone());
						}
					}
					else
						duplicateVarPresent=true;
				}
			
				if(duplicateVarPresent)
				{
					MessageBox.Show(this,"Cannot add variable(s) which already exists among the selected Variables",
						"Duplicate Variable",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				}
				btnOkDataSetUp_Click(dataTypeVarsView_Select1, e);
			}
		}

		private void dataVarSelect_CtxMenu_Popup(object sender, System.EventArgs e)
		{
			
			// All context-menu entries are enabled only when at least one selected variable is
			// highlighted.
			bool enable = (dataTypeVarsView_Select1.SelectedItems.Count > 0);
			
			for(int i=0; i<dataTypeVarsView_Select1.ContextMenu.MenuItems.Count; i++)
				dataTypeVarsView_Select1.ContextMenu.MenuItems[i].Enabled = enable;
		}
		protected void  dataVarSelect_CtxMenu_OnClick(object sender, System.EventArgs e){
			this.btnRemoveVar_Click(sender, e);
			this.handlePropertyBasisGroupView();
		}

		private void btnRemoveVar_Click(object sender, System.EventArgs e)
		{
			if(dataTypeVarsView_Select1.SelectedIndices.Count > 0)
			{
				int count = dataTypeVarsView_Select1.SelectedIndices.Count;
				foreach(ListViewItem eachItem in dataTypeVarsView_Select1.SelectedItems)
				{
					// Variables that are defaults for the current data type cannot be removed and
					// stay selected; the others move to the available list.
					if(!isDefaultVarForDataType(cmbDataType.Text.ToString(),
						(DSVarInfo) eachItem.Tag))
					{
						dataTypeVarsView_Select1.Items.Remove(eachItem);
						dataTypeVarsView_Available1.Items.Add(eachItem);
					}
				}
			}
			// Setup is rerun even when nothing was selected.
			btnOkDataSetUp_Click(dataTypeVarsView_Select1, e);
			this.adjustListViewBounds();
		}

		private void dataTypeVarsView_Available1_MouseMove(
			object sender, System.Windows.Forms.MouseEventArgs e)
		{
			displayToolTip(sender, e);
		}

		private void dataTypeVarsView_Select1_MouseMove(
			object sender, System.Windows.Forms.MouseEventArgs e)
		{
			displayToolTip(sender, e);
		}
		#endregion
		
		#endregion
		
		#region Chk DataSet Original Format Handlers
		
		#region btnResetDataSetUp_Click
		/// <summary>
		/// Regardless of the changed scenario recall method loadData()
		/// for revert click operation
		/// </summary>
		private void btnResetDataSetUp_Click(object sender, System.EventArgs e)
		{
			this.loadData();
		}

		#endregion
		
		#region initializing dataGrid & subsequent functions

		/// <summary>
		/// This function initializes the onscreen grid for general form generation
		/// </summary>
		private void initializeDefaultDataGrid(DataTableColInfo[] colHeader)
		{
			// Initalize the data set grid
			defaultDataGrid.Rows.Count = 1;
			// Row 0 is the header, and row i+1 belongs to selected variable i, the layout
			// btnSave_Click reads back.
			defaultDataGrid.Rows.Count = dataTypeVarsView_Select1.Items.Count + 1;

			// Column 0 holds the variable name, column 1 the default uncertainty and column 2 its
			// basis (% or D).
			defaultDataGrid.Cols.Count = 3;

			// Filling column headings
			string[] compIds = getActiveCompsList(true);
			int nComp = compIds.Length;
			// k indexes colHeader and advances like the column index in btnSave_Click, so each row
			// reads the header of its variable's first column; e.g. T then x with 3 components
			// uses colHeader[0] and colHeader[1].
			int k = 0;
			
			const String configFile = "RGGlobalOptions.xml";
			TDMAccess.FileAccess fileAccess = new TDMAccess.FileAccess();
			// Global default uncertainties are read from RGGlobalOptions.xml in the user
			// application folder, with DTDs ignored and no resolver set; a missing file leaves
			// migo null and skips the lookup.
			string path = TDMInstallInfo.GetInstance().USER_APP_FOLDER_PATH + "\\" + configFile;
			RGGlobalOptions migo = null;
			if (System.IO.File.Exists(path)) {
				XmlSerializer ser = new XmlSerializer(typeof(RGGlobalOptions));
				using (StreamReader sr = new StreamReader(path)) {
				XmlReaderSettings readerSettings = new XmlReaderSettings();
				readerSettings.DtdProcessing = DtdProcessing.Ignore;
				readerSettings.XmlResolver = null;
				using (XmlReader xr = XmlReader.Create(sr, readerSettings)) {
					migo = (RGGlobalOptions)ser.Deserialize(xr);
				}
				sr.Close();
				}
			} 

			for(int i=0; i<dataTypeVarsView_Select1.Items.Count; i++)
			{
				DSVarInfo varInfo = (DSVarInfo)dataTypeVarsView_Select1.Items[i].Tag;
				defaultDataGrid[i+1, 0] = varInfo.name;

				CellRange cell = defaultDataGrid.GetCellRange(i+1,2);
				cell.Style = defaultDataGrid.Styles[DATAGRID_STYLE_UNCERTUOM];
				// Basis starts as %; a column default basis of 0 switches it to D.
				cell.Data = "%";
				//Check if default uncertainty is undefined(-1.5e35) for column
				if(colHeader[k].defUncert == -1.5e35){
					defaultDataGrid[i + 1, 1] = "";
					if(migo != null) {
						foreach(Uncertainity unc in migo.Defaultuncerts) {
							if(colHeader[k].desc.Equals(unc.Variable)){
								if(!Double.IsNaN(unc.Value))
									defaultDataGrid[i + 1, 1] = unc.Value;
								cell.Data = unc.Basis;
								break;
							}
						}
					}
				} else {
					if(colHeader[k].defUncertBasis == 0)
						cell.Data = "D";
					defaultDataGrid[i + 1, 1] = colHeader[k].defUncert.ToString();
				}

				switch(varInfo.isNComp)
				{
					case 0:
						k++;
						break;

					case 1:
						k += nComp;
						break;
				}
			}

			// Only columns 1 and 2 of the variable rows stay editable; the name column and the
			// header row are locked.
			defaultDataGrid.Cols.Frozen = 0;
			defaultDataGrid.Cols[0].AllowEditing = false;
			defaultDataGrid.Rows[0].AllowEditing = false;

		}
		

		/// <summary>
		/// This function initializes the onscreen grid containing the data table
		/// </summary>
		/// <param name="tmpcolHeader">Info about the data table columns</param>
		private void initializeDataGrid(bool unCertFilter, bool boolAllComps,
			DataTableColInfo[] tmpcolHeader)
		{
			try
			{
				string[] compList = getActiveCompsList(true);
				int k = 0;
				DataTableColInfo[] cH = tmpcolHeader;
				// An empty header leaves the grid untouched.
				if(cH.Length==0) return;

				// Rows are first cut to the header and unit rows and then grown to tot_Rows, so
				// data rows start at grid row 2.
				dataSetGrid.Rows.Count = 2;
				dataSetGrid.Cols.Count = 1;

				// Creating rows
				// second row is for units
				dataSetGrid.Rows.Count = tot_Rows;

				// Dispose the previously hosted unit controls
				foreach(TDMCtlLib.HostedControl hct in hc)
					hct._ctl.Dispose();
				// Old unit controls are disposed and removed before new ones are built for the
				// current layout.
				hc.Clear();
				this.dataSetGrid.Controls.Clear();
				
				// Merging row 0 lets the three identical heading cells of a data column show as
				// one heading.
				dataSetGrid.Rows[0].AllowMerging = true;

				// Column headings for individual species data

				this.dataSetGrid.SuspendLayout();
				// Column 0 numbers the rows, and each data column takes three grid columns
				// starting at 3k+1.
				dataSetGrid.Cols.Count = cH.Length*3+1;
				
				for(int i=0; i<dataTypeVarsView_Select1.Items.Count; i++)
				{
					DSVarInfo varInfo = (DSVarInfo)dataTypeVarsView_Select1.Items[i].Tag;
					switch(varInfo.isNComp)
					{
						case 0:
							dataSetGrid[0, 3*k+1] = varInfo.name;
							dataSetGrid[0, 3*k+2] = varInfo.name;
							dataSetGrid[0, 3*k+3] = varInfo.name;
					
							// Each data column gets a unit control hosted in row 1 over its first
							// grid column. Its unit comes from the column's uom, else the custom
							// default for the dimension, else the dimension's display token.
							AxPVUOMLib.AxPVUOM l_uom = new AxPVUOMLib.AxPVUOM();
							
							hc.Add(new HostedControl(this.dataSetGrid, l_uom, 1,3*k+1));
							
							string display = UOMServ._instance.getDisplay(cH[k].dim,
								"MTInternal","token");

							l_uom.UOMClass = cH[k].dim;
							// uomBinder holds display, unit, grid column, unit class, lower bound
							// and upper bound in slots 0 to 5; it is stored in both the control's
							// Tag and the header cell's UserData, where btnSave_Click reads slot
							// 1.
							object[] uomBinder = new object[6];
							uomBinder[0] = display;
							if(cH[k].uom.Trim().Length > 0)
								uomBinder[1] = cH[k].uom;
							else
							{
								string defaultUOMUnit =
									CustomUomSlate.instance().getDefaultUomValue(cH[k].dim);
								if(defaultUOMUnit==null)
									uomBinder[1] = display;
								else
									uomBinder[1] = defaultUOMUnit;
							}
							l_uom.Unit = (uomBinder[1]).ToString();
							this.proTip.SetToolTip(l_uom,uomBinder[1].ToString());
							uomBinder[2] = 3*k+1;
							uomBinder[3] = l_uom.UOMClass;
							uomBinder[4] = varInfo.lowBound;
							uomBinder[5] = varInfo.upBound;
							l_uom.Tag = uomBinder;
							CellRange cellRange;
							cellRange = this.dataSetGrid.GetCellRange(0, (3*k+1));
							cellRange.UserData = uomBinder;
							k++;
							l_uom.UnitChanged +=new AxPVUOMLib._DPVUOMEvents_UnitChangedEventHandler(l_uom_UnitChanged);
							break;

						// A per-component variable expands into one data column per active
						// component, headed name(component), with k advancing once per component.
						case 1:
							for(int j=0; j<compList.Length; j++)
							{
								dataSetGrid[0, 3*k+1] = varInfo.name+"("+compList[j]+")";
								dataSetGrid[0, 3*k+2] = varInfo.name+"("+compList[j]+")";
								dataSetGrid[0, 3*k+3] = varInfo.name+"("+compList[j]+")";
	
								AxPVUOMLib.AxPVUOM s_uom = new AxPVUOMLib.AxPVUOM();
								
								hc.Add(new HostedControl(this.dataSetGrid, s_uom, 1,3*k+1));
								
								string dispsp = UOMServ._instance.getDisplay(cH[k].dim,
									"MTInternal","token");

								s_uom.UOMClass = cH[k].dim;
								object[] uomBinders = new object[6];
								uomBinders[0] = dispsp;
								if(cH[k].uom.Trim().Length > 0)
									uomBinders[1] = cH[k].uom;
								else
								{
									string defaultUOMUnit =
										CustomUomSlate.instance().getDefaultUomValue(cH[k].dim);
									if(defaultUOMUnit==null)
										uomBinders[1] = dispsp;
									else
										uomBinders[1] = defaultUOMUnit;
								}
								s_uom.Unit = (uomBinders[1]).ToString();
								this.proTip.SetToolTip(s_uom,dispsp);
								uomBinders[2] = 3*k+1;
								uomBinders[3] = s_uom.UOMClass;
								uomBinders[4] = varInfo.lowBound;
								uomBinders[5] = varInfo.upBound;
								s_uom.Tag = uomBinders;
								CellRange cellRanges;
								cellRanges = this.dataSetGrid.GetCellRange(0, (3*k+1));
								cellRanges.UserData = uomBinders;
								k++;
								s_uom.UnitChanged +=new AxPVUOMLib._DPVUOMEvents_UnitChangedEventHandler(l_uom_UnitChanged);
							}
							break;

					}
				}

				this.initUncertInDataGridGui(true,-1);

				this.dataSetGrid.Cols.Frozen = 0;
				this.dataSetGrid.Rows.Frozen = 1;
				this.dataSetGrid.Rows.Fixed = 1;
				this.dataSetGrid.AutoSizeCols(20);
				this.dataSetGrid.AutoResize = true;
				this.dataSetGrid.Cols[0].AllowResizing = true;
				
				for(int i=1; i < this.dataSetGrid.Cols.Count; i++)
				{
					this.dataSetGrid.Cols[i].Width = 70;
				}

				// Data rows are numbered from 1 in column 0, starting at grid row 2.
				for(int i=0; i<dataSetGrid.Rows.Count - 2; i++)
				{
					dataSetGrid[i+2, 0] = (""+(i+1) );
				}
				
				if(dataSetGrid.Cols.Count>1)
					dataSetGrid[0,0] = "";

				if(dataSetGrid.Rows.Count>1)
					dataSetGrid[1, 0] = "";

				this.dataSetGrid.Cols[0].Width = 30;

				this.updateGridCustomControl();
				dataSetGrid.ResumeLayout(false);
			}
			catch(Exception e)
			{
				// Any failure during the rebuild is only logged, and the grid stays as far as the
				// rebuild got.
				Console.WriteLine(e.StackTrace);
			}

		}

		#endregion
		
		#endregion
		
		#region Helper Functions
		#region dataGen_VarDtls_Grid changed
		/// <summary>
		/// Both scroll handlers rerun updateGridCustomControl on every scroll.
		/// </summary>
		private void dataSetGrid_AfterScroll(object sender, C1.Win.C1FlexGrid.RangeEventArgs e){
			this.updateGridCustomControl();
		}
		#endregion

		#region dataGen_VarDtls_Grid AfterScroll
		private void  dataGen_VarDtls_Grid_AfterScroll(object sender, C1.Win.C1FlexGrid.RangeEventArgs e){
			this.updateGridCustomControl();
		}
		#endregion

		
		#endregion
	}
}
