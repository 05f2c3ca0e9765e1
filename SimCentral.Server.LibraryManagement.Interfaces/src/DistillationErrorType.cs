/*
 * Kinds of distillation data error, numbered 0 to 4 in declaration order; AboveMaximum,
 * BelowMinumum and MissingField reuse existing values.
 */
using Ixvoto.Utilities.Errors;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    public enum DistillationErrorType
    {
        OutOfBoundsError,
        RequiredFieldsError,
        LowerBoundError,
        HigherBoundError,
        Data,

        AboveMaximum = HigherBoundError,
        BelowMinumum = LowerBoundError,
        MissingField = RequiredFieldsError,
    }
}
