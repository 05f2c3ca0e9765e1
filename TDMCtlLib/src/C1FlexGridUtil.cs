using System;
using System.Collections;
using C1.Win.C1FlexGrid;
using System.Windows.Forms;
using System.IO;
using AxPVUOMLib;
using TDMAccess;

namespace TDMCtlLib 
{
    ///<summary>
    ///Utility class to C1Flex data manipulations
    ///e.g. process clipborad data and return an object array of 
    ///processed cell values and if op is non pate - indicate error value
    ///format <no.rows, no cols, datastring>
    ///</summary>
    ///<remarks>
    ///Assume UOM change and Unit value copy is handled similarly.
    ///Of the 3 operations, Paste should (any) invoke the inherited 
    ///validation mechanism.
    ///</remarks>
    public class C1FlexGridUtil 
    {
        /// <summary>
        /// Handles a unit change on a unit control. Its Tag must be object[] {unit of the doubles
        /// kept in cell user data, any value, column index}, and [1] is overwritten with the new
        /// unit. lVal 2 reads the cell text in the new unit and converts it to the stored unit into
        /// internalVal. Any other lVal converts the stored doubles to the new unit into dispVal and
        /// leaves internalVal zero-filled.
        /// </summary>
        public static void l_uom_UnitChanged(object sender, _DPVUOMEvents_UnitChangedEvent e, int startRowIndex,
                C1FlexGrid gridx, out int colNumber, out bool isConvertUnitEvent,
                out Boolean[] isDouble,  out double[] dispVal, out double[] internalVal) 
        {
            AxPVUOM param1 = (AxPVUOM)sender;
            object[] ro = (object[])param1.Tag;
            //unit of the internal data
            string externalUnit = ro[0].ToString();
            //unit to which the display data need to be converted
            string internalUnit = ro[1].ToString();
            //row to track no of rows of hat flex grid
            int dataRowsCount = gridx.Rows.Count - 1;
            // colname to indetify the cell location has to be changed
            colNumber = Convert.ToInt16(ro[2].ToString());


            //if convertion event array will be from 0 to row count
            //if set event array will be from index to row count
            int arrayLength = dataRowsCount + 1 - startRowIndex;
            // Arrays cover rows startRowIndex through Rows.Count - 1. For example, 10 rows
            // starting at 2 give 8 entries.
            isDouble = new Boolean[arrayLength];
            dispVal = new double[arrayLength];
            internalVal = new double[arrayLength];

            double[] displayValues = new double[arrayLength];
            
            isConvertUnitEvent = !(e.lVal == 2);
            
            

            if (isConvertUnitEvent)
            {
                CellRange crange;
                double val;
                //  fill internal values (from grid) to an array for conversion
                for (int i = startRowIndex; i <= dataRowsCount; i++)
                {
                    crange = gridx.GetCellRange(i, colNumber);
                    // Each cell's user data must be a boxed double or the cast throws. -1.5e+35
                    // marks an empty value; it is flagged false in isDouble but still passed to
                    // the conversion.
                    val = (double)(crange.UserData);
                    isDouble[i - startRowIndex] = val == -1.5e+35 ? false : true;
                    displayValues[i - startRowIndex] = val;
                }
                dispVal = UOMServ._instance.convertArray(displayValues, param1.UOMClass, externalUnit,
                                                                                param1.Unit.ToString());

            }
            else
            {
                //fill display values from screen to an array for conversion
                double val;
                for (int i = startRowIndex; i <= dataRowsCount; i++)
                {
                    // TryParse writes 0 when parsing fails, so blank or non-numeric cells hold 0
                    // with isDouble false. Callers must check isDouble.
                    val = -1.5e+35;
                    //the following check of ' ' is required for the multiple settings with
                    //the uom and blank : in the first iteration blank "" string is promoted to 0,
                    //when uom is applied with 0
                    //no check is done to verify if the datatype is correct ..(will be done in
                    //plugin for value
                    //as if the value is not a numeric, excel will also have a 
                    //invalid entry
                    isDouble[i - startRowIndex] = Double.TryParse((gridx[i,colNumber] == null 
                        ? "" : gridx[i,colNumber].ToString()), System.Globalization.NumberStyles.Any, null, out val);
                        displayValues[i - startRowIndex] = val;
                }
                dispVal = displayValues;
                //DispVal' Array (units in plugin) has to be converted to the form
                //units which the 'DispVal will become : as there is a change of 
                //unit class, the DisplayContext of the REP will be changed to the first unit,
                //in this case Display is Internal and hence convert to internal unit, because
                //the set event has not displayed the converted values to the user
                //at this point.
                internalVal = UOMServ._instance.convertArray(dispVal, param1.UOMClass, param1.Unit.ToString(), externalUnit);
            }
            ro[1] = param1.Unit.ToString();
            param1.Tag = ro;
        }

