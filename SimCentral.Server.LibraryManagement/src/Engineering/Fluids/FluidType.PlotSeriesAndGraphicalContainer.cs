using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using Ixvoto.RuleEngine;
using Ixvoto.Utilities;
using Ixvoto.Utilities.DependencyContainer;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.Shared.Plot2D;
using SimCentral.Thermo.External.Interfaces;

namespace SimCentral.Server.LibraryManagement.Engineering.Fluids
{
    /// <summary>
    ///     Provides the data model for a fluid type. This is a container of fluid components which is backed by a thermo object in the solver. 
    /// </summary>
    public partial class FluidType : FluidComponentBase, IFluidType, IGraphicalContainer
    {
        /// <summary>
        /// Shared empty instance, so callers never have to create an empty map.
        /// </summary>
        private static IReadOnlyDictionary < string, Tuple < double?, string > > EmptyCache = new Dictionary < string, Tuple < double?, string > >();

        /// <summary>
        /// Gets the fixed thermo integer mask.
        /// </summary>
        private static readonly string ThermoIntMask = IntVarLock.ToString(CultureInfo.InvariantCulture);

        /// <summary>
        /// Maps displayed column names to the attribute names they stand for.
        /// </summary>
        public static IReadOnlyDictionary < string, string > OverrideAttributes = new Dictionary < string, string >(StringComparer.OrdinalIgnoreCase)
        {
            { "Correlation", "EquNumbers" },
            { "Units", "PropUnitsDesc" },
            { "Coeffs", "NoOfCoeffs" },
            { "Tc", "TC" },
            { "Tmin", "TMin" },
            { "Tmax", "TMax" },
            { "LogType", "LogsDesc" },
            { "c1", "Coeffs[0]" },
            { "c2", "Coeffs[1]" },
            { "c3", "Coeffs[2]" },
            { "c4", "Coeffs[3]" },
            { "c5", "Coeffs[4]" },
            { "c6", "Coeffs[5]" },
            { "c7", "Coeffs[6]" },
            { "c8", "Coeffs[7]" },
            { "c9", "Coeffs[8]" },
            { "c10", "Coeffs[9]" },
            { "Full Name", "FullName" },
            { "CAS No", "CASNo" },
            { "ZaldeLin ID", "ZaldeLinID" }
        };

        string IGraphicalContainer.ErrorHistory
        {
            get
            {
                return base.ErrorHistory;
            }
        }

        void IGraphicalContainer.SetNeedsSolveAnalyzeForTopObject(bool solveRequired, bool analyzeRequired, bool validateFlowsheetEquationsRequired)
        {
            base.SetNeedsSolveAnalyzeForTopObject(solveRequired, analyzeRequired, validateFlowsheetEquationsRequired);
        }

        void IGraphicalContainer.AddErrorMessage(string message)
        {
            base.AddErrorMessage(message);
        }

        bool IGraphicalContainer.StopIntegratingTopObject()
        {
            return base.StopIntegratingTopObject();
        }

        T IGraphicalContainer.GetDescendent < T >(string path)
        {
            return base.GetDescendent < T >(path);
        }

