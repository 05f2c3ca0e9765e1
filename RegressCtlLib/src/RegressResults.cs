using System;
using System.Drawing;
using System.Windows.Forms;

namespace RegressCtlLib
{
	/// <summary>
	/// The window a regression or verification run shows while it runs on its own thread: it
	/// says the run is going on, then shows the message the run ended with (control_Run) and
	/// lets the user close it.
	/// </summary>
	public class RegressResults : Form
	{
		private readonly TextBox messageBox;
		private readonly Button okButton;
		private string endMessage;

		public RegressResults(ScenarioControl owner)
		{
			Text = "Run Regression";
			Size = new Size(460, 220);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			messageBox = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical,
				Location = new Point(12, 12), Size = new Size(420, 120), Text = "Running..." };
			okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Enabled = false, Location = new Point(357, 142) };
			Controls.Add(messageBox);
			Controls.Add(okButton);
			AcceptButton = okButton;
		}

		/// <summary>Where the window's left edge goes when it opens (the main window's left edge).</summary>
		public int STARTXLOCATION { get; set; }

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			Left = Math.Max(STARTXLOCATION, Left);
			if (endMessage != null)
				ShowEnd();
		}

		/// <summary>The run ended with this message; called from the run's thread.</summary>
		public void control_Run(string message)
		{
			endMessage = message ?? "";
			if (IsHandleCreated)
				BeginInvoke(new MethodInvoker(ShowEnd));
		}

		private void ShowEnd()
		{
			messageBox.Text = endMessage.Length > 0 ? endMessage : "The run has ended.";
			okButton.Enabled = true;
		}
	}
}
