using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;

using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Visitors;
using SimCentral.Server.SimulationBuilding.Interfaces;

using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;

namespace SimCentral.Server.SimulationBuilding.Engineering.Trends {
    /// <summary>
    /// A variable or parameter plotted on a trend as a time series
    /// </summary>
    [DebuggerDisplay("{Name} TrendTimeSeries")]
    public class TrendTimeSeries : PlotReferenceItemBase, IPointSeries {
        /// <summary>
        /// Initializes a new instance of the <see cref="TrendTimeSeries"/> class.
        /// </summary>
        /// <param name="owner"> Trend object. </param>
        /// <param name="variableName"> name of the referenced variable or parameter </param>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public TrendTimeSeries(ISimObject owner, string variableName) : base(owner, variableName, SimObject.ItemTypes.TrendTimeSeries) { 
            // The constructor calls virtual members (CacheReferencedObjectId), so an override runs
            // before the constructor of the derived class has finished.
            ISimulationInternal sim = (ISimulationInternal)TopObject;
            // cache the reference object (variable/parameter in flowsheet)
            CacheReferencedObjectId(sim, variableName);

            // "L" is the default axis, and the exporter leaves it out for that reason; keep the
            // two in step.
            Axis = "L";
            DisplayUnit = string.Empty;
            // Every series built here, even one for a missing variable, is registered for data
            // collection as soon as it is built.
            AddPointToDataHistorian();
        }
        /// <summary>
        /// The copy constructor re-resolves the reference under the new name instead of copying it,
        /// so a renamed variable is bound to its new object. ReferencesType is not copied; callers
        /// set it themselves.
        /// </summary>
        internal TrendTimeSeries(ISimObject owner, string variableName, TrendTimeSeries source) : base(owner, variableName, source, SimObject.ItemTypes.TrendTimeSeries) {
            ISimulationInternal sim = (ISimulationInternal)TopObject;
            // cache the reference object (variable/parameter in flowsheet)
            CacheReferencedObjectId(sim, variableName);

            Axis = source.Axis;
            DisplayUnit = source.DisplayUnit;
            IsUnitsSetByUser = source.IsUnitsSetByUser;
            SeriesColor = source.SeriesColor;
            Auto = source.Auto;
            Min = source.Min;
            Max = source.Max;
            IsFirst = source.IsFirst;
            AddPointToDataHistorian();
        }

        #region Properties
        /// <summary>
        /// either Variable or Parameter
        /// </summary>
        public SimObject.ItemTypes ReferencesType { get; set; }

        /// <inheritdoc/>
        public string DisplayUnit { get; set; }

        /// <summary>
        /// indicates the UOM on this variable has been set
        /// by user. If a user changes the UOM on trend, it can
        /// no longer get its UOM from the variable
        /// </summary>
        public bool IsUnitsSetByUser { get; set; }

        /// <summary>
        /// Series color for this trend variable.
        /// </summary>
        public string SeriesColor { get; set; }

        /// <summary>
        /// Autoscale flag
        /// </summary>
        public bool Auto { get; set; }

        /// <summary>
        /// minimum value for display
        /// </summary>
        public double Min { get; set; }

        /// <summary>
        /// maximum value for display
        /// </summary>
        public double Max { get; set; }

