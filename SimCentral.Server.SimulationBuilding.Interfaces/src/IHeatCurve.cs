namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SolutionEngine.SolutionEngine;

    /// <summary>
    /// Interface for heat curve.
    /// </summary>
    public interface IHeatCurve : ICanvasGraphicalObject, IInternalThermoDiagrams
    {
        /// <summary>
        /// Gets or sets the dynamically generated provider instance where tracking global off value is determined.
        /// </summary>
        IFluidTypeProvider FluidTypeProvider { get; set; }

        /// <summary>
        /// Fluid type name as text. It is serialized to JSON with the property.
        /// </summary>
        [JsonProperty]
        string FluidTypeStr { get; set; }

        /// <summary>
        /// Gets the fluid type for the object.
        /// </summary>
        IFluidType FluidType { get; }

        /// <summary>
        /// Gets the fluid component dictionary.
        /// </summary>
        IReadOnlyDictionary<string, (double Amount, bool IsSetByUser)> FluidComponentDictionary { get; }

        /// <summary>
        /// Gets the fluid component dictionary as an array of key value pairs.
        /// </summary>
        [JsonProperty("FluidComponentDictionary")]
        IReadOnlyList<KeyValuePair<string, (double Amount, bool IsSetByUser)>> FluidComponentDictionaryAsArray { get; }

        /// <summary>
        /// Gets or sets the cardinality of the temp/pressure. Typically this is noidal or decoupled.
        /// </summary>
        [JsonProperty]
        CurveCardinality Cardinality { get; set; }

        /// <summary>
        /// Gets or sets the composition basis for the heatcurve.
        /// </summary>
        [JsonProperty]
        SolutionEngine.SolutionEngine.Basis CompositionBasis { get; set; }

        /// <summary>
        /// Gets or sets the existence of the user when the user hits 'ok' or 'finish' and the configuration is being converted
        /// to another subtype of configuration.
        /// e.g. from a heat curve over to a phase envelope.
        /// </summary>
        [JsonProperty]
        ConfigurationBasis ConfigurationBasis { get; set; }

        /// <summary>
        /// Gets the starting connection name for the heat curve.
        /// </summary>
        [JsonProperty]
        string StartingConnectionName { get; set; }

        /// <summary>
        /// Gets the ending connection name for the heat curve.
        /// </summary>
        [JsonProperty]
        string EndingConnectionName { get; set; }

        /// <summary>
        /// Gets the number of evaluation points.
        /// </summary>
        [JsonProperty]
        int NumberOfEvaluationPoints { get; set; }

        /// <summary>
        /// Gets the number of isobaric curves.
        /// </summary>
        [JsonProperty]
        int NumberOfIsobaricCurves { get; set; }

        /// <summary>
        /// Gets the starting temperature for the isobaric curves. Could be empty or specific set of values.
        /// </summary>
        [JsonProperty]
        string StartingTemperature { get; set; }

        /// <summary>
        /// Gets the ending temperature for the isobaric curves. Could be empty or specific set of values.
        /// </summary>
        [JsonProperty]
        string EndingTemperature { get; set; }

        /// <summary>
        /// Gets the starting pressure for the isothermal curves. Could be empty or specific set of values.
        /// </summary>
        [JsonProperty]
        string StartingPressure { get; set; }

        /// <summary>
        /// Gets the ending pressure for the isothermal curves. Could be empty or specific set of values.
        /// </summary>
        [JsonProperty]
        string EndingPressure { get; set; }

        /// <summary>
        /// Serialized flag that tells whether the user set the starting temperature. Read only.
        /// </summary>
        [JsonProperty]
        bool StartingTemperatureIsSetByUser { get; }

        /// <summary>
        /// Serialized flag that tells whether the user set the ending temperature. Read only.
        /// </summary>
        [JsonProperty]
        bool EndingTemperatureIsSetByUser { get; }

        /// <summary>
        /// Serialized flag that tells whether the user set the starting pressure. Read only.
        /// </summary>
        [JsonProperty]
        bool StartingPressureIsSetByUser { get; }

        /// <summary>
        /// Serialized flag that tells whether the user set the ending pressure. Read only.
        /// </summary>
        [JsonProperty]
        bool EndingPressureIsSetByUser { get; }

        /// <summary>
        /// Gets or sets the report option for the generated computed curves.
        /// </summary>
        [JsonProperty]
        FluidReportType FluidReportType { get; set; }

        /// <summary>
        /// Gets the dynamically generated temperature UOM type.
        /// </summary>
        [JsonProperty]
        string TemperatureUom { get; }

        /// <summary>
        /// Gets the dynamically generated pressure UOM type.
        /// </summary>
        [JsonProperty]
        string PressureUom { get; }

        /// <summary>
        /// Gets the dynamically generated composition UOM type.
        /// </summary>
        [JsonProperty]
        string CompositionUom { get; }

        /// <summary>
        /// Gets the intervalSpacing type.
        /// </summary>
        [JsonProperty]
        IntervalSpacingType IntervalSpacing { get; set; }

        /// <summary>
        /// Gets the margin percentage.
        /// </summary>
        [JsonProperty]
        string MarginPercentage { get; set; }

        /// <summary>
        /// Error text from the last calculation. It has no JsonProperty attribute.
        /// </summary>
        string ErrorMessage { get; }

        /// <summary>
        /// Updates the composition dictionary.
        /// </summary>
        void UpdateFluidComposition(IReadOnlyDictionary<string, double> updates);

        /// <summary>
        /// Method for generating excel data file.
        /// </summary>
        /// <returns>Stream of DAT file.</returns>
        System.IO.Stream GenerateDatFormat();

        /// <summary>
        /// Updates the heat curve when a connector is renamed.
        /// </summary>
        /// <param name="oldName">old name.</param>
        /// <param name="newName">new name.</param>
        void UpdateOnConnectorRename(string oldName, string newName);
    }
}
