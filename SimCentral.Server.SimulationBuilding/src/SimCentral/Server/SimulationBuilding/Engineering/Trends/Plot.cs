/*
 * Base class for trend plots in the graphical hierarchy. It keeps the plot's title, legend, style
 * and time-axis settings and moves them to and from the user interface as string, double and bool
 * dictionaries keyed by setting name. The getters, such as GetTitleLegendConfigurationStrings and
 * GetXAxisPositionDoubles, build those dictionaries. The matching setters read them back, applying
 * only the keys they recognise and keeping current values for absent ones. The plot also owns a
 * list of axes: CreateAxes makes them as a Left and Right pair, ItemMsg messages update them and
 * DeleteAxes removes them. Setting ExcelTimeInterval checks the value against the owning
 * simulation's time and throws RulesValidationException when it is too small.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Resources;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using Shared_ISimObject = SimCentral.Server.Shared.ISimObject;

using SimCentral.Server.Shared;

#endregion

namespace SimCentral.Server.SimulationBuilding.Engineering.Trends
{
    public abstract class Plot : GraphicalContainer, IPlot
    {
        #region Static Fields
        /// <summary>
        /// The sixteen legend placements offered to the user, in the order LegendList joins them;
        /// the first is also the default that the new-plot constructor assigns.
        /// </summary>
        private static readonly string[] LegendItems = { StringResources.LegendOuterUpperCenter, StringResources.LegendOuterUpperRight, StringResources.LegendOuterUpperLeft, StringResources.LegendOuterCenterRight, StringResources.LegendOuterCenterLeft, StringResources.LegendOuterLowerCenter, StringResources.LegendOuterLowerRight, StringResources.LegendOuterLowerLeft, StringResources.LegendUpperCenter, StringResources.LegendUpperRight, StringResources.LegendUpperLeft, StringResources.LegendLowerCenter, StringResources.LegendLowerRight, StringResources.LegendLowerLeft, StringResources.LegendCenter, StringResources.LegendNone };
        #endregion
        #region Private Fields

        /// <summary>
        /// The axes of this plot; Axes and AxesForIBrowse both return this same list as read-only
        /// views rather than copies, so they reflect later CreateAxes and DeleteAxes calls.
        /// </summary>
        private readonly List<TrendAxis> axes = new List<TrendAxis>();

        #endregion

        #region Constructors

        /// <summary>
        /// Used for a brand-new plot: the title starts as the plot name, the legend at the outer
        /// upper centre and labels shown. The two constructors below take a source container and do
        /// not set these three here; the TimeSpan initializer of 120 applies under every
        /// constructor.
        /// </summary>
        protected Plot(Shared_ISimObject owner, string name, SimObject.ItemTypes type)
            : base(owner, name, type)
        {
            Title = name;
            Legend = StringResources.LegendOuterUpperCenter;
            ShowLabels = true;
        }

        protected Plot(Shared_ISimObject owner, string name, LibraryManagement.Engineering.Graphical.GraphicalContainer source, SimObject.ItemTypes type)
            : base(owner, name, source, type)
        {
        }

        protected Plot(Shared_ISimObject owner, string name, SimulationBuilding.Engineering.Graphical.GraphicalContainer source, SimObject.ItemTypes type)
            : base(owner, name, source, type)
        {
        }

        #endregion

        #region Properties
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the time interval (in seconds)
        /// </summary>
        public double TimeInterval { get; set; }

        /// <summary>
        /// Gets the information that will be displayed in the legend.
        /// </summary>
        public string Legend { get; set; }

        /// <summary>
        /// Joined with commas and no spaces, in LegendItems order.
        /// </summary>
        public static string LegendList => string.Join(",", LegendItems);

        public bool ShowLabels { get; set; }
        public string GridLineStyle { get; set; }
        public string GridLineColor { get; set; }
        public string MarkerStyle { get; set; }
        public string LinePattern { get; set; }
        public string XAxisLabel { get; set; }
        public string BackgroundColor { get; set; }
        public string TimeDisplayUnit { get; set; }
        public string TickFormat { get; set; }
        public double ExcelTimeInterval { get; set; }
        /// <summary>
        /// Used by GetXAxisPositionDoubles as the XAxisTimeSpan value when the parent canvas has no
        /// entry of its own.
        /// </summary>
        public double TimeSpan { get; set; } = 120;

        #endregion

        #region Methods

        /// <summary>
        /// A null or empty dictionary is ignored, so no graphical object is created and no setting
        /// changes.
        /// </summary>
        public void SetXAxisPosition(Dictionary<string, double> doubleProperties)
        {
            if (doubleProperties.IsNullOrEmpty())
            {
                return;
            }

            this.UpdateTrendPositionXAixsDoubleProperties(doubleProperties);
        }

        /// <summary>
        /// Starts from the doubles of the ParentCanvas graphical object when one exists, otherwise
        /// from a new dictionary. It adds XAxisTimeSpan and XAxisTimeInterval from this plot only
        /// where no entry exists, so a canvas value wins over the plot's own. With no canvas and
        /// default settings the result holds XAxisTimeSpan 120 and XAxisTimeInterval 0.
        /// </summary>
        public Dictionary<string, double> GetXAxisPositionDoubles()
        {
            var doubleProperties = new Dictionary<string, double>();
            var parentCanvas = this.GetGraphicalObject("ParentCanvas");
            if (parentCanvas != null)
            {
                doubleProperties = parentCanvas.DoublesDictionary;
            }

            if (!doubleProperties.ContainsKey("XAxisTimeSpan"))
            {
                doubleProperties.Add("XAxisTimeSpan", this.TimeSpan);
            }

            if (!doubleProperties.ContainsKey("XAxisTimeInterval"))
            {
                doubleProperties.Add("XAxisTimeInterval", this.TimeInterval);
            }

            return doubleProperties;
        }

        /// <summary>
        /// Collects only the settings that are non-empty, under the same keys that
        /// SetTitleLegendConfiguration accepts, so passing the result back leaves the plot
        /// unchanged. XAxisLabel is accepted by the setter but not included here.
        /// </summary>
        public Dictionary<string, string> GetTitleLegendConfigurationStrings()
        {
            var stringProperties = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(Title))
            {
                stringProperties.Add("Title", Title);
            }

            if (!string.IsNullOrEmpty(Legend))
            {
                stringProperties.Add("Legend", Legend);
            }

            if (!string.IsNullOrEmpty(TickFormat))
            {
                stringProperties.Add("TickFormat", TickFormat);
            }

            if (!string.IsNullOrEmpty(BackgroundColor))
            {
                stringProperties.Add("BackgroundColor", BackgroundColor);
            }

            if (!string.IsNullOrEmpty(GridLineColor))
            {
                stringProperties.Add("GridLineColor", GridLineColor);
            }

            if (!string.IsNullOrEmpty(GridLineStyle))
            {
                stringProperties.Add("GridLineStyle", GridLineStyle);
            }

            if (!string.IsNullOrEmpty(TimeDisplayUnit))
            {
                stringProperties.Add("TimeDisplayUnit", TimeDisplayUnit);
            }

            return stringProperties;
        }

        /// <summary>
        /// Keys containing a colon address a graphical object as type:object:value. Only type GD is
        /// acted on: the named object is created when it does not exist, and the named double is
        /// set on it, so "GD:ParentCanvas:X" sets X on ParentCanvas. Other keys are handled only
        /// through the fixed names read below.
        /// </summary>
        private void UpdateTrendPositionXAixsDoubleProperties(Dictionary<string, double> doubleProperties)
        {
            foreach (var key in doubleProperties.Keys)
            {
                var value = doubleProperties[key];
                // A key with a colon must have at least three colon-separated parts, since
                // items[2] is read without a length check.
                if (key.Contains(':'))
                {
                    string[] items = key.Split(':');
                    string objectType = items[0];
                    string objectName = items[1];
                    string valueName = items[2];
                    if (objectType == "GD")
                    {
                        ICanvasGraphicalObject itemValue = this.GetGraphicalObject(objectName) ?? this.AddGraphicalObject(objectName);

                        itemValue.SetDValue(valueName, value);
                    }
                }

                // These read the fixed keys from the whole dictionary rather than from the current
                // key, so the outcome does not depend on key order, and a missing key keeps the
                // current value.
                this.TimeSpan = Unmarshal<double>("XAxisTimeSpan", doubleProperties, this.TimeSpan);
                this.TimeInterval = Unmarshal<double>("XAxisTimeInterval", doubleProperties, this.TimeInterval);
            }

            // Handled after every other key, so when it throws, the graphical values, TimeSpan and
            // TimeInterval from the same dictionary have already been applied.
            if (doubleProperties.TryGetValue("ExcelTimeInterval", out var excelTimeInterval))
            {
                this.ProcessExcelTimeInterval(excelTimeInterval);
            }
        }

        /// <summary>
        /// Zero or negative intervals are rejected before anything is stored.
        /// </summary>
        private void ProcessExcelTimeInterval(double excelTimeInterval)
        {
            if (excelTimeInterval <= 0)
            {
                throw new Ixvoto.RuleEngine.RulesValidationException("Enter a number greater than zero");

            }
            // Stored before the size check, so an interval rejected by ValidateExcelTimeInterval
            // stays set on the plot when the exception propagates.
            this.ExcelTimeInterval = excelTimeInterval;
            this.ValidateExcelTimeInterval();
        }

        private void ValidateExcelTimeInterval()
        {
            // The plot's owner's owner must be the simulation, or the cast throws. The check
            // divides the simulation's current time by the interval. A time of 3600 with an
            // interval of 2 gives 1800 points, which is above the limit of 1000, so it is
            // rejected; an interval of 4 gives 900 and passes.
            if (((ISimulation)this.Owner.Owner).Time.Value / this.ExcelTimeInterval > 1000)
            {
                // Both this plot's revision and its owner's owner's revision are raised before the
                // exception is thrown.
                this.Revision++;
                this.Owner.Owner.Revision++;
                throw new Ixvoto.RuleEngine.RulesValidationException("Using this interval will result in a large number of data points to be exported. Please consider changing to a larger interval.");
            }
        }

        /// <summary>
        /// Assigns the value of each recognised key; settings whose keys are absent stay unchanged.
        /// Keys handled neither here nor in LoadConfigurationSettings are ignored, and a null or
        /// empty dictionary does nothing.
        /// </summary>
        public virtual void SetTitleLegendConfiguration(Dictionary<string, string> stringProperties)
        {
            if (stringProperties.IsNullOrEmpty())
            {
                return;
            }
            foreach (var keyValue in stringProperties)
            {
                var key = keyValue.Key;
                var value = keyValue.Value;

                switch (key)
                {
                    case "Title":
                        Title = value;
                        break;
                    case "Legend":
                        Legend = value;
                        break;
                    case "TickFormat":
                        TickFormat = value;
                        break;
                    case "XAxisLabel":
                        XAxisLabel = value;
                        break;
                    default:
                        LoadConfigurationSettings(key, value);
                        break;
                }
            }
        }

        /// <summary>
        /// Only the ShowLabels key is read; any other key is ignored, and a null or empty
        /// dictionary changes nothing.
        /// </summary>
        public void SetShowLegends(Dictionary<string, bool> boolProperties)
        {
            if (!boolProperties.IsNullOrEmpty())
            {
                foreach (var boolValue in boolProperties)
                {
                    var key = boolValue.Key;
                    var value = boolValue.Value;

                    if (key == "ShowLabels")
                    {
                        ShowLabels = value;
                    }
                }
            }
        }

        /// <summary>
        /// Receives the keys the switch above does not handle; anything not listed here is dropped
        /// without error.
        /// </summary>
        private void LoadConfigurationSettings(string key, string value)
        {
            switch (key)
            {
                case "BackgroundColor":
                    BackgroundColor = value;
                    break;
                case "GridLineColor":
                    GridLineColor = value;
                    break;
                case "GridLineStyle":
                    GridLineStyle = value;
                    break;
                case "TimeDisplayUnit":
                    TimeDisplayUnit = value;
                    break;
            }
        }

        /// <summary>
        /// Returns the first axis with exactly that name, or null when none matches; CreateAxes
        /// names them Left and Right.
        /// </summary>
        public IPlotAxis FindPlotAxis(string axisName)
        {
            return axes.FirstOrDefault(axis => axis.AxisName == axisName);
        }

        public IReadOnlyList<IPlotAxis> Axes => axes;
        public IReadOnlyList<TrendAxis> AxesForIBrowse => axes;

        /// <summary>
        /// Picks the axis whose name equals the message's ModelType, so ModelType must be an axis
        /// name such as Left or Right; with no match nothing happens. Each dictionary may be null
        /// and each key may be absent, in which case that setting keeps its current value.
        /// </summary>
        protected void UpdateTrendAxis(ItemMsg itemMsg)
        {
            var axis = this.axes.FirstOrDefault(a => a.AxisName == itemMsg.ModelType);

            if (axis != null)
            {
                if (itemMsg.Strings != null)
                {
                    axis.AxisTitle = Unmarshal<string>("AxisTitle", itemMsg.Strings, axis.AxisTitle);
                }

                if (itemMsg.Bools != null)
                {
                    axis.Auto = Unmarshal<bool>("Auto", itemMsg.Bools, axis.Auto);
                }

                if (itemMsg.Doubles != null)
                {
                    axis.Min = Unmarshal<double>("Min", itemMsg.Doubles, axis.Min);
                    axis.Max = Unmarshal<double>("Max", itemMsg.Doubles, axis.Max);
                }
            }
        }

        /// <summary>
        /// Adds the Left and Right axes only when the plot has none, so repeated calls do not
        /// duplicate them, and a plot that already has any axis is left as is.
        /// </summary>
        public void CreateAxes()
        {
            if (!this.axes.Any())
            {
                var leftAxis = new TrendAxis(this, "Left");
                this.axes.Add(leftAxis);

                var rightAxis = new TrendAxis(this, "Right");
                this.axes.Add(rightAxis);

            }
        }

        /// <summary>
        /// Each axis is removed from the primary key dictionary before the list is cleared;
        /// afterwards CreateAxes will build a fresh pair.
        /// </summary>
        public void DeleteAxes()
        {
            foreach (var axis in this.Axes)
            {
                this.PrimaryKeyDictionary.RemoveItem(axis);
            }

            this.axes.Clear();
        }

        /// <summary>
        /// Unmarshals a value for a given key within a a <see cref="T:System.Collections.Generic.Dictionary{TKey, TValue}"/>, returning an initialValue if not found
        /// </summary>
        /// <typeparam name="T">Type of the value in the dictionary and the return type</typeparam>
        /// <param name="key">Dictionary key</param>
        /// <param name="uowDictionary">Unit of work dictionary generated by the user interface</param>
        /// <param name="initialValue">Default value if not found</param>
        /// <returns>Unmarshalled value</returns>
        public static T Unmarshal<T>(string key, Dictionary<string, T> uowDictionary, T initialValue)
        {
            T result;

            // TryGetValue on a null dictionary throws, which is why UpdateTrendAxis checks each
            // dictionary for null before calling this.
            return uowDictionary.TryGetValue(key, out result) ? result : initialValue;
        }

        /// <summary>
        /// For "Sim.Models.Pump1.Flow" the first dot is at 3 and the second at 10, so the result is
        /// "Pump1.Flow". With fewer than two dots the second search gives -1, the start becomes 0
        /// and the whole key comes back unchanged.
        /// </summary>
        public static string DiscardFirstTwoLevels(string primaryKey)
        {
            // remove the first two dot-separated levels from the key
            return primaryKey.Substring(primaryKey.IndexOf('.', (primaryKey.IndexOf('.') + 1)) + 1);
        }
        #endregion

        #region Abstract Methods

        public abstract IPlotReference FindPlotReference(string trendReferenceName);

        public abstract IPointSeries FindPointSeries(string variableName);

        #endregion
    }
}
