/*
 * Drives the data-set setup part of DataSetControl. It sorts the data grid and has the server
 * reorder its rows, converts pressure and temperature values when their units change, and saves
 * the property and composition mole/mass basis, showing any server rejection and restoring the
 * server's value. It also works out setup completeness for the diagnostics button, validates
 * edited grid cells, fills the last mole fraction as one minus the others, and marks usage cells
 * that must change. Every server call takes caseId and dataSetId from dataSetObj. The shared
 * isProgrammatic flag makes the unit and basis handlers skip changes made by code. When
 * e_prevTabPage is SCENARIO, tabControl1_SelectedIndexChanged runs before and after a basis is
 * saved.
 */
namespace RegressCtlLib {
    using System.Windows.Forms;
    using System;
    using System.Collections;
    using TDMAccess;
    using TDMRemBelbeno;
    using System.Resources ;
    using System.Globalization ;
    using System.Drawing ;
    using System.Data ;

    using C1.Win.C1FlexGrid ;
    using TDMCtlLib;

    /// <summary>
    /// Summary description for DataSetControl.
    /// </summary>
    /// 
    public partial class DataSetControl : System.Windows.Forms.UserControl {

        /// <summary>
        /// handleSort does the sorting, and e.Handled stops the grid's own sort. Column 0 still
        /// holds each row's old number, so reading it top to bottom gives the new order. For
        /// example, three data rows showing 3,1,2 after the sort give intcoldata {3,1,2}; the
        /// column is renumbered 1,2,3, and every registered scenario is reordered with {3,1,2}.
        /// </summary>
        private void dataSetGrid_BeforeSort(object sender, SortColEventArgs e) {
            handleSort(e.Col, e.Order, dataSetGrid);
            e.Handled = true;

            
                // Data rows start at grid row 2, so the array skips the two leading rows. Every
                // data row must hold an integer in column 0, because each cell is passed through
                // ToString and Convert.ToInt32.
                int[] intcoldata = new int[dataSetGrid.Rows.Count - 2];
                for (int k = 0; k < intcoldata.Length; k++) {
                    intcoldata[k] = Convert.ToInt32((dataSetGrid[k + 2, 0]).ToString());
                }
                // Renumbering happens only after the old numbers are captured, because the loop
                // above reads the same cells.
                for (int k = 0; k < dataSetGrid.Rows.Count - 2; k++) {
                    dataSetGrid[k + 2, 0] = (k + 1).ToString();
                }

                // Each entry is turned into a scenario id through ToString and Convert.ToInt32,
                // and every scenario receives the same permutation.
                ArrayList arrSenarios = rgServer.GetRegisteredCalcScenarios(dataSetObj.caseId, dataSetObj.dataSetId);
                for (int i = 0; i < arrSenarios.Count; i++)
                    rgServer.ReorderRows(dataSetObj.caseId, dataSetObj.dataSetId, Convert.ToInt32(arrSenarios[i].ToString()), intcoldata);	
            
            
        }

        /// <summary>
        /// Passes the sort to the shared grid sort helper, with both optional arguments set to
        /// null.
        /// </summary>
        private void handleSort(int sortCol, SortFlags sortOrder, C1FlexGrid grid) {
            C1FlexGridSortUtil.handleSort(sortCol, sortOrder, grid, null, null);
        }

