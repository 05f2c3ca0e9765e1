namespace SimCentral.Client.DataServices.Interfaces
{
    using Ixvoto.Utilities;
    using Newtonsoft.Json;

    /// <summary>
    /// The ITernaryPhaseDiagram interface.
    /// </summary>
    public interface ITernaryPhaseDiagram : IThermoDiagram
    {
        /// <summary>
        /// Gets or sets FirstComponentStr.
        /// </summary>
        [JsonProperty]
        string FirstComponentStr { get; set; }

        /// <summary>
        /// Gets or sets SecondComponentStr.
        /// </summary>
        [JsonProperty]
        string SecondComponentStr { get; set; }

        /// <summary>
        /// Gets or sets ThirdComponentStr.
        /// </summary>
        [JsonProperty]
        string ThirdComponentStr { get; set; }

        /// <summary>
        /// Gets or sets FluidComponentStr.
        /// </summary>
        [JsonProperty]
        ObservableRangeCollection<string> FluidComponents { get; set; }

        /// <summary>
        /// Gets or sets the TernaryCalculateAt.
        /// </summary>
        [JsonProperty]
        TernaryCalculateAt CalculateAt { get; set; }
        
        /// <summary>
        /// Gets or sets the Composition Basis.
        /// </summary>
        [JsonProperty]
        Basis CompositionBasis { get; set; }
        
        /// <summary>
        /// Gets or sets the TernaryDiagramCalculationOptions.
        /// </summary>
        [JsonProperty]
        TernaryDiagramCalculationOptions CalculationOptions { get; set; }

        /// <summary>
        /// Gets or sets ConstantTemperature.
        /// </summary>
        [JsonProperty]
        string ConstantTemperature { get; set; }

        /// <summary>
        /// Gets or sets ConstantPressure.
        /// </summary>
        [JsonProperty]
        string ConstantPressure { get; set; }

        /// <summary>
        /// Gets the ErrorMessage.
        /// </summary>
        string ErrorMessage { get; }
    }
}
