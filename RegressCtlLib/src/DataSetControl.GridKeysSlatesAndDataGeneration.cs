/*
 * Handles the data-set grid's keyboard shortcuts, the method-slate selection controls, and the
 * data-generation panel of this user control. Delete, Ctrl+C/Insert, Ctrl+X and Ctrl+V edit the
 * data-set grid cell by cell and call dataSetGrid_AfterEdit after each change, so the usual edit
 * handling runs. Method slates come from the server as a name-to-ID map: the combo box shows the
 * names and sends the chosen ID back to the server. Generating data first reads the per-variable
 * settings rows from dataGen_VarDtls_Grid into parallel arrays. It then sends those arrays to the
 * server, asks the server to generate, shows the diagnostic logs, and resets the calculated arrays
 * of each registered scenario. datagensettings and dataGen_VarDtls_Grid_BeforeEdit keep each
 * settings row's editable cells in step with its usage value in column 2.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Linq;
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
		public void dataSetGrid_KeyDown(object sender, KeyEventArgs e)
		{
			// The flag stays set while the handler runs and is cleared on the last line, including
			// after the nested call that Ctrl+X makes.
			isProcessingKeyDownEvent = true;

			C1.Win.C1FlexGrid.C1FlexGrid flexGrid = (C1.Win.C1FlexGrid.C1FlexGrid)sender;
			object[] objSelectedData = null;
			int rows = 0, cols = 0; string[,] selGridData = null;

			switch (e.KeyCode)
			{
				case Keys.Delete:
					{
						//RowRemove
						int iMenuItem = getDataGridCtxMenuItemIndex(DATAGRID_CTXMENU_REMOVE);
						// Delete only acts when the Remove entry exists in the context menu.
						if (iMenuItem > -1)
						{
							// A Delete press only acts when the selection reaches past column 0.
							CellRange cr = flexGrid.Selection;
							//CLEAR rows only without touching columns
							if (cr.c1 > 0 || cr.c2 > 0) //various columns and / or rows selected
							{
								//if all columns selected behave like RowRemove,
								//in-all-other-cases CLEAR rows only without touching columns
								if (cr.c2 - cr.c1 + 2 == flexGrid.Cols.Count)
								{
									// A selection that spans every column except column 0 is
									// handed to the Remove menu handler. For example, with 5
									// columns and c1=1, c2=4: 4-1+2 = 5, so the rows are removed.
									dataSetgridCtxMenu_OnClick(dataSetgridCtxMenu.MenuItems[iMenuItem], e);
								}
								else
								{
									// Otherwise each visible selected cell is blanked and passed
									// through AfterEdit one cell at a time, so each change is
									// handled as if the user had typed it.
									for (int i = cr.c1; i <= cr.c2; i++)
										if (dataSetGrid.Cols[i].Visible)
											for (int j = cr.r1; j <= cr.r2; j++)
											{
												RowColEventArgs cellEdit6Del = new RowColEventArgs(j, i);
												flexGrid[j, i] = "";
												dataSetGrid_AfterEdit(dataSetGrid, cellEdit6Del);
											}
								}
							}
						}
					}
					break;
				// Insert == Control+C
				case Keys.Insert:
				case Keys.C:
					{
						// Plain C falls through to break; only Ctrl+C or Insert copies.
						if (e.KeyCode == Keys.C && !e.Control)
							break;
						//VisibleColInfo 
						int vci = dataSetGrid.Col;
						// Maps the current column to the visible column indices. The copy loop
						// below uses these to skip hidden columns.
						int[] vColInfo = C1FlexGridUtil.getVisibleColumnIndices(flexGrid, vci);

						string selgroupClpData = flexGrid.Clip;
						Clipboard.SetDataObject(selgroupClpData);

						// getSelectedData returns { rows, cols, string[,] cells }; a null result
						// means there is nothing to copy.
						objSelectedData = C1FlexGridUtil.getSelectedData(flexGrid, TDMCtlLib.e_ApplicationType.e_Excel);
						if (objSelectedData == null)
							return;
						rows = (int)objSelectedData[0];
						cols = (int)objSelectedData[1];
						selGridData = (string[,]) objSelectedData[2];
						string str = "";
						for (int i = 0; i < rows; i++)
						{
							string instr = "";
							for (int j = 0; j < cols; j++)
							{								
								//VisibleColInfo 
								bool vColIncl = false;
								foreach (int vi in vColInfo)
								{
									// Selected column j is kept only if vci + j is one of the
									// visible indices, so hidden columns inside the selection are
									// left out.
									if (vi == vci + j)
									{
										vColIncl = true;
										break;
									}
								}
								if (vColIncl)
									instr = instr + selGridData[i, j] + "\t";
							}
							// Removes the trailing tab from each row. Rows are joined with "\r",
							// and the last "\r" is removed after the loop.
							instr = instr.Substring(0, instr.Length - 1);
							str = str + instr + "\r";
							
						}
						str = str.Substring(0, str.Length - 1);
						Console.WriteLine(str);
						// Replaces the raw Clip text placed on the clipboard above with the text
						// that leaves out hidden columns.
						Clipboard.SetDataObject(str);
					}
					break;
				// Control+X
				case Keys.X:
					{
						if (!e.Control)
							break;
						// copy to clipboard
						KeyEventArgs kEA6x = new KeyEventArgs(Keys.C | Keys.Control);
						// Copies first by calling this handler again with Ctrl+C, then clears the
						// selection.
						dataSetGrid_KeyDown(sender, kEA6x);

						// clear from grid
						CellRange cr = flexGrid.Selection;

						// When the grid's Tag marks clear-row mode, hidden columns are cleared as
						// well.
						bool isClearRow = dataSetGrid.Tag != null && dataSetGrid.Tag.Equals(DATAGRID_CTXMENU_CLEARROW);

						for (int i = cr.c1; i <= cr.c2; i++)
						{
							if (isClearRow || dataSetGrid.Cols[i].Visible)
								for (int j = cr.r1; j <= cr.r2; j++)
								{
									RowColEventArgs cellEdit6DelX = new RowColEventArgs(j, i);
									flexGrid[j, i] = "";
									dataSetGrid_AfterEdit(dataSetGrid, cellEdit6DelX);
								}
						}
					}
					break;
				// Control-V
				case Keys.V:
					{
						if (!e.Control)
							break;
						IDataObject iData = Clipboard.GetDataObject();
						// Determines whether the data is in a format you can use.
						if (iData != null)
						{
							objSelectedData = null;
							
							// Comma-separated clipboard data is parsed as grid data; plain string
							// data is parsed as Excel data. Any other format ends the paste.
							if (iData.GetDataPresent(DataFormats.CommaSeparatedValue))
							{
								objSelectedData = C1FlexGridUtil.getSelectedData(flexGrid, TDMCtlLib.e_ApplicationType.e_DataGrid);
							}
							else if (iData.GetDataPresent(typeof(string)))
							{
								objSelectedData = C1FlexGridUtil.getSelectedData(flexGrid, TDMCtlLib.e_ApplicationType.e_Excel);
							}
							else
								return;

							if (objSelectedData == null)
								return;

							//VisibleColInfo 
							int vci = dataSetGrid.Col;
							int[] vColInfo = C1FlexGridUtil.getVisibleColumnIndices(flexGrid, vci);

							rows = (int)objSelectedData[0];
							cols = (int)objSelectedData[1];
							selGridData = (string[,]) objSelectedData[2];

							// The paste starts at the grid's current row, which is held in
							// firstColAffected, and at the visible column mapping taken from the
							// current column.
							int firstRowAffected = dataSetGrid.Col;
							int firstColAffected = dataSetGrid.Row;
							int rowCtxMenuIndex = getDataGridCtxMenuItemIndex(DATAGRID_CTXMENU_ADD);
							string[] activeCompIds = getActiveCompsList(true);
							int adjustCompsRowPasteActiveCompState = -1;
							// Columns are walked from last to first. Pasted column j goes to the
							// j-th visible column. Columns past the mapping or past the grid's
							// column count are skipped.
							for (int j = cols - 1; j >= 0; j--)
							{
								for (int i = 0; i < rows; i++)
								{
									// should we rage out or just continue for cols(x)-problem?
									if (j < vColInfo.Length && vColInfo[j] < dataSetGrid.Cols.Count)
									{
										// When a pasted row falls beyond the last grid row, a row
										// is added through the Add context-menu handler before the
										// cell is written.
										if (!(i + firstColAffected < dataSetGrid.Rows.Count))
										{
											if (rowCtxMenuIndex > -1)
												dataSetgridCtxMenu_OnClick(dataSetgridCtxMenu.MenuItems[rowCtxMenuIndex], e);
										}
										dataSetGrid.SetData(i + firstColAffected, vColInfo[j], selGridData[i, j].ToString());
										// trigger redraw // refresh
										if (i + firstColAffected > 1 && vColInfo[j] > 0 && ((vColInfo[j] - 1) % 3) == 0)
										{
											RowColEventArgs cellEditHandler = new RowColEventArgs((i + firstColAffected), vColInfo[j]);
											object[] args = new object[] { (dataSetGrid as object), cellEditHandler };
											dataSetGrid_AfterEdit(dataSetGrid, cellEditHandler as RowColEventArgs);
										}
									}
								}
							}
						}
					}
					break;
			}

			isProcessingKeyDownEvent = false;
		}


		/// <summary>
		/// Calls the server's MTGUI step, then reloads the method-slate map (names as keys, IDs as
		/// values) and rebuilds the combo box.
		/// </summary>
		private void mtguibutton_Click(object sender, EventArgs e)
		{
			int spent;
			spent = rgServer.CallMTGUI(dataSetObj.caseId);
			methodslates = rgServer.getmethodslates(dataSetObj.caseId, dataSetObj.dataSetId);
			ArrayList ar = new ArrayList(methodslates.Keys);
			cmbMethodSlate.Items.Clear();
			for (int i = 0; i < methodslates.Count; i++)
			{
				cmbMethodSlate.Items.Add(ar[i].ToString());
			}
			int methodslateId;
			methodslateId = rgServer.GetMethodSlateForTableGen(dataSetObj.caseId, dataSetObj.dataSetId);
			// Selects the name whose ID matches the slate stored for table generation. If no ID
			// matches, the combo text is left unchanged.
			foreach (object key in methodslates.Keys)
				if (methodslateId == Convert.ToInt32(methodslates[key].ToString()))
				{
					cmbMethodSlate.Text = key.ToString();
					break;
				}
		}

		private void avlblmethodslates_ItemDrag(object sender, System.Windows.Forms.ItemDragEventArgs e)
		{
			// Only non-right-button drags start. The first selected item's text is the drag
			// payload, and empty text is ignored.
			if (e.Button == System.Windows.Forms.MouseButtons.Right) return;
			string str = avlblmethodslates.SelectedItems[0].Text;
			if (str == "") return;
			avlblmethodslates.DoDragDrop(str, System.Windows.Forms.DragDropEffects.Copy | System.Windows.Forms.DragDropEffects.Move);
		}
		private void selmethodslates_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			string data = e.Data.GetData(System.Windows.Forms.DataFormats.Text).ToString();
			// Only one method slate may be selected. If one is already there, the user must agree
			// before it is replaced; answering No leaves the list as it is.
			if (selmethodslates.Items.Count > 0)
				if (System.Windows.Forms.MessageBox.Show("Only One Method Slate Can be selected for Data GenerationDo you want to Override", "Replace Method Slate", System.Windows.Forms.MessageBoxButtons.YesNo).ToString() == "Yes")
				{
					selmethodslates.Items.Clear();
					selmethodslates.Items.Add(new System.Windows.Forms.ListViewItem(data));
				}
				else
					return;
			else
			{
				if (!selmethodslates.Items.Contains(new System.Windows.Forms.ListViewItem(data)))
				{
					selmethodslates.Items.Add(new System.Windows.Forms.ListViewItem(data));
				}
			}
		}
		private void selmethodslates_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// Only text payloads are accepted, and they are shown as a copy.
			if (e.Data.GetDataPresent(System.Windows.Forms.DataFormats.Text)) e.Effect = System.Windows.Forms.DragDropEffects.Copy;
			else e.Effect = System.Windows.Forms.DragDropEffects.None;
		}

		private void mscombobox_SelectedIndexChanged(object sender, EventArgs e)
		{
			int spent;
			// Looks up the ID for the selected slate name in the map loaded earlier and stores it
			// on the server for this case and data set.
			int methodSlateID = Convert.ToInt32(methodslates[cmbMethodSlate.SelectedItem].ToString());
			spent = rgServer.SetMethodSlateForTableGen(dataSetObj.caseId, dataSetObj.dataSetId, methodSlateID);
			btnGenerateData.Enabled = true;
			// The border is blue unless the data type is "Temp Dependent", in which case it is
			// light grey.
			if (!cmbDataType.Text.Equals("Temp Dependent"))
				setBorderColor(cmbMethodSlate, Color.Blue);
			else
				setBorderColor(cmbMethodSlate, Color.LightGray);
		}

		private void dataTypeVarsView_Available1_DoubleClick(object sender, System.EventArgs e)
		{
			// Adds the variable first. It is then removed from the available list only if a
			// matching first-column text now appears in the selected list.
			btnAddVar_Click(sender, e);

			foreach (ListViewItem lvi in dataTypeVarsView_Select1.Items)
			{
				if (lvi.SubItems[0].Text.Equals(dataTypeVarsView_Available1.SelectedItems[0].SubItems[0].Text))
				{
					dataTypeVarsView_Available1.SelectedItems[0].Remove();
					break;
				}
			}

			adjustListViewBounds();
			handlePropertyBasisGroupView();
		}

		private void caseCompsView_DoubleClick(object sender, System.EventArgs e)
		{
			// Double-clicking reuses the drop handler of the data-set components view, with null
			// event data.
			dataSetCompsView_DragDrop(dataSetCompsView, null);
		}

		private void btngeneratedata_Click(object sender, EventArgs e)
		{
			colHeader = dataSetObj.DATACOLINFO;
			
			bool okToParse = true;
			
			TDMAccess.UOMServ um = TDMAccess.UOMServ.instance();
			try
			{
				// Reads any data already stored for this data set into a temporary object. If rows
				// exist, the user must confirm the overwrite, and No cancels generation. Errors in
				// this check are written to the console, and generation carries on.
				TDMAccess.RGDataSet tempdataSetObj = new TDMAccess.RGDataSet();
				tempdataSetObj.caseId = dataSetObj.caseId;
				tempdataSetObj.dataSetId = dataSetObj.dataSetId;
				tempdataSetObj.QueryData(rgServer, rgUtilObj, TDMAccess.e_DSTABPAGE.e_DSGRID);
				if (tempdataSetObj.dataRows.Count > 0)
				{
					DialogResult dmRes = MessageBox.Show(this, "This dataset already contains experimental data,generate-table will\ndelete the existing experimental data.Would you like to continue?.", "Dataset Overwrite", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1, MessageBoxOptions.RightAlign);
					if (dmRes == DialogResult.No)
					{
						return;
					}
				}
			}
			catch (Exception de)
			{
				Console.WriteLine(de.StackTrace);
			}
			// Settings are read only when btnDiagnostics has no Tag.
			if (btnDiagnostics.Tag == null)
			{
				string[] activeCompIds = getActiveCompsList(true);
				int totalComps = activeCompIds.Length;
				dataGen_VarDtls_Grid.Rows.Count = dataGen_VarDtls_Grid.Rows.Count;

				// The parallel arrays have one slot per DATACOLINFO column, and count2 is the next
				// free slot. A variable with isNComp 0 fills one slot. A variable with isNComp 1
				// fills one slot per active component, all with the same row settings. For
				// example, two plain variables plus one per-component variable with 3 active
				// components use slots 0–4.
				string[] usageBool = new string[colHeader.Length];
				bool[] varyBool = new bool[colHeader.Length];
				double[] dblbegin = new double[colHeader.Length];
				double[] dblend = new double[colHeader.Length];
				bool[] validator = new bool[colHeader.Length];
				double[] dblpoints = new double[colHeader.Length];
				int[] intpoints = new int[colHeader.Length];
				string[] sList = new string[colHeader.Length];
                updateGridCustomControl();

                int count2 = 0;

				// Row 0 is the header, so grid row j corresponds to selected variable j-1. Column
				// 2 holds the usage, 3 the begin value, 4 the end value, 5 the step mode and 6 the
				// step or point count.
				for (int j = 1; j < dataGen_VarDtls_Grid.Rows.Count; j++)
				{
					DSVarInfo tempDSVarObj = (DSVarInfo)dataTypeVarsView_Select1.Items[j - 1].Tag;
                    CellRange cr = dataGen_VarDtls_Grid.GetCellRange(j, 1);
					object[] objS = (object[])cr.UserData;
					// objS[3] and objS[1] are passed as the unit arguments when values are
					// converted to "MTInternal", and objS[1] is also stored in sList.
					if (tempDSVarObj.isNComp == 0)
					{
                        sList[count2] =  objS[1].ToString() ;
						usageBool[count2] = (string)dataGen_VarDtls_Grid[j, 2];
						if ((string)dataGen_VarDtls_Grid[j, 2] == "Vary")
						{
							varyBool[count2] = true;
							// A Vary row with any of columns 3–6 empty stops generation at once
							// with a message.
							if (!(dataGen_VarDtls_Grid[j, 3] != null && dataGen_VarDtls_Grid[j, 4] != null && dataGen_VarDtls_Grid[j, 5] != null && dataGen_VarDtls_Grid[j, 6] != null))
							{
								MessageBox.Show("Some Values are Missing to generate Data..Please Verify !", "Data Missing");
								return;
							}
							dblbegin[count2] = Convert.ToDouble(um.convert(Convert.ToDouble(dataGen_VarDtls_Grid[j, 3]), objS[3].ToString(), objS[1].ToString(), "MTInternal"));
							dblend[count2] = Convert.ToDouble(um.convert(Convert.ToDouble(dataGen_VarDtls_Grid[j, 4]), objS[3].ToString(), objS[1].ToString(), "MTInternal"));
							if (dataGen_VarDtls_Grid[j, 5].ToString() == "Incr.")
							{
								validator[count2] = true;
								// Only the step size is converted: the converted value of 0 is
								// subtracted from the converted step. For a conversion that adds
								// an offset, such as x+100, a step of 10 gives 110-100 = 10 rather
								// than 110.
								dblpoints[count2] = (Convert.ToDouble(um.convert(Convert.ToDouble(dataGen_VarDtls_Grid[j, 6]), objS[3].ToString(), objS[1].ToString(), "MTInternal")) - Convert.ToDouble(um.convert(Convert.ToDouble(0), objS[3].ToString(), objS[1].ToString(), "MTInternal")));
							}
							else if (dataGen_VarDtls_Grid[j, 5].ToString() == "No.of Points")
							{
								validator[count2] = false;
								dataGen_VarDtls_Grid.Cols[6].DataType = typeof(int);
								// A negative point count clears the cell and sets okToParse to
								// false, but the loop keeps going, so every row is checked before
								// nothing is sent.
								if (Convert.ToInt32(dataGen_VarDtls_Grid[j, 6]) < 0)
								{
									MessageBox.Show("No.of Points cannot be Less than Zero.", "InValid Data!");
									dataGen_VarDtls_Grid[j, 6] = null;
									okToParse = false;
								}
								else
									intpoints[count2] = Convert.ToInt32(dataGen_VarDtls_Grid[j, 6]);
							}
						}
						else if ((string)dataGen_VarDtls_Grid[j, 2] == "Fix")
						{
							// A Fix value that cannot be converted is ignored, and its begin slot
							// stays 0.
							try
							{
								dblbegin[count2] = Convert.ToDouble(um.convert(Convert.ToDouble(dataGen_VarDtls_Grid[j, 3]), objS[3].ToString(), objS[1].ToString(), "MTInternal"));
							}
							catch (Exception)
							{
							}
						}
						count2++;
					}
					if (tempDSVarObj.isNComp == 1)
					{
						for (int i = 0; i < activeCompIds.Length; i++)
						{
                            sList[count2] = objS[1].ToString();
							usageBool[count2] = (string)dataGen_VarDtls_Grid[j, 2];
							if ((string)dataGen_VarDtls_Grid[j, 2] == "Vary")
							{
                                varyBool[count2] = true;
                                
								if (!(dataGen_VarDtls_Grid[j, 3] != null && dataGen_VarDtls_Grid[j, 4] != null && dataGen_VarDtls_Grid[j, 5] != null && dataGen_VarDtls_Grid[j, 6] != null))
								{
									MessageBox.Show("Some Values are Missing to generate Data..Please Verify !", "Data Missing");
									return;
								}
								dblbegin[count2] = Convert.ToDouble(um.convert(Convert.ToDouble(dataGen_VarDtls_Grid[j, 3]), objS[3].ToString(), objS[1].ToString(), "MTInternal"));
								dblend[count2] = Convert.ToDouble(um.convert(Convert.ToDouble(dataGen_VarDtls_Grid[j, 4]), objS[3].ToString(), objS[1].ToString(), "MTInternal"));
								if (dataGen_VarDtls_Grid[j, 5].ToString() == "Incr.")
								{
									validator[count2] = true;
									// As above, only the size of the step is converted to
									// internal units.
									dblpoints[count2] = (Convert.ToDouble(um.convert(Convert.ToDouble(dataGen_VarDtls_Grid[j, 6]), objS[3].ToString(), objS[1].ToString(), "MTInternal")) - Convert.ToDouble(um.convert(Convert.ToDouble(0), objS[3].ToString(), objS[1].ToString(), "MTInternal")));
								}
								else if (dataGen_VarDtls_Grid[j, 5].ToString() == "No.of Points")
								{
									validator[count2] = false;
									dataGen_VarDtls_Grid.Cols[6].DataType = typeof(int);
									if (Convert.ToInt32(dataGen_VarDtls_Grid[j, 6]) < 0)
									{
										MessageBox.Show("No.of Points cannot be Less than Zero.", "InValid Data!");
										dataGen_VarDtls_Grid[j, 6] = null;
										okToParse = false;
									}
									else
										intpoints[count2] = Convert.ToInt32(dataGen_VarDtls_Grid[j, 6]);
								}
							}
							else if ((string)dataGen_VarDtls_Grid[j, 2] == "Fix")
							{
								try
								{
									dblbegin[count2] = Convert.ToDouble(um.convert(Convert.ToDouble(dataGen_VarDtls_Grid[j, 3]), objS[3].ToString(), objS[1].ToString(), "MTInternal"));
								}
								catch (Exception)
								{
								}
							}
							count2++;
						}
					}
				}
				if (okToParse)
				{
                    // The parallel arrays are sent first; GenerateData then uses them.
                    // Extrapolation is requested only when the checkbox is both visible and
                    // checked.
                    rgServer.UpdateDataGridColInfoArr(dataSetObj.caseId, dataSetObj.dataSetId, usageBool, varyBool, dblbegin, dblend, validator, dblpoints, intpoints, sList);
					bool extrapolate = chkExtrapolate.Visible && chkExtrapolate.Checked;
					ArrayList diagLogs = rgServer.GenerateData(dataSetObj.caseId, dataSetObj.dataSetId, extrapolate);
					try
					{
						// The diagnostic list is read by position: 0 header, 1 log, 2 report, 3
						// extrapolation message, 4 second log. A missing entry becomes an empty
						// string.
						StringBuilder headerStr = new StringBuilder(diagLogs.Count > 0 ? diagLogs[0].ToString() : "");
						//clean up list item prepends
						headerStr.Replace("DSVARS_", "");

						// Strips "DSVARS_" prefixes and dangling "-," pairs, then removes the
						// character just before the last one.
						headerStr.Replace("-,", ",");
						if (headerStr.Length > 2)
							headerStr.Remove(headerStr.Length - 2, 1);
						string log1 = diagLogs.Count > 1 ? diagLogs[1].ToString() : "";
						string reportMsg = diagLogs.Count > 2 ? diagLogs[2].ToString() : "";
						string extrapMsg = diagLogs.Count > 3 ? diagLogs[3].ToString() : "";
						string log2 = diagLogs.Count > 4 ? diagLogs[4].ToString() : "";
						DiagTextBox.Text = " ";
						DiagTextBox.Text = DiagTextBox.Text + headerStr + "\n";
						DiagTextBox.Text = DiagTextBox.Text + reportMsg + "\n";
						DiagTextBox.Text = DiagTextBox.Text + log1 + "\n\n";
						if (chkExtrapolate.Visible && DiagTextBox.Text.Trim().Length > 0)
						{
							// The extrapolation message is appended and then selected, starting at
							// the previous text length, so it shows highlighted in the text box.
							int count = DiagTextBox.Text.Length;
							DiagTextBox.Text = DiagTextBox.Text + extrapMsg + "\n";
							DiagTextBox.Select();
							DiagTextBox.Select(count, extrapMsg.Length);
						}
						DiagTextBox.Text = DiagTextBox.Text + log2 + "\n\n";
					}
					catch (Exception exc)
					{
						Console.WriteLine(exc.StackTrace);
						Console.WriteLine(exc.InnerException);
					}

					ArrayList scenes = rgServer.GetRegisteredCalcScenarios(dataSetObj.caseId, dataSetObj.dataSetId);
					ArrayList dataList = null;
					int nRows = 0;
					int nCols = 0;
					int scenarioId = 0;
					RGScenario sceneObj = null;
					// Each registered scenario is unlinked from the data set and linked again.
					// When grid data is available, its calculated arrays are also reset.
					for (int count3 = 0; count3 < scenes.Count; count3++)
					{
						scenarioId = Convert.ToInt32(scenes[count3].ToString());
						dataList = rgServer.GetDataGridDataArr(dataSetObj.caseId, dataSetObj.dataSetId);
						nRows = 0;
						double[,] data = null;
						double[,] drows = null;
						int[,] rcols = null;
						double[,] caldata = null;
						int[,] calrow = null;
						double[] calbase = null;
						int[] calcol = null;
						// At least three entries are needed: data, row values and row columns.
						// Otherwise nRows stays 0 and no calculated arrays are sent.
						if (dataList != null && !(dataList.Count < 3))
						{
							data = (double[,])dataList[0];
							drows = (double[,])dataList[1];
							rcols = (int[,])dataList[2];
							nRows = drows.GetLength(0);
							// The width comes from the row-value array. For example, a 10x4 drows
							// has Length 40, so nCols = 40 / 10 = 4.
							nCols = nRows > 0 ? drows.Length / nRows : 0;
							caldata = new double[nRows, nCols];
							calrow = new int[nRows, nCols];
							calbase = new double[nRows];
							calcol = new int[nRows];
							for (int rc = 0; rc < nRows; rc++)
							{
								for (int cc = 0; cc < nCols; cc++)
								{
									// caldata and calbase are filled with -1.5E+35, and rcols and
									// calcol with -2111111111, before they are sent.
									caldata[rc, cc] = -1.5E+35;
									rcols[rc, cc] = -2111111111;
								}
								calbase[rc] = -1.5E+35;
								calcol[rc] = -2111111111;
							}
						} //dataList != null
						sceneObj = rgServer.getScenario(dataSetObj.caseId, scenarioId);
						rgServer.RemDataSetScen(dataSetObj.caseId, sceneObj.ScenarioNm, dataSetObj.dataSetId);
						rgServer.addDataSetScen(dataSetObj.caseId, sceneObj.ScenarioNm, dataSetObj.dataSetId);
						if (nRows > 0)
							rgServer.SetDataGridCalcArr(dataSetObj.caseId, scenarioId, dataSetObj.dataSetId, caldata, rcols, calbase, calcol);
					}
				}
			}
		}

		/// <summary>
		/// Restyles the edited row for its usage value, then refreshes the usage column.
		/// </summary>
		private void dataGen_VarDtls_Grid_AfterEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
		{
			datagensettings();

            InvalidateUsageColumnInDataGenGrid();
		}
		/// <summary>
		/// Restyles the selected row (RowSel) only. Output greys columns 3 onward and clears their
		/// values. Fix keeps column 3 white and greys columns 4 onward. Vary whitens columns 3, 4
		/// and 6 and gives column 5 a two-choice list, "Incr." or "No.of Points", which
		/// btngeneratedata_Click compares against.
		/// </summary>
		public void datagensettings()
		{
			if (btnDiagnostics.Tag == null)
			{
				if ((string)dataGen_VarDtls_Grid[dataGen_VarDtls_Grid.RowSel, 2] == "Output".ToString())
				{
					CellStyle cs = dataGen_VarDtls_Grid.Styles.Add("Output");
					cs.BackColor = SystemColors.Control;
					for (int i = 3; i < dataGen_VarDtls_Grid.Cols.Count; i++)
					{
						dataGen_VarDtls_Grid[dataGen_VarDtls_Grid.RowSel, i] = null;
						dataGen_VarDtls_Grid.SetCellStyle(dataGen_VarDtls_Grid.RowSel, i, cs);
					}
				}
				else if ((string)dataGen_VarDtls_Grid[dataGen_VarDtls_Grid.RowSel, 2] == "Fix".ToString())
				{
					CellStyle cs = dataGen_VarDtls_Grid.Styles.Add("Fix");
					cs.BackColor = SystemColors.Control;
					CellStyle cs_clear = dataGen_VarDtls_Grid.Styles.Add("Fix_Clear");
					cs_clear.BackColor = Color.White;
					dataGen_VarDtls_Grid.SetCellStyle(dataGen_VarDtls_Grid.RowSel, 3, cs_clear);
					for (int i = 4; i < dataGen_VarDtls_Grid.Cols.Count; i++)
						dataGen_VarDtls_Grid.SetCellStyle(dataGen_VarDtls_Grid.RowSel, i, cs);
				}
				else if ((string)dataGen_VarDtls_Grid[dataGen_VarDtls_Grid.RowSel, 2] == "Vary".ToString())
				{
					CellStyle cs = dataGen_VarDtls_Grid.Styles.Add("Vary");
					cs.BackColor = Color.White;
					dataGen_VarDtls_Grid.SetCellStyle(dataGen_VarDtls_Grid.RowSel, 3, cs);
					dataGen_VarDtls_Grid.SetCellStyle(dataGen_VarDtls_Grid.RowSel, 4, cs);
					dataGen_VarDtls_Grid.SetCellStyle(dataGen_VarDtls_Grid.RowSel, 6, cs);
					C1.Win.C1FlexGrid.CellStyle cs_combo = dataGen_VarDtls_Grid.Styles.Add(DATAGEN_STYLE_INCR_POINTS);
					cs_combo.DataType = typeof(string);
					cs_combo.ComboList = "Incr." + '|' + "No.of Points";
					dataGen_VarDtls_Grid.SetCellStyle(dataGen_VarDtls_Grid.RowSel, 5, cs_combo);
				}
			}
		}
		private void dataGen_VarDtls_Grid_BeforeEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
		{
			// Row 0 is the header and is never blocked. Output rows refuse edits in columns 3–6,
			// and Fix rows refuse edits in columns 4–6, to match the grey cells set by
			// datagensettings.
			if (e.Row > 0 && (string)dataGen_VarDtls_Grid.GetData(e.Row, 2) == "Output".ToString())
			{
				for (int i = 3; i < 7; i++)	 // equals up to < 7, not all 8
				{
					if (e.Col == i)
						e.Cancel = true;
				}
			}
			if (e.Row > 0 && (string)dataGen_VarDtls_Grid.GetData(e.Row, 2) == "Fix".ToString())
			{
				for (int i = 4; i < 7; i++)	 // equals up to < 7, not all 8
				{
					if (e.Col == i)
						e.Cancel = true;
				}
			}
		}

		/// <summary>
		/// Returns the index of the first context-menu item whose text exactly matches, or -1 if
		/// none matches; callers act only on an index above -1.
		/// </summary>
		private int getDataGridCtxMenuItemIndex(string strCtxMenu)
		{
			int colIndex = -1;
			for (int i = 0; i < dataSetgridCtxMenu.MenuItems.Count; i++)
			{
				if (dataSetgridCtxMenu.MenuItems[i].Text.Equals(strCtxMenu))
				{
					colIndex = i;
					break;
				}
			}
			return colIndex;
		}
	}
}
