/*
 * Evaluates one temperature-dependent correlation at a single typed temperature. The constructor
 * stores the correlation's equation number, coefficients, range, critical data and units.
 * Calculate parses the text in the current culture and checks the range. It then has
 * EquationSolver run from t to t and shows the last value it returns.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;
using TDMAccess;

namespace TDMCtlLib
{
	/// <summary>
	/// Estimates a property at a temperature from the temperature-dependent correlation shown:
	/// the temperature typed in (in the correlation's temperature unit, between its minimum and
	/// maximum) gives the property value in its unit, evaluated through EquationSolver.
	/// </summary>
	public class PropValEstDlg : Form
	{
		private TextBox tempBox;
		private Label resultLabel;
		private Button btnCalc;
		private Button btnClose;
		private readonly int eqnNo, tempDepCorr;
		private readonly double[] coeffs;
		private readonly double minT, maxT, tc, tb, pc;
		private readonly string tempUnit, propUnit;

		public double[] FixedPropertyData;
		public ArrayList AllTempdepCorrData;
		/// <summary>
		/// Read only when Calculate is pressed, so it may be set any time before then.
		/// </summary>
		public bool LOGBASE;

		/// <summary>
		/// With range 0 to 0, only a temperature of exactly 0 passes the range check.
		/// </summary>
		public PropValEstDlg() : this("", 0, new double[0], 0, 0, 0, 0, "", "", 0, 0)
		{
		}

		public PropValEstDlg(string propName, int eqnNo, double[] coeffs, double minT, double maxT, double tc, double tb,
			string tempUnit, string propUnit, double pc, int tempDepCorr)
		{
			this.eqnNo = eqnNo;
			this.coeffs = coeffs;
			this.minT = minT;
			this.maxT = maxT;
			this.tc = tc;
			this.tb = tb;
			this.tempUnit = tempUnit;
			this.propUnit = propUnit;
			this.pc = pc;
			this.tempDepCorr = tempDepCorr;
			// Runs after the fields are set because the temperature label reads tempUnit.
			InitializeComponent();
			Text = "Estimate " + propName;
		}

		private void InitializeComponent()
		{
			Label tLabel = new Label { Text = "Temperature (" + tempUnit + "):", AutoSize = true };
			tempBox = new TextBox { Name = "tempBox" };
			resultLabel = new Label { Name = "resultLabel", AutoSize = true };
			btnCalc = new Button { Name = "btnCalc", Text = "Calculate" };
			btnClose = new Button { Name = "btnClose", Text = "Close", DialogResult = DialogResult.Cancel };
			tLabel.SetBounds(12, 15, 120, 20);
			tempBox.SetBounds(140, 12, 100, 20);
			btnCalc.SetBounds(248, 10, 75, 23);
			resultLabel.SetBounds(12, 44, 310, 20);
			btnClose.SetBounds(248, 70, 75, 23);
			btnCalc.Click += new EventHandler(btnCalc_Click);
			AcceptButton = btnCalc;
			CancelButton = btnClose;
			ClientSize = new System.Drawing.Size(335, 104);
			Controls.AddRange(new Control[] { tLabel, tempBox, btnCalc, resultLabel, btnClose });
			FormBorderStyle = FormBorderStyle.FixedDialog;
			Name = "PropValEstDlg";
			StartPosition = FormStartPosition.CenterParent;
		}

		/// <summary>A temperature outside the correlation's range, or not a number, is refused.</summary>
		private void btnCalc_Click(object sender, EventArgs e)
		{
			double t;
			// Both bounds are inclusive, so t equal to minT or maxT is accepted.
			if (!double.TryParse(tempBox.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out t) || t < minT || t > maxT)
			{
				resultLabel.Text = "Enter a temperature from " + minT + " to " + maxT + " " + tempUnit + ".";
				return;
			}
			EquationSolver solver = new EquationSolver(LOGBASE) { TEMPDEPCORR = tempDepCorr };
			double[] temps, values;
			solver.executeEquation(eqnNo, out temps, out values, t, t, 1.0, coeffs, tc, tb, pc, minT, maxT);
			// G6 keeps six significant digits, so 12345.678 shows as 12345.7.
			resultLabel.Text = values[values.Length - 1].ToString("G6", CultureInfo.CurrentCulture) + " " + propUnit;
		}
	}
}
