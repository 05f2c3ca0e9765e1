/*
 * Shows a dialog where the user picks a "Library::Bank" entry and types a component alias, then
 * either records that alias for a regression component or adds the component to the open library's
 * bank. On load it tries to open each known library, lists its databanks of the current type in
 * DBBox, and enables the inputs only when at least one entry was found. The caller sets DBTYPE,
 * BANKNAME, Library, LIBOPEN, LIBPRIM, ISREGRESS and COMPONENTADDMODE before showing it, because
 * Load and the OK handler read them. The "..." button opens a CompSelect picker whose events write
 * the chosen alias and bank back into this dialog. OK (on success) and Cancel both dispose the
 * form, and COMPNAME then holds the alias, null after a failed add, or "" after Cancel.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;

using TDMAccess;

namespace TDMCtlLib
{
	/// <summary>
	/// Summary description for NewCompDlg.
	/// </summary>
	public class NewCompDlg : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox newCompTB;
		private System.Windows.Forms.Button btn_OK;
		private System.Windows.Forms.Button btn_Cancel;
		private System.Windows.Forms.Label label1;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button button1;
		/// <summary>
		/// Set from the alias box by OK. It is reset to null when an add fails and to "" by Cancel,
		/// so callers can tell these outcomes apart.
		/// </summary>
		public string compName = null;
		public string COMPNAME
		{
			get
			{
				return compName;
			}
		}

		CompSelect sList = null;
        bool IsRegress = false;
		public bool ISREGRESS
		{
			get { return IsRegress;}
			set {IsRegress = value;}
		}
		private bool copyCanceled = false;
		public bool CopyCanceled
		{
			get{return copyCanceled;}
			set{copyCanceled = value;}
		}
		private string libOpen = null;

		public string LIBOPEN
		{
			get{return libOpen;}
			set{libOpen = value;}
		}
		private string libPrim = null;

		public string LIBPRIM
		{
			get{return libPrim;}
			set{libPrim = value;}
		}
		private string dbtype;

		public string DBTYPE
		{
			get{return dbtype;}
			set
			{ 
				dbtype = value;
				// actualDbType keeps the caller's value even after dbtype is later changed by
				// COMPONENTADDMODE (NEW gives "PURECOMP") or by the AZEO rewrite in OK. Setting
				// DBTYPE after COMPONENTADDMODE overwrites that "PURECOMP".
				actualDbType = value;
			}
		}
		private string bankname;

		public string BANKNAME
		{
			get{return bankname;}
			set{bankname = value;}
		}
		private bool result = false;

		public bool RESULT
		{
			get{return result;}
			set{result = value;}
		}
		private LibraryNode library;

		//library opened...
		public LibraryNode Library
		{
			get{return library;}
			set{library = value;}
		}
		private System.Windows.Forms.ToolTip toolTip1;
		public System.Windows.Forms.ComboBox DBBox;
		private System.Windows.Forms.Label label2;
		string selectedComp;
		Hashtable tdmLibrarties;
		private TreeView libraryView;

		public object Libraries
		{
			set{tdmLibrarties = (Hashtable)value;}
		}
		
		
		RegressComponent rgComp = null;
		/// <summary>
		/// Cached dialog reused by getInstance until it is disposed.
		/// </summary>
		private static NewCompDlg _instance;
		string actualDbType;
		e_CompAddMode compAddMode = e_CompAddMode.KNOWN;
		public e_CompAddMode COMPONENTADDMODE
		{
			get{return compAddMode;}
			set{compAddMode = value;if(compAddMode == e_CompAddMode.NEW) dbtype="PURECOMP";}
		}
		public TreeView LibraryView
		{
			set{libraryView = value;}
		}
		public NewCompDlg()
		{
			InitializeComponent();
		}

		/// <summary>
		/// OK and Cancel dispose the form, so the call after a dialog closes builds a fresh
		/// instance instead of returning the disposed one.
		/// </summary>
		public static NewCompDlg getInstance()
		{
			if (_instance == null || _instance.IsDisposed)
				_instance = new NewCompDlg();
			return _instance;
		}

		public void NewCompDlg_Load(object sender, EventArgs e)
		{
			LibraryInfo infoInst = LibraryInfo.GetInstance();
			LibraryNode[] buffer =  infoInst.GetAllLibraries();
			DBBox.Items.Clear();
			LibraryNode node = null;
			LMDataAccess dummy = LMDataAccess.instance();
			string[] databanks = null;
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			int len = 0;
			int nums = buffer.Length;
			bool success = true;
			for(int i = 0; i < nums; i++)
			{
				node = buffer[i] as LibraryNode;
				success = false;
				// A library is skipped when UserAccess is 2 and the password is empty; otherwise
				// an open is attempted, and a throw only drops that library from the list.
				if(node.UserAccess !=  2 || node.Password.Length > 0)
				{
					try
					{
						LMDataAccess.tryOpenLibFile(node.Path,node.Password,node.UserAccess,0);
						success = true;
					}
					catch(Exception  )
					{
						success = false;
					}
				}
				if(success)
				{
					dummy = LMDataAccess.instance();
					// Only banks of the current dbtype are listed, each shown as "LibName::Bank".
					databanks =  dummy.getDataBanks(dbtype,node.Path,"",0);
					len = databanks.Length;
					for(int j = 0; j < len; j++)
					{	
						if(ISREGRESS)
						{
							sb.Append(node.LibName);
							sb.Append("::");
							sb.Append(databanks[j]);
							databanks[j]= sb.ToString();
							DBBox.Items.Add(databanks[j]);
							// Removing the entry's full length empties the builder, so the next
							// entry starts clean.
							sb.Remove(0, databanks[j].Length);
						}
						else
						{
							// Outside regression mode, entries are listed only when they are not
							// the currently open bank (library and bank names compared
							// case-insensitively) and not from a local library. Here library and
							// bankname must be set by the caller.
							bool allow = (library.LibName.ToUpper().Equals(node.LibName.ToUpper()) && databanks[j].ToUpper().Equals(bankname.ToUpper())) || node.Local;
							if(!allow)
							{

								sb.Append(node.LibName);
								sb.Append("::");
								sb.Append(databanks[j]);
								databanks[j]= sb.ToString();
								DBBox.Items.Add(databanks[j]);
								sb.Remove(0, databanks[j].Length);
							}
						}
					}
					dummy.closeFile();
					
				}
			}
			if(DBBox.Items.Count > 0)
			{ 	bool setDefaultDB = true;
				// The first entry containing "ZALDELIN" is preferred as the default; otherwise the
				// first entry is used.
				foreach (object obj in DBBox.Items)
				{
					if (obj.ToString().IndexOf("ZALDELIN") != -1)
					{
						DBBox.Text=obj.ToString();
						setDefaultDB = false;
						break;
					}
				}
				if(setDefaultDB)
				{
					DBBox.Text = DBBox.Items[0].ToString();
				}
			}
			// With no entries, OK, the alias box and the picker button stay disabled, so the user
			// can only cancel.
			bool val = DBBox.Items.Count > 0;
			DBBox.Enabled = val;
			btn_OK.Enabled = val;
			newCompTB.Enabled = val;
			button1.Enabled = val;

		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewCompDlg));
			this.newCompTB = new System.Windows.Forms.TextBox();
			this.btn_OK = new System.Windows.Forms.Button();
			this.btn_Cancel = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.button1 = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.DBBox = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// newCompTB
			// 
			this.newCompTB.Location = new System.Drawing.Point(86, 83);
			this.newCompTB.Name = "newCompTB";
			this.newCompTB.Size = new System.Drawing.Size(192, 22);
			this.newCompTB.TabIndex = 0;
			// 
			// btn_OK
			// 
			this.btn_OK.Location = new System.Drawing.Point(173, 138);
			this.btn_OK.Name = "btn_OK";
			this.btn_OK.Size = new System.Drawing.Size(77, 28);
			this.btn_OK.TabIndex = 1;
			this.btn_OK.Text = "OK";
			this.btn_OK.Click += new System.EventHandler(this.btn_OK_Click_1);
			// 
			// btn_Cancel
			// 
			this.btn_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btn_Cancel.Location = new System.Drawing.Point(259, 138);
			this.btn_Cancel.Name = "btn_Cancel";
			this.btn_Cancel.Size = new System.Drawing.Size(77, 28);
			this.btn_Cancel.TabIndex = 2;
			this.btn_Cancel.Text = "Cancel";
			this.btn_Cancel.Click += new System.EventHandler(this.btn_Cancel_Click);
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(29, 83);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(48, 19);
			this.label1.TabIndex = 3;
			this.label1.Text = "Alias";
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(298, 83);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(38, 27);
			this.button1.TabIndex = 4;
			this.button1.Text = "...";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// DBBox
			// 
			this.DBBox.Items.AddRange(new object[] {
														"ZALDELIN",
														"PROCESS",
														"OLILIB"});
			this.DBBox.Location = new System.Drawing.Point(86, 28);
			this.DBBox.Name = "DBBox";
			this.DBBox.Size = new System.Drawing.Size(202, 24);
			this.DBBox.TabIndex = 5;
			this.DBBox.Text = "ZALDELIN";
			// 
			// label2
			// 
			this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label2.Location = new System.Drawing.Point(10, 37);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(67, 18);
			this.label2.TabIndex = 6;
			this.label2.Text = "Databank";
			// 
			// NewCompDlg
			// 
			this.AcceptButton = this.btn_OK;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.CancelButton = this.btn_Cancel;
			this.ClientSize = new System.Drawing.Size(355, 176);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.DBBox);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btn_Cancel);
			this.Controls.Add(this.btn_OK);
			this.Controls.Add(this.newCompTB);
			this.Icon =((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NewCompDlg";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "Add Component";
			this.Load += new System.EventHandler(this.NewCompDlg_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#region event handling
		
		//ok clicked
		private void btn_OK_Click_1(object sender,EventArgs e)
		{
            
			if(ISREGRESS)
			{
				// Regression mode only records the alias and its id; it does not check that the
				// component exists in the bank.
				LibraryInfo LibInfo = LibraryInfo.GetInstance();
				string t = DBBox.Text;
				// Text without ':' keeps the dialog open. For "LIB1::BANKA", libName is "LIB1" (before the
				// first ':') and dbName is "BANKA" (after the last ':').
				if (t.IndexOf(":") == -1) return;
				string libName = t.Substring(0,t.IndexOf(":"));
				string dbName = t.Substring(t.LastIndexOf(":")+1);
				LibraryNode ln = LibInfo.GetLibrary(libName);
				string path = ln.Path;
				
				compName = newCompTB.Text;
				// An empty alias keeps the dialog open with no message.
				if (compName == "") return;
                
				rgComp = RegressComponent.getInstance();
				rgComp.Alias = compName;
				LMDataAccess dummy = LMDataAccess._instance;
				// Uses the library path parsed from the selected entry to look up the component id
				// for the alias.
				rgComp.CompTid = dummy.getCompID(path, compName);
			}
			else{
				compName = newCompTB.Text;
				if (compName == "") return;

				LMDataAccess dummy = null ;
				// OpenLib returns null when opening LIBOPEN throws, and the dialog then stays open
				// without a message.
				dummy = OpenLib(0);
				if(dummy == null) return;
				LibraryInfo info = LibraryInfo.GetInstance();
				string t = DBBox.Text;
				if(t.IndexOf(":") == -1) return;
				string libName = t.Substring(0,t.IndexOf(":"));
				string dbName = t.Substring(t.LastIndexOf(":")+1);
				LibraryNode node = info.GetLibrary(libName);
				string path = node.Path;
				System.Collections.ArrayList dummylist =null,dAliasList = null;
				System.Collections.ArrayList dIdList = null,ipParamSetArray = null, AnalysisObjArray = null;
				System.Collections.ArrayList bankIdList = null, bankAnalysisObjArray = null;
				int tpCount = 0;
                // This first read is of the target bank (bankname). idx is the position of the
                // upper-cased alias among its ids and shows whether the component is already
                // there.
                dummylist = dummy.getComponents(bankname,bankname,dbtype,true,libPrim,out dIdList,out dAliasList,
					out ipParamSetArray, out AnalysisObjArray ,out tpCount);
				int idx = dIdList.IndexOf(compName.ToUpper());
				int existingTid =  -1;
				dummylist.Clear();
				dummylist = null;
				dIdList.Clear();
				dAliasList.Clear();
				dAliasList = null;
				ipParamSetArray.Clear();
				ipParamSetArray = null;
				AnalysisObjArray.Clear();
				ArrayList idList = null, aliasList = null;
			
				if(idx != -1)
				{
					// Outside COPY mode the overwrite prompt appears here only for PURECOMP; other
					// types keep Yes and are asked later in the upgrade branch.
					if(compAddMode != e_CompAddMode.COPY)
					{
						DialogResult userResponse = DialogResult.Yes;
						if(actualDbType.Equals("PURECOMP"))
						{
							userResponse = MessageBox.Show(this,"The component you are trying to add: " + compName + 
							"\nalready exists in this databank, Overwrite?",
							"Component already in", MessageBoxButtons.YesNo,MessageBoxIcon.Question,MessageBoxDefaultButton.Button1,MessageBoxOptions.RightAlign); 
						}
						if(userResponse == DialogResult.No)
						{
							return;
						}
					}

				}

				// Switches to the source library from the selected entry. Libraries with
				// UserAccess 0 open directly; others first go through tryOpenLibFile with the
				// stored password.
				if(node.UserAccess == 0)
					dummy = LMDataAccess.instance(path,0);
				else
				{
					LMDataAccess.tryOpenLibFile(path, node.Password, node.UserAccess,0);
					dummy = LMDataAccess.instance(path,0);
				}
				// System and corporate libraries are read through the cached component list, and
				// others are read directly.
				if(node.IsSystemOrCorpLib)
					dummylist = dummy.getCachedComponents(dbName,dbName,dbtype,true,libPrim,out dIdList,out dAliasList,
					out ipParamSetArray, out AnalysisObjArray ,out tpCount);
				else
					dummylist = dummy.getComponents(dbName,dbName,dbtype,true,libPrim,out dIdList,out dAliasList,
						out ipParamSetArray, out AnalysisObjArray ,out tpCount);
				
				// The alias must exist in the selected source bank. Otherwise the user is told,
				// compName becomes null, and the dialog stays open.
				if(dIdList.IndexOf(compName.ToUpper()) == -1)
				{
					dummylist.Clear();
					dummylist = null;
					dIdList.Clear();
					dAliasList.Clear();
					dAliasList = null;
					ipParamSetArray.Clear();
					ipParamSetArray = null;
					AnalysisObjArray.Clear();
					MessageBox.Show(this,"The component alias you have entered: " + compName + " is not found in " + t + ".\nPlease check the name and make sure that it exists.",
						"Add Known Component Failed",MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					compName = null;
					return;
				}
				
				dummylist.Clear();
				dummylist = null;
				dIdList.Clear();
				dAliasList.Clear();
				dAliasList = null;
				ipParamSetArray.Clear();
				ipParamSetArray = null;
				AnalysisObjArray.Clear();

				dummy = OpenLib(0);
				// idList is the target bank's id list under the caller's type, and the upgrade
				// branch uses it for the non-PURECOMP overwrite check.
				dummy.getComponents(libOpen,bankname,actualDbType,true,out idList,out aliasList);
				
				//Upgrade case
				if(compAddMode != e_CompAddMode.COPY && (node.IsSystemOrCorpLib || libName.Equals(library.LibName)))
				{
					// In this branch the component is added straight from the source bank, either
					// because the mode is not COPY and the source is a system or corporate library
					// or the open library itself.
					if(node.UserAccess == 0)
						dummy = LMDataAccess.instance(path,0);
					else
					{
						LMDataAccess.tryOpenLibFile(path, node.Password, node.UserAccess,0);
						dummy = LMDataAccess.instance(path,0);
					}
					dummy.setContextNode(library);
					// Only the dbtype field is rewritten. addComponent below is passed
					// actualDbType.
					if(dbtype.ToUpper().StartsWith("AZEO")) dbtype = "AZEOTROP";
					if(!actualDbType.Equals("PURECOMP"))
					{
						if(idList != null && idList.Count > 0)
						{
							// The alias is matched as typed here, without upper-casing.
							if(idList.IndexOf(compName) != -1)
							{
								DialogResult userResponse = MessageBox.Show(this,"The component you are trying to add: " + compName + 
									"\nalready exists in this databank, Overwrite?",
									"Component already in", MessageBoxButtons.YesNo,MessageBoxIcon.Question,MessageBoxDefaultButton.Button1,MessageBoxOptions.RightAlign); 
						
								if(userResponse == DialogResult.No)
									return;
							}
						}
					}
					
					result = dummy.addComponent(path,dbName,libOpen,bankname,actualDbType,compName);
				}
				else
				{
					// dIdList and AnalysisObjArray already hold the source bank's lists. The ids
					// and analysis objects of every bank of this type in LIBOPEN are appended to
					// them, so both grow together.
					string[] databanks = dummy.getDataBanks(dbtype,libOpen,libOpen,0);
					int total = databanks.Length;
					//Get corp/system bank data...
					for(int m = 0; m < total; m++)
					{
						dummylist = dummy.getComponents(databanks[m],databanks[m],dbtype,true,libPrim,out bankIdList,out dAliasList,
							out ipParamSetArray, out bankAnalysisObjArray ,out tpCount);
						AnalysisObjArray.AddRange(bankAnalysisObjArray);
						dIdList.AddRange(bankIdList);
						
						bankAnalysisObjArray.Clear();
						bankAnalysisObjArray = null;
						bankIdList.Clear();
						bankIdList = null;
					}
					if(node.UserAccess == 0)
						dummy = LMDataAccess.instance(path,0);
					else
					{
						LMDataAccess.tryOpenLibFile(path, node.Password, node.UserAccess,0);
						dummy = LMDataAccess.instance(path,0);
					}
					long tId = dummy.getCompID(path,compName);
					// Export and re-import is used when the source component's id appears among
					// the collected analysis objects, or always in COPY mode. Otherwise the
					// component is added directly.
					if(AnalysisObjArray.IndexOf(tId.ToString()) != -1 || compAddMode == e_CompAddMode.COPY)
					{
						if(actualDbType.Equals("PURECOMP"))
						{
							// This relies on dIdList and AnalysisObjArray staying index-aligned.
							// For example, an alias at index 3 takes its existing id from
							// AnalysisObjArray[3].
							idx = dIdList.IndexOf(compName.ToUpper());
							if(idx != -1)
							{
								existingTid = Convert.ToInt32(AnalysisObjArray[idx].ToString());
							}

							LMDataAccess.tryOpenLibFile(path, node.Password, node.UserAccess,0);
							dummy = LMDataAccess.instance();

							string tempFolder = TDMInstallInfo.GetInstance().TDM_TMP_FOLDER_PATH; 
							FileAccess fAccess = new FileAccess();
							fAccess.CreateDirectory(tempFolder);

							// The component is written to "<temp folder>\<alias>.xml", and the
							// same file is then edited and imported or handed on.
							string compXmlPath = tempFolder + "\\" + compName + ".xml";
							result = dummy.ExportComponentToXML(dbName,compName,compXmlPath);
							if(result)
							{
								
								dummy = OpenLib(0);
								// A new id is assigned even when an existing id will be used.
								int newTid = LMDataAccess.assignCompID();
								string xmlData = fAccess.getXmlData(compXmlPath);
								XmlDocument doc = new XmlDocument();
								doc.LoadXml(xmlData);
								
								// The "number" attribute of the root's first child is set to the
								// existing id if the alias was found, otherwise to the new id,
								// before the XML is saved back.
								if(existingTid != -1) doc.DocumentElement.FirstChild.Attributes["number"].Value = existingTid.ToString();
								else doc.DocumentElement.FirstChild.Attributes["number"].Value = newTid.ToString();								
								
								fAccess.setXmlData(compXmlPath,doc.OuterXml);
								if(compAddMode == e_CompAddMode.COPY)
								{
									
									// In COPY mode the edited XML goes to UserCompDialog instead
									// of being imported here. Cancelling that dialog sets
									// CopyCanceled, and result keeps the export's outcome.
									UserCompDialog frm = new UserCompDialog();
									frm.BANKNAME = bankname;
									frm.DBTYPE = "PURECOMP";
									frm.LIBOPEN = libOpen;
									frm.LIBPRIM = libPrim;
									frm.CurrentNodeData = library;
									frm.COMPONENTADDMODE = e_CompAddMode.COPY;
									frm.COMPXMLFILEPATH = compXmlPath;

									DialogResult ret = frm.ShowDialog();
									if(frm.DialogResult == DialogResult.Cancel)
									{
										copyCanceled = true;			
									}
								}
								else
								{
									
									if(node.UserAccess == 0)
										dummy = LMDataAccess.instance(path,0);
									else
									{
										LMDataAccess.tryOpenLibFile(path, node.Password, node.UserAccess,0);
										dummy = LMDataAccess.instance(path,0);
									}
						
									// Imports the edited XML into the target bank of LIBOPEN under
									// actualDbType.
									result = dummy.ImportComponentfromXML(compXmlPath,libOpen,bankname,actualDbType,library);
								}
							}
						}
						else
						{
							if(node.UserAccess == 0)
								dummy = LMDataAccess.instance(path,0);
							else
							{
								LMDataAccess.tryOpenLibFile(path, node.Password, node.UserAccess,0);
								dummy = LMDataAccess.instance(path,0);
							}
							dummy.setContextNode(library);
							if(dbtype.ToUpper().StartsWith("AZEO")) dbtype = "AZEOTROP";
							result = dummy.addComponent(path,dbName,libOpen,bankname,actualDbType,compName);
						}
					}
					else
					{
						if(node.UserAccess == 0)
							dummy = LMDataAccess.instance(path,0);
						else
						{
							LMDataAccess.tryOpenLibFile(path, node.Password, node.UserAccess,0);
							dummy = LMDataAccess.instance(path,0);
						}
						dummy.setContextNode(library);
						if(dbtype.ToUpper().StartsWith("AZEO")) dbtype = "AZEOTROP";
						result = dummy.addComponent(path,dbName,libOpen,bankname,actualDbType,compName);
					}
					
					AnalysisObjArray.Clear();
					AnalysisObjArray = null;
					dIdList.Clear();
					dIdList = null;
				}

				// On failure the message depends on actualDbType, compName becomes null, and the
				// dialog stays open for another try.
				if(result == false)
				{
					if(actualDbType.Equals("PURECOMP"))
					{
						MessageBox.Show(this,"The component you are trying to add: " + compName + " could not be added.\nPlease check the name and make sure that it exists in the primary library",
							"AddComponent Failed",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
						compName = null;
					}
					else
					{
						MessageBox.Show(this,"The component you are trying to add: " + compName + " could not be added.\nPlease check the component exists in the purecomponent banktype of the userlibrary.",
							"AddComponent Failed",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
						compName = null;
					}
					return;
				}
			}
			// This point is reached only after the regression branch or a successful add.
			Dispose();
		}
		//cancel clicked
		private void btn_Cancel_Click(object sender,EventArgs e) 
		{
			// An empty string, unlike the null left by a failed add, tells the caller the user
			// cancelled.
			compName = "";
			Dispose();
		}
		
		
		

		/// <summary>
		/// Passes every DBBox entry and the current dbtype to the picker, preselects the current
		/// entry, and hooks the picker's events before showing it modally.
		/// </summary>
		private void button1_Click(object sender, EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			string selected = DBBox.Text;
			string[] dbName = null;
			try
			{
				dbName = new string[DBBox.Items.Count];
				int i = 0;
				foreach(object o in DBBox.Items)
				{
					dbName[i] = o.ToString();
					i++;
				}
			}
			catch (Exception ex)
			{
				sList.DBName.Items.Clear();
				Console.WriteLine(ex.Message);
			}

			sList = new CompSelect(dbName,dbtype);
			sList.LIBPRIM = libPrim;
			sList.DBName.Text = selected;
			sList.selectList.SelectedIndexChanged += new EventHandler(listView1_SelectedIndexChanged);
			sList.DBName.SelectedIndexChanged += new EventHandler(DBName_SelectedIndexChanged);
			sList.ShowDialog();
			sList.Dispose();
			this.Cursor = Cursors.Default;
		
		}

		private void listView1_SelectedIndexChanged(object sender, EventArgs e)
		{
			ListView tempList = sList.selectList;
			ListViewItem item = tempList.SelectedItems[0];
			// The second column of the picked row is taken as the alias. Disposing the picker
			// closes it after the first pick.
			selectedComp = item.SubItems[1].Text;
			newCompTB.Text = selectedComp;
			sList.Dispose();

		}

		private void DBName_SelectedIndexChanged(object sender, EventArgs e)
		{
			// A bank chosen in the picker reloads its component list and becomes the selection in
			// this dialog too.
			string t = (string)sList.DBName.Items[sList.DBName.SelectedIndex];
			sList.LoadComponents(t);
			DBBox.Text = t;
		}

		/// <summary>
		/// Uses mode 0 for a library with UserAccess 1 and mode 1 otherwise. It returns null when
		/// no library is set.
		/// </summary>
		private LMDataAccess OpenLib()
		{
			if(library != null)
			{
				int m = 1;
				if(library.UserAccess == 1)
					m = 0;
				return OpenLib(m);
			}
			return null;
		}
		private LMDataAccess OpenLib(int mode)
		{
			LMDataAccess ld = null;
			// Only modes 0 and 1 are accepted. Without a library, an empty password and access 0
			// are used, and any exception while opening yields null.
			if(mode < 0 || mode > 1) 
			{
				return null;
			}
			try
			{
				string pword = "";
				int uAccess = 0;
				if(library != null)
				{
					pword = library.Password;
					uAccess = library.UserAccess;
				}			
				LMDataAccess.tryOpenLibFile(libOpen, pword, uAccess, mode);
				ld = LMDataAccess.instance();
			}
			catch(Exception )
			{}
			return ld;
		}
		#endregion

	}
}
