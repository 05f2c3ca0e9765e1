/*
 * Trend is a plot that holds a list of time series, each tied to a simulation variable or
 * parameter by the part of a dotted full name after its second dot, plus a list of trend
 * references. New series take their range, unit and description from the matching item in the main
 * flowsheet. They take a palette colour from the current series count. The plot's axes are created
 * when the first series is added and deleted when the last one is removed. Removing series,
 * references or the whole trend also removes them from the simulation's primary key dictionary.
 * The static AddTrend and RemoveTrend add and remove trends in a flowsheet's graphical container
 * collection.
 */
using Ixvoto.RuleEngine;
using NextGenServices.Contract.ISimSessionService.Messages;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using NewCode;
using SimCentral.Server.LibraryManagement;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Visitors;
using SimCentral.Server.SimulationBuilding.Interfaces;
using GraphicalContainer = SimCentral.Server.SimulationBuilding.Engineering.Graphical.GraphicalContainer;
using Flowsheet = NewCode.Flowsheet;

namespace SimCentral.Server.SimulationBuilding.Engineering.Trends
{
    [DebuggerDisplay("{Name} Trend")]
    public class Trend : Plot
    {
        /// <summary>
        /// SetTrendTimeSeriesColor indexes this palette by the series count, so colours repeat
        /// after ten series.
        /// </summary>
        private readonly String[] colorPaletteList = new[] {"#BE1441", //Pink
                                                            "#1A76D9", //Blue
                                                            "#DC7300", //Orange
                                                            "#D28CD2", //Purple
                                                            "#008A00", //Green
                                                            "#9B8778", //Brown
                                                            "#B90091", //Magenta
                                                            "#D2AA00", //Yellow
                                                            "#32B4CD", //Teal
                                                            "#7DB42D"}; //Lime



        /// <summary>
        /// Series are matched by CachedReferenceName, ignoring case, so a name can appear only once
        /// through CreateTrendTimeSeries.
        /// </summary>
        public List<TrendTimeSeries> TrendTimeSeriesCollection { get; } = new List<TrendTimeSeries>();
        public List<TrendReference> TrendReferenceList { get; } = new List<TrendReference>();



         /// <summary>
         /// Defaults are decimal ticks, seconds and an interval of 30. ExcelTimeInterval is parsed
         /// from the simulation's Dt with the invariant culture, and only when the top object is an
         /// ISimulation; otherwise it stays unset.
         /// </summary>
         public Trend(ISimObject owner, string name) : base(owner, name, ItemTypes.Trend)
        {
            TickFormat = "Decimal";
            TimeDisplayUnit = "s";
            TimeInterval = 30;

            if (TopObject is ISimulation sim)
                ExcelTimeInterval = System.Convert.ToDouble(sim.Dt.InstanceValue, System.Globalization.CultureInfo.InvariantCulture);
        }

         /// <summary>
         /// Display settings and the reference list are taken from the source, but the time series
         /// collection starts empty.
         /// </summary>
         internal Trend(ISimObject owner, string name, Trend source)
            : base(owner, name, source, ItemTypes.Trend)
        {
            IsReference = source.IsReference;
            Title = source.Title;
            Legend = source.Legend;
            ShowLabels = source.ShowLabels;
            TickFormat = source.TickFormat;
            TimeDisplayUnit = source.TimeDisplayUnit;
            PopulateTrendReferenceList(source);
        }

         /// <summary>
         /// Always returns an empty string, and assignments are ignored.
         /// </summary>
         public override string Description { get { return String.Empty; } set{  } }

        public bool IsReference { get; set; }


        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            return new Trend(parent, newName, this);
        }

        /// <summary>
        /// The visitor must also implement ISimObjectVisitor, because the cast yields null
        /// otherwise and VisitTrend calls a method on it.
        /// </summary>
        public override void Accept(ISimObjectBaseVisitor visitor)
        {
            base.Accept(visitor);
            VisitTrend(visitor as ISimObjectVisitor);
        }

