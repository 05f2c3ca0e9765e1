using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using Infragistics;
using Infragistics.Controls;
using Infragistics.Controls.Charts;
using SimCentral.Client.ViewModel.Trends;

namespace SimCentral.Client.Shell.View
{
  /// <summary>
  /// Interaction logic for PlotChartControl.xaml
  /// </summary>
  public partial class PlotChartControl : UserControl
  {
    /// <summary>
    /// A 1 ms animation applies the new window at once, but through BeginAnimation, which takes
    /// priority over any local value of the window properties.
    /// </summary>
    readonly static TimeSpan AnimationSpan = TimeSpan.FromMilliseconds(1);
    
    double scaleAnimationFromValue;
    double positionAnimationFromValue;
    DoubleAnimation scaleAnimation;
    DoubleAnimation positionAnimation;
    bool initialized;

    public PlotChartControl()
    {
      InitializeComponent();
      InitializeVariableDataChart();
      // A fresh sync channel keeps each chart's zoom and pan from syncing with other charts.
      SyncManager.SetSyncSettings(VariablesDataChart, new SyncSettings { SyncChannel = Guid.NewGuid().ToString() });
      scaleAnimationFromValue = 0.01;
      positionAnimationFromValue = 1.0;
      Loaded += PlotWindowViewLoaded;
    }

    /// <summary>
    /// Loaded can fire more than once, and the flag keeps the handlers from being registered twice.
    /// Only the DataContext present at the first load is subscribed.
    /// </summary>
    private void PlotWindowViewLoaded(object sender, RoutedEventArgs e)
    {
      // do a little trick using the fact user control in loaded is call multiple times
      // for demo, loaded event is called in browser inside tab control every time Visiable propperty changed
      if (initialized)
      {
        return;
      }

      initialized = true;
      var dataContext = DataContext as TrendWindowViewModel;

      if (dataContext != null)
      {
        // Weak handlers let the view model keep raising events without holding this control alive.
        WeakEventManager<TrendWindowViewModel, EventArgs>.AddHandler(dataContext, 
          "TimeSpanChange", 
          TrendViewModelTimeSpanChange); 
        WeakEventManager<TrendWindowViewModel, EventArgs>.AddHandler(dataContext,
          "TrendReset", 
          TrendViewModelReset);
        CollectionChangedEventManager.AddHandler(dataContext.TrendTimeSeriesCollection, TrendTimeSeriesCollectionChanged);
        TrendTimeSeriesCollectionChanged(dataContext.TrendTimeSeriesCollection, null);
      }
    }

    private void TrendTimeSeriesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      ShowSeries(VariablesDataChart, (IEnumerable<IPlottableItemViewModel>)sender, "Name", xAxis, yAxis, yAxis2);
    }

    /// <summary>
    /// Makes the chart's series anew, one scatter line series per plotted item (a trend's variable, a profile's
    /// item): the points of the item's series (its Data, read by its member paths), the item's title and colour,
    /// on the x axis and on the y axis, or on the second y axis for an item on the right axis.
    /// </summary>
    internal static void ShowSeries(XamDataChart chart, IEnumerable<IPlottableItemViewModel> items, string titlePath, NumericXAxis xAxis, NumericYAxis yAxis, NumericYAxis secondYAxis)
    {
      chart.Series.Clear();
      foreach (var item in items)
      {
        var series = new ScatterLineSeries
        {
          DataContext = item,
          XMemberPath = item.PlotPointSeries.XMemberPath,
          YMemberPath = item.PlotPointSeries.YMemberPath,
          XAxis = xAxis,
          YAxis = item.Axis == PlotWindowViewModel.Right ? secondYAxis : yAxis
        };
        series.SetBinding(Series.ItemsSourceProperty, "PlotPointSeries.Data");
        series.SetBinding(Series.TitleProperty, titlePath);
        series.SetBinding(Series.BrushProperty, "SeriesColor");
        chart.Series.Add(series);
      }
    }

    private void TrendViewModelTimeSpanChange(object sender, EventArgs e)
    {
      ChangeAnimation(sender as TrendWindowViewModel);
    }
    
    private void TrendViewModelReset(object sender, EventArgs e)
    {
      ResetAnimation(sender as TrendWindowViewModel);
    }

