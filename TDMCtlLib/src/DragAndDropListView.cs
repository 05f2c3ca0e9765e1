using System;
using System.Drawing;
using System.Windows.Forms;

namespace TDMCtlLib
{
	/// <summary>
	/// A list view whose items the user can reorder by dragging them within the list
	/// (AllowReorder); while dragging, a line in LineColor marks where they will go. The list
	/// takes the drop first, so its DragDrop handlers see the new order.
	/// </summary>
	public class DragAndDropListView : ListView
	{
		private int insertAt = -1;

		public bool AllowReorder { get; set; }

		public Color LineColor { get; set; } = Color.Red;

		protected override void OnItemDrag(ItemDragEventArgs e)
		{
			base.OnItemDrag(e);
			if (AllowReorder && SelectedItems.Count > 0)
				DoDragDrop(this, DragDropEffects.Move);
		}

		protected override void OnDragOver(DragEventArgs e)
		{
			if (Reordering(e))
			{
				e.Effect = DragDropEffects.Move;
				int index = IndexAt(e);
				if (index != insertAt)
				{
					insertAt = index;
					Invalidate();
				}
			}
			base.OnDragOver(e);
		}

		protected override void OnDragLeave(EventArgs e)
		{
			insertAt = -1;
			Invalidate();
			base.OnDragLeave(e);
		}

		protected override void OnDragDrop(DragEventArgs e)
		{
			if (Reordering(e))
			{
				int index = IndexAt(e);
				BeginUpdate();
				foreach (ListViewItem item in SelectedItems)
				{
					int from = item.Index;
					Items.RemoveAt(from);
					if (from < index)
						index--;
					Items.Insert(Math.Min(index, Items.Count), item);
					index++;
				}
				EndUpdate();
				insertAt = -1;
				Invalidate();
			}
			base.OnDragDrop(e);
		}

		protected override void WndProc(ref Message m)
		{
			base.WndProc(ref m);
			const int WM_PAINT = 0x000F;
			if (m.Msg == WM_PAINT && insertAt >= 0)
			{
				int y = insertAt < Items.Count ? Items[insertAt].Bounds.Top
					: (Items.Count > 0 ? Items[Items.Count - 1].Bounds.Bottom : 0);
				using (Graphics g = CreateGraphics())
				using (Pen pen = new Pen(LineColor, 2))
					g.DrawLine(pen, 0, y, Width, y);
			}
		}

		private bool Reordering(DragEventArgs e)
		{
			return AllowReorder && e.Data.GetData(typeof(DragAndDropListView)) == this;
		}

		private int IndexAt(DragEventArgs e)
		{
			Point p = PointToClient(new Point(e.X, e.Y));
			ListViewItem over = GetItemAt(p.X, p.Y);
			if (over == null)
				return Items.Count;
			Rectangle b = over.Bounds;
			return p.Y > b.Top + b.Height / 2 ? over.Index + 1 : over.Index;
		}
	}
}
