using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using C1.C1Excel;
using C1.Win.C1Chart;
using C1.Win.C1FlexGrid;

namespace TDMCtlLib
{
	/// <summary>
	/// Plots and exports a regression scenario's statistics grid: its rows are data points, and
	/// from startCol on each quantity takes three columns (calculated, experimental, deviation).
	/// </summary>
	public static class RGChartCtl
	{
		/// <summary>
		/// Plots each quantity's calculated values against its experimental ones; the points of
		/// data sets marked as ignored (ignoreObs, one flag per data set) are left out.
		/// </summary>
		public static void StartPlot(C1FlexGrid grid, string[] compNames, int startCol, ArrayList ignoreObs)
		{
			if (startCol < 0)
				return;
			C1Chart chart = new C1Chart { Dock = DockStyle.Fill };
			chart.Header.Text = "Calculated vs. experimental";
			chart.ChartArea.AxisX.Text = "Experimental";
			chart.ChartArea.AxisY.Text = "Calculated";
			for (int col = startCol; col + 1 < grid.Cols.Count; col += 3)
			{
				ArrayList x = new ArrayList(), y = new ArrayList();
				int dataSet = -1;
				for (int row = grid.Rows.Fixed; row < grid.Rows.Count; row++)
				{
					if (grid.GetCellRange(row, 0).UserData is int[])
						dataSet++;
					bool ignored = dataSet >= 0 && ignoreObs != null && dataSet < ignoreObs.Count && true.Equals(ignoreObs[dataSet]);
					double calc, exp;
					if (!ignored && double.TryParse(Convert.ToString(grid[row, col]), out calc) && double.TryParse(Convert.ToString(grid[row, col + 1]), out exp))
					{
						x.Add(exp);
						y.Add(calc);
					}
				}
				if (x.Count == 0)
					continue;
				ChartDataSeries series = chart.ChartGroups.Group0.ChartData.SeriesList.AddNewSeries();
				series.Label = Convert.ToString(grid[0, col]);
				series.X.CopyDataIn(x.ToArray(typeof(double)));
				series.Y.CopyDataIn(y.ToArray(typeof(double)));
			}
			Form form = new Form { Text = "Regression statistics", Size = new Size(600, 450) };
			form.Controls.Add(chart);
			chart.Refresh();
			form.Show();
		}

		/// <summary>Writes the grid's cells to an Excel file the user names.</summary>
		public static void exportExcelData(C1FlexGrid grid)
		{
			TDMFileDlg dlg = new TDMFileDlg();
			dlg.MODE = "Save";
			dlg.Filter = "Excel files (*.xls)|*.xls|All files (*.*)|*.*";
			dlg.DefaultExt = "xls";
			dlg.ShowDialog();
			if (!dlg.FilePathValid)
				return;
			C1XLBook book = new C1XLBook();
			XLSheet sheet = book.Sheets[0];
			for (int row = 0; row < grid.Rows.Count; row++)
				for (int col = 0; col < grid.Cols.Count; col++)
					if (grid[row, col] != null)
						sheet[row, col].Value = grid[row, col];
			book.Save(dlg.FileName, FileFormat.Biff8);
		}
	}
}
