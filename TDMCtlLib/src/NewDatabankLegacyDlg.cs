/*
 * Asks for a new databank name and keeps it in dbName for the caller. OK accepts a trimmed name of
 * one to eight characters that contains no character invalid in a file name. Cancel sets dbName to
 * the empty string.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Runtime.Remoting.Messaging;
using TDMAccess;
using System.Security.Cryptography;

namespace TDMCtlLib
{
	/// <summary>
	/// Summary description for NewDatabankLegacyDlg.
	/// </summary>
	public class NewDatabankLegacyDlg : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox tb_DBName;
		private System.Windows.Forms.Button btn_OK;
		private System.Windows.Forms.Button btn_Cancel;
		/// <summary>
		/// Null if the form is closed without OK or Cancel, empty after Cancel, and otherwise the
		/// accepted trimmed name.
		/// </summary>
		public string dbName;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public NewDatabankLegacyDlg()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewDatabankLegacyDlg));
			this.tb_DBName = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.btn_OK = new System.Windows.Forms.Button();
			this.btn_Cancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// tb_DBName
			// 
			this.tb_DBName.Location = new System.Drawing.Point(64, 18);
			this.tb_DBName.Name = "tb_DBName";
			this.tb_DBName.Size = new System.Drawing.Size(127, 20);
			this.tb_DBName.TabIndex = 0;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(11, 22);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(42, 16);
			this.label1.TabIndex = 1;
			this.label1.Text = "Name";
			// 
			// btn_OK
			// 
			this.btn_OK.Location = new System.Drawing.Point(29, 53);
			this.btn_OK.Name = "btn_OK";
			this.btn_OK.Size = new System.Drawing.Size(64, 24);
			this.btn_OK.TabIndex = 2;
			this.btn_OK.Text = "OK";
			this.btn_OK.Click += new System.EventHandler(this.btn_OK_Click);
			// 
			// btn_Cancel
			// 
			this.btn_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btn_Cancel.Location = new System.Drawing.Point(127, 53);
			this.btn_Cancel.Name = "btn_Cancel";
			this.btn_Cancel.Size = new System.Drawing.Size(64, 24);
			this.btn_Cancel.TabIndex = 3;
			this.btn_Cancel.Text = "Cancel";
			this.btn_Cancel.Click += new System.EventHandler(this.btn_Cancel_Click_1);
			// 
			// NewDatabankLegacyDlg
			// 
			this.AcceptButton = this.btn_OK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.CancelButton = this.btn_Cancel;
			this.ClientSize = new System.Drawing.Size(217, 91);
			this.Controls.Add(this.btn_Cancel);
			this.Controls.Add(this.btn_OK);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.tb_DBName);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NewDatabankLegacyDlg";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "Databank Name";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		
		private void btn_OK_Click(object sender, System.EventArgs e)
		{
			// A blank or all-space entry is refused, and the dialog stays open for another try.
			if(tb_DBName.Text.Trim().Length == 0)
			{
				MessageBox.Show("Please enter a DataBank Name","Rename DataBank");
				return;
			}
			// Trimmed names of 1 to 8 characters pass this check; an empty name is rejected above.
			if(tb_DBName.Text.Trim().Length < 9)
			{
				// Characters invalid in a file name are rejected here.
				char [] ch_InvalidFileNameChars = Path.GetInvalidFileNameChars();
				if(tb_DBName.Text.Trim().IndexOfAny(ch_InvalidFileNameChars) != -1)
				{
					MessageBox.Show("The databank name :'" + tb_DBName.Text.Trim() 
						+ "' contains invalid characters","Invalid DataBank Name",
						MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				dbName = tb_DBName.Text.Trim();
				// The dialog closes by disposing itself. dbName can still be read on the object
				// afterwards.
				Dispose();
			}
			else
				MessageBox.Show("DataBank Name Exceeds 8 Characters...Please Rename the DataBank", "Rename DataBank");
		}

		private void btn_Cancel_Click_1(object sender, System.EventArgs e)
		{
			// Pressing Escape also ends up here, because this button is the form's CancelButton.
			dbName = "";
			Dispose();
		}
	}
}
