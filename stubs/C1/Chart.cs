// Stand-in for ComponentOne's C1Chart (C1.Win.C1Chart), which is not served: a chart control with
// one chart group of data series (X and Y arrays, label), axis titles and a header, drawn by the
// served ZedGraph. Refresh() hands the series on to ZedGraph.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ZedGraph;

namespace C1.Win.C1Chart
{
    public class C1Chart : UserControl
    {
        private static readonly Color[] colours = { Color.Blue, Color.Red, Color.Green, Color.Magenta, Color.Orange, Color.Black };

        public C1Chart()
        {
            Graph = new ZedGraphControl { Dock = DockStyle.Fill };
            Controls.Add(Graph);
        }

        /// <summary>The ZedGraph control that draws the chart.</summary>
        public ZedGraphControl Graph { get; }
        public ChartGroups ChartGroups { get; } = new ChartGroups();
        public ChartArea ChartArea { get; } = new ChartArea();
        public Title Header { get; } = new Title();

        public override void Refresh()
        {
            GraphPane pane = Graph.GraphPane;
            pane.CurveList.Clear();
            pane.Title.Text = Header.Text ?? "";
            pane.XAxis.Title.Text = ChartArea.AxisX.Text ?? "";
            pane.YAxis.Title.Text = ChartArea.AxisY.Text ?? "";
            List<ChartDataSeries> list = ChartGroups.Group0.ChartData.SeriesList.Items;
            for (int i = 0; i < list.Count; i++)
            {
                ChartDataSeries s = list[i];
                PointPairList points = new PointPairList();
                for (int k = 0; k < Math.Min(s.X.Length, s.Y.Length); k++)
                    points.Add(Convert.ToDouble(s.X[k]), Convert.ToDouble(s.Y[k]));
                pane.AddCurve(s.Label ?? "", points, colours[i % colours.Length], SymbolType.None);
            }
            Graph.AxisChange();
            base.Refresh();
        }
    }

    public class Title
    {
        public string Text { get; set; }
    }

    public class Axis
    {
        public string Text { get; set; }
    }

    public class ChartArea
    {
        public Axis AxisX { get; } = new Axis();
        public Axis AxisY { get; } = new Axis();
    }

    public class ChartGroups
    {
        public ChartGroup Group0 { get; } = new ChartGroup();
    }

    public class ChartGroup
    {
        public ChartData ChartData { get; } = new ChartData();
    }

    public class ChartData
    {
        public ChartDataSeriesCollection SeriesList { get; } = new ChartDataSeriesCollection();
    }

    public class ChartDataSeriesCollection
    {
        internal readonly List<ChartDataSeries> Items = new List<ChartDataSeries>();

        public int Count { get { return Items.Count; } }
        public ChartDataSeries this[int index] { get { return Items[index]; } }

        public ChartDataSeries AddNewSeries()
        {
            ChartDataSeries s = new ChartDataSeries();
            Items.Add(s);
            return s;
        }

        public void RemoveAll()
        {
            Items.Clear();
        }
    }

    public class ChartDataSeries
    {
        public string Label { get; set; } = "";
        public ChartDataArray X { get; } = new ChartDataArray();
        public ChartDataArray Y { get; } = new ChartDataArray();
        public double MinX { get { return X.Min(); } }
        public double MaxX { get { return X.Max(); } }
        public double MinY { get { return Y.Min(); } }
        public double MaxY { get { return Y.Max(); } }
    }

    public class ChartDataArray
    {
        private object[] values = new object[0];

        public int Length { get { return values.Length; } }

        public object this[int index]
        {
            get { return values[index]; }
            set { values[index] = value; }
        }

        public void CopyDataIn(Array data)
        {
            values = new object[data.Length];
            data.CopyTo(values, 0);
        }

        internal double Min()
        {
            double m = double.MaxValue;
            foreach (object v in values)
                m = Math.Min(m, Convert.ToDouble(v));
            return m;
        }

        internal double Max()
        {
            double m = double.MinValue;
            foreach (object v in values)
                m = Math.Max(m, Convert.ToDouble(v));
            return m;
        }
    }
}
