using System.Collections.Generic;
using SimCentral.Server.Repository;
using SimCentral.Server.Repository.Interfaces;
using NextGenServices.Contract.ISimSessionService.Messages;
using Ixvoto.Utilities;

namespace SimCentral.Server.ApplicationServices.UoWProcessor.UOWDataParsers
{
    /// <summary>
    /// Static class that contains all steps needed to parse descriptor and layout data for a
    /// flowsheet Trend to <see cref="ChangeTrendGraphicalAttributeData" />
    /// in one single statement.
    /// </summary>
    public static class ParseTrendAxis
    {
        #region Properties

        /// <summary>
        /// "Zero or one" way to handle UOW messages of type "TrendAxis" - update only some attributes known
/// to this method.  UOW Message is not probably ideal structure for communicating in this way;
/// it would be nice at some point to refactor and implement e.g. "protocol buffer"
        ///  style messages.
        /// </summary>
        public static readonly IReadOnlyCollection<string> TrendAxisDoubleAttributes =
    new[] { "Min", "Max" };

public static readonly IReadOnlyCollection<string> TrendAxisStringsAttributes =
    new[] { "AxisTitle" };

public static readonly IReadOnlyCollection<string> TrendAxisBooleansAttributes =
    new[] { "Auto", "Flipped" };

        #endregion Properties

        #region Methods and Functions

        /// <summary>
        /// Parses change trend axis descriptor and layout information from UOW <see cref="UnitOfWorkMsg" />
        /// and populates <see cref="ChangeTrendGraphicalAttributeData" />.
        /// </summary>
        /// <param name="work"></param>
        /// <param name="strings"></param>
        /// <param name="parsed"></param>
        /// <param name="bools"></param>
        /// <param name="doubles"></param>
        public static void Parse(UnitOfWorkMsg work, Dictionary<string, string> strings,
            ChangeTrendGraphicalAttributeData parsed, Dictionary<string, bool> bools, Dictionary<string, double> doubles)

        {
            // Axis title, auto and flip flags, and min and max limits are the only axis settings
            // carried over.
            if (!CollectionUtilities.IsNullOrEmpty(strings))
            {
                BaseSimulationDataParser.FilterAndMergeDictionary(TrendAxisStringsAttributes, strings, parsed.StringProperties);
            }

            if (!CollectionUtilities.IsNullOrEmpty(bools))
            {
                BaseSimulationDataParser.FilterAndMergeDictionary(TrendAxisBooleansAttributes, bools, parsed.BoolProperties);
            }

            if (!CollectionUtilities.IsNullOrEmpty(doubles))
            {
                BaseSimulationDataParser.FilterAndMergeDictionary(TrendAxisDoubleAttributes, doubles, parsed.DoubleProperties);
            }

            // As with time series, the type information is attached only alongside real changes.
            if (!CollectionUtilities.IsNullOrEmpty(work.DirtyItems[0].ModelType))
            {
                if (parsed.StringProperties.Count > 0 || parsed.BoolProperties.Count > 0 || parsed.DoubleProperties.Count > 0)
                {
                    parsed.TrendItemType = work.DirtyItems[0].ItemType;
                    parsed.TrendModelType = work.DirtyItems[0].ModelType;
                }
            }
        }  //  ParseTrendAxis

        #endregion Methods and Functions

    }
}
