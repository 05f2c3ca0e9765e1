/*
 * A variable taken into a case study, with a flag for whether it is manipulated, a nullable range
 * of Minimum, Maximum and Steps, and a read-only Stride. It also carries a status, an error
 * message, plotting options and the solution variable it refers to.
 */
using Newtonsoft.Json;

using SimCentral.Server.Shared;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    public interface ICaseStudyVariableParameterData : IReference, ISimObject, IErrorReport
    {
        [JsonProperty]
        bool IsManipulated { get; set; }
        [JsonProperty]
        double? Minimum { get; set; }
        [JsonProperty]
        double? Maximum { get; set; }
        [JsonProperty]
        int? Steps { get; set; }

        [JsonProperty]
        double? Stride { get; }

        [JsonProperty]
        string VariablePrimaryKey { get; }

        [JsonProperty]
        VariableStatusType VariableStatus { get; }

        [JsonProperty]
        string ErrorMessage { get; }

        void ValidateAndSetDataError();

        [JsonProperty]
        bool CanBePlotted { get; set; }

        [JsonProperty]
        string AxisType {get; set; }

        ISolnVariableSlim SolnVariable { get; }
    }
}
