/*
 * Turns a thermodynamic diagram's curve results into chart data, with one PlotData for each
 * configuration from diagram.GetPlotGeneratorConfiguration. Each PlotData holds the axis titles
 * and units, the series built from every curve result, and the diagram's single-point definitions.
 * For each result, the x and y properties are found by name or by attribute key, their point
 * arrays go through UomConverter with the diagram's display and internal units, and a line series
 * is yielded, followed by one-point series for the "SinglePoint." attributes. When a configuration
 * has a second x property, a second line with "Title1."/"Title2." metadata titles is added.
 * Operating-point and fluid-starting-value indexes are kept out of both the lines and the
 * one-point series, while an azeotrope index is kept out of the line only. Dispose does nothing.
 */
using SimCentral.Server.Shared;
using SimCentral.Server.Shared.Plot2D;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;

namespace SimCentral.Server.SimulationBuilding.Engineering.ThermoDiagrams.Plot2D
{
    /// <summary>
    /// This class generates the required data for the Plot.
    /// </summary>
    class ThermoDiagram2DPlotDataGenerator : IDisposable
    {
        /// <summary>
        /// The thermodynamic diagram.
        /// </summary>
        readonly IInternalPlot2DThermoDiagramBase diagram;

        /// <summary>
        /// Initializes a new instance of the <see cref="ThermoDiagram2DPlotDataGenerator" /> class.
        /// </summary>
        /// <param name="diagram">The diagram.</param>
        public ThermoDiagram2DPlotDataGenerator(IInternalPlot2DThermoDiagramBase diagram)
        {
            this.diagram = diagram;
        }

