/*
 * Fills the pure-component property grids of TDMMainForm from library data and builds the UNIFAC
 * structure grid for one component. handleFixedProps picks the grid for the current tab. It takes
 * its columns from the reflected properties of a data type and its rows from the checked
 * components, reads each component's record through LMDataAccess, and writes display text and tag
 * data through C1FlexGridCellStyle. Unit selectors, spinners, buttons and pictures are hosted in
 * cells through the shared hc list; both grid builders dispose and clear that list before
 * rebuilding, and updateGridCustomControl positions the controls afterwards. handleStructures
 * draws one row per UNIFAC group, and applyUOMSlate passes the hosted unit controls to a shared
 * helper after the property grid is built.
 */
using Microsoft.Win32;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using AxPVUOMLib;
using TDMAccess;

using System.Linq;

namespace TDMCtlLib
{
    public partial class TDMMainForm : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Rebuilds the property grid for the current tab. Row 0 holds property descriptions, row 1
        /// holds units, and each later row holds one component. Alpha data instead uses three rows
        /// per component and eight columns. The type t supplies the columns except on the Other
        /// tab, and the tempObj argument is replaced by each record read.
        /// </summary>
        private void handleFixedProps(TDMAccess.PureComponentData.PureCompDataType aType,object tempObj,System.Type t)
        {
            try

            {
                TDMAccess.PureCompInfo pureCompInfo = TDMAccess.PureCompInfo.getInstance();
                // Any tab name other than Basic, UNIFAC or Other, Fixed included, uses grid1;
                // gridx keeps pointing at the chosen grid after this method ends.
                if (currentTab == "Basic")
                    gridx = gridBasic;
                else if (currentTab == "UNIFAC")
                    gridx = gridUfac;
                else if (currentTab == "Other")
                    gridx = gridOth;
                else
                    gridx = grid1;

                // The grid Tag must hold an ArrayList, because the unit-control code below casts
                // it and reads its entries as string arrays.
                if (gridx.Tag == null)
                    gridx.Tag = new ArrayList();

                C1FlexGridCellStyle gridCellStyle = new C1FlexGridCellStyle(gridx);
                Cursor = Cursors.WaitCursor;
                pureCompTab.BringToFront();

                System.Reflection.PropertyInfo[] piA;
                int i, j;

                // The Other tab shows the user's chosen properties instead of every public
                // property of t; each userPropList entry is cast with as, so an entry that is not
                // a PropertyInfo becomes null.
                if (currentTab == "Other")
                {
                    piA = new System.Reflection.PropertyInfo[userPropList.Count];
                    for (int pIndex = 0; pIndex < userPropList.Count; pIndex++)
                        piA[pIndex] = userPropList[pIndex] as System.Reflection.PropertyInfo;
                }
                else
                {
                    piA = t.GetProperties();
                }
                // One column per property, plus column 0 for the component name.
                i = piA.Length + 1;
                j = 0;

                // j counts component rows. On Basic, when the tag names a PURECOMP, ALPHA, COSTALD
                // or RACKETT set, every entry of componentCheckedType counts; otherwise only the
                // user-checked components count.
                if (currentTab == "Basic")
                {
                    if (PURECOMPTAG.ToString().IndexOf("PURECOMP") != -1 ||
                        PURECOMPTAG.ToString().IndexOf("ALPHA") != -1 ||
                        PURECOMPTAG.ToString().IndexOf("COSTALD") != -1 ||
                        PURECOMPTAG.ToString().IndexOf("RACKETT") != -1)
                    {
                        j = componentCheckedType.Count;
                    }
                    else
                    {
                        j = getUserCheckedCompIndices().Count;
                    }
                }
                else
                {
                    j = getUserCheckedCompIndices().Count;
                }
                // Alpha data gives each component three rows, one per equation form, and a fixed
                // eight columns. For example, two components give j = 6.
                if (aType == TDMAccess.PureComponentData.PureCompDataType.ALPHA_COMPONENT_DATA_TYPE) {
                    j = j * 3;
                    i = 8;
                }

                // All four grids are emptied, not only the target, so another tab never shows
                // stale rows; hosted controls are disposed and hc emptied before any new control
                // is added.
                gridBasic.Clear();
                gridUfac.Clear();
                gridOth.Clear();
                grid1.Clear();

                foreach (HostedControl h in hc) {
                    h._ctl.Dispose();
                }

                hc.Clear();
                gridx.Clear();
                gridx.ScrollBars = System.Windows.Forms.ScrollBars.None;
                gridx.Update();
                gridx.Controls.Clear();
                gridx.Rows.Count = 0;

                // Force refresh of the grid
                if (j == 0)
                {
                    // With no components the grid is left empty. Returning here also skips
                    // applyUOMSlate, which otherwise runs after the try block.
                    Cursor = Cursors.Default;
                    gridx.Refresh();
                    return;
                }
                // The added row is the unit row, so rows = components + 2. For example, three
                // components give j = 4 and five rows: header, units, then data in rows 2 to 4.
                j++;
                gridx.SuspendLayout();
                gridx.ScrollBars = ScrollBars.Both;

                gridx.Rows.Count = j + 1;
                gridx.Cols.Count = i;
                // Electrolyte records have an indexed Item property that fills ten extra columns,
                // one per possible coefficient.
                if (aType == PureComponentData.PureCompDataType.ELECTROLYTE_DATA_ID)
                {
                    gridx.Cols.Count = gridx.Cols.Count + 10;
                }

                gridx[0, 0] = "Component";
                // Alpha headers: columns 1 to piA.Length get property descriptions, and then
                // columns piA.Length to piA.Length + 2 are labelled C1 to C3, each tagged with its
                // own label. For example, five properties put C1, C2 and C3 in columns 5, 6 and 7.
                if (aType == PureComponentData.PureCompDataType.ALPHA_COMPONENT_DATA_TYPE) {
                    for (int col = 1; col < piA.Length + 1; col++) {
                        gridx[0, col] = piA[col - 1].Name;
                        string tip, desc;
                        pureCompInfo.getPropInfo(piA[col - 1].Name, out tip, out desc);
                        object[] obj = { piA[col - 1].Name, tip };
                        // The header tag keeps the raw property name and its tooltip; the
                        // required-property colouring further down reads the name back from this
                        // tag.
                        gridCellStyle.setTagData(0, col, obj);
                        gridx[0, col] = desc;
                    }
                    for (int col = piA.Length; col < piA.Length + 3; col++) {
                        gridx[0, col] = "C" + (col + 1 - piA.Length).ToString();
                        object[] obj = { gridx[0, col], gridx[0, col] };
                        gridCellStyle.setTagData(0, col, obj);
                    }
                }
                else {
                    for (int col = 1; col < i; col++) {
                        gridx[0, col] = piA[col - 1].Name;
                        string tip, desc;
                        pureCompInfo.getPropInfo(piA[col - 1].Name, out tip, out desc);

                        object[] obj = { piA[col - 1].Name, tip };
                        gridCellStyle.setTagData(0, col, obj);
                        gridx[0, col] = desc;
                        // Only the Fixed, Basic and Other tabs get units in row 1. A property with
                        // a unit class gets a hosted unit selector, one with only a unit string
                        // gets plain text, and any other property leaves row 1 empty.
                        if (currentTab == "Fixed" || currentTab == "Basic" || currentTab == "Other") {
                            string uomClassT, unitT;

                            string anUom = pureCompInfo.getUOMInfo(piA[col - 1].Name.ToUpper(), out uomClassT, out unitT);

                            if (uomClassT != "") {
                                AxPVUOMLib.AxPVUOM uom = new AxPVUOMLib.AxPVUOM();
                                uom.BackColor = Color.Pink;
                                // Each unit selector carries its column number in Tag and is
                                // hosted at row 1 of that column.
                                uom.Tag = col;
                                HostedControl uomhc = new HostedControl(gridx, uom, 1, col);
                                if (gridx.Tag != null) {
                                    ArrayList uomlist = (ArrayList)gridx.Tag;
                                    for (int pos = 0; pos < uomlist.Count; pos++) {
                                        string[] uompos = (string[])uomlist[pos];
                                    }
                                }
                                hc.Add(uomhc);
                                proTip.SetToolTip(uom, unitT);
                                uom.UOMClass = uomClassT;
                                uom.Unit = unitT;
                                // Changing units is turned off when WRITEACCESSTAG converts to 0,
                                // and always on the Other tab.
                                if (Convert.ToInt32(WRITEACCESSTAG) == 0 || currentTab.Equals("Other"))
                                {
                                    uom.AllowChangeUnits = Convert.ToSByte(false);
                                }
                                // The row 1 tag keeps the unit the values were loaded in.
                                gridCellStyle.setTagData(1, col, unitT);
                                uom.UnitChanged += new AxPVUOMLib._DPVUOMEvents_UnitChangedEventHandler(l_uom_UnitChanged);
                            }
                            else if (anUom != null && anUom.Trim().Length > 0) {
                                gridx[1, col] = anUom;
                            }
                        }
                    }
                }

                // The shared library instance is used if there is one; otherwise OpenLib is tried.
                // If both fail, a message is shown and the grid keeps its headers but no component
                // rows.
                LMDataAccess lm = LMDataAccess.instance();
                if (lm == null)
                    lm = OpenLib() as LMDataAccess;

                if (lm == null) {
                    MessageBox.Show("Unable to open Lib");
                    gridx.ResumeLayout(false);
                    Cursor = Cursors.Default;
                    return;
                }

                // checkType is the index in checkedComps of the component for the next row, and -1
                // ends filling. On Basic with a non-PURECOMP tag and binaryDataBut hidden, it
                // walks entries from 0 up to componentType.Count. Otherwise it visits only entries
                // whose componentCheckedType value is "LOCAL", starting with the first.
                int checkType = 0;
                if (PURECOMPTAG.ToString().IndexOf("PURECOMP") == -1 && currentTab == "Basic" && !binaryDataBut.Visible) {
                    checkType = 0;
                }
                else {
                    checkType = componentCheckedType.IndexOf("LOCAL");
                }
                try {
                // Data rows start at 2, below the header and unit rows; the loop also stops at the
                // last grid row.
                for (int row = 2; row < gridx.Rows.Count; row++) {
                    if (checkType == -1) {
                        break;
                    }

                    // Each checkedComps item shows the component name and holds its code in
                    // sub-item 1. The code is the key for the library read and is also kept as the
                    // row's tag.
                    string codeID = ((ListViewItem)checkedComps[checkType]).SubItems[1].Text;
                    string compName = ((ListViewItem)checkedComps[checkType]).Text;
                    gridx[row, 0] = compName;
                    gridCellStyle.setTagData(row, 0, codeID);

                    // Electrolyte reads also pass tempDepCorr. All other types are read by library
                    // tag, "PURECOMP", data type and code.
                    if (aType == PureComponentData.PureCompDataType.ELECTROLYTE_DATA_ID) {
                        lm.getPureComponentData(listView1.Tag.ToString(), "PURECOMP", (int)aType, tempDepCorr, codeID, out tempObj);
                    }
                    else {
                        lm.getPureComponentData(listView1.Tag.ToString(), "PURECOMP", (int)aType, codeID, out tempObj);
                    }

                    int colI = 1;
                    int count = 0;

                    // form[k] records whether equation form k is present (FORM[k] > 0). Only alpha
                    // data sets it; for other types it stays all false and is not read.
                    bool[] form = new bool[3];

                    if (aType == PureComponentData.PureCompDataType.ALPHA_COMPONENT_DATA_TYPE) {
                        // Only the first of the three alpha rows shows the name, but all three
                        // rows carry the code in their tags.
                        gridx[row + 1, 0] = "";
                        gridCellStyle.setTagData(row + 1, 0, codeID);
                        gridCellStyle.setTagData(row + 2, 0, codeID);
                        TDMAccess.AlphaCompData ac = (TDMAccess.AlphaCompData)tempObj;
                        long[] ff = ac.FORM;
                        for (int ffIndex = 0; ffIndex < 3; ffIndex++) {
                            form[ffIndex] = (ff[ffIndex] > 0);
                        }

                    }

                    // eosArr gives the text for long[] alpha columns other than FORM, one name per
                    // sub-row.
                    string[] eosArr = alphaUtilData.EOSNAME;

                    foreach (System.Reflection.PropertyInfo pInfo in piA) {
                        object[] obj;
                        string value;
                        int rowIndex;

                        // Within an alpha block, each property fills rows row to row + 2. A long[]
                        // or double[] property gives one value per form, a double[,] gives a 3 by
                        // 3 block over three columns, and a scalar repeats one value in all three
                        // rows. rowIndex stays 0, so each array index equals the sub-row.
                        if (aType == PureComponentData.PureCompDataType.ALPHA_COMPONENT_DATA_TYPE) {
                            value = "";
                            rowIndex = 0;
                            if (pInfo.PropertyType == typeof(long[])) {
                                obj = new object[3];

                                object longResult = pInfo.GetGetMethod().Invoke(tempObj, null);

                                long[] longValue = (long[])longResult;
                                for (int colIndex = 0; colIndex < 3; colIndex++) {
                                    // The header text, set earlier from the property description,
                                    // decides whether this column holds FORM values; a form marked
                                    // absent shows the null-data marker instead.
                                    if (gridx[0, colI].ToString() == "FORM") {
                                        if (form[colIndex])
                                            value = longValue[colIndex - rowIndex].ToString();
                                        else
                                            value = TDMAccess.TdmUtils.NULLDATA_STR;
                                    }
                                    else
                                        value = eosArr[colIndex];
                                    // Each cell gets display text from displayNullDataInCell and a
                                    // tag of the raw value with an empty second slot.
                                    gridx[row + colIndex, colI] = displayNullDataInCell(value);
                                    string[] formItem = { value, null };
                                    gridCellStyle.setTagData(row + colIndex, colI, formItem);
                                }
                                colI++;
                            }
                            else if (pInfo.PropertyType == typeof(double[])) {
                                obj = new object[3];
                                double[] dResult = (double[])pInfo.GetGetMethod().Invoke(tempObj, null);

                                for (int subRowIndex = 0; subRowIndex < 3; subRowIndex++) {
                                    if (form[subRowIndex]) {
                                        value = dResult[subRowIndex - rowIndex].ToString();
                                    }
                                    else
                                    {
                                        value = TDMAccess.TdmUtils.NULLDATA_STR;
                                    }
                                    gridx[row + subRowIndex, colI] = displayNullDataInCell(value);
                                    string[] tagValues = { value, null };
                                    gridCellStyle.setTagData(row + subRowIndex, colI, tagValues);
                                }
                                colI++;
                            }
                            else if (pInfo.PropertyType == typeof(double[,])) {
                                // A matrix property takes three adjacent columns, so colI advances
                                // by 3. Rows for absent forms show the null-data marker but get no
                                // tag.
                                object[,] matrixObj = new object[3, 3];
                                double[,] pResult = (double[,])pInfo.GetGetMethod().Invoke(tempObj, null);
                                for (int subRowIndex = 0; subRowIndex < 3; subRowIndex++) {
                                    if (form[subRowIndex]) {
                                        for (int pColIndex = 0; pColIndex < 3; pColIndex++) {
                                            value = pResult[subRowIndex - rowIndex, pColIndex].ToString();
                                            gridx[row + subRowIndex, pColIndex + colI] = displayNullDataInCell(value);
                                            string[] tagValues = { value, null };
                                            gridCellStyle.setTagData(row + subRowIndex, pColIndex + colI, tagValues);
                                        }
                                    }
                                    else {
                                        for (int pColIndex = 0; pColIndex < 3; pColIndex++) {
                                            value = TDMAccess.TdmUtils.NULLDATA_STR;
                                            gridx[row + subRowIndex, pColIndex + colI] = displayNullDataInCell(value);
                                            string[] tagValues = { value, null };
                                        }
                                    }
                                }
                                colI = colI + 3;
                            }
                            else {
                                value = pInfo.GetGetMethod().Invoke(tempObj, null).ToString();
                                for (int rowIndexSub = 0; rowIndexSub < 3; rowIndexSub++) {
                                    gridx[row + rowIndexSub, colI] = displayNullDataInCell(value);
                                    string[] tagValues = { value, null };
                                    gridCellStyle.setTagData(row + rowIndexSub, colI, tagValues);
                                }
                                colI++;
                            }
                        }
                        else if (aType == TDMAccess.PureComponentData.PureCompDataType.ELECTROLYTE_DATA_ID) {
                            // count takes the NUMCOEFFS value when that property is reached. The
                            // Item indexer is then read for indexes 0 to count - 1, and its
                            // remaining columns, up to ten in all, show "--" tagged "ArrayData".
                            // For example, count 4 gives four values and six dashes. If Item comes
                            // before NUMCOEFFS in piA, count is still 0 and all ten columns show
                            // dashes.
                            if (pInfo.Name == "NUMCOEFFS")
                                count = Convert.ToInt32(pInfo.GetGetMethod().Invoke(tempObj, null));
                            if (pInfo.Name == "Item") {
                                for (int k = 0; k < 10; k++)
                                {
                                    if (k < count) {
                                        object[] oo = new object[1];
                                        oo[0] = k;
                                        string formKValue = pInfo.GetGetMethod().Invoke(tempObj, oo).ToString();
                                        gridx[row, colI] = displayNullDataInCell(formKValue);
                                        gridCellStyle.setTagData(row, colI, formKValue);
                                        colI++;
                                    }
                                    else {
                                        gridx[row, colI] = "--";
                                        gridCellStyle.setTagData(row, colI, "ArrayData");
                                        colI++;
                                    }
                                }
                            }
                            else {
                                string somedata = pInfo.GetGetMethod().Invoke(tempObj, null).ToString();
                                gridx[row, colI] = displayNullDataInCell(somedata);
                                string[] tagValues = { somedata, null };
                                gridCellStyle.setTagData(row, colI, tagValues);
                                colI++;
                            }
                        }
                        else {
                            TDMAccess.CASNo cNum = new TDMAccess.CASNo();

                            String tempViewStr = pInfo.GetGetMethod().Invoke(tempObj, null).ToString();
                            // CAS numbers are stored as integers; the cell shows the string
                            // formatted by CASNo.getCASString, and the tag keeps the raw number.
                            if (gridx[0, colI].ToString() == "CAS No") {
                                String casStr = CASNo.getCASString(Convert.ToInt32(tempViewStr));
                                gridx[row, colI] = casStr;
                                gridCellStyle.setTagData(row, colI, tempViewStr);
                                colI++;
                            }
                            else {
                                gridx[row, colI] = displayNullDataInCell(tempViewStr);
                                gridx.HighLight = HighLightEnum.WithFocus;
                                string[] tagValues = { tempViewStr, null };
                                gridCellStyle.setTagData(row, colI, tagValues);
                                colI++;
                            }
                        }

                        // colI - 1 is the last column written for this property, in the
                        // component's first row. If its header names a required property and the
                        // cell is empty or the null-data marker, it gets style 2 with
                        // colourList[2]. An additional property gets style 1 with colourList[1].
                        object[] headerTag = gridCellStyle.getTagData(0, colI - 1) as object[];
                        if (headerTag != null && RequiredProperties.isRequired(headerTag[0].ToString())) {
                            if (gridx[row, colI - 1].ToString() == "" || gridx[row, colI - 1].ToString() == TDMAccess.TdmUtils.NULLDATA_STR)
                                gridCellStyle.setCellStyle(row, colI - 1, 2, colourList[2]);
                        }
                        else if (headerTag != null && RequiredProperties.isAdditional(headerTag[0].ToString())) {
                            if (gridx[row, colI - 1].ToString() == "" || gridx[row, colI - 1].ToString() == TDMAccess.TdmUtils.NULLDATA_STR)
                                gridCellStyle.setCellStyle(row, colI - 1, 1, colourList[1]);
                        }
                    }

                    for (int i1 = 1; i1 < i; i1++) {
                        bool flag = true;
                        if (gridx[0, i1].ToString().ToUpper() == "CASNO" || gridx[0, i1].ToString().ToUpper() == "MOLFORMULA" || gridx[0, i1].ToString().ToUpper() == "SIMSCIID" || gridx[0, i1].ToString().ToUpper() == "COMPNAME") {
                            flag = false;
                        }
                    }

                    // Together with the loop's own increment, this moves to the next three-row
                    // alpha block. For example, after rows 2 to 4, row becomes 4 here and 5 at the
                    // loop step.
                    if (aType == PureComponentData.PureCompDataType.ALPHA_COMPONENT_DATA_TYPE) row += 2;

                    // Advances checkType by the same rule that chose its start. Running past
                    // componentType.Count sets -1, which ends the next pass.
                    if (PURECOMPTAG.ToString().IndexOf("PURECOMP") == -1 && currentTab == "Basic" && !binaryDataBut.Visible) {
                        checkType++;
                        if (checkType == componentType.Count)
                            checkType = -1;
                    }
                    else
                        checkType = componentCheckedType.IndexOf("LOCAL", checkType + 1);
                }
                }
                finally {
                    // The library file is closed whether filling ends normally or with an
                    // exception.
                    lm.closeFile();
                }

                // Column 0 and the header row stay in place while scrolling;
                // updateGridCustomControl then places the hosted controls once columns are sized.
                gridx.Cols.Frozen = 1;
                gridx.Rows.Frozen = 1;
                gridx.Rows.Fixed = 1;
                gridx.AutoSizeCols(20);
                gridx.AutoResize = true;
                gridx.Cols[0].AllowResizing = true;
                updateGridCustomControl();
                gridx.ResumeLayout(false);
                Cursor = Cursors.Default;
            }
            catch (Exception ex)
            {
                // Errors are only written to the console. Layout and cursor are restored so the
                // form stays usable, and applyUOMSlate still runs below.
                Console.WriteLine(ex.Message);
                if (gridx != null)
                    gridx.ResumeLayout(false);
                Cursor = Cursors.Default;
            }

            applyUOMSlate();
        }

