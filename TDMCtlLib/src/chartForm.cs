using System;
using System.Collections;
using System.Windows.Forms;
using C1.Win.C1Chart;
using TDMAccess;

namespace TDMCtlLib
{
	/// <summary>
	/// The plot of a temperature-dependent correlation: one window per property (correlation
	/// index), each holding a curve per component plotted, the correlation evaluated between its
	/// minimum and maximum temperature. Vapor pressure and liquid viscosity are plotted against
	/// 1/T. The evaluation goes through EquationSolver to the regression engine.
	/// </summary>
	public class chartForm : Form
	{
		private const int POINTS = 50;

		/// <summary>The open chart windows by correlation index.</summary>
		public static Hashtable cfInstanceList = new Hashtable();

		public static chartForm getInstance(int tempDepCorr, object owner)
		{
			chartForm cf = (chartForm)cfInstanceList[tempDepCorr];
			if (cf == null || cf.IsDisposed)
			{
				cf = new chartForm(tempDepCorr);
				cfInstanceList[tempDepCorr] = cf;
			}
			return cf;
		}

		private readonly int key;
		public C1Chart chart;

		public string PROPERTYNAME, TITLEX, TITLEY, LABEL;
		public double MAXTEMP, MINTEMP, TTC, TTB, PC, MOLWT;
		public double[] FixedPropertyData;
		public ArrayList AllTempdepCorrData;
		public int tempdepCorr;
		public bool LOGBASE10, isXInverse;
		public string strLatestPropBasisUnit, strLatestTempBasisUnit;
		public double[] COEFFS;
		public int EQNNUM;
		public ArrayList TEMPUOMLIST, PROPUOMLIST;

		private chartForm(int tempDepCorr)
		{
			key = tempDepCorr;
			chart = new C1Chart { Dock = DockStyle.Fill, Name = "chart" };
			Controls.Add(chart);
			ClientSize = new System.Drawing.Size(600, 420);
			Name = "chartForm";
		}

		/// <summary>Starts the plot with the curve of the component set.</summary>
		public void display()
		{
			Text = PROPERTYNAME;
			chart.ChartGroups.Group0.ChartData.SeriesList.RemoveAll();
			displayAdd();
		}

		/// <summary>Adds the curve of the component set to the plot.</summary>
		public void displayAdd()
		{
			EquationSolver solver = new EquationSolver(LOGBASE10);
			solver.TEMPDEPCORR = tempdepCorr;
			double[] t, y;
			solver.executeEquation(EQNNUM, out t, out y, MINTEMP, MAXTEMP, (MAXTEMP - MINTEMP) / (POINTS - 1), COEFFS, TTC, TTB, PC, MINTEMP, MAXTEMP);
			double[] x = new double[t.Length];
			for (int i = 0; i < t.Length; i++)
				x[i] = isXInverse ? 1.0 / t[i] : t[i];
			ChartDataSeries series = chart.ChartGroups.Group0.ChartData.SeriesList.AddNewSeries();
			series.Label = LABEL;
			series.X.CopyDataIn(x);
			series.Y.CopyDataIn(y);
			chart.Header.Text = PROPERTYNAME;
			chart.ChartArea.AxisX.Text = (isXInverse ? "1/T " : "T ") + TITLEX;
			chart.ChartArea.AxisY.Text = TITLEY;
			chart.Refresh();
		}

		protected override void Dispose(bool disposing)
		{
			if (cfInstanceList[key] == this)
				cfInstanceList.Remove(key);
			base.Dispose(disposing);
		}
	}
}
