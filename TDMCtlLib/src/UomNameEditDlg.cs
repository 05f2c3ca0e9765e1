using System;
using System.Windows.Forms;

namespace TDMCtlLib
{
	/// <summary>
	/// Asks for a new name for a user units slate and renames the slate to it (RENAME), or copies
	/// the slate under it (COPY). DATAMODIFIED tells the caller that it did; NEWSLATENAME is the name.
	/// </summary>
	public class UomNameEditDlg : Form
	{
		private TextBox nameBox;
		private Button btnOK;
		private Button btnCancel;
		private string oldName;
		private e_UomNameEditMode mode;

		public bool DATAMODIFIED { get; private set; }
		public string NEWSLATENAME { get; private set; }

		public UomNameEditDlg()
		{
			InitializeComponent();
		}

		public void setGuiData(string slateName, e_UomNameEditMode editMode)
		{
			oldName = slateName;
			mode = editMode;
			DATAMODIFIED = false;
			NEWSLATENAME = null;
			Text = (editMode == e_UomNameEditMode.RENAME ? "Rename" : "Copy") + " Uom Slate " + slateName;
			nameBox.Text = editMode == e_UomNameEditMode.RENAME ? slateName : "Copy of " + slateName;
		}

		private void InitializeComponent()
		{
			nameBox = new TextBox();
			btnOK = new Button();
			btnCancel = new Button();
			SuspendLayout();
			nameBox.SetBounds(12, 12, 260, 20);
			nameBox.Name = "nameBox";
			btnOK.SetBounds(116, 44, 75, 23);
			btnOK.Name = "btnOK";
			btnOK.Text = "OK";
			btnOK.Click += new EventHandler(btnOK_Click);
			btnCancel.SetBounds(197, 44, 75, 23);
			btnCancel.Name = "btnCancel";
			btnCancel.Text = "Cancel";
			btnCancel.DialogResult = DialogResult.Cancel;
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			ClientSize = new System.Drawing.Size(284, 78);
			Controls.Add(nameBox);
			Controls.Add(btnOK);
			Controls.Add(btnCancel);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "UomNameEditDlg";
			StartPosition = FormStartPosition.CenterParent;
			ResumeLayout(false);
			PerformLayout();
		}

		/// <summary>A blank name, the old name or a name in use is refused with a message.</summary>
		private void btnOK_Click(object sender, EventArgs e)
		{
			string name = nameBox.Text.Trim();
			TDMAccess.UOMServ serv = TDMAccess.UOMServ.instance();
			if (name.Length == 0 || name == oldName || serv.getUserSlates().Contains(name)
				|| Array.IndexOf(serv.getMasterSlateNames(), name) >= 0)
			{
				MessageBox.Show(this, "Please enter a new name for the slate.", "Uom Slate", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			bool done = mode == e_UomNameEditMode.RENAME ? serv.renameSlate(oldName, name) : serv.copySlate(oldName, name);
			if (done)
			{
				DATAMODIFIED = true;
				NEWSLATENAME = name;
			}
			DialogResult = done ? DialogResult.OK : DialogResult.Cancel;
		}
	}
}
