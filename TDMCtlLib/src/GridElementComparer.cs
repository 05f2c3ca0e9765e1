/*
 * Orders FlexGrid rows by the text in one column, comparing as numbers when both values parse and
 * as strings otherwise, and using row index when they tie.
 */
using System;
using System.Collections;
using C1.Win.C1FlexGrid;
using TDMAccess;

namespace TDMCtlLib
{
	public class GridElementComparer : IComparer
	{
		int sortColumn = 0;
		C1.Win.C1FlexGrid.SortFlags sortOrder = C1.Win.C1FlexGrid.SortFlags.None;

		private C1.Win.C1FlexGrid.C1FlexGrid _flex;

		public GridElementComparer(C1.Win.C1FlexGrid.C1FlexGrid flex, int sortColumn,C1.Win.C1FlexGrid.SortFlags sortOrder)
		{
			this._flex = flex;
			this.sortColumn = sortColumn;
			this.sortOrder = sortOrder;
		}
		/// <summary>
		/// Sorts the grid based on the column and sort order specified.
		/// </summary>
		/// <param name="r1"></param>
		/// <param name="r2"></param>
		/// <returns></returns>
		public int Compare(Object r1, Object r2)
		{
			int result = 0;
			Row R1 = (Row) r1;
			Row R2 = (Row) r2;

			string s1 = R1[sortColumn] != null ? R1[sortColumn].ToString() : "";
			string s2 = R2[sortColumn] != null ? R2[sortColumn].ToString() : "";
			
			//treat NA as -1 in sort(so all errors are 'less than' everything)
			if(s1==TdmUtils.NULLDATA_STR) s1 = "-1";
			if(s2==TdmUtils.NULLDATA_STR) s2 = "-1";

			try 
			{
				// Both must parse; numerically 9 sorts before 10 in ascending order, but if either
				// fails the catch compares texts, where "10" precedes "9".
				double num1 = Convert.ToDouble(s1);
				double num2 = Convert.ToDouble(s2);

				if(sortOrder == C1.Win.C1FlexGrid.SortFlags.Ascending)
				{ 
					if(num1 > num2) result = 1;
					else if(num1 < num2) result = -1;
					else                 result = 0;
				}
				else if(sortOrder == C1.Win.C1FlexGrid.SortFlags.Descending)
				{ 
					if(num2 > num1) result = 1;
					else if(num2 < num1) result = -1;
					else                 result = 0;
				}
			}
			catch(Exception ex)
			{

				// Flags other than Ascending or Descending leave result at 0.
				if(sortOrder == C1.Win.C1FlexGrid.SortFlags.Ascending) 
					result = s1.CompareTo(s2);
				else if(sortOrder == C1.Win.C1FlexGrid.SortFlags.Descending) 
					result = s2.CompareTo(s1);
				System.Console.WriteLine(ex.Message);
			}
			if(result!=0) return result;
            // Ties, including every pair under an unrecognised order, keep their prior row order.
            return R1.Index - R2.Index;
		}
	}
}