        /// <summary>
        /// Gets the display uom.
        /// </summary>
        /// <param name="results">The results.</param>
        /// <param name="property">The property.</param>
        /// <returns>uom to use</returns>
        private string GetDisplayUom(IReadOnlyList<SolutionEngine.SolutionEngine.ICurveResult> results, string property)
        {
            // The first property item, across all results, whose Name or attribute key equals
            // property decides the unit. It must carry a "VarType" attribute, or the indexer
            // throws. When no result has the property, for example when results is empty, an empty
            // string is returned.
            foreach (var curveResult in results)
            {
                foreach (var propertyItem in curveResult.PropertyItems)
                {
                    if (propertyItem.Name == property || propertyItem.Attributes.ContainsKey(property))
                    {
                        var varType = propertyItem.Attributes["VarType"];

                        return diagram.GetDisplayUnits(varType);
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Generates the plot data.
        /// </summary>
        /// <returns>plot series</returns>
        public IPlotData[] GeneratePlotData()
        {
            // The output array is the same length and in the same order as the configurations.
            var requiredPlots = diagram.GetPlotGeneratorConfiguration();

            var plotData = new IPlotData[requiredPlots.Length];
            for (var i = 0; i < requiredPlots.Length; i++)
            {
                plotData[i] = GeneratePlotData(requiredPlots[i]);
            }

            return plotData;
        }

        /// <summary>
        /// Generates the plot data.
        /// </summary>
        /// <param name="series">The series that should be generated.</param>
        /// <param name="result">The result.</param>
        /// <returns>diagram definitions</returns>
        private IEnumerable<PlotSeries> GeneratePlotData(
            GeneratePlotConfiguration series,
            SolutionEngine.SolutionEngine.ICurveResult result)
        {
            // Any value under "SkipFromPlot" drops the whole result. Null metadata counts as not
            // skipped.
            if (result.Metadata == null || !result.Metadata.ContainsKey("SkipFromPlot"))
            {
                var xIndex = IndexOf(result, series.XProperty);
                var yIndex = IndexOf(result, series.YProperty);

                // If either primary property is missing, the result adds nothing, even when the
                // second properties exist.
                if (xIndex != -1 && yIndex != -1)
                {
                    // Yield order in this case: first line, second line, one-point series at the
                    // primary indexes, then one-point series at the second indexes.
                    if (series.XProperty2 != null)
                    {
                        foreach (var item in FillPlotData(series, result, xIndex, yIndex, 1))
                        {
                            yield return item;
                        }

                        var xIndexTemp = xIndex;
                        var yIndexTemp = yIndex;
                        xIndex = IndexOf(result, series.XProperty2);
                        // With no YProperty2, the second line pairs XProperty2 with the primary y
                        // index.
                        if (series.YProperty2 != null)
                        {
                            yIndex = IndexOf(result, series.YProperty2);
                        }

                        if (xIndex != -1 && yIndex != -1)
                        {
                            foreach (var item in FillPlotData(series, result, xIndex, yIndex, 2))
                            {
                                yield return item;
                            }

                            foreach (var item in FillSinglePointPlotData(series, result, xIndexTemp, yIndexTemp))
                            {
                                yield return item;
                            }

                            foreach (var item in FillSinglePointPlotData(series, result, xIndex, yIndex))
                            {
                                yield return item;
                            }
                        }
                        else
                        {
                            // When the second x or y cannot be found, only the first line and its
                            // one-point series are produced.
                            foreach (var item in FillSinglePointPlotData(series, result, xIndexTemp, yIndexTemp))
                            {
                                yield return item;
                            }
                        }
                    }
                    else
                    {
                        // The default indexValue of -1 leaves the title prefix as plain "Title".
                        foreach (var item in FillPlotData(series, result, xIndex, yIndex))
                        {
                            yield return item;
                        }

                        foreach (var item in FillSinglePointPlotData(series, result, xIndex, yIndex))
                        {
                            yield return item;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills the plot data.
        /// </summary>
        /// <param name="series">The series that should be generated.</param>
        /// <param name="result">The result.</param>
        /// <param name="xIndex">Index of the x.</param>
        /// <param name="yIndex">Index of the y.</param>
        /// <param name="indexValue">The index of the title to use, or -1 for none.</param>
        /// <returns>plot series.</returns>
        private IEnumerable<PlotSeries> FillPlotData(
            GeneratePlotConfiguration series,
            SolutionEngine.SolutionEngine.ICurveResult result,
            int xIndex,
            int yIndex,
            int indexValue = -1)
        {
            var xProperty = GetTheDataPointArray(result, xIndex);
            var yProperty = GetTheDataPointArray(result, yIndex);

            var fallbackSeriesName = GetSeriesName(series, result);

            var prefix = "Title";
            // Example: with indexValue 2 and PlotTitle "P", the metadata key looked up is
            // "Title2.P".
            if (indexValue != -1)
            {
                prefix += indexValue.ToString() + ".";
            }

            // Metadata may be null here, as the caller's SkipFromPlot test allows.
            if (result.Metadata != null && result.Metadata.TryGetValue(prefix + series.PlotTitle, out var title))
            {
                fallbackSeriesName = title;
            }

            // Indexes run over the x array and the same positions are read from y, so y must have
            // at least as many points as x.
            var range = Enumerable.Range(0, xProperty.Length);
            // Single-point indexes are read here only from the first property item. The azeotrope
            // point is still emitted by FillSinglePointPlotData as its own one-point series.
            if (result.PropertyItems[0].Attributes.TryGetValue("SinglePoint.Azeotrope", out var azeotropeIndexStr))
            {
                var azeotropeIndex = int.Parse(azeotropeIndexStr, CultureInfo.InvariantCulture);
                range = range.Where(a => a != azeotropeIndex);
            }
            // Fluid Starting Value wins. Example: with Fluid Starting Value=4 and Operating
            // Point=7, index 4 is dropped from the line but 7 stays, while FillSinglePointPlotData
            // skips both 4 and 7.
            if (result.PropertyItems[0].Attributes.TryGetValue("SinglePoint.Fluid Starting Value", out var operatingIndexStr))
            {
                var operatingIndex = int.Parse(operatingIndexStr, CultureInfo.InvariantCulture);
                range = range.Where(a => a != operatingIndex);
            }
            else if (result.PropertyItems[0].Attributes.TryGetValue("SinglePoint.Operating Point", out var operatingIndexStr2))
            {
                var operatingIndex = int.Parse(operatingIndexStr2, CultureInfo.InvariantCulture);
                range = range.Where(a => a != operatingIndex);
            }

            // Only NaN y values are dropped; NaN x values pass through. The Where filters are
            // deferred and run once, when ToArray is called below.
            range = range.Where(point => !double.IsNaN(yProperty[point]));

            // Coordinates are rounded to six decimals, for example 101.32500049 becomes 101.325.
            // The whole curve is yielded as one series.
            yield return new PlotSeries { Points = range.Select(index => new PlotPoint { X = Math.Round(xProperty[index], 6), Y = Math.Round(yProperty[index], 6) }).ToArray(), SeriesName = fallbackSeriesName };
        }

        /// <summary>
        /// Fills the plot data.
        /// </summary>
        /// <param name="series">The series that should be generated.</param>
        /// <param name="result">The result.</param>
        /// <param name="xIndex">Index of the x.</param>
        /// <param name="yIndex">Index of the y.</param>
        /// <returns>
        /// plot series.
        /// </returns>
        private IEnumerable<PlotSeries> FillSinglePointPlotData(
            GeneratePlotConfiguration series,
            SolutionEngine.SolutionEngine.ICurveResult result,
            int xIndex,
            int yIndex)
        {
            var xProperty = GetTheDataPointArray(result, xIndex);
            var yProperty = GetTheDataPointArray(result, yIndex);

            // Yields one single-point series per "SinglePoint." attribute found on any property
            // item, named from that attribute's key.
            foreach (var (name, index) in GetSinglePointSeries(result))
            {
                // && binds tighter than ||, so the point counts as an operating point if it
                // matches either Operating Point or Fluid Starting Value. Both are compared as
                // invariant integer strings, and only the first property item is checked.
                var thisPointIsOperatingPoint =
                        result.PropertyItems[0].Attributes.TryGetValue("SinglePoint.Operating Point", out var operatingIndexStr) &&
                        operatingIndexStr == index.ToString(CultureInfo.InvariantCulture)
                        ||
                        result.PropertyItems[0].Attributes.TryGetValue("SinglePoint.Fluid Starting Value", out var operatingIndexStr2) &&
                        operatingIndexStr2 == index.ToString(CultureInfo.InvariantCulture);

                // A NaN y or an operating-point index yields nothing for that attribute.
                if (!double.IsNaN(yProperty[index]) && !thisPointIsOperatingPoint)
                {
                    yield return new PlotSeries { Points = new[] { new PlotPoint { X = Math.Round(xProperty[index], 6), Y = Math.Round(yProperty[index], 6) } }, SeriesName = name };
                }
            }
        }

        /// <summary>
        /// Gets the name of the series.
        /// </summary>
        /// <param name="series">The series that should be generated.</param>
        /// <param name="result">The result.</param>
        /// <returns>series name.</returns>
        private static string GetSeriesName(
            GeneratePlotConfiguration series,
            SolutionEngine.SolutionEngine.ICurveResult result)
        {
            // DefaultTitle is used unless metadata has a "Title.<PlotTitle>" entry, which replaces
            // it.
            var fallbackSeriesName = result.DefaultTitle;
            if (result.Metadata != null && result.Metadata.TryGetValue("Title." + series.PlotTitle, out var title))
            {
                fallbackSeriesName = title;
            }

            return fallbackSeriesName;
        }

        /// <summary>
        /// Gets the single point series.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <returns>
        /// series name, and index.
        /// </returns>
        [SuppressMessage("ReSharper", "IteratorNeverReturns", Justification = "Used in foreach loop")]
        private static IEnumerable<(string name, int index)> GetSinglePointSeries(
            SolutionEngine.SolutionEngine.ICurveResult result)
        {
            // Enumeration is lazy, so int.Parse runs as the caller iterates. A value that is not
            // an integer throws FormatException at that point, partway through yielding series.
            foreach (var singlePoint in result.PropertyItems.SelectMany(
                a => a.Attributes.Where(
                    attribute => attribute.Key.StartsWith(
                        "SinglePoint.", StringComparison.Ordinal))))
            {
                yield return (
                    InternalThermoDiagramBase.ExtractNameOfSinglePoint(singlePoint.Key),
                    int.Parse(singlePoint.Value, CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Indexes the of.
        /// </summary>
        /// <param name="result">The calculation result.</param>
        /// <param name="property">The property to find its index.</param>
        /// <returns>The index of the array</returns>
        private static int IndexOf(SolutionEngine.SolutionEngine.ICurveResult result, string property)
        {
            for (var i = 0; i < result.PropertyItems.Count; i++)
            {
                // The first item whose Name or any attribute key equals property wins. The result
                // is -1 when none matches.
                if (result.PropertyItems[i].Name == property ||
                    result.PropertyItems[i].Attributes.ContainsKey(property))
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Generates the plot data.
        /// </summary>
        /// <param name="currentConfiguration">The current configuration.</param>
        /// <returns>PlotData.</returns>
        private PlotData GeneratePlotData(GeneratePlotConfiguration currentConfiguration)
        {
            // The same diagram.Results feed both the axis units and the series.
            var saturationLineResults = diagram.Results;
            return new PlotData
            {
                Configuration = new PlotConfiguration
                {
                    ChartTitle = currentConfiguration.PlotTitle,
                    XAxisTitle = currentConfiguration.XAxisTitle,
                    XAxisUOM = GetDisplayUom(saturationLineResults, currentConfiguration.XProperty),
                    YAxisTitle = currentConfiguration.YAxisTitle,
                    YAxisUOM = GetDisplayUom(saturationLineResults, currentConfiguration.YProperty),
                },
                Series = saturationLineResults
                        .SelectMany(a => this.GeneratePlotData(currentConfiguration, a))
                        .ToArray(),
                SinglePointsCollection = diagram.SinglePointsDefinitions.ToArray(),
            };
        }

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <param name="i">The i.</param>
        /// <returns>points count</returns>
        private double[] GetTheDataPointArray(SolutionEngine.SolutionEngine.ICurveResult result, int i)
        {
            // Every caller has already checked both indexes against -1. The assertion runs only in
            // debug builds.
            Debug.Assert(i != -1, "(i != -1)");

            // PropertiesData and PropertyItems share index i, so they must stay aligned. Item i
            // needs a "VarType" attribute, which is read three times below.
            var convertedArray = new double[result.PropertiesData[i].Points.Count];

            var uomDisplay = diagram.GetDisplayUnits(result.PropertyItems[i].Attributes["VarType"]);
            var uomInternal = diagram.GetInternalUnits(result.PropertyItems[i].Attributes["VarType"]);

            var index = 0;
            foreach (var sourceValue in result.PropertiesData[i].Points)
            {
                var convertedValue = sourceValue;
                // Conversion happens only when both the display and internal units are known;
                // otherwise the raw value is kept. UomConverter.Convert is passed the display unit
                // first, then the internal unit.
                if (uomDisplay != null && uomInternal != null)
                {
                    convertedValue = UomConverter.Convert(uomDisplay, uomInternal, convertedValue, result.PropertyItems[i].Attributes["VarType"]);
                }

                convertedArray[index++] = convertedValue;
            }

            return convertedArray;
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
