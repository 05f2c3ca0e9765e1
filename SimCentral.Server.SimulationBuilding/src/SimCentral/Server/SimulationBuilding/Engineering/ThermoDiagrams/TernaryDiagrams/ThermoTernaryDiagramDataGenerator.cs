/*
 * Turns a ternary diagram's curve results into a single plot-data object for a ternary chart.
 * GeneratePlotData first builds the chart configuration: three composition axes from 0 to 1, a
 * temperature value axis and the diagram's single-point definitions. It then dispatches each
 * result on its calculation-option metadata. Azeotrope results become one-point series, LLE
 * tie-line results become marker, segment and contour series, and residual-curve results are
 * skipped. The series are gathered lazily and materialized once. Dispose does nothing; the class
 * only keeps a reference to its diagram.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.ThermoDiagrams.TernaryDiagrams
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    using SimCentral.Server.Shared;
    using SimCentral.Server.Shared.Plot2D;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using SimCentral.Server.SimulationBuilding.Interfaces.TernaryDiagram;

    using SolutionEngine.SolutionEngine;
    using PlotSeries = SimCentral.Server.SimulationBuilding.Interfaces.TernaryDiagram.PlotSeries;
    using PlotPoint = SimCentral.Server.SimulationBuilding.Interfaces.TernaryDiagram.PlotPoint;
    using PlotData = SimCentral.Server.SimulationBuilding.Interfaces.TernaryDiagram.PlotData;
    using PlotConfiguration = SimCentral.Server.SimulationBuilding.Interfaces.TernaryDiagram.PlotConfiguration;

    internal class ThermoTernaryDiagramDataGenerator : IDisposable
    {
        public const string BinaryAzeotropeColor = "#DC7300";

        public const string BinaryAzeotropeName = "Binary Azeotrope";

        public const string TernaryAzeotropeColor = "#32B4CD";

        public const string TernaryAzeotropeName = "Ternary Azeotrope";

        /// <summary>
        /// Tie-line end markers, the tie-line segments and the closing contour all use this same
        /// blue.
        /// </summary>
        public const string TieLinePoints = "#1A76D9";

        public const string TieLineContour = "#1A76D9";

        public const string TieLineName = "Tie Line";

        /// <summary>
        /// Indexed 0, 1 and 2 for the X, Y and Z composition axes in GetConfiguration, so the list
        /// must keep at least three entries.
        /// </summary>
        private static readonly IReadOnlyList<string> AxisColors = new[] { "#D28CD2", "#78A1FC", "#44C390" };

        private readonly IInternalTernaryDiagramBase diagram;

        public ThermoTernaryDiagramDataGenerator(IInternalTernaryDiagramBase diagram)
        {
            this.diagram = diagram;
        }

        public IPlotData[] GeneratePlotData()
        {
            var configuration = this.GetConfiguration();

            // Each result's series are appended with Concat and nothing runs yet; the azeotrope
            // and tie-line iterators execute only at ToArray below.
            IEnumerable<PlotSeries> plotSeries = Enumerable.Empty<PlotSeries>();
            foreach (var singlePointData in this.diagram.Results)
            {
                // Results without this metadata key, or with a value not matched below, add no
                // series.
                if (singlePointData.Metadata.TryGetValue("TernaryDiagramCalculationOptions", out var solutionEngineCalculationType))
                {
                    switch (solutionEngineCalculationType)
                    {
                        // Residual-curve results are recognised but produce no series in this
                        // generator.
                        case "ResidualCurves":
                            continue;
                        case "Azeotropes":
                            plotSeries = plotSeries.Concat(this.CreateAzeotropeSeries(singlePointData));
                            continue;
                        case "LLETielines":
                            plotSeries = plotSeries.Concat(this.CreateLLETielines(singlePointData));
                            continue;
                    }
                }
            }

            // Materializing here runs the deferred iterators, so any failure from a short property
            // series or a bad index surfaces at this line, not inside the loop.
            configuration.Series = plotSeries.ToArray();

            // The result always holds exactly one element, because every series shares the same
            // ternary chart configuration.
            return new IPlotData[] { configuration };
        }

        private PlotData GetConfiguration()
        {
            // The temperature axis gets 0 as its lower bound and NaN instead of a fixed number as
            // its upper bound.
            var valueAxis = new AxisConfiguration
            {
                Name = "Temperature",
                Unit = this.diagram.TemperatureUom,
                Min = 0,
                Max = double.NaN,
            };

            // Any basis other than Mole labels the axes as mass fractions.
            var compositionType = "Mass Fraction";
            if (this.diagram.CompositionBasis == Basis.Mole)
            {
                compositionType = "Mole Fraction";
            }

            return new PlotData
            {
                Configuration = new PlotConfiguration
                {
                    ChartTitle = this.diagram.Title,
                    ChartType = "Ternary",
                    XAxis = new AxisConfiguration { Name = this.diagram.FirstComponentStr, Unit = compositionType, Min = 0, Max = 1, Color = AxisColors[0] },
                    YAxis = new AxisConfiguration { Name = this.diagram.SecondComponentStr, Unit = compositionType, Min = 0, Max = 1, Color = AxisColors[1] },
                    ZAxis = new AxisConfiguration { Name = this.diagram.ThirdComponentStr, Unit = compositionType, Min = 0, Max = 1, Color = AxisColors[2] },
                    Value = valueAxis,
                },
                SinglePointsCollection = this.diagram.SinglePointsDefinitions.ToArray(),
            };
        }

        /// <summary>
        /// Each azeotrope becomes its own one-point series. Property series 0 supplies the value,
        /// and series 2, 3 and 4 give the X, Y and Z fractions; series 1 is not read.
        /// </summary>
        private IEnumerable<PlotSeries> CreateAzeotropeSeries(ICurveResult singlePointData)
        {
            const int valueIndex = 0;

            // The point count comes from the first property series, so series 2 to 4 must be at
            // least that long.
            int numberOfPoints = singlePointData.PropertiesData[0].Points.Count;

            // Data from SolutionEngine is not expressed in the internal Uom system so we need to convert it back to our units.
            var ternaryPoint = -1;
            // When present, this attribute gives the index of the single ternary azeotrope and is
            // parsed with the invariant culture. Without it the index stays -1 and matches no
            // point. Example: with 4 points and the attribute "2", points 0, 1 and 3 are binary
            // and point 2 is ternary.
            if (singlePointData.PropertyItems[0].Attributes.TryGetValue("SinglePoint.Ternary Azeotrope", out var ternaryAzeotropePointIndexString))
            {
                ternaryPoint = int.Parse(ternaryAzeotropePointIndexString, CultureInfo.InvariantCulture);
            }

            for (int i = 0; i < numberOfPoints; ++i)
            {
                string name, color;

                if (i == ternaryPoint)
                {
                    name = TernaryAzeotropeName;
                    color = TernaryAzeotropeColor;
                }
                else
                {
                    name = BinaryAzeotropeName;
                    color = BinaryAzeotropeColor;
                }

                // Despite its name, x becomes the point's Value, not its X coordinate, which comes
                // from series 2.
                double x = GetConvertedTemperatureValue(singlePointData, valueIndex, i);

                yield return new PlotSeries
                {
                    SeriesName = name,
                    Color = color,
                    Marker = MarkerType.None,
                    Points = new[]
                                 {
                                     new PlotPoint
                                     {
                                         Value = x,
                                         X = singlePointData.PropertiesData[2].Points[i],
                                         Y = singlePointData.PropertiesData[3].Points[i],
                                         Z = singlePointData.PropertiesData[4].Points[i],
                                     },
                                 },
                };

            }
        }

        /// <summary>
        /// Looks up display and internal units by the VarType attribute of the first property item,
        /// and converts the raw value from display to internal units only when both lookups are
        /// non-null. Otherwise the raw value is returned unchanged. The lookups are repeated for
        /// every point.
        /// </summary>
        private double GetConvertedTemperatureValue(ICurveResult singlePointData, int valueIndex, int i)
        {
            var displayUnits = this.diagram.GetDisplayUnits(singlePointData.PropertyItems[0].Attributes["VarType"]);
            var internalUnits = this.diagram.GetInternalUnits(singlePointData.PropertyItems[0].Attributes["VarType"]);
            var value = singlePointData.PropertiesData[valueIndex].Points[i];
            if (displayUnits != null && internalUnits != null)
            {
                value = UomConverter.Convert(displayUnits, internalUnits, value, singlePointData.PropertyItems[0].Attributes["VarType"]);
            }

            return value;
        }

        /// <summary>
        /// For each row i, series 2 to 4 give the start composition and series 5 to 7 the end
        /// composition. Both ends share the converted value from series 0, so the result needs at
        /// least eight property series.
        /// </summary>
        private IEnumerable<PlotSeries> CreateLLETielines(ICurveResult singlePointData)
        {
            const int valueIndex = 0;

            int numberOfPoints = singlePointData.PropertiesData[0].Points.Count;
            // With no points the iterator yields nothing, not even a contour series.
            if (numberOfPoints > 0)
            {
                // Start points of contour line
                var tielineContourStarts = new List<PlotPoint>(numberOfPoints);

                // End points of contour line. These are listed in reverse order so the line can be closed.
                var tielineContourEnds = new List<PlotPoint>(numberOfPoints);

                for (int i = 0; i < numberOfPoints; ++i)
                {
                    double value = this.GetConvertedTemperatureValue(singlePointData, valueIndex, i);

                    var startPoint = new PlotPoint
                    {
                        Value = value,
                        X = singlePointData.PropertiesData[2].Points[i],
                        Y = singlePointData.PropertiesData[3].Points[i],
                        Z = singlePointData.PropertiesData[4].Points[i],
                    };

                    var endPoint = new PlotPoint
                    {
                        Value = value,
                        X = singlePointData.PropertiesData[5].Points[i],
                        Y = singlePointData.PropertiesData[6].Points[i],
                        Z = singlePointData.PropertiesData[7].Points[i],
                    };

                    // Each tie line yields three series in this order: the start marker, the end
                    // marker, then the two-point segment.
                    yield return CreateSinglePointSeries(startPoint);

                    yield return CreateSinglePointSeries(endPoint);

                    yield return CreateTieLineSeries(startPoint, endPoint);

                    // Collected for the single contour series yielded after the loop.
                    tielineContourStarts.Add(startPoint);
                    tielineContourEnds.Add(endPoint);
                }

                // Starts in order followed by ends reversed give one path around the region. With
                // rows A, B and C it runs startA, startB, startC, endC, endB, endA.
                yield return new PlotSeries
                {
                    SeriesName = string.Empty,
                    Color = TieLineContour,
                    Points = tielineContourStarts.Concat(tielineContourEnds.AsEnumerable().Reverse()).ToArray(),
                };
            }
        }

        /// <summary>
        /// Unnamed circle-marker series holding one point, used for each tie-line end.
        /// </summary>
        internal static PlotSeries CreateSinglePointSeries(PlotPoint point)
        {
            return new PlotSeries()
            {
                SeriesName = string.Empty,
                Color = TieLinePoints,
                Marker = MarkerType.Circle,
                Points = new[] { point },
            };
        }

        /// <summary>
        /// Unnamed two-point series drawing the segment between a tie line's ends, in the contour
        /// color.
        /// </summary>
        internal static PlotSeries CreateTieLineSeries(PlotPoint start, PlotPoint end)
        {
            return new PlotSeries()
            {
                SeriesName = string.Empty,
                Color = TieLineContour,
                Marker = MarkerType.Circle,
                Points = new[] { start, end },
            };
        }

        /// <summary>
        /// Holds no resources to release; it lets both diagram base classes wrap the generator in a
        /// using statement.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
