/*
 * Lets the user build a list of library components and then view and edit binary parameter data
 * for pairs of them in a C1FlexGrid. Components are checked against the opened library before they
 * enter the list view; the enable button copies them into compNames and fills the selection combo,
 * and each combo choice rebuilds the grid for all pairs, one component against the others, or
 * pairs the user picks. In the grid, row 0 carries the column headers, row 1 carries the current
 * unit in its tag data, data rows start at 2, and columns 0 and 1 hold components i and j. Edits
 * flow through gridTableInput_AfterEdit, which converts values to internal units, validates and
 * colours the cell, and writes changed values back through LMDataAccess. A unit change on a hosted
 * control reconverts its whole column and replays AfterEdit for each row while boolUomBatchProcess
 * is set.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using TDMAccess;

using AxPVUOMLib;
using PVUOMLib;
using C1.Win.C1FlexGrid;

namespace TDMCtlLib
{
	/// <summary>
	/// Members used but not declared here, such as OpenLib, compbrowse_Click, bankname, dbtype,
	/// dataValidn, colourList and isSelfAssocType, come from BinaryDataAddUserCtlUtil.
	/// </summary>
	public class TableInputBinaryParamDataCtl : BinaryDataAddUserCtlUtil
	{
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.ListView selectedCompsListview;
		private System.Windows.Forms.Button addCompBtn;
		private System.Windows.Forms.Button compSelectBtn;
		private System.Windows.Forms.Button configureBIPGridBtn;
		private System.Windows.Forms.GroupBox groupBox2;
		public C1.Win.C1FlexGrid.C1FlexGrid gridTableInput;
		/// <summary>
		/// Controls hosted in the grid, filled by BinaryBankUtil.displayBinSummaryGrid; they are
		/// repositioned after scrolling, read when copying, and disposed when the grid is cleared.
		/// </summary>
		private ArrayList hc = new ArrayList();
		private System.Windows.Forms.Button btnPasteTable;
		private System.Windows.Forms.Button btnCopyTable;
		private System.Windows.Forms.ComboBox SelectBinaryDataCombo;
		private System.Windows.Forms.Label label1;
		/// <summary>
		/// Copy of the list view's library IDs, taken when the grid is enabled; every grid layout
		/// is built from this list, not from the list view directly.
		/// </summary>
		private ArrayList compNames = new ArrayList();
		/// <summary>
		/// One error flag per data row (grid rows minus the two header rows), allocated again on
		/// every AfterEdit call that reaches validation.
		/// </summary>
		private bool[] boolTempError;

		/// <summary>
		/// Outputs of the last dataValidn.isErrorDataInGrid call; row and col also have to hold the
		/// cell being validated while that call runs.
		/// </summary>
		private bool boolError =false;
		private string message = null;
		private int row,col;
		private int indexBreak;
		/// <summary>
		/// Only ever cleared here, in handleAfterDataValidation when no error flag is set.
		/// </summary>
		private bool isUomUnitChageEvent = false;
		private System.Windows.Forms.TextBox tableInputCompTxtBox;
		private string	currentTab = "Table Input";
		/// <summary>
		/// True only while l_uom_UnitChanged runs, so the replayed AfterEdit calls take the batch
		/// branch without dialogs and skip the per-cell colour-code update.
		/// </summary>
		private bool boolUomBatchProcess = false;

		/// <summary>
		/// Combo entries that select a layout; any other combo text is treated as a component ID.
		/// </summary>
		private const string ALLPAIRS = "All Binary Pairs";
		private const string USERSELECTPAIRS = "User Selected Binary Pairs";
		/// <summary>
		/// The button label doubles as the enabled/disabled state of the grid, so toggling compares
		/// against this text.
		/// </summary>
		private string enableBIPTableCmdText = "Enable BIP table";
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Sets up the two-column list view and hooks the grid to the shared key handler; with a
		/// 216-pixel list view the columns come out 54 and 152 pixels wide.
		/// </summary>
		public TableInputBinaryParamDataCtl ():base()
		{
			InitializeComponent();

			compbox = tableInputCompTxtBox;
			displayAliasNameAlways = true;
			//selectedCompsListview
			selectedCompsListview.Columns.Clear();
			selectedCompsListview.Items.Clear();

			System.Windows.Forms.ColumnHeader sNoHeader = new System.Windows.Forms.ColumnHeader();
			sNoHeader.Text = "S No";
			sNoHeader.Width = selectedCompsListview.Width/4;
			System.Windows.Forms.ColumnHeader libIDHeadr = new System.Windows.Forms.ColumnHeader();
			libIDHeadr.Text = "Library ID";
			libIDHeadr.Width =selectedCompsListview.Width*3/4 - 10;
			//display
			selectedCompsListview.GridLines = true;
			selectedCompsListview.View = System.Windows.Forms.View.Details;
			selectedCompsListview.Columns.Add(sNoHeader);
			selectedCompsListview.Columns.Add(libIDHeadr);

			//for grid
			eventUtil = C1FlexGridEventsUtil.instance();
			eventUtil.overrideColMin = 2;
			gridTableInput.KeyDown += new KeyEventHandler(eventUtil._flex_keyDown);
			// Always shows cell buttons, so the component combo cells of the user-selected layout
			// are visible without entering edit mode.
			gridTableInput.ShowButtons = C1.Win.C1FlexGrid.ShowButtonsEnum.Always;
		}

		/// <summary>
		/// Delegates to the base-class browse, which works on the text box assigned to compbox.
		/// </summary>
		private void compSelectBtn_Click(object sender, System.EventArgs e)
		{
			compbrowse_Click(sender,e);
		}

		private void tableInputCompTxtBox_TextChanged(object sender, System.EventArgs e)
		{
			//its from within the browse , if the browse is successfull , as its a readonly txt box , text is entered
			//at which point , the valididty check needs to performed
			isValidComponent();
		}

		/// <summary>
		/// Adds the text box component to the list view after library validation, refusing an ID
		/// already listed (compared after trimming); Enter in the text box lands here too.
		/// </summary>
		private void addCompBtn_Click(object sender, System.EventArgs e)
		{
			if(isValidComponent())
			{
				string compToAdd = tableInputCompTxtBox.Text.Trim();
				foreach(ListViewItem item in selectedCompsListview.Items)
				{
				    if(item.SubItems[1].Text.Trim().Equals(compToAdd))
					{
						MessageBox.Show(this,"Cann't add component : "+compToAdd+".\nAlready exists among the selected components","Duplicate Component", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						return;
					}

				}
				selectedCompsListview.BeginUpdate();
				// The serial number is the count before adding plus one, so entries read 1, 2, 3
				// in the order they were added.
				selectedCompsListview.Items.Add(new ListViewItem(new string[] {(selectedCompsListview.Items.Count+1).ToString() , compToAdd}));
				selectedCompsListview.EndUpdate();
				// Clearing the text raises TextChanged, and isValidComponent then returns false on
				// the empty text without showing a message.
				tableInputCompTxtBox.Text="";
			}

		}

		/// <summary>
		/// Returns false silently for empty text or when the library cannot be opened, and false
		/// with a warning when getCompID returns 0 for the ID; only a non-zero component number
		/// yields true.
		/// </summary>
		private bool isValidComponent()
		{
			bool isvalid = false;
			string comp = tableInputCompTxtBox.Text.Trim();

			if (string.IsNullOrEmpty(comp))
				return isvalid;			
			
			TDMAccess.LMDataAccess lmDataAccess =null;
			lmDataAccess = OpenLib(Convert.ToInt32(writeAccess));
			//Make a check to see if lmDataAccess is null before
			//calling getCompID method which throws null reference exeption.
			if(lmDataAccess==null)
			{
				return isvalid;
			}
			long CompNum = lmDataAccess.getCompID(libPrim,tableInputCompTxtBox.Text.Trim());
			if (CompNum==0)
			{
				// Restores the cursor before the modal warning so the user is not left with a busy
				// cursor.
				this.Cursor = Cursors.Default;
				MessageBox.Show("Component : " +tableInputCompTxtBox.Text.Trim()+ ", is unknown.\n Please check and correct","Invalid Component",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
				return isvalid;
			}

			isvalid = true;
			return isvalid;
		}

		/// <summary>
		/// Returns the control to its start state: empty list, empty grid without hosted controls,
		/// no combo entries, and the button back to its enable label.
		/// </summary>
		public void Clear()
		{
			tableInputCompTxtBox.Clear();
			selectedCompsListview.Items.Clear();
			ClearGridDetails();
			compNames.Clear();
			SelectBinaryDataCombo.Items.Clear();
			configureBIPGridBtn.Text = enableBIPTableCmdText;
		}
		/// <summary>
		/// Toggles between enabling and invalidating the table; both directions clear the grid and
		/// the combo, and only enabling takes a fresh snapshot of the listed components.
		/// </summary>
		private void configureBIPGridBtn_Click(object sender, System.EventArgs e)
		{
			bool enableGrid =  configureBIPGridBtn.Text.Equals(enableBIPTableCmdText);

			if (enableGrid)
				configureBIPGridBtn.Text = "Invalidate BIP Table";
			else
				configureBIPGridBtn.Text = enableBIPTableCmdText;

			ClearGridDetails();
			SelectBinaryDataCombo.Items.Clear();

			if(enableGrid)
			{
				compNames.Clear();
				foreach(ListViewItem item in selectedCompsListview.Items)
					compNames.Add(item.SubItems[1].Text);

				// Only a click coming from this button fills the combo; a call with another sender
				// leaves it empty after the snapshot.
				if (((Button) sender).Name.ToString().Equals("configureBIPGridBtn"))
				{
					SelectBinaryDataCombo.Items.Add(ALLPAIRS);
					SelectBinaryDataCombo.Items.Add(USERSELECTPAIRS);
					foreach(string component in compNames)
					{
						SelectBinaryDataCombo.Items.Add(component);
					}
					// The combo starts on ALLPAIRS, and SelectBinaryDataCombo_SelectedValueChanged
					// builds the grid for whichever entry is selected.
					SelectBinaryDataCombo.Text = ALLPAIRS;
				}

			}
			// Re-enables and repositions whatever hosted controls are present after the grid
			// change.
			gridTableInput_AfterScroll(sender,null);
		}
		/// <summary>
		/// Handles a unit change on a hosted control: the control's Tag holds its grid column, the
		/// column name comes from element 0 of the row-0 tag, and every data row of that column is
		/// reconverted, restyled, and re-saved through AfterEdit.
		/// </summary>
		private void l_uom_UnitChanged(object sender, _DPVUOMEvents_UnitChangedEvent e)
		{	
			boolUomBatchProcess = true;
			C1.Win.C1FlexGrid.C1FlexGrid gridData=this.gridTableInput;
			AxPVUOM l_uom=(AxPVUOM)sender;
			C1FlexGridCellStyle gridStyles = new C1FlexGridCellStyle(gridData);
			int l_id = (System.Convert.ToInt32(l_uom.Tag));
			string colName = ((object[])gridStyles.getTagData(0,l_id))[0].ToString();
			col = l_id;
			
			#region Get the mpp and internal units here
			PureCompInfo pureCompInfo	= PureCompInfo.getInstance();
			string mppUnit,internalUnit;
			pureCompInfo.getUOMInfo(colName.ToUpper(),out mppUnit,out internalUnit);
			#endregion
			#region get UOM serv
			UOMServ uomServ = UOMServ.instance();
			#endregion
			
			EventArgs relatedEvtArgs = new EventArgs();
			#region When bab is checked
			// Only lVal 2 takes the convert-to-internal path; every other value takes the path
			// that redisplays stored internal values in the new unit.
			bool MPPTOINT = e.lVal == 2 ? true : false;
			// Data rows start at 2; rows 0 and 1 hold the header and unit information.
			for ( int index = 2; index < gridData.Rows.Count; index++)
			{
				string value = gridData[index,l_id].ToString();
				if(value==TdmUtils.NULLDATA_STR) value ="";
				string internalValue="";
				
				if (value!="")
				{
					// Element 0 of a data cell's tag is the value in internal units, as stored by
					// gridTableInput_AfterEdit.
					string[] tagInternalData = (string[])gridStyles.getTagData(index,l_id);

					if (MPPTOINT)
					{
						internalValue = uomServ.convert(Convert.ToDouble(value),l_uom.UOMClass,l_uom.Unit.ToString(),internalUnit).ToString();
					}
					else
					{
					//when checked off, the tag data is directly assigned
					//no conversion is done here because the value already is converted
					//on aftercombodisplay having internal unit as the conv unit
					//in other words, the data in dp is already in terms of the internal units

						internalValue = tagInternalData[0];
					}
				}
				
				#region Validations
				boolError = false;
				if (internalValue == TdmUtils.NULLDATA_STR)internalValue="";
				// The result is overwritten on each pass, so after the loop boolError reflects
				// only the last row.
				boolError = dataValidn.isErrorDataInGrid(dbtype, gridData[0,col].ToString(),
					internalValue, out indexBreak, out message, col, gridStyles);
				#endregion

			}
			#endregion
			#region When bab is unchecked
			if (!MPPTOINT)
			{
				for ( int index = 2; index < gridData.Rows.Count; index++)
				{
					// Redisplay path: each non-empty cell shows its stored internal value
					// converted into the newly chosen unit; empty and NULLDATA_STR cells are left
					// as they are.
					string gridValue = gridData[index,l_id].ToString();
					string[] tagInternalData = (string[])gridStyles.getTagData(index,l_id);
					if (gridValue =="" || gridValue==TdmUtils.NULLDATA_STR)
					{
					}
					else
					{
						//the tag data has to be displayed
						double finalDataVal = 
							uomServ.convert(Convert.ToDouble(tagInternalData[0]),l_uom.UOMClass,internalUnit,l_uom.Unit.ToString());
						gridData [index,l_id] = TdmUtils.formatData(finalDataVal.ToString());
					}
					
				}
			}
			else
			{
				for ( int index = 2; index < gridData.Rows.Count; index++)
				{
					string gridValue = gridData[index,l_id].ToString();
					string[] tagInternalData = (string[])gridStyles.getTagData(index,l_id);
					if (gridValue =="" || gridValue==TdmUtils.NULLDATA_STR)
					{
					}
					else
						gridStyles.setCellStyle(index,l_id,2,colourList[2]);
				}
			}
			#endregion

			// AfterEdit reads row 1's tag as the unit a typed value is in, so the new unit has to
			// be recorded before the replay.
			gridStyles.setTagData(1,l_id,l_uom.Unit.ToString());

			#region to trigger a valid operation event upon a aft conv event
			// Replays AfterEdit for every data row so each value is converted, validated, coloured
			// and saved again; boolUomBatchProcess is still true here, which routes those calls
			// through the batch branch.
			if (MPPTOINT)
			{
				for ( int index = 2; index < gridData.Rows.Count; index++)
				{
					C1.Win.C1FlexGrid.RowColEventArgs args = new C1.Win.C1FlexGrid.RowColEventArgs(index, (l_id));
					//UTIL PROCEDURES CALL row, col properties , so they need to be set the proper value
					this.gridTableInput.RowSel = index;
					this.gridTableInput.ColSel = l_id;
					gridTableInput_AfterEdit(sender,args);
				}
			}
			#endregion
			boolUomBatchProcess = false;
		} //end of method

		/// <summary>
		/// Enables each hosted control and moves it to match the grid's scroll position; other
		/// handlers call it with null arguments after rebuilding the grid.
		/// </summary>
		private void gridTableInput_AfterScroll(object sender, C1.Win.C1FlexGrid.RangeEventArgs e)
		{
			foreach(HostedControl hostedCtl in hc)
			{
				hostedCtl._ctl.Enabled = true;
				hostedCtl.UpdatePosition();
			}
		}

		/// <summary>
		/// Builds one row per unordered pair i&lt;j; n components give n(n-1)/2 pairs plus 2 header
		/// rows, so 4 components give 6 pairs and 8 rows. With fewer than 2 components the grid
		/// stays cleared.
		/// </summary>
		private void ConfigureGridForAllBinaryPairs(object sender)
		{
			//if component list size is 2 , then show only one sided pairing ... 
			LMDataAccess lmDataAccess = LMDataAccess._instance;
			
			//ToolTipUtil tool tip ...
			ToolTip tt = new ToolTip();
			
			//3C2 pairs
			int numRows = compNames.Count;
			// Local row shadows the field of the same name and walks data rows from 2.
			int row = 2;
			if(numRows > 1)
			{
				gridTableInput.Rows.Count = (numRows*(numRows-1))/2 + 2;						
				
				object binaryData;
				C1FlexGridCellStyle gridStyles = new C1FlexGridCellStyle(gridTableInput);
				ArrayList temp = new ArrayList() ;
				string[] comps = new string[1];


				// Reuses the shared library instance when one exists, otherwise opens the library;
				// if neither works the grid is left with its row count set but no content.
				if (lmDataAccess == null)
				{
					lmDataAccess = OpenLib(Convert.ToInt32(writeAccess));
				}
				
				if (lmDataAccess == null)
				{
					return;
				}
				
				string comp_i;
				// Pairs are fetched in the same i<j order as the naming loop below, so the k-th
				// data block in temp matches the k-th named row.
				for ( int componentIndex =0; componentIndex<numRows -1; componentIndex++ )
				{
					for(int comp_jIndex = componentIndex+1; comp_jIndex <numRows; comp_jIndex ++)
					{
						comp_i = compNames[componentIndex].ToString();
						comps[0] = compNames[comp_jIndex].ToString();
						lmDataAccess.getBinaryData(bankname,dbtype,comp_i,comps, out binaryData);
						temp.Add(binaryData);
					}
				}
				
				// Fills the data columns and hosted unit controls from temp and wires them to
				// l_uom_UnitChanged; the last boolean is false when WRITEACCESS converts to 0.
				BinaryBankUtil.displayBinSummaryGrid(lmDataAccess,gridTableInput,dbtype,temp,gridStyles,hc,tt, 
					new AxPVUOMLib._DPVUOMEvents_UnitChangedEventHandler(this.l_uom_UnitChanged),
					Convert.ToInt32(WRITEACCESS) == 0 ? false : true,
					bankname);

				//set header
				gridTableInput[0,0] = "Component(i)";
				gridTableInput[0,1]	= "Component(j)";

				for ( int componentIndex =0; componentIndex<numRows -1; componentIndex++)
				{
					for(int comp_jIndex = componentIndex+1; comp_jIndex <numRows; comp_jIndex ++)
					{
						this.gridTableInput[row,0] = compNames[componentIndex] ;
						gridStyles.setTagData(row,0,compNames[componentIndex] );

						this.gridTableInput[row,1] = compNames[comp_jIndex] ;
						// The post-increment moves to the next row only after both component cells
						// of the current pair are written.
						gridStyles.setTagData(row++,1,compNames[comp_jIndex]);
					}
				}
				
				// Keeps the header row and the two component columns fixed while the data columns
				// scroll.
				gridTableInput.Rows.Fixed = 1;
				gridTableInput.Cols.Fixed = 2;
			}
		}

		/// <summary>
		/// Pairs the component named in the combo with every other listed component; 4 listed
		/// components give 3 pairs in rows 2 to 4, so the grid has numRows+1 rows.
		/// </summary>
		private void ConfigurGridForSpecificComponentsPairing(object sender)
		{
			int numRows = compNames.Count;
			if(numRows > 1)
			{
				LMDataAccess lmDataAccess = LMDataAccess._instance;						
				this.gridTableInput.Rows.Count = numRows+1;			
				string comp_i = SelectBinaryDataCombo.Text;
				
				int row = 2;
				
				C1FlexGridCellStyle gridStyles = new C1FlexGridCellStyle(gridTableInput);
				ToolTip tt = new ToolTip();
				string[] comps = new string[1];
				object binaryData;
				ArrayList temp = new ArrayList() ;
				if(lmDataAccess==null)
				{
					lmDataAccess = OpenLib(Convert.ToInt32(writeAccess));
				}
				if(lmDataAccess == null)
				{
					return;
				}
				for(int comp_jIndex = 0; comp_jIndex <numRows; comp_jIndex ++)
				{
					// Skips the combo component itself, so no row pairs a component with itself.
					if(!comp_i.Equals(compNames[comp_jIndex]))
					{
						comps[0] = compNames[comp_jIndex].ToString();

						lmDataAccess.getBinaryData(bankname,dbtype,comp_i,comps, out binaryData);
						temp.Add(binaryData);
					}
				}
				
				BinaryBankUtil.displayBinSummaryGrid(lmDataAccess,gridTableInput,dbtype,temp,gridStyles,hc,tt,
					new AxPVUOMLib._DPVUOMEvents_UnitChangedEventHandler(this.l_uom_UnitChanged),
					Convert.ToInt32(WRITEACCESS) == 0 ? false : true,
					bankname); 
				
				//set header
				gridTableInput[0,0] = "Component(i)";
				gridTableInput[0,1]	= "Component(j)";

				for(int comp_jIndex = 0; comp_jIndex <numRows; comp_jIndex ++)
				{
					if(!comp_i.Equals(compNames[comp_jIndex]))
					{
						this.gridTableInput[row,0] = comp_i;
						gridStyles.setTagData(row,0,comp_i);

						this.gridTableInput[row,1] = compNames[comp_jIndex];
						gridStyles.setTagData(row++,1,compNames[comp_jIndex]);

					}
				}
				
				gridTableInput.Rows.Fixed = 1;
				gridTableInput.Cols.Fixed = 2;
			}
		}

		/// <summary>
		/// Builds a grid whose component cells in rows 2 onward are combo boxes listing all
		/// components, so the user picks each pair; choosing a component goes through AfterEdit to
		/// SelectBinaryPairs, which loads that row.
		/// </summary>
		private void ConfigureGridForUserSelectedBinaryPairs(object sender)
		{
			int numRows = compNames.Count;
			
			if(numRows > 1)
			{
				bool isNewBinCtrl = true;
				int startRowInx = 2;
				int[] excludeRow = new int[2];
				int[] excludeCol = new int[2];
				LMDataAccess lmDataAccess = LMDataAccess._instance;
				ArrayList binDataCompPairs = new ArrayList();
				ToolTip tt = new ToolTip();
				// Leaves numRows-1 blank pair rows after the two header rows; 3 components give
				// rows 2 and 3.
				this.gridTableInput.Rows.Count = numRows+1;
				CellStyle cStyle;
				string styleName = "CompList";
				// The CompList style is created again on each build, so its combo list always
				// matches the current components.
				if (gridTableInput.Styles.Contains(styleName))
					gridTableInput.Styles.Remove(styleName);
				cStyle = this.gridTableInput.Styles.Add("CompList");

				//Combo of components.	
				string items = string.Empty;
				foreach(string compName in compNames) 
					items += compName + "|";	
				// Drops the trailing separator, so components A, B and C give "A|B|C"; compNames
				// has at least two entries here, so the string is never empty.
				items = items.Remove(items.Length-1);
				cStyle.ComboList = items;

				C1FlexGridCellStyle gridStyles;
				Color readOnlyColor;

				gridStyles = new C1FlexGridCellStyle(this.gridTableInput);
				//get color for row 0

				gridStyles.GetBackColor(C1FlexGridCellStyle.CellStyleType.READONLY, out readOnlyColor);
				this.gridTableInput.Cols.Count = 2;
				this.gridTableInput[0,0] = "Component(i)";
				this.gridTableInput[0,1] = "Component(j)";
				// Header tags for columns 0 and 1 mark them as string columns named Component, in
				// the same object[] shape the data columns carry in row 0.
				object [] meta = new object [] { "Component","Component",DataBankInfo.e_dataType.STRING, 0,1,""};
				gridStyles.setTagData(0,0,meta);
				gridStyles.setTagData(0,1,meta);

				//set the style of the col description header
				int excludeTopRows = startRowInx,excludeRightCols = numRows;
				int excludeBottRows = 0,excludeLeftCols = 1;
				for(int index = 0 ; index < numRows -1 ; index++)
				{
					this.gridTableInput[startRowInx,0] = "";
					this.gridTableInput[startRowInx++, 1] = "";
				}
				excludeRow[0] = 1; //exclude the header
				excludeRow[1] = 1;
				excludeCol[0] = 0;
				excludeCol[1] = 1;

				// Gives the unit-row cells of the two component columns the read-only background,
				// creating a cell style when the cell has none.
				for(int index = 0 ; index < 2 ; index++)
				{
					CellStyle cs2 = this.gridTableInput.GetCellStyle(excludeRow[index],excludeCol[index]);
					if(cs2 != null)
						cs2.BackColor = readOnlyColor;
					else
					{
						CellRange cr2 = this.gridTableInput.GetCellRange(excludeRow[index],excludeCol[index]);
						cr2.StyleNew.BackColor = readOnlyColor;
					}

				}

				// Covers rows 2 to numRows and columns 0 to 1, the blank pair cells; with 3
				// components that is rows 2 and 3 of both component columns.
				CellRange rng = this.gridTableInput.GetCellRange(excludeTopRows, excludeBottRows, excludeRightCols, excludeLeftCols);
				rng.Style = cStyle;			
				if(lmDataAccess == null)
				{
					lmDataAccess = OpenLib(Convert.ToInt32(writeAccess));
				}

				if(lmDataAccess==null)
				{
					return;
				}

				// Passed an empty data list, so only the column layout and hosted unit controls
				// are set up; row data arrives later through SelectBinaryPairs.
				BinaryBankUtil.displayBinSummaryGrid(lmDataAccess,gridTableInput,dbtype, binDataCompPairs, gridStyles, hc, tt,
					new AxPVUOMLib._DPVUOMEvents_UnitChangedEventHandler(this.l_uom_UnitChanged),
					Convert.ToInt32(WRITEACCESS) == 0 ? false : true,
					bankname);

			}

		}

		/// <summary>
		/// Disposes the hosted controls before forgetting them and removes every child control from
		/// the grid, then empties the grid to zero rows and columns.
		/// </summary>
		private void ClearGridDetails()
		{
			gridTableInput.Enabled = true;
			foreach(HostedControl hostedCtl in hc)
				hostedCtl._ctl.Dispose();
			
			hc.Clear();
			gridTableInput.Controls.Clear();
			
			gridTableInput.Rows.Count =0;
			gridTableInput.Cols.Count =0;
		}
		
		/// <summary>
		/// Selects every cell so the grid's Clip text covers the whole table, then puts the text
		/// with unit names on the clipboard.
		/// </summary>
		private void btnCopyTable_Click(object sender, System.EventArgs e)
		{
			C1.Win.C1FlexGrid.CellRange cr = 
				gridTableInput.GetCellRange(0,0,gridTableInput.Rows.Count-1,gridTableInput.Cols.Count-1);

			cr.c1 = 0;
			cr.c2 = this.gridTableInput.Cols.Count -1;
			cr.r1 = 0;
			cr.r2 = this.gridTableInput.Rows.Count -1 ;

			//hack need to select the range
			this.gridTableInput.Select(cr);

			Clipboard.SetDataObject(ClipUOMTextDtls());			

		} //end of method btnCopyTable_Click(object sender, System.EventArgs e)

		/// <summary>
		/// Takes the tab-separated Clip text, whose rows are split on carriage returns, and
		/// replaces its second line (the unit row) with each hosted control's text in its column.
		/// With 3 columns and a control in column 2 showing K, that line becomes tab, tab, K, tab.
		/// </summary>
		private string ClipUOMTextDtls(bool paramDtlsHorizontal=true)
		{
			string s = "";
			int colCount = gridTableInput.Cols.Count;
			string gridClip = gridTableInput.Clip;

			string[] uomClip = new string[colCount];
			for (int index=0; index<colCount; index++) uomClip[index]= "\t";

			foreach (HostedControl hostedCtl in  hc)
			{
				bool boolEnabled = hostedCtl._ctl.Enabled;
				int colNum = ((RowCol)hostedCtl._col).Index;
				// The control is enabled just long enough to read its text, then its previous
				// state is restored.
				hostedCtl._ctl.Enabled = true;
				uomClip[colNum] = hostedCtl._ctl.Text + uomClip[colNum]; 
				hostedCtl._ctl.Enabled = boolEnabled;
			}
			string[] newGridClip = gridClip.Split ('\r');
			if (newGridClip.Length > 1)
				newGridClip[1] = string.Concat(uomClip);

			// Split removed the separators, so each line but the last gets its carriage return
			// back before joining.
			for (int index=0; index<newGridClip.Length -1; index++)
			{
				newGridClip[index] = newGridClip[index] + '\r';
			}

			s= string.Concat(newGridClip);
			return s;
		}

		/// <summary>
		/// Accepts clipboard data in two shapes only: the full grid size, whose header rows and
		/// component columns are stripped before pasting, or exactly two rows and two columns
		/// smaller, which is pasted as is. Any other size returns without a message; a 5 by 6 grid
		/// accepts 5 by 6 or 3 by 4 data.
		/// </summary>
		private void btnPasteTable_Click(object sender, System.EventArgs e)
		{
			object[] dt = C1FlexGridUtil.getSelectedData(gridTableInput,e_ApplicationType.EXCEL);
			if (dt == null)
				return ;

			// The first two entries are compared with the grid's row and column counts, and the
			// third is the cell text array.
			int sRow = (int)dt[0];			//start row
			int sCol = (int)dt[1];			//start col

			int nRow = gridTableInput.Rows.Count;
			int nCol = gridTableInput.Cols.Count;

			bool matchesPasteArea = (sRow == nRow) && (sCol == nCol);	//all cells are on this tab
			bool matchesPasteArea2 = (sRow == nRow-2) && (sCol == nCol-2);	//all cells are on this tab

			if (matchesPasteArea)
			{
				string[,] data = (string[,])dt[2];
				System.Text.StringBuilder sb = new System.Text.StringBuilder("");
				// Rebuilds the clipboard text from data row 2 and the first data column, tab after
				// each cell and a carriage return between rows, so it matches the smaller shape.
				for(int rIndex = 2; rIndex<sRow; rIndex++)
				{
					for(int cIndex = eventUtil.overrideColMin; cIndex<sCol; cIndex++)
					{
						sb.AppendFormat("{0}\t",data[rIndex,cIndex]);
					}
					if (rIndex!=sRow-1) sb.Append("\r");
				}
				Clipboard.SetDataObject(sb.ToString());
			}
			else if(!matchesPasteArea2) return;
			


			//otherwise
			gridTableInput.Row = 2;
			// In the user-selected layout the component columns are editable, so the paste starts
			// at column 0; in the other layouts it starts at the first data column.
			if (SelectBinaryDataCombo.Text.Equals(USERSELECTPAIRS))
			{
				gridTableInput.Col = 0;
			}
			else
			{
				gridTableInput.Col = 2;
			}

			// Sends a V key event to the shared key handler, which carries out the paste and
			// reports through isPasteOpValid.
			KeyEventArgs ctrlV = new KeyEventArgs(Keys.V);
			eventUtil._flex_keyDown(gridTableInput,ctrlV);
			if (!eventUtil.isPasteOpValid)
			{
				message = "The paste operation could not be completed because invalid data was encountered for the editable fields in the grid.  Special characters and String data cannot be pasted.";
				MessageBox.Show(message,"Grid Operation",
					MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}

		/// <summary>
		/// Folds the per-row error flags into boolError and clears isUomUnitChageEvent when no flag
		/// is set.
		/// </summary>
		private void handleAfterDataValidation()
		{
			//Check whether the user has entered invalid data in more than one column.
			//We are checking for the boolean value of boolTempError array. If any one value in the array
			//is set to true then the error flag is set.
			if(boolTempError!=null)
			{
				for(int temp=0; temp<boolTempError.Length;temp++)
				{
					if( boolTempError[temp]==true)
					{
						boolError= true;
						break;
					}
				}
			}
			//If Data entered is valid then reset the unit change flag.
			if(!boolError)
			{
				isUomUnitChageEvent = false;
			}
			else if(!isUomUnitChageEvent)
			{
				return;
			}
				}

				#region Grid events

		/// <summary>
		/// Rebuilds the grid on every combo change; overrideColMin drops to 0 for user-selected
		/// pairs so key and paste handling reach the component columns.
		/// </summary>
		private void SelectBinaryDataCombo_SelectedValueChanged(object sender, System.EventArgs e)
		{
			ClearGridDetails();
			//disable this button only if invalid selections happen
			btnPasteTable.Enabled = true;

			
			//clear the grid when the selction has changed to something else
			//get the selection string

			eventUtil.overrideColMin = 2;
			// Any text other than the two mode entries is taken as a component ID to pair against
			// all others.
			switch (SelectBinaryDataCombo.Text)
			{
				case ALLPAIRS:		//configure for all pairs
					ConfigureGridForAllBinaryPairs(sender);
					break;
				case USERSELECTPAIRS:
					eventUtil.overrideColMin = 0;
					ConfigureGridForUserSelectedBinaryPairs(sender);
					break;
				default:		//configure for one line for selected component pairing
					ConfigurGridForSpecificComponentsPairing(sender);
					break;
			}
			gridTableInput_AfterScroll(sender,null);
		}

		/// <summary>
		/// Runs after an edit in a header row or component column: stores the cell text as its tag,
		/// and once both component cells of the row are tagged, loads that pair's binary data into
		/// the row.
		/// </summary>
		private void SelectBinaryPairs(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
		{
			C1.Win.C1FlexGrid.RowColEventArgs rowCol = e as C1.Win.C1FlexGrid.RowColEventArgs;

			C1FlexGridCellStyle gridStyles = new C1FlexGridCellStyle(gridTableInput);

			int colNo = rowCol.Col;
			int rowNo = rowCol.Row;
			int noOfSelComps = compNames.Count;

			string libId = this.gridTableInput[rowNo,colNo].ToString();
			LMDataAccess lmDataAccess = LMDataAccess._instance;
			if (lmDataAccess == null)
			{
				lmDataAccess = OpenLib(Convert.ToInt32(writeAccess));
			}
			if (lmDataAccess == null)
			{
				//error
				return;
			}
			string[] propCombo = new string[1];
			string[] comps = new string[1];
			ArrayList temp = new ArrayList();
			object data;
			if(noOfSelComps > 1)
			{
				gridStyles.setTagData(rowNo,colNo,libId);
				object compi = gridStyles.getTagData(rowNo, 0);
				object compj = gridStyles.getTagData(rowNo, 1);
				if(compi != null && compj != null)
				{
					// The same component in both cells triggers a warning; loading stops there
					// unless isSelfAssocType allows a component paired with itself.
					if (compi.Equals(compj))
					{
						string err1 = "This component has already been selected as component '"
							+ (colNo == 1 ? "i" : "j") +"'.";
						string err2 = "Select a different component for component '"
							+ (colNo == 1 ? "j" : "i") +"'.";

						MessageBox.Show(err1 + "\n" + err2, "Duplicate Components", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);	
						if (!isSelfAssocType)
							return;
					}
					
					comps[0]= compj.ToString();
					lmDataAccess.getBinaryData(bankname,dbtype,compi.ToString(),comps, out data);
					temp.Add(data);
				short dataBankFormat=lmDataAccess.getDataBankFormat(dbtype,bankname);
				
				DataBankInfo dataBankInfo = lmDataAccess.getDataBankInfo(dbtype,dataBankFormat);
				//for 45150:
				if(!eventUtil.IsKeyDownEvent)
				{
					// The last flag marks PENELOUX data banks, compared without regard to case.
					BinaryBankUtil.setSingleRowDataInSummaryGrid(this.gridTableInput,gridStyles,
						temp ,dataBankInfo, dbtype.ToUpper().Equals("PENELOUX"), rowNo);
				}
				}

			}
		}

		/// <summary>
		/// Enter in the component text box acts like the add button.
		/// </summary>
		private void tableInputCompTxtBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.KeyCode == System.Windows.Forms.Keys.Return )
			{
				addCompBtn_Click(sender,e);
			}

		}

		/// <summary>
		/// Handles a finished cell edit. Component and header cells go to SelectBinaryPairs; a data
		/// cell whose row lacks component i or j is marked invalid; any other data cell is
		/// converted to internal units, validated, coloured, and saved if its value changed.
		/// </summary>
		public void gridTableInput_AfterEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
		{

			#region Component pair check
			C1.Win.C1FlexGrid.RowColEventArgs rowColEventArgs = e as C1.Win.C1FlexGrid.RowColEventArgs;
			int COL, ROW;
			COL = rowColEventArgs.Col;
			ROW = rowColEventArgs.Row;
			C1FlexGridCellStyle gridStyles = new C1FlexGridCellStyle(gridTableInput);
			if (COL < 2 || ROW < 2)
			{
				SelectBinaryPairs(sender, e);
			}
			else if (gridStyles.getTagData(ROW, 0) == null ||
				gridStyles.getTagData(ROW, 1) == null)
			{
				//if corresponding component i or j is not selected then set the border style to invalid
				gridStyles.setCellStyle(ROW,COL,2,colourList[2]);;
			}
			#endregion
			else
			{ 

				#region Changes for function validation

				// Allocated afresh on each call, so handleAfterDataValidation sees only the flag
				// for the row being edited.
				boolTempError = new bool[gridTableInput.Rows.Count-2];
				//=============================Shifted this code here to fix Item no 2 of CQ56357 ======
				try
				{
					object colFlags = null;
					string aDataBank = DBTYPE.ToString();
					string[] comps = new string[1];
					string compi = gridStyles.getTagData(ROW, 0).ToString();
					string compj = gridStyles.getTagData(ROW, 1).ToString();
					
					comps[0] = compj;
					
					//the present to model data is OEvalNodeData node itself
					dataValidn.CurrentNodeData = libraryNode;

					CellRange cr = gridTableInput.GetCellRange(rowColEventArgs.Row,rowColEventArgs.Col);

					object data = cr.Data;

					string[] colStyleDetails = (string[])gridStyles.getTagData(ROW,COL);

					#region Convert data to internal units
					string mppUnit, internalUnit;
					PureCompInfo pureCompInfo= PureCompInfo.getInstance();

					// Element 0 of the row-0 tag is the column name used to look up the mpp and
					// internal units; an empty mpp unit means the column is stored without
					// conversion.
					string colName = ((object[]) gridStyles.getTagData(0, COL))[0].ToString();
					pureCompInfo.getUOMInfo(colName, out mppUnit, out internalUnit);
					double mppVal = Double.NegativeInfinity;
					double preData = Double.NegativeInfinity;
					UOMServ uomServ = UOMServ.instance();
					string[] convData = new string[2];
					
					try
					{
						string eqnColName;
						if(mppUnit !="")
						{
							double intData = Convert.ToDouble(cr.Data);//comes in the internal unit , so convert invariably

							mppVal = intData;  //to set the max min of the mppdata
							try
							{
								if (colStyleDetails != null)
								{
									// The previous internal value from the cell tag is kept in
									// preData so an unchanged value can skip the save; text that
									// does not parse leaves it at negative infinity.
									if(!Double.TryParse(colStyleDetails[0], System.Globalization.NumberStyles.Any, null, out preData)) //changed only for CQ 56237
									{
										preData = Double.NegativeInfinity;
									}
								}
							}
							catch (Exception ex)
							{

								preData=Double.NegativeInfinity;
								Console.WriteLine(ex.Message);
							}

							// Converts from the unit recorded on row 1 to the internal unit; data
							// is replaced too, so validation and saving both work on the internal
							// value.
							data = mppVal = uomServ.convert(intData, mppUnit, gridStyles.getTagData(1,COL).ToString(),internalUnit);
							convData[0] = mppVal.ToString() ?? "";
						}
						else
							convData[0] = data.ToString();
					
						// For the column named by IsEqnUomGUIAttribExists, element 1 of the new
						// tag keeps the previous internal value.
						if(TDMAccess.DataBankInfo.IsEqnUomGUIAttribExists(aDataBank,out eqnColName) && 
							colName.Equals(eqnColName))
						{
							convData[1] = colStyleDetails[0];
						}

						gridStyles.setTagData(ROW,COL,convData);
					}
					catch (Exception convEx)
					{
						Console.WriteLine(convEx.Message);
						// An empty or non-numeric entry goes on to the checks below; a number that
						// could not be converted is not saved.
						if (mppVal != Double.NegativeInfinity)
						{
							gridStyles.setCellStyle(ROW,COL,2,colourList[2]);
							return;
						}
					}
					#endregion

					// Single edits show dialogs and stop on an error; the batch replay from a unit
					// change records the flag and colours the cell instead.
					if(!boolUomBatchProcess)
					{
						if(ROW > 1 && COL > 0)
						{
							#region Validations
							row = ROW; //for the method isErrorinGrid , even if the value of row is set by
							// minmax , the value comes back		
							col = COL;
							object[] colInfo = (object[])gridStyles.getTagData(0,COL);
							boolError = dataValidn.isErrorDataInGrid(DBTYPE.ToString(), 
								colInfo[0].ToString(),data.ToString(), out indexBreak, out message, COL, gridStyles);

							if (boolError)
							{
								if (mppUnit != "")
								{
									message = dataValidn.getCustomMessage(message, uomServ, mppUnit, internalUnit, gridStyles.getTagData(1,COL).ToString());
								}
								// On an error the cell is marked invalid and the method returns
								// before saving.
								MessageBox.Show(message, "ERROR" , MessageBoxButtons.OK, MessageBoxIcon.Error);
								gridStyles.setCellStyle(ROW,COL,2,colourList[2]);
								return;
							}
							else
							{
								//CQ55817 - Fix
								//SHOW THE MIN MAX MESSAGE TO THE USER
								//SAYING THAT THE DATA ENTERED IS OUT OF RANGE
								if( dataValidn.minMaxmessage.Trim().Length >0 )
								{
									MessageBox.Show(dataValidn.minMaxmessage, "Warning", 
										MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
								}
							}
						}
						#endregion
					}
					else
					{
						row = ROW;
						col = COL;
					
						#region Validations

						boolError = false;
						object[] colInfo = (object[])gridStyles.getTagData(0,col);
						boolError = dataValidn.isErrorDataInGrid(DBTYPE.ToString(),colInfo[0].ToString(), data.ToString(), out indexBreak, out message, col, gridStyles);

						// Data rows start at 2, so row 2 maps to flag 0.
						boolTempError[row - 2] = boolError;

						//the present to model data is OEvalNodeData node itself
						dataValidn.CurrentNodeData =libraryNode;
						handleAfterDataValidation();
						// Style index 2 marks both validation errors and a min/max warning;
						// otherwise the colour comes from the index returned by validation.
						if(boolTempError[row - 2] || //changes for CQ56237 , minmax message was passive
						   dataValidn.minMaxmessage.Trim().Length > 0) //boolError flags up all over the place
						{
							//set special color					
							gridStyles.setCellStyle(ROW,COL,2,colourList[2]);
						}
						else
						{
							gridStyles.setCellStyle(row,col,indexBreak,colourList[indexBreak]);
						}
					}
					#endregion
					boolError = false;
					message = null;

					#region Update backing store DB

					// Skips the save when the converted value is within 1e-20 of the previous one.
					// Columns without an mpp unit leave both at negative infinity, whose
					// difference is NaN, so both tests fail and such cells are always saved.
					if (mppVal >= preData && mppVal - preData < 1e-20 || 
						mppVal <= preData && preData - mppVal < 1e-20)
					{
						return;
					}

					#region Compiler fix for #57445 - HPQC No:122
					string _colName = colName;
					LMDataAccess lmDataAccess = null;
					if(lmDataAccess==null)
					{
						// The library is opened here without the write-access argument; if that
						// fails the user is told the file is write protected and nothing is saved.
						lmDataAccess = OpenLib();
					}
					if(lmDataAccess == null)
					{
						//error
						lmDataAccess = OpenLib();
						MessageBox.Show("This file is write protected. Please unlock it from the tree.");
						return;
					}
					#endregion

					object oldData;
					lmDataAccess.getBinaryData(bankname,DBTYPE.ToString(),compi,comps,out oldData);
					ArrayList al = (ArrayList)oldData;
					// No stored record for this pair, or an empty first list, means a new
					// combination, so an empty record is created before saveData writes into it.
					if (al == null ||((ArrayList)al[0]).Count == 0)
					{
						//this is a new combination, hence create the empty record
						lmDataAccess.createEmptyObject(libOpen,bankname,DBTYPE.ToString(),compi,compj);
					}
					BinaryBankUtil.saveData(libOpen,bankname,DBTYPE.ToString(), gridStyles, lmDataAccess, ROW,
						COL, compi, compj, data);

					//this method only happens when one specific cell is updated
					//and validations are not checked 
 					if (!boolUomBatchProcess)
						dataValidn.setBinaryColorCode(actualFileLocation,currentTab,bankname, DBTYPE.ToString(),compi,compj,
							gridTableInput,row,col,indexBreak,out colFlags, colourList);
					((TDMMainForm)this.HOST).DATAMODIFIED = true;
					// Releases the library after the save, the colour-code update and marking the
					// host form's data as modified.
					lmDataAccess.releaseLib();
					#endregion

				}
				catch (Exception ee)
				{
					// Any failure in the edit path is shown to the user as message, source and
					// stack trace in three dialogs.
					System.Windows.Forms.MessageBox.Show(ee.Message);
					System.Windows.Forms.MessageBox.Show(ee.Source);
					System.Windows.Forms.MessageBox.Show(ee.StackTrace);
				}
				#endregion

			}
		} 
		#endregion
		/// <summary>
		/// Disposes the designer component container when disposing managed resources, then lets
		/// the base control dispose.
		/// </summary>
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
		/// <summary>
		/// Designer-generated layout; besides placing controls, it wires the combo, buttons, text
		/// box KeyDown and the grid's AfterScroll and AfterEdit events to the handlers above.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TableInputBinaryParamDataCtl));
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.SelectBinaryDataCombo = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.btnPasteTable = new System.Windows.Forms.Button();
			this.btnCopyTable = new System.Windows.Forms.Button();
			this.gridTableInput = new C1.Win.C1FlexGrid.C1FlexGrid();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.configureBIPGridBtn = new System.Windows.Forms.Button();
			this.selectedCompsListview = new System.Windows.Forms.ListView();
			this.addCompBtn = new System.Windows.Forms.Button();
			this.compSelectBtn = new System.Windows.Forms.Button();
			this.tableInputCompTxtBox = new System.Windows.Forms.TextBox();
			this.groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gridTableInput)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.SelectBinaryDataCombo);
			this.groupBox2.Controls.Add(this.label1);
			this.groupBox2.Controls.Add(this.btnPasteTable);
			this.groupBox2.Controls.Add(this.btnCopyTable);
			this.groupBox2.Controls.Add(this.gridTableInput);
			this.groupBox2.Location = new System.Drawing.Point(15, 206);
			this.groupBox2.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.groupBox2.Size = new System.Drawing.Size(559, 426);
			this.groupBox2.TabIndex = 1;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Binary Data";
			// 
			// SelectBinaryDataCombo
			// 
			this.SelectBinaryDataCombo.FormattingEnabled = true;
			this.SelectBinaryDataCombo.Location = new System.Drawing.Point(153, 16);
			this.SelectBinaryDataCombo.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.SelectBinaryDataCombo.Name = "SelectBinaryDataCombo";
			this.SelectBinaryDataCombo.Size = new System.Drawing.Size(149, 24);
			this.SelectBinaryDataCombo.TabIndex = 9;
			this.SelectBinaryDataCombo.SelectedValueChanged += new System.EventHandler(this.SelectBinaryDataCombo_SelectedValueChanged);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(3, 20);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(144, 17);
			this.label1.TabIndex = 8;
			this.label1.Text = "Binary Data Selection";
			// 
			// btnPasteTable
			// 
			this.btnPasteTable.Location = new System.Drawing.Point(437, 11);
			this.btnPasteTable.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.btnPasteTable.Name = "btnPasteTable";
			this.btnPasteTable.Size = new System.Drawing.Size(115, 32);
			this.btnPasteTable.TabIndex = 7;
			this.btnPasteTable.Text = "Paste Table";
			this.btnPasteTable.UseVisualStyleBackColor = true;
			this.btnPasteTable.Click += new System.EventHandler(this.btnPasteTable_Click);
			// 
			// btnCopyTable
			// 
			this.btnCopyTable.Location = new System.Drawing.Point(321, 12);
			this.btnCopyTable.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.btnCopyTable.Name = "btnCopyTable";
			this.btnCopyTable.Size = new System.Drawing.Size(115, 32);
			this.btnCopyTable.TabIndex = 6;
			this.btnCopyTable.Text = "Copy Table";
			this.btnCopyTable.UseVisualStyleBackColor = true;
			this.btnCopyTable.Click += new System.EventHandler(this.btnCopyTable_Click);
			// 
			// gridTableInput
			// 
			this.gridTableInput.BackColor = System.Drawing.Color.White;
			this.gridTableInput.ColumnInfo = "0,0,0,0,0,85,Columns:";
			this.gridTableInput.ForeColor = System.Drawing.SystemColors.WindowText;
			this.gridTableInput.Location = new System.Drawing.Point(5, 47);
			this.gridTableInput.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.gridTableInput.Name = "gridTableInput";
			this.gridTableInput.Rows.Count = 0;
			this.gridTableInput.Rows.Fixed = 0;
			this.gridTableInput.Rows.MinSize = 18;
			this.gridTableInput.Size = new System.Drawing.Size(547, 373);
			this.gridTableInput.Styles = new C1.Win.C1FlexGrid.CellStyleCollection(resources.GetString("gridTableInput.Styles"));
			this.gridTableInput.TabIndex = 5;
			this.gridTableInput.AfterScroll += new C1.Win.C1FlexGrid.RangeEventHandler(this.gridTableInput_AfterScroll);
			this.gridTableInput.AfterEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.gridTableInput_AfterEdit);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.configureBIPGridBtn);
			this.groupBox1.Controls.Add(this.selectedCompsListview);
			this.groupBox1.Controls.Add(this.addCompBtn);
			this.groupBox1.Controls.Add(this.compSelectBtn);
			this.groupBox1.Controls.Add(this.tableInputCompTxtBox);
			this.groupBox1.Location = new System.Drawing.Point(15, 2);
			this.groupBox1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.groupBox1.Size = new System.Drawing.Size(559, 197);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Selected Components";
			// 
			// configureBIPGridBtn
			// 
			this.configureBIPGridBtn.Location = new System.Drawing.Point(336, 167);
			this.configureBIPGridBtn.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.configureBIPGridBtn.Name = "configureBIPGridBtn";
			this.configureBIPGridBtn.Size = new System.Drawing.Size(173, 23);
			this.configureBIPGridBtn.TabIndex = 4;
			this.configureBIPGridBtn.Text = "Enable BIP table";
			this.configureBIPGridBtn.UseVisualStyleBackColor = true;
			this.configureBIPGridBtn.Click += new System.EventHandler(this.configureBIPGridBtn_Click);
			// 
			// selectedCompsListview
			// 
			this.selectedCompsListview.HideSelection = false;
			this.selectedCompsListview.Location = new System.Drawing.Point(315, 21);
			this.selectedCompsListview.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.selectedCompsListview.Name = "selectedCompsListview";
			this.selectedCompsListview.Size = new System.Drawing.Size(216, 144);
			this.selectedCompsListview.TabIndex = 3;
			this.selectedCompsListview.UseCompatibleStateImageBehavior = false;
			// 
			// addCompBtn
			// 
			this.addCompBtn.Location = new System.Drawing.Point(229, 28);
			this.addCompBtn.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.addCompBtn.Name = "addCompBtn";
			this.addCompBtn.Size = new System.Drawing.Size(61, 22);
			this.addCompBtn.TabIndex = 2;
			this.addCompBtn.Text = ">>";
			this.addCompBtn.UseVisualStyleBackColor = true;
			this.addCompBtn.Click += new System.EventHandler(this.addCompBtn_Click);
			// 
			// compSelectBtn
			// 
			this.compSelectBtn.Location = new System.Drawing.Point(171, 28);
			this.compSelectBtn.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.compSelectBtn.Name = "compSelectBtn";
			this.compSelectBtn.Size = new System.Drawing.Size(35, 22);
			this.compSelectBtn.TabIndex = 1;
			this.compSelectBtn.Text = "...";
			this.compSelectBtn.UseVisualStyleBackColor = true;
			this.compSelectBtn.Click += new System.EventHandler(this.compSelectBtn_Click);
			// 
			// tableInputCompTxtBox
			// 
			this.tableInputCompTxtBox.Location = new System.Drawing.Point(16, 28);
			this.tableInputCompTxtBox.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.tableInputCompTxtBox.Name = "tableInputCompTxtBox";
			this.tableInputCompTxtBox.Size = new System.Drawing.Size(148, 22);
			this.tableInputCompTxtBox.TabIndex = 0;
			this.tableInputCompTxtBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tableInputCompTxtBox_KeyDown);
			// 
			// TableInputBinaryParamDataCtl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.Name = "TableInputBinaryParamDataCtl";
			this.Size = new System.Drawing.Size(589, 761);
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.gridTableInput)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);

		}

	}
}
