/*
 * Lays out and fills a C1FlexGrid that shows the rows of a regression data set, and copies edits
 * in the grid back into the adapter's data rows. InitializeDataGrid builds the layout. Row 0 holds
 * variable names and row 1 holds units. Column 0 holds row numbers, column 1 the ignore flag and,
 * when weighing is on, column 2 the weighing. Each active column gets one grid column, or three
 * with uncertainty. Unit metadata is stored as UserData on each variable's row-0 header cell.
 * SetDataInDataGrid reads that UserData to convert and fill values, so it must run after
 * InitializeDataGrid, which is the order every checkbox handler uses. AfterEdit and the
 * SetXInRGDataSet helpers parse cells back into DataRow objects and push them through SetDataRows.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using C1.Win.C1FlexGrid;

using TDMAccess;
using TDMCtlLib;

namespace RegressCtlLib {
	public partial class ScenarioControl : UserControl, IRGCtrlDelegate{

		/// <summary>
		/// Builds headers and column layout only; cell values are filled later by
		/// SetDataInDataGrid. It does nothing unless the data set, column info and adapter are all
		/// present. The grid gets rows+2 rows: two header rows plus one per data row, so data row n
		/// sits at grid row n+2.
		/// </summary>
		private void InitializeDataGrid() {
			int k = 0;
			int rows;

			if (rgDataSet == null || dataTableColInfo == null || rgDataSetAdapter == null) return;
			RGDataGridUtil dataGridUtil = new RGDataGridUtil();
			// comps is the component list, filtered by the show-all checkbox. activeCols is
			// consumed in step with k, which counts variable columns across both the plain and the
			// per-component variables.
			ArrayList comps = dataGridUtil.GetActiveComponents(chkBoxShowAllComps.Checked, dataSetcomps);
			DataTableColInfo[] activeCols = dataGridUtil.GetActiveColHeaders(dataVarInfo,
				chkBoxUncert.Checked, chkBoxShowAllComps.Checked, dataTableColInfo, comps.Count);
			ArrayList dataRows = rgDataSetAdapter.GetDataRows(out rows);
			// Dropping to one column first discards the previous layout's columns before the new
			// count is set below.
			dataSetGrid.Cols.Count = 1;
			dataSetGrid.Rows.Count = rows+2;
			dataSetGrid.Controls.Clear();
			// Lets equal neighbouring headings in row 0 merge, which is how the three columns of
			// one variable in the uncertainty layout can share one caption.
			dataSetGrid.Rows[0].AllowMerging = true;
			dataSetGrid.SuspendLayout();	

			// Number of columns in one for each variable - extra three columns are for
			// weighing,ignore,serial No - if weighing is not set, two extra columns
			int extraCols = chkBoxWeighing.Checked ? 3 : 2;
			// uncertBasis and updatedFlag are the offsets of the second and third column of each
			// variable's triple. Example with weighing on: extraCols=3, so variable k=1 takes
			// columns 6, 7 and 8.
			int uncertBasis = extraCols+1;
			int updatedFlag = extraCols+2;

			string colName;
			string defUom,defUOMProduct,rgUOM;
			object[] userData;
			CellRange cellrange;

			// Uncertainty layout: three columns per active column. All three get the same row-0
			// name, but only the first gets a unit in row 1.
			if(chkBoxUncert.Checked) {
				dataSetGrid.Cols.Count = activeCols.Length*3 + extraCols;
				// process for each variable and set appropriately;
				for(int i=0;i<dataVarInfo.Count;i++) {
					DSVarInfo varInfo = (DSVarInfo)dataVarInfo[i];
					// isNComp 0 adds one block for the variable. isNComp 1 adds one block per
					// component, named like "name(comp)". Any other value adds nothing and does
					// not advance k.
					if(varInfo.isNComp == 0) {
						// add columns for variable
						dataSetGrid[0,(3*k)+extraCols] = varInfo.name;
						dataSetGrid[0,(3*k)+uncertBasis] = varInfo.name;
						dataSetGrid[0,(3*k)+updatedFlag] = varInfo.name;
						defUom = activeCols[k].uom.Trim();
						defUOMProduct = CustomUomSlate.instance().getDefaultUomValue(activeCols[k].dim);
						// A blank unit falls back to the default unit for the column's dimension.
						if(defUom.Equals("")) defUom = defUOMProduct;
						rgUOM = activeCols[k].dim;
						dataSetGrid[1,(3*k)+extraCols] = defUom;
						// UserData layout, read by SetDataInDataGrid: [0] unit shown, [1] default
						// unit, [2] k+extraCols (the variable's position, not its grid column in
						// the three-column layout), [3] dimension.
						userData=new object[]{defUom,defUOMProduct,k+extraCols,rgUOM};
						cellrange = dataSetGrid.GetCellRange(0,(3*k)+extraCols);
						cellrange.UserData = userData;
						k++;
					} else if(varInfo.isNComp == 1) {
						for(int m =0;m<comps.Count;m++) {
							// add columns for variable
							dataSetGrid[0,(3*k)+extraCols] = varInfo.name + "(" +comps[m] + ")";
							dataSetGrid[0,(3*k)+uncertBasis] = varInfo.name + "(" +comps[m] + ")";
							dataSetGrid[0,(3*k)+updatedFlag] = varInfo.name + "(" +comps[m] + ")";
							defUom = activeCols[k].uom.Trim();
							defUOMProduct = CustomUomSlate.instance().getDefaultUomValue(activeCols[k].dim);
							if(defUom.Equals("")) defUom = defUOMProduct;
							rgUOM = activeCols[k].dim;
							dataSetGrid[1,(3*k)+extraCols] = defUom;
							userData=new object[]{defUom,defUOMProduct,k+extraCols,rgUOM};
							cellrange = dataSetGrid.GetCellRange(0,(3*k)+extraCols);
							cellrange.UserData = userData;
							k++;
						}
					}
				}
				// Initialize uncert and basis columns
				InitUncertInDataGridGui(true, chkBoxUncert.Checked, -1);
			} else {
				// Plain layout: one grid column per active column, at k+extraCols.
				dataSetGrid.Cols.Count = activeCols.Length + extraCols;
				
				// process for each variable and set appropriately;
				for(int i=0;i<dataVarInfo.Count;i++) {
					DSVarInfo varInfo = (DSVarInfo)dataVarInfo[i];
					if(varInfo.isNComp == 0) {
						// add columns for variable
						dataSetGrid[0,k+extraCols] = varInfo.name;
						defUom = activeCols[k].uom.Trim();
						defUOMProduct = CustomUomSlate.instance().getDefaultUomValue(activeCols[k].dim);
						if(defUom.Equals("")) defUom = defUOMProduct;
						rgUOM = activeCols[k].dim;
						dataSetGrid[1,k+extraCols] = defUom;
						userData=new object[]{defUom,defUOMProduct,k+extraCols,rgUOM};
						cellrange = dataSetGrid.GetCellRange(0,k+extraCols);
						cellrange.UserData = userData;
						k++;
					} else if(varInfo.isNComp == 1) {
						// get comps information
						for(int m =0;m<comps.Count;m++) {
							// add columns for variable
							dataSetGrid[0,k+extraCols] = varInfo.name + "(" +comps[m] + ")";
							defUom = activeCols[k].uom.Trim();
							defUOMProduct = CustomUomSlate.instance().getDefaultUomValue(activeCols[k].dim);
							if(defUom.Equals("")) defUom = defUOMProduct;
							rgUOM = activeCols[k].dim;
							dataSetGrid[1,k+extraCols] = defUom;
							userData=new object[]{defUom,defUOMProduct,k+extraCols,rgUOM};
							cellrange = dataSetGrid.GetCellRange(0,k+extraCols);
							cellrange.UserData = userData;
							k++;
						}
					}
				}
			}
						
			// Column 0 (row numbers) and row 0 (names) stay frozen while scrolling; row 1 is not
			// fixed.
			dataSetGrid.Cols.Frozen = 1;
			dataSetGrid.Cols[0].AllowSorting = false;

			dataSetGrid.Rows.Fixed = 1;
			dataSetGrid.Rows.Frozen = 1;
			dataSetGrid.AutoSizeCols(20);
			dataSetGrid.AutoResize = true;
			dataSetGrid.Cols[0].AllowResizing = true;	
			
			// Runs after AutoSizeCols, so every column except 0 ends up 70 wide regardless of
			// content.
			for(int i=1;i<dataSetGrid.Cols.Count;i++) {
				// Make width of the column fixed at 70
				dataSetGrid.Cols[i].Width = 70;
			}
			// Numbers data rows from 1, starting at grid row 2.
			for(int j=0;j<dataSetGrid.Rows.Count-2;j++) {
				dataSetGrid[j+2,0] = (j+1).ToString()??"";
			}
			if(dataSetGrid.Cols.Count>1) {
				dataSetGrid[0,0] = "";
				// Column 1 is always the ignore flag; column 2 is labelled only when weighing is
				// on, which matches extraCols above.
				dataSetGrid[0,1] = "Ignore?";
				if(chkBoxWeighing.Checked)
					dataSetGrid[0,2] = "Weighing";
				dataSetGrid.Cols[1].Width =55;
				dataSetGrid.Cols.Frozen = 1;
			}

			if(dataSetGrid.Rows.Count>1) {
				dataSetGrid[1,0] = "";
				if(dataSetGrid.Rows.Count>2) {
					// The style named by DATAGRID_STYLE_SKIPREPL goes on the ignore column's data
					// cells, rows 2 through the last row.
					cellrange = dataSetGrid.GetCellRange(2,1,dataSetGrid.Rows.Count-1,1);
					cellrange.Style = dataSetGrid.Styles[DATAGRID_STYLE_SKIPREPL];
				}
			}

			dataSetGrid.Cols[0].Width = 30;
			dataSetGrid.ResumeLayout(false);

			// An ignored data set leaves the grid visible but not editable.
			if(chkBoxIgnDataSet.Checked) dataSetGrid.Enabled = false;
			else dataSetGrid.Enabled = true;

		}

		// This function will only set the data in the data grid.
		private void SetDataInDataGrid() {
			// Fills cells laid out by InitializeDataGrid and relies on the UserData it stored on
			// the row-0 header cells. Grid row i always reads dataRows[i-2].
			if(rgDataSetAdapter == null) return;
			String defUom,rgUOM;
			
			bool cUncert = chkBoxUncert.Checked;
			bool cShowComps = chkBoxShowAllComps.Checked;

			bool cWeighing = chkBoxWeighing.Checked;

			CellRange cellrange;
			RGDataGridUtil dataGridUtil = new RGDataGridUtil();
			ArrayList comps = dataGridUtil.GetActiveComponents(cShowComps, dataSetcomps);

			int rows;
			ArrayList dataRows = rgDataSetAdapter.GetDataRows(out rows);
			// rows now counts header rows too, so the loops below run i from 2 to rows-1.
			rows = rows+2;

			int extraCols;
			int uncertBasis;
			int updateFlag;

			if(cWeighing) {
				extraCols = 3;
				// DUndef marks an undefined value and is shown as a blank cell, both for the data
				// set weight and for each row's weighing.
				txtBoxDataSetWgh.Text = rgDataSet.dataSetWeighFactor!=DUndef?TdmUtils.formatData(rgDataSet.dataSetWeighFactor.ToString()):"";
				for(int i = 2;i<rows;i++) {
					cellrange = dataSetGrid.GetCellRange(i,2);
					cellrange.Data = ((DataRow)dataRows[i-2]).weighing!=DUndef?TdmUtils.formatData(((DataRow)dataRows[i-2]).weighing.ToString()):"";
				}
			} else {
				extraCols = 2;
			}

			uncertBasis = extraCols+1;
			updateFlag = extraCols+2;

			for(int i = 2;i<rows;i++) {
				cellrange = dataSetGrid.GetCellRange(i,1);
				cellrange.Data = ((DataRow)dataRows[i-2]).ignore;
			}

			// Four layouts follow, matching the checkbox pair. With components shown, DataItem j
			// maps directly to column block j, with no per-variable bookkeeping.
			if(cUncert && cShowComps) {
				// Show comps - with uncert and basis.
				for(int i=2;i<rows;i++) {
					// get row 
					ArrayList arrList = ((DataRow)dataRows[i-2]).data;
					// get DataPoint
					for(int j=0;j<arrList.Count;j++) {
						cellrange = dataSetGrid.GetCellRange(0,3*j+extraCols);
						object[] objArray = (object[])cellrange.UserData;
						double Datapoint = ((DataItem)arrList[j]).DataPoint;
						// rgUOM is the display name of the dimension's internal unit. The value is
						// converted from that unit to the unit shown in row 1.
						defUom = CustomUomSlate.instance().getDefaultUomValue(objArray[3].ToString());
						rgUOM = UOMServ._instance.getDisplay(objArray[3].ToString(),"MTInternal","token");
						// Get UOM;
						String gridUOM=objArray[0].ToString();
						if(Datapoint!=DUndef) Datapoint = UOMServ._instance.convert(Datapoint,objArray[3].ToString(),rgUOM,gridUOM);
						double Uncertainity = ((DataItem)arrList[j]).Uncertainity;
						if(Datapoint!=DUndef) dataSetGrid[i,(3*j)+extraCols] = TdmUtils.formatData(Datapoint.ToString());  
						if(Uncertainity!=DUndef) dataSetGrid[i,(3*j)+uncertBasis] = TdmUtils.formatData(Uncertainity.ToString());   
						// The basis indicator is written even when the value and uncertainty are
						// undefined.
						dataSetGrid[i,(3*j)+updateFlag] = ((DataItem)arrList[j]).Indicator;
					}
				}
			} else if(cUncert && !cShowComps) {
				// Show uncert and basis but not components.				
				for(int i=2;i<rows;i++) {
					// get row 
					ArrayList arrList = ((DataRow)dataRows[i-2]).data;
					// Without show-all, the column index and the data-item index j advance
					// separately, because they follow dataVarInfo rather than the data list.
					int index = extraCols;
					int j = 0;
	
					for(int k = 0;k<dataVarInfo.Count;k++) {
						DSVarInfo varInfo = (DSVarInfo)dataVarInfo[k];
						switch(varInfo.isNComp) {
							case 0 :
								// get DataPoint
								cellrange = dataSetGrid.GetCellRange(0,index);
								object[] objArray = (object[])cellrange.UserData;
								double Datapoint = ((DataItem)arrList[j]).DataPoint;
								defUom = CustomUomSlate.instance().getDefaultUomValue(objArray[3].ToString());
								rgUOM = UOMServ._instance.getDisplay(objArray[3].ToString(),"MTInternal","token");
								// first get the uom in grid.
								String gridUOM=objArray[0].ToString();
								if(Datapoint!=DUndef) Datapoint = UOMServ._instance.convert(Datapoint,objArray[3].ToString(),rgUOM,gridUOM);

								double Uncertainity = ((DataItem)arrList[j]).Uncertainity;
								if(Datapoint!=DUndef) dataSetGrid[i,index] = TdmUtils.formatData(Datapoint.ToString());  
								if(Uncertainity!=DUndef) dataSetGrid[i,index+1] = TdmUtils.formatData(Uncertainity.ToString());   

								dataSetGrid[i,index+2] = ((DataItem)arrList[j]).Indicator;

								index = index+3;
								break;

							case 1 :
								for(int indexUMP = index;indexUMP<(index+(3*comps.Count));indexUMP = indexUMP+3) {
									// get DataPoint
									cellrange = dataSetGrid.GetCellRange(0,index);
									object[] objArray1 = (object[])cellrange.UserData;
									double Datapoint1 = ((DataItem)arrList[j]).DataPoint;
									defUom = CustomUomSlate.instance().getDefaultUomValue(objArray1[3].ToString());
									rgUOM = UOMServ._instance.getDisplay(objArray1[3].ToString(),"MTInternal","token");
									// first get the uom in grid.
									String gridUOM1=objArray1[0].ToString();
									if(Datapoint1!=DUndef) Datapoint1 = UOMServ._instance.convert(Datapoint1,objArray1[3].ToString(),rgUOM,gridUOM1);

									double Uncertainity1 = ((DataItem)arrList[j]).Uncertainity;
									if(Datapoint1!=DUndef) dataSetGrid[i,indexUMP] = TdmUtils.formatData(Datapoint1.ToString());  
									if(Uncertainity1!=DUndef) dataSetGrid[i,indexUMP+1] = TdmUtils.formatData(Uncertainity1.ToString());   
									dataSetGrid[i,indexUMP+2] = ((DataItem)arrList[j]).Indicator;
									j++;
								}
								// Skips the whole block of triples written for this variable's
								// components. After the switch, j++ adds one more, so a component
								// variable advances j by comps.Count+1; with 2 components, j goes
								// from 0 to 3.
								index = index+Convert.ToInt32(3*comps.Count);;
								break;
						}
						j++;
					}
				}
			} else if(!cUncert && cShowComps) {
				// Show comps - no uncert and no basis.
				for(int i=2;i<rows;i++) {
					// get row 
					ArrayList arrList = ((DataRow)dataRows[i-2]).data;
					// get DataPoint
					for(int j=0;j<arrList.Count;j++) {
						cellrange = dataSetGrid.GetCellRange(0,j+extraCols);
						object[] objArray = (object[])cellrange.UserData;
						double Datapoint = ((DataItem)arrList[j]).DataPoint;
						defUom = CustomUomSlate.instance().getDefaultUomValue(objArray[3].ToString());
						rgUOM = UOMServ._instance.getDisplay(objArray[3].ToString(),"MTInternal","token");
						// first get the uom in grid.
						String gridUOM=objArray[0].ToString();
						// DataPoint can be Undef - dont do any conversion. 
						if(Datapoint!=DUndef) {
							Datapoint = UOMServ._instance.convert(Datapoint,objArray[3].ToString(),rgUOM,gridUOM);
							dataSetGrid[i,j+extraCols] = TdmUtils.formatData(Datapoint.ToString());
						}
					}
				}

			} else {
				// No uncert and no comps.
				for(int i=2;i<rows;i++) {
					// get row - each row has all data values. both variabels and components.
					ArrayList arrList = ((DataRow)dataRows[i-2]).data;
					int index = extraCols;
					int j = 0;
					// Same walk as the uncertainty case with single columns. Case 0 advances j by
					// 1. Case 1 advances j by comps.Count+1, so one data item after the components
					// is passed over.
					for(int k = 0;k<dataVarInfo.Count;k++) {
						DSVarInfo varInfo = (DSVarInfo)dataVarInfo[k];
						switch(varInfo.isNComp) {
							case 0 :
								cellrange = dataSetGrid.GetCellRange(0,index);
								object[] objArray = (object[])cellrange.UserData;
								double Datapoint = ((DataItem)arrList[j]).DataPoint;
								defUom = CustomUomSlate.instance().getDefaultUomValue(objArray[3].ToString());
								rgUOM = UOMServ._instance.getDisplay(objArray[3].ToString(),"MTInternal","token");
								// first get the uom in grid.
								String gridUOM=objArray[0].ToString();
								// DataPoint can be Undef - dont do any conversion. 
								if(Datapoint!=DUndef) {
									Datapoint = UOMServ._instance.convert(Datapoint,objArray[3].ToString(),rgUOM,gridUOM);

									dataSetGrid[i,index] = TdmUtils.formatData(Datapoint.ToString());
								} 
								index = index+1;
								j = j+1;
								break;
						
							case 1 :
								int val = index;
								for(int indexUMP = val;indexUMP<(val+comps.Count);indexUMP++) {
									// get DataPoint
									cellrange = dataSetGrid.GetCellRange(0,val);
									object[] objArray1 = (object[])cellrange.UserData;
									double Datapoint1 = ((DataItem)arrList[j]).DataPoint;
									defUom = CustomUomSlate.instance().getDefaultUomValue(objArray1[3].ToString());
									rgUOM = UOMServ._instance.getDisplay(objArray1[3].ToString(),"MTInternal","token");
									// first get the uom in grid.
									String gridUOM1=objArray1[0].ToString();
									// DataPoint can be Undef - dont do any conversion. 
									if(Datapoint1!=DUndef) {
										Datapoint1 = UOMServ._instance.convert(Datapoint1,objArray1[3].ToString(),rgUOM,gridUOM1);
										dataSetGrid[i,indexUMP] = TdmUtils.formatData(Datapoint1.ToString());
									}
									j = j+1;
									index++;
								}
								j = j+1;
								break;
						}
					}
				}
			}
			TDMCtlLib.C1FlexGridUtil.SetDefaultRowColSize(dataSetGrid);
		}

		/// <summary>
		/// Rebuilds layout then data when experimental data is turned on, and strips those columns
		/// when it is off. Nothing happens without a current data set name.
		/// </summary>
		private void chkBoxExpData_CheckedChanged(object sender, EventArgs e)
		{
			if(currentDataSet!=null && !currentDataSet.Equals("")) {
				if(chkBoxExpData.Checked) {
					InitializeDataGrid();
					SetDataInDataGrid();
				} else RemoveExpDataCols();
			}
		}

		private void chkBoxShowAllComps_CheckedChanged(object sender, EventArgs e)
		{
			// Component visibility changes the column layout, so it takes the same rebuild path as
			// the experimental-data box.
			chkBoxExpData_CheckedChanged(sender,e);
		}

		private void chkBoxUncert_CheckedChanged(object sender, EventArgs e)
		{
			if(currentDataSet!=null && !currentDataSet.Equals("")) {
				InitializeDataGrid();
				SetDataInDataGrid();
			}
			// Runs even without a current data set, so the experimental columns are removed
			// whenever that box is clear.
			if(!chkBoxExpData.Checked) RemoveExpDataCols();
		}

		private void chkBoxWeighing_CheckedChanged(object sender, EventArgs e)
		{
			if(currentDataSet!=null && !currentDataSet.Equals("")) {
				// Weighing changes extraCols and the data set's weighing values, so the data set
				// is reloaded before the grid is rebuilt.
				InitializeDataSet(currentDataSet);
				InitializeDataGrid();
				SetDataInDataGrid();
			}
			if(!chkBoxExpData.Checked) RemoveExpDataCols();
		}

		private void chkBoxIgnDataSet_CheckedChanged(object sender, EventArgs e)
		{
			if(currentDataSet!=null && !currentDataSet.Equals("")) {
				if(chkBoxIgnDataSet.Checked) dataSetGrid.Enabled = false;
				else dataSetGrid.Enabled = true;
				// Persists the flag on the server through a chain of lookups: case id from the
				// case name, then scenario id from case id and scenario name. The local rgDataSet
				// flag is then kept in step.
				int caseId = rgServer.getRegressCaseId(rgScenario.CaseNm);
				String scenNm = rgScenario.ScenarioNm;
				int scenId = rgServer.getScenID(caseId,scenNm);
				int id = rgDataSet.dataSetId;
				rgServer.IgnoreDataSet(caseId,id,scenId,chkBoxIgnDataSet.Checked);
				rgDataSet.ignoreDataSetFlag = chkBoxIgnDataSet.Checked;
			}
		}
		
		/// <summary>
		/// Maps grid row e.Row to data row e.Row-2 and writes the edited cell back, then pushes all
		/// rows through SetDataRows, which also replaces rgDataSet.
		/// </summary>
		private void dataSetGrid_AfterEdit(object sender, RowColEventArgs e)
		{
			int rows;
			int colVal=0, rowVal=0;
			rowVal = e.Row-2;
			ArrayList dataRows = rgDataSetAdapter.GetDataRows(out rows);
			if(e.Col==1) {
				// this value is ignore - column value is 1
				((DataRow)dataRows[rowVal]).ignore = Boolean.Parse(dataSetGrid[e.Row,1].ToString());
				rgDataSetAdapter.SetDataRows(dataRows,out rgDataSet);
			} else {
				if(chkBoxWeighing.Checked) {
					if(e.Col==2) {
						// this value is weighing - column value is 2
						double dummy;
						// Text that does not parse as a number stores DUndef, which clears the
						// weighing. It returns early so the column-name lookup below is skipped.
						if(Double.TryParse(dataSetGrid[e.Row,2].ToString(),System.Globalization.NumberStyles.Any,null,out dummy))
							((DataRow)dataRows[rowVal]).weighing = dummy;
						else
							((DataRow)dataRows[rowVal]).weighing = DUndef;
						rgDataSetAdapter.SetDataRows(dataRows,out rgDataSet);
						return;
					}
				}

				// colStr is the row-0 header text, so the data column is found by name. dispStr is
				// the row-1 text, which selects which field is written.
				String colStr = dataSetGrid.Cols[e.Col].Caption;
				String dispStr = dataSetGrid[1,e.Col].ToString();
				double result;

				int dataSetId=rgDataSet.dataSetId,caseId = rgDataSet.caseId; 

				ArrayList comps = rgServer.getDataSetComps(caseId,dataSetId);
				// Builds component-suffixed names for the X, Y and XX columns. The i-th occurrence
				// of each name is paired with comps[i], to match the "name(comp)" headers.
				DataTableColInfo[] tempDataTableColInfo = new DataTableColInfo[this.dataTableColInfo.Length];
				Int32[] XIndx = new Int32[comps.Count];
				Int32[] YIndx = new Int32[comps.Count];
				Int32[] XXIndx = new Int32[comps.Count];
				int Xcount = 0,XXcount=0, Ycount = 0;
				for(int i =0;i<dataTableColInfo.Length;i++) {
					if(dataTableColInfo[i].name.Equals("X")) {XIndx[Xcount] = i;Xcount++;}
					else if(dataTableColInfo[i].name.Equals("Y")) {YIndx[Ycount] = i;Ycount++;}
					else if(dataTableColInfo[i].name.Equals("XX")) {XXIndx[XXcount] = i;XXcount++;}
				}
				for(int i=0;i<Xcount;i++) {
					tempDataTableColInfo[XIndx[i]].name = dataTableColInfo[XIndx[i]].name +"("+comps[i] + ")";
					tempDataTableColInfo[YIndx[i]].name = dataTableColInfo[YIndx[i]].name +"("+comps[i] + ")";
					tempDataTableColInfo[XXIndx[i]].name = dataTableColInfo[XXIndx[i]].name +"("+comps[i] + ")";
				}
				for(int i =0;i<dataTableColInfo.Length;i++) {
					// StartsWith("X") already covers "XX". Any name beginning with X or Y is
					// compared through its suffixed form. colVal stays 0 when no name matches.
					if(dataTableColInfo[i].name.StartsWith("X") || dataTableColInfo[i].name.StartsWith("Y") || dataTableColInfo[i].name.StartsWith("XX")) {
						if(tempDataTableColInfo[i].name.Equals(colStr)) {
							colVal = i;break;
						}
					} else {
						if(dataTableColInfo[i].name.Equals(colStr)) {
							colVal = i;break;
						}
					}
				}

				DataItem dataItem = (DataItem)((DataRow)dataRows[rowVal]).data[colVal];
				// Only an "Uncert" or "Basis" heading in row 1 updates the item. An unparsable
				// uncertainty keeps the old value, and other edits change nothing before
				// SetDataRows.
				if(dispStr.Equals("Uncert")) {
					if(Double.TryParse(dataSetGrid[e.Row,e.Col].ToString(),System.Globalization.NumberStyles.Any,null,out result))
						dataItem.Uncertainity = result;
				} else if(dispStr.Equals("Basis")) 
					dataItem.Indicator = dataSetGrid[e.Row,e.Col].ToString();
				rgDataSetAdapter.SetDataRows(dataRows,out rgDataSet);
			}
		}

		/// <summary>
		/// Copies every row's ignore checkbox in column 1 into dataRows, walking the grid from row
		/// 2. Each cell must parse as a Boolean.
		/// </summary>
		private void SetIgnoreObsDataInRGDataSet(ArrayList dataRows,int noOfRows) {
			if(rgDataSetAdapter != null ) {
				for(int i = 2;i<dataSetGrid.Rows.Count;i++) {
					if(Boolean.Parse(dataSetGrid[i,1].ToString())) 
						((DataRow)dataRows[i-2]).ignore = true;
					else 	((DataRow)dataRows[i-2]).ignore = false;
				}
			}
		}
		
		/// <summary>
		/// Copies column 2 into each row's weighing. Text that does not parse as a number is
		/// treated as blank and stored as DUndef.
		/// </summary>
		private void SetWeighingDataInRGDataSet(ArrayList dataRows,int noOfRows) {
			if(rgDataSetAdapter != null) {
				double result;
				for(int i = 2;i<dataSetGrid.Rows.Count;i++) {
					// If Weighing column is chosen - a value that is not a number
					// is treated as blank.
					if(Double.TryParse(dataSetGrid[i,2].ToString(),System.Globalization.NumberStyles.Any,null,out result))
						((DataRow)dataRows[i-2]).weighing = result;
					else 	((DataRow)dataRows[i-2]).weighing = DUndef;
				}
			}
		}

		/// <summary>
		/// Reads uncertainty at startIndex+1 and basis at startIndex+2 within each variable's
		/// block, moving step columns per variable. Example with startIndex=3 and step 3: variable
		/// 0 reads columns 4 and 5, variable 1 reads columns 7 and 8.
		/// </summary>
		private void SetUncertDataInRGDataSet(ArrayList dataRows,int noOfRows,int startIndex) {
			double result;
			String uncert,basis;
			DataRow dr;
			DataItem di;
			
			// Every DataRow must hold at least this many items, since dr.data[j] is read for each
			// j.
			int noOfVars = rgDataSetAdapter.GetNoOfColumns();
			int noOfRowsInGrid = dataSetGrid.Rows.Count;
			int noOfColsInGrid = dataSetGrid.Cols.Count;
			int step;

			if(chkBoxExpData.Checked)
				step = 3;
			else
				step = 2;
				
			for(int i= 2;i<noOfRowsInGrid;i++) {
				dr = (DataRow)dataRows[i-2];
				int noOfCols = 0;
				for(int j=0;j<noOfVars;j++) {
					uncert = dataSetGrid[i,noOfCols+startIndex+1] != null?dataSetGrid[i,noOfCols+startIndex+1].ToString():"";
					basis = dataSetGrid[i,noOfCols+startIndex+2] != null?dataSetGrid[i,noOfCols+startIndex+2].ToString():"";
					di = (DataItem)dr.data[j];
					if(Double.TryParse(uncert,System.Globalization.NumberStyles.Any,null,out result))
						di.Uncertainity = result;
					else di.Uncertainity = DUndef;
					// Only "D" or "%" are kept as the basis; any other text stores an empty
					// indicator.
					if(basis!=null) {
						if(basis.Equals("D") || basis.Equals("%"))
							di.Indicator = basis;
						else
							di.Indicator = "";
					} else di.Indicator = "";
					noOfCols = noOfCols+step;
				}
			}
		}
	}
}
