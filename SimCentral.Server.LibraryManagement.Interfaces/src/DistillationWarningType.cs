/*
 * The only distillation warning kind; BoundaryWarning is another name for it.
 */
using Ixvoto.Utilities.Errors;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    public enum DistillationWarningType
    {
        GravityOutOfBoundsWarning,

        BoundaryWarning = GravityOutOfBoundsWarning,
    }
}
