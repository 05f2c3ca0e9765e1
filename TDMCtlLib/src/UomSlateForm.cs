using PVUOMLib;
using System;
using System.Xml.Serialization;
using System.IO;
using System.Windows.Forms;
using System.Collections;

namespace TDMCtlLib
{
	/// <summary>
	/// Summary description for UomSlateForm.
	/// </summary>
	public class UomSlateForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button btnEdit;
		private System.Windows.Forms.Button btnRename;
		private System.Windows.Forms.Button btnDelete;
		private System.Windows.Forms.Button btnCopy;
		private System.Windows.Forms.Button btnCreate;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		public System.Windows.Forms.ListView listAvailableSlates;
		private TDMAccess.UOMServ serv;
		private string[] slateNames_master;
		public string DefaultSlate = null;
		private System.Windows.Forms.Button btnExit;
		private TDMAccess.FileAccess fileAccessObj = new TDMAccess.FileAccess();
		private System.Windows.Forms.CheckBox checkBox1;
		private UomNameEditDlg nameEditDlg;

		private System.ComponentModel.Container components = null;

		public UomSlateForm()
		{
			//
			// Required for Windows Form Designer support
			//
			nameEditDlg = new UomNameEditDlg();
			InitializeComponent();
			serv = TDMAccess.UOMServ.instance();
			listAvailableSlates.MultiSelect = false;
			int size = 0;
			slateNames_master = serv.getMasterSlateNames();
			size = slateNames_master.Length;

			//Load custom slates from XML
			XmlSerializer xmlSer = new XmlSerializer(typeof(TDMAccess.UOMSlates));

			string path = TDMAccess.TDMInstallInfo.GetInstance().USER_APP_FOLDER_PATH + "\\CustomUom.xml";
			// Create custom slate xml here, if it is not found!
			if (!File.Exists(path))
			{
				// Serializing null creates the file, and reading it back may give a null
				// UOMSlates, which is why uomSlate is null-checked below.
				Stream fs = File.Open(path, FileMode.Create, FileAccess.ReadWrite);
				xmlSer.Serialize(fs, null);
				fs.Close();
			}

			
			TDMAccess.UOMSlates uomSlate = new TDMAccess.UOMSlates();
			// A zero-length file is skipped; a file that fails to deserialize leaves uomSlate as
			// an empty UOMSlates.
			if (fileAccessObj.getFileInfo(path).Length > 0)
			{
				StreamReader file = File.OpenText(path);
				try 
				{
					uomSlate = (TDMAccess.UOMSlates)xmlSer.Deserialize(file);
				}
				catch (Exception ex) 
				{
					// just move forward if client is ignorant!
				}
				file.Close();
			}
			TDMAccess.CustomUomSlateXml[] slates = null;
			if (uomSlate != null) slates = uomSlate.CUSTOMSLATES;
			if (slates != null)
			{
				size += slates.Length;
			}
			// Master slates fill indices 0..n-1 and custom slates follow, so custom row i maps to
			// slates[i - n]. With 3 masters and 2 customs, row 4 is slates[1].
			ListViewItem [] items = new ListViewItem [size];

			//The other useful properties exposed by ListView are the View and the FullRowSelect properties.
			//The View property of ListView specifies how items are displayed. 
			//Common useful property values are View.Details, View.List, View.LargeIcon and View.SmallIcon.
			//The FullRowSelect property enables a user to select all the subitems for an item instead of only 
			//the first item. This is useful when a ListViewItem object maintains multiple subitems.
			listAvailableSlates.View = View.Details;
			listAvailableSlates.FullRowSelect = true;
			listAvailableSlates.GridLines = true;
			// load master slates first
			for (int i = 0; i < slateNames_master.Length; i++)
			{
				string [] subitemno1 = {slateNames_master[i], "read-only"};
				items [i] = new ListViewItem(subitemno1);
			}

			// load custom slates
			for (int i = slateNames_master.Length; i < size; i++)
			{
				string [] subitemno1 = {slates[i-slateNames_master.Length].NAME, "Write"};
				items [i] = new ListViewItem(subitemno1);
				// Rows with a Tag are custom slates; master rows keep a null Tag, which
				// btnEdit_Click passes on as null.
				items [i].Tag = slates[i-slateNames_master.Length].PARENTSLATE;	// will have the name of the root slate
			}
			listAvailableSlates.Columns.Add("Slate name", 300, HorizontalAlignment.Center);
			listAvailableSlates.Columns.Add("Attributes", 100, HorizontalAlignment.Center);
			listAvailableSlates.Items.AddRange(items);

			for (int i = 0;i < listAvailableSlates.Items.Count; i++)
			{
				if(uomSlate != null)
				{
					if(listAvailableSlates.Items[i].SubItems[0].Text == uomSlate.DEFAULTSLATE) 
						listAvailableSlates.Items[i].Checked = true;
				}
			}

			// default slate will be SI, if client is ignorant and did not checked any! 
			if (listAvailableSlates.CheckedItems.Count == 0)
			{
				for (int i = 0;i < listAvailableSlates.Items.Count; i++)
				{
					// Fallback only when no row matches DEFAULTSLATE; the match is
					// case-insensitive and the first "SI" row wins.
					if (listAvailableSlates.Items[i].SubItems[0].Text.ToUpper().Equals("SI"))
					{
						listAvailableSlates.Items[i].Checked = true;
						break;
					}
				}
			}

			// NOW PREPROCESSED THE SLATES...
			if (slates == null)		// This means none of the custom slates are there!
			{
				if (uomSlate != null) DefaultSlate = uomSlate.DEFAULTSLATE;
				return;
			}
			
			for(int ind = 0; ind < slates.Length; ind++)
			{
				TDMAccess.CustomUomSlateXml cus = slates[ind];
				TDMAccess.UOMProperty[] basisSlateData = serv.getSlateUomValues(cus.NAME);

				for (int basisIndex = 0; basisIndex < basisSlateData.Length; basisIndex++)
				{
					string propToCompare = basisSlateData[basisIndex].dispName;
					// Overlays the stored UOMs onto the service's values by case-insensitive
					// property name; the first matching entry wins and unmatched properties keep
					// the service's unit.
					for (int slateIndex = 0; slateIndex < cus.SLATEDATA.Length; slateIndex++)
					{
						if (cus.SLATEDATA[slateIndex].PROPERTY.ToLower() == propToCompare.ToLower())
						{
							basisSlateData[basisIndex].Uom = cus.SLATEDATA[slateIndex].UOM;
							break;	// one match found... break
						}
					}
				}
				serv.saveUomDetails(slates[ind].NAME, basisSlateData);
			}
			DefaultSlate = uomSlate.DEFAULTSLATE;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			try
			{
				// Must run before the components are disposed, since saveXML reads the checked
				// rows of the list. btnExit also ends up here, so Done saves.
				saveXML(-1);
				if( disposing )
				{
					if (components != null) 
					{
						components.Dispose();
					}
				}
				base.Dispose( disposing );
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.InnerException);
			}
		}

		// Use this function to save XML. Checked index is normally -1. If user checked something, then it will have value other than -1
		public void saveXML(int checkedIndex)
		{
			Stream newFs = null;
			try
			{
				ArrayList UserSlates = new ArrayList();
				UserSlates = serv.getUserSlates();

				string path = TDMAccess.TDMInstallInfo.GetInstance().USER_APP_FOLDER_PATH + "\\CustomUom.xml";
				// Serializing to a side file and copying it over the real one leaves the previous
				// CustomUom.xml intact if serialization throws.
				newFs = File.Create(path + "_New"); 
				XmlSerializer ser = new XmlSerializer(typeof(TDMAccess.UOMSlates)); 
				TDMAccess.UOMSlates savedCustomSlates = new TDMAccess.UOMSlates();

				if (UserSlates != null)
				{
					TDMAccess.CustomUomSlateXml [] csl = new TDMAccess.CustomUomSlateXml[UserSlates.Count];
					savedCustomSlates.CUSTOMSLATES = csl;
					for (int i = 0; i < UserSlates.Count; i++)
					{
						csl[i] = new TDMAccess.CustomUomSlateXml();
						TDMAccess.UOMProperty[] props = serv.getSlateUomValues(UserSlates[i].ToString());
						TDMAccess.UomSlateData[] slateData = new TDMAccess.UomSlateData[props.Length];

						for (int j = 0; j < props.Length; j++)
						{
							slateData[j] = new TDMAccess.UomSlateData();
							slateData[j].PROPERTY = props[j].dispName;
							slateData[j].UOM = props[j].Uom;
						}

						string rootslate = serv.getRootSlate(UserSlates[i].ToString());
						string parentslate = serv.getParentSlate(UserSlates[i].ToString());
						csl[i].NAME = UserSlates[i].ToString();
						csl[i].PARENTSLATE = parentslate;
						csl[i].ROOTSLATE = rootslate;
						csl[i].SLATEDATA = slateData;

						if(listAvailableSlates.CheckedItems.Count != 0)
						{
							if(listAvailableSlates.CheckedItems[0].SubItems[0].Text == csl[i].NAME)
							{
								csl[i].ISDEFAULT = true;
							}
						}
					}
				}
				// Save the defaultSlate index here [from the brand new window]
				// The previous xml would have been retrieved into the list box for edit purpose
				// (i.e.)
				// PrevFormXml [listbox] --retrieved in the constructor--> iternal format(ArrayList) --retained this XML into the newly created xml file in 'Dispose' func--> (iif defaultSlateIndex has some values, modify defaultSlate) --> save [this slate becomes default file for current session]
				if(checkedIndex != -1)
					savedCustomSlates.DEFAULTSLATE = listAvailableSlates.Items[checkedIndex].SubItems[0].Text;
				else if (listAvailableSlates.CheckedItems.Count != 0)
					savedCustomSlates.DEFAULTSLATE = listAvailableSlates.CheckedItems[0].SubItems[0].Text;

				ser.Serialize(newFs, savedCustomSlates);
				newFs.Close();
				File.Copy(path + "_New", path, true);
				File.Delete(path + "_New");

			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.InnerException);
			}
			finally
			{
				if (newFs != null) newFs.Close();
			}
			// Runs even when saving failed, because exceptions above are only written to the
			// console.
			TDMAccess.CustomUomSlate slate = TDMAccess.CustomUomSlate.instance();
			slate.loadDefaultSlate();
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UomSlateForm));
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.btnEdit = new System.Windows.Forms.Button();
			this.btnRename = new System.Windows.Forms.Button();
			this.btnDelete = new System.Windows.Forms.Button();
			this.btnCopy = new System.Windows.Forms.Button();
			this.btnCreate = new System.Windows.Forms.Button();
			this.btnExit = new System.Windows.Forms.Button();
			this.listAvailableSlates = new System.Windows.Forms.ListView();
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.btnEdit,
																					this.btnRename,
																					this.btnDelete,
																					this.btnCopy,
																					this.btnCreate});
			this.groupBox1.Location = new System.Drawing.Point(16, 280);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(416, 64);
			this.groupBox1.TabIndex = 5;
			this.groupBox1.TabStop = false;
			// 
			// btnEdit
			// 
			this.btnEdit.Enabled = false;
			this.btnEdit.Location = new System.Drawing.Point(171, 25);
			this.btnEdit.Name = "btnEdit";
			this.btnEdit.Size = new System.Drawing.Size(75, 23);
			this.btnEdit.TabIndex = 9;
			this.btnEdit.Text = "Edit";
			this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
			// 
			// btnRename
			// 
			this.btnRename.Enabled = false;
			this.btnRename.Location = new System.Drawing.Point(247, 25);
			this.btnRename.Name = "btnRename";
			this.btnRename.Size = new System.Drawing.Size(75, 23);
			this.btnRename.TabIndex = 8;
			this.btnRename.Text = "Rename";
			this.btnRename.Click += new System.EventHandler(this.btnRename_Click);
			// 
			// btnDelete
			// 
			this.btnDelete.Enabled = false;
			this.btnDelete.Location = new System.Drawing.Point(322, 25);
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.Size = new System.Drawing.Size(75, 23);
			this.btnDelete.TabIndex = 7;
			this.btnDelete.Text = "Delete";
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			// 
			// btnCopy
			// 
			this.btnCopy.Location = new System.Drawing.Point(96, 25);
			this.btnCopy.Name = "btnCopy";
			this.btnCopy.Size = new System.Drawing.Size(75, 23);
			this.btnCopy.TabIndex = 6;
			this.btnCopy.Text = "Copy";
			this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
			// 
			// btnCreate
			// 
			this.btnCreate.Location = new System.Drawing.Point(20, 25);
			this.btnCreate.Name = "btnCreate";
			this.btnCreate.Size = new System.Drawing.Size(75, 23);
			this.btnCreate.TabIndex = 5;
			this.btnCreate.Text = "Create";
			this.btnCreate.Click += new System.EventHandler(this.btnCreate_Click);
			// 
			// btnExit
			// 
			this.btnExit.Location = new System.Drawing.Point(168, 352);
			this.btnExit.Name = "btnExit";
			this.btnExit.Size = new System.Drawing.Size(120, 32);
			this.btnExit.TabIndex = 7;
			this.btnExit.Text = "Done";
			this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
			// 
			// listAvailableSlates
			// 
			this.listAvailableSlates.CheckBoxes = true;
			this.listAvailableSlates.GridLines = true;
			this.listAvailableSlates.Location = new System.Drawing.Point(24, 64);
			this.listAvailableSlates.Name = "listAvailableSlates";
			this.listAvailableSlates.Size = new System.Drawing.Size(408, 208);
			this.listAvailableSlates.TabIndex = 8;
			this.listAvailableSlates.UseCompatibleStateImageBehavior = false;
			this.listAvailableSlates.DoubleClick += new System.EventHandler(this.listAvailableSlates_DoubleClick);
			this.listAvailableSlates.SelectedIndexChanged += new System.EventHandler(this.listAvailableSlates_SelectedIndexChanged);
			// 
			// checkBox1
			// 
			this.checkBox1.AutoCheck = false;
			this.checkBox1.Checked = true;
			this.checkBox1.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBox1.Location = new System.Drawing.Point(32, 40);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new System.Drawing.Size(152, 24);
			this.checkBox1.TabIndex = 9;
			this.checkBox1.Text = "Check to select your slate";
			// 
			// UomSlateForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.ClientSize = new System.Drawing.Size(456, 398);
			this.Controls.Add(this.checkBox1);
			this.Controls.Add(this.listAvailableSlates);
			this.Controls.Add(this.btnExit);
			this.Controls.Add(this.groupBox1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UomSlateForm";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "UOMSlate Form";
			this.Load += new System.EventHandler(this.UomSlateForm_Load);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	
		private void btnCreate_Click(object sender, System.EventArgs e)
		{
			NewUomSlateDlg newSlateDlg = new NewUomSlateDlg();
			newSlateDlg.Text = "Create Uom Slate Set";
			newSlateDlg.setSlateNames(slateNames_master);
			newSlateDlg.ShowDialog();
			// A cancelled dialog or a blank name adds nothing to the list or to the service.
			if (newSlateDlg.dbName != null && newSlateDlg.dbName.Trim().Length > 0)
			{
				string [] subitemno1 = {newSlateDlg.dbName, "Write"};
				ListViewItem item = new ListViewItem(subitemno1);
				item.Tag = newSlateDlg.uomBasisSlate;
				listAvailableSlates.Items.Add(item);
				serv.addNewSlate(newSlateDlg.dbName, newSlateDlg.uomBasisSlate);
			}
		}

		private void btnEdit_Click(object sender, System.EventArgs e)
		{
			// almost all the time will be ONE item!
			if (listAvailableSlates.SelectedItems.Count == 0)
				return;
			UomSetDefinitionForm editsDlg = new UomSetDefinitionForm();
			ListViewItem item = listAvailableSlates.SelectedItems[0];
			string type = item.SubItems[1].Text;
			if (!type.Equals("Write"))
				editsDlg.READWRITE = false;
			else
				editsDlg.READWRITE = true;
			editsDlg.setGuiData(item.SubItems[0].Text, item.Tag==null ? null : item.Tag.ToString());
			editsDlg.ShowDialog();
			// Checking the item raises ItemCheck, so closing the editor makes this slate the
			// default and saves the XML.
			item.Checked = true;
		}
		private void listAvailableSlates_DoubleClick(object sender, System.EventArgs e)
		{
			btnEdit_Click(sender, e);
		
		}

		private void btnExit_Click(object sender, System.EventArgs e)
		{
			this.Close();
			this.Dispose();
		}

		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			ListView.SelectedIndexCollection sic = listAvailableSlates.SelectedIndices;
			if (sic.Count > 0)
			{
				// Walks the selection from the highest index down so that RemoveAt does not shift
				// indices still to be visited.
				for (int i = sic.Count-1; i >=0; i--)
				{
					int indice = sic[i];
					string slatename = listAvailableSlates.Items[indice].SubItems[0].Text;

					// The current slate [to be] deleted is default. After deleting, therewill be some error! Set this flag i.e., assign 'SI' to it
					if(slatename == DefaultSlate)
								DefaultSlate = "SI";
					// Only "Write" rows are deleted; read-only master rows are left in place.
					if(listAvailableSlates.Items[indice].SubItems[1].Text.Equals("Write"))
					{
						serv.deleteSlate(slatename);
						listAvailableSlates.Items.RemoveAt(indice);
					}
				}
			}
		}

		private void listAvailableSlates_ItemCheck(object sender, ItemCheckEventArgs e)
		{		
			if(e.NewValue == CheckState.Unchecked)
				DefaultSlate = "SI";		// if user uncheck any slate, it will buggy somewhere! Set SI to it [bcos it will not be null, obviously checked had once it]
			// no more allowed to uncheck any one (especially when only one slate is checked). Even if the first one is unck'ed, the second item will st get chked!
			if (e.NewValue != System.Windows.Forms.CheckState.Checked)
				return;
			// ItemCheck fires before the check state changes, so the item being checked is not yet
			// in CheckedItems; its index is passed to saveXML explicitly for that reason.
			int ind = e.Index;
			for (int i = 0; i < listAvailableSlates.Items.Count; i++)
			{
				if (i == ind)
					continue;	// this is the one being checked currently [of used as a new one]
				// Each uncheck re-enters this handler with NewValue Unchecked, which sets
				// DefaultSlate to "SI" and returns; the assignment after saveXML restores the real
				// default.
				listAvailableSlates.Items[i].Checked = false;		// other than the one in question, uncheck all the rest
			}
			// save for the entire form session!
			saveXML(e.Index);

			// Must stay after the loop; moving it earlier lets the nested unchecks overwrite it
			// with "SI".
			DefaultSlate = listAvailableSlates.Items[e.Index].Text;
		}

		private void btnRename_Click(object sender, System.EventArgs e)
		{
			callUomNameEditDlg(e_UomNameEditMode.RENAME);
		}

		private void btnCopy_Click(object sender, System.EventArgs e)
		{
			callUomNameEditDlg(e_UomNameEditMode.COPY);
		}

		private void callUomNameEditDlg(e_UomNameEditMode mode)
		{
			ListViewItem CurrentItem = null;
			// Snapshot taken before the dialog runs, so the duplicate check below compares against
			// names existing before this copy.
			ArrayList userSlates = (ArrayList)serv.getUserSlates().Clone();
			if (listAvailableSlates.SelectedItems.Count > 0)
			{
				CurrentItem = listAvailableSlates.SelectedItems[0];
				nameEditDlg.setGuiData(CurrentItem.SubItems[0].Text, mode);
				nameEditDlg.ShowDialog();									// from here we go to browse and edit in UomEditDlg,
				if (nameEditDlg.DATAMODIFIED)								// this flag is set at the SaveChanged button in fedit window - UOMNAMEEDITDLG
				{
					switch (mode)
					{
						case e_UomNameEditMode.COPY:
							// A copy whose name already exists among user slates is not added to
							// the list again.
							if (userSlates != null && userSlates.Contains(nameEditDlg.NEWSLATENAME))
								break;			// using the ArrayList, make sure there is no existing duplicate user-defined slates!
							string [] subitemno1 = {nameEditDlg.NEWSLATENAME, "Write"};
							ListViewItem newitem = new ListViewItem(subitemno1);
							newitem.Tag = serv.getParentSlate(newitem.SubItems[0].Text);
							listAvailableSlates.Items.Add(newitem);
							break;
						case e_UomNameEditMode.RENAME:
							// Keeps DefaultSlate pointing at the same slate under its new name.
							if (DefaultSlate == CurrentItem.SubItems[0].Text)
								DefaultSlate = nameEditDlg.NEWSLATENAME;
							CurrentItem.SubItems[0].Text = nameEditDlg.NEWSLATENAME;
							break;
					}
				}
			}
		}

		private void listAvailableSlates_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (listAvailableSlates.SelectedItems.Count == 0)
				return;
			// almost all the time will be ONE item!
			ListViewItem item = listAvailableSlates.SelectedItems[0];

			string type = item.SubItems[1].Text;
			// Edit, Delete and Rename are enabled only for user slates marked "Write".
			bool flag = type.Equals("Write");
			btnEdit.Enabled = flag;
			btnDelete.Enabled = flag;
			btnRename.Enabled = flag;
		}

		private void UomSlateForm_Load(object sender, System.EventArgs e)
		{
			// Attached here rather than in the designer so the checks set by the constructor do
			// not fire ItemCheck, which would call saveXML before the form is shown.
			listAvailableSlates.ItemCheck += new ItemCheckEventHandler(listAvailableSlates_ItemCheck);
		}
	}
}