        #region Exit/Load DataSet-Setup
        /// <summary>
        /// The pressure and temperature unit controls share one handler and pass their own textbox.
        /// The event's lVal becomes eventVal.
        /// </summary>
        private void axPVUOMPres_UnitChanged(object sender, AxPVUOMLib._DPVUOMEvents_UnitChangedEvent e) {
            handleUnitChangeForTxtBox((AxPVUOMLib.AxPVUOM)sender, tbPres, e.lVal);
        }
        private void axPVUOMTemp_UnitChanged(object sender, AxPVUOMLib._DPVUOMEvents_UnitChangedEvent e) {
            handleUnitChangeForTxtBox((AxPVUOMLib.AxPVUOM)sender, tbTemp, e.lVal);
        }
        /// <summary>
        /// The linked textbox's Tag holds the stored value as a double, with -1.5e+35 meaning no
        /// value. The unit control's Tag, when set, is an object[] whose elements 0 and 1 are read
        /// as uTo and uFrom.
        /// </summary>
        private void handleUnitChangeForTxtBox(AxPVUOMLib.AxPVUOM sender, TextBox linkedHandle, int eventVal) {

            // Returns early during code-driven updates, which this handler makes itself at 81–85,
            // and before a data set is loaded.
            if (isProgrammatic || dataSetObj == null) return;

            double linkedHandleDbl;

            // Case: (i) Accepted-entry is '3'(after value successfully captured in TDM-Spinner Control) and 
            //       (ii) tag-value (prev.unit-selected) is holding some value ([0] = 'To', [1] = 'From') , say {K, degC}
            string uTo = sender.Tag == null ? null : ((object[])sender.Tag)[0].ToString();      // PropertyDetails DataType-To
            string uFrom = sender.Tag == null ? null : ((object[])sender.Tag)[1].ToString();    // PropertyDetails DataType-From

            /// Note: [February 17, 2004]
            /// For some Property-Data-Types(for eg: T, P), user can save only one 
            /// unit(e.g., only 'K' and 'atm') and should be disabled from their changing
            /// this Tag will be always empty. In those cases:
            ///     *eventVal != 3
            ///     *sender.Tag == null
            ///     
            /// In the above two cases, need to reset the Value in textbox/TDM-Spinner-Control
            /// TDM server does not do any conversion - these fall under basis-insensitive category.
            /// Lack of sync between textbox and spinner control can cause this.

            if (eventVal == 3 && sender.Tag != null) {
                // The textbox's Tag must be a boxed double at this point, or the cast throws.
                linkedHandleDbl = (double)linkedHandle.Tag;

                // -1.5e+35 is the same marker that updateFractionData writes into cleared cells.
                // With it, the textbox is left unchanged.
                if (linkedHandleDbl == -1.5e+35) { // Data not captured in Value-Textbox
                }
                else {
                    // isProgrammatic stays set while Text is assigned, so handlers that check it,
                    // this one included, ignore the change.
                    isProgrammatic = true ;

                    // The stored double is converted from uFrom into the newly selected
                    // sender.Unit and formatted for display. The else branch passes the two units
                    // in the opposite order to store the displayed value back.
                    linkedHandle.Text = TdmUtils.formatData((UOMServ._instance.convert(linkedHandleDbl, uTo, uFrom, sender.Unit)).ToString());

                    isProgrammatic = false ;
                }
            }
            else {
                // When the text does not parse (with NumberStyles.Any and current-culture rules),
                // the Tag keeps its earlier value. uTo and uFrom are null here if the unit control
                // has no Tag.
                if(Double.TryParse(linkedHandle.Text.Trim(), NumberStyles.Any, null, out linkedHandleDbl)) {
                    linkedHandle.Tag = UOMServ._instance.convert(linkedHandleDbl, uTo, sender.Unit, uFrom);
                }
            }

			// Both branches end by calling the setup OK click handler, with the selected-variables
			// list as sender and null event args.
			btnOkDataSetUp_Click (dataTypeVarsView_Select1, null) ;
        }
        #endregion

        #region Single Property Basis or Composition Basis
        /// <summary>
        /// Stops a drag from the available-variables list when the dragged item would clash with a
        /// fixed condition. T is blocked while isothermal is checked, and P while isobaric is
        /// checked. The check reads SelectedItems[0], so at least one item must be selected.
        /// </summary>
        private void dataTypeVarsView_Available1_QueryContinueDrag(object sender, QueryContinueDragEventArgs e) {

            // The match compares the item's first column with the description that rgUtilObj gives
            // for the short name T or P.
            bool isClashingPType = chkBoxIsothermal.Checked && dataTypeVarsView_Available1.SelectedItems[0].SubItems[0].Text.Equals(rgUtilObj.GetVarDescFromName("T"));
            // && binds tighter than ||, so this reads as the earlier result OR (isobaric AND the
            // item is P).
            isClashingPType = isClashingPType || chkBoxIsobaric.Checked && dataTypeVarsView_Available1.SelectedItems[0].SubItems[0].Text.Equals(rgUtilObj.GetVarDescFromName("P"));
            if (isClashingPType) {
                e.Action = DragAction.Cancel;
            }
        }

