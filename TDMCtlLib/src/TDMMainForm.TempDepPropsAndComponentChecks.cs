/*
 * Loads and checks pure-component and binary data for the components ticked in listView1. The data
 * comes from the library's data-access singleton, or from the master library when restoring
 * defaults. componentTempDepProps fills the temperature-dependent correlation editors for the
 * component named in cmbTempDepCompList. It uses tempDepCorr, the index into tDepProps of the
 * property being shown, and then colours that property's radio button through validateTdeps.
 * checkRequiredTdepProps reloads each property in turn so that every radio button gets its colour,
 * then goes back to the property that was shown. listView1_ItemCheck keeps four parallel
 * checked-component lists in step and then redraws whichever tab is current.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using AxPVUOMLib;
using PVUOMLib;
using C1.Win.C1FlexGrid;
using TDMAccess;
using System.IO;
using System.Collections.Generic;

namespace TDMCtlLib
{
public partial class TDMMainForm : System.Windows.Forms.UserControl
{
    // load from component tabs sections



    private void componentTempDepProps(object sender)
    {
        // Reads the selected component's boiling point, critical temperature and current
        // temperature-dependent correlation into the editor controls. The library is opened at the
        // start and released at the end, including in the catch block, so each call must pair its
        // open with a release. A sender that is a Button captioned "Restore Default" reads from
        // the master library instead of the user library.
        TDMAccess.LMDataAccess lmDataAccess = null;
        bool bRestoreDefBtn = false;
        try
        {
            groupBox13.Visible = false;
            diagTempDepProp.Text = "";

            if ((sender.GetType() == typeof(Button)) && ((Button)sender).Text.Equals("Restore Default"))
            { //restore default btn clicked. hence get default data from MasterLib
                // Any other sender, such as a property radio button or the component list, reads
                // from the user library.
                bRestoreDefBtn = true;
            }

            // WRITEACCESSTAG is a number held as an object, and any non-zero value grants editing.
            // enableFlag copies it and decides the read-only and enabled state of every editor
            // below.
            bool writeAccess = Convert.ToInt32(WRITEACCESSTAG) != 0;
            RestoreDefBtn.Enabled = writeAccess;
            bool enableFlag = writeAccess;

            //Regular mouse click transition
            this.errProviderExpFactor.SetError(this.expFactor, "");
            enableTempDepButtons(true);
            ListView aList = this.listView1;


            // currentSel is the checked list item whose entry matches the component chosen in the
            // combo. When nothing matches, the method returns before any library is opened.
            currentSel = TDMGuiUtil.getCheckedLVItemForSelectedComp(this.checkedComps, this.cmbTempDepCompList.Text);

            boolError = false;
            this.errorProvider1.SetError(this.minTVal, "");
            this.errorProvider1.SetError(this.maxTVal, "");

            if (currentSel == null)
                return;

            ListViewItem selViewItem = currentSel;
            // SubItems[1] holds the name or id that the library calls use to look up the
            // component, not the display text.
            string compname = ((ListViewItem)selViewItem).SubItems[1].Text;

            if (bRestoreDefBtn)
            {
                // The master instance is opened with the current library node's password and
                // access level.
                lmDataAccess = TDMAccess.LMDataAccess.masterFileInstance(actualFileLocation, libraryNode.Password, libraryNode.UserAccess);
            }
            else
            {
                // The shared instance is reused when it is already open, and OpenLib is used only
                // when it is not.
                lmDataAccess = TDMAccess.LMDataAccess.instance();
                if (lmDataAccess == null) 
                                    lmDataAccess = OpenLib();

                if (lmDataAccess == null)
                {
                    MessageBox.Show("Unable to open Lib ComponentTempDepProps");
                    return;
                }

            }

            
            object compData = new TDMAccess.BasicCompData();
            // Category 0 of the PURECOMP data supplies the normal boiling point, which is shown
            // read-only.
            lmDataAccess.getPureComponentData(listView1.Tag.ToString(), "PURECOMP", 0, compname, out compData);
            tbVal.VALUE = ((TDMAccess.BasicCompData)compData).NBP;
            tbVal.disableUnit();

            compData = new TDMAccess.CriticalCompData();
            // Category 2 supplies critical data. It is kept in critCompData because correlations 3
            // and 4 later need its TC.
            lmDataAccess.getPureComponentData(listView1.Tag.ToString(), "PURECOMP", 2, compname, out compData);
            tcVal.VALUE = ((TDMAccess.CriticalCompData)compData).TC;
            this.critCompData = (TDMAccess.CriticalCompData)compData;
            tcVal.disableUnit();

            TDMAccess.PureCompInfo pureCompService = TDMAccess.PureCompInfo.getInstance();

            string mwLabel;
            string mwUOM;
            pureCompService.getPropInfo("MW", out mwLabel, out mwUOM);

            compData = new TDMAccess.TempDepCompData();
            // Category 8 is the temperature-dependent data, with an extra index for the property.
            // A tempDepCorr of -1 means no property has been picked yet, so index 0 (vapor
            // pressure) is read.
            lmDataAccess.getPureComponentData(aList.Tag.ToString(), "PURECOMP", 8, ((this.tempDepCorr == -1) ? 0 : this.tempDepCorr), compname, out compData);
                       
            // Once the first load has happened, the -1 marker is turned into 0 and the
            // vapor-pressure radio button is checked to match the data just read.
            if (this.tempDepCorr == -1)
            {
                vapPresRad.Checked = true;
                this.tempDepCorr = 0;
                this.prpHdr.Text = "Vapor Pressure for:";
            }
            else
            {
                this.prpHdr.Text = this.currentTempProp;
            }
            int idx = 0;
            TDMAccess.TdmUtils utils = new TDMAccess.TdmUtils();
            // EQNNUM is the correlation equation number stored in the library. Zero means no
            // correlation has been entered.
            long eqnNum = ((TDMAccess.TempDepCompData)compData).EQNNUM;
            bool eqnSupported = utils.IsCorrEqnSupported(eqnNum);

            // A missing or unsupported equation shows "None" and records 0 as the previous
            // selection.
            if (eqnNum == 0 || !eqnSupported)
            {
                corrNo.SelectedValue = "None";
                prevSelectEqnNo = 0;
                idx = corrNo.FindStringExact("None");

                // When an equation number exists that this build cannot evaluate, the coefficient
                // count and temperature range are zeroed in the local copy. That leaves the
                // editors empty, and a diagnostic box tells the user why.
                if (eqnNum > 0 && !eqnSupported)
                {
                    ((TDMAccess.TempDepCompData)compData).NUMCOEFFS = 0;
                    ((TDMAccess.TempDepCompData)compData).MINTEMP = 0;
                    ((TDMAccess.TempDepCompData)compData).MAXTEMP = 0;
                    ((TDMAccess.TempDepCompData)compData).NUMCOEFFS = 0;


                    string msg = "Correlation data for this property already exists in the user library with a correlation data supported by a higher version of TDM";

                    this.diagTempDepProp.Text = msg;
                    this.groupBox13.Visible = true;
                }
            }
            else
            {
                // prevSelectEqnNo holds the equation number shown on load, presumably for
                // comparison when the user changes the correlation.
                corrNo.SelectedValue = ((TDMAccess.TempDepCompData)compData).EQNNUM;
                prevSelectEqnNo = Convert.ToInt32(((TDMAccess.TempDepCompData)compData).EQNNUM.ToString());
                idx = corrNo.FindStringExact(((TDMAccess.TempDepCompData)compData).EQNNUM.ToString());
            }

            // The previous equation image is disposed before it is replaced, because
            // Image.FromFile keeps the file open until disposal.
            if (propBox.Image != null)
                propBox.Image.Dispose();
            // idx is -1 when the combo has no entry for the equation number, and then no image is
            // shown.
            if (idx != -1)
            {
                corrNo.Select(idx, 1);
                corrNo.Text = corrNo.Items[idx].ToString();
                corrNo.Enabled = enableFlag;
           

                // image
                propBox.Image = null;
                // The equation picture is looked up by equation number under the "PROPERTY"
                // option. No picture is shown if that file is absent.
                String filePath = RGUtil.getInstance().GetCalcOptionEqnFilePath("PROPERTY", (int)eqnNum, "", 0);
                if (File.Exists(filePath))
                    propBox.Image = System.Drawing.Image.FromFile(filePath);
                else
                    propBox.Image = null;
                if (propBox.Image != null)
                {
                    // A picture shorter than the box is stretched to fit by ratio, and a taller
                    // one scrolls.
                    if (propBox.Size.Height > propBox.Image.Size.Height)
                        propBox.ImageSizeMode = SizeMode.RatioStretch;
                    else
                        propBox.ImageSizeMode = SizeMode.Scrollable;
                }
            }
            else
            {
                propBox.Image = null;
            }


            // uOMServ converts the stored minimum and maximum temperatures. The TC property's UOM
            // info is borrowed as the source unit description.
            UOMServ uOMServ = UOMServ.instance();

            string invalue;
            string inuom;
            pureCompService.getUOMInfo("TC", out invalue, out inuom);

            // TEMPUNIT is a stored code, turned into a unit label here. A blank label falls back
            // to kelvin below.
            string outuom = TdmUtils.getTemperatureUnit(((TDMAccess.TempDepCompData)compData).TEMPUNIT);

            //temporarily detach events
            this.minTVal.c1NumericEdit1.TextChanged -= new System.EventHandler(tDep_TextChanged);
            // The text-changed and validating handlers are detached while values are set in code.
            // Otherwise each assignment would run tDep_TextChanged or range validation as if the
            // user had typed it. They are attached again after the unit combos are filled.
            this.minTVal.Validating -= new System.ComponentModel.CancelEventHandler(this.minTVal_Validated);
            this.maxTVal.Validating -= new System.ComponentModel.CancelEventHandler(this.minTVal_Validated);
            RemoveCorrCoeffEventHandler();

            this.maxTVal.c1NumericEdit1.TextChanged -= new System.EventHandler(tDep_TextChanged);


            // Values are loaded before the unit is known so that the sentinel check below can test
            // the raw stored number.
            this.minTVal.VALUE = ((TDMAccess.TempDepCompData)compData).MINTEMP;
            this.minTVal.setReadOnly(!enableFlag);
            this.maxTVal.VALUE = ((TDMAccess.TempDepCompData)compData).MAXTEMP;
            if (outuom.Trim().Length == 0)
            {
                outuom = "K";
            }


            if (!outuom.Equals(""))
            {
                // -1.5e+35 marks a temperature with no stored value. It is shown as 0 rather than
                // converted, and that 0 is what validateTdeps later reports as missing.
                if (this.minTVal.VALUE != -1.5e+35)
                {
                    this.minTVal.Tag = uOMServ.convert(this.minTVal.VALUE, invalue, outuom, inuom);
                }
                else
                {
                    this.minTVal.VALUE = 0;
                }
            }

            if (!outuom.Equals(""))
            {

                if (this.maxTVal.VALUE != -1.5e+35)
                {
                    this.maxTVal.Tag = uOMServ.convert(this.maxTVal.VALUE, invalue, outuom, inuom);
                }
                else
                {
                    this.maxTVal.VALUE = 0;
                }
            }


            // The unit combo's handlers are detached while its item list is rebuilt, so clearing
            // and refilling it does not trigger a unit conversion.
            this.tempUnt.SelectionChangeCommitted -= new System.EventHandler(this.tDep_DropCommitted);
            this.tempUnt.SelectedValueChanged -= new System.EventHandler(this.tempUnt_SelectedValueChanged);

            // The allowed temperature units depend on the correlation shown in corrNo, so this
            // list has to be rebuilt after corrNo is set.
            this.tempUnt.Items.Clear();
            this.tempUnt.Items.AddRange((object[])TdmUtils.GetApplicableTempUnits(corrNo.Text));
            this.tempUnt.Text = outuom;
            this.lblMinUom.Text = outuom;
            this.lblMaxUom.Text = outuom;

            this.tempUnt.SelectionChangeCommitted += new System.EventHandler(this.tDep_DropCommitted);
            this.tempUnt.SelectedValueChanged += new System.EventHandler(this.tempUnt_SelectedValueChanged);

            this.minTVal.c1NumericEdit1.TextChanged += new System.EventHandler(tDep_TextChanged);
            this.maxTVal.c1NumericEdit1.TextChanged += new System.EventHandler(tDep_TextChanged);

            this.minTVal.Validating += new System.ComponentModel.CancelEventHandler(this.minTVal_Validated);
            this.maxTVal.Validating += new System.ComponentModel.CancelEventHandler(this.minTVal_Validated);
            AddCorrCoeffEventHandler();

            maxTVal.setReadOnly(!enableFlag);
            //end temporary

            long no = ((TDMAccess.TempDepCompData)compData).NUMCOEFFS;
            // "None" is mapped to "0" so that the Convert.ToInt32 calls below never see
            // non-numeric text.
            string cor = this.corrNo.Text;
            if (cor.Equals("None"))
                cor = "0";


            // numTempDepCoeffs keeps the full stored count, including any exponent-factor
            // coefficient. validateTdeps checks it for zero.
            numTempDepCoeffs = no;

            // Correlations 3 and 4 keep their last coefficient as the reciprocal of an exponent
            // factor. The factor is shown in its own field instead of in a coefficient box. For
            // example, with NUMCOEFFS 5 and coefficient [4] = 0.25, expFactor shows "4".
            if (this.corrNo.Text.Trim() != "" && (Convert.ToInt32(cor) == 4 || Convert.ToInt32(cor) == 3))
            {
                this.expFactor.Validated -= new System.EventHandler(this.expFactor_TextChanged);
                // The Validated handler is detached so that setting the text in code does not
                // write it back as an edit.
                this.expFactor.Text = Convert.ToString(1 / ((TDMAccess.TempDepCompData)compData)[(int)(no - 1)]);
                this.expFactor.Validated += new System.EventHandler(this.expFactor_TextChanged);
                {
                    // TC is shown only when it is above Double.Epsilon, because an empty value is
                    // passed in as zero.
                    double tcVal1 = this.critCompData.TC;
                    if (tcVal1 > Double.Epsilon) //since we pass as a zero
                        this.tcVal.VALUE = tcVal1;
                }
                // The exponent coefficient is left out of the count used for the coefficient
                // editors, so 5 stored coefficients fill 4 boxes.
                no--;
                this.expFactor.Visible = true;
                expFactor.ReadOnly = !enableFlag;
                this.expFacLabel.Visible = true;
            }
            else
            {

                this.expFactor.Visible = false;
                this.expFacLabel.Visible = false;
            }

            // The property unit list depends on which temperature-dependent property is selected.
            object[] rangearray = TdmUtils.getPropertyRange(this.tempDepCorr, "");

            this.propUnt.Items.Clear();
            this.propUnt.Items.AddRange(rangearray);

            //MW Property Unit Conversion
            long moleWtbasis = ((TDMAccess.TempDepCompData)compData).MOLEWTBASIS;
            string pUnit = TdmUtils.getPropertyUnit(this.tempDepCorr, ((TDMAccess.TempDepCompData)compData).PROPUNIT);
            // On a molar basis the mass unit in the stored unit is given a "-mole" suffix. The
            // first pattern found wins, so "kJ/kg" becomes "kJ/kg-mole" and "kg/m3" goes through
            // the "g/" branch to "kg-mole/m3".
            if (moleWtbasis == 1)
            {
                if (pUnit.IndexOf("/kg") != -1)
                    pUnit = pUnit.Replace("/kg", "/kg-mole");
                else if (pUnit.IndexOf("/g") != -1)
                    pUnit = pUnit.Replace("/g", "/g-mole");
                else if (pUnit.IndexOf("/Lb") != -1)
                    pUnit = pUnit.Replace("/Lb", "/Lb-mole");
                else if (pUnit.IndexOf("g/") != -1)
                    pUnit = pUnit.Replace("g/", "g-mole/");
                else if (pUnit.IndexOf("kg/") != -1)
                    pUnit = pUnit.Replace("kg/", "kg-mole/");
                else if (pUnit.IndexOf("Lb/") != -1)
                    pUnit = pUnit.Replace("Lb/", "Lb-mole/");

            }

            this.propUnt.Text = pUnit;

            // When no unit is stored, the second item of the range list is chosen as the default.
            if (pUnit.Trim().Length == 0 || pUnit.ToUpper().Equals("NONE"))
                this.propUnt.Text = this.propUnt.Items[1].ToString();
            this.propUnt.Enabled = enableFlag;
            this.tempUnt.Enabled = enableFlag;

            this.logBasis.Text = "";
            this.logBasis.Text = TdmUtils.getLogBasisUnit(((TDMAccess.TempDepCompData)compData).LOGBASIS);

            // Depending on the equation number, this may restrict the log-basis and
            // coefficient-count controls, and it has to run before numCoefDisp is clamped below.
            HandleLogBasisMaxCoeffConstraints(((TDMAccess.TempDepCompData)compData).EQNNUM,enableFlag);

            // The stored count is clamped into the spinner's range. A count of 12 against a
            // maximum of 10 shows 10, and a count of 0 below a minimum of 1 shows 1.
            if ((this.numCoefDisp.Minimum <= no) && (this.numCoefDisp.Maximum >= no))
                this.numCoefDisp.Value = new decimal(no);
            else if (this.numCoefDisp.Minimum > no)
                this.numCoefDisp.Value = this.numCoefDisp.Minimum;
            else
                this.numCoefDisp.Value = this.numCoefDisp.Maximum;
            
            // With no coefficients on correlation 3 or 4, the exponent field is blanked so that it
            // does not keep a reciprocal from an earlier component.
            if (no > 0)
            {
                this.numCoefDisp.Enabled = enableFlag;
            }
            else if (Convert.ToInt32(cor) == 4 || Convert.ToInt32(cor) == 3)
            {
                this.expFactor.Validated -= new System.EventHandler(this.expFactor_TextChanged);
                this.expFactor.Text = "";
            
                this.expFactor.Validated += new System.EventHandler(this.expFactor_TextChanged);
            }
            // All ten coefficient editors are reset on every load, so boxes beyond the stored
            // count never show values from a previous component or property.
            for (int i = 0; i < 10; i++)
            {
                // Only the first no editors take stored values. An index at or above the spinner
                // maximum is zeroed and locked instead of being filled.
                if (i < no)
                {
                    tempDepCoeffs[i].setReadOnly(!enableFlag);
                    tempDepCoeffs[i].disableUnit();

                    this.tempDepCoeffs[i].c1NumericEdit1.TextChanged -= new System.EventHandler(this.tDep_TextChanged);
                    // The count's own handler is detached around each assignment for the same
                    // reason as the temperature fields.
                    if ((decimal)i < this.numCoefDisp.Maximum)
                        this.tempDepCoeffs[i].VALUE = ((TDMAccess.TempDepCompData)compData)[i];
                    else
                    {
                        this.tempDepCoeffs[i].VALUE = 0;
                        tempDepCoeffs[i].setReadOnly(true);
                    }

                    this.tempDepCoeffs[i].c1NumericEdit1.TextChanged += this.tDep_TextChanged;

                }
                else
                {
                    // Unused editors are set to 0 and made read-only.
                    this.tempDepCoeffs[i].c1NumericEdit1.TextChanged -= new System.EventHandler(this.tDep_TextChanged);
                    this.tempDepCoeffs[i].VALUE = 0;
                    this.tempDepCoeffs[i].c1NumericEdit1.TextChanged += new System.EventHandler(this.tDep_TextChanged);
                    this.tempDepCoeffs[i].setReadOnly(true);
                }

            }


            // The data reads are done at this point. The final release that matches the library
            // actually opened happens after validation.
            lmDataAccess.releaseLib();

            this.corrNo.Enabled = enableFlag;
            this.propUnt.Enabled = enableFlag;
            this.tempUnt.Enabled = enableFlag;
            this.numCoefDisp.Enabled = enableFlag;
            this.minTVal.Enabled = enableFlag;
            this.maxTVal.Enabled = enableFlag;
            this.numCoefDisp.Enabled = enableFlag;
            this.expFactor.Enabled = enableFlag;

            // The chosen property's radio button is coloured from the values just loaded. This
            // only happens when the sender is a RadioButton.
            validateTdeps(sender);


            //restore default
            if (bRestoreDefBtn)
            {
                if (lmDataAccess != null)
                    lmDataAccess.releaseMasterLib();
            }
            else
                lmDataAccess.releaseLib();

            // Focus goes back to the component list.
            listView1.Select();

            this.EnablePlotEstimateCommands();

        }
        catch (Exception e)
        {
            // Any failure is written to the console and the opened library is still released, so
            // the next call can open it again.
            Console.WriteLine(e.Message);
            if (lmDataAccess != null)
            {
                if (bRestoreDefBtn)
                    lmDataAccess.releaseMasterLib();
                else
                    lmDataAccess.releaseLib();
            }
        }
        }

    /// <summary>
    /// Loads each temperature-dependent property in turn for the selected component, so that every
    /// required or already-flagged radio button is recoloured. Afterwards the property that was
    /// displayed is loaded again, which leaves the editors as they were.
    /// </summary>
    public void checkRequiredTdepProps()
    {
        // validateTDepTab changes tempDepCorr for each property, so the original index is saved
        // first.
        int saveTempDepCorr = this.tempDepCorr;

        
        // The order below only affects which property is loaded last before the restore.
        this.validateTDepTab(latHeatRad,"LatentHeat");
        this.validateTDepTab(surfTenRad,"SurfaceTension");
        this.validateTDepTab(vapPresRad,"VaporPressure");
        this.validateTDepTab(idealEnthRad,"IdealEnthalpy");
        this.validateTDepTab(liquidEnthRad,"LiquidEnthalpy");
        this.validateTDepTab(solidEnthRad,"SolidEnthalpy");
        this.validateTDepTab(liquidDenRad,"LiquidDensity");
        this.validateTDepTab(solidDenRad,"SolidDensity");
        this.validateTDepTab(vaporViscRad,"VaporViscosity");
        this.validateTDepTab(liquidViscRad,"LiquidViscosity");
        this.validateTDepTab(vaporThermRad,"VaporThermal");
        this.validateTDepTab(liquidThermRad,"LiquidThermal");

        // The saved index is reloaded only if it is a valid position in tDepProps. The -1 "nothing
        // picked yet" state is therefore just restored and not loaded.
        this.tempDepCorr = saveTempDepCorr;
        if (saveTempDepCorr >= 0 && saveTempDepCorr < this.tDepProps.Length)
            this.componentTempDepProps(this.tDepProps[saveTempDepCorr]);

    }
    /// <summary>
    /// Reloads one property only if it is required or additional, or if its button is already not
    /// black. The last case lets a stale red mark be cleared once the data has been completed.
    /// </summary>
    private void validateTDepTab(RadioButton aBut, string propStr)
    {
        // The key strings must match those returned by mapRadToKey for the same button.
        if ((TDMAccess.RequiredProperties.isRequired(propStr) || TDMAccess.RequiredProperties.isAdditional(propStr))
            || aBut.ForeColor != Color.Black)
        {
            // tempDepCorr must be set before the load, because componentTempDepProps uses it to
            // pick which property to read.
            this.setSenderCorr(aBut);
            this.componentTempDepProps(aBut);
        }
    }
    /// <summary>
    /// Maps a property radio button to the key string used by RequiredProperties. Any other button
    /// returns a single space.
    /// </summary>
    private string mapRadToKey(RadioButton butn)
    {
        //Required List
        if (butn.Equals(latHeatRad)) return "LatentHeat";
        if (butn.Equals(surfTenRad)) return "SurfaceTension";
        if (butn.Equals(vapPresRad)) return "VaporPressure";
        if (butn.Equals(idealEnthRad)) return "IdealEnthalpy";
        if (butn.Equals(liquidEnthRad)) return "LiquidEnthalpy";
        if (butn.Equals(solidEnthRad)) return "SolidEnthalpy";
        if (butn.Equals(liquidDenRad)) return "LiquidDensity";
        if (butn.Equals(solidDenRad)) return "SolidDensity";
        if (butn.Equals(vaporViscRad)) return "VaporViscosity";
        if (butn.Equals(liquidViscRad)) return "LiquidViscosity";
        if (butn.Equals(vaporThermRad)) return "VaporThermal";
        if (butn.Equals(liquidThermRad)) return "LiquidThermal";
        else return " ";

    }
   
    /// <summary>
    /// Sets tempDepCorr to the position of the sender in tDepProps. If the sender is not in the
    /// array, tempDepCorr is left unchanged.
    /// </summary>
    private void setSenderCorr(object sender)
    {
        // The comparison is by reference, so only the exact control instances in tDepProps match.
        for (int i = 0; i < this.tDepProps.Length; i++)
        {
            if (sender == this.tDepProps[i])
                this.tempDepCorr = i;
        }
    }

    /// <summary>
    /// Colours a property radio button red when its property is required or additional and the
    /// loaded data lacks a coefficient count, correlation or temperature limits. It also sets an
    /// error-provider message on each control that is missing a value.
    /// </summary>
    private void validateTdeps(object sender)
    {
        // Button senders, such as Restore Default, and list senders are ignored, because only a
        // RadioButton maps to a property key.
        if (sender.GetType() != typeof(RadioButton))
            return;

        RadioButton btn = (RadioButton)sender;

        // remove styling:
        btn.ForeColor = System.Drawing.Color.Black; // overriden below

        // Properties that are neither required nor additional stay black, whatever their values.
        bool styleme = false;
        string propStr = mapRadToKey(btn);
        Color errorColor = System.Drawing.Color.Red;


        if (TDMAccess.RequiredProperties.isRequired(propStr))
        {
            styleme = true;
        }
        else if (TDMAccess.RequiredProperties.isAdditional(propStr))
        {
            styleme = true;
            errorColor = System.Drawing.Color.Red;
        }

        // Clear errors in case there are any left over.
        errorProvider1.SetError(this.numCoefDisp, "");
        // All four error markers are cleared first, so a property that now passes shows no
        // leftover warnings.
        errorProvider1.SetError(this.corrNo, "");
        errorProvider1.SetError(this.maxTVal, "");
        errorProvider1.SetError(this.minTVal, "");

        if (styleme)
        {
            // numTempDepCoeffs is the stored count before any exponent coefficient is removed.
            if (this.numTempDepCoeffs == 0)
            {
                SetError(this.numCoefDisp, "Number of Coefficients is Required", false);
                btn.ForeColor = errorColor;
            }
            if (this.corrNo.Text == "None")
            {
                SetError(this.corrNo, "Correlation Number is Required", false);
                btn.ForeColor = errorColor;
            }
            // A temperature of 0 counts as missing. Absent stored values were turned into 0 during
            // loading.
            if (this.minTVal.VALUE.ToString() == "0")
            {
                SetError(this.minTVal, "Minimum Temperature is Required",true);
                btn.ForeColor = errorColor;
            }
            if (this.maxTVal.VALUE.ToString() == "0")
            {
                SetError(this.maxTVal, "Maximum Temperature is Required",true);
                btn.ForeColor = errorColor;
            }
        }
    }
    /// <summary>
    /// Refreshes what is shown for the checked components. On the Quick tab of kijTab it applies
    /// the unit slate. Otherwise it replays a check event for the first checked item so that the
    /// current tab redraws.
    /// </summary>
    public void updateCheckedItemsData()
    {
        // The Quick tab is picked by its caption prefix, and only while kijTab is visible.
        if (kijTab.Visible && kijTab.SelectedTab.Text.StartsWith("Quick"))
        {
            quickAddBinary1.applyUOMSlate();
        }
        else
        {
            if (listView1.CheckedItems.Count >= 1)
            {
                // The event says the item goes from unchecked to checked. Because the component is
                // already in namesOnlyCheckedList, it is not added twice, and only the redraw path
                // has an effect.
                ItemCheckEventArgs ex = new ItemCheckEventArgs(listView1.CheckedIndices[0], CheckState.Checked, CheckState.Unchecked);
                listView1_ItemCheck(this, ex);
            }

        }
    }


    // this handles checking of components
    private void listView1_ItemCheck(object sender, ItemCheckEventArgs e)
    {
        // isItemCheckHandled guards against re-entry. Setting Checked on items inside this method
        // raises ItemCheck again, and those nested calls return at once. Items drawn with
        // strikeout are unavailable and are ignored.
        if (this.isItemCheckHandled == true) return;
        if (listView1.Items[e.Index].Font.Strikeout) return;//unavailable
        int j = 0; // used for names only handling.
        // The flag is set only after both early returns, so they leave it cleared.
        this.isItemCheckHandled = true;
        try
        {
            // this is our flag for not reclicking
            // appears for duplicate componnents
            if ((String)listView1.Items[e.Index].Tag != "Checked")
            {
                // The "Checked" tag marks an item whose change is being handled. A second event
                // for the same item skips the list updates but still redraws the tab.
                listView1.Items[e.Index].Tag = "Checked";
                ListViewItem lvi = listView1.Items[e.Index];

                // e.NewValue holds the state the item is about to take, because ItemCheck fires
                // before the change.
                if (e.NewValue == CheckState.Checked)
                {
                    lvi.Checked = true;
                    // compRefList runs parallel to the list items. Every position whose entry
                    // equals this item's text is checked too, so a component listed more than once
                    // toggles together.
                    j = compRefList.IndexOf(lvi.Text.ToString(), j);
                    while (j != -1)
                    {
                        listView1.Items[j].Checked = true;
                        j = compRefList.IndexOf(lvi.Text.ToString(), j + 1);
                    }

                    //used to track multiple lists
                    if (namesOnlyCheckedList.IndexOf(lvi.Text.ToString()) == -1)
                    {
                        // The four checked lists are parallel and are appended together, so one
                        // index refers to the same component in each. Other code relies on that
                        // order.
                        checkedComps.Add(lvi);
                        namesOnlyCheckedList.Add(lvi.Text.ToString());
                        componentCheckedType.Add(libRefTypeList[e.Index].ToString());
                        systemIdChecked.Add(compIdRefList[e.Index].ToString());

                    }
                }
                else
                {

                    lvi.Checked = false;
                    j = compRefList.IndexOf(lvi.Text.ToString(), j);
                    while (j != -1)
                    {
                        listView1.Items[j].Checked = false;
                        j = compRefList.IndexOf(lvi.Text.ToString(), j + 1);
                    }

                    // now remove names and content from list..checkedComps
                    j = namesOnlyCheckedList.IndexOf(lvi.Text.ToString());
                    // Removing at the same index from all four lists keeps them aligned. A name
                    // that is not present leaves them untouched.
                    if (j > -1)
                    {

                        checkedComps.RemoveAt(j);
                        namesOnlyCheckedList.RemoveAt(j);
                        componentCheckedType.RemoveAt(j);
                        systemIdChecked.RemoveAt(j);
                    }
                }
            } // already handled other component.  reset flag
            // These early returns clear the re-entry flag and the item's "Checked" tag.
            if (libraryNode.IsDipprFile)
            {
                // DIPPR libraries stop here after the lists are updated, with no redraw.
                listView1.Items[e.Index].Tag = "";
                this.isItemCheckHandled = false;
                return;
            }
            // Access level 2 with no password only redraws on the Basic tab. On any other tab the
            // method stops after the lists are updated.
            if ((libraryNode.UserAccess == 2) && (libraryNode.Password.Length == 0) && (!currentTab.Equals("Basic")))
            {
                listView1.Items[e.Index].Tag = "";
                this.isItemCheckHandled = false;
                return;
            }
        }


        catch (Exception ele)
        {
                 Console.WriteLine(ele.Message);
        }

        // UNIFAC
        if (PURECOMPTAG.Equals("STRUCT"))
        {

            // Group-contribution structure data is drawn by the UNIFAC control from the updated
            // checked lists.
            TDMAccess.LMDataAccess lmDataAccess = TDMAccess.LMDataAccess.instance();
            if (lmDataAccess == null)
            {
                lmDataAccess = OpenLib();
            }

            unifacUserCtl.DisplayData(this.Tag.ToString(), checkedComps, componentCheckedType, systemIdChecked, PURECOMPTAG.ToString(), 
                LISTTAG.ToString(),Convert.ToInt32(WRITEACCESSTAG) != 0);

        }
        else if (binaryDataBut.Checked)  // binary overrides all.
        {

            // When binary data is selected, the binary views are refreshed instead of
            // pure-component ones.
            if (currentTab == "Data")
            {
                this.kijTab_SelectedIndexChanged(kijTab, e);
            }
            else if (currentTab == "Summary")
                displayBinarySummaryData();

        }
        else if (libRefTypeList[e.Index].Equals("LOCAL"))
        {

            EventArgs blah;

            // Local components redraw through the handler of the current tab.
            switch (currentTab)
            {
                case "Fixed":
                    {
                        blah = new System.EventArgs();
                        // lastSender is the control that last opened the Fixed tab view, and it is
                        // replayed with its own handler type.
                        if (lastSender.GetType() == typeof(RadioButton))
                            pureCompTab_CheckedChanged(lastSender, blah);
                        else
                            fixedPropBut_Click(lastSender, blah);
                        break;
                    }
                case "Basic":
                    pureCompTab_SelectedIndexChanged(listView1, e);
                    break;
                case "Other":
                    // The Other tab is drawn straight from OtherPropCompData.
                    object otherData = new TDMAccess.OtherPropCompData();
                    Type otherDataType = typeof(TDMAccess.OtherPropCompData);
                    handleFixedProps(PureComponentData.PureCompDataType.OTHER, otherData, otherDataType);
                    break;
                case "TempDep":
                    pureCompTab_SelectedIndexChanged(listView1, e);

                    break;

                case "UNIFAC":
                    pureCompTab_SelectedIndexChanged(listView1, e);

                    break;
                default:
                    break;

            }
        }
        else if ((PURECOMPTAG.ToString().IndexOf("PURECOMP") == -1) && (!binaryDataBut.Visible))
        {
            // Library data that is not pure-component, with the binary button hidden, only redraws
            // the Basic tab.
            switch (currentTab)
            {
                case "Basic":
                    displayBasicProps();
                    break;
            }

        }
            // The tag and re-entry flag are reset here, so later clicks on this item are handled
            // normally.
            listView1.Items[e.Index].Tag = "";
        this.isItemCheckHandled = false;
        guiHandleAfterDataLoad();

    }

    /// <summary>
    /// Fills the grid or the fixed-property view for the data set named by PURECOMPTAG for all
    /// checked components. COSTALD, ALPHA and RACKETT use their own data types. Tags starting with
    /// "PURECOMP" or "PURE COMP" use basic data, and every other tag is shown as binary data in
    /// gridx.
    /// </summary>
    private void displayBasicProps()
    {
        if (PURECOMPTAG == null || libraryNode == null) return;
        // Access level 2 with an empty password marks the library as protected.
        bool protectCellFlag = (libraryNode != null) && (libraryNode.UserAccess == 2) && (libraryNode.Password.Length == 0);
        bool isPureComponentUnFixProps = PURECOMPTAG.ToString().IndexOf("PURECOMP") != -1;
        // Protected libraries show only pure-component data, and their last grid columns are
        // masked in the finally block.
        if (protectCellFlag && !isPureComponentUnFixProps) return;
        try
        {
            this.bwrspureuomnotesLabel.Visible = false;

            if (PURECOMPTAG.ToString() == "COSTALD")
            {
                object compData = new TDMAccess.CostaldCompData();
                Type compDataType = typeof(TDMAccess.CostaldCompData);
                handleFixedProps(PureComponentData.PureCompDataType.COSTALD, compData, compDataType);
            }
            else if (PURECOMPTAG.ToString() == "ALPHA")
            {
                object compData = new TDMAccess.AlphaCompData();
                Type compDataType = typeof(TDMAccess.AlphaCompData);
                handleFixedProps(PureComponentData.PureCompDataType.ALPHA, compData, compDataType);
            }
            else if (PURECOMPTAG.ToString() == "RACKETT")
            {
                object compData = new TDMAccess.RackettCompData();
                Type compDataType = typeof(TDMAccess.RackettCompData);
                handleFixedProps(PureComponentData.PureCompDataType.RACKETT, compData, compDataType);
            }
            else if (!PURECOMPTAG.ToString().Equals("COSTALD") &&
                !PURECOMPTAG.ToString().Equals("ALPHA") &&
                !PURECOMPTAG.ToString().Equals("RACKETT") &&
                !PURECOMPTAG.ToString().StartsWith("PURECOMP") &&
                !PURECOMPTAG.ToString().StartsWith("PURE COMP"))           // binary
            {
                // gridx points at gridBasic only on the Basic tab. On other tabs it keeps its
                // previous grid.
                if (currentTab == "Basic") gridx = gridBasic;

                if (gridx.Tag == null)
                    gridx.Tag = new ArrayList();

                string[] iDs = new string[checkedComps.Count];

                for (int i = 0; i < checkedComps.Count; i++)
                {
                    iDs[i] = ((ListViewItem)checkedComps[i]).SubItems[1].Text; // have to use system id.
                }
                // PENELOUX takes two rows per component, so 3 components give 3 + 2 = 5 rows, plus
                // 3 more, for 8 in all.
                bool hasAnExtraCol = PURECOMPTAG.ToString().ToUpper().Equals("PENELOUX");

                // Rows 0 and 1 are header rows, and component rows start at index 2.
                gridx.Rows.Count = checkedComps.Count + 2;
                if (hasAnExtraCol)
                    gridx.Rows.Count += checkedComps.Count;

                // With no components checked, the grid is emptied to zero columns.
                if (checkedComps.Count > 0)
                    gridx.Cols.Count = 2;
                else
                {
                    gridx.Cols.Count = 0;
                }
                // The style helper attaches each component's id to its row through cell tag data.
                C1FlexGridCellStyle cs = new C1FlexGridCellStyle(gridx);


                // weird system id/names only code..copied from original.
                for (
                    int i = 2, j = 0;
                    i < gridx.Rows.Count;
                    i++, j++
                    )
                {
                    string theName = ((ListViewItem)this.checkedComps[j]).SubItems[1].Text;
                    // Library components are looked up by system id, and local ones by their name
                    // in SubItems[1].
                    if (!this.componentCheckedType[j].Equals("LOCAL"))
                    {
                        iDs[j] = this.systemIdChecked[j].ToString();
                    }
                    else
                        iDs[j] = theName;

                    string rowTitle = ((ListViewItem)this.checkedComps[j]).Text;
                    gridx[i, 0] = rowTitle;

                    cs.setTagData(i, 0, iDs[j]);
                    // For PENELOUX the second row of a component carries the same id, and i skips
                    // over it.
                    if (hasAnExtraCol)
                    {
                        cs.setTagData(i + 1, 0, iDs[j]);
                        i++;
                    }
                }

                
                // The library is opened only after the rows are laid out. Failing to open it shows
                // a message and leaves the grid without data.
                TDMAccess.LMDataAccess lmDataAccess = TDMAccess.LMDataAccess.instance();
                if (lmDataAccess == null)
                    lmDataAccess = OpenLib();

                if (lmDataAccess == null)
                {
                    MessageBox.Show("Unable to open Lib");
                    return;
                }


                object dataInfo;

                // Controls hosted in earlier grid cells are disposed and the list cleared before
                // displayBinaryGrid adds new ones.
                foreach (HostedControl ctl in hc)
                {
                    ctl._ctl.Dispose();
                }
                hc.Clear();

                // With no components, the data fetch and display are skipped, but the library is
                // still released.
                if(iDs.Length !=0)
                {
                    // The first id is passed separately from the full id array.
                    lmDataAccess.getBinaryData(listView1.Tag.ToString(), PURECOMPTAG.ToString(), (string)iDs[0], iDs, out dataInfo);
                BinaryBankUtil.displayBinaryGrid(lmDataAccess, gridx, 
                   PURECOMPTAG.ToString(), dataInfo,
                    cs, hc, proTip,
                    new AxPVUOMLib._DPVUOMEvents_UnitChangedEventHandler(
                       l_uom_UnitChanged), Convert.ToInt32(WRITEACCESSTAG) != 0
                    , LISTTAG.ToString());
                }
                lmDataAccess.releaseLib();


                this.Cursor = Cursors.Default;

                listView1.Select();
                gridx.AutoSizeCols(20);
                gridx.AutoResize = true;

                // The header cell and the frozen first row and column are applied only when the
                // grid has cells.
                if (gridx.Cols.Count > 0 && gridx.Rows.Count > 0)
                {
                    gridx.Cols[0].AllowResizing = true;
                    gridx[0, 0] = "Component";

                    gridx.Cols.Frozen = 1;
                    gridx.Rows.Frozen = 1;
                }
                updateGridCustomControl();
            }
            else
            {
                // Tags that start with "PURECOMP" or "PURE COMP" show basic pure-component data.
                object compData = new TDMAccess.BasicCompData();

                Type compDataType = typeof(TDMAccess.BasicCompData);
                handleFixedProps(PureComponentData.PureCompDataType.BASIC, compData, compDataType);
               
            }


            // binary and pure data handled together.
            if (PURECOMPTAG.ToString().Equals("BWRSPURE"))

                this.bwrspureuomnotesLabel.Visible = true;
        }
        catch (Exception e)
        {
            // Errors are only logged, and the finally block still runs.
            Console.WriteLine(e.Message);
        }
        finally
        {
            // For a protected library showing pure-component data, the last three columns of every
            // component row read "Protected".
            if (protectCellFlag && isPureComponentUnFixProps)
            {
                int rows = gridx.Rows.Count;
                int cols = gridx.Cols.Count;

                // Rows 0 and 1 are headers, so masking starts at row 2.
                if (rows > 2)
                {
                    for (int row = 2; row < rows; row++)
                    {
                        this.gridx[row, (cols - 3)] = "Protected";
                        this.gridx[row, (cols - 2)] = "Protected";
                        this.gridx[row, (cols - 1)] = "Protected";
                    }
                }
            }

        }
    }

    #region event handlers


    /// <summary>
    /// Plot and add-plot both go through handlePlotDisplay with their own sender.
    /// </summary>
    public void plotBut_Click(object sender, System.EventArgs e)
    {
        handlePlotDisplay(sender, e);
    }

    /// <summary>
    /// The same handler is used, and the sender tells the two buttons apart.
    /// </summary>
    private void addPlotBut_Click(object sender, System.EventArgs e)
    {
        handlePlotDisplay(sender, e);

    }

    #endregion
}
}
