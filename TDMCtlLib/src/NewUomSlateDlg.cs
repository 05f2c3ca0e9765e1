/*
 * Asks for a new name of at most eight characters and a library set to initialize it from. The
 * caller fills the list with setSlateNames, shows the form, then reads dbName and uomBasisSlate
 * after the form disposes itself. OK stores both fields only when the name fits. Cancel sets
 * dbName to an empty string and leaves uomBasisSlate unchanged.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;

namespace TDMCtlLib
{
	public class NewUomSlateDlg : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox tb_DBName;
		private System.Windows.Forms.Button btn_OK;
		private System.Windows.Forms.Button btn_Cancel;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox cmbSlateName;
		public string dbName = null;
		public string uomBasisSlate = null;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public NewUomSlateDlg()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The array must hold at least one name, because its first entry is read to preselect the
		/// combo box text.
		/// </summary>
		public void setSlateNames(String[] strSlateNames)
		{
			cmbSlateName.Items.Clear();
			cmbSlateName.Items.AddRange((String[]) strSlateNames);
			cmbSlateName.Text = strSlateNames[0];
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewUomSlateDlg));
			this.tb_DBName = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.btn_OK = new System.Windows.Forms.Button();
			this.btn_Cancel = new System.Windows.Forms.Button();
			this.cmbSlateName = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// tb_DBName
			// 
			this.tb_DBName.Location = new System.Drawing.Point(88, 24);
			this.tb_DBName.Name = "tb_DBName";
			this.tb_DBName.Size = new System.Drawing.Size(120, 20);
			this.tb_DBName.TabIndex = 0;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(24, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(56, 24);
			this.label1.TabIndex = 1;
			this.label1.Text = "Name";
			// 
			// btn_OK
			// 
			this.btn_OK.Location = new System.Drawing.Point(48, 120);
			this.btn_OK.Name = "btn_OK";
			this.btn_OK.Size = new System.Drawing.Size(56, 24);
			this.btn_OK.TabIndex = 2;
			this.btn_OK.Text = "OK";
			this.btn_OK.Click += new System.EventHandler(this.btn_OK_Click);
			// 
			// btn_Cancel
			// 
			this.btn_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btn_Cancel.Location = new System.Drawing.Point(128, 120);
			this.btn_Cancel.Name = "btn_Cancel";
			this.btn_Cancel.Size = new System.Drawing.Size(64, 24);
			this.btn_Cancel.TabIndex = 3;
			this.btn_Cancel.Text = "Cancel";
			this.btn_Cancel.Click += new System.EventHandler(this.btn_Cancel_Click_1);
			// 
			// cmbSlateName
			// 
			this.cmbSlateName.Location = new System.Drawing.Point(87, 76);
			this.cmbSlateName.Name = "cmbSlateName";
			this.cmbSlateName.Size = new System.Drawing.Size(121, 21);
			this.cmbSlateName.TabIndex = 4;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(24, 56);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(176, 16);
			this.label2.TabIndex = 5;
			this.label2.Text = "Initialize from UOM Library Set :";
			// 
			// NewUomSlateDlg
			// 
			this.AcceptButton = this.btn_OK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.CancelButton = this.btn_Cancel;
			this.ClientSize = new System.Drawing.Size(240, 158);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.cmbSlateName);
			this.Controls.Add(this.btn_Cancel);
			this.Controls.Add(this.btn_OK);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.tb_DBName);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NewUomSlateDlg";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "Databank Name";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void btn_OK_Click(object sender, System.EventArgs e)
		{
			// A length below 9 allows at most 8 characters: "ABCDEFGH" is accepted, while
			// "ABCDEFGHI" shows the message and keeps the form open with both fields untouched.
			if (tb_DBName.Text.Length < 9)
			{
				dbName = tb_DBName.Text;
				uomBasisSlate = cmbSlateName.Text;
				this.Dispose();
			}
			else
				MessageBox.Show("Uom Slate Name Exceeds 8 Characters...Please rename the Uom slate","");
		}

		private void btn_Cancel_Click_1(object sender, System.EventArgs e)
		{
			dbName = "";
			this.Dispose();
		}
	}
}
