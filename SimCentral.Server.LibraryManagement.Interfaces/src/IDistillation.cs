/*
 * One distillation data point with a nullable percent distilled. It collects typed errors and
 * warnings as text and exposes flags for ascending-order, out-of-range and missing-data errors.
 * Temperature, gravity and molecular-weight points extend it.
 */
using System.Xml.Serialization;
using Ixvoto.Utilities.Errors;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    public interface IDistillation : ISimObject
    {
        /// <summary>
        /// PercentDistilled
        /// </summary>
        double? PercentDistilled { get; set; }

        /// <summary>
        /// Read-only text. Errors enter only through AddError, typed by DistillationErrorType.
        /// </summary>
        string Error { get; }
        /// <summary>
        /// Error value
        /// </summary>
        void AddError(IErrorInfo<DistillationErrorType> error);

        /// <summary>
        /// Warnings enter only through AddWarning, typed by DistillationWarningType.
        /// </summary>
        string Warning { get; }


        void AddWarning(IWarningInfo<DistillationWarningType> warning);

        bool HasValidData { get; }

        bool IsAscendingOrderErrorWithPercentDistilled { get; }

        bool IsAscendingOrderError { get; }

        bool IsOutOfRangeError { get; }

        bool IsMissingDataError { get; }

        void Clear();

        void ValidateError();


    }
}