        public void VisitTrend(ISimObjectVisitor visitor)
        {
            visitor.VisitTrend(this);
        }


        /// <summary>
        /// The generator is disposed after GenerateTableExcel returns, and the caller gets the
        /// stream it produced.
        /// </summary>
        public Stream GenerateExcelFile()
        {
            using (var trendExcelGeneratorinstance = new TrendExcelGenerator(this))
            {
                return trendExcelGeneratorinstance.GenerateTableExcel();
            }
        }


        private void PopulateTrendReferenceList(Trend source)
        {
            foreach (TrendReference sourceTrendReference in source.TrendReferenceList)
                TrendReferenceList.Add(sourceTrendReference);
        }

        internal void UpdateFromUnitOfWorkDirtyItems(UnitOfWorkMsg work)
        {
        }

        /// <summary>
        /// Counts the series that share the old unit, including this one, before the unit is
        /// overwritten. For example, if two series share "kg/s" on axis L and one changes to "C"
        /// while R is free, the message is told to move it to R. If the count is two and the other
        /// axis is in use, or the count is more than two, the old unit is restored on the series
        /// and in the message. A count of one keeps the new unit.
        /// </summary>
        private void CheckAndUpdateAxis(TrendTimeSeries trendTimeSeries, ItemMsg itemMsg, string newDisplayUnit)
        {
            if (trendTimeSeries != null && !String.IsNullOrEmpty(newDisplayUnit))
            {
                var oldDisplayUnit = trendTimeSeries.DisplayUnit;
                //count the items with the same UOM
                var similarDisplayUnitItemCount = FindItemsWithSimilarUom(oldDisplayUnit).Count();

                // Despite its name, this holds the axis opposite the series' current one.
                var oldAxis = trendTimeSeries.Axis == "L" ? "R" : "L";
                trendTimeSeries.DisplayUnit = newDisplayUnit;
                if (similarDisplayUnitItemCount == 2 && !IsAxisInUse(oldAxis))
                    itemMsg.Strings["Axis"] = oldAxis;
                else if (similarDisplayUnitItemCount >= 2) //axis switch not allowed
                {
                    trendTimeSeries.DisplayUnit = oldDisplayUnit;
                    itemMsg.Strings["DisplayUnit"] = (oldDisplayUnit);
                }
            }
        }

        /// <summary>
        /// Exact, case-sensitive comparison against each series' Axis.
        /// </summary>
        public bool IsAxisInUse(string axisToCheck)
        {
            return TrendTimeSeriesCollection.Any(item => item.Axis == axisToCheck);
        }

        /// <summary>
        /// Lazy query with exact unit equality, re-evaluated each time it is enumerated.
        /// </summary>
        public IEnumerable<TrendTimeSeries> FindItemsWithSimilarUom(string displayUnit)
        {
            return TrendTimeSeriesCollection.Where(item => item.DisplayUnit == displayUnit);
        }

        public void RenameTimeSeries(string oldName, string newName, bool isConnector)
        {
            foreach (TrendTimeSeries trendtimeSeries in TrendTimeSeriesCollection)
            {
                trendtimeSeries.Rename(oldName, newName, isConnector);
            }
        }

        internal void UpdateFromUnitOfWorkRemovedItems(UnitOfWorkMsg work)
        {
        }

        /// <summary>
        /// The simulation is reached through the reference's owner's owner, which must be a
        /// Flowsheet or the cast throws.
        /// </summary>
        private void RemoveTrendReference(TrendReference trendReference)
        {
            TrendReferenceList.Remove(trendReference);
            ((Flowsheet) trendReference.Owner.Owner).Simulation.PrimaryKeyDictionary.RemoveItem(trendReference);
        }

