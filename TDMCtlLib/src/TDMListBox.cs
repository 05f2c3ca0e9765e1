/*
 * List box with 30-pixel items that draws a one-pixel border in cbColor, default black, when
 * setColor is called and again on every click.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace TDMCtlLib
{
	/// <summary>
	/// Summary description for ListBox.
	/// </summary>
	public class TDMListBox : System.Windows.Forms.ListBox
	{
		private System.Drawing.Color cbColor = System.Drawing.Color.Black;
		/// <summary>
		/// Created with CreateGraphics when first needed and released when the handle is destroyed.
		/// </summary>
		private Graphics gr = null;

		public TDMListBox()
		{
			InitializeComponent();
		}
		public void setColor(System.Drawing.Color aColor)
		{
			cbColor = aColor;
			if(gr == null)
				gr = this.CreateGraphics();
			// The rectangle runs from 0,0 and spans Width - 6 by Height - 6, so it sits inside the
			// control's edges.
			using(System.Drawing.Pen pen = new System.Drawing.Pen(cbColor, 1))
				gr.DrawRectangle(pen,
					0, 0, this.Width - 6, this.Height - 6);
		}
		private void InitializeComponent()
		{
			this.ItemHeight = 30;
			this.Click += new System.EventHandler(this.TDMListBox_Click);
		}

		/// <summary>
		/// Redraws the border, because drawing done through CreateGraphics is not kept when the
		/// control repaints.
		/// </summary>
		private void TDMListBox_Click(object sender, System.EventArgs e)
		{
			if(gr == null)
				gr = this.CreateGraphics();
			using(System.Drawing.Pen pen = new System.Drawing.Pen(cbColor, 1))
				gr.DrawRectangle(pen,
					0, 0, this.Width - 6, this.Height - 6);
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
	}
}
