/*
 * Shows the components read from a ThermoML file in a grid, lets the user supply the missing
 * details for each one, and on Ok adds them to a component library. Callers first fill the four
 * public hashtables and the context fields, then call SetComponentDtls to build the grid.
 * SetDiagnosticsMessage, SetStatusMessage and SetComponentDtls use Invoke to run on the UI thread,
 * so an import worker thread can call them. Ok, Cancel and the close box stay disabled until
 * SetStatusMessage receives "Import completed" or "Import aborted". After Ok,
 * GetThermoMLCompKeyTDMAlias reads the chosen aliases back out of the grid.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using TDMAccess;
using C1.Win.C1FlexGrid;

namespace TDMCtlLib
{
	public class ThermoMLDataCtl : Form
	{
        /// <summary>
        /// GetSystemMenu and EnableMenuItem are used only by CloseEnabled, to enable or grey the
        /// Close item of the window's system menu, which also enables or greys the title-bar close
        /// box.
        /// </summary>
        [DllImport("user32")]
		[DefaultDllImportSearchPaths(DllImportSearchPath.UserDirectories)]
		private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool revert);
		[DllImport("user32")]
		[DefaultDllImportSearchPaths(DllImportSearchPath.UserDirectories)]
		private static extern int EnableMenuItem(IntPtr hWndMenu, int itemID, int enable);
		/// <summary>
		/// SC_CLOSE is the Win32 system-menu command for Close, and the two MF_ values are the
		/// EnableMenuItem flags that enable or grey it.
		/// </summary>
		private const int SC_CLOSE = 0xF060;
		private const int MF_ENABLED = 0x00000000;
		private const int MF_GREYED = 0x00000001;
		/// <summary>
		/// Holds the last value given to CloseEnabled; the getter returns it and does not read the
		/// menu's real state.
		/// </summary>
		private bool closeBoxEnabled = true;

		public bool CloseEnabled
		{
			get
			{
				return closeBoxEnabled;
			}
			set
			{
				try
				{
					// Reading Handle creates the window handle if it does not exist yet, so this
					// works even when called from the constructor.
					IntPtr hMenu = GetSystemMenu(this.Handle, false);
					EnableMenuItem(hMenu, SC_CLOSE, ((value) ? MF_ENABLED : MF_GREYED));
				}
				catch (Exception e) when (e is EntryPointNotFoundException || e is DllNotFoundException)
				{
					// No user32 system menu here (Mono): the close box stays as it is.
				}
				// Set even when the native call was unavailable, so the getter reports the
				// requested state.
				closeBoxEnabled = value;
			}
		}

		/// <summary>
		/// The two component maps map a ThermoML key to an ArrayList whose element 0 is a string[]
		/// (element 0 of that is the common name) and whose element 1 is the formula. The two
		/// BasicDtls maps use the same keys and map them to [alias, BasicCompData, LibraryNode,
		/// sample data string] for components that already have library data.
		/// </summary>
		public Hashtable CASNCompMap,OrgCompMap,CASNCompTDMBasicDtlsMap,OrgCompTDMBasicDtlsMap;

		private System.Windows.Forms.Label label2;
        private C1.Win.C1FlexGrid.C1FlexGrid ComponentDtlsGrid;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.RichTextBox DiagnosticsCtl;
		private System.Windows.Forms.Label lblStatus;
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Holds one HostedControl for each "..." button, so the buttons can be moved whenever the
		/// grid scrolls or a column is resized.
		/// </summary>
		ArrayList hostedCtlList;
		/// <summary>
		/// currNode is the target library node; its file name locates the bank copy in the TDM temp
		/// folder. When autoExit is set, SetStatusMessage presses Ok or Cancel itself once the
		/// import ends.
		/// </summary>
		public LibraryNode currNode;
		public string currBank;
		public string primLibFile;
		public bool autoExit;
		

		public ThermoMLDataCtl()
		{
			// Required for Windows Form Designer support

			InitializeComponent();

			// The wait cursor and the disabled buttons remain until SetStatusMessage reports the
			// end of the import.
			this.UseWaitCursor = true;
			
			hostedCtlList = new ArrayList();
            // Cells move when the grid scrolls or a column is resized, but hosted buttons do not,
            // so both events reposition them.
            ComponentDtlsGrid.AfterScroll += new RangeEventHandler(ComponentDtlsGrid_AfterScroll);
            ComponentDtlsGrid.AfterResizeColumn += new RowColEventHandler(ComponentDtlsGrid_AfterResizeColumn);

			this.CloseEnabled = false;
			btnOk.Enabled = false;
			btnCancel.Enabled = false;
		}

        private void ComponentDtlsGrid_AfterResizeColumn(object sender, RowColEventArgs e)
        {
            updateGridCustomControl();
        }

        private void ComponentDtlsGrid_AfterScroll(object sender, RangeEventArgs e)
        {
            updateGridCustomControl();
        }

		public void SetComponentDtls()
		{
			// Grid calls must run on the UI thread, so a call from another thread re-enters this
			// method through Invoke.
			if(ComponentDtlsGrid.InvokeRequired)
			{
				ComponentDetailsDelegate dlgt=new ComponentDetailsDelegate(SetComponentDtls);
				this.Invoke(dlgt);
			}
			else
			{
				// Two header rows plus one row per map entry; for example, 3 Org entries and 2
				// CASN entries give 7 rows. Column 7 holds the "..." buttons.
				int rows = 0,cols = 8;
				// Data rows start at index 2 because rows 0 and 1 hold the group captions and the
				// column captions.
				int j,i=2;
				if(CASNCompMap != null)
					rows += CASNCompMap.Count;
				if(OrgCompMap != null)
					rows += OrgCompMap.Count;
				rows += 2;
                ComponentDtlsGrid.AllowMerging = C1.Win.C1FlexGrid.AllowMergingEnum.Free;
                ComponentDtlsGrid.AllowSorting = AllowSortingEnum.None;

                ComponentDtlsGrid.SuspendLayout();
                ComponentDtlsGrid.ScrollBars = ScrollBars.Both;
                
                ComponentDtlsGrid.Rows.Count = rows;
												        
                ComponentDtlsGrid.Cols.Count = cols;

				string key,MolFormula,CompName,CASNum=null,ThemlCompName,Alias,ZaldelinID;
                string[] matTemp;
                bool isCAS;
                ArrayList tdmbasic, ThermoMLData;

                // The Org map is listed first, so its rows come first; j == 1 marks rows from the
                // CASN map, and that flag is stored in each row's UserData.
                Hashtable[] compMap = new Hashtable[2] { OrgCompMap, CASNCompMap };
                Hashtable[] TDMBasicHash = new Hashtable[2] { OrgCompTDMBasicDtlsMap, CASNCompTDMBasicDtlsMap };
				for(j=0;j<compMap.Length;j++)
				{
                    Hashtable compHash = compMap[j];
					if(compHash != null)
					{
                        IDictionaryEnumerator compenum = compHash.GetEnumerator();

						while(compenum.MoveNext())
						{
							key = compenum.Key.ToString();
                            isCAS = false;
                            // A row counts as matched when the paired BasicDtls map holds the same
                            // key; matched rows get no button.
                            isCAS = TDMBasicHash[j].Contains(key);
                            ThermoMLData = compenum.Value as ArrayList;
							matTemp = (string[])ThermoMLData[0];
							ThemlCompName = matTemp[0];

                            ComponentDtlsGrid.Rows[i].Style = GetGridStyle("READ-ONLY");
                            ComponentDtlsGrid.Rows[i].AllowEditing = false;

							if(isCAS) 
							{
								tdmbasic = TDMBasicHash[j][key] as ArrayList;
								Alias = tdmbasic[0].ToString();
								BasicCompData bcd = tdmbasic[1] as BasicCompData;
								// A CASNO of zero or less leaves the CAS column empty.
								if(bcd.CASNO > 0)
									CASNum = CASNo.getCASString(bcd.CASNO);
								else
									CASNum = "";
								MolFormula = bcd.MOLFORMULA;
								
                                CompName = bcd.CompName;
                                ZaldelinID = bcd.zaldelinID.ToString();
								// A four-element UserData (LibraryNode, sample data, key, CASN
								// flag) marks a matched row. btnOk_Click and
								// GetThermoMLCompKeyTDMAlias tell the two row kinds apart by
								// length: four here, two for unmatched rows.
								ComponentDtlsGrid.Rows[i].UserData = new object[4] {
								tdmbasic[2] as LibraryNode,tdmbasic[3].ToString(),key,((j==1) ? true : false)};
							}
							else 
							{
								Alias = "";
								// For unmatched CASN-map rows the key itself is shown as the CAS
								// number.
								if(j==1) CASNum = key; else CASNum = "";
								MolFormula = ThermoMLData[1].ToString();
								ZaldelinID = "";
								CompName = "";

								// put custom control here
								Button btn = new Button();
								btn.Text = "...";
								btn.Click += new EventHandler(userCompBtn_Click);
								
								// The tag carries the row index as a string, plus the name data,
								// formula and CAS, so the click handler can prefill the dialog and
								// write back to this row.
								object[] btntag = new object[4] {i.ToString(),matTemp,MolFormula,CASNum};
								btn.Tag = btntag;
								// The button is placed over column 7 of row i.
								HostedControl hc = new HostedControl(ComponentDtlsGrid,btn,i,7);
								hostedCtlList.Add(hc);
								ComponentDtlsGrid.SetCellStyle(i,4,GetGridStyle("COMP-UNDEFINED"));
                                ComponentDtlsGrid.SetCellStyle(i, 5, GetGridStyle("COMP-UNDEFINED"));
								ComponentDtlsGrid.SetCellStyle(i,6,GetGridStyle("COMP-UNDEFINED"));
                                // The COMP-UNDEFINED style draws red borders on columns 4 to 7
                                // until the user supplies details.
                                ComponentDtlsGrid.SetCellStyle(i, 7, GetGridStyle("COMP-UNDEFINED"));
								ComponentDtlsGrid.Rows[i].UserData = new object[2] {key,((j==1) ? true : false)};
							}
							
							// S.No counts data rows from 1: row index 2 shows "1".
							ComponentDtlsGrid[i,0] = (i-1).ToString();
                            ComponentDtlsGrid[i, 1] = CASNum;
							ComponentDtlsGrid[i,2] = MolFormula;
							ComponentDtlsGrid[i,3] = ThemlCompName;
							ComponentDtlsGrid[i,4] = CompName;
							ComponentDtlsGrid[i,5] = Alias;
                            ComponentDtlsGrid[i, 6] = ZaldelinID;
							i++;
						}

					}
				}
				// Only row 0 is fixed. Free merging, together with AllowMerging on row 0, lets the
				// three "TDM" captions merge into one.
				ComponentDtlsGrid.Cols.Frozen = 1;
                ComponentDtlsGrid.Rows.Frozen = 1;
				ComponentDtlsGrid.Rows.Fixed = 1;
				ComponentDtlsGrid.AutoSizeCols(20);        
				ComponentDtlsGrid.AutoResize = true; 
				ComponentDtlsGrid.Cols[0].AllowResizing = true;
				ComponentDtlsGrid.Rows[0].AllowMerging = true;
				ComponentDtlsGrid[1,0] = "S.No";
				ComponentDtlsGrid[1,1] = "CASN";
                ComponentDtlsGrid[1, 2] = "Formula";
				ComponentDtlsGrid[0,3] = "ThermoML";
                ComponentDtlsGrid[1, 3] = "Common Name";
				ComponentDtlsGrid[0,4] = "TDM";
				ComponentDtlsGrid[0,5] = "TDM";
				ComponentDtlsGrid[0,6] = "TDM";
                ComponentDtlsGrid[1, 4] = "Component Name";
                ComponentDtlsGrid[1, 5] = "Alias";
                ComponentDtlsGrid[1, 6] = "Zaldelin Id";
				
				
				// Buttons are positioned only after column sizes are final.
				updateGridCustomControl();
                ComponentDtlsGrid.ResumeLayout(false);
			}

		}

		private void userCompBtn_Click(object sender, EventArgs e)
		{
			UserCompDialog ucd = new UserCompDialog();
			ucd.COMPONENTADDMODE = e_CompAddMode.THERMOML;
			ucd.BANKNAME = currBank;
			TdmUtils tdmutils = new TdmUtils();
			// The dialog works on the temp-folder copy of the current library, whose name comes
			// from currNode.Path.
			string dbname = (TDMInstallInfo.GetInstance().TDM_TMP_FOLDER_PATH + "\\" + tdmutils.GetFileNameOnly(currNode.Path));
			dbname = tdmutils.GetLbFilepath(dbname, true);
			ucd.LIBOPEN = dbname;
			ucd.LIBPRIM = primLibFile;
			ucd.DBTYPE = "PURECOMP";
			object[] tag = (object[])((Button)sender).Tag;
			string[] matTemp = (string[])tag[1];
			string casnCompName = tag[3].ToString();

            // The text "Invalid Number" is passed to the dialog as an empty CAS value.
            if (casnCompName.Equals("Invalid Number"))
                casnCompName = "";

			ucd.SetComponentDetails(matTemp[0],matTemp,casnCompName,tag[2].ToString());
			ucd.ShowDialog();
			if(ucd.DialogResult == DialogResult.OK)
			{
				string ThemlCompName,CompName,CASNum,MolFormula,ZaldelinID;
				ucd.GetComponentDetails(out ThemlCompName,out CompName,out CASNum,out MolFormula,out ZaldelinID);
				int forRow;
				
				// The target row comes from the button tag; if the index does not parse, nothing
				// is written back.
				if(int.TryParse(tag[0].ToString(),System.Globalization.NumberStyles.Any,null,out forRow))
				{
					// The dialog's outputs go into columns 4, 5 and 6 and then 1 and 2. The
					// COMP-DEFINED style replaces the red borders with blue ones.
					ComponentDtlsGrid.SetCellStyle(forRow,4,GetGridStyle("COMP-DEFINED"));
					ComponentDtlsGrid[forRow,4] = ThemlCompName;
                    ComponentDtlsGrid.SetCellStyle(forRow, 5, GetGridStyle("COMP-DEFINED"));
                    ComponentDtlsGrid[forRow, 5] = CompName;
					ComponentDtlsGrid.SetCellStyle(forRow,6,GetGridStyle("COMP-DEFINED"));
                    int sID = 0;
                    // An unparseable id is stored as 0. That is a non-empty value, so it still
                    // passes the check in btnOk_Click.
                    int.TryParse(ZaldelinID, System.Globalization.NumberStyles.Any, null, out sID);
                    ComponentDtlsGrid[forRow, 6] = sID;

					ComponentDtlsGrid.SetCellStyle(forRow,7,GetGridStyle("COMP-DEFINED"));
					ComponentDtlsGrid[forRow,1] = CASNum;
					ComponentDtlsGrid[forRow,2] = MolFormula;
				}
			}
			ucd.Dispose();
		}

        /// <summary>
        /// Returns a named style, creating it on first request with its colour. Any name other than
        /// the three handled here returns null unless the collection already has it.
        /// </summary>
        private CellStyle GetGridStyle(string styleType)
        {
            CellStyle rValue = null;
            if (ComponentDtlsGrid.Styles.Contains(styleType))
                rValue = ComponentDtlsGrid.Styles[styleType];
            else
            {
                switch (styleType)
                {
                    case "READ-ONLY":
                      rValue = ComponentDtlsGrid.Styles.Add(styleType);
                      rValue.BackColor = Color.LightGray;
                      break;
                    case "COMP-UNDEFINED":
                      rValue = ComponentDtlsGrid.Styles.Add(styleType);
                      rValue.Border.Color = Color.Red;
                      break;
                    case "COMP-DEFINED":
                      rValue = ComponentDtlsGrid.Styles.Add(styleType);
                      rValue.Border.Color = Color.Blue;
                      break;
                }
            }
            return rValue;
        }

		private void updateGridCustomControl()
		{
			foreach(HostedControl hgc in hostedCtlList)
				hgc.UpdatePosition();
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			bool completed = true;
			string libName,allias;
            int zaldelinID,molwt;
			LMDataAccess lma = null;
			// Every data row needs columns 2, 4, 5 and 6 filled; the first incomplete row stops
			// the check, and nothing is added.
			for(int i=2;i<ComponentDtlsGrid.Rows.Count;i++)
			{
				if(!(IsNonEmptyDataInGridCell(i,2) && IsNonEmptyDataInGridCell(i,4) && IsNonEmptyDataInGridCell(i,5)) || !IsNonEmptyDataInGridCell(i,6))
				{
					completed = false;
					break;
				}
			}
			if(!completed)
			{
				MessageBox.Show(this,"Please provide details for the component(s) imported from ThermoML file.","Incomplete component details",MessageBoxButtons.OK,MessageBoxIcon.Hand);
			}
			else
			{
				libName = this.currNode.Path;
                lma = null;
				for(int i=2;i<ComponentDtlsGrid.Rows.Count;i++)
				{
					allias = ComponentDtlsGrid[i,5].ToString();
					// lma is reset for each row, so a library that fails to open skips only that
					// row.
					lma = null;
					System.IO.FileInfo primFileInfo = new System.IO.FileInfo(currNode.Path);
					string bankLibPath = TDMInstallInfo.GetInstance().TDM_TMP_FOLDER_PATH + "\\" + primFileInfo.Name;
					if(ComponentDtlsGrid.Rows[i].UserData != null)
					{
						object[] compdata = (object[]) ComponentDtlsGrid.Rows[i].UserData;
						if(compdata != null && compdata.Length == 4)
						{
                            LibraryNode org = compdata[0] as LibraryNode;
                            string orgLibCompSmplData = compdata[1].ToString();
							
                            //open component library and add the component
                            if (LMDataAccess.tryOpenLibFile(org.Path, org.Password, org.UserAccess,(int) LMDataAccess.OPENMODE.ReadOnly))
                                lma = LMDataAccess._instance;
                            // A matched row is copied from its source library (opened read-only)
                            // into the bank copy in the temp folder.
                            if (lma != null)
							{
                                lma = LMDataAccess.instance(org.Path, (int)LMDataAccess.OPENMODE.ReadOnly);
                                lma.setContextNode(currNode);
                                lma.addComponent(primLibFile, orgLibCompSmplData, bankLibPath, currBank, "PURECOMP", allias);
                                lma.releaseLib();
							}
						}
						else if(compdata != null && compdata.Length == 2)
						{
							// TryParse leaves the result at 0 when the cell text does not parse.
							int.TryParse(ComponentDtlsGrid[i,6].ToString(),System.Globalization.NumberStyles.Any,null,out zaldelinID);
							int.TryParse(ComponentDtlsGrid[i,1].ToString(),System.Globalization.NumberStyles.Any,null,out molwt);

                            //open custom component library and add the component
                            if (LMDataAccess.tryOpenLibFile(bankLibPath, currNode.Password, currNode.UserAccess, (int)LMDataAccess.OPENMODE.ReadWrite))
                                lma = LMDataAccess._instance;
                            // An unmatched row is added as a user component to the bank copy,
                            // which is opened read-write.
                            if (lma != null)
							{
                                bool rValue = lma.addUserComponent(bankLibPath, currBank, "PURECOMP", zaldelinID, ComponentDtlsGrid[i, 4].ToString(), allias,molwt,ComponentDtlsGrid[i,2].ToString());
                                lma.releaseLib();
							}
                        }
                    }
                }
				// The dialog closes with OK even when some rows could not be added.
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
		}
		
		private void btnCancel_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

        /// <summary>
        /// Null and whitespace-only values both count as empty.
        /// </summary>
        private bool IsNonEmptyDataInGridCell(int ro, int col)
        {
            object o = ComponentDtlsGrid[ro, col];
            return (o != null && o.ToString().Trim().Length > 0);
        }

		/// <summary>
		/// Builds two maps from ThermoML key to alias, using the CASN flag in each row's UserData.
		/// A flag of true fills CASNCompTDMAliasMap; false fills OrgCompTDMAliasMap.
		/// </summary>
		public void GetThermoMLCompKeyTDMAlias(out Hashtable OrgCompTDMAliasMap,out Hashtable CASNCompTDMAliasMap)
		{
			OrgCompTDMAliasMap = new Hashtable();
			CASNCompTDMAliasMap = new Hashtable();

			bool isOrg;
			string tThermoComp,alias;int index;
			for(int i=2;i<ComponentDtlsGrid.Rows.Count;i++)
			{
				if(ComponentDtlsGrid.Rows[i].UserData != null)
				{
					object[] others = (object[]) ComponentDtlsGrid.Rows[i].UserData;

					if(ComponentDtlsGrid[i,5] != null)
					{
						alias = ComponentDtlsGrid[i,5].ToString();
						index = alias.IndexOf(",");
						// Only the text before the first comma is kept: "water,H2O" becomes
						// "water". A comma at index 0 leaves the alias unchanged.
						if(index > 0) alias = alias.Substring(0,index);
						if(others.Length == 4)
						{
							tThermoComp = others[2].ToString();
							isOrg = (bool) others[3];
						}
						else
						{
							tThermoComp = others[0].ToString();
							isOrg = (bool) others[1];
						}
						// Hashtable.Add throws if the same key appears on two rows that go to the
						// same map.
						if(isOrg)
							CASNCompTDMAliasMap.Add(tThermoComp,alias);
						else
							OrgCompTDMAliasMap.Add(tThermoComp,alias);
					}
				}
			}
		}

        public void SetDiagnosticsMessage(string message)
        {
            if (DiagnosticsCtl.InvokeRequired)
            {
                DiagnosticsMessageDelegate dlgt = new DiagnosticsMessageDelegate(SetDiagnosticsMessage);
                this.Invoke(dlgt, new object[] { message });
            }
            else
            {
                // Messages are appended with no separator, so callers supply their own line
                // breaks. Refresh repaints the form so the text shows while the import runs.
                DiagnosticsCtl.Text += message;
                this.Refresh();
            }
        }

		public void SetStatusMessage(string message)
		{
            if (lblStatus.InvokeRequired)
            {
                StatusDelegate dlgt = new StatusDelegate(SetStatusMessage);
                this.Invoke(dlgt, new object[] { message });
            }
            else
            {
                lblStatus.Text = message;
                // Only these two exact strings end the wait state. Ok is enabled only on "Import
                // completed", while Cancel and the close box are enabled on both.
                if (message.Equals("Import completed") || message.Equals("Import aborted"))
                {
                    this.UseWaitCursor = false;
                    this.CloseEnabled = true;
                    btnOk.Enabled = message.Equals("Import completed");
                    btnCancel.Enabled = true;

                    if (autoExit)
                    {
                        if (btnOk.Enabled)
                        {
                            // With autoExit set, a completed import runs the Ok logic and an
                            // aborted one runs Cancel, without any user action.
                            btnOk_Click(new object(), new EventArgs());
                        }
                        else
                        {
                            btnCancel_Click(new object(), new EventArgs());
                        }
                    }
                }
                this.Refresh();
            }

		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{

			// Releases the designer components container before the base form disposes.
			if( disposing )
			{
				if ( components != null ) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ThermoMLDataCtl));
            this.label2 = new System.Windows.Forms.Label();
            this.ComponentDtlsGrid = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.DiagnosticsCtl = new System.Windows.Forms.RichTextBox();
            this.lblStatus = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.ComponentDtlsGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(39, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(129, 17);
            this.label2.TabIndex = 107;
            this.label2.Text = "Component details:";
            // 
            // ComponentDtlsGrid
            // 
            this.ComponentDtlsGrid.BackColor = System.Drawing.Color.White;
            this.ComponentDtlsGrid.ColumnInfo = "0,0,0,0,0,100,Columns:";
            this.ComponentDtlsGrid.ForeColor = System.Drawing.SystemColors.WindowText;
            this.ComponentDtlsGrid.Location = new System.Drawing.Point(42, 29);
            this.ComponentDtlsGrid.Name = "ComponentDtlsGrid";
            this.ComponentDtlsGrid.Rows.Count = 0;
            this.ComponentDtlsGrid.Rows.Fixed = 0;
            this.ComponentDtlsGrid.Rows.MinSize = 18;
            this.ComponentDtlsGrid.Size = new System.Drawing.Size(768, 136);
            this.ComponentDtlsGrid.Styles = new C1.Win.C1FlexGrid.CellStyleCollection(resources.GetString("ComponentDtlsGrid.Styles"));
            this.ComponentDtlsGrid.TabIndex = 108;
            this.ComponentDtlsGrid.UseWaitCursor = true;
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(349, 597);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 109;
            this.btnOk.Text = "Ok";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(468, 597);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 110;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // DiagnosticsCtl
            // 
            this.DiagnosticsCtl.Location = new System.Drawing.Point(42, 180);
            this.DiagnosticsCtl.Name = "DiagnosticsCtl";
            this.DiagnosticsCtl.Size = new System.Drawing.Size(768, 354);
            this.DiagnosticsCtl.TabIndex = 111;
            this.DiagnosticsCtl.Text = "";
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Location = new System.Drawing.Point(39, 554);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(56, 17);
            this.lblStatus.TabIndex = 112;
            this.lblStatus.Text = "Status :";
            // 
            // ThermoMLDataCtl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(847, 632);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.DiagnosticsCtl);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.ComponentDtlsGrid);
            this.Controls.Add(this.label2);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ThermoMLDataCtl";
            this.Text = "ThermoML Data Import";
            this.UseWaitCursor = true;
            ((System.ComponentModel.ISupportInitialize)(this.ComponentDtlsGrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion

	}
}