        /// <summary>
        /// Generates the plot series of a temperature dependent property for a single component.
        /// </summary>
        /// <param name="thermoDataInterface">
        /// The thermo data interface.
        /// </param>
        /// <param name="propertyName">
        /// The property name.
        /// </param>
        /// <param name="plotType">
        /// The plot type.
        /// </param>
        /// <param name="displayName">
        /// The display name.
        /// </param>
        /// <param name="count">
        /// The count.
        /// </param>
        /// <param name="series">
        /// The series.
        /// </param>
        /// <param name="singlePointsCollection">
        /// The single points collection.
        /// </param>
        /// <param name="index">
        /// The index.
        /// </param>
        /// <param name="compName">
        /// The component name.
        /// </param>
        private void GenerateSingleComponentSeries(
            IThermoData thermoDataInterface,
            CorrProperty propertyName,
            PlotType plotType,
            ref string displayName,
            ref int count,
            List < PlotSeries > series,
            List < SinglePointDefinition > singlePointsCollection,
            int index,
            string compName)
        {
            // Shifts the component index back by one within the palette length, wrapping to the
            // last colour, so each component gets a repeatable colour.
            var colorIndex = (index + 1) % colorPaletteList.Length;
            colorIndex = colorIndex > 0 ? colorIndex - 1 : colorPaletteList.Length - 1;

            // Only the integer property code, the temperature unit and the Tmin and Tmax limits
            // are used here; the other tuple fields are discarded.
            var (intProperty, tempUnit, _, _, _, _, tempMin, tempMax, _, _, _) = thermoDataInterface.GetTemperatureDependentProperty(index, propertyName);

            // A component with no limits, or with a locked limit or property code, gets no series,
            // no legend entry and no count increase.
            if (!tempMax.HasValue || !tempMin.HasValue || tempMin == DoubleVarLock || tempMax == DoubleVarLock || intProperty == IntVarLock)
            {
                return;
            }

            // Limits are converted from the correlation's temperature unit before they set the
            // plotted ranges.
            tempMin = TemperatureConversion(tempUnit, tempMin);
            tempMax = TemperatureConversion(tempUnit, tempMax);

            var points = new List < PlotPoint >();

            // Three temperature bands: two steps below Tmin (0.9·Tmin to 0.95·Tmin), the valid
            // range, and two steps above Tmax (1.05·Tmax to 1.1·Tmax). Only the middle band passes
            // its own step count; the outer bands pass one step, so each gives the start point,
            // one point a delta later, and then its end point. Example: Tmin 300, Tmax 500 gives
            // 270, 285 and 285 again, then 300 to 500 by 10, then 525, 550 and 550 again.
            var tempIntervalInfo = new[]
            {
                       new { steps = 2, tempStart = tempMin * .9, tempEnd = tempMin * .95, delta = (tempMin - tempMin * .9) / 2 },
                       new { steps = tempMax - tempMin > 100 ? (int)((tempMax - tempMin) / 10) : 20, tempStart = tempMin, tempEnd = tempMax, delta = tempMax - tempMin > 100 ? 10 : (tempMax - tempMin) / 20 },
                       new { steps = 2, tempStart = tempMax * 1.05, tempEnd = tempMax * 1.1, delta = (tempMax * 1.1 - tempMax) / 2 },
                   };

            foreach (var c in tempIntervalInfo)
            {
                // The name is looked up only before the first band of the first plotted component;
                // count rises with every band, so later calls keep the name already found.
                if (count == 0)
                {
                    displayName = findDisplayName(thermoDataInterface, propertyName, count);
                }

                var result = CreatePlotsOfPropertyTemp(
                    thermoDataInterface, 
                    propertyName, 
                    plotType, 
                    index, 
                    c == tempIntervalInfo[1] ? c.steps : 1, 
                    c.tempStart.Value, 
                    c.delta.Value, 
                    c.tempEnd);

                points.AddRange(result);
                count++;
            }

            // Legend entry and series share the component name, which ties them together, and both
            // are added only after all bands are done.
            singlePointsCollection.Add(
                new SinglePointDefinition
                {
                    Color = colorPaletteList[colorIndex], 
                    Marker = "Unset", 
                    Name = compName
                });

            series.Add(new PlotSeries
                {
                    SeriesName = compName, 
                    Points = points
                });
        }

        /// <summary>
        ///     Generate the PlotData from the given series and single point definitions.
        /// </summary>
        /// <param name="displayName">
        ///     The display name.
        /// </param>
        /// <param name="tempUnitDisplay">
        ///     The temp unit display.
        /// </param>
        /// <param name="propUnitDisplay">
        ///     The prop unit display.
        /// </param>
        /// <param name="plotType">
        ///     The plot type.
        /// </param>
        /// <param name="series">
        ///     The series.
        /// </param>
        /// <param name="singlePointsCollection">
        ///     The single points collection.
        /// </param>
        /// <returns>
        ///     The plot data.
        /// </returns>
        private static PlotData GeneratePlotConfiguration(
            string displayName, 
            string tempUnitDisplay, 
            string propUnitDisplay, 
            PlotType plotType, 
            List < PlotSeries > series, 
            List < SinglePointDefinition > singlePointsCollection)
        {
            // Any plot type other than property is labelled and scaled as a log plot.
            var chartTile = plotType == PlotType.property ? "Normal Scale" : "Log Scale";
            var xAxisTitle = "Temperature";
            var yAxisTitle = displayName;

            var plotSettings = plotType == PlotType.property
                                    ? new PlotConfiguration { ChartTitle = chartTile, XAxisTitle = xAxisTitle, XAxisUOM = tempUnitDisplay, YAxisTitle = yAxisTitle, YAxisUOM = propUnitDisplay, }
                                    : new PlotConfiguration { ChartTitle = chartTile, XAxisTitle = xAxisTitle, XAxisUOM = tempUnitDisplay, XAxisScaleMode = "Linear", YAxisTitle = yAxisTitle, YAxisUOM = propUnitDisplay, YAxisScaleMode = "Logarithmic" };

            return new PlotData { Configuration = plotSettings, Series = series, SinglePointsCollection = singlePointsCollection };
        }

        private static string findDisplayName(IThermoData thermoDataInterface, CorrProperty propertyName, int count)
        {
            foreach (var (item1Variable, name, _) in thermoDataInterface.TempDepPropertyList)
            {
                var item1 = item1Variable;
                var item2 = name;
                // With count above zero this never matches, and the method returns null.
                if (item1 == propertyName && count == 0)
                {
                    return item2;
                }
            }

            return null;
        }

