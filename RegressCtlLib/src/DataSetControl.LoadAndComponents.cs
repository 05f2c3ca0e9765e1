/*
 * Fills the data-set setup form from the current data-set object and handles removing selected
 * components. loadData sets isProgrammatic while it loads the case components, the selected
 * components, the data type, the chosen variables, the isobaric and isothermal values and the
 * property basis, then switches to the setup tab and rechecks its status. The component context
 * menu and the remove button both lead into the OK handler. Dispose releases the hosted unit
 * controls in both lists before the usual component cleanup.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Forms;
using TDMAccess;
using TDMRemBelbeno;
using TDMCtlLib;
using AxPVUOMLib;
using P2DotNet;

namespace RegressCtlLib
{
    public partial class DataSetControl : System.Windows.Forms.UserControl
    {
        public void loadData()
        {
            // Stays true until all controls are loaded and is reset before the tab switch and
            // status check at the end.
            this.isProgrammatic = true;
            setCaseComps();
            setDataSetSelectedComps();

            (dataTypeVarsView_Select1 as ListView).Items.Clear();
            
            if (this.dataSetObj != null && this.dataSetObj.dataVariableList != null)
            {
                this.cmbDataType.Text = this.GetDataTypeDisplayName(this.dataSetObj.dataType);
                // Called directly with null sender and args, so the handler must not depend on
                // either.
                this.cmbDataType_SelectedIndexChanged(null, null);
                var dataVarInfo = this.rgUtilObj.getDataVarInfo(this.dataSetObj.dataVariableList);
                // The loop runs to dataVarInfo.Count but reads dataVariableList at the same index,
                // so the two lists must line up entry for entry.
                for (int i = 0; i < dataVarInfo.Count; i++)
                {
                    (dataTypeVarsView_Select1 as ListView).Items.Add(this.rgUtilObj.GetVarDescFromName(
                        this.dataSetObj.dataVariableList[i].ToString()));
                    (dataTypeVarsView_Select1 as ListView).Items[i].Tag = dataVarInfo[i];


                    ListViewItem lvi1 = null;
                    // Takes each chosen variable out of the available list by matching its display
                    // text; break stops after the first match, so only one of two same-named items
                    // is removed.
                    for (int j = 0; j < (dataTypeVarsView_Available1 as ListView).Items.Count; j ++)
                    {
                        lvi1 = (dataTypeVarsView_Available1 as ListView).Items[j];
                        if (lvi1.Text.Equals(this.rgUtilObj.GetVarDescFromName(this.dataSetObj.dataVariableList[i].ToString())))
                        {
                            (dataTypeVarsView_Available1 as ListView).Items.RemoveAt(j);
                            break;
                        }
                    }
                }
            }
            else
            {
                this.cmbDataType.Text = this.cmbDataType.Items[0].ToString();
            }
            string from;
            string to;
            // isoCond 3 and 2 check the isobaric box; 3 and 1 check the isothermal box; -1, 0 and
            // 4 clear both; with 2 or 1 the other field is reset to its default unit and empty
            // text.
            if (this.dataSetObj.isoCond == 3 || this.dataSetObj.isoCond == 2)
            {
                // The unit control's Tag holds an object array whose first two entries become the
                // from and to arguments for the conversion.
                from = (((object[])(axPVUOMPres.Tag))[0]).ToString();
                to = (((object[])(axPVUOMPres.Tag))[1]).ToString();
                this.chkBoxIsobaric.Checked = true;

                // -1.5e+35 is the marker for no value: the field's Tag is set to that marker and
                // its text is left empty instead of being converted.
                if (this.dataSetObj.isoPData.val != -1.5e+35)
                {
                    this.tbPres.Tag = (double)this.dataSetObj.isoPData.val;
                    this.tbPres.Text = UOMServ._instance.convert((double)(this.tbPres.Tag), from, to, this.dataSetObj.isoPData.uom).ToString();
                }
                else
                {
                    this.tbPres.Tag = -1.5e+35;
                    this.tbPres.Text = "";
                }
                axPVUOMPres.Unit = this.dataSetObj.isoPData.uom;
                if (this.dataSetObj.isoCond == 2)
                {
                    this.chkBoxIsothermal.Checked = false;
                    this.tbTemp.Tag = -1.5e+35;
                    // Default units come from CustomUomSlate under the keys "temp" and "pres".
                    axPVUOMTemp.Unit = CustomUomSlate.instance().getDefaultUomValue("temp");
                    this.tbTemp.Text = "";
                }
            }
            if (this.dataSetObj.isoCond == 3 || this.dataSetObj.isoCond == 1)
            {
                this.chkBoxIsothermal.Checked = true;
                from = (((object[])(axPVUOMTemp.Tag))[0]).ToString();
                to = (((object[])(axPVUOMTemp.Tag))[1]).ToString();

                if (this.dataSetObj.isoTData.val != -1.5e+35)
                {
                    this.tbTemp.Tag = this.dataSetObj.isoTData.val;
                    this.tbTemp.Text = UOMServ._instance.convert((double)(this.tbTemp.Tag), from , to, this.dataSetObj.isoTData.uom).ToString();
                }
                else
                {
                    this.tbTemp.Tag = -1.5e+35;
                    this.tbTemp.Text = "";
                }
                axPVUOMTemp.Unit = this.dataSetObj.isoTData.uom;
                if (this.dataSetObj.isoCond == 1)
                {
                    this.chkBoxIsobaric.Checked = false;
                    this.tbPres.Tag = -1.5e+35;
                    axPVUOMPres.Unit = CustomUomSlate.instance().getDefaultUomValue("pres");
                    this.tbPres.Text = "";
                }
            }
            if (this.dataSetObj.isoCond == -1 || this.dataSetObj.isoCond == 0 || this.dataSetObj.isoCond == 4)
            {
                this.chkBoxIsobaric.Checked = false;
                this.chkBoxIsothermal.Checked = false;
                axPVUOMPres.Unit = CustomUomSlate.instance().getDefaultUomValue("pres");
                axPVUOMTemp.Unit = CustomUomSlate.instance().getDefaultUomValue("temp");
                this.tbTemp.Tag = -1.5e+35;
                this.tbPres.Tag = -1.5e+35;
                this.tbTemp.Text = "";
                this.tbPres.Text = "";
            }
            handlePropertyBasisGroupView();
            // Exactly one basis radio button is checked: mole when propMoleBasis is true,
            // otherwise mass.
            if (dataSetObj.propMoleBasis)
                this.rdMoleBasis.Checked = true;
            else
                this.rdMassBasis.Checked = true;
            this.isProgrammatic = false;
            dataSetUpTabPage.BringToFront();
            dataSetTabControl.SelectedTab = dataSetUpTabPage;
            checkDataSetUpStatus();
        }
        
        private void setCaseComps()
        {
            // The list view is emptied even when the server returns null, so components from a
            // previous case never stay behind.
            System.Collections.ArrayList comps = rgServer.getComponents(this.dataSetObj.caseId);
            // Cleared before the null check, so a missing list leaves no components from the
            // previous case.
            caseCompsView.Items.Clear(); // added clear to prevent duplicates from mult regress
            if (comps != null)
            {
                foreach (object obj in comps)
                    caseCompsView.Items.Add(new ListViewItem(obj.ToString()));
            }
        }

        public void setDataSetSelectedComps()
        {
            // When dataSetObj is null the description, reference fields and selected components
            // are left as they were.
            if (this.dataSetObj != null)
            {
                this.description.Text = this.dataSetObj.description;
                this.litReference.Text = this.dataSetObj.litRef;
                this.fileReference.Text = this.dataSetObj.fileRef;
                dataSetCompsView.Items.Clear();
                foreach (object obj in this.dataSetObj.compsSelected)
                {
                    dataSetCompsView.Items.Add(new ListViewItem(obj.ToString()));
                }
            }
        }
        private void compSelect_CtxMenu_Popup(Object sender, EventArgs e)
        {
            // Every context menu entry is enabled only when at least one component is selected.
            bool flag = this.dataSetCompsView.SelectedItems.Count > 0;
            for (int i = 0; i < dataSetCompsView.ContextMenu.MenuItems.Count; i++)
                dataSetCompsView.ContextMenu.MenuItems[i].Enabled = flag;
        }

        protected void compSelect_CtxMenu_OnClick(Object sender, EventArgs e)
        {
            this.btnRemoveDataSetComp_Click(sender, e);
        }
        private void btnRemoveDataSetComp_Click(object sender, System.EventArgs e)
        {
            if (dataSetCompsView.SelectedItems.Count > 0)
            {
                foreach (ListViewItem lvi in dataSetCompsView.SelectedItems)
                {
                    dataSetCompsView.Items.Remove(lvi);
                }
            }
            // Called even when nothing was selected, with the component list as sender, so the OK
            // handler runs after every remove click.
            btnOkDataSetUp_Click(this.dataSetCompsView, e);
        }

        protected override void Dispose(bool disposing)
        {
            // Each hosted unit control is disposed only when GetOcx returns null; an exception,
            // including a failed cast when _ctl is not an AxPVUOM, is printed and the loop goes on
            // to the next control.
            foreach (HostedControl hc2 in hc)
            {
                try
                {
                    object ocx = (((AxPVUOM)hc2._ctl)).GetOcx();
                    if (ocx == null)
                        (((AxPVUOM)hc2._ctl)).Dispose(); ;
                }
                catch (Exception ey)
                {
                    Console.WriteLine(ey.StackTrace);
                }
            }
            // Both lists are cleared after their loops, so the controls are released on every
            // Dispose call, whatever the value of disposing.
            hc.Clear();

            foreach (HostedControl hc2x in hc1)
            {
                try
                {
                    object ocx = (((AxPVUOM)hc2x._ctl)).GetOcx();
                    if (ocx == null)
                        (((AxPVUOM)hc2x._ctl)).Dispose(); ;
                }
                catch (Exception ey)
                {
                    Console.WriteLine(ey.StackTrace);
                }
            }
            hc1.Clear();


            // Only the designer components container waits for disposing to be true before
            // base.Dispose runs.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }
}