        /// <summary>
        /// Enables the property-basis group if any selected variable has hasBasis not equal to 0.
        /// Enables the composition-basis group if any has isNComp equal to 1. A disabled group gets
        /// a light-gray border; an enabled group's border is left for the persist methods to
        /// colour.
        /// </summary>
        private void handlePropertyBasisGroupView() {
            bool enablePPBasisGroupBox = false;
            bool enableCmpBasisGroupBox = false;

            foreach (ListViewItem i in dataTypeVarsView_Select1.Items) {
                // Every item in the selected list must carry a DSVarInfo in its Tag.
                DSVarInfo dsVarInfo_i = (DSVarInfo)i.Tag;
                if (!enablePPBasisGroupBox) enablePPBasisGroupBox = (dsVarInfo_i.hasBasis != 0);
                if (!enableCmpBasisGroupBox) enableCmpBasisGroupBox = dsVarInfo_i.isNComp == 1 ? true : false;

                // The scan stops as soon as both groups are known to be enabled. Once a flag is
                // true, the guards above keep it true.
                if (enablePPBasisGroupBox & enableCmpBasisGroupBox) {
                    break;
                }
            }

            grpBoxPropWtBasis.Enabled = enablePPBasisGroupBox;
            if (!enablePPBasisGroupBox) setBorderColor(grpBoxPropWtBasis, System.Drawing.Color.LightGray);
            grpBoxPropWtBasis.Refresh();

            grpBoxCompBasis.Enabled = enableCmpBasisGroupBox;
            if (!enableCmpBasisGroupBox) setBorderColor(grpBoxCompBasis, System.Drawing.Color.LightGray);
            grpBoxCompBasis.Refresh();
        }
        /// <summary>
        /// Switching between the two radio buttons raises CheckedChanged on both of them, so
        /// PersistPropertyBasis runs once for each. Both calls read rdMoleBasis.Checked.
        /// </summary>
        private void rdMoleBasis_CheckedChanged(object sender, System.EventArgs e) {
            PersistPropertyBasis();
        }
        private void rdMassBasis_CheckedChanged(object sender, System.EventArgs e) {
            PersistPropertyBasis();
        }
        /// <summary>
        /// Runs only while the property-basis group is enabled. The server is contacted only for
        /// user changes, not while isProgrammatic is set. The border is set green for mole and blue
        /// for mass, and the data table tab is refreshed even when the group is disabled.
        /// </summary>
        private void PersistPropertyBasis() {
            if (grpBoxPropWtBasis.Enabled) {

                // map stays null unless the server call runs; a null map means there is no message
                // to show.
                ArrayList map = null;

                #region Database Interaction
                if (!isProgrammatic) {

                    // The tab-change handler is called while e_prevTabPage is still SCENARIO. It
                    // is called again at 167 after the field is cleared.
                    if (e_prevTabPage == e_DSTABPAGE.SCENARIO)
                        tabControl1_SelectedIndexChanged(null, new System.EventArgs());

                        // The local data-set object is updated before the server is asked. On
                        // rejection, only the radio buttons are restored, from the server's value.
                        dataSetObj.propMoleBasis = rdMoleBasis.Checked;

                        if (grpBoxPropWtBasis.Enabled) map = rgServer.SetPropIsMoleBas(dataSetObj.caseId, dataSetObj.dataSetId, (dataSetObj.propMoleBasis));
                        
                        // Controller is 'MolePCtl': Property Mole Basis

                        if (map != null) {
                            // The server's reply is an ArrayList with an int flag in element 0 and
                            // a message string in element 1.
                            int retFlag = (int)map[0];
                            string message = (string)map[1];

                            // A flag above zero means the server refused the new basis. Its
                            // message is shown, and the radios are set back from
                            // GetPropIsMoleBasis, where 0 means mass.
                            if (retFlag > 0) {
                                MessageBox.Show(this, message, "Property Mole Basis");
                                rdMoleBasis.Checked = (rgServer.GetPropIsMoleBasis(dataSetObj.caseId, dataSetObj.dataSetId) == 0) ? false : true;
                                if (!rdMoleBasis.Checked)
                                    rdMassBasis.Checked = true;
                            }
                        }

                    if (e_prevTabPage == e_DSTABPAGE.SCENARIO) {
                        // Casting -1 makes e_prevTabPage stop matching SCENARIO before the handler
                        // runs again.
                        e_prevTabPage = (e_DSTABPAGE)(-1);
                        tabControl1_SelectedIndexChanged(null, new System.EventArgs());
                    }
                }
                #endregion

                //Setting the color
                if (grpBoxPropWtBasis.Enabled) setBorderColor(grpBoxPropWtBasis, rdMoleBasis.Checked ? System.Drawing.Color.Green : System.Drawing.Color.Blue);
            }

            // Always refreshed, even when the group is disabled.
            dataTableTabPage.Refresh();
        }

        

