/*
 * Provides the handlers behind the component list view, the property grids and the unit pickers of
 * the main form. A context menu click on a selected component does one of three things: it runs
 * property synthesis through the prediction tool, it updates the component through a dialog, or it
 * deletes the component from the library. After a delete, the form's parallel checked-component
 * lists are kept aligned. Other handlers decide which grid cells can be edited and show tooltips
 * for list rows and grid cells. Unit-change handlers keep a value in internal units in a control's
 * Tag and convert it whenever the shown unit changes. The remaining handlers reload the list when
 * view options change and add or remove user property columns.
 */
using System;
using System.IO;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Globalization;
using Microsoft.Win32;
using TDMAccess;
using PVUOMLib;
using AxPVUOMLib;
using C1.Win.C1Input;
using C1.Win.C1FlexGrid;
using System.Drawing.Drawing2D;

namespace TDMCtlLib
{
	public partial class TDMMainForm : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Picks its action by looking for a menu caption in sender.ToString(): "Property
		/// Synthesis...", then "Update Component details...", and any other caption deletes the
		/// selected components. An exception that reaches the outer catch is only written to the
		/// console. The finally block always ends with a theming-enabled scope in themingScope.
		/// </summary>
		protected void ctxMenu_OnClick(object sender, EventArgs e)
		{
            try
            {
			if(sender.ToString().IndexOf("Property Synthesis...") != -1)
			{
                // Any current scope is disposed before theming is switched off for the synthesis,
                // so only one scope is held at a time.
                if (themingScope != null) { themingScope.Dispose(); themingScope = null; }
                themingScope = new EnableThemingInScope(false);
                // The parent stays disabled until the synthesis finishes. It is enabled again
                // either after the try/catch block or on the early return when the library cannot
                // be opened.
                this.Parent.Enabled = false;
                try
				{
					// If actualFileLocation contains no separator, LastIndexOfAny returns -1 and
					// Substring throws; the catch below then reports the failure.
					string tempLoc = actualFileLocation ;
					string tempDirForComp = "";

					// Keeps the directory part of actualFileLocation by cutting at the last
					// separator, '\\' or this machine's '/'.
					tempLoc = tempLoc.Substring(0,tempLoc.LastIndexOfAny(new char[] { '\\', '/' }));
					// Example: with actualFileLocation "C:\libs\a.lib" and LibName "L", the
					// working folder becomes "C:\libs\L".
					tempLoc = tempLoc +"\\" + libraryNode.LibName ;

					if(!System.IO.Directory.Exists(tempLoc))
					{
						System.IO.Directory.CreateDirectory(tempLoc) ;
					}

					// Each data bank gets its own subfolder, named by the list view's Tag, inside
					// the library folder.
					tempDirForComp = tempLoc + "\\" + listView1.Tag.ToString() ;		
					if(!System.IO.Directory.Exists(tempLoc + "\\"+ listView1.Tag.ToString()) )
					{
						System.IO.Directory.CreateDirectory(tempDirForComp) ;
					}		


					// Only the first selected item is synthesised; with no selection this indexer
					// throws and the catch below reports it.
					ListViewItem compItem = (ListViewItem ) listView1.SelectedItems[0] ;
					// The .cmp file is named after column 0 of the row; for a component "X" the
					// result is "...\X.cmp".
					string tempDirPath = tempDirForComp + "\\" + compItem.SubItems[0].Text + ".cmp" ;

                    // Gives "...\X_.xml". Replace changes every ".cmp" in the whole path, so a
                    // folder name containing ".cmp" is changed as well.
                    string xmlPath = tempDirPath.Replace(".cmp", "_.xml");

                    LMDataAccess logdata = LMDataAccess.instance();
                    if (logdata == null) logdata = OpenLib();
                    if (logdata == null)
                    {
                        MessageBox.Show("Unable to open Lib");
                        this.Parent.Enabled = true;
                        return;
                    }
                    // The component is exported by its alias (column 1) to "...\X_compData.xml"
                    // before the .cmp file is created or updated.
                    string tmpXMLFilePath = tempDirPath.Replace(".cmp", "_compData.xml");
                    logdata.ExportComponentToXML(listView1.Tag.ToString(), listView1.SelectedItems[0].SubItems[1].Text, tmpXMLFilePath);					

					// With no .cmp file yet, NewComp creates one. Any "X.xml" left beside it is
					// renamed to "X_.xml", which is the file the persist step below looks for.
					if(!File.Exists(tempDirPath))
					{
						PredictionToolAccess prediToolAcc = PredictionToolAccess.instance() ;
						//create cmp file 
						prediToolAcc.NewComp(tempDirPath ) ;
                        string tmpXmlFilePath = tempDirPath.Replace(".cmp", ".xml");
                        if (File.Exists(tmpXmlFilePath))
                        {
                            File.Move(tmpXmlFilePath, xmlPath);
                        }

                    }
                    else
					{
						//Backup the database content with temp name.
						string backuptempDirPath = tempDirForComp + "\\" + compItem.SubItems[0].Text + "_.cmp" ;
						// UpdateCOmp writes the refreshed component into the "X_.cmp" backup path.
						// The original is replaced only when that backup exists, so a failed
						// update leaves the old .cmp file untouched.
						PredictionToolAccess.instance().UpdateCOmp(tempDirPath,backuptempDirPath) ;	
						//Delete original cmp file.
						//Rename the temp to original name.
						try
						{
							if(File.Exists(backuptempDirPath))																		
							{
								File.Delete(tempDirPath) ;
								File.Move(backuptempDirPath, tempDirPath) ;
							}
						}
						catch(Exception )
						{
							MessageBox.Show(this,"Unable to update the property data.","Updation failed",MessageBoxButtons.OK,MessageBoxIcon.Error) ;
						}
					}

                    // The exported component data is removed whether or not the persist step below
                    // runs.
                    if (File.Exists(tmpXMLFilePath))
                    {
                        try
                        {
                            File.Delete(tmpXMLFilePath);
                        }
                        catch (Exception)
                        {
                            MessageBox.Show(this, "Unable to delete temporary data file '" + tmpXMLFilePath + "'.", "File deletion failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }	
                    }

					// Predicted data is persisted only when "X_.xml" exists. The prediction tool
					// singleton first receives the library, bank and alias it should tag the data
					// with.
					if(File.Exists(xmlPath))
					{
						PredictionToolAccess predToolAccess = PredictionToolAccess.instance() ;
						predToolAccess.REGLIBNAME = libraryNode.LibName ;
						predToolAccess.LIBPATH = libraryNode.Path ;
						predToolAccess.DATABANK = listView1.Tag.ToString() ;
						predToolAccess.COMPALIASNAME = listView1.SelectedItems[0].SubItems[1].Text ;
                        // On the temperature-dependent tab, pending edits are forced out through
                        // writeTDepData before the predicted data is persisted.
                        if (currentTab.Equals("TempDep"))
                        {
                            tDepChanged = true;
                            writeTDepData();
                        }
						PersistPredictedData(xmlPath) ;
					}
				}
                catch (System.Exception ex) 
				{
					System.Console.WriteLine(ex.Message);
					MessageBox.Show(this, "Unable to complete property synthesis: " + ex.Message, "Property Synthesis failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
                // Reached after success or after a caught failure, so the parent never stays
                // disabled past this point on those paths.
                this.Parent.Enabled = true;
                this.Parent.BringToFront();
			}
			else if(sender.ToString().IndexOf("Update Component details...") != -1)
			{
                // The dialog opens in UPDATE mode on the selected bank. It reads the component
                // from an XML file that is exported, by alias, into the TDM temp folder.
                UserCompDialog ucd = new UserCompDialog();
				ucd.BANKNAME = listView1.Tag.ToString() ;
				ucd.DBTYPE = "PURECOMP" ;

				ucd.LIBOPEN = this.Tag.ToString() ;
				ucd.LIBPRIM = primaryFile ;
				ucd.CurrentNodeData = libraryNode ;

				ucd.COMPONENTADDMODE = e_CompAddMode.UPDATE ;
										
				string tmpDir = TDMInstallInfo.GetInstance().TDM_TMP_FOLDER_PATH ;
				TDMAccess.FileAccess fileAcc = new TDMAccess.FileAccess() ;
				fileAcc.CreateDirectory(tmpDir) ;
				string strCompFile = tmpDir + "\\"+ listView1.SelectedItems[0].SubItems[1].Text + ".xml" ;

				LMDataAccess logData = LMDataAccess.instance() ;
				if(logData == null) logData = OpenLib() ;
				bool success = logData.ExportComponentToXML(listView1.Tag.ToString(),listView1.SelectedItems[0].SubItems[1].Text,strCompFile) ;


                ucd.COMPXMLFILEPATH = strCompFile;
				ucd.ShowDialog() ;
			
				// Only the OK path reads the dialog and commits the library's temporary file
				// changes. The cancel path just disposes the dialog.
				if(ucd.DialogResult == DialogResult.OK)
				{
					string name, aliasName, compId, expression, fileName;
					ucd.GetComponentDetails(out name, out aliasName, out compId, out expression, out fileName);
					// On the OK path, the dialog's details are read before disposing.
					ucd.Dispose() ;

                    TdmUtils utils = new TdmUtils();
                    utils.CommitTempLibFileChanges(libraryNode, logData);

                    listView1.BeginUpdate() ;
					// The same row is selected again so later code and the user keep working on
					// the updated item.
					int iIndex = listView1.SelectedIndices[0] ;
					listView1.SelectedItems.Clear() ;
					listView1.Items[iIndex].Selected = true ;

                    try
                    {
                        // The lookup uses the row's old name, because column 0 is only renamed at
                        // 193. The new expression goes into formulaFam when a family name is
                        // chosen and into formula otherwise.
                        int nIndex = compRefList.IndexOf(listView1.Items[iIndex].SubItems[0].Text);
                        if (nIndex > -1)
                        {
                            if (familyNamesCB.Text != "")
                                formulaFam[nIndex] = expression;
                            else
                                formula[nIndex] = expression;
                        }
                    }
                    catch (Exception exe)
                    {
                        Console.WriteLine(exe.Message);
                    }
                    listView1.Items[iIndex].SubItems[2].Text = expression;
					listView1.Items[iIndex].SubItems[0].Text = name;
                    // Unchecking and re-checking a checked row raises the check events again, so
                    // views built from checked items pick up the new name and formula.
                    if (listView1.Items[iIndex].Checked == true)
                    {
                        listView1.Items[iIndex].Checked = false;
                        listView1.Items[iIndex].Checked = true;
                    }
					listView1.EndUpdate() ;
				}
				else
					ucd.Dispose() ;
			}
			else
			{
                // Delete path: each selected component is deleted from the open library, and the
                // list is reloaded if any deletion succeeded.
                LMDataAccess logData = LMDataAccess.instance();
                if (logData == null) logData = OpenLib();
                if (logData == null)
                {
                    MessageBox.Show("Unable to open Lib");
                    return;
                }
                bool successfullDelete = false;
				listView1.BeginUpdate() ;
				ListView.SelectedListViewItemCollection selItems = listView1.SelectedItems ;
				int namesOnlyCheckedListPosition = -1 ;
                bool notDeleted = false;
                for (int i = 0; i < listView1.SelectedItems.Count; i++)
                {
                    ListViewItem item = listView1.SelectedItems[i];
					string strCompName = item.SubItems[0].Text;
					string strCompAlias = item.SubItems[1].Text;

                    // The bank tag is the same for every item. Pure-component banks delete with
                    // the type "PURECOMP", other unary bank types delete with their own tag, and
                    // any other type marks the item as not deleted.
                    string tagName = PURECOMPTAG.ToString().ToUpper();
                    bool isPureComp = tagName.StartsWith("PURECOMP");
                    if (isPureComp || dataValidn.IsUnaryBankType(tagName, LMDataAccess._instance))
                    {
						// Delete is called before the || so it runs for every item even after an
						// earlier success. successfullDelete becomes true if any item's Delete
						// returned true.
						successfullDelete = logData.Delete(listView1.Tag.ToString(), isPureComp ? "PURECOMP" : tagName, strCompAlias) || successfullDelete;
                        try
                        {
                            if (isPureComp)
                            {
                                string strLibraryName = listView1.Tag.ToString();
                                TdmUtils tdmCtl = new TdmUtils();
                                // For pure components, the cached "<name>.cmp" in the bank's
                                // folder under the library path (without its extension) is removed
                                // as well.
                                string localMasterFilePath = tdmCtl.GetLbFilePathWithNoExtn(libraryNode.Path);
                                TDMAccess.FileAccess fAccess = new TDMAccess.FileAccess();
                                if (fAccess.getInstance().FileExists(localMasterFilePath + "\\" + strLibraryName + "\\" + strCompName + ".cmp"))
                                {
                                    fAccess.getInstance().FileDelete(localMasterFilePath + "\\" + strLibraryName + "\\" + strCompName + ".cmp");
                                }
                            }
                            // After each delete, the temporary changes are committed and both
                            // library handles are released. The library is then reopened for
                            // writing, the original is copied back to the temp file, and the
                            // library is released and reopened again, so the next item works on a
                            // fresh writable handle.
                            TdmUtils utils = new TdmUtils();
                            utils.CommitTempLibFileChanges(libraryNode, logData);
                            if (logData != null)
                            {
                                logData.releaseLib();
                                logData.releaseMasterLib();
                            }
                            logData = OpenLibForWriting();
                            utils.CopyFileFromOrigToTemp(libraryNode, logData);
                            if (logData != null)
                            {
                                logData.releaseLib();
                                logData.releaseMasterLib();
                                logData = OpenLibForWriting();
                            }
                        }
						catch(Exception )
						{
							// A failure in the commit/reopen steps is only logged; the Delete
							// result above still counts toward reloading the list.
							Console.WriteLine("Deletion of  component("+strCompName+") failed.") ;
						}
					}
                    else
                    {
                        // Once any item of a non-deletable type is seen, notDeleted stays true.
                        // That skips the checked-list cleanup for later items and the selection
                        // refresh at 285.
                        notDeleted = true;
                    }

                    // The four checked lists are parallel and indexed by component name, so they
                    // are shortened together at the same position.
                    namesOnlyCheckedListPosition = this.namesOnlyCheckedList.IndexOf(strCompName);
                    if (!notDeleted)
                    {
                        if (namesOnlyCheckedListPosition > -1)
                        {
                            checkedComps.RemoveAt(namesOnlyCheckedListPosition);
                            componentCheckedType.RemoveAt(namesOnlyCheckedListPosition);
                            systemIdChecked.RemoveAt(namesOnlyCheckedListPosition);
                            namesOnlyCheckedList.RemoveAt(namesOnlyCheckedListPosition);
                        }
                    }
				}
				// The list reloads when any component's Delete result is true.
				if( successfullDelete ) 
				{
					loadList(false, 0) ;
				}
                if (!notDeleted)
                {
                    listView1.SelectedItems.Clear();
                    // Toggling the first checked row off and on re-raises the check events so
                    // dependent views refresh. With nothing checked, the first row is toggled on
                    // and off, and an empty list falls back to the uncheck-all handler.
                    if (listView1.CheckedIndices.Count > 0)
                    {
                        int nIndex = listView1.CheckedIndices[0];
                        listView1.Items[nIndex].Checked = false;
                        listView1.Items[nIndex].Checked = true;
                    }
                    else
                    {
                        if (listView1.Items.Count > 0)
                        {
                            listView1.Items[0].Checked = true;
                            listView1.Items[0].Checked = false;
                        }
                        else
                        {
                            btnUnCheckAll_Click(sender, e);
                        }
                    }
                }
                listView1.EndUpdate();
			}
            }
            catch (System.Exception ex)
			{
				Console.WriteLine(ex.StackTrace);
				Console.WriteLine(ex.TargetSite);
				Console.WriteLine(ex.Message);
			}
            finally
            {
                if (themingScope != null) { themingScope.Dispose(); themingScope = null; }
                themingScope = new EnableThemingInScope(true);
            }
		}

		/// <summary>
		/// Copies each row's name, alias (column 1) and formula (column 2) into the caller's arrays
		/// by row index. Each array must hold at least listView1.Items.Count elements.
		/// </summary>
		public void fillArrys(string[] compNamesArr, string[] aliasesArr, string[] formulaArr)
		{
			for(int i = 0; i < listView1.Items.Count; i++)
			{
				ListViewItem item = listView1.Items[i];
				compNamesArr[i] = item.Text;
				aliasesArr[i] = item.SubItems[1].Text;
				formulaArr[i] = item.SubItems[2].Text;
			}
		}

        public void freezeTabs(bool isFreeze) 
        {
            pureCompTab.Enabled = !isFreeze;
            pureDataBut.Enabled = !isFreeze;
        }

        /// <summary>
        /// Rebuilds the three parallel reference lists in the list view's current row order and
        /// drops entries whose name is no longer shown. Matched entries are removed as they are
        /// taken, so repeated names pair with successive entries. Example: compRefList [A,B,C] with
        /// rows [C,A] becomes [C,A], the ids and types follow the same order, and B is dropped.
        /// </summary>
        private void updateListViewTaggedData()
        {
            if (listView1 == null || listView1.Items.Count == 0)
                return;
            ArrayList tmpCompRefList = new ArrayList();
            ArrayList tmpCompIdRef = new ArrayList();
            ArrayList tmpLibTypeRef = new ArrayList();

            string compname;
            int index;

            for (int i = 0; i < listView1.Items.Count; i++)
            {
                compname = listView1.Items[i].Text.ToString();
                index = compRefList.IndexOf(compname);

                if (index != -1)
                {
                    tmpCompRefList.Add(compname);
                    tmpCompIdRef.Add(compIdRefList[index].ToString());
                    tmpLibTypeRef.Add(libRefTypeList[index].ToString());
                    
                    compRefList.RemoveAt(index);
                    compIdRefList.RemoveAt(index);
                    libRefTypeList.RemoveAt(index);                    
                }
            }
                compRefList = tmpCompRefList;
                compIdRefList = tmpCompIdRef;
                libRefTypeList = tmpLibTypeRef;
        }

		/// <summary>
		/// Reads the PROPERTY regression limits for the equation and applies them to the
		/// coefficient-count control. Both bounds start at 0, and each takes the reported value
		/// only when it is 1 or more; for example, min 0 and max 5 give a range of 0 to 5.
		/// </summary>
		private void HandleLogBasisMaxCoeffConstraints(long eqnNum, bool enable)
		{
			CalcOption calcOpt = new CalcOption() ;
			calcOpt.RegClass = "PROPERTY" ;
			calcOpt.Equation = (int) eqnNum ;
			int min,max ;
			bool isMaxCoeff  ;
			Hashtable minCoeffList ;		
			Hashtable maxCoeffList ;
			calcOpt.GetRegParams(out min, out max, out isMaxCoeff, out minCoeffList, out maxCoeffList) ;
			numCoefDisp.Minimum=0;
			numCoefDisp.Maximum=0;
			if (min < 1)	
				numCoefDisp.Minimum	= 0;
			else	
				numCoefDisp.Minimum = min ;

			if(max < 1)	
				numCoefDisp.Maximum = 0	;
			else	
				numCoefDisp.Maximum = max ;
			// The log basis box is usable only when the equation reports a maximum-coefficient
			// form and the caller allows it. When enabled and blank it defaults to its first item,
			// so Items must not be empty.
			logBasis.Enabled = isMaxCoeff && enable ;
			if(!logBasis.Enabled)
				logBasis.Text = "" ;
			else
			{
				if(logBasis.Text.Trim().Length == 0)
					logBasis.Text = logBasis.Items[0].ToString() ;
			}
		}

		/// <summary>
		/// Looks up the property's internal and display units, then converts inValue from the
		/// internal unit into outUnit through the shared UOM service.
		/// </summary>
		private double getConvertUomValue(string propName, double inValue, string outUnit)
		{
			UOMServ uomServ = UOMServ.instance();
			PureCompInfo compInfo = PureCompInfo.getInstance() ;		
			string internalUnit, displayUnit ;
			compInfo.getUOMInfo(propName, out internalUnit, out displayUnit) ;
			double uomVal = uomServ.convert(inValue, internalUnit , displayUnit, outUnit) ;
			return uomVal ;
		}

		/// <summary>
		/// Called when the User changes the temperature unit,the values of
		/// minimum temperature and the maximum temperature are converted into
		/// the correct value based on the unit chosen  
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">EventArgs e </param>
		private void tempUnt_SelectedValueChanged(object sender, System.EventArgs e)
		{
			// isTempUnitChanged stops tempUnitTextBox_TextChanged from rewriting Tag while VALUE
			// is set here. The validation and correlation-coefficient handlers are detached so
			// these writes do not trigger them.
			isTempUnitChanged = true ;
				minTVal.Validating -= new CancelEventHandler(minTVal_Validated);
				maxTVal.Validating -= new CancelEventHandler(minTVal_Validated);
				this.RemoveCorrCoeffEventHandler() ;
				if(!tempUnt.Text.Equals(""))
				{
					// Tag holds the temperature in internal units, so the new display value is
					// converted from Tag and not from the old text. The cast requires Tag to hold
					// a boxed double.
					minTVal.VALUE = getConvertUomValue("TC", (double)minTVal.Tag, tempUnt.Text.Trim())  ;
					maxTVal.VALUE = getConvertUomValue("TC", (double)maxTVal.Tag, tempUnt.Text.Trim())  ;
				}

                minTVal.Validating += new CancelEventHandler(minTVal_Validated);
                maxTVal.Validating += new CancelEventHandler(minTVal_Validated);
				this.AddCorrCoeffEventHandler() ;

            lblMaxUom.Text = this.tempUnt.Text.Trim();
            lblMinUom.Text = this.tempUnt.Text.Trim();
			isTempUnitChanged = false ;
		}

		/// <summary>
		/// Triggered when the the value of the minimum Temperature is changed.
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">EventArgs e</param>
		private void minTValTextBox_TextChanged(System.Object sender, System.EventArgs e)
		{
			// The control's name is passed as the sender string, and the shared handler uses it to
			// choose between minTVal and maxTVal.
			tempUnitTextBox_TextChanged("minTVal",e);
		}

		private void maxTValTextBox_TextChanged(System.Object sender, System.EventArgs e)
		{
			tempUnitTextBox_TextChanged("maxTVal",e);
		}

		private void tempUnitTextBox_TextChanged(object sender,System.EventArgs e)
		{

			// Skipped during a unit change, so a value produced by conversion is not converted
			// back into Tag.
			if(isTempUnitChanged) return ;//To too many conversions
			C1Float control ;
			if(sender.ToString().Equals("minTVal"))
			{
				control = minTVal ;
			}
			else
			{				
				control = maxTVal ;
			}

			UOMServ  uomService = UOMServ.instance() ;
			PureCompInfo compInfo = PureCompInfo.getInstance() ;		
			string internalUnit, displayUnit ;
			
			compInfo.getUOMInfo("TC", out internalUnit , out displayUnit) ;
			try
			{
					// The typed value, read in the temperature unit picked in tempUnt, is stored
					// in Tag through the UOM service; tempUnt_SelectedValueChanged later converts
					// from that Tag. Text that does not parse is logged, and Tag keeps its
					// previous value.
					double cellVal = double.Parse(control.VALUE.ToString(),NumberStyles.Any) ;
					control.Tag = (object ) uomService.convert(cellVal , internalUnit, tempUnt.Text, displayUnit) ;
			}
			catch(Exception exp)
			{
				Console.WriteLine(exp.Message) ;
			}
		}

		/// <summary>
		/// Moves every hosted control to its cell's new position and centres all columns. It runs
		/// after a scroll, a grid resize or a column resize.
		/// </summary>
		void updateGridCustomControl()
		{
			foreach(HostedControl hCtrl in hc)
			{
				hCtrl.UpdatePosition();
			}

			for(int colCount = 0; colCount < gridx.Cols.Count; colCount ++)
			{
				gridx.Cols[colCount].TextAlign = C1.Win.C1FlexGrid.TextAlignEnum.CenterCenter;
			}

		}

		private void _gridx_AfterScroll(object sender, C1.Win.C1FlexGrid.RangeEventArgs e)
		{
			updateGridCustomControl() ;
		}

		/// <summary>
		/// Decides per tab and bank type which cells can be edited. Rows 0 and 1 are blocked on
		/// every tab that checks rows, and an unknown tab allows the edit. For example, on the
		/// Basic tab a PURECOMP bank can edit only from column 4 on, and PENELOUX blocks columns 0
		/// and 2.
		/// </summary>
		private void gridx_BeforeEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
		{
			// Editing needs a nonzero write-access tag. A null tag, a zero tag, or an empty tag
			// cancels the edit; a non-numeric tag makes Convert.ToInt32 throw here.
			if(WRITEACCESSTAG == null || WRITEACCESSTAG.ToString() == "" || System.Convert.ToInt32(WRITEACCESSTAG) == 0)
			{
				e.Cancel = true;
				return ;
			}
			if(WRITEACCESSTAG.ToString() == "")
			{
				e.Cancel = true;
				return ;
			}

			if(e.Row < 1)
			{
				e.Cancel = true;
				return ;
			}
			switch(currentTab)
			{
				case "Basic":
					switch (PURECOMPTAG.ToString().ToUpper())
					{
						case "PURECOMP":
                            if (e.Row < 2 || e.Col < 4)
                                e.Cancel = true;
                            break;
                        case "ALPHA":
                            if (e.Row < 2 || e.Col < 3)
                                e.Cancel = true;
                            break;
                        case "COSTALD":
                            if (e.Row < 2 || e.Col < 1)
                                e.Cancel = true;
                            break;
                        case "PENELOUX":
                            if (e.Row < 2 || e.Col == 0 || e.Col == 2)
                                e.Cancel = true;
                            break;
                        default:
							if(e.Row < 2 || e.Col < 1)			
								e.Cancel = true ;
							break ;
					}
					break ;
				case "Fixed":
					if(e.Row < 2)
					{
						e.Cancel = true;
						return ;
					}
					if(e.Col < 1)			// Allow edit only in Value column
						e.Cancel = true ;

					break ;
				case "UNIFAC":
					e.Cancel = true ;
					break ;
				case "Data":
					if(e.Row < 2)
					{
						e.Cancel = true;
						return ;
					}
					if(e.Col < 1)			// Allow edit only in Value column
						e.Cancel = true ;

					break;
				case "Summary":
				case "Other":
					e.Cancel = true ;
					break ;
				default:
					break ;
			}
		}
        

        /// <summary>
        /// Finds the column under the mouse from the widths of columns 0 and 1, then shows that
        /// sub-item's text as the tip. toolTipDuration counts moves over items: the tip is set on
        /// counts 1 to 399, not on 400 to 402, and the count goes back to 0 after passing 402.
        /// Leaving the items also resets it.
        /// </summary>
        private void listView1_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {        
            Point mPoint;
            mPoint = listView1.PointToClient(Control.MousePosition);
            proTip.InitialDelay = 1000;

            ListViewItem item = listView1.GetItemAt(mPoint.X, mPoint.Y);
            int colcount = 0;
                if (mPoint.X > listView1.Columns[0].Width) colcount = 1;
                if (mPoint.X > listView1.Columns[0].Width + listView1.Columns[1].Width) colcount = 2;
            if (item == null)
                toolTipDuration = 0;
            else
            {
                string text = item.SubItems[colcount].Text;
                // No tip is set while chkComponents_CheckedChanged is reloading the list.
                if (isItemCheckHandled == false)
                {
                    toolTipDuration++;
                    if (toolTipDuration < 400)
                    {
                        proTip.SetToolTip(listView1, text);
                        listView1.Update();
                    }
                    if (toolTipDuration > 402) toolTipDuration = 0;
                }    
                
            }
        }

        void tdepDrop_EnabledChanged(object sender, EventArgs e)
        {
            Control myControl = (Control)sender;
            if (myControl.Enabled == true)
                myControl.BackColor = Color.White;
            else
                myControl.BackColor = Color.WhiteSmoke;
        }

        /// <summary>
        /// A library flagged as DIPPR only lets pure-component banks start a drag. The selected
        /// rows are packed as name, alias and formula, together with the bank type and source node,
        /// and dragged with the Move effect. The bank name and library location are left empty for
        /// DIPPR libraries.
        /// </summary>
        private void listView1_ItemDrag(object sender, System.Windows.Forms.ItemDragEventArgs e)
        {
            string tagName = PURECOMPTAG.ToString().ToUpper();            
            if (libraryNode.IsDipprFile) 
            {
                if (!tagName.StartsWith("PURECOMP") && !tagName.StartsWith("PURE COMP"))
                { 
                    return; 
                }
            }
            DragDropEventHandler dh = DragDropEventHandler.getInstance();

            dh.SOURCENODEDATA = libraryNode;
            componentInfoCollection res = new componentInfoCollection();
            if (!libraryNode.IsDipprFile)
            {
                res.strDbankName = listView1.Tag.ToString();
                res.strLibLocation = this.Tag.ToString();
            }
            res.strDbankType = PURECOMPTAG.ToString();
            res.compInfo = new componentInfo[listView1.SelectedItems.Count] ;
            for (int i = 0; i < listView1.SelectedItems.Count; i++)
            {
                res.compInfo[i] = new componentInfo();
                res.compInfo[i].aliasName = new string[]{listView1.SelectedItems[i].SubItems[1].Text};
                res.compInfo[i].componentName = listView1.SelectedItems[i].SubItems[0].Text;
                res.compInfo[i].formula = listView1.SelectedItems[i].SubItems[2].Text; 
            }
            proTip.SetToolTip(sender as Control, res.strLibLocation + "::" + res.strDbankName);
            ((ListView)sender).DoDragDrop(res, DragDropEffects.Move);
        }

        /// <summary>
        /// In the header row, the tip comes from element 1 of the cell's tag data. In columns 0 and
        /// 1 from row 2 on, under a header starting with "COMPONENT", the tip is the cell's own
        /// text. Anywhere else the tip is cleared.
        /// </summary>
        private void gridx_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                int row = this.gridx.MouseRow;
                int col = this.gridx.MouseCol;

                if (col > 0 && row == 0)// property 
                {
                    proTip.InitialDelay = 1000;
                    C1FlexGridCellStyle cellStyle = new C1FlexGridCellStyle(gridx);
                    object[] dataArr = (object[])cellStyle.getTagData(row, col);
                    if (dataArr != null)
                    {
                        string toolTipData = dataArr[1].ToString();
                        proTip.SetToolTip(gridx, toolTipData);
                        return;
                    }
                }
                if ((col == 0 || col == 1) && row >= 2)//component, formula data rows
                {
                    if (gridx[0, col] != null && gridx[0, col].ToString().ToUpper().StartsWith("COMPONENT"))
                    {
                        if (gridx[row, col] != null)
                        {
                            proTip.InitialDelay = 1000;
                            proTip.SetToolTip(gridx, gridx[row, col].ToString());
                            return;
                        }
                    }
                }
                proTip.SetToolTip(gridx, "");

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        private void gridx_Resize(object sender, System.EventArgs e)
        {
            updateGridCustomControl();
        }

        public void SetControlLocation(Point startLocation)
        {
            this.Location = startLocation;
        }

        /// <summary>
        /// lNBP.Tag holds the normal boiling point in internal units. UnitNBP is updated before the
        /// lVal check, so a value-only change (lVal 2) still records the unit but does not convert.
        /// A failed conversion shows the null-data text.
        /// </summary>
        private void axPVUOM1_UnitChanged(object sender, AxPVUOMLib._DPVUOMEvents_UnitChangedEvent e)
        {
            PureCompInfo pureTemp = PureCompInfo.getInstance();
            string dispUnitNBP = "", intUnitNBP = "";
            pureTemp.getUOMInfo("NBP", out intUnitNBP, out dispUnitNBP);

            UOMServ uomServ = UOMServ.instance();
            double ipValue;
            ipValue = Convert.ToDouble(lNBP.Tag.ToString());
            AxPVUOM opAxpvuom = (AxPVUOM)sender;
            UnitNBP = opAxpvuom.Unit;

            try
            {
                if (e.lVal == 2) //in case of only value change dont run the loop.
                    return;
                double val = uomServ.convert(Convert.ToDouble(ipValue),
                    intUnitNBP, dispUnitNBP,
                    UnitNBP);
                lNBP.Text = val.ToString();
            }
            catch (Exception exp)
            {
                lNBP.Text = TdmUtils.NULLDATA_STR ;
                Console.WriteLine(exp.Message);
            }
        }

        /// <summary>
        /// Called when label unit changed
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">_DPVUOMEvents_UnitChangedEvent e</param>
        private void formsLabel_UnitChanged(object sender, AxPVUOMLib._DPVUOMEvents_UnitChangedEvent e)
        {
            UOMServ uomService = UOMServ.instance();
            AxPVUOM pvuom = (AxPVUOM)sender;
            Label label = (Label)pvuom.Tag;

            try
            {
                if (e.lVal == 3 && pvuom.Tag != null)
                {
                    double val = Convert.ToDouble(uomService.convert(Convert.ToDouble(label.Tag), pvuom.UOMClass, "Internal", pvuom.Unit));
                    label.Text = Math.Round(val, 2).ToString();
                }
            }
            catch (Exception exp)
            {
                label.Text = TdmUtils.NULLDATA_STR ;
                Console.WriteLine(exp.Message);
            }
        }

        /// <summary>
        /// isItemCheckHandled is set during the reload and cleared in finally. dataModified is
        /// captured first (including tDepChanged) and written back, so the reload does not change
        /// the modified state. The Unifac view reloads its groups, and otherwise the component list
        /// reloads.
        /// </summary>
        private void chkComponents_CheckedChanged(object sender, System.EventArgs e)
        {
            try
            {
                isItemCheckHandled = true;
                bool dataModified = this.dataModified || this.tDepChanged;
                if (unifacGroupsView.Visible)
                {
                    unifacUserCtl.chkGroups = chkComponents.Checked;
                    unifacUserCtl.LoadList();
                }
                else
                {
                    loadList(false, currentFileAc);
                }
                this.dataModified = dataModified;
            }
            finally
            {
                isItemCheckHandled = false;
            }
        }

        /// <summary>
        /// Resets sorting and the temperature errors. If the checkbox is checked, unchecking it
        /// raises CheckedChanged, which reloads the list; otherwise the list is reloaded directly,
        /// so it loads once either way.
        /// </summary>
        public void clearCompViewOption(int currentFileAc)
        {
            this.currentFileAc = currentFileAc;
            errorProvider1.SetError(minTVal, "");
            errorProvider1.SetError(maxTVal, "");
            sort_column = "FULLNAME";
            listView1.Sorting = SortOrder.None;
            if (chkComponents.Checked)
                chkComponents.Checked = false;
            else 
                loadList(false, currentFileAc);
            enableViewOption(true);
            if (quickAddBinary1 != null)
            {
                this.quickAddBinary1.compibox.Text = "";
                this.quickAddBinary1.compjbox.Text = "";
                this.quickAddBinary1.GdataBut.Enabled = false;
            }
        }

        void UnifacCtl_DataModified(object sender, EventArgs e)
        {
            dataModified = true;
        }

        /// <summary>
        /// A library is treated as read-only when UserAccess is 2 and it has no password. In that
        /// case the four data tabs are removed from pureCompTab. Otherwise they are added back only
        /// for a PURECOMP bank, and Add puts each missing tab at the end in array order.
        /// </summary>
        public void enableViewOption(bool isEnable)
        {
            chkComponents.Enabled = isEnable;
            btnUnCheckAll.Enabled = isEnable;

            if (libraryNode != null)
            {
                bool disableTabsInROMode = libraryNode.UserAccess == 2 && libraryNode.Password.Length == 0;
                if (unifacUserCtl.Visible)
                    unifacUserCtl.Enabled = !disableTabsInROMode;
                else if (kijTab.Visible)
                    kijTab.Enabled = !disableTabsInROMode;
                else
                {
                    bool isPureBank = PURECOMPTAG.ToString().Equals("PURECOMP");
                    Control[] tabs = new Control[] { tabPage2, tabPage1, tabPage3, tabPage4 };
                    if (disableTabsInROMode)
                    {
                        for (int i = 0; i < tabs.Length; i++)
                        {
                            if (pureCompTab.Contains(tabs[i]))
                                pureCompTab.Controls.Remove(tabs[i]);
                        }
                    }
                    else
                    {
                        if (isPureBank)
                        {
                            for (int i = 0; i < tabs.Length; i++)
                            {
                                if (!pureCompTab.Contains(tabs[i]))
                                    pureCompTab.Controls.Add(tabs[i]);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same single-reload pattern as clearCompViewOption. isUncheckAll is true only during the
        /// reload, and the Unifac control's flag is cleared again right after its LoadList. The
        /// modified state is restored afterwards.
        /// </summary>
        private void btnUnCheckAll_Click(object sender, EventArgs e)
        {
            bool dataModified = this.dataModified || this.tDepChanged;
            this.isUncheckAll = true;
            if(chkComponents.Checked)
                chkComponents.Checked = false;
            else
            {
                if (unifacGroupsView.Visible)
                {
                    unifacUserCtl.uncheckallGroups = isUncheckAll;
                    unifacUserCtl.LoadList();
                    unifacUserCtl.uncheckallGroups = false;
                }
                else
                {
                    loadList(false, currentFileAc);
                }
            }
            this.dataModified = dataModified;
            this.isUncheckAll = false;
        }
        
        private void MTCheck_Click(object sender, System.EventArgs e)
        {
            if(MTCheck.Checked)
                loadList(false, currentFileAc);
            else
                loadList(false, currentFileAc);
        }

        private void gridx_AfterResizeColumn(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            updateGridCustomControl() ;
        }

        private void RestoreDefBtn_Click(object sender, System.EventArgs e)
        {
            componentTempDepProps(sender);
        }

        /// <summary>
        /// All menu items are hidden when any hosted unit control has focus or the cursor is on row
        /// 0 or 1. Otherwise every item is made visible. The same menu instance is attached in both
        /// cases.
        /// </summary>
        private void gridx_ContextMenu_Popup(object sender, EventArgs e)
        {
            Type t = typeof(AxPVUOM);
            System.Reflection.PropertyInfo[] pinfo = t.GetProperties();
            bool isHostedControlHasFocus = false;
            for (int i = 0; i < hc.Count; i++)
            {
                AxPVUOM lt = (AxPVUOM)((HostedControl)hc[i])._ctl;
                try
                {
                    isHostedControlHasFocus = lt.Focused;
                    if (isHostedControlHasFocus)
                        break;
                }
                catch (Exception e1)
                {
                    Console.WriteLine(e1.Message);	
                }
            }
            if (!isHostedControlHasFocus && gridx.CursorCell.r1 > 1)
            {
                System.Drawing.Rectangle rect = grid1.GetCellRect(gridx.CursorCell.r1, gridx.CursorCell.c1);
                gridx.ContextMenu = tmpCtxMenu;
                Point mPt = new Point(rect.X, rect.Y);
                try
                {
                    if (gridx.ContextMenu != null)
                    {
                        for (int tmp = 0; tmp < gridx.ContextMenu.MenuItems.Count; tmp++)
                        {
                            gridx.ContextMenu.MenuItems[tmp].Visible = true;
                        }
                    }
                }

                catch (Exception excep)
                {
                    Console.WriteLine(excep.StackTrace + "\n\n" + excep.InnerException);
                }
            }
            else
            {
                gridx.ContextMenu = tmpCtxMenu;
                if (gridx.ContextMenu != null)
                {
                    for (int tmp = 0; tmp < gridx.ContextMenu.MenuItems.Count; tmp++)
                    {
                        gridx.ContextMenu.MenuItems[tmp].Visible = false;
                    }
                }
            }
            gridx.Update(); 
        }

        /// <summary>
        /// A right click on the header row selects that column and attaches the user-property menu;
        /// any other press attaches the default menu.
        /// </summary>
        private void gridOth_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (gridOth.MouseRow == 0 && e.Button == MouseButtons.Right)
            {
                gridOth.Select(gridOth.MouseRow, gridOth.MouseCol);
                gridOth.ContextMenu = userPropCtxMenu;
            }
            else
            {
                gridOth.ContextMenu = tmpCtxMenu;
            }
        }

        /// <summary>
        /// Grid column 0 is not a property, so selected column c1 maps to userPropList index c1-1.
        /// Delete removes that property. Any other caption looks up its PropertyInfo by the
        /// caption's hash code, refuses duplicates, and inserts it at c1-1 (at least 0; column 3
        /// inserts at 2). Both paths then redraw the Other grid through handleFixedProps.
        /// </summary>
        protected void userPropMenu_OnClick(object sender, EventArgs e)
        {
            MenuItem menuItem = sender as MenuItem;
            if (menuItem.Text == "Delete")
            {
                if (gridOth.Selection.c1 > 0)
                {
                    userPropList.RemoveAt(gridOth.Selection.c1 - 1);
                    AllPureCompData data = new AllPureCompData();
                    Type t = typeof(AllPureCompData);
                    handleFixedProps(TDMAccess.PureComponentData.PureCompDataType.OTHER, data, t);
                }
            }
            else
            {
                System.Reflection.PropertyInfo pinfo = userPropTable[menuItem.Text.GetHashCode()] as System.Reflection.PropertyInfo;
                if (userPropList.IndexOf(pinfo) != -1)
                {
                    MessageBox.Show("Attempt to add duplicate entry: " + menuItem.Text + ", is already in the display list");
                    return;
                }
                int index = gridOth.Selection.c1-1;
                if (index < 0)
                    index = 0;
                userPropList.Insert(index, pinfo);
                AllPureCompData data = new AllPureCompData();
                Type t = typeof(AllPureCompData);
                handleFixedProps(TDMAccess.PureComponentData.PureCompDataType.OTHER, data, t);
            }
        }
    }
}
