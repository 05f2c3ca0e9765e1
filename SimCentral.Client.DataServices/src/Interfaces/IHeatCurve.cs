/*
 * Heat curve settings for a thermo diagram: start and end connections, temperatures and pressures,
 * isobaric curve count, interval spacing and a margin percentage. Every member is marked
 * JsonProperty. Temperatures, pressures and the margin are typed as strings, not numbers.
 */
using Ixvoto.Utilities;
using Newtonsoft.Json;
using SimCentral.Client.DataServices.DataModel;

namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IHeatCurve : IThermoDiagramExtended
    {
        #region Json
        [JsonProperty]
        CurveCardinality Cardinality { get; set; }

        [JsonProperty]
        string StartingConnectionName { get; set; }

        [JsonProperty]
        string StartingTemperature { get; set; }

        [JsonProperty]
        string EndingTemperature { get; set; }

        [JsonProperty]
        string EndingConnectionName { get; set; }

        [JsonProperty]
        string StartingPressure { get; set; }

        [JsonProperty]
        string EndingPressure { get; set; }

        [JsonProperty]
        int NumberOfIsobaricCurves { get; set; }

        [JsonProperty]
        IntervalSpacingType IntervalSpacing { get; set; }

        [JsonProperty]
        string MarginPercentage { get; set; }

        /// <summary>
        /// Unlike the values above, the four IsSetByUser flags have no setter.
        /// </summary>
        [JsonProperty]
        bool StartingTemperatureIsSetByUser { get; }

        [JsonProperty]
        bool EndingTemperatureIsSetByUser { get; }

        [JsonProperty]
        bool StartingPressureIsSetByUser { get; }

        [JsonProperty]
        bool EndingPressureIsSetByUser { get; }
        #endregion
    }
}