        /// <summary>
        /// Only the mass-fraction radio is wired to this method here. Both buttons of a group raise
        /// CheckedChanged when the selection moves, though, so this handler still runs for changes
        /// in either direction.
        /// </summary>
        private void radioMassFrac_CheckedChanged(object sender, System.EventArgs e) {
            PersistCompBasis();
        }
        /// <summary>
        /// Follows the same steps as PersistPropertyBasis for composition. It differs in two ways:
        /// a server rejection returns at once, and the refresh runs only while the group is
        /// enabled.
        /// </summary>
        private void PersistCompBasis() {
            if (grpBoxCompBasis.Enabled) {

                if (!isProgrammatic) {

                    if (e_prevTabPage == e_DSTABPAGE.SCENARIO)
                        tabControl1_SelectedIndexChanged(null, new System.EventArgs());

                    // The composition basis is kept in dataSetObj.isMoleBasis, separate from
                    // propMoleBasis.
                    dataSetObj.isMoleBasis = radioMoleFrac.Checked;

                    ArrayList map = null;

                    // Controller is 'MolePUOM'
                    if (grpBoxCompBasis.Enabled) map = rgServer.SetCompIsMoleBas(dataSetObj.caseId, dataSetObj.dataSetId, (dataSetObj.isMoleBasis));

                    if (map != null) {
                        int retFlag = (int)map[0];
                        string message = (string)map[1];

                        if (retFlag > 0) {
                            MessageBox.Show(this, message, "Composition Mole Basis");
                            // Element 1 of GetCompIsMoleBas's result is unboxed as a bool, which
                            // holds the server's current composition basis.
                            radioMoleFrac.Checked = (bool)rgServer.GetCompIsMoleBas(dataSetObj.caseId, dataSetObj.dataSetId)[1];
                            if (!radioMoleFrac.Checked)
                                radioMassFrac.Checked = true;
                            // This early return skips the second tab-handler call, the reset of
                            // e_prevTabPage, the border colour and the refresh.
                            return;
                        }
                    }

                    if (e_prevTabPage == e_DSTABPAGE.SCENARIO) {
                        e_prevTabPage = (e_DSTABPAGE)(-1);
                        tabControl1_SelectedIndexChanged(null, new System.EventArgs());
                    }
                }

                //Setting the color
                if (grpBoxCompBasis.Enabled) setBorderColor(grpBoxCompBasis, radioMoleFrac.Checked ? System.Drawing.Color.Green : System.Drawing.Color.Blue);
                
                dataTableTabPage.Refresh();
            }
        }
        #endregion
        #region DataType
        /// <summary>
        /// Check the DataSetUp Status
        /// </summary>
        private void checkDataSetUpStatus() {
            // Setup is complete only when the server reports S_OK for both the data-type and the
            // components status. A data-type combo whose text contains "none" still counts as
            // incomplete.
            string dataGenStatusMsg;
            string dataTypeStatusMsg;
            string compStatusMsg;
            e_status dataVarStatus = e_status.S_ERROR;
            e_status compViewStatus = e_status.S_ERROR;
            bool dataSetUpCompleteStatus = false;
            RGDataAccess server = RGDataAccess.getInstance();
            try {
                // Returning here still runs the finally block. Both statuses are still S_ERROR
                // then, so the list borders are painted red.
                if (dataSetObj == null) return;

                dataVarStatus = server.getStatusInfo(dataSetObj.caseId, dataSetObj.dataSetId, e_statusID.DATA_TYPE_AVAIL, out dataTypeStatusMsg);
                compViewStatus = server.getStatusInfo(dataSetObj.caseId, dataSetObj.dataSetId, e_statusID.COMPS_AVAIL, out compStatusMsg);
                dataSetUpCompleteStatus = (dataVarStatus == e_status.S_OK) && (compViewStatus == e_status.S_OK);

                // The "none" test applies only when both server checks passed. Otherwise the local
                // count checks below run instead.
                if (dataSetUpCompleteStatus && cmbDataType.Text.IndexOf("none") != -1) {
                    dataGenStatusMsg = "Invalid datatype selection.";

                    dataSetUpCompleteStatus = false;
                }
                else {
                    dataGenStatusMsg = "";

                    // An empty variable list is stored in compStatusMsg and compViewStatus, and an
                    // empty component list in dataTypeStatusMsg and dataVarStatus. The diagnostics
                    // text and the border colours read the slots in that same crossed order. A
                    // local message is set only when the server gave no message of its own.
                    if ((dataTypeVarsView_Select1.Items.Count == 0) && (compStatusMsg == "")) {
                        compViewStatus = e_status.S_ERROR;
                        compStatusMsg = "No data-variable selected.";
                    }

                    // Check for selected components
                    if ((dataSetCompsView.Items.Count == 0) && (dataTypeStatusMsg == "")) {
                        dataVarStatus = e_status.S_ERROR;
                        dataTypeStatusMsg = "No Component selected.";
                    }

                    // Completeness is worked out again, because the checks above may have turned
                    // an S_OK into S_ERROR.
                    dataSetUpCompleteStatus = (dataVarStatus == e_status.S_OK) && (compViewStatus == e_status.S_OK);
                }

                // The diagnostics button is enabled only while setup is incomplete, and its Tag
                // carries the messages it will show.
                btnDiagnostics.Enabled = !dataSetUpCompleteStatus;


                if (!dataSetUpCompleteStatus) {
                    // The order is fixed: the general message, then the variable message, then the
                    // component message. btnDiagnostics_Click reads them by index.
                    btnDiagnostics.Tag = new string[] { dataGenStatusMsg, compStatusMsg, dataTypeStatusMsg };

                    lblDataSetUpStatus.ForeColor = System.Drawing.Color.Red;
                    lblDataSetUpStatus.Text = "Data-Setup is incomplete";
                }
                else {
                    btnDiagnostics.Tag = null;

                    lblDataSetUpStatus.ForeColor = System.Drawing.Color.Black;
                    lblDataSetUpStatus.Text = "Data-Setup is complete";
                }

            }
            finally {
                // This is computed in finally, so it holds even after the early return. The
                // components view turns red when dataVarStatus failed, which holds the component
                // check, and the variables view turns red when compViewStatus failed.
                bool cmb_DataTypeSelectStatus = (cmbDataType.Text.IndexOf("none") == -1);
                setBorderColor(dataSetCompsView, (dataVarStatus == e_status.S_ERROR || !cmb_DataTypeSelectStatus) ? System.Drawing.Color.Red : System.Drawing.Color.Blue);
                setBorderColor(dataTypeVarsView_Select1, (compViewStatus == e_status.S_ERROR || !cmb_DataTypeSelectStatus) ? System.Drawing.Color.Red : System.Drawing.Color.Blue);
                setBorderColor(cmbDataType, !cmb_DataTypeSelectStatus ? System.Drawing.Color.Red : System.Drawing.Color.Blue);
                grpDataType.Refresh();
                grpBoxComponents.Refresh();
            }
        }
        /// <summary>
        /// Does nothing unless checkDataSetUpStatus left a message array in the button's Tag.
        /// </summary>
        private void btnDiagnostics_Click(object sender, System.EventArgs e) {
            if (btnDiagnostics.Tag != null) {
                DiagnosticsDlg diagDlg;

                string[] status = (string[])btnDiagnostics.Tag;
                diagDlg = new DiagnosticsDlg();

                // When there is no general message, the report lists the variable and component
                // lines, each indented by five spaces, and an empty slot is shown as Complete.
                // Otherwise the general message is shown on its own.
                string AG = "     ";
                if (status[0].Equals(""))
                    diagDlg.STATUS = "DataSet-up information is incomplete:\n" +
                        AG + (status[1] == "" ? "Data Variable status:Complete\n" : status[1] + ".\n") +
                        AG + (status[2] == "" ? "Component status:Complete" : status[2] + ".");

                else
                    diagDlg.STATUS = status[0];

                diagDlg.ShowDialog();
            }
        }

