/*
 * Builds and maintains the data-generation table, a grid with one row per selected variable
 * holding its usage, start, end, increment or point count and a hosted unit control, and reacts to
 * unit changes both there and in the main data set grid. initializeDataGenDtlsGrid fills the
 * method-slate list and decides whether generation may start. When btnDiagnostics has no Tag, it
 * also rebuilds the rows by calling setdatagengrid for each variable. setdatagengrid reads the
 * matching entry of colHeader, fills the row and attaches a unit control whose Tag and cell
 * UserData share one array holding the row's unit and row index. When that control's unit changes,
 * l_uom_DatGen_UnitChanged rescales start and end and records the new unit in datagendisplay_uom,
 * which initializeDataGenDtlsGrid clears on each call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using C1.Win.C1FlexGrid;
using TDMAccess;
using TDMCtlLib;

namespace RegressCtlLib {
    /// This class evaluates inputs of datagen regression tables.
    public partial class DataSetControl : UserControl {

        // Method to initilize DataGen regression Table Grid
        private void initializeDataGenDtlsGrid() {
            // One header row plus one row per entry in dataTypeVarsView_Select1, so three
            // variables give four rows. Column 0 is fixed and holds the variable name.
            dataGen_VarDtls_Grid.Rows.Count = dataTypeVarsView_Select1.Items.Count + 1;
            dataGen_VarDtls_Grid.Cols.Count = 7;
            dataGen_VarDtls_Grid.Cols.Fixed = 1;

            // The diagnostic text is rebuilt from scratch: each component with a leading comma,
            // then the chosen data type and a note about persisting edits.
            DiagTextBox.Text = " Selected Components:-";
            for (int itr = 0; itr < dataSetCompsView.Items.Count; itr++) {
                DiagTextBox.Text += "," + dataSetCompsView.Items[itr].Text;
            }
            DiagTextBox.Text += "\n Selected DataType:-";
            DiagTextBox.Text += cmbDataType.SelectedItem.ToString();
            DiagTextBox.Text += "\n Note: By Default, Last Proper DataGeneration Values will be shown\n" +
                "To Persist any changes on the DataGeneration Table requires Clicking on Generate Table Button.";

            dataGen_VarDtls_Grid.AllowResizing = C1.Win.C1FlexGrid.AllowResizingEnum.Columns;

            // methodslates maps slate names to values whose string form is an integer id. The keys
            // become the combo items, and the values are read back as ids in the loop below.
            methodslates = rgServer.getmethodslates(dataSetObj.caseId, dataSetObj.dataSetId);
            ArrayList methodslatename = new ArrayList(methodslates.Keys);
            cmbMethodSlate.Items.Clear();
            cmbMethodSlate.Items.AddRange(methodslatename.ToArray()); 
            // The stored slate id for table generation selects which name is shown. If no value
            // matches, this loop sets no name.
            int methodslateId = rgServer.GetMethodSlateForTableGen(dataSetObj.caseId, dataSetObj.dataSetId);
            foreach(object name in methodslates.Keys)
            {
                if(methodslateId == Convert.ToInt32(methodslates[name].ToString()))
                {
                    cmbMethodSlate.Text = name.ToString();
                    break;
                }
            }

            // Methodslate setting for selected Regress Type
            setBorderColor(cmbMethodSlate, System.Drawing.Color.LightGray);
            // For any data type other than Temp Dependent a method slate is required: without one
            // the generate button is disabled and the combo border turns red. Otherwise generation
            // is allowed only while btnDiagnostics carries no Tag.
            if (((string)cmbDataType.SelectedItem != "Temp Dependent") && (cmbMethodSlate.Text == "")) {
                btnGenerateData.Enabled = false;
                DiagTextBox.Text += "\nNote:Regression Types HMIX,VMIX,GAMMA,EQUIL require Method Slate Selected to Generate Data";
                setBorderColor(cmbMethodSlate, System.Drawing.Color.Red);
            }
            else if (btnDiagnostics.Tag != null)
                btnGenerateData.Enabled = false;
            else
                btnGenerateData.Enabled = true;
                
            // A chosen slate on a non-temp-dependent type gets a blue border, replacing the light
            // gray set above.
            if (!cmbMethodSlate.Text.Trim().Equals("") && ((string)cmbDataType.SelectedItem != "Temp Dependent"))
                setBorderColor(cmbMethodSlate, System.Drawing.Color.Blue);

            // Units recorded by earlier unit changes are dropped, so the next change on a row
            // converts from the unit held in its control's Tag.
            datagendisplay_uom.Clear();
            
            //Prepares Grid only if DiagTextBox is closed
            if (btnDiagnostics.Tag == null) {
                //Disable Select Column for No.Of Variables
                dataGen_VarDtls_Grid.Rows.Fixed = 1;
                // Column 5 of every data row starts as Incr. with its style, and column 2 gets the
                // active style. setdatagengrid then overwrites these values row by row.
                CellRange Grid_data_Incr = dataGen_VarDtls_Grid.GetCellRange(1, 5, dataTypeVarsView_Select1.Items.Count, 5);
                Grid_data_Incr.Style = dataGen_VarDtls_Grid.Styles[DATAGEN_STYLE_INCR_POINTS];
                Grid_data_Incr.Data = (string)"Incr.";
                CellRange Usage_Type = dataGen_VarDtls_Grid.GetCellRange(1, 2, dataTypeVarsView_Select1.Items.Count, 2);
                Usage_Type.Style = dataGen_VarDtls_Grid.Styles[DATAGEN_STYLE_ACTIVE];

                ((RowCol)dataGen_VarDtls_Grid.Cols[2]).DataType = typeof(string);
                ((RowCol)dataGen_VarDtls_Grid.Cols[3]).DataType = typeof(double);
                ((RowCol)dataGen_VarDtls_Grid.Cols[4]).DataType = typeof(double);
                ((RowCol)dataGen_VarDtls_Grid.Cols[5]).DataType = typeof(string);
                ((RowCol)dataGen_VarDtls_Grid.Cols[6]).DataType = typeof(double);


                dataGen_VarDtls_Grid.Cols[0].Width = 80;
                dataGen_VarDtls_Grid.Cols[1].Width = 45;
                dataGen_VarDtls_Grid.Cols[2].Width = 77;
                dataGen_VarDtls_Grid.Cols[3].Width = 77;
                dataGen_VarDtls_Grid.Cols[4].Width = 77;
                dataGen_VarDtls_Grid.Cols[5].Width = 77;
                dataGen_VarDtls_Grid.Cols[6].Width = 77;
                dataGen_VarDtls_Grid[0, 0] = "VARIABLE";
                dataGen_VarDtls_Grid[0, 1] = "UOM";
                dataGen_VarDtls_Grid[0, 2] = "USAGE";
                dataGen_VarDtls_Grid[0, 3] = "START";
                dataGen_VarDtls_Grid[0, 4] = "END";
                dataGen_VarDtls_Grid[0, 5] = "SEL.TYPE";
                dataGen_VarDtls_Grid[0, 6] = "VALUE";            

                // colHeader is shared with setdatagengrid and l_uom_DatGen_UnitChanged, which
                // index into it by the position found in the name search below.
                colHeader = dataSetObj.DATACOLINFO;
                string[] activeComps = getActiveCompsList(true);

                // Unit controls from a previous build are disposed and removed before new ones are
                // hosted, so hc1 holds only the controls of the current rows.
                foreach (TDMCtlLib.HostedControl h in hc1)
                        h._ctl.Dispose();
                hc1.Clear();
                dataGen_VarDtls_Grid.Controls.Clear();
                
                // itemidx is the grid row. The list item is at itemidx - 1 because row 0 is the
                // header.
                for (int itemidx = 1; itemidx < dataTypeVarsView_Select1.Items.Count + 1; itemidx++) {

                    DSVarInfo t = (DSVarInfo)dataTypeVarsView_Select1.Items[itemidx - 1].Tag;
                    if (t.isNComp == 0) {

                        string varname = rgUtilObj.GetVarNameFromDesc(dataTypeVarsView_Select1.Items[itemidx - 1].SubItems[0].Text);
                        dataGen_VarDtls_Grid[itemidx, 0] = varname;
                        int i;
                        // The search stops at the first column entry whose name equals the
                        // variable name. That index becomes the source of the row's values in
                        // setdatagengrid.
                        for (i = 0; i < colHeader.Length; i++) {
                            if (colHeader[i].name == varname)
                                break;
                        }
                        setdatagengrid(itemidx, i);
                    }
                    if (t.isNComp == 1) {
                        // Only ncomps == 0 does any work, so each per-component variable fills one
                        // row, labelled with the first active component in brackets. With no
                        // active components the row stays unfilled.
                        for (int ncomps = 0; ncomps < activeComps.Length; ncomps++) {
                            if (ncomps == 0) {
                                string varname = rgUtilObj.GetVarNameFromDesc(dataTypeVarsView_Select1.Items[itemidx - 1].SubItems[0].Text);
                                dataGen_VarDtls_Grid[itemidx, 0] = varname + "(" + activeComps[ncomps] + ")";
                                int i;
                                for (i = 0; i < colHeader.Length; i++) {
                                    if (colHeader[i].name == varname)
                                        break;
                                }
                                setdatagengrid(itemidx + ncomps, i);
                            }
                        }
                    }
                }
                // Called once all rows are filled and their hosted unit controls are in hc1.
                updateGridCustomControl();
            }

            // Allow Editing for all Rows
            for (int r = 1; r < dataGen_VarDtls_Grid.Rows.Count; r++) {
                // Every data row is first made editable. The data-type checks below then lock some
                // of them.
                dataGen_VarDtls_Grid.Rows[r].AllowEditing = true;
            }
            // T variable for Temp dependent Type Regression
            if (cmbDataType.Text.ToUpper().Equals("TEMP DEPENDENT")) {
                // With exactly two variables (three rows counting the header), the row not
                // labelled T is locked. If row 1 is T, row 2 is locked; otherwise row 1.
                if (dataGen_VarDtls_Grid.Rows.Count == 3) {
                    int rowPos = 1;
                    if (((string)dataGen_VarDtls_Grid[1, 0]).ToString().Equals("T")) {
                        rowPos = 2;
                    }
                    dataGen_VarDtls_Grid.Rows[rowPos].AllowEditing = false;
                }
            }
            else if (cmbDataType.Text.ToUpper().Equals("EQUILIBRIUM")) {
                
                // For equilibrium, checking both isobaric and isothermal locks every row, while
                // checking only one locks just the P and T rows. With neither checked, all rows
                // stay editable.
                if (chkBoxIsobaric.Checked || chkBoxIsothermal.Checked) {
                    bool chkbothisothermispbaric = chkBoxIsobaric.Checked && chkBoxIsothermal.Checked;
                    if (chkbothisothermispbaric) {
                        for (int r = 1; r < dataGen_VarDtls_Grid.Rows.Count; r++)
                            dataGen_VarDtls_Grid.Rows[r].AllowEditing = false;
                    }
                    else {
                        for (int r = 1; r < dataGen_VarDtls_Grid.Rows.Count; r++) {
                            if (((string)dataGen_VarDtls_Grid[r, 0]).ToString().Equals("P") || ((string)dataGen_VarDtls_Grid[r, 0]).ToString().Equals("T")) {
                                dataGen_VarDtls_Grid.Rows[r].AllowEditing = false;
                            }
                        }
                    }
                }
            }
            
            // Runs on every call, including calls where the rows were not rebuilt.
            InvalidateUsageColumnInDataGenGrid();           
        }

        // Method to Set DataGen table Row values when Data Generation Step is invoked
        public void setdatagengrid(int index, int uomindex) {
            // Fills one row from colHeader[uomindex]. Start and end are converted from MTInternal
            // into the entry's table unit and left blank when the stored value is zero or below.
            // Next comes either an increment or a point count, then a hosted unit control in
            // column 1.
            int itemidx = index;
            UOMServ uomserv = UOMServ.instance();

            // The stored usage enum name is replaced by a display word. A name matching none of
            // the four cases is shown as stored.
            dataGen_VarDtls_Grid[itemidx, 2] = colHeader[uomindex].e_tblGenVarType;

            if ((string)dataGen_VarDtls_Grid[itemidx, 2] == "NOENTRY_DSGENVARTYPE")
                dataGen_VarDtls_Grid[itemidx, 2] = "None";
            if ((string)dataGen_VarDtls_Grid[itemidx, 2] == "DSGENVARTYPE_OUTPUT")
                dataGen_VarDtls_Grid[itemidx, 2] = "Output";
            if ((string)dataGen_VarDtls_Grid[itemidx, 2] == "DSGENVARTYPE_VARY")
                dataGen_VarDtls_Grid[itemidx, 2] = "Vary";
            if ((string)dataGen_VarDtls_Grid[itemidx, 2] == "DSGENVARTYPE_FIX")
                dataGen_VarDtls_Grid[itemidx, 2] = "Fix";

            //Data Generation Start,end,incr,point values
            //Start
            if (colHeader[uomindex].tblGenBeg > 0)
                dataGen_VarDtls_Grid[itemidx, 3] = TdmUtils.formatData(Convert.ToDouble(uomserv.convert(Convert.ToDouble(colHeader[uomindex].tblGenBeg), colHeader[uomindex].dim, "MTInternal", colHeader[uomindex].tblGenUom)).ToString());
            else
                dataGen_VarDtls_Grid[itemidx, 3] = "";

            //End
            if (colHeader[uomindex].tblGenEnd > 0)
                dataGen_VarDtls_Grid[itemidx, 4] = TdmUtils.formatData(Convert.ToDouble(uomserv.convert(Convert.ToDouble(colHeader[uomindex].tblGenEnd), colHeader[uomindex].dim, "MTInternal", colHeader[uomindex].tblGenUom)).ToString());
            else
                dataGen_VarDtls_Grid[itemidx, 4] = "";

            //Incr
            if (colHeader[uomindex].tblGenDoIncr) { 
                dataGen_VarDtls_Grid[itemidx, 5] = "Incr.";

                // The increment is converted as a difference: subtracting the converted zero
                // removes any fixed offset in the conversion. For a conversion y = 1.8x + 32, an
                // increment of 10 gives 50 - 32 = 18, not 50.
                if (colHeader[uomindex].tblGenIncr > 0)
                {
                    dataGen_VarDtls_Grid[itemidx, 6] =
                                    TdmUtils.formatData(Convert.ToDouble(uomserv.convert(Convert.ToDouble(colHeader[uomindex].tblGenIncr),
                                                            colHeader[uomindex].dim, "MTInternal", colHeader[uomindex].tblGenUom)
                                                    - uomserv.convert(Convert.ToDouble(0), colHeader[uomindex].dim, "MTInternal",
                                                            colHeader[uomindex].tblGenUom)).ToString());
                }
                else
                    dataGen_VarDtls_Grid[itemidx, 6] = "";
            } 
            else {
                // When increments are off, column 5 reads No.of Points and column 6 holds the
                // stored point count, which is not unit-converted.
                dataGen_VarDtls_Grid[itemidx, 5] = "No.of Points";
                dataGen_VarDtls_Grid[itemidx, 6] = TdmUtils.formatData(colHeader[uomindex].tblGenPoints.ToString());
            }

            //Extracting UOM from TdmCorevariable
            string uom = "";
            // The control is hosted in column 1 of this row and kept in hc1.
            // initializeDataGenDtlsGrid disposes it on the next rebuild, and
            // l_uom_DatGen_UnitChanged searches hc1 for it.
            AxPVUOMLib.AxPVUOM l_uom = new AxPVUOMLib.AxPVUOM();
            TDMCtlLib.HostedControl dummy1 = new TDMCtlLib.HostedControl(dataGen_VarDtls_Grid, l_uom, itemidx, 1);
            hc1.Add(dummy1);
            // The displayed unit is the entry's table unit when set. Otherwise it is the entry's
            // own unit, or the dimension's default unit when that is empty too.
            if (colHeader[uomindex].tblGenUom == "") {
                if (colHeader[uomindex].uom != "")
                    uom = colHeader[uomindex].uom;
                else
                    uom = CustomUomSlate.instance().getDefaultUomValue(colHeader[uomindex].dim);
                l_uom.UOMClass = colHeader[uomindex].dim;
                l_uom.Unit = uom;
            }
            else {
                uom = colHeader[uomindex].tblGenUom;
                l_uom.UOMClass = colHeader[uomindex].dim;
                l_uom.Unit = uom;
            }
            // data1 is shared by the control's Tag and the unit cell's UserData. It holds [0] the
            // display token for MTInternal, [1] the current unit, [2] the grid row and [3] the
            // unit class. l_uom_DatGen_UnitChanged reads [1] as the previous unit and [2] as the
            // row.
            object[] data1 = new object[4];
            data1[0] = UOMServ._instance.getDisplay(colHeader[uomindex].dim, "MTInternal", "token");
            //sets tblGenUom value to UOM if the case is internal to the system
            if (colHeader[uomindex].tblGenUom.Trim().Length > 0)
                data1[1] = (object)colHeader[uomindex].tblGenUom;
            else {
                // With no table unit, [1] takes the dimension's default unit, falling back to the
                // displayed unit only when the default is null.
                Object obj = CustomUomSlate.instance().getDefaultUomValue(colHeader[uomindex].dim);
                if (obj == null)
                    data1[1] = (object)uom;
                else
                    data1[1] = (object)obj;
            }
            data1[2] = (object)itemidx;
            data1[3] = (object)l_uom.UOMClass;
            l_uom.Tag = (object)data1;
            CellRange c1 = dataGen_VarDtls_Grid.GetCellRange(itemidx, 1);
            c1.UserData = data1;

            // This writes back through uomindex, so the stored unit lands on the column entry
            // matched by name.
            colHeader[uomindex].tblGenUom = data1[1].ToString();

            //Adding UomChnaged event
            l_uom.UnitChanged += new AxPVUOMLib._DPVUOMEvents_UnitChangedEventHandler(l_uom_DatGen_UnitChanged);

            // Disabling Cells for output Variable type
            if ((string)dataGen_VarDtls_Grid[itemidx, 2] == "Output")
            {
                // Output rows have every cell from column 3 to the last column cleared and given
                // the grey style, so start, end, selection type and value are blank.
                CellStyle disableCell = dataGen_VarDtls_Grid.Styles.Add("Output");
                disableCell.BackColor = SystemColors.Control;
                for (int k = 3; k < dataGen_VarDtls_Grid.Cols.Count; k++) {
                    dataGen_VarDtls_Grid[itemidx, k] = null;
                    dataGen_VarDtls_Grid.SetCellStyle(itemidx, k, disableCell);
                }
            }

        }

        /// <summary>
        /// Builds a list view column header whose width spans the whole list view.
        /// </summary>
        private ColumnHeader getListViewColHeader(string colDisplayName, ListView lv) {
            ColumnHeader ch = new ColumnHeader();
            ch.Text = colDisplayName;
            ch.Width = lv.Width;
            return ch;
        }

        /// <summary>
        /// Reuses the tab change handler, passing a null sender and empty event arguments.
        /// </summary>
        public void checkForModifiedData() {
            EventArgs evArg = new EventArgs();
            tabControl1_SelectedIndexChanged(null, evArg);
        }

        /// <summary>
        /// Handles a unit change on a unit control of the main data set grid. boolUomBatchProcess
        /// is set for the duration of the cell rewrite and cleared at the end.
        /// </summary>
        private void l_uom_UnitChanged(object sender, AxPVUOMLib._DPVUOMEvents_UnitChangedEvent e) {
            boolUomBatchProcess = true;
            // Data rows start at row 2 of dataSetGrid, and the per-row arrays are indexed from
            // there, so row 2 reads element 0.
            int lVal = 2;
            int col;
            bool[] isNonBlankData;
            double[] dvalue, uData;
            bool flaguservaluehasbeenchanged;
            int UomCol;
            int errIndex;
            string varname;

            var activeComps = getActiveCompsList(true);
            // The helper supplies the column plus per-row arrays. Where the user value has
            // changed, dvalue is written as cell text; otherwise uData is stored in UserData.
            // Blank cells are marked by isNonBlankData.
            TDMCtlLib.C1FlexGridUtil.l_uom_UnitChanged(sender, e, lVal, dataSetGrid, out col,
                    out flaguservaluehasbeenchanged, out isNonBlankData, out dvalue, out uData);
            bool hasFrac;
            int increment; var range = dataSetGrid.GetCellRange(0, col); object[] data1 = (object[])range.UserData; CellRange rng1;
            bool fracCode;
            for (UomCol = lVal; UomCol < dataSetGrid.Rows.Count; UomCol++) {
                rng1 = dataSetGrid.GetCellRange(UomCol, col);
                if (flaguservaluehasbeenchanged) {
                    rng1.Data = isNonBlankData[UomCol - lVal] ? TdmUtils.formatData(dvalue[UomCol - lVal].ToString()) : "";
                }
                else { //Normal UOM unit change
                    // Blank cells get -1.5E+35 in UserData in place of a value.
                    rng1.UserData = isNonBlankData[UomCol - lVal] ? uData[UomCol - lVal] : -1.5E+35;
                    double valueIsTooBig;
                    // Each rewritten cell is validated again and restyled by the result. If the
                    // check reports a fraction, updateFractionData runs for that cell.
                    fracCode = tdmDataValidn.isErrorDataInGrid(rng1.Data == null ? "" : rng1.Data.ToString(), out errIndex, out varname, UomCol, col, 1, activeComps.Length, out hasFrac, out increment, dataSetGrid, defaultDataGrid, false, out valueIsTooBig);
                    dataSetGrid.SetCellStyle(UomCol, col, GetCellStyle(col, fracCode, dataSetGrid));
                    if (hasFrac) {
                        updateFractionData(hasFrac, increment, new RowColEventArgs(UomCol, col));
                    }
                }
            }
            // The tooltip is updated to show the new unit.
            var l_uom = (AxPVUOMLib.AxPVUOM)sender;
            proTip.SetToolTip(l_uom, l_uom.Unit);
            //the next is very important. All old uom settings should be met by the new unit settings.
            rng1 = dataSetGrid.GetCellRange(0, col);
            // After the loop, the column's header cell takes the control's Tag as its UserData.
            rng1.UserData = ((Control)(AxPVUOMLib.AxPVUOM)sender).Tag;
            boolUomBatchProcess = false;
        }

        /// <summary>
        /// Handles a unit change on a control in the data generation grid.
        /// </summary>
        private void l_uom_DatGen_UnitChanged(object sender, AxPVUOMLib._DPVUOMEvents_UnitChangedEvent e) {
            UOMServ us = UOMServ.instance();
            AxPVUOMLib.AxPVUOM changedUomCntrl = (AxPVUOMLib.AxPVUOM)sender;
            // colHeader is reloaded from the data set before the hosted controls are searched.
            colHeader = dataSetObj.DATACOLINFO;
            int rownum = 0;
            // When the new unit differs from the default for its class, the matching hosted
            // control records the new unit as its override.
            foreach (TDMCtlLib.HostedControl ctrl in hc1) {
                if (ctrl._ctl.Equals(changedUomCntrl)) {
                    string defaultdim = TDMAccess.CustomUomSlate._instance.getDefaultUomValue(changedUomCntrl.UOMClass);
                    if (defaultdim != changedUomCntrl.Unit) {
                        ctrl.uom_ovrride = changedUomCntrl.Unit;
                        rownum = ((Row)ctrl._row).Index;
                    }
                }
            }
            object[] data1 = (object[])(((Control)changedUomCntrl).Tag);
            string prevUnit = data1[1].ToString();
            data1[1] = changedUomCntrl.Unit;
            // The row is taken from the Tag array, which setdatagengrid filled with the grid row.
            // The Tag and the unit cell's UserData both carry the new unit from here on.
            rownum = (int)data1[2];
            ((Control)changedUomCntrl).Tag = data1;
            CellRange c1 = dataGen_VarDtls_Grid.GetCellRange(rownum, 1);
            c1.UserData = data1;
            // Start and end are rescaled only when the event's lVal is 3; other values only record
            // the new unit. Each non-null cell is converted from the previous unit f to the new
            // unit and stored as a formatted double.
            if (e.lVal == 3 && ((Control)changedUomCntrl).Tag != null) {
                string f = "";
                // The previous unit comes from the display map once a unit change has been
                // recorded for this row, and from the unit held in the control's Tag before that.
                if (datagendisplay_uom.ContainsKey(rownum))
                    f = datagendisplay_uom[rownum].ToString();
                else
                    f = prevUnit;
                if ((dataGen_VarDtls_Grid[rownum, 3]) != null || (dataGen_VarDtls_Grid[rownum, 4] != null)) {
                    if ((dataGen_VarDtls_Grid[rownum, 3]) != null) {
                        double start_value = Convert.ToDouble(us.convert(Convert.ToDouble(dataGen_VarDtls_Grid[rownum, 3]), changedUomCntrl.UOMClass, f, changedUomCntrl.Unit));
                        dataGen_VarDtls_Grid[rownum, 3] = Convert.ToDouble(TdmUtils.formatData(start_value.ToString()));
                    }
                    if ((dataGen_VarDtls_Grid[rownum, 4]) != null) {
                        double end_value = Convert.ToDouble(us.convert(Convert.ToDouble(dataGen_VarDtls_Grid[rownum, 4]), changedUomCntrl.UOMClass, f, changedUomCntrl.Unit));
                        dataGen_VarDtls_Grid[rownum, 4] = Convert.ToDouble(TdmUtils.formatData(end_value.ToString()));
                    }
                }
            }
            // The map keeps one entry per row holding the latest unit, so the next change on this
            // row converts from it.
            if (datagendisplay_uom.ContainsKey(rownum)) {
                datagendisplay_uom.Remove(rownum);
                datagendisplay_uom.Add(rownum, changedUomCntrl.Unit);
            }
            else
                datagendisplay_uom.Add(rownum, changedUomCntrl.Unit);
            // Runs after every unit change on this grid, whether or not values were rescaled.
            updateGridCustomControl();
        }
    }
}
