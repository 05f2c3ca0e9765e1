/*
 * Moves regression parameter settings and data-set choices between this control's grids and lists
 * and the RGDataAccess store. ParseRegParamGrid reads the parameter grid into rgScenario, and
 * SetDataInRegParamGrid writes rgScenario's parameters back into the grid. Both branch on the calc
 * option's RegClass: PROPERTY and ALPHA use one grid row per parameter, and other classes use one
 * block of rows per component pair, with k holding the block's first row. regParamGrid_AfterEdit
 * validates an edit, re-parses the whole grid and saves it to the server. Dragging a data set from
 * avlblDS to selDS adds it only after validity and data checks, and selecting one in selDS loads
 * it through InitializeDataSet before the check boxes and data grid are refreshed from rgDataSet.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Globalization;

using TDMAccess;
using TDMCtlLib;
using TDMRemBelbeno;
using P2DotNet;
using C1.Win.C1FlexGrid;

namespace RegressCtlLib
{
	public partial class ScenarioControl : System.Windows.Forms.UserControl, IRGCtrlDelegate
	{
		/// <summary>
		/// Rebuilds the scenario's parameter list from the grid text and hands it to
		/// rgScenario.SetRGParams. Row 0 is the header, so loops start at row 1. Any empty or
		/// non-numeric cell is stored as DUndef.
		/// </summary>
		private void ParseRegParamGrid()
		{
			// Without a scenario or a calc option the grid layout is unknown, so nothing is
			// stored.
			if (rgScenario == null)
				return;

			CalcOption coption = null;
			GetAssociatedCalcOpt(out coption);

			if (coption == null)
				return;

			int rows = this.regParamGrid.Rows.Count;
			int cols = this.regParamGrid.Cols.Count;

			RGScenarioParam scenParam = null;
			ArrayList regParams = new ArrayList();

			string regClass = coption.RegClass;
			// Single layout columns are 0 name, 1 fixed flag, 2 initial value, 3 lower bound, 4
			// upper bound, 5 parameter value.
			if (regClass.Equals("PROPERTY") || regClass.Equals("ALPHA"))
			{
				for(int i=1; i<rows; i++)
				{
					scenParam = new RGScenarioParam();
					scenParam.ParamNm = regParamGrid[i, 0].ToString();
					scenParam.FixedParam = Convert.ToBoolean(regParamGrid[i, 1]);
					string strValue;
					double tmpValue;

					strValue = regParamGrid[i, 2] != null ? regParamGrid[i, 2].ToString() : "";
					// NumberStyles.Any with a null provider parses with the current culture. For
					// example "1e-3" gives 0.001, while "" or "abc" gives DUndef.
					if (double.TryParse(strValue, NumberStyles.Any, null, out tmpValue))
						scenParam.InitialValue = tmpValue;
					else
						scenParam.InitialValue = DUndef;

					strValue = regParamGrid[i, 3] != null ? regParamGrid[i, 3].ToString() : "";
					if (double.TryParse(strValue, NumberStyles.Any, null, out tmpValue))
						scenParam.LoBound = tmpValue;
					else
						scenParam.LoBound = DUndef;

					strValue = regParamGrid[i, 4] != null ? regParamGrid[i, 4].ToString() : "";
					if (double.TryParse(strValue, NumberStyles.Any, null, out tmpValue))
						scenParam.UpBound = tmpValue;
					else
						scenParam.UpBound = DUndef;

					strValue = regParamGrid[i, 5] != null ? regParamGrid[i, 5].ToString() : "";
					if (double.TryParse(strValue, NumberStyles.Any, null, out tmpValue))
						scenParam.ParamValue = tmpValue;
					else
						scenParam.ParamValue = DUndef;

					regParams.Add(scenParam);
				}
				rgScenario.SetRGParams(regParams);
			}
			else
			{
				RGScenarioBinParams scenCompPair = null;
				ArrayList regcompPairs = new ArrayList();

				// The component pairs come from the server in its stored order, and the grid
				// blocks are read in that same order.
				rgServer = RGDataAccess.getInstance();
				int caseId = rgServer.getRegressCaseId(rgScenario.CaseNm);
				int scenId = rgServer.getScenario(caseId, rgScenario.ScenarioNm);
				ArrayList compPairs = rgServer.GetCompPairs(caseId, scenId);

				string[] compPair = null;
				string[] paramArr = null;
				// k is the first grid row of the current pair's block. ksi is the row of the third
				// parameter in that block, which under WILSON holds unit text. With 3 parameters,
				// pair 0 uses rows 1–3 with ksi 3, and pair 1 uses rows 4–6 with ksi 6.
				int k = 1;
				int ksi = 3;
				for (int i=0; i<compPairs.Count; i++)
				{
					compPair = (string[]) compPairs[i];
					scenCompPair = new RGScenarioBinParams();
					scenCompPair.CompiNm = compPair[0];
					scenCompPair.CompjNm = compPair[1];

					// If the server holds no parameters for this scenario, the names and count
					// come from the calc option. Otherwise the names come from the first stored
					// pair's parameter list.
					int sizeOfParams = rgServer.GetParamsListSize(caseId, scenId);
					if (sizeOfParams <= 0)
					{
						CalcOption coptionForParams = null;
						GetAssociatedCalcOpt(out coptionForParams);
						sizeOfParams = coptionForParams.GetRegParams().Count;
						paramArr = (string[]) coptionForParams.GetRegParams().ToArray(typeof(string));
					}
					else
					{
						regParams = ((RGScenarioBinParams)rgServer.GetParamsAttrs(caseId, scenId)[0]).Params;
						paramArr = new string[regParams.Count];
						for (int p=0; p<regParams.Count; p++)
						{
							paramArr[p] = ((RGScenarioParam)regParams[p]).ParamNm;
						}
						regParams.Clear();
						regParams = null;
					}
					
					regParams = new ArrayList();
					double tmpValue;
					string strValue;
					for (int j=0; j<sizeOfParams; j++)
					{
						scenParam = new RGScenarioParam();
						scenParam.ParamNm = paramArr[j];
						// Pair layout is shifted one column right of the single layout: 0 pair
						// label, 1 parameter name, 2 fixed, 3 initial, 4 lower, 5 upper, 6 value.
						scenParam.FixedParam = Convert.ToBoolean(regParamGrid[j + k, 2]);
						strValue = regParamGrid[j + k, 3] != null ? regParamGrid[j + k, 3].ToString() : "";
						
						if (coption.ModelType.Equals("WILSON"))
						{
							// Under WILSON the ksi row's initial value is unit text, converted by
							// TranslateTextToWilson to its numeric code. An empty cell becomes
							// DUndef.
							if (ksi == (j + k))
							{
								if (!strValue.Equals(""))
									scenParam.InitialValue = (double) CalcOption.TranslateTextToWilson(strValue);
								else
									scenParam.InitialValue = DUndef;
							}
							else
							{
								if (double.TryParse(strValue, NumberStyles.Any, null, out tmpValue))
									scenParam.InitialValue = tmpValue;
								else
									scenParam.InitialValue = DUndef;
							}
						}
						else
						{
							if (double.TryParse(strValue, NumberStyles.Any, null, out tmpValue))
								scenParam.InitialValue = tmpValue;
							else
								scenParam.InitialValue = DUndef;
						}
						
						strValue = regParamGrid[j + k, 4] != null ? regParamGrid[j + k, 4].ToString() : "";
						if (double.TryParse(strValue, NumberStyles.Any, null, out tmpValue))
							scenParam.LoBound = tmpValue;
						else
							scenParam.LoBound = DUndef;

						strValue = regParamGrid[j + k, 5] != null ? regParamGrid[j + k, 5].ToString() : "";
						if (double.TryParse(strValue, NumberStyles.Any, null, out tmpValue))
							scenParam.UpBound = tmpValue;
						else
							scenParam.UpBound = DUndef;

						strValue = regParamGrid[j + k, 6] != null ? regParamGrid[j + k, 6].ToString() : "";
						if (double.TryParse(strValue, NumberStyles.Any, null, out tmpValue))
							scenParam.ParamValue = tmpValue;
						else
							scenParam.ParamValue = DUndef;

						regParams.Add(scenParam);
					}
					scenCompPair.Params = regParams;
					regcompPairs.Add(scenCompPair);
					// Moves both row markers past this pair's block so the next pair reads the
					// following rows.
					k	+= sizeOfParams;
					ksi += sizeOfParams;
				}
				rgScenario.SetRGParams(regcompPairs);
			}
		}

		/// <summary>
		/// Fills the grid from rgScenario.RegParams, the reverse of ParseRegParamGrid. It needs
		/// rgScenario and an associated calc option, and neither is checked for null. DUndef values
		/// are shown as empty cells, and non-empty initial and final values pass through
		/// TdmUtils.formatData.
		/// </summary>
		private void SetDataInRegParamGrid()
		{
			ArrayList regParams = rgScenario.RegParams;

			CalcOption coption;
			GetAssociatedCalcOpt(out coption);

			int rows = this.regParamGrid.Rows.Count;
			int cols = this.regParamGrid.Cols.Count;

			RGScenarioParam scenParam = null;
			RGScenarioBinParams scenCompPair = null;
			CellRange fixedCheckBox;

			string regClass = coption.RegClass;

			if (regClass.Equals("PROPERTY") || regClass.Equals("ALPHA"))
			{
				// For PROPERTY the parameter-count control is set to the number of stored
				// parameters.
				if (regClass.Equals("PROPERTY"))
					numNoOfParams.Value = regParams.Count;

				// Row i shows regParams[i-1] because row 0 is the header, so the list needs at
				// least one entry per data row.
				for(int i=1; i<rows; i++)
				{
					scenParam = (RGScenarioParam) regParams[i-1];
					regParamGrid[i, 0] = scenParam.ParamNm;
					regParamGrid[i, 1] = scenParam.FixedParam;

					if(scenParam.FixedParam)
					{
						// this means that only the initial value will be editable and rest will be shaded.
						fixedCheckBox = regParamGrid.GetCellRange(i, 3, i, 4);
						// A fixed parameter gets the NRTLParams style on its two bound columns (3
						// and 4 here).
						fixedCheckBox.Style = regParamGrid.Styles["NRTLParams"];
					}
                    
					string strInitVal = scenParam.InitialValue != DUndef ? scenParam.InitialValue.ToString() : "";
					if (!strInitVal.Equals(""))
						regParamGrid[i, 2] = TdmUtils.formatData(strInitVal);
					else
						regParamGrid[i, 2] = strInitVal; 
                    
					regParamGrid[i, 3] = scenParam.LoBound != DUndef ? scenParam.LoBound.ToString() : "";		
					regParamGrid[i, 4] = scenParam.UpBound != DUndef ? scenParam.UpBound.ToString() : "";
					string strParamValue = scenParam.ParamValue != DUndef ? scenParam.ParamValue.ToString() : "";
					if (!strParamValue.Equals(""))
						regParamGrid[i, 5] = TdmUtils.formatData(strParamValue);
					else
						regParamGrid[i, 5] = strParamValue;
                    
				}
				
			}
			else
			{
				rgServer = RGDataAccess.getInstance();
				int caseId = rgServer.getRegressCaseId(rgScenario.CaseNm);
				int scenId = rgServer.getScenario(caseId, rgScenario.ScenarioNm);
				ArrayList compPairs = rgServer.GetCompPairs(caseId, scenId);
				string[] compPair = null;
				int k = 1;

				// Clears only cell data before the blocks are rewritten, so styles already applied
				// stay in place.
				regParamGrid.Clear(ClearFlags.UserData);

				// Holds 1-based parameter positions within a block whose fixed checkbox is not
				// written. For WILSON it also marks the unit-text row. NRTL8 and NRTL14 add none,
				// so every row gets its checkbox.
				ArrayList fixedFlagsInGrid = new ArrayList(); // to keep track which rows need to be grayed and fixed

				if (coption.ModelType.Equals("NRTL") || coption.ModelType.Equals("TBC"))
				{
					switch(coption.NrtlType)
					{
						case TDMAccess.CalcOption.e_nrtltype.NRTL3:
						{
							fixedFlagsInGrid.Add(1);
							fixedFlagsInGrid.Add(3);
							fixedFlagsInGrid.Add(4);
							fixedFlagsInGrid.Add(6);
							fixedFlagsInGrid.Add(8);
							break;
						}
						case TDMAccess.CalcOption.e_nrtltype.NRTL5:
						{
							fixedFlagsInGrid.Add(3);
							fixedFlagsInGrid.Add(6);
							fixedFlagsInGrid.Add(8);
							break;
						}

						case TDMAccess.CalcOption.e_nrtltype.NRTL6:
						{
							fixedFlagsInGrid.Add(3);
							fixedFlagsInGrid.Add(6);
							break;
						}
						
						case TDMAccess.CalcOption.e_nrtltype.NRTL8:
						{
							break;
						}
						
						case TDMAccess.CalcOption.e_nrtltype.NRTL10:
						{
							fixedFlagsInGrid.Add(3);
							fixedFlagsInGrid.Add(6);
							fixedFlagsInGrid.Add(9);
							fixedFlagsInGrid.Add(12);
							break;
						}


						case TDMAccess.CalcOption.e_nrtltype.NRTL14:
						{
							break;
						}
					}
				}
				else if (coption.ModelType.Equals("WILSON"))
				{
					fixedFlagsInGrid.Add(3);
				}

				int sizeOfParams = rgServer.GetParamsListSize(caseId, scenId);
				ArrayList paramNmArr = coption.GetRegParams();
				int countParams = paramNmArr.Count;

				// put some default values for all the new regression cases that are being created.
				if (sizeOfParams != countParams)
				{
					rgScenario.RegParams = new ArrayList();
					int ncompPairs = compPairs.Count;
					for (int j=0; j<ncompPairs; j++)
					{
						scenCompPair = new RGScenarioBinParams();
						compPair = (string[]) compPairs[j];
						ArrayList regParamsForCompPair = new ArrayList();
						for (int k1=0; k1<paramNmArr.Count; k1++)
						{
							scenParam = new RGScenarioParam();
							scenParam.ParamNm = paramNmArr[k1].ToString();
							scenParam.InitialValue = DUndef;
							scenParam.ParamValue = DUndef;
							scenParam.LoBound = DUndef;
							scenParam.UpBound = DUndef;
							regParamsForCompPair.Add(scenParam);
						}
						scenCompPair.CompiNm = compPair[0];
						scenCompPair.CompjNm = compPair[1];
						scenCompPair.Params = regParamsForCompPair;
						rgScenario.RegParams.Add(scenCompPair);
					}
					rgServer.SetParamsAttrs(caseId, scenId, rgScenario.RegParams);
					regParams = rgScenario.RegParams;
				}

				for (int i=0; i<compPairs.Count; i++)
				{
					compPair = (string[]) compPairs[i];
					regParamGrid[k, 0] = compPair[0] + " - " + compPair[1];
					scenCompPair = (RGScenarioBinParams) regParams[i];
					// The size is re-read here because SetParamsAttrs above may have changed it.
					sizeOfParams = rgServer.GetParamsListSize(caseId, scenId);

					for (int j=0; j<sizeOfParams; j++)
					{
						scenParam = (RGScenarioParam) scenCompPair.Params[j];
						// The displayed name comes from the calc option's list by position, not
						// from the stored parameter.
						regParamGrid[j + k, 1] = paramNmArr[j];
						
						if (fixedFlagsInGrid.Count > 0)
						{
							// While every pair has the same count, k equals 1 + i*sizeOfParams, so
							// this offset is j + 1. For example, with NRTL6 the third parameter (j
							// = 2) gives offset 3, and its checkbox is left empty.
							if (fixedFlagsInGrid.IndexOf(j + k - i*sizeOfParams) == -1)
								regParamGrid[j + k, 2] = scenParam.FixedParam;
						}
						else
							regParamGrid[j + k, 2] = scenParam.FixedParam;
						
						if(scenParam.FixedParam)
						{
							// this means that only the initial value will be editable and rest will be shaded.
							fixedCheckBox = regParamGrid.GetCellRange(j + k, 4, j + k, 5);
							fixedCheckBox.Style = regParamGrid.Styles["NRTLParams"];
						}
                        
						string strInitVal = scenParam.InitialValue != DUndef ? scenParam.InitialValue.ToString() : "";
						string strParamVal = scenParam.ParamValue != DUndef ? scenParam.ParamValue.ToString() : "";

						if (coption.ModelType.Equals("WILSON"))
						{
							// Ordinary WILSON rows show numbers. The unit row shows text instead:
							// its initial value is cast to e_WilsonUnit, and its final value is
							// parsed from the FinalValue string rather than taken from ParamValue.
							if (fixedFlagsInGrid.IndexOf(j + k - i*sizeOfParams) == -1)
							{
								if (!strInitVal.Equals(""))
									regParamGrid[j + k, 3] = TdmUtils.formatData(strInitVal);
								else
									regParamGrid[j + k, 3] = strInitVal;

								if (!strParamVal.Equals(""))
									regParamGrid[j + k, 6] = TdmUtils.formatData(strParamVal);
								else
									regParamGrid[j + k, 6] = strParamVal;
							}
							else
							{
								// When a value is DUndef its cell is not written, so it stays
								// empty after the earlier clear.
								if (scenParam.InitialValue != DUndef)
									regParamGrid[j + k, 3] = CalcOption.TranslateWilsonToText((CalcOption.e_WilsonUnit) (int) scenParam.InitialValue);
						
								double tmpValue;
								if (!double.TryParse(scenParam.FinalValue, NumberStyles.Any, null, out tmpValue))
								{
									tmpValue = DUndef;
								}
							
								if (tmpValue != DUndef)
									regParamGrid[j + k, 6] = CalcOption.TranslateWilsonToText((CalcOption.e_WilsonUnit) (int) tmpValue);
							}
						}
						else
						{
							if (!strInitVal.Equals(""))
								regParamGrid[j + k, 3] = TdmUtils.formatData(strInitVal);
							else
								regParamGrid[j + k, 3] = strInitVal;

							if (!strParamVal.Equals(""))
								regParamGrid[j + k, 6] = TdmUtils.formatData(strParamVal);
							else
								regParamGrid[j + k, 6] = strParamVal;
						}

						regParamGrid[j + k, 4] = scenParam.LoBound != DUndef ? scenParam.LoBound.ToString() : "";		
						regParamGrid[j + k, 5] = scenParam.UpBound != DUndef ? scenParam.UpBound.ToString() : "";
					}
					k += sizeOfParams;
				}
			}
			// Resizes rows and columns to fit the newly written contents.
			TDMCtlLib.C1FlexGridUtil.SetDefaultRowColSize(regParamGrid);
		}

		/// <summary>
		/// Only text drags are accepted, which matches the item name that avlblDS_ItemDrag sends.
		/// </summary>
		private void selDS_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if(e.Data.GetDataPresent(DataFormats.Text))
				e.Effect = DragDropEffects.Copy;
			else
				e.Effect = DragDropEffects.None;
		}

		/// <summary>
		/// The dropped text is taken as a data-set name. A name already in selDS is ignored without
		/// a message.
		/// </summary>
		private void selDS_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			string item = e.Data.GetData(DataFormats.Text).ToString();

			foreach (ListViewItem n in this.selDS.Items)
			{
				if (item.Equals(n.Text))
					return;
			}

			string caseName = rgScenario.CaseNm;
			
			rgServer = RGDataAccess.getInstance();
			// A data set must pass the server's validity flag and then CheckDataGridCompleteNess.
			// If either check fails, an error is shown and nothing is added.
			bool validity = rgServer.getDataSetValidStat(caseName, item);
			if (!validity)
			{
				MessageBox.Show("Data set: " + item + ", is not yet complete" +
					"\nand therefore can not be added to the selected datasets",
					"Incomplete Dataset Selected", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			else
			{
				int caseId = rgServer.getRegressCaseId(caseName);
				int dsId = (int) rgServer.getDSId(caseId, item);
				
				if (!CheckDataGridCompleteNess(dsId))
				{
					MessageBox.Show("Data set: " + item + ", doesn't have any data" +
						"\nand therefore can not be added to the selected datasets",
						"Incomplete Dataset Selected", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				else
				{
					// After adding, the set is loaded into rgDataSet, the scenario setup is
					// refreshed, and the list border is drawn blue.
					this.selDS.Items.Add(new ListViewItem(item));
					InitializeDataSet(item);
					SetScenarioSetUp();

					setBorderColor(this.selDS, System.Drawing.Color.Blue);
					this.setUpGrpBox.Refresh();

					// The Delete menu item is added only when the menu is empty, so later drops do
					// not add it again.
					if (this.ctxMenuForDataSetsView.MenuItems.Count < 1)
					{
						this.ctxMenuForDataSetsView.MenuItems.Add("Delete", new EventHandler(this.ctxMenuForDataSetsView_OnClick));
					}
				}
			}
		}

		private void avlblDS_ItemDrag(object sender, System.Windows.Forms.ItemDragEventArgs e)
		{
			// Right-button drags are ignored. Otherwise the first selected item's text is dragged.
			if (e.Button == System.Windows.Forms.MouseButtons.Right)
				return;

			string item=this.avlblDS.SelectedItems[0].Text;
			if (item == "")
				return;

			this.avlblDS.DoDragDrop(item, System.Windows.Forms.DragDropEffects.Copy | System.Windows.Forms.DragDropEffects.Move);
		}

		private void regParamGrid_AfterEdit(object sender, RowColEventArgs e)
		{
			// Edits in column 0 or beyond column 5 are ignored. In the pair layout this includes
			// the value column 6.
			if (e.Col < 1 || e.Col > 5)
				return;

			CalcOption coption;
			GetAssociatedCalcOpt(out coption);
			// Column 1 is the fixed flag only in the single layout; in the pair layout it holds
			// the parameter name, so edits there are ignored.
			if (e.Col == 1 && !(coption.RegClass.Equals("PROPERTY") || coption.RegClass.Equals("ALPHA")))
				return;
			if (coption.ModelType.Equals("WILSON"))
			{
				if (rgScenario.RegParams == null || rgScenario.RegParams.Count == 0)
				{
					// For WILSON with no stored parameters, an edit to row 3, column 3 (the first
					// pair's unit cell) is skipped.
					if (e.Row == 3 && e.Col == 3)
						return;
					// scenario 1 created, regParams not yet associated with scenario
				}
			}

			isEditing = true;
			string msgTitle, msgText;
			// Validation messages are shown in a dialog, except during a clipboard operation,
			// where only isInvalidData is set. The grid is still parsed and saved either way, and
			// SetRegParams runs only when the check passed.
			bool boundCheck = ValidateFixLoUpBoundsAttrs(e, out msgTitle, out msgText);
			if (msgTitle != null && msgText != null)
			{
				if (! isClipBooardOperation)
					MessageBox.Show(this, msgText, msgTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				else
					isInvalidData = true;
			}

			ParseRegParamGrid();
			RGDataAccess server = RGDataAccess.getInstance();
			int caseId = server.getRegressCaseId(rgScenario.CaseNm);
			int scenId = server.getScenID(caseId, rgScenario.ScenarioNm);
			server.SetParamsAttrs(caseId, scenId, rgScenario.RegParams);

			if (boundCheck)
				SetRegParams();

			isEditing = false;
		}

		/// <summary>
		/// Highlights are managed by hand: the item remembered in Tag is reset to white and black,
		/// and the newly selected item is highlighted and stored in Tag.
		/// </summary>
		private void selDS_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(selDS.SelectedItems.Count > 0)
			{
				string dsetName;
				dsetName = selDS.Items[selDS.SelectedIndices[0]].Text;
				if (dsetName == null || dsetName.Equals(""))
					return;
        
				if (selDS.Tag != null && selDS.Tag is ListViewItem)
				{
					((ListViewItem) selDS.Tag).BackColor = Color.White;
					((ListViewItem) selDS.Tag).ForeColor = Color.Black;
				}
				selDS.Items[selDS.SelectedIndices[0]].BackColor = SystemColors.Highlight;
				selDS.Items[selDS.SelectedIndices[0]].ForeColor = Color.White;
				selDS.Tag = selDS.Items[selDS.SelectedIndices[0]];

				// InitializeDataSet must run first because the check box, data grid and weight
				// setup below read rgDataSet.
				InitializeDataSet(dsetName);
				InitializeCheckBoxes();
				InitializeDataGrid();
				SetDataInDataGrid();
				// A DUndef weight factor is shown as an empty box.
				this.txtBoxDataSetWgh.Text = rgDataSet.dataSetWeighFactor != DUndef ? Convert.ToString(rgDataSet.dataSetWeighFactor) : "";
				this.chkBoxExpData.Enabled = true;
				this.chkBoxIgnDataSet.Enabled = true;
				this.chkBoxShowAllComps.Enabled = true;
				this.chkBoxUncert.Enabled = true;
				this.chkBoxWeighing.Enabled = true;
				this.txtBoxDataSetWgh.Enabled = true;

				MatchValidCombForFlashSpec();
			}
		}

		/// <summary>
		/// Builds rgDataSet for the named set from server data. An id of zero or less sets
		/// rgDataSet to null, but dataSetName is updated in every case.
		/// </summary>
		private void InitializeDataSet(string dataSetNm)
		{	
			dataSetName = dataSetNm; // Retained in class for later use.
			string caseName = rgScenario.CaseNm;
			rgServer = RGDataAccess.getInstance();
			int caseId = rgServer.getRegressCaseId(caseName);
			int dataSetId = (int)rgServer.getDSId(caseId, dataSetNm);
			int scenId = rgServer.getScenario(caseId, rgScenario.ScenarioNm);
			
			if (dataSetId > 0)
			{
				RGUtil util = RGUtil.getInstance();

				rgDataSet = new RGDataSet();

				rgDataSet.caseId = caseId;
				rgDataSet.scenarioId = scenId;
				rgDataSet.dataSetId = dataSetId;
				currentDataSet = dataSetNm;
				dataSetcomps = rgServer.getDataSetComps(caseId, dataSetId);
				ArrayList dsetupInfo = rgServer.getDataSetUpInfo(caseId, dataSetId);
				
				// From the setup info, entry 0 holds the data type code and entry 4's first value
				// must be positive for the data fields to be read. Entry 5 holds the variable
				// codes.
				rgDataSet.dataType = util.getDataType((int)((short[])dsetupInfo[0])[0]);

				// When that value is not positive, rgDataSet keeps only its ids and type.
				// dataTableColInfo, dataVarInfo and rgDataSetAdapter are then not reassigned and
				// keep whatever they held from an earlier call.
				if (((short[])dsetupInfo[4])[0] > 0)
				{
					// there are some data in the set.
					short[] varArray = (short[])dsetupInfo[5];
					rgDataSet.dataVariableList = util.getDataVarList(new ArrayList(varArray));

					// Calculated rows are fetched only when the data grid has stored rows;
					// otherwise the set gets an empty list.
					if (rgServer.GetDataGridDataArr(caseId, dataSetId).Count > 0)
						rgDataSet.dataRows = rgServer.GetDataGridCalcArr(caseId, scenId, dataSetId);
					else
						rgDataSet.dataRows = new ArrayList();

					rgDataSet.ignoreDataSetFlag = rgServer.IsIgnoreDataSet(caseId, dataSetId, scenId);
					rgDataSet.dataSetWeighFactor = rgServer.GetDataSetWtFactor(caseId, dataSetId, scenId);

					ArrayList flags = rgServer.getMiscFlag(caseId, dataSetId);
					// The four flag arrays are read in order: mole basis, experimental data,
					// uncertainty, all components. An empty list leaves rgDataSet's defaults.
					if (flags.Count > 0)
					{
						rgDataSet.isMoleBasis = ((bool[])flags[0])[0];
						rgDataSet.exptDataFlag = ((bool[])flags[1])[0];
						rgDataSet.uncertFlag = ((bool[])flags[2])[0];
						rgDataSet.allCompFlag = ((bool[])flags[3])[0];
					}
					
					dataTableColInfo = rgDataSet.DATACOLINFO;
					dataVarInfo = util.getDataVarInfo(rgDataSet.dataVariableList);
					rgDataSetAdapter = new RGDataSetAdapter(rgDataSet, dataTableColInfo);
				}
			}
			else
				rgDataSet = null;
		}

		/// <summary>
		/// Copies rgDataSet's flags into the check boxes, and does nothing when no set is loaded.
		/// </summary>
		private void InitializeCheckBoxes()
		{
			if (rgDataSet == null)
				return;

			chkBoxExpData.Checked = rgDataSet.exptDataFlag;
			chkBoxUncert.Checked = rgDataSet.uncertFlag;

			// TDepProp sets always have show-all-components unchecked and disabled. Other types
			// have it enabled, and it also starts unchecked.
			if (rgDataSet.dataType.Equals("TDepProp"))
			{
				chkBoxShowAllComps.Checked = false;

				if (chkBoxShowAllComps.Enabled)
					chkBoxShowAllComps.Enabled = false;
			}
			else
			{
				if (!chkBoxShowAllComps.Enabled)
					chkBoxShowAllComps.Enabled = true;

				chkBoxShowAllComps.Checked = false;
			}
			
			chkBoxWeighing.Checked = rgDataSet.weighingFlag;
			chkBoxIgnDataSet.Checked = rgDataSet.ignoreDataSetFlag;
		}
	}
}
