/*
 * Handles the scenario control's parameter and run side: it formats uncertainty columns in the
 * data grid, strips experimental columns, and reacts to buttons and selection changes by writing
 * scenario settings through the RGDataAccess singleton. Regression and verify runs execute on a
 * worker thread while a modal RegressResults dialog is shown, then reload parameters from the
 * database into rgScenario and refresh regParamGrid. Most handlers first resolve case and scenario
 * ids from rgScenario's names, so those names must be set beforehand. The isEditing flag is shared
 * with numNoOfParams_ValueChanged so grid refreshes do not add or remove parameters. The
 * TargetDataBank form is built by one helper for both sending and loading parameters.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using System.Threading;
using TDMAccess;
using C1.Win.C1FlexGrid;
using System.Collections.Generic;
using TDMCtlLib;

namespace RegressCtlLib
{
	public partial class ScenarioControl : System.Windows.Forms.UserControl,IRGCtrlDelegate
	{
		/// <summary>
		/// Styles the uncertainty cells and labels their headers, either over the whole grid or for
		/// one row; nothing happens unless uncertainty is required.
		/// </summary>
		void InitUncertInDataGridGui(bool wholeGrid,bool  isUncertRequired,int selectRow)
		{
			if(!isUncertRequired)
				return;
			int _startingCalcCol;
			int _startingUncert;
			//compositions are divided into two columns for weighing vap and
			//three columns otherwise
			//wholeGrid this is the first initial load thus all of grid needs this
			// formatting first time
			if(chkBoxWeighing.Checked)
			{
				_startingCalcCol=2;//the first calculated value column
				_startingUncert=4;// all composition columns  in grid
			}
			else
			{
				_startingCalcCol=1;
				_startingUncert=3;
			}

			if(wholeGrid)
			{                   
				// r stops two short of Rows.Count and the cell row is r+2, so every row below the
				// first two header rows gets the style.
				for(int r=0;r< dataSetGrid.Rows.Count-2;r++)
				{
					for(int q=_startingCalcCol;q< dataSetGrid.Cols.Count;q+=3)
					{
						if(q+3 < dataSetGrid.Cols.Count)
						{
							CellRange _cr = dataSetGrid.GetCellRange(r+2,q+3);
							_cr.Style = dataSetGrid.Styles[DATAGRID_STYLE_UNCERTUOM];	
						}


					}

				}

				// Header row 1 gets "Uncert" and "Basis" in each adjacent pair, starting at column
				// 4 with weighing or 3 without; stopping before the last column keeps _colCtr+1 in
				// range.
				for (int _colCtr = _startingUncert ; _colCtr < dataSetGrid.Cols.Count -1; _colCtr+=3)
				{
					dataSetGrid[1,_colCtr] = "Uncert";	
					dataSetGrid[1,_colCtr+1] = "Basis";
				}		
			}
			else
			{
				// Rows 0 and 1 are header rows, so a single-row update only applies from row 2
				// down.
				if(selectRow>1)
				{
					// This branch starts at the same calculated column as the whole-grid path.
					for(int _cCtr=_startingCalcCol;_cCtr< dataSetGrid.Cols.Count;_cCtr+=3)
					{
						if(_cCtr + 3 < dataSetGrid.Cols.Count)
						{
							CellRange _rg = dataSetGrid.GetCellRange(selectRow,_cCtr+3);
							_rg.Style = dataSetGrid.Styles[DATAGRID_STYLE_UNCERTUOM];
						}
					}					
				}
			}
		}

		/// <summary>
		/// Removes from the data grid one column for each active header, taking the first column
		/// whose caption begins with that header's name and has not been matched yet.
		/// </summary>
		private void RemoveExpDataCols()
		{
			DataTableColInfo info;
			Hashtable colHashes = new Hashtable();
			RGDataGridUtil dataGridUtil = new RGDataGridUtil();
			ArrayList activeComponents = dataGridUtil.GetActiveComponents(chkBoxShowAllComps.Checked,dataSetcomps);
			DataTableColInfo[] activeColheaders= dataGridUtil.GetActiveColHeaders(dataVarInfo,
				chkBoxUncert.Checked,chkBoxShowAllComps.Checked,dataTableColInfo,activeComponents.Count);

			for(int i=0; i<activeColheaders.Length;i++)
			{
				info = (DataTableColInfo)activeColheaders[i];
				string colName;
				// Matching is by prefix and each caption is taken once; null captions are skipped,
				// and a header with no match removes nothing.
				foreach (Column col in dataSetGrid.Cols)
				{
					colName = col.Caption;	
					if(colName != null)
					{
						if(colName.StartsWith(info.name))
						{
							if(!colHashes.ContainsKey(colName))
							{
								colHashes.Add(colName,col);
								break;
							}
							
						}
					}
				}				
			}

			// Removal happens after the search so the Cols collection is not modified while it is
			// being enumerated.
			foreach (string key in colHashes.Keys)			
				dataSetGrid.Cols.Remove((Column)colHashes[key]);

		}


		private void btnVerify_Click(object sender, System.EventArgs e)
		{
			string caseName = rgScenario.CaseNm;
			rgServer = RGDataAccess.getInstance();
			int caseId = rgServer.getRegressCaseId(caseName);
			// The empty dataset name is rejected before the dataset id lookup.
			if(dataSetName == "")
			{
				MessageBox.Show("No DataSet is Selected in Scenario Control..Please Verify!","Missing DataSet!");
				return;
			}
			int dataSetId = (int)rgServer.getDSId(caseId,dataSetName);
			int scenarioId=rgServer.getScenario(caseId,rgScenario.ScenarioNm);
			// The server decides which calculation routine applies to this case and scenario.
			if(rgServer.RGCalcIdentify(caseId,scenarioId))
				rgServer.RGCalcValues(caseId,scenarioId);
			else
				rgServer.RGEquilCalcValues(caseId,scenarioId);
		}

		private void calcoplist_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			string caseNm = rgScenario.CaseNm;
			string scenarioNm = rgScenario.ScenarioNm;
			int caseId = rgServer.getRegressCaseId(caseNm);
			int calcOptId = -1;
			int scenId = rgServer.getScenID(caseId,scenarioNm);
			// The database is only touched when the chosen option differs from the one stored on
			// the scenario.
			if(!rgScenario.CalcOptNm.Equals(calcoplist.Text))
			{
				calcOptId = rgServer.getCalcOption(caseId,
					((ComboBox)calcoplist).SelectedItem.ToString());				

				// A real option with a positive id is saved and marked blue; "[none]" is marked
				// red; any other text with no valid id leaves the border unchanged.
				if((calcoplist.Text!="[none]")&&(calcOptId>0))
				{
					rgServer.SetCalcOptions(caseId,scenarioNm,calcOptId);		
					setBorderColor(sender,Color.Blue);
				}
				else if (calcoplist.Text == "[none]")
					setBorderColor(sender,Color.Red);
			}

			// The name is stored even when it did not change, and the parameter list is emptied
			// and saved empty, since regression parameters are rebuilt for the selected option.
			rgScenario.CalcOptNm=calcoplist.Text;
			if(rgScenario.RegParams!=null)
			{
				rgScenario.RegParams.Clear();
				rgServer.SetParamsAttrs(caseId,scenId,rgScenario.RegParams);							
			}
			MatchValidCombForFlashSpec();
		}

		private void txtBoxDataSetWgh_TextChanged(object sender, System.EventArgs e)
		{
			double tmp;
			// Only text that parses as a number is saved, so intermediate input such as a lone
			// sign is ignored; each parsable keystroke writes the new factor to the database.
			if(double.TryParse(txtBoxDataSetWgh.Text,System.Globalization.NumberStyles.Any,null, out tmp))
			{
				int cId = rgServer.getRegressCaseId(rgScenario.CaseNm);
				string scenarioNm = rgScenario.ScenarioNm;
				int scenId=rgServer.getScenID(cId,scenarioNm);
				int dsId = rgDataSet.dataSetId;
				rgServer.SetDataSetWtFactor(cId,dsId,scenId,tmp);
				rgDataSet.dataSetWeighFactor = tmp;
			}
		}

		/// <summary>
		/// Adds or removes one coefficient row as the count control moves, then fills initial
		/// estimates from pure-component data where the option maps them.
		/// </summary>
		private void numNoOfParams_ValueChanged(object sender, System.EventArgs e)
		{
			NumericUpDown control = (NumericUpDown)sender;			
			if (rgScenario.RegParams == null || rgScenario.RegParams.Count == 0)
				return;
			int count = rgScenario.RegParams.Count;
			//1st we clean up error provider so user can put new value in
			// numeric updown control without validation site picking up additonal trigger
			Decimal c = Convert.ToDecimal(count);
			
			// Once the control is back at the current parameter count, any pending error message
			// from a rejected step is dropped.
			if(numNoOfParams.Value.Equals(c))
			{	
				if(!string.IsNullOrEmpty(error.GetError(numNoOfParams)))
				{
					error.Dispose();				
				}			
			}

			//This is so we don't add to regParams array again when called from refreshgrid
			//in TargetDB Form
			if(isEditing == true)
				return;
			CalcOption option = null;
			GetAssociatedCalcOpt(out option);
			int initialParam,no_of_params;
			bool varAdjust;
			Hashtable pureCompMapTable,mixCompMapTable;
			ArrayList allParams = option.GetRegParams(out initialParam,
				out no_of_params, out varAdjust, out pureCompMapTable, out mixCompMapTable);
			// The maximum is one above the allowed count so the control can step past the limit
			// and show the error below instead of stopping silently.
			numNoOfParams.Maximum = no_of_params + 1;
			int caseId,scenId;

			// Example with 4 parameters, initialParam 3 and no_of_params 6: moving to 3 drops the
			// last grid row and parameter, moving to 2 only shows the minimum error, moving to 5
			// adds a row named allParams[4], and moving to 7 shows the maximum error. Each event
			// handles a single step.
			if(numNoOfParams.Value<c)
			{
				if(numNoOfParams.Value<initialParam)
					error.SetError(numNoOfParams,"Minimum no. of Coefficients requirement");
				else
				{
					regParamGrid.Rows.Remove(regParamGrid.Rows.Count-1);
					rgScenario.RegParams.RemoveAt(rgScenario.RegParams.Count-1);
					rgScenario.ActiveParams = decimal.ToInt32(numNoOfParams.Value);
				}
			}
			else if(numNoOfParams.Value>c)
			{
				if(numNoOfParams.Value>no_of_params)
					error.SetError(numNoOfParams,"Maximum no. of Coefficients reached");
				else
				{
					//allow the edit
					regParamGrid.Rows.Add();
					RGScenarioParam newParam = new RGScenarioParam();
					newParam.ParamNm = allParams[Convert.ToInt32(numNoOfParams.Value)-1].ToString();
					rgScenario.RegParams.Add(newParam);										
					int srow= regParamGrid.Rows.Count;
					CellRange rangeFrom = regParamGrid.GetCellRange(srow -1,1);
					rangeFrom.Style = regParamGrid.Styles["FixedParam"];
					rgScenario.ActiveParams = decimal.ToInt32(numNoOfParams.Value);
					SetDataInRegParamGrid();
				}
			}
			caseId = rgServer.getRegressCaseId(rgScenario.CaseNm);
			scenId=rgServer.getScenID(caseId,rgScenario.ScenarioNm);
			
			//labcalculator doesn't give us any results there
			//however for out window we need to load initial params
			//for each pure-comp
			if(pureCompMapTable != null)
			{			
				// The "n"/"n-1" positions follow the current parameter count; grid rows sit one
				// below parameter indexes because row 0 is the header.
				ArrayList regParams = rgScenario.RegParams;
				count = regParams.Count;
				RGScenarioParam param;
				double val;
				string comp = rgScenario.DataSets[0].ToString();
				ArrayList comps = rgServer.GetComponents(caseId,scenId);				
				Hashtable purecompData = null;
				if (comps!= null && comps.Count > 0)
					purecompData = rgServer.GetCompData(caseId, comps[0].ToString());
				if(purecompData == null || purecompData.Count == 0)
				{
					rgServer.SetParamsAttrs(caseId,scenId,rgScenario.RegParams);
				}
				else
				{
					int n = rgScenario.N;
					int nminus1 = rgScenario.NMinus1;
					// N and NMinus1 hold where the "n" and "n-1" parameters were last placed; when
					// the count changes, the old rows are cleared and the positions recomputed.
					// Example: with a header and 5 parameter rows (Rows.Count 6), N becomes 4 and
					// NMinus1 becomes 3.
					if(n > 0)
					{
						rgScenario.ResetPrevInitEst();
						if(n+1 == regParamGrid.Rows.Count - 1 - 1 )
						{
							regParamGrid.GetCellRange(n+1,1,n+1,2).Clear(ClearFlags.Content);
							regParamGrid.GetCellRange(n+1,3,n+1,4).Clear(ClearFlags.UserData);
						}
						rgScenario.N = regParamGrid.Rows.Count - 1 -1;
					}
					if(nminus1 > 0)
					{				
						if(nminus1 < regParamGrid.Rows.Count -1)
						{
							regParamGrid.GetCellRange(nminus1+1,1,nminus1+1,2).Clear(ClearFlags.Content);
							regParamGrid.GetCellRange(nminus1+1,3,nminus1+1,4).Clear(ClearFlags.UserData);
						}
						rgScenario.NMinus1 = regParamGrid.Rows.Count - 1 -2;
					}
					int srow = -1;
					int erow = -1;
					// Each key selects a parameter index srow and grid row erow: with 5
					// parameters, "n" gives 4 and 5, "n-1" gives 3 and 4, and "2" gives 1 and 2; a
					// key that is neither and does not parse leaves srow at -1 and is skipped.
					foreach (object key in pureCompMapTable.Keys)
					{
						if(key.ToString().Equals("n-1"))
						{
							srow = count - 2;
							erow = count - 1;
						}
						else if(key.ToString().Equals("n"))
						{
							srow = count - 1;
							erow = count ;
						}
						else
						{
							try
							{
								int tmpRow = int.Parse(key.ToString());						
								srow = tmpRow - 1;
								erow = tmpRow ;
							}
							catch(Exception){}
						}
						// srow must be zero or above, so a key that maps to the first parameter
						// (index 0) is filled in as well.
						if(srow >= 0 && erow > 0)
						{
							param = (RGScenarioParam)regParams[srow];				
							// "Tc" and "MW" take the first component's critical temperature or
							// molecular weight; any other mapped value is itself the initial
							// estimate, copied as a number only if it parses.
							if(pureCompMapTable[key].ToString().Equals("Tc"))
							{								
								regParamGrid[erow,2] = TdmUtils.formatData(purecompData["TC"].ToString());
								param.InitialValue = Convert.ToDouble(purecompData["TC"]);
							}
							else if(pureCompMapTable[key].ToString().Equals("MW"))
							{
								regParamGrid[erow,2] = TdmUtils.formatData(purecompData["MW"].ToString());
								param.InitialValue = Convert.ToDouble(purecompData["MW"]);
							}
							else
							{
								regParamGrid[erow,2] = TdmUtils.formatData(pureCompMapTable[key].ToString());
								if(double.TryParse(pureCompMapTable[key].ToString(), System.Globalization.NumberStyles.Any,
									null, out val))
									param.InitialValue = val;
							}
							if(mixCompMapTable != null)
							{
								// A key missing from the mix table counts as not variable; a
								// variable parameter is ticked in column 1 and gets the
								// "NRTLParams" style on columns 3 and 4.
								bool varParam = mixCompMapTable[key] != null 
									? Convert.ToBoolean(mixCompMapTable[key]) : false;
								regParamGrid[erow,1] =  varParam;
								param.FixedParam = varParam;
								if(varParam)
								{
									CellRange range = regParamGrid.GetCellRange(erow,3,erow,4);
									range.Style = regParamGrid.Styles["NRTLParams"];
								}
							}
							// Both indexes are reset so a following key that does not parse cannot
							// reuse this match.
							srow = erow = -1;
						}
					}
					//provision the DB
					rgServer.SetParamsAttrs(caseId,scenId,rgScenario.RegParams);
				}
			}
			else
			{
				//theta-12..13 and theta-21..31..32	
				rgServer.SetParamsAttrs(caseId,scenId,rgScenario.RegParams);
			}
		}
		 
		private void btnRunRegress_Click(object sender, System.EventArgs e)
		{
			var regServer = RGDataAccess.getInstance();
			int caseId = regServer.getRegressCaseId(rgScenario.CaseNm);
			int scenarioId = regServer.getScenID(caseId,rgScenario.ScenarioNm);
			// The worker thread runs the regression and hands its error text to the dialog's
			// control_Run through the delegate; retCode is read after ShowDialog returns.
			RegressResults pDlg = new RegressResults(this);
			pDlg.StartPosition = FormStartPosition.CenterScreen;
			pDlg.STARTXLOCATION = this.ParentForm.Location.X;
			RunDelegate rrd = new RunDelegate(pDlg.control_Run);
			int retCode = 0;
			Thread t = new Thread(() => { retCode = regServer.RunRegress(caseId, scenarioId, out var errorMsg); rrd(errorMsg); });
			t.Start();
			pDlg.ShowDialog();
			// A return code of -2 disables every result-dependent button and the statistics grid;
			// any other code enables them and reloads the results.
			if (retCode == -2) // Cancelled
			{
				btnEstUpdate.Enabled = false;
				btnExcel.Enabled = false;
				btnStart.Enabled = false;
				basicStatisticsGrid.Enabled = false;
				btnSendFinalParams.Enabled = false;
			}
			else 
			{
				btnEstUpdate.Enabled = true;
				btnExcel.Enabled = true;
				btnStart.Enabled = true;
				basicStatisticsGrid.Enabled = true;
				btnSendFinalParams.Enabled = true;
				// Parameters are reread from the database so the scenario holds the values the
				// regression wrote.
				var scenParams = regServer.GetParamsAttrs(caseId, scenarioId);
				rgScenario.SetRGParams(scenParams);
				CalcOption option;
				GetAssociatedCalcOpt(out option);
				// For NRTL and TBC, the seventh parameter (index 6) of every binary set is renamed
				// to the option's seventh parameter name.
				if (option.ModelType.Equals("NRTL") || option.ModelType.Equals("TBC"))
				{
					ArrayList newParamNames = option.GetRegParams();
					string thetaDefn = newParamNames[6].ToString();
					foreach (RGScenarioBinParams mixParam in scenParams)
					{
						((RGScenarioParam)mixParam.Params[6]).ParamNm = thetaDefn;
					}
				}
				if (option.RegClass.Equals("PROPERTY"))
				{
					int startParam,noofparam;
					bool varAdjust;
					Hashtable pureCompMapTable,mixCompMapTable;

					option.GetRegParams(out startParam,out noofparam,
						out varAdjust, out pureCompMapTable,
						out mixCompMapTable);
					numNoOfParams.Maximum = noofparam + 1;
					if(lblParamAdjust.Visible == false)
						lblParamAdjust.Visible = true;
					if(numNoOfParams.Visible == false)
						numNoOfParams.Visible = true;
					// isEditing stays true across the grid refresh so numNoOfParams_ValueChanged,
					// if raised meanwhile, returns before changing RegParams.
					isEditing = true;
				}
				SetDataInRegParamGrid();
				SetSSQAttributes();
				if(isEditing == true ) isEditing = false;
				// A failure while loading the statistics grid is swallowed, leaving that grid as
				// it was.
				try
				{
					LoadBasicStatisticsGrid(); 
				}
				catch(Exception){}
			}
		}

		/// <summary>
		/// Same flow as the regression run, but it calls RunVerify, titles the dialog "Run Verify"
		/// and puts the worker's error text in the run tab's tooltip.
		/// </summary>
		private void btnRunVerify_Click(object sender, System.EventArgs e)
		{
			var regServer = RGDataAccess.getInstance();
			int caseId = regServer.getRegressCaseId(rgScenario.CaseNm);
			int scenarioId = regServer.getScenID(caseId,rgScenario.ScenarioNm);
			string errorMsg = "";
			RegressResults pDlg = new RegressResults(this);
			pDlg.StartPosition = FormStartPosition.CenterScreen;
			pDlg.STARTXLOCATION = this.ParentForm.Location.X;
			pDlg.Text = "Run Verify";
			RunDelegate rrd = new RunDelegate(pDlg.control_Run);
			int retCode = 0;
			// errorMsg is captured by the lambda, so the value assigned on the worker thread is
			// the one shown after the dialog closes.
			Thread t = new Thread(() => { retCode = regServer.RunVerify(caseId, scenarioId, out errorMsg); rrd(errorMsg); });
			t.Start();
			pDlg.ShowDialog();
			runTab.ToolTipText = errorMsg;
			if (retCode == -2) // Cancelled
			{
				btnEstUpdate.Enabled = false;
				btnExcel.Enabled = false;
				btnStart.Enabled = false;
				basicStatisticsGrid.Enabled = false;
				btnSendFinalParams.Enabled = false;
			}
			else
			{
				btnEstUpdate.Enabled = true;
				btnExcel.Enabled = true;
				btnStart.Enabled = true;
				basicStatisticsGrid.Enabled = true;
				btnSendFinalParams.Enabled = true;
				var scenParams = regServer.GetParamsAttrs(caseId, scenarioId);
				rgScenario.SetRGParams(scenParams);
				CalcOption option;
				GetAssociatedCalcOpt(out option);
				if (option.ModelType.Equals("NRTL") || option.ModelType.Equals("TBC"))
				{
					ArrayList newParamNames = option.GetRegParams();
					string thetaDefn = newParamNames[6].ToString();
					foreach (RGScenarioBinParams mixParam in scenParams)
					{
						((RGScenarioParam)mixParam.Params[6]).ParamNm = thetaDefn;
					}
				}
				if (option.RegClass.Equals("PROPERTY"))
				{
					int startParam, noofparam;
					bool varAdjust;
					Hashtable pureCompMapTable, mixCompMapTable;

					option.GetRegParams(out startParam, out noofparam,
						out varAdjust, out pureCompMapTable,
						out mixCompMapTable);
					numNoOfParams.Maximum = noofparam + 1;
					if (lblParamAdjust.Visible == false)
						lblParamAdjust.Visible = true;
					if (numNoOfParams.Visible == false)
						numNoOfParams.Visible = true;
					isEditing = true;
				}
				SetDataInRegParamGrid();
				SetSSQAttributes();
				if (isEditing == true) isEditing = false;
				try
				{
					LoadBasicStatisticsGrid();
				}
				catch (Exception) { }
			}
		}

		//assume it is a single aBIP but we might want to initialize many in a BIP
		void AutoInitializeRegParams()
		{						
			// Initial parameters are set only when a dataset is listed and a calculation option
			// other than "[none]" is selected.
			if((selDS.Items.Count > 0) && (!((ComboBox)calcoplist).SelectedItem.ToString().Equals("[none]"))
				)
			{
				// before computation we need to set initial params
				SetRegParams();
			}		
		}

		/// <summary>
		/// Opens the data bank form without blocking, passing initial values either as a flat array
		/// or as the scenario's parameter list.
		/// </summary>
		private void btnSend_Click(object sender, System.EventArgs e)
		{
			if(rgScenario.RegParams == null || rgScenario.RegParams.Count == 0)
			{
				MessageBox.Show(this,"Regression not ran yet.\n Cann't send data into Data Banks\n",
					"Incomplete Regression",
					MessageBoxButtons.OK);
				return;
			}
			TargetDataBank targetDBForm;
			PrepareTargetDBForm(out targetDBForm,TargetDataBank.e_Mode.SEND);
			if (targetDBForm != null)
			{
				CalcOption option = null;
				GetAssociatedCalcOpt(out option);
				targetDBForm.rgCalcOption = option;
				targetDBForm.sender = TargetDataBank.e_Sender.INITIAL;
				// Pure-component and alpha classes send a plain array of initial values in
				// parameter order; other classes send the parameter list itself.
				if(option.RegClass.Equals("PROPERTY") || option.RegClass.Equals("ALPHA"))
				{
					ArrayList regParams = rgScenario.RegParams;
					double[] pureValues = new double[regParams.Count];
					for (int i = 0; i < regParams.Count;i++)
					{
						RGScenarioParam param =(RGScenarioParam) regParams[i];
						pureValues[i] = param.InitialValue;						
					}
					targetDBForm.coefValues = pureValues;
				}
				else
					targetDBForm.regParams = rgScenario.RegParams;
				targetDBForm.Show();
				// The flag is read right after Show returns, and when set, a mode switch carrying
				// the option is raised.
				if (targetDBForm.InvokeCompMode)
				{
					ModeSwitchArgs args = new ModeSwitchArgs(option);
					InvokeModeSwitch(this,args);
				}   
			}
			
		}

		/// <summary>
		/// Shows the data bank form modally in update mode with a wait cursor, then refreshes the
		/// parameter grid whether or not the form was shown.
		/// </summary>
		private void btnLoadParams_Click(object sender, System.EventArgs e)
		{
			CalcOption calcOption;
			GetAssociatedCalcOpt(out calcOption);
			if(calcOption == null || rgScenario.RegParams == null)
			{
				MessageBox.Show(this,"Regression not set/ ran yet","Incomplete Regression",MessageBoxButtons.OK);
				return;
			}
			TargetDataBank targetDBForm;
			PrepareTargetDBForm(out targetDBForm, TargetDataBank.e_Mode.UPDATE);
			if (targetDBForm != null)
			{
				this.Cursor = Cursors.WaitCursor;
				targetDBForm.StartPosition = FormStartPosition.Manual;
				targetDBForm.Left = this.TopLevelControl.Left + 200;
				targetDBForm.Top = this.TopLevelControl.Top + 200;
				targetDBForm.ShowDialog();
				this.Cursor = Cursors.Default;
			}
			SetDataInRegParamGrid();		
		}

		/// <summary>
		/// Builds a TargetDataBank for the given mode; the form receives the scenario's own
		/// parameter list and grid objects, so changes it makes act on them directly.
		/// </summary>
		private void PrepareTargetDBForm (out TargetDataBank targetDBForm, TargetDataBank.e_Mode mode)
		{
			CalcOption calcOption = null;
			GetAssociatedCalcOpt(out calcOption);
			targetDBForm = null;
			targetDBForm = new TargetDataBank();   
			targetDBForm.mode = mode;
			int caseId = rgServer.getRegressCaseId(rgScenario.CaseNm);
			int scenId = rgServer.getScenID(caseId,rgScenario.ScenarioNm);
			targetDBForm.rgCalcOption = calcOption;
			targetDBForm.regParams = rgScenario.RegParams;
			targetDBForm.regParamGrid = regParamGrid;
			targetDBForm.caseId = caseId;
			targetDBForm.scenarioId = scenId;
			// Data bank type: PROPERTY maps to PURECOMP and ALPHA to ALPHA, both tied to the first
			// scenario component; HMIX keeps its class name; every other class uses the model
			// type, with TBC stored as NRTL.
			if(calcOption.RegClass.Equals("PROPERTY") || calcOption.RegClass.Equals("ALPHA"))
			{
				ArrayList comps = rgServer.GetComponents(caseId,scenId);				
				if(calcOption.RegClass.Equals("PROPERTY"))
					targetDBForm.dbtype = "PURECOMP";
				else
					targetDBForm.dbtype = "ALPHA";
				targetDBForm.pureComp = comps[0].ToString();
			}
			else if (calcOption.RegClass.Equals("HMIX"))
			{
				targetDBForm.dbtype = calcOption.RegClass;
			}
			else
			{					
				if(calcOption.ModelType.Equals("TBC"))
					targetDBForm.dbtype = "NRTL";
				else
					targetDBForm.dbtype = calcOption.ModelType;					
			}		
		}

		/// <summary>
		/// Copies each regressed value into the initial estimate so the last results become the
		/// starting point, then saves and refreshes the grid.
		/// </summary>
		private void btnEstUpdate_Click(object sender, System.EventArgs e)
		{
			CalcOption option;
			GetAssociatedCalcOpt(out option);
			if(option == null || rgScenario.RegParams == null)
			{
				MessageBox.Show(this,"Regression not set/ ran yet","Incomplete Regression",MessageBoxButtons.OK);
				return;
			}

			//the grid has already been updated we only need to copy values
			// regParamGrid - current values grid
			if(option.RegClass.Equals("PROPERTY") || option.RegClass.Equals("ALPHA"))
			{
				foreach (RGScenarioParam param in rgScenario.RegParams)
				{
					param.InitialValue = param.ParamValue;
				}
			}
			else if (option.RegClass.Equals("LACT") || option.RegClass.Equals("EOS")
				|| option.RegClass.Equals("HMIX"))
			{				
				ArrayList paramArray = rgScenario.RegParams;				
				// The enumerator of the outer list is created before the loop, so reassigning
				// paramArray to each binary set's parameters does not change which sets are
				// visited.
				foreach (RGScenarioBinParams bp in paramArray)
				{
					paramArray = bp.Params;
					foreach (RGScenarioParam param in paramArray)
					{
						param.InitialValue = param.ParamValue;
					}
				}
			}

			// save to db
			RGDataAccess da = RGDataAccess.getInstance();
			int caseId = da.getRegressCaseId(rgScenario.CaseNm);
			int scenarioId = da.getScenID(caseId,rgScenario.ScenarioNm);					  
			da.SetParamsAttrs(caseId,scenarioId,rgScenario.RegParams);
			SetDataInRegParamGrid();

		}

		private void btnStart_Click(object sender, System.EventArgs e)
		{
			// Plots from the statistics grid, starting at its calculated column and skipping the
			// ignored observations.
			TDMCtlLib.RGChartCtl.StartPlot(basicStatisticsGrid,transientDataCompNames,startIdx_CalcCol_basicGrid,ignoreObs);
		}
	}		
}