        /// <summary>
        /// Returns visible column indices from startColIndex to the end, in order. For example,
        /// columns 0..5 with 3 hidden and start 1 give {1,2,4,5}. A start outside the column range
        /// gives null, and no visible columns give an empty array.
        /// </summary>
        public static int[] getVisibleColumnIndices(C1FlexGrid _flex, int startColIndex)
        {
            if (startColIndex > -1 && startColIndex < _flex.Cols.Count)
            {
                ArrayList alist = new ArrayList();
                for (int i = startColIndex; i < _flex.Cols.Count; i++)
                {

                    if (_flex.Cols[i].Visible)
                        alist.Add(i);
                }
                int[] iarr = new int[alist.Count];
                for (int i = 0; i < alist.Count; i++)
                {
                    iarr[i] = (int)alist[i];
                }
                return iarr;
            }
            else return null;
        }
        ////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Function to convert clipboard data to a stream data
        /// nor row, no cols, data cMatrix
        /// </summary>
        /// <param name="_flex">input grid reference. May be useful to check Property setting</param>
        /// <param name="appType">Type of data in the  Clipboard based on appType enumeration</param>
        /// <returns>Array[n], where [n]->no rows, [n+1]->no cols, [n+2]->data matrix</returns>
        public  static object[] getSelectedData(C1FlexGrid _flex, e_ApplicationType appType) 
        {
            // Returns {rows, cols, string[rows, cols]}, or null when the data is missing, rows
            // differ in column count, or any exception occurs.
            ArrayList a = new ArrayList();
            object[] rArry = null;
            int row = 0;
            int col =0;
            // a char matrix representing the cData in comma/tab sep lines
            string[,] cMatrix;
            object[] splt;
            string line;
            bool failedData = false;
            try {             
 
                IDataObject iData = Clipboard.GetDataObject();              
                switch (appType) 
				{
					case e_ApplicationType.EXCEL: 
                        {
                            StreamReader sr = new StreamReader((System.IO.Stream)iData.GetData(DataFormats.CommaSeparatedValue));
                            // Blank lines are skipped, and the first non-blank line fixes the
                            // column count. A mismatch sets col to -1, which ends the loop. Only
                            // commas split fields, so lines "1,2" and "3,4,5" fail.
                            while (sr.Peek() > 0 && col > -1)
                            {
                                line = sr.ReadLine();
                                if (line.Trim().Length > 0)
                                {
                                    splt = line.Split(',');
                                    if (splt != null)
                                    {
                                        a.Add(line);
                                        if (row == 0)
                                        {
                                            col = splt.Length;
                                        }
                                        if (splt.Length != col)
                                        {
                                            failedData = true;
                                            col = -1;
                                        }
                                        row++;
                                    }
                                }
                            }
                            sr.Close();
                            //did the col number match with the first line, return only the good data
                            if (!failedData)
                            {
                                rArry = new object[3];
                                rArry[0] = row;
                                rArry[1] = col;
                                // Lines "1,2" and "3,4" give {2, 2, [["1","2"],["3","4"]]}.
                                cMatrix = new string[row, col];
                                for (int k = 0; k < row; k++)
                                {
                                    string[] localArr = a[k].ToString().Split(',');
                                    for (int l = 0; l < col; l++)
                                        cMatrix[k, l] = localArr[l];
                                }
                                rArry[2] = cMatrix;
                            }                                                       
                        break;
						}
					case e_ApplicationType.TDM: 
						{
                            //get the string
                            string str = iData.GetData(typeof(System.String)).ToString();
                            if (str != null && str.Trim().Length != 0)
                            {
                                // Rows split on '\r' and columns on '\t', and the first row sets
                                // the column count. Setting i to row stops at the first mismatch.
                                string[] splitArr = str.Split('\r');
                                row = splitArr.Length;
                                for (int i = 0; i < row; i++)
                                {
                                    string[] colArray = splitArr[i].Split('\t');
                                    //take the column count of the first clipboard row
                                    if (i == 0)
                                    {
                                        col = colArray.Length;
                                    }
                                    //check if all rows have the same number of columns
                                    if (colArray.Length != col)
                                    {
                                        failedData = true;
                                        i = row;
                                        col = -1;
                                    }
                                }
                                //if all columns are equal and valid
                                if (!failedData)
                                {
                                    rArry = new object[3];
                                    rArry[0] = row;
                                    rArry[1] = col;
                                    cMatrix = new string[row, col];
                                    for (int i = 0; i < row; i++)
                                    {
                                        string[] localArr = splitArr[i].Split('\t');
                                        for (int k = 0; k < col; k++)
                                            cMatrix[i, k] = localArr[k];
                                    }
                                    rArry[2] = cMatrix;
                                }
                            }

                        break;
						}
				}
            
            } catch (Exception) {
                // Any failure, such as a missing stream or format, discards partial results.
                rArry = null;
		    }
            return rArry;
        }

        //////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// function to set the uom values into the grids that has been hosted
        /// NOTE: uom_ovveride MEANS - ignore the entry from others and go with the
        /// default uom in the dictionary
        /// </summary>
        public static void applyUOMSlate(ArrayList hc, _DPVUOMEvents_UnitChangedEventHandler l_uom_UnitChanged) 
        {
            UOMProperty[] arr = CustomUomSlate.instance().DEFAULTDATA;
            
            for (int i = 0; i < hc.Count; i++) 
            {
                HostedControl hhc = (HostedControl)hc[i];
                AxPVUOM param = (AxPVUOM)(object)hhc._ctl;
                // Each hosted control gets the default unit for its unit class, or uom_ovrride
                // when set. A control with neither keeps its unit.
                string strVal = CustomUomSlate._instance.getDefaultUomValue(param.UOMClass);
                if (hhc.uom_ovrride != null)
                    strVal = hhc.uom_ovrride;
                if (strVal != null) 
                {
                    // The handler is detached while Unit is set, so the assignment cannot reach
                    // it. It is then called once directly with code 3, which takes the conversion
                    // path, and reattached.
                    param.UnitChanged -= l_uom_UnitChanged;
                    param.Unit = strVal;
                    _DPVUOMEvents_UnitChangedEvent enew = new _DPVUOMEvents_UnitChangedEvent(3);
                    l_uom_UnitChanged(param, enew);
                    param.UnitChanged += l_uom_UnitChanged;
                }
            }
        }

        public static void SetDefaultRowColSize(C1FlexGrid flexGrid)
        {
            flexGrid.AutoSizeCols();
            flexGrid.AutoSizeRows();
        }
    }

}