        /// <summary>
        /// Each message's "VariablePrimaryKey" is resolved with FindPointSeries, so a full dotted
        /// name is expected. Names that match no series are skipped by the null check. Axes are
        /// cleared only once, after all removals.
        /// </summary>
        public void RemoveTrendTimeSeries(ItemMsg[] removedItems)
        {
            foreach (ItemMsg itemMsg in removedItems)
            {
                var variableOrParamName = itemMsg.Strings["VariablePrimaryKey"];
                var trendTimeSeries = (TrendTimeSeries) FindPointSeries(variableOrParamName);
                RemoveTrendTimeSeries(trendTimeSeries); //Do not send to UOW, each time
            }

            ClearTrendAxesOnEmpty();
        }

        /// <summary>
        /// Unlike FindPointSeries, the given name is compared as is, without stripping a prefix,
        /// and axes are not cleared here. Returns the removed series, or null when none matched.
        /// </summary>
        public TrendTimeSeries RemoveTrendTimeSeries(string variableFullName)
        {
            var trdTmSeries =
                    TrendTimeSeriesCollection.Find(a => a.CachedReferenceName.Equals(variableFullName, StringComparison.OrdinalIgnoreCase));
                
           
            if (trdTmSeries != null)
            {
                RemoveTrendTimeSeries(trdTmSeries);
                return trdTmSeries;
            }
            return null;
        }

        /// <summary>
        /// A null series is ignored, so callers can pass lookup results directly.
        /// </summary>
        private void RemoveTrendTimeSeries(TrendTimeSeries trendTimeSeries)
        {
            if (trendTimeSeries == null) return;
            TrendTimeSeriesCollection.Remove(trendTimeSeries);
            TopObject.PrimaryKeyDictionary.RemoveItem(trendTimeSeries);
        }

        /// <summary>
        /// Only messages that carry doubles are applied. A reference found by exact name has its
        /// graphic updated, and then its revision is copied into the message.
        /// </summary>
        private void UpdateFromUnitOfWorkDirtyItem(ItemMsg itemMsg)
        {
            if (itemMsg.Doubles != null)
            {
                var child = TrendReferenceList.FirstOrDefault(p => p.Name == itemMsg.Name);
                UpdateTrendRefGraphicDoubles(itemMsg, child);
                if (child != null)
                    itemMsg.ObjectRevision = child.Revision;
            }
        }

        private static void UpdateTrendRefGraphicDoubles(ItemMsg itemMsg, TrendReference child)
        {
            GraphicalContainer graphicalContainer = child;
            // With a null reference the conditional access skips the update. Otherwise only the
            // first graphical object is updated, and First throws if the dictionary is empty.
            graphicalContainer?.GraphicalObjectsDictionary.Values.First().UpdateDoubles(itemMsg.Doubles);
        }

        /// <summary>
        /// Runs after an add, so axes are built once when the collection becomes non-empty and are
        /// not rebuilt while they exist.
        /// </summary>
        private void CreateTrendAxesIfRequired()
        {
            if (TrendTimeSeriesCollection.Count > 0 && Axes.Count == 0)
            { 
                CreateAxes();
            }
        }

        private void ClearTrendAxesOnEmpty()
        {
            if (TrendTimeSeriesCollection.Count > 0) return;

            DeleteAxes();
        }

        /// <summary>
        /// The name is cut after the second dot: "Main.Pump1.Flow" gives "Flow". With fewer than
        /// two dots, the index computes to 0 and the whole string is kept. A case-insensitive
        /// duplicate returns without change. The top object must be an ISimulation for the lookup.
        /// </summary>
        public void CreateTrendTimeSeries(string variableOrParamFullName, string color ,string axis = null)
        {
            var byfirstDelimiter = variableOrParamFullName.IndexOf('.');
            var indexofSecondDelimiter = (variableOrParamFullName.IndexOf('.', byfirstDelimiter + 1) + 1);
            var variableOrParamName = variableOrParamFullName.Substring(indexofSecondDelimiter, (variableOrParamFullName.Length - indexofSecondDelimiter));

            var existingTrendTimeSeries = TrendTimeSeriesCollection.Find(t => string.Equals(t.CachedReferenceName, variableOrParamName, StringComparison.OrdinalIgnoreCase));
            if (existingTrendTimeSeries != null) return;

            var trendTimeSeries = new TrendTimeSeries(this, variableOrParamName);
            var varParamObject = GetSimObject((ISimulation)TopObject, variableOrParamName);
            if (color != null) trendTimeSeries.SeriesColor = color;
            if (!string.IsNullOrEmpty(axis)) trendTimeSeries.Axis = axis;
            // Initialisation runs before Add, so the palette index uses the count without this
            // series. Axes are checked after Add, when the count is at least one.
            InitializeNewTrendTimeSeries(trendTimeSeries, varParamObject);
            TrendTimeSeriesCollection.Add(trendTimeSeries);
            CreateTrendAxesIfRequired();
        }

