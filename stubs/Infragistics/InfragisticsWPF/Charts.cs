// Stand-in for Infragistics WPF's data chart (InfragisticsWPF, commercial, not served here): the
// chart holds its axes, series and legend and draws each series' points (read from its items by
// the X and Y member paths) as a polyline scaled to the axes' ranges.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

namespace Infragistics.Controls.Charts
{
    public class Axis : FrameworkElement
    {
        public double MinimumValue { get; set; } = double.NaN;

        public double MaximumValue { get; set; } = double.NaN;
    }

    public class NumericXAxis : Axis
    {
    }

    public class NumericYAxis : Axis
    {
    }

    public class AxisCollection : ObservableCollection<Axis>
    {
    }

    public class Series : Control
    {
        public IEnumerable ItemsSource { get; set; }

        public string XMemberPath { get; set; }

        public string YMemberPath { get; set; }

        public Brush Brush { get; set; } = Brushes.SteelBlue;
    }

    public class ScatterSeries : Series
    {
        public NumericXAxis XAxis { get; set; }

        public NumericYAxis YAxis { get; set; }
    }

    public class Legend : ContentControl
    {
    }

    [ContentProperty(nameof(Series))]
    public class XamDataChart : Control
    {
        public static readonly DependencyProperty LegendProperty = DependencyProperty.Register(
            nameof(Legend), typeof(object), typeof(XamDataChart));

        public XamDataChart()
        {
            Axes.CollectionChanged += (s, e) => InvalidateVisual();
            Series.CollectionChanged += (s, e) => InvalidateVisual();
        }

        public object Legend { get => GetValue(LegendProperty); set => SetValue(LegendProperty, value); }

        public AxisCollection Axes { get; } = new AxisCollection();

        public ObservableCollection<Series> Series { get; } = new ObservableCollection<Series>();

        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawRectangle(Background ?? Brushes.Transparent, null, new Rect(RenderSize));
            foreach (var series in Series)
            {
                var points = (series.ItemsSource?.Cast<object>() ?? Enumerable.Empty<object>())
                    .Select(item => new Point(Read(item, series.XMemberPath), Read(item, series.YMemberPath)))
                    .Where(p => !double.IsNaN(p.X) && !double.IsNaN(p.Y)).ToList();
                if (points.Count < 2)
                {
                    continue;
                }

                var xAxis = Axes.OfType<NumericXAxis>().FirstOrDefault();
                var yAxis = Axes.OfType<NumericYAxis>().FirstOrDefault();
                double minX = Range(xAxis?.MinimumValue, points.Min(p => p.X)), maxX = Range(xAxis?.MaximumValue, points.Max(p => p.X));
                double minY = Range(yAxis?.MinimumValue, points.Min(p => p.Y)), maxY = Range(yAxis?.MaximumValue, points.Max(p => p.Y));
                var pen = new Pen(series.Brush, 1.5);
                Point? last = null;
                foreach (var point in points)
                {
                    var screen = new Point(
                        (point.X - minX) / Math.Max(maxX - minX, 1e-12) * ActualWidth,
                        ActualHeight - (point.Y - minY) / Math.Max(maxY - minY, 1e-12) * ActualHeight);
                    if (last != null)
                    {
                        drawingContext.DrawLine(pen, last.Value, screen);
                    }

                    last = screen;
                }
            }
        }

        private static double Range(double? axisValue, double dataValue) => axisValue.HasValue && !double.IsNaN(axisValue.Value) ? axisValue.Value : dataValue;

        private static double Read(object item, string path)
        {
            var value = path == null ? null : item?.GetType().GetProperty(path)?.GetValue(item);
            return value == null ? double.NaN : Convert.ToDouble(value);
        }
    }
}
