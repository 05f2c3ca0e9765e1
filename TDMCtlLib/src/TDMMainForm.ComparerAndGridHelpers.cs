/*
 * Provides the form's helpers for sorting list-view items, sending a paste to whichever input
 * control has focus, wiring validation on the coefficient fields, colouring grid columns and
 * placing error icons. Pasting into a grid, whether focused directly or inside a binary-data user
 * control, reuses the grid key-down handler with a synthetic V key instead of a separate paste
 * path. The two coefficient-handler methods are meant to be called in pairs so each field keeps at
 * most one subscription.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using C1.Win.C1FlexGrid;
using PVUOMLib;
using C1.Win.C1Chart;
using C1.Win.C1Input;
using C1.C1Excel;

namespace TDMCtlLib
{
	public partial class TDMMainForm : System.Windows.Forms.UserControl
	{
		public static string actualFileLocation = null;
		public static TDMDataValidation dataValidn = new TDMDataValidation();	
		private class ListViewItemComparer : IComparer 
		{
			private int col;
			private SortOrder ord;
			/// <summary>
			/// The parameterless constructor leaves ord at its default enum value, so Compare takes
			/// the non-descending branch.
			/// </summary>
			public ListViewItemComparer()
			{
				col = 0;
			}
			public ListViewItemComparer(int column, SortOrder order)
			{
				col = column;
				ord = order;
			}
			public int Compare(object ax, object ay)
			{
				string sx = ((ListViewItem)ax).SubItems[col].Text;
				string sy = ((ListViewItem)ay).SubItems[col].Text;
				// Column 6 compares only the text from the last hyphen onward, hyphen included;
				// for "A-12" and "B-3" it compares "-12" with "-3".
				if(col == 6)
				{
					int m = sx.ToString().LastIndexOf("-");
					if(m >= 0)
					{
						sx = sx.ToString().Substring(m);
					}
					int n = sy.ToString().LastIndexOf("-");
					if(n >= 0)
						sy = sy.ToString().Substring(n);
				}
				if (ord == SortOrder.Descending)
					return String.Compare(sx,sy);
				else
					return String.Compare(sy,sx);
			}
		}
		public delegate void DataModifiedHandler(object sender, EventArgs e);
		/// <summary>
		/// Returns the active control of the tableInputUserCtl or quickAddBinary1 fields, not of
		/// userCtl, and only when that control is a flex grid; any other case gives null.
		/// </summary>
		private C1.Win.C1FlexGrid.C1FlexGrid CheckAndInvokeGridKeyDownEvent(Control userCtl)
		{
			C1.Win.C1FlexGrid.C1FlexGrid grid = null;
			if (userCtl is TableInputBinaryParamDataCtl)
			{
				grid = tableInputUserCtl.ActiveControl as C1.Win.C1FlexGrid.C1FlexGrid;	
			}
			else if (userCtl is QuickAddBinary)
			{
				grid = quickAddBinary1.ActiveControl as C1.Win.C1FlexGrid.C1FlexGrid;
			}

			return grid;
		}
		public void PasteDataIntoComponentCtl()
		{
			Control control = this.ActiveControl;
			// A plain V key with no modifiers is passed to the grid key-down handler as the paste
			// trigger.
			KeyEventArgs ke = new KeyEventArgs(Keys.V);
			if ( control != null)
			{
				if (control is C1.Win.C1FlexGrid.C1FlexGrid)
				{
					// Checks the focused grid for a selection before forwarding the paste to it.
					C1.Win.C1FlexGrid.C1FlexGrid focusedGrid = (C1.Win.C1FlexGrid.C1FlexGrid)control;
					// The paste is forwarded only when the grid has a selected row and column.
					if (focusedGrid.RowSel >= 0 && focusedGrid.ColSel >= 0)
					{
						eventUtil._flex_keyDown(focusedGrid, ke);
					}
				}
				else if (control is TextBox)
				{
					TextBox tb = (TextBox)control;

					tb.Paste();
				}
				else if (control is C1Float)
				{
					C1Float trb = (C1Float)control;
					trb.c1NumericEdit1.Paste();
				}
				else if (control is BinaryDataAddUserCtlUtil)
				{
					C1.Win.C1FlexGrid.C1FlexGrid grid = CheckAndInvokeGridKeyDownEvent(control);
					if (grid != null)
					{
						if (grid.RowSel >= 0 && grid.ColSel >= 0)
						{
							eventUtil._flex_keyDown(grid, ke);
						}
					}
				}
			}
		}
		public void SetThemingScope(EnableThemingInScope themingScope)
		{
			this.themingScope = themingScope;	
		}
        private void AddCorrCoeffEventHandler()
        {
            for (int i = 0; i < this.tempDepCoeffs.Length; i++)
            {
                tempDepCoeffs[i].Validating += new System.ComponentModel.CancelEventHandler(this.minTVal_Validated);
            }        
        }
        private void RemoveCorrCoeffEventHandler()
        {
            for (int i = 0; i < this.tempDepCoeffs.Length; i++)
            {
                // Removal with a new delegate works because delegates match by target and method.
                tempDepCoeffs[i].Validating -= new System.ComponentModel.CancelEventHandler(this.minTVal_Validated);
            }        
        }
		private void SetColumnBackColor(int colStart, int colEnd, Color backColor)
		{
			int rows = this.gridx.Rows.Count;
			// Colouring starts at row index 2, leaving the first two rows unchanged.
			int j = 2;

			for (int i = j; i < rows; i++)
			{	
				for (int col = colStart; col <= colEnd; col++)
				{
					CellStyle style = gridx.GetCellStyle(i, col);
					if(style != null)
						style.BackColor = backColor;
					else
					{
						// Cells with no style of their own get a new style, so only the cell in
						// that row and column changes.
						gridx.GetCellRange(i, col).StyleNew.BackColor = backColor;
					}
				}
			}
		}
		private void SetError(Control control, string message, bool bDisplayAfterUOM = true)
		{
			int displayOffset = 8;
			
			errorProvider1.SetError(control, message);
            // The icon is padded 18 pixels instead of 8 so it clears the unit field beside the
            // control.
            if (bDisplayAfterUOM) displayOffset = 18;
			errorProvider1.SetIconPadding(control, displayOffset);
		}
	}
}