        /// <summary>
        /// Moves the selection to cell (0,0) whenever the data grid loses focus.
        /// </summary>
        private void dataSetGrid_LostFocus(object sender, System.EventArgs e) {
            dataSetGrid.Select(0, 0);
        }

        /// <summary>
        /// Returns a shared cell style named from validity and column kind: "ERROR-" or "VALID-",
        /// plus "Combo" for unit columns. dataSetGrid has one more leading column, so its offset is
        /// 1. For example, column 3 of dataSetGrid gives (3-1)%3 = 2, a Combo column, and column 2
        /// of defaultDataGrid gives the same.
        /// </summary>
        private CellStyle GetCellStyle(int col, bool isErrorData, C1FlexGrid gridx) {
            CellStyle isErr;

            string errorStatus = "";
            string errorData = "";
            int gridStyle = 0;
            if (gridx == dataSetGrid) {
                gridStyle = 1;
            }

            if ((col - gridStyle) % 3 == 2)
                errorData = "Combo";

            System.Drawing.Color borderColor = System.Drawing.Color.White;
            if (isErrorData) {
                errorStatus = "ERROR";
                borderColor = System.Drawing.Color.Red;
            }
            else {
                errorStatus = "VALID";
                borderColor = System.Drawing.Color.LightGray;
            }

            // Styles are created once for each grid and name and then reused. The border colour
            // and combo list are set only when a style is first created.
            if (gridx.Styles.Contains(errorStatus + "-" + errorData))
                isErr = gridx.Styles[errorStatus + "-" + errorData];
            else {
                isErr = gridx.Styles.Add(errorStatus + "-" + errorData);
                isErr.Border.Color = borderColor;

                if (errorData.Equals("Combo"))
                    isErr.ComboList = "%|D";
            }
            return isErr;
        }

        /// <summary>
        /// Fills two maps that mirror each other, so each display name leads back to its short
        /// name. A new pair must be added to both maps.
        /// </summary>
        private void GuiMappingDataTypeName() {

            mapShortName_Display_DataType.Add("TDepProp", "Temp Dependent");
            mapShortName_Display_DataType.Add("Equil", "Equilibrium");

            mapDisplay_ShortName_DataType.Add("Temp Dependent", "TDepProp");
            mapDisplay_ShortName_DataType.Add("Equilibrium", "Equil");

        }

        /// <summary>
        /// Unknown short names come back unchanged. For example, "TDepProp" gives "Temp Dependent",
        /// and any name not in the map returns as it is.
        /// </summary>
        private string GetDataTypeDisplayName(string shortname) {
            if (mapShortName_Display_DataType.Contains(shortname))
                return (string)mapShortName_Display_DataType[shortname];
            else
                return shortname;
        }
        /// <summary>
        /// The reverse lookup of GetDataTypeDisplayName, also returning unknown names unchanged.
        /// </summary>
        private string GetDataTypeShortDesc(string strDisplayName) {
            if (mapDisplay_ShortName_DataType.Contains(strDisplayName))
                return (string)mapDisplay_ShortName_DataType[strDisplayName];
            else
                return strDisplayName;
        }

        #endregion

        #region DataSetUp
        /// <summary>
        /// Occurs when the references are changed
        /// </summary>
        private void descriptions_TextChanged(object sender, System.EventArgs e) {
            // Each text change in any of the three fields sends all three trimmed values to the
            // server. dataSetObj must already be loaded.
            rgServer.SetDescFields(dataSetObj.caseId, dataSetObj.dataSetId, description.Text.Trim(), litReference.Text.Trim(), fileReference.Text.Trim());
        }

        #endregion


        /// <summary>
        /// Saves on exit only when the last tab was the scenario tab and both server statuses are
        /// S_OK. The status message is read twice into one variable and is not used.
        /// </summary>
        public void OnExitWriteBack() {
            e_status dataVarStatus, compViewStatus ;
            string status;

            dataVarStatus = rgServer.getStatusInfo(dataSetObj.caseId, dataSetObj.dataSetId, e_statusID.DATA_TYPE_AVAIL, out status);
            compViewStatus = rgServer.getStatusInfo(dataSetObj.caseId, dataSetObj.dataSetId, e_statusID.COMPS_AVAIL, out status);

            if (e_prevTabPage == e_DSTABPAGE.SCENARIO) {
                if (dataVarStatus == e_status.S_OK && compViewStatus == e_status.S_OK)
                    btnSave_Click(null, new System.EventArgs());
            }


        }


        #region Datatable VarTable
        /// <summary>
        /// Grid Event: resizing grid column needs to resize the bitmap
        /// </summary>
        private void dataGen_VarDtls_Grid_AfterResizeColumn(object sender, RowColEventArgs e) {
            // After a column resize, the hosted controls are realigned with the grid.
            updateGridCustomControl();
        }


