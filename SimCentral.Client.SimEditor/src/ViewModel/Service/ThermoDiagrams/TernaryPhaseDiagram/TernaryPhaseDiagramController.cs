using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixvoto.Utilities.DependencyContainer;
using Newtonsoft.Json.Linq;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.SimEditor.View.TernaryPlot;
using System.Windows.Media;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Media3D;
using System.Windows.Shapes;

namespace SimCentral.Client.SimEditor.ViewModel.Service.ThermoDiagrams.TernaryPhaseDiagram
{
    /// <summary>
    /// This class contains methods to prepare a diagram description and send it to a drawing panel.
    /// </summary>
    [SimCentralFeature("TernaryPhaseDiagramController+3D")]
    public class TernaryPhaseDiagramController
    {
        private readonly IThermoDiagram thermoDiagram;
        private readonly TernaryPlot plot;
        private readonly Grid markerGrid;
        /// <summary>
        /// This member store information about the grid that keep elements that are at the end of plot.
        /// </summary>
        private readonly Grid compositionGrid;
        /// <summary>
        /// This property store collection of data points in 3 dimensions.
        /// </summary>
        public List<Point3D> RawDataForPoints { get; } = new List<Point3D>();
        /// <summary>
        /// The property contains information about cursor data points on the diagram.
        /// </summary>
        public List<TernaryPlot.CursorDisplayData> CursorDisplayDataForPoints { get; } = new List<TernaryPlot.CursorDisplayData>();
        /// <summary>
        /// Indicates whether it is the 3D or 2D chart.
        /// </summary>
        private readonly bool is3D;
        private int currentCursorPosition;
        private readonly IDictionary resourceDictionary;
        #region Public methods
        /// <summary>
        /// This is the constructor that sets the plot and the thermo diagram
        /// </summary>
        /// <param name="control"></param>
        /// <param name="markerGrid"></param>
        /// <param name="compositionGrid"></param>
        /// <param name="ternaryPhaseDiagram"></param>
        /// <param name="experimentalFeatures"></param>
        /// <param name="resources"></param>
        public TernaryPhaseDiagramController(TernaryPlot control, Grid markerGrid, Grid compositionGrid, IThermoDiagram ternaryPhaseDiagram, Ixvoto.Utilities.IExperimentalFeatures experimentalFeatures, IDictionary resources)
        {
            plot = control;
            thermoDiagram = ternaryPhaseDiagram;
            thermoDiagram.PropertyChanged += ThermoDiagramPropertyChanged;
            // The 3D mode is decided once here, so turning the experimental setting on or off only
            // affects controllers created afterwards; a null feature service means 2D.
            is3D = experimentalFeatures != null && experimentalFeatures.IsExperimentalFeatureOn("TernaryPhaseDiagramController+3D");
            plot.IsRotationEnabled = is3D;
            this.compositionGrid = compositionGrid;
            this.markerGrid = markerGrid;
            // The marker legend starts hidden and is only shown once ParseSinglePointsCollection
            // has added at least one marker.
            this.markerGrid.Visibility = Visibility.Collapsed;
            resourceDictionary = resources;
        }
        /// <summary>
        /// This method is called when the PropertyChanged event is raised for the controller
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ThermoDiagramPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "PlotData")
            {
                // Only a change to PlotData redraws the diagram; other property changes on the
                // thermo diagram are ignored.
                UpdateDiagram(thermoDiagram.PlotData);
            }
        }
        /// <summary>
        /// Triggers when the diagram data is updated
        /// </summary>
        /// <param name="thermoDiagramPlotData">ThermoDiagram Data</param>
        private void UpdateDiagram(JArray thermoDiagramPlotData)
        {
            // Only the first element of the array is read; a null or empty array clears the plot
            // instead of redrawing it.
            if (thermoDiagramPlotData != null && thermoDiagramPlotData.Count > 0)
            {
                var dataObj = (JObject)thermoDiagramPlotData[0];
                // Reset is called before the caches are cleared, and its result decides whether
                // the view is refitted after all content is drawn.
                var shouldFit = plot.Reset();
                // The two point lists are cleared together because MoveCursor pairs them by index.
                RawDataForPoints.Clear();
                CursorDisplayDataForPoints.Clear();
                ParseConfiguration(dataObj);
                ParseSinglePointsCollection(dataObj);
                // The triangle is drawn after configuration is parsed, so the default tooltip it
                // produces already uses the new axis labels and basis.
                PlotTrianglePlane();
                ParseDiagramContent(dataObj);
                if (shouldFit)
                    plot.FitToPlot();
            }
            else
                plot.Clear();
        }
        /// <summary>
        /// Plots the triangle plane meshes and vertices and shows the default composition tooltip
        /// </summary>
        private void PlotTrianglePlane()
        {
            //Planes
            plot.PlotTrianglePlaneMeshes(10);

            //Triangle
            plot.PlotTriangleVertices();

            //Composition
            var tooltip = plot.SetDefaultTooltip();
            // The default tooltip repopulates the composition grid, so the composition legend is
            // rebuilt on every redraw.
            SetFormattedTextValue(tooltip);
        }
        /// <summary>
        /// This method is called to set the values of the compositions to be displayed on the grid located at the end of display
        /// </summary>
        /// <param name="tooltip">string containing names and values of the compositions</param>
        private void SetFormattedTextValue(string tooltip)
        {
            compositionGrid.Children.Clear();
            int pos = 0;
            var style = (Style)resourceDictionary["LegendTextStyle"];
            // Each line of the tooltip is expected as "label:value" and gets the colour at the
            // same index in ComponentsColors; a line without a colon, or more lines than colours,
            // throws.
            foreach (var elx in tooltip.Split('\n'))
            {
                var txtBrush = new SolidColorBrush(plot.ComponentsColors[pos]);
                var x = elx.Split(':');
                var lableTxt = new TextBlock { Text = x[0], Foreground= txtBrush, Style = style };
                var valueTxt = new TextBlock { Text = x[1], Foreground = txtBrush, Style = style };
                Grid.SetRow(lableTxt, pos);
                Grid.SetColumn(lableTxt, 0);
                Grid.SetRow(valueTxt, pos);
                Grid.SetColumn(valueTxt, 1);
                compositionGrid.Children.Add(lableTxt);
                compositionGrid.Children.Add(valueTxt);
                pos++;
            }
        }
        /// <summary>
        /// This method sets various configuration parameters
        /// </summary>
        /// <param name="dataObj">JSON object containing configuration information</param>
        private void ParseConfiguration(JObject dataObj)
        {
            // Configuration and its XAxis, YAxis, ZAxis and Value objects are required; a missing
            // one leads to a null dereference below.
            dataObj.TryGetValue("Configuration", StringComparison.Ordinal, out var config);
            var labels = new (string, string)[3];

            var xLabel = config.Value<JObject>("XAxis");
            labels[0].Item1 = GetLabel(xLabel);
            labels[0].Item2 = xLabel.Value<string>("Color");

            var yLabel = config.Value<JObject>("YAxis");
            labels[1].Item1 = GetLabel(yLabel);
            labels[1].Item2 = yLabel.Value<string>("Color");

            var zLabel = config.Value<JObject>("ZAxis");
            labels[2].Item1 = GetLabel(zLabel);
            labels[2].Item2 = zLabel.Value<string>("Color");

            // The basis unit is read from the X axis only, so all three axes are taken to share
            // one unit.
            plot.Basis = xLabel.Value<string>("Unit");
            var calculateAtObject = config.Value<JObject>("Value");
            plot.CalculateAt = calculateAtObject.Value<string>("Name");
            plot.CalculateAtUnits = calculateAtObject.Value<string>("Unit");
            plot.TriangularAxesLabels(labels);
        }
        /// <summary>
        /// This method parses and plots the marker information contained in JSOn
        /// </summary>
        /// <param name="dataObj">JSON object containing marker information</param>
        private void ParseSinglePointsCollection(JObject dataObj)
        {
            // Old legend entries are removed first so a redraw does not duplicate them, even when
            // the new data has no markers.
            markerGrid.Children.Clear();
            markerGrid.Visibility = Visibility.Collapsed;
            dataObj.TryGetValue("SinglePointsCollection", StringComparison.Ordinal, out var markerInformation);
            if (markerInformation == null)
                return;
            
            int pos = 0;
            var style = (Style)resourceDictionary["LegendTextStyle"];
            foreach(var marker in markerInformation)
            {
                var name = marker.Value<string>("Name");
                var markerValue = marker.Value<string>("Marker");
                var color = marker.Value<string>("Color");
                var markerColor = (Color)ColorConverter.ConvertFromString(color);
                var markerType = (MarkerTypes)Enum.Parse(typeof(MarkerTypes), markerValue);
                // A row is added per marker but existing row definitions are not cleared, so rows
                // accumulate over redraws; Auto rows that stay empty take no height.
                var ellipseRow = new RowDefinition{Height = new GridLength(0, GridUnitType.Auto)};
                markerGrid.RowDefinitions.Add(ellipseRow);
                var ellipse = AddEllipse(markerColor, markerType);
                // Legend text always uses this fixed colour, while the ellipse carries the marker
                // colour.
                var textBlock = new TextBlock { Text = name, Foreground = new SolidColorBrush((Color) ColorConverter.ConvertFromString("#78A1FC")), Style = style };
                Grid.SetRow(ellipse, pos);
                Grid.SetColumn(ellipse, 0);
                Grid.SetRow(textBlock, pos);
                Grid.SetColumn(textBlock, 1);
                markerGrid.Children.Add(ellipse);
                markerGrid.Children.Add(textBlock);
                pos++;
            }
            // The legend stays collapsed when the collection is present but empty.
            markerGrid.Visibility = markerGrid.Children.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
        }


        /// <summary>
        /// This method creates a marker type
        /// </summary>
        /// <param name="color">Color of the marker</param>
        /// <param name="markerTypes">Marker type</param>
        /// <returns>Marker</returns>
        private static Ellipse AddEllipse(Color color, MarkerTypes markerTypes)
        {
            // MarkerTypes is treated as flags: any value with Large set gives a 10 unit marker,
            // otherwise 5.
            var size = markerTypes.HasFlag(MarkerTypes.Large) ? 10 : 5;
            var ellipse = new Ellipse
            {
                Width = size,
                Height = size,
                Fill = new SolidColorBrush(color)
            };
            return ellipse;
        }

        /// <summary>
        /// A method to parse the data and set the appropriate series
        /// </summary>
        /// <param name="dataObj">Json object containing the data points</param>
        private void ParseDiagramContent(JObject dataObj)
        {
            dataObj.TryGetValue("Series", StringComparison.Ordinal, out var dataSeries);
            // Series is required; a missing key makes the loop throw.
            foreach (var dataSet in dataSeries)
            {
                ((JObject)dataSet).TryGetValue("Points", StringComparison.Ordinal, out var points);
                var pointColorString = dataSet.Value<string>("Color");
                var pointColor = (Color)ColorConverter.ConvertFromString(pointColorString);
                // A series whose Points is empty is skipped, but its Color is still parsed first,
                // so a bad colour throws even then.
                if (!points.HasValues) continue;
                // One point is drawn as a hoverable marker and needs a Marker field; two or more
                // are drawn as a tie line and are not added to the cursor lookup.
                if (points.Count() == 1)
                {
                    var pointMarker = dataSet.Value<string>("Marker");
                    var markerType = (MarkerTypes)Enum.Parse(typeof(MarkerTypes), pointMarker);
                    CreateSinglePoint((JObject) points[0], pointColor, markerType);
                }
                else
                    CreateLineSeries(points, pointColor);
            }
        }
        /// <summary>
        /// Get the value of a label or axis returns empty if it does not exist
        /// </summary>
        /// <param name="axisObject"> object that represents a single axis</param>
        private static string GetLabel(JToken axisObject)
        {
            // With a Value the label spans two lines, e.g. Name "Water" and Value "25" give
            // "Water\n(25)".
            return string.IsNullOrEmpty(axisObject.Value<string>("Value")) ? axisObject.Value<string>("Name") : axisObject.Value<string>("Name") + "\n" + "(" + axisObject.Value<string>("Value") + ")";
        }
        /// <summary>
        ///To plot single points
        /// </summary>
        /// <param name="point"> points on the plot</param>
        /// <param name="color"> color of the points</param>
        /// <param name="markerTypes"> Marker type  </param>
        private void CreateSinglePoint(JObject point, Color color, MarkerTypes markerTypes)
        {
            var pointInfo = ExtractPointInfo(point);
            var ternaryPoint = Calculate.PointOnTernaryDiagram(pointInfo, color, 1.5);
            plot.SinglePoints.AddSinglePoint(ternaryPoint.Point, color, markerTypes);
            // RawDataForPoints and CursorDisplayDataForPoints must stay the same length and order,
            // since MoveCursor looks up the display data by the index of the hit point.
            RawDataForPoints.Add(ternaryPoint.Point);
            // The cursor data always carries the real Value, even in 2D where the plotted height
            // is forced to zero.
            CursorDisplayDataForPoints.Add(new TernaryPlot.CursorDisplayData(pointInfo.x, pointInfo.y, pointInfo.z, point["Value"].Value<double>()));
        }
        /// <summary>
        ///To put the points on the plot
        /// </summary>
        /// <param name="dataSet"> large block of data points</param>
        /// <param name="pointColor"> color of points</param>
        private void CreateLineSeries(JToken dataSet, Color pointColor)
        {
            plot.TieLinePlot.PlotPoints(dataSet.Select(point =>
            {
                var pointInfo = ExtractPointInfo(point);
                return Calculate.PointOnDiagram(pointInfo);
            }), pointColor, 1d);
        }
        /// <summary>
        /// This method extracts point information from the JSON object
        /// </summary>
        /// <param name="point">The JSON object to be parsed</param>
        /// <returns>The extracted Point information</returns>
        private (double value, double x, double y, double z) ExtractPointInfo(JToken point)
        {
            // In 2D the value component is 0 so every point lies on the flat triangle plane.
            return (is3D ? point["Value"].Value<double>() : 0, point["X"].Value<double>(), point["Y"].Value<double>(), point["Z"].Value<double>());
        }
        /// <summary>
        /// This method unregister the events and frees the resources that it uses
        /// </summary>
        public void Dispose()
        {
            // Unsubscribing releases this controller from the thermo diagram's event; without it
            // the diagram keeps the controller and its grids alive.
            thermoDiagram.PropertyChanged -= ThermoDiagramPropertyChanged;
        }
        /// <summary>
        /// This method is called by the user control when a mouse event is detected over the plot area
        /// </summary>
        public void MoveCursor()
        {
            // The composition grid is reset to the default tooltip first so a previous point's
            // readout does not linger once the cursor leaves it.
            var tooltip = plot.SetDefaultTooltip();
            SetFormattedTextValue(tooltip);
            var cursorPosition = plot.CursorOnElementPosition;
            plot.Cursor = Cursors.Arrow;
            if (cursorPosition == null)
            {
                plot.ClearCursor();
                return;
            }
            currentCursorPosition = 0;
            foreach (var point in RawDataForPoints)
            {
                var deltax = Math.Abs(cursorPosition.Value.X - point.X);
                var deltay = Math.Abs(cursorPosition.Value.Y - point.Y);
                // The hit test is a 4 unit square around each stored point; the first point in
                // list order wins when several overlap.
                if (deltax <= 4 && deltay <= 4)
                {
                    plot.Cursor = Cursors.Pen;
                    var pointTooltip = plot.SetDataPointTooltip(CursorDisplayDataForPoints[currentCursorPosition]);
                    SetFormattedTextValue(pointTooltip);
                    plot.DisplayTernaryCursor(CursorDisplayDataForPoints[currentCursorPosition], RawDataForPoints[currentCursorPosition]);
                    return;
                }
                // The counter advances in step with the foreach so it always indexes the matching
                // cursor data entry.
                currentCursorPosition++;
            }
        }
        #endregion
    }
}
