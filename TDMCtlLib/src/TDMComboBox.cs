/*
 * Owner-drawn combo box that draws each item's text in the item's fore color and outlines the
 * control with a one-pixel border in cbColor, which defaults to red. The border is drawn on a
 * Graphics obtained once from CreateGraphics and disposed when the handle is destroyed. setColor
 * draws the border immediately, and each DrawItem draws it again.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace TDMCtlLib
{
	/// <summary>
	/// Summary description for ComboBox.
	/// </summary>
	public class TDMComboBox : System.Windows.Forms.ComboBox
	{
		private Graphics gr = null;
		private System.Drawing.Color cbColor = System.Drawing.Color.Red;

		public TDMComboBox()
		{
			InitializeComponent();
		}
		public void setColor(System.Drawing.Color aColor)
		{
			cbColor = aColor;
			if(gr == null)
				gr = this.CreateGraphics();
			using(System.Drawing.Pen pen = new System.Drawing.Pen(cbColor, 1))
				gr.DrawRectangle(pen,
					0, 0, this.DropDownWidth - 2, this.Height - 2);
		}
		protected override void OnHandleDestroyed(EventArgs e)
		{
			if(gr != null)
			{
				gr.Dispose();
				gr = null;
			}
			base.OnHandleDestroyed(e);
		}
		private void InitializeComponent()
		{
			this.DrawMode = DrawMode.OwnerDrawFixed;
			this.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.TDMComboBox_DrawItem);
			this.Invalidated += new System.Windows.Forms.InvalidateEventHandler(this.TDMComboBox_Invalidated);
		}

		private void TDMComboBox_Invalidated(object sender, System.Windows.Forms.InvalidateEventArgs e)
		{
		}

		private void TDMComboBox_DrawItem(object sender,
			System.Windows.Forms.DrawItemEventArgs e)
		{
			if(gr == null)
				gr = this.CreateGraphics();
			Color itemColor = e.ForeColor;
			e.DrawBackground();
			System.Drawing.SolidBrush brush;
			brush = new System.Drawing.SolidBrush(itemColor);
			// Index -1 means there is no item to draw, so only the background and the focus
			// rectangle are painted.
			if(e.Index != -1)
			{
				e.Graphics.DrawString(this.Items[e.Index].ToString(),
					e.Font, brush, e.Bounds.X, e.Bounds.Y);;			
			}
			e.DrawFocusRectangle();
			brush.Dispose();
			// This code to solve the problem of
			// DrawItem event to draw the border
			// around the list
			using(System.Drawing.Pen pen = new System.Drawing.Pen(cbColor, 1))
				gr.DrawRectangle(pen,
					0, 0, this.DropDownWidth - 2, this.Height - 2);
		}
	}
}
