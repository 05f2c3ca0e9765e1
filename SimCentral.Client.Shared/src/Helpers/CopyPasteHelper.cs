/*
 * Tracks where pasted flowsheet items are placed. CopyPasteCommon is a shared export that holds
 * four points, and every CopyPasteHelper forwards its point properties to that single instance.
 * The paste count, the relative changes and the copied model stay with each helper. The
 * CopyPasteHelper extension method returns the flowsheet's existing helper or builds one from the
 * container's CopyPasteCommon and attaches it.
 */
using SimCentral.Client.DataServices.Interfaces;
using System.ComponentModel.Composition;
using System.Windows;

namespace SimCentral.Client.Shared.Helpers
{
	[Export]
	[PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.Shared)]
	public class CopyPasteCommon
	{
		public Point StartPoint { get; set; }
		public Point EndPoint { get; set; }
		public Point PastePosition { get; set; }
		public Point SourceCopyPoint { get; set; }
	}

	public class CopyPasteHelper : ICopyPasteHelper
	{
		private readonly CopyPasteCommon common;

		public CopyPasteHelper(CopyPasteCommon common)
		{
			this.common = common;
			// The constructor writes the shared points, so building a helper for another flowsheet
			// also resets StartPoint and EndPoint for every other helper.
			StartPoint = new Point(100, 100);
			EndPoint = new Point(300, 100);
		}

		public Point SourceCopyPoint
		{
			get
			{
				return common.SourceCopyPoint;
			}
			set
			{
				common.SourceCopyPoint = value;
			}
		}

		public int PasteOperationCount { get; set; }
		public double RelativeChangeY { get; set; }
		public double RelativeChangeX { get; set; }

		/// <summary>
		/// propery to hold the copied model
		/// </summary>
		public IGraphicalObject CopiedReferenceModel { get; set; }

		public Point StartPoint
		{
			get
			{
				return common.StartPoint;
			}
			set
			{
				common.StartPoint = value;
			}
		}
		public Point EndPoint
		{
			get
			{
				return common.EndPoint;
			}
			set
			{
				common.EndPoint = value;
			}
		}
		public Point PastePosition
		{
			get
			{
				return common.PastePosition;
			}
			set
			{
				common.PastePosition = value;
			}
		}

		public void ResetPastePosition()
		{
			PastePosition = new Point(double.MinValue, double.MinValue);
			// Start and end return to the constructor's defaults, which lie 200 units apart on the
			// same Y.
			StartPoint = new Point(100, 100);
			EndPoint = new Point(300, 100);
		}

		public void SetPastePosition(Point point)
		{
			PastePosition = point;
			StartPoint = point;
			// The end point lies 200 units right of the paste point, matching the default span;
			// for example, (50, 80) gives start (50, 80) and end (250, 80).
			EndPoint = new Point(point.X + 200, point.Y);
		}
	}

	public static class Helper
	{
		public static ICopyPasteHelper CopyPasteHelper(this IFlowsheet _this)
		{
			var helper = _this.GetExtension<ICopyPasteHelper>();

			if (helper == null)
			{
				helper = new CopyPasteHelper(Ixvoto.Utilities.DependencyContainer.ServiceProvider.GetService<CopyPasteCommon>(Ixvoto.Utilities.DependencyContainer.ServiceProvider.Instance));
				// Storing the helper as an extension makes later calls on the same flowsheet
				// return this instance instead of building a new one.
				_this.AddExtension(helper);
			}

			return helper;
		}
	}
}
