/*
 * Shows and edits a data set's experimental data table and data-generation grid, and handles
 * drag-and-drop of variables and components between list views. In dataSetGrid, rows 0 and 1 are
 * headers and data starts at row 2. Each variable or component owns three columns starting at 1:
 * value (3k+1), uncertainty (3k+2) and basis (3k+3). dataRowForSave holds one DataRow per data
 * row, with one DataItem per column triplet, and -1.5e+35 marks an empty value. Switching to the
 * data tab queries the data set, fills dataRowForSave, builds the grid, copies values in and then
 * applies column visibility, with isProgrammatic raised so the checkbox handlers stay idle
 * meanwhile.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using TDMAccess;
using TDMCtlLib;
namespace RegressCtlLib
{
	public partial class DataSetControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Repositions the hosted controls of the grid on the selected tab (hc for dataSetGrid, hc1
		/// for the data-generation grid) and re-centres all column text, so the controls follow
		/// columns that moved or changed visibility; with any other tab selected it does nothing.
		/// </summary>
		private void updateGridCustomControl()
		{
			if(dataSetTabControl.SelectedTab == dataTableTabPage)
			{
				for(int i = 0; i < hc.Count; i++)
				{
					HostedControl h = (HostedControl)hc[i];
					h.UpdatePosition();
				}
				for(int j = 0; j < dataSetGrid.Cols.Count; j++)
				{
					dataSetGrid.Cols[j].TextAlign = TextAlignEnum.CenterCenter;
				}
			}
			else if(dataSetTabControl.SelectedTab == tableGenTabPage)
			{
				for(int i = 0; i < hc1.Count; i++)
				{
					HostedControl h = (HostedControl)hc1[i];
					h.UpdatePosition();
				}
				for(int j = 0; j < dataGen_VarDtls_Grid.Cols.Count; j++)
				{
					dataGen_VarDtls_Grid.Cols[j].TextAlign = TextAlignEnum.CenterCenter;
				}
			}
		}
		private void dataSetGrid_AfterResizeColumn(object sender, RowColEventArgs e)
		{	
			updateGridCustomControl();
		}			
		/// <summary>
		/// Checks whether any hosted unit control in hc has focus; an exception from reading
		/// Focused is written to the console and the search goes on with the next control.
		/// </summary>
		private void dataSetgridCtxMenu_Popup(object sender, System.EventArgs e)
		{
			bool boolFocus = false;
			for (int i = 0; i < hc.Count; i++)
			{
				AxPVUOMLib.AxPVUOM ctlUOM = (AxPVUOMLib.AxPVUOM)((HostedControl)hc[i])._ctl;
				try
				{
					boolFocus = ctlUOM.Focused;
					if (boolFocus)
						break;
				}
				catch (System.Exception ex)
				{	
					System.Console.WriteLine(ex.Message);
				}
			}

			// Menu items are shown only when both the mouse row and the selected row are data rows
			// (index above 1, below the two header rows) and no unit control has focus.
			if( (dataSetGrid.MouseRow > 1) && ( dataSetGrid.RowSel > 1) && (!boolFocus) )
			{
				dataSetGrid.ContextMenu = dataSetgridCtxMenu;

                // This loop stops before the last menu item, so that item keeps its current
                // visibility here, while the else branch hides every item.
                for (int i = 0; i < dataSetGrid.ContextMenu.MenuItems.Count - 1; i++)
				{
					dataSetGrid.ContextMenu.MenuItems[i].Visible = true;
				}
			}
			else
			{
				for (int i = 0; i < dataSetGrid.ContextMenu.MenuItems.Count; i++)
				{
					dataSetGrid.ContextMenu.MenuItems[i].Visible = false;
				}
			}
		}
		/// <summary>
		/// Ignored while isProgrammatic is set, which tabControl1_SelectedIndexChanged does while
		/// it loads checkbox states from the data set.
		/// </summary>
		private void chkExptDataOnly_CheckedChanged(object sender, System.EventArgs e)
		{
			if(! isProgrammatic)
				handleDataTableGridView();
		}
		private void chkUncert_CheckedChanged(object sender, System.EventArgs e)
		{
			if(! isProgrammatic)
				handleDataTableGridView();
		}		
		private void checkAllComps_CheckedChanged(object sender, System.EventArgs e)
		{
			if(! isProgrammatic)
				handleDataTableGridView();
			// Unlike the two handlers above, this always stores the flag, even during programmatic
			// updates; the composition basis is sent as 0 for mole fraction and 1 otherwise,
			// together with the data set's stored experimental and uncertainty flags.
			rgServer.setMiscFlag(dataSetObj.caseId, dataSetObj.dataSetId,  radioMoleFrac.Checked? 0 : 1, dataSetObj.exptDataFlag, dataSetObj.uncertFlag,
				checkAllComps.Checked, dataSetObj.propMoleBasis);
		}		
		/// <summary>
		/// Walks the selected variables in list order, with comp counting column triplets. A pure
		/// variable (isNComp 0) takes one triplet, and an N-component variable takes one triplet
		/// per component in the full list. Example: T then X with 3 components gives T columns 1-3
		/// and X columns 4-12.
		/// </summary>
		private void handleDataTableGridView()
		{
			int comp = 0;
			string [] activeCompList = getActiveCompsList(true);
			for (int i = 0;i <dataTypeVarsView_Select1.Items.Count; i++)
			{
				DSVarInfo varInfo = (DSVarInfo) dataTypeVarsView_Select1.Items[i].Tag;
				switch (varInfo.isNComp)
				{
					//blank in Case of EXPT_VALUE/UNCERTAINITY/BASIS
					case 0:
						dataSetGrid.Cols[3*comp + 1].Visible = chkExptDataOnly.Checked;
						dataSetGrid.Cols[3*comp + 2].Visible = chkUncert.Checked;  
						dataSetGrid.Cols[3*comp + 3].Visible = chkUncert.Checked;  //basis Column
						comp++;
						break;
						//for N COMP variabe we have to show all the columns
					case 1:
						for(int j = 0; j < activeCompList.Length; j++)
						{
							// Every component but the last follows the checkboxes directly; only
							// the last component's triplet (j+1 == Length) gets the special rule
							// below.
							bool isUnselectedComp = ((j+1 == activeCompList.Length)? false : true);
							if(isUnselectedComp)
							{
								dataSetGrid.Cols[3*comp + 1].Visible = chkExptDataOnly.Checked;
								dataSetGrid.Cols[3*comp + 2].Visible = chkUncert.Checked;  
								dataSetGrid.Cols[3*comp + 3].Visible = chkUncert.Checked;  //basis Column
							}
							else
							{
								bool isValidNCompVariable = true;
								switch (varInfo.desc)
								{
									case "X":
									case "XX":
									case "Y":
										isValidNCompVariable = false;
										break;
								}
								// Because | binds tighter than &&, this reads (checkAllComps |
								// isValidNCompVariable) && checkbox. For X, XX or Y the last
								// component shows only when all-components and the checkbox are
								// both checked; for other variables the checkbox alone decides.
								dataSetGrid.Cols[3*comp + 1].Visible = checkAllComps.Checked | isValidNCompVariable && chkExptDataOnly.Checked;
								dataSetGrid.Cols[3*comp + 2].Visible = checkAllComps.Checked | isValidNCompVariable && chkUncert.Checked;  
								dataSetGrid.Cols[3*comp + 3].Visible = checkAllComps.Checked | isValidNCompVariable && chkUncert.Checked;
							}
							comp++;
						}
						break;
				}
			}
			// Hosted controls follow the experimental-data checkbox, then get repositioned over
			// the columns that are now visible.
			foreach (TDMCtlLib.HostedControl h in hc)
			{
				System.Windows.Forms.Control ctl = h.getControl();
				if( ctl != null)
					ctl.Visible = chkExptDataOnly.Checked;
			}
			updateGridCustomControl();
		}
		/// <summary>
		/// With wholeGrid, gives the basis column of every triplet (3, 6, 9, …) the
		/// uncertainty-unit style on every data row; grid row i+2 pairs with loop index i.
		/// Otherwise it styles only selectRow, and only if that is a data row.
		/// </summary>
		private void initUncertInDataGridGui(bool wholeGrid, int selectRow)
		{
			if(wholeGrid)
			{
				for(int i = 0; i < dataSetGrid.Rows.Count - 2; i++)
				{
					for(int j = 1; j < dataSetGrid.Cols.Count; j+=3)
					{
						// Skips a trailing triplet that lacks its basis column.
						if((j+2) < dataSetGrid.Cols.Count)
						{
							CellRange cr = dataSetGrid.GetCellRange(i + 2, j + 2);
							cr.Style = dataSetGrid.Styles[DATAGRID_STYLE_UNCERTUOM];
						}
					}
				}
				// Header row 1 labels: i = 3, 6, 9 puts "Uncert" in columns 2, 5, 8 and "Basis" in
				// columns 3, 6, 9.
				for(int i = 3; i < dataSetGrid.Cols.Count; i+=3)
				{
					dataSetGrid[1, i - 1] = "Uncert";
					dataSetGrid[1, i] = "Basis";
				}
			}
			else
			{
				if(selectRow > 1)
				{
					for(int i = 1; i < dataSetGrid.Cols.Count; i+=3)
					{
						if((i+2) < dataSetGrid.Cols.Count)
						{
							CellRange cr = dataSetGrid.GetCellRange(selectRow, i + 2);
							cr.Style = dataSetGrid.Styles[DATAGRID_STYLE_UNCERTUOM];
						}
					}
				}
			}
		}
		/// <summary>
		/// Reads names from the first sub-item of each dataSetCompsView item, in list order; with
		/// boolAllComps false the last listed component is left out.
		/// </summary>
		public string [] getActiveCompsList(bool boolAllComps)
		{
			string [] compList;
			//for All component It should Send all components and for non boolAll Comps it should send (n-1) list
			if(boolAllComps)
			{
				compList = new string[dataSetCompsView.Items.Count ];
				for (int i = 0; i < compList.Length; i++)
					compList[i] = dataSetCompsView.Items[i].SubItems[0].Text;
			}
			else
			{
				compList = new string[dataSetCompsView.Items.Count - 1];
				for (int i = 0; i < compList.Length; i++)
					compList[i] = dataSetCompsView.Items[i].SubItems[0].Text;
			}
			return compList;
			
		}	
		public DataTableColInfo[] getActiveColHeader(bool unCertFilter, bool boolAllComps, 
			DataTableColInfo[] colHeader, int activeCompSize)
		{
			// The argument array itself is returned; the filter flags and size do not affect the
			// result.
			return colHeader;
		}
		#region Data Row Save Methods
		/// <summary>
		/// Builds DataRows holding one DataItem per column header, each with -1.5e+35 for value and
		/// uncertainty and an empty indicator. With allRows it appends tot_Rows-2 rows, so tot_Rows
		/// must already be set and the list should start empty; otherwise it replaces the existing
		/// entry at selectIndex.
		/// </summary>
		private void initializeDataRowVariable(bool allRows, int selectIndex, DataTableColInfo[] colHeader)
		{
			int columnSize = colHeader.Length ;
			if(allRows)// avoid First Two Row and init later
			{
				for(int i = 0; i < (tot_Rows -2); i++)
				{
					DataRow dRow = new DataRow();
					for(int j =0; j <  columnSize; j++)
					{
						DataItem d = new DataItem(-1.5e+35, -1.5e+35, "");
						dRow.add(d); 	
					}
					dataRowForSave.Add(dRow);
				}
			}
			else
			{
				DataRow dRow = new DataRow();
				for(int j =0; j <  columnSize; j++)
				{
					DataItem d = new DataItem(-1.5e+35, -1.5e+35, "");
					dRow.add(d); 	
				}
				dataRowForSave[selectIndex] = dRow;
			}

		}
		private void copyGridDataToModelObject( )
		{
			ArrayList tempDtaRows = new ArrayList();
				// ArrayList.Clone is shallow, so the DataRow objects are the same ones held in
				// dataRowForSave and their items are updated in place.
				tempDtaRows = (ArrayList) dataRowForSave.Clone();
				CellRange cr;
				// Grid row i maps to list entry i-2, and triplet k maps to DataItem k.
				for(int i = 2; i < tot_Rows; i++)	//it has to start from 2 as 0, 1 are the headers
				{
					ArrayList ar = ((DataRow) tempDtaRows[i-2]).data;
					for(int k=0; k<ar.Count; k++)
					{
						cr = dataSetGrid.GetCellRange(i, 3*k+1);
						// Empty cells are set to "" so the ToString calls below never see null.
						if( dataSetGrid[i, 3*k + 1] == null) dataSetGrid[i, 3*k + 1]="";
						if( dataSetGrid[i, 3*k + 2] == null) dataSetGrid[i, 3*k + 2] = "";
						if( dataSetGrid[i, 3*k + 3] == null) dataSetGrid[i, 3*k + 3] = "";

						// The value comes from the cell's UserData, which holds the unconverted
						// model value, not from the displayed text, which is unit-converted.
						if( cr.UserData !=  null) ((DataItem)(ar[k])).DataPoint = (double) cr.UserData;
						else ((DataItem)(ar[k])).DataPoint = -1.5e+35;
	
						double uncert = -1.5e+35;
						// Parsed with NumberStyles.Any and the current culture; on a failed parse
						// TryParse sets uncert to 0, so a blank cell is saved as 0 rather than
						// -1.5e+35.
						double.TryParse((dataSetGrid[i, 3 *k+2]).ToString()==null?"":(dataSetGrid[i, 3*k + 2]).ToString(),System.Globalization.NumberStyles.Any,null,out uncert);
						((DataItem)(ar[k])).Uncertainity = uncert;
						((DataItem)(ar[k])).Indicator = dataSetGrid[i, 3*k + 3].ToString();
					}
				}
				dataRowForSave = tempDtaRows;
		}
		/// <summary>
		/// Does nothing when there are no rows. Each value cell keeps the raw model value in
		/// UserData and shows a converted, formatted value using the details stored in header row
		/// 0's UserData array.
		/// </summary>
		private void setDataFromModelIntoGrid(DataTableColInfo[] colHeader)
		{	
			if(dataRowForSave.Count > 0)	
			{
				string [] activeCompList = getActiveCompsList(true);
				CellRange cr;
				double dataPt ;
				TDMAccess.UOMServ uomObj = TDMAccess.UOMServ._instance;
				CellStyle style;
				for(int i = 2; i < tot_Rows; i++)
				{
					ArrayList ar = ((DataRow) dataRowForSave[i-2]).data;
					for(int j = 0; j < ar.Count; j ++)
					{
						dataPt = ((DataItem)(ar[j])).DataPoint;
						cr = dataSetGrid.GetCellRange(i, 3*j + 1); //1,4,7
						cr.UserData = dataPt;
						if(dataPt == -1.5e+35)
							dataSetGrid[i, 3*j + 1]= "";
						else
						{
							cr = dataSetGrid.GetCellRange(0, 3*j + 1);
							object [] obj = (object []) cr.UserData;
							dataPt = uomObj.convert(dataPt,obj[3].ToString(),obj[0].ToString(),obj[1].ToString());
							dataSetGrid[i, 3*j + 1] = TDMAccess.TdmUtils.formatData(dataPt.ToString());
						}
						// Uncertainty is shown only when set and different from the column
						// default, so default values display as blank.
						if((((DataItem)(ar[j])).Uncertainity != -1.5e+35) && (((DataItem)(ar[j])).Uncertainity != colHeader[j].defUncert))
							dataSetGrid[i, 3*j + 2] = ((DataItem)(ar[j])).Uncertainity;
						else
							dataSetGrid[i, 3*j + 2] ="";

						// The basis indicator is blanked when it equals the column default, which
						// is "D" when defUncertBasis is 0 and "%" otherwise.
						if(!((DataItem)( ar[j])).Indicator.Equals(
							(colHeader[j].defUncertBasis == 0)? "D" : "%"))
							dataSetGrid[i, 3*j + 3] = ((DataItem)(ar[j])).Indicator;
						else
							dataSetGrid[i, 3*j + 3] = "";
					}
				}
				// The DISABLE style is created once and reused on later calls.
				if(!dataSetGrid.Styles.Contains("DISABLE"))
				{
					style = dataSetGrid.Styles.Add("DISABLE");
					style.BackColor = SystemColors.Control;
				}
				else
				{
					style = dataSetGrid.Styles["DISABLE"];
				}
				// k steps one triplet (3) for ordinary columns; for a FRAC column it skips the
				// whole block of component triplets.
				for(int k = 1; k < dataSetGrid.Cols.Count;)
				{
					object [] colDetails = (object []) dataSetGrid.GetCellRange(0,k).UserData;
					if(colDetails[3].ToString().ToUpper().Equals("FRAC"))
					{
						for(int i = 2; i < tot_Rows; i++)
						{
							int j = 0;
							int m = k;
							// m visits the value columns of the block; e.g. 3 components with k =
							// 4 gives m = 4, 7, 10, and the loop ends at 13, so m-3 is the last
							// component's value column.
							for(; m <= k + 3*(activeCompList.Length - 1); m += 3)
							{
								if(((double)dataSetGrid.GetCellRange(i, m).UserData) != -1.5e+35)
								{
									j++;
								}
							}
							// When every component in the row has a value, the last component's
							// cell gets the disabled style and the hosted control in that column
							// may no longer change units.
							if(j == activeCompList.Length)
							{
								dataSetGrid.SetCellStyle(i, m - 3, style);
								foreach (HostedControl h in hc)
								{
									RowCol col = (RowCol) h._col;
									if(col.Index == m - 3)
									{
										((AxPVUOMLib.AxPVUOM)h._ctl).AllowChangeUnits = Convert.ToSByte(false);
										break;
									}
								}
							}
						}
                        k += 3 * activeCompList.Length;
                    }
					else
					{
						k+= 3;
					}
				}
			}
			
		}
		#endregion
		/// <summary>
		/// First stores edits from the tab being left, then builds the newly selected tab, and
		/// finally records it in e_prevTabPage for the next switch.
		/// </summary>
		private void tabControl1_SelectedIndexChanged(object sender, System.EventArgs e)
		{		
			TDMAccess.e_DSTABPAGE e_currTabPage = (TDMAccess.e_DSTABPAGE) dataSetTabControl.SelectedTab.Tag;
			
			string msg;
			// Both statuses are read once, before any save, and reused below for enabling the data
			// tab.
			TDMAccess.e_status dataStatus = rgServer.getStatusInfo( dataSetObj.caseId,dataSetObj.dataSetId,e_statusID.E_DATASTATUS,out msg);
			TDMAccess.e_status modelStatus = rgServer.getStatusInfo( dataSetObj.caseId,dataSetObj.dataSetId,e_statusID.E_MODELSTATUS,out msg);
			if( e_prevTabPage == TDMAccess.e_DSTABPAGE.E_TB_DSSETUP)
			{
				rgServer.SetDescFields(dataSetObj.caseId,dataSetObj.dataSetId, description.Text.Trim(), litReference.Text.Trim(), fileReference.Text.Trim());
			}
			else if( e_prevTabPage == TDMAccess.e_DSTABPAGE.E_TB_DATA)
			{
				if ((dataStatus == e_status.E_OK) && (modelStatus == e_status.E_OK))
					btnSave_Click(sender, e);
			}

			
			if( e_currTabPage == TDMAccess.e_DSTABPAGE.E_TB_DATAGEN)
			{  
				string strSelDataType = cmbDataType.Text.ToUpper();
				bool isGenTableTab = (btnDiagnostics.Tag == null);
                bool isPtxCompSupport = false;
				lblDatTypeHeader_DataGen.Text = "Selected DataType :"+ cmbDataType.Text;
				tableGenTabPage.BringToFront();

				// With at most two components and exactly three variables named P, T and X, table
				// generation is turned off and the P,T,X message is chosen later.
				if((btnDiagnostics.Tag == null) && (isGenTableTab) && (dataSetCompsView.Items.Count <= 2))   //#Enh 2399 P,T,Only
				{
					if (dataTypeVarsView_Select1.Items.Count == 3)   //#Enh 2399 P,T,Only
					{
						bool hasP = false;
						bool hasT = false;
						bool hasX = false;
						for (int i=0;i<dataTypeVarsView_Select1.Items.Count;i++)
						{
							DSVarInfo varInfo = (DSVarInfo) dataTypeVarsView_Select1.Items[i].Tag;
							switch (varInfo.name)
							{
								case "P" :  hasP = true; break;
								case "T" :  hasT = true; break;
								case "X" :  hasX = true; break;
							}
						}
                        isPtxCompSupport = hasP & hasT & hasX;
						isGenTableTab = !isPtxCompSupport;
					}
				}
				
				// Method selection is also disabled for the TEMP DEPENDENT data type;
				// extrapolation is offered only for that type.
				cmbMethodSlate.Enabled = isGenTableTab && !strSelDataType.Equals("TEMP DEPENDENT");
				mtguibutton.Enabled = isGenTableTab && !strSelDataType.Equals("TEMP DEPENDENT");
				dataGen_VarDtls_Grid.Enabled = isGenTableTab;
				chkExtrapolate.Visible = (isGenTableTab &&strSelDataType.Equals("TEMP DEPENDENT"));
				chkExtrapolate.Checked = false;
				if((btnDiagnostics.Tag == null && isGenTableTab) && (dataSetCompsView.Items.Count <= 2))
				{
					DiagTextBox.ForeColor = System.Drawing.Color.Black;
					try
					{
						// A failure while building the generation grid is written to the console,
						// and the tab still opens.
						initializeDataGenDtlsGrid();
						
					}
					catch (System.Exception ex) 
					{
						System.Console.WriteLine(ex.Message);
					}
				}
				else
				{
					DiagTextBox.Text = "";
					// Disposes the hosted controls and cuts the grid down to its header row, so no
					// stale inputs remain.
					dataGen_VarDtls_Grid.Rows.Count = 1;
					dataGen_VarDtls_Grid.AllowResizing = AllowResizingEnum.None;
					foreach (HostedControl h in hc1)
						h._ctl.Dispose();
					hc1.Clear();
					dataGen_VarDtls_Grid.Controls.Clear();
					btnGenerateData.Enabled = false;
					DiagTextBox.ForeColor = System.Drawing.Color.Red;
					if (!isPtxCompSupport )
						DiagTextBox.Text = "Data-Set Up to Generate Table is Incomplete";
					else
						DiagTextBox.Text = "Data generation for P,T,X is not supported.";
					// More than two components overrides either message set just above.
					if (dataSetCompsView.Items.Count > 2 )
						DiagTextBox.Text = "Data generation for multi-components (more than 2) is not supported";
				}

			} 
			else 
				if (e_currTabPage == TDMAccess.e_DSTABPAGE.E_TB_DATA)
				{
					lblDatTypeHeader_DataTable.Text = "Selected DataType :"+cmbDataType.Text;
					// Suppresses the checkbox handlers while their states are loaded from the data
					// set; cleared near the end of this branch.
					isProgrammatic = true;
					bool enableUI = (dataStatus == e_status.E_OK) && (modelStatus == e_status.E_OK);
					enableUI = enableUI && (dataSetCompsView.Items.Count > 0) && (dataTypeVarsView_Select1.Items.Count > 0); 
					if(enableUI)
					{
						dataTableTabPage.BringToFront();
						dataSetObj.QueryData(rgServer, rgUtilObj, TDMAccess.e_DSTABPAGE.E_TB_DATA);
						radioMoleFrac.Checked = dataSetObj.isMoleBasis;
						if(!radioMoleFrac.Checked)  radioMassFrac.Checked = true;
						chkExptDataOnly.Checked = dataSetObj.exptDataFlag;
						chkUncert.Checked = dataSetObj.uncertFlag;
						bool isPureCompOnly = true;
						for (int i=0;i<dataTypeVarsView_Select1.Items.Count;i++)
						{
							DSVarInfo varInfo = (DSVarInfo) dataTypeVarsView_Select1.Items[i].Tag;
							if (varInfo.isNComp != 0)
							{
								isPureCompOnly = false; break;
							}
						}
						// All-components applies only when at least one selected variable is
						// N-component; otherwise it is cleared and disabled.
						checkAllComps.Checked = !isPureCompOnly && dataSetObj.allCompFlag;
						checkAllComps.Enabled = ! isPureCompOnly;
						colHeader = dataSetObj.DATACOLINFO;
						dataRowForSave = dataSetObj.dataRows;
						// Grid rows are the stored data rows plus the two header rows; an empty
						// data set gets a default-sized grid of blank rows.
						tot_Rows = dataRowForSave.Count + 2;
						if(dataRowForSave.Count == 0) 
						{tot_Rows = DEFAULT_NO_ROWS;//12
							dataRowForSave.Capacity = (tot_Rows - 2);
							initializeDataRowVariable(true,-1,colHeader);
						}
							
						// Order matters: the grid's columns and header data must exist before
						// values are copied in, and visibility is applied last.
						initializeDataGrid(chkUncert.Checked, checkAllComps.Checked, colHeader);
						initializeDefaultDataGrid(colHeader);
						setDataFromModelIntoGrid(colHeader);
						handleDataTableGridView();
					}
					else
					{
						// Data tab unavailable: hosted controls are disposed and the grid, default
						// grid and saved rows are emptied.
						foreach (HostedControl h in hc)
							h._ctl.Dispose();
						hc.Clear();
						tot_Rows = 0;
						colHeader = null;
						dataSetGrid.Rows.Count = 0;
						dataSetGrid.Controls.Clear();
						
						defaultDataGrid.Rows.Count = 1;
						dataRowForSave.Clear();
					}
					dataSetGrid.Enabled = enableUI;
					defaultDataGrid.Enabled = enableUI;
					grpBoxViewOption.Enabled = enableUI;
					if(grpBoxCompBasis.Enabled) setBorderColor(grpBoxCompBasis,(radioMoleFrac.Checked? Color.Green :Color.Blue));
					if(grpBoxPropWtBasis.Enabled) setBorderColor(grpBoxPropWtBasis,(rdMoleBasis.Checked? Color.Green :Color.Blue));
					isProgrammatic = false;
				}
				
			e_prevTabPage = e_currTabPage;
			
		}

		/// <summary>
		/// DoDragDrop returns only after the drag ends, so the column widths are adjusted after any
		/// move has happened.
		/// </summary>
		private void dataTypeVarsView_Available1_ItemDrag(object sender, System.Windows.Forms.ItemDragEventArgs e) 
		{
			((ListView)sender).DoDragDrop(dataTypeVarsView_Available1.SelectedItems, DragDropEffects.Move);
			adjustListViewBounds();
		}

		private void dataTypeVarsView_Select1_DragEnter(object sender, System.Windows.Forms.DragEventArgs e) 
		{
			// Accepts whatever effect the drag source offers.
			e.Effect = e.AllowedEffect;
		}

		/// <summary>
		/// A drop is handled as if the setup OK button were pressed, with the target list view as
		/// sender.
		/// </summary>
		private void dataTypeVarsView_Select1_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			btnOkDataSetUp_Click(dataTypeVarsView_Select1, e);
			adjustListViewBounds();
			handlePropertyBasisGroupView();
		}
		/// <summary>
		/// Column 0 fills each list view less 5 pixels; when the items plus two rows of slack
		/// exceed the height (e.g. 17-pixel items × 12 = 204 &gt; 200), room is also left for a
		/// vertical scrollbar.
		/// </summary>
		private void adjustListViewBounds()
		{
			//select the column and adjust width after every move listview item need not have heading ws . heading) 
			
			if(dataTypeVarsView_Available1.Columns.Count != 0)
			{
				dataTypeVarsView_Available1.Columns[0].Width = dataTypeVarsView_Available1.Width -5 ;
				int noOfRows = dataTypeVarsView_Available1.Items.Count;
				if(noOfRows != 0)
				{
					int itemHeight = dataTypeVarsView_Available1.Items[0].Bounds.Height;
					if(itemHeight * (noOfRows +2) > dataTypeVarsView_Available1.Height )
					{
						dataTypeVarsView_Available1.Columns[0].Width = dataTypeVarsView_Available1.Width - SystemInformation.VerticalScrollBarWidth -5;
					}
				}
			}
			

			if(dataTypeVarsView_Select1.Columns.Count != 0)
			{
				dataTypeVarsView_Select1.Columns[0].Width = dataTypeVarsView_Select1.Width -5 ;
				int noOfRows = dataTypeVarsView_Select1.Items.Count;
				if(noOfRows != 0)
				{
					int itemHeight = dataTypeVarsView_Select1.Items[0].Bounds.Height;
					if(itemHeight * (noOfRows +2) > dataTypeVarsView_Select1.Height )
					{
						dataTypeVarsView_Select1.Columns[0].Width = dataTypeVarsView_Select1.Width - SystemInformation.VerticalScrollBarWidth -5;
					}
				}
			}

		}
		private void caseCompsView_ItemDrag(object sender, System.Windows.Forms.ItemDragEventArgs e)
		{
			((ListView) sender).DoDragDrop(caseCompsView.SelectedItems, DragDropEffects.Move );
		}

		private void dataSetCompsView_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			e.Effect = e.AllowedEffect;			
		}

		private void dataSetCompsView_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// Components are added only when the drop lands on dataSetCompsView itself.
			if(sender == dataSetCompsView)
				btnAddComps_Click(sender, e);
		}
	}
}