        /// <summary>
        /// An unresolved name is marked as a variable with no range or unit. A found object that is
        /// neither variable nor parameter leaves the series' fields untouched.
        /// </summary>
        private void InitializeNewTrendTimeSeries(TrendTimeSeries trendTimeSeries, ISimObject varParamObject = null)
        {
            var sim = (ISimulation)TopObject;

            if (varParamObject != null)
            {
                if (varParamObject.ItemType == ItemTypes.Variable)
                    InitializeNewTrendTimeSeriesForVariable(trendTimeSeries, varParamObject);
                else if (varParamObject.ItemType == ItemTypes.Parameter)
                    InitializeNewTrendTimeSeriesForParameter(trendTimeSeries, varParamObject);
            }
            else
            {
                trendTimeSeries.ReferencesType = ItemTypes.Variable;
            }

            trendTimeSeries.IsFirst = trendTimeSeries.Auto; //If Auto, then the first point is used to set the axis range.
            if (trendTimeSeries.SeriesColor == null)
                SetTrendTimeSeriesColor(trendTimeSeries);// SeriesColor is only assigned in the ClientProxy when initially dragging the Variable, and not when the item is added by a different client thru a message.
        }

        private static void InitializeNewTrendTimeSeriesForVariable(TrendTimeSeries trendTimeSeries, ISimObject simObject)
        {
            var variable= (IVariableInstance) simObject;
                trendTimeSeries.Min = variable.MinValue;
                trendTimeSeries.Max = variable.MaxValue;
                trendTimeSeries.DisplayUnit = variable.DisplayUnits;
                trendTimeSeries.ReferencesType = ItemTypes.Variable;
                trendTimeSeries.LastReferenceObjectRevision = variable.Revision;
                trendTimeSeries.Description = variable.Description;
            
        }

        /// <summary>
        /// Only Double and TinyDouble parameters fill the series; other data types leave its range,
        /// unit and ReferencesType unset. Min and max are converted with the invariant culture.
        /// </summary>
        private static void InitializeNewTrendTimeSeriesForParameter(TrendTimeSeries trendTimeSeries, ISimObject simObject)
        {
            var parameter = (IParameterInstance) simObject;
            if (parameter.LmParameterDataType == LmParameterDataType.TinyDouble || parameter.LmParameterDataType == LmParameterDataType.Double)
            {
                trendTimeSeries.Min = Convert.ToDouble(parameter.MinValue, CultureInfo.InvariantCulture);
                trendTimeSeries.Max = Convert.ToDouble(parameter.MaxValue, CultureInfo.InvariantCulture);
                trendTimeSeries.DisplayUnit = parameter.DisplayUnits;
                trendTimeSeries.ReferencesType = ItemTypes.Parameter;
                trendTimeSeries.LastReferenceObjectRevision = parameter.Revision;
                trendTimeSeries.Description = parameter.Description;
            }
        }
        /// <summary>
        /// The index works out to the count modulo the palette length: count 0 gives (1 % 10) = 1,
        /// minus 1, so index 0; count 9 gives 0, mapped to index 9; count 10 wraps back to 0.
        /// </summary>
        public void SetTrendTimeSeriesColor(TrendTimeSeries trendTimeSeries)
        {
            var index = (TrendTimeSeriesCollection.Count + 1) % colorPaletteList.Length;
            index = (index > 0) ? index - 1 : colorPaletteList.Length - 1;
            trendTimeSeries.SeriesColor = colorPaletteList[index];
        }

