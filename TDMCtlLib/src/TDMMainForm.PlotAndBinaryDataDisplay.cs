/*
 * Validates and plots temperature-dependent correlations, and builds the binary-data grids for the
 * main control. handlePlotDisplay checks the selected correlation and its inputs in turn, then
 * fills a chart window for that correlation with coefficients, units and library data, either
 * setting up a new window or adding a curve to one already open. displayBinaryData and
 * displayBinarySummaryData dispose the previous hosted controls, rebuild rows from checkedComps,
 * fetch binary data from the library and pass it to BinaryBankUtil for rendering. showBinaryBut
 * and dataBut_CheckedChanged switch between the binary tab, the pure-component tab and the UNIFAC
 * control, and FixedCell_ValueChanged routes grid edits to the binary or pure-component handler.
 * The grid builders share gridx, hc and checkedComps with the rest of the class.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using System.Diagnostics;
using C1.Win.C1FlexGrid;
using System.IO;
using System.Collections.Generic;
using TDMAccess;

using System.ComponentModel;
using AxPVUOMLib;



using C1.Win.C1Chart;
using C1.Win.C1Input;
using System.Xml.XPath;

namespace TDMCtlLib {
    public partial class TDMMainForm : System.Windows.Forms.UserControl
    {
        #region EventHandlers
        /// <summary>
        /// Each validation step stops the method at the first failure, sometimes with a warning and
        /// sometimes silently, and the chart is not touched until every check has passed.
        /// </summary>
        private void handlePlotDisplay(object sender, System.EventArgs e)
        {
            // Records whether a chart for tempDepCorr was already open. It is set before
            // chartForm.getInstance is called further down, and it picks full setup with display()
            // for a new chart or displayAdd() for an existing one.
            Boolean flag = false;

            Int32 temparg;

            int n; double[] coeffArray;
            ArrayList propUOMlist = new ArrayList();
            ArrayList tempUOMlist = new ArrayList();

            listView1.Select();
            if (!(chartForm.cfInstanceList.Contains(tempDepCorr)))
            {
                flag = true;
            }
            if (currentSel == null)
                return;

            // "None" is the placeholder entry in corrNo. Convert.ToInt32 would throw a
            // FormatException on it, so it is rejected first.
            if (corrNo.Text.Equals("None"))
            {
                MessageBox.Show("Please select a valid correlation number", "Invalid Correlation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            else
            {
                int id = Convert.ToInt32(corrNo.Text);
                if (!dataValidn.IsEqnApplicableToCorrId(id, tempDepCorr))
                {
                    return;
                }
                // Correlation ids 47 and 48 require both critical values. Each value is turned
                // into its string form and counts as missing when that string appears in
                // NULLDATALIST.
                if ( id ==  47 ||  id == 48)
                {
                    if ( NULLDATALIST.Contains(critCompData.PC+"") )
                    {
                        MessageBox.Show("Critical Pressure Value is missing.\nPlease enter the critical pressure", "Missing Critical Pressure", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    if ( NULLDATALIST.Contains(critCompData.TC+"") )
                    {
                        MessageBox.Show("Critical Temperature Value is missing.\nPlease enter the critical Temperature", "Missing Critical Temperature", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }


                if (!dataValidn.IsEqnNotDependentOnCorrId(id, tempDepCorr))
                {
                    return;
                }

                LMDataAccess lmDataAccess = LMDataAccess.instance();
                // Falls back to OpenLib when no shared library instance exists. If both return
                // null, nothing is plotted.
                if (lmDataAccess == null) lmDataAccess = OpenLib();

                if (lmDataAccess == null)
                {
                    MessageBox.Show("Unable to open Lib");
                }
                else
                {
                    ListViewItem lvi = currentSel;

                    String compID = lvi.SubItems[1].Text;
                    TempDepCircularDependencyData depdata = new TempDepCircularDependencyData();
                    // Stops without a message when the chosen correlation would form a circular
                    // dependency for this component in the current library.
                    if (depdata.IsCircularDependencyExists(id, lmDataAccess, listView1.Tag.ToString(), compID))
                    {
                        return;
                    }                  
                   if(!isValidExpFactor()) return;
                    // n is the coefficient count. Correlations 3 and 4 get one extra slot at index
                    // n for the exp factor, so n = 5 gives six entries: C1 to C5 at indexes 0 to 4
                    // and the factor at index 5.
                    n = Convert.ToInt32(numCoefDisp.Value);

                    if (Convert.ToInt32(corrNo.Text) == 4 || Convert.ToInt32(corrNo.Text) == 3) coeffArray = new double[n + 1];
                    else coeffArray = new double[n];

                    try
                    {
                        if (Convert.ToInt32(corrNo.Text) == 4 || Convert.ToInt32(corrNo.Text) == 3)
                        {
                            // Stores the reciprocal of the entered factor, so an entry of 2 is
                            // stored as 0.5. Dividing a double by zero does not throw, so the
                            // catch below only sees parse failures.
                            coeffArray[n] = Convert.ToDouble(expFactor.Text);
                            coeffArray[n] = 1 / coeffArray[n];
                        }
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("Please enter a valid value for Exp Factor");
                        expFactor.Focus();
                        return;
                    }
                    // The chart instance for this correlation is fetched each time, whether it is
                    // new or already open.
                    cf = chartForm.getInstance(tempDepCorr,null);
                    temparg = 0;

                    // Receives the pure-component record for compID. It is cast to BasicCompData
                    // further down to read the molecular weight.
                    object pureCompData = new TDMAccess.PureComponentData();
                    lmDataAccess.getPureComponentData(listView1.Tag.ToString(), "PURECOMP", temparg, compID, out pureCompData);

                    // lastSenderTDep is the radio button of the chosen property. Its Text gives
                    // the property name, and its Tag is appended to the y-axis title.
                    cf.PROPERTYNAME = ((RadioButton)(lastSenderTDep)).Text;
                    cf.TITLEX = "(" + tempUnt.Text + ")";
                    cf.TITLEY = ((RadioButton)(lastSenderTDep)).Text + " " + ((RadioButton)(lastSenderTDep)).Tag.ToString();
                    cf.LABEL = cmbTempDepCompList.Text;
                    cf.MAXTEMP = maxTVal.VALUE;
                    cf.MINTEMP = minTVal.VALUE;
                    cf.TTC = tcVal.VALUE;
                    cf.TTB = tbVal.VALUE;

                    // PC stays 0 unless tempDepCorr is 0 and a property unit is chosen. In that
                    // case the critical pressure is converted into the unit shown in propUnt.
                    cf.PC = 0.0;
                    cf.FixedPropertyData = lmDataAccess.GetAllPropertyData();
                    cf.AllTempdepCorrData = lmDataAccess.GetAllTempDepPropertyData(listView1.Tag.ToString(),compID);

                    cf.MOLWT = ((BasicCompData)pureCompData).MW;
                    cf.tempdepCorr = tempDepCorr;

                    if (tempDepCorr == 0 && propUnt.Text.Trim().Length > 0)
                        cf.PC = getConvertUomValue("PC", critCompData.PC, propUnt.Text);
                    if (logBasis.Text.ToUpper() == "LOG") cf.LOGBASE10 = true;
                    // Compares the title before the unit suffix is appended on the next line.
                    // After that, neither property name would match exactly.
                    if (cf.TITLEY.Trim().Equals("Vapor Pressure") || cf.TITLEY.Trim().Equals("Liquid Viscosity"))
                        cf.isXInverse = true;
                    cf.TITLEY = cf.TITLEY + " (" + propUnt.Text + ")";

                    cf.strLatestPropBasisUnit = propUnt.Text;
                    cf.strLatestTempBasisUnit = tempUnt.Text;

                    // Copies the first n coefficients. A value below -1E30 counts as missing: a
                    // warning is shown for each such coefficient and 1.0E-30 is used instead. For
                    // example, C3 = -1E35 triggers a warning naming C3 and stores 1.0E-30 at index
                    // 2.
                    for (int i = 0; i < n; i++)
                    {
                        double  valueOfCoef = tempDepCoeffs[i].VALUE;
                        if (valueOfCoef < -1E30)
                        {
                            MessageBox.Show("Coefficient: C" + (i + 1) + ", has a 'missing' value.\nPlot will use 1.0E-30 instead.", "Missing Coefficient Value", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            valueOfCoef = 1.0E-30;
                        }
                        coeffArray[i] = valueOfCoef;
                    }
                    cf.COEFFS = coeffArray;
                    cf.EQNNUM = Convert.ToInt32(corrNo.Text);

                    // Only a new chart receives the unit lists, copied as strings from the two
                    // combo boxes, before display() and Show(). An open chart only gets the new
                    // curve through displayAdd().
                    if (flag == true)
                    {
                        for (int j = 0; j < tempUnt.Items.Count; j++)
                        {
                            tempUOMlist.Add(tempUnt.Items[j].ToString());
                        }
                        for (int i = 0; i < propUnt.Items.Count; i++)
                        {
                            propUOMlist.Add(propUnt.Items[i].ToString());
                        }
                        cf.TEMPUOMLIST = tempUOMlist;
                        cf.PROPUOMLIST = propUOMlist;
                        cf.display();
                        cf.Show();
                    }
                    else
                        cf.displayAdd();
                    listView1.Select();
                }
            }
        }

        /// <summary>
        /// Disables unfBut and clears the picture and group list. It then adds the GRPNUM entries
        /// of every uObj whose Name matches the category, so if several entries share a name, all
        /// of their groups are listed. unfBut is enabled again only by
        /// grpsBox_SelectedIndexChanged.
        /// </summary>
        private void categoryBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            unfBut.Enabled = false;

            strctPic.Image = null;
            grpsBox.Items.Clear();

            string str4 = categoryBox.SelectedItem.ToString();

            for (int i = 0; i < uObj.Length; i++)
            {
                if (uObj[i].Name == str4)
                {
                    for (int j = 0; j < uObj[i].GRPNUM.Length; j++)
                    {
                        grpsBox.Items.Add(uObj[i].GRPNUM[j]);
                    }
                }
            }
        }
        /// <summary>
        /// Builds the bitmap name from the group number. Three-digit numbers are padded to four, so
        /// 123 becomes unif0123.bmp, while shorter numbers are not padded, so 12 becomes
        /// unif12.bmp. If the file does not exist, unifNoImage.bmp is shown instead.
        /// </summary>
        private void grpsBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (grpsBox.SelectedItem == null) return;
            int temp123 = (int)(grpsBox.SelectedItem);
            string groupNo = temp123.ToString();
            if (groupNo.Length == 3) groupNo = "0" + groupNo;

            // Image.FromFile keeps the file locked until the image is disposed, so the previous
            // picture is released before a new one is loaded.
            if (strctPic.Image != null) strctPic.Image.Dispose();
            strctPic.Image = null;
            string fname = TDMInstallInfo.GetInstance().BMPDIRPATH + "\\unif" + (groupNo) + ".bmp";
            if (File.Exists(fname) == true)
            {
                strctPic.Image = System.Drawing.Image.FromFile(fname);
                strctPic.SizeMode = PictureBoxSizeMode.StretchImage;
            }
            else
            {
                strctPic.Image = System.Drawing.Image.FromFile(TDMInstallInfo.GetInstance().BMPDIRPATH + "\\" + "unifNoImage.bmp");
                 strctPic.SizeMode = PictureBoxSizeMode.StretchImage;
            }

            // The button allows editing of the selected group only when WRITEACCESSTAG converts to
            // a nonzero integer.
            if (Convert.ToInt32(WRITEACCESSTAG) != 0)
                unfBut.Enabled = true;
            else
                unfBut.Enabled = false;
        }
        public void selectQuickEntry()
        {
            // Selects the third page of kijTab (index 2) and checks the binary-data radio button.
            this.kijTab.SelectedTab = this.kijTab.TabPages[2];
            binaryDataBut.Checked = true;
        }
        private void dataBut_CheckedChanged(object sender, System.EventArgs e)
        {
            // The fonts are swapped on every call whose sender is pureDataBut, so each such call
            // toggles which button has which font.
            if (sender.Equals(this.pureDataBut))
            {

                System.Drawing.Font f = this.pureDataBut.Font;
                this.pureDataBut.Font = this.binaryDataBut.Font;
                this.binaryDataBut.Font = f;
            }
            // Records the visible kij tab in currentTab and eventUtil. The tab's data is reloaded
            // only when the call comes from binaryDataBut; calls from the other button only switch
            // visibility.
            if (binaryDataBut.Checked)
            {
                this.kijTab.Visible = true;
                this.pureCompTab.Visible = false;

                this.currentTab = this.kijTab.SelectedTab.Text;
                this.eventUtil.strCurrentTab = this.currentTab;
                if (sender.Equals(this.binaryDataBut))
                {
                    kijTab_SelectedIndexChanged(this.kijTab, e);
                }
            }
            else
            {
                this.kijTab.Visible = false;
                this.pureCompTab.Visible = true;

                // The pure-component tab is refreshed only for calls from pureDataBut.
                if (sender.Equals(this.pureDataBut))
                {
                    pureCompTab_SelectedIndexChanged(sender, e);
                }
            }

        }
        #endregion EventHandlers

        #region Methods
        /// <summary>
        /// Builds binGrid for the component chosen in cmbBinaryDataCompList, placing every other
        /// checked component on its own row from row 2 onward. In self-associating banks the chosen
        /// component is also listed against itself.
        /// </summary>
        private void displayBinaryData()
        {

            LMDataAccess l = LMDataAccess.instance();
            gridx = binGrid;
            // The grid is emptied before the null check, so an unmatched selection leaves no stale
            // rows on screen.
            currentSel = TDMGuiUtil.getCheckedLVItemForSelectedComp(checkedComps, cmbBinaryDataCompList.Text);
            gridx.Rows.Count = 0;
            if (currentSel == null)
                return;
            string PURECOMPTAGSTR = PURECOMPTAG.ToString();
            ListViewItem lvi = currentSel;
            String compId = lvi.SubItems[1].Text;

            C1FlexGridCellStyle cellStyle;
            int i;
            int index = -1;
            // index ends as the last position in checkedComps whose id matches the selected
            // component, or -1 if none does.
            for (int j = 0; j < checkedComps.Count; j++)
            {
                if (lvi.SubItems[1].Text == ((ListViewItem)checkedComps[j]).SubItems[1].Text)
                    index = j;
            }



            bool isSelfAssoType = dataValidn.IsSelfAssoBankType(PURECOMPTAGSTR);

            Cursor = Cursors.WaitCursor;
            int gridRowCountTemp;
            gridRowCountTemp = checkedComps.Count;
            // Example: with 4 checked components in a non-self-associating bank, the selected one
            // is dropped, giving 3. That becomes 4 after the +1 below, and Rows.Count is then 5,
            // with rows 2 to 4 holding the partners.
            if (!isSelfAssoType && index != -1) gridRowCountTemp--;
            gridx.ScrollBars = ScrollBars.None;
            // Hosted controls from the previous build are disposed before the grid is cleared. The
            // hc list is handed to BinaryBankUtil.displayBinaryGrid again below.
            foreach (HostedControl hc1 in hc)
            {
                hc1._ctl.Dispose();
            }
            hc.Clear();
            gridx.Controls.Clear();
            gridx.Clear();
            gridx.Update();

            if (gridx.Tag == null) gridx.Tag = new ArrayList();




            // Reached when no component is checked, or when only the selected one is checked in a
            // non-self-associating bank.
            if (gridRowCountTemp == 0)
            {
                binGrid.Clear();
                Cursor = Cursors.Default;
                binGrid.Refresh();
            }
            else
            {
                gridRowCountTemp += 1;
                cellStyle = (C1FlexGridCellStyle)new C1FlexGridCellStyle(gridx);

                gridx.ScrollBars = ScrollBars.Both;
                gridx.Rows.Count = gridRowCountTemp + 1; //Last row is a blank row
                gridx.Cols.Count = 2;
                if (l == null) l = OpenLib();

                if (l == null)
                {
                    MessageBox.Show("Unable to open Lib");
                    Cursor = Cursors.Default;
                }
                else
                {
                    int offset = 0;
                    string[] localComponentList1 = new string[gridx.Rows.Count - 2];
                    for (i = 2; i < gridx.Rows.Count; i++)
                    {
                        // When the loop reaches the selected component's position, offset becomes
                        // 1 and stays 1, so that component and everything after it are read one
                        // slot later. With index 1, rows 2, 3 and 4 get components 0, 2 and 3.
                        if (!isSelfAssoType && index == i - 2)
                            offset = 1;
                        string compIdTemp = ((ListViewItem)checkedComps[i - 2 + offset]).SubItems[1].Text;
                        localComponentList1[i - 2] = compIdTemp;
                        string compNameTemp = ((ListViewItem)checkedComps[i - 2 + offset]).Text;
                        gridx[i, 0] = compNameTemp;
                        // Each name cell is tagged with its component id. localComponentList1
                        // carries the same ids, in row order, to getBinaryData.
                        cellStyle.setTagData(i, 0, localComponentList1[i - 2]);
                    }
                    object columndata;

                   // compRefList, libRefTypeList and compIdRefList are read with the same index. A
                   // referenced component that is not LOCAL is looked up by its reference id
                   // instead of the list-view id.
                   int found = compRefList.IndexOf(lvi.SubItems[0].Text);
                    if(found != -1 && !(libRefTypeList[found].ToString().Equals("LOCAL")))
                    {
                        l.getBinaryData(listView1.Tag.ToString(), PURECOMPTAGSTR, compIdRefList[found].ToString(),
                            localComponentList1, out columndata);
                    }
                    else
                    {
                       l.getBinaryData(listView1.Tag.ToString(), PURECOMPTAGSTR, compId, localComponentList1, out columndata);
                    }

                    // Editing is enabled only when WRITEACCESSTAG is nonzero, and unit changes in
                    // hosted controls are routed to l_uom_UnitChanged.
                    BinaryBankUtil.displayBinaryGrid(l, gridx, PURECOMPTAGSTR, columndata, cellStyle, hc, proTip,
                                        new _DPVUOMEvents_UnitChangedEventHandler(l_uom_UnitChanged), Convert.ToInt32(WRITEACCESSTAG) != 0,LISTTAG.ToString());

                    // The corner header is written after the grid has been filled. Henry banks
                    // label the first column as the solvent.
                    if (PURECOMPTAGSTR == "HENRY")
                    {
                        gridx[0, 0] = "  Solvent";
                    }
                    else
                    {
                        gridx[0, 0] = "Component(j)";
                    }

                    // The library is released only on this path; the failure branch above never
                    // obtained it.
                    l.releaseLib();
                    Cursor = Cursors.Default;
                    listView1.Select(); //added as unable to move between data entered cells using tab key

                    gridx.AutoSizeCols(20);
                    gridx.AutoResize = true;
                    gridx.Cols[0].AllowResizing = true;
                    // Freezing the name column and the header row keeps them visible while the
                    // data cells scroll.
                    gridx.Cols.Frozen = 1;
                    gridx.Rows.Frozen = 1;

                    // After the load, the custom controls, GUI state and UOM slate are refreshed
                    // in this order.
                    updateGridCustomControl();
                    guiHandleAfterDataLoad();
                    applyUOMSlate();

                }
            }

        }

        /// <summary>
        /// Fills binSummaryGrid with every component pair across all checked components. For n
        /// components that is n(n-1)/2 rows, plus n self pairs for self-associating banks. Errors
        /// inside the try are reported to the user, and applyUOMSlate still runs afterwards.
        /// </summary>
        private void displayBinarySummaryData()
        {

            // Declared outside the try block so the catch can release the library if an exception
            // occurs after it was opened.
            LMDataAccess myBanks2 = null;
            try
            {
                string PURECOMPTAGSTR1 = PURECOMPTAG.ToString();
                binSummaryGrid.Clear();
                gridx = binSummaryGrid;

                if (gridx.Tag == null) gridx.Tag = new ArrayList();
                bool isSelfAssoType = dataValidn.IsSelfAssoBankType(PURECOMPTAGSTR1);

                Object oArray;
                int totCols = 2;
                // For 4 components this gives 6 pairs, or 10 with self pairs. A single component
                // in a non-self-associating bank gives 0.
                int totRows = (checkedComps.Count * (checkedComps.Count - 1)) / 2;
                if (isSelfAssoType) totRows = totRows + checkedComps.Count;

                binSummaryGrid.Rows.Count = 0;

                foreach (HostedControl hc1 in hc)
                {
                    hc1._ctl.Dispose();
                }
                hc.Clear();
                gridx.Controls.Clear();
                gridx.Clear();

                // Henry banks get a notice and return with the grid already cleared. Like the
                // other early returns in this block, this skips applyUOMSlate at the end.
                if (PURECOMPTAGSTR1.ToUpper() == "HENRY")
                {
                    henryBox.Text = "Summary Tab not valid for Henry databanks";
                    henryBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F,
            System.Drawing.FontStyle.Regular,
            System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
                    return;
                }
                else henryBox.Text = "";
                if (totRows == 0)
                {
                    binSummaryGrid.Clear();
                    Cursor = Cursors.Default;
                    return;
                }

                totRows += 1;

                int gridRowCountTemp = totRows;

                ListViewItem lvi = ((ListView.CheckedListViewItemCollection)listView1.CheckedItems)[0];
                String compId1 = lvi.SubItems[1].Text;

                Cursor = Cursors.WaitCursor;
                // For 3 components without self pairs, totRows is 4 after the increment and
                // Rows.Count is 5, with pairs written to rows 2 to 4.
                gridx.Rows.Count = gridRowCountTemp + 1; //Last row is a blank row
                gridx.Cols.Count = totCols;
                C1FlexGridCellStyle cellStyle = (C1FlexGridCellStyle)new C1FlexGridCellStyle(gridx);

                gridx[0, 0] = "Component(i)";
                gridx[0, 1] = "Component(j)";
                gridx.Cols.Count = 3;


                myBanks2 = LMDataAccess.instance();
                if (myBanks2 == null) myBanks2 = OpenLib();
                if (myBanks2 == null)
                {
                    MessageBox.Show("Unable to open Library to display binary summary data");
                    Cursor = Cursors.Default;
                    return;
                }

                int size0 = listView1.CheckedItems.Count - 1; ;
                string[] localComponentList1 = new string[size0];


                int compCount = checkedComps.Count;

                string[] componentIdList = new string[compCount];
                string[] sysIdList = new string[compCount];

                // componentCheckedType and systemIdChecked run parallel to checkedComps. LOCAL
                // components are fetched by their list-view id and all others by their system id,
                // while sysIdList keeps each item's Text for display.
                for (int j = 0; j < compCount; j++)
                {
                    if (componentCheckedType[j].Equals("LOCAL"))
                        componentIdList[j] = ((ListViewItem)checkedComps[j]).SubItems[1].Text;
                    else
                        componentIdList[j] = systemIdChecked[j].ToString();
                    sysIdList[j] = ((ListViewItem)checkedComps[j]).Text;
                }

                Int32 gridRowCount = 2;
                ArrayList viscbd = new ArrayList();
                // The row count set above equals the number of pairs generated, so this loop ends
                // after one pass of the inner for loop. Example for 3 components without self
                // pairs: rows 2 to 4 get (0,1), (0,2) and (1,2), and two getBinaryData calls are
                // made.
                while (gridRowCount < gridx.Rows.Count)
                {
                    int offsetVal = compCount;
                    if (!isSelfAssoType) offsetVal = compCount - 1;
                    for (int i = 0; i < offsetVal; i++)
                    {
                        ArrayList lscdl = new ArrayList();
                        string cmpnent1, cmpnent2, cmpnentName1, cmpnentName2;


                        cmpnent1 = componentIdList[i];
                        cmpnentName2 = sysIdList[i];

                        // Component(i) is written only on the first row of its block. The
                        // following rows for the same component leave column 0 empty.
                        gridx[gridRowCount, 0] = cmpnentName2;

                        //           initializing offset to the value of the current component index
                        int offset = i;
                        // Starting at i - 1 makes the first partner the component itself, which
                        // adds the self pair. Example: for i = 0 the partners are 0, 1 and 2.
                        if (isSelfAssoType)
                        {
                            offset = i - 1;
                        }
                        while (offset < compCount - 1)
                        {
                            cmpnentName1 = sysIdList[++offset];
                            cmpnent2 = componentIdList[offset];
                            lscdl.Add(cmpnent2);

                            gridx[gridRowCount, 1] = cmpnentName1;
                            gridRowCount++;

                        }
                        string[] lscdlArr = new string[lscdl.Count];
                        for (int i1 = 0; i1 < lscdl.Count; i1++)
                        {
                            lscdlArr[i1] = (string)lscdl[i1];
                        }
                        myBanks2.getBinaryData(listView1.Tag.ToString(), PURECOMPTAGSTR1,
                                                              cmpnent1, lscdlArr, out oArray);
                        // viscbd receives one data object per component(i), in the same order as
                        // the row blocks, for displayBinSummaryGrid to match up.
                        viscbd.Add(oArray);
                    }
                    // Skips one row after the pass in self-associating banks; by then gridRowCount
                    // already equals Rows.Count, so this ends the loop.
                    if (isSelfAssoType) gridRowCount++;
                }

                // Passes false for the edit flag that displayBinaryGrid receives from
                // WRITEACCESSTAG.
                BinaryBankUtil.displayBinSummaryGrid(myBanks2, gridx, PURECOMPTAGSTR1, viscbd, cellStyle, hc, proTip,
                                    new _DPVUOMEvents_UnitChangedEventHandler(l_uom_UnitChanged), false,LISTTAG.ToString());

                myBanks2.releaseLib();
                // Set to null right after release so the catch block does not release the library
                // a second time.
                myBanks2 = null;

                gridx.AutoSizeCols(20);
                gridx.AutoResize = true;
                gridx.Cols[0].AllowResizing = true;
                // Both name columns are frozen so each pair stays identified while scrolling.
                gridx.Cols.Frozen = 2;
                gridx.Rows.Frozen = 1;

                updateGridCustomControl();
                guiHandleAfterDataLoad();


                Cursor = Cursors.Default;

                //added as unable to move between data entered cells using tab key
                listView1.Select();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
                // Clears the partly built grid and restores the cursor before reporting the error
                // message.
                if (myBanks2 != null) myBanks2.releaseLib();
                binSummaryGrid.Clear();
                Cursor = Cursors.Default;
                MessageBox.Show("Unable to display binary summary data.\n" + ex.Message);
            }
            // Runs after a success or a caught exception, but not after the returns inside the try
            // block.
            applyUOMSlate();
        }

        /// <summary>
        /// Switches between three modes: UNIFAC, binary and pure component. The UNIFAC mode hides
        /// both tabs and returns before the radio buttons are touched.
        /// </summary>
        public void showBinaryBut(bool visibility, bool isUnifacSelection = false)
        {
            kijTab.Visible = visibility;
            pureCompTab.Visible = !visibility;
            unifacUserCtl.Visible = false;
            this.isUnifacSelection = isUnifacSelection;

            if (isUnifacSelection)
            {
                kijTab.Visible = false;
                pureCompTab.Visible = false;

                this.ParentForm.SuspendLayout();
                this.SuspendLayout();

                unifacUserCtl.groupsListView = unifacGroupsView;

                unifacUserCtl.Visible = true;

                // The UNIFAC control is usable only when a library node is selected, and its data
                // is cleared after the layout resumes.
                unifacUserCtl.Enabled = (libraryNode != null);

                ResumeLayout(false);
                this.ParentForm.ResumeLayout(false);
                Refresh();

                unifacUserCtl.clearData();
                return;
            }

            if (visibility)
            {
                binaryDataBut.BringToFront();
                pureDataBut.SendToBack();
                binaryDataBut.Checked = true;
                // Calls the handler directly with binaryDataBut as sender, which reloads the kij
                // tab page.
                dataBut_CheckedChanged(binaryDataBut, new System.EventArgs());
                return;
            }

            binaryDataBut.SendToBack();
            pureDataBut.BringToFront();
            pureDataBut.Checked = true;
            dataBut_CheckedChanged(pureDataBut, new System.EventArgs());

            bool isPureComp = PURECOMPTAG.ToString().Equals("PURECOMP");
            SuspendLayout();

            // Adds or removes the four extra pages so that pureCompTab shows them only for the
            // PURECOMP bank. The Contains check prevents adding a page twice or removing one that
            // is absent.
            Control[] ctrlArr = new Control[] { tabPage2, tabPage1, tabPage3,tabPage4 };
            for (int i = 0; i < ctrlArr.Length; i++)
            {
                Control ctrl = ctrlArr[i];
                if (pureCompTab.Controls.Contains(ctrl))
                {
                    if (!isPureComp) pureCompTab.Controls.Remove(ctrl);
                }
                else
                {
                    if (isPureComp) pureCompTab.Controls.Add(ctrl);
                }
            }
            
            // Other banks are switched to BasicPage, since the extra pages are no longer present.
            if (!isPureComp)
            {
                pureCompTab.SelectedTab = BasicPage;
            }
            ResumeLayout(false);
            Refresh();
        }

        private void FixedCell_ValueChanged(object sender, RowColEventArgs e)
        {
            // In binary mode, every edit goes to the binary handler and the cursor is reset
            // afterward.
            if (binaryDataBut.Checked)
            {
                FixedBinaryCell_handleValueChanged(sender, e);
                Cursor = Cursors.Default;
                return;
            }

            // The listed banks, tags starting with PURECOMP or PURE COMP, and any tab other than
            // Basic use the pure-component path. Everything else falls through to the binary
            // handler at the end.
            if (PURECOMPTAG.ToString().Equals("COSTALD") || PURECOMPTAG.ToString().Equals("ALPHA") || PURECOMPTAG.ToString().Equals("RACKETT") || PURECOMPTAG.ToString().StartsWith("PURECOMP") || PURECOMPTAG.ToString().StartsWith("PURE COMP") || currentTab != "Basic")
            {
                object data = null;
                Type dataType = null;
                PureComponentData.PureCompDataType pctemp = 0;

                if (PURECOMPTAG == null) return;

                getDisplayPureCompDataType(out dataType, out pctemp, out data);

                // When no display data or type is found, the edit is handled as
                // temperature-dependent data using a new TempDepCompData.
                if ((data != null) && (dataType != null))
                {
                    FixedCell_handleValueChanged(sender, e, pctemp, data, dataType);
                }
                else
                {
                    data = new TempDepCompData();
                    dataType = typeof(TempDepCompData);
                    pctemp = PureComponentData.PureCompDataType.TEMPDEP;
                    FixedCell_handleValueChanged(sender, e, pctemp, data, dataType);
                }
                return;
            }
            FixedBinaryCell_handleValueChanged(sender, e);
        }
        #endregion Methods
    }
}
