/*
 * A Windows Forms control that shows and edits one regression case: its problem, description and
 * project texts, an ordered list of component aliases, and the unit-of-measure slate tied to the
 * case. loadData(case, components) fills the text boxes and list, and maps each upper-cased alias
 * to its CompTid. It then reads the case's UOM preferences, and if no slate is set, seeds one from
 * a global options XML file. Most actions look up the case id by name through the shared
 * RGDataAccess instance and write back at once. Text edits save the case, removals save the list,
 * a drop sends the new order, and the slate dialog stores the slate's units.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using TDMAccess;
using System.IO;
using System.Xml.Serialization;
using TDMCtlLib;

namespace RegressCtlLib
{
	/// <summary>
	/// 
	/// CaseControl is the UserControl associated with the
	/// RegressCase Document.
	/// 
	/// </summary>
	/// 
	public class CaseControl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label lblProjDesc;
		private System.Windows.Forms.Label lblProject;
		private System.Windows.Forms.Label label16;

		private System.Windows.Forms.TextBox txtProblem;
		private System.Windows.Forms.TextBox txtProjName;
		

		/// <summary>
		/// Shared data-access object; every save and lookup here first turns the case name into an
		/// id through it.
		/// </summary>
		private TDMAccess.RGDataAccess rgServer = TDMAccess.RGDataAccess.getInstance();
		private TDMAccess.RegressComponent rgComp;
		
		private System.Windows.Forms.ContextMenu caseCompSelect_CtxMenu = new System.Windows.Forms.ContextMenu();
		private System.Windows.Forms.ContextMenu casedb_CtxMenu = new System.Windows.Forms.ContextMenu();

		private System.Windows.Forms.TextBox txtDesc;
		private SelectedComponents selectedComps = SelectedComponents.getInstance();
		/// <summary>
		/// Backing field for getInstance, so the whole program shares a single CaseControl.
		/// </summary>
		private static CaseControl _instance;
		/// <summary>
		/// Keys are aliases in upper case, values are CompTids. Hashtable.Add throws on a duplicate
		/// key, so it must be cleared before loadData() refills it.
		/// </summary>
		private System.Collections.Hashtable RegCompTids = new System.Collections.Hashtable();
		private System.Windows.Forms.GroupBox grpuom;
		private TDMAccess.UOMServ serv;
		private System.Windows.Forms.Button btnUomSlate;
		private System.Windows.Forms.Label lblCaseUomSlate;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Button btnMTSlates;
		private TDMCtlLib.CompSelect sList=null;
		public TDMCtlLib.DragAndDropListView caseViewSelected;
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private TDMAccess.RegressCase rgCase; //selected RegressCase
		private TDMAccess.RegressComponents rgComponents = new TDMAccess.RegressComponents();
		/// <summary>
		/// Set by a drop on the list and cleared by checkForOrder, so each drop sends at most one
		/// reorder request.
		/// </summary>
		private bool isReOrdered = false;
		/// <summary>
		/// True while loadData assigns the text boxes, so txtProblem_TextChanged does not save
		/// half-loaded values.
		/// </summary>
		private bool isLoadingTexts = false;
		/// <summary>
		/// Passed as an int to swapElements(ListViewItem[], int) to choose where the selected items
		/// go.
		/// </summary>
		public enum NAVIGATION{TOP, UP, DOWN, BOTTOM }; 
		
		public CaseControl()
		{
			
			InitializeComponent();
			caseViewSelected.View = View.Details;
			int width =  caseViewSelected.Width;
			ColumnHeader ch = new ColumnHeader();
			ch.Text = "Components";
			// Narrows the only column by the scroll bar width plus 4 pixels, so it fits beside a
			// vertical scroll bar.
			ch.Width = width - SystemInformation.VerticalScrollBarWidth - 4;
			caseViewSelected.Columns.Add(ch);

			

			// Both items share one handler, which tells them apart by comparing the menu text with
			// "Details".
			caseCompSelect_CtxMenu.MenuItems.Add("Details", new System.EventHandler(caseCompSelect_CtxMenu_OnClick));
			caseCompSelect_CtxMenu.MenuItems.Add("Remove",new System.EventHandler(caseCompSelect_CtxMenu_OnClick));
			caseCompSelect_CtxMenu.Popup += new System.EventHandler(caseCompSelect_CtxMenu_Popup);
			caseViewSelected.ContextMenu=caseCompSelect_CtxMenu;
		}
		
		private void caseCompSelect_CtxMenu_Popup(object sender, System.EventArgs e)
		{
			// Every item is enabled only while a row is selected. Details is then turned off for
			// multi-selection, because it shows only the first selected row.
			bool MenuStatus = (caseViewSelected.SelectedItems.Count>0?true:false);
			for(int i=0;i<caseViewSelected.ContextMenu.MenuItems.Count;i++)
			{
				caseViewSelected.ContextMenu.MenuItems[i].Enabled=MenuStatus;
			}
			if(caseViewSelected.SelectedItems.Count>1)
				caseViewSelected.ContextMenu.MenuItems[0].Enabled=false;
		}

		private ColumnHeader getListViewColHeader(string colDisplayName, ListView lv)
		{
			ColumnHeader temp = new ColumnHeader();
			temp.Text = colDisplayName;
			// The column takes the list's full width, with no allowance for a scroll bar.
			temp.Width = lv.Width;
			return temp;
		}

		protected void caseCompSelect_CtxMenu_OnClick(object sender, System.EventArgs e)
		{
			MenuItem clickedMenu = (sender as MenuItem);
			string aliases = "";
			// rgComp is a shared component instance. The Alias written below is read again by
			// savedata after the removal.
			rgComp=TDMAccess.RegressComponent.getInstance();
			if (clickedMenu != null && clickedMenu.Text.Equals("Details"))
			{
				if((caseViewSelected.SelectedItems.Count>0))
				{
					
						TDMAccess.RGDataAccess temprgServer = TDMAccess.RGDataAccess.getInstance(); 
						// Details asks the server to show the first selected alias within this
						// case.
						int tcaseId=temprgServer.getRegressCaseId(rgCase.CaseName);
						temprgServer.ViewBasicCompDetails(tcaseId,caseViewSelected.SelectedItems[0].Text);
				}
				return;
			}
			if((caseViewSelected.SelectedItems.Count>0))
			{
				
				foreach(ListViewItem lvi in caseViewSelected.SelectedItems)
				{
					// With several items selected, only the last one's text is left in Alias. The
					// confirmation dialog lists every selected name.
					rgComp.Alias = lvi.Text;
					aliases += (aliases.Length > 0 ? ", " : "") + lvi.Text;
				}
			}
			else
				return;
			
			DialogResult dr = MessageBox.Show("Deleting component: " + aliases + "\n can result in dataloss in the Datasets using this component.\nAre you sure you want to delete this component?", "Need delete confirmation",MessageBoxButtons.YesNo, MessageBoxIcon.Question);
			if(dr != DialogResult.Yes)
				return;
				
			foreach(ListViewItem lvi in caseViewSelected.SelectedItems)	
			{
				caseViewSelected.Items.Remove(lvi);
				// The key is upper-cased to match how loadData stored it.
				RegCompTids.Remove(lvi.Text.ToUpper());
			}
			
			// Writes the case texts and the remaining aliases to the server, then refills the list
			// from the server.
			savedata();
			 
		}

		public void loadData(TDMAccess.RegressCase cd, TDMAccess.RegressComponents cmps)
		{
			// A null case only blanks the three text boxes. The list, rgCase and the slate label
			// keep their previous contents.
			if(cd == null)
			{
				txtDesc.Text = "";
				txtProblem.Text = "";
				txtProjName.Text="";
			}
			else
			{
			isLoadingTexts = true;
			txtDesc.Text = cd.Description;
			txtProblem.Text = cd.Problem;
			txtProjName.Text = cd.ProjName; 
			isLoadingTexts = false;
			rgCase = cd; 
			rgComponents = cmps;
			// Both collections are emptied here because the parameterless loadData only appends.
			RegCompTids.Clear();
			caseViewSelected.Items.Clear();
			loadData();
			}
		}

		/// <summary>
		/// Appends rows and map entries for rgComponents, then resolves the case id and shows or
		/// seeds the UOM slate.
		/// </summary>
		public void loadData()
		{
			//fill Components
			if(rgComponents != null)
			{
				foreach(TDMAccess.RegressComponent rgc in rgComponents.Components)
				{
					caseViewSelected.Items.Add(new ListViewItem(rgc.Alias));
					RegCompTids.Add(rgc.Alias.ToUpper(), rgc.CompTid);
				}
			}
		
		
			int TcaseId;
			string TcaseName="";
			if(rgCase!=null)
				TcaseName=rgCase.CaseName;
		
			// With no case loaded, the lookup is made with an empty name.
			TcaseId=rgServer.getRegressCaseId(TcaseName); 
			
			//Load UOM details
			string CurrentSlate=null;
			string[] plist = new string[15];
			long paramListCnt=0,ret=0;
			rgServer.getUOMPreferences(TcaseId, out plist, out CurrentSlate, out paramListCnt, out ret);
			// An empty slate name means the case has no slate yet, so the slate named in
			// RGGlobalOptions.xml is used when that file exists.
			if(CurrentSlate=="")
			{
				TDMAccess.FileAccess fl = new TDMAccess.FileAccess();
				string globaldetails = TDMAccess.TDMInstallInfo.GetInstance().USER_APP_FOLDER_PATH+@"\RGGlobalOptions.xml";
				RGGlobalOptions rgop = null;
				if(File.Exists(globaldetails))
				{
					XmlSerializer s1 = new XmlSerializer(typeof(RGGlobalOptions));
					TextReader r1 = new StreamReader(globaldetails);
					rgop = (RGGlobalOptions)s1.Deserialize(r1);
					r1.Close();
					string temppath = null;
					
						
					temppath = rgop.UOMSlate ; 
					lblCaseUomSlate.Text=rgop.UOMSlate;
					serv= TDMAccess.UOMServ.instance();
					UOMProperty[] val=serv.getSlateUomValues(lblCaseUomSlate.Text);
					int count=val.Length;
					string[] paramList=new string[val.Length];
					for(int i=0;i<count;i++)
					{
					// Each entry has the form "class=unit", for example "Temperature=K" for a
					// property class Temperature measured in K.
					paramList[i]=val[i].propClass+"="+val[i].Uom;
					}
					// Stores the global slate's units on the case, so the next load finds a
					// non-empty slate and skips this branch.
					rgServer.setUOMPreferences(TcaseId,paramList,count,lblCaseUomSlate.Text);

				}		
			}
			else
			{
			
				lblCaseUomSlate.Text=CurrentSlate;
			}
			
		}

		public static CaseControl getInstance()
		{
			// Created on first call; later calls return the same control.
			if (_instance==null)
				_instance= new CaseControl();
			return _instance;
		}	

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
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.caseViewSelected = new DragAndDropListView();
			this.btnMTSlates = new System.Windows.Forms.Button();
			this.label4 = new System.Windows.Forms.Label();
			this.grpuom = new System.Windows.Forms.GroupBox();
			this.btnUomSlate = new System.Windows.Forms.Button();
			this.lblCaseUomSlate = new System.Windows.Forms.Label();
			this.txtDesc = new System.Windows.Forms.TextBox();
			this.lblProjDesc = new System.Windows.Forms.Label();
			this.txtProblem = new System.Windows.Forms.TextBox();
			this.lblProject = new System.Windows.Forms.Label();
			this.txtProjName = new System.Windows.Forms.TextBox();
			this.label16 = new System.Windows.Forms.Label();
			this.groupBox2.SuspendLayout();
			this.grpuom.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.caseViewSelected);
			this.groupBox2.Controls.Add(this.btnMTSlates);
			this.groupBox2.Controls.Add(this.label4);
			this.groupBox2.Controls.Add(this.grpuom);
			this.groupBox2.Controls.Add(this.txtDesc);
			this.groupBox2.Controls.Add(this.lblProjDesc);
			this.groupBox2.Controls.Add(this.txtProblem);
			this.groupBox2.Controls.Add(this.lblProject);
			this.groupBox2.Controls.Add(this.txtProjName);
			this.groupBox2.Controls.Add(this.label16);
			this.groupBox2.Location = new System.Drawing.Point(8, 4);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(553, 496);
			this.groupBox2.TabIndex = 3;
			this.groupBox2.TabStop = false;
			// 
			// caseViewSelected
			// 
			this.caseViewSelected.AllowDrop = true;
			this.caseViewSelected.AllowReorder = true;
			this.caseViewSelected.AutoArrange = false;
			this.caseViewSelected.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.caseViewSelected.FullRowSelect = true;
			this.caseViewSelected.LineColor = System.Drawing.Color.ForestGreen;
			this.caseViewSelected.Location = new System.Drawing.Point(18, 102);
			this.caseViewSelected.Name = "caseViewSelected";
			this.caseViewSelected.Size = new System.Drawing.Size(190, 345);
			this.caseViewSelected.TabIndex = 96;
			this.caseViewSelected.UseCompatibleStateImageBehavior = false;
			this.caseViewSelected.View = System.Windows.Forms.View.Details;
			this.caseViewSelected.DragDrop += new System.Windows.Forms.DragEventHandler(this.caseViewSelected_DragDrop);
			// 
			// btnMTSlates
			// 
			this.btnMTSlates.Location = new System.Drawing.Point(231, 102);
			this.btnMTSlates.Name = "btnMTSlates";
			this.btnMTSlates.Size = new System.Drawing.Size(203, 48);
			this.btnMTSlates.TabIndex = 95;
			this.btnMTSlates.Text = "Create Components and Thermo Methods";
			this.btnMTSlates.Click += new System.EventHandler(this.btnMTSlates_Click);
			// 
			// label4
			// 
			this.label4.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label4.Location = new System.Drawing.Point(300, 28);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(62, 16);
			this.label4.TabIndex = 67;
			this.label4.Text = "Project";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// grpuom
			// 
			this.grpuom.Controls.Add(this.btnUomSlate);
			this.grpuom.Controls.Add(this.lblCaseUomSlate);
			this.grpuom.Location = new System.Drawing.Point(231, 170);
			this.grpuom.Name = "grpuom";
			this.grpuom.Size = new System.Drawing.Size(112, 80);
			this.grpuom.TabIndex = 66;
			this.grpuom.TabStop = false;
			this.grpuom.Text = "UOM";
			// 
			// btnUomSlate
			// 
			this.btnUomSlate.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnUomSlate.Location = new System.Drawing.Point(23, 41);
			this.btnUomSlate.Name = "btnUomSlate";
			this.btnUomSlate.Size = new System.Drawing.Size(70, 25);
			this.btnUomSlate.TabIndex = 64;
			this.btnUomSlate.Text = "Change";
			this.btnUomSlate.Click += new System.EventHandler(this.uombtn_Click);
			// 
			// lblCaseUomSlate
			// 
			this.lblCaseUomSlate.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblCaseUomSlate.Location = new System.Drawing.Point(28, 21);
			this.lblCaseUomSlate.Name = "lblCaseUomSlate";
			this.lblCaseUomSlate.Size = new System.Drawing.Size(78, 17);
			this.lblCaseUomSlate.TabIndex = 65;
			this.lblCaseUomSlate.Text = "UOMSlate";
			// 
			// txtDesc
			// 
			this.txtDesc.Location = new System.Drawing.Point(108, 55);
			this.txtDesc.Multiline = true;
			this.txtDesc.Name = "txtDesc";
			this.txtDesc.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtDesc.Size = new System.Drawing.Size(436, 24);
			this.txtDesc.TabIndex = 57;
			this.txtDesc.TextChanged += new System.EventHandler(this.txtProblem_TextChanged);
			// 
			// lblProjDesc
			// 
			this.lblProjDesc.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblProjDesc.Location = new System.Drawing.Point(15, 55);
			this.lblProjDesc.Name = "lblProjDesc";
			this.lblProjDesc.Size = new System.Drawing.Size(87, 24);
			this.lblProjDesc.TabIndex = 39;
			this.lblProjDesc.Text = "Description";
			this.lblProjDesc.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtProblem
			// 
			this.txtProblem.Location = new System.Drawing.Point(108, 23);
			this.txtProblem.Multiline = true;
			this.txtProblem.Name = "txtProblem";
			this.txtProblem.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtProblem.Size = new System.Drawing.Size(176, 24);
			this.txtProblem.TabIndex = 38;
			this.txtProblem.TextChanged += new System.EventHandler(this.txtProblem_TextChanged);
			// 
			// lblProject
			// 
			this.lblProject.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblProject.Location = new System.Drawing.Point(301, 56);
			this.lblProject.Name = "lblProject";
			this.lblProject.Size = new System.Drawing.Size(48, 24);
			this.lblProject.TabIndex = 37;
			this.lblProject.Text = "Project";
			this.lblProject.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtProjName
			// 
			this.txtProjName.Location = new System.Drawing.Point(368, 23);
			this.txtProjName.Multiline = true;
			this.txtProjName.Name = "txtProjName";
			this.txtProjName.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtProjName.Size = new System.Drawing.Size(176, 24);
			this.txtProjName.TabIndex = 36;
			this.txtProjName.TextChanged += new System.EventHandler(this.txtProblem_TextChanged);
			// 
			// label16
			// 
			this.label16.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label16.Location = new System.Drawing.Point(15, 23);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(64, 24);
			this.label16.TabIndex = 35;
			this.label16.Text = "Problem";
			this.label16.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// CaseControl
			// 
			this.AllowDrop = true;
			this.Controls.Add(this.groupBox2);
			this.Name = "CaseControl";
			this.Size = new System.Drawing.Size(584, 496);
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.grpuom.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		public void savedata()
		{
			int tcaseId = -1;
			string tcaseName = null;
			bool retVal = false;
			
		
			rgComp=TDMAccess.RegressComponent.getInstance();
			
			if(rgCase != null)
				tcaseName = rgCase.CaseName;
			
			tcaseId = rgServer.getRegressCaseId(tcaseName);
			
			// An id below 1 means the case was not found. retVal then stays false, so the
			// save-error message is shown as well.
			if(tcaseId < 1)
				MessageBox.Show(this,"Not able to find the Regress Case : " + tcaseName,
					"Unable to Find Regress Case",
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning);
			else
			{
				// The fourth text argument is always passed as an empty string.
				retVal = rgServer.saveCase(tcaseId, tcaseName, txtProjName.Text, 
					txtProblem.Text, "", txtDesc.Text);
			}

			if(retVal == false)
			{
				MessageBox.Show(this,"Error in saving  the Regress Case : " + tcaseName,
					"Error in saving Regress Case",
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning);
			}
			else
			{
				int compcount;
				ArrayList components = new ArrayList();
				// Aliases are gathered in display order, which is the order sent to addComponents
				// and to checkForOrder.
				compcount= caseViewSelected.Items.Count;
				RegressComponent[] selcom = new RegressComponent[compcount];
				for(int i=0;i<compcount;i++)
				{
					ListViewItem item = caseViewSelected.Items[i];
					selcom[i]=new RegressComponent("",item.Text, "");
					components.Insert(i,item.Text);
				}

				if(rgServer.addComponents(tcaseId, components))
				{
					// After a successful add, a pending drag reorder is pushed before the local
					// component array is replaced.
					checkForOrder(components);
					rgComponents.Components = selcom;
					if(rgComp.Alias != null)
							caseViewSelected.Items.Add(rgComp.Alias.ToUpper().ToString());
		
				}
				else
					if(rgComp.Alias.Length>0)
					{
						MessageBox.Show("Component May not be available in the Databank or Bank is not in the Search Order!","Invalid Component");
						RegCompTids.Remove(rgComp.Alias.ToUpper());
					}
		      			
				// The list is rebuilt from the server's component list, so it shows what the
				// server accepted rather than what was on screen.
				caseViewSelected.Items.Clear();
				caseViewSelected.Items.Remove(new ListViewItem(rgComp.Alias.ToString()));
				components.Clear();
				components=rgServer.getComponents(tcaseId);
				for(int i=0;i<components.Count;i++)
					caseViewSelected.Items.Add(components[i].ToString());
			}
		}

		/// <summary>
		/// Acts only after a drop. It clears the flag before calling the server, shows an error
		/// when reorderComponents returns more than zero, and otherwise updates the local
		/// components. It returns true whenever a reorder was attempted.
		/// </summary>
		private bool checkForOrder(ArrayList al)
		{
			int loopCnt = -1; 
            TDMAccess.RGDataAccess imp_rgServer = TDMAccess.RGDataAccess.getInstance();
			
			if(isReOrdered == true)
			{
				isReOrdered = false;
				// The id is taken from rgComponents, not from a name lookup like the other saves.
				loopCnt = imp_rgServer.reorderComponents(rgComponents.CaseId, al);
				
				if(loopCnt>0)
				{
					MessageBox.Show(this,"Error in reordering selected components in the Regress Case",
						"Error in Reordering Components",
						MessageBoxButtons.OK,MessageBoxIcon.Stop);
				}
				else
					rgComponents.updateComponents(al);

				return true;
			}
						
			return false;
			
		}

		private void button2_Click(object sender, System.EventArgs e)
		{
			//reset original info
			//Project inputs
			if(rgCase != null)
			{	
				// These assignments raise TextChanged without isLoadingTexts set, so restoring the
				// texts also saves them.
				txtProjName.Text = rgCase.ProjName;
				txtProblem.Text = rgCase.Problem;
				txtDesc.Text = rgCase.Description;	
			} 
		}

		/// <summary>
		/// Swaps the row at idx with the one above it, so idx must be at least 1. For idx 3, rows 3
		/// and 2 are removed, and the former 3 is inserted at 2 and the former 2 at 3.
		/// </summary>
		private void swapElements(int idx)
		{
			caseViewSelected.BeginUpdate();
			
			ListViewItem tempItem = caseViewSelected.Items[idx];
			ListViewItem currItem = caseViewSelected.Items[idx - 1];
			caseViewSelected.Items.RemoveAt(idx);
			caseViewSelected.Items.RemoveAt(idx -1);
			caseViewSelected.Items.Insert(idx - 1, tempItem);
			caseViewSelected.Items.Insert(idx, currItem);
			caseViewSelected.Focus();
			caseViewSelected.EndUpdate();
		}

		private void txtProblem_TextChanged(object sender, System.EventArgs e)
		{
			// Skipped while loadData fills the boxes. Otherwise every keystroke in any of the
			// three boxes saves the whole case.
			if(isLoadingTexts)
				return;
			int tcaseId = -1;
			string tcaseName = null;
			bool retVal = false;
			
			
			if(rgCase != null)
				tcaseName = rgCase.CaseName;
			
			tcaseId = rgServer.getRegressCaseId(tcaseName);
			
			// Saves on every keystroke in any of the three text boxes. Only ids of 1 or more are
			// saved here.
			if(tcaseId >= 1)
			{
				retVal = rgServer.saveCase(tcaseId, tcaseName, txtProjName.Text, 
					txtProblem.Text, "", txtDesc.Text);
			}
			
		}

		private void uombtn_Click(object sender, System.EventArgs e)
		{
			string TcaseName="";
			int TcaseId=-1;
			
			if(rgCase!=null)
				TcaseName=rgCase.CaseName;
		
			TcaseId=rgServer.getRegressCaseId(TcaseName); 
			
			TDMCtlLib.UomSlateForm uso= new TDMCtlLib.UomSlateForm();
			uso.DefaultSlate=this.lblCaseUomSlate.Text;
			int count=uso.listAvailableSlates.Items.Count;
			int iSlate=-1;
			// Finds the dialog row whose text matches the current slate label.
			for(int i=0;i<count;i++)
			{
				if( uso.listAvailableSlates.Items[i].Text==lblCaseUomSlate.Text )
				{
					iSlate=i;
					break;
				}
			}
			
				for(int i=0;i<count;i++)
				{
					uso.listAvailableSlates.Items[i].Checked=false;
				}

				// Exactly one row ends up checked: the matching slate, or else the last row.
				if( iSlate > -1 )
					uso.listAvailableSlates.Items[iSlate].Checked=true;
				else
				{
					uso.listAvailableSlates.Items[count-1].Checked=true;
				}
			

			// The dialog is told the chosen index before it is shown.
			uso.saveXML(iSlate);
			uso.ShowDialog(this);
			string globalSlate=null;
			string[] plist = new string[15];
			long paramListCnt=0,ret=0;
			rgServer.getUOMPreferences(TcaseId, out plist,out globalSlate,out paramListCnt,out ret);
			// The label takes whatever slate the dialog left as its default, and that slate's
			// units are then stored on the case.
			this.lblCaseUomSlate.Text=uso.DefaultSlate;
			uso.Dispose();
			serv= TDMAccess.UOMServ.instance();
			UOMProperty[] val=serv.getSlateUomValues(lblCaseUomSlate.Text);
			int count1=val.Length;
			string[] paramList=new string[val.Length];
			for(int i=0;i<count1;i++)
			{
				paramList[i]=val[i].propClass+"="+val[i].Uom;
			}
			rgServer.setUOMPreferences(TcaseId,paramList,count1,lblCaseUomSlate.Text);
		
			
		
		}

		
		private void caseViewSelected_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// Accepts any effect the drag source offers.
			e.Effect = e.AllowedEffect;
		}

		private void caseViewSelected_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// The drop has already reordered the rows, so the order is read back from the list and
			// sent as a reorder.
			isReOrdered = true;
			ArrayList components = new ArrayList(); 
			int compcount = caseViewSelected.Items.Count;
			RegressComponent[] selcom = new RegressComponent[compcount];

			for(int i=0;i<compcount;i++)
			{
				ListViewItem item = caseViewSelected.Items[i];
				selcom[i]=new RegressComponent("",item.Text, "");
				components.Insert(i,item.Text);
			}
				
			
			checkForOrder(components);
		}

		private void selbinarydb_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			e.Effect = e.AllowedEffect;
		}

		private void seldb_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			e.Effect = e.AllowedEffect;
		}	
		
		/// <summary>
		/// Moves the selected items as a block. TOP puts them at 0 and UP one above the first
		/// selected. DOWN starts at the last selected index, plus one only for a single item.
		/// BOTTOM starts at the count left after removal. For rows A B C D with B moved DOWN, the
		/// index is 2 and removing B leaves A C D, giving A C B D. Moving B and C DOWN gives index
		/// 2, so A D becomes A D B C.
		/// </summary>
		private void swapElements(ListViewItem[] selectedItems, int navigation)
		{
			int Index = -1;

			caseViewSelected.BeginUpdate();
			switch(navigation)
			{
				case (int)NAVIGATION.TOP:
					Index = 0;
					break;
				case (int)NAVIGATION.UP:
					Index = selectedItems[0].Index;
					Index--;
					break;
				case (int)NAVIGATION.DOWN:
					Index = selectedItems[selectedItems.Length-1].Index;
					if(selectedItems.Length == 1)
						Index++;
					break;
				case (int)NAVIGATION.BOTTOM:
					break;
			}
			for(int i=0; i<selectedItems.Length; i++)
			{	
				caseViewSelected.Items.Remove(selectedItems[i]);			
			}//for each of the selected items
			if(navigation == (int)NAVIGATION.BOTTOM)
				Index = (caseViewSelected.Items[caseViewSelected.Items.Count-1].Index) + 1;
			for(int i=0; i<selectedItems.Length; i++)
			{	
				caseViewSelected.Items.Insert(Index, selectedItems[i]);
				Index++;
			}//for each selected Item
			caseViewSelected.Focus();
			// Clears the focus mark left on rows after the list takes focus.
			foreach(ListViewItem li in caseViewSelected.Items)
			{		
				if(li.Focused)
					li.Focused = false;
			}
			caseViewSelected.EndUpdate();
		}//swapElements

		/// <summary>
		/// Returns one array of "library:bank" names per library, for example "Lib1:B", with
		/// libraryNames holding the library names in the same order.
		/// </summary>
		private ArrayList GetPureCompDataBanks(out ArrayList libraryNames)
		{
			ArrayList pureCompDataBanks =  LMDataAccess.getMasterDataBankTypes(e_BankCategory.PURECOMP);

			TDMAccess.LibraryInfo libInfo = TDMAccess.LibraryInfo.GetInstance();
			TDMAccess.LibraryNode[] libraryCollection = libInfo.GetAllLibraries();
			TDMAccess.LibraryNode currNode = null;
			string[] dataBankList = null;
			libraryNames = new ArrayList();
			ArrayList arr = new ArrayList();
			int arrLen = libraryCollection.Length;
			for(int i=0; i<arrLen; i++)
			{				
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				currNode = libraryCollection[i];
				try
				{
					// A library that fails to open is skipped silently. Its banks are still
					// requested from the current LMDataAccess instance.
					LMDataAccess.tryOpenLibFile(currNode.Path,currNode.Password,currNode.Type,0);
				}
				catch(Exception)
				{
				}
				LMDataAccess temp_lmServ = LMDataAccess.instance(); 
				if(temp_lmServ != null)
				{
					dataBankList = temp_lmServ.getDataBanks(e_BankType.PURECOMP.ToString(), currNode.Path, "", (int)(e_BankCategory.PURECOMP_BINARY));
					for(int j = 0; j<dataBankList.Length; j++)
					{
						sb.Append(currNode.LibName); 
						sb.Append(":");
						sb.Append(dataBankList[j]);
						dataBankList[j] = sb.ToString();
						// Removes the whole builder contents, since the string just built has the
						// builder's full length.
						sb.Remove(0, dataBankList[j].Length);
					}
					arr.Add(dataBankList);
					libraryNames.Add(currNode.LibName);
				}	
			}//for loop	
			
			return arr;
		}
		private void listView1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ListView lv = sList.selectList;
			ListViewItem lvi = lv.SelectedItems[0];
			// Reads the name from the second column of the first selected row, then disposes the
			// selection control.
			string compName = lvi.SubItems[1].Text;
			sList.Dispose();
		}
 
		/// <summary>
		/// Builds the components and thermo methods for the RegressCase
		/// and reloads the component list.
		/// </summary>
		private void btnMTSlates_Click(object sender, System.EventArgs e)
		{
			TDMAccess.RGDataAccess temprgServer = TDMAccess.RGDataAccess.getInstance();
			int tcaseId=temprgServer.getRegressCaseId(rgCase.CaseName);
			
			// Opens the external tool for this case. The component list is then reloaded, because
			// the tool may have changed it.
			int flag=temprgServer.CallMTGUI(tcaseId);
			
			
			ArrayList Tcompnames=temprgServer.getComponents(tcaseId);
			RegressComponent[] CompList=null;
			// When the server returns no name list, CompList stays null and loadData adds no rows.
			if(Tcompnames!=null)
			{
			CompList=new RegressComponent[Tcompnames.Count];
				for(int i=0;i<Tcompnames.Count;i++)
				{
					CompList[i]=new RegressComponent("",(string)Tcompnames[i],"");
				}
			}
			
			// The case is re-read from the server, and the list and map are cleared, because
			// loadData() appends rather than replaces.
			rgCase=temprgServer.getCase(tcaseId);		
			this.rgComponents=new TDMAccess.RegressComponents(tcaseId,rgCase.CaseName,CompList);
			RegCompTids.Clear();
			caseViewSelected.Items.Clear();
			loadData();
		}

	}
}
