/*
 * Shows an image either at full size with scroll bars or scaled down or up to fit the control.
 * Setting Image or ImageSizeMode first recomputes the scroll area and then repaints. OnPaint
 * either offsets the image by the scroll position or scales it by one common factor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TDMCtlLib
{
	/// <summary>
	/// Shows an image: in full size with scroll bars (Scrollable), or scaled to the control,
	/// keeping its proportions (RatioStretch).
	/// </summary>
	public class ImageViewer : ScrollableControl
	{
		private Image image;
		private SizeMode sizeMode = SizeMode.Scrollable;

		public ImageViewer()
		{
			SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
		}

		public Image Image
		{
			get { return image; }
			set { image = value; UpdateScroll(); Invalidate(); }
		}

		public SizeMode ImageSizeMode
		{
			get { return sizeMode; }
			set { sizeMode = value; UpdateScroll(); Invalidate(); }
		}

		private void UpdateScroll()
		{
			// Scroll bars appear only in Scrollable mode with an image, and they span the whole
			// image.
			AutoScroll = image != null && sizeMode == SizeMode.Scrollable;
			AutoScrollMinSize = AutoScroll ? image.Size : Size.Empty;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (image == null)
				return;
			if (sizeMode == SizeMode.Scrollable)
			{
				// AutoScrollPosition is zero or negative, so scrolling shifts the image up and
				// left.
				e.Graphics.DrawImage(image, AutoScrollPosition.X, AutoScrollPosition.Y, image.Width, image.Height);
				return;
			}
			// The smaller ratio keeps the proportions: a 400x200 client with an 800x200 image
			// gives min(0.5, 1.0) = 0.5, drawn 400x100 at the top-left.
			float scale = Math.Min((float)ClientSize.Width / image.Width, (float)ClientSize.Height / image.Height);
			e.Graphics.DrawImage(image, 0, 0, image.Width * scale, image.Height * scale);
		}
	}
}