        /// <summary>
        /// Row 0 and column 0 are skipped. A null cell is validated as an empty string, with mode
        /// 0. After an edit in a unit column (col%3 == 2), the value column before it is checked
        /// again. For example, editing column 5 re-runs the check on column 4, and since 4%3 is 1
        /// the recursion stops there.
        /// </summary>
        private void defaultDataGrid_AfterEdit(object sender, RowColEventArgs e) {
            if (e.Row > 0 && e.Col > 0) {
                int index;
                string errorMsg;
                string[] activeCompsList = getActiveCompsList(true);
                bool isFractionType = false;
                int errorfreeRowStartIndex = -1;
                double sum;

                bool isErrorData = tdmDataValidn.isErrorDataInGrid(
                    defaultDataGrid[e.Row, e.Col]==null?"":defaultDataGrid[e.Row,e.Col].ToString(),
                    out index,
                    out errorMsg,
                    e.Row,
                    e.Col,
                    0,
                    activeCompsList.Length,
                    out isFractionType,
                    out errorfreeRowStartIndex,
                    defaultDataGrid, defaultDataGrid, true,
                    out sum);

                CellStyle isErr = GetCellStyle(e.Col, isErrorData, defaultDataGrid);
                defaultDataGrid.SetCellStyle(e.Row, e.Col, isErr);
                if (e.Col % 3 == 2) {
                    defaultDataGrid_AfterEdit(null, new RowColEventArgs(e.Row, e.Col - 1));
                }

            }
        }
        
        #endregion

