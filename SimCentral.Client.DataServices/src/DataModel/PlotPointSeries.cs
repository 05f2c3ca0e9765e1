/*
 * Holds one plotted series: its display settings, its data points in display units, and running
 * y-range bookkeeping. Batches enter through InsertPoints and AddPoints, and single points through
 * AddPoint, which can swap the axes. The batch methods convert each point through the plot's unit
 * converter, then fold its value into per-interval min and max collections keyed by x. Range
 * setters only raise XAxisChanged or YAxisChanged, and Notify later clears those flags, which is
 * when listeners are told. ProcessEntity fills the MarshalKey properties from an entity through
 * one static marshaler shared by every instance.
 */
namespace SimCentral.Client.DataServices.DataModel
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Ixvoto.Utilities;
	using Interfaces;
	using Helpers;
	using SimCentral.Client.DataServices.DataMarshaling;
	using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

	public abstract class PlotPointSeries : SimObject, IPlotPointSeries
	{
		private bool auto;
		private double min;
		private double max;
		private string axis;
		private string linepattern;
		private string seriesColor;
		private string gridLineStyle;
		private string markerStyle;
		private string xAxisVariableName;
		private string xAxisVariableStatus;
		private string xAxisVarType;
		private string selectedXAxisVariableName;
		private double displayMinForXAxis;
		private double displayMaxForXAxis;
		private double displayMin;
		private double displayMax;
		private bool xAxisChanged;
		private bool yAxisChanged;
		private string internalUnit;
		private string xAxisVarInternalUnit;
		private string varType;
		private readonly IPlot plot;
		private string flippedAxis;
		/// <summary>
		/// One marshaler for the type, shared by all instances; ProcessEntity is its only user
		/// here.
		/// </summary>
		private static readonly Marshaler Marshaler = new Marshaler(typeof(PlotPointSeries));

		public abstract string SelectedXUnitName { get; }

		public abstract string SelectedUnit { get; }

		public abstract string SelectedTimeUnit { get; set; }

		public abstract string PlottableItemName { get; }


		/// <summary>
		/// Extreme of the current interval, not yet written to MinKeyValueCollection; NaN means no
		/// point has been folded in since the last write.
		/// </summary>
		private double localYMin = Double.NaN;

		private double localYMax = Double.NaN;

		public PlotDataPointCollection Data { get; } = new PlotDataPointCollection();

		/// <summary>
		/// Maps the x value that closed an interval to the lowest display value seen in it;
		/// SetMinValue is the only writer here, and MaxKeyValueCollection is its mirror for highs.
		/// </summary>
		public DictionaryWithSortedKeyValue<double, double> MinKeyValueCollection { get; } = new DictionaryWithSortedKeyValue<double, double>();

		public DictionaryWithSortedKeyValue<double, double> MaxKeyValueCollection { get; } = new DictionaryWithSortedKeyValue<double, double>();

		protected PlotPointSeries(IPlot plot, string name, string type)
			: base(plot, name, type)
		{
			this.plot = plot;
			// These name the PlotDataPoint properties that hold converted values, so bindings read
			// display units rather than raw ones.
			this.YMemberPath = "DisplayValue";
			this.XMemberPath = "DisplayXValue";
		}

		public double DisplayMinForXAxis
		{
			get
			{
				return displayMinForXAxis;
			}
			set
			{
				// Assigning the current value leaves XAxisChanged alone; a real change sets it
				// true, which raises no notification until Notify clears it.
				if (displayMinForXAxis != value)
				{
					displayMinForXAxis = value;
					XAxisChanged = true;
				}
			}
		}

		public double DisplayMaxForXAxis
		{
			get
			{
				return displayMaxForXAxis;
			}
			set
			{
				if (displayMaxForXAxis != value)
				{
					displayMaxForXAxis = value;
					XAxisChanged = true;
				}
			}
		}

		public double DisplayMin
		{
			get
			{
				return displayMin;
			}
			set
			{
				if (displayMin != value)
				{
					displayMin = value;
					YAxisChanged = true;
				}
			}
		}

		public double DisplayMax
		{
			get
			{
				return displayMax;
			}
			set
			{
				if (displayMax != value)
				{
					displayMax = value;
					YAxisChanged = true;
				}
			}
		}

		public string YMemberPath { get; set; }

		public string XMemberPath { get; set; }

		///<summary>
		/// Gets or sets the auto
		///</summary>
		[MarshalKey]
		public bool Auto
		{
			get
			{
				return this.auto;
			}

			set
			{
				if (this.auto != value)
				{
					this.auto = value;
					this.OnPropertyChanged("Auto");
					// Changing Auto also raises IsFirst, so anything bound to IsFirst re-reads it.
					this.OnPropertyChanged("IsFirst");
				}
			}
		}

		public bool IsAuto
		{
			get
			{
				if (plot.TrendAxes != null)
				{
					// Prefix match with ordinal comparison, taking the first hit, so an Axis of
					// "Y1" would also match a later-named "Y10" if that axis comes first; with no
					// axes or no match the result is false.
					var axisName = plot.TrendAxes.FirstOrDefault(a => a.AxisName.StartsWith(axis, StringComparison.Ordinal));
					if (axisName != null)
					{
						return axisName.Auto;
					}
				}

				return false;
			}
		}

		///<summary>
		/// Gets or sets the axis
		///</summary>
		[MarshalKey]
		public string Axis
		{
			get
			{
				return this.axis;
			}

			set
			{
				SetProperty(ref this.axis, value, "Axis");
			}
		}

		/// <summary>
		/// Gets or sets the LinePattern property value, used as a property for data binding
		/// </summary>
		[MarshalKey]
		public string LinePattern
		{
			get
			{
				return this.linepattern;
			}

			set
			{
				SetProperty(ref this.linepattern, value, "LinePattern");
			}
		}

		/// <summary>
		/// Gets or sets the FlippedAxis property value, used as a property for data binding
		/// </summary>
		public string FlippedAxis
		{
			get
			{
				return this.flippedAxis;
			}

			set
			{
				SetProperty(ref this.flippedAxis, value, "FlippedAxis");
			}
		}

		///<summary>
		/// Gets or sets the min
		///</summary>
		[MarshalKey]
		public double Min
		{
			get
			{
				return this.min;
			}

			set 
			{ 
				SetProperty(ref this.min, value, "Min"); 
			}
		}

		///<summary>
		/// Gets or sets the max
		///</summary>
		[MarshalKey]
		public double Max
		{
			get
			{
				return this.max;
			}

			set 
			{ 
				SetProperty(ref this.max, value, "Max"); 
			}
		}

		///<summary>
		/// Gets or sets the Color property value, used as a property for data binding
		///</summary>
		[MarshalKey]
		public string SeriesColor
		{
			get
			{
				return this.seriesColor;
			}

			set
			{
				SetProperty(ref this.seriesColor, value, "SeriesColor");
			}
		}

		///<summary>
		/// Gets or sets the GridLineStyle property value, used as a property for data binding
		///</summary>
		[MarshalKey]
		public string GridLineStyle
		{
			get
			{
				return this.gridLineStyle;
			}

			set
			{
				SetProperty(ref this.gridLineStyle, value, "GridLineStyle");
			}
		}

		///<summary>
		/// Gets or sets the MarkerStyle property value, used as a property for data binding
		///</summary>
		[MarshalKey]
		public string MarkerStyle
		{
			get
			{
				return this.markerStyle;
			}

			set
			{
				SetProperty(ref this.markerStyle, value, "MarkerStyle");
			}
		}

		///<summary>
		/// Gets or sets the Variable property value, used as a property for data binding
		///</summary>
		[MarshalKey]
		public string XAxisVariableName
		{
			get
			{
				return this.xAxisVariableName;
			}

			set
			{
				SetProperty(ref this.xAxisVariableName, value, "XAxisVariableName");
			}
		}

		///<summary>
		/// Gets or sets the VarType property value, used as a property for data binding
		///</summary>
		[MarshalKey]
		public string XAxisVarType
		{
			get
			{
				return this.xAxisVarType;
			}

			set
			{
				SetProperty(ref this.xAxisVarType, value, "XAxisVarType");
			}
		}

		public string XUnits { get; }

		[MarshalKey]
		public string InternalUnit
		{
			get
			{
				return this.internalUnit;
			}

			set
			{
				if (this.internalUnit != value)
				{
					this.internalUnit = value;
					this.OnPropertyChanged("InternalUnit");
				}
			}
		}

		[MarshalKey]
		public string XAxisVarInternalUnit
		{
			get { return this.xAxisVarInternalUnit; }
			set { SetProperty(ref this.xAxisVarInternalUnit, value, "XAxisVarInternalUnit"); }
		}

		[MarshalKey]
		public string VarType
		{
			get
			{
				return this.varType;
			}

			set
			{
				if (this.varType != value)
				{
					this.varType = value;
					this.OnPropertyChanged("VarType");
				}
			}
		}

		public bool XAxisChanged
		{
			get
			{
				return this.xAxisChanged;
			}

			set
			{
				if (this.xAxisChanged != value)
				{
					this.xAxisChanged = value;
					// Only the reset to false notifies. Many range updates therefore produce a
					// single notification, sent when Notify clears the flag.
					if (value == false)
					{
						this.OnPropertyChanged("XAxisChanged");
					}
				}
			}
		}

		public bool YAxisChanged
		{
			get
			{
				return this.yAxisChanged;
			}

			set
			{
				if (this.yAxisChanged != value)
				{
					this.yAxisChanged = value;
					if (value == false)
					{
						this.OnPropertyChanged("YAxisChanged");
					}
				}
			}
		}

		public string SelectedXAxisVariableName
		{
			get
			{
				return selectedXAxisVariableName;
			}

			set
			{
				SetProperty(ref selectedXAxisVariableName, value, "SelectedXAxisVariableName");
			}
		}

		[MarshalKey]
		public string XAxisVariableStatus
		{
			get { return this.xAxisVariableStatus; }
			set { SetProperty(ref this.xAxisVariableStatus, value, "XAxisVariableStatus"); }
		}

        /// <summary>
        /// A flag that was true raises its change notification here; one already false raises
        /// nothing.
        /// </summary>
        public void Notify()
		{
			XAxisChanged = false;
			YAxisChanged = false;
		}

		/// <summary>
		/// Points are changed in place before the list goes to Data. delta is the interval width in
		/// raw x units, since the buckets use XValue but store DisplayValue.
		/// </summary>
		public void InsertPoints(IList<PlotDataPoint> trendDataPoints, IVariable timeVariable, double delta)
		{
			foreach (PlotDataPoint trendDataPoint in trendDataPoints)
			{
				ApplyUomToDataPoints(trendDataPoint, timeVariable);
				SetMinValueMaxValue(trendDataPoint.DisplayValue, trendDataPoint.XValue, delta);
			}

			Data.InsertRange(trendDataPoints);
		}

		public void AddPoints(IList<PlotDataPoint> trendDataPoints, IVariable timeVariable, double delta)
		{
			foreach (PlotDataPoint trendDataPoint in trendDataPoints)
			{
				ApplyUomToDataPoints(trendDataPoint, timeVariable);
				SetMinValueMaxValue(trendDataPoint.DisplayValue, trendDataPoint.XValue, delta);
			}
			Data.AddRange(trendDataPoints);
		}

		public void ApplyUomToDataPoints(PlotDataPoint trendDataPoint, IVariable timeVariable)
		{
			trendDataPoint.DisplayValue =
				plot.UomConverter().Convert(
					SelectedUnit,
					InternalUnit,
					VarType,
					trendDataPoint.Value);
			// The x value is treated as time: it goes from the time variable's internal unit into
			// SelectedTimeUnit.
			trendDataPoint.DisplayXValue = plot.UomConverter().Convert(SelectedTimeUnit, timeVariable.InternalUnit, timeVariable.GuiVarType, trendDataPoint.XValue);
		}

		public void AddPoint(double xValue, double yValue, bool flip)
		{
			double x = xValue;
			double y = yValue;
			// With flip, the raw coordinates are swapped in the stored point, so Value holds the
			// caller's xValue.
			if (flip)
			{
				x = yValue;
				y = xValue;
			}
			var point = new PlotDataPoint { XValue = x, Value = y };

			var yDisplay = Owner.UomConverter().Convert(this.SelectedUnit, this.InternalUnit, this.VarType, yValue);
			// x is converted only when an x-axis variable is named and its status is empty;
			// otherwise the raw xValue is shown as is.
			var xDisplay = !string.IsNullOrEmpty(XAxisVariableName) && string.IsNullOrEmpty(XAxisVariableStatus) ?
				Owner.UomConverter().Convert(this.SelectedXUnitName, this.XAxisVarInternalUnit, this.XAxisVarType, xValue)
				: xValue;
			point.DisplayValue = flip ? xDisplay : yDisplay;
			point.DisplayXValue = flip ? yDisplay : xDisplay;

			Data.Add(point);
			// These range checks use the unswapped yDisplay and xDisplay. They only widen the
			// range from its current value. For example, with DisplayMin and DisplayMax still at
			// their default 0, a first point with y 5 leaves DisplayMin at 0 and sets DisplayMax
			// to 5.
			if (DisplayMin > yDisplay) { DisplayMin = yDisplay; }

			if (Double.IsNaN(localYMin) || localYMin > yDisplay) { localYMin = yDisplay; }

			if (DisplayMax < yDisplay) { DisplayMax = yDisplay; }
			if (Double.IsNaN(localYMax) || localYMax < yDisplay) { localYMax = yDisplay; }
			if (DisplayMinForXAxis > xDisplay) { DisplayMinForXAxis = xDisplay; }
			if (DisplayMaxForXAxis < xDisplay) { DisplayMaxForXAxis = xDisplay; }
		}

		/// <summary>
		/// Max and min are tracked independently; each keeps its own last-written key.
		/// </summary>
		public void SetMinValueMaxValue(double dataPoint, double timeStamp, double delta)
		{
			SetMaxValue(dataPoint, timeStamp, delta);
			SetMinValue(dataPoint, timeStamp, delta);
		}

		public virtual void ProcessEntity(EntityParser entity)
		{
			// Copies the entity's marshaled properties onto this object; overrides can add
			// handling for their own properties.
			Marshaler.UnmarshalIDataProperties(entity, this);
		}

		private void SetMinValue(double dataPoint, double timeStamp, double delta)
		{
			// The first point seeds the interval extreme, DisplayMin and the first entry, all at
			// that point's value and timestamp.
			if (MinKeyValueCollection.Count == 0)
			{
				localYMin = dataPoint;
				DisplayMin = dataPoint;
				MinKeyValueCollection[timeStamp] = dataPoint;
				return;
			}

			SetMinimumValue(dataPoint, timeStamp, delta);
		}

		private void SetMinimumValue(double dataPoint, double timeStamp, double delta)
		{
			if (DisplayMin > dataPoint) { DisplayMin = dataPoint; }

			if (Double.IsNaN(localYMin) || localYMin > dataPoint) { localYMin = dataPoint; }

			// An interval closes when the gap from the last stored key exceeds delta, and the
			// closing point belongs to that interval. With delta 10 and a first point at x 0, y 5,
			// the collection is {0:5}. Points at x 4 (y 3), x 8 (y 1) and x 12 (y 2) lower the
			// local minimum to 1, and at x 12, where 12 - 0 > 10, the entry 12:1 is stored and the
			// local minimum is reset to NaN.
			if ((timeStamp - MinKeyValueCollection.LastKeyValueAdded.Key) > delta && !Double.IsNaN(localYMin))
			{
				MinKeyValueCollection[timeStamp] = localYMin;
				localYMin = Double.NaN;
			}
		}

		private void SetMaxValue(double dataPoint, double timeStamp, double delta)
		{
			if (MaxKeyValueCollection.Count == 0)
			{
				localYMax = dataPoint;
				DisplayMax = dataPoint;
				MaxKeyValueCollection[timeStamp] = dataPoint;
				return;
			}

			SetMaximumValue(dataPoint, timeStamp, delta);
		}

		private void SetMaximumValue(double dataPoint, double timeStamp, double delta)
		{
			if (DisplayMax < dataPoint) { DisplayMax = dataPoint; }
			if (Double.IsNaN(localYMax) || localYMax < dataPoint) { localYMax = dataPoint; }

			// This follows the same interval rule as SetMinimumValue. localYMax was just assigned
			// on the line above, so it is not NaN when it is stored.
			if ((timeStamp - MaxKeyValueCollection.LastKeyValueAdded.Key) > delta)
			{
				MaxKeyValueCollection[timeStamp] = localYMax;
				localYMax = Double.NaN;
			}
		}
	}
}
