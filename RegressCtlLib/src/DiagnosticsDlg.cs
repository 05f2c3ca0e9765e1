/*
 * Shows diagnostic text in a read-only box and closes when OK is pressed.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace RegressCtlLib
{
	public class DiagnosticsDlg : System.Windows.Forms.Form
	{
		/// <summary>
		/// Write-only: the text is kept in m_status and shown at once, replacing whatever the box
		/// held.
		/// </summary>
		public string STATUS
		{
			set
			{
				m_status = value;
				txtDiagnostics.Text = m_status;
			}
		}

		private System.Windows.Forms.RichTextBox txtDiagnostics;
		private System.Windows.Forms.Button btnOk;
		private string m_status;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public DiagnosticsDlg():base()
		{
			InitializeComponent();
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DiagnosticsDlg));
			this.txtDiagnostics = new System.Windows.Forms.RichTextBox();
			this.btnOk = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// txtDiagnostics
			// 
			this.txtDiagnostics.BackColor = System.Drawing.SystemColors.Control;
			this.txtDiagnostics.Location = new System.Drawing.Point(2, 16);
			this.txtDiagnostics.Name = "txtDiagnostics";
			this.txtDiagnostics.ReadOnly = true;
			this.txtDiagnostics.Size = new System.Drawing.Size(358, 208);
			this.txtDiagnostics.TabIndex = 0;
			this.txtDiagnostics.Text = "";
			// 
			// btnOk
			// 
			this.btnOk.Location = new System.Drawing.Point(149, 233);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(64, 23);
			this.btnOk.TabIndex = 1;
			this.btnOk.Text = "OK";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// DiagnosticsDlg
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.ClientSize = new System.Drawing.Size(368, 266);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.txtDiagnostics);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DiagnosticsDlg";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "DataSet Diagnostics";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Disposing closes and releases the form, so callers need a new instance to show
		/// diagnostics again.
		/// </summary>
		private void btnOk_Click(object sender, System.EventArgs e)
		{
			this.Dispose();
		}
	}
}
