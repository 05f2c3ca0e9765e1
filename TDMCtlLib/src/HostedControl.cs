using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using C1.Win.C1FlexGrid;

namespace TDMCtlLib
{
	public class HostedControl
	{
		public string uom_ovrride { get {return m_uomovr;} set {m_uomovr = value;} }
		private string m_uomovr = null;

		//fields
		internal C1FlexGrid _grd;			//hosting flexgrid
		public Control _ctl;			//hosted control
		public Row _row; 				//row associated with control
		public Column _col;				//column associated with control

		private  Margins _m = new Margins(0, 0, 0, 0); // this is used to return a single object rather than newing one up at each transaction...

		private int _bdrInside = 1;		// keep it small for better values.
		private int _bdrOutside = 0;
		private SolidBrush _bdrBrush = new SolidBrush(Color.Gray);
		
		// ** constructor
        /// <summary>
		///  Optimized Constructor that supports multiple controls.
		/// </summary>
		/// <param name="grd">C1FlexGrid Object</param>
		/// <param name="hosted">Control to be hosted within the grid.</param>
		/// <param name="row">Row index (absolute index with respect the grid).</param>
		/// <param name="col">Column index (absolute index with respect the grid).</param>
		public HostedControl(C1FlexGrid grd, Control hosted, int row, int col)
		{
			// Only the first hosted control on a grid switches it to OwnerDraw and hooks the
			// border painter. Later ones find OwnerDraw already set.
			this._grd = grd;
			if(this._grd.DrawMode != DrawModeEnum.OwnerDraw)
			{
				this._grd.DrawMode = DrawModeEnum.OwnerDraw;
				this._grd.OwnerDrawCell += new C1.Win.C1FlexGrid.OwnerDrawCellEventHandler(this._flex_OwnerDrawCell);
			}
			this._ctl = hosted;
			// Row and Column objects are kept rather than indexes, so the control follows its cell
			// when rows or columns move.
			this._row = grd.Rows[row];
			this._col = grd.Cols[col];
			this._grd.Controls.Add(this._ctl);
		}

		// ** object model
		public Control getControl()
		{
			return _ctl;
		}
		public bool UpdatePosition()
		{
			int r = this._row.Index, c = this._col.Index;
			// A removed row or column has index -1, and the control is then not repositioned.
			if(r < 0 || c < 0)  return false; 
			Rectangle rc = this._grd.GetCellRect(r, c, false);
			if(this._grd.Cols.Count > 0 && this._grd.Rows.Count > 0 
				&& this._grd.Cols.Fixed > -1 && this._grd.Rows.Fixed > -1) // Support for Frozen Rows/Columns
			{
				System.Drawing.Rectangle rcFrozen = this._grd.ClientRectangle;
				rcFrozen.X = this._grd.Cols[this._grd.Cols.Fixed].Left;
				rcFrozen.Y = this._grd.Rows[this._grd.Rows.Fixed].Top;
				rcFrozen.Width -= rcFrozen.X;
				rcFrozen.Height -= rcFrozen.Y;
				// Clipping to the area past the fixed rows and columns stops the control from
				// covering frozen headers when scrolled.
				rc = System.Drawing.Rectangle.Intersect(rc, rcFrozen);
				//>> FIXES 57880
				this._ctl.BackColor = this._grd.Styles.Frozen.BackColor;
			}
			// Bounds and Visible are written only when they change, which avoids needless
			// relayout.
			if (this._ctl.Bounds != rc)
				this._ctl.Bounds = rc; 
			if (!this._ctl.Visible) this._ctl.Visible = true;

			if(r + 1 < this._grd.Rows.Count)
			{
				// The control is hidden when the next row starts within two thirds of its height.
				// For example, at height 30, a next row within 20 pixels of its top hides it.
				if(this._grd.GetCellRect(r + 1, c).Location.Y <= this._ctl.Bounds.Location.Y + (this._ctl.Height * 2)/3 
					&& this._ctl.Location.X > 0 && this._ctl.Location.Y > 0) this._ctl.Visible = false;
			}
			return true;
		}
		
