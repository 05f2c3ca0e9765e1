/*
 * One variable or parameter of a case study, with its owning case study, axis type, range
 * (minimum, maximum, steps), plotting and manipulation flags, and its error state.
 */
using SimCentral.Client.DataServices.DataModel;
namespace SimCentral.Client.DataServices.Interfaces
{
    public interface ICaseStudyVarParamData : ISimObjectEntity, IDataReference, IDataPointsEntity
    {
        /// <summary>The case study the variable or parameter belongs to.</summary>
        new ICaseStudy Owner { get; }

        string AxisType { get; set; }

        bool CanBePlotted { get; set; }

        string ErrorMessage { get; set; }

        bool IsManipulated { get; set; }

        /// <summary>
        /// Minimum, Maximum and Steps are nullable, so an unset range bound is null rather than
        /// zero.
        /// </summary>
        double? Maximum { get; set; }

        double? Minimum { get; set; }

        int? Steps { get; set; }

        string VariablePrimaryKey { get; set; }

        VariableStatusType VariableStatus { get; set; }
    }
}
