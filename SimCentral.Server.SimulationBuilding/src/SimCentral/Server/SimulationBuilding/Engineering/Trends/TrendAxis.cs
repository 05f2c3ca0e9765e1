/*
 * TrendAxis stores one axis of a trend: its title, auto-range flag, minimum, maximum and flipped
 * state. Values arrive from unit-of-work messages through SetAxis. They are exported as separate
 * string, double and bool dictionaries whose keys are the same ones SetAxis reads. AxisName is set
 * at construction or copy and is not in either exchange.
 */
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Visitors;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace SimCentral.Server.SimulationBuilding.Engineering.Trends
{
    [DebuggerDisplay("{Name} TrendTimeSeries")]
    public class TrendAxis : SimObject, IPlotAxis
    {
        /// <summary>
        /// New axes start auto-ranged from the default minimum of 0 up to this value.
        /// </summary>
        private const double DefaultLeftYAxisMaxValue = 100.0;
        public TrendAxis(ISimObject owner, string axisName)
            : base(owner, axisName, ItemTypes.PlotAxis)
        {
            AxisName = axisName;
            Auto = true;
            Max = DefaultLeftYAxisMaxValue;
        }


        /// <summary>
        /// Copies keep the base state together with the axis name, title, range and flags of
        /// the source.
        /// </summary>
        internal TrendAxis(ISimObject owner, string name, TrendAxis source)
            : base(owner, name, source, ItemTypes.PlotAxis)
        {
            AxisName = source.AxisName;
            AxisTitle = source.AxisTitle;
            Auto = source.Auto;
            Min = source.Min;
            Max = source.Max;
            Flipped = source.Flipped;
        }

        public override string Description { get { return String.Empty; } set { } }
        public string AxisName { get; set; }
        public string AxisTitle { get; set; }
        public bool Auto { get; set; }
        public double Min { get; set; }
        public double Max { get; set; }
        public bool Flipped { get; set; }
        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            return new TrendAxis(parent, newName, this);
        }

        public override void Accept(ISimObjectBaseVisitor visitor)
        {
            base.Accept(visitor);
            VisitTrendAxis(visitor as ISimObjectVisitor);
        }

        public void VisitTrendAxis(ISimObjectVisitor visitor)
        {
            visitor.VisitTrendAxis(this);
        }

        /// <summary>
        /// Passes in a dictionary from a UnitOfWorkMsg's RealProperties (doubles) to set
        /// </summary>
        public void SetAxis(Dictionary<string, double> doubleProperties, Dictionary<string, bool> boolProperties, Dictionary<string, string> stringProperties)
        {
            if (stringProperties != null)
            {
                AxisTitle = Plot.Unmarshal("AxisTitle", stringProperties, AxisTitle);
            }
            if (boolProperties != null)
            {
                Auto = Plot.Unmarshal("Auto", boolProperties, Auto);
                Flipped = Plot.Unmarshal("Flipped", boolProperties, Flipped);
            }
            if (doubleProperties != null)
            {
                Min = Plot.Unmarshal("Min", doubleProperties, Min);
                Max = Plot.Unmarshal("Max", doubleProperties, Max);
            }
        }

        /// <summary>
        /// The key matches the one read by SetAxis, so exported values can be fed back unchanged.
        /// </summary>
        public Dictionary<string,string> GetAxisStrings()
        {
            return new Dictionary<string, string>()
            {
                {"AxisTitle", AxisTitle }
            };
        }
        public Dictionary<string, double> GetAxisDoubles()
        {
            // Flipped is settable through SetAxis and is exported with the flags in GetAxisBools.
            return new Dictionary<string, double>()
            {
                {"Max", Max},
                { "Min", Min}
            };
        }
        public Dictionary<string, bool> GetAxisBools()
        {
            return new Dictionary<string, bool>()
            {
                {"Auto", Auto},
                {"Flipped", Flipped}
            };
        }
    }
}
