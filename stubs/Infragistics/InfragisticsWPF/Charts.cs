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

        public object Title { get; set; }

        /// <summary>The range the chart last drew the axis with.</summary>
        public double ActualMinimumValue { get; internal set; } = double.NaN;

        public double ActualMaximumValue { get; internal set; } = double.NaN;

        /// <summary>The canvas the axis is drawn over (sized to the chart).</summary>
        public Canvas RootCanvas { get; } = new Canvas();
    }

    /// <summary>A point's data context in a chart: the item the point stands for.</summary>
    public class DataContext
    {
        public object Item { get; set; }
    }

    /// <summary>The element a series shows one point with; its DataContext is the point's <see cref="DataContext"/>.</summary>
    public class Marker : ContentControl
    {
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

        public object Title { get; set; }

        /// <summary>The canvas the series is drawn on; its first child is the plot area holding one marker per point.</summary>
        public Canvas RootCanvas { get; } = new Canvas { Children = { new Canvas() } };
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

        /// <summary>The point under the crosshair, relative to the plot area (0..1 each way).</summary>
        public Point CrosshairPoint { get; set; } = new Point(double.NaN, double.NaN);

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
                foreach (var axis in new Axis[] { xAxis, (series as ScatterSeries)?.XAxis }.Where(a => a != null))
                {
                    axis.ActualMinimumValue = minX;
                    axis.ActualMaximumValue = maxX;
                }

                foreach (var axis in new Axis[] { yAxis, (series as ScatterSeries)?.YAxis }.Where(a => a != null))
                {
                    axis.ActualMinimumValue = minY;
                    axis.ActualMaximumValue = maxY;
                }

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

        protected override void OnMouseMove(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseMove(e);
            var position = e.GetPosition(this);
            CrosshairPoint = new Point(position.X / ActualWidth, position.Y / ActualHeight);
        }

        private static double Range(double? axisValue, double dataValue) => axisValue.HasValue && !double.IsNaN(axisValue.Value) ? axisValue.Value : dataValue;

        private static double Read(object item, string path)
        {
            var value = path == null ? null : item?.GetType().GetProperty(path)?.GetValue(item);
            return value == null ? double.NaN : Convert.ToDouble(value);
        }
    }
}


namespace Infragistics.Windows
{
    /// <summary>Visual tree helpers.</summary>
    public static class Utilities
    {
        /// <summary>The first descendant of the element of the given type (or a type derived from it when allowSubclass).</summary>
        public static DependencyObject GetDescendantFromType(DependencyObject element, Type type, bool allowSubclass)
        {
            for (int i = 0; element != null && i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                var child = VisualTreeHelper.GetChild(element, i);
                if (child.GetType() == type || (allowSubclass && type.IsInstanceOfType(child)))
                {
                    return child;
                }

                var found = GetDescendantFromType(child, type, allowSubclass);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }
    }
}