        /// <summary>
        /// Passes the hosted control list and the l_uom_UnitChanged handler to
        /// C1FlexGridUtil.applyUOMSlate.
        /// </summary>
        private void applyUOMSlate()
        {
            C1FlexGridUtil.applyUOMSlate(hc, l_uom_UnitChanged);
        }

        /// <summary>
        /// Rebuilds gridUfac for the component named in cmbUnifacCompList. Each UNIFAC group gets a
        /// row with its group number, a count spinner and a structure bitmap, plus a Remove button
        /// when write access allows. The tempObj argument is replaced by the record read. Because
        /// of the finally block, SetFillButtonGUIState runs on every exit, including early returns.
        /// </summary>
        private void handleStructures(TDMAccess.PureComponentData.PureCompDataType aType,object tempObj,System.Type t)
        {
            try
            { 
                // unfBut stays disabled unless the grid is fully built for a category above index
                // 0 with write access.
                unfBut.Enabled = false;
                gridx = gridUfac;
                gridUfac.Clear();

                foreach (HostedControl h in hc) {
                    h._ctl.Dispose();
                }
                hc.Clear();
                gridx.Controls.Clear();

                ListView arg = listView1;
                // The component is found among the checked items by the combo text. With no match
                // the method returns and leaves the grid empty.
                currentSel = TDMGuiUtil.getCheckedLVItemForSelectedComp(checkedComps, cmbUnifacCompList.Text);

                if (currentSel == null) return;
                ListViewItem aListViewItem = currentSel;

                // Sub-item 1 holds the code used as the key for the library read.
                string aPureComp = aListViewItem.SubItems[1].Text;
                string anUnfComp = aListViewItem.SubItems[0].Text;

                Cursor = Cursors.WaitCursor;

                pureCompTab.BringToFront();

                System.Reflection.PropertyInfo[] piA;
                piA = t.GetProperties();
                if(currentSel == null )
                {
                    Cursor = Cursors.Default;
                    return;
                }

                LMDataAccess lm = LMDataAccess.instance();
                if (lm == null)
                    lm = OpenLib() as LMDataAccess;

                if (lm == null)
                {
                    MessageBox.Show("Unable to open Lib handleStructures");
                    Cursor = Cursors.Default;
                    return;
                }

                gridx.SuspendLayout();


                lm.getPureComponentData(arg.Tag.ToString(), "PURECOMP", (int)TDMAccess.PureComponentData.PureCompDataType.UNIFAC_COMPONENT_DATA_TYPE, aPureComp, out tempObj);

                // The fourth column holds Remove buttons and exists only with write access.
                int gridColCount = 4;
                if (Convert.ToInt32(WRITEACCESSTAG) == 0)
                    gridColCount = 3;

                int totalGroups = Convert.ToInt32(((TDMAccess.UnifacCompData)tempObj).TOTALGROUPS);
                // One row per group below the header. With no groups the grid keeps only its
                // header, the library is released and unfLab turns red.
                gridx.Rows.Count = totalGroups + 1;
                gridx.Cols.Count = gridColCount;

                gridx[0, 0] = "ZaldeLin\nGroup ID"; //Structure Group Number
                gridx[0, 1] = "Group Count";
                gridx[0, 2] = "Structure";

                if (totalGroups == 0) {
                    lm.releaseLib();
                    gridx.ResumeLayout(false);
                    Cursor = Cursors.Default;
                    listView1.Select();
                    unfLab.ForeColor = Color.Red;
                    return;
                }

                unfLab.ForeColor = Color.Black;

                string strValue = "";

                C1FlexGridCellStyle gridCellStyle = new C1FlexGridCellStyle(gridx);

                for (int row = 1; row < gridx.Rows.Count; row++) {
                    string grpNoValue = ((TDMAccess.UnifacCompData)tempObj).GROUPNO[row - 1].ToString();
                    long grpCountValue = ((TDMAccess.UnifacCompData)tempObj).GROUPCOUNT[row - 1];
                    // Groups with a count of 0 are skipped, and their rows stay blank.
                    if (grpCountValue == 0)
                        continue;
                    string value = grpCountValue.ToString();

                    gridx[row, 0] = grpNoValue;
                    System.Windows.Forms.NumericUpDown nUpDn = new NumericUpDown();
                    nUpDn.BorderStyle = BorderStyle.Fixed3D;
                    nUpDn.TextAlign = HorizontalAlignment.Center;
                    nUpDn.Font = new Font("Arial", 26);
                    if (Convert.ToInt32(WRITEACCESSTAG) == 0)
                        nUpDn.Enabled = false;
                    // The loaded count must lie within 0 to 10000, or setting Value on the
                    // NumericUpDown throws.
                    nUpDn.Minimum = 0;
                    nUpDn.Maximum = 10000;
                    nUpDn.Value = Convert.ToDecimal(value);
                    gridx[row, 1] = nUpDn;

                    hc.Add(new HostedControl(gridx, nUpDn, row, 1));
                    nUpDn.ValueChanged += new EventHandler(nUpDn_ValueChanged);
                    // Both the spinner and the Remove button carry their grid row in Tag, and the
                    // cell tag keeps the count as loaded.
                    nUpDn.Tag = row;

                    gridCellStyle.setTagData(row, 1, value);

                    nUpDn.ReadOnly = false;

                    if (Convert.ToInt32(WRITEACCESSTAG) != 0)
                    {
                        System.Windows.Forms.Button rem_but = new System.Windows.Forms.Button();
                        rem_but.Click += new System.EventHandler(l_but_Click);
                        rem_but.Tag = row;
                        rem_but.Text = "Remove";
                        rem_but.Width = 120;
                        gridx[row, 3] = rem_but;

                        hc.Add(new HostedControl(gridx, rem_but, row, 3));
                    }

                    // A three-digit group number gets a leading zero to form the bitmap name. For
                    // example, 105 gives unif0105.bmp; groups with no bitmap file show
                    // unifNoImage.bmp.
                    strValue = grpNoValue.ToString();
                    if (strValue.Length == 3)
                        strValue = "0" + strValue;

                    //Image Display
                    PictureBox pb = new PictureBox();

                    // The images are loaded by their full path, which has this machine's
                    // separators: the image loader takes no other.
                    if (File.Exists(TDMAccess.TDMInstallInfo.GetInstance().BMPDIRPATH + "\\unif" + strValue + ".bmp")) {
                        pb.Image = System.Drawing.Image.FromFile(Path.GetFullPath(TDMAccess.TDMInstallInfo.GetInstance().BMPDIRPATH + "\\unif" + strValue + ".bmp"));
                        pb.SizeMode = PictureBoxSizeMode.StretchImage;
                    }
                    else {
                        pb.Image = System.Drawing.Image.FromFile(Path.GetFullPath(TDMAccess.TDMInstallInfo.GetInstance().BMPDIRPATH + "\\unifNoImage.bmp"));
                        pb.SizeMode = PictureBoxSizeMode.StretchImage;
                    }

                    pb.Width = 120;
                    pb.Height = 100;
                    pb.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;

                    // Image.FromFile keeps the file open until the image is disposed. The bitmap
                    // is therefore disposed along with its PictureBox, which happens when hosted
                    // controls are disposed at the next rebuild.
                    Image pbImage = pb.Image;
                    pb.Disposed += (s, e) => { pbImage.Dispose(); };
                    hc.Add(new HostedControl(gridx, pb, row, 2));

                    pb = null;
                }

                // Sizes are in pixels. Width is (columns - 1) * 70 + 109 + 5, and height is rows *
                // 50 + 5, capped at 300 with 20 added to the width. For example, with write access
                // and 6 groups, width is 3 * 70 + 109 + 5 = 324 and height 7 * 50 + 5 = 355, which
                // is capped to 300 with width 344.
                int rowHeight = 50; // Row height
                int otherWidth = 70; // Widget Col.
                int structCol = 109; // Structure column

                for (int i = 0; i < gridx.Rows.Count; i++)
                {
                    gridx.Rows[i].Height = rowHeight;
                }

                for (int j = 0; j < gridx.Cols.Count; j++)
                {
                    gridx.Cols[j].Width = otherWidth;
                }

                // The structure column replaces the width of 70 set in the loop above.
                gridx.Cols[2].Width = structCol;

                gridUfac.Width = ((gridx.Cols.Count-1) * otherWidth) + structCol + 5;
                gridUfac.Height = ((gridx.Rows.Count) * rowHeight) + 5;
                if (gridUfac.Height > 300)
                {
                    gridUfac.Height = 300;
                    gridUfac.Width = gridUfac.Width + 20;
                }

                gridx.Redraw = true;
                // The library is released only after all groups are read. updateGridCustomControl
                // then places the spinners, buttons and pictures using the final row heights and
                // column widths.
                lm.releaseLib();
                listView1.Select();
                updateGridCustomControl();
                gridx.Cols.Frozen = 1;
                gridx.Rows.Frozen = 0;
                gridx.Rows.Fixed = 1;
                gridx.ResumeLayout(false);
                if (categoryBox.SelectedIndex > 0 && Convert.ToInt32(WRITEACCESSTAG) != 0)
                {
                    unfBut.Enabled = true;
                }

                Cursor = Cursors.Default;
            }
            finally
            {
                // Set the Property Buttons enable state here
                SetFillButtonGUIState();
            }
        }
    }
}
