/*
 * Backs a grid-based component editor: it maps the active tab and component tag to a
 * pure-component data class, validates temperature-dependent correlation cells, rebuilds the
 * component list when a family is chosen, and writes an edited grid column back to the library.
 * Saving starts at saveColumnData, which passes Data-tab or PENELOUX columns to
 * saveBinaryColumnData and otherwise opens the library, reads the stored object per row, sets one
 * property from the cell's tag string and stores it again. Grid rows 0 and 1 are headers, so grid
 * row j lines up with entry j-2 of boolTempError and of checkedComps. Library handles come from
 * the LMDataAccess static instance once tryOpenLibFile succeeds.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using TDMAccess;
//using namespaces of c1
using C1.Win.C1FlexGrid;

namespace TDMCtlLib
{
	public partial class TDMMainForm : System.Windows.Forms.UserControl
	{
		//function used to get the display pure component type
		private void getDisplayPureCompDataType(out Type t, out PureComponentData.PureCompDataType aType, out object tempObj)
		{
			// The outputs start as null and zero, so a tab that matches no branch gives callers a
			// null type and a zero enum value.
			t = null;
			tempObj = null;
			aType = (PureComponentData.PureCompDataType)0;
			// currentTab is checked first; after that the label text is searched in the order
			// Critical, Molecular, Energy, Misc, Basic, so a label containing two of these words
			// maps to the earlier one.
			string tabName = fixedPropLabel.Text;
			if (currentTab == "Basic")
			{
				// The tag is compared as an exact string; any tag other than COSTALD, ALPHA or
				// RACKETT falls through to BasicCompData.
				if (PURECOMPTAG.ToString() == "COSTALD")
				{
					tempObj = new CostaldCompData();
					t = typeof(CostaldCompData);
					aType = PureComponentData.PureCompDataType.COSTALD;
				}
				else if (PURECOMPTAG.ToString() == "ALPHA")
				{
					tempObj = new AlphaCompData();
					t = typeof(AlphaCompData);
					aType = PureComponentData.PureCompDataType.ALPHACOMPLIA;
				}
				else if (PURECOMPTAG.ToString() == "RACKETT")
				{
					tempObj = new RackettCompData();
					t = typeof(RackettCompData);
					aType = PureComponentData.PureCompDataType.RACKETTTMD;
				}
				else
				{
					tempObj = new BasicCompData();
					t = typeof(BasicCompData);
					aType = PureComponentData.PureCompDataType.BASIC;
				}
			}
			else if (currentTab == "Other")
			{
				// The Other tab and a label containing Misc both map to OtherPropCompData with
				// OTHERPROPRIETARY.
				tempObj = new OtherPropCompData();
				t = typeof(OtherPropCompData);
				aType = PureComponentData.PureCompDataType.OTHERPROPRIETARY;
			}
			else if (tabName.IndexOf("Critical") != -1)
			{
				tempObj = new CriticalCompData();
				t = typeof(CriticalCompData);
				aType = PureComponentData.PureCompDataType.CRITICALS;
			}
			else if (tabName.IndexOf("Molecular") != -1)
			{
				tempObj = new MolConstCompData();
				t = typeof(MolConstCompData);
				aType = PureComponentData.PureCompDataType.MOLECULAR;
			}
			else if (tabName.IndexOf("Energy") != -1)
			{
				tempObj = new HeatFormnCompData();
				t = typeof(HeatFormnCompData);
				aType = PureComponentData.PureCompDataType.ENERGY;
			}
			else if (tabName.IndexOf("Misc") != -1)
			{
				tempObj = new OtherPropCompData();
				t = typeof(OtherPropCompData);
				aType = PureComponentData.PureCompDataType.OTHERPROPRIETARY;
			}
			else if (tabName.IndexOf("Basic") != -1)
			{
				tempObj = new FixedCompData();
				t = typeof(FixedCompData);
				aType = PureComponentData.PureCompDataType.FIXED;
			}
		}

		/// <summary>
		/// Validates the cell at the row and col fields, not at parameters, so those fields must be
		/// set first; the column header in row 0 picks the rule. tempBool true means the value is
		/// rejected, tempMessage holds the text to show, and index is 2 for an error, 3 for no
		/// match, or the range slot for MINTEMP and MAXTEMP.
		/// </summary>
		private void validateTempDepData(out bool tempBool, out string tempMessage, out int index)
		{
			tempBool = false;
			tempMessage = "Please enter valid data";
			index = 3;
			string colName = ((C1.Win.C1FlexGrid.C1FlexGridBase)gridx)[0, col].ToString();
			string value = ((C1.Win.C1FlexGrid.C1FlexGridBase)gridx)[row, col].ToString();
			// Any parse failure, including text that is not numeric or overflows int, lands in the
			// catch and is reported as an error with index 2.
			try
			{
				switch (colName.ToUpper())
				{
					// The text None is accepted without parsing; otherwise 0 through 48 inclusive
					// pass, so 49 or -1 is rejected.
					case "EQNNUM":
						//checks whether the tempdep corr noo is between 0 and 48
						if (!value.Equals("None"))
						{
							int no = int.Parse(value, System.Globalization.NumberStyles.Any);
							if ((no < 0) || (no > 48))
							{
								tempBool = true;
								tempMessage = "Please enter equation number between 1 and 48";
								index = 2;
							}
						}
						break;
					case "TEMPUNIT":
						//checks for temperature unit
						int noo = int.Parse(value, System.Globalization.NumberStyles.Any);
						// Only the four codes 10 to 13 pass; for example 14 is rejected.
						if ((noo != 12) && (noo != 10) && (noo != 11) && (noo != 13)) // K=10, R=12, C=11, F=13
						{
							tempBool = true;
							tempMessage = "Please enter valid temperature unit :K = 10, R= 12, C= 11, F= 13 ";
							index = 2;
						}
						break;
					case "PROPUNIT":
						//checks for valis uom unit for the selected uom category
						int noPropUnit = int.Parse(value, System.Globalization.NumberStyles.Any);
						// Whether a unit code is valid depends on the tempDepCorr field; the
						// lookup answering None marks it invalid.
						if (TdmUtils.getPropertyUnit(tempDepCorr, noPropUnit) == "None")
						{
							tempBool = true;
							tempMessage = "Please enter valid property unit";
							index = 2;
						}
						break;
					case "LOGBASIS":
						//checks for validity of log basis values
						int temp = int.Parse(value, System.Globalization.NumberStyles.Any);
						// Only 1 and 2 pass.
						if (temp > 2 || temp < 1)
						{
							tempBool = true;
							tempMessage = "Please enter valid log basis : LN=1, LOG=2";
							index = 2;
						}
						break;
					case "MOLEWTBASIS":
						temp = int.Parse(value, System.Globalization.NumberStyles.Any);
						// Accepts 0, 1 and 2.
						if (temp > 2 || temp < 0)
						{
							tempBool = true;
							tempMessage = "Please enter valid molw wt basis : NONE=0, M=1, WT=2";
							index = 2;
						}
						break;
					case "NUMCOEFFS":
						//checks for range of number of properties
						temp = int.Parse(value, System.Globalization.NumberStyles.Any);
						// Accepts 0 through 10 inclusive; 11 is rejected.
						if (temp > 10 || temp < 0)
						{
							tempBool = true;
							tempMessage = "Please enter number of coefficients less than 11";
							index = 2;
						}
						break;
					case "MINTEMP":
					case "MAXTEMP":
						//checks for min and maz temperature values
						double tempVal = double.Parse(value, System.Globalization.NumberStyles.Any);
						// Both temperature limits are checked against the ranges registered under
						// NBP.
						object obj = dataValidn.getPropertyInfo("NBP");
						PropertyInfo prop = obj as PropertyInfo;
						// With no property info the method returns the defaults: tempBool false
						// and index 3.
						if (prop == null)
							return;
						object errorRange = prop.errorRange;
						object validRange = prop.validRange;
						object warningRange = prop.warningRange;
						// Ranges are added in the order valid, warning, error so that the loop
						// counter equals the severity slot; a later match overwrites an earlier
						// one, so a value lying in both a valid and an error range ends with index
						// 2.
						ArrayList rangeList = new ArrayList();
						rangeList.Add(validRange);
						rangeList.Add(warningRange);
						rangeList.Add(errorRange);
						index = 3;
						for (int i = 0; i < 3; i++)
						{
							if (rangeList[i] == null)
								continue;
							// Each range is an n by 2 array of low and high bounds, so Length/2 is
							// the number of pairs; a double[2,2] has Length 4 and holds 2 pairs.
							// Bounds are inclusive.
							double[,] rVal = (double[,])rangeList[i];
							for (int j = 0; j < ((rVal.Length) / 2); j++)
							{
								if (tempVal >= rVal[j, 0] && tempVal <= rVal[j, 1])
								{
									// The NBP message goes into the message field, not into
									// tempMessage.
									message = dataValidn.getMessageInfo("NBP");
									index = i;
								}
							}
						}
						// Only a hit in the error range sets tempBool; a warning hit leaves
						// tempBool false but returns index 1.
						if (index == 2)
						{
							tempBool = true;
							tempMessage = "Please enter number of coefficients less than 11";
						}
						break;
				}
			}
			catch (Exception ex)
			{
				tempBool = true;
				tempMessage = "Please enter valid data";
				index = 2;
				// The exception text goes only to the console; the user sees the generic message.
				Console.WriteLine(ex.Message);
			}
		}
		#region check marking code for Component List selection
		//read the listView Tags and set appropriate ForeColours
		private void setBorderColorToComponentView()
		{
			// Tags are refreshed first because libRefTypeList must line up index for index with
			// listView1 items: SYSTEM items turn green, LOCAL black and any other type purple.
			this.updateListViewTaggedData();
			for (int index = 0; index < libRefTypeList.Count; index++)
			{
				if (libRefTypeList[index].ToString().Equals("SYSTEM"))
					this.listView1.Items[index].ForeColor = System.Drawing.Color.Green;
				else if (libRefTypeList[index].ToString().Equals("LOCAL"))
					this.listView1.Items[index].ForeColor = System.Drawing.Color.Black;
				else
					this.listView1.Items[index].ForeColor = System.Drawing.Color.Purple;
			}
		}

		//get indices of all checked items that is read from file (CMP or lib)
		//system components that are checked are no considered as lib modification is required
		private ArrayList getUserCheckedCompIndices()
		{
			// Collects every position of LOCAL in componentCheckedType by restarting IndexOf one
			// past the last hit; for SYSTEM, LOCAL, LOCAL the result is 1 and 2, and an empty list
			// gives an empty result.
			ArrayList tempArr1 = new ArrayList();
			int pos = this.componentCheckedType.IndexOf("LOCAL");
			while (pos != -1)
			{
				tempArr1.Add(pos);
				pos = this.componentCheckedType.IndexOf("LOCAL", pos + 1);
			}
			return tempArr1;
		}
		#endregion
		#region familyName selected
		/// <summary>
		/// Rebuilds the component list for the chosen family: it keeps only the names found in the
		/// family's CMP data, refills the parallel reference lists and family arrays, restores the
		/// earlier selection and checks, then clears the filter boxes.
		/// </summary>
		private void familyNamesCB_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			try
			{
				// The flag stays set for the whole rebuild and is cleared in the finally block
				// even when an exception escapes.
				this.isItemCheckHandled = true;
				ArrayList binaryCompsIndex = new ArrayList();
				ArrayList binaryCompsDetail = new ArrayList();
				ArrayList systemCompsIndex = new ArrayList();
				ArrayList systemCompsDetail = new ArrayList();

				ArrayList familyNames = new ArrayList();
				ArrayList alias1 = new ArrayList();
				ArrayList formula1 = new ArrayList();

				// Only non-DIPPR libraries load a CMP file, named by the aliasList entry at the
				// selected family index, into the four lists; for DIPPR libraries those lists stay
				// empty.
				if (!(libraryNode.IsDipprFile))
				{
					string filePath = TDMInstallInfo.GetInstance().CMPDIRECTORYPATH + "\\";

					string name = (string)aliasList[familyNamesCB.SelectedIndex];
					this.serv.LoadCMPFile(filePath + name, binaryCompsIndex, binaryCompsDetail, systemCompsIndex, systemCompsDetail);
				}
				// The selected component's name is kept so that the same component can be selected
				// again after the rebuild.
				string oldComp = "";
				if (currentSel != null)
					oldComp = currentSel.SubItems[0].Text;
				// The sorter and the sort order are removed so that list positions stay aligned with
				// compRefList, libRefTypeList and compIdRefList, which are filled in the same order.
				listView1.ListViewItemSorter = null;
				listView1.Sorting = SortOrder.None;
				// nameList only drives the loop; the row text uses compNames, alias and formula at
				// the same index, so all of them must be parallel and at least as long as
				// nameList.
				string[] nameList = libraryNode.IsDipprFile ? compNames : alias;
				listView1.Items.Clear();
				compRefList.Clear();
				libRefTypeList.Clear();
				compIdRefList.Clear();
				listView1.View = View.Details;
				for (int i = 0; i < nameList.Length; i++)
				{
					bool isPresent = false;//checks for system list or the lib list
					if (!(libraryNode.IsDipprFile))
					{
						for (int j = 0; j < binaryCompsDetail.Count; j++)
						{
							// Names are matched case-insensitively by a linear scan of the loaded
							// detail list.
							if (nameList[i].ToLower() == binaryCompsDetail[j].ToString().ToLower())
							{
								isPresent = true;
								break;
							}
						}
					}
					else
					{
						// In the DIPPR branch names are matched against binaryCompsIndex instead
						// of binaryCompsDetail.
						for (int j = 0; j < binaryCompsIndex.Count; j++)
						{
							if (nameList[i].ToLower() == binaryCompsIndex[j].ToString().ToLower())
							{
								isPresent = true;
								break;
							}
						}
					}
					if (!isPresent)
						continue;
					// Each kept component is added to the list view and, at the same position, to
					// compRefList, libRefTypeList and compIdRefList, which keeps the colouring and
					// selection code aligned.
					string[] tempStr2 = { compNames[i], alias[i], formula[i] };
					this.listView1.Items.Add(new ListViewItem(tempStr2));
					compRefList.Add(compNames[i]);
					libRefTypeList.Add(componentType[i]);//componentType is the original data from system or lib
					compIdRefList.Add(systemCompId[i]);
					familyNames.Add(compNames[i]);
					alias1.Add(alias[i]);
					formula1.Add(formula[i]);
				}
				// The family arrays are sized to the number of matches and filled from the lists
				// built above, with types and ids stored as strings.
				this.compNamesFam = new string[familyNames.Count];
				this.aliasFam = new string[familyNames.Count];
				this.formulaFam = new string[familyNames.Count];
				componentTypeFam = new ArrayList();
				systemCompIdFam = new ArrayList();
				for (int i = 0; i < familyNames.Count; i++)
				{
					this.compNamesFam[i] = (string)familyNames[i];
					this.aliasFam[i] = (string)alias1[i];
					this.formulaFam[i] = (string)formula1[i];
					this.componentTypeFam.Add(libRefTypeList[i].ToString());
					this.systemCompIdFam.Add(compIdRefList[i].ToString());
				}
				setBorderColorToComponentView();

				//set the selectedItem if the same familyName is selected
				this.compSelectIndex = compRefList.IndexOf(oldComp);
				if (this.compSelectIndex != -1)
					this.listView1.Items[this.compSelectIndex].Selected = true;
				// Entries appended to checkedComps while items are re-checked are counted and
				// removed again from it and from the three parallel checked lists, so those four
				// lists must grow in step. Items are matched on their first-column text.
				int beginCount = checkedComps.Count;
				for (int i = 0; i < checkedComps.Count; i++)
				{
					for (int j = 0; j < this.listView1.Items.Count; j++)
					{
						if (this.listView1.Items[j].Text == ((ListViewItem)checkedComps[i]).Text)
						{
							this.listView1.Items[j].Checked = true;
							break;
						}
					}
				}
				int addedCount = checkedComps.Count - beginCount;
				checkedComps.RemoveRange(beginCount, addedCount);
				namesOnlyCheckedList.RemoveRange(beginCount, addedCount);
				componentCheckedType.RemoveRange(beginCount, addedCount);
				systemIdChecked.RemoveRange(beginCount, addedCount);
				CheckState firstCheckState = System.Windows.Forms.CheckState.Unchecked;
				// An empty list leaves the selection untouched.
				if (listView1.Items.Count == 0)
				{
				}
				else
				{
					// With no earlier selection the first item becomes current, and currentScope
					// takes its library type.
					if (currentSel == null)
					{
						this.listView1.Items[0].Selected = true;
						currentSel = this.listView1.Items[0];
						this.currentScope = libRefTypeList[0].ToString();
					}
					if (this.listView1.Items[0].Checked)
						firstCheckState = System.Windows.Forms.CheckState.Checked;
					ItemCheckEventArgs tempItemCheck =
							new ItemCheckEventArgs(0, firstCheckState, firstCheckState);
				}
				listView1.Select();
				// The filter text lists are cleared once the list has been rebuilt.
				this.compFilt.Clear();
				this.aliasFilt.Clear();
				this.formuFilt.Clear();
			}
			finally
			{
				this.isItemCheckHandled = false;
			}
		}

		#endregion
		/// <summary>
		/// Any true entry in boolTempError sets boolError; this method only sets boolError and
		/// never clears it. With no error the UOM-change flag is cleared, which makes
		/// saveColumnData return at once until the flag is set again.
		/// </summary>
		private void handleAfterDataValidation()
		{
			if (boolTempError != null)
				for (int i = 0; i < this.boolTempError.Length; i++)
					if (this.boolTempError[i])
					{
						this.boolError = true;
						break;
					}
			if (!this.boolError)
			{
				isUomUnitChageEvent = false;
			}
			else
			{
				if (isUomUnitChageEvent == false)
					return;
			}
		}

		
		/// <summary>
		/// Opens the library in this control's Tag for writing, passing 1 as the last argument,
		/// with the tree node's password and access level, or an empty password and access 0 when
		/// there is no node. A locked node, or any failure, is shown in a message box and the
		/// result is null.
		/// </summary>
		private TDMAccess.LMDataAccess OpenLibForWriting()
		{
			LMDataAccess oLMDataAccess = null;
			try
			{

				string password = "";
				int UserAccess = 0;
				if (libraryNode != null)
				{
					password = libraryNode.Password;
					UserAccess = libraryNode.UserAccess;
					if (libraryNode.Locked == true)
					{
						throw new Exception("This lib is write protected. Unlock the Lib from the tree");
					}
				}

				LMDataAccess.tryOpenLibFile(this.Tag.ToString(), password, UserAccess, 1);
				oLMDataAccess = TDMAccess.LMDataAccess.instance();
			}
			catch (System.Exception ex)
			{
				MessageBox.Show("DataAcess Exception: Cannot Open Lib for writing. \n" + ex.Message);
			}
			return oLMDataAccess;
		}
		/// <summary>
		/// Like OpenLibForWriting, but the write mode comes from WRITEACCESSTAG and is forced to 0
		/// when the node's UserAccess is 1; a failed conversion of the tag is caught as well.
		/// </summary>
		private TDMAccess.LMDataAccess OpenLib()
		{
			LMDataAccess oLMDataAccess = null;
			try
			{

				string password = "";
				int UserAccess = 0;
			    int iwriteAccess = Convert.ToInt32(WRITEACCESSTAG);

				if (libraryNode != null)
				{
					password = libraryNode.Password;
					UserAccess = libraryNode.UserAccess;
					if (libraryNode.UserAccess == 1)
					{
						iwriteAccess = 0;
					}
				}

				LMDataAccess.tryOpenLibFile(this.Tag.ToString(), password, UserAccess, iwriteAccess);
				oLMDataAccess = TDMAccess.LMDataAccess.instance();
			}
			catch (System.Exception ex)
			{
				MessageBox.Show("DataAcess Exception: Cannot Open Lib" + ex.Message);
			}
			return oLMDataAccess;
		}
		/// <summary>
		/// Saves one column of a binary or unary bank: each valid grid row is mapped to a checked
		/// component, saved through BinaryBankUtil and recoloured, and the library is released at
		/// the end.
		/// </summary>
		public void saveBinaryColumnData(int curCol)
		{
			dataModified = true;
			this.columnSaved = curCol;
			TDMAccess.LMDataAccess oLMDataAccess = null;

			// The handle starts as null, so an open for writing is always attempted; if it fails,
			// a second try is made, released if it succeeds, and the edit is marked unmodified.
			if (oLMDataAccess == null)
			{
				oLMDataAccess = OpenLibForWriting();
			}
			if (oLMDataAccess == null)
			{
				oLMDataAccess = OpenLibForWriting();
				if (oLMDataAccess != null) oLMDataAccess.releaseLib();
				dataModified = false;
				MessageBox.Show("This file is write protected. Please unlock it from the tree.");
				return;
			}
			string dataType = this.PURECOMPTAG.ToString();
			string binCompName = "";

			int index = -1;
			// Unary banks name the component per row; binary banks pair every row with the
			// component chosen in the combo box.
			bool isUnaryBank = dataValidn.IsUnaryBankType(dataType, oLMDataAccess);

			bool isBankTypePNP = false;


			if (!isUnaryBank)
			{
				// The checked item matching the combo text becomes the current selection; index is
				// its position in checkedComps, compared on the alias column, and the last match
				// wins.
				this.currentSel = TDMGuiUtil.getCheckedLVItemForSelectedComp(checkedComps, this.cmbBinaryDataCompList.Text);

				ListViewItem tempCheck = this.currentSel;

				for (int i = 0; i < this.checkedComps.Count; i++)
				{
					if (tempCheck.SubItems[1].Text == ((ListViewItem)this.checkedComps[i]).SubItems[1].Text)
						index = i;
				}

				binCompName = this.currentSel.SubItems[1].Text;
			}
			else
			{
				isBankTypePNP = PURECOMPTAG.ToString().ToUpper().Equals("PENELOUX");
			}

			CellRange cr = gridx.GetCellRange(0, curCol);
			string crStr = cr.ToString();
			string[] alias1 = new string[1];
			int start = 0;
			object o = null;
			
			// Rows start at 2 because rows 0 and 1 are headers. In a binary bank start turns to 1
			// once the row reaches the selected component and stays 1, so that component is
			// skipped: with A, B, C checked and B selected, row 2 pairs with A and row 3 with C.
			for (int j = 2; j < this.gridx.Rows.Count; j++)
			{
				// indexBreak is reset for every row before it is passed to setBinaryColorCode.
				indexBreak = 0;
				cr = gridx.GetCellRange(j, curCol);
				if (!isUnaryBank && (index == j - 2))
					start = 1;
				// Rows flagged by validation, empty or showing the null-data text are not saved.
				if (!(boolTempError[j - 2] ||
						(cr.ToString().Equals(""))) && !cr.ToString().Equals(TdmUtils.NULLDATA_STR)
				)
				{
					int dataLength = 1;
					string compAlias;
					// For PENELOUX unary banks several grid rows belong to one component, so the
					// row offset is divided by the bank's first DATALENGTH entry; with a length of
					// 3, rows 2 to 4 map to component 0 and row 5 to component 1.
					if (!(this.PURECOMPTAG.ToString().ToUpper().Equals("PENELOUX") && isBankTypePNP))
					{
						 compAlias = ((ListViewItem)this.checkedComps[j - 2 + start]).SubItems[1].Text;
					}
					else
					{
						short iDataFormatID;
						iDataFormatID = oLMDataAccess.getDataBankFormat(dataType, listView1.Tag.ToString());
						DataBankInfo bankInfo = oLMDataAccess.getDataBankInfo(dataType, iDataFormatID);
						short[] array_dataLength = bankInfo.DATALENGTH;

						dataLength = array_dataLength[0];
						compAlias = ((ListViewItem)this.checkedComps[(j - 2 + start)/ dataLength]).SubItems[1].Text;
					}
					// Components not read as LOCAL are identified by their system id, LOCAL ones
					// by their alias.
					if (!(componentCheckedType[(j - 2 + start)/dataLength].Equals("LOCAL"))
								)
					{
						alias1[0] = systemIdChecked[(j - 2 + start)/dataLength].ToString();

					}
					else
						alias1[0] = compAlias;

					C1FlexGridCellStyle cs = new C1FlexGridCellStyle(this.gridx);
					// In a unary bank the component name and the second identifier are the same
					// value.
					if (isUnaryBank)
					     binCompName = alias1[0];
					// The cell's tag holds a string array, and its first element is the value that
					// is saved.
					string[] temp = (string[])cs.getTagData(j, curCol);
					// RowSel is moved to the current row before it is saved.
					gridx.RowSel = j;
					BinaryBankUtil.saveData(this.Tag.ToString(), listView1.Tag.ToString(), dataType, cs, oLMDataAccess,
							j, curCol, binCompName, alias1[0], temp[0]);
					dataValidn.setBinaryColorCode(actualFileLocation, this.currentTab, listView1.Tag.ToString(),
									 this.PURECOMPTAG.ToString(), binCompName, alias1[0], gridx, j, curCol, this.indexBreak, out o, colourList);
				}
			}
			oLMDataAccess.releaseLib();
		}
		/// <summary>
		/// Saves the edited column curCol. Binary banks and the Data tab go to
		/// saveBinaryColumnData; other tabs update one property per valid row on the stored
		/// pure-component object.
		/// </summary>
		public void saveColumnData(int curCol)
		{
			string dataType = PURECOMPTAG.ToString().ToUpper();
			//this is to restrict saving of data when the saveColumnData was 
			//called on clicking elsewhere. The reading of the column data will trigger this event.
			if (isUomUnitChageEvent == false)
			{
				return;
			}
			if ((currentTab == "Summary") || (currentTab == "Equation") ||
					(currentTab.IndexOf("Quick") != -1))
			{
				//the current tab/PropertyID will not be saved
				return;
			}
			if (currentTab == "Data" || dataType == "PENELOUX")
			{
				//handle Binary data saving
				saveBinaryColumnData(curCol);
				return;
			}

			columnSaved = curCol;
			// An already open library instance is reused; otherwise the library is opened for
			// writing, and if both fail the user is told that the file is write protected.
			TDMAccess.LMDataAccess cslLmd = TDMAccess.LMDataAccess.instance();
			if (cslLmd == null)
			{
				cslLmd = OpenLibForWriting();
			}
			if (cslLmd == null)
			{
				cslLmd = OpenLibForWriting();
				if (cslLmd != null) cslLmd.releaseLib();
				dataModified = false;
				MessageBox.Show("This file is write protected. Please unlock it from the tree.");
				return;
			}


			CellRange cr;
			C1FlexGridCellStyle cs = new C1FlexGridCellStyle(gridx);
			dataModified = true;
			//to find pure comp data class type
			
			Type type;
			PureComponentData.PureCompDataType curType;
			object tempObj;
			// Only the class type and enum value are used; the new object is replaced by the one
			// read from the library for each row.
			getDisplayPureCompDataType(out type, out curType, out tempObj);
			//checked the value ans converts to the appropriate data type
			//updates the corresponding property in the object
			//save the object to the database
			object obj = tempObj;
			
			string uomBasisName; //Uom Category name, not complete tag, has to be converted
			for (int i = 2; i < this.gridx.Rows.Count; i++)
			{
				cr = gridx.GetCellRange(i, curCol);
				// Same skip rule as in the binary save: flagged, empty or null-data rows are left
				// alone.
				if ((boolTempError[i - 2] ||
						(cr.ToString().Equals("")))
						|| cr.ToString().Equals(TdmUtils.NULLDATA_STR)
				)
				{
					continue;
				}
				cr = gridx.GetCellRange(i, curCol);
				//for general case the fixed object alone is enough to convert, tag data is used for the time being
				uomBasisName = cs.getTagData(i, 0).ToString();
				// The column header in row 0 is the name of the property to set.
				string prop1 = ((C1.Win.C1FlexGrid.C1FlexGridBase)this.gridx)[0, curCol].ToString();

				// Temperature-dependent data takes tempDepCorr as an extra key, both here and in
				// the matching write below.
				if (curType == PureComponentData.PureCompDataType.TEMPERATEDEP)
				{
					cslLmd.getPureComponentData(listView1.Tag.ToString(), "PURECOMP",
							(int)curType, tempDepCorr, uomBasisName, out obj);
				}
				else
				{
					cslLmd.getPureComponentData(listView1.Tag.ToString(), "PURECOMP",
							(int)curType, uomBasisName, out obj);
				}
				object[] param1 = new object[1];
				if (curType != PureComponentData.PureCompDataType.ALPHACOMPLIA)
				{
					// The property whose name equals the header is set through reflection from the
					// tag string, converted with Convert.ChangeType; a failed conversion throws
					// out of the method, and an unmatched header leaves the object unchanged but
					// it is still written.
					System.Reflection.PropertyInfo[] prop = type.GetProperties();
					// to get the property object from the document
					for (int j = 0; j < prop.Length; j++)
					{
						// to get the compData object
						if (prop[j].Name == prop1)
						{
							// to convert to the particular type and set it into compData object
							object temp2 = Convert.ChangeType(((string[])cs.getTagData(i, curCol))[0], prop[j].PropertyType);
							param1.SetValue(temp2, 0);
							prop[j].GetSetMethod().Invoke(obj, param1);
							break;
						}
					}
				}
				else
				{
					//coefficient in column col, property in row can be got from row and col of the cell
					if (prop1 == "FORM")
					{
						// The grid row picks the array slot as (r1+1)%3: rows 2, 3 and 4 give
						// slots 0, 1 and 2.
						int temp = (cr.r1 + 1) % 3;
						string newVal = ((string[])cs.getTagData(i, curCol))[0];
						long[] temparray = ((AlphaCompData)obj).FORM;
						temparray[temp] = Int32.Parse(newVal, System.Globalization.NumberStyles.Any);
						((AlphaCompData)obj).FORM = temparray;
					}
					else if (prop1 == "DEVIATION")
					{
						int temp = (cr.r1 + 1) % 3;
						string newVal = ((string[])cs.getTagData(i, curCol))[0];
						double[] temparray = ((AlphaCompData)obj).DEVIATION;
						temparray[temp] = double.Parse(newVal, System.Globalization.NumberStyles.Any);
						((AlphaCompData)obj).DEVIATION = temparray;
					}
					else
					{
						int temp = (cr.r1 + 1) % 3;

						// The COEFF column index is the distance from the column headed C1, so C1
						// gives 0 and the next column 1; with no C1 header prop_iNDEX stays -1 and
						// the offset becomes c1+1.
						int prop_iNDEX = -1;
						for (int il = 0; il < gridx.Cols.Count; il++)
						{
							if ((gridx[0, il] != null) && (gridx[0, il].ToString() == "C1"))
							{
								prop_iNDEX = il; break;
							}
						}
						int tempCol=cr.c1-prop_iNDEX ;
						double[,] temparr = ((AlphaCompData)obj).COEFF;
						temparr[temp, tempCol] = Double.Parse(((string[])cs.getTagData(i, curCol))[0], System.Globalization.NumberStyles.Any);
						((AlphaCompData)obj).COEFF = temparr;
					}

				}
				if (curType == PureComponentData.PureCompDataType.TEMPERATEDEP)
				{
					//the function is overloaded for tempdep data type
					cslLmd.setPureCompData(this.Tag.ToString(), listView1.Tag.ToString(), "PURECOMP", (int)curType, uomBasisName, obj, tempDepCorr);
				}
				else
				{
					cslLmd.setPureCompData(this.Tag.ToString(), listView1.Tag.ToString(), "PURECOMP", (int)curType, uomBasisName, obj);
				}
			}
			// The library is released once, after all rows have been written.
			releaseLib();
		}
		#region buttonClicks
		//user clicked on the button to see the predicted value against the compCorrNo
		public void propValEstBtn_Click(object sender, System.EventArgs e)
		{
			// Builds the coefficient array from the displayed correlation and opens a dialog that
			// plots predicted values against it, after several checks that each return early.
			if (!isValidExpFactor())
				return;
			// Equations 3 and 4 get one extra slot for the reciprocal of the exp factor; with 4
			// coefficients and an exp factor of 2, the array holds 5 values and the last one is
			// 0.5. The text None counts as equation 0 for this sizing.
			int no = Convert.ToInt32(numCoefDisp.Value);
			double[] coefs;
			string corrNoStr = corrNo.Text;
			if (corrNoStr.Equals("None")) corrNoStr = "0";
			
			if (Convert.ToInt32(corrNoStr) == 4 || Convert.ToInt32(corrNoStr) == 3)//Eq No 4 or 3 require one more coefficient
			{
				coefs = new double[no + 1];
			}
			else
			{
				coefs = new double[no];
			}
			for (int i = 0; i < no; i++)
			{
				double tVal1 = this.tempDepCoeffs[i].VALUE;
				//Handle NULL_DATA coefficients
				if (tVal1 < -1e30)//This is less than valid RACKETT Coefficient,
				{
					MessageBox.Show("Coefficient: " + "C" + (i + 1) + ", has a 'missing' value.\n" +
							"Plot will use 1.0E-30 instead.", "Missing Coefficient Value",
							MessageBoxButtons.OK, MessageBoxIcon.Warning);
					tVal1 = 1.0E-30;
				}
				coefs[i] = tVal1;
			}
			try
			{
				if (Convert.ToInt32(corrNoStr) == 4 || Convert.ToInt32(corrNoStr) == 3)//Eq No 4 or 3 require one more coefficient
				{
					coefs[no] = System.Convert.ToDouble(expFactor.Text);
					coefs[no] = 1 / coefs[no];
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("Please enter a valid value for Exp Factor");
				expFactor.Focus();
				Console.WriteLine(ex.Message);
				return;
			}
			//previously a function is written to pass the reqd arguments
			//but since the whole screen has to be refreshed, the argument list become too long
			//hence removing the function seem to be more readable
			RadioButton senderButton = (RadioButton)this.lastSenderTDep;
			// lastSenderTDep must be a RadioButton; its text and tag together form the property
			// label shown in the dialog.
			string propStr = senderButton.Text + " " + senderButton.Tag.ToString();

			
			// None is rejected here, after the coefficient array has already been built.
			if (corrNo.Text.Equals("None"))
			{
				MessageBox.Show("Please select a valid correlation number", "Invalid Correlation",
				MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			int curveNumber = Convert.ToInt32(corrNoStr);
			PropValEstDlg pDlg = new PropValEstDlg();
			if(!dataValidn.IsEqnApplicableToCorrId(curveNumber, this.tempDepCorr))
            {
				return;
            }

			// Equations 47 and 48 need a positive critical pressure.
			if (curveNumber == 47 || curveNumber == 48)
			{
				if (this.critCompData.PC <= 0)
				{
					MessageBox.Show("Critical Pressure Value is missing.\n" +
						"Please enter the critical pressure", "Missing Critical Pressure",
						MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
			}
			if (!dataValidn.IsEqnNotDependentOnCorrId(curveNumber, this.tempDepCorr))
			{
				return;
			}

			LMDataAccess lmd;
			// The open library instance is reused, otherwise OpenLib is tried; lmd can still be
			// null, which is why the data calls further down are guarded.
			lmd = LMDataAccess._instance;
			if (lmd == null)
				lmd = OpenLib();
			ListViewItem lvi = this.currentSel;
			string comp = lvi.SubItems[1].Text;

			//checks for circular dependency and displays message if circular dependency exists
			TempDepCircularDependencyData tempCirDep = new TempDepCircularDependencyData();
			// The check takes the curve number, the open library, the list's library tag and the
			// selected component's alias.
			if (tempCirDep.IsCircularDependencyExists(curveNumber, lmd, listView1.Tag.ToString(), comp))
			{
				return;
			}
			double tempCurrent = 0;
			// Only correlation 0 with a unit entered gets the critical pressure converted to that
			// unit; otherwise 0 is passed.
			if (tempDepCorr == 0 && propUnt.Text.Trim().Length > 0)
				tempCurrent = getConvertUomValue("PC", critCompData.PC, propUnt.Text);
			/* converting to critical pressure revisit required since the 
			* CriticalComponentData object may be null
			* */
			if (curveNumber == 2 || curveNumber == 22)
			{
				// For curves 2 and 22 a failing dialog constructor is reported to the user and the
				// method returns; for other curves the exception is not caught here.
				try
				{
					pDlg = new PropValEstDlg(propStr, Convert.ToInt32(corrNo.Text),
										coefs, this.minTVal.VALUE, this.maxTVal.VALUE, this.tcVal.VALUE, this.tbVal.VALUE, lblMaxUom.Text,
										propUnt.Text, tempCurrent, this.tempDepCorr);
				}
				catch (Exception ex)
				{
					Console.WriteLine(ex.Message);
					MessageBox.Show(ex.Message);
					return;
				}
			}
			else
				pDlg = new PropValEstDlg(propStr, Convert.ToInt32(corrNoStr),
									coefs, this.minTVal.VALUE, this.maxTVal.VALUE, this.tcVal.VALUE, this.tbVal.VALUE, lblMaxUom.Text,
									propUnt.Text, tempCurrent, this.tempDepCorr);
			object tempObj;
			if (lmd != null)
			{
				lmd.getPureComponentData(listView1.Tag.ToString(), "PURECOMP", (int)PureComponentData.PureCompDataType.BASIC, comp, out tempObj);
				// The dialog receives all fixed property data plus this component's
				// temperature-dependent correlations.
				pDlg.FixedPropertyData = lmd.GetAllPropertyData();
				pDlg.AllTempdepCorrData = lmd.GetAllTempDepPropertyData(this.listView1.Tag.ToString(), comp);
			}
			// Only the text LOG sets LOGBASE; any other text leaves the dialog default.
			if (logBasis.Text.ToUpper() == "LOG")
				pDlg.LOGBASE = true;
			pDlg.ShowDialog(this);
		}
		#endregion
		#region handleDataDisplay
		private string displayNullDataInCell(string str)
		{
			// Values listed in NULLDATALIST are shown as the common null-data string; everything
			// else passes through unchanged.
			if (NULLDATALIST.IndexOf(str) == -1)
				return str;
            else return TdmUtils.NULLDATA_STR;
		}

		private void guiHandleAfterDataLoad()
		{
			//set defaultColumnWidths for display
			for (int i = 0; i < this.gridx.Cols.Count; i++)
			{
				// Column widths are capped at 150 pixels.
				if (gridx.Cols[i].Width > 150)
					gridx.Cols[i].Width = 150;
			}
			//display combobox colour
			updateGridCustomControl();
			
			//the read only colour is set depending on the scope and the propertyType
			C1FlexGridCellStyle cs1 = new C1FlexGridCellStyle(gridx);
			int r = gridx.Rows.Count, b = 2, c = gridx.Cols.Count, min = 1;
			Color backcolr;
			C1FlexGridCellStyle.CellStyleType t;
			bool colourPresent;
			// Summary and Other tabs always use the read-only colour, from column 2 on Summary and
			// from column 1 on Other; other tabs ask the style for both colour and type, and
			// colour columns min through the last one only when the type is READONLY.
			bool backdone = currentTab.Equals("Summary"), others = currentTab.Equals("Other");
			if (backdone || others)
			{
				if (backdone)
					min = 2;
				
				t = C1FlexGridCellStyle.CellStyleType.READONLY;
				colourPresent = cs1.GetBackColor(t, out backcolr);
			}
			else
				colourPresent = cs1.GetBackColor(out backcolr, out t);

			if (t == C1FlexGridCellStyle.CellStyleType.READONLY)
			{
				SetColumnBackColor(min, c - 1, backcolr);
			}
			//if basic tab set all correlations as read only, required for compALPHA and BINARY_KIJ
			else if (currentTab.Equals("Basic"))
			{
				// On the Basic tab the read-only colour covers columns 1 to 2 for ALPHA, 1 to 3
				// for PURECOMP and only column 2 for PENELOUX; any other tag leaves colMax at -1,
				// below min, so nothing is coloured.
				int colMax = -1;
				switch (PURECOMPTAG.ToString())
				{
					case "ALPHA":
						colMax = 2;
						break;
					case "PURECOMP":
						colMax = 3;
						break;
					case "PENELOUX":
						min = 2;
						colMax = 2;
						break;
					default:
						break;
				}
				if (colMax >= min)
				{
					Color c1;
					cs1.GetBackColor(C1FlexGridCellStyle.CellStyleType.READONLY, out c1);
					SetColumnBackColor(min, colMax, c1);
				}
			}
		}
		#endregion
		#region Methods for context menu for solution properties
		private void listView1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// mouseDown is set for any button; only the right button builds a menu.
			mouseDown = true;
			if (e.Button == System.Windows.Forms.MouseButtons.Right)
			{
				// The menu is rebuilt on each right click and gets items only when an item is
				// selected and WRITEACCESSTAG is not 0.
				contextMenu1.MenuItems.Clear();
				if (listView1.SelectedItems.Count > 0)
				{
					if (Convert.ToInt32(WRITEACCESSTAG) != 0)
					{
						LMDataAccess lmd = LMDataAccess._instance;
						if (lmd == null)
							lmd = OpenLib();
						// Deleting is offered only for unary bank types.
						if (dataValidn.IsUnaryBankType(PURECOMPTAG.ToString(), lmd))
							contextMenu1.MenuItems.Add("Delete this Component", new EventHandler(ctxMenu_OnClick));
						if (PURECOMPTAG.ToString().StartsWith("PURE COMP") || PURECOMPTAG.ToString().StartsWith("PURECOMP"))
						{
							// The third column holds the formula, and Property Synthesis is hidden
							// for PETRO entries.
							if (!listView1.SelectedItems[0].SubItems[2].Text.ToUpper().Equals("PETRO"))
								contextMenu1.MenuItems.Add("Property Synthesis...", new EventHandler(ctxMenu_OnClick));
							contextMenu1.MenuItems.Add("Update Component details...", new EventHandler(ctxMenu_OnClick));
						}
					}
				}
				// The menu opens 20 pixels above the click point, even when it has no items.
				Point menuPos = new Point(e.X, e.Y - 20);
				contextMenu1.Show(listView1, menuPos);
			}
		}

		#endregion
	}
}