        #region Datatable GridEvents
        /// <summary>
        /// Handles a row whose fraction columns start at startPosFraction and repeat every 3
        /// columns, one per active component. When all but one are filled, the last is greyed out,
        /// its unit is locked, and it gets 1 minus the sum. Clearing a value empties the computed
        /// cell and enables every fraction cell again.
        /// </summary>
        private void updateFractionData(bool isFractionType, int startPosFraction, RowColEventArgs e) {


            int index;
            string errorMsg;
            string[] activeCompsList = getActiveCompsList(true);
            if (isFractionType) {

                double sum;
                bool isErrorData;
                // DISABLE (control colour) and ENABLE (white) are made once on dataSetGrid and
                // reused. DISABLE marks the computed cell.
                if (!dataSetGrid.Styles.Contains("DISABLE")) {
                    CellStyle dataGrid_CS = dataSetGrid.Styles.Add("DISABLE");
                    dataGrid_CS.BackColor = System.Drawing.SystemColors.Control;
                }
                CellStyle disableDataGridCellStyle = dataSetGrid.Styles["DISABLE"];

                if (!dataSetGrid.Styles.Contains("ENABLE")) {
                    CellStyle dataGrid_CS = dataSetGrid.Styles.Add("ENABLE");
                    dataGrid_CS.BackColor = System.Drawing.Color.White;
                }
                CellStyle enableDataGridCellStyle = dataSetGrid.Styles["ENABLE"];

                int count = 0;
                int index_Disabled_CS = -1;
                CellStyle cs;

                // The inclusive bound covers exactly one column per component. For example, 3
                // components starting at column 4 give columns 4, 7 and 10. With no active
                // components the loop does not run.
                for (int i = startPosFraction; i <= startPosFraction + 3 * (activeCompsList.Length - 1); i += 3) {
                    // Null cells are replaced with "" so the ToString calls further on can read
                    // them.
                    dataSetGrid[e.Row, i] = dataSetGrid[e.Row, i] == null ? "" : dataSetGrid[e.Row, i].ToString();
                    cs = dataSetGrid.GetCellStyle(e.Row, i);

                    foreach (HostedControl hostCol in hc) {
                        if (hostCol._col.Index == i) {
                            ((AxPVUOMLib.AxPVUOM)hostCol._ctl).AllowChangeUnits = Convert.ToSByte(true);
                            break;
                        }
                    }

                    // count holds the filled cells that the user entered, not the computed one.
                    // index_Disabled_CS ends as the last column that is empty or computed.
                    if (!dataSetGrid[e.Row, i].ToString().Trim().Equals("")) {
                        if (cs == null) count++;
                        else {
                            if (!cs.Name.Equals("DISABLE")) count++;
                            else
                                index_Disabled_CS = i;
                        }
                    }
                    else
                        index_Disabled_CS = i;
                }
                // when user deletes a fraction value, clear the computed cell and enable all fraction cells
                if (dataSetGrid[e.Row, e.Col].ToString().Trim().Equals("")) {
                    // Any computed cell is emptied and marked with the -1.5e+35 no-value marker,
                    // and then every fraction cell is styled ENABLE.
                    for (int i = startPosFraction; i <= startPosFraction + 3 * (activeCompsList.Length - 1); i = i + 3) {
                        cs = dataSetGrid.GetCellStyle(e.Row, i);
                        if (cs != null && cs.Name.Equals("DISABLE")) {
                            dataSetGrid[e.Row, i] = "";
                            CellRange cr2 = dataSetGrid.GetCellRange(e.Row, i);
                            cr2.UserData = -1.5e+35;


                        }

                        dataSetGrid.SetCellStyle(e.Row, i, enableDataGridCellStyle);

                    }
                }

                // compute the difference and store
                else if (count == activeCompsList.Length - 1) {
                    dataSetGrid.SetCellStyle(e.Row, index_Disabled_CS, disableDataGridCellStyle);
                    foreach (HostedControl hostCol in hc) {
                        if (hostCol._col.Index == index_Disabled_CS) {
                            ((AxPVUOMLib.AxPVUOM)hostCol._ctl).AllowChangeUnits = Convert.ToSByte(false);
                            break;
                        }
                    }
                    // The target is emptied and marked as having no value before validation, so
                    // its old contents do not count toward the sum.
                    CellRange crx = dataSetGrid.GetCellRange(e.Row, index_Disabled_CS);
                    crx.UserData = -1.5e+35;
                    dataSetGrid[e.Row, index_Disabled_CS] = "";
                    // Mode 1 validates against dataSetGrid with defaultDataGrid as the second
                    // grid. It also returns the sum used below and overwrites startPosFraction.
                    isErrorData = tdmDataValidn.isErrorDataInGrid(
                        dataSetGrid[e.Row, e.Col]==null?"":dataSetGrid[e.Row,e.Col].ToString(),
                        out index,
                        out errorMsg,
                        e.Row,
                        e.Col,
                        1,
                        activeCompsList.Length,
                        out isFractionType,
                        out startPosFraction,
                        dataSetGrid, defaultDataGrid, false,
                        out sum);


                    if (!isErrorData) {
                        // Row 0's UserData for the column is an object[] whose elements 3, 0 and 1
                        // give the conversion arguments. The cell's UserData keeps the unconverted
                        // difference, and the cell text shows the converted value.
                        object[] obj = (object[])dataSetGrid.GetCellRange(0, index_Disabled_CS).UserData;
                        // For example, a sum of 0.7 returned by the validator gives diff 0.3.
                        double diff = 1.00 - sum;
                        crx.UserData = diff;
                        dataSetGrid[e.Row, index_Disabled_CS] = TdmUtils.formatData(UOMServ._instance.convert(diff, obj[3].ToString(), obj[0].ToString(), obj[1].ToString()).ToString());

                    }

                }
                else {
                    // With fewer than n-1 cells filled, there is no cell to compute, so all
                    // fraction cells stay editable.
                    for (int k = startPosFraction; k <= startPosFraction + 3 * (activeCompsList.Length - 1); k = k + 3)
                        dataSetGrid.SetCellStyle(e.Row, k, enableDataGridCellStyle);

                }
            }
        }
        #endregion
        #region Generic Data type
        /// <summary>
        /// Each default variable for the chosen data type is selected and moved through the
        /// double-click handler. Decrementing both i and j checks index j again against a bound one
        /// smaller, which matches a list that has lost the moved item.
        /// </summary>
        private void setDefaultVariableSelectionForDataType() {
            for (int i = dataTypeVarsView_Available1.Items.Count, j = 0; j < i; j++) {
                DSVarInfo dsVarInfo_j = (DSVarInfo)(dataTypeVarsView_Available1.Items[j]).Tag;

                if (isDefaultVarForDataType(cmbDataType.Text.ToString(), dsVarInfo_j)) {
                    dataTypeVarsView_Available1.Items[j].Selected = true;
                    dataTypeVarsView_Available1_DoubleClick(dataTypeVarsView_Available1, new System.EventArgs());
                    i--;
                    j--;
                }
            }
        }
        /// <summary>
        /// Only "Temp Dependent", compared case-insensitively, has a default variable, which is T.
        /// Every other type gets none.
        /// </summary>
        private bool isDefaultVarForDataType(string strDataType, DSVarInfo dsVarInfo) {

            bool isDefaultVarForDataType = false;
            if (strDataType.ToUpper().Equals("TEMP DEPENDENT"))
            {
                if (dsVarInfo.name.Equals("T"))
                    isDefaultVarForDataType = true;
            }
            return isDefaultVarForDataType;
        }

