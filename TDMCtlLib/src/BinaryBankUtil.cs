/*
 * Fills a C1FlexGrid from binary and UNIFAC data-bank records, and writes edited cells back
 * through LMDataAccess. Each display entry point reads the bank's attribute layout (names, element
 * counts, types, enum tables and unit classes) from DataBankInfo. It then calls a
 * setColNameUomControl overload to size the grid and tag each header cell, and then a
 * setDataInGrid overload that reads those header tags while it writes values, so headers must
 * always be set up before data. The tag arrays kept in C1FlexGridCellStyle are the state shared by
 * all of this: saveData and getPseudoPropertyName later read the attribute name, type, element
 * index, length and unit class back from them. The null sentinels that saveData stores are the
 * same texts that displayNullDataInCell shows as the null marker, so a saved null reads back as
 * null.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AxPVUOMLib;
using _DPVUOMEvents_UnitChangedEventHandler = AxPVUOMLib._DPVUOMEvents_UnitChangedEventHandler;
using Array = System.Array;
using Convert = System.Convert;
using Object = System.Object;
using String = System.String;
using C1.Win.C1FlexGrid;
using System.Collections;
using TDMAccess;

namespace TDMCtlLib
{
    /// <summary>
    /// Holds only static methods and keeps no fields. Everything that persists between calls lives
    /// in the grid, its named styles, the hosted-control list the caller passes in and the
    /// cell-style tags.
    /// </summary>
    public class BinaryBankUtil
    {
		/// <summary>
		/// Lays out one of three UNIFAC views. STRUCT puts attributes down the rows and records
		/// across the columns. GIP and GROUPS put attributes across the columns, and GIP uses the
		/// summary form with two leading key columns. The layout is looked up from the bank's
		/// format number, so the same dbtype can give different layouts for different banks.
		/// </summary>
		public static void displayUnifacGrid(LMDataAccess dataAccess, C1.Win.C1FlexGrid.C1FlexGrid gridx, string dbtype, object propDataObj, C1FlexGridCellStyle csStyle, ArrayList hc, ToolTip proTip, _DPVUOMEvents_UnitChangedEventHandler l_uom_UnitChanged, bool allowChangeUnits, string bankName, UNIFACDATATAB_VIEW unifacDataView)
        {
            short dataBankFormat = dataAccess.getDataBankFormat(dbtype, bankName);
            DataBankInfo dataBankInfo = dataAccess.getDataBankInfo(dbtype, dataBankFormat);
            String[] strAttrNames = dataBankInfo.ATTRNAMES;
            short[] dataLength = dataBankInfo.DATALENGTH;
            DataBankInfo.e_dataType[]   eType = dataBankInfo.DATATYPE;
            Hashtable hashEnumNameValue = dataBankInfo.ENUMNAMEVALUE;
            string[] strUoms = dataBankInfo.UOM;
            // STRUCT uses the row-oriented overloads. setColNameUomControl sets the row count and
            // writes the labels in column 0, and the first setDataInGrid then writes each record
            // into its own column, starting at column 1.
            if (unifacDataView == UNIFACDATATAB_VIEW.STRUCT)
            {
                setColNameUomControl(dbtype, strAttrNames, dataLength, strUoms, eType, gridx, csStyle, hc, unifacDataView);
                setDataInGrid(propDataObj,false, strAttrNames, eType, hashEnumNameValue, gridx, dataLength, csStyle, unifacDataView);
                customizeGuiDisplayFormat(gridx);
                RowCollection allRows = gridx.Rows;
                                
                // Each Move takes whatever is currently at row 21 and inserts it at row i, pushing
                // the rows between down by one. The result interleaves two blocks: old row 12
                // lands at row 3, old row 3 at row 4, old row 13 at row 5, old row 4 at row 6, and
                // so on until old row 21 reaches row 21. The grid needs at least 22 rows for this
                // to work.
                for (int i = 12;i>2;i--)
                    allRows.Move(21, i);

                
                // After the reorder, row 1 of each record column holds that record's group count,
                // and the groups occupy the row pairs 2i and 2i+1 for i from 1 to 10.
                int numCols = gridx.Cols.Count;
                int numGroups;
                for (int j = 1; j < numCols; j++)
                {
                    // The count is read as a number from the cell text. A count above 10 is reset
                    // to 0, both in the local variable and in the cell itself, which then hides
                    // every group pair below.
                    numGroups = Convert.ToInt16(gridx[1, j]);
                    if (numGroups > 10)
                    {
                        numGroups = 0;
                        gridx[1, j] = "0";
                    }

                    // Blanks the group pairs past the count, working from pair 10 down. With a
                    // count of 3, i runs from 10 to 4, so rows 8 to 21 are cleared and rows 2 to 7
                    // stay filled.
                    for (int i = 10; i > numGroups; i--)
                    {
                        gridx[2 * i, j] = "";
                        gridx[2 * i + 1, j] = "";
                    }
                }

                // Keeps the label column in view while the record columns scroll.
                gridx.Cols.Frozen = 1;
            }
            else if (unifacDataView == UNIFACDATATAB_VIEW.GIP)
            {
                                        
                // Uses the summary layout: Cols.Count gets one extra column and the headers start
                // at column 2. The two captions below are written into columns 0 and 1 of the
                // header row, and no attribute data lands in those columns.
                setColNameUomControl(dbtype, strAttrNames, dataLength, strUoms, eType, gridx, csStyle, hc, proTip, l_uom_UnitChanged, true, false);
                gridx[0, 0] = "Group i";
                gridx[0, 1] = "Group j";
                // Summary fill: the data starts at column 2 and row 2, with one row per record and
                // the array elements running across columns.
                setDataInGrid(propDataObj, true, strAttrNames, eType, hashEnumNameValue, gridx, dataLength, csStyle, false, 2);


                // Hides the columns of every attribute up to and including the first one named Q
                // (in any case), and leaves the columns after it visible. Column i+2 matches
                // attribute i only while every attribute takes exactly one column. If no attribute
                // is named Q, all the attribute columns are hidden.
                for(int i =0; i< strAttrNames.Length; i++)
                {
                    gridx.Cols[i+2].Visible = false;
                    if(strAttrNames[i].ToUpper().Equals("Q"))
                        break;

                }

                // Hides the last column, which is the extra one that summary mode adds.
                gridx.Cols[gridx.Cols.Count-1].Visible = false;

                // Freezes both group key columns so they stay beside the data while it scrolls.
                gridx.Cols.Frozen = 2;
              

                customizeGuiDisplayFormat(gridx);
            

            }
            else if (unifacDataView == UNIFACDATATAB_VIEW.GROUPS)
            {
                // Non-summary layout: the headers start at column 1 and no extra column is added.
                setColNameUomControl(dbtype, strAttrNames, dataLength, strUoms, eType, gridx, csStyle, hc, proTip, l_uom_UnitChanged, false, false);
                gridx[0, 0] = "Subgroup";
                // Non-summary fill: propDataObj is wrapped as a single outer entry, so each record
                // in it fills one row, starting at row 2.
                setDataInGrid(propDataObj, false, strAttrNames, eType, hashEnumNameValue, gridx, dataLength, csStyle, false, 2);

                //Make subgroup data up to Q visible, set other subgroup data invisible
                int i = 1;
                // Walks the header tags, where slot 2 is the attribute type and slot 0 is its
                // name. Columns up to and including Q are shown unless they hold strings, and
                // string columns are hidden. The loop leaves i at the Q column, or at Cols.Count
                // when there is no Q.
                for (; i < gridx.Cols.Count; i++)
                {
                    if ((DataBankInfo.e_dataType)((object[])csStyle.getTagData(0, i))[2] == DataBankInfo.e_dataType.STRING)//Just skip string data type - ie--NAME/ABBREV attribute.
                        gridx.Cols[i].Visible = false;
                    else
                        gridx.Cols[i].Visible = true;

                    if (((object[])csStyle.getTagData(0, i))[0].ToString().ToUpper().Equals("Q"))
                        break;
                }   //This will exit at Q column. Make rest of the attributes invisible.

                // Starts one past Q, so the Q column keeps the visibility set above.
                for(i= i+1; i < gridx.Cols.Count; i++)
                {
                    gridx.Cols[i].Visible = false; 
                }
                    
                gridx.Cols.Frozen = 1;
                customizeGuiDisplayFormat(gridx);
            }
        }

        /// <summary>
        /// Row-oriented fill for the STRUCT view. Here x is the grid row and y is the column, so
        /// each record becomes a column and each attribute element becomes a row, starting at row
        /// 1. Each record is an ArrayList whose item n holds attribute n's data: an int[], double[]
        /// or short[] array, or a string. A record with no items shows the null marker for every
        /// element.
        /// </summary>
        private static void setDataInGrid(object propDataObj,bool isSummaryData, string[] strAttrNames, DataBankInfo.e_dataType[] eType,
                Hashtable hashEnumNameValue, C1.Win.C1FlexGrid.C1FlexGrid gridx, short[] dataLength, C1FlexGridCellStyle csStyle, UNIFACDATATAB_VIEW unifacViewType)
        {
            ArrayList arOuter;
            int startX = 1;
            // In summary mode propDataObj is already a list of record lists, and the first record
            // goes to column 2. Otherwise it is wrapped in a list, so both cases can share the
            // loop below.
            if (isSummaryData)
            {
                arOuter = (ArrayList)propDataObj;
                startX = 2;
            }
            else
            {
                ArrayList temp = new ArrayList();
                temp.Add(propDataObj);
                arOuter = temp;
            }
            Color backColor;
            // Enum combo cells are given the editable background, so they look like the other
            // editable cells.
            csStyle.GetBackColor(C1FlexGridCellStyle.CellStyleType.EDITABLE, out backColor);

            int x = 1;
            for (int i = 0; i < arOuter.Count; i++)
            {
                ArrayList ar = (ArrayList)arOuter[i];
                // startX advances once per record, which gives each record the next column.
                for (int j = 0; j < ar.Count; j++, startX++)
                {
                    ArrayList arin = (ArrayList)ar[j];
                    int y = startX;
                    // x restarts at row 1 for every record, so all the records line up attribute
                    // by attribute.
                    x = 1;
                    for (int attribIndex=0 ; attribIndex < strAttrNames.Length; ++attribIndex)
                    {                        
                        // An exception ends only the current attribute. It is printed, and the
                        // loop goes on with the next attribute from whatever row x had reached.
                        try
                        {               
                            
                            switch (eType[attribIndex])
                            {
				                case DataBankInfo.e_dataType.BOOLEAN:                                    
                                    if (arin.Count > 0)
                                    {
                                        // One row is written per element, and dataLength decides
                                        // how many of the array's entries are shown. Sentinel
                                        // values come back from displayNullDataInCell as the null
                                        // marker, while the tag keeps the raw text with a null
                                        // second slot.
                                        int[] arData = (int[])arin[attribIndex];
                                        for (int k = 0; k < dataLength[attribIndex]; k++)
                                        {
                                            String str = arData[k].ToString();
                                            gridx[x, y] = displayNullDataInCell(str);
                                            String[] strData = new String[2] { str, null };
                                            csStyle.setTagData(x, y, (Object)strData);
                                            // The required-field check reads the row label's tag
                                            // at (x, 0). An empty or null-marker cell in a
                                            // required attribute is styled red.
                                            if (PureCompInfo.getInstance().isRequired(((Object[])csStyle.getTagData(x, 0))[0].ToString()))
                                            {
                                                if (gridx[x, y].ToString() == "" || gridx[x, y].ToString() == TdmUtils.NULLDATA_STR)
                                                    csStyle.setCellStyle(x, y, 2, Color.Red);
                                            }
                                            x++;
                                        }
                                    }
                                    else
                                    {
                                        // For an empty record, every element shows the null marker
                                        // and gets the same required-field check.
                                        String str = TdmUtils.NULLDATA_STR;
                                        for (int k = 0; k < dataLength[attribIndex]; k++)
                                        {
                                            gridx[x, y] = displayNullDataInCell(str);
                                            String[] strData = new String[2] { str, null };
                                            csStyle.setTagData(x, y, (Object)strData);
                                            if (PureCompInfo.getInstance().isRequired(((Object[])csStyle.getTagData(x, 0))[0].ToString()))
                                            {
                                                if (gridx[x, y].ToString() == "" || gridx[x, y].ToString() == TdmUtils.NULLDATA_STR)
                                                    csStyle.setCellStyle(x, y, 2, Color.Red);
                                            }
                                            x++;
                                        }
                                    }
                                    break;
				                case DataBankInfo.e_dataType.DOUBLE:
                                    if (arin.Count > 0)
                                    {
                                        // Same layout as the BOOLEAN case, but with double arrays.
                                        // The cell text comes from double.ToString in the current
                                        // culture, which is the same formatting
                                        // displayNullDataInCell uses for its sentinel list, so the
                                        // sentinel texts match.
                                        double[] arData = (double[])arin[attribIndex];
                                        for (int k = 0; k < dataLength[attribIndex]; k++)
                                        {
                                            String str = arData[k].ToString();
                                            gridx[x, y] = displayNullDataInCell(str);
                                            String[] strData = new String[2] { str, null };
                                            csStyle.setTagData(x, y, (Object)strData);
                                            if (PureCompInfo.getInstance().isRequired(((Object[])csStyle.getTagData(x, 0))[0].ToString()))
                                            {
                                                if (gridx[x, y].ToString() == "" || gridx[x, y].ToString() == TdmUtils.NULLDATA_STR)
                                                    csStyle.setCellStyle(x, y, 2, Color.Red);
                                            }
                                            x++;
                                        }
                                    }
                                    else
                                    {
                                        String str = TdmUtils.NULLDATA_STR;
                                        for (int k = 0; k < dataLength[attribIndex]; k++)
                                        {
                                            gridx[x, y] = displayNullDataInCell(str);
                                            String[] strData = new String[2] { str, null };
                                            csStyle.setTagData(x, y, (Object)strData);
                                            if (PureCompInfo.getInstance().isRequired(((Object[])csStyle.getTagData(x, 0))[0].ToString()))
                                            {
                                                if (gridx[x, y].ToString() == "" || gridx[x, y].ToString() == TdmUtils.NULLDATA_STR)
                                                    csStyle.setCellStyle(x, y, 2, Color.Red);
                                            }
                                            x++;
                                        }
                                    }
                                    break;
                				case DataBankInfo.e_dataType.STRING:
                                    String strVal = TdmUtils.NULLDATA_STR;
                                    if (arin.Count > 0)
                                    {
                                        // When data is present, the string goes only into the
                                        // cell's tag and the visible cell is not written. Only an
                                        // empty record writes the null marker into the cell. Each
                                        // string attribute takes one row, whatever dataLength
                                        // says.
                                        strVal = (String)arin[attribIndex];
                                        String[] strData = new String[2] { strVal, null };
                                        csStyle.setTagData(x, y, (Object)strData);
                                        x++;
                                    }
                                    else
                                    {
                                        gridx[x, y] = strVal;
                                        String[] strData = new String[2] { strVal, null };
                                        csStyle.setTagData(x, y, (Object)strData);
                                        x++;
                                    }
                                    break;
				                case DataBankInfo.e_dataType.ENUM:
                                    // An enum attribute with no entry in the enum table writes
                                    // nothing and takes no row, so the attributes after it move up
                                    // by one row.
                                    if (hashEnumNameValue.ContainsKey(strAttrNames[attribIndex]))
                                    {
                                        Hashtable enumNameValue = (Hashtable)hashEnumNameValue[strAttrNames[attribIndex]];
                                        IDictionaryEnumerator enumEnum = enumNameValue.GetEnumerator();

                                        C1.Win.C1FlexGrid.CellStyle cs;
                                        CellRange cr = gridx.GetCellRange(x, y);
                                        // The style is named after the attribute and shared by
                                        // every cell of that attribute, so its ComboList and back
                                        // colour are set again for each cell.
                                        if (gridx.Styles.Contains(strAttrNames[attribIndex]))
                                            cs = gridx.Styles[strAttrNames[attribIndex]];
                                        else
                                            cs = gridx.Styles.Add(strAttrNames[attribIndex]);
                                        String list = "";
                                        String enumDesc = "";
                                        string enumVal = null;
                                        // Only the first element of the short array is shown. With
                                        // no data, key 0 is preselected if the table has it, and
                                        // the tag is set to the pair K, K.
                                        if (arin.Count > 0 && arin.Count >attribIndex)
                                        {
                                            short[] arData = (short[])arin[attribIndex];
                                            enumVal = arData[0].ToString();
                                        }
                                        else if (enumNameValue.Contains(0))
                                        {
                                            enumVal = "0";
                                            String[] strData = new String[2] { "K", "K" };
                                            csStyle.setTagData(x, y, (Object)strData);
                                        }
                                        bool found = false;
                                        // Builds the combo list from every value in Hashtable
                                        // order, and picks the first value whose key text equals
                                        // enumVal. For example, a table {0: A, 1: B} with data 1
                                        // gives the list A|B or B|A, depending on that order, and
                                        // shows B.
                                        while (enumEnum.MoveNext() == true)
                                        {
                                            list += enumEnum.Value?.ToString() + "|";
                                            if (found == false && enumEnum.Key.ToString().Equals(enumVal))
                                            {
                                                found = true;
                                                enumDesc = enumEnum.Value.ToString();
                                            }
                                        }
                                        // Drops the trailing bar. An empty table leaves the list
                                        // empty, so Substring throws and the catch ends this
                                        // attribute.
                                        cs.ComboList = list.Substring(0, list.Length - 1);
                                        if (found == true)
                                            gridx[x, y] = enumDesc;
                                        else
                                            gridx[x, y] = TdmUtils.NULLDATA_STR;
                                        cs.BackColor = backColor;
                                        cr.Style = cs;
                                        x++;
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.StackTrace);
                        }
                    }
                    y++;
                }
            }
        }

        /// <summary>
        /// Shows one set of records column by column: the headers start at column 1, unit controls
        /// sit in row 1 and records fill rows from row 2. For PENELOUX banks each array attribute
        /// gets one column and its elements run down the rows instead, which is why isPeneFormat is
        /// passed as the expand flag. Banks with an equation-UOM attribute take their layout from
        /// GetAllAttribDetailsForGUIDisplay rather than from the plain DataBankInfo arrays.
        /// </summary>
        public static void displayBinaryGrid(LMDataAccess dataAccess, C1.Win.C1FlexGrid.C1FlexGrid gridx, string dbtype, object propDataObj, C1FlexGridCellStyle csStyle, ArrayList hc, ToolTip proTip, _DPVUOMEvents_UnitChangedEventHandler l_uom_UnitChanged, bool allowChangeUnits, string bankName)
        {
            short dataBankFormat = dataAccess.getDataBankFormat(dbtype, bankName);
            DataBankInfo dataBankInfo = dataAccess.getDataBankInfo(dbtype, dataBankFormat);
            String[] strAttrNames = dataBankInfo.ATTRNAMES;
            short[] dataLength = dataBankInfo.DATALENGTH;
            DataBankInfo.e_dataType[]   eType = dataBankInfo.DATATYPE;
            Hashtable hashEnumNameValue = dataBankInfo.ENUMNAMEVALUE;
            string[] strUoms = dataBankInfo.UOM;

            // The bank-type tests in this file are case-insensitive, because they upper-case
            // dbtype first.
            Boolean isPeneFormat = dbtype.ToUpper().Equals("PENELOUX");
            string eqnUomAtt;
            if (DataBankInfo.IsEqnUomGUIAttribExists(dbtype, out eqnUomAtt))
            {
                int numEachAttribVals;
                string[] arrAttSetPropNames;
                // Replaces the names, types, lengths, units and enum table read above, so that the
                // header and data calls below both use the GUI layout.
                dataBankInfo.GetAllAttribDetailsForGUIDisplay(dbtype, dataBankFormat, out numEachAttribVals, out strAttrNames, out eType, out dataLength, out strUoms, out arrAttSetPropNames, out hashEnumNameValue);
            }
            // This call writes 1 into dataLength for string attributes, and the same array then
            // goes to setDataInGrid, which therefore sees the shortened length.
            setColNameUomControl(dbtype, strAttrNames, dataLength, strUoms, eType,  gridx, csStyle, hc, proTip, l_uom_UnitChanged, false, allowChangeUnits);
            // The boolean here binds to the expand-rows parameter of the column-oriented overload,
            // and startRow keeps its default of 2.
            setDataInGrid(propDataObj, false, strAttrNames, eType, hashEnumNameValue, gridx, dataLength, csStyle, isPeneFormat);
            customizeGuiDisplayFormat(gridx);

            // Reorders columns after the fill. For format 2, column 13 is moved to 8, which shifts
            // columns 8 to 12 right by one; then column 14 is moved to 13.
            if (dbtype.ToUpper().Equals("SRKM")
            && dataBankFormat == 2)
            {
                //Move ENTH parameters (14) above SE parameters (8)
                gridx.Cols.Move(13, 8);
                //Move NRTL
                gridx.Cols.Move(14, 13);
            }

            // Tracing the five moves: columns 6 to 10 end up holding old columns 7, 9, 11, 13 and
            // 15, and columns 11 to 15 hold old columns 6, 8, 10, 12 and 14. Each Move shifts the
            // columns between its two positions right by one.
            if (dbtype.ToUpper().Equals("WILSON")
             && dataBankFormat == 2)
            {
                //BIP data is: 
                //Order is ln(rji_IJ) 
                //  ci_IJ,cj_IJ
                //He_IJ,He_JI
                //Delta_Cp_Y_IJ,Delta_Cp_Y_JI
                //Delta_Cp_H_IJ, Delta_Cp_H_JI  
                //Variable init Order is ln (rji) He Delta_Cp_Y Delta_Cp_H ci Alpha(Not in BIP Format) cj

                gridx.Cols.Move(7, 6);
                gridx.Cols.Move(9, 7);
                gridx.Cols.Move(11, 8);
                gridx.Cols.Move(13, 9);
                gridx.Cols.Move(15, 10);
            }
        }

        /// <summary>
        /// Summary variant: each record is one grid row starting at row 2, the headers start at
        /// column 2, and the grid has one extra column. The SRKM column moves are one higher than
        /// in displayBinaryGrid because of that leading column.
        /// </summary>
        public static void displayBinSummaryGrid(LMDataAccess dataAccess, C1.Win.C1FlexGrid.C1FlexGrid gridx, string dbtype, object propDataObj, C1FlexGridCellStyle csStyle, ArrayList hc, ToolTip proTip, _DPVUOMEvents_UnitChangedEventHandler l_uom_UnitChanged, bool allowChangeUnits, string bankName)
        {
            short dataBankFormat = dataAccess.getDataBankFormat(dbtype, bankName);
            DataBankInfo dataBankInfo = dataAccess.getDataBankInfo(dbtype, dataBankFormat);
            String[] strAttrNames = dataBankInfo.ATTRNAMES;
            short[] dataLength = dataBankInfo.DATALENGTH;
            DataBankInfo.e_dataType[]   eType = dataBankInfo.DATATYPE;
            Hashtable hashEnumNameValue = dataBankInfo.ENUMNAMEVALUE;
            string[] strUoms = dataBankInfo.UOM;
            string eqnUomAtt;
            if (DataBankInfo.IsEqnUomGUIAttribExists(dbtype, out eqnUomAtt))
            {
                int numEachAttribVals;
                string[] arrAttSetPropNames;
                dataBankInfo.GetAllAttribDetailsForGUIDisplay(dbtype, dataBankFormat, out numEachAttribVals, out strAttrNames,
                                                            out eType, out dataLength, out strUoms,
                                                            out arrAttSetPropNames, out hashEnumNameValue);
            }
            // Summary header mode, with the units locked or changeable according to
            // allowChangeUnits.
            setColNameUomControl(dbtype, strAttrNames, dataLength, strUoms, eType, gridx, csStyle, hc, proTip, l_uom_UnitChanged, true, allowChangeUnits);
            // Summary data is never expanded down the rows here, not even for PENELOUX.
            setDataInGrid(propDataObj, true, strAttrNames, eType, hashEnumNameValue, gridx, dataLength, csStyle,false);
            customizeGuiDisplayFormat(gridx);
            //For summary grid, extra column added as to handle binary data both columnwise as well rowwise for PR and SRK(SRKM)
            if (dbtype.ToUpper().Equals("SRKM")
            && dataBankFormat == 2)
            {
                //Move ENTH parameters (14) above SE parameters (8)
                gridx.Cols.Move(14, 9);
                //Move NRTL
                gridx.Cols.Move(15, 14);
            }
        }
        


        /// <summary>
        /// Marks row 0 as the only fixed row when the grid has any rows. The unit controls sit in
        /// row 1, outside the fixed area.
        /// </summary>
        static void customizeGuiDisplayFormat(C1.Win.C1FlexGrid.C1FlexGrid gridx)
        {
            if (gridx.Rows.Count > 0)
                gridx.Rows.Fixed = 1;
        }

		/// <summary>
		/// Row-oriented header setup. It sets Rows.Count to one header row plus one row per
		/// attribute element, and writes labels and tags into column 0. It does not change the
		/// column count and creates no unit controls.
		/// </summary>
		static void setColNameUomControl(
            String dbtype,
			String[] strAttrNames, 
			short[] dataLength, 
			String[] strUoms, 
			DataBankInfo.e_dataType[]   eType,  
			C1.Win.C1FlexGrid.C1FlexGrid gridx, 
			C1FlexGridCellStyle csStyle, 
			ArrayList hc, UNIFACDATATAB_VIEW viewType)
		{
            String colName = "";
            int colArrayPos = 0;
            int noOfRows = 1;
            for (int i = 0; i < strAttrNames.Length; i++)
            {
                // For example, attributes with lengths 1, 1 and 10 give 1 + 1 + 1 + 10 = 13 rows.
                noOfRows += dataLength[i];
            }
            gridx.Rows.Count = noOfRows;

            int startIndex = 0;
            for (int attribIdx = startIndex; attribIdx < strAttrNames.Length + startIndex; attribIdx++)
            {
                for (int j = 0; j < dataLength[attribIdx - startIndex]; j++)
                {
                    String arrayIndex = "";
                    if (dataLength[attribIdx - startIndex] > 1)
                    {
                        // Element suffixes start at 1, and only attributes with more than one
                        // element get them.
                        arrayIndex = (j + 1).ToString() ?? "";
                    }
                    colArrayPos++;
                    gridx[colArrayPos, 0] = strAttrNames[attribIdx - startIndex] + arrayIndex;
                    colName = strAttrNames[attribIdx - startIndex].ToUpper();
                    // The switch tests the attribute index, not the row, so every element of
                    // attributes 0, 1 and 2 is labelled Total, Group and Count. Other rows show
                    // the upper-cased name without its suffix, which replaces the suffixed text
                    // written just above.
                    switch (attribIdx)
                    {
                        case 0:
                            colName = "Total";
                            break;
                        case 1:
                            colName = "Group";
                            break;
                        case 2:
                            colName = "Count";
                            break;
                    }

                    PureCompInfo pureCompInfo = PureCompInfo.getInstance();

                    string tooltip, attrDesc;
                    pureCompInfo.getPropInfo(dbtype, strAttrNames[attribIdx - startIndex] + arrayIndex, out tooltip, out attrDesc);
                    
                    // Tag slots are: name, tooltip, type, element index, length, and a null unit.
                    // The first setDataInGrid reads slot 0 of these row tags for its
                    // required-field check.
                    Object[] tagdata = { strAttrNames[attribIdx - startIndex], tooltip, eType[attribIdx - startIndex], j, dataLength[attribIdx - startIndex], null };
                    csStyle.setTagData(colArrayPos, 0, tagdata);
                    gridx[colArrayPos, 0] = colName;

                }
            }
        } //	void setColNameUomControl(...)

        /// <summary>
        /// Column-oriented header setup for the binary, summary, GIP and GROUPS views. It sets
        /// Cols.Count, labels row 0, tags each header cell, and hosts a unit control in row 1 of
        /// each column that has a unit text. The tag array written at (0, column) is what
        /// setDataInGrid, saveData and getPseudoPropertyName read back.
        /// </summary>
        static void setColNameUomControl(
                String dbtype,
                String[] strAttrNames,
                short[] dataLength,
                String[] strUoms,
                DataBankInfo.e_dataType[]   eType,  
                C1.Win.C1FlexGrid.C1FlexGrid gridx, 
                C1FlexGridCellStyle csStyle, 
                ArrayList hc,
                ToolTip proTip,
                _DPVUOMEvents_UnitChangedEventHandler l_uom_UnitChanged,
                bool isSummaryData,
                bool allowChangeUnits)
        {
            String colName = "";
            String unitClass = "";
            String unitClassDesc = "";
            int uomInfoIndex = 0;
            int j = 1;

            Boolean isPeneFormat = dbtype.ToUpper().Equals("PENELOUX");
            PureCompInfo pureCompInfo = PureCompInfo.getInstance();
            
            // Counts the columns, starting from 1 for column 0. Non-string attributes get one
            // column per element, each string attribute gets one column, and for PENELOUX every
            // attribute gets one column. For example, lengths 1 and 3 plus a string of length 11
            // give j = 1 + 1 + 3 + 1 = 6.
            for (int i = 0; i < strAttrNames.Length; i++)
            {
                if (isPeneFormat)
                { // only one column is shown for Boolean type so increment only by 1
                    j++;
                }
                else if (eType[i] != DataBankInfo.e_dataType.STRING)
                    j += dataLength[i];
                else
                {
                    // This writes into the caller's array, so any later code that uses the same
                    // array sees length 1 for strings.
                    dataLength[i] = 1; //for string type Penelope data, length is 11. We need only one column
                    j++;
                }

            }
            gridx.Cols.Count = j;

            int startIndex = 1;

            // Summary mode adds a column and starts the headers at column 2. startIndex only
            // offsets attribIdx and is subtracted again everywhere it is used, so the shift comes
            // from uomInfoIndex alone.
            if(isSummaryData)
            {
                startIndex = 2;
                gridx.Cols.Count = j + 1;
                uomInfoIndex++;
            }

            for (int attribIdx = startIndex; attribIdx < strAttrNames.Length + startIndex; attribIdx++)
            {
                // For PENELOUX the break keeps only element 0, so each attribute has one column
                // and no suffix.
                for (int eachAttribIndex = 0; eachAttribIndex < dataLength[attribIdx - startIndex]; eachAttribIndex++)
                {
                    if(eachAttribIndex>0 && isPeneFormat)   // only one column is shown for Boolean type
                        break;
                    String arrayIndex = "";
                    if (dataLength[attribIdx - startIndex] > 1 && !isPeneFormat)
                    {
                        arrayIndex = (eachAttribIndex + 1).ToString() ?? "";
                    }
                    // uomInfoIndex is the current header column, and it advances once per element
                    // shown.
                    uomInfoIndex++;
                    gridx[0, uomInfoIndex] = strAttrNames[attribIdx - startIndex] + arrayIndex;
                    // Picks the unit text for the control. The temp and pres classes map to fixed
                    // texts. Other classes ask PureCompInfo by attribute name, and keep the bank's
                    // class when no text comes back.
                    unitClass = strUoms[attribIdx - startIndex];

                    //mapping to get the unit text
                    if (unitClass == "temp")
                        unitClassDesc = "k";
                    else if (unitClass == "pres")
                    {
                        unitClassDesc = "kPa";
                    }
                    else
                    {
                        string pdtUOMClass = unitClass;
                        // getUOMInfo overwrites unitClass through its out parameter; the saved
                        // pdtUOMClass puts the bank's class back when the returned description is
                        // empty.
                        pureCompInfo.getUOMInfo(strAttrNames[attribIdx - startIndex], out unitClass, out unitClassDesc);
                        if (unitClassDesc.Equals(""))
                            unitClass = pdtUOMClass;
                    }
                    colName = strAttrNames[attribIdx - startIndex].ToUpper();
                    
                    string toolTipString,attrDesc;
                    pureCompInfo.getPropInfo(dbtype, strAttrNames[attribIdx - startIndex] + arrayIndex, out toolTipString, out attrDesc);
                    // Slots are: 0 name, 1 tooltip, 2 type, 3 element index, 4 length as a short,
                    // 5 unit class. saveData casts slot 4 to short and slot 2 to int, so these
                    // slots must keep the types they are given here.
                    Object[] tagdata = { strAttrNames[attribIdx - startIndex], toolTipString, eType[attribIdx - startIndex], eachAttribIndex, dataLength[attribIdx - startIndex], unitClass };
                    csStyle.setTagData(0, uomInfoIndex, tagdata);
                    // The visible header becomes the description from getPropInfo, replacing the
                    // name written above; the name itself stays in the tag.
                    gridx[0, uomInfoIndex] = attrDesc;
                    
                    AxPVUOM l_uom = new AxPVUOM();
                    // The control's Tag carries its grid column, so a UnitChanged handler can tell
                    // which column's unit changed.
                    l_uom.Tag = uomInfoIndex;
                    //tooltip will be created for all props except for enums, booleans and strings so check must be added here
                    if (unitClassDesc != "")
                    {
                        // Only columns with a unit text get a control hosted in row 1, and the
                        // caller's hc list keeps these controls.
                        HostedControl hc_object = new HostedControl(gridx, l_uom, 1, uomInfoIndex);
                        if (gridx.Tag != null)
                        {
                            ArrayList al = (ArrayList)gridx.Tag;
                            for (int i = 0; i < al.Count; i++)
                            {
                                string[] str = (string[])al[i];
                            }
                        }
                        hc.Add(hc_object);
                        proTip.SetToolTip(l_uom, unitClassDesc);
                        l_uom.UOMClass = unitClass;
                        l_uom.Unit = unitClassDesc;
                        l_uom.AllowChangeUnits = Convert.ToSByte(allowChangeUnits);
                        // Row 1's tag holds the column's current unit text.
                        csStyle.setTagData(1, uomInfoIndex, Convert.ToString(unitClassDesc));
                        l_uom.UnitChanged += l_uom_UnitChanged;
                    }
                }
            }

        }	//void setColNameUomControl(...)

        /// <summary>
        /// Refills records in a summary grid from the given row. propDataObj must be a list of
        /// record lists, as in summary mode, and the data starts at column 2. The layout comes
        /// straight from dbinfo, without the GUI layout step the display methods use.
        /// </summary>
        public static void setSingleRowDataInSummaryGrid(C1.Win.C1FlexGrid.C1FlexGrid gridx, C1FlexGridCellStyle csStyle, object propDataObj, 
                DataBankInfo dbinfo,bool expandRowsForArrayTypeAttribs,int row)
        {
            setDataInGrid(propDataObj, true, dbinfo.ATTRNAMES, dbinfo.DATATYPE, dbinfo.ENUMNAMEVALUE, gridx, dbinfo.DATALENGTH,
                        csStyle,expandRowsForArrayTypeAttribs,row);
        }

        //expandRowsForArrayTypeAttribs - Set to true if a binary attribute(PublicNRTL) is expected to expand rowwise, otherwise only columnwise display 
        private static void setDataInGrid(object propDataObj,bool isSummaryData, string[] strAttrNames, DataBankInfo.e_dataType[] eType,
                Hashtable hashEnumNameValue, C1.Win.C1FlexGrid.C1FlexGrid gridx, short[] dataLength, C1FlexGridCellStyle csStyle,
                bool expandRowsForArrayTypeAttribs=false,int startRow=2)
        {
            // Column-oriented fill. colIndex walks the attribute elements across the grid, and
            // rowIndex walks the records down from startRow. In expand mode each attribute keeps
            // one column, its elements go down dataLength rows instead, and the EOS attribute
            // decides which element each row shows.
            ArrayList arOuter;
            int startX = 1;
            // Index of the EOS attribute, found case-insensitively. If there is none, attribute 0
            // is used as the flag source.
            int attribAlphaIndex = 0;
            // Labels written down the EOS column in expand mode, one per row of a record.
            string[] arAlphaDisplayValues = new string[] { "SRK", "PR" };
            string expandableAttrib = "EOS";
            if (expandRowsForArrayTypeAttribs)
            {
                for (int i = 0; i < strAttrNames.Length; ++i)
                {
                    if (strAttrNames[i].ToUpper().Equals(expandableAttrib))
                    {
                        attribAlphaIndex = i;
                        break;
                    }
                }
            }
            if (isSummaryData)
            {
                arOuter = (ArrayList)propDataObj;
                startX = 2;
            }
            else
            {
                ArrayList temp = new ArrayList();
                temp.Add(propDataObj);
                arOuter = temp;
            }
            Color backColor;
            csStyle.GetBackColor(C1FlexGridCellStyle.CellStyleType.EDITABLE, out backColor);

            // rowIndex carries over from one record to the next. In summary mode the data starts
            // at column 2; otherwise it starts at column 1.
            int rowIndex = startRow;
            for (int i = 0; i < arOuter.Count; i++)
            {
                ArrayList ar = (ArrayList)arOuter[i];
                for (int j = 0; j < ar.Count; j++)
                {
                    ArrayList arin = (ArrayList)ar[j];
                    int colIndex = startX;
                    int[] arNominalSlippage = null;
                    // The EOS attribute's int array holds one flag per element, and the row
                    // selection below reads those flags.
                    if (expandRowsForArrayTypeAttribs && arin.Count > attribAlphaIndex)
                    {
                        arNominalSlippage = (int[])arin[attribAlphaIndex];
                    }
                    for (int attribIndex = 0; attribIndex < strAttrNames.Length; ++attribIndex)
                    {
                        // attribCol remembers where the attribute started, so expand mode can
                        // reset the column once the attribute is done.
                        int attribCol = colIndex;
                        try
                        {
                            switch (eType[attribIndex])
                            {
                                case DataBankInfo.e_dataType.BOOLEAN:
                                    //Expand rowwise only if specific attribute exists as of now only PublicNRTL's PublicEOSType
                                    if (strAttrNames[attribIndex].ToUpper().Equals(expandableAttrib) & expandRowsForArrayTypeAttribs)
                                    {
                                        // The EOS column shows SRK and PR in the record's first
                                        // two rows instead of its own data, and rowIndex is not
                                        // moved. The test before this uses a non-short-circuit &,
                                        // so both sides are always evaluated.
                                        for (int k = 0; k < arAlphaDisplayValues.Length; ++k)
                                        {
                                            gridx[rowIndex + k, colIndex] = arAlphaDisplayValues[k];
                                        }
                                    }
                                    else if (arin.Count > 0)
                                    {
                                        int[] arData = (int[])arin[attribIndex];
                                        for (int k = 0; k < dataLength[attribIndex]; k++)
                                        {
                                            bool nominalSlip_EvenRow = false;
                                            bool currentItrValTrue = false;
                                            bool lookInOtherItr = false;
                                            bool val_IsTrue_or_False = false;
                                            int itrIndexToLookInForNominalSlippage = -1;
                                            if (expandRowsForArrayTypeAttribs)
                                            {
                                                // Even rows want flag 1 and odd rows want flag 2,
                                                // using the parity of the absolute grid row. On a
                                                // mismatch, or on a flag that is neither 1 nor 2,
                                                // the value comes from a neighbour: element k+1 on
                                                // an even row if its flag is 1, element k-1 on an
                                                // odd row if its flag is 2, and otherwise the null
                                                // marker. For example, starting at row 2 with flags
                                                // [2, 1], row 2 shows element 1 and row 3 shows
                                                // element 0; with flags [1, 2], each element stays
                                                // in place.
                                                nominalSlip_EvenRow = (rowIndex % 2) == 0;
                                                currentItrValTrue = arNominalSlippage[k] == 1;
                                                val_IsTrue_or_False = arNominalSlippage[k] != 1 && arNominalSlippage[k] != 2;
                                                // !(Is Temp true for even iteration row)
                                                lookInOtherItr = !(nominalSlip_EvenRow == currentItrValTrue) || val_IsTrue_or_False;
                                                if (lookInOtherItr)
                                                {
                                                    if (nominalSlip_EvenRow)
                                                    {
                                                        // Reading k - 1 can go past the start of the
                                                        // arrays; the catch below absorbs that attribute for
                                                        // the whole record.
                                                        if (k + 1 < arNominalSlippage.Length && arNominalSlippage[k + 1] == 1)
                                                            itrIndexToLookInForNominalSlippage = k + 1;
                                                    }
                                                    else
                                                    {
                                                        if (arNominalSlippage[k - 1] == 2)
                                                            itrIndexToLookInForNominalSlippage = k - 1;
                                                    }
                                                }
                                            }
                                            string str = arData[k].ToString();
                                            if (expandRowsForArrayTypeAttribs)
                                            {
                                                if (lookInOtherItr)
                                                {
                                                    if (itrIndexToLookInForNominalSlippage == -1)
                                                    {
                                                        //Need to ignore original data
                                                        str = TdmUtils.NULLDATA_STR;
                                                    }
                                                    else
                                                    {
                                                        //This may be odd or even entry ignore this!!
                                                        str = arData[itrIndexToLookInForNominalSlippage].ToString();
                                                    }
                                                }

                                            }

                                            gridx[rowIndex, colIndex] = displayNullDataInCell(str);
                                            String[] strData = new String[2] { str, null };
                                            csStyle.setTagData(rowIndex, colIndex, (Object)strData);
                                            // This overload reads the required flag from the
                                            // column header tag at (0, colIndex).
                                            if (PureCompInfo.getInstance().isRequired(((Object[])csStyle.getTagData(0, colIndex))[0].ToString()))
                                            {
                                                if (gridx[rowIndex, colIndex].ToString() == "" || gridx[rowIndex, colIndex].ToString() == TdmUtils.NULLDATA_STR)
                                                    csStyle.setCellStyle(rowIndex, colIndex, 2, Color.Red);
                                            }
                                            if (expandRowsForArrayTypeAttribs)
                                            {
                                                ++rowIndex;
                                            }
                                            else
                                            {
                                                ++colIndex;
                                            }
                              
                                        }
                                        // Rewinds to the record's first row, so the next attribute
                                        // starts on the same row.
                                        if (expandRowsForArrayTypeAttribs)
                                        {
                                            rowIndex -= dataLength[attribIndex];
                                        }
                                    }
                                    else
                                    {
                                        String str = TdmUtils.NULLDATA_STR;
                                        for (int k = 0; k < dataLength[attribIndex]; k++)
                                        {
                                            gridx[rowIndex, colIndex] = displayNullDataInCell(str);
                                            String[] strData = new String[2] { str, null };
                                            csStyle.setTagData(rowIndex, colIndex, (Object)strData);
                                            if (PureCompInfo.getInstance().isRequired(((Object[])csStyle.getTagData(0, colIndex))[0].ToString()))
                                            {
                                                if (gridx[rowIndex, colIndex].ToString() == "" || gridx[rowIndex, colIndex].ToString() == TdmUtils.NULLDATA_STR)
                                                    csStyle.setCellStyle(rowIndex, colIndex, 2, Color.Red);
                                            }
                                            if (expandRowsForArrayTypeAttribs)
                                            {
                                                ++rowIndex;
                                            }
                                            else
                                            {
                                                ++colIndex;
                                            }
                                        }
                                        if (expandRowsForArrayTypeAttribs)
                                        {
                                            rowIndex -= dataLength[attribIndex];
                                        }
                                    }
                                    break;
                                case DataBankInfo.e_dataType.DOUBLE:
                                    if (arin.Count > 0)
                                    {
                                        //Expand rowwise only if specific attribute exists as of now only PublicNRTL's PublicEOSType
                                        double[] arData = (double[])arin[attribIndex];
                                        for (int k = 0; k < dataLength[attribIndex]; k++)
                                        {
                                            bool nominalSlip_EvenRow = false;
                                            bool currentItrValTrue = false;
                                            bool lookInOtherItr = false;
                                            bool val_IsTrue_or_False = false;
                                            int itrIndexToLookInForNominalSlippage = -1;
                                            // Uses the same row selection as the BOOLEAN case,
                                            // applied to double arrays.
                                            if (expandRowsForArrayTypeAttribs)
                                            {
                                                nominalSlip_EvenRow = (rowIndex % 2) == 0;
                                                currentItrValTrue = arNominalSlippage[k] == 1;
                                                val_IsTrue_or_False = arNominalSlippage[k] != 1 && arNominalSlippage[k] != 2;                        
                                                // !(Is Temp true for even iteration row)
                                                lookInOtherItr = !(nominalSlip_EvenRow == currentItrValTrue) || val_IsTrue_or_False;
                                                if (lookInOtherItr)
                                                {
                                                    if (nominalSlip_EvenRow)
                                                    {
                                                        if (k + 1 < arNominalSlippage.Length && arNominalSlippage[k + 1] == 1)
                                                            itrIndexToLookInForNominalSlippage = k + 1;
                                                    }
                                                    else
                                                    {
                                                        if (arNominalSlippage[k - 1] == 2)
                                                            itrIndexToLookInForNominalSlippage = k - 1;
                                                    }
                                                }                                                
                                            }
                                            String str = arData[k].ToString();
                                            if (expandRowsForArrayTypeAttribs)
                                            {
                                                if (lookInOtherItr)
                                                {
                                                    if (itrIndexToLookInForNominalSlippage == -1)
                                                    {
                                                        //Need to ignore original data
                                                        str = TdmUtils.NULLDATA_STR;
                                                    }
                                                    else
                                                    {
                                                        //This may be odd or even entry ignore this!!
                                                        str = arData[itrIndexToLookInForNominalSlippage].ToString();
                                                    }
                                                }

                                            }
                                            gridx[rowIndex, colIndex] = displayNullDataInCell(str);
                                            String[] strData = new String[2] { str, null };
                                            csStyle.setTagData(rowIndex, colIndex, (Object)strData);
                                            if (PureCompInfo.getInstance().isRequired(((Object[])csStyle.getTagData(0, colIndex))[0].ToString()))
                                            {
                                                if (gridx[rowIndex, colIndex].ToString() == "" || gridx[rowIndex, colIndex].ToString() == TdmUtils.NULLDATA_STR)
                                                    csStyle.setCellStyle(rowIndex, colIndex, 2, Color.Red);
                                            }
                                            if (expandRowsForArrayTypeAttribs)
                                            {
                                                ++rowIndex;
                                            }
                                            else
                                            {
                                                ++colIndex;
                                            }
                                        }
                                        if (expandRowsForArrayTypeAttribs)
                                        {
                                            rowIndex -= dataLength[attribIndex];
                                        }
                                    }
                                    else
                                    {
                                        String str = TdmUtils.NULLDATA_STR;
                                        for (int k = 0; k < dataLength[attribIndex]; k++)
                                        {
                                            gridx[rowIndex, colIndex] = displayNullDataInCell(str);
                                            String[] strData = new String[2] { str, null };
                                            csStyle.setTagData(rowIndex, colIndex, (Object)strData);
                                            if (PureCompInfo.getInstance().isRequired(((Object[])csStyle.getTagData(0, colIndex))[0].ToString()))
                                            {
                                                if (gridx[rowIndex, colIndex].ToString() == "" || gridx[rowIndex, colIndex].ToString() == TdmUtils.NULLDATA_STR)
                                                    csStyle.setCellStyle(rowIndex, colIndex, 2, Color.Red);
                                            }
                                            if (expandRowsForArrayTypeAttribs)
                                            {
                                                ++rowIndex;
                                            }
                                            else
                                            {
                                                ++colIndex;
                                            }
                                        }
                                        if (expandRowsForArrayTypeAttribs)
                                        {
                                            rowIndex -= dataLength[attribIndex];
                                        }
                                    }
                                    break;
                                case DataBankInfo.e_dataType.STRING:
                                    // A string always takes one column, and when data is present
                                    // only its tag is set.
                                    String strVal = TdmUtils.NULLDATA_STR;
                                    if (arin.Count > 0)
                                    {
                                        strVal = (String)arin[attribIndex];
                                        String[] strData = new String[2] { strVal, null };
                                        csStyle.setTagData(rowIndex, colIndex, (Object)strData);
                                        ++colIndex;
                                    }
                                    else
                                    {
                                        gridx[rowIndex, colIndex] = strVal;
                                        String[] strData = new String[2] { strVal, null };
                                        csStyle.setTagData(rowIndex, colIndex, (Object)strData);
                                        ++colIndex;
                                    }
                                    break;
                                case DataBankInfo.e_dataType.ENUM:
                                    // Enum handling matches the row-oriented overload, with cells
                                    // addressed as (rowIndex, colIndex). An attribute missing from
                                    // the enum table takes no column outside expand mode.
                                    if (hashEnumNameValue.ContainsKey(strAttrNames[attribIndex]))
                                    {
                                        Hashtable enumNameValue = (Hashtable)hashEnumNameValue[strAttrNames[attribIndex]];
                                        IDictionaryEnumerator enumEnum = enumNameValue.GetEnumerator();

                                        C1.Win.C1FlexGrid.CellStyle cs;
                                        CellRange cr = gridx.GetCellRange(rowIndex, colIndex);
                                        if (gridx.Styles.Contains(strAttrNames[attribIndex]))
                                            cs = gridx.Styles[strAttrNames[attribIndex]];
                                        else
                                            cs = gridx.Styles.Add(strAttrNames[attribIndex]);
                                        String list = "";
                                        String enumDesc = "";
                                        string enumVal = null;
                                        if (arin.Count > 0 && arin.Count > attribIndex)
                                        {
                                            short[] arData = (short[])arin[attribIndex];
                                            enumVal = arData[0].ToString();
                                        }
                                        else if (enumNameValue.Contains(0))
                                        {
                                            enumVal = "0";
                                            String[] strData = new String[2] { "K", "K" };
                                            csStyle.setTagData(rowIndex, colIndex, (Object)strData);
                                        }
                                        bool found = false;
                                        while (enumEnum.MoveNext() == true)
                                        {
                                            list += enumEnum.Value?.ToString() + "|";
                                            if (found == false && enumEnum.Key.ToString().Equals(enumVal))
                                            {
                                                found = true;
                                                enumDesc = enumEnum.Value.ToString();
                                            }
                                        }
                                        cs.ComboList = list.Substring(0, list.Length - 1);
                                        if (found == true)
                                            gridx[rowIndex, colIndex] = enumDesc;
                                        else
                                            gridx[rowIndex, colIndex] = TdmUtils.NULLDATA_STR;
                                      
                                        cs.BackColor = backColor;
                                        cr.Style = cs;
                                        ++colIndex;
                                    }
                                    break;
                                default:
                                    break;
                            }


                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.StackTrace);
                        }
                        // In expand mode every attribute takes exactly one column, whatever
                        // moves were made inside the branches.
                        if (expandRowsForArrayTypeAttribs)
                        {
                            colIndex = attribCol + 1;
                            
                        }

                        
                    }
                    // In expand mode the next record starts dataLength[0] rows further down, so
                    // attribute 0's length sets the height of each record block. Otherwise each
                    // record takes one row.
                    if (expandRowsForArrayTypeAttribs)
                    {
                        rowIndex += dataLength[0];
                    }
                    else
                        rowIndex++;
                    
                }
            }
            // Applies the BASIS combo and display text after all rows are filled, starting from
            // the data's first column.
            customizeDataInGui(gridx, strAttrNames, eType, startX, csStyle);
        }

        /// <summary>
        /// Writes one edited cell back to the data bank. The column header tag gives the attribute
        /// name, type and array position, and empty or null-marker input becomes the bank's null
        /// sentinel. Equation-UOM banks get extra handling: changing the UOM cell either rescales
        /// the row's parameters in the grid or saves them converted to K, and an edited convertible
        /// parameter is converted to K before it is saved.
        /// </summary>
        public static void saveData(string logicalPath,string dbName, string dbtype,C1FlexGridCellStyle csStyle, LMDataAccess dataAc,
                int thisRow, int thisCol, string selectedComp, string otherComp, object cellVal)
        {
            short dataBankFormat = dataAc.getDataBankFormat(dbtype, dbName);
            object[] tagData = (Object[])csStyle.getTagData(0, thisCol);
            string desc = (string)tagData[0];
            // Slot 2 holds a boxed e_dataType. The cast unboxes it to its underlying int, which is
            // what the case labels below compare against.
            int attType = ((int)tagData[2]);
            // BASIS text is turned back into 1 or 2 before the null test.
            cellVal = getInternalDataForCustom(desc, cellVal.ToString());
            Boolean isPeneFormat = dbtype.ToUpper().Equals("PENELOUX");
            Boolean nullFlag = cellVal.Equals("") || cellVal.Equals(TdmUtils.NULLDATA_STR);
            if (nullFlag)
            {
                switch (attType)
                {
                    case 1: //for double attrib
                        // These are the first and third texts that displayNullDataInCell maps to
                        // the null marker, so a saved null reads back as null.
                        cellVal = -1.5e+35;
                        break;
                    case 0: //for integer attrib in C++
                        cellVal = -2111111111;
                        break;
                    default:
                        break;
                }
            }

            string eqnUomAtt;
            // The row comes from the grid's current selection, not from thisRow.
            int selectedRow=csStyle._grd.RowSel;
            bool isEqnUomGUIAttribExists = DataBankInfo.IsEqnUomGUIAttribExists(dbtype, out eqnUomAtt);
            ArrayList eqnUomConvParamList = DataBankInfo.GetEqnUomConvParamList(dbtype);
            if (isEqnUomGUIAttribExists && desc.Equals(eqnUomAtt))
            {
                // The UOM cell's own tag holds the new unit in slot 0 and the previous unit in
                // slot 1.
                object[] newEqnUOMTagDataArr = (Object[])csStyle.getTagData(selectedRow, thisCol);
                String newEqnUOM = newEqnUOMTagDataArr[0].ToString();
                String prevEqnUOM = newEqnUOMTagDataArr[1].ToString();
                if (!newEqnUOM.Equals(prevEqnUOM))
                {
                    //Prompt user for conversion and based on it set the convert value
                    System.Windows.Forms.DialogResult convFlag = System.Windows.Forms.MessageBox.Show("A different UOM has been selected. Choose \"Yes\"  to convert the \n parameters or \"No\" to keep same parameters.",
                        "Equation UOM", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Information);
                    bool convertFlag=convFlag == System.Windows.Forms.DialogResult.Yes;
                    double factor = 1.0;
                    //Now based on conv flag get factor (currval/prevval) or (prevval/currval)
                    for (int i = 1; i < csStyle._grd.Cols.Count; i++)
                    {
                        Object[] tagDataArr = (Object[])csStyle.getTagData(0, i);
                        {
                            if (eqnUomConvParamList.Contains(tagDataArr[0].ToString()))
                            {
                                //Get factor i.e (Value(Prev_UOM)/Value(Curr_UOM) )
                                //We dont need to bother since BIP & PURE Props always saved back-end in K.
                                if(convertFlag)
                                {
                                    // On Yes, each convertible parameter in the selected row is
                                    // rescaled from the previous unit to the new one, in the grid
                                    // only; nothing is saved in this branch. Cells that do not
                                    // parse as numbers are left as they are.
                                    factor = GetEqnUomConvFactor(dbtype, tagDataArr[0].ToString(), prevEqnUOM, newEqnUOM);
                                    double colVal;
                                    if (Double.TryParse(csStyle._grd[selectedRow, i].ToString(), out colVal) == true)
                                    {
                                        csStyle._grd[selectedRow, i] = TdmUtils.formatData(((colVal * factor).ToString() ?? ""));
                                    }
                                }   
                                else
                                {
                                    // On No, the shown numbers are kept, read as being in the new
                                    // unit, and saved to the bank converted to K.
                                    factor = GetEqnUomConvFactor(dbtype, tagDataArr[0].ToString(), newEqnUOM, "K");
                                    double colVal;
                                    if (Double.TryParse(csStyle._grd[selectedRow, i].ToString(), out colVal) == true)
                                    {
                                        dataAc.setBinaryData(logicalPath, dbName, dbtype, selectedComp, otherComp, tagDataArr[0].ToString(), (colVal*factor));
                                    }                             
                                }
                            }
                        }
                    }//for(int i = 1; i < gridx.getCols(); i++)
                }//if(!newEqnUOM.equals(prevEqnUOM)) ends
            }
            else
            {
                if (isEqnUomGUIAttribExists && eqnUomConvParamList.Contains(desc))
                {
                    //Normal param..compute factor and multiply it to get K. The correct UOM is already stored. So no need to store UOM".
                    int rowNum=-1;
                    String equnUom="K";
                    double factor=1.0;
                    //Locate the uom row
                    for(int i=1;i<csStyle._grd.Cols.Count;i++)
                    {
                        // Finds the column whose header names the UOM attribute; rowNum actually
                        // holds a column index. If no such column exists, the value is saved
                        // without conversion.
                        Object[] tagDataArr = (Object[])csStyle.getTagData(0, i);
                        if (tagDataArr != null && tagDataArr[0].Equals(eqnUomAtt))
                        {
                            rowNum=i;
                            break;
                        }
                    }
                    if(rowNum!=-1)
                    {
                        //Now get vals and set it in BackEnd
                        equnUom=csStyle._grd[selectedRow, rowNum].ToString();
                        // For example, a value of 8.314471 in kJ/kg-moles is multiplied by 1 /
                        // 8.314471 and saved as 1 in K. Null sentinels are not scaled.
                        factor=GetEqnUomConvFactor(dbtype, desc, equnUom, "K");
                        if(nullFlag==false)
                            cellVal = Double.Parse(cellVal.ToString(), System.Globalization.NumberStyles.Any) * factor;
                    
                    }
                }

                switch (attType)
                {
                    case 1: //for double attrib
                        // Slot 4 is the attribute length; array attributes are saved one element
                        // at a time.
                        if ((short)tagData[4]> 1)
                        {
                            int arrayIndex = Convert.ToInt32(tagData[3].ToString());
                            int arrayLength = Convert.ToInt32(tagData[4].ToString());
                            // For PENELOUX the element index comes from the row, because elements
                            // run down the rows from row 2. For example, length 3 and row 6 give
                            // (6 - 2) % 3 = 1.
                            if(isPeneFormat)
                                arrayIndex = (thisRow - 2) % arrayLength;
                            dataAc.setBinaryData(logicalPath, dbName, dbtype, selectedComp, otherComp, desc, arrayIndex, arrayLength, 
                                                Double.Parse(cellVal.ToString(), System.Globalization.NumberStyles.Any));
                        }
                        else
                        {
                            dataAc.setBinaryData(logicalPath, dbName, dbtype, selectedComp, otherComp, desc, Double.Parse(cellVal.ToString(), System.Globalization.NumberStyles.Any));
                        }
                        break;
                    case 0: //for integer attrib in C++
                        // NumberStyles.Any accepts signs, group separators, exponents and currency
                        // symbols. Text that still fails to parse throws to the caller.
                        int intValue = int.Parse(cellVal.ToString(), System.Globalization.NumberStyles.Any);
                        if ((short)tagData[4] > 1)
                        {
                            int arrayIndex = Convert.ToInt32(tagData[3].ToString());
                            int arrayLength = Convert.ToInt32(tagData[4].ToString());
                            if (isPeneFormat)
                                arrayIndex = (thisRow - 2) % arrayLength;
                            dataAc.setBinaryData(logicalPath, dbName, dbtype, selectedComp, otherComp, desc, arrayIndex, arrayLength, intValue);
                        }
                        else
                        {
                            dataAc.setBinaryData(logicalPath, dbName, dbtype, selectedComp, otherComp, desc, intValue);
                        }
                        break;
                    case 2: //for string attrib
                        //do nothing
                        break;
                    case 3: //for enum attrib
                        DataBankInfo dbankInfo = dataAc.getDataBankInfo(dbtype, dataBankFormat);
                        Hashtable enumTable = dbankInfo.ENUMNAMEVALUE;
                        // Maps the chosen text back to its key. If several values match, the last
                        // one wins; text that matches nothing saves key 0.
                        Hashtable enumNameValue = (Hashtable)enumTable[desc];

                        IDictionaryEnumerator enumEnum = enumNameValue.GetEnumerator();
                        short enumVal=0;
                        while (enumEnum.MoveNext() == true)
                        {
                            if(enumEnum.Value.ToString().Equals(cellVal.ToString()))
                            {
                                enumVal =Convert.ToInt16(enumEnum.Key.ToString());
                            }                                                
                        }   
                        dataAc.setBinaryData(logicalPath, dbName, dbtype, selectedComp, otherComp, desc, enumVal);
                        break;
                    default:
                        break;
                }
            }
        }

        /**
     * Returs name of property as per naming convention in gui code
     * @param col
     * @return
     */
        public static String getPseudoPropertyName(int col, C1FlexGridCellStyle csStyle){
		// Maps a column to the property name used for lookups: the header tag's slot 0 in upper
		// case, replaced by TMAX, PMAX or X1 when slot 5's unit class is temp, pres or fraction.
		// Header tags from the column-oriented overload fill slot 5.
		Object[] tagData = (Object[])csStyle.getTagData(0,col);
		String attrName = tagData[0].ToString().ToUpper();
        String unitClass = tagData[5].ToString();

        //correct to temp and press
        if (unitClass == "temp") attrName = "TMAX";
        else if (unitClass == "pres") attrName = "PMAX";
        else if (unitClass == "fraction") attrName = "X1";
		return attrName;
	}//public String getPseudoPropertyName(int col)


        /// <summary>
        /// Lists the attributes that have special display and storage text. It holds only BASIS,
        /// matching getDisplayDataForCustom and getInternalDataForCustom.
        /// </summary>
        public static ArrayList getCustomPropList() 
        {
            ArrayList customProws = new ArrayList();
            customProws.Add("BASIS");
            return customProws;
        }

        /// <summary>
        /// Turns a stored BASIS code into text: 1 gives mole, and any other value, including the
        /// null marker, gives weight. Other columns pass through unchanged.
        /// </summary>
        public static string getDisplayDataForCustom(string colName, string strVal)
        {
            string dispVal = strVal;
            if (colName.ToUpper().Equals("BASIS"))
            {
                if (strVal.Equals("1"))
                {
                    dispVal = "mole";
                }
                else
                {
                    dispVal = "weight";
                }
            }
            return dispVal;
        }

        /// <summary>
        /// Gives every BASIS column from intStartCol onward a shared combo style, and converts its
        /// cells from row 2 downward into mole or weight. The combo list is set only when the style
        /// is first created.
        /// </summary>
        static void customizeDataInGui(C1.Win.C1FlexGrid.C1FlexGrid gridx, string[] strAttrNames, DataBankInfo.e_dataType[] eType, int intStartCol, C1FlexGridCellStyle csStyle)
        {	
            String tobecheckedProp="BASIS";
            Color backColor;
            csStyle.GetBackColor(C1FlexGridCellStyle.CellStyleType.EDITABLE, out backColor);
		
            for(int i= intStartCol; i<gridx.Cols.Count ;i++)
            {
                object[]tagdata =(Object[])csStyle.getTagData(0,i);	
                if(tagdata[0].ToString().ToUpper().Equals(tobecheckedProp))
                {
                    for(int j=2; j<gridx.Rows.Count; j++)
                    {
                        C1.Win.C1FlexGrid.CellStyle cs;
                        CellRange cr = gridx.GetCellRange(j, i);
                        if (gridx.Styles.Contains(tobecheckedProp))
                            cs = gridx.Styles[tobecheckedProp];
                        else
                        {
                            cs = gridx.Styles.Add(tobecheckedProp);
                            cs.ComboList = "mole|weight";
                        }
                        cs.BackColor = backColor;
                        cr.Style = cs;
                        // Null cells are skipped. A failure is printed, and that cell is set to
                        // the null marker.
                        if ( gridx[j, i]!= null)
                        {
                            try
                            {
                                gridx[j, i] = getDisplayDataForCustom(tobecheckedProp, gridx[j, i].ToString());
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.Message);
                                gridx[j, i] = TdmUtils.NULLDATA_STR;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Reverse of getDisplayDataForCustom: MOLE in any case gives 1, and anything else gives 2.
        /// So an empty BASIS cell is saved as 2 rather than as a null.
        /// </summary>
        static string getInternalDataForCustom(string colName, string strVal)
        {
            string internalVal = strVal;
            if (colName.ToUpper().Equals("BASIS"))
            {
                if (strVal.ToUpper().Equals("MOLE"))
                {
                    internalVal = "1";
                }
                else
                {
                    internalVal = "2";
                }
            }
            return internalVal;
        }





        /// <summary>
        /// Returns the null marker when str exactly equals one of three sentinel texts, and returns
        /// str otherwise. The list is rebuilt on each call with the current culture's ToString, so
        /// it matches any text produced the same way.
        /// </summary>
        static string displayNullDataInCell(string str)
        {
            ArrayList al = new ArrayList();
            double doubleVal = -1.5e+35;
            al.Add(doubleVal.ToString());

            doubleVal = -6.27743856220419e+66;
            al.Add(doubleVal.ToString());

            long intVal = -2111111111L;
            al.Add(intVal.ToString());

            if (al.IndexOf(str) == -1)
                return str;
            else
                return TdmUtils.NULLDATA_STR;
        }



 
        /// <summary>
        /// Gives the multiplier from earlierSelectedUOM to currSelectedUOM for parameters on the
        /// bank's conversion list, using the gas constant in kJ and in kcal per kg-mole K.
        /// Parameters not on the list, equal units and unknown units all give 1. For example,
        /// kCal/kg-moles to kJ/kg-moles is 8.314471 / 1.98721, about 4.184.
        /// </summary>
        static double GetEqnUomConvFactor(string dbtype,String paramName,String earlierSelectedUOM,String currSelectedUOM)
        {            
            double factor = 1.0;
            ArrayList propsToBeConverted=TDMAccess.DataBankInfo.GetEqnUomConvParamList(dbtype);
            if(!propsToBeConverted.Contains(paramName))
                return factor;
            double RMol_UI_UOM_kJ_ByKgMol = 8.314471;
            double RMol_UI_UOM_kCal_ByKGMol = 1.98721;

            switch(currSelectedUOM)
            {
                case "kJ/kg-moles":
                    if(earlierSelectedUOM.Equals("kCal/kg-moles"))
                        factor = RMol_UI_UOM_kJ_ByKgMol / RMol_UI_UOM_kCal_ByKGMol;
                    else if (earlierSelectedUOM.Equals("K"))
                        factor = RMol_UI_UOM_kJ_ByKgMol;
                    break;
                case "kCal/kg-moles":                   
                    if(earlierSelectedUOM.Equals("kJ/kg-moles"))
                        factor = RMol_UI_UOM_kCal_ByKGMol / RMol_UI_UOM_kJ_ByKgMol;
                    else if (earlierSelectedUOM.Equals("K"))
                        factor = RMol_UI_UOM_kCal_ByKGMol;
                    break;
                case "K":
                    if (earlierSelectedUOM.Equals("kJ/kg-moles"))
                        factor = 1.0 / RMol_UI_UOM_kJ_ByKgMol;
                    else if (earlierSelectedUOM.Equals("kCal/kg-moles"))
                        factor = 1.0 / RMol_UI_UOM_kCal_ByKGMol;
                    break;
                default:
                    break;
            }
            //CiJ,CjI is in UI as cal/gmol2. So 1kcal = 1000/4.184 cal. 1 kcal/kg = 1/R, factor change should be sqrred
            if ((paramName.Equals("cij") || paramName.Equals("cji")) && !dbtype.ToUpper().StartsWith("UNIQUAC"))
                factor *= factor;
            // For cij and cji outside UNIQUAC banks the factor has been squared. For example, K to
            // kJ/kg-moles gives 8.314471 squared, about 69.13.
            return factor;
        }
    } 

}
