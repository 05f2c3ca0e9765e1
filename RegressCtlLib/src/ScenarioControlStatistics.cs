using TDMAccess;

namespace RegressCtlLib
{
	public partial class ScenarioControl
	{
		/// <summary>
		/// Shows the data points and residuals of the scenario's last run, which the regression
		/// engine reports. The engine is not here, so there are none: the grid keeps its header.
		/// </summary>
		private void LoadBasicStatisticsGrid()
		{
			basicStatisticsGrid.Rows.Count = basicStatisticsGrid.Rows.Fixed;
		}

		/// <summary>
		/// The statistics grid's column of a variable: the first column from startCol whose
		/// header holds that variable; startCol when none does.
		/// </summary>
		private int GetDisplayColIndexForStats(short varId, int startCol)
		{
			for (int col = startCol; col < basicStatisticsGrid.Cols.Count; col++)
			{
				object info = basicStatisticsGrid.GetCellRange(0, col).UserData;
				if (info is DSVarInfo && ((DSVarInfo)info)._enum == varId)
					return col;
			}
			return startCol;
		}
	}
}