		private Margins GetBorderMargins(int row, int col)
		{
			// The shared _m is returned and overwritten on every call, so its values must be used
			// before the next call.
			_m.Top = _m.Bottom = _m.Left = _m.Right = 0;
			CellRange rg = _grd.GetCellRange(row, col);

			_m.Top = _bdrOutside;
			if(row > _grd.Rows.Fixed) 
			{
				int r1=row-1, r2=row;
				rg.r2=r1; rg.r1=r1; _m.Top=0; rg.r2=r2; rg.r1=r2;
			}
			
			_m.Left = _bdrOutside;
			if(col > _grd.Cols.Fixed)
			{
				int c1=col-1, c2=col;
				rg.c2=c1; rg.c1=c1; _m.Left=0; rg.c2=c2; rg.c1=c2;
			}

			// Only bottom and right get _bdrInside, and the last row and last column get
			// _bdrOutside. Top and left always end at 0.
			_m.Bottom = _bdrOutside;
			if(row < _grd.Rows.Count - 1)
			{
				int r1=row+1, r2=row;
				rg.r2=r1; rg.r1=r1; _m.Bottom=_bdrInside; rg.r2=r2; rg.r1=r2;
			}
			
			_m.Right = _bdrOutside;
			if(col < _grd.Cols.Count - 1)
			{
				int c1=col+1, c2=col;
				rg.c2=c1; rg.c1=c1; _m.Right=_bdrInside; rg.c2=c2; rg.c1=c2;
			}
			return _m;
		}
		
		/// <summary>
		/// Draws the cell normally, then paints gray strips along the margins from
		/// GetBorderMargins. With the defaults this is a 1-pixel line on the bottom and right.
		/// </summary>
		private void _flex_OwnerDrawCell(object sender, OwnerDrawCellEventArgs e)
		{
			// get cell information
			C1.Win.C1FlexGrid.CellStyle st = _grd.GetCellStyle(e.Row, e.Col);

			// prepare to draw cell
			e.DrawCell();

			// get borders
			Rectangle rcDraw = new Rectangle(0, 0, e.Bounds.Width, e.Bounds.Height);
			Graphics g = e.Graphics;
			Margins m = GetBorderMargins(e.Row, e.Col);

			// draw top border
			if(m.Top > 0)
			{
				rcDraw = e.Bounds;					// start with entire cell
				rcDraw.Height = m.Top;		// set height to border width
                g.FillRectangle(_bdrBrush, rcDraw);	// draw border
			}
			
			// draw left border
			if(m.Left > 0)
			{
				rcDraw = e.Bounds;					// start with entire cell
				rcDraw.Width = m.Left;		// set width to border width
                g.FillRectangle(_bdrBrush, rcDraw);  // draw border
				g.FillRegion(_bdrBrush, new Region(rcDraw));  // draw border                
			}

			// draw bottom border
			if(m.Bottom > 0)
			{
				rcDraw = e.Bounds;					// start with entire cell
				rcDraw.Y = rcDraw.Bottom - m.Bottom;// reposition to bottom
				rcDraw.Height = m.Bottom;	// set height to border width
				g.FillRectangle(_bdrBrush, rcDraw);	// draw border
			}

			// draw right border
			if(m.Right > 0)
			{
				rcDraw = e.Bounds;					// start with entire cell
				rcDraw.X = rcDraw.Right - m.Right;	// reposition on cell right
				rcDraw.Width = m.Right;		// set width to border width
                g.FillRectangle(_bdrBrush, rcDraw);	// draw border
				using (Region rgn = new Region(rcDraw))
					g.FillRegion(_bdrBrush, rgn);	// draw border
			}
		}
	}
}
