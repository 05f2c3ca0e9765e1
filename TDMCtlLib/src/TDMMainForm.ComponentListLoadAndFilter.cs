/*
 * Loads a library's components into the three-column list view and keeps that view consistent
 * through column sorts and text filters. The view's rows are built from the parallel arrays
 * compNames, alias and formula (or their family variants). The reference lists compRefList,
 * libRefTypeList and compIdRefList are rebuilt in the same order, so row j and entry j of each
 * list describe the same component. loadList opens the library through the shared LMDataAccess
 * instance, fetches the lists, applies the checked-component and MTG filters, fills the view,
 * releases the library, and adjusts the tabs for write access in its finally block. ColumnClick
 * and the three filter handlers rebuild rows through loadList or processFilter, using the shared
 * flags isColClickOrFilterEvent, isItemCheckHandled and filtUse to decide who re-checks rows.
 * loadBasicData fills the basic-data labels for one checked component.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;

using System.Collections;
using AxPVUOMLib;
using TDMAccess;
using static TDMAppConfigUtil;


namespace TDMCtlLib
{
    public partial class TDMMainForm : System.Windows.Forms.UserControl
    {

        //radio button for component names
        private void radioButton_CheckedChanged(object sender, System.EventArgs e)
        {

            // The group-definition radio selects the GROUPS view and any other state selects GIP,
            // and the checkbox caption follows that choice.
            if (this.groupDefRadio.Checked) {
                this.unifacUserCtl.currentDatView = UNIFACDATATAB_VIEW.GROUPS;
                this.chkComponents.Text="Checked Subgroups Only";
            }
            else {
                this.unifacUserCtl.currentDatView = UNIFACDATATAB_VIEW.GIP;
                this.chkComponents.Text="Checked Main Groups Only";
            }

            // The UNIFAC control takes its bank type, bank name and write flag from the form's
            // tags before it is cleared: a null LISTTAG gives an empty bank name, and a null
            // WRITEACCESSTAG means no write access, while any nonzero integer value grants it.
            this.unifacUserCtl.bankType = PURECOMPTAG.ToString();
            this.unifacUserCtl.bankName = LISTTAG != null ? 
                                                    LISTTAG.ToString(): "";
            
            this.unifacUserCtl.isWriteAccess = WRITEACCESSTAG != null ?
                                            Convert.ToInt32(WRITEACCESSTAG)!=0:false;
            this.unifacUserCtl.clearData();
            
            LMDataAccess _tdmReader = LMDataAccess.instance();
            // The list is reloaded only when a library node is set; otherwise the control is left
            // cleared.
            if(libraryNode!= null)
            this.unifacUserCtl.LoadList();

        }

        /// <summary>
        /// releasing locks on Library
        /// </summary>
        /// 
        public void releaseLib()
        {
            // The lock is released only when both Tag and WRITEACCESSTAG are set and the write tag
            // is not an empty string; any exception raised while reading them is printed and the
            // method returns without releasing.
            try
            {
                if (this.Tag == null || WRITEACCESSTAG == null)
                    return;
                if (WRITEACCESSTAG.ToString() == "")
                    return;
            }
            catch (Exception en)
            {
                Console.WriteLine(en.Message);
                return;
            }

            // The release goes through the shared LMDataAccess instance, the same one loadList and
            // loadBasicData read from.
            LMDataAccess tdmReader = LMDataAccess.instance();
            if(tdmReader!= null)
            tdmReader.releaseLib();

        }


        /// <summary>
        /// Delegates to dataValidn when it is set and does nothing otherwise.
        /// </summary>
        public void releaseMasterLib()
        {

            if(dataValidn!=null)
            dataValidn.releaseMasterLib();

        }


        /// <summary>
        /// loads list using data_access datareader
        /// </summary>
        /// <param name="allAlias"></param>
        /// <param name="fileAc"></param>
        /// <returns></returns>
        ///

        #region load comp list


        public bool loadList(bool allAlias, int fileAc)
        {
            // Created outside the try so that the finally block can still query feature options
            // after an early return or an exception.
            TDMAccess.FileAccess f1_ac = new TDMAccess.FileAccess();
            try
            {
                this.familyNamesCB.Text = "";
                LMDataAccess _tdmReader = null;
                // Held false for the whole load; it is set true again only at the end of a pass
                // that completes without an exception.
                this.isPhaseChangeManual = false;
                ArrayList cmp_nlist;
                this.resetDataOnChangeTabButton();
                // Stored so that ColumnClick can reload with the same value.
                this.currentFileAc = fileAc;
                ArrayList cmp_ialias, cmp_calias;
                int reflib;

                try
                {
                    // Without a library node the method returns false at once, but the finally
                    // block below still runs.
                    if (libraryNode == null) return false;
                    // DIPPR files open no reader, so _tdmReader stays null for them and every
                    // later call on it is guarded by the same DIPPR test.
                    if (!libraryNode.IsDipprFile)
                    {
                        string password = "";
                        int userac = 0;// NO PASSWORD

                        // Starts at 1 and drops to 0 when the library is locked, is a system or
                        // corporate library, or its node reports WinSecurity 0; the phase combo is
                        // enabled only when it stays 1 and a component is selected.
                        int winsecurity = 1; //winsecurity enabled by default
                        if (libraryNode != null)
                        {
                            password = libraryNode.Password;
                            userac = libraryNode.UserAccess;
                        }

                        if ((libraryNode.Locked || libraryNode.IsSystemOrCorpLib) || libraryNode.WinSecurity == 0)
                        {
                            winsecurity = 0;
                        }
                        this.cmbPhase.Enabled = (winsecurity==1) && currentSel!=null;
                        // Opens the file named by Tag with the node's password and access level;
                        // the shared instance must be non-null afterwards, or the code reports it
                        // and throws.
                        LMDataAccess.tryOpenLibFile(this.Tag.ToString(),
                                password, userac, winsecurity);
                        _tdmReader = LMDataAccess.instance();
                        if (_tdmReader == null)
                        {
                            MessageBox.Show("DataAcess NULL");
                            throw new Exception("INSTANCE NULL");
                        }
                    }
                }
                catch (Exception tdme)
                {
                    // Any failure in the open block, including the null-instance throw, shows the
                    // file-in-use message and is rethrown, so the caller gets the exception after
                    // the finally block has run.
                    MessageBox.Show("Cannot open the library file '" + this.Tag.ToString()
                    + "'\n as it is being used by another process.", "File in use",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);

                    throw tdme;
                }


             
                listView1.BeginUpdate();
                // The view and the three reference lists are cleared together because later code
                // looks them up by the same index.
                listView1.Items.Clear();
                this.compRefList.Clear();
                this.libRefTypeList.Clear();
                this.compIdRefList.Clear();
                
                cmp_nlist = new ArrayList();
                cmp_ialias = new ArrayList();
                cmp_calias = new ArrayList();


                // For DIPPR files no reader is opened and the lists stay empty; only the
                // checked-components path can fill them then.
                if (!libraryNode.IsDipprFile)
                {
                    // Called before any fetch below.
                    _tdmReader.setregSysLibFiles();
                   
                    // listView1.Tag and pureCompTab.Tag supply the keys for every fetch. System or
                    // corporate libraries with a PURECOMP table type and a list tag not starting
                    // with "OLI" go through CMPServ. Other system or corporate cases use the
                    // cached lists, and user libraries use getComponents. Each path fills names,
                    // library IDs and formulas as well as the componentType and systemCompId
                    // fields.
                    String libraryPath = listView1.Tag.ToString();
                    String cmpTabType = pureCompTab.Tag.ToString();

                    if (libraryNode.IsSystemOrCorpLib)
                    {
                        if (cmpTabType.StartsWith("PURECOMP") && ! libraryPath.StartsWith("OLI"))
                        {

                            // Only this path receives sort_column, so the column chosen in
                            // ColumnClick reaches the data source here.
                            CMPServ serv = new CMPServ();
                            cmp_nlist
                                    = serv.getCMPComponents(_tdmReader, libraryNode,
                            listView1.Tag.ToString(),
                                 pureCompTab.Tag.ToString(),
                                sort_column, true, out cmp_ialias, out cmp_calias,
                                        out componentType, out systemCompId);
                        }
                        else
                        {
                            cmp_nlist
                                = _tdmReader.getCachedComponents(listView1.Tag.ToString(), listView1.Tag.ToString(),
                         pureCompTab.Tag.ToString(), allAlias, primaryFile, out cmp_ialias, out cmp_calias,
                                out componentType, out systemCompId, out reflib);    
                        }
                    }
                    else
                    {
                        cmp_nlist
                    = _tdmReader.getComponents(listView1.Tag.ToString(), listView1.Tag.ToString(),
             pureCompTab.Tag.ToString(), allAlias, primaryFile, out cmp_ialias, out cmp_calias,
                    out componentType, out systemCompId, out reflib);
                    }

                   
                }
                // When everything is unchecked, the checked-selection lists are emptied and the
                // visible tab is refreshed through its own selection handler. The grid is emptied
                // as well, except on the UNIFAC and TempDep tabs.
                if (isUncheckAll)//if uncheck all the available selection sets also cleared

                {
                    TDMGuiUtil.clearCheckedComponents(ref checkedComps, ref componentCheckedType, ref systemIdChecked, ref namesOnlyCheckedList);

                    if (this.pureCompTab.Visible)
                        this.pureCompTab_SelectedIndexChanged(this.pureCompTab, new System.EventArgs());
                    else if (this.kijTab.Visible)
                        this.kijTab_SelectedIndexChanged(this.kijTab, new System.EventArgs());


                    if (this.currentTab != "UNIFAC" && this.currentTab != "TempDep")
                    {
                        // Each hosted control is disposed before hc is cleared, and
                        // updateGridCustomControl runs on the emptied grid.
                        this.gridx.Controls.Clear();
                        this.gridx.Rows.Count = 0;
                        this.gridx.Cols.Count = 0;
                        foreach (HostedControl v in hc)
                        {
                            v._ctl.Dispose();
                        }
                        this.hc.Clear();
                        updateGridCustomControl();
                    }
                }
                if (chkComponents.Checked)
                {
                    // The lists are passed by ref so that the helper can rewrite them to the
                    // checked set before the MTG filter and the array build below.
                    TDMGuiUtil.getAllCheckedComponents(this.checkedComps, componentCheckedType, systemIdChecked, ref cmp_nlist, ref cmp_ialias, ref cmp_calias, ref componentType, ref systemCompId);
                }
                
              
                //Filtering out the 'MTG' components

 #region mtgfilter
                if (!libraryNode.IsDipprFile)
                {
                   
                    
                    // MTG filtering applies only to user libraries whose auditor holds at least
                    // one MTG entry.
                    if (!libraryNode.IsSystemOrCorpLib && mtgCompAuditor!=null && mtgCompAuditor.MTGUICOMPS.Count>0  )
                    {
                        // In the UR_UR and UR_ER contexts without UNARY, the filtered results are
                        // copied back into the existing lists with Clear and AddRange rather than
                        // by reassignment, so the componentType and systemCompId fields keep
                        // pointing at the same objects.
                        if ((mtgCompAuditor.CONTEXT == MTGUICOMPS.MTG_CONTEXT.UR_UR ||
                             mtgCompAuditor.CONTEXT == MTGUICOMPS.MTG_CONTEXT.UR_ER) &&
                             !mtgCompAuditor.UNARY)
                        {
                            ArrayList f1cmp_nlist = null; ArrayList f1cmp_ialias = null; ArrayList f1cmp_calias = null;
                            ArrayList f1componentType = null; ArrayList f1systemCompId = null;
                            MTGUICOMPS.filetMTGUIBinaries(libraryNode.Path, listView1.Tag.ToString(),
                                                     cmp_nlist, cmp_ialias, cmp_calias, this.componentType, systemCompId,
                                                    out f1cmp_nlist, out f1cmp_ialias, out f1cmp_calias,
                                                    out f1componentType, out f1systemCompId);
                            cmp_nlist.Clear();cmp_ialias.Clear(); cmp_calias.Clear(); this.componentType.Clear(); this.systemCompId.Clear();
                            cmp_nlist.AddRange(f1cmp_nlist); cmp_ialias.AddRange(f1cmp_ialias); cmp_calias.AddRange(f1cmp_calias);
                            this.componentType.AddRange(f1componentType); systemCompId.AddRange(f1systemCompId);
                           

                        }
                        // Because && binds tighter than ||, this branch runs for ER_UR, or for
                        // UR_ER with UNARY. It shows the MTCheck box and filters only while that
                        // box is checked.
                        if (mtgCompAuditor.CONTEXT == MTGUICOMPS.MTG_CONTEXT.ER_UR ||
                             mtgCompAuditor.CONTEXT == MTGUICOMPS.MTG_CONTEXT.UR_ER && mtgCompAuditor.UNARY)
                        {
                            MTCheck.Visible = true;
                            if (MTCheck.Checked)
                            {
                                ArrayList f1cmp_nlist = null;
                                ArrayList f1cmp_ialias = null;
                                ArrayList f1cmp_calias = null;
                                ArrayList f1componentType = null;
                                ArrayList f1systemCompId = null;
                                MTGUICOMPS.filterMTGUIComps(libraryNode.Path, listView1.Tag.ToString(),
                     cmp_nlist, cmp_ialias, cmp_calias, componentType, systemCompId,
                    out f1cmp_nlist, out f1cmp_ialias, out f1cmp_calias,
                    out f1componentType, out f1systemCompId);
                                listView1.Items.Clear();
                                cmp_nlist.Clear(); cmp_ialias.Clear(); cmp_calias.Clear(); this.componentType.Clear(); this.systemCompId.Clear();
                                cmp_nlist.AddRange(f1cmp_nlist); cmp_ialias.AddRange(f1cmp_ialias); cmp_calias.AddRange(f1cmp_calias);
                                this.componentType.AddRange(f1componentType); systemCompId.AddRange(f1systemCompId);
                            }
                        }
                    }

                    
                }
  #endregion             



                // The arrays are sized from the name list, and the alias and formula lists are
                // read at the same indexes, so they must hold at least as many entries.
                this.compNames = new string[cmp_nlist.Count];
                this.alias = new string[cmp_nlist.Count];
                this.formula = new string[cmp_nlist.Count];

                for (int i = 0; i < cmp_nlist.Count; i++)
                {
                    this.compNames[i] = cmp_nlist[i].ToString();
                    this.alias[i] = cmp_ialias[i].ToString();
                    this.formula[i] = cmp_calias[i].ToString();
                }

                this.listView1.View = View.Details;
                // No sorter or sort order is set while items are added, so ListView order matches
                // compRefList order.
                this.listView1.ListViewItemSorter = null;
                this.listView1.Sorting = System.Windows.Forms.SortOrder.None;


                // All rows are built first and added with one AddRange. The reference lists are
                // appended in the same loop, so componentType and systemCompId must each hold at
                // least compNames.Length entries.
                System.Windows.Forms.ListViewItem[] lstItem = new System.Windows.Forms.ListViewItem[this.compNames.Length];
                for (int i = 0; i < this.compNames.Length; i++)
                {
                    string[] elems = new string[] { this.compNames[i], this.alias[i], this.formula[i] };
                    lstItem[i] = new System.Windows.Forms.ListViewItem(elems);

                    compRefList.Add(this.compNames[i]);
                    this.libRefTypeList.Add(this.componentType[i]);
                    this.compIdRefList.Add(this.systemCompId[i]);
                }
                
                listView1.Items.AddRange(lstItem);

                string libFullpath = this.libraryNode.Path;

                // The status text is the library path in square brackets followed by the list tag
                // in angle brackets, with an empty pair when the tag is null.
                this.statusBar1.Panels[0].Text = " [ " + libFullpath + " ]  <" + (this.listView1.Tag == null ? "" : this.listView1.Tag) + ">";
                this.statusBar1.Panels[0].ToolTipText = " [ " + libFullpath + " ]  <" + (this.listView1.Tag == null ? "" : this.listView1.Tag) + ">";

                this.setBorderColorToComponentView();

                // DIPPR files always freeze the tabs. Other libraries unfreeze them and focus the
                // list only when at least one component was loaded, and an empty list freezes
                // them.
                if (libraryNode.IsDipprFile)
                {
                    this.freezeTabs(true);
                }
                else if (this.compNames.Length != 0)
                {
                    this.freezeTabs(false);
                    this.listView1.Select();
                }
                else
                {
                    this.freezeTabs(true);
                }
            

                // On a plain load this re-checks rows for every checked component, since the
                // column-click and filter handlers do their own re-checking. Searching again from
                // j + 1 finds every row with the same name: for compRefList [A, B, A] with A
                // checked, rows 0 and 2 are checked, and the search from 3 returns -1.
                if (!isColClickOrFilterEvent)
                {

                    int j;
                    for (int i = 0; i < this.checkedComps.Count; i++)
                    {
                        j = 0;
                        j = this.compRefList.IndexOf(((ListViewItem)checkedComps[i]).Text.ToString(), j);
                        while (j != -1)
                        {
                            listView1.Items[j].Checked = true;
                            j = this.compRefList.IndexOf(((ListViewItem)checkedComps[i]).Text.ToString(), j + 1);
                        }
                    }

                }



                listView1.EndUpdate();

                cmp_nlist.Clear(); cmp_nlist = null;
                cmp_ialias.Clear(); cmp_ialias = null;
                cmp_calias.Clear(); cmp_calias = null;


                // Each filter box takes the width of the column above it and sits 4 pixels to the
                // right of the previous box.
                compFilt.Width = this.listView1.Columns[0].Width;
                aliasFilt.Width = this.listView1.Columns[1].Width;
                aliasFilt.Left = compFilt.Right + 4;
                formuFilt.Width = this.listView1.Columns[2].Width;
                formuFilt.Left = aliasFilt.Right + 4;

                // The library is released once its data has been read, so the lock is not held
                // while the user works with the list.
                if (_tdmReader != null)
                    _tdmReader.releaseLib();


                this.familyNamesCB.Visible = true;
                this.familyLabel.Visible = true;

                // Name filters and the family combo are shown for non-UNIFAC selections or when
                // the tag is STRUCT; otherwise they are hidden and the two group radios are shown
                // instead.
                if(!this.isUnifacSelection || this.PURECOMPTAG.ToString().Equals("STRUCT")){

                    compFilt.Visible = true;
                    aliasFilt.Visible = true;
                    formuFilt.Visible = true;
                    caseCheck.Visible = true;
                    familyNamesCB.Visible = true;
                    familyLabel.Visible = true;

                    gipRadio.Visible = false;
                    groupDefRadio.Visible = false;

                }
                else
                {
                    compFilt.Visible = false;
                    aliasFilt.Visible = false;
                    formuFilt.Visible = false;
                    caseCheck.Visible = false;
                    familyNamesCB.Visible = false;
                    familyLabel.Visible = false;

                    gipRadio.Visible = true;
                    groupDefRadio.Visible = true;

                }


                // Reached only when no exception occurred; listView1 is enabled on the same path.
                this.isPhaseChangeManual = true;
                listView1.Enabled = true ;

       
            }
            finally {
                
                // This block runs on every exit, including the early return false and a rethrown
                // open failure.
                dataModified = false;
                tDepChanged = false;

                // For non-unary bank types, tabPage6 and tableInput are added to kijTab when
                // WRITEACCESSTAG is a nonzero integer and removed otherwise. The Contains test
                // keeps either one from being added twice.
                if (!dataValidn.IsUnaryBankType
                    (this.PURECOMPTAG.ToString(), LMDataAccess._instance))
                {
                    this.SuspendLayout();
                    Control[] c = new Control[] { this.tabPage6, this.tableInput };
                    bool writeAccess = Convert.ToInt32(WRITEACCESSTAG) != 0;
                    for (int i = 0; i < c.Length; i++)
                    {

                        Control c1 = c[i];
                        if (this.kijTab.Controls.Contains(c1))
                        {
                            if (!writeAccess)
                                this.kijTab.Controls.Remove(c1);
                        }
                        else
                        {
                            if (writeAccess)
                                this.kijTab.Controls.Add(c1);
                        }
                    }

                    // tableInput is also removed, whatever the write access, when the
                    // temperature-dependent KIJ option is not enabled.
                    if (!f1_ac.getInstance().IsOptionEnabled(FeatureOptionInfo.OPT_KIJ_TEMPDEPENDENT))
                        this.kijTab.Controls.Remove(c[1]);



                    this.ResumeLayout(false);
                    this.Refresh();
               }
            }
            // True is returned only after a complete load; open failures propagate as exceptions
            // instead of a false result.
            return true;
        }



        #endregion load comp list
        #region load tdm Default


        /// <summary>
        /// called only at init when components initialized.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        ///

        private void TDMMainForm_Load(object sender, EventArgs e)
        {
            // The name and alias lists must exist before LoadFamilyNames, which clears them.
            this.namesList = new ArrayList();
            this.aliasList = new ArrayList();
            this.formulaList = new ArrayList();

            this.masterNamesList = new ArrayList();
            this.masterAliasList = new ArrayList();
            this.masterFrmulaList = new ArrayList();


            // In design mode neither the service nor the family names are loaded.
            if (!this.DesignMode)
            {
                this.serv = new CMPServ();

                this.LoadFamilyNames();
            }

            // initListView adds the three columns before the click handler is attached; the
            // component tab and data button start disabled until a list is loaded.
            this.initListView();
            this.pureCompTab.Enabled = false;
            this.pureDataBut.Enabled = false;


            listView1.ColumnClick += new ColumnClickEventHandler(this.ColumnClick);
        }



        private void initListView()
        {

            listView1.View = View.Details;


            // The view width is split into quarter shares minus 6, and the name column takes two
            // shares. For a width of 406, width is 406 / 4 - 6 = 95, giving 190 for the name and
            // 95 each for Library ID and Formula.
            int width = listView1.Width / 4 - 6;

            System.Windows.Forms.ColumnHeader colmn
               = new System.Windows.Forms.ColumnHeader();
            colmn.Text = "Component Name";
            colmn.Width = width * 2;
            listView1.Columns.Add(colmn);


            colmn = new System.Windows.Forms.ColumnHeader();
            colmn.Text = "Library ID";
            colmn.Width = width;
            listView1.Columns.Add(colmn);


            colmn = new System.Windows.Forms.ColumnHeader();
            colmn.Text = "Formula";
            colmn.Width = width;
            listView1.Columns.Add(colmn);
            // Descending is the initial order, and ColumnClick falls back to it whenever loadList
            // has reset the order to None.
            this.listView1.Sorting = System.Windows.Forms.SortOrder.Descending;


        }


        /// <summary>
        /// The combo items and the name and alias lists are rebuilt from scratch on each call, so
        /// repeated calls do not append duplicates.
        /// </summary>
        public void LoadFamilyNames()
        {


            //Changing the selection bank combo box while copying a cutom compund to a different bank
            this.familyNamesCB.Items.Clear();
            this.namesList.Clear();
            this.aliasList.Clear();

            // don't load Family names if its a dippr file
            if (this.libraryNode == null
                    || !this.libraryNode.IsDipprFile)
            {

                string fileName;
                string cmpDir;

                TDMInstallInfo config = TDMInstallInfo.GetInstance();
                cmpDir = config.CMPDIRECTORYPATH;



                // The family list comes from Default.mst in the installation's CMP directory.
                fileName = cmpDir + "\\Default.mst";

                // A missing file only shows a warning and leaves the combo empty.
                if (!File.Exists(fileName))
                {
                    string msg = "Family names could not be loaded as " +
                        "\n System could not locate Default.mst";
                    MessageBox.Show(this, msg, "Missing Family Names CMP file",
                              MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    StreamReader strReader = File.OpenText(fileName);
                    try
                    {

                        string line_data = strReader.ReadLine();
                        while (line_data != null)
                        {
                            // Lines are tab-separated and kept only when they have at least two
                            // fields and contain ".cmp" in any letter case. The first field
                            // becomes the family name and the second its alias, so a line
                            // "Acids\tacids.cmp" adds "Acids" and "acids.cmp".
                            string[] data = line_data.Split('\t');
                            if (data.Length > 1 && line_data.ToLower().IndexOf(".cmp") > -1)
                            {
                                this.namesList.Add(data[0]);
                                this.aliasList.Add(data[1]);
                            }
                            line_data = strReader.ReadLine();
                        }

                        // Combo items are added in namesList order, so item i matches namesList[i]
                        // and aliasList[i].
                        for (int i = 0; i < this.namesList.Count; i++)
                            this.familyNamesCB.Items.Add(this.namesList[i].ToString());

                    }
                    catch (Exception e)
                    {
                        // A read error is printed and the combo stays empty, although the lists
                        // may already hold the entries read before the error.
                        Console.WriteLine(e.Message);
                    }
                    finally
                    {
                        if (strReader != null)
                        {
                            strReader.Close();
                        }
                    }
                }
            }
        }



        #endregion load tdm Default



        #region column_sort
        // this is the sampel method for arrow icon
        private void ColumnClick(object o, ColumnClickEventArgs e)
        {
            // With one row or none the click is ignored, except on the Library ID column, which
            // still reloads.
            if (this.listView1.Items.Count <= 1 && e.Column!=(int)LISTVIEWSELECTIONCOLUMNS.LIBID_COL)
                return;

            // The modified flag is read here and written back at the end so that the reload and
            // refiltering leave it unchanged.
            bool currDatamod = this.DATAMODIFIED;

            // Both flags stay true until the end. While the first is set, loadList and
            // processFilter skip their own re-check, which is done once below after sorting.
            isColClickOrFilterEvent = true;
            isItemCheckHandled = true;
            #region store_family_names_selection



            // this has to be stored and retrived because when an argument is passed to the function loadList
            // this drop down selection gets reset
            string txt = this.familyNamesCB.Text;

            #endregion

            // The clicked column picks the sort key that loadList passes to CMPServ; any
            // unexpected column sorts by full name.
            switch (e.Column)
            {
                case (int)LISTVIEWSELECTIONCOLUMNS.FULLNAME_COL:
                    sort_column = "FULLNAME";
                    break;
                case (int)LISTVIEWSELECTIONCOLUMNS.LIBID_COL:
                    sort_column = "ALIAS";
                    break;
                case (int)LISTVIEWSELECTIONCOLUMNS.FORMULA_COL:
                    sort_column = "FORMULA";
                    break;
                default:
                    sort_column = "FULLNAME";
                    break;


            }


            // loadList clears the sort order; a list loaded since the last click starts again
            // from Descending, as initListView sets it.
            SortOrder currSorting = this.listView1.Sorting == SortOrder.None ? SortOrder.Descending : this.listView1.Sorting;
            // A Library ID click reloads with allAlias true, and any other column reloads with
            // false.
            if (e.Column == (int)LISTVIEWSELECTIONCOLUMNS.LIBID_COL)
                this.loadList(true, this.currentFileAc);
            else
                this.loadList(false, this.currentFileAc);


            #region restoring family names dropdown selection
            // The family text saved before the reload is put back, because loadList clears it.
            this.familyNamesCB.Text = txt;

            bool filtProcessed = false;




            // Each non-empty filter box is reapplied over the family arrays when a family is
            // chosen and over the full arrays otherwise. With no filter text but a family chosen,
            // the empty compFilt text matches every entry, since IndexOf of an empty string
            // returns 0, so the whole family is listed.
            if (this.compFilt.Text != "")
            {
                if (this.familyNamesCB.Text != "")
                    this.processFilter(this.compFilt, this.compNamesFam);
                else
                    this.processFilter(this.compFilt, this.compNames);
                filtProcessed = true;

            }
            if (this.aliasFilt.Text != "")
            {
                if (this.familyNamesCB.Text != "")
                    this.processFilter(this.aliasFilt, this.aliasFam);
                else
                    this.processFilter(this.aliasFilt, this.alias);
                filtProcessed = true;
            }

            if (this.formuFilt.Text != "")
            {
                if (this.familyNamesCB.Text != "")
                    this.processFilter(this.formuFilt, this.formulaFam);
                else
                    this.processFilter(this.formuFilt, this.formula);
                filtProcessed = true;

            }
            if (!filtProcessed && this.familyNamesCB.Text != "")
                this.processFilter(this.compFilt, this.compNamesFam);




            #endregion


            // Headers are reset to plain names so that only the clicked column carries an arrow.
            this.listView1.Columns[0].Text = "Component Name";
            this.listView1.Columns[1].Text = "Library ID";
            this.listView1.Columns[2].Text = "Formula";
            // Restores the order captured before loadList set it to None.
            this.listView1.Sorting = currSorting;

            // Clicking the same column again flips the direction, and a different column keeps the
            // current direction.
            if (this.lastSortColumn == e.Column)
            {
                // Reverse the current sort direction for this column.
                if (this.listView1.Sorting == SortOrder.Ascending)
                {
                    this.listView1.Sorting = SortOrder.Descending;
                }
                else
                {
                    this.listView1.Sorting = SortOrder.Ascending;
                }
            }

            // Set the ListViewItemSorter property to a new ListViewItemComparer
            // object. Setting this property immediately sorts the 
            // ListView using the ListViewItemComparer object.
            this.listView1.ListViewItemSorter = new ListViewItemComparer(e.Column,
                                                               this.listView1.Sorting);

          
            // Runs after the comparer has re-sorted the rows.
            updateListViewTaggedData();


            // Descending puts "/\" after the header and Ascending puts "\/", with less padding on
            // the Formula header.
            if (this.listView1.Sorting == SortOrder.Descending)
            {
                //here the /\ gets appended to collumn names to indicate the sort order
                switch (e.Column)
                {
                    case (int)LISTVIEWSELECTIONCOLUMNS.FULLNAME_COL:
                        this.listView1.Columns[e.Column].Text = this.listView1.Columns[0].Text + "        /\\";
                        break;
                    case (int)LISTVIEWSELECTIONCOLUMNS.LIBID_COL:
                        this.listView1.Columns[e.Column].Text = this.listView1.Columns[1].Text + "        /\\";
                        break;
                    case (int)LISTVIEWSELECTIONCOLUMNS.FORMULA_COL:
                        this.listView1.Columns[e.Column].Text = this.listView1.Columns[2].Text + "   /\\";
                        break;
                }
            }
            else
            {
                //here the \/ gets appended to collumn names to indicate the sort order
                switch (e.Column)
                {
                    case (int)LISTVIEWSELECTIONCOLUMNS.FULLNAME_COL:
                        this.listView1.Columns[e.Column].Text = this.listView1.Columns[0].Text + "        \\/";
                        break;
                    case 1:
                        this.listView1.Columns[e.Column].Text = this.listView1.Columns[1].Text + "        \\/";
                        break;
                    case (int)LISTVIEWSELECTIONCOLUMNS.FORMULA_COL:
                        this.listView1.Columns[e.Column].Text = this.listView1.Columns[2].Text + "   \\/";
                        break;
                }
            }


           
            int j;



            // The same duplicate-aware re-check loadList uses, done here once after filtering and
            // sorting.
            for (int i = 0; i < checkedComps.Count; i++)
            {
                j = 0;
                j = this.compRefList.IndexOf(((ListViewItem)checkedComps[i]).Text.ToString(), j);
                while (j != -1)
                {
                    listView1.Items[j].Checked = true;
                    j = this.compRefList.IndexOf(((ListViewItem)checkedComps[i]).Text.ToString(), j + 1);
                }
            }




            // The selection is restored by full name and falls back to the first row; an empty
            // list leaves nothing selected.
            string currSelectedFullName = "";
            if (currentSel != null)
                currSelectedFullName = currentSel.SubItems[(int)LISTVIEWSELECTIONCOLUMNS.FULLNAME_COL].Text;
            compSelectIndex = compRefList.IndexOf(currSelectedFullName);
            if (compSelectIndex != -1)
                listView1.Items[compSelectIndex].Selected = true;
            else
            {
                if (listView1.Items.Count > 0)
                    listView1.Items[0].Selected = true;
            }

            // The column is recorded for the direction toggle on the next click, and the flags and
            // modified state are restored.
            lastSortColumn = e.Column;
            isColClickOrFilterEvent = false;
            isItemCheckHandled = false;
            DATAMODIFIED = currDatamod;
        }
        #endregion columnsort

        private void loadBasicData()
        {
            try
            {
                this.isPhaseChangeManual = false;
                // The selection is looked up among the checked components by the combo text. When
                // none matches, the labels are blanked, the phase defaults to Vapor-Liquid, and
                // the method returns, with the finally block still running.
                currentSel = TDMGuiUtil.getCheckedLVItemForSelectedComp(checkedComps, cmbBasicCompList.Text);

                if (currentSel == null)
                {
                    this.lSID.Text = "";
                    this.lCasNo.Text = "";
                    this.lFormula.Text = "";
                    this.lMolWt.Text = "";
                    this.lNBP.Text = "";
                    this.lNMP.Text = "";
                    this.cmbPhase.Text = "Vapor-Liquid";
                    return;
                }


                System.Windows.Forms.ListViewItem item = currentSel;
                // The library ID in the second column is the key for every data call below.
                string fullName = item.SubItems[0].Text;
                CASNo cas = new CASNo();
                string alias = item.SubItems[1].Text;



                // The phase combo is enabled only when WRITEACCESSTAG converts to exactly 1.
                cmbPhase.Enabled = (Convert.ToInt32(WRITEACCESSTAG) == 1);
                // The shared instance is reused when present, and OpenLib is tried otherwise.
                LMDataAccess _tdmReader = LMDataAccess.instance();
                if (_tdmReader == null)
                    _tdmReader = OpenLib();
                if (_tdmReader == null)
                {
                    MessageBox.Show("Unable to open Lib");
                    return;
                }
                _tdmReader.getCompName(this.primaryFile, "16020200");
                object dataId = new PureComponentData();
                BasicCompData cmpData;

                _tdmReader.getPureComponentData(listView1.Tag.ToString(),
                                            "PURECOMP", 0, alias, out dataId);

                // The out object is cast directly, so data of any other type throws here.
                cmpData = (BasicCompData)dataId;

                lSID.Text = cmpData.zaldelinID.ToString();
                string casnum = CASNo.getCASString(cmpData.CASNO);
                lCasNo.Text = casnum;
                lFormula.Text = cmpData.MOLFORMULA;
                // Molecular weight goes through displayNullDataInCell, while the boiling and
                // melting points go through configureBasicDataLabels with their unit controls.
                lMolWt.Text = this.displayNullDataInCell(cmpData.MW.ToString());

                configureBasicDataLabels(this.lNBP, cmpData.NBP, this.axPVUOM1);
                configureBasicDataLabels(this.lNMP, cmpData.NMP, this.axPVUOM2);

                int i = _tdmReader.getCompPhaseInfo(listView1.Tag.ToString(),
                              "PURECOMP", alias);

                // A null or whitespace-only result shows "n/a".
                _tdmReader.getSmilesData(listView1.Tag.ToString(), "PURECOMP", alias, out dataId);
                if (dataId == null || dataId.ToString().Trim().Length == 0)
                {
                    this.lblSmiles.Text = "n/a";
                }
                else
                    lblSmiles.Text = dataId.ToString();


                // Phase codes 3, 4, 6 and 7 map to the four combo texts; any other code leaves the
                // combo text unchanged.
                switch (i)
                {

                    case 3:
                        cmbPhase.Text = "Vapor-Liquid";
                        break;

                    case 4:
                        cmbPhase.Text = "Solid";
                        break;

                    case 6:
                        cmbPhase.Text = "Liquid-Solid";
                        break;

                    case 7:
                        cmbPhase.Text = "Vapor-Liquid-Solid";
                        break;

                }
                _tdmReader.releaseLib();
            }
            finally
            {
                //check if mtg component is selected
                //changed for #2750 SaveAs Binary fails for ER MTG libs when BasicData tab opened with checked MTG comps
                if (libraryNode != null && libraryNode.UserAccess == 2
                              && libraryNode.Password.Length == 0)
                {
                    // Because this is in the finally block, the masking applies on every path,
                    // including the early return. When the library has UserAccess 2 and an empty
                    // password, these three labels are overwritten after they were filled.
                    lMolWt.Text = "Protected";
                    lNBP.Text = "Protected";
                    lNMP.Text = "Protected";
                }

                // Set back to true on every exit so that later phase changes are handled again.
                this.isPhaseChangeManual = true;
            }
        }



        private void configureBasicDataLabels(Label dataLabel, double internalValue, AxPVUOM UOMControl)
        {
            // The default unit list is searched below for the unit control's class.
            UOMProperty[] uom = CustomUomSlate.instance().DEFAULTDATA;



            // A value whose string form appears in NULLDATALIST is shown as the null marker.
            // Otherwise the label shows it rounded to two places while the Tag keeps the full
            // text, so 373.1234 displays "373.12" with Tag "373.1234".
            if (this.NULLDATALIST.IndexOf(internalValue.ToString()) == -1)
            {
                dataLabel.Text = Math.Round(internalValue, 2).ToString();
                dataLabel.Tag = internalValue.ToString();

                // The unit control's Tag points at its label, and formsLabel_UnitChanged receives
                // the control as sender.
                UOMControl.Tag = dataLabel;
                for (int i = 0; i < uom.Length; i++)
                {
                    // For each default entry whose class matches in any letter case, the handler
                    // is detached while Unit is assigned, invoked once directly, and then
                    // reattached.
                    if (UOMControl.UOMClass.ToLower() == uom[i].propClass.ToLower())
                    {
                        UOMControl.UnitChanged -= new _DPVUOMEvents_UnitChangedEventHandler(this.formsLabel_UnitChanged);
                        UOMControl.Unit = uom[i].Uom;
                        _DPVUOMEvents_UnitChangedEvent evt = new _DPVUOMEvents_UnitChangedEvent(3);
                        this.formsLabel_UnitChanged(UOMControl, evt);
                        UOMControl.UnitChanged += new _DPVUOMEvents_UnitChangedEventHandler(this.formsLabel_UnitChanged);
                    }
                }
            }
            else
            {
                dataLabel.Text = TdmUtils.NULLDATA_STR;
                dataLabel.Tag = TdmUtils.NULLDATA_STR;
            }
        }



        #region filterEvents
        private void compFilt_TextChanged(object sender, EventArgs e)
        {
            // Clearing the other two boxes raises their TextChanged events. The filtUse guard
            // makes those calls return at once, so only this box's filter runs and at most one
            // filter box holds text.
            if (filtUse)
                return;

            filtUse = true;
            this.aliasFilt.Clear();
            this.formuFilt.Clear();
            filtUse = false;

            // With this flag set, processFilter skips its own re-check, which this handler does
            // itself after updateListViewTaggedData while isItemCheckHandled is true.
            isColClickOrFilterEvent = true;
            if (this.familyNamesCB.Text != "")
            {
                processFilter(sender, compNamesFam);
            }
            else
            {
                processFilter(sender, compNames);
            }

            updateListViewTaggedData();

            isItemCheckHandled = true;

            int j;
            for (int i = 0; i < checkedComps.Count; i++)
            {
                j = 0;
                j = this.compRefList.IndexOf(((ListViewItem)checkedComps[i]).Text.ToString(), j);
                while (j != -1)
                {
                    listView1.Items[j].Checked = true;
                    j = this.compRefList.IndexOf(((ListViewItem)checkedComps[i]).Text.ToString(), j + 1);
                }

            }
            isItemCheckHandled = false;
            ((TextBox)sender).Select();
            isColClickOrFilterEvent = false;

        }


        private void aliasFilt_TextChanged(object sender, EventArgs e)
        {
            // Same sequence as the component-name filter, matching the text against library IDs.
            if (filtUse)
                return;

            filtUse = true;
            this.compFilt.Clear();
            this.formuFilt.Clear();
            filtUse = false;

            isColClickOrFilterEvent = true;
            if (this.familyNamesCB.Text != "")
            {
                processFilter(sender, aliasFam);
            }
            else
            {
                processFilter(sender, alias);
            }


            updateListViewTaggedData();


            isItemCheckHandled = true;


            int j;
            for (int i = 0; i < checkedComps.Count; i++)
            {
                j = 0;
                j = this.compRefList.IndexOf(((ListViewItem)checkedComps[i]).Text.ToString(), j);
                while (j != -1)
                {
                    listView1.Items[j].Checked = true;
                    j = this.compRefList.IndexOf(((ListViewItem)checkedComps[i]).Text.ToString(), j + 1);
                }

            }
            isItemCheckHandled = false;
            ((TextBox)sender).Select();
            isColClickOrFilterEvent = false;




        }


        private void formuFilt_TextChanged(object sender, EventArgs e)
        {


            // Same sequence as the component-name filter, matching the text against formulas.
            if (filtUse)
                return;

            filtUse = true;
            this.compFilt.Clear();
            this.aliasFilt.Clear();
            filtUse = false;

            isColClickOrFilterEvent = true;
            if (this.familyNamesCB.Text != "")
            {
                processFilter(sender, formulaFam);
            }
            else
            {
                processFilter(sender, formula);
            }

            updateListViewTaggedData();

            isItemCheckHandled = true;


            int j;
            for (int i = 0; i < checkedComps.Count; i++)
            {
                j = 0;
                j = this.compRefList.IndexOf(((ListViewItem)checkedComps[i]).Text.ToString(), j);
                while (j != -1)
                {
                    listView1.Items[j].Checked = true;
                    j = this.compRefList.IndexOf(((ListViewItem)checkedComps[i]).Text.ToString(), j + 1);
                }

            }
            isItemCheckHandled = false;
            ((TextBox)sender).Select();
            isColClickOrFilterEvent = false;




        }

        private void processFilter(object sender, String[] strColumn)
        {
            try
            {




                // Both this flag and BeginUpdate are undone in the finally block, even if the
                // rebuild throws.
                this.isItemCheckHandled = true;

                listView1.BeginUpdate();
                bool currDatamod = this.DATAMODIFIED;

                // The sorter is removed so that rows stay in insertion order and row j matches
                // compRefList[j].
                listView1.ListViewItemSorter = null;
                TextBox source = (TextBox)sender;
                listView1.Items.Clear();
                this.compRefList.Clear();
                this.libRefTypeList.Clear();
                this.compIdRefList.Clear();

                listView1.View = View.Details;
                string[] elems;
                // The index i also reads the other arrays of the same set, so strColumn must be a
                // family array when a family is chosen and a full array otherwise. The filter text
                // is trimmed, and an empty text matches every entry.
                for (int i = 0; i < strColumn.Length; i++)
                {
                    // With caseCheck set the match is exact; otherwise both sides are lowercased,
                    // so "eth" matches "Ethanol" only when the box is unchecked.
                    if (caseCheck.Checked)
                    {
                        if (strColumn[i].IndexOf(source.Text.Trim()) == -1)
                            continue;
                    }
                    else
                    {
                        // #1283 - filters should be case insensitive
                        if (strColumn[i].ToLower().IndexOf(source.Text.Trim().ToLower()) == -1)
                            continue;
                    }

                    if (this.familyNamesCB.Text != "")
                    {
                        elems = new string[] { this.compNamesFam[i], this.aliasFam[i], this.formulaFam[i] };
                        listView1.Items.Add(new ListViewItem(elems));
                        this.compRefList.Add(this.compNamesFam[i]);

                        this.libRefTypeList.Add(this.componentTypeFam[i]);
                        this.compIdRefList.Add(this.systemCompIdFam[i]);


                    }
                    else
                    {
                        elems = new string[] { this.compNames[i], this.alias[i], this.formula[i] };
                        listView1.Items.Add(new ListViewItem(elems));
                        this.compRefList.Add(this.compNames[i]);

                        this.libRefTypeList.Add(this.componentType[i]);
                        this.compIdRefList.Add(this.systemCompId[i]);

                    }

                }
                this.setBorderColorToComponentView();
               
                if (!this.isColClickOrFilterEvent)
                {
                    // Records the count before rows are checked, so checkedComps can be trimmed
                    // back to it afterwards; only the first row with a matching name is checked
                    // for each entry.
                    int currCnt = this.checkedComps.Count;

                    for (int i = 0; i < this.checkedComps.Count; i++)
                    {
                        for (int j = 0; j < this.listView1.Items.Count; j++)
                        {
                            if (this.listView1.Items[j].Text == ((ListViewItem)this.checkedComps[i]).Text)
                            {
                                this.listView1.Items[j].Checked = true;
                                break;
                            }
                        }
                    }
                    //remove the doube counted items because of checking above invokes item check
                    this.checkedComps.RemoveRange(currCnt, this.checkedComps.Count - currCnt);
                    this.namesOnlyCheckedList.RemoveRange(currCnt, this.checkedComps.Count - currCnt);
                    this.componentCheckedType.RemoveRange(currCnt, this.checkedComps.Count - currCnt);
                    this.systemIdChecked.RemoveRange(currCnt, this.checkedComps.Count - currCnt);

                }



                source.Select();
                // Restores the modified flag read before the rebuild.
                this.DATAMODIFIED = currDatamod;
            }
            finally
            {
                this.isItemCheckHandled = false;
                listView1.EndUpdate();
            }
        }

        #endregion filterEvents
        #region caseCheckBox
        private void caseCheck_CheckedChanged(object sender, EventArgs e)
        {
            // Appending a space and trimming it again changes Text twice, so the box's TextChanged
            // handler reruns the filter under the new case setting with the same text. Only the
            // first non-empty box, in the order name, library ID, formula, is touched.
            if (this.compFilt.Text.Trim().Length > 0)
            {
                this.compFilt.Text = this.compFilt.Text + " ";
                this.compFilt.Text = this.compFilt.Text.Trim();
            }
            else if (this.aliasFilt.Text.Trim().Length > 0)
            {
                this.aliasFilt.Text = this.aliasFilt.Text + " ";
                this.aliasFilt.Text = this.aliasFilt.Text.Trim();
            }
            else if (this.formuFilt.Text.Trim().Length > 0)
            {
                this.formuFilt.Text = this.formuFilt.Text + " ";
                this.formuFilt.Text = this.formuFilt.Text.Trim();
            }

        }

        #endregion caseCheckBox
        #region loading empty grids


        /// <summary>
        ///  loading empty propertyies and TDep grids
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grid1_Load(object sender, EventArgs e)
        {
            // The base-properties button is recorded as the last sender, and the grid starts
            // empty.
            this.lastSender = this.basePropButt;
            this.grid1.Clear();
        }

        /// <summary>
        ///  loading empty propertyies and TDep grids
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridBasic_Load(object sender, EventArgs e)
        {
            // The basic-data grid starts empty.
            this.gridBasic.Clear();
        }
        #endregion loading empty grids

    }//TDM_MainForm   class Ends here
}//TDMCtlLib Ends here