        /// <summary>
        /// Gets or sets the Axis value.
        /// </summary>
        /// <value>The axis value.</value>
        public string Axis { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this TrendVariable is first.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is first; otherwise, <c>false</c>.
        /// </value>
        public bool IsFirst { get; set; }
        #endregion

        #region Methods
        ///<inheritdoc/>
        public override ISimObject CopyItem(ISimObject parent, string newName) {
            return new TrendTimeSeries(parent, newName, this);
        }

        /// <summary>
        /// Set properties given a list of properties.  This method is used for configuration imports.
        /// </summary>
        /// <param name="doubleProperties"> List of double properties <see cref="Dictionary{TKey,TValue}"/> </param>
        /// <param name="boolProperties"> List of boolean properties <see cref="Dictionary{TKey,TValue}"/> </param>
        /// <param name="stringProperties"> List of string properties <see cref="Dictionary{TKey,TValue}"/> </param>
        [Obsolete("This should not be used in performance code branch as it is deprecated")]
        public void SetProperties(Dictionary<string, double> doubleProperties, Dictionary<string, bool> boolProperties,
                                    Dictionary<string, string> stringProperties) {
            UpdateTrendTimeSeriesFromBoolProperties(boolProperties, doubleProperties);
            UpdateTrendTimeSeriesFromStringProperties(stringProperties);
        }

        private void UpdateTrendTimeSeriesFromBoolProperties(Dictionary<string, bool> boolProperties, Dictionary<string, double> doubleProperties) {
            if (doubleProperties != null) {
                // The value read for "Size" is thrown away; the call has no effect on this series.
                Plot.Unmarshal("Size", doubleProperties, -1.0);
                Min = Plot.Unmarshal("Min", doubleProperties, Min);
                Max = Plot.Unmarshal("Max", doubleProperties, Max);
            }
            if (boolProperties != null) {
                Auto = Plot.Unmarshal("Auto", boolProperties, Auto);
                IsFirst = Plot.Unmarshal("IsFirst", boolProperties, IsFirst);
                IsUnitsSetByUser = Plot.Unmarshal("IsUnitsSetByUser", boolProperties, IsUnitsSetByUser);
            }
        }

        /// <summary>
        /// add the point to the data historian so that it will start to elicit 
        /// and collect data during solution process
        /// </summary>
        private void AddPointToDataHistorian() {
            ((ISimulation)base.TopObject).SimulationDynamic.AddTimeSeriesPoint(this);
        }

        /// <summary>
        /// Set Trend Time Series from string properties
        /// </summary>
        /// <param name="stringProperties"> string properties </param>
        private void UpdateTrendTimeSeriesFromStringProperties(Dictionary<string, string> stringProperties) {
            if (stringProperties != null) {
                // Read with a null default so that a missing DisplayUnit means no change.
                string displayUnit = Plot.Unmarshal<string>("DisplayUnit", stringProperties, null);
                // Must run before Axis and SeriesColor are read; it may set an "Axis" entry,
                // which is then read into Axis below.
                CheckAndUpdateAxisStringProperties(stringProperties, displayUnit);
                Axis = Plot.Unmarshal("Axis", stringProperties, Axis);
                SeriesColor = Plot.Unmarshal("SeriesColor", stringProperties, SeriesColor);
            }
        }

        private void CheckAndUpdateAxisStringProperties(Dictionary<string, string> stringProperties, string newDisplyUnit) {
            if (!string.IsNullOrEmpty(newDisplyUnit)) {
                string oldDisplyUnit = DisplayUnit;
                Trend trend = Owner as Trend;
                if (trend == null)
                    return;

                // The count uses the old unit, before DisplayUnit is changed. A count of exactly 2
                // means one other series shares that unit; the series is then offered the opposite
                // axis, if that axis is free.
                int itemsWithSimilarUomCount = trend.FindItemsWithSimilarUom(oldDisplyUnit).Count();
                string newAxis = Axis == "L" ? "R" : "L";
                DisplayUnit = newDisplyUnit;
                if (itemsWithSimilarUomCount == 2 && trend.IsAxisInUse(newAxis) == false) {
                    // The indexer replaces any "Axis" the caller's dictionary already holds, and
                    // it changes the dictionary the caller passed in.
                    stringProperties["Axis"] = newAxis;
                }

            }
        }

        /// <summary>
        /// string properties for a timeSeries
        /// </summary>
        /// <returns> _string properties <see cref="Dictionary{TKey,TValue}"/> </returns>
        public Dictionary<string, string> GetTimeSeriesStrings() {
            var strs = new Dictionary<string, string> {
                                                          { "Axis", Axis },
                                                          {"DisplayUnit", DisplayUnit},
                                                      };
            string varPrimaryKey = this.CachedReferenceName;
            // The key is the cached reference name, not the name of the series, so a series that
            // points at a missing object still keeps its target name.
            strs.Add("VariablePrimaryKey", varPrimaryKey);

            if (SeriesColor != null) {
                strs.Add("SeriesColor", SeriesColor);
            }
            return strs;
        }

        /// <summary>
        /// double properties for a timeSeries
        /// </summary>
        /// <returns> double properties <see cref="Dictionary{TKey,TValue}"/> </returns>
        public Dictionary<string, double> GetTimeSeriesDoubles() {
            return new Dictionary<string, double> { { "Max", Max }, { "Min", Min } };
        }

        /// <summary>
        /// bool properties for a timeSeries
        /// </summary>
        /// <returns> bool properties <see cref="Dictionary{TKey,TValue}"/> </returns>
        public Dictionary<string, bool> GetTimeSeriesBools() {
            return new Dictionary<string, bool> {
                                                    { "Auto", Auto },
                                                    { "IsFirst", IsFirst },
                                                    { "IsUnitsSetByUser", IsUnitsSetByUser },
                                                };
        }

        /// <summary>
        /// Gets ComponentName
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public string ComponentName {
            get {
                // Example: a LastName of "X[Water]" gives '[' at 1 and a length of 5, which
                // returns "Water". The last character is assumed to be ']'; with no '[' the result
                // is null.
                int startIndex = ((NameKey)PrimaryKey).LastName.IndexOf('[');
                if (startIndex != -1)
                    return ((NameKey)PrimaryKey).LastName.Substring(startIndex + 1, ((NameKey)PrimaryKey).LastName.Length - startIndex - 2);
                return null;
            }
        }

        /// <inheritdoc/>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public override void CacheReferencedObjectId(ISimulationInternal sim, string varParamName) {
            ReferenceHelper.CacheReferenceObjectId(sim, varParamName, this, true);
        }
        #endregion

        public void ClearCachedReferenceObjectId()
        {
            ReferencedObjectId = 0;
        }
    }
}
