/*
 * Compares two list view rows by the text in one sub-item column, so a list can be sorted by that
 * column.
 */
using System.Collections;
using System.Windows.Forms;

namespace RegressCtlLib
{
	internal class ListViewItemComparer : IComparer
	{
		private int col;
		private SortOrder ord;
		public ListViewItemComparer()
		{
			col = 0;
		}
		public ListViewItemComparer(int column, SortOrder order)
		{
			col = column;
			ord = order;
		}
		public int Compare(object x, object y)
		{
			// Both arguments must be ListViewItem objects with more than col sub-items, or the
			// cast or index throws.
			string sx = ((ListViewItem) x).SubItems[col].Text;
			string sy = ((ListViewItem) y).SubItems[col].Text;
			if (ord == SortOrder.Descending)
				return string.Compare(sx, sy);
			else
				return string.Compare(sy, sx);
		}
	}

}
