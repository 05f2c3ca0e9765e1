/*
 * Fills a read-only statistics grid from per-data-set residual results, and handles editing,
 * clipboard keys, bound checks and sending results for the data-set and regression-parameter
 * grids. The statistics fill walks each data set's residual list. It converts values from internal
 * units to the user's default units and writes independent values first, then calculated and
 * experimental values with their percent deviation, stacking data sets row by row. Editing rules
 * are kept by the BeforeEdit handlers, while the key handler routes deletes and pastes through the
 * matching AfterEdit handler so they follow the normal edit path. Delete-like key presses and
 * later mouse-leave share isDeleteKeyPressed: a key press sets it, and leaving the parameter grid
 * reparses that grid and saves the parameter attributes. During a paste, isClipBooardOperation and
 * isInvalidData hold their values only for the life of one key event.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using TDMAccess;

namespace RegressCtlLib
{
    public partial class ScenarioControl : UserControl, IRGCtrlDelegate
    {
        /* Fill the basic statistics grid with the data points and residuals of each data set */
        private void SetDataPointsIntoStatsGrid(bool isTdepCorr, ArrayList residVars, int OFFSET, int count, int noOfComps, int NUM_REF_COLS, int startCol, int startRow, int[,] idxSc2Ds, int[,] idxDs2Sc)
        {
            // Reset for each data set, but every variable recomputes its own start column from its
            // id.
            int displayCol = 0;
            string defaultUom;
            string internalUom;
            C1.Win.C1FlexGrid.CellRange range;

            // Guarded so an empty grid is not indexed; the header cell keeps the component count
            // in its UserData.
            if (basicStatisticsGrid.Rows.Count > 0 && basicStatisticsGrid.Cols.Count > 0)
            {
                basicStatisticsGrid[0, 0] = "DataSet Name";
                range = basicStatisticsGrid.GetCellRange(0, 0);
                range.UserData = noOfComps;
            }

            // Rebuilt from scratch, so it ends with one entry per data set from OFFSET to count -
            // 1, in that order.
            ignoreObs.Clear();
            DSVarInfo varInfo;
            // Each data set takes a block of rows starting at startRow; the block height is the
            // point count of its independent data.
            for (int dsIndex = OFFSET; dsIndex < count; dsIndex++)
            {
                displayCol = startCol;
                // Each residual entry is a list: [0] int[] key, [1] dependent variable ids, [4]
                // independent variables, [5] dependent variables, [6] display name, [7] row data,
                // [8] the value added to ignoreObs.
                ArrayList dsResid = (ArrayList)residVars[dsIndex];
                int[] dsKey = (int[])dsResid[0];
                int[] depVarIds = (int[])dsResid[1];
                int numDepVars = depVarIds.Length;
                ArrayList indepVars = (ArrayList)dsResid[4];
                int numIndepVars = indepVars.Count;
                int numPoints = 0;

                /* independent variables */
                for (int varIndex = 0; varIndex < numIndepVars; varIndex++)
                {
                    // Each independent variable is a list of [0] a short variable id, used to
                    // locate its column, and [1] its values as double[] for one component or
                    // double[,] for several.
                    ArrayList indepVar = (ArrayList)indepVars[varIndex];
                    displayCol = GetDisplayColIndexForStats((short)indepVar[0], startCol);
                    if (indepVar[1].GetType() == typeof(double[]))
                    {
                        double[] values = (double[])indepVar[1];
                        numPoints = values.Length;
                        range = basicStatisticsGrid.GetCellRange(0, displayCol);
                        // The header cell of each variable column holds a DSVarInfo, whose dim
                        // selects the unit conversion.
                        varInfo = (DSVarInfo)range.UserData;
                        defaultUom = CustomUomSlate.instance().getDefaultUomValue(varInfo.dim);
                        internalUom = UOMServ._instance.getDisplay(varInfo.dim, "MTInternal", "token");
                        for (int pt = 0; pt < values.Length; pt++)
                        {
                            // Points equal to DUndef stay blank, but their row still gets its
                            // point number.
                            if (values[pt] != DUndef)
                            {
                                // Conversion writes back into the array held by residVars, so the
                                // caller's residual data ends up in display units after this call.
                                if (!isTdepCorr)
                                    values[pt] = UOMServ._instance.convert(values[pt], varInfo.dim, internalUom, defaultUom);
                                basicStatisticsGrid[startRow + pt, displayCol] = TdmUtils.formatData(values[pt].ToString());
                            }
                            // The first row of a block shows the data set name instead, written
                            // after the variables; later rows get an indented 1-based number, e.g.
                            // pt 4 shows "5".
                            if (pt > 0)
                                basicStatisticsGrid[startRow + pt, 0] = "         " + (pt + 1).ToString();
                        }
                        // Every variable or component takes a three-column block, matching the
                        // calculated, experimental and deviation layout of dependent variables.
                        displayCol += 3;
                    }
                    else
                    {
                        double[,] values = (double[,])indepVar[1];
                        // For a two-dimensional array, GetLength(0) counts the points only. For 10
                        // points and 3 components it gives 10, and startRow then advances by 10.
                        numPoints = values.GetLength(0);
                        range = basicStatisticsGrid.GetCellRange(0, displayCol);
                        varInfo = (DSVarInfo)range.UserData;
                        defaultUom = CustomUomSlate.instance().getDefaultUomValue(varInfo.dim);
                        internalUom = UOMServ._instance.getDisplay(varInfo.dim, "MTInternal", "token");
                        // Components of one variable go into consecutive three-column blocks,
                        // component 0 first.
                        for (int comp = 0; comp < noOfComps; comp++)
                        {
                            // Length / noOfComps is the point count when the second dimension
                            // equals noOfComps; for a 10 x 3 array this is 30 / 3 = 10.
                            for (int pt = 0; pt < values.Length / noOfComps; pt++)
                            {
                                if (values[pt, comp] != DUndef)
                                {
                                    if (!isTdepCorr)
                                        values[pt, comp] = UOMServ._instance.convert(values[pt, comp], varInfo.dim, internalUom, defaultUom);
                                    basicStatisticsGrid[startRow + pt, displayCol] = TdmUtils.formatData(values[pt, comp].ToString());
                                }
                                if (pt > 0)
                                    basicStatisticsGrid[startRow + pt, 0] = "         " + (pt + 1).ToString();
                            }
                            displayCol += 3;
                        }
                    }
                }

                /* dependent variables: two values and their percent deviation */
                ArrayList depVars = (ArrayList)dsResid[5];
                for (int varIndex = 0; varIndex < numDepVars; varIndex++)
                {
                    ArrayList depVar = (ArrayList)depVars[varIndex];
                    // A dependent variable entry is [0] a multi-component flag, [1] calculated
                    // values and [2] experimental values, of the same shape.
                    bool isMultiComp = (bool)depVar[0];
                    displayCol = GetDisplayColIndexForStats((short)depVarIds[varIndex], startCol);
                    // Dependent columns are found through the ids in dsResid[1], not through the
                    // entry itself, so the two lists must be in the same order.
                    DSVarInfo depInfo = (DSVarInfo)basicStatisticsGrid.GetCellRange(0, displayCol).UserData;
                    defaultUom = CustomUomSlate.instance().getDefaultUomValue(depInfo.dim);
                    internalUom = UOMServ._instance.getDisplay(depInfo.dim, "MTInternal", "token");
                    bool hasCalc;
                    bool hasExp;
                    if (isMultiComp)
                    {
                        double[,] calcValues = (double[,])depVar[1];
                        double[,] expValues = (double[,])depVar[2];
                        for (int comp = 0; comp < noOfComps; comp++)
                        {
                            for (int pt = 0; pt < calcValues.Length / noOfComps; pt++)
                            {
                                hasCalc = false;
                                hasExp = false;
                                if (calcValues[pt, comp] != DUndef)
                                {
                                    hasCalc = true;
                                    if (!isTdepCorr)
                                        calcValues[pt, comp] = UOMServ._instance.convert(calcValues[pt, comp], depInfo.dim, internalUom, defaultUom);
                                    basicStatisticsGrid[startRow + pt, displayCol] = TdmUtils.formatData(calcValues[pt, comp].ToString());
                                }
                                if (expValues[pt, comp] != DUndef)
                                {
                                    hasExp = true;
                                    if (!isTdepCorr)
                                        expValues[pt, comp] = UOMServ._instance.convert(expValues[pt, comp], depInfo.dim, internalUom, defaultUom);
                                    basicStatisticsGrid[startRow + pt, displayCol + 1] = TdmUtils.formatData(expValues[pt, comp].ToString());
                                }
                                // Deviation is (experimental - calculated) * 100 / experimental,
                                // written only when both values are defined and the experimental
                                // one is non-zero; e.g. experimental 50 and calculated 48 give 4.
                                if (hasCalc & hasExp && expValues[pt, comp] != 0d)
                                    basicStatisticsGrid[startRow + pt, displayCol + 2] = TdmUtils.formatData(((expValues[pt, comp] - calcValues[pt, comp]) * 100d / expValues[pt, comp]).ToString());
                            }
                            displayCol += 3;
                        }
                    }
                    else
                    {
                        double[] calcValues = (double[])depVar[1];
                        double[] expValues = (double[])depVar[2];
                        for (int pt = 0; pt < calcValues.Length; pt++)
                        {
                            hasCalc = false;
                            hasExp = false;
                            if (calcValues[pt] != DUndef)
                            {
                                hasCalc = true;
                                if (!isTdepCorr)
                                    calcValues[pt] = UOMServ._instance.convert(calcValues[pt], depInfo.dim, internalUom, defaultUom);
                                basicStatisticsGrid[startRow + pt, displayCol] = TdmUtils.formatData(calcValues[pt].ToString());
                            }
                            if (expValues[pt] != DUndef)
                            {
                                hasExp = true;
                                if (!isTdepCorr)
                                    expValues[pt] = UOMServ._instance.convert(expValues[pt], depInfo.dim, internalUom, defaultUom);
                                basicStatisticsGrid[startRow + pt, displayCol + 1] = TdmUtils.formatData(expValues[pt].ToString());
                            }
                            // Same deviation rule as the multi-component case; a zero experimental
                            // value leaves the third column blank instead of dividing by zero.
                            if (hasCalc & hasExp && expValues[pt] != 0d)
                                basicStatisticsGrid[startRow + pt, displayCol + 2] = TdmUtils.formatData(((expValues[pt] - calcValues[pt]) * 100d / expValues[pt]).ToString());
                        }
                        displayCol += 3;
                    }
                }

                // The name goes in the first row of the block; the row keys ride in the UserData
                // of column 0.
                basicStatisticsGrid[startRow, 0] = dsResid[6].ToString() + "            ";
                range = basicStatisticsGrid.GetCellRange(startRow, 0);
                range.UserData = dsKey;
                object rowData = dsResid[7];
                // The second row of the block carries the row data; for the final single-point
                // data set that row may not exist, so IsValid is checked.
                range = basicStatisticsGrid.GetCellRange(startRow + 1, 0);
                if (range.IsValid)
                {
                    range.UserData = rowData;
                }
                ignoreObs.Add(dsResid[8]);
                // numPoints comes from the last independent variable read, so with no independent
                // variables it stays 0 and the next data set starts on the same row.
                startRow += numPoints;
            }
        }

        /// <summary>
        /// Export goes through the shared chart helper, which receives the whole statistics grid.
        /// </summary>
        private void btnExcel_Click(object sender, EventArgs e)
        {
            TDMCtlLib.RGChartCtl.exportExcelData(basicStatisticsGrid);
        }

        /// <summary>
        /// Method to prevent editing in the basic statistics grid
        /// </summary>
        /// <param name="sender">c1 flex grid control</param>
        /// <param name="e">row column event arguments</param>
        private void basic_Statistics_Grid_BeforeEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            // Every edit is cancelled, so the grid changes only through code such as
            // SetDataPointsIntoStatsGrid.
            e.Cancel = true;
        }

        /* Checks that the data grid of the given data set holds data */
        private bool CheckDataGridCompleteNess(int dataSetId)
        {
            // Reassigns the shared rgServer field, which other handlers such as
            // txtDesc_TextChanged also use.
            rgServer = RGDataAccess.getInstance();
            int caseId = rgServer.getRegressCaseId(rgScenario.CaseNm);
            // A complete grid list holds, in order, two double[,] arrays and one int[,] array;
            // false if the list is empty or any of these arrays has no elements.
            ArrayList gridData = rgServer.GetDataGridDataArr(caseId, dataSetId);
            if (gridData.Count == 0)
                return false;
            else if (((double[,])gridData[0]).Length == 0)
                return false;
            else if (((double[,])gridData[1]).Length == 0)
                return false;
            else if (((int[,])gridData[2]).Length == 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Saves the description on every text change, looking up the case id and then the scenario
        /// id by name each time.
        /// </summary>
        private void txtDesc_TextChanged(object sender, EventArgs e)
        {
            String CaseName = rgScenario.CaseNm;
            String ScenarioName = rgScenario.ScenarioNm;
            int CaseId = rgServer.getRegressCaseId(CaseName);
            rgServer.setScenarioDescription(CaseId, rgServer.getScenID(CaseId, ScenarioName), txtDesc.Text);
        }

        private void dataSetGrid_BeforeEdit(System.Object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            // Rows 0 and 1 are header rows and column 0 holds row numbers, so these cells are
            // never editable.
            if (e.Row < 2 || e.Col < 1)
            {
                e.Cancel = true;
                return;
            }


            /* Enable / Disable editing grid cells based on metadata selection */
            if (chkBoxExpData.Checked)
            {
                // from is the first data column and num the width of one column group; weighting
                // shifts data one column right, and uncertainty makes each group three wide.
                int from = 2;
                int num = 1;
                if (chkBoxWeighing.Checked)
                {
                    from = 3;
                }

                if (chkBoxUncert.Checked)
                {
                    num = 3;
                }

                // Offsets run 0..num-1, so with uncertainty every offset is at most 2 and every
                // column from "from" on is locked; without it num is 1 and the offset is always 0.
                // Either way only columns 1 to from - 1 stay editable, e.g. only column 2 when
                // weighting is checked.
                if (e.Col >= from)
                {
                    int offset = (e.Col - from) % num;
                    if (offset == 0 || (chkBoxUncert.Checked && offset <= 2))
                    {
                        e.Cancel = true;
                    }
                }
            }
        }

        /// <summary>
        /// Public and shared by both grids; the grid comes from sender, and the rest of the logic
        /// branches on which grid it is.
        /// </summary>
        public void regParamGrid_KeyDown(Object sender, KeyEventArgs e)
        {
            try
            {
                // Both flags are reset in the finally block, so they last only while this key
                // event runs, early returns included.
                isClipBooardOperation = true;

                // The flag is read and cleared by regParamGrid_MouseLeave, which reparses and
                // saves the parameter grid.
                if (e.KeyData.ToString().Equals("Delete") || e.KeyData.ToString().StartsWith("Control"))
                    isDeleteKeyPressed = true;


                C1.Win.C1FlexGrid.C1FlexGrid cGrid = ((C1.Win.C1FlexGrid.C1FlexGrid)sender);

                // Disabled or empty grids are left alone; the finally block still clears the
                // flags.
                if (cGrid.Enabled == false || cGrid.Cols.Count == 0 || cGrid.Rows.Count == 0)
                    return;

                int numPastedRows = 0;
                int numPastedCols = 0;

                // These bounds form the window of cells that delete and paste may change. For the
                // parameter grid it is columns Count-4 to Count-2, e.g. 4 to 6 for 8 columns. For
                // the data-set grid it is column 2 only. For any other grid the end column stays
                // -1, so no cell qualifies.
                int visibleStartRowIndex = 1;
                int visibleStartColIndex = 0;
                int visibleEndColIndex = -1;

                if (cGrid == this.regParamGrid)
                {
                    visibleStartRowIndex = 1;
                    visibleStartColIndex = this.regParamGrid.Cols.Count - 4;
                    visibleEndColIndex = this.regParamGrid.Cols.Count - 2;
                }
                else if (cGrid == this.dataSetGrid)
                {
                    visibleStartRowIndex = 1;
                    visibleStartColIndex = 2;
                    visibleEndColIndex = 2;
                }

                switch (e.KeyCode)
                {
                    // Clears every visible selected cell inside the window, then runs that grid's
                    // AfterEdit handler per cell, so deletes follow the same path as typed edits.
                    case Keys.Delete:
                        {
                            C1.Win.C1FlexGrid.CellRange sel = cGrid.Selection;
                            int startVisibleColIndex = cGrid.Col;
                            int[] indices = TDMCtlLib.C1FlexGridUtil.getVisibleColumnIndices(cGrid, startVisibleColIndex);
                            for (int ci = sel.c1; ci <= sel.c2; ci++)
                            {
                                if (cGrid.Cols[ci].Visible)
                                {
                                    for (int ri = sel.r1; ri <= sel.r2; ri++)
                                    {
                                        if (ri < visibleStartRowIndex || ci < visibleStartColIndex || ci > visibleEndColIndex)
                                        {
                                        }
                                        else
                                        {
                                            C1.Win.C1FlexGrid.RowColEventArgs rowCol = new C1.Win.C1FlexGrid.RowColEventArgs(ri, ci);
                                            cGrid[ri, ci] = "";
                                            if (cGrid == this.dataSetGrid)
                                                this.dataSetGrid_AfterEdit(this.dataSetGrid, rowCol);
                                            else if (cGrid == this.regParamGrid)
                                                this.regParamGrid_AfterEdit(this.regParamGrid, rowCol);
                                        }
                                    }
                                }
                            }
                            break;
                        }

                    // Insert falls through to the copy code; the Control check below tests only
                    // the C key, so Insert alone also copies.
                    case Keys.Insert:

                    case Keys.C:
                        {
                            if (e.KeyCode == Keys.C && !e.Control)
                                break;
                            /* Copy only the visible columns of the selection to the clipboard */

                            int startVisibleColIndex = cGrid.Col;
                            int[] indices = TDMCtlLib.C1FlexGridUtil.getVisibleColumnIndices(cGrid, startVisibleColIndex);

                            // The grid's own clip text goes to the clipboard first and stays there
                            // if the selected data cannot be read.
                            string strClip = cGrid.Clip;
                            Clipboard.SetDataObject(strClip);
                            object[] retVal = TDMCtlLib.C1FlexGridUtil.getSelectedData(cGrid, TDMCtlLib.e_ApplicationType.LINUX);
                            if (retVal == null)
                                return;

                            numPastedRows = (int)retVal[0];
                            numPastedCols = (int)retVal[1];
                            string[,] pastedData = (string[,])retVal[2];

                            /* disable hidden columns */
                            string strRow = "";
                            string strClipboardData = "";
                            // Rebuilds the copy as tab-separated rows joined by "\r", keeping
                            // pasted column j only if grid column startVisibleColIndex + j is in
                            // the visible list. With a start column of 3, three columns and column
                            // 4 hidden, j = 0 and j = 2 are kept.
                            for (int i = 0; i < numPastedRows; i++)
                            {
                                strRow = "";
                                for (int j = 0; j < numPastedCols; j++)
                                {
                                    bool foundIndex = false;
                                    foreach (int n in indices)
                                    {
                                        if (n == startVisibleColIndex + j)
                                        {
                                            foundIndex = true;
                                            break;
                                        }
                                    }

                                    if (foundIndex)
                                        strRow = strRow + pastedData[i, j] + "\t";
                                }
                                // Drops the trailing tab of each row; the line after the loop
                                // drops the final "\r".
                                strRow = strRow.Substring(0, strRow.Length - 1);
                                strClipboardData = strClipboardData + strRow + "\r";
                            }

                            strClipboardData = strClipboardData.Substring(0, strClipboardData.Length - 1);
                            System.Console.WriteLine(strClipboardData);
                            Clipboard.SetDataObject(strClipboardData);

                            break;
                        }

                    // Cut is consumed without doing anything.
                    case Keys.X:
                        break;

                    // Paste needs Control; comma-separated data and plain text are read in
                    // different modes of getSelectedData, and any other clipboard format ends the
                    // handler.
                    case Keys.V:
                        {
                            if (!e.Control)
                                break;
                            IDataObject clipData = Clipboard.GetDataObject();

                            if (clipData != null)
                            {
                                object[] retVal = null;
                                if (clipData.GetDataPresent(DataFormats.CommaSeparatedValue))
                                {
                                    retVal = TDMCtlLib.C1FlexGridUtil.getSelectedData(cGrid, TDMCtlLib.e_ApplicationType.LEAP);
                                }
                                else if (clipData.GetDataPresent(typeof(System.String)))
                                {
                                    retVal = TDMCtlLib.C1FlexGridUtil.getSelectedData(cGrid, TDMCtlLib.e_ApplicationType.LINUX);
                                }
                                else
                                    return;


                                if (retVal == null)
                                    return;



                                int startVisibleColIndex = cGrid.Col;
                                // Maps pasted column n to the grid index visibleColIndices[n], so
                                // hidden columns are skipped when placing values.
                                int[] visibleColIndices = TDMCtlLib.C1FlexGridUtil.getVisibleColumnIndices(cGrid, startVisibleColIndex);


                                numPastedRows = (int)retVal[0];
                                numPastedCols = (int)retVal[1];
                                string[,] pastedData = (string[,])retVal[2];
                                int myStartRow = cGrid.Row;


                                // Columns run from last to first and rows top to bottom, starting
                                // at the current cell; cells off the grid or outside the window
                                // are skipped.
                                for (int column = numPastedCols - 1; column >= 0; column--)
                                {
                                    for (int row = 0; row < numPastedRows; row++)
                                    {
                                        if (row + myStartRow < cGrid.Rows.Count && column < visibleColIndices.Length && visibleColIndices[column] < cGrid.Cols.Count)
                                        {

                                            if ((row + myStartRow >= visibleStartRowIndex && visibleColIndices[column] >= visibleStartColIndex && visibleColIndices[column] <= visibleEndColIndex))
                                            {
                                                C1.Win.C1FlexGrid.CellStyle cellStyle = cGrid.GetCellStyle(row + myStartRow, visibleColIndices[column]);

                                                /* check for combo items - should be present in the current combo box */
                                                bool isValid = false;
                                                // Cells with a combo list take only exact list
                                                // entries; wrapping in pipes keeps partial matches
                                                // out, e.g. "No" matches "|Yes|No|" but "N" does
                                                // not.
                                                if (cellStyle != null && cellStyle.ComboList != null && cellStyle.ComboList.Trim().Length > 0)
                                                {
                                                    string yapPipe = "|" + cellStyle.ComboList + "|";
                                                    if (yapPipe.Contains("|" + (pastedData[row, column]) + "|"))
                                                    {
                                                        isValid = true;
                                                    }
                                                    else
                                                    {
                                                        isValid = false;
                                                    }

                                                }
                                                else
                                                {//only doubles
                                                    double cellValue;
                                                    // Other cells accept only text that parses as a
                                                    // number in any number style with the current
                                                    // culture; a null value is treated as empty and is
                                                    // rejected.
                                                    isValid = Double.TryParse(pastedData[row, column] == null ? "" : pastedData[row, column], System.Globalization.NumberStyles.Any, null, out cellValue);
                                                }
                                                if (isValid)
                                                {
                                                    C1.Win.C1FlexGrid.RowColEventArgs rowCol = new C1.Win.C1FlexGrid.RowColEventArgs(row + myStartRow, visibleColIndices[column]);

                                                    if (cGrid == this.regParamGrid)
                                                    {
                                                        cGrid.SetData(row + myStartRow, visibleColIndices[column], pastedData[row, column].ToString());
                                                        this.regParamGrid_AfterEdit(cGrid, rowCol);
                                                    }
                                                    else
                                                    {
                                                        // The data-set grid takes pasted values only while
                                                        // the weighting box is checked; otherwise valid
                                                        // values are dropped.
                                                        if (chkBoxWeighing.Checked)
                                                        {
                                                            cGrid.SetData(row + myStartRow, visibleColIndices[column], pastedData[row, column].ToString());
                                                            this.dataSetGrid_AfterEdit(cGrid, rowCol);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                // If isInvalidData is set by the time all cells are placed, one
                                // warning covers the whole paste; finally clears the flag for the
                                // next key event.
                                if (isInvalidData)
                                {
                                    MessageBox.Show(this, "Please enter a valid data :\nInitial estimate >= lower bound and\n Initial estimate <= upper bound and\n lower bound<= upper bound ", "Invalid data", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                                }
                            }
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }

            }
            finally
            {
                isClipBooardOperation = false;

                isInvalidData = false;
            }
        }

        private void regParamGrid_MouseLeave(Object sender, EventArgs e)
        {
            // The flag is cleared first, so one delete or Control key press leads to at most one
            // save.
            if (isDeleteKeyPressed)
            {
                isDeleteKeyPressed = false;

                // The grid is parsed into rgScenario.RegParams first, because the save below reads
                // that list; an empty or null list is not saved.
                ParseRegParamGrid();
                // This local variable shadows the rgServer field for the rest of the method.
                RGDataAccess rgServer = RGDataAccess.getInstance();
                int caseID = rgServer.getRegressCaseId((string)rgScenario.CaseNm);
                int scenID = rgServer.getScenID(caseID, (string)rgScenario.ScenarioNm);
                if (rgScenario.RegParams != null && rgScenario.RegParams.Count > 0)
                    rgServer.SetParamsAttrs(caseID, scenID, rgScenario.RegParams);
            }
        }


        private void regParamGrid_BeforeEdit(System.Object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            // Editable columns are Count-5 to Count-2, e.g. 3 to 6 for an 8-column grid; the last
            // column and those left of the range are locked.
            int numCols = this.regParamGrid.Cols.Count;

            /* Prohibit the param name/soln model editing */
            if (e.Col < numCols - 5 || e.Col > numCols - 2)
            {
                e.Cancel = true;
                return;
            }
            else
            {
                // Cells painted LightYellow are locked; ValidateFixLoUpBoundsAttrs paints the
                // bound cells this colour when a parameter is marked fixed.
                C1.Win.C1FlexGrid.CellRange curRange = this.regParamGrid.GetCellRange(e.Row, e.Col);
                if ((curRange.Style != null))
                {
                    if (curRange.Style.BackColor.Equals(Color.LightYellow))
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }
        }

        /* This function checks the initial estimate against the lower and upper bounds
         * and sets the message; returns true only when an unchecked fixed flag was edited
         */
        bool ValidateFixLoUpBoundsAttrs(C1.Win.C1FlexGrid.RowColEventArgs e, out string msgType, out string message)
        {
            // Columns sit in the order Fixed?, Initial Value, Lower Bound, Upper Bound, so each
            // branch finds the other three columns by offset from the edited one. Messages add up
            // and msgType is set only when a message exists; e.g. initial 5, lower 10 and upper 3
            // yield both bound messages.
            message = null;
            msgType = null;
            string scol;
            string scol1;
            string scol2;
            C1.Win.C1FlexGrid.CellRange range;
            double col;//intial value
            double col1;//lower range
            double col2;//uppper 
            bool isLoBound = false;
            int InputCol = 0;
            int InputColNext = 0;
            int InputColPrev = 0;
            int fixedCol = 0;

            if (this.regParamGrid.Cols[e.Col].Caption.Equals("Fixed?"))
            {

                // A checked fixed flag puts 0 in an empty initial value and paints both bound
                // cells yellow, or gives them the NRTLParams style if they have none. It returns
                // false with no message.
                if (Convert.ToBoolean(this.regParamGrid[e.Row, e.Col]))
                {
                    // make the following cell to be zero
                    scol = this.regParamGrid[e.Row, e.Col + 1] != null ? this.regParamGrid[e.Row, e.Col + 1].ToString() : "";
                    if (scol.Equals(""))
                        this.regParamGrid[e.Row, e.Col + 1] = 0;
                    // Make the bound cells background light yellow

                    range = this.regParamGrid.GetCellRange(e.Row, e.Col + 2, e.Row, e.Col + 3);
                    if (range.Style != null)
                    {
                        if (!range.Style.BackColor.Equals(Color.LightYellow))
                            range.Style.BackColor = Color.LightYellow;
                    }
                    else
                        range.Style = this.regParamGrid.Styles["NRTLParams"];
                    return false;
                }

                // input here is initial value
                scol = this.regParamGrid[e.Row, e.Col + 1] != null ? this.regParamGrid[e.Row, e.Col + 1].ToString() : "";
                // Each comparison is made only when both values parse, so empty or non-numeric
                // cells simply skip their check.
                if (double.TryParse(scol, System.Globalization.NumberStyles.Any, null, out col))
                {
                    //lower bound
                    scol1 = this.regParamGrid[e.Row, e.Col + 2] != null ? this.regParamGrid[e.Row, e.Col + 2].ToString() : "";
                    if (double.TryParse(scol1, System.Globalization.NumberStyles.Any, null, out col1))
                    {
                        // compare the value
                        if (col < col1)
                        {
                            message = "Initial Estimate is less than the lower bound.\n";
                        }
                    }
                    //upper bound
                    scol2 = this.regParamGrid[e.Row, e.Col + 3] != null ? this.regParamGrid[e.Row, e.Col + 3].ToString() : "";
                    if (double.TryParse(scol2, System.Globalization.NumberStyles.Any, null, out col2))
                    {
                        // compare the value
                        if (col > col2)
                        {
                            message = message + "Initial Estimate is greater than the upper bound.\n";
                        }

                    }
                }
                if (message != null)
                {
                    msgType = "Error in Initial Estimate";
                }
                // The only true return: an unchecked fixed flag, whether or not a message was set.
                return true;

            }
            else if (this.regParamGrid.Cols[e.Col].Caption.Equals("Lower Bound") || this.regParamGrid.Cols[e.Col].Caption.Equals("Upper Bound"))
            {
                // For Lower Bound at column c, the lower bound is c, the upper c+1, the initial
                // value c-1 and the fixed flag c-2. For Upper Bound at c they are c-1, c, c-2 and
                // c-3.
                if (this.regParamGrid.Cols[e.Col].Caption.Equals("Lower Bound"))
                {
                    InputCol = e.Col;
                    InputColNext = e.Col + 1;
                    InputColPrev = e.Col - 1;
                    fixedCol = e.Col - 2;
                }
                else if (this.regParamGrid.Cols[e.Col].Caption.Equals("Upper Bound"))
                {
                    InputCol = e.Col - 1;
                    InputColNext = e.Col;
                    InputColPrev = e.Col - 2;
                    fixedCol = e.Col - 3;
                }
                // Bounds of a fixed parameter are not checked.
                if (Convert.ToBoolean(this.regParamGrid[e.Row, fixedCol]))
                {
                    return false;
                }
                //lower bound
                scol1 = this.regParamGrid[e.Row, InputCol] != null ? this.regParamGrid[e.Row, InputCol].ToString() : "";
                // Nothing is checked unless the lower bound parses; isLoBound records that the
                // upper bound parsed too, so the upper comparison uses a real value.
                if (double.TryParse(scol1, System.Globalization.NumberStyles.Any, null, out col1))
                {
                    //Upper bound
                    scol2 = this.regParamGrid[e.Row, InputColNext] != null ? this.regParamGrid[e.Row, InputColNext].ToString() : "";
                    if (double.TryParse(scol2, System.Globalization.NumberStyles.Any, null, out col2))
                    {
                        isLoBound = true;
                        // compare the value
                        if (col1 > col2)
                        {
                            message = "Lower Bound is greater than the upper bound.\n";
                        }
                    }
                    scol = this.regParamGrid[e.Row, InputColPrev] != null ? this.regParamGrid[e.Row, InputColPrev].ToString() : "";
                    if (double.TryParse(scol, System.Globalization.NumberStyles.Any, null, out col))
                    {
                        // compare the value
                        if (col < col1)
                        {
                            message = message + "Initial Estimate is less than the lower bound.\n";
                        }

                        if (isLoBound)
                        {
                            if (col > col2)
                            {
                                message = message + "Initial Estimate is greater than the upper bound.\n";
                            }
                        }
                    }
                }

                if (message != null)
                {
                    msgType = "Error in Initial Estimate";
                }
                return false;
            }
            else if (this.regParamGrid.Cols[e.Col].Caption.Equals("Initial Value"))
            {
                InputCol = e.Col + 1;
                InputColNext = e.Col + 2;
                InputColPrev = e.Col;
                fixedCol = e.Col - 1;
                if (Convert.ToBoolean(this.regParamGrid[e.Row, fixedCol]))
                {
                    return false;
                }

                scol = this.regParamGrid[e.Row, InputColPrev] != null ? this.regParamGrid[e.Row, InputColPrev].ToString() : "";
                // input here is initial value
                if (double.TryParse(scol, System.Globalization.NumberStyles.Any, null, out col))
                {
                    scol1 = this.regParamGrid[e.Row, InputCol] != null ? this.regParamGrid[e.Row, InputCol].ToString() : "";
                    //lower bound
                    if (double.TryParse(scol1, System.Globalization.NumberStyles.Any, null, out col1))
                    {
                        // compare the value
                        if (col < col1)
                        {
                            message = "Initial Estimate is less than the lower bound.\n";
                        }
                    }
                    scol2 = this.regParamGrid[e.Row, InputColNext] != null ? this.regParamGrid[e.Row, InputColNext].ToString() : "";
                    //upper bound
                    if (double.TryParse(scol2, System.Globalization.NumberStyles.Any, null, out col2))
                    {
                        // compare the value
                        if (col > col2)
                        {
                            message = message + "Initial Estimate is greater than the upper bound.\n";
                        }

                    }
                }
                if (message != null)
                {
                    msgType = "Error in Initial Estimate";
                }
                return false;
            }
            else
                return false;
        }

        /* Add the selected dataset into the dataset grid */
        private void avlblDS_DoubleClick(object sender, EventArgs e)
        {
            // Only the first selected item is used; its text goes into a synthetic Copy drag at
            // the cursor position.
            if (avlblDS.SelectedItems.Count > 0)
            {
                string TheData = avlblDS.SelectedItems[0].Text;
                DataObject DragData = new DataObject(DataFormats.Text, TheData);
                DragEventArgs DragE = new DragEventArgs(DragData, 1, Cursor.Position.X, Cursor.Position.Y, DragDropEffects.Copy, DragDropEffects.Copy);
                // Calls the drop handler directly, so a double-click adds the data set the same
                // way dropping it would.
                selDS_DragDrop(sender, DragE);
            }
        }

        private void dataSetGrid_BeforeSort(object sender, C1.Win.C1FlexGrid.SortColEventArgs e)
        {
            // Sorting is done by the shared helper, and Handled stops the grid's built-in sort
            // from also running.
            TDMCtlLib.C1FlexGridSortUtil.handleSort(e.Col, e.Order, dataSetGrid, null, null);
            e.Handled = true;

            int[] currIndex = new int[dataSetGrid.Rows.Count - 2];
            for (int i = 0; i < currIndex.Length; i++)
            {
                currIndex[i] = Convert.ToInt32(this.dataSetGrid[i + 2, 0].ToString());
            }

            // After rows move, column 0 of the data rows (from row 2 on) is renumbered 1, 2, 3 in
            // display order.
            for (int i = 0; i < dataSetGrid.Rows.Count - 2; i++)
            {
                this.dataSetGrid[i + 2, 0] = (i + 1).ToString() ?? "";
            }
        }

        private void btnSend2_Click(object sender, EventArgs e)
        {
            // Without regression parameters there is nothing to send, so the form is not built.
            if (rgScenario.RegParams == null || rgScenario.RegParams.Count == 0)
            {
                MessageBox.Show(this, "Regression not ran yet.\n Cann't send data into Data Banks\n", "Incomplete Regression", MessageBoxButtons.OK);
                return;
            }
            /*Prepare target data banks form */
            TargetDataBank frmTDBs;
            PrepareTargetDBForm(out frmTDBs, TargetDataBank.e_Mode.SEND);
            CalcOption coption = null;
            GetAssociatedCalcOpt(out coption);
             frmTDBs.rgCalcOption = coption;
            if (frmTDBs != null)
            {
                // PROPERTY and ALPHA regressions send only the coefficient values, in
                // parameter-list order; other classes send the full parameter list.
                if (coption.RegClass.Equals("PROPERTY") || coption.RegClass.Equals("ALPHA"))
                {
                    ArrayList arr = rgScenario.RegParams;
                    double[] coefValues = new double[arr.Count];
                    for (int coefEnum = 0; coefEnum < arr.Count; coefEnum++)
                    {
                        TDMAccess.RGScenarioParam paramDet = (TDMAccess.RGScenarioParam)arr[coefEnum];
                        coefValues[coefEnum] = paramDet.ParamValue;
                    }
                    frmTDBs.coefValues = coefValues;
                }
                else
                frmTDBs.regParams = rgScenario.RegParams;
                // Show is not modal, so InvokeCompMode is read as the form holds it right after
                // being shown.
                frmTDBs.Show();
                if (frmTDBs.InvokeCompMode)
                {
                    // The mode switch event carries the calculation option that the form was
                    // given.
                    TDMAccess.ModeSwitchArgs mode = new TDMAccess.ModeSwitchArgs(coption);
                    InvokeModeSwitch(this, mode);
                }
            }
        }
        /// <summary>
        /// Handler type for the mode switch event, which btnSend2_Click raises with the calculation
        /// option.
        /// </summary>
        public delegate void InvokeModeSwitchHandler(object sender, ModeSwitchArgs e);
        public event InvokeModeSwitchHandler InvokeModeSwitch;

        private void avlblDS_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

    }
}
