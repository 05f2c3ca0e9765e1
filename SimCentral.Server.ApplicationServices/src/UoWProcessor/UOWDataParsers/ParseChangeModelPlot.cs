/*
 * Turns a plot dirty item into ChangeTrendGraphicalAttributeData by filtering its strings, doubles
 * and bools, and records what changed in TrendLayoutType. TryParse processes strings, doubles and
 * bools in that order, and each step can overwrite the layout type. If any double was kept,
 * "PositionXAxis" is set last and wins. The call reports ChangeModelPlotGraphicalAttribute only
 * when a layout type ends up set; otherwise it returns Unknown with a null result.
 */
using System;
using System.Collections.Generic;
using SimCentral.Server.Repository;
using SimCentral.Server.Repository.Interfaces;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.SimulationBuilding.Interfaces;
using Ixvoto.Utilities.Resources;
using Ixvoto.Utilities;

namespace SimCentral.Server.ApplicationServices.UoWProcessor.UOWDataParsers
{
    /// <summary>
    /// Static class that contains all steps needed to parse descriptor and layout data for a
    /// flowsheet plot to <see cref="ChangeTrendGraphicalAttributeData" />
    /// in one single statement.
    /// </summary>
    public static class ParseChangeModelPlot
    {
        #region Fields & Constants

        /// <summary>
        /// Whitelist shared by the string and bool filters. A key outside it is dropped.
        /// </summary>
        private static readonly IReadOnlyCollection<string> PlotAttributes =
        new string[]
        {
            "Title",
            "Legend",
            "ShowLabels",
            "TickFormat",
            "BackgroundColor",
            "GridLineColor",
            "GridLineStyle",
            "MarkerStyle",
            "LinePattern",
            "TimeDisplayUnit",
            "LocalClientId",
            "XAxisLabel"
        };

        /// <summary>
        /// The only string carried with a PositionXAxis change. It is also in PlotAttributes, so it
        /// may already have been copied.
        /// </summary>
        private static readonly IReadOnlyCollection<string> PositionXAxisAttributes =
            new[] { "LocalClientId" };

        #endregion Fields & Constants

        #region Methods and Functions

        /// <summary>
        /// Parses change plot descriptor information from EDIS <strongref="UnitOfWorkMsg" />
        /// and populates <see cref="ChangeTrendGraphicalAttributeData" />.
        /// </summary>
        /// <param name="parsed"></param>
        /// <param name="strings"></param>
        private static void ParseChangeModelPlotGraphicalAttributeMessageForStrings(
            ChangeTrendGraphicalAttributeData parsed, Dictionary<string, string> strings)
        {
            // Null or empty strings leave both the properties and the layout type untouched.
            if (CollectionUtilities.IsNullOrEmpty(strings))
            {
                return;
            }

            BaseSimulationDataParser.FilterAndMergeDictionary(PlotAttributes, strings, parsed.StringProperties);

            // Counts the whole StringProperties dictionary, so entries present before this call
            // also set "Configuration".
            if (parsed.StringProperties.Count > 0)
            {
                parsed.TrendLayoutType = "Configuration";
            }
        }

        private static void ParseChangeModelPlotGraphicalAttributeMessageForDoubles(
            ChangeTrendGraphicalAttributeData parsed, Dictionary<string, double> doubles)
        {
            if (CollectionUtilities.IsNullOrEmpty(doubles))
            {
                return;
            }

            // Doubles use a hand-written filter: any "GD:" key plus the three time keys.
            foreach (var item in doubles)
            {
                if (item.Key.StartsWith("GD:", StringComparison.Ordinal) ||
                    item.Key.Equals("XAxisTimeSpan", StringComparison.Ordinal) ||
                    item.Key.Equals("XAxisTimeInterval", StringComparison.Ordinal) ||
                   (item.Key.Equals("ExcelTimeInterval", StringComparison.Ordinal)))
                {
                    // Add throws if DoubleProperties already holds the key. Keys from one source
                    // dictionary are unique, so only entries already in parsed can clash.
                    parsed.DoubleProperties.Add(item.Key, item.Value);
                }
            }
        }

        private static void ParseChangeModelPlotGraphicalAttributeMessageForBools(
            ChangeTrendGraphicalAttributeData parsed, Dictionary<string, bool> bools)
        {
            if (CollectionUtilities.IsNullOrEmpty(bools))
            {
                return;
            }

            // Bools pass the same whitelist, so only keys named in PlotAttributes, such as
            // "Legend", are kept.
            BaseSimulationDataParser.FilterAndMergeDictionary(PlotAttributes, bools, parsed.BoolProperties);

            if (parsed.BoolProperties.Count > 0)
            {
                // Overrides "Configuration" when both strings and bools were copied.
                parsed.TrendLayoutType = "ShowLegends";
            }
        }

        private static void SetupPositionXAxis(
            ChangeTrendGraphicalAttributeData parsed, Dictionary<string, string> strings)
        {
            // Set even when strings is null, because any kept double already qualifies.
            parsed.TrendLayoutType = "PositionXAxis";
            if (strings != null)
            {
                // The merge overwrites an already copied LocalClientId with the same value.
                BaseSimulationDataParser.FilterAndMergeDictionary(PositionXAxisAttributes, strings,
                    parsed.StringProperties);
            }
        }

        public static UpdateUoWProcessor.MessageType TryParse(UnitOfWorkMsg work, string flowsheetName,
            ChangeTrendGraphicalAttributeData parsed, out IBaseSimulationData result)
        {
            // The simulation, flowsheet and trend instance names must all be non-empty. Otherwise
            // nothing is parsed.
            if (!CollectionUtilities.IsNullOrEmpty(parsed.SimulationName)
                && !CollectionUtilities.IsNullOrEmpty(flowsheetName)
                && !CollectionUtilities.IsNullOrEmpty(parsed.TrendInstanceName))
            {
                var strings = work.DirtyItems[0].Strings;
                ParseChangeModelPlotGraphicalAttributeMessageForStrings(parsed, strings);

                var doubles = work.DirtyItems[0].Doubles;
                ParseChangeModelPlotGraphicalAttributeMessageForDoubles(parsed, doubles);

                var bools = work.DirtyItems[0].Bools;
                ParseChangeModelPlotGraphicalAttributeMessageForBools(parsed, bools);

                // Example: doubles {"XAxisTimeSpan": 3600, "Foo": 1} keep only XAxisTimeSpan. The
                // layout type then becomes "PositionXAxis", even if the strings step set
                // "Configuration".
                if (parsed.DoubleProperties.Count > 0)
                {
                    SetupPositionXAxis(parsed, strings);
                }

                // A message whose keys all fall outside the filters leaves the type empty (unless
                // parsed arrived with one) and ends as Unknown.
                if (string.IsNullOrEmpty(parsed.TrendLayoutType) == false)
                {
                    result = parsed;
                    return UpdateUoWProcessor.MessageType.ChangeModelPlotGraphicalAttribute;
                }
            }

            // The out value is null on every failure path.
            result = null;
            return UpdateUoWProcessor.MessageType.Unknown;
        }

        #endregion Methods and Functions

    }
}
