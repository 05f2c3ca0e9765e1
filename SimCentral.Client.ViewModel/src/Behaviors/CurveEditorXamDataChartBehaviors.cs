/*
 * Lets the user edit a curve directly on a XamDataChart whose first series is a ScatterSeries
 * bound to CurveTypeTableItemViewModel items. Pressing a point's marker records the start position
 * and its Path; mouse moves translate that Path, and release maps the pointer to axis values,
 * replaces the point, re-sorts the collection by independent value and sends every row to the
 * server in internal units. In defined curve mode, Ctrl+click on a marker deletes that row and
 * Ctrl+click elsewhere adds or inserts a row in independent-value order. The three fields carry
 * drag state between these handlers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Infragistics.Controls.Charts;
using Microsoft.Xaml.Behaviors;
using SimCentral.Client.ViewModel.CurveEditor;

namespace SimCentral.Client.ViewModel.Behaviors
{
    /// <summary>
    /// Expects DataContext to be a CurveEditorViewModel and Series[0] to exist when the chart
    /// loads; the handlers cast and index on these.
    /// </summary>
    public class CurveEditorXamDataChartBehaviors : Behavior<XamDataChart>
    {
        /// <summary>
        /// Pointer position at the press, in chart coordinates; the drag offset is measured from
        /// here.
        /// </summary>
        private Point startPoint;
        private Point currentPoint;
        /// <summary>
        /// Marker Path being dragged; null when no drag is in progress, and each mouse handler
        /// checks or resets it.
        /// </summary>
        private Path currentSeriesPoint;
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Loaded += AssociatedObjectLoaded;
            AssociatedObject.Unloaded += AssociatedObjectUnloaded;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.Loaded -= AssociatedObjectLoaded;
            AssociatedObject.Unloaded -= AssociatedObjectUnloaded;
            base.OnDetaching();
        }

        private void AssociatedObjectUnloaded(object sender, RoutedEventArgs e)
        {
            // Removes the same four subscriptions made on load, so reloading the chart does not
            // stack handlers.
            AssociatedObject.MouseLeftButtonDown -= AssociatedObjectMouseLeftButtonDown;
            AssociatedObject.MouseLeftButtonUp -= AssociatedObjectMouseLeftButtonUp;
            AssociatedObject.MouseMove -= AssociatedObjectMouseMove;
            AssociatedObject.Series[0].MouseLeftButtonDown -= DataPointMouseLeftButtonDown;
        }

        private void AssociatedObjectLoaded(object sender, RoutedEventArgs e)
        {
            AssociatedObject.MouseLeftButtonDown += AssociatedObjectMouseLeftButtonDown;
            AssociatedObject.MouseLeftButtonUp += AssociatedObjectMouseLeftButtonUp;
            AssociatedObject.MouseMove += AssociatedObjectMouseMove;
            // Points are grabbed through the series' own press event, while the chart-level press
            // handles Ctrl+click.
            AssociatedObject.Series[0].MouseLeftButtonDown += DataPointMouseLeftButtonDown;
        }

        private void DataPointMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a press on a marker's Path starts a drag; other sources leave any current drag
            // state as it was.
            if (!(e.OriginalSource is Path seriesPoint)) return;
            startPoint = e.GetPosition(AssociatedObject);
            currentPoint = startPoint;
            currentSeriesPoint = seriesPoint;
        }

        private void AssociatedObjectMouseMove(object sender, MouseEventArgs e)
        {
            // Mouse.LeftButton is read live, so moving after the button was released elsewhere
            // does not translate the Path, though the drag state stays set until the next release
            // over the chart.
            if (currentSeriesPoint != null && Mouse.LeftButton == MouseButtonState.Pressed)
            {
                currentPoint = e.GetPosition(AssociatedObject);
                SetCurrentPointRenderTransform();
            }
        }

        /// <summary>
        /// The Path is translated by the raw pointer offset from the press: a press at (100,80)
        /// moved to (130,60) gives (30,−20). Each call replaces the transform rather than adding to
        /// it.
        /// </summary>
        private void SetCurrentPointRenderTransform()
        {
            var differenceInPointerPositionNormalizedToParentCanvasX = currentPoint.X - startPoint.X;
            var differenceInPointerPositionNormalizedToParentCanvasY = currentPoint.Y - startPoint.Y;

            currentSeriesPoint.RenderTransform = new TranslateTransform(
                differenceInPointerPositionNormalizedToParentCanvasX,
                differenceInPointerPositionNormalizedToParentCanvasY);
        }

        private void AssociatedObjectMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A release with no drag in progress does nothing.
            if (currentSeriesPoint == null)return;
            var scatterSeries = (ScatterSeries) AssociatedObject.Series[0];
            var viewModel = (CurveEditorViewModel) AssociatedObject.DataContext;
            // Set the dataPoint that is used to update the underlying table to reflect the changes in
            // the chart
            var newDataPoint = SetDataPointCoordinates(scatterSeries, GetCrossHairPoint(e));
            // The new item holds axis values in display units for the active table and is not yet
            // in the collection.
            var newCurveTypeTableItemViewModel = new CurveTypeTableItemViewModel(viewModel.ActiveCurveTypeTable) { IndependentValue = newDataPoint.X, DependentValue = newDataPoint.Y };
            // The marker's DataContext is the chart's wrapper, whose Item is the bound row view
            // model.
            var oldCurveTypeTableItemViewModel = ((DataContext)currentSeriesPoint.DataContext).Item as CurveTypeTableItemViewModel;
            SetNewDataPointCoordinates(oldCurveTypeTableItemViewModel, newCurveTypeTableItemViewModel);
            // Clearing ends the drag, so later moves no longer translate this Path.
            currentSeriesPoint = null;

        }

        private void SetNewDataPointCoordinates(
            CurveTypeTableItemViewModel oldDataPoint, CurveTypeTableItemViewModel newDataPoint)
        {
            // The plot area is taken as the first child of the series' root canvas, and its
            // children are treated as markers whose Paths are compared with the dragged one.
            var plotArea =(Canvas) AssociatedObject.Series[0].RootCanvas.Children[0];
            var numberOfSeriesInChart = plotArea.Children.Count;
            // Reads the chart's own crosshair point, not the normalized pointer position computed
            // in the release handler.
            var normalizedPoint = AssociatedObject.CrosshairPoint;
            //If no internal PROPERTY is defined at these coordinates, normalized point is not a valid number
            if (!NormalizedPointIsValidNumber(normalizedPoint))
            {
                AssociatedObject.CrosshairPoint = new Point(0d, 0d);
                normalizedPoint =
                    AssociatedObject.CrosshairPoint; //restore the chart to 0,0 in order to avoid Null Exception
                //restore the datastructure: undo the change done if normalized point is not valid
                newDataPoint.IndependentValue = oldDataPoint.IndependentValue;
                newDataPoint.DependentValue = oldDataPoint.DependentValue;
            }

            // If no marker's Path matches, neither the collection nor the server is updated.
            for (int ind = 0; ind < numberOfSeriesInChart; ind++)
            {
                var path =
                    (Path) Infragistics.Windows.Utilities.GetDescendantFromType(
                        plotArea.Children[ind] as Marker, typeof(Path), true);

                if (path.Equals(currentSeriesPoint))
                {
                    UpdateCurveTypeTableItems(oldDataPoint, newDataPoint);
                    // The marker's transform is set from the normalized crosshair, using X and 1 −
                    // Y as the offsets.
                    var translateTransformAmount = normalizedPoint.X;
                    var difference = 1 - normalizedPoint.Y;
                    path.RenderTransform = new TranslateTransform(translateTransformAmount, difference);
                    break;
                }
            }
        }

        private static bool NormalizedPointIsValidNumber(Point normalizedPoint)
        {
            return !Double.IsNaN(normalizedPoint.X) && !Double.IsNaN(normalizedPoint.Y);
        }

        private void AssociatedObjectMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Without Ctrl held alone, the press is left to the drag logic.
            if (Keyboard.Modifiers != ModifierKeys.Control) return;
            // The series' own press handler runs first as the event bubbles up to the chart, so
            // clearing here stops a Ctrl+click on a marker from also starting a drag.
            currentSeriesPoint = null;
            // Only allow the user to add or remove user defined points
            var viewModel = (CurveEditorViewModel) AssociatedObject.DataContext;
            if (!viewModel.IsDefinedCurveMode) return;
            var scatterSeriesItemSource = (ObservableCollection<CurveTypeTableItemViewModel>)AssociatedObject.Series[0].ItemsSource;
            //remove data point
            if (e.OriginalSource is Path path)
            {
                // Presses on a Path whose DataContext is not the chart's wrapper are ignored.
                if (!(path.DataContext is DataContext dataContext)) return;
                var deletePoint = dataContext.Item as CurveTypeTableItemViewModel;
                // The row removed is the point's position in the series' items source, taken as
                // the table row index.
                var deleteIndex = new[] { scatterSeriesItemSource.IndexOf(deletePoint) };
                viewModel.ActiveCurveTypeTable.RemoveCurveTableRowsFromCurveTableInServer(deleteIndex);
            }
            //add data point
            else
            {
                AddOrInsertNewPointToChartWithCtrlClick(e);
            }
        }

        private void AddOrInsertNewPointToChartWithCtrlClick(MouseEventArgs e)
        {
            var scatterSeries = (ScatterSeries)AssociatedObject.Series[0];
            var itemsSource = (ObservableCollection<CurveTypeTableItemViewModel>)scatterSeries.ItemsSource;
            var viewModel = (CurveEditorViewModel) AssociatedObject.DataContext;
            // The click is mapped to axis values through the same normalization and scaling used
            // on a drag release.
            var newDataPoint = SetDataPointCoordinates(scatterSeries, GetCrossHairPoint(e));
            if (Double.IsNaN(newDataPoint.X)) return;
            // −1 means an existing point already has this independent value within 1e-10, and then
            // nothing is added.
            var insertionPointIndex = GetInsertionPointIndex(newDataPoint);

            // Conversion happens after the insertion index is found, because that index is
            // compared against the display-unit values in the collection.
            var tupleInInternalUnits = ConvertCoordinatesToInternalUnits(new Tuple<double, double>(newDataPoint.X, newDataPoint.Y), viewModel);
            //The index corresponds with a new row to add to the end of the table
            if (insertionPointIndex==itemsSource.Count)
            {
                viewModel.ActiveCurveTypeTable.AddNewCurveTableRowToCurveTableInServer(tupleInInternalUnits.Item1, tupleInInternalUnits.Item2);
            }
            //The index corresponds with a new row to insert
            else if (insertionPointIndex!=-1)
            {
                viewModel.ActiveCurveTypeTable.InsertCurveTableRowIntoCurveTableInServer(insertionPointIndex, tupleInInternalUnits.Item1, tupleInInternalUnits.Item2);
            }
        }

        /// <summary>
        /// Normalizes the pointer against the first axis's root canvas, where (0,0) is its top-left
        /// and (1,1) its bottom-right. A pointer at (200,150) on a 400×300 canvas gives (0.5,0.5);
        /// positions outside the canvas fall outside 0 to 1.
        /// </summary>
        private Point GetCrossHairPoint(MouseEventArgs e)
        {
            var gridCanvas = AssociatedObject.Axes[0].RootCanvas;
            var normalizedX=e.GetPosition(gridCanvas).X/gridCanvas.ActualWidth;
            var normalizedY = e.GetPosition(gridCanvas).Y/gridCanvas.ActualHeight;
            var normalizedPoint = new Point(normalizedX, normalizedY);
            return normalizedPoint;
        }

        /// <summary>
        /// Maps a normalized point linearly onto the current axis ranges, flipping Y because screen
        /// Y grows downward. With X from 0 to 100, Y from 0 to 50 and the point (0.25, 0.2), the
        /// result is X = 25 and Y = 0.8 × 50 = 40.
        /// </summary>
        private static Point SetDataPointCoordinates(ScatterSeries scatterSeries, Point crossHairPoint)
        {
            //This function is modeled after:https://static.infragistics.com/xplatform/help.html?page=UsingDataChartWithoutBinding.html

            //Normalize the point at which the ctrl+click occurred to x and y axis
            var normalizedPoint = crossHairPoint;

            var minimumTableXValue = scatterSeries.XAxis.ActualMinimumValue;
            var maximumTableXValue = scatterSeries.XAxis.ActualMaximumValue;
            var minimumTableYValue = scatterSeries.YAxis.ActualMinimumValue;
            var maximumTableYValue = scatterSeries.YAxis.ActualMaximumValue;

            //Chart XY coordinates is the coordinates as they are represented graphically in the chart
            var chartDataPointX = (normalizedPoint.X * (maximumTableXValue - minimumTableXValue) + minimumTableXValue);
            var chartDataPointY = (1 - normalizedPoint.Y) * (maximumTableYValue - minimumTableYValue) +
                                  minimumTableYValue;
            var newDataPoint = new Point(chartDataPointX, chartDataPointY);
            return newDataPoint;
        }

        /// <summary>
        /// The collection is first sorted so the old point's index can be found. The new item is
        /// then appended, and removing at that index drops the old item, since appending does not
        /// shift earlier indices. A second sort places the new values in order, and every row is
        /// sent to the server converted to internal units.
        /// </summary>
        private void UpdateCurveTypeTableItems(CurveTypeTableItemViewModel oldDataPoint, CurveTypeTableItemViewModel newDataPoint)
        {
            var curveTypeTableItemViewModels =
                (ObservableCollection<CurveTypeTableItemViewModel>)AssociatedObject.Series[0].ItemsSource;
            var viewModel = (CurveEditorViewModel) AssociatedObject.DataContext;

            var movedPointIndex = SortDataSourceAndReturnIndexOfMovedPoint(curveTypeTableItemViewModels,
                oldDataPoint.IndependentValue, oldDataPoint.DependentValue);

            curveTypeTableItemViewModels.Add(newDataPoint);
            curveTypeTableItemViewModels.RemoveAt(movedPointIndex);
            
            var buildUpList = SortDataSourceAndReturnIndexOfMovedPoint(curveTypeTableItemViewModels,
                newDataPoint.IndependentValue, newDataPoint.DependentValue);
            viewModel.ActiveCurveTypeTable.UpdateCurveTableRowsOnServer(curveTypeTableItemViewModels.Select(a=> ConvertCoordinatesToInternalUnits(new Tuple<double, double>(a.IndependentValue, a.DependentValue), viewModel)), false);
        }

        private static Tuple<double,double> ConvertCoordinatesToInternalUnits(Tuple<double, double> tableDataPoint, CurveEditorViewModel viewModel)
        {
            // Both coordinates always go through the view model's conversion with the selected
            // display units, false for the independent value and true for the dependent one;
            // unlike the table paste path, there is no check for matching units here.
            var chartDataPointXUnits = viewModel.SelectedIndependentVariableDisplayUnits;
            var changeTableCellValueToInternalUnits1 = viewModel.ChangeTableCellValueToInternalUnits(chartDataPointXUnits, tableDataPoint.Item1, false);
            var chartDataPointYUnits = viewModel.SelectedDependentVariableDisplayUnits;
            var changeTableCellValueToInternalUnits2 = viewModel.ChangeTableCellValueToInternalUnits(chartDataPointYUnits, tableDataPoint.Item2, true);
            return new Tuple<double, double>(changeTableCellValueToInternalUnits1, changeTableCellValueToInternalUnits2);
        }

        /// <summary>
        /// Iterates through the whole internal collection and updates the display to reflect the changes
        /// </summary>
        private static int SortDataSourceAndReturnIndexOfMovedPoint(IReadOnlyList<CurveTypeTableItemViewModel> curveTypeTableItemViewModels, double independentValue, double dependentValue)
        {
            // Sorts by writing values, not by reordering objects: the values ordered by
            // independent value are written back position by position, so the collection keeps its
            // item objects while their values move.
            var tupleList = CurveEditorViewModel.CreateTuplesListFromActiveCurveTypeTableItems(curveTypeTableItemViewModels.OrderBy((item) => item.IndependentValue));

            //return the movedPointIndex to the caller.
            var oldLocation = new Tuple<double, double>(independentValue, dependentValue);
            // Tuple compares by value, so this finds the first entry with exactly these two
            // doubles, or −1 when none matches.
            var movedPointIndex = tupleList.IndexOf(oldLocation);

            var i = -1;
            foreach (var item in tupleList)
            {
                i++;
                curveTypeTableItemViewModels[i].IndependentValue = item.Item1;
                curveTypeTableItemViewModels[i].DependentValue = item.Item2;
            }

            return movedPointIndex;
        }

        /// <summary>
        /// Counts the sorted independent values below the new X. With values 1, 3 and 5: X = 4
        /// gives 2 (insert before 5), X = 6 gives 3, which equals the count and so means append,
        /// and X = 3 gives −1.
        /// </summary>
        private int GetInsertionPointIndex(Point newPosition)
        {
            var position = 0;
            var scatterIndependentValues =
                from item in (ObservableCollection<CurveTypeTableItemViewModel>) AssociatedObject.Series[0]
                    .ItemsSource
                orderby item.IndependentValue
                select item.IndependentValue;

            foreach (var dependentValue in scatterIndependentValues)
            {
                if (dependentValue < newPosition.X)
                {
                    position += 1;
                    continue;
                }

                //If the values differ, the new point is inserted at this position.
                var doubleValuesAreWithinEpsilonTolerance = HasDoubleValueChanged(dependentValue, newPosition.X);
                if (doubleValuesAreWithinEpsilonTolerance) break;
                //The point coincides with an existing point, so do not insert it.
                position = -1;
                break;
            }
            return position;
        }

        private static bool HasDoubleValueChanged(double oldDoubleValue, double newDoubleValue)
        {
            // True when the values differ by more than 1e-10, so values within that tolerance
            // count as unchanged.
            return Math.Abs(oldDoubleValue - newDoubleValue) > 0.0000000001;
        }
    }
}
