using System.Drawing;
using System.Windows.Forms;

namespace TDMCtlLib
{
	/// <summary>
	/// This class defines the splitter distance by offset in pixels. So, irrespective of the size any of split container is resized, 
	/// the controls inside it retain constant sizes.
	/// </summary>
	public class TDMSplitContainer : System.Windows.Forms.SplitContainer
	{
		private int OFFSET = 10;
		public TDMSplitContainer()
		{
			InitializeComponent();
		}
		private void InitializeComponent()
		{
			this.SplitterMoved +=new SplitterEventHandler(TDMSplitContainer_SplitterMoved);    

			this.Panel1MinSize = OFFSET*5;
			this.Panel2MinSize = OFFSET*5;
		}

		private void TDMSplitContainer_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
		{
			TDMSplitContainer tdmTempCtrl1 = (TDMSplitContainer)sender;
			this.ResizeControls(tdmTempCtrl1.Panel1, e);
			this.ResizeControls(tdmTempCtrl1.Panel2, e);
		}
		private void ResizeControls(SplitterPanel p, SplitterEventArgs e)
		{
			int height = 0;
			int width = 0;
			// A horizontal splitter reduces child height by the offset, a vertical one reduces
			// width; the cast assumes the panel belongs to this class.
			switch(((TDMSplitContainer)p.GetContainerControl()).Orientation)
			{
				case Orientation.Horizontal:
					height = OFFSET;
					break;
				case Orientation.Vertical:
					width = OFFSET;
					break;
			}
			foreach(Control ctrl in p.Controls)
			{
				// Each direct child fills its panel minus the offset, e.g. a 300-wide vertical
				// panel gives 290.
				Size s = new Size(p.Width - width, p.Height - height);
				ctrl.Size = s;
				foreach(Control ctrl1 in ctrl.Controls)
				{
					// Grandchildren shrink by the offset in both directions, e.g. 290x200 gives
					// 280x190.
					Size s1 = new Size(ctrl.Width - OFFSET, ctrl.Height - OFFSET);
					ctrl1.Size = s1;
				}
			}
		}
	}
}
