/*
 * Handles edits in the component-property grid and in the temperature-dependent correlation panel,
 * and writes the results to the library through LMDataAccess. A grid edit follows one path in both
 * cell handlers. The typed number is converted to the reference unit and stored in the cell tag,
 * then checked by dataValidn. If it differs from the old tagged value, the library is opened for
 * writing, the stored record is loaded, changed and saved, the cell is recoloured, and the library
 * is released. The panel handlers do not write anything themselves: they mark tDepChanged and
 * refresh the plot and estimate commands, and writeTDepData later builds a TempDepCompData from
 * the panel controls. The methods share form fields: row, col, boolError, message, indexBreak,
 * dataModified, tDepChanged, prevSelectEqnNo and the colour indices in colourList.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using PVUOMLib;
using System.Linq;
using TDMAccess;
namespace TDMCtlLib
{
      public partial class TDMMainForm : UserControl
      {
            /// <summary>
            /// Handles an edit to a binary-data grid cell. It converts the typed number to the
            /// reference unit, records it in the cell tag and validates it. If the value differs
            /// from the previously tagged one, it writes the value to the binary bank and registers
            /// the component pair for auditing. The event args are cast to RowColEventArgs, so the
            /// handler must be attached to a grid event that supplies them. Exceptions that escape
            /// the inner blocks reach the outer catch, which shows the message, the source and the
            /// stack trace in three separate boxes.
            /// </summary>
            private void FixedBinaryCell_handleValueChanged(object sender, EventArgs e)
            {  
                try
                {
                    // Batch unit processing and the Summary tab turn this handler off entirely, so
                    // nothing is converted, validated or saved while either is active.
                    if (boolUomBatchProcess || (this.currentTab == "Summary")) return;
                       System.Object boolTrigger = null;
                       C1.Win.C1FlexGrid.RowColEventArgs c = ((C1.Win.C1FlexGrid.RowColEventArgs)(e));                                              
                       ListViewItem selItem = (currentSel == null ? null : currentSel);
                          // The row alias comes from the second column of the selected list item.
                          // With no selection it is empty.
                          string alias = (currentSel == null ? "" : selItem.SubItems[1].Text);
                          string pureComponent = PURECOMPTAG.ToString();
                          alias = (currentSel == null ? "" : currentSel.SubItems[1].Text); 
                          String[] alias2 = new String[1];
                             int cI = c.Col;                                                             
                             int rI = c.Row;

                       
                           C1FlexGridCellStyle myGridSetStyle = new C1FlexGridCellStyle(gridx);
                          
                             // Column 0 of each row carries the partner component identifier in
                             // its tag. It becomes the single element of alias2, which is passed
                             // to every binary-bank call below.
                             string bCI = myGridSetStyle.getTagData(rI, 0).ToString();
                             alias2[0] = bCI;                     
                            
                             C1.Win.C1FlexGrid.CellRange srcCell = gridx.GetCellRange(c.Row,c.Col);                        
                            // value2Change starts as the raw cell data. For columns with a unit it
                            // is replaced by the converted number, and validation and saving both
                            // use that value.
                            Object value2Change = srcCell.Data;
                            // The cell tag holds the previously stored string pair. Its first
                            // element is the old value used by the change check further down.
                            string[] alias1 = (string[])myGridSetStyle.getTagData(rI, cI);

                        
                            #region UOM Area           
                         
                                //--starts uom code
                                    string inUnit, refUnit;
                                    TDMAccess.PureCompInfo pureCompInfoObj = PureCompInfo.getInstance();
                                    // Row 0's tag for each column is an object array. Element 0 is
                                    // the property heading, used for unit lookup, validation and
                                    // saving; element 2 is the data type checked before
                                    // validation.
                                    string _heading = ((object[])myGridSetStyle.getTagData(0, cI))[0].ToString();


                                       pureCompInfoObj.getUOMInfo(_heading, out inUnit, out refUnit);
                                       // Both values start at negative infinity. In a unitless
                                       // column they stay there, the subtraction in the change
                                       // check gives NaN, neither comparison holds, and so the
                                       // edit always goes on to be saved.
                                       double cellValue = double.NegativeInfinity,cellValueOld = double.NegativeInfinity;
                                       TDMAccess.UOMServ uomObj = TDMAccess.UOMServ.instance();
                                       String [] dataAndUOM = new String[2];

                                       // Conversion failures, such as non-numeric text in a unit
                                       // column, are only written to the console. The method then
                                       // continues with whatever value2Change and the tag already
                                       // hold.
                                       try
                                       {
                                       if (inUnit != "")//unit attribute of entity is non-blank
                                       {

                                             cellValue = Convert.ToDouble(srcCell.Data);
                                             //Get old value for checking if the value really changed
                                             try
                                             {
                                                   // An old value that does not parse falls back to
                                                   // negative infinity. Any finite new value then
                                                   // counts as changed, because its difference from
                                                   // negative infinity is infinite.
                                                   if (Double.TryParse(alias1[0], System.Globalization.NumberStyles.Any, null, out cellValueOld) == false)
                                                         cellValueOld = double.NegativeInfinity;
                                             }
                                             catch (Exception ex)
                                             {
                                                    cellValueOld = double.NegativeInfinity;
                                                    Console.WriteLine(ex.Message);
                                             }
                                                  
                                            // Converts from the column's input unit into the
                                            // reference unit, passing the unit held in row 1's tag
                                            // for this column. Example: a cell typed in one unit
                                            // is stored and validated as the reference-unit number
                                            // that comes back.
                                            cellValue = uomObj.convert(cellValue, inUnit, myGridSetStyle.getTagData(1, cI).ToString(), refUnit);
                                            value2Change = cellValue;

                                            // The tag pair is [value, extra]. The second slot
                                            // stays null unless the attribute check below fills
                                            // it.
                                            dataAndUOM[0] = cellValue.ToString()??"";
                                       }
                                       else
                                       {
                                              dataAndUOM[0] = value2Change.ToString();
                                       }

                                       string attribStr;
                
                                       // When DataBankInfo reports an equation-unit attribute for
                                       // this component type and this column is that attribute,
                                       // the old tag value is copied into the second slot so it is
                                       // kept in the tag written below.
                                       if ((TDMAccess.DataBankInfo.IsEqnUomGUIAttribExists(pureComponent, out attribStr)))
                                       {
                
                                              if (_heading.Equals(attribStr))
                                              {
                                                
                                                     dataAndUOM[1] = alias1[0];
                                              }
                                       }

                                       

                                       // The tag is overwritten before validation runs, so it is
                                       // updated even when the value is later rejected.
                                       myGridSetStyle.setTagData(rI, cI, dataAndUOM);
                                       }
                                       catch (Exception ex)
                                       {
                                              Console.WriteLine(ex.Message);
                                       }

                                       //ends uom code
                                 #endregion                 

                              if (!boolUomBatchProcess)
                             {
                                    // Rows 0 and 1 hold the heading and unit tags and column 0
                                    // holds the component, so edits there stop here without
                                    // validation or saving.
                                    if ((rI <= 1) || (cI <= 0)) return;//disallows the user from setting a cell with this event

                                    // Clears the per-row error flags and records the cell position
                                    // in fields that other members of this form read.
                                    boolTempError = null;
                                    this.row = rI;  //actual rowIndex
                                    this.col = cI;  //column Index is variable

                                    boolError = false;


                                     object[] headerInfo=((object[])myGridSetStyle.getTagData(0, cI));
                      
                           
                                     // Validation is skipped only for string-typed columns whose
                                     // cell already has a style. In that case boolError stays
                                     // false and the edit goes on to the save path.
                                     if (gridx.GetCellRange(row, col).Style == null ||
                                         (gridx.GetCellRange(row, col).Style != null && (TDMAccess.DataBankInfo.e_dataType) headerInfo[2] != DataBankInfo.e_dataType.e_string) )
                                          boolError = dataValidn.isErrorDataInGrid(PURECOMPTAG.ToString(), headerInfo[0].ToString(), value2Change.ToString(),
                                               out indexBreak, out message, cI, myGridSetStyle);

                                    // On error, the message is rewritten in the display unit if
                                    // the column has one, then shown, and the cell is painted with
                                    // colourList index 2. The method returns without saving.
                                    if (boolError)
                                    {
                                                 if (inUnit != "")
                                                 {
                                                        message = dataValidn.getCustomMessage(message, uomObj, inUnit, refUnit, myGridSetStyle.getTagData(1, cI).ToString());
                                                 }

                                                 MessageBox.Show(message, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                                 myGridSetStyle.setCellStyle(rI, cI, 2, this.colourList[2]);

                                          return;
                                    }
                                    else if (dataValidn.minMaxmessage.Trim().Length > 0)
                                    {
                                           // A range warning does not block saving. It is shown
                                           // and execution continues.
                                           MessageBox.Show(dataValidn.minMaxmessage, "Warning",MessageBoxButtons.OK, MessageBoxIcon.Warning);  
                                    }
                             }
                            else
                             {                           
                                   row = rI;  //actual rowIndex
                                   col = cI;  //column Index is variable

                                   boolError = false;

                                   this.columnSaved = this.col;
                                   boolError = dataValidn.isErrorDataInGrid(PURECOMPTAG.ToString(), ((object[])myGridSetStyle.getTagData(0, cI))[0].ToString(), value2Change.ToString(),
                                        out indexBreak, out message, col, myGridSetStyle);

                                   this.boolTempError[row - 2] = boolError;                            

                                   handleAfterDataValidation();

                                   if (!boolTempError[row - 2])
                                   {
                                          dataValidn.setBinaryColorCode(actualFileLocation, currentTab,
                                              listView1.Tag.ToString(), PURECOMPTAG.ToString(), alias, alias2[0],
                                                gridx, row, col, indexBreak, out boolTrigger, this.colourList);
                                   }
                                   else
                                   {                                   
                                          myGridSetStyle.setCellStyle(row, col, indexBreak, this.colourList[indexBreak]);
                                   }

                                   if (boolTempError[row - 2])
                                  {
                                              if (inUnit != "")
                                              {
                                                     message = dataValidn.getCustomMessage(message, uomObj, inUnit, refUnit, myGridSetStyle.getTagData(1, cI).ToString());
                                              }

                                              MessageBox.Show(message, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                              myGridSetStyle.setCellStyle(row, col, 2, this.colourList[2]);

                                    }
                                  else if (dataValidn.minMaxmessage.Trim().Length > 0)
                                  {
                                    MessageBox.Show(dataValidn.minMaxmessage,"Warning",MessageBoxButtons.OK,MessageBoxIcon.Warning);  
                                  }

                                 return;
                            }
                      // Once the value is accepted, the shared validation fields are cleared so
                      // this edit's message does not carry over into later events.
                      boolError = false;
                      message = null;


              
   
                  // Only non string data type should be checked for data modification check
                  if (((cellValue >= cellValueOld) && (cellValue - cellValueOld < 1e-20)) ||
                       ((cellValue <= cellValueOld) && (cellValueOld - cellValue < 1e-20)))
                              return;
 
                        // Reached only when old and new values differ by at least 1e-20 in either
                        // direction. Example: old 300 and new 300 return early above; old 300 and
                        // new 301 arrive here.
                        dataModified = true;
                       
                        // OpenLibForWriting returns null when the library cannot be opened for
                        // writing, and this first call is the one expected to succeed.
                        TDMAccess.LMDataAccess myLib = null; 

                        if (myLib==null) 
                        {
 					myLib=OpenLibForWriting();	  
 				}
				 // If the open fails, it is tried once more, and a handle from that retry is
				 // released at once. dataModified is reset and the locked-file message is shown,
				 // so nothing is written.
				 if (myLib==null) 
 				{
                                	myLib=OpenLibForWriting();	  
					if (myLib!=null) myLib.releaseLib();
					dataModified = false;
                                	MessageBox.Show("This file is write protected. Please unlock it from the tree."); 
                                	return;
				 }

                                try
                                {
                                object auditTrailEntities;
                                // Reads the existing binary record for this component pair. The
                                // out value is an ArrayList of lists, and an empty first inner
                                // list means no record exists yet.
                                myLib.getBinaryData(listView1.Tag.ToString(),
                                PURECOMPTAG.ToString(), alias,
                                alias2, out auditTrailEntities);
                                ArrayList arrAssoc = (ArrayList)auditTrailEntities;
                                bool binaryTypeExists = true;

                                // A missing record is first created empty so saveData has a record
                                // to write into. binaryTypeExists remembers which case applied,
                                // for the audit status further down.
                                if (arrAssoc == null || ((ArrayList)arrAssoc[0]).Count == 0)
                                {
                                       myLib.createEmptyObject(this.Tag.ToString(), listView1.Tag.ToString(), PURECOMPTAG.ToString(),
                                       alias, alias2[0]);
                                       binaryTypeExists = false;
                                }

                                // Writes the converted value for this cell, using the tag layout
                                // held by myGridSetStyle, and then recolours the cell from the
                                // stored result.
                                BinaryBankUtil.saveData(this.Tag.ToString(), listView1.Tag.ToString(), PURECOMPTAG.ToString(),
                                      myGridSetStyle, myLib, rI, cI, alias, alias2[0], value2Change);


                                      dataValidn.setBinaryColorCode(actualFileLocation, currentTab,
                                          listView1.Tag.ToString(), PURECOMPTAG.ToString(), alias, alias2[0],
                                            gridx, row, col, indexBreak, out boolTrigger, this.colourList);

                                // Audit tracking runs only when context is 3 and the component
                                // type is not a unary bank.
                                if (context == 3)
                                {
                                       if (dataValidn.IsUnaryBankType(PURECOMPTAG.ToString(), myLib) == false)
                               {
                               bool boolFound = false;

                               int entityCount = this.mtgCompAuditor.BINARIES.Count;
                               String refDBName = listView1.Tag.ToString();

                               // auditPair is a shared field that is overwritten on every edit.
                               // COMPI comes from the first column of the selected list item and
                               // COMPJ from column 0 of the edited row.
                               auditPair.COMPI = currentSel.SubItems[0].Text;

                               auditPair.COMPJ = gridx[rI, 0].ToString();

                               // Linear search over the recorded pairs. A match needs component i,
                               // component j, data bank, data type and library file all to be
                               // equal, so the same pair in another bank or library gets its own
                               // entry.
                               for (int i = 0; i < entityCount; i++)
                               {
                                      MTCompPair track = (MTCompPair)(mtgCompAuditor.BINARIES[i]);

                                      try
                                      {
                                      if ((track.COMPI == auditPair.COMPI) &&
                                              (track.COMPJ == auditPair.COMPJ) &&
                                               (track.DBANK == refDBName) &&
                                              (track.DBTYPE == PURECOMPTAG.ToString()) &&
                                                (track.LIB == actualFileLocation))
                                      {
											boolFound = true;
										break;
                                      }
                                      }
                                      catch (Exception ex)
                                      {
                                             // An entry that fails the cast or the comparison is
                                             // logged and skipped, and the search continues with
                                             // the next one.
                                             Console.WriteLine(" ex = " + ex.ToString());
                                      }
                               }
                                     if (!boolFound)
                               {
                                      // A new object is added instead of auditPair, so later edits
                                      // that overwrite auditPair leave recorded entries as they
                                      // are.
                                      MTCompPair pair = new MTCompPair();
                                      pair.COMPI = auditPair.COMPI;
                                      pair.COMPJ = auditPair.COMPJ;
                                      pair.ALIASI = alias;
                                      pair.ALAISJ = alias2[0];
                                      pair.LIB = actualFileLocation;
                                      pair.DBANK = refDBName;
                                      pair.DBTYPE = PURECOMPTAG.ToString();

                                      // STATUS is 2 when the binary record existed before this
                                      // edit and 1 when the edit created it.
                                      if (binaryTypeExists)
                                      {
                                             pair.STATUS = 2;
                                      }
                                      else
                                      {
                                             pair.STATUS = 1;
                                      }
                              

                                      mtgCompAuditor.BINARIES.Add(pair);
                               }
                        }

                        }

                                }
                                finally
                                {
                               // The library is released on every path once it has been opened.
                               myLib.releaseLib();
                                }


                        }
                        catch (Exception ex)
                        {
                        // Any failure in the save path is reported in three successive boxes:
                        // message, source and stack trace.
                        MessageBox.Show(ex.Message);

                        MessageBox.Show(ex.Source);

                        MessageBox.Show(ex.StackTrace);
                        }

            
              }
                   

            /// <summary>
            /// Handles an edit to a pure-component grid cell whose record type is aType. It flags
            /// blank required or additional fields, converts units into the cell tag and validates
            /// the value. If the value changed, it loads the stored record of type aType into
            /// ccData, sets the edited field and writes the record back. t is the record's runtime
            /// type, searched by reflection for a property named after the column heading. The
            /// library read replaces ccData, so the value passed in is not used.
            /// </summary>
            private void FixedCell_handleValueChanged(object sender, EventArgs e,
                                TDMAccess.PureComponentData.PureCompDataType aType, 
                                    Object ccData, System.Type t)
            {

                // Only batch unit processing turns this handler off. Unlike the binary handler, it
                // also runs on the Summary tab.
                if (boolUomBatchProcess) return;

                        System.Object boolTrigger = null;

                       bool chkWeather4Empty = false;

                       C1.Win.C1FlexGrid.RowColEventArgs c = ((C1.Win.C1FlexGrid.RowColEventArgs)(e));

                       C1.Win.C1FlexGrid.CellRange srcCell = gridx.GetCellRange(c.Row,c.Col);
                       Object value2Change = srcCell.Data;

                       int cI = c.Col;
                       int rI = c.Row;
                       C1FlexGridCellStyle myGridSetStyle = new C1FlexGridCellStyle(gridx);
                       // The cell tag holds the previous [value, extra] pair, and its first
                       // element feeds the change check.
                       string[] alias = (string[])myGridSetStyle.getTagData(rI, cI);

                       // The row identifier from column 0's tag is passed as the component key to
                       // every library call below.
                       string bCI = myGridSetStyle.getTagData(rI, 0).ToString();
                   


                       #region UOM
                       //--starts uom code

                           string inUnit, refUnit;
                           TDMAccess.PureCompInfo pureCompInfoObj = PureCompInfo.getInstance();
                           // A column without a heading tag is treated as unitless, so no
                           // conversion happens.
                           if (myGridSetStyle.getTagData(0, cI) != null)
                                pureCompInfoObj.getUOMInfo(((object[])myGridSetStyle.getTagData(0, cI))[0].ToString(), out inUnit, out refUnit);
                           else
                           {
                             inUnit = ""; refUnit = "";
                           }


                           // Blank or NULLDATA_STR cells are coloured before validation: style 2
                           // with colourList[2] for required properties, style 1 with
                           // colourList[1] for additional ones. The heading text in grid row 0
                           // decides which list applies.
                           if (TDMAccess.RequiredProperties.isRequired(((object)gridx[0, cI]).ToString()))
                           {
                              if (((object)gridx[rI, cI]).ToString() == "" || ((object)gridx[rI, cI]).ToString() == TdmUtils.NULLDATA_STR)
                                  myGridSetStyle.setCellStyle(rI, cI, 2, colourList[2]);
                           }
 	                      else if (TDMAccess.RequiredProperties.isAdditional(((object)gridx[0, cI]).ToString()))
                           {
                              if (((object)gridx[rI, cI]).ToString() == "" || ((object)gridx[rI, cI]).ToString() == TdmUtils.NULLDATA_STR)
                                  myGridSetStyle.setCellStyle(rI, cI, 1, colourList[1]);
                           }
 				 
                           // Same negative-infinity start as in the binary handler, so unitless
                           // columns keep both values and always pass the change check.
                           double cellValue = double.NegativeInfinity, cellValueOld = double.NegativeInfinity;
                           TDMAccess.UOMServ uomObj = TDMAccess.UOMServ.instance();
                           String[] dataAndUOM = new String[2];
                      
                           try
                           {
                           if (inUnit != "")//unit attribute of entity is non-blank
                          {

                            cellValue = Convert.ToDouble(srcCell.Data);

                            //Get old value for checking if the value really changed
                            try
                            {
                                 cellValueOld = Convert.ToDouble(alias[0]);
                            }
                            catch(Exception ex)
                            {
                                 cellValueOld = double.NegativeInfinity;
                                 Console.WriteLine(ex.Message);
                            }
                    
                     
                         // Converts from the input unit, via the unit in row 1's tag of this
                         // column, into the reference unit. Validation and saving both receive the
                         // converted number.
                         cellValue = uomObj.convert(cellValue, inUnit, myGridSetStyle.getTagData(1, cI).ToString(), refUnit);
                         value2Change = cellValue;
                         dataAndUOM[0] = cellValue.ToString()??"";
                        }
                        else
                        dataAndUOM[0] = value2Change.ToString();

                        
                        // Only the first element of the tag pair is set here; the second stays
                        // null.
                        myGridSetStyle.setTagData(rI, cI, dataAndUOM);
                           }
                           catch (Exception ex)
                           {
                                 Console.WriteLine(ex.Message);
                           }

                        //--ends uom code
                        #endregion
                     
                     if (!boolUomBatchProcess)
                     {
                           if ((rI <= 1) || (cI <= 0)) return;//disallows the user from setting a cell with this event

                           boolTempError = null;
                           this.row = rI;  //actual rowIndex
                           this.col = cI;  //column Index is variable

                           boolError = false;

                             
                                   // If the binary-data toggle is hidden, or shown and checked,
                                   // validation uses the current component type tag. If it is
                                   // shown but unchecked, the "PURECOMP" rules apply instead.
                                   if (this.binaryDataBut.Visible == false || (this.binaryDataBut.Visible == true && this.binaryDataBut.Checked == true))
                                    {
                                    boolError = dataValidn.isErrorDataInGrid(PURECOMPTAG.ToString(), ((object[])myGridSetStyle.getTagData(0, cI))[0].ToString(),
                                                               value2Change.ToString(), out indexBreak, out message, cI, myGridSetStyle);
                                }
                                else
                                {
                                    boolError = dataValidn.isErrorDataInGrid("PURECOMP", ((object[])myGridSetStyle.getTagData(0, cI))[0].ToString(),
                                                          value2Change.ToString(), out indexBreak, out message, cI, myGridSetStyle);
                                }

                           // Runs after every validation, error or not, and before any message box
                           // is shown.
                           handleAfterDataValidation();

                           // An error shows the message in display units, paints the cell with
                           // index 2 and returns, leaving the stored record untouched.
                           if (boolError)
                           {
                              if (inUnit != "")
                                             {
                                                 message = dataValidn.getCustomMessage(message, uomObj, inUnit, refUnit, myGridSetStyle.getTagData(1, cI).ToString());
                                             }
                              
                                MessageBox.Show(message, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                myGridSetStyle.setCellStyle(rI, cI, 2, this.colourList[2]);
                                return;
                           }
                           else if (dataValidn.minMaxmessage.Trim().Length > 0)
                          {
                           // A min/max warning is informational only; the value is still saved
                           // below.
                           MessageBox.Show(dataValidn.minMaxmessage, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);  
                          }  
                     }
                     else
                     {
                           row = rI;  //actual rowIndex
                           col = cI;  //column Index is variable

                           boolError = false;

                           this.columnSaved = this.col;
                           if (this.binaryDataBut.Visible == false || (this.binaryDataBut.Visible == true && this.binaryDataBut.Checked == true))
                           {
                                boolError = dataValidn.isErrorDataInGrid(PURECOMPTAG.ToString(), ((object[])myGridSetStyle.getTagData(0, cI))[0].ToString(),
                                                                             value2Change.ToString(), out indexBreak, out message, col, myGridSetStyle);
                           }
                           else
                           {
                                boolError = dataValidn.isErrorDataInGrid("PURECOMP", ((object[])myGridSetStyle.getTagData(0, cI))[0].ToString(),
                                                                         value2Change.ToString(), out indexBreak, out message, col, myGridSetStyle);
                           }
                           //checking whether the entered value is correct or not and
                           //save it colour to be set accordingly.

                           this.boolTempError[row - 2] = boolError;

                           handleAfterDataValidation();

                           if (!boolTempError[row - 2])
                           {
                                if (this.binaryDataBut.Visible == false || (this.binaryDataBut.Visible == true && this.binaryDataBut.Checked == true))
                                {
                                    dataValidn.setColorCode(actualFileLocation, currentTab, listView1.Tag.ToString(), PURECOMPTAG.ToString(),(int)aType, bCI, null, tempDepCorr,
                                                                gridx, row, col, indexBreak, out boolTrigger, this.colourList);
                                }
                                else
                                {
                                    dataValidn.setColorCode(actualFileLocation, currentTab, listView1.Tag.ToString(), "PURECOMP",(int)aType, bCI, null, tempDepCorr,
                                                          gridx, row, col, indexBreak, out boolTrigger, this.colourList);

                                }
                            }
 					      else
 				{
 				       myGridSetStyle.setCellStyle(rI, cI, indexBreak, this.colourList[indexBreak]);
 				}
                           if (boolTempError[row - 2])
                           {
                                if (inUnit != "")
                                             {
                                                 message = dataValidn.getCustomMessage(message, uomObj, inUnit, refUnit, myGridSetStyle.getTagData(1, cI).ToString());
                                             }
                                MessageBox.Show(message, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);

                                myGridSetStyle.setCellStyle(rI, cI, 2, this.colourList[2]);
                           }                          
                          else if(dataValidn.minMaxmessage.Trim().Length > 0)
                          {
                           MessageBox.Show(dataValidn.minMaxmessage, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);  
                           }                    
                          
                          
                           return;
 				   
                     }
                     // The shared validation fields are cleared once the value is accepted.
                     boolError = false;
                     message = null;


                     // Only non string data type should be checked for data modification check
                     if (((cellValue >= cellValueOld) && (cellValue - cellValueOld < 1e-20)) ||
                           ((cellValue <= cellValueOld) && (cellValueOld - cellValue < 1e-20)))
                            return;

                     // chkWeather4Empty records a blank or null-marker entry. The record is still
                     // saved, but the cell is not recoloured afterwards.
                     if (value2Change.ToString().Trim().Equals(TdmUtils.NULLDATA_STR) || value2Change.ToString().Trim().Equals(""))
                            chkWeather4Empty = true;

                 
                      
                      
                      // The heading name selects which field of the record is set.
                      string cellHeader = ((object[])myGridSetStyle.getTagData(0, cI))[0].ToString();

                  
                        dataModified = true;
                       
                        TDMAccess.LMDataAccess myLib = null; 
                        
                         
					// The first open is the normal path. A null result leads to the
					// write-protected branch below.
					if (myLib==null) 
 				   {
                                    myLib=OpenLibForWriting();	  
 				   }
				 // On failure, the open is retried and any handle it returns is released at once,
				 // dataModified is reset, and the message is shown. The else block is skipped, so
				 // the method ends without writing.
				 if (myLib==null) 
 				   {
                                    myLib=OpenLibForWriting();	  
					    if (myLib!=null) myLib.releaseLib();
					    dataModified = false;
                                    MessageBox.Show("This file is write protected. Please unlock it from the tree."); 
 				   }
    				 else
 				      {					
                                    
                                    // Temperature-dependent records are also keyed by the current
                                    // correlation tempDepCorr, while other record types are read
                                    // by type and component only. The result replaces ccData.
                                    if(aType  == TDMAccess.PureComponentData.PureCompDataType.TDMUTIL_TEMPDEPDATA)
                 			 myLib.getPureComponentData(listView1.Tag.ToString(),
                                        "PURECOMP", (int)aType,tempDepCorr,
                                        bCI, out ccData);
                                    else
						myLib.getPureComponentData(listView1.Tag.ToString(),
                                        "PURECOMP", (int)aType,
                                        bCI, out ccData);
      
                                  // Single-slot argument array for the reflected property setter.
                                  Object[] args = new Object[1];

                     #region Assign value to obj

                            // Alpha-name records keep arrays indexed by equation-of-state row, and
                            // eosIndex picks the element for the edited row.
                            if (aType == TDMAccess.PureComponentData.PureCompDataType.e_alphanames)
                            {
                                   int eosIndex = alphaUtilData.getEosIndex(row,gridx, myGridSetStyle);

                                   // Alpha-name edits read the text from the cell's UserData
                                   // string array, not from the converted value2Change.
                                   string eosValue = ((String[])srcCell.UserData)[0];

                                   switch(cellHeader)
                                   {
                                   case "FORM":
                                                 // FORM values are parsed as Int32 and stored in a
                                                 // long array. Blank or NULLDATA_STR input stores
                                                 // -2111111111.
                                                 long[] eosAlphaFormValues = ((AlphaCompData)ccData).FORM;

                                               if (!eosValue.Equals("") && !eosValue.Equals(TdmUtils.NULLDATA_STR))
                                               {                                               
                                                     eosAlphaFormValues[eosIndex] = Int32.Parse(eosValue, System.Globalization.NumberStyles.Any);
                                                     
                                               }
                                               else
                                               {
                                                     eosAlphaFormValues[eosIndex] = -2111111111L;
                                               }

                                           ((AlphaCompData)ccData).FORM = eosAlphaFormValues;
                                           break;

                                   case "DEVIATION":
                                                  // DEVIATION is a double array. Blank or null-marker
                                                  // input stores -1.5e+35.
                                                  double[] eosAlphaDeviationValues = ((AlphaCompData)ccData).DEVIATION; 

                                              if (!eosValue.Equals("") && !eosValue.Equals(TdmUtils.NULLDATA_STR))
                                              {                                                                                                
                                                    eosAlphaDeviationValues[eosIndex] = Double.Parse(eosValue, System.Globalization.NumberStyles.Any);                                                       
                                              }
                                              else
                                              {
                                                    eosAlphaDeviationValues[eosIndex] = -1.5e+35;
                                              }      

                                             ((AlphaCompData)ccData).DEVIATION = eosAlphaDeviationValues;
                                              break;

                                   default:
                                                 // Any other heading is a coefficient column.
                                                 // getCoeffIndex maps the grid column to the second
                                                 // index, so the element set is COEFF[eosIndex,
                                                 // coeffColumn].
                                                 int coeffColumn = alphaUtilData.getCoeffIndex(cI,gridx,myGridSetStyle);

                                                 double[,] coeffAlphaValues = ((AlphaCompData)ccData).COEFF;

                                                 if (!eosValue.Equals("") && !eosValue.Equals(TdmUtils.NULLDATA_STR))
                                                 {                                                                                                       
                                                    coeffAlphaValues[eosIndex,coeffColumn] = Double.Parse(eosValue, System.Globalization.NumberStyles.Any);
                                                     
                                                 }
                                                 else
                                                 {
                                                     coeffAlphaValues[eosIndex,coeffColumn] = -1.5e+35;
                                                 }   
                                                 
                                                ((AlphaCompData)ccData).COEFF = coeffAlphaValues;
                                               break;
                                      }

                            }
                            else
                            {
                                    // For other record types, the first public property of t whose
                                    // name equals the heading receives the value. If none matches,
                                    // the record is written back unchanged.
                                    System.Reflection.PropertyInfo[] prop = t.GetProperties();

                                    foreach (System.Reflection.PropertyInfo p in prop)
                                    {
                                           if (p.Name == cellHeader)
                                           {
                                 
                                                 // Blank or null-marker input becomes -1.5e+35 for
                                                 // double properties and -2111111111 for int
                                                 // properties. For any other property type the text
                                                 // is passed on as it is.
                                                 if (value2Change.ToString().Trim().Equals(TdmUtils.NULLDATA_STR) || value2Change.ToString().Trim().Equals(""))
                                                 {
                                                        if (p.PropertyType == typeof(double))
                                                              value2Change = -1.5e+35;
                                                        else if (p.PropertyType == typeof(int))
                                                              value2Change = -2111111111;
                                                 }

                                                 // ChangeType converts to the property's type, for
                                                 // example the string "12" becomes 12 for an int
                                                 // property. A string that cannot be converted throws
                                                 // here, before anything is written.
                                                 Object convertedType = System.Convert.ChangeType(value2Change, p.PropertyType);
                                                 args.SetValue(convertedType, 0);
                                                 p.GetSetMethod().Invoke(ccData, args);

                 
                                                 break;

                 
                                           }
                                    }
                               }
                      #endregion

				     // Writes the record back with the same key split as the read: tempDepCorr is
				     // included only for temperature-dependent data.
				     if (aType==TDMAccess.PureComponentData.PureCompDataType.TDMUTIL_TEMPDEPDATA)
                                    myLib.setPureCompData(this.Tag.ToString(),
                                          listView1.Tag.ToString(), "PURECOMP",(int)aType, 
                                          bCI, ccData,tempDepCorr);
					else
                                    myLib.setPureCompData(this.Tag.ToString(),
                                          listView1.Tag.ToString(), "PURECOMP",(int)aType, 
                                          bCI, ccData);
                                          
                        
                        // The recolour is skipped for blank entries, so the style set by the
                        // required or additional check above remains.
                        if (!chkWeather4Empty)
                               dataValidn.setColorCode(actualFileLocation, currentTab, listView1.Tag.ToString(), PURECOMPTAG.ToString(), (int)aType, bCI, null, tempDepCorr, gridx, row, col, indexBreak, out boolTrigger, this.colourList);
                   
                        // Releases the library on the normal path of the write branch.
                        myLib.releaseLib();

                }
              }

    /// <summary>
    /// Applies a new coefficient count from numCoefDisp: stores it in numTempDepCoeffs, revalidates
    /// the current correlation, and makes only that many of the ten coefficient boxes editable.
    /// Example: value 3 with WRITEACCESSTAG non-zero leaves boxes 0 to 2 editable and 3 to 9
    /// read-only. With WRITEACCESSTAG zero, all ten are read-only.
    /// </summary>
    private void numCoefDisp_ValueChanged(object sender, EventArgs e)
    {
         try
         {
             int columns = Convert.ToInt32(numCoefDisp.Value);
             this.numTempDepCoeffs = columns;

             validateTdeps(this.tDepProps[this.tempDepCorr]);

             bool boolReadOnly = ((Convert.ToInt32(WRITEACCESSTAG) != 0) ? true : false);

             // The loop always covers ten slots, so tempDepCoeffs must hold at least ten editors.
             for (int i = 0; i < 10; i++)
             {
                 if (i < columns)
                 {
                     tempDepCoeffs[i].setReadOnly(!boolReadOnly);
                     tempDepCoeffs[i].disableUnit();
                 }
                 else
                 {
                     tempDepCoeffs[i].setReadOnly(true);
                 }
             }
         }
         finally
         {
             // Runs in finally so the plot and estimate commands are refreshed even if parsing or
             // validation throws.
             EnablePlotEstimateCommands();
         }
    }

    

    /// <summary>
    /// Sets the colour for each colourList index used by the handlers: 0 blue, 1 yellow, 2 red, 3
    /// green. Index 2 paints validation errors and missing required values, and index 1 missing
    /// additional values. Other indices are reached through indexBreak, so colourList needs at
    /// least four slots.
    /// </summary>
    private void setZaldelinColorStd()
    {
       colourList[0] = System.Drawing.Color.Blue;
       colourList[1] = System.Drawing.Color.Yellow;
       colourList[2] = System.Drawing.Color.Red;
       colourList[3] = System.Drawing.Color.Green;

  
    }
    
    /// <summary>
    /// Clears the validation state and remembered cell position shared by the cell handlers, so a
    /// tab change does not carry an earlier error or message forward.
    /// </summary>
    private void resetDataOnChangeTabButton()
    {
        boolError = false;
        message = null;
        row = 0;
        col = 0;
    }

    /// <summary>
    /// Always returns true, so no tab switch is blocked.
    /// </summary>
    private bool isTabSwitchValid()
    {
        return true;

    }
    /// <summary>
    /// Always returns true, so no button click is blocked.
    /// </summary>
    private bool isButtonClickValid()
    {
        return true;
    }
    /// <summary>
    /// Always returns true, so no radio button click is blocked.
    /// </summary>
    private bool isRadioButtonClickValid()
    {
        return true;
    }

    /// <summary>
    /// Reacts to a committed choice in corrNo. It validates the correlation, confirms overrides,
    /// and shows the exponential factor for equations 3 and 4. If the equation applies, it resets
    /// the coefficients, refreshes temperature units and loads the equation picture; otherwise it
    /// reverts to the previous selection. Senders other than corrNo only mark the data as changed.
    /// </summary>
    private void tDep_DropCommitted(object sender, EventArgs e)
    {
        try
        {
            // tDepChanged is set up front and restored when the choice is rejected, so an
            // abandoned selection does not trigger a save in writeTDepData.
            bool tDepChangedBefore = this.tDepChanged;
            this.tDepChanged = true;
            //corrNo event handler

            if ((ComboBox)sender == corrNo)
            {
                validateTdeps(this.tDepProps[this.tempDepCorr]);
                int iValueSelected = 0;

                // "None" maps to 0; any other text must parse as an integer.
                if (!corrNo.Text.Equals("None"))
                      iValueSelected = Convert.ToInt32(corrNo.Text);

                // A positive equation while groupBox13 is visible asks before overwriting.
                // Answering No resets the selection to None and continues with 0.
                if (iValueSelected > 0 && groupBox13.Visible==true)
                {
                       DialogResult resu = MessageBox.Show("Correlation data for this property  already exists in the user library  with a correlation data supported by a higher version of TDM.Would you like to override the existing temperature dependent property data?.",
                       "Correlation data override", MessageBoxButtons.YesNo, MessageBoxIcon.Information);

                       if (resu == DialogResult.No)
                       {
                              corrNo.Text = "None";
                              iValueSelected = 0;
                       }
                   
                }

                // Equations 3 and 4 use an exponential factor. Its box is shown and reset to
                // "1.0", which isValidExpFactor accepts.
                if (iValueSelected == 4 || iValueSelected == 3)
                {
                    expFactor.Visible = true;
                    expFactor.Text = "1.0";
                    expFacLabel.Visible = true;
                }
                else
                {
                    expFactor.Visible = false;
                    expFacLabel.Visible = false;

                }
                // eqnIndependent can only be true when eqnApplicable is, so the reset loop runs
                // only for an equation that applies to this property and does not depend on the
                // correlation id.
                bool eqnApplicable = dataValidn.IsEqnApplicableToCorrId(iValueSelected, tempDepCorr);
                bool eqnIndependent = eqnApplicable && dataValidn.IsEqnNotDependentOnCorrId(iValueSelected, tempDepCorr);
                for (int i = 0; i < 10 && eqnIndependent; i++)
                {
                    tempDepCoeffs[i].setReadOnly(true);
                   // The text-changed handler is detached during the reset and reattached
                   // afterwards, so tDep_TextChanged does not run for changes made while
                   // resetting.
                   tempDepCoeffs[i].c1NumericEdit1.TextChanged -= new System.EventHandler(this.tDep_TextChanged);

                    tempDepCoeffs[i].VALUE = 0;
                    // Equation 39 gets 0.38 in its third coefficient, and every other coefficient
                    // is zeroed.
                    if (iValueSelected == 39 && i == 2)
                    {
                        tempDepCoeffs[i].VALUE = 0.38;
                    }

                   tempDepCoeffs[i].c1NumericEdit1.TextChanged += new System.EventHandler(this.tDep_TextChanged);

                }

                // An equation that does not apply to this property reverts to the previous choice
                // and restores the changed flag.
                if (eqnApplicable==false)
                {
                   
                    // On rejection, the changed flag and the previous selection are restored. A
                    // previous equation of 0 is shown as None.
                    this.tDepChanged = tDepChangedBefore;
                    
                        if (prevSelectEqnNo == 0)
                        {
                         corrNo.SelectedItem="None";
                        }
                        else
                        {
                        corrNo.SelectedItem=prevSelectEqnNo.ToString();
                        }
                    
                    
                    return;
                }
                else if (eqnIndependent == false)
                {
                    // Same revert as above, for an equation that applies but depends on the
                    // correlation id.
                    this.tDepChanged = tDepChangedBefore;
                    
                    if (prevSelectEqnNo == 0)
                    {
                    corrNo.SelectedItem="None";
                    }
                    else
                    {
                    corrNo.SelectedItem=prevSelectEqnNo.ToString();
                    }
                    
                    return;
                }

                // Temperature units are refilled only when the equation actually changes. The
                // current unit is kept if the new list offers it; otherwise the first entry is
                // chosen. Example: if the new list offered K and R, a current C would become K.
                if (prevSelectEqnNo != iValueSelected)
                {
                    String curTempUnit = tempUnt.Text;
                    this.tempUnt.Items.Clear();

                    tempUnt.Items.AddRange(TdmUtils.GetApplicableTempUnits(corrNo.Text));
                    
                    if (curTempUnit.Trim().Length == 0 || tempUnt.Items.Contains(curTempUnit)==false)
                    {
                        this.tempUnt.Text = tempUnt.Items[0].ToString();
                    } else
                        this.tempUnt.Text = curTempUnit;

                     
                }
                // True when WRITEACCESSTAG is non-zero. Boxes are then set editable by passing its
                // negation to setReadOnly.
                bool boolReadOnly = ((Convert.ToInt32(WRITEACCESSTAG) != 0) ? true : false);
                HandleLogBasisMaxCoeffConstraints(iValueSelected, boolReadOnly);


                // The coefficient count goes back to its minimum, and only that many leading boxes
                // are made editable when write access is set. Boxes above the minimum are not
                // touched here.
                numCoefDisp.Value = numCoefDisp.Minimum;
                for (int i = 0; i < numCoefDisp.Minimum; i++)
                {
                    tempDepCoeffs[i].setReadOnly(!boolReadOnly);
                }
                // The old image is detached from the box before it is disposed, so the box never
                // points at a disposed image.
                System.Drawing.Image prevPropImage = this.propBox.Image;
                //initializing with the default picture.

                this.propBox.Image = null;

                if (prevPropImage != null) prevPropImage.Dispose();
                // Picture path for the chosen equation. If the file is missing, the box stays
                // empty.
                String pCorrPic = TDMAccess.RGUtil.getInstance().GetCalcOptionEqnFilePath("PROPERTY", iValueSelected, "", (short)0);

                if (System.IO.File.Exists(pCorrPic))
                {
                    this.propBox.Image = System.Drawing.Image.FromFile(pCorrPic);

                    // Images shorter than the box are ratio-stretched, and taller ones get
                    // scrolling.
                    if (propBox.Size.Height > this.propBox.Image.Size.Height)
                    {
                        this.propBox.ImageSizeMode = SizeMode.RatioStretch;
                    }
                    else
                        this.propBox.ImageSizeMode = SizeMode.Scrollable;
                }
                else
                {
                    this.propBox.Image = null;
                }
                // Updated only for an accepted selection, which is the value the revert paths
                // restore.
                prevSelectEqnNo = iValueSelected;
            }
        }
        finally
        {
            EnablePlotEstimateCommands();
        }
    }

    /// <summary>
    /// Any coefficient edit revalidates the current correlation and marks the temperature-dependent
    /// data as changed for writeTDepData.
    /// </summary>
    private void tDep_TextChanged(object sender, System.EventArgs e)
    {
        try
        {
            validateTdeps(this.tDepProps[this.tempDepCorr]);
            this.tDepChanged = true;
        }
        finally
        {
            EnablePlotEstimateCommands();
        }
    }

    /// <summary>
    /// Checks the exponential factor on each keystroke. Invalid text sets an error on the box and
    /// disables the estimate button. Valid text clears the error, re-enables the button and marks
    /// the data as changed, so only valid text can cause a save.
    /// </summary>
    private void expFactor_TextChanged(object sender, System.EventArgs e)
    {
        try
        {
            if (isValidExpFactor() == false)
            {
                errProviderExpFactor.SetError(expFactor, "Invalid exponential factor");
                enableTempDepButtons(false);
            }
            else
            {
                errProviderExpFactor.SetError(expFactor, "");
                enableTempDepButtons(true);
                this.tDepChanged = true;
            }
        }
        finally
        {
            EnablePlotEstimateCommands();
        }
    }

    /// <summary>
    /// Checks the exponential factor only for equations 3 and 4; "None" counts as 0 and passes. For
    /// those two equations, text that does not parse or parses to zero fails: "0.0" or "abc" gives
    /// false, "2.5" gives true. The zero check matters because writeTDepData stores the reciprocal.
    /// </summary>
    private bool isValidExpFactor()
    {
        string correlation = corrNo.Text;

        if (correlation.Equals("None"))
            correlation = "0";

        int i = int.Parse(correlation.Trim());
        if (i == 3 || i == 4)
        {
            try
            {
                double expf =double.Parse(expFactor.Text.Trim(),System.Globalization.NumberStyles.Any);
                if (expf == 0.0)
                {
                    return false;
                }
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.Message);
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Only the property-estimate button follows this flag.
    /// </summary>
    private void enableTempDepButtons(bool boolEnable)
    {

        propValEstBtn.Enabled = boolEnable;

    }


    /// <summary>
    /// Leaving the coefficient-count control marks the data as changed, even if the value was not
    /// altered.
    /// </summary>
    private void numCoefDisp_Validated(object sender, System.EventArgs e)
    {
        try
        {
            this.tDepChanged = true;
        }
        finally
        {
            EnablePlotEstimateCommands();
        }
    }

    /// <summary>
    /// Saves the temperature-dependent correlation from the panel controls for the selected
    /// component. It returns without writing if WRITEACCESSTAG is zero, nothing changed, the last
    /// cell validation failed, the coefficient count is zero, or no item is selected. tDepChanged
    /// is cleared only after a completed write.
    /// </summary>
    private void writeTDepData()
    {
        if (((Convert.ToInt32(WRITEACCESSTAG) != 0) ? true : false) == false) return;

        if (this.tDepChanged == false) return;

        if (boolError == true)  return;

        if (numCoefDisp.Value == decimal.Zero) return;

        // So call is made to write data..
        dataModified = true;

        if (currentSel == null) return;

        // The selected list item supplies the component alias from its second column.
        ListViewItem selItem = this.currentSel;

        string alias = selItem.SubItems[1].Text;
        TDMAccess.LMDataAccess myLib = null;

        // A single open attempt. On failure, dataModified is reset and the write-protected message
        // is shown.
        myLib = OpenLibForWriting();

                    
                    if (myLib==null) 
 				{
                                    
                     dataModified = false;
                     MessageBox.Show("This file is write protected. Please unlock it from the tree."); 
                    return;  
 				}
	
        try
        {
        // An invalid factor ends the save; the finally block still releases the library.
        if (isValidExpFactor() == false)
        {
                   return;
        }

        

        #region Code that saves the Tdeps

        Object tdepObj = (Object)new TDMAccess.TempDepCompData();
        // The existing record for correlation tempDepCorr is read first, so any fields not set
        // below keep their stored values.
        myLib.getPureComponentData(listView1.Tag.ToString(), 
            "PURECOMP", 
                (int)TDMAccess.PureComponentData.PureCompDataType.TDMUTIL_TEMPDEPDATA,
                this.tempDepCorr, alias, out tdepObj);                          


        TDMAccess.TempDepCompData tDepCompData = (TDMAccess.TempDepCompData)tdepObj;

        // Temperature bounds come straight from the min and max editors.
        tDepCompData.MAXTEMP = (double)maxTVal.VALUE;
        tDepCompData.MINTEMP = (double)minTVal.VALUE;

        if (corrNo.Text.Equals("None"))
              tDepCompData.EQNNUM = 0;
        else
              tDepCompData.EQNNUM = Convert.ToInt32(corrNo.Text);

         // Visible coefficient count. For equations 3 and 4, one extra slot for the factor is
         // added below.
         int columns = Convert.ToInt32(numCoefDisp.Value);

        double[] tempVars;
        
        // Convert.ToInt32 throws on "None", and the catch turns that into the invalid-correlation
        // message and a return. A saved record therefore always names an equation. Example:
        // equation 3 with 5 coefficients allocates 6 slots.
        try
        {
            
             //For the 3 and 4 equations there is an extra coefficient (hcap). Need to allocate one extra element in the array
             if( (Convert.ToInt32(corrNo.Text) == 4) || (Convert.ToInt32(corrNo.Text) == 3))
                tempVars = new double[columns+1];
             else
                 tempVars = new double[columns];
        }
        catch
        {
             MessageBox.Show("Invalid TempDep correlation number was specified,\nspecification can not be saved", 
             "Invalid correlation number",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
                   return ;
        }


        for (int i = 0; i < columns; i++)
        {
            double tdepCoeffVal = tempDepCoeffs[i].VALUE;

            // Coefficients below -1.0e30 are stored as 1.0e-30 instead.
            if (tdepCoeffVal < -1.0e30)
            {
                tdepCoeffVal = 1.0e-30;
            }
            tempVars[i] = tdepCoeffVal;
        }

        // save exponential factor for equations 3 and 4
        if ((Convert.ToInt32(corrNo.Text) == 4) || (Convert.ToInt32(corrNo.Text) == 3))
            //For the 3 and 4 equations there is an extra coefficient (hcap). Need to allocate one extra element in the array
            tempVars[columns] = 1.0 / Convert.ToDouble(expFactor.Text);       

            //For the 3 and 4 equations there is an extra coefficient (hcap). Need to allocate one hcap element.
        if ((Convert.ToInt32(corrNo.Text) == 4) || (Convert.ToInt32(corrNo.Text) == 3))
         columns ++;

         // After the increment, NUMCOEFFS includes the extra slot. Example: equation 4, five
         // coefficients and factor "2.0" store the five values plus 0.5 in slot 5, and NUMCOEFFS
         // becomes 6.
         tDepCompData.NUMCOEFFS = columns;


        for (int i = 0; i < columns; i++)
        {
            // Copies each prepared value into the record through its indexer, up to the final
            // count.
            tDepCompData[i] = tempVars[i];
        }
        string propUnit = propUnt.Text;
        // "-mole" is removed from the unit text before the property ID lookup. The mass basis
        // below uses the unmodified text.
        propUnit = propUnit.Replace("-mole", "");
        tDepCompData.PROPUNIT  = TdmUtils.getPropertyID(tempDepCorr, propUnit);

        // Unit text maps to codes: K 10, C 11, R 12, F 13. Any other text leaves TEMPUNIT as read
        // from the library.
        switch (tempUnt.Text)
        {
	       case "K":
                tDepCompData.TEMPUNIT = 10;
                break;
	       case "R":
                tDepCompData.TEMPUNIT = 12;
                break;
	       case "C":
                tDepCompData.TEMPUNIT = 11;
                break;
	       case "F":
                tDepCompData.TEMPUNIT = 13;
                break;
        }

        // "Ln" gives LOGBASIS 1; any other text gives 2.
        if (logBasis.Text == "Ln") //change with the values used by rdm
            tDepCompData.LOGBASIS = 1;
        else tDepCompData.LOGBASIS = 2;





        // Reset, then immediately replaced by the basis that getMassBasis derives from the full
        // unit text.
        tDepCompData.MOLEWTBASIS = 0;

        tDepCompData.MOLEWTBASIS = TdmUtils.getMassBasis(propUnt.Text);

        // Written with the correlation key, matching the read above.
        myLib.setPureCompData(this.Tag.ToString(),
                                        listView1.Tag.ToString(),
                                        "PURECOMP",
                                        (int)TDMAccess.PureComponentData.PureCompDataType.TDMUTIL_TEMPDEPDATA,
                                        alias, (Object)tDepCompData, this.tempDepCorr);

        // Cleared only after the write call returns, so aborted or failed saves stay pending for
        // the next call.
        this.tDepChanged = false;
        }
        finally
        {
            // Runs on every path once the library is open, including the early returns for an
            // invalid factor or correlation.
            myLib.releaseLib();
        }

        #endregion



    }

 }
}
