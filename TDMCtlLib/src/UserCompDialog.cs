/*
 * Collects a user component's ID, aliases, name, formula and CAS number in a modal form and saves
 * it into the open library. The mode set through COMPONENTADDMODE drives the flow. In COPY and
 * UPDATE modes, Load fills the fields from the component XML file; in other modes it asks the
 * library for a fresh ID. The TextChanged handlers keep the req flags and the OK button state in
 * step. OkButton_Click validates the input, checks for duplicates against the open and primary
 * libraries, and then writes through LMDataAccess, reopening the shared instance on libOpen or
 * libPrim between steps. Callers set the library paths, data node and mode before the form loads,
 * since Load and OpenLib read them.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

// TDM specific namespaces

using TDMAccess;
using System.Xml;

namespace TDMCtlLib
{
	/// <summary>
	/// Summary description for UserCompDialog.
	/// </summary>
	public class UserCompDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox IDBox;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox AliasBox;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox NameBox;
		private System.Windows.Forms.Button IDButton;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox FormulaBox;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox CasBox;
		private System.Windows.Forms.Button OkButton;
		private System.Windows.Forms.Button CnclButton;

		/// <summary>
		/// Validity flags for the alias, name and ID fields; checkOKActivation enables OK only when
		/// all three are true, and Load forces req4 to true at its end.
		/// </summary>
		private bool req2=false,req3=false,req4=false;
		/// <summary>
		/// libPrim is the primary library used for ID, alias and duplicate-name lookups; libOpen is
		/// the library OpenLib opens and the component is saved into.
		/// </summary>
		private string libPrim;
		private string libOpen="";
		private string dbtype="";
		private string bankname="";
		private bool result=false;
		/// <summary>
		/// Supplies the password and user access level used when a library is opened; when null,
		/// OpenLib passes an empty password and access 0.
		/// </summary>
		private TDMAccess.LibraryNode libraryNode = null ;
		public TDMAccess.LibraryNode CurrentNodeData
		{
			set	
			{
				libraryNode = value ;				
			}
		}
		/// <summary>
		/// OkButton_Click resets this to true and clears it only when a non-empty formula fails the
		/// check. Before OK runs it is false, so GetComponentDetails reports an empty formula.
		/// </summary>
		private bool isValidFormula = false ;
		private System.Windows.Forms.ErrorProvider errorProvider1;
		private System.Windows.Forms.Label lblCompBasedOn;
		/// <summary>
		/// Holds the first alias after a valid alias edit. When the alias is invalid it keeps its
		/// previous value, which is null before any valid alias.
		/// </summary>
		private string compName = null;
		private e_CompAddMode compAddMode = e_CompAddMode.NEW ;
		private System.Windows.Forms.Label label6;
		private string compXmlFilePath;
		private System.ComponentModel.IContainer components;
		public UserCompDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// OK stays disabled until the field handlers find all the required input.
			OkButton.Visible=true;
			OkButton.Enabled=false;
		}

		public bool RESULT
		{
			get
			{
				return result;
			}
			set
			{
				result=value;
			}
		}

		public string COMPXMLFILEPATH
		{
			get
			{
				return compXmlFilePath ;
			}
			set
			{
				compXmlFilePath = value ;
			}
		}
		public string LIBOPEN
		{
			get
			{
				return libOpen;
			}
			set
			{
				libOpen=value;
			}
		}

		public string DBTYPE
		{
			get
			{
				return dbtype;
			}
			set
			{
				dbtype=value;
			}		
		}

		public string BANKNAME
		{
			get
			{
				return bankname;
			}
			set
			{
				bankname=value;
			}
		}

		public string LIBPRIM
		{
			get
			{
				return libPrim;
			}
			set
			{
				libPrim=value;
			}
		}

		public string COMPNAME
		{
			get
			{
				return compName;
			}		
		}
		/// <summary>
		/// Setting NEW overwrites dbtype with "PURECOMP", so DBTYPE must be set after this property
		/// to take effect in that mode.
		/// </summary>
		public e_CompAddMode COMPONENTADDMODE
		{
			get
			{
				return compAddMode;
			}
			set
			{
				compAddMode = value ;
				if ( compAddMode == e_CompAddMode.NEW ) 
					dbtype = "PURECOMP";
			}
		}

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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserCompDialog));
			this.IDBox = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.AliasBox = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.NameBox = new System.Windows.Forms.TextBox();
			this.IDButton = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.FormulaBox = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.CasBox = new System.Windows.Forms.TextBox();
			this.OkButton = new System.Windows.Forms.Button();
			this.CnclButton = new System.Windows.Forms.Button();
			this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
			this.lblCompBasedOn = new System.Windows.Forms.Label();
			label6 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
			this.SuspendLayout();
			// 
			// IDBox
			// 
			this.IDBox.Location = new System.Drawing.Point(149, 64);
			this.IDBox.Name = "IDBox";
			this.IDBox.ReadOnly = true;
			this.IDBox.Size = new System.Drawing.Size(100, 20);
			this.IDBox.TabIndex = 6;
			this.IDBox.TextChanged += new System.EventHandler(this.IDBox_TextChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(38, 66);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(85, 18);
			this.label1.TabIndex = 0;
			this.label1.Text = "ZaldeLin Number";
			// 
			// AliasBox
			// 
			this.AliasBox.Location = new System.Drawing.Point(149, 96);
			this.AliasBox.Name = "AliasBox";
			this.AliasBox.Size = new System.Drawing.Size(100, 20);
			this.AliasBox.TabIndex = 0;
			this.AliasBox.TextChanged += new System.EventHandler(this.AliasBox_TextChanged);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(38, 98);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(72, 16);
			this.label2.TabIndex = 1;
			this.label2.Text = "Library ID";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(38, 130);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(96, 16);
			this.label3.TabIndex = 2;
			this.label3.Text = "Component Name";
			// 
			// NameBox
			// 
			this.NameBox.Location = new System.Drawing.Point(149, 128);
			this.NameBox.Name = "NameBox";
			this.NameBox.Size = new System.Drawing.Size(100, 20);
			this.NameBox.TabIndex = 1;
			this.NameBox.TextChanged += new System.EventHandler(this.NameBox_TextChanged);
			// 
			// IDButton
			// 
			this.IDButton.Location = new System.Drawing.Point(258, 64);
			this.IDButton.Name = "IDButton";
			this.IDButton.Size = new System.Drawing.Size(75, 23);
			this.IDButton.TabIndex = 1;
			this.IDButton.Text = "Reset";
			this.IDButton.Visible = false;
			this.IDButton.Click += new System.EventHandler(this.IDButton_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.groupBox1.Location = new System.Drawing.Point(8, 46);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(345, 112);
			this.groupBox1.TabIndex = 4;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Required Data Entry Fields";
			// 
			// FormulaBox
			// 
			this.FormulaBox.Location = new System.Drawing.Point(149, 164);
			this.FormulaBox.Name = "FormulaBox";
			this.FormulaBox.Size = new System.Drawing.Size(100, 20);
			this.FormulaBox.TabIndex = 2;
			this.FormulaBox.TextChanged += new System.EventHandler(this.FormulaBox_TextChanged);
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(38, 166);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(72, 16);
			this.label4.TabIndex = 1;
			this.label4.Text = "Formula";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(38, 195);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(72, 16);
			this.label5.TabIndex = 11;
			this.label5.Text = "CAS No*";
			// 
			// CasBox
			// 
			this.CasBox.Location = new System.Drawing.Point(149, 193);
			this.CasBox.Name = "CasBox";
			this.CasBox.Size = new System.Drawing.Size(100, 20);
			this.CasBox.TabIndex = 3;
			// 
			// OkButton
			// 
			this.OkButton.Location = new System.Drawing.Point(74, 224);
			this.OkButton.Name = "OkButton";
			this.OkButton.Size = new System.Drawing.Size(75, 22);
			this.OkButton.TabIndex = 4;
			this.OkButton.Text = "OK";
			this.OkButton.Visible = false;
			this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
			// 
			// CnclButton
			// 
			this.CnclButton.Location = new System.Drawing.Point(201, 224);
			this.CnclButton.Name = "CnclButton";
			this.CnclButton.Size = new System.Drawing.Size(75, 22);
			this.CnclButton.TabIndex = 5;
			this.CnclButton.Text = "Cancel";
			this.CnclButton.Click += new System.EventHandler(this.CnclButton_Click);
			// 
			// errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			// 
			// lblCompBasedOn
			// 
			this.lblCompBasedOn.Location = new System.Drawing.Point(8, 8);
			this.lblCompBasedOn.Name = "lblCompBasedOn";
			this.lblCompBasedOn.Size = new System.Drawing.Size(329, 35);
			this.lblCompBasedOn.TabIndex = 12;
			this.lblCompBasedOn.Text = "Please provide the following details for the copied component \'C1\'";
			this.lblCompBasedOn.Visible = false;
			// 
			// label6
			// 
			label6.Font = new Font("Microsoft Sans Serif", 6F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0)));
			label6.Location = new System.Drawing.Point(8, 271);
			label6.Name = "label6";
			label6.Size = new Size(406, 27);
			label6.TabIndex = 13;
			label6.Text = "CAS Registry Number(s)® Verified by CAS. CAS Registry Numbers® are the intellectual property of the American Chemical Society; and are used by Licensee with the express permission of CAS.";
			// 
			// UserCompDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.ClientSize = new System.Drawing.Size(416, 291);
			this.Controls.Add(label6);
			this.Controls.Add(this.FormulaBox);
			this.Controls.Add(this.lblCompBasedOn);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.CnclButton);
			this.Controls.Add(this.OkButton);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.CasBox);
			this.Controls.Add(this.IDButton);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.NameBox);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.AliasBox);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.IDBox);
			this.Controls.Add(this.groupBox1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UserCompDialog";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "Add User Component";
			this.Load += new System.EventHandler(this.UserCompDialog_Load);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void IDButton_Click(object sender, System.EventArgs e)
		{
			int newID=-1;
			// Opens libOpen read-write before the static assignCompID call. A new ID fills IDBox,
			// which runs IDBox_TextChanged; a result of -1 leaves the box unchanged.
			TDMAccess.LMDataAccess lmDataAccess = OpenLib(1);
			newID=TDMAccess.LMDataAccess.assignCompID();
			if(newID != -1)
			{
				IDBox.Text = newID.ToString();
			}
			checkOKActivation();
		}

		private void AliasBox_TextChanged(object sender, System.EventArgs e)
		{
			
			long pureCompId;            
			string firstAliasName;
			ArrayList compNameArray;
			// The OK state is recomputed before the lookup below, so the lookup only affects the
			// ID box and Reset button.
			req2 = ValidateAliasTxtChange( AliasBox,errorProvider1, out firstAliasName) ;            
			checkOKActivation();
			CheckTBXLengths();
			if ( req2 )
				compName = firstAliasName ;            
            TDMAccess.LMDataAccess lmDataAccess = OpenLib(1);
			if ( lmDataAccess == null )
				return ;
			
            // compName is the first alias when it is valid, otherwise the last valid one.
            pureCompId = lmDataAccess.getCompID( libPrim, compName);
			compNameArray =lmDataAccess.getCompName(libPrim, pureCompId.ToString());

			// When the alias maps to an ID at or above this bound whose name entry is blank, that
			// ID is reused and the ID box and Reset button are locked.
			if(Convert.ToInt32(pureCompId)>=21000000 && (compNameArray[0].ToString().Trim().Length==0))
			{
				IDBox.Text =pureCompId.ToString();
				IDBox.ReadOnly = true;
				IDButton.Enabled=false;
			}
		}

		private void CheckTBXLengths() 
		{
			// Every handler calls this after checkOKActivation, so it decides the final OK state.
			// Non-blank alias, name and ID enable the button whatever the req flags hold, and any
			// blank field disables it.
			if(AliasBox.Text.Trim().Length!=0 && NameBox.Text.Trim().Length!=0 && IDBox.Text.Trim().Length!=0)
			{ 
				if(AliasBox.Text.Length > 0 && NameBox.Text.Length > 0 && IDBox.Text.Length > 0)
				{
					if(OkButton.Enabled == false)
					{
						OkButton.Enabled = true;
					}
				}
			}
			else
			{
				OkButton.Enabled = false ;
			}
		}
        
		private void NameBox_TextChanged(object sender, System.EventArgs e)
		{
			// req3 is set by any non-empty name and is not cleared here when the name is erased;
			// CheckTBXLengths then disables OK for a blank name.
			if(NameBox.Text!="") 
				req3=true;
			checkOKActivation();
			CheckTBXLengths();
		}

		private void checkOKActivation()
		{
			if(req2 && req3 && req4)
				OkButton.Enabled=true;
			else
				OkButton.Enabled=false;
		}

		private bool IsValidFormula()
		{
			// Reuses an already open LMDataAccess instance and opens libOpen read-write only when
			// none exists; a failed open counts as an invalid formula.
			LMDataAccess lMDataAccess = LMDataAccess._instance ;
			if(lMDataAccess == null)
				lMDataAccess = OpenLib(1 );
			return lMDataAccess != null && lMDataAccess.IsValidFormula(FormulaBox.Text.Trim()) ;
		}
		private void OkButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Assumed valid until a non-empty formula fails the check below.
				isValidFormula = true ;
				// Normalises the input before validating: spaces are stripped from the formula and
				// aliases, and the aliases and name are upper-cased. Changing a Text value re-runs
				// its TextChanged handler.
				FormulaBox.Text = FormulaBox.Text.Replace(" ", "" ) ;
				AliasBox.Text = AliasBox.Text.Trim().Replace(" ","").ToUpper() ;
				NameBox.Text = NameBox.Text.Trim().ToUpper() ;
				IDBox.Text = IDBox.Text.Trim();				                
				// UPDATE keeps the stored ID, so the format and uniqueness checks apply only in
				// the other modes.
				if ( compAddMode != e_CompAddMode.UPDATE )
				{
					if ( IDBox.Text.Trim().Length !=8 || !IsValidZaldelinId() )
					{
						MessageBox.Show( this, "Please enter ZaldelinId containing 8 digits only.", 
							"AddComponent Failed", MessageBoxButtons.OK, MessageBoxIcon.Error );
						IDBox.Focus();
						return ;
					}
					string comp = null ;
					if ( !IsUniqueZaldelinId( out comp ) )
					{
						MessageBox.Show( this, 
							"Please enter a unique ZaldelinId as the ID '" 
							+ IDBox.Text + "' already exists for the component whose alias is '" 
							+ comp + "'.", 
							"AddComponent Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
						IDBox.Focus();
						return ;
					} 
				}              	
				// The name must be 1 to 40 characters after trimming; the formula may be empty but
				// not longer than 20.
				if ( NameBox.Text.Trim().Length == 0 || NameBox.Text.Trim().Length > 40 )
				{
					MessageBox.Show( this, "Please enter component name not exceeding 40 characters", "AddComponent Failed",
						MessageBoxButtons.OK, MessageBoxIcon.Error );
					NameBox.Focus();
					return ;
				}
				if ( FormulaBox.Text.Trim().Length > 20 )
				{
					MessageBox.Show( this, "Please enter formula not exceeding 20 characters", "AddComponent Failed",
						MessageBoxButtons.OK, MessageBoxIcon.Error );
					FormulaBox.Focus();
					return ;
				}
				// The assignment inside the condition records the formula check for later saving.
				// An empty formula skips the check; alias validation runs in every case.
				if( FormulaBox.Text.Trim().Length > 0 && !(isValidFormula = IsValidFormula() ) )
				{
					// Answering Yes continues with isValidFormula false, so an empty formula is
					// saved; No aborts with result false.
					DialogResult result = MessageBox.Show( this, 
						"The formula you provided: '" + FormulaBox.Text + "' is not a valid formula." + "\n"
						+ "Formula field will be shown empty." + "Continue?",
						"Invalid formula", MessageBoxButtons.YesNo, 
						MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
					if ( result == DialogResult.No )
					{
						this.result = false ;
						FormulaBox.Focus(); 
						return ;
					}
				}
				// Rejects more than 12 aliases or any alias over 8 characters; this runs even
				// after an invalid formula was accepted.
				bool isValidAliases=GuiValidateAliases(this,AliasBox) ;
				if(!isValidAliases) return ;
			    this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
				string compNameFromFile = null;
				if ( compAddMode == e_CompAddMode.UPDATE )
					compNameFromFile = GetCompNameFromXMLFile().Trim().ToUpper() ;
				bool nameChangedFromFileName  = false ;
				// True only in UPDATE mode when the name matches the file's name, compared
				// upper-cased. When true, both duplicate-name searches below are skipped.
				nameChangedFromFileName = compAddMode == e_CompAddMode.UPDATE && compNameFromFile.Equals( NameBox.Text.Trim().ToUpper() ) ;

				LMDataAccess lmDataAccess = OpenLib(1);
				if ( lmDataAccess == null )
					return ;
				if( !nameChangedFromFileName )
				{
					ArrayList cname;
					ArrayList cds;
					ArrayList cid;
					// Exact, case-sensitive match of the trimmed name against every pure component
					// of this dbtype in libOpen; cid gives the ID at the same index for the
					// message.
					cname=lmDataAccess.getAllPureCompsInLib(libOpen,false,dbtype,out cds, out cid );
					int resfind=cname.IndexOf(NameBox.Text.Trim());            
					if ( resfind > -1 )
					{
						MessageBox.Show( this, "The component you are trying to add: " + NameBox.Text 
							+ " could not be added.\nIt already exists in the library, ID: " 
							+ cid[resfind], 
							"AddComponent Failed", MessageBoxButtons.OK, MessageBoxIcon.Error );
						NameBox.Focus();
						return ;
					}
				}

				// libOpen is closed and released before libPrim is opened with an empty password
				// and access and mode 0, so the search below runs against the primary library's
				// instance.
				lmDataAccess.closeFile();
				lmDataAccess.releaseLib();
				LMDataAccess.tryOpenLibFile( libPrim,"",0,0);
				LMDataAccess lmDataAccessPrim = LMDataAccess._instance ; 
				if ( !nameChangedFromFileName )
				{
					ArrayList pureCompDataBanksInPrimaryLib = lmDataAccessPrim.getPureCompDataBanksInPrimaryLib( libPrim, dbtype ) ;
					// Every pure-component data bank of the primary library is searched for the
					// same name, and the first hit aborts.
					for ( int i = 0; i< pureCompDataBanksInPrimaryLib.Count; i++ )
					{
						ArrayList pureComps,compNames,cds,ids,cid;
						int outErr ;
						pureComps = lmDataAccessPrim.getCachedComponents( pureCompDataBanksInPrimaryLib[i].ToString(),
							pureCompDataBanksInPrimaryLib[i].ToString(),DBTYPE,true, 
							libPrim, out compNames, out cds, out ids, out cid, out outErr );
						int resfind=pureComps.IndexOf(NameBox.Text.Trim());            
						if ( resfind > -1 )
						{
							MessageBox.Show( this, "The component you are trying to add: " + NameBox.Text 
								+ " could not be added.\nIt already exists in the primary library, ID: " + 
								cid[resfind], 
								"AddComponent Failed", MessageBoxButtons.OK, MessageBoxIcon.Error );
							NameBox.Focus();
							return ;
						}
					}
				}
				
				// Reopens libOpen read-write, replacing the primary library opened above, before
				// the alias checks and the save.
				lmDataAccess=OpenLib(1);
				if ( lmDataAccess == null )
					return ;
				if ( compAddMode != e_CompAddMode.UPDATE )
				{
					long compID=lmDataAccess.getCompID(libPrim, AliasBox.Text);
					// NEW rejects an alias whose ID already has a non-blank name in the primary
					// library; the other non-UPDATE modes reject any alias that resolves to a
					// non-zero ID.
					if ( compAddMode == e_CompAddMode.NEW ) 
					{
						ArrayList outname = lmDataAccess.getCompName(libPrim, compID.ToString());

						if ( outname[0].ToString().Trim().Length > 0 )
						{
							MessageBox.Show( this, "The component alias you are trying to add: "
								+ AliasBox.Text 
								+ " could not be added.\nIt already exists in the primary library, ID: " 
								+ compID.ToString(), 
								"AddComponent Failed", MessageBoxButtons.OK, MessageBoxIcon.Error );
							AliasBox.Focus();
							result = false ;
							return ;
						}
					}
					else 
					{
						if ( compID != 0 )
						{
							MessageBox.Show( this, "The component alias you are trying to add: "
								+ AliasBox.Text 
								+ " could not be added.\nIt already exists in the primary library, ID: " 
								+ compID.ToString(), 
								"AddComponent Failed", MessageBoxButtons.OK, MessageBoxIcon.Error );
							AliasBox.Focus();
							result = false ;
							return ;
						}
					}
				}

				// getCASNum signals two kinds of invalid entry with -1 and -2, and the user may
				// accept either one; only a positive result is written as text into the XML.
				int casnum=CASNo.getCASNum(CasBox.Text);
				if(casnum==-1)
				{
					DialogResult result = MessageBox.Show( this, "The CAS no you provided: " 
						+ CasBox.Text + "\nis not a valid CAS no.\n"
						+ "CAS no. will be shown as 'Invalid Number'."
						+ "\nFor additional details, see http://www.cas.org/EO/checkdig.html" 
						+ "" + "\nContinue?", "Invalid CAS no.",
						MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
					if ( result == DialogResult.No )
					{
						this.result = false ;
						return ;
					}
				}
				else if ( casnum == -2 ) // no valid number string in there
				{
					DialogResult result = MessageBox.Show( this, "The CAS no you provided: " + CasBox.Text 
						+ "\nis not a valid CAS no.\n" 
						+ "CAS no. will be shown as 'Invalid Number'." 
						+ "\nCAS nos are format sensitive(******-**-*)."
						+ "\nFor additional details, see http://www.cas.org/EO/checkdig.html"
						+ "" + "\nContinue?",
						"Invalid CAS no.",
						MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
					if ( result == DialogResult.No )
					{
						this.result = false ;
						return ;
					}
				}

				// Nothing is written in THERMOML mode, and the form is not disposed afterwards.
				if ( compAddMode == e_CompAddMode.THERMOML )
				{
				}
				else if( compAddMode == e_CompAddMode.COPY ||  compAddMode == e_CompAddMode.UPDATE )
				{
					bool copyOperation=true;
					if(copyOperation)
					{
						// Rewrites the first child of the component XML with the entered ID, name,
						// formula, aliases and CAS number, then saves the file before importing
						// it.
						XmlDocument doc = new XmlDocument();
						FileAccess fileAccess = new FileAccess();
						doc.LoadXml(fileAccess.getXmlData(compXmlFilePath));
						// Convert.ToInt32 drops leading zeros, so the ID "00001234" is written as
						// "1234".
						doc.DocumentElement.FirstChild.Attributes["number"].Value = Convert.ToInt32(IDBox.Text).ToString();
						doc.DocumentElement.FirstChild.Attributes["name"].Value = NameBox.Text.ToUpper();
						doc.DocumentElement.FirstChild.Attributes["formula"].Value = isValidFormula ? FormulaBox.Text : "";

						doc.DocumentElement.FirstChild.InnerText = "\r\n    " + AliasBox.Text.ToUpper().Replace(",", " ")+ "\r\n  ";
						//Adding a new attribute to the xml DOM, since this attribute does not exist in this xml file.						
						if ( doc.DocumentElement.FirstChild.Attributes[ "casNum" ] == null )
						{
							// casNum is created empty first so that the assignments below find the
							// attribute.
							XmlElement compElement = doc.DocumentElement.FirstChild as XmlElement ;
							if ( compElement != null )
								compElement.SetAttribute( "casNum", "" ) ;
						}						
						// A positive CAS result stores the typed text; an invalid entry the user
						// accepted sets the value to null.
						if ( casnum > 0 )
							doc.DocumentElement.FirstChild.Attributes[ "casNum" ].Value = CasBox.Text.Trim() ;						
						else
							doc.DocumentElement.FirstChild.Attributes[ "casNum" ].Value = null ;
						fileAccess.setXmlData(compXmlFilePath, doc.OuterXml);                    
					}

					// The library is released before the import, which is given libOpen, the bank,
					// dbtype and the data node.
					lmDataAccess.releaseLib();
					result = lmDataAccess.ImportComponentfromXML(
						compXmlFilePath, 
						libOpen, 
						bankname, 
						dbtype,
						libraryNode);
				}
				else
				{
					// NEW mode: an alias already known in the primary library keeps that ID, for
					// example 21000005; otherwise the typed ID is used.
					long compID=lmDataAccess.getCompID(libPrim, AliasBox.Text);
					if ( compID != 0 )
						result = lmDataAccess.addUserComponent(libOpen, bankname, dbtype, Convert.ToInt32(compID),
							NameBox.Text.ToUpper(),AliasBox.Text.ToUpper(), casnum,isValidFormula?FormulaBox.Text:"");            
					else
						result = lmDataAccess.addUserComponent(libOpen, bankname, dbtype, Convert.ToInt32(IDBox.Text),
							NameBox.Text.ToUpper(),AliasBox.Text.ToUpper(), casnum,isValidFormula?FormulaBox.Text:"");
				}
					
				// UPDATE and THERMOML keep the form alive after OK; the other modes dispose it
				// immediately.
				DialogResult = DialogResult.OK;
				if ( compAddMode != e_CompAddMode.THERMOML && !(compAddMode == e_CompAddMode.UPDATE ) )
					Dispose();
			}
			finally
			{
				// Restores the cursor on every exit, including each early return above.
				this.Cursor = System.Windows.Forms.Cursors.Default;
			}
		}

		private void CnclButton_Click(object sender, System.EventArgs e)
		{
			// Cancel leaves result unchanged and performs no library call.
			DialogResult = DialogResult.Cancel;
			Dispose();
		}

		/// <summary>
		/// Chooses read-write mode only when the node grants access 1, otherwise read-only; without
		/// a node it returns null.
		/// </summary>
		private LMDataAccess OpenLib()
		{
			if ( libraryNode != null )
			{
				int mode = 1 ; 
				if ( libraryNode.UserAccess != 1 ) 
					mode = 0 ;
				return OpenLib(mode);
			}
			else
				return null ;
		}

		/// <summary>
		/// Returns null for a mode outside 0 and 1, or when opening throws; the exception message
		/// is shown to the user rather than rethrown.
		/// </summary>
		private LMDataAccess OpenLib(int mode)
		{
			// mode 0: read only ; mode 1: read-write
			LMDataAccess lmDataAccess = null ;
			if( mode < 0 || mode > 1)			
				return null; 
			try
			{
				string password ="" ;
				int userAccess = 0 ;
				if ( libraryNode != null )
				{
					password = libraryNode.Password;
					userAccess = libraryNode.UserAccess ;
				}

				TDMAccess.LMDataAccess.tryOpenLibFile(libOpen, password, userAccess, mode);
				lmDataAccess = TDMAccess.LMDataAccess.instance();
			}
			catch(Exception except)
			{
				MessageBox.Show("DataAccess Exception: Cannot Open Lib" + except.Message);
			}
			return lmDataAccess;
		}

		/// <summary>
		/// Checks the comma list while typing. Blank text is invalid, and an alias over 8
		/// characters is invalid and stops the scan. An all-digit alias over 6 digits only flags an
		/// error. For example, "ABC,1234567" shows the 6-digit error but returns true with
		/// firstAliasName "ABC".
		/// </summary>
		public static bool ValidateAliasTxtChange( TextBox AliasBox, ErrorProvider errorProvider1, out string firstAliasName )
		{
			bool isValid = true ;
			// Clears the previous error first so that a corrected entry drops the icon.
			errorProvider1.SetError(AliasBox, "" );
			string[] alasNos = AliasBox.Text.Trim().ToUpper().Split(',');
			firstAliasName = "" ;
			if ( AliasBox.Text.Trim() == "" ) 
			{
				isValid = false ;
				return isValid;
			}

			foreach ( string alas in alasNos )
			{
				if ( alas.All(char.IsDigit))
				{
					if ( alas.Length > 6 )						
						errorProvider1.SetError( AliasBox, "Alias can contain maximum 6 digits" );
				}
				if(alas.Length>8)
				{
					errorProvider1.SetError( AliasBox, "Alias can contain maximum 8 characters" );
					isValid = false ;
					break ;
				}
			}
			if ( isValid )
				firstAliasName = alasNos[0];
			return isValid;
		}
		public static bool GuiValidateAliases(Form parentHandle, TextBox AliasBox )
		{
			// Counts untrimmed pieces and caps the list at 12. For example, 13 comma-separated
			// aliases, or an alias such as "ABCDEFGHI", fail with one message and return focus to
			// the alias box.
			string[] alasNos = AliasBox.Text.Split(',');
			bool isNotValid = (AliasBox.Text.Trim().Length == 0 || alasNos.Length > 12 );
			if( !isNotValid )
			{
				for( int i = 0; i < alasNos.Length; i++ )
				{
					isNotValid = alasNos[i].Length > 8 ;
					if( isNotValid ) break ;
				}
			}

			if( isNotValid  )
			{ 
				MessageBox.Show( parentHandle,"Please enter maximum of 12 aliases which are separated by comma's \n " +
				 "and each alias name of not more than 8 characters", "AddComponent Failed",
				MessageBoxButtons.OK, MessageBoxIcon.Error );
				AliasBox.Focus() ;
			}
			return !isNotValid ;
		}

		private void UserCompDialog_Load(object sender, System.EventArgs e)
		{
			// The banner naming the copied component shows only in COPY mode.
			lblCompBasedOn.Visible = ( compAddMode == e_CompAddMode.COPY );
			if ( compAddMode == e_CompAddMode.COPY || compAddMode == e_CompAddMode.UPDATE )
			{
				XmlDocument doc = new XmlDocument();
				FileAccess fileAccess = new FileAccess();
				// Missing attributes fall back to empty strings, so a file without them still
				// loads.
				doc.LoadXml(fileAccess.getXmlData(compXmlFilePath));
				if ( doc.DocumentElement != null && doc.DocumentElement.FirstChild != null ) 
				{
					string compXMLFirstChildNodeName ;
					if ( doc.DocumentElement.FirstChild.Attributes["name"] != null )
						compXMLFirstChildNodeName = doc.DocumentElement.FirstChild.Attributes["name"].Value ;
					else
						compXMLFirstChildNodeName = "" ;
					string comXMLformula ;
					if ( doc.DocumentElement.FirstChild.Attributes["formula"] != null )
						comXMLformula = doc.DocumentElement.FirstChild.Attributes["formula"].Value ;
					else
						comXMLformula = "" ;
					string comXMLCASNo;
					if ( doc.DocumentElement.FirstChild.Attributes["casNum"] != null )
						comXMLCASNo = doc.DocumentElement.FirstChild.Attributes["casNum"].Value ;
					else
						comXMLCASNo = "" ;

					lblCompBasedOn.Text = "Please provide the basic details of the copied component '" 
						+ compXMLFirstChildNodeName + "'.\n";
					if ( compAddMode == e_CompAddMode.COPY )
					{
						NameBox.Text = "Copy_of_" + compXMLFirstChildNodeName ;					
						// COPY requests a fresh ID for the copy, while UPDATE shows the stored
						// number and locks the alias list.
						IDButton_Click(IDButton , e);					
					}
					else
					{
						NameBox.Text = compXMLFirstChildNodeName ;
						if ( doc.DocumentElement.FirstChild.Attributes["number"] != null )
							IDBox.Text = doc.DocumentElement.FirstChild.Attributes["number"].Value;
						else
							IDBox.Text = "";
						// Aliases are stored space-separated inside the element text; for example,
						// "\r\n    A B\r\n  " becomes "A,B".
						string xmlAlias = doc.DocumentElement.FirstChild.InnerText;
						xmlAlias= xmlAlias.Replace( "\r\n","" );
						xmlAlias = xmlAlias.Trim();
						xmlAlias = xmlAlias.Replace( " ", "," );
						AliasBox.Text = xmlAlias ;
						AliasBox.ReadOnly = true ;
						this.Text = "Update component details";
					}
					FormulaBox.Text = comXMLformula;
				}
			}
			else
			{
				IDButton_Click(IDButton , e);
				AliasBox.Focus();
			}
			// UPDATE locks the ID and hides Reset; the other modes allow a new ID.
			bool update = ( compAddMode == e_CompAddMode.UPDATE) ;
			IDBox.ReadOnly = update ;
			IDButton.Visible = !update ;
			IDButton.Enabled = !update ;
			// A formula of "PETRO", in any case, disables the formula box.
			bool isPetroFormula = FormulaBox.Text.Trim().ToUpper().Equals( "PETRO" ) ; 
			FormulaBox.Enabled = !isPetroFormula ;
			// Set after the ID has been filled, overriding whatever IDBox_TextChanged computed, so
			// an ID that fails the 8-digit rule does not hold OK disabled; OkButton_Click still
			// checks the ID.
			req4 = true ;
		}

		private void FormulaBox_TextChanged(object sender, System.EventArgs e)
		{
			checkOKActivation();
			CheckTBXLengths();
		}

		/// <summary>
		/// Joins the aliases with commas and strips the trailing one: {"A","B"} gives "A,B", and an
		/// empty array gives an empty box. Setting each box runs its TextChanged handler.
		/// </summary>
		public void SetComponentDetails( string componentName, string[] alias, string casnum, string formula )
		{
			NameBox.Text = componentName  ;
			System.Text.StringBuilder sb = new System.Text.StringBuilder("");
			for ( int i = 0; i < alias.Length; i++ )
			{
				sb.Append( alias[i] );
				sb.Append( "," );
			}
			// Remove the last "," at the end
			
			if ( sb.Length > 0 && sb[sb.Length -1].ToString().Equals(",") )
			{
				sb.Remove( sb.Length - 1 , 1 ) ;
			}
			AliasBox.Text = sb.ToString();
			FormulaBox.Text = formula ;
			CasBox.Text = casnum ;
		}

		public void GetComponentDetails( out string componentName, out string alias,  out string casnum, out string formula,out string zaldelinId )
		{
			componentName = NameBox.Text ;
			alias = AliasBox.Text ;
			// The formula is reported only when isValidFormula is true, which needs OkButton_Click
			// to have run.
			formula = isValidFormula? FormulaBox.Text : ""; 
			casnum = CasBox.Text ;
			zaldelinId = IDBox.Text ;
		}

		/// <summary>
		/// Re-reads compXmlFilePath on each call and returns an empty string when the root, the
		/// first child or the name attribute is missing.
		/// </summary>
		public string GetCompNameFromXMLFile()
		{
			string compNameFromFileName="";

			XmlDocument doc = new XmlDocument();
			FileAccess fileAccess = new FileAccess();
			doc.LoadXml(fileAccess.getXmlData(compXmlFilePath));
			if ( doc.DocumentElement != null && doc.DocumentElement.FirstChild != null ) 
			{
				
				if ( doc.DocumentElement.FirstChild.Attributes["name"] != null )
					compNameFromFileName = doc.DocumentElement.FirstChild.Attributes["name"].Value ;
			}
			return compNameFromFileName ;
		}

		private void IDBox_TextChanged(object sender, System.EventArgs e)
		{
			errorProvider1.SetError(IDBox, "" );
			// UPDATE accepts any ID; the other modes need exactly eight digits, so "1234567" fails
			// and "12345678" passes.
			req4 = (compAddMode == e_CompAddMode.UPDATE);
			if ( !req4 )
				req4 = IsValidZaldelinId();
			if ( !req4 )
				errorProvider1.SetError(IDBox, "Please enter ZaldelinId not exceeding 8 digits");			
			checkOKActivation();
			CheckTBXLengths();			
		}

		private bool IsValidZaldelinId()
		{
			bool valid = true ;
			// Every character must be a digit and the trimmed text must have exactly eight
			// characters, so "1234567A" fails on the letter.
			if ( !( compAddMode == e_CompAddMode.UPDATE ) )
			{
				char[] chars = IDBox.Text.Trim().ToCharArray();
				foreach ( char c in chars)
				{
					if(!Char.IsDigit(c))
						valid = false ;
				}
				if ( !(chars.Length == 8 ) )
					valid = false ;
			}
			return valid ;
		}

		private bool IsUniqueZaldelinId( out string compName )
		{
			compName = "";
			if ( compAddMode == e_CompAddMode.UPDATE ) 
				return true ;             
			// UPDATE skips the lookup. A failed library open gives false with an empty name; no
			// entry, or a blank first name, means the ID is free.
			LMDataAccess lmDataAccess = OpenLib( 1 ) ;
			bool unique = false ;
			if ( lmDataAccess != null )
			{
                ArrayList result = lmDataAccess.getCompName( libPrim, IDBox.Text.Trim() );
				if ( result == null || result.Count == 0 )
				{
					unique = true ;
				}
				else if ( result[0].ToString().Trim().Length > 0 )
				{
					compName = result[0].ToString().Trim();					
					unique = false ;
				}
				else
				{
					unique = true ;
				}
			}
			return unique ;
		}
	}
}
