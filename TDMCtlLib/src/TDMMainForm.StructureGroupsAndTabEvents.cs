/*
 * Handles the UNIFAC structure-group grid and the tab, button and unit events of the
 * pure-component and binary editors. Adding a group, changing its count or removing it edits gridx
 * and its hosted controls in hc, then calls writeStructuresData to rebuild the group arrays and
 * store them in the open library. Each grid row owns three entries in hc (count spinner, Remove
 * button, picture), so row-to-control lookups rely on that triple layout. Tab and radio-button
 * handlers set currentTab and lastSender, which later handlers such as l_uom_UnitChanged read to
 * choose a grid and data type.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using TDMAccess;
using AxPVUOMLib;
using C1.Win.C1FlexGrid;
using C1.Win.C1Chart;

namespace TDMCtlLib
{
	public partial class TDMMainForm : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Adds the group selected in grpsBox to gridx, or adds one to its count if a row for it
		/// already exists. Row 0 is a header, so a row count above 10 means ten groups are present;
		/// then only an existing group may be incremented.
		/// </summary>
		void unfBut_Click(Object sender, System.EventArgs e)
		{
			try
			{
				//gridx --> TDM Grid
				int rowCount = gridx.Rows.Count;
				string structNo = grpsBox.SelectedItem.ToString();
				C1FlexGridCellStyle gridCellStyle;
				if (rowCount > 10)
				{
					bool flag = true;
					// Searches for an existing row with the same group number; finding one clears
					// flag so the increment can still go ahead when the grid is full.
					for (int i = 1; i < rowCount; i ++)
					{
						if (gridx[i, 0] != null)
						{
							string structGroupNum = gridx[i, 0].ToString ();
							if (Convert.ToInt32 (structGroupNum) ==  Convert.ToInt32 (structNo))
							{
								flag = false;
								break;
							}
						}
					}
					if (flag)
					{
						MessageBox.Show("Maximum of 10 unifac group(s) that can be added for a component is reached.\n" +
							"For adding new groups,please remove some of the selected groups.",
							"Maximum unifac group limit",
							MessageBoxButtons.OK,
							MessageBoxIcon.Asterisk);
						return;
					}
				}
				// The same search again, now to increment the matching row; index counts rows
				// lacking a group number or count tag, since those rows own no hosted controls.
				gridCellStyle = new C1FlexGridCellStyle(gridx);
				int index = 0;
				for (int i = 1; i < rowCount; i ++)
				{
					if (gridx[i, 0] != null && gridCellStyle.getTagData(i, 1) != null)
					{
						string structGroupNum = gridx[i, 0].ToString ();
						if (Convert.ToInt32 (structGroupNum) ==  Convert.ToInt32 (structNo))
						{
							// labelControl is never placed on the grid; it only computes the
							// stored count plus one.
							NumericUpDown labelControl = new NumericUpDown();
							labelControl.Value = Convert.ToInt32 (gridCellStyle.getTagData(i, 1).ToString()) + 1;
							labelControl.ReadOnly = false;
							labelControl.ValueChanged += new EventHandler(nUpDn_ValueChanged);
							labelControl.Tag = (Object)i;
							labelControl.Minimum = 0;
							labelControl.Maximum = 10000;
							((NumericUpDown)((HostedControl)hc[(i - 1 - index) * 3])._ctl).Value = labelControl.Value;
							gridCellStyle.setTagData(i, 1, labelControl.Value);
							gridx.Redraw = true;
							writeStructuresData();
							updateGridCustomControl();
							gridx.Invalidate();
							return;
						}
					}
					else
						index++;
				}
				// No matching row was found, so a new row is added. rowCount, read before
				// Rows.Add, is the index of the new row and becomes the Tag of each new control.
				gridx.Rows.Add ();
				gridx.Rows [rowCount].Height = 50;
				gridx[rowCount, 0] = structNo;
				NumericUpDown nUpDn = new NumericUpDown ();
				nUpDn.BorderStyle = BorderStyle.Fixed3D;
				nUpDn.TextAlign = HorizontalAlignment.Center;
				nUpDn.Font = new System.Drawing.Font("Arial", 26F);
				nUpDn.Minimum = 0;
				nUpDn.Maximum = 10000;
				nUpDn.Value = 1M;
				// Triple order in hc is spinner (column 1), Remove button (column 3), then picture
				// (column 2); l_but_Click and the increment path above both depend on this order.
				hc.Add (new HostedControl (gridx, nUpDn, rowCount, 1));
				nUpDn.ValueChanged += new EventHandler(nUpDn_ValueChanged);
				// Column 1 tag data holds the group count that writeStructuresData reads; a new
				// group starts at 1.
				gridCellStyle.setTagData(rowCount, 1, 1);
				nUpDn.Tag = (Object)rowCount;
				nUpDn.ReadOnly = false;

				Button bt = new Button ();
				bt.Click+=new EventHandler(l_but_Click);
				bt.Text = "Remove";
				bt.Tag = (Object)rowCount;
				hc.Add (new HostedControl (gridx, bt, rowCount, 3));

				PictureBox pB = new PictureBox ();
				// A copy of the current structure image, so later changes to strctPic do not
				// affect this row.
				pB.Image = new Bitmap(strctPic.Image);
				pB.SizeMode = PictureBoxSizeMode.StretchImage;
				pB.BorderStyle = BorderStyle.FixedSingle;
				hc.Add (new HostedControl (gridx, pB, rowCount, 2));
				pB = null;

				// Fixed layout: 50-pixel rows, 70-pixel columns, 109 pixels for the image column.
				int rowSz = 50;
				int normalWidth = 70;
				int imgWidth = 109;

				for (int i = 0;i<gridx.Rows.Count;i++)
				{
					gridx.Rows[i].Height = rowSz;
				}
				for (int i = 0;i<gridx.Cols.Count;i++)
				{
					gridx.Cols[i].Width = normalWidth;
				}
				gridx.Cols[2].Width = imgWidth;
				// With 4 columns the width is 3 * 70 + 109 + 5 = 324 pixels.
				gridUfac.Width = (gridx.Cols.Count-1) * normalWidth + imgWidth + 5;
				gridUfac.Height = gridx.Rows.Count * rowSz + 5;
				// Height stops at 300 pixels and the width grows by 20 when the cap applies.
				if (gridUfac.Height > 300)
				{
					gridUfac.Height = 300;
					gridUfac.Width += 20;
				}
				gridUfac.Redraw = true;
				writeStructuresData();
				updateGridCustomControl();
				listView1.Select();
				// A grid holding only its header row shows unfLab in red.
				if (gridx.Rows.Count == 1)
					unfLab.ForeColor = System.Drawing.Color.Red;
				else
					unfLab.ForeColor = System.Drawing.Color.Black;
			}
			finally
			{
				SetFillButtonGUIState();
			}
		}
		/// <summary>
		/// Copies a count spinner's new value into column 1 tag data of the row stored in its Tag,
		/// then saves all groups.
		/// </summary>
		void nUpDn_ValueChanged(Object sender, System.EventArgs	e)
		{
			try
			{
				NumericUpDown nudTemp = (NumericUpDown)sender;
				// The Tag holds the spinner's current row; l_but_Click renumbers it when rows
				// above are removed.
				int rowNum = Convert.ToInt32(nudTemp.Tag.ToString()); //Where is the current NumericUpDown control added?
				C1FlexGridCellStyle gridCellStyle = new C1FlexGridCellStyle(gridx);
				gridCellStyle.setTagData(rowNum, 1, ((NumericUpDown)sender).Value);
				writeStructuresData();

				if (gridx.Rows.Count == 1)
					unfLab.ForeColor = System.Drawing.Color.Red;
				else
					unfLab.ForeColor = System.Drawing.Color.Black;
			}
			finally
			{
				SetFillButtonGUIState();
			}
		}
		/// <summary>
		/// Rebuilds the selected component's UNIFAC data from gridx and writes it through the
		/// library access object. Nothing happens when no component is selected in listView1.
		/// </summary>
		void writeStructuresData()
		{
			if (currentSel == null) return;
			C1FlexGridCellStyle gridStyle = new C1FlexGridCellStyle(gridx);
			dataModified = true;
			LMDataAccess objAccess = null;
			// A null access object means the library cannot be opened for writing, so dataModified
			// is reset and nothing is stored.
			objAccess = OpenLibForWriting();
			if(objAccess == null)
			{
				dataModified = false;
				MessageBox.Show("This file is write protected. Please unlock it from the tree.");
				return;
			}
			ListViewItem tmpSel = currentSel;
			string sItem = tmpSel.SubItems[1].Text;
			Object mObj = new UnifacCompData();
			Type t = typeof(UnifacCompData);
			// One slot per data row (the header is excluded); rows without a group number or count
			// keep 0 in both arrays.
			long[] gNo = new long[gridx.Rows.Count-1], gCount = new long[gridx.Rows.Count-1];
			int index = 0;
			for (int i=1;i<gridx.Rows.Count;i++)
			{
				if((gridx[i,0] != null) && (gridStyle.getTagData(i,1) != null))
				{
					gNo[i-1] = Convert.ToInt32(gridx[i,0]);
					gCount[i-1] = Convert.ToInt32(gridStyle.getTagData(i,1).ToString());
					// Only positive counts are kept, so a spinner set to 0 drops that group from
					// the stored data even though its row stays in the grid.
					if(gCount[i-1] > 0)
					{
						index++;
					}
				}
			}
			// Second pass compacts the kept groups; for counts [2, 0, 1] the result has two
			// groups, taken from rows 1 and 3.
			long[] nGNo = new long[index], nGCount = new long[index];
			index = 0;
			for (int i=1;i<gridx.Rows.Count;i++)
			{
				if(gCount[i-1] > 0)
				{
					nGNo[index] = gNo[i-1];
					nGCount[index] = gCount[i-1];
					index++;
				}
			}
			((UnifacCompData)mObj).TOTALGROUPS = (long)index;
			((UnifacCompData)mObj).GROUPNO = nGNo;
			((UnifacCompData)mObj).GROUPCOUNT = nGCount;
			// The listView1 Tag names the bank and the selected item's second column identifies
			// the component; the 9 is passed as it stands.
			objAccess.setPureCompData(listView1.Tag.ToString(),listView1.Tag.ToString(),"PURECOMP",9,sItem,mObj);
			listView1.Select();
		}
		/// <summary>
		/// Removes the row whose number is in the clicked Remove button's Tag, together with its
		/// three hosted controls, then renumbers the rows below it.
		/// </summary>
		void l_but_Click(Object sender, System.EventArgs e)
		{
			try
			{
				int index = 0;
				C1FlexGridCellStyle gridStyle = new C1FlexGridCellStyle(gridx);
				int delR = Convert.ToInt32(((Button)sender).Tag);
				// Counts rows above the deleted one that own no controls, to find the deleted
				// row's slot in hc.
				for (int i=1;i<delR;i++)
				{
					if ((gridx[i, 0] == null) || (gridStyle.getTagData(i, 1) == null))
						index++;
				}
				hc.RemoveRange((delR-1-index)*3,3);
				// The three controls at the same slot are also taken out of gridx.Controls; this
				// relies on that collection holding them in the same triple order as hc.
				gridx.Controls.RemoveAt ((delR-1-index)*3);
				gridx.Controls.RemoveAt ((delR-1-index)*3);
				gridx.Controls.RemoveAt ((delR-1-index)*3);
				// After RemoveItem every later row moves up one index, so the stored row numbers
				// go stale.
				gridx.RemoveItem (delR);
				// Starting at delR - 1, row i + 1 is the first row that moved into the deleted
				// position. Deleting row 2 of four rows with no skips gives row 2 and slot 1
				// first, then row 3 and slot 2. index keeps growing as rows without controls are
				// passed.
				for (int i=delR-1;i<gridx.Rows.Count-1;i++)
				{
					if ((gridx[i + 1, 0] == null) || (gridStyle.getTagData(i + 1, 1) == null))
					{
						index++;
						continue;
					}
					// Tags on all three controls are updated, because both the spinner and the
					// button handlers read their row from Tag.
					gridx.Controls[(i-index)*3].Tag = i+1;
					gridx.Controls[(i-index)*3+1].Tag = i+1;
					gridx.Controls[(i-index)*3+2].Tag = i+1;
					((HostedControl) hc[(i-index)*3])._row = gridx.Rows[i+1];
					((HostedControl) hc[(i-index)*3+1])._row = gridx.Rows[i+1];
					((HostedControl) hc[(i-index)*3+2])._row = gridx.Rows[i+1];
				}
				writeStructuresData();
				updateGridCustomControl();
				gridx.Refresh ();
			}
			finally
			{
				SetFillButtonGUIState();
			}
		}
		/// <summary>
		/// Resets the structure picker: category names from uObj, an empty group list and no
		/// picture.
		/// </summary>
		void loadStructData()
		{
			categoryBox.Items.Clear();
			for(int i=0;i<uObj.Length;i++)
			{
				categoryBox.Items.Add(uObj[i].Name);
			}
			grpsBox.Items.Clear();
			strctPic.Image = null;
		}

		#region EventHandlers

		/// <summary>
		/// Loads the pure-component page named by the selected tab text. Redraw is switched off for
		/// the whole load and switched back on in finally, even after an early return.
		/// </summary>
		private void pureCompTab_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			try
			{
				gridx.Redraw = false;
				#region Check for Validity
				//Implemented the check here for checking the validity of the current tab
				//Hence, no need to perform check in different places.
				if (!isTabSwitchValid())
				{
					return;
				}
				#endregion

				//Temp fix.
				if (currentTab == "TempDep" && tDepChanged == true) writeTDepData();

				listView1.Select();
				resetDataOnChangeTabButton();
				String sItem = pureCompTab.SelectedTab.Text;
				clearAll(false);

				// Only node type 2 keeps the tab usable; any other node empties gridBasic,
				// disables the tab and falls back to Basic.
				if(selectedNodeType != 2)
				{
					gridBasic.Rows.Count = 0;
					pureCompTab.Enabled = false;
					this.currentTab = "Basic";
					return;
				}

				if(sItem == "Basic")
				{
					this.currentTab = "Basic";
					if(!isLibrary)
					{
						this.currentSel=null;
						// Basic data is loaded only when PURECOMPTAG contains "PURECOMP";
						// otherwise the component picker is emptied and disabled.
						if(PURECOMPTAG.ToString().IndexOf("PURECOMP") != -1)
						{
							//Populate only if the library type is 'normal'
							TDMGuiUtil.PopulateComboCompList(this.checkedComps, cmbBasicCompList);
							this.selCompBox.Enabled = true;
							loadBasicData();
							displayBasicProps();
							//Check conditions and enable or disable controls
							TDMGuiUtil.HandleGuiEnabling(cmbBasicCompList, this.selCompBox, this.currentSel, cmbPhase);
						}
						else
						{
							this.cmbBasicCompList.Text = "";
							this.selCompBox.Enabled = false;
							displayBasicProps();
						}
					}
				}
				else if(sItem =="Fixed")
				{
					this.currentTab = "Fixed";
					EventArgs e1 = new EventArgs();
					// Reopens the last Fixed view. A sender with the same type as vapPresRad goes
					// to the radio-button handler, and any other sender goes to the button
					// handler. With no previous sender the page defaults to basePropButt and grid1
					// is cleared.
					if((lastSender != null) && lastSender.GetType().Equals(vapPresRad.GetType()))
					{
						this.pureCompTab_CheckedChanged(lastSender,e1);
					}
					else
					{
						if(lastSender == null)
						{
							lastSender = basePropButt;
							grid1.Clear();
						}
						this.fixedPropBut_Click(lastSender, e1);
					}
				}
				else if(sItem == "TempDep")
				{
					this.currentTab = "TempDep";
					TDMGuiUtil.PopulateComboCompList(this.checkedComps, cmbTempDepCompList);
					this.currentSel=null;

					checkRequiredTdepProps();
					componentTempDepProps(sender);

					Control[] restCnts = {RestoreDefBtn,corrNo};
					TDMGuiUtil.HandleGuiEnabling(cmbTempDepCompList, this.tabPage2, this.currentSel, restCnts);

				}
				else if(sItem == "UNIFAC")
				{
					this.currentTab = "UNIFAC";
					Object mObj = new UnifacCompData();
					Type t = typeof(UnifacCompData);
					TDMGuiUtil.PopulateComboCompList(this.checkedComps, cmbUnifacCompList);
					this.currentSel= null;

					// The structure picker is reset before handleStructures loads all UNIFAC data
					// for the page.
					loadStructData();
					handleStructures(PureComponentData.PureCompDataType.ALL_UNIFAC_DATA,mObj,t);
					Control[] unfControls = {unfBut, btnFillfromStructure};

					TDMGuiUtil.HandleGuiEnabling(cmbUnifacCompList, this.tabPage3, this.currentSel, unfControls);
					listView1.Select();
				}
				else if(sItem == "Custom")
				{
					// The Custom tab is tracked as "Other"; l_uom_UnitChanged uses that value to
					// choose gridOth.
					this.currentTab = "Other";
					Object mObj = new OtherPropCompData();
					Type t = typeof(OtherPropCompData);
					handleFixedProps(PureComponentData.PureCompDataType.CUSTOM_PROP, mObj, t);
				}
				// Skipped by the early returns above, as is the eventUtil update.
				guiHandleAfterDataLoad();
				//Assign current tab to the EventUtil for referring
				eventUtil.strCurrentTab = sItem;
			}
			finally
			{
				gridx.Redraw = true;
			}
		}
		/// <summary>
		/// Sets up the binary-data page named by the selected tab. eventUtil.roColEventHandler
		/// defaults to the main after-edit handler and is replaced only for Table Input and Quick
		/// entry.
		/// </summary>
		private void kijTab_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			try
			{
				gridx.Redraw = false;
				#region Check for Validity
				//Implemented the check here for checking the validity of the current tab
				//Hence, no need to perform check in different places.
				if (!isTabSwitchValid())
				{
					return;
				}
				#endregion
				listView1.Select();
				resetDataOnChangeTabButton();
				TabControl tabSel = (TabControl)sender;
				string tabNam = tabSel.SelectedTab.Text;
				eventUtil.roColEventHandler = c1AfterEdit_TDMMain;
				bool canRdSlTab = false;
				// Tables can be read or selected only when node type 2 is selected.
				if(selectedNodeType == 2)
				{
					canRdSlTab = true;
				}
				if(tabNam == "Data")
				{
					this.currentTab = "Data";
					TDMGuiUtil.PopulateComboCompList(this.checkedComps, cmbBinaryDataCompList, false);
					this.currentSel = null;
					displayBinaryData ();
					TDMGuiUtil.HandleGuiEnabling(cmbBinaryDataCompList, this.tabPage7, this.currentSel);
				}
				else if(tabNam == "Equation")
				{
					this.currentTab = "Equation";
				}
				else if(tabNam == "Summary")
				{
					this.currentTab = "Summary";
					displayBinarySummaryData ();
				}
				else if (tabNam == "Table Input")
				{
					this.currentTab = "Table Input";
					// The control stays disabled and cleared if no databank is set. Afterwards it
					// is enabled only for node type 2 with a nonzero write-access tag.
					tableInputUserCtl.Enabled = false;
					tableInputUserCtl.Clear();
					if (!updateDataSetupDetailsForBinaryDataUserCtl(tableInputUserCtl, this.currentTab)) return; 
					tableInputUserCtl.Enabled = canRdSlTab && (Convert.ToInt32(WRITEACCESSTAG.ToString()) != 0);
					// The control's grid_afterEdit part is handled here since the control is not hosted
					// by the BinaryDataAddUserCtlUtil class but just inherits it. If this is not done,
					// c1AfteEdit calls go to the parent control's itself
					if(c1AfterEdit_TableInput == null)
						c1AfterEdit_TableInput = new C1.Win.C1FlexGrid.RowColEventHandler(tableInputUserCtl.gridTableInput_AfterEdit);
					eventUtil.roColEventHandler = c1AfterEdit_TableInput;
				}
				else if(tabNam.IndexOf("Quick") != -1)
				{
					this.currentTab = "QuickEntry";
					quickAddBinary1.clearCompListVariables();
					if (!updateDataSetupDetailsForBinaryDataUserCtl(quickAddBinary1, this.currentTab)) return; 

					// Each after-edit delegate is created once and cached, so later tab switches
					// reuse the same instance.
					if(c1AfterEdit_QuickAddbinary == null)
						c1AfterEdit_QuickAddbinary = new C1.Win.C1FlexGrid.RowColEventHandler(quickAddBinary1.Cell_ValueChanged);
					eventUtil.roColEventHandler = c1AfterEdit_QuickAddbinary;

					//Show the equation image for generalized form
					quickAddBinary1.compibox.Enabled = canRdSlTab;
					quickAddBinary1.compjbox.Enabled = canRdSlTab;
					quickAddBinary1.compibrowse.Enabled = canRdSlTab;
					quickAddBinary1.compjbrowse.Enabled = canRdSlTab;
					if (!canRdSlTab) 
					{
						quickAddBinary1.compibox.Text="";
						quickAddBinary1.compjbox.Text="";
					}
					string dbType = pureCompTab.Tag.ToString();
					quickAddBinary1.loadEqnImage(dbType,canRdSlTab);

					//Add method to save button click
					quickAddBinary1.btnSaveData.Click-= new System.EventHandler(this.btnQuickAddBinarySaveData_Click);
					quickAddBinary1.btnSaveData.Click+= new System.EventHandler(this.btnQuickAddBinarySaveData_Click);
				}
				//Assign current tab to the EventUtil for referring
				eventUtil.strCurrentTab = this.currentTab;
			}
			finally
			{
				gridx.Redraw = true;
			}
		}

		/// <summary>
		/// Passes the open library, access rights, bank and colour settings to a binary-data user
		/// control. It returns false and warns when no databank is set in this control's Tag.
		/// </summary>
		private bool updateDataSetupDetailsForBinaryDataUserCtl(BinaryDataAddUserCtlUtil binDataUserCtl, string tabName)
		{
			if (this.Tag == null)
			{
				MessageBox.Show("You must select a databank before you can use " + tabName,
					"No Databank Set",
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning);
				return false;
			}
			binDataUserCtl.LIBOPEN = this.Tag.ToString();
			binDataUserCtl.LIBPRIM = primaryFile;
			binDataUserCtl.WRITEACCESS = WRITEACCESSTAG.ToString();
			binDataUserCtl.DBTYPE = PURECOMPTAG.ToString();
			binDataUserCtl.BANKNAME = listView1.Tag.ToString();
			binDataUserCtl.CurrentNodeData = libraryNode;
			binDataUserCtl.ACTUALFILELOCATION = actualFileLocation;
			binDataUserCtl.COLOURLIST = colourList;
			binDataUserCtl.HOST = this;
			binDataUserCtl.eventUtil = this.eventUtil;
			//Assign current tab to the EventUtil for referring
			eventUtil.strCurrentTab = this.currentTab;
			return true;
		}

		/// <summary>
		/// Commits temporary library changes for the current node, releases the library and master
		/// library if an access instance exists, reloads the list and resets the quick-add form to
		/// a clean state.
		/// </summary>
		private void btnQuickAddBinarySaveData_Click(object sender, System.EventArgs e)
		{
			TdmUtils tdmUtility = new TdmUtils();
			LMDataAccess zAccessObj = LMDataAccess._instance;
			tdmUtility.CommitTempLibFileChanges(this.libraryNode, zAccessObj);
			if(zAccessObj != null)
			{
				zAccessObj.releaseLib();
				zAccessObj.releaseMasterLib();
			}
			loadList (false, 1);
			quickAddBinary1.btnSaveData.Enabled = false;
			quickAddBinary1.isDirty = false;
			quickAddBinary1.compibox.Text="";
			quickAddBinary1.compjbox.Text="";
		}
		
		/// <summary>
		/// Loads the fixed-property group whose name matches the clicked button's text. The strings
		/// must match exactly, including the spacing in "Heat /   Energy Data". A button with no
		/// match loads nothing but still becomes lastSender.
		/// </summary>
		private void fixedPropBut_Click(object sender, System.EventArgs e)
		{
			#region Check for Validity
			if (!isButtonClickValid()) return;
			#endregion

			resetDataOnChangeTabButton();
			listView1.Select();
			resetDataOnChangeTabButton();
			String sText = ((Button)sender).Text;
			if(sText == "Critical Properties")
			{
				Object mObj = new CriticalCompData();
				Type t = typeof(CriticalCompData);
				handleFixedProps(PureComponentData.PureCompDataType.CRITICAL, mObj, t);
				fixedPropLabel.Text = sText;
			}
			if(sText == "Molecular Constants")
			{
				Object mObj = new MolConstCompData();
				Type t = typeof(MolConstCompData);
				handleFixedProps(PureComponentData.PureCompDataType.MOLECULAR_CONSTANTS, mObj, t);
				fixedPropLabel.Text = ((Button)sender).Text;
			}
			if(sText == "Heat /   Energy Data")
			{
				Object mObj = new HeatFormnCompData();
				Type t = typeof(HeatFormnCompData);
				handleFixedProps(PureComponentData.PureCompDataType.HEAT_ENERGY, mObj, t);
				fixedPropLabel.Text = ((Button)sender).Text;
			}
			if(sText == "Misc. Properties")
			{
				Object mObj = new OtherPropCompData();
				Type t = typeof(OtherPropCompData);
				handleFixedProps(PureComponentData.PureCompDataType.OTHER_PROP, mObj, t);
				fixedPropLabel.Text = ((Button)sender).Text;
			}
			if(sText == "Basic Properties")
			{
				Object mObj = new FixedCompData();
				Type t = typeof(FixedCompData);
				handleFixedProps(PureComponentData.PureCompDataType.FIXED, mObj, t);
				fixedPropLabel.Text = ((Button)sender).Text;
			}
			// Remembered so that reselecting the Fixed tab reopens the same group.
			lastSender = sender;
			guiHandleAfterDataLoad();
		}
		public void tabPage2_Click(object sender, System.EventArgs e)
		{
			resetDataOnChangeTabButton();
		}
		private void tabPage5_Click(object sender, System.EventArgs e)
		{
			resetDataOnChangeTabButton();
		}
		/// <summary>
		/// Handles a unit change on a column's unit control. Each cell is converted between the
		/// chosen unit and SI units, the values are validated, and the column is saved only when no
		/// errors are found.
		/// </summary>
		void l_uom_UnitChanged(Object sender, AxPVUOMLib._DPVUOMEvents_UnitChangedEvent e)
		{
			// Set a flag that the event has occured
			isUomUnitChageEvent = true;
			boolUomBatchProcess = true;
			message = null;
			
			// Picks the grid behind the current page; pages other than Basic, UNIFAC or Other fall
			// back to grid1.
			if (binaryDataBut.Checked)
			{
				if (currentTab == "Data") gridx = binGrid;
				else if (currentTab == "Summary") gridx = binSummaryGrid;
			}
			else
			{
				if (currentTab == "Basic") gridx = gridBasic;
				else if (currentTab == "UNIFAC") gridx = gridUfac;
				else if (currentTab == "Other") gridx = gridOth;
				else gridx = grid1;
			}
			//Assign column cell styles
			C1FlexGridCellStyle cellStyle = new C1FlexGridCellStyle(gridx);
			AxPVUOM l_uom = (AxPVUOM)sender;
			// The control's Tag is the grid column; row 0 tag data holds the property name and row
			// 1 tag data holds the current unit.
			int tag = Convert.ToInt32(l_uom.Tag);
			string ptyname = ((object[])cellStyle.getTagData(0, tag))[0].ToString();
			foreach (HostedControl hostCtl in hc)
			{
				if (hostCtl._ctl.Equals(l_uom))
				{
					string defaultUom = CustomUomSlate._instance.getDefaultUomValue(l_uom.UOMClass);
					hostCtl.uom_ovrride = l_uom.Unit;
					// gridx.Tag keeps per-property unit overrides as name and unit pairs. Any
					// entry with the same name, ignoring case, is replaced by the new unit.
					ArrayList uomOverrides = (ArrayList)gridx.Tag;
					for (int j = 0; j < uomOverrides.Count; j++)
					{
						if (((string[])uomOverrides[j])[0].ToLower() == ptyname.ToLower())
						{
							uomOverrides.RemoveAt(j);
							break;
						}
					}
					uomOverrides.Add(new string[] { ptyname, l_uom.Unit });
				}
			}
			PureCompInfo _objPureCompInfo = PureCompInfo.getInstance();
			string bName, SIUnits;
			_objPureCompInfo.getUOMInfo(ptyname.ToUpper(), out bName, out SIUnits);
			UOMServ _obj = UOMServ.instance();
			EventArgs e1 = new EventArgs();
			this.columnSaved = tag;
			Type cType = null;
			PureComponentData.PureCompDataType t = PureComponentData.PureCompDataType.NO_TYPE;
			Object cObj;
			if (binaryDataBut.Checked == false)
			{
				//Set the fields neccessary to restore basic properties
				getDisplayPureCompDataType(out cType, out t, out cObj);
			}
			// inToSi is true only when e.lVal is 2; it decides both the value to validate and the
			// direction of conversion below.
			bool inToSi = (e.lVal == 2);
			// Data starts at row 2, so each error flag is stored at the row number minus 2.
			boolTempError = new bool[gridx.Rows.Count - 2];
			string tempMsg = null;

			#region Store off	
			for (int i = 2; i < gridx.Rows.Count; i++)
			{
				row = i;
				col = tag;
				string[] cellTag = (string[])cellStyle.getTagData(i, tag);
				string cel_val = ((object)gridx[i, tag]).ToString();
				if (cel_val == TdmUtils.NULLDATA_STR)
					cel_val = "";
				string cel_tag = "";
				if (cel_val != "")
				{
					// In inToSi mode the shown value is converted from the control's unit to SI
					// before validation; otherwise the SI value kept in the cell tag is validated.
					if (inToSi)
					{
						cel_tag = _obj.convert(Convert.ToDouble(cel_val), l_uom.UOMClass, l_uom.Unit.ToString(), SIUnits).ToString();
					}
					else
					{
						cel_tag = cellTag[0];
					}
				}
				else
				{
					// Empty cells get colour style 2 when the property is required and style 1
					// when it is additional.
					if (RequiredProperties.isRequired(((object)gridx[0, tag]).ToString()))
					{
						cellStyle.setCellStyle(i, tag, 2, colourList[2]);
					}
					else if (RequiredProperties.isAdditional(((object)gridx[0, tag]).ToString()))
					{
						cellStyle.setCellStyle(i, tag, 1, colourList[1]);
					}
				}
				boolError = false;
				// Validation uses PURECOMPTAG when the binary button is hidden or checked, and
				// "PURECOMP" otherwise.
				if ((binaryDataBut.Visible == false) || ((binaryDataBut.Visible == true) && (binaryDataBut.Checked == true)))
				{
					boolError = dataValidn.isErrorDataInGrid(PURECOMPTAG.ToString(),((object[])cellStyle.getTagData(0, col))[0].ToString(), cel_tag, out indexBreak, out message, tag, cellStyle);
				}
				else
				{
					boolError = dataValidn.isErrorDataInGrid("PURECOMP", ((object[])cellStyle.getTagData(0, col))[0].ToString(), cel_tag, out indexBreak, out message, tag, cellStyle);
				}

				if (boolError)
				{
					// Only the first error message is kept for the final report.
					if ((tempMsg == null) || (tempMsg == ""))
						tempMsg = message;
				}
				boolTempError[i - 2] = boolError;

			}
			#endregion

			message = tempMsg;
			#region Units Change Event
			if (inToSi == false)
			{
				// Non-inToSi mode: each shown value is replaced by its stored SI tag converted
				// into the newly chosen unit.
				for (int i = 2; i < gridx.Rows.Count; i++)
				{
					string cel_val = ((object)gridx[i, tag]).ToString();
					string[] cellTag = (string[])cellStyle.getTagData(i, tag);
					if ((cel_val != "") && (cel_val != TdmUtils.NULLDATA_STR))
					{

						double d = _obj.convert(Convert.ToDouble(cellTag[0]), l_uom.UOMClass, SIUnits, l_uom.Unit.ToString());
						gridx[i, tag] = TdmUtils.formatData(d.ToString());
					}
					proTip.SetToolTip((Control)l_uom, l_uom.Unit.ToString());
					if (boolTempError[i - 2])
					{
						boolError = true;
					}
				}
			}
			else //UOM to SI
			{
				// inToSi mode: each shown value is converted to SI and written back to the tag,
				// and the cell is coloured by its validation result.
				for (int i = 2; i < gridx.Rows.Count; i++)
				{
					string cel_val = ((object)gridx[i, tag]).ToString();
					string[] cellTag = (string[])cellStyle.getTagData(i, tag);
					if ((cel_val == "") || (cel_val == TdmUtils.NULLDATA_STR)) continue;
					double c = _obj.convert(Convert.ToDouble(cel_val), l_uom.UOMClass, l_uom.Unit.ToString(), SIUnits);
					cellTag[0] = c.ToString();
					cellStyle.setTagData(i, tag, cellTag);
					proTip.SetToolTip((Control)l_uom, l_uom.Unit.ToString());
					if (boolTempError[i - 2])
					{
						cellStyle.setCellStyle(i, tag, 2, colourList[2]);
						boolError = true;
					}
					else
					{
						cellStyle.setCellStyle(i, tag, 0, colourList[0]);
					}
				}
				// The column is saved only in inToSi mode and only when no row failed validation.
				if (!boolError)
				{
					saveColumnData(tag);
				}
			}

			#endregion

			if (boolError)
			{
				if (bName != "")
					message = dataValidn.getCustomMessage(message, _obj, l_uom.UOMClass, SIUnits, l_uom.Unit.ToString());
				// A message box appears only for an unlocked library in inToSi mode;
				// handleAfterDataValidation runs for every error.
				if ((!libraryNode.Locked) && (inToSi))
					MessageBox.Show(message, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
				handleAfterDataValidation();
			}
			// Row 1 records the new unit for later conversions of this column.
			cellStyle.setTagData (1, tag, l_uom.Unit.ToString ());
			if (!boolError)
				isUomUnitChageEvent = false;
			boolUomBatchProcess = false;
		}
		/// <summary>
		/// Shows the property of the checked radio button for the current page, after writing any
		/// pending temperature-dependent edits.
		/// </summary>
		private void pureCompTab_CheckedChanged(object sender, System.EventArgs e)
		{
			try
			{
				gridx.Redraw = false;

				#region Check for Validity
				//Implemented the check here for checking the validity of the current tab
				//Hence, no need to perform check in different places.
				if (!isRadioButtonClickValid())
				{
					return;
				}
				#endregion
				resetDataOnChangeTabButton();
				if (tDepChanged == true) writeTDepData();

				listView1.Select();
				System.Windows.Forms.RadioButton sender1 = (System.Windows.Forms.RadioButton)sender;
				prpHdr.Text = sender1.Text + " " + sender1.Tag.ToString() +" for:";
				currentTempProp = this.prpHdr.Text;
				setSenderCorr(sender1);
				// On the Fixed page the button is stored as lastSender; on TempDep it is stored as
				// lastSenderTDep.
				if(currentTab == "Fixed") //Means Basic props
				{
					handleTempDepProps(sender);
					lastSender = sender;
				}
				if(currentTab == "TempDep")
				{
					componentTempDepProps(sender);
					lastSenderTDep = sender;
				}
				listView1.Select();
			}
			finally
			{
				gridx.Redraw = true;
			}
		}
		/// <summary>
		/// Loads the temperature-dependent property data into the fixed grid and labels the page
		/// with the radio button's text and Tag.
		/// </summary>
		private void handleTempDepProps(object sender)
		{
			Object mObj = new TempDepCompData();
			Type t = typeof(TempDepCompData);
			handleFixedProps(PureComponentData.PureCompDataType.TEMPDEP_PROP, mObj, t);
			fixedPropLabel.Text = ((System.Windows.Forms.RadioButton)sender).Text + " " + ((System.Windows.Forms.RadioButton)sender).Tag.ToString();
		}
		#endregion
	}
}
