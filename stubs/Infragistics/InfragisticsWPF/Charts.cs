// Stand-in for Infragistics WPF's data chart (InfragisticsWPF, commercial, not served here): the
// chart holds its axes, series and legend and draws each series' points (read from its items by
// the X and Y member paths) as a polyline scaled to the axes' ranges. The axes' ranges and the
// series' items, brush and title are dependency properties, so that views bind them.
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
    public class Axis : FrameworkElement, System.ComponentModel.INotifyPropertyChanged
    {
        private double actualMinimumValue = double.NaN;
        private double actualMaximumValue = double.NaN;

        /// <summary>Raised when the drawn range changes.</summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public static readonly DependencyProperty MinimumValueProperty = DependencyProperty.Register(
            nameof(MinimumValue), typeof(double), typeof(Axis), new PropertyMetadata(double.NaN));

        public static readonly DependencyProperty MaximumValueProperty = DependencyProperty.Register(
            nameof(MaximumValue), typeof(double), typeof(Axis), new PropertyMetadata(double.NaN));

        public double MinimumValue { get => (double)GetValue(MinimumValueProperty); set => SetValue(MinimumValueProperty, value); }

        public double MaximumValue { get => (double)GetValue(MaximumValueProperty); set => SetValue(MaximumValueProperty, value); }

        public object Title { get; set; }

        /// <summary>The range the chart last drew the axis with.</summary>
        public double ActualMinimumValue
        {
            get => actualMinimumValue;
            internal set => Set(ref actualMinimumValue, value, nameof(ActualMinimumValue));
        }

        public double ActualMaximumValue
        {
            get => actualMaximumValue;
            internal set => Set(ref actualMaximumValue, value, nameof(ActualMaximumValue));
        }

        private void Set(ref double field, double value, string name)
        {
            if (!field.Equals(value))
            {
                field = value;
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));
            }
        }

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
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            nameof(ItemsSource), typeof(IEnumerable), typeof(Series));

        public static readonly DependencyProperty BrushProperty = DependencyProperty.Register(
            nameof(Brush), typeof(Brush), typeof(Series), new PropertyMetadata(System.Windows.Media.Brushes.SteelBlue));

        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
            nameof(Title), typeof(object), typeof(Series));

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }

        public string XMemberPath { get; set; }

        public string YMemberPath { get; set; }

        public Brush Brush { get => (Brush)GetValue(BrushProperty); set => SetValue(BrushProperty, value); }

        public object Title { get => GetValue(TitleProperty); set => SetValue(TitleProperty, value); }

        /// <summary>The canvas the series is drawn on; its first child is the plot area holding one marker per point.</summary>
        public Canvas RootCanvas { get; } = new Canvas { Children = { new Canvas() } };
    }

    public class ScatterSeries : Series
    {
        public NumericXAxis XAxis { get; set; }

        public NumericYAxis YAxis { get; set; }
    }

    /// <summary>A scatter series whose points are joined by lines (drawn as the scatter series is).</summary>
    public class ScatterLineSeries : ScatterSeries
    {
    }

    public class Legend : ContentControl
    {
    }

    /// <summary>A chart's base: the horizontal window shown, as fractions of the axis range (scale 1, position 0: all of it).</summary>
    public class SeriesViewer : Control
    {
        public static readonly DependencyProperty WindowPositionHorizontalProperty = DependencyProperty.Register(
            nameof(WindowPositionHorizontal), typeof(double), typeof(SeriesViewer),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty WindowScaleHorizontalProperty = DependencyProperty.Register(
            nameof(WindowScaleHorizontal), typeof(double), typeof(SeriesViewer),
            new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public double WindowPositionHorizontal { get => (double)GetValue(WindowPositionHorizontalProperty); set => SetValue(WindowPositionHorizontalProperty, value); }

        public double WindowScaleHorizontal { get => (double)GetValue(WindowScaleHorizontalProperty); set => SetValue(WindowScaleHorizontalProperty, value); }
    }

    [ContentProperty(nameof(Series))]
    public class XamDataChart : SeriesViewer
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

        /// <summary>The series' brushes, markers and outlines, in turn (kept, not drawn: each series draws with its own brush).</summary>
        public BrushCollection Brushes { get; set; }

        public BrushCollection MarkerBrushes { get; set; }

        public BrushCollection Outlines { get; set; }

        public BrushCollection MarkerOutlines { get; set; }

        public Style CrosshairLineStyle { get; set; }

        public Style ToolTipStyle { get; set; }

        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawRectangle(Background ?? System.Windows.Media.Brushes.Transparent, null, new Rect(RenderSize));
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

                // Only the horizontal window is drawn.
                double scale = Math.Min(Math.Max(WindowScaleHorizontal, 1e-6), 1), position = Math.Min(Math.Max(WindowPositionHorizontal, 0), 1 - scale);
                double width = maxX - minX;
                minX += position * width;
                maxX = minX + scale * width;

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

namespace Infragistics
{
    using System.Windows.Media;

    /// <summary>A chart's list of brushes.</summary>
    public class BrushCollection : System.Collections.ObjectModel.ObservableCollection<Brush>
    {
    }
}

namespace Infragistics.Controls
{
    using System.Windows;

    /// <summary>Which charts zoom and pan together: those with the same sync channel.</summary>
    public class SyncSettings
    {
        public string SyncChannel { get; set; }
    }

    public static class SyncManager
    {
        public static readonly DependencyProperty SyncSettingsProperty = DependencyProperty.RegisterAttached(
            "SyncSettings", typeof(SyncSettings), typeof(SyncManager));

        public static SyncSettings GetSyncSettings(DependencyObject target) => (SyncSettings)target.GetValue(SyncSettingsProperty);

        public static void SetSyncSettings(DependencyObject target, SyncSettings value) => target.SetValue(SyncSettingsProperty, value);
    }
}
