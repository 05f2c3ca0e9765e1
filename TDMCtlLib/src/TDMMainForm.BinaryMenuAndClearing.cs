/*
 * Handles the binary-pair grid's context menu, resets the form's display, and tears the form down.
 * The popup handler stores the cell under the mouse in delPairRow/delPairCol only for column 0,
 * row 2 or below, with write access on; otherwise it sets both to -1 and hides the menu item. The
 * click handler reads those fields, deletes the pair through LMDataAccess, then redisplays the
 * data and raises DataModified. clearAll writes any pending temperature-dependent edits before
 * clearing labels and, optionally, the grids and hosted controls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.Diagnostics;
using System.Resources;
using C1.Win.C1FlexGrid;
using C1.C1Excel;
using TDMRemBelbeno;
using TDMAccess;
using AxPVUOMLib;
using static TDMAccess.LMDataAccess;
using System.Linq;

namespace TDMCtlLib
{
	public partial class TDMMainForm : UserControl
	{
		private void binCtxMenu_Click(object sender, System.EventArgs e)
		{
			// A value of -1 means the last popup rejected the clicked cell.
			if (delPairCol != -1 && delPairRow != -1)
			{
				string i = "";
				string j = "";
				C1FlexGridCellStyle cs2 = new C1FlexGridCellStyle(binGrid);
				// The second key comes from the cell's tag data, not from the displayed text that
				// the popup label shows.
				j = System.Convert.ToString(cs2.getTagData(delPairRow, delPairCol));
				if (currentSel != null) i = currentSel.SubItems[1].Text;
				// If either key is empty, the click does nothing and shows no message.
				if (i != "" && j != "")
				{
					string src = PURECOMPTAG.ToString().ToUpper();
					TDMAccess.LMDataAccess da = TDMAccess.LMDataAccess.instance();
					// Falls back to OpenLib when no shared data-access instance exists yet.
					if (da == null) da = this.OpenLib();
					if (da == null)
					{
						System.Windows.Forms.MessageBox.Show("Unable to open Lib");
						return;
					}
					// listView1.Tag supplies the first key; on success the grid is redrawn before
					// DataModified is raised with "BINARYDELETE".
					bool success = da.Delete(this.listView1.Tag.ToString(), src, i, j);
					if (success == true)
					{
						this.displayBinaryData();
						this.dataModified = true;
						if (this.DataModified != null) this.DataModified("BINARYDELETE", new System.EventArgs());
					}
					else System.Windows.Forms.MessageBox.Show("Delete of binary pair failed");
				}
			}
		}

		private void binContextMenu_Popup(object sender, System.EventArgs e)
		{
			// The text is reset on every popup so that an earlier pair's label does not carry
			// over.
			this.binGrid.ContextMenu.MenuItems[0].Text = "Delete Pair";
			this.delPairCol = this.binGrid.MouseCol;
			this.delPairRow = this.binGrid.MouseRow;

			string i = "";
			string j = "";
			// Accepts only column 0 at row 2 or later, and only when WRITEACCESSTAG converts to 1;
			// for example, a click on row 1 hides the item.
			if (this.delPairCol == 0 && this.delPairRow >= 2 && System.Convert.ToInt32(this.WRITEACCESSTAG) == 1)
			{
				j = System.Convert.ToString(this.binGrid[this.delPairRow, this.delPairCol]);
				if (this.currentSel != null) i = this.currentSel.SubItems[0].Text;
				if (i != "" && j != "")
				{
					this.binGrid.ContextMenu.MenuItems[0].Text = "Delete: " + i + ":" + j + ", pair";
				}
				// The item is shown even when a key is empty; it then keeps the plain "Delete
				// Pair" text.
				this.binGrid.ContextMenu.MenuItems[0].Visible = true;
			}
			else
			{
				this.delPairRow = -1;
				this.delPairCol = -1;
				this.binGrid.ContextMenu.MenuItems[0].Visible = false;
			}
		}

		public void clearSelection()
		{
			this.lSID.Text = "";
			this.lCasNo.Text = "";
			this.lFormula.Text = "";
			this.lMolWt.Text = "";
			this.lNBP.Text = "";
			this.lNMP.Text = "";
			// The flag ends up true whatever its earlier value was.
			this.isPhaseChangeManual = false;
			this.cmbPhase.Text = "Vapor-Liquid";
			this.isPhaseChangeManual = true;
		}

		public void checkForTdepChange()
		{
			if (this.gridx != null)
			{
				if (this.gridx.Row > 0 && this.gridx.Col > 0)
					this.gridx.Select(0, 0);
			}

			// The flag is cleared after writing, so a later call does not write the same data
			// again.
			if (this.tDepChanged == true)
			{
				this.writeTDepData();
				this.tDepChanged = false;
			}

		}

		public void clearAll(bool isClearGrids)
		{
			// Pending edits are written before any grid is cleared.
			checkForTdepChange();
			if (isClearGrids == true)
			{
				this.binGrid.Clear();
				this.binSummaryGrid.Clear();
				this.gridBasic.Clear();
				this.grid1.Clear();
				this.caseCheck.Checked = false;
				this.gridOth.Clear();
				this.gridUfac.Clear();
				this.gridx.Rows.Count = 0;
				// Hosted controls are disposed and the list emptied before gridx's child controls
				// are removed and rebuilt.
				foreach (HostedControl hctl in this.hc)
				{
					hctl._ctl.Dispose();
				}
				this.hc.Clear();
				this.gridx.Controls.Clear();
				this.updateGridCustomControl();
				// The status bar is cleared only when a library node is loaded and it is not a
				// DIPPR file.
				if (this.libraryNode != null && !this.libraryNode.IsDipprFile)
				{
					this.statusBar1.Panels[0].Text = "";
					this.statusBar1.Panels[0].ToolTipText = "";
				}

			}
			this.lSID.Text = "";
			this.lCasNo.Text = "";
			this.lFormula.Text = "";
			this.lMolWt.Text = "";
			this.lNBP.Text = "";
			this.lNMP.Text = "";
			this.isPhaseChangeManual = false;
			this.cmbPhase.Text = "Vapor-Liquid";
			this.isPhaseChangeManual = true;

			this.prpHdr.Text = "";
			this.propBox.Image = null;
			this.corrNo.Text = "";
			this.tcVal.setReadOnly(true);
			this.tbVal.setReadOnly(true);

		}

		protected override void Dispose(bool disposing)
		{

			// Any exception stops the remaining disposal steps without reporting them.
			try
			{
				if (chartForm.cfInstanceList.Count > 0)
				{
					foreach (int x in chartForm.cfInstanceList.Keys)
					{
						chartForm instance = chartForm.getInstance(x, null);
						instance.Dispose();
					}

				}

				foreach (HostedControl h in this.hc)
				{
					try
					{
						// Only AxPVUOM controls whose GetOcx returns null are disposed here;
						// errors for one control are printed and the loop moves on.
						if (h._ctl.GetType() == typeof(AxPVUOMLib.AxPVUOM))
						{
							object ocx = ((AxPVUOMLib.AxPVUOM)(h._ctl)).GetOcx();
							if (ocx == null)
								((AxPVUOMLib.AxPVUOM)(h._ctl)).Dispose();
						}
					}
					catch (System.Exception ex)
					{
						System.Console.WriteLine(ex.StackTrace);
					}
				}
				this.hc.Clear();
				if (disposing)
				{
					if (components != null)
					{
						components.Dispose();
					}
				}
				base.Dispose(disposing);

				// Each grid, view and tab is checked with IsDisposed, so controls already disposed
				// by base.Dispose are skipped.
				if (!binGrid.IsDisposed) { binGrid.Dispose(); }

				if (!this.gridx.IsDisposed) { this.gridx.Dispose(); }
				if (!binSummaryGrid.IsDisposed) { binSummaryGrid.Dispose(); }
				if (!gridBasic.IsDisposed) { gridBasic.Dispose(); }
				if (!grid1.IsDisposed) { grid1.Dispose(); }
				if (!gridUfac.IsDisposed) { gridUfac.Dispose(); }
				if (!gridOth.IsDisposed) { gridOth.Dispose(); }

				if (!this.listView1.IsDisposed) this.listView1.Dispose();
				if (!this.unifacGroupsView.IsDisposed) this.unifacGroupsView.Dispose();
				if (proTip != null)
				{
					proTip.RemoveAll();
					proTip = null;
				}
				System.Windows.Forms.Control[] tabs = new System.Windows.Forms.Control[] { tabPage2, tabPage1, tabPage3, tabPage4, tabPage7, tabPage9, tableInput, tabPage6, quickAddBinary1, BasicPage };
				foreach (Control tab in tabs)
				{
					if (!tab.IsDisposed) tab.Dispose();
				}

				// Dispose of theming scope when main form is disposed.
				if (this.themingScope != null)
				{
					themingScope.Dispose();
					themingScope = null;
				}

			}
			catch (Exception) { return; }

		}
	}
}