    /// <summary>
    /// Resets the trend.
    /// </summary>
    /// <param name="viewModel">trend view model.</param>
    public void ResetAnimation(TrendWindowViewModel viewModel)
    {
      var currentX = viewModel.XAxisMaxValue;
      var timeSpan = viewModel.XAxisTimeSpan;

      viewModel.XAxisMinValue = 0;
      // The position goes back to 1.0, the right edge, and the from value is reset so the next
      // ChangeAnimation steps up from there.
      positionAnimation = new DoubleAnimation(positionAnimationFromValue, 1.0, AnimationSpan);
      positionAnimationFromValue = 1;
      // The window scale is the fraction of the axis range left visible, the last timeSpan units.
      // For example, currentX = 100 and timeSpan = 20 give 1 - 80/100 = 0.2. A currentX of zero
      // leaves the whole range visible.
      var toValue = currentX != 0 ? 1 - (currentX - timeSpan) / currentX : 1.0;
      scaleAnimation = new DoubleAnimation(scaleAnimationFromValue, toValue, AnimationSpan);
      // The next animation starts from this scale, so every animation continues from the value the
      // chart is already showing.
      scaleAnimationFromValue = toValue;
      VariablesDataChart.BeginAnimation(XamDataChart.WindowScaleHorizontalProperty, scaleAnimation);
      VariablesDataChart.BeginAnimation(SeriesViewer.WindowPositionHorizontalProperty, positionAnimation);
    }

    public object SeriesLegend
    {
      get { return seriesLegend; }
    }

    /// <summary>
    /// Initialize variable chart.
    /// </summary>
    private void InitializeVariableDataChart()
    {
      VariablesDataChart.CrosshairLineStyle = new System.Windows.Style();
      VariablesDataChart.ToolTipStyle = new System.Windows.Style();
      VariablesDataChart.Brushes = new BrushCollection
                                 {
                                   new SolidColorBrush(Colors.Red),
                                   new SolidColorBrush(Colors.Blue)
                                 };
      VariablesDataChart.MarkerBrushes = new BrushCollection
                                       {
                                         new SolidColorBrush(Colors.Red),
                                         new SolidColorBrush(Colors.Blue)
                                       };
      VariablesDataChart.Outlines = new BrushCollection
                                  {
                                    new SolidColorBrush(Colors.Red),
                                    new SolidColorBrush(Colors.Blue)
                                  };
      VariablesDataChart.MarkerOutlines = new BrushCollection
                                        {
                                          new SolidColorBrush(Colors.Red),
                                          new SolidColorBrush(Colors.Blue)
                                        };
    }

    /// <summary>
    /// Event fires when the actual maximum value has been updated.
    /// </summary>
    private void XaxisPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "ActualMaximumValue")
      {
        var viewModel = DataContext as TrendWindowViewModel;

        if (viewModel != null)
        {
          ChangeAnimation(viewModel);
        }
      }
    }

    private void ChangeAnimation(TrendWindowViewModel viewModel)
    {
      // Assumes the first axis of the chart is the numeric x axis; any other type makes this cast
      // throw.
      var xaxis = (NumericXAxis)VariablesDataChart.Axes[0];
      double max = xaxis.ActualMaximumValue;
      double min = xaxis.ActualMinimumValue;
      double timeSpan = viewModel.XAxisTimeSpan;

      viewModel.XAxisMinValue = 0;
      // The window rescales only once the axis range is wider than the requested time span; before
      // that the whole range stays visible.
      if (max - min > timeSpan)
      {
        // The position creeps up by a tiny step on each change, so every animation gets a new end
        // value and the window stays pinned to the right edge.
        var newValue = positionAnimationFromValue + 0.0001;
        positionAnimation = new DoubleAnimation(positionAnimationFromValue, newValue, AnimationSpan);
        positionAnimationFromValue = newValue;
        // Shows only the most recent timeSpan units of the axis, like ResetAnimation. For example,
        // max = 50 and timeSpan = 10 give 1 - 40/50 = 0.2.
        var toValue = 1 - (max - timeSpan) / max;
        scaleAnimation = new DoubleAnimation(scaleAnimationFromValue, toValue, AnimationSpan);
        scaleAnimationFromValue = toValue;
        VariablesDataChart.BeginAnimation(XamDataChart.WindowScaleHorizontalProperty, scaleAnimation);
        VariablesDataChart.BeginAnimation(SeriesViewer.WindowPositionHorizontalProperty, positionAnimation);
      }
    }
  }
}
