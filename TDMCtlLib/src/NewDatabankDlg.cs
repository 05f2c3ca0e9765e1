/*
 * Asks for the name of a new databank and, when its bank type offers several formats, which format
 * to use. The caller sets DATABANKTYPE to fill the format list, shows the dialog, and reads dbName
 * and SELECTEDBANKFORMAT after it closes. OK accepts a trimmed name of 1 to 8 characters with no
 * characters invalid in a file name. Cancel leaves dbName as "".
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using TDMAccess;

namespace TDMCtlLib
{
	/// <summary>
	/// Summary description for NewDatabankDlg.
	/// </summary>
	public class NewDatabankDlg : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox tb_DBName;
		private System.Windows.Forms.Button btn_OK;
		private System.Windows.Forms.Button btn_Cancel;
		/// <summary>
		/// Null until OK succeeds with the trimmed name. Cancel sets it to "".
		/// </summary>
		public string dbName;

		private string dataBankType;
		private short selectedBankFormat;
		private int numBankFormats;
		public short SELECTEDBANKFORMAT
		{
			get{return selectedBankFormat;}
		}
		private System.Windows.Forms.Label lblFormat;
		private System.Windows.Forms.ComboBox cmbFormat;

		public string DATABANKTYPE{
			set{
					string [] s;
					LMDataAccess._instance.getMultipleBankFormatDescription(value,out numBankFormats,out s );
					// The format list is filled whenever at least one format exists, but it can be
					// changed only when there are two or more.
					bool en = (numBankFormats > 1 ? true : false);
					lblFormat.Enabled=en;
					cmbFormat.Enabled = en;

					if (numBankFormats > 0)
					{						
						this.cmbFormat.Items.AddRange(s);
						this.cmbFormat.SelectedIndex = 0;
					}
			}
		}
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public NewDatabankDlg()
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
				if (components != null) 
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewDatabankDlg));
			this.tb_DBName = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.btn_OK = new System.Windows.Forms.Button();
			this.btn_Cancel = new System.Windows.Forms.Button();
			this.lblFormat = new System.Windows.Forms.Label();
			this.cmbFormat = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// tb_DBName
			// 
			this.tb_DBName.Location = new System.Drawing.Point(88, 18);
			this.tb_DBName.Name = "tb_DBName";
			this.tb_DBName.Size = new System.Drawing.Size(127, 20);
			this.tb_DBName.TabIndex = 0;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(24, 22);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(56, 13);
			this.label1.TabIndex = 1;
			this.label1.Text = "Name";
			// 
			// btn_OK
			// 
			this.btn_OK.Location = new System.Drawing.Point(51, 80);
			this.btn_OK.Name = "btn_OK";
			this.btn_OK.Size = new System.Drawing.Size(64, 24);
			this.btn_OK.TabIndex = 2;
			this.btn_OK.Text = "OK";
			this.btn_OK.Click += new System.EventHandler(this.btn_OK_Click);
			// 
			// btn_Cancel
			// 
			this.btn_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btn_Cancel.Location = new System.Drawing.Point(163, 80);
			this.btn_Cancel.Name = "btn_Cancel";
			this.btn_Cancel.Size = new System.Drawing.Size(64, 24);
			this.btn_Cancel.TabIndex = 3;
			this.btn_Cancel.Text = "Cancel";
			this.btn_Cancel.Click += new System.EventHandler(this.btn_Cancel_Click_1);
			// 
			// lblFormat
			// 
			this.lblFormat.Location = new System.Drawing.Point(24, 51);
			this.lblFormat.Name = "lblFormat";
			this.lblFormat.Size = new System.Drawing.Size(56, 15);
			this.lblFormat.TabIndex = 5;
			this.lblFormat.Text = "Format";
			// 
			// cmbFormat
			// 
			this.cmbFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbFormat.FormattingEnabled = true;
			this.cmbFormat.Location = new System.Drawing.Point(88, 48);
			this.cmbFormat.Name = "cmbFormat";
			this.cmbFormat.Size = new System.Drawing.Size(168, 21);
			this.cmbFormat.TabIndex = 6;
			// 
			// NewDatabankDlg
			// 
			this.AcceptButton = this.btn_OK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.CancelButton = this.btn_Cancel;
			this.ClientSize = new System.Drawing.Size(273, 109);
			this.Controls.Add(this.cmbFormat);
			this.Controls.Add(this.lblFormat);
			this.Controls.Add(this.btn_Cancel);
			this.Controls.Add(this.btn_OK);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.tb_DBName);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NewDatabankDlg";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "Databank Name";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void btn_OK_Click(object sender, System.EventArgs e)
		{
			if(tb_DBName.Text.Trim().Length == 0)
			{
				MessageBox.Show("Please enter a DataBank Name","Rename DataBank");
				return;
			}
			// A trimmed length of 1 to 8 passes; an empty name is rejected above.
			if(tb_DBName.Text.Trim().Length < 9)
			{
				// Names are checked against the characters invalid in a file name.
				char[] invFileNameChars = System.IO.Path.GetInvalidFileNameChars();
				if (tb_DBName.Text.Trim().IndexOfAny(invFileNameChars) != -1)
				{
					MessageBox.Show("The databank name :'" + tb_DBName.Text.Trim() + "' contains invalid characters",
						"Invalid DataBank Name",MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
				else
				{
					dbName = tb_DBName.Text.Trim();
					// The stored format counts down from numBankFormats. With 3 formats, the first
					// item gives 3 and the third gives 1.
					selectedBankFormat = (short)(numBankFormats - cmbFormat.SelectedIndex);
					Dispose();	
				}
				
				
			}
			else
				MessageBox.Show("DataBank Name Exceeds 8 Characters...Please Rename the DataBank","Rename DataBank");
		}

		private void btn_Cancel_Click_1(object sender, System.EventArgs e)
		{
			// An empty name tells the caller the dialog was cancelled.
			dbName = "";
			Dispose();
		}


	}
}
