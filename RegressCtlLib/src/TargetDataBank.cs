/*
 * Shows the databanks of the registered libraries that match a regression's databank type. The
 * chosen bank is then either written with the regression's parameters (SEND) or read to seed the
 * scenario's initial values (UPDATE, where the button reads "Load"). The caller must set the
 * public fields before the form loads. TargetDataBank_Load builds "Lib::Type::Bank" entries, and
 * btnUpdate_Click splits the chosen entry back into its three parts, opens that library through
 * LMDataAccess and branches on rgCalcOption.RegClass. sendToBank skips the user's choice by
 * listing one given entry and running the same click path. When nothing is found, Load disposes
 * the form and, in SEND, records in InvokeCompMode whether the user chose to switch to component
 * mode.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using TDMAccess;
using C1.Win.C1FlexGrid;
using TDMCtlLib;

namespace RegressCtlLib
{
    public class TargetDataBank : System.Windows.Forms.Form
    {
        /// <summary>
        /// Marker value tested by exact equality throughout. Coefficients equal to it are written
        /// as 0.0, grid cells show it as empty text, and it fills coefficient slots that have no
        /// value.
        /// </summary>
        public const double DUndef = -1.50000000000000e+035;
        public const int LUndef = -2111111111;

        private System.Windows.Forms.Button btnUpdate;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.ListView listViewTargetDBs;

        /// <summary>
        /// UPDATE reads values from a bank into the scenario, and SEND writes the scenario's values
        /// into a bank. The default is SEND.
        /// </summary>
        public enum e_Mode
        {
            UPDATE = 0,
            SEND
        }

        /// <summary>
        /// Used only by the binary SEND path: FINAL writes each parameter's ParamValue, and any
        /// other value writes its InitialValue after filling unset ones.
        /// </summary>
        public enum e_Sender
        {
            INITIAL = 0,
            FINAL
        }

        /// <summary>
        /// Type used to search for banks. NRTL and UNIQUAC also search their "LL" variants, and SRK
        /// and PR are searched with an "O" suffix. btnUpdate_Click uses a local of the same name
        /// that it parses from the chosen entry.
        /// </summary>
        public string dbtype;
        /// <summary>
        /// Component name used by the PURECOMP and ALPHA paths. When it is null or empty, Load
        /// lists no PURECOMP or ALPHA banks.
        /// </summary>
        public string pureComp = null;
        /// <summary>
        /// Must be set before the form loads, because Load calls GetBankFormat on it straight away.
        /// RegClass, ModelType, Equation and the unit strings on it decide which branch
        /// btnUpdate_Click takes.
        /// </summary>
        public CalcOption rgCalcOption;

        /// <summary>
        /// In SEND for PROPERTY and ALPHA, this holds the coefficients to store. UPDATE replaces it
        /// with a new array of ten (PROPERTY) or three (ALPHA) loaded values.
        /// </summary>
        public double[] coefValues = null;
        /// <summary>
        /// Holds RGScenarioParam items for PROPERTY and ALPHA, and RGScenarioBinParams items (one
        /// per component pair) for LACT, EOS and HMIX. The code casts each item according to
        /// RegClass.
        /// </summary>
        public ArrayList regParams = null;

        /// <summary>
        /// Set true only when SEND finds no bank and the user answers Yes. Load clears it each time
        /// the form loads.
        /// </summary>
        public bool InvokeCompMode = false;
        public int caseId;
        public int scenarioId;

        public e_Mode mode = e_Mode.SEND;
        public e_Sender sender = e_Sender.FINAL;
        /// <summary>
        /// Grid that SetDataInRegParamGrid fills after a successful UPDATE. Row 0 is treated as a
        /// header row.
        /// </summary>
        public C1.Win.C1FlexGrid.C1FlexGrid regParamGrid;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public TargetDataBank()
        {
            InitializeComponent();
        }

        #region Windows Form Designer generated code

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }


		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TargetDataBank));
			this.btnUpdate = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.listViewTargetDBs = new System.Windows.Forms.ListView();
			this.SuspendLayout();
			// 
			// btnUpdate
			// 
			this.btnUpdate.Location = new System.Drawing.Point(40, 168);
			this.btnUpdate.Name = "btnUpdate";
			this.btnUpdate.Size = new System.Drawing.Size(75, 23);
			this.btnUpdate.TabIndex = 1;
			this.btnUpdate.Text = "Update";
			this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(136, 168);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// listViewTargetDBs
			// 
			this.listViewTargetDBs.Location = new System.Drawing.Point(16, 16);
			this.listViewTargetDBs.Name = "listViewTargetDBs";
			this.listViewTargetDBs.Size = new System.Drawing.Size(324, 136);
			this.listViewTargetDBs.TabIndex = 3;
			this.listViewTargetDBs.UseCompatibleStateImageBehavior = false;
			this.listViewTargetDBs.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listViewTargetDBs_ItemCheck);
			// 
			// TargetDataBank
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.ClientSize = new System.Drawing.Size(356, 206);
			this.Controls.Add(this.listViewTargetDBs);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnUpdate);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TargetDataBank";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "Target DataBank";
			this.Load += new System.EventHandler(this.TargetDataBank_Load);
			this.ResumeLayout(false);
		}
		#endregion

        /// <summary>
        /// Finds the primary library, then, for each type to search and each library, opens the
        /// library, asks for its banks of that type, keeps those that pass the mode's filter and
        /// adds them as "LibName::Type::BankName". Each library is released before the next one is
        /// opened.
        /// </summary>
        private void TargetDataBank_Load(object sender, System.EventArgs e)
        {


            // Cleared here so an answer from an earlier showing of the form is not reported again.
            InvokeCompMode = false;

            ColumnHeader chname = new ColumnHeader();
            chname.Text = "Databank Name(LibraryName::BankType::BankName)";
            listViewTargetDBs.View = View.Details;
            listViewTargetDBs.GridLines = false;
            listViewTargetDBs.CheckBoxes = true;
            listViewTargetDBs.MultiSelect = false;
            // The single column spans the whole list width so that the long composite names fit.
            chname.Width = listViewTargetDBs.Width;
            listViewTargetDBs.Columns.Add(chname);
            // A zero format places no requirement; both filters below accept every bank when it is
            // 0.
            short reqBankFormat = rgCalcOption.GetBankFormat();
            // Both branches set the same title; only the button label depends on the mode.
            if (mode == e_Mode.UPDATE)
            {
                this.btnUpdate.Text = "Load";
                this.Text = "Available User Databank(s)";
            }
            else
            {
                this.btnUpdate.Text = "Send";
                this.Text = "Available User Databank(s)";
            }
            LibraryInfo li = LibraryInfo.GetInstance();
            LibraryNode[] libs = li.GetAllLibraries();
            listViewTargetDBs.Items.Clear();
            LibraryNode libok = null;
            LMDataAccess lda = LMDataAccess.instance();
            string[] dbNames = null;
            StringBuilder sb = new StringBuilder();
            int numStr = 0, numDbs = libs.Length;
            bool ok = true;
            string primaryLibfile = null;
            ArrayList regComps = null;
            long propId = -1;

            // Starts as an object but is replaced by the out argument of each getPureComponentData
            // call.
            object basicComp = new BasicCompData();

            // If no library is marked Primary, primaryLibfile stays null, the loop below stops at
            // once, the list stays empty and the form is disposed with a "not found" message.
            for (int i = 0; i < numDbs; i++)
            {
                libok = libs[i];
                if (libok.Primary)
                {
                    primaryLibfile = libok.Path;
                    break;
                }
            }
            // The second slot is used only when numTypes becomes 2.
            string[] dbtypes = new string[2];
            dbtypes[0] = dbtype;
            dbtypes[1] = "";

            int numTypes = 1;

            // For example, dbtype "NRTL" searches "NRTL" and then "NRTLLL", and "UNIQUAC" searches
            // "UNIQUAC" and then "UNIQUACLL". Any other type searches only itself.
            if (dbtype.Equals("NRTL") || dbtype.Equals("UNIQUAC"))
            {
                if (dbtype.Equals("NRTL"))
                    dbtypes[1] = "NRTLLL";
                else
                    dbtypes[1] = "UNIQUACLL";
                numTypes = 2;
            }

            for (int k = 0; k < numTypes; k++)
            {
                for (int i = 0; i < numDbs; i++)
                {
                    if (primaryLibfile == null)
                    {
                        break; ;
                    }
                    libok = libs[i];
                    // Libraries with access level 2 and no password are skipped in both modes.
                    if (libok.UserAccess == 2 && libok.Password.Length == 0)
                    {
                        continue;
                    }
                    // SEND offers only libraries that are not system or corporate ones, and only
                    // when their access level is 0 or a password is present. UPDATE (below) also
                    // reads system and corporate libraries.
                    if (mode == e_Mode.SEND && (!libok.IsSystemOrCorpLib))
                    {
                        if (libok.UserAccess != 0 && libok.Password.Length == 0)
                            continue;
                        try
                        {
                            // A library that fails to open is written to the console and skipped.
                            // ok then stays false, so releaseLib is not called for it.
                            LMDataAccess.tryOpenLibFile(libok.Path, libok.Password, libok.UserAccess, 0);
                            ok = true;
                        }
                        catch (Exception ee)
                        {
                            Console.WriteLine(ee.Message);
                            ok = false;
                        }
                        if (ok)
                        {
                            lda = LMDataAccess.instance();
                            // dbtypes[k] is changed in place, so the suffix is added only once.
                            // The first library turns "SRK" into "SRKO", and later libraries see
                            // "SRKO" and leave it unchanged.
                            if (dbtypes[k].Equals("SRK") || dbtypes[k].Equals("PR"))
                                dbtypes[k] = dbtypes[k] + "O";
                            else
                                dbtypes[k] = dbtypes[k];
                            dbNames = lda.getDataBanks(dbtypes[k], libok.Path, "", 0);
                            numStr = dbNames.Length;

                            for (int j = 0; j < numStr; j++)
                            {
                                // Here a bank qualifies when its format is at least the required
                                // one. With a required format of 2, banks of format 2 or 3 are
                                // listed and a bank of format 1 is not.
                                if (reqBankFormat == 0 || (reqBankFormat <= lda.getDataBankFormat(dbtypes[k], dbNames[j])))
                                {
                                    // btnUpdate_Click depends on this exact "Lib::Type::Bank"
                                    // layout. Removing the full built length empties the builder
                                    // for the next entry.
                                    sb.Append(libok.LibName);
                                    sb.Append("::");
                                    sb.Append(dbtypes[k]);
                                    sb.Append("::");
                                    sb.Append(dbNames[j]);
                                    dbNames[j] = sb.ToString();
                                    listViewTargetDBs.Items.Add(dbNames[j]);
                                    sb.Remove(0, dbNames[j].Length);
                                }
                            }
                        }
                        if (ok) lda.releaseLib();
                    }
                    // Runs independently of the SEND block above; the mode is one or the other, so
                    // only one block acts per library.
                    if (mode == e_Mode.UPDATE)
                    {
                        try
                        {
                            LMDataAccess.tryOpenLibFile(libok.Path, libok.Password, libok.UserAccess, 0);
                            ok = true;
                        }
                        catch (Exception ee)
                        {
                            Console.WriteLine(ee.Message);
                            ok = false;
                        }
                        if (ok)
                        {
                            lda = LMDataAccess.instance();
                            // For HMIX regressions, the search type becomes the RegClass text
                            // itself, but only when the type is neither SRK nor PR.
                            if (dbtypes[k].Equals("SRK") || dbtypes[k].Equals("PR"))
                                dbtypes[k] = dbtypes[k] + "O";
                            else if (rgCalcOption.RegClass.ToUpper().Equals("HMIX"))
                            {
                                dbtypes[k] = rgCalcOption.RegClass;
                            }
                            else
                                dbtypes[k] = dbtypes[k];
                            dbNames = lda.getDataBanks(dbtypes[k], libok.Path, "", 0);

                            numStr = dbNames.Length;

                            for (int j = 0; j < numStr; j++)
                            {
                                // Pure component banks are listed only when pureComp is given and
                                // the component's record returns a zaldelinID above zero.
                                if (dbtypes[k].Equals("PURECOMP") || dbtypes[k].Equals("ALPHA"))
                                {
                                    if (pureComp != null && !pureComp.Equals(""))
                                    {
                                        lda.getPureComponentData(dbNames[j], "PURECOMP", 0, pureComp, out basicComp);
                                        if (basicComp != null)
                                        {
                                            BasicCompData bcd = (BasicCompData)basicComp;
                                            propId = bcd.zaldelinID;
                                        }
                                        else
                                            propId = -1;

                                        if (!(regComps == null || regComps.IndexOf(pureComp) == -1) ||
                                            propId > 0)
                                        {
                                            sb.Append(libok.LibName);
                                            sb.Append("::");
                                            sb.Append(dbtypes[k]);
                                            sb.Append("::");
                                            sb.Append(dbNames[j]);
                                            dbNames[j] = sb.ToString();
                                            listViewTargetDBs.Items.Add(dbNames[j]);
                                            sb.Remove(0, dbNames[j].Length);
                                        }

                                        // Both are reset so that the next bank is judged only on
                                        // its own lookup.
                                        regComps = null;
                                        propId = -1;
                                    }
                                }
                                else
                                {
                                    ArrayList list;
                                    object data;

                                    // A binary bank is listed as soon as any component pair in
                                    // regParams has a non-empty first record there. The break
                                    // stops the search at the first match, so each bank appears at
                                    // most once.
                                    foreach (RGScenarioBinParams bParams in regParams)
                                    {
                                        string compi = bParams.CompiNm;
                                        string compj = bParams.CompjNm;

                                        long compiId = lda.getCompID(libok.Path, compi);
                                        long compjId = lda.getCompID(libok.Path, compj);

                                        string[] others = new string[1];
                                        others[0] = compjId.ToString();
                                        lda.getBinaryData(dbNames[j], dbtypes[k], compiId.ToString(), others, out data);

                                        if (data != null)
                                        {
                                            // The returned data is an ArrayList whose first
                                            // element is the ArrayList of records for the pair.
                                            list = (ArrayList)((ArrayList)data)[0];
                                            if (list.Count > 0)
                                            {
                                                // Here the bank's format must not exceed the
                                                // required one. With a required format of 2, banks
                                                // of format 1 or 2 are listed and a bank of format 3
                                                // is not.
                                                if ((reqBankFormat == 0) || (reqBankFormat >= lda.getDataBankFormat(dbtypes[k], dbNames[j])))
                                                {
                                                    sb.Append(libok.LibName);
                                                    sb.Append("::");
                                                    sb.Append(dbtypes[k]);
                                                    sb.Append("::");
                                                    sb.Append(dbNames[j]);
                                                    dbNames[j] = sb.ToString();
                                                    listViewTargetDBs.Items.Add(dbNames[j]);
                                                    sb.Remove(0, dbNames[j].Length);
                                                    break;
                                                }

                                            }
                                        }
                                    }
                                }

                            }
                        }
                        if (ok) lda.releaseLib();
                    }
                }
            }
            // The form disposes itself from inside its own Load, so the caller gets a disposed
            // form. In SEND mode it can then read InvokeCompMode.
            if (!(listViewTargetDBs.Items.Count > 0))
            {
                if (mode == e_Mode.SEND)
                {
                    string msg = "The user registered libraries does not contain databank of '" + dbtype + "' type.\n";
                    DialogResult dr = MessageBox.Show(msg + "Do you want to switch to component mode to create databank?.",
                            "Databank not found", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);

                    if (dr == DialogResult.Yes)
                        InvokeCompMode = true;
                }
                else if (mode == e_Mode.UPDATE)
                {

                    string msg = "The registered libraries does not contain databank of '" + dbtype + "' type.\n";
                    System.Windows.Forms.MessageBox.Show(msg, "Databank not found", System.Windows.Forms.MessageBoxButtons.OK);
                }
                Dispose();
            }
        }

        /// <summary>
        /// The text must have the "Lib::Type::Bank" form, because the click handler parses it.
        /// Passing a null sender makes the handler fall back to this single item. In SEND mode the
        /// save confirmation is still shown.
        /// </summary>
        public void sendToBank(string databank)
        {
            listViewTargetDBs.Items.Clear();
            listViewTargetDBs.Items.Add(databank);
            listViewTargetDBs.Items[0].Checked = true;
            listViewTargetDBs.Items[0].Selected = true;
            btnUpdate_Click(null, new EventArgs());
        }
        /// <summary>
        /// Confirms the save, parses the chosen entry, opens its library and then writes (SEND) or
        /// reads (UPDATE) according to RegClass. Any exception inside the inner try is shown in a
        /// message box. The finally block reconnects the RG library and restores the cursor on
        /// every exit path, including the early returns.
        /// </summary>
        private void btnUpdate_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (!ConfirmSaveDlg())
                {
                    this.Close();
                    return;
                }
                // Disconnected here while library files are opened; the finally block reconnects
                // it.
                RGDataAccess.getInstance().DisconnectLib();
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                if (listViewTargetDBs.Items.Count == 0) return;
                string dbcheckeditem = null;

                // Checked item first, then selected item. The null sender coming from sendToBank
                // also allows the first item when nothing is checked or selected.
                if (sender == null)
                {
                    dbcheckeditem = listViewTargetDBs.Items[0].Text;
                }

                if (listViewTargetDBs.CheckedItems.Count > 0)
                    dbcheckeditem = listViewTargetDBs.CheckedItems[0].Text;

                if (dbcheckeditem == null && listViewTargetDBs.SelectedItems.Count > 0)
                    dbcheckeditem = listViewTargetDBs.SelectedItems[0].Text;

                if (dbcheckeditem == null) return;
                // For example, "L1::NRTL::B1" gives libnameok "L1", restmp "NRTL::B1", dbtype
                // "NRTL" and dbname "B1". Any further "::" stays inside dbname.
                string libnameok = dbcheckeditem.Substring(0, dbcheckeditem.IndexOf("::"));
                string restmp = dbcheckeditem.Substring(dbcheckeditem.IndexOf("::") + 2);
                string dbtype = restmp.Substring(0, restmp.IndexOf("::"));
                string dbname = restmp.Substring(restmp.IndexOf("::") + 2);

                LibraryNode libok = LibraryInfo.GetInstance().GetLibrary(libnameok);
                LibraryNode[] libs = LibraryInfo.GetInstance().GetAllLibraries();
                int numDbs = libs.Length;
                string primaryLib = null;
                LibraryNode mlib = null;
                // Makes sure an LMDataAccess instance exists and points at the primary library
                // before the target library is opened.
                for (int i = 0; i < numDbs; i++)
                {
                    LibraryNode libi = libs[i];
                    if (libi.Primary)
                    {
                        mlib = libi;
                        primaryLib = libi.Path;
                        if (LMDataAccess._instance == null)
                            LMDataAccess.instance(primaryLib, 0);
                        if (LMDataAccess._instance != null)
                            LMDataAccess._instance.setPrimaryLib(primaryLib);
                        break;
                    }
                }
                LMDataAccess lda = null;
                string libfile = libok.Path;

                try
                {
                    string libpwd = "";
                    int access = 0;
                    if (libok != null)
                    {
                        libpwd = libok.Password;
                        access = libok.UserAccess;
                        // Only a send writes; a locked library can still be read for a load.
                        if (libok.Locked && mode == e_Mode.SEND)
                        {
                            throw new System.Exception("This lib is write protected. Unlock the Lib from the tree");
                        }
                    }
                    string libnm = libok.Path.Substring(libok.Path.LastIndexOf('\\') + 1);
                    FileAccess fa = new FileAccess();
                    TempDepCompData tdc;
                    AlphaCompData adc;
                    object obj;

                    ArrayList propVals = null;
                    string ref_code = null;
                    DataBankInfo dbInfo;
                    short reqBankFmt;
                    // PROPERTY maps to "PURECOMP" and ALPHA to "ALPHA"; any other class keeps the
                    // parsed type. tmpType drives the bank layout and component lookups, while
                    // binary writes use the parsed dbtype.
                    string tmpType = dbtype;
                    if (rgCalcOption.RegClass.Equals("PROPERTY"))
                        tmpType = "PURECOMP";
                    else if (rgCalcOption.RegClass.Equals("ALPHA")) tmpType = "ALPHA";
                    reqBankFmt = rgCalcOption.GetBankFormat();
                    if (mode == e_Mode.SEND)
                    {
                        LMDataAccess.tryOpenLibFile(libfile, libpwd, access, 1);
                        lda = LMDataAccess.instance();
                        // Attribute names, lengths and data types of the bank layout for the
                        // required format. The binary loops walk the parameters against this
                        // layout.
                        dbInfo = lda.getDataBankInfo(tmpType, reqBankFmt);

                        // When the component is not in the target bank's list of components found
                        // in the primary library, this block copies it in first. It searches the
                        // other banks of the same type in the target library and then in the
                        // primary library, and stops at the first bank that has it.
                        if (tmpType.Equals("PURECOMP") || tmpType.Equals("ALPHA"))
                        {
                            LibraryNode pLib = null;
                            LibraryInfo libinfo = LibraryInfo.GetInstance();
                            LibraryNode[] libs1 = libinfo.GetAllLibraries();
                            for (int i = 0; i < libs1.Length; i++)
                            {
                                if (libs1[i].Primary)
                                {
                                    pLib = libs1[i];
                                    break;
                                }
                            }
                            ArrayList oComps;
                            ArrayList vrComps;
                            ArrayList lruComps;
                            ArrayList ssComps;

                            int nIgnored;
                            bool compFoundInPrimLib;

                            oComps = lda.getComponents(libfile, dbname, tmpType, true,
                                primaryLib, out vrComps, out lruComps, out ssComps, out nIgnored);

                            compFoundInPrimLib = ((vrComps.Count > 0) && (vrComps.IndexOf(pureComp) > -1));

                            if (!compFoundInPrimLib)
                            {
                                // The order matters: the target library is searched before the
                                // primary library, so a copy inside the target library is
                                // preferred.
                                int totLibs = 2;

                                string[] libFiles = { libfile, primaryLib };
                                LibraryNode[] libNodes = { libok, pLib };
                                bool compSynchronized = false;

                                for (int i = 0; i < totLibs; i++)
                                {
                                    LMDataAccess.tryOpenLibFile(libFiles[i], libNodes[i].Password, libNodes[i].UserAccess, 0);
                                    lda = LMDataAccess.instance();

                                    string[] pdbs = lda.getDataBanks(tmpType, libFiles[i], libFiles[i], 0);

                                    for (int j = 0; j < pdbs.Length; j++)
                                    {
                                        if (libFiles[i].Equals(libfile) && pdbs[j].Equals(dbname))
                                            continue;//to avoid self sync
                                        oComps =
                                            lda.getComponents(libFiles[i], pdbs[j], tmpType, true,
                                                primaryLib, out vrComps, out lruComps, out ssComps, out nIgnored);

                                        compSynchronized = ((vrComps.Count > 0) && (vrComps.IndexOf(pureComp) > -1));

                                        // Configures the shared drop handler as if the component
                                        // had been dragged from a list view onto the target bank.
                                        // saveData then copies it from bank pdbs[j] of
                                        // libFiles[i].
                                        if (compSynchronized)
                                        {
                                            DragDropEventHandler dropInstance = DragDropEventHandler.getInstance();
                                            TDMAccess.LibDatabankInfo targnDbInfo = new TDMAccess.LibDatabankInfo();
                                            targnDbInfo.strLibLocation = libfile;
                                            targnDbInfo.strDbankType = tmpType;
                                            targnDbInfo.strDbankName = dbname;
                                            dropInstance.TARGETDATABANKINFO = targnDbInfo;
                                            dropInstance.TARGETNODEDATA = libok;
                                            dropInstance.PRIMARYLIBFILE = primaryLib;
                                            dropInstance.SOURCEDATATYPE = typeof(ListView);

                                            componentInfoCollection _compInfo = new componentInfoCollection();
                                            _compInfo.strDbankType = tmpType;
                                            _compInfo.compInfo = new componentInfo[1];
                                            _compInfo.compInfo[0] = new componentInfo();
                                            _compInfo.compInfo[0].aliasName = new string[] { pureComp };
                                            _compInfo.compInfo[0].componentName = pureComp;

                                            dropInstance.SOURCENODEDATA = libNodes[i];

                                            _compInfo.strDbankName = pdbs[j];
                                            _compInfo.strLibLocation = libFiles[i];

                                            dropInstance.saveData(_compInfo);

                                            break;
                                        }
                                    }
                                    if (compSynchronized)
                                    {
                                        break;
                                    }
                                }

                            }

                        }

                        // Reopened writable because the copy search may have left another library
                        // open.
                        LMDataAccess.tryOpenLibFile(libfile, libpwd, access, 1);
                        lda = LMDataAccess.instance();
                        lda.setContextNode(libok);

                        if (rgCalcOption.RegClass.Equals("PROPERTY"))
                        {
                            // The Equation text must be numeric; otherwise Convert.ToInt32 throws
                            // and the outer catch reports it.
                            int eqnnum = Convert.ToInt32(rgCalcOption.Equation);

                            // The ModelType's correlation index selects which
                            // temperature-dependent record is read, modified and written back
                            // under the same index.
                            long propId = GetCorrelationIndex(rgCalcOption);
                            lda.getPureComponentData(dbname, "PURECOMP", 8, (int)propId, pureComp, out obj);
                            tdc = (TempDepCompData)obj;

                            // The "-mol" suffix is removed for the property unit id and widened to
                            // "-mole" for the mass basis. For example, "kJ/kg-mol" becomes "kJ/kg"
                            // and "kJ/kg-mole" respectively.
                            string propUnit = rgCalcOption.PropUnit.Replace("-mol", "");
                            tdc.PROPUNIT = TdmUtils.getPropertyID(propId, propUnit);
                            tdc.MOLEWTBASIS = (long)TdmUtils.getMassBasis(rgCalcOption.PropUnit.Replace("-mol", "-mole"));
                            // A temperature unit other than K, R, C or F leaves TEMPUNIT as read
                            // from the bank.
                            switch (rgCalcOption.TempUnit.ToUpper())
                            {
                                case "K":
                                    tdc.TEMPUNIT = (long)PropertyID.PID_UOM_TEMP_K;
                                    break;
                                case "R":
                                    tdc.TEMPUNIT = (long)PropertyID.PID_UOM_TEMP_R;
                                    break;
                                case "C":
                                    tdc.TEMPUNIT = (long)PropertyID.PID_UOM_TEMP_C;
                                    break;
                                case "F":
                                    tdc.TEMPUNIT = (long)PropertyID.PID_UOM_TEMP_F;
                                    break;
                            }
                            // The stored coefficient count follows the array length, and every
                            // DUndef slot is stored as 0.0.
                            tdc.NUMCOEFFS = coefValues.Length;
                            tdc.LOGBASIS = (short)(int)rgCalcOption.LogBasis;
                            tdc.EQNNUM = eqnnum;

                            tdc.CompName = pureComp;

                            for (int i = 0; i < coefValues.Length; i++)
                            {
                                if (coefValues[i] == DUndef)
                                    tdc[i] = 0.0;
                                else
                                    tdc[i] = coefValues[i];
                            }
                            // ParseMinMaxData returns -1 where there is no data, never DUndef. So
                            // with no data the stored limits are kept.
                            double pmin = DUndef, pmax = DUndef, tmin = DUndef, tmax = DUndef;
                            // Only the temperature range is applied to the pure component record;
                            // the pressure range is read but not stored here.
                            ParseMinMaxData(out pmin, out pmax, out tmin, out tmax);
                            if (tmin != -1.0)
                                tdc.MINTEMP = tmin;
                            if (tmax != -1.0)
                                tdc.MAXTEMP = tmax;

                            lda.setPureCompData(libfile, dbname, "PURECOMP", 8, pureComp, tdc, (int)propId);


                        }
                        else if (rgCalcOption.RegClass.Equals("ALPHA"))
                        {
                            // COEFF has one row per cubic model: row 0 for SRK and row 1 for any
                            // other ModelType. Only the chosen row is overwritten.
                            int eqnnum = Convert.ToInt32(rgCalcOption.Equation);
                            lda.getPureComponentData(dbname, "PURECOMP", 11, pureComp, out obj);
                            adc = (AlphaCompData)obj;
                            lda.setUom("ALPHA");
                            int reqIndex;
                            if (rgCalcOption.ModelType.Equals("SRK")) reqIndex = 0;
                            else reqIndex = 1;
                            for (int i = 0; i < coefValues.Length; i++)
                            {
                                if (coefValues[i] == DUndef)
                                    adc.COEFF[reqIndex, i] = 0.0;
                                else
                                    adc.COEFF[reqIndex, i] = coefValues[i];
                            }

                            // Fills the remaining slots up to three with DUndef. For example, two
                            // coefficients give COEFF[row, 2] = DUndef.
                            for (int i = coefValues.Length; i < 3; i++)
                                adc.COEFF[reqIndex, i] = DUndef;

                            adc.FORM[reqIndex] = rgCalcOption.Equation;

                            lda.setPureCompData(libfile, dbname, "ALPHA", (int)AlphaProps.ALPHAPARMS, pureComp, adc);

                        }
                        else if (rgCalcOption.RegClass.Equals("LACT") || rgCalcOption.RegClass.Equals("EOS") ||
                            rgCalcOption.RegClass.Equals("HMIX"))
                        {
                            // Writes every component pair in regParams, attribute by attribute, in
                            // the order given by the bank layout dbInfo.
                            bool wilson = false;
                            if (rgCalcOption.ModelType.ToUpper().Equals("WILSON")) wilson = true;

                            // For NRTL and TBC, this reads the seventh parameter entry and reopens
                            // the target library writable before the pairs are written.
                            if (rgCalcOption.ModelType.Equals("NRTL") || rgCalcOption.ModelType.Equals("TBC"))
                            {
                                propVals = rgCalcOption.GetRegParams();
                                ref_code = propVals[6].ToString();
                                LMDataAccess.tryOpenLibFile(libfile, libpwd, access, 1);
                                lda = LMDataAccess.instance();
                                lda.setContextNode(libok);
                            }

                            foreach (RGScenarioBinParams bParams in regParams)
                            {
                                string compi = bParams.CompiNm;
                                string compj = bParams.CompjNm;

                                // These literal limits remain only if the data sets below give no
                                // valid temperature range for the pair.
                                lda.setBinaryData(libfile, dbname, dbtype, compi, compj, "tMin", 100);
                                lda.setBinaryData(libfile, dbname, dbtype, compi, compj, "tMax", 120);

                                // The seventh and eighth parameters of the pair are renamed to
                                // alphaij and betaij.
                                if (rgCalcOption.ModelType.Equals("NRTL") || rgCalcOption.ModelType.Equals("TBC"))
                                {
                                    ((RGScenarioParam)bParams.Params[6]).ParamNm = "alphaij";
                                    ((RGScenarioParam)bParams.Params[7]).ParamNm = "betaij";

                                }

                                int k = 0;
                                int dblength;
                                double pmin, pmax, tmin, tmax, initvalue = 1010;
                                // k walks the bank attributes while i walks the flat parameter
                                // list. Skipped attributes do not advance i, and each kept
                                // attribute takes DATALENGTH[k] parameters. For example, with
                                // attributes aij (length 2), tMin (skipped) and bij (length 1),
                                // parameters 0 and 1 go to aij, parameter 2 goes to bij, and i
                                // ends at 3.
                                for (int i = 0; (i < bParams.Params.Count) && (k < dbInfo.ATTRNAMES.Length); k++)
                                {
                                    if (ignoreLMParameter(dbInfo, k)) continue;
                                    // For Wilson, initvalue starts at 1010 for each attribute.
                                    // When writing initial values, it takes the attribute's third
                                    // parameter's InitialValue unless that is DUndef.
                                    if (wilson)
                                    {
                                        initvalue = 1010;
                                        if (!(this.sender == e_Sender.FINAL))
                                        {
                                            if (!(((RGScenarioParam)bParams.Params[i + 2]).InitialValue == DUndef))
                                                initvalue = ((RGScenarioParam)bParams.Params[i + 2]).InitialValue;
                                        }
                                    }
                                    dblength = dbInfo.DATALENGTH[k];
                                    for (int j = 0; j < dblength; j++)
                                    {
                                        RGScenarioParam rgParam = (RGScenarioParam)bParams.Params[i + j];
                                        // FINAL writes the regressed value; otherwise initial
                                        // values are written after unset ones are given a default.
                                        if (this.sender == e_Sender.FINAL)
                                            lda.setBinaryData(libfile, dbname, dbtype, compi,
                                                compj, dbInfo.ATTRNAMES[k], j,
                                                dblength, rgParam.ParamValue);
                                        else
                                        {
                                            //Fix for hang issue when opening compon case
                                            if (wilson)
                                            {
                                                // The third element takes initvalue. Each of the
                                                // first two elements, when still DUndef, becomes 1.0
                                                // if initvalue is 0.0 and 0.0 otherwise. For
                                                // example, with initvalue 1010 an unset pair becomes
                                                // 0.0 and 0.0, followed by 1010.
                                                if (j < 2)
                                                {
                                                    if (rgParam.InitialValue == DUndef)
                                                    {
                                                        if (initvalue == 0.0)
                                                            rgParam.InitialValue = 1.0;
                                                        else
                                                            rgParam.InitialValue = 0.0;
                                                    }
                                                }
                                                else if (j == 2)
                                                    rgParam.InitialValue = initvalue;
                                            }
                                            else
                                                if (rgParam.InitialValue == DUndef) rgParam.InitialValue = 0.0;
                                            // The defaults above are stored in the scenario's
                                            // parameter objects as well as written to the bank.
                                            lda.setBinaryData(libfile, dbname, dbtype, compi,
                                                compj, dbInfo.ATTRNAMES[k], j,
                                                dblength, rgParam.InitialValue);
                                        }

                                    }
                                    i += dblength;
                                }
                                // The ranges come from all of the scenario's data sets, so every
                                // pair receives the same limits. A range is written only when both
                                // ends exist and min < max. Pressures 1 and 5 are written, while a
                                // single data point (min equal to max) is skipped.
                                pmin = -1.0;
                                pmax = -1.0;
                                tmin = -1.0;
                                tmax = -1.0;
                                ParseMinMaxData(out pmin, out pmax, out tmin, out tmax);

                                if (((pmin < pmax) && (pmin != -1.0)) && (pmax != -1.0))
                                {
                                    lda.setBinaryData(libfile, dbname, dbtype, compi, compj, "pMin", pmin);
                                    lda.setBinaryData(libfile, dbname, dbtype, compi, compj, "pMax", pmax);
                                }

                                if (((tmin < tmax) && (tmin != -1.0)) && (tmax != -1.0))
                                {
                                    lda.setBinaryData(libfile, dbname, dbtype, compi, compj, "tMin", tmin);
                                    lda.setBinaryData(libfile, dbname, dbtype, compi, compj, "tMax", tmax);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Opened with the same argument used for listing, and released after
                        // reading.
                        LMDataAccess.tryOpenLibFile(libfile, libpwd, access, 0);
                        lda = LMDataAccess.instance();
                        dbInfo = lda.getDataBankInfo(tmpType, reqBankFmt);
                        if (rgCalcOption.RegClass.Equals("PROPERTY"))
                        {
                            long propId = GetCorrelationIndex(rgCalcOption);

                            lda.getPureComponentData(dbname, "PURECOMP", 8, (int)propId, pureComp, out obj);

                            tdc = (TempDepCompData)obj;

                            // Ten DUndef slots, of which the first NUMCOEFFS are filled from the
                            // record. This needs NUMCOEFFS and the number of regParams each to be
                            // at most ten; otherwise the indexing throws and the outer catch
                            // reports it.
                            coefValues = new double[10];

                            for (int i = 0; i < coefValues.Length; i++)
                                coefValues[i] = DUndef;

                            for (int i = 0; i < tdc.NUMCOEFFS; i++)
                                coefValues[i] = tdc[i];

                            int k = 0;
                            foreach (object key in regParams)
                            {
                                RGScenarioParam scenarioParam = (RGScenarioParam)key;
                                scenarioParam.InitialValue = coefValues[k];
                                k++;
                            }

                        }
                        else if (rgCalcOption.RegClass.Equals("ALPHA"))
                        {
                            // Reads the three coefficients from the model's row (0 for SRK, 1
                            // otherwise). regParams must hold at most three entries.
                            lda.getPureComponentData(dbname, "PURECOMP", 11, pureComp, out obj);
                            adc = (AlphaCompData)obj;
                            int reqIndex;
                            if (rgCalcOption.ModelType.Equals("SRK")) reqIndex = 0;
                            else reqIndex = 1;
                            coefValues = new double[3];

                            for (int i = 0; i < 3; i++)
                                coefValues[i] = adc.COEFF[reqIndex, i];

                            for (int k = 0; k < regParams.Count; k++)
                            {
                                ((RGScenarioParam)regParams[k]).InitialValue = coefValues[k];
                            }

                        }
                        else if (rgCalcOption.RegClass.Equals("LACT") || rgCalcOption.RegClass.Equals("EOS") ||
                            rgCalcOption.RegClass.Equals("HMIX"))
                        {
                            // Each pair is looked up by its component IDs in the target library.
                            // Pairs with no data keep their current initial values.
                            foreach (RGScenarioBinParams bParams in regParams)
                            {
                                string compi = bParams.CompiNm;
                                string compj = bParams.CompjNm;

                                long compiId = lda.getCompID(libok.Path, compi);
                                long compjId = lda.getCompID(libok.Path, compj);

                                string[] others = new string[1];
                                others[0] = compjId.ToString();

                                int dblength = 4;

                                double[] obj1 = null;
                                lda.getBinaryData(dbname, dbtype, compiId.ToString(), others, out obj);
                                if (obj != null)
                                {
                                    short loadedDBFmt = lda.getDataBankFormat(dbtype, dbname);
                                    ArrayList indata;
                                    // The first record is used as it is when no format is required
                                    // or the formats match; otherwise it is remapped to the
                                    // required layout, one entry per attribute.
                                    if ((reqBankFmt == 0) || (reqBankFmt == loadedDBFmt))
                                        indata = (ArrayList)((ArrayList)obj)[0];
                                    else
                                        //user may possess differnt version of 
                                        //databanks and not all functionalities
                                        //may not be supported in prior versions.
                                        //in such cases, we can load params corresponding to supported 
                                        //by target version of databank
                                        indata = GetObjDataInTargetBankFormat(lda, dbtype, dbname, loadedDBFmt, dbInfo, obj);

                                    if (indata.Count > 0)
                                    {
                                        ArrayList pList = bParams.Params;
                                        int k = 0;
                                        int dblength1;
                                        // Same attribute walk as the SEND path, so indata[k] lines
                                        // up with attribute k of dbInfo, and parameter i + j gets
                                        // element j of that attribute.
                                        for (int i = 0; (i < bParams.Params.Count) && (k < dbInfo.ATTRNAMES.Length); k++)
                                        {
                                            if (ignoreLMParameter(dbInfo, k)) continue;
                                            dblength1 = dbInfo.DATALENGTH[k];
                                            for (int j = 0; j < dblength1; j++)
                                            {
                                                RGScenarioParam rgParam = (RGScenarioParam)bParams.Params[i + j];
                                                rgParam.InitialValue = ((double[])indata[k])[j];
                                            }
                                            i += dblength1;
                                        }
                                    }

                                }

                            }
                        }

                        // Shows the loaded values in the grid and saves the scenario's parameter
                        // attributes for this case and scenario.
                        SetDataInRegParamGrid();
                        RGDataAccess rgDAccess = RGDataAccess.getInstance();
                        rgDAccess.SetParamsAttrs(caseId, scenarioId, regParams);

                    }

                    lda.releaseLib();
                }
                catch (System.Exception exc)
                {
                    // A failed open or any other error stops the operation here. The form still
                    // closes afterwards.
                    System.Windows.Forms.MessageBox.Show("DataAcess Exception: Cannot Open Lib for writing. \n" + exc.Message);
                }
                Close();
            }
            finally
            {
                RGDataAccess.getInstance().ReconnectLib();
                this.Cursor = System.Windows.Forms.Cursors.Default;
            }
        }
        /// <summary>
        /// Only SEND asks for confirmation, and "No" makes the caller close without writing. UPDATE
        /// always proceeds.
        /// </summary>
        private bool ConfirmSaveDlg()
        {
            if (mode == e_Mode.SEND)
            {
                StringBuilder savemsg = new StringBuilder();
                savemsg.AppendFormat("{0}", "Modifying the databank.");
                savemsg.AppendFormat("{0}\n\n", "Would you like to continue?.");
                savemsg.AppendFormat("{0}\n", "Note: The user library supports single precision whereas regress supports double precision.");
                savemsg.AppendFormat("{0}\n", "          Hence some precision may be lost on saving parameters in user library.");
                savemsg.AppendFormat("{0}\n", "          For example,parameter value 687423.23356419767 will be saved as 687423.3.");
                DialogResult res = System.Windows.Forms.MessageBox.Show(savemsg.ToString(), "Save Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                return res == System.Windows.Forms.DialogResult.Yes;
            }
            return true;
        }
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Pure component classes fill grid row i from regParams[i - 1] across columns 0 to 5,
        /// showing DUndef as empty text. Binary classes put parameter j of each pair into row j +
        /// 1, column 3, so each pair writes the same rows and the last pair's values remain.
        /// Parameters whose row is not editable are reset to DUndef.
        /// </summary>
        private void SetDataInRegParamGrid()
        {
            int numRows = regParamGrid.Rows.Count;
            int numCols = regParamGrid.Cols.Count;
            double val;
            if (rgCalcOption.RegClass.Equals("PROPERTY") || rgCalcOption.RegClass.Equals("ALPHA"))
            {
                RGScenarioParam param;
                for (int i = 1; i < numRows; i++)
                {
                    param = (RGScenarioParam)regParams[i - 1];

                    regParamGrid[i, 0] = param.ParamNm;
                    regParamGrid[i, 1] = param.FixedParam;
                    regParamGrid[i, 2] = (param.InitialValue != DUndef) ? param.InitialValue.ToString() : "";
                    regParamGrid[i, 3] = (param.LoBound != DUndef) ? param.LoBound.ToString() : "";
                    regParamGrid[i, 4] = (param.UpBound != DUndef) ? param.UpBound.ToString() : "";
                    regParamGrid[i, 5] = (param.ParamValue != DUndef) ? param.ParamValue.ToString() : "";
                }
            }
            else
            {
                RGScenarioBinParams binaryParams;
                for (int i = 0; i < regParams.Count; i++)
                {
                    binaryParams = (RGScenarioBinParams)regParams[i];
                    for (int j = 0; j < binaryParams.Params.Count; j++)
                    {
                        val = ((RGScenarioParam)binaryParams.Params[j]).InitialValue;
                        if (regParamGrid.Rows[j + 1].AllowEditing)
                            regParamGrid[j + 1, 3] = (val != DUndef) ? val.ToString() : "";
                        else
                            ((RGScenarioParam)binaryParams.Params[j]).InitialValue = DUndef;
                    }
                }
            }
        }

        /// <summary>
        /// Makes the checkboxes behave as a single choice. Unchecking the others raises this event
        /// again with an unchecked value, which returns at once, so there is no recursion.
        /// </summary>
        private void listViewTargetDBs_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
        {
            if (e.NewValue != CheckState.Checked) return;
            int selectedItem = e.Index;//index of checked item
            for (int i = 0; i < listViewTargetDBs.Items.Count; i++)
            {
                if (i == selectedItem)
                    continue;//don't uncheck the current one
                else
                    listViewTargetDBs.Items[i].Checked = false;

            }
        }

        /// <summary>
        /// Scans every data set of the scenario and collects the "P" and "T" column values from
        /// each row. Each output is -1 when no value was found.
        /// </summary>
        private void ParseMinMaxData(out double pMin, out double pMax,
            out double tMin, out double tMax)
        {
            pMin = -1;
            pMax = -1;
            tMin = -1;
            tMax = -1;
            RGDataAccess rgDAccess = RGDataAccess.getInstance();
            RGScenario rgScen = rgDAccess.getScenario(caseId, scenarioId);
            ArrayList dsNames = rgScen.DataSets;

            int dsId = -1;
            ArrayList varList = null;
            ArrayList rows = null;
            int ind;
            int numRows = -1;
            int totCols = -1;

            ArrayList pValues = new ArrayList();
            ArrayList tValues = new ArrayList();

            RGUtil rgUtil = RGUtil.getInstance();
            for (int i = 0; i < dsNames.Count; i++)
            {
                dsId = (int)rgDAccess.getDSId(caseId, dsNames[i].ToString());
                RGDataSet rgDataSet = new RGDataSet();
                rgDataSet.caseId = caseId;
                rgDataSet.scenarioId = scenarioId;
                rgDataSet.dataSetId = dsId;

                ArrayList DSUpInfo = rgDAccess.getDataSetUpInfo(caseId, dsId);
                // The first element of the setup info gives the data type, the fifth gives the
                // variable count and the sixth gives the variable indices.
                rgDataSet.dataType = rgUtil.getDataType((int)((short[])DSUpInfo[0])[0]);

                int numDataVars = (int)((short[])DSUpInfo[4])[0];

                if (numDataVars > 0)
                {
                    short[] dataVarInds = (short[])DSUpInfo[5];
                    varList =
                        rgUtil.getDataVarList(new ArrayList(dataVarInds));

                    rgDataSet.dataVariableList = varList;


                    rgDataSet.dataRows = rgDAccess.GetDataGridCalcArr(caseId, scenarioId, dsId);
                    DataTableColInfo[] DTColInfo = rgDataSet.DATACOLINFO;
                    RGDataSetAdapter dsAd = new RGDataSetAdapter(rgDataSet, DTColInfo);
                    // The position of "P" or "T" in the variable list is used as the item index in
                    // each row; -1 means the data set lacks that variable.
                    ind = varList.IndexOf("P");
                    int ind1 = varList.IndexOf("T");
                    rows = dsAd.GetDataRows(out totCols);
                    for (int k = 0; k < rows.Count; k++)
                    {
                        ArrayList rowC = ((DataRow)rows[k]).data;
                        DataItem dc;
                        if (ind != -1)
                        {
                            dc = (DataItem)rowC[ind];
                            pValues.Add(dc.DataPoint);
                        }
                        if (ind1 != -1)
                        {
                            dc = (DataItem)rowC[ind1];
                            tValues.Add(dc.DataPoint);
                        }
                    }
                }
            }

            // An ascending sort puts the minimum first and the maximum last. For example,
            // temperatures 300, 280 and 350 give tMin 280 and tMax 350.
            if (pValues.Count > 0)
            {
                pValues.Sort();
                pMin = (double)pValues[0];
                pMax = (double)pValues[pValues.Count - 1];
            }

            if (tValues.Count > 0)
            {
                tValues.Sort();
                tMin = (double)tValues[0];
                tMax = (double)tValues[tValues.Count - 1];
            }
        }

        /// <summary>
        /// Skips attributes named pMin, pMax, tMin, tMax or refCode (in any letter case) and every
        /// attribute whose type is not Double. The binary paths set the limits separately and never
        /// store these attributes from the parameter list.
        /// </summary>
        private bool ignoreLMParameter(DataBankInfo dbInfo, int index)
        {
            bool ignore = false;
            switch (dbInfo.ATTRNAMES[index].ToUpper())
            {
                case "PMIN": case "PMAX":
                case "TMIN": case "TMAX":
                case "REFCODE":
                    ignore = true;
                    break;
            }
            if (!ignore)
            {
                switch (dbInfo.DATATYPE[index])
                {
                    case DataBankInfo.e_dataType.Double:
                        break;
                    default:
                        ignore = true;
                        break;
                }
            }
            return ignore;
        }

        /// <summary>
        /// Exact, case-sensitive match on ModelType. An unlisted model returns 0, the same index as
        /// "Vapor Pressure".
        /// </summary>
        private long GetCorrelationIndex(CalcOption rgCalcOption)
        {
            long corrIndex = 0;
            switch (rgCalcOption.ModelType)
            {
                case "Vapor Pressure":
                    corrIndex = 0;
                    break;
                case "Ideal Gas Enthalpy":
                    corrIndex = 1;
                    break;
                case "Sat Liquid Enthalpy":
                    corrIndex = 2;
                    break;
                case "Sat Solid Enthalpy":
                    corrIndex = 11;
                    break;
                case "Latent Heat":
                    corrIndex = 3;
                    break;
                case "Sat Liquid Density":
                    corrIndex = 4;
                    break;
                case "Sat Solid Density":
                    corrIndex = 12;
                    break;
                case "Sat Liquid Viscosity":
                    corrIndex = 7;
                    break;
                case "Sat Vapor Viscosity":
                    corrIndex = 8;
                    break;
                case "Sat Liq Therm Cond":
                    corrIndex = 5;
                    break;
                case "Sat Vap Therm Cond":
                    corrIndex = 6;
                    break;
                case "Surface Tension":
                    corrIndex = 9;
                    break;
            }
            return corrIndex;
        }

        /// <summary>
        /// maps the loaded binary data onto the attribute layout of the target databank format
        /// </summary>
        private ArrayList GetObjDataInTargetBankFormat(LMDataAccess dataAc, string dataType,
            string dbName, short loadedDBFormat,
            DataBankInfo dbankInfo, object propertyObj)
        {
            // The loaded bank's own layout is needed to find where each target attribute sits in
            // the loaded record.
            DataBankInfo loadedDBInfo = dataAc.getDataBankInfo(dataType, loadedDBFormat);

            ArrayList dbData = new ArrayList();

            int numAttr;
            // Builds one entry per target attribute. An ignored attribute gets a single DUndef, an
            // attribute whose name matches exactly gets the loaded array (whose length comes from
            // the loaded record), and a missing attribute gets DATALENGTH DUndefs. For example,
            // target attributes aij, tMin and cij, with only aij loaded, give the loaded aij data,
            // then {DUndef}, then {DUndef}.
            for (int i = 0; i < dbankInfo.ATTRNAMES.Length; i++)
            {
                if (ignoreLMParameter(dbankInfo, i)) 
                {
                    dbData.Add(new double[] { DUndef });
                    continue;
                }
                numAttr = dbankInfo.DATALENGTH[i];
                double[] bData = new double[numAttr];
                int k = -1;
                for (int j = 0; j < loadedDBInfo.ATTRNAMES.Length; j++)
                {
                    if (loadedDBInfo.ATTRNAMES[j].Equals(dbankInfo.ATTRNAMES[i]))
                    {
                        k = j;
                        break;
                    }
                }
                if (k > -1)
                    bData = (double[])((ArrayList)((ArrayList)propertyObj)[0])[k];
                else
                {
                    for (int j = 0; j < numAttr; j++)
                        bData[j] = DUndef;
                }
                dbData.Add(bData);
            }
            return dbData;
        }

    }
}
