namespace SimCentral.Client.DataServices.Interfaces
{
    using DataModel;
    using Newtonsoft.Json;

    /// <summary>
    /// The Scenario Command interface.
    /// </summary>
    public interface IScenarioCommand : ISimObject
    {
        /// <summary>
        /// Gets or sets the Command Name.
        /// </summary>
        [JsonProperty]
        string CommandName { get; set; }

        /// <summary>
        /// Gets or sets the first scenario argument.
        /// </summary>
        [JsonProperty(PropertyName = "Arg1")]
        string Argument1 { get; set; }

        /// <summary>
        /// Gets or sets the second scenario argument.
        /// </summary>
        [JsonProperty(PropertyName = "Arg2")]
        string Argument2 { get; set; }

        /// <summary>
        /// Gets or sets the third scenario argument.
        /// </summary>
        [JsonProperty(PropertyName = "Arg3")]
        string Argument3 { get; set; }

        /// <summary>
        /// Gets or sets the fourth scenario argument.
        /// </summary>
        [JsonProperty(PropertyName = "Arg4")]
        string Argument4 { get; set; }

        /// <summary>
        /// Gets or sets the fifth scenario argument.
        /// </summary>
        [JsonProperty(PropertyName = "Arg5")]
        string Argument5 { get; set; }

        /// <summary>
        /// Gets or sets the sixth scenario argument.
        /// </summary>
        [JsonProperty(PropertyName = "Arg6")]
        string Argument6 { get; set; }

        /// <summary>
        /// Gets ErrorMessage.
        /// </summary>
        [JsonProperty]
        string ErrorMessage { get; }

        /// <summary>
        /// Gets a value indicating whether the scenario command's error type is stale or not.
        /// </summary>
        [JsonProperty]
        bool IsStaleError { get; }

        /// <summary>
        /// Gets a value indicating whether the scenario command's error type is Parser Error or not.
        /// </summary>
        [JsonProperty]
        bool IsParserError { get; }

        /// <summary>
        /// Gets a value indicating whether the scenario command's error type is Input Error or not.
        /// </summary>
        [JsonProperty]
        bool IsInputError { get; }

        /// <summary>
        /// Gets a value indicating whether the scenario command's error type is Solver Error or not.
        /// </summary>
        [JsonProperty]
        bool IsSolverError { get; }

        /// <summary>
        /// Gets or sets the VariableOrParameterRealType.
        /// </summary>
        [JsonProperty]
        string VariableOrParameterRealType { get; set; }

        /// <summary>
        /// Gets or sets the DefaultUnit.
        /// </summary>
        [JsonProperty]
        string DefaultUnit { get; set; }

        /// <summary>
        /// Gets or sets the ParameterDataType.
        /// </summary>
        [JsonProperty]
        string ParameterDataType { get; set; }

        /// <summary>
        /// Gets or sets the ParameterEnumValues.
        /// </summary>
        [JsonProperty]
        string ParameterEnumValues { get; set; }
    }
}