        /// <summary>
        /// Reference names are reserved too, using an exact comparison.
        /// </summary>
        public override bool IsNameInUse(string name)
        {
            return base.IsNameInUse(name) ||
                   TrendReferenceList.Exists(a => a.Name == name);
        }

        public override void PreDelete()
        {
            base.PreDelete();

            TrendTimeSeriesCollection.Clear();
            DeleteAxes();
            TrendReferenceList.Clear();
        }

        /// <summary>
        /// References are searched first, ignoring case; then axes are searched by name through
        /// FindPlotAxis.
        /// </summary>
        public override bool TryGetChildByName(string childName, out ISimObject child)
        {
            child = TrendReferenceList
                            .Find(item =>
                                 item.Name.Equals(childName, StringComparison.OrdinalIgnoreCase));
                if (child != null)
                    return true;
            
            child = FindPlotAxis(childName);
            return child != null;
        }

        /// <summary>
        /// Returns true whether or not a reference with that name existed.
        /// </summary>
        public override bool RemoveReference(string referenceName)
        {
            var trendReference = (TrendReference)FindPlotReference(referenceName);
            if (trendReference != null)
                RemoveTrendReference(trendReference);
            return true;
        }

        /// <summary>
        /// Exact, case-sensitive match, unlike TryGetChildByName.
        /// </summary>
        public override IPlotReference FindPlotReference(string trendReferenceName)
        {
            return TrendReferenceList
                    .Find(item =>
                                item.Name == trendReferenceName);
        }

        /// <summary>
        /// Strips the same two-dot prefix as CreateTrendTimeSeries, so "Main.Pump1.Flow" finds the
        /// series cached as "Flow".
        /// </summary>
        public override IPointSeries FindPointSeries(string variableName)
        {
            var indexofSecondDelimiter = (variableName.IndexOf('.', variableName.IndexOf('.') + 1) + 1);
            var shortName = variableName.Substring(indexofSecondDelimiter, (variableName.Length - indexofSecondDelimiter));
            return TrendTimeSeriesCollection.FirstOrDefault(t => t.CachedReferenceName.Equals(shortName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The trend's owner must be a Flowsheet. Each of the trend's references is removed from
        /// the primary key dictionary before the trend itself.
        /// </summary>
        public static void RemoveTrend(Trend trend)
        {
            var flowsheet = (Flowsheet)trend.Owner;
            var sim = flowsheet.Simulation;
            flowsheet.RemoveFromGraphicalContainerCollection(trend);
            foreach (var trendReference in trend.TrendReferenceList)
            {
                sim.PrimaryKeyDictionary.RemoveItem(trendReference);
            }
            sim.PrimaryKeyDictionary.RemoveItem(trend);
        }

        /// <summary>
        /// An empty or null name is replaced by a flowsheet-unique name based on "Trend". The
        /// revision is raised before the trend is added, and fs must also be an IInternalFlowsheet.
        /// </summary>
        public static Trend AddTrend(SimCentral.Server.SimulationBuilding.Interfaces.IFlowsheet fs, string name)
        {

            if (string.IsNullOrEmpty(name)) name = fs.UniqueName("Trend");
            var trend = new Trend(fs, name);
            trend.Revision++;
            ((IInternalFlowsheet)fs).AddToGraphicalContainerCollection(trend);
            return trend;
        }

        /// <summary>
        /// Variables take precedence over parameters with the same name. Returns null when neither
        /// is found.
        /// </summary>
        static ISimObject GetSimObject(ISimulation simulation, string VarOrParamName)
        {
            var varInstance = simulation.MainFlowsheet.FindVariable(VarOrParamName);
            if (varInstance != null) return varInstance;
            return simulation.MainFlowsheet.FindParameter(VarOrParamName);
        }
    }
}
