using System.Collections.Generic;
using SimCentral.Server.Repository;
using SimCentral.Server.Repository.Interfaces;
using NextGenServices.Contract.ISimSessionService.Messages;
using Ixvoto.Utilities.Resources;
using Ixvoto.Utilities;

namespace SimCentral.Server.ApplicationServices.UoWProcessor.UOWDataParsers
{
    /// <summary>
    /// Static class that contains all steps needed to parse descriptor and layout data for a
    /// flowsheet Trend to <see cref="ChangeTrendGraphicalAttributeData" />
    /// in one single statement.
    /// </summary>
    public static class ParseChangeTrendTimeSeries
    {
        #region Declarations

        /// <summary>
        /// List of properties that relate to trend variables.
        /// </summary>
        public static readonly IReadOnlyCollection<string> TrendStringAttributes =
            new string[] { "Axis", "DisplayUnit", "SeriesColor", "VariablePrimaryKey" };

        /// <summary>
        /// List of boolean properties that relate to trend variables.
        /// </summary>
        public static readonly IReadOnlyCollection<string> TrendBoolAttributes =
            new string[] { "Auto", "IsFirst", "IsUnitsSetByUser" };

        /// <summary>
        /// List of Double properties that relate to trend variables.
        /// </summary>
        public static readonly IReadOnlyCollection<string> TrendDoubleAttributes =
            new[] { "Size" };

        #endregion Declarations

        #region Methods and Functions

        /// <summary>
        /// Parses change trend time series descriptor and layout information from EDIS <strongref="UnitOfWorkMsg" />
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
            // Each kind of value is filtered against its own whitelist. Keys that are not listed
            // are dropped.
            if (!CollectionUtilities.IsNullOrEmpty(strings))
            {
                BaseSimulationDataParser.FilterAndMergeDictionary(TrendStringAttributes, strings, parsed.StringProperties);
            }

            if (!CollectionUtilities.IsNullOrEmpty(bools))
            {
                BaseSimulationDataParser.FilterAndMergeDictionary(TrendBoolAttributes, bools, parsed.BoolProperties);
            }

            if (!CollectionUtilities.IsNullOrEmpty(doubles))
            {
                BaseSimulationDataParser.FilterAndMergeDictionary(TrendDoubleAttributes, doubles, parsed.DoubleProperties);
            }

            // The item and model type are recorded only when a model type exists and some property
            // was actually merged, which includes any properties already on the payload.
            if (!CollectionUtilities.IsNullOrEmpty(work.DirtyItems[0].ModelType))
            {
                if (parsed.StringProperties.Count > 0 || parsed.BoolProperties.Count > 0 || parsed.DoubleProperties.Count > 0)
                {
                    parsed.TrendItemType = work.DirtyItems[0].ItemType;
                    parsed.TrendModelType = work.DirtyItems[0].ModelType;
                }
            }
        }  //  ParseChangeTrendTimeSeries

        #endregion Methods and Functions

    }
}