        #region Datatable VarTable
        /// <summary>
        /// Column 2 of row s+1 holds the usage of selected variable s. Two groups of required
        /// variables are built. A group is satisfied when it is empty or when any selected member's
        /// usage is not Output; an unsatisfied group has its selected members drawn in the red
        /// UsageMandatory style. Every usage cell that has a combo list is reset to UsageNormal
        /// before this.
        /// </summary>
        private void InvalidateUsageColumnInDataGenGrid() {
            if (dataGen_VarDtls_Grid.Enabled && dataGen_VarDtls_Grid.Rows.Count > 1) {

                string dType = cmbDataType.Text.ToString().ToUpper();

                ArrayList availableTypeVarsList = new ArrayList();
                ArrayList selectedTypeVarsList = new ArrayList();

                ArrayList selectedData = new ArrayList();
                for (int i = 1; i < (dataTypeVarsView_Select1.Items.Count + 1); i++) {
                    selectedData.Add(rgUtilObj.GetVarNameFromDesc((dataTypeVarsView_Select1.Items[i - 1].SubItems[0]).Text));
                }

                switch (dType) {
                    case "TEMP DEPENDENT":
                        // For "Temp Dependent" only T is required, and there is no second group.
                        availableTypeVarsList.Add("T");
                        break;

                    default:
                        // T and P are required only when neither isobaric nor isothermal is
                        // checked.
                        if (!chkBoxIsobaric.Checked && !chkBoxIsothermal.Checked) {
                            availableTypeVarsList.Add("T");
                            availableTypeVarsList.Add("P");
                        }
                        // When X, XX and Y are all selected, only Y forms the second group;
                        // otherwise X, Y and XX do.
                        if (selectedData.Contains("X") && selectedData.Contains("XX") && selectedData.Contains("Y")) {
                            selectedTypeVarsList.Add("Y");
                            break;
                        }
                        selectedTypeVarsList.Add("X");
                        selectedTypeVarsList.Add("Y");
                        selectedTypeVarsList.Add("XX");

                        break;
                }

                // An empty group starts out satisfied and is never marked.
                bool dataOutput_ATVCond = (availableTypeVarsList.Count == 0);
                bool dataOutput_STVCond = (selectedTypeVarsList.Count == 0);

                for (int s = 0; s < selectedData.Count; s++) {

                    // Once a group's flag turns true, the guard stops any later member from
                    // clearing it. For example, with T and P both set to Output and X set to Vary,
                    // the T/P group stays unsatisfied and the X/Y/XX group is satisfied.
                    if ((availableTypeVarsList.Contains(selectedData[s])) && !dataOutput_ATVCond) {
                        // Usage cells must hold strings, because of the direct cast to String.
                        dataOutput_ATVCond = !(((String)dataGen_VarDtls_Grid[s + 1, 2]).ToUpper().Equals("OUTPUT"));
                    }

                    if (!dataOutput_STVCond && (selectedTypeVarsList.Contains(selectedData[s]))) {
                        dataOutput_STVCond = !(((String)dataGen_VarDtls_Grid[s + 1, 2]).ToUpper().Equals("OUTPUT"));
                    }

                }

                // Normal Usage Mode: Style-1
                String sName_Normal = "UsageNormal";
                String sName_Mandatory = "UsageMandatory";

                CellStyle cs_Normal ;
                CellStyle cs_Mandatory ;

                if (!dataGen_VarDtls_Grid.Styles.Contains(sName_Normal)) {

                    cs_Normal = dataGen_VarDtls_Grid.Styles.Add(sName_Normal);
                    cs_Normal.DataType = typeof(String);
                    cs_Normal.ComboList = "Output|Vary|Fix";

                    cs_Normal.Border.Style = BorderStyleEnum.Double;
                }
                else {
                    cs_Normal = dataGen_VarDtls_Grid.Styles[sName_Normal];
                }

                // Mandatory Usage Mode:  Style-2
                if (!dataGen_VarDtls_Grid.Styles.Contains(sName_Mandatory)) {

                    cs_Mandatory = dataGen_VarDtls_Grid.Styles.Add(sName_Mandatory);
                    cs_Mandatory.DataType = typeof(String);
                    cs_Mandatory.ComboList = "Output|Vary|Fix";

                    cs_Mandatory.Border.Color = System.Drawing.Color.Red;
                    cs_Mandatory.Border.Style = BorderStyleEnum.Double;
                }
                else {
                    cs_Mandatory = dataGen_VarDtls_Grid.Styles[sName_Mandatory];
                }

                for (int ilv = 0; ilv < selectedData.Count; ilv++) {

                    CellStyle cellU = dataGen_VarDtls_Grid.GetCellStyle(ilv + 1, 2);

                    // Only cells whose style already has a non-empty combo list are reset, so
                    // usage cells without a dropdown keep their style.
                    if (cellU != null && cellU.ComboList != null && cellU.ComboList.Trim().Length > 0)
                        dataGen_VarDtls_Grid.SetCellStyle(ilv + 1, 2, cs_Normal);
                }

                if (!dataOutput_ATVCond || (!dataOutput_STVCond)) {
                    for (int s = 0; s < selectedData.Count; s++) {
                        if (!dataOutput_ATVCond && availableTypeVarsList.Contains(selectedData[s])) {
                            dataGen_VarDtls_Grid.SetCellStyle(s + 1, 2, cs_Mandatory);
                        }
                        if (!dataOutput_STVCond && selectedTypeVarsList.Contains(selectedData[s])) {
                            dataGen_VarDtls_Grid.SetCellStyle(s + 1, 2, cs_Mandatory);
                        }
                    }
                }
                // For HMIX, VMIX and GAMMA, any required T or P whose usage is Output is marked
                // mandatory even when its group was satisfied.
                switch (dType) {

                    case "HMIX":
                    case "VMIX":
                    case "GAMMA":
                        for (int s = 0; s < selectedData.Count; s++) {
                            if (availableTypeVarsList.Contains(selectedData[s])) {
                                if (((String)dataGen_VarDtls_Grid[s + 1, 2]).ToUpper().Equals("OUTPUT"))
                                    dataGen_VarDtls_Grid.SetCellStyle(s + 1, 2, cs_Mandatory);
                            }
                        }
                        break;
                }
            }

            // Set on every call, including when the grid is disabled or has no data rows.
            dataGen_VarDtls_Grid.ShowButtons = ShowButtonsEnum.Always;
        }
        #endregion
        #endregion
    }
}