        /// <summary>
        ///     Create a plot series for a component given temperature range.
        /// </summary>
        /// <param name="thermoDataInterface">
        ///     The thermo data interface.
        /// </param>
        /// <param name="propertyName">
        ///     The property name.
        /// </param>
        /// <param name="plotType">
        ///     The plot type.
        /// </param>
        /// <param name="index">
        ///     The index.
        /// </param>
        /// <param name="steps">
        ///     The steps.
        /// </param>
        /// <param name="temp">
        ///     The temp.
        /// </param>
        /// <param name="delta">
        ///     The delta.
        /// </param>
        /// <param name="tMax">
        ///     The t max.
        /// </param>
        /// <returns>
        ///     Plot points.
        /// </returns>
        private static List < PlotPoint > CreatePlotsOfPropertyTemp(
            IThermoData thermoDataInterface, 
            CorrProperty propertyName, 
            PlotType plotType, 
            int index, 
            int steps, 
            double temp, 
            double delta, 
            double? tMax)
        {
            var points = new List<PlotPoint>();
            // The bound is inclusive, so the call adds steps + 1 points and temp is advanced only
            // between points, ending on the last point added.
            for (int j = 0; j <= steps; j++)
            {
                AddPlotPoint(thermoDataInterface, propertyName, plotType, index, temp, points);

                if (j != steps)
                {
                    temp += delta;
                }
            }

            // Tops up with a point at tMax when truncated stepping stopped short of it. A
            // comparison with a null tMax is false, so no extra point is added then.
            if (temp < tMax && tMax != null)
            {
                temp = (double)tMax;
                AddPlotPoint(thermoDataInterface, propertyName, plotType, index, temp, points);
            }

            return points;
        }

        /// <summary>
        ///     Add the plot point of specified temp, property name, and thermo data interface to a list of points.
        /// </summary>
        /// <param name="thermoDataInterface">
        ///     The thermo data interface.
        /// </param>
        /// <param name="propertyName">
        ///     The property name.
        /// </param>
        /// <param name="plotType">
        ///     The plot type.
        /// </param>
        /// <param name="index">
        ///     The index.
        /// </param>
        /// <param name="temp">
        ///     The temp.
        /// </param>
        /// <param name="points">
        ///     The points.
        /// </param>
        private static void AddPlotPoint(IThermoData thermoDataInterface, CorrProperty propertyName, PlotType plotType, int index, double temp, List < PlotPoint > points)
        {
            bool pKEpr2;

            switch (propertyName)
            {
                case CorrProperty.ViscLiqProp:
                case CorrProperty.ViscVapProp:
                case CorrProperty.SurfaceTProp:
                    // These correlations are evaluated with the flag set to true; all others use
                    // false.
                    pKEpr2 = true;
                    break;

                default:
                    pKEpr2 = false;
                    break;
            }

            var y = thermoDataInterface.GetTemperatureDependentPropertyValue(index, propertyName, temp, pKEpr2);
            // A logarithmic axis cannot show zero or negative values, so those points are dropped
            // and the series can have gaps.
            if (plotType == PlotType.lnproperty && y <= 0)
            {
                return;
            }

            points.Add(new PlotPoint { X = temp, Y = y });
        }

        /// <summary>
        /// The scale of a property plot.
        /// </summary>
        private enum PlotType
        {
            property = 0,
            lnproperty = 1,
        }
    }

    /// <summary>
    /// Provides rules that can be used to decide if a description value can be edited.
    /// </summary>
    public static class FluidTypePureComponentPropertyEditingRules
    {
        /// <summary>
        /// Determines whether [is editable] [the specified group name].
        /// </summary>
        /// <param name="groupName">Name of the group.</param>
        /// <param name="dataType">Type of the data.</param>
        /// <param name="columnName">Name of the column.</param>
        /// <returns>
        ///   <c>true</c> if [is editable] [the specified group name]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsEditable(string groupName, ThermoDataType dataType, string columnName)
        {
            // The group name must not be null. It is matched ignoring case.
            var isTempDependentGroup = groupName.Equals("Temperature Dependent", StringComparison.OrdinalIgnoreCase);
            //// Not all Temp Dependent features are editable, as they rely upon other factors for execution
            //// These values are read-only and nonEditableTDepColumns is checked to ensure that only edit the right things.
            return ((isTempDependentGroup ? new[] { ThermoDataType.Char, ThermoDataType.Int, ThermoDataType.Real } : new ThermoDataType[1]).Contains(dataType)
                    && !NonEditableTDepColumns.Any(col => columnName.Contains(col) && isTempDependentGroup))
                || new[] { "CNUM", "ZNUM", "CHARGE" }.Contains(columnName, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Temp Dependent Columns are read only
        /// </summary>
        private static readonly IReadOnlyList < string > NonEditableTDepColumns = new List < string > { "Tc", "Coeffs" };
    }
}
