/*
 * Plot is an abstract base for plots. Its display settings are filled from server entities: the
 * Marshaler copies fields onto the properties marked MarshalKey. The left and right Y-axis values
 * are read from TrendAxes by looking each axis up by name. New reference objects are sent to the
 * server as a unit of work. Subclasses supply the primary-key update, the tooltip, the data-point
 * subscriptions and the reference creation, which can build on CreateReference.
 */
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace SimCentral.Client.DataServices.DataModel
{
	public abstract class Plot : GraphicalContainer, IInternalPlot
	{
		private double xAxisMinValue;
		private double xAxisMaxValue = -1;
		private string title;
		private string xAxisLabel;
		private string legend;
		private string linePattern = "Line";
		private string gridLineStyle = "Dot";
		private string markerStyle = "None";
		private double timeInterval;
		private bool showLabels;
		private string backgroundColor;
		private string gridLineColor;
		/// <summary>
		/// These are the AxisName values that GetYaxis matches with ==, so the match is
		/// case-sensitive.
		/// </summary>
		public const string LeftAxis = "Left";
		public const string RightAxis = "Right";

		public ObservableCollection<ITrendAxis> TrendAxes { get; } = new ObservableCollection<ITrendAxis>();

		public List<string> LegendList { get; } = new List<string>();

		public abstract void UpdatePrimaryKeyOfChildren();

		public abstract string ToolTip { get; set; }

		protected Plot(ISimObject owner, string name, string type) : base(owner, name, type) { }

		protected Plot(ISimObject owner, string type, Messages.ItemMsg item) : base(owner, type, item) { }

		public double XAxisMinValue
		{
			get => xAxisMinValue;
			set => SetProperty(ref xAxisMinValue, value);
		}

		public double XAxisMaxValue
		{
			get => xAxisMaxValue;
			set => SetProperty(ref xAxisMaxValue, value);
		}

		[MarshalKey]
		public string Title
		{
			get => title;
			set => SetProperty(ref title, value);
		}

		[MarshalKey]
		public string XAxisLabel
		{
			get => xAxisLabel;
			set => SetProperty(ref xAxisLabel, value);
		}

		[MarshalKey]
		public string Legend
		{
			get => legend;
			set => SetProperty(ref legend, value);
		}

		[MarshalKey]
		public bool ShowLabels
		{
			get => showLabels;
			set => SetProperty(ref showLabels, value);
		}

		[MarshalKey]
		public string GridLineStyle
		{
			get => gridLineStyle;
			set => SetProperty(ref gridLineStyle, value);
		}

		[MarshalKey]
		public string MarkerStyle
		{
			get => markerStyle;
			set => SetProperty(ref markerStyle, value);
		}

		[MarshalKey]
		public string GridLineColor
		{
			get => gridLineColor;
			set => SetProperty(ref gridLineColor, value);
		}

		[MarshalKey]
		public string LinePattern
		{
			get => linePattern;
			set => SetProperty(ref linePattern, value);
		}

		[MarshalKey]
		public string BackgroundColor
		{
			get => backgroundColor;
			set => SetProperty(ref backgroundColor, value);
		}

		/// <summary>
		/// The entity field is named XAxisTimeInterval but fills TimeInterval, so this key has to
		/// be given explicitly.
		/// </summary>
		[MarshalKey("XAxisTimeInterval")]
		public double TimeInterval
		{
			get => timeInterval;
			set => SetProperty(ref timeInterval, value);
		}

		/// <summary>
		/// Each derived axis getter falls back to 0 or false when TrendAxes has no axis of that
		/// name. For example, with only a "Left" axis present, RightAxisMaxValue is 0 and
		/// RightAxisAuto is false.
		/// </summary>
		public double LeftAxisMinValue => GetYaxis(LeftAxis)?.Min ?? 0;
		public double LeftAxisMaxValue => GetYaxis(LeftAxis)?.Max ?? 0;
		public double RightAxisMinValue => GetYaxis(RightAxis)?.Min ?? 0;
		public double RightAxisMaxValue => GetYaxis(RightAxis)?.Max ?? 0;
		public double LeftAxisInterval => GetYaxis(LeftAxis)?.Interval ?? 0;
		public double RightAxisInterval => GetYaxis(RightAxis)?.Interval ?? 0;
		public bool LeftAxisAuto => GetYaxis(LeftAxis)?.Auto ?? false;
		public bool RightAxisAuto => GetYaxis(RightAxis)?.Auto ?? false;

		/// <summary>
		/// Returns the name of the first flipped axis, or null when no axis is flipped.
		/// </summary>
		public string ExistingFlippedAxisName() => TrendAxes.FirstOrDefault(a => a.Flipped)?.AxisName;

		public bool IsAnyAxisFlipped => TrendAxes.Any(a => a.Flipped);

		public bool IsLeftAxisFlipped => GetYaxis(LeftAxis)?.Flipped ?? false;

		public bool IsRightAxisFlipped => GetYaxis(RightAxis)?.Flipped ?? false;

		public abstract void SubscribeIDataPoints();

		public abstract void UnSubscribeIDataPoints();

		public abstract bool CreateReferenceObject(Dictionary<string, double> graphicDoubles, Dictionary<string, string> strings, Dictionary<string, bool> boolData);

		/// <summary>
		/// Returns true only when ClientDataModel is set and a unit of work was generated, which is
		/// then sent through ClientDataAccess. Otherwise nothing is sent and it returns false.
		/// </summary>
		protected bool CreateReference(string objType, Dictionary<string, double> graphicDoubles, Dictionary<string, string> strings, Dictionary<string, bool> boolData)
		{
			bool bRetVal = false;
			if (ServerFactory.ClientDataModel != null)
			{
				var msg2Send = GenerateUowForCreatingReference(objType, graphicDoubles, strings, boolData);
				if (msg2Send != null)
				{
					ServerFactory.ClientDataAccess.UpdateUnitOfWork(msg2Send);
					bRetVal = true;
				}
			}
			return (bRetVal);
		}


        public SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime.ISubscriptionManager<byte[]> SubscriptionManagerDataPoint => Sim.ContainerMonitoring.DataModelAttributes.SubscriptionManagerDataPoint; 

		#region IDataAndIBrowseEntity
		/// <summary>
		/// The Marshaler is built once from typeof(Plot) and shared by every subclass instance.
		/// </summary>
		private static readonly Marshaler Marshaler = new Marshaler(typeof(Plot));

        /// <summary>
        /// This is virtual so subclasses can add their own entity handling around the base
        /// unmarshaling.
        /// </summary>
        public virtual void ProcessEntity(EntityParser entity)
		{
			Marshaler.UnmarshalIDataProperties(entity, this);
		}
		#endregion IDataAndIBrowseEntity

		/// <summary>
		/// Returns the first axis with that name, so a duplicate name hides any later axis; returns
		/// null when the name is absent.
		/// </summary>
		private ITrendAxis GetYaxis(string axisName) => TrendAxes.FirstOrDefault(axis => axis.AxisName == axisName);

	}
}
